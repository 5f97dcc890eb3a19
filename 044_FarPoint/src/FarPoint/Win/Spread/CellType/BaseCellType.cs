using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Windows.Forms;
using FarPoint.PDF;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Extensions.Gdi;
using GrapeCity.Spreadsheet.Printing;
using GrapeCity.Spreadsheet.Win;
using FarPoint.Win.Spread.Visualization;
using System.Drawing.Imaging;

namespace FarPoint.Win.Spread.CellType
{
	/// <summary>
	/// Represents a base cell type that acts as the ancestor to all cell types in the Spread component.
	/// </summary>
	/// <remarks>
	/// <para>Because this is the base class for all cell types, you do not create instances of BaseCellType in
	/// the program. Instead, you create instances of its child classes, such as CheckBoxCellType, ComboBoxCellType,
	/// CurrencyCellType, DateTimeCellType, and so on.</para>
	/// <para>Some of BaseCellType's properties and methods are also shared with the cell type's child classes.</para>
	/// <para>The cell types can be assigned to a cell using procedural code or at design time by using the
	/// Spread Designer. Sheets or cells that are blank have the default cell type
	/// (GeneralCellType).</para>
	/// <para>To create a new cell type class, you derive your class from BaseCellType.
	/// You can also determine the representation of the data: does it appear as an
	/// editor, as an item inside a text box, or as a combo box? You can determine the color, and you can
	/// capture the event as a number is entered to fire the validation criteria you specify.
	/// You specify the event (for example, an OnChange event) to interpret the entered numbers and show the
	/// output in proper format irrespective of the input. You can also illustrate various techniques to
	/// enhance the usage and output of the new cell type created.</para>
	/// <para>In some cases, you must treat certain elements of the right and left
	/// side of a column of data differently. For instance, if there is a prefix
	/// of numbers (1008) and the main body is a string (Pretextile 3002 Mesh), the
	/// 1008 prefix must be treated as a numeric value and the Pretextile
	/// 3002 Mesh as a string value. To enhance either or both parts of a cell type, you must derive
	/// your cell type from BaseCellType and then write a derived cell type class.</para>
	/// </remarks>
	[Serializable]
	[DesignerSerializer("FarPoint.Win.Design.InstanceDescriptorCodeDomSerializer, FarPoint.Win.Design, Version=19.0.4800.2026, Culture=neutral, PublicKeyToken=a5fa960294d899e7", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	[TypeConverter(typeof(CellTypeConverter))]
	public abstract partial class BaseCellType : ICellType, IEditor, IRenderer, IFormatter, System.ICloneable, 
		IPropertyAllowedSupport, IPdfSupport, INotifyEditorValueChanged, IEnhancedRenderer, 
		IEnhancedPdfRenderer, IAllowArrowKeysMoveActiveCell, IErrorIconSupport, 
		IEditorVerticaAlignSupport, ICellEditVeto, IEditorBorderEnhancedSupport,
		GrapeCity.Spreadsheet.ICellType, GrapeCity.CalcEngine.ICloneable<GrapeCity.Spreadsheet.ICellType>, GrapeCity.Spreadsheet.INumFmtSupportCellType
	{
		/// <summary>
		/// Set per render call by the IEnhancedRenderer and IEnhancedPdfRenderer entry points and
		/// restored afterwards, so it is only meaningful while one of those calls is on the stack.
		/// It is not serialized.
		/// </summary>
		[NonSerialized]
		private ExtraRendererSettings extraRendererSettings;

		private bool isFormatPaintEnabled;

		/// <summary>
		/// A cell type whose arrow-key setting equals this default leaves its ArrowKeysFlag bit
		/// clear.
		/// </summary>
		private static readonly FlagArrowKeys DefaultArrowKeys = FlagArrowKeys.None;

		/// <summary>
		/// A cell type whose vertical-align setting equals this default leaves its
		/// VerticalAlignFlag bit clear.
		/// </summary>
		private static readonly bool DefaultEditorVerticalAlign = true;

		/// <summary>
		/// Names a bit position in the flags field. Bits 0, 1 and 2 are assigned by the static
		/// constructor.
		/// </summary>
		private class FlagKind
		{
			public static readonly FlagKind SubEditorFlag;

			public static readonly FlagKind ArrowKeysFlag;

			public static readonly FlagKind VerticalAlignFlag;

			private string name;

			internal int bit = -1;

			static FlagKind()
			{
				SubEditorFlag = new FlagKind("SubEditor", 0);
				ArrowKeysFlag = new FlagKind("AllowArrowKeysMoveActiveCell", 1);
				VerticalAlignFlag = new FlagKind("AllowEditorVerticalAlign", 2);
			}

			private FlagKind(string name, int bit)
			{
				this.name = name;
				this.bit = bit;
			}
		}

		/// <summary>
		/// Bit set recording which optional settings differ from their defaults. Bit 0 means a
		/// SubEditor is set, bit 1 means the arrow keys are not the default, and bit 2 means the
		/// editor vertical align is not the default.
		/// </summary>
		private int flags;

		internal ISubEditor subEditor;

		private FlagArrowKeys allowArrowKeys = DefaultArrowKeys;

		private bool allowEditorVerticalAlign = DefaultEditorVerticalAlign;

		internal const int ErrorIconWidth = 12;

		internal const int ErrorIconHeight = 11;

		internal const int CellKindBorder = 4;

		internal const int CellKindCustom = 14;

		/// <summary>
		/// Initializes a new instance of the BaseCellType class.
		/// </summary>
		public BaseCellType()
		{
			IsFormatPaintEnabled = true;
		}

		/// <summary>
		/// Gets the control used to edit the cell.
		/// </summary>
		/// <param name="appearance">The <see cref="FarPoint.Win.Spread.Appearance"/> to use for the editor.</param>
		/// <param name="zoomFactor">A 32-bit floating-point number that indicates the factor by which the editor must be zoomed.</param>
		/// <returns>The editor control.</returns>
		public abstract Control GetEditorControl(Appearance appearance, float zoomFactor);

		/// <summary>
		/// Gets the value held by the editor.
		/// </summary>
		/// <returns>The value of the editor.</returns>
		public abstract object GetEditorValue();

		/// <summary>
		/// Sets the value held by the editor.
		/// </summary>
		/// <param name="value">The value to put into the editor.</param>
		public abstract void SetEditorValue(object value);

		/// <summary>
		/// Paints the content of the cell.
		/// </summary>
		/// <param name="g">A <see cref="System.Drawing.Graphics"/> object.</param>
		/// <param name="r">The bounds of the cell to be drawn.</param>
		/// <param name="appearance">The <see cref="FarPoint.Win.Spread.Appearance"/> object used by the method.</param>
		/// <param name="value">Data that corresponds to the specified element.</param>
		/// <param name="isSelected">true if the element is selected; otherwise, false.</param>
		/// <param name="isLocked">true if the element is locked; otherwise, false.</param>
		/// <param name="zoomFactor">A 32-bit floating-point number that indicates the factor by which the cell type must be zoomed.</param>
		public abstract void PaintCell(System.Drawing.Graphics g, System.Drawing.Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor);

		/// <summary>
		/// Gets the preferred size of the cell content.
		/// </summary>
		/// <param name="g">A <see cref="System.Drawing.Graphics"/> object.</param>
		/// <param name="size">The available size.</param>
		/// <param name="appearance">The <see cref="FarPoint.Win.Spread.Appearance"/> object used by the method.</param>
		/// <param name="value">Data that corresponds to the specified element.</param>
		/// <param name="zoomFactor">A 32-bit floating-point number that indicates the factor by which the cell type must be zoomed.</param>
		/// <returns>The preferred size.</returns>
		public abstract System.Drawing.Size GetPreferredSize(System.Drawing.Graphics g, System.Drawing.Size size, Appearance appearance, object value, float zoomFactor);

		/// <summary>
		/// Formats the specified value as a string.
		/// </summary>
		/// <param name="obj">The value to format.</param>
		/// <returns>The formatted string.</returns>
		public abstract string Format(object obj);

		/// <summary>
		/// Parses the specified string into a value.
		/// </summary>
		/// <param name="s">The string to parse.</param>
		/// <returns>The parsed value.</returns>
		public abstract object Parse(string s);

		/// <summary>
		/// Prints a cell whose conditional format replaces its text with a visual, such as an image
		/// or a function visualizer. It does nothing when there is no visualizer, the visualizer is
		/// not visual, or it asks to show the cell.
		/// </summary>
		internal static void PaintVisualizedCell(PrintingContext context, ref CfExecutedResult result, object value, GrapeCity.Drawing.Rectangle bounds, Worksheet sheet, System.Drawing.Bitmap bitmap = null)
		{
			IFunctionVisualizer visualizer = result.FunctionVisualizer;
			// A CellImage value with no rule visualizer still gets drawn through the
			// Excel-compatible image visualizer.
			if (visualizer == null && value is CellImage)
			{
				visualizer = ImageVisualizer.ExcelCompatible;
			}
			if (visualizer != null && visualizer.IsVisual && !visualizer.IsShowCell(value))
			{
				FunctionVisualizer functionVisualizer = visualizer as FunctionVisualizer;
				if (functionVisualizer != null)
				{
					if (bitmap == null)
					{
						double resolution = context.Page.Paragraph.Document.Resolution;
						// Renders at least 96 dpi and scales the bitmap up to match. For example,
						// at a resolution of 72, dpi is 96 and scale is 1.333, so a 60x15 bounds
						// gives an 80x20 bitmap.
						int dpi = Math.Max(96, (int)Math.Round(resolution, MidpointRounding.AwayFromZero));
						double scale = ((double)dpi / resolution);
						int width = (int)Math.Round((double)bounds.Width * scale, MidpointRounding.AwayFromZero);
						int height = (int)Math.Round((double)bounds.Height * scale, MidpointRounding.AwayFromZero);
						bitmap = new System.Drawing.Bitmap(width, height);
					}
					using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
					{
						graphics.Clear(System.Drawing.Color.White);
						bool blackAndWhite = sheet.PageSetup.BlackAndWhite;
						SheetView activeView = ((SpreadWorksheetAdapter)sheet).ActiveView;
						CellPaintingContext paintingContext = new CellPaintingContext(null, graphics, activeView, activeView.RalraNo.SpreadScaleMode == ScaleMode.ZoomDpiSupport, null, false);
						System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, bitmap.Width, bitmap.Height);
						// When the visualizer does not paint its own background, the
						// conditional-format fill is drawn first, in grayscale for black-and-white
						// page setups.
						if (!functionVisualizer.IsBackgroundSupported)
						{
							bool disposeBrush;
							System.Drawing.Brush brush = (blackAndWhite ? result.Format.Fill.ToGdiGrayscaleBrush((IWorkbook)sheet.Workbook, ref rect, out disposeBrush) : result.Format.Fill.ToGdiBrush((IWorkbook)sheet.Workbook, ref rect, out disposeBrush));
							if (brush != null)
							{
								UniversalCellType.FillBrushRect(graphics, rect, brush);
								if (disposeBrush)
								{
									brush.Dispose();
								}
							}
						}
						functionVisualizer.PaintCell(paintingContext, rect, value, ref result.Format);
					}
					// DrawImageToPage disposes the bitmap, including a bitmap passed in by the
					// caller.
					DrawImageToPage(bitmap, context, bounds);
				}
			}
		}

		/// <exclude />
		internal void RenderCellToBitmap(PrintingContext context, ref CfExecutedResult result, object value, GrapeCity.Drawing.Rectangle bounds, System.Drawing.Bitmap bitmap = null)
		{
			if (bitmap == null)
			{
				double resolution = context.Page.Paragraph.Document.Resolution;
				int dpi = Math.Max(96, (int)Math.Round(resolution, MidpointRounding.AwayFromZero));
				double scale = ((double)dpi / resolution);
				int width = (int)Math.Round((double)bounds.Width * scale, MidpointRounding.AwayFromZero);
				int height = (int)Math.Round((double)bounds.Height * scale, MidpointRounding.AwayFromZero);
				bitmap = new System.Drawing.Bitmap(width, height);
				bitmap.SetResolution(dpi, dpi);
			}
			using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
			{
				PaintCellFromFormat(graphics, context, ref result, value, bitmap.Width, bitmap.Height);
			}
			DrawImageToPage(bitmap, context, bounds);
		}

		/// <summary>
		/// Paints the cell into a 32-bit DIB section created on a memory DC compatible with the
		/// screen. Returns null when the DC or the DIB section cannot be created.
		/// </summary>
		internal System.Drawing.Image RenderCellToImage(PrintingContext context, ref CfExecutedResult result, object value, GrapeCity.Drawing.Rectangle bounds)
		{
			System.Drawing.Image image = null;
			System.Drawing.Graphics screenGraphics = System.Drawing.Graphics.FromHwndInternal(System.IntPtr.Zero);
			System.IntPtr screenDc = screenGraphics.GetHdc();
			System.IntPtr memoryDc = global::NativeMethods.CreateCompatibleDC(screenDc);
			// The screen DC is only needed to create the compatible DC, so it is released right
			// away.
			screenGraphics.ReleaseHdc(screenDc);
			if (memoryDc != System.IntPtr.Zero)
			{
				double resolution = context.Page.Paragraph.Document.Resolution;
				int dpi = System.Math.Max(96, (int)System.Math.Round(resolution, System.MidpointRounding.AwayFromZero));
				double scale = (double)dpi / resolution;
				int width = (int)System.Math.Round((double)bounds.Width * scale, System.MidpointRounding.AwayFromZero);
				int height = (int)System.Math.Round((double)bounds.Height * scale, System.MidpointRounding.AwayFromZero);
				System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, width, height);
				global::NativeMethods.BitmapInfoHeader bitmapInfo = new global::NativeMethods.BitmapInfoHeader(width, height, 32, global::NativeMethods.BitmapCompression.RGB);
				System.IntPtr bits = System.IntPtr.Zero;
				System.IntPtr dibSection = global::NativeMethods.CreateDIBSection(memoryDc, bitmapInfo, 0u, out bits, System.IntPtr.Zero, 0u);
				if (dibSection != System.IntPtr.Zero)
				{
					System.IntPtr previousObject = global::NativeMethods.SelectObject(memoryDc, dibSection);
					System.Drawing.Graphics graphics = System.Drawing.Graphics.FromHdc(memoryDc);
					// Painting is clipped to the DIB so it cannot draw outside the buffer.
					graphics.SetClip(rect);
					graphics.Clear(System.Drawing.Color.White);
					PaintCellFromFormat(graphics, context, ref result, value, width, height);
					graphics.Dispose();
					// FromHbitmap copies the pixels, so the DIB section can be deleted afterwards.
					image = System.Drawing.Image.FromHbitmap(dibSection);
					// The previous object must be selected back in before the DIB section is
					// deleted.
					global::NativeMethods.SelectObject(memoryDc, previousObject);
				}
				global::NativeMethods.DeleteObject(dibSection);
			}
			global::NativeMethods.DeleteDC(memoryDc);
			screenGraphics.Dispose();
			return image;
		}

		/// <summary>
		/// Encodes the image as PNG into a stream for the page, then disposes the image. Callers
		/// must not use the image after this call.
		/// </summary>
		internal static void DrawImageToPage(System.Drawing.Image image, PrintingContext context, GrapeCity.Drawing.Rectangle bounds)
		{
			GrapeCity.Core.ChunkedMemoryStream chunkedMemoryStream = new GrapeCity.Core.ChunkedMemoryStream();
			image.Save(chunkedMemoryStream, System.Drawing.Imaging.ImageFormat.Png);
			chunkedMemoryStream.Position = 0L;
			image.Dispose();
			context.DrawImage(chunkedMemoryStream, bounds, 0, null, GrapeCity.Drawing.RectAlignment.Default);
		}

		/// <summary>
		/// Builds an Appearance from the conditional-format result and paints the cell at the
		/// origin, unselected and at zoom 1.
		/// </summary>
		internal void PaintCellFromFormat(System.Drawing.Graphics graphics, PrintingContext context, ref CfExecutedResult result, object value, int width, int height)
		{
			System.Drawing.Rectangle rectangle = new System.Drawing.Rectangle(0, 0, width, height);
			Appearance appearance = new Appearance();
			StyleBridge.ApplyToAppearance(ref result.Format, (Workbook)(object)context.Workbook, ref appearance, true);
			// When the style supplies no back color, it falls back to the color taken from the
			// fill.
			if (appearance.BackColor.IsEmpty)
			{
				GrapeCity.Spreadsheet.Fill fill = result.Format.Fill;
				appearance.BackColor = fill.GetBackColorFromFill((Workbook)(object)context.Workbook, false);
			}
			RalraNo spread = ((RalraNoWorkbook)(object)context.Workbook).SpreadControl;
			appearance.DrawPrimaryButton = spread.ButtonDrawMode == ButtonDrawModes.Default || spread.ButtonDrawMode == ButtonDrawModes.AlwaysPrimaryButton;
			appearance.DrawSecondaryButton = spread.ButtonDrawMode == ButtonDrawModes.Default || spread.ButtonDrawMode == ButtonDrawModes.AlwaysSecondaryButton;
			// Cells count as locked only when the sheet protection mode is not PreserveContent.
			bool isLocked = context.Page.Worksheet.ProtectionMode != ProtectionMode.PreserveContent && result.Format.Protection.Locked;
			this.PaintCell(graphics, rectangle, appearance, value, false, isLocked, 1f);
		}

		internal bool AllowsArrowKeysMove()
		{
			return (flags & (1 << FlagKind.ArrowKeysFlag.bit)) != 0;
		}

		internal bool AllowsEditorVerticalAlign()
		{
			return (flags & (1 << FlagKind.VerticalAlignFlag.bit)) != 0;
		}

		internal virtual bool IsSubEditorEnabled()
		{
			return (flags & (1 << FlagKind.SubEditorFlag.bit)) != 0;
		}

		/// <summary>
		/// Gets the preferred size of the editor control.
		/// </summary>
		/// <param name="editor">The editor control.</param>
		/// <returns>The preferred size of the editor.</returns>
		public virtual System.Drawing.Size GetPreferredSize(Control editor)
		{
			return new System.Drawing.Size(0, 0);
		}

		/// <summary>
		/// Gets the renderer settings that are meant for internal use by Spread components only.
		/// </summary>
		/// <value>The extra renderer settings.</value>
		protected ExtraRendererSettings ExtraRendererSettings
		{
			get
			{
				return extraRendererSettings;
			}
		}

		internal static void ResolveCellColors(Appearance appearance, bool isSelected, bool isLocked, object value, out System.Drawing.Color backColor, out System.Drawing.Color foreColor)
		{
			if (isSelected && !appearance.SelectionBackColor.IsEmpty)
			{
				backColor = appearance.SelectionBackColor;
			}
			else if (isLocked && !appearance.LockBackColor.IsEmpty)
			{
				backColor = appearance.LockBackColor;
			}
			else if (value == null && !appearance.NullBackColor.IsEmpty)
			{
				backColor = appearance.NullBackColor;
			}
			else
			{
				backColor = appearance.BackColor;
			}
			if (isSelected && !appearance.SelectionForeColor.IsEmpty)
			{
				foreColor = appearance.SelectionForeColor;
			}
			else if (isLocked && !appearance.LockForeColor.IsEmpty)
			{
				foreColor = appearance.LockForeColor;
			}
			else if (value == null && !appearance.NullForeColor.IsEmpty)
			{
				foreColor = appearance.NullForeColor;
			}
			else
			{
				foreColor = appearance.ForeColor;
			}
		}

		/// <summary>
		/// Swaps in the caller's settings for the length of this call and restores the previous
		/// settings afterwards, so nested renders see their own settings.
		/// </summary>
		void IEnhancedRenderer.PaintCell(System.Drawing.Graphics g, System.Drawing.Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor, ExtraRendererSettings settings)
		{
			ExtraRendererSettings previousSettings = extraRendererSettings;
			extraRendererSettings = settings;
			bool painted = false;
			// Used only when format painting is turned off. A successful workbook number format
			// with a built-in ID other than zero is drawn by UniversalCellType over an empty cell
			// background, and the cell type's own text is skipped.
			if (value != null && !IsFormatPaintEnabled && settings != null && settings.p_a != null)
			{
				GrapeCity.Spreadsheet.FormatResult formatResult = FormatCellValue(value, settings);
				if (formatResult.Success)
				{
					GrapeCity.Spreadsheet.NumberFormat numberFormat = settings._h.Format.NumberFormat;
					if (!numberFormat.IsEmpty() && numberFormat.BuiltInID != 0)
					{
						PaintCell(g, r, appearance, null, isSelected, isLocked, zoomFactor);
						UniversalCellType.Instance.PaintContent(settings.p_a, r, value, ref settings._h);
						painted = true;
					}
				}
			}
			if (!painted)
			{
				PaintCell(g, r, appearance, value, isSelected, isLocked, zoomFactor);
			}
			extraRendererSettings = previousSettings;
		}

		/// <exclude />
		internal bool IsFormatPaintEnabled
		{
			get
			{
				return isFormatPaintEnabled;
			}
			set
			{
				isFormatPaintEnabled = value;
			}
		}

		/// <summary>
		/// Returns Failed unless the value and settings are present and the workbook uses flattened
		/// styles.
		/// </summary>
		private GrapeCity.Spreadsheet.FormatResult FormatCellValue(object value, ExtraRendererSettings settings)
		{
			if (value != null && settings != null)
			{
				Worksheet worksheet = settings.SheetView.Worksheet;
				Workbook workbook = worksheet.Workbook;
				if (workbook.Styles.IsFlattenStyles)
				{
					GrapeCity.Spreadsheet.IFormatter formatter = ((settings.Location == PaintingLocation.ColumnFooter) ? (Worksheet)(object)worksheet.ColumnFooter : worksheet).GetNumberFormat(settings.Row, settings.Column).GetFormatter((IWorkbook)workbook, ((WorkbookBase)workbook).WorkbookSet.Culture);
					return formatter.Format(value, workbook.FormatOptions);
				}
			}
			return GrapeCity.Spreadsheet.FormatResult.Failed;
		}

		System.Drawing.Size IEnhancedRenderer.GetPreferredSize(System.Drawing.Graphics g, System.Drawing.Size size, Appearance appearance, object value, float zoomFactor, ExtraRendererSettings settings)
		{
			ExtraRendererSettings previousSettings = extraRendererSettings;
			extraRendererSettings = settings;
			size = GetPreferredSize(g, size, appearance, value, zoomFactor);
			extraRendererSettings = previousSettings;
			return size;
		}

		void IEnhancedPdfRenderer.PaintCell(PdfGraphics g, System.Drawing.RectangleF r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor, ExtraRendererSettings settings)
		{
			ExtraRendererSettings previousSettings = extraRendererSettings;
			extraRendererSettings = settings;
			PaintCell(g, r, appearance, value, isSelected, isLocked, zoomFactor);
			extraRendererSettings = previousSettings;
		}

		internal static bool TryPaintConditionalFormat(System.Drawing.Graphics g, System.Drawing.Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor, ExtraRendererSettings settings, ref System.Drawing.Rectangle textBounds)
		{
			return PaintPrePaintDecorator(g, r, appearance, value, isSelected, isLocked, zoomFactor, settings, ref textBounds, false);
		}

		/// <exclude />
		internal static bool PaintPrePaintDecorator(System.Drawing.Graphics g, System.Drawing.Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor, ExtraRendererSettings settings, ref System.Drawing.Rectangle textBounds, bool ignored)
		{
			if (settings != null)
			{
				IPrePaintTextConditionalFormattingRule prePaintTextDecorator = settings.PrePaintTextDecorator;
				GrapeCity.Spreadsheet.CfExecutedResult executedResult = settings.p_b;
				if (prePaintTextDecorator != null)
				{
					PrePaintTextResult prePaintTextResult = ((!(prePaintTextDecorator is IConditionalRenderer)) ? prePaintTextDecorator.PaintCell(g, r, appearance, value, isSelected, isLocked, zoomFactor) : (prePaintTextDecorator as IConditionalRenderer).PaintCell(g, r, appearance, value, isSelected, isLocked, zoomFactor, executedResult));
					if (prePaintTextResult.StopPainting)
					{
						return true;
					}
					textBounds.Intersect(prePaintTextResult.Bounds);
				}
			}
			return false;
		}

		/// <summary>
		/// PDF counterpart of PaintPrePaintDecorator. Rules that can print to PDF draw directly;
		/// all other rules are drawn to a bitmap at the origin and then placed at r. The background
		/// bitmap, when given, is drawn under the decorator output.
		/// </summary>
		internal static bool PaintPdfPrePaintDecorator(PdfGraphics g, System.Drawing.Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor, System.Drawing.Bitmap background, ExtraRendererSettings settings, ref System.Drawing.Rectangle textBounds)
		{
			if (settings != null)
			{
				IPrePaintTextConditionalFormattingRule prePaintTextDecorator = settings.PrePaintTextDecorator;
				if (prePaintTextDecorator != null)
				{
					if (prePaintTextDecorator is IPdfPrintableRule pdfPrintableRule && pdfPrintableRule.CanPrint)
					{
						if (background != null)
						{
							g.DrawImage(background, new System.Drawing.RectangleF(r.Location, background.Size));
						}
						PrePaintTextResult pdfResult = pdfPrintableRule.PaintCell(g, r, appearance, value, isSelected, isLocked, zoomFactor);
						return pdfResult.StopPainting;
					}
					// The decorator paints in local coordinates, so its bounds are offset by
					// r.Location before they clip textBounds.
					System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, r.Width, r.Height);
					System.Drawing.Bitmap bitmap = background;
					System.Drawing.Graphics graphics;
					if (bitmap == null)
					{
						bitmap = new System.Drawing.Bitmap(rect.Width, rect.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
						bitmap.SetResolution(96f, 96f);
						graphics = System.Drawing.Graphics.FromImage(bitmap);
						System.Drawing.Color backColor;
						System.Drawing.Color foreColor;
						ResolveCellColors(appearance, isSelected, isLocked, value, out backColor, out foreColor);
						graphics.Clear(backColor);
					}
					else
					{
						graphics = System.Drawing.Graphics.FromImage(bitmap);
					}
					PrePaintTextResult prePaintTextResult;
					if (prePaintTextDecorator is IConditionalRenderer)
					{
						prePaintTextResult = ((IConditionalRenderer)prePaintTextDecorator).PaintCell(graphics, rect, appearance, value, isSelected, isLocked, zoomFactor, settings.p_b);
					}
					else
					{
						prePaintTextResult = prePaintTextDecorator.PaintCell(graphics, rect, appearance, value, isSelected, isLocked, zoomFactor);
					}
					g.DrawImage(bitmap, new System.Drawing.RectangleF(r.Location, bitmap.Size));
					// Only a bitmap created here is disposed; a caller-supplied background stays
					// owned by the caller.
					if (background == null)
					{
						graphics.Dispose();
						bitmap.Dispose();
					}
					if (prePaintTextResult.StopPainting)
					{
						return true;
					}
					System.Drawing.Rectangle bounds = prePaintTextResult.Bounds;
					bounds.Offset(r.Location);
					textBounds.Intersect(bounds);
				}
				else if (background != null)
				{
					g.DrawImage(background, new System.Drawing.RectangleF(r.Location, background.Size));
				}
			}
			return false;
		}

		/// <summary>
		/// Fills the PDF cell background, draws any picture, then runs the conditional-format
		/// decorator. Sets text to null when the decorator stops painting, and reports the
		/// conditional fore color through the ref parameters.
		/// </summary>
		internal void PaintPdfCell(PdfGraphics g, System.Drawing.Rectangle r, System.Drawing.Rectangle textBounds, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor, ref string text, Picture picture, ref bool useAppearanceForeColor, ref System.Drawing.Color foreColor)
		{
			System.Drawing.Rectangle contentBounds = System.Drawing.Rectangle.Round(r);
			contentBounds = ApplyCellPadding(appearance.CellPadding, contentBounds, zoomFactor);
			System.Drawing.Color backColor = appearance.BackColor;
			foreColor = appearance.ForeColor;
			if (value == null)
			{
				if (!appearance.NullBackColor.IsEmpty)
				{
					backColor = appearance.NullBackColor;
				}
				if (!appearance.NullForeColor.IsEmpty)
				{
					foreColor = appearance.NullForeColor;
				}
			}
			// Lock colors are applied after null colors, so a locked null cell shows the lock
			// colors.
			if (isLocked)
			{
				if (!appearance.LockBackColor.IsEmpty)
				{
					backColor = appearance.LockBackColor;
				}
				if (!appearance.LockForeColor.IsEmpty)
				{
					foreColor = appearance.LockForeColor;
				}
			}
			bool usesConditionalForeColor = ConditionalFormattingUtils.IsUsedForeColorFromConditionalFormatting(appearance, ExtraRendererSettings, value, ref foreColor);
			if (usesConditionalForeColor)
			{
				useAppearanceForeColor = false;
			}
			if (backColor.A < 255)
			{
				backColor = System.Drawing.Color.FromArgb(backColor.A, Convert.ToInt32(backColor.R * backColor.A / 255 + 255 - backColor.A), Convert.ToInt32(backColor.G * backColor.A / 255 + 255 - backColor.A), Convert.ToInt32(backColor.B * backColor.A / 255 + 255 - backColor.A));
			}
			if (backColor != System.Drawing.Color.Empty && backColor.A > 0)
			{
				int transparentArgb = System.Drawing.Color.Transparent.ToArgb();
				int backArgb = backColor.ToArgb();
				// Pure white is not filled, which leaves the PDF page background showing.
				if (backArgb != transparentArgb && backColor.R + backColor.G + backColor.B != 255 * 3)
				{
					DrawingHelper.FillSolidRectangle(g, r, backColor);
				}
			}
			object displayValue = value;
			ConditionalFormattingUtils.TryMaskPasswordValue(ref displayValue, this);
			if (picture != null && picture.Image != null)
			{
				System.Drawing.Rectangle dest = System.Drawing.Rectangle.Truncate(r);
				int bitmapWidth;
				int bitmapHeight;
				if (picture.Style == RenderStyle.Normal)
				{
					dest.Width = Math.Min(picture.Image.Width, r.Width);
					dest.Height = Math.Min(picture.Image.Height, r.Height);
					if (ExtraRendererSettings != null)
					{
						bitmapWidth = r.Width;
						bitmapHeight = r.Height;
					}
					else
					{
						bitmapWidth = dest.Width;
						bitmapHeight = dest.Height;
					}
				}
				else
				{
					bitmapWidth = r.Width;
					dest.Width = bitmapWidth;
					bitmapHeight = r.Height;
					dest.Height = bitmapHeight;
				}
				using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(bitmapWidth, bitmapHeight))
				{
					bitmap.SetResolution(96f, 96f);
					using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
					{
						using (System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(backColor))
						{
							graphics.FillRectangle(brush, new System.Drawing.RectangleF(0f, 0f, bitmapWidth, bitmapHeight));
							picture.Paint(graphics, 0, 0, dest.Width, dest.Height, appearance.IsGrayscale);
							if (TryPaintPdfConditionalFormat(g, contentBounds, appearance, displayValue, isSelected, isLocked, zoomFactor, bitmap, ref textBounds))
							{
								text = null;
							}
							// The picture path has already run the decorator with the picture
							// bitmap as its background, so the code returns here to avoid running
							// it a second time below.
							return;
						}
					}
				}
			}
			if (TryPaintPdfConditionalFormat(g, contentBounds, appearance, displayValue, isSelected, isLocked, zoomFactor, null, ref textBounds))
			{
				text = null;
			}
		}

		/// <summary>
		/// The result has NoWrap set. Alignments other than the three listed keep the StringFormat
		/// defaults.
		/// </summary>
		internal System.Drawing.StringFormat CreateStringFormat(CellHorizontalAlignment horizontal, CellVerticalAlignment vertical)
		{
			System.Drawing.StringFormat stringFormat = new System.Drawing.StringFormat();
			stringFormat.FormatFlags = StringFormatFlags.NoWrap;
			switch (horizontal)
			{
			case CellHorizontalAlignment.Center:
				stringFormat.Alignment = StringAlignment.Center;
				break;
			case CellHorizontalAlignment.Left:
				stringFormat.Alignment = StringAlignment.Near;
				break;
			case CellHorizontalAlignment.Right:
				stringFormat.Alignment = StringAlignment.Far;
				break;
			}
			switch (vertical)
			{
			case CellVerticalAlignment.Center:
				stringFormat.LineAlignment = StringAlignment.Center;
				break;
			case CellVerticalAlignment.Top:
				stringFormat.LineAlignment = StringAlignment.Near;
				break;
			case CellVerticalAlignment.Bottom:
				stringFormat.LineAlignment = StringAlignment.Far;
				break;
			}
			return stringFormat;
		}

		internal void DrawCellText(PdfGraphics g, string text, System.Drawing.RectangleF bounds, Appearance appearance, bool isLocked, float zoomFactor, System.Drawing.Color foreColor, bool wordWrap, bool isNegative, bool negativeRed, EnumeratedType kind, bool shrinkToFit, char overflowChar = '\0', StringTrimming trimming = StringTrimming.None, TextOrientation orientation = default(TextOrientation), double rotationAngle = 0.0)
		{
			// Null or empty text draws nothing.
			if (text != null && text.Length > 0)
			{
				System.Drawing.Font font = ((!isLocked || appearance.LockFont == null) ? appearance.Font : appearance.LockFont);
				if (zoomFactor != 1f)
				{
					font = FontScaler.Scale(font, zoomFactor);
				}
				// Kind Text assumes this instance is a TextCellType for its hotkey prefix.
				System.Drawing.Text.HotkeyPrefix hotkeyPrefix = (kind == EnumeratedType.Text) ? (System.Drawing.Text.HotkeyPrefix)(this as TextCellType).HotkeyPrefix : System.Drawing.Text.HotkeyPrefix.None;
				System.Drawing.StringFormat stringFormat = CreateStringFormat(appearance.HorizontalAlignment, appearance.VerticalAlignment);
				if (wordWrap)
				{
					stringFormat.FormatFlags &= ~StringFormatFlags.NoWrap;
				}
				HorizontalAlignment horz = ConvertHorizontalAlignment(appearance.HorizontalAlignment);
				VerticalAlignment vert = ConvertVerticalAlignment(appearance.VerticalAlignment);
				// Number and integer text that is too wide for the bounds is replaced by 15 copies
				// of the overflow character.
				if (overflowChar != 0 && (kind == EnumeratedType.Number || kind == EnumeratedType.Integer))
				{
					FarPoint.Win.Text.DrawTextArgs drawTextArgs = new FarPoint.Win.Text.DrawTextArgs(DrawingHelper.MeasureGraphics, text, font, System.Drawing.Color.Empty, bounds)
					{
						HorizontalAlignment = horz,
						VerticalAlignment = vert,
						TextOrientation = orientation,
						WordWrap = wordWrap,
						Multiline = true,
						RotationAngle = rotationAngle,
						RightToLeft = appearance.RightToLeft
					};
					System.Drawing.SizeF textSize = FarPoint.Win.Text.TextHelper.Measure(drawTextArgs);
					if (textSize.Width > bounds.Width && overflowChar != 0 && (kind == EnumeratedType.Number || kind == EnumeratedType.Integer))
					{
						text = new string(overflowChar, 15);
					}
				}
				bool fitted = false;
				// Shrink-to-fit applies only without word wrap, overflow character or trimming. It
				// builds a new font at the fitted size.
				if (shrinkToFit && !wordWrap && overflowChar == '\0' && trimming == StringTrimming.None)
				{
					float fontSize;
					fitted = TextFitter.FitText(DrawingHelper.MeasureGraphics, font, text, bounds, out fontSize, horz, vert, orientation, rotationAngle, wordWrap, appearance.TextIndent, appearance.RightToLeft);
					if (fitted)
					{
						System.Drawing.Font fittedFont = new System.Drawing.Font(font.Name, fontSize, font.Style, font.Unit, font.GdiCharSet, font.GdiVerticalFont);
						// A zoomed font was created by the scaler and is owned here, so it is
						// disposed when the fitted font replaces it.
						if (zoomFactor != 1f)
						{
							font.Dispose();
						}
						font = fittedFont;
					}
				}
				DrawingHelper.DrawWrappedText(g, text, font, stringFormat, ((isNegative && negativeRed) ? System.Drawing.Color.Red : foreColor), bounds, hotkeyPrefix);
				// Disposes only fonts created in this method, never the appearance's own font.
				if (fitted || zoomFactor != 1f)
				{
					font.Dispose();
					font = null;
				}
			}
		}

		internal virtual VerticalAlignment ConvertVerticalAlignment(CellVerticalAlignment alignment)
		{
			return alignment switch
			{
				CellVerticalAlignment.Top => VerticalAlignment.Top, 
				CellVerticalAlignment.Center => VerticalAlignment.Center, 
				CellVerticalAlignment.Bottom => VerticalAlignment.Bottom, 
				CellVerticalAlignment.Justify => VerticalAlignment.Justify, 
				CellVerticalAlignment.Distributed => VerticalAlignment.Distributed, 
				_ => VerticalAlignment.Top, 
			};
		}

		internal virtual HorizontalAlignment ConvertHorizontalAlignment(CellHorizontalAlignment alignment)
		{
			return alignment switch
			{
				CellHorizontalAlignment.Left => HorizontalAlignment.Left, 
				CellHorizontalAlignment.Center => HorizontalAlignment.Center, 
				CellHorizontalAlignment.Right => HorizontalAlignment.Right, 
				CellHorizontalAlignment.Justify => HorizontalAlignment.Justify, 
				CellHorizontalAlignment.Distributed => HorizontalAlignment.Distributed, 
				_ => HorizontalAlignment.Left, 
			};
		}

		/// <summary>
		/// Paints the content of the cell by using the specified <see cref="ExtraRendererSettings.PrePaintTextDecorator">
		/// PrePaintTextDecorator</see> in the <see cref="ExtraRendererSettings">ExtraRendererSettings</see> class.
		/// </summary>
		/// <param name="g">A <see cref="System.Drawing.Graphics">Graphics</see> object.</param>
		/// <param name="r">The <see cref="System.Drawing.Rectangle">Rectangle</see> that specifies the bounds of the control to be drawn.</param>
		/// <param name="appearance">The <see cref="FarPoint.Win.Spread.Appearance">Appearance</see> object used by the method.</param>
		/// <param name="value">Data that corresponds to the specified element.</param>
		/// <param name="isSelected">true if the element is selected; otherwise, false. </param>
		/// <param name="isLocked">true if the element is locked; otherwise, false.</param>
		/// <param name="zoomFactor">A 32-bit floating-point number that indicates the factor by which the cell type must be zoomed.</param>
		/// <param name="rText">The area to paint.</param>
		/// <returns>true if painting is skipped; otherwise false.</returns>
		protected bool PaintEnhancedConditionalFormat(System.Drawing.Graphics g, System.Drawing.Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor, ref System.Drawing.RectangleF rText)
		{
			// Rounds the float text rectangle for the decorator and writes the narrowed result
			// back.
			System.Drawing.Rectangle rectangle = System.Drawing.Rectangle.Round(rText);
			bool skipped = TryPaintConditionalFormat(g, r, appearance, value, isSelected, isLocked, zoomFactor, ExtraRendererSettings, ref rectangle);
			rText = rectangle;
			return skipped;
		}

		/// <exclude />
		internal bool PaintConditionalFormatForCell(System.Drawing.Graphics g, System.Drawing.Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor, ref System.Drawing.Rectangle textBounds)
		{
			return TryPaintConditionalFormat(g, r, appearance, value, isSelected, isLocked, zoomFactor, ExtraRendererSettings, ref textBounds);
		}

		/// <exclude />
		internal bool TryPaintPdfConditionalFormat(PdfGraphics g, System.Drawing.Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor, System.Drawing.Bitmap background, ref System.Drawing.Rectangle textBounds)
		{
			return PaintPdfPrePaintDecorator(g, r, appearance, value, isSelected, isLocked, zoomFactor, background, ExtraRendererSettings, ref textBounds);
		}

		/// <summary>
		/// Determines if the cell type passed is valid for the cell.
		/// </summary>
		/// <param name="value">The value of the cell being queried.</param>
		/// <returns>true if the value passed is valid for this cell; otherwise, false.</returns>
		public virtual bool IsValid(object value)
		{
			return true;
		}

		/// <summary>
		/// Determines if the property is supported.
		/// </summary>
		/// <param name="propertyName">The property to check to see is supported.</param>
		/// <returns>true if supported; otherwise, false.</returns>
		public virtual bool IsPropertySupported(string propertyName)
		{
			return true;
		}

		/// <exclude />
		internal bool ShouldSerializeFarPointPicture(object value)
		{
			if (value == null)
			{
				return false;
			}
			if (value is Picture)
			{
				Picture picture = (Picture)value;
				// Serializes only a Picture that differs from its defaults in some property.
				return picture.Image != null || picture.Style != 0 || picture.TransparencyColor != System.Drawing.Color.Empty || picture.AlignHorz != 0 || picture.AlignVert != 0 || picture.TransparencyTolerance != 0;
			}
			return false;
		}

		/// <summary>
		/// Begins an editing session, using the specified parameters.
		/// </summary>
		/// <param name="e">The event data that started the editing session.</param>
		/// <param name="selectAll">When true, specifies that all the text in the editor is to be selected automatically.</param>
		/// <param name="autoClipboard">When true, indicates that editing is part of the clipboard painting process; otherwise, false.</param>
		public virtual void StartEditing(System.EventArgs e, bool selectAll, bool autoClipboard)
		{
		}

		/// <summary>
		/// When overridden in a derived class, displays a sub editor within the cell in which to make changes.
		/// </summary>
		public virtual void ShowSubEditor()
		{
		}

		/// <summary>
		/// Orders cell types by their flag bits, which record non-default settings.
		/// </summary>
		internal int CompareFlagsTo(BaseCellType other)
		{
			return flags.CompareTo(other.flags);
		}

		internal int propSetInt
		{
			get
			{
				return flags;
			}
		}

		/// <summary>
		/// Only bits below FlagCount can be set, so at this base count of 2 the vertical-align bit
		/// (bit 2) is ignored unless a derived type raises the count.
		/// </summary>
		internal virtual int FlagCount
		{
			get
			{
				return 2;
			}
		}

		private void SetFlag(int bit, bool value)
		{
			if (bit >= 0 && bit < FlagCount)
			{
				if (value)
				{
					flags |= 1 << bit;
				}
				else
				{
					flags &= ~(1 << bit);
				}
			}
		}

		/// <summary>
		/// Gets or sets a cell editor regardless of whether that cell editor is instantiated through CellEditingEvent method of the RalraNo class's or through the setting of EditorNotifyWithZoomFactor.
		/// For a custom cell, the editor must be derived from BaseCellType to gain support of SubEditor.
		/// </summary>
		/// <value>The sub editor.</value>
		[DefaultValue(null)]
		[FpDescription("BaseCellType.SubEditor")]
		[Browsable(false)]
		public virtual ISubEditor SubEditor
		{
			get
			{
				return subEditor;
			}
			set
			{
				subEditor = value;
				SetFlag(FlagKind.SubEditorFlag.bit, value != null);
			}
		}

		/// <summary>
		/// This method is is called when editing has been cancelled.
		/// </summary>
		/// <remarks>When overridden in a derived class, tells the editor that editing has been cancelled.</remarks>
		public virtual void CancelEditing()
		{
			FireEditingCanceled();
		}

		/// <summary>
		/// When overridden in a derived class, this method is is called when editing is stopping.
		/// </summary>
		/// <returns>true if editing was stopped; otherwise, false.</returns>
		public virtual bool StopEditing()
		{
			FireEditingStopped();
			return true;
		}

		/// <summary>
		/// Gets a value indicating whether the specified key(s) has specific meaning to the editor.
		/// </summary>
		/// <param name="e">A <see cref="KeyEventArgs" /> object.</param>
		/// <returns>true if the key has special meaning to the editor; otherwise false.</returns>
		public virtual bool IsReservedKey(KeyEventArgs e)
		{
			return false;
		}

		/// <summary>
		/// When overridden in a derived class, checks if the location passed is reserved for special processing.
		/// When true, a tag is passed that Spread sends back to the GetReservedCursor method to get the associated
		/// cursor.
		/// </summary>
		/// <param name="g">A <see cref="System.Drawing.Graphics" />></param>
		/// <param name="x">A <see cref="System.Int32"/> value indicating the position in the cell where the cursor is located.</param>
		/// <param name="y">A <see cref="System.Int32" /> value indicating the position in the cell where the cursor is located.</param>
		/// <param name="rc">A <see cref="System.Drawing.Rectangle" /> value indicating the location and size of the cell passed to the method.</param>
		/// <param name="appearance">A <see cref="Appearance" /> value that the method uses to get the font setting.</param>
		/// <param name="value">A <see cref="System.Object" /> value containing the cell's value.</param>
		/// <param name="zoomFactor">A float value indicating the zooming factor being applied across the spreadsheet.</param>
		/// <returns>A value indicating that the location should be treated with a special cursor. The value is null if the location
		/// is not reserved.</returns>
		public virtual object IsReservedLocation(System.Drawing.Graphics g, int x, int y, System.Drawing.Rectangle rc, Appearance appearance, object value, float zoomFactor)
		{
			return null;
		}

		/// <summary>
		/// Returns the cursor for the given tag. The Spread object uses a semicolon-separated list of tags.
		/// </summary>
		/// <param name="o">An object value indicating what the location represents and the cursor styling.</param>
		/// <returns>A value indicating what cursor would be returned based on the value that the location represents.</returns>
		public virtual Cursor GetReservedCursor(object o)
		{
			return null;
		}

		/// <summary>
		/// Occurs when editing is cancelled.
		/// </summary>
		public event EventHandler EditingCanceled;

		/// <summary>
		/// Fires the editing canceled event.
		/// </summary>
		protected virtual void FireEditingCanceled()
		{
			if (EditingCanceled != null)
			{
				EditingCanceled(this, System.EventArgs.Empty);
			}
		}

		/// <summary>
		/// Occurs when the value of the editor is changed.
		/// </summary>
		public event EventHandler EditorValueChanged;

		/// <summary>
		/// Fires the editor value changed event.
		/// </summary>
		/// <param name="e">The event of the editor value changing.</param>
		protected virtual void FireEditorValueChanged(System.EventArgs e)
		{
			if (EditorValueChanged != null)
			{
				EditorValueChanged(this, e);
			}
		}

		/// <summary>
		/// Occurs when editing has stopped.
		/// </summary>
		public event EventHandler EditingStopped;

		/// <summary>
		/// Fires the editing stopped event.
		/// </summary>
		protected virtual void FireEditingStopped()
		{
			if (EditingStopped != null)
			{
				// For edit-based cell types with a control in b, SpreadView handlers are called
				// only when that control has no parent or is parented to that view's owner, so
				// other views sharing the cell type are not notified. Handlers that are not views
				// are always called.
				if (this is EditBaseCellType && ((EditBaseCellType)this).b != null)
				{
					Delegate[] invocationList = EditingStopped.GetInvocationList();
					foreach (EventHandler handler in invocationList)
					{
						if (handler.Target is SpreadView)
						{
							if (((ElementControl)((EditBaseCellType)this).b).Parent == null || ((ElementControl)((EditBaseCellType)this).b).Parent.Equals((handler.Target as SpreadView).Owner))
							{
								handler(this, System.EventArgs.Empty);
							}
						}
						else
						{
							handler(this, System.EventArgs.Empty);
						}
					}
					return;
				}
				EditingStopped(this, System.EventArgs.Empty);
			}
		}

		/// <summary>
		/// Paints the content of the cell.
		/// </summary>
		/// <param name="g">A <see cref="FarPoint.PDF.PdfGraphics"/> object.</param>
		/// <param name="r">A <see cref="System.Drawing.Rectangle"/> structure that specifies the bounds of the cell to be drawn.</param>
		/// <param name="appearance">A <see cref="FarPoint.Win.Spread.Appearance"/> object used by the method.</param>
		/// <param name="value">Data that corresponds to the specified element.</param>
		/// <param name="isSelected">true if the element is selected; otherwise, false.</param>
		/// <param name="isLocked">true if the element is locked; otherwise, false.</param>
		/// <param name="zoomFactor">A 32-bit floating-point number that indicates the factor by which the cell type must be zoomed.</param>
		public virtual void PaintCell(PdfGraphics g, System.Drawing.RectangleF r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
		{
			// Truncates the float bounds to whole pixels.
			System.Drawing.Rectangle rectangle = new System.Drawing.Rectangle((int)r.X, (int)r.Y, (int)r.Width, (int)r.Height);
			// A cached image in the appearance is drawn as is. The first call renders the cell and
			// stores the result in CellImage.
			if (appearance.CellImage != null)
			{
				g.DrawImage(appearance.CellImage, rectangle);
				return;
			}
			System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap((int)r.Width, (int)r.Height);
			using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
			{
				graphics.FillRectangle(System.Drawing.Brushes.White, 0, 0, (int)r.Width, (int)r.Height);
				int fontSmoothingType = 1;
				try
				{
					fontSmoothingType = SystemInformation.FontSmoothingType;
				}
				catch
				{
				}
				// A font smoothing type of 2 turns on ClearType-style rendering. The default of 1
				// is kept if the system query throws.
				if (fontSmoothingType == 2)
				{
					graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
					graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
				}
				if (FarPoint.Win.Text.TextHelper.UseGDITextRendering)
				{
					graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
				}
				float dpiScale = graphics.DpiX / 96f;
				// Fonts are shrunk by the bitmap dpi so text keeps its 96-dpi size, and the
				// original fonts are restored after painting.
				System.Drawing.Font[] originalFonts = ((dpiScale != 1f) ? appearance.ScaleFontsBy(1f / dpiScale) : null);
				PaintCell(graphics, new System.Drawing.Rectangle(0, 0, (int)r.Width, (int)r.Height), appearance, value, isSelected, isLocked, zoomFactor);
				if (originalFonts != null)
				{
					appearance.SetFonts(originalFonts, true);
				}
				if (g != null)
				{
					g.DrawImage(bitmap, rectangle);
				}
				// The appearance keeps the bitmap, so it is not disposed here.
				appearance.CellImage = bitmap;
			}
		}

		/// <summary>
		/// Determines if the editor overflows the next cell.
		/// </summary>
		/// <returns>true if the editor overflows the cell; otherwise false.</returns>
		public virtual bool CanOverflow()
		{
			return false;
		}

		/// <summary>
		/// Determines if a cell can be overflown by a cell which allows overflow.
		/// </summary>
		/// <returns>true if the cell can be overflown; otherwise false.</returns>
		public virtual bool CanBeOverflown()
		{
			return false;
		}

		/// <summary>
		/// Returns a string that represents the current object. 
		/// </summary>
		/// <returns>A string representation of the cell type.</returns>
		public override string ToString()
		{
			return GetType().Name;
		}

		/// <summary>
		/// Creates a new BaseCellType object that is a copy of the existing object.
		/// </summary>
		/// <returns>An object that is a copy of this object.</returns>
		public virtual object Clone()
		{
			// Merge-copy shares the same instance instead of making a copy.
			if (CopyValueCallDetector.IsCalledFromMergeCopy())
			{
				return this;
			}
			return MemberwiseClone();
		}

		/// <summary>
		/// Returns the editor object for a specified editor. If the editor already exists, it returns that editor; otherwise, it returns a new editor object of the specified control type.
		/// </summary>
		/// <param name="irec">The <see cref="IReuseEditorControl"/> interface. Specifies the control to add to <paramref name="parent"/> if it does not already exist.</param>
		/// <param name="parent">The parent of the control to be reused.</param>
		/// <param name="appearance">The <see cref="FarPoint.Win.Spread.Appearance"/> to use when painting the control.</param>
		/// <param name="zoomFactor">A 32-bit floating-point number that indicates the factor by which the editor must be zoomed.</param>
		/// <returns>The editor control, or null if none could be created.</returns>
		public static Control GetReusableEditorControl(IReuseEditorControl irec, Control parent, Appearance appearance, float zoomFactor)
		{
			if (irec == null)
			{
				throw new ArgumentNullException("irec");
			}
			if (parent == null)
			{
				throw new ArgumentNullException("parent");
			}
			Control control = null;
			Control.ControlCollection controls = parent.Controls;
			if (parent is RalraNo)
			{
				RalraNo ralraNo = (RalraNo)parent;
				control = ralraNo.GetReusableEditor(irec);
				if (control != null)
				{
					if (control.IsDisposed)
					{
						ralraNo.UnregisterReusableEditor(irec);
					}
					else if (!(irec is IReuseEditorControl2) || ((IReuseEditorControl2)irec).IsReusable(control))
					{
						// Reused and new editors start at an empty size; the caller sizes them.
						control.Size = System.Drawing.Size.Empty;
						irec.InitializeEditorControl(control, appearance, zoomFactor);
					}
					else
					{
						control = null;
						ralraNo.UnregisterReusableEditor(irec);
					}
				}
			}
			if (control == null || control.IsDisposed)
			{
				if (irec is IEditor)
				{
					control = ((IEditor)irec).GetEditorControl(appearance, zoomFactor);
					if (control == null)
					{
						return null;
					}
					if (parent is RalraNo)
					{
						control.Size = System.Drawing.Size.Empty;
						((RalraNo)parent).RegisterReusableEditor(irec, control);
					}
					else
					{
						// A failure while adding the control to the parent is ignored and the
						// control is still returned.
						try
						{
							control.Size = System.Drawing.Size.Empty;
							controls.Add(control);
						}
						catch
						{
						}
					}
				}
			}
			if (control == null)
			{
				return null;
			}
			// The control's RightToLeft is always synchronized with the appearance.
			RightToLeft rightToLeft = appearance.RightToLeft ? RightToLeft.Yes : RightToLeft.No;
			if (control.RightToLeft != rightToLeft)
			{
				control.RightToLeft = rightToLeft;
			}
			return control;
		}

		/// <exclude />
		internal static System.Drawing.Rectangle ApplyCellPaddingCore(CellPadding padding, System.Drawing.Rectangle bounds, float zoomFactor, bool requirePositive)
		{
			if (padding.IsEmpty)
			{
				if (requirePositive && (bounds.Width < 1 || bounds.Height < 1))
				{
					return System.Drawing.Rectangle.Empty;
				}
				return new System.Drawing.Rectangle(bounds.X, bounds.Y, Math.Max(0, bounds.Width), Math.Max(0, bounds.Height));
			}
			int width = bounds.Width - (int)Math.Round((double)(padding.Horizontal * zoomFactor));
			int height = bounds.Height - (int)Math.Round((double)(padding.Vertical * zoomFactor));
			if (requirePositive && (width < 1 || height < 1))
			{
				return System.Drawing.Rectangle.Empty;
			}
			if (!requirePositive)
			{
				width = Math.Max(0, width);
				height = Math.Max(0, height);
			}
			return new System.Drawing.Rectangle(bounds.X + (int)Math.Round((double)(padding.Left * zoomFactor)), bounds.Y + (int)Math.Round((double)(padding.Top * zoomFactor)), width, height);
		}

		/// <exclude />
		internal static System.Drawing.Rectangle ApplyCellPadding(CellPadding padding, System.Drawing.Rectangle bounds, float zoomFactor)
		{
			return ApplyCellPaddingCore(padding, bounds, zoomFactor, true);
		}

		/// <exclude />
		internal static System.Drawing.Size AddCellPaddingToSize(System.Drawing.Size size, CellPadding padding, float zoomFactor)
		{
			// A nonpositive size returns Size.Empty, and padding is not added to it.
			if (size.Height <= 0 || size.Width <= 0)
			{
				return System.Drawing.Size.Empty;
			}
			if (padding.Horizontal > 0)
			{
				size.Width = ((zoomFactor != 1f) ? (size.Width + (int)Math.Round((double)((float)padding.Horizontal * zoomFactor))) : (size.Width + padding.Horizontal));
			}
			if (padding.Vertical > 0)
			{
				size.Height = ((zoomFactor != 1f) ? (size.Height + (int)Math.Round((double)((float)padding.Vertical * zoomFactor))) : (size.Height + padding.Vertical));
			}
			return size;
		}

		/// <summary>Enables or disables the arrows keys to move the active cell in the spreadsheet.</summary>
		/// <value>An <see cref="T:FarPoint.Win.Spread.CellType.FlagArrowKeys" /> value that details the current or new value.</value>
		FlagArrowKeys IAllowArrowKeysMoveActiveCell.AllowArrowKeysMoveActiveCell
		{
			get
			{
				return allowArrowKeys;
			}
			set
			{
				allowArrowKeys = value;
				// Only the flag is kept when the value differs from the default; the value itself
				// is always stored.
				SetFlag(FlagKind.ArrowKeysFlag.bit, value != DefaultArrowKeys);
			}
		}

		bool IAllowArrowKeysMoveActiveCell.CheckAllowMoveActiveCell(Keys key)
		{
			switch (key)
			{
			case Keys.Up:
				// Each direction leaves the editor only when its flag is set and the caret is at
				// the matching edge. The base caret checks return false, so the base type never
				// leaves.
				if ((allowArrowKeys & FlagArrowKeys.Up) == FlagArrowKeys.Up && IsCaretInTheFirstLine())
				{
					return true;
				}

				break;
			case Keys.Down:
				if ((allowArrowKeys & FlagArrowKeys.Down) == FlagArrowKeys.Down && IsCaretInTheLastLine())
				{
					return true;
				}

				break;
			case Keys.Left:
				if ((allowArrowKeys & FlagArrowKeys.Left) == FlagArrowKeys.Left && IsCaretInTheBeginning())
				{
					return true;
				}

				break;
			case Keys.Right:
				if ((allowArrowKeys & FlagArrowKeys.Right) == FlagArrowKeys.Right && IsCaretInTheEnd())
				{
					return true;
				}

				break;
			}
			return false;
		}

		/// <exclude />
		protected virtual bool IsCaretInTheBeginning()
		{
			return false;
		}

		/// <exclude />
		protected virtual bool IsCaretInTheEnd()
		{
			return false;
		}

		/// <exclude />
		protected virtual bool IsCaretInTheFirstLine()
		{
			return false;
		}

		/// <exclude />
		protected virtual bool IsCaretInTheLastLine()
		{
			return false;
		}

		/// <exclude />
		public virtual System.Drawing.Rectangle GetErrorIconBound(System.Drawing.Graphics g, Appearance appearance, System.Drawing.Rectangle cellRectangle, float zoomFactor)
		{
			System.Drawing.Rectangle rectangle = ApplyCellPadding(appearance.CellPadding, cellRectangle, zoomFactor);
			if (rectangle == System.Drawing.Rectangle.Empty)
			{
				rectangle = cellRectangle;
			}
			// Places a 12x11 icon (scaled by zoom) 16 pixels in from the right edge of the padded
			// area and centered vertically. It returns Empty when that position would fall left of
			// or above the cell.
			System.Drawing.RectangleF rectangleF = new System.Drawing.RectangleF(rectangle.X + rectangle.Width - 16f * zoomFactor, rectangle.Y + rectangle.Height / 2 - 5f * zoomFactor, ErrorIconWidth * zoomFactor, ErrorIconHeight * zoomFactor);
			if (rectangleF.X < (float)cellRectangle.X || rectangleF.Y < (float)cellRectangle.Y)
			{
				return System.Drawing.Rectangle.Empty;
			}
			return System.Drawing.Rectangle.Round(rectangleF);
		}

		/// <summary>
		/// Enables the vertical position of this header to be updated in conjunction with a horizontally linked header in cell editing mode.
		/// </summary>
		/// <value>A <see cref="System.Boolean" /> value indicating whether a cell can be positioned vertically in the editing window.</value>
		bool IEditorVerticaAlignSupport.AllowEditorVerticalAlign
		{
			get
			{
				return allowEditorVerticalAlign;
			}
			set
			{
				if (allowEditorVerticalAlign != value)
				{
					allowEditorVerticalAlign = value;
					SetFlag(FlagKind.VerticalAlignFlag.bit, value != DefaultEditorVerticalAlign);
				}
			}
		}
	}
}
