/*
 * Edits a between-values conditional formatting rule. Two modeless text boxes hold the lower and
 * upper bounds, and a combo box picks the style. Each text edit, selection change or style pick
 * runs Binding, which turns each box's text into a literal value or a formula on the rule and
 * registers cf so the sheet previews it. Open seeds the boxes with defaults a quarter and three
 * quarters of the way between the target ranges' minimum and maximum. OK validates both bounds,
 * sets isLoaded and closes, so FormClosing commits through an undo action; a close with isLoaded
 * false removes cf from the active sheet instead. Styling depends on LegacyBehaviors.Style: a
 * StyleFormat plus gradient fill when it is clear, otherwise a NamedStyle copied onto the rule.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Resources;
using GrapeCity.Spreadsheet;
using FarPoint.Win.Spread.Model;
using FarPoint.CalcEngine;
using FarPoint.Win.Spread.Design;
using FarPoint.Win.Spread.CellType;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Win.ConditionalFormatting;
using FontStyle = System.Drawing.FontStyle;
using ICellType = FarPoint.Win.Spread.CellType.ICellType;
namespace FarPoint.Win.Spread
{
    class ConditionalBetweenDialog : ConditionalFormatForm
    {  
        /// <summary>
        /// Text of the combo's custom-format entry, read from resources in InitSkin; selecting the
        /// item whose text equals it opens a format dialog instead of applying a preset style.
        /// </summary>
        string cutsomItem;
        ConditionalFormatting cf;
        IConditionalFormattingRule cr;
        /// <summary>
        /// Cell type shared by the target ranges, or null when there is none; GetBeginValues sets
        /// it to format the default lower bound, and it is passed to ResolveFormulaAndValue when
        /// either box is parsed.
        /// </summary>
        ICellType firstCT = null;
        ICellType secondCT = null;
        /// <summary>
        /// Style applied when LegacyBehaviors.Style is clear; it comes from the selected preset or
        /// the format dialog, and is passed by ref so the rule's existing formatting can be copied
        /// back into it.
        /// </summary>
        StyleFormat sf;
        /// <summary>
        /// Gradient fill paired with sf; it is replaced only when the format dialog reports a
        /// gradient fill.
        /// </summary>
        GradientFillEffect vgf;
        /// <summary>
        /// Named style used in legacy mode; Binding looks it up from the combo text, and choosing a
        /// preset clears it so the next Binding finds the new one.
        /// </summary>
        NamedStyle nameStyle = null;
        /// <summary>
        /// Font style from the legacy format dialog, applied to the rule in place of the named
        /// style's own font.
        /// </summary>
        SpreadFontStyle tempfontstyle = null;

        private IContainer components;
        ModelessTextBox beginTextBox;
        ModelessTextBox endTextBox;
        Label lbDesc;
        private Label label2;
        NameStyleComboBox cbNameStyle;
        private Label label3;
        private Button btCancel;
        private Button button2;
        private TableLayoutPanel tblControls;
        private TableLayoutPanel tblOkCancel;
        private TableLayoutPanel tableLayoutPanelMain;

        /// <summary>
        /// Stores the formatting and rule that Binding updates and hooks TextEdited on both boxes
        /// so each edit refreshes the preview; FormClosing removes these handlers, which works
        /// because delegates for the same method on the same instance compare equal.
        /// </summary>
        public ConditionalBetweenDialog(RalraNo spread, ConditionalFormatting cf, IConditionalFormattingRule cr)
            : base(spread, false)
        {
            InitializeComponent();

            this.cf = cf;
            this.cr = cr;
            this.beginTextBox.AutoExcludeSheetName = true;
            this.endTextBox.AutoExcludeSheetName = true;
            this.beginTextBox.PreferModifyRangeReference = false;
            this.endTextBox.PreferModifyRangeReference = false;
            this.beginTextBox.TextEdited += new EventHandler(TextBox_TextChanged);
            this.endTextBox.TextEdited += new EventHandler(TextBox_TextChanged);
            this.InitSkin();
        }

        void TextBox_TextChanged(object sender, EventArgs e)
        {
            Binding();
        }

        /// <summary>
        /// Leaves cf and cr null and attaches no TextEdited handlers, so typing alone does not run
        /// Binding.
        /// </summary>
        public ConditionalBetweenDialog(RalraNo spread)
            : base(spread, false)
        {
            InitializeComponent();

            this.beginTextBox.AutoExcludeSheetName = true;
            this.endTextBox.AutoExcludeSheetName = true;
            this.beginTextBox.PreferModifyRangeReference = false;
            this.endTextBox.PreferModifyRangeReference = false;
            this.InitSkin();
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Form.Load"/> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
        protected override void OnLoad(EventArgs e)
        {
            // Set before base.OnLoad so it is already on when the Load event is raised.
            this.SyncTextOnSelectionEnabled = true;
            base.OnLoad(e);
        }

        private void InitSkin()
        {
            ResourceManager res = SpreadResources.ResourceStrings2;
            this.Text = res.GetString("ConditionalBetweenForm.Title");
            this.label2.Text = res.GetString("Label.And");
            this.label3.Text = res.GetString("Label.With");
            this.button2.Text = res.GetString("Button.OK");
            this.btCancel.Text = res.GetString("Button.Cancel");
            cutsomItem = res.GetString("ConditionalBetweenForm.CutsomFormat");
        }
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (this.spread != null)
            {
                // Keeps the active view taking cell selections while this dialog is shown.
                this.spread.ActiveView.IsModelessSelecting = true;
            }
        }

        /// <summary>
        /// isLoaded is true only after OK passed validation, in which case RefreshRules commits;
        /// otherwise the previewed formatting is removed. On an exception the message is shown and
        /// the close is cancelled, so the dialog stays open with its handlers attached.
        /// </summary>
        void ConditionalBetweenForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                if (this.isLoaded)
                {
                    RefreshRules();
                }
                else if (this.activeSheet != null)
                {
                    if (this.activeSheet.ConditionalFormatting.Contains(cf))
                    {
                        this.activeSheet.ConditionalFormatting.Remove(cf);
                    }
                }
                // Reached on every successful close, so later selection changes no longer rebind
                // this dialog's rule.
                spread.Invalidate();
                this.beginTextBox.TextEdited -= new EventHandler(TextBox_TextChanged);
                this.endTextBox.TextEdited -= new EventHandler(TextBox_TextChanged);
                spread.SelectionChanged -= new SelectionChangedEventHandler(spread_SelectionChanged);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                e.Cancel = true;
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
        }

        /// <summary>
        /// base.Open runs ahead of the default-value helpers that read startSheet, targetRanges and
        /// the min/max fields; the boxes are filled before Binding so CanApply sees text, and the
        /// style list is filled so Binding can resolve the selected name.
        /// </summary>
        public override void Open(RalraNo spread, string cfDescription, string ruleDesc, Slot type, CellRange[] cellRanges)
        {
            base.Open(spread, cfDescription, ruleDesc, type, cellRanges);
            this.spread.SelectionChanged += new SelectionChangedEventHandler(spread_SelectionChanged);
            this.lbDesc.Text = ruleDesc;
            this.beginTextBox.Text = GetBeginValues();
            this.endTextBox.Text = GetEndValues();
            FillStyleComboBox(cbNameStyle, cutsomItem, this.spread);
            Binding();
            // Clears the flag that cbNameStyle_SelectedIndexChanged checks, so later selections
            // are handled.
            this.isEnabled = false;
        }

        /// <summary>
        /// Both bounds must be non-empty; whitespace-only text passes this check.
        /// </summary>
        protected override bool CanApply()
        {
            if (string.IsNullOrEmpty(beginTextBox.Text))
                return false;
            if (string.IsNullOrEmpty(this.endTextBox.Text))
                return false;
            return true;
        }

        /// <summary>
        /// Ignored while hidden; otherwise old preview formats are cleared, the rule is rebuilt for
        /// the new selection and the sheet is repainted.
        /// </summary>
        private void spread_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.Visible)
            {
                base.ClearConditionalFormats2();
                Binding();
                this.spread.Invalidate();
            }
        }

        /// <summary>
        /// Decides whether one box's text becomes a literal (value set, isFormula false) or a
        /// formula (formulasText set, isFormula true); a resolved formula that itself parses as a
        /// literal is stored as that literal, otherwise it is converted to display form.
        /// </summary>
        private void GetValueFromText(string text, out object value, out string formulasText, out bool isFormula)
        {
            value = null;
            formulasText = string.Empty;
            isFormula = false;
            // 提取formula
            string sFormula = string.Empty;
            object val = null;
            FarPoint.Win.Spread.ConditionalFormattingUtils.ResolveFormulaAndValue(spread, startSheet, this.cr, text, out sFormula, out val, this.firstCT);
            object objValue = null;
            string sText = val != null ? val.ToString() : string.Empty;
            if (!string.IsNullOrEmpty(sFormula))
            {
                if (ConditionalFormattingUtils.TryParseValueLiteral(sFormula, out objValue))
                {
                    value = objValue;
                    isFormula = false;
                }
                else
                {
                    formulasText = ToDisplayFormula(sFormula);
                    isFormula = true;
                }
            }
            else
            {
                // Numbers are kept as they are; other values are tried as a literal first.
                if (!CalcConvert.IsNumber(val))
                {
                    // value可能是日期
                    if (ConditionalFormattingUtils.TryParseValueLiteral(sText, out objValue))
                    {
                        value = objValue;
                        isFormula = false;
                    }
                    else
                    {
                        // Text that is not parsable as a cell value but starts with "=" is parsed
                        // as an expression; anything other than a single local or external cell
                        // expression becomes formula text, and a parse failure falls through to
                        // storing the resolved value.
                        if (!ConditionalFormattingUtils.IsParsableAsCellValue(sText))
                        {
                            if (sText.StartsWith("="))
                            {
                                SheetView sheet2 = null;
                                List<FarPoint.Win.Spread.Model.CellRange> cellRanges2 = new List<Model.CellRange>();
                                try
                                {
                                    FarPoint.CalcEngine.Expression exp = this.GetExpression(sText, out sheet2, cellRanges2);
                                    if (!(exp is FarPoint.CalcEngine.CellExpression) && !(exp is FarPoint.CalcEngine.ExternalCellExpression))
                                    {
                                        formulasText = sText;
                                        isFormula = true;
                                        return;
                                    }
                                }
                                catch
                                {

                                }
                            }
                        }
                        value = val;
                        isFormula = false;
                    }
                }
                else
                {
                    value = val;
                    isFormula = false;
                }
            }
        }

        /// <summary>
        /// Writes both bounds onto the rule, then applies the style. Each bound goes to its Formula
        /// or its Value property on a given pass, and nothing is touched while either box is empty.
        /// </summary>
        private void Binding()
        {
            if (!this.CanApply())
                return;
            // Any exception inside is caught and ignored, so no error is shown and rule properties
            // assigned before the failure stay assigned.
            try
            {
                BetweenValuesConditionalFormattingRule rule = this.cr as BetweenValuesConditionalFormattingRule;
                string formulasText = string.Empty;
                object value = null;
                bool isFormula = false;
                GetValueFromText(this.beginTextBox.Text, out value, out formulasText, out isFormula);
                if (isFormula)
                {
                    rule.FirstFormula = formulasText;
                }
                else
                {
                    rule.FirstValue = value;
                }
                GetValueFromText(this.endTextBox.Text, out value, out formulasText, out isFormula);
                if (isFormula)
                {
                    rule.SecondFormula = formulasText;
                }
                else
                {
                    rule.SecondValue = value;
                }
                if((this.spread.LegacyBehaviors & LegacyBehaviors.Style) == 0)
                {
					// With neither a style nor a gradient chosen, the preset named by the combo
					// text is loaded; an empty preset returns before cf is registered, so no
					// preview appears.
					if (this.sf.IsEmpty() && this.vgf.Equals(GradientFillEffect.Empty))
					{
						this.sf = CreateStyleFormat(this.styleIds[cbNameStyle.Text]);
						if(this.sf.IsEmpty())
						{
							return;
						}
					}
                    this.RegisterFormatting(this.cf);
					// The rule's existing formatting is copied into sf and vgf through ref only
					// when it has format conditions; a failing cast is absorbed by the catch
					// below.
					ClassicCfRule classicRule = (ClassicCfRule)rule.InnerRule;
					if (classicRule.GetFormatConditions() != null)
					{
						ConditionalFormattingUtils.CopyToDifferentialFormat(this.spread.Workbook, classicRule.Formatting, ref this.sf, ref this.vgf);
					}
					rule.Priority =1;
					return;
                }
                // Searched first in the dialog's own namedStyles, then in the spread's; if neither
                // has the name, the rule keeps its new bounds but cf is not registered.
                if (this.nameStyle == null)
                {
                    this.nameStyle = this.namedStyles.Find(this.cbNameStyle.Text);
                }
                if (this.nameStyle == null)
                {
                    this.nameStyle = this.spread.NamedStyles.Find(this.cbNameStyle.Text);
                    if (this.nameStyle == null)
                    {
                        return;
                    }
                }
                rule.BackColor = this.nameStyle.BackColor;
                rule.Border = this.nameStyle.Border;
                rule.ForeColor = this.nameStyle.ForeColor;
                rule.Formatter = this.nameStyle.Formatter;
                rule.FontStyle = this.tempfontstyle;
                this.RegisterFormatting(this.cf);
				rule.Priority = 1;
			}
			catch
            {
            }
        }

        /// <summary>
        /// Rebinds after the base reset so the preview reflects the reset values.
        /// </summary>
        internal override void ResetSettingValue()
        {
            base.ResetSettingValue();
            this.Binding();
        }

        /// <summary>
        /// Commits only after OK, when undo is allowed and target ranges exist: a snapshot of the
        /// sheet, formatting, rule, style and gradient is performed as an undo action, then cf is
        /// registered again. With AllowUndo off nothing is done here.
        /// </summary>
        protected override void RefreshRules()
        {
            if (this.isLoaded && this.spread.AllowUndo && this.targetRanges != null)
            {
				ConditionalFormattingState state = new ConditionalFormattingState(this.startSheet, this.cf, this.cr, this.sf, this.vgf);
				state.ChangeKind = Phase.Initial;
                ConditionalFormattingState[] arr = { state };
				ConditionalFormattingUndoAction action = new ConditionalFormattingUndoAction(arr);
                this.spread.UndoManager.PerformUndoAction(action);
                this.RegisterFormatting(this.cf);
            }
        }

        protected override void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CompactMode")
            {
                // In compact mode focus returns to the active box and both buttons are forced
                // visible.
                ActiveTextBox.Focus();
                btCancel.Visible = true;
                button2.Visible = true;
            }
            base.OnPropertyChanged(e);
        }

        /// <summary>
        /// Default lower bound, a quarter of the way from minimum to maximum. Dates are used unless
        /// maxDate equals DateTime.MinValue and minDate equals DateTime.MaxValue; then numbers are
        /// used, and the box is left empty if either numeric extreme sits at the opposite end of
        /// double's range.
        /// </summary>
        private string GetBeginValues()
        {
            firstCT = null;
            if (this.maxDate == DateTime.MinValue && minDate == DateTime.MaxValue)
            {
                if (maxValue == double.MinValue || minValue == double.MaxValue)
                {
                    return "";
                }
                bool sfirstCT = ConditionalFormattingUtils.TryGetUniformCellType(this.startSheet, this.targetRanges, out this.firstCT);
                // Example: min 10, max 50 gives 50/4 + 30/4 = 20. Without a uniform cell type,
                // "#0" rounds to a whole number, so min 1, max 2 gives 1.25, shown as "1".
                double d1 = (maxValue / 4) + (3 * minValue / 4);
                if (sfirstCT && firstCT != null)
                    return this.firstCT.Format(d1);
                else
                {
                    this.firstCT = null;
                    return d1.ToString("#0");
                }
            }
            else
            {
                // Ticks are weighted the same way, each term divided before scaling: ticks 400 and
                // 800 give 200 + 300 = 500. With a uniform cell type the date's string form is
                // formatted; otherwise the short date pattern "d" is used.
                long d1 = (this.maxDate.Ticks / 4) + (minDate.Ticks / 4 * 3);
                bool sfirstCT = ConditionalFormattingUtils.TryGetUniformCellType(this.startSheet, this.targetRanges, out this.firstCT);
                DateTime d_1 = new DateTime(d1);
                if (sfirstCT && firstCT != null)
                    return this.firstCT.Format(d_1.ToString());
                else
                {
                    this.firstCT = null;
                    return d_1.ToString("d");
                }
            }
        }

        /// <summary>
        /// Mirrors GetBeginValues for the upper bound, three quarters of the way from minimum to
        /// maximum, and fills secondCT instead.
        /// </summary>
        private string GetEndValues()
        {
            this.secondCT = null;
            if (this.maxDate == DateTime.MinValue && minDate == DateTime.MaxValue)
            {
                if (maxValue == double.MinValue || minValue == double.MaxValue)
                {
                    return "";
                }
                bool ssecondCT = ConditionalFormattingUtils.TryGetUniformCellType(this.startSheet, this.targetRanges, out this.secondCT);
                // Example: min 10, max 50 gives 150/4 + 10/4 = 40; min 1, max 2 gives 1.75, shown
                // as "2" without a cell type.
                double d2 = 3 * maxValue / 4 + minValue / 4;
                if (ssecondCT && secondCT != null)
                    return this.secondCT.Format(d2);
                else
                {
                    this.secondCT = null;
                    return d2.ToString("#0");
                }
            }
            // The date upper bound is three quarters of the way by ticks. maxDate.Ticks is divided
            // before it is tripled, so the sum cannot overflow a long.
            long d3 = this.maxDate.Ticks / 4 * 3 + minDate.Ticks / 4;
            bool ssecondCT2 = ConditionalFormattingUtils.TryGetUniformCellType(this.startSheet, this.targetRanges, out this.secondCT);
            DateTime d_3 = new DateTime(d3);
            if (ssecondCT2 && secondCT != null)
                return this.secondCT.Format(d_3.ToString());
            else
            {
                this.secondCT = null;
                return d_3.ToString("d");
            }
        }

        /// <summary>
        /// isEnabled is raised while a format dialog is open, so selection events fired meanwhile
        /// return at once; each path that goes on to Binding clears it.
        /// </summary>
        private void cbNameStyle_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.isEnabled)
            {
                return;
            }
            if (this.cbNameStyle.Text.Equals(this.cutsomItem))
            {
                if (this.cbNameStyle.DroppedDown)
                    this.cbNameStyle.HideDropDown();
                this.isEnabled = true;
                if ((spread.LegacyBehaviors & LegacyBehaviors.Style) == 0)
                {
					SpreadWorksheet2 sheet = this.startSheet.Worksheet;
					object val = null;
					// The active cell's value seeds the format dialog only when both indices are
					// valid; otherwise null is passed.
					if (this.startSheet.ActiveRowIndex >= 0
						&& this.startSheet.ActiveColumnIndex >= 0)
					{
						val = sheet.GetValue(this.startSheet.ActiveRowIndex, this.startSheet.ActiveColumnIndex);
					}
					FormatCells formatCells = new FormatCells(StyleFormat.Empty, GradientFillEffect.Empty, val, sheet, FormatCells.FormatCellsTab.Number, true, true);
                    formatCells.ShowNormalFont = false;
                    formatCells.ShowDialog();
                    // Cancelling leaves sf and vgf unchanged, and vgf is replaced only for a
                    // gradient fill, so an earlier gradient survives a plain choice.
                    if (formatCells.DialogResult == DialogResult.OK)
                    {
                        this.sf = formatCells.StyleFormat;
                        if (formatCells.isGradientFill)
                        {
                            this.vgf = formatCells.gradientFill;
                        }
                    }
                }
                else
                {
                    LegacyFormatDialog dialog = new LegacyFormatDialog();
                    dialog.ShowDialog();
                    // The dialog's results are dropped when no named style has been looked up yet;
                    // the font style goes to tempfontstyle rather than the named style.
                    if (dialog.DialogResult == DialogResult.OK && this.nameStyle != null)
                    {
                        this.nameStyle.Formatter = dialog.Formatter;
                        this.nameStyle.ForeColor = dialog.TextColor;
                        this.tempfontstyle = dialog.FontStyle;
                        this.nameStyle.Border = dialog.CellBorder;
                        this.nameStyle.BackColor = dialog.FillColor;
                    }
                }
                this.isEnabled = false;
            }
            else
            {
                this.isEnabled = false;
                if ((spread.LegacyBehaviors & LegacyBehaviors.Style) == 0)
                {
                    // A preset replaces sf; vgf is left as it was.
                    this.sf = CreateStyleFormat(this.styleIds[cbNameStyle.Text]);
                }
                else
                {
					// Clearing the cached style makes Binding look up the newly selected name.
					this.nameStyle = null;
                }
            }
            this.Binding();
        }

        private void cbNameStyle_KeyDown(object sender, KeyEventArgs e)
        {
            if (this.cbNameStyle.DroppedDown == false)
            {
                // Arrow keys also open the list when it is closed.
                if (e.KeyData == Keys.Down || e.KeyData == Keys.Up || e.KeyData == Keys.Left || e.KeyData == Keys.Right)
                {
                    this.cbNameStyle.ShowDropDown();
                }
            }
        }

        /// <summary>
        /// Validates both bounds with ParseRuleFormula, as a formula when the text starts with "="
        /// and as a number otherwise; the parsed expression and level are not used. A parse
        /// exception shows a warning and keeps the dialog open with isLoaded false.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            try
            {
                GrapeCity.CalcEngine.Expression t = null;
                Features2 level = Features2.None;
                if (!string.IsNullOrEmpty(this.beginTextBox.Text) && this.beginTextBox.Text.StartsWith("="))
                {
                    FarPoint.Win.Spread.ConditionalFormattingUtils.ParseRuleFormula(this.spread, this.startSheet, this.cr, this.beginTextBox.Text, ConditionalFormattingValueType.Formula, out t, out level);
                }
                else
                {
                    FarPoint.Win.Spread.ConditionalFormattingUtils.ParseRuleFormula(this.spread, this.startSheet, this.cr, this.beginTextBox.Text, ConditionalFormattingValueType.Number, out t, out level);
                }
                if (!string.IsNullOrEmpty(this.endTextBox.Text) && this.endTextBox.Text.StartsWith("="))
                {
                    FarPoint.Win.Spread.ConditionalFormattingUtils.ParseRuleFormula(this.spread, this.startSheet, this.cr, this.endTextBox.Text, ConditionalFormattingValueType.Formula, out t, out level);
                }
                else
                {
                    FarPoint.Win.Spread.ConditionalFormattingUtils.ParseRuleFormula(this.spread, this.startSheet, this.cr, this.endTextBox.Text, ConditionalFormattingValueType.Number, out t, out level);
                }
            }
            catch (Exception ex)
            {

                MessageBox.Show(ex.Message, spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                this.isLoaded = false;
                this.ActiveTextBox.Focus();
                return;
            }
            // isLoaded must be true during Close so FormClosing commits through RefreshRules
            // instead of removing cf; it is reset after the active sheet is restored.
            this.isLoaded = true;
            Close();
            this.spread.ActiveSheet = this.activeSheet;
            this.isLoaded = false;
        }

        /// <summary>
        /// Removes the previewed formatting before closing; FormClosing then sees isLoaded false
        /// and its Contains check skips a second removal. With no active sheet it returns without
        /// calling Close.
        /// </summary>
        private void btCancel_Click(object sender, EventArgs e)
        {
            this.isLoaded = false;
            if (this.activeSheet == null)
            {
                return;
            }
            if (this.activeSheet.ConditionalFormatting.Contains(cf))
            {
                this.activeSheet.ConditionalFormatting.Remove(cf);
            }
            this.spread.ActiveSheet = this.activeSheet;
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.tblControls = new System.Windows.Forms.TableLayoutPanel();
            this.tblOkCancel = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
            this.beginTextBox = new FarPoint.Win.Spread.ModelessTextBox();
            this.endTextBox = new FarPoint.Win.Spread.ModelessTextBox();
            this.lbDesc = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.cbNameStyle = new FarPoint.Win.Spread.NameStyleComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.btCancel = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.tblControls.SuspendLayout();
            this.tblOkCancel.SuspendLayout();
            this.tableLayoutPanelMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // beginTextBox
            // 
            this.beginTextBox.PreferModifyRangeReference = false;
            this.beginTextBox.IsCompact = false;
            this.beginTextBox.LastText = "";
            this.beginTextBox.Name = "BeginTextBox";
            this.beginTextBox.Size = new System.Drawing.Size(120, 20);
            this.beginTextBox.TabIndex = 0;
            // 
            // beginTextBox
            // 
            this.beginTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            // 
            // endTextBox
            // 
            this.endTextBox.PreferModifyRangeReference = false;
            this.endTextBox.IsCompact = false;
            this.endTextBox.LastText = "";
            this.endTextBox.Name = "EndTextBox";
            this.endTextBox.Size = new System.Drawing.Size(120, 20);
            this.endTextBox.TabIndex = 1;
            // 
            // endTextBox
            // 
            this.endTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            // 
            // lbDesc
            // 
            this.lbDesc.AutoSize = true;
            this.lbDesc.Font = new System.Drawing.Font(this.Font.FontFamily, this.Font.Size, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.lbDesc.Name = "lbDesc";
            this.lbDesc.Size = new System.Drawing.Size(41, 13);
            this.lbDesc.TabIndex = 2;
            this.lbDesc.Text = "label1";
            this.lbDesc.Dock = System.Windows.Forms.DockStyle.Fill;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Name = "label2";
            this.label2.MinimumSize = new System.Drawing.Size(0, 21);
            this.label2.TabIndex = 3;
            this.label2.Text = "and";
            this.label2.Dock = DockStyle.Left;
            this.label2.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // cbNameStyle
            // 
            this.cbNameStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbNameStyle.DrawMode = DrawMode.OwnerDrawFixed;
            this.cbNameStyle.FormattingEnabled = true;
            this.cbNameStyle.Name = "cbNameStyle";
            this.cbNameStyle.Size = new System.Drawing.Size(195, 21);
            this.cbNameStyle.TabIndex = 2;
            this.cbNameStyle.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cbNameStyle.SelectedIndexChanged += new System.EventHandler(this.cbNameStyle_SelectedIndexChanged);
            this.cbNameStyle.KeyDown += new KeyEventHandler(cbNameStyle_KeyDown);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Name = "label3";
            this.label3.MinimumSize = new System.Drawing.Size(0, 21);
            this.label3.TabIndex = 5;
            this.label3.Text = "with";
            this.label3.Dock = DockStyle.Left;
            this.label3.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // btCancel
            // 
            this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(75, 25);
            this.btCancel.TabIndex = 4;
            this.btCancel.Text = "Cancel";
            this.btCancel.UseVisualStyleBackColor = true;
            this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
            this.btCancel.Dock = DockStyle.Bottom;
            // 
            // button2
            // 
            this.button2.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(75, 25);
            this.button2.TabIndex = 3;
            this.button2.Text = "OK";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            this.button2.Dock = DockStyle.Bottom;
            // 
            // tblControls
            // 
            this.tblControls.Dock = DockStyle.Fill;
            this.tblControls.AutoSize = true;
            this.tblControls.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tblControls.ColumnCount = 5;
            this.tblControls.ColumnStyles.Add(new ColumnStyle());
            this.tblControls.ColumnStyles.Add(new ColumnStyle());
            this.tblControls.ColumnStyles.Add(new ColumnStyle());
            this.tblControls.ColumnStyles.Add(new ColumnStyle());
            this.tblControls.ColumnStyles.Add(new ColumnStyle());
            this.tblControls.Controls.Add(this.beginTextBox, 0, 0);
            this.tblControls.Controls.Add(this.label2, 1, 0);
            this.tblControls.Controls.Add(this.endTextBox, 2, 0);
            this.tblControls.Controls.Add(this.label3, 3, 0);
            this.tblControls.Controls.Add(this.cbNameStyle, 4, 0);
            this.tblControls.Name = "tblControls";
            this.tblControls.RowCount = 1;
            this.tblControls.RowStyles.Add(new RowStyle());
            this.tblControls.TabIndex = 1;
            // 
            // tblOkCancel
            // 
            this.tblOkCancel.Dock = DockStyle.Fill;
            this.tblOkCancel.AutoSize = true;
            this.tblOkCancel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tblOkCancel.ColumnCount = 3;
            this.tblOkCancel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            this.tblOkCancel.ColumnStyles.Add(new ColumnStyle());
            this.tblOkCancel.ColumnStyles.Add(new ColumnStyle());
            this.tblOkCancel.Controls.Add(this.button2, 1, 0);
            this.tblOkCancel.Controls.Add(this.btCancel, 2, 0);
            this.tblOkCancel.Name = "tblOkCancel";
            this.tblOkCancel.RowCount = 1;
            this.tblOkCancel.RowStyles.Add(new RowStyle());
            this.tblOkCancel.TabIndex = 6;
            // 
            // tableLayoutPanelMain
            // 
            this.tableLayoutPanelMain.Dock = DockStyle.Fill;
            this.tableLayoutPanelMain.AutoSize = true;
            this.tableLayoutPanelMain.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanelMain.ColumnCount = 1;
            this.tableLayoutPanelMain.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanelMain.Controls.Add(this.lbDesc, 0, 0);
            this.tableLayoutPanelMain.Controls.Add(this.tblControls, 0, 1);
            this.tableLayoutPanelMain.Controls.Add(this.tblOkCancel, 0, 2);
            this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
            this.tableLayoutPanelMain.RowCount = 3;
            this.tableLayoutPanelMain.RowStyles.Add(new RowStyle());
            this.tableLayoutPanelMain.RowStyles.Add(new RowStyle());
            this.tableLayoutPanelMain.RowStyles.Add(new RowStyle());
            this.tableLayoutPanelMain.TabIndex = 0;
            //
            // ConditionalBetweenForm
            //
            this.FormClosing += new FormClosingEventHandler(this.ConditionalBetweenForm_FormClosing);
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AcceptButton = this.button2;
            this.CancelButton = this.btCancel;
            this.Controls.Add(this.tableLayoutPanelMain);
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.Name = "ConditionalBetweenForm";
            this.tblOkCancel.ResumeLayout(false);
            this.tblOkCancel.PerformLayout();
            this.tblControls.ResumeLayout(false);
            this.tblControls.PerformLayout();
            this.tableLayoutPanelMain.ResumeLayout(false);
            this.tableLayoutPanelMain.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
