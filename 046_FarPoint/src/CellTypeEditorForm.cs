/*
 * Holds the state of a Windows Forms dialog that derives from Form. It declares private editing
 * state: a selected index, flags, the current ICellType, edited values, and autocomplete, mask,
 * password, length and item settings. It also declares a static ResourceManager shared by every
 * instance, a few layout and sample constants, and a long run of control references for tab pages,
 * group boxes, labels, combo boxes, check boxes, radio buttons, up-down boxes, pictures, date
 * pickers and property grids. Nothing here runs any logic, so each field starts at its language
 * default unless it has an initializer.
 */
using System.Collections;
using System.Resources;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.DrawingSpace;

internal partial class CellTypeEditorForm : Form
{
    #region General.

    /// <summary>
    /// The explicit initializer gives the same 0 an int field gets by default. Nothing in the
    /// declaration bounds the value, so a negative index or one past the end of a list is not
    /// rejected here.
    /// </summary>
    private int selectedTypeIndex = 0;

    /// <summary>
    /// Being public and static, one reference is shared by every instance of the form and by any
    /// code that can reach the type, and assigning it replaces it for all of them at once. It is
    /// null until assigned, so calling a method such as GetString through it before then throws
    /// NullReferenceException. Once assigned, ResourceManager.GetString returns null for a name it
    /// cannot find.
    /// </summary>
    public static ResourceManager Resources;

    /// <summary>
    /// A private RalraNo reference that starts null; the declaration attaches no instance.
    /// </summary>
    private RalraNo spread;
    /// <summary>
    /// Like isModified, isApplying and detailsApplied further down, this flag starts false by
    /// default. None of them is readonly, so any member of the class can set or clear them. They
    /// are plain fields with no locking, which suits a form whose controls are touched only from
    /// the thread that created it.
    /// </summary>
    private bool isLoading;
    /// <summary>
    /// Typed as the ICellType interface, so it can hold any implementation. It starts null, and
    /// code reading members through it must expect that.
    /// </summary>
    private ICellType cellType;
    /// <summary>
    /// An object field holds any value; value types such as int or DateTime are boxed when stored
    /// and must be cast back when read. Null here can mean either never set or deliberately set to
    /// null, and the field alone cannot tell the two apart.
    /// </summary>
    private object editValue;
    /// <summary>
    /// Null until an array is assigned; once created, an array's length is fixed, and its string
    /// elements may still be null individually.
    /// </summary>
    private string[] typeNames;

    private bool isModified;
    private bool isApplying;
    /// <summary>
    /// Both are private int constants, so the compiler writes 7 and 20 directly into each use
    /// inside this class. Changing one value here changes every place that uses it. The code
    /// attaches no unit to either number.
    /// </summary>
    private const int DefaultSpacing = 7;
    private const int ComboHeight = 20;

    private SlotIndex slotIndex;

    /// <summary>
    /// One declaration creates four separate FontPickerWide fields, each starting null on its own;
    /// assigning one leaves the other three untouched.
    /// </summary>
    private FontPickerWide fontPicker,
        secondFontPicker, thirdFontPicker, fourthFontPicker;

    /// <summary>
    /// AutoCompleteMode is a Windows Forms enum whose zero member is None. This field therefore
    /// starts as None until assigned.
    /// </summary>
    private AutoCompleteMode autoCompleteMode;
    /// <summary>
    /// Null until a collection is created. An AutoCompleteStringCollection is a list of strings
    /// that can be filled with Add or AddRange.
    /// </summary>
    private AutoCompleteStringCollection autoCompleteCustomSource;
    /// <summary>
    /// This pair has the same types as the two fields above but separate storage, so changing one
    /// pair never alters the other.
    /// </summary>
    private AutoCompleteMode secondAutoCompleteMode;
    private AutoCompleteStringCollection secondAutoCompleteCustomSource;
    /// <summary>
    /// A char field starts at '\0'. That is the value TextBox.PasswordChar treats as no masking, so
    /// copying the default into a text box leaves typed characters visible.
    /// </summary>
    private char passwordChar;
    /// <summary>
    /// Starts null, not an empty string, so string members called through it throw until a value is
    /// assigned.
    /// </summary>
    private string mask;
    private EditorFocusCursorPosition focusPosition;
    /// <summary>
    /// A separate object field from editValue; the two never share storage, and boxing applies here
    /// as well.
    /// </summary>
    private object editorValue;
    /// <summary>
    /// Starts at 0. No range is enforced by the declaration, so negative values are not rejected
    /// here.
    /// </summary>
    private int maxLength;
    /// <summary>
    /// ArrayList is non-generic: it stores object, boxes value types, and permits nulls and
    /// duplicate entries. A cast on read that names the wrong type fails at run time with
    /// InvalidCastException, not at compile time. The field itself starts null.
    /// </summary>
    private ArrayList items;
    /// <summary>
    /// Typed as an interface, so any implementation fits; it starts null.
    /// </summary>
    private IPluginCellTypeSetting pluginSetting;

    /// <summary>
    /// From here most controls are internal. Since the class is also internal, they are reachable
    /// from any code in the same assembly, not only from this form. None is readonly, so a
    /// reference can be replaced after construction.
    /// </summary>
    internal Label TitleLabel;
    internal TextBox TitleTextBox;
    /// <summary>
    /// A CheckBox exposes Checked as a bool. Its CheckState can also be Indeterminate only when
    /// ThreeState is true, which is false by default.
    /// </summary>
    internal CheckBox ShowGridLinesCheckBox;
    internal CheckBox AllowSortCheckBox;
    internal CheckBox AllowDragCheckBox;
    internal CheckBox AllowResizeCheckBox;
    internal CheckBox ShowHeadersCheckBox;
    internal CheckBox ReadOnlyCheckBox;
    internal GroupBox AlignmentGroupBox;
    /// <summary>
    /// Radio buttons with AutoCheck on, the default, clear one another only when they share the
    /// same parent container. Grouping them under one GroupBox keeps exactly one checked after a
    /// click.
    /// </summary>
    internal RadioButton AlignLeftRadio;
    internal RadioButton AlignCenterRadio;
    internal RadioButton AlignRightRadio;
    internal RadioButton AlignJustifyRadio;
    internal TextBox CaptionTextBox;
    internal Label CaptionLabel;
    internal TableLayoutPanel ButtonLayoutPanel;
    internal GroupBox BorderGroupBox;
    internal RadioButton BorderNoneRadio;
    internal RadioButton BorderSolidRadio;
    internal RadioButton BorderDashedRadio;
    internal Label BorderWidthLabel;
    /// <summary>
    /// NumericUpDown keeps Value as a decimal between Minimum and Maximum, which default to 0 and
    /// 100. Assigning Value outside that range throws ArgumentOutOfRangeException rather than
    /// clamping.
    /// </summary>
    internal NumericUpDown BorderWidthUpDown;
    /// <summary>
    /// TabControl.SelectedIndex is zero-based and reads -1 when no tab is selected, so code
    /// indexing TabPages with it must handle that case.
    /// </summary>
    internal TabControl MainTabControl;
    internal TabPage FormatTabPage;

    /// <summary>
    /// A five-character constant string; being const, it is fixed at compile time and cannot be
    /// changed at run time.
    /// </summary>
    private const string SampleText = "12345";
    /// <summary>
    /// The casts turn double literals into float. Both 42.75 and 26.5 have exact binary forms
    /// (42.75 is 101010.11 and 26.5 is 11010.1), so no precision is lost and the values equal
    /// 42.75f and 26.5f.
    /// </summary>
    private const float SampleWidth = (float)(42.75);
    private const float SampleHeight = (float)(26.5);
    /// <summary>
    /// Both offsets are zero, so adding either leaves a coordinate unchanged; for example, x = 10
    /// plus DefaultOffsetX stays 10.
    /// </summary>
    private const int DefaultOffsetX = 0;
    private const int DefaultOffsetY = 0;
    /// <summary>
    /// A private int constant, inlined like the spacing and height constants above; it is
    /// independent of DefaultSpacing, so changing one leaves the other as it is.
    /// </summary>
    private const int DefaultPadding = 5;

    /// <summary>
    /// Eight distinct TextRotationControl fields, first through eighth, each starting null and each
    /// assigned separately.
    /// </summary>
    private TextRotationControl firstRotationControl;
    private TextRotationControl secondRotationControl;
    private TextRotationControl thirdRotationControl;
    private TextRotationControl fourthRotationControl;
    private TextRotationControl fifthRotationControl;
    private TextRotationControl sixthRotationControl;
    private TextRotationControl seventhRotationControl;
    private TextRotationControl eighthRotationControl;
    /// <summary>
    /// The barcode-related fields here are private, unlike the internal controls around them, so
    /// only members of this class can reach them.
    /// </summary>
    private TabPage barcodeTabPage;
    private TabControl barcodeTabControl;
    private TabPage barcodeTypeTabPage;
    private GroupBox barcodeTypeGroupBox;
    private Button barcodeDetailsButton;
    /// <summary>
    /// Fourteen separate radio button fields, first through fourteenth. If they share one parent
    /// container, checking any one clears the rest.
    /// </summary>
    private RadioButton firstTypeRadioButton;
    private RadioButton secondTypeRadioButton;
    private RadioButton thirdTypeRadioButton;
    private RadioButton fourthTypeRadioButton;
    private RadioButton fifthTypeRadioButton;
    private RadioButton sixthTypeRadioButton;
    private RadioButton seventhTypeRadioButton;
    private RadioButton eighthTypeRadioButton;
    private RadioButton ninthTypeRadioButton;
    private RadioButton tenthTypeRadioButton;
    private RadioButton eleventhTypeRadioButton;
    private RadioButton twelfthTypeRadioButton;
    private RadioButton thirteenthTypeRadioButton;
    private RadioButton fourteenthTypeRadioButton;
    private GroupBox optionsGroupBox;
    private Panel previewPanel;
    private CheckBox showTextCheckBox;
    /// <summary>
    /// Same NumericUpDown rules as above: a decimal Value limited to 0 through 100 unless Minimum
    /// or Maximum is changed.
    /// </summary>
    private NumericUpDown barSizeUpDown;
    /// <summary>
    /// A PictureBox shows nothing while its Image is null. Replacing Image does not dispose the
    /// previous image.
    /// </summary>
    private PictureBox barcodePreview;
    private Label barSizeLabel;
    private TextBox barcodeValueTextBox;
    private Label barcodeValueLabel;
    /// <summary>
    /// The fully qualified name refers to the same Label type as the short name used elsewhere. The
    /// two spellings make no difference to the compiled field.
    /// </summary>
    private System.Windows.Forms.Label barcodeNoteLabel;
    private TabPage textTabPage;
    private GroupBox textPositionGroupBox;
    /// <summary>
    /// With the other position buttons below, these are five radio buttons; they act as one
    /// exclusive choice only when placed in the same container.
    /// </summary>
    private RadioButton positionTopRadioButton;
    private TextBox barcodeCaptionTextBox;
    private RadioButton positionRightRadioButton;
    private RadioButton positionBottomRadioButton;
    private RadioButton positionLeftRadioButton;
    private Label barcodeCaptionLabel;
    private Label textFontLabel;
    private CheckBox showCaptionCheckBox;
    private RadioButton positionDefaultRadioButton;
    private GroupBox quietZoneGroupBox;
    /// <summary>
    /// Four separate up-down boxes, each with its own Minimum, Maximum and decimal Value, so a
    /// range set on one does not apply to the others.
    /// </summary>
    private NumericUpDown quietRightUpDown;
    private Label quietRightLabel;
    private NumericUpDown quietLeftUpDown;
    private Label quietLeftLabel;
    private NumericUpDown quietTopUpDown;
    private Label quietTopLabel;
    private NumericUpDown quietBottomUpDown;
    private Label quietBottomLabel;
    private Label alignmentLabel;
    /// <summary>
    /// ComboBox.SelectedIndex reads -1 when no item is selected. SelectedItem is then null, so
    /// casting it to a value type throws.
    /// </summary>
    private ComboBox barcodeAlignmentCombo;
    private CheckBox autoSizeCheckBox;
    private GroupBox rotationGroupBox;
    /// <summary>
    /// Four radio buttons; as with the other groups, only those sharing a parent container exclude
    /// one another.
    /// </summary>
    private RadioButton rotate0Radio;
    private RadioButton rotate90Radio;
    private RadioButton rotate180Radio;
    private RadioButton rotate270Radio;
    /// <summary>
    /// Two independent BarcodeDetailsDialog references that both start null; holding one does not
    /// imply the other is set.
    /// </summary>
    private BarcodeDetailsDialog detailsDialog;
    private BarcodeDetailsDialog secondDetailsDialog;
    private bool detailsApplied;

    /// <summary>
    /// The explicit null matches the default. A System.ComponentModel.Container disposes every
    /// component added to it when it is itself disposed, so anything placed in it is released with
    /// it, but only after a null check, because the field can stay null.
    /// </summary>
    private System.ComponentModel.Container components = null;

    /// <summary>
    /// OpenFileDialog.ShowDialog returns a DialogResult. Reading FileName is meaningful only after
    /// a result of OK, because Cancel leaves no new file selected.
    /// </summary>
    internal System.Windows.Forms.OpenFileDialog ImageOpenDialog;
    internal System.Windows.Forms.TabControl SettingsTabControl;
    internal System.Windows.Forms.TabPage GeneralTabPage;
    internal System.Windows.Forms.TabPage FormatPage;
    internal System.Windows.Forms.TabPage ComboPage;
    internal System.Windows.Forms.TabPage HeaderPage;
    internal System.Windows.Forms.Label GeneralTitleLabel;
    internal System.Windows.Forms.Label GeneralCaptionLabel;
    internal System.Windows.Forms.Label GeneralHintLabel;
    internal System.Windows.Forms.Label GeneralNoteLabel;
    internal System.Windows.Forms.Label GeneralDescriptionLabel;
    internal System.Windows.Forms.TabPage HyperLinkTab;
    internal System.Windows.Forms.Label TimeFormatLabel;
    internal System.Windows.Forms.Label TimeSeparatorLabel;
    internal System.Windows.Forms.GroupBox TimeRangeGroupBox;
    internal System.Windows.Forms.Label TimeMinLabel;
    internal System.Windows.Forms.Label TimeMaxLabel;
    internal System.Windows.Forms.Label TimeStepLabel;
    internal System.Windows.Forms.Label TimeDefaultLabel;
    internal System.Windows.Forms.TabPage ComboTabPage;
    internal System.Windows.Forms.TabPage DatePage;
    internal System.Windows.Forms.TabPage CheckTabPage;
    internal System.Windows.Forms.TabPage ButtonTabPage;
    internal System.Windows.Forms.TabPage CheckPage;
    internal System.Windows.Forms.TabPage ButtonPage;
    internal System.Windows.Forms.TabPage ExtraPage;
    internal System.Windows.Forms.Label ImageSizeLabel;
    internal System.Windows.Forms.Label ImageScaleLabel;
    internal System.Windows.Forms.Label ImageAlignLabel;
    internal System.Windows.Forms.Label ImageSourceLabel;
    internal System.Windows.Forms.Label ImagePathLabel;
    internal System.Windows.Forms.TabPage ImagePage;
    internal System.Windows.Forms.Label NumberMinLabel;
    internal System.Windows.Forms.Label ComboLabel;
    internal System.Windows.Forms.Label NumberStepLabel;
    internal System.Windows.Forms.TabPage PasswordTabPage;
    internal System.Windows.Forms.TabPage MaskTabPage;
    internal System.Windows.Forms.TabPage HotkeyTabPage;
    internal System.Windows.Forms.TabPage PicturePage;
    internal System.Windows.Forms.Label TextHintLabel;
    /// <summary>
    /// ColorDialog.ShowDialog returns OK or Cancel, and its Color property holds the chosen color
    /// after OK.
    /// </summary>
    internal System.Windows.Forms.ColorDialog ColorPickDialog;
    internal System.Windows.Forms.ComboBox ItemAlignCombo;
    internal System.Windows.Forms.Button BrowseColorButton;
    internal System.Windows.Forms.Button ClearColorButton;
    internal System.Windows.Forms.Button ApplyColorButton;
    internal System.Windows.Forms.ComboBox ButtonAlignCombo;
    internal System.Windows.Forms.ComboBox ButtonStyleCombo;
    internal System.Windows.Forms.ComboBox ButtonPositionCombo;
    internal System.Windows.Forms.Button ButtonBrowseButton;
    internal System.Windows.Forms.Label BgTransparencyColorSwatch;
    internal System.Windows.Forms.Button ButtonClearButton;
    internal System.Windows.Forms.PictureBox BgImagePicture;
    internal System.Windows.Forms.PictureBox ButtonIconBox;
    internal System.Windows.Forms.ComboBox ImageSizeCombo;
    internal System.Windows.Forms.ComboBox ImageScaleCombo;
    internal System.Windows.Forms.ComboBox FormatComboBox;
    internal System.Windows.Forms.Button ImageBrowseButton;
    internal System.Windows.Forms.Label ImageFileLabel;
    internal System.Windows.Forms.Button ImageClearButton;
    internal System.Windows.Forms.Button ImageResetButton;
    internal System.Windows.Forms.Label ImageInfoLabel;
    internal System.Windows.Forms.Button ImageLoadButton;
    internal System.Windows.Forms.Label ImageNoteLabel;
    internal System.Windows.Forms.NumericUpDown ImageWidthUpDown;
    internal System.Windows.Forms.NumericUpDown ImageHeightUpDown;
    internal System.Windows.Forms.TextBox ImageAltTextBox;
    internal System.Windows.Forms.TextBox ImageUrlTextBox;
    internal System.Windows.Forms.TextBox ImageTooltipTextBox;
    internal System.Windows.Forms.CheckBox ImageStretchCheckBox;
    internal System.Windows.Forms.ComboBox FirstComboBox;
    internal System.Windows.Forms.CheckBox ImageTileCheckBox;
    internal System.Windows.Forms.ComboBox ImageLayerCombo;
    internal System.Windows.Forms.NumericUpDown ImageOpacityUpDown;
    internal System.Windows.Forms.Label ImageOpacityLabel;
    internal System.Windows.Forms.TabPage ImageOptionsTabPage;
    internal System.Windows.Forms.Label OptionsTitleLabel;
    internal System.Windows.Forms.Label OptionsHintLabel;
    internal System.Windows.Forms.CheckBox OptionsVisibleCheckBox;
    internal System.Windows.Forms.CheckBox OptionsLockedCheckBox;
    internal System.Windows.Forms.ComboBox OptionsModeCombo;
    internal System.Windows.Forms.CheckBox OptionsAutoSizeCheckBox;
    internal System.Windows.Forms.NumericUpDown OptionsIndentUpDown;
    internal System.Windows.Forms.CheckBox OptionsWrapCheckBox;
    /// <summary>
    /// A ContextMenuStrip holds ToolStripMenuItem entries and appears only when shown or when
    /// assigned to a control's ContextMenuStrip property.
    /// </summary>
    internal System.Windows.Forms.ContextMenuStrip CellContextMenu;
    internal System.Windows.Forms.ToolStripMenuItem ResetMenuItem;
    internal System.Windows.Forms.Button OptionsResetButton;
    internal System.Windows.Forms.TextBox OptionsNameTextBox;
    internal System.Windows.Forms.Label OptionsNameLabel;
    internal System.Windows.Forms.TextBox OptionsValueTextBox;
    internal System.Windows.Forms.Label OptionsValueLabel;
    internal System.Windows.Forms.TabPage ListPage;
    internal System.Windows.Forms.TextBox ExtraTextBox;
    internal System.Windows.Forms.Label ExtraTextLabel;
    internal System.Windows.Forms.ComboBox ExtraFirstCombo;
    internal System.Windows.Forms.Label ExtraFirstLabel;
    internal System.Windows.Forms.ComboBox ExtraSecondCombo;
    internal System.Windows.Forms.Label ExtraSecondLabel;
    internal System.Windows.Forms.ComboBox ExtraThirdCombo;
    internal System.Windows.Forms.Label ExtraThirdLabel;
    internal System.Windows.Forms.CheckBox ExtraFirstCheckBox;
    internal System.Windows.Forms.CheckBox ExtraSecondCheckBox;
    internal System.Windows.Forms.ComboBox ExtraFourthCombo;
    internal System.Windows.Forms.Label ExtraFourthLabel;
    internal System.Windows.Forms.CheckBox ExtraThirdCheckBox;
    internal System.Windows.Forms.CheckBox ExtraFourthCheckBox;
    internal System.Windows.Forms.TabControl NestedTabControl;
    internal System.Windows.Forms.TabPage NestedFirstTabPage;
    internal System.Windows.Forms.TabPage NestedSecondTabPage;
    internal System.Windows.Forms.TabPage NestedThirdTabPage;
    internal System.Windows.Forms.ComboBox NestedFirstCombo;
    internal System.Windows.Forms.Label NestedFirstLabel;
    internal System.Windows.Forms.NumericUpDown NestedCountUpDown;
    internal System.Windows.Forms.Label NestedCountLabel;
    internal System.Windows.Forms.CheckBox NestedFirstCheckBox;
    internal System.Windows.Forms.CheckBox NestedSecondCheckBox;
    internal System.Windows.Forms.CheckBox NestedThirdCheckBox;
    internal System.Windows.Forms.Label NestedSecondLabel;
    internal System.Windows.Forms.ComboBox NestedSecondCombo;
    internal System.Windows.Forms.Label NestedThirdLabel;
    internal System.Windows.Forms.ComboBox NestedThirdCombo;
    internal System.Windows.Forms.TextBox NestedTextBox;
    internal System.Windows.Forms.Label NestedTextLabel;
    internal System.Windows.Forms.ComboBox NestedFourthCombo;
    internal System.Windows.Forms.Label NestedFourthLabel;
    internal System.Windows.Forms.TextBox NestedSecondTextBox;
    internal System.Windows.Forms.Label NestedSecondTextLabel;
    internal System.Windows.Forms.Button NestedBrowseButton;
    internal System.Windows.Forms.PictureBox ButtonDownPicture;
    internal System.Windows.Forms.Label NestedPreviewLabel;
    internal System.Windows.Forms.Button NestedClearButton;
    internal System.Windows.Forms.PictureBox ButtonPicture;
    internal System.Windows.Forms.Label NestedIconLabel;
    /// <summary>
    /// Value is a decimal, so turning it into an int needs an explicit cast that truncates toward
    /// zero: (int)3.7m gives 3 and (int)-3.7m gives -3.
    /// </summary>
    internal System.Windows.Forms.NumericUpDown IntegerInput;
    internal System.Windows.Forms.Label NestedSpinLabel;
    internal System.Windows.Forms.ComboBox NestedFifthCombo;
    internal System.Windows.Forms.Label NestedFifthLabel;
    internal System.Windows.Forms.Button NestedApplyButton;
    internal System.Windows.Forms.Label LightColorSwatch;
    internal System.Windows.Forms.Label NestedStatusLabel;
    internal System.Windows.Forms.Button NestedSaveButton;
    internal System.Windows.Forms.Label DarkColorSwatch;
    internal System.Windows.Forms.Label NestedLoadLabel;
    internal System.Windows.Forms.Button NestedLoadButton;
    internal System.Windows.Forms.Label ButtonColor2Swatch;
    internal System.Windows.Forms.Label NestedHintLabel;
    internal System.Windows.Forms.Button NestedResetButton;
    internal System.Windows.Forms.Label ButtonColorSwatch;
    internal System.Windows.Forms.Label NestedFooterLabel;
    internal System.Windows.Forms.Button NestedFooterButton;
    internal System.Windows.Forms.Label NestedFooterTextLabel;
    internal System.Windows.Forms.Label NestedFooterHintLabel;
    /// <summary>
    /// Another TabControl; the zero-based SelectedIndex and the -1 for no selection apply here and
    /// to every nested tab control below.
    /// </summary>
    internal System.Windows.Forms.TabControl LowerTabControl;
    internal System.Windows.Forms.TabPage LowerFirstTabPage;
    internal System.Windows.Forms.Button LowerFirstButton;
    internal System.Windows.Forms.Label LowerFirstLabel;
    internal System.Windows.Forms.Label LowerSecondLabel;
    internal System.Windows.Forms.Button LowerSecondButton;
    internal System.Windows.Forms.Label LowerThirdLabel;
    internal System.Windows.Forms.Label LowerFourthLabel;
    internal System.Windows.Forms.NumericUpDown LowerMinUpDown;
    internal System.Windows.Forms.Label LowerMinLabel;
    internal System.Windows.Forms.NumericUpDown LowerMaxUpDown;
    internal System.Windows.Forms.Label LowerMaxLabel;
    internal System.Windows.Forms.NumericUpDown LowerStepUpDown;
    internal System.Windows.Forms.Label LowerStepLabel;
    internal System.Windows.Forms.TextBox LowerTextBox;
    internal System.Windows.Forms.Label LowerTextLabel;
    internal System.Windows.Forms.ComboBox LowerFirstCombo;
    internal System.Windows.Forms.Label LowerFirstComboLabel;
    internal System.Windows.Forms.ComboBox LowerSecondCombo;
    internal System.Windows.Forms.Label LowerSecondComboLabel;
    internal System.Windows.Forms.Button LowerThirdButton;
    internal System.Windows.Forms.PictureBox LowerPreviewBox;
    internal System.Windows.Forms.Label LowerPreviewLabel;
    internal System.Windows.Forms.TabPage LowerSecondTabPage;
    internal System.Windows.Forms.GroupBox LowerGroupBox;
    internal System.Windows.Forms.RadioButton LowerFirstRadio;
    internal System.Windows.Forms.RadioButton LowerSecondRadio;
    internal System.Windows.Forms.RadioButton LowerThirdRadio;
    internal System.Windows.Forms.RadioButton LowerFourthRadio;
    internal System.Windows.Forms.CheckBox LowerEnabledCheckBox;
    internal System.Windows.Forms.ComboBox LowerModeCombo;
    internal System.Windows.Forms.Label LowerModeLabel;
    internal System.Windows.Forms.TabControl DeepTabControl;
    internal System.Windows.Forms.TabPage DeepFirstTabPage;
    internal System.Windows.Forms.CheckBox DeepCheckBox;
    internal System.Windows.Forms.NumericUpDown DeepFirstUpDown;
    internal System.Windows.Forms.Label DeepFirstUpDownLabel;
    internal System.Windows.Forms.NumericUpDown DeepSecondUpDown;
    internal System.Windows.Forms.Label DeepSecondUpDownLabel;
    internal System.Windows.Forms.NumericUpDown DeepThirdUpDown;
    internal System.Windows.Forms.Label DeepThirdUpDownLabel;
    internal System.Windows.Forms.TabPage DeepSecondTabPage;
    internal System.Windows.Forms.GroupBox DeepGroupBox;
    internal System.Windows.Forms.ComboBox DeepCombo;
    internal System.Windows.Forms.Label DeepComboLabel;
    internal System.Windows.Forms.CheckBox DeepToggleCheckBox;
    internal System.Windows.Forms.ComboBox DeepSecondCombo;
    internal System.Windows.Forms.ComboBox DeepThirdCombo;
    internal System.Windows.Forms.Label DeepSecondComboLabel;
    internal System.Windows.Forms.Label DeepThirdComboLabel;
    internal System.Windows.Forms.TabPage DeepThirdTabPage;
    internal System.Windows.Forms.GroupBox DeepSecondGroupBox;
    internal System.Windows.Forms.CheckBox DeepSecondCheckBox;
    internal System.Windows.Forms.NumericUpDown DeepFourthUpDown;
    internal System.Windows.Forms.Label DeepFourthUpDownLabel;
    internal System.Windows.Forms.NumericUpDown DeepFifthUpDown;
    internal System.Windows.Forms.Label DeepFifthUpDownLabel;
    internal System.Windows.Forms.CheckBox DeepThirdCheckBox;
    internal System.Windows.Forms.TabPage DeepFourthTabPage;
    internal System.Windows.Forms.GroupBox DeepThirdGroupBox;
    internal System.Windows.Forms.CheckBox DeepFourthCheckBox;
    internal System.Windows.Forms.TextBox DeepFirstTextBox;
    internal System.Windows.Forms.Label DeepFirstTextLabel;
    internal System.Windows.Forms.TextBox DeepMiddleTextBox;
    internal System.Windows.Forms.Label DeepMiddleTextLabel;
    internal System.Windows.Forms.TextBox DeepLastTextBox;
    internal System.Windows.Forms.Label DeepLastTextLabel;
    internal System.Windows.Forms.Label DeepLabel;
    internal System.Windows.Forms.ComboBox DeepStatusCombo;
    internal System.Windows.Forms.CheckBox DeepStatusCheckBox;
    internal System.Windows.Forms.ComboBox DeepModeCombo;
    internal System.Windows.Forms.Label DeepModeLabel;
    internal System.Windows.Forms.CheckBox DeepOptionCheckBox;
    internal System.Windows.Forms.ComboBox DeepOptionCombo;
    internal System.Windows.Forms.Label DeepOptionLabel;
    internal System.Windows.Forms.ComboBox DeepChoiceCombo;
    internal System.Windows.Forms.Label DeepChoiceLabel;
    internal System.Windows.Forms.CheckBox DeepFlagCheckBox;
    internal System.Windows.Forms.CheckBox DeepExtraCheckBox;
    /// <summary>
    /// Each TabControl keeps its own SelectedIndex and TabPages collection, so selecting a page in
    /// one tab control never changes another.
    /// </summary>
    internal System.Windows.Forms.TabControl ListTabControl;
    internal System.Windows.Forms.TabPage ListFirstTabPage;
    internal System.Windows.Forms.TabPage ListSecondTabPage;
    internal System.Windows.Forms.NumericUpDown ListFirstUpDown;
    internal System.Windows.Forms.Label ListFirstUpDownLabel;
    internal System.Windows.Forms.NumericUpDown ListSecondUpDown;
    internal System.Windows.Forms.Label ListSecondUpDownLabel;
    internal System.Windows.Forms.NumericUpDown ListThirdUpDown;
    internal System.Windows.Forms.Label ListThirdUpDownLabel;
    internal System.Windows.Forms.CheckBox ListEnabledCheckBox;
    internal System.Windows.Forms.GroupBox ListGroupBox;
    internal System.Windows.Forms.ComboBox ListCombo;
    internal System.Windows.Forms.Label ListComboLabel;
    internal System.Windows.Forms.CheckBox ListSortCheckBox;
    internal System.Windows.Forms.ComboBox ListSortCombo;
    internal System.Windows.Forms.Label ListSortLabel;
    internal System.Windows.Forms.TabPage ListThirdTabPage;
    internal System.Windows.Forms.GroupBox ListSecondGroupBox;
    internal System.Windows.Forms.CheckBox ListSecondCheckBox;
    internal System.Windows.Forms.NumericUpDown ListFourthUpDown;
    internal System.Windows.Forms.Label ListFourthUpDownLabel;
    internal System.Windows.Forms.NumericUpDown ListFifthUpDown;
    internal System.Windows.Forms.Label ListFifthUpDownLabel;
    internal System.Windows.Forms.CheckBox ListThirdCheckBox;
    internal System.Windows.Forms.TabPage ListFourthTabPage;
    internal System.Windows.Forms.GroupBox ListThirdGroupBox;
    internal System.Windows.Forms.CheckBox ListFourthCheckBox;
    internal System.Windows.Forms.TextBox ListFirstTextBox;
    internal System.Windows.Forms.Label ListFirstTextLabel;
    internal System.Windows.Forms.TextBox ListSecondTextBox;
    internal System.Windows.Forms.Label ListSecondTextLabel;
    internal System.Windows.Forms.Label ListThirdLabel;
    internal System.Windows.Forms.ComboBox ListItemCombo;
    internal System.Windows.Forms.CheckBox ListItemCheckBox;
    internal System.Windows.Forms.ComboBox ListFilterCombo;
    internal System.Windows.Forms.Label ListFilterLabel;
    internal System.Windows.Forms.CheckBox ListFilterCheckBox;
    internal System.Windows.Forms.ComboBox ListSortOrderCombo;
    internal System.Windows.Forms.Label ListSortOrderLabel;
    internal System.Windows.Forms.ComboBox ListGroupCombo;
    internal System.Windows.Forms.Label ListGroupLabel;
    internal System.Windows.Forms.CheckBox ListSelectCheckBox;
    internal System.Windows.Forms.CheckBox ListMultiCheckBox;
    internal System.Windows.Forms.TabControl ListInnerTabControl;
    internal System.Windows.Forms.TabPage ListInnerFirstTabPage;
    internal System.Windows.Forms.TabPage CurrencyTab;
    internal System.Windows.Forms.TabPage ListInnerThirdTabPage;
    internal System.Windows.Forms.TabPage ListInnerFourthTabPage;
    internal System.Windows.Forms.GroupBox ListInnerGroupBox;
    internal System.Windows.Forms.CheckBox ListInnerFirstCheckBox;
    internal System.Windows.Forms.CheckBox ListInnerSecondCheckBox;
    internal System.Windows.Forms.TextBox ListInnerTextBox;
    internal System.Windows.Forms.Label ListInnerTextLabel;
    internal System.Windows.Forms.TextBox ListInnerSecondTextBox;
    internal System.Windows.Forms.Label ListInnerSecondTextLabel;
    internal System.Windows.Forms.TextBox ListInnerThirdTextBox;
    internal System.Windows.Forms.Label ListInnerThirdTextLabel;
    internal System.Windows.Forms.GroupBox AppResources;
    internal System.Windows.Forms.ComboBox ListTailCombo;
    internal System.Windows.Forms.Label ListTailLabel;
    internal System.Windows.Forms.CheckBox ListTailCheckBox;
    internal System.Windows.Forms.ComboBox ListTailSecondCombo;
    internal System.Windows.Forms.ComboBox ListTailThirdCombo;
    internal System.Windows.Forms.Label ListTailSecondLabel;
    internal System.Windows.Forms.Label ListTailThirdLabel;
    internal System.Windows.Forms.GroupBox ListExtraGroupBox;
    internal System.Windows.Forms.CheckBox ListExtraCheckBox;
    internal System.Windows.Forms.NumericUpDown ListExtraUpDown;
    internal System.Windows.Forms.Label ListExtraUpDownLabel;
    internal System.Windows.Forms.NumericUpDown ListExtraSecondUpDown;
    internal System.Windows.Forms.Label ListExtraSecondUpDownLabel;
    internal System.Windows.Forms.CheckBox ListExtraSecondCheckBox;
    internal System.Windows.Forms.CheckBox ListExtraThirdCheckBox;
    internal System.Windows.Forms.NumericUpDown ListExtraThirdUpDown;
    internal System.Windows.Forms.Label ListExtraThirdUpDownLabel;
    internal System.Windows.Forms.NumericUpDown ListExtraFourthUpDown;
    internal System.Windows.Forms.Label ListExtraFourthUpDownLabel;
    internal System.Windows.Forms.NumericUpDown ListExtraFifthUpDown;
    internal System.Windows.Forms.Label ListExtraFifthUpDownLabel;
    internal System.Windows.Forms.Label ListExtraLabel;
    internal System.Windows.Forms.ComboBox ListExtraCombo;
    internal System.Windows.Forms.CheckBox ListExtraFourthCheckBox;
    internal System.Windows.Forms.ComboBox ListExtraSecondCombo;
    internal System.Windows.Forms.Label ListExtraSecondLabel;
    internal System.Windows.Forms.CheckBox HideCheck;
    internal System.Windows.Forms.ComboBox ListExtraThirdCombo;
    internal System.Windows.Forms.Label ListExtraThirdLabel;
    internal System.Windows.Forms.ComboBox ListExtraFourthCombo;
    internal System.Windows.Forms.Label ListExtraFourthLabel;
    internal System.Windows.Forms.CheckBox ListExtraSixthCheckBox;
    internal System.Windows.Forms.CheckBox ListExtraSeventhCheckBox;
    internal System.Windows.Forms.TabControl ListLastTabControl;
    internal System.Windows.Forms.TabPage GeneralTab;
    internal System.Windows.Forms.TabPage ListLastSecondTabPage;
    internal System.Windows.Forms.TabPage ListLastThirdTabPage;
    internal System.Windows.Forms.Button ListLastFirstButton;
    internal System.Windows.Forms.Button ListLastSecondButton;
    internal System.Windows.Forms.Button ListLastThirdButton;
    internal System.Windows.Forms.ComboBox ListLastCombo;
    /// <summary>
    /// A PropertyGrid displays the public browsable properties of whatever object is assigned to
    /// SelectedObject, found by reflection. It shows nothing while SelectedObject is null.
    /// </summary>
    internal System.Windows.Forms.PropertyGrid ListLastPropertyGrid;
    internal System.Windows.Forms.Label ListLastLabel;
    internal System.Windows.Forms.TextBox ListLastTextBox;
    internal System.Windows.Forms.Label ListLastTextLabel;
    internal System.Windows.Forms.ComboBox ListLastSecondCombo;
    internal System.Windows.Forms.Label ListLastSecondLabel;
    internal System.Windows.Forms.CheckBox ListLastCheckBox;
    internal System.Windows.Forms.Label ListLastThirdLabel;
    internal System.Windows.Forms.ComboBox ListLastThirdCombo;
    internal System.Windows.Forms.CheckBox ListLastSecondCheckBox;
    internal System.Windows.Forms.CheckBox ListLastThirdCheckBox;
    internal System.Windows.Forms.ComboBox ListLastFourthCombo;
    internal System.Windows.Forms.Label ListLastFourthLabel;
    internal System.Windows.Forms.ComboBox ListLastFifthCombo;
    internal System.Windows.Forms.Label ListLastFifthLabel;
    internal System.Windows.Forms.CheckBox ListLastFourthCheckBox;
    internal System.Windows.Forms.Button ListLastFourthButton;
    internal System.Windows.Forms.Button ListLastFifthButton;
    internal System.Windows.Forms.Button ListLastSixthButton;
    internal System.Windows.Forms.ComboBox ListLastSixthCombo;
    /// <summary>
    /// A second, independent PropertyGrid; each grid's SelectedObject is set separately.
    /// </summary>
    internal System.Windows.Forms.PropertyGrid FormatPropertyGrid;
    internal System.Windows.Forms.CheckBox ListLastFifthCheckBox;
    internal System.Windows.Forms.Label ListLastSixthLabel;
    internal System.Windows.Forms.CheckBox ListLastSixthCheckBox;
    internal System.Windows.Forms.CheckBox ListLastSeventhCheckBox;
    /// <summary>
    /// The SortAscRadio and SortDescRadio buttons declared below are two radio buttons. If they
    /// share a parent, checking one unchecks the other, which makes the pair a two-way choice.
    /// </summary>
    internal System.Windows.Forms.TabControl SortTabControl;
    internal System.Windows.Forms.TabPage SortFirstTabPage;
    internal System.Windows.Forms.TabPage SortSecondTabPage;
    internal System.Windows.Forms.TabPage SortThirdTabPage;
    internal System.Windows.Forms.GroupBox SortGroupBox;
    internal System.Windows.Forms.Label SortLabel;
    internal System.Windows.Forms.TextBox SortTextBox;
    internal System.Windows.Forms.Label SortTextLabel;
    internal System.Windows.Forms.TextBox SortSecondTextBox;
    internal System.Windows.Forms.NumericUpDown SortUpDown;
    internal System.Windows.Forms.Label SortUpDownLabel;
    internal System.Windows.Forms.GroupBox SortSecondGroupBox;
    internal System.Windows.Forms.RadioButton SortAscRadio;
    internal System.Windows.Forms.RadioButton SortDescRadio;
    internal System.Windows.Forms.NumericUpDown SortSecondUpDown;
    internal System.Windows.Forms.Label SortSecondUpDownLabel;
    internal System.Windows.Forms.NumericUpDown SortThirdUpDown;
    internal System.Windows.Forms.Label SortThirdUpDownLabel;
    internal System.Windows.Forms.NumericUpDown SortFourthUpDown;
    internal System.Windows.Forms.Label SortFourthUpDownLabel;
    internal System.Windows.Forms.GroupBox SortThirdGroupBox;
    internal System.Windows.Forms.RadioButton SortNoneRadio;
    internal System.Windows.Forms.RadioButton SortNumericRadio;
    internal System.Windows.Forms.RadioButton SortTextRadio;
    internal System.Windows.Forms.CheckBox SortEnabledCheckBox;
    internal System.Windows.Forms.ComboBox SortCombo;
    internal System.Windows.Forms.ComboBox SortSecondCombo;
    internal System.Windows.Forms.Label SortComboLabel;
    internal System.Windows.Forms.Label SortSecondComboLabel;
    internal System.Windows.Forms.ComboBox SortThirdCombo;
    internal System.Windows.Forms.Label SortThirdComboLabel;
    internal System.Windows.Forms.ComboBox SortFourthCombo;
    internal System.Windows.Forms.Label SortFourthComboLabel;
    internal System.Windows.Forms.GroupBox SortFourthGroupBox;
    internal System.Windows.Forms.RadioButton SortFirstOrderRadio;
    internal System.Windows.Forms.RadioButton SortSecondOrderRadio;
    internal System.Windows.Forms.TabControl SortInnerTabControl;
    internal System.Windows.Forms.TabPage SortInnerFirstTabPage;
    internal System.Windows.Forms.TabPage SortInnerSecondTabPage;
    internal System.Windows.Forms.TextBox SortInnerTextBox;
    internal System.Windows.Forms.Label SortInnerTextLabel;
    internal System.Windows.Forms.CheckBox SortInnerCheckBox;
    internal System.Windows.Forms.NumericUpDown SortInnerUpDown;
    internal System.Windows.Forms.Label SortInnerUpDownLabel;
    internal System.Windows.Forms.ComboBox SortInnerCombo;
    internal System.Windows.Forms.Label SortInnerComboLabel;
    internal System.Windows.Forms.ComboBox SortInnerSecondCombo;
    internal System.Windows.Forms.Label SortInnerSecondComboLabel;
    internal System.Windows.Forms.ComboBox SortInnerThirdCombo;
    internal System.Windows.Forms.Label SortInnerThirdComboLabel;
    internal System.Windows.Forms.ComboBox SortInnerFourthCombo;
    internal System.Windows.Forms.Label SortInnerFourthComboLabel;
    internal System.Windows.Forms.ComboBox SortInnerFifthCombo;
    internal System.Windows.Forms.Label SortInnerFifthComboLabel;
    internal System.Windows.Forms.CheckBox SortCheck;
    internal System.Windows.Forms.ComboBox SortInnerSixthCombo;
    internal System.Windows.Forms.Label SortInnerSixthComboLabel;
    internal System.Windows.Forms.CheckBox SortInnerThirdCheckBox;
    internal System.Windows.Forms.CheckBox SortInnerFourthCheckBox;
    internal System.Windows.Forms.CheckBox SortInnerFifthCheckBox;
    internal System.Windows.Forms.ComboBox SortInnerSeventhCombo;
    internal System.Windows.Forms.Label SortInnerSeventhComboLabel;
    internal System.Windows.Forms.ComboBox SortInnerEighthCombo;
    internal System.Windows.Forms.Label SortInnerEighthComboLabel;
    internal System.Windows.Forms.TabControl SortDeepTabControl;
    internal System.Windows.Forms.TabPage CheckBoxTab;
    internal System.Windows.Forms.TabPage SortDeepSecondTabPage;
    internal System.Windows.Forms.CheckBox SortDeepCheckBox;
    internal System.Windows.Forms.GroupBox SortDeepGroupBox;
    internal System.Windows.Forms.TextBox SortDeepTextBox;
    internal System.Windows.Forms.Label SortDeepTextLabel;
    internal System.Windows.Forms.TextBox SortDeepSecondTextBox;
    internal System.Windows.Forms.Label SortDeepSecondTextLabel;
    internal System.Windows.Forms.TextBox SortDeepThirdTextBox;
    internal System.Windows.Forms.Label SortDeepThirdTextLabel;
    internal System.Windows.Forms.ComboBox SortDeepCombo;
    internal System.Windows.Forms.Label SortDeepComboLabel;
    internal System.Windows.Forms.TextBox SortDeepFourthTextBox;
    internal System.Windows.Forms.Label SortDeepFourthTextLabel;
    internal System.Windows.Forms.TabControl SortDeepSecondTabControl;
    internal System.Windows.Forms.TabPage SortDeepThirdTabPage;
    internal System.Windows.Forms.TabPage SortDeepFourthTabPage;
    internal System.Windows.Forms.TabPage SortDeepFifthTabPage;
    internal System.Windows.Forms.GroupBox SortDeepSecondGroupBox;
    internal System.Windows.Forms.Button SortDeepFirstButton;
    /// <summary>
    /// PictureBox fields interleaved with buttons and labels; each holds its own Image, and the
    /// declaration order here does not affect how they are laid out.
    /// </summary>
    internal System.Windows.Forms.PictureBox MultiTruePressedPicture;
    internal System.Windows.Forms.Label SortDeepFirstPictureLabel;
    internal System.Windows.Forms.Button SortDeepSecondButton;
    internal System.Windows.Forms.PictureBox MultiTruePicture;
    internal System.Windows.Forms.Label SortDeepSecondPictureLabel;
    internal System.Windows.Forms.Button SortDeepThirdButton;
    internal System.Windows.Forms.PictureBox MultiFalsePressedPicture;
    internal System.Windows.Forms.Label SortDeepThirdPictureLabel;
    internal System.Windows.Forms.Button SortDeepFourthButton;
    internal System.Windows.Forms.PictureBox MultiFalsePicture;
    internal System.Windows.Forms.Label SortDeepFourthPictureLabel;
    internal System.Windows.Forms.GroupBox SortDeepThirdGroupBox;
    internal System.Windows.Forms.RadioButton SortDeepFirstRadio;
    internal System.Windows.Forms.RadioButton SortDeepSecondRadio;
    internal System.Windows.Forms.RadioButton SortDeepThirdRadio;
    internal System.Windows.Forms.GroupBox SortDeepFourthGroupBox;
    internal System.Windows.Forms.RadioButton SortDeepFourthRadio;
    internal System.Windows.Forms.RadioButton SortDeepFifthRadio;
    internal System.Windows.Forms.ComboBox SortDeepTailCombo;
    internal System.Windows.Forms.Label SortDeepTailLabel;
    internal System.Windows.Forms.CheckBox SortDeepTailCheckBox;
    internal System.Windows.Forms.GroupBox SortDeepFifthGroupBox;
    internal System.Windows.Forms.Label SortDeepFifthLabel;
    internal System.Windows.Forms.TextBox SortDeepFifthTextBox;
    internal System.Windows.Forms.Label SortDeepSixthLabel;
    internal System.Windows.Forms.TextBox SortDeepSixthTextBox;
    internal System.Windows.Forms.TabControl OuterTabs;
    internal System.Windows.Forms.TabPage MaskTab;
    internal System.Windows.Forms.TabPage SortDeepSeventhTabPage;
    internal System.Windows.Forms.GroupBox SortDeepSixthGroupBox;
    internal System.Windows.Forms.Label SortDeepRowLabel;
    internal System.Windows.Forms.Label SortDeepColumnLabel;
    internal System.Windows.Forms.Label SortDeepHeaderLabel;
    internal System.Windows.Forms.Label SortDeepFooterLabel;
    internal System.Windows.Forms.Label SortDeepCaptionLabel;
    internal System.Windows.Forms.Label SortDeepSubtitleLabel;
    internal System.Windows.Forms.Label SortDeepTooltipLabel;
    internal System.Windows.Forms.Label SortDeepStatusLabel;
    internal System.Windows.Forms.Label SortDeepMessageLabel;
    internal System.Windows.Forms.Label SortDeepPromptLabel;
    internal System.Windows.Forms.Label SortDeepDetailLabel;
    internal System.Windows.Forms.Label SortDeepSummaryLabel;
    internal System.Windows.Forms.Label SortDeepNoteLabel;
    internal System.Windows.Forms.Label SortDeepWarningLabel;
    internal System.Windows.Forms.TextBox SortDeepSeventhTextBox;
    internal System.Windows.Forms.Label SortDeepSeventhTextLabel;
    internal System.Windows.Forms.TextBox SortDeepEighthTextBox;
    internal System.Windows.Forms.Label SortDeepEighthTextLabel;
    /// <summary>
    /// The Filter controls that follow are declared as individual fields, so each must be assigned
    /// separately before use.
    /// </summary>
    internal System.Windows.Forms.ComboBox FilterCombo;
    internal System.Windows.Forms.Label FilterLabel;
    internal System.Windows.Forms.CheckBox FilterCheckBox;
    internal System.Windows.Forms.Label FilterTitleLabel;
    internal System.Windows.Forms.ComboBox FilterSecondCombo;
    internal System.Windows.Forms.CheckBox FilterSecondCheckBox;
    internal System.Windows.Forms.ComboBox FilterThirdCombo;
    internal System.Windows.Forms.Label FilterThirdLabel;
    internal System.Windows.Forms.ComboBox FilterFourthCombo;
    internal System.Windows.Forms.Label FilterFourthLabel;
    internal System.Windows.Forms.CheckBox FilterThirdCheckBox;
    internal System.Windows.Forms.CheckBox FilterFourthCheckBox;
    internal System.Windows.Forms.GroupBox FilterGroupBox;
    internal System.Windows.Forms.TabControl FilterTabControl;
    internal System.Windows.Forms.TabPage FilterFirstTabPage;
    internal System.Windows.Forms.TabPage FilterSecondTabPage;
    internal System.Windows.Forms.GroupBox FilterSecondGroupBox;
    internal System.Windows.Forms.ComboBox FilterFifthCombo;
    internal System.Windows.Forms.Label FilterFifthLabel;
    internal System.Windows.Forms.ComboBox FilterSixthCombo;
    internal System.Windows.Forms.Label FilterSixthLabel;
    internal System.Windows.Forms.ComboBox FilterSeventhCombo;
    internal System.Windows.Forms.Label FilterSeventhLabel;
    internal System.Windows.Forms.Button FilterButton;
    internal System.Windows.Forms.Label FilterButtonLabel;
    internal System.Windows.Forms.NumericUpDown FilterUpDown;
    internal System.Windows.Forms.Label FilterUpDownLabel;
    internal System.Windows.Forms.Button FilterSecondButton;
    internal System.Windows.Forms.PictureBox FilterPictureBox;
    internal System.Windows.Forms.Label FilterPictureLabel;
    internal System.Windows.Forms.Label FilterSecondLabel;
    internal System.Windows.Forms.ComboBox FilterEighthCombo;
    internal System.Windows.Forms.Label FilterEighthLabel;
    internal System.Windows.Forms.ComboBox FilterNinthCombo;
    internal System.Windows.Forms.Label FilterNinthLabel;
    internal System.Windows.Forms.ComboBox FilterTenthCombo;
    internal System.Windows.Forms.Label FilterTenthLabel;
    internal System.Windows.Forms.Button FilterThirdButton;
    internal System.Windows.Forms.Label FilterThirdButtonLabel;
    internal System.Windows.Forms.Label FilterFourthButtonLabel;
    internal System.Windows.Forms.Button FilterFourthButton;
    internal System.Windows.Forms.PictureBox FilterSecondPictureBox;
    internal System.Windows.Forms.Label FilterSecondPictureLabel;
    internal System.Windows.Forms.Button FilterFifthButton;
    internal System.Windows.Forms.Label FilterFifthButtonLabel;
    internal System.Windows.Forms.Label FilterSixthButtonLabel;
    internal System.Windows.Forms.Button FilterSixthButton;
    internal System.Windows.Forms.Label FilterSeventhLabel2;
    internal System.Windows.Forms.Label FilterEighthButtonLabel;
    internal System.Windows.Forms.TabPage FilterThirdTabPage;
    internal System.Windows.Forms.NumericUpDown FilterSecondUpDown;
    internal System.Windows.Forms.Label FilterSecondUpDownLabel;
    internal System.Windows.Forms.NumericUpDown FilterThirdUpDown;
    internal System.Windows.Forms.Label FilterThirdUpDownLabel;
    internal System.Windows.Forms.NumericUpDown FilterFourthUpDown;
    internal System.Windows.Forms.Label FilterFourthUpDownLabel;
    internal System.Windows.Forms.GroupBox FilterThirdGroupBox;
    internal System.Windows.Forms.RadioButton FilterFirstRadio;
    internal System.Windows.Forms.RadioButton FilterSecondRadio;
    internal System.Windows.Forms.RadioButton FilterThirdRadio;
    internal System.Windows.Forms.RadioButton FilterFourthRadio;
    internal System.Windows.Forms.NumericUpDown FilterFifthUpDown;
    internal System.Windows.Forms.Label FilterFifthUpDownLabel;
    internal System.Windows.Forms.NumericUpDown FilterSixthUpDown;
    internal System.Windows.Forms.Label FilterSixthUpDownLabel;
    internal System.Windows.Forms.CheckBox FilterFifthCheckBox;
    internal System.Windows.Forms.NumericUpDown FilterSeventhUpDown;
    internal System.Windows.Forms.Label FilterSeventhUpDownLabel;
    internal System.Windows.Forms.NumericUpDown FilterEighthUpDown;
    internal System.Windows.Forms.Label FilterEighthUpDownLabel;
    internal System.Windows.Forms.TabControl FilterInnerTabControl;
    internal System.Windows.Forms.TabPage ButtonTab;
    /// <summary>
    /// A Spread view reference of type FarPoint.Win.Spread.RalraNo, declared next to a FarPoint
    /// SheetView. Both start null and are set independently of the private spread field.
    /// </summary>
    internal FarPoint.Win.Spread.RalraNo FilterSpreadView;
    internal FarPoint.Win.Spread.SheetView FilterSheet;
    internal FarPoint.Win.Spread.RalraNo FilterSecondSpreadView;
    internal FarPoint.Win.Spread.SheetView FilterSecondSheet;
    /// <summary>
    /// A DateTimePicker's Value must lie between MinDate and MaxDate. Assigning a date outside them
    /// throws ArgumentOutOfRangeException.
    /// </summary>
    internal System.Windows.Forms.DateTimePicker FilterStartPicker;
    internal System.Windows.Forms.DateTimePicker FilterEndPicker;
    internal System.Windows.Forms.Label FilterStartLabel;
    internal System.Windows.Forms.Label FilterEndLabel;
    /// <summary>
    /// A second pair of date pickers with their own MinDate, MaxDate and Value; nothing in these
    /// declarations ties their values to the first pair.
    /// </summary>
    internal System.Windows.Forms.DateTimePicker FilterRangePicker;
    internal System.Windows.Forms.DateTimePicker FilterRangeEndPicker;
    internal System.Windows.Forms.Label FilterRangeStartLabel;
    internal System.Windows.Forms.Label FilterRangeEndLabel;
    internal System.Windows.Forms.TabPage DateTimeTab;
    internal System.Windows.Forms.GroupBox FilterRangeGroupBox;
    internal System.Windows.Forms.ComboBox FilterRangeCombo;
    internal System.Windows.Forms.Label FilterRangeComboLabel;
    internal System.Windows.Forms.TextBox FilterRangeTextBox;
    internal System.Windows.Forms.ComboBox FilterRangeSecondCombo;
    internal System.Windows.Forms.Label FilterRangeSecondComboLabel;
    internal System.Windows.Forms.Label FilterRangeThirdLabel;
    internal System.Windows.Forms.TabPage FilterRangeSecondTabPage;
    internal System.Windows.Forms.TextBox FilterRangeSecondTextBox;
    internal System.Windows.Forms.TabPage FilterRangeThirdTabPage;
    internal System.Windows.Forms.TextBox FilterRangeThirdTextBox;
    internal System.Windows.Forms.TabPage FilterRangeFourthTabPage;
    internal System.Windows.Forms.TextBox FilterRangeFourthTextBox;
    internal System.Windows.Forms.TabPage FilterRangeFifthTabPage;
    internal System.Windows.Forms.TextBox FilterRangeFifthTextBox;
    internal System.Windows.Forms.CheckBox FilterRangeCheckBox;
    internal System.Windows.Forms.CheckBox FilterRangeSecondCheckBox;
    internal System.Windows.Forms.Label FilterRangeFourthLabel;
    internal System.Windows.Forms.Label FilterRangeFifthLabel;
    internal System.Windows.Forms.Label FilterRangeSixthLabel;
    internal System.Windows.Forms.Label FilterRangeSeventhLabel;
    internal System.Windows.Forms.TabPage FilterRangeSixthTabPage;
    internal System.Windows.Forms.GroupBox FilterRangeSecondGroupBox;
    internal System.Windows.Forms.TextBox FilterRangeSixthTextBox;
    internal System.Windows.Forms.Label FilterRangeSixthTextLabel;
    internal System.Windows.Forms.TextBox FilterRangeSeventhTextBox;
    internal System.Windows.Forms.Label FilterRangeSeventhTextLabel;
    internal System.Windows.Forms.TextBox FilterRangeEighthTextBox;
    internal System.Windows.Forms.Label FilterRangeEighthTextLabel;
    internal System.Windows.Forms.TextBox FilterRangeNinthTextBox;
    internal System.Windows.Forms.Label FilterRangeNinthTextLabel;
    internal System.Windows.Forms.Label FilterRangeTenthLabel;
    internal System.Windows.Forms.ComboBox FilterRangeThirdCombo;
    internal System.Windows.Forms.CheckBox FilterRangeThirdCheckBox;
    internal System.Windows.Forms.CheckBox FilterRangeFourthCheckBox;
    internal System.Windows.Forms.ComboBox FilterRangeFourthCombo;
    internal System.Windows.Forms.Label FilterRangeEleventhLabel;
    internal System.Windows.Forms.CheckBox FilterRangeFifthCheckBox;
    internal System.Windows.Forms.ComboBox FilterRangeFifthCombo;
    internal System.Windows.Forms.Label FilterRangeTwelfthLabel;
    internal System.Windows.Forms.ComboBox FilterRangeSixthCombo;
    internal System.Windows.Forms.Label FilterRangeThirteenthLabel;
    internal System.Windows.Forms.GroupBox FilterRangeThirdGroupBox;
    internal System.Windows.Forms.RadioButton FilterRangeFirstRadio;
    internal System.Windows.Forms.RadioButton FilterRangeSecondRadio;
    internal System.Windows.Forms.RadioButton FilterRangeThirdRadio;
    internal System.Windows.Forms.Label FilterRangeFourteenthLabel;
    internal System.Windows.Forms.Label FilterRangeFifteenthLabel;
    internal System.Windows.Forms.Label FilterRangeSixteenthLabel;
    internal System.Windows.Forms.Button FilterRangeFirstButton;
    internal System.Windows.Forms.PictureBox CheckTruePressedPicture;
    internal System.Windows.Forms.Label FilterRangeFirstPictureLabel;
    internal System.Windows.Forms.Button FilterRangeSecondButton;
    internal System.Windows.Forms.PictureBox CheckTrueDisabledPicture;
    internal System.Windows.Forms.Label FilterRangeSecondPictureLabel;
    internal System.Windows.Forms.Button FilterRangeThirdButton;
    internal System.Windows.Forms.PictureBox CheckTruePicture;
    internal System.Windows.Forms.Label FilterRangeThirdPictureLabel;
    internal System.Windows.Forms.Button FilterRangeFourthButton;
    internal System.Windows.Forms.PictureBox CheckIndeterminatePressedPicture;
    internal System.Windows.Forms.Label FilterRangeFourthPictureLabel;
    internal System.Windows.Forms.Button FilterRangeFifthButton;
    internal System.Windows.Forms.PictureBox CheckIndeterminateDisabledPicture;
    internal System.Windows.Forms.Label FilterRangeFifthPictureLabel;
    internal System.Windows.Forms.Button FilterRangeSixthButton;
    internal System.Windows.Forms.PictureBox CheckIndeterminatePicture;
    internal System.Windows.Forms.Label FilterRangeSixthPictureLabel;
    internal System.Windows.Forms.Button FilterRangeSeventhButton;
    internal System.Windows.Forms.PictureBox CheckFalsePressedPicture;
    internal System.Windows.Forms.Label FilterRangeSeventhPictureLabel;
    internal System.Windows.Forms.Button FilterRangeEighthButton;
    internal System.Windows.Forms.PictureBox CheckFalseDisabledPicture;
    internal System.Windows.Forms.Label FilterRangeEighthPictureLabel;
    internal System.Windows.Forms.Button FilterRangeNinthButton;
    internal System.Windows.Forms.PictureBox CheckFalsePicture;
    internal System.Windows.Forms.Label FilterRangeNinthPictureLabel;
    internal System.Windows.Forms.ComboBox FilterRangeTenthCombo;
    internal System.Windows.Forms.Label FilterRangeTenthComboLabel;
    internal System.Windows.Forms.TabPage FilterRangeSeventhTabPage;
    /// <summary>
    /// One more independent TabControl with its own pages and selection index.
    /// </summary>
    internal System.Windows.Forms.TabControl FilterRangeTabControl;
    internal System.Windows.Forms.TabPage FilterRangeEighthTabPage;
    internal System.Windows.Forms.TabPage FilterRangeNinthTabPage;
    internal System.Windows.Forms.GroupBox FilterRangeFourthGroupBox;
    internal System.Windows.Forms.RadioButton FilterRangeFourthRadio;
    internal System.Windows.Forms.RadioButton FilterRangeFifthRadio;
    internal System.Windows.Forms.RadioButton FilterRangeSixthRadio;
    internal System.Windows.Forms.GroupBox FilterRangeFifthGroupBox;
    internal System.Windows.Forms.Label FilterRangeSeventeenthLabel;
    internal System.Windows.Forms.TextBox FilterRangeTenthTextBox;
    internal System.Windows.Forms.Label FilterRangeEighteenthLabel;
    internal System.Windows.Forms.TextBox FilterRangeEleventhTextBox;
    internal System.Windows.Forms.TabPage CustomPage;
    internal System.Windows.Forms.TabControl FilterRangeInnerTabControl;
    internal System.Windows.Forms.TabPage FilterRangeInnerFirstTabPage;
    internal System.Windows.Forms.TabPage FilterRangeInnerSecondTabPage;
    internal System.Windows.Forms.TabPage FilterRangeInnerThirdTabPage;
    internal System.Windows.Forms.Label FilterRangeInnerLabel;
    internal System.Windows.Forms.ComboBox FilterRangeInnerCombo;
    internal System.Windows.Forms.CheckBox FilterRangeInnerCheckBox;
    internal System.Windows.Forms.NumericUpDown FilterRangeInnerUpDown;
    internal System.Windows.Forms.Label FilterRangeInnerUpDownLabel;
    internal System.Windows.Forms.GroupBox FilterRangeInnerGroupBox;
    internal System.Windows.Forms.Label FilterRangeInnerGroupLabel;
    internal System.Windows.Forms.GroupBox FilterRangeInnerSecondGroupBox;
    internal System.Windows.Forms.RadioButton FilterRangeInnerFirstRadio;
    internal System.Windows.Forms.RadioButton FilterRangeInnerSecondRadio;
    internal System.Windows.Forms.GroupBox FilterRangeInnerThirdGroupBox;
    internal System.Windows.Forms.RadioButton FilterRangeInnerThirdRadio;
    internal System.Windows.Forms.RadioButton FilterRangeInnerFourthRadio;
    internal System.Windows.Forms.NumericUpDown FilterRangeInnerSecondUpDown;
    internal System.Windows.Forms.Label FilterRangeInnerSecondUpDownLabel;
    internal System.Windows.Forms.NumericUpDown FilterRangeInnerThirdUpDown;
    internal System.Windows.Forms.Label FilterRangeInnerThirdUpDownLabel;
    internal System.Windows.Forms.NumericUpDown FilterRangeInnerFourthUpDown;
    internal System.Windows.Forms.Label FilterRangeInnerFourthUpDownLabel;
    internal System.Windows.Forms.NumericUpDown FilterRangeInnerFifthUpDown;
    internal System.Windows.Forms.Label FilterRangeInnerFifthUpDownLabel;
    internal System.Windows.Forms.ComboBox FilterRangeInnerSecondCombo;
    internal System.Windows.Forms.ComboBox FilterRangeInnerThirdCombo;
    internal System.Windows.Forms.Label FilterRangeInnerSecondComboLabel;
    internal System.Windows.Forms.Label FilterRangeInnerThirdComboLabel;
    internal System.Windows.Forms.ComboBox FilterRangeInnerFourthCombo;
    internal System.Windows.Forms.Label FilterRangeInnerFourthComboLabel;
    internal System.Windows.Forms.ComboBox FilterRangeInnerFifthCombo;
    internal System.Windows.Forms.Label FilterRangeInnerFifthComboLabel;
    /// <summary>
    /// This view and sheet pair, plus the two pairs after it, gives three further RalraNo and
    /// SheetView pairs; each field is separate and starts null.
    /// </summary>
    internal FarPoint.Win.Spread.RalraNo FilterRangeSpreadView;
    internal FarPoint.Win.Spread.SheetView FilterRangeSheet;
    internal FarPoint.Win.Spread.RalraNo FilterRangeSecondSpreadView;
    internal FarPoint.Win.Spread.SheetView FilterRangeSecondSheet;
    internal System.Windows.Forms.TabPage FilterRangeInnerSixthTabPage;
    internal System.Windows.Forms.Label FilterRangeInnerSixthLabel;
    internal FarPoint.Win.Spread.RalraNo FilterRangeThirdSpreadView;
    internal FarPoint.Win.Spread.SheetView FilterRangeThirdSheet;
    internal System.Windows.Forms.NumericUpDown FilterRangeInnerSixthUpDown;
    internal System.Windows.Forms.Label FilterRangeInnerSixthUpDownLabel;
    internal System.Windows.Forms.Button FilterRangeInnerButton;
    internal System.Windows.Forms.Label FilterRangeInnerButtonLabel;
    internal System.Windows.Forms.Label FilterRangeInnerSecondButtonLabel;
    internal System.Windows.Forms.TabPage FilterRangeInnerSeventhTabPage;
    internal System.Windows.Forms.TabPage FilterRangeInnerEighthTabPage;
    internal System.Windows.Forms.TextBox FilterRangeInnerTextBox;
    internal System.Windows.Forms.Label FilterRangeInnerTextLabel;
    internal System.Windows.Forms.NumericUpDown FilterRangeInnerSeventhUpDown;
    internal System.Windows.Forms.Label FilterRangeInnerSeventhUpDownLabel;
    internal System.Windows.Forms.ComboBox FilterRangeInnerSixthCombo;
    internal System.Windows.Forms.CheckBox FilterRangeInnerSixthCheckBox;
    internal System.Windows.Forms.Label FilterRangeInnerSixthComboLabel;
    internal System.Windows.Forms.CheckBox FilterRangeInnerSeventhCheckBox;
    internal System.Windows.Forms.CheckBox FilterRangeInnerEighthCheckBox;
    internal System.Windows.Forms.TabPage FilterRangeInnerNinthTabPage;
    /// <summary>
    /// As with the other tab controls, an empty TabPages collection leaves SelectedIndex at -1.
    /// </summary>
    internal System.Windows.Forms.TabControl FilterRangeDeepTabControl;
    internal System.Windows.Forms.TabPage FilterRangeDeepFirstTabPage;
    internal System.Windows.Forms.TabPage FilterRangeDeepSecondTabPage;
    internal System.Windows.Forms.Button DeepRangeFirstButton;
    /// <summary>
    /// Label fields declared alongside buttons, one after each button in this block; each is a
    /// separate control with its own Text and BackColor.
    /// </summary>
    internal System.Windows.Forms.Label CalMonthForeColorSwatch;
    internal System.Windows.Forms.Label DeepRangeSecondLabel;
    internal System.Windows.Forms.Button DeepRangeSecondButton;
    internal System.Windows.Forms.Label CalMonthBackColorSwatch;
    internal System.Windows.Forms.Label DeepRangeFourthLabel;
    internal System.Windows.Forms.Button DeepRangeThirdButton;
    internal System.Windows.Forms.Label CalDayForeColorSwatch;
    internal System.Windows.Forms.Label DeepRangeSixthLabel;
    internal System.Windows.Forms.Button DeepRangeFourthButton;
    internal System.Windows.Forms.Label CalDayBackColorSwatch;
    internal System.Windows.Forms.Label DeepRangeEighthLabel;
    internal System.Windows.Forms.TabPage DeepRangeTabPage;
    internal System.Windows.Forms.Button DeepRangeFifthButton;
    internal System.Windows.Forms.Label CalYearForeColorSwatch;
    internal System.Windows.Forms.Label DeepRangeTenthLabel;
    internal System.Windows.Forms.Button DeepRangeSixthButton;
    internal System.Windows.Forms.Label CalYearBackColorSwatch;
    internal System.Windows.Forms.Label DeepRangeTwelfthLabel;
    internal System.Windows.Forms.Button DeepRangeSeventhButton;
    internal System.Windows.Forms.Label CalWeekdayForeColorSwatch;
    internal System.Windows.Forms.Label DeepRangeFourteenthLabel;
    internal System.Windows.Forms.Button DeepRangeEighthButton;
    internal System.Windows.Forms.Label CalWeekdayBackColorSwatch;
    internal System.Windows.Forms.Label DeepRangeSixteenthLabel;
    internal System.Windows.Forms.Button DeepRangeNinthButton;
    internal System.Windows.Forms.Label CalSurroundColorSwatch;
    internal System.Windows.Forms.Label DeepRangeEighteenthLabel;
    internal System.Windows.Forms.Label DeepRangeNineteenthLabel;
    internal System.Windows.Forms.Label DeepRangeTwentiethLabel;
    internal System.Windows.Forms.Label DeepRangeTwentyFirstLabel;
    internal System.Windows.Forms.Label DeepRangeTwentySecondLabel;
    internal System.Windows.Forms.Label DeepRangeTwentyThirdLabel;
    internal System.Windows.Forms.Label DeepRangeTwentyFourthLabel;
    internal System.Windows.Forms.Label DeepRangeTwentyFifthLabel;
    internal System.Windows.Forms.Label DeepRangeTwentySixthLabel;
    internal System.Windows.Forms.Label DeepRangeTwentySeventhLabel;
    internal System.Windows.Forms.ComboBox DeepRangeFirstCombo;
    internal System.Windows.Forms.ComboBox DeepRangeSecondCombo;
    internal System.Windows.Forms.Label DeepRangeSecondComboLabel;
    internal System.Windows.Forms.ComboBox DeepRangeThirdCombo;
    internal System.Windows.Forms.Label DeepRangeThirdComboLabel;
    internal System.Windows.Forms.ComboBox DeepRangeFourthCombo;
    internal System.Windows.Forms.Label DeepRangeFourthComboLabel;
    internal System.Windows.Forms.ComboBox DeepRangeFifthCombo;
    internal System.Windows.Forms.Label DeepRangeFifthComboLabel;
    internal System.Windows.Forms.Label DeepRangeSixthComboLabel;
    /// <summary>
    /// Same NumericUpDown rules: decimal values, 0 to 100 by default, with an exception for
    /// out-of-range assignment.
    /// </summary>
    internal System.Windows.Forms.NumericUpDown DeepRangeFirstUpDown;
    internal System.Windows.Forms.NumericUpDown DeepRangeSecondUpDown;
    internal System.Windows.Forms.Label DeepRangeSecondUpDownLabel;
    internal System.Windows.Forms.NumericUpDown DeepRangeThirdUpDown;
    internal System.Windows.Forms.Label DeepRangeThirdUpDownLabel;
    internal System.Windows.Forms.CheckBox DeepRangeCheckBox;
    internal System.Windows.Forms.ComboBox DeepRangeSeventhCombo;
    internal System.Windows.Forms.Label DeepRangeSeventhComboLabel;
    internal System.Windows.Forms.Label DeepRangeEighthComboLabel;
    internal System.Windows.Forms.Label DeepRangeNinthComboLabel;
    internal System.Windows.Forms.Button DeepRangeTenthButton;
    internal System.Windows.Forms.Label DeepRangeTenthButtonLabel;
    internal System.Windows.Forms.Label DeepRangeEleventhButtonLabel;
    /// <summary>
    /// A GroupBox with the label and text box that follow; a TextBox's Text is an empty string by
    /// default, not null.
    /// </summary>
    internal System.Windows.Forms.GroupBox DateTimeNullGroup;
    internal System.Windows.Forms.Label DateTimeNullLabel;
    internal System.Windows.Forms.TextBox DateTimeNullText;
    internal System.Windows.Forms.Label DeepRangeFirstTextLabel;
    internal System.Windows.Forms.TextBox DeepRangeSecondTextBox;
    internal System.Windows.Forms.Label DeepRangeSecondTextLabel;
    internal System.Windows.Forms.TextBox DeepRangeThirdTextBox;
    /// <summary>
    /// A second GroupBox with its own label and text box; its Text is separate from the text box in
    /// the group above.
    /// </summary>
    internal System.Windows.Forms.GroupBox CurrencyNullGroup;
    internal System.Windows.Forms.TextBox CurrencyNullText;
    internal System.Windows.Forms.Label CurrencyNullLabel;
    internal System.Windows.Forms.GroupBox DeepRangeThirdGroupBox;
    internal System.Windows.Forms.TextBox DeepRangeFifthTextBox;
    internal System.Windows.Forms.Label DeepRangeFifthTextLabel;
    internal System.Windows.Forms.TextBox DeepRangeSixthTextBox;
    internal System.Windows.Forms.Label DeepRangeSixthTextLabel;
    internal System.Windows.Forms.TextBox DeepRangeSeventhTextBox;
    internal System.Windows.Forms.Label DeepRangeSeventhTextLabel;
    internal System.Windows.Forms.TextBox DeepRangeEighthTextBox;
    internal System.Windows.Forms.Label DeepRangeEighthTextLabel;
    internal System.Windows.Forms.GroupBox DeepRangeFourthGroupBox;
    internal System.Windows.Forms.TextBox DeepRangeNinthTextBox;
    internal System.Windows.Forms.Label DeepRangeNinthTextLabel;
    internal System.Windows.Forms.ComboBox DeepRangeEighthCombo;
    internal System.Windows.Forms.Label DeepRangeTenthComboLabel;
    internal System.Windows.Forms.ComboBox DeepRangeNinthCombo;
    internal System.Windows.Forms.Label DeepRangeEleventhComboLabel;
    internal System.Windows.Forms.ComboBox DeepRangeTenthCombo;
    internal System.Windows.Forms.Label DeepRangeTwelfthComboLabel;
    internal System.Windows.Forms.CheckBox DeepRangeFirstCheckBox;
    /// <summary>
    /// A CheckBox declared among the DeepRange check boxes; like them it starts with Checked false
    /// by default.
    /// </summary>
    internal System.Windows.Forms.CheckBox AutoOptionBox;
    internal System.Windows.Forms.CheckBox DeepRangeThirdCheckBox;
    internal System.Windows.Forms.CheckBox DeepRangeFourthCheckBox;
    internal System.Windows.Forms.CheckBox DeepRangeFifthCheckBox;
    internal System.Windows.Forms.CheckBox DeepRangeSixthCheckBox;
    internal System.Windows.Forms.CheckBox DeepRangeSeventhCheckBox;
    internal System.Windows.Forms.CheckBox DeepRangeEighthCheckBox;
    /// <summary>
    /// This is the last field of the class. The #region and #endregion pair around all these fields
    /// only folds text in editors and has no effect on the compiled class.
    /// </summary>
    internal System.Windows.Forms.CheckBox DeepRangeNinthCheckBox;
    #endregion
}
