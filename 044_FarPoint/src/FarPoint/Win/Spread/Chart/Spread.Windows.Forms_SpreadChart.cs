/*
 * Implements a chart shape that lives on a sheet, keeps its data tied to cell ranges and plugs
 * into the workbook drawing layer through GcCharts.IGraphicAssociatedObject. When a
 * GcCharts.ChartObject is present, the layout and state properties read and write its parent
 * GraphicFrame; without one they fall back to the ChartShape base. One ChartDataSetting is pushed
 * into every series data source and series-bound label, and the Formula, DataFormula,
 * CategoryFormula and SeriesNameFormula properties rebuild the chart from comma-separated range
 * references through SpreadChartExtension. A formula set before the chart can reach a RalraNo is
 * held and applied by the SheetView setter once the chart is attached. Tooltips run through a
 * delayed handler, the chart designer dialog is driven by reflection, and state is saved both as
 * PSShape XML and through SerializationInfo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Design;
using FarPoint.Win.Chart;
using FarPoint.Win.Spread.Design;
using System.Xml;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Runtime.Serialization;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Xml.Serialization;
using System.Reflection;
using System.Reflection.Emit;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.IO.Packaging;
using FarPoint.Win.Spread.Model;
using System.Runtime.CompilerServices;
using FarPoint.Win.Spread.DrawingSpace;
using XmlConvert = System.Xml.XmlConvert;
using GcCharts = GrapeCity.Spreadsheet.Charts;
using GcDrawing = GrapeCity.Spreadsheet.Drawing;

namespace FarPoint.Win.Spread.Chart
{
	/// <summary>
	/// SpreadのIWindowlessObjectインタフェースを実装したSpreadChartシェイプの実装クラスです。
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(SpreadChartTypeConverter))]
	[DefaultEvent("Changed")]
	[DefaultProperty("Model")]
	[ToolboxItem(false)]
	[Designer(typeof(SpreadChartDesigner))]
	[DesignerSerializer(typeof(SpreadChartCodeDomSerializer), typeof(CodeDomSerializer))]
	[ToolboxBitmap(typeof(SpreadChart), "SpreadChart.ico")]
	public partial class SpreadChart : ChartShape, GcCharts.IGraphicAssociatedObject, ISerializeSupport, IDynamicName
	{
		#region Public Const Fields
		/// <summary>
		/// Spreadのシェイプ "DefaultSeriesGroupName" のデフォルト名を取得します。
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public const string DataFieldCategoryDefaultName = "DataFieldCategoryName";
		/// <summary>
		/// Spreadのシェイプ "DefaultSeriesGroupValue" のデフォルト名を取得します。
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public const string DataFieldSeriesDefaultName = "DataFieldSeriesName";
		/// <summary>
		/// Spreadのシェイプ "DefaultSeriesGroupValue" のデフォルト名を取得します。
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public const string DataFieldValueDefaultName = "DataFieldValue";
		#endregion
		/// <summary>
		/// Splits a Formula value into at most three parts, read right to left as data, series name
		/// and category.
		/// </summary>
		private static readonly char[] SeparatorComma = new char[] { ',' };
		private string _designName = null;

		/// <summary>
		/// Bit tested against ExportContext.Options; when set, CanExport reports true and Export
		/// appends the extension list that carries this chart's own XML.
		/// </summary>
		private const int ExportChartExtensionOption = 32;

		/// <summary>
		/// Template series. SetLastModifiedSeries stores a clone with its data source cleared when
		/// the series is cloneable; the LastModifiedSeries getter fills it lazily; its type drives
		/// range detection in the Formula setter and is written by Serialize.
		/// </summary>
		private Series lastModifiedSeries;
		internal bool ignoreDestroyInDesignMode;
		/// <summary>
		/// Created lazily by the DataSetting getter; whichever instance is held here has this
		/// chart's PropertyChanged and PropertyChanging handlers attached, and SetDataSetting moves
		/// them when it is replaced.
		/// </summary>
		private ChartDataSetting dataSetting;
		/// <summary>
		/// Design-time snapshot taken in dataSetting_PropertyChanging and handed to
		/// OnComponentChanged as the old value once the change has happened.
		/// </summary>
		private ChartDataSetting oldDataSetting;
		/// <summary>
		/// While true, SetModelDataSetting and SetSeriesDataSetting return at once, so data setting
		/// changes are not pushed into the series or labels.
		/// </summary>
		internal bool suspendRefresh;
		/// <summary>
		/// Created on demand by the TooltipManager property and disposed and set to null by
		/// DisableTooltip and Dispose, so code that reads the field directly must allow for null.
		/// </summary>
		private DelayedEventHandler tooltipManager;
		/// <summary>
		/// Set by HideTooltip and cleared when a tooltip is shown or the mouse re-enters the chart;
		/// HideTooltip does nothing while it is set.
		/// </summary>
		private bool tooltipDisabled;
		/// <summary>
		/// One TooltipForm reused across tooltip requests: it is closed and given new text rather
		/// than recreated, until DisableTooltip disposes it.
		/// </summary>
		private TooltipForm toolTip;
		/// <summary>
		/// While true, UpdateLayoutAll returns immediately; MoveToSheetViewInternal sets it around
		/// Charts.Add and then restores the earlier value.
		/// </summary>
		private bool ignoreUpdatingModelProperties;
		/// <summary>
		/// Makes this class's part of Dispose run only once, although base.Dispose is called on
		/// every call.
		/// </summary>
		private bool disposed;
		/// <summary>
		/// The menu returned by ContextMenuStrip; the OnOpeningContextMenuStrip path may show a
		/// different strip chosen by RalraNo.ShouldShowContextMenu.
		/// </summary>
		[NonSerialized]
		private ContextMenuStrip contextMenuStrip;
		/// <summary>
		/// Set to true by every assignment to ContextMenuStrip, including null or the same strip,
		/// and cleared only by ResetContextMenu.
		/// </summary>
		[NonSerialized]
		private bool hasContextMenu;
		/// <summary>
		/// Holds the formula while no RalraNo is reachable. The SheetView setter applies it once
		/// the chart is attached and then clears it, so setting Formula before attaching has an
		/// effect later.
		/// </summary>
		private string formulaAfterConstructor;
		/// <summary>
		/// After the designer dialog closes, the UndoManager.ActionComplete and ActionDone handlers
		/// are removed from this object and the field is set to null.
		/// </summary>
		[NonSerialized]
		private RallaTec designerChart;
		/// <summary>
		/// Holds the bridge delegate built in ShowChartDesigner so the same instance can be removed
		/// from the ChartModelLoaded event afterwards.
		/// </summary>
		private Delegate chartModelLoadedHandler;
		/// <summary>
		/// Guard that stops OnDesignerActionDone from re-entering while it binds the designer
		/// model's ranges.
		/// </summary>
		private bool synchronizingDesignerModel;
		internal bool lastSwitchStatus;
		/// <summary>
		/// Start at -2 and afterwards hold the row and column of the last tooltip shown; a later
		/// request with the same pair and the same text leaves the visible form alone instead of
		/// closing and reopening it.
		/// </summary>
		private int _objectToolTipRow = -2;
		private int _objectToolTipColumn = -2;
		/// <summary>
		/// Backing value for ShouldUseLastSwitchStatus, true until changed.
		/// </summary>
		internal bool useLastSwitchStatus = true;
		/// <summary>
		/// Backing value for AllowShowIndicator; true on construction, matching its DefaultValue
		/// attribute.
		/// </summary>
		private bool allowShowIndicator = true;

		internal override ShapeAnchor ChartAnchor
		{
			// When the chart object's frame sits on a worksheet drawing, the anchor is rebuilt on
			// each read from the drawing's anchor points, so changes to the returned ShapeAnchor
			// are not written back; otherwise the base anchor is returned.
			get
			{
				GcCharts.ChartObject chart = chartObject as GcCharts.ChartObject;
				if (chart != null && chart.Parent.WorksheetDrawing != null)
				{
					GcDrawing.DrawingObject frame = chart.Parent;
					GcDrawing.AnchorPoint from, to;
					frame.WorksheetDrawing.GetAnchorPoint(frame, out from, out to);
					ShapeAnchor anchor = new ShapeAnchor();
					anchor.FromRow = from.Row;
					// Offsets are fractional in the drawing layer and rounded half away from zero:
					// 2.5 becomes 3 and 2.4 becomes 2.
					anchor.FromRowOffset = (int)Math.Round(from.RowOffset, MidpointRounding.AwayFromZero);
					anchor.FromColumn = from.Column;
					anchor.FromColumnOffset = (int)Math.Round(from.ColumnOffset, MidpointRounding.AwayFromZero);
					anchor.ToRow = to.Row;
					anchor.ToRowOffset = (int)Math.Round(to.RowOffset, MidpointRounding.AwayFromZero);
					anchor.ToColumn = to.Column;
					anchor.ToColumnOffset = (int)Math.Round(to.ColumnOffset, MidpointRounding.AwayFromZero);
					return anchor;
				}
				return base.ChartAnchor;
			}
			set
			{
				// Writes only the base anchor, even when the getter is reading from the drawing
				// layer.
				base.ChartAnchor = value;
			}
		}

		#region IGraphicAssociatedObject
		void GcCharts.IGraphicAssociatedObject.UpdateName(string name)
		{
			// Sets base.Name directly, bypassing this class's Name setter, so the frame's name is
			// not written back while the drawing layer is already updating it.
			base.Name = name;
		}

		GcDrawing.GraphicObject GcCharts.IGraphicAssociatedObject.GraphicObject
		{
			// The getter exposes the stored chart object as a GraphicObject; the setter stores
			// null when the value is not an IChartObject, because of the as-cast.
			get { return (GcDrawing.GraphicObject)(object)chartObject; }
			set { chartObject = (object)value as GcCharts.IChartObject; }
		}

		void GcCharts.IGraphicAssociatedObject.PaintCore(GrapeCity.Spreadsheet.Workbook workbook, GrapeCity.Drawing.IDrawingContext context, GrapeCity.Drawing.Rectangle rect)
		{
			// Paints the chart into the drawing-layer rectangle. Screen painting draws straight
			// onto the Spread surface; printing either scales the GDI+ surface or, for other
			// contexts, renders a bitmap and draws it as a PNG image.
			SpreadDrawingContext drawingContext = context as SpreadDrawingContext;
			// The rectangle is rounded and then truncated to integer bounds for the GDI+ renderer.
			rect.Round();
			Rectangle bounds = new Rectangle((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height);
			float scaleFactor = (float)GrapeCity.Spreadsheet.Utils.DeviceScaleFactor(context);
			// The renderer scale is assigned only when the device scale factor has changed.
			if (scaleFactor != renderer.ScaleFactor)
			{
				renderer.ScaleFactor = scaleFactor;
			}
			// Grayscale rendering follows the context: a context that does not show color paints
			// the chart in gray.
			IsGrayscale = !context.ShowColor;

			if (!context.IsPrinting)
			{
				// Screen path: draws with the interactive flag set and a print scale of 0, then
				// returns.
				PaintChart(drawingContext.DrawingSurface, bounds, true, 0f);
				return;
			}

			// Zoom already includes the DPI factor, so it is used both to undo the surface scale
			// and to size the bitmap below.
			float zoom = (float)GrapeCity.Spreadsheet.Utils.ZoomScaleIncludeDpi(context);
			if (drawingContext != null)
			{
				Graphics graphics = drawingContext.DrawingSurface;
				GraphicsState state = null;
				// The surface is scaled up and the bounds divided by the same zoom, so the chart
				// lays out at its unzoomed size and is magnified by the transform; with zoom 2,
				// bounds (100, 50, 400, 300) become (50, 25, 200, 150).
				if (zoom > 0f && zoom != 1f)
				{
					state = graphics.Save();
					graphics.ScaleTransform(zoom, zoom);
					bounds = new Rectangle((int)(bounds.X / zoom), (int)(bounds.Y / zoom), (int)(bounds.Width / zoom), (int)(bounds.Height / zoom));
				}
				// A print scale equal to the renderer's base scale is passed as 0, the same value
				// the screen path uses.
				float printScale = renderer.GetPrintScale(drawingContext.renderState.HorizontalScale, drawingContext.renderState.VerticalScale, renderer.BaseScale);
				bool interactive = renderer.Interactive;
				// Interactive rendering is switched off for printing and put back afterwards.
				renderer.Interactive = false;
				PaintChart(graphics, bounds, false, printScale == renderer.BaseScale ? 0f : printScale);
				renderer.Interactive = interactive;
				if (state != null)
				{
					// Restores the transform saved before scaling so later drawing on the shared
					// Graphics is not zoomed.
					graphics.Restore(state);
				}
			}
			else
			{
				// Contexts that are not SpreadDrawingContext get an image: the chart is rendered
				// to a bitmap and drawn into rect as a PNG image brush.
				bool interactive = renderer.Interactive;
				renderer.Interactive = false;
				Rectangle imageBounds;
				// Below zoom 1 the bitmap is rendered larger so the chart keeps its full layout
				// and is shrunk into rect; at zoom 0.5 a 200 x 100 area is rendered as 400 x 200.
				if (zoom < 1f)
				{
					imageBounds = new Rectangle(0, 0, (int)(bounds.Width / zoom), (int)(bounds.Height / zoom));
				}
				else
				{
					imageBounds = new Rectangle(0, 0, bounds.Width, bounds.Height);
				}
				Bitmap image = renderer.RenderToBitmap(imageBounds, 1f);
				renderer.Interactive = interactive;

				Guid pngFormat = ImageFormat.Png.Guid;
				// Searches the installed decoders for one whose FormatID is PNG and uses it to
				// encode; if none matches, nothing is drawn and the bitmap is still disposed.
				foreach (ImageCodecInfo codec in ImageCodecInfo.GetImageDecoders())
				{
					if (codec.FormatID == pngFormat)
					{
						EncoderParameters parameters = new EncoderParameters(1);
						// Quality 100 is passed as the single encoder parameter.
						parameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, 100L);
						MemoryStream stream = new MemoryStream();
						image.Save(stream, codec, parameters);
						// The stream is rewound so the image brush reads the PNG from its start.
						stream.Position = 0L;
						context.DrawRectangle(new GrapeCity.Drawing.ImageBrush(stream, "image/png"), (GrapeCity.Drawing.Pen)null, rect);
						break;
					}
				}
				image.Dispose();
			}
		}

		bool GcCharts.IGraphicAssociatedObject.PaintBorder(GrapeCity.Spreadsheet.Workbook workbook, GrapeCity.Drawing.IDrawingContext context, GrapeCity.Drawing.Rectangle rect)
		{
			// Draws the chart outline. Returns false when there is no border to draw and true when
			// the border is handled here, including a transparent outline that draws nothing.
			RectangleF bounds = new RectangleF((float)rect.X, (float)rect.Y, (float)rect.Width, (float)rect.Height);
			// Thickness is scaled by zoom, rounded half away from zero and kept at 1 or more
			// unless the shape thickness is exactly 0; thickness 1.5 at zoom 1.25 gives 1.875,
			// drawn as 2, and 0.2 at zoom 1 rounds to 0 and is raised to 1.
			int thickness = shapeThickness == 0f ? 0 : Math.Max(1, (int)Math.Round(shapeThickness * GrapeCity.Spreadsheet.Utils.ZoomScaleIncludeDpi(context), MidpointRounding.AwayFromZero));
			if (thickness <= 0)
			{
				return false;
			}

			Color color = ShapeOutlineColor;
			if (color == Color.Transparent)
			{
				return true;
			}
			DashStyle dashStyle = ShapeOutlineStyle;
			SpreadDrawingContext drawingContext = context as SpreadDrawingContext;
			if (drawingContext != null)
			{
				Graphics graphics = drawingContext.DrawingSurface;
				// On the GDI+ surface the rectangle is narrowed by half a unit in width and height
				// before drawing; the other branch draws the rect as given.
				bounds.Width -= 0.5f;
				bounds.Height -= 0.5f;
				if (IsGrayscale)
				{
					// Grayscale printing converts the outline color too, matching the chart body
					// painted in PaintCore.
					color = ElementWindowless.ToGrayscale(color);
				}
				Pen pen = new Pen(color, thickness);
				// Custom dash styles are drawn solid, since only the DashStyle value is passed to
				// the pen.
				pen.DashStyle = dashStyle == DashStyle.Custom ? DashStyle.Solid : dashStyle;
				graphics.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width, bounds.Height);
				pen.Dispose();
			}
			else
			{
				GrapeCity.Drawing.Pen pen = new GrapeCity.Drawing.Pen(GrapeCity.Core.SchemeColor.CreateArgbColor(color.ToArgb()), thickness);
				// Maps GDI+ dash styles to the drawing layer: DashDotDot becomes LongDashDotDot,
				// and Solid and any unlisted style keep the pen's default.
				switch (dashStyle)
				{
					case DashStyle.Dash:
						pen.DashStyle = GrapeCity.Drawing.DashStyle.Dash;
						break;
					case DashStyle.Dot:
						pen.DashStyle = GrapeCity.Drawing.DashStyle.Dot;
						break;
					case DashStyle.DashDot:
						pen.DashStyle = GrapeCity.Drawing.DashStyle.DashDot;
						break;
					case DashStyle.DashDotDot:
						pen.DashStyle = GrapeCity.Drawing.DashStyle.LongDashDotDot;
						break;
				}
				context.DrawRectangle((GrapeCity.Drawing.Brush)null, pen, rect);
			}
			return true;
		}

		bool GcCharts.IGraphicAssociatedObject.CanExport(ExportContext context)
		{
			// Export is allowed for clipboard copies, when the extension option bit is set, or
			// when the workbook synchronizer holds a chart under this Name.
			return context.Clipboard
				|| ((int)context.Options & ExportChartExtensionOption) != 0
				|| FarPoint.Excel.WorkbookSynchronizer.GetChart(Name, context) != null;
		}

		void GcCharts.IGraphicAssociatedObject.Export(XmlWriter writer, PackagePart part, ExportContext context, ref int relationshipId)
		{
			// Clipboard export writes an empty DrawingML chart element followed by the extension
			// list that carries this chart's own serialized XML.
			if (context.Clipboard)
			{
				writer.WriteStartElement("c", "chart", "http://schemas.openxmlformats.org/drawingml/2006/chart");
				writer.WriteEndElement();
				// When the composite shape has children, the drawing relationship id is the one
				// just before the current counter: relationshipId 5 gives "rId4". With no children
				// the id is empty and WriteExtensionList leaves out the attribute.
				string drawingRelationshipId = ((GcDrawing.ICompositeShape)chartObject).Count > 0
					? "rId" + (relationshipId - 1).ToString(CultureInfo.InvariantCulture)
					: string.Empty;
				WriteExtensionList(writer, context, drawingRelationshipId);
				return;
			}

			FarPoint.Excel.BlipChart chart = FarPoint.Excel.WorkbookSynchronizer.GetChart(Name, context);
			// Without a synchronizer chart there are no elements, so no chart XML is copied.
			XmlElement[] elements = chart != null ? chart.GraphicalObject.graphicData.Any : new XmlElement[0];
			for (int i = 0; i < elements.Length; i++)
			{
				// Only the first element named "chart" is copied, as raw XML.
				if (elements[i].LocalName == "chart")
				{
					writer.WriteRaw(elements[i].OuterXml);
					break;
				}
			}
			// The extension list is added after the copied chart only when the option bit is set,
			// and without a drawing relationship id.
			if (((int)context.Options & ExportChartExtensionOption) != 0)
			{
				WriteExtensionList(writer, context, null);
			}
		}

		private void WriteExtensionList(XmlWriter writer, ExportContext context, string drawingRelationshipId)
		{
			// Produces extLst > ext with a fixed uri attribute and, optionally, the drawingRId
			// attribute, then nests the PSShape XML written by Serialize inside ext.
			writer.WriteStartElement("extLst");
			writer.WriteStartElement("ext");
			writer.WriteAttributeString("uri", "{6C91F504-AF57-461F-B734-65532B94CAE0}");
			if (!string.IsNullOrEmpty(drawingRelationshipId))
			{
				writer.WriteAttributeString("gc", "drawingRId", "http://schemas.vendor.example/office/spreadsheet/2018/main", drawingRelationshipId);
			}
			((ISerializeSupport)this).Serialize(writer as XmlTextWriter);
			writer.WriteEndElement();
			writer.WriteEndElement();
		}

		void GcCharts.IGraphicAssociatedObject.Import(XmlReader reader, PackagePart part, ImportContext context, GrapeCity.Spreadsheet.Worksheet worksheet)
		{
			// Reads this chart back from the children of the current element; an empty element
			// carries nothing.
			if (reader.IsEmptyElement)
			{
				return;
			}

			bool readNext = true;
			// ReadOuterXml already leaves the reader on the node after the element, so readNext is
			// cleared to test that node instead of skipping it with another Read.
			while (!readNext || reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					string outerXml = reader.ReadOuterXml();
					XmlDocument document = new XmlDocument();
					// Each child element is loaded into its own XmlDocument so Deserialize can
					// walk it with an XmlNodeReader starting at the document's first child.
					document.LoadXml(outerXml);
					readNext = false;
					using (XmlNodeReader nodeReader = new XmlNodeReader(document.FirstChild))
					{
						((ISerializeSupport)this).Deserialize(nodeReader);
					}
					continue;
				}
				if (reader.NodeType == XmlNodeType.EndElement)
				{
					// The container's end tag ends the import.
					return;
				}
				readNext = true;
			}
		}

		GcCharts.IGraphicAssociatedObject GcCharts.IGraphicAssociatedObject.Clone()
		{
			// Goes through this class's Clone, so the copy carries the data setting, template
			// series and indicator flag.
			return (SpreadChart)Clone();
		}

		/// <summary>
		/// Gets or sets whether the chart is visible.
		/// </summary>
		public override bool Visible
		{
			get
			{
				// With a chart object the visibility is the parent GraphicFrame's Visible value.
				GcCharts.ChartObject chart = chartObject as GcCharts.ChartObject;
				if (chart != null)
				{
					return ((GcDrawing.GraphicFrame)chart.Parent).Visible;
				}
				return base.Visible;
			}
			set
			{
				// The setter writes Visible on the chart object itself, while the getter reads the
				// frame's value.
				GcDrawing.IDrawingObject drawingObject = chartObject;
				if (drawingObject != null)
				{
					drawingObject.Visible = value;
					return;
				}
				base.Visible = value;
			}
		}

		/// <summary>
		/// Gets or sets how the chart can be resized.
		/// </summary>
		public override Sizing CanSize
		{
			get
			{
				// Sizing and GcDrawing.Sizing are converted by casting their underlying values, in
				// both directions.
				GcCharts.ChartObject chart = chartObject as GcCharts.ChartObject;
				if (chart != null)
				{
					return (Sizing)((GcDrawing.GraphicFrame)chart.Parent).CanSize;
				}
				return base.CanSize;
			}
			set
			{
				GcCharts.ChartObject chart = chartObject as GcCharts.ChartObject;
				if (chart != null)
				{
					((GcDrawing.GraphicFrame)chart.Parent).CanSize = (GcDrawing.Sizing)value;
					return;
				}
				base.CanSize = value;
			}
		}

		/// <summary>
		/// Gets or sets how the chart can be moved.
		/// </summary>
		public override Moving CanMove
		{
			get
			{
				// Moving and GcDrawing.Moving are converted by casting their underlying values, in
				// both directions.
				GcCharts.ChartObject chart = chartObject as GcCharts.ChartObject;
				if (chart != null)
				{
					return (Moving)((GcDrawing.GraphicFrame)chart.Parent).CanMove;
				}
				return base.CanMove;
			}
			set
			{
				GcCharts.ChartObject chart = chartObject as GcCharts.ChartObject;
				if (chart != null)
				{
					((GcDrawing.GraphicFrame)chart.Parent).CanMove = (GcDrawing.Moving)value;
					return;
				}
				base.CanMove = value;
			}
		}

		/// <summary>
		/// Gets or sets whether the chart is printed.
		/// </summary>
		public override bool CanPrint
		{
			get
			{
				// With a chart object, printing is controlled by the frame's PrintObject flag.
				GcCharts.ChartObject chart = chartObject as GcCharts.ChartObject;
				if (chart == null)
				{
					return base.CanPrint;
				}
				return ((GcDrawing.GraphicFrame)chart.Parent).PrintObject;
			}
			set
			{
				GcCharts.ChartObject chart = chartObject as GcCharts.ChartObject;
				if (chart != null)
				{
					((GcDrawing.GraphicFrame)chart.Parent).PrintObject = value;
					return;
				}
				base.CanPrint = value;
			}
		}

		/// <summary>
		/// Gets or sets the name of the chart.
		/// </summary>
		public override string Name
		{
			get
			{
				// With a chart object the name is the frame's name.
				GcCharts.ChartObject chart = chartObject as GcCharts.ChartObject;
				if (chart == null)
				{
					return base.Name;
				}
				return ((GcDrawing.GraphicFrame)chart.Parent).Name;
			}
			set
			{
				// Unlike the other setters, this one writes the base name as well as the frame's,
				// so both agree.
				GcCharts.ChartObject chart = chartObject as GcCharts.ChartObject;
				if (chart != null)
				{
					((GcDrawing.GraphicFrame)chart.Parent).Name = value;
				}
				base.Name = value;
			}
		}

		/// <summary>
		/// Gets or sets the bounds of the chart.
		/// </summary>
		public override Rectangle Rectangle
		{
			get
			{
				// Frame bounds are rounded and then truncated to integers.
				GcCharts.ChartObject chart = chartObject as GcCharts.ChartObject;
				if (chart != null)
				{
					GrapeCity.Drawing.Rectangle bounds = ((GcDrawing.GraphicFrame)chart.Parent).Bounds;
					bounds.Round();
					return new Rectangle((int)bounds.Left, (int)bounds.Top, (int)bounds.Width, (int)bounds.Height);
				}
				return base.Rectangle;
			}
			set
			{
				// With no attached worksheet drawing, UpdateAnchorBounds returns false and the
				// base rectangle is set instead.
				if (!UpdateAnchorBounds(value.Left, value.Top, value.Right, value.Bottom))
				{
					base.Rectangle = value;
				}
			}
		}

		private bool UpdateAnchorBounds(double left, double top, double right, double bottom)
		{
			// Returns true only when a chart object exists and its frame belongs to a worksheet
			// drawing; the drawing then recomputes the anchor points from the left, top, right and
			// bottom edges passed in.
			GcCharts.ChartObject chart = chartObject as GcCharts.ChartObject;
			if (chart != null)
			{
				GcDrawing.WorksheetDrawing drawing = ((GcDrawing.GraphicFrame)chart.Parent).WorksheetDrawing;
				if (drawing != null)
				{
					GrapeCity.Drawing.Rectangle bounds = new GrapeCity.Drawing.Rectangle(left, top, right, bottom);
					drawing.UpdateDrawingObjectAnchorPoints(chart.Parent, ref bounds);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Gets or sets whether the chart moves with the cells.
		/// </summary>
		public override bool DynamicMove
		{
			get
			{
				GcCharts.ChartObject chart = chartObject as GcCharts.ChartObject;
				if (chart != null)
				{
					// Any placement other than FreeFloating counts as moving with cells, so Move
					// and MoveAndSize both give true.
					return ((GcDrawing.GraphicFrame)chart.Parent).Placement != GcDrawing.Placement.FreeFloating;
				}
				return base.DynamicMove;
			}
			set
			{
				GcCharts.ChartObject chart = chartObject as GcCharts.ChartObject;
				if (chart != null)
				{
					((GcDrawing.GraphicFrame)chart.Parent).Placement = value ? GcDrawing.Placement.MoveAndSize : GcDrawing.Placement.FreeFloating;
					return;
				}
				base.DynamicMove = value;
			}
		}

		/// <summary>
		/// Gets or sets whether the chart is resized with the cells.
		/// </summary>
		public override bool DynamicSize
		{
			get
			{
				GcCharts.ChartObject chart = chartObject as GcCharts.ChartObject;
				if (chart != null)
				{
					// Only MoveAndSize counts as resizing with cells.
					return ((GcDrawing.GraphicFrame)chart.Parent).Placement == GcDrawing.Placement.MoveAndSize;
				}
				return base.DynamicSize;
			}
			set
			{
				GcCharts.ChartObject chart = chartObject as GcCharts.ChartObject;
				if (chart != null)
				{
					GcDrawing.GraphicFrame frame = (GcDrawing.GraphicFrame)chart.Parent;
					GcDrawing.Placement placement = frame.Placement;
					// Clearing drops MoveAndSize to Move and turns every other placement into
					// FreeFloating; setting leaves FreeFloating alone and turns any other
					// placement into MoveAndSize.
					if (!value)
					{
						frame.Placement = placement == GcDrawing.Placement.MoveAndSize ? GcDrawing.Placement.Move : GcDrawing.Placement.FreeFloating;
					}
					else if (placement != GcDrawing.Placement.FreeFloating)
					{
						frame.Placement = GcDrawing.Placement.MoveAndSize;
					}
				}
				else
				{
					base.DynamicSize = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the height of the chart.
		/// </summary>
		public override int Height
		{
			get
			{
				GcCharts.ChartObject chart = chartObject as GcCharts.ChartObject;
				if (chart == null)
				{
					return base.Height;
				}
				// Frame sizes are fractional and rounded half away from zero; 120.5 becomes 121.
				return (int)Math.Round(((GcDrawing.GraphicFrame)chart.Parent).Height, MidpointRounding.AwayFromZero);
			}
			set
			{
				GcCharts.ChartObject chart = chartObject as GcCharts.ChartObject;
				if (chart != null)
				{
					((GcDrawing.GraphicFrame)chart.Parent).Height = value;
					return;
				}
				base.Height = value;
			}
		}

		/// <summary>
		/// Gets or sets the width of the chart.
		/// </summary>
		public override int Width
		{
			get
			{
				GcCharts.ChartObject chart = chartObject as GcCharts.ChartObject;
				if (chart == null)
				{
					return base.Width;
				}
				return (int)Math.Round(((GcDrawing.GraphicFrame)chart.Parent).Width, MidpointRounding.AwayFromZero);
			}
			set
			{
				GcCharts.ChartObject chart = chartObject as GcCharts.ChartObject;
				if (chart != null)
				{
					((GcDrawing.GraphicFrame)chart.Parent).Width = value;
					return;
				}
				base.Width = value;
			}
		}

		/// <summary>
		/// Gets or sets the left position of the chart.
		/// </summary>
		public override int Left
		{
			get
			{
				GcCharts.ChartObject chart = chartObject as GcCharts.ChartObject;
				if (chart == null)
				{
					return base.Left;
				}
				return (int)Math.Round(((GcDrawing.GraphicFrame)chart.Parent).Left, MidpointRounding.AwayFromZero);
			}
			set
			{
				GcCharts.ChartObject chart = chartObject as GcCharts.ChartObject;
				if (chart != null)
				{
					((GcDrawing.GraphicFrame)chart.Parent).Left = value;
					return;
				}
				base.Left = value;
			}
		}

		/// <summary>
		/// Gets or sets the top position of the chart.
		/// </summary>
		public override int Top
		{
			get
			{
				GcCharts.ChartObject chart = chartObject as GcCharts.ChartObject;
				if (chart == null)
				{
					return base.Top;
				}
				return (int)Math.Round(((GcDrawing.GraphicFrame)chart.Parent).Top, MidpointRounding.AwayFromZero);
			}
			set
			{
				GcCharts.ChartObject chart = chartObject as GcCharts.ChartObject;
				if (chart != null)
				{
					((GcDrawing.GraphicFrame)chart.Parent).Top = value;
					return;
				}
				base.Top = value;
			}
		}

		/// <summary>
		/// Gets or sets the location of the chart.
		/// </summary>
		public override Point Location
		{
			get
			{
				// Location and Size are read from Rectangle, so they follow the same frame-or-base
				// rule.
				return Rectangle.Location;
			}
			set
			{
				GcCharts.ChartObject chart = chartObject as GcCharts.ChartObject;
				if (chart != null)
				{
					GcDrawing.GraphicFrame frame = (GcDrawing.GraphicFrame)chart.Parent;
					// Left and Top are assigned one after the other on the frame.
					frame.Left = value.X;
					frame.Top = value.Y;
					return;
				}
				base.Location = value;
			}
		}

		/// <summary>
		/// Gets or sets the size of the chart.
		/// </summary>
		public override Size Size
		{
			get
			{
				return Rectangle.Size;
			}
			set
			{
				GcCharts.ChartObject chart = chartObject as GcCharts.ChartObject;
				if (chart != null)
				{
					// Width and Height are assigned one after the other on the frame.
					GcDrawing.GraphicFrame frame = (GcDrawing.GraphicFrame)chart.Parent;
					frame.Width = value.Width;
					frame.Height = value.Height;
					return;
				}
				base.Size = value;
			}
		}

		/// <summary>
		/// Gets or sets whether the chart is locked.
		/// </summary>
		public override bool Locked
		{
			get
			{
				// With a chart object, the lock state is the frame's Locked value.
				GcCharts.ChartObject chart = chartObject as GcCharts.ChartObject;
				if (chart == null)
				{
					return base.Locked;
				}
				return ((GcDrawing.GraphicFrame)chart.Parent).Locked;
			}
			set
			{
				GcCharts.ChartObject chart = chartObject as GcCharts.ChartObject;
				if (chart != null)
				{
					((GcDrawing.GraphicFrame)chart.Parent).Locked = value;
					return;
				}
				base.Locked = value;
			}
		}

		/// <summary>
		/// Gets or sets whether the chart can be selected.
		/// </summary>
		public override bool Selectable
		{
			get
			{
				return base.Selectable;
			}
			set
			{
				// The base value is always stored; making the chart unselectable also drops an
				// existing frame selection, while making it selectable selects nothing.
				base.Selectable = value;
				if (!value)
				{
					GcCharts.ChartObject chart = chartObject as GcCharts.ChartObject;
					if (chart != null)
					{
						GcDrawing.GraphicFrame frame = (GcDrawing.GraphicFrame)chart.Parent;
						if (frame.Selected)
						{
							frame.Unselect();
						}
					}
				}
			}
		}

		/// <summary>
		/// Sets the bounds of the chart.
		/// </summary>
		public override void SetBounds(int x, int y, int width, int height)
		{
			// This overload passes inclusive right and bottom edges: x = 10 and width = 100 give
			// right = 109.
			if (!UpdateAnchorBounds(x, y, x + width - 1, y + height - 1))
			{
				base.SetBounds(x, y, width, height);
			}
		}

		/// <summary>
		/// Sets the bounds of the chart.
		/// </summary>
		public override void SetBounds(Rectangle rectInput)
		{
			if (!UpdateAnchorBounds(rectInput.Left, rectInput.Top, rectInput.Right, rectInput.Bottom))
			{
				base.SetBounds(rectInput);
			}
		}

		/// <summary>
		/// Sets the bounds of the chart.
		/// </summary>
		public override void SetBounds(RectangleF rectInput)
		{
			if (!UpdateAnchorBounds(rectInput.Left, rectInput.Top, rectInput.Right, rectInput.Bottom))
			{
				base.SetBounds(rectInput);
			}
		}

		void GcCharts.IGraphicAssociatedObject.SetBounds(GrapeCity.Drawing.Rectangle bounds)
		{
			// Bounds from the drawing layer are converted to floats for SetBoundsFloat.
			SetBoundsFloat((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height);
		}

		void GcCharts.IGraphicAssociatedObject.MoveTo(GrapeCity.Spreadsheet.IWorksheet worksheet)
		{
			// Moves the chart when the drawing layer relocates it: to another Spread sheet through
			// the adapter, or off its sheet when the target is not a SpreadWorksheetAdapter.
			SpreadWorksheetAdapter adapter = worksheet as SpreadWorksheetAdapter;
			if (adapter != null)
			{
				if (SheetView != null)
				{
					// An attached chart changes sheets without activating the target, then is
					// bound again; the chart object is refreshed only when the binding reports
					// true.
					MoveToSheetViewInternal(adapter.View, false);
					if (SheetViewCollection.BindSpreadChart(this, SheetView.RalraNo))
					{
						RefreshChartObject();
					}
				}
				else if (adapter.View != null)
				{
					// An unattached chart joins the adapter's sheet only when that sheet has a
					// RalraNo.
					RalraNo spread = adapter.View.RalraNo;
					if (spread != null)
					{
						adapter.View.Charts.AddInternal(this);
					}
				}
			}
			else if (SheetView != null)
			{
				// A target that is not a Spread worksheet removes the chart from its current
				// sheet.
				SheetView.Charts.RemoveInternal(this);
			}
		}

		string GcCharts.IGraphicAssociatedObject.GetExportUri(ExportContext context)
		{
			// The URI comes from the synchronizer's chart for this Name, or is empty when none is
			// found.
			FarPoint.Excel.BlipChart chart = FarPoint.Excel.WorkbookSynchronizer.GetChart(Name, context);
			if (chart != null)
			{
				return chart.GraphicalObject.graphicData.uri;
			}
			return string.Empty;
		}

		bool GcCharts.IGraphicAssociatedObject.Paste(GcCharts.IGraphicAssociatedObject source)
		{
			// The source must be a SpreadChart; the direct cast throws for any other type before
			// CanPasteChart runs.
			if (!CanPasteChart((SpreadChart)source, this))
			{
				return false;
			}
			SpreadChart sourceChart = source as SpreadChart;
			// The target takes the source's model and data setting through an undo action that
			// runs directly, not through an undo manager.
			SpreadChartUndoAction action = new SpreadChartUndoAction(this, sourceChart.Model, sourceChart.DataSetting, SpreadChartUndoAction.ActionType.PasteChartToChart);
			action.PerformAction(null);
			return true;
		}

		void GcCharts.IGraphicAssociatedObject.NotifyUI()
		{
			// Only a selected chart shows its data-range indicator, and only on the first
			// SpreadView of its sheet.
			if (!IsChartObjectSelected())
			{
				return;
			}
			SpreadView view = (SpreadView)SheetView.SpreadViews[0];
			view.ShowChartIndicator(this);
		}

		object GcCharts.IGraphicAssociatedObject.SaveState()
		{
			// The saved state is a model clone, so later edits to Model are not made on this
			// object.
			return Model.Clone();
		}

		void GcCharts.IGraphicAssociatedObject.Undo(object state)
		{
			// Undo installs a clone of the saved snapshot, so the snapshot itself never becomes
			// the live model and can be restored again.
			Model = (ChartModel)((ChartModel)state).Clone();
		}

		void GcCharts.IGraphicAssociatedObject.Delete()
		{
			// The drawing layer's delete request runs the same removal as Delete does for a chart
			// without a chart object.
			RemoveFromSheet();
		}

		private void RemoveFromSheet()
		{
			// The RalraNo is looked up before the chart leaves its sheet and used after removal to
			// deactivate the chart.
			RalraNo spread = GetRalraNo();
			if (SheetView != null)
			{
				DetachListeners();
				SheetView.Charts.RemoveInternal(this);
			}
			if (spread != null)
			{
				spread.DeactivateChart(spread.GetRootWorkbook(), this);
			}
		}

		/// <summary>
		/// Deletes the chart.
		/// </summary>
		public void Delete()
		{
			if (chartObject != null)
			{
				// With a chart object, deletion goes through the drawing layer's Delete; otherwise
				// the chart is removed from its sheet directly.
				chartObject.Delete();
				return;
			}
			RemoveFromSheet();
		}

		/// <summary>
		/// Deselects the chart or only its inner element.
		/// </summary>
		/// <param name="onlyInnerElement">true to deselect only the selected inner element</param>
		public void Deselect(bool onlyInnerElement)
		{
			// Does nothing when no RalraNo is reachable; with onlyInnerElement only the inner
			// selection is cleared and the chart stays active.
			RalraNo spread = GetRalraNo();
			if (spread != null)
			{
				if (onlyInnerElement)
				{
					SelectedObject = null;
					return;
				}
				spread.DeactivateChart(spread.GetRootWorkbook(), this);
			}
		}

		void GcCharts.IGraphicAssociatedObject.InflatePaintingRectangle(ref GrapeCity.Drawing.Rectangle rect)
		{
			// Grows the paint rectangle by half the outline thickness on each side, with at least
			// 1 when a thickness is set: thickness 3 adds 1.5, thickness 0.4 adds 0.5. Zoom is not
			// applied here, unlike PaintBorder.
			float thickness = shapeThickness == 0f ? 0f : Math.Max(1f, shapeThickness);
			if (thickness > 0f)
			{
				rect.Inflate(thickness / 2f, thickness / 2f);
			}
		}
		#endregion

		/// <summary>
		/// デザイン時の名前を取得または設定します。
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public string DesignName
		{
			get { return _designName; }
			set { _designName = value; }
		}

		#region Chart Sync fields
		/// <summary>
		/// One lock object shared by every SpreadChart instance.
		/// </summary>
		internal static readonly object syncRoot = new object();

		/// <summary>
		/// 同期に使用するオブジェクトを取得します。
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static object SyncRoot
		{
			get { return syncRoot; }
		}
		#endregion

		/// <summary>
		/// SpreadChartの最後に更新されたSeriesを取得または設定します。
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public Series LastModifiedSeries
		{
			get
			{
				// Filled lazily: the first series found in the model becomes the template through
				// SetLastModifiedSeries; with no series a new BarSeries is used. Once set, later
				// model changes do not replace it.
				if (lastModifiedSeries == null)
				{
					SpreadChartExtension ext = SpreadChartExtension.Instance;
					foreach (FarPoint.Win.Chart.Series series in ext.GetAllSeries(Model))
					{
						SetLastModifiedSeries(series);
						break;
					}
					if (lastModifiedSeries == null)
					{
						lastModifiedSeries = SpreadChartExtension.Instance.CreateSeries(typeof(FarPoint.Win.Chart.BarSeries));
					}
				}
				return lastModifiedSeries;
			}
		}

		/// <summary>
		/// SpreadChartの最後に更新されたSeriesの型を設定します。
		/// </summary>
		/// <param name="series">設定するSeriesの型。</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public void SetLastModifiedSeries(Series series)
		{
			// Cloneable series are copied and their data source cleared, so the template stays
			// detached from any cells; other series are stored as the same instance. Null is
			// stored as null and the getter fills it again later.
			if (series is ICloneable)
			{
				lastModifiedSeries = (Series)((ICloneable)series).Clone();

				SpreadChartExtension.Instance.ClearDataSource(lastModifiedSeries);
			}
			else
			{
				lastModifiedSeries = series;
			}
		}

		/// <summary>
		/// モデルの更新を無視する仕様をサポートします。
		/// VB Designerのために使われ、通常使用を禁止。
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IgnoreDestroyInDesignMode
		{
			set { ignoreDestroyInDesignMode = value; }
			get { return ignoreDestroyInDesignMode; }
		}

		/// <summary>
		/// SpreadChartに紐づくSheetViewの名前を取得します。
		/// VB Designerのために使われ、通常使用を禁止。
		/// ChartとSpreadがManualのバインド方式により生じるSpreadChartの一時的に無効の部分の処理失敗を防止する。
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public string SheetName { get; set; }
		
		private bool ShouldSerializeVisible()
		{
			// Visible is serialized when it is true or when canChangeVisibleProperty is false.
			return Visible || !canChangeVisibleProperty;
		}
		
		private bool ShouldSerializeDynamicSize()
		{
			// DynamicSize is serialized only when it is false and there is no anchor.
			return !dynamicSize && ChartAnchor == null;
		}
		
		private bool ShouldSerializeSheetName()
		{
			return !string.IsNullOrEmpty(SheetName);
		}

		#region data setting
		/// <summary>
		/// 表示を設定するDataSettingを取得または設定します。
		/// </summary>
		[Category("Data")]
		[FpDescription("SpreadChart.DataSetting")]
		public ChartDataSetting DataSetting
		{
			get
			{
				// The first read creates a default setting and attaches the change handlers.
				if (dataSetting == null)
				{
					dataSetting = new ChartDataSetting();
					dataSetting.PropertyChanged += new PropertyChangedEventHandler(dataSetting_PropertyChanged);
					dataSetting.PropertyChanging += new FarPoint.Win.Spread.Model.PropertyChangingEventHandler(dataSetting_PropertyChanging);
				}
				return dataSetting;
			}
			set 
			{
				SetDataSetting(value);
			}
		}
		
		internal void SetDataSetting(ChartDataSetting setting, bool isNotify = true)
		{
			// Null becomes a fresh default setting, and passing the instance already held does
			// nothing.
			if (setting == null)
			{
				setting = new ChartDataSetting();
			}
			if (dataSetting != setting)
			{
				// Handlers move from the old setting to the new one, so edits to the old instance
				// no longer refresh this chart.
				if (dataSetting != null)
				{
					dataSetting.PropertyChanged -= dataSetting_PropertyChanged;
					dataSetting.PropertyChanging -= dataSetting_PropertyChanging;
				}
				dataSetting = setting;
				dataSetting.PropertyChanged += dataSetting_PropertyChanged;
				dataSetting.PropertyChanging += dataSetting_PropertyChanging;
				// updatingData is raised while the setting is pushed so chart action and data
				// setting handlers skip their refresh work; the earlier value, not false, is
				// restored so nested updates keep it raised.
				bool oldUpdatingData = updatingData;
				updatingData = true;
				SetModelDataSetting(false, isNotify);
				updatingData = oldUpdatingData;

				// With isNotify false, as Clone uses, layout, invalidation and the DataSetting
				// change event are skipped.
				if (isNotify)
				{
					// Every caller in this class passes -1 for each bound and false for the
					// visible-range flag.
					UpdateLayoutAll(-1, -1, -1, -1, false);
					InvalidateChartShape();
					OnPropertyChanged(this, new PropertyChangedEventArgs("DataSetting"));
				}
			}
		}
		#endregion

		/// <summary>
		/// SpreadChartのモデルを取得または設定します。
		/// </summary>
		[FpDescription("SpreadChart.Model")]
		public override ChartModel Model
		{
			get { return base.Model; }
			set
			{
				// After the base swaps the model, the current data setting is pushed into its
				// series and labels with updatingData raised, then the shape is invalidated and
				// the change raised.
				base.Model = value;

				bool oldUpdatingData = updatingData;
				updatingData = true;
				SetModelDataSetting(false, true);
				updatingData = oldUpdatingData;

				InvalidateChartShape();

				OnPropertyChanged(this, new PropertyChangedEventArgs("Model"));
			}
		}

		/// <summary>
		/// DataSettingをシリアルライズするかの判断をします。
		/// </summary>
		/// <returns>ShowHiddenData、NotANumberAsZero、EmptyValueStyleは一つでもデフォルトと違えばtrue。すべてはデフォルトならfalse</returns>
		private bool ShouldSerializeDataSetting()
		{
			// Serialized when any of the three values differs from its default:
			// EmptyValueStyle.Zero, ShowHiddenData false, NotANumberAsZero false.
			if (dataSetting != null && (dataSetting.EmptyValueStyle != EmptyValueStyle.Zero 
				|| dataSetting.ShowHiddenData || dataSetting.NotANumberAsZero))
			{ 
				return true;
			}

			return false;
		}

		/// <summary>
		/// dareSettingのリセット
		/// </summary>
		private void ResetDataSetting()
		{
			DataSetting = new ChartDataSetting();
		}

		void dataSetting_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// setModelOnly is true here, so series caches and label caches are cleared even when
			// their stored values already match.
			SetModelDataSetting(true, true);

			// Showing or hiding hidden data changes which cells are charted, so the layout is
			// rebuilt as well.
			if (e.PropertyName == "ShowHiddenData")
			{
				UpdateLayoutAll(-1, -1, -1, -1, false);
			}

			// The chart object is refreshed only outside a batch started by SetDataSetting, Model
			// or Dispose.
			if (!updatingData)
			{
				RefreshChartObject();
			}

			// In design mode the designer is told about the change, with the snapshot from
			// PropertyChanging as the old value.
			if (this.DesignMode)
			{
				IComponentChangeService service = (IComponentChangeService)Site.GetService(typeof(IComponentChangeService));
				if (service != null)
				{
					service.OnComponentChanged(this, TypeDescriptor.GetProperties(typeof(SpreadChart))["DataSetting"], oldDataSetting, dataSetting);
				}
			}
		}

		void dataSetting_PropertyChanging(object sender, FarPoint.Win.Spread.Model.PropertyChangingEventArgs e)
		{
			if (this.DesignMode)
			{
				// The snapshot copies the three values into a new ChartDataSetting, since the live
				// instance is about to change.
				oldDataSetting = (dataSetting == null) ? null : new ChartDataSetting(dataSetting.EmptyValueStyle, dataSetting.ShowHiddenData, dataSetting.NotANumberAsZero);
				IComponentChangeService service = (IComponentChangeService)Site.GetService(typeof(IComponentChangeService));
				if (service != null)
				{
					service.OnComponentChanging(this, TypeDescriptor.GetProperties(typeof(SpreadChart))["DataSetting"]);
				}
			}
		}

		/// <summary>
		/// SpreadChart内で選択または移動が行われている際、DELキー押下で、InterBoundsに直接、通知され起動するようになっている。
		/// InterBoundsの移動または選択があれば、削除動作を起動しない。
		/// 選択状態が移動または選択のケースは、通知はせず、親にそのまま通知する。
		/// </summary>
		/// <param name="keyData"></param>
		/// <returns></returns>
		protected internal override bool ProcessDialogKey(Keys keyData)
		{
			// Delete with no inner element selected deletes the whole chart with undo support and
			// consumes the key; with an inner element selected the key goes to the base.
			if (keyData == Keys.Delete)
			{
				// 削除コマンド起動条件
				if (keyData == Keys.Delete && SelectedObject == null)
				{
					DeleteWithUndo();
					return true;
				}
			}
			else if (this.isMoving || this.isMovingStarted || this.isResizing || isResizingStarted || ChartCaptured)
			{
				// While the chart is moving, resizing or captured, arrow keys are consumed, with
				// or without modifier keys, so they do not scroll the sheet.
				if ((keyData & Keys.Up) == Keys.Up || (keyData & Keys.Down) == Keys.Down
					|| (keyData & Keys.Left) == Keys.Left || (keyData & Keys.Right) == Keys.Right)
				{
					// [右移動をはじめ，カーソル移動で，スクロール処理を起動させない]
					// シェイプ オーバーライド　ProcessDialogKey、シェイプはスクロール処理を起動しないようにする。
					// SpreadChart内で選択または移動が行われている際、カーソル移動キーで、InterBoundsに直接、通知され起動するようになっている。
					// 移動の場合、InterBoundsの移動に制限され、Spreadのシェイプの移動には至らないが、選択の場合、InterBoundsの選択であっても
					// 相対的に移動するため、起動時、スクロール処理起動させない。
					return true;
				}
			}

			return base.ProcessDialogKey(keyData);
		}

		internal void DeleteWithUndo()
		{
			// SpreadChart内で移動または選択がされているときは、勝手な行動を避けるため、処理を起動しない。
			// 各メゾットでは、ガードされているが、入口レベルで合致性を取っている。
			// 移動または、選択状態にて削除動作を行わない。
			if (this.isMoving || this.isMovingStarted || this.isResizing || this.isResizingStarted)
			{
				return;
			}

			RalraNo spread = (RalraNo)this.Parent;
			SpreadChartDeleteUndoAction cda = new SpreadChartDeleteUndoAction((SpreadChart)spread.ActiveWindowlessObject);
			SpreadView view = spread.ActiveView;
			// With undo enabled the delete is recorded on the view's undo manager; otherwise the
			// chart is hidden and removed at once.
			if (view.UndoEnabled)
			{ 
				view.UndoManager.PerformUndoAction(cda);
			}
			else 
			{ 
				cda.HideAndRemoveChart();
			}
		}

		private void SetModelDataSetting(bool setModelOnly, bool isNotify = true)
		{
			// Walks every plot area: composite series are expanded into their inner series and
			// each gets the chart's setting; then label areas whose text comes from a
			// SeriesDataField get it too.
			if (suspendRefresh || Model == null) return;

			foreach (PlotArea area in Model.PlotAreas)
			{
				foreach (Series series in area.Series)
				{
					if (series is ICompositeSeries)
					{
						foreach (Series s in ((ICompositeSeries)series).Series)
						{
							SetSeriesDataSetting(s, setModelOnly, isNotify);
						}
					}
					else
					{
						SetSeriesDataSetting(series, setModelOnly, isNotify);
					}
				}
			}

			foreach (LabelArea label in Model.LabelAreas)
			{
				if (label.TextDataSource is SeriesDataField)
				{
					SeriesDataField field = (SeriesDataField)label.TextDataSource;

					// A label field whose three values already equal the chart's keeps its cached
					// values unless setModelOnly forces a clear; if the chart shows hidden data
					// and the field does not, the cache is cleared.
					bool skipUpdate = DataSetting.EmptyValueStyle == field.DataSetting.EmptyValueStyle
						&& DataSetting.ShowHiddenData == field.DataSetting.ShowHiddenData
						&& DataSetting.NotANumberAsZero == field.DataSetting.NotANumberAsZero;

					// The field always ends up holding the chart's own setting instance, even when
					// the cache is kept.
					field.DataSetting = DataSetting;

					if (!skipUpdate || setModelOnly)
					{
						field.ClearValueCache();
					}

					// Listeners are notified only when isNotify is set, even if the cache was
					// cleared.
					if (isNotify)
					{
						field.FireDataChanged(DataFieldChangedEventArgs.Empty);
					}
				}
			}
		}

		private void SetSeriesDataSetting(Series series, bool setModelOnly, bool isNotify = true)
		{
			if (suspendRefresh) return;

			// A data source is made for each call; series that yield none are not tied to cells
			// and are left alone.
			SeriesDataSource data = SpreadChartExtension.Instance.CreateSeriesDataSource(series, this);
			if (data != null)
			{
				// The cache is kept only when both settings exist and all three values match; a
				// missing setting on either side forces an update.
				bool skipUpdate = dataSetting != null
					&& data.DataSetting != null
					&& dataSetting.EmptyValueStyle == data.DataSetting.EmptyValueStyle
					&& dataSetting.ShowHiddenData == data.DataSetting.ShowHiddenData
					&& dataSetting.NotANumberAsZero == data.DataSetting.NotANumberAsZero;

				data.SetDataSettingInternal(DataSetting, !skipUpdate || setModelOnly);

				// Showing hidden data makes hidden series visible again; turning it off later does
				// not hide them.
				if (dataSetting != null && dataSetting.ShowHiddenData && !series.Visible)
				{
					series.Visible = true;
				}

				if (isNotify)
				{
					data.FireDataChanged();
				}
			}
		}

		#region change chart type

		/// <summary>
		/// Gets a value that indicate if a new chart type is able to be generated on the chart.
		/// </summary>
		[Browsable(false)]
		public bool CanChangeChartType
		{
			get
			{
				// Chart type changes are allowed only when every series is fed from a series data
				// source.
				return !SpreadChartExtension.Instance.ContainsNonSeriesDataSource(this);
			}
		}

		/// <summary>
		/// Change chart type on runtime.
		/// the function can generate same chart within a chart.
		/// etc: XYChart => XYChart(same returned chart view type) and BarChart => BarChart (same returned chart view type)
		/// </summary>
		/// <param name="targetModel">generated chart model</param>
		public void ChangeChartType(ChartModel targetModel)
		{
			ChangeChartTypeInternal(targetModel, true);
		}

		internal void ChangeChartTypeInternal(ChartModel targetModel, bool isNotify)
		{
			SpreadChartExtension.Instance.ChangeChartType(this, targetModel, isNotify);
		}

		/// <summary>
		/// Gets a value that indicate if a new series is able to be generated on the chart with the source series.
		/// </summary>
		/// <param name="sourceSeries">source series</param>
		/// <returns>True if the new series is able to be generated on the chart; otherwise, false.</returns>
		public bool CanChangeSeriesType(Series sourceSeries)
		{
			if (SpreadChartExtension.Instance.ContainsNonSeriesDataSource(sourceSeries))
			{
				// The series must be fed from cells and belong to this chart.
				return false;
			}

			return SpreadChartExtension.Instance.ContainsSeries(this, sourceSeries);
		}

		/// <summary>
		/// Change series type on runtime.
		/// the function support the series within a chart. (cluster and stacked bar etc)
		/// </summary>
		/// <param name="sourceSeries">removed series</param>
		/// <param name="targetSeries">generated series</param>
		public void ChangeSeriesType(Series sourceSeries, Series targetSeries)
		{
			ChangeSeriesTypeInternal(sourceSeries, targetSeries, true);
		}

		internal void ChangeSeriesTypeInternal(Series sourceSeries, Series targetSeries, bool isNotify)
		{
			SpreadChartExtension.Instance.ChangeSeriesType(this, sourceSeries, targetSeries, isNotify);
		}
		#endregion

		#region tooltip
		protected override void OnMouseDown(MouseEventArgs e)
		{
			// Mouse presses on a chart that is not on a sheet are ignored, including the base
			// handling.
			if (SheetView == null) return;

			// Tooltips are torn down while the button is down and turned back on at mouse up.
			DisableTooltip();

			base.OnMouseDown(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			EnableTooltip();

			base.OnMouseUp(e);
		}


		private DelayedEventHandler TooltipManager
		{ 
			get 
			{
				if (tooltipManager == null)
				{
					// Created on demand with a delay of 100, calling m_handleTooltipShowing when a
					// pending request fires.
					tooltipManager = new DelayedEventHandler(new ValidationEventHandler(m_handleTooltipShowing), 100, true);
				}
				return tooltipManager;
			}
		}

		private void m_handleTooltipShowing(object sender, TooltipRequest args)
		{
		    // A request with no text closes the form; if tooltips were hidden meanwhile, the form
		    // and manager are disposed too.
		    bool cannotShowTooltip = String.IsNullOrEmpty(args.ToolTip);
		    if (cannotShowTooltip)
		    {
		        if (toolTip != null)
		        {
		            toolTip.Close();

		            if (tooltipDisabled)
		            {
		                DisableTooltip();
		            }
		        }
		        return;
		    }
		    
		    RalraNo spread = (RalraNo)Parent;
            SpreadView view = spread.ActiveView;

            int row = args.Row, column = args.Column;
		    if (toolTip == null)
		    {
                toolTip = new TooltipForm(true);
		    }
		    else
		    {
                // avoid flashing if moving the cursor between cells on the same worksheet
                // and already the same tooltip being displayed
                if (row == _objectToolTipRow && column == _objectToolTipColumn
                    && toolTip.Text.Equals(args.ToolTip))
                {
                    return;
                }

                toolTip.Close();
            }
            _objectToolTipColumn = column;
            _objectToolTipRow = row;
            toolTip.Text = args.ToolTip;

            Point p = args.InitialLocation;
            // The request's row and column are passed to AdjustViewportRowColumn before the point
            // is mapped.
            ChartShape.AdjustViewportRowColumn(this.SheetView.DrawingContainer, ((RalraNo)this.Parent).ActiveView, row, column);
		    
		    if (this.chartObject != null)
		    {
                // With a chart object the point is adjusted for that row and column; otherwise it
                // is made relative to the viewport origin.
                AdjustToolTipPoint(ref p, row, column);
            }
		    else
		    {
                Point pos = this.SheetView.DrawingContainer.AdjustPointForViewport(Point.Empty);
                if (!pos.IsEmpty)
                {
                    // For right-to-left parents the offset is mirrored: with origin (200, 30) and
                    // point (250, 80), left-to-right gives (50, 50) and right-to-left gives (-50,
                    // 50).
                    if (Parent.RightToLeft == RightToLeft.Yes)
                    {
                        p.X = pos.X - p.X;
                    }
                    else
                    {
                        p.X = p.X - pos.X;
                    }
                    p.Y = p.Y - pos.Y;
                }
            }

            // The point is turned into screen coordinates through the drawing container's parent
            // and moved down 19 units so the tooltip sits below the cursor.
            p = this.SheetView.DrawingContainer.Parent.PointToScreen(p);
		    p.Offset(0, 19);

		    tooltipDisabled = false;

            toolTip.Show(p);
		}

		internal void HideTooltip()
		{
            // Sends an empty request through the manager so the showing handler closes the form,
            // then marks tooltips hidden; calls while already hidden do nothing.
            if (!tooltipDisabled)
            {
                if (tooltipManager != null)
                {
                    TooltipRequest empty = new TooltipRequest(Point.Empty, null, -1, -1);
                    tooltipManager.HandleEvent(this, empty);
                }
                tooltipDisabled = true;
            }
		}

		protected override void ProcessMouseMove(MouseEventArgs e, bool containsMouse, ref object selectedObject)
		{
			// Mouse moves are hit-tested against the zoomed rectangle.
			UpdateTooltipForMouse(e, containsMouse, ref selectedObject, ZoomedRectangle);
		}

		internal override void UpdateTooltipForMouse(MouseEventArgs e, bool containsMouse, ref object selectedObject, RectangleF viewRectangle)
		{
			// Leaving the chart while a request is pending hides the tooltip; entering again after
			// a hide turns tooltips back on.
			if (!containsMouse && tooltipManager != null && tooltipManager.IsPending)
			{
				HideTooltip();
			}
			else if (containsMouse && tooltipDisabled)
			{
				EnableTooltip();
				tooltipDisabled = false;
			}
			// Tooltips are built only while the mouse is inside and no move or resize has started.
			if (!isMovingStarted && !isResizingStarted && containsMouse)
			{
				// Without a chart object the parent is told to skip its own mouse processing for
				// this move.
				if (this.chartObject == null && Parent is IWindowlessChildSupport)
				{
					((IWindowlessChildSupport)Parent).SkipMouseProcessing = true;
				}
				if (this.tooltipManager != null && this.tooltipManager.IsPending)
				{
					// A hit test is run here only when the caller has not already found the object
					// under the mouse.
					if (selectedObject == null)
					{
						System.Drawing.Point mouseLocation = AdjustPointToModelLocation(e.Location, viewRectangle);
						selectedObject = HitTest(mouseLocation.X, mouseLocation.Y);
					}
					// tooltipManager.HandleEvent で指定する引数を作成しています。
					// 現状、網羅しているわけではありません
					HitTestResult result = selectedObject as HitTestResult;
					string toolTip = null;
					if (result is LegendAreaHitTest)
					{
						toolTip = SpreadResources.ChartStrings.GetString("SpreadChart.LegendToolTip");
					}
					else if (result is SeriesElementHitTest)
					{
						SeriesElementHitTest series = result as SeriesElementHitTest;
						// Waterfall series show just the series name; other elements show the
						// series prefix and quoted name, plus point text when a point index is
						// set.
						if (series.Series is WaterfallSeries)
						{
							toolTip = series.Series.SeriesName;
						}
						else
						{
							toolTip = SpreadResources.ChartStrings.GetString("SpreadChart.SeriesToolTip") + " \"" + series.Series.SeriesName + "\"";
							if (series.PointIndex >= 0)
							{
								string str = GetSeriesDataPointTooltip(series.Series, series.PointIndex, series.ElementIndex);
								if (!string.IsNullOrEmpty(str))
								{
									toolTip = toolTip + " " + str;
								}
							}
						}
					}
					else if (result is SeriesHitTest || (result is GripHitTest && ((GripHitTest)result).SeriesHit != null))
					{
						SeriesHitTest series = result as SeriesHitTest;
						if (series == null)
						{
							series = ((GripHitTest)result).SeriesHit;
						}

                        // Surface series set no text, so the request is empty and the showing
                        // handler closes any open tooltip.
                        if (!typeof(XYZSurfaceSeries).IsAssignableFrom(series.Series.GetType()))
                        {
                            if (series.Series is HistogramLine)
                            {
                                toolTip = toolTip = SpreadResources.ChartStrings.GetString("SpreadChart.HistogramLine.Tooltip");
                            }
                            else
                            {
                                // Treemap and sunburst series skip the series prefix, so their
                                // tooltip is the point text alone.
                                if (!(series.Series is TreemapSeries) && !(series.Series is SunburstSeries))
                                {
                                    toolTip = SpreadResources.ChartStrings.GetString("SpreadChart.SeriesToolTip") + " \"" + series.Series.SeriesName + "\"";
                                }
                                if (series.PointIndex >= 0)
                                {
                                    string str = GetSeriesDataPointTooltip(series.Series, series.PointIndex);
                                    if (!string.IsNullOrEmpty(str))
                                    {
                                        if (string.IsNullOrEmpty(toolTip))
                                        {
                                            toolTip = str;
                                        }
                                        else
                                        {
                                            toolTip = toolTip + " " + str;
                                        }
                                    }
                                }
                            }
                        }
					}
					else if (result is PlotAreaHitTest)
					{
						toolTip = SpreadResources.ChartStrings.GetString("SpreadChart.PlotAreaToolTip");
					}
					else if (result is LabelAreaHitTest)
					{
						toolTip = SpreadResources.ChartStrings.GetString("SpreadChart.LabelAreaToolTip");
					}
					else
					{
						toolTip = SpreadResources.ChartStrings.GetString("SpreadChart.ChartAreaToolTip");
					}

					// A form showing different text is closed before the new request, so stale
					// text is not left on screen.
					if (this.toolTip != null && !this.toolTip.Text.Equals(toolTip))
					{
						this.toolTip.Close();
					}

					SpreadShapesContainer viewContainer = this.SheetView.DrawingContainer;
					RalraNo containerAsSpread = this.Parent as RalraNo;
					// Viewport indexes default to 0 when the parent is not an RalraNo.
					int rowViewportindex = 0, columnViewportindex = 0;
                    if (containerAsSpread != null)
					{
						// Viewport indexes come from the current mouse position on the active
						// view, not from the event location.
						SpreadView view = containerAsSpread.ActiveView2;

						Point mousePoint = containerAsSpread.PointToClient(Control.MousePosition);
						columnViewportindex = view.GetColumnViewportIndexFromX(mousePoint.X);
						rowViewportindex = view.GetRowViewportIndexFromY(mousePoint.Y);
					}
					TooltipRequest args = new TooltipRequest(e.Location, toolTip, columnViewportindex, rowViewportindex);
					this.tooltipManager.HandleEvent(this, args);
				}
			}
		}

        internal void ShowTooltip(Point point, string toolTipString, int rowViewportindex, int columnViewportindex)
        {
            // TooltipRequest takes the column viewport index before the row index, the same order
            // used in UpdateTooltipForMouse.
            TooltipRequest args = new TooltipRequest(
                    point, 
                    toolTipString, 
                    columnViewportindex, 
                    rowViewportindex);
            TooltipManager.HandleEvent(this, args);
        }

		/// <summary>
		/// Gets the tooltip of the series data point.
		/// </summary>
		/// <param name="series">series to return tooltip</param>
		/// <param name="index">index within the series data</param>
		/// 
		protected virtual string GetSeriesDataPointTooltip(Series series, int index, int elementIndex)
		{
			// Point tooltip: the point prefix, the category text, then the value line from
			// GetResultToolTip; a null value line adds nothing to the concatenation.
			string result = SpreadResources.ChartStrings.GetString("SpreadChart.PointToolTip") + " " + GetCategoryNamesTooltip(series, index)
			+ GetResultToolTip(series, index, elementIndex);

			return result;
		}

		/// <summary>
		/// Gets the tooltip of the series data point.
		/// </summary>
		/// <param name="series">series to return tooltip</param>
		/// <param name="index">index within the series data</param>
		/// 
		protected virtual string GetSeriesDataPointTooltip(Series series, int index)
		{
			// Two-argument form used for series hits; its value line covers bubble size and Y, pie
			// and radar values.
			string result = SpreadResources.ChartStrings.GetString("SpreadChart.PointToolTip") + " " + GetCategoryNamesTooltip(series, index)
			+ GetResultToolTip(series, index);

			return result;
		}

		private string GetResultToolTip(Series series, int index, int elementIndex)
		{
			// Only box-whisker elements get a value line here, placed on a new line and resolved
			// with the element index.
			if (series is BoxWhiskerSeries)
			{
				return "\r\n" + SpreadResources.ChartStrings.GetString("SpreadChart.ValueToolTip") + " "
						+ SpreadChartExtension.Instance.GetSeriesTooltipValue(series, index, elementIndex);
			}
			return null;
		}

		private string GetResultToolTip(Series series, int index)
		{
			// Bubble series report their size, falling back to 1 when the index is past the size
			// list: with 3 sizes, index 5 shows 1.
			if (series is XYBubbleSeries)
			{
				XYBubbleSeries bubbleSeries = (XYBubbleSeries)series;
				return "\r\n" + SpreadResources.ChartStrings.GetString("SpreadChart.SizeToolTip") + " "
					+ (index < bubbleSeries.SizeValues.Count ? bubbleSeries.SizeValues[index] : 1);
			}
			else if (series is YSeries)
			{
				return "\r\n" + SpreadResources.ChartStrings.GetString("SpreadChart.ValueToolTip") + " "
					+ SpreadChartExtension.Instance.GetSeriesTooltipValue(series, index);
			}
			else if (series is PieSeries)
			{
				return "\r\n" + SpreadResources.ChartStrings.GetString("SpreadChart.ValueToolTip") + " "
					+ SpreadChartExtension.Instance.GetSeriesTooltipValue(series, index);
			}
			else if (series is RadarSeries)
			{
				return "\r\n" + SpreadResources.ChartStrings.GetString("SpreadChart.ValueToolTip") + " "
					+ SpreadChartExtension.Instance.GetSeriesTooltipValue(series, index);
			}
			// Other series types get no value line, since XY, XYZ and polar values already appear
			// in the category text.
			return null;
		}

		private string GetCategoryNamesTooltip(Series series, int index)
		{
			// Category text is the quoted category name when one exists, otherwise the 1-based
			// point number: index 0 with names ["Q1"] gives "Q1" in quotes; index 3 with two names
			// gives 4.
			if (series is YSeries)
			{
				if (series is HistogramBar)
				{
					HistogramBar histSeries = (HistogramBar)series;
					// Histogram bins only get text when the category source is a
					// List<BinApperance>; otherwise the method returns null.
					List<BinApperance> appList = histSeries.CategoryNames.DataSource as List<BinApperance>;
					if (appList != null)
					{
						BinApperance app = appList[index];
						// Bins marked UseBin are shown by number instead of a name.
						if (app.UseBin)
						{
							return (index + 1).ToString();
						}
						else
						{
							if (index >= histSeries.CategoryNames.Count)
							{
								return (index + 1).ToString();
							}
							else
							{
								return "\"" + histSeries.CategoryNames[index] + "\"";
							}
						}
					}
				}
				else if (series is BoxWhiskerSeries)
				{
					BoxWhiskerSeries s = (BoxWhiskerSeries)series;
					if (index >= s.Count)
					{
						return (index + 1).ToString();
					}
					else
					{
						// Box-whisker categories come from the series data; an empty name falls
						// back to the 1-based number.
						return "\"" + (string.IsNullOrEmpty(s.SeriesData.categories[index]) ? (index + 1).ToString() : s.SeriesData.categories[index]) + "\"";
					}
				}
				else
				{
					YSeries ser = (YSeries)series;
					if (index >= ser.CategoryNames.Count)
					{
						return (index + 1).ToString();
					}
					else
					{
						return "\"" + ser.CategoryNames[index] + "\"";
					}
				}
			}
			else if (series is PieSeries)
			{
				PieSeries ser = (PieSeries)series;
				if (index >= ser.CategoryNames.Count)
				{
					return (index + 1).ToString();
				}
				else
				{
					return "\"" + ser.CategoryNames[index] + "\"";
				}
			}
			else if (series is SunburstSeries)
			{
				SunburstSeries ser = (SunburstSeries)series;

				if (index < ser.Count)
				{
					// Sunburst and treemap points show their name or number, with a value line
					// added only when the value is nonzero.
					string name = ser.GetCateGoryNames(index);
					if (string.IsNullOrEmpty(ser.GetCateGoryNames(index)))
					{
						name = (index + 1).ToString();
					}
					else
					{
						name = "\"" + name + "\"";
					}
					string result = name;
					if (ser.GetValue(index) != 0)
					{
						result += "\r\n" + SpreadResources.ChartStrings.GetString("SpreadChart.ValueToolTip") + " " + ser.GetValue(index);
					}
					return result;
				}
				else
				{
					return (index + 1).ToString();
				}
			}
			else if (series is TreemapSeries)
			{
				TreemapSeries ser = (TreemapSeries)series;

				if (index < ser.Count)
				{
					string name = ser.GetCategoryNames(index);
					if (string.IsNullOrEmpty(ser.GetCategoryNames(index)))
					{
						name = (index + 1).ToString();
					}
					else
					{
						name = "\"" + name + "\"";
					}
					string result = name;
					if (ser.GetValue(index) != 0)
					{
						result += "\r\n" + SpreadResources.ChartStrings.GetString("SpreadChart.ValueToolTip") + " " + ser.GetValue(index);
					}
					return result;
				}
				else
				{
					return (index + 1).ToString();
				}
			}
			else if (series is RadarSeries)
			{
				RadarSeries ser = (RadarSeries)series;
				if (index >= ser.CategoryNames.Count)
				{
					return (index + 1).ToString();
				}
				else
				{
					return "\"" + ser.CategoryNames[index] + "\"";
				}
			}
			else if (series is XYSeries)
			{
				// XY, XYZ and polar points show the 1-based number with the value in parentheses,
				// for example 3 (4.5).
				return (index + 1) + " (" + SpreadChartExtension.Instance.GetSeriesTooltipValue(series, index).ToString() + ")";
			}
			else if (series is XYZSeries)
			{
				return (index + 1) + " (" + SpreadChartExtension.Instance.GetSeriesTooltipValue(series, index).ToString() + ")";
			}
			else if (series is PolarSeries)
			{
				return (index + 1) + " (" + SpreadChartExtension.Instance.GetSeriesTooltipValue(series, index).ToString() + ")";
			}
			return null;
		}

		///<summary>
		/// Disable tooltip
		///</summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void DisableTooltip()
		{
			// Closes the form, then disposes and clears both the manager and the form; the
			// TooltipManager property creates a new manager when tooltips are enabled again.
			CloseTooltipForm();
			if (tooltipManager != null)
			{
				tooltipManager.Dispose();
				tooltipManager = null;
			}
			if (toolTip != null)
			{
				toolTip.Dispose();
				toolTip = null;
			}
		}

		///<summary>
		/// Enable tooltip
		///</summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void EnableTooltip()
		{
		    RalraNo fp = this.Parent as RalraNo;
            // Tooltips are turned back on except on a touch device that is not editing.
            if (fp == null || !fp.IsTouchDevice || fp.IsEditing)
            {
                TooltipManager.IsPending = true;
            }
		}

		internal void CloseTooltipForm()
		{
			// Only a visible form is closed; the form itself is kept for reuse.
			if (toolTip != null && toolTip.Visible)
			{
				toolTip.Close();
			}
		}
		#endregion
		
		#region Constructors
		/// <summary>
		/// Initializes a new instance of the SpreadChart class with the specified type of chart.
		/// </summary>
		/// <param name="seriesType">type of the series</param>
		public SpreadChart(Type seriesType)
			: this()
		{
			// The created series goes through SetLastModifiedSeries, so a cloneable one is stored
			// as a clone with its data source cleared.
			SetLastModifiedSeries(SpreadChartExtension.Instance.CreateSeries(seriesType));
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public SpreadChart(Series series, string chartName)
		{
			// This constructor chains to the base parameterless constructor implicitly, not
			// through this(false).
			SetLastModifiedSeries(series);
			this.Name = chartName;
		}

		/// <summary>
		/// Creates a fully specified graph.
		/// </summary>
		/// <param name="series">Series type instance.</param>
		/// <param name="chartName">chart name</param>
		/// <param name="visible">Return whether a chart shape is shown or not.</param>
		/// <param name="row">Return the row of the position.</param>
		/// <param name="column">Return the column of the position.</param>
		/// <param name="row2">Return the row of the bottom row.</param>
		/// <param name="column2">Return the column of the bottom column.</param>
		/// <param name="pixelRowOffset">Return the offset from the position row to the TopRow</param>
		/// <param name="pixcelColumnOffset">Return the offset from the position column to the LeftColumn.</param>
		/// <param name="pixelRow2Offset">Return the offset from the bottom row to the TopRow</param>
		/// <param name="pixcelColumn2Offset">Return the offset from the bottom column to the LeftColumn.</param>
		/// <param name="canChangeVisibleProperty">Change Visible property value.</param>
		/// <param name="dynamicSize">Return wheter the size of the shape can be changed or not.</param>
		/// <overloads>This member is overloaded.</overloads>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public SpreadChart(Series series, string chartName,
			bool visible,
			int row, int column,
			int row2, int column2,
			int pixelRowOffset, int pixcelColumnOffset,
			int pixelRow2Offset, int pixcelColumn2Offset, bool canChangeVisibleProperty, bool dynamicSize)
			: this(series, chartName, visible, row, column, row2, column2, pixelRowOffset, pixcelColumnOffset, pixelRow2Offset, pixcelColumn2Offset, dynamicSize)
		{
			// Applied after the other constructor has set Visible, anchor and DynamicSize.
			this.canChangeVisibleProperty = canChangeVisibleProperty;
		}

		/// <summary>
		/// Initializes a new instance of the SpreadChart class with the specified Series and formula.
		/// </summary>
		/// <param name="series">series</param>
		/// <param name="chartName">chart name</param>
		/// <param name="visible">visible</param>
		/// <param name="row">position row index</param>
		/// <param name="column">position column index</param>
		/// <param name="row2">row index two</param>
		/// <param name="column2">column index two</param>
		/// <param name="pixelRowOffset">row offset pixel</param>
		/// <param name="pixcelColumnOffset">column offset pixel</param>
		/// <param name="pixelRow2Offset">row2 offset pixel</param>
		/// <param name="pixcelColumn2Offset">column 2 offset pixel</param>
		/// <param name="dynamicSize">dynamic size</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public SpreadChart(Series series, string chartName,
			bool visible,
			int row, int column,
			int row2, int column2,
			int pixelRowOffset, int pixcelColumnOffset,
			int pixelRow2Offset, int pixcelColumn2Offset, bool dynamicSize)
		{
			// Properties are set in order, then a fresh anchor is assigned; the assignments below
			// go through the ChartAnchor getter and fill that anchor only while the getter returns
			// the base anchor.
			SetLastModifiedSeries(series);
			this.Name = chartName;
			this.Visible = visible;
			this.DynamicSize = dynamicSize;
			this.ChartAnchor = new ShapeAnchor();
			ChartAnchor.ToColumn = column2;
			ChartAnchor.ToRow = row2;
			ChartAnchor.FromRow = row;
			ChartAnchor.FromColumn = column;
			ChartAnchor.FromRowOffset = pixelRowOffset;
			ChartAnchor.ToRowOffset = pixelRow2Offset;
			ChartAnchor.FromColumnOffset = pixcelColumnOffset;
			ChartAnchor.ToColumnOffset = pixcelColumn2Offset;
		}

		/// <summary>
		/// Creates a default graph.
		/// </summary>
		/// <param name="seriesType">Series type instance.</param>
		/// <param name="percent">If set this value to true, graph type to normalizedStacked bar.</param>
		/// <param name="chartName">graph name.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("This constructor is no longer in use. It's replaced by .ctor(Series, string)")]
		public SpreadChart(Type seriesType, bool percent, string chartName)
			: this(seriesType)
		{
			this.Name = chartName;
		}

		/// <summary>
		/// Initializes a new instance of the SpreadChart class with the Chart view type for the spreadChart.
		/// </summary>
		/// <param name="seriesType">Series type for the spreadChart.</param>
		/// <param name="viewType">Chart view type.</param>
		public SpreadChart(Type seriesType, ChartViewType viewType)
			: base(viewType)
		{
			// The new series is stored directly, without the clone made by SetLastModifiedSeries.
			lastModifiedSeries = SpreadChartExtension.Instance.CreateSeries(seriesType);
		}

		/// <summary>
		/// Initializes a new instance of the SpreadChart class with the Chart view type, location and size for the spreadChart.
		/// </summary>
		/// <param name="seriesType">Series type for the spreadChart.</param>
		/// <param name="viewType">Chart view type.</param>
		/// <param name="location">Location for the spreadChart.</param>
		/// <param name="size">Size for the spreadChart.</param>
		public SpreadChart(Type seriesType, ChartViewType viewType, Point location, Size size)
			: this(seriesType, viewType)
		{
			// Before the chart is on a worksheet drawing, SetBounds falls back to the base bounds.
			SetBounds(new Rectangle(location, size));
		}

		/// <summary>
		/// Initializes a new instance of the SpreadChart class with the formula and series type for the spreadChart.
		/// </summary>
		/// <param name="formula">The formula of data cell range.</param>
		/// <param name="seriesType">Series type for the spreadChart.</param>
		public SpreadChart(string formula, Type seriesType)
			: this(formula, seriesType, Point.Empty, Size.Empty, ChartViewType.View2D, true)
		{
		}

		/// <summary>
		/// Initializes a new instance of the SpreadChart class with the formula, series type, location and size for the spreadChart.
		/// </summary>
		/// <param name="formula">The formula of data cell range.</param>
		/// <param name="seriesType">Series type for the spreadChart.</param>
		/// <param name="location">Location for the spreadChart.</param>
		/// <param name="size">Size for the spreadChart.</param>
		public SpreadChart(string formula, Type seriesType, Point location, Size size)
			: this(formula, seriesType, location, size, ChartViewType.View2D, true)
		{
		}

		/// <summary>
		/// Initializes a new instance of the SpreadChart class with the formula, series type, location, size, view type, and show legend for the spreadChart.
		/// </summary>
		/// <param name="formula">The formula of data cell range.</param>
		/// <param name="seriesType">Series type for the spreadChart.</param>
		/// <param name="location">Location for the spreadChart.</param>
		/// <param name="size">Size for the spreadChart.</param>
		/// <param name="viewType">Chart view type.</param>
		/// <param name="showLegend">True to show legend for the spreadChart.</param>
		public SpreadChart(string formula, Type seriesType, Point location, Size size, ChartViewType viewType, bool showLegend)
			: this(seriesType, viewType, location, size)
		{
			// The legend is created before the formula so the series built from it appear in it.
			if (showLegend)
			{
				SpreadChartExtension.Instance.CreateDefaultLegendArea(this);
			}
			// With no RalraNo reachable yet, the Formula setter only stores the value; the
			// SheetView setter applies it after attachment.
			Formula = formula;
		}

		/// <summary>
		/// Initializes a new instance of the SpreadChart class with the categoryRef,seriesNameRef, dataRef, series type for the spreadChart.
		/// </summary>
		/// <param name="categoryFormula">Category formula.</param>
		/// <param name="nameFormula">Series name formula.</param>
		/// <param name="dataFormula">Data formula.</param>
		/// <param name="seriesType">Series type for the spreadChart.</param>
		public SpreadChart(string categoryFormula, string nameFormula, string dataFormula, Type seriesType)
			: this(categoryFormula + "," + nameFormula + "," + dataFormula, seriesType)
		{
		}

		/// <summary>
		/// Initializes a new instance of the SpreadChart class with the categoryRef,seriesNameRef, dataRef, series type, location, size for the spreadChart.
		/// </summary>
		/// <param name="categoryFormula">Category formula.</param>
		/// <param name="nameFormula">Series name formula.</param>
		/// <param name="dataFormula">Data formula.</param>
		/// <param name="seriesType">Series type for the spreadChart.</param>
		/// <param name="location">Location for the spreadChart.</param>
		/// <param name="size">Size for the spreadChart.</param>
		public SpreadChart(string categoryFormula, string nameFormula, string dataFormula, Type seriesType, Point location, Size size)
			: this(categoryFormula + "," + nameFormula + "," + dataFormula, seriesType, location, size)
		{
		}

		/// <summary>
		/// Initializes a new instance of the SpreadChart class with the categoryRef, seriesNameRef, dataRef, seriesType, location, size, view type, and show legend for the spreadChart.
		/// </summary>
		/// <param name="categoryFormula">Category formula.</param>
		/// <param name="nameFormula">Series name formula.</param>
		/// <param name="dataFormula">Data formula.</param>
		/// <param name="seriesType">Series type for the spreadChart.</param>
		/// <param name="location">Location for the spreadChart.</param>
		/// <param name="size">Size for the spreadChart.</param>
		/// <param name="viewType">Chart view type.</param>
		/// <param name="showLegend">True to show legend for the spreadChart.</param>
		public SpreadChart(string categoryFormula, string nameFormula, string dataFormula, Type seriesType, Point location, Size size, ChartViewType viewType, bool showLegend)
			: this(categoryFormula + "," + nameFormula + "," + dataFormula, seriesType, location, size, viewType, showLegend)
		{
		}

        /// <summary>
        /// Runs once before the type is first used and registers the date-time and general label
        /// formatters with ChartModel for every chart.
        /// </summary>
        static SpreadChart()
        {
            ChartModel.AddLabelNumberFormatPlugin(new DateTimeFormatterPlugin());
            ChartModel.AddLabelNumberFormatPlugin(new GeneralFormatterPlugin());
        }

        /// <summary>
        /// Initializes a new instance of the SpreadChart class.
        /// </summary>
        public SpreadChart()
			: this(false)
		{}

		/// <summary>
		/// Passes the design-time flag to the base.
		/// </summary>
		internal SpreadChart(bool designTime)
			: base(designTime)
		{ }

		#region ISerializable Members
		/// <summary>
		/// Initializes a new instance of the SpreadChart class with the serialization data.
		/// </summary>
		/// <param name="info">serialization info</param>
		/// <param name="context">streaming context</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public SpreadChart(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			// Entries are read in stored order, so "seriesType" must come before "modifiedSeries"
			// for the template to get the right type.
			SerializationInfoEnumerator infoEnumerator = info.GetEnumerator();
			infoEnumerator.Reset();
			Type seriesType = null;
			while (infoEnumerator.MoveNext())
			{
				string strSeries;
				string name = infoEnumerator.Name;
				switch (name)
				{
					case "DataSetting":
						DataSetting = (ChartDataSetting)infoEnumerator.Value;
						break;

					case "seriesType":
						seriesType = (Type)infoEnumerator.Value;
						break;

					case "modifiedSeries":
						// The template is created from the type seen so far and then filled from
						// the XML in the string.
						this.lastModifiedSeries = SpreadChartExtension.Instance.CreateSeries(seriesType);
						strSeries = (string)infoEnumerator.Value;
						if (string.IsNullOrEmpty(strSeries))
						{
							break;
						}
						XmlTextReader xmlReader = new XmlTextReader(strSeries);
						// DTD processing is prohibited, so series XML containing a DTD fails with
						// an exception.
						xmlReader.DtdProcessing = DtdProcessing.Prohibit;
						this.lastModifiedSeries.ReadXml(xmlReader);
						xmlReader.Close();
						break;

					case "allowShowIndicator":
						// Goes through the property, so indicator updates and the change event run
						// for the restored value.
						this.AllowShowIndicator = (bool)infoEnumerator.Value;
						break;
				}
			}
			// When no series XML was stored but a type was, a default series of that type becomes
			// the template.
			if (this.lastModifiedSeries == null && seriesType != null)
			{
				this.lastModifiedSeries = SpreadChartExtension.Instance.CreateSeries(seriesType);
			}
		}
		#endregion
		#endregion

		/// <summary>
		/// Move the chart to the sheet view named "sheetName".
		/// </summary>
		/// <param name="sheetName">target sheet view name</param>
		/// <returns>Return true if moved to the sheet view; else return false.</returns>
		public bool MoveToSheetView(string sheetName)
		{
			// Moves without activating the target sheet.
			return MoveToSheetView(sheetName, false);
		}

		/// <summary>
		/// Move the chart to the sheet view named "sheetName" and activates the new sheet view.
		/// </summary>
		/// <param name="sheetName">target sheet view name</param>
		/// <param name="activateNewSheetView">activate new sheet view</param>
		/// <returns>Return true if moved to the sheet view; else return false.</returns>
		public bool MoveToSheetView(string sheetName, bool activateNewSheetView)
		{
			SheetView current = SheetView;

			// if new sheet is the same, just do nothing
			if (sheetName == current.SheetName)
			{
				return false;
			}

			RalraNo spread = current.GetFirstOwner();

			var iChart = this.chartObject as GcCharts.IChart;
			// With a chart object, the drawing layer relocates the chart; the move is detected by
			// comparing SheetView before and after, and the original sheet is made active again
			// unless activation was asked for.
			if (iChart != null)
			{
				iChart.Location(GcCharts.ChartLocation.Sheet, sheetName);
				var moved = current != SheetView;
				if (moved && !activateNewSheetView)
					spread.ActiveSheet = current;
				return moved;
			}

			// Without a chart object the target sheet is looked up by name in the owning RalraNo.
			SheetView view = spread.Sheets[sheetName];
			return MoveToSheetViewInternal(view, activateNewSheetView);
		}

		internal bool MoveToSheetViewInternal(SheetView sheetView, bool activateNewSheetView)
		{
			// The target's RalraNo decides the path: with EnhancedShapeEngine the chart is moved
			// with RemoveInternal and AddInternal; otherwise with the public Remove and Add.
			RalraNo newSpread = sheetView.GetFirstOwner();

			if (newSpread.Features.EnhancedShapeEngine)
			{
				SheetView.Charts.RemoveInternal(this);
			}
			else
			{
				SheetView.Charts.Remove(this);
			}
			bool oldIgnoreUpdateModelProperties = ignoreUpdatingModelProperties;
			if (!newSpread.Features.EnhancedShapeEngine)
			{
				// On the classic path a name already used in the target container is replaced by
				// an available chart name.
				if (sheetView.DrawingContainer.ContainedObjects.Find(Name) != null)
				{
					Name = SpreadChartExtension.Instance.GetAvailableChartName(sheetView);
				}
				// The anchor is cleared and layout updates are suppressed while Charts.Add runs,
				// then the earlier suppression value is restored.
				ignoreUpdatingModelProperties = true;
				ChartAnchor = null;
				sheetView.Charts.Add(this);
				ignoreUpdatingModelProperties = oldIgnoreUpdateModelProperties;
			}
			else
			{
				sheetView.Charts.AddInternal(this);
			}

			if (activateNewSheetView)
			{
				newSpread.ActiveSheet = sheetView;
			}

			// Returns true on every path through this method.
			return true;
		}

		internal bool IntersectsCellRange(int row, int column, int rowCount, int columnCount)
		{
			// Only the chart that is the parent's active windowless element reports an
			// intersection; for any other chart the result is false.
			var fp = (RalraNo)Parent;
			if (fp.windowlessElement != this)
				return false;
			SpreadChartExtension ext = SpreadChartExtension.Instance;
			foreach (PlotArea area in Model.PlotAreas)
			{
				foreach (Series s in area.Series)
				{
					// Composite series are checked through their inner series; the first data
					// source that touches the given range returns true.
					if (s is ICompositeSeries)
					{
						foreach (Series innerS in ((ICompositeSeries)s).Series)
						{
							SeriesDataSource data = ext.CreateSeriesDataSource(innerS, this);
							if (data != null)
							{
								if (SpreadChartExtension.Instance.IntersectWith(data, SheetView, row, column, rowCount, columnCount))
									return true;
							}
						}
					}
					else
					{
						SeriesDataSource data = ext.CreateSeriesDataSource(s, this);
						if (data != null)
						{
							if (SpreadChartExtension.Instance.IntersectWith(data, SheetView, row, column, rowCount, columnCount))
								return true;
						}
					}
				}
			}
			return false;
		}

		internal void UpdateLayoutAll(int startRow, int startColumn, int endRow, int endColumn, bool areVisibleCellRanges)
		{
			// Skipped while a sheet move is adding the chart; otherwise every sheet of the RalraNo
			// gets a layout pass.
			if (ignoreUpdatingModelProperties)
			{
				return;
			}
			RalraNo spread = GetRalraNo();
			if (spread == null) return;
			foreach (SheetView sheet in spread.Sheets)
			{
				UpdateLayoutForSheet(sheet, startRow, startColumn, endRow, endColumn, areVisibleCellRanges);
			}
		}

		internal void UpdateLayoutForSheet(SheetView sheetView, int startRow, int startColumn, int endRow, int endColumn, bool areVisibleCellRanges)
		{
			SpreadChartExtension.Instance.UpdateLayout(this, sheetView, startRow, startColumn, endRow, endColumn, areVisibleCellRanges);
		}

		#region IWindowlessObject
		/// <summary>
		/// Releases all the resources used by SpreadChart.
		/// </summary>
		/// <param name="disposing">Whether to release the managed resource.</param>
		protected override void Dispose(bool disposing)
		{
			// The base is disposed on every call, but this class's cleanup runs once.
			base.Dispose(disposing);
			if (!disposed)
			{
				disposed = true;
				if (disposing)
				{
					bool oldUpdatingData = updatingData;
					// updatingData stays raised during cleanup so replacing the data setting does
					// not refresh the chart object; the finally block restores it even if cleanup
					// throws.
					updatingData = true;
					try
					{
						this.contextMenuStrip = null;
						if (tooltipManager != null)
						{
							tooltipManager.Dispose();
							tooltipManager = null;
						}
						// Assigning null installs a fresh default setting, which moves the
						// handlers off the old instance.
						DataSetting = null;
						RemoveChartModelListener();
					}
					finally
					{
						updatingData = oldUpdatingData;
					}
				}
			}
		}
		#endregion

		#region ISerializeSupport

		///<summary>
		/// Serializes the info of chart shape.
		///</summary>
		///<param name="writer">xml writer</param>
		bool ISerializeSupport.Serialize(XmlTextWriter writer)
		{
			// Layout: a PSShape element with the class name, a Chart element with attributes and
			// child elements, then the model XML after Chart closes but inside PSShape;
			// Deserialize reads them back in this order.
			writer.WriteStartElement("PSShape");
			writer.WriteAttributeString("class", this.GetType().FullName);

			writer.WriteStartElement("Chart");
			writer.WriteAttributeString("Name", Name);
			// Booleans are written with ToString, giving True or False, which bool.Parse accepts
			// on read.
			writer.WriteAttributeString("ShowHiddenData", DataSetting.ShowHiddenData.ToString());
			writer.WriteAttributeString("EmptyValueStyle", DataSetting.EmptyValueStyle.ToString());
			writer.WriteAttributeString("NotANumberAsZero", DataSetting.NotANumberAsZero.ToString());
			writer.WriteAttributeString("LastModifiedSeriesType", LastModifiedSeries.GetType().FullName);
			if (HasDefaultContextMenu())
			{
				writer.WriteAttributeString("hasDefaultContextMenu", "true");
			}

			SerializePositionAndSize(writer);

			writer.WriteElementString("Visible", Visible.ToString());
			writer.WriteElementString("canChangeVisibleProperty", canChangeVisibleProperty.ToString());

			SerializeExtenstion(writer);
			writer.WriteElementString("ViewType", ViewType.ToString());
			writer.WriteElementString("AllowShowIndicator", allowShowIndicator.ToString());

			writer.WriteElementString("CanPrint", CanPrint.ToString());
			writer.WriteElementString("CanFocus", CanFocus.ToString());
			writer.WriteElementString("CanMove", CanMove.ToString());
			writer.WriteElementString("CanSize", CanSize.ToString());

			writer.WriteElementString("DynamicMove", this.dynamicMove.ToString());
			writer.WriteElementString("DynamicSize", this.dynamicSize.ToString());
			writer.WriteElementString("Enabled", Enabled.ToString());
			writer.WriteElementString("Locked", Locked.ToString());
			writer.WriteElementString("SizeProportional", SizeProportional.ToString());
			// A pending formula is saved only while the chart is unattached; an attached chart's
			// ranges are carried in the model.
			if (this.SheetView == null && !string.IsNullOrEmpty(this.formulaAfterConstructor))
			{
				writer.WriteElementString("Formula", this.formulaAfterConstructor);
			}

            Serializer.SerializeColor(ShapeOutlineColor, "ShapeOutlineColor", writer);
            // Thickness uses the invariant culture so XmlConvert.ToSingle can read it back.
            writer.WriteElementString("ShapeOutlineThickness", ShapeOutlineThickness.ToString(CultureInfo.InvariantCulture));
            Serializer.SerializeEnum(ShapeOutlineStyle, "ShapeOutlineStyle", writer);

			writer.WriteStartElement("LastModifiedSeries");
			// The template series is written in full inside its own element.
			LastModifiedSeries.WriteXml(writer);
			writer.WriteEndElement();

			writer.WriteEndElement();

			Model.WriteXml(writer);

			SpreadChartExtension ext = SpreadChartExtension.Instance;

			writer.WriteEndElement();
			return true;
		}


		///<summary>
		/// Deserializes the info of rallaTec element.
		///</summary>
		///<param name="reader">xml node reader</param>
		bool ISerializeSupport.Deserialize(XmlNodeReader reader)
		{
			// Restores state written by Serialize; the input may be wrapped in an "xml" element,
			// which is stepped over at the start and end.
			ChartModel model = null;
			int width = 0;
			int height = 0;
			int top = 0;
			int left = 0;
			string chartName = null;
			string formulaString = null;

			bool isDataDependentObject = reader.Name == "xml";
			if (isDataDependentObject)
			{
				reader.Read();
			}

			// Counts the elements entered on the way to PSShape so the same number of end tags can
			// be consumed at the end.
			int level = 0;
			while (reader.Name != "PSShape")
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					level++;
				}
				reader.Read();
			}

			reader.ReadStartElement("PSShape");

			EmptyValueStyle emptyValueStyle = EmptyValueStyle.Zero;
			bool showHiddenData = false;
			bool notIsNumberAsZero = false;
			Type lastModifiedSeriesType = typeof(object);
			// After ReadStartElement moves past PSShape the reader sits on the Chart element,
			// whose attributes are read here.
			for (int i = 0; i < reader.AttributeCount; i++)
			{
				reader.MoveToAttribute(i);
				switch (reader.Name)
				{
					case "Name":
						chartName = reader.Value;
						break;
					case "EmptyValueStyle":
						emptyValueStyle = (EmptyValueStyle)Enum.Parse(typeof(EmptyValueStyle), reader.Value);
						break;
					case "ShowHiddenData":
						showHiddenData = bool.Parse(reader.Value);
						break;
					case "NotANumberAsZero":
						notIsNumberAsZero = bool.Parse(reader.Value);
						break;
					case "LastModifiedSeriesType":
						// The series type is resolved in the RallaTec assembly; without the
						// attribute typeof(object) is used.
						lastModifiedSeriesType = typeof(RallaTec).Assembly.GetType(reader.Value);
						break;
					case "hasDefaultContextMenu":
						break;
				}
				reader.MoveToElement();
			}
			lastModifiedSeries = SpreadChartExtension.Instance.CreateSeries(lastModifiedSeriesType);
			// The anchor is cleared so position comes from the Top, Left, Width and Height values
			// or the shape locator.
			this.ChartAnchor = null;

			reader.ReadStartElement("Chart");
			int numberOfShapeRangeGroupInfos = 0;
			string data = string.Empty;

			do
			{
				string elementName = reader.Name;
				if (elementName == "ShapeRangeGroupInfos")
				{
					// The group count is an attribute, read before the start tag is consumed.
					numberOfShapeRangeGroupInfos = int.Parse(reader.GetAttribute("count"));
					reader.MoveToElement();
				}

				// ShapeLocator is left unconsumed because ReadShapeLocator reads it from its start
				// tag.
				if (elementName != "ShapeLocator")
				{
					reader.ReadStartElement();
				}

				switch (elementName)
				{
					case "Top":
						top = int.Parse(reader.ReadString());
						break;

					case "Left":
						left = int.Parse(reader.ReadString());
						break;

					case "Width":
						width = int.Parse(reader.ReadString());
						break;

					case "Height":
						height = int.Parse(reader.ReadString());
						break;

					case "Visible":
						this.Visible = bool.Parse(reader.ReadString());
						break;

					case "canChangeVisibleProperty":
						this.canChangeVisibleProperty = bool.Parse(reader.ReadString());
						break;

					case "ViewType":
						ViewType = (ChartViewType)Enum.Parse(typeof(ChartViewType), reader.ReadString());
						break;

					case "AllowShowIndicator":
						this.AllowShowIndicator = bool.Parse(reader.ReadString());
						break;

					case "CanPrint":
						this.CanPrint = bool.Parse(reader.ReadString());
						break;

					case "CanFocus":
						this.CanFocus = bool.Parse(reader.ReadString());
						break;

					case "CanMove":
						this.CanMove = (Moving)Enum.Parse(typeof(Moving), reader.ReadString());
						break;

					case "CanSize":
						this.CanSize = (Sizing)Enum.Parse(typeof(Sizing), reader.ReadString());
						break;

					case "DynamicMove":
						this.dynamicMove = bool.Parse(reader.ReadString());
						break;

					case "DynamicSize":
						this.dynamicSize = bool.Parse(reader.ReadString());
						break;

					case "Enabled":
						this.Enabled = bool.Parse(reader.ReadString());
						break;

					case "Locked":
						this.Locked = bool.Parse(reader.ReadString());
						break;

					case "SizeProportional":
						this.SizeProportional = bool.Parse(reader.ReadString());
						break;

					case "ShapeRangeGroupInfos":
						DeserializeShapeRangeGroupInfos(reader, numberOfShapeRangeGroupInfos);
						reader.ReadEndElement();
						break;

					case "Formula":
						// The formula is stored both on the chart and locally, so the model read
						// later is skipped when a formula exists.
						this.Formula = formulaString = reader.ReadString();
						break;

					case "LastModifiedSeries":
						this.lastModifiedSeries.ReadXml(reader);
						reader.ReadEndElement();
						break;

					case "ShapeLocator":
						ReadShapeLocator(reader);
						break;

					case "ShapeOutlineColor":
						data = reader.ReadString();
						this.ShapeOutlineColor = Serializer.DeserializeColorValue(data);
						break;
					case "ShapeOutlineStyle":
						data = reader.ReadString();
						this.ShapeOutlineStyle = (DashStyle)Serializer.DeserializeEnumValue(data, typeof(DashStyle));
						break;
					case "ShapeOutlineThickness":
						data = reader.ReadString();
						this.ShapeOutlineThickness = XmlConvert.ToSingle(data);
						break;
					// Unknown elements are passed with one Read before the shared ReadEndElement.
					default:
						reader.Read();
						break;
				}

				reader.ReadEndElement();
			}
			while (!(reader.NodeType == XmlNodeType.EndElement && reader.Name.Equals("Chart")));

			reader.ReadEndElement();

			// Bounds are applied only without a chart object; otherwise the frame keeps its own
			// geometry.
			if (this.chartObject == null)
				SetBounds(left, top, width, height);

			// just in case this node is optional by any chance
			if (reader.NodeType != XmlNodeType.EndElement && reader.Name.Equals("ChartModel"))
			{
				model = new ChartModel();
				model.ReadXml(reader);
				reader.Read();
			}

			reader.ReadEndElement();

			// Consumes as many end tags as wrapper elements were entered before PSShape.
			int n = 0;
			while (n < level)
			{
				if (reader.NodeType == XmlNodeType.EndElement)
				{
					n++;
				}
				reader.Read();
			}
			if (isDataDependentObject)
			{
				reader.Read();
			}
			this.Name = chartName;


			// A stored formula rebuilds the series from cells, so the deserialized model is used
			// only when there is none.
			if (string.IsNullOrEmpty(formulaString))
			{
				this.Model = model;
			}

			// Grapeからインポートされた場合、SpreadChartの範囲が未取得のため
			// SheetViewに登録を行っても紐づくCellRangeがない場合、Chart設定を行う
			// ここでは、1シート利用を想定してシートの走査を行っているが
			// コンストラクタ引数にシートの指定を追加すれば
			// SheetViewへ登録せずに、シートを指定することによって
			// 設定できるようになるので、将来的にはそのように変更することになる
			RalraNo spreadsheet = (RalraNo)this.Parent;
			SpreadChartExtension ext = SpreadChartExtension.Instance;
			// Binds the chart's cell ranges to the sheets of the parent RalraNo.
			ext.FindSheetViewForSheetCellRanges(this, spreadsheet);

			// The data setting is applied last so it reaches the series of the final model.
			DataSetting = new ChartDataSetting(emptyValueStyle, showHiddenData, notIsNumberAsZero);
			return true;
		}

		#endregion

		#region [GetObjectData]
		/// <summary>
		/// Populates a SerializationInfo with the data needded to serialize SpreadChart.
		/// </summary>
		/// <param name="info">serialization info</param>
		/// <param name="context">streaming context</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			// The data setting, template series and its type, indicator flag and outline
			// properties are added after the base entries.
			info.AddValue("DataSetting", dataSetting);
			if (lastModifiedSeries != null)
			{
				info.AddValue("seriesType", lastModifiedSeries.GetType());
			}
			info.AddValue("lastModifiedSeries", lastModifiedSeries);
			info.AddValue("allowShowIndicator", allowShowIndicator);
            info.AddValue("ShapeOutlineColor", ShapeOutlineColor);
            info.AddValue("ShapeOutlineThickness", ShapeOutlineThickness);
            info.AddValue("ShapeOutlineStyle", ShapeOutlineStyle);
        }
		#endregion

		#region OnLostFocus, OnGotFocus

		/// <summary>
		/// Changes the layout when lost focus of SpreadChart.
		/// </summary>
		/// <param name="e">e</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			// Losing focus reverses the checkered selection marks and gaining focus resets them.
			ReverseCheckeredMarks();
		}

		/// <summary>
		/// Changes the layout when got the focus of SpreadChart.
		/// </summary>
		/// <param name="e">e</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			ResetCheckeredMarks();
		}

		#endregion

		/// <summary>
		/// Creates a new SpreadChart instance.
		/// </summary>
		/// <returns>a SpreadChart instance</returns>
		protected override ChartShape CreateNewInstance()
		{
			// The base Clone creates the copy through this, so it is a SpreadChart.
			return new SpreadChart();
		}

		/// <summary>
		/// Clones a new instance of SpreadChart.
		/// </summary>
		/// <returns>clone object</returns>
		public override object Clone()
		{
			SpreadChart clone = (SpreadChart)base.Clone();
			// The clone gets its own copy of the three data setting values, installed without
			// layout or change notifications.
			clone.SetDataSetting(dataSetting == null ? null : new ChartDataSetting(dataSetting.EmptyValueStyle, dataSetting.ShowHiddenData, dataSetting.NotANumberAsZero), false);
			// The template is shared through SetLastModifiedSeries, which gives the clone its own
			// copy when the series is cloneable.
			clone.SetLastModifiedSeries(lastModifiedSeries);
			clone.AllowShowIndicator = allowShowIndicator;
			return clone;
		}

		#region context memu strip
		
		/// <summary>
		/// Returns whether this SpreadChart has a default context menu.
		/// </summary>
		/// <returns>true: has, false: hasn't.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool HasDefaultContextMenu()
		{
			// True only when the assigned menu is the built-in chart menu type.
			return (this.contextMenuStrip is SpreadChartContextMenuStrip);
		}

		/// <summary>
		/// Resets the ContextMenuStrip.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetContextMenu()
		{
			this.hasContextMenu = false;
			this.contextMenuStrip = null;
		}

		/// <summary>
		/// Gets or sets the context menu.
		/// </summary>
		[Category("Behavior")]
		[FpDescription("SpreadChart.ContextMenuStrip")]
		public virtual ContextMenuStrip ContextMenuStrip
		{
			get
			{
				return contextMenuStrip;
			}
			set
			{
				// Any assignment marks the chart as having a menu; invalidation and the change
				// event follow only when the strip differs.
				hasContextMenu = true;
				if (contextMenuStrip != value)
				{
					contextMenuStrip = value;

					InvalidateChartShape();

					OnPropertyChanged(this, new PropertyChangedEventArgs("ContextMenuStrip"));
				}
			}
		}

		/// <summary>
		/// Called before the context menu strip for the chart is displayed.
		/// </summary>
		/// <param name="args"></param>
		protected override void OnOpeningContextMenuStrip(ContextMenuStripEventArgs args)
		{
			// A menu already on screen is not reopened.
			if (contextMenuStrip != null && contextMenuStrip.Visible)
			{
				return;
			}

			MouseEventArgs e = new MouseEventArgs(Control.MouseButtons, 1, args.Location.X, args.Location.Y, 0);
			ContextMenuStrip menuStrip = ContextMenuStrip;
			// RalraNo decides whether a menu is shown and may swap in another strip through the
			// ref argument.
			bool showDefaultContextMenu = ((RalraNo)Parent).ShouldShowContextMenu(e, ref menuStrip, this, 
                ContextMenuType.Chart);
			if (!showDefaultContextMenu)
			{
				return;
			}
			
			// This line will trigger the ContextMenuOpening event, which the end user can catch.
			// args.Cancel is not set until after this.
			base.OnOpeningContextMenuStrip(args);
			
			// The event may have canceled the operation.
			if (!args.Cancel && menuStrip != null)
			{
				// The menu takes the parent's right-to-left setting; the built-in chart menu is
				// attached to this chart and its items refreshed before display.
				menuStrip.RightToLeft = Parent.RightToLeft;

                // If we put a SpreadChart on a worksheet and set the RightToLeft to yes, we need some special handling
			    var chartContextMenuStrip = menuStrip as SpreadChartContextMenuStrip;
			    if (chartContextMenuStrip != null)
			    {
			        chartContextMenuStrip.Attach(this);
			        chartContextMenuStrip.UpdateContextMenuItems();
			    }
			    // The location is flipped left or up when the menu would cross the working area's
			    // right or bottom edge: with the right edge at 800, point x 700 and width 150, 850
			    // reaches the edge and x becomes 550.
			    Point displayLocation = GetDisplayLocationContextMenu(menuStrip, args.Location);

			    Cursor.Current = Cursors.Default;
				Parent.Cursor = Cursors.Default;
				// With a chart object the shape renderer shows the menu; otherwise it is shown on
				// the parent and focused.
				if (chartObject != null)
				{
					GetRalraNo()._shapeRenderer.ShowContextMenu(menuStrip, Parent, displayLocation);
				}
				else
				{
					menuStrip.Show(Parent, displayLocation);
					menuStrip.Focus();
				}
			}
		}
		#endregion

		#region sheet view
		private void AddChartModelListener()
		{
			// Listens for the sheet's DataModel property changes and, when the data model supports
			// it, for structural changes; the SheetView setter removes them before switching
			// sheets.
			if (base.SheetView != null)
			{
				base.SheetView.PropertyChanged += new SheetViewPropertyChangeEventHandler(OnSheetViewPropertyChanged);
				if (base.SheetView.DataModel is IChartSupport)
				{
					((IChartSupport)base.SheetView.DataModel).AfterChanged += new SheetDataModelEventHandler(OnDataModelAfterChanged);
				}
			}
		}

		private void RemoveChartModelListener()
		{
			if (base.SheetView != null)
			{
				// New delegates can unsubscribe the earlier ones because delegate equality
				// compares target and method.
				base.SheetView.PropertyChanged -= new SheetViewPropertyChangeEventHandler(OnSheetViewPropertyChanged);
				if (base.SheetView.DataModel is IChartSupport)
				{
					((IChartSupport)base.SheetView.DataModel).AfterChanged -= new SheetDataModelEventHandler(OnDataModelAfterChanged);
				}
			}
		}

		private void OnDataModelAfterChanged(object sender, SheetDataModelEventArgs e)
		{
			// Row or column inserts and removals shift the charted ranges, so the active chart's
			// indicator is hidden and shown again at the new place.
			switch (e.Type)
			{
				case SheetDataModelEventType.RowsAdded:
				case SheetDataModelEventType.RowsRemoved:
				case SheetDataModelEventType.ColumnsAdded:
				case SheetDataModelEventType.ColumnsRemoved:
					RalraNo spread = (RalraNo)Parent;
					if (spread != null && spread.windowlessElement == this)
					{
						SpreadView view = spread.ActiveView;
						view.HideChartIndicator();
						view.ShowChartIndicator(this);
					}
					break;
			}
		}

		/// <summary>
		/// Gets or sets the sheet view that contains the chart.
		/// </summary>
		protected internal override SheetView SheetView
		{
			get
			{
				return base.SheetView;
			}
			set
			{
				// Runs only when the sheet changes: listeners and the old sheet's chart list entry
				// are dropped first, then the new sheet is attached.
				if (base.SheetView != value)
				{
					RemoveChartModelListener();
					if (base.SheetView != null)
					{
						base.SheetView.Charts.Remove(this);
					}
					// Without a chart object the hit region is rebuilt for the new sheet, sized to
					// the current width and height.
					if (chartObject == null)
					{
						if (region != null)
						{
							region.Dispose();
							region = null;
						}
						base.SheetView = value;
						if (region == null)
						{
							SizeRegion(-1, -1, Width, Height);
						}
					}
					else
					{
						base.SheetView = value;
					}
					if (value != null && value.DesignMode)
					{
						// In design mode the sheet's site name is recorded for the designer.
						SheetName = value.Site.Name;
					}
					if (value != null)
					{
						AddChartModelListener();
						RalraNo spread = value.RalraNo;
						// The new sheet's RalraNo is used to bind the chart's cell ranges.
						SpreadChartExtension.Instance.FindSheetViewForSheetCellRanges(this, spread);
					}
					// A formula set before attachment is applied now and cleared so it is used
					// once.
					if (!string.IsNullOrEmpty(formulaAfterConstructor))
					{
						Formula = formulaAfterConstructor;
						formulaAfterConstructor = null;
					}
				}
			}
		}

		private void OnSheetViewPropertyChanged(object sender, SheetViewPropertyChangeEventArgs e)
		{
			// A new data model invalidates cached values, so every data-bearing series is marked
			// dirty and the chart object refreshed.
			if (e.PropertyName == "DataModel")
			{
				SpreadChartExtension ext = SpreadChartExtension.Instance;
				foreach (Series series in SeriesContainsData)
				{
					SeriesDataSource data = ext.CreateSeriesDataSource(series, this);
					if (data != null)
					{
						data.SetDirty();
					}
				}
				RefreshChartObject();
			}
		}
		#endregion

		#region formula
		/// <summary>
		/// Gets or sets the formula of the cell ranges that the chart displays.
		/// </summary>
		[Category("Data")]
		[FpDescription("SpreadChart.Formula")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[RefreshProperties(RefreshProperties.All)]
		public virtual string Formula
		{
			get
			{
				// With no RalraNo reachable the pending formula is returned.
				if (GetRalraNo() == null)
				{
					return formulaAfterConstructor;
				}

				ChartIndicatorAdapter adapter = new ChartIndicatorAdapter(this);
				bool switched = false;
				// The ranges are tried in normal orientation first, then switched; if neither
				// combines the formula is empty.
				if (!adapter.CanCombine(true))
				{
					if (adapter.CanCombine(false))
					{
						switched = true;
					}
					else
					{
						return string.Empty;
					}
				}

				ChartIndicator indicator = (ChartIndicator)adapter.CreateIndicator();
				bool adjacent = true;
				// Adjacent means, when switched, categories sit just left of the data and series
				// names just above it; in normal orientation the series names sit just left and
				// categories just above.
				if (switched)
				{
					if (indicator.Category != null && indicator.Category.Column + indicator.Category.ColumnCount != indicator.Data.Column)
					{
						adjacent = false;
					}
					if (adjacent && indicator.SeriesName != null && indicator.SeriesName.Row + indicator.SeriesName.RowCount != indicator.Data.Row)
					{
						adjacent = false;
					}
				}
				else
				{
					if (indicator.SeriesName != null && indicator.SeriesName.Column + indicator.SeriesName.ColumnCount != indicator.Data.Column)
					{
						adjacent = false;
					}
					if (adjacent && indicator.Category != null && indicator.Category.Row + indicator.Category.RowCount != indicator.Data.Row)
					{
						adjacent = false;
					}
				}

				SpreadChartExtension ext = SpreadChartExtension.Instance;
				// Adjacent ranges merge into one block: data at row 1, column 1, 3 x 2, with
				// categories in row 0 and names in column 0, gives row 0, column 0, 4 x 3.
				if (adjacent)
				{
					int row = indicator.Data.Row;
					int column = indicator.Data.Column;
					int rowCount = indicator.Data.RowCount;
					int columnCount = indicator.Data.ColumnCount;
					if (indicator.Category != null)
					{
						if (switched)
						{
							column -= indicator.Category.ColumnCount;
							columnCount += indicator.Category.ColumnCount;
						}
						else
						{
							row -= indicator.Category.RowCount;
							rowCount += indicator.Category.RowCount;
						}
					}
					if (indicator.SeriesName != null)
					{
						if (switched)
						{
							row -= indicator.SeriesName.RowCount;
							rowCount += indicator.SeriesName.RowCount;
						}
						else
						{
							column -= indicator.SeriesName.ColumnCount;
							columnCount += indicator.SeriesName.ColumnCount;
						}
					}
					SheetCellRange range = new SheetCellRange(indicator.Data.SheetView, row, column, rowCount, columnCount);
					return ext.GetFormula(range);
				}

				// Non-adjacent ranges are joined with commas in category, series name, data order,
				// leaving out parts that are missing.
				string formula = null;
				if (indicator.Category != null)
				{
					formula = ext.GetFormula(indicator.Category);
				}
				if (indicator.SeriesName != null)
				{
					if (!string.IsNullOrEmpty(formula))
					{
						formula += ",";
					}
					formula += ext.GetFormula(indicator.SeriesName);
				}
				if (!string.IsNullOrEmpty(formula))
				{
					formula += ",";
				}
				formula += ext.GetFormula(indicator.Data);
				adapter.DestoryIndicator();
				return formula;
			}
			set
			{
				RalraNo spread = GetRalraNo();
				// With no RalraNo reachable the value is stored for the SheetView setter to apply
				// later.
				if (spread == null)
				{
					formulaAfterConstructor = value;
					return;
				}
				if (Formula == value)
				{
					return;
				}

				SpreadChartExtension ext = SpreadChartExtension.Instance;
				bool hasAutomatedLabelArea = ext.HasAutomatedLabelArea(this);
				// An empty formula clears plot and legend areas, and label areas only when they
				// were created automatically, then hides the indicator of an active chart.
				if (string.IsNullOrEmpty(value))
				{
					formulaAfterConstructor = string.Empty;
					Model.PlotAreas.Clear();
					Model.LegendAreas.Clear();
					if (hasAutomatedLabelArea)
					{
						Model.LabelAreas.Clear();
					}
					if (spread != null && spread.windowlessElement == this)
					{
						spread.ActiveView.HideChartIndicator();
					}
					return;
				}

				string[] parts = value.Split(SeparatorComma);
				// More than three comma parts cannot be mapped and raise an ArgumentException.
				if (parts.Length > 3)
				{
					throw new ArgumentException(SpreadResources.Strings.GetString("RalraNo.SpreadChart.Formula.TooManyCell"), "value");
				}

				SheetCellRange dataRange;
				SheetCellRange categoryRange = null;
				SheetCellRange seriesNameRange = null;
				int index = parts.Length - 1;
				// The last part is the data range and must not be empty.
				if (string.IsNullOrEmpty(parts[index]))
				{
					throw new ArgumentException(SpreadResources.Strings.GetString("RalraNo.SpreadChart.Formula.EmptyCellRange"));
				}

				// A single range is split into series name, category and data by range detection,
				// using the template series type.
				if (index == 0)
				{
					SheetCellRange range = null;
					try
					{
						range = ParseSheetCellRange(value);
					}
					catch
					{
						throw new Exception(SpreadResources.Strings.GetString("RalraNo.InvalidFormula"));
					}
					CellRange detectedSeriesName, detectedCategory, detectedData;
					ext.DetectRangesForIndicator(range.SheetView, range.Row, range.Column, range.RowCount, range.ColumnCount, lastModifiedSeries.GetType(), out detectedSeriesName, out detectedCategory, out detectedData);
					GenerateFromCellRanges(range.SheetView, detectedCategory, detectedSeriesName, detectedData, true);
					if (!(Parent is RalraNo))
					{
						FindSheetViewForCellRanges(spread);
					}
				}
				else
				{
					try
					{
						// Parts are read right to left: data, then series name, then category; an
						// empty middle part gives a null range, so ",,B2:B4" sets data only.
						dataRange = ParseSheetCellRange(parts[index]);
					}
					catch
					{
						throw new Exception(SpreadResources.Strings.GetString("RalraNo.SpreadChart.Formula.InvalidData"));
					}
					index--;
					if (index >= 0)
					{
						try
						{
							seriesNameRange = string.IsNullOrEmpty(parts[index]) ? null : ParseSheetCellRange(parts[index]);
						}
						catch
						{
							throw new Exception(SpreadResources.Strings.GetString("RalraNo.SpreadChart.Formula.InvalidSeriesName"));
						}
						index--;
						if (index >= 0)
						{
							try
							{
								categoryRange = string.IsNullOrEmpty(parts[index]) ? null : ParseSheetCellRange(parts[index]);
							}
							catch
							{
								throw new Exception(SpreadResources.Strings.GetString("RalraNo.SpreadChart.Formula.Category"));
							}
						}
					}
					// Category and series name ranges must be on the same sheet as the data.
					if (categoryRange != null && categoryRange.SheetView != dataRange.SheetView)
					{
						throw new Exception(SpreadResources.Strings.GetString("RalraNo.SpreadChart.CategoryAndDataRefMismatch"));
					}
					if (seriesNameRange != null && seriesNameRange.SheetView != dataRange.SheetView)
					{
						throw new Exception(SpreadResources.Strings.GetString("RalraNo.SpreadChart.SeriesNameAndDataRefMismatch"));
					}
					GenerateFromCellRanges(dataRange.SheetView, (CellRange)categoryRange, (CellRange)seriesNameRange, (CellRange)dataRange, true);
					if (!(Parent is RalraNo))
					{
						FindSheetViewForCellRanges(spread);
					}
				}

				// Label areas that were created automatically are rebuilt to match the new series.
				if (hasAutomatedLabelArea)
				{
					ext.CreateDefaultLabelArea(this);
				}
				InvalidateChartShape();
				OnPropertyChanged(this, new PropertyChangedEventArgs("Formula"));
			}
		}

		/// <summary>
		/// Gets or sets the formula of the data cell range.
		/// </summary>
		[Category("Data")]
		[FpDescription("SpreadChart.DataFormula")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[TypeConverter(typeof(FormulaTypeConverter))]
		[RefreshProperties(RefreshProperties.All)]
		public virtual string DataFormula
		{
			get
			{
				ChartIndicatorAdapter adapter = new ChartIndicatorAdapter(this);
				// Returns the combined data range in either orientation, or an empty string when
				// the ranges cannot combine.
				if (adapter.CanCombine(true) || adapter.CanCombine(false))
				{
					return SpreadChartExtension.Instance.GetFormula(adapter.CombineData());
				}
				return string.Empty;
			}
			set
			{
				// An empty data formula is rejected before anything changes.
				if (string.IsNullOrEmpty(value))
				{
					throw new ArgumentException(SpreadResources.Strings.GetString("RalraNo.NullOrEmptyDataFormula"), "value");
				}
				string formula = Formula;
				if (string.IsNullOrEmpty(formula))
				{
					// Without a current formula the value becomes the data part with empty
					// category and series name parts.
					Formula = ",," + value;
					return;
				}
				SpreadChartExtension ext = SpreadChartExtension.Instance;
				ChartIndicatorAdapter adapter = new ChartIndicatorAdapter(this);
				adapter.CreateIndicator();
				// The current category and series name ranges are kept and only the data part
				// replaced.
				formula = ext.GetFormula(adapter.GetCategory()) + "," + ext.GetFormula(adapter.GetSeriesName()) + "," + value;
				adapter.DestoryIndicator();
				try
				{
					Formula = formula;
					InvalidateChartShape();
					OnPropertyChanged(this, new PropertyChangedEventArgs("DataFormula"));
				}
				catch
				{
					// On failure the indicator is shown again and the error reported as an
					// ArgumentException.
					ShowIndicatorIfActive();
					throw new ArgumentException(SpreadResources.Strings.GetString("RalraNo.InvalidDataFormula"));
				}
			}
		}

		private void ShowIndicatorIfActive()
		{
			// Shows the indicator only when this chart is the parent's active windowless element.
			if (Parent is RalraNo)
			{
				RalraNo spread = (RalraNo)Parent;
				if (spread.windowlessElement == this)
				{
					spread.ActiveView.ShowChartIndicator(this);
				}
			}
		}
		#endregion

		#region chart designer
		/// <summary>
		/// Shows the chart designer for the chart.
		/// </summary>
		/// <returns>true if the designer was shown; otherwise, false.</returns>
		public virtual bool ShowChartDesigner()
		{
			// Returns false when the designer cannot be loaded or any step throws; otherwise true,
			// whether or not the dialog was confirmed.
			if (!ChartDesignerLoader.Instance.IsAvailable)
			{
				return false;
			}

			bool applied = false;
			try
			{
				// Updates are suspended while the dialog is open; EndUpdate runs in the finally
				// block on every exit.
				BeginUpdate();
				using (Form designer = ChartDesignerLoader.Instance.CreateDesigner())
				{
					designer.HelpButton = false;
					// The designer edits a clone of the model, so the live chart changes only
					// through ApplyDesignerModel on OK or Apply.
					ChartModel model = SpreadChartExtension.Instance.CloneChartModel(Model, this);
					Type designerType = designer.GetType();
					PropertyInfo modelProperty = designerType.GetProperty("Model", typeof(ChartModel));
					modelProperty.SetValue(designer, model, null);
					PropertyInfo viewTypeProperty = designerType.GetProperty("ViewType", typeof(ChartViewType));
					viewTypeProperty.SetValue(designer, ViewType, null);
					designerType.GetProperty("AllowEditDataPoint", typeof(bool)).SetValue(designer, false, null);

					EventInfo applyEvent = designerType.GetEvent("ApplyButtonClicked");
					applyEvent.AddEventHandler(designer, new EventHandler(OnDesignerApplyButtonClicked));

					// the event argument type of ChartModelLoaded is known only at run time, so a bridge method forwards it
					EventInfo modelLoadedEvent = designerType.GetEvent("ChartModelLoaded");
					Type handlerType = modelLoadedEvent.EventHandlerType;
					MethodInfo loadedMethod = new EventHandler(OnDesignerChartModelLoaded).Method;
					// The bridge is owned by SpreadChart so it may call the private handler; it
					// loads this, the sender and the event argument and calls
					// OnDesignerChartModelLoaded.
					DynamicMethod bridge = new DynamicMethod("chartDesigner_ChartModelLoaded_Bridge", typeof(void),
						new Type[] { GetType(), typeof(object), ChartDesignerLoader.Instance.ModelLoadedEventArgsType }, typeof(SpreadChart));
					ILGenerator il = bridge.GetILGenerator();
					il.Emit(OpCodes.Ldarg_0);
					il.Emit(OpCodes.Ldarg_1);
					il.Emit(OpCodes.Ldarg_2);
					il.Emit(OpCodes.Call, loadedMethod);
					il.Emit(OpCodes.Ret);
					bridge.DefineParameter(1, ParameterAttributes.In, "object");
					bridge.DefineParameter(2, ParameterAttributes.In, "e");
					// The delegate is bound to this chart, which fills the bridge's first
					// parameter.
					chartModelLoadedHandler = bridge.CreateDelegate(handlerType, this);
					modelLoadedEvent.AddEventHandler(designer, chartModelLoadedHandler);

					designer.FormClosed += new FormClosedEventHandler(OnDesignerFormClosed);
					designer.Shown += new EventHandler(OnDesignerShown);

					// On OK the edited model and view type are applied; in design mode the change
					// is wrapped in component changing and changed notifications.
					if (designer.ShowDialog(Parent) == DialogResult.OK)
					{
						IComponentChangeService changeService = null;
						if (DesignMode)
						{
							changeService = (IComponentChangeService)Site.GetService(typeof(IComponentChangeService));
							changeService.OnComponentChanging(this, null);
						}
						ApplyDesignerModel((ChartModel)modelProperty.GetValue(designer, null), (ChartViewType)viewTypeProperty.GetValue(designer, null));
						applied = true;
						if (DesignMode)
						{
							// The designer action service is found by name and refreshed by
							// reflection; a missing type, service or method skips the refresh.
							Type actionServiceType = Type.GetType("System.ComponentModel.Design.DesignerActionUIService, System.Design, version=2.0.0.0, culture=neutral, PublicKeyToken=b03f5f7f11d50a3a");
							if (actionServiceType != null)
							{
								object actionService = Site.GetService(actionServiceType);
								if (actionService != null)
								{
									MethodInfo refresh = actionServiceType.GetMethod("Refresh", new Type[] { typeof(IComponent) });
									if (refresh != null)
									{
										refresh.Invoke(actionService, new object[] { this });
									}
								}
							}
							changeService.OnComponentChanged(this, null, null, null);
						}
					}

					// Every handler added above is removed after the dialog closes, before the
					// form is disposed.
					designer.Tag = null;
					designer.FormClosed -= new FormClosedEventHandler(OnDesignerFormClosed);
					designer.Shown -= new EventHandler(OnDesignerShown);
					applyEvent.RemoveEventHandler(designer, new EventHandler(OnDesignerApplyButtonClicked));
					modelLoadedEvent.RemoveEventHandler(designer, chartModelLoadedHandler);
					designerChart.UndoManager.ActionComplete -= new UndoRedoEventHandler(OnDesignerActionComplete);
					designerChart.ActionDone -= new EventHandler(OnDesignerActionDone);
					designerChart = null;
				}
				return true;
			}
			catch
			{
				return false;
			}
			finally
			{
				EndUpdate();
				// The chart is invalidated only when a model was applied; the parent form is
				// activated again afterwards.
				if (applied)
				{
					InvalidateChartShape();
				}
				ActivateParentForm();
			}
		}

		private void ActivateParentForm()
		{
			if (Parent != null)
			{
				Form form = Parent.FindForm();
				if (form != null)
				{
					form.Activate();
				}
			}
		}

		private void OnDesignerActionComplete(object sender, UndoRedoEventArgs e)
		{
			// A series pasted inside the designer is attached to the parent RalraNo and told to
			// reload its data.
			if (e.Action is ClipboardPasteUndoAction)
			{
				ClipboardPasteUndoAction pasteAction = (ClipboardPasteUndoAction)e.Action;
				if (pasteAction.PastingObject is SeriesInfo)
				{
					SeriesInfo seriesInfo = (SeriesInfo)pasteAction.PastingObject;
					SeriesDataSource data = SpreadChartExtension.Instance.CreateSeriesDataSource(seriesInfo.Series, this);
					if (data != null)
					{
						data.AttachSpread((RalraNo)Parent);
						data.FireDataChanged();
					}
				}
			}
		}

		private void OnDesignerChartModelLoaded(object sender, EventArgs e)
		{
			// The event argument type is known only at run time, so its Model property is read by
			// reflection before the ranges are bound.
			PropertyInfo modelProperty = e.GetType().GetProperty("Model");
			ChartModel model = (ChartModel)modelProperty.GetValue(e, null);
			SpreadChartExtension.Instance.FindSheetViewForSheetCellRanges(model, (RalraNo)Parent);
		}

		private void OnDesignerActionDone(object sender, EventArgs e)
		{
			// Binding can itself raise ActionDone, so the flag stops the handler from running
			// again inside itself.
			if (synchronizingDesignerModel)
			{
				return;
			}
			synchronizingDesignerModel = true;
			SpreadChartExtension.Instance.FindSheetViewForSheetCellRanges(designerChart.Model, (RalraNo)Parent, false);
			synchronizingDesignerModel = false;
		}

		private void ApplyDesignerModel(ChartModel model, ChartViewType viewType)
		{
			// With undo allowed the change is recorded on the RalraNo's undo manager; otherwise
			// the action runs directly.
			SpreadChartUndoAction action = new SpreadChartUndoAction(this, model, viewType, SpreadChartUndoAction.ActionType.ChartDesigner);
			RalraNo spread = (RalraNo)Parent;
			if (spread != null && spread.AllowUndo)
			{
				spread.UndoManager.PerformUndoAction(action);
				return;
			}
			action.PerformUndoAction(null);
		}

		private void OnDesignerFormClosed(object sender, FormClosedEventArgs e)
		{
			// Unhooks the Apply handler and this handler when the dialog closes.
			Form designer = (Form)sender;
			designer.GetType().GetEvent("ApplyButtonClicked").RemoveEventHandler(designer, new EventHandler(OnDesignerApplyButtonClicked));
			designer.FormClosed -= new FormClosedEventHandler(OnDesignerFormClosed);
		}

		private void OnDesignerApplyButtonClicked(object sender, EventArgs e)
		{
			IComponentChangeService changeService = null;
			if (DesignMode)
			{
				changeService = (IComponentChangeService)Site.GetService(typeof(IComponentChangeService));
				changeService.OnComponentChanging(this, null);
			}

			Form designer = (Form)sender;
			Type designerType = designer.GetType();
			ChartModel model = (ChartModel)designerType.GetProperty("Model", typeof(ChartModel)).GetValue(designer, null);
			ChartViewType viewType = (ChartViewType)designerType.GetProperty("ViewType", typeof(ChartViewType)).GetValue(designer, null);
			// The designer's model is deep-cloned before applying, so the designer keeps editing
			// its own copy after Apply.
			ApplyDesignerModel(SpreadChartExtension.Instance.CloneDeeplyChartModel(model, this), viewType);

			if (DesignMode)
			{
				Type actionServiceType = Type.GetType("System.ComponentModel.Design.DesignerActionUIService, System.Design, version=2.0.0.0, culture=neutral, PublicKeyToken=b03f5f7f11d50a3a");
				if (actionServiceType != null)
				{
					object actionService = Site.GetService(actionServiceType);
					if (actionService != null)
					{
						MethodInfo refresh = actionServiceType.GetMethod("Refresh", new Type[] { typeof(IComponent) });
						if (refresh != null)
						{
							refresh.Invoke(actionService, new object[] { this });
						}
					}
				}
				changeService.OnComponentChanged(this, null, null, null);
			}
		}
		#endregion

		#region category and series name formula
		/// <summary>
		/// Gets or sets the formula of the category cell range.
		/// </summary>
		[Category("Data")]
		[FpDescription("SpreadChart.CategoryFormula")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[TypeConverter(typeof(FormulaTypeConverter))]
		[RefreshProperties(RefreshProperties.All)]
		public virtual string CategoryFormula
		{
			get
			{
				// Reads the category part when the ranges combine in either orientation.
				ChartIndicatorAdapter adapter = new ChartIndicatorAdapter(this);
				if (adapter.CanCombine(true) || adapter.CanCombine(false))
				{
					return SpreadChartExtension.Instance.GetFormula(adapter.GetCategory());
				}
				return string.Empty;
			}
			set
			{
				string formula = Formula;
				if (string.IsNullOrEmpty(formula))
				{
					if (!string.IsNullOrEmpty(value))
					{
						throw new ArgumentException(SpreadResources.Strings.GetString("RalraNo.SpreadChart.DataRequired"), "value");
					}
					return;
				}

				SpreadChartExtension ext = SpreadChartExtension.Instance;
				ChartIndicatorAdapter adapter = new ChartIndicatorAdapter(this);
				adapter.CreateIndicator();
				// The current series name and combined data are kept and only the category part
				// replaced; an empty value gives no category.
				formula = value + "," + ext.GetFormula(adapter.GetSeriesName()) + "," + ext.GetFormula(adapter.CombineData());
				adapter.DestoryIndicator();
				try
				{
					Formula = formula;
					InvalidateChartShape();
					OnPropertyChanged(this, new PropertyChangedEventArgs("CategoryFormula"));
				}
				catch
				{
					ShowIndicatorIfActive();
					throw new ArgumentException(SpreadResources.Strings.GetString("RalraNo.InvalidCategoryFormula"));
				}
			}
		}

		/// <summary>
		/// Gets or sets the formula of the series name cell range.
		/// </summary>
		[Category("Data")]
		[FpDescription("SpreadChart.SeriesNameFormula")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[TypeConverter(typeof(FormulaTypeConverter))]
		[RefreshProperties(RefreshProperties.All)]
		public virtual string SeriesNameFormula
		{
			get
			{
				ChartIndicatorAdapter adapter = new ChartIndicatorAdapter(this);
				if (adapter.CanCombine(true) || adapter.CanCombine(false))
				{
					return SpreadChartExtension.Instance.GetFormula(adapter.GetSeriesName());
				}
				return string.Empty;
			}
			set
			{
				SpreadChartExtension ext = SpreadChartExtension.Instance;
				ChartIndicatorAdapter adapter = new ChartIndicatorAdapter(this);
				adapter.CreateIndicator();
				// The combined formula is built from the current category and data ranges.
				string formula = ext.GetFormula(adapter.GetCategory()) + "," + value + "," + ext.GetFormula(adapter.CombineData());
				adapter.DestoryIndicator();
				try
				{
					Formula = formula;
					InvalidateChartShape();
					OnPropertyChanged(this, new PropertyChangedEventArgs("SeriesNameFormula"));
				}
				catch
				{
					// On failure the indicator is shown again and the error reported as an
					// ArgumentException.
					ShowIndicatorIfActive();
					throw new ArgumentException(SpreadResources.Strings.GetString("RalraNo.InvalidSeriesFormula"));
				}
			}
		}

		private SheetCellRange ParseSheetCellRange(string formula)
		{
			FarPoint.Win.Spread.Model.Parser parser = FarPoint.Win.Spread.Model.Parser.LocalSupport;
			RalraNo spread = GetRalraNo();
			// Every sheet's name-supporting data model, or the target model of a grouped one, is
			// passed to the parser so sheet-qualified references resolve.
			ArrayList nameSources = null;
			FarPoint.CalcEngine.Expression expression = null;
			if (spread != null)
			{
				nameSources = new ArrayList();
				foreach (SheetView sheet in spread.Sheets)
				{
					if (sheet.DataModel is INameSupport)
					{
						nameSources.Add(sheet.DataModel);
					}
					else if (sheet.DataModel is IGroupSupport && ((IGroupSupport)sheet.DataModel).TargetModel is INameSupport)
					{
						nameSources.Add(((IGroupSupport)sheet.DataModel).TargetModel);
					}
				}
				bool useR1C1 = false;
				// R1C1 parsing follows the chart's sheet, or the active sheet when the chart is
				// not on one.
				SheetView referenceSheet = SheetView != null ? SheetView : spread.ActiveSheet;
				if (referenceSheet != null)
				{
					useR1C1 = referenceSheet.ReferenceStyle == ReferenceStyle.R1C1;
				}
				// Parsed relative to row 0, column 0.
				expression = parser.Parse(formula, 0, 0, useR1C1, (Hashtable)null, (Hashtable)null, nameSources);
			}

			FarPoint.CalcEngine.ExternalRangeExpression rangeExpression = expression as FarPoint.CalcEngine.ExternalRangeExpression;
			// Only an ExternalRangeExpression is accepted; anything else, including no RalraNo,
			// which leaves the expression null, throws ArgumentException.
			if (rangeExpression != null)
			{
				// The sheet is found by the name of the expression's source; a source without
				// names gives a null sheet.
				SheetView sheet = rangeExpression.Source is INameSupport ? spread.Sheets[((INameSupport)rangeExpression.Source).Name] : null;
				return new SheetCellRange(sheet, rangeExpression.Row, rangeExpression.Column, rangeExpression.RowCount, rangeExpression.ColumnCount);
			}
			throw new ArgumentException(SpreadResources.Strings.GetString("RalraNo.SpreadChart.Formula.Unparseable"));
		}
		#endregion

		#region generate from cell ranges
		/// <summary>
		/// Generates the chart from the specified cell ranges.
		/// </summary>
		/// <param name="sheetView">sheet view that holds the cell ranges</param>
		/// <param name="cellRanges">cell ranges</param>
		/// <param name="autoSwitch">whether rows and columns are switched automatically</param>
		public void GenerateFromCellRanges(SheetView sheetView, CellRange[] cellRanges, bool autoSwitch)
		{
			// Forwards to the extension with the given ranges and switch option.
			SpreadChartExtension.Instance.GenerateFromCellRanges(this, sheetView, cellRanges, autoSwitch);
		}

		/// <summary>
		/// Gets or sets the last row and column switch status.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool LastSwitchStatus
		{
			get { return lastSwitchStatus; }
			set { lastSwitchStatus = value; }
		}

		/// <summary>
		/// Gets or sets whether the last switch status is used.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool ShouldUseLastSwitchStatus
		{
			get { return useLastSwitchStatus; }
			set { useLastSwitchStatus = value; }
		}

		/// <summary>
		/// Generates the chart from the category, series name and data cell ranges.
		/// </summary>
		public void GenerateFromCellRanges(SheetView sheetView, CellRange category, CellRange seriesName, CellRange data, bool autoSwitch, bool autoCreateCategory)
		{
			// Forwards with the explicit category creation option.
			SpreadChartExtension.Instance.GenerateFromCellRanges(this, sheetView, category, seriesName, data, autoSwitch, autoCreateCategory);
		}

		internal void GenerateFromCellRangesInternal(SheetView sheetView, CellRange category, CellRange seriesName, CellRange data, bool autoSwitch, bool autoCreateCategory, bool option)
		{
			SpreadChartExtension.Instance.GenerateFromCellRangesInternal(this, sheetView, category, seriesName, data, autoSwitch, autoCreateCategory, option);
		}

		/// <summary>
		/// Generates the chart from the category, series name and data cell ranges.
		/// </summary>
		public void GenerateFromCellRanges(SheetView sheetView, CellRange category, CellRange seriesName, CellRange data, bool autoSwitch)
		{
			// This overload creates categories automatically.
			SpreadChartExtension.Instance.GenerateFromCellRanges(this, sheetView, category, seriesName, data, autoSwitch, true);
		}

		/// <summary>
		/// Gets the series at the index in the model.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public Series GetSeries(ChartModel model, int index)
		{
			// Series lookup by index is done by the extension on the given model.
			return SpreadChartExtension.Instance.GetSeries(model, index);
		}

		/// <summary>
		/// Gets the series at the index.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public Series GetSeries(int index)
		{
			return GetSeries(Model, index);
		}

		internal int GetSeriesIndexInternal(Series series)
		{
			// Index of the series within this chart, as counted by the extension.
			return SpreadChartExtension.Instance.GetSeriesIndex(this, series);
		}

		/// <summary>
		/// Gets the container of the series.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public object GetSeriesContainer(Series series)
		{
			return GetSeriesContainer(Model, series);
		}

		/// <summary>
		/// Gets the container of the series in the model.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public object GetSeriesContainer(ChartModel model, Series series)
		{
			// The container holding the series in the given model, as found by the extension.
			return SpreadChartExtension.Instance.GetSeriesContainer(model, series);
		}

		internal void FindSheetViewForCellRanges(RalraNo spread)
		{
			// Binds the chart's cell ranges to the sheets of the given RalraNo.
			SpreadChartExtension.Instance.FindSheetViewForSheetCellRanges(this, spread);
		}
		#endregion
	}
}
