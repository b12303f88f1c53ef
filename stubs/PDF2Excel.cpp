// Stand-in for the native PDF2Excel.dll, a Windows library that can't be had here, written from the
// DllImports of src/PDF2Excel.cs. poppler-cpp reads the PDF; each non-blank line of a page's physical
// layout is a row, its cells split at runs of two or more spaces. DSV/CSV is written here, XLS, XLSX
// and ODS by gnumeric's ssconvert from a temporary CSV. The licence check refuses every PIN. A
// template must name a readable file but is not otherwise used. Returns are IXRORIO.Exception codes.
#include <poppler-document.h>
#include <poppler-page.h>
#include <cstdint>
#include <cstdio>
#include <fstream>
#include <map>
#include <memory>
#include <mutex>
#include <set>
#include <sstream>
#include <string>
#include <unistd.h>
#include <sys/wait.h>

enum : uint32_t { WrongParam = 2, UnrecognizedFileType = 5, ItemtNotFound = 6, LMLInvalidPIN = 2007, PCVOutOfRange = 3004,
	PCVFileCreate = 3022, PCVFileOpen = 3023, PCVFileSave = 3024, PDLPDFWrongPassword = 4026, PDLFileOpen = 4037 };

struct Document { std::unique_ptr<poppler::document> pdf; std::set<uint32_t> selection; };
static std::map<uint32_t, Document> documents;
static uint32_t lastID = 0;
static std::mutex lock;

static std::string utf8(const char16_t *text) {
	poppler::ustring wide;
	for(; text && *text; ++text) wide.push_back(*text);
	poppler::byte_array bytes = wide.to_utf8();
	return std::string(bytes.begin(), bytes.end());
}
static Document *find(uint32_t docID) { auto found = documents.find(docID); return found == documents.end() ? nullptr : &found->second; }
static bool readable(const std::string &path) { return std::ifstream(path).good(); }
static bool templateMissing(const char16_t *templateFilePath) { std::string path = utf8(templateFilePath); return !path.empty() && !readable(path); }

/// Splits each non-blank line of the page's physical layout into cells at runs of two or more spaces.
static void appendRows(poppler::page &page, std::string &csv) {
	poppler::byte_array bytes = page.text(poppler::rectf(), poppler::page::physical_layout).to_utf8();
	std::istringstream lines(std::string(bytes.begin(), bytes.end()));
	for(std::string line; std::getline(lines, line);) {
		size_t start = line.find_first_not_of(" \t\r\f"), end = line.find_last_not_of(" \t\r\f");
		if(start == std::string::npos) continue;
		line = line.substr(start, end - start + 1);
		for(size_t cell = 0; cell <= line.size();) {
			size_t gap = line.find("  ", cell);
			std::string text = line.substr(cell, gap == std::string::npos ? std::string::npos : gap - cell);
			if(text.find_first_of(",\"\n") != std::string::npos) {
				for(size_t quote = 0; (quote = text.find('"', quote)) != std::string::npos; quote += 2) text.insert(quote, 1, '"');
				text = "\"" + text + "\"";
			}
			csv += (cell ? "," : "") + text;
			cell = gap == std::string::npos ? line.size() + 1 : line.find_first_not_of(' ', gap);
		}
		csv += "\n";
	}
}

static uint32_t runSsconvert(const char *exporter, const std::string &csvPath, const std::string &outPath) {
	pid_t child = fork();
	if(child == 0) {
		freopen("/dev/null", "w", stdout);
		freopen("/dev/null", "w", stderr);
		execlp("ssconvert", "ssconvert", "-T", exporter, csvPath.c_str(), outPath.c_str(), (char *)nullptr);
		_exit(127);
	}
	int status = 0;
	return child > 0 && waitpid(child, &status, 0) == child && WIFEXITED(status) && WEXITSTATUS(status) == 0 ? 0 : PCVFileSave;
}

static uint32_t convertDocument(uint32_t docID, const char16_t *outFilePath, uint8_t format, const char16_t *templateFilePath) {
	Document *document = find(docID);
	if(!document) return ItemtNotFound;
	if(format < 1 || format > 4) return WrongParam;
	if(templateMissing(templateFilePath)) return PCVFileOpen;
	std::string outPath = utf8(outFilePath), csv;
	std::ofstream out(outPath, std::ios::binary);
	if(!out) return PCVFileCreate;
	for(int index = 0; index < document->pdf->pages(); ++index) {
		if(!document->selection.empty() && !document->selection.count(index + 1)) continue;
		std::unique_ptr<poppler::page> page(document->pdf->create_page(index));
		if(page) appendRows(*page, csv);
	}
	if(format == 1) { out << csv; return out.flush() ? 0 : PCVFileSave; }
	out.close();
	char csvPath[] = "/tmp/PDF2ExcelXXXXXX.csv";
	int csvFile = mkstemps(csvPath, 4);
	if(csvFile < 0) return PCVFileCreate;
	bool written = write(csvFile, csv.data(), csv.size()) == (ssize_t)csv.size();
	close(csvFile);
	static const char *exporters[] = { "Gnumeric_Excel:excel_biff8", "Gnumeric_Excel:xlsx2", "Gnumeric_OpenCalc:openoffice" };
	uint32_t status = written ? runSsconvert(exporters[format - 2], csvPath, outPath) : PCVFileSave;
	unlink(csvPath);
	return status;
}

static uint32_t openDocument(const char16_t *inFilePath, uint32_t *docID, const char16_t *templateFilePath, const char *password) {
	std::string inPath = utf8(inFilePath);
	if(!readable(inPath)) return PDLFileOpen;
	if(templateMissing(templateFilePath)) return PCVFileOpen;
	std::unique_ptr<poppler::document> pdf(poppler::document::load_from_file(inPath, "", password ? password : ""));
	if(!pdf) return UnrecognizedFileType;
	if(pdf->is_locked()) return PDLPDFWrongPassword;
	documents[*docID = ++lastID].pdf = std::move(pdf);
	return 0;
}

static uint32_t selectPages(uint32_t docID, uint32_t firstPageNo, uint32_t lastPageNo) {
	Document *document = find(docID);
	if(!document) return ItemtNotFound;
	if(firstPageNo == 0 || firstPageNo > lastPageNo || lastPageNo > (uint32_t)document->pdf->pages()) return PCVOutOfRange;
	for(uint32_t pageNo = firstPageNo; pageNo <= lastPageNo; ++pageNo) document->selection.insert(pageNo);
	return 0;
}

extern "C" {
	/// Stands in for the licence check: no PIN is accepted.
	uint32_t PDF2ExcelInitialize(const char *) { return LMLInvalidPIN; }
	uint32_t PDF2ExcelOpen(const char16_t *inFilePath, uint32_t *docID, const char16_t *templateFilePath, const char *password) {
		std::lock_guard<std::mutex> guard(lock);
		return openDocument(inFilePath, docID, templateFilePath, password);
	}
	uint32_t PDF2ExcelGetPagesNum(uint32_t docID, uint32_t *pagesNum) {
		std::lock_guard<std::mutex> guard(lock);
		Document *document = find(docID);
		if(!document) return ItemtNotFound;
		*pagesNum = document->pdf->pages();
		return 0;
	}
	uint32_t PDF2ExcelSelectPage(uint32_t docID, uint32_t pageNo) { std::lock_guard<std::mutex> guard(lock); return selectPages(docID, pageNo, pageNo); }
	uint32_t PDF2ExcelSelectPageRange(uint32_t docID, uint32_t firstPageNo, uint32_t lastPageNo) { std::lock_guard<std::mutex> guard(lock); return selectPages(docID, firstPageNo, lastPageNo); }
	uint32_t PDF2ExcelRemoveSelection(uint32_t docID) {
		std::lock_guard<std::mutex> guard(lock);
		Document *document = find(docID);
		if(!document) return ItemtNotFound;
		document->selection.clear();
		return 0;
	}
	uint32_t PDF2ExcelConvert(uint32_t docID, const char16_t *outFilePath, uint8_t format, const char16_t *templateFilePath) {
		std::lock_guard<std::mutex> guard(lock);
		return convertDocument(docID, outFilePath, format, templateFilePath);
	}
	uint32_t PDF2ExcelClose(uint32_t docID) { std::lock_guard<std::mutex> guard(lock); return documents.erase(docID) ? 0 : ItemtNotFound; }
	/// Open, convert every page, close.
	uint32_t PDF2Excel(const char16_t *inFilePath, const char16_t *outFilePath, uint8_t format, const char16_t *templateFilePath, const char *password) {
		std::lock_guard<std::mutex> guard(lock);
		uint32_t docID = 0, status = openDocument(inFilePath, &docID, templateFilePath, password);
		if(status == 0) status = convertDocument(docID, outFilePath, format, templateFilePath);
		documents.erase(docID);
		return status;
	}
	void PDF2ExcelUnInitialize() { std::lock_guard<std::mutex> guard(lock); documents.clear(); }
}
