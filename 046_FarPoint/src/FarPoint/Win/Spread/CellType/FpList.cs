/*
 * Owner-drawn list box that paints each item as text, with an optional image taken from an
 * ImageList at the same index as the item. The constructor switches the control to fixed-height
 * owner drawing and routes every DrawItem through the static DrawListBoxItem overloads. Those
 * overloads all funnel into DrawItemContent, which other code can also call to paint list items.
 * Focus gain raises the AfterFocus event after the base handling, and ItemData is a list created
 * on demand.
 */
namespace FarPoint.Win.Spread.CellType
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Threading;
    using System.Windows.Forms;

    [Serializable, ToolboxItem(false)]
    public class FpList : ListBox
    {
        /// <summary>
        /// Created on first read of ItemData or on a null assignment, so the property never hands
        /// out null.
        /// </summary>
        private ArrayList itemData;
        private EventHandler onAfterFocusEvent;
        private ImageList m_Images;

        /// <summary>
        /// Add and remove swap the delegate without a lock: read the current delegate, build the
        /// combined or reduced one, and store it only if the field still holds what was read;
        /// otherwise retry with the value found.
        /// </summary>
        public event EventHandler AfterFocus
        {
            add
            {
                EventHandler handler;
                EventHandler handler2 = this.onAfterFocusEvent;
                do
                {
                    handler = handler2;
                    EventHandler handler3 = ((EventHandler) Delegate.Combine(handler, value));
                    // CompareExchange returns the value that was in the field; if another thread
                    // changed it meanwhile, the loop repeats with that newer delegate so no
                    // subscription is lost.
                    handler2 = Interlocked.CompareExchange<EventHandler>(ref this.onAfterFocusEvent, handler3, handler);
                }
                while (handler2 != handler);
            }
            remove
            {
                EventHandler handler;
                EventHandler handler2 = this.onAfterFocusEvent;
                do
                {
                    handler = handler2;
                    EventHandler handler3 = ((EventHandler) Delegate.Remove(handler, value));
                    handler2 = Interlocked.CompareExchange<EventHandler>(ref this.onAfterFocusEvent, handler3, handler);
                }
                while (handler2 != handler);
            }
        }

        public FpList()
        {
            // DrawItem is only raised in an owner-draw mode, so without this line the handler
            // below would never run.
            this.DrawMode = DrawMode.OwnerDrawFixed;
            this.DrawItem += new DrawItemEventHandler(this.ListBoxEx_DrawItem);
            this.itemData = null;
            this.m_Images = null;
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            // Raised after base.OnGotFocus, so GotFocus subscribers run before AfterFocus
            // subscribers.
            this.OnAfterFocus(EventArgs.Empty);
        }

        protected virtual void OnAfterFocus(EventArgs e)
        {
            if (this.onAfterFocusEvent != null)
            {
                this.onAfterFocusEvent(this, e);
            }
        }

        private void ListBoxEx_DrawItem(object sender, DrawItemEventArgs e)
        {
            // DrawItem can arrive with index -1, for example when an empty list gets focus; there
            // is no item text to draw then.
            if (e.Index >= 0)
            {
                // Passes the control's own BackColor and ForeColor rather than the colors carried
                // by the event args.
                DrawListBoxItem(((ListBox) sender).Items[e.Index].ToString(), this.m_Images, e, this.RightToLeft == RightToLeft.Yes, this.SelectionMode, this.BackColor, this.ForeColor);
            }
        }

        /// <summary>
        /// The getter creates an empty list on first use, and the setter turns null into a new
        /// empty list. Nothing here ties its entries to Items.
        /// </summary>
        public ArrayList ItemData
        {
            get
            {
                if (this.itemData == null)
                {
                    this.itemData = new ArrayList();
                }
                return this.itemData;
            }
            set
            {
                if (value == null)
                {
                    this.itemData = new ArrayList();
                }
                else
                {
                    this.itemData = value;
                }
            }
        }

        /// <summary>
        /// Images are matched to items by index; null means every item is drawn as text only.
        /// </summary>
        public ImageList ImageList
        {
            get
            {
                return this.m_Images;
            }
            set
            {
                this.m_Images = value;
            }
        }

        /// <summary>
        /// Shorthand for single selection, using the colors supplied by the event args.
        /// </summary>
        public static void DrawListBoxItem(string strText, ImageList images, DrawItemEventArgs e, bool rightToLeft)
        {
            DrawListBoxItem(strText, images, e, rightToLeft, SelectionMode.One, e.BackColor, e.ForeColor);
        }

        public static void DrawListBoxItem(string strText, ImageList images, DrawItemEventArgs e, bool rightToLeft, SelectionMode selMode, Color itemBackColor, Color itemForeColor)
        {
            DrawItemContent(strText, images, e, rightToLeft, selMode, itemBackColor, itemForeColor, false);
        }
        /// <summary>
        /// Selection colors win only when the list allows selection, and grayscale conversion runs
        /// after that, so a selected item in grayscale mode gets grayed highlight colors.
        /// </summary>
        internal static void DrawItemContent(string text, ImageList images, DrawItemEventArgs e, bool rightToLeft, SelectionMode selMode, Color itemBackColor, Color itemForeColor, bool isGrayscale)
        {
            if (((e.State & DrawItemState.Selected) == DrawItemState.Selected) && (selMode != SelectionMode.None))
            {
                itemBackColor = SystemColors.Highlight;
                itemForeColor = SystemColors.HighlightText;
            }
            if (isGrayscale)
            {
                itemBackColor = ElementWindowless.ToGrayscale(itemBackColor);
                itemForeColor = ElementWindowless.ToGrayscale(itemForeColor);
            }
            SolidBrush brush = new SolidBrush(itemBackColor);
            SolidBrush brush2 = new SolidBrush(itemForeColor);
            Font font = e.Font;
            e.Graphics.FillRectangle(brush, e.Bounds);
            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Near;
            format.LineAlignment = StringAlignment.Center;
            format.FormatFlags |= StringFormatFlags.NoWrap;
            // The device context must be released before drawing resumes, because a Graphics
            // object cannot draw while its HDC is held.
            IntPtr hdc = e.Graphics.GetHdc();
            bool flag = VisualStyle.GetDeviceCaps(hdc, 2) == 1;
            e.Graphics.ReleaseHdc(hdc);
            if (!rightToLeft)
            {
                // An item draws an image only if one exists at its index; with 3 images, item 5 is
                // drawn as text only.
                if ((images != null) && (e.Index < images.Images.Count))
                {
                    // Text starts 5 px past the image while keeping the full bounds width; with X
                    // = 0 and a 16 px image, the text begins at x = 21.
                    e.Graphics.DrawString(text, font, brush2, new RectangleF((e.Bounds.X + 5 + images.Images[e.Index].Width), e.Bounds.Y, e.Bounds.Width, e.Bounds.Height), format);
                    if (flag)
                    {
                        e.Graphics.DrawImage(images.Images[e.Index], e.Bounds.X, e.Bounds.Y);
                    }
                    else
                    {
                        e.Graphics.DrawImage(images.Images[e.Index], e.Bounds.X, e.Bounds.Y);
                    }
                }
                else
                {
                    e.Graphics.DrawString(text, font, brush2, new RectangleF(e.Bounds.X, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height), format);
                }
            }
            else
            {
                // In right-to-left mode, Near alignment puts the text against the right edge.
                format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
                if ((images != null) && (e.Index < images.Images.Count))
                {
                    // The text box is narrowed by the image width plus 5 px and the image sits
                    // flush right: width 100 with a 16 px image leaves 79 px, and the image is
                    // drawn at Right - 16.
                    e.Graphics.DrawString(text, font, brush2, new RectangleF(e.Bounds.X, e.Bounds.Y, ((e.Bounds.Width - 5) - images.Images[e.Index].Width), e.Bounds.Height), format);
                    if (flag)
                    {
                        e.Graphics.DrawImage(images.Images[e.Index], e.Bounds.Right - images.Images[e.Index].Width, e.Bounds.Y);
                    }
                    else
                    {
                        e.Graphics.DrawImage(images.Images[e.Index], e.Bounds.Right - images.Images[e.Index].Width, e.Bounds.Y);
                    }
                }
                else
                {
                    e.Graphics.DrawString(text, font, brush2, new RectangleF(e.Bounds.X, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height), format);
                }
            }
            // DrawFocusRectangle itself draws only when the item's state includes focus.
            if (selMode != SelectionMode.None)
            {
                e.DrawFocusRectangle();
            }
            // Only the brushes and format created here are disposed; the font belongs to the event
            // args.
            format.Dispose();
            brush.Dispose();
            brush2.Dispose();
        }
    }
}
