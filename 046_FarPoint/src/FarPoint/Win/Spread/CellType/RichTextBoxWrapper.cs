/*
 * Extends RichTextBox to change character formatting of the current selection and to paint the
 * control's formatted text onto any Graphics. The selection setters fill a CharFormat2 structure,
 * copy it into unmanaged memory and send EM_SETCHARFORMAT, reporting success as a nonzero reply.
 * The painting paths fill a FormatRange with twip coordinates converted from pixels and send
 * EM_FORMATRANGE to a device context. DrawRenderedImage goes either through a 32-bit DIB seeded
 * from a caller bitmap or through an EMF metafile, while PrintRange draws straight into a clipped
 * target. Setting IsRenderer before the window handle exists asks for a transparent window style.
 */
namespace FarPoint.Win.Spread.CellType
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Security.Permissions;
    using System.Runtime.InteropServices;
    using System.Runtime.Versioning;
    using FarPoint.Win;
    using FarPoint.Win.Spread;
    using System.Windows.Forms.VisualStyles;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;


	[ToolboxItem(false), Serializable]
    public class RichTextBoxWrapper : RichTextBox
    {
        #region s

		#region s
		/// <summary>
		/// Values passed to the rich edit control. SCF_SELECTION limits a format change to the
		/// current selection. Each CFM bit tells the control which CharFormat2 field to read, and
		/// the matching CFE bit gives that effect's on state.
		/// </summary>
		private const int WM_USER = 0x0400;
		private const int EM_FORMATRANGE = 0x0439;
		private const int EM_GETCHARFORMAT = 0x043A;
		private const int EM_SETCHARFORMAT = 0x0444;

		private const int SCF_SELECTION = 1;
		private const int SCF_WORD = 2;
		private const int SCF_ALL = 4;

		private const uint CFM_BOLD = 0x00000001;
		private const uint CFM_ITALIC = 0x00000002;
		private const uint CFM_UNDERLINE = 0x00000004;
		private const uint CFM_STRIKEOUT = 0x00000008;
		private const uint CFM_PROTECTED = 0x00000010;
		private const uint CFM_LINK = 0x00000020;

		private const uint CFE_BOLD = 0x00000001;
		private const uint CFE_ITALIC = 0x00000002;
		private const uint CFE_UNDERLINE = 0x00000004;
		private const uint CFE_STRIKEOUT = 0x00000008;
		private const uint CFE_PROTECTED = 0x00000010;
		private const uint CFE_LINK = 0x00000020;
		private const uint CFE_AUTOCOLOR = 0x40000000;

		private const uint CFM_COLOR = 0x40000000;
		private const uint CFM_FACE = 0x20000000;
		private const uint CFM_SIZE = 0x80000000;
		private const uint CFM_CHARSET = 0x08000000;
		private const uint CFM_OFFSET = 0x10000000;

		#endregion
        /// <summary>
        /// This mapping mode lets window and viewport extents scale independently, which is how the
        /// zoom factor is applied.
        /// </summary>
        private const int MM_ANISOTROPIC = 8;
        private const int SRCCOPY = 0x00CC0020;
        #endregion

        #region M
        [DllImport("user32.dll")]
        private static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, IntPtr lParam);

		[DllImport("kernel32", CharSet=System.Runtime.InteropServices.CharSet.Auto)]
		private static extern IntPtr LoadLibrary(string fileName);

		[DllImport("gdi32")]
		private static extern int SetMapMode(IntPtr hdc, int mode);

		[DllImport("gdi32")]
		private static extern bool SetWindowExtEx(IntPtr hdc, int x, int y, ref Size oldSize);

       [DllImport("gdi32")]
       private static extern bool SetViewportExtEx(IntPtr hdc, int x, int y, ref Size oldSize);

        [DllImport("gdi32")]
        private static extern bool OffsetViewportOrgEx(IntPtr hdc, int x, int y, ref Point oldPoint);

        [DllImport("gdi32")]
        private static extern bool BitBlt(IntPtr hdcDest, int xDest, int yDest, int w, int h,
            IntPtr hdcSource, int xSrc, int ySrc, uint rop);

        [DllImport("gdi32")]
        private static extern int SelectClipRgn(IntPtr hdc, IntPtr hrgn);

        [DllImport("gdi32")]
        private static extern bool DeleteObject(IntPtr hObject);


		#endregion

        #region m

        /// <summary>
        /// Read through CreateParams when the window handle is created, so changing it afterwards
        /// does not alter an existing window's style.
        /// </summary>
        private bool isRenderer = false;

        public RichTextBoxWrapper()
        {
            // Allows a BackColor with alpha to be assigned to this control.
            base.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
        }

        /// <summary>
        /// A twip is 1/1440 inch. For example, 10 px at 96 dpi gives 10*1440/96 = 150 twips, and
        /// any fraction is rounded up.
        /// </summary>
        private int PixelToTwipsCeiling(float dpi, int pixels)
        {
            return (int)Math.Ceiling((double)(pixels * 1440 / dpi));
        }

        /// <summary>
        /// The same conversion for fractional pixel counts, truncating toward zero: 7.5 px at 96
        /// dpi gives 112.5, stored as 112.
        /// </summary>
        private int PixelToTwips(float dpi, float pixels)
        {
            return (int)(pixels * 1440f / dpi);
        }

        #endregion

        #region T

        private const int WS_EX_TRANSPARENT = 0x20;
        /// <summary>
        /// The sequential layout follows the Win32 character format structure. Size is filled from
        /// Marshal.SizeOf so the control knows how many bytes it was given.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct CharFormat2
        {
            public int Size;
            public uint Mask;
            public uint Effects;
            public int Height;
            public int Offset;
            public int TextColor;
            public byte CharSet;
            public byte PitchAndFamily;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public char[] FaceName;
        }

        #region _

        /// <summary>
        /// A rectangle in twips, the unit EM_FORMATRANGE expects for Area and PageArea.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct TwipRect
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }
        /// <summary>
        /// The character span to format; Min 0 with Max -1 selects all text.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct CharRange
        {
            public int Min;
            public int Max;
        }

        /// <summary>
        /// Hdc receives the drawing and HdcTarget is the device used for measuring; this class
        /// always sets both to the same DC.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct FormatRange
        {
            public IntPtr Hdc;
            public IntPtr HdcTarget;
            public TwipRect Area;
            public TwipRect PageArea;
            public CharRange Chars; 
        }

        #endregion

        #endregion

        #region s

        public bool SetSelectionFont(string face)
        {
            int a = 0;

            try
            {
                RichTextBoxWrapper.CharFormat2 lParam = new RichTextBoxWrapper.CharFormat2();
                lParam.Size = Marshal.SizeOf(lParam);
                lParam.FaceName = new char[32];
				lParam.Mask = CFM_FACE;
				// The buffer holds 32 chars and at most 31 are copied, so the last element stays
				// zero and ends the name; "Arial" fills 5 slots. A null face throws here and the
				// method returns false.
				face.CopyTo(0,lParam.FaceName,0,Math.Min(31, face.Length));
				IntPtr c = System.Runtime.InteropServices.Marshal.AllocCoTaskMem(System.Runtime.InteropServices.Marshal.SizeOf(lParam));
				System.Runtime.InteropServices.Marshal.StructureToPtr(lParam,c,false);
				a = SendMessage(base.Handle, EM_SETCHARFORMAT,SCF_SELECTION,c);
				System.Runtime.InteropServices.Marshal.FreeCoTaskMem(c);
			}
			catch 
			{
            	// ignore exceptions
			}
			return a != 0;
		}

        public bool SetSelectionSize(float size)
        {
            int a = 0;

            try
            {
                RichTextBoxWrapper.CharFormat2 lParam = new RichTextBoxWrapper.CharFormat2();
                lParam.Size = Marshal.SizeOf(lParam);
				lParam.Mask = CFM_SIZE;
				// Height is in twips, 20 per point, so 12 pt becomes 240.
				lParam.Height = System.Convert.ToInt32(size*20f);
				IntPtr c = System.Runtime.InteropServices.Marshal.AllocCoTaskMem(System.Runtime.InteropServices.Marshal.SizeOf(lParam));
				System.Runtime.InteropServices.Marshal.StructureToPtr(lParam,c,false);
				a = SendMessage(base.Handle, EM_SETCHARFORMAT,SCF_SELECTION,c);
				System.Runtime.InteropServices.Marshal.FreeCoTaskMem(c);
            }
            catch
            {
                // ignore exceptions
            }
            return a != 0;
        }
        public bool SetSelectionBold(bool bold)
        {
            // The mask names the effect, and effects 0 with that mask clears it, so
            // SetSelectionBold(false) removes bold from the selection.
            return this.SetSelectionEffect(CFM_BOLD, (bold ? CFE_BOLD : 0));
        }
        public bool SetSelectionItalic(bool italic)
        {
            return this.SetSelectionEffect(CFM_ITALIC, (italic ? CFE_ITALIC : 0));
        }
		public bool SetSelectionUnderlined(bool underlined)
		{
			return this.SetSelectionEffect( CFM_UNDERLINE , (underlined ? CFE_UNDERLINE : 0) );
		}

        #endregion

        #region S

        internal bool IsRenderer
        {
			get
			{
                return this.isRenderer;
			}
			set
			{
                this.isRenderer = value;
			}
        }
        #endregion

        #region p

        protected override System.Windows.Forms.CreateParams CreateParams
		{
			get
			{
				try
				{
					System.Windows.Forms.CreateParams c = base.CreateParams;
                    // Transparency is requested only for renderer instances and only when
                    // msftedit.dll can be loaded; any exception falls back to the base parameters.
                    if ((LoadLibrary("msftedit.dll") != IntPtr.Zero) && this.isRenderer)
                    {
                        c.ExStyle |=  WS_EX_TRANSPARENT;
                    }
                    return c;
                }
				catch 
				{
					return base.CreateParams;
				}
			}
		}

        #endregion

        #region m

		/// <summary>
		/// Shared by the bold, italic and underline setters. Mask picks which effects the control
		/// changes and Effects gives their new state, so other attributes stay as they are. Returns
		/// false on a zero reply or on any exception.
		/// </summary>
		private bool SetSelectionEffect(uint mask, uint effects)
		{
			int c = 0;

			try
			{
				RichTextBoxWrapper.CharFormat2 lParam = new RichTextBoxWrapper.CharFormat2();
				lParam.Size = Marshal.SizeOf(lParam);
				lParam.Mask = mask;
				lParam.Effects = effects;
				IntPtr d = System.Runtime.InteropServices.Marshal.AllocCoTaskMem(System.Runtime.InteropServices.Marshal.SizeOf(lParam));
				System.Runtime.InteropServices.Marshal.StructureToPtr(lParam,d,false);
				c = SendMessage(base.Handle,EM_SETCHARFORMAT,SCF_SELECTION,d);
				System.Runtime.InteropServices.Marshal.FreeCoTaskMem(d);
			}
			catch 
			{
				// ignore exceptions
			}
			return c != 0;
		}

        internal void DrawRenderedImage(Graphics g, Rectangle bounds, Rectangle rctTarget, Rectangle rctMeta, float zoomFactor,
            ImageAttributes imageAttributes, bool smooth, Bitmap bmp, bool bIsGreyScale)
        {
            FormatRange rndstruct = default(FormatRange);
            // Zoom is clamped into 0.1..4: 5 becomes 4 and 0.05 becomes 0.1.
            if (zoomFactor < 0.1f)
                zoomFactor = 0.1f;
            if (zoomFactor > 4.0f)
                zoomFactor = 4.0f;

			// Get visible rect and if its empty, then leave as nothing would be drawn
			Rectangle rcView = Rectangle.Round(g.ClipBounds);
			// Only the part of bounds inside the current clip is drawn; when that part is empty
			// there is nothing to do.
			rcView.Intersect(bounds);
			if(rcView.IsEmpty) return;

			// In the smooth path the finished bitmap already holds the caller's background with
			// opaque alpha, so SourceCopy overwrites pixels instead of blending them.
			g.CompositingMode = (smooth ? CompositingMode.SourceCopy : CompositingMode.SourceOver);
            Image metafile = null;
            // determine DPI of main Graphics as well
            Graphics mainGraphics = Graphics.FromHwndInternal(IntPtr.Zero);
            // The screen DPI, from the window handle zero, drives every pixel-to-twip conversion
            // below.
            float gDpiX = mainGraphics.DpiX;
            float gDpiY = mainGraphics.DpiY;

            IntPtr hdcMainGraphics = mainGraphics.GetHdc();
			// A memory DC compatible with the screen hosts either the DIB section or, as reference
			// device, the metafile.
			IntPtr hdcMem = NativeMethods2.CreateCompatibleDC(hdcMainGraphics);
			mainGraphics.ReleaseHdc(hdcMainGraphics);
			
			if(hdcMem==IntPtr.Zero) {NativeMethods2.DeleteDC(hdcMem); mainGraphics.Dispose(); return;}
			
			IntPtr hBitmap = IntPtr.Zero;
			IntPtr hOldBitmap = IntPtr.Zero;

			Graphics grfxTarget=null;
			IntPtr hdcTarget = IntPtr.Zero;

            byte[] pixels = null;
            IntPtr pts = IntPtr.Zero;
            Bitmap newBmp = null;
            BitmapData bmpData = null;
            // header bits and buffer pixels
            int iStride = rcView.Width * 4 * rcView.Height;
            if (smooth)
            {
                // A negative height makes the DIB top-down, so its rows are in the same order as
                // the locked bitmap rows copied into it.
                NativeMethods2.BitmapInfo bmi = new NativeMethods2.BitmapInfo(rcView.Width, -rcView.Height, 32, NativeMethods2.BitmapDefaults.BI_RGB);
                hBitmap = NativeMethods2.CreateDIBSection(hdcMem, bmi, 0u, out pts, IntPtr.Zero, 0u);
                if (hBitmap == IntPtr.Zero)
                {
                    NativeMethods2.DeleteObject(hBitmap);
                    NativeMethods2.DeleteDC(hdcMem);
                    mainGraphics.Dispose();
                    return;
                }
                // The caller's bitmap, cropped to the visible rectangle, seeds the DIB so the text
                // is drawn over the existing background. Because of this, bmp must cover rcView in
                // its own coordinates.
                newBmp = bmp.Clone(rcView, PixelFormat.Format32bppArgb);
                // iStride is the size of the whole buffer, not of one row: a 50x20 view gives
                // 50*4*20 = 4000 bytes.
                pixels = new byte[iStride];
                bmpData = newBmp.LockBits(new Rectangle(0, 0, rcView.Width, rcView.Height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
                Marshal.Copy(bmpData.Scan0, pixels, 0, iStride);
                Marshal.Copy(pixels,0,pts,iStride);

                hOldBitmap = NativeMethods2.SelectObject(hdcMem, hBitmap);
                grfxTarget = Graphics.FromHdc(hdcMem);
				hdcTarget = grfxTarget.GetHdc();
            }
            else
            {
                // The metafile frame is rctMeta scaled by zoom, matching the viewport extent set
                // below.
                metafile = new Metafile(hdcMem, // Reference device.
                    new Rectangle(rctMeta.X, rctMeta.Y, (int)(rctMeta.Width * zoomFactor), (int)(rctMeta.Height * zoomFactor)),
                    MetafileFrameUnit.Pixel, // Frame unit.
                    EmfType.EmfOnly // Type of metafile.
                );
                grfxTarget = Graphics.FromImage(metafile);
                hdcTarget = grfxTarget.GetHdc();
            }

            try
            {
                rndstruct.HdcTarget = rndstruct.Hdc = hdcTarget;
                // The target DC then maps rctMeta-sized logical units to zoomed device units. For
                // example, a 100x20 rctMeta at zoom 1.5 covers 150x30 device pixels.
                int oldMapMode = SetMapMode(hdcTarget, MM_ANISOTROPIC);

                Size szWEOld = new Size();
                Size szVEOld = new Size();
                SetWindowExtEx(hdcTarget, rctMeta.Width, rctMeta.Height, ref szWEOld);
                SetViewportExtEx(hdcTarget, (int)(rctMeta.Width * zoomFactor), (int)(rctMeta.Height * zoomFactor), ref szVEOld);

                int da = 0;
                Point ptViewportOrigin = Point.Empty;
                if (smooth)
                {
                    // The vertical start is where bounds begins relative to the visible top, in
                    // unzoomed pixels. If bounds starts 30 px above the view at zoom 1, the area
                    // starts at -30 px, so only the visible part of the text lands in the DIB.
                    rndstruct.PageArea.Top = rndstruct.Area.Top = PixelToTwips(gDpiY, (bounds.Top - rcView.Top) / zoomFactor);
                    rndstruct.PageArea.Bottom = rndstruct.Area.Bottom = PixelToTwips(gDpiY,((bounds.Top - rcView.Top) / zoomFactor) + rctMeta.Bottom );
                    // neg and 0 dont work well
                    if (bounds.X < rcView.X)
                    {
                        // Horizontally the shift is applied to the viewport origin instead. For
                        // example, bounds.X 10 and rcView.X 30 give da 20, so the viewport moves
                        // 20 px left and Left works out to (10-30+20)/zoom = 0.
                        da = rcView.X - bounds.X;
                        OffsetViewportOrgEx(hdcTarget, -da, 0, ref ptViewportOrigin);
                    }

                    rndstruct.PageArea.Left = rndstruct.Area.Left = PixelToTwips(gDpiX, ((bounds.Left - rcView.Left + da) / zoomFactor));
                    rndstruct.PageArea.Right = rndstruct.Area.Right = PixelToTwips(gDpiX, ((bounds.Left - rcView.Left + da) / zoomFactor) + rctMeta.Right);
                }
                else
                {
                    // The metafile path uses rctMeta directly, with each edge rounded up to whole
                    // twips.
                    rndstruct.PageArea.Top = rndstruct.Area.Top = PixelToTwipsCeiling(gDpiY, rctMeta.Top);
                    rndstruct.PageArea.Bottom = rndstruct.Area.Bottom = PixelToTwipsCeiling(gDpiY, rctMeta.Bottom);

                    rndstruct.PageArea.Left = rndstruct.Area.Left = PixelToTwipsCeiling(gDpiX, rctMeta.Left);
                    rndstruct.PageArea.Right = rndstruct.Area.Right = PixelToTwipsCeiling(gDpiX, rctMeta.Right);
                }
                rndstruct.Chars.Min = 0;
                rndstruct.Chars.Max = -1;
                //Render the rectangular area of the RichTextBox control specified by the target rectangle.
                //The RichTextBox control formats the text as if it were being drawn into the area specified by the target rectangle which may be of a different size.
                int OnPage = 1;

                IntPtr ptrRnd = System.Runtime.InteropServices.Marshal.AllocCoTaskMem(Marshal.SizeOf(rndstruct));
				System.Runtime.InteropServices.Marshal.StructureToPtr(rndstruct,ptrRnd,false);
				// wParam 1 makes the control render rather than only measure. The following call
				// with a null pointer releases the formatting data the control caches between
				// calls.
				int result = SendMessage(this.Handle, EM_FORMATRANGE, OnPage, ptrRnd);

				System.Runtime.InteropServices.Marshal.FreeCoTaskMem(ptrRnd);
                SendMessage(this.Handle,EM_FORMATRANGE,OnPage, new System.IntPtr(0));

                // The viewport origin, extents and mapping mode are put back in reverse order, so
                // the DC returns to its earlier state before its handle is released.
                if (smooth && da > 0)
                {
                    OffsetViewportOrgEx(hdcTarget, ptViewportOrigin.X, ptViewportOrigin.Y, ref ptViewportOrigin);
                }

                SetWindowExtEx(hdcTarget, szWEOld.Width,szWEOld.Height, ref szWEOld);
				SetViewportExtEx(hdcTarget,szVEOld.Width, szVEOld.Height, ref szVEOld);
                SetMapMode(hdcTarget,oldMapMode);
			}
			catch
			{
                // ignore and finish drawing
			}
			finally
			{
                // Runs even when formatting throws, so the DC handle is released and the Graphics
                // disposed on every path past this point.
                grfxTarget.ReleaseHdc(hdcTarget);
                grfxTarget.Dispose();
            }

            if (smooth)
            {
                pixels = new byte[iStride];
                // In this 32bpp layout every fourth byte is alpha. Each one is set so the result
                // is fully opaque before the bytes are written back into the locked bitmap.
                Marshal.Copy(pts, pixels, 0, iStride);//always Alpha 255
                for(int i = 0; i < iStride; i += 4)
                    pixels[ i + 3] = byte.MaxValue;
                Marshal.Copy(pixels,0,bmpData.Scan0, iStride);
                newBmp.UnlockBits(bmpData);
                if (bIsGreyScale)
                {
                    // The grayscale copy replaces newBmp, and the color original is disposed at
                    // once.
                    Bitmap grayBmp = ElementWindowless.ToGrayscale(newBmp);
                    newBmp.Dispose();
                    newBmp = grayBmp;
                }

                // Only the visible part is drawn, at rcView, matching the crop used to seed the
                // DIB.
                g.DrawImage(newBmp, rcView, 0, 0, rcView.Width, rcView.Height, GraphicsUnit.Pixel);

                newBmp.Dispose();
                // The original bitmap is selected back into the memory DC before the DIB is
                // deleted.
                NativeMethods2.SelectObject(hdcMem, hOldBitmap);
                NativeMethods2.DeleteObject(hBitmap);
            }
            else
            {
                if (bIsGreyScale)
                {
                    // Create a ColorMatrix and ImageAttributes to change the colors
                    ColorMatrix cm = new ColorMatrix(
                        new float[][]
					{
						new float[] {0.30f, 0.30f, 0.30f, 0, 0},
						new float[] {0.59f, 0.59f, 0.59f, 0, 0},
						new float[] {0.11f, 0.11f, 0.11f, 0, 0},
						new float[] {0, 0, 0, 1, 0},
						new float[] {0, 0, 0, 0, 1} 
					});
                    // The weights 0.30, 0.59 and 0.11 turn each pixel into its luminance in all
                    // three channels. The matrix is set on the caller's ImageAttributes, so that
                    // object keeps it after this call.
                    imageAttributes.SetColorMatrix(cm);
                }

                // Source rect is the target rect of the Control
                g.DrawImage(metafile, bounds, rctTarget.X, rctTarget.Y, rctTarget.Width, rctTarget.Height, GraphicsUnit.Pixel, imageAttributes);

                // The rctTarget part of the metafile is stretched into bounds.
                metafile.Dispose();
            }
            // The memory DC and the screen Graphics are freed on both paths once drawing is done.
            NativeMethods2.DeleteDC(hdcMem);
            mainGraphics.Dispose();
        }

        public void Render(Graphics g, Rectangle r)
        {
            // Renders and measures on the same Graphics, laying the text into r without scaling.
            this.PrintRange(g, g, r, r);
        }

        internal void PrintRange(Graphics destGraphics, Graphics gRender, Rectangle bounds, Rectangle toBounds)
        {
            // Clipping to bounds keeps the formatted text from drawing outside the cell; the
            // caller's clip is put back afterwards.
            Region oldClip = destGraphics.Clip;
            // SetClip replaces the caller's clip, so drawing is limited to bounds itself rather
            // than to its intersection with the earlier clip.
            destGraphics.SetClip(bounds);
            // The Graphics clip becomes a GDI region because EM_FORMATRANGE draws through the raw
            // DC, which does not see the Graphics clip.
            IntPtr hClipRegion = destGraphics.Clip.GetHrgn(destGraphics);

            CharRange crgGrouped;
            crgGrouped.Min = 0;
            // Max TextLength covers the entire text, as -1 does in DrawRenderedImage.
            crgGrouped.Max = this.TextLength;
            TwipRect rctTrg, rctSrc;
            // Area and PageArea both equal toBounds in twips at gRender's DPI, with edges rounded
            // up; a left edge of 10 px at 96 dpi becomes 150 twips.
            rctTrg.Top = rctSrc.Top = PixelToTwipsCeiling(gRender.DpiY,toBounds.Top);
            rctTrg.Bottom = rctSrc.Bottom = PixelToTwipsCeiling(gRender.DpiY,toBounds.Bottom);
            rctTrg.Left = rctSrc.Left = PixelToTwipsCeiling(gRender.DpiX, toBounds.Left);
            rctTrg.Right = rctSrc.Right = PixelToTwipsCeiling(gRender.DpiX, toBounds.Right);

            IntPtr hdc = destGraphics.GetHdc();

            // Selecting the region into the DC applies it to the DC. GDI keeps its own copy, which
            // is why the region can be deleted right after formatting.
            SelectClipRgn(hdc, hClipRegion);

            FormatRange rs;
            rs.Chars = crgGrouped;
            rs.Hdc = hdc;
            rs.HdcTarget = hdc;
            rs.Area = rctSrc;
            rs.PageArea = rctTrg;

            int OnPage = 1;

            IntPtr ptrRnd = System.Runtime.InteropServices.Marshal.AllocCoTaskMem(Marshal.SizeOf(rs));
            System.Runtime.InteropServices.Marshal.StructureToPtr(rs, ptrRnd, false);
            int result = SendMessage(this.Handle, EM_FORMATRANGE, OnPage, ptrRnd);
            System.Runtime.InteropServices.Marshal.FreeCoTaskMem(ptrRnd);
            DeleteObject(hClipRegion);
            // The DC clip is removed before the handle goes back to the Graphics, and then the
            // caller's clip is restored.
            SelectClipRgn(hdc, IntPtr.Zero);
            destGraphics.ReleaseHdc(hdc);
            destGraphics.Clip = oldClip;
            oldClip.Dispose();

            // A null FormatRange pointer frees the formatting information the control cached
            // during the render call.
            SendMessage(this.Handle, EM_FORMATRANGE, 0, new System.IntPtr(0));
        }
        #endregion

        #region W

        [SecurityPermission(SecurityAction.Demand, UnmanagedCode = true), SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
        protected override void WndProc(ref Message m)
		{
			try
			{
                // An ObjectDisposedException from base message processing is swallowed; any other
                // exception still propagates.
                base.WndProc(ref m);
			}
			catch(ObjectDisposedException )
			{
                // ignore
			}
		}

		#endregion

    }

}
