using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using Xunit;

namespace FarPoint.PDF.Tests
{
	public class PdfWriteTests
	{
		/// <summary>
		/// The job: a page printed through the PDF print document with text, a line and an image
		/// is a well-formed file that poppler renders with them.
		/// </summary>
		[Fact]
		public void PrintedPageHoldsTextLineAndImage()
		{
			PdfPrintDocument doc = new PdfPrintDocument();
			doc.PrintPage += (s, e) =>
			{
				using (System.Drawing.Font font = new System.Drawing.Font("DejaVu Sans", 18))
				{
					PaintHelper.DrawText(e.Graphics, "Hello PDF", font, new StringFormat(), Color.Black, new RectangleF(100, 100, 400, 50), System.Drawing.Text.HotkeyPrefix.None);
				}
				using (Pen pen = new Pen(Color.Black, 4))
				{
					e.Graphics.DrawLine(pen, 100, 300, 500, 300);
				}
				using (Bitmap bmp = new Bitmap(40, 40))
				{
					using (Graphics g = Graphics.FromImage(bmp))
					{
						g.Clear(Color.Red);
					}
					e.Graphics.DrawImage(bmp, new Rectangle(100, 400, 100, 100));
				}
			};
			string file = PdfFile.TempFile("job.pdf");
			using (FileStream fs = File.Create(file))
			{
				doc.Print(fs);
			}

			Assert.Equal(1, PdfFile.CheckStructure(File.ReadAllBytes(file)));
			Assert.Contains("Hello PDF", PdfFile.Text(file));
			using (Bitmap page = PdfFile.Render(file))
			{
				// Letter at 72 dpi; Display units are 1/100 inch, so x = 0.72 * units.
				Assert.Equal(new Size(612, 792), page.Size);
				Color line = page.GetPixel(216, 216);
				Assert.True(line.R < 60 && line.G < 60 && line.B < 60, "line " + line);
				Color image = page.GetPixel(108, 324);
				Assert.True(image.R > 200 && image.G < 60 && image.B < 60, "image " + image);
				Color blank = page.GetPixel(300, 600);
				Assert.True(blank.R > 240 && blank.G > 240 && blank.B > 240, "blank " + blank);
			}
		}

		/// <summary>
		/// The document information reads back what was set: texts and the creation date.
		/// </summary>
		[Fact]
		public void DocumentInfoReadsBackWhatWasSet()
		{
			Document doc = new Document();
			System.DateTime created = new System.DateTime(2024, 1, 31, 9, 30, 0);
			doc.Info.Title = "Sales (2024)";
			doc.Info.CreationDate = created;
			Assert.Equal("Sales (2024)", doc.Info.Title);
			Assert.Equal(created, doc.Info.CreationDate);
			doc.Dispose();
		}
	}
}
