/*
 * Carries the outcome of a drawing-rectangle selection to Completed handlers, using public getters
 * and internal setters that SelectDrawingObjectRectangleAction.RaiseCompleted fills. When
 * Cancelled is true, only that flag is set, so the sheets, corners, shape and target chart keep
 * their defaults.
 */
namespace FarPoint.Win.Spread.Actions
{
    using FarPoint.Win.Spread;
    using GrapeCity.Spreadsheet.Charts;
    using GrapeCity.Spreadsheet.Drawing;
    using System;

    public sealed class SelectDrawingObjectRectangleEventArgs : EventArgs
    {
        private bool cancelled;
        private SheetView originSheetView;
        private SheetView sheetView;
        private AnchorPoint topLeft;
        private AnchorPoint bottomRight;
        private GrapeCity.Spreadsheet.Drawing.IShape shape;
        private IChartObject targetChart;

        public bool Cancelled
        {
            get
            {
                return this.cancelled;
            }
            internal set
            {
                this.cancelled = value;
            }
        }

        /// <summary>
        /// Taken from the action's originSheet, separately from SheetView, which is the sheet
        /// passed at completion.
        /// </summary>
        public SheetView OriginSheetView
        {
            get
            {
                return this.originSheetView;
            }
            internal set
            {
                this.originSheetView = value;
            }
        }

        public SheetView SheetView
        {
            get
            {
                return this.sheetView;
            }
            internal set
            {
                this.sheetView = value;
            }
        }

        /// <summary>
        /// The shape's start anchor after any negative row or column offset has been clamped to 0.
        /// </summary>
        public AnchorPoint TopLeft
        {
            get
            {
                return this.topLeft;
            }
            internal set
            {
                this.topLeft = value;
            }
        }

        /// <summary>
        /// The shape's end anchor, passed through without clamping.
        /// </summary>
        public AnchorPoint BottomRight
        {
            get
            {
                return this.bottomRight;
            }
            internal set
            {
                this.bottomRight = value;
            }
        }

        public GrapeCity.Spreadsheet.Drawing.IShape Shape
        {
            get
            {
                return this.shape;
            }
            internal set
            {
                this.shape = value;
            }
        }

        /// <summary>
        /// Stays null unless the action had addToChart set.
        /// </summary>
        public IChartObject TargetChart
        {
            get
            {
                return this.targetChart;
            }
            internal set
            {
                this.targetChart = value;
            }
        }
    }
}
