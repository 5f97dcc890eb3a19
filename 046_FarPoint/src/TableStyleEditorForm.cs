/*
 * Runs a modal dialog that edits the elements of a table style or, when PivotTable is set, a pivot
 * table style for a spread control. One of EditExistingStyle, EditWorkbookStyle, CreateNewStyle or
 * DuplicateStyle prepares a working copy in editingStyle. ShowBuiltInTableStyle then fills the
 * element list, draws a preview and blocks in ShowDialog. The selected list row is turned into an
 * element through parallel index switches, which the Format and Clear buttons and the stripe-size
 * box use to change editingStyle. When the workbook uses flattened styles, the same edits are also
 * kept as StyleFormat and stripe-size pairs in flatStyleFormats. On OK the name is checked and the
 * changes are copied into the original style, added to the collection or sent as undoable
 * commands, depending on mode and the commit flag; EditedStyle gives the result afterwards.
 */
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Commands.PivotTables;
using GrapeCity.Spreadsheet.PivotTables;
using GrapeCity.Spreadsheet.Win;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using TableStyle = FarPoint.Win.Spread.TableStyle;
using Workbook = GrapeCity.Spreadsheet.Workbook;
using TableStyleElementType = GrapeCity.Spreadsheet.TableStyleElementType;
using StyleFormat = GrapeCity.Spreadsheet.StyleFormat;
using Font = GrapeCity.Spreadsheet.Font;
using FontStyle = GrapeCity.Spreadsheet.FontStyle;
using Border = GrapeCity.Spreadsheet.Border;
using Fill = GrapeCity.Spreadsheet.Fill;
using Color = System.Drawing.Color;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;

internal class TableStyleEditorForm : Form
{
    /// <summary>
    /// Working copy that every edit goes to. The list box draws from it and, outside flat mode, the
    /// preview is built from a copy of it. Cancel sets it to null.
    /// </summary>
    private TableStyle editingStyle;
    /// <summary>
    /// Set only by EditWorkbookStyle and kept for the life of the form. When non-null it fills the
    /// name box in place of editingStyle.Name.
    /// </summary>
    private string newStyleName;
    private TableStyleElement[] styleElements;
    /// <summary>
    /// Decides the dialog title, the name-clash rule on OK, what OK stores and what EditedStyle
    /// returns.
    /// </summary>
    private EditorMode editorMode;
    private IContainer components;
    private Label nameLabel;
    private TextBox nameTextBox;
    private GroupBox tableElementGroupBox;
    private TableStyleListBox tableElementListBox;
    private Button clearButton;
    private Button formatButton;
    private GroupBox elementFormattingGroupBox;
    private GroupBox previewGroupBox;
    private PictureBox previewPictureBox;
    private Button okButton;
    private Button cancelButton;
    private CheckBox setAsDefaultCheckBox;
    private GroupBox stripeSizeGroupBox;
    private NameStyleComboBox stripeSizeComboBox;
    private Label formattingInfoLabel;
    private TableLayoutPanel mainLayoutPanel;
    private TableLayoutPanel nameLayoutPanel;
    private TableLayoutPanel elementLayoutPanel;
    private TableLayoutPanel tableElementLayoutPanel;
    private TableLayoutPanel buttonLayoutPanel;
    private TableLayoutPanel previewLayoutPanel;
    private TableLayoutPanel dialogButtonLayoutPanel;
    /// <summary>
    /// Host spread control that supplies the workbook, active sheet, style collection and undo
    /// manager for every operation here.
    /// </summary>
    private RalraNo spread;
    /// <summary>
    /// In Modify mode this is the caller's own style object. OK copies editingStyle into it, and
    /// EditedStyle returns it.
    /// </summary>
    private TableStyle originalStyle;
    /// <summary>
    /// Table style editor strings, loaded in InitalizeControls and used later for the title, list
    /// captions and formatting info text.
    /// </summary>
    private ResourceManager resources;
    /// <summary>
    /// Taken from the bool second argument of ShowBuiltInTableStyle. When true, OK adds to the
    /// collection or runs undoable commands. When false, New and Duplicate only rename editingStyle
    /// and leave storing it to the caller.
    /// </summary>
    private bool commitChanges;
    /// <summary>
    /// Flat-mode record of each element's formatting and stripe size, keyed by element type.
    /// CopyFromConditionalFormats fills it before the dialog shows, and it is handed to the style
    /// commands on OK and in the preview. Tuples are immutable, so every change replaces the whole
    /// entry.
    /// </summary>
    private Dictionary<TableStyleElementType, Tuple<StyleFormat, int>> flatStyleFormats;
    /// <summary>
    /// Remembers the Format Cells tab last confirmed, so the next Format click opens on it.
    /// </summary>
    private FormatCells.FormatCellsTab selectedFormatTab = FormatCells.FormatCellsTab.Font;
    /// <summary>
    /// Horizontal scale factor recorded by ScaleControl and used to scale the list item height; it
    /// stays 1 until scaling happens.
    /// </summary>
    private float scaleFactor = 1F;
    /// <summary>
    /// Null means a plain table style is edited; any pivot table switches the lists, index mappings
    /// and preview to pivot form. It must be set before a public entry point is called, because
    /// those read it while building the dialog.
    /// </summary>
    private IPivotTable pivotTable;

    public TableStyleEditorForm(RalraNo spread)
    {
        // InitializeComponent must run first because InitalizeControls writes text into the
        // controls it creates. The item height, already raised by 4 there, is scaled by
        // scaleFactor and rounded up; for example, 17 at factor 1.5 is 25.5, stored as 26.
        this.InitializeComponent();
        this.InitalizeControls();
        this.spread = spread;
        tableElementListBox.ItemHeight = (int)Math.Ceiling(tableElementListBox.ItemHeight * scaleFactor);
    }

    /// <summary>
    /// Read from the workbook on each use. It decides whether edits are also tracked in
    /// flatStyleFormats and whether OK runs commands or changes the legacy style objects.
    /// </summary>
    private bool Flat => spread.Workbook.Styles.IsFlattenStyles;

    internal IPivotTable PivotTable
    {
        get => pivotTable;
        set => pivotTable = value;
    }

    void InitalizeControls()
    {
        // Localizes the fixed captions; the title set here is replaced later by
        // ShowBuiltInTableStyle.
        resources = SpreadResources.TableStyleEditorStrings;
        nameLabel.Text = resources.GetString("Name");
        okButton.Text = resources.GetString("OK");
        cancelButton.Text = resources.GetString("Cancel");
        elementFormattingGroupBox.Text = resources.GetString("ElementFormatting");
        tableElementGroupBox.Text = resources.GetString("TableElement");
        previewGroupBox.Text = resources.GetString("Preview");
        formatButton.Text = resources.GetString("Format");
        clearButton.Text = resources.GetString("Clear");
        stripeSizeGroupBox.Text = resources.GetString("StripeSize");

        Text = resources.GetString("Text");
    }

    protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
    {
        // Records the horizontal factor before base scaling runs, so the constructor can scale the
        // owner-drawn list's item height with it.
        scaleFactor = factor.Width;
        base.ScaleControl(factor, specified);
    }

    public void EditExistingStyle(TableStyle new_style, bool reset = false)
    {
        // Opens the dialog in Modify mode on a copy of new_style, keeping new_style itself as
        // originalStyle for OK to update. A null style returns without showing anything. In flat
        // mode the element formats are read from the workbook style of the same name first,
        // because the selection handler run by ShowBuiltInTableStyle looks them up. reset is
        // passed through as the commit flag.
        if (null == new_style) return;

        if (Flat)
            flatStyleFormats = this.CopyFromConditionalFormats((GrapeCity.Spreadsheet.TableStyle)spread.Workbook.TableStyles[new_style.Name]);

        editingStyle = new TableStyle(new_style.Name, new_style);
        originalStyle = new_style;
        this.ShowBuiltInTableStyle(EditorMode.Modify, reset);
    }

    public void CreateNewStyle(bool isNewPivotStyle = false, bool isDuplicate = false)
    {
        // Opens the dialog in New mode on an empty style with a generated name; with isDuplicate
        // the name comes from GenerateTableStyleName instead of GenerateTableName. In flat mode
        // every element starts as StyleFormat.Empty with stripe size 1. isNewPivotStyle becomes
        // the commit flag.
        string defaultTableStyleName = isDuplicate
            ? spread.ActiveSheet.GenerateTableStyleName()
            : spread.ActiveSheet.GenerateTableName();
        editingStyle = new TableStyle(defaultTableStyleName);

        if (Flat)
        {
            styleElements = new TableStyleElement[43];
            flatStyleFormats = this.CopyFromConditionalFormats(null);
        }

        this.ShowBuiltInTableStyle(EditorMode.New, isNewPivotStyle);
    }

    private void ShowBuiltInTableStyle(EditorMode type,
        bool isNewPivotStyle = false)
    {
        // Shared tail of all entry points. It stores the mode and commit flag, picks the title
        // from four resource keys (New versus Modify or Duplicate, table versus pivot), fills the
        // element list, sets the name and default box, draws the preview and shows the form
        // modally, returning only when it closes.
        editorMode = type;
        this.commitChanges = isNewPivotStyle;

        bool isNewTable = PivotTable == null;

        Text = resources.GetString(type == EditorMode.New
            ? (isNewTable ? "Text1" : "PivotTableStyle.Text1")
            : (isNewTable ? "Text" : "PivotTableStyle.Text"));

        // Clearing the items resets the selection to none, so setting index 0 below counts as a
        // change and runs onElementTypeSelectedIndexChanged.
        tableElementListBox.Items.Clear();
        if (isNewTable)
        {
            setAsDefaultCheckBox.Text = resources.GetString("SetAsDefault");
            // The order of these 13 captions fixes the table row mapping used by GetElementStyle,
            // ApplyElementStyle, FlatMappingElementType, ApplyStripeSize and the stripe switches,
            // where rows 1 to 4 are the stripe rows. Reordering here means changing all of them.
            tableElementListBox.Items.AddRange(new object[] {
                resources.GetString("WholeTable"),
                resources.GetString("FirstColumnStripe"),
                resources.GetString("SecondColumnStripe"),
                resources.GetString("FirstRowStripe"),
                resources.GetString("SecondRowStripe"),
                resources.GetString("LastColumn"),
                resources.GetString("FirstColumn"),
                resources.GetString("HeaderRow"),
                resources.GetString("TotalRow"),
                resources.GetString("FirstHeaderCell"),
                resources.GetString("LastHeaderCell"),
                resources.GetString("FirstTotalCell"),
                resources.GetString("LastTotalCell") });
        }
        else
        {
            setAsDefaultCheckBox.Text = resources.GetString("PivotTableStyle.SetAsDefault");

            // These are 25 pivot captions. The two report filter rows at 1 and 2 push the stripe
            // rows to 3 through 6, which is why the stripe code adds -2 in pivot mode; for
            // example, pivot row 5 becomes stripe index 3.
            tableElementListBox.Items.AddRange(new object[] {
                resources.GetString("WholeTable"),
                resources.GetString("PivotTableStyle.ReportFilterLabels"),
                resources.GetString("PivotTableStyle.ReportFilterValues"),
                resources.GetString("FirstColumnStripe"),
                resources.GetString("SecondColumnStripe"),
                resources.GetString("FirstRowStripe"),
                resources.GetString("SecondRowStripe"),
                resources.GetString("FirstColumn"),
                resources.GetString("HeaderRow"),
                resources.GetString("FirstHeaderCell"),
                resources.GetString("PivotTableStyle.SubtotalColumn1"),
                resources.GetString("PivotTableStyle.SubtotalColumn2"),
                resources.GetString("PivotTableStyle.SubtotalColumn3"),
                resources.GetString("PivotTableStyle.BlankRow"),
                resources.GetString("PivotTableStyle.SubtotalRow1"),
                resources.GetString("PivotTableStyle.SubtotalRow2"),
                resources.GetString("PivotTableStyle.SubtotalRow3"),
                resources.GetString("PivotTableStyle.ColumnSubheading1"),
                resources.GetString("PivotTableStyle.ColumnSubheading2"),
                resources.GetString("PivotTableStyle.ColumnSubheading3"),
                resources.GetString("PivotTableStyle.RowSubheading1"),
                resources.GetString("PivotTableStyle.RowSubheading2"),
                resources.GetString("PivotTableStyle.RowSubheading3"),
                resources.GetString("PivotTableStyle.GrandTotalColumn"),
                resources.GetString("PivotTableStyle.GrandTotalRow")
            });
        }

        tableElementListBox.ApplyTableStyleFonts = isNewTable;
        // The list draws its items from editingStyle. The selection below runs the handler, which
        // needs editingStyle and, in flat mode, flatStyleFormats already in place.
        tableElementListBox.StyleSource = editingStyle;
        this.tableElementListBox.SelectedIndex = 0;

        // newStyleName, when EditWorkbookStyle has set it, takes priority over the copy's name.
        string style_name = newStyleName ?? editingStyle.Name;
        nameTextBox.Text = style_name;

        // The default box starts checked only when the shown name already is the default. For
        // tables that is the collection's DefaultStyle; for pivots it is the workbook's
        // DefaultPivotTableStyle, if there is one.
        if (isNewTable)
        {
            setAsDefaultCheckBox.Checked = style_name == spread.TableStyleCollection.DefaultStyle;
        }
        else
        {
            ITableStyle dt = spread.Workbook.DefaultPivotTableStyle;
            setAsDefaultCheckBox.Checked = dt != null && style_name == dt.Name;
        }

        this.PreviewTableStyle();
        // Blocks until OK or Cancel closes the form; the caller then reads EditedStyle.
        this.ShowDialog();
    }

    public void EditWorkbookStyle(GrapeCity.Spreadsheet.TableStyle new_style,
        bool isNewPivotStyle = false)
    {
        // Edits a workbook-level style by looking up the spread style of the same name and opening
        // it in Modify mode. The name is kept in newStyleName so the name box shows it.
        newStyleName = new_style.Name;
        this.EditExistingStyle(spread.TableStyleCollection.GetTableStyle(new_style.Name, spread), isNewPivotStyle);
    }

    public void DuplicateStyle(string style_name, bool isModifyPivotStyle = false)
    {
        // Opens the dialog in Duplicate mode on a copy of the named style under a unique generated
        // name. A null or empty name returns without showing. In flat mode the formats are copied
        // from the workbook style of that name.
        if (string.IsNullOrEmpty(style_name)) return;

        if (Flat)
            this.flatStyleFormats = CopyFromConditionalFormats((GrapeCity.Spreadsheet.TableStyle)spread.Workbook.TableStyles[style_name]);

        this.editingStyle = new TableStyle(spread.ActiveSheet.GenerateUniqueName(style_name, PivotTable != null),
            spread.TableStyleCollection.GetTableStyle(style_name, spread));
        this.ShowBuiltInTableStyle(EditorMode.Duplicate, isModifyPivotStyle);
    }

    public TableStyle EditedStyle
    {
        get
        {
            // In Modify mode this returns the original object, which OK updated in place and
            // Cancel leaves untouched. In the other modes it returns the working copy, which
            // Cancel has set to null.
            if (editorMode == EditorMode.Modify)
                return this.originalStyle;
            return this.editingStyle;
        }
        set => this.editingStyle = value;
    }

    void ApplyTableStyleChanges(ref TableStyle new_style)
    {
        // Copies every element of editingStyle for the current kind (13 for tables, 25 for pivots)
        // onto new_style, then its stripe sizes and the name from the text box. suppressHostUpdate
        // is raised for the whole batch and lowered afterwards, and a bound style refreshes its
        // owner's active-sheet views once at the end.
        new_style.suppressHostUpdate = true;

        if (PivotTable == null)
        {
            // Each element is assigned only when the target has none or CompareTo reports a
            // difference, so equal elements are left as they are.
            if (null == new_style.FirstColumn ||
                0 != new_style.FirstColumn.CompareTo(this.editingStyle.FirstColumn))
                new_style.FirstColumn = this.editingStyle.FirstColumn;

            if (null == new_style.FirstColumnStripe ||
                0 != new_style.FirstColumnStripe.CompareTo(this.editingStyle.FirstColumnStripe))
                new_style.FirstColumnStripe = this.editingStyle.FirstColumnStripe;
            // Stripe sizes are plain numbers and are copied without comparison.
            new_style.FirstColumnStripSize = this.editingStyle.FirstColumnStripSize;

            if (null == new_style.FirstHeaderCell ||
                0 != new_style.FirstHeaderCell.CompareTo(this.editingStyle.FirstHeaderCell))
                new_style.FirstHeaderCell = this.editingStyle.FirstHeaderCell;

            if (null == new_style.FirstRowStripe ||
                0 != new_style.FirstRowStripe.CompareTo(this.editingStyle.FirstRowStripe))
                new_style.FirstRowStripe = this.editingStyle.FirstRowStripe;
            new_style.FirstRowStripSize = this.editingStyle.FirstRowStripSize;

            if (null == new_style.FirstTotalCell ||
                0 != new_style.FirstTotalCell.CompareTo(this.editingStyle.FirstTotalCell))
                new_style.FirstTotalCell = this.editingStyle.FirstTotalCell;

            if (null == new_style.HeaderRow ||
                0 != new_style.HeaderRow.CompareTo(this.editingStyle.HeaderRow))
                new_style.HeaderRow = this.editingStyle.HeaderRow;

            if (null == new_style.LastColumn ||
                0 != new_style.LastColumn.CompareTo(this.editingStyle.LastColumn))
                new_style.LastColumn = this.editingStyle.LastColumn;

            if (null == new_style.LastHeaderCell ||
                0 != new_style.LastHeaderCell.CompareTo(this.editingStyle.LastHeaderCell))
                new_style.LastHeaderCell = this.editingStyle.LastHeaderCell;

            if (null == new_style.LastTotalCell ||
                0 != new_style.LastTotalCell.CompareTo(this.editingStyle.LastTotalCell))
                new_style.LastTotalCell = this.editingStyle.LastTotalCell;

            if (null == new_style.SecondColumnStripe ||
                0 != new_style.SecondColumnStripe.CompareTo(this.editingStyle.SecondColumnStripe))
                new_style.SecondColumnStripe = this.editingStyle.SecondColumnStripe;
            new_style.SecondColumnStripSize = this.editingStyle.SecondColumnStripSize;

            if (null == new_style.SecondRowStripe ||
                0 != new_style.SecondRowStripe.CompareTo(this.editingStyle.SecondRowStripe))
                new_style.SecondRowStripe = this.editingStyle.SecondRowStripe;
            new_style.SecondRowStripSize = this.editingStyle.SecondRowStripSize;

            if (null == new_style.TotalRow ||
                0 != new_style.TotalRow.CompareTo(this.editingStyle.TotalRow))
                new_style.TotalRow = this.editingStyle.TotalRow;

            if (null == new_style.WholeTable ||
                0 != new_style.WholeTable.CompareTo(this.editingStyle.WholeTable))
                new_style.WholeTable = this.editingStyle.WholeTable;
        }
        else
        {
            if (null == new_style.WholeTable ||
                0 != new_style.WholeTable.CompareTo(this.editingStyle.WholeTable))
                new_style.WholeTable = this.editingStyle.WholeTable;
            if (null == new_style.ReportFilterLabels ||
                0 != new_style.ReportFilterLabels.CompareTo(this.editingStyle.ReportFilterLabels))
                new_style.ReportFilterLabels = this.editingStyle.ReportFilterLabels;
            if (null == new_style.ReportFilterValues ||
                0 != new_style.ReportFilterValues.CompareTo(this.editingStyle.ReportFilterValues))
                new_style.ReportFilterValues = this.editingStyle.ReportFilterValues;
            if (null == new_style.FirstColumnStripe ||
                0 != new_style.FirstColumnStripe.CompareTo(this.editingStyle.FirstColumnStripe))
                new_style.FirstColumnStripe = this.editingStyle.FirstColumnStripe;
            if (null == new_style.SecondColumnStripe ||
                0 != new_style.SecondColumnStripe.CompareTo(this.editingStyle.SecondColumnStripe))
                new_style.SecondColumnStripe = this.editingStyle.SecondColumnStripe;
            if (null == new_style.FirstRowStripe ||
                0 != new_style.FirstRowStripe.CompareTo(this.editingStyle.FirstRowStripe))
                new_style.FirstRowStripe = this.editingStyle.FirstRowStripe;
            if (null == new_style.SecondRowStripe ||
                0 != new_style.SecondRowStripe.CompareTo(this.editingStyle.SecondRowStripe))
                new_style.SecondRowStripe = this.editingStyle.SecondRowStripe;
            if (null == new_style.FirstColumn ||
                0 != new_style.FirstColumn.CompareTo(this.editingStyle.FirstColumn))
                new_style.FirstColumn = this.editingStyle.FirstColumn;
            if (null == new_style.HeaderRow ||
                0 != new_style.HeaderRow.CompareTo(this.editingStyle.HeaderRow))
                new_style.HeaderRow = this.editingStyle.HeaderRow;
            if (null == new_style.FirstHeaderCell ||
                0 != new_style.FirstHeaderCell.CompareTo(this.editingStyle.FirstHeaderCell))
                new_style.FirstHeaderCell = this.editingStyle.FirstHeaderCell;
            if (null == new_style.SubtotalColumn1 ||
                0 != new_style.SubtotalColumn1.CompareTo(this.editingStyle.SubtotalColumn1))
                new_style.SubtotalColumn1 = this.editingStyle.SubtotalColumn1;
            if (null == new_style.SubtotalColumn2 ||
                0 != new_style.SubtotalColumn2.CompareTo(this.editingStyle.SubtotalColumn2))
                new_style.SubtotalColumn2 = this.editingStyle.SubtotalColumn2;
            if (null == new_style.SubtotalColumn3 ||
                0 != new_style.SubtotalColumn3.CompareTo(this.editingStyle.SubtotalColumn3))
                new_style.SubtotalColumn3 = this.editingStyle.SubtotalColumn3;
            if (null == new_style.BlankRow ||
                0 != new_style.BlankRow.CompareTo(this.editingStyle.BlankRow))
                new_style.BlankRow = this.editingStyle.BlankRow;
            if (null == new_style.SubtotalRow1 ||
                0 != new_style.SubtotalRow1.CompareTo(this.editingStyle.SubtotalRow1))
                new_style.SubtotalRow1 = this.editingStyle.SubtotalRow1;
            if (null == new_style.SubtotalRow2 ||
                0 != new_style.SubtotalRow2.CompareTo(this.editingStyle.SubtotalRow2))
                new_style.SubtotalRow2 = this.editingStyle.SubtotalRow2;
            if (null == new_style.SubtotalRow3 ||
                0 != new_style.SubtotalRow3.CompareTo(this.editingStyle.SubtotalRow3))
                new_style.SubtotalRow3 = this.editingStyle.SubtotalRow3;
            if (null == new_style.ColumnSubheading1 ||
                0 != new_style.ColumnSubheading1.CompareTo(this.editingStyle.ColumnSubheading1))
                new_style.ColumnSubheading1 = this.editingStyle.ColumnSubheading1;
            if (null == new_style.ColumnSubheading2 ||
                0 != new_style.ColumnSubheading2.CompareTo(this.editingStyle.ColumnSubheading2))
                new_style.ColumnSubheading2 = this.editingStyle.ColumnSubheading2;
            if (null == new_style.ColumnSubheading3 ||
                0 != new_style.ColumnSubheading3.CompareTo(this.editingStyle.ColumnSubheading3))
                new_style.ColumnSubheading3 = this.editingStyle.ColumnSubheading3;
            if (null == new_style.RowSubheading1 ||
                0 != new_style.RowSubheading1.CompareTo(this.editingStyle.RowSubheading1))
                new_style.RowSubheading1 = this.editingStyle.RowSubheading1;
            if (null == new_style.RowSubheading2 ||
                0 != new_style.RowSubheading2.CompareTo(this.editingStyle.RowSubheading2))
                new_style.RowSubheading2 = this.editingStyle.RowSubheading2;
            if (null == new_style.RowSubheading3 ||
                0 != new_style.RowSubheading3.CompareTo(this.editingStyle.RowSubheading3))
                new_style.RowSubheading3 = this.editingStyle.RowSubheading3;
            if (null == new_style.LastColumn ||
                0 != new_style.LastColumn.CompareTo(this.editingStyle.LastColumn))
                new_style.LastColumn = this.editingStyle.LastColumn;
            if (null == new_style.TotalRow ||
                0 != new_style.TotalRow.CompareTo(this.editingStyle.TotalRow))
                new_style.TotalRow = this.editingStyle.TotalRow;

            // The pivot branch copies the same four stripe sizes after all of its elements.
            new_style.FirstColumnStripSize = this.editingStyle.FirstColumnStripSize;
            new_style.SecondColumnStripSize = this.editingStyle.SecondColumnStripSize;
            new_style.FirstRowStripSize = this.editingStyle.FirstRowStripSize;
            new_style.SecondRowStripSize = this.editingStyle.SecondRowStripSize;
        }

        new_style.suppressHostUpdate = false;
        // The name comes straight from the text box, so OK's name validation has to run before
        // this method is called.
        new_style.Name = this.nameTextBox.Text;
        if (new_style.isBound)
            (new_style.styleOwner.ActiveSheet as SpreadWorksheet2).SheetView.RefreshSpreadViews();
    }

    TableElementStyle GetElementStyle(int list_index)
    {
        // Maps a list row to the element of editingStyle in the caption order of
        // ShowBuiltInTableStyle. It returns null when editingStyle is null, when the row is out of
        // range (such as -1 with nothing selected), or when the element itself is unset.
        if (null != this.editingStyle)
        {
            if (PivotTable == null)
            {
                switch (list_index)
                {
                    case 0:
                        return this.editingStyle.WholeTable;
                    case 1:
                        return this.editingStyle.FirstColumnStripe;
                    case 2:
                        return this.editingStyle.SecondColumnStripe;
                    case 3:
                        return this.editingStyle.FirstRowStripe;
                    case 4:
                        return this.editingStyle.SecondRowStripe;
                    case 5:
                        return this.editingStyle.LastColumn;
                    case 6:
                        return this.editingStyle.FirstColumn;
                    case 7:
                        return this.editingStyle.HeaderRow;
                    case 8:
                        return this.editingStyle.TotalRow;
                    case 9:
                        return this.editingStyle.FirstHeaderCell;
                    case 10:
                        return this.editingStyle.LastHeaderCell;
                    case 11:
                        return this.editingStyle.FirstTotalCell;
                    case 12:
                        return this.editingStyle.LastTotalCell;
                }
            }
            else
            {
                switch (list_index)
                {
                    case 0:
                        return this.editingStyle.WholeTable;
                    case 1:
                        return this.editingStyle.ReportFilterLabels;
                    case 2:
                        return this.editingStyle.ReportFilterValues;
                    case 3:
                        return this.editingStyle.FirstColumnStripe;
                    case 4:
                        return this.editingStyle.SecondColumnStripe;
                    case 5:
                        return this.editingStyle.FirstRowStripe;
                    case 6:
                        return this.editingStyle.SecondRowStripe;
                    case 7:
                        return this.editingStyle.FirstColumn;
                    case 8:
                        return this.editingStyle.HeaderRow;
                    case 9:
                        return this.editingStyle.FirstHeaderCell;
                    case 10:
                        return this.editingStyle.SubtotalColumn1;
                    case 11:
                        return this.editingStyle.SubtotalColumn2;
                    case 12:
                        return this.editingStyle.SubtotalColumn3;
                    case 13:
                        return this.editingStyle.BlankRow;
                    case 14:
                        return this.editingStyle.SubtotalRow1;
                    case 15:
                        return this.editingStyle.SubtotalRow2;
                    case 16:
                        return this.editingStyle.SubtotalRow3;
                    case 17:
                        return this.editingStyle.ColumnSubheading1;
                    case 18:
                        return this.editingStyle.ColumnSubheading2;
                    case 19:
                        return this.editingStyle.ColumnSubheading3;
                    case 20:
                        return this.editingStyle.RowSubheading1;
                    case 21:
                        return this.editingStyle.RowSubheading2;
                    case 22:
                        return this.editingStyle.RowSubheading3;
                    case 23:
                        return this.editingStyle.LastColumn;
                    case 24:
                        return this.editingStyle.TotalRow;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Builds one entry per element type, holding its formatting and stripe size, in the form the
    /// flat commands expect. An element without formatting, or every element with a null ts, gets
    /// StyleFormat.Empty with size 1.
    /// </summary>
    Dictionary<TableStyleElementType, Tuple<StyleFormat, int>> CopyFromConditionalFormats(GrapeCity.Spreadsheet.TableStyle ts)
    {
        var dic = new Dictionary<TableStyleElementType, Tuple<StyleFormat, int>>();

        if (PivotTable == null)
        {
            // Walks the enum values and keeps only those not above LastTotalCell, so which types
            // the table dictionary holds depends on the enum's ordering.
            foreach (TableStyleElementType element_type in Enum.GetValues(typeof(TableStyleElementType)))
            {
                if (element_type > TableStyleElementType.LastTotalCell)
                    continue;

                var copy_all_style_format = StyleFormat.Empty;
                var copy_all_gradient = GradientFillEffect.Empty;
                int stripe_size = 1;
                if (null != ts)
                {
                    // The stripe size is read only when formatting exists; an element without
                    // formatting keeps size 1 whatever its own StripeSize is.
                    var format_all = ts[element_type].Formatting;
                    if (null != format_all)
                    {
                        // Converts the differential format into a full StyleFormat. The gradient
                        // output is also filled, but only the StyleFormat goes into the entry.
                        ConditionalFormattingUtils.CopyFromDifferentialFormat(
                            spread.Workbook,
                            format_all, ref copy_all_style_format, ref copy_all_gradient);
                        stripe_size = ts[element_type].StripeSize;
                    }
                }

                dic.Add(element_type, new Tuple<StyleFormat, int>(copy_all_style_format, stripe_size));
            }
        }
        else
        {
            // The 25 pivot element types, one for each pivot list row. The dictionary is keyed by
            // type, so their order here does not matter.
            var types = new TableStyleElementType[]
            {
                TableStyleElementType.WholeTable,
                TableStyleElementType.FilterLabels,
                TableStyleElementType.FilterValues,
                TableStyleElementType.FirstRowStripe,
                TableStyleElementType.SecondRowStripe,
                TableStyleElementType.FirstColumnStripe,
                TableStyleElementType.SecondColumnStripe,
                TableStyleElementType.FirstColumn,
                TableStyleElementType.HeaderRow,
                TableStyleElementType.FirstHeaderCell,
                TableStyleElementType.SubtotalColumn1,
                TableStyleElementType.SubtotalColumn2,
                TableStyleElementType.SubtotalColumn3,
                TableStyleElementType.BlankRow,
                TableStyleElementType.SubtotalRow1,
                TableStyleElementType.SubtotalRow2,
                TableStyleElementType.SubtotalRow3,
                TableStyleElementType.ColumnSubheading1,
                TableStyleElementType.ColumnSubheading2,
                TableStyleElementType.ColumnSubheading3,
                TableStyleElementType.RowSubheading1,
                TableStyleElementType.RowSubheading2,
                TableStyleElementType.RowSubheading3,
                TableStyleElementType.LastColumn,
                TableStyleElementType.TotalRow
            };

            for (int i = 0, length = types.Length; i < length; i++)
            {
                TableStyleElementType type = types[i];
                var copy_all_style_format = StyleFormat.Empty;
                var copy_all_gradient = GradientFillEffect.Empty;
                int stripe_size = 1;
                if (null != ts)
                {
                    var format_all = ts[type].Formatting;
                    if (null != format_all)
                    {
                        ConditionalFormattingUtils.CopyFromDifferentialFormat(spread.Workbook, format_all, ref copy_all_style_format, ref copy_all_gradient);
                        stripe_size = ts[type].StripeSize;
                    }
                }

                dic.Add(type, new Tuple<StyleFormat, int>(copy_all_style_format, stripe_size));
            }
        }
        return dic;
    }

    TableStyleElementType FlatMappingElementType(int list_index)
    {
        // Maps a list row to the type that indexes flatStyleFormats. Any row not listed, including
        // table row 0 and -1, falls through to WholeTable at the end.
        if (PivotTable == null)
        {
            switch (list_index)
            {
                case 1:
                    return TableStyleElementType.FirstRowStripe;
                case 2:
                    return TableStyleElementType.SecondRowStripe;
                case 3:
                    return TableStyleElementType.FirstColumnStripe;
                case 4:
                    return TableStyleElementType.SecondColumnStripe;
                case 5:
                    return TableStyleElementType.LastColumn;
                case 6:
                    return TableStyleElementType.FirstColumn;
                case 7:
                    return TableStyleElementType.HeaderRow;
                case 8:
                    return TableStyleElementType.TotalRow;
                case 9:
                    return TableStyleElementType.FirstHeaderCell;
                case 10:
                    return TableStyleElementType.LastHeaderCell;
                case 11:
                    return TableStyleElementType.FirstTotalCell;
                case 12:
                    return TableStyleElementType.LastTotalCell;
            }
        }
        else
        {
            switch (list_index)
            {
                case 0:
                    return TableStyleElementType.WholeTable;
                case 1:
                    return TableStyleElementType.FilterLabels;
                case 2:
                    return TableStyleElementType.FilterValues;
                case 3:
                    return TableStyleElementType.FirstRowStripe;
                case 4:
                    return TableStyleElementType.SecondRowStripe;
                case 5:
                    return TableStyleElementType.FirstColumnStripe;
                case 6:
                    return TableStyleElementType.SecondColumnStripe;
                case 7:
                    return TableStyleElementType.FirstColumn;
                case 8:
                    return TableStyleElementType.HeaderRow;
                case 9:
                    return TableStyleElementType.FirstHeaderCell;
                case 10:
                    return TableStyleElementType.SubtotalColumn1;
                case 11:
                    return TableStyleElementType.SubtotalColumn2;
                case 12:
                    return TableStyleElementType.SubtotalColumn3;
                case 13:
                    return TableStyleElementType.BlankRow;
                case 14:
                    return TableStyleElementType.SubtotalRow1;
                case 15:
                    return TableStyleElementType.SubtotalRow2;
                case 16:
                    return TableStyleElementType.SubtotalRow3;
                case 17:
                    return TableStyleElementType.ColumnSubheading1;
                case 18:
                    return TableStyleElementType.ColumnSubheading2;
                case 19:
                    return TableStyleElementType.ColumnSubheading3;
                case 20:
                    return TableStyleElementType.RowSubheading1;
                case 21:
                    return TableStyleElementType.RowSubheading2;
                case 22:
                    return TableStyleElementType.RowSubheading3;
                case 23:
                    return TableStyleElementType.LastColumn;
                case 24:
                    return TableStyleElementType.TotalRow;
            }
        }

        return TableStyleElementType.WholeTable;
    }

    void MarkChanged(TableStyleElementType type, StyleFormat style_format)
    {
        Tuple<StyleFormat, int> t;
        // Replaces an element's format while keeping its stripe size; a type with no entry is
        // ignored.
        if (this.flatStyleFormats.TryGetValue(type, out t))
            this.flatStyleFormats[type] = new Tuple<StyleFormat, int>(style_format, t.Item2);
    }

    void MarkChangedStripeSize(int index)
    {
        // Stores a new stripe size for the selected stripe row and keeps its format. The row gets
        // the same pivot shift of -2 as the other stripe code, and rows other than 1 to 4 return
        // without change.
        var set_type = TableStyleElementType.FirstRowStripe;

        int l_index = this.tableElementListBox.SelectedIndex + (PivotTable == null ? 0 : -2);
        switch (l_index)
        {
            case 1:
                set_type = TableStyleElementType.FirstRowStripe;
                break;
            case 2:
                set_type = TableStyleElementType.SecondRowStripe;
                break;
            case 3:
                set_type = TableStyleElementType.FirstColumnStripe;
                break;
            case 4:
                set_type = TableStyleElementType.SecondColumnStripe;
                break;
            default:
                return;
        }

        Tuple<StyleFormat, int> t;
        if (this.flatStyleFormats.TryGetValue(set_type, out t))
            this.flatStyleFormats[set_type] = new Tuple<StyleFormat, int>(t.Item1, index);
    }

    static TableElementStyle GetElementStyle(StyleFormat sf, Workbook wb)
    {
        // Converts a flat StyleFormat into the legacy TableElementStyle that editingStyle, the
        // list box and FormattingInfo use. The back color is taken only from a non-empty fill, and
        // the border only from a non-empty border (otherwise an empty TableBorder). The font color
        // is always converted.
        Color back_color = Color.Empty;
        TableBorder border = new TableBorder();

        Fill fill = sf.Fill;
        if (!fill.IsEmpty())
        {
            fill = sf.Fill;
            back_color = fill.BackgroundColor.ToDrawingColor(wb);
        }

        Border border_value = sf.Border;
        if (!border_value.IsEmpty())
            border = DifferentialFormatExtensions.ToTableBorderFromBorder(sf.Border, wb);

        Color fore_color = sf.Font.Color.ToDrawingColor(wb);


        var regularbolditalic = RegularBoldItalicFontStyle.NotSet;
        var strikeout = StrikeoutFontStyle.NotSet;

        Font font = sf.Font;
        // Only the listed combinations are decoded: Bold and/or Italic with or without
        // Strikethrough, Regular, or Strikethrough alone. For example, Bold|Strikethrough gives
        // Bold plus Strikeout, while any other combination leaves both values NotSet.
        switch (font.Style)
        {
            case FontStyle.Bold | FontStyle.Italic:
            case FontStyle.Bold | FontStyle.Italic | FontStyle.Strikethrough:
                regularbolditalic |= RegularBoldItalicFontStyle.BoldItalic;
                font = sf.Font;
                if ((font.Style & FontStyle.Strikethrough) != 0)
                    strikeout = StrikeoutFontStyle.Strikeout;
                break;
            case FontStyle.Bold:
            case FontStyle.Bold | FontStyle.Strikethrough:
                regularbolditalic |= RegularBoldItalicFontStyle.Bold;
                font = sf.Font;
                if ((font.Style & FontStyle.Strikethrough) != 0)
                    strikeout = StrikeoutFontStyle.Strikeout;
                break;
            case FontStyle.Italic:
            case FontStyle.Italic | FontStyle.Strikethrough:
                regularbolditalic |= RegularBoldItalicFontStyle.Italic;
                font = sf.Font;
                if ((font.Style & FontStyle.Strikethrough) != 0)
                    strikeout = StrikeoutFontStyle.Strikeout;
                break;
            case FontStyle.Regular:
                regularbolditalic = RegularBoldItalicFontStyle.Regular;
                break;

            case FontStyle.Strikethrough:
                strikeout = StrikeoutFontStyle.Strikeout;
                break;
        }

        var underline = UnderlineFontStyle.NotSet;
        font = sf.Font;
        // All four underline kinds become a single Underline flag; None stays None, and any other
        // value stays NotSet.
        switch (font.Underline)
        {
            case UnderlineStyle.None:
                underline = UnderlineFontStyle.None;
                break;
            case UnderlineStyle.Single:
            case UnderlineStyle.Double:
            case UnderlineStyle.SingleAccounting:
            case UnderlineStyle.DoubleAccounting:
                underline = UnderlineFontStyle.Underline;
                break;
        }

        return new TableElementStyle(border, back_color, fore_color,
            regularbolditalic, strikeout, underline);
    }

    private void onFormatButtonClicked(object sender, EventArgs e)
    {
        // Opens a format dialog for the selected element and, on OK, writes the result into
        // editingStyle. In flat mode it edits the entry from flatStyleFormats with Format Cells,
        // stores it back with MarkChanged and converts it with the static GetElementStyle so the
        // legacy working copy stays in step. Otherwise it edits the legacy element through
        // LegacyFormatDialog.
        TableElementStyle new_element_style = null;
        Color back_color = Color.Empty;
        Color fore_color = Color.Empty;
        TableBorder border = null;

        StyleFormat new_sf = StyleFormat.Empty;

        if (this.Flat)
        {
            var wb = this.spread.Workbook;

            TableStyleElementType element_type
                = FlatMappingElementType(this.tableElementListBox.SelectedIndex);

            Tuple<StyleFormat, int> t;
            // An element type with no dictionary entry leaves the click without effect.
            if (this.flatStyleFormats.TryGetValue(element_type, out t))
            {
                new_sf = t.Item1;

                var gradient = GradientFillEffect.Empty;
                // A gradient fill is looked up in the workbook styles and passed to the dialog as
                // its own argument.
                if (new_sf.Fill.HasGradientEffect)
                    gradient = wb.Styles.GetGradientEffect(new_sf.Fill);

                var fc = new FormatCells(new_sf, gradient, null, wb.ActiveSheet, this.selectedFormatTab, false, false);
                fc.ShowNormalFont = false;
                if (DialogResult.OK == fc.ShowDialog())
                {
                    new_sf = fc.StyleFormat;
                    // A gradient chosen in the dialog is turned back into a workbook fill before
                    // the format is stored.
                    if (fc.isGradientFill)
                        new_sf.Fill = wb.Styles.CreateGradientFill(fc.gradientFill);

                    TableElementStyle tes = GetElementStyle(new_sf, this.spread.Workbook);
                    if (tes != null)
                    {
                        back_color = tes.BackColor;
                        fore_color = tes.ForeColor;
                        border = tes.Border;
                    }

                    if (null == border)
                        border = new TableBorder();

                    new_element_style = new TableElementStyle(border, back_color, fore_color,
                        tes.FontStyle, tes.StrikeOut, tes.Underline);

                    // The tab is remembered only when the dialog is confirmed.
                    this.selectedFormatTab = fc.SelectedTab;
                    MarkChanged(element_type, new_sf);
                    fc.Dispose();
                }
            }
        }
        else
        {
            SpreadFontStyle ufs = null;
            FarPoint.Win.Spread.CellType.IFormatter format = null;

            TableElementStyle _ses = GetElementStyle(this.tableElementListBox.SelectedIndex);
            if (null != _ses)
            {
                ufs = new SpreadFontStyle(_ses.FontStyle, _ses.StrikeOut, _ses.Underline);
                back_color = _ses.BackColor;
                fore_color = _ses.ForeColor;
                border = _ses.Border;
            }

            if (null == border)
                border = new TableBorder();

            // No number format is offered; format stays null.
            LegacyFormatDialog hd = new LegacyFormatDialog(format, ufs, fore_color, null,
                            back_color, border,
                            false);
            hd.ShowDialog();
            if (DialogResult.OK == hd.DialogResult)
            {
                new_element_style = new TableElementStyle(hd.TableBorderSettings, hd.FillColor,
                    hd.TextColor, hd.FontStyle.RegularBoldItalic, hd.FontStyle.Strikeout,
                    hd.FontStyle.Underline);
            }
        }

        // A cancelled dialog leaves the style, preview and buttons unchanged.
        if (null != new_element_style)
        {
            this.ApplyElementStyle(this.editingStyle, new_element_style);
            this.PreviewTableStyle();
            this.Invalidate();
            this.tableElementListBox.Invalidate();

            if (this.Flat)
            {
                // In flat mode, Clear follows the stored StyleFormat rather than the converted
                // element style.
                this.clearButton.Enabled = !new_sf.IsEmpty();
            }
            else
            {
                if (null == new_element_style || new_element_style.IsEmpty)
                    this.clearButton.Enabled = false;
                else
                    this.clearButton.Enabled = true;
            }

            this.formattingInfoLabel.Text = FormattingInfo;
            this.previewGroupBox.Invalidate();
        }
    }

    private void onClearButtonClicked(object sender, EventArgs e)
    {
        // Resets the selected element to no formatting and stripe size 1. Moving the stripe box to
        // its first entry runs onStripeSize if the index changes. Flat mode empties the dictionary
        // entry and sets its size to 1; editingStyle then gets a null element and size 1, and
        // reassigning the list source redraws it.
        if (null != this.editingStyle)
        {
            this.stripeSizeComboBox.SelectedIndex = 0;

            if (this.Flat)
            {
                MarkChanged(FlatMappingElementType(this.tableElementListBox.SelectedIndex), StyleFormat.Empty);
                MarkChangedStripeSize(1);
            }

            this.ApplyElementStyle(this.editingStyle, null);
            this.ApplyStripeSize(this.editingStyle, 1);
            this.tableElementListBox.StyleSource = this.editingStyle;
            this.PreviewTableStyle();

            this.clearButton.Enabled = false;
            this.formattingInfoLabel.Text = string.Empty;

            this.tableElementListBox.Invalidate();
            this.previewGroupBox.Invalidate();
            this.Invalidate();
        }
    }

    void ApplyStripeSize(TableStyle style, int stripe_size)
    {
        // Writes a stripe size into the legacy style for the selected stripe row; rows outside 1
        // to 4 after the pivot shift of -2 are ignored. For example, pivot row 4 gives index 2,
        // the second column stripe size.
        if (style != null)
        {
            int index = this.tableElementListBox.SelectedIndex + (PivotTable == null ? 0 : -2);
            switch (index)
            {
                case 1:
                    style.FirstColumnStripSize = stripe_size;
                    break;
                case 2:
                    style.SecondColumnStripSize = stripe_size;
                    break;
                case 3:
                    style.FirstRowStripSize = stripe_size;
                    break;
                case 4:
                    style.SecondRowStripSize = stripe_size;
                    break;
            }
        }
    }

    /// <summary>
    /// Apply TableElementStyle(setter)
    /// </summary>
    void ApplyElementStyle(TableStyle style, TableElementStyle value)
    {
        // Sets the selected element of style to value in the same row order as GetElementStyle. A
        // null value removes the element's formatting, and a row out of range changes nothing.
        if (style != null)
        {
            if (PivotTable == null)
            {
                int index = this.tableElementListBox.SelectedIndex;
                switch (index)
                {
                    case 0:
                        style.WholeTable = value;
                        break;
                    case 1:
                        style.FirstColumnStripe = value;
                        break;
                    case 2:
                        style.SecondColumnStripe = value;
                        break;
                    case 3:
                        style.FirstRowStripe = value;
                        break;
                    case 4:
                        style.SecondRowStripe = value;
                        break;
                    case 5:
                        style.LastColumn = value;
                        break;
                    case 6:
                        style.FirstColumn = value;
                        break;
                    case 7:
                        style.HeaderRow = value;
                        break;
                    case 8:
                        style.TotalRow = value;
                        break;
                    case 9:
                        style.FirstHeaderCell = value;
                        break;
                    case 10:
                        style.LastHeaderCell = value;
                        break;
                    case 11:
                        style.FirstTotalCell = value;
                        break;
                    case 12:
                        style.LastTotalCell = value;
                        break;
                }
            }
            else
            {
                int index = this.tableElementListBox.SelectedIndex;
                switch (index)
                {
                    case 0:
                        style.WholeTable = value;
                        break;
                    case 1:
                        style.ReportFilterLabels = value;
                        break;
                    case 2:
                        style.ReportFilterValues = value;
                        break;
                    case 3:
                        style.FirstColumnStripe = value;
                        break;
                    case 4:
                        style.SecondColumnStripe = value;
                        break;
                    case 5:
                        style.FirstRowStripe = value;
                        break;
                    case 6:
                        style.SecondRowStripe = value;
                        break;
                    case 7:
                        style.FirstColumn = value;
                        break;
                    case 8:
                        style.HeaderRow = value;
                        break;
                    case 9:
                        style.FirstHeaderCell = value;
                        break;
                    case 10:
                        style.SubtotalColumn1 = value;
                        break;
                    case 11:
                        style.SubtotalColumn2 = value;
                        break;
                    case 12:
                        style.SubtotalColumn3 = value;
                        break;
                    case 13:
                        style.BlankRow = value;
                        break;
                    case 14:
                        style.SubtotalRow1 = value;
                        break;
                    case 15:
                        style.SubtotalRow2 = value;
                        break;
                    case 16:
                        style.SubtotalRow3 = value;
                        break;
                    case 17:
                        style.ColumnSubheading1 = value;
                        break;
                    case 18:
                        style.ColumnSubheading2 = value;
                        break;
                    case 19:
                        style.ColumnSubheading3 = value;
                        break;
                    case 20:
                        style.RowSubheading1 = value;
                        break;
                    case 21:
                        style.RowSubheading2 = value;
                        break;
                    case 22:
                        style.RowSubheading3 = value;
                        break;
                    case 23:
                        style.LastColumn = value;
                        break;
                    case 24:
                        style.TotalRow = value;
                        break;
                }
            }
        }
    }

    private void OnButtonOKClicked(object sender, EventArgs e)
    {
        // Validates the name, stores the result according to mode and commit flag, and closes with
        // OK. Each validation failure shows a message and keeps the dialog open.
        if (string.IsNullOrEmpty(this.nameTextBox.Text))
        {
            MessageBox.Show(SpreadResources.ResourceStrings2.GetString("Table.StyleNameIsNullOrEmpty"),
                "Spread", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            return;
        }

        // A name is refused if it is built in. In Modify mode it is refused if another style
        // already has it, though keeping the original name is allowed. In New or Duplicate mode it
        // is refused if any style has it. && binds tighter than ||, so the last clause reads as
        // (New or Duplicate) and the name exists.
        if (this.spread.TableStyleCollection.BuiltInTableStyleName.Contains(this.nameTextBox.Text) ||
            (this.editorMode == EditorMode.Modify && spread.TableStyleCollection[this.nameTextBox.Text] != null &&
            this.originalStyle.Name != this.nameTextBox.Text) ||
            (this.editorMode == EditorMode.New || this.editorMode == EditorMode.Duplicate) && spread.TableStyleCollection[this.nameTextBox.Text] != null)
        {
            MessageBox.Show(SpreadResources.ResourceStrings2.GetString("Table.ItemAlreadyExist"),
                "Spread", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            return;
        }

        // Without the commit flag, Modify copies the edits into originalStyle here. With it, the
        // copy happens in the commit branch below for legacy styles, or is left to the commands in
        // flat mode.
        if (this.editorMode == EditorMode.Modify)
        {
            if (!this.commitChanges)
                this.ApplyTableStyleChanges(ref this.originalStyle);
        }
        else
        {
            // New and Duplicate only rename the working copy; the caller or the commit branch
            // stores it.
            this.editingStyle.Name = this.nameTextBox.Text;
        }

        if (this.commitChanges)
        {
            RalraNo spread = this.spread;
            // In Modify mode editingStyle still carries the name it was opened with. So name is
            // the old name, and the text box supplies the new one to the Modify commands.
            string name = this.editingStyle.Name;

            // Legacy styles are stored directly on the collection and the original object, outside
            // the undo manager.
            if (!this.Flat)
            {
                switch (this.editorMode)
                {
                    case EditorMode.New:
                    case EditorMode.Duplicate:
                        spread.TableStyleCollection.Add(this.editingStyle);
                        break;

                    case EditorMode.Modify:
                        this.ApplyTableStyleChanges(ref this.originalStyle);
                        break;
                }

                if (this.IsDefaultStyle)
                    spread.TableStyleCollection.DefaultStyle = this.nameTextBox.Text;
            }
            else
            {
                // Flat styles go through the host's UndoManager. The pivot variants also receive
                // the pivot table the dialog was opened for.
                switch (this.editorMode)
                {
                    case EditorMode.New:
                    case EditorMode.Duplicate:
                        if (null != this.PivotTable)
                        {
                            spread.UndoManager.Execute(
                                PivotTableCommand.AddPivotStyle(
                                    this.PivotTable, this.flatStyleFormats, name, this.IsDefaultStyle, null,
                                    this.editorMode == EditorMode.Duplicate));
                        }
                        else
                        {
                            spread.UndoManager.Execute(
                                TableStyleCommand.Add(spread.Workbook, this.flatStyleFormats,
                                    name, this.IsDefaultStyle));
                        }
                        break;

                    case EditorMode.Modify:
                        if (null != this.PivotTable)
                        {
                            spread.UndoManager.Execute(
                                PivotTableCommand.ModifyPivotStyle(
                                    this.PivotTable, this.flatStyleFormats, name,
                                    this.IsDefaultStyle,
                                    nameTextBox.Text, false));
                        }
                        else
                        {
                            spread.UndoManager.Execute(
                                TableStyleCommand.Modify(spread.Workbook, this.flatStyleFormats,
                                    name, this.IsDefaultStyle, nameTextBox.Text));
                        }
                        break;
                }
            }
        }

        this.DialogResult = DialogResult.OK;
        this.Close();
    }

    private void OnButtonCancelClicked(object sender, EventArgs e)
    {
        // Nulls the working copy so EditedStyle reports nothing for New and Duplicate;
        // originalStyle is not touched.
        this.editingStyle = null;
        this.DialogResult = DialogResult.Cancel;
        this.Close();
    }

    string FormattingInfo
    {
        get
        {
            // Builds the Element Formatting text from the selected element of editingStyle: font
            // style, strikethrough, underline and text color, then the back color (or a shaded
            // note in flat mode), then border sides. An unset or empty element gives an empty
            // string. If the Info texts read Left, Top and Borders, Bold with left and top borders
            // traces to "Bold;", then "Bold; Left, Top," and, after trimming, "Bold; Left, Top
            // Borders".
            string result = string.Empty;
            TableElementStyle tes = GetElementStyle(this.tableElementListBox.SelectedIndex);
            if (tes != null && !tes.IsEmpty)
            {
                // Bold, Italic
                if (default(RegularBoldItalicFontStyle) != tes.FontStyle)
                    result += tes.FontStyle.ToString();

                // Strikethrough
                if (StrikeoutFontStyle.Strikeout == tes.StrikeOut)
                    result += (string.IsNullOrEmpty(result) ? "" : " ") + "Strikethrough";

                // Underline
                if (UnderlineFontStyle.Underline == tes.Underline)
                    result += (string.IsNullOrEmpty(result) ? "" : " ") + "Underline";

                // Color
                if (tes.ForeColor != Color.Empty)
                    result += (string.IsNullOrEmpty(result) ? "" : " ") +
                        (tes.ForeColor.IsNamedColor ? tes.ForeColor.Name : tes.ForeColor.ToString());

                // In flat mode, a gradient, a pattern other than Automatic or a defined pattern
                // color is reported with the Info.Shaded text instead of a single back color.
                if (Flat)
                {
                    TableStyleElementType index = FlatMappingElementType(this.tableElementListBox.SelectedIndex);
                    Tuple<StyleFormat, int> t;
                    if (this.flatStyleFormats.TryGetValue(index, out t))
                    {
                        StyleFormat style_format = t.Item1;
                        if (style_format.Fill.HasGradientEffect ||
                            PatternType.Automatic != style_format.Fill.PatternType ||
                            !style_format.Fill.PatternColor.IsNoDefinedColor())
                        {
                            result += (string.IsNullOrEmpty(result) ? "" : ";") +
                                this.resources.GetString("Info.Shaded");
                        }
                        else if (tes.BackColor != Color.Empty)
                        {
                            result += (string.IsNullOrEmpty(result) ? "" : " ") +
                                this.resources.GetString("Info.BackColor") + ": " +
                                (tes.BackColor.IsNamedColor ? tes.BackColor.Name : tes.BackColor.ToString());
                        }
                    }
                }
                else
                {
                    // BackColor
                    if (tes.BackColor != Color.Empty)
                        result += (string.IsNullOrEmpty(result) ? "" : " ") +
                            this.resources.GetString("Info.BackColor") + ": " +
                            (tes.BackColor.IsNamedColor ? tes.BackColor.Name : tes.BackColor.ToString());

                }
                // Borders
                if (tes.Border != null)
                {
                    // Checks whether any side exists before sides are appended, so the separator
                    // and the trailing Info.Borders text are added only then.
                    bool bBorderExist = tes.Border.Left != null || tes.Border.Right != null ||
                        tes.Border.Top != null || tes.Border.Bottom != null ||
                        tes.Border.Vertical != null || tes.Border.Horizontal != null;

                    // Border Exist ?..
                    if (!string.IsNullOrEmpty(result) && bBorderExist) result += ";";

                    if (tes.Border.Left != null) result += " " + this.resources.GetString("Info.Left") + ",";
                    if (tes.Border.Right != null) result += " " + this.resources.GetString("Info.Right") + ",";
                    if (tes.Border.Top != null) result += " " + this.resources.GetString("Info.Top") + ",";
                    if (tes.Border.Bottom != null) result += " " + this.resources.GetString("Info.Bottom") + ",";
                    if (tes.Border.Vertical != null) result += " " + this.resources.GetString("Info.InsideVertical") + ",";
                    if (tes.Border.Horizontal != null) result += " " + this.resources.GetString("Info.InsideHorizontal");

                    // Trim Right [,]
                    if (!string.IsNullOrEmpty(result) && result[result.Length - 1] == ',')
                        result = result.Substring(0, result.Length - 1);

                    // If border exist at the last..
                    if (bBorderExist) result += " " + this.resources.GetString("Info.Borders");
                }
            }
            else
            {
                return "";
            }
            return result;
        }
    }

    private void onElementTypeSelectedIndexChanged(object sender, EventArgs e)
    {
        // Updates the controls for a new list selection. The stripe box shows only for stripe rows
        // 1 to 4 (after the pivot shift of -2) and is set to that row's size; then Clear is
        // decided and the info text refreshed.
        int index = this.tableElementListBox.SelectedIndex +
            (PivotTable == null ? 0 : -2);

        this.stripeSizeGroupBox.Visible = index == 1 || index == 2 ||
            index == 3 || index == 4;

        switch (index)
        {
            case 1:
                // Stripe sizes 1 to 9 map to combo entries 0 to 8. Changing the combo index runs
                // onStripeSize, which writes the same size back and redraws the preview.
                this.stripeSizeComboBox.SelectedIndex = this.editingStyle.FirstColumnStripSize - 1;
                break;
            case 2:
                this.stripeSizeComboBox.SelectedIndex = this.editingStyle.SecondColumnStripSize - 1;
                break;
            case 3:
                this.stripeSizeComboBox.SelectedIndex = this.editingStyle.FirstRowStripSize - 1;
                break;
            case 4:
                this.stripeSizeComboBox.SelectedIndex = this.editingStyle.SecondRowStripSize - 1;
                break;
        }

        if (Flat)
        {
            Tuple<StyleFormat, int> t;
            if (this.flatStyleFormats.TryGetValue(FlatMappingElementType(this.tableElementListBox.SelectedIndex), out t))
            {
                // Clear is enabled when the element has formatting or a visible stripe size above
                // 1, and is disabled for a type with no dictionary entry.
                if (t.Item1.IsEmpty() &&
                    (!this.stripeSizeComboBox.Visible ||
                    (this.stripeSizeComboBox.Visible && this.stripeSizeComboBox.SelectedIndex <= 0)))
                {
                    this.clearButton.Enabled = false;
                }
                else
                {
                    this.clearButton.Enabled = true;
                }
            }
            else
            {
                this.clearButton.Enabled = false;
            }
        }
        else
        {
            TableElementStyle tes = GetElementStyle(this.tableElementListBox.SelectedIndex);

            if ((null == tes || tes.IsEmpty) &&
                (!this.stripeSizeComboBox.Visible ||
                (this.stripeSizeComboBox.Visible && this.stripeSizeComboBox.SelectedIndex <= 0)))
            {
                this.clearButton.Enabled = false;
            }
            else
            {
                this.clearButton.Enabled = true;
            }
        }

        this.formattingInfoLabel.Text = FormattingInfo;
    }

    private void onStripeSize(object sender, EventArgs e)
    {
        // Applies the combo entry plus one as the selected stripe row's size, so entry 2 gives
        // size 3. In flat mode it is mirrored into flatStyleFormats before the preview is redrawn.
        this.ApplyStripeSize(this.editingStyle, this.stripeSizeComboBox.SelectedIndex + 1);

        if (this.Flat)
        {
            this.MarkChangedStripeSize(this.stripeSizeComboBox.SelectedIndex + 1);
        }

        this.PreviewTableStyle();

        // Any size other than 1 enables Clear even when the element has no formatting.
        if (0 != this.stripeSizeComboBox.SelectedIndex)
        {
            this.clearButton.Enabled = true;

            switch (this.tableElementListBox.SelectedIndex + (PivotTable == null ? 0 : -2))
            {
                case 1:
                    if (null == this.editingStyle.FirstColumnStripe)
                        this.editingStyle.FirstColumnStripSize = this.stripeSizeComboBox.SelectedIndex + 1;
                    break;
                case 2:
                    if (null == this.editingStyle.SecondColumnStripe)
                        this.editingStyle.SecondColumnStripSize = this.stripeSizeComboBox.SelectedIndex + 1;
                    break;
                case 3:
                    if (null == this.editingStyle.FirstRowStripe)
                        this.editingStyle.FirstRowStripSize = this.stripeSizeComboBox.SelectedIndex + 1;
                    break;
                case 4:
                    if (null == this.editingStyle.SecondRowStripe)
                        this.editingStyle.SecondRowStripSize = this.stripeSizeComboBox.SelectedIndex + 1;
                    break;
            }
        }
        else
        {
            // At size 1, Clear depends only on whether the element has formatting.
            var ses = GetElementStyle(this.tableElementListBox.SelectedIndex);
            if (null == ses || ses.IsEmpty)
                this.clearButton.Enabled = false;
            else
                this.clearButton.Enabled = true;
        }

        this.tableElementListBox.Invalidate();
        this.previewGroupBox.Invalidate();
    }

    private void OnFormLoad(object sender, EventArgs e)
    {
        // Hides the stripe box at load; row 0, the whole table, is never a stripe row.
        this.stripeSizeGroupBox.Visible = false;
    }

    /// <summary>
    /// Read on OK and passed to the collection or commands as the request to make the style the
    /// default.
    /// </summary>
    internal bool IsDefaultStyle => this.setAsDefaultCheckBox.Checked;

    void PreviewTableStyle()
    {
        // Draws a sample of the working style by building a throwaway spread, adding the style to
        // it and laying out a small table or pivot table. That sheet is then rendered into a
        // bitmap shown in the preview box. Flat mode builds the style from flatStyleFormats, and
        // legacy mode from a copy of editingStyle.
        var dummyspread = new RalraNo(spread.LegacyBehaviors);
        dummyspread.SuspendLayout();
        dummyspread.AccessibleDescription = "";
        dummyspread.Location = new System.Drawing.Point(13, 13);
        dummyspread.Name = "ralraNo1";
        dummyspread.Size = new System.Drawing.Size(361, 143);
        dummyspread.ResumeLayout();

        ITable preview_table;
        SheetView preview_sheet = null;

        // The sample covers rows 0 to 6 and columns 0 to 5, so cell sizes are divided by 7 and 6.
        const int row_count = 6, column_count = 5;

        Workbook preview_wb = dummyspread.Workbook;

        if (null == this.PivotTable)
        {
            SheetView sheet = dummyspread.AddNewSheetView(0, null, 8, 6, true, false);

            // Legacy path: a copy of editingStyle under the same name is added to the throwaway
            // collection and applied to a table there.
            if (!this.Flat)
            {
                var dummy_style = new TableStyle(this.editingStyle.Name, this.editingStyle);
                dummyspread.TableStyleCollection.Add(dummy_style);
                preview_table = sheet.AddTable(0, 0, 6, 6, dummy_style.Name).BoundTable;
            }
            else
            {
                // Flat path: the style is built from flatStyleFormats directly on the preview
                // workbook, outside any undo manager. It passes true where OK passes
                // IsDefaultStyle, and the table is then added without naming a style.
                TableStyleCommand.Add(preview_wb, this.flatStyleFormats, this.editingStyle.Name, true).Execute(preview_wb);

                var result = preview_wb.ActiveSheet.Tables.Add(0, 0, 5, 5, true, null, null);
                preview_table = result.Value;
            }

            // Every optional part is turned on so that all table elements appear in the sample.
            preview_table.ShowTableStyleFirstColumn = true;
            preview_table.ShowHeaders = true;
            preview_table.ShowTotals = true;
            preview_table.ShowTableStyleRowStripes = true;
            preview_table.ShowTableStyleColumnStripes = true;
            preview_table.ShowTableStyleLastColumn = true;

            preview_sheet = sheet;

            int preview_width = this.previewPictureBox.Width;
            int preview_height = this.previewPictureBox.Height;
            // For example, a 200 by 200 picture gives cells 200/7 = 28 high and 200/6 = 33 wide,
            // by integer division.
            int cell_height = preview_height / (row_count + 1);
            int cell_width = preview_width / (column_count + 1);

            // Any previous background image is detached and disposed before drawing.
            var old_image = this.previewPictureBox.BackgroundImage;
            if (null != old_image)
            {
                this.previewPictureBox.BackgroundImage = null;
                old_image.Dispose();
            }

            var table_preview = new Bitmap(preview_width, preview_height);
            var graphics = Graphics.FromImage(table_preview);
            TableUtils.DrawTableStylePreview(graphics, this.spread.AsWorkbook(),
                preview_sheet,
                0, 0, row_count, column_count, cell_width, cell_height,
                true);

            this.previewPictureBox.Image = table_preview;

            dummyspread.Dispose();
            graphics.Dispose();
        }
        else
        {
            // Pivot path: a separate preview spread gets a source sheet with A1:C3 set to 1 and a
            // sheet with a pivot table built on it. A third sheet is painted by hand with the
            // pivot style's formats and then drawn.
            dummyspread = new PreviewSpread(spread, true);
            dummyspread.Dock = DockStyle.Fill;
            dummyspread.Sheets.Clear();
            dummyspread.Enabled = false;
            dummyspread.BorderCollapse = BorderCollapse.Enhanced;
            dummyspread.Location = new Point(0, 0);
            dummyspread.Size = this.previewGroupBox.DisplayRectangle.Size;
            dummyspread.FocusRenderer = new DefaultFocusIndicatorRenderer(0);

            var dummy_style_name = this.editingStyle.Name;

            var _dummyworksheet = dummyspread.AsWorkbook().Worksheets.Add();
            _dummyworksheet.Cells["A1:C3"].Value = 1;

            _dummyworksheet = dummyspread.AsWorkbook().Worksheets.Add();

            // The source text refers to Sheet1, the first worksheet added after Sheets.Clear.
            var dummy_pivot_cache = dummyspread.AsWorkbook().PivotCaches.Create("Sheet1!A1:C3");

            IPivotTable dummy_pivot_table = dummy_pivot_cache.CreatePivotTable(_dummyworksheet.Cells["A1"], null);


            // In legacy mode the copy is only added to the collection and not applied to the pivot
            // table. In flat mode the style is added and applied through the preview spread's own
            // undo manager.
            if (!this.Flat)
            {
                var dmmuy_style = new TableStyle(dummy_style_name, this.editingStyle);
                dummyspread.TableStyleCollection.Add(dmmuy_style);
            }
            else
            {
                Command com = PivotTableCommand.AddPivotStyle(dummy_pivot_table, this.flatStyleFormats, dummy_style_name, false, null, false);

                dummyspread.UndoManager.Execute(com);

                com = PivotTableCommand.ApplyPivotStyle(dummy_pivot_table, dummy_style_name);

                dummyspread.UndoManager.Execute(com);
            }

            _dummyworksheet = dummyspread.AsWorkbook().Worksheets.Add();

            // The pivot table's style supplies the formatting and stripe sizes for the
            // hand-painted sheet.
            var tablestyleelements = dummy_pivot_table.TableStyle.TableStyleElements;

            // Index 2 is the third worksheet, the one added just above.
            preview_sheet = dummyspread.Sheets[2];
            preview_sheet.HorizontalGridLine = new GridLine(GridLineType.None);
            preview_sheet.VerticalGridLine = new GridLine(GridLineType.None);
            preview_sheet.ColumnHeader.Visible = false;
            preview_sheet.RowHeader.Visible = false;
            preview_sheet.ColumnFooter.Visible = false;
            preview_sheet.VerticalGridLine.Width = 0;
            preview_sheet.HorizontalGridLine.Width = 0;
            preview_sheet.SelectionStyle = SelectionStyles.None;

            // Two pixels are held back for the outer border; the bitmap adds them again.
            int cell_height = (dummyspread.Height - 2) / (row_count + 1);
            int cell_width = (dummyspread.Width - 2) / (column_count + 1);

            preview_sheet.RowCount = row_count + 1;
            preview_sheet.ColumnCount = column_count + 1;
            preview_sheet.ColumnHeaderRowCount = 0;
            preview_sheet.RowHeaderColumnCount = 0;
            preview_sheet.ColumnFooterRowCount = 0;

            int last_row = 6, last_column = 5;

            _dummyworksheet.Cells[0, 0, last_row, last_column].ColumnWidth = cell_width;
            _dummyworksheet.Cells[0, 0, last_row, last_column].RowHeight = cell_height;

            _dummyworksheet.Activate();

            var preview_table_style = (GrapeCity.Spreadsheet.TableStyle)tablestyleelements;

            // Formats are painted from broadest to narrowest, and each call writes only the
            // non-empty parts of its format. So later ranges (header, first column, subheadings,
            // last column, total row) override earlier ones wherever they set something.
            ApplyConditionalFormatting(_dummyworksheet,
                preview_table_style[TableStyleElementType.WholeTable].Formatting,
                0, 0, last_row, last_column);

            // Row-stripe formats are laid over alternating column bands, with stripe_size tracking
            // the first column of the next band. With a first stripe of 1 and a second of 2, the
            // bands are column 0, columns 1-2, column 3 and columns 4-5; then 6 passes last_column
            // 5 and the remaining blocks are skipped.
            int stripe_size = preview_table_style[TableStyleElementType.FirstRowStripe].StripeSize;
            ApplyConditionalFormatting(_dummyworksheet,
                preview_table_style[TableStyleElementType.FirstRowStripe].Formatting,
                0, 0, last_row, Math.Min(last_column, (stripe_size - 1)));

            // Each following block alternates the two stripe formats and is skipped once the bands
            // pass the last column. The unrolled blocks allow at most six column bands, enough for
            // six columns of size 1.
            if (stripe_size <= last_column)
            {
                int end = stripe_size +
                    preview_table_style[TableStyleElementType.SecondRowStripe].StripeSize;
                ApplyConditionalFormatting(_dummyworksheet,
                    preview_table_style[TableStyleElementType.SecondRowStripe].Formatting,
                    0, stripe_size, last_row, Math.Min(last_column, end - 1));

                stripe_size = end;
            }
            if (stripe_size <= last_column)
            {
                int end = stripe_size +
                    preview_table_style[TableStyleElementType.FirstRowStripe].StripeSize;
                ApplyConditionalFormatting(_dummyworksheet,
                    preview_table_style[TableStyleElementType.FirstRowStripe].Formatting,
                    0, stripe_size, last_row, Math.Min(last_column, end - 1));

                stripe_size = end;
            }

            if (stripe_size <= last_column)
            {
                int end = stripe_size +
                    preview_table_style[TableStyleElementType.SecondRowStripe].StripeSize;
                ApplyConditionalFormatting(_dummyworksheet,
                    preview_table_style[TableStyleElementType.SecondRowStripe].Formatting,
                    0, stripe_size, last_row, Math.Min(last_column, end - 1));

                stripe_size = end;

            }

            if (stripe_size <= last_column)
            {
                int end = stripe_size +
                    preview_table_style[TableStyleElementType.FirstRowStripe].StripeSize;
                ApplyConditionalFormatting(_dummyworksheet,
                    preview_table_style[TableStyleElementType.FirstRowStripe].Formatting,
                    0, stripe_size, last_row, Math.Min(last_column, end - 1));

                stripe_size = end;

            }
            if (stripe_size <= last_column)
            {
                int end = stripe_size +
                    preview_table_style[TableStyleElementType.SecondRowStripe].StripeSize;

                ApplyConditionalFormatting(_dummyworksheet,
                    preview_table_style[TableStyleElementType.SecondRowStripe].Formatting,
                    0, stripe_size, last_row, Math.Min(last_column, end - 1));
                stripe_size = end;
            }


            // Column-stripe formats are laid the same way over row bands, up to eight bands for
            // the seven rows.
            stripe_size = preview_table_style[TableStyleElementType.FirstColumnStripe].StripeSize;
            ApplyConditionalFormatting(_dummyworksheet,
                preview_table_style[TableStyleElementType.FirstColumnStripe].Formatting,
                0, 0, Math.Min(last_row, (stripe_size - 1)), last_column);

            if (stripe_size <= last_row)
            {
                int end = stripe_size +
                    preview_table_style[TableStyleElementType.SecondColumnStripe].StripeSize;

                ApplyConditionalFormatting(_dummyworksheet,
                    preview_table_style[TableStyleElementType.SecondColumnStripe].Formatting,
                    stripe_size, 0, Math.Min(last_row, end - 1), last_column);

                stripe_size = end;

            }
            if (stripe_size <= last_row)
            {
                int end = stripe_size +
                    preview_table_style[TableStyleElementType.FirstColumnStripe].StripeSize;
                ApplyConditionalFormatting(_dummyworksheet,
                    preview_table_style[TableStyleElementType.FirstColumnStripe].Formatting,
                    stripe_size, 0, Math.Min(last_row, end - 1), last_column);

                stripe_size = end;
            }

            if (stripe_size <= last_row)
            {
                int end = stripe_size +
                    preview_table_style[TableStyleElementType.SecondColumnStripe].StripeSize;

                ApplyConditionalFormatting(_dummyworksheet,
                    preview_table_style[TableStyleElementType.SecondColumnStripe].Formatting,
                    stripe_size, 0, Math.Min(last_row, end - 1), last_column);

                stripe_size = end;

            }

            if (stripe_size <= last_row)
            {
                int end = stripe_size +
                    preview_table_style[TableStyleElementType.FirstColumnStripe].StripeSize;

                ApplyConditionalFormatting(_dummyworksheet,
                    preview_table_style[TableStyleElementType.FirstColumnStripe].Formatting,
                    stripe_size, 0, Math.Min(last_row, end - 1), last_column);

                stripe_size = end;

            }

            if (stripe_size <= last_row)
            {
                int end = stripe_size +
                    preview_table_style[TableStyleElementType.SecondColumnStripe].StripeSize;

                ApplyConditionalFormatting(_dummyworksheet,
                    preview_table_style[TableStyleElementType.SecondColumnStripe].Formatting,
                    stripe_size, 0, Math.Min(last_row, end - 1), last_column);

                stripe_size = end;

            }
            if (stripe_size <= last_row)
            {
                int end = stripe_size +
                    preview_table_style[TableStyleElementType.FirstColumnStripe].StripeSize;

                ApplyConditionalFormatting(_dummyworksheet,
                    preview_table_style[TableStyleElementType.FirstColumnStripe].Formatting,
                    stripe_size, 0, Math.Min(last_row, end - 1), last_column);
            }

            // header row
            ApplyConditionalFormatting(_dummyworksheet,
                preview_table_style[TableStyleElementType.HeaderRow].Formatting,
                0, 0, 0, last_column);

            // first column
            ApplyConditionalFormatting(_dummyworksheet,
                preview_table_style[TableStyleElementType.FirstColumn].Formatting,
                0, 0, last_row, 0);

            // row subheadings
            ApplyConditionalFormatting(_dummyworksheet,
                preview_table_style[TableStyleElementType.RowSubheading1].Formatting,
                1, 0, 1, last_column);

            // RowSubheading1 is painted on rows 1 and 4; the other subheading levels are not
            // painted in the sample.
            ApplyConditionalFormatting(_dummyworksheet,
                preview_table_style[TableStyleElementType.RowSubheading1].Formatting,
                4, 0, 4, last_column);

            // first header cell
            ApplyConditionalFormatting(_dummyworksheet,
                    preview_table_style[TableStyleElementType.FirstHeaderCell].Formatting,
                    0, 0, 0, 0);

            // grand total column
            ApplyConditionalFormatting(_dummyworksheet,
                    preview_table_style[TableStyleElementType.LastColumn].Formatting,
                    0, last_column, last_row, last_column);

            // grand total row
            ApplyConditionalFormatting(_dummyworksheet,
                    preview_table_style[TableStyleElementType.TotalRow].Formatting,
                    last_row, 0, last_row, last_column);

            // The bitmap adds 2 pixels to the cell grid and the drawing is shifted by 1, leaving a
            // one-pixel margin on every side.
            var table_preview = new Bitmap((column_count + 1) * cell_width + 2,
                    (row_count + 1) * cell_height + 2);
            using (var graphics = Graphics.FromImage(table_preview))
            {
                graphics.TranslateTransform(1, 1);
                TableUtils.DrawTableStylePreview(graphics, this.spread.AsWorkbook(),
                    preview_sheet,
                    0, 0, row_count, column_count, cell_width, cell_height,
                    true);
            }


            this.previewPictureBox.Image = table_preview;

            dummyspread.Dispose();
        }
    }

    void ApplyConditionalFormatting(IWorksheet sheet, DifferentialFormat formatting,
        int firstrow, int firstcol, int endrow, int endcol)
    {

        // Paints one element's differential format on a cell range: the fill only when it is
        // non-empty, the font color only when it is set and not automatic, then the borders. Empty
        // parts leave earlier formatting in place, which the layered painting in PreviewTableStyle
        // relies on.
        var fill = formatting.Fill;
        if (!fill.IsEmpty())
        {
            sheet.Cells[firstrow, firstcol, endrow, endcol].Interior.ApplyInterior(fill);
        }

        if (!formatting.Font.Color.IsEmpty() && !formatting.Font.Color.IsAutoColor())
            sheet.Cells[firstrow, firstcol, endrow, endcol].Font.Color = formatting.Font.Color;

        ApplyConditionalFormattingBorder(sheet, formatting, firstrow, firstcol, endrow, endcol);
    }

    void ApplyBorderLine(IWorksheet sheet, BorderLine bl, BordersIndex borderindex,
        int firstrow, int firstcol, int endrow, int endcol)
    {
        // A line with style None is skipped, so it never clears a border painted earlier.
        if (bl.Style != BorderLineStyle.None)
        {
            sheet.Cells[firstrow, firstcol, endrow, endcol].Borders[borderindex].Color = bl.Color;
            sheet.Cells[firstrow, firstcol, endrow, endcol].Borders[borderindex].LineStyle = bl.Style;
        }
    }

    void ApplyConditionalFormattingBorder(IWorksheet sheet, DifferentialFormat formatting,
        int firstrow, int firstcol, int endrow, int endcol)
    {
        // Edge borders go on the outside of the range, and the horizontal and vertical lines go on
        // the inner cell boundaries.
        var border_value = formatting.Border;
        ApplyBorderLine(sheet, border_value.Top, BordersIndex.EdgeTop, firstrow, firstcol, endrow, endcol);
        ApplyBorderLine(sheet, border_value.Bottom, BordersIndex.EdgeBottom, firstrow, firstcol, endrow, endcol);
        ApplyBorderLine(sheet, border_value.Left, BordersIndex.EdgeLeft, firstrow, firstcol, endrow, endcol);
        ApplyBorderLine(sheet, border_value.Right, BordersIndex.EdgeRight, firstrow, firstcol, endrow, endcol);
        ApplyBorderLine(sheet, border_value.Horizontal, BordersIndex.InsideHorizontal, firstrow, firstcol, endrow, endcol);
        ApplyBorderLine(sheet, border_value.Vertical, BordersIndex.InsideVertical, firstrow, firstcol, endrow, endcol);
    }

    protected override void Dispose(bool disposing)
    {
        // Disposes the designer container's components together with the form.
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the layout: a top-docked main panel with rows of 30, 220, 80 and 25 pixels plus an
    /// auto row, holding the name, element area, formatting info, default check box and OK/Cancel.
    /// The element area splits 75/25 between the list with its Format and Clear buttons and the
    /// preview above the stripe box. The stripe combo lists 1 to 9, so index plus one is the size,
    /// and the handlers are wired here. Auto scaling is by DPI from a 96 base, and ScaleControl
    /// records its factor.
    /// </summary>
    private void InitializeComponent()
    {
        this.previewPictureBox = new PictureBox();
        this.nameLabel = new Label();
        this.nameTextBox = new TextBox();
        this.tableElementGroupBox = new GroupBox();
        this.tableElementListBox = new TableStyleListBox();
        this.clearButton = new Button();
        this.formatButton = new Button();
        this.elementFormattingGroupBox = new GroupBox();
        this.formattingInfoLabel = new Label();
        this.previewGroupBox = new GroupBox();
        this.okButton = new Button();
        this.cancelButton = new Button();
        this.setAsDefaultCheckBox = new CheckBox();
        this.stripeSizeGroupBox = new GroupBox();
        this.stripeSizeComboBox = new NameStyleComboBox();
        this.tableElementGroupBox.SuspendLayout();
        this.elementFormattingGroupBox.SuspendLayout();
        this.stripeSizeGroupBox.SuspendLayout();
        this.mainLayoutPanel = new TableLayoutPanel();
        this.nameLayoutPanel = new TableLayoutPanel();
        this.elementLayoutPanel = new TableLayoutPanel();
        this.previewLayoutPanel = new TableLayoutPanel();
        this.dialogButtonLayoutPanel = new TableLayoutPanel();
        this.tableElementLayoutPanel = new TableLayoutPanel();
        this.buttonLayoutPanel = new TableLayoutPanel();
        this.SuspendLayout();
        this.mainLayoutPanel.SuspendLayout();
        this.nameLayoutPanel.SuspendLayout();
        this.elementLayoutPanel.SuspendLayout();
        this.previewLayoutPanel.SuspendLayout();
        this.dialogButtonLayoutPanel.SuspendLayout();
        this.tableElementLayoutPanel.SuspendLayout();
        // 
        // lbName
        // 
        this.nameLabel.AutoSize = true;
        this.nameLabel.Location = new System.Drawing.Point(13, 13);
        this.nameLabel.Name = "lbName";
        this.nameLabel.Size = new System.Drawing.Size(35, 13);
        this.nameLabel.TabIndex = 0;
        this.nameLabel.Text = "&Name";
        this.nameLabel.Dock = DockStyle.Fill;
        this.nameLabel.TextAlign = ContentAlignment.MiddleLeft;
        // 
        // tbName
        // 
        this.nameTextBox.Location = new System.Drawing.Point(65, 13);
        this.nameTextBox.Name = "tbName";
        this.nameTextBox.Size = new System.Drawing.Size(596, 20);
        this.nameTextBox.TabIndex = 1;
        this.nameTextBox.Dock = DockStyle.Fill;
        // 
        // grTableElement
        // 
        this.tableElementLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        this.tableElementLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 80F));
        this.tableElementLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 20F));
        this.tableElementLayoutPanel.Dock = DockStyle.Fill;
        this.tableElementLayoutPanel.Controls.Add(this.tableElementListBox, 0, 0);
        this.tableElementLayoutPanel.Controls.Add(this.buttonLayoutPanel, 0, 1);
        this.buttonLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 35F));
        this.buttonLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 15F));
        this.buttonLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 15F));
        this.buttonLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 35F));
        this.buttonLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
        this.buttonLayoutPanel.Controls.Add(new Control(), 0,0);
        this.buttonLayoutPanel.Controls.Add(this.formatButton, 1, 0);
        this.buttonLayoutPanel.Controls.Add(this.clearButton, 2, 0);
        this.buttonLayoutPanel.Controls.Add(new Control(), 3, 0);
        this.buttonLayoutPanel.Dock = DockStyle.Fill;

        this.tableElementGroupBox.Controls.Add(this.tableElementLayoutPanel);
        this.tableElementGroupBox.Location = new System.Drawing.Point(16, 39);
        this.tableElementGroupBox.Name = "grTableElement";
        this.tableElementGroupBox.Size = new System.Drawing.Size(493, 196);
        this.tableElementGroupBox.TabIndex = 2;
        this.tableElementGroupBox.TabStop = false;
        this.tableElementGroupBox.Text = "&Table Element:";
        this.tableElementGroupBox.Dock = DockStyle.Fill;
        // 
        // lbTableElement
        // 
        this.tableElementListBox.DrawMode = DrawMode.OwnerDrawVariable;
        this.tableElementListBox.FormattingEnabled = true;
        this.tableElementListBox.Dock = DockStyle.Fill;
        this.tableElementListBox.Location = new System.Drawing.Point(7, 20);
        this.tableElementListBox.Name = "lbTableElement";
        this.tableElementListBox.TabIndex = 2;
        this.tableElementListBox.StyleSource = null;
        this.tableElementListBox.ItemHeight = this.tableElementListBox.ItemHeight + 4;
        this.tableElementListBox.SelectedIndexChanged += new EventHandler(this.onElementTypeSelectedIndexChanged);
        // 
        // btClear
        // 
        this.clearButton.Location = new System.Drawing.Point(257, 149);
        this.clearButton.Name = "btClear";
        this.clearButton.Size = new System.Drawing.Size(75, 23);
        this.clearButton.TabIndex = 1;
        this.clearButton.Text = "&Clear";
        this.clearButton.UseVisualStyleBackColor = true;
        this.clearButton.Click += new EventHandler(this.onClearButtonClicked);
        this.clearButton.Dock = DockStyle.Fill;
        // 
        // btFormat
        // 
        this.formatButton.Location = new System.Drawing.Point(172, 150);
        this.formatButton.Name = "btFormat";
        this.formatButton.Size = new System.Drawing.Size(75, 23);
        this.formatButton.TabIndex = 0;
        this.formatButton.Text = "&Format";
        this.formatButton.UseVisualStyleBackColor = true;
        this.formatButton.Click += new EventHandler(this.onFormatButtonClicked);
        this.formatButton.Dock = DockStyle.Fill;
        // 
        // grElementFormatting
        // 
        this.elementFormattingGroupBox.Controls.Add(this.formattingInfoLabel);
        this.elementFormattingGroupBox.Location = new System.Drawing.Point(13, 241);
        this.elementFormattingGroupBox.Name = "grElementFormatting";
        this.elementFormattingGroupBox.Size = new System.Drawing.Size(648, 100);
        this.elementFormattingGroupBox.TabIndex = 3;
        this.elementFormattingGroupBox.TabStop = false;
        this.elementFormattingGroupBox.Text = "Element Formatting:";
        this.elementFormattingGroupBox.Margin = new Padding(7);
        this.elementFormattingGroupBox.Dock = DockStyle.Fill;
        // 
        // lbFormattingInfo
        // 
        this.formattingInfoLabel.AutoSize = true;
        this.formattingInfoLabel.Location = new System.Drawing.Point(10, 20);
        this.formattingInfoLabel.Name = "lbFormattingInfo";
        this.formattingInfoLabel.Size = new System.Drawing.Size(0, 13);
        this.formattingInfoLabel.MaximumSize = new Size(600, 100);
        this.formattingInfoLabel.TabIndex = 0;
        this.formattingInfoLabel.Dock = DockStyle.Fill;
        // 
        // pbPreivew
        // 
        this.previewPictureBox.Dock = DockStyle.Fill;
        this.previewPictureBox.Location = new System.Drawing.Point(1, 1);
        this.previewPictureBox.Size = new Size(200, 200);
        this.previewPictureBox.BackgroundImageLayout = ImageLayout.Center;
        // 
        // grPreview
        // 
        this.previewGroupBox.Location = new System.Drawing.Point(516, 39);
        this.previewGroupBox.Name = "grPreview";
        this.previewGroupBox.Size = new System.Drawing.Size(145, 141);
        this.previewGroupBox.TabIndex = 4;
        this.previewGroupBox.TabStop = false;
        this.previewGroupBox.Text = "Preview";
        this.previewGroupBox.Controls.Add(this.previewPictureBox);
        this.previewGroupBox.Padding = new Padding(9);
        this.previewGroupBox.Dock = DockStyle.Top;
        // 
        // btOK
        // 
        this.okButton.Location = new System.Drawing.Point(503, 355);
        this.okButton.Name = "btOK";
        this.okButton.Size = new System.Drawing.Size(75, 23);
        this.okButton.TabIndex = 5;
        this.okButton.Text = "OK";
        this.okButton.UseVisualStyleBackColor = true;
        this.okButton.Click += new EventHandler(this.OnButtonOKClicked);

        // 
        // btCancel
        // 
        this.cancelButton.DialogResult = DialogResult.Cancel;
        this.cancelButton.Location = new System.Drawing.Point(586, 355);
        this.cancelButton.Name = "btCancel";
        this.cancelButton.Size = new System.Drawing.Size(75, 23);
        this.cancelButton.TabIndex = 6;
        this.cancelButton.Text = "Cancel";
        this.cancelButton.UseVisualStyleBackColor = true;
        this.cancelButton.Click += new EventHandler(this.OnButtonCancelClicked);
        // 
        // cbSetAsDefault
        // 
        this.setAsDefaultCheckBox.AutoSize = true;
        this.setAsDefaultCheckBox.Location = new System.Drawing.Point(12, 354);
        this.setAsDefaultCheckBox.Name = "cbSetAsDefault";
        this.setAsDefaultCheckBox.Size = new System.Drawing.Size(225, 17);
        this.setAsDefaultCheckBox.TabIndex = 7;
        this.setAsDefaultCheckBox.Text = "&Set as default table style for this document";
        this.setAsDefaultCheckBox.UseVisualStyleBackColor = true;
        // 
        // grStripeSize
        // 
        this.stripeSizeGroupBox.Controls.Add(this.stripeSizeComboBox);
        this.stripeSizeGroupBox.Location = new Point(516, 187);
        this.stripeSizeGroupBox.Name = "groupBox1";
        this.stripeSizeGroupBox.Size = new Size(145, 48);
        this.stripeSizeGroupBox.TabIndex = 8;
        this.stripeSizeGroupBox.TabStop = false;
        this.stripeSizeGroupBox.Text = "St&ripe Size";
        this.stripeSizeGroupBox.Dock = DockStyle.Top;
        this.stripeSizeComboBox.FormattingEnabled = true;
        this.stripeSizeComboBox.Items.AddRange(new object[] { "1", "2", "3", "4", "5", "6", "7", "8", "9" });
        this.stripeSizeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
        this.stripeSizeComboBox.DrawMode = DrawMode.OwnerDrawFixed;
        this.stripeSizeComboBox.Location = new System.Drawing.Point(18, 19);
        this.stripeSizeComboBox.Name = "cbNumberStripSize";
        this.stripeSizeComboBox.Size = new System.Drawing.Size(44, 21);
        this.stripeSizeComboBox.TabIndex = 0;
        this.stripeSizeComboBox.SelectedIndexChanged += new EventHandler(this.onStripeSize);
        // 
        // TableStyleEditor
        //
        this.mainLayoutPanel.AutoSize = true;
        this.mainLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.mainLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        this.mainLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
        this.mainLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 220F));
        this.mainLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 80F));
        this.mainLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 25F));
        this.mainLayoutPanel.RowStyles.Add(new RowStyle());
        this.mainLayoutPanel.Dock = DockStyle.Top;
        this.mainLayoutPanel.Controls.Add(this.nameLayoutPanel, 0, 0);
        this.mainLayoutPanel.Controls.Add(this.elementLayoutPanel, 0, 1);
        this.mainLayoutPanel.Controls.Add(this.elementFormattingGroupBox, 0, 2);
        this.mainLayoutPanel.Controls.Add(this.setAsDefaultCheckBox, 0, 3);
        this.mainLayoutPanel.Controls.Add(this.dialogButtonLayoutPanel, 0, 4);
        this.mainLayoutPanel.Margin = new Padding(2);
        this.mainLayoutPanel.Padding = new Padding(2);
        this.nameLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 10F));
        this.nameLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 90F));
        this.nameLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
        this.nameLayoutPanel.Controls.Add(this.nameLabel, 0, 0);
        this.nameLayoutPanel.Controls.Add(this.nameTextBox, 1, 0);
        this.nameLayoutPanel.Dock = DockStyle.Fill;
        this.nameLayoutPanel.Margin = new Padding(2);
        this.elementLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 75F));
        this.elementLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
        this.elementLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
        this.elementLayoutPanel.Controls.Add(this.tableElementGroupBox, 0, 0);
        this.elementLayoutPanel.Controls.Add(this.previewLayoutPanel, 1, 0);
        this.elementLayoutPanel.Dock = DockStyle.Fill;
        this.previewLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        this.previewLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 75F));
        this.previewLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 25F));
        this.previewLayoutPanel.Controls.Add(previewGroupBox, 0, 0);
        this.previewLayoutPanel.Controls.Add(this.stripeSizeGroupBox, 0, 1);
        this.previewLayoutPanel.Dock = DockStyle.Fill;
        this.dialogButtonLayoutPanel.AutoSize = true;
        this.dialogButtonLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.dialogButtonLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        this.dialogButtonLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        this.dialogButtonLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        this.dialogButtonLayoutPanel.RowStyles.Add(new RowStyle());
        this.dialogButtonLayoutPanel.Controls.Add(this.okButton, 1, 0);
        this.dialogButtonLayoutPanel.Controls.Add(this.cancelButton, 2, 0);
        this.dialogButtonLayoutPanel.Dock = DockStyle.Top;
        this.AcceptButton = this.okButton;
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = AutoScaleMode.Dpi;
        this.CancelButton = this.cancelButton;
        this.AutoSize = true;
        this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.Controls.Add(this.mainLayoutPanel);
        this.FormBorderStyle = FormBorderStyle.FixedSingle;
        this.HelpButton = true;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.MinimumSize = new System.Drawing.Size(688, 0);
        this.Name = "TableStyleEditor";
        this.ShowIcon = false;
        this.SizeGripStyle = SizeGripStyle.Hide;
        this.Text = "Table Style Editor";
        this.Load += new EventHandler(this.OnFormLoad);
        this.tableElementGroupBox.ResumeLayout(false);
        this.elementFormattingGroupBox.ResumeLayout(false);
        this.elementFormattingGroupBox.PerformLayout();
        this.stripeSizeGroupBox.ResumeLayout(false);
        this.buttonLayoutPanel.ResumeLayout();
        this.tableElementLayoutPanel.ResumeLayout();
        this.dialogButtonLayoutPanel.ResumeLayout();
        this.previewLayoutPanel.ResumeLayout();
        this.nameLayoutPanel.ResumeLayout();
        this.elementLayoutPanel.ResumeLayout();
        this.mainLayoutPanel.ResumeLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    /// <summary>
    /// Chosen by the entry point. It sets the title, the name-clash rule on OK, and whether
    /// EditedStyle returns originalStyle (Modify) or the working copy.
    /// </summary>
    private enum EditorMode
    {
        New,
        Modify,
        Duplicate
    }
}
