/*
 * Wires the designer form's toolbar buttons and menu items to actions. Most handlers pass a
 * command name and arguments to webBasedDesigner1.CommandManager.Execute, so the form holds no
 * editing logic of its own. Toggle buttons build their argument from their current Checked state,
 * which means the value sent is the opposite of what the button shows. The remaining handlers flip
 * menu check marks and show or hide the tool strips, formula bar, status bar and property grid
 * panel. Those handlers keep splitContainer1's splitter and _propertyGridWidth in step.
 * DesignerForm_Load stacks the menu and the three tool strips from the top down.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Windows.Forms;
using FarPoint.Web.Spread;
using FarPoint.Web.Spread.Model;
using FarPoint.Web.Spread.Design;

namespace FarPoint.Web.Spread.Design4
{
	public partial class DesignerForm : System.Windows.Forms.Form
	{
        void toolStripButtonClearCellType_Click(object sender, EventArgs e)
        {
            webBasedDesigner1.CommandManager.Execute("Style", "ClearCellType");
        }

        void fontButton_Click(object sender, EventArgs e)
        {
            // The third argument picks the page of the style editor; the same command opens it on
            // "Border" and "CellType" in borderButton_Click and
            // styleEditorToolStripMenuItem_Click.
            this.webBasedDesigner1.CommandManager.Execute("Style", "StyleEditor", "Font");
        }

        void backColorButton_Click(object sender, EventArgs e)
        {
            this.webBasedDesigner1.CommandManager.Execute("Style", "BackColor");
        }

        void foreColorButton_Click(object sender, EventArgs e)
        {
            this.webBasedDesigner1.CommandManager.Execute("Style", "ForeColor");
        }

        void boldButton_Click(object sender, EventArgs e)
        {
            // The array holds FontStyle followed by one slot each for bold, italic and underline,
            // and only the bold slot gets a value here. An unchecked button sends true and a
            // checked one sends false; the italic and underline handlers below fill their own
            // slots the same way.
            this.webBasedDesigner1.CommandManager.Execute("Style", new object[] { "FontStyle", !this.boldButton.Checked, null, null });
        }

        void italicButton_Click(object sender, EventArgs e)
        {
            this.webBasedDesigner1.CommandManager.Execute("Style", new object[] { "FontStyle", null, !this.italicButton.Checked, null });
        }

        void underlineButton_Click(object sender, EventArgs e)
        {
            this.webBasedDesigner1.CommandManager.Execute("Style", new object[] { "FontStyle", null, null, !this.underlineButton.Checked });
        }

        void hAlignLeftButton_Click(object sender, EventArgs e)
        {
            // The false argument selects horizontal alignment, while the vertical handlers pass
            // true. If Left is already checked, NotSet is sent to clear the alignment; otherwise
            // Left is sent.
            this.webBasedDesigner1.CommandManager.Execute("Style", "Alignment", false, hAlignLeftButton.Checked ? HorizontalAlign.NotSet : HorizontalAlign.Left);
        }

        void hAlignCenterButton_Click(object sender, EventArgs e)
        {
            this.webBasedDesigner1.CommandManager.Execute("Style", "Alignment", false, hAlignCenterButton.Checked ? HorizontalAlign.NotSet : HorizontalAlign.Center);
        }

        void hAlignRightButton_Click(object sender, EventArgs e)
        {
            this.webBasedDesigner1.CommandManager.Execute("Style", "Alignment", false, hAlignRightButton.Checked ? HorizontalAlign.NotSet : HorizontalAlign.Right);
        }

        void hAlignJustifyButton_Click(object sender, EventArgs e)
        {
            this.webBasedDesigner1.CommandManager.Execute("Style", "Alignment", false, hAlignJustifyButton.Checked ? HorizontalAlign.NotSet : HorizontalAlign.Justify);
        }

        void spanButton_Click(object sender, EventArgs e)
        {
            // Unlike the other toggles, the current Checked value is passed as it is, not negated.
            this.webBasedDesigner1.CommandManager.Execute("Cell.Span", spanButton.Checked);
        }

        void toolStripButtonLock_Click(object sender, EventArgs e)
        {
            // Sends the opposite of the lock button's current state, so a checked button unlocks.
            this.webBasedDesigner1.CommandManager.Execute("Style", "Lock", !toolStripButtonLock.Checked);
        }

        void ColumnHeaderButton_Click(object sender, EventArgs e)
        {
            this.webBasedDesigner1.CommandManager.Execute("SheetView.Header");
        }

        void borderButton_Click(object sender, EventArgs e)
        {
            this.webBasedDesigner1.CommandManager.Execute("Style", "StyleEditor", "Border");
        }

        void SheetSkinButton_Click(object sender, EventArgs e)
        {
            this.webBasedDesigner1.CommandManager.Execute("SheetView.SheetSkin");
        }

        void toolStripButtonVAlignTop_Click(object sender, EventArgs e)
        {
            // The true argument selects vertical alignment; an already checked button sends
            // NotSet.
            this.webBasedDesigner1.CommandManager.Execute("Style", "Alignment", true, toolStripButtonVAlignTop.Checked ? VerticalAlign.NotSet : VerticalAlign.Top);
        }

        void toolStripButtonVAlignMiddle_Click(object sender, EventArgs e)
        {
            this.webBasedDesigner1.CommandManager.Execute("Style", "Alignment", true, toolStripButtonVAlignMiddle.Checked ? VerticalAlign.NotSet : VerticalAlign.Middle);
        }

        void toolStripButtonVAlignBottom_Click(object sender, EventArgs e)
        {
            this.webBasedDesigner1.CommandManager.Execute("Style", "Alignment", true, toolStripButtonVAlignBottom.Checked ? VerticalAlign.NotSet : VerticalAlign.Bottom);
        }

        void recentFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The clicked item's Text is the file to open, and the recent-files menu is rebuilt
            // afterwards.
            webBasedDesigner1.CommandManager.Execute("RalraNo.Open", ((ToolStripMenuItem)sender).Text);
            UpdateRecentFilesMenu();
        }

        void showStartUpScreenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem renderer = (ToolStripMenuItem)sender;
            // Only the check mark changes here; nothing else is set.
            renderer.Checked = !renderer.Checked;
        }

        void toolStripButtonPrintPdf_Click(object sender, EventArgs e)
        {
            webBasedDesigner1.CommandManager.Execute("RalraNo.PrintPdf");
        }

        void doubleClickToHideToolbarsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem renderer = (ToolStripMenuItem)sender;
            renderer.Checked = !renderer.Checked;
        }

        void clearRecentFileListToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The stored list, the submenu entries and the submenu's visibility are all cleared
            // together, so the menu cannot show entries that are no longer in the settings.
            _designerSettings.RecentFilesList.Clear();
            openToolStripMenuItem1.DropDownItems.Clear();
            openToolStripMenuItem1.Visible = false;
        }

        void autoLaunchDesignerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem renderer = (ToolStripMenuItem)sender;
            renderer.Checked = !renderer.Checked;
        }

        void newButton_Click(object sender, EventArgs e)
        {
            webBasedDesigner1.CommandManager.Execute("RalraNo.Reset");
        }

        void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Cancel here and Yes in applyAndExitToolStripMenuItem_Click let whoever showed the
            // form tell a discard from an apply.
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        void applyAndExitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Yes;
            this.Close();
        }

        void moreSettingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            webBasedDesigner1.CommandManager.Execute("RalraNo.AdvancedSettings");
        }

        void cutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Cut, copy, paste and clear all go through the "Style" command with a different
            // second argument.
            webBasedDesigner1.CommandManager.Execute("Style", "Cut");
        }

        void copyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            webBasedDesigner1.CommandManager.Execute("Style", "Copy");
        }

        void pasteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            webBasedDesigner1.CommandManager.Execute("Style", "Paste");
        }

        void clearToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            webBasedDesigner1.CommandManager.Execute("Style", "Clear");
        }

        void findToolStripMenuItem_Click(object sender, EventArgs e)
        {
            webBasedDesigner1.CommandManager.Execute("RalraNo.Find");
        }

        void toolbarsVisibleToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // One handler serves three menu items and picks the tool strip by the item's Name; any
            // other name only flips the check mark.
            ToolStripMenuItem temp = (ToolStripMenuItem)sender;
            temp.Checked = !temp.Checked;

            if (temp.Name == "generalVisibleToolStripMenuItem")
            {
                this.generalToolStrip.Visible = temp.Checked;
            }
            else if (temp.Name == "cellTypeVisibleToolStripMenuItem")
            {
                this.cellTypeToolStrip.Visible = temp.Checked;
            }
            else if (temp.Name == "styleVisibleToolStripMenuItem") 
            { 
                this.styleToolStrip.Visible = temp.Checked; 
            }

            // Runs only when a strip is being shown and the formula bar is visible. It moves the
            // formula bar to x 0, at a y equal to its parent's Bottom.
            if (temp.Checked && this.formulaToolStrip.Visible == true)
            {
                formulaToolStrip.Location = new Point(0, formulaToolStrip.Parent.Bottom);
            }
        }

        void formulaBarToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem temp = (ToolStripMenuItem)sender;
            temp.Checked = !temp.Checked;
            // sender is the same item as temp, so this copies the new check state onto the formula
            // bar.
            this.formulaToolStrip.Visible = ((ToolStripMenuItem)sender).Checked;
            if (this.formulaToolStrip.Visible == true)
            {
                formulaToolStrip.Location = new Point(0, formulaToolStrip.Parent.Bottom);
            }
        }
        void statusBarToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem temp = (ToolStripMenuItem)sender;
            temp.Checked = !temp.Checked;
            // The status bar's visibility follows the check mark that was just flipped.
            this.statusStrip1.Visible = ((ToolStripMenuItem)sender).Checked;
        }

        void freezeFrameToolStripMenuItem_Click(object sender, EventArgs e)
        {
            webBasedDesigner1.CommandManager.Execute("SheetView.Freeze");
        }

        void unFreezeFrameToolStripMenuItem_Click(object sender, EventArgs e)
        {
            webBasedDesigner1.CommandManager.Execute("SheetView.UnFreeze");
        }

        void namedStyleEditorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            webBasedDesigner1.CommandManager.Execute("RalraNo.NamedStyle");
        }

        void spreadSettingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            webBasedDesigner1.CommandManager.Execute("RalraNo.Settings");
        }

        void sheetSettingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            webBasedDesigner1.CommandManager.Execute("SheetView.Settings");
        }

        void addSheetToolStripMenuItem_Click(object sender, EventArgs e)
        {
            webBasedDesigner1.CommandManager.Execute("RalraNo.AddSheet");
        }

        void deleteSheetToolStripMenuItem_Click(object sender, EventArgs e)
        {
            webBasedDesigner1.CommandManager.Execute("RalraNo.RemoveSheet");
        }

        void rowTemplateEditorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            webBasedDesigner1.CommandManager.Execute("SheetView.RowTemplate");
        }

        void styleEditorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            webBasedDesigner1.CommandManager.Execute("Style", "StyleEditor", "CellType");
        }
        void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (var dlg = new FarPoint.Win.AboutDialog(null, "FarPoint Spread for ASP.NET 4.0,\r\nSpread Designer", "", "http://www.updates-portal.example/SupportSite/Modules/Download/updates.aspx"))
            {
                // The owner is the main form found from the designer's root, and it is cleared
                // once the modal dialog returns.
                dlg.Owner = Util.GetMainForm(webBasedDesigner1.Root);
                dlg.ShowDialog();
                dlg.Owner = null;
            }
        }

        void toolStripButtonHelp_Click(object sender, EventArgs e)
        {
            this.webBasedDesigner1.CommandManager.Execute("Help", this, string.Empty);
        }
        void minablePanel1_MinimumChanged(object sender, EventArgs e)
        {
            // When minimized, the splitter leaves Panel2 only its Panel2MinSize. For example,
            // Width 1000, SplitterWidth 4 and Panel2MinSize 25 give a SplitterDistance of 971.
            // When restored, the remembered _propertyGridWidth takes that place.
            if (this.minablePanel1.Minimum)
            {
                this.splitContainer1.SplitterDistance = this.splitContainer1.Width - this.splitContainer1.SplitterWidth - this.splitContainer1.Panel2MinSize;
            }
            else
            {
                this.splitContainer1.SplitterDistance = this.splitContainer1.Width - this.splitContainer1.SplitterWidth - _propertyGridWidth;
            }
            // The menu check mark mirrors the panel: it is checked when the panel is not
            // minimized.
            this.propertyGridToolStripMenuItem.Checked = !this.minablePanel1.Minimum;
        }
        void propertyGridToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Only the Minimum flag is flipped here; the splitter and check mark are set in
            // minablePanel1_MinimumChanged.
            this.minablePanel1.Minimum = !this.minablePanel1.Minimum;
        }

        private void splitContainer1_SplitterMoved(object sender, SplitterEventArgs e)
        {
            // flag is read before the width is updated, and it is true when Panel2 got narrower
            // than the remembered width. For example, with 250 remembered, a new width of 200 and
            // MinSize 30, flag is true, 200 is stored and sizeSpread is called.
            bool flag = _propertyGridWidth > splitContainer1.Panel2.Width;
            // Widths at or below the panel's MinSize are not stored, so collapsing the panel keeps
            // the width it is restored to.
            if (splitContainer1.Panel2.Width > this.minablePanel1.MinSize)
            {
                _propertyGridWidth = splitContainer1.Panel2.Width;
            }
            if (flag)
            {
                Util.GetClientSpread(this.webBasedDesigner1.Root).InvokeMember("sizeSpread");
            }
        }

        private void DesignerForm_Load(object sender, EventArgs e)
        {
            // The order matters, because each strip is placed at the Bottom of the one set just
            // before it.
            menuStrip1.Location = new Point(0, 0);
            generalToolStrip.Location = new Point(0, menuStrip1.Bottom);
            cellTypeToolStrip.Location = new Point(0, generalToolStrip.Bottom);
            styleToolStrip.Location = new Point(0, cellTypeToolStrip.Bottom);
        }
    }
}
