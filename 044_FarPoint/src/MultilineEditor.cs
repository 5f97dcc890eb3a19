/*
 * Multiline formula text box with a forced vertical scroll bar that starts with a commit pending
 * and raises text changes through RaiseTextChangedBase.
 */
using System;
using System.Windows.Forms;

internal class MultilineEditor : DropDownFormulaTextBox
{
  public MultilineEditor() : base(1f)
  {
    this.ScrollBars = RichTextBoxScrollBars.ForcedVertical;
    this.Multiline = true;
    this.IsCommitPending = true;
  }

  protected override void OnTextChanged(EventArgs e)
  {
    RaiseTextChangedBase(e); 
  }
}
