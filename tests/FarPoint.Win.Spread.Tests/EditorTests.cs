using System.Windows.Forms;
using Appearance = FarPoint.Win.Spread.Appearance;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using Xunit;

/// <summary>
/// Issue 37: the editors the edit cell types set up. Needs a display: run under xvfb-run -a.
/// </summary>
public class EditorTests
{
    [Fact]
    public void DropDownEditorOpensItsSubEditor()
    {
        using (Form form = new Form())
        {
            GeneralEditor editor = (GeneralEditor)new DateTimeCellType { DropDownButton = true }.GetEditorControl(new Appearance(), 1f);
            form.Controls.Add(editor);
            form.Show();
            bool opening = false;
            editor.SubEditorOpening += (s, e) => { opening = true; e.Cancel = true; return true; };
            editor.DropDownNotify(null);
            Assert.True(opening);
        }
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
}
