using System.Windows.Forms;
using Appearance = FarPoint.Win.Spread.Appearance;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using Xunit;

/// <summary>
/// The editors the edit cell types set up, and a cell type read back from XML. Needs a display: run under xvfb-run -a.
/// </summary>
public class EditorTests
{
    // Its drop-down button opens the sub editor, and so does F4 (the grid's key calls the cell type's ShowSubEditor).
    [Fact]
    public void DropDownEditorOpensItsSubEditor()
    {
        using (Form form = new Form())
        {
            DateTimeCellType date = new DateTimeCellType { DropDownButton = true };
            GeneralEditor editor = (GeneralEditor)date.GetEditorControl(new Appearance(), 1f);
            form.Controls.Add(editor);
            form.Show();
            int opening = 0;
            editor.SubEditorOpening += (s, e) => { opening++; e.Cancel = true; return true; };
            editor.DropDownNotify(null);
            Assert.Equal(1, opening);
            date.ShowSubEditor();
            Assert.Equal(2, opening);
        }
    }

    // The title of a date cell's calendar dialog showing 5 March 2024, the cell type made, set and read under en-US.
    private static string CalendarTitle(System.Action<DateTimeCellType> set)
    {
        System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
        System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
        try
        {
            DateTimeCellType date = new DateTimeCellType();
            set(date);
            GeneralEditor editor = (GeneralEditor)date.GetEditorControl(new Appearance(), 1f);
            editor.SubEditor.SetValue(new System.DateTime(2024, 3, 5));
            return ((Form)editor.SubEditor).Text;
        }
        finally
        {
            System.Threading.Thread.CurrentThread.CurrentCulture = culture;
        }
    }

    // The date cell's calendar dialog titles itself with the date it shows, in the cell type's calendar format.
    [Fact]
    public void CalendarTitleShowsItsDate()
    {
        Assert.Equal("Tuesday, March 5, 2024", CalendarTitle(date => { }));
    }

    // Calendar month names given short of a year are left out, as the day names are: the calendar still opens,
    // with the culture's month names.
    [Fact]
    public void CalendarOpensWithTooFewMonthNames()
    {
        Assert.Equal("Tuesday, March 5, 2024",
            CalendarTitle(date => date.SetCalendarText(null, new[] { "Jan", "Feb" }, null, null, "OK", "Cancel", "Today")));
    }

    [Fact]
    public void FocusPositionReachesTheEditor()
    {
        NumberCellType number = new NumberCellType { FocusPosition = EditorFocusCursorPosition.SelectAll };
        GeneralEditor editor = (GeneralEditor)number.GetEditorControl(new Appearance(), 1f);
        Assert.Equal(EditModeCursorPosition.SelectAll, editor.EditModeCursorPosition);
        number.FocusPosition = EditorFocusCursorPosition.FirstInputPosition;
        number.InitializeEditorControl(editor, new Appearance(), 1f);
        Assert.Equal(EditModeCursorPosition.FirstInputPosition, editor.EditModeCursorPosition);
    }

    [Fact]
    public void EditorTakesTheFocusIntoItsText()
    {
        using (Form form = new Form())
        {
            GeneralEditor editor = (GeneralEditor)new NumberCellType().GetEditorControl(new Appearance(), 1f);
            form.Controls.Add(editor);
            form.Show();
            editor.Focus();
            Assert.True(editor.Controls[0].Focused);
        }
    }

    // A color picker cell type written to XML and read back into a new one.
    private static ColorPickerCellType ColorPickerThroughXml(ColorPickerCellType saved)
    {
        System.IO.StringWriter sw = new System.IO.StringWriter();
        System.Xml.XmlTextWriter w = new System.Xml.XmlTextWriter(sw);
        w.WriteStartElement("root");
        saved.Serialize(w);
        w.WriteEndElement();
        System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
        doc.LoadXml(sw.ToString());
        ColorPickerCellType picker = new ColorPickerCellType();
        picker.Deserialize(new System.Xml.XmlNodeReader(doc.DocumentElement));
        return picker;
    }

    [Fact]
    public void ColorPickerSavedToXmlKeepsItsSettings()
    {
        ColorPickerCellType picker = ColorPickerThroughXml(new ColorPickerCellType { CustomColors = new[] { 255, 65280 }, Caption = "Pick", BoxWidth = 33 });
        Assert.Equal(new[] { 255, 65280 }, picker.CustomColors);
        Assert.Equal("Pick", picker.Caption);
        Assert.Equal(33, picker.BoxWidth);
    }

    // Opening the editor of a bar code cell measured in millimetres leaves the cell's own sizes as they were.
    [Fact]
    public void BarCodeEditorLeavesTheCellsSizes()
    {
        BarCodeCellType barCode = new BarCodeCellType();
        barCode.Unit = FarPoint.Win.Spread.CellType.BarCode.Unit.Millimeter;
        barCode.BarSize = new FarPoint.Win.Spread.CellType.BarCode.BarSize("20", "10");
        barCode.ModuleSize = new FarPoint.Win.Spread.CellType.BarCode.ModuleSize("1", "2");
        string barSize = barCode.BarSize.ToString(), moduleSize = barCode.ModuleSize.ToString();
        using (Control editor = barCode.GetEditorControl(new Appearance(), 1f))
        {
            Assert.Equal(barSize, barCode.BarSize.ToString());
            Assert.Equal(moduleSize, barCode.ModuleSize.ToString());
        }
    }

    // A color picker that takes any color keeps that setting through an XML save and load.
    [Fact]
    public void ColorPickerSavedToXmlKeepsAnyColor()
    {
        ColorPickerCellType picker = ColorPickerThroughXml(new ColorPickerCellType { AnyColor = true });
        Assert.True(picker.AnyColor);
    }

    // Unticking an element in the status bar's menu tells the bar once the element is hidden.
    [Fact]
    public void StatusBarMenuTellsTheElementsNewVisibility()
    {
        using (var bar = (FpStatusBar)System.Activator.CreateInstance(typeof(FpStatusBar), true))
        {
            var sum = new FpStatusBarSumElement();
            bar.Elements.Add(sum);
            bool? seen = null;
            bar.ElementVisibleChanged += (sender, e) => seen = sum.Visible;
            ((ToolStripMenuItem)bar.ContextMenuStrip.Items[0]).Checked = !sum.Visible;
            Assert.Equal(sum.Visible, seen);
        }
    }
}
