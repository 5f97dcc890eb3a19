/*
 * Shows a sheet-name list in one of two modes: hidden sheets with multi-select, to unhide them, or
 * visible sheets with single select, to activate one. The public constructor builds the controls,
 * then InitializeSheetList fills the list, sizes it and wires the handlers. Clicking OK or
 * double-clicking an item both go through OnOkButtonClick. In unhide mode that sends the selected
 * names to the undo manager as one action. In the other mode it either selects or activates the
 * chosen sheet, depending on whether every worksheet tab is currently selected.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;

namespace FarPoint.Win.Spread.Dialogs
{
    internal class UnhideDialog : InputTextDialog
    {
        #region Field
        /// <summary>
        /// Workbook owner that both InitializeSheetList and the OK handler read, so it must be
        /// assigned before InitializeSheetList runs.
        /// </summary>
        RalraNo ralraNo;
        global::FarPoint.MultilingualResourcesManager resources;
        /// <summary>
        /// True means hidden sheets are listed with multi-select and unhidden on OK; false means
        /// visible sheets are listed in single-select mode and the chosen one is activated.
        /// </summary>
        bool unhideSheet;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ListBox lbSheets;
        #endregion

        #region Ctor
        /// <summary>
        /// The chained private constructor runs first, which creates lbSheets and sets its
        /// selection mode; only then are the workbook and the list contents filled in.
        /// </summary>
        public UnhideDialog(RalraNo spread, bool unhideSheet = true)
            : this(unhideSheet)
        {
            this.ralraNo = spread;
            InitializeSheetList();
        }
        private UnhideDialog(bool unhideSheet = true)
        {
            this.unhideSheet = unhideSheet;
            InitializeComponent();
            if (!this.unhideSheet)
                this.lbSheets.SelectionMode = SelectionMode.One;
        }
        #endregion

        #region Method
        void InitializeSheetList()
        {
            var wk = ralraNo.AsWorkbook();
            this.resources = new FarPoint.MultilingualResourcesManager(typeof(UnhideDialog));
            int defaultListHeight = 0;
            if (this.unhideSheet)
            {
                this.Title = this.resources.GetString("Unhide_Title");
                this.TextInputPrompt.Text = this.resources.GetString("Unhide_lblSheet");
                defaultListHeight = 8;
            }
            else
            {
                this.Title = this.resources.GetString("Title");
                this.TextInputPrompt.Text = this.resources.GetString("lblActivate");
                defaultListHeight = 20;
            }
            
            // The list is sized for one row more than the mode's count, with each row scaled by
            // DPI and truncated. For example, ItemHeight 13 at scale 1.5 gives (int)19.5 = 19, so
            // unhide mode gets (8 + 1) * 19 = 171 pixels.
            this.lbSheets.Height = (defaultListHeight + 1) * (int)(FarPoint.Win.DPISupporting.DPIUtils.ScaleFactor * this.lbSheets.ItemHeight);

            // Sheets whose visibility equals this target are listed: hidden ones in unhide mode,
            // visible ones otherwise.
            var targetVisibility = this.unhideSheet ? GrapeCity.Spreadsheet.SheetVisibility.Hidden : GrapeCity.Spreadsheet.SheetVisibility.Visible;
            foreach (GrapeCity.Spreadsheet.ISheet sheet in wk.Sheets)
            {
                if (sheet.Visible == targetVisibility)
                    this.lbSheets.Items.Add(sheet.Name);
            }
            // Nothing is preselected on an empty list. Otherwise unhide mode starts on the first
            // entry and the other mode starts on the active sheet's name.
            if (this.lbSheets.Items.Count > 0)
            {
                if (this.unhideSheet)
                    this.lbSheets.SelectedIndex = 0;
                else
                    this.lbSheets.SelectedItem = ((GrapeCity.Spreadsheet.Workbook)wk).ActiveSheet.Name;
            }


            this.lbSheets.MouseDoubleClick += new MouseEventHandler(OnSheetsDoubleClick);
            this.lbSheets.SelectedIndexChanged += new EventHandler(this.OnSelectedSheetChanged);
            TextInputOkButton.Click += new EventHandler(OnOkButtonClick);
        }
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
        }
        void OnSheetsDoubleClick(object sender, MouseEventArgs e)
        {
            // IndexFromPoint returns -1 when the double-click is not on an item, and that case is
            // ignored.
            int index = this.lbSheets.IndexFromPoint(e.Location);
            if (index != -1)
            {
                OnOkButtonClick(this, EventArgs.Empty);
                // The handlers are detached before Close, so no further list events reach
                // OnOkButtonClick or OnSelectedSheetChanged while the form shuts down.
                this.lbSheets.MouseDoubleClick -= new MouseEventHandler(OnSheetsDoubleClick);
                this.lbSheets.SelectedIndexChanged -= new EventHandler(OnSelectedSheetChanged);
                this.Close();
            }
        }
        void UnhideSelectedSheets()
        {
            var itemNames = new List<string>();
            // Names are collected from the last selected item back to the first, so the array is
            // in reverse order of SelectedItems.
            for (var i = this.lbSheets.SelectedItems.Count; i-- > 0;)
            {
                itemNames.Add(lbSheets.SelectedItems[i].ToString());
            }

            // All names go into one built-in action, so a single undo restores every sheet that
            // was unhidden together.
            ralraNo.UndoManager.Perform(new SpreadView.BuiltInAction(SpreadView.BuiltInAction.Actions.UnhideSheets, itemNames.ToArray()));
        }
        void OnSelectedSheetChanged(object sender, EventArgs e)
        {
            // OK is enabled only while at least one entry is selected.
            this.TextInputOkButton.Enabled = this.lbSheets.SelectedItems.Count > 0;
        }
        void OnOkButtonClick(object sender, EventArgs e)
        {
            if (this.unhideSheet)
            {
                UnhideSelectedSheets();
            }
            else
            {
                if (this.lbSheets.SelectedItems.Count > 0)
                {
                    var wk = ralraNo.AsWorkbook();
                    bool all = true;
                    // The loop stops at the first worksheet whose tab is not selected; all stays
                    // true only when every tab is selected.
                    for (int i = 0, len = wk.Worksheets.Count; i < len; i++)
                    {
                        if (!wk.Worksheets[i].View.TabSelected)
                        {
                            all = false;
                            break;
                        }
                    }

                    var wk2 = (SpreadWorksheetAdapter)wk.Sheets[this.lbSheets.SelectedItem as string];
                    var spr2 = wk2.ActiveView.RalraNo.GetRootWorkbook();
                    // Nothing happens unless the root workbook allows the sheet to be activated.
                    if (spr2.CanActivateSheet(wk2))
                    {
                        if (all)
                            wk.Sheets[new string[] { this.lbSheets.SelectedItem as string }].Select(true);
                        else
                            ((GrapeCity.Spreadsheet.ISheet)wk2).Activate();
                    }
                }
            }
            // Removing its own handlers means a later OK click does not run the unhide or activate
            // step a second time.
            this.TextInputOkButton.Click -= new EventHandler(OnOkButtonClick);
            lbSheets.SelectedIndexChanged -= new EventHandler(OnSelectedSheetChanged);
        }
        #endregion

        /// <summary>
        /// The body is empty, so none of the base dialog's layout steps run for this dialog.
        /// </summary>
        public override void InitLayout()
        {
            
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The list takes row 2 of the inherited layout table across four columns, and the unused
        /// text box is hidden. The prompt text set here is later replaced with resource text by
        /// InitializeSheetList.
        /// </summary>
        private void InitializeComponent()
        {
            this.lbSheets = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            //
            // tblMainLayout
            //
            this.tblMainLayout.SuspendLayout();
            this.tblMainLayout.Controls.Add(this.lbSheets, 0, 2);
            tblMainLayout.SetColumnSpan(lbSheets, 4);
            this.TextInputInputBox.Visible = false;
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
            //
            // layout
            //
            this.tblMainLayout.TabIndex = 0;
            this.TextInputPrompt.TabIndex = 1;
            this.lbSheets.TabIndex = 2;
            this.TextInputOkButton.TabIndex = 3;
            this.TextInputCancelButton.TabIndex = 4;

            this.CancelButton = TextInputCancelButton;
            this.AcceptButton = TextInputOkButton;
            this.tblMainLayout.ResumeLayout(false);
            this.tblMainLayout.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
