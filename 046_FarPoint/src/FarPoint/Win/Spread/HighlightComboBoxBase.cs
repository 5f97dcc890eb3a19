/*
 * Paints the background of owner-drawn combo box items in three ways, for subclasses that draw
 * their own content on top. When the list opens, the DropDown handler records the index selected
 * at that moment. DrawItemBackground gives that list row a highlight fill with a border, and this
 * check comes before any other state. Other selected rows get an inset fill with a border, a
 * selected edit area gets a full-width selection fill, and every other item gets the window
 * background.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
    internal class HighlightComboBoxBase : ComboBox
    {
        #region Constants
        protected const int HighlightPadding = 2;
        #endregion

        #region Fields
        /// <summary>
        /// Holds the index that was selected when the list was last opened. It is -1 until the
        /// first drop-down.
        /// </summary>
        private int droppedDownIndex = -1;
        private Color borderColor = Color.FromArgb(255, 67, 148, 103);
        private Color itemFillColor = Color.FromArgb(255, 211, 240, 224);
        private Color highlightColor = Color.FromArgb(255, 134, 191, 160);
        private Color selectionColor = Color.FromArgb(255, 0, 120, 215);
        #endregion

        #region Constructors
        internal HighlightComboBoxBase()
        {
            // Records the selection before the list is shown, so that DrawItemBackground can find
            // that row while the list is open.
            DropDown += (s, e) => droppedDownIndex = SelectedIndex;
        }
        #endregion

        #region Internal Properties
        internal Color BorderColor 
        {
            get { return borderColor; }
            set { borderColor = value; }
        }

        internal Color ItemFillColor
        {
            get { return itemFillColor; }
            set { itemFillColor = value; }
        }

        internal Color HighlightColor
        {
            get { return highlightColor; }
            set { highlightColor = value; }
        }

        internal Color SelectionColor
        {
            get { return selectionColor; }
            set { selectionColor = value; }
        }
        #endregion

        #region Internal Methods
        internal void DrawItemBackground(DrawItemEventArgs e)
        {
            Rectangle rectItem = e.Bounds;

            // Applies only to list rows, not to the edit area. Because this check runs first, the
            // row that was selected when the list opened keeps its highlight even while another
            // row carries the Selected state.
            if ((e.State & DrawItemState.ComboBoxEdit) != DrawItemState.ComboBoxEdit && e.Index == droppedDownIndex)
            {
                Brush brush = new SolidBrush(HighlightColor);
                // The inset scales with DPI: it is 2 px at 96 DPI and 3 px at 144 DPI (2*144/96).
                // The rectangle therefore shrinks by twice that amount in width and in height.
                int tm = (int)(HighlightPadding * e.Graphics.DpiY / 96);
                Rectangle newRect = new Rectangle(rectItem.X + tm, rectItem.Y + tm, rectItem.Width - 2 * tm, rectItem.Height - 2 * tm);
                brush = new SolidBrush(HighlightColor);
                e.Graphics.FillRectangle(brush, newRect);

                using (Pen pen = new Pen(BorderColor, 1f))
                {
                    e.Graphics.DrawRectangle(pen, newRect);
                }

                brush.Dispose();

                return;
            }

            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
            {
                Brush brush;

                // The closed edit area is filled edge to edge. Selected rows in the open list get
                // an inset, bordered box instead.
                if ((e.State & DrawItemState.ComboBoxEdit) == DrawItemState.ComboBoxEdit)
                {
                    brush = new SolidBrush(SelectionColor);
                    e.Graphics.FillRectangle(brush, rectItem);
                }
                else
                {
                    int tm = (int)(HighlightPadding * e.Graphics.DpiY / 96);
                    Rectangle newRect = new Rectangle(rectItem.X + tm, rectItem.Y + tm, rectItem.Width - 2 * tm, rectItem.Height - 2 * tm);
                    brush = new SolidBrush(ItemFillColor);
                    e.Graphics.FillRectangle(brush, newRect);

                    using (Pen pen = new Pen(BorderColor, 1f))
                    {
                        e.Graphics.DrawRectangle(pen, newRect);
                    }
                }

                brush.Dispose();

                return;
            }

            // Unselected items are cleared to the window color, so earlier painting of the row
            // does not show through.
            e.Graphics.FillRectangle(SystemBrushes.Window, rectItem);
            e.Graphics.DrawRectangle(SystemPens.Window, rectItem);
        }
        #endregion
    }
}
