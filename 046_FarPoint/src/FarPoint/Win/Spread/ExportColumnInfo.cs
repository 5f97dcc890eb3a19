/*
 * Holds one exported column's style index, width, hidden flag, outline level, zero-width and
 * collapsed flags, all fixed at construction and afterwards only read through the
 * IExportExcelColumnInfo properties. The first constructor asks the exporter's ExportOptions for
 * these, resolving the style before the size values because the style index feeds the size query.
 * The second takes ready values and has no model or export column.
 */
namespace FarPoint.Win.Spread
{
    using FarPoint.Excel;
    using FarPoint.Win;
    using FarPoint.Win.Spread.Model;

    internal class ExportColumnInfo : IExportExcelColumnInfo
    {
        private SheetExporter exporter;
        private int modelColumn;
        private int columnIndex;
        private bool isHeader;
        private StyleInfo columnStyle;
        private int styleIndex;
        private int width;
        private bool isHidden;
        private byte outlineLevel;
        private bool isZeroWidth;
        private bool isCollapsed;
        private bool hasStyleOverride;
        /// <summary>
        /// Internal so exporter code can read it directly; it holds the result of the size query,
        /// or the flag given to the second constructor.
        /// </summary>
        internal bool hasCustomWidth;

        public ExportColumnInfo(SheetExporter exporter, int modelColumn, int columnIndex, bool isHeader)
        {
            this.styleIndex = -1;
            this.width = -1;
            this.exporter = exporter;
            this.modelColumn = modelColumn;
            this.columnIndex = columnIndex;
            this.isHeader = isHeader;
            exporter.ExportOptions.m_cs(exporter, modelColumn, this.columnIndex, isHeader, exporter.ExportedItems, out this.hasStyleOverride, out this.styleIndex, out this.columnStyle);
            // Passes this.styleIndex from the call above, so the two calls must stay in this
            // order.
            this.hasCustomWidth = exporter.ExportOptions.m_bv(exporter, modelColumn, false, isHeader, this.styleIndex, out this.width, out this.isHidden, out this.outlineLevel, out this.isZeroWidth, out this.isCollapsed);
        }

        public ExportColumnInfo(int styleIndex, int width, bool hasCustomWidth)
        {
            this.styleIndex = -1;
            this.width = -1;
            this.styleIndex = styleIndex;
            this.width = width;
            this.hasCustomWidth = hasCustomWidth;
            // Width alone decides hiding here: width 0 gives IsHidden true, width 20 gives false.
            this.isHidden = width == 0;
            // -1 marks a column with no model or export position; exporter stays null in this
            // case.
            this.modelColumn = -1;
            this.columnIndex = -1;
        }

        public int ColumnIndex
        {
            get { return this.columnIndex; }
        }

        public int StyleIndex
        {
            get { return this.styleIndex; }
        }

        public int Width
        {
            get { return this.width; }
        }

        public bool IsHidden
        {
            get { return this.isHidden; }
        }

        public byte OutLineLevel
        {
            get { return this.outlineLevel; }
        }

        public bool IsZeroWidth
        {
            get { return this.isZeroWidth; }
        }

        public bool IsCollapsed
        {
            get { return this.isCollapsed; }
        }

        internal bool HasStyleOverride
        {
            get { return this.hasStyleOverride; }
        }
    }
}
