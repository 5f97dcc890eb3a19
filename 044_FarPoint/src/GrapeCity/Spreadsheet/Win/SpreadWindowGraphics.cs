/*
 * Draws onto a caller-supplied IDeviceContext, which may be a System.Drawing Graphics, by lending
 * out its native GDI handle. GetHdc takes the handle on first use and, for a Graphics while
 * painting, carries the Graphics transform and clip into GDI. Nested calls only raise a reference
 * count, and ReleaseHdc undoes the saved state and returns the handle when the count falls to
 * zero. AcquireDevice and ReleaseDevice give the handle back and take it again while keeping the
 * nesting depth. DrawImage renders pictures through GDI+ with cropping and color adjustment.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using GrapeCity.Drawing;
using GrapeCity.Native;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Win
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public sealed class SpreadWindowGraphics : WindowsGraphics
	{
		/// <summary>
		/// The device context may be null; GetHdc and ReleaseHdc then defer to the base class.
		/// </summary>
		public SpreadWindowGraphics(IDeviceContext deviceContext, int overrideDpi = 0) : base(overrideDpi)
		{
			this.deviceContext = deviceContext;
		}

		/// <summary>
		/// The workbook is cast to Workbook, so any other IWorkbook implementation throws
		/// InvalidCastException.
		/// </summary>
		public IDrawingContext CreateDrawingSurface(GrapeCity.Spreadsheet.IWorkbook workbook, double zoom)
		{
			return new SpreadDrawingContext(this, (Workbook)workbook, zoom, true);
		}

		public IDeviceContext DeviceContext
		{
			get
			{
				return this.deviceContext;
			}
			set
			{
				this.deviceContext = value;
			}
		}

		public bool IsViewPainting
		{
			get
			{
				return this.isViewPainting;
			}
			set
			{
				this.isViewPainting = value;
			}
		}

		/// <summary>
		/// Only the first call takes a handle; later calls return the same one and raise the count.
		/// For example, three nested calls leave the count at 3, so three ReleaseHdc calls are
		/// needed.
		/// </summary>
		protected override IntPtr GetHdc(bool painting = true)
		{
			IntPtr intPtr = base.Hdc;
			if (intPtr == IntPtr.Zero)
			{
				IDeviceContext h = this.deviceContext;
				if (h == null)
				{
					return base.GetHdc(true);
				}
				Graphics g = h as Graphics;
				// A raw handle from Graphics.GetHdc does not carry the Graphics transform or clip,
				// so both are copied in when painting.
				if (painting && g != null)
				{
					bool preserveTransform = base.PreserveTransform;
					AffineMatrix value = default(AffineMatrix);
					if (preserveTransform)
					{
						value = this.ConvertToXFORM(g.Transform);
					}
					// The transform and clip are read before g.GetHdc, because the Graphics cannot
					// be used again until ReleaseHdc.
					IntPtr hrgn = g.Clip.GetHrgn(g);
					intPtr = g.GetHdc();
					if (preserveTransform)
					{
						// World transforms need advanced graphics mode; the old mode and transform
						// are kept so ReleaseHdc can restore them.
						this.previousGraphicsMode = NativeMethods.SetGraphicsMode(intPtr, 2);
						NativeMethods.GetWorldTransform(intPtr, out this.savedTransform);
						NativeMethods.SetWorldTransform(intPtr, ref value);
					}
					// Resets the device's accumulated bounds rectangle.
					NativeMethods.SetBoundsRect(intPtr, 1);
					int intersectClipRectangle = NativeMethods.GetClipRgn(intPtr, ref this.savedClipRegion);
					// GetClipRgn returns 0 when there is no clip and -1 on error; both are
					// recorded as no region, so release clears the clip.
					if (intersectClipRectangle <= 0)
					{
						this.savedClipRegion = IntPtr.Zero;
					}
					this.clipRegionSelected = true;
					// SelectClipRgn uses a copy of the region, which is why hrgn can be deleted
					// right away.
					NativeMethods.SelectClipRgn(intPtr, hrgn);
					NativeMethods.DeleteObject(hrgn);
				}
				else
				{
					intPtr = h.GetHdc();
				}
				base.Hdc = intPtr;
				this.hdcRefCount = 1;
				return intPtr;
			}
			if (this.deviceContext == null)
			{
				return base.GetHdc(true);
			}
			this.hdcRefCount++;
			return intPtr;
		}

		protected override void ReleaseHdc()
		{
			IDeviceContext h = this.deviceContext;
			if (h == null)
			{
				base.ReleaseHdc();
				return;
			}
			int i = this.hdcRefCount;
			// A count of zero means nothing is held, so an extra call does nothing.
			if (i != 0)
			{
				if (i != 1)
				{
					this.hdcRefCount = i - 1;
					return;
				}
				this.hdcRefCount = 0;
				IntPtr hdc = base.Hdc;
				if (hdc != IntPtr.Zero && h != null)
				{
					Graphics graphics = h as Graphics;
					if (graphics != null)
					{
						// State is restored in reverse order: clip, then transform, then mode, and
						// only then is the handle released.
						if (this.clipRegionSelected)
						{
							this.clipRegionSelected = false;
							if (this.savedClipRegion == IntPtr.Zero)
							{
								NativeMethods.SelectClipRgn(hdc, IntPtr.Zero);
							}
							else
							{
								NativeMethods.SelectClipRgn(hdc, this.savedClipRegion);
								NativeMethods.DeleteObject(this.savedClipRegion);
								this.savedClipRegion = IntPtr.Zero;
							}
						}
						// PreserveTransform is read again here, so it must not change between
						// GetHdc and ReleaseHdc.
						if (base.PreserveTransform)
						{
							NativeMethods.SetWorldTransform(hdc, ref this.savedTransform);
							if (this.previousGraphicsMode != 2)
							{
								NativeMethods.SetGraphicsMode(hdc, this.previousGraphicsMode);
							}
						}
						graphics.ReleaseHdc();
					}
					else
					{
						h.ReleaseHdc();
					}
				}
				base.Hdc = IntPtr.Zero;
			}
		}

		/// <summary>
		/// Forcing the count to 1 lets a single ReleaseHdc fully return the handle at any depth.
		/// For example, a count of 3 is saved, the handle is released, and ReleaseDevice restores
		/// 3.
		/// </summary>
		protected override void AcquireDevice()
		{
			this.savedHdcRefCount = this.hdcRefCount;
			this.hdcRefCount = 1;
			this.ReleaseHdc();
		}

		/// <summary>
		/// This must follow AcquireDevice. GetHdc sets the count to 1, and that is then overwritten
		/// with the saved depth.
		/// </summary>
		protected override void ReleaseDevice()
		{
			base.Hdc = this.GetHdc(true);
			this.hdcRefCount = this.savedHdcRefCount;
		}

		/// <summary>
		/// The device context is only dropped here, not disposed.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			this.deviceContext = null;
		}

		/// <summary>
		/// Only names containing "Aptos" are probed, and every other name is reported as existing.
		/// A missing family makes Font fall back to a substitute, so its Name differs. The cache is
		/// static, so the first Aptos name probed decides for all of them.
		/// </summary>
		public override bool IsFontExisted(string name)
		{
			if (name != null && name.Contains("Aptos"))
			{
				if (SpreadWindowGraphics.aptosFontExists == null)
				{
					Font font = new Font(name, 11f);
					bool flag = font.Name == name;
					font.Dispose();
					SpreadWindowGraphics.aptosFontExists = new bool?(flag);
					return flag;
				}
				return SpreadWindowGraphics.aptosFontExists.Value;
			}
			else
			{
				bool flag2 = true;
				return flag2;
			}
		}

		/// <summary>
		/// Matrix.Elements order (m11, m12, m21, m22, dx, dy) matches the XFORM fields.
		/// </summary>
		private AffineMatrix ConvertToXFORM(System.Drawing.Drawing2D.Matrix matrix)
		{
			float[] elements = matrix.Elements;
			return new AffineMatrix(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
		}

		/// <summary>
		/// Nothing is drawn unless the context is a Graphics. A media stream is preferred, then the
		/// file name; with neither, nothing is drawn.
		/// </summary>
		protected override void DrawImage(GrapeCity.Spreadsheet.IGraphic image, GrapeCity.Drawing.Rect r, bool isGrayscale)
		{
			Graphics graphics = this.DeviceContext as Graphics;
			if (graphics == null)
			{
				return;
			}
			ImageBrush imageBrush = null;
			IMedia media = image as IMedia;
			if (media != null)
			{
				Stream data = media.Data;
				if (data != null)
				{
					if (data.CanSeek)
					{
						// The stream position is restored so later readers see it unchanged.
						long position = data.Position;
						imageBrush = new ImageBrush(data, null);
						data.Position = position;
					}
					else
					{
						imageBrush = new ImageBrush(data, null);
					}
				}
			}
			if (imageBrush == null)
			{
				if (string.IsNullOrEmpty(image.Filename))
				{
					return;
				}
				imageBrush = new ImageBrush(image.Filename);
				imageBrush.Load();
			}
			Bitmap bitmap = new Bitmap(imageBrush.Data);
			PictureColorType colorType = image.ColorType;
			if (image.ColorType == PictureColorType.Watermark)
			{
				colorType = PictureColorType.Washout;
			}
			ImageAttributes imageAttributes = this.CreateImageAttributes(colorType, (float)image.Contrast, (float)image.Brightness, 1f, 1f, 0.5f, isGrayscale);
			Rectangle destRect = new Rectangle(r.X, r.Y, r.Width, r.Height);
			int srcX = 0;
			int srcY = 0;
			int num = bitmap.Width;
			int num2 = bitmap.Height;
			// Crop values are pixels trimmed from the bitmap. For example, a width of 200 with
			// CropLeft 10 and CropRight 20 gives source x 10 and width 170.
			if (image.CropLeft != 0)
			{
				srcX = (int)image.CropLeft;
				num -= (int)image.CropLeft;
			}
			if (image.CropRight != 0)
			{
				num -= (int)image.CropRight;
			}
			if (image.CropTop != 0)
			{
				srcY = (int)image.CropTop;
				num2 -= (int)image.CropTop;
			}
			if (image.CropBottom != 0)
			{
				num2 -= (int)image.CropBottom;
			}
			if (destRect.Width > 0 && destRect.Height > 0)
			{
				graphics.DrawImage(bitmap, destRect, srcX, srcY, num, num2, GraphicsUnit.Pixel, imageAttributes, null);
			}
			bitmap.Dispose();
			if (imageAttributes != null)
			{
				imageAttributes.Dispose();
			}
		}

		internal ImageAttributes CreateImageAttributes(PictureColorType colorType, float contrast, float brightness, float contrastScale = 1f, float brightnessScale = 1f, float washoutLevel = 0.5f, bool isGrayscale = false)
		{
			return SpreadDrawingContext.CreatePictureAttributes(colorType, contrast, brightness, contrastScale, brightnessScale, washoutLevel, isGrayscale);
		}

		private const int BoundsReset = 1;

		private const int AdvancedGraphicsMode = 2;

		private static bool? aptosFontExists;

		private bool clipRegionSelected;

		private int previousGraphicsMode;

		private IntPtr savedClipRegion;

		private AffineMatrix savedTransform;

		private IDeviceContext deviceContext;

		private int hdcRefCount;

		private int savedHdcRefCount;

		private bool isViewPainting;
	}
}
