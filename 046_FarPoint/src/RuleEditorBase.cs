using System.Windows.Forms;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;

/// <summary>
/// Base of the rule editor panels shown in the conditional format edit form. The form loads a
/// rule into the current panel, seeds it with the style and gradient fill of the rule, and on OK
/// asks the panel for the edited rule and its style. Every hook is empty here, so a panel
/// overrides only what it edits.
/// </summary>
internal class RuleEditorBase : UserControl
{
    /// <summary>
    /// The edit form that hosts this panel; it gives the spread, the sheet and the rule being
    /// edited.
    /// </summary>
    protected internal ConditionalFormatEditForm EditForm;

    public RuleEditorBase(ConditionalFormatEditForm editForm)
    {
        this.EditForm = editForm;
    }

    /// <summary>
    /// Loads a rule into the panel; by default through LoadRuleLegacy.
    /// </summary>
    public virtual void LoadRule(IConditionalFormattingRule rule)
    {
        this.LoadRuleLegacy(rule);
    }

    protected virtual void LoadRuleLegacy(IConditionalFormattingRule rule)
    {
    }

    /// <summary>
    /// Writes the panel's settings into a rule, ignoring what the panel does not edit.
    /// </summary>
    public virtual void SaveRule(IConditionalFormattingRule rule)
    {
    }

    /// <summary>
    /// Writes the panel's settings into a rule of the kind the panel edits.
    /// </summary>
    protected virtual void ApplyRule(IConditionalFormattingRule rule)
    {
    }

    /// <summary>
    /// The rule as edited, asked for when the form's OK button is pressed.
    /// </summary>
    public virtual IConditionalFormattingRule GetRule()
    {
        return null;
    }

    /// <summary>
    /// A rule of the kind this panel edits, built from its current settings; the form keeps it
    /// when another panel replaces this one, so the next panel can start from it.
    /// </summary>
    public virtual IConditionalFormattingRule CreateDefaultRule()
    {
        return null;
    }

    public virtual void SetStyle(StyleFormat style)
    {
    }

    public virtual StyleFormat GetStyle()
    {
        return StyleFormat.Empty;
    }

    public virtual void SetGradientFill(GradientFillEffect fill)
    {
    }

    public virtual GradientFillEffect GetGradientFill()
    {
        return GradientFillEffect.Empty;
    }
}
