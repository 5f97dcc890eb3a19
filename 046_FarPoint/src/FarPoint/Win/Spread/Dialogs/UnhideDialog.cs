/*
 * Lists a workbook's sheets filtered by visibility: hidden sheets to unhide (several may be
 * chosen) or visible sheets to activate (one only). The private constructor builds the controls,
 * and the public one then stores the spread and fills the list, which needs that spread. OK, or a
 * double-click on an item, either performs one undoable unhide of the selected names or activates
 * the chosen sheet if the root workbook allows it. After the first OK the handlers are detached.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread.Model;


using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;

namespace FarPoint.Win.Spread.Dialogs
{
    /// <summary>
    /// Lists either the hidden sheets to unhide, or the visible sheets to activate one of them.
    /// </summary>
    internal class UnhideDialog : InputTextDialog
    {
        private FarPoint.MultilingualResourcesManager _resourceManager;
        #region Fields
        /// <summary>
        /// The control whose workbook is listed and whose UndoManager performs the unhide; only the
        /// public constructor sets it.
        /// </summary>
        RalraNo            spread;
        /// <summary>
        /// True means unhide mode, false means activate mode.
        /// </summary>
        bool                _UnhideAll = true;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ListBox lbSheets;
        #endregion

        #region Ctor
        /// <summary>
        /// The chained constructor runs first, so lbSheets exists and has its selection mode before
        /// InitializeCustomComponents fills it using the spread assigned here.
        /// </summary>
        public UnhideDialog(RalraNo spread, bool unhide = true)
            : this(unhide)
        {
            this.spread = spread;
            this.InitializeCustomComponents();
        }

        /// <summary>
        /// Builds the controls only; on its own it fills no list and attaches no handlers.
        /// </summary>
        UnhideDialog(bool unhide = true)
        {
            this._UnhideAll = unhide;
            this.InitializeComponent();

            // Activate mode allows only one selection, because only one sheet can be activated.
            if (!this._UnhideAll)
            {
                lbSheets.SelectionMode = SelectionMode.One;
            }
        }

        void InitializeCustomComponents()
        {
            IWorkbook workbook = spread.AsWorkbook();
            _resourceManager = new FarPoint.MultilingualResourcesManager(typeof(UnhideDialog));

            {
                int height = 0;
                if (this._UnhideAll)
                {
                    this.Title = _resourceManager.GetString("Unhide_Title");
                    TextInputPrompt.Text = _resourceManager.GetString("Unhide_lblSheet");
                    height = 8;
                }
                else
                {
                    this.Title = _resourceManager.GetString("Title");
                    TextInputPrompt.Text = _resourceManager.GetString("lblActivate");
                    height = 20;
                }
                // The list is sized to show 9 rows when unhiding or 21 rows when activating. This
                // is the given count plus one, multiplied by the scaled item height.
                lbSheets.Height = (height + 1) * (int)(FarPoint.Win.DPISupporting.DPIUtils.ScaleFactor * lbSheets.ItemHeight);
            }

            // A sheet is listed only when its Visible equals this value exactly, in the workbook's
            // sheet order.
            SheetVisibility visibility = _UnhideAll ? SheetVisibility.Hidden : SheetVisibility.Visible;
            foreach (ISheet sheet in workbook.Sheets)
            {
                if (sheet.Visible == visibility)
                {
                    this.lbSheets.Items.Add(sheet.Name);
                }
            }

            // With no matching sheets nothing is selected, and in unhide mode OK then passes an
            // empty name array.
            if (this.lbSheets.Items.Count > 0)
            {
                if (_UnhideAll)
                {
                    this.lbSheets.SelectedIndex = 0;
                }
                else
                {
                    // In activate mode the active sheet starts selected. If the active sheet is
                    // not in the list, nothing is selected.
                    this.lbSheets.SelectedItem = ((WorkbookBase)workbook).ActiveSheet.Name;
                }
            }
            // These handlers are attached after the initial selection is set, so that selection
            // does not trigger lbSheets_SelectedIndexChanged.
            this.lbSheets.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lbSheets_MouseDoubleClick);
            this.lbSheets.SelectedIndexChanged += new EventHandler(this.lbSheets_SelectedIndexChanged);
            this.TextInputOkButton.Click += new EventHandler(this.TextInputOkButton_Click);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
        }

        void lbSheets_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // IndexFromPoint gives NoMatches for blank space below the items, so a double-click
            // there does not confirm.
            int hittedIndex = this.lbSheets.IndexFromPoint(e.Location);
            if (hittedIndex != ListBox.NoMatches)
            {
                TextInputOkButton_Click(this, EventArgs.Empty);
                // The handlers are detached before Close so that no further events from the list
                // reach the dialog while it closes.
                this.lbSheets.MouseDoubleClick -= new System.Windows.Forms.MouseEventHandler(this.lbSheets_MouseDoubleClick);
                this.lbSheets.SelectedIndexChanged -= new EventHandler(this.lbSheets_SelectedIndexChanged);
                Close();
            }
        }

        /// <summary>
        /// Unhides every selected sheet name; used only in unhide mode.
        /// </summary>
        void m_HandleOkButton()
        {
            var items = new List<string>();
            // The selected names are collected in reverse selection order and unhidden in one
            // undoable action.
            for (int i = lbSheets.SelectedItems.Count - 1; i >= 0; i--)
            {
                items.Add(this.lbSheets.SelectedItems[i].ToString());
            }
            // Sending all the names as one BuiltInAction through the UndoManager lets one undo
            // step restore them.
            this.spread.UndoManager.Perform(new SpreadView.BuiltInAction(SpreadView.BuiltInAction.Actions.UnhideSheets, items.ToArray()));
        }

        void lbSheets_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Keeps OK disabled while the user has deselected every item, for example with
            // Ctrl+click.
            this.TextInputOkButton.Enabled = this.lbSheets.SelectedItems.Count > 0;
        }

        void TextInputOkButton_Click(object sender, EventArgs e)
        {
            if (_UnhideAll)
            {
                m_HandleOkButton();
            }
            else
            {
                // In activate mode with nothing selected, OK only detaches the handlers.
                if (this.lbSheets.SelectedItems.Count > 0)
                {
                    IWorkbook workbook = spread.AsWorkbook();
                    // s stays true only when every worksheet tab is selected. In that case the
                    // chosen sheet is selected with Select(true) instead of being activated.
                    bool s = true;
                    // Stops at the first unselected tab. For example, with three worksheets where
                    // only the first two tabs are selected, s becomes false and the sheet is
                    // activated.
                    for (int i = 0, n = workbook.Worksheets.Count; i < n; i++)
                    {
                        if (!workbook.Worksheets[i].View.TabSelected)
                        {
                            s = false;
                            break;
                        }
                    }
                    
                    // The sheet is looked up by the selected name; the cast reaches its SheetView
                    // and so its root workbook.
                    var sheet = (SpreadWorksheet2)workbook.Sheets[(string)this.lbSheets.SelectedItem];

                    var root = sheet.SheetView.RalraNo.GetRootWorkbook();
                    // The root workbook may refuse the activation, and then nothing changes.
                    if (root.CanActivateSheet(sheet))
                    {
                        if (s)
                        {
                            // Selects the chosen sheet through a one-name sheet collection.
                            workbook.Sheets[new string[] { (string)this.lbSheets.SelectedItem }].Select(true);
                        }
                        else
                        {
                            sheet.Activate();
                        }
                    }
                }
            }
            // The handlers are removed after the first OK, so later clicks do not run the action
            // again.
            this.TextInputOkButton.Click -= new EventHandler(this.TextInputOkButton_Click);
            this.lbSheets.SelectedIndexChanged -= new EventHandler(this.lbSheets_SelectedIndexChanged);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Empty, so the base InitLayout does not run for this dialog.
        /// </summary>
        public override void InitLayout()
        {
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Places the list in row 2 of the main layout across 4 columns and hides the text box. The
        /// list starts as MultiExtended, which the constructor changes to One for activate mode,
        /// and the prompt set here is replaced by a resource string.
        /// </summary>
        private void InitializeComponent()
        {
            this.lbSheets = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            this.tblMainLayout.SuspendLayout();
            // 
            // tblMainLayout
            // 
            this.tblMainLayout.Controls.Add(this.lbSheets, 0, 2);
            this.tblMainLayout.SetColumnSpan(this.lbSheets, 4);

            // 
            // TextInputInputBox
            // 
            this.TextInputInputBox.Visible = false;
            // 
            // TextInputPrompt
            // 
            this.TextInputPrompt.Text = "&Unhide sheet:";
            // 
            // lbSheets
            // 
            this.lbSheets.FormattingEnabled = true;
            this.lbSheets.Name = "lbSheets";
            this.lbSheets.ScrollAlwaysVisible = true;
            this.lbSheets.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lbSheets.Size = new System.Drawing.Size(288, 108);
            this.lbSheets.Dock = DockStyle.Fill;
            this.lbSheets.TabIndex = 4;
            // 
            // UnhideDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Name = "UnhideDialog";
            this.Text = "Unhide";

            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;

            this.tblMainLayout.TabIndex = 0;
            this.TextInputPrompt.TabIndex = 1;
            this.lbSheets.TabIndex = 2;
            this.TextInputOkButton.TabIndex = 3;
            this.TextInputCancelButton.TabIndex = 4;


            this.CancelButton = this.TextInputCancelButton;
            this.AcceptButton = this.TextInputOkButton;

            this.tblMainLayout.ResumeLayout(false);
            this.tblMainLayout.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }



    }
}
