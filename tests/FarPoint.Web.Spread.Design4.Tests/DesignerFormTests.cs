using System.Linq;
using System.Windows.Forms;

using Xunit;

namespace FarPoint.Web.Spread.Design4.Tests
{
    public class DesignerFormTests
    {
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
                ToolStripItem toolStripItem = Controls(form).OfType<ToolStrip>().ToList()
                    .SelectMany(s => s.Items.Cast<ToolStripItem>().ToList()).SelectMany(Flatten).ToList().Single(i => i.Name == item);
                Assert.Equal(dialog, Dialogs.ShownBy(toolStripItem.PerformClick));
                form.Close();
            }
        }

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
                foreach (ToolStripItem child in menu.DropDownItems.Cast<ToolStripItem>().ToList().SelectMany(Flatten))
                {
                    yield return child;
                }
            }
        }
    }
}
