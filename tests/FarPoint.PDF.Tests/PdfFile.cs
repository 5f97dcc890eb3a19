/*
 * Checks the writer's PDF output two ways: by parsing the file as text and by running the poppler
 * command-line tools on it. CheckStructure starts at the offset after startxref and reads the
 * cross-reference table. It confirms that each entry points at its object header, then follows
 * trailer Root, the catalog and Pages to reach /Count. Text and Render launch pdftotext and
 * pdftoppm through Run, which fails the test on a nonzero exit code or on "Syntax Error" in
 * stderr.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace FarPoint.PDF.Tests
{
	/// <summary>
	/// Reads back what the writer produced: the file structure by its own offsets, and the page
	/// as poppler renders it.
	/// </summary>
	internal static class PdfFile
	{
		/// <summary>
		/// Checks header, cross-reference table and trailer, and returns the page count of the
		/// page tree the catalog names.
		/// </summary>
		internal static int CheckStructure(byte[] pdf)
		{
			// ISO-8859-1 maps every byte to exactly one char, so string indices equal the byte
			// offsets stored in startxref and the xref entries.
			string text = Encoding.GetEncoding("iso-8859-1").GetString(pdf);
			Assert.StartsWith("%PDF-1.4\n", text);
			Assert.EndsWith("%%EOF\n", text);
			// The $ anchor makes this the startxref directly before the final %%EOF.
			Match sx = Regex.Match(text, @"startxref\n(\d+)\n%%EOF\n$");
			Assert.True(sx.Success, "startxref");
			int xref = int.Parse(sx.Groups[1].Value);
			Match head = Regex.Match(text.Substring(xref), @"^xref\n0 (\d+)\n");
			Assert.True(head.Success, "xref at startxref");
			int size = int.Parse(head.Groups[1].Value);
			// Table entries are exactly 20 characters each, so entry n starts at entries + 20 * n;
			// if entries is 500, object 3's entry is at 560. The loop starts at 1 and so skips
			// entry 0.
			int entries = xref + head.Length;
			for (int n = 1; n < size; n++)
			{
				string entry = text.Substring(entries + 20 * n, 20);
				Assert.Matches(@"^\d{10} 00000 n \n$", entry);
				int offset = int.Parse(entry.Substring(0, 10));
				// The 10-digit offset must land exactly on "n 0 obj\n"; an offset shifted by even
				// one byte fails here.
				Assert.StartsWith(n + " 0 obj\n", text.Substring(offset));
			}
			Match trailer = Regex.Match(text, @"trailer\n<<(.*?)>>\nstartxref", RegexOptions.Singleline);
			Assert.Contains("/Size " + size, trailer.Groups[1].Value);
			int root = int.Parse(Regex.Match(trailer.Groups[1].Value, @"/Root (\d+) 0 R").Groups[1].Value);
			int pages = int.Parse(Regex.Match(Object(text, root), @"/Pages (\d+) 0 R").Groups[1].Value);
			return int.Parse(Regex.Match(Object(text, pages), @"/Count (\d+)").Groups[1].Value);
		}

		private static string Object(string text, int n)
		{
			// The lookbehind stops a search for object 1 from matching inside "11 0 obj", and the
			// lazy group ends at that object's first endobj.
			Match m = Regex.Match(text, @"(?<![0-9])" + n + @" 0 obj\n(.*?)\nendobj", RegexOptions.Singleline);
			Assert.True(m.Success, "object " + n);
			return m.Groups[1].Value;
		}

		internal static string Text(string file)
		{
			return Run("pdftotext", "-layout \"" + file + "\" -");
		}

		/// <summary>
		/// Renders the first page at 72 dpi, so one pixel is one point.
		/// </summary>
		internal static Bitmap Render(string file)
		{
			string prefix = Path.Combine(Path.GetDirectoryName(file), Path.GetFileNameWithoutExtension(file));
			// At 72 dpi one pixel is one point; with -singlefile pdftoppm writes prefix.png with
			// no page number appended, which is the name opened below.
			Run("pdftoppm", "-r 72 -png -f 1 -l 1 -singlefile \"" + file + "\" \"" + prefix + "\"");
			using (FileStream fs = File.OpenRead(prefix + ".png"))
			{
				return new Bitmap(fs);
			}
		}

		private static string Run(string program, string args)
		{
			ProcessStartInfo psi = new ProcessStartInfo(program, args);
			psi.UseShellExecute = false;
			psi.RedirectStandardOutput = true;
			psi.RedirectStandardError = true;
			psi.StandardOutputEncoding = Encoding.UTF8;
			using (Process p = Process.Start(psi))
			{
				string output = p.StandardOutput.ReadToEnd();
				string error = p.StandardError.ReadToEnd();
				p.WaitForExit();
				Assert.True(p.ExitCode == 0, program + " failed: " + error);
				Assert.DoesNotContain("Syntax Error", error);
				return output;
			}
		}

		internal static string TempFile(string name)
		{
			string dir = Path.Combine(Path.GetTempPath(), "FarPoint.PDF.Tests");
			Directory.CreateDirectory(dir);
			return Path.Combine(dir, name);
		}
	}
}
