using System;
using System.ComponentModel;
using System.Windows.Forms;
using FarPoint.Win.Spread;

/// <summary>
/// Panel of the "format only cells that contain" rules: the main label over a row that starts
/// with the check type combo (cell value, specific text, dates occurring, blanks, no blanks,
/// errors, no errors); the derived panels add their own controls after it in TableLayout. Picking
/// a check type raises FormatStyleChanged with the item's text, so the edit form can switch to
/// the panel of that check type.
/// </summary>
internal class CellsRuleEditor : FormatCellsRuleEditor
{
    internal static string CellValuesText = SpreadResources.ResourceStrings2.GetString("CFCellsRuleEditor.CellValues");
    internal static string SpecificText = SpreadResources.ResourceStrings2.GetString("CFCellsRuleEditor.SpecificText");
    internal static string DatesOccurringText = SpreadResources.ResourceStrings2.GetString("CFCellsRuleEditor.DatesOccurring");
    internal static string BlanksText = SpreadResources.ResourceStrings2.GetString("CFCellsRuleEditor.Blanks");
    internal static string NoBlanksText = SpreadResources.ResourceStrings2.GetString("CFCellsRuleEditor.NoBlanks");
    internal static string ErrorsText = SpreadResources.ResourceStrings2.GetString("CFCellsRuleEditor.Errors");
    internal static string NoErrorsText = SpreadResources.ResourceStrings2.GetString("CFCellsRuleEditor.NoErrors");

    protected NameStyleComboBox CheckTypeCombo;
    protected TableLayoutPanel TableLayout;

    [Description("FormatStyleChanged event")]
    [Category("Behavior")]
    public event RequestHandler FormatStyleChanged;

    public CellsRuleEditor(ConditionalFormatEditForm editForm)
        : base(editForm)
    {
        this.CheckTypeCombo = new NameStyleComboBox();
        this.TableLayout = new TableLayoutPanel();
        this.SuspendLayout();
        this.MainLayout.SuspendLayout();
        this.TableLayout.SuspendLayout();

        this.CheckTypeCombo.DropDownStyle = ComboBoxStyle.DropDownList;
        this.CheckTypeCombo.DrawMode = DrawMode.OwnerDrawFixed;
        this.CheckTypeCombo.FormattingEnabled = true;
        this.CheckTypeCombo.Anchor = AnchorStyles.Top;
        this.CheckTypeCombo.Name = "cmbCheckType";
        this.CheckTypeCombo.Size = new System.Drawing.Size(120, 21);
        this.CheckTypeCombo.TabIndex = 1;
        this.CheckTypeCombo.Items.AddRange(new object[] { CellValuesText, SpecificText, DatesOccurringText, BlanksText, NoBlanksText, ErrorsText, NoErrorsText });

        this.TableLayout.AutoSize = true;
        this.TableLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.TableLayout.Dock = DockStyle.Top;
        this.TableLayout.ColumnCount = 3;
        this.TableLayout.ColumnStyles.Add(new ColumnStyle());
        this.TableLayout.ColumnStyles.Add(new ColumnStyle());
        this.TableLayout.ColumnStyles.Add(new ColumnStyle());
        this.TableLayout.RowCount = 2;
        this.TableLayout.RowStyles.Add(new RowStyle());
        this.TableLayout.RowStyles.Add(new RowStyle());
        this.TableLayout.Controls.Add(this.MainLabel, 0, 0);
        this.TableLayout.SetColumnSpan(this.MainLabel, 5);
        this.TableLayout.Controls.Add(this.CheckTypeCombo, 0, 1);
        this.TableLayout.Name = "tblCellsRule";
        this.TableLayout.TabIndex = 98;
        this.MainLayout.Controls.Add(this.TableLayout, 0, 0);

        this.TableLayout.ResumeLayout(false);
        this.TableLayout.PerformLayout();
        this.MainLayout.ResumeLayout(false);
        this.MainLayout.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();

        // Hooked after the items are in, so the derived panel's own preselection (its check type)
        // is the first change, made while the form has not subscribed yet.
        this.CheckTypeCombo.SelectedIndexChanged += this.OnCheckTypeChanged;
    }

    protected virtual void OnFormatStyleChanged(FormatStyleEventArgs e)
    {
        if (this.FormatStyleChanged != null)
        {
            this.FormatStyleChanged(this, e);
        }
    }

    /// <summary>
    /// A panel edits one check type, so any other choice asks the form for the panel of that
    /// choice.
    /// </summary>
    protected virtual void OnCheckTypeChanged(object sender, EventArgs e)
    {
        this.OnFormatStyleChanged(new FormatStyleEventArgs((string)this.CheckTypeCombo.SelectedItem));
    }
}
