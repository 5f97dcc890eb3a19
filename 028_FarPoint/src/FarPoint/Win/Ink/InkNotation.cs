/*
 * A transparent ink overlay control, tied to a row pane and a column pane, lets the user draw or
 * erase strokes over a region of its parent and, on save, turns the strokes into a bitmap plus a
 * pixel rectangle. The context menu built in Init switches between ink and stroke-erase mode and
 * raises the save or clear callbacks. Callers position it with SetInkRectangle, assign
 * InkNotationSave and InkNotationClear, and read InkImage and InkRectangle once the save callback
 * fires.
 */
namespace FarPoint.Win.Ink
{
    using Microsoft.Ink;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Resources;
    using System.Windows.Forms;

    /// <summary>
    /// InkNotation class provides capabilities for Ink operation over the spreadsheet.
    /// </summary>
    [ToolboxItem(false)]
    public class InkNotation : InkPicture
    {
        // For defining events
        private Image inkImage;
        /// <summary>
        /// These are public delegate fields, not events, and both are invoked without a null check,
        /// so both must be assigned before the menu is used or a NullReferenceException follows.
        /// </summary>
        public EventHandler InkNotationSave;
        public EventHandler InkNotationClear;

        /// <summary>
        /// -1 means no pane was given; the parameterless constructor keeps these values.
        /// </summary>
        private int columnPane = -1;
        private int rowPane = -1;
        /// <summary>
        /// Holds the pixel bounds of the saved ink; only OnNotationSave writes it.
        /// </summary>
        private Rectangle inkRect = Rectangle.Empty;

        public InkNotation()
        {
            this.Init();
        }

        /// <summary>
        /// Chains to this() so the menu and modes are set up before the pane indexes are stored.
        /// </summary>
        public InkNotation(int rowPane, int columnPane)
            : this()
        {
            this.rowPane = rowPane;
            this.columnPane = columnPane;
        }

        private void Init()
        {
            // Menu captions come from the Description resources in this control's assembly; a
            // missing key gives a null caption.
            ResourceManager builder = new ResourceManager("FarPoint.Win.Ink.Description", this.GetType().Assembly);
            MenuItem[] items = new MenuItem[] { new MenuItem(builder.GetString("InkMenu.InkMode"), new EventHandler(this.OnInkMode)), new MenuItem(builder.GetString("InkMenu.EraseMode"), new EventHandler(this.OnEraseMode)), new MenuItem("-"), new MenuItem(builder.GetString("InkMenu.SaveNotation"), new EventHandler(this.OnNotationSave)), new MenuItem(builder.GetString("InkMenu.ClearNotation"), new EventHandler(this.OnNotationClear)) };
            // Index 0 is ink mode and index 1 is erase mode, with "-" as a separator; OnInkMode
            // and OnEraseMode toggle the checks by these indexes, so the order must stay.
            items[0].Checked = true;
            base.ContextMenu = new ContextMenu(items);
            base.Enabled = false;
            base.EditingMode = InkOverlayEditingMode.Ink;
            // StrokeErase makes Delete mode remove a touched stroke whole rather than only part of
            // it.
            base.EraserMode = InkOverlayEraserMode.StrokeErase;
            base.BackColor = Color.Transparent;
            base.Enabled = true;
        }

        public int RowPaneIndex
        {
            get
            {
                return this.rowPane;
            }
            set
            {
                this.rowPane = value;
            }
        }

        public int ColumnPaneIndex
        {
            get
            {
                return this.columnPane;
            }
            set
            {
                this.columnPane = value;
            }
        }

        public Rectangle InkRectangle
        {
            get
            {
                return this.inkRect;
            }
        }

        public Image InkImage
        {
            get
            {
                return this.inkImage;
            }
        }

        /// <summary>
        /// Moves and sizes the control to the rectangle in parent coordinates, then limits ink
        /// input to the same size at the control's own origin. For example, (100, 50, 200, 80)
        /// places the control at left 100, top 50, size 200×80, with an input rectangle of (0, 0,
        /// 200, 80). Nothing happens when the argument equals the stored rectangle.
        /// </summary>
        public void SetInkRectangle(Rectangle inkRect)
        {
            if (!this.inkRect.Equals(inkRect))
            {
                base.Top = inkRect.Y;
                base.Left = inkRect.X;
                base.Width = inkRect.Width;
                base.Height = inkRect.Height;
                // The rectangle is a struct passed by value, so moving its Location here leaves
                // the field untouched.
                inkRect.Location = new Point(0, 0);
                base.SetWindowInputRectangle(inkRect);
            }
        }

        #region Event Handling
        protected void OnInkMode(object o, EventArgs e)
        {
            base.ContextMenu.MenuItems[0].Checked = true;
            base.ContextMenu.MenuItems[1].Checked = false;
            base.EditingMode = InkOverlayEditingMode.Ink;
        }

        protected void OnEraseMode(object o, EventArgs e)
        {
            base.ContextMenu.MenuItems[0].Checked = false;
            base.ContextMenu.MenuItems[1].Checked = true;
            base.EditingMode = InkOverlayEditingMode.Delete;
        }

        protected void OnNotationSave(object o, EventArgs e)
        {
            // With no strokes, saving acts as clear: the clear callback runs and no image or
            // rectangle is produced.
            if (base.Ink.Strokes.Count == 0)
            {
                this.InkNotationClear(o, e);
                return;
            }
            byte[] inkData = base.Ink.Save(PersistenceFormat.Gif);
            MemoryStream stream = new MemoryStream(inkData);
            // A screen Graphics is used only to convert ink space to pixels and is disposed at the
            // end.
            Graphics gr = Graphics.FromHwnd(IntPtr.Zero);
            Rectangle rect = base.Ink.GetBoundingBox();
            Point p = rect.Location;
            // Width and height go through the same conversion as a point; with no view transform
            // on a 96-DPI screen, 2540 ink units become 96 pixels.
            Point q = new Point(rect.Width, rect.Height);
            this.inkImage = new Bitmap(stream);
            base.Renderer.InkSpaceToPixel(gr, ref p);
            base.Renderer.InkSpaceToPixel(gr, ref q);
            this.inkRect.Location = p;
            this.inkRect.Width = q.X;
            this.inkRect.Height = q.Y;
            // The save callback runs only after InkImage and InkRectangle are set, so handlers can
            // read both.
            this.InkNotationSave(o, new EventArgs());
            gr.Dispose();
        }

        protected void OnNotationClear(object o, EventArgs e)
        {
            // Only forwards to the callback; the strokes are not deleted here.
            this.InkNotationClear(o, e);
        }
        #endregion
    }
}
