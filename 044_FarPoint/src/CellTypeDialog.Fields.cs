/*
 * Builds the cell-type editing dialog in one constructor pass. It stores the spread reference,
 * makes sure the localized string table is loaded, creates the designer controls and hooks
 * form-level events. It then arranges the layout, overwrites captions and default field texts from
 * the string table, prepares the editors and finally loads the given cell type into the controls.
 * The string-table step runs only when Resources is non-null, so without a table every control
 * keeps its designer text. The fields declared here start with fixed values, and the constructor
 * body does not refer to them directly.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Dialogs;

internal partial class CellTypeDialog : Form
{
	/// <summary>
	/// Starts as an empty, untyped ArrayList. Items are stored as object, so any reader must cast
	/// them back.
	/// </summary>
	private ArrayList itemList = new ArrayList();

	/// <summary>
	/// Empty DataSet created with the dialog. It has no tables until something adds them.
	/// </summary>
	private DataSet dataSet = new DataSet();

	/// <summary>
	/// One HyperlinkEditor instance is created per dialog, when the field initializers run before
	/// the constructor body.
	/// </summary>
	private HyperlinkEditor hyperlinkEditor = new HyperlinkEditor();

	/// <summary>
	/// Starts as AutoCompleteSource.None, the WinForms value that gives a text control no
	/// completion source.
	/// </summary>
	private AutoCompleteSource autoCompleteSource = AutoCompleteSource.None;

	/// <summary>
	/// Second completion-source setting kept apart from the one above. It also starts as
	/// AutoCompleteSource.None.
	/// </summary>
	private AutoCompleteSource secondaryAutoCompleteSource = AutoCompleteSource.None;

	/// <summary>
	/// Defaults to true. The constructor never changes it, so any other value has to be set after
	/// construction.
	/// </summary>
	private bool showHelpButton = true;

	/// <summary>
	/// Defaults to true, and nothing in the constructor resets it.
	/// </summary>
	private bool allowCellTypeChange = true;

	/// <summary>
	/// The order of steps matters. The strings are loaded before InitializeComponent, captions are
	/// written after ArrangeControls, and LoadCellType runs last, once every control exists and
	/// holds its resource default. That way the values from the cell type replace the defaults
	/// rather than being overwritten by them.
	/// </summary>
	public CellTypeDialog(RalraNo spread, ICellType cellType)
	{
		// Assigned before anything else, so the spread reference is already set when the event
		// handlers and the later initialization calls run.
		this.spread = spread;
		// Loads the string table only when it is missing. A table that is already present is
		// reused, not loaded again.
		if (Resources == null)
		{
			this.LoadResources();
		}
		// Creates every control named below. No caption can be assigned before this call, because
		// the control fields would still be null.
		this.InitializeComponent();
		// Subscribes to Load rather than acting now, so the handler runs when the form is first
		// shown, after the whole constructor, LoadCellType included, has finished.
		base.Load += new EventHandler(this.HidePanelsOnLoad);
		// FormClosing fires before the form closes and can still cancel it, so the handler runs
		// while the controls are intact.
		base.FormClosing += new FormClosingEventHandler(this.ClearPreviewOnClose);
		// Runs every time the form's location changes, both from a user drag and from setting
		// Location in code.
		this.Move += new EventHandler(this.ShowCellTypePopups);
		// A form's own KeyDown sees keys pressed in child controls only when KeyPreview is true.
		// Otherwise it gets just the keys that reach the form itself.
		base.KeyDown += new KeyEventHandler(this.HandleHelpKey);
		// Runs before the captions are written, so the layout it sets up is based on the designer
		// texts, not on the localized lengths.
		this.ArrangeControls();
		// Checked again because LoadResources may still leave Resources null. In that case this
		// whole block is skipped and the designer captions stay in place.
		if (Resources != null)
		{
			// Sets the window title. Each GetString call below fetches one localized entry by key.
			Text = Resources.GetString("CellTypeDlg");
			// The four dialog buttons, in order: OK, Apply, Cancel and Help.
			Button1.Text = Resources.GetString("ct_OKButton");
			Button2.Text = Resources.GetString("ct_ApplyButton");
			Button3.Text = Resources.GetString("ct_CancelButton");
			Button10.Text = Resources.GetString("ct_HelpButton");
			Label23.Text = Resources.GetString("ct_CellTypeLabel");
			// Here the tab captions come from the keys, not from the field names. CustomPage gets
			// the multi-column combo box caption, and the same pattern holds for the other pages
			// below.
			CustomPage.Text = Resources.GetString("ct_TabMultiColumnComboBox");
			Label232.Text = Resources.GetString("ct_mcb_ColumnEditLabel");
			GroupBox32.Text = Resources.GetString("ct_mcb_ItemsLabel");
			Label233.Text = Resources.GetString("ct_mcb_ItemStringsLabel");
			GroupBox33.Text = Resources.GetString("ct_mcb_GBListAlign");
			// RadioButton34 gets the right-alignment text and ListAlignLeftRadio the
			// left-alignment text, following the keys.
			RadioButton34.Text = Resources.GetString("ct_mcb_ListAlignmentRight");
			ListAlignLeftRadio.Text = Resources.GetString("ct_mcb_ListAlignmentLeft");
			GroupBox34.Text = Resources.GetString("ct_mcb_GBButtonAlign");
			RadioButton36.Text = Resources.GetString("ct_mcb_ButtonAlignmentRight");
			// The caption follows the key, so ButtonAlignRightRadio shows the left-alignment text
			// and RadioButton36 shows the right-alignment text.
			ButtonAlignRightRadio.Text = Resources.GetString("ct_mcb_ButtonAlignmentLeft");
			Label234.Text = Resources.GetString("ct_mcb_MaxDropLabel");
			Label235.Text = Resources.GetString("ct_mcb_ListWidthLabel");
			Label236.Text = Resources.GetString("ct_mcb_ListOffsetLabel");
			Label237.Text = Resources.GetString("ct_mcb_DataColumnLabel");
			Label238.Text = Resources.GetString("ct_mcb_AutoSearchLabel");
			Label239.Text = Resources.GetString("ct_mcb_ArrowKeysLabel");
			Label240.Text = Resources.GetString("ct_mcb_CharacterSetLabel");
			Label241.Text = Resources.GetString("ct_mcb_CharacterCaseLabel");
			Label231.Text = Resources.GetString("ct_mcb_StringTrimLabel");
			// DefaultPage gets the button cell caption. The labels that follow use ct_btn_ keys
			// for button settings.
			DefaultPage.Text = Resources.GetString("ct_TabButton");
			Label47.Text = Resources.GetString("ct_btn_ShadowSizeLabel");
			Label50.Text = Resources.GetString("ct_btn_LightColorLabel");
			Label52.Text = Resources.GetString("ct_btn_DarkColorLabel");
			Label56.Text = Resources.GetString("ct_btn_ButtonColorLabel");
			Label45.Text = Resources.GetString("ct_btn_PictureDownLabel");
			Label46.Text = Resources.GetString("ct_btn_PictureLabel");
			CheckBox19.Text = Resources.GetString("ct_btn_WordWrap");
			CheckBox20.Text = Resources.GetString("ct_btn_TwoState");
			Label42.Text = Resources.GetString("ct_btn_TextDownLabel");
			Label58.Text = Resources.GetString("ct_btn_TextColorLabel");
			Label43.Text = Resources.GetString("ct_btn_TextAlignLabel");
			Label44.Text = Resources.GetString("ct_btn_TextLabel");
			Label38.Text = Resources.GetString("ct_btn_TextOrientationLabel");
			Label39.Text = Resources.GetString("ct_btn_TextRotationAngleLabel");
			CheckBox18.Text = Resources.GetString("ct_btn_UseVisualStyleBackColor");
			Label41.Text = Resources.GetString("ct_btn_GradientModeLabel");
			Label40.Text = Resources.GetString("ct_btn_BackgroundStyleLabel");
			Label54.Text = Resources.GetString("ct_btn_ButtonColor2Label");
			Label48.Text = Resources.GetString("ct_btn_HotKeyLabel");
			// CheckPage gets the check-box cell caption. The next twelve labels cover the true,
			// indeterminate and false pictures, each in pressed, disabled and normal states.
			CheckPage.Text = Resources.GetString("ct_TabCheck");
			Label216.Text = Resources.GetString("ct_chk_TruePictureLabel");
			Label217.Text = Resources.GetString("ct_chk_IndPictureLabel");
			Label218.Text = Resources.GetString("ct_chk_FalsePictureLabel");
			Label219.Text = Resources.GetString("ct_chk_TruePressedLabel");
			Label220.Text = Resources.GetString("ct_chk_TrueDisabledLabel");
			Label221.Text = Resources.GetString("ct_chk_TrueNormalLabel");
			Label222.Text = Resources.GetString("ct_chk_IndPressedLabel");
			Label223.Text = Resources.GetString("ct_chk_IndDisabledLabel");
			Label224.Text = Resources.GetString("ct_chk_IndNormalLabel");
			Label225.Text = Resources.GetString("ct_chk_FalsePressedLabel");
			Label226.Text = Resources.GetString("ct_chk_FalseDisabledLabel");
			Label227.Text = Resources.GetString("ct_chk_FalseNormalLabel");
			CheckBox63.Text = Resources.GetString("ct_chk_ThreeState");
			GroupBox18.Text = Resources.GetString("ct_chk_GBText");
			Label141.Text = Resources.GetString("ct_chk_TextTrueLabel");
			Label142.Text = Resources.GetString("ct_chk_TextIndLabel");
			Label143.Text = Resources.GetString("ct_chk_TextFalseLabel");
			Label144.Text = Resources.GetString("ct_chk_TextAlignLabel");
			Label145.Text = Resources.GetString("ct_chk_TextCaptionLabel");
			Label228.Text = Resources.GetString("ct_chk_HotKeyLabel");
			// DatePage gets the currency caption, so the ct_cny_ keys that follow fill the
			// controls on that page.
			DatePage.Text = Resources.GetString("ct_TabCurrency");
			Label112.Text = Resources.GetString("ct_cny_ArrowKeysLabel");
			Label113.Text = Resources.GetString("ct_cny_StringTrimLabel");
			GroupBox13.Text = Resources.GetString("ct_cny_GBSpin");
			CheckBox43.Text = Resources.GetString("ct_cny_AllowSpinWrap");
			Label105.Text = Resources.GetString("ct_cny_IntIncLabel");
			Label106.Text = Resources.GetString("ct_cny_DecIncLabel");
			CheckBox44.Text = Resources.GetString("ct_cny_ShowSpinButton");
			Label111.Text = Resources.GetString("ct_cny_TextOrientLabel");
			GroupBox12.Text = Resources.GetString("ct_cny_GBFormat");
			Label102.Text = Resources.GetString("ct_cny_LeadZeroLabel");
			CheckBox42.Text = Resources.GetString("ct_cny_NegativeRed");
			Label103.Text = Resources.GetString("ct_cny_NegativeLabel");
			Label104.Text = Resources.GetString("ct_cny_PositiveLabel");
			CheckBox47.Text = Resources.GetString("ct_cny_WordWrap");
			GroupBox11.Text = Resources.GetString("ct_cny_GBSymbols");
			CheckBox40.Text = Resources.GetString("ct_cny_ShowSeparatorSymbol");
			CheckBox41.Text = Resources.GetString("ct_cny_ShowCurrencySymbol");
			// These TextBox assignments set the initial contents of editable fields, not labels.
			// The separator, decimal and currency symbol boxes start with the localized symbols.
			TextBox17.Text = Resources.GetString("ct_cny_SeparatorSymbol");
			Label99.Text = Resources.GetString("ct_cny_SeparatorLabel");
			TextBox18.Text = Resources.GetString("ct_cny_DecimalSymbol");
			Label100.Text = Resources.GetString("ct_cny_DecimalLabel");
			TextBox19.Text = Resources.GetString("ct_cny_CurrencySymbol");
			Label101.Text = Resources.GetString("ct_cny_CurrencyLabel");
			CheckBox45.Text = Resources.GetString("ct_cny_FixedPoint");
			Label107.Text = Resources.GetString("ct_cny_DecPlacesLabel");
			Label108.Text = Resources.GetString("ct_cny_MinValueLabel");
			Label109.Text = Resources.GetString("ct_cny_MaxValueLabel");
			// Several pages share one key for the drop-down button option and another for the
			// button alignment label, so one resource edit changes every page at once.
			CheckBox46.Text = Resources.GetString("ct_gnl_DropDownButton");
			Label110.Text = Resources.GetString("ct_ButtonAlign_Label");
			// The static and read-only captions come from the ct_txt_ keys on several pages,
			// currency included.
			CheckBox48.Text = Resources.GetString("ct_txt_Static");
			CheckBox49.Text = Resources.GetString("ct_txt_ReadOnly");
			// The list-box page reuses the combo box editor-value keys for its three radio
			// buttons, so both pages always show the same wording.
			TabPage63.Text = Resources.GetString("ct_TabListBox");
			GroupBox30.Text = Resources.GetString("ct_cbx_GBEditorValue");
			RadioButton32.Text = Resources.GetString("ct_cbx_EditorValueIndex");
			RadioButton33.Text = Resources.GetString("ct_cbx_EditorValueString");
			RadioButton31.Text = Resources.GetString("ct_cbx_EditorValueItemData");
			// The item height and item labels use ct_lbx_ keys specific to the list box.
			Label243.Text = Resources.GetString("ct_lbx_ItemHeightLabel");
			GroupBox31.Text = Resources.GetString("ct_lbx_GBItems");
			Label229.Text = Resources.GetString("ct_lbx_ItemDataLabel");
			Label230.Text = Resources.GetString("ct_lbx_ItemsLabel");
			// The progress page sets four orientation choices, fill colors, text options and value
			// limits.
			TabPage17.Text = Resources.GetString("ct_TabProgress");
			Label63.Text = Resources.GetString("ct_prg_ValueLabel");
			GroupBox4.Text = Resources.GetString("ct_prg_GBOrientation");
			RadioButton8.Text = Resources.GetString("ct_prg_BottomToTop");
			RadioButton9.Text = Resources.GetString("ct_prg_TopToBottom");
			RadioButton10.Text = Resources.GetString("ct_prg_RightToLeft");
			RadioButton11.Text = Resources.GetString("ct_prg_LeftToRight");
			// Label60 gets the fill text color, Label62 the fill color and Label245 a second fill
			// color.
			Label60.Text = Resources.GetString("ct_prg_FillTextColorLabel");
			Label62.Text = Resources.GetString("ct_prg_FillColorLabel");
			Label245.Text = Resources.GetString("ct_prg_FillColor2Label");
			CheckBox21.Text = Resources.GetString("ct_prg_ShowText");
			Label64.Text = Resources.GetString("ct_prg_MinimumValueLabel");
			Label65.Text = Resources.GetString("ct_prg_MaximumValueLabel");
			Label70.Text = Resources.GetString("ct_prg_StyleLabel");
			Label66.Text = Resources.GetString("ct_prg_TextLabel");
			Label67.Text = Resources.GetString("ct_prg_TextStyleLabel");
			Label68.Text = Resources.GetString("ct_prg_GradientModeLabel");
			Label69.Text = Resources.GetString("ct_prg_ImageLabel");
			// TabPage7 gets the percent caption, and the ct_pct_ block that follows mirrors the
			// currency block.
			TabPage7.Text = Resources.GetString("ct_TabPercent");
			Label84.Text = Resources.GetString("ct_pct_ArrowKeysLabel");
			Label85.Text = Resources.GetString("ct_pct_StringTrimLabel");
			GroupBox6.Text = Resources.GetString("ct_pct_GBSpin");
			CheckBox24.Text = Resources.GetString("ct_pct_SpinWrap");
			Label77.Text = Resources.GetString("ct_pct_IntIncLabel");
			Label78.Text = Resources.GetString("ct_pct_DecIncLabel");
			CheckBox25.Text = Resources.GetString("ct_pct_SpinButton");
			// Inside the percent block, CheckBox80 takes a date-time key, ct_dtm_SimpleEdit.
			CheckBox80.Text = Resources.GetString("ct_dtm_SimpleEdit");
			Label83.Text = Resources.GetString("ct_pct_TextOrientLabel");
			GroupBox5.Text = Resources.GetString("ct_pct_GBFormat");
			Label74.Text = Resources.GetString("ct_pct_LeadZeroLabel");
			CheckBox23.Text = Resources.GetString("ct_pct_NegativeRed");
			Label75.Text = Resources.GetString("ct_pct_NegativeLabel");
			Label76.Text = Resources.GetString("ct_pct_PositiveLabel");
			CheckBox28.Text = Resources.GetString("ct_pct_WordWrap");
			GroupBox7.Text = Resources.GetString("ct_pct_GBSymbols");
			CheckBox26.Text = Resources.GetString("ct_pct_ShowSeparator");
			// The separator, decimal and percent symbol boxes start out holding the localized
			// default symbols.
			TextBox12.Text = Resources.GetString("ct_pct_SeparatorSymbol");
			Label79.Text = Resources.GetString("ct_pct_SeparatorLabel");
			TextBox13.Text = Resources.GetString("ct_pct_DecimalSymbol");
			Label80.Text = Resources.GetString("ct_pct_DecimalLabel");
			TextBox14.Text = Resources.GetString("ct_pct_PercentSymbol");
			Label81.Text = Resources.GetString("ct_pct_PercentLabel");
			CheckBox22.Text = Resources.GetString("ct_pct_FixedPoint");
			Label71.Text = Resources.GetString("ct_pct_DecPlacesLabel");
			Label72.Text = Resources.GetString("ct_pct_MinimumValueLabel");
			Label73.Text = Resources.GetString("ct_pct_MaximumValueLabel");
			CheckBox27.Text = Resources.GetString("ct_gnl_DropDownButton");
			Label82.Text = Resources.GetString("ct_ButtonAlign_Label");
			CheckBox29.Text = Resources.GetString("ct_txt_Static");
			CheckBox30.Text = Resources.GetString("ct_txt_ReadOnly");
			// PercentPage gets the multi-option caption, and the ct_mul_ keys fill its controls.
			PercentPage.Text = Resources.GetString("ct_TabMultiOption");
			Label150.Text = Resources.GetString("ct_mul_TextAlignLabel");
			CheckBox64.Text = Resources.GetString("ct_mul_UseMnemonic");
			GroupBox19.Text = Resources.GetString("ct_mul_GBPictures");
			Label146.Text = Resources.GetString("ct_mul_TruePressedLabel");
			Label147.Text = Resources.GetString("ct_mul_TrueLabel");
			Label148.Text = Resources.GetString("ct_mul_FalsePressedLabel");
			Label149.Text = Resources.GetString("ct_mul_FalseLabel");
			GroupBox21.Text = Resources.GetString("ct_mul_GBOrientation");
			RadioButton22.Text = Resources.GetString("ct_mul_OrientationHorizontal");
			RadioButton23.Text = Resources.GetString("ct_mul_OrientationVertical");
			GroupBox22.Text = Resources.GetString("ct_mul_GBItems");
			Label152.Text = Resources.GetString("ct_mul_ItemsLabel");
			// TextBox29 and TextBox28 start with localized default item text and item data, which
			// LoadCellType can replace later.
			TextBox29.Text = Resources.GetString("ct_mul_Items");
			Label151.Text = Resources.GetString("ct_mul_ItemDataLabel");
			TextBox28.Text = Resources.GetString("ct_mul_ItemData");
			GroupBox20.Text = Resources.GetString("ct_mul_GBEditorValue");
			RadioButton20.Text = Resources.GetString("ct_mul_EditorValueIndex");
			RadioButton21.Text = Resources.GetString("ct_mul_EditorValueString");
			RadioButton19.Text = Resources.GetString("ct_mul_EditorValueItemData");
			// RangePage gets the text cell caption.
			RangePage.Text = Resources.GetString("ct_TabText");
			// The password character box starts with the localized default character.
			TextBox23.Text = Resources.GetString("ct_txt_PasswordChar");
			Label131.Text = Resources.GetString("ct_txt_PasswordCharLabel");
			CheckBox61.Text = Resources.GetString("ct_txt_Static");
			CheckBox62.Text = Resources.GetString("ct_txt_ReadOnly");
			Label136.Text = Resources.GetString("ct_txt_ScrollBarsLabel");
			CheckBox58.Text = Resources.GetString("ct_txt_MultiLine");
			Label132.Text = Resources.GetString("ct_txt_MaxLengthLabel");
			Label133.Text = Resources.GetString("ct_txt_HotKeyLabel");
			Label134.Text = Resources.GetString("ct_txt_CharacterSetLabel");
			Label135.Text = Resources.GetString("ct_txt_CharacterCaseLabel");
			Label137.Text = Resources.GetString("ct_txt_TextOrientLabel");
			// BorderCheck is the word-wrap check box on the text page, as its key shows.
			BorderCheck.Text = Resources.GetString("ct_txt_WordWrap");
			Label139.Text = Resources.GetString("ct_txt_StringTrimLabel");
			Label140.Text = Resources.GetString("ct_txt_ArrowKeysLabel");
			CheckBox60.Text = Resources.GetString("ct_gnl_DropDownButton");
			Label138.Text = Resources.GetString("ct_ButtonAlign_Label");
			// EditPage gets the date-time caption. The four sub-tabs that follow hold day and
			// month names in full and short forms.
			EditPage.Text = Resources.GetString("ct_TabDateTime");
			CheckBox73.Text = Resources.GetString("ct_dtm_SpinButton");
			Label205.Text = Resources.GetString("ct_dtm_NamesLabel");
			TabPage58.Text = Resources.GetString("ct_TabDayNames");
			// Each names box starts with a localized list. The layout of that list inside the
			// string is set by the resource, not by this code.
			TextBox33.Text = Resources.GetString("ct_dtm_DayNames");
			TabPage59.Text = Resources.GetString("ct_TabMonthNames");
			TextBox34.Text = Resources.GetString("ct_dtm_MonthNames");
			TabPage60.Text = Resources.GetString("ct_TabShortDay");
			TextBox35.Text = Resources.GetString("ct_dtm_ShortDayNames");
			TabPage61.Text = Resources.GetString("ct_TabShortMonth");
			TextBox36.Text = Resources.GetString("ct_dtm_ShortMonthNames");
			GroupBox27.Text = Resources.GetString("ct_dtm_GBFormat");
			// The user-defined format box starts with a localized default pattern.
			TextBox32.Text = Resources.GetString("ct_dtm_UserDefinedFormat");
			Label202.Text = Resources.GetString("ct_dtm_UserDefinedLabel");
			Label203.Text = Resources.GetString("ct_dtm_DateTimeLabel");
			Label201.Text = Resources.GetString("ct_dtm_CalendarLabel");
			GroupBox28.Text = Resources.GetString("ct_dtm_GBSymbols");
			// The AM, PM, time-separator and date-separator boxes start with localized default
			// values.
			TextBox37.Text = Resources.GetString("ct_dtm_PMString");
			Label208.Text = Resources.GetString("ct_dtm_PMStringLabel");
			TextBox38.Text = Resources.GetString("ct_dtm_AMString");
			Label209.Text = Resources.GetString("ct_dtm_AMStringLabel");
			TextBox39.Text = Resources.GetString("ct_dtm_TimeSeparator");
			Label210.Text = Resources.GetString("ct_dtm_TimeSepLabel");
			TextBox40.Text = Resources.GetString("ct_dtm_DateSeparator");
			Label211.Text = Resources.GetString("ct_dtm_DateSepLabel");
			// Time and date bounds each have their own minimum and maximum label.
			Label197.Text = Resources.GetString("ct_dtm_MinimumTimeLabel");
			Label198.Text = Resources.GetString("ct_dtm_MaximumTimeLabel");
			Label199.Text = Resources.GetString("ct_dtm_MinimumDateLabel");
			Label200.Text = Resources.GetString("ct_dtm_MaximumDateLabel");
			Label213.Text = Resources.GetString("ct_dtm_TextOrientLabel");
			CheckBox74.Text = Resources.GetString("ct_dtm_WordWrap");
			// Eight check boxes, among them AlignOption and BorderOption, all read the same
			// ShrinkToFit.Text key, so they always show the same caption.
			CheckBox81.Text = Resources.GetString("ShrinkToFit.Text");
			CheckBox84.Text = Resources.GetString("ShrinkToFit.Text");
			CheckBox82.Text = Resources.GetString("ShrinkToFit.Text");
			// AlignOption is one of the shrink-to-fit check boxes, going by its key.
			AlignOption.Text = Resources.GetString("ShrinkToFit.Text");
			CheckBox85.Text = Resources.GetString("ShrinkToFit.Text");
			CheckBox87.Text = Resources.GetString("ShrinkToFit.Text");
			BorderOption.Text = Resources.GetString("ShrinkToFit.Text");
			CheckBox88.Text = Resources.GetString("ShrinkToFit.Text");
			Label214.Text = Resources.GetString("ct_dtm_StringTrimLabel");
			Label215.Text = Resources.GetString("ct_dtm_ArrowKeysLabel");
			CheckBox72.Text = Resources.GetString("ct_gnl_DropDownButton");
			Label212.Text = Resources.GetString("ct_ButtonAlign_Label");
			GroupBox29.Text = Resources.GetString("ct_dtm_GBEditorValue");
			RadioButton29.Text = Resources.GetString("ct_dtm_EditorValueDateTime");
			RadioButton30.Text = Resources.GetString("ct_dtm_EditorValueString");
			RadioButton28.Text = Resources.GetString("ct_dtm_EditorValueDateSerial");
			CheckBox70.Text = Resources.GetString("ct_txt_Static");
			// EnableCheckBox shows the read-only caption and CheckBox70 the static caption on the
			// date-time page.
			EnableCheckBox.Text = Resources.GetString("ct_txt_ReadOnly");
			// Label204, Label207 and Label206 share the names label key with Label205, one for
			// each names sub-tab.
			Label204.Text = Resources.GetString("ct_dtm_NamesLabel");
			Label207.Text = Resources.GetString("ct_dtm_NamesLabel");
			Label206.Text = Resources.GetString("ct_dtm_NamesLabel");
			// The calendar has three sub-tabs: general, colors and fonts.
			TabPage74.Text = Resources.GetString("ct_SubTab_General");
			TabPage75.Text = Resources.GetString("ct_SubTab_Colors");
			TabPage76.Text = Resources.GetString("ct_SubTab_Fonts");
			// The month and year headers each get style, dock and height labels, while the weekday
			// header gets only dock and height.
			Label283.Text = Resources.GetString("ct_dtm_CalSingleLineHeader_Label");
			Label275.Text = Resources.GetString("ct_dtm_CalMonthHeaderStyle_Label");
			Label278.Text = Resources.GetString("ct_dtm_CalMonthHeaderDock_Label");
			Label280.Text = Resources.GetString("ct_dtm_CalMonthHeaderHeight_Label");
			Label276.Text = Resources.GetString("ct_dtm_CalYearHeaderStyle_Label");
			Label277.Text = Resources.GetString("ct_dtm_CalYearHeaderDock_Label");
			Label281.Text = Resources.GetString("ct_dtm_CalYearHeaderHeight_Label");
			Label279.Text = Resources.GetString("ct_dtm_CalWeekdayHeaderDock_Label");
			Label282.Text = Resources.GetString("ct_dtm_CalWeekdayHeaderHeight_Label");
			CheckBox79.Text = Resources.GetString("ct_dtm_CalShowSurroundDays");
			// Back and fore color labels cover the day, month, weekday and year areas, plus one
			// surround color label.
			Label256.Text = Resources.GetString("ct_dtm_CalDayBackColor_Label");
			Label254.Text = Resources.GetString("ct_dtm_CalDayForeColor_Label");
			Label252.Text = Resources.GetString("ct_dtm_CalMonthBackColor_Label");
			Label250.Text = Resources.GetString("ct_dtm_CalMonthForeColor_Label");
			Label264.Text = Resources.GetString("ct_dtm_CalWeekdayBackColor_Label");
			Label262.Text = Resources.GetString("ct_dtm_CalWeekdayForeColor_Label");
			Label260.Text = Resources.GetString("ct_dtm_CalYearBackColor_Label");
			Label258.Text = Resources.GetString("ct_dtm_CalYearForeColor_Label");
			Label266.Text = Resources.GetString("ct_dtm_CalSurroundColor_Label");
			// The font labels cover the day, weekday, month and year areas.
			Label271.Text = Resources.GetString("ct_dtm_CalDayFont_Label");
			Label272.Text = Resources.GetString("ct_dtm_CalWeekdayFont_Label");
			Label273.Text = Resources.GetString("ct_dtm_CalMonthFont_Label");
			Label274.Text = Resources.GetString("ct_dtm_CalYearFont_Label");
			// ExtraPage gets the background caption, and its labels cover image style, alignment
			// and transparency.
			ExtraPage.Text = Resources.GetString("ct_TabBackGround");
			Label15.Text = Resources.GetString("ct_bg_StyleLabel");
			Label16.Text = Resources.GetString("ct_bg_AlignVertLabel");
			Label17.Text = Resources.GetString("ct_bg_AlignHorzLabel");
			Label18.Text = Resources.GetString("ct_bg_TransparencyColorLabel");
			Label32.Text = Resources.GetString("ct_bg_TransparencyToleranceLabel");
			Label19.Text = Resources.GetString("ct_bg_ImageLabel");
			// GeneralPage gets the hyperlink caption.
			GeneralPage.Text = Resources.GetString("ct_TabLink");
			Label9.Text = Resources.GetString("ct_hlk_VisitedColorLabel");
			Label10.Text = Resources.GetString("ct_hlk_LinkColorLabel");
			GroupBox3.Text = Resources.GetString("ct_hlk_GBLinkArea");
			Label11.Text = Resources.GetString("ct_hlk_LinkAreaLengthLabel");
			Label12.Text = Resources.GetString("ct_hlk_LinkAreaStartPosLabel");
			// The link box and the text box start with a localized default link and link text.
			TextBox3.Text = Resources.GetString("ct_hlk_Link");
			Label13.Text = Resources.GetString("ct_hlk_LinkLabel");
			TextBox4.Text = Resources.GetString("ct_hlk_Text");
			Label14.Text = Resources.GetString("ct_hlk_TextLabel");
			// RegexPage gets the number caption, and the ct_num_ keys fill it.
			RegexPage.Text = Resources.GetString("ct_TabNumber");
			Label97.Text = Resources.GetString("ct_num_ArrowKeysLabel");
			Label98.Text = Resources.GetString("ct_num_StringTrimLabel");
			GroupBox9.Text = Resources.GetString("ct_num_GBSpin");
			CheckBox33.Text = Resources.GetString("ct_num_SpinWrap");
			Label91.Text = Resources.GetString("ct_num_IntIncLabel");
			Label92.Text = Resources.GetString("ct_num_DecIncLabel");
			CheckBox34.Text = Resources.GetString("ct_num_SpinButton");
			Label96.Text = Resources.GetString("ct_num_TextOrientLabel");
			GroupBox8.Text = Resources.GetString("ct_num_GBFormat");
			Label89.Text = Resources.GetString("ct_num_LeadZeroLabel");
			CheckBox32.Text = Resources.GetString("ct_num_NegativeRed");
			Label90.Text = Resources.GetString("ct_num_NegativeLabel");
			CheckBox37.Text = Resources.GetString("ct_num_WordWrap");
			GroupBox10.Text = Resources.GetString("ct_num_GBSymbols");
			CheckBox35.Text = Resources.GetString("ct_num_ShowSeparator");
			TextBox15.Text = Resources.GetString("ct_num_SeparatorSymbol");
			Label93.Text = Resources.GetString("ct_num_SeparatorLabel");
			TextBox16.Text = Resources.GetString("ct_num_DecimalSymbol");
			Label94.Text = Resources.GetString("ct_num_DecimalLabel");
			CheckBox31.Text = Resources.GetString("ct_num_FixedPoint");
			Label86.Text = Resources.GetString("ct_num_DecPlacesLabel");
			Label87.Text = Resources.GetString("ct_num_MinimumLabel");
			Label88.Text = Resources.GetString("ct_num_MaximumLabel");
			CheckBox36.Text = Resources.GetString("ct_gnl_DropDownButton");
			Label95.Text = Resources.GetString("ct_ButtonAlign_Label");
			CheckBox38.Text = Resources.GetString("ct_txt_Static");
			CheckBox39.Text = Resources.GetString("ct_txt_ReadOnly");
			// The fraction sub-tab has a custom format, denominator precision and digits, and
			// three mode check boxes.
			TabPage72.Text = Resources.GetString("ct_num_TabFraction");
			Label246.Text = Resources.GetString("ct_num_FractionCustomFormat_Label");
			Label247.Text = Resources.GetString("ct_num_FractionDenomPrecision_Label");
			CheckBox76.Text = Resources.GetString("ct_num_FractionConvertWholeNumbers");
			Label248.Text = Resources.GetString("ct_num_FractionDenomDigits_Label");
			CheckBox77.Text = Resources.GetString("ct_num_FractionRenderOnly");
			CheckBox78.Text = Resources.GetString("ct_num_FractionMode");
			// ListPage gets the image caption, laid out like the background page.
			ListPage.Text = Resources.GetString("ct_TabImage");
			Label4.Text = Resources.GetString("ct_img_StyleLabel");
			Label5.Text = Resources.GetString("ct_img_AlignVertLabel");
			Label6.Text = Resources.GetString("ct_img_AlignHorzLabel");
			Label7.Text = Resources.GetString("ct_img_TransparencyColorLabel");
			Label31.Text = Resources.GetString("ct_img_TransparencyToleranceLabel");
			Label8.Text = Resources.GetString("ct_img_ImageLabel");
			// MaskPage gets the label cell caption. TextBox5 starts with a localized default
			// caption.
			MaskPage.Text = Resources.GetString("ct_TabLabel");
			TextBox5.Text = Resources.GetString("ct_lbl_Caption");
			Label20.Text = Resources.GetString("ct_lbl_CaptionLabel");
			CheckBox8.Text = Resources.GetString("ct_lbl_MultiLine");
			Label21.Text = Resources.GetString("ct_lbl_TextOrientLabel");
			CheckBox9.Text = Resources.GetString("ct_lbl_WordWrap");
			Label22.Text = Resources.GetString("ct_lbl_StringTrimLabel");
			// Label28 on this page reuses the button rotation-angle key.
			Label28.Text = Resources.GetString("ct_btn_TextRotationAngleLabel");
			// ComboPage gets the combo box caption. Its editor-value, list-alignment and item keys
			// use the ct_cbx_ prefix.
			ComboPage.Text = Resources.GetString("ct_TabCombo");
			GroupBox16.Text = Resources.GetString("ct_cbx_GBEditorValue");
			RadioButton15.Text = Resources.GetString("ct_cbx_EditorValueIndex");
			RadioButton16.Text = Resources.GetString("ct_cbx_EditorValueString");
			RadioButton14.Text = Resources.GetString("ct_cbx_EditorValueItemData");
			GroupBox15.Text = Resources.GetString("ct_cbx_GBListAlign");
			RadioButton12.Text = Resources.GetString("ct_cbx_ListAlignmentRight");
			RadioButton13.Text = Resources.GetString("ct_cbx_ListAlignmentLeft");
			CheckBox57.Text = Resources.GetString("ct_cbx_Editable");
			Label124.Text = Resources.GetString("ct_cbx_MaxDropLabel");
			Label123.Text = Resources.GetString("ct_cbx_MaxLengthLabel");
			Label125.Text = Resources.GetString("ct_cbx_ListWidthLabel");
			Label126.Text = Resources.GetString("ct_cbx_ListOffsetLabel");
			GroupBox14.Text = Resources.GetString("ct_cbx_ItemsLabel");
			Label122.Text = Resources.GetString("ct_cbx_ItemStringsLabel");
			// The item strings box and the item data box start with localized default content.
			TextBox22.Text = Resources.GetString("ct_cbx_Items");
			Label121.Text = Resources.GetString("ct_cbx_ItemDataStringsLabel");
			TextBox21.Text = Resources.GetString("ct_cbx_ItemData");
			Label127.Text = Resources.GetString("ct_cbx_AutoSearchLabel");
			Label128.Text = Resources.GetString("ct_cbx_ArrowKeysLabel");
			// The combo page takes its character set and case labels from ct_txt_ keys, not
			// ct_cbx_ ones.
			Label129.Text = Resources.GetString("ct_txt_CharacterSetLabel");
			Label130.Text = Resources.GetString("ct_txt_CharacterCaseLabel");
			GroupBox17.Text = Resources.GetString("ct_cbx_GBButtonAlign");
			// RadioButton18 shows left and RadioButton17 right, following their keys.
			RadioButton18.Text = Resources.GetString("ct_cbx_ButtonAlign_Left");
			RadioButton17.Text = Resources.GetString("ct_cbx_ButtonAlign_Right");
			// NumberPage gets the mask caption.
			NumberPage.Text = Resources.GetString("ct_TabMask");
			GroupBox23.Text = Resources.GetString("ct_msk_KeyWordsLabel");
			// The mask character box and the mask box start with localized defaults, which
			// LoadCellType can replace.
			TextBox31.Text = Resources.GetString("ct_msk_MaskCharacter");
			Label168.Text = Resources.GetString("ct_msk_MaskCharacterLabel");
			TextBox30.Text = Resources.GetString("ct_msk_Mask");
			Label167.Text = Resources.GetString("ct_msk_MaskLabel");
			Label171.Text = Resources.GetString("ct_msk_StringTrimLabel");
			Label172.Text = Resources.GetString("ct_msk_ArrowKeysLabel");
			Label169.Text = Resources.GetString("ct_msk_TextOrientLabel");
			// AlignCheck is the mask page's word-wrap check box, as its key shows.
			AlignCheck.Text = Resources.GetString("ct_msk_WordWrap");
			CheckBox66.Text = Resources.GetString("ct_gnl_DropDownButton");
			Label170.Text = Resources.GetString("ct_ButtonAlign_Label");
			CheckBox67.Text = Resources.GetString("ct_txt_Static");
			CheckBox68.Text = Resources.GetString("ct_txt_ReadOnly");
			Label242.Text = Resources.GetString("ct_msk_CustomMaskCharactersLabel");
			// FormatPage gets the general cell caption.
			FormatPage.Text = Resources.GetString("ct_TabGeneral");
			CheckBox54.Text = Resources.GetString("ct_gnl_NegativeRed");
			// Setting a ComboBox's Text puts a default string in its edit portion. It does not
			// select a list item unless the text matches one.
			ComboBox48.Text = Resources.GetString("ct_gnl_NumberFormat");
			Label120.Text = Resources.GetString("ct_gnl_NumberFormatLabel");
			CheckBox53.Text = Resources.GetString("ct_gnl_IsDateFormat");
			ComboBox43.Text = Resources.GetString("ct_gnl_DateTimeFormat");
			Label114.Text = Resources.GetString("ct_gnl_DateTimeFormatLabel");
			TextBox20.Text = Resources.GetString("ct_gnl_FormatString");
			Label115.Text = Resources.GetString("ct_gnl_FormatStringLabel");
			Label118.Text = Resources.GetString("ct_gnl_StringTrimLabel");
			Label119.Text = Resources.GetString("ct_gnl_ArrowKeysLabel");
			Label116.Text = Resources.GetString("ct_gnl_TextOrientLabel");
			CheckBox50.Text = Resources.GetString("ct_gnl_WordWrap");
			CheckBox51.Text = Resources.GetString("ct_gnl_DropDownButton");
			CheckBox52.Text = Resources.GetString("ct_txt_MultiLine");
			Label117.Text = Resources.GetString("ct_ButtonAlign_Label");
			// Six culture buttons give clear, invariant and current choices, first for date-time
			// and then for number formats.
			Button21.Text = Resources.GetString("ct_gnl_DTClearCultureBtn");
			Button22.Text = Resources.GetString("ct_gnl_DTInvCultureBtn");
			Button23.Text = Resources.GetString("ct_gnl_DTCurrCultureBtn");
			Button24.Text = Resources.GetString("ct_gnl_NClearCultureBtn");
			Button25.Text = Resources.GetString("ct_gnl_NInvCultureBtn");
			Button26.Text = Resources.GetString("ct_gnl_NCurrCultureBtn");
			CheckBox55.Text = Resources.GetString("ct_txt_Static");
			CheckBox56.Text = Resources.GetString("ct_txt_ReadOnly");
			// The slider page starts with its value label and a pictures group.
			TabPage18.Text = Resources.GetString("ct_TabSlider");
			Label192.Text = Resources.GetString("ct_sld_ValueLabel");
			GroupBox24.Text = Resources.GetString("ct_sld_GBPictures");
			// The knob sub-tab uses knob style, alignment, transparency and image labels.
			TabPage53.Text = Resources.GetString("ct_TabKnob");
			Label173.Text = Resources.GetString("ct_sld_KnobStyleLabel");
			Label174.Text = Resources.GetString("ct_sld_KnobAlignVertLabel");
			Label175.Text = Resources.GetString("ct_sld_KnobAlignHorzLabel");
			Label179.Text = Resources.GetString("ct_sld_KnobTransparencyColorLabel");
			Label177.Text = Resources.GetString("ct_sld_KnobTransparencyToleranceLabel");
			Label178.Text = Resources.GetString("ct_sld_KnobImageLabel");
			// GroupBox25 uses the same pictures key as GroupBox24.
			GroupBox25.Text = Resources.GetString("ct_sld_GBPictures");
			// The track sub-tab has the same set of labels for the track, plus color, tick and
			// width labels shared by the slider.
			TabPage54.Text = Resources.GetString("ct_TabTrack");
			Label180.Text = Resources.GetString("ct_sld_TrackStyleLabel");
			Label181.Text = Resources.GetString("ct_sld_TrackAlignVertLabel");
			Label182.Text = Resources.GetString("ct_sld_TrackAlignHorzLabel");
			Label184.Text = Resources.GetString("ct_sld_TrackTransparencyColorLabel");
			Label185.Text = Resources.GetString("ct_sld_TrackImageLabel");
			Label189.Text = Resources.GetString("ct_sld_TrackColorLabel");
			Label187.Text = Resources.GetString("ct_sld_KnobColorLabel");
			Label195.Text = Resources.GetString("ct_sld_TickSpacingLabel");
			Label196.Text = Resources.GetString("ct_sld_TickLengthLabel");
			Label287.Text = Resources.GetString("ct_sld_TickColorLabel");
			Label191.Text = Resources.GetString("ct_sld_TrackWidthLabel");
			Label190.Text = Resources.GetString("ct_sld_KnobWidthLabel");
			CheckBox69.Text = Resources.GetString("ct_sld_ChangeOnFocus");
			// The slider offers four orientations: horizontal, vertical, right-to-left and
			// bottom-to-top.
			GroupBox26.Text = Resources.GetString("ct_sld_GBOrientation");
			RadioButton24.Text = Resources.GetString("ct_sld_OrientationHorizontal");
			RadioButton25.Text = Resources.GetString("ct_sld_OrientationVertical");
			RadioButton26.Text = Resources.GetString("ct_sld_OrientationHorizontalRightToLeft");
			RadioButton27.Text = Resources.GetString("ct_sld_OrientationVerticalBottomToTop");
			Label193.Text = Resources.GetString("ct_sld_MinimumValueLabel");
			Label194.Text = Resources.GetString("ct_sld_MaximumValueLabel");
			// PicturePage gets the rich text caption, and its captions come from ct_richtxt_ keys.
			PicturePage.Text = Resources.GetString("ct_TabRichText");
			CheckBox10.Text = Resources.GetString("ct_richtxt_Static");
			CheckBox11.Text = Resources.GetString("ct_richtxt_ReadOnly");
			Label29.Text = Resources.GetString("ct_richtxt_ScrollBarsLabel");
			CheckBox12.Text = Resources.GetString("ct_richtxt_MultiLine");
			Label30.Text = Resources.GetString("ct_richtxt_MaxLengthLabel");
			CheckBox13.Text = Resources.GetString("ct_richtxt_WordWrap");
			// BarPage gets the regular expression caption. TextBox8 starts with a localized
			// default expression.
			BarPage.Text = Resources.GetString("ct_TabRegEx");
			TextBox8.Text = Resources.GetString("ct_regex_RegularExpression");
			Label33.Text = Resources.GetString("ct_regex_RegularExpressionLabel");
			Label34.Text = Resources.GetString("ct_regex_StringTrimLabel");
			Label35.Text = Resources.GetString("ct_regex_AcceptsArrowKeysLabel");
			Label36.Text = Resources.GetString("ct_regex_TextOrientationLabel");
			CheckBox14.Text = Resources.GetString("ct_regex_WordWrap");
			CheckBox15.Text = Resources.GetString("ct_gnl_DropDownButton");
			Label37.Text = Resources.GetString("ct_ButtonAlign_Label");
			CheckBox16.Text = Resources.GetString("ct_txt_Static");
			CheckBox17.Text = Resources.GetString("ct_txt_ReadOnly");
			// Sub-tab captions come from a small shared set of keys such as General, Format, Spin
			// and Symbols, so many TabPages show the same text.
			TabPage21.Text = Resources.GetString("ct_SubTab_General");
			TabPage22.Text = Resources.GetString("ct_SubTab_Colors");
			TabPage23.Text = Resources.GetString("ct_SubTab_Pictures");
			TabPage46.Text = Resources.GetString("ct_SubTab_General");
			TabPage47.Text = Resources.GetString("ct_SubTab_Pictures");
			TabPage43.Text = Resources.GetString("ct_SubTab_General");
			TabPage41.Text = Resources.GetString("ct_SubTab_Items");
			TabPage42.Text = Resources.GetString("ct_SubTab_List");
			TabPage34.Text = Resources.GetString("ct_SubTab_General");
			TabPage35.Text = Resources.GetString("ct_SubTab_Format");
			TabPage36.Text = Resources.GetString("ct_SubTab_Spin");
			TabPage37.Text = Resources.GetString("ct_SubTab_Symbols");
			TabPage56.Text = Resources.GetString("ct_SubTab_General");
			TabPage62.Text = Resources.GetString("ct_SubTab_Symbols");
			TabPage57.Text = Resources.GetString("ct_SubTab_Format");
			TabPage73.Text = Resources.GetString("ct_SubTab_Calendar");
			TabPage38.Text = Resources.GetString("ct_SubTab_General");
			TabPage39.Text = Resources.GetString("ct_SubTab_DateTime");
			TabPage40.Text = Resources.GetString("ct_SubTab_Number");
			TabPage64.Text = Resources.GetString("ct_SubTab_General");
			TabPage65.Text = Resources.GetString("ct_SubTab_Items");
			TabPage51.Text = Resources.GetString("ct_SubTab_General");
			TabPage52.Text = Resources.GetString("ct_SubTab_Mask");
			TabPage66.Text = Resources.GetString("ct_SubTab_CustomMask");
			TabPage69.Text = Resources.GetString("ct_SubTab_General");
			TabPage67.Text = Resources.GetString("ct_SubTab_Items");
			TabPage68.Text = Resources.GetString("ct_SubTab_List");
			TabPage48.Text = Resources.GetString("ct_SubTab_General");
			TabPage49.Text = Resources.GetString("ct_SubTab_Items");
			TabPage50.Text = Resources.GetString("ct_SubTab_Pictures");
			TabPage30.Text = Resources.GetString("ct_SubTab_General");
			TabPage31.Text = Resources.GetString("ct_SubTab_Format");
			TabPage32.Text = Resources.GetString("ct_SubTab_Spin");
			TabPage33.Text = Resources.GetString("ct_SubTab_Symbols");
			TabPage26.Text = Resources.GetString("ct_SubTab_General");
			TabPage27.Text = Resources.GetString("ct_SubTab_Format");
			TabPage28.Text = Resources.GetString("ct_SubTab_Spin");
			TabPage29.Text = Resources.GetString("ct_SubTab_Symbols");
			TabPage24.Text = Resources.GetString("ct_SubTab_General");
			TabPage25.Text = Resources.GetString("ct_SubTab_Appearance");
			// TabPage71 uses a progress-specific fill options key rather than a shared sub-tab
			// key.
			TabPage71.Text = Resources.GetString("ct_prg_TabFillOptions");
			TabPage55.Text = Resources.GetString("ct_SubTab_General");
			TabPage44.Text = Resources.GetString("ct_SubTab_General");
			TabPage45.Text = Resources.GetString("ct_SubTab_Format");
			// All eight style rule objects, styleRule1 through styleRule8, get the same title,
			// prompt and degree text from the three rotation keys.
			styleRule1.Title = Resources.GetString("ct_TextRotation_Title");
			styleRule1.PromptText = Resources.GetString("ct_TextRotation_Text");
			styleRule1.DegreeText = Resources.GetString("ct_TextRotation_DegreeText");
			styleRule2.Title = Resources.GetString("ct_TextRotation_Title");
			styleRule2.PromptText = Resources.GetString("ct_TextRotation_Text");
			styleRule2.DegreeText = Resources.GetString("ct_TextRotation_DegreeText");
			styleRule3.Title = Resources.GetString("ct_TextRotation_Title");
			styleRule3.PromptText = Resources.GetString("ct_TextRotation_Text");
			styleRule3.DegreeText = Resources.GetString("ct_TextRotation_DegreeText");
			styleRule4.Title = Resources.GetString("ct_TextRotation_Title");
			styleRule4.PromptText = Resources.GetString("ct_TextRotation_Text");
			styleRule4.DegreeText = Resources.GetString("ct_TextRotation_DegreeText");
			styleRule5.Title = Resources.GetString("ct_TextRotation_Title");
			styleRule5.PromptText = Resources.GetString("ct_TextRotation_Text");
			styleRule5.DegreeText = Resources.GetString("ct_TextRotation_DegreeText");
			styleRule6.Title = Resources.GetString("ct_TextRotation_Title");
			styleRule6.PromptText = Resources.GetString("ct_TextRotation_Text");
			styleRule6.DegreeText = Resources.GetString("ct_TextRotation_DegreeText");
			styleRule7.Title = Resources.GetString("ct_TextRotation_Title");
			styleRule7.PromptText = Resources.GetString("ct_TextRotation_Text");
			styleRule7.DegreeText = Resources.GetString("ct_TextRotation_DegreeText");
			styleRule8.Title = Resources.GetString("ct_TextRotation_Title");
			styleRule8.PromptText = Resources.GetString("ct_TextRotation_Text");
			styleRule8.DegreeText = Resources.GetString("ct_TextRotation_DegreeText");
			// The null-display group boxes and labels use a separate key for each cell type.
			GroupBox35.Text = Resources.GetString("ct_dtm_GBNullDisplay");
			Label288.Text = Resources.GetString("ct_dtm_NullDisplayLabel");
			Label289.Text = Resources.GetString("ct_gnl_NullDisplayLabel");
			Label290.Text = Resources.GetString("ct_txt_NullDisplayLabel");
			GroupBox36.Text = Resources.GetString("ct_cny_GBNullDisplay");
			Label291.Text = Resources.GetString("ct_cny_NullDisplayLabel");
			GroupBox37.Text = Resources.GetString("ct_num_GBNullDisplay");
			Label292.Text = Resources.GetString("ct_num_NullDisplayLabel");
			Label293.Text = Resources.GetString("ct_regex_NullDisplayLabel");
			Label294.Text = Resources.GetString("ct_lbl_NullDisplayLabel");
			Label295.Text = Resources.GetString("ct_msk_NullDisplayLabel");
			GroupBox38.Text = Resources.GetString("ct_pct_GBNullDisplay");
			Label296.Text = Resources.GetString("ct_pct_NullDisplayLabel");
			// Label297, Label299 and Label298 are placed last and hold the list-box selection
			// mode, the check focus rectangle and the hyperlink string trim labels.
			Label297.Text = Resources.GetString("ct_lbx_SelectionModeLabel");
			Label299.Text = Resources.GetString("ct_chk_FocusRectangleLabel");
			Label298.Text = Resources.GetString("ct_hlk_StringTrimLabel");
		}
		// Runs only after the captions and default texts are in place, whether or not Resources
		// was present.
		this.InitializeEditors();
		// Last step, so the settings of the given cell type can overwrite the resource defaults
		// written into the editable boxes above.
		this.LoadCellType(cellType);
	}
}
