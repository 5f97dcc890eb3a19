using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;

/// <summary>
/// The controls and the state the page builders and handlers of the cell type dialog (the other
/// parts of this class) use: the builders create the controls, this part declares them.
/// </summary>
internal partial class CellTypeEditorForm : Form
{
    private BarcodeDetailsDialog EndDateRange;
    private BarcodeDetailsDialog StartDateRange;
    private Button ResetButton;
    private CheckBox ColorEnabledCheckBox;
    private CheckBox FontWordWrapCheckBox;
    private CheckBox PreviewEnabledCheckBox;
    private ComboBox ColorComboBox;
    private FarPoint.Win.Spread.DrawingSpace.FontPickerWide fontPickerBold;
    private FarPoint.Win.Spread.DrawingSpace.FontPickerWide fontPickerItalic;
    private FarPoint.Win.Spread.DrawingSpace.FontPickerWide fontPickerNormal;
    private FarPoint.Win.Spread.DrawingSpace.FontPickerWide fontPickerUnderline;
    private GroupBox ButtonGroupBox;
    private GroupBox DecimalGroupBox;
    private GroupBox FontGroupBox;
    private GroupBox MarginGroupBox;
    private GroupBox PreviewGroupBox;
    private Label ColorLabel;
    private Label FontNameLabel;
    private Label FontSizeLabel;
    private Label MarginBottomLabel;
    private Label MarginLeftLabel;
    private Label MarginRightLabel;
    private Label MarginTopLabel;
    private Label PreviewHintLabel;
    private Label PreviewNoteLabel;
    private Label PreviewTitleLabel;
    private NumericUpDown MarginBottomUpDown;
    private NumericUpDown MarginLeftUpDown;
    private NumericUpDown MarginRightUpDown;
    private NumericUpDown MarginTopUpDown;
    private NumericUpDown PreviewValueUpDown;
    private Panel PreviewPanel;
    private PictureBox PreviewImageBox;
    private RadioButton ButtonAlignBottomRadio;
    private RadioButton ButtonAlignCenterRadio;
    private RadioButton ButtonAlignLeftRadio;
    private RadioButton ButtonAlignMiddleRadio;
    private RadioButton ButtonAlignRightRadio;
    private RadioButton ButtonAlignTopRadio;
    private RadioButton ButtonPositionBackRadio;
    private RadioButton ButtonPositionBottomRadio;
    private RadioButton ButtonPositionFrontRadio;
    private RadioButton ButtonPositionTopRadio;
    private RadioButton ButtonSizeLargeRadio;
    private RadioButton ButtonStyleFlatRadio;
    private RadioButton ButtonStyleRaisedRadio;
    private RadioButton ButtonStyleSunkenRadio;
    private RadioButton DecimalFixedRadio;
    private RadioButton DecimalFloatingRadio;
    private RadioButton DecimalNoneRadio;
    private RadioButton DecimalScientificRadio;
    private RadioButton FontBoldRadio;
    private RadioButton FontItalicRadio;
    private RadioButton FontRegularRadio;
    private RadioButton FontStrikeRadio;
    private RadioButton FontUnderlineRadio;
    private TabControl AppearanceTabControl;
    private TabPage AppearanceTabPage;
    private TabPage BehaviorTabPage;
    private TabPage FontTabPage;
    private TextBox FontSampleTextBox;
    private TextBox PreviewTextBox;
    private TextRotationControl activeStyle;
    private TextRotationControl bodyStyle;
    private TextRotationControl borderStyle;
    private TextRotationControl disabledStyle;
    private TextRotationControl fifthDependentPanel;
    private TextRotationControl footerStyle;
    private TextRotationControl headerStyle;
    private TextRotationControl selectedStyle;
    private string[] listItems;

    // Settings carried from one cell type to the next while the user switches types.
    private string cachedText;
    private char separatorChar;
    private object editorState;
    private int editorIndex;
    private bool isLoaded;
    private bool suppressEvents;
    private bool isInitializing;
    private bool closePending;
    private int selectedIndex;
    private object cellValue;
    private ICellType currentCellType;
    private bool staticSetting;
    private bool readOnlySetting;
    private AutoCompleteSource comboAutoCompleteSource;

    // Controls that no builder of the form creates; they exist so that the pages that read them work.
    private CheckBox DateTimeWordWrapCheckBox = new CheckBox();
    private Label FilterRangeOptionLabel = new Label();

    /// <summary>The sample value of the bar code preview.</summary>
    private const string BarCodeSampleText = "12345";

    /// <summary>The height, in millimetres, of the bar codes the dialog makes.</summary>
    private const double BarHeight = 15;

    /// <summary>The height of the one-line boxes of the pages and the left margin of their labels.</summary>
    private new const int Margin = 20;

    /// <summary>
    /// The property grid of the settings of an input plug-in cell type, on the extra page.
    /// </summary>
    private PropertyGrid pluginPropertyGrid;

    /// <summary>
    /// Shows the settings of the plug-in cell type (the kind of <paramref name="value"/> is a plug-in)
    /// in a property grid on the extra page; for the other kinds the grid is emptied.
    /// </summary>
    private void InitializePropertyGrid(ICellType value)
    {
        if (this.slotIndex != SlotIndex.Slot21 || this.PluginSetting == null)
        {
            if (this.pluginPropertyGrid != null)
                this.pluginPropertyGrid.SelectedObject = null;
            return;
        }
        if (this.pluginPropertyGrid == null)
        {
            this.pluginPropertyGrid = new PropertyGrid();
            this.pluginPropertyGrid.Dock = DockStyle.Fill;
            this.pluginPropertyGrid.ToolbarVisible = false;
            this.ExtraPage.Controls.Add(this.pluginPropertyGrid);
        }
        this.pluginPropertyGrid.SelectedObject = this.PluginSetting;
    }
}
