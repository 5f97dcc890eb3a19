/*
 * Runs a Windows Forms dialog in one of three modes, chosen by the dialogMode byte set at
 * construction: formatting a range of cells, editing a bare number format, or editing a cell
 * comment's shape and font. The constructors build the tab pages for their mode. ShowDialog then
 * runs LoadData, which fills each attached editor from the range, the passed StyleFormat or the
 * note, and only afterwards wires the event handlers. While the dialog is open, OnTabDeselecting
 * validates the page being left and OnSelectedTabChanged records the active tab on the owning
 * RalraNo. Closing with OK runs ApplyChanges, which writes into the StyleFormat, executes one
 * undoable command, or cancels the close when an editor rejects its input.
 */
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.UI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ICellType = FarPoint.Win.Spread.CellType.ICellType;
using Color = GrapeCity.Spreadsheet.Color;
using Font = GrapeCity.Spreadsheet.Font;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Edits stay inside the editor controls while the dialog is open. Nothing in the sheet, the
    /// note or the passed style changes until ApplyChanges succeeds on an OK close.
    /// </summary>
    public class FormatCells : System.Windows.Forms.Form
    {
        /// <summary>
        /// Names the pages a caller can request. AddTab maps ten of these values to pages and adds
        /// nothing for AltText or Control. In comment mode, the shape pages stand in for Alignment
        /// and Protection.
        /// </summary>
        public enum FormatCellsTab
        {
            Number,
            Alignment,
            Font,
            Border,
            Fill,
            Protection,
            Properties,
            Margins,
            Size,
            ColorsLines,
            AltText,
            Control
        }

        /// <summary>
        /// These are the three dialogMode values. IsCellsMode, IsNumberFormatMode and IsCommentMode
        /// test for them, and LoadData, OnTabDeselecting and ApplyChanges branch on those tests.
        /// </summary>
        private const byte DialogCells = 0;

        private const byte DialogNumberFormat = 1;

        private const byte DialogComment = 2;

        /// <summary>
        /// Created on the first TryGetNumberFormatCategory call with a null owner form. Every later
        /// call reuses it, across all dialog instances.
        /// </summary>
        private static global::NumberFormatTab sharedNumberEditor;

        private ColorsLinesControl colorsLinesControl;

        private SizeControl sizeControl;

        private PropertiesControl propertiesControl;

        private MarginsTab marginsTab;

        private FormControlAlignmentTab formControlAlignmentTab;

        /// <summary>
        /// Holds one of DialogCells, DialogNumberFormat or DialogComment. A constructor that does
        /// not set it leaves the default zero, which is the cells mode.
        /// </summary>
        private byte dialogMode;

        /// <summary>
        /// The comment shape edited in comment mode. The dialog's own tabs write into a clone of
        /// it, and both the note and the clone go to one command.
        /// </summary>
        private CellNote cellNote;

        /// <summary>
        /// When true in cells mode, LoadData loads none of the range's values. Only alignment and
        /// protection are loaded, from empty defaults and the style's protection.
        /// </summary>
        private bool isRangeFormat;

        /// <summary>
        /// Set by the comment constructor. When true, only the Font page is built and ApplyChanges
        /// skips the shape command path.
        /// </summary>
        private bool fontOnly;

        /// <summary>
        /// Passed to the border editor in number-format mode only; the range path of LoadData
        /// always passes true.
        /// </summary>
        private bool borderOption;

        private bool showNormalFont;

        /// <summary>
        /// The cell kind the editors work against. Writing the CurrentCellKind property refreshes
        /// the editors; writing this field does not.
        /// </summary>
        private FormatCells.CellKind? currentCellKind;

        /// <summary>
        /// In this file it is set only by LoadData's range branch, together with currentCellKind.
        /// Later changes through CurrentCellKind leave it as loaded.
        /// </summary>
        private FormatCells.CellKind? originalCellKind;

        /// <summary>
        /// The cell type GetCellKind found for the range's common style, or null when the style
        /// carries none.
        /// </summary>
        private ICellType activeCellType;

        private FormatCells.FormatCellsTab selectedTab;

        private string[] tabLabels;

        /// <summary>
        /// The selection edited in cells mode. It is null when the dialog was built from a
        /// StyleFormat, and LoadData then edits that style instead.
        /// </summary>
        private IRange cells;

        /// <summary>
        /// The sample value shown by the number editor in number-format mode.
        /// </summary>
        private object cellValue;

        private Worksheet worksheet;

        /// <summary>
        /// The style loaded into the editors when there is no range. In cells mode, ApplyChanges
        /// replaces it with the style it applied.
        /// </summary>
        private StyleFormat styleFormat;

        /// <summary>
        /// The gradient handed to the fill editor. In number-format mode, ApplyChanges replaces it,
        /// and isGradientFill records whether the chosen fill was a gradient.
        /// </summary>
        internal GradientFillEffect gradientFill;

        internal bool isGradientFill;

        /// <summary>
        /// Flags for the format groups changed by the last successful OK in cells mode.
        /// ApplyChanges resets it to None at the start of that pass.
        /// </summary>
        private StyleFormatApplyment formatModification;

        /// <summary>
        /// The shape pages below are created only by the comment constructor when fontOnly is
        /// false; otherwise they stay null.
        /// </summary>
        private TabPage tabPageProperties;

        private TabPage tabPageShapeProtection;

        private TabPage tabPageMargins;

        private TabPage tabPageShapeAlignment;

        private TabPage tabPageSize;

        private TabPage tabPageColorsLines;

        private IContainer components;

        private TableLayoutPanel tableLayoutPanel;

        private TabControl tabControl;

        private System.Windows.Forms.Button okButton;

        private System.Windows.Forms.Button cancelButton;

        private TabPage tabPageNumber;

        private TabPage tabPageAlignment;

        private TabPage tabPageFont;

        private TabPage tabPageBorder;

        private TabPage tabPageFill;

        private TabPage tabPageProtection;

        private FontEditorControl fontEditorControl;

        private BorderEditorControl2 borderEditorControl;

        private FillColorEditor fillColorControl;

        private AlignmentEditorControl alignmentEditorControl;

        private global::NumberFormatTab numberEditorControl;

        private ProtectionEditorControl protectionEditorControl;

        internal bool IsRangeFormat
        {
            get { return this.isRangeFormat; }
            set { this.isRangeFormat = value; }
        }

        public bool ShowNormalFont
        {
            get { return this.showNormalFont; }
            set { this.showNormalFont = value; }
        }

        /// <summary>
        /// Setting this property also refreshes the number, alignment, font and fill editors whose
        /// pages are shown, so they follow the new cell kind.
        /// </summary>
        internal FormatCells.CellKind? CurrentCellKind
        {
            get { return this.currentCellKind; }
            set
            {
                this.currentCellKind = value;
                RefreshEditors();
            }
        }

        internal FormatCells.CellKind? OriginalCellKind
        {
            get { return this.originalCellKind; }
            set { this.originalCellKind = value; }
        }

        internal ICellType ActiveCellType
        {
            get { return this.activeCellType; }
            set { this.activeCellType = value; }
        }

        /// <summary>
        /// Clears the display tabs.
        /// </summary>
        public void ClearTabs()
        {
            // Only detaches the pages from the control. The TabPage fields and their editors
            // remain and can be added back with AddTab.
            this.tabControl.TabPages.Clear();
        }

        /// <summary>
        /// Adds the display tab.
        /// </summary>
        /// <param name="tab">The tab.</param>
        public void AddTab(FormatCells.FormatCellsTab tab)
        {
            // Pages are appended in call order, so the caller decides the tab order. AltText,
            // Control and any other value add nothing. The shape pages exist only in comment mode
            // with fontOnly false.
            switch (tab)
            {
                case FormatCells.FormatCellsTab.Number:
                    this.tabControl.TabPages.Add(this.tabPageNumber);
                    return;
                case FormatCells.FormatCellsTab.Alignment:
                    this.tabControl.TabPages.Add(this.tabPageAlignment);
                    return;
                case FormatCells.FormatCellsTab.Font:
                    this.tabControl.TabPages.Add(this.tabPageFont);
                    return;
                case FormatCells.FormatCellsTab.Border:
                    this.tabControl.TabPages.Add(this.tabPageBorder);
                    return;
                case FormatCells.FormatCellsTab.Fill:
                    this.tabControl.TabPages.Add(this.tabPageFill);
                    return;
                case FormatCells.FormatCellsTab.Protection:
                    this.tabControl.TabPages.Add(this.tabPageProtection);
                    return;
                case FormatCells.FormatCellsTab.Properties:
                    this.tabControl.TabPages.Add(this.tabPageProperties);
                    return;
                case FormatCells.FormatCellsTab.Margins:
                    this.tabControl.TabPages.Add(this.tabPageMargins);
                    return;
                case FormatCells.FormatCellsTab.Size:
                    this.tabControl.TabPages.Add(this.tabPageSize);
                    return;
                case FormatCells.FormatCellsTab.ColorsLines:
                    this.tabControl.TabPages.Add(this.tabPageColorsLines);
                    return;
            }
        }

        internal void SetFontEditor(
          Worksheet sheet,
          Font font,
          bool? fontApply)
        {
            // Lets code outside the dialog load a font and its apply state straight into the font
            // editor, without going through LoadData.
            this.fontEditorControl.LoadFontState(sheet, font, fontApply);
        }

        /// <summary>
        /// The selected tab.
        /// </summary>
        public FormatCells.FormatCellsTab SelectedTab
        {
            get { return selectedTab; }
        }

        /// <summary>
        /// The style format.
        /// </summary>
        public StyleFormat StyleFormat
        {
            get { return this.styleFormat; }
        }

        public StyleFormatApplyment FormatModification
        {
            get { return this.formatModification; }
            internal set { this.formatModification = value; }
        }

        /// <summary>
        /// Maps selectedTab to a page, with one mapping per mode. Comment mode uses the shape pages
        /// and falls back to Font; the other modes fall back to Number. LoadData calls this once,
        /// after the editors are loaded.
        /// </summary>
        private void SelectInitialTab()
        {
            if (this.IsCommentMode)
            {
                // Number, Border and Fill have no page in comment mode, so a request for them
                // lands on the Font page.
                switch (selectedTab)
                {
                    case FormatCells.FormatCellsTab.Alignment:
                        this.tabControl.SelectedTab = this.tabPageShapeAlignment;
                        break;
                    case FormatCells.FormatCellsTab.Protection:
                        this.tabControl.SelectedTab = this.tabPageShapeProtection;
                        break;
                    case FormatCells.FormatCellsTab.Properties:
                        this.tabControl.SelectedTab = this.tabPageProperties;
                        break;
                    case FormatCells.FormatCellsTab.Margins:
                        this.tabControl.SelectedTab = this.tabPageMargins;
                        break;
                    case FormatCells.FormatCellsTab.Size:
                        this.tabControl.SelectedTab = this.tabPageSize;
                        break;
                    case FormatCells.FormatCellsTab.ColorsLines:
                        this.tabControl.SelectedTab = this.tabPageColorsLines;
                        break;

                    default:
                        this.tabControl.SelectedTab = this.tabPageFont;
                        break;
                }
            }
            else
            {
                // Properties, Margins, Size and ColorsLines have no page outside comment mode, so
                // a request for them falls to the Number page.
                switch (selectedTab)
                {
                    case FormatCells.FormatCellsTab.Alignment:
                        this.tabControl.SelectedTab = this.tabPageAlignment;
                        break;
                    case FormatCells.FormatCellsTab.Font:
                        this.tabControl.SelectedTab = this.tabPageFont;
                        break;
                    case FormatCells.FormatCellsTab.Border:
                        this.tabControl.SelectedTab = this.tabPageBorder;
                        break;
                    case FormatCells.FormatCellsTab.Fill:
                        this.tabControl.SelectedTab = this.tabPageFill;
                        break;
                    case FormatCells.FormatCellsTab.Protection:
                        this.tabControl.SelectedTab = this.tabPageProtection;
                        break;
                    default:
                        this.tabControl.SelectedTab = this.tabPageNumber;
                        break;
                }
            }

            // The requested tab is stored as the spread's last tab, even when a fallback chose a
            // different page.
            if (this.Spread != null)
            {
                this.Spread.LastFormatCellsTab = selectedTab;
            }
        }

        /// <summary>
        /// Reverses SelectInitialTab. Both alignment pages map to Alignment and both protection
        /// pages map to Protection. A null or unknown selection gives Number.
        /// </summary>
        private FormatCells.FormatCellsTab GetCurrentTab()
        {
            TabPage obj = this.tabControl.SelectedTab;

            if (object.ReferenceEquals(obj, this.tabPageFill))
                return FormatCells.FormatCellsTab.Fill;

            if (object.ReferenceEquals(obj, this.tabPageAlignment) || object.ReferenceEquals(obj, this.tabPageShapeAlignment))
                return FormatCells.FormatCellsTab.Alignment;

            if (object.ReferenceEquals(obj, this.tabPageFont))
                return FormatCells.FormatCellsTab.Font;

            if (object.ReferenceEquals(obj, this.tabPageBorder))
                return FormatCells.FormatCellsTab.Border;

            if (object.ReferenceEquals(obj, this.tabPageProtection) || object.ReferenceEquals(obj, this.tabPageShapeProtection))
                return FormatCells.FormatCellsTab.Protection;

            if (object.ReferenceEquals(obj, this.tabPageProperties))
                return FormatCells.FormatCellsTab.Properties;

            if (object.ReferenceEquals(obj, this.tabPageMargins))
                return FormatCells.FormatCellsTab.Margins;

            if (object.ReferenceEquals(obj, this.tabPageSize))
                return FormatCells.FormatCellsTab.Size;

            if (object.ReferenceEquals(obj, this.tabPageColorsLines))
                return FormatCells.FormatCellsTab.ColorsLines;

            return FormatCells.FormatCellsTab.Number;
        }

        internal string[] TabLabels
        {
            get { return this.tabLabels; }
            set { this.tabLabels = value; }
        }

        /// <summary>
        /// Chains with mode zero, so this dialog runs in cells mode over styleFormat with no range.
        /// The NumberFormat factory switches it to number-format mode afterwards.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public FormatCells(
          StyleFormat styleFormat,
          IWorksheet worksheet,
          object cellValue,
          FormatCells.FormatCellsTab activeTab = FormatCells.FormatCellsTab.Number)
          : this(0, worksheet)
        {
            this.styleFormat = styleFormat;
            this.cellValue = cellValue;
            this.fontEditorControl.Dock = DockStyle.Fill;
            UpdateTabItemSize();
            selectedTab = activeTab;
        }

        private ComponentResourceManager resources = new ComponentResourceManager(typeof(FormatCells));

        /// <summary>
        /// Initializes a new instance of the <see cref="FormatCells"/> class.
        /// </summary>
        /// <param name="styleFormat">The style format.</param>
        /// <param name="gradientFillEffect">The gradient fill effect.</param>
        /// <param name="worksheet">The worksheet.</param>
        /// <param name="activeTab">The active tab.</param>
        /// <param name="useLocalizer">if set to <c>true</c>, the texts are taken from the localizer.</param>
        internal FormatCells(
          StyleFormat styleFormat,
          GradientFillEffect gradientFillEffect,
          IWorksheet worksheet,
          FormatCells.FormatCellsTab activeTab = FormatCells.FormatCellsTab.Number,
          bool useLocalizer = false)
        {
            // dialogMode is not set here, so it keeps zero and the dialog runs in cells mode over
            // styleFormat with no range.
            this.worksheet = ((Worksheet)worksheet);
            // InitializeComponent must run before LocalizeTexts, which writes to the buttons and
            // pages it creates.
            this.InitializeComponent();
            this.LocalizeTexts(useLocalizer);
            this.showNormalFont = true;
            // The field is written instead of the property, so no editor refresh runs before any
            // data is loaded.
            this.currentCellKind = new FormatCells.CellKind?(FormatCells.CellKind.None);
            this.styleFormat = styleFormat;
            this.gradientFill = gradientFillEffect;
            this.fontEditorControl.Dock = DockStyle.Fill;
            this.UpdateTabItemSize();
            this.selectedTab = activeTab;
        }

        /// <summary>
        /// Sets the button, caption and page texts. Only the Cancel, OK, caption and Font texts can
        /// come from the Localizer, each with a resource string as its default. The other five page
        /// titles always come from resources.
        /// </summary>
        private void LocalizeTexts(
          bool useLocalizer = false)
        {
            if (!useLocalizer)
            {
                this.cancelButton.Text = this.resources.GetString("btCancel.Text");
                this.okButton.Text = this.resources.GetString("btOK.Text");
                this.Text = this.resources.GetString("$this.Text");
                this.tabPageFont.Text = this.resources.GetString("tabPageFont.Text");
            }
            else
            {
                this.cancelButton.Text = Localizer.Instance.GetLocalizedText(this, "FormatCells.Cancel", this.resources.GetString("btCancel.Text"));
                this.okButton.Text = Localizer.Instance.GetLocalizedText(this, "FormatCells.OK", this.resources.GetString("btOK.Text"));
                this.Text = Localizer.Instance.GetLocalizedText(this, "FormatCells.Caption", this.resources.GetString("tabPageFont.Text"));
                this.tabPageFont.Text = Localizer.Instance.GetLocalizedText(this, "FormatCells.Font", this.Text);
            }
            this.tabPageNumber.Text = this.resources.GetString("tabPageNumber.Text");
            this.tabPageAlignment.Text = this.resources.GetString("tabPageAlignment.Text");
            this.tabPageBorder.Text = this.resources.GetString("tabPageBorder.Text");
            this.tabPageFill.Text = this.resources.GetString("tabPageFill.Text");
            this.tabPageProtection.Text = this.resources.GetString("tabPageProtection.Text");
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FormatCells"/> class.
        /// </summary>
        /// <param name="styleFormat">The style format.</param>
        /// <param name="gradientFillEffect">The gradient fill effect.</param>
        /// <param name="cellValue">The cell value.</param>
        /// <param name="worksheet">The worksheet.</param>
        /// <param name="activeTab">The active tab.</param>
        /// <param name="showNumberTab">if set to <c>false</c>, the number tab is removed.</param>
        /// <param name="borderOption">The option passed to the border editor.</param>
        internal FormatCells(
          StyleFormat styleFormat,
          GradientFillEffect gradientFillEffect,
          object cellValue,
          IWorksheet worksheet,
          FormatCells.FormatCellsTab activeTab = FormatCells.FormatCellsTab.Number,
          bool showNumberTab = true,
          bool borderOption = true)
        {
            // Number-format mode that edits a StyleFormat rather than cells. Protection and
            // Alignment are always removed here, and Number is removed only when showNumberTab is
            // false.
            this.dialogMode = DialogNumberFormat;
            this.worksheet = ((Worksheet)worksheet);
            this.InitializeComponent();
            this.LocalizeTexts(false);
            this.showNormalFont = true;
            this.borderOption = borderOption;
            if (!showNumberTab)
                this.tabControl.TabPages.Remove(this.tabPageNumber);
            this.tabControl.TabPages.Remove(this.tabPageProtection);
            this.tabControl.TabPages.Remove(this.tabPageAlignment);
            this.styleFormat = styleFormat;
            this.gradientFill = gradientFillEffect;
            this.cellValue = cellValue;
            this.fontEditorControl.Dock = DockStyle.Fill;
            // The font and size choices are disabled in this mode, so only the font editor's other
            // settings can change.
            this.fontEditorControl.SetFontEnabled(false);
            this.fontEditorControl.SetSizeEnabled(false);
            UpdateTabItemSize();
            selectedTab = activeTab;
        }

        internal FormatCells(
          IWorksheet worksheet,
          CellNote note,
          bool fontOnly,
          FormatCells.FormatCellsTab activeTab = FormatCells.FormatCellsTab.Number)
          : this(DialogComment, worksheet)
        {
            // Comment mode: the chained constructor builds the cell pages, and this body swaps
            // them for shape pages built around the note.
            this.cellNote = note;
            this.showNormalFont = true;
            // All six cell pages are removed first. Font is added back below so that it sits
            // between Margins and the shape Alignment page, giving the order Properties,
            // Protection, Margins, Font, Alignment, Size, ColorsLines.
            this.tabControl.Controls.Remove(this.tabPageNumber);
            this.tabControl.Controls.Remove(this.tabPageBorder);
            this.tabControl.Controls.Remove(this.tabPageFill);
            this.tabControl.Controls.Remove(this.tabPageAlignment);
            this.tabControl.Controls.Remove(this.tabPageProtection);
            this.tabControl.Controls.Remove(this.tabPageFont);
            this.selectedTab = activeTab;
            this.fontOnly = fontOnly;
            if (!fontOnly)
            {
                this.tabPageProperties = new TabPage() { Dock = DockStyle.Fill };
                this.propertiesControl = new PropertiesControl(note);
                this.propertiesControl.Dock = DockStyle.Fill;
                this.tabPageProperties.Controls.Add(this.propertiesControl);
                this.tabPageProperties.Text = this.propertiesControl.Text;
                this.tabPageProperties.UseVisualStyleBackColor = true;
                this.tabControl.Controls.Add(this.tabPageProperties);
                // The shape protection page is offered only on an unprotected sheet. On a
                // protected sheet, a request for the Protection tab becomes Font.
                if (worksheet.ProtectionMode == ProtectionMode.None)
                {
                    this.tabPageShapeProtection = new TabPage() { Dock = DockStyle.Fill };
                    this.protectionEditorControl = new ProtectionEditorControl(note);
                    this.protectionEditorControl.Dock = DockStyle.Fill;
                    this.tabPageShapeProtection.Controls.Add(this.protectionEditorControl);
                    // The title reuses the localized text of the removed cell Protection page.
                    this.tabPageShapeProtection.Text = this.tabPageProtection.Text;
                    this.tabPageShapeProtection.UseVisualStyleBackColor = true;
                    this.tabControl.Controls.Add(this.tabPageShapeProtection);
                }
                else if (this.selectedTab == FormatCells.FormatCellsTab.Protection)
                {
                    this.selectedTab = FormatCells.FormatCellsTab.Font;
                }
                this.tabPageMargins = new TabPage() { Dock = DockStyle.Fill };
                // The margins page gets 9 pixels of top padding, against 3 on the other sides.
                this.tabPageMargins.Padding = new Padding(3, 9, 3, 3);
                this.marginsTab = new MarginsTab() { Dock = DockStyle.Fill };
                this.marginsTab.LoadFromShape(note);
                this.tabPageMargins.Controls.Add(this.marginsTab);
                this.tabPageMargins.Text = this.marginsTab.Text;
                this.tabPageMargins.UseVisualStyleBackColor = true;
                this.tabControl.Controls.Add(this.tabPageMargins);
            }
            this.tabControl.Controls.Add(this.tabPageFont);
            if (!fontOnly)
            {
                this.tabPageShapeAlignment = new TabPage() { Dock = DockStyle.Fill };
                this.formControlAlignmentTab = new FormControlAlignmentTab(note) { Dock = DockStyle.Fill };
                this.tabPageShapeAlignment.Controls.Add(this.formControlAlignmentTab);
                this.tabPageShapeAlignment.Text = this.resources.GetString("tabPageAlignment.Text");
                this.tabPageShapeAlignment.UseVisualStyleBackColor = true;
                this.tabControl.Controls.Add(this.tabPageShapeAlignment);
                this.tabPageSize = new TabPage() { Dock = DockStyle.Fill };
                this.sizeControl = new SizeControl(this.Spread, note);
                this.sizeControl.Dock = DockStyle.Fill;
                this.tabPageSize.Controls.Add(this.sizeControl);
                this.tabPageSize.Text = this.sizeControl.Text;
                this.tabPageSize.UseVisualStyleBackColor = true;
                this.tabControl.Controls.Add(this.tabPageSize);
                this.tabPageColorsLines = new TabPage() { Dock = DockStyle.Fill };
                this.colorsLinesControl = new ColorsLinesControl(note);
                this.colorsLinesControl.Dock = DockStyle.Fill;
                this.tabPageColorsLines.Controls.Add(this.colorsLinesControl);
                this.tabPageColorsLines.Text = this.colorsLinesControl.Text;
                this.tabPageColorsLines.UseVisualStyleBackColor = true;
                this.tabControl.Controls.Add(this.tabPageColorsLines);
            }
            // Multiline lets up to seven comment pages wrap into several rows of tabs instead of
            // one scrolling row.
            this.tabControl.Multiline = true;
            this.tabControl.SizeMode = TabSizeMode.FillToRight;
            UpdateTabItemSize();
            // Scales a 438-pixel width by AutoScaleDimensions.Width / 96. At 96 it stays 438; at
            // 120 it becomes (int)547.5, which is 547.
            this.Width = (int)(438f * this.AutoScaleDimensions.Width / 96f);
        }

        /// <summary>
        /// Every constructor except the two internal ones taking a GradientFillEffect chains to
        /// this one. It fixes the mode, builds the standard pages and centers the dialog on its
        /// parent.
        /// </summary>
        internal FormatCells(
          byte type,
          IWorksheet worksheet)
        {
            this.dialogMode = type;
            this.worksheet = ((Worksheet)worksheet);
            this.isRangeFormat = false;
            this.InitializeComponent();
            this.LocalizeTexts(false);
            this.showNormalFont = true;
            StartPosition = FormStartPosition.CenterParent;
        }

        /// <summary>
        /// Finds the category of a number format without showing a dialog, by loading the format
        /// into the shared hidden editor. The result is LoadFormat's return value and its out
        /// category.
        /// </summary>
        public static bool TryGetNumberFormatCategory(NumberFormat numberFormat, IWorkbook workbook, out PredefinedNumberFormats category)
        {
            if (sharedNumberEditor == null)
                sharedNumberEditor = new global::NumberFormatTab(null);
            return sharedNumberEditor.LoadFormat((Workbook)workbook, null, numberFormat, true, -1, out category);
        }

        /// <summary>
        /// With exactly one page, the tab keeps its normal size. Otherwise every tab gets the width
        /// of the widest label plus twice the tab control's left margin: a widest label of 61.7
        /// pixels with a margin of 3 gives (int)61.7 + 6 = 67.
        /// </summary>
        internal void UpdateTabItemSize()
        {
            int count = this.tabControl.TabPages.Count;
            if (count == 1)
            {
                this.tabControl.SizeMode = TabSizeMode.Normal;
                return;
            }
            this.tabControl.SizeMode = TabSizeMode.Fixed;
            // The labels are measured with the form's Graphics and Font, and the Graphics is
            // disposed once the loop ends.
            Graphics graphics = base.CreateGraphics();
            float maxWidth = float.MinValue;
            for (int i = 0; i < count; i++)
            {
                SizeF sizeF = graphics.MeasureString(this.tabControl.TabPages[i].Text, base.Font);
                if (sizeF.Width > maxWidth)
                {
                    maxWidth = sizeF.Width;
                }
            }
            graphics.Dispose();
            this.tabControl.ItemSize = new Size((int)maxWidth + 2 * (this.tabControl).Margin.Left, 0);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FormatCells"/> class.
        /// </summary>
        /// <param name="cells">The cells.</param>
        /// <param name="activeTab">The active tab.</param>
        public FormatCells(
          IRange cells,
          FormatCells.FormatCellsTab activeTab = FormatCells.FormatCellsTab.Number)
          : this(0, cells.Worksheet)
        {
            // Cells mode over a range. The Protection page is removed when the sheet's
            // ProtectionMode is anything other than None.
            this.cells = cells;
            this.UpdateTabItemSize();
            this.selectedTab = activeTab;
            if (cells.Worksheet.ProtectionMode != ProtectionMode.None)
                this.tabControl.Controls.Remove(this.tabPageProtection);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FormatCells"/> class.
        /// </summary>
        /// <param name="worksheet">The worksheet.</param>
        /// <param name="cells">The cells.</param>
        /// <param name="activeTab">The active tab.</param>
        public FormatCells(IWorksheet worksheet, Reference cells, FormatCells.FormatCellsTab activeTab = FormatCells.FormatCellsTab.Number)
          : this(worksheet.Range(new Reference[] { cells }), activeTab)
        { }
        /// <summary>
        /// Initializes a new instance of the <see cref="FormatCells"/> class.
        /// </summary>
        /// <param name="worksheet">The worksheet.</param>
        /// <param name="cells">The cells.</param>
        /// <param name="activeTab">The active tab.</param>
        public FormatCells(
          IWorksheet worksheet,
          Reference[] cells,
          FormatCells.FormatCellsTab activeTab = FormatCells.FormatCellsTab.Number)
          : this(worksheet.Range(cells), activeTab)
        {
            // The chained constructor has already removed the Protection page on a protected
            // sheet. This one also turns a requested Protection tab into Number.
            if (worksheet.ProtectionMode != ProtectionMode.None &&
                this.tabPageProtection != null)
            {
                this.tabControl.Controls.Remove(this.tabPageProtection);
                if (activeTab == FormatCells.FormatCellsTab.Protection)
                    this.selectedTab = FormatCells.FormatCellsTab.Number;
            }
        }

        /// <summary>
        /// Creates a dialog that shows only the number format tab.
        /// </summary>
        /// <param name="styleFormat">The style format.</param>
        /// <param name="worksheet">The worksheet.</param>
        /// <param name="cellValue">The cell value.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static FormatCells NumberFormat(
          StyleFormat styleFormat,
          IWorksheet worksheet,
          object cellValue)
        {
            // Builds the dialog in cells mode and then switches it to number-format mode. Only the
            // Number page is kept, and the format is loaded with the given sample value before any
            // ShowDialog.
            FormatCells formatCells = new FormatCells(styleFormat, worksheet, cellValue, FormatCells.FormatCellsTab.Number);
            formatCells.dialogMode = DialogNumberFormat;
            formatCells.ClearTabs();
            formatCells.AddTab(FormatCells.FormatCellsTab.Number);
            PredefinedNumberFormats category;
            formatCells.numberEditorControl.LoadFormat(((Worksheet)worksheet).Workbook, cellValue, styleFormat.NumberFormat, true, 0, out category);
            formatCells.numberEditorControl.AttachHandlers();
            return formatCells;
        }

        internal bool IsNumberFormatMode
        {
            get { return this.dialogMode == DialogNumberFormat; }
        }

        internal bool IsCommentMode
        {
            get { return this.dialogMode == DialogComment; }
        }

        internal bool IsCellsMode
        {
            get { return this.dialogMode == DialogCells; }
        }
        /// <summary>
        /// Refreshes only editors whose pages are currently in the tab control; editors on removed
        /// pages are left alone. It runs on every CurrentCellKind set and at the end of LoadData.
        /// </summary>
        private void RefreshEditors()
        {
            if (this.tabControl.TabPages.Contains(this.tabPageNumber))
            {
                this.numberEditorControl.RefreshCodeAndSample();
            }
            if (this.tabControl.TabPages.Contains(this.tabPageAlignment))
            {
                this.alignmentEditorControl.UpdateEnabledState();
            }
            if (this.tabControl.TabPages.Contains(this.tabPageFont))
            {
                this.fontEditorControl.RefreshUnderlineItems();
            }
            if (this.tabControl.TabPages.Contains(this.tabPageFill))
            {
                this.fillColorControl.UpdateControlsEnabled();
            }
        }

        internal FontEditorControl FontEditor
        {
            get { return this.fontEditorControl; }
        }

        /// <summary>
        /// Scans the areas from last to first for one whose bounds contain the active cell, so when
        /// two areas both hold it, the later one wins. If none holds it, the last area is returned.
        /// </summary>
        private IRange GetActiveArea(
          SheetView sheetView,
          IRange r)
        {
            int activeRowIndex = sheetView.ActiveRowIndex;
            int activeColumnIndex = sheetView.ActiveColumnIndex;
            int count = r.Areas.Count;
            for (int index = count - 1; index >= 0; --index)
            {
                IRange area = r.Areas[index];
                if (area.Row <= activeRowIndex && activeRowIndex <= area.Row + area.RowCount && (area.Column <= activeColumnIndex && activeColumnIndex <= area.Column + area.ColumnCount))
                    return area;
            }
            return r.Areas[count - 1];
        }
        /// <summary>
        /// Both overloads hide Form.ShowDialog with new. Only a call made through a FormatCells
        /// reference runs LoadData; a call through a Form reference shows the dialog without
        /// loading the editors.
        /// </summary>
        public new DialogResult ShowDialog()
        {
            return ShowDialog(null);
        }

        public new DialogResult ShowDialog(IWin32Window owner)
        {
            // LoadData runs on every call, just before the form is shown, so the editors reflect
            // the state at that moment.
            this.LoadData();
            return base.ShowDialog(owner);
        }

        /// <summary>
        /// Accounting Format
        /// </summary>
        /// <param name="spread">The spread.</param>
        public static void AccountingFormat(RalraNo spread)
        {
            // Opens a number-only dialog over the active sheet's current selections. When there is
            // no active sheet, nothing happens, and the dialog result is not returned.
            Worksheet activeSheet = (Worksheet)spread.AsWorkbook().ActiveSheet;
            if (activeSheet != null)
            {
                IRange selection = activeSheet.Range(GrapeCity.Spreadsheet.UI.UIHelper.GetExecutionSelections(activeSheet));
                FormatCells formatCells = new FormatCells(selection, FormatCells.FormatCellsTab.Number);
                formatCells.ClearTabs();
                formatCells.AddTab(FormatCells.FormatCellsTab.Number);
                PredefinedNumberFormats category;
                // The editor is loaded here with the selection's value and the argument 3.
                // ShowDialogCore is used so that LoadData does not load the format a second time.
                formatCells.numberEditorControl.LoadFormat(
                    activeSheet.Workbook,
                    formatCells.cells.Value, default(NumberFormat), true, 3,
                    out category);
                formatCells.numberEditorControl.AttachHandlers();
                formatCells.ShowDialogCore(spread.TopLevelControl);
            }
        }
        /// <summary>
        /// Shows the form without running LoadData; in this file only AccountingFormat calls it.
        /// </summary>
        private void ShowDialogCore(IWin32Window owner)
        {
            base.ShowDialog(owner);
        }
        /// <summary>
        /// Fills the editors from the source each mode implies. Number-format mode uses the passed
        /// StyleFormat, comment mode uses the note's rich text, and cells mode uses the range's
        /// common style, or the passed style when there is no range. The locals start as an empty
        /// alignment, no gradient, and unknown locked and fapply states, standing for whatever a
        /// branch does not read.
        /// </summary>
        private void LoadData()
        {
            NumberFormat nf = default(NumberFormat);
            Alignment al = default(Alignment);
            Font font;
            Border border;
            Fill fill;
            CellProtection cp = this.styleFormat.Protection;
            GradientFillEffect gfe = GradientFillEffect.Empty;
            // The merge state for the alignment editor: true, false, or null when it cannot be
            // decided.
            bool? locked = null;
            bool? fapply = null;
            IRange r = null;
            Workbook wbk = this.worksheet.Workbook;
            PredefinedNumberFormats category;
            if (this.IsNumberFormatMode)
            {
                nf = this.styleFormat.NumberFormat;
                font = this.styleFormat.Font;
                border = this.styleFormat.Border;
                fill = this.styleFormat.Fill;
                this.currentCellKind = new FormatCells.CellKind?(FormatCells.CellKind.None);
                gfe = this.gradientFill;

                this.numberEditorControl.LoadFormat(wbk, this.IsNumberFormatMode ? this.cellValue : r.Value, nf, false, -1, out category);
                this.fontEditorControl.LoadFont(this.worksheet, font, fapply);
                // When the Number page has been removed, the border editor previews a fixed
                // reference at the sheet origin.
                this.borderEditorControl.LoadSelection(this.worksheet, this.tabControl.TabPages.Contains(this.tabPageNumber) ? r : this.worksheet.Range(new Reference[] { new Reference(0, 0, 2, 2) }), border, this.borderOption);
                this.fillColorControl.LoadFill(this.worksheet, fill, gfe);
            }
            else if (this.IsCommentMode)
            {
                RichText rt = this.cellNote.Comment.RichText;
                // A comment without rich text or without runs is treated as using the workbook's
                // Normal font, and fapply is true only in that case.
                fapply = new bool?(rt == null || rt.RunCount == 0);
                if (fapply.Value)
                {
                    font = wbk.Styles.GetNormalStyleRef().Font;
                }
                else
                {
                    font = rt.GetCommonFont(wbk);
                    // flag records whether the runs share a size, before a zero size is cleared
                    // and the Normal font is merged in.
                    bool flag = font.IsSet(FontAttributes.Size);
                    if (flag && font.Size == 0d)
                        font.Reset(FontAttributes.Size);
                    // When IsSet(All) is false, the Normal font is merged in to supply the missing
                    // attributes.
                    if (!font.IsSet(FontAttributes.All))
                        font.Merge(wbk.Styles.GetNormalStyleRef().Font, true);

                    // A size the runs did not share is cleared again, so the Normal size brought
                    // in by the merge is not shown as the common size.
                    if (!flag)
                        font.Reset(FontAttributes.Size);
                }
                this.fontEditorControl.LoadFontState(worksheet, font, fapply);
                // In comment mode, the caption is replaced with a resource title.
                this.Text = resources.GetString("FormatCommentTitle");
            }
            else
            {
                r = this.cells;
                if (!this.IsRangeFormat)
                {
                    if (r != null)
                    {
                        SpreadWorkbookImpl workbookImpl = (SpreadWorkbookImpl)wbk;
                        // GetCommonStyle also returns fapply, which the font editor receives
                        // below.
                        StyleFormat commonStyle = GrapeCity.Spreadsheet.Styles.GetCommonStyle(r, out fapply);
                        // Both kinds start from the same value. The field is written rather than
                        // the property, so no refresh runs yet.
                        this.currentCellKind = this.OriginalCellKind = new FormatCells.CellKind?(this.GetCellKind(ref commonStyle, out this.activeCellType));
                        al = commonStyle.Alignment;
                        font = commonStyle.Font;
                        // Outside legacy border mode, GetCommonBorder computes the border for the
                        // range. In legacy mode, each line whose style is MultipleValues because
                        // the cells differ is shown as NoLine.
                        if (!workbookImpl.IsLegacyBorderMode())
                            border = GrapeCity.Spreadsheet.Styles.GetCommonBorder(r);
                        else
                        {
                            border = commonStyle.Border;
                            if (border.Top.Style == BorderLineStyle.MultipleValues)
                                border.Top = BorderLine.NoLine;
                            if (border.Left.Style == BorderLineStyle.MultipleValues)
                                border.Left = BorderLine.NoLine;
                            if (border.Right.Style == BorderLineStyle.MultipleValues)
                                border.Right = BorderLine.NoLine;
                            if (border.Bottom.Style == BorderLineStyle.MultipleValues)
                                border.Bottom = BorderLine.NoLine;
                            if (border.Horizontal.Style == BorderLineStyle.MultipleValues)
                                border.Horizontal = BorderLine.NoLine;
                            if (border.Vertical.Style == BorderLineStyle.MultipleValues)
                                border.Vertical = BorderLine.NoLine;
                            if (border.Diagonal.Style == BorderLineStyle.MultipleValues)
                                border.Diagonal = BorderLine.NoLine;
                        }
                        fill = commonStyle.Fill;
                        // A gradient fill keeps its effect in the workbook styles, so it is looked
                        // up there for the fill editor.
                        if (fill.HasGradientEffect)
                            gfe = wbk.Styles.GetGradientEffect(fill);
                        cp = commonStyle.Protection;
                        nf = commonStyle.NumberFormat;
                        // When MergeCells is true, the state is true only if one area exactly
                        // covers the merge of its first cell; for example, a 2 by 3 selection over
                        // a 2 by 3 merge gives true. A larger selection, several areas, or no
                        // merge at that cell gives null. With no merged cells, the state is false.
                        if (this.cells.MergeCells)
                        {
                            if (this.cells.Areas.Count == 1)
                            {
                                IRange mergeArea = this.cells[0, 0].MergeArea;
                                if (mergeArea != null)
                                {
                                    if (this.cells.RowCount == mergeArea.RowCount && this.cells.ColumnCount == mergeArea.ColumnCount)
                                        locked = new bool?(true);
                                    else
                                        locked = new bool?();
                                }
                                else
                                    locked = new bool?();
                            }
                            else
                                locked = new bool?();
                        }
                        else
                            locked = new bool?(false);

                        // The number editor's sample is the active cell's value, or null when
                        // there is no active cell.
                        this.numberEditorControl.LoadFormat(wbk, this.IsNumberFormatMode ? this.cellValue : this.worksheet.ActiveCell?.Value, nf, true, -1, out category);
                        this.fontEditorControl.LoadFont(this.worksheet, font, fapply);
                        this.borderEditorControl.LoadSelection(this.worksheet, r, border, true);
                        this.fillColorControl.LoadFill(this.worksheet, fill, gfe);
                    }
                    else
                    {
                        // With no range, the passed StyleFormat is edited. Each editor loads only
                        // when its page is attached, since Parent.Parent is the tab control
                        // holding that page.
                        al = this.styleFormat.Alignment;
                        ICellType cellType;
                        this.currentCellKind = new FormatCells.CellKind?(this.GetCellKind(ref this.styleFormat, out cellType));
                        if (this.numberEditorControl.Parent.Parent != null)
                        {
                            this.numberEditorControl.LoadFormat(wbk, this.IsNumberFormatMode || r == null ? this.cellValue : r.Value, this.styleFormat.NumberFormat, !this.IsNumberFormatMode && r != null, -1, out category);
                        }
                        if (this.fontEditorControl.Parent.Parent != null)
                        {
                            font = this.styleFormat.Font;
                            // The font apply flag is true when the style's font equals the
                            // workbook's Normal font.
                            this.fontEditorControl.LoadFont(this.worksheet, font, new bool?(wbk.Styles.GetNormalStyleRef().Font.Equals(font)));
                        }
                        if (this.borderEditorControl.Parent.Parent != null)
                        {
                            this.borderEditorControl.LoadSelection(this.worksheet, r, this.styleFormat.Border, true);
                        }
                        fill = this.styleFormat.Fill;
                        if (fill.HasGradientEffect)
                            gfe = wbk.Styles.GetGradientEffect(fill);
                        if (this.fillColorControl.Parent.Parent != null)
                        {
                            this.fillColorControl.LoadFill(this.worksheet, fill, gfe);
                        }
                    }
                }
            }
            // Alignment and protection load only in cells mode, and only for attached pages. When
            // there is no range, or IsRangeFormat is set, r is null and the alignment editor
            // receives false as its last argument.
            if (!this.IsNumberFormatMode && !this.IsCommentMode)
            {
                if (this.alignmentEditorControl.Parent.Parent != null)
                {
                    this.alignmentEditorControl.LoadAlignment(this.worksheet, locked, al, r != null);
                }
                if (this.protectionEditorControl.Parent.Parent != null)
                {
                    this.protectionEditorControl.LoadInfo(this.worksheet, cp);
                }
            }
            if (this.IsNumberFormatMode)
            {
                if (this.CurrentCellKind != null)
                {
                    // Number-format mode resets the kind through the property, so the editors
                    // refresh for kind None.
                    this.CurrentCellKind = new FormatCells.CellKind?(FormatCells.CellKind.None);
                }
            }

            // The dialog takes the owner form's icon when it has an owner.
            if (this.Owner != null)
                Icon = Owner.Icon;

            // The editors refresh against the loaded values and the initial tab is chosen. Only
            // then are handlers attached, so loading runs without them.
            this.RefreshEditors();
            this.SelectInitialTab();
            this.AttachEvents();
        }

        /// <summary>
        /// Reads the cell type from the style's Extended data when that is a StyleExtendData,
        /// otherwise from the number format's CellType. cellType is set only when an ICellType is
        /// found; otherwise it stays null.
        /// </summary>
        private FormatCells.CellKind GetCellKind(
          ref StyleFormat style,
          out ICellType cellType)
        {
            StyleExtendData extendData = style.Extended as StyleExtendData;
            cellType = null;
            if (extendData != null)
            {
                // The shared StyleExtendData.Varied instance is checked by reference and maps to
                // Other; an extended style with no Renderer maps to None.
                if (extendData == StyleExtendData.Varied)
                    return FormatCells.CellKind.Other;
                if (extendData.Renderer == null)
                    return FormatCells.CellKind.None;
                // A renderer that is not an ICellType counts as Other.
                ICellType extendedCellType = extendData.Renderer as ICellType;
                if (extendedCellType != null)
                {
                    cellType = extendedCellType;
                    return this.ToCellKind(extendedCellType);
                }
                return FormatCells.CellKind.Other;
            }
            else
            {
                // Without extended data, the number format's cell type decides; a missing one, or
                // one that is not an ICellType, gives None.
                ICellType formatCellType = style.NumberFormat.CellType as ICellType;
                if (formatCellType != null)
                {
                    cellType = formatCellType;
                    return this.ToCellKind(formatCellType);
                }
            }
            return FormatCells.CellKind.None;
        }

        /// <summary>
        /// A failed ApplyChanges cancels the close so the user can correct the page. Handlers are
        /// detached only when the dialog really closes. Cancel and other results pass through,
        /// since ApplyChanges returns true for them.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            if (!this.ApplyChanges())
                e.Cancel = true;
            else
                this.DetachEvents();
            base.OnClosing(e);
        }

        /// <summary>
        /// Subscribes the tab control and every standard editor, including the protection editor.
        /// LoadData calls this last, after loading.
        /// </summary>
        private void AttachEvents()
        {
            this.tabControl.Deselecting += new TabControlCancelEventHandler(this.OnTabDeselecting);
            this.tabControl.SelectedIndexChanged += new EventHandler(this.OnSelectedTabChanged);
            this.alignmentEditorControl.AttachEvents();
            this.numberEditorControl.AttachHandlers();
            this.fontEditorControl.SubscribeEvents();
            this.borderEditorControl.AttachHandlers();
            this.fillColorControl.SubscribeEvents();
            this.protectionEditorControl.AttachEvent();

        }
        /// <summary>
        /// Keeps selectedTab and the spread's remembered tab in step with the page the user picks.
        /// </summary>
        private void OnSelectedTabChanged(
          object sender,
          EventArgs e)
        {
            this.selectedTab = this.GetCurrentTab();
            if (this.Spread != null)
            {
                this.Spread.LastFormatCellsTab = this.selectedTab;
            }
        }

        /// <summary>
        /// Undoes AttachEvents for the tab control and the number, alignment, font, border and fill
        /// editors.
        /// </summary>
        private void DetachEvents()
        {
            this.tabControl.Deselecting -= new TabControlCancelEventHandler(this.OnTabDeselecting);
            this.tabControl.SelectedIndexChanged -= new EventHandler(this.OnSelectedTabChanged);
            this.alignmentEditorControl.DetachEvents();
            this.numberEditorControl.DetachHandlers();
            this.fontEditorControl.UnsubscribeEvents();
            this.borderEditorControl.DetachHandlers();
            this.fillColorControl.UnsubscribeEvents();
        }

        /// <summary>
        /// Cancelling Deselecting keeps the user on the page being left until its input passes
        /// validation.
        /// </summary>
        private void OnTabDeselecting(
          object sender,
          TabControlCancelEventArgs e)
        {
            if (!this.IsCommentMode)
            {
                // The page being left is compared with the Number and Font pages themselves, so
                // removed pages do not change which page is checked.
                if (e.TabPage == this.tabPageNumber)
                {
                    if (!this.numberEditorControl.IsFormatValid())
                    {
                        // After the warning, which uses the Spread's message box caption, the
                        // Number page stays selected.
                        DialogResult dialogResult = MessageBox.Show(resources.GetString("IsNotSupport"), this.Spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1, 0, true);
                        e.Cancel = true;
                        return;
                    }
                }
                else if (e.TabPage == this.tabPageFont)
                {
                    // An invalid font style likewise blocks leaving the Font page.
                    if (!this.fontEditorControl.ValidateFontStyle())
                    {
                        e.Cancel = true;
                        return;
                    }
                }
            }
            else
            {
                // Comment pages hold their editor as the first control. An editor implementing
                // IDataAcceptor must accept its data; any other control never blocks the change.
                IDataAcceptor obj = this.tabControl.SelectedTab.Controls[0] as IDataAcceptor;
                e.Cancel = obj != null && !obj.ValidateData();
            }
        }

        internal RalraNo Spread
        {
            // This cast assumes every worksheet given to the dialog is a SpreadWorksheet2 attached
            // to an RalraNo.
            get { return ((SpreadWorksheet2)this.worksheet).SheetView.RalraNo; }
        }

        /// <summary>
        /// Event handler for color pickers: sender must be a ColorPicker, which receives the
        /// spread's ColorPalette as its recent colors.
        /// </summary>
        internal void SyncRecentColors(
          object sender,
          EventArgs e)
        {
            ((FarPoint.Win.Spread.Controls.ColorPicker)sender).RecentColors = this.Spread.ColorPalette;
        }

        /// <summary>
        /// Writes the edits out on an OK close and returns false to keep the dialog open when an
        /// editor rejects its input. Number-format mode updates only styleFormat and gradientFill.
        /// Comment mode without fontOnly executes one ShapeActionsCommand. The cells path builds
        /// one style from the shown pages and executes one FormatCellsActionCommand.
        /// </summary>
        private bool ApplyChanges()
        {
            if (this.DialogResult != DialogResult.OK)
                return true;
            Fill fill;
            GradientFillEffect gradientFillEffect;
            if (this.IsNumberFormatMode)
            {
                // Only the groups the user changed are written, so untouched parts of the passed
                // style keep their values.
                if (this.numberEditorControl.HasFormatChanged())
                    this.styleFormat.NumberFormat = this.numberEditorControl.SelectedFormat;
                if (this.fontEditorControl.HasChanges())
                    this.styleFormat.Font = this.fontEditorControl.BuildFont();
                if (this.borderEditorControl.HasPendingEdits())
                    this.styleFormat.Border = this.borderEditorControl.CurrentBorder;
                if (this.fillColorControl.HasChanges())
                {
                    this.fillColorControl.GetFill(out fill, out gradientFillEffect, out this.isGradientFill);
                    // A gradient and a plain fill exclude each other: a gradient empties
                    // styleFormat.Fill, and a plain fill empties gradientFill.
                    if (this.isGradientFill)
                    {
                        this.gradientFill = gradientFillEffect;
                        this.styleFormat.Fill = Fill.Empty;
                    }
                    else
                    {
                        this.styleFormat.Fill = fill;
                        this.gradientFill = GradientFillEffect.Empty;
                    }
                }
                return true;
            }
            if (this.IsCommentMode && !this.fontOnly)
            {
                // Only the page on screen is validated here; the other pages were checked by
                // OnTabDeselecting when they were left.
                IDataAcceptor obj = this.tabControl.SelectedTab.Controls[0] as IDataAcceptor;
                if (obj != null && !obj.ValidateData())
                    return false;

                // Each shape page writes into a clone, so the note itself is unchanged until the
                // command built from the note and the clone runs through the undo manager.
                Shape noteCopy = this.cellNote.Clone();
                this.marginsTab.AcceptData(noteCopy);
                this.sizeControl.AcceptData(noteCopy);
                this.colorsLinesControl.AcceptData(noteCopy);
                this.protectionEditorControl.AcceptData(noteCopy);
                this.propertiesControl.AcceptData(noteCopy);
                this.formControlAlignmentTab.AcceptData(noteCopy);
                StyleFormat fontFormat = StyleFormat.Empty;
                // The chosen font goes into an empty style, and that font is applied to a clone of
                // the comment's rich text. A comment without rich text passes null.
                this.fontEditorControl.TryApplyFont(ref fontFormat);
                RichText richText = this.cellNote.Comment.RichText?.Clone();
                richText?.Format(fontFormat.Font);
                ShapeActionsCommand shapeActionsCommand = new ShapeActionsCommand(this.cellNote, noteCopy, richText);
                this.Spread.UndoManager.Execute(shapeActionsCommand);
                return true;
            }
            IRange r = this.cells;
            SheetView sheetView = ((SpreadWorksheet2)this.worksheet).SheetView;
            StyleFormat style = StyleFormat.Empty;
            bool? fontApply = new bool?();
            this.FormatModification = StyleFormatApplyment.None;
            BaseCellType cellType = null;
            // Only pages still in the tab control take part, so a page removed by a constructor or
            // by ClearTabs neither applies its values nor reports changes.
            bool hasNumber = this.tabControl.TabPages.Contains(this.tabPageNumber);
            bool hasAlignment = this.tabControl.TabPages.Contains(this.tabPageAlignment);
            bool hasFont = this.tabControl.TabPages.Contains(this.tabPageFont);
            bool hasBorder = this.tabControl.TabPages.Contains(this.tabPageBorder);
            bool hasFill = this.tabControl.TabPages.Contains(this.tabPageFill);
            bool hasProtection = this.tabControl.TabPages.Contains(this.tabPageProtection);
            // The editors fill one style in the order Number, Alignment, Font, Border, Fill,
            // Protection. The || chain stops at the first editor that returns false, so later
            // editors are skipped and OnClosing cancels the close. The number editor can also
            // yield a cell type, and the alignment editor can set fontApply.
            if (hasNumber && !this.numberEditorControl.ApplyTo(this.worksheet, r, ref style, out cellType) || hasAlignment && !this.alignmentEditorControl.ApplyTo(sheetView, r, ref style, ref fontApply) || hasFont && !this.fontEditorControl.TryApplyFont(ref style) || hasBorder && !this.borderEditorControl.ApplyBorderFormat(this.worksheet, r, ref style) || hasFill && !this.fillColorControl.ApplyToRange(r, ref style) || hasProtection && !this.protectionEditorControl.AcceptionChanged(r, ref style))
                return false;
            FormatCellsActionCommand cellsActionCommand = null;
            // A change of cell type becomes one command carrying the style and the cell type,
            // whether or not a range is set.
            if (this.numberEditorControl.ChangesCellType())
                cellsActionCommand = new FormatCellsActionCommand(style, this.worksheet, fontApply, cellType);
            else if (r != null)
            {
                // With no font apply flag and an empty style, no command is built and nothing
                // reaches the undo stack.
                if (fontApply.HasValue || !style.IsEmpty())
                {
                    int areaCount = r.Areas.Count;
                    Reference[] references = new Reference[areaCount];
                    for (int index = 0; index < areaCount; ++index)
                    {
                        IRange area = r.Areas[index];
                        // Each area becomes a Reference from its corners: an area from Row 2,
                        // Column 1 to Row2 4, Column2 3 gives Reference(2, 1, 4, 3).
                        references[index] = new Reference(area.Row, area.Column, area.Row2, area.Column2);
                    }
                    cellsActionCommand = new FormatCellsActionCommand(this.worksheet, style, references, fontApply, false, false);
                }
            }
            if (cellsActionCommand != null)
                sheetView.RalraNo.UndoManager.Execute(cellsActionCommand);
            FormatCells formatCells = this;
            // The Number flag is set when the shown Number page changed the format, and also
            // whenever the cell type changes, with or without the page.
            if (hasNumber && this.numberEditorControl.HasFormatChanged() || this.numberEditorControl.ChangesCellType())
                formatCells.FormatModification |= StyleFormatApplyment.Number;
            if (hasAlignment && this.alignmentEditorControl.IsModified())
                formatCells.FormatModification |= StyleFormatApplyment.Alignment;
            if (hasFont && this.fontEditorControl.HasChanges())
                formatCells.FormatModification |= StyleFormatApplyment.Font;
            if (hasBorder && this.borderEditorControl.HasPendingEdits())
                formatCells.FormatModification |= StyleFormatApplyment.Border;
            if (hasFill && this.fillColorControl.HasChanges())
                formatCells.FormatModification |= StyleFormatApplyment.Fill;
            if (hasProtection && this.protectionEditorControl.IsChanged())
                formatCells.FormatModification |= StyleFormatApplyment.Protection;
            // After this, StyleFormat returns the style that was applied, not the one passed in.
            this.styleFormat = style;
            return true;
        }

        /// <summary>
        /// Tests the concrete type in a fixed order and returns the kind of the first match, so for
        /// a type that passes several tests the earlier test decides. A type matching none of them
        /// is Other.
        /// </summary>
        private FormatCells.CellKind ToCellKind(
          ICellType cellType)
        {
            if (cellType is BarCodeCellType)
                return FormatCells.CellKind.BarCode;
            if (cellType is ButtonCellType)
                return FormatCells.CellKind.Button;
            if (cellType is CheckBoxCellType)
                return FormatCells.CellKind.CheckBox;
            if (cellType is ColorPickerCellType)
                return FormatCells.CellKind.ColorPicker;
            if (cellType is ComboBoxCellType)
                return FormatCells.CellKind.ComboBox;
            if (cellType is CurrencyCellType)
                return FormatCells.CellKind.Currency;
            if (cellType is DateTimeCellType)
                return FormatCells.CellKind.DateTime;
            // A null cellType fails every is test above, so it ends here as None.
            if (cellType == null)
                return FormatCells.CellKind.None;
            if (cellType is GeneralCellType)
                return FormatCells.CellKind.General;
            if (cellType is HyperLinkCellType)
                return FormatCells.CellKind.HyperLink;
            if (cellType is ImageCellType)
                return FormatCells.CellKind.Image;
            if (cellType is ListBoxCellType)
                return FormatCells.CellKind.ListBox;
            if (cellType is MaskCellType)
                return FormatCells.CellKind.Mask;
            if (cellType is MultiColumnComboBoxCellType)
                return FormatCells.CellKind.MultiColumnComboBox;
            if (cellType is MultiOptionCellType)
                return FormatCells.CellKind.MultiOption;
            if (cellType is NumberCellType)
                return FormatCells.CellKind.Number2;
            if (cellType is PercentCellType)
                return FormatCells.CellKind.Percent;
            if (cellType is ProgressCellType)
                return FormatCells.CellKind.Progress;
            if (cellType is RegularExpressionCellType)
                return FormatCells.CellKind.RegularExpression;
            if (cellType is RichTextCellType)
                return FormatCells.CellKind.RichText;
            if (cellType is TextCellType)
                return FormatCells.CellKind.Text;
            return FormatCells.CellKind.Other;
        }

        /// <summary>
        /// Sets the chosen outer edges of the range to one line style. The color is written only
        /// for a style other than None, so removing an edge leaves its stored color.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void SetOutlineBorder(
          IRange range,
          BorderLineStyle borderLineStyle,
          Color borderColor,
          bool left,
          bool top,
          bool right,
          bool bottom)
        {
            IBorders borders = range.Borders;
            if (left)
            {
                borders[BordersIndex.EdgeLeft].LineStyle = borderLineStyle;
                if (borderLineStyle != BorderLineStyle.None)
                    borders[BordersIndex.EdgeLeft].Color = borderColor;
            }
            if (top)
            {
                borders[BordersIndex.EdgeTop].LineStyle = borderLineStyle;
                if (borderLineStyle != BorderLineStyle.None)
                    borders[BordersIndex.EdgeTop].Color = borderColor;
            }
            if (right)
            {
                borders[BordersIndex.EdgeRight].LineStyle = borderLineStyle;
                if (borderLineStyle != BorderLineStyle.None)
                    borders[BordersIndex.EdgeRight].Color = borderColor;
            }
            if (bottom)
            {
                borders[BordersIndex.EdgeBottom].LineStyle = borderLineStyle;
                if (borderLineStyle != BorderLineStyle.None)
                    borders[BordersIndex.EdgeBottom].Color = borderColor;
            }
            // Left and top need no further work. For right and bottom, merged cells inside the
            // range that reach its last row or column also get that edge, set on their first cell.
            if (!right && !bottom)
                return;
            Worksheet activeSheet = (Worksheet)range.Worksheet;
            int startRow = range.Row;
            int startColumn = range.Column;
            int endRow = range.Row2;
            int endColumn = range.Column2;
            // For a range from row 0 to row 4 with a merge spanning rows 3 to 4, the merge's Row2
            // of 4 equals endRow, so the cell at row 3, the merge's first, gets the bottom edge.
            foreach (Reference mergedCell in activeSheet.LayoutManager.FindMergedCell(startRow, startColumn, endRow, endColumn))
            {
                if (bottom && mergedCell.Row2 == endRow)
                {
                    borders = activeSheet.Cells[mergedCell.Row, mergedCell.Column].Borders;
                    borders[BordersIndex.EdgeBottom].LineStyle = borderLineStyle;
                    if (borderLineStyle != BorderLineStyle.None)
                        borders[BordersIndex.EdgeBottom].Color = borderColor;
                }
                if (right && mergedCell.Column2 == endColumn)
                {
                    borders = activeSheet.Cells[mergedCell.Row, mergedCell.Column].Borders;
                    borders[BordersIndex.EdgeRight].LineStyle = borderLineStyle;
                    if (borderLineStyle != BorderLineStyle.None)
                        borders[BordersIndex.EdgeRight].Color = borderColor;
                }
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(FormatCells));
            this.tableLayoutPanel = new TableLayoutPanel();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.tabControl = new TabControl();
            this.tabPageNumber = new TabPage();
            this.numberEditorControl = new global::NumberFormatTab(this);
            this.tabPageAlignment = new TabPage();
            this.alignmentEditorControl = new AlignmentEditorControl(this);
            this.tabPageFont = new TabPage();
            this.fontEditorControl = new FontEditorControl(this);
            this.tabPageBorder = new TabPage();
            this.borderEditorControl = new BorderEditorControl2(this);
            this.tabPageFill = new TabPage();
            this.fillColorControl = new FillColorEditor(this);
            this.tabPageProtection = new TabPage();
            this.protectionEditorControl = new ProtectionEditorControl();
            this.tableLayoutPanel.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.tabPageNumber.SuspendLayout();
            this.tabPageAlignment.SuspendLayout();
            this.tabPageFont.SuspendLayout();
            this.tabPageBorder.SuspendLayout();
            this.tabPageFill.SuspendLayout();
            this.tabPageProtection.SuspendLayout();
            this.SuspendLayout();

            // tlpFormatCellsMain
            this.tableLayoutPanel.ColumnCount = 3;
            this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            this.tableLayoutPanel.Controls.Add(this.okButton, 1, 1);
            this.tableLayoutPanel.Controls.Add(this.cancelButton, 2, 1);
            this.tableLayoutPanel.Controls.Add(this.tabControl, 0, 0);
            this.tableLayoutPanel.Dock = DockStyle.Fill;
            this.tableLayoutPanel.Location = new Point(3, 3);
            this.tableLayoutPanel.Name = "tlpFormatCellsMain";
            this.tableLayoutPanel.RowCount = 2;
            this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 90f));
            this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            this.tableLayoutPanel.Size = new Size(538, 455);
            this.tableLayoutPanel.TabIndex = 0;
            // btOK
            this.okButton.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
            this.okButton.DialogResult = DialogResult.OK;
            this.okButton.Location = new Point(339, 3);
            this.okButton.Name = "btOK";
            this.okButton.Size = new Size(90, 27);
            this.okButton.TabIndex = 1;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            componentResourceManager.ApplyResources(this.okButton, "btOK");
            // btCancel
            this.cancelButton.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Location = new Point(439, 3);
            this.cancelButton.Name = "btCancel";
            this.cancelButton.Size = new Size(90, 27);
            this.cancelButton.TabIndex = 2;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            componentResourceManager.ApplyResources(this.cancelButton, "btCancel");
            // tabControl
            this.tabControl.Controls.Add(this.tabPageNumber);
            this.tabControl.Controls.Add(this.tabPageAlignment);
            this.tabControl.Controls.Add(this.tabPageFont);
            this.tabControl.Controls.Add(this.tabPageBorder);
            this.tabControl.Controls.Add(this.tabPageFill);
            this.tabControl.Controls.Add(this.tabPageProtection);
            this.tabControl.Dock = DockStyle.Fill;
            this.tableLayoutPanel.SetColumnSpan(this.tabControl, 3);
            this.tabControl.Location = new Point(3, 3);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new Size(532, 403);
            this.tabControl.TabIndex = 0;
            // tabPageNumber
            this.tabPageNumber.Controls.Add(this.numberEditorControl);
            this.tabPageNumber.Location = new Point(4, 22);
            this.tabPageNumber.Name = "tabPageNumber";
            this.tabPageNumber.Padding = new Padding(3);
            this.tabPageNumber.Size = new Size(524, 377);
            this.tabPageNumber.TabIndex = 0;
            this.tabPageNumber.Text = "Number";
            this.tabPageNumber.UseVisualStyleBackColor = true;
            componentResourceManager.ApplyResources(this.tabPageNumber, "tabPageNumber");
            // numberEditorControl
            this.numberEditorControl.Dock = DockStyle.Fill;
            this.numberEditorControl.Location = new Point(3, 3);
            this.numberEditorControl.Name = "numberEditorControl";
            this.numberEditorControl.Size = new Size(518, 371);
            this.numberEditorControl.TabIndex = 0;
            // tabPageAlignment
            this.tabPageAlignment.Controls.Add(this.alignmentEditorControl);
            this.tabPageAlignment.Location = new Point(4, 22);
            this.tabPageAlignment.Name = "tabPageAlignment";
            this.tabPageAlignment.Padding = new Padding(3);
            this.tabPageAlignment.Size = new Size(530, 382);
            this.tabPageAlignment.TabIndex = 1;
            this.tabPageAlignment.Text = "Alignment";
            this.tabPageAlignment.UseVisualStyleBackColor = true;
            componentResourceManager.ApplyResources(this.tabPageAlignment, "tabPageAlignment");
            // alignmentEditorControl
            this.alignmentEditorControl.Location = new Point(0, 0);
            this.alignmentEditorControl.Name = "alignmentEditorControl";
            this.alignmentEditorControl.Size = new Size(480, 356);
            this.alignmentEditorControl.TabIndex = 0;
            // tabPageFont
            this.tabPageFont.Controls.Add(this.fontEditorControl);
            this.tabPageFont.Location = new Point(4, 22);
            this.tabPageFont.Name = "tabPageFont";
            this.tabPageFont.Padding = new Padding(3);
            this.tabPageFont.Size = new Size(530, 382);
            this.tabPageFont.TabIndex = 2;
            this.tabPageFont.Text = "Font";
            this.tabPageFont.UseVisualStyleBackColor = true;
            componentResourceManager.ApplyResources(this.tabPageFont, "tabPageFont");
            // fontEditorControl
            this.fontEditorControl.Dock = DockStyle.Fill;
            this.fontEditorControl.Location = new Point(3, 3);
            this.fontEditorControl.Name = "fontEditorControl";
            this.fontEditorControl.Size = new Size(524, 376);
            this.fontEditorControl.TabIndex = 0;
            // tabPageBorder
            this.tabPageBorder.Controls.Add(this.borderEditorControl);
            this.tabPageBorder.Location = new Point(4, 22);
            this.tabPageBorder.Name = "tabPageBorder";
            this.tabPageBorder.Padding = new Padding(3);
            this.tabPageBorder.Size = new Size(530, 382);
            this.tabPageBorder.TabIndex = 3;
            this.tabPageBorder.Text = "Border";
            this.tabPageBorder.UseVisualStyleBackColor = true;
            componentResourceManager.ApplyResources(this.tabPageBorder, "tabPageBorder");
            // borderEditorControl
            this.borderEditorControl.Dock = DockStyle.Fill;
            this.borderEditorControl.Location = new Point(3, 3);
            this.borderEditorControl.Name = "borderEditorControl";
            this.borderEditorControl.Size = new Size(524, 376);
            this.borderEditorControl.TabIndex = 0;
            // tabPageFill
            this.tabPageFill.Controls.Add(this.fillColorControl);
            this.tabPageFill.Location = new Point(4, 22);
            this.tabPageFill.Name = "tabPageFill";
            this.tabPageFill.Padding = new Padding(3);
            this.tabPageFill.Size = new Size(530, 382);
            this.tabPageFill.TabIndex = 4;
            this.tabPageFill.Text = "Fill";
            this.tabPageFill.UseVisualStyleBackColor = true;
            componentResourceManager.ApplyResources(this.tabPageFill, "tabPageFill");
            // fillColorControl
            this.fillColorControl.AutoSize = true;
            this.fillColorControl.Dock = DockStyle.Fill;
            this.fillColorControl.Location = new Point(3, 3);
            this.fillColorControl.Name = "fillColorControl";
            this.fillColorControl.Size = new Size(524, 376);
            this.fillColorControl.TabIndex = 0;
            // tabPageProtection
            this.tabPageProtection.Controls.Add(this.protectionEditorControl);
            this.tabPageProtection.Location = new Point(4, 22);
            this.tabPageProtection.Name = "tabPageProtection";
            this.tabPageProtection.Padding = new Padding(3);
            this.tabPageProtection.Size = new Size(530, 382);
            this.tabPageProtection.TabIndex = 5;
            this.tabPageProtection.Text = "Protection";
            this.tabPageProtection.UseVisualStyleBackColor = true;
            componentResourceManager.ApplyResources(this.tabPageProtection, "tabPageProtection");
            // protectionEditorControl
            this.protectionEditorControl.Dock = DockStyle.Fill;
            this.protectionEditorControl.Location = new Point(3, 3);
            this.protectionEditorControl.Name = "protectionEditorControl";
            this.protectionEditorControl.Size = new Size(524, 376);
            this.protectionEditorControl.TabIndex = 0;
            this.protectionEditorControl.Enabled = true;
            // FormatCells
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.AutoScaleDimensions = new SizeF(96f, 96f);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(544, 461);
            this.Controls.Add(this.tableLayoutPanel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.HelpButton = false;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormatCells";
            this.Padding = new Padding(3);
            this.Text = "Format Cells";
            componentResourceManager.ApplyResources(this, "$this");
            this.tableLayoutPanel.ResumeLayout(false);
            this.tabControl.ResumeLayout(false);
            this.tabPageNumber.ResumeLayout(false);
            this.tabPageAlignment.ResumeLayout(false);
            this.tabPageFont.ResumeLayout(false);
            this.tabPageBorder.ResumeLayout(false);
            this.tabPageFill.ResumeLayout(false);
            this.tabPageFill.PerformLayout();
            this.tabPageProtection.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// The kinds of cell type the dialog distinguishes. ToCellKind maps cell type classes to
        /// them, and GetCellKind adds None and Other for styles without a usable cell type. The
        /// values are explicit, so reordering the members keeps their numbers.
        /// </summary>
        internal enum CellKind
        {
            /// <summary>
            /// Other is 0, so a default CellKind value is Other, not None.
            /// </summary>
            Other = 0,
            None = 1,
            General = 2,
            Text = 3,
            Number2 = 4,
            Percent = 5,
            Currency = 6,
            RegularExpression = 7,
            BarCode = 8,
            Button = 9,
            CheckBox = 10,
            MultiOption = 11,
            ComboBox = 12,
            MultiColumnComboBox = 13,
            ListBox = 14,
            RichText = 15,
            DateTime = 16,
            Image = 17,
            ColorPicker = 18,
            Progress = 19,
            Unassigned = 20,
            Mask = 21,
            HyperLink = 22,
        }
    }
}
