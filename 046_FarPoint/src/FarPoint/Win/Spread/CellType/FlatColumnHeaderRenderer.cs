using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.Drawing.Text;

using FarPoint.Win.Spread.CellType;

namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// Renders a cell as specified in the flat style; a flat column header or flat row header renderer
    /// </summary>
    /// <remarks>
    /// Unlike standard cell renderer, flat style renderer modifies appearance of the cell's grid lines, colors, and fonts where necessary
    /// to visualize cell's active area by its selection status, focus status, and mouse position.
    /// </remarks>
    [System.ComponentModel.Design.Serialization.DesignerSerializer("GrapeCity.Win.Spread.Design.Surface.Core.IRendererCodeDomSerializer, GrapeCity.Win.Spread.Design.Surface.Core, version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [System.ComponentModel.TypeConverter(typeof(RendererTypeConverter))]
    [Serializable]
    public class FlatColumnHeaderRenderer : BaseHeaderFlatStyleRenderer, ISerializable, ISerializeSupport
    {
        /// <summary>
        /// Paints the cell grid line.
        /// </summary>
        /// <param name="g">The g.</param>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <param name="appearance">The appearance.</param>
        public override void PaintCellGridLine(System.Drawing.Graphics g, int x, int y, int width, int height, Appearance appearance)
        {
            // CellMargins is expected to hold at least four entries here. Index 2, the right
            // margin, is the vertical separator width, and index 3, the bottom margin, is the
            // height of the bottom line. Unlike PaintBackground, this code does not test the array
            // for null.
            int[] arrScrollLine = CellMargins;
            int gridWidth = arrScrollLine[2];
            int gridHeight = arrScrollLine[3];

            Brush brs = null;

            Color activeGridlineColor = this.GridLineActiveColor;
            Color normalGridlineColor = this.GridLineNormalColor;
            // Both colors are converted once up front so that every branch below honours grayscale
            // painting.
            Color activeGridlineColorConv = appearance.IsGrayscale ? ElementWindowless.ToGrayscale(activeGridlineColor) : activeGridlineColor;
            Color normalGridlineColorConv = appearance.IsGrayscale ? ElementWindowless.ToGrayscale(normalGridlineColor) : normalGridlineColor;
            #region Paint Cell Separator

            // Selected headers get no vertical separator in either mode. Only the bottom line
            // below is always drawn.
            if (!this.IsGridLineGradientRevert)
            {
                if (!appearance.IsSelected)
                {
                    if (appearance.IsLocked)
                    {
                        if (!appearance.ContainsSelection && !appearance.ShowActive)
                        {
                            // On a locked header outside any selection, the separator fades from
                            // the normal color at alpha 80 at the top to the full normal color at
                            // the bottom. The start point is one pixel above y, so the top edge is
                            // not fully transparent.
                            brs = new System.Drawing.Drawing2D.LinearGradientBrush(new System.Drawing.Point(x, y - 1),
                                new System.Drawing.Point(x, y + height), ColorHelper.BlendWithWhite(normalGridlineColorConv, 80), normalGridlineColorConv);
                        }
                        else if (appearance.ContainsSelection)
                        {
                            brs = new SolidBrush(activeGridlineColorConv);
                        }
                        else
                        {
                            brs = new SolidBrush(normalGridlineColorConv);
                        }
                    }
                    else if (appearance.ContainsSelection)
                    {
                        brs = new SolidBrush(activeGridlineColorConv);
                    }
                    else
                    {
                        brs = new SolidBrush(normalGridlineColorConv);
                    }
                    // The separator sits on the right edge, or on the left edge in right-to-left
                    // layout. With a right margin of 1 and x = 0, width = 100, it covers column
                    // 99.
                    if (!appearance.RightToLeft)
                    {
                        g.FillRectangle(brs, RectangleClamp.CreateClampedRectangle(x + width - gridWidth, y, gridWidth, height));
                    }
                    else
                    {
                        g.FillRectangle(brs, RectangleClamp.CreateClampedRectangle(x, y, gridWidth, height));
                    }
                    brs.Dispose();
                }
            }
            else if (!appearance.IsSelected)
            {
                // The condition reduces to IsReadOnly alone. In the reversed mode the gradient
                // runs from full color at the top to alpha 80 at the bottom.
                if (appearance.IsLocked && appearance.IsReadOnly || appearance.IsReadOnly)
                {
                    if (!appearance.ContainsSelection && !appearance.ShowActive)
                    {
                        brs = new System.Drawing.Drawing2D.LinearGradientBrush(new System.Drawing.Point(x, y - 1),
                            new System.Drawing.Point(x, y + height), normalGridlineColorConv, ColorHelper.BlendWithWhite(normalGridlineColorConv, 80));
                    }
                    else
                    {
                        if (appearance.ContainsSelection)
                        {
                            brs = new SolidBrush(activeGridlineColorConv);
                        }
                        else
                        {
                            brs = new SolidBrush(normalGridlineColorConv);
                        }
                    }
                }
                else if (appearance.ContainsSelection)
                {
                    brs = new SolidBrush(activeGridlineColorConv);
                }
                else
                {
                    brs = new SolidBrush(normalGridlineColorConv);
                }
                if (!appearance.RightToLeft)
                {
                    g.FillRectangle(brs, RectangleClamp.CreateClampedRectangle(x + width - gridWidth, y, gridWidth, height));
                }
                else
                {
                    g.FillRectangle(brs, RectangleClamp.CreateClampedRectangle(x, y, gridWidth, height));
                }
                brs.Dispose();
            }

            #endregion

            #region Paint Row gridline (x borders of columns)

            // The bottom line spans the full width and uses the active color for read-only
            // headers. It is drawn even for selected headers.
            if (appearance.IsReadOnly)
                brs = new SolidBrush(activeGridlineColorConv);
            else
                brs = new SolidBrush(normalGridlineColorConv);
            // For example, with y = 0, height = 20 and a bottom margin of 1, the line fills row
            // 19.
            g.FillRectangle(brs, RectangleClamp.CreateClampedRectangle(x, y + height - gridHeight, width, gridHeight));
            brs.Dispose();

            #endregion
        }

        /// <summary>
        /// Paints special active selection.
        /// </summary>
        /// <param name="g">The g.</param>
        /// <param name="r">The r.</param>
        /// <param name="color">The color.</param>
        /// <param name="appearance">The appearance.</param>
        protected override void PaintSpecialActiveSelection(Graphics g, Rectangle r, Color color, Appearance appearance)
        {
            // The underline is drawn only for a read-only header that lies inside the selection.
            // The color passed in by PaintCell is BottomLineActiveColor.
            if (appearance.ContainsSelection && appearance.IsReadOnly)
            {
                DrawSpecialSelectionLine(g, r, color, appearance.IsGrayscale);
            }
        }

        internal static void DrawSpecialSelectionLine(Graphics g, Rectangle r, Color color, bool isGrayscale)
        {
            // The line is 2 pixels high and sits inside r. For example, if r.Bottom is 20, it
            // fills rows 18 and 19. GetPaintSpecialActiveSelectionRegion must describe the same
            // rectangle.
            Rectangle rect = new Rectangle(r.X, r.Bottom - 2, r.Width, 2);
            Brush brs = new SolidBrush(isGrayscale ? ElementWindowless.ToGrayscale(color) : color);
            g.FillRectangle(brs, rect);
            brs.Dispose();
        }

        /// <summary>
        /// Gets the paint special active selection region.
        /// </summary>
        /// <param name="r">The r.</param>
        /// <param name="appearance">The appearance.</param>
        protected override Region GetPaintSpecialActiveSelectionRegion(Rectangle r, Appearance appearance)
        {
            // This uses the same condition and rectangle as PaintSpecialActiveSelection, so the
            // region matches the pixels actually drawn. The caller owns the returned Region.
            if (appearance.ContainsSelection && appearance.IsReadOnly)
            {
                Rectangle rect = new Rectangle(r.X, r.Bottom - 2, r.Width, 2);
                return new Region(rect);
            }
            return null;
        }

        //Constructor.-----------------------------------------
        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        public FlatColumnHeaderRenderer() : base()
		{
		}

        internal FlatColumnHeaderRenderer(bool isRowHeader, bool? isflatLook)
            : base(isRowHeader, isflatLook)
        {
        }

        //Deserialize constructor.------------------------------
        /// <summary>
        /// Initializes a new instance of the class from serialized data.
        /// </summary>
        /// <param name="info">The object that holds the serialized object data.</param>
        /// <param name="context">The contextual information about the source or destination.</param>
        protected FlatColumnHeaderRenderer(SerializationInfo info, StreamingContext context) :
            base(info, context)
        {
        }

        /// <summary>
        /// Populates a System.Runtime.Serialization.SerializationInfo with the data needed to serialize the target object.
        /// </summary>
        /// <param name="info">The System.Runtime.Serialization.SerializationInfo to populate with data.</param>
        /// <param name="context">The destination (see System.Runtime.Serialization.StreamingContext) for this serialization.</param>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The call is forwarded to the public base method, which writes both the base settings
            // and the flat-style settings.
            GetObjectData(info, context);
        }

        /// <summary>
        /// Saves settings of "FlatColumnHeaderRender" (Serialize method)
        /// </summary>
        /// <param name="w">xml file stream writer</param>
        /// <returns>If it is success serialize (default = true)</returns>
        bool ISerializeSupport.Serialize(System.Xml.XmlTextWriter w)
        {
            // This reuses the base XML format unchanged. The class adds no settings of its own.
            return base.Serialize(w);
        }

        /// <summary>
        /// Loads the settings of "FlatColumnHeaderRender" (Deserialize method)
        /// </summary>
        /// <param name="r">xml file stream reader</param>
        /// <returns>Default = true</returns>
        bool ISerializeSupport.Deserialize(System.Xml.XmlNodeReader r)
        {
            return base.Deserialize(r);
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            return "FlatColumnHeaderRenderer";
        }
    }
}
