/*
 * An editor panel for a formula-based conditional formatting rule, built around a single text box.
 * LoadRule shows the rule's formula with a leading "=". SaveRule turns the text back into a
 * formula. Numbers are kept as they are, other text is resolved through
 * ConditionalFormattingUtils.m_ab, and text that resolves to nothing becomes a quoted string
 * literal. CreateRule starts from "=0", copies StopIfTrue from the host's current rule, and then
 * saves the text into the new rule.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.CalcEngine;


internal class FormulaRuleEditor : RuleEditorBase
{

	#region Constructor

	/// <summary>
	/// This loads the host's p_e rule when there is one. The second constructor then loads its own
	/// rule on top of it.
	/// </summary>
	public FormulaRuleEditor(RuleEditorHost ctrl) : base(ctrl)
	{
		InitializeComponent();
		LocalizeControl();
		if (ctrl != null && ctrl.p_e != null)
		{
			LoadRule(ctrl.p_e);
		}
	}

	public FormulaRuleEditor(RuleEditorHost spreadView, FormulaConditionalFormattingRule rule) : this(spreadView)
	{
		LoadRule(rule);
	}

	#endregion

	#region Events

	private void OntbFormulaEnter(object sender, System.EventArgs e)
	{
		this._hw.m_n((ModelessTextBox)sender);
	}

	private void OntbFormulaLeave(object sender, System.EventArgs e)
	{
		this._hw.m_o((ModelessTextBox)sender);
	}

	#endregion

	#region Localize Control

	private void LocalizeControl()
	{
		this._db.Text = _ha.m_a("CFUseFormatRuleEditor.MainLabel");
	}

	#endregion

	#region Provide data

	protected override void LoadRule(IConditionalFormattingRule rule)
	{
		base.LoadRule(rule);
		if (rule != null)
		{
			if (rule is FormulaConditionalFormattingRule)
			{
				FormulaConditionalFormattingRule formulaRule = (FormulaConditionalFormattingRule)rule;
				this.txtFormula.Text = "="+formulaRule.Formula;
			}
		}
	}

	protected override void SaveRule(IConditionalFormattingRule rule)
	{

		base.SaveRule(rule);

		if (rule != null)
		{
			if (rule is FormulaConditionalFormattingRule)
			{
				FormulaConditionalFormattingRule formulaRule = (FormulaConditionalFormattingRule)rule;

				string tempFully = string.Empty;
				object tempResult = null;
				// Runs before the text is read, so the parsing below sees the text as it is after
				// this call.
				this._hw.m_m(txtFormula);
				object tryValue = ConditionalFormattingUtils.ParseNumberOrString(txtFormula.Text);

				// Numeric text is stored directly, so "5" becomes "=5".
				if (CalcConvert.IsNumber(tryValue))
				{
					formulaRule.Formula = "=" + txtFormula.Text;
					return;
				}
				else
				{
					ConditionalFormattingUtils.m_ab(this._hw.p_a, _hx, rule, this.txtFormula.Text, out tempFully, out tempResult);
				}

				// A non-empty resolved formula from m_ab takes precedence over quoting.
				if (!string.IsNullOrEmpty(tempFully))
				{
					formulaRule.Formula = "=" + tempFully.ToString();
					return;
				}
				else
				{
					// Text already wrapped in single double quotes gets another pair on each side,
					// so "abc" typed with its quotes becomes ="""abc""". Plain abc becomes ="abc".
					if (txtFormula.Text.StartsWith("\"") && txtFormula.Text.EndsWith("\"") && !txtFormula.Text.StartsWith("\"\"") && !txtFormula.Text.EndsWith("\"\""))
					{
						formulaRule.Formula = "=\"\"" + txtFormula.Text + "\"\"";
					}
					else
					{
						formulaRule.Formula = "=\"" + txtFormula.Text + "\"";
					}
				}
			}
		}
	}

	/// <summary>
	/// Empty text throws ArgumentNullException with an empty parameter name and a localized
	/// message.
	/// </summary>
	public override IConditionalFormattingRule CreateRule()
	{
		if (string.IsNullOrEmpty(txtFormula.Text))
		{
			throw new ArgumentNullException(string.Empty, ConditionalFormattingResources._a.GetString("ConditionalFormattingValue.EnterFormulaInvalid"));
		}

		FormulaConditionalFormattingRule result = new FormulaConditionalFormattingRule("=0", true);
		// StopIfTrue is copied only when the host's current rule supports it.
		if (_hw.p_e is IStopablePrePaintConditionalFormattingRule)
		{
			((IStopablePrePaintConditionalFormattingRule)result).StopIfTrue = ((IStopablePrePaintConditionalFormattingRule)_hw.p_e).StopIfTrue;
		}

		this.SaveRule(result);
		return result;
	}

	/// <summary>
	/// The rule always starts as "=0" and is then passed to khq, not SaveRule, so the text box is
	/// not read.
	/// </summary>
	public override IConditionalFormattingRule CreateDefaultRule()
	{
		IConditionalFormattingRule result = new FormulaConditionalFormattingRule("=0", true);
		this.khq(result);
		return result;
	}

	#endregion

	#region Dispose

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	#endregion

	#region Generate UI code

	/// <summary>
	/// A one-column, two-row table with the label above the text box, placed in cell (0,0) of _dr.
	/// </summary>
	private void InitializeComponent()
	{
		this.formulaLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
		this.txtFormula = new FarPoint.Win.Spread.ModelessTextBox();

		this.SuspendLayout();
		this._dr.SuspendLayout();

		this.formulaLayoutPanel.SuspendLayout();

		this.txtFormula.Dock = DockStyle.Fill;
		this.txtFormula.DisableText = "";
		this.txtFormula.IsCompact = false;
		this.txtFormula.LastText = "";
		this.txtFormula.Name = "txtFormula";
		this.txtFormula.Size = new System.Drawing.Size(300, 21);
		this.txtFormula.TabIndex = 54;
		this.txtFormula.Enter += new System.EventHandler(this.OntbFormulaEnter);
		this.txtFormula.Leave += new System.EventHandler(this.OntbFormulaLeave);
		this.txtFormula.AutoExcludeSheetName = true;
		this.txtFormula.PreferModifyRangeReference = false;

		// 
		// tblCFUseFomula
		// 
		this.formulaLayoutPanel.AutoSize = true;
		this.formulaLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		this.formulaLayoutPanel.Dock = DockStyle.Fill;
		this.formulaLayoutPanel.ColumnCount = 1;
		this.formulaLayoutPanel.ColumnStyles.Add(new ColumnStyle());
		this.formulaLayoutPanel.Controls.Add(this._db, 0, 0);
		this.formulaLayoutPanel.Controls.Add(this.txtFormula, 0, 1);
		this.formulaLayoutPanel.Name = "tblCFUseFomula";
		this.formulaLayoutPanel.RowCount = 2;
		this.formulaLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.formulaLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.formulaLayoutPanel.TabIndex = 0;

		this._dr.AutoSize = true;
		this._dr.AutoSizeMode = AutoSizeMode.GrowAndShrink;

		this._dr.Controls.Add(this.formulaLayoutPanel, 0, 0);

		// 
		// ConditionalFormatUseFormulaRuleEditor
		//
		this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;

		this.AutoSize = true;
		this.AutoSizeMode = AutoSizeMode.GrowAndShrink;

		this.formulaLayoutPanel.ResumeLayout(false);
		this.formulaLayoutPanel.PerformLayout();

		this._dr.ResumeLayout(false);
		this._dr.PerformLayout();

		this.ResumeLayout(false);
		this.PerformLayout();
		this.Name = "ConditionalFormatUseFormulaRuleEditor";
	}

	#endregion

	#region Private fields

	System.ComponentModel.IContainer components = null;
	protected System.Windows.Forms.TableLayoutPanel formulaLayoutPanel;
	FarPoint.Win.Spread.ModelessTextBox txtFormula;


	#endregion

}
