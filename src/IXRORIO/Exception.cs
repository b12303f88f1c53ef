/*
 * Defines an exception that carries a numeric status code as a typed enum, so a status returned by
 * native code can be thrown and then inspected. A code arrives either as a raw uint, which is cast
 * straight to the enum, or already typed. GetErrorCode returns it unchanged. The enum values are
 * grouped into blocks by thousands, and each block shares a name prefix.
 */
using System;

namespace IXRORIO {
	public class Exception : System.Exception {
		/// <summary>
		/// The cast does not check membership. A raw 3004 becomes PCVOutOfRange, while an unlisted
		/// value such as 42 is kept as an unnamed enum value, so a switch over the codes needs a
		/// default branch.
		/// </summary>
		public Exception(uint errorCode) { this.errorCode = (ErrorCode)errorCode; }
		public Exception(ErrorCode errorCode) { this.errorCode = errorCode; }
		/// <summary>
		/// The code is the exception's only payload. The base constructor gets no message, so
		/// Message holds the default System.Exception text and callers should branch on this value
		/// instead.
		/// </summary>
		public ErrorCode GetErrorCode() { return errorCode; }
		/// <summary>
		/// Backed by uint so any native status fits without conversion. Zero has no member because
		/// PDF2Excel.Verify treats zero as success and never raises it.
		/// </summary>
		public enum ErrorCode : uint {
			/// <summary>
			/// The unprefixed general codes occupy 1 to 9; the prefixed blocks start at 1001, 2001,
			/// 3001 and 4001.
			/// </summary>
			Unknown = 1, WrongParam = 2, WrongFormat = 3, NoLicense = 4, UnrecognizedFileType = 5, ItemtNotFound = 6, NotInitialized = 7, Inconsistency = 8, Busy = 9,
			CELWrongParam = 1001, CELSystem = 1002, CELNotEnoughResources = 1003, CELFileSystem = 1004, CELNotEnoughMemory = 1005, CELWrongFormat = 1006,
			CELItemNotFound = 1007, CELItemAlreadyExists = 1008, CELExternalResourceNotFound = 1009, CELInconsistency = 1010, CELUnknown = 1011,
			CELNotInitialized = 1012, CELOperationNotAvailable = 1013, CELAborted = 1014, CELJavaScriptEngineFailure = 1015,
			LMLWrongParam = 2001, LMLWrongFormat = 2002, LMLItemNotFound = 2003, LMLInconsistency = 2004, LMLUnknown = 2005, LMLOperationNotAvailable = 2006,
			LMLInvalidPIN = 2007, LMLMissingUpgradePINBro = 2008, LMLClockTampering = 2009, LMLDataTampering = 2010, LMLBadLicense = 2011,
			PCVUnknown = 3001, PCVNotImplemented = 3002, PCVNotEnoughMemory = 3003, PCVOutOfRange = 3004, PCVInconsistency = 3005, PCVItemNotFound = 3006,
			PCVWrongParam = 3007, PCVOperationNotAvailable = 3008, PCVNotInitialized = 3009, PCVNotEnoughResources = 3010, PCVWrongFormat = 3011,
			PCVExternalResourceNotFound = 3012, PCVAborted = 3013, PCVTeighaEngineFailure = 3014, PCVOutDocCannotFitData = 3015, PCVNothingToConvert = 3016,
			PCVFeatureNotAvailable = 3017, PCVMLCannotTrain = 3018, PCVMLUncertainMatch = 3019, PCVPDFStructure = 3020, PCVPDFSyntax = 3021,
			PCVFileCreate = 3022, PCVFileOpen = 3023, PCVFileSave = 3024, PCVFileIO = 3025,
			PCVOCREngineFailure = 3026, PCVOCRLicense = 3027, PCVOCREngineLoad = 3028, PCVOCREngineModules = 3029, PCVOCRImageLoad = 3030,
			PCVOCRImagePreProcessing = 3031, PCVOCRLanguageSupport = 3032, PCVOCRPageRecognition = 3033, PCVOCRPageSynthesis = 3034,
			PCVMSOfficeNotFound = 3035, PCVMSOfficeNotSupportedVersion = 3036, PCVJavaScriptEngineFailure = 3037, PCVCannotMapCharacter = 3038,
			PCVObsoleteFeature = 3039, 
			PDLUnknown = 4001, PDLNotImplemented = 4002, PDLNotEnoughMemory = 4003, PDLOutOfRange = 4004, PDLInconsistency = 4005, PDLObjectNotFound = 4006,
			PDLObjectAlreadyExists = 4007, PDLWrongParam = 4008, PDLSmallBuffer = 4009, PDLObjNotSupportedOperation = 4010, PDLCannotMapCharacter = 4011,
			PDLNotInitialized = 4012, PDLNotEnoughResources = 4013, PDLObjectBusy = 4014, PDLWrongFormat = 4015, PDLMissingResource = 4016,
			PDLResourceDamaged = 4017, PDLPDFStructure = 4018, PDLPDFSyntax = 4019, PDLPDFObjectDamaged = 4020, PDLPDFResourceDamaged = 4021, PDLPDFStreamCorrupted = 4022,
			PDLPDFUnsupportedFeature = 4023, PDLPDFCRTTableFull = 4024, PDLPDFIncompatibleVersion = 4025, PDLPDFWrongPassword = 4026, PDLPDFNoSecHandler = 4027,
			PDLPDFIncompatibleSecHandler = 4028, PDLPSStructure = 4029, PDLPSSyntax = 4030, PDLPSStackUnderflow = 4031, PDLPSStackOverflow = 4032,
			PDLPSTypeCheck = 4033, PDLPSRangeCheck = 4034, PDLPSUndefinedResult = 4035, PDLImgUnrecognizedFormat = 4036, PDLFileOpen = 4037,
			PDLFileSave = 4038, PDLFileCreate = 4039, PDLFileIO = 4040, PDLFileReadOnly = 4041, PDLFileNotOpen = 4042,
			PDLMMGeneralFailure = 4043, PDLMMInconsistency = 4044, PDLFormNoData = 4045,
			/// <summary>
			/// Unmapped is the only value in the 5000 block.
			/// </summary>
			Unmapped = 5001
		};
		/// <summary>
		/// Protected so derived exception types can set or read the code; nothing in this class
		/// changes it after construction.
		/// </summary>
		protected ErrorCode errorCode;
	}
}
