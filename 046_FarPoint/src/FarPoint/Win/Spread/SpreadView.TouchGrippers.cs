using System.Drawing;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView
    {
        /// <summary>
        /// Paints the touch resize grippers while the view is in touch mode and they are due: on
        /// the column header at the trailing edge of the column a touch resize acts on, and on the
        /// row header at the bottom edge of such a row, in every pane that shows it.
        /// </summary>
        internal void PaintTouchGrippers(Graphics graphics)
        {
            SheetView sheet = GetSheetView();
            if (graphics == null || sheet == null || !IsTouchStatus || !touchResizeGripperShouldBePainted)
                return;
            GridLayout2 layout = GetViewportLayout(true);
            float scale = spreadControl.BaseZoomFactor;
            int column = GetResizeTargetIndex(false, sheet);
            if (column >= 0)
            {
                using (Image gripper = FarPoint.Win.DPISupporting.DPIUtils.GetBitmap(typeof(SpreadView).Assembly, "FarPoint.Win.Spread.SpreadResources.ResizeGripperHor.png", scale))
                {
                    if (gripper != null)
                    {
                        int headerTop = GetColumnHeaderBandWidth();
                        int y = headerTop + (GetColumnHeaderTotalHeight() - gripper.Height) / 2;
                        for (int pane = -1; pane <= layout.ColumnCount; pane++)
                        {
                            ColumnSegment segment = GetColumnPane(pane, true).GetSegment(column);
                            if (segment == null)
                                continue;
                            int edge = IsRightToLeftLayout() ? segment.Start : segment.Start + segment.Width;
                            graphics.DrawImage(gripper, edge - gripper.Width / 2, y, gripper.Width, gripper.Height);
                        }
                    }
                }
            }
            int row = GetResizeTargetIndex(true, sheet);
            if (row >= 0)
            {
                using (Image gripper = FarPoint.Win.DPISupporting.DPIUtils.GetBitmap(typeof(SpreadView).Assembly, "FarPoint.Win.Spread.SpreadResources.ResizeGripperVer.png", scale))
                {
                    if (gripper != null)
                    {
                        // The corner is as wide as the row header, which starts at the viewport's left.
                        int x = layout.ViewportX + (GetCornerWidth() - gripper.Width) / 2;
                        for (int pane = -1; pane <= layout.RowCount; pane++)
                        {
                            BandRange band = GetRowPane(pane, true).GetSegment(row);
                            if (band == null)
                                continue;
                            int edge = band.Start + band.Count;
                            graphics.DrawImage(gripper, x, edge - gripper.Height / 2, gripper.Width, gripper.Height);
                        }
                    }
                }
            }
        }
    }
}
