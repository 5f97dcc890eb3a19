using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Xunit;

namespace FarPoint.PDF.Tests
{
	public class PdfPrintDocumentTests
	{
		/// <summary>
		/// Pages follow while HasMorePages is set; the all-in-one runs gather their pages into one
		/// file, with BeginPrint and EndPrint raised for each run.
		/// </summary>
		[Fact]
		public void AllInOneRunsGatherTheirPagesIntoOneFile()
		{
			PdfPrintDocument doc = new PdfPrintDocument();
			List<string> events = new List<string>();
			int left = 0;
			doc.BeginPrint += (s, e) => events.Add("begin");
			doc.EndPrint += (s, e) => events.Add("end");
			doc.PrintPage += (s, e) =>
			{
				e.Graphics.FillRectangle(Brushes.Black, 100, 100, 100, 100);
				e.HasMorePages = --left > 0;
			};

			left = 2;
			doc.BeforePrintAllInOne();
			doc.PrintAllInOne();
			doc.AfterPrintAllInOne();
			left = 1;
			doc.BeforePrintAllInOne();
			doc.PrintAllInOne();
			doc.AfterPrintAllInOne();
			MemoryStream ms = new MemoryStream();
			doc.FinishPrintAllInOne(ms);

			Assert.Equal(new[] { "begin", "end", "begin", "end" }, events);
			Assert.Equal(3, PdfFile.CheckStructure(ms.ToArray()));
			Assert.True(ms.CanWrite, "the caller's stream stays open");
		}

		/// <summary>
		/// A landscape page is the paper turned: wider than high.
		/// </summary>
		[Fact]
		public void LandscapeTurnsThePage()
		{
			PdfPrintDocument doc = new PdfPrintDocument();
			doc.DefaultPageSettings.Landscape = true;
			doc.PrintPage += (s, e) => e.Graphics.FillRectangle(Brushes.Black, 0, 0, 10, 10);
			string file = PdfFile.TempFile("landscape.pdf");
			using (FileStream fs = File.Create(file))
			{
				doc.Print(fs);
			}
			using (Bitmap page = PdfFile.Render(file))
			{
				Assert.Equal(new Size(792, 612), page.Size);
			}
		}
	}
}
