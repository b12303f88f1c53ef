/*
 * Runs the PDF2Excel library through xUnit tests covering one-shot Convert calls, Document objects
 * that open a PDF, select pages, convert and close, and the error codes raised as
 * IXRORIO.Exception. Each test instance creates its own temporary folder in a field initializer,
 * and Dispose deletes that folder recursively afterwards. CSV output is compared exactly against
 * expected page strings. The spreadsheet formats are checked only for one cell's text. The Fails
 * helper ties each error case to one specific ErrorCode rather than just the exception type.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Runtime.CompilerServices;
using System.Text;
using Xunit;
using ErrorCode = IXRORIO.Exception.ErrorCode;

/// <summary>
/// The library's jobs through the native stand-in in stubs/. data/table.pdf has three pages, each a
/// header row and one row; data/table-locked.pdf is the same with the user password "secret".
/// </summary>
public class PDF2ExcelTests : IDisposable {
	static readonly string data = Path.Combine(AppContext.BaseDirectory, "data"), table = Path.Combine(data, "table.pdf"), locked = Path.Combine(data, "table-locked.pdf");
	/// <summary>
	/// Every page repeats the header. A field containing a comma is quoted, and inner quotes are
	/// doubled, so Plum "big" must come out as "Plum ""big""".
	/// </summary>
	const string header = "Item,Qty,Price\n", page1 = header + "Apple,4,1.50\n", page2 = header + "\"Pear, green\",12,0.25\n", page3 = header + "\"Plum \"\"big\"\"\",1,3.00\n";
	readonly string folder = Directory.CreateTempSubdirectory().FullName;
	string Output(string name = "out.csv") { return Path.Combine(folder, name); }
	public void Dispose() { Directory.Delete(folder, true); }

	/// <summary>
	/// Assert.Throws needs exactly IXRORIO.Exception, not a subclass, and returns it so its code
	/// can be compared.
	/// </summary>
	static void Fails(ErrorCode errorCode, Action call) { Assert.Equal(errorCode, Assert.Throws<IXRORIO.Exception>(call).GetErrorCode()); }
	/// <summary>
	/// Writes to the same out.csv every time, so each read sees only the latest conversion.
	/// </summary>
	string ConvertToCsv(PDF2Excel.Document document) { document.Convert(Output(), PDF2Excel.Format.CSV); return File.ReadAllText(Output()); }
	/// <summary>
	/// Without inlining, the Document made in OpenAndDrop is held by no local in the calling test
	/// when GC.Collect runs.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	static void OpenAndDrop() { new PDF2Excel.Document(table); }

	[Fact]
	public void InitializeRefusesEveryPin() { Fails(ErrorCode.LMLInvalidPIN, () => PDF2Excel.Initialize("1234-5678-9012")); }

	[Fact]
	public void ConvertWritesEveryPageAsCsv() {
		PDF2Excel.Convert(table, Output(), PDF2Excel.Format.CSV);
		Assert.Equal(page1 + page2 + page3, File.ReadAllText(Output()));
	}

	/// <summary>
	/// XLS keeps short strings as plain bytes; XLSX and ODS are zips with the cells in one entry.
	/// </summary>
	[Theory]
	[InlineData(PDF2Excel.Format.XLS, "out.xls", null)]
	[InlineData(PDF2Excel.Format.XLSX, "out.xlsx", "xl/worksheets/sheet1.xml")]
	[InlineData(PDF2Excel.Format.ODS, "out.ods", "content.xml")]
	public void ConvertWritesSpreadsheets(PDF2Excel.Format format, string name, string entry) {
		PDF2Excel.Convert(locked, Output(name), format, "", "secret");
		// A null entry marks XLS, which is read as Latin1 so that each byte becomes one character.
		if(entry == null) Assert.Contains("Pear, green", File.ReadAllText(Output(name), Encoding.Latin1));
		else using(ZipArchive zip = ZipFile.OpenRead(Output(name))) Assert.Contains("Pear, green", new StreamReader(zip.GetEntry(entry).Open()).ReadToEnd());
	}

	[Fact]
	public void DocumentCountsPages() {
		PDF2Excel.Document document = new PDF2Excel.Document(locked, table, "secret");
		Assert.Equal(3u, document.GetPagesNum());
		document.Close();
	}

	[Fact]
	public void SelectionChoosesPagesInPageOrder() {
		PDF2Excel.Document document = new PDF2Excel.Document(table);
		document.SelectPage(3);
		document.SelectPage(1);
		// Pages 3 and 1 were selected in that order, yet the output is page1 then page3, so the
		// output follows page order.
		Assert.Equal(page1 + page3, ConvertToCsv(document));
		document.RemoveSelection();
		// The range is inclusive, so 2..3 yields pages 2 and 3.
		document.SelectPageRange(2, 3);
		Assert.Equal(page2 + page3, ConvertToCsv(document));
		document.RemoveSelection();
		// With no selection left, the whole document is converted again.
		Assert.Equal(page1 + page2 + page3, ConvertToCsv(document));
		document.Close();
	}

	[Fact]
	public void CloseTwiceThenCallsFail() {
		PDF2Excel.Document document = new PDF2Excel.Document(table);
		document.Close();
		// A second Close does not throw, but later calls report ItemtNotFound.
		document.Close();
		Fails(ErrorCode.ItemtNotFound, () => document.GetPagesNum());
		Fails(ErrorCode.ItemtNotFound, () => document.Convert(Output(), PDF2Excel.Format.CSV));
		// Leaves a document unclosed, uninitializes, then forces collection and finalization so
		// that any cleanup runs inside this test.
		OpenAndDrop();
		PDF2Excel.UnInitialize();
		GC.Collect();
		GC.WaitForPendingFinalizers();
	}

	[Fact]
	public void UnInitializeClosesOpenDocuments() {
		PDF2Excel.Document document = new PDF2Excel.Document(table);
		// The document is still open here, and afterwards even its Close reports ItemtNotFound.
		PDF2Excel.UnInitialize();
		Fails(ErrorCode.ItemtNotFound, () => document.SelectPage(1));
		Fails(ErrorCode.ItemtNotFound, document.Close);
	}

	[Theory]
	[InlineData("missing.pdf", "", "", ErrorCode.PDLFileOpen)]
	[InlineData("../Tests.dll", "", "", ErrorCode.UnrecognizedFileType)]
	[InlineData("table-locked.pdf", "", "wrong", ErrorCode.PDLPDFWrongPassword)]
	[InlineData("table.pdf", "missing.xlt", "", ErrorCode.PCVFileOpen)]
	public void OpenErrorsReachTheCaller(string name, string template, string password, ErrorCode errorCode) {
		Fails(errorCode, () => new PDF2Excel.Document(Path.Combine(data, name), template, password));
		// The same bad input must fail with the same code for both the Document constructor and
		// the one-shot Convert.
		Fails(errorCode, () => PDF2Excel.Convert(Path.Combine(data, name), Output(), PDF2Excel.Format.CSV, template, password));
	}

	[Fact]
	public void PageAndOutputErrorsReachTheCaller() {
		PDF2Excel.Document document = new PDF2Excel.Document(table);
		Fails(ErrorCode.PCVOutOfRange, () => document.SelectPage(0));
		Fails(ErrorCode.PCVOutOfRange, () => document.SelectPage(4));
		// A first page greater than the last page is rejected as out of range.
		Fails(ErrorCode.PCVOutOfRange, () => document.SelectPageRange(3, 2));
		Fails(ErrorCode.WrongParam, () => document.Convert(Output(), (PDF2Excel.Format)5));
		Fails(ErrorCode.PCVFileOpen, () => document.Convert(Output(), PDF2Excel.Format.CSV, "missing.xlt"));
		// The subfolder missing/ is never created, so the output file cannot be created.
		Fails(ErrorCode.PCVFileCreate, () => document.Convert(Output("missing/out.csv"), PDF2Excel.Format.CSV));
		document.Close();
	}
}
