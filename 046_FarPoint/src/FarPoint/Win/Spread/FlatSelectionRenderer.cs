using System;
using System.ComponentModel;
using System.Drawing;
using System.Xml;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Paints the selection in the flat look of the Office 2013/2016 skins: a translucent fill over
    /// the selected cells, and a fill in its own colour over each header area that the selection
    /// reaches (the column and row headers, the footers, the corners, the filter bar).
    /// </summary>
    /// <remarks>
    /// An empty colour paints nothing over its area (the header renderers of the flat skins show
    /// the selection themselves). An opaque colour is laid over the cells with
    /// <see cref="Opacity"/>, so that their content stays readable; a colour with its own alpha is
    /// used as it is.
    /// </remarks>
    [Serializable]
    public class FlatSelectionRenderer : ISelectionRenderer, ISelectionPainter, ISerializeSupport, ICloneable
    {
        private Color selectionColor;
        private Color cornerHeaderColor;
        private Color cornerFooterColor;
        private Color columnHeaderColor;
        private Color columnFooterColor;
        private Color rowHeaderColor;
        private Color filterBarHeaderColor;
        private Color filterBarColor;
        private int opacity = 64;

        /// <summary>
        /// Initializes a new instance that greys the selected cells and leaves the header areas to
        /// the header renderers.
        /// </summary>
        public FlatSelectionRenderer()
            : this(Color.FromArgb(128, 128, 128), Color.Empty, Color.Empty, Color.Empty, Color.Empty, Color.Empty, Color.Empty, Color.FromArgb(128, 128, 128))
        {
        }

        /// <summary>
        /// Initializes a new instance with the colours of the cells and of each header area.
        /// </summary>
        public FlatSelectionRenderer(Color selectionColor, Color cornerHeaderColor, Color cornerFooterColor, Color columnHeaderColor,
            Color columnFooterColor, Color rowHeaderColor, Color filterBarHeaderColor, Color filterBarColor)
        {
            this.selectionColor = selectionColor;
            this.cornerHeaderColor = cornerHeaderColor;
            this.cornerFooterColor = cornerFooterColor;
            this.columnHeaderColor = columnHeaderColor;
            this.columnFooterColor = columnFooterColor;
            this.rowHeaderColor = rowHeaderColor;
            this.filterBarHeaderColor = filterBarHeaderColor;
            this.filterBarColor = filterBarColor;
        }

        /// <summary>Gets or sets the colour laid over the selected cells.</summary>
        [NotifyParentProperty(true)]
        public Color SelectionColor { get { return selectionColor; } set { selectionColor = value; } }

        /// <summary>Gets or sets the colour of the corner header when the selection reaches it.</summary>
        [NotifyParentProperty(true)]
        public Color CornerHeaderColor { get { return cornerHeaderColor; } set { cornerHeaderColor = value; } }

        /// <summary>Gets or sets the colour of the footer corner when the selection reaches it.</summary>
        [NotifyParentProperty(true)]
        public Color CornerFooterColor { get { return cornerFooterColor; } set { cornerFooterColor = value; } }

        /// <summary>Gets or sets the colour of the column headers of the selection.</summary>
        [NotifyParentProperty(true)]
        public Color ColumnHeaderColor { get { return columnHeaderColor; } set { columnHeaderColor = value; } }

        /// <summary>Gets or sets the colour of the column footers of the selection.</summary>
        [NotifyParentProperty(true)]
        public Color ColumnFooterColor { get { return columnFooterColor; } set { columnFooterColor = value; } }

        /// <summary>Gets or sets the colour of the row headers of the selection.</summary>
        [NotifyParentProperty(true)]
        public Color RowHeaderColor { get { return rowHeaderColor; } set { rowHeaderColor = value; } }

        /// <summary>Gets or sets the colour of the filter bar header when the selection reaches it.</summary>
        [NotifyParentProperty(true)]
        public Color FilterBarHeaderColor { get { return filterBarHeaderColor; } set { filterBarHeaderColor = value; } }

        /// <summary>Gets or sets the colour of the filter bar cells of the selection.</summary>
        [NotifyParentProperty(true)]
        public Color FilterBarColor { get { return filterBarColor; } set { filterBarColor = value; } }

        /// <summary>Gets or sets the alpha (0 to 255) an opaque colour is laid over the cells with.</summary>
        [DefaultValue(64), NotifyParentProperty(true)]
        public int Opacity
        {
            get { return opacity; }
            set { opacity = Math.Max(0, Math.Min(255, value)); }
        }

        /// <summary>Paints the selection over the cells.</summary>
        public virtual void PaintSelection(Graphics g, int x, int y, int width, int height)
        {
            Paint(g, selectionColor, x, y, width, height);
        }

        /// <summary>Paints the selection over the corner header.</summary>
        public virtual void PaintCornerHeaderSelection(Graphics g, int x, int y, int width, int height)
        {
            Paint(g, cornerHeaderColor, x, y, width, height);
        }

        /// <summary>Paints the selection over the footer corner.</summary>
        public virtual void PaintCornerFooterSelection(Graphics g, int x, int y, int width, int height)
        {
            Paint(g, cornerFooterColor, x, y, width, height);
        }

        /// <summary>Paints the selection over column headers.</summary>
        public virtual void PaintColumnHeaderSelection(Graphics g, int x, int y, int width, int height)
        {
            Paint(g, columnHeaderColor, x, y, width, height);
        }

        /// <summary>Paints the selection over column footers.</summary>
        public virtual void PaintColumnFooterSelection(Graphics g, int x, int y, int width, int height)
        {
            Paint(g, columnFooterColor, x, y, width, height);
        }

        /// <summary>Paints the selection over row headers.</summary>
        public virtual void PaintRowHeaderSelection(Graphics g, int x, int y, int width, int height)
        {
            Paint(g, rowHeaderColor, x, y, width, height);
        }

        /// <summary>Paints the selection over the filter bar header.</summary>
        public virtual void PaintFilterBarHeaderSelection(Graphics g, int x, int y, int width, int height)
        {
            Paint(g, filterBarHeaderColor, x, y, width, height);
        }

        /// <summary>Paints the selection over filter bar cells.</summary>
        public virtual void PaintFilterBarSelection(Graphics g, int x, int y, int width, int height)
        {
            Paint(g, filterBarColor, x, y, width, height);
        }

        private void Paint(Graphics g, Color color, int x, int y, int width, int height)
        {
            if (g == null || color.IsEmpty || width <= 0 || height <= 0)
                return;
            Color fill = color.A == 255 ? Color.FromArgb(opacity, color) : color;
            using (SolidBrush brush = new SolidBrush(fill))
                g.FillRectangle(brush, x, y, width, height);
        }

        /// <summary>Returns the name of the renderer.</summary>
        public override string ToString()
        {
            return "FlatSelectionRenderer";
        }

        /// <summary>Creates a copy of the renderer with the same colours.</summary>
        public virtual object Clone()
        {
            return MemberwiseClone();
        }

        /// <summary>Writes the colours and the opacity.</summary>
        public virtual bool Serialize(XmlTextWriter w)
        {
            Serializer.SerializeColor(selectionColor, "SelectionColor", w);
            Serializer.SerializeColor(cornerHeaderColor, "CornerHeaderColor", w);
            Serializer.SerializeColor(cornerFooterColor, "CornerFooterColor", w);
            Serializer.SerializeColor(columnHeaderColor, "ColumnHeaderColor", w);
            Serializer.SerializeColor(columnFooterColor, "ColumnFooterColor", w);
            Serializer.SerializeColor(rowHeaderColor, "RowHeaderColor", w);
            Serializer.SerializeColor(filterBarHeaderColor, "FilterBarHeaderColor", w);
            Serializer.SerializeColor(filterBarColor, "FilterBarColor", w);
            w.WriteElementString("Opacity", opacity.ToString(System.Globalization.CultureInfo.InvariantCulture));
            return true;
        }

        /// <summary>Reads what <see cref="Serialize"/> wrote; unknown elements are skipped.</summary>
        public virtual bool Deserialize(XmlNodeReader r)
        {
            if (r.IsEmptyElement)
                return true;
            int depth = r.Depth;
            string element = null;
            while (r.Read())
            {
                if (r.NodeType == XmlNodeType.Element)
                    element = r.Name;
                else if (r.NodeType == XmlNodeType.Text && element != null)
                {
                    string v = r.Value;
                    switch (element)
                    {
                        case "SelectionColor": selectionColor = Serializer.DeserializeColorValue(v); break;
                        case "CornerHeaderColor": cornerHeaderColor = Serializer.DeserializeColorValue(v); break;
                        case "CornerFooterColor": cornerFooterColor = Serializer.DeserializeColorValue(v); break;
                        case "ColumnHeaderColor": columnHeaderColor = Serializer.DeserializeColorValue(v); break;
                        case "ColumnFooterColor": columnFooterColor = Serializer.DeserializeColorValue(v); break;
                        case "RowHeaderColor": rowHeaderColor = Serializer.DeserializeColorValue(v); break;
                        case "FilterBarHeaderColor": filterBarHeaderColor = Serializer.DeserializeColorValue(v); break;
                        case "FilterBarColor": filterBarColor = Serializer.DeserializeColorValue(v); break;
                        case "Opacity": Opacity = int.Parse(v, System.Globalization.CultureInfo.InvariantCulture); break;
                    }
                }
                else if (r.NodeType == XmlNodeType.EndElement)
                {
                    if (r.Depth <= depth)
                        break;
                    element = null;
                }
            }
            return true;
        }
    }
}
