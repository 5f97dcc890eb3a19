/*
 * Fills a line-style picker with eight dash patterns and draws each entry as a horizontal sample
 * line in that pattern. It reuses the base picker's setup and background painting, and replaces
 * only the item list, through the PopulateItems override, and the sample drawing, through
 * OnDrawItem. The Workbook field is passed to the pen conversion each time a sample is drawn.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;

namespace FarPoint.Win.Spread
{
    internal class DashStyleComboBox : LineStyleComboBox
    {
        #region Infos
        internal IWorkbook Workbook;
        #endregion

        #region Constructors
        public DashStyleComboBox()
        {
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Runs from the base constructor before this class's constructor body, so it must not
        /// depend on state set there. The order of the adds fixes the index at which each pattern
        /// is drawn.
        /// </summary>
        protected override void PopulateItems()
        {
            Items.Clear();

            // Solid
            Items.Add(DashStyle.Solid);
            // Dash
            Items.Add(DashStyle.Dash);
            // Dot
            Items.Add(DashStyle.ShortDash);
            // DashDot
            Items.Add(DashStyle.DashDot);
            // LongDash
            Items.Add(DashStyle.LongDash);
            // LongDashDot
            Items.Add(DashStyle.LongDashDot);
            // LongDashDotDot
            Items.Add(DashStyle.LongDashDotDot);
            // ShortDashDot
            Items.Add(DashStyle.ShortDashDot);

            // Leaves nothing selected, unlike the base list, which starts at its first entry.
            SelectedIndex = -1;
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            // Index -1 means there is no item to paint, so nothing is drawn, not even the
            // background.
            if (e.Index == -1)
            {
                return;
            }

            Rectangle rectItem = e.Bounds;
            int topY = rectItem.Y + rectItem.Height / 2;
            GrapeCity.Drawing.Pen pen = new GrapeCity.Drawing.Pen(new GrapeCity.Drawing.SolidColorBrush(SchemeColor.CreateRgbColor(0)), 3);

            DrawItemBackground(e);

            pen.DashStyle = (DashStyle)Items[e.Index];
            System.Drawing.Pen gdiPen = GraphicsDrawingContext.CreatePen(Workbook, pen, e.Bounds, null, 1, true, System.Drawing.Color.Empty, null, true);
            // Padding scales with DPI: 4 px at 96 DPI, 6 px at 144 DPI.
            int tm = (int)(DefaultPadding * e.Graphics.DpiY / 96);

            e.Graphics.DrawLine(gdiPen, new Point(tm, topY), new Point(rectItem.Right - tm, topY));
            gdiPen.Dispose();
        }
        #endregion
    }
}
