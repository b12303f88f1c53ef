/*
 * Wraps a native conversion library through P/Invoke, producing spreadsheet output files in the
 * formats listed in Format. It offers either a one-call static Convert or a Document object that
 * converts selected pages. Each wrapper forwards to an extern entry point and passes the returned
 * status to Verify. A Document keeps the native handle from Open_ in docID, and page count,
 * selection and Convert all act on that handle until Close zeroes it. Initialize and UnInitialize
 * pass straight through, and this code does not track whether Initialize ran.
 */
using System;
using System.Runtime.InteropServices;
using IXRORIO;

/// <summary>
/// Only nested and static members are usable; every native call returns a uint status that Verify
/// turns into a IXRORIO.Exception, so zero means success.
/// </summary>
public abstract class PDF2Excel {
	/// <summary>
	/// Aliases share a byte value, so CSV and DSV are both 1, and ToString on such a value may
	/// print either name. The byte is passed as-is to the native format parameter.
	/// </summary>
	public enum Format : byte { DSV = 1, CSV = 1, MSExcel21 = 2, XLS = 2, MSExcel2007 = 3, XLSX = 3, OOCalc = 4, ODS = 4 }
	public class Document {
		/// <summary>
		/// Open_ writes the handle into docID by ref. If Open_ fails, Verify throws from the
		/// constructor, docID stays 0 and the finalizer's Close does nothing. The defaults pass
		/// empty strings, not null.
		/// </summary>
		public Document(string inFilePath, string templateFilePath = "", string password = "") { Verify(Open_(inFilePath, ref docID, templateFilePath, password)); }
		/// <summary>
		/// The finalizer calls Close and drops the error of a failed native close, which would
		/// otherwise end the process on the finalizer thread.
		/// </summary>
		~Document() { try { Close(); } catch(IXRORIO.Exception) {} }
		/// <summary>
		/// The count comes back through the ref argument and is returned only after Verify has
		/// accepted the status.
		/// </summary>
		public uint GetPagesNum() { uint pagesNum = 0; Verify(GetPagesNum_(docID, ref pagesNum)); return pagesNum; }
		public void SelectPage(uint pageNo) { Verify(SelectPage_(docID, pageNo)); }
		public void SelectPageRange(uint firstPageNo, uint lastPageNo) { Verify(SelectPageRange_(docID, firstPageNo, lastPageNo)); }
		public void RemoveSelection() { Verify(RemoveSelection_(docID)); }
		/// <summary>
		/// Works on the open handle, so it needs a live docID; after Close the native side receives
		/// 0.
		/// </summary>
		public void Convert(string outFilePath, Format format, string templateFilePath = "") { Verify(Convert_(docID, outFilePath, (byte)format, templateFilePath)); }
		/// <summary>
		/// docID is cleared before the native call, so a second Close, or the finalizer after an
		/// explicit Close, skips Close_ even when the first Close_ failed and Verify threw.
		/// </summary>
		public void Close() { if(docID != 0) { uint id = docID; docID = 0; Verify(Close_(id)); } }
		/// <summary>
		/// Zero means no open handle, and Close relies on that.
		/// </summary>
		uint docID = 0;
	}
	public static void Initialize(string password) { Verify(Initialize_(password)); }
	/// <summary>
	/// Opens, converts and releases inside one native call, so no Document or handle is involved.
	/// </summary>
	public static void Convert(string inFilePath, string outFilePath, Format format, string templateFilePath = "", string password = "") { Verify(Convert_(inFilePath, outFilePath, (byte)format, templateFilePath, password)); }
	/// <summary>
	/// UnInitialize_ returns void, so there is no status to pass to Verify.
	/// </summary>
	public static void UnInitialize() { UnInitialize_(); }
	/// <summary>
	/// Zero is the only success value. Every nonzero status, including ones not named in ErrorCode,
	/// becomes an exception.
	/// </summary>
	static void Verify(uint errorCode) { if(errorCode != 0) throw new IXRORIO.Exception(errorCode); }

	/// <summary>
	/// The PIN is marshalled as a narrow string (LPStr); the explicit MarshalAs on each parameter
	/// overrides the CharSet.Unicode default.
	/// </summary>
	[DllImport("PDF2Excel.dll", EntryPoint = "PDF2ExcelInitialize", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true, CallingConvention = CallingConvention.StdCall)][return:MarshalAs(UnmanagedType.U4)]
	static extern uint Initialize_([MarshalAs(UnmanagedType.LPStr)] string pin);
	/// <summary>
	/// Overloaded with the handle-based Convert_ below. C# chooses the overload by signature, while
	/// EntryPoint selects the native export.
	/// </summary>
	[DllImport("PDF2Excel.dll", EntryPoint = "PDF2Excel", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true, CallingConvention = CallingConvention.StdCall)][return:MarshalAs(UnmanagedType.U4)]
	static extern uint Convert_([MarshalAs(UnmanagedType.LPWStr)] string inFilePath, [MarshalAs(UnmanagedType.LPWStr)] string outFilePath, [MarshalAs(UnmanagedType.U1)] byte format, [MarshalAs(UnmanagedType.LPWStr)] string templateFilePath, [MarshalAs(UnmanagedType.LPStr)] string password);

	/// <summary>
	/// docID is in/out, and the constructor passes its own field so the handle lands directly in
	/// the Document.
	/// </summary>
	[DllImport("PDF2Excel.dll", EntryPoint = "PDF2ExcelOpen", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true, CallingConvention = CallingConvention.StdCall)][return:MarshalAs(UnmanagedType.U4)]
	static extern uint Open_([MarshalAs(UnmanagedType.LPWStr)] string inFilePath, [MarshalAs(UnmanagedType.U4)] ref uint docID, [MarshalAs(UnmanagedType.LPWStr)] string templateFilePath, [MarshalAs(UnmanagedType.LPStr)] string password);
	[DllImport("PDF2Excel.dll", EntryPoint = "PDF2ExcelGetPagesNum", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true, CallingConvention = CallingConvention.StdCall)][return:MarshalAs(UnmanagedType.U4)]
	static extern uint GetPagesNum_([MarshalAs(UnmanagedType.U4)] uint docID, [MarshalAs(UnmanagedType.U4)] ref uint pagesNum);
	[DllImport("PDF2Excel.dll", EntryPoint = "PDF2ExcelSelectPage", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true, CallingConvention = CallingConvention.StdCall)][return:MarshalAs(UnmanagedType.U4)]
	static extern uint SelectPage_([MarshalAs(UnmanagedType.U4)] uint docID, [MarshalAs(UnmanagedType.U4)] uint pageNo);
	[DllImport("PDF2Excel.dll", EntryPoint = "PDF2ExcelSelectPageRange", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true, CallingConvention = CallingConvention.StdCall)][return:MarshalAs(UnmanagedType.U4)]
	static extern uint SelectPageRange_([MarshalAs(UnmanagedType.U4)] uint docID, [MarshalAs(UnmanagedType.U4)] uint firstPageNo, [MarshalAs(UnmanagedType.U4)] uint lastPageNo);
	[DllImport("PDF2Excel.dll", EntryPoint = "PDF2ExcelRemoveSelection", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true, CallingConvention = CallingConvention.StdCall)][return:MarshalAs(UnmanagedType.U4)]
	static extern uint RemoveSelection_([MarshalAs(UnmanagedType.U4)] uint docID);
	[DllImport("PDF2Excel.dll", EntryPoint = "PDF2ExcelConvert", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true, CallingConvention = CallingConvention.StdCall)][return:MarshalAs(UnmanagedType.U4)]
	static extern uint Convert_([MarshalAs(UnmanagedType.U4)] uint docID, [MarshalAs(UnmanagedType.LPWStr)] string outFilePath, [MarshalAs(UnmanagedType.U1)] byte format, [MarshalAs(UnmanagedType.LPWStr)] string templateFilePath);
	[DllImport("PDF2Excel.dll", EntryPoint = "PDF2ExcelClose", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true, CallingConvention = CallingConvention.StdCall)][return:MarshalAs(UnmanagedType.U4)]
	static extern uint Close_([MarshalAs(UnmanagedType.U4)] uint docID);
	[DllImport("PDF2Excel.dll", EntryPoint = "PDF2ExcelUnInitialize", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	static extern void UnInitialize_();
}
