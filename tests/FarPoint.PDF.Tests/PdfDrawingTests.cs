using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Threading;
using FarPoint.PDF.Objects;
using Xunit;

namespace FarPoint.PDF.Tests
{
	public class PdfDrawingTests
	{
		private static string Write(string name, Action<PdfGraphics> draw)
		{
			Document doc = new Document();
			PageObject page = doc.Pages.CreatePage();
			PdfGraphics g = new PdfGraphics(page.GetGraphics());
			draw(g);
			((PDFObject)g.PageContent).Dispose();
			string file = PdfFile.TempFile(name);
			using (FileStream fs = File.Create(file))
			{
				new Writer(doc, fs, null).Close();
			}
			doc.Dispose();
			return file;
		}

		private static bool Near(Color c, int r, int g, int b)
		{
			return Math.Abs(c.R - r) < 40 && Math.Abs(c.G - g) < 40 && Math.Abs(c.B - b) < 40;
		}

		/// <summary>
		/// Characters outside ASCII take the embedded font path: font program, ToUnicode map and
		/// widths must agree for the text to come back out.
		/// </summary>
		[Fact]
		public void TextOutsideAsciiIsEmbeddedAndReadsBack()
		{
			string file = Write("embedded.pdf", g =>
			{
				using (System.Drawing.Font font = new System.Drawing.Font("DejaVu Sans", 14))
				{
					g.DrawString("Café 10 € Ωmega", font, Brushes.Black, new RectangleF(100, 100, 500, 40));
				}
			});
			Assert.Equal(1, PdfFile.CheckStructure(File.ReadAllBytes(file)));
			Assert.Contains("Café 10 € Ωmega", PdfFile.Text(file));
		}

		/// <summary>
		/// A clip cuts fills to it, and Restore brings back the unclipped state.
		/// </summary>
		[Fact]
		public void ClipCutsDrawingUntilRestored()
		{
			string file = Write("clip.pdf", g =>
			{
				var state = g.Save();
				g.SetClip(new Rectangle(100, 100, 100, 100));
				g.FillRectangle(Brushes.Blue, 0, 0, 400, 400);
				g.Restore(state);
				g.TranslateTransform(0, 500);
				g.FillRectangle(Brushes.Green, 0, 0, 50, 50);
			});
			using (Bitmap page = PdfFile.Render(file))
			{
				Assert.True(Near(page.GetPixel(108, 108), 0, 0, 255), "inside clip");
				Assert.True(Near(page.GetPixel(36, 36), 255, 255, 255), "outside clip");
				Assert.True(Near(page.GetPixel(10, 370), 0, 128, 0), "after restore, moved down 500");
			}
		}

		/// <summary>
		/// JPEG is embedded as is, GIF through its palette, and an image with alpha keeps it as a
		/// soft mask.
		/// </summary>
		[Fact]
		public void ImageFormatsKeepTheirColors()
		{
			using (Bitmap red = Solid(Color.Red))
			using (Image jpeg = Reload(red, ImageFormat.Jpeg))
			using (Bitmap blue = Solid(Color.Blue))
			using (Image gif = Reload(blue, ImageFormat.Gif))
			using (Bitmap half = new Bitmap(20, 20, PixelFormat.Format32bppArgb))
			{
				for (int x = 0; x < 20; x++)
				{
					for (int y = 0; y < 20; y++)
					{
						half.SetPixel(x, y, x < 10 ? Color.FromArgb(255, 0, 128, 0) : Color.FromArgb(0, 0, 128, 0));
					}
				}
				string file = Write("images.pdf", g =>
				{
					g.FillRectangle(Brushes.Yellow, 0, 400, 400, 100);
					g.DrawImage(jpeg, new Rectangle(0, 0, 100, 100));
					g.DrawImage(gif, new Rectangle(200, 0, 100, 100));
					g.DrawImage(half, 0, 400, true);
				});
				Assert.Equal(1, PdfFile.CheckStructure(File.ReadAllBytes(file)));
				using (Bitmap page = PdfFile.Render(file))
				{
					Assert.True(Near(page.GetPixel(36, 36), 255, 0, 0), "jpeg");
					Assert.True(Near(page.GetPixel(180, 36), 0, 0, 255), "gif");
					// 20 pixels at 96 dpi are 15 points; the left half is opaque green, the right
					// half lets the yellow through.
					Assert.True(Near(page.GetPixel(3, 291), 0, 128, 0), "opaque half");
					Assert.True(Near(page.GetPixel(12, 291), 255, 255, 0), "transparent half");
				}
			}
		}

		/// <summary>
		/// A texture brush fills with its image as a tiling pattern, a linear gradient brush with a
		/// shading from its first to its second color.
		/// </summary>
		[Fact]
		public void PatternBrushesFillWithTheirColors()
		{
			using (Bitmap tile = Solid(Color.Blue))
			using (TextureBrush texture = new TextureBrush(tile))
			using (LinearGradientBrush gradient = new LinearGradientBrush(new Rectangle(0, 200, 400, 100), Color.Red, Color.Blue, LinearGradientMode.Horizontal))
			{
				string file = Write("patterns.pdf", g =>
				{
					g.FillRectangle(texture, 0, 0, 100, 100);
					g.FillRectangle(gradient, 0, 200, 400, 100);
				});
				Assert.Equal(1, PdfFile.CheckStructure(File.ReadAllBytes(file)));
				using (Bitmap page = PdfFile.Render(file))
				{
					Assert.True(Near(page.GetPixel(36, 36), 0, 0, 255), "texture");
					Assert.True(Near(page.GetPixel(2, 180), 255, 0, 0), "gradient start");
					Assert.True(Near(page.GetPixel(286, 180), 0, 0, 255), "gradient end");
					Assert.True(Near(page.GetPixel(36, 108), 255, 255, 255), "outside");
				}
			}
		}

		/// <summary>
		/// Numbers are written the same under a culture with a decimal comma.
		/// </summary>
		[Fact]
		public void CultureWithDecimalCommaWritesTheSameFile()
		{
			CultureInfo old = Thread.CurrentThread.CurrentCulture;
			Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
			try
			{
				string file = Write("culture.pdf", g =>
				{
					using (Pen pen = new Pen(Color.Black, 2.5f))
					{
						g.DrawLine(pen, 100.5f, 100, 300.5f, 100);
					}
				});
				Assert.Equal(1, PdfFile.CheckStructure(File.ReadAllBytes(file)));
				using (Bitmap page = PdfFile.Render(file))
				{
					Assert.True(Near(page.GetPixel(150, 72), 0, 0, 0), "line");
				}
			}
			finally
			{
				Thread.CurrentThread.CurrentCulture = old;
			}
		}

		/// <summary>
		/// An arc is the pen's outline along the ellipse; the wedge inside it stays unpainted.
		/// </summary>
		[Fact]
		public void ArcIsStrokedNotFilled()
		{
			string file = Write("arc.pdf", g =>
			{
				using (Pen pen = new Pen(Color.Red, 4))
				{
					PaintHelper.DrawArc(g, pen, 100, 100, 200, 200, 0, 90);
				}
			});
			using (Bitmap page = PdfFile.Render(file))
			{
				Assert.True(Near(page.GetPixel(195, 195), 255, 0, 0), "on the arc");
				Assert.True(Near(page.GetPixel(173, 173), 255, 255, 255), "inside the wedge");
			}
		}

		private static Bitmap Solid(Color c)
		{
			Bitmap b = new Bitmap(20, 20, PixelFormat.Format24bppRgb);
			using (Graphics g = Graphics.FromImage(b))
			{
				g.Clear(c);
			}
			return b;
		}

		private static Image Reload(Image image, ImageFormat format)
		{
			MemoryStream ms = new MemoryStream();
			image.Save(ms, format);
			ms.Position = 0;
			return Image.FromStream(ms);
		}
	}
}
