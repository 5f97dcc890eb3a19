/*
 * Paints image cell values (a LocalImage with a stream, a WebImage, or an image result wrapped in
 * VisualizationData) into a cell rectangle, and decides which cell values it claims. IsShowCell
 * loads a WebImage and decodes it once through GetBitmap. It caches the Bitmap in the ImageBrush
 * Tag and the outcome in IsPaintable. PaintCell then takes that cached bitmap with removeTag set,
 * so each paint consumes the cache and disposes the bitmap after drawing. The two static instances
 * differ only in _isImmComputeSupported, which sets where alignment comes from and whether OpenXml
 * export writes the image.
 */
using System;
using System.IO;
using GrapeCity.CalcEngine;
using FarPoint.Win.Spread.CellType;
using System.Drawing;
using System.Drawing.Drawing2D;
using GrapeCity.Spreadsheet;

namespace FarPoint.Win.Spread.Visualization
{
	/// <summary>
	/// Represents a visualizer that shows a <see cref="CellImage"/> value.
	/// This class cannot be inherited.
	/// </summary>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public sealed class ImageVisualizer : FunctionVisualizer, INotSupportedParams, GrapeCity.Spreadsheet.IO.OpenXml.ICellExporter
	{
		#region Construction

		/// <summary>
		/// Bit mask tested against the calculation engine's CalcFeatures; the result of the test is
		/// passed as the second argument of every WebImage.Load call here.
		/// </summary>
		private const int ImageFunctionFeature = 0x40000000;

		/// <summary>
		/// Gets an <see cref="ImageVisualizer"/> that aligns images by the cell style.
		/// </summary>
		public static ImageVisualizer ExcelCompatible = new ImageVisualizer(false);
		/// <summary>
		/// Gets the default <see cref="ImageVisualizer"/>.
		/// </summary>
		public static ImageVisualizer Default = new ImageVisualizer(true);

		/// <summary>
		/// True for Default and false for ExcelCompatible. When true, PaintCell takes VAlign and
		/// HAlign from the WebImage; when false, it uses the cell style's alignment and the OpenXml
		/// exporter declines the cell.
		/// </summary>
		bool _isImmComputeSupported;

		private ImageVisualizer(bool isImmComputeSupported)
		{
			this._isImmComputeSupported = isImmComputeSupported;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets whether the visualizer supports a background.
		/// </summary>
		public override bool IsBackgroundSupported
		{
			get
			{
				return false;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Returns a value that indicates whether a given value is visualized by the current visualizer.
		/// </summary>
		/// <param name="cellValue">A cell value to be tested.</param>
		/// <returns>
		/// <b>true</b> if a given value is visualized by the current visualizer; otherwise, <b>false</b>.
		/// </returns>
		public override bool IsShowCell(object cellValue)
		{
			// A VisualizationData whose value is Image-typed is unwrapped to its WebImage. Any
			// other input that is not a CellImage, including null, returns true at once.
			CellImage cellImage = cellValue as CellImage;
			if (cellImage == null)
			{
				VisualizationData visData = cellValue as VisualizationData;
				if (visData == null)
					return true;
				if (visData.Value.ValueType == GrapeCity.CalcEngine.ValueType.Image)
				{
					var cellImageValue = ((IReadonlyPrimitiveValue)visData.Value).GetObject(null, true) as WebImage;
					if (cellImageValue != null)
					{
						cellImage = cellImageValue;
					}
					else
					{
						return true;
					}
				}
				else
				{
					return true;
				}
			}
			WebImage webImage = cellImage as WebImage;
			if (webImage == null)
				return false;
			// If loading fails or the image is not connected, the method returns true without
			// trying to decode anything.
			if (!webImage.Load(false, ((int)((ISheet)webImage.Worksheet).Workbook.WorkbookSet.CalculationEngine.CalcFeatures & ImageFunctionFeature) != 0))
				return true;

			if (webImage.Connected != true)
				return true;

			// Use try/catch to avoid crash when the user provided an invalid image.
			if (webImage.IsPaintable == null)
			{
				// IsPaintable acts as a three-state cache, where null means not yet tried. The
				// decode runs once per WebImage, and later calls only read the stored result.
				Bitmap bitmap;
				if (this.GetBitmap(webImage, false, out bitmap))
				{
					// The cast holds because GetBitmap returns true only when Data is an
					// ImageBrush. Storing the bitmap in Tag lets the next PaintCell reuse it
					// instead of decoding again.
					var brush = (GrapeCity.Drawing.ImageBrush)webImage.Data;
					brush.Tag = bitmap;

					webImage.IsPaintable = true;
				}
				else
				{
					webImage.IsPaintable = false;
				}
			}

			if (webImage.IsPaintable == true)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Returns the bitmap cached in the brush Tag if there is one; otherwise it decodes a new
		/// one from the brush bytes, or from Link when Data is null. With removeTag the cached
		/// bitmap is detached from the brush, so the caller owns it. Any exception, or Data not
		/// being an ImageBrush, gives false and a null image.
		/// </summary>
		bool GetBitmap(WebImage webImage, bool removeTag, out Bitmap image)
		{
			try
			{
				var brush = webImage.Data as GrapeCity.Drawing.ImageBrush;
				if (brush != null)
				{
					var tag = brush.Tag as Bitmap;
					if (tag != null)
					{
						image = tag;
						if (removeTag)
							brush.Tag = null;
					}
					else
					{
						image = brush.Data != null ? new Bitmap(new System.IO.MemoryStream(brush.Data)) : new Bitmap(brush.Link);
					}
					return true;
				}
			}
			catch
			{
				// the image is invalid
			}
			image = null;
			return false;
		}

		/// <summary>
		/// Resolves the source bitmap and optional clip region, then computes the target size from
		/// the sizing mode and places it by alignment. It draws the clipped region into the cell
		/// under a saved graphics state and disposes the bitmap at the end.
		/// </summary>
		protected internal override void PaintCell(IPaintingContext context, Rectangle cellRect, object cellValue, ref StyleFormat styleFormat)
		{
			// A cell with no area draws nothing.
			if (cellRect.Width <= 0 || cellRect.Height <= 0)
				return;

			// Stays true for a direct WebImage value and becomes false only when the image comes
			// out of VisualizationData; it is passed as the first argument to Load.
			bool macroCompute = true;

			GrapeCity.Spreadsheet.VerticalAlignment va = GrapeCity.Spreadsheet.VerticalAlignment.Center;
			GrapeCity.Spreadsheet.HorizontalAlignment ha = GrapeCity.Spreadsheet.HorizontalAlignment.Center;

			Bitmap image = null;
			CellImage cellImage = null;
			int clipX = 0;
			int clipY = 0;
			// These start at Int32.MaxValue so that, without a clip (the LocalImage path), the
			// trimming below reduces them to the full bitmap size.
			int clipWidth = Int32.MaxValue;
			int clipHeight = Int32.MaxValue;
			int width = 0;
			int height = 0;
			// webimage, localImage etc as inherit cell image
			WebImage webImage = cellValue as WebImage;
			if (webImage == null)
			{
				LocalImage localImage = cellValue as LocalImage;
				if (localImage != null)
				{
					Stream stream = localImage.Data as Stream;
					if (stream == null)
						return;
					// Restoring Position lets the same stream be decoded again on the next paint.
					// A decode failure just skips drawing.
					long position = stream.Position;
					try
					{
						image = new Bitmap(stream);
					}
					catch
					{
						// the image is invalid
						return;
					}
					finally
					{
						stream.Position = position;
					}

					cellImage = localImage;
				}
				else
				{
					VisualizationData visData = cellValue as VisualizationData;
					if (visData == null)
						return;
					macroCompute = false;
					var value = visData.Value;
					if (value.ValueType != GrapeCity.CalcEngine.ValueType.Image)
						return;
					webImage = ((IReadonlyPrimitiveValue)value).GetObject(null, true) as WebImage;
					if (webImage == null)
						return;
				}
			}

			if (webImage != null)
			{
				cellImage = webImage;
				// An empty Value means the image has no source, so nothing is drawn.
				string filePath = webImage.Value;
				if (string.IsNullOrEmpty(filePath))
					return;
				if (webImage.Load(macroCompute, ((int)((ISheet)context.Worksheet).Workbook.WorkbookSet.CalculationEngine.CalcFeatures & ImageFunctionFeature) != 0))
				{
					// Passing removeTag as true takes the cached bitmap out of the brush, which is
					// why it can be disposed at the end of this method.
					if (!this.GetBitmap(webImage, true, out image))
						return;
					clipX = webImage.ClipX;
					clipY = webImage.ClipY;
					clipWidth = webImage.ClipWidth;
					clipHeight = webImage.ClipHeight;
					if (this._isImmComputeSupported)
					{
						va = webImage.VAlign;
						ha = webImage.HAlign;
					}
				}
				else
					return;
			}

			SizingMode sizing = cellImage.Sizing;
			if (sizing == SizingMode.Custom)
			{
				// Custom sizing needs a width and height of at least 1. Both are rounded away from
				// zero, so 12.5 becomes 13.
				if (cellImage.Width < 1 || cellImage.Height < 1)
					return;
				width = (int)Math.Round(cellImage.Width, MidpointRounding.AwayFromZero);
				height = (int)Math.Round(cellImage.Height, MidpointRounding.AwayFromZero);
			}

			int imageWidth = image.Width;
			int imageHeight = image.Height;

			// Clip values are clamped to the bitmap: a negative origin becomes 0 and the width is
			// cut to what lies right of clipX. For example, a 100-px-wide image with clipX 30 and
			// clipWidth 200 gives 70; an origin past the edge gives 0 or less and draws nothing.
			if (clipX < 0)
				clipX = 0;

			int bitmapWidth = imageWidth - clipX;
			if (clipWidth > bitmapWidth)
				clipWidth = bitmapWidth;

			if (clipWidth <= 0)
				return;

			if (clipY < 0)
				clipY = 0;

			int bitmapHeight = imageHeight - clipY;
			if (clipHeight > bitmapHeight)
				clipHeight = bitmapHeight;

			if (clipHeight <= 0)
				return;
			// ExcelCompatible ignores the image's own alignment and follows the cell style.
			if (!this._isImmComputeSupported)
			{
				ha = styleFormat.Alignment.HAlignment;
				va = styleFormat.Alignment.VAlignment;
			}

			#region Draw Image
			Graphics graphics = context.Graphics;

			// The state is saved before clipping so that Restore also removes the clip set here.
			var state = graphics.Save();
			graphics.SetClip(cellRect, CombineMode.Intersect);

			// Stretch keeps the whole cell rectangle as the target; every other mode computes a
			// size first and then positions it by alignment.
			if (sizing != SizingMode.Stretch)
			{
				switch (sizing)
				{
					case SizingMode.AutoSize:
						width = clipWidth;
						height = clipHeight;
						break;
					case SizingMode.Custom:
						break;
					// Fit mode uses the smaller ratio to keep the aspect ratio. A 200x100 clip in
					// a 100x100 cell gets scale min(0.5, 1) = 0.5 and draws at 100x50.
					default:
						width = clipWidth;
						height = clipHeight;
						double scale = Math.Min((double)cellRect.Width / width, (double)cellRect.Height / height);
						width = (int)Math.Round(width * scale, MidpointRounding.AwayFromZero);
						height = (int)Math.Round(height * scale, MidpointRounding.AwayFromZero);
						break;
				}

				int x, y;
				switch (ha)
				{
					case GrapeCity.Spreadsheet.HorizontalAlignment.Center:
						// Integer division; an image wider than the cell gets a negative offset,
						// and the clip set above trims it.
						x = cellRect.X + (cellRect.Width - width) / 2;
						break;
					case GrapeCity.Spreadsheet.HorizontalAlignment.Right:
						x = cellRect.Right - width;
						break;
					default:
						x = cellRect.X;
						break;
				}

				switch (va)
				{
					case GrapeCity.Spreadsheet.VerticalAlignment.Center:
						y = cellRect.Y + (cellRect.Height - height) / 2;
						break;
					// Justify and Distributed are placed like Bottom.
					case GrapeCity.Spreadsheet.VerticalAlignment.Bottom:
					case GrapeCity.Spreadsheet.VerticalAlignment.Justify:
					case GrapeCity.Spreadsheet.VerticalAlignment.Distributed:
						y = cellRect.Bottom - height;
						break;
					default:
						y = cellRect.Y;
						break;
				}

				cellRect = new Rectangle(x, y, width, height);
			}

			// Grayscale painting passes color-conversion attributes; otherwise the image is drawn
			// with null attributes.
			var imgAttr = context.IsGrayscale ? GraphicsDrawingContext.CreateGrayscaleAttributes() : null;

			PixelOffsetMode oldPom = graphics.PixelOffsetMode;
			// Half pixel offset is set only around this draw call and restored right after.
			graphics.PixelOffsetMode = PixelOffsetMode.Half;
			graphics.DrawImage(image, cellRect, clipX, clipY, clipWidth, clipHeight, GraphicsUnit.Pixel, imgAttr);
			graphics.PixelOffsetMode = oldPom;

			graphics.Restore(state);
			#endregion

			image.Dispose();
		}

		/// <summary>
		/// ExcelCompatible always declines here, and because of the short-circuit ExportAsImage is
		/// not even called. Default hands the cell to ExportAsImage.
		/// </summary>
		bool GrapeCity.Spreadsheet.IO.OpenXml.ICellExporter.Export(GrapeCity.Spreadsheet.IO.OpenXml.ExportContext context,
																					int colIndex,
																					int rowIndex,
																					object cellValue,
																					GrapeCity.CalcEngine.Expression formula,
																					int funcId,
																					IPrimitiveValue computedValue)
		{
			return this._isImmComputeSupported && this.ExportAsImage(context, colIndex, rowIndex, cellValue, computedValue);
		}
		#endregion
	}

}
