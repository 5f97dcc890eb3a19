/*
 * Draws a row of tabs across the top of the control and shows the selected tab's page below it.
 * Pages are added and removed through Items, which calls back OnItemAdded and OnItemRemoved. Each
 * page becomes a hidden child control docked to fill. Selecting a page shows only that page and
 * repaints. Tab positions are not stored: OnPaint and OnMouseClick each lay the tabs out from
 * their measured titles. Both must measure the same way, or clicks miss the drawn tabs.
 */
namespace BRASATEC.Desktop.WinForms.Core
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// A row of tabs over the page of the selected tab. Clicking a tab selects its page.
    /// </summary>
    public class TabStrip : Control, ISupportInitialize
    {
        /// <summary>
        /// When a glyph listing the tabs that do not fit is shown.
        /// </summary>
        public enum ShowOverflowGlyphOptions
        {
            Automatic,
            Never
        }

        /// <summary>
        /// Height of the tab row in pixels. The same value is the top padding, so pages docked to
        /// fill start below the tabs.
        /// </summary>
        private const int TabHeight = 24;
        private TabStripItem _selectedItem;
        private Color _tabBackColor = SystemColors.Window;

        public event EventHandler SelectedItemChanged;

        public TabStrip()
        {
            Items = new TabStripItemCollection(this);
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
            Padding = new Padding(0, TabHeight, 0, 0);
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public TabStripItemCollection Items { get; }

        public ShowOverflowGlyphOptions ShowOverflowGlyph { get; set; } = ShowOverflowGlyphOptions.Automatic;

        public Color TabBackColor
        {
            get { return _tabBackColor; }
            set { _tabBackColor = value; Invalidate(); }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TabStripItem SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                // Selecting the page that is already selected does nothing and raises no event.
                // Setting null hides every page.
                if (_selectedItem == value)
                {
                    return;
                }
                _selectedItem = value;
                foreach (TabStripItem item in Items)
                {
                    // Only the selected page stays visible, and BringToFront puts it above the
                    // other pages.
                    item.Visible = item == value;
                }
                value?.BringToFront();
                Invalidate();
                SelectedItemChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        internal void OnItemAdded(TabStripItem item)
        {
            item.Dock = DockStyle.Fill;
            item.Visible = false;
            Controls.Add(item);
            // The first page added becomes selected; pages added later stay hidden until they are
            // selected.
            if (_selectedItem == null)
            {
                SelectedItem = item;
            }
            Invalidate();
        }

        internal void OnItemRemoved(TabStripItem item)
        {
            Controls.Remove(item);
            if (_selectedItem == item)
            {
                // Removing the selected page selects the first remaining page, or nothing when no
                // pages are left.
                SelectedItem = Items.Count > 0 ? Items[0] : null;
            }
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.Clear(BackColor);
            int left = 0;
            foreach (TabStripItem item in Items)
            {
                Rectangle bounds = TabBounds(item, left, e.Graphics);
                // Each tab starts where the previous one ended, in collection order.
                left = bounds.Right;
                // The selected tab is filled with TabBackColor and the others with the system
                // control colour.
                using (var brush = new SolidBrush(item == _selectedItem ? _tabBackColor : SystemColors.Control))
                {
                    e.Graphics.FillRectangle(brush, bounds);
                }
                // Width and height are reduced by one so the outline is drawn inside the tab's
                // bounds.
                e.Graphics.DrawRectangle(SystemPens.ControlDark, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
                TextRenderer.DrawText(e.Graphics, item.Title, Font, bounds, ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            // The tabs are measured again with a Graphics for this control, the same way OnPaint
            // lays them out.
            using (Graphics g = CreateGraphics())
            {
                int left = 0;
                foreach (TabStripItem item in Items)
                {
                    Rectangle bounds = TabBounds(item, left, g);
                    left = bounds.Right;
                    // The first tab under the pointer is selected. A click to the right of the
                    // last tab, or below the tab row, changes nothing.
                    if (bounds.Contains(e.Location))
                    {
                        SelectedItem = item;
                        return;
                    }
                }
            }
        }

        private Rectangle TabBounds(TabStripItem item, int left, Graphics g)
        {
            // Tab width is the measured title width plus 20 pixels. For example, a title that
            // measures 60 pixels gives an 80 pixel tab at the given left edge, 24 pixels high.
            int width = TextRenderer.MeasureText(g, item.Title, Font).Width + 20;
            return new Rectangle(left, 0, width, TabHeight);
        }
    }
}
