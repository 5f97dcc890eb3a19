/*
 * Renders a column footer cell in the flat style and formats footer values with the worksheet's
 * number format before painting or sizing them. The two IEnhancedRenderer members call
 * GetFormatValue first. With a non-empty, non-zero built-in number format and extra state present,
 * painting and sizing go to UniversalCellType; otherwise the base renderer gets the formatted
 * text, or the raw value when formatting fails. Grid lines are filled strips whose widths come
 * from CellMargins. The special selection bar and its repaint region describe the same 2-pixel
 * rectangle.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using System.Xml;

namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// This class represents a column footer renderer that has a flat appearance.
    /// </summary>
    [Serializable(), DesignerSerializer("GrapeCity.Win.Spread.Design.Surface.Core.IRendererCodeDomSerializer, GrapeCity.Win.Spread.Design.Surface.Core, version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a"), TypeConverter(typeof(RendererTypeConverter))]
    public class FlatColumnFooterRenderer : BaseHeaderFlatStyleRenderer, ISerializable, ISerializeSupport, IEnhancedRenderer, IRenderer
    {
        /// <summary>
        /// The overrided method for adjusting bounds in drawing.
        /// </summary>
        /// <param name="bounds">BBox as Rectangle.</param>
        /// <param name="appearance">The appearance.</param>
        /// <returns>The adjusted Rectangle.</returns>
        internal override Rectangle AdjustCellBounds(Rectangle bounds, Appearance appearance)
        {
            // CellMargins is read as left, top, right, bottom; a null array leaves the bounds
            // unchanged.
            int[] margins = CellMargins;
            Rectangle rect = bounds;
            if (margins != null)
            {
                int left = margins[0];
                int top = margins[1];
                int right = margins[2];
                int bottom = margins[3];
                // The x shift uses the right margin in right-to-left layout and the left margin
                // otherwise, and the y shift uses the bottom margin. With margins {1,0,1,1} and
                // bounds (0,0,100,20) in left-to-right, the result is (1,1,98,19).
                rect.Offset(appearance.RightToLeft ? right : left, bottom);
                rect.Width -= left + right;
                rect.Height -= top + bottom;
            }
            return rect;
        }

        /// <summary>
        /// Paints the cell grid line.
        /// </summary>
        /// <param name="g">Graphics object used to draw the cell.</param>
        /// <param name="x">The left boundary of the cell appearance.</param>
        /// <param name="y">The top boundary of the cell appearance.</param>
        /// <param name="width">The width of the cell appearance.</param>
        /// <param name="height">The height of the cell appearance.</param>
        /// <param name="appearance">The cell appearance.</param>
        public override void PaintCellGridLine(Graphics g, int x, int y, int width, int height, Appearance appearance)
        {
            // Expects CellMargins to be non-null with at least four entries; only the right and
            // bottom widths are used here.
            int[] margins = CellMargins;
            int right = margins[2];
            int bottom = margins[3];

            // Normal color paints most strips and the active color marks selection or locked
            // state; both are converted to grayscale when the appearance asks for it.
            Color lineColor = GridLineNormalColor;
            Color lineColor2 = GridLineActiveColor;

            Brush myBrush;
            Color color = appearance.IsGrayscale ? ElementWindowless.ToGrayscale(lineColor) : lineColor;
            Color color2 = appearance.IsGrayscale ? ElementWindowless.ToGrayscale(lineColor2) : lineColor2;
            if (!IsGridLineGradientRevert)
            {
                // The vertical strip is skipped for selected cells; the horizontal strip below is
                // painted in every case.
                if (!appearance.IsSelected)
                {
                    if (appearance.IsReadOnly && !appearance.ContainsSelection && !appearance.ShowActive)
                    {
                        // Read-only cells with no selection or active state get a vertical
                        // gradient from the line color down to the same color blended with white.
                        myBrush = new LinearGradientBrush(new Point(x, y - 1), new Point(x, y + height), color, ColorHelper.BlendWithWhite(color, 80));
                    }
                    else if (appearance.ContainsSelection)
                    {
                        myBrush = new SolidBrush(color2);
                    }
                    else
                    {
                        myBrush = new SolidBrush(color);
                    }
                    if (!appearance.RightToLeft)
                    {
                        // Left-to-right puts the strip on the right edge: x=10, width=50, right=1
                        // gives a 1-pixel strip at x=59. Right-to-left puts it at the left edge, x
                        // itself.
                        g.FillRectangle(myBrush, RectangleClamp.CreateClampedRectangle(x + width - right, y, right, height));
                    }
                    else
                    {
                        g.FillRectangle(myBrush, RectangleClamp.CreateClampedRectangle(x, y, right, height));
                    }
                    // Each brush is disposed right after its fill, and the variable is then reused
                    // for the next strip.
                    myBrush.Dispose();
                }

                myBrush = (appearance.IsLocked) ? new SolidBrush(color2) : new SolidBrush(color);

                // The horizontal strip has height equal to the bottom margin and sits at the top
                // of the cell (y), not at its bottom.
                g.FillRectangle(myBrush, RectangleClamp.CreateClampedRectangle(x, y, width, bottom));
                myBrush.Dispose();
                // Returning here keeps the reversed-gradient branch below from running as well.
                return;
            }
            if (!appearance.IsSelected)
            {
                // The condition reduces to IsLocked alone. Locked cells with no selection or
                // active state get the reversed gradient, lighter at the top.
                if ((appearance.IsReadOnly && appearance.IsLocked) || appearance.IsLocked)
                {
                    if (!appearance.ContainsSelection && !appearance.ShowActive)
                    {
                        myBrush = new LinearGradientBrush(new Point(x, y - 1), new Point(x, y + height), ColorHelper.BlendWithWhite(color, 80), color);
                    }
                    else if (appearance.ContainsSelection)
                    {
                        myBrush = new SolidBrush(color2);
                    }
                    else
                    {
                        myBrush = new SolidBrush(color);
                    }
                }
                else if (appearance.ContainsSelection)
                {
                    myBrush = new SolidBrush(color2);
                }
                else
                {
                    myBrush = new SolidBrush(color);
                }
                if (!appearance.RightToLeft)
                {
                    g.FillRectangle(myBrush, RectangleClamp.CreateClampedRectangle(x + width - right, y, right, height));
                }
                else
                {
                    g.FillRectangle(myBrush, RectangleClamp.CreateClampedRectangle(x, y, right, height));
                }
                myBrush.Dispose();
            }

            myBrush = (appearance.IsLocked) ? new SolidBrush(color2) : new SolidBrush(color);

            g.FillRectangle(myBrush, RectangleClamp.CreateClampedRectangle(x, y, width, bottom));
            myBrush.Dispose();
        }

        /// <summary>
        /// Paints the special active selection.
        /// </summary>
        /// <param name="g">The graphics.</param>
        /// <param name="r">The rectangle.</param>
        /// <param name="color">The color.</param>
        /// <param name="appearance">The appearance.</param>
        protected override void PaintSpecialActiveSelection(Graphics g, Rectangle r, Color color, Appearance appearance)
        {
            // Only a locked cell that contains the selection gets the bar;
            // GetPaintSpecialActiveSelectionRegion tests the same two flags.
            if (appearance.ContainsSelection && appearance.IsLocked)
            {
                PaintSelectionBar(g, r, color, appearance.IsGrayscale);
            }
        }

        /// <summary>
        /// Static so other renderers can draw the same bar. It fills a 2-pixel band along the top
        /// of r, in grayscale when requested.
        /// </summary>
        internal static void PaintSelectionBar(Graphics g, Rectangle r, Color color, bool isGrayscale)
        {
            Rectangle newR = new Rectangle(r.X, r.Y, r.Width, 2);
            SolidBrush myBrush = new SolidBrush(isGrayscale ? ElementWindowless.ToGrayscale(color) : color);
            g.FillRectangle(myBrush, newR);
            myBrush.Dispose();
        }

        /// <summary>
        /// Gets the paint specialActiveSelectionRegion.
        /// </summary>
        /// <param name="r">The rectangle.</param>
        /// <param name="appearance">The appearance.</param>
        protected override Region GetPaintSpecialActiveSelectionRegion(Rectangle r, Appearance appearance)
        {
            // Returns the same 2-pixel top band PaintSpecialActiveSelection fills, so the
            // repainted area matches what was drawn; null means no region.
            if (appearance.ContainsSelection && appearance.IsLocked)
            {
                Rectangle rect = new Rectangle(r.X, r.Y, r.Width, 2);
                return new Region(rect);
            }
            return null;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FlatColumnFooterRenderer"/> class.
        /// </summary>
        public FlatColumnFooterRenderer() { }

        /// <summary>
        /// Passes the focus flags straight to the base renderer.
        /// </summary>
        internal FlatColumnFooterRenderer(bool focusEnabled, Boolean? buttonFocus) : base(focusEnabled, buttonFocus) { }

        /// <summary>
        /// Serialize Constructor.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        protected FlatColumnFooterRenderer(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// Explicit interface members forward to the inherited implementations, so this class adds
        /// no serialized state of its own.
        /// </summary>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            GetObjectData(info, context);
        }

        bool ISerializeSupport.Serialize(XmlTextWriter writer)
        {
            return base.Serialize(writer);
        }

        bool ISerializeSupport.Deserialize(XmlNodeReader reader)
        {
            return base.Deserialize(reader);
        }

        /// <summary>
        /// Convert this object to string.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Returns a fixed type name rather than describing any property values.
            return "FlatColumnFooterRenderer";
        }

        void IEnhancedRenderer.PaintCell(Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor, ExtraRendererSettings extraSettings)
        {
            // A failed result leaves value unchanged, so the base renderer paints the raw object.
            var result = GetFormatValue(value, extraSettings);
            if (result.Success)
            {
                if (extraSettings != null && extraSettings.ExtraState != null)
                {
                    var nf = extraSettings.executedResult.Format.NumberFormat;
                    // A non-empty format with a nonzero built-in ID sends content drawing to
                    // UniversalCellType. The base call passes a null value so it paints only
                    // background and borders, without text under the content.
                    if (!nf.IsEmpty() && nf.BuiltInID != 0)
                    {
                        base.PaintCell(g, r, appearance, null, isSelected, isLocked, zoomFactor);
                        UniversalCellType.Instance.PaintContent(extraSettings.ExtraState, r, value, ref extraSettings.executedResult);
                        return;
                    }
                }
                // For other formats the formatted text replaces the value, so the base renderer
                // draws the already-formatted string.
                value = result.Text;
            }
            base.PaintCell(g, r, appearance, value, isSelected, isLocked, zoomFactor);
        }

        Size IEnhancedRenderer.GetPreferredSize(Graphics g, Size proposedSize, Appearance appearance, object value, float zoomFactor, ExtraRendererSettings extraSettings)
        {
            // Uses the same tests as PaintCell, so measured size and painted content come from the
            // same path.
            if (GetFormatValue(value, extraSettings).Success
                && extraSettings != null
                && extraSettings.ExtraState != null)
            {
                var nf = extraSettings.executedResult.Format.NumberFormat;
                if (!nf.IsEmpty() && nf.BuiltInID != 0)
                {
                    GrapeCity.Spreadsheet.HorizontalAlignment ha;
                    // The alignment returned through ha is not used here.
                    return UniversalCellType.Instance.GetPreferredSize(extraSettings.ExtraState, proposedSize, ref extraSettings.executedResult, value, out ha);
                }
            }
            return GetPreferredSize(g, proposedSize, appearance, value, zoomFactor);
        }

        /// <summary>
        /// Formats only when both value and settings exist and the workbook styles are flattened;
        /// every other case returns FormatResult.Failed.
        /// </summary>
        private GrapeCity.Spreadsheet.FormatResult GetFormatValue(object value, ExtraRendererSettings extraSettings)
        {
            if (value != null && extraSettings != null)
            {
                var sheet = extraSettings.SheetView.Worksheet;
                var book = sheet.Workbook;
                if (book.Styles.IsFlattenStyles)
                {
                    // The number format is looked up for the footer cell at the settings' row and
                    // column and turned into a formatter for the workbook culture.
                    var f = sheet.ColumnFooter.GetNumberFormat(extraSettings.Row, extraSettings.Column)
                    .GetFormatter(book, book.WorkbookSet.Culture);
                    return f.Format(value, book.FormatOptions);
                }
            }
            return GrapeCity.Spreadsheet.FormatResult.Failed;
        }
    }
}
