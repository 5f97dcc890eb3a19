/*
 * A user control that lays out find and replace inputs, search options and a format picker.
 * Passing true to the constructor removes the replace row. The find-format button's drop-down has
 * three actions that write the shared copiedStyleFormat field. One opens the format-cells dialog.
 * One hides the form and waits for a single CellClick on the parent RalraNo, then reads that
 * cell's style. The last resets the field to StyleFormat.Empty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using FarPoint.Win.Spread.Controls;
using FarPoint.Win.Spread.Dialogs;
using GrapeCity.Spreadsheet;

namespace FarPoint.Win.Spread
{
    partial class FindReplaceMainControl : UserControl
    {
        /// <summary>
        /// Written only by the three menu handlers below, and read by code outside this class, as
        /// the internal access allows.
        /// </summary>
        internal StyleFormat copiedStyleFormat;

        public FindReplaceMainControl(bool showlabel)
        {
            InitializeComponent();
            if (showlabel)
            {                
                // InitializeComponent must run first because it creates the table. This loop
                // removes each control in row 1, columns 0 to 3, then drops that row's style.
                for (int i = 0; i < tblLayoutFindReplace.ColumnCount; i++)
                {
                    Control c = tblLayoutFindReplace.GetControlFromPosition(i, 1);
                    tblLayoutFindReplace.Controls.Remove(c);
                }
                tblLayoutFindReplace.RowStyles.RemoveAt(1);
            }
            initialize();
        }

        private void initialize()
        {            
            // Only the find button gets a menu. With Menu null, btnReplaceFormat's split zone acts
            // as an ordinary button press.
            btnFindFormat.Menu = getStripMenu();

            // Index 0 picks the first designer item: "Sheet", "By Rows" and "Formulas". Each list
            // must hold at least one item, or setting the index throws.
            cbWithin.SelectedIndex = 0;
            cbSearch.SelectedIndex = 0;
            cbLookin.SelectedIndex = 0;
        }

        private ContextMenuStrip getStripMenu()
        {
            ContextMenuStrip _strip = new ContextMenuStrip();
            // Menu captions come from this control's resources by key. The order of the Add calls
            // sets the order of the menu items.
            ComponentResourceManager rm = new ComponentResourceManager(typeof(FindReplaceMainControl));

            ToolStripMenuItem item = (ToolStripMenuItem)_strip.Items.Add(rm.GetString("menuFormat"));
            item.Click += new EventHandler(GetFindFormatFromDailog);

            item = (ToolStripMenuItem)_strip.Items.Add(rm.GetString("menuChooseFormat"));
            item.Click += new EventHandler(GetFindFormatFromSpreadSheet);

            item = (ToolStripMenuItem)_strip.Items.Add(rm.GetString("menuClearFormat"));
            item.Click += new EventHandler(ClearFindFormat);
            return _strip;
        }

        private void ClearFindFormat(object sender, EventArgs e)
        {
            copiedStyleFormat = StyleFormat.Empty;
        }

        private void GetFindFormatFromDailog(object sender, EventArgs e)
        {            
            Form dlgWin = this.FindForm();
            // Assumes the hosting form's parent is the RalraNo; any other parent makes this cast
            // throw.
            RalraNo _spread = (RalraNo)dlgWin.Parent;
            FormatCells dlg = BuiltInDialogs.CreateFormatCellsForm(_spread, default(StyleFormat), default(GradientFillEffect), FormatCells.FormatCellsTab.Number, false);
            dlg.IsRangeFormat = false;
            // OK stores the format chosen in the dialog; a cancelled dialog keeps the stored format.
            if(dlg.ShowDialog() == DialogResult.OK)
            {
                copiedStyleFormat = dlg.StyleFormat;
            }
        }

        private void GetFindFormatFromSpreadSheet(object sender, EventArgs e)
        {            
            Form dlgWin = this.FindForm();
            // The form stays hidden until SetSuggestFormatToPreviewFind shows it again and
            // unsubscribes, so each pick takes exactly one cell click.
            dlgWin.Hide();
            RalraNo _spread = (RalraNo)dlgWin.Parent;
            _spread.CellClick += new CellClickEventHandler(SetSuggestFormatToPreviewFind);
        }
        
        private void SetSuggestFormatToPreviewFind(object sender, CellClickEventArgs e)
        {
            Form dlgWin = this.FindForm();            
            RalraNo _spread = (RalraNo)dlgWin.Parent;
            Worksheet _sheet = (Worksheet)_spread.ActiveSheet.AsWorksheet();
            dlgWin.Show();
            // A header or footer has no index on one axis, so -1 takes its place. For example, a
            // click on row 4's header calls GetStyleFormat(4, -1, false).
            if (e.ColumnHeader ||
                         e.ColumnFooter)
            {
                copiedStyleFormat = _sheet.GetStyleFormat(-1, e.Column, false);
            }
            else if (e.RowHeader)
            {
                copiedStyleFormat = _sheet.GetStyleFormat(e.Row, -1, false);
            }
            else
            {
                copiedStyleFormat = _sheet.GetStyleFormat(e.Row, e.Column, false);
            }
            // This new delegate equals the one added earlier because it has the same target and
            // method, so the subscription is removed.
            _spread.CellClick -= new CellClickEventHandler(SetSuggestFormatToPreviewFind);
        }

        /// <summary>
        /// True exactly when lbPreviewFind is not visible. It does not look at copiedStyleFormat.
        /// </summary>
        internal bool HasFormat
        {
            get
            {
                return !lbPreviewFind.Visible;
            }
        }
    }
}
