/*
 * Serves as the base bar-code renderer: it turns a value into bytes, sizes the symbol and paints
 * it onto a bitmap, a metafile or a Graphics supplied by the caller. The render paths run
 * EnsureValidated, which calls the virtual Validate only once, then CalculateSize, which uses the
 * virtual GetBaseSize, and then PaintBarCode. PaintBarCode sets page units and rotation, fills the
 * background and calls OnAfterPaint for the symbol drawing. When ResolutionX is -1, lengths are
 * thousandths of a millimetre and are divided by 1000 for Millimeter page units; otherwise they
 * are pixels at that dpi, produced by ConvertUnit. The graphics and barBrush fields are shared
 * painting state set before each paint.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;

namespace FarPoint.Win.Spread.CellType.BarCode
{
	internal class BarCodeRenderer : IDisposable
	{
		/// <summary>
		/// PadChar and EndChar are the ends of the U+2000–U+200F range that EncodeToShiftJis maps
		/// to single bytes.
		/// </summary>
		protected const char PadChar = '\x2000';
		protected const char EndChar = '\x200f';
		protected const short StartPattern = unchecked((short)0x1f10);

		public int WidthAdjust;
		public int HeightAdjust;
		public FarPoint.Win.Spread.CellType.BarCode.Rotation BarRotation;
		public Size BaseSize;
		public Size ContentSize;
		public Size CurrentSize;
		public FarPoint.Win.Spread.CellType.BarCode.MessagePosition MessageAlignment;
		public Font MessageFont;
		public bool RightToLeft;
		public bool ShowMessage = true;
		public string Caption = "";
		/// <summary>
		/// -1 marks a layout value as unset; ResetLayout restores these defaults, and FitModules
		/// and ScaleSizes skip or fill in unset values.
		/// </summary>
		public int BarWidth = -1;
		public int BarSpacing = -1;
		public int ModuleWidth = -1;
		public int QuietZone = -1;
		public int NarrowBar = -1;
		public int ResolutionX = -1;
		public int ResolutionY = -1;
		public int ScalePercent = 100;
		public Size CodeSize = new Size(-1, -1);
		public GraphicsUnit Unit = GraphicsUnit.Millimeter;
		public Color ForeColor = Color.Black;
		public Color BackColor = Color.White;
		public int MaxLength = -1;
		public bool ShowSample = true;

		protected object RawValue;
		/// <summary>
		/// Once true, EnsureValidated no longer calls Validate.
		/// </summary>
		protected bool valueChecked;
		protected bool isBinaryValue;
		internal bool HideText;
		protected byte[] dataBytes;
		protected byte[] encodedBytes;
		protected string messageText;
		/// <summary>
		/// Set by FitModules to the symbol width and used as the text span by
		/// DrawMessageWithDefaults.
		/// </summary>
		protected int messageWidth;
		protected Graphics graphics;
		protected Brush barBrush;
		protected int extraSpace;
		private bool disposed;

		public BarCodeRenderer()
		{
		}

		public object Value
		{
			get
			{
				return RawValue;
			}

			set
			{
				RawValue = value;

				if (RawValue != null)
				{
					// The type test is exact, so only byte[] is kept as raw bytes; any other value
					// is converted from its ToString text.
					if (RawValue.GetType() == typeof(byte[]))
					{
						isBinaryValue = true;
						dataBytes = (byte[])RawValue;
					}
					else
					{
						isBinaryValue = false;
						dataBytes = EncodeToShiftJis(RawValue);
					}
				}
			}
		}

		private void EnsureValidated()
		{
			if (!valueChecked)
			{
				Validate();
			}

			valueChecked = true;
		}

		public Image RenderBitmap(int dpiX, int dpiY)
		{
			int org_dpiX = ResolutionX;
			int org_dpiY = ResolutionY;

			ResolutionX = dpiX;
			ResolutionY = dpiY;

			// The resolutions are swapped in before validation and sizing so that ScaleSizes and
			// ConvertUnit produce pixel values for this dpi.
			EnsureValidated();
			CalculateSize();

			Bitmap bitmap;
			// If either dimension exceeds 2000, CurrentSize is taken as thousandths of a
			// millimetre and converted to 96-dpi pixels (50000 * 96 / 25400 = 188). If both are
			// under 1000, they are used as pixels. Sizes in between throw. A rotation of 90 or 270
			// swaps width and height.
			if (CurrentSize.Width > 2000 || CurrentSize.Height > 2000)
			{
				if (BarRotation == Rotation.Rotation0 || BarRotation == Rotation.Rotation180)
				{
					bitmap = new Bitmap(CurrentSize.Width * 96 / 25400, CurrentSize.Height * 96 / 25400, PixelFormat.Format24bppRgb);
				}
				else
				{
					bitmap = new Bitmap(CurrentSize.Height * 96 / 25400, CurrentSize.Width * 96 / 25400, PixelFormat.Format24bppRgb);
				}
			}
			else if (CurrentSize.Width < 1000 && CurrentSize.Height < 1000)
			{
				if (BarRotation == Rotation.Rotation0 || BarRotation == Rotation.Rotation180)
				{
					bitmap = new Bitmap(CurrentSize.Width, CurrentSize.Height, PixelFormat.Format24bppRgb);
				}
				else
				{
					bitmap = new Bitmap(CurrentSize.Height, CurrentSize.Width, PixelFormat.Format24bppRgb);
				}
			}
			else
			{
				throw new Exception("Too large bitmap");
			}

			graphics = Graphics.FromImage(bitmap);

			using (SolidBrush brush = new SolidBrush(BackColor))
			{
				graphics.FillRectangle(brush, new Rectangle(0, 0, bitmap.Width, bitmap.Height));
			}

			PaintBarCode();

			ResolutionX = org_dpiX;
			ResolutionY = org_dpiY;

			return bitmap;
		}

		public Image RenderMetafile(bool repeat)
		{
			// With repeat false, the method draws with the BaseSize and CurrentSize left by an
			// earlier CalculateSize.
			if (repeat)
			{
				EnsureValidated();
				CalculateSize();
			}

			// The screen DC is only the reference device for recording the metafile, and it is
			// released before drawing.
			Graphics graphics = Graphics.FromHwnd(IntPtr.Zero);
			IntPtr hdc = graphics.GetHdc();
			MemoryStream stream = new MemoryStream();

			Metafile metafile;
			if (ResolutionX == -1)
			{
				metafile = new Metafile(stream, hdc);
			}
			else
			{
				metafile = new Metafile(stream, hdc);
			}

			graphics.ReleaseHdc(hdc);

			this.graphics = Graphics.FromImage(metafile);
			PaintBarCode();
			this.graphics.Dispose();

			// The clone is returned so that the recorded metafile and its stream can be disposed
			// here.
			Metafile image = metafile.Clone() as Metafile;
			metafile.Dispose();
			stream.Dispose();

			return image;
		}

		public Image RenderMetafileAt(int dpiX, int dpiY)
		{
			int org_dpiX = ResolutionX;
			int org_dpiY = ResolutionY;

			ResolutionX = dpiX;
			ResolutionY = dpiY;

			// Passes true so that validation and sizing run with the resolutions swapped in.
			Image graphicsPath = RenderMetafile(true);

			ResolutionX = org_dpiX;
			ResolutionY = org_dpiY;

			return graphicsPath;
		}

		public void ResetLayout()
		{
			BarWidth = -1;
			BarSpacing = -1;
			ModuleWidth = -1;
			QuietZone = -1;
			NarrowBar = -1;
			ResolutionX = -1;
			ResolutionY = -1;
			ScalePercent = 100;
			CodeSize = new Size(-1, -1);
		}

		internal static byte[] EncodeToShiftJis(object v)
		{
			// Code page 932 (Shift-JIS) is only available once the code-pages provider is
			// registered, as on .NET Core.
			Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

			string value = v.ToString();
			// Sized at two bytes per character, then trimmed to the bytes actually written at the
			// end; v must not be null.
			byte[] text = new byte[(value.Length * 2)];
			int num = 0;
			int num1 = 0;
			int num2 = 0;
			while (num2 < value.Length)
			{
				if (value[num2] >= '\x2000' && value[num2] <= '\x200f')
				{
					if (num2 != num1)
					{
						byte[] bytes = Encoding.GetEncoding(932).GetBytes(value.Substring(num1, num2 - num1));
						Array.Copy(bytes, 0, text, num, (int)bytes.Length);
						num = num + (int)bytes.Length;
					}

					num1 = num2 + 1;
					byte[] numArray = text;
					int num3 = num;
					num = num3 + 1;
					numArray[num3] = (byte)(value[num2] - '\x2000' + '\u00F0');
				}

				num2++;
			}

			if (num2 != num1)
			{
				byte[] bytes1 = Encoding.GetEncoding(932).GetBytes(value.Substring(num1, num2 - num1));
				Array.Copy(bytes1, 0, text, num, (int)bytes1.Length);
				num = num + (int)bytes1.Length;
			}

			byte[] numArray1 = new byte[num];
			Array.Copy(text, 0, numArray1, 0, num);

			return numArray1;
		}

		/// <summary>
		/// When text is shown, 4000 units (4 mm at -1 resolution, else that length in pixels) is
		/// taken off CodeSize.Height before sizing and added back to CurrentSize. CodeSize.Height
		/// is restored afterwards.
		/// </summary>
		internal Size CalculateSize()
		{
			// Example: at ResolutionX 300, ConvertUnit(4000, 300) = 47 pixels reserved for the
			// text band.
			int num = 0;
			if (!HideText)
			{
				num = ((ResolutionX == -1) ? 4000 : ConvertUnit(4000, ResolutionX));
			}

			int orgHeight = CodeSize.Height;
			CodeSize.Height -= num;
			// The finally block restores CodeSize.Height even when Validate or GetBaseSize throws.
			try
			{
				EnsureValidated();
				CurrentSize = (BaseSize = GetBaseSize());
			}
			finally
			{
				CodeSize.Height = orgHeight;
			}
			CurrentSize.Height += num;

			return CurrentSize;
		}

		/// <summary>
		/// Paints onto a Graphics the caller owns, using the BaseSize and CurrentSize from an
		/// earlier CalculateSize.
		/// </summary>
		internal void SetGraphics(Graphics graphics)
		{
			this.graphics = graphics;
			PaintBarCode();
		}

		protected virtual void Validate()
		{
			// The base rule is that there must be at least one byte to encode; overrides add
			// checks for their own symbology.
			if (dataBytes == null || (int)dataBytes.Length == 0)
			{
				throw new BarCodeException(FarPoint.Win.Spread.CellType.BarCode.BarCodeException.EnumErrorCode.NotHaveValue);
			}
		}

		public virtual int GetCheckCharacter(out char cc)
		{
			// The base class has no check character: it returns -1 and a space.
			cc = ' ';

			return -1;
		}

		protected virtual Size GetBaseSize()
		{
			// Subclasses return the symbol size in the current units; PaintBarCode copies it into
			// ContentSize.
			return new Size(1, 1);
		}

		protected virtual void OnAfterPaint()
		{
		}

		/// <summary>
		/// Sizes the module of a symbol modulesAcross modules wide (ModuleWidth, 330 by default): fitted to the
		/// requested width with quietModules of quiet zone on each side, never smaller than ModuleWidth. Bar width and
		/// spacing not set become the quiet zones; messageWidth is the symbol's width, extraSpace its vertical module
		/// (one module scaled by the ratio of Y to X resolution).
		/// </summary>
		protected void FitModules(int modulesAcross, int quietModules)
		{
			// Example with ResolutionX -1, CodeSize.Width 30000, modulesAcross 21, quietModules 4
			// and BarWidth unset: total = 29 and 30000 / 29 = 1034, which beats 330. BarWidth and
			// BarSpacing become 4136, messageWidth 21714 and extraSpace 1034.
			if (ModuleWidth == -1)
				ModuleWidth = 330;
			// ScaleSizes converts the set fields in place, including the 330 default, so
			// everything below is in pixels.
			if (ResolutionX != -1)
				ScaleSizes();
			int module = ModuleWidth;
			if (CodeSize.Width != -1)
			{
				int available = CodeSize.Width;
				int total = modulesAcross;
				if (BarWidth != -1)
					available -= BarWidth + BarSpacing;
				else
					total += 2 * quietModules;
				module = Math.Max(ModuleWidth, Math.Max(available, 0) / total);
			}
			ModuleWidth = module;
			if (BarWidth == -1)
				BarWidth = BarSpacing = module * quietModules;
			messageWidth = modulesAcross * module;
			extraSpace = module;
			if (ResolutionX != -1)
				extraSpace = extraSpace * ResolutionY / ResolutionX;
			if (extraSpace < 1)
				extraSpace = 1;
		}

		protected int ConvertUnit(int size, int num)
		{
			// Converts thousandths of a millimetre to pixels at num dpi, rounded half up through
			// an extra decimal. Example: 330 at 96 dpi gives 31680 / 254 = 12 tenths, and (12 + 5)
			// / 10 = 1 pixel.
			return (size * 10 * num / 25400 + 5) / 10;
		}

		protected void ScaleSizes()
		{
			// CodeSize.Height is converted only when a width is set; unset fields stay -1.
			if (CodeSize.Width != -1)
			{
				CodeSize.Width = ConvertUnit(CodeSize.Width, ResolutionX);
				CodeSize.Height = ConvertUnit(CodeSize.Height, ResolutionY);
			}

			if (ModuleWidth != -1)
			{
				ModuleWidth = ConvertUnit(ModuleWidth, ResolutionX);
				// ModuleWidth and NarrowBar are kept at one pixel or more, while QuietZone and
				// BarWidth/BarSpacing may round to 0.
				if (ModuleWidth < 1)
				{
					ModuleWidth = 1;
				}
			}

			if (QuietZone != -1)
			{
				QuietZone = ConvertUnit(QuietZone, ResolutionX);
			}

			if (NarrowBar != -1)
			{
				NarrowBar = ConvertUnit(NarrowBar, ResolutionX);
				if (NarrowBar < 1)
				{
					NarrowBar = 1;
				}
			}

			if (BarWidth != -1)
			{
				BarWidth = ConvertUnit(BarWidth, ResolutionX);
				BarSpacing = ConvertUnit(BarSpacing, ResolutionX);
			}
		}

		protected int ApplyScale(int size)
		{
			if (ScalePercent != 100)
			{
				// Example: 3 at 25 percent gives 0, which is raised to 1 so that no bar vanishes.
				size = size * ScalePercent / 100;

				if (size == 0)
				{
					size = 1;
				}
			}

			return size;
		}

		/// <summary>
		/// Takes corner coordinates and turns them into width and height. In pixel mode,
		/// WidthAdjust and HeightAdjust are added and the result is clamped to at least 1. In
		/// millimetre mode, the values are divided by 1000 and the adjustments are not used.
		/// </summary>
		protected void FillBar(int left, int top, int right, int bottom)
		{
			right -= left;
			bottom -= top;

			if (ResolutionX != -1)
			{
				if (WidthAdjust != 0)
				{
					right += WidthAdjust;

					if (right < 1)
					{
						right = 1;
					}
				}

				if (HeightAdjust != 0)
				{
					bottom += HeightAdjust;

					if (bottom < 1)
					{
						bottom = 1;
					}
				}

				graphics.FillRectangle(barBrush, new Rectangle(left, top, right, bottom));
			}
			else
			{
				graphics.FillRectangle(barBrush, new RectangleF((float)left / 1000, (float)top / 1000, (float)right / 1000, (float)bottom / 1000));
			}
		}

		protected void DrawMessageChar(int left, int top, int text_height, char c, Font font, MessagePosition position)
		{
			Graphics hwnd = Graphics.FromHwnd(IntPtr.Zero);

			// Measuring "X" + c and subtracting the width of "X" removes the padding MeasureString
			// adds, leaving the advance of c alone.
			SizeF sizeF = hwnd.MeasureString("X" + c.ToString(), font);
			sizeF.Width = (float)(sizeF.Width - hwnd.MeasureString("X", font).Width);

			if (ResolutionX == -1)
			{
				// In millimetre mode, the pixel width becomes thousandths of a millimetre at the
				// target's dpi.
				sizeF.Width = (int)(((float)sizeF.Width * (float)25400) / graphics.DpiX);
			}

			if (position == MessagePosition.Center)
			{
				// Center places the character in the middle of a seven-module span; Right moves
				// left by seven modules. Both also subtract text_height.
				left = (int)((float)left + ((float)((ModuleWidth * 7) - (float)sizeF.Width) / (float)2)) - text_height;
			}
			else if (position == MessagePosition.Right)
			{
				left = left - (ModuleWidth * 7) - text_height;
			}

			if (ResolutionX != -1)
			{
				graphics.DrawString(c.ToString(), font, barBrush, left, top);
				return;
			}

			graphics.DrawString(c.ToString(), font, barBrush, (float)left / 1000, (float)top / 1000);
		}

		protected void DrawMessage(int left, int top, int text_height, string text, MessagePosition position)
		{
			StringFormat stringFormat = new StringFormat();

			if (RightToLeft)
			{
				stringFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
			}

			// Here text_height is the width of the span the text is aligned in. With right-to-left
			// text, the x position is the right edge the text runs back from, so Left and Center
			// add the text width.
			Size size = MeasureText(text);
			int num = left;

			if (position == MessagePosition.Left || position == MessagePosition.Default)
			{
				if (RightToLeft)
				{
					num = num + (int)size.Width;
				}
			}

			if (position == MessagePosition.Center)
			{
				if (!RightToLeft)
				{
					num = num + (text_height - (int)size.Width) / 2;
				}
				else
				{
					num = num + (text_height - (int)size.Width) / 2 + (int)size.Width;
				}
			}

			if (position == MessagePosition.Right)
			{
				if (!RightToLeft)
				{
					num = num + text_height - (int)size.Width;
				}
				else
				{
					num = num + text_height;
				}
			}

			if (position != MessagePosition.Even)
			{
				if (ResolutionX != -1)
				{
					this.graphics.DrawString(text, MessageFont, barBrush, (float)num, (float)top, stringFormat);
				}
				else
				{
					this.graphics.DrawString(text, MessageFont, barBrush, (float)num / (float)1000, (float)top / (float)1000, stringFormat);
				}
			}
			else
			{
				Graphics graphics = Graphics.FromHwnd(IntPtr.Zero);
				int length = text.Length;
				// Even spreads the characters across the span. Example: a span of 100 and text
				// width 60 over 4 characters gives a gap of 10, and the first character starts 5
				// in. The start offset is computed before a negative gap is clamped to 0.
				int height = (text_height - (int)size.Width) / (length != 0 ? length : 1);
				num = num + height / 2;

				if (height < 0)
				{
					height = 0;
				}

				for (int i = 0; i < length; i++)
				{
					SizeF sizeF = graphics.MeasureString("X" + text[i].ToString(), MessageFont);
					sizeF.Width = (float)(sizeF.Width - graphics.MeasureString("X", MessageFont).Width);

					if (ResolutionX != -1)
					{
						this.graphics.DrawString(text[i].ToString(), MessageFont, barBrush, (float)num, (float)top, stringFormat);
					}
					else
					{
						sizeF.Width = (int)(((float)sizeF.Width * 25400) / this.graphics.DpiX);
						this.graphics.DrawString(text[i].ToString(), MessageFont, barBrush, (float)num / (float)1000, (float)top / (float)1000, stringFormat);
					}

					// Each step adds the gap plus the measured advance of the character just
					// drawn.
					num = num + height + (int)sizeF.Width;
				}
			}
		}

		protected void DrawMessageWithDefaults(int left, int top, MessagePosition position)
		{
			DrawMessage(left, top, messageWidth, messageText, position);
		}

		internal void PaintBarCode()
		{
			ContentSize = BaseSize;

			if (ContentSize.Width < BaseSize.Width)
			{
				ContentSize.Width = BaseSize.Width;
			}

			if (ContentSize.Height < BaseSize.Height)
			{
				ContentSize.Height = BaseSize.Height;
			}

			barBrush = new SolidBrush(ForeColor);

			if (ResolutionX != -1)
			{
				graphics.PageUnit = GraphicsUnit.Pixel;
			}
			else
			{
				graphics.PageUnit = GraphicsUnit.Millimeter;
			}

			// Each rotation translates before rotating so that the rotated drawing stays in the
			// positive area of the target. For example, at 90 degrees x shifts by
			// CurrentSize.Height.
			graphics.ResetTransform();

			switch (BarRotation)
			{
				case Rotation.Rotation90:
					graphics.ResetTransform();

					if (graphics.PageUnit == GraphicsUnit.Millimeter)
					{
						graphics.TranslateTransform((float)CurrentSize.Height / 1000, 0);
					}
					else
					{
						graphics.TranslateTransform(CurrentSize.Height, 0);
					}

					graphics.RotateTransform(90);
					break;

				case Rotation.Rotation180:
					graphics.ResetTransform();

					if (graphics.PageUnit == GraphicsUnit.Millimeter)
					{
						graphics.TranslateTransform((float)CurrentSize.Width / 1000, (float)CurrentSize.Height / 1000);
					}
					else
					{
						graphics.TranslateTransform(CurrentSize.Width, CurrentSize.Height);
					}

					graphics.RotateTransform(180);
					break;

				case Rotation.Rotation270:
					graphics.ResetTransform();

					if (graphics.PageUnit == GraphicsUnit.Millimeter)
					{
						graphics.TranslateTransform(0, (float)CurrentSize.Width / 1000);
					}
					else
					{
						graphics.TranslateTransform(0, CurrentSize.Width);
					}

					graphics.RotateTransform(270);
					break;
			}

			string text = "Sample !! Sample !! Sample !! Sample !! Sample !! Sample !! Sample !! Sample !! Sample !! Sample !! Sample !! Sample !! Sample !! Sample !! Sample !!";

			if (ResolutionX != -1)
			{
				// The background covers all of CurrentSize, including the text band that
				// CalculateSize added under the symbol.
				graphics.FillRectangle(new SolidBrush(BackColor), new Rectangle(0, 0, CurrentSize.Width, CurrentSize.Height));

				if (!HideText)
				{
					// The sample band skips the top fifth of the text area. Example: heights 147
					// and 100 give num = 47, so the band starts at 109 and is 38 high. The font is
					// 10 pixels at 96 dpi and scales with ResolutionX.
					int num = CurrentSize.Height - ContentSize.Height;
					RectangleF rectangle = new RectangleF(0, (float)(ContentSize.Height + num / 5), (float)ContentSize.Width, (float)(num - num / 5));

					graphics.FillRectangle(new SolidBrush(ForeColor), rectangle);
					graphics.DrawString(text, new Font("Arial", (float)(10 * ResolutionX / 96), GraphicsUnit.Pixel), new SolidBrush(BackColor), rectangle, new StringFormat());
				}
			}
			else
			{
				graphics.FillRectangle(new SolidBrush(BackColor), new RectangleF(0, 0, (float)CurrentSize.Width / 1000, (float)CurrentSize.Height / 1000));

				if (!HideText)
				{
					float num = (float)(CurrentSize.Height - ContentSize.Height) / 1000;
					RectangleF rectangle = new RectangleF(0, (float)ContentSize.Height / 1000 + ((float)num / (float)5) + (float)0.5, (float)ContentSize.Width / 1000 + (float)0.5, num - ((float)num / (float)5) + (float)0.5);

					graphics.FillRectangle(new SolidBrush(ForeColor), rectangle);
					graphics.DrawString(text, new Font("Arial", (float)3, GraphicsUnit.Millimeter), new SolidBrush(BackColor), rectangle, new StringFormat());
				}
			}

			// Subclasses draw the bars and text here, using the transform, page unit and barBrush
			// set above.
			OnAfterPaint();
		}

		protected void ValidateSample()
		{
			if (!ShowSample)
			{
				return;
			}

			Size size = MeasureMessage();
		}

		protected Size MeasureText(string text)
		{
			// Uses the screen for measuring; in millimetre mode, sizes are converted to
			// thousandths of a millimetre with the screen's dpi.
			Graphics hwnd = Graphics.FromHwnd(IntPtr.Zero);

			SizeF sizeF = hwnd.MeasureString("X" + text, MessageFont);
			sizeF.Width = sizeF.Width - hwnd.MeasureString("X", MessageFont).Width;

			Size size = new Size((int)sizeF.Width, (int)sizeF.Height);

			if (ResolutionX == -1)
			{
				size.Width = (int)((size.Width * (float)25400) / hwnd.DpiX);
				size.Height = (int)((size.Height * (float)25400) / hwnd.DpiY);
			}

			return size;
		}

		protected Size MeasureMessage()
		{
			return MeasureText(messageText);
		}

		protected int GetMessageGap()
		{
			Graphics hwnd = Graphics.FromHwnd(IntPtr.Zero);

			SizeF sizeF = hwnd.MeasureString("X", MessageFont);
			// Twice the width of "X" minus the width of "XX" is the padding MeasureString adds
			// around a string, and half of it is one side's gap. In millimetre mode, it is
			// converted with the target's DpiX.
			int num = (int)(((float)sizeF.Width * (float)2 - hwnd.MeasureString("XX", MessageFont).Width) / (float)2);

			if (ResolutionX == -1)
			{
				num = (int)((float)((float)num * (float)25400) / graphics.DpiX);
			}

			return num;
		}

		private void Dispose(bool disposing)
		{
		}

		~BarCodeRenderer()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			// The disposed flag makes repeat calls do nothing.
			if (!disposed)
			{
				Dispose(true);
				GC.SuppressFinalize(this);
				disposed = true;
			}
		}
	}
}
