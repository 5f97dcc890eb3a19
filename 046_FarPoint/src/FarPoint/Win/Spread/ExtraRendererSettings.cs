/*
 * Per-cell painting context handed to conditional formatting renderers: the sheet, the cell
 * position, the painting location, a pre-paint text decorator, an extra formatter and a worksheet
 * rule execution result. The setters are internal, so outside code can only read the values the
 * grid fills in. The constructors chain from fewest to most arguments and default to the viewport
 * location and cell 0, 0.
 */
namespace FarPoint.Win.Spread
{
    public class ExtraRendererSettings
    {
        private FarPoint.Win.Spread.CellType.PaintingLocation location;
        private SpreadCellPainter extraState;
        private int row;
        private int column;
        private SheetView sheetView;
        private IPrePaintTextConditionalFormattingRule prePaintTextDecorator;
        private FarPoint.Win.Spread.CellType.IFormatter extraFormatter;
        internal GrapeCity.Spreadsheet.CfExecutedResult executedResult;

        /// <summary>
        /// The public overload leaves SheetView null, so Row, Column and Location keep their
        /// defaults until internal code sets them.
        /// </summary>
        public ExtraRendererSettings(IPrePaintTextConditionalFormattingRule prePaintTextDecorator)
            : this(null, prePaintTextDecorator)
        {
        }

        internal ExtraRendererSettings(SheetView sheetView, IPrePaintTextConditionalFormattingRule prePaintTextDecorator)
            : this(sheetView, FarPoint.Win.Spread.CellType.PaintingLocation.Viewport, 0, 0, prePaintTextDecorator)
        {
        }

        /// <summary>
        /// Every property except the decorator is assigned through its setter; ExtraState,
        /// ExtraFormatter and ExecutedResult stay null until set separately.
        /// </summary>
        internal ExtraRendererSettings(SheetView sheetView, FarPoint.Win.Spread.CellType.PaintingLocation location, int row, int column, IPrePaintTextConditionalFormattingRule prePaintTextDecorator)
        {
            this.SheetView = sheetView;
            this.Location = location;
            this.Row = row;
            this.Column = column;
            this.prePaintTextDecorator = prePaintTextDecorator;
        }

        public FarPoint.Win.Spread.CellType.PaintingLocation Location { get { return location; } internal set { location = value; } }
        internal SpreadCellPainter ExtraState { get { return extraState; } set { extraState = value; } }
        public int Row { get { return row; } internal set { row = value; } }
        public int Column { get { return column; } internal set { column = value; } }
        public SheetView SheetView { get { return sheetView; } internal set { sheetView = value; } }
        public IPrePaintTextConditionalFormattingRule PrePaintTextDecorator { get { return prePaintTextDecorator; } internal set { prePaintTextDecorator = value; } }
        public FarPoint.Win.Spread.CellType.IFormatter ExtraFormatter { get { return extraFormatter; } internal set { extraFormatter = value; } }

        internal GrapeCity.Spreadsheet.CfExecutedResult ExecutedResult { get { return executedResult; } set { executedResult = value; } }
    }
}
