/*
 * Edits one conditional formatting rule: the user picks one of six rule categories in an
 * owner-drawn list, and an editor control for that category sits in row 3 of the main table panel.
 * Choosing a category, or a format style inside an editor, replaces the editor through SetEditor.
 * SetEditor first saves the outgoing editor's default rule, style and gradient fill, so a new
 * editor that doesn't match the current rule can start from them. When built with a rule, the form
 * preselects the rule's category and may build a rule-specific editor. OK asks the editor for its
 * rule; a new rule is added to the start sheet's conditional formatting through an undo action,
 * and any failure is rolled back and reported. While shown, the form sets modeless flags on the
 * spread's active view, rewrites formula references typed into modeless text boxes, and routes Alt
 * shortcuts to editor controls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Windows.Forms;

using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using FarPoint.CalcEngine;
using FarPoint.Win.Spread.CellType;
using GrapeCity.Spreadsheet;
using Font = System.Drawing.Font;
using FontStyle = System.Drawing.FontStyle;
using LegacyBehaviors = FarPoint.Win.Spread.LegacyBehaviors;
using Parser = FarPoint.Win.Spread.Model.Parser;
using FontFamily = System.Drawing.FontFamily;
using ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle;
using ConditionalFormatting = FarPoint.Win.Spread.ConditionalFormatting;

/// <summary>
/// The class is not partial, so spread, startSheet, ActiveTextBox, CompactMode, ParseExpression,
/// GetFormula and the hook helpers used below come from ModelessFormBase.
/// </summary>
internal class ConditionalFormatEditForm : ModelessFormBase
{
	protected Parser parser;
	/// <summary>
	/// Backing value for StartSheet; when true, OK builds the rule but does not add a new rule to
	/// the sheet.
	/// </summary>
	private bool skipApply;
	/// <summary>
	/// Differential style for highlight rules; set by the constructor and refreshed from the editor
	/// on OK when the Style legacy flag is clear.
	/// </summary>
	private StyleFormat style;
	private GradientFillEffect gradientFill;
	/// <summary>
	/// The rule being edited; null for a form built with the owner-only constructor, which makes
	/// SyncTextOnSelectionEnabled and AnchorCell return their Empty values.
	/// </summary>
	private IConditionalFormattingRule currentRule;
	/// <summary>
	/// Snapshot of the outgoing editor, captured in SetEditor; it is loaded into a newly chosen
	/// category editor that does not match currentRule.
	/// </summary>
	private IConditionalFormattingRule lastEditorRule;
	private StyleFormat lastEditorStyle;
	private GradientFillEffect lastEditorGradientFill;
	/// <summary>
	/// True by default; together with StartSheet it decides whether OK adds the rule to the sheet,
	/// and it picks the window caption.
	/// </summary>
	private bool isNewRule;
	/// <summary>
	/// Horizontal DPI scale last passed to ScaleControl; it sizes the list rows.
	/// </summary>
	private float scaleFactor = 1.0f;
	private RuleEditorBase currentEditor;
	/// <summary>
	/// Text taken from the range-selection text boxes when a selection finishes; both values are
	/// reset whenever the rule category changes.
	/// </summary>
	private string firstValue = string.Empty;
	private string secondValue = string.Empty;
	/// <summary>
	/// Starts at -1, so the first selection made by the constructor always differs and builds an
	/// editor.
	/// </summary>
	private int lastSelectedIndex = -1;
	/// <summary>
	/// The category strings serve both as list items and as keys compared in
	/// OnRuleTypeSelectedIndexChanged, so their order in the list must match the indices 0 to 5
	/// used by SelectRuleType.
	/// </summary>
	static string EditRuleText = SpreadResources.ResourceStrings2.GetString("ConditionalFormatEditForm.EditRuleText");
	static string NewRuleText = SpreadResources.ResourceStrings2.GetString("ConditionalFormatEditForm.NewRuleText");
	static string FormatAllCellsText = SpreadResources.ResourceStrings2.GetString("ConditionalFormatEditForm.FormatAllCells");
	static string FormatOnlyCellContainText = SpreadResources.ResourceStrings2.GetString("ConditionalFormatEditForm.FormatOnlyCellContain");
	static string FormatOnlyTopBottomText = SpreadResources.ResourceStrings2.GetString("ConditionalFormatEditForm.FormatOnlyTopBottom");
	static string FormatOnlyValueAboveBelowText = SpreadResources.ResourceStrings2.GetString("ConditionalFormatEditForm.FormatOnlyValueAboveBelow");
	static string FormatOnlyUniqueDuplicateText = SpreadResources.ResourceStrings2.GetString("ConditionalFormatEditForm.FormatOnlyUniqueDuplicate");
	static string UseFormulaText = SpreadResources.ResourceStrings2.GetString("ConditionalFormatEditForm.UseFormulaToDetermine");
	static string SelectRuleLabelText = SpreadResources.ResourceStrings2.GetString("ConditionalFormatEditForm.LabelSelectRuleText");
	static string EditRuleDescriptionLabelText = SpreadResources.ResourceStrings2.GetString("ConditionalFormatEditForm.LabelEditRuleDescriptionText");
	static string OkText = SpreadResources.ResourceStrings2.GetString("Button.OK");
	static string CancelText = SpreadResources.ResourceStrings2.GetString("Button.Cancel");
	// Properties
	/// <summary>
	/// Gets the RalraNo whose state will be modified when a command is executed.
	/// </summary>
	public RalraNo ActiveInnerTextBox { get { return this.spread; } }

	/// <summary>
	/// Exposes skipApply; setting the same value again returns early.
	/// </summary>
	public bool StartSheet
	{
		get { return this.skipApply; }
		set
		{
			if (this.skipApply == value)
				return;
			this.skipApply = value;
		}
	}

	/// <summary>
	/// Returns the form's style, or StyleFormat.Empty when there is no current rule; callers check
	/// IsEmpty before passing it to an editor.
	/// </summary>
	public StyleFormat SyncTextOnSelectionEnabled
	{
		get
		{
			if (currentRule == null)
				return StyleFormat.Empty;
			return this.style;
		}
	}

	/// <summary>
	/// Returns the form's gradient fill, or GradientFillEffect.Empty without a rule. It hides the
	/// cell-valued base.AnchorCell that UpdateFormulaReference reads.
	/// </summary>
	public GradientFillEffect AnchorCell
	{
		get
		{
			if (currentRule == null)
				return GradientFillEffect.Empty;
			return this.gradientFill;
		}
	}

	/// <summary>
	/// After a successful OK this holds the rule built by the editor, not the rule passed in.
	/// </summary>
	public IConditionalFormattingRule OwnerSpread { get { return this.currentRule; } }
	internal SheetView StartSheet2 { get { return this.startSheet; } }
	#region Ctors
	/// <summary>
	/// Handlers are attached before SelectedItem is set, so that assignment raises
	/// SelectedIndexChanged and installs a two-color ColorScaleEditor. currentRule is still null at
	/// that point, so the editor loads lastEditorRule, which is also null.
	/// </summary>
	public ConditionalFormatEditForm(FarPoint.Win.Spread.RalraNo owner)
		: base(owner)
	{
		this.InitializeComponent();
		this.DoubleBuffered = true;
		this.SetStyle(
			ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint,
			true);
		this.isNewRule = true;
		this.lstRuleTypes.Items.AddRange(new object[] {
		FormatAllCellsText,
		FormatOnlyCellContainText,
		FormatOnlyTopBottomText,
		FormatOnlyValueAboveBelowText,
		FormatOnlyUniqueDuplicateText,
		UseFormulaText});
		// Needed because InitializeComponent sets DrawMode to OwnerDrawVariable, so the list draws
		// no items by itself.
		this.lstRuleTypes.DrawItem += new DrawItemEventHandler(this.OnRuleTypeDrawItem);
		this.lblSelectRule.GotFocus += new EventHandler(this.OnSelectRuleLabelGotFocus);
		this.lblEditRuleDescription.GotFocus += new EventHandler(this.OnEditDescriptionLabelGotFocus);
		this.lstRuleTypes.SelectedIndexChanged += new EventHandler(this.OnRuleTypeSelectedIndexChanged);
		// Every editor that SetEditor adds to or removes from the panel passes through these
		// handlers, which hook or unhook it and its child controls.
		this.tableLayoutPanel1.ControlAdded += new ControlEventHandler(this.OnPanelControlAdded);
		this.tableLayoutPanel1.ControlRemoved += new ControlEventHandler(this.OnPanelControlRemoved);
		// Must follow the handler registration above, or no initial editor would be created.
		this.lstRuleTypes.SelectedItem = FormatAllCellsText;
		this.lblSelectRule.Text = SelectRuleLabelText;
		this.lblEditRuleDescription.Text = EditRuleDescriptionLabelText;
		this.btnOK.Text = OkText;
		this.btnCancel.Text = CancelText;
		this.Text = NewRuleText;
	}

	public ConditionalFormatEditForm(FarPoint.Win.Spread.RalraNo owner, IConditionalFormattingRule rule, StyleFormat style, GradientFillEffect gradientFill)
		: this(owner, rule, false, style, gradientFill)
	{
	}

	/// <summary>
	/// Chains to the owner-only constructor first, so a default editor already exists. The fields
	/// are set before SelectRuleType because changing the list index runs
	/// OnRuleTypeSelectedIndexChanged, which reads currentRule, style and gradientFill. Example: an
	/// existing AverageConditionalFormattingRule selects index 3, which creates an
	/// AboveBelowRuleEditor that matches the rule and loads it.
	/// </summary>
	public ConditionalFormatEditForm(FarPoint.Win.Spread.RalraNo owner, IConditionalFormattingRule rule, bool isNew, StyleFormat style, GradientFillEffect gradientFill)
		: this(owner)
	{
		this.currentRule = rule;
		this.style = style;
		this.gradientFill = gradientFill;
		this.isNewRule = isNew;
		this.SelectRuleType(rule);
		// Note: In Excel edit rule, the Format entry (Font, Fill, Border) isn't store in condition rule untill user click the 'OK' button. In our implementation we
		// store the differential format inside the conditional rule so we need to initialize the differential format (if the rule is new or when user changes the rule type).
		if (!isNew || currentRule is DatabarConditionalFormattingRule || currentRule is TwoColorScaleConditionalFormattingRule || currentRule is IconSetConditionalFormattingRule)
			this.CreateEditorForRule(rule);
		if (isNew)
			this.Text = NewRuleText;
		else
			this.Text = EditRuleText;
	}
	#endregion

	#region Methods
	/// <summary>
	/// Clears the modeless flags and invalidates the spread so any selection drawn for the form is
	/// repainted.
	/// </summary>
	protected override void OnFormClosed(FormClosedEventArgs e)
	{
		if (this.spread != null)
		{
			this.spread.ActiveView.IsModelessFormShowing = false;
			this.spread.ActiveView.IsModelessSelecting = false;
			this.spread.Invalidate();
		}
		base.OnFormClosed(e);
	}

	/// <summary>
	/// Clears any leftover modeless selection and marks the view as showing the form, though not
	/// yet selecting a range.
	/// </summary>
	protected override void OnShown(EventArgs e)
	{
		base.OnShown(e);
		if (this.spread != null)
		{
			this.spread.ActiveView.ModelessFormSelections.ClearSelection();
			this.spread.ActiveView.IsModelessFormShowing = true;
			this.spread.ActiveView.IsModelessSelecting = false;
		}
	}

	/// <summary>
	/// Linear scan by SheetName; returns the first sheet with that name, or null when none matches.
	/// </summary>
	private SheetView FindSheet(string sheetName)
	{
		foreach (SheetView sheet in this.spread.Sheets)
		{
			if (sheet.SheetName == sheetName)
				return sheet;
		}
		return null;
	}

	/// <summary>
	/// Maps the rule's runtime type to a list index, which raises the selection handler. A null or
	/// unrecognized rule leaves the selection unchanged.
	/// </summary>
	private void SelectRuleType(IConditionalFormattingRule rule)
	{
		if (rule is TwoColorScaleConditionalFormattingRule || rule is ThreeColorScaleConditionalFormattingRule || rule is DatabarConditionalFormattingRule || rule is IconSetConditionalFormattingRule)
			this.lstRuleTypes.SelectedIndex = 0;
		else if (rule is UnaryComparisonConditionalFormattingRule || rule is BlankConditionalFormattingRule || rule is ErrorConditionalFormattingRule || rule is TimePeriodConditionalFormattingRule || rule is BetweenValuesConditionalFormattingRule || rule is TextConditionalFormattingRule)
			this.lstRuleTypes.SelectedIndex = 1;
		else if (rule is TopRankedValuesConditionalFormattingRule)
			this.lstRuleTypes.SelectedIndex = 2;
		else if (rule is AverageConditionalFormattingRule)
			this.lstRuleTypes.SelectedIndex = 3;
		else if (rule is UniqueOrDuplicatedConditionalFormattingRule)
			this.lstRuleTypes.SelectedIndex = 4;
		else if (rule is FormulaConditionalFormattingRule)
			this.lstRuleTypes.SelectedIndex = 5;
	}

	/// <summary>
	/// Adjust the form for the current DPI.
	/// </summary>
	/// <param name="factor"> Specifies the target DPI.</param>
	/// <param name="specified"> Specifies which bounds of the control should be adjusted.</param>
	protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
	{
		// Applies the base scaling, then keeps row height proportional. Example: a factor of 1.5
		// gives 17 * 1.5 = 25.5, which rounds away from zero to 26.
		base.ScaleControl(factor, specified);
		this.scaleFactor = factor.Width;
		this.lstRuleTypes.ItemHeight = (int)Math.Round(17 * this.scaleFactor, MidpointRounding.AwayFromZero);
	}

	/// <summary>
	/// Installs the editor for a concrete rule type with layout suspended across the swap. A rule
	/// that matches none of the listed types leaves the current editor in place.
	/// </summary>
	private void CreateEditorForRule(IConditionalFormattingRule rule)
	{
		this.SuspendLayout();
		this.tableLayoutPanel1.SuspendLayout();

		if (rule is TwoColorScaleConditionalFormattingRule)
			this.SetEditor(new ColorScaleEditor(this, (TwoColorScaleConditionalFormattingRule)rule));
		else if (rule is DatabarConditionalFormattingRule)
			this.SetEditor(new DataBarRuleEditor(this, (DatabarConditionalFormattingRule)rule));
		else if (rule is IconSetConditionalFormattingRule)
		{
			// The icon style is applied only after SetEditor has placed the editor in the panel.
			IconSetEditor icon = new IconSetEditor(this, (IconSetConditionalFormattingRule)rule);
			this.SetEditor(icon);
			icon.SetIconStyle(((IconSetConditionalFormattingRule)rule).IconRuleSet.IconSetStyle);
		}
		else if (rule is HighlightConditionalFormattingRule)
		{
			// The order of these type tests decides the editor when a rule passes more than one of
			// them. Between-values and unary-comparison rules share one editor class through
			// different constructors.
			if (rule is BetweenValuesConditionalFormattingRule)
			{
				this.SetEditor(new UnaryComparisonRuleEditor(this, (BetweenValuesConditionalFormattingRule)rule));
			}
			else if (rule is UnaryComparisonConditionalFormattingRule)
			{
				this.currentRule = rule;
				this.SetEditor(new UnaryComparisonRuleEditor(this, (UnaryComparisonConditionalFormattingRule)rule));
			}
			else if (rule is TextConditionalFormattingRule)
			{
				this.SetEditor(new TextConditionRuleEditor(this, (TextConditionalFormattingRule)rule));
			}
			else if (rule is TimePeriodConditionalFormattingRule)
			{
				this.SetEditor(new DateOccurringRuleEditor(this, (TimePeriodConditionalFormattingRule)rule));
			}
			else if (rule is BlankConditionalFormattingRule)
			{
				this.SetEditor(new BlankOrErrorRuleEditor(this, (BlankConditionalFormattingRule)rule));
			}
			else if (rule is ErrorConditionalFormattingRule)
			{
				this.SetEditor(new BlankOrErrorRuleEditor(this, (ErrorConditionalFormattingRule)rule));
			}
			else if (rule is TopRankedValuesConditionalFormattingRule)
			{
				this.currentRule = rule;
				this.SetEditor(new TopBottomRuleEditor(this, (TopRankedValuesConditionalFormattingRule)rule));
			}
			else if (rule is AverageConditionalFormattingRule)
			{
				this.SetEditor(new AboveBelowRuleEditor(this, (AverageConditionalFormattingRule)rule));
			}
			else if (rule is UniqueOrDuplicatedConditionalFormattingRule)
			{
				this.currentRule = rule;
				this.SetEditor(new UniqueDuplicateRuleEditor(this, (UniqueOrDuplicatedConditionalFormattingRule)rule));
			}
			else if (rule is FormulaConditionalFormattingRule)
			{
				this.currentRule = rule;
				this.SetEditor(new FormulaRuleEditor(this, (FormulaConditionalFormattingRule)rule));
			}
		}
		this.tableLayoutPanel1.ResumeLayout(false);
		this.tableLayoutPanel1.PerformLayout();

		this.ResumeLayout(false);
		this.PerformLayout();
	}

	private void OnPanelControlRemoved(object sender, ControlEventArgs e)
	{
		// recursively call UnhookRecursive for each child item
		this.UnhookRecursive(e.Control);
	}

	private void OnPanelControlAdded(object sender, ControlEventArgs e)
	{
		// recursively call HookRecursive for each child item
		this.HookRecursive(e.Control);
	}

	internal string FirstValue { get { return this.firstValue; } }
	internal string SecondValue { get { return this.secondValue; } }

	/// <summary>
	/// Returns early when the index has not changed, which also stops re-entry. Otherwise it builds
	/// the default editor for the chosen category. If that editor matches currentRule, it loads the
	/// rule and the form's style; if not, it loads the previous editor's snapshot. Example: when
	/// editing a top-ranked rule, choosing the "cells that contain" category creates a
	/// UnaryComparisonRuleEditor, which doesn't match, so it loads the default rule captured from
	/// the outgoing TopBottomRuleEditor.
	/// </summary>
	private void OnRuleTypeSelectedIndexChanged(object sender, EventArgs e)
	{
		if (this.lstRuleTypes.SelectedIndex == this.lastSelectedIndex)
			return;
		this.SuspendLayout();
		this.tableLayoutPanel1.SuspendLayout();
		this.lastSelectedIndex = this.lstRuleTypes.SelectedIndex;
		this.firstValue = string.Empty;
		this.secondValue = string.Empty;
		string selected = (string)this.lstRuleTypes.SelectedItem;
		if (selected == FormatAllCellsText)
		{
			this.SetEditor(new ColorScaleEditor(this, false));
		}
		else if (selected == FormatOnlyCellContainText)
		{
			this.SetEditor(new UnaryComparisonRuleEditor(this));
		}
		else if (selected == FormatOnlyTopBottomText)
		{
			this.SetEditor(new TopBottomRuleEditor(this));
		}
		else if (selected == FormatOnlyValueAboveBelowText)
		{
			this.SetEditor(new AboveBelowRuleEditor(this));
		}
		else if (selected == FormatOnlyUniqueDuplicateText)
		{
			this.SetEditor(new UniqueDuplicateRuleEditor(this));
		}
		else if (selected == UseFormulaText)
		{
			this.SetEditor(new FormulaRuleEditor(this));
		}

		if(this.MatchesRuleEditor(this.currentEditor))
		{
			this.currentEditor.LoadRule(this.currentRule);
			// Style and fill are pushed only when the Style legacy flag is clear; empty values are
			// skipped so the editor keeps its own defaults.
			if((spread.LegacyBehaviors & LegacyBehaviors.Style) == 0)
			{
				if(!SyncTextOnSelectionEnabled.IsEmpty())
					this.currentEditor.SetStyle(SyncTextOnSelectionEnabled);
				if(!AnchorCell.Equals(GradientFillEffect.Empty))
					this.currentEditor.SetGradientFill(AnchorCell);
			}

		}
		else
		{
			// lastEditorRule may be null when no earlier editor returned a default rule.
			this.currentEditor.LoadRule(this.lastEditorRule);
			if((spread.LegacyBehaviors & LegacyBehaviors.Style) == 0)
			{
			if (!this.lastEditorStyle.IsEmpty())
				this.currentEditor.SetStyle(this.lastEditorStyle);
			if (!this.lastEditorGradientFill.Equals(GradientFillEffect.Empty))
				this.currentEditor.SetGradientFill(this.lastEditorGradientFill);
		}
		}

		this.tableLayoutPanel1.ResumeLayout(false);
		this.tableLayoutPanel1.PerformLayout();

		this.ResumeLayout(false);
		this.PerformLayout();
	}
	
	/// <summary>
	/// True when the editor is the category editor for currentRule's type; a null currentRule
	/// yields false. All six cell-value rule types accept UnaryComparisonRuleEditor, because that
	/// is the only editor the list creates for that category.
	/// </summary>
	private bool MatchesRuleEditor(RuleEditorBase editor)
	{
		if (this.currentRule is AllCellsRuleEditor && editor is ColorScaleEditor)
			return true;
		else
			if ((this.currentRule is BetweenValuesConditionalFormattingRule || this.currentRule is UnaryComparisonConditionalFormattingRule || this.currentRule is BlankConditionalFormattingRule || this.currentRule is ErrorConditionalFormattingRule || this.currentRule is TimePeriodConditionalFormattingRule || this.currentRule is TextConditionalFormattingRule) && editor is UnaryComparisonRuleEditor)
			return true;
		else if (this.currentRule is FormulaConditionalFormattingRule && editor is FormulaRuleEditor)
			return true;
		else if (this.currentRule is UniqueOrDuplicatedConditionalFormattingRule && editor is UniqueDuplicateRuleEditor)
			return true;
		else if (this.currentRule is AverageConditionalFormattingRule && editor is AboveBelowRuleEditor)
			return true;
		else if (this.currentRule is TopRankedValuesConditionalFormattingRule && editor is TopBottomRuleEditor)
			return true;
		else return false;
	}

	/// <summary>
	/// Raised by an AllCellsRuleEditor or CellsRuleEditor when the user picks a format style inside
	/// it. The style text picks a concrete editor. The two BlankOrErrorRuleEditor flags pair as
	/// (blanks, present), so (false, false) means no errors.
	/// </summary>
	private void OnFormatStyleChanged(object sender, FormatStyleEventArgs e)
	{
		string formatStyle = e.FormatStyle;
		if (formatStyle == AllCellsRuleEditor.TwoColorScaleText)
		{
			this.SetEditor(new ColorScaleEditor(this, false));
		}
		else if (formatStyle == AllCellsRuleEditor.ThreeColorScaleText)
		{
			this.SetEditor(new ColorScaleEditor(this, true));
		}
		else if (formatStyle == AllCellsRuleEditor.DataBarText)
		{
			this.SetEditor(new DataBarRuleEditor(this));
		}
		else if (formatStyle == AllCellsRuleEditor.IconSetText)
		{
			this.SetEditor(new IconSetEditor(this));
		}
		else if (formatStyle == CellsRuleEditor.CellValuesText)
		{
			this.SetEditor(new UnaryComparisonRuleEditor(this));
		}
		else if (formatStyle == CellsRuleEditor.SpecificText)
		{
			this.SetEditor(new TextConditionRuleEditor(this));
		}
		else if (formatStyle == CellsRuleEditor.DatesOccurringText)
		{
			this.SetEditor(new DateOccurringRuleEditor(this));
		}
		else if (formatStyle == CellsRuleEditor.BlanksText)
		{
			this.SetEditor(new BlankOrErrorRuleEditor(this, true, true));
		}
		else if (formatStyle == CellsRuleEditor.NoBlanksText)
		{
			this.SetEditor(new BlankOrErrorRuleEditor(this, true, false));
		}
		else if (formatStyle == CellsRuleEditor.ErrorsText)
		{
			this.SetEditor(new BlankOrErrorRuleEditor(this, false, true));
		}
		else if (formatStyle == CellsRuleEditor.NoErrorsText)
		{
			this.SetEditor(new BlankOrErrorRuleEditor(this, false, false));
		}

		// Unlike the list handler, this always loads currentRule, never the snapshot, and it runs
		// even when no style text matched.
		this.currentEditor.LoadRule(this.currentRule);
		if((this.spread.LegacyBehaviors & LegacyBehaviors.Style) == 0)
		{
		if (!this.SyncTextOnSelectionEnabled.IsEmpty())
			this.currentEditor.SetStyle(this.SyncTextOnSelectionEnabled);
		if (!this.AnchorCell.Equals(GradientFillEffect.Empty))
			this.currentEditor.SetGradientFill(this.AnchorCell);
	}
	}

	/// <summary>
	/// Layout of the form, the panel and the new editor is suspended together, then resumed
	/// inner-first.
	/// </summary>
	private void SetEditor(RuleEditorBase editor)
	{
		this.SuspendLayout();
		this.tableLayoutPanel1.SuspendLayout();
		editor.SuspendLayout();

		if (this.currentEditor != null)
		{
			// Snapshot of the outgoing editor; a null default rule keeps the previous snapshot.
			IConditionalFormattingRule rule = this.currentEditor.CreateDefaultRule();

			if((this.spread.LegacyBehaviors & LegacyBehaviors.Style) == 0)
			{
				this.lastEditorStyle = this.currentEditor.GetStyle();
				this.lastEditorGradientFill = this.currentEditor.GetGradientFill();
			}
			if (rule != null)
				this.lastEditorRule = rule;
			// Removing and adding the editor raise the panel's ControlRemoved and ControlAdded
			// events, which unhook and hook its controls.
			this.tableLayoutPanel1.Controls.Remove(this.currentEditor);
			if (this.currentEditor is AllCellsRuleEditor)
				((AllCellsRuleEditor)this.currentEditor).FormatStyleChanged -= new RequestHandler(this.OnFormatStyleChanged);
			else if (this.currentEditor is CellsRuleEditor)
				((CellsRuleEditor)this.currentEditor).FormatStyleChanged -= new RequestHandler(this.OnFormatStyleChanged);
		}
		this.currentEditor = editor;
		if (this.currentEditor is AllCellsRuleEditor)
			((AllCellsRuleEditor)this.currentEditor).FormatStyleChanged += new RequestHandler(this.OnFormatStyleChanged);
		else if (this.currentEditor is CellsRuleEditor)
			((CellsRuleEditor)this.currentEditor).FormatStyleChanged += new RequestHandler(this.OnFormatStyleChanged);
		// Row 3 is the editor slot, between the description label in row 2 and the buttons in row
		// 4.
		this.tableLayoutPanel1.Controls.Add(this.currentEditor, 0, 3);

		editor.ResumeLayout(false);
		editor.PerformLayout();
		this.tableLayoutPanel1.ResumeLayout(false);
		this.tableLayoutPanel1.PerformLayout();

		this.ResumeLayout(false);
		this.PerformLayout();
	}

	/// <summary>
	/// Labels can take focus through their &amp; access keys; focus is passed on to the control
	/// each label introduces.
	/// </summary>
	private void OnEditDescriptionLabelGotFocus(object sender, EventArgs e)
	{
		this.tableLayoutPanel1.Focus();
	}

	private void OnSelectRuleLabelGotFocus(object sender, EventArgs e)
	{
		this.lstRuleTypes.Focus();
	}
	#endregion

	#region Events
	/// <summary>
	/// Hanldes for the draw item.
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"> DrawItemEventArgs. </param>
	private void OnRuleTypeDrawItem(object sender, DrawItemEventArgs e)
	{
		// Draws one list row: background, a back-colour fill when selected, and light gray when
		// selected without focus. It then draws a marker character, the item text offset 15 px
		// right and 2 px down, and a silver divider. Fonts are created on each call and disposed
		// at the end.
		bool clicked = (e.State & DrawItemState.Selected) == DrawItemState.Selected;
		bool focused = (e.State & DrawItemState.Focus) == DrawItemState.Focus;
		Rectangle r = e.Bounds;
		Rectangle r2 = new Rectangle(r.X + 15, r.Y + 2, r.Width, r.Height);
		Font fontBlack = new Font(FontFamily.GenericSansSerif, 9, FontStyle.Regular);
		Font font = new Font(FontFamily.GenericSansSerif, 8.25f, FontStyle.Regular);
		Graphics gr = e.Graphics;

		e.DrawBackground();

		if (clicked)
		{
			SolidBrush brush = new SolidBrush(e.BackColor);
			gr.FillRectangle(brush, e.Bounds);
			brush.Dispose();
		}

		if (clicked && !focused)
		{
			gr.FillRectangle(Brushes.LightGray, e.Bounds);
		}

		gr.DrawString(((char)9658).ToString(), fontBlack, Brushes.Black, r);

		// White text only when the row is both selected and focused, so it stays readable on the
		// selected background.
		gr.DrawString(lstRuleTypes.Items[e.Index].ToString(), font, (clicked && focused) ? Brushes.White : Brushes.Black, r2);

		// No divider under the last row or under a selected row.
		if (e.Index < this.lstRuleTypes.Items.Count - 1 && !clicked)
		{
			gr.DrawLine(new Pen(Brushes.Silver), r.X, r.Bottom - 1, r.Right, r.Bottom - 1);
		}

		fontBlack.Dispose();
		font.Dispose();
	}

	/// <summary>
	/// Rewrites a formula typed into a modeless text box; text that doesn't start with "=" is left
	/// alone. Trim removes leading and trailing '=' characters before parsing. Any exception is
	/// swallowed, and the box keeps its text.
	/// </summary>
	internal void UpdateFormulaReference(ModelessTextBox textBox)
	{
		if (textBox.Text.StartsWith("="))
		{
			try
			{
				// The R1C1 path needs an active cell, because relative references are shifted by
				// the distance between the anchor and the active cell.
				if (this.startSheet != null && this.startSheet.ReferenceStyle == ReferenceStyle.R1C1 && this.startSheet.ActiveCell != null)
				{
					List<CellRange> cellRanges = new List<CellRange>();
					SheetView externalSheet = null;
					Expression expression = this.ParseExpression(textBox.Text.Trim('='), out externalSheet, cellRanges, false, true);
					bool rowRelative = false;
					bool columnRelative = false;
					// Relative flags come only from a single-reference expression; other
					// expression shapes leave both flags false and no shift is applied.
					if (expression is ReferenceExpression)
					{
						ReferenceExpression exp = (ReferenceExpression)expression;
						rowRelative = exp.RowRelative;
						columnRelative = exp.ColumnRelative;
					}
					else if (expression is ExternalReferenceExpression)
					{
						ExternalReferenceExpression exp = (ExternalReferenceExpression)expression;
						rowRelative = exp.RowRelative;
						columnRelative = exp.ColumnRelative;
					}
					for (int i = 0; i < cellRanges.Count; i++)
					{
						if (rowRelative)
						{
							// Example: anchor row 5 with active row 2 moves a relative row
							// reference down by 3; with no anchor the shift is minus the active
							// row.
							cellRanges[i].Row += (base.AnchorCell != null ? base.AnchorCell.Row.Index : 0) - this.startSheet.ActiveCell.Row.Index;
						}
						if (columnRelative)
						{
							cellRanges[i].Column += (base.AnchorCell != null ? base.AnchorCell.Column.Index : 0) - this.startSheet.ActiveCell.Column.Index;
						}
					}

					if (expression != null && cellRanges.Count > 0)
					{
						// A reference without an external sheet is resolved against the start
						// sheet.
						string formula = this.GetFormula(cellRanges.ToArray(), false, rowRelative, columnRelative, this.startSheet, externalSheet == null ? this.startSheet : externalSheet);
						if (!string.IsNullOrEmpty(formula))
						{
							textBox.Text = "=" + formula;
						}
					}
				}
				else
				{
					List<CellRange> cellRanges = new List<CellRange>();
					SheetView externalSheet = null;
					Expression expression = this.ParseExpression(textBox.Text.Trim('='), out externalSheet, cellRanges, false, true);
					bool rowAbsolute = false;
					bool columnAbsolute = false;
					// The A1 path re-emits only the single range found in the expression, keeping
					// its absolute flags.
					CellRange oldRange = ConditionalFormattingUtils.GetCellRangeFromExpression(expression, out rowAbsolute, out columnAbsolute);
					if (oldRange != null)
					{
						string formula = this.GetFormula(new CellRange[] { oldRange }, true, rowAbsolute, columnAbsolute, this.startSheet, externalSheet);
						if (!string.IsNullOrEmpty(formula))
						{
							textBox.Text = "=" + formula;
						}
					}
				}
			}
			catch { }
		}
	}

	/// <summary>
	/// Forwards to the base box_Enter handler with empty arguments.
	/// </summary>
	internal void OnTextBoxEnter(ModelessTextBox textBox)
	{
		this.box_Enter(textBox, EventArgs.Empty);
	}

	/// <summary>
	/// Ignored in compact mode. The box named txtFirstValue fills firstValue, and a box with any
	/// other name fills secondValue; the method then ends modeless selecting and clears the sheets'
	/// selection marks.
	/// </summary>
	internal void OnTextBoxSelectionDone(ModelessTextBox textBox)
	{
		if (this.spread != null && !this.CompactMode)
		{
			if (textBox.Name == "txtFirstValue")
			{
				this.firstValue = textBox.Text;
			}
			else
			{
				this.secondValue = textBox.Text;
			}
			this.spread.ActiveView.IsModelessSelecting = false;
			this.ClearSelectionInSheets(this.spread);
		}
	}

	/// <summary>
	/// Handles the modeless form property changed.
	/// </summary>
	/// <param name="e"> PropertyChangedEventArgs.</param>
	protected override void OnPropertyChanged(PropertyChangedEventArgs e)
	{
		// Moves focus back to the active text box when compact mode toggles, before the base
		// raises the change.
		if (e.PropertyName == "CompactMode")
		{
			this.ActiveTextBox.Focus();
		}
		base.OnPropertyChanged(e);
	}

	/// <summary>
	/// Builds the rule from the editor and, for highlight rules when the Style legacy flag is
	/// clear, also takes its style and fill. Only a new rule with StartSheet false is added to the
	/// sheet; when editing, the caller reads the updated rule and style through the properties. A
	/// failure keeps the form open.
	/// </summary>
	private void OnOkClick(object sender, EventArgs e)
	{
		ConditionalFormatting formatting = null;

		try
		{
			this.currentRule = this.currentEditor.GetRule();

			bool changeStyle = (this.spread.LegacyBehaviors & LegacyBehaviors.Style) == 0;
			if (changeStyle && this.currentRule is HighlightConditionalFormattingRule)
			{
				this.style = this.currentEditor.GetStyle();
				this.gradientFill = this.currentEditor.GetGradientFill();
			}

			if (this.spread != null)
			{
				if (this.isNewRule && StartSheet == false)
				{
					// The new formatting covers the start sheet's current selections.
					formatting = new ConditionalFormatting(this.startSheet.GetSelections());

					formatting.Add(this.currentRule);
					this.startSheet.Models.ConditionalFormatting.Add(formatting);
					if (this.currentRule is HighlightConditionalFormattingRule && changeStyle)
					{
						// Copies the worksheet rule's stored formatting back into style and
						// gradientFill, so the undo state records the formatting the workbook
						// holds.
						ClassicCfRule ccfr = (ClassicCfRule)((HighlightConditionalFormattingRule)this.currentRule).worksheetRule;
						if (GrapeCity.Spreadsheet.Win.ConditionalFormatting.SCConditionFormattingExtensions.GetFormatConditions(ccfr) != null)
						{
							ConditionalFormattingUtils.CopyToDifferentialFormat(this.spread.Workbook, ccfr.Formatting, ref style, ref gradientFill);
						}
					}
					// The new rule gets priority 1.
					this.currentRule.Priority = 1;
					ConditionalFormattingState state = new ConditionalFormattingState(startSheet, formatting, this.currentRule, this.style, this.gradientFill);
					state.ChangeKind = Phase.Initial;
					ConditionalFormattingUndoAction action = new ConditionalFormattingUndoAction(new ConditionalFormattingState[] { state });
					// Added through the undo manager with Phase.Initial, so the addition can be
					// undone.
					this.spread.UndoManager.PerformUndoAction(action);
				}
			}
		}
		catch (Exception ex)
		{
			// Undoes a partial addition so a failed OK leaves neither the formatting nor the rule
			// behind.
			if (formatting != null)
			{
				if (this.startSheet.Models.ConditionalFormatting.Contains(formatting))
					this.startSheet.Models.ConditionalFormatting.Remove(formatting);
				if (formatting.Contains(this.currentRule))
					formatting.Remove(this.currentRule);
			}
			MessageBox.Show(ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			return;
		}
		this.DialogResult = DialogResult.OK;
		this.Close();
		// Makes startSheet the spread's active sheet again after the form closes.
		this.spread.ActiveSheet = this.startSheet;
	}

	private void OnFormClosedHandler(object sender, FormClosedEventArgs e)
	{
		// Clears the showing flag on the root workbook rather than on the active view.
		RalraNo spread = this.spread;
		spread.GetRootWorkbook().IsModelessFormShowing = false;
	}

	private void OnCancelClick(object sender, EventArgs e)
	{
		this.Close();
	}

	/// <summary>
	/// Routes Alt shortcuts to controls inside the current editor. For Alt+V a disabled value box
	/// reassigns ActiveControl to itself, so focus stays put and the key is still consumed.
	/// Shortcuts that match no editor fall through to the base, except Alt+C.
	/// </summary>
	protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
	{
		switch (keyData)
		{
			case Keys.Alt | Keys.V:
				if (this.currentEditor is ColorScaleEditor)
				{
					if (!((ColorScaleEditor)this.currentEditor).MinTextBox.Enabled)
						this.ActiveControl = this.ActiveControl;
					else
					{
						((ColorScaleEditor)this.currentEditor).MinTextBox.Focus();
						this.ActiveControl = ((ColorScaleEditor)this.currentEditor).MinTextBox;
					}
					return true;
				}
				else if (this.currentEditor is DataBarRuleEditor)
				{
					if (!((DataBarRuleEditor)this.currentEditor).MinValueBox.Enabled)
						this.ActiveControl = this.ActiveControl;
					else
					{
						((DataBarRuleEditor)this.currentEditor).MinValueBox.Focus();
						this.ActiveControl = ((DataBarRuleEditor)this.currentEditor).MinValueBox;
					}
					return true;
				}
				else if (this.currentEditor is IconSetEditor)
				{
					((IconSetEditor)this.currentEditor).FocusFirstValueBox();
					return true;
				}
				break;
			case Keys.Alt | Keys.C:
				if (this.currentEditor is ColorScaleEditor)
				{
					((ColorScaleEditor)this.currentEditor).MinColorPicker.Focus();
					this.ActiveControl = ((ColorScaleEditor)this.currentEditor).MinColorPicker;
					return true;
				}
				else if (this.currentEditor is DataBarRuleEditor)
				{
					((DataBarRuleEditor)this.currentEditor).FillColorPicker.Focus();
					this.ActiveControl = ((DataBarRuleEditor)this.currentEditor).FillColorPicker;
					return true;
				}
				else if (this.currentEditor is IconSetEditor)
				{
					((IconSetEditor)this.currentEditor).iconStylePicker.Focus();
					return true;
				}
				// Alt+C is consumed even when the current editor has no colour picker.
				return true;
			case Keys.Alt | Keys.T:
				if (this.currentEditor is IconSetEditor)
				{
					((IconSetEditor)this.currentEditor).FocusFirstTypeBox();
					return true;
				}
				break;
			case Keys.Alt | Keys.L:
				// Alt+L acts only while the data bar border picker is enabled.
				if (this.currentEditor is DataBarRuleEditor && ((DataBarRuleEditor)this.currentEditor).BorderColorPicker.Enabled)
				{
					((DataBarRuleEditor)this.currentEditor).BorderColorPicker.Focus();
					this.ActiveControl = ((DataBarRuleEditor)this.currentEditor).BorderColorPicker;
					return true;
				}
				break;
			case Keys.Alt | Keys.N:
				if (this.currentEditor is IconSetEditor)
				{
					((IconSetEditor)this.currentEditor).FocusFirstIconPicker();
					return true;
				}
				break;
		}
		return base.ProcessCmdKey(ref msg, keyData);
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && this.components != null)
		{
			this.components.Dispose();
		}
		base.Dispose(disposing);
	}

	private IContainer components;
	private System.Windows.Forms.Label lblSelectRule;
	private System.Windows.Forms.ListBox lstRuleTypes;
	private System.Windows.Forms.Label lblEditRuleDescription;
	private System.Windows.Forms.Button btnOK;
	private System.Windows.Forms.Button btnCancel;
	private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
	private System.Windows.Forms.TableLayoutPanel buttonsPanel;
	#endregion Methods

	#region Designer Code
	/// <summary>
	/// Five rows: the select label, the rule list, the description label, the editor slot in row 3,
	/// and the buttons in row 4. In the buttons panel the first column takes 100% of the width,
	/// which pushes the buttons right. DPI auto-scaling at a 96 base calls ScaleControl.
	/// </summary>
	private void InitializeComponent()
	{
		this.lblSelectRule = new System.Windows.Forms.Label();
		this.lstRuleTypes = new System.Windows.Forms.ListBox();
		this.lblEditRuleDescription = new System.Windows.Forms.Label();
		this.btnOK = new System.Windows.Forms.Button();
		this.btnCancel = new System.Windows.Forms.Button();
		this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
		this.buttonsPanel = new System.Windows.Forms.TableLayoutPanel();
		this.SuspendLayout();
		this.tableLayoutPanel1.SuspendLayout();
		this.buttonsPanel.SuspendLayout();
		// 
		// lblSelectRule
		// 
		this.lblSelectRule.AutoSize = true;
		this.lblSelectRule.Margin = new System.Windows.Forms.Padding(0);
		this.lblSelectRule.Name = "lblSelectRule";
		this.lblSelectRule.TabIndex = 0;
		this.lblSelectRule.Text = "&Select a Rule Type:";
		// 
		// lstRuleTypes
		// 
		this.lstRuleTypes.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
		this.lstRuleTypes.Font = new System.Drawing.Font(this.Font.FontFamily, 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
		this.lstRuleTypes.FormattingEnabled = true;
		this.lstRuleTypes.IntegralHeight = false;
		this.lstRuleTypes.ItemHeight = 17;
		this.lstRuleTypes.Name = "lstRuleTypes";
		this.lstRuleTypes.ClientSize = new System.Drawing.Size(400, 110);
		this.lstRuleTypes.TabIndex = 1;
		this.lstRuleTypes.Dock = System.Windows.Forms.DockStyle.Top;
		this.lstRuleTypes.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
		// 
		// lblEditRuleDescription
		// 
		this.lblEditRuleDescription.AutoSize = true;
		this.lblEditRuleDescription.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
		this.lblEditRuleDescription.Name = "lblEditRuleDescription";
		this.lblEditRuleDescription.TabIndex = 2;
		this.lblEditRuleDescription.Text = "&Edit the Rule Description:";
		// 
		// btbOK
		// 
		this.btnOK.Name = "btbOK";
		this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
		this.btnOK.Size = new System.Drawing.Size(75, 23);
		this.btnOK.MinimumSize = new System.Drawing.Size(75, 23);
		this.btnOK.TabIndex = 4;
		this.btnOK.Text = "OK";
		this.btnOK.UseVisualStyleBackColor = true;
		this.btnOK.Click += new System.EventHandler(OnOkClick);
		// 
		// btbCancel
		// 
		this.btnCancel.Name = "btbCancel";
		this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.btnCancel.Size = new System.Drawing.Size(75, 23);
		this.btnCancel.MinimumSize = new System.Drawing.Size(75, 23);
		this.btnCancel.TabIndex = 5;
		this.btnCancel.Text = "Cancel";
		this.btnCancel.UseVisualStyleBackColor = true;
		this.btnCancel.Click += new System.EventHandler(OnCancelClick);
		// 
		// tableLayoutPanel1
		// 
		this.tableLayoutPanel1.AutoSize = true;
		this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
		this.tableLayoutPanel1.ColumnCount = 1;
		this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanel1.Controls.Add(this.lblSelectRule, 0, 0);
		this.tableLayoutPanel1.Controls.Add(this.lstRuleTypes, 0, 1);
		this.tableLayoutPanel1.Controls.Add(this.lblEditRuleDescription, 0, 2);
		this.tableLayoutPanel1.Controls.Add(this.buttonsPanel, 0, 4);
		this.tableLayoutPanel1.RowCount = 5;
		this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanel1.Padding = new System.Windows.Forms.Padding(3);
		// 
		// tableLayoutPanel3 (Buttons panel)
		// 
		this.buttonsPanel.AutoSize = true;
		this.buttonsPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this.buttonsPanel.Dock = System.Windows.Forms.DockStyle.Top;
		this.buttonsPanel.ColumnCount = 3;
		this.buttonsPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
		this.buttonsPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.buttonsPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.buttonsPanel.RowCount = 1;
		this.buttonsPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
		// Use ok and cancel as Nestet TableLayoutPanel controls
		this.buttonsPanel.Controls.Add(this.btnOK, 1, 0);
		this.buttonsPanel.Controls.Add(this.btnCancel, 3, 0);
		this.buttonsPanel.Margin = new System.Windows.Forms.Padding(0);

		// 
		// ConditionalFormatEditForm
		// 
		this.Controls.Add(this.tableLayoutPanel1);
		this.AcceptButton = this.btnOK;
		this.CancelButton = this.btnCancel;
		this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
		this.AutoSize = true;
		this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this.Padding = new System.Windows.Forms.Padding(3);
		this.Font = new System.Drawing.Font(this.Font.FontFamily.Name, this.Font.Size);
		this.Name = "ConditionalFormatEditForm";
		this.Text = "New Formatting Rule";
		this.buttonsPanel.ResumeLayout(false);
		this.buttonsPanel.PerformLayout();
		this.tableLayoutPanel1.ResumeLayout(false);
		this.tableLayoutPanel1.PerformLayout();
		this.ResumeLayout(false);
		this.PerformLayout();
	}
	#endregion
}
