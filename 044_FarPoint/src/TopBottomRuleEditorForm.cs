/*
 * Dialog that edits a top/bottom ranked or above/below average conditional formatting rule and
 * previews it live on the sheet. Changing the rank spinner or the style combo calls
 * ApplyRuleChanges, which writes the rank and style into the rule and applies the conditional
 * formatting to the target ranges. OK sets isAccepting so the closing handler commits the change,
 * through the undo manager when undo is allowed, while Cancel removes the previewed formatting
 * from the sheet. The LegacyBehaviors.Style flag chooses between two style paths: StyleFormat with
 * GradientFillEffect for the current model, and NamedStyle plus a font style for the legacy one.
 * The nested spinner keeps the typed rank numeric and within range.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using FarPoint.CalcEngine;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win.ConditionalFormatting;

internal class TopBottomRuleEditorForm : CondFormatDialogBase
{
	/// <summary>
	/// Rank spinner that remembers the last valid entry in lastValue and restores it when the typed
	/// text is not a whole number at or above Minimum. The decimal built from three -1 words with
	/// scale 0 serves as the "no valid entry" sentinel.
	/// </summary>
	internal class RankNumericUpDown : NumericUpDown
	{
		private decimal lastValue;

		/// <summary>
		/// Maximum number of characters the inner text box accepts: 4 by default, set to 3 for
		/// percent rules.
		/// </summary>
		private int maxLength = 4;

		/// <summary>
		/// Text last seen in the box; an empty value means the user cleared it, which OnValidated
		/// turns into Minimum.
		/// </summary>
		private string lastText = " ";

		private TextBox textBox;

		internal int TextLengthLimit
		{
			set
			{
				maxLength = value;
			}
		}

		public RankNumericUpDown()
		{
			Minimum = default(decimal);
			base.AutoValidate = AutoValidate.Disable;
		}

		protected override void OnValueChanged(EventArgs a)
		{
			// Stops the spinner stepping down from 1 to 0: when lastValue is 1 and the new Value
			// is 0, Value is set back to 1.
			if (lastValue == 1m && Value == default(decimal))
			{
				Value = 1m;
			}
			// A Maximum other than 9999 marks percent mode, where InitializeEditor sets 999. In
			// percent mode a value of 100 or more reverts to lastValue once lastValue is already
			// 100 or more, so lastValue 150 stepping to 151 returns to 150. In count mode the same
			// happens once lastValue is 1000 or more.
			bool flag = Maximum != new decimal(9999);
			if (flag && Value >= new decimal(100) && lastValue >= new decimal(100))
			{
				Value = lastValue;
			}
			else if (!flag && Value >= new decimal(100) && lastValue >= new decimal(1000))
			{
				Value = lastValue;
			}
			base.OnValueChanged(a);
		}

		protected override void OnTextBoxTextChanged(object a, EventArgs b)
		{
			base.OnTextBoxTextChanged(a, b);
			// The box is kept for OnValidated, and MaxLength is reapplied on every text change.
			textBox = a as TextBox;
			textBox.MaxLength = maxLength;
			int result = int.MinValue;
			// Clearing the box stores the sentinel and an empty lastText, then returns without
			// touching Value.
			if (string.IsNullOrEmpty(textBox.Text))
			{
				lastValue = new decimal(-1, -1, -1, isNegative: false, 0);
				lastText = string.Empty;
				return;
			}
			object null0 = ConditionalFormattingUtils.ParseNumberOrString(textBox.Text);
			lastText = textBox.Text;
			bool flag = int.TryParse(textBox.Text, out result);
			// Rejected text is replaced by the last valid value when one exists; text is rejected
			// if it is not a number, not an int, or below Minimum. With lastValue 10, typing "1x"
			// puts "10" back. Accepted text becomes the new lastValue, and rejected text with no
			// earlier valid value clears the box.
			if ((!CalcConvert.IsNumber(null0) || !flag || !((decimal)result >= Minimum)) && lastValue != new decimal(-1, -1, -1, isNegative: false, 0))
			{
				textBox.Text = lastValue.ToString();
			}
			else if (int.TryParse(textBox.Text, out result) && (decimal)result >= Minimum)
			{
				lastValue = result;
			}
			else
			{
				lastValue = new decimal(-1, -1, -1, isNegative: false, 0);
				textBox.Text = string.Empty;
			}
		}

		protected override void OnValidated(EventArgs a)
		{
			// When the text was cleared, Value falls back to Minimum while the box stays empty, so
			// the control shows blank instead of the minimum.
			if (lastValue == new decimal(-1, -1, -1, isNegative: false, 0) || string.IsNullOrEmpty(lastText))
			{
				TextBox d = textBox;
				if (d != null && string.IsNullOrEmpty(lastText))
				{
					Value = Minimum;
					textBox.Text = string.Empty;
				}
			}
			base.OnValidated(a);
		}
	}

	/// <summary>
	/// Above and below captions, loaded once for the type and used by UpdateDescription for average
	/// rules.
	/// </summary>
	private static string AboveText = LocalizedText.Localize("CFOnlyAboveBelowRuleEditor.AboveString");

	private static string BelowText = LocalizedText.Localize("CFOnlyAboveBelowRuleEditor.BelowString");

	/// <summary>
	/// Combo entry text that opens the custom format dialog instead of applying a preset.
	/// </summary>
	private string customFormatText;

	private ConditionalFormatting conditionalFormatting;

	private IConditionalFormattingRule rule;

	private Label aboveBelowLabel;

	/// <summary>
	/// Style for the current model; when it and gradientFill are both empty, ApplyRuleChanges takes
	/// the combo preset.
	/// </summary>
	private StyleFormat styleFormat;

	private GradientFillEffect gradientFill;

	/// <summary>
	/// Named style for the legacy model; when null, ApplyRuleChanges looks it up by the combo text.
	/// </summary>
	private NamedStyle namedStyle;

	/// <summary>
	/// Font style picked in the legacy custom dialog, copied onto the rule separately from the
	/// named style.
	/// </summary>
	private SpreadFontStyle fontStyle;

	private IContainer components;

	private Label descLabel;

	private RuleStyleComboBox styleComboBox;

	private Label withLabel;

	private Button cancelButton;

	private Button okButton;

	private RankNumericUpDown rankUpDown;

	private TableLayoutPanel valueLayoutPanel;

	private TableLayoutPanel buttonLayoutPanel;

	private TableLayoutPanel mainLayoutPanel;

	private System.Resources.ResourceManager resources = SpreadResources.DialogResources;

	private string invalidValueMessage = string.Empty;

	private string invalidPercentMessage = string.Empty;

	/// <summary>
	/// Edits an existing conditional formatting and rule. For an average rule the rank spinner and
	/// the "with" label are hidden, and the value row is rebuilt as two columns: the above/below
	/// label and then the style combo. The third column style is dropped after the controls are
	/// cleared, so the remaining two columns line up.
	/// </summary>
	public TopBottomRuleEditorForm(RalraNo a, ConditionalFormatting b, IConditionalFormattingRule c)
		: base(a, false)
	{
		InitializeComponent();
		conditionalFormatting = b;
		rule = c;
		LoadStrings();
		UpdateDescription();
		if (!(c is AverageConditionalFormattingRule))
		{
			return;
		}
		rankUpDown.Visible = false;
		withLabel.Visible = false;
		aboveBelowLabel = new Label();
		aboveBelowLabel.AutoSize = true;
		aboveBelowLabel.Dock = DockStyle.Left;
		aboveBelowLabel.Text = resources.GetString("AboveBelow.TextDescription");
		aboveBelowLabel.MinimumSize = new Size(0, 21);
		aboveBelowLabel.TextAlign = ContentAlignment.MiddleLeft;
		aboveBelowLabel.Margin = new Padding(0, 3, 3, 3);
		valueLayoutPanel.Controls.Clear();
		valueLayoutPanel.ColumnCount = 2;
		valueLayoutPanel.ColumnStyles.RemoveAt(2);
		valueLayoutPanel.Controls.Add(aboveBelowLabel, 0, 0);
		valueLayoutPanel.Controls.Add(styleComboBox, 1, 0);
	}

	/// <summary>
	/// Reapplies on key release, so typed digits are previewed before the spinner commits its
	/// Value.
	/// </summary>
	private void OnRankKeyUp(object a, KeyEventArgs b)
	{
		ApplyRuleChanges();
	}

	private void OnRuleChanged(object a, EventArgs b)
	{
		ApplyRuleChanges();
		UpdateDescription();
	}

	/// <summary>
	/// Constructor without a rule or conditional formatting; rule stays null, so UpdateDescription
	/// leaves the captions as LoadStrings set them.
	/// </summary>
	public TopBottomRuleEditorForm(RalraNo a)
		: base(a, false)
	{
		InitializeComponent();
		spread = a;
		LoadStrings();
	}

	/// <summary>
	/// While an input box has focus outside compact mode, modeless selection on the sheet is turned
	/// off; the lost-focus handlers turn it back on.
	/// </summary>
	private void OnInputGotFocus(object a, EventArgs b)
	{
		if (spread != null && !base.CompactMode)
		{
			spread.ActiveView.IsModelessSelecting = false;
		}
	}

	private void OnInputLostFocus(object a, EventArgs b)
	{
		if (spread != null)
		{
			spread.ActiveView.IsModelessSelecting = true;
		}
	}

	private void OnRangeGotFocus(object a, EventArgs b)
	{
		if (spread != null && !base.CompactMode)
		{
			spread.ActiveView.IsModelessSelecting = false;
		}
	}

	private void OnRangeLostFocus(object a, EventArgs b)
	{
		if (spread != null)
		{
			spread.ActiveView.IsModelessSelecting = true;
		}
	}

	/// <summary>
	/// Builds the bold description and the window title from the rule type. For a top-ranked rule
	/// the count part is the fixed "10 " or "10% " followed by the items string, and the direction
	/// is Top when IsDescending is true, otherwise Bottom. For an average rule the direction is
	/// AboveText or BelowText, and the description upper-cases both parts. The title is the
	/// direction, a space, then the count or average text. Any other rule type gives an empty
	/// description and a title of one space.
	/// </summary>
	private void UpdateDescription()
	{
		if (rule == null)
		{
			return;
		}
		string empty = string.Empty;
		string empty2 = string.Empty;
		string empty3 = string.Empty;
		if (rule is TopRankedValuesConditionalFormattingRule)
		{
			if ((rule as TopRankedValuesConditionalFormattingRule).IsPercent)
			{
				empty = "10% " + resources.GetString("Itmes");
			}
			else
			{
				empty = "10 " + resources.GetString("Itmes");
			}
			if (!(rule as TopRankedValuesConditionalFormattingRule).IsDescending)
			{
				empty2 = resources.GetString("Bottom");
				empty3 = resources.GetString("BottomRankedValuesConditionalFormattingRule.Text") + " " + empty2 + ":";
			}
			else
			{
				empty2 = resources.GetString("Top");
				empty3 = resources.GetString("TopRankedValuesConditionalFormattingRule.Text") + " " + empty2 + ":";
			}
		}
		else if (rule is AverageConditionalFormattingRule)
		{
			empty2 = ((!(rule as AverageConditionalFormattingRule).IsAbove) ? BelowText : AboveText);
			empty = resources.GetString("Average");
			empty3 = resources.GetString("AverageConditionalFormattingRule.Text") + " " + empty2.ToUpper() + " " + empty.ToUpper() + ":";
		}
		descLabel.Text = empty3;
		base.Text = empty2 + " " + empty;
	}

	/// <summary>
	/// Must run after InitializeComponent because it writes control texts; UpdateDescription later
	/// replaces the title when a rule is present.
	/// </summary>
	private void LoadStrings()
	{
		withLabel.Text = resources.GetString("Label.With");
		base.Text = resources.GetString("CFTopBottomEditorForm.Title");
		okButton.Text = resources.GetString("Button.OK");
		cancelButton.Text = resources.GetString("Button.Cancel");
		customFormatText = resources.GetString("CFTopBottomEditorForm.CutsomFormat");
		invalidValueMessage = SpreadResources.Strings.GetString("TopRankedValuesConditionalFormattingRule.InvalidVelueMessage");
		invalidPercentMessage = SpreadResources.Strings.GetString("TopRankedValuesConditionalFormattingRule.InvalidVelueMessagePercent");
	}

	/// <summary>
	/// Modeless selection is turned off when the dialog first appears.
	/// </summary>
	protected override void OnShown(EventArgs a)
	{
		if (spread != null)
		{
			spread.ActiveView.IsModelessSelecting = false;
		}
		base.OnShown(a);
	}

	/// <summary>
	/// On accept the rule is committed; otherwise the previewed conditional formatting is removed
	/// from the target sheet. With no target sheet the handler returns before repainting. Any
	/// exception is shown and cancels the close, so the dialog stays open.
	/// </summary>
	private void HandleFormClosing(object a, FormClosingEventArgs b)
	{
		try
		{
			if (isAccepting)
			{
				ApplyRuleChanges();
			}
			else
			{
				if (targetSheet == null)
				{
					return;
				}
				if (targetSheet.ConditionalFormatting.Contains(conditionalFormatting))
				{
					targetSheet.ConditionalFormatting.Remove(conditionalFormatting);
				}
			}
			spread.Invalidate();
		}
		catch (Exception ex)
		{
			MessageBox.Show(ex.Message);
			b.Cancel = true;
		}
	}

	protected override void OnClosed(EventArgs a)
	{
		base.OnClosed(a);
	}

	/// <summary>
	/// Percent rules get a 0 to 999 range and a three-character limit, and "% " is placed before
	/// the "with" caption. Style change handling is turned on only after the combo has been filled.
	/// </summary>
	public override void InitializeEditor(RalraNo a, string b, string c, PageMode d, CellRange[] e)
	{
		base.InitializeEditor(a, b, c, d, e);
		if (rule is TopRankedValuesConditionalFormattingRule && (rule as TopRankedValuesConditionalFormattingRule).IsPercent)
		{
			rankUpDown.Maximum = new decimal(999);
			rankUpDown.Minimum = default(decimal);
			rankUpDown.TextLengthLimit = 3;
			withLabel.Text = "% " + withLabel.Text;
		}
		UpdateDescription();
		FillStyleComboBox(styleComboBox, customFormatText, spread);
		suppressStyleChange = false;
	}

	protected override bool CanApply()
	{
		return true;
	}

	/// <summary>
	/// Writes the dialog state into the rule and applies it, but first a style must exist. In the
	/// current model, an empty style with no gradient is replaced by the preset named in the combo.
	/// In the legacy model, the named style is looked up first among the defaults, then among the
	/// workbook's named styles. If no style is found, nothing is applied.
	/// </summary>
	protected override void ApplyRuleChanges()
	{
		if (!CanApply())
		{
			return;
		}
		if ((spread.LegacyBehaviors & LegacyBehaviors.Style) == 0)
		{
			if (styleFormat.IsEmpty() && gradientFill.Equals(GradientFillEffect.Empty))
			{
				styleFormat = ToStyleFormat(presetStyles[styleComboBox.Text]);
				if (styleFormat.IsEmpty())
				{
					return;
				}
			}
		}
		else if (namedStyle == null && (namedStyle = DefaultNamedStyles.Find(styleComboBox.Text)) == null)
		{
			namedStyle = spread.NamedStyles.Find(styleComboBox.Text);
			if (namedStyle == null)
			{
				return;
			}
		}
		// On accept with undo enabled, the change goes through the undo manager as a single rule
		// state. Otherwise, including accept with undo off, the rule is updated and applied
		// directly.
		if (isAccepting && spread.AllowUndo)
		{
			ConditionalRuleState[] array = new ConditionalRuleState[1]
			{
				new ConditionalRuleState(startSheet, conditionalFormatting, rule, styleFormat, gradientFill)
				{
					ChangeKind = Orientation2.Auto
				}
			};
			spread.UndoManager.PerformUndoAction(new ConditionalFormattingUndoAction(array));
		}
		else
		{
			// Without target ranges there is nowhere to apply the preview, so nothing is done.
			if (targetRanges == null)
			{
				return;
			}
			// Failures while applying are swallowed, so editing can continue.
			try
			{
				bool applied = false;
				if (rule is TopRankedValuesConditionalFormattingRule)
				{
					TopRankedValuesConditionalFormattingRule topRankedValuesConditionalFormattingRule = rule as TopRankedValuesConditionalFormattingRule;
					// The spinner value becomes the rule's rank; decimal.ToInt32 drops any
					// fraction.
					topRankedValuesConditionalFormattingRule.Rank = decimal.ToInt32(rankUpDown.Value);
					if ((spread.LegacyBehaviors & LegacyBehaviors.Style) == 0)
					{
						// After applying, the classic rule's formatting is copied back into
						// styleFormat and gradientFill when it has format conditions. Later passes
						// then reuse this stored style instead of the combo preset.
						ApplyConditionalFormatting(conditionalFormatting);
						applied = true;
						GrapeCity.Spreadsheet.ClassicCfRule classicCfRule = (GrapeCity.Spreadsheet.ClassicCfRule)(object)topRankedValuesConditionalFormattingRule.ClassicRule;
						if (classicCfRule.GetFormatConditions() != null)
						{
							ConditionalFormattingUtils.CopyToDifferentialFormat(spread.Workbook, classicCfRule.Formatting, ref styleFormat, ref gradientFill);
						}
					}
					else
					{
						// Legacy model: the named style's colors, border and formatter, plus the
						// font style from the custom dialog, are copied onto the rule.
						topRankedValuesConditionalFormattingRule.BackColor = namedStyle.BackColor;
						topRankedValuesConditionalFormattingRule.Border = namedStyle.Border;
						topRankedValuesConditionalFormattingRule.ForeColor = namedStyle.ForeColor;
						topRankedValuesConditionalFormattingRule.Formatter = namedStyle.Formatter;
						topRankedValuesConditionalFormattingRule.FontStyle = fontStyle;
					}
				}
				else if (rule is AverageConditionalFormattingRule)
				{
					AverageConditionalFormattingRule averageConditionalFormattingRule = rule as AverageConditionalFormattingRule;
					if ((spread.LegacyBehaviors & LegacyBehaviors.Style) == 0)
					{
						ApplyConditionalFormatting(conditionalFormatting);
						applied = true;
						GrapeCity.Spreadsheet.ClassicCfRule classicCfRule2 = (GrapeCity.Spreadsheet.ClassicCfRule)(object)averageConditionalFormattingRule.ClassicRule;
						if (classicCfRule2.GetFormatConditions() != null)
						{
							ConditionalFormattingUtils.CopyToDifferentialFormat(spread.Workbook, classicCfRule2.Formatting, ref styleFormat, ref gradientFill);
						}
					}
					else
					{
						averageConditionalFormattingRule.BackColor = namedStyle.BackColor;
						averageConditionalFormattingRule.Border = namedStyle.Border;
						averageConditionalFormattingRule.ForeColor = namedStyle.ForeColor;
						averageConditionalFormattingRule.Formatter = namedStyle.Formatter;
						averageConditionalFormattingRule.FontStyle = fontStyle;
					}
				}
				// The legacy paths and any other rule type have not applied yet, so the formatting
				// is applied here; the rule is then given priority 1.
				if (!applied)
				{
					ApplyConditionalFormatting(conditionalFormatting);
				}
				if (rule != null)
				{
					rule.Priority = 1;
				}
			}
			catch
			{
			}
		}
	}

	protected override void OnPropertyChanged(PropertyChangedEventArgs a)
	{
		// Switching compact mode moves focus to the active text box and keeps the OK and Cancel
		// buttons visible.
		if (a.PropertyName == "CompactMode")
		{
			ActiveTextBox.Focus();
			cancelButton.Visible = true;
			okButton.Visible = true;
		}
		base.OnPropertyChanged(a);
	}

	/// <summary>
	/// Choosing the custom format entry opens a format dialog, and suppressStyleChange stays raised
	/// while it is open so selection changes fired meanwhile are ignored. Any other entry takes its
	/// preset style; in the legacy model it clears namedStyle instead, so ApplyRuleChanges looks
	/// the style up by the combo text. Either way the preview and description are refreshed
	/// afterwards.
	/// </summary>
	private void OnStyleSelectedIndexChanged(object a, EventArgs b)
	{
		if (suppressStyleChange)
		{
			return;
		}
		if (styleComboBox.Text.Equals(customFormatText))
		{
			if (styleComboBox.DroppedDown)
			{
				styleComboBox.CloseDropDown();
			}
			suppressStyleChange = true;
			if ((spread.LegacyBehaviors & LegacyBehaviors.Style) == 0)
			{
				SpreadWorksheetAdapter worksheet = startSheet.Worksheet;
				object value = null;
				// The active cell's value goes to the format dialog only when the active row and
				// column are both non-negative; otherwise the dialog gets null.
				if (startSheet.ActiveRowIndex >= 0 && startSheet.ActiveColumnIndex >= 0)
				{
					value = ((GrapeCity.Spreadsheet.WorksheetBase)worksheet).GetValue(startSheet.ActiveRowIndex, startSheet.ActiveColumnIndex);
				}
				FormatCells formatCells = new FormatCells(StyleFormat.Empty, GradientFillEffect.Empty, value, (GrapeCity.Spreadsheet.IWorksheet)worksheet, FormatCells.FormatCellsTab.Number, bNormalFontTab: true, bAlignmentTab: true);
				formatCells.ShowNormalFont = false;
				formatCells.ShowDialog();
				// On OK the chosen style replaces styleFormat, and the gradient is replaced only
				// when the dialog reports one; on cancel the previous style stays.
				if (formatCells.DialogResult == DialogResult.OK)
				{
					styleFormat = formatCells.StyleFormat;
					if (formatCells.HasGradientFill)
					{
						gradientFill = formatCells.GradientFill;
					}
				}
			}
			else
			{
				// Legacy model: a named style is created if none exists and receives the chosen
				// formatter, colors and border, while the font style is kept in fontStyle.
				FormatCellsForm obj = new FormatCellsForm();
				obj.ShowDialog();
				if (obj.DialogResult == DialogResult.OK)
				{
					if (namedStyle == null)
					{
						namedStyle = new NamedStyle();
					}
					namedStyle.Formatter = obj.Formatter;
					namedStyle.ForeColor = obj.TextColor;
					fontStyle = obj.FontStyle;
					namedStyle.Border = obj.CellBorder;
					namedStyle.BackColor = obj.FillColor;
				}
			}
			suppressStyleChange = false;
		}
		else
		{
			suppressStyleChange = false;
			if ((spread.LegacyBehaviors & LegacyBehaviors.Style) == 0)
			{
				styleFormat = ToStyleFormat(presetStyles[styleComboBox.Text]);
			}
			else
			{
				namedStyle = null;
			}
		}
		ApplyRuleChanges();
		UpdateDescription();
	}

	private void OnStyleComboKeyDown(object a, KeyEventArgs b)
	{
		// Arrow keys open the drop-down when it is closed.
		if (!styleComboBox.DroppedDown && (b.KeyData == Keys.Up || b.KeyData == Keys.Down || b.KeyData == Keys.Left || b.KeyData == Keys.Right))
		{
			styleComboBox.ShowDropDown();
		}
	}

	/// <summary>
	/// The rank must lie between 1 and 1000 for counts, or between 1 and 100 for percents. A
	/// percent rule with 150 shows the percent message, focuses the spinner and keeps the dialog
	/// open. isAccepting is true only during Close, so HandleFormClosing commits the rule.
	/// </summary>
	private void OnOkClick(object a, EventArgs b)
	{
		bool flag = false;
		if (rule is TopRankedValuesConditionalFormattingRule)
		{
			string message = invalidValueMessage;
			int num = 1000;
			if ((rule as TopRankedValuesConditionalFormattingRule).IsPercent)
			{
				message = invalidPercentMessage;
				num = 100;
			}
			if (rankUpDown != null && (rankUpDown.Value < 1m || rankUpDown.Value > new decimal(num)))
			{
				MessageBox.Show(message, base.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				base.ActiveControl = rankUpDown;
				flag = true;
			}
		}
		if (!flag)
		{
			isAccepting = true;
			Close();
			isAccepting = false;
		}
	}

	/// <summary>
	/// Cancel removes the previewed conditional formatting from the target sheet before closing;
	/// with no target sheet it returns without calling Close.
	/// </summary>
	private void OnCancelClick(object a, EventArgs b)
	{
		isAccepting = false;
		if (targetSheet == null)
		{
			return;
		}
		if (targetSheet.ConditionalFormatting.Contains(conditionalFormatting))
		{
			targetSheet.ConditionalFormatting.Remove(conditionalFormatting);
		}
		Close();
	}

	/// <summary>
	/// Each spinner value change refreshes the preview.
	/// </summary>
	private void OnRankValueChanged(object a, EventArgs b)
	{
		ApplyRuleChanges();
	}

	/// <summary>
	/// Disposes the font set in InitializeComponent together with the component container.
	/// </summary>
	protected override void Dispose(bool a)
	{
		if (a && components != null)
		{
			base.Font.Dispose();
			components.Dispose();
		}
		base.Dispose(a);
	}

	/// <summary>
	/// Builds a three-row layout: the bold description, the value row with rank spinner, "with"
	/// label and style combo, and a button row. The first column of the button row takes all spare
	/// width, so OK and Cancel sit on the right. The spinner starts at 10 within 0 to 9999. Enter
	/// and Escape map to OK and Cancel, and scaling follows DPI relative to 96.
	/// </summary>
	private void InitializeComponent()
	{
		base.Font = new Font("Meiryo UI", 9f);
		this.valueLayoutPanel = new TableLayoutPanel();
		this.buttonLayoutPanel = new TableLayoutPanel();
		this.mainLayoutPanel = new TableLayoutPanel();
		this.descLabel = new Label();
		this.styleComboBox = new RuleStyleComboBox();
		this.withLabel = new Label();
		this.cancelButton = new Button();
		this.okButton = new Button();
		this.mainLayoutPanel.SuspendLayout();
		this.valueLayoutPanel.SuspendLayout();
		this.buttonLayoutPanel.SuspendLayout();
		this.rankUpDown = new RankNumericUpDown();
		this.rankUpDown.BeginInit();
		SuspendLayout();
		this.descLabel.AutoSize = true;
		this.descLabel.Font = new Font(base.Font.FontFamily, base.Font.Size, FontStyle.Bold, GraphicsUnit.Point, 0);
		this.descLabel.Dock = DockStyle.Fill;
		this.descLabel.Margin = new Padding(0, 3, 3, 3);
		this.descLabel.Name = "lbDesc";
		this.descLabel.TabIndex = 0;
		this.styleComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
		this.styleComboBox.DrawMode = DrawMode.OwnerDrawFixed;
		this.styleComboBox.FormattingEnabled = true;
		this.styleComboBox.Name = "cbNameStyle";
		this.styleComboBox.Dock = DockStyle.Fill;
		this.styleComboBox.Size = new Size(240, 25);
		this.styleComboBox.TabIndex = 2;
		this.styleComboBox.SelectedIndexChanged += OnStyleSelectedIndexChanged;
		this.styleComboBox.KeyDown += OnStyleComboKeyDown;
		this.styleComboBox.Margin = new Padding(3, 3, 0, 3);
		this.withLabel.AutoSize = true;
		this.withLabel.Name = "lbWith";
		this.withLabel.MinimumSize = new Size(0, 21);
		this.withLabel.Dock = DockStyle.Left;
		this.withLabel.TabIndex = 3;
		this.withLabel.Text = "with";
		this.withLabel.TextAlign = ContentAlignment.MiddleCenter;
		this.cancelButton.DialogResult = DialogResult.Cancel;
		this.cancelButton.Name = "btCancel";
		this.cancelButton.Size = new Size(75, 25);
		this.cancelButton.TabIndex = 5;
		this.cancelButton.Text = "Cancel";
		this.cancelButton.UseVisualStyleBackColor = true;
		this.cancelButton.Click += OnCancelClick;
		this.cancelButton.Margin = new Padding(3, 3, 0, 3);
		this.okButton.DialogResult = DialogResult.OK;
		this.okButton.Name = "btOk";
		this.okButton.Size = new Size(75, 25);
		this.okButton.TabIndex = 4;
		this.okButton.Text = "OK";
		this.okButton.UseVisualStyleBackColor = true;
		this.okButton.Click += OnOkClick;
		this.rankUpDown.Minimum = new decimal(new int[4]);
		this.rankUpDown.Name = "numericUpDown1";
		this.rankUpDown.Size = new Size(60, 25);
		this.rankUpDown.TabIndex = 2;
		this.rankUpDown.TextAlign = HorizontalAlignment.Center;
		this.rankUpDown.Maximum = new decimal(new int[4] { 9999, 0, 0, 0 });
		this.rankUpDown.Value = new decimal(new int[4] { 10, 0, 0, 0 });
		this.rankUpDown.ValueChanged += OnRankValueChanged;
		this.rankUpDown.KeyUp += OnRankKeyUp;
		this.rankUpDown.UpDownAlign = LeftRightAlignment.Right;
		this.valueLayoutPanel.AutoSize = true;
		this.valueLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		this.valueLayoutPanel.Dock = DockStyle.Fill;
		this.valueLayoutPanel.ColumnCount = 3;
		this.valueLayoutPanel.ColumnStyles.Add(new ColumnStyle());
		this.valueLayoutPanel.ColumnStyles.Add(new ColumnStyle());
		this.valueLayoutPanel.ColumnStyles.Add(new ColumnStyle());
		this.valueLayoutPanel.Controls.Add(this.rankUpDown, 0, 0);
		this.valueLayoutPanel.Controls.Add(this.withLabel, 1, 0);
		this.valueLayoutPanel.Controls.Add(this.styleComboBox, 2, 0);
		this.valueLayoutPanel.Name = "tableLayoutPanel1";
		this.valueLayoutPanel.RowCount = 1;
		this.valueLayoutPanel.RowStyles.Add(new RowStyle());
		this.valueLayoutPanel.Margin = new Padding(0, 3, 0, 3);
		this.valueLayoutPanel.TabIndex = 1;
		this.buttonLayoutPanel.AutoSize = true;
		this.buttonLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		this.buttonLayoutPanel.Dock = DockStyle.Fill;
		this.buttonLayoutPanel.Name = "tableLayoutPanelButton";
		this.buttonLayoutPanel.ColumnCount = 3;
		this.buttonLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
		this.buttonLayoutPanel.ColumnStyles.Add(new ColumnStyle());
		this.buttonLayoutPanel.ColumnStyles.Add(new ColumnStyle());
		this.buttonLayoutPanel.Controls.Add(this.okButton, 1, 0);
		this.buttonLayoutPanel.Controls.Add(this.cancelButton, 2, 0);
		this.buttonLayoutPanel.RowCount = 1;
		this.buttonLayoutPanel.RowStyles.Add(new RowStyle());
		this.buttonLayoutPanel.TabIndex = 6;
		this.buttonLayoutPanel.Margin = new Padding(0, 3, 0, 3);
		this.mainLayoutPanel.AutoSize = true;
		this.mainLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		this.mainLayoutPanel.Dock = DockStyle.Fill;
		this.mainLayoutPanel.ColumnCount = 1;
		this.mainLayoutPanel.ColumnStyles.Add(new ColumnStyle());
		this.mainLayoutPanel.Controls.Add(this.descLabel, 0, 0);
		this.mainLayoutPanel.Controls.Add(this.valueLayoutPanel, 0, 1);
		this.mainLayoutPanel.Controls.Add(this.buttonLayoutPanel, 0, 2);
		this.mainLayoutPanel.Name = "tblMain";
		this.mainLayoutPanel.RowCount = 3;
		this.mainLayoutPanel.RowStyles.Add(new RowStyle());
		this.mainLayoutPanel.RowStyles.Add(new RowStyle());
		this.mainLayoutPanel.RowStyles.Add(new RowStyle());
		this.mainLayoutPanel.Margin = new Padding(0);
		this.mainLayoutPanel.TabIndex = 0;
		base.FormClosing += HandleFormClosing;
		base.AutoScaleDimensions = new SizeF(96f, 96f);
		base.AutoScaleMode = AutoScaleMode.Dpi;
		base.AutoSize = true;
		base.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		base.CancelButton = this.cancelButton;
		base.AcceptButton = this.okButton;
		base.Controls.Add(this.mainLayoutPanel);
		base.Name = "TopBottomEditorForm";
		this.rankUpDown.EndInit();
		this.buttonLayoutPanel.ResumeLayout(performLayout: false);
		this.buttonLayoutPanel.PerformLayout();
		this.valueLayoutPanel.ResumeLayout(performLayout: false);
		this.valueLayoutPanel.PerformLayout();
		this.mainLayoutPanel.ResumeLayout(performLayout: false);
		this.mainLayoutPanel.PerformLayout();
		ResumeLayout(performLayout: false);
		PerformLayout();
	}
}
