using System;

/// <summary>
/// Converts a PDF: Example input.pdf output format [first last], the format by its PDF2Excel.Format name.
/// </summary>
static class Program {
	static int Main(string[] args) {
		if(args.Length != 3 && args.Length != 5) { Console.Error.WriteLine("usage: Example <input.pdf> <output> <format> [first last]"); return 2; }
		PDF2Excel.Format format = Enum.Parse<PDF2Excel.Format>(args[2], true);
		try {
			if(args.Length == 3) PDF2Excel.Convert(args[0], args[1], format);
			else {
				PDF2Excel.Document document = new PDF2Excel.Document(args[0]);
				Console.WriteLine($"{document.GetPagesNum()} pages");
				document.SelectPageRange(uint.Parse(args[3]), uint.Parse(args[4]));
				document.Convert(args[1], format);
				document.Close();
			}
		} catch(IXRORIO.Exception exception) {
			Console.Error.WriteLine($"error: {exception.GetErrorCode()}");
			return 1;
		}
		return 0;
	}
}
