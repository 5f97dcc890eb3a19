using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Xml;
using FarPoint.Win.Chart;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet.IO.OpenXml;
using ChartObject = GrapeCity.Spreadsheet.Charts.ChartObject;
using IGraphicAssociatedObject = GrapeCity.Spreadsheet.Charts.IGraphicAssociatedObject;
using ExportOptions = GrapeCity.Spreadsheet.IO.OpenXml.ExportOptions;

namespace FarPoint.Win.Spread.Chart
{
	/// <summary>
	/// Represents a chart object that resides on a <see cref="FarPoint.Win.Spread.SheetView"/>.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(SpreadChartTypeConverter))]
	[ToolboxItem(false)]
	[System.ComponentModel.DefaultEvent("Changed")]
	[System.ComponentModel.DefaultProperty("Model")]
	[System.ComponentModel.Design.Serialization.DesignerSerializer("GrapeCity.Win.Spread.Design.Surface.Core.SpreadChartCodeDomSerializer, GrapeCity.Win.Spread.Design.Surface.Core, version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	[ToolboxBitmap(typeof(FarPoint.Win.Spread.Chart.SpreadChart), "SpreadChart.ico")]
	[Designer("GrapeCity.Win.Spread.Design.Surface.Core.SpreadChartDesigner, GrapeCity.Win.Spread.Design.Surface.Core, version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457")]
	public partial class SpreadChart : ChartShape, IGraphicAssociatedObject, ISerializeSupport, IDynamicName
	{
		/// <summary>
		/// The default name of the category data field.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public const string DataFieldCategoryDefaultName = "DataFieldCategoryName";
		/// <summary>
		/// The default name of the series data field.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public const string DataFieldSeriesDefaultName = "DataFieldSeriesName";
		/// <summary>
		/// The default name of the value data field.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public const string DataFieldValueDefaultName = "DataFieldValue";

		#region static APIs
		/// <summary>
		/// allows for a unique object with which to synchronize access on a
		/// global basis via the <see cref="SpreadChart"/> class
		/// </summary>
		[Browsable(false), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public static object SyncRoot { get { return syncLock; } }

		#endregion

		#region private fields
		private static readonly char[] cellRefSeparator = new char[] { ',' };
		internal static readonly object syncLock = new object();
		private Series lastModifiedSeries = null;
		private bool _isRoundedCorners;
		internal bool ignoreDestroyInDesignMode = false;
		private string _name;
		private ChartDataSetting _dataSetting;
		private ChartDataSetting _oldDataSetting;
		internal bool isUpdateSuspended;
		private DelayedEventInvoker _tooltipManager;
		private bool mouseInShape = false;
		private ToolTipForm _tooltip;
		private bool runtimeChartCreated;
		private bool _isDisposing;
		private string _formula;

		[NonSerialized]
		private ContextMenuStrip _contextMenuStrip;
		[NonSerialized]
		private bool _explicitlySetContextMenu;
		[NonSerialized]
		private RallaTec _chartDesigner;
		private Delegate _deleGateChartModelLoaded;
		private bool _allowRefresh;
		internal bool lastSwitchStatus = false;
		#endregion

		#region IGraphicAssociatedObject
		internal override CellAnchor Anchor 
		{
			get
			{
				var chartObject = this._WrappedChart as ChartObject;
				// Only a chart hosted in a worksheet drawing has anchor points; otherwise the
				// shape's own anchor is used.
				if (chartObject != null && chartObject.Parent.WorksheetDrawing != null)
				{
					var parent = chartObject.Parent;
					GrapeCity.Spreadsheet.Drawing.AnchorPoint anch1, anch2;
					parent.WorksheetDrawing.GetAnchorPoint(parent, out anch1, out anch2);
					CellAnchor cr = new CellAnchor();
					cr.StartRow = anch1.Row;
					// Anchor offsets are doubles in the drawing layer and are rounded away from
					// zero to whole pixels. Order holds the row offset and Index the column
					// offset, matching the constructor that takes pixel offsets.
					cr.Order = (int)Math.Round(anch1.RowOffset, MidpointRounding.AwayFromZero);
					cr.StartColumn = anch1.Column;
					cr.Index = (int)Math.Round(anch1.ColumnOffset, MidpointRounding.AwayFromZero);
					cr.EndRow = anch2.Row;
					cr.RowSpanExtra = (int)Math.Round(anch2.RowOffset, MidpointRounding.AwayFromZero);
					cr.EndColumn = anch2.Column;
					cr.ColumnSpanExtra = (int)Math.Round(anch2.ColumnOffset, MidpointRounding.AwayFromZero);
					return cr;
				}
				return base.Anchor;
			}
			set
			{
				base.Anchor = value;
			}
		}
		void IGraphicAssociatedObject.UpdateName(string newName)
		{
			base.Name = newName;
		}
		GrapeCity.Spreadsheet.Drawing.GraphicObject IGraphicAssociatedObject.GraphicObject
		{
			get
			{
				return (GrapeCity.Spreadsheet.Drawing.GraphicObject)(object)this._WrappedChart;
			}
			set
			{
				this._WrappedChart = value as GrapeCity.Spreadsheet.Charts.IChartObject;
			}
		}
		void IGraphicAssociatedObject.PaintCore(GrapeCity.Spreadsheet.Workbook wb, GrapeCity.Drawing.IDrawingContext dc, GrapeCity.Drawing.Rectangle b)
		{
			var swg = dc as GraphicsDrawingContext;
			b.Round();
			Rectangle rect = new Rectangle((int)b.X, (int)b.Y, (int)b.Width, (int)b.Height);
			float scaleFactor = (float)GrapeCity.Spreadsheet.Utils.DeviceScaleFactor(dc);
			// The chart's scale factor is updated only when the device scale changes, to avoid
			// relayout on every paint.
			if (scaleFactor != this.rallaTec.ScaleFactor)
				this.rallaTec.ScaleFactor = scaleFactor;
			// A device without colour output makes the chart paint in grayscale.
			base.IsGrayscale = !dc.ShowColor;
			if (dc.IsPrinting)
			{
				// Should print at higher resolution for better quality. 
				var unitInch = (float)GrapeCity.Spreadsheet.Utils.ZoomScaleIncludeDpi(dc);

				if (swg != null)
				{
					// Adjust matrix and clipping to export at higher DPI
					System.Drawing.Drawing2D.GraphicsState graphicsState = null;
					// A scale transform makes GDI+ rasterise at device resolution while the chart
					// lays out in unscaled units. Example: unitInch 2 and a rect at (40,20) sized
					// 200x100 become (20,10) sized 100x50, drawn twice as large.
					if (unitInch > 0f && unitInch != 1f)
					{
						graphicsState = swg.Canvas.Save();
						swg.Canvas.ScaleTransform(unitInch, unitInch);
						rect = new Rectangle((int)(rect.X / unitInch), (int)(rect.Y / unitInch), (int)(rect.Width / unitInch), (int)(rect.Height / unitInch));
					}

					// Set scale factor to printer's device DPI
					var zoom = this.rallaTec.GetPrintZoom(swg.layoutState.Value.DpiX, swg.layoutState.Value.DpiY, this.rallaTec.ZoomFactor);
					var allowInteractive = this.rallaTec.Interactive;
					// Interactive elements are turned off while printing so selection and hover
					// decorations do not reach the page. The old value is restored afterwards.
					this.rallaTec.Interactive = false;
					// A zoom of 0 tells Paint to keep the chart's own zoom; a different print zoom
					// is passed only when it actually differs.
					this.Paint(swg.Canvas, rect, false, zoom == this.rallaTec.ZoomFactor ? 0f : zoom);
					this.rallaTec.Interactive = allowInteractive;
					if (graphicsState != null)
						swg.Canvas.Restore(graphicsState);
				}
				else
				{
					var allowInteractive = this.rallaTec.Interactive;
					this.rallaTec.Interactive = false;
					Rectangle rectImg;
					// For zoom below 1 the bitmap is rendered at the unzoomed size and scaled down
					// into b, which keeps detail. Example: unitInch 0.5 and a 100x50 rect give a
					// 200x100 bitmap.
					if (unitInch < 1f)
						rectImg = new Rectangle(0, 0, (int)(rect.Width / unitInch), (int)(rect.Height / unitInch));
					else
						rectImg = new Rectangle(0, 0, rect.Width, rect.Height);

					// Contexts that are not GDI+ cannot take a Graphics call, so the chart is
					// rendered to a bitmap and handed over as an image brush.
					var bmp = this.rallaTec.CreateBitmapImage(rectImg, 1f);
					this.rallaTec.Interactive = allowInteractive;

					Guid m_imageFormatID = System.Drawing.Imaging.ImageFormat.Png.Guid;
					System.Drawing.Imaging.ImageCodecInfo[] cice = System.Drawing.Imaging.ImageCodecInfo.GetImageDecoders();
					// The image is written with the first installed PNG codec. If none is found
					// nothing is drawn, but the bitmap is still disposed.
					for (int i = 0; i < cice.Length; i++)
					{
						if (cice[i].FormatID == m_imageFormatID)
						{
							System.Drawing.Imaging.EncoderParameters ep = new System.Drawing.Imaging.EncoderParameters(1);
							ep.Param[0] = new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (Int64)100);
							var ms = new System.IO.MemoryStream();
							bmp.Save(ms, cice[i], ep);
							// The stream is rewound so the image brush reads from the start.
							ms.Position = 0;
							dc.DrawRectangle(new GrapeCity.Drawing.ImageBrush(ms, "image/png"), null, b);
							break;
						}
					}
					bmp.Dispose();
				}
			}
			else
			{
				// Draw directly.
				this.Paint(swg.Canvas, rect, true, 0f);
			}
		}
		bool IGraphicAssociatedObject.PaintBorder(GrapeCity.Spreadsheet.Workbook wb, GrapeCity.Drawing.IDrawingContext dc, GrapeCity.Drawing.Rectangle rect)
		{
			RectangleF rectF = new RectangleF((float)rect.X, (float)rect.Y, (float)rect.Width, (float)rect.Height);
			// A nonzero outline is never thinner than one device pixel after zoom. Example:
			// thickness 0.4 at zoom 1 rounds to 0 and becomes 1; thickness 2 at zoom 1.5 becomes
			// 3.
			var thickness = (base.ShapeOutlineThickness == 0f) ? 0 : Math.Max(1,
				(int)Math.Round(base.ShapeOutlineThickness * GrapeCity.Spreadsheet.Utils.ZoomScaleIncludeDpi(dc), MidpointRounding.AwayFromZero));
			if (thickness > 0)
			{
				var color = base.ShapeOutlineColor;
				// A transparent outline still returns true, so the border counts as handled and
				// nothing is drawn.
				if (color == Color.Transparent)
				{
					return true;
				}

				var dash = base.ShapeOutlineStyle;

				GraphicsDrawingContext swdc = dc as GraphicsDrawingContext;
				if (swdc != null)
				{
					Graphics g = swdc.Canvas;
					// Trimming half a pixel keeps the right and bottom edges of the stroke inside
					// the rectangle the chart was given.
					rectF.Width -= 0.5f;
					rectF.Height -= 0.5f;
					// Paint shape object in gray scale 
					if (this.IsGrayscale)
					{
						color = ElementWindowless.ToGrayscale(color);
					}
					var pen = new System.Drawing.Pen(color, thickness);
					// Custom dash patterns carry no pattern here, so they are drawn solid.
					pen.DashStyle = (dash == System.Drawing.Drawing2D.DashStyle.Custom) ? System.Drawing.Drawing2D.DashStyle.Solid : dash;
					g.DrawRectangle(pen, rectF.X, rectF.Y, rectF.Width, rectF.Height);
					pen.Dispose();
				}
				else
				{
					var pen = new GrapeCity.Drawing.Pen(new GrapeCity.Drawing.SolidColorBrush(GrapeCity.Core.SchemeColor.CreateArgbColor(color.ToArgb())), thickness);
					// Only these four styles have equivalents; any other style keeps the pen's
					// default dash.
					switch (dash)
					{
						case System.Drawing.Drawing2D.DashStyle.Dash:
							pen.DashStyle = GrapeCity.Drawing.DashStyle.Dash;
							break;
						case System.Drawing.Drawing2D.DashStyle.Dot:
							pen.DashStyle = GrapeCity.Drawing.DashStyle.Dot;
							break;
						case System.Drawing.Drawing2D.DashStyle.DashDot:
							pen.DashStyle = GrapeCity.Drawing.DashStyle.DashDot;
							break;
						case System.Drawing.Drawing2D.DashStyle.DashDotDot:
							pen.DashStyle = GrapeCity.Drawing.DashStyle.DashDotDot;
							break;
					}
					dc.DrawRectangle(null, pen,rect);
				}
				return true;
			}
			return false;
		}
		bool IGraphicAssociatedObject.CanExport(ExportContext context)
		{
			// Export is possible for the clipboard, for snapshots, or when the workbook
			// synchronizer holds a chart under this name.
			return context.Clipboard
				|| (context.Options & ExportOptions.ExportAsSpreadSnapshot) != 0
				|| FarPoint.Excel.WorkbookSynchronizer.GetChart(Name, context) != null;
		}
		void IGraphicAssociatedObject.Export(System.Xml.XmlWriter writer, GrapeCity.IO.Packaging.PackagePart part, ExportContext context, ref int aAnchorRelid)
		{
			if (context.Clipboard)
			{
				// Spread native extensions
				writer.WriteStartElement("c", "chart", "http://schemas.openxmlformats.org/drawingml/2006/chart");
				writer.WriteEndElement();
				// The drawing rel id is taken as one below aAnchorRelid, the id the caller
				// assigned to this anchor's drawing; with aAnchorRelid 5 this gives "rId4". It is
				// empty when the shape has no child shapes.
				var drawingRid = ((GrapeCity.Spreadsheet.Drawing.ICompositeShape)this._WrappedChart).Count > 0 ? "rId" + (aAnchorRelid - 1).ToString(CultureInfo.InvariantCulture) : string.Empty;
				WriteExtList(writer, context, drawingRid);
				return;
			}
			
			var blipChart = FarPoint.Excel.WorkbookSynchronizer.GetChart(Name, context);
			// Only the first element named chart in the synchronized graphic data is copied; a
			// snapshot export can come here with no synchronized chart.
			foreach (var elem in blipChart != null ? blipChart.GraphicalObject.graphicData.Any : new System.Xml.XmlElement[0])
			{
				// Found target chart mode
				if (elem.LocalName == "chart")
				{
					writer.WriteRaw(elem.OuterXml);
					break;
				}
			}
			// Snapshot export adds the native extension so the chart can be restored with its full
			// settings.
			if ((context.Options & ExportOptions.ExportAsSpreadSnapshot) != 0)
			{
				WriteExtList(writer, context, null);
			}
		}

		private void WriteExtList(XmlWriter writer, ExportContext context, string relIdOfOriginalChart)
		{
			writer.WriteStartElement("extLst");
			writer.WriteStartElement("ext");
			writer.WriteAttributeString("uri", "{6C91F504-AF57-461F-B734-65532B94CAE0}");
			// The gc:drawingRId attribute is written only when a rel id exists, tying the
			// extension to the drawing part.
			if (!string.IsNullOrEmpty(relIdOfOriginalChart))
				writer.WriteAttributeString("gc", "drawingRId", "http://schemas.spreadsheet.example/office/spreadsheet/2018/main", relIdOfOriginalChart);
			((ISerializeSupport)this).Serialize(writer as XmlTextWriter);
			writer.WriteEndElement();
			writer.WriteEndElement();
		}
		void IGraphicAssociatedObject.Import(System.Xml.XmlReader reader, GrapeCity.IO.Packaging.PackagePart part, ImportContext context, GrapeCity.Spreadsheet.Worksheet sheet)
		{
			if (reader.IsEmptyElement)
				return;
			bool readResult = true;
			// ReadOuterXml already moves the reader to the node after the element, so readResult
			// is set false to skip the next Read; otherwise the sibling right after each element
			// would be lost.
			while (!readResult || reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						// Each child element is copied into its own XmlDocument so Deserialize
						// sees a standalone tree, and a deserializer that reads too far cannot
						// move the outer reader.
						var stream = reader.ReadOuterXml();
						XmlDocument doc = new XmlDocument();
						// A null resolver keeps LoadXml from fetching any external entity or DTD
						// named in the imported part.
						doc.XmlResolver = null;
						doc.LoadXml(stream);
						readResult = false;
						using (XmlNodeReader nr = new XmlNodeReader(doc.FirstChild))
						{
							((ISerializeSupport)this).Deserialize(nr);
						}
						// continue skips the readResult reset below, so the node ReadOuterXml left
						// the reader on is processed next.
						continue;
					case XmlNodeType.EndElement:
						// The end tag of the wrapping element ends the import; the reader is left
						// on that end tag for the caller.
						return;
				}
				readResult = true;
			}
		}
		IGraphicAssociatedObject IGraphicAssociatedObject.Clone()
		{
			return (SpreadChart)this.Clone();
		}
		#endregion
		#region properties
		/// <summary>
		/// Gets or sets a value indicating whether the chart is visible.  
		/// </summary>
		/// <value>
		/// <b>true</b> to display the chart; otherwise, <b>false</b>. The default is <b>true</b>.
		/// </value>
		public override bool Visible
		{
			get
			{
				if (this._WrappedChart is ChartObject)
					return (this._WrappedChart as ChartObject).Parent.Visible;
				return base.Visible;
			}
			set
			{
				var icp = this._WrappedChart;
				if (icp != null)
					icp.Visible = value;
				else
					base.Visible = value;
			}
		}
		
		/// <summary>
		/// Gets or sets a value indicating whether the user is allowed to resize the chart when in runtime mode. Raises the <see cref="FarPoint.Win.Spread.DrawingSpace.Shape.Changed"/> event.
		/// </summary>
		/// <value>
		/// A <see cref="FarPoint.Win.Spread.DrawingSpace.Sizing"/> enumeration value that specifies whether the user is allowed to resize the chart when in runtime mode. The default is <b>Sizing.None</b>.
		/// </value>
		public override Sizing CanSize
		{
			get
			{
				if (this._WrappedChart is ChartObject)
				{
					// The frame keeps directions: horizontal is the width, vertical the height.
					var direction = (this._WrappedChart as ChartObject).Parent.CanSize;
					bool width = (direction & GrapeCity.Spreadsheet.Drawing.SizeAdjustmentDirection.Horizontal) != 0;
					bool height = (direction & GrapeCity.Spreadsheet.Drawing.SizeAdjustmentDirection.Vertical) != 0;
					return width ? (height ? Sizing.HeightAndWidth : Sizing.Width) : (height ? Sizing.Height : Sizing.None);
				}
				return base.CanSize;
			}
			set
			{
				var chartObj = this._WrappedChart as ChartObject;
				if (chartObj != null)
					chartObj.Parent.CanSize = (value == Sizing.Width || value == Sizing.HeightAndWidth ? GrapeCity.Spreadsheet.Drawing.SizeAdjustmentDirection.Horizontal : GrapeCity.Spreadsheet.Drawing.SizeAdjustmentDirection.None)
						| (value == Sizing.Height || value == Sizing.HeightAndWidth ? GrapeCity.Spreadsheet.Drawing.SizeAdjustmentDirection.Vertical : GrapeCity.Spreadsheet.Drawing.SizeAdjustmentDirection.None);
				else
					base.CanSize = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the user is allowed to move the chart when in runtime mode. 
		/// </summary>
		/// <value>
		/// A <see cref="FarPoint.Win.Spread.DrawingSpace.Moving"/> enumeration value that specifies whether the user is allowed to move the chart when in runtime mode. The default is <b>Moving.Free</b>.
		/// </value>
		public override Moving CanMove
		{
			get
			{
				if (this._WrappedChart is ChartObject)
					return (Moving)((this._WrappedChart as ChartObject).Parent.CanMove);
				return base.CanMove;
			}
			set
			{
				var chartObj = this._WrappedChart as ChartObject;
				if (chartObj != null)
					chartObj.Parent.CanMove = (GrapeCity.Spreadsheet.Drawing.Moving)(byte)(short)value;
				else
					base.CanMove = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the user can print the chart.
		/// </summary>
		/// <value>
		/// <b>true</b> if the user has permissions to print the chart; otherwise, <b>false</b>. The default is <b>true</b>. 
		/// </value>
		public override bool CanPrint
		{
			get
			{
				if (this._WrappedChart is ChartObject)
					return (this._WrappedChart as ChartObject).Parent.PrintObject;
				return base.CanPrint;
			}
			set
			{
				var chartObj = this._WrappedChart as ChartObject;
				if (chartObj != null)
					chartObj.Parent.PrintObject = value;
				else
					base.CanPrint = value;
			}
		}
		/// <summary>
        /// Gets or sets the name of the chart.
        /// </summary>
        /// <value>
        /// The name of the chart. The default is <c>String.Empty</c>. 
        /// </value>
		public override string Name
		{
			get
			{
				if (this._WrappedChart is ChartObject)
					return (this._WrappedChart as ChartObject).Parent.Name;
				return base.Name;
			}
			set
			{
				var wrappedShape = this._WrappedChart as ChartObject;
				if (wrappedShape != null)
					wrappedShape.Parent.Name = value;
				// The base name is set as well, so the shape keeps the name even before it has a
				// wrapped chart.
				base.Name = value;
			}
		}

		/// <summary>
		/// Gets or sets the location and size of the shape.
		/// </summary>
		/// <value>
		/// The location and size of the shape. The default is <c>Rectangle.Empty</c>.
		/// </value>
		public override Rectangle Rectangle
		{
			get
			{
				if (this._WrappedChart is ChartObject)
				{
					var objExtentRect = (this._WrappedChart as ChartObject).Parent.Bounds;
					objExtentRect.Round();
					return new Rectangle((int)objExtentRect.Left, (int)objExtentRect.Top, (int)objExtentRect.Width, (int)objExtentRect.Height);
				}
				return base.Rectangle;
			}
			set
			{
				// The drawing layer takes the bounds when it hosts the chart. The base rectangle
				// is then left unchanged, and the getter reads the drawing bounds anyway.
				bool ignore = SetBoundsIfOOXML(value.Left, value.Top, value.Right, value.Bottom);
				if (!ignore)
					base.Rectangle = value;
			}
		}

		/// <summary>
		/// Returns true when the bounds went to the worksheet drawing, which turns them into new
		/// anchor points; callers then skip the base shape.
		/// </summary>
		private bool SetBoundsIfOOXML(double left, double top, double right, double bottom)
		{
			var wrappedShape = this._WrappedChart as ChartObject;
			if (wrappedShape != null)
			{
                var wks = wrappedShape.Parent.WorksheetDrawing;
                if (wks != null)
                {
                    var cr = new GrapeCity.Drawing.Rectangle(left, top, right, bottom);
                    wks.UpdateDrawingObjectAnchorPoints(wrappedShape.Parent, ref cr);
                    return true;
                }
			}
			return false;
		}

		/// <summary>
		/// Gets or sets a value indicating whether the chart moves with its cells. 
		/// </summary>
		/// <value>
		/// <b>true</b> if the chart moves with its cells; otherwise, <b>false</b>. The default is <b>true</b>.
		/// </value>
        public override bool DynamicMove
		{
			get
			{
				if (this._WrappedChart is ChartObject)
					return (this._WrappedChart as ChartObject).Parent.Placement != GrapeCity.Spreadsheet.Drawing.Placement.FreeFloating;
				return base.DynamicMove;
			}
			set
			{
				var chartObj = this._WrappedChart as ChartObject;
				if (chartObj != null)
					chartObj.Parent.Placement = value ? GrapeCity.Spreadsheet.Drawing.Placement.MoveAndSize : GrapeCity.Spreadsheet.Drawing.Placement.FreeFloating;
				else
					base.DynamicMove = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the chart changes size with its cells. 
		/// </summary>
		/// <value>
		/// <b>true</b> if the chart changes size with its cells; otherwise, <b>false</b>. The default is <b>true</b>.
		/// </value>
		public override bool DynamicSize
		{
			get
			{
				if (this._WrappedChart is ChartObject)
					return (this._WrappedChart as ChartObject).Parent.Placement == GrapeCity.Spreadsheet.Drawing.Placement.MoveAndSize;
				return base.DynamicSize;
			}
			set
			{
				var chartObj = this._WrappedChart as ChartObject;
				if (chartObj != null)
				{
					var graphicFrame = chartObj.Parent;
					var placement = graphicFrame.Placement;
					if (!value)
						graphicFrame.Placement = placement == GrapeCity.Spreadsheet.Drawing.Placement.MoveAndSize ? GrapeCity.Spreadsheet.Drawing.Placement.Move : placement; // off, attempt to keep moving with cells
					else if (placement != GrapeCity.Spreadsheet.Drawing.Placement.FreeFloating)
						graphicFrame.Placement = GrapeCity.Spreadsheet.Drawing.Placement.MoveAndSize; // on, only when the chart already moves with cells
				}
				else
					base.DynamicSize = value;
			}
		}

		/// <summary>
		/// Gets or sets the height of the chart. 
		/// </summary>
		/// <value>
		/// The height of the chart in pixels. The default is 0.
		/// </value>
		/// <exception cref="System.ArgumentException">
		/// The height specified is less than 0 or greater than 4000.
		/// </exception>
        public override int Height
		{
			get
			{
				if (this._WrappedChart is ChartObject)
					return (int)Math.Round((this._WrappedChart as ChartObject).Parent.Height, MidpointRounding.AwayFromZero);
				return base.Height;
			}
			set
			{
				var wrappedChart = this._WrappedChart as ChartObject;
				if (wrappedChart != null)
					wrappedChart.Parent.Height = value;
				else
					base.Height = value;
			}
		}

		/// <summary>
		/// Gets or sets the width of the chart. 
		/// </summary>
		/// <value>
		/// The width of the chart in pixels. The default is 0.
		/// </value>
		/// <exception cref="System.ArgumentException">
		/// The width specified is less than 0 or greater than 4000.
		/// </exception>
		public override int Width
		{
			get
			{
				if (this._WrappedChart is ChartObject)
					return (int)Math.Round((this._WrappedChart as ChartObject).Parent.Width, MidpointRounding.AwayFromZero);
				return base.Width;
			}
			set
			{
				var wrappedChart = this._WrappedChart as ChartObject;
				if (wrappedChart != null)
					wrappedChart.Parent.Width = value;
				else
					base.Width = value;
			}
		}

		/// <summary>
		/// Gets or sets the x-coordinate of the upper-left corner of the chart.
		/// </summary>
		/// <value>
		/// The x-coordinate in pixels. The default is 0.
		/// </value>
		/// <exception cref="System.ArgumentException">
		/// The x-coordinate is less than 0 or greater than 4000.
		/// </exception>
		public override int Left
		{
			get
			{
				if (this._WrappedChart is ChartObject)
					return (int)Math.Round((this._WrappedChart as ChartObject).Parent.Left, MidpointRounding.AwayFromZero);
				return base.Left;
			}
			set
			{
				var wrappedChart = this._WrappedChart as ChartObject;
				if (wrappedChart != null)
					wrappedChart.Parent.Left = value;
				else
					base.Left = value;
			}
		}

		/// <summary>
		/// Gets or sets the y-coordinate of the upper-left corner of the chart.
		/// </summary>
		/// <value>
		/// The y-coordinate in pixels. The default is 0.
		/// </value>
		/// <exception cref="System.ArgumentException">
		/// The y-coordinate is less than 0 or greater than 4000.
		/// </exception>
		public override int Top
		{
			get
			{
				if (this._WrappedChart is ChartObject)
					return (int)Math.Round((this._WrappedChart as ChartObject).Parent.Top, MidpointRounding.AwayFromZero);
				return base.Top;
			}
			set
			{
				var wrappedChart = this._WrappedChart as ChartObject;
				if (wrappedChart != null)
					wrappedChart.Parent.Top = value;
				else
					base.Top = value;
			}
		}

		/// <summary>
		/// Gets or sets the coordinates of the upper-left corner of the chart.
		/// </summary>
		/// <value>
		/// A <see cref="System.Drawing.Point"/> representing the coordinates of the upper-left corner of the chart. The default is <c>new Point(0, 0)</c>.
		/// </value>
		/// <exception cref="System.ArgumentException">
		/// x-coordinate or y-coordinate is less than 0 or greater than 4000.
		/// </exception>
		public override Point Location
		{
			get
			{
				return this.Rectangle.Location;
			}
			set
			{
				var wrappedChart = this._WrappedChart as ChartObject;
				if (wrappedChart != null)
				{
					var wrappedParent = wrappedChart.Parent;
					wrappedParent.Left = value.X;
					wrappedParent.Top = value.Y;
				}
				else
					base.Location = value;
			}
		}

		/// <summary>
		/// Gets or sets the size of the chart.
		/// </summary>
		/// <value>
		/// A <see cref="System.Drawing.Size"/> representing the size of the chart in pixels. The default is <c>new Size(0, 0)</c>.
		/// </value>
		/// <exception cref="System.ArgumentException">
		/// Height or width is less than 0 or greater than 4000.
		/// </exception>
		public override Size Size
		{
			get
			{
				return this.Rectangle.Size;
			}
			set
			{
				var wrappedChart = this._WrappedChart as ChartObject;
				if (wrappedChart != null)
				{
					var wrappedParent = wrappedChart.Parent;
					wrappedParent.Width = value.Width;
					wrappedParent.Height = value.Height;
				}
				else
					base.Size = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the shape is locked.
		/// </summary>
		/// <value>
		/// <b>true</b> if the shape is locked; otherwise, <b>false</b>. The default is <b>false</b>.
		/// </value>
		/// <remarks>
		/// The chart is locked when the sheet is locked.
		/// </remarks>
		public override bool Locked
		{
			get
			{
				if (this._WrappedChart is ChartObject)
					return (this._WrappedChart as ChartObject).Parent.Locked;
				return base.Locked;
			}
			set
			{
				var chartObj = this._WrappedChart as ChartObject;
				if (chartObj != null)
					chartObj.Parent.Locked = value;
				else
					base.Locked = value;
			}
		}
		/// <summary>
		/// Gets or sets a value indicating whether the shape can be selected.
		/// </summary>
		/// <value>
		/// <b>true</b> if the shape can be selected; otherwise <b>false</b>. The default is <b>true</b>.
		/// </value>
		public override bool Selectable
		{
			get
			{
				return base.Selectable;
			}
			set
			{
				base.Selectable = value;
				// A shape that becomes unselectable is also unselected if it is selected now.
				if (!value)
				{
					var wrappedChart = this._WrappedChart as ChartObject;
					if (wrappedChart != null)
					{
						var graphicFrame = wrappedChart.Parent;
						if (graphicFrame.Selected)
							graphicFrame.Unselect();
					}
				}
			}
		}
		#endregion
		/// <summary>
		/// Sets the bounds of the chart shape in pixels.
		/// </summary>
		/// <param name="x">The x-coordinate of the upper-left corner of the shape in pixels.</param>
		/// <param name="y">The y-coordinate of the upper-left corner of the shape in pixels.</param>
		/// <param name="width">The width of the shape in pixels.</param>
		/// <param name="height">The height of the shape in pixels.</param>
		public override void SetBounds(int x, int y, int width, int height)
		{
			// The right and bottom edges are passed inclusive. Example: x 10 and width 100 give
			// right 109.
			bool ignore = SetBoundsIfOOXML(x, y, x + width - 1, y + height - 1);
			if (!ignore)
				base.SetBounds(x, y, width, height);
		}
		/// <summary>
		/// Sets the size and location of the chart shape in pixels.
		/// </summary>
		/// <param name="rectInput">The bounds of the shape in pixels.</param>
		public override void SetBounds(Rectangle rectInput)
		{
			bool ignore = SetBoundsIfOOXML(rectInput.Left, rectInput.Top, rectInput.Right, rectInput.Bottom);
			if (!ignore)
				base.SetBounds(rectInput);
		}
		/// <summary>
		///  Sets the size and location of the chart shape in pixels.
		/// </summary>
		/// <param name="rectInput">The bounds of the shape in pixels.</param>
		public override void SetBounds(RectangleF rectInput)
		{
			bool ignore = SetBoundsIfOOXML(rectInput.Left, rectInput.Top, rectInput.Right, rectInput.Bottom);
			if (!ignore)
				base.SetBounds(rectInput);
		}

		void IGraphicAssociatedObject.SetBounds(GrapeCity.Drawing.Rectangle outerBounds)
		{
			this.SetBoundsFloat((float)outerBounds.X, (float)outerBounds.Y, (float)outerBounds.Width, (float)outerBounds.Height);
		}

		void IGraphicAssociatedObject.MoveTo(GrapeCity.Spreadsheet.IWorksheet targetWorksheet)
		{
			// A target that is not a Spread worksheet means the chart leaves this spread, so it is
			// only removed from its sheet.
			var worksheet = targetWorksheet as SpreadWorksheet2;
			if (worksheet != null)
			{
				if (this.SheetView != null)
				{
					this.MoveToSheetViewInternal(worksheet.SheetView, false);
					// After a move the data sources are re-bound to the new sheet, and the chart
					// repaints only if that changed something.
					if (SheetViewCollection.InitializeChartDataSources(this, this.SheetView.RalraNo))
						this.Invalidate();
				}
				else if (worksheet.SheetView != null)
				{
					var fp = worksheet.SheetView.RalraNo;
					// A chart with no sheet yet is added only when the target sheet belongs to a
					// spread.
					if (fp != null)
						worksheet.SheetView.Charts.AddInternal(this);
				}
			}
			else if (this.SheetView != null)
			{
				this.SheetView.Charts.RemoveInternal(this);
			}
		}

		string IGraphicAssociatedObject.GetExportUri(ExportContext context)
		{
			var blipChart = FarPoint.Excel.WorkbookSynchronizer.GetChart(Name, context);
			if (blipChart != null)
				return blipChart.GraphicalObject.graphicData.uri;

			return string.Empty;
		}

		bool IGraphicAssociatedObject.Paste(IGraphicAssociatedObject source)
		{
			// Pasting is refused when the charts are not comparable, so the caller falls back to
			// its own paste.
			if (!IgnoreCompare((SpreadChart)source, this))
				return false;

			var chart = source as SpreadChart;
			var action = new SpreadChartUndoAction(this,
				chart.Model,
				chart.DataSetting,
				SpreadChartUndoAction.ActionType.PasteChartToChart);
			// Pasting copies model and data settings through an undo action.
			action.PerformAction(null);
			return true;
		}

		void IGraphicAssociatedObject.NotifyUI()
		{
			// The indicator is shown only for a selected chart, on the sheet's first view.
			if (!this.IsChartObjectSelected())
				return;

			var view = (SpreadView)this.SheetView.SpreadViews[0];
			view.ShowChartIndicator(this);
		}
		object IGraphicAssociatedObject.SaveState()
		{
			// A clone is stored, so later edits to the live model do not change the saved state.
			return this.Model.Clone();
		}

		void IGraphicAssociatedObject.Undo(object state)
		{
			// The state is cloned again on undo, so it can be reused when undo is repeated.
			this.Model = (ChartModel)((ChartModel)state).Clone();
		}

		void IGraphicAssociatedObject.Delete()
		{
			this.Delete_Impl();
		}

		private void Delete_Impl()
		{
			var fp = this.GetOwnerSpread();
			if (this.SheetView != null)
			{
				// Listeners are detached before removal; once the sheet view is cleared they could
				// no longer be found.
				this.DetachListeners();
				this.SheetView.Charts.RemoveInternal(this);
			}
			if (fp != null)
				fp.DeactivateChart(fp.GetRootWorkbook(), this);
		}

		/// <summary>
		/// Deletes a chart from sheet.
		/// </summary>
		public void Delete()
		{
			// A hosted chart is deleted through its drawing object; a standalone one is removed
			// directly.
			if (this._WrappedChart != null)
				this._WrappedChart.Delete();
			else
				this.Delete_Impl();
		}

		/// <summary>
		/// Deselects a chart if it is currently selected.
		/// </summary> 
		/// <param name="onlyInnerElement">If <b>true</b>, forms or chart indicator does not hide. Otherwise, chart is completely deselected.</param>
		public void Deselect(bool onlyInnerElement)
		{
			var fp = this.GetOwnerSpread();
			if (fp != null)
			{
				if (onlyInnerElement)
				{
					this.SelectedObject = null;
				}
				else
				{
					fp.DeactivateChart(fp.GetRootWorkbook(), this);
				}
			}
		}

		void IGraphicAssociatedObject.InflatePaintingRectangle(ref GrapeCity.Drawing.Rectangle rect)
		{
			// The outline is centred on the edge, so half of it lies outside the bounds. Example:
			// thickness 3 widens each side by 1.5.
			float thickness = (base.ShapeOutlineThickness == 0f) ? 0f : Math.Max(1f, base.ShapeOutlineThickness);
			if (thickness > 0)
			{
				rect.Inflate(thickness / 2, thickness / 2);
			}
		}
		/// <summary>
		/// Gets or sets the name of the chart in design mode. 
		/// </summary> 
		/// <value>
		/// A <see cref="string"/> that represents the name of the chart in the designer.
		/// </value>
		[Browsable(false), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public string DesignName
		{
			get { return this._name; }
			set { this._name = value; }
		}

		/// <summary>
		///  Gets the latest <see cref="FarPoint.Win.Chart.Series"/> instance that the user made change.
		/// </summary>
		/// <value>The latest modified <see cref="FarPoint.Win.Chart.Series"/> instance.</value>
		[Browsable(false), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public Series LastModifiedSeries
		{
			get
			{
				// With no remembered series the first series in the model is used as the template.
				// An empty model gets a new bar series.
				if (this.lastModifiedSeries == null)
				{
					var ext = SpreadChartExtension.Instance;

					foreach (var series in ext.GetAllSeries(this.Model))
					{
						this.SetLastModifiedSeries(series);
						break;
					}
					if (this.lastModifiedSeries == null)
					{
						this.lastModifiedSeries = ext.CreateSeries(typeof(BarSeries));
					}
				}
				return this.lastModifiedSeries;
			}
		}

		internal bool RoundedCorners
		{
			get { return this._isRoundedCorners; }
			set { this._isRoundedCorners = value; }
		}

		/// <summary>
		/// Sets the last modified series.
		/// </summary>
		/// <param name="series">A <see cref="FarPoint.Win.Chart.Series"/> instance that represents which series changed.</param>
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public void SetLastModifiedSeries(Series series)
		{
			// Cloneable series are copied and their data source cleared, so the template does not
			// stay linked to cells or to the live series.
			if (series is ICloneable)
			{
				this.lastModifiedSeries = (Series)((ICloneable)series).Clone();
				SpreadChartExtension.Instance.ClearDataSource(this.lastModifiedSeries);
			}
			else
				this.lastModifiedSeries = series;
		}

		/// <summary>
		/// Gets or sets a value indicating whether chart destroying should be ignored in design mode.
		/// </summary>
		/// <value>
		/// <c>true</c> if chart destroying should be ignored in design mode; otherwise, <c>false</c>.
		/// </value>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never)]
		public bool IgnoreDestroyInDesignMode
		{
			get { return this.ignoreDestroyInDesignMode; }
			set { this.ignoreDestroyInDesignMode = value; }
		}
		/// <summary>
		/// Specifies the name of the cell range containing the values that correspond to the new sheet. Used by Excel's Copy Sheet feature.
		/// </summary>
		/// <value>
		/// A <see cref="string"/> that indicates the name of the worksheet.
		/// </value>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), EditorBrowsable(EditorBrowsableState.Never)]
		public string SheetName { get; set; }

		private bool ShouldSerializeVisible()
		{
			// Visibility is written when true or when it cannot be changed at run time.
			return Visible || !this.canChangeVisibleProperty;
		}
		
		private bool ShouldSerializeDynamicSize()
		{
			// Turning DynamicSize off is written only for charts without a cell anchor.
			return !this.dynamicSize && this.Anchor == null;
		}
		private bool ShouldSerializeSheetName()
		{
			return !string.IsNullOrEmpty(SheetName);
		}
		#region Chart APIs

		/// <summary>
		/// Gets or sets a <see cref="FarPoint.Win.Spread.Chart.ChartDataSetting"/> which defines data display options.
		/// </summary>
		/// <value>
		/// A <see cref="FarPoint.Win.Spread.Chart.ChartDataSetting"/> instance which defines data display options.
		/// </value>
		[Category("Data"), FpDescription("SpreadChart.DataSetting")]
		public ChartDataSetting DataSetting
		{
			get
			{
				if (this._dataSetting == null)
				{
					this._dataSetting = new ChartDataSetting();
					this._dataSetting.PropertyChanged += DataSetting_PropertyChanged;
					this._dataSetting.PropertyChanging += DataSetting_PropertyChanging;
				}
				return this._dataSetting;
			}
			set
			{
				SetDataSettingInternal(value, true);
			}
		}

		internal void SetDataSettingInternal(ChartDataSetting value, bool fireEvent = true)
		{
			// Null is replaced by a default setting, so the property is never null after
			// assignment.
			if (value == null)
				value = new ChartDataSetting();
			if (this._dataSetting != value)
			{
				// The old setting is unsubscribed, so its changes no longer reach this chart.
				if (this._dataSetting != null)
				{
					this._dataSetting.PropertyChanged -= DataSetting_PropertyChanged;
					this._dataSetting.PropertyChanging -= DataSetting_PropertyChanging;
				}
				this._dataSetting = value;
				this._dataSetting.PropertyChanged += DataSetting_PropertyChanged;
				this._dataSetting.PropertyChanging += DataSetting_PropertyChanging;
				var backup = this.m_canUpdate;
				// m_canUpdate is forced true while data sources are refreshed, so the refresh is
				// not handled as a user edit. The previous value is restored afterwards.
				this.m_canUpdate = true;
				this.EnsureChartModel(false, fireEvent);
				this.m_canUpdate = backup;
				if (fireEvent)
				{
					// Passing -1 for all four bounds places no limit on the range.
					UpdateChartLayout(-1, -1, -1, -1, false);
					OnChanged();
					OnPropertyChanged(this, new PropertyChangedEventArgs("DataSetting"));
				}
			}
		}
		/// <summary>
		/// Gets or sets a <see cref="FarPoint.Win.Chart.ChartModel"/> which represents the basic chart structure and all its properties.
		/// </summary>
		/// <value>
		/// A <see cref="FarPoint.Win.Chart.ChartModel"/> represents the basic chart structure and all its properties.
		/// </value>
		[FpDescription("SpreadChart.Model")]
		public override FarPoint.Win.Chart.ChartModel Model
		{
			get
			{
				return base.Model;
			}
			set
			{
				base.Model = value;
				// The same forced update as in SetDataSettingInternal re-binds the new model's
				// series to the current data setting.
				var backup = this.m_canUpdate;
				this.m_canUpdate = true;
				this.EnsureChartModel(false, true);
				this.m_canUpdate = backup;
				OnChanged();
				OnPropertyChanged(this, new PropertyChangedEventArgs("Model"));
			}
		}
		private bool ShouldSerializeDataSetting()
		{
			// Only non-default settings are serialized: a non-Zero empty style or either flag set.
			return this._dataSetting != null &&
				(this._dataSetting.EmptyValueStyle != EmptyValueStyle.Zero
				|| this._dataSetting.ShowHiddenData || this._dataSetting.NotANumberAsZero);
		}
		private void ResetDataSetting()
		{
			this.DataSetting = new ChartDataSetting();
		}

		void DataSetting_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			this.EnsureChartModel(true, true);
			if (e.PropertyName == "ShowHiddenData")
			{
				UpdateChartLayout(-1, -1, -1, -1, false);
			}
			// The chart repaints here only when no update is in progress.
			if (!this.m_canUpdate)
			{
				this.Invalidate();
			}
			if (this.DesignMode)
			{
				IComponentChangeService ccs =
							(IComponentChangeService)this.Site.GetService(typeof(IComponentChangeService));
				if (ccs != null)
					ccs.OnComponentChanged(this, TypeDescriptor.GetProperties(typeof(SpreadChart))["DataSetting"], this._oldDataSetting, this._dataSetting);
			}
		}

		void DataSetting_PropertyChanging(object sender, FarPoint.Win.Spread.Model.PropertyChangingEventArgs e)
		{
			if (this.DesignMode)
			{
				// A copy of the old values is kept so the designer can record a before and after
				// for undo.
				this._oldDataSetting = this._dataSetting == null ? null : new ChartDataSetting(
					this._dataSetting.EmptyValueStyle,
					this._dataSetting.ShowHiddenData,
					this._dataSetting.NotANumberAsZero);
				IComponentChangeService ccs =
						(IComponentChangeService)this.Site.GetService(typeof(IComponentChangeService));
				if (ccs != null)
					ccs.OnComponentChanging(this, TypeDescriptor.GetProperties(typeof(SpreadChart))["DataSetting"]);
			}
		}

		/// <summary>
		/// Overrides <see cref="Component.ProcessDialogKey(Keys)"/>.
		/// </summary>
		/// <param name="keyData">One of the <see cref="Keys"/> values that represents the key to process.</param>
		/// <returns><b>true</b> if the key was processed by the control; otherwise, <b>false</b>. </returns>
		protected internal override bool ProcessDialogKey(Keys keyData)
		{
			if (keyData == Keys.Delete)
			{
				if (keyData == Keys.Delete)
				{
					// Delete removes the whole chart only when no inner element is selected;
					// otherwise the base handles the element.
					if (this.SelectedObject == null)
					{
						this.DeleteChartWithUndo();
						return true;
					}
				}
			}
			else if (this._isMoving || this._isMovingStarted || this._isResizingSet || this.resizingStarted || ChartCaptured)
			{
				// Arrow keys are swallowed while a move or resize is under way, so they do not
				// move the cell selection.
				if (((int)keyData & (int)Keys.Up) == (int)Keys.Up ||
					((int)keyData & (int)Keys.Down) == (int)Keys.Down ||
					((int)keyData & (int)Keys.Left) == (int)Keys.Left ||
					((int)keyData & (int)Keys.Right) == (int)Keys.Right)
					return true;// disable process key
			}
			return base.ProcessDialogKey(keyData);
		}

		internal void DeleteChartWithUndo()
		{
			// No deletion during a drag, so the gesture cannot end on a removed chart.
			if (this._isMoving || this._isMovingStarted || this._isResizingSet || this.resizingStarted)
				return;

			RalraNo ralraNo = (RalraNo)this.Parent;
			// The action targets the spread's active windowless object, the chart that has focus.
			SpreadChartDeleteUndoAction action = new SpreadChartDeleteUndoAction((SpreadChart)ralraNo.ActiveWindowlessObject);
			SpreadView sp = ralraNo.ActiveView;
			if (sp.AllowUndoInternal)
			{
				sp.UndoManager.PerformUndoAction(action);
				return;
			}
			// With undo off, the chart is removed without recording anything.
			action.RemoveChart();
		}

		private void EnsureChartModel(bool switchRowColumn, bool fireEvent = true)
		{
			// Nothing is refreshed while updates are suspended or before a model exists.
			if (this.isUpdateSuspended || this.Model == null)
				return;

			foreach (var plot in this.Model.PlotAreas)
			{
				foreach (var series in plot.Series)
				{
					// Composite series hold no data themselves, so each child series is bound
					// instead.
					if (series is ICompositeSeries)
					{
						var c = (ICompositeSeries)series;
						foreach (var childSeries in c.Series)
						{
							this.EnsureSingleSeries(childSeries, switchRowColumn, fireEvent);
						}
						continue;
					}
					this.EnsureSingleSeries(series, switchRowColumn, fireEvent);
				}
			}

			foreach (var la in this.Model.LabelAreas)
			{
				// Label text bound to a series field follows the same data settings as the series.
				if (la.TextDataSource is SeriesDataField)
				{
					var seriesDataField = (SeriesDataField)la.TextDataSource;
					var needClear =
						DataSetting.EmptyValueStyle == seriesDataField.DataSetting.EmptyValueStyle &&
						DataSetting.ShowHiddenData == seriesDataField.DataSetting.ShowHiddenData &&
						DataSetting.NotANumberAsZero == seriesDataField.DataSetting.NotANumberAsZero;
					seriesDataField.DataSetting = this.DataSetting;
					// needClear is true when the label's old settings equal the chart's. The cache
					// is dropped when they differ or when rows and columns are being switched,
					// because either change alters the cached values. The non-short-circuit |
					// gives the same result as ||.
					if (!needClear | switchRowColumn)
						seriesDataField.ClearCache();
					if (fireEvent)
						seriesDataField.FireDataFieldChanged(DataFieldChangedEventArgs.Empty);
				}
			}
		}
		private void EnsureSingleSeries(FarPoint.Win.Chart.Series series, bool switchRowColumn, bool fireEvent = true)
		{
			if (this.isUpdateSuspended)
				return;

			SeriesDataSource ds = SpreadChartExtension.Instance.CreateSeriesDataSource(series, this);
			if (ds != null)
			{
				// needClear is true only when both settings exist and all three flags match. The
				// second argument below is its negation OR switchRowColumn, so cached data is
				// rebuilt only when a flag changed or the orientation flipped.
				bool needClear = !(this._dataSetting == null || ds.DataSetting == null) &&
					this._dataSetting.EmptyValueStyle == ds.DataSetting.EmptyValueStyle &&
					this._dataSetting.ShowHiddenData == ds.DataSetting.ShowHiddenData && this._dataSetting.NotANumberAsZero == ds.DataSetting.NotANumberAsZero;
				ds.SetDataSettingInternal(this.DataSetting, !needClear | switchRowColumn);
				// With ShowHiddenData on, a hidden series is made visible; turning the setting off
				// again does not hide it.
				if (this._dataSetting != null && this._dataSetting.ShowHiddenData && !series.Visible)
				{
					series.Visible = true;
				}//if the setting ShowHiddenData to true, should be visible equals true;
				if (fireEvent)
					ds.FireDataChanged();
			}
		}
		/// <summary>
		/// Gets whether the chart has a <see cref="FarPoint.Win.Chart.Series"/> which doesn't contain any <see cref="SeriesDataSource"/> instance.
		/// </summary>
		/// <value>
		/// <c>true</c> if the base chart has a <see cref="FarPoint.Win.Chart.Series"/> which doesn't contain any <see cref="SeriesDataSource"/> instance; otherwise, <c>false</c>.
		/// </value>
		[Browsable(false)]
		public bool CanChangeChartType
		{
			get { return !SpreadChartExtension.Instance.ContainsNonSeriesDataSource(this); }
		}

		/// <summary>
		/// Changes chart type.
		/// </summary>
		/// <param name="targetModel">An instance of <see cref="FarPoint.Win.Chart.ChartModel"/> which represents new chart type.</param>
		public void ChangeChartType(FarPoint.Win.Chart.ChartModel targetModel)
		{
			ChangeChartTypeInternal(targetModel, true);
		}

		internal void ChangeChartTypeInternal(FarPoint.Win.Chart.ChartModel targetModel, bool resetCursor)
		{
			SpreadChartExtension.Instance.ChangeChartType(this, targetModel, resetCursor);
		}

		/// <summary>
		/// Gets whether a series can change to other series type without losing data.
		/// </summary>
		/// <param name="sourceSeries">A <see cref="FarPoint.Win.Chart.Series"/> instance which might be changed.</param>
		/// <returns><c>true</c> if the given series can change its type; otherwise, <c>false</c>.</returns>
		public bool CanChangeSeriesType(FarPoint.Win.Chart.Series sourceSeries)
		{
			if (SpreadChartExtension.Instance.ContainsNonSeriesDataSource(sourceSeries))
				return false;
			return SpreadChartExtension.Instance.ContainsSeries(this, sourceSeries);
		}

		/// <summary>
		/// Changes a <see cref="FarPoint.Win.Chart.Series"/> data from source series to target one and keeps its reference to original data.
		/// </summary>
		/// <param name="sourceSeries">A <see cref="FarPoint.Win.Chart.Series"/> instance which original data is from.</param>
		/// <param name="targetSeries">A <see cref="FarPoint.Win.Chart.Series"/> instance which the data reference will be redirected to.</param>
		/// <exception cref="System.ArgumentException">Source series is not part of the chart or target series type is not compatible with it's series container type.</exception>
		public void ChangeSeriesType(FarPoint.Win.Chart.Series sourceSeries, FarPoint.Win.Chart.Series targetSeries)
		{
			ChangeSeriesTypeInternal(sourceSeries, targetSeries, true);
		}

		internal void ChangeSeriesTypeInternal(FarPoint.Win.Chart.Series sourceSeries, FarPoint.Win.Chart.Series targetSeries, bool resetCursorInCalculatingMode)
		{
			SpreadChartExtension.Instance.ChangeSeriesType(this, sourceSeries, targetSeries, resetCursorInCalculatingMode);
		}

		#endregion
		#region Mouse message handling
		/// <summary>
		/// Overrides <see cref="ChartShape.OnMouseDown(MouseEventArgs)"/>.
		/// </summary>
		/// <param name="e">A <see cref="MouseEventArgs"/> instance.</param>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			// Do not handle mouse message when not shown in sheet
			if (this.SheetView == null)
				return;

			DisableTooltip();
			base.OnMouseDown(e);
		}

		/// <summary>
		/// Overrides <see cref="ChartShape.OnMouseUp(MouseEventArgs)"/>.
		/// </summary>
		/// <param name="e">A <see cref="MouseEventArgs"/> instance.</param>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			EnableTooltip();
			base.OnMouseUp(e);
		}
		#endregion
		#region Tooltip mouse hover
		private DelayedEventInvoker TooltipManager
		{
			get
			{
				if (this._tooltipManager == null)
				{
					this._tooltipManager = new DelayedEventInvoker(new ItemChangedHandler(Toggle_Mouse_Hover), 100, true);
				}
				return this._tooltipManager;
			}
		}

		private void Toggle_Mouse_Hover(object sender, ToolTipRequest args)
		{
			// An empty text is a hide request. While the pointer is outside the shape, the timer
			// is also stopped.
			if (string.IsNullOrEmpty(args.Text))
			{
				if (this._tooltip != null)
				{
					this._tooltip.HideTip();
					if (this.mouseInShape)
						DisableTooltip();
				}
				return;
			}
			var ralraNo = (RalraNo)this.Parent;

			int rowIndex = args.RowIndex;
			int columnIndex = args.ColumnIndex;

			if (this._tooltip == null)
				this._tooltip = new ToolTipForm(true);
			else
			{
				// The same cell and the same text mean the visible tip is already right, so it is
				// not shown again and does not flicker.
				if (rowIndex == this._previousRowIndex
					&& columnIndex == this._previousColumnIndex
					&& this._tooltip.Text.Equals(args.Text))
					return;
				this._tooltip.HideTip();
			}
			this._previousColumnIndex = columnIndex;
			this._previousRowIndex = rowIndex;
			this._tooltip.Text = args.Text;
			Point p = args.Location;

			// If the shape is a drawing shape but not chart object, re-calc the shape location relative to the visible region.
			SpreadChart.SetOffsetPointForSheetCorner(this.SheetView.DrawingContainer, ralraNo.ActiveView, rowIndex, columnIndex);
			if (this._WrappedChart != null)
				this.AdjustPointForInteractiveArea(ref p, rowIndex, columnIndex);
			else
			{
				// A plain shape's points are shifted by the viewport's auto-pan offset. In
				// right-to-left layout the X value is mirrored against that offset.
				var autoPanOffset = this.SheetView.DrawingContainer.AdjustPointForViewport(Point.Empty);
				if (!autoPanOffset.IsEmpty)
				{
					if (Parent.RightToLeft == RightToLeft.Yes)
						p.X = autoPanOffset.X - p.X;
					else
						p.X -= autoPanOffset.X;
					p.Y -= autoPanOffset.Y;
				}
			}
			p = this.SheetView.DrawingContainer.Parent.PointToScreen(p);
			// The tip is placed 19 pixels below the pointer so it does not cover the cursor.
			p.Offset(0, 19);
			this.mouseInShape = false;
			this._tooltip.ShowAt(p);
		}

		internal void ScheduleTooltipHide()
		{
			// This sends one hide request on leaving; mouseInShape then blocks repeats until the
			// pointer comes back.
			if (!this.mouseInShape)
			{
				if (_tooltipManager != null)
				{
					var args = new ToolTipRequest(Point.Empty, null, -1, -1);
					_tooltipManager.HandleEvent(this, args);
				}
				this.mouseInShape = true;
			}
		}

		/// <summary>
		/// Processes a mouse move and updates the tooltip.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void ProcessMouseMove(MouseEventArgs e,bool containsMouse,ref object selectedObject)
		{
			this.UpdateTooltipOnMouse(e,containsMouse,ref selectedObject,this.ZoomedRectangle);
		}
		
		internal override void UpdateTooltipOnMouse(MouseEventArgs e, bool containsMouse, ref object selectedObject, RectangleF zoomedRect)
		{
			if (!containsMouse && _tooltipManager != null && _tooltipManager.IsRunning)
			{
				this.ScheduleTooltipHide();
			}
			else if (containsMouse && this.mouseInShape)
			{
				EnableTooltip();
				this.mouseInShape = false;
			}
			if (!this._isMovingStarted && !this.resizingStarted && containsMouse)
			{
				if (this._WrappedChart == null)
				{
					// For a plain shape the spread is told to skip its own mouse handling while
					// the pointer is over the chart.
					var parent = this.Parent as IWindowlessChildSupport;
					if (parent != null)
						parent.SkipMouseProcessing = true;
				}
				if (_tooltipManager != null && _tooltipManager.IsRunning)
				{
					string strTip;
					if (selectedObject == null)
					{
						// The point is adjusted for the hit-test error margin before a hit test,
						// which runs only when the caller did not supply one.
						var location = AdjustMousePointForErrorMargin(e.Location, zoomedRect);
						selectedObject = HitTest(location.X, location.Y);
					}

					strTip = null;
					if (selectedObject is LegendAreaHitTest)
					{
						strTip = SpreadResources.ResourceStrings2.GetString("SpreadChart.LegendToolTip");
					}
					else if (selectedObject is SeriesElementHitTest)
					{
						SeriesElementHitTest s = selectedObject as SeriesElementHitTest;
						if (s.Series is WaterfallSeries)
						{
							strTip = s.Series.SeriesName;
						}
						else
						{
							strTip = SpreadResources.ResourceStrings2.GetString("SpreadChart.SeriesToolTip") + " \"" + s.Series.SeriesName + "\"";
							if (s.PointIndex >= 0)
							{
								string pointTooltip = this.GetSeriesDataPointTooltip(s.Series, s.PointIndex, s.ElementIndex);
								if (!string.IsNullOrEmpty(pointTooltip))
									strTip = strTip + " " + pointTooltip;
							}
						}
					}
					else if (selectedObject is SeriesHitTest || (selectedObject is GripHitTest && (selectedObject as GripHitTest).SeriesHit != null))
					{
						SeriesHitTest s = selectedObject as SeriesHitTest;
						if (s == null)
							s = (selectedObject as GripHitTest).SeriesHit;
						// Surface series get no tooltip text here.
						if(!typeof(XYZSurfaceSeries).IsAssignableFrom(s.Series.GetType()))
						{
							if (s.Series is HistogramLine)
							{
								strTip = SpreadResources.ResourceStrings2.GetString("SpreadChart.HistogramLine.Tooltip");
							}
							else
							{
								// Treemap and sunburst series have no series name, so the series
								// prefix is left out and the point text stands alone.
								if ((!(s.Series is FarPoint.Win.Chart.TreemapSeries) && !(s.Series is FarPoint.Win.Chart.SunburstSeries)))
									strTip = SpreadResources.ResourceStrings2.GetString("SpreadChart.SeriesToolTip") + " \"" + s.Series.SeriesName + "\"";
								//if series does not have name(it is treemap series or surburst series) don't print SeriesToolTip
								if (s.PointIndex >= 0)
								{
									string pointTooltip = this.GetSeriesDataPointTooltip(s.Series, s.PointIndex);
									if (!string.IsNullOrEmpty(pointTooltip))
									{
										if (string.IsNullOrEmpty(strTip))
											strTip = pointTooltip;
										else
											strTip = strTip + " " + pointTooltip;
									}
								}
							}
						}
						
					}
					else if (selectedObject is PlotAreaHitTest)
					{
						strTip = SpreadResources.ResourceStrings2.GetString("SpreadChart.PlotAreaToolTip");
					}
					else if (selectedObject is LabelAreaHitTest)
					{
						strTip = SpreadResources.ResourceStrings2.GetString("SpreadChart.LabelAreaToolTip");
					}
					else
					{
						strTip = SpreadResources.ResourceStrings2.GetString("SpreadChart.ChartAreaToolTip");
					}

					// A tip with different text is hidden first, so the new text shows in a fresh
					// tip.
					if (this._tooltip != null && !this._tooltip.Text.Equals(strTip))
						this._tooltip.HideTip();

					var ralraNo = this.Parent as RalraNo;
					int columnIndex;
					int rowIndex;
					if(ralraNo != null)
					{
						var sv = ralraNo.ActiveView2;
						Point mousePos = ralraNo.PointToClient(Cursor.Position);
						columnIndex = sv.GetColumnViewportIndexFromX(mousePos.X);
						rowIndex = sv.GetRowViewportIndexFromY(mousePos.Y);
					}
					else
					{
						// Without a spread, cell indexes fall back to 0.
						columnIndex = rowIndex = 0;
					}

					var args = new ToolTipRequest(e.Location, strTip, columnIndex, rowIndex);
					_tooltipManager.HandleEvent(this, args);
				}
			}
		}

		internal void ShowTooltip(Point pt, string strTip, int rowIndex, int columnIndex)
		{
			var args = new ToolTipRequest(pt, strTip, columnIndex, rowIndex);
			this.TooltipManager.HandleEvent(this, args);
		}

		/// <summary>
		/// Gets the data point tooltip string.
		/// </summary>
		/// <param name="series">A <see cref="T:Series"/> instance.</param>
		/// <param name="index">The index of the data point within the series.</param>
		/// <param name="elementIndex">The index of the element within the data point.</param>
		/// <returns>The tooltip string</returns>
		protected virtual string GetSeriesDataPointTooltip(Series series, int index, int elementIndex)
		{
			return SpreadResources.ResourceStrings2.GetString("SpreadChart.PointToolTip") + " " + this.GetSeriesDataPoint(series, index) + this.GetSeriesTooltipValue(series, index, elementIndex);
		}

		/// <summary>
		/// Gets the data point tooltip string for the specified series.
		/// </summary>
		/// <param name="series">A <see cref="T:Series"/> instance.</param>
		/// <param name="index">The index of the data point within the series.</param>
		/// <returns>The tooltip string</returns>
		protected virtual string GetSeriesDataPointTooltip(Series series, int index)
		{
			return SpreadResources.ResourceStrings2.GetString("SpreadChart.PointToolTip") + " " + this.GetSeriesDataPoint(series, index) +
						   this.GetSeriesCategoryToolTip(series, index);
		}
		private string GetSeriesTooltipValue(Series s, int index, int elementIndex)
		{
			if (s is BoxWhiskerSeries)
			{
				return "\r\n" + SpreadResources.ResourceStrings2.GetString("SpreadChart.ValueToolTip") + " " + SpreadChartExtension.Instance.GetSeriesTooltipValue(s, index, elementIndex);
			}
			
			return null;
		}
		private string GetSeriesCategoryToolTip(Series s, int index)
		{
			if (s is XYBubbleSeries)
			{
				XYBubbleSeries bubble = (XYBubbleSeries)s;
				// Bubbles beyond the size list show a size of 1.
				return "\r\n" + SpreadResources.ResourceStrings2.GetString("SpreadChart.SizeToolTip") + " " + (index < bubble.SizeValues.Count ? bubble.SizeValues[index] : 1d);
			}
			if (s is YSeries)
			{
				return "\r\n" + SpreadResources.ResourceStrings2.GetString("SpreadChart.ValueToolTip") + " " + SpreadChartExtension.Instance.GetSeriesTooltipValue(s, index);
			}
			if (s is PieSeries)
			{
				return "\r\n" + SpreadResources.ResourceStrings2.GetString("SpreadChart.ValueToolTip") + " " + SpreadChartExtension.Instance.GetSeriesTooltipValue(s, index);
			}
			if (s is RadarSeries)
			{
				return "\r\n" + SpreadResources.ResourceStrings2.GetString("SpreadChart.ValueToolTip") + " " + SpreadChartExtension.Instance.GetSeriesTooltipValue(s, index);
			}
			return null;
		}
		private string GetSeriesDataPoint(Series s, int index)
		{
			if (s is YSeries)
			{
				if (s is HistogramBar)
				{
					HistogramBar bar = (HistogramBar)s;

					List<BinApperance> till_now_use_bins = bar.CategoryNames.DataSource as List<BinApperance>;
					if (till_now_use_bins != null)
					{
						BinApperance bin = till_now_use_bins[index];
						if (bin.UseBin)
						{
							// Points and categories are shown 1-based. A bin point shows its
							// number and no category name.
							return (index + 1).ToString(); // use index;
						}
						else
						{
							// Past the end of the category names, the point number is used.
							if(index >= bar.CategoryNames.Count)
							{
								return (index + 1).ToString();
							}
							return "\"" + bar.CategoryNames[index] + "\"";
						}
					}
				}
				else if (s is BoxWhiskerSeries)
				{
					BoxWhiskerSeries box = (BoxWhiskerSeries)s;
					if (index >= box.Count)
					{
						return (index + 1).ToString();
					}
					return "\"" + (String.IsNullOrEmpty(box.SeriesData.CategoryNames[index]) ? (index + 1).ToString() : box.SeriesData.CategoryNames[index]) + "\"";
				}
				else
				{
					YSeries ser2 = (YSeries)s;
					if(index >= ser2.CategoryNames.Count)
					{
						return (index + 1).ToString();
					}
					return "\"" + ser2.CategoryNames[index] + "\"";
				}
			}
			else if (s is PieSeries)
			{
				PieSeries pie = (PieSeries)s;

				if (index >= pie.CategoryNames.Count)	
				{
					return (index + 1).ToString();
				}
				return "\"" + pie.CategoryNames[index] + "\"";
			}
			else if (s is SunburstSeries)
			{
				SunburstSeries sunburstSeries = (SunburstSeries)s;
				if (index < sunburstSeries.Count)
				{
					string strTip = sunburstSeries.GetCateGoryNames(index);
					//if the category name is empty don't print '\"'
					if(String.IsNullOrEmpty(sunburstSeries.GetCateGoryNames(index)))
					{
						strTip=(index + 1).ToString();
					}
					else
					{
						strTip = "\"" + strTip + "\"";
					}
					string strTipValue = strTip;
					// A zero value is left out of the tip.
					if (sunburstSeries.GetValue(index) != 0)
					{
						strTipValue += "\r\n" + SpreadResources.ResourceStrings2.GetString("SpreadChart.ValueToolTip") + " " + sunburstSeries.GetValue(index).ToString();
					}

					return strTipValue;
				}
				return (index + 1).ToString();
			}
			else if (s is TreemapSeries)
			{
				TreemapSeries treeMapSeries = (TreemapSeries)s;
				if (index < treeMapSeries.Count)
				{
					string strTip = treeMapSeries.GetCategoryNames(index);
					//if the category name is empty don't print '\"'
					if (String.IsNullOrEmpty(treeMapSeries.GetCategoryNames(index)))
					{
						strTip = (index + 1).ToString();
					}
					else
					{
						strTip = "\"" + strTip + "\"";
					}

					string strTipValue = strTip;
					if (treeMapSeries.GetValue(index) != 0)
					{
						strTipValue += "\r\n" + SpreadResources.ResourceStrings2.GetString("SpreadChart.ValueToolTip") + " " + treeMapSeries.GetValue(index).ToString();
					}
					return strTipValue;
				}
				return (index + 1).ToString();
			}
			else if (s is RadarSeries)
			{
				RadarSeries radar = (RadarSeries)s;
				if (index >= radar.CategoryNames.Count)
				{
					return (index + 1).ToString();
				}
				return "\"" + radar.CategoryNames[index] + "\"";
			}
			else if (s is XYSeries)
			{
				return "" + (index + 1) + " (" + SpreadChartExtension.Instance.GetSeriesTooltipValue(s, index).ToString() + ")";
			}
			else if (s is XYZSeries)
			{
				return "" + (index + 1) + " (" + SpreadChartExtension.Instance.GetSeriesTooltipValue(s, index).ToString() + ")";
			}
			else if (s is PolarSeries)
			{
				return "" + (index + 1) + " (" + SpreadChartExtension.Instance.GetSeriesTooltipValue(s, index).ToString() + ")";
			}

			return null;
		}

		/// <summary>
		/// Clears the tooltip timer and the currently visible tooltip.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void DisableTooltip()
		{
			HideTooltipForm();
			if (_tooltipManager != null)
			{
				// The manager is disposed and cleared, so the TooltipManager getter builds a new
				// one when tooltips are enabled again.
				_tooltipManager.Dispose();
				_tooltipManager = null;
			}
			if (this._tooltip != null)
			{
				this._tooltip.Dispose();
				this._tooltip = null;
			}
		}

		/// <summary>
		/// Enables the tooltip timer.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void EnableTooltip()
		{
			var ralraNo = this.Parent as RalraNo;
			// Tooltips stay off while formula editing is active, unless the spread still allows
			// interaction.
			if (ralraNo == null || !ralraNo.IsEditFormulaActive || ralraNo.CanInteract)
				TooltipManager.IsRunning = true;
		}
		internal void HideTooltipForm()
		{
			if (this._tooltip != null && this._tooltip.Visible)
				this._tooltip.HideTip();
		}
		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="T:SpreadChart"/> class with the specified series type.
		/// </summary>
		/// <param name="seriesType">The <see cref="System.Type"/> of a series.</param>
		public SpreadChart(System.Type seriesType)
			: this()
		{
			this.SetLastModifiedSeries(SpreadChartExtension.Instance.CreateSeries(seriesType));
		}

		/// <summary>
		/// -2 matches no real cell, so the first tip is always shown.
		/// </summary>
		int _previousRowIndex = -2, _previousColumnIndex = -2;
		internal bool shouldUseLastSwitchStatus = true;
		private bool allowShowIndicator = true;
		/// <summary>
		/// Initializes a new instance of the <see cref="T:SpreadChart"/> class with default series type (<see cref="FarPoint.Win.Chart.BarSeries"/>).Sets the name of the chart.
		/// </summary>
		/// <param name="series">A <see cref="FarPoint.Win.Chart.Series"/> instance that represents the series which you want to add.</param>
		/// <param name="chartName">The name of the shape.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public SpreadChart(FarPoint.Win.Chart.Series series, string chartName)
		{
			SetLastModifiedSeries(series);
			this.Name = chartName;
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="T:SpreadChart"/> class and specifies the series type and other data.
		/// </summary>
		/// <param name="series">A <see cref="FarPoint.Win.Chart.Series"/> instance that represents the series which you want to add.</param>
		/// <param name="chartName">The name of the chart.</param>
		/// <param name="visible">If <b>true</b>, the chart is visible.</param>
		/// <param name="row">The starting row index (zero-based).</param>
		/// <param name="column">The starting column index (zero-based).</param>
		/// <param name="row2">The ending row index (zero-based).</param>
		/// <param name="column2">The ending column index (zero-based).</param>
		/// <param name="pixelRowOffset">The starting y-coordinate of the chart in pixels</param>
		/// <param name="pixcelColumnOffset">The starting x-coordinate of the chart in pixels</param>
		/// <param name="pixelRow2Offset">The ending y-coordinate of the chart in pixels</param>
		/// <param name="pixcelColumn2Offset">The ending x-coordinate of the chart in pixels</param>
		/// <param name="canChangeVisibleProperty">If <b>true</b>, the designer can change the chart visibility when in runtime mode.</param>
		/// <param name="dynamicSize">If <b>true</b>, the chart change size with its embedded cell.</param>
		/// <overloads>
		/// <summary>
		/// Initializes a new instance of the <see cref="T:SpreadChart"/> class and specifies the series type and other data.
		/// </summary>
		/// </overloads>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public SpreadChart(FarPoint.Win.Chart.Series series, string chartName, bool visible,
								  int row, int column, int row2, int column2,
								  int pixelRowOffset, int pixcelColumnOffset,
								  int pixelRow2Offset, int pixcelColumn2Offset,
			bool canChangeVisibleProperty, bool dynamicSize)
			: this(series, chartName, visible, row, column, row2, column2,
			 pixelRowOffset, pixcelColumnOffset, pixelRow2Offset, pixcelColumn2Offset, dynamicSize)
		{
			this.canChangeVisibleProperty = canChangeVisibleProperty;
		}

		/// <overloads>
		/// <summary>
		/// Initializes a new instance of the <see cref="T:ChartShape"/>.
		/// </summary>
		/// </overloads>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public SpreadChart(FarPoint.Win.Chart.Series series, string chartName, bool visible,
								  int row, int column, int row2, int column2,
								  int pixelRowOffset, int pixcelColumnOffset,
								  int pixelRow2Offset, int pixcelColumn2Offset,
			bool dynamicSize)
		{
			SetLastModifiedSeries(series);
			this.Name = chartName;
			this.Visible = visible;
			this.DynamicSize = dynamicSize;
			// The anchor is built from cell indexes and pixel offsets: Order and Index hold the
			// start offsets, RowSpanExtra and ColumnSpanExtra the end offsets.
			this.Anchor = new CellAnchor();
			this.Anchor.EndColumn = column2;
			this.Anchor.EndRow = row2;
			this.Anchor.StartRow = row;
			this.Anchor.StartColumn = column;
			this.Anchor.Order = pixelRowOffset;
			this.Anchor.RowSpanExtra = pixelRow2Offset;
			this.Anchor.Index = pixcelColumnOffset;
			this.Anchor.ColumnSpanExtra = pixcelColumn2Offset;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:SpreadChart"/> class with the specified series type.
		/// </summary>
		/// <param name="seriesType">The <see cref="System.Type"/> of a series.</param>
		/// <param name="percent">This parameter is no use</param>
		/// <param name="chartName">The name of the chart.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("This constructor is no longer in use. It's replaced by .ctor(Series, string)")]
		public SpreadChart(System.Type seriesType, bool percent, string chartName)
			: this(seriesType)
		{
			this.Name = chartName;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:SpreadChart"/> class and specifies the series type and other data.
		/// </summary>
		/// <param name="seriesType">The <see cref="System.Type"/> of a series.</param>
		/// <param name="viewType">A <see cref="FarPoint.Win.Chart.ChartViewType"/> that types of the view.</param>
		/// <overloads>
		/// <summary>
		/// Initializes a new instance of the <see cref="T:SpreadChart"/> class and specifies the series type and other data.
		/// </summary>
		/// </overloads>
		public SpreadChart(System.Type seriesType, FarPoint.Win.Chart.ChartViewType viewType)
			: base(viewType)
		{
			lastModifiedSeries = SpreadChartExtension.Instance.CreateSeries(seriesType);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:SpreadChart"/> class with the specified series type, view type, location and size.
		/// </summary>		
		/// <param name="seriesType">The <see cref="System.Type"/> of a series.</param>
		/// <param name="viewType">A <see cref="FarPoint.Win.Chart.ChartViewType"/> that types of the view.</param>
		/// <param name="location">The coordinates of the upper-left corner of this shape.</param>
		/// <param name="size">The size of the shape.</param>
		public SpreadChart(System.Type seriesType, FarPoint.Win.Chart.ChartViewType viewType, Point location, Size size)
			: this(seriesType, viewType)
		{
			this.SetBounds(new Rectangle(location, size));
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="T:SpreadChart"/> class with the specified formula and series type.
		/// </summary>
		/// <param name="formula">Represents a cell range used as the data for the chart, it also can contain optional information such as title, series name and category information.</param>
		/// <param name="seriesType">The <see cref="System.Type"/> of a series.</param>
		public SpreadChart(string formula, System.Type seriesType)
			: this(formula, seriesType, Point.Empty, Size.Empty)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:SpreadChart"/> class with the specified formula, series type, location and size.
		/// </summary>
		/// <param name="formula">Represents a cell range used as the data for the chart, it also can contain optional information such as title, series name and category information.</param>
		/// <param name="seriesType">The <see cref="System.Type"/> of a series.</param>
		/// <param name="location">The coordinates of the upper-left corner of this shape.</param>
		/// <param name="size">The size of the shape.</param>
		public SpreadChart(string formula, System.Type seriesType, Point location, Size size)
			: this(formula, seriesType, location, size, ChartViewType.View2D, true)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:SpreadChart"/> class with the specified formula, series type, location and size, view type and show legend data.
		/// </summary>
		/// <param name="formula">Represents a cell range used as the data for the chart, it also can contain optional information such as title, series name and category information.</param>
		/// <param name="seriesType">The <see cref="System.Type"/> of a series.</param>
		/// <param name="location">The coordinates of the upper-left corner of this shape.</param>
		/// <param name="size">The size of the shape.</param>
		/// <param name="viewType">A <see cref="FarPoint.Win.Chart.ChartViewType"/> that types of the view.</param>
		/// <param name="showLegend">If <b>true</b>, show legend data.</param>
		public SpreadChart(string formula, System.Type seriesType, Point location, Size size, FarPoint.Win.Chart.ChartViewType viewType, bool showLegend)
			: this(seriesType, viewType, location, size)
		{
			// The legend is created before the formula, so series built from the formula appear in
			// it.
			if (showLegend)
				SpreadChartExtension.Instance.CreateDefaultLegendArea(this);
			this.Formula = formula;
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="T:SpreadChart"/> class with the specified formula, series type.
		/// </summary>
		/// <param name="categoryFormula">Represents a cell range used as the category.</param>
		/// <param name="nameFormula">Represents a cell range used as the series name.</param>
		/// <param name="dataFormula">Represents a cell range used as the data for the chart, it also can contain title information.</param>
		/// <param name="seriesType">The <see cref="System.Type"/> of a series.</param>
		public SpreadChart(string categoryFormula, string nameFormula, string dataFormula, System.Type seriesType)
			: this(categoryFormula + "," + nameFormula + "," + dataFormula, seriesType)
		{
		}

		/// <summary>
		///  Initializes a new instance of the <see cref="T:SpreadChart"/> class with the specified formula, series type, location and size.
		/// </summary>
		/// <param name="categoryFormula">Represents a cell range used as the category.</param>
		/// <param name="nameFormula">Represents a cell range used as the series name.</param>
		/// <param name="dataFormula">Represents a cell range used as the data for the chart, it also can contain title information.</param>
		/// <param name="seriesType">The <see cref="System.Type"/> of a series.</param>
		/// <param name="location">The coordinates of the upper-left corner of this shape.</param>
		/// <param name="size">The size of the shape.</param>
		public SpreadChart(string categoryFormula, string nameFormula, string dataFormula, System.Type seriesType, Point location, Size size)
			: this(categoryFormula + "," + nameFormula + "," + dataFormula, seriesType, location, size)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:SpreadChart"/> class with the specified formula, series type, location and size, view type and show legend data.
		/// </summary>
		/// <param name="categoryFormula">Represents a cell range used as the category.</param>
		/// <param name="nameFormula">Represents a cell range used as the series name.</param>
		/// <param name="dataFormula">Represents a cell range used as the data for the chart, it also can contain title information.</param>
		/// <param name="seriesType">The <see cref="System.Type"/> of a series.</param>
		/// <param name="location">The coordinates of the upper-left corner of this shape.</param>
		/// <param name="size">The size of the shape.</param>
		/// <param name="viewType">A <see cref="FarPoint.Win.Chart.ChartViewType"/> that types of the view.</param> 
		/// <param name="showLegend">If <b>true</b>, show legend data.</param>
		public SpreadChart(string categoryFormula, string nameFormula, string dataFormula, System.Type seriesType, Point location, Size size, FarPoint.Win.Chart.ChartViewType viewType, bool showLegend)
			: this(categoryFormula + "," + nameFormula + "," + dataFormula, seriesType, location, size, viewType, showLegend)
		{
		}
		static SpreadChart()
		{
			// Label formatters are registered once per process for all chart models.
			FarPoint.Win.Chart.ChartModel.AddLabelNumberFormatPlugin(new DateTimeFormatterPlugin());
			FarPoint.Win.Chart.ChartModel.AddLabelNumberFormatPlugin(new GeneralFormatterPlugin());
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="T:SpreadChart"/> class.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public SpreadChart()
			: this(false)
		{
		}

		internal SpreadChart(bool runtimeChartCreated)
			: base(runtimeChartCreated)
		{
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="T:SpreadChart"/> class. Should be called by serialization routine.
		/// </summary>
		/// <param name="info">Serialized data.</param>
		/// <param name="context">There is no use in this method.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public SpreadChart(SerializationInfo info, StreamingContext context): base(info, context)
		{
			SerializationInfoEnumerator e = info.GetEnumerator();
			e.Reset();
			System.Type type = null;
			while (e.MoveNext())
			{
				switch (e.Name)
				{
					// Entries are read in the order they were added. The series type must come
					// before the modified series so its XML is read into the right series class.
					case "DataSetting":
						this.DataSetting = (ChartDataSetting)e.Value;
						break;
					case "seriesType":
						type = (System.Type)e.Value;
						break;
					case "modifiedSeries":
						//temporarily set "lastModifiedSeries" to workaround some null reference exception.
						lastModifiedSeries = SpreadChartExtension.Instance.CreateSeries(type);

						string xml = (string)e.Value;
						if (string.IsNullOrEmpty(xml))
							break;
						XmlTextReader rdr = new XmlTextReader(new System.IO.StringReader(xml));
						// DTD processing is prohibited for serialized series XML.
						rdr.DtdProcessing = DtdProcessing.Prohibit;
						lastModifiedSeries.ReadXml(rdr);
						rdr.Close();

						break;
					case "allowShowIndicator":
						this.AllowShowIndicator = (bool)e.Value;
						break;
				}
			}
			// When only a type was stored, an empty series of that type becomes the template.
			if (this.lastModifiedSeries == null && type != null)
			{
				this.lastModifiedSeries = SpreadChartExtension.Instance.CreateSeries(type);
			}
		}

		#region Chart Layout
		/// <summary>
		/// Moves this chart to the specified sheet view within the same spreadsheet.
		/// </summary>
		/// <param name="sheetName">The name of the destination sheet view.</param>
		/// <returns><b>true</b> if the specified sheet view is found, <b>false</b> otherwise.</returns>
		public bool MoveToSheetView(string sheetName)
		{
			return MoveToSheetView(sheetName, false);
		}
		/// <summary>
		/// Moves this chart to the specified sheet view within the same spreadsheet.
		/// </summary>
		/// <param name="sheetName">The name of the destination sheet view.</param>
		/// <param name="activateNewSheetView">If <b>true</b>, this chart moves to the specified sheet view and the sheet changes as well.</param>
		/// <returns><b>true</b> if the specified sheet view is found, <b>false</b> otherwise.</returns>
		public bool MoveToSheetView(string sheetName, bool activateNewSheetView)
		{
			var current = this.SheetView;
			// Moving to the current sheet is a no-op and reports false.
			if (sheetName == current.SheetName)
				return false;
			var ralraNo = current.GetFirstOwnerSpread();
			var chartObj = this._WrappedChart as GrapeCity.Spreadsheet.Charts.IChart;
			if (chartObj != null)
			{
				// A hosted chart is moved by the drawing layer. Moving activates the target, so
				// the old sheet is made active again unless activation was asked for.
				chartObj.Location(GrapeCity.Spreadsheet.Charts.ChartLocation.AsObject, sheetName);
				var moved = (current != this.SheetView);
				if (moved && !activateNewSheetView)
					ralraNo.ActiveSheet = current;
				return moved;
			}

			var sheet = ralraNo.Sheets[sheetName];
			return this.MoveToSheetViewInternal(sheet, activateNewSheetView);
		}
		internal bool MoveToSheetViewInternal(SheetView sheetView, bool activateNewSheetView)
		{
			var ralraNo = sheetView.GetFirstOwnerSpread();
			if (ralraNo.Features.EnhancedShapeEngine)
			{
				this.SheetView.Charts.RemoveInternal(this);
			}
			else
			{
				this.SheetView.Charts.Remove(this);
			}
			var backup = this.runtimeChartCreated;
			if (!ralraNo.Features.EnhancedShapeEngine)
			{
				// A chart whose name is already used on the target sheet is renamed, since names
				// must be unique per sheet.
				if (sheetView.DrawingContainer.ContainedObjects.Find(this.Name) != null)
				{
					this.Name = SpreadChartExtension.Instance.GetAvailableChartName(sheetView);
				}
				// Treated as a runtime-created chart so the bounds won't change. UpdateChartLayout
				// returns early in this state.
				this.runtimeChartCreated = true; // regard as a runtime-created chart so the bounds won't change.
				// The anchor is dropped so the chart keeps its pixel position on the new sheet.
				this.Anchor = null;
				sheetView.Charts.Add(this);
				this.runtimeChartCreated = backup;
			}
			else
			{
				sheetView.Charts.AddInternal(this);
			}
			if (activateNewSheetView)
			{
				ralraNo.ActiveSheet = sheetView;
			}
			return true;
		}
		internal bool IntersectsRange(int r1, int c1, int r2, int c2)
		{
			var parent = (RalraNo)this.Parent;

			// Only the active chart is tested; any other chart reports no intersection.
			if (parent.windowlessElement != this)
				return false;
			var ext = SpreadChartExtension.Instance;
			foreach (var plot in this.Model.PlotAreas)
			{
				foreach (var series in plot.Series)
				{
					if (series is ICompositeSeries)
					{
						var c = (ICompositeSeries)series;
						foreach (var childSeries in c.Series)
						{
							var dataSource = ext.CreateSeriesDataSource(childSeries, this);
							if (dataSource != null && SpreadChartExtension.Instance.IntersectWith(dataSource, this.SheetView, r1, c1, r2, c2))
								return true;
						}
						continue;
					}

					{
						var dataSource = ext.CreateSeriesDataSource(series, this);
						if (dataSource != null && SpreadChartExtension.Instance.IntersectWith(dataSource, this.SheetView, r1, c1, r2, c2))
							return true;
					}
				}
			}
			return false;
		}

		internal void UpdateChartLayout(int r1, int c1, int r2, int c2, bool renew)
		{
			// Runtime-created charts keep their bounds and are never laid out again.
			if (this.runtimeChartCreated)
				return;
			var spread = this.GetOwnerSpread();
			if (spread != null)
				foreach (SheetView sheetView in spread.Sheets)
				{
					UpdateLayoutForSheet(sheetView, r1, c1, r2, c2, renew);
				}
		}
		internal void UpdateLayoutForSheet(SheetView sheetView, int r1, int c1, int r2, int c2, bool renew)
		{
			SpreadChartExtension.Instance.UpdateLayout(this, sheetView, r1, c1, r2, c2, renew);
		}
		#endregion

		/// <summary>
		/// Releases the resources used by this <see cref="WindowlessObject"/> class.
		/// </summary>
		/// <param name="disposing"></param>
		public override void Dispose(bool disposing)
		{
			base.Dispose(disposing);

			// The flag keeps this cleanup from running twice if Dispose is re-entered.
			if (!this._isDisposing)
			{
				this._isDisposing = true;
				if (disposing)
				{
					var oldAutomation = m_canUpdate;
					m_canUpdate = true;
					try
					{
						this._contextMenuStrip = null;
						if (_tooltipManager != null)
						{
							_tooltipManager.Dispose();
							_tooltipManager = null;
						}
						// Assigning null installs a fresh setting and unhooks handlers from the
						// old one.
						this.DataSetting = null;
						this.DetachListeners();
					}
					finally
					{
						this.m_canUpdate = oldAutomation;
					}
				}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		bool ISerializeSupport.Serialize(XmlTextWriter writer)
		{
			writer.WriteStartElement("PSShape");
			writer.WriteAttributeString("class", this.GetType().FullName);
			writer.WriteStartElement("Chart");
			writer.WriteAttributeString("Name", this.Name);

			writer.WriteAttributeString("ShowHiddenData", DataSetting.ShowHiddenData.ToString());
			writer.WriteAttributeString("EmptyValueStyle", DataSetting.EmptyValueStyle.ToString());
			writer.WriteAttributeString("NotANumberAsZero", DataSetting.NotANumberAsZero.ToString());
			writer.WriteAttributeString("LastModifiedSeriesType", this.LastModifiedSeries.GetType().FullName);
			if (HasDefaultContextMenu())
			{
				writer.WriteAttributeString("hasDefaultContextMenu", "true");
			}
			this.SerializePositionAndSize(writer);

			writer.WriteElementString("Visible", this.Visible.ToString());
			writer.WriteElementString("canChangeVisibleProperty", this.canChangeVisibleProperty.ToString());
			this.SerializeShapeLocator(writer);

			writer.WriteElementString("ViewType", this.ViewType.ToString());
			writer.WriteElementString("AllowShowIndicator", allowShowIndicator.ToString());
			writer.WriteElementString("CanPrint", this.CanPrint.ToString());
			writer.WriteElementString("CanFocus", this.CanFocus.ToString());
			writer.WriteElementString("CanMove", this.CanMove.ToString());
			writer.WriteElementString("CanSize", this.CanSize.ToString());
			writer.WriteElementString("DynamicMove", this.dynamicMove.ToString());
			writer.WriteElementString("DynamicSize", this.dynamicSize.ToString());
			writer.WriteElementString("Enabled", this.Enabled.ToString());
			writer.WriteElementString("Locked", this.Locked.ToString());
			writer.WriteElementString("SizeProportional", this.SizeProportional.ToString());

			// The pending formula is written only while the chart has no sheet view; with a sheet
			// it can be rebuilt from the model.
			if (this.SheetView == null && !string.IsNullOrEmpty(this._formula))
			{
				writer.WriteElementString("Formula", this._formula); //update formula when shape hasn't ralrano.
			}

			Serializer.SerializeColor(this.ShapeOutlineColor, "ShapeOutlineColor", writer);
			writer.WriteElementString("ShapeOutlineThickness", this.ShapeOutlineThickness.ToString(CultureInfo.InvariantCulture));
			Serializer.SerializeEnum(this.ShapeOutlineStyle, "ShapeOutlineStyle", writer);

			writer.WriteStartElement("LastModifiedSeries");
			this.LastModifiedSeries.WriteXml(writer);
			writer.WriteEndElement();
			writer.WriteEndElement();
			Model.WriteXml(writer);

			writer.WriteEndElement();
			return true;
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		bool ISerializeSupport.Deserialize(XmlNodeReader reader)
		{
			FarPoint.Win.Chart.ChartModel model = null;
			int width = 0;
			int height = 0;
			int fromRow = 0;
			int fromCol = 0;
			string chartName = null;
			string formula = null;

			var xmlDeclaration = (reader.Name == "xml");
			if (xmlDeclaration)
			{
				reader.Read();
			}

			var count = 0;
			// Counts the element starts passed before PSShape, so the same number of end tags can
			// be consumed after the chart and the caller's reader ends where it began.
			while (reader.Name != "PSShape")
			{
				if (reader.NodeType == XmlNodeType.Element)
					count++;
				reader.Read();
			}

			reader.ReadStartElement("PSShape");

			#region attributes
			EmptyValueStyle emptyValueStyle = EmptyValueStyle.Zero;
			bool showHiddenData = false, notANumberAsZero = false;
			System.Type tLastModifiedSeriesType = typeof(object);

			int i;
			for (i = 0; i < reader.AttributeCount; i++)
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
						notANumberAsZero = bool.Parse(reader.Value);
						break;
					case "LastModifiedSeriesType":
						tLastModifiedSeriesType = typeof(RallaTec).Assembly.GetType(reader.Value);
						break;
					case "hasDefaultContextMenu":
						break;
				}
				reader.MoveToElement();
			}
			#endregion
			// The type comes from the chart assembly by full name. An unknown name gives null, and
			// the default typeof(object) is used when the attribute is absent.
			this.lastModifiedSeries = SpreadChartExtension.Instance.CreateSeries(tLastModifiedSeriesType);
			// The anchor is cleared so the bounds read below are applied as plain pixels and not
			// mapped through an older cell anchor.
			this.Anchor = null;
			reader.ReadStartElement("Chart");
			#region Elements
			int objectGroupCount = 0;
			string shapeRange = string.Empty;

			var nodeName = "";
			do
			{
				nodeName = reader.Name;
				// The group count lives in an attribute, so it is read before ReadStartElement
				// moves past the start tag.
				if (nodeName == "ShapeRangeGroupInfos")
				{
					objectGroupCount = int.Parse(reader.GetAttribute("count"));
					reader.MoveToElement();
				}
				// ShapeLocator is consumed by DeserializeShapeLocator itself, so its start tag
				// must not be read here.
				if (nodeName != "ShapeLocator") reader.ReadStartElement();
				switch (nodeName)
				{
					case "Top":
						fromRow = int.Parse(reader.ReadString());
						break;
					case "Left":
						fromCol = int.Parse(reader.ReadString());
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
						this.ViewType = (ChartViewType)Enum.Parse(typeof(ChartViewType), reader.ReadString());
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
						this.DeserializeRangeGroupInfos(reader, objectGroupCount);
						reader.ReadEndElement();
						break;
					case "Formula":
						this.Formula = (formula = reader.ReadString());
						break;
					case "LastModifiedSeries":
						this.lastModifiedSeries.ReadXml(reader);
						reader.ReadEndElement();
						break;
					case "ShapeLocator":
						DeserializeShapeLocator(reader);
						break;
					case "ShapeOutlineColor":
						shapeRange = reader.ReadString();
						ShapeOutlineColor = Serializer.DeserializeColorValue(shapeRange);
						break;
					case "ShapeOutlineStyle":
						shapeRange = reader.ReadString();
						ShapeOutlineStyle = (System.Drawing.Drawing2D.DashStyle)Serializer.DeserializeEnumValue(shapeRange, typeof(System.Drawing.Drawing2D.DashStyle));
						break;
					case "ShapeOutlineThickness":
						shapeRange = reader.ReadString();
						ShapeOutlineThickness = XmlConvert.ToSingle(shapeRange);
						break;
					default:
						reader.Read();
						break;
				}
				reader.ReadEndElement();
			} while (!(reader.NodeType == XmlNodeType.EndElement && reader.Name.Equals("Chart")));
			#endregion
			reader.ReadEndElement();
			// A wrapped chart takes its position from the drawing layer, so the serialized pixel
			// bounds are used only for a standalone chart.
			if (this._WrappedChart == null)
				this.SetBounds(fromCol, fromRow, width, height);
			if (reader.NodeType != XmlNodeType.EndElement && reader.Name.Equals("ChartModel"))
			{
				model = new FarPoint.Win.Chart.ChartModel();
				model.ReadXml(reader);
				reader.Read();
			}
			reader.ReadEndElement();

			var num = 0;
			// Drains end tags for the wrapper elements counted before PSShape.
			while (num < count)
			{
				if (reader.NodeType == XmlNodeType.EndElement)
					num++;
				reader.Read();
			}

			if (xmlDeclaration)
			{
				reader.Read();
			}

			this.Name = chartName;
			// When a formula was read, the Formula setter has already built the series from cells.
			// Applying the saved model here would replace them, so the model is used only when
			// there is no formula.
			if (string.IsNullOrEmpty(formula))
				this.Model = model;
			var ralraNo = (RalraNo)this.Parent;
			SpreadChartExtension.Instance.FindSheetViewForSheetCellRanges(this, ralraNo);
			// The data setting is applied last so EnsureChartModel runs over the final model.
			DataSetting = new ChartDataSetting(emptyValueStyle, showHiddenData, notANumberAsZero);
			return true;
		}
		/// <override/>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);

			info.AddValue("DataSetting", this._dataSetting);
			if (this.lastModifiedSeries != null)
				info.AddValue("seriesType", this.lastModifiedSeries.GetType());
			info.AddValue("lastModifiedSeries", this.lastModifiedSeries);
			info.AddValue("allowShowIndicator", allowShowIndicator);
			info.AddValue("ShapeOutlineColor", this.ShapeOutlineColor);
			info.AddValue("ShapeOutlineThickness", this.ShapeOutlineThickness);
			info.AddValue("ShapeOutlineStyle", this.ShapeOutlineStyle);
		}

		/// <override/>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			deleteGripsIfVisible();
		}

		/// <override/>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			drawGripsIfNotVisible();
		}

		/// <summary>
		/// Creates a new, empty chart object of this type.
		/// </summary>
		/// <returns>A new <see cref="SpreadChart"/> instance.</returns>
		protected override ChartShape CreateNewInstance()
		{
			return new SpreadChart();
		}
		/// <summary>
		/// Creates a new object that is a copy of the chart object.
		/// </summary>
		/// <returns>An <see cref="System.Object"/> that represents the new object.</returns>
		public override object Clone()
		{
			// The data setting is copied without raising events, so the clone does not share it
			// with this chart.
			SpreadChart chart = (SpreadChart)base.Clone();
			chart.SetDataSettingInternal(this._dataSetting == null ? null : new ChartDataSetting(this._dataSetting.EmptyValueStyle,
				this._dataSetting.ShowHiddenData, this._dataSetting.NotANumberAsZero), false);
			chart.SetLastModifiedSeries(this.lastModifiedSeries);
			chart.AllowShowIndicator = this.allowShowIndicator;
			return chart;
		}
		#region context menu
		/// <summary>
		/// Gets whether the <see cref="ContextMenuStrip"/> is set to the default context menu. 
		/// </summary>
		/// <returns><b>true</b> if the <see cref="ContextMenuStrip"/> property is set to the default context menu; otherwise, <b>false</b>.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool HasDefaultContextMenu()
		{
			// A menu that was never set counts as default, because the getter would create one on
			// request.
			if (!this._explicitlySetContextMenu && this._contextMenuStrip == null)
				return true;
			return this._contextMenuStrip is SpreadChartContextMenuStrip;
		}

		/// <summary>
		/// Resets <see cref="ContextMenuStrip"/> property to use default context menu.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetContextMenu()
		{
			_explicitlySetContextMenu = false;
			_contextMenuStrip = null;
		}
		/// <summary>
		/// Gets or sets a <see cref="ContextMenuStrip"/> instance.
		/// </summary>
		/// <value>A <see cref="ContextMenuStrip"/> instance that represents the context menu for this control. </value>
		[Category("Behavior"), FpDescription("SpreadChart.ContextMenuStrip")]
		public virtual ContextMenuStrip ContextMenuStrip
		{
			get
			{
				// A standalone chart gets a default menu on first read. A hosted chart returns
				// null until one is set.
				if (!this._explicitlySetContextMenu && this._WrappedChart == null)
				{
					_explicitlySetContextMenu = true;
					this._contextMenuStrip = new SpreadChartContextMenuStrip(this, null);
				}
				return this._contextMenuStrip;
			}
			set
			{
				this._explicitlySetContextMenu = true;
				if (this._contextMenuStrip != value)
				{
					this._contextMenuStrip = value;
					OnChanged();
					OnPropertyChanged(this, new PropertyChangedEventArgs("ContextMenuStrip"));
				}
			}
		}
		/// <override/>
		protected override void OnOpeningContextMenuStrip(ContextMenuStripEventArgs args)
		{
			// An already open menu is not opened again.
			if (this._contextMenuStrip != null && this._contextMenuStrip.Visible)
				return;
			MouseEventArgs mouseEventArgs = new MouseEventArgs(Control.MouseButtons, 1, args.Location.X, args.Location.Y, 0);
			ContextMenuStrip cs = ContextMenuStrip;
			// When no menu is set, a default one is built with the spread's skin renderer.
			if (cs == null && !this._explicitlySetContextMenu)
			{
				var ccs = new SpreadChartContextMenuStrip(null, this.GetOwnerSpread().ActiveSkin.ContextMenuRenderer);
				ccs.Attach(this);
				cs = ccs;
			}
			// The spread may swap the menu or cancel it before it is shown.
			if (!((RalraNo)this.Parent).ShouldShowContextMenu(mouseEventArgs, ref cs, this, ContextMenuType.Chart))
				return;
			base.OnOpeningContextMenuStrip(args);
			if (!args.Cancel && cs != null)
			{
				cs.RightToLeft = Parent.RightToLeft;
				var chartMenu = cs as SpreadChartContextMenuStrip;
				if (chartMenu != null)
				{
					chartMenu.Attach(this);
					chartMenu.UpdateContextMenuItems();
				}
				var p = GetDisplayLocationContextMenu(cs, args.Location);
				Cursor.Current = Cursors.Default;
				Parent.Cursor = Cursors.Default;
				// Hosted charts show their menu through the annotation handler; plain shapes show
				// it directly.
				if (this._WrappedChart != null)
				{
					this.GetOwnerSpread().AnnotationHandler.ShowContextMenu(cs, Parent, p);
				}
				else
				{
					cs.Show(Parent, p);
					cs.Focus();
				}
			}
		}
		#endregion

		#region DataSource
		private void AttachListeners()
		{
			if (this.SheetView != null)
			{
				this.SheetView.PropertyChanged += SheetView_PropertyChanged;
				var ds = this.SheetView.DataModel as FarPoint.Win.Spread.Model.IChartSupport;
				if (ds != null)
					ds.AfterChanged += IModel_Changed;
			}
		}
		private void DetachListeners()
		{
			if (this.SheetView != null)
			{
				this.SheetView.PropertyChanged -= SheetView_PropertyChanged;
				var ds = this.SheetView.DataModel as FarPoint.Win.Spread.Model.IChartSupport;
				if (ds != null)
					ds.AfterChanged -= IModel_Changed;
			}
		}
		void IModel_Changed(object sender, FarPoint.Win.Spread.Model.SheetDataModelEventArgs e)
		{
			switch (e.Type)
			{
				case FarPoint.Win.Spread.Model.SheetDataModelEventType.RowsAdded:
				case FarPoint.Win.Spread.Model.SheetDataModelEventType.RowsRemoved:
				case FarPoint.Win.Spread.Model.SheetDataModelEventType.ColumnsAdded:
				case FarPoint.Win.Spread.Model.SheetDataModelEventType.ColumnsRemoved:
					var parent = (RalraNo)this.Parent;
					// Row or column changes move the data ranges, so the active chart's indicator
					// is redrawn at the new place.
					if (parent != null && parent.windowlessElement == this)
					{
						var sv = parent.ActiveView;
						sv.HideChartIndicator();
						sv.ShowChartIndicator(this);
					}
					break;
			}
		}
		/// <override/>
		protected internal override SheetView SheetView
		{
			get { return base.SheetView; }
			set
			{
				if (base.SheetView != value)
				{
					// Listeners move with the chart: detached from the old sheet, attached to the
					// new one below.
					this.DetachListeners();
					if (base.SheetView != null)
						base.SheetView.Charts.Remove(this);
					// A plain shape rebuilds its hit region for the new sheet; a hosted chart does
					// not use one.
					if (this._WrappedChart == null)
					{
						if (this.region != null)
						{
							this.region.Dispose();
							this.region = null;
						}
						base.SheetView = value;
						if (this.region == null)
							this.SizeRegion(-1, -1, this.Width, this.Height);
					}
					else
						base.SheetView = value;
					// In design mode the site name is recorded for code generation.
					if (value != null && value.DesignMode) this.SheetName = value.Site.Name;
					if (value != null)
					{
						AttachListeners();
						var fp = value.RalraNo;
						SpreadChartExtension.Instance.FindSheetViewForSheetCellRanges(this, fp);
					}
					// A formula set before the chart had a spread is applied once, then cleared.
					if (!string.IsNullOrEmpty(this._formula))
					{
						this.Formula = this._formula;
						this._formula = null;
					}
				}
			}
		}
		private void SheetView_PropertyChanged(object sender, SheetViewPropertyChangeEventArgs e)
		{
			// A new data model invalidates every cached data value, so all sources are marked
			// dirty.
			if (e.PropertyName == "DataModel")
			{
				var ext = SpreadChartExtension.Instance;

				foreach (var series in this.SeriesContainsData)
				{
					var ds = ext.CreateSeriesDataSource(series, this);
					if (ds != null)
						ds.SetDirty();
				}
				this.Invalidate();
			}
		}

		/// <summary>
		/// Specifies the cell range formula for the chart.
		/// </summary>
		/// <value>Represents a cell range used as the data for the chart, it also can contain optional information such as title, series name and category information.</value>
		[Category("Data"), FpDescription("SpreadChart.Formula")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[RefreshProperties(RefreshProperties.All)]
		public virtual string Formula
		{
			get
			{
				if (this.GetOwnerSpread() == null)
					return this._formula;

				var adapter = new ChartIndicatorAdapter(this);
				var okWithSeriesInRow = false;
				// The series-in-columns layout is tried first. The other layout is used only when
				// the first cannot combine. When neither can, the formula is empty.
				if (!adapter.CanCombine(!okWithSeriesInRow))
				{
					if (adapter.CanCombine(okWithSeriesInRow))
						okWithSeriesInRow = !okWithSeriesInRow;
					else
						return string.Empty;
				}

				var indicator = (ChartIndicator)adapter.CreateIndicator();
				bool continuousRange = true;

				// In series-in-rows mode the category sits to the left of the data and the series
				// names sit above it. The parts can merge into one reference only when each
				// touches the data edge exactly.
				if (okWithSeriesInRow)
				{
					if (indicator.Category != null &&
						indicator.Category.Column + indicator.Category.ColumnCount != indicator.Data.Column)
						continuousRange = false;
					if (continuousRange && indicator.SeriesName != null &&
						indicator.SeriesName.Row + indicator.SeriesName.RowCount != indicator.Data.Row)
						continuousRange = false;
				}
				else
				{
					if (indicator.SeriesName != null &&
						indicator.SeriesName.Column + indicator.SeriesName.ColumnCount != indicator.Data.Column)
						continuousRange = false;
					if (continuousRange && indicator.Category != null &&
						indicator.Category.Row + indicator.Category.RowCount != indicator.Data.Row)
						continuousRange = false;
				}
				var ext = SpreadChartExtension.Instance;
				if (continuousRange)
				{
					// r2 and c2 are row and column counts, not end indexes, so widening the range
					// moves the start back and adds the same amount to the count.
					int r1 = indicator.Data.Row, c1 = indicator.Data.Column, r2 = indicator.Data.RowCount, c2 = indicator.Data.ColumnCount;
					if (indicator.Category != null)
					{
						if (okWithSeriesInRow)
						{
							// Example for series in rows: data at row 2, column 1 with 3 rows and
							// 4 columns, category 1 column wide, series names 1 row high. The
							// merged range starts at row 1, column 0 and spans 4 rows and 5
							// columns.
							c1 -= indicator.Category.ColumnCount;
							c2 += indicator.Category.ColumnCount;
						}
						else
						{
							r1 -= indicator.Category.RowCount;
							r2 += indicator.Category.RowCount;
						}
					}
					if (indicator.SeriesName != null)
					{
						if (okWithSeriesInRow)
						{
							r1 -= indicator.SeriesName.RowCount;
							r2 += indicator.SeriesName.RowCount;
						}
						else
						{
							c1 -= indicator.SeriesName.ColumnCount;
							c2 += indicator.SeriesName.ColumnCount;
						}

					}
					SheetCellRange range = new SheetCellRange(indicator.Data.SheetView, r1, c1, r2, c2);
					return ext.GetFormula(range);
				}
				else
				{
					string formula = null;
					if (indicator.Category != null)
					{
						formula = ext.GetFormula(indicator.Category);
					}
					if (indicator.SeriesName != null)
					{
						if (!string.IsNullOrEmpty(formula)) formula += ",";
						formula += ext.GetFormula(indicator.SeriesName);
					}
					if (!string.IsNullOrEmpty(formula)) formula += ",";
					formula += ext.GetFormula(indicator.Data);
					adapter.DestoryIndicator();
					return formula;
				}
			}
			set
			{
				var ralraNo = GetOwnerSpread();
				// With no owning spread the text cannot be parsed into sheet ranges. It is kept in
				// _formula and applied when the chart gets a sheet view.
				if (ralraNo == null)
				{
					this._formula = value;
					return;
				}

				// The getter rebuilds the current formula from the model. An unchanged value
				// therefore does nothing and does not raise Changed.
				if (Formula != value)
				{
					var ext = SpreadChartExtension.Instance;
					bool hasDefaultLabel = ext.HasAutomatedLabelArea(this);

					// An empty formula clears plots and legends. Label areas are cleared only when
					// they were created automatically, so user-made titles survive.
					if (string.IsNullOrEmpty(value))
					{
						this._formula = string.Empty;
						this.Model.PlotAreas.Clear();
						this.Model.LegendAreas.Clear();
						if (hasDefaultLabel)
							this.Model.LabelAreas.Clear();
						if (ralraNo != null && ralraNo.windowlessElement == this)
							ralraNo.ActiveView.HideChartIndicator();
						return;
					}
					// The formula holds at most three comma-separated references in the order
					// category, series name, data. The last one is always the data; empty leading
					// parts mean "not given".
					var refStrings = value.Split(SpreadChart.cellRefSeparator);
					// More than three parts cannot be mapped onto category, series name and data,
					// so the value is rejected before the model changes.
					if (refStrings.Length > 3)
					{
						throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("RalraNo.SpreadChart.Formula.TooManyCell"), "value");
					}
					SheetCellRange data;
					SheetCellRange seriesName = null, category = null;
					var idx = refStrings.Length - 1;

					// A trailing comma leaves the data part empty. That is rejected because every
					// chart needs a data range.
					if (string.IsNullOrEmpty(refStrings[idx]))
					{
						throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("RalraNo.SpreadChart.Formula.EmptyCellRange"));
					}

					// A single reference holds everything. The data, series-name and category
					// parts are detected inside it from the layout and the type of the last
					// modified series.
					if (idx == 0)
					{
						SheetCellRange dataRange = null;
						try
						{
							dataRange = this.ConvertRefToSheetCellRange(value);
						}
						catch
						{
							throw new System.Exception(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidFormula"));
						}
						CellRange dataCR, seriesNameCR, categoryCR;
						ext.DetectRangesForIndicator(dataRange.SheetView, dataRange.Row, dataRange.Column, dataRange.RowCount, dataRange.ColumnCount, this.lastModifiedSeries.GetType(), out dataCR, out seriesNameCR, out categoryCR);
						this.GenerateFromCellRanges(dataRange.SheetView, seriesNameCR, dataCR, categoryCR, true);
						if (!(this.Parent is RalraNo))
							this.FindSheetViewForFormula(ralraNo);
					}
					else
					{
						try
						{
							data = this.ConvertRefToSheetCellRange(refStrings[idx]);
						}
						catch
						{
							throw new Exception(SpreadResources.ResourceStrings2.GetString("RalraNo.SpreadChart.Formula.InvalidData"));
						}
						idx--;
						if (idx >= 0)
						{
							try
							{
								seriesName = string.IsNullOrEmpty(refStrings[idx]) ? null : this.ConvertRefToSheetCellRange(refStrings[idx]);
							}
							catch
							{
								throw new Exception(SpreadResources.ResourceStrings2.GetString("RalraNo.SpreadChart.Formula.InvalidSeriesName"));
							}
							idx--;
							if (idx >= 0)
							{
								try
								{
									category = string.IsNullOrEmpty(refStrings[idx]) ? null : this.ConvertRefToSheetCellRange(refStrings[idx]);
								}
								catch
								{
									throw new Exception(SpreadResources.ResourceStrings2.GetString("RalraNo.SpreadChart.Formula.Category"));
								}
							}
						}
						// Category and series-name ranges must be on the same sheet as the data,
						// because the series are built for one sheet view.
						if (category != null && category.SheetView != data.SheetView)
						{
							throw new System.Exception(SpreadResources.ResourceStrings2.GetString("RalraNo.SpreadChart.CategoryAndDataRefMismatch"));
						}
						if (seriesName != null && seriesName.SheetView != data.SheetView)
						{
							throw new System.Exception(SpreadResources.ResourceStrings2.GetString("RalraNo.SpreadChart.SeriesNameAndDataRefMismatch"));
						}
						this.GenerateFromCellRanges(data.SheetView, category, seriesName, data, true);
						if (!(this.Parent is RalraNo))
							this.FindSheetViewForFormula(ralraNo);
					}
					// The automatic label area is rebuilt after regeneration only if the chart had
					// one before the formula changed.
					if (hasDefaultLabel)
					{
						ext.CreateDefaultLabelArea(this);
					}
					OnChanged();
					OnPropertyChanged(this, new PropertyChangedEventArgs("Formula"));
				}
			}
		}


		/// <summary>
		/// Gets or sets <see cref="FarPoint.Win.Spread.Model.CellRange"/> instance which represents combined data.
		/// </summary>
		/// <value><see cref="FarPoint.Win.Spread.Model.CellRange"/> instance which represents combined data. </value>
		[Category("Data"), FpDescription("SpreadChart.DataFormula")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[TypeConverter(typeof(SheetCellRangeConverter2))]
		[RefreshProperties(RefreshProperties.All)]
		public virtual string DataFormula
		{
			get
			{
				var adapter = new ChartIndicatorAdapter(this);
				if (adapter.CanCombine(true) || adapter.CanCombine(false))
					return SpreadChartExtension.Instance.GetFormula(adapter.CombineData());
				return string.Empty;
			}
			set
			{
				if (string.IsNullOrEmpty(value))
					throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("RalraNo.NullOrEmptyDataFormula"), "value");
				// With no current formula, the data formula becomes the whole formula with empty
				// category and name parts.
				var c = this.Formula;
				if (string.IsNullOrEmpty(c))
				{
					//empty indicator
					this.Formula = ",," + value;
					return;
				}
				var ext = SpreadChartExtension.Instance;
				var adapter = new ChartIndicatorAdapter(this);
				adapter.CreateIndicator();
				// The existing category and series name are kept and only the data part is
				// replaced.
				c = ext.GetFormula(adapter.GetCategory()) + "," + ext.GetFormula(adapter.GetSeriesName()) + "," + value;
				adapter.DestoryIndicator();
				try
				{
					this.Formula = c;
					OnChanged();
					OnPropertyChanged(this, new PropertyChangedEventArgs("DataFormula"));
				}
				catch
				{
					// On failure the indicator is shown again before the error is raised.
					this.ShowIndicatorIfNecessary();
					throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidDataFormula"));
				}
			}
		}

		private void ShowIndicatorIfNecessary()
		{
			if (this.Parent is RalraNo)
			{
				var ralraNo = (RalraNo)this.Parent;
				if (ralraNo.windowlessElement == this)
				{
					ralraNo.ActiveView.ShowChartIndicator(this);
				}
			}
		}

		/// <summary>
		/// Shows the Edit Chart dialog box for designing and editing the chart.
		/// </summary>
		/// <returns><b>true</b> if allowed, otherwise <b>false</b>.</returns>
		public virtual bool ShowChartDesigner()
		{
			var loader = DesignerLoader.Instance;
			if (loader.IsAvailable)
			{
				var ok = false;
				try
				{
					BeginUpdate();
					using (var frm = loader.CreateDesignerForm())
					{
						frm.HelpButton = false;

						// The designer works on a clone; this chart changes only through Apply or
						// OK.
						var cm = SpreadChartExtension.Instance.CloneChartModel(this.Model, this);
						var type = frm.GetType();
						var propModel = type.GetProperty("Model", typeof(FarPoint.Win.Chart.ChartModel));
						propModel.SetValue(frm, cm, null);

						var propViewType = type.GetProperty("ViewType", typeof(ChartViewType));
						propViewType.SetValue(frm, this.ViewType, null);
						type.GetProperty("AllowEditDataPoint", typeof(Boolean)).SetValue(frm, false, null);
						var eventInfo = type.GetEvent("ApplyButtonClicked");
						//apply event
						eventInfo.AddEventHandler(frm, new EventHandler(OnChartModelChanged));
						//model loaded event
						var eventInfo2 = type.GetEvent("ChartModelLoaded");
						var evtHandlerType2 = eventInfo2.EventHandlerType;
						var evt = new EventHandler(chartDesigner_ChartModelLoaded);
						var m = evt.Method;
						// The designer's event-args type is only known at run time. This bridge
						// method forwards its arguments to chartDesigner_ChartModelLoaded, bound
						// to this chart as the first argument.
						var dynamicMethod = new DynamicMethod(
								"chartDesigner_ChartModelLoaded_Bridge",
								typeof(void),
								new Type[]{//owner,object,e
										   GetType(),
										   typeof(object),
										   loader.ChartModelLoadedEventArgsType
									   },
									typeof(SpreadChart)
								);
						var generator = dynamicMethod.GetILGenerator();
						generator.Emit(OpCodes.Ldarg_0);
						generator.Emit(OpCodes.Ldarg_1);
						generator.Emit(OpCodes.Ldarg_2);
						generator.Emit(OpCodes.Call, m);
						generator.Emit(OpCodes.Ret);
						dynamicMethod.DefineParameter(1, ParameterAttributes.In, "object");
						dynamicMethod.DefineParameter(2, ParameterAttributes.In, "e");

						this._deleGateChartModelLoaded = dynamicMethod.CreateDelegate(evtHandlerType2, this);
						eventInfo2.AddEventHandler(frm, this._deleGateChartModelLoaded);
						//cancel event
						frm.FormClosed += m_designerDialog_FormClosed;
						frm.Shown += m_designerDialog_Shown;
						// OK applies the model through the undo path and tells the design host
						// about the change.
						if (frm.ShowDialog(Parent) == DialogResult.OK)
						{
							IComponentChangeService ccs = null;
							if (DesignMode)
							{
								ccs = (IComponentChangeService)this.Site.GetService(typeof(IComponentChangeService));
								ccs.OnComponentChanging(this, null);
							}
							var newModel = (FarPoint.Win.Chart.ChartModel)propModel.GetValue(frm, null);
							var newType = (ChartViewType)propViewType.GetValue(frm, null);
							ChartModelChanged(newModel, newType);
							ok = true;
							if (DesignMode)
							{
								var daUIService = Type.GetType("System.ComponentModel.Design.DesignerActionUIService, System.Design, version=2.0.0.0, culture=neutral, PublicKeyToken=b03f5f7f11d50a3a");
								if(daUIService != null)
								{
									var actionUIService = this.Site.GetService(daUIService);
									if (actionUIService != null)
									{
										var refreshMethod = daUIService.GetMethod("Refresh", new Type[] { typeof(IComponent) });
										if (refreshMethod != null)
										{
											refreshMethod.Invoke(actionUIService, new object[] { this });
										}
									}
								}
                                
								ccs.OnComponentChanged(this, null, null, null);
							}
						}
						// Every handler is removed after the dialog closes, so the form does not
						// keep this chart alive.
						frm.Tag = null;
						frm.FormClosed -= m_designerDialog_FormClosed;
						frm.Shown -= m_designerDialog_Shown;
						eventInfo.RemoveEventHandler(frm, new EventHandler(OnChartModelChanged));
						eventInfo2.RemoveEventHandler(frm, this._deleGateChartModelLoaded);
						_chartDesigner.UndoManager.ActionComplete -= this._chartDesigner_ClipboardUndoRedoActionComplete;
						_chartDesigner.ActionDone -= _chartDesigner_ActionDone;
						_chartDesigner = null;

					}
					// Any exception from the designer makes the method return false; the finally
					// block still ends the update.
					return true;
				}
				catch
				{
					return false;
				}
				finally
				{
					this.EndUpdate();
					if (ok) this.OnChanged();
					if (this.Parent == null || this.Parent.Site == null || !this.Parent.Site.DesignMode)
						ActivateFormParent();
				}
			}
			return false;
		}
		private void ActivateFormParent()
		{
			if (this.Parent != null)
			{
				var parentForm = this.Parent.FindForm();
				if (parentForm != null)
				{
					parentForm.Activate();
				}
			}
		}
		private void _chartDesigner_ClipboardUndoRedoActionComplete(object sender, FarPoint.Win.Chart.UndoRedoEventArgs e)
		{
			if (e.Action is FarPoint.Win.Chart.ClipboardPasteUndoAction)
			{
				var ca = (FarPoint.Win.Chart.ClipboardPasteUndoAction)e.Action;
				if (ca.PastingObject is FarPoint.Win.Chart.SeriesInfo)
				{
					SeriesInfo si = (SeriesInfo)ca.PastingObject;
					var ds = SpreadChartExtension.Instance.CreateSeriesDataSource(si.Series, this);
					if (ds != null)
					{
						ds.AttachSpread((RalraNo)Parent);
						ds.FireDataChanged();
					}
				}
			}
		}

		void chartDesigner_ChartModelLoaded(object sender, EventArgs e)
		{
			var type = e.GetType();
			var propModel = type.GetProperty("Model");
			var model = (FarPoint.Win.Chart.ChartModel)propModel.GetValue(e, null);
			SpreadChartExtension.Instance.FindSheetViewForSheetCellRanges(model, (RalraNo)Parent);
		}
		void _chartDesigner_ActionDone(object sender, EventArgs e)
		{
			// A re-entrancy guard: re-binding ranges can raise ActionDone again.
			if (_allowRefresh) return;
			_allowRefresh = true;

			SpreadChartExtension.Instance.FindSheetViewForSheetCellRanges(this._chartDesigner.Model, (RalraNo)Parent, false);
			_allowRefresh = false;
		}
		private void ChartModelChanged(FarPoint.Win.Chart.ChartModel cm, FarPoint.Win.Chart.ChartViewType cvt)
		{
			SpreadChartUndoAction action = new SpreadChartUndoAction(this, cm, cvt, SpreadChartUndoAction.ActionType.ChartDesigner);
			var ralraNo = (RalraNo)Parent;
			// Designer changes are recorded only when the spread allows undo.
			if (null != ralraNo && ralraNo.AllowUndo)
			{
				ralraNo.UndoManager.PerformUndoAction(action);
			}
			else
				action.PerformUndoAction(null);
		}

		private void m_designerDialog_FormClosed(object sender, FormClosedEventArgs e)
		{
			var form = (Form)sender;
			var type = form.GetType();
			var eventInfo = type.GetEvent("ApplyButtonClicked");
			eventInfo.RemoveEventHandler(form, new EventHandler(OnChartModelChanged));
			form.FormClosed -= m_designerDialog_FormClosed;
		}

		private void OnChartModelChanged(object sender, EventArgs e)
		{
			IComponentChangeService ccs = null;
			if (DesignMode)
			{
				ccs = (IComponentChangeService)this.Site.GetService(typeof(IComponentChangeService));
				ccs.OnComponentChanging(this, null);
			}

			var form = (Form)sender;
			var type = form.GetType();
			// The applied model is deep-cloned, so later edits in the dialog do not reach the
			// chart.
			var model = (FarPoint.Win.Chart.ChartModel)type.GetProperty("Model", typeof(FarPoint.Win.Chart.ChartModel)).GetValue(form, null);
			ChartModelChanged(SpreadChartExtension.Instance.CloneDeeplyChartModel(model, this), (FarPoint.Win.Chart.ChartViewType)type.GetProperty("ViewType", typeof(FarPoint.Win.Chart.ChartViewType)).GetValue(form, null));
			if (DesignMode)
			{
				// IDesignerActionUIService.Refresh() is not accessible directly. Use reflection to invoke it.
				var daUIService = Type.GetType("System.ComponentModel.Design.DesignerActionUIService, System.Design, version=2.0.0.0, culture=neutral, PublicKeyToken=b03f5f7f11d50a3a");
				if(daUIService != null)
				{
					var actionUIService = this.Site.GetService(daUIService);
					if (actionUIService != null)
					{
						var refreshMethod = daUIService.GetMethod("Refresh", new Type[] { typeof(IComponent) });
						if (refreshMethod != null)
						{
							refreshMethod.Invoke(actionUIService, new object[] { this });
						}
					}
				}


				ccs.OnComponentChanged(this, null, null, null);
			}
		}

		/// <summary>
		/// Specifies the cell range formula for category.
		/// </summary>
		/// <value>Represents a cell range used as the category.</value>
		[Category("Data"), FpDescription("SpreadChart.CategoryFormula")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[TypeConverter(typeof(SheetCellRangeConverter2))]
		[RefreshProperties(RefreshProperties.All)]
		public virtual string CategoryFormula
		{
			get
			{
				var adapter = new ChartIndicatorAdapter(this);
				if (adapter.CanCombine(true) || adapter.CanCombine(false))
					return SpreadChartExtension.Instance.GetFormula(adapter.GetCategory());
				return string.Empty;
			}
			set
			{
				var c = this.Formula;
				if (string.IsNullOrEmpty(c))
				{
					// A category alone is not valid; data must exist first. Clearing an empty
					// chart is allowed.
					if (!string.IsNullOrEmpty(value))
						throw new System.ArgumentException(SpreadResources.ResourceStrings2.GetString("RalraNo.SpreadChart.DataRequired"), "value");
				}
				else
				{
					var ext = SpreadChartExtension.Instance;
					var adapter = new ChartIndicatorAdapter(this);
					adapter.CreateIndicator();
					c = value + "," + ext.GetFormula(adapter.GetSeriesName()) + "," + ext.GetFormula(adapter.CombineData());
					adapter.DestoryIndicator();
					try
					{
						this.Formula = c;
						OnChanged();
						OnPropertyChanged(this, new PropertyChangedEventArgs("CategoryFormula"));
					}
					catch
					{
						this.ShowIndicatorIfNecessary();
						throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidCategoryFormula"));
					}
				}
			}
		}


		/// <summary>
		/// Specifies the cell range formula for series name.
		/// </summary>
		/// <value>Represents a cell range used as the series name.</value>
		[Category("Data"), FpDescription("SpreadChart.SeriesNameFormula")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[TypeConverter(typeof(SheetCellRangeConverter2))]
		[RefreshProperties(RefreshProperties.All)]
		public virtual string SeriesNameFormula
		{
			get
			{
				var adapter = new ChartIndicatorAdapter(this);
				if (adapter.CanCombine(true) || adapter.CanCombine(false))
					return SpreadChartExtension.Instance.GetFormula(adapter.GetSeriesName());
				return string.Empty;
			}
			set
			{
				var ext = SpreadChartExtension.Instance;
				var adapter = new ChartIndicatorAdapter(this);

				adapter.CreateIndicator();
				// The combined formula is built from the current category and data ranges.
				string formula = ext.GetFormula(adapter.GetCategory()) + "," + value + "," + ext.GetFormula(adapter.CombineData());
				adapter.DestoryIndicator();
				try
				{
					this.Formula = formula;
					OnChanged();
					OnPropertyChanged(this, new PropertyChangedEventArgs("SeriesNameFormula"));
				}
				catch
				{
					this.ShowIndicatorIfNecessary();
					throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidSeriesFormula"));
				}
			}
		}

		private SheetCellRange ConvertRefToSheetCellRange(string refString)
		{
			var parser = FarPoint.Win.Spread.Model.Parser.LocalSupport;
			var ralraNo = GetOwnerSpread();
			System.Collections.ArrayList supports = null;
			FarPoint.CalcEngine.Expression ex = null;
			if (ralraNo != null)
			{
				supports = new System.Collections.ArrayList();
				foreach (SheetView sv in ralraNo.Sheets)
				{
					// Only name-aware models, or grouped models whose target is name-aware, can
					// resolve sheet-qualified references.
					if (sv.DataModel is FarPoint.Win.Spread.Model.INameSupport)
						supports.Add(sv.DataModel);
					else if (sv.DataModel is FarPoint.Win.Spread.Model.IGroupSupport && ((FarPoint.Win.Spread.Model.IGroupSupport)sv.DataModel).TargetModel is FarPoint.Win.Spread.Model.INameSupport)
						supports.Add(((FarPoint.Win.Spread.Model.IGroupSupport)sv.DataModel).TargetModel);
				}
				bool useR1C1Style = false;
				// Each reference is parsed in the reference style of the chart's sheet, or of the
				// active sheet when there is none.
				SheetView sheetView = this.SheetView != null ? this.SheetView : (ralraNo.ActiveSheet != null ? ralraNo.ActiveSheet : null);
				if (sheetView != null)
				{
					useR1C1Style = (sheetView.ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.R1C1);
				}
				ex = parser.Parse(refString, 0, 0, useR1C1Style, null, null, supports);
			}

			// Only a range expression is accepted. Without a spread nothing is parsed, so the
			// value is always rejected.
			if (ex is FarPoint.CalcEngine.ExternalRangeExpression)
			{
				FarPoint.CalcEngine.ExternalRangeExpression range = (FarPoint.CalcEngine.ExternalRangeExpression)ex;
				var sv = range.Source is FarPoint.Win.Spread.Model.INameSupport ? ralraNo.Sheets[((FarPoint.Win.Spread.Model.INameSupport)range.Source).Name] : null;
				return new SheetCellRange(sv, range.Row, range.Column, range.RowCount, range.ColumnCount);
			}
			else
				throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("RalraNo.SpreadChart.Formula.Unparseable"));
		}

		/// <summary>
		/// Generates series according to data range, switch between row mode and column mode automatically and create default category.
		/// </summary>
		/// <param name="sheetView">A <see cref="SheetView"/> object.</param>
		/// <param name="cellRanges">An array of cell ranges that used as data.</param>
		/// <param name="autoSwitch">If <b>true</b>, switch row mode and column mode automatically.</param>
		public void GenerateFromCellRanges(SheetView sheetView, CellRange[] cellRanges, bool autoSwitch)
		{
			SpreadChartExtension.Instance.GenerateFromCellRanges(this, sheetView, cellRanges, autoSwitch);
		}

		/// <summary>
		/// Gets or sets whether the <see cref="SpreadChart"/> switched at the last time.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool LastSwitchStatus
		{
			get
			{
				return this.lastSwitchStatus;
			}
			set
			{
				this.lastSwitchStatus = value;
			}
		}
		/// <summary>
		/// Gets or sets whether <see cref="SpreadChart"/> should use last switch status to setup next formula.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool ShouldUseLastSwitchStatus
		{
			get { return shouldUseLastSwitchStatus; }
			set { shouldUseLastSwitchStatus = value; }
		}
		/// <summary>
		/// Generates series according to data range, switch between row mode and column mode automatically and create default category.
		/// </summary>
		/// <param name="sheetView">A <see cref="SheetView"/> object.</param>
		/// <param name="category">The cell range represents category.</param>
		/// <param name="seriesName">The cell range represents series name.</param>
		/// <param name="data">The cell range represents data.</param>
		/// <param name="autoSwitch">If <b>true</b>, switch row mode and column mode automatically.</param>
		/// <param name="autoCreateCategory">If <b>true</b>, new category is created automatically.</param>
		public void GenerateFromCellRanges(SheetView sheetView, CellRange category,
			CellRange seriesName, CellRange data, bool autoSwitch, bool autoCreateCategory)
		{
			SpreadChartExtension.Instance.GenerateFromCellRanges(this, sheetView, category, seriesName, data, autoSwitch, autoCreateCategory);
		}

		internal void GenerateFromCellRangesInternal(SheetView sheetView, CellRange category,
			CellRange seriesName, CellRange data, bool autoSwitch, bool autoCreateCategory, bool revert)
		{
			SpreadChartExtension.Instance.GenerateFromCellRangesInternal(this, sheetView, category, seriesName, data,
				autoSwitch, autoCreateCategory, revert);
		}
		/// <summary>
		/// Generates series according to data range, switch between row mode and column mode automatically and create default category.
		/// </summary>
		/// <param name="sheetView">A <see cref="SheetView"/> object.</param>
		/// <param name="category">The cell range represents category.</param>
		/// <param name="seriesName">The cell range represents series name.</param>
		/// <param name="data">The cell range represents data.</param>
		/// <param name="autoSwitch">If <b>true</b>, switch row mode and column mode automatically.</param>
		public void GenerateFromCellRanges(SheetView sheetView, CellRange category, CellRange seriesName, CellRange data, bool autoSwitch)
		{
			SpreadChartExtension.Instance.GenerateFromCellRanges(this, sheetView, category, seriesName,
				data, autoSwitch, true);
		}
		/// <summary>
		/// Gets a series from a chart model.
		/// </summary>
		/// <param name="model">A <see cref="ChartModel"/> instance.</param>
		/// <param name="index">The index that indicates the position of the series in <see cref="ChartModel"/>.</param>
		/// <returns>The series instance specified by index.</returns>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public Series GetSeries(FarPoint.Win.Chart.ChartModel model, int index)
		{
			return SpreadChartExtension.Instance.GetSeries(model, index);
		}
		/// <summary>
		/// Gets a series from this chart.
		/// </summary>
		/// <param name="index">The index that indicates the position of the series in this <see cref="SpreadChart"/>.</param>
		/// <returns>The series instance specified by index.</returns>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public Series GetSeries(int index)
		{
			return GetSeries(this.Model, index);
		}

		internal int GetSeriesIndexInternal(Series series)
		{
			return SpreadChartExtension.Instance.GetSeriesIndex(this, series);
		}
		/// <summary>
		/// Gets a series container which the specific series is in of a chart model.
		/// </summary>
		/// <param name="series">A <see cref="Series"/> instance which is in the specific chart model.</param>
		/// <returns>An container instance which the specific series in.</returns>
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public object GetSeriesContainer(Series series)
		{
			return GetSeriesContainer(this.Model, series);
		}
		/// <summary>
		/// Gets the series container in which the <see cref="FarPoint.Win.Chart.Series"/> is placed.
		/// </summary>
		/// <param name="model">A <see cref="ChartModel"/> instance.</param>
		/// <param name="series">A <see cref="FarPoint.Win.Chart.Series"/> instance which is in the chart model.</param>
		/// <returns>An container instance.</returns>
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public object GetSeriesContainer(FarPoint.Win.Chart.ChartModel model, Series series)
		{
			return SpreadChartExtension.Instance.GetSeriesContainer(model, series);
		}

		internal void FindSheetViewForFormula(RalraNo ralraNo)
		{
			SpreadChartExtension.Instance.FindSheetViewForSheetCellRanges(this, ralraNo);
		}

		/// <summary>
		/// Occurs when a <see cref="SeriesGroup"/> is double clicked.
		/// </summary>
		public event ExpandSeriesEventHandler SeriesExpanded;

		internal void RaiseSeriesExpanded(ExpandSeriesEventArgs e)
		{
			if (this.SeriesExpanded != null)
				this.SeriesExpanded(this, e);
		}

		#endregion

		internal Series GenerateNewSeries()
		{
			return SpreadChartExtension.Instance.GenerateNewSeries(this);
		}

		internal void RemoveSeriesInternal(FarPoint.Win.Chart.Series series)
		{
			SpreadChartExtension.Instance.RemoveSeries(this, Model, series);
		}

		internal int GetSeriesCountInternal()
		{
			return SpreadChartExtension.Instance.GetSeriesCount(this.Model);
		}

		#region Context menu location
		/// <override/>
		protected Point GetDisplayLocationContextMenu(ContextMenuStrip cm, Point p)
		{
			// For the initial Control.ContextMenuStrip case that the context menu strip
			// isn't shown on the screen yet
			if (!cm.IsHandleCreated)
			{
				cm.PerformLayout();
			}

			// Ensure that the context menu is shown within the control's working area.
			var screen = Screen.GetWorkingArea(Parent);
			screen.Location = Parent.PointToClient(screen.Location);

			var y = p.Y;
			// A menu that would pass the bottom or right edge of the working area opens above or
			// to the left of the point. Example: y 700, menu height 150, bottom 800 gives y 550.
			if ((y + cm.Height) >= screen.Bottom)
				y = p.Y - cm.Height;

			var x = p.X;
			if ((x + cm.Width) >= screen.Right)
				x = p.X - cm.Width;

			return new Point(x, y);
		}
		#endregion

		#region Undo handling
		#region event
		/// <override/>
		protected override void OnChartActionComplete(object sender, FarPoint.Win.Chart.UndoRedoEventArgs e)
		{
			// m_canUpdate is true during the chart's own updates, which are not recorded as user
			// actions.
			if (this.m_canUpdate)
			{
				return;
			}
			var chartUndoAction = new ChartActionUndo(this, e);
			var ralraNo = this.GetOwnerSpread();
			var view = ralraNo.ActiveView;
			if (view.AllowUndoInternal)
			{
				view.UndoManager.PerformUndoAction(chartUndoAction);
			}
			else
			{
				chartUndoAction.PerformAction(this);
			}

			if (e.Action is FarPoint.Win.Chart.ClipboardPasteUndoAction ||
				e.Action is FarPoint.Win.Chart.DeleteUndoAction)
			{
				if (e.Action is FarPoint.Win.Chart.ClipboardPasteUndoAction)
				{
					object pasteTarget = ((FarPoint.Win.Chart.ClipboardPasteUndoAction)e.Action).PastingObject;
					{
						if (pasteTarget is FarPoint.Win.Chart.SeriesInfo)
						{
							// A pasted surface series needs a 3D redraw.
							if ((((SeriesInfo)pasteTarget).Series is FarPoint.Win.Chart.XYZSurfaceSeries))
								InvalidateChart(FarPoint.Win.Chart.ChartViewType.View3D);
						}
						else if (pasteTarget is FarPoint.Win.Chart.XYZPlotArea)
						{
							foreach (var series in ((FarPoint.Win.Chart.XYZPlotArea)pasteTarget).Series)
							{
								if (series is FarPoint.Win.Chart.XYZSurfaceSeries)
								{
									InvalidateChart(FarPoint.Win.Chart.ChartViewType.View3D);
									break;
								}
							}
						}
					}
				}
				// Paste and delete change the ranges, so the indicator is shown again.
				view.ShowChartIndicator(this);
			}
		}
		#endregion
		#region rectangle
		internal override void OnActionUndone(object sender, FarPoint.Win.Chart.UndoRedoEventArgs e)
		{
			ReLayOutIndicatorForCA(e);

		}
		internal override void OnActionRedone(object sender, FarPoint.Win.Chart.UndoRedoEventArgs e)
		{
			ReLayOutIndicatorForCA(e);

		}

		private void ReLayOutIndicatorForCA(FarPoint.Win.Chart.UndoRedoEventArgs e)
		{
			if (e.Action is FarPoint.Win.Chart.ClipboardPasteUndoAction ||
				e.Action is FarPoint.Win.Chart.DeleteUndoAction)
			{
				{
					var ralraNo = GetOwnerSpread();
					var view = ralraNo.ActiveView;
					view.ShowChartIndicator(this);
					view.Invalidate(Rectangle.Truncate(this.ZoomedRectangle));
				}
			}
		}
		#endregion
		#endregion

		internal bool IsEmbedded
		{
			get
			{
				var adapter = new ChartIndicatorAdapter(this);
				return !adapter.HasRangesOutsideSheet(this.SheetView);
			}
		}
		/// <summary>
		/// Gets or sets a value indicating whether a <see cref="ChartIndicator"/> object shows on a chart.
		/// </summary>
		/// <value><b>true</b> if the indicator shows on the chart, otherwise, <b>false</b>. The default is <b>true</b>.</value>
		[Category("Behavior"), FpDescription("SpreadChart.AllowShowIndicator"), DefaultValue(true)]
		public bool AllowShowIndicator
		{
			get { return this.allowShowIndicator; }
			set
			{
				if (this.allowShowIndicator != value)
				{
					this.allowShowIndicator = value;
					if (this.SheetView != null)
					{
						foreach (SpreadView view in this.SheetView.SpreadViews)
						{
							if (view.Owner.windowlessElement == this)
							{
								if (value) view.ShowChartIndicator(this);
								else view.HideChartIndicator();
							}
						}
					}
					OnChanged();
					OnPropertyChanged(this, new PropertyChangedEventArgs("AllowShowIndicator"));
				}
			}
		}
		/// <summary>
		/// Interchanges the source data rows and columns.
		/// </summary>
		/// <returns><aside class="warning"><b>Important: </b>
		/// When the specified data is not a rectangular area, the method returns <b>false</b> and doesn't interchange.</aside>
		/// </returns>
		public virtual bool SwitchRowColumn()
		{
			return SpreadChartExtension.Instance.SwitchRowColumn(this);
		}

		#region Miscellaneous
		/// <summary>
		/// Gets the designer name of this chart object.
		/// </summary>
		/// <returns>The designer name of this chart object.</returns>
		string IDynamicName.GetPrefixName() { return "SpreadChart"; }

		/// <summary>
		/// Gets the sheet view object that the chart is attached to.
		/// </summary>
		/// <returns>The sheet view object that the chart is attached to.</returns>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public SheetView GetSheetView()
		{
			return base.SheetView;
		}
		/// <summary>
		/// Sets the sheet view object that the chart is attached to.
		/// </summary>
		/// <param name="sheetView">The sheet view object.</param>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public void SetSheetView(SheetView sheetView)
		{
			base.SheetView = sheetView;
		}

		/// <summary>
		/// Gets whether the user is moving the chart within the Spread.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public bool IsMoving { get { return this._isMoving; } }
		/// <summary>
		/// Gets whether the user started to move the chart.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public bool IsMovingStarted { get { return this._isMovingStarted; } }

		/// <summary>
		/// Gets whether the user is resizing the chart within the <see cref="FarPoint.Win.Spread.SheetView"/>.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public bool IsResizing { get { return this._isResizingSet; } }

		/// <summary>
		/// Gets whether the user started to resize the chart.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public bool IsResizingStarted { get { return this.resizingStarted; } }

		# endregion
		internal override bool HasSourceHost()
		{
			return dataModelAutomation != null;
		}
		#region ChartPlugin
		internal void CopySeriesToModel(FarPoint.Win.Chart.ChartModel cm)
		{
			var oldModel = this.rallaTec.Model;
			var oldSeries = oldModel.PlotAreas[0].Series;
			var newS = cm.PlotAreas[0].Series;
			// The series objects are moved by reference from the first plot area of the old model
			// into the new one, then the new model is applied.
			newS.Clear();
			//copy old series to new Chart
			for (int k = 0, t = oldSeries.Count; k < t; k++)
			{
				newS.Add(oldSeries[k]);
			}
			this.Model = cm;
		}
		#endregion

		internal override bool IsMovingState
		{
			get { return this._isMoving; }
		}

		internal override bool IsResizingState
		{
			get { return this._isResizingSet; }
		}
	}
}
