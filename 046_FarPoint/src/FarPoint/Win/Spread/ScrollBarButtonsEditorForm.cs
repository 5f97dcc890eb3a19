/*
 * A modal dialog edits an ordered list of scroll bar buttons. The constructor copies a
 * FpScrollBarButtonCollection into an owner-drawn list box. The Add drop-down appends new button
 * objects of seven kinds, Up and Down swap neighbours, and Remove deletes the selection. The list
 * box items are the working copy: nothing reaches the caller until OK copies them, in list order,
 * into EditedButtons, which EditValue returns. Selection changes set whether Up, Down and Remove
 * are enabled, mouse movement repaints the row under the pointer, and Cancel leaves EditedButtons
 * as it was.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
    internal class ScrollBarButtonsEditorForm : Form, FarPoint.Win.Spread.Dialogs.IEditorForm
    {
        private IContainer container;
        private ListBox listBoxButtons;
        private Button buttonUp;
        private Button buttonDown;
        private Button buttonOK;
        private Button buttonCancel;
        private Button buttonAdd;
        private Button buttonRemove;
        /// <summary>
        /// Filled only by the OK handler and stays null after Cancel unless a caller assigned it;
        /// in that case OK clears and refills that same collection.
        /// </summary>
        public FpScrollBarButtonCollection EditedButtons;


        /// <summary>
        /// The finalizer below calls this with disposing false, which skips the container and only
        /// runs the base cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.container != null)
                {
                    this.container.Dispose();
                }
                GC.SuppressFinalize(this);
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.listBoxButtons = new System.Windows.Forms.ListBox();
            this.buttonUp = new System.Windows.Forms.Button();
            this.buttonDown = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            buttonCancel = new System.Windows.Forms.Button();
            this.buttonAdd = new System.Windows.Forms.Button();
            this.buttonRemove = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // listBoxButtons
            this.listBoxButtons.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.listBoxButtons.FormattingEnabled = true;
            this.listBoxButtons.ItemHeight = 17;
            this.listBoxButtons.Location = new System.Drawing.Point(7, 12);
            this.listBoxButtons.Name = "listBoxButtons";
            this.listBoxButtons.Size = new System.Drawing.Size(204, 208);
            this.listBoxButtons.TabIndex = 0;
            this.listBoxButtons.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.listBoxButtons_DrawItem);
            this.listBoxButtons.SelectedIndexChanged += new System.EventHandler(SelectedIndexChangedHandler);
            this.listBoxButtons.MouseMove += new System.Windows.Forms.MouseEventHandler(listBoxButtons_MouseMove);
            // buttonUp
            this.buttonUp.Location = new System.Drawing.Point(217, 12);
            this.buttonUp.Name = "buttonUp";
            this.buttonUp.Size = new System.Drawing.Size(75, 23);
            this.buttonUp.TabIndex = 1;
            this.buttonUp.Text = "&Up";
            this.buttonUp.UseVisualStyleBackColor = true;
            this.buttonUp.Click += new System.EventHandler(this.buttonUpClick);
            // buttonDown
            this.buttonDown.Location = new System.Drawing.Point(217, 41);
            this.buttonDown.Name = "buttonDown";
            this.buttonDown.Size = new System.Drawing.Size(75, 23);
            this.buttonDown.TabIndex = 2;
            this.buttonDown.Text = "&Down";
            this.buttonDown.UseVisualStyleBackColor = true;
            this.buttonDown.Click += new System.EventHandler(this.buttonDownClick);
            // buttonOK
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(217, 196);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 10;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(buttonOK_Click);
            // buttonCancel
            buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            buttonCancel.Location = new System.Drawing.Point(217, 225);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new System.Drawing.Size(75, 23);
            buttonCancel.TabIndex = 11;
            buttonCancel.Text = "Cancel";
            buttonCancel.UseVisualStyleBackColor = true;
            buttonCancel.Click += new System.EventHandler(buttonCancel_Click);
            // buttonAdd
            this.buttonAdd.Location = new System.Drawing.Point(7, 225);
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.Size = new System.Drawing.Size(56, 23);
            this.buttonAdd.TabIndex = 3;
            this.buttonAdd.Text = "&Add";
            this.buttonAdd.UseVisualStyleBackColor = true;
            this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
            // buttonRemove
            this.buttonRemove.Location = new System.Drawing.Point(69, 225);
            this.buttonRemove.Name = "buttonRemove";
            this.buttonRemove.Size = new System.Drawing.Size(59, 23);
            this.buttonRemove.TabIndex = 4;
            this.buttonRemove.Text = "&Remove";
            this.buttonRemove.UseVisualStyleBackColor = true;
            this.buttonRemove.Click += new System.EventHandler(this.buttonRemove_Click);
            // ScrollBarButtonsEditorForm
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = buttonCancel;
            this.ClientSize = new System.Drawing.Size(308, 254);
            this.Controls.Add(this.buttonRemove);
            this.Controls.Add(this.buttonAdd);
            this.Controls.Add(buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonDown);
            this.Controls.Add(this.buttonUp);
            this.Controls.Add(this.listBoxButtons);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ScrollBarButtonsEditorForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "ScrollBar Buttons Editor";
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Drop-down opened by Add; its seven items are built in SetContentsAndProperties rather
        /// than in InitializeComponent.
        /// </summary>
        private ToolStripDropDown contextMenuStrip = new ToolStripDropDown();
        private ToolStripMenuItem lineLeftItem = new ToolStripMenuItem();
        private ToolStripMenuItem lineRightItem = new ToolStripMenuItem();
        private ToolStripMenuItem pageLeftItem = new ToolStripMenuItem();
        private ToolStripMenuItem pageRightItem = new ToolStripMenuItem();
        private ToolStripMenuItem homeItem = new ToolStripMenuItem();
        private ToolStripMenuItem endItem = new ToolStripMenuItem();
        private ToolStripMenuItem thumbTrackItem = new ToolStripMenuItem();
        /// <summary>
        /// Row last found under the mouse by listBoxButtons_MouseMove, or -1 before any move; it
        /// lets the old row be invalidated when the pointer leaves it.
        /// </summary>
        private int _rtIndex = -1;

        /// <summary>
        /// Requires a non-null collection, since Count is read without a check.
        /// </summary>
        public ScrollBarButtonsEditorForm(FpScrollBarButtonCollection buttons)
        {
            InitializeComponent();
            // Rescales the designer row height of 17 by AutoScaleDimensions.Width / 96; for
            // example, a width of 120 gives (int)21.25 = 21.
            listBoxButtons.ItemHeight = (int)(17 * base.AutoScaleDimensions.Width / 96f);

            if (buttons.Count > 0)
            {
                // AddRange takes an array, so the collection is copied element by element into an
                // object[] first.
                object[] buttonsArray = new object[buttons.Count];
                for (int i = 0; i < buttonsArray.Length; i++)
                {
                    buttonsArray[i] = buttons[i];
                }
                this.listBoxButtons.Items.AddRange(buttonsArray);
                // Selecting row 0 raises SelectedIndexChanged, which sets Up, Down and Remove; an
                // empty collection leaves nothing selected.
                this.listBoxButtons.SelectedIndex = 0;
            }
            // Both run after InitializeComponent, so the resource strings replace the literal
            // captions set there.
            SetContentsAndProperties();
            ApplyResource();
        }

        private void ApplyResource()
        {
            this.Text = SpreadResources.ResourceStrings2.GetString("RalraNo.ScrollBarEditor.Title");
            this.buttonAdd.Text = SpreadResources.ResourceStrings2.GetString("RalraNo.ScrollBarEditor.ButtonAdd");
            this.buttonRemove.Text = SpreadResources.ResourceStrings2.GetString("RalraNo.ScrollBarEditor.ButtonRemove");
            this.buttonDown.Text = SpreadResources.ResourceStrings2.GetString("RalraNo.ScrollBarEditor.ButtonDown");
            this.buttonUp.Text = SpreadResources.ResourceStrings2.GetString("RalraNo.ScrollBarEditor.ButtonUp");
            this.buttonCancel.Text = SpreadResources.ResourceStrings2.GetString("RalraNo.ScrollBarEditor.ButtonCancel");
            this.buttonOK.Text = SpreadResources.ResourceStrings2.GetString("RalraNo.ScrollBarEditor.ButtonOk");
        }

        ~ScrollBarButtonsEditorForm()
        {
            Dispose(disposing: false);
        }

        /// <summary>
        /// All seven menu items share MyClickHandler, which tells them apart by reference; the
        /// AddRange order is the order shown in the menu.
        /// </summary>
        private void SetContentsAndProperties()
        {
            this.lineLeftItem.Text = SpreadResources.ResourceStrings2.GetString("RalraNo.ScrollBar.BackwardLine");
            this.lineRightItem.Text = SpreadResources.ResourceStrings2.GetString("RalraNo.ScrollBar.ForwardLine");
            this.pageLeftItem.Text = SpreadResources.ResourceStrings2.GetString("RalraNo.ScrollBar.BackwardPage");
            this.pageRightItem.Text = SpreadResources.ResourceStrings2.GetString("RalraNo.ScrollBar.ForwardPage");
            this.homeItem.Text = SpreadResources.ResourceStrings2.GetString("RalraNo.ScrollBar.BackwardHome");
            this.endItem.Text = SpreadResources.ResourceStrings2.GetString("RalraNo.ScrollBar.ForwardEnd");
            this.thumbTrackItem.Text = SpreadResources.ResourceStrings2.GetString("RalraNo.ScrollBar.ThumbTrack");
            this.lineLeftItem.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.lineLeftItem.Width = 120;
            this.lineLeftItem.Click += new EventHandler(this.MyClickHandler);
            this.lineRightItem.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.lineRightItem.Width = 120;
            this.lineRightItem.Click += new EventHandler(this.MyClickHandler);
            this.pageLeftItem.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.pageLeftItem.Width = 120;
            this.pageLeftItem.Click += new EventHandler(this.MyClickHandler);
            this.pageRightItem.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.pageRightItem.Width = 120;
            this.pageRightItem.Click += new EventHandler(this.MyClickHandler);
            this.homeItem.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.homeItem.Width = 120;
            this.homeItem.Click += new EventHandler(this.MyClickHandler);
            this.endItem.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.endItem.Width = 120;
            this.endItem.Click += new EventHandler(this.MyClickHandler);
            this.thumbTrackItem.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.thumbTrackItem.Width = 120;
            this.thumbTrackItem.Click += new EventHandler(this.MyClickHandler);
            this.contextMenuStrip.RenderMode = ToolStripRenderMode.System;
            this.contextMenuStrip.Items.AddRange(new ToolStripItem[]{lineLeftItem, lineRightItem, pageLeftItem, pageRightItem, homeItem, endItem, thumbTrackItem});
        }

        /// <summary>
        /// Appends a new button object of the kind matching the clicked item, then selects it.
        /// Setting SelectedIndex also fires SelectedIndexChangedHandler; the lines after it
        /// recompute Up and Down directly for the new last row.
        /// </summary>
        private void MyClickHandler(object sender, EventArgs e)
        {
            ToolStripMenuItem item = (ToolStripMenuItem)sender;
            if(item == lineLeftItem)
            {
                FpScrollBarButtonBackwardLine button = new FpScrollBarButtonBackwardLine();
                this.listBoxButtons.Items.Add(button);
            }
            else if(item == lineRightItem)
            {
                FpScrollBarButtonForwardLine button = new FpScrollBarButtonForwardLine();
                this.listBoxButtons.Items.Add(button);
            }
            else if(item == pageLeftItem)
            {
                FpScrollBarButtonBackwardPage button = new FpScrollBarButtonBackwardPage();
                this.listBoxButtons.Items.Add(button);
            }
            else if(item == pageRightItem)
            {
                FpScrollBarButtonForwardPage button = new FpScrollBarButtonForwardPage();
                this.listBoxButtons.Items.Add(button);
            }
            else if(item == homeItem)
            {
                FpScrollBarButtonBackwardHome button = new FpScrollBarButtonBackwardHome();
                this.listBoxButtons.Items.Add(button);
            }
            else if(item == endItem)
            {
                FpScrollBarButtonForwardEnd button = new FpScrollBarButtonForwardEnd();
                this.listBoxButtons.Items.Add(button);
            }
            else if(item == thumbTrackItem)
            {
                FpScrollBarComboThumb button = new FpScrollBarComboThumb();
                this.listBoxButtons.Items.Add(button);
            }

            this.listBoxButtons.SelectedIndex = this.listBoxButtons.Items.Count - 1;
            buttonUp.SuspendLayout();
            buttonDown.SuspendLayout();
            buttonUp.Enabled = true;
            buttonDown.Enabled = true;
            // The new item is always last, so with two or more items Up ends enabled and Down
            // disabled; with one item the count check below disables both.
            if (this.listBoxButtons.SelectedIndex == 0)
            {
                buttonUp.Enabled = false;
            }
            else if (this.listBoxButtons.SelectedIndex == this.listBoxButtons.Items.Count - 1)
            {
                buttonDown.Enabled = false;
            }
            if (this.listBoxButtons.Items.Count <= 1)
            {
                buttonUp.Enabled = false;
                buttonDown.Enabled = false;
            }
            buttonDown.ResumeLayout();
            buttonUp.ResumeLayout();
        }

        /// <summary>
        /// Enables both arrows, then disables Up at row 0 and Down at the last row, so a single
        /// item disables both. With an empty list, SelectedIndex -1 equals Count - 1, so Down is
        /// disabled while Up stays enabled; the Up handler rechecks the index itself. Remove is
        /// enabled only while a row is selected.
        /// </summary>
        private void SelectedIndexChangedHandler(object sender, EventArgs e)
        {
            this.buttonUp.Enabled = true;
            this.buttonDown.Enabled = true;
            if (this.listBoxButtons.SelectedIndex == 0
                && this.buttonUp.Enabled)
            {
                this.buttonUp.Enabled = false;
            }
            if (this.listBoxButtons.SelectedIndex > 0
                && this.listBoxButtons.SelectedIndex < this.listBoxButtons.Items.Count - 1)
            {
                if(!this.buttonDown.Enabled)
                {
                    this.buttonDown.Enabled = true;
                }
                if(!this.buttonUp.Enabled)
                {
                    this.buttonUp.Enabled = true;
                }
            }
            if (this.listBoxButtons.SelectedIndex == this.listBoxButtons.Items.Count - 1
                && this.buttonDown.Enabled)
            {
                this.buttonDown.Enabled = false;
            }
            this.buttonRemove.Enabled = listBoxButtons.SelectedIndex >= 0;

        }

        /// <summary>
        /// Maps the pointer's Y to a row by dividing (Y - 2) by 62 and adding TopIndex; for
        /// example, Y = 130 with TopIndex 3 gives floor(2.06) + 3 = 5. When that row changes, the
        /// old and new rows are invalidated if in range so they repaint, and _rtIndex remembers the
        /// new one.
        /// </summary>
        void listBoxButtons_MouseMove(object sender, MouseEventArgs e)
        {
            int localIndex = (int)Math.Floor(((e.Y - 2) / 62d));
            int newIndex = localIndex + this.listBoxButtons.TopIndex;
            if (newIndex != _rtIndex)
            {
                if (_rtIndex >= 0 && _rtIndex < this.listBoxButtons.Items.Count)
                {
                    this.listBoxButtons.Invalidate(this.listBoxButtons.GetItemRectangle(_rtIndex));
                }
                if (newIndex >= 0 && newIndex < this.listBoxButtons.Items.Count)
                {
                    this.listBoxButtons.Invalidate(this.listBoxButtons.GetItemRectangle(newIndex));
                }
                _rtIndex = newIndex;
            }
        }

        /// <summary>
        /// Draws each row as a small push-button face showing the zero-based row index, followed by
        /// the item's ToString text on a window or highlight background. Sizes scale by DpiX / 96:
        /// at 144 DPI the face is 25 pixels and the text starts 27 pixels in.
        /// </summary>
        private void listBoxButtons_DrawItem(object sender, DrawItemEventArgs e)
        {
            int buttonWidth = 17;
            buttonWidth = (int)(buttonWidth * e.Graphics.DpiX / 96);
            var xPos = (int)(18 * e.Graphics.DpiX / 96);
            
            // Guards the Items[e.Index] lookup below when the list has no items.
            if (this.listBoxButtons.Items.Count <= 0)
            {
                return;
            }
            var g = e.Graphics;
            var rect = e.Bounds;
            // draw number of button
            ControlPaint.DrawButton(g, new Rectangle(rect.X, rect.Y, buttonWidth, buttonWidth), ButtonState.Normal);
            var sf = new StringFormat();
            sf.Alignment = StringAlignment.Center;
            sf.LineAlignment = StringAlignment.Center;
            g.DrawString(e.Index.ToString(), SystemFonts.DefaultFont, Brushes.Black, new RectangleF(rect.X, rect.Y, buttonWidth, buttonWidth), sf);

            Color bc = SystemColors.Window;
            Color fc = SystemColors.ControlText;
            // Selected rows use the system highlight colours; other rows use the window and
            // control-text colours.
            if((e.State & DrawItemState.Selected) == DrawItemState.Selected)
            {
                bc = SystemColors.Highlight;
                fc = SystemColors.HighlightText;
            }

            using (SolidBrush bgBrush = new SolidBrush(bc))
            using(SolidBrush foreBrush = new SolidBrush(fc))
            {
                g.FillRectangle(bgBrush, new Rectangle(rect.X + xPos, rect.Y, rect.Width - buttonWidth, rect.Height));

                // draw the button text
                g.DrawString(this.listBoxButtons.Items[e.Index].ToString(), SystemFonts.DefaultFont, foreBrush, new RectangleF(rect.X + xPos, rect.Y, rect.Width - xPos, rect.Height));

                // A dotted rectangle marks the row that is both focused and selected, covering
                // only the text area to the right of the number face.
                if ((e.State & DrawItemState.Focus) == DrawItemState.Focus
                    && (e.State & DrawItemState.Selected) == DrawItemState.Selected)
                {
                    using (Pen dottedPen = new Pen(Color.Black, 1))
                    {
                        dottedPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                        g.DrawRectangle(dottedPen, new Rectangle(rect.X + xPos, rect.Y, rect.Width - xPos, rect.Height - 1));
                    }
                }
            }
        }

        /// <summary>
        /// FindString matches the first item whose text starts with "ThumbTrack", ignoring case;
        /// when one exists, the thumb track entry is hidden from the menu. The menu opens at the
        /// button's bottom-left corner and grows upward.
        /// </summary>
        private void buttonAdd_Click(object sender, EventArgs e)
        {
            if(this.listBoxButtons.FindString("ThumbTrack") > -1)
            {
                this.thumbTrackItem.Visible = false;
            }
            else
            {
                this.thumbTrackItem.Visible = true;
            }
            this.contextMenuStrip.Show(this.buttonAdd, new Point(0, this.buttonAdd.Height), ToolStripDropDownDirection.AboveRight);            
        }

        /// <summary>
        /// Swaps the selected item with the one above it and moves the selection with it; row 0 or
        /// no selection does nothing. For example, selecting row 2 of A, B, C gives A, C, B with
        /// row 1 selected.
        /// </summary>
        private void buttonUpClick(object sender, EventArgs e)
        {
            if (this.listBoxButtons.Items.Count > 0
                && this.listBoxButtons.SelectedItem != null
                && this.listBoxButtons.SelectedIndex >= 1)
            {
                var curIndex = this.listBoxButtons.SelectedIndex;
                var prevIndex = this.listBoxButtons.Items[curIndex - 1];
                this.listBoxButtons.Items[curIndex - 1] = this.listBoxButtons.SelectedItem;
                this.listBoxButtons.Items[curIndex] = prevIndex;
                this.listBoxButtons.SelectedIndex = curIndex - 1;
            }
        }

        /// <summary>
        /// Mirrors buttonUpClick by swapping with the row below and following it, and the last row
        /// does nothing. With no selection, -1 passes the index test, so the SelectedItem check is
        /// what stops it.
        /// </summary>
        private void buttonDownClick(object sender, EventArgs e)
        {
            if (this.listBoxButtons.Items.Count > 0
                && this.listBoxButtons.SelectedItem != null
                && this.listBoxButtons.SelectedIndex < this.listBoxButtons.Items.Count - 1)
            {
                var curIndex = this.listBoxButtons.SelectedIndex;
                var nextIndex = this.listBoxButtons.Items[curIndex + 1];
                this.listBoxButtons.Items[curIndex + 1] = this.listBoxButtons.SelectedItem;
                this.listBoxButtons.Items[curIndex] = nextIndex;
                this.listBoxButtons.SelectedIndex = curIndex + 1;
            }
        }

        /// <summary>
        /// After removal the selection stays at the same index, which now holds the following item,
        /// or falls back one row when the last row was removed. For example, removing row 2 of
        /// three selects row 1. Removing the only item sets SelectedIndex to -1, and Up and Down
        /// are then disabled explicitly.
        /// </summary>
        private void buttonRemove_Click(object sender, EventArgs e)
        {
            var currentIndex = this.listBoxButtons.SelectedIndex;

            if (currentIndex < 0)
            {
                return;
            }

            if (this.listBoxButtons.Items.Count > 0
                && this.listBoxButtons.SelectedItem != null)
            {
                this.listBoxButtons.Items.Remove(this.listBoxButtons.SelectedItem);
            }

            if (this.listBoxButtons.Items.Count > currentIndex)
            {
                this.listBoxButtons.SelectedIndex = currentIndex;
            }
            else if (currentIndex - 1 < this.listBoxButtons.Items.Count)
            {
                this.listBoxButtons.SelectedIndex = currentIndex - 1;
            }
            if(this.listBoxButtons.Items.Count == 0)
            {
                this.buttonUp.Enabled = false;
                this.buttonDown.Enabled = false;
            }
        }

        /// <summary>
        /// Runs before the dialog closes with DialogResult.OK. It clears and reuses an
        /// EditedButtons the caller already set, or else creates one, then adds each
        /// FpScrollBarButton item so the list order becomes the collection order.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            if (this.EditedButtons != null)
            {
                this.EditedButtons.Clear();
            }
            else
            {
                this.EditedButtons = new FpScrollBarButtonCollection();
            }
            foreach (var item in this.listBoxButtons.Items)
            {
                if (item != null && item is FpScrollBarButton)
                {
                    this.EditedButtons.Add((FpScrollBarButton)item);
                }
            }
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Null if OK was never clicked and no caller assigned EditedButtons.
        /// </summary>
        public object EditValue
        {
            get
            {
                return this.EditedButtons;
            }
        }
    }
}
