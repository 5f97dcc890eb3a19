/*
 * Offers ten line choices in an owner-drawn drop-down list: six solid widths followed by four
 * compound styles. Each choice is stored as a filter entry that pairs a line style with its width
 * as text. Each item is drawn by painting the base background, then one or more black filled
 * rectangles centered on a row height, plus a pixel label in list rows. SelectWidth maps a style
 * and width back to an index, and BorderColor parses the selected entry's width text back into a
 * decimal.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet;
using Font = System.Drawing.Font;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;

namespace FarPoint.Win.Spread
{
    internal class LineStyleComboBox : HighlightComboBoxBase
    {
        #region Constants
        protected const int DefaultPadding = 4;

        const float TextFontSize = 8.25f; // Text size = 11 px (8.25 * (96 / 72) = 11)
        const int SampleOffset = 32;
        #endregion

        #region Fields
        /// <summary>
        /// Gives the width for each item index. Entries 6 to 9 are the widths of the compound
        /// styles, so this array, the style switch and the drawing switch must keep the same order.
        /// </summary>
        private readonly double[] lineWidths = new double[] { 1, 2, 3, 4, 6, 8, 4, 6, 6, 8 };
        /// <summary>
        /// Must stay sorted in ascending order for the binary search in SelectWidth.
        /// </summary>
        private readonly double[] solidLineWidths = new double[] { 1, 2, 3, 4, 6, 8 };
        #endregion

        public LineStyleComboBox()
        {
            DropDownStyle = ComboBoxStyle.DropDownList;
            DropDownWidth = 136;
            DrawMode = DrawMode.OwnerDrawFixed;

            // This is a virtual call, so a subclass's item list replaces this one.
            PopulateItems();
        }

        #region Protected Methods
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified);

            // Both values are scaled by the vertical factor and rounded halves away from zero. At
            // 150%, a width of 136 becomes 204, and a height of 15 becomes 23 (22.5 rounded up).
            ItemHeight = (int)Math.Round(ItemHeight * factor.Height, MidpointRounding.AwayFromZero);
            DropDownWidth = (int)Math.Round(DropDownWidth * factor.Height, MidpointRounding.AwayFromZero);
        }

        protected virtual void PopulateItems()
        {
            Items.Clear();
            // Declared outside the loop, so it stays Solid for indices 0 to 5 and changes only at
            // 6 through 9.
            LineStyle style = LineStyle.Solid;
            for (int i = 0; i < lineWidths.Length; i++)
            {
                switch (i)
                {
                    case 6:
                        style = LineStyle.Multiple;
                        break;
                    case 7:
                        style = LineStyle.AlternatingDots;
                        break;
                    case 8:
                        style = LineStyle.AlternatingHyphen;
                        break;
                    case 9:
                        style = LineStyle.Tiny;
                        break;
                }

                Items.Add(new AutoFilterValues.FilterEntry(style, lineWidths[i].ToString()));
            }

            SelectedIndex = 0;
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            // True when painting the closed edit area rather than a row of the open list.
            bool isDropped = (e.State & DrawItemState.ComboBoxEdit) == DrawItemState.ComboBoxEdit;
            Rectangle rectItem = e.Bounds;

            int tm = (int)(DefaultPadding * e.Graphics.DpiY / 96);
            // The edit area centers the sample vertically and starts it near the left edge. List
            // rows place the sample near the top and leave room for the label. At 96 DPI, tm is 4,
            // so a row's line sits at Y+9 and starts at X+36.
            int topY;
            if (isDropped)
            {
                topY = rectItem.Y + e.Bounds.Height / 2;
            }
            else
            {
                topY = rectItem.Y + tm + 5;
            }

            int leftX = isDropped ? rectItem.X + tm * 2 : rectItem.X + tm + (int)(SampleOffset * e.Graphics.DpiY / 96);
            int rightX = rectItem.Right - tm;

            string text = string.Empty;
            DrawItemBackground(e);
            switch (e.Index)
            {
                case 0:
                    text = "1 px";
                    FillLine(e.Graphics, leftX, rightX, topY, 1);
                    break;

                case 1:
                    text = "2 px";
                    FillLine(e.Graphics, leftX, rightX, topY, 2);
                    break;

                case 2:
                    text = "3 px";
                    FillLine(e.Graphics, leftX, rightX, topY, 3);
                    break;

                case 3:
                    text = "4 px";
                    FillLine(e.Graphics, leftX, rightX, topY, 4);
                    break;

                case 4:
                    text = "6 px";
                    FillLine(e.Graphics, leftX, rightX, topY, 6);
                    break;

                case 5:
                    text = "8 px";
                    FillLine(e.Graphics, leftX, rightX, topY, 8);
                    break;

                // The compound styles draw two or three thin rectangles at offsets from topY. In
                // this case, two 1 px lines are drawn at topY-1 and topY+1.
                case 6:
                    text = "4 px";
                    topY -= 1;
                    FillLine(e.Graphics, leftX, rightX, topY, 1);
                    topY += 2;
                    FillLine(e.Graphics, leftX, rightX, topY, 1);
                    break;

                // topY is raised by 2 between the two calls, so the 2 px line is centered at
                // topY+3 of the original value.
                case 7:
                    text = "6 px";
                    FillLine(e.Graphics, leftX, rightX, topY - 1, 1);
                    topY += 2;
                    FillLine(e.Graphics, leftX, rightX, topY + 1, 2);
                    break;

                case 8:
                    text = "6 px";
                    FillLine(e.Graphics, leftX, rightX, topY + 1, 1);
                    FillLine(e.Graphics, leftX, rightX, topY - 1, 2);
                    break;

                case 9:
                    text = "8 px";
                    FillLine(e.Graphics, leftX, rightX, topY - 3, 1);
                    FillLine(e.Graphics, leftX, rightX, topY + 2, 1);
                    FillLine(e.Graphics, leftX, rightX, topY, 2);
                    break;
            }

            // The label is drawn only in list rows, 2 px from the top-left corner of the row.
            if (isDropped == false)
            {
                Point p = rectItem.Location;
                Point newP = new Point(p.X + 2, p.Y + 2);
                e.Graphics.DrawString(text, new Font(e.Font.Name, TextFontSize), Brushes.Black, newP);
            }
        }

        public new decimal BorderColor
        {
            get
            {
                // Reads the width text stored in the selected entry, such as "6" for the 6 px row,
                // and returns it as a decimal. Empty text gives zero.
                string str = ((AutoFilterValues.FilterEntry)SelectedItem).Display;
                if (!string.IsNullOrEmpty(str))
                {
                    return Convert.ToDecimal(double.Parse(str) * 100 / 100);
                }

                return decimal.Zero;
            }
        }

        public void SelectWidth(double num, LineStyle lStyle)
        {
            switch (lStyle)
            {
                case LineStyle.Solid:
                    // Only an exact solid width matches. A width of 3 gives index 2, while 5
                    // returns a negative value and leaves the selection unchanged. Styles not
                    // listed below also leave the selection unchanged.
                    int num2 = Array.BinarySearch(solidLineWidths, num);
                    if (num2 >= 0)
                    {
                        SelectedIndex = num2;
                    }

                    break;
                case LineStyle.Multiple:
                    SelectedIndex = 6;
                    break;
                case LineStyle.AlternatingDots:
                    SelectedIndex = 7;
                    break;
                case LineStyle.AlternatingHyphen:
                    SelectedIndex = 8;
                    break;
                case LineStyle.Tiny:
                    SelectedIndex = 9;
                    break;
            }
        }
        #endregion

        #region Private Methods
        private void FillLine(Graphics graph, float leftX, float rightX, float topY, float lineWidth = 1)
        {
            // Centers the rectangle on topY. For example, a 2 px line at topY 9 covers 8 to 10,
            // and a 3 px line covers 7.5 to 10.5.
            graph.FillRectangle(Brushes.Black, leftX, topY - lineWidth / 2, rightX - leftX, lineWidth);
        }
        #endregion
    }
}
