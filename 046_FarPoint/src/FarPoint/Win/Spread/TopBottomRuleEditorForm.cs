/*
 * Builds a dialog that edits a highlight rule passed in together with its conditional formatting,
 * and keeps that formatting registered on the sheet as a live preview. The constructor reads the
 * rank, Open fills the style combo and binds once, and each later rank or style change binds
 * again. Binding writes the rank and the chosen style into the rule, either as a style format and
 * gradient fill or, when the legacy style behavior is set, as a named style's colours, border and
 * formatter. Closing either commits the rule as one undo action or removes the previewed
 * formatting, depending on whether OK set isLoaded.
 */
using System;
using System.ComponentModel;
using System.Resources;
using System.Windows.Forms;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win.ConditionalFormatting;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The quick dialog for a top/bottom rank rule or an above/below average rule on the selected
    /// ranges: the rank (count or percent; hidden for an average rule) and the style. The rule is
    /// previewed on the sheet while the dialog is open; OK commits it as one undo action, Cancel
    /// removes it.
    /// </summary>
    internal class TopBottomRuleEditorForm : ConditionalFormatForm
    {
        /// <summary>
        /// The combo entry whose choice opens a format dialog instead of naming a style.
        /// </summary>
        private string customItem;
        private ConditionalFormatting cf;
        private HighlightConditionalFormattingRule cr;
        /// <summary>
        /// The style format and gradient fill are used when the legacy style flag is off; nameStyle
        /// is used when it is on.
        /// </summary>
        private StyleFormat sf;
        private GradientFillEffect vgf;
        /// <summary>
        /// Set from the legacy format dialog or looked up by the combo's text; reset to null when
        /// another entry is picked, so the next bind looks it up again.
        /// </summary>
        private NamedStyle nameStyle;

        private Label lbDesc;
        private NumericUpDown rankUpDown;
        private Label lbWith;
        private NameStyleComboBox cbNameStyle;
        private Button btOK;
        private Button btCancel;

        public TopBottomRuleEditorForm(RalraNo spread, ConditionalFormatting cf, IConditionalFormattingRule cr)
            : base(spread, false)
        {
            InitializeComponent();
            this.cf = cf;
            // Any rule that is not a HighlightConditionalFormattingRule throws
            // InvalidCastException here.
            this.cr = (HighlightConditionalFormattingRule)cr;
            ResourceManager res = SpreadResources.ResourceStrings2;
            this.lbWith.Text = res.GetString("Label.With");
            this.btOK.Text = res.GetString("Button.OK");
            this.btCancel.Text = res.GetString("Button.Cancel");
            this.customItem = res.GetString("ConditionalBetweenForm.CutsomFormat");
            TopRankedValuesConditionalFormattingRule top = cr as TopRankedValuesConditionalFormattingRule;
            if (top != null)
            {
                // A percent rank runs from 1 to 100, a count rank from 1 to 1000.
                this.rankUpDown.Maximum = top.IsPercent ? 100 : 1000;
                // NumericUpDown throws on a value outside its range, so the rank is clamped: a
                // percent rank of 150 becomes 100, and a rank of 0 becomes 1. ValueChanged is
                // already wired, so a changed value runs Binding here, before Open.
                this.rankUpDown.Value = Math.Max(1, Math.Min(top.Rank, (int)this.rankUpDown.Maximum));
                if (top.IsPercent)
                    this.lbWith.Text = "% " + this.lbWith.Text;
            }
            else
            {
                // An average rule has no rank, so the control is hidden and Binding writes no
                // rank.
                this.rankUpDown.Visible = false;
            }
            this.FormClosing += new FormClosingEventHandler(this.OnFormClosing);
        }

        public override void Open(RalraNo spread, string title, string comment, Slot type, CellRange[] cellRanges)
        {
            base.Open(spread, title, comment, type, cellRanges);
            this.lbDesc.Text = comment;
            FillStyleComboBox(this.cbNameStyle, this.customItem, this.spread);
            // Gives the first preview, using the combo's current entry.
            Binding();
            // Style changes are handled only from here on, so filling the combo does not rebind.
            this.isEnabled = false;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (this.spread != null)
                this.spread.ActiveView.IsModelessSelecting = true;
        }

        /// <summary>Writes the rank and style into the rule and shows it on the sheet.</summary>
        private void Binding()
        {
            // Any exception while binding is swallowed, so a failed bind raises no error in the
            // dialog.
            try
            {
                TopRankedValuesConditionalFormattingRule top = this.cr as TopRankedValuesConditionalFormattingRule;
                if (top != null)
                    top.Rank = decimal.ToInt32(this.rankUpDown.Value);
                // Flag off takes the style format path; flag on takes the named style path below.
                if ((this.spread.LegacyBehaviors & LegacyBehaviors.Style) == 0)
                {
                    // A format is built from the combo's entry only when neither a format nor a
                    // gradient has been chosen; if that still gives an empty format, nothing is
                    // registered.
                    if (this.sf.IsEmpty() && this.vgf.Equals(GradientFillEffect.Empty))
                    {
                        this.sf = CreateStyleFormat(this.styleIds[this.cbNameStyle.Text]);
                        if (this.sf.IsEmpty())
                            return;
                    }
                    this.RegisterFormatting(this.cf);
                    ClassicCfRule classicRule = (ClassicCfRule)this.cr.InnerRule;
                    // Runs only when the inner classic rule has format conditions; the format and
                    // fill are passed by ref.
                    if (classicRule.GetFormatConditions() != null)
                        ConditionalFormattingUtils.CopyToDifferentialFormat(this.spread.Workbook, classicRule.Formatting, ref this.sf, ref this.vgf);
                    this.cr.Priority = 1;
                    return;
                }
                // The dialog's own named styles are searched before the control's.
                if (this.nameStyle == null)
                    this.nameStyle = this.namedStyles.Find(this.cbNameStyle.Text) ?? this.spread.NamedStyles.Find(this.cbNameStyle.Text);
                if (this.nameStyle == null)
                    return;
                this.cr.BackColor = this.nameStyle.BackColor;
                this.cr.Border = this.nameStyle.Border;
                this.cr.ForeColor = this.nameStyle.ForeColor;
                this.cr.Formatter = this.nameStyle.Formatter;
                this.RegisterFormatting(this.cf);
                this.cr.Priority = 1;
            }
            catch
            {
            }
        }

        protected override void RefreshRules()
        {
            // Records and registers only when loaded, undo is allowed and target ranges exist;
            // otherwise the close leaves the sheet as the preview left it.
            if (this.isLoaded && this.spread.AllowUndo && this.targetRanges != null)
            {
                // Recorded as Phase.Initial so the added rule undoes as one action.
                ConditionalFormattingState state = new ConditionalFormattingState(this.startSheet, this.cf, this.cr, this.sf, this.vgf);
                state.ChangeKind = Phase.Initial;
                this.spread.UndoManager.PerformUndoAction(new ConditionalFormattingUndoAction(new ConditionalFormattingState[] { state }));
                this.RegisterFormatting(this.cf);
            }
        }

        private void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            // isLoaded is true only while OK closes the form: that commits; any other close
            // removes the previewed formatting.
            if (this.isLoaded)
                RefreshRules();
            else if (this.activeSheet != null && this.activeSheet.ConditionalFormatting.Contains(this.cf))
                this.activeSheet.ConditionalFormatting.Remove(this.cf);
            // Repaints after either the commit or the removal.
            this.spread.Invalidate();
        }

        private void OnRankChanged(object sender, EventArgs e)
        {
            Binding();
        }

        private void OnStyleChanged(object sender, EventArgs e)
        {
            // isEnabled blocks the changes raised while Open fills the combo and while a format
            // dialog is open.
            if (this.isEnabled)
                return;
            if (this.cbNameStyle.Text.Equals(this.customItem))
            {
                this.isEnabled = true;
                if ((this.spread.LegacyBehaviors & LegacyBehaviors.Style) == 0)
                {
                    // A cancelled format dialog leaves the format and fill unchanged, but Binding
                    // still runs afterwards.
                    FormatCells formatCells = new FormatCells(StyleFormat.Empty, GradientFillEffect.Empty, null, this.startSheet.Worksheet, FormatCells.FormatCellsTab.Number, true, true);
                    formatCells.ShowNormalFont = false;
                    if (formatCells.ShowDialog() == DialogResult.OK)
                    {
                        this.sf = formatCells.StyleFormat;
                        if (formatCells.isGradientFill)
                            this.vgf = formatCells.gradientFill;
                    }
                }
                else
                {
                    LegacyFormatDialog dialog = new LegacyFormatDialog();
                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        // The legacy dialog's values go into a named style, created if none
                        // exists, so Binding uses it without a lookup.
                        if (this.nameStyle == null)
                            this.nameStyle = new NamedStyle();
                        this.nameStyle.Formatter = dialog.Formatter;
                        this.nameStyle.ForeColor = dialog.TextColor;
                        this.nameStyle.Border = dialog.CellBorder;
                        this.nameStyle.BackColor = dialog.FillColor;
                    }
                }
                this.isEnabled = false;
            }
            else if ((this.spread.LegacyBehaviors & LegacyBehaviors.Style) == 0)
                this.sf = CreateStyleFormat(this.styleIds[this.cbNameStyle.Text]);
            else
                this.nameStyle = null;
            // Every change that is not blocked rebinds, so the preview follows the combo.
            Binding();
        }

        private void OnOKClick(object sender, EventArgs e)
        {
            // isLoaded is set around Close so FormClosing commits the rule instead of removing it.
            this.isLoaded = true;
            Close();
            // After the commit, the control's active sheet is set back to the sheet the dialog
            // kept as active.
            this.spread.ActiveSheet = this.activeSheet;
            this.isLoaded = false;
        }

        private void OnCancelClick(object sender, EventArgs e)
        {
            this.isLoaded = false;
            Close();
        }

        /// <summary>
        /// The rank range starts at 1 to 1000 and the constructor lowers it to 100 for a percent
        /// rank. Enter and Escape map to OK and Cancel, and the layout stacks the description, the
        /// value row and the buttons in one column.
        /// </summary>
        private void InitializeComponent()
        {
            this.lbDesc = new Label();
            this.rankUpDown = new NumericUpDown();
            this.lbWith = new Label();
            this.cbNameStyle = new NameStyleComboBox();
            this.btOK = new Button();
            this.btCancel = new Button();
            TableLayoutPanel main = new TableLayoutPanel();
            FlowLayoutPanel values = new FlowLayoutPanel();
            FlowLayoutPanel buttons = new FlowLayoutPanel();
            ((ISupportInitialize)this.rankUpDown).BeginInit();
            this.SuspendLayout();
            this.lbDesc.AutoSize = true;
            this.rankUpDown.Minimum = 1;
            this.rankUpDown.Maximum = 1000;
            this.rankUpDown.Width = 60;
            this.rankUpDown.ValueChanged += new EventHandler(this.OnRankChanged);
            this.lbWith.AutoSize = true;
            this.lbWith.Margin = new Padding(3, 6, 3, 3);
            this.cbNameStyle.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbNameStyle.DrawMode = DrawMode.OwnerDrawFixed;
            this.cbNameStyle.Width = 200;
            this.cbNameStyle.SelectedIndexChanged += new EventHandler(this.OnStyleChanged);
            this.btOK.Click += new EventHandler(this.OnOKClick);
            this.btCancel.Click += new EventHandler(this.OnCancelClick);
            values.AutoSize = true;
            values.Controls.AddRange(new Control[] { this.rankUpDown, this.lbWith, this.cbNameStyle });
            buttons.AutoSize = true;
            buttons.Anchor = AnchorStyles.Right;
            buttons.Controls.AddRange(new Control[] { this.btOK, this.btCancel });
            main.AutoSize = true;
            main.ColumnCount = 1;
            main.Dock = DockStyle.Fill;
            main.Controls.Add(this.lbDesc, 0, 0);
            main.Controls.Add(values, 0, 1);
            main.Controls.Add(buttons, 0, 2);
            this.AcceptButton = this.btOK;
            this.CancelButton = this.btCancel;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.Controls.Add(main);
            ((ISupportInitialize)this.rankUpDown).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
