/*
 * Edits a formula-based conditional formatting rule inside a ConditionalFormatEditForm, using one
 * label above one formula text box. The constructor builds that layout, then loads settings from
 * the form's owner spread and, if one is given, from an existing rule. GetRule and
 * CreateDefaultRule both start from a new rule with formula "=0". GetRule then rewrites that
 * formula from the text box through ApplyRule. Enter and Leave on the text box are passed on to
 * the edit form, which tracks the active reference box.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using FarPoint.CalcEngine;
using FarPoint.Win.Spread.Design;

namespace FarPoint.Win.Spread
{
    internal class FormulaRuleEditor : FormatCellsRuleEditor
    {
        private System.ComponentModel.IContainer components;

        protected TableLayoutPanel formulaLayout;

        private ModelessTextBox formulaTextBox;



        public FormulaRuleEditor(ConditionalFormatEditForm editForm)
            : base(editForm)
        {
            InitializeComponent();
            InitializeText();
            // Loading runs only when an owner spread exists; the formula branch of the override
            // applies only if that object is a FormulaConditionalFormattingRule.
            if (editForm != null && editForm.OwnerSpread != null)
            {
                LoadRuleLegacy(editForm.OwnerSpread);
            }
        }

        public FormulaRuleEditor(ConditionalFormatEditForm editForm, FormulaConditionalFormattingRule rule)
            : this(editForm)
        {
            // This runs after the chained constructor, so the given rule's values overwrite
            // anything loaded from the owner spread.
            LoadRuleLegacy(rule);
        }

        #region inner event handler

        private void OnFormulaTextBoxEnter(object sender, EventArgs e)
        {
            // The cast holds because these handlers are attached only to formulaTextBox.
            EditForm.OnTextBoxEnter((ModelessTextBox)sender);
        }
        private void OnFormulaTextBoxLeave(object sender, EventArgs e)
        {
            EditForm.OnTextBoxSelectionDone((ModelessTextBox)sender);
        }
        #endregion
        #region private method

        private void InitializeText()
        {
            MainLabel.Text = SpreadResources.ResourceStrings2.GetString("CFUseFormatRuleEditor.MainLabel");
        }

        protected override void LoadRuleLegacy(IConditionalFormattingRule rule)
        {
            base.LoadRuleLegacy(rule);
            if (rule != null && rule is FormulaConditionalFormattingRule)
            {
                FormulaConditionalFormattingRule formulaRule = (FormulaConditionalFormattingRule)rule;
                // The text box shows the stored Formula with a leading "=" added.
                formulaTextBox.Text = "=" + formulaRule.Formula;
            }
        }

        protected override void ApplyRule(IConditionalFormattingRule rule)
        {
            base.ApplyRule(rule);
            if (rule != null && rule is FormulaConditionalFormattingRule)
            {
                FormulaConditionalFormattingRule value = (FormulaConditionalFormattingRule)rule;
                string referencedRange = string.Empty;
                object obj = null;
                // References are updated before the text is read, so every branch below sees the
                // updated text.
                EditForm.UpdateFormulaReference(formulaTextBox);
                object parsedValue = ConditionalFormattingUtils.ParseNumberOrString(formulaTextBox.Text);
                // Numeric text is used as it is: "5" becomes "=5".
                if (CalcConvert.IsNumber(parsedValue))
                {
                    value.Formula = "=" + formulaTextBox.Text;
                    return;
                }
                ConditionalFormattingUtils.GetFormulaAndValue(EditForm.ActiveInnerTextBox, EditForm.StartSheet2, rule, formulaTextBox.Text, out referencedRange, out obj);
                // When the text resolves to a range reference, that reference becomes the formula,
                // e.g. "=A1".
                if (!string.IsNullOrEmpty(referencedRange))
                {
                    value.Formula = "=" + referencedRange;
                    return;
                }
                // Text already wrapped in single double-quotes gets extra quotes: "abc" in quotes
                // becomes ="""abc""".
                if (formulaTextBox.Text.StartsWith("\"") && formulaTextBox.Text.EndsWith("\"") && !formulaTextBox.Text.StartsWith("\"\"") && !formulaTextBox.Text.EndsWith("\"\""))
                {
                    value.Formula = "=\"\"" + formulaTextBox.Text + "\"\"";
                    return;
                }
                // Any other text becomes a string literal: abc becomes ="abc".
                value.Formula = "=\"" + formulaTextBox.Text + "\"";
            }
        }

        protected override void Dispose(bool disposing)
        {
            // components is never assigned in InitializeComponent, so the null check keeps Dispose
            // from failing.
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Moves the base MainLabel into row 0 and the text box into row 1 of formulaLayout, then
        /// places formulaLayout in cell (0,0) of MainLayout.
        /// </summary>
        private void InitializeComponent()
        {
            this.formulaLayout = new TableLayoutPanel();
            this.formulaTextBox = new ModelessTextBox();
            this.SuspendLayout();
            this.MainLayout.SuspendLayout();
            this.formulaLayout.SuspendLayout();

            this.formulaTextBox.Dock = DockStyle.Fill;
            this.formulaTextBox.DisableText = "";
            this.formulaTextBox.IsCompact = false;
            this.formulaTextBox.LastText = "";
            this.formulaTextBox.Name = "txtFormula";
            this.formulaTextBox.Size = new Size(300, 21);
            this.formulaTextBox.TabIndex = 54;
            this.formulaTextBox.Enter += new EventHandler(this.OnFormulaTextBoxEnter);
            this.formulaTextBox.Leave += new EventHandler(this.OnFormulaTextBoxLeave);
            this.formulaTextBox.AutoExcludeSheetName = true;
            this.formulaTextBox.PreferModifyRangeReference = false;
            this.formulaLayout.AutoSize = true;
            this.formulaLayout.AutoSizeMode = AutoSizeMode.GrowOnly;
            this.formulaLayout.Dock = DockStyle.Fill;
            this.formulaLayout.ColumnCount = 1;
            this.formulaLayout.ColumnStyles.Add(new ColumnStyle());
            this.formulaLayout.Controls.Add(this.MainLabel, 0, 0);
            this.formulaLayout.Controls.Add(this.formulaTextBox, 0, 1);
            this.formulaLayout.Name = "tblCFUseFomula";
            this.formulaLayout.RowCount = 2;
            this.formulaLayout.RowStyles.Add(new RowStyle());
            this.formulaLayout.RowStyles.Add(new RowStyle());
            this.formulaLayout.TabIndex = 0;
            this.MainLayout.AutoSize = true;
            this.MainLayout.AutoSizeMode = AutoSizeMode.GrowOnly;
            this.MainLayout.Controls.Add(this.formulaLayout, 0, 0);

            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowOnly;
            base.AutoScaleDimensions = new SizeF(96f, 96f);
            base.AutoScaleMode = AutoScaleMode.Dpi;
            this.formulaLayout.ResumeLayout(false);
            this.formulaLayout.PerformLayout();
            this.MainLayout.ResumeLayout(false);
            this.MainLayout.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
            this.Name = "ConditionalFormatUseFormulaRuleEditor";
        }
        #endregion

        #endregion

        #region override method

        public override IConditionalFormattingRule GetRule()
        {
            // An empty formula is rejected with a localized message before any rule is built.
            if (string.IsNullOrEmpty(this.formulaTextBox.Text))
            {
                throw new ArgumentNullException(string.Empty, SpreadResources.ResourceStrings2.GetString("ConditionalFormattingValue.EnterFormulaInvalid"));
            }
            FormulaConditionalFormattingRule formulaConditionalFormattingRule = new FormulaConditionalFormattingRule("=0", true);
            // StopIfTrue is copied only when the owner spread implements the stop-if-true
            // interface; otherwise the rule keeps its constructor value.
            if (this.EditForm.OwnerSpread is IStopablePrePaintConditionalFormattingRule)
            {
                ((IStopablePrePaintConditionalFormattingRule)formulaConditionalFormattingRule).StopIfTrue = ((IStopablePrePaintConditionalFormattingRule)this.EditForm.OwnerSpread).StopIfTrue;
            }
            this.ApplyRule(formulaConditionalFormattingRule);
            return formulaConditionalFormattingRule;
        }

        public override IConditionalFormattingRule CreateDefaultRule()
        {
            // The default rule is passed to SaveRule, not ApplyRule, so its formula is not taken
            // from the text box here.
            IConditionalFormattingRule formulaConditionalFormattingRule = new FormulaConditionalFormattingRule("=0", true);
            this.SaveRule(formulaConditionalFormattingRule);
            return formulaConditionalFormattingRule;
        }
        #endregion override method
    }

}
