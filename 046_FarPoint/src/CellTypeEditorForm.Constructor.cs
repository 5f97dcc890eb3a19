/*
 * Builds the cell type editing dialog, then loads a given cell type into it. The constructor runs
 * these steps in a fixed order. It makes sure the shared resource table is loaded, creates the
 * controls, and attaches the form-level event handlers. It then sets layout and DPI scaling and
 * picks a scale factor from the screen's horizontal DPI. Next it gives every tab, sub-tab, label,
 * check box, radio button and group box its text from the resource table, fills the option lists,
 * and only then hands the incoming cell type to LoadCellType. The private fields below hold the
 * dialog's starting state, which other members of this partial class can read and change.
 */
#region Using directives

using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.CellType.BarCode;
using FarPoint.Win.Spread.Dialogs;
#endregion

internal partial class CellTypeEditorForm : Form
{
    #region Private declarations
    /// <summary>
    /// Starts as an empty list when the form is created, so the list exists before any constructor
    /// code or event handler runs.
    /// </summary>
    private ArrayList entries = new ArrayList();
    /// <summary>
    /// An empty DataSet created with the form. It has no tables until other members add them.
    /// </summary>
    private DataSet dataSet = new DataSet();
    /// <summary>
    /// A HyperlinkEditor instance created with the form, so one editor object lasts for the
    /// dialog's whole life rather than being made on demand.
    /// </summary>
    private HyperlinkEditor hyperlinkEditor = new HyperlinkEditor();
    /// <summary>
    /// Both auto-complete sources start at AutoCompleteSource.None, the value that turns
    /// auto-complete off, until loading or user choices change them.
    /// </summary>
    private AutoCompleteSource primaryAutoCompleteSource = AutoCompleteSource.None;
    private AutoCompleteSource secondaryAutoCompleteSource = AutoCompleteSource.None;
    /// <summary>
    /// The enabled and visible defaults both start as true.
    /// </summary>
    private bool defaultEnabled = true;
    private bool defaultVisible = true;
    /// <summary>
    /// The barcode measurement unit starts as millimeters. The barcode appearance tab has a unit
    /// label (ct_barcode_UnitLabel) next to the bar size and quiet zone fields.
    /// </summary>
    private Unit barCodeUnit = Unit.Millimeter;
    /// <summary>
    /// The barcode type starts as a new UPC instance from the BarCode namespace, so a barcode type
    /// object exists before any type is chosen on the barcode tab.
    /// </summary>
    private BarCodeType barCodeType = new UPC();
    /// <summary>
    /// Stays at 1.0 unless the constructor's DPI check finds a horizontal DPI above 96, in which
    /// case it is lowered to 0.95.
    /// </summary>
    private float dpiScaleFactor = 1.0f;
    #endregion

    #region Constructor
    /// <summary>
    /// Constructor - use it to edit the basic celltype
    /// </summary>
    /// <param name="spread"></param>
    /// <param name="celltype"></param>
    public CellTypeEditorForm(FarPoint.Win.Spread.RalraNo spread, FarPoint.Win.Spread.CellType.ICellType celltype)
    {
        spread = spread;

        // Must call LoadResources at least once before using resources.
        if (Resources == null)
        	LoadResources();

        // Initialize UI elements
        InitializeComponent();

        // The four form-level handlers are attached after InitializeComponent, so property changes
        // made while the controls are being built do not raise them. Load runs InitializeForm
        // once, before the form is first shown.
        Load += new EventHandler(InitializeForm);
        // ConfirmClose receives a FormClosingEventArgs, whose Cancel flag lets a handler keep the
        // dialog open when a close is requested.
        FormClosing += new FormClosingEventHandler(ConfirmClose);
        // Move is raised every time the form's location changes, not just once.
        // OpenCellTypeEditors can therefore run many times, including whenever the user drags the
        // dialog.
        Move += new EventHandler(OpenCellTypeEditors);
        // A form's KeyDown is raised for keys typed while a child control has focus only if
        // KeyPreview is on. Otherwise HandleHelpKey sees just the keys that reach the form itself.
        KeyDown += new KeyEventHandler(HandleHelpKey);

        // ApplyLayout runs after the controls exist and before the auto-scale mode and dimensions
        // are set.
        ApplyLayout();

        // Declares that the layout was designed at 96 DPI and should scale by DPI. At 120 DPI,
        // WinForms scales the form and its children by 120 / 96 = 1.25. At 144 DPI the factor is
        // 1.5, so a control designed 400 pixels wide becomes 600.
        AutoScaleMode = AutoScaleMode.Dpi;
        AutoScaleDimensions = new SizeF(96f, 96f);
        // Resumes normal layout logic. Passing false skips an immediate layout pass, so pending
        // layout work, including the DPI scaling set just above, is applied on a later layout.
        ResumeLayout(false);


        // CreateGraphics gives a Graphics for the form's window, and the using block disposes it
        // as soon as the DPI has been read.
        using (System.Drawing.Graphics g = CreateGraphics())
        {
            // The test is strictly greater than 96. At 96 DPI or lower (for example 72) the factor
            // stays 1.0. At 120 or 144 DPI it becomes 0.95. Any DPI above 96 gives the same 0.95,
            // whatever its size.
            if (g.DpiX > 96)
                dpiScaleFactor = .95f;
        }

        // Resources can still be null here if LoadResources did not set it. In that case every
        // control keeps the text given to it when the controls were built, but PopulateOptionLists
        // and LoadCellType below still run.
        if (Resources != null)
        {
            // The dialog title comes from CellTypeDlg. The four buttons that follow take the OK,
            // Apply, Cancel and Help captions in that order, assigned to BrowseColorButton,
            // ClearColorButton, ApplyColorButton and OptionsResetButton. When tracing a caption,
            // go by the resource key each control receives.
            Text = Resources.GetString("CellTypeDlg");
            BrowseColorButton.Text = Resources.GetString("ct_OKButton");
            ClearColorButton.Text = Resources.GetString("ct_ApplyButton");
            ApplyColorButton.Text = Resources.GetString("ct_CancelButton");
            OptionsResetButton.Text = Resources.GetString("ct_HelpButton");

            // TextHintLabel takes the cell type label caption (ct_CellTypeLabel).
            TextHintLabel.Text = Resources.GetString("ct_CellTypeLabel");

            // Multi-Column Combobox
            CustomPage.Text = Resources.GetString("ct_TabMultiColumnComboBox");
            // Every multi-column combo box control here uses the ct_mcb_ keys. There are two pairs
            // of radio buttons: list alignment right and left, then button alignment right and
            // left. Each pair sits inside its own group box caption, so the captions stay beside
            // the choices they describe.
            FilterRangeInnerUpDownLabel.Text = Resources.GetString("ct_mcb_ColumnEditLabel");
            FilterRangeInnerGroupBox.Text = Resources.GetString("ct_mcb_ItemsLabel");
            FilterRangeInnerGroupLabel.Text = Resources.GetString("ct_mcb_ItemStringsLabel");
            FilterRangeInnerSecondGroupBox.Text = Resources.GetString("ct_mcb_GBListAlign");
            FilterRangeInnerFirstRadio.Text = Resources.GetString("ct_mcb_ListAlignmentRight");
            FilterRangeInnerSecondRadio.Text = Resources.GetString("ct_mcb_ListAlignmentLeft");
            FilterRangeInnerThirdGroupBox.Text = Resources.GetString("ct_mcb_GBButtonAlign");
            FilterRangeInnerThirdRadio.Text = Resources.GetString("ct_mcb_ButtonAlignmentRight");
            FilterRangeInnerFourthRadio.Text = Resources.GetString("ct_mcb_ButtonAlignmentLeft");
            FilterRangeInnerSecondUpDownLabel.Text = Resources.GetString("ct_mcb_MaxDropLabel");
            FilterRangeInnerThirdUpDownLabel.Text = Resources.GetString("ct_mcb_ListWidthLabel");
            FilterRangeInnerFourthUpDownLabel.Text = Resources.GetString("ct_mcb_ListOffsetLabel");
            FilterRangeInnerFifthUpDownLabel.Text = Resources.GetString("ct_mcb_DataColumnLabel");
            FilterRangeInnerSecondComboLabel.Text = Resources.GetString("ct_mcb_AutoSearchLabel");
            FilterRangeInnerThirdComboLabel.Text = Resources.GetString("ct_mcb_ArrowKeysLabel");
            FilterRangeInnerFourthComboLabel.Text = Resources.GetString("ct_mcb_CharacterSetLabel");
            FilterRangeInnerFifthComboLabel.Text = Resources.GetString("ct_mcb_CharacterCaseLabel");
            FilterRangeInnerLabel.Text = Resources.GetString("ct_mcb_StringTrimLabel");
            // Buttons
            GeneralTabPage.Text = Resources.GetString("ct_TabButton");
            NestedSpinLabel.Text = Resources.GetString("ct_btn_ShadowSizeLabel");
            NestedStatusLabel.Text = Resources.GetString("ct_btn_LightColorLabel");
            NestedLoadLabel.Text = Resources.GetString("ct_btn_DarkColorLabel");
            NestedFooterLabel.Text = Resources.GetString("ct_btn_ButtonColorLabel");
            NestedPreviewLabel.Text = Resources.GetString("ct_btn_PictureDownLabel");
            NestedIconLabel.Text = Resources.GetString("ct_btn_PictureLabel");
            NestedSecondCheckBox.Text = Resources.GetString("ct_btn_WordWrap");
            NestedThirdCheckBox.Text = Resources.GetString("ct_btn_TwoState");
            NestedTextLabel.Text = Resources.GetString("ct_btn_TextDownLabel");
            NestedFooterHintLabel.Text = Resources.GetString("ct_btn_TextColorLabel");
            NestedFourthLabel.Text = Resources.GetString("ct_btn_TextAlignLabel");
            NestedSecondTextLabel.Text = Resources.GetString("ct_btn_TextLabel");
            NestedFirstLabel.Text = Resources.GetString("ct_btn_TextOrientationLabel");
            NestedCountLabel.Text = Resources.GetString("ct_btn_TextRotationAngleLabel");
            NestedFirstCheckBox.Text = Resources.GetString("ct_btn_UseVisualStyleBackColor");
            NestedThirdLabel.Text = Resources.GetString("ct_btn_GradientModeLabel");
            NestedSecondLabel.Text = Resources.GetString("ct_btn_BackgroundStyleLabel");
            NestedHintLabel.Text = Resources.GetString("ct_btn_ButtonColor2Label");
            NestedFifthLabel.Text = Resources.GetString("ct_btn_HotKeyLabel");
            // The check box tab labels its pictures as a three-by-three grid. True, indeterminate
            // and false each get a pressed, disabled and normal label. Three more labels cover the
            // overall true, indeterminate and false pictures, giving twelve picture labels before
            // the text and three-state settings.
            DatePage.Text = Resources.GetString("ct_TabCheck");
            FilterRangeFourteenthLabel.Text = Resources.GetString("ct_chk_TruePictureLabel");
            FilterRangeFifteenthLabel.Text = Resources.GetString("ct_chk_IndPictureLabel");
            FilterRangeSixteenthLabel.Text = Resources.GetString("ct_chk_FalsePictureLabel");
            FilterRangeFirstPictureLabel.Text = Resources.GetString("ct_chk_TruePressedLabel");
            FilterRangeSecondPictureLabel.Text = Resources.GetString("ct_chk_TrueDisabledLabel");
            FilterRangeThirdPictureLabel.Text = Resources.GetString("ct_chk_TrueNormalLabel");
            FilterRangeFourthPictureLabel.Text = Resources.GetString("ct_chk_IndPressedLabel");
            FilterRangeFifthPictureLabel.Text = Resources.GetString("ct_chk_IndDisabledLabel");
            FilterRangeSixthPictureLabel.Text = Resources.GetString("ct_chk_IndNormalLabel");
            FilterRangeSeventhPictureLabel.Text = Resources.GetString("ct_chk_FalsePressedLabel");
            FilterRangeEighthPictureLabel.Text = Resources.GetString("ct_chk_FalseDisabledLabel");
            FilterRangeNinthPictureLabel.Text = Resources.GetString("ct_chk_FalseNormalLabel");
            SortDeepCheckBox.Text = Resources.GetString("ct_chk_ThreeState");
            SortDeepGroupBox.Text = Resources.GetString("ct_chk_GBText");
            SortDeepTextLabel.Text = Resources.GetString("ct_chk_TextTrueLabel");
            SortDeepSecondTextLabel.Text = Resources.GetString("ct_chk_TextIndLabel");
            SortDeepThirdTextLabel.Text = Resources.GetString("ct_chk_TextFalseLabel");
            SortDeepComboLabel.Text = Resources.GetString("ct_chk_TextAlignLabel");
            SortDeepFourthTextLabel.Text = Resources.GetString("ct_chk_TextCaptionLabel");
            FilterRangeTenthComboLabel.Text = Resources.GetString("ct_chk_HotKeyLabel");

            // The currency tab uses the ct_cny_ keys for arrow keys, string trimming, spin wrap
            // and increments, spin button, orientation, leading zero, red negatives, negative and
            // positive formats, word wrap, and separator, decimal and currency symbols.
            ButtonPage.Text = Resources.GetString("ct_TabCurrency");
            ListExtraThirdLabel.Text = Resources.GetString("ct_cny_ArrowKeysLabel");
            ListExtraFourthLabel.Text = Resources.GetString("ct_cny_StringTrimLabel");
            ListExtraGroupBox.Text = Resources.GetString("ct_cny_GBSpin");
            ListExtraCheckBox.Text = Resources.GetString("ct_cny_AllowSpinWrap");
            ListExtraUpDownLabel.Text = Resources.GetString("ct_cny_IntIncLabel");
            ListExtraSecondUpDownLabel.Text = Resources.GetString("ct_cny_DecIncLabel");
            ListExtraSecondCheckBox.Text = Resources.GetString("ct_cny_ShowSpinButton");
            ListExtraSecondLabel.Text = Resources.GetString("ct_cny_TextOrientLabel");
            AppResources.Text = Resources.GetString("ct_cny_GBFormat");
            ListTailLabel.Text = Resources.GetString("ct_cny_LeadZeroLabel");
            ListTailCheckBox.Text = Resources.GetString("ct_cny_NegativeRed");
            ListTailSecondLabel.Text = Resources.GetString("ct_cny_NegativeLabel");
            ListTailThirdLabel.Text = Resources.GetString("ct_cny_PositiveLabel");
            HideCheck.Text = Resources.GetString("ct_cny_WordWrap");
            ListInnerGroupBox.Text = Resources.GetString("ct_cny_GBSymbols");
            ListInnerFirstCheckBox.Text = Resources.GetString("ct_cny_ShowSeparatorSymbol");
            ListInnerSecondCheckBox.Text = Resources.GetString("ct_cny_ShowCurrencySymbol");
            // These three assignments set the content of text boxes, not captions.
            // ListInnerTextBox, ListInnerSecondTextBox and ListInnerThirdTextBox start with the
            // localized separator, decimal and currency symbol strings, and each sits next to a
            // label with its own key.
            ListInnerTextBox.Text = Resources.GetString("ct_cny_SeparatorSymbol");
            ListInnerTextLabel.Text = Resources.GetString("ct_cny_SeparatorLabel");
            ListInnerSecondTextBox.Text = Resources.GetString("ct_cny_DecimalSymbol");
            ListInnerSecondTextLabel.Text = Resources.GetString("ct_cny_DecimalLabel");
            ListInnerThirdTextBox.Text = Resources.GetString("ct_cny_CurrencySymbol");
            ListInnerThirdTextLabel.Text = Resources.GetString("ct_cny_CurrencyLabel");
            // Fixed point, decimal places, minimum and maximum values complete the currency format
            // settings.
            ListExtraThirdCheckBox.Text = Resources.GetString("ct_cny_FixedPoint");
            ListExtraThirdUpDownLabel.Text = Resources.GetString("ct_cny_DecPlacesLabel");
            ListExtraFourthUpDownLabel.Text = Resources.GetString("ct_cny_MinValueLabel");
            ListExtraFifthUpDownLabel.Text = Resources.GetString("ct_cny_MaxValueLabel");
            // The currency tab reuses four keys shared across many tabs: ct_gnl_DropDownButton,
            // ct_ButtonAlign_Label, ct_txt_Static and ct_txt_ReadOnly. The percent, text,
            // date-time, number, mask, general and regular expression tabs use the same keys, so
            // editing one resource value changes every one of those tabs.
            ListExtraFourthCheckBox.Text = Resources.GetString("ct_gnl_DropDownButton");
            ListExtraLabel.Text = Resources.GetString("ct_ButtonAlign_Label");
            ListExtraSixthCheckBox.Text = Resources.GetString("ct_txt_Static");
            ListExtraSeventhCheckBox.Text = Resources.GetString("ct_txt_ReadOnly");
            // The list box tab reuses the combo box editor value keys (ct_cbx_) for its index,
            // string and item data radio buttons. Item height and the items group use the ct_lbx_
            // keys.
            FilterRangeSeventhTabPage.Text = Resources.GetString("ct_TabListBox");
            FilterRangeFourthGroupBox.Text = Resources.GetString("ct_cbx_GBEditorValue");
            FilterRangeFifthRadio.Text = Resources.GetString("ct_cbx_EditorValueIndex");
            FilterRangeSixthRadio.Text = Resources.GetString("ct_cbx_EditorValueString");
            FilterRangeFourthRadio.Text = Resources.GetString("ct_cbx_EditorValueItemData");
            FilterRangeInnerSixthUpDownLabel.Text = Resources.GetString("ct_lbx_ItemHeightLabel");
            FilterRangeFifthGroupBox.Text = Resources.GetString("ct_lbx_GBItems");
            FilterRangeSeventeenthLabel.Text = Resources.GetString("ct_lbx_ItemDataLabel");
            FilterRangeEighteenthLabel.Text = Resources.GetString("ct_lbx_ItemsLabel");
            // The progress tab has four orientation radio buttons: bottom to top, top to bottom,
            // right to left and left to right. Fill text color, fill color and a second fill color
            // come next. FilterRangeInnerSecondButtonLabel takes the second fill color caption
            // even though its name points to another tab.
            HotkeyTabPage.Text = Resources.GetString("ct_TabProgress");
            LowerMinLabel.Text = Resources.GetString("ct_prg_ValueLabel");
            LowerGroupBox.Text = Resources.GetString("ct_prg_GBOrientation");
            LowerFirstRadio.Text = Resources.GetString("ct_prg_BottomToTop");
            LowerSecondRadio.Text = Resources.GetString("ct_prg_TopToBottom");
            LowerThirdRadio.Text = Resources.GetString("ct_prg_RightToLeft");
            LowerFourthRadio.Text = Resources.GetString("ct_prg_LeftToRight");
            LowerSecondLabel.Text = Resources.GetString("ct_prg_FillTextColorLabel");
            LowerFourthLabel.Text = Resources.GetString("ct_prg_FillColorLabel");
            FilterRangeInnerSecondButtonLabel.Text = Resources.GetString("ct_prg_FillColor2Label");
            LowerEnabledCheckBox.Text = Resources.GetString("ct_prg_ShowText");
            // The progress minimum and maximum captions go to LowerMaxLabel and LowerStepLabel
            // respectively. Match by resource key, not by control name, when moving these
            // captions.
            LowerMaxLabel.Text = Resources.GetString("ct_prg_MinimumValueLabel");
            LowerStepLabel.Text = Resources.GetString("ct_prg_MaximumValueLabel");
            LowerModeLabel.Text = Resources.GetString("ct_prg_StyleLabel");
            LowerTextLabel.Text = Resources.GetString("ct_prg_TextLabel");
            LowerFirstComboLabel.Text = Resources.GetString("ct_prg_TextStyleLabel");
            LowerSecondComboLabel.Text = Resources.GetString("ct_prg_GradientModeLabel");
            LowerPreviewLabel.Text = Resources.GetString("ct_prg_ImageLabel");
            // The percent tab mirrors the currency tab with ct_pct_ keys. DeepRangeFirstCheckBox
            // takes its caption from the date-time key ct_dtm_SimpleEdit.
            ComboTabPage.Text = Resources.GetString("ct_TabPercent");
            DeepOptionLabel.Text = Resources.GetString("ct_pct_ArrowKeysLabel");
            DeepChoiceLabel.Text = Resources.GetString("ct_pct_StringTrimLabel");
            DeepSecondGroupBox.Text = Resources.GetString("ct_pct_GBSpin");
            DeepSecondCheckBox.Text = Resources.GetString("ct_pct_SpinWrap");
            DeepFourthUpDownLabel.Text = Resources.GetString("ct_pct_IntIncLabel");
            DeepFifthUpDownLabel.Text = Resources.GetString("ct_pct_DecIncLabel");
            DeepThirdCheckBox.Text = Resources.GetString("ct_pct_SpinButton");
            DeepRangeFirstCheckBox.Text = Resources.GetString("ct_dtm_SimpleEdit");
            DeepModeLabel.Text = Resources.GetString("ct_pct_TextOrientLabel");
            DeepGroupBox.Text = Resources.GetString("ct_pct_GBFormat");
            DeepComboLabel.Text = Resources.GetString("ct_pct_LeadZeroLabel");
            DeepToggleCheckBox.Text = Resources.GetString("ct_pct_NegativeRed");
            DeepSecondComboLabel.Text = Resources.GetString("ct_pct_NegativeLabel");
            DeepThirdComboLabel.Text = Resources.GetString("ct_pct_PositiveLabel");
            DeepOptionCheckBox.Text = Resources.GetString("ct_pct_WordWrap");
            DeepThirdGroupBox.Text = Resources.GetString("ct_pct_GBSymbols");
            DeepFourthCheckBox.Text = Resources.GetString("ct_pct_ShowSeparator");
            // As on the currency tab, the separator, decimal and percent symbol boxes get
            // localized text as content, each paired with its own label.
            DeepFirstTextBox.Text = Resources.GetString("ct_pct_SeparatorSymbol");
            DeepFirstTextLabel.Text = Resources.GetString("ct_pct_SeparatorLabel");
            DeepMiddleTextBox.Text = Resources.GetString("ct_pct_DecimalSymbol");
            DeepMiddleTextLabel.Text = Resources.GetString("ct_pct_DecimalLabel");
            DeepLastTextBox.Text = Resources.GetString("ct_pct_PercentSymbol");
            DeepLastTextLabel.Text = Resources.GetString("ct_pct_PercentLabel");
            DeepCheckBox.Text = Resources.GetString("ct_pct_FixedPoint");
            DeepFirstUpDownLabel.Text = Resources.GetString("ct_pct_DecPlacesLabel");
            DeepSecondUpDownLabel.Text = Resources.GetString("ct_pct_MinimumValueLabel");
            DeepThirdUpDownLabel.Text = Resources.GetString("ct_pct_MaximumValueLabel");
            DeepStatusCheckBox.Text = Resources.GetString("ct_gnl_DropDownButton");
            DeepLabel.Text = Resources.GetString("ct_ButtonAlign_Label");
            DeepFlagCheckBox.Text = Resources.GetString("ct_txt_Static");
            DeepExtraCheckBox.Text = Resources.GetString("ct_txt_ReadOnly");
            // The multi-option tab uses the ct_mul_ keys: text alignment, mnemonics, four picture
            // labels (pressed and normal, each for true and false), horizontal and vertical
            // orientation, items and item data text boxes, and three editor value radio buttons.
            CheckTabPage.Text = Resources.GetString("ct_TabMultiOption");
            SortDeepTailLabel.Text = Resources.GetString("ct_mul_TextAlignLabel");
            SortDeepTailCheckBox.Text = Resources.GetString("ct_mul_UseMnemonic");
            SortDeepSecondGroupBox.Text = Resources.GetString("ct_mul_GBPictures");
            SortDeepFirstPictureLabel.Text = Resources.GetString("ct_mul_TruePressedLabel");
            SortDeepSecondPictureLabel.Text = Resources.GetString("ct_mul_TrueLabel");
            SortDeepThirdPictureLabel.Text = Resources.GetString("ct_mul_FalsePressedLabel");
            SortDeepFourthPictureLabel.Text = Resources.GetString("ct_mul_FalseLabel");
            SortDeepFourthGroupBox.Text = Resources.GetString("ct_mul_GBOrientation");
            SortDeepFourthRadio.Text = Resources.GetString("ct_mul_OrientationHorizontal");
            SortDeepFifthRadio.Text = Resources.GetString("ct_mul_OrientationVertical");
            SortDeepFifthGroupBox.Text = Resources.GetString("ct_mul_GBItems");
            SortDeepSixthLabel.Text = Resources.GetString("ct_mul_ItemsLabel");
            // SortDeepSixthTextBox and SortDeepFifthTextBox receive localized items and item data
            // as their starting content, not as captions.
            SortDeepSixthTextBox.Text = Resources.GetString("ct_mul_Items");
            SortDeepFifthLabel.Text = Resources.GetString("ct_mul_ItemDataLabel");
            SortDeepFifthTextBox.Text = Resources.GetString("ct_mul_ItemData");
            SortDeepThirdGroupBox.Text = Resources.GetString("ct_mul_GBEditorValue");
            SortDeepSecondRadio.Text = Resources.GetString("ct_mul_EditorValueIndex");
            SortDeepThirdRadio.Text = Resources.GetString("ct_mul_EditorValueString");
            SortDeepFirstRadio.Text = Resources.GetString("ct_mul_EditorValueItemData");
            // The text tab takes its password character box content from ct_txt_PasswordChar and
            // labels static, read-only, scroll bars, multi-line, maximum length, hot key,
            // character set and case, orientation, word wrap, trimming and arrow keys.
            ButtonTabPage.Text = Resources.GetString("ct_TabText");
            SortInnerTextBox.Text = Resources.GetString("ct_txt_PasswordChar");
            SortInnerTextLabel.Text = Resources.GetString("ct_txt_PasswordCharLabel");
            SortInnerFourthCheckBox.Text = Resources.GetString("ct_txt_Static");
            SortInnerFifthCheckBox.Text = Resources.GetString("ct_txt_ReadOnly");
            SortInnerFourthComboLabel.Text = Resources.GetString("ct_txt_ScrollBarsLabel");
            SortInnerCheckBox.Text = Resources.GetString("ct_txt_MultiLine");
            SortInnerUpDownLabel.Text = Resources.GetString("ct_txt_MaxLengthLabel");
            SortInnerComboLabel.Text = Resources.GetString("ct_txt_HotKeyLabel");
            SortInnerSecondComboLabel.Text = Resources.GetString("ct_txt_CharacterSetLabel");
            SortInnerThirdComboLabel.Text = Resources.GetString("ct_txt_CharacterCaseLabel");
            SortInnerFifthComboLabel.Text = Resources.GetString("ct_txt_TextOrientLabel");
            SortCheck.Text = Resources.GetString("ct_txt_WordWrap");
            SortInnerSeventhComboLabel.Text = Resources.GetString("ct_txt_StringTrimLabel");
            SortInnerEighthComboLabel.Text = Resources.GetString("ct_txt_ArrowKeysLabel");
            SortInnerThirdCheckBox.Text = Resources.GetString("ct_gnl_DropDownButton");
            SortInnerSixthComboLabel.Text = Resources.GetString("ct_ButtonAlign_Label");
            // The date-time tab has four name sub-tabs: day names, month names, short day names
            // and short month names. Each tab's text box starts with the matching localized list.
            // The four labels beside them all share ct_dtm_NamesLabel.
            CheckPage.Text = Resources.GetString("ct_TabDateTime");
            FilterRangeFourthCheckBox.Text = Resources.GetString("ct_dtm_SpinButton");
            FilterRangeFifthLabel.Text = Resources.GetString("ct_dtm_NamesLabel");
            FilterRangeSecondTabPage.Text = Resources.GetString("ct_TabDayNames");
            FilterRangeSecondTextBox.Text = Resources.GetString("ct_dtm_DayNames");
            FilterRangeThirdTabPage.Text = Resources.GetString("ct_TabMonthNames");
            FilterRangeThirdTextBox.Text = Resources.GetString("ct_dtm_MonthNames");
            FilterRangeFourthTabPage.Text = Resources.GetString("ct_TabShortDay");
            FilterRangeFourthTextBox.Text = Resources.GetString("ct_dtm_ShortDayNames");
            FilterRangeFifthTabPage.Text = Resources.GetString("ct_TabShortMonth");
            FilterRangeFifthTextBox.Text = Resources.GetString("ct_dtm_ShortMonthNames");
            FilterRangeGroupBox.Text = Resources.GetString("ct_dtm_GBFormat");
            // The user-defined format box and the PM, AM, time separator and date separator boxes
            // below are given localized strings as their content. Their neighbouring labels take
            // the matching Label keys.
            FilterRangeTextBox.Text = Resources.GetString("ct_dtm_UserDefinedFormat");
            FilterRangeSecondComboLabel.Text = Resources.GetString("ct_dtm_UserDefinedLabel");
            FilterRangeThirdLabel.Text = Resources.GetString("ct_dtm_DateTimeLabel");
            FilterRangeComboLabel.Text = Resources.GetString("ct_dtm_CalendarLabel");
            FilterRangeSecondGroupBox.Text = Resources.GetString("ct_dtm_GBSymbols");
            FilterRangeSixthTextBox.Text = Resources.GetString("ct_dtm_PMString");
            FilterRangeSixthTextLabel.Text = Resources.GetString("ct_dtm_PMStringLabel");
            FilterRangeSeventhTextBox.Text = Resources.GetString("ct_dtm_AMString");
            FilterRangeSeventhTextLabel.Text = Resources.GetString("ct_dtm_AMStringLabel");
            FilterRangeEighthTextBox.Text = Resources.GetString("ct_dtm_TimeSeparator");
            FilterRangeEighthTextLabel.Text = Resources.GetString("ct_dtm_TimeSepLabel");
            FilterRangeNinthTextBox.Text = Resources.GetString("ct_dtm_DateSeparator");
            FilterRangeNinthTextLabel.Text = Resources.GetString("ct_dtm_DateSepLabel");
            FilterStartLabel.Text = Resources.GetString("ct_dtm_MinimumTimeLabel");
            FilterEndLabel.Text = Resources.GetString("ct_dtm_MaximumTimeLabel");
            FilterRangeStartLabel.Text = Resources.GetString("ct_dtm_MinimumDateLabel");
            FilterRangeEndLabel.Text = Resources.GetString("ct_dtm_MaximumDateLabel");
            FilterRangeEleventhLabel.Text = Resources.GetString("ct_dtm_TextOrientLabel");
            DateTimeWordWrapCheckBox.Text = Resources.GetString("ct_dtm_WordWrap");
            // The shrink-to-fit caption is read once into AutoOptionBox and then copied from it
            // into seven more check boxes, so all eight show the same text. AutoOptionBox must be
            // set first, because the copies read its Text property.
            AutoOptionBox.Text = Resources.GetString("ShrinkToFit.Text");
            DeepRangeFifthCheckBox.Text = this.AutoOptionBox.Text;
            DeepRangeThirdCheckBox.Text = this.AutoOptionBox.Text;
            DeepRangeSeventhCheckBox.Text = this.AutoOptionBox.Text;
            DeepRangeSixthCheckBox.Text = this.AutoOptionBox.Text;
            DeepRangeEighthCheckBox.Text = this.AutoOptionBox.Text;
            DeepRangeFourthCheckBox.Text = this.AutoOptionBox.Text;
            DeepRangeNinthCheckBox.Text = this.AutoOptionBox.Text;
            FilterRangeTwelfthLabel.Text = Resources.GetString("ct_dtm_StringTrimLabel");
            FilterRangeThirteenthLabel.Text = Resources.GetString("ct_dtm_ArrowKeysLabel");
            FilterRangeThirdCheckBox.Text = Resources.GetString("ct_gnl_DropDownButton");
            FilterRangeTenthLabel.Text = Resources.GetString("ct_ButtonAlign_Label");
            FilterRangeThirdGroupBox.Text = Resources.GetString("ct_dtm_GBEditorValue");
            FilterRangeSecondRadio.Text = Resources.GetString("ct_dtm_EditorValueDateTime");
            FilterRangeThirdRadio.Text = Resources.GetString("ct_dtm_EditorValueString");
            FilterRangeFirstRadio.Text = Resources.GetString("ct_dtm_EditorValueDateSerial");
            FilterRangeCheckBox.Text = Resources.GetString("ct_txt_Static");
            FilterRangeSecondCheckBox.Text = Resources.GetString("ct_txt_ReadOnly");
            // These three labels share ct_dtm_NamesLabel with the day names label set earlier,
            // giving the same caption on all four name sub-tabs.
            FilterRangeFourthLabel.Text = Resources.GetString("ct_dtm_NamesLabel");
            FilterRangeSeventhLabel.Text = Resources.GetString("ct_dtm_NamesLabel");
            FilterRangeSixthLabel.Text = Resources.GetString("ct_dtm_NamesLabel");
            // The calendar settings are split into General, Colors and Fonts sub-tabs. The labels
            // after them cover header styles, docking and heights, surrounding days, fore and back
            // colors for day, month, weekday and year, the surround color, and four font labels.
            FilterRangeDeepFirstTabPage.Text = Resources.GetString("ct_SubTab_General");
            FilterRangeDeepSecondTabPage.Text = Resources.GetString("ct_SubTab_Colors");
            DeepRangeTabPage.Text = Resources.GetString("ct_SubTab_Fonts");
            DeepRangeSeventhComboLabel.Text = Resources.GetString("ct_dtm_CalSingleLineHeader_Label");
            DeepRangeTwentySeventhLabel.Text = Resources.GetString("ct_dtm_CalMonthHeaderStyle_Label");
            DeepRangeFourthComboLabel.Text = Resources.GetString("ct_dtm_CalMonthHeaderDock_Label");
            DeepRangeSixthComboLabel.Text = Resources.GetString("ct_dtm_CalMonthHeaderHeight_Label");
            DeepRangeSecondComboLabel.Text = Resources.GetString("ct_dtm_CalYearHeaderStyle_Label");
            DeepRangeThirdComboLabel.Text = Resources.GetString("ct_dtm_CalYearHeaderDock_Label");
            DeepRangeSecondUpDownLabel.Text = Resources.GetString("ct_dtm_CalYearHeaderHeight_Label");
            DeepRangeFifthComboLabel.Text = Resources.GetString("ct_dtm_CalWeekdayHeaderDock_Label");
            DeepRangeThirdUpDownLabel.Text = Resources.GetString("ct_dtm_CalWeekdayHeaderHeight_Label");
            DeepRangeCheckBox.Text = Resources.GetString("ct_dtm_CalShowSurroundDays");
            DeepRangeEighthLabel.Text = Resources.GetString("ct_dtm_CalDayBackColor_Label");
            DeepRangeSixthLabel.Text = Resources.GetString("ct_dtm_CalDayForeColor_Label");
            DeepRangeFourthLabel.Text = Resources.GetString("ct_dtm_CalMonthBackColor_Label");
            DeepRangeSecondLabel.Text = Resources.GetString("ct_dtm_CalMonthForeColor_Label");
            DeepRangeSixteenthLabel.Text = Resources.GetString("ct_dtm_CalWeekdayBackColor_Label");
            DeepRangeFourteenthLabel.Text = Resources.GetString("ct_dtm_CalWeekdayForeColor_Label");
            DeepRangeTwelfthLabel.Text = Resources.GetString("ct_dtm_CalYearBackColor_Label");
            DeepRangeTenthLabel.Text = Resources.GetString("ct_dtm_CalYearForeColor_Label");
            DeepRangeEighteenthLabel.Text = Resources.GetString("ct_dtm_CalSurroundColor_Label");
            DeepRangeTwentyThirdLabel.Text = Resources.GetString("ct_dtm_CalDayFont_Label");
            DeepRangeTwentyFourthLabel.Text = Resources.GetString("ct_dtm_CalWeekdayFont_Label");
            DeepRangeTwentyFifthLabel.Text = Resources.GetString("ct_dtm_CalMonthFont_Label");
            DeepRangeTwentySixthLabel.Text = Resources.GetString("ct_dtm_CalYearFont_Label");
            // The background tab uses the ct_bg_ keys for style, vertical and horizontal
            // alignment, transparency color, transparency tolerance and image.
            ExtraPage.Text = Resources.GetString("ct_TabBackGround");
            ImageSizeLabel.Text = Resources.GetString("ct_bg_StyleLabel");
            ImageScaleLabel.Text = Resources.GetString("ct_bg_AlignVertLabel");
            ImageAlignLabel.Text = Resources.GetString("ct_bg_AlignHorzLabel");
            ImageSourceLabel.Text = Resources.GetString("ct_bg_TransparencyColorLabel");
            OptionsValueLabel.Text = Resources.GetString("ct_bg_TransparencyToleranceLabel");
            ImagePathLabel.Text = Resources.GetString("ct_bg_ImageLabel");
            // On the hyperlink tab, ImageAltTextBox and ImageUrlTextBox receive the localized link
            // and text strings as their content. The labels cover visited and link colors and the
            // link area's length and start position.
            HyperLinkTab.Text = Resources.GetString("ct_TabLink");
            TimeFormatLabel.Text = Resources.GetString("ct_hlk_VisitedColorLabel");
            TimeSeparatorLabel.Text = Resources.GetString("ct_hlk_LinkColorLabel");
            TimeRangeGroupBox.Text = Resources.GetString("ct_hlk_GBLinkArea");
            TimeMinLabel.Text = Resources.GetString("ct_hlk_LinkAreaLengthLabel");
            TimeMaxLabel.Text = Resources.GetString("ct_hlk_LinkAreaStartPosLabel");
            ImageAltTextBox.Text = Resources.GetString("ct_hlk_Link");
            TimeStepLabel.Text = Resources.GetString("ct_hlk_LinkLabel");
            ImageUrlTextBox.Text = Resources.GetString("ct_hlk_Text");
            TimeDefaultLabel.Text = Resources.GetString("ct_hlk_TextLabel");
            // The number tab repeats the spin, format and symbol layout with ct_num_ keys. The
            // fraction sub-tab then adds custom format, denominator precision and digits,
            // whole-number conversion, render-only and fraction mode.
            MaskTabPage.Text = Resources.GetString("ct_TabNumber");
            ListSortOrderLabel.Text = Resources.GetString("ct_num_ArrowKeysLabel");
            ListGroupLabel.Text = Resources.GetString("ct_num_StringTrimLabel");
            ListSecondGroupBox.Text = Resources.GetString("ct_num_GBSpin");
            ListSecondCheckBox.Text = Resources.GetString("ct_num_SpinWrap");
            ListFourthUpDownLabel.Text = Resources.GetString("ct_num_IntIncLabel");
            ListFifthUpDownLabel.Text = Resources.GetString("ct_num_DecIncLabel");
            ListThirdCheckBox.Text = Resources.GetString("ct_num_SpinButton");
            ListFilterLabel.Text = Resources.GetString("ct_num_TextOrientLabel");
            ListGroupBox.Text = Resources.GetString("ct_num_GBFormat");
            ListComboLabel.Text = Resources.GetString("ct_num_LeadZeroLabel");
            ListSortCheckBox.Text = Resources.GetString("ct_num_NegativeRed");
            ListSortLabel.Text = Resources.GetString("ct_num_NegativeLabel");
            ListFilterCheckBox.Text = Resources.GetString("ct_num_WordWrap");
            ListThirdGroupBox.Text = Resources.GetString("ct_num_GBSymbols");
            ListFourthCheckBox.Text = Resources.GetString("ct_num_ShowSeparator");
            ListFirstTextBox.Text = Resources.GetString("ct_num_SeparatorSymbol");
            ListFirstTextLabel.Text = Resources.GetString("ct_num_SeparatorLabel");
            ListSecondTextBox.Text = Resources.GetString("ct_num_DecimalSymbol");
            ListSecondTextLabel.Text = Resources.GetString("ct_num_DecimalLabel");
            ListEnabledCheckBox.Text = Resources.GetString("ct_num_FixedPoint");
            ListFirstUpDownLabel.Text = Resources.GetString("ct_num_DecPlacesLabel");
            ListSecondUpDownLabel.Text = Resources.GetString("ct_num_MinimumLabel");
            ListThirdUpDownLabel.Text = Resources.GetString("ct_num_MaximumLabel");
            ListItemCheckBox.Text = Resources.GetString("ct_gnl_DropDownButton");
            ListThirdLabel.Text = Resources.GetString("ct_ButtonAlign_Label");
            ListSelectCheckBox.Text = Resources.GetString("ct_txt_Static");
            ListMultiCheckBox.Text = Resources.GetString("ct_txt_ReadOnly");
            FilterRangeInnerEighthTabPage.Text = Resources.GetString("ct_num_TabFraction");
            FilterRangeInnerTextLabel.Text = Resources.GetString("ct_num_FractionCustomFormat_Label");
            FilterRangeInnerSeventhUpDownLabel.Text = Resources.GetString("ct_num_FractionDenomPrecision_Label");
            FilterRangeInnerSixthCheckBox.Text = Resources.GetString("ct_num_FractionConvertWholeNumbers");
            FilterRangeInnerSixthComboLabel.Text = Resources.GetString("ct_num_FractionDenomDigits_Label");
            FilterRangeInnerSeventhCheckBox.Text = Resources.GetString("ct_num_FractionRenderOnly");
            FilterRangeInnerEighthCheckBox.Text = Resources.GetString("ct_num_FractionMode");
            // The image tab uses ct_img_ keys that parallel the background tab: style, both
            // alignments, transparency color and tolerance, and image.
            HeaderPage.Text = Resources.GetString("ct_TabImage");
            GeneralTitleLabel.Text = Resources.GetString("ct_img_StyleLabel");
            GeneralCaptionLabel.Text = Resources.GetString("ct_img_AlignVertLabel");
            GeneralHintLabel.Text = Resources.GetString("ct_img_AlignHorzLabel");
            GeneralNoteLabel.Text = Resources.GetString("ct_img_TransparencyColorLabel");
            OptionsNameLabel.Text = Resources.GetString("ct_img_TransparencyToleranceLabel");
            GeneralDescriptionLabel.Text = Resources.GetString("ct_img_ImageLabel");
            // The label tab's caption box gets localized content from ct_lbl_Caption.
            // ImageOpacityLabel reuses the button tab's rotation angle key, so both tabs show
            // identical rotation captions.
            ImagePage.Text = Resources.GetString("ct_TabLabel");
            ImageTooltipTextBox.Text = Resources.GetString("ct_lbl_Caption");
            NumberMinLabel.Text = Resources.GetString("ct_lbl_CaptionLabel");
            ImageStretchCheckBox.Text = Resources.GetString("ct_lbl_MultiLine");
            ComboLabel.Text = Resources.GetString("ct_lbl_TextOrientLabel");
            ImageTileCheckBox.Text = Resources.GetString("ct_lbl_WordWrap");
            NumberStepLabel.Text = Resources.GetString("ct_lbl_StringTrimLabel");
            ImageOpacityLabel.Text = Resources.GetString("ct_btn_TextRotationAngleLabel");
            // The combo box tab has three editor value radio buttons (index, string, item data),
            // two list alignment radio buttons, and editable, maximum drop count, maximum length,
            // list width and offset settings. Character set and case reuse the ct_txt_ keys.
            ComboPage.Text = Resources.GetString("ct_TabCombo");
            SortThirdGroupBox.Text = Resources.GetString("ct_cbx_GBEditorValue");
            SortNumericRadio.Text = Resources.GetString("ct_cbx_EditorValueIndex");
            SortTextRadio.Text = Resources.GetString("ct_cbx_EditorValueString");
            SortNoneRadio.Text = Resources.GetString("ct_cbx_EditorValueItemData");
            SortSecondGroupBox.Text = Resources.GetString("ct_cbx_GBListAlign");
            SortAscRadio.Text = Resources.GetString("ct_cbx_ListAlignmentRight");
            SortDescRadio.Text = Resources.GetString("ct_cbx_ListAlignmentLeft");
            SortEnabledCheckBox.Text = Resources.GetString("ct_cbx_Editable");
            SortSecondUpDownLabel.Text = Resources.GetString("ct_cbx_MaxDropLabel");
            SortUpDownLabel.Text = Resources.GetString("ct_cbx_MaxLengthLabel");
            SortThirdUpDownLabel.Text = Resources.GetString("ct_cbx_ListWidthLabel");
            SortFourthUpDownLabel.Text = Resources.GetString("ct_cbx_ListOffsetLabel");
            SortGroupBox.Text = Resources.GetString("ct_cbx_ItemsLabel");
            SortTextLabel.Text = Resources.GetString("ct_cbx_ItemStringsLabel");
            // The items and item data text boxes start with localized content. The left and right
            // button alignment radio buttons are assigned left first, then right.
            SortSecondTextBox.Text = Resources.GetString("ct_cbx_Items");
            SortLabel.Text = Resources.GetString("ct_cbx_ItemDataStringsLabel");
            SortTextBox.Text = Resources.GetString("ct_cbx_ItemData");
            SortComboLabel.Text = Resources.GetString("ct_cbx_AutoSearchLabel");
            SortSecondComboLabel.Text = Resources.GetString("ct_cbx_ArrowKeysLabel");
            SortThirdComboLabel.Text = Resources.GetString("ct_txt_CharacterSetLabel");
            SortFourthComboLabel.Text = Resources.GetString("ct_txt_CharacterCaseLabel");
            SortFourthGroupBox.Text = Resources.GetString("ct_cbx_GBButtonAlign");
            SortSecondOrderRadio.Text = Resources.GetString("ct_cbx_ButtonAlign_Left");
            SortFirstOrderRadio.Text = Resources.GetString("ct_cbx_ButtonAlign_Right");
            // The mask tab gets its mask and mask character box contents from resources, with
            // trim, arrow keys, orientation, word wrap and custom mask character labels alongside
            // the shared keys.
            PasswordTabPage.Text = Resources.GetString("ct_TabMask");
            SortDeepSixthGroupBox.Text = Resources.GetString("ct_msk_KeyWordsLabel");
            SortDeepEighthTextBox.Text = Resources.GetString("ct_msk_MaskCharacter");
            SortDeepEighthTextLabel.Text = Resources.GetString("ct_msk_MaskCharacterLabel");
            SortDeepSeventhTextBox.Text = Resources.GetString("ct_msk_Mask");
            SortDeepSeventhTextLabel.Text = Resources.GetString("ct_msk_MaskLabel");
            FilterThirdLabel.Text = Resources.GetString("ct_msk_StringTrimLabel");
            FilterFourthLabel.Text = Resources.GetString("ct_msk_ArrowKeysLabel");
            FilterLabel.Text = Resources.GetString("ct_msk_TextOrientLabel");
            FilterCheckBox.Text = Resources.GetString("ct_msk_WordWrap");
            FilterSecondCheckBox.Text = Resources.GetString("ct_gnl_DropDownButton");
            FilterTitleLabel.Text = Resources.GetString("ct_ButtonAlign_Label");
            FilterThirdCheckBox.Text = Resources.GetString("ct_txt_Static");
            FilterFourthCheckBox.Text = Resources.GetString("ct_txt_ReadOnly");
            FilterRangeInnerSixthLabel.Text = Resources.GetString("ct_msk_CustomMaskCharactersLabel");
            // The general tab's number and date-time format combos and its format string box get
            // localized text. There are six culture buttons, clear, invariant and current for
            // date-time, then the same three for numbers, each with its own key.
            FormatPage.Text = Resources.GetString("ct_TabGeneral");
            ListLastFifthCheckBox.Text = Resources.GetString("ct_gnl_NegativeRed");
            ListLastSixthCombo.Text = Resources.GetString("ct_gnl_NumberFormat");
            ListLastSixthLabel.Text = Resources.GetString("ct_gnl_NumberFormatLabel");
            ListLastFourthCheckBox.Text = Resources.GetString("ct_gnl_IsDateFormat");
            ListLastCombo.Text = Resources.GetString("ct_gnl_DateTimeFormat");
            ListLastLabel.Text = Resources.GetString("ct_gnl_DateTimeFormatLabel");
            ListLastTextBox.Text = Resources.GetString("ct_gnl_FormatString");
            ListLastTextLabel.Text = Resources.GetString("ct_gnl_FormatStringLabel");
            ListLastFourthLabel.Text = Resources.GetString("ct_gnl_StringTrimLabel");
            ListLastFifthLabel.Text = Resources.GetString("ct_gnl_ArrowKeysLabel");
            ListLastSecondLabel.Text = Resources.GetString("ct_gnl_TextOrientLabel");
            ListLastCheckBox.Text = Resources.GetString("ct_gnl_WordWrap");
            ListLastSecondCheckBox.Text = Resources.GetString("ct_gnl_DropDownButton");
            ListLastThirdCheckBox.Text = Resources.GetString("ct_txt_MultiLine");
            ListLastThirdLabel.Text = Resources.GetString("ct_ButtonAlign_Label");
            ListLastFirstButton.Text = Resources.GetString("ct_gnl_DTClearCultureBtn");
            ListLastSecondButton.Text = Resources.GetString("ct_gnl_DTInvCultureBtn");
            ListLastThirdButton.Text = Resources.GetString("ct_gnl_DTCurrCultureBtn");
            ListLastFourthButton.Text = Resources.GetString("ct_gnl_NClearCultureBtn");
            ListLastFifthButton.Text = Resources.GetString("ct_gnl_NInvCultureBtn");
            ListLastSixthButton.Text = Resources.GetString("ct_gnl_NCurrCultureBtn");
            ListLastSixthCheckBox.Text = Resources.GetString("ct_txt_Static");
            ListLastSeventhCheckBox.Text = Resources.GetString("ct_txt_ReadOnly");
            // The slider tab splits picture settings into knob and track sub-tabs. Both picture
            // group boxes use ct_sld_GBPictures. The tab then labels track, knob and tick colors,
            // tick spacing and length, track and knob widths, change-on-focus, minimum and maximum
            // values, and four orientations.
            PicturePage.Text = Resources.GetString("ct_TabSlider");
            FilterFourthUpDownLabel.Text = Resources.GetString("ct_sld_ValueLabel");
            FilterGroupBox.Text = Resources.GetString("ct_sld_GBPictures");
            FilterFirstTabPage.Text = Resources.GetString("ct_TabKnob");
            FilterFifthLabel.Text = Resources.GetString("ct_sld_KnobStyleLabel");
            FilterSixthLabel.Text = Resources.GetString("ct_sld_KnobAlignVertLabel");
            FilterSeventhLabel.Text = Resources.GetString("ct_sld_KnobAlignHorzLabel");
            FilterSecondLabel.Text = Resources.GetString("ct_sld_KnobTransparencyColorLabel");
            FilterUpDownLabel.Text = Resources.GetString("ct_sld_KnobTransparencyToleranceLabel");
            FilterPictureLabel.Text = Resources.GetString("ct_sld_KnobImageLabel");
            FilterSecondGroupBox.Text = Resources.GetString("ct_sld_GBPictures");
            FilterSecondTabPage.Text = Resources.GetString("ct_TabTrack");
            FilterEighthLabel.Text = Resources.GetString("ct_sld_TrackStyleLabel");
            FilterNinthLabel.Text = Resources.GetString("ct_sld_TrackAlignVertLabel");
            FilterTenthLabel.Text = Resources.GetString("ct_sld_TrackAlignHorzLabel");
            FilterFourthButtonLabel.Text = Resources.GetString("ct_sld_TrackTransparencyColorLabel");
            FilterSecondPictureLabel.Text = Resources.GetString("ct_sld_TrackImageLabel");
            FilterEighthButtonLabel.Text = Resources.GetString("ct_sld_TrackColorLabel");
            FilterSixthButtonLabel.Text = Resources.GetString("ct_sld_KnobColorLabel");
            FilterSeventhUpDownLabel.Text = Resources.GetString("ct_sld_TickSpacingLabel");
            FilterEighthUpDownLabel.Text = Resources.GetString("ct_sld_TickLengthLabel");
            DeepRangeEleventhButtonLabel.Text = Resources.GetString("ct_sld_TickColorLabel");
            FilterThirdUpDownLabel.Text = Resources.GetString("ct_sld_TrackWidthLabel");
            FilterSecondUpDownLabel.Text = Resources.GetString("ct_sld_KnobWidthLabel");
            FilterFifthCheckBox.Text = Resources.GetString("ct_sld_ChangeOnFocus");
            FilterThirdGroupBox.Text = Resources.GetString("ct_sld_GBOrientation");
            FilterFirstRadio.Text = Resources.GetString("ct_sld_OrientationHorizontal");
            FilterSecondRadio.Text = Resources.GetString("ct_sld_OrientationVertical");
            FilterThirdRadio.Text = Resources.GetString("ct_sld_OrientationHorizontalRightToLeft");
            FilterFourthRadio.Text = Resources.GetString("ct_sld_OrientationVerticalBottomToTop");
            FilterFifthUpDownLabel.Text = Resources.GetString("ct_sld_MinimumValueLabel");
            FilterSixthUpDownLabel.Text = Resources.GetString("ct_sld_MaximumValueLabel");
            // The rich text tab uses ct_richtxt_ keys for static, read-only, scroll bars,
            // multi-line, maximum length and word wrap.
            ImageOptionsTabPage.Text = Resources.GetString("ct_TabRichText");
            OptionsVisibleCheckBox.Text = Resources.GetString("ct_richtxt_Static");
            OptionsLockedCheckBox.Text = Resources.GetString("ct_richtxt_ReadOnly");
            OptionsTitleLabel.Text = Resources.GetString("ct_richtxt_ScrollBarsLabel");
            OptionsAutoSizeCheckBox.Text = Resources.GetString("ct_richtxt_MultiLine");
            OptionsHintLabel.Text = Resources.GetString("ct_richtxt_MaxLengthLabel");
            OptionsWrapCheckBox.Text = Resources.GetString("ct_richtxt_WordWrap");
            // The regular expression tab's expression box starts with localized content from
            // ct_regex_RegularExpression, followed by trim, arrow key, orientation and word wrap
            // captions and the shared keys.
            ListPage.Text = Resources.GetString("ct_TabRegEx");
            ExtraTextBox.Text = Resources.GetString("ct_regex_RegularExpression");
            ExtraTextLabel.Text = Resources.GetString("ct_regex_RegularExpressionLabel");
            ExtraFirstLabel.Text = Resources.GetString("ct_regex_StringTrimLabel");
            ExtraSecondLabel.Text = Resources.GetString("ct_regex_AcceptsArrowKeysLabel");
            ExtraThirdLabel.Text = Resources.GetString("ct_regex_TextOrientationLabel");
            ExtraFirstCheckBox.Text = Resources.GetString("ct_regex_WordWrap");
            ExtraSecondCheckBox.Text = Resources.GetString("ct_gnl_DropDownButton");
            ExtraFourthLabel.Text = Resources.GetString("ct_ButtonAlign_Label");
            ExtraThirdCheckBox.Text = Resources.GetString("ct_txt_Static");
            ExtraFourthCheckBox.Text = Resources.GetString("ct_txt_ReadOnly");
            // The sub-tab captions reuse a small set of keys: ct_SubTab_General, Colors, Pictures,
            // Items, List, Format, Spin, Symbols, Calendar, DateTime, Number, Mask, CustomMask and
            // Appearance. Changing a single key renames every sub-tab that uses it. The progress
            // fill options page is the one here that uses a key outside the ct_SubTab_ group.
            NestedFirstTabPage.Text = Resources.GetString("ct_SubTab_General");
            NestedSecondTabPage.Text = Resources.GetString("ct_SubTab_Colors");
            NestedThirdTabPage.Text = Resources.GetString("ct_SubTab_Pictures");
            CheckBoxTab.Text = Resources.GetString("ct_SubTab_General");
            SortDeepSecondTabPage.Text = Resources.GetString("ct_SubTab_Pictures");
            SortThirdTabPage.Text = Resources.GetString("ct_SubTab_General");
            SortFirstTabPage.Text = Resources.GetString("ct_SubTab_Items");
            SortSecondTabPage.Text = Resources.GetString("ct_SubTab_List");
            ListInnerFirstTabPage.Text = Resources.GetString("ct_SubTab_General");
            CurrencyTab.Text = Resources.GetString("ct_SubTab_Format");
            ListInnerThirdTabPage.Text = Resources.GetString("ct_SubTab_Spin");
            ListInnerFourthTabPage.Text = Resources.GetString("ct_SubTab_Symbols");
            ButtonTab.Text = Resources.GetString("ct_SubTab_General");
            FilterRangeSixthTabPage.Text = Resources.GetString("ct_SubTab_Symbols");
            DateTimeTab.Text = Resources.GetString("ct_SubTab_Format");
            FilterRangeInnerNinthTabPage.Text = Resources.GetString("ct_SubTab_Calendar");
            GeneralTab.Text = Resources.GetString("ct_SubTab_General");
            ListLastSecondTabPage.Text = Resources.GetString("ct_SubTab_DateTime");
            ListLastThirdTabPage.Text = Resources.GetString("ct_SubTab_Number");
            FilterRangeEighthTabPage.Text = Resources.GetString("ct_SubTab_General");
            FilterRangeNinthTabPage.Text = Resources.GetString("ct_SubTab_Items");
            MaskTab.Text = Resources.GetString("ct_SubTab_General");
            SortDeepSeventhTabPage.Text = Resources.GetString("ct_SubTab_Mask");
            FilterRangeInnerSixthTabPage.Text = Resources.GetString("ct_SubTab_CustomMask");
            FilterRangeInnerThirdTabPage.Text = Resources.GetString("ct_SubTab_General");
            FilterRangeInnerFirstTabPage.Text = Resources.GetString("ct_SubTab_Items");
            FilterRangeInnerSecondTabPage.Text = Resources.GetString("ct_SubTab_List");
            SortDeepThirdTabPage.Text = Resources.GetString("ct_SubTab_General");
            SortDeepFourthTabPage.Text = Resources.GetString("ct_SubTab_Items");
            SortDeepFifthTabPage.Text = Resources.GetString("ct_SubTab_Pictures");
            ListFirstTabPage.Text = Resources.GetString("ct_SubTab_General");
            ListSecondTabPage.Text = Resources.GetString("ct_SubTab_Format");
            ListThirdTabPage.Text = Resources.GetString("ct_SubTab_Spin");
            ListFourthTabPage.Text = Resources.GetString("ct_SubTab_Symbols");
            DeepFirstTabPage.Text = Resources.GetString("ct_SubTab_General");
            DeepSecondTabPage.Text = Resources.GetString("ct_SubTab_Format");
            DeepThirdTabPage.Text = Resources.GetString("ct_SubTab_Spin");
            DeepFourthTabPage.Text = Resources.GetString("ct_SubTab_Symbols");
            LowerFirstTabPage.Text = Resources.GetString("ct_SubTab_General");
            LowerSecondTabPage.Text = Resources.GetString("ct_SubTab_Appearance");
            FilterRangeInnerSeventhTabPage.Text = Resources.GetString("ct_prg_TabFillOptions");
            FilterThirdTabPage.Text = Resources.GetString("ct_SubTab_General");
            SortInnerFirstTabPage.Text = Resources.GetString("ct_SubTab_General");
            SortInnerSecondTabPage.Text = Resources.GetString("ct_SubTab_Format");

            // Eight objects, from bodyStyle through activeStyle, each receive the same three text
            // rotation strings for Title, PromptText and DegreeText. Adding another such object
            // means repeating all three assignments for it.
            bodyStyle.Title = Resources.GetString("ct_TextRotation_Title");
            bodyStyle.PromptText = Resources.GetString("ct_TextRotation_Text");
            bodyStyle.DegreeText = Resources.GetString("ct_TextRotation_DegreeText");
            headerStyle.Title = Resources.GetString("ct_TextRotation_Title");
            headerStyle.PromptText = Resources.GetString("ct_TextRotation_Text");
            headerStyle.DegreeText = Resources.GetString("ct_TextRotation_DegreeText");
            footerStyle.Title = Resources.GetString("ct_TextRotation_Title");
            footerStyle.PromptText = Resources.GetString("ct_TextRotation_Text");
            footerStyle.DegreeText = Resources.GetString("ct_TextRotation_DegreeText");
            borderStyle.Title = Resources.GetString("ct_TextRotation_Title");
            borderStyle.PromptText = Resources.GetString("ct_TextRotation_Text");
            borderStyle.DegreeText = Resources.GetString("ct_TextRotation_DegreeText");
            fifthDependentPanel.Title = Resources.GetString("ct_TextRotation_Title");
            fifthDependentPanel.PromptText = Resources.GetString("ct_TextRotation_Text");
            fifthDependentPanel.DegreeText = Resources.GetString("ct_TextRotation_DegreeText");
            selectedStyle.Title = Resources.GetString("ct_TextRotation_Title");
            selectedStyle.PromptText = Resources.GetString("ct_TextRotation_Text");
            selectedStyle.DegreeText = Resources.GetString("ct_TextRotation_DegreeText");
            disabledStyle.Title = Resources.GetString("ct_TextRotation_Title");
            disabledStyle.PromptText = Resources.GetString("ct_TextRotation_Text");
            disabledStyle.DegreeText = Resources.GetString("ct_TextRotation_DegreeText");
            activeStyle.Title = Resources.GetString("ct_TextRotation_Title");
            activeStyle.PromptText = Resources.GetString("ct_TextRotation_Text");
            activeStyle.DegreeText = Resources.GetString("ct_TextRotation_DegreeText");
            // Barcode
            AppearanceTabPage.Text = Resources.GetString("ct_TabBarcode");
            BehaviorTabPage.Text = Resources.GetString("ct_barcode_TabGeneral");
            ButtonGroupBox.Text = Resources.GetString("ct_barcode_TypeGroupBox");
            ResetButton.Text = Resources.GetString("ct_barcode_DetailsButton");
            ButtonAlignTopRadio.Text = Resources.GetString("ct_barcode_Code49RadioButton");
            ButtonAlignMiddleRadio.Text = Resources.GetString("ct_barcode_PostNetRadioButton");
            ButtonAlignBottomRadio.Text = Resources.GetString("ct_barcode_Code39RadioButton");
            ButtonAlignLeftRadio.Text = Resources.GetString("ct_barcode_JapanesePostalRadioButton");
            ButtonAlignCenterRadio.Text = Resources.GetString("ct_barcode_ITFRadioButton");
            ButtonAlignRightRadio.Text = Resources.GetString("ct_barcode_EAN128RadioButton");
            ButtonStyleFlatRadio.Text = Resources.GetString("ct_barcode_QRCodeRadioButton");
            ButtonStyleRaisedRadio.Text = Resources.GetString("ct_barcode_NW7RadioButton");
            ButtonStyleSunkenRadio.Text = Resources.GetString("ct_barcode_Code128RadioButton");
            ButtonPositionFrontRadio.Text = Resources.GetString("ct_barcode_JAN13RadioButton");
            ButtonPositionBackRadio.Text = Resources.GetString("ct_barcode_PDF417RadioButton");
            ButtonPositionTopRadio.Text = Resources.GetString("ct_barcode_UPCRadioButton");
            ButtonPositionBottomRadio.Text = Resources.GetString("ct_barcode_Code93RadioButton");
            ButtonSizeLargeRadio.Text = Resources.GetString("ct_barcode_JAN8RadioButton");
            // The value group labels the check digit check box, the fixed length, value and
            // preview labels.
            PreviewGroupBox.Text = Resources.GetString("ct_barcode_ValueGroupBox");
            PreviewEnabledCheckBox.Text = Resources.GetString("ct_barcode_CheckDigitCheckBox");
            PreviewTitleLabel.Text = Resources.GetString("ct_barcode_FixLengthLabel");
            PreviewHintLabel.Text = Resources.GetString("ct_barcode_ValueLabel");
            PreviewNoteLabel.Text = Resources.GetString("ct_barcode_PreviewLabel");

            // The barcode appearance tab groups five message position radio buttons (even, right,
            // center, left, default) under the Font-named controls. It also has the message text
            // and show captions, bar width and height with left and right quiet zones, the unit
            // label and adjust-size check box, and four rotation choices of 0, 90, 180 and 270.
            FontTabPage.Text = Resources.GetString("ct_barcode_TabAppearance");
            FontGroupBox.Text = Resources.GetString("ct_barcode_MessageGroupBox");
            FontRegularRadio.Text = Resources.GetString("ct_barcode_PositionEvenRadioButton");
            FontBoldRadio.Text = Resources.GetString("ct_barcode_PositionRightRadioButton");
            FontItalicRadio.Text = Resources.GetString("ct_barcode_PositionCenterRadioButton");
            FontUnderlineRadio.Text = Resources.GetString("ct_barcode_PositionLeftRadioButton");
            FontSizeLabel.Text = Resources.GetString("ct_barcode_PositionLabel");
            FontNameLabel.Text = Resources.GetString("ct_barcode_MessageTextLabel");
            FontWordWrapCheckBox.Text = Resources.GetString("ct_barcode_ShowCheckBox");
            FontStrikeRadio.Text = Resources.GetString("ct_barcode_PositionDefaultRadioButton");
            MarginGroupBox.Text = Resources.GetString("ct_barcode_BarSizeGroupBox");
            MarginTopLabel.Text = Resources.GetString("ct_barcode_QuietRightLabel");
            MarginBottomLabel.Text = Resources.GetString("ct_barcode_BarHeightLabel");
            MarginLeftLabel.Text = Resources.GetString("ct_barcode_QuietLeftLabel");
            MarginRightLabel.Text = Resources.GetString("ct_barcode_BarWidthLabel");
            ColorLabel.Text = Resources.GetString("ct_barcode_UnitLabel");
            ColorEnabledCheckBox.Text = Resources.GetString("ct_barcode_AdjustSizeCheckBox");
            DecimalGroupBox.Text = Resources.GetString("ct_barcode_RotateGroupBox");
            DecimalNoneRadio.Text = Resources.GetString("ct_barcode_Rotate270RadioButton");
            DecimalFixedRadio.Text = Resources.GetString("ct_barcode_Rotate180RadioButton");
            DecimalFloatingRadio.Text = Resources.GetString("ct_barcode_Rotate0RadioButton");
            DecimalScientificRadio.Text = Resources.GetString("ct_barcode_Rotate90RadioButton");

            // The null display captions are set last. The date-time, currency, number and percent
            // tabs get a group box and label each. The general, text, regular expression, label
            // and mask tabs get a label only. The final three assignments label list box selection
            // mode, check box focus rectangle and hyperlink string trimming.
            DateTimeNullGroup.Text = Resources.GetString("ct_dtm_GBNullDisplay");
            DateTimeNullLabel.Text = Resources.GetString("ct_dtm_NullDisplayLabel");
            DeepRangeFirstTextLabel.Text = Resources.GetString("ct_gnl_NullDisplayLabel");
            DeepRangeSecondTextLabel.Text = Resources.GetString("ct_txt_NullDisplayLabel");
            CurrencyNullGroup.Text = Resources.GetString("ct_cny_GBNullDisplay");
            CurrencyNullLabel.Text = Resources.GetString("ct_cny_NullDisplayLabel");
            DeepRangeThirdGroupBox.Text = Resources.GetString("ct_num_GBNullDisplay");
            DeepRangeFifthTextLabel.Text = Resources.GetString("ct_num_NullDisplayLabel");
            DeepRangeSixthTextLabel.Text = Resources.GetString("ct_regex_NullDisplayLabel");
            DeepRangeSeventhTextLabel.Text = Resources.GetString("ct_lbl_NullDisplayLabel");
            DeepRangeEighthTextLabel.Text = Resources.GetString("ct_msk_NullDisplayLabel");
            DeepRangeFourthGroupBox.Text = Resources.GetString("ct_pct_GBNullDisplay");
            DeepRangeNinthTextLabel.Text = Resources.GetString("ct_pct_NullDisplayLabel");
            DeepRangeTenthComboLabel.Text = Resources.GetString("ct_lbx_SelectionModeLabel");
            DeepRangeTwelfthComboLabel.Text = Resources.GetString("ct_chk_FocusRectangleLabel");
            DeepRangeEleventhComboLabel.Text = Resources.GetString("ct_hlk_StringTrimLabel");
        }
                
        // Runs whether or not Resources was available, after every caption above is in place.
        PopulateOptionLists();

        // The incoming cell type is loaded last, once the controls, scaling, captions and option
        // lists all exist.
        LoadCellType(celltype);
    }
    #endregion

}
