/*
 * Runs a modal dialog where the user builds or changes a table style, or a pivot table style, one
 * element at a time while a live preview is redrawn. An entry method fills editingStyle, and also
 * the elementFormats dictionary when the workbook's styles are flattened, then ShowEditor fills
 * the element list and opens the dialog. The Format and Clear buttons and the stripe-size combo
 * change the element picked in the list, in editingStyle and, when flattened, in elementFormats,
 * and each change redraws the preview through UpdatePreview. On OK the name is checked against
 * built-in and existing names, then the result is copied into the source style, added to the style
 * collection or committed as add/modify commands through the undo manager. The list index is the
 * shared key: GetElementStyle, GetElementType, SetElementStyle, SetStripSize and
 * SetElementStripeSize all map the same index to an element, so they must stay in the order
 * ShowEditor adds the item strings.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Text;
using System.Resources;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.PivotTables;
using GrapeCity.Spreadsheet.Win;
using DialogResult = System.Windows.Forms.DialogResult;
using Border = GrapeCity.Spreadsheet.Border;
using Font = System.Drawing.Font;
using FontStyle = GrapeCity.Spreadsheet.FontStyle;
using LineStyle = GrapeCity.Spreadsheet.BorderLineStyle;
using Fill = GrapeCity.Spreadsheet.Fill;
using Color = System.Drawing.Color;
using TableStyle = FarPoint.Win.Spread.TableStyle;
using TableStyleElementType = GrapeCity.Spreadsheet.TableStyleElementType;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;

/// <summary>
/// One instance serves table styles when PivotTable is null and pivot table styles otherwise;
/// BuildElementFormats runs inside the entry methods before ShowEditor and already tests
/// PivotTable, so PivotTable must be set before any entry method is called.
/// </summary>
internal class TableStyleEditor : Form
{
	/// <summary>
	/// Records how the edit began; OnOkClick uses it to decide which names clash and whether the
	/// result is added as a new style or copied back, and CurrentStyle uses it to pick which object
	/// to return.
	/// </summary>
	private enum TableStyleOrigin
	{
		/// <summary>
		/// Set by CreateNewStyle, which starts from an empty style under a generated name.
		/// </summary>
		NewStyle,
		/// <summary>
		/// Set by EditStyle; editingStyle is built from the given style and the changes go back
		/// into sourceStyle.
		/// </summary>
		ExistingStyle,
		/// <summary>
		/// Set by EditNamedStyle; the content of a named style is loaded under a new name built
		/// from it and saved as a new style.
		/// </summary>
		NamedStyle
	}

	/// <summary>
	/// Written only by ShowEditor, read by OnOkClick and CurrentStyle.
	/// </summary>
	private TableStyleEditor.TableStyleOrigin origin;

	/// <summary>
	/// Host whose workbook, style collection, active sheet and undo manager the editor reads and
	/// writes; also the source of LegacyBehaviors for the preview control.
	/// </summary>
	private RalraNo spread;

	/// <summary>
	/// Working style that every element and stripe-size change goes into; OnCancelClick sets it to
	/// null, so CurrentStyle then returns null for new and named styles.
	/// </summary>
	private TableStyle editingStyle;

	/// <summary>
	/// Set only by EditStyle; ApplyChanges copies editingStyle's elements and name into it on OK.
	/// </summary>
	private TableStyle sourceStyle;

	/// <summary>
	/// The isDefault argument of the entry method: when true OnOkClick commits the result to the
	/// collection or the undo manager, when false only an existing style is updated in place.
	/// </summary>
	private bool applyToSpread;

	/// <summary>
	/// Set by EditExistingStyle; ShowEditor puts it into the name box ahead of editingStyle.Name.
	/// </summary>
	private string originalName;

	/// <summary>
	/// Tab that the format dialog opens on; OnFormatClick stores the dialog's selected tab after an
	/// OK so the next Format click reopens it there.
	/// </summary>
	private FormatCells.FormatCellsTab formatCellsTab = FormatCells.FormatCellsTab.Font;

	/// <summary>
	/// Used only when styles are flattened: maps each element type to its StyleFormat and stripe
	/// size, is built by BuildElementFormats, changed by SetElementFormat and SetElementStripeSize,
	/// and handed to the add/modify commands and to the preview.
	/// </summary>
	private Dictionary<TableStyleElementType, Tuple<StyleFormat, int>> elementFormats;

	/// <summary>
	/// Localized strings, set in LoadResources and read for titles, list items and the formatting
	/// summary.
	/// </summary>
	private ResourceManager resources;

	private TableStyleElement[] elements;

	private System.ComponentModel.IContainer components;

	private Label nameLabel;

	private TextBox nameTextBox;

	private GroupBox tableElementGroup;

	/// <summary>
	/// Its item order is the index every element switch in this class relies on.
	/// </summary>
	private TableStyleElementList tableElementList;

	private Button clearButton;

	private Button formatButton;

	private GroupBox elementFormattingGroup;

	private GroupBox previewGroup;

	private PictureBox previewPictureBox;

	private Button okButton;

	private Button cancelButton;

	private CheckBox setAsDefaultCheckBox;

	private GroupBox stripeSizeGroup;

	/// <summary>
	/// Holds the items "1" to "9", so a stripe size is always SelectedIndex + 1 and a combo index
	/// is size - 1.
	/// </summary>
	private RuleStyleComboBox stripeSizeComboBox;

	/// <summary>
	/// Shows the FormattingInfo text for the selected element and is refreshed after each selection
	/// or format change.
	/// </summary>
	private Label formattingInfoLabel;

	private TableLayoutPanel mainLayout;

	private TableLayoutPanel nameLayout;

	private TableLayoutPanel contentLayout;

	private TableLayoutPanel elementLayout;

	private TableLayoutPanel elementButtonsLayout;

	private TableLayoutPanel previewLayout;

	private TableLayoutPanel dialogButtonsLayout;

	/// <summary>
	/// Read from the workbook on every use and chooses between the two storage paths:
	/// elementFormats with commands when true, TableElementStyle objects inside editingStyle when
	/// false.
	/// </summary>
	private bool IsFlattenStyles
	{
		get
		{
			return ((GrapeCity.Spreadsheet.Workbook)this.spread.Workbook).Styles.IsFlattenStyles;
		}
	}

	/// <summary>
	/// Replaces the designer's fixed texts with localized ones; ShowEditor later overwrites the
	/// title and the check box text again depending on origin and mode.
	/// </summary>
	private void LoadResources()
	{
		this.resources = SpreadResources.p_aq;
		this.nameLabel.Text = this.resources.GetString("Name");
		this.okButton.Text = this.resources.GetString("OK");
		this.cancelButton.Text = this.resources.GetString("Cancel");
		this.elementFormattingGroup.Text = this.resources.GetString("ElementFormatting");
		this.tableElementGroup.Text = this.resources.GetString("TableElement");
		this.previewGroup.Text = this.resources.GetString("Preview");
		this.formatButton.Text = this.resources.GetString("Format");
		this.clearButton.Text = this.resources.GetString("Clear");
		this.stripeSizeGroup.Text = this.resources.GetString("StripeSize");
		this.Text = this.resources.GetString("Text");
	}

	/// <summary>
	/// A non-null value switches every list mapping, the preview and the commit path to pivot table
	/// mode.
	/// </summary>
	private IPivotTable pivotTable;

	/// <summary>
	/// Width ratio last passed to ScaleControl; at 1 the item height computed in the constructor
	/// stays unchanged.
	/// </summary>
	private float scaleFactor = 1f;

	/// <summary>
	/// Builds the controls before loading texts into them, then scales the list's item height and
	/// rounds it up, e.g. an item height of 17 with a factor of 1.5 gives 25.5, stored as 26.
	/// </summary>
	public TableStyleEditor(RalraNo spread)
	{
		this.InitializeComponent();
		this.LoadResources();
		this.spread = spread;
		this.tableElementList.ItemHeight = (int)System.Math.Ceiling((double)((float)this.tableElementList.ItemHeight * this.scaleFactor));
	}

	internal IPivotTable PivotTable
	{
		get
		{
			return this.pivotTable;
		}
		set
		{
			this.pivotTable = value;
		}
	}

	/// <summary>
	/// Uses only the width ratio; when scaled, the list is 106 pixels shorter than its group and
	/// the buttons sit 2 pixels below it, otherwise 53 pixels shorter with a 5 pixel gap, e.g. a
	/// group of height 196 gives a 143 pixel list unscaled. The custom sizes are set before
	/// base.ScaleControl applies the standard scaling.
	/// </summary>
	protected override void ScaleControl(SizeF ratio, BoundsSpecified specified)
	{
		this.scaleFactor = ratio.Width;
		if ((double)this.scaleFactor != 1)
		{
			this.tableElementList.Size = new Size(480, this.tableElementGroup.Height - 106);
			this.clearButton.Location = new Point(257, this.tableElementList.Bottom + 2);
			this.formatButton.Location = new Point(172, this.tableElementList.Bottom + 2);
		}
		else
		{
			this.tableElementList.Size = new Size(480, this.tableElementGroup.Height - 53);
			this.clearButton.Location = new Point(257, this.tableElementList.Bottom + 5);
			this.formatButton.Location = new Point(172, this.tableElementList.Bottom + 5);
		}
		base.ScaleControl(ratio, specified);
	}

	/// <summary>
	/// A null style returns without showing anything; otherwise the flattened formats come from the
	/// workbook's style of the same name, and editingStyle is a new TableStyle built from the given
	/// one, so edits reach the given style only through ApplyChanges on OK.
	/// </summary>
	public void EditStyle(TableStyle style, bool isDefault = false)
	{
		if (style == null)
		{
			return;
		}
		if (this.IsFlattenStyles)
		{
			this.elementFormats = this.BuildElementFormats((GrapeCity.Spreadsheet.TableStyle)((GrapeCity.Spreadsheet.Workbook)this.spread.Workbook).TableStyles[style.Name]);
		}
		this.editingStyle = new TableStyle(style.Name, style);
		this.sourceStyle = style;
		this.ShowEditor(TableStyleEditor.TableStyleOrigin.ExistingStyle, isDefault);
	}

	/// <summary>
	/// isPivotTypo chooses which of the sheet's name generators supplies the default name; when
	/// flattened, BuildElementFormats with null gives every element an empty format with stripe
	/// size 1.
	/// </summary>
	public void CreateNewStyle(bool isDefault = false, bool isPivotTypo = false)
	{
		string name = isPivotTypo ? this.spread.ActiveSheet.NextTableNameWithStyle() : this.spread.ActiveSheet.NextTableName();
		this.editingStyle = new TableStyle(name);
		if (this.IsFlattenStyles)
		{
			this.elements = new TableStyleElement[43];
			this.elementFormats = this.BuildElementFormats(null);
		}
		this.ShowEditor(TableStyleEditor.TableStyleOrigin.NewStyle, isDefault);
	}

	/// <summary>
	/// Shared tail of every entry method: records origin and commit mode, sets the title and
	/// element list for the current mode, selects the first element, fills the name and default
	/// check box, renders the preview, then blocks in ShowDialog until OK or Cancel closes the
	/// form.
	/// </summary>
	private void ShowEditor(TableStyleEditor.TableStyleOrigin formatEditorType, bool isDefault = false)
	{
		this.origin = formatEditorType;
		this.applyToSpread = isDefault;
		// True means table mode, false means pivot mode.
		bool flag = this.PivotTable == null;
		// Four title keys: for example a new style in pivot mode reads "PivotTableStyle.Text1",
		// and an edited table style reads "Text".
		this.Text = this.resources.GetString((formatEditorType == TableStyleEditor.TableStyleOrigin.NewStyle) ? (flag ? "Text1" : "PivotTableStyle.Text1") : (flag ? "Text" : "PivotTableStyle.Text"));
		// Clearing first keeps a reused dialog from appending a second copy of the list.
		this.tableElementList.Items.Clear();
		if (flag)
		{
			this.setAsDefaultCheckBox.Text = this.resources.GetString("SetAsDefault");
			// These 13 entries are indices 0 to 12 in GetElementStyle, GetElementType and
			// SetElementStyle, and the stripes sit at indices 1 to 4.
			this.tableElementList.Items.AddRange(new object[]
			{
				this.resources.GetString("WholeTable"),
				this.resources.GetString("FirstColumnStripe"),
				this.resources.GetString("SecondColumnStripe"),
				this.resources.GetString("FirstRowStripe"),
				this.resources.GetString("SecondRowStripe"),
				this.resources.GetString("LastColumn"),
				this.resources.GetString("FirstColumn"),
				this.resources.GetString("HeaderRow"),
				this.resources.GetString("TotalRow"),
				this.resources.GetString("FirstHeaderCell"),
				this.resources.GetString("LastHeaderCell"),
				this.resources.GetString("FirstTotalCell"),
				this.resources.GetString("LastTotalCell")
			});
		}
		else
		{
			this.setAsDefaultCheckBox.Text = this.resources.GetString("PivotTableStyle.SetAsDefault");
			// These 25 entries are indices 0 to 24 in the pivot branches; the four stripes sit at
			// 3 to 6, which is why the stripe code subtracts 2 in pivot mode.
			this.tableElementList.Items.AddRange(new object[]
			{
				this.resources.GetString("WholeTable"),
				this.resources.GetString("PivotTableStyle.ReportFilterLabels"),
				this.resources.GetString("PivotTableStyle.ReportFilterValues"),
				this.resources.GetString("FirstColumnStripe"),
				this.resources.GetString("SecondColumnStripe"),
				this.resources.GetString("FirstRowStripe"),
				this.resources.GetString("SecondRowStripe"),
				this.resources.GetString("FirstColumn"),
				this.resources.GetString("HeaderRow"),
				this.resources.GetString("FirstHeaderCell"),
				this.resources.GetString("PivotTableStyle.SubtotalColumn1"),
				this.resources.GetString("PivotTableStyle.SubtotalColumn2"),
				this.resources.GetString("PivotTableStyle.SubtotalColumn3"),
				this.resources.GetString("PivotTableStyle.BlankRow"),
				this.resources.GetString("PivotTableStyle.SubtotalRow1"),
				this.resources.GetString("PivotTableStyle.SubtotalRow2"),
				this.resources.GetString("PivotTableStyle.SubtotalRow3"),
				this.resources.GetString("PivotTableStyle.ColumnSubheading1"),
				this.resources.GetString("PivotTableStyle.ColumnSubheading2"),
				this.resources.GetString("PivotTableStyle.ColumnSubheading3"),
				this.resources.GetString("PivotTableStyle.RowSubheading1"),
				this.resources.GetString("PivotTableStyle.RowSubheading2"),
				this.resources.GetString("PivotTableStyle.RowSubheading3"),
				this.resources.GetString("PivotTableStyle.GrandTotalColumn"),
				this.resources.GetString("PivotTableStyle.GrandTotalRow")
			});
		}
		this.tableElementList.p_a = flag;
		this.tableElementList.p_b = this.editingStyle;
		// Selecting the first item raises OnTableElementSelectedIndexChanged, which reads
		// editingStyle and, when flattened, elementFormats, so both must already be filled here.
		this.tableElementList.SelectedIndex = 0;
		// A name remembered by EditExistingStyle takes precedence over the working style's own
		// name.
		string a = this.originalName ?? this.editingStyle.Name;
		this.nameTextBox.Text = a;
		if (flag)
		{
			// Checked only when the shown name equals the collection's current default table
			// style.
			this.setAsDefaultCheckBox.Checked = (a == this.spread.TableStyleCollection.DefaultStyle);
		}
		else
		{
			// The workbook may have no default pivot style; null leaves the box unchecked.
			GrapeCity.Spreadsheet.ITableStyle defaultPivotTableStyle = ((GrapeCity.Spreadsheet.Workbook)this.spread.Workbook).DefaultPivotTableStyle;
			this.setAsDefaultCheckBox.Checked = (defaultPivotTableStyle != null && a == defaultPivotTableStyle.Name);
		}
		// Rendered before ShowDialog so the first paint already shows the style.
		this.UpdatePreview();
		this.ShowDialog();
	}

	/// <summary>
	/// Remembers the workbook style's name for the name box, then passes the result of m_b for that
	/// name to EditStyle, which sets sourceStyle and opens the dialog.
	/// </summary>
	public void EditExistingStyle(GrapeCity.Spreadsheet.TableStyle style, bool isDefault = false)
	{
		this.originalName = style.Name;
		this.EditStyle(this.spread.TableStyleCollection.m_b(style.Name, this.spread), isDefault);
	}

	/// <summary>
	/// A null or empty name returns without showing anything; otherwise the flattened formats come
	/// from the workbook style of that name and editingStyle takes that content under the name
	/// BuildTableName builds from it, with the pivot flag passed along.
	/// </summary>
	public void EditNamedStyle(string name, bool isDefault = false)
	{
		if (string.IsNullOrEmpty(name))
		{
			return;
		}
		if (this.IsFlattenStyles)
		{
			this.elementFormats = this.BuildElementFormats((GrapeCity.Spreadsheet.TableStyle)((GrapeCity.Spreadsheet.Workbook)this.spread.Workbook).TableStyles[name]);
		}
		this.editingStyle = new TableStyle(this.spread.ActiveSheet.BuildTableName(name, this.PivotTable != null), this.spread.TableStyleCollection.m_b(name, this.spread));
		this.ShowEditor(TableStyleEditor.TableStyleOrigin.NamedStyle, isDefault);
	}

	/// <summary>
	/// After the dialog closes the caller reads the result here: sourceStyle, already updated by
	/// ApplyChanges, for an existing style, otherwise editingStyle, which is null after Cancel.
	/// </summary>
	public TableStyle CurrentStyle
	{
		get
		{
			if (this.origin != TableStyleEditor.TableStyleOrigin.ExistingStyle)
			{
				return this.editingStyle;
			}
			return this.sourceStyle;
		}
		set
		{
			this.editingStyle = value;
		}
	}

	/// <summary>
	/// Copies every element of the current mode from editingStyle into ts, assigning an element
	/// only when the target's is null or compares different, while stripe sizes are always
	/// assigned; all of this happens between SuppressSync true and false, and the rename from the
	/// name box follows afterwards.
	/// </summary>
	private void ApplyChanges(ref TableStyle ts)
	{
		ts.SuppressSync = true;
		// Table mode copies 13 elements and four stripe sizes; the pivot branch copies 25 elements
		// and the same four sizes.
		if (this.PivotTable == null)
		{
			// A null target element is always replaced, even when the editing style's element is
			// null too.
			if (ts.FirstColumn == null || ts.FirstColumn.CompareTo(this.editingStyle.FirstColumn) != 0)
			{
				ts.FirstColumn = this.editingStyle.FirstColumn;
			}
			if (ts.FirstColumnStripe == null || ts.FirstColumnStripe.CompareTo(this.editingStyle.FirstColumnStripe) != 0)
			{
				ts.FirstColumnStripe = this.editingStyle.FirstColumnStripe;
			}
			ts.FirstColumnStripSize = this.editingStyle.FirstColumnStripSize;
			if (ts.FirstHeaderCell == null || ts.FirstHeaderCell.CompareTo(this.editingStyle.FirstHeaderCell) != 0)
			{
				ts.FirstHeaderCell = this.editingStyle.FirstHeaderCell;
			}
			if (ts.FirstRowStripe == null || ts.FirstRowStripe.CompareTo(this.editingStyle.FirstRowStripe) != 0)
			{
				ts.FirstRowStripe = this.editingStyle.FirstRowStripe;
			}
			ts.FirstRowStripSize = this.editingStyle.FirstRowStripSize;
			if (ts.FirstTotalCell == null || ts.FirstTotalCell.CompareTo(this.editingStyle.FirstTotalCell) != 0)
			{
				ts.FirstTotalCell = this.editingStyle.FirstTotalCell;
			}
			if (ts.HeaderRow == null || ts.HeaderRow.CompareTo(this.editingStyle.HeaderRow) != 0)
			{
				ts.HeaderRow = this.editingStyle.HeaderRow;
			}
			if (ts.LastColumn == null || ts.LastColumn.CompareTo(this.editingStyle.LastColumn) != 0)
			{
				ts.LastColumn = this.editingStyle.LastColumn;
			}
			if (ts.LastHeaderCell == null || ts.LastHeaderCell.CompareTo(this.editingStyle.LastHeaderCell) != 0)
			{
				ts.LastHeaderCell = this.editingStyle.LastHeaderCell;
			}
			if (ts.LastTotalCell == null || ts.LastTotalCell.CompareTo(this.editingStyle.LastTotalCell) != 0)
			{
				ts.LastTotalCell = this.editingStyle.LastTotalCell;
			}
			if (ts.SecondColumnStripe == null || ts.SecondColumnStripe.CompareTo(this.editingStyle.SecondColumnStripe) != 0)
			{
				ts.SecondColumnStripe = this.editingStyle.SecondColumnStripe;
			}
			ts.SecondColumnStripSize = this.editingStyle.SecondColumnStripSize;
			if (ts.SecondRowStripe == null || ts.SecondRowStripe.CompareTo(this.editingStyle.SecondRowStripe) != 0)
			{
				ts.SecondRowStripe = this.editingStyle.SecondRowStripe;
			}
			ts.SecondRowStripSize = this.editingStyle.SecondRowStripSize;
			if (ts.TotalRow == null || ts.TotalRow.CompareTo(this.editingStyle.TotalRow) != 0)
			{
				ts.TotalRow = this.editingStyle.TotalRow;
			}
			if (ts.WholeTable == null || ts.WholeTable.CompareTo(this.editingStyle.WholeTable) != 0)
			{
				ts.WholeTable = this.editingStyle.WholeTable;
			}
		}
		else
		{
			if (ts.WholeTable == null || ts.WholeTable.CompareTo(this.editingStyle.WholeTable) != 0)
			{
				ts.WholeTable = this.editingStyle.WholeTable;
			}
			if (ts.ReportFilterLabels == null || ts.ReportFilterLabels.CompareTo(this.editingStyle.ReportFilterLabels) != 0)
			{
				ts.ReportFilterLabels = this.editingStyle.ReportFilterLabels;
			}
			if (ts.ReportFilterValues == null || ts.ReportFilterValues.CompareTo(this.editingStyle.ReportFilterValues) != 0)
			{
				ts.ReportFilterValues = this.editingStyle.ReportFilterValues;
			}
			if (ts.FirstColumnStripe == null || ts.FirstColumnStripe.CompareTo(this.editingStyle.FirstColumnStripe) != 0)
			{
				ts.FirstColumnStripe = this.editingStyle.FirstColumnStripe;
			}
			if (ts.SecondColumnStripe == null || ts.SecondColumnStripe.CompareTo(this.editingStyle.SecondColumnStripe) != 0)
			{
				ts.SecondColumnStripe = this.editingStyle.SecondColumnStripe;
			}
			if (ts.FirstRowStripe == null || ts.FirstRowStripe.CompareTo(this.editingStyle.FirstRowStripe) != 0)
			{
				ts.FirstRowStripe = this.editingStyle.FirstRowStripe;
			}
			if (ts.SecondRowStripe == null || ts.SecondRowStripe.CompareTo(this.editingStyle.SecondRowStripe) != 0)
			{
				ts.SecondRowStripe = this.editingStyle.SecondRowStripe;
			}
			if (ts.FirstColumn == null || ts.FirstColumn.CompareTo(this.editingStyle.FirstColumn) != 0)
			{
				ts.FirstColumn = this.editingStyle.FirstColumn;
			}
			if (ts.HeaderRow == null || ts.HeaderRow.CompareTo(this.editingStyle.HeaderRow) != 0)
			{
				ts.HeaderRow = this.editingStyle.HeaderRow;
			}
			if (ts.FirstHeaderCell == null || ts.FirstHeaderCell.CompareTo(this.editingStyle.FirstHeaderCell) != 0)
			{
				ts.FirstHeaderCell = this.editingStyle.FirstHeaderCell;
			}
			if (ts.SubtotalColumn1 == null || ts.SubtotalColumn1.CompareTo(this.editingStyle.SubtotalColumn1) != 0)
			{
				ts.SubtotalColumn1 = this.editingStyle.SubtotalColumn1;
			}
			if (ts.SubtotalColumn2 == null || ts.SubtotalColumn2.CompareTo(this.editingStyle.SubtotalColumn2) != 0)
			{
				ts.SubtotalColumn2 = this.editingStyle.SubtotalColumn2;
			}
			if (ts.SubtotalColumn3 == null || ts.SubtotalColumn3.CompareTo(this.editingStyle.SubtotalColumn3) != 0)
			{
				ts.SubtotalColumn3 = this.editingStyle.SubtotalColumn3;
			}
			if (ts.BlankRow == null || ts.BlankRow.CompareTo(this.editingStyle.BlankRow) != 0)
			{
				ts.BlankRow = this.editingStyle.BlankRow;
			}
			if (ts.SubtotalRow1 == null || ts.SubtotalRow1.CompareTo(this.editingStyle.SubtotalRow1) != 0)
			{
				ts.SubtotalRow1 = this.editingStyle.SubtotalRow1;
			}
			if (ts.SubtotalRow2 == null || ts.SubtotalRow2.CompareTo(this.editingStyle.SubtotalRow2) != 0)
			{
				ts.SubtotalRow2 = this.editingStyle.SubtotalRow2;
			}
			if (ts.SubtotalRow3 == null || ts.SubtotalRow3.CompareTo(this.editingStyle.SubtotalRow3) != 0)
			{
				ts.SubtotalRow3 = this.editingStyle.SubtotalRow3;
			}
			if (ts.ColumnSubheading1 == null || ts.ColumnSubheading1.CompareTo(this.editingStyle.ColumnSubheading1) != 0)
			{
				ts.ColumnSubheading1 = this.editingStyle.ColumnSubheading1;
			}
			if (ts.ColumnSubheading2 == null || ts.ColumnSubheading2.CompareTo(this.editingStyle.ColumnSubheading2) != 0)
			{
				ts.ColumnSubheading2 = this.editingStyle.ColumnSubheading2;
			}
			if (ts.ColumnSubheading3 == null || ts.ColumnSubheading3.CompareTo(this.editingStyle.ColumnSubheading3) != 0)
			{
				ts.ColumnSubheading3 = this.editingStyle.ColumnSubheading3;
			}
			if (ts.RowSubheading1 == null || ts.RowSubheading1.CompareTo(this.editingStyle.RowSubheading1) != 0)
			{
				ts.RowSubheading1 = this.editingStyle.RowSubheading1;
			}
			if (ts.RowSubheading2 == null || ts.RowSubheading2.CompareTo(this.editingStyle.RowSubheading2) != 0)
			{
				ts.RowSubheading2 = this.editingStyle.RowSubheading2;
			}
			if (ts.RowSubheading3 == null || ts.RowSubheading3.CompareTo(this.editingStyle.RowSubheading3) != 0)
			{
				ts.RowSubheading3 = this.editingStyle.RowSubheading3;
			}
			if (ts.LastColumn == null || ts.LastColumn.CompareTo(this.editingStyle.LastColumn) != 0)
			{
				ts.LastColumn = this.editingStyle.LastColumn;
			}
			if (ts.TotalRow == null || ts.TotalRow.CompareTo(this.editingStyle.TotalRow) != 0)
			{
				ts.TotalRow = this.editingStyle.TotalRow;
			}
			ts.FirstColumnStripSize = this.editingStyle.FirstColumnStripSize;
			ts.SecondColumnStripSize = this.editingStyle.SecondColumnStripSize;
			ts.FirstRowStripSize = this.editingStyle.FirstRowStripSize;
			ts.SecondRowStripSize = this.editingStyle.SecondRowStripSize;
		}
		ts.SuppressSync = false;
		// The rename happens here, so an existing style takes the text box name only once
		// ApplyChanges runs.
		ts.Name = this.nameTextBox.Text;
		// When the style belongs to a workbook, the active sheet's views are refreshed so tables
		// using it repaint with the new elements.
		if (ts.IsAttached)
		{
			(((GrapeCity.Spreadsheet.Workbook)ts.Owner).ActiveSheet as SpreadWorksheetAdapter).ActiveView.RefreshOwningViews();
		}
	}

	/// <summary>
	/// Maps a list index to the element object in editingStyle in the same order as the list items;
	/// returns null when editingStyle is null or the index has no case, e.g. -1, or 13 in table
	/// mode.
	/// </summary>
	private TableElementStyle GetElementStyle(int index)
	{
		if (this.editingStyle != null)
		{
			if (this.PivotTable == null)
			{
				switch (index)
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
				switch (index)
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
	/// Builds one entry per element of the current mode with its format and stripe size read from
	/// sts, or empty entries when sts is null; OnFormatClick, the stripe setters, the preview and
	/// the commit commands all work from this dictionary.
	/// </summary>
	private Dictionary<TableStyleElementType, Tuple<StyleFormat, int>> BuildElementFormats(GrapeCity.Spreadsheet.TableStyle sts)
	{
		Dictionary<TableStyleElementType, Tuple<StyleFormat, int>> dictionary = new Dictionary<TableStyleElementType, Tuple<StyleFormat, int>>();
		if (this.PivotTable == null)
		{
			// x, y and num are declared for each element, so an element whose Formatting is null is
			// stored as Empty with stripe size 1.
			foreach (object obj in Enum.GetValues(typeof(TableStyleElementType)))
			{
				TableStyleElementType tableStyleElementType = (TableStyleElementType)obj;
				if (tableStyleElementType <= TableStyleElementType.LastTotalCell)
				{
					StyleFormat x = StyleFormat.Empty;
					GradientFillEffect y = GradientFillEffect.Empty;
					int num = 1;
					if (sts != null)
					{
						// An element with formatting has it converted into x and its own stripe
						// size read; one without keeps the empty format and size 1.
						DifferentialFormat formatting = sts[tableStyleElementType].Formatting;
						if (formatting != null)
						{
							FarPoint.Win.Spread.ConditionalFormattingUtils.CopyFromDifferentialFormat(this.spread.Workbook, formatting, ref x, ref y);
							num = sts[tableStyleElementType].StripeSize;
						}
					}
					dictionary.Add(tableStyleElementType, new Tuple<StyleFormat, int>(x, num));
				}
			}
		}
		else
		{
			// Same 25 elements in the same order as the pivot list items.
			TableStyleElementType[] array = new TableStyleElementType[]
			{
				TableStyleElementType.WholeTable,
				TableStyleElementType.ReportFilterLabels,
				TableStyleElementType.ReportFilterValues,
				TableStyleElementType.FirstColumnStripe,
				TableStyleElementType.SecondColumnStripe,
				TableStyleElementType.FirstRowStripe,
				TableStyleElementType.SecondRowStripe,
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
			// This branch declares the values for each element, in the same way as the table
			// branch above.
			for (int i = 0; i < array.Length; i++)
			{
				TableStyleElementType tableStyleElementType2 = array[i];
				StyleFormat x2 = StyleFormat.Empty;
				GradientFillEffect y2 = GradientFillEffect.Empty;
				int num2 = 1;
				if (sts != null)
				{
					DifferentialFormat formatting2 = sts[tableStyleElementType2].Formatting;
					if (formatting2 != null)
					{
						FarPoint.Win.Spread.ConditionalFormattingUtils.CopyFromDifferentialFormat(this.spread.Workbook, formatting2, ref x2, ref y2);
						num2 = sts[tableStyleElementType2].StripeSize;
					}
				}
				dictionary.Add(tableStyleElementType2, new Tuple<StyleFormat, int>(x2, num2));
			}
		}
		return dictionary;
	}

	/// <summary>
	/// Maps a list index to its element type; in table mode index 0 has no case and falls through
	/// to the final WholeTable, and so does any unknown index, e.g. -1, in either mode.
	/// </summary>
	private TableStyleElementType GetElementType(int index)
	{
		if (this.PivotTable == null)
		{
			switch (index)
			{
			case 1:
				return TableStyleElementType.FirstColumnStripe;
			case 2:
				return TableStyleElementType.SecondColumnStripe;
			case 3:
				return TableStyleElementType.FirstRowStripe;
			case 4:
				return TableStyleElementType.SecondRowStripe;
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
			switch (index)
			{
			case 0:
				return TableStyleElementType.WholeTable;
			case 1:
				return TableStyleElementType.ReportFilterLabels;
			case 2:
				return TableStyleElementType.ReportFilterValues;
			case 3:
				return TableStyleElementType.FirstColumnStripe;
			case 4:
				return TableStyleElementType.SecondColumnStripe;
			case 5:
				return TableStyleElementType.FirstRowStripe;
			case 6:
				return TableStyleElementType.SecondRowStripe;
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

	/// <summary>
	/// Replaces only the format of an element and keeps its stripe size; a new tuple is stored
	/// because tuples cannot be changed, and a type missing from the dictionary is ignored.
	/// </summary>
	private void SetElementFormat(TableStyleElementType type, StyleFormat formatting)
	{
		Tuple<StyleFormat, int> tuple;
		if (this.elementFormats.TryGetValue(type, out tuple))
		{
			this.elementFormats[type] = new Tuple<StyleFormat, int>(formatting, tuple.Item2);
		}
	}

	/// <summary>
	/// Normalizes the list index by subtracting 2 in pivot mode so 1 to 4 name the four stripes in
	/// both modes, e.g. pivot index 5 becomes 3, FirstRowStripe; any other element returns without
	/// a change.
	/// </summary>
	private void SetElementStripeSize(int value)
	{
		TableStyleElementType tableStyleElementType = TableStyleElementType.FirstColumnStripe;
		int num = this.tableElementList.SelectedIndex + ((this.PivotTable == null) ? 0 : -2);
		if (num != 1)
		{
			if (num != 2)
			{
				if (num != 3)
				{
					if (num != 4)
					{
						return;
					}
					tableStyleElementType = TableStyleElementType.SecondRowStripe;
				}
				else
				{
					tableStyleElementType = TableStyleElementType.FirstRowStripe;
				}
			}
			else
			{
				tableStyleElementType = TableStyleElementType.SecondColumnStripe;
			}
		}
		else
		{
			tableStyleElementType = TableStyleElementType.FirstColumnStripe;
		}
		Tuple<StyleFormat, int> tuple;
		if (this.elementFormats.TryGetValue(tableStyleElementType, out tuple))
		{
			this.elementFormats[tableStyleElementType] = new Tuple<StyleFormat, int>(tuple.Item1, value);
		}
	}

	/// <summary>
	/// Converts a flattened StyleFormat into a TableElementStyle so OnFormatClick can feed the same
	/// path as the unflattened editor; an empty fill leaves the back colour empty and an empty
	/// border leaves a blank TableBorder.
	/// </summary>
	private static TableElementStyle ToTableElementStyle(StyleFormat sf, GrapeCity.Spreadsheet.Workbook workbook)
	{
		Color backColor = Color.Empty;
		TableBorder border = new TableBorder();
		Fill fill = sf.Fill;
		if (!fill.IsEmpty())
		{
			fill = sf.Fill;
			backColor = fill.BackgroundColor.ToDrawingColor(workbook);
		}
		Border border2 = sf.Border;
		if (!border2.IsEmpty())
		{
			border = DifferentialFormatExtensions.ToTableBorderFromBorder(sf.Border, workbook);
		}
		Color foreColor = sf.Font.Color.ToDrawingColor(workbook);
		RegularBoldItalicFontStyle regularBoldItalicFontStyle = RegularBoldItalicFontStyle.NotSet;
		StrikeoutFontStyle strikeoutFontStyle = StrikeoutFontStyle.NotSet;
		FontStyle style = sf.Font.Style;
		// Matches exact flag combinations: e.g. Bold | Strikethrough gives Bold plus Strikeout,
		// Strikethrough alone gives only Strikeout, and any combination not listed keeps both
		// values NotSet.
		switch (style)
		{
		case FontStyle.Bold | FontStyle.Italic:
		case FontStyle.Bold | FontStyle.Italic | FontStyle.Strikethrough:
			regularBoldItalicFontStyle |= RegularBoldItalicFontStyle.BoldItalic;
			if ((style & FontStyle.Strikethrough) != 0)
			{
				strikeoutFontStyle = StrikeoutFontStyle.Strikeout;
			}
			break;
		case FontStyle.Bold:
		case FontStyle.Bold | FontStyle.Strikethrough:
			regularBoldItalicFontStyle |= RegularBoldItalicFontStyle.Bold;
			if ((style & FontStyle.Strikethrough) != 0)
			{
				strikeoutFontStyle = StrikeoutFontStyle.Strikeout;
			}
			break;
		case FontStyle.Italic:
		case FontStyle.Italic | FontStyle.Strikethrough:
			regularBoldItalicFontStyle |= RegularBoldItalicFontStyle.Italic;
			if ((style & FontStyle.Strikethrough) != 0)
			{
				strikeoutFontStyle = StrikeoutFontStyle.Strikeout;
			}
			break;
		case FontStyle.Regular:
			regularBoldItalicFontStyle = RegularBoldItalicFontStyle.Regular;
			break;
		case FontStyle.Strikethrough:
			strikeoutFontStyle = StrikeoutFontStyle.Strikeout;
			break;
		}
		UnderlineFontStyle underline = UnderlineFontStyle.NotSet;
		UnderlineStyle underline2 = sf.Font.Underline;
		// None maps to None explicitly, the four single and double kinds map to Underline, and any
		// other underline kind stays NotSet.
		if (underline2 != UnderlineStyle.None)
		{
			if (underline2 == UnderlineStyle.Single || underline2 == UnderlineStyle.Double || underline2 == UnderlineStyle.SingleAccounting || underline2 == UnderlineStyle.DoubleAccounting)
			{
				underline = UnderlineFontStyle.Underline;
			}
		}
		else
		{
			underline = UnderlineFontStyle.None;
		}
		return new TableElementStyle(border, backColor, foreColor, regularBoldItalicFontStyle, strikeoutFontStyle, underline);
	}

	/// <summary>
	/// Two paths produce a new TableElementStyle for the selected element: when flattened the
	/// stored StyleFormat is edited in FormatCells and also written back with SetElementFormat,
	/// otherwise FormatCellsForm is seeded from the element's current style. A cancelled dialog
	/// leaves tableElementStyle null, so nothing further changes.
	/// </summary>
	private void OnFormatClick(object sender, EventArgs e)
	{
		TableElementStyle tableElementStyle = null;
		Color backColor = Color.Empty;
		Color foreColor = Color.Empty;
		TableBorder border = null;
		StyleFormat styleFormat = StyleFormat.Empty;
		if (this.IsFlattenStyles)
		{
			GrapeCity.Spreadsheet.Workbook workbook = (GrapeCity.Spreadsheet.Workbook)this.spread.Workbook;
			TableStyleElementType type = this.GetElementType(this.tableElementList.SelectedIndex);
			Tuple<StyleFormat, int> tuple;
			// An element type missing from the dictionary ends the click without opening a dialog.
			if (!this.elementFormats.TryGetValue(type, out tuple))
			{
				return;
			}
			styleFormat = tuple.Item1;
			GradientFillEffect empty = GradientFillEffect.Empty;
			// A gradient fill has its effect looked up from the workbook so the dialog can show
			// and edit it.
			if (styleFormat.Fill.HasGradientEffect)
			{
				empty = workbook.Styles.GetGradientEffect(styleFormat.Fill);
			}
			FarPoint.Win.Spread.FormatCells formatCells = new FarPoint.Win.Spread.FormatCells(styleFormat, empty, null, workbook.ActiveSheet, this.formatCellsTab, false, false)
			{
				ShowNormalFont = false
			};
			DialogResult dialogResult = formatCells.ShowDialog();
			if (dialogResult != DialogResult.OK)
			{
				return;
			}
			// The dialog's result replaces the format, and its fill may be rebuilt as a gradient
			// fill before it is converted and stored.
			styleFormat = formatCells.StyleFormat;
			if (formatCells._z)
			{
				styleFormat.Fill = workbook.Styles.CreateGradientFill(formatCells._y);
			}
			TableElementStyle tableElementStyle2 = TableStyleEditor.ToTableElementStyle(styleFormat, (GrapeCity.Spreadsheet.Workbook)this.spread.Workbook);
			if (tableElementStyle2 != null)
			{
				backColor = tableElementStyle2.BackColor;
				foreColor = tableElementStyle2.ForeColor;
				border = tableElementStyle2.Border;
			}
			if (border == null)
			{
				border = new TableBorder();
			}
			tableElementStyle = new TableElementStyle(border, backColor, foreColor, tableElementStyle2.FontStyle, tableElementStyle2.StrikeOut, tableElementStyle2.Underline);
			// The tab is remembered only after an OK, so a cancelled dialog does not change where
			// the next one opens.
			this.formatCellsTab = formatCells.SelectedTab;
			this.SetElementFormat(type, styleFormat);
			formatCells.Dispose();
		}
		else
		{
			SpreadFontStyle fontStyle = null;
			IFormatter formatter = null;
			// An element with no style opens the dialog with empty colours, no font style and a
			// blank border.
			TableElementStyle tableElementStyle3 = this.GetElementStyle(this.tableElementList.SelectedIndex);
			if (tableElementStyle3 != null)
			{
				fontStyle = new SpreadFontStyle(tableElementStyle3.FontStyle, tableElementStyle3.StrikeOut, tableElementStyle3.Underline);
				backColor = tableElementStyle3.BackColor;
				foreColor = tableElementStyle3.ForeColor;
				border = tableElementStyle3.Border;
			}
			if (border == null)
			{
				border = new TableBorder();
			}
			FormatCellsForm formatCellsForm = new FormatCellsForm(formatter, fontStyle, foreColor, null, backColor, border, false);
			formatCellsForm.ShowDialog();
			if (formatCellsForm.DialogResult == DialogResult.OK)
			{
				tableElementStyle = new TableElementStyle(formatCellsForm.TableBorderSettings, formatCellsForm.FillColor, formatCellsForm.TextColor, formatCellsForm.FontStyle.RegularBoldItalic, formatCellsForm.FontStyle.Strikeout, formatCellsForm.FontStyle.Underline);
			}
		}
		// Only a confirmed dialog reaches here: the new style goes into editingStyle at the
		// selected index, then preview, list, info text and Clear button are refreshed.
		if (tableElementStyle != null)
		{
			this.SetElementStyle(this.editingStyle, tableElementStyle);
			this.UpdatePreview();
			this.Invalidate();
			this.tableElementList.Invalidate();
			if (this.IsFlattenStyles)
			{
				// When flattened, Clear is enabled by the stored StyleFormat being non-empty
				// rather than by the converted style.
				this.clearButton.Enabled = !styleFormat.IsEmpty();
			}
			else
			{
				if (tableElementStyle == null || tableElementStyle.IsEmpty)
				{
					this.clearButton.Enabled = false;
				}
				else
				{
					this.clearButton.Enabled = true;
				}
			}
			this.formattingInfoLabel.Text = this.FormattingInfo;
			this.previewGroup.Invalidate();
		}
	}

	/// <summary>
	/// Resets the selected element: the combo goes back to index 0 first, which through
	/// OnStripeSizeSelectedIndexChanged can also write size 1, then the format is emptied in
	/// elementFormats when flattened, the element set to null and the stripe size set to 1 in
	/// editingStyle. For non-stripe elements the stripe setters return without a change.
	/// </summary>
	private void OnClearClick(object sender, EventArgs e)
	{
		if (this.editingStyle != null)
		{
			this.stripeSizeComboBox.SelectedIndex = 0;
			if (this.IsFlattenStyles)
			{
				this.SetElementFormat(this.GetElementType(this.tableElementList.SelectedIndex), StyleFormat.Empty);
				this.SetElementStripeSize(1);
			}
			this.SetElementStyle(this.editingStyle, null);
			this.SetStripSize(this.editingStyle, 1);
			this.tableElementList.p_b = this.editingStyle;
			this.UpdatePreview();
			this.clearButton.Enabled = false;
			this.formattingInfoLabel.Text = string.Empty;
			this.tableElementList.Invalidate();
			this.previewGroup.Invalidate();
			this.Invalidate();
		}
	}

	/// <summary>
	/// Writes stripSize into the stripe size field picked by the normalized index, 1 to 4 as in
	/// SetElementStripeSize; a null style or any other index changes nothing.
	/// </summary>
	private void SetStripSize(TableStyle style, int stripSize)
	{
		if (style != null)
		{
			int num = this.tableElementList.SelectedIndex + ((this.PivotTable == null) ? 0 : -2);
			if (num != 1)
			{
				if (num != 2)
				{
					if (num != 3)
					{
						if (num != 4)
						{
							return;
						}
						style.SecondRowStripSize = stripSize;
					}
					else
					{
						style.FirstRowStripSize = stripSize;
					}
				}
				else
				{
					style.SecondColumnStripSize = stripSize;
				}
			}
			else
			{
				style.FirstColumnStripSize = stripSize;
			}
		}
	}

	/// <summary>
	/// Stores tes at the selected index in the given style in list order; null clears that element,
	/// and an index with no case, such as -1, changes nothing.
	/// </summary>
	private void SetElementStyle(TableStyle style, TableElementStyle tes)
	{
		if (style != null)
		{
			if (this.PivotTable == null)
			{
				int num = this.tableElementList.SelectedIndex;
				switch (num)
				{
				case 0:
					style.WholeTable = tes;
					return;
				case 1:
					style.FirstColumnStripe = tes;
					return;
				case 2:
					style.SecondColumnStripe = tes;
					return;
				case 3:
					style.FirstRowStripe = tes;
					return;
				case 4:
					style.SecondRowStripe = tes;
					return;
				case 5:
					style.LastColumn = tes;
					return;
				case 6:
					style.FirstColumn = tes;
					return;
				case 7:
					style.HeaderRow = tes;
					return;
				case 8:
					style.TotalRow = tes;
					return;
				case 9:
					style.FirstHeaderCell = tes;
					return;
				case 10:
					style.LastHeaderCell = tes;
					return;
				case 11:
					style.FirstTotalCell = tes;
					return;
				case 12:
					style.LastTotalCell = tes;
					return;
				default:
					return;
				}
			}
			else
			{
				int num = this.tableElementList.SelectedIndex;
				switch (num)
				{
				case 0:
					style.WholeTable = tes;
					return;
				case 1:
					style.ReportFilterLabels = tes;
					return;
				case 2:
					style.ReportFilterValues = tes;
					return;
				case 3:
					style.FirstColumnStripe = tes;
					return;
				case 4:
					style.SecondColumnStripe = tes;
					return;
				case 5:
					style.FirstRowStripe = tes;
					return;
				case 6:
					style.SecondRowStripe = tes;
					return;
				case 7:
					style.FirstColumn = tes;
					return;
				case 8:
					style.HeaderRow = tes;
					return;
				case 9:
					style.FirstHeaderCell = tes;
					return;
				case 10:
					style.SubtotalColumn1 = tes;
					return;
				case 11:
					style.SubtotalColumn2 = tes;
					return;
				case 12:
					style.SubtotalColumn3 = tes;
					return;
				case 13:
					style.BlankRow = tes;
					return;
				case 14:
					style.SubtotalRow1 = tes;
					return;
				case 15:
					style.SubtotalRow2 = tes;
					return;
				case 16:
					style.SubtotalRow3 = tes;
					return;
				case 17:
					style.ColumnSubheading1 = tes;
					return;
				case 18:
					style.ColumnSubheading2 = tes;
					return;
				case 19:
					style.ColumnSubheading3 = tes;
					return;
				case 20:
					style.RowSubheading1 = tes;
					return;
				case 21:
					style.RowSubheading2 = tes;
					return;
				case 22:
					style.RowSubheading3 = tes;
					return;
				case 23:
					style.LastColumn = tes;
					return;
				case 24:
					style.TotalRow = tes;
					break;
				default:
					return;
				}
			}
		}
	}

	/// <summary>
	/// Validates the name and, on failure, shows a message and returns with the dialog still open;
	/// on success it commits according to origin, commit mode and flattening, then closes with OK.
	/// </summary>
	private void OnOkClick(object sender, EventArgs e)
	{
		if (string.IsNullOrEmpty(this.nameTextBox.Text))
		{
			MessageBox.Show(SpreadResources.Strings.GetString("Table.StyleNameIsNullOrEmpty"), "Spread", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			return;
		}
		// Any built-in style name clashes; an existing style clashes only with another style of
		// that name, so keeping its own name passes; a new or named style clashes with any stored
		// style of that name.
		if (this.spread.TableStyleCollection.BuiltInTableStyleName.Contains(this.nameTextBox.Text) || (this.origin == TableStyleEditor.TableStyleOrigin.ExistingStyle && this.spread.TableStyleCollection[this.nameTextBox.Text] != null && this.sourceStyle.Name != this.nameTextBox.Text) || ((this.origin == TableStyleEditor.TableStyleOrigin.NewStyle || this.origin == TableStyleEditor.TableStyleOrigin.NamedStyle) && this.spread.TableStyleCollection[this.nameTextBox.Text] != null))
		{
			MessageBox.Show(SpreadResources.Strings.GetString("Table.ItemAlreadyExist"), "Spread", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			return;
		}
		// Without commit mode an existing style is still updated in place, while a new or named
		// style only takes the name from the text box.
		if (this.origin == TableStyleEditor.TableStyleOrigin.ExistingStyle)
		{
			if (!this.applyToSpread)
			{
				this.ApplyChanges(ref this.sourceStyle);
			}
		}
		else
		{
			this.editingStyle.Name = this.nameTextBox.Text;
		}
		// ApplyChanges runs at most once per OK: here for an existing style in commit mode, or
		// above when not in commit mode.
		if (this.applyToSpread)
		{
			RalraNo spread = this.spread;
			// For an existing style this is still the old name, while the text box carries the new
			// one into the modify commands; for new and named styles it was just set from the text
			// box.
			string name = this.editingStyle.Name;
			if (!this.IsFlattenStyles)
			{
				switch (this.origin)
				{
				case TableStyleEditor.TableStyleOrigin.NewStyle:
				case TableStyleEditor.TableStyleOrigin.NamedStyle:
					spread.TableStyleCollection.Add(this.editingStyle);
					break;
				case TableStyleEditor.TableStyleOrigin.ExistingStyle:
					this.ApplyChanges(ref this.sourceStyle);
					break;
				}
				// The default is set by the text box name only on the unflattened path; the
				// flattened commands receive IsDefaultStyle instead.
				if (this.IsDefaultStyle)
				{
					spread.TableStyleCollection.DefaultStyle = this.nameTextBox.Text;
				}
			}
			else
			{
				switch (this.origin)
				{
				case TableStyleEditor.TableStyleOrigin.NewStyle:
				case TableStyleEditor.TableStyleOrigin.NamedStyle:
					if (this.PivotTable != null)
					{
						// Going through the undo manager makes the add or modify undoable and
						// gives it the flattened element formats, not editingStyle.
						spread.UndoManager.Execute(GrapeCity.Spreadsheet.Commands.PivotTables.PivotTableCommand.AddPivotStyle(this.PivotTable, this.elementFormats, name, this.IsDefaultStyle, null, false));
					}
					else
					{
						spread.UndoManager.Execute(GrapeCity.Spreadsheet.Commands.TableStyleCommand.Add((GrapeCity.Spreadsheet.Workbook)spread.Workbook, this.elementFormats, name, this.IsDefaultStyle));
					}
					break;
				case TableStyleEditor.TableStyleOrigin.ExistingStyle:
					if (this.PivotTable != null)
					{
						spread.UndoManager.Execute(GrapeCity.Spreadsheet.Commands.PivotTables.PivotTableCommand.ModifyPivotStyle(this.PivotTable, this.elementFormats, name, this.IsDefaultStyle, this.nameTextBox.Text, false));
					}
					else
					{
						spread.UndoManager.Execute(GrapeCity.Spreadsheet.Commands.TableStyleCommand.Modify((GrapeCity.Spreadsheet.Workbook)spread.Workbook, this.elementFormats, name, this.IsDefaultStyle, this.nameTextBox.Text));
					}
					break;
				}
			}
		}
		base.DialogResult = DialogResult.OK;
		base.Close();
	}

	/// <summary>
	/// Discards the working style and closes with Cancel; sourceStyle is left untouched.
	/// </summary>
	private void OnCancelClick(object sender, EventArgs e)
	{
		this.editingStyle = null;
		base.DialogResult = DialogResult.Cancel;
		base.Close();
	}

	/// <summary>
	/// Builds the text summary of the selected element, e.g. bold, strikethrough, a red text colour
	/// and left and top borders give "Bold Strikethrough Red; L, T B", where L, T and B are the
	/// Info.Left, Info.Top and Info.Borders strings; a null or empty element gives an empty string.
	/// </summary>
	private string FormattingInfo
	{
		get
		{
			string text = string.Empty;
			TableElementStyle tableElementStyle = this.GetElementStyle(this.tableElementList.SelectedIndex);
			if (tableElementStyle != null && !tableElementStyle.IsEmpty)
			{
				if (tableElementStyle.FontStyle != RegularBoldItalicFontStyle.NotSet)
				{
					text += tableElementStyle.FontStyle.ToString();
				}
				if (tableElementStyle.StrikeOut == StrikeoutFontStyle.Strikeout)
				{
					text = text + (string.IsNullOrEmpty(text) ? "" : " ") + "Strikethrough";
				}
				if (tableElementStyle.Underline == UnderlineFontStyle.Underline)
				{
					text = text + (string.IsNullOrEmpty(text) ? "" : " ") + "Underline";
				}
				if (tableElementStyle.ForeColor != Color.Empty)
				{
					// A named colour shows its name, any other colour its ToString text.
					text = text + (string.IsNullOrEmpty(text) ? "" : " ") + (tableElementStyle.ForeColor.IsNamedColor ? tableElementStyle.ForeColor.Name : tableElementStyle.ForeColor.ToString());
				}
				if (this.IsFlattenStyles)
				{
					TableStyleElementType type = this.GetElementType(this.tableElementList.SelectedIndex);
					Tuple<StyleFormat, int> tuple;
					if (this.elementFormats.TryGetValue(type, out tuple))
					{
						StyleFormat format = tuple.Item1;
						// When flattened, a gradient, a non-automatic pattern or a defined pattern
						// colour is reported with the Info.Shaded text after a semicolon, and then
						// the back colour is not listed.
						if (format.Fill.HasGradientEffect || format.Fill.PatternType != PatternType.Automatic || !format.Fill.PatternColor.IsNoDefinedColor())
						{
							text = text + (string.IsNullOrEmpty(text) ? "" : ";") + this.resources.GetString("Info.Shaded");
						}
						else if (tableElementStyle.BackColor != Color.Empty)
						{
							text = text + (string.IsNullOrEmpty(text) ? "" : " ") + this.resources.GetString("Info.BackColor") + ": " + (tableElementStyle.BackColor.IsNamedColor ? tableElementStyle.BackColor.Name : tableElementStyle.BackColor.ToString());
						}
					}
				}
				else if (tableElementStyle.BackColor != Color.Empty)
				{
					text = text + (string.IsNullOrEmpty(text) ? "" : " ") + this.resources.GetString("Info.BackColor") + ": " + (tableElementStyle.BackColor.IsNamedColor ? tableElementStyle.BackColor.Name : tableElementStyle.BackColor.ToString());
				}
				if (tableElementStyle.Border != null)
				{
					bool flag = tableElementStyle.Border.Left != null || tableElementStyle.Border.Right != null || tableElementStyle.Border.Top != null || tableElementStyle.Border.Bottom != null || tableElementStyle.Border.Vertical != null || tableElementStyle.Border.Horizontal != null;
					// A semicolon separates the font part from the border part only when both are
					// present.
					if (!string.IsNullOrEmpty(text) & flag)
					{
						text += ";";
					}
					if (tableElementStyle.Border.Left != null)
					{
						text = text + " " + this.resources.GetString("Info.Left") + ",";
					}
					if (tableElementStyle.Border.Right != null)
					{
						text = text + " " + this.resources.GetString("Info.Right") + ",";
					}
					if (tableElementStyle.Border.Top != null)
					{
						text = text + " " + this.resources.GetString("Info.Top") + ",";
					}
					if (tableElementStyle.Border.Bottom != null)
					{
						text = text + " " + this.resources.GetString("Info.Bottom") + ",";
					}
					if (tableElementStyle.Border.Vertical != null)
					{
						text = text + " " + this.resources.GetString("Info.InsideVertical") + ",";
					}
					if (tableElementStyle.Border.Horizontal != null)
					{
						text = text + " " + this.resources.GetString("Info.InsideHorizontal");
					}
					// Every side entry ends in a comma except the inside-horizontal one, so a
					// trailing comma is removed before the Info.Borders word is added.
					if (!string.IsNullOrEmpty(text) && text[text.Length - 1] == ',')
					{
						text = text.Substring(0, text.Length - 1);
					}
					if (flag)
					{
						text = text + " " + this.resources.GetString("Info.Borders");
					}
				}
			}
			else
			{
				text = "";
			}
			return text;
		}
	}

	/// <summary>
	/// Refreshes the stripe controls, the Clear button and the info text for the newly selected
	/// element.
	/// </summary>
	private void OnTableElementSelectedIndexChanged(object sender, EventArgs e)
	{
		// Normalized so 1 to 4 are the four stripes in both modes.
		int num = this.tableElementList.SelectedIndex + ((this.PivotTable == null) ? 0 : -2);
		this.stripeSizeGroup.Visible = (num == 1 || num == 2 || num == 3 || num == 4);
		switch (num)
		{
		case 1:
			// The combo shows size - 1, e.g. a stripe size of 2 selects index 1, which can raise
			// OnStripeSizeSelectedIndexChanged.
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
		if (this.IsFlattenStyles)
		{
			Tuple<StyleFormat, int> tuple;
			if (this.elementFormats.TryGetValue(this.GetElementType(this.tableElementList.SelectedIndex), out tuple))
			{
				// Clear stays disabled only when the element has no format and either no stripe
				// combo is shown or it is at size 1.
				if (tuple.Item1.IsEmpty() && (!this.stripeSizeComboBox.Visible || (this.stripeSizeComboBox.Visible && this.stripeSizeComboBox.SelectedIndex <= 0)))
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
			TableElementStyle tableElementStyle = this.GetElementStyle(this.tableElementList.SelectedIndex);
			if ((tableElementStyle == null || tableElementStyle.IsEmpty) && (!this.stripeSizeComboBox.Visible || (this.stripeSizeComboBox.Visible && this.stripeSizeComboBox.SelectedIndex <= 0)))
			{
				this.clearButton.Enabled = false;
			}
			else
			{
				this.clearButton.Enabled = true;
			}
		}
		this.formattingInfoLabel.Text = this.FormattingInfo;
	}

	/// <summary>
	/// Writes the picked size, SelectedIndex + 1, into editingStyle and, when flattened,
	/// elementFormats, then redraws the preview; a size above 1 always enables Clear, while size 1
	/// enables it only if the element carries a style.
	/// </summary>
	private void OnStripeSizeSelectedIndexChanged(object sender, EventArgs e)
	{
		this.SetStripSize(this.editingStyle, this.stripeSizeComboBox.SelectedIndex + 1);
		if (this.IsFlattenStyles)
		{
			this.SetElementStripeSize(this.stripeSizeComboBox.SelectedIndex + 1);
		}
		this.UpdatePreview();
		if (this.stripeSizeComboBox.SelectedIndex != 0)
		{
			this.clearButton.Enabled = true;
			// A stripe element with no style gets the size written directly into editingStyle's
			// stripe size field as well.
			switch (this.tableElementList.SelectedIndex + ((this.PivotTable == null) ? 0 : -2))
			{
			case 1:
				if (this.editingStyle.FirstColumnStripe == null)
				{
					this.editingStyle.FirstColumnStripSize = this.stripeSizeComboBox.SelectedIndex + 1;
				}
				break;
			case 2:
				if (this.editingStyle.SecondColumnStripe == null)
				{
					this.editingStyle.SecondColumnStripSize = this.stripeSizeComboBox.SelectedIndex + 1;
				}
				break;
			case 3:
				if (this.editingStyle.FirstRowStripe == null)
				{
					this.editingStyle.FirstRowStripSize = this.stripeSizeComboBox.SelectedIndex + 1;
				}
				break;
			case 4:
				if (this.editingStyle.SecondRowStripe == null)
				{
					this.editingStyle.SecondRowStripSize = this.stripeSizeComboBox.SelectedIndex + 1;
				}
				break;
			}
		}
		else
		{
			TableElementStyle tableElementStyle = this.GetElementStyle(this.tableElementList.SelectedIndex);
			if (tableElementStyle == null || tableElementStyle.IsEmpty)
			{
				this.clearButton.Enabled = false;
			}
			else
			{
				this.clearButton.Enabled = true;
			}
		}
		this.tableElementList.Invalidate();
		this.previewGroup.Invalidate();
	}

	/// <summary>
	/// Hides the stripe group when the form loads; ShowEditor selected index 0 before ShowDialog,
	/// and index 0 is never a stripe in either mode, so the hidden state matches the selection.
	/// </summary>
	private void OnFormLoad(object sender, EventArgs e)
	{
		this.stripeSizeGroup.Visible = false;
	}

	/// <summary>
	/// Read at OK time to mark the result as the default style.
	/// </summary>
	internal bool IsDefaultStyle
	{
		get
		{
			return this.setAsDefaultCheckBox.Checked;
		}
	}

	/// <summary>
	/// Renders the preview into previewPictureBox from a temporary RalraNo that is disposed at the
	/// end; table mode builds a real table with all of its optional parts shown, while pivot mode
	/// builds a small pivot table and paints each element's formatting onto a 7 by 6 grid by hand.
	/// </summary>
	private void UpdatePreview()
	{
		RalraNo ralraNo = new FarPoint.Win.Spread.RalraNo(this.spread.LegacyBehaviors);
		ralraNo.SuspendLayout();
		ralraNo.AccessibleDescription = "";
		ralraNo.Location = new Point(13, 13);
		ralraNo.Name = "ralraNo1";
		ralraNo.Size = new Size(361, 143);
		ralraNo.ResumeLayout();
		GrapeCity.Spreadsheet.ITable table;
		SheetView previewSheet = null;
		GrapeCity.Spreadsheet.Workbook workbook = (GrapeCity.Spreadsheet.Workbook)ralraNo.Workbook;
		if (this.PivotTable == null)
		{
			SheetView sheetView = ralraNo.AddNewSheetView(0, null, 8, 6, true, false);
			// Unflattened, a copy of editingStyle is registered in the temporary collection and a
			// 6 by 6 table at the origin uses it; flattened, the add command runs directly on the
			// temporary workbook, without its undo manager, with the default flag set so the new
			// table picks up the style.
			if (!this.IsFlattenStyles)
			{
				TableStyle item = new TableStyle(this.editingStyle.Name, this.editingStyle);
				ralraNo.TableStyleCollection.Add(item);
				table = sheetView.AddTable(0, 0, 6, 6, item.Name).adk;
			}
			else
			{
				GrapeCity.Spreadsheet.Commands.TableStyleCommand.Add(workbook, this.elementFormats, this.editingStyle.Name, true).Execute(workbook);
				GrapeCity.Spreadsheet.ActionResult<GrapeCity.Spreadsheet.Table> actionResult = workbook.ActiveSheet.Tables.Add(0, 0, 5, 5, true, null, null);
				table = actionResult.Value;
			}
			// Every optional part is switched on so every element of the style is visible in the
			// preview.
			table.ShowTableStyleFirstColumn = true;
			table.ShowHeaders = true;
			table.ShowTotals = true;
			table.ShowTableStyleRowStripes = true;
			table.ShowTableStyleColumnStripes = true;
			table.ShowTableStyleLastColumn = true;
			previewSheet = sheetView;
			int width = this.previewPictureBox.Width;
			int height = this.previewPictureBox.Height;
			System.Drawing.Image backgroundImage = this.previewPictureBox.BackgroundImage;
			// The previous background image is detached and disposed before the new bitmap is
			// made.
			if (backgroundImage != null)
			{
				this.previewPictureBox.BackgroundImage = null;
				backgroundImage.Dispose();
			}
			Bitmap bitmap = new Bitmap(width, height);
			Graphics graphics = Graphics.FromImage(bitmap);
			// The range spans 7 rows and 6 columns, which DrawPreview turns into cell sizes from
			// the bitmap size.
			this.DrawPreview(graphics, previewSheet, new GrapeCity.CalcEngine.RangeReference(0, 0, 7, 6));
			this.previewPictureBox.Image = bitmap;
			ralraNo.Dispose();
			graphics.Dispose();
			return;
		}
		// Pivot mode replaces the preview control with a LockedSpread sized to the preview group.
		ralraNo = new LockedSpread(this.spread, true)
		{
			Dock = DockStyle.Fill
		};
		ralraNo.Sheets.Clear();
		ralraNo.Enabled = false;
		ralraNo.BorderCollapse = BorderCollapse.Enhanced;
		ralraNo.Location = new Point(0, 0);
		ralraNo.Size = this.previewGroup.DisplayRectangle.Size;
		ralraNo.FocusRenderer = new DefaultFocusIndicatorRenderer(0);
		string name = this.editingStyle.Name;
		IWorksheet worksheet = ralraNo.AsWorkbook().Worksheets.Add(null, -1);
		// Puts 1 into A1:C3 of the first sheet so the pivot cache built from Sheet1!A1:C3 has
		// data; the pivot table is created on the second sheet.
		worksheet.Cells[0, 0, 2, 2].Value = 1;
		worksheet = ralraNo.AsWorkbook().Worksheets.Add(null, -1);
		IPivotCache value = ralraNo.AsWorkbook().PivotCaches.Create("Sheet1!A1:C3");
		IPivotTable value2 = value.CreatePivotTable(worksheet.Cells["A1"], null);
		if (!this.IsFlattenStyles)
		{
			TableStyle tableStyle = new TableStyle(name, this.editingStyle);
			ralraNo.TableStyleCollection.Add(tableStyle);
		}
		else
		{
			// Flattened: the style is added and then applied to the temporary pivot table through
			// that control's undo manager.
			GrapeCity.Spreadsheet.Commands.Command command = GrapeCity.Spreadsheet.Commands.PivotTables.PivotTableCommand.AddPivotStyle(value2, this.elementFormats, name, false, null, false);
			ralraNo.UndoManager.Execute(command);
			GrapeCity.Spreadsheet.Commands.Command command2 = GrapeCity.Spreadsheet.Commands.PivotTables.PivotTableCommand.ApplyPivotStyle(value2, name);
			ralraNo.UndoManager.Execute(command2);
		}
		// The third sheet, without gridlines, headers or selection, is the canvas the elements are
		// painted onto.
		worksheet = ralraNo.AsWorkbook().Worksheets.Add(null, -1);
		ITableStyleElements tableStyleElements = value2.TableStyle.TableStyleElements;
		previewSheet = ralraNo.Sheets[2];
		previewSheet.HorizontalGridLine = new GridLine(GridLineType.None);
		previewSheet.VerticalGridLine = new GridLine(GridLineType.None);
		previewSheet.ColumnHeader.Visible = false;
		previewSheet.RowHeader.Visible = false;
		previewSheet.ColumnFooter.Visible = false;
		previewSheet.VerticalGridLine.Width = 0;
		previewSheet.HorizontalGridLine.Width = 0;
		previewSheet.SelectionStyle = SelectionStyles.None;
		// Integer division of the control size minus 2 border pixels, e.g. a height of 143 gives
		// 141 / 7 = 20 per row.
		int num = (ralraNo.Height - 2) / 7;
		int num2 = (ralraNo.Width - 2) / 6;
		previewSheet.RowCount = 7;
		previewSheet.ColumnCount = 6;
		previewSheet.ColumnHeaderRowCount = 0;
		previewSheet.RowHeaderColumnCount = 0;
		previewSheet.ColumnFooterRowCount = 0;
		int num3 = 6;
		int num4 = 5;
		worksheet.Cells[0, 0, num3, num4].ColumnWidth = num2;
		worksheet.Cells[0, 0, num3, num4].RowHeight = num;
		worksheet.Activate();
		// Indexing the pivot table's style elements by element type needs the workbook TableStyle
		// form.
		GrapeCity.Spreadsheet.TableStyle tableStyle2 = (GrapeCity.Spreadsheet.TableStyle)tableStyleElements;
		// Later calls paint over earlier ones only in the parts they define, so the order sets
		// precedence: whole table, column stripes, row stripes, then header, first column,
		// subheadings, first header cell, last column and total row.
		this.ApplyFormat(worksheet, tableStyle2[TableStyleElementType.WholeTable].Formatting, 0, 0, num3, num4);
		int num5 = tableStyle2[TableStyleElementType.FirstColumnStripe].StripeSize;
		// Stripes alternate from column 0, each clipped to the last column 5, e.g. sizes 2 and 1
		// give columns 0-1 first, 2 second, 3-4 first and 5 second; the blocks stop once the next
		// start passes column 5.
		this.ApplyFormat(worksheet, tableStyle2[TableStyleElementType.FirstColumnStripe].Formatting, 0, 0, num3, (num5 - 1 > num4) ? num4 : (num5 - 1));
		if (num5 <= num4)
		{
			int num6 = num5 + tableStyle2[TableStyleElementType.SecondColumnStripe].StripeSize;
			this.ApplyFormat(worksheet, tableStyle2[TableStyleElementType.SecondColumnStripe].Formatting, 0, num5, num3, (num6 - 1 > num4) ? num4 : (num6 - 1));
			num5 = num6;
		}
		if (num5 <= num4)
		{
			int num7 = num5 + tableStyle2[TableStyleElementType.FirstColumnStripe].StripeSize;
			this.ApplyFormat(worksheet, tableStyle2[TableStyleElementType.FirstColumnStripe].Formatting, 0, num5, num3, (num7 - 1 > num4) ? num4 : (num7 - 1));
			num5 = num7;
		}
		if (num5 <= num4)
		{
			int num8 = num5 + tableStyle2[TableStyleElementType.SecondColumnStripe].StripeSize;
			this.ApplyFormat(worksheet, tableStyle2[TableStyleElementType.SecondColumnStripe].Formatting, 0, num5, num3, (num8 - 1 > num4) ? num4 : (num8 - 1));
			num5 = num8;
		}
		if (num5 <= num4)
		{
			int num9 = num5 + tableStyle2[TableStyleElementType.FirstColumnStripe].StripeSize;
			this.ApplyFormat(worksheet, tableStyle2[TableStyleElementType.FirstColumnStripe].Formatting, 0, num5, num3, (num9 - 1 > num4) ? num4 : (num9 - 1));
			num5 = num9;
		}
		if (num5 <= num4)
		{
			int num10 = num5 + tableStyle2[TableStyleElementType.SecondColumnStripe].StripeSize;
			this.ApplyFormat(worksheet, tableStyle2[TableStyleElementType.SecondColumnStripe].Formatting, 0, num5, num3, (num10 - 1 > num4) ? num4 : (num10 - 1));
			num5 = num10;
		}
		int num11 = tableStyle2[TableStyleElementType.FirstRowStripe].StripeSize;
		// Row stripes alternate the same way from row 0, clipped to the last row 6; seven steps
		// are enough even with stripe size 1.
		this.ApplyFormat(worksheet, tableStyle2[TableStyleElementType.FirstRowStripe].Formatting, 0, 0, (num11 - 1 > num3) ? num3 : (num11 - 1), num4);
		if (num11 <= num3)
		{
			int num12 = num11 + tableStyle2[TableStyleElementType.SecondRowStripe].StripeSize;
			this.ApplyFormat(worksheet, tableStyle2[TableStyleElementType.SecondRowStripe].Formatting, num11, 0, (num12 - 1 > num3) ? num3 : (num12 - 1), num4);
			num11 = num12;
		}
		if (num11 <= num3)
		{
			int num13 = num11 + tableStyle2[TableStyleElementType.FirstRowStripe].StripeSize;
			this.ApplyFormat(worksheet, tableStyle2[TableStyleElementType.FirstRowStripe].Formatting, num11, 0, (num13 - 1 > num3) ? num3 : (num13 - 1), num4);
			num11 = num13;
		}
		if (num11 <= num3)
		{
			int num14 = num11 + tableStyle2[TableStyleElementType.SecondRowStripe].StripeSize;
			this.ApplyFormat(worksheet, tableStyle2[TableStyleElementType.SecondRowStripe].Formatting, num11, 0, (num14 - 1 > num3) ? num3 : (num14 - 1), num4);
			num11 = num14;
		}
		if (num11 <= num3)
		{
			int num15 = num11 + tableStyle2[TableStyleElementType.FirstRowStripe].StripeSize;
			this.ApplyFormat(worksheet, tableStyle2[TableStyleElementType.FirstRowStripe].Formatting, num11, 0, (num15 - 1 > num3) ? num3 : (num15 - 1), num4);
			num11 = num15;
		}
		if (num11 <= num3)
		{
			int num16 = num11 + tableStyle2[TableStyleElementType.SecondRowStripe].StripeSize;
			this.ApplyFormat(worksheet, tableStyle2[TableStyleElementType.SecondRowStripe].Formatting, num11, 0, (num16 - 1 > num3) ? num3 : (num16 - 1), num4);
			num11 = num16;
		}
		if (num11 <= num3)
		{
			int num17 = num11 + tableStyle2[TableStyleElementType.FirstRowStripe].StripeSize;
			this.ApplyFormat(worksheet, tableStyle2[TableStyleElementType.FirstRowStripe].Formatting, num11, 0, (num17 - 1 > num3) ? num3 : (num17 - 1), num4);
		}
		this.ApplyFormat(worksheet, tableStyle2[TableStyleElementType.HeaderRow].Formatting, 0, 0, 0, num4);
		this.ApplyFormat(worksheet, tableStyle2[TableStyleElementType.FirstColumn].Formatting, 0, 0, num3, 0);
		// Rows 1 and 4 of the sample grid are painted as first-level row subheadings.
		this.ApplyFormat(worksheet, tableStyle2[TableStyleElementType.RowSubheading1].Formatting, 1, 0, 1, num4);
		this.ApplyFormat(worksheet, tableStyle2[TableStyleElementType.RowSubheading1].Formatting, 4, 0, 4, num4);
		this.ApplyFormat(worksheet, tableStyle2[TableStyleElementType.FirstHeaderCell].Formatting, 0, 0, 0, 0);
		this.ApplyFormat(worksheet, tableStyle2[TableStyleElementType.LastColumn].Formatting, 0, num4, num3, num4);
		this.ApplyFormat(worksheet, tableStyle2[TableStyleElementType.TotalRow].Formatting, num3, 0, num3, num4);
		// One pixel is added on each side of the 6 by 7 cell area, and the drawing is shifted by
		// one pixel so the outer border fits.
		Bitmap previewBitmap = new Bitmap(6 * num2 + 2, 7 * num + 2);
		using (Graphics graphics = Graphics.FromImage(previewBitmap))
		{
			graphics.TranslateTransform(1f, 1f);
			TableUtils.DrawTableStylePreview(graphics, this.spread.AsWorkbook(), previewSheet, 0, 0, 6, 5, num2, num, true);
		}
		this.previewPictureBox.Image = previewBitmap;
		ralraNo.Dispose();
	}

	/// <summary>
	/// Applies only the parts a differential format defines: a non-empty fill, a font colour that
	/// is set and not automatic, and any defined border sides, so undefined parts keep what earlier
	/// calls painted.
	/// </summary>
	private void ApplyFormat(IWorksheet dsheet, DifferentialFormat formats, int r1, int col1, int r2, int col2)
	{
		Fill fill = formats.Fill;
		if (!fill.IsEmpty())
		{
			dsheet.Cells[r1, col1, r2, col2].Interior.ApplyInterior(fill);
		}
		if (!formats.Font.Color.IsEmpty() && !formats.Font.Color.IsAutoColor())
		{
			dsheet.Cells[r1, col1, r2, col2].Font.Color = formats.Font.Color;
		}
		this.ApplyBorders(dsheet, formats, r1, col1, r2, col2);
	}

	/// <summary>
	/// A side whose style is NoDefined is skipped and keeps any border already painted there.
	/// </summary>
	private void ApplyBorderLine(IWorksheet dsheet, BorderLine border, BordersIndex borderIndex, int r1, int col1, int r2, int col2)
	{
		if (border.Style != LineStyle.NoDefined)
		{
			dsheet.Cells[r1, col1, r2, col2].Borders[borderIndex].Color = border.Color;
			dsheet.Cells[r1, col1, r2, col2].Borders[borderIndex].LineStyle = border.Style;
		}
	}

	/// <summary>
	/// Applies the four outer edges and the two inside lines; the inside lines only show on ranges
	/// wider or taller than one cell.
	/// </summary>
	private void ApplyBorders(IWorksheet dsheet, DifferentialFormat formats, int r1, int col1, int r2, int col2)
	{
		Border border = formats.Border;
		this.ApplyBorderLine(dsheet, border.Top, BordersIndex.EdgeTop, r1, col1, r2, col2);
		this.ApplyBorderLine(dsheet, border.Bottom, BordersIndex.EdgeBottom, r1, col1, r2, col2);
		this.ApplyBorderLine(dsheet, border.Left, BordersIndex.EdgeLeft, r1, col1, r2, col2);
		this.ApplyBorderLine(dsheet, border.Right, BordersIndex.EdgeRight, r1, col1, r2, col2);
		this.ApplyBorderLine(dsheet, border.Horizontal, BordersIndex.InsideHorizontal, r1, col1, r2, col2);
		this.ApplyBorderLine(dsheet, border.Vertical, BordersIndex.InsideVertical, r1, col1, r2, col2);
	}

	/// <summary>
	/// Uses Row2 and Column2 as the row and column counts and derives the cell size from the
	/// bitmap, e.g. a 201 by 142 area with the range 0,0 to 7,6 gives (201 - 3) / 6 = 33 wide and
	/// (142 - 2) / 7 = 20 high, rounded away from zero, then draws rows 0 to 6 and columns 0 to 5.
	/// </summary>
	private void DrawPreview(Graphics g, SheetView sheet, GrapeCity.CalcEngine.RangeReference rangeReference)
	{
		int rowCount = rangeReference.Row2;
		int colCount = rangeReference.Column2;
		int startRow = rangeReference.Row;
		int startCol = rangeReference.Column;
		int cellWidth = (int)System.Math.Round((double)((g.VisibleClipBounds.Width - 3f) / ((float)rangeReference.Column2 - (float)rangeReference.Column)), System.MidpointRounding.AwayFromZero);
		int cellHeight = (int)System.Math.Round((double)((g.VisibleClipBounds.Height - 2f) / ((float)rangeReference.Row2 - (float)rangeReference.Row)), System.MidpointRounding.AwayFromZero);
		TableUtils.DrawTableStylePreview(g, this.spread.AsWorkbook(), sheet, startRow, startCol, rowCount - 1, colCount - 1, cellWidth, cellHeight, true);
	}

	/// <summary>
	/// Besides the component container, also disposes the form's Font, which InitializeComponent
	/// created for this form.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (disposing && this.components != null)
		{
			this.Font.Dispose();
			this.components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Creates the controls inside nested TableLayoutPanels, wires the list, stripe combo, Format,
	/// Clear, OK, Cancel and Load handlers, and sets DPI scaling at 96 so ScaleControl receives the
	/// screen's ratio; OK and Cancel also serve as the accept and cancel buttons for Enter and
	/// Escape.
	/// </summary>
	private void InitializeComponent()
	{
		this.Font = new Font("Meiryo UI", 9f);
		this.previewPictureBox = new PictureBox();
		this.nameLabel = new Label();
		this.nameTextBox = new TextBox();
		this.tableElementGroup = new GroupBox();
		this.tableElementList = new TableStyleElementList();
		this.clearButton = new Button();
		this.formatButton = new Button();
		this.elementFormattingGroup = new GroupBox();
		this.formattingInfoLabel = new Label();
		this.previewGroup = new GroupBox();
		this.okButton = new Button();
		this.cancelButton = new Button();
		this.setAsDefaultCheckBox = new CheckBox();
		this.stripeSizeGroup = new GroupBox();
		this.stripeSizeComboBox = new RuleStyleComboBox();
		this.tableElementGroup.SuspendLayout();
		this.elementFormattingGroup.SuspendLayout();
		this.stripeSizeGroup.SuspendLayout();
		this.mainLayout = new TableLayoutPanel();
		this.nameLayout = new TableLayoutPanel();
		this.contentLayout = new TableLayoutPanel();
		this.previewLayout = new TableLayoutPanel();
		this.dialogButtonsLayout = new TableLayoutPanel();
		this.elementLayout = new TableLayoutPanel();
		this.elementButtonsLayout = new TableLayoutPanel();
		this.SuspendLayout();
		this.mainLayout.SuspendLayout();
		this.nameLayout.SuspendLayout();
		this.contentLayout.SuspendLayout();
		this.previewLayout.SuspendLayout();
		this.dialogButtonsLayout.SuspendLayout();
		this.elementLayout.SuspendLayout();
		this.nameLabel.AutoSize = true;
		this.nameLabel.Location = new Point(13, 13);
		this.nameLabel.Name = "lbName";
		this.nameLabel.Size = new Size(35, 13);
		this.nameLabel.TabIndex = 0;
		this.nameLabel.Text = "&Name";
		this.nameLabel.Dock = DockStyle.Fill;
		this.nameLabel.TextAlign = ContentAlignment.MiddleLeft;
		this.nameTextBox.Location = new Point(65, 13);
		this.nameTextBox.Name = "tbName";
		this.nameTextBox.Size = new Size(596, 20);
		this.nameTextBox.TabIndex = 1;
		this.nameTextBox.Dock = DockStyle.Fill;
		this.elementLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
		this.elementLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 80f));
		this.elementLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 20f));
		this.elementLayout.Dock = DockStyle.Fill;
		this.elementLayout.Controls.Add(this.tableElementList, 0, 0);
		this.elementLayout.Controls.Add(this.elementButtonsLayout, 0, 1);
		this.elementButtonsLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 35f));
		this.elementButtonsLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 15f));
		this.elementButtonsLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 15f));
		this.elementButtonsLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 35f));
		this.elementButtonsLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
		this.elementButtonsLayout.Controls.Add(new Control(), 0, 0);
		this.elementButtonsLayout.Controls.Add(this.formatButton, 1, 0);
		this.elementButtonsLayout.Controls.Add(this.clearButton, 2, 0);
		this.elementButtonsLayout.Controls.Add(new Control(), 3, 0);
		this.elementButtonsLayout.Dock = DockStyle.Fill;
		this.tableElementGroup.Controls.Add(this.elementLayout);
		this.tableElementGroup.Location = new Point(16, 39);
		this.tableElementGroup.Name = "grTableElement";
		this.tableElementGroup.Size = new Size(493, 196);
		this.tableElementGroup.TabIndex = 2;
		this.tableElementGroup.TabStop = false;
		this.tableElementGroup.Text = "&Table Element:";
		this.tableElementGroup.Dock = DockStyle.Fill;
		this.tableElementList.DrawMode = DrawMode.OwnerDrawVariable;
		this.tableElementList.FormattingEnabled = true;
		this.tableElementList.Dock = DockStyle.Fill;
		this.tableElementList.Location = new Point(7, 20);
		this.tableElementList.Name = "lbTableElement";
		this.tableElementList.Size = new Size(480, this.tableElementGroup.Height - 70);
		this.tableElementList.TabIndex = 2;
		this.tableElementList.p_b = null;
		this.tableElementList.ItemHeight += 4;
		this.tableElementList.SelectedIndexChanged += new EventHandler(this.OnTableElementSelectedIndexChanged);
		this.clearButton.Location = new Point(257, 149);
		this.clearButton.Name = "btClear";
		this.clearButton.Size = new Size(75, 23);
		this.clearButton.TabIndex = 1;
		this.clearButton.Text = "&Clear";
		this.clearButton.UseVisualStyleBackColor = true;
		this.clearButton.Click += new EventHandler(this.OnClearClick);
		this.clearButton.Dock = DockStyle.Fill;
		this.formatButton.Location = new Point(172, 150);
		this.formatButton.Name = "btFormat";
		this.formatButton.Size = new Size(75, 23);
		this.formatButton.TabIndex = 0;
		this.formatButton.Text = "&Format";
		this.formatButton.UseVisualStyleBackColor = true;
		this.formatButton.Click += new EventHandler(this.OnFormatClick);
		this.formatButton.Dock = DockStyle.Fill;
		this.elementFormattingGroup.Controls.Add(this.formattingInfoLabel);
		this.elementFormattingGroup.Location = new Point(13, 241);
		this.elementFormattingGroup.Name = "grElementFormatting";
		this.elementFormattingGroup.Size = new Size(648, 100);
		this.elementFormattingGroup.TabIndex = 3;
		this.elementFormattingGroup.TabStop = false;
		this.elementFormattingGroup.Text = "Element Formatting:";
		this.elementFormattingGroup.Margin = new Padding(7);
		this.elementFormattingGroup.Dock = DockStyle.Fill;
		this.formattingInfoLabel.AutoSize = true;
		this.formattingInfoLabel.Location = new Point(10, 20);
		this.formattingInfoLabel.Name = "lbFormattingInfo";
		this.formattingInfoLabel.Size = new Size(0, 13);
		this.formattingInfoLabel.MaximumSize = new Size(600, 100);
		this.formattingInfoLabel.TabIndex = 0;
		this.formattingInfoLabel.Dock = DockStyle.Fill;
		this.previewPictureBox.Dock = DockStyle.Fill;
		this.previewPictureBox.Location = new Point(1, 1);
		this.previewPictureBox.Size = new Size(200, 200);
		this.previewPictureBox.BackgroundImageLayout = ImageLayout.Center;
		this.previewGroup.Location = new Point(516, 39);
		this.previewGroup.Name = "grPreview";
		this.previewGroup.Size = new Size(145, 141);
		this.previewGroup.TabIndex = 4;
		this.previewGroup.TabStop = false;
		this.previewGroup.Text = "Preview";
		this.previewGroup.Controls.Add(this.previewPictureBox);
		this.previewGroup.Padding = new Padding(9);
		this.previewGroup.Dock = DockStyle.Top;
		this.okButton.Location = new Point(503, 355);
		this.okButton.Name = "btOK";
		this.okButton.Size = new Size(75, 23);
		this.okButton.TabIndex = 5;
		this.okButton.Text = "OK";
		this.okButton.UseVisualStyleBackColor = true;
		this.okButton.Click += new EventHandler(this.OnOkClick);
		this.cancelButton.DialogResult = DialogResult.Cancel;
		this.cancelButton.Location = new Point(586, 355);
		this.cancelButton.Name = "btCancel";
		this.cancelButton.Size = new Size(75, 23);
		this.cancelButton.TabIndex = 6;
		this.cancelButton.Text = "Cancel";
		this.cancelButton.UseVisualStyleBackColor = true;
		this.cancelButton.Click += new EventHandler(this.OnCancelClick);
		this.setAsDefaultCheckBox.AutoSize = true;
		this.setAsDefaultCheckBox.Location = new Point(12, 354);
		this.setAsDefaultCheckBox.Name = "cbSetAsDefault";
		this.setAsDefaultCheckBox.Size = new Size(225, 17);
		this.setAsDefaultCheckBox.TabIndex = 7;
		this.setAsDefaultCheckBox.Text = "&Set as default table style for this document";
		this.setAsDefaultCheckBox.UseVisualStyleBackColor = true;
		this.stripeSizeGroup.Controls.Add(this.stripeSizeComboBox);
		this.stripeSizeGroup.Location = new Point(516, 187);
		this.stripeSizeGroup.Name = "groupBox1";
		this.stripeSizeGroup.Size = new Size(145, 48);
		this.stripeSizeGroup.TabIndex = 8;
		this.stripeSizeGroup.TabStop = false;
		this.stripeSizeGroup.Text = "St&ripe Size";
		this.stripeSizeGroup.Dock = DockStyle.Top;
		this.stripeSizeComboBox.FormattingEnabled = true;
		this.stripeSizeComboBox.Items.AddRange(new object[]
		{
			"1",
			"2",
			"3",
			"4",
			"5",
			"6",
			"7",
			"8",
			"9"
		});
		this.stripeSizeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
		this.stripeSizeComboBox.DrawMode = DrawMode.OwnerDrawFixed;
		this.stripeSizeComboBox.Location = new Point(18, 19);
		this.stripeSizeComboBox.Name = "cbNumberStripSize";
		this.stripeSizeComboBox.Size = new Size(44, 21);
		this.stripeSizeComboBox.TabIndex = 0;
		this.stripeSizeComboBox.SelectedIndexChanged += new EventHandler(this.OnStripeSizeSelectedIndexChanged);
		this.mainLayout.AutoSize = true;
		this.mainLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		this.mainLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
		this.mainLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 30f));
		this.mainLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 220f));
		this.mainLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 80f));
		this.mainLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 25f));
		this.mainLayout.RowStyles.Add(new RowStyle());
		this.mainLayout.Dock = DockStyle.Top;
		this.mainLayout.Controls.Add(this.nameLayout, 0, 0);
		this.mainLayout.Controls.Add(this.contentLayout, 0, 1);
		this.mainLayout.Controls.Add(this.elementFormattingGroup, 0, 2);
		this.mainLayout.Controls.Add(this.setAsDefaultCheckBox, 0, 3);
		this.mainLayout.Controls.Add(this.dialogButtonsLayout, 0, 4);
		this.mainLayout.Margin = new Padding(2);
		this.mainLayout.Padding = new Padding(2);
		this.nameLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 10f));
		this.nameLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 90f));
		this.nameLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
		this.nameLayout.Controls.Add(this.nameLabel, 0, 0);
		this.nameLayout.Controls.Add(this.nameTextBox, 1, 0);
		this.nameLayout.Dock = DockStyle.Fill;
		this.nameLayout.Margin = new Padding(2);
		this.contentLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 75f));
		this.contentLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25f));
		this.contentLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
		this.contentLayout.Controls.Add(this.tableElementGroup, 0, 0);
		this.contentLayout.Controls.Add(this.previewLayout, 1, 0);
		this.contentLayout.Dock = DockStyle.Fill;
		this.previewLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
		this.previewLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 75f));
		this.previewLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 25f));
		this.previewLayout.Controls.Add(this.previewGroup, 0, 0);
		this.previewLayout.Controls.Add(this.stripeSizeGroup, 0, 1);
		this.previewLayout.Dock = DockStyle.Fill;
		this.dialogButtonsLayout.AutoSize = true;
		this.dialogButtonsLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		this.dialogButtonsLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
		this.dialogButtonsLayout.ColumnStyles.Add(new ColumnStyle());
		this.dialogButtonsLayout.ColumnStyles.Add(new ColumnStyle());
		this.dialogButtonsLayout.RowStyles.Add(new RowStyle());
		this.dialogButtonsLayout.Controls.Add(this.okButton, 1, 0);
		this.dialogButtonsLayout.Controls.Add(this.cancelButton, 2, 0);
		this.dialogButtonsLayout.Dock = DockStyle.Top;
		base.AcceptButton = this.okButton;
		this.AutoScaleDimensions = new SizeF(96f, 96f);
		this.AutoScaleMode = AutoScaleMode.Dpi;
		base.CancelButton = this.cancelButton;
		this.AutoSize = true;
		base.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		this.Controls.Add(this.mainLayout);
		base.FormBorderStyle = FormBorderStyle.FixedSingle;
		base.HelpButton = true;
		base.MaximizeBox = false;
		base.MinimizeBox = false;
		base.MinimumSize = new Size(688, 0);
		this.Name = "TableStyleEditor";
		base.ShowIcon = false;
		base.SizeGripStyle = SizeGripStyle.Hide;
		this.Text = "Table Style Editor";
		base.Load += new EventHandler(this.OnFormLoad);
		this.tableElementGroup.ResumeLayout(false);
		this.elementFormattingGroup.ResumeLayout(false);
		this.elementFormattingGroup.PerformLayout();
		this.stripeSizeGroup.ResumeLayout(false);
		this.elementButtonsLayout.ResumeLayout();
		this.elementLayout.ResumeLayout();
		this.dialogButtonsLayout.ResumeLayout();
		this.previewLayout.ResumeLayout();
		this.nameLayout.ResumeLayout();
		this.contentLayout.ResumeLayout();
		this.mainLayout.ResumeLayout();
		base.ResumeLayout(false);
		base.PerformLayout();
	}
}
