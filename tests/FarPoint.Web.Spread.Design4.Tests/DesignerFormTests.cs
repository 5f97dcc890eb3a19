/*
 * Drives the spread control's Windows Forms designer. Control builds a 4 by 3 sheet named Prices,
 * and Open attaches it to a DesignerForm, shows it and pumps messages so its children exist before
 * lookup. Tests reach private fields and methods by reflection. They find tool strip items by name
 * through Controls and Flatten, which walk the whole control tree and every nested drop-down menu.
 * Dialog tests pass a click to Dialogs.ShownBy and compare its result with the expected dialog
 * name.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

using Jint;
using Xunit;

namespace FarPoint.Web.Spread.Design4.Tests
{
    public class DesignerFormTests
    {
        /// <summary>
        /// The row count, column count and sheet name are distinct values, so the designer's sheet
        /// can be checked against them.
        /// </summary>
        private static RalraNo Control()
        {
            RalraNo spread = new RalraNo(1);
            spread.ActiveSheetView.RowCount = 4;
            spread.ActiveSheetView.ColumnCount = 3;
            spread.ActiveSheetView.SheetName = "Prices";
            return spread;
        }

        private static DesignerForm Open(RalraNo spread)
        {
            DesignerForm form = new DesignerForm();
            form.AttachSpread(null, spread);
            form.Show();
            // DoEvents processes the messages queued by Show before the test inspects or clicks
            // anything.
            Application.DoEvents();
            return form;
        }

        [Fact]
        public void DesignerOpensOnACopyOfTheControlsSheet()
        {
            RalraNo spread = Control();
            using (DesignerForm form = Open(spread))
            {
                SheetView sheet = (SheetView)Dialogs.Find<PropertyGrid>(form, "propertyGrid1").SelectedObject;
                // The property grid holds a different SheetView from the control's, yet its size
                // and name match, so the designer works on a copy.
                Assert.NotSame(spread.ActiveSheetView, sheet);
                Assert.Equal(new[] { 4, 3 }, new[] { sheet.RowCount, sheet.ColumnCount });
                Assert.Equal("Prices", sheet.SheetName);
                form.Close();
            }
        }

        [Theory]
        [InlineData("headerEditorToolStripMenuItem", "HeaderDesignForm")]
        [InlineData("rowTemplateEditorToolStripMenuItem", "RowTemplateEditor")]
        [InlineData("sheetSettingsToolStripMenuItem", "SheetViewSettings")]
        [InlineData("skinToolStripMenuItem", "SheetSkinEditor")]
        [InlineData("spreadSettingsToolStripMenuItem", "SpreadSettings")]
        [InlineData("namedStyleEditorToolStripMenuItem", "StyleManForm")]
        [InlineData("moreSettingsToolStripMenuItem", "DesignerSettingForm")]
        [InlineData("columnsButton", "MiniDesigner")]
        [InlineData("aboutToolStripMenuItem", "AboutDialog")]
        public void EachSheetDialogOpensFromTheDesigner(string item, string dialog)
        {
            using (DesignerForm form = Open(Control()))
            {
                // PerformClick is passed as a delegate, so the click runs inside ShownBy.
                Assert.Equal(dialog, Dialogs.ShownBy(Item(form, item).PerformClick));
                form.Close();
            }
        }

        [Fact]
        public void AnInvalidFormulaKeepsTheCellsValue()
        {
            using (DesignerForm form = Open(Control()))
            {
                const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
                SheetView sheet = (SheetView)Dialogs.Find<PropertyGrid>(form, "propertyGrid1").SelectedObject;
                sheet.Cells[1, 1].Text = "12";
                // Pointing the formula editor at row 1, column 1 first makes the apply button
                // target the cell that holds "12".
                form.GetType().GetMethod("UpdateFormulaEditor", Private, null, new[] { typeof(int), typeof(int) }, null).Invoke(form, new object[] { 1, 1 });
                ((ToolStripItem)form.GetType().GetField("_formulaTextBox", Private).GetValue(form)).Text = "=SUM(";
                Item(form, "applyValueButton").PerformClick();
                // "=SUM(" is left unbalanced; the cell must keep its earlier text after apply.
                Assert.Equal("12", sheet.Cells[1, 1].Text);
                form.Close();
            }
        }

        [Fact]
        public void CellTypeItemOpensTheStyleEditorOnItsPageAndSetsTheSelectedCells()
        {
            using (DesignerForm form = Open(Control()))
            {
                // The browser stand-in runs no page script: the page's scripts (the grid's and the designer's) run in a
                // JavaScript engine over a few browser objects, with the designer's script object as window.external.
                // A click and a shift+click select rows 1-2 of column 1; the commands are then prepared as a mouse
                // move over the page prepares them.
                const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
                object designer = form.GetType().GetField("webBasedDesigner1", Private).GetValue(form);
                object scripts = designer.GetType().GetProperty("ScriptManager").GetValue(designer);
                SheetView sheet = (SheetView)Dialogs.Find<PropertyGrid>(form, "propertyGrid1").SelectedObject;
                // Two levels above the test binary's directory is the root that the three script
                // paths are resolved against.
                string root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", ".."));
                // "external" and "id" become script globals; the setup script below assigns
                // external to window.external.
                Engine engine = new Engine().SetValue("external", scripts.GetType().GetProperty("WindowExternal").GetValue(scripts)).SetValue("id", sheet.RalraNo.ClientID);
                foreach (string script in new[] { "tests/FarPoint.Web.Spread.Tests/Dom.js", "009_FarPointWebSpread/src/htc/ralrano.js", "010_FarPointWebSpreadDesign4/src/fpdesigner.js" })
                {
                    engine.Execute(File.ReadAllText(Path.Combine(root, script)));
                }
                // Builds a grid span inside a form, with a viewport table of two columns and three
                // rows, then initializes the grid and hooks its events. A click on row 1, column 1
                // and a shift+click on row 2, column 1 make the selection.
                engine.Execute(@"window.external = external;
                    function el(tag, attrs, parent) { var e = document.createElement(tag); for (var n in attrs) e.setAttribute(n, attrs[n]); return parent.appendChild(e); }
                    var grid = el('span', { id: id, RalraNo: 'Spread' }, el('form', {}, document)), view = el('table', { id: id + '_viewport' }, grid);
                    [0, 1].forEach(function (c) { el('col', { FpCol: c }, view); });
                    for (var r = 0; r < 3; r++) { var tr = el('tr', { RalraNo: 'r', FpKey: r }, view); el('td', {}, tr); el('td', {}, tr); }
                    grid.style.width = '400px'; the_ralraNo.Init(grid); hookEvents(id);
                    view.rows[1].cells[1].dispatch('click', {}); view.rows[2].cells[1].dispatch('click', { shiftKey: true });");
                Assert.Equal(sheet.RalraNo.ClientID + ",Cell,1,1,2,1,1,1", engine.Evaluate("getSelection(id)").AsString());
                // The designer's update asks the grid to end editing and goes on only on true; a grid of a set size keeps it.
                Assert.Equal("true 400px", engine.Evaluate("grid.EndEdit() + ' ' + (grid.sizeSpread(), grid.style.width)").AsString());
                // The null argument stands in for the mouse-move event that would normally prepare
                // the commands.
                designer.GetType().GetMethod("PrepareCommands", Private).Invoke(designer, new object[] { null });
                string page = null;
                // Any dialog other than StyleEditor is closed unread; for StyleEditor the selected
                // tab is recorded and OK is pressed.
                Assert.Equal("StyleEditor", Dialogs.ShownBy(Item(form, "toolStripButtonTextCellType").PerformClick, editor =>
                {
                    if (editor.Name != "StyleEditor")
                    {
                        editor.Close();
                        return;
                    }
                    page = Dialogs.Find<TabControl>(editor, "tabControl1").SelectedTab.Name;
                    Dialogs.Find<Button>(editor, "buttonOk").PerformClick();
                }));
                Assert.Equal("CellType", page);
                // Only rows 1 and 2 of column 1 become text cells, matching the selection made in
                // the script; rows 0 and 3 keep their cell type.
                Assert.Equal(new[] { false, true, true, false }, Enumerable.Range(0, 4).Select(r => sheet.Cells[r, 1].CellType is TextCellType).ToArray());
                // The designer's Span command selects the spanned cells through the grid.
                engine.Execute("grid.SetSelectedRange(0, 0, 1, 2);");
                Assert.Equal(sheet.RalraNo.ClientID + ",Cell,0,0,1,2,0,0", engine.Evaluate("getSelection(id)").AsString());
                form.Close();
            }
        }

        [Fact]
        public void TheWizardsBarsPageShowsItsNotes()
        {
            // Passing true to CreateInstance allows the page's non-public constructor.
            using (Control page = (Control)Activator.CreateInstance(typeof(DesignerForm).Assembly.GetType("FarPoint.Web.Spread.Design4.Wizard.FpBarsConfig"), true))
            {
                Assert.All(new[] { "Grouping_Note", "CommandBar_Note" }, name => Assert.StartsWith("Note: ", Dialogs.Find<Label>(page, name).Text));
            }
        }

        private static ToolStripItem Item(Form form, string name)
        {
            // Single throws when the name is missing or found more than once, so a renamed or
            // duplicated item fails the test here.
            return Controls(form).OfType<ToolStrip>().ToList()
                .SelectMany(s => s.Items.Cast<ToolStripItem>().ToList()).SelectMany(Flatten).ToList().Single(i => i.Name == name);
        }

        /// <summary>
        /// Depth-first and parent before children; the recursion reaches controls at any depth.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<Control> Controls(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control grandChild in Controls(child))
                {
                    yield return grandChild;
                }
            }
        }

        private static System.Collections.Generic.IEnumerable<ToolStripItem> Flatten(ToolStripItem item)
        {
            yield return item;
            ToolStripMenuItem menu = item as ToolStripMenuItem;
            if (menu != null)
            {
                // Recursing into DropDownItems finds items in submenus at every level.
                foreach (ToolStripItem child in menu.DropDownItems.Cast<ToolStripItem>().ToList().SelectMany(Flatten))
                {
                    yield return child;
                }
            }
        }
    }
}
