/*
 * Builds a modal options dialog from parallel arrays. SetOptions stores the group names, per-group
 * item lists, per-group check box flags and a shared items-per-row count, then CreateDialog stacks
 * one OptionGroup per name in a table placed above the OK/Cancel row that InitializeComponent
 * builds. Each OptionGroup shows an UnderlinedLabel header over a grid of check boxes or radio
 * buttons, and its body's control order matches item order. Derived forms read and change items
 * through protected accessors that address a group by its index into the name array. OK and Cancel
 * run virtual hooks, set DialogResult and close the form.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
    internal class OptionsForm : Form
    {
	    /// <summary>
	    /// Created for the runtime type of the form, so a derived dialog gets a manager keyed to
	    /// its own type rather than OptionsForm.
	    /// </summary>
	    protected FarPoint.MultilingualResourcesManager resourcesManager;

        #region Fields

        /// <summary>
        /// The three arrays are parallel and indexed by group: CreateDialog reads
        /// dialogGroupItems[i] and styleCheckBoxes[i] for each i of _dialogGroupNames, so both must
        /// be at least as long as the names array.
        /// </summary>
        private string[] _dialogGroupNames;
        private string[][] _dialogGroupItems;
        private bool[] _styleCheckboxes;
        /// <summary>
        /// Shared by every group; OptionGroup divides by it, so zero throws DivideByZeroException
        /// while the dialog is built.
        /// </summary>
        private int _paramsPerRow;
        /// <summary>
        /// Holds one OptionGroup per group, group i in row i; the accessors cast each of its
        /// controls to OptionGroup.
        /// </summary>
        private TableLayoutPanel _dialogOptions;
        private System.ComponentModel.IContainer components;
        private Button btnOk;
        private Button btnCancel;
        private TableLayoutPanel tblMainLayout;
        private TableLayoutPanel tblOkCancel;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="OptionsForm"/> class.
        /// </summary>
        public OptionsForm()
        {
		    resourcesManager = new FarPoint.MultilingualResourcesManager(this.GetType());
            InitializeComponent();

            // Runs after InitializeComponent so these resource strings replace the "OK" and
            // "Cancel" captions set there.
            this.btnOk.Text = global::SpreadResources.ResourceStrings2.GetString("RalraNo.OK");
            this.btnCancel.Text = global::SpreadResources.ResourceStrings2.GetString("RalraNo.Cancel");
        }

        /// <summary>
        /// Called from InitializeComponent once every control is configured but before layout
        /// resumes. It runs inside the base constructor, so a derived override runs before the
        /// derived constructor body has set any of its own fields.
        /// </summary>
        protected virtual void OnComponentsCreated() 
        {
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Initializes the specified dialog group names.
        /// </summary>
        /// <param name="dialogGroupNames">The dialog group names.</param>
        /// <param name="paramPerRow">The number of parameters to display per row.</param>
        /// <param name="dialogGroupItems">The dialog group items.</param>
        /// <param name="styleCheckBoxes">The styles of the items in each group.</param>
        public void SetOptions(string[] dialogGroupNames, int paramPerRow, string[][] dialogGroupItems, bool[] styleCheckBoxes)
        {
            // The arrays are stored by reference and read by CreateDialog and the accessors; later
            // changes to the caller's arrays change which name the accessors look for.
            _dialogGroupNames = dialogGroupNames;
            _paramsPerRow = paramPerRow;
            _dialogGroupItems = dialogGroupItems;
            _styleCheckboxes = styleCheckBoxes;

            CreateDialog();
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="OptionsForm"/> class.
        /// </summary>
        /// <param name="dialogGroupNames">The dialog group names.</param>
        /// <param name="paramPerRow">The number of parameters to display per row.</param>
        /// <param name="dialogGroupItems">The dialog group items.</param>
        /// <param name="styleCheckBoxes">The styles of the items in each group.</param>
        public OptionsForm(string[] dialogGroupNames, int paramPerRow, string[][] dialogGroupItems, bool[] styleCheckBoxes)
            : this()
        {
            // The chained this() call runs first, so tblMainLayout and the buttons exist before
            // CreateDialog adds the groups.
            SetOptions(dialogGroupNames, paramPerRow, dialogGroupItems, styleCheckBoxes);
        }
        #endregion

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // SetOptions must have run before the form is shown, because _dialogOptions only
            // exists after CreateDialog. Focusing the first OptionGroup triggers its OnGotFocus,
            // which passes focus on to a checked item or the first item.
            this._dialogOptions.Controls[0]?.Focus();
        }

        #region Creation

        /// <summary>
        /// Creates the dialog.
        /// </summary>
        private void CreateDialog()
        {
            // Layout of the form and the main table is held off while all groups are added, then
            // resumed and performed once at the end.
            SuspendLayout();
            tblMainLayout.SuspendLayout();
            _dialogOptions = new TableLayoutPanel();
            _dialogOptions.Dock = DockStyle.Fill;
            _dialogOptions.AutoSize = true;
            _dialogOptions.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            _dialogOptions.ColumnCount = 1;
            _dialogOptions.ColumnStyles.Add(new ColumnStyle());
            // Cell (0, 0) is the 100 percent row of tblMainLayout, above tblOkCancel in the
            // auto-sized row 1.
            tblMainLayout.Controls.Add(_dialogOptions, 0 , 0);

            for (int i = 0; i < this._dialogGroupNames.Length; i++)
            {
                // One default row style per group, so each row sizes to its group panel.
                _dialogOptions.RowStyles.Add(new RowStyle());

                // Group i receives its own name, items and style, plus the shared per-row count.
                OptionGroup groupPanel = new OptionGroup(this._dialogGroupNames[i], this._dialogGroupItems[i], this._styleCheckboxes[i], this._paramsPerRow);
                groupPanel.ResumeLayout(false);
                groupPanel.Margin = new Padding(0);
                groupPanel.Dock = DockStyle.Fill;
                _dialogOptions.Controls.Add(groupPanel, 0, i);
                groupPanel.ResumeLayout(false);
            }

            // Re-applies the 96 DPI baseline and DPI scaling set in InitializeComponent, now that
            // the groups are part of the layout.
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);this.AutoScaleMode = AutoScaleMode.Dpi;
            tblMainLayout.ResumeLayout(false);
            tblMainLayout.PerformLayout();

            this.ResumeLayout(false);
            this.PerformLayout();
        }
       
        /// <summary>
        /// Initializes OK/Cancel Buttons.
        /// </summary>
        /// <param name="button">The button.</param>
        /// <param name="xLocation">The x location.</param>
        /// <param name="yLocation">The y location.</param>
        protected void AddButton(Button button, int xLocation, int yLocation)
        {
            // The button is added directly to the form, outside tblOkCancel, and anchored
            // bottom-left. OK and Cancel are renumbered to follow it in tab order: a button with
            // TabIndex 3 makes OK 4 and Cancel 5.
            button.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            button.Location = new System.Drawing.Point(xLocation, yLocation);
            this.Controls.Add(button);
            btnOk.TabIndex = button.TabIndex + 1;
            btnCancel.TabIndex = btnOk.TabIndex + 1;
        }

        private void OnOKClicked(System.EventArgs e)
        {
            // The hook runs before Close, so a derived form can still read the checked items with
            // GetOptionChecked while every control exists.
            OnOkConfirmed(e);
            DialogResult = DialogResult.OK;
            this.Close();
        }

        private void OnCancelClicked(System.EventArgs e)
        {
            OnCancelConfirmed(e);
            DialogResult = DialogResult.Cancel;
            this.Close();
        }
        /// <summary>
        /// Both hooks do nothing by default; overrides cannot stop the close, because DialogResult
        /// is set and Close is called right after.
        /// </summary>
        protected virtual void OnOkConfirmed(EventArgs e)
        { }
        protected virtual void OnCancelConfirmed(EventArgs e)
        { }
        private void btnCancel_Click(object sender, EventArgs e)
        {
            OnCancelClicked(e);
        }

        #endregion

        private void btnOk_Click(object sender, EventArgs e)
        {
            OnOKClicked(e);
        }
        #region Public Accessors

        /// <summary>
        /// Enables or disables the specified items.
        /// </summary>
        /// <param name="groupNameIndex">Index of the group.</param>
        /// <param name="indexes">The indexes.</param>
        /// <param name="enabled">if set to <c>true</c> [enabled].</param>
        protected void SetOptionEnabled(int groupNameIndex, int[] indexes, bool enabled)
        {
            // Groups are matched by name, not by position, so if two groups share a name, calls
            // for either index reach the first one. If no name matches, nothing changes.
            foreach (OptionGroup panel in _dialogOptions.Controls)
            {
                if (panel.OptionName.Equals(this._dialogGroupNames[groupNameIndex]))
                {
                    panel.SetItemsEnabled(indexes, enabled);
                    return;
                }
            }
        }

        /// <summary>
        /// Checks specified items.
        /// </summary>
        /// <param name="groupNameIndex">Index of the group.</param>
        /// <param name="indexes">The indexes.</param>
        protected void SetOptionChecked(int groupNameIndex, int[] indexes)
        {
            // Same name lookup as SetOptionEnabled; the chosen group decides whether its indexes
            // mean check boxes or one radio button.
            foreach (OptionGroup panel in _dialogOptions.Controls)
            {
                if (panel.OptionName.Equals(this._dialogGroupNames[groupNameIndex]))
                {
                    panel.SetItemsChecked(indexes);
                    return;
                }
            }
        }

        /// <summary>
        /// Gets the indices of the checked items
        /// </summary>
        /// <param name="groupNameIndex">Index of the group name.</param>
        protected int[] GetOptionChecked(int groupNameIndex)
        {
            // Returns null only when no group name matches; a matched group with nothing checked
            // gives an empty array.
            foreach (OptionGroup panel in _dialogOptions.Controls)
            {
                if (panel.OptionName.Equals(this._dialogGroupNames[groupNameIndex]))
                {
                    return panel.GetCheckedItems();
                }
            }
            // Reached only when no panel's name equals the requested group name.
            return null;
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            // The designer container is released only on the disposing path; the base call follows
            // in both cases.
            if (disposing) components?.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the fixed frame: a two-row main table whose first row takes all spare height for
        /// the options and whose second row holds a three-column button bar. In that bar a 3x3
        /// spacer panel sits in the stretching column 0, and OK and Cancel sit in the auto-sized
        /// columns 1 and 2, so both buttons stay at the right edge.
        /// </summary>
        private void InitializeComponent()
        {
            this.tblMainLayout = new TableLayoutPanel();
            this.tblOkCancel = new TableLayoutPanel();
            this.btnOk = new Button();
            this.btnCancel = new Button();
            this.tblMainLayout.SuspendLayout();
            this.tblOkCancel.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            this.btnOk.Anchor = AnchorStyles.Right;
            this.btnOk.Name = "btnOk";
            this.btnOk.TabIndex = 0;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = AnchorStyles.Right;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // tblMainLayout
            // 
            this.tblMainLayout.ColumnCount = 1;
            this.tblMainLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tblMainLayout.Controls.Add(this.tblOkCancel, 0, 1);
            this.tblMainLayout.Name = "tblMainLayout";
            this.tblMainLayout.RowCount = 2;
            this.tblMainLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tblMainLayout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            this.tblMainLayout.AutoSize = true;
            this.tblMainLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tblMainLayout.Dock = DockStyle.Fill;
            // 
            // tblOkCancel
            // 
            this.tblOkCancel.ColumnCount = 3;
            this.tblOkCancel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tblOkCancel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            this.tblOkCancel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            this.tblOkCancel.Controls.Add(this.btnCancel, 2, 0);
            this.tblOkCancel.Controls.Add(this.btnOk, 1, 0);
            this.tblOkCancel.Controls.Add(new Panel { Size = new Size(3, 3) });
            this.tblOkCancel.Name = "tblOkCancel";
            this.tblOkCancel.RowCount = 1;
            this.tblOkCancel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            this.tblOkCancel.Dock = DockStyle.Fill;
            this.tblOkCancel.AutoSize = true;
            this.tblOkCancel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tblOkCancel.Margin = new Padding(0);
            // 
            // OptionsForm
            // 
            this.StartPosition = FormStartPosition.CenterParent;
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(180, 180);
            this.Controls.Add(this.tblMainLayout);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Padding = new Padding(3, 3, 3, 4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OptionsForm";
            this.ShowIcon = false;
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            OnComponentsCreated();
            this.tblOkCancel.ResumeLayout(false);
            this.tblMainLayout.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// A two-row panel with the header in row 0 and the item grid in row 1. The index-based
        /// methods below rely on _body.Controls holding only the items, in the order they were
        /// added, so index i is item i.
        /// </summary>
        private class OptionGroup : TableLayoutPanel
        {
            private string _groupName;
            private string[] _itemsInGroup;
            private bool _checkboxStyle;
            private int _numParameterPerRow;
            private TableLayoutPanel _body;
            private UnderlinedLabel _header;

            /// <summary>
            /// Gets the name of the group.
            /// </summary>
            /// <value>The name of the group.</value>
            public string OptionName
            {
                get { return _groupName; }
                set { _groupName = value; }
            }
            /// <summary>
            /// Gets the items in group.
            /// </summary>
            /// <value>The items in group.</value>
            public string[] ItemNames
            {
                get { return _itemsInGroup; }
                set { _itemsInGroup = value; }
            }
            /// <summary>
            /// Gets a value indicating whether [checkbox style].
            /// </summary>
            /// <value><c>true</c> if [checkbox style]; otherwise, <c>false</c>.</value>
            public bool MultiSelect
            {
                get { return _checkboxStyle; }
                set { _checkboxStyle = value; }
            }
            /// <summary>
            /// Gets the num parameter per row.
            /// </summary>
            /// <value>The num parameter per row.</value>
            public int ItemColumns
            {
                get { return _numParameterPerRow; }
                set { _numParameterPerRow = value; }
            }
            /// <summary>
            /// Initializes a new instance of the <see cref="OptionGroup"/> class.
            /// </summary>
            /// <param name="groupName">Name of the group.</param>
            /// <param name="itemsInGroup">The items in group.</param>
            /// <param name="checkboxStyle">if set to <c>true</c> [checkbox style].</param>
            /// <param name="numParameterPerRow">The num parameter per row.</param>
            public OptionGroup(string groupName, string[] itemsInGroup, bool checkboxStyle, int numParameterPerRow) 
            {
                this.OptionName = groupName;
                this.ItemColumns = numParameterPerRow;
                ItemNames = itemsInGroup;
                MultiSelect = checkboxStyle;


                // Both children are created before layout is suspended and configured while it is
                // suspended.
                _header = new UnderlinedLabel();
                _body = new TableLayoutPanel();

                SuspendLayout();
                _body.SuspendLayout();


                this.ColumnCount = 1;
	            this.RowCount = 2;
                this.Padding = new Padding();
                this.Margin = new Padding();
	            this.RowStyles.Add(new System.Windows.Forms.RowStyle());
	            this.RowStyles.Add(new System.Windows.Forms.RowStyle());

                this.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
                
                _header.Text = groupName;
	            _header.AutoSize = true;
                _header.TextAlign = ContentAlignment.MiddleLeft;
	            _header.Anchor = AnchorStyles.Left | AnchorStyles.Right;
                // Three pixels above and below keep the header's line clear of the previous group
                // and of the first item row.
                _header.Margin = new Padding(0, 3, 0, 3);
                this.Controls.Add(_header, 0 , 0);

                // Set up an appropriate number of rows to be added to the OptionContainer for each group
                int numRow = (ItemNames.Length % numParameterPerRow == 0) ? ItemNames.Length / numParameterPerRow : ItemNames.Length / numParameterPerRow + 1;

                // The six-pixel left margin indents the items under the header.
                _body.Margin = new Padding(6, 0 , 0, 0);
                _body.ColumnCount = numParameterPerRow;
                // numRow is the item count divided by the per-row count, rounded up: 7 items at 3
                // per row give 7 / 3 + 1 = 3 rows, while 6 items give exactly 2.
                _body.RowCount = numRow;
                _body.AutoSize = true;
                _body.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                _body.Dock = DockStyle.Fill;

                // Set up even spacing for column
                for (int i = 0; i < numParameterPerRow; i++ )
                {
	                // Default-constructed styles auto-size, so each column is as wide as its
	                // widest item.
	                _body.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
                }

                // Set up even spacing for each row
                for (int i = 0; i  < _body.RowCount; i++)
                {
                    _body.RowStyles.Add(new RowStyle());
                }

                // Add checkbox to groupbody if check box style, otherwise, radio button
                for (int i = 0; i < ItemNames.Length; i++)
                {
                    // The style is chosen once per group; every item in a group is the same
                    // control type, which the casts in SetItemsChecked and GetCheckedItems depend
                    // on.
                    if(MultiSelect)
                    {
                        // Each item is placed at column i % numParameterPerRow, row i / numParameterPerRow.
                        _body.Controls.Add(new CheckBox { Text = ItemNames[i], AutoSize = true }, i % numParameterPerRow, i / numParameterPerRow);
                    }
                    else
                    {
                        // All radio buttons of a group share _body as their parent, so checking
                        // one clears the others in the group. Item 4 at 3 per row goes to column 4
                        // % 3 = 1 and row 4 / 3 = 1.
                        _body.Controls.Add(new RadioButton { Text = ItemNames[i], AutoSize = true }, i % numParameterPerRow, i / numParameterPerRow);
                    }
                }


                this.AutoSize = true;
                this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
	            // The body goes into row 1, under the header added to row 0.
	            this.Controls.Add(_body, 0, 1);


                _body.ResumeLayout(false);
                _body.PerformLayout();

                this.ResumeLayout(false);
                this.PerformLayout();
            }

            /// <summary>
            /// Focus on the panel itself is passed on to the first checked item, or else to item 0,
            /// so keyboard users land on an item. The base handler is not called.
            /// </summary>
            protected override void OnGotFocus(EventArgs e)
            {
                int[] checkedIndices = GetCheckedItems();
                if (checkedIndices != null && checkedIndices.Length > 0)
                {
                    this._body.Controls[checkedIndices[0]]?.Focus();
                }
                else
                {
                    this._body.Controls[0]?.Focus();
                }
            }
            /// <summary>
            /// Enables or disables the items.
            /// </summary>
            /// <param name="indexes">The indexes.</param>
            /// <param name="enabled">if set to <c>true</c> [enabled].</param>
            public void SetItemsEnabled(int[] indexes, bool enabled )
            {
                // Each index is an item position in the group; an index outside the item count
                // throws ArgumentOutOfRangeException.
                for (int i = 0; i < indexes.Length; i++)
                {
                    this._body.Controls[indexes[i]].Enabled = enabled;
                }
            }

            /// <summary>
            /// Checks the items.
            /// </summary>
            /// <param name="indexes">The indexes.</param>
            public void SetItemsChecked(int[] indexes)
            {
                // An empty array changes nothing. Items that are already checked are never cleared
                // here. In radio mode only indexes[0] is used, because a radio group can hold one
                // checked item.
                if (indexes.Length > 0)
                {
                    if (this.MultiSelect)
                    {
                        for (int i = 0; i < indexes.Length; i++)
                        {
                            ((CheckBox)this._body.Controls[indexes[i]]).Checked = true;
                        }
                    }
                    else
                    {
                        ((RadioButton)this._body.Controls[indexes[0]]).Checked = true;
                    }
                }
            }

            /// <summary>
            /// Gets the index of the checked items.
            /// </summary>
            public int[] GetCheckedItems()
            {
                // Check box mode collects every checked index in ascending order; radio mode stops
                // at the first checked button, so it returns at most one index. The result is
                // never null.
                List<int> checkedIndices = new List<int>();
                if (this.MultiSelect)
                {
                    for (int i = 0; i < this._body.Controls.Count; i++)
                    {
                        if (((CheckBox)this._body.Controls[i]).Checked)
                        {
                            checkedIndices.Add(i);
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < this._body.Controls.Count; i++)
                    {
                        if (((RadioButton)this._body.Controls[i]).Checked)
                        {
                            checkedIndices.Add(i);
                            break;
                        }
                    }
                }
                return checkedIndices.ToArray();
            }
        }
    }
}

/// <summary>
/// Custom Label that includes a line at the end.
/// </summary>
internal class UnderlinedLabel : Label 
{
    /// <summary>
    /// The line is drawn after the base has painted the text, so it sits on top of the label's own
    /// output.
    /// </summary>
    protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
    {
        base.OnPaint(e);
        // Text is measured with the same engine the label draws with: GDI+ MeasureString under
        // compatible rendering, GDI TextRenderer otherwise. This places the line where the drawn
        // text actually ends.
        var textSize = this.UseCompatibleTextRendering ? e.Graphics.MeasureString(this.Text, this.Font) : TextRenderer.MeasureText(e.Graphics, this.Text, this.Font);
        var g = e.Graphics;
        float x_1 = this.Padding.Left;
        float x_2 = x_1 + textSize.Width;
        // The line runs at the vertical middle of the text: a text height of 14 with Padding.Top
        // of 2 gives y = 9.
        float y = textSize.Height / 2 + this.Padding.Top;

        // Drawn from just past the text to the last pixel column of the label, so with AutoSize
        // and an Anchor set to both Left and Right the line fills whatever width the layout gives
        // the header.
        g.DrawLine(Pens.LightGray, new PointF(x_2, y), new PointF(this.Width - 1, y));
    }
}
