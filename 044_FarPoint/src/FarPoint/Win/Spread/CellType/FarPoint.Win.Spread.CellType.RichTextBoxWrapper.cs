/*
 * Extends RichTextBox to format the current selection and to render its rich text onto other
 * Graphics surfaces through Win32 messages. The selection setters fill a CharFormat, marshal it
 * into unmanaged memory and send EM_SETCHARFORMAT for the selection. DrawContent and PrintRange
 * turn pixel rectangles into twips with Pix2Twip, fill a FormatRange and send EM_FORMATRANGE to a
 * device context, then send the message again with a zero pointer. DrawContent draws either onto a
 * DIB that already holds the background image or into a metafile, then paints the result onto the
 * caller's Graphics with zoom and optional grayscale. IsRenderer only affects the window if it is
 * set before the handle is created, because CreateParams reads it then.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Runtime.InteropServices;
using System.Runtime;
using System.Security.Permissions;

namespace FarPoint.Win.Spread.CellType
{
	[Serializable, ToolboxItem(false)]
	public class RichTextBoxWrapper : RichTextBox
	{
		/// <summary>
		/// Rectangle in twips with the field order of a Win32 RECT, used for the area and page area
		/// of a FormatRange.
		/// </summary>
		private struct TextRect
		{
			public int Left;
			public int Top;
			public int Right;
			public int Bottom;
		}

		/// <summary>
		/// Character span for EM_FORMATRANGE; DrawContent uses Min 0 and Max -1 for the whole text,
		/// PrintRange uses 0 to TextLength.
		/// </summary>
		private struct CharRange
		{
			public int Min;
			public int Max;
		}

		/// <summary>
		/// Marshaled as a CHARFORMAT block; Size must hold the marshaled byte size, and only the
		/// attributes whose bits are set in Mask are applied.
		/// </summary>
		private struct CharFormat
		{ 
			public int Size;
			public uint Mask;
			public uint Effects;
			public int Height;
			public int Offset;
			public int TextColor;
			public byte CharSet;
			public byte PitchAndFamily;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst=32)]
			public char[] FaceName;
		} 

		/// <summary>
		/// Argument block for EM_FORMATRANGE: both DCs, the drawing area, the page area and the
		/// characters to draw.
		/// </summary>
		private struct FormatRange 
		{
			public IntPtr Hdc;
			public IntPtr HdcTarget;
			public TextRect Area;
			public TextRect PageArea;
			public CharRange Range;
		}

		[DllImport("user32.dll")]
		private static extern int SendMessage(IntPtr hWnd, int msg, int wParam, IntPtr lParam);

		[DllImport("kernel32.dll", CharSet=CharSet.Auto)]
		private static extern IntPtr LoadLibrary(string lpFileName);

		[DllImport("gdi32.dll", CharSet=CharSet.Auto)]
		private static extern int SetMapMode(IntPtr hdc, int fnMapMode);

		[DllImport("gdi32.dll", CharSet=CharSet.Auto)]
		private static extern bool SetWindowExtEx(IntPtr hdc, int nXExtent, int nYExtent, ref Size lpSize);

		[DllImport("gdi32.dll", CharSet=CharSet.Auto)]
		private static extern bool SetViewportExtEx(IntPtr hdc, int nXExtent, int nYExtent, ref Size lpSize);

		[DllImport("gdi32.dll", CharSet=CharSet.Auto)]
		private static extern bool OffsetViewportOrgEx(IntPtr hdc, int nXOffset, int nYOffset, ref Point lpPoint);

		[DllImport("gdi32.dll", CharSet=CharSet.Auto)]
		private static extern bool BitBlt(IntPtr hDestDC, int x, int y, int nWidth, int nHeight, IntPtr hSrcDC, int xSrc, int ySrc, uint dwRop);

		[DllImport("gdi32.dll", CharSet=CharSet.Auto)]
		private static extern int SelectClipRgn(IntPtr hdc, IntPtr hrgn);

		[DllImport("gdi32.dll", CharSet=CharSet.Auto)]
		private static extern bool DeleteObject(IntPtr hObject);

		public RichTextBoxWrapper()
		{
			// Allows BackColor to be set to Color.Transparent, which plain controls reject.
			this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
		}

		private const int EM_FORMATRANGE = (WM_USER + 57);
		private const int EM_GETCHARFORMAT = (WM_USER + 58);
		private const int EM_SETCHARFORMAT = (WM_USER + 68);
		private const uint CFM_SIZE				= 0x80000000;
		private const uint CFM_COLOR			= 0x40000000;
		private const uint CFM_FACE				= 0x20000000;
		private const uint CFM_OFFSET			= 0x10000000;
		private const uint CFM_CHARSET			= 0x08000000;
		private const uint CFM_BOLD				= 0x00000001;
		private const uint CFM_ITALIC			= 0x00000002;
		private const uint CFM_UNDERLINE		= 0x00000004;
		private const uint CFM_STRIKEOUT		= 0x00000008;
		private const uint CFM_PROTECTED		= 0x00000010;
		private const uint CFM_LINK				= 0x00000020;

		private const int SCF_ALL				= 0x0004;
		private const int SCF_SELECTION			= 0x0001;
		private const int SCF_WORD				= 0x0002;

		private const uint CFE_BOLD				= 0x0001;
		private const uint CFE_ITALIC			= 0x0002;
		private const uint CFE_UNDERLINE		= 0x0004;
		private const uint CFE_STRIKEOUT		= 0x0008;
		private const uint CFE_PROTECTED		= 0x0010;
		private const uint CFE_LINK				= 0x0020;
		private const uint CFE_AUTOCOLOR		= 0x40000000;
		private const int WS_EX_TRANSPARENT = 32;

		/// <summary>
		/// Converts pixels to twips at 1440 per inch; the integer version rounds up, so 1 pixel at
		/// 128 dpi (11.25 twips) becomes 12.
		/// </summary>
		int Pix2Twip(float dpi, int x)
		{
			return (int)System.Math.Ceiling(x*1440/dpi);
		}

		/// <summary>
		/// The float version truncates toward zero, so 1 pixel at 128 dpi becomes 11, and a
		/// negative offset of -5 pixels at 96 dpi becomes -75.
		/// </summary>
		int Pix2Twip(float dpi, float x)
		{
			return (int)(x*1440f/dpi);
		}

		/// <summary>
		/// Returns true only when the control reports the new face as applied; any exception,
		/// including a null face, yields false.
		/// </summary>
		public bool SetSelectionFont(string face)
		{
			int retVal = 0;
			try
			{
				CharFormat cf = new CharFormat();
				cf.Size = Marshal.SizeOf(cf);
				cf.FaceName = new char[32]; //LF_FACESIZE
				cf.Mask = CFM_FACE;
            
				// At most 31 characters are copied, so the last of the 32 slots stays zero and
				// ends the face name.
				face.CopyTo(0, cf.FaceName, 0, Math.Min(31, face.Length));    

				IntPtr lparam = Marshal.AllocCoTaskMem(Marshal.SizeOf(cf));
				Marshal.StructureToPtr(cf, lparam, false);
				retVal = SendMessage(Handle, EM_SETCHARFORMAT, SCF_SELECTION, lparam);
				Marshal.FreeCoTaskMem(lparam);
			}
			catch
			{
			}
			return (retVal != 0);
		}

		/// <summary>
		/// Size is in points and Height takes twips, 20 per point: 10.5 becomes 210.
		/// </summary>
		public bool SetSelectionSize(float size)
		{
			int retVal = 0;
			try
			{
				CharFormat cf = new CharFormat();
				cf.Size = Marshal.SizeOf(cf);
				cf.Mask = CFM_SIZE;
				cf.Height = Convert.ToInt32(size*20);

				IntPtr lparam = Marshal.AllocCoTaskMem(Marshal.SizeOf(cf));
				Marshal.StructureToPtr(cf, lparam, false);
				retVal = SendMessage(Handle, EM_SETCHARFORMAT, SCF_SELECTION, lparam);
				Marshal.FreeCoTaskMem(lparam);
			}
			catch
			{
			}
			return (retVal != 0);
		}

		public bool SetSelectionBold(bool bold)
		{
			// Only the bold bit is in the mask, so passing false clears bold and leaves every
			// other attribute of the selection unchanged.
			return SetCharFormat(CFM_BOLD, (uint)((bold)?CFE_BOLD:0));
		}

		public bool SetSelectionItalic(bool italic)
		{
			return SetCharFormat(CFM_ITALIC, (uint)((italic)?CFE_ITALIC:0));
		}

		public bool SetSelectionUnderlined(bool underlined)
		{
			return SetCharFormat(CFM_UNDERLINE, (uint)((underlined)?CFE_UNDERLINE:0));
		}

		/// <summary>
		/// Shared by the bold, italic and underline setters: mask picks the attribute to change,
		/// and effects holds that same bit to turn it on or 0 to turn it off.
		/// </summary>
		private bool SetCharFormat(uint mask, uint effects)
		{
			int retVal = 0;
			try
			{
				CharFormat cf = new CharFormat();
				cf.Size = Marshal.SizeOf(cf);
				cf.Mask = mask;
				cf.Effects = effects;

				IntPtr lparam = Marshal.AllocCoTaskMem(Marshal.SizeOf(cf));
				Marshal.StructureToPtr(cf, lparam, false);
				retVal = SendMessage(Handle, EM_SETCHARFORMAT, SCF_SELECTION, lparam);
				Marshal.FreeCoTaskMem(lparam);
			}
			catch{}
			return (retVal != 0);
		}

		internal void DrawContent(Graphics gr, Rectangle bounds, Rectangle clipBounds, Rectangle zoomedBounds, float zoom, ImageAttributes imageAttr, bool isAlpha, Bitmap backgroundImage, bool turnToGrayScale)
		{
			FormatRange fr = new FormatRange();

			// Zoom is clamped to the range 0.1 through 4.0 before it scales the extents.
			if (zoom < 0.1f)
				zoom = 0.1f;
			
			if (zoom > 4.0f)
				zoom = 4.0f;
			
			Rectangle clipRec = Rectangle.Round(gr.ClipBounds);
			
			// Only the part of the cell that is both visible and inside bounds is drawn; if
			// nothing overlaps, the method does no GDI work.
			clipRec.Intersect(bounds);
			
			if (clipRec.IsEmpty)
				return;
			
			// With isAlpha the finished bitmap replaces the destination pixels; otherwise the
			// metafile is blended over them.
			gr.CompositingMode = isAlpha ? CompositingMode.SourceCopy : CompositingMode.SourceOver;
			Image img = null;
			
			//Create a temporary graphics of the screen to capture its hdc.
			Graphics tempGraphics = Graphics.FromHwndInternal(IntPtr.Zero);            
			// These DPI values are used to convert the drawing rectangles into twips.
			float dpiX = tempGraphics.DpiX, dpiY = tempGraphics.DpiY;
			IntPtr mainHdc = tempGraphics.GetHdc();
			
			IntPtr lhdc =  NativeMethods.CreateCompatibleDC(mainHdc);
			tempGraphics.ReleaseHdc(mainHdc);
			
			if (lhdc == IntPtr.Zero)
			{
				NativeMethods.DeleteDC(lhdc);
				tempGraphics.Dispose();
				return;
			}
			
			IntPtr hDibWithBackgroundImage = IntPtr.Zero;
			IntPtr hOldbmp = IntPtr.Zero;
			Graphics imgGraph = null;
			IntPtr backgroundImgHdc = IntPtr.Zero;

			//This array will be used to store the image data , while we are manipulating DibSection and the Contents might be changed.
			byte[] backgroundByteArray = null;
			//Intptr to store the location of the DibSection Bits.
			IntPtr bits = IntPtr.Zero;
			Bitmap drawImg = null;
			BitmapData drawContainer = null;
			//4 bytes per pixel * width * height
			int len = clipRec.Width*4*clipRec.Height;

			if (isAlpha)
			{
				//create an empty DIB section. we draw backgroundimage in this dibsection firstly , then render text on this dibsection.
				NativeMethods.BitmapInfoHeader btmPixel = new NativeMethods.BitmapInfoHeader(clipRec.Width, -clipRec.Height, bitCount, NativeMethods.BitmapCompression.Rgb);
				// The negative height in the header makes the DIB top-down, so its row order
				// matches the locked bitmap rows copied into it.
				hDibWithBackgroundImage = NativeMethods.CreateDIBSection(lhdc, btmPixel, 0u, out bits, IntPtr.Zero, 0u);
				if (hDibWithBackgroundImage == IntPtr.Zero)
				{
					NativeMethods.DeleteObject(hDibWithBackgroundImage);
					NativeMethods.DeleteDC(lhdc);
					tempGraphics.Dispose();
					return;
				}

				//This Bitmap is used to manipulate the RGBA values so that we could get transparency background effect.
				// convert background image's size to wrapper image's clip size. This prevent background image capture failed when we want to use a large background image.
				drawImg = (Bitmap)backgroundImage.Clone(clipRec, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
				backgroundByteArray = new byte[len];

				drawContainer = drawImg.LockBits(new Rectangle(0, 0, clipRec.Width, clipRec.Height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
				
				//First of all ,we store DrawImg's data(converted from background image) into backgroundByteArray,
				Marshal.Copy(drawContainer.Scan0, backgroundByteArray, 0, len);
				//then we store this array which contains background image data into DIB via bits's assistant
				Marshal.Copy(backgroundByteArray, 0, bits, len);
				
				////Select it in Dibsection to device.
				hOldbmp = NativeMethods.SelectObject(lhdc, hDibWithBackgroundImage);
				
				imgGraph = Graphics.FromHdc(lhdc);
				backgroundImgHdc = imgGraph.GetHdc();
			}
			else
			{
				// The metafile frame is the zoomed size in pixels, and the text recorded into it
				// is played back by DrawImage further down.
				img = new Metafile(lhdc, new Rectangle(zoomedBounds.X, zoomedBounds.Y, (int)(zoomedBounds.Width*zoom), (int)(zoomedBounds.Height*zoom)), MetafileFrameUnit.Pixel, EmfType.EmfOnly);
				imgGraph = Graphics.FromImage(img);
				backgroundImgHdc = imgGraph.GetHdc();
			}

			try
			{
				fr.Hdc = backgroundImgHdc;
				fr.HdcTarget = backgroundImgHdc;
				// With anisotropic mapping, logical units are scaled from the window extent to the
				// viewport extent: width 200 at zoom 1.5 maps to 300 device pixels.
				int oldMode = SetMapMode(backgroundImgHdc, MM_ANISOTROPIC);
				Size oldExt = new Size();  
				Size newExt = new Size();
				// The previous window and viewport extents are kept in oldExt and newExt and
				// restored after drawing.
				SetWindowExtEx(backgroundImgHdc, zoomedBounds.Width, zoomedBounds.Height, ref oldExt);        
				SetViewportExtEx(backgroundImgHdc, (int)(zoomedBounds.Width*zoom), (int)(zoomedBounds.Height*zoom), ref newExt);

				int diff = 0;
           
				Point OldPoint = Point.Empty;
				if (isAlpha)
				{
                    // Because clipRec lies inside bounds, this offset is zero or negative, which
                    // moves the text up by the rows of the cell above the clip: bounds.Top 50,
                    // clip top 60, zoom 2 gives -5 pixels.
                    fr.Area.Top = fr.PageArea.Top = this.Pix2Twip(dpiY, (bounds.Top - clipRec.Top)/zoom);
                    fr.Area.Bottom = fr.PageArea.Bottom = this.Pix2Twip(dpiY, ((bounds.Top - clipRec.Top)/zoom + zoomedBounds.Bottom));

					// A cell starting left of the clip is shifted by moving the viewport origin
					// diff pixels left, and adding diff makes the horizontal twip offset zero.
					if (bounds.X < clipRec.X)
					{
						diff = clipRec.X - bounds.X;
						OffsetViewportOrgEx(backgroundImgHdc, -diff, 0, ref OldPoint);
					}
					
					fr.Area.Left = fr.PageArea.Left = this.Pix2Twip(dpiX, (bounds.Left - clipRec.Left + diff)/zoom);
					fr.Area.Right = fr.PageArea.Right = this.Pix2Twip(dpiX, (bounds.Left - clipRec.Left + diff)/zoom + zoomedBounds.Right);
                }

				else
				{
					fr.Area.Top = fr.PageArea.Top = Pix2Twip(dpiY, zoomedBounds.Top);
					fr.Area.Bottom = fr.PageArea.Bottom = Pix2Twip(dpiY, zoomedBounds.Bottom);               
					fr.Area.Left = fr.PageArea.Left = Pix2Twip(dpiX, zoomedBounds.Left);
					fr.Area.Right = fr.PageArea.Right = Pix2Twip(dpiX, zoomedBounds.Right);                  
				}
				
				fr.Range.Min = 0;
				// A Max of -1 asks for formatting through the end of the text.
				fr.Range.Max = -1;
				int fRepaint = 1; // TRUE
				IntPtr lParam = Marshal.AllocCoTaskMem(Marshal.SizeOf(fr));
				Marshal.StructureToPtr(fr, lParam, false);

				int res = SendMessage(this.Handle, EM_FORMATRANGE, fRepaint, lParam);

				Marshal.FreeCoTaskMem(lParam);
				// Sending EM_FORMATRANGE with a zero pointer makes the control release the
				// formatting information it cached for the previous call.
				SendMessage(this.Handle, EM_FORMATRANGE, fRepaint, new IntPtr(0));

				// The viewport origin was moved only when diff is positive, so it is restored only
				// in that case.
				if (isAlpha && diff > 0)
					OffsetViewportOrgEx(backgroundImgHdc, OldPoint.X, OldPoint.Y, ref OldPoint);

				SetWindowExtEx(backgroundImgHdc, oldExt.Width, oldExt.Height, ref oldExt);
				SetViewportExtEx(backgroundImgHdc, newExt.Width, newExt.Height, ref newExt);
				SetMapMode(backgroundImgHdc, oldMode);
			}
			catch
			{
			}
			finally
			{
				// Releasing the HDC here means the text drawing is complete before the DIB bits
				// are read back below.
				imgGraph.ReleaseHdc(backgroundImgHdc);
				imgGraph.Dispose();
			}
			if (isAlpha)
			{
				backgroundByteArray = new byte[len];
				
				//copy data from dibsection to byteArray
				Marshal.Copy(bits, backgroundByteArray, 0, len);
				
				//this value corresponds to alpha. 

				for (int i = 0; i < len; i += 4) { backgroundByteArray[i + 3] = 255; }

				// The rendered pixels are written back into drawImg, which is then unlocked and
				// drawn.
				Marshal.Copy(backgroundByteArray, 0, drawContainer.Scan0, len);
				drawImg.UnlockBits(drawContainer);
				
				if (turnToGrayScale)
				{
					//Here again, we use backgroundImgGrayScale to store the grayScaled background image.
					//Don't touch backgroundImage parameter.
					Bitmap backgroundImgGrayScale = ElementWindowless.ToGrayscale(drawImg);
				    drawImg.Dispose();
					drawImg = backgroundImgGrayScale;
				}

				gr.DrawImage(drawImg, clipRec, 0, 0, clipRec.Width, clipRec.Height, System.Drawing.GraphicsUnit.Pixel);
			    drawImg.Dispose();

				// The original bitmap is selected back into the DC first, because GDI does not
				// delete a bitmap that is still selected into a DC.
				NativeMethods.SelectObject(lhdc, hOldbmp);
				NativeMethods.DeleteObject(hDibWithBackgroundImage);

			}

			else

			{

				if (turnToGrayScale)
				{
					// Luminance weights for red, green and blue are placed in every output colour
					// column, so each pixel becomes grey while alpha is unchanged.
					ColorMatrix matrix = new ColorMatrix(new float[][] { new float[] { 0.3f, 0.3f, 0.3f, 0.0f, 0.0f },
                                                                         new float[] { 0.59f, 0.59f, 0.59f, 0.0f, 0.0f },
                                                                         new float[] { 0.11f, 0.11f, 0.11f, 0.0f, 0.0f },
                                                                         new float[] { 0.0f, 0.0f, 0.0f, 1.0f, 0.0f },
                                                                         new float[] { 0.0f, 0.0f, 0.0f, 0.0f, 1.0f }});
					// The matrix is set on the caller's ImageAttributes object, so it is still set
					// there after this method returns.
					imageAttr.SetColorMatrix(matrix);
				}

				// The metafile is stretched into bounds, and clipBounds selects which source
				// pixels are used.
				gr.DrawImage(img, bounds, clipBounds.X, clipBounds.Y, clipBounds.Width, clipBounds.Height, GraphicsUnit.Pixel, imageAttr);
				img.Dispose();
			}

			NativeMethods.DeleteDC(lhdc);
			tempGraphics.Dispose();
		}
		
		/// <summary>
		/// When true, CreateParams adds the extended style bit, so it must be set before the window
		/// handle is created.
		/// </summary>
		internal bool IsRenderer
		{
			get { return isRenderer; }
			set { isRenderer = value; }
		}
		protected override System.Windows.Forms.CreateParams CreateParams
		{
			get
			{
				try
				{
					CreateParams cp = base.CreateParams;
					
					// The style is added only if msftedit.dll loads; 32 is the same bit as the
					// WS_EX_TRANSPARENT constant above.
					if (LoadLibrary("msftedit.dll") != IntPtr.Zero && isRenderer) 
					{ 
						cp.ExStyle |= 32;
                    }

                    return cp;
				}
				catch
				{
					// If anything above throws, the window is created with the unchanged base
					// parameters.
					return base.CreateParams;
				}
				
			}
		}
		private bool isRenderer;
		private const int WM_USER = 0x0400;
		private const int MM_ANISOTROPIC = 8;
		private const int bitCount = 32;
		private const int SRCCOPY = 13369376;
		/// <summary>
		/// Draws the whole text into r on g, using the same Graphics for clipping, device context
		/// and DPI.
		/// </summary>
		public void Render(Graphics g, Rectangle r)
		{
			PrintRange(g, g, r, r);
		}
		/// <summary>
		/// printBounds limits where drawing appears on printGraphics, while paintBounds, converted
		/// with destGraphics DPI, sets the formatting rectangle in twips.
		/// </summary>
		internal void PrintRange(Graphics printGraphics, Graphics destGraphics, Rectangle printBounds, Rectangle paintBounds)
		{
			Region oldClip = printGraphics.Clip;
			printGraphics.SetClip(printBounds);
			// The GDI+ clip is turned into an HRGN and selected into the raw HDC, so that drawing
			// through the HDC is limited to printBounds.
			IntPtr printRegionHandle = printGraphics.Clip.GetHrgn(printGraphics);
		
			CharRange charrange;
			charrange.Min = 0;
			charrange.Max = this.TextLength;
			
			TextRect printBoundsRect, clipBoundsRect;
			clipBoundsRect.Top = this.Pix2Twip(destGraphics.DpiY, paintBounds.Top);
			clipBoundsRect.Bottom = this.Pix2Twip(destGraphics.DpiY, paintBounds.Bottom);
			clipBoundsRect.Left = this.Pix2Twip(destGraphics.DpiX, paintBounds.Left);
			clipBoundsRect.Right = this.Pix2Twip(destGraphics.DpiX, paintBounds.Right);
			printBoundsRect = clipBoundsRect;

			IntPtr hdcPageImg = printGraphics.GetHdc();
			SelectClipRgn(hdcPageImg, printRegionHandle);
			FormatRange fr2;
			fr2.Range = charrange;
			fr2.Hdc = hdcPageImg;
			fr2.HdcTarget = hdcPageImg;
			fr2.Area = printBoundsRect;
			fr2.PageArea = clipBoundsRect;
			IntPtr lparam = Marshal.AllocCoTaskMem(Marshal.SizeOf(fr2));
			Marshal.StructureToPtr(fr2, lparam, false);
			int retCode = SendMessage(Handle, EM_FORMATRANGE, 1, lparam);
			Marshal.FreeCoTaskMem(lparam);
			// Cleanup runs in reverse order: delete the region, clear the HDC clip, release the
			// HDC, restore the old clip, then free the control's cached formatting.
			DeleteObject(printRegionHandle);
			SelectClipRgn(hdcPageImg, IntPtr.Zero);
			printGraphics.ReleaseHdc(hdcPageImg);
			printGraphics.Clip = oldClip;
			oldClip.Dispose();
			SendMessage(Handle, EM_FORMATRANGE, 0, new IntPtr(0));
		}
	
		[SecurityPermission(SecurityAction.Demand, UnmanagedCode=true)]			
		[SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode=true)]
		protected override void WndProc(ref Message m)
		{
			try
			{
				base.WndProc (ref m);
			}
			catch (ObjectDisposedException)
			{
			}
		}

		
	}
}
