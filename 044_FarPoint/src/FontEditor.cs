/*
 * Edits a font description (family, regular/bold/italic style, size, colour, underline and
 * strikethrough) and draws sample text with it. Each text box is paired with a list box through
 * their Tag properties. textBoxChange and listBoxChange keep each pair in step, and the updating
 * flag stops the two handlers from re-entering each other. Every change rebuilds previewFont and
 * invalidates the preview panel, which draws the sample in the picked colour. FontStyle converts
 * between the controls and a SpreadFontStyle, where an indeterminate check box or no style
 * selection stands for NotSet.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread;

internal class FontEditor : System.Windows.Forms.UserControl
{
    /// <summary>
    /// These are the positions of the style entries in listBoxFontStyle. FillFontStyleList adds the
    /// entries in this order, and GetSpreadFontStyle and ApplyFontStyle map by these indexes, so
    /// all three must change together.
    /// </summary>
    private const int RegularIndex = 0;
    private const int ItalicIndex = 1;
    private const int BoldIndex = 2;
    private const int BoldItalicIndex = 3;
    private const string PreviewText = "AaBbCcYyZz";

    private GrapeCity.Spreadsheet.Workbook workbook;
    private Font previewFont;
    /// <summary>
    /// This is true while one handler of a text/list pair is copying a value to its partner. The
    /// partner's change event then returns at once instead of copying the value back.
    /// </summary>
    private bool updating;
    private System.ComponentModel.IContainer myComponents = null;
    private System.Windows.Forms.TextBox textBoxFont;
    private System.Windows.Forms.Label labelFont;
    private System.Windows.Forms.ListBox listBoxFont;
    private System.Windows.Forms.Label labelFontStyle;
    private System.Windows.Forms.TextBox textBoxFontStyle;
    private System.Windows.Forms.ListBox listBoxFontStyle;
    private System.Windows.Forms.Label labelSize;
    private System.Windows.Forms.TextBox textBoxSize;
    private System.Windows.Forms.ListBox listBoxSize;
    private System.Windows.Forms.Label labelColor;
    private FarPoint.Win.Spread.Controls.ColorPicker comboBoxColor;
    private System.Windows.Forms.GroupBox groupBoxEffects;
    private System.Windows.Forms.CheckBox checkBoxStrikethrough;
    private System.Windows.Forms.GroupBox groupBoxPreview;
    private System.Windows.Forms.Panel panelPreview;
    private System.Windows.Forms.Label labelStatus;
    private System.Windows.Forms.CheckBox checkBoxUnderline;
    /// <summary>
    /// These are the display names of the four style entries. LocalizeText replaces them before
    /// FillFontStyleList reads them, so the constructor must call LocalizeText first.
    /// </summary>
    private string regularText = "Regular";
    private string italicText = "Italic";
    private string boldText = "Bold";
    private string boldItalicText = "Bold Italic";
    /// <summary>
    /// Each holds the last value given to the matching Is...Enabled setter. The getters return
    /// these fields rather than reading the controls back.
    /// </summary>
    private bool fontEnabled = true;
    private bool fontStyleEnabled = true;
    private bool sizeEnabled = true;
    private bool colorEnabled = true;

    public FontEditor()
    {
        InitializeComponent();
        LocalizeText();
        // Cross-linking each text box with its list box lets the shared handlers find the partner
        // control from the sender alone.
        this.textBoxFont.Tag = this.listBoxFont;
        this.listBoxFont.Tag = this.textBoxFont;
        this.textBoxFontStyle.Tag = this.listBoxFontStyle;
        this.listBoxFontStyle.Tag = this.textBoxFontStyle;
        this.textBoxSize.Tag = this.listBoxSize;
        this.listBoxSize.Tag = this.textBoxSize;
        FillFontList();
        FillFontStyleList();
    }

    /// <summary>
    /// Runs the default constructor first, then sets the check boxes and the style selection from
    /// fontStyle. A null fontStyle is treated as a new default SpreadFontStyle.
    /// </summary>
    public FontEditor(SpreadFontStyle fontStyle)
        : this()
    {
        ApplyFontStyle(fontStyle);
    }

    /// <summary>
    /// Only this constructor sets workbook and attaches the colour picker to it. It then fills the
    /// picker with the standard colour items. When useAlternateStatus is true, a second localized
    /// status text replaces the one LocalizeText set in the chained constructor.
    /// </summary>
    public FontEditor(GrapeCity.Spreadsheet.Workbook workbook, bool useAlternateStatus)
        : this()
    {
        if (useAlternateStatus)
        {
            this.labelStatus.Text = LocalizedText.Localize("FontEditorControl.LabelStatus1");
        }
        this.workbook = workbook;
        this.comboBoxColor.Attach(workbook);
        this.comboBoxColor.GenerateStandardItems(FarPoint.Win.Spread.Controls.ColorPicker.StandardColorSet.FillEffects);
    }

    private void LocalizeText()
    {
        this.labelFont.Text = LocalizedText.Localize("FontEditorControl.LabelFont");
        this.labelStatus.Text = LocalizedText.Localize("FontEditorControl.LabelStatus");
        this.labelFontStyle.Text = LocalizedText.Localize("FontEditorControl.LabelFontStyle");
        this.labelSize.Text = LocalizedText.Localize("FontEditorControl.LabelSize");
        this.labelColor.Text = LocalizedText.Localize("FontEditorControl.LabelColor");
        this.groupBoxEffects.Text = LocalizedText.Localize("FontEditorControl.GroupBoxEffects");
        this.checkBoxUnderline.Text = LocalizedText.Localize("FontEditorControl.Underline");
        this.checkBoxStrikethrough.Text = LocalizedText.Localize("FontEditorControl.Strikethrough");
        this.groupBoxPreview.Text = LocalizedText.Localize("FontEditorControl.GroupPreview");
        this.regularText = LocalizedText.Localize("FontEditorControl.NormalString");
        this.italicText = LocalizedText.Localize("FontEditorControl.ItalicString");
        this.boldText = LocalizedText.Localize("FontEditorControl.BoldString");
        this.boldItalicText = LocalizedText.Localize("FontEditorControl.BoldItalicString");
    }

    /// <summary>
    /// Adds the name of every installed font family. Text typed in the font box is matched against
    /// these names exactly in textBoxChange.
    /// </summary>
    private void FillFontList()
    {
        this.listBoxFont.Items.Clear();
        foreach (FontFamily family in FontFamily.Families)
        {
            this.listBoxFont.Items.Add(family.Name);
        }
    }

    /// <summary>
    /// Alt+C moves focus to the colour picker and is consumed here. Every other key takes the
    /// normal path.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        if (keyData == (Keys.C | Keys.Alt))
        {
            this.ActiveControl = this.comboBoxColor;
            return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    private void FillFontStyleList()
    {
        this.listBoxFontStyle.Items.Clear();
        this.listBoxFontStyle.Items.Add(this.regularText);
        this.listBoxFontStyle.Items.Add(this.italicText);
        this.listBoxFontStyle.Items.Add(this.boldText);
        this.listBoxFontStyle.Items.Add(this.boldItalicText);
    }

    /// <summary>
    /// Returns the current size whatever size is proposed, so a layout that asks for a preferred
    /// size gets back the size the control already has.
    /// </summary>
    public override Size GetPreferredSize(Size proposedSize)
    {
        return this.Size;
    }

    public bool IsFontEnabled
    {
        get { return this.fontEnabled; }
        set { SetFontEnabled(value); }
    }

    /// <summary>
    /// Switches the label, the list and the text box together, and records the state that
    /// IsFontEnabled returns. The style and size setters below follow the same pattern.
    /// </summary>
    private void SetFontEnabled(bool enabled)
    {
        this.labelFont.Enabled = enabled;
        this.listBoxFont.Enabled = enabled;
        this.textBoxFont.Enabled = enabled;
        this.fontEnabled = enabled;
    }

    public bool IsFontStyleEnabled
    {
        get { return this.fontStyleEnabled; }
        set { SetFontStyleEnabled(value); }
    }

    private void SetFontStyleEnabled(bool enabled)
    {
        this.labelFontStyle.Enabled = enabled;
        this.listBoxFontStyle.Enabled = enabled;
        this.textBoxFontStyle.Enabled = enabled;
        this.fontStyleEnabled = enabled;
    }

    public bool IsSizeEnabled
    {
        get { return this.sizeEnabled; }
        set { SetSizeEnabled(value); }
    }

    private void SetSizeEnabled(bool enabled)
    {
        this.labelSize.Enabled = enabled;
        this.listBoxSize.Enabled = enabled;
        this.textBoxSize.Enabled = enabled;
        this.sizeEnabled = enabled;
    }

    /// <summary>
    /// Unlike the other Is...Enabled properties, underline and strikethrough read and write the
    /// check box's Enabled directly, with no separate field.
    /// </summary>
    public bool IsUnderlineEnabled
    {
        get { return this.checkBoxUnderline.Enabled; }
        set { this.checkBoxUnderline.Enabled = value; }
    }

    public bool IsColorEnabled
    {
        get { return this.colorEnabled; }
        set { SetColorEnabled(value); }
    }

    private void SetColorEnabled(bool enabled)
    {
        this.labelColor.Enabled = enabled;
        this.comboBoxColor.Enabled = enabled;
        this.colorEnabled = enabled;
    }

    public bool IsStrikethroughEnabled
    {
        get { return this.checkBoxStrikethrough.Enabled; }
        set { this.checkBoxStrikethrough.Enabled = value; }
    }

    public SpreadFontStyle FontStyle
    {
        get { return GetSpreadFontStyle(); }
        set { ApplyFontStyle(value); }
    }

    /// <summary>
    /// Converts between a System.Drawing colour and the picker's spreadsheet colour. The getter
    /// resolves the picker's colour against workbook, which stays null unless the workbook
    /// constructor was used.
    /// </summary>
    public Color ColorValue
    {
        get { return GrapeCity.Spreadsheet.Win.SCStyleExtensions.ToDrawingColor(this.comboBoxColor.Color, this.workbook); }
        set { this.comboBoxColor.Color = GrapeCity.Spreadsheet.Win.SCStyleExtensions.ToColorData(value); }
    }

    /// <summary>
    /// Handles changes in all three text boxes. The typed text is looked up as an exact item in the
    /// partner list. If it is found, the list selection moves to match, and that list's event
    /// returns early because updating is set. If it is not found, the selection stays as it was.
    /// For example, typing "14" in the size box selects the "14" entry. Typing "15" leaves the list
    /// alone, but the preview still uses 15, because the size is read from the text box.
    /// </summary>
    private void textBoxChange(object sender, EventArgs e)
    {
        if (this.updating)
        {
            return;
        }
        this.updating = true;
        try
        {
            TextBox textBox = (TextBox)sender;
            ListBox listBox = (ListBox)textBox.Tag;
            int index = listBox.Items.IndexOf(textBox.Text);
            if (index >= 0)
            {
                listBox.SelectedIndex = index;
            }
            UpdatePreviewFont();
        }
        finally
        {
            this.updating = false;
        }
    }

    /// <summary>
    /// Copies the list's selected item into the partner text box. When the selection is cleared,
    /// SelectedItem is null and the text box becomes empty.
    /// </summary>
    private void listBoxChange(object sender, EventArgs e)
    {
        if (this.updating)
        {
            return;
        }
        this.updating = true;
        try
        {
            ListBox listBox = (ListBox)sender;
            TextBox textBox = (TextBox)listBox.Tag;
            textBox.Text = (string)listBox.SelectedItem;
            UpdatePreviewFont();
        }
        finally
        {
            this.updating = false;
        }
    }

    /// <summary>
    /// Builds a SpreadFontStyle from the controls. A selected index outside 0 to 3, such as -1 for
    /// no selection, leaves the style part NotSet. An Indeterminate check box leaves its part
    /// NotSet too.
    /// </summary>
    private SpreadFontStyle GetSpreadFontStyle()
    {
        RegularBoldItalicFontStyle regularBoldItalic = RegularBoldItalicFontStyle.NotSet;
        StrikeoutFontStyle strikeout = StrikeoutFontStyle.NotSet;
        UnderlineFontStyle underline = UnderlineFontStyle.NotSet;

        switch (this.listBoxFontStyle.SelectedIndex)
        {
            case RegularIndex:
                regularBoldItalic = RegularBoldItalicFontStyle.Regular;
                break;
            case ItalicIndex:
                regularBoldItalic = RegularBoldItalicFontStyle.Italic;
                break;
            case BoldIndex:
                regularBoldItalic = RegularBoldItalicFontStyle.Bold;
                break;
            case BoldItalicIndex:
                regularBoldItalic = RegularBoldItalicFontStyle.BoldItalic;
                break;
        }

        switch (this.checkBoxStrikethrough.CheckState)
        {
            case CheckState.Unchecked:
                strikeout = StrikeoutFontStyle.None;
                break;
            case CheckState.Checked:
                strikeout = StrikeoutFontStyle.Strikeout;
                break;
        }

        switch (this.checkBoxUnderline.CheckState)
        {
            case CheckState.Unchecked:
                underline = UnderlineFontStyle.None;
                break;
            case CheckState.Checked:
                underline = UnderlineFontStyle.Underline;
                break;
        }

        return new SpreadFontStyle(regularBoldItalic, strikeout, underline);
    }

    /// <summary>
    /// Does the reverse of GetSpreadFontStyle. Any value other than the named ones becomes
    /// Indeterminate, or no selection (-1) for the style list. Setting a new SelectedIndex raises
    /// SelectedIndexChanged, so listBoxChange copies the style name into its text box and refreshes
    /// the preview.
    /// </summary>
    private void ApplyFontStyle(SpreadFontStyle fontStyle)
    {
        if (fontStyle == null)
        {
            fontStyle = new SpreadFontStyle();
        }

        switch (fontStyle.Underline)
        {
            case UnderlineFontStyle.Underline:
                this.checkBoxUnderline.CheckState = CheckState.Checked;
                break;
            case UnderlineFontStyle.None:
                this.checkBoxUnderline.CheckState = CheckState.Unchecked;
                break;
            default:
                this.checkBoxUnderline.CheckState = CheckState.Indeterminate;
                break;
        }

        switch (fontStyle.Strikeout)
        {
            case StrikeoutFontStyle.Strikeout:
                this.checkBoxStrikethrough.CheckState = CheckState.Checked;
                break;
            case StrikeoutFontStyle.None:
                this.checkBoxStrikethrough.CheckState = CheckState.Unchecked;
                break;
            default:
                this.checkBoxStrikethrough.CheckState = CheckState.Indeterminate;
                break;
        }

        switch (fontStyle.RegularBoldItalic)
        {
            case RegularBoldItalicFontStyle.Regular:
                this.listBoxFontStyle.SelectedIndex = RegularIndex;
                break;
            case RegularBoldItalicFontStyle.Bold:
                this.listBoxFontStyle.SelectedIndex = BoldIndex;
                break;
            case RegularBoldItalicFontStyle.Italic:
                this.listBoxFontStyle.SelectedIndex = ItalicIndex;
                break;
            case RegularBoldItalicFontStyle.BoldItalic:
                this.listBoxFontStyle.SelectedIndex = BoldItalicIndex;
                break;
            default:
                this.listBoxFontStyle.SelectedIndex = -1;
                break;
        }
    }

    /// <summary>
    /// Rebuilds previewFont from the current selections, disposing the previous font first. The
    /// style comes from the list selection and the check boxes, not from the style text box.
    /// </summary>
    private void UpdatePreviewFont()
    {
        if (this.previewFont != null)
        {
            this.previewFont.Dispose();
        }

        System.Drawing.FontStyle drawingStyle = GetSpreadFontStyle().GetWindowFontSyle();
        string familyName;
        // With no font selected, the preview falls back to Arial.
        if (this.listBoxFont.SelectedIndex >= 0 && this.listBoxFont.SelectedIndex < this.listBoxFont.Items.Count)
        {
            familyName = (string)this.listBoxFont.SelectedItem;
        }
        else
        {
            familyName = "Arial";
        }

        int size;
        // A size that is not a positive integer falls back to 12. For example, "10.5" fails
        // int.TryParse and gives 12, "0" gives 12, and "24" gives 24.
        if (!int.TryParse(this.textBoxSize.Text, out size) || size <= 0)
        {
            size = 12;
        }

        this.previewFont = new Font(familyName, (float)size, drawingStyle);
        this.panelPreview.Invalidate();
    }

    private void panelPreview_Paint(object sender, PaintEventArgs e)
    {
        // The font is created lazily on the first paint if no selection change has built it yet.
        if (this.previewFont == null)
        {
            UpdatePreviewFont();
        }

        StringFormat format = new StringFormat(StringFormatFlags.NoWrap);
        format.Alignment = StringAlignment.Center;
        format.LineAlignment = StringAlignment.Center;

        // A picker colour with no defined value draws in black. Any other colour is resolved to a
        // drawing colour against workbook.
        Color textColor = this.comboBoxColor.Color.IsNoDefinedColor()
            ? Color.Black
            : GrapeCity.Spreadsheet.Win.SCStyleExtensions.ToDrawingColor(this.comboBoxColor.Color, this.workbook);
        Brush brush = new SolidBrush(textColor);
        // The sample is centred on one line in the clip rectangle, which is the whole panel after
        // an Invalidate.
        RectangleF bounds = e.ClipRectangle;
        e.Graphics.DrawString(PreviewText, this.previewFont, brush, bounds, format);
        brush.Dispose();
        format.Dispose();
    }

    /// <summary>
    /// Both effect check boxes share this handler. Their states reach the font through
    /// GetSpreadFontStyle.
    /// </summary>
    private void checkBoxEffects_CheckedChanged(object sender, EventArgs e)
    {
        UpdatePreviewFont();
    }

    /// <summary>
    /// Uses the workbook from the workbook constructor and expects its active sheet to be a
    /// SpreadWorksheet2, because the cast below needs that type. The picked colour is added
    /// to the picker's recent list, then copied to the spread so other pickers share it.
    /// </summary>
    private void OnColorSelected(object sender, QueryValueEventArgs e)
    {
        FarPoint.Win.Spread.Controls.ColorPicker picker = (FarPoint.Win.Spread.Controls.ColorPicker)sender;
        picker.AddRecentSelectedColor((GrapeCity.Spreadsheet.Color)e.Result);
        ((SpreadWorksheet2)this.workbook.ActiveSheet).SheetView.GetFirstOwnerSpread().ColorPalette = picker.RecentColors;
        // Repaints so the sample text shows the newly picked colour.
        this.panelPreview.Invalidate();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (myComponents != null))
        {
            this.Font.Dispose();
            myComponents.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.Font = new Font("Meiryo UI", 9f);
        this.textBoxFont = new System.Windows.Forms.TextBox();
        this.labelFont = new System.Windows.Forms.Label();
        this.listBoxFont = new System.Windows.Forms.ListBox();
        this.labelFontStyle = new System.Windows.Forms.Label();
        this.textBoxFontStyle = new System.Windows.Forms.TextBox();
        this.listBoxFontStyle = new System.Windows.Forms.ListBox();
        this.labelSize = new System.Windows.Forms.Label();
        this.textBoxSize = new System.Windows.Forms.TextBox();
        this.listBoxSize = new System.Windows.Forms.ListBox();
        this.labelColor = new System.Windows.Forms.Label();
        this.comboBoxColor = new FarPoint.Win.Spread.Controls.ColorPicker();
        this.groupBoxEffects = new System.Windows.Forms.GroupBox();
        this.checkBoxUnderline = new System.Windows.Forms.CheckBox();
        this.checkBoxStrikethrough = new System.Windows.Forms.CheckBox();
        this.groupBoxPreview = new System.Windows.Forms.GroupBox();
        this.panelPreview = new System.Windows.Forms.Panel();
        this.labelStatus = new System.Windows.Forms.Label();
        this.groupBoxEffects.SuspendLayout();
        this.groupBoxPreview.SuspendLayout();
        this.SuspendLayout();
        // 
        // textBoxFont
        // 
        this.textBoxFont.Location = new System.Drawing.Point(6, 25);
        this.textBoxFont.Name = "textBoxFont";
        this.textBoxFont.Size = new System.Drawing.Size(244, 20);
        this.textBoxFont.TabIndex = 1;
        this.textBoxFont.TextChanged += new System.EventHandler(this.textBoxChange);
        // 
        // labelFont
        // 
        this.labelFont.AutoSize = true;
        this.labelFont.Location = new System.Drawing.Point(3, 9);
        this.labelFont.Name = "labelFont";
        this.labelFont.Size = new System.Drawing.Size(31, 13);
        this.labelFont.TabIndex = 0;
        this.labelFont.Text = "&Font:";
        // 
        // listBoxFont
        // 
        this.listBoxFont.FormattingEnabled = true;
        this.listBoxFont.Location = new System.Drawing.Point(6, 45);
        this.listBoxFont.Name = "listBoxFont";
        this.listBoxFont.Size = new System.Drawing.Size(244, 82);
        this.listBoxFont.TabIndex = 2;
        this.listBoxFont.SelectedIndexChanged += new System.EventHandler(this.listBoxChange);
        // 
        // labelFontStyle
        // 
        this.labelFontStyle.AutoSize = true;
        this.labelFontStyle.Location = new System.Drawing.Point(257, 9);
        this.labelFontStyle.Name = "labelFontStyle";
        this.labelFontStyle.Size = new System.Drawing.Size(55, 13);
        this.labelFontStyle.TabIndex = 3;
        this.labelFontStyle.Text = "F&ont style:";
        // 
        // textBoxFontStyle
        // 
        this.textBoxFontStyle.Location = new System.Drawing.Point(260, 25);
        this.textBoxFontStyle.Name = "textBoxFontStyle";
        this.textBoxFontStyle.Size = new System.Drawing.Size(117, 20);
        this.textBoxFontStyle.TabIndex = 4;
        this.textBoxFontStyle.TextChanged += new System.EventHandler(this.textBoxChange);
        // 
        // listBoxFontStyle
        // 
        this.listBoxFontStyle.FormattingEnabled = true;
        this.listBoxFontStyle.Location = new System.Drawing.Point(260, 45);
        this.listBoxFontStyle.Name = "listBoxFontStyle";
        this.listBoxFontStyle.Size = new System.Drawing.Size(117, 82);
        this.listBoxFontStyle.TabIndex = 5;
        this.listBoxFontStyle.SelectedIndexChanged += new System.EventHandler(this.listBoxChange);
        // 
        // labelSize
        // 
        this.labelSize.AutoSize = true;
        this.labelSize.Location = new System.Drawing.Point(384, 9);
        this.labelSize.Name = "labelSize";
        this.labelSize.Size = new System.Drawing.Size(30, 13);
        this.labelSize.TabIndex = 6;
        this.labelSize.Text = "&Size:";
        // 
        // textBoxSize
        // 
        this.textBoxSize.Location = new System.Drawing.Point(384, 25);
        this.textBoxSize.Name = "textBoxSize";
        this.textBoxSize.Size = new System.Drawing.Size(99, 20);
        this.textBoxSize.TabIndex = 7;
        this.textBoxSize.TextChanged += new System.EventHandler(this.textBoxChange);
        // 
        // listBoxSize
        // 
        this.listBoxSize.FormattingEnabled = true;
        this.listBoxSize.Items.AddRange(new object[] {
        "8",
        "9",
        "10",
        "11",
        "12",
        "14",
        "16",
        "18",
        "20",
        "22",
        "24",
        "26",
        "28",
        "36",
        "48",
        "72"});
        this.listBoxSize.Location = new System.Drawing.Point(384, 45);
        this.listBoxSize.Name = "listBoxSize";
        this.listBoxSize.Size = new System.Drawing.Size(99, 82);
        this.listBoxSize.TabIndex = 8;
        this.listBoxSize.SelectedIndexChanged += new System.EventHandler(this.listBoxChange);
        // 
        // labelColor
        // 
        this.labelColor.AutoSize = true;
        this.labelColor.Location = new System.Drawing.Point(3, 225);
        this.labelColor.Name = "labelColor";
        this.labelColor.Size = new System.Drawing.Size(34, 13);
        this.labelColor.TabIndex = 11;
        this.labelColor.Text = "&Color:";
        // 
        // comboBoxColor
        // 
        this.comboBoxColor.Location = new System.Drawing.Point(62, 225);
        this.comboBoxColor.Name = "comboBoxColor";
        this.comboBoxColor.Size = new System.Drawing.Size(117, 21);
        this.comboBoxColor.TabIndex = 12;
        this.comboBoxColor.ColorSelected += new FarPoint.Win.Spread.QueryValueHandler(this.OnColorSelected);
        // 
        // groupBoxEffects
        // 
        this.groupBoxEffects.Controls.Add(this.checkBoxUnderline);
        this.groupBoxEffects.Controls.Add(this.checkBoxStrikethrough);
        this.groupBoxEffects.Location = new System.Drawing.Point(6, 145);
        this.groupBoxEffects.Name = "groupBoxEffects";
        this.groupBoxEffects.Size = new System.Drawing.Size(244, 70);
        this.groupBoxEffects.TabIndex = 9;
        this.groupBoxEffects.TabStop = false;
        this.groupBoxEffects.Text = "Effects";
        // 
        // checkBoxUnderline
        // 
        this.checkBoxUnderline.AutoSize = true;
        this.checkBoxUnderline.CheckState = System.Windows.Forms.CheckState.Indeterminate;
        this.checkBoxUnderline.Location = new System.Drawing.Point(6, 43);
        this.checkBoxUnderline.Name = "checkBoxUnderline";
        this.checkBoxUnderline.Size = new System.Drawing.Size(71, 17);
        this.checkBoxUnderline.TabIndex = 1;
        this.checkBoxUnderline.Text = "&Underline";
        this.checkBoxUnderline.ThreeState = true;
        this.checkBoxUnderline.UseVisualStyleBackColor = true;
        this.checkBoxUnderline.CheckedChanged += new System.EventHandler(this.checkBoxEffects_CheckedChanged);
        // 
        // checkBoxStrikethrough
        // 
        this.checkBoxStrikethrough.AutoSize = true;
        this.checkBoxStrikethrough.CheckState = System.Windows.Forms.CheckState.Indeterminate;
        this.checkBoxStrikethrough.Location = new System.Drawing.Point(6, 19);
        this.checkBoxStrikethrough.Name = "checkBoxStrikethrough";
        this.checkBoxStrikethrough.Size = new System.Drawing.Size(89, 17);
        this.checkBoxStrikethrough.TabIndex = 0;
        this.checkBoxStrikethrough.Text = "Stri&kethrough";
        this.checkBoxStrikethrough.ThreeState = true;
        this.checkBoxStrikethrough.UseVisualStyleBackColor = true;
        this.checkBoxStrikethrough.CheckedChanged += new System.EventHandler(this.checkBoxEffects_CheckedChanged);
        // 
        // groupBoxPreview
        // 
        this.groupBoxPreview.Controls.Add(this.panelPreview);
        this.groupBoxPreview.Location = new System.Drawing.Point(260, 145);
        this.groupBoxPreview.Name = "groupBoxPreview";
        this.groupBoxPreview.Size = new System.Drawing.Size(222, 97);
        this.groupBoxPreview.TabIndex = 10;
        this.groupBoxPreview.TabStop = false;
        this.groupBoxPreview.Text = "Preview";
        // 
        // panelPreview
        // 
        this.panelPreview.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.panelPreview.Location = new System.Drawing.Point(6, 19);
        this.panelPreview.Name = "panelPreview";
        this.panelPreview.Size = new System.Drawing.Size(210, 72);
        this.panelPreview.TabIndex = 0;
        this.panelPreview.Paint += new System.Windows.Forms.PaintEventHandler(this.panelPreview_Paint);
        // 
        // labelStatus
        // 
        this.labelStatus.AutoSize = true;
        this.labelStatus.Location = new System.Drawing.Point(3, 260);
        this.labelStatus.Name = "labelStatus";
        this.labelStatus.Size = new System.Drawing.Size(402, 13);
        this.labelStatus.TabIndex = 13;
        this.labelStatus.Text = "For Conditional Formatting you can set FonStyle, Underline, Color, and Strikethou" +
            "gh.";
        // 
        // FontEditor
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.Controls.Add(this.labelStatus);
        this.Controls.Add(this.groupBoxPreview);
        this.Controls.Add(this.groupBoxEffects);
        this.Controls.Add(this.comboBoxColor);
        this.Controls.Add(this.labelColor);
        this.Controls.Add(this.listBoxSize);
        this.Controls.Add(this.textBoxSize);
        this.Controls.Add(this.labelSize);
        this.Controls.Add(this.listBoxFontStyle);
        this.Controls.Add(this.textBoxFontStyle);
        this.Controls.Add(this.labelFontStyle);
        this.Controls.Add(this.listBoxFont);
        this.Controls.Add(this.labelFont);
        this.Controls.Add(this.textBoxFont);
        this.Name = "FontEditorControl";
        this.Size = new System.Drawing.Size(498, 298);
        this.groupBoxEffects.ResumeLayout(false);
        this.groupBoxEffects.PerformLayout();
        this.groupBoxPreview.ResumeLayout(false);
        this.ResumeLayout(false);
        this.PerformLayout();

    }
    #endregion
}
