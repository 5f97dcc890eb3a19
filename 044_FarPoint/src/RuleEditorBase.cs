/*
 * Base user control for conditional-formatting rule editors: it keeps the host context and that
 * context's active sheet, and offers virtual hooks for style, gradient and rule changes whose
 * defaults do nothing or return null or the empty style and gradient, for subclasses to override.
 * It also tracks a DPI scale factor, starting as the auto-scale width over 96 and replaced by the
 * width factor passed on each rescale.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;
using Font = System.Drawing.Font;

internal class RuleEditorBase : System.Windows.Forms.UserControl
{
	protected internal RuleEditorContext Host;

	internal float DpiScale;

	protected SheetView ActiveSheetView;

	private IContainer components;

	private RuleEditorBase()
	{
		InitializeComponent();
		DpiScale = base.CurrentAutoScaleDimensions.Width / 96f;
	}

	public RuleEditorBase(RuleEditorContext a)
		: this()
	{
		Host = a;
		ActiveSheetView = a?.ActiveSheet;
	}

	public virtual void ApplyStyleFormat(StyleFormat a)
	{
	}

	public virtual void ApplyGradientFill(GradientFillEffect a)
	{
	}

	public virtual void HandleRuleAdded(IConditionalFormattingRule a)
	{
	}

	public virtual void HandleRuleRemoved(IConditionalFormattingRule a)
	{
	}

	public virtual IConditionalFormattingRule CreateRule()
	{
		return null;
	}

	protected virtual void OnRuleApplied(IConditionalFormattingRule a)
	{
	}

	protected virtual void OnRuleReverted(IConditionalFormattingRule a)
	{
	}

	public virtual IConditionalFormattingRule GetCurrentRule()
	{
		return null;
	}

	public virtual StyleFormat GetStyleFormat()
	{
		return StyleFormat.Empty;
	}

	public virtual GradientFillEffect GetGradientFill()
	{
		return GradientFillEffect.Empty;
	}

	protected override void ScaleControl(SizeF a, BoundsSpecified b)
	{
		base.ScaleControl(a, b);
		DpiScale = a.Width;
	}

	/// <summary>
	/// Disposes the font set in InitializeComponent together with the component container.
	/// </summary>
	protected override void Dispose(bool a)
	{
		if (a && components != null)
		{
			Font.Dispose();
			components.Dispose();
		}
		base.Dispose(a);
	}

	private void InitializeComponent()
	{
		Font = new Font("Meiryo UI", 9f);
		components = new System.ComponentModel.Container();
	}
}
