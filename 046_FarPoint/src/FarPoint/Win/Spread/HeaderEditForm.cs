/*
 * Edits the row header, column header or column footer cells of the active sheet of a RalraNo
 * control, working through a copy. On load, the source sheet goes into an invisible spread, either
 * by sharing its header models or by an XML deep copy. Each header cell is then mirrored into a
 * visible editing sheet, and a property grid shows the selected cell or a wrapper for the selected
 * range. Edits from cells and from the grid set per-property change flags, and only the flagged
 * properties are copied into the hidden sheet; "<Default>" stands in for empty text while editing.
 * Apply and OK can prompt, then copy the hidden sheet back to the source spread. On the deep-copy
 * path, the viewports, chart context menus, data source, selection policy and sheet names of the
 * source are saved and put back around that copy. Scroll bars, text boxes and the editing
 * selection are kept in step, with m_suspendEvents and m_updatingSize stopping change events from
 * feeding back into each other.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Windows.Forms;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Editor for the row header, column header and column footer cells of a sheet.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class HeaderEditForm : Form
	{
		/// <summary>
		/// Names of the source spread's sheets, read in the constructor before any copy;
		/// ApplyHiddenSheetToSpread writes them back by index after the hidden sheet has been
		/// copied over the active sheet.
		/// </summary>
		private string[] m_SheetNames;
		/// <summary>
		/// True once a cell, size or property was edited and not yet committed by a warned
		/// ManageChanges; while it is false the scroll-bar handlers reload every editing cell from
		/// the hidden sheet before moving, and OK passes it as the prompt flag.
		/// </summary>
		private bool m_blnChange;
		/// <summary>
		/// Control whose active sheet's headers are edited; it is read when the form loads and
		/// written only through ApplyHiddenSheetToSpread.
		/// </summary>
		private RalraNo m_spread;
		/// <summary>
		/// Selects the header area and the axis mapping: for Row the number axis is the header row
		/// and the index axis the header column, while Column and Footer swap them.
		/// </summary>
		private HeaderEditType m_type;
		/// <summary>
		/// Selection policy of the source sheet at load time, restored after the hidden sheet's
		/// deep copy has overwritten the sheet.
		/// </summary>
		private SelectionPolicy m_selectionPolicyBackup;
		/// <summary>
		/// This and the following flags record which cell properties the property grid changed;
		/// ApplyPropsToTESpreadCell copies only flagged properties, and SetChangeFlags clears all
		/// of them after each commit.
		/// </summary>
		private bool bolParentStyleNameChanged;
		/// <summary>
		/// When set, ApplyPropsToTESpreadCell copies only the style name and skips the individual
		/// style properties; changing any individual style property clears it, so that property is
		/// copied instead.
		/// </summary>
		private bool bolStyleNameChanged;
		private bool bolAggregationFormatStringChanged;
		private bool bolAggregationTypeChanged;
		private bool bolBackColorChanged;
		private bool bolBorderChanged;
		private bool bolCellTypeChanged;
		private bool bolColumnSpanChanged;
		private bool bolEditorChanged;
		private bool bolFontChanged;
		private bool bolForeColorChanged;
		private bool bolFormatterChanged;
		private bool bolFormulaChanged;
		private bool bolHorizontalAlignmentChanged;
		private bool bolLockedChanged;
		private bool bolNoteChanged;
		private bool bolRendererChanged;
		private bool bolRowSpanChanged;
		private bool bolTagChanged;
		private bool bolVerticalAlignmentChanged;
		private bool bolNoteIndicatorColorChanged;
		private bool bolNoteStyleChanged;
		private bool bolTabStopChanged;
		private bool bolVisualStyleChanged;
		private bool bolNoteIndicatorSizeChanged;
		private bool bolTextIndentChanged;
		private bool bolImeModeChanged;
		private bool bolImeSentenceModeChanged;
		private bool bolInputScopeChanged;
		private bool bolNoteIndicatorPositionChanged;
		/// <summary>
		/// Legacy behavior flags of the source spread; InitializeComponent hands them to both inner
		/// spreads, so they must be stored before it runs.
		/// </summary>
		private LegacyBehaviors m_legacyBehaviors;
		/// <summary>
		/// Localized captions, prompts and help topic suffixes come from this resource manager.
		/// </summary>
		private System.Resources.ResourceManager resapp = SpreadResources.ResourceStrings2;
		private System.ComponentModel.Container components;
		internal Label headerLabel;
		internal Button okButton;
		internal Button cancelButton;
		internal TextBox numberTextBox;
		internal VScrollBar numberScrollBar;
		internal VScrollBar indexScrollBar;
		internal TextBox indexTextBox;
		internal Label indexLabel;
		internal TextBox sizeTextBox;
		internal Label sizeLabel;
		/// <summary>
		/// Invisible working copy of the source sheet; header edits land here first and reach
		/// m_spread only when a confirmed ManageChanges copies the sheet back.
		/// </summary>
		internal RalraNo hiddenSpread;
		internal SheetView hiddenSheet;
		internal Button applyButton;
		internal Button helpButton;
		internal ContextMenuStrip resetMenu;
		internal ToolStripMenuItem resetMenuItem;
		internal Panel spreadPanel;
		/// <summary>
		/// Visible spread whose single sheet has one cell per header cell; OnLoad sets its row and
		/// column counts from the scroll-bar ranges.
		/// </summary>
		internal RalraNo editSpread;
		internal SheetView editSheet;
		internal PropertyGrid propertyGrid;
		internal Splitter splitter;
		/// <summary>
		/// Raised by SetHeaderRange while it sets scroll-bar values, so both ValueChanged handlers
		/// return at once instead of reloading, committing and reselecting.
		/// </summary>
		private bool m_suspendEvents;
		/// <summary>
		/// Reflection handle for the non-public GetCellWrapper method, looked up once on the
		/// runtime type of the first cell given to GetWrappedCell and reused for all later cells.
		/// </summary>
		private static MethodInfo s_getCellWrapperMethod;
		/// <summary>
		/// The four lists hold per-viewport left columns, preferred widths, preferred heights and
		/// top rows of the source sheet, filled by BackupViewports and emptied by RestoreViewports.
		/// </summary>
		private ArrayList m_viewportLeftColumns;
		private ArrayList m_viewportPreferredWidths;
		private ArrayList m_viewportPreferredHeights;
		private ArrayList m_viewportTopRows;
		/// <summary>
		/// Viewport counts saved together with the lists; RestoreViewports adds viewports up to
		/// these counts before it positions them.
		/// </summary>
		private int m_columnViewportCount;
		private int m_rowViewportCount;
		/// <summary>
		/// Raised while MoveFarCellToSpreadControls writes the size box, so SizeTextBox_TextChanged
		/// does not apply that text as a new size.
		/// </summary>
		private bool m_updatingSize;
		/// <summary>
		/// First selection edited since the last commit; SetHeaderSelectionRange commits it before
		/// another range is shown, and ManageChanges sets it back to null.
		/// </summary>
		private FarPoint.Win.Spread.Model.CellRange m_ranOnceRange;
		/// <summary>
		/// Context menus of the source sheet's charts, kept in chart order so they can be
		/// reattached to the same positions after the deep copy.
		/// </summary>
		private ArrayList m_chartContextMenus = new ArrayList();
		/// <summary>
		/// Placeholder shown in editing cells whose header text is empty; a commit with copybasic
		/// true turns it back into empty text in the target cell.
		/// </summary>
		private string m_BlankText = "<Default>";

		/// <summary>
		/// Base constructor for both public-facing overloads: the behavior flags are stored before
		/// InitializeComponent because that method passes them to the hidden and editing spreads.
		/// </summary>
		internal HeaderEditForm(LegacyBehaviors legacyBehaviors)
		{
			m_legacyBehaviors = legacyBehaviors;
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Only the container's components are disposed, and only on an explicit Dispose call,
			// not from the finalizer.
			if (disposing)
			{
				if ((components != null))
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Creates the controls and hooks every event handler before any layout is set. The editing
		/// sheet starts with one row, one column and hidden headers, and the hidden spread is
		/// invisible; OnLoad later sizes the sheet and replaces these captions with localized text.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            this.headerLabel = new System.Windows.Forms.Label();
            this.Closing += new System.ComponentModel.CancelEventHandler(this.HeaderEditForm_Closing);
            this.Activated += new System.EventHandler(this.HeaderEditForm_Activated);
            this.okButton = new System.Windows.Forms.Button();
            this.okButton.Click += new System.EventHandler(this.HeaderOKBtn_Click);
            this.cancelButton = new System.Windows.Forms.Button();
            this.cancelButton.Click += new System.EventHandler(this.HeaderCancelBtn_Click);
            this.numberTextBox = new System.Windows.Forms.TextBox();
            this.numberTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.HeaderNumberSpin_KeyDown);
            this.numberScrollBar = new System.Windows.Forms.VScrollBar();
            this.numberScrollBar.ValueChanged += new System.EventHandler(this.HeaderNumberSpinScroll_Value);
            this.resetMenu = new System.Windows.Forms.ContextMenuStrip();
            this.resetMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.indexScrollBar = new System.Windows.Forms.VScrollBar();
            this.indexScrollBar.ValueChanged += new System.EventHandler(this.IndexSpinScroll_ValueChanged);
            this.indexTextBox = new System.Windows.Forms.TextBox();
            this.indexTextBox.TextChanged += new System.EventHandler(this.IndexTextBox_TextChanged);
            this.indexTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.IndexTextBox_KeyDown);
            this.indexLabel = new System.Windows.Forms.Label();
            this.sizeTextBox = new System.Windows.Forms.TextBox();
            this.sizeTextBox.TextChanged += new System.EventHandler(this.SizeTextBox_TextChanged);
            this.sizeLabel = new System.Windows.Forms.Label();
            this.hiddenSpread = new FarPoint.Win.Spread.RalraNo(m_legacyBehaviors);
            this.hiddenSheet = new FarPoint.Win.Spread.SheetView(this.hiddenSpread);
            this.applyButton = new System.Windows.Forms.Button();
            this.applyButton.Click += new System.EventHandler(this.HeaderApplyBtn_Click);
            this.helpButton = new System.Windows.Forms.Button();
            this.helpButton.Click += new System.EventHandler(this.HeaderHelpBtn_Click);
            this.spreadPanel = new System.Windows.Forms.Panel();
            this.editSpread = new FarPoint.Win.Spread.RalraNo(m_legacyBehaviors | LegacyBehaviors.PropertyDefaults | LegacyBehaviors.Style);
            this.editSpread.CellClick += new FarPoint.Win.Spread.CellClickEventHandler(this.RalraNo1_CellClick);
            this.editSpread.SelectionChanged += new FarPoint.Win.Spread.SelectionChangedEventHandler(this.RalraNo1_SelectionChanged);
            this.editSpread.EditModeOff += new System.EventHandler(this.RalraNo1_EditModeOff);
            this.editSpread.KeyDown += new System.Windows.Forms.KeyEventHandler(this.RalraNo1_F1KeyDown);
            this.editSheet = new FarPoint.Win.Spread.SheetView();
            this.splitter = new System.Windows.Forms.Splitter();
            this.propertyGrid = new System.Windows.Forms.PropertyGrid();
            this.propertyGrid.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.PropertyGrid1_PropertyValueChanged);
            ((System.ComponentModel.ISupportInitialize)(this.hiddenSpread)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.hiddenSheet)).BeginInit();
            this.spreadPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.editSpread)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.editSheet)).BeginInit();
            this.SuspendLayout();
            //
            //headerLabel
            //
            this.headerLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.headerLabel.Location = new System.Drawing.Point(5, 3);
            this.headerLabel.Name = "HeaderLabel1";
            this.headerLabel.Size = new System.Drawing.Size(293, 22);
            this.headerLabel.TabIndex = 4;
            this.headerLabel.Text = "Apply to &Column";
            this.headerLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            //okButton
            //
            this.okButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.okButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.okButton.Location = new System.Drawing.Point(53, 414);
            this.okButton.Name = "HeaderOKBtn";
            this.okButton.Size = new System.Drawing.Size(88, 27);
            this.okButton.TabIndex = 15;
            this.okButton.Text = "OK";
            //
            //cancelButton
            //
            this.cancelButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.cancelButton.Location = new System.Drawing.Point(145, 414);
            this.cancelButton.Name = "HeaderCancelBtn";
            this.cancelButton.Size = new System.Drawing.Size(88, 27);
            this.cancelButton.TabIndex = 16;
            this.cancelButton.Text = "Cancel";
            //
            //numberTextBox
            //
            this.numberTextBox.Location = new System.Drawing.Point(304, 4);
            this.numberTextBox.Name = "HeaderNumberSpin";
            this.numberTextBox.Size = new System.Drawing.Size(67, 20);
            this.numberTextBox.TabIndex = 5;
            this.numberTextBox.Text = "";
            //
            //numberScrollBar
            //
            this.numberScrollBar.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.numberScrollBar.LargeChange = 1;
            this.numberScrollBar.Location = new System.Drawing.Point(372, 2);
            this.numberScrollBar.Name = "HeaderNumberSpinScroll";
            this.numberScrollBar.Size = new System.Drawing.Size(13, 25);
            this.numberScrollBar.TabIndex = 6;
            //
            //resetMenu
            //
            this.resetMenu.Items.AddRange(new System.Windows.Forms.ToolStripMenuItem[] {
                this.resetMenuItem
            });
            //
            //resetMenuItem
            //
            this.resetMenuItem.Text = "Reset Selected Property";
            //
            //indexScrollBar
            //
            this.indexScrollBar.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.indexScrollBar.LargeChange = 1;
            this.indexScrollBar.Location = new System.Drawing.Point(358, 30);
            this.indexScrollBar.Name = "IndexSpinScroll";
            this.indexScrollBar.Size = new System.Drawing.Size(13, 18);
            this.indexScrollBar.TabIndex = 9;
            //
            //indexTextBox
            //
            this.indexTextBox.Location = new System.Drawing.Point(304, 29);
            this.indexTextBox.Name = "IndexTextBox";
            this.indexTextBox.Size = new System.Drawing.Size(67, 20);
            this.indexTextBox.TabIndex = 8;
            this.indexTextBox.Text = "";
            //
            //indexLabel
            //
            this.indexLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.indexLabel.Location = new System.Drawing.Point(5, 29);
            this.indexLabel.Name = "IndexLabel";
            this.indexLabel.Size = new System.Drawing.Size(293, 22);
            this.indexLabel.TabIndex = 7;
            this.indexLabel.Text = "&Row index within column";
            this.indexLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            //sizeTextBox
            //
            this.sizeTextBox.Location = new System.Drawing.Point(164, 53);
            this.sizeTextBox.Name = "SizeTextBox";
            this.sizeTextBox.Size = new System.Drawing.Size(67, 20);
            this.sizeTextBox.TabIndex = 11;
            this.sizeTextBox.Text = "";
            //
            //sizeLabel
            //
            this.sizeLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.sizeLabel.Location = new System.Drawing.Point(45, 53);
            this.sizeLabel.Name = "SizeLabel";
            this.sizeLabel.Size = new System.Drawing.Size(120, 22);
            this.sizeLabel.TabIndex = 10;
            this.sizeLabel.Text = "&Height";
            this.sizeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            //hiddenSpread
            //
            this.hiddenSpread.AccessibleDescription = "";
            this.hiddenSpread.AllowUserFormulas = true;
            this.hiddenSpread.Location = new System.Drawing.Point(7, 411);
            this.hiddenSpread.Name = "HiddenSpread";
            this.hiddenSpread.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] {
                this.hiddenSheet
            });
            this.hiddenSpread.Size = new System.Drawing.Size(105, 32);
            this.hiddenSpread.TabIndex = 12;
            this.hiddenSpread.Visible = false;
            //
            //hiddenSheet
            //
            this.hiddenSheet.Reset();
            this.hiddenSheet.SheetName = "Sheet1";
            this.hiddenSheet.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
            this.hiddenSheet.ColumnHeader.DefaultStyleName = "";
            this.hiddenSheet.PrintInfo.ZoomFactor = 1.0F;
            this.hiddenSheet.RowHeader.DefaultStyleName = "";
            this.hiddenSheet.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
            //
            //applyButton
            //
            this.applyButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.applyButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.applyButton.Location = new System.Drawing.Point(237, 414);
            this.applyButton.Name = "HeaderApplyBtn";
            this.applyButton.Size = new System.Drawing.Size(88, 27);
            this.applyButton.TabIndex = 17;
            this.applyButton.Text = "Apply";
            //
            //helpButton
            //
            this.helpButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.helpButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.helpButton.Location = new System.Drawing.Point(329, 414);
            this.helpButton.Name = "HeaderHelpBtn";
            this.helpButton.Size = new System.Drawing.Size(88, 27);
            this.helpButton.TabIndex = 18;
            this.helpButton.Text = "Help";
            //
            //spreadPanel
            //
            this.spreadPanel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom
                        | System.Windows.Forms.AnchorStyles.Left
                        | System.Windows.Forms.AnchorStyles.Right;
            this.spreadPanel.Controls.AddRange(new System.Windows.Forms.Control[] {
                this.editSpread,
                this.splitter,
                this.propertyGrid
            });
            this.spreadPanel.Location = new System.Drawing.Point(0, 88);
            this.spreadPanel.Name = "Panel1";
            this.spreadPanel.Size = new System.Drawing.Size(424, 320);
            this.spreadPanel.TabIndex = 14;
            //
            //editSpread
            //
            this.editSpread.About = "3.0.1005.2002";
            this.editSpread.AccessibleDescription = "";
            this.editSpread.AutoClipboard = false;
            this.editSpread.ColumnSplitBoxPolicy = FarPoint.Win.Spread.SplitBoxPolicy.Never;
            this.editSpread.Dock = System.Windows.Forms.DockStyle.Fill;
            this.editSpread.HorizontalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded;
            this.editSpread.Name = "RalraNo1";
            this.editSpread.RowSplitBoxPolicy = FarPoint.Win.Spread.SplitBoxPolicy.Never;
            this.editSpread.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] {
                this.editSheet
            });
            this.editSpread.Size = new System.Drawing.Size(424, 109);
            this.editSpread.TabIndex = 2;
            this.editSpread.VerticalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded;
            //
            //editSheet
            //
            this.editSheet.Reset();
            this.editSheet.SheetName = "Sheet1";
            this.editSheet.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
            this.editSheet.ColumnCount = 1;
            this.editSheet.RowCount = 1;
            this.editSheet.ColumnHeader.Visible = false;
            this.editSheet.PrintInfo.ZoomFactor = 1.0F;
            this.editSheet.RowHeader.Visible = false;
            this.editSheet.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
            //
            //splitter
            //
            this.splitter.Cursor = System.Windows.Forms.Cursors.HSplit;
            this.splitter.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.splitter.Location = new System.Drawing.Point(0, 109);
            this.splitter.Name = "Splitter1";
            this.splitter.Size = new System.Drawing.Size(424, 3);
            this.splitter.TabIndex = 5;
            this.splitter.TabStop = false;
            //
            //propertyGrid
            //
            this.propertyGrid.CommandsVisibleIfAvailable = true;
            this.propertyGrid.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.propertyGrid.LargeButtons = false;
            this.propertyGrid.LineColor = System.Drawing.SystemColors.ScrollBar;
            this.propertyGrid.Location = new System.Drawing.Point(0, 112);
            this.propertyGrid.Name = "PropertyGrid1";
            this.propertyGrid.PropertySort = System.Windows.Forms.PropertySort.Alphabetical;
            this.propertyGrid.Size = new System.Drawing.Size(424, 208);
            this.propertyGrid.TabIndex = 3;
            this.propertyGrid.Text = "PropertyGrid1";
            this.propertyGrid.ToolbarVisible = false;
            this.propertyGrid.ViewBackColor = System.Drawing.SystemColors.Window;
            this.propertyGrid.ViewForeColor = System.Drawing.SystemColors.WindowText;
            //
            //HeaderEditForm
            //
            this.AcceptButton = this.okButton;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(424, 447);
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                this.spreadPanel,
                this.helpButton,
                this.applyButton,
                this.sizeTextBox,
                this.sizeLabel,
                this.indexScrollBar,
                this.indexTextBox,
                this.indexLabel,
                this.numberScrollBar,
                this.numberTextBox,
                this.cancelButton,
                this.okButton,
                this.headerLabel,
                this.hiddenSpread
            });
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(400, 400);
            this.Name = "HeaderEditForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Header Editor";
            ((System.ComponentModel.ISupportInitialize)(this.hiddenSpread)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.hiddenSheet)).EndInit();
            this.spreadPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.editSpread)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.editSheet)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion Windows Form Designer generated code

		/// <summary>
		/// True selects the row header and false the column header; footers can only be edited
		/// through the HeaderEditType overload, which also hides the tab strip and sets the title.
		/// </summary>
		internal HeaderEditForm(RalraNo spread, bool RowOrCol)
            : this(spread.LegacyBehaviors)
		{
			m_spread = spread;
			if (RowOrCol)
			{
				m_type = HeaderEditType.Row;
			}
			else
			{
				m_type = HeaderEditType.Column;
			}

			// Sheet names are captured here, before the hidden copy exists, so
			// ApplyHiddenSheetToSpread can put them back after its deep copy.
			m_SheetNames = new string[m_spread.Sheets.Count + 1];
			int i = 0;
			for (i = 0; i <= m_spread.Sheets.Count - 1; i++)
			{
				m_SheetNames[i] = Convert.ToString(m_spread.Sheets[i].SheetName);
			}

			// The editing spread follows the source's right-to-left setting, so header cells
			// appear in the same order as on the source.
			editSpread.RightToLeft = spread.RightToLeft;
			string strPrefix = "HeaderEditForm";
			// The editing sheet is named with the prefix plus the first 8 hex digits of a new
			// GUID, giving each form instance its own sheet name.
			string guidstring = System.Guid.NewGuid().ToString("N").Substring(0, 8);  //Get first 8 characters of the GUID
			this.editSpread.Sheets[0].SheetName = strPrefix + guidstring;

			// From here on, TypeDescriptor queries on Cell objects, including those the property
			// grid makes, go through CellDescriptionProvider.
			TypeDescriptor.AddProvider(CellDescriptionProvider.Instance, typeof(FarPoint.Win.Spread.Cell));

			this.editSpread.Name = "Header_EditForm_OneCell_Spread";
		}

		/// <summary>
		/// Same setup as the bool overload, but with an explicit edit type; it also hides the
		/// editing spread's tab strip, uses a separate title for footers and gives the editing
		/// spread separate cell borders.
		/// </summary>
		public HeaderEditForm(RalraNo spread, HeaderEditType editType) : this(spread.LegacyBehaviors)
		{
			m_spread = spread;
			m_type = editType;

			m_SheetNames = new string[m_spread.Sheets.Count + 1];
			int i = 0;
			for (i = 0; i <= m_spread.Sheets.Count - 1; i++)
			{
				m_SheetNames[i] = Convert.ToString(m_spread.Sheets[i].SheetName);
			}

            editSpread.TabStripPolicy = TabStripPolicy.Never;
			editSpread.RightToLeft = spread.RightToLeft;
			string strPrefix = "HeaderEditForm";
			string guidstring = System.Guid.NewGuid().ToString("N").Substring(0, 8);  //Get first 8 characters of the GUID
			this.editSpread.Sheets[0].SheetName = strPrefix + guidstring;

			TypeDescriptor.AddProvider(CellDescriptionProvider.Instance, typeof(FarPoint.Win.Spread.Cell));

			this.editSpread.Name = "Header_EditForm_OneCell_Spread";

            this.Text = resapp.GetString("HeaderEditForm");
            if (editType == HeaderEditType.Footer)
            {
                this.Text = resapp.GetString("FooterEditForm");
            }
            editSpread.BorderCollapse = BorderCollapse.Separate;
        }

		/// <summary>
		/// Turns a zero-based column number into spreadsheet letters: 0 gives "A", 25 gives "Z", 26
		/// gives "AA" and 27 gives "AB". Any negative number gives an empty string.
		/// </summary>
		private static string GetColumnNumber(int colNumber)
		{
            String letter = "";
            int i = 0;
			char tempChar; 
            StringBuilder str = new StringBuilder();
 
			i = colNumber;
			if (i >= 0)
			{
				// Letters are appended least significant first. After the first letter, the loop's
				// i-- lowers the quotient by one, which makes the digits bijective base 26: for
				// 27, 27 % 26 = 1 gives "B", the quotient 1 drops to 0 and gives "A", so "BA" is
				// built and then reversed.
				for (; i >= 0; i--)
				{
					str.Append(Convert.ToChar((Convert.ToChar('A') + (i % 26))));
					i = Convert.ToInt32(Math.Floor(((double)i / 26)));
                    if (i <= 0)
                    {
                        break;
                    }
				}
				// Swaps letters in place from both ends; for a length of 3, Convert.ToInt32(0.5)
				// rounds to 0, so only the outer pair is swapped and the middle letter stays.
				for (i = 0; i <= Convert.ToInt32(Convert.ToDouble(str.Length) / 2 - 1); i++)
				{
                    tempChar = str[i];
                    str[i] = str[str.Length - i - 1];
                    str[str.Length - i - 1] = tempChar;
				}
			}
            letter = str.ToString();
            return letter;
		}

        /// <summary>
        /// Moves both scroll bars and the number box to match a range of the editing sheet. Events
        /// are suspended so the ValueChanged handlers do not commit or reselect while the values
        /// change.
        /// </summary>
        private void SetHeaderRange(FarPoint.Win.Spread.Model.CellRange range)
		{
            m_suspendEvents = true;

            if (m_type == HeaderEditType.Row)
			{
				numberScrollBar.Value = numberScrollBar.Minimum + range.Row;
				indexScrollBar.Value = indexScrollBar.Minimum + range.Column;
			}
			else
			{
				numberScrollBar.Value = numberScrollBar.Minimum + range.Column;
				indexScrollBar.Value = indexScrollBar.Minimum + range.Row;
			}

			// Column and Footer show column labels in the number box, while Row shows plain
			// numbers; a range of more than one column or row is shown as "first:last".
			if (m_type == HeaderEditType.Column || m_type == HeaderEditType.Footer)
			{
                if (range.ColumnCount == 1)
				{
					// Letters unless the sheet's column header shows numbers. Subtracting one
					// after adding StartingColumnNumber maps the default start of 1 and column 0
					// to "A".
					if (m_spread.ActiveSheet.ColumnHeaderAutoText != HeaderAutoText.Numbers)
					{
						numberTextBox.Text = GetColumnNumber(Convert.ToInt32(numberScrollBar.Value + m_spread.ActiveSheet.StartingColumnNumber) - 1);
					}
					else
					{
						numberTextBox.Text = (numberScrollBar.Value + m_spread.ActiveSheet.StartingColumnNumber).ToString();
					}
				}
				else
				{
					// Example: with Minimum 0, StartingColumnNumber 1 and a selection of 3 columns
					// from column 2, bc is 2 and ec is 4, giving "C:E" with letters or "3:5" with
					// numbers.
					int bc = numberScrollBar.Value;
                    int ec = numberScrollBar.Value + range.ColumnCount - 1;
					if (m_spread.ActiveSheet.ColumnHeaderAutoText != HeaderAutoText.Numbers)
					{
						numberTextBox.Text = string.Format("{0}:{1}", GetColumnNumber(bc + m_spread.ActiveSheet.StartingColumnNumber - 1), GetColumnNumber(ec + m_spread.ActiveSheet.StartingColumnNumber - 1));
					}
					else
					{
						numberTextBox.Text = string.Format("{0}:{1}", (bc + m_spread.ActiveSheet.StartingColumnNumber).ToString(), (ec + m_spread.ActiveSheet.StartingColumnNumber).ToString());
					}
				}
			}
			else if (m_type == HeaderEditType.Row)
			{
                if (range.RowCount == 1)
				{
					// Example: with StartingRowNumber 1 and Value 4 the box shows "5".
					numberTextBox.Text = (numberScrollBar.Value + m_spread.ActiveSheet.StartingRowNumber).ToString();
				}
				else
				{
					int br = numberScrollBar.Value;
                    int er = br + range.RowCount - 1;
					numberTextBox.Text = string.Format("{0}:{1}", (br + m_spread.ActiveSheet.StartingRowNumber).ToString(), (er + m_spread.ActiveSheet.StartingRowNumber).ToString());
				}
			}

            m_suspendEvents = false;
		}

        /// <summary>
        /// Handler for the number scroll bar. It reloads the header cells when nothing is pending,
        /// moves the active editing cell along the number axis, then commits any pending range and
        /// shows the new cell in the grid and the index box.
        /// </summary>
        private void HeaderNumberSpinScroll_Value(object sender, System.EventArgs e)
		{
            if (m_suspendEvents)
            {
                return;
            }

			// With no pending edit, the editing cells are refreshed from the hidden sheet first,
			// so the move starts from committed state.
			if (!m_blnChange) 
				RalraNoPropsToHeaders();
			FarPoint.Win.Spread.Model.CellRange selection = CurrentSpreadSelection;
			
			// A multi-cell selection is dropped so that setting the active cell below leaves a
			// single-cell selection.
			if (selection.RowCount > 1 ||
				  selection.ColumnCount > 1)
			{
                editSpread.ActiveSheet.ClearSelection();
			}

			if (m_type == HeaderEditType.Column)
			{
				if (m_spread.ActiveSheet.ColumnHeaderAutoText != HeaderAutoText.Numbers)
				{
                    numberTextBox.Text = GetColumnNumber(Convert.ToInt32(numberScrollBar.Value + m_spread.ActiveSheet.StartingColumnNumber) - 1);
				}
				else
				{
					numberTextBox.Text = (numberScrollBar.Value + m_spread.ActiveSheet.StartingColumnNumber).ToString();
				}
				// The other coordinate of the old selection is kept; only the number-axis position
				// follows the scroll bar, as an offset from its Minimum.
				editSpread.ActiveSheet.ActiveRowIndex = selection.Row;
				editSpread.ActiveSheet.ActiveColumnIndex = (numberScrollBar.Value - numberScrollBar.Minimum);
			}
			else if (m_type == HeaderEditType.Row)
			{
                numberTextBox.Text = (numberScrollBar.Value + m_spread.ActiveSheet.StartingRowNumber).ToString();
				editSpread.ActiveSheet.ActiveColumnIndex = selection.Column;
				editSpread.ActiveSheet.ActiveRowIndex = (numberScrollBar.Value - numberScrollBar.Minimum);
			}
            else if (m_type == HeaderEditType.Footer)
            {
                if (m_spread.ActiveSheet.ColumnHeaderAutoText != HeaderAutoText.Numbers)
                {
                    numberTextBox.Text = GetColumnNumber(Convert.ToInt32(numberScrollBar.Value + m_spread.ActiveSheet.StartingColumnNumber) - 1);
                }
                else
                {
                    numberTextBox.Text = (numberScrollBar.Value + m_spread.ActiveSheet.StartingColumnNumber).ToString();
                }
                editSpread.ActiveSheet.ActiveRowIndex = selection.Row;
                editSpread.ActiveSheet.ActiveColumnIndex = (numberScrollBar.Value - numberScrollBar.Minimum);
            }
            // The selection is read again after the active cell moved, and SetHeaderSelectionRange
            // commits m_ranOnceRange before the grid shows the new cell.
            FarPoint.Win.Spread.Model.CellRange newSelection = CurrentSpreadSelection;
            SetHeaderSelectionRange(newSelection);
            ShowCurrentRange(newSelection);
        }

		/// <summary>
		/// First selection of the editing sheet, with a selection that one span covers collapsed to
		/// its anchor cell, so spanned header cells count as one cell. If there is no selection,
		/// the active cell is used as a 1 by 1 range.
		/// </summary>
		private FarPoint.Win.Spread.Model.CellRange CurrentSpreadSelection
		{
			get
			{
                FarPoint.Win.Spread.Model.CellRange cellRange = editSpread.ActiveSheet.GetSelection(0);
				if (cellRange == null)
				{
                    // no selection found - use the active cell as a fallback
                    cellRange = new FarPoint.Win.Spread.Model.CellRange(editSpread.ActiveSheet.ActiveRowIndex, editSpread.ActiveSheet.ActiveColumnIndex, 1, 1);
				}
				else
				{
                    // Collapse a selection covered by a span to its starting cell
                    int numRows = cellRange.RowCount;
                    int numCols = cellRange.ColumnCount;

					if ( numRows > 1 || numCols > 1)
					{
                        Cell cell = editSpread.ActiveSheet.Cells[cellRange.Row, cellRange.Column];
						int rs = cell.RowSpan;
						int cs = cell.ColumnSpan;

						// Example: a 1 by 3 selection whose first cell has RowSpan 1 and
						// ColumnSpan 3 lies inside that span and becomes the single anchor cell.
						if (rs >= cellRange.RowCount && cellRange.ColumnCount <= cs)
						{
							return new FarPoint.Win.Spread.Model.CellRange(cellRange.Row, cellRange.Column, 1, 1);
						}
						else if (cs >= numCols || rs >= numRows)
						{
							bool flag = false;
							if (cs >= numCols)
							{
                                for (int y = cellRange.Row + 1; y < (cellRange.Row + numRows); y++)
								{
                                    if (editSpread.ActiveSheet.Cells[y, cellRange.Column].ColumnSpan != cs)
									{
										flag = true;
										break;
									}
								}
								if (!flag)
								{
									numCols = 1;
								}
							}
							else if (rs >= numRows)
							{
								flag = false;
                                for (int x = cellRange.Column + 1; x < (cellRange.Column + numCols); x++)
								{
                                    if (editSpread.ActiveSheet.Cells[cellRange.Row, x].RowSpan != rs)
									{
										flag = true;
										break;
									}
								}
								if (!flag)
								{
									numRows = 1;
								}
							}
                            return new FarPoint.Win.Spread.Model.CellRange(cellRange.Row, cellRange.Column, numRows, numCols);
						}
					}
				}
                return cellRange;
			}
		}

        /// <summary>
        /// Handler for the index scroll bar, mirroring the number handler along the other axis. It
        /// also scrolls the editing spread back when the new active cell lies before its first
        /// visible row or column, and re-syncs the number box through SetHeaderRange.
        /// </summary>
        private void IndexSpinScroll_ValueChanged(object sender, System.EventArgs e)
        {
            if (m_suspendEvents)
            {
                return;
            }
            if (!m_blnChange)
                RalraNoPropsToHeaders();

            FarPoint.Win.Spread.Model.CellRange selection = CurrentSpreadSelection;

            if (selection.RowCount > 1 || selection.ColumnCount > 1)
            {
                editSpread.ActiveSheet.ClearSelection();
            }

            if (m_type == HeaderEditType.Row)
            {
                editSpread.ActiveSheet.ActiveRowIndex = selection.Row;
                editSpread.ActiveSheet.ActiveColumnIndex = (indexScrollBar.Value - indexScrollBar.Minimum);
                // Only a leftward or upward move is corrected; the viewport is not moved for a
                // cell beyond its right or bottom edge.
                if (editSpread.GetViewportLeftColumn(0) > editSpread.ActiveSheet.ActiveColumnIndex)
                {
                    editSpread.SetViewportLeftColumn(0, editSpread.ActiveSheet.ActiveColumnIndex, false);
                }
            }
            else
            {
                editSpread.ActiveSheet.ActiveColumnIndex = selection.Column;
                editSpread.ActiveSheet.ActiveRowIndex = (indexScrollBar.Value - indexScrollBar.Minimum);
                if (editSpread.GetViewportTopRow(0) > editSpread.ActiveSheet.ActiveRowIndex)
                {
                    editSpread.SetViewportTopRow(0, editSpread.ActiveSheet.ActiveRowIndex, false);
                }
            }

            FarPoint.Win.Spread.Model.CellRange newSelection = CurrentSpreadSelection;
            SetHeaderSelectionRange(newSelection);
            ShowCurrentRange(newSelection);
            SetHeaderRange(newSelection);
		}

        /// <summary>
        /// Commits edits. With warn, it optionally asks Yes, No or Cancel. Yes copies the flagged
        /// properties to the hidden sheet and pushes that sheet to m_spread; No drops the flags and
        /// reloads; Cancel leaves everything pending and returns false. Without warn, edits go only
        /// into the hidden sheet. It returns true only on a warned call that was not cancelled.
        /// </summary>
        private bool ManageChanges(FarPoint.Win.Spread.Model.CellRange selection, bool warn, bool prompt)
		{
            int start;
            int stop;
            bool completed = false;
			if (warn)
			{
                DialogResult result = DialogResult.Yes;
                // Without a prompt the result stays Yes, so OK with nothing pending still runs the
                // full copy back to m_spread.
                if (prompt)
                {
                    string prompt1 = Convert.ToString(resapp.GetString("ApplyHeadersPrompt"));
                    if (m_type == HeaderEditType.Footer)
                    {
                        prompt1 = Convert.ToString(resapp.GetString("ApplyFooterPrompt"));
                    }
                    result = MessageBox.Show(prompt1, resapp.GetString("ApplyHeadersTitle"), MessageBoxButtons.YesNoCancel);
                }
                // Cancel returns before any flag or m_ranOnceRange is reset, so the edits remain
                // pending.
                if (result == DialogResult.Cancel)
                {
                    completed = false;
                    return completed;
                }
                if (result == DialogResult.Yes)
                {
                    // Footer cells without a formula get their hidden RealText written into the
                    // matching editing cell; hidden footer cells holding the placeholder are
                    // cleared unless the source footer also held it.
                    if (m_type == HeaderEditType.Footer)
                    {
                        start = numberScrollBar.Minimum;
                        stop = numberScrollBar.Maximum;
                        for (int c = start; c <= stop; c++)
                        {
                            int begin = indexScrollBar.Minimum;
                            int end = indexScrollBar.Maximum;

                            for (int r = begin; r <= end; r++)
                            {
                                // Cells with a formula are skipped, so their editing cells keep
                                // whatever text they showed.
                                if (string.IsNullOrEmpty(hiddenSpread.ActiveSheet.ColumnFooter.Cells[r, c].Formula))
                                {
                                    string hiddenText = Convert.ToString(hiddenSpread.ActiveSheet.ColumnFooter.Cells[r, c].RealText);
                                    editSpread.ActiveSheet.Cells[r - indexScrollBar.Minimum, c - numberScrollBar.Minimum].Value = hiddenText;
                                    string footerText = Convert.ToString(m_spread.ActiveSheet.ColumnFooter.Cells[r, c].RealText);
                                    if (hiddenText == m_BlankText && footerText != m_BlankText)
                                    {
                                        hiddenSpread.ActiveSheet.ColumnFooter.Cells[r, c].Text = "";
                                    }
                                }
                            }
                        }
                    }
                    else if (m_type == HeaderEditType.Column)
                    {
                        // For headers, only placeholder text absent from the source header is
                        // cleared in the hidden sheet, so a literal "<Default>" already in the
                        // source is kept.
                        start = numberScrollBar.Minimum;
                        stop = numberScrollBar.Maximum;
                        for (int c = start; c <= stop; c++)
                        {
                            int begin = indexScrollBar.Minimum;
                            int end = indexScrollBar.Maximum;

                            for (int r = begin; r <= end; r++)
                            {
                                // clear placeholder text that was not in the source header
                                if (hiddenSpread.ActiveSheet.ColumnHeader.Cells[r, c].Text == m_BlankText && m_spread.ActiveSheet.ColumnHeader.Cells[r, c].Text != m_BlankText)
                                {
                                    hiddenSpread.ActiveSheet.ColumnHeader.Cells[r, c].Text = "";
                                }
                            }
                        }
                    }
                    else if (m_type == HeaderEditType.Row)
                    {
                        start = numberScrollBar.Minimum;
                        stop = numberScrollBar.Maximum;
                        for (int r = start; r <= stop; r++)
                        {
                            int begin = indexScrollBar.Minimum;
                            int end = indexScrollBar.Maximum;

                            for (int c = begin; c <= end; c++)
                            {
                                // clear placeholder text that was not in the source header
                                if (hiddenSpread.ActiveSheet.RowHeader.Cells[r, c].Text == m_BlankText && m_spread.ActiveSheet.RowHeader.Cells[r, c].Text != m_BlankText)
                                {
                                    hiddenSpread.ActiveSheet.RowHeader.Cells[r, c].Text = "";
                                }
                            }
                        }
                    }
					// The selection passed in, not every cell, is copied with copybasic true,
					// which turns placeholder text back into empty text.
					ApplyFarHeaderOnChangeTo(selection.Row, selection.Column, selection.RowCount, selection.ColumnCount, true);
                    SetChangeFlags(false);

                    // since the sheet will now be updated...
                    ApplyHiddenSheetToSpread();
                    // Reloading after the copy back shows the committed hidden sheet in the
                    // editing cells and the grid.
                    RalraNoPropsToHeaders();
                }
                else if (result == DialogResult.No)
                {
                    // No keeps the hidden sheet as it is, does not touch m_spread, and reloads the
                    // editing cells from it.
                    SetChangeFlags(false);
                    RalraNoPropsToHeaders();
                }
            }
            else
            {
                // Unwarned commits use copybasic false, so placeholder text is carried into the
                // hidden sheet unchanged and m_spread is not updated.
                ApplyFarHeaderOnChangeTo(selection.Row, selection.Column, selection.RowCount, selection.ColumnCount, false);
                SetChangeFlags(false);
                RalraNoPropsToHeaders();
            }

            // Only warned calls clear the pending state and disable Apply; unwarned calls still
            // return false, so SetHeaderSelectionRange stops after committing.
            if (warn)
            {
                m_blnChange = false;
                applyButton.Enabled = false;
                completed = true;
            }
            // Cleared on every path that gets here, so the next edit records a fresh
            // m_ranOnceRange.
            m_ranOnceRange = null;
            return completed;
        }

		/// <summary>
		/// Footers and headers open different help topics, whose suffixes come from the resource
		/// strings.
		/// </summary>
		private void HeaderHelpBtn_Click(System.Object sender, System.EventArgs e)
		{
			if (m_type == HeaderEditType.Footer)
			{
				HeaderEditForm.DisplayHelp(this, SpreadResources.ResourceStrings2.GetString("Help_Url_Suffix.SDFootereditor"));
			}
			else
			{
				HeaderEditForm.DisplayHelp(this, SpreadResources.ResourceStrings2.GetString("Help_Url_Suffix_SDHeaderEditor"));
			}
		}

        private static void DisplayHelp(object _sender, string topic)
        {
            RalraNo.DisplayHelp(_sender, topic, null, null);
        }

		/// <summary>
		/// Closes without calling ManageChanges, so ApplyHiddenSheetToSpread does not run on this
		/// path.
		/// </summary>
		private void HeaderCancelBtn_Click(System.Object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		/// <summary>
		/// The form stays open when the user cancels the prompt; the prompt is shown only when an
		/// edit is pending.
		/// </summary>
		private void HeaderOKBtn_Click(System.Object sender, System.EventArgs e)
		{
			if (!ManageChanges(this.CurrentSpreadSelection, true, this.m_blnChange))
			{
				return;
			}
			DialogResult = DialogResult.OK;
			Close();
		}

		/// <summary>
		/// True when the model of the edited area is of a type whose full name contains
		/// SubDefaultSheetDataModel; in that case loading and saving share header models instead of
		/// deep-copying the whole sheet.
		/// </summary>
		private bool IsRowColHeaderTypeLayer()
		{
			FarPoint.Win.Spread.Model.ISheetDataModel headerDataModel = null;
			switch (m_type)
			{
				case HeaderEditType.Row: headerDataModel = m_spread.ActiveSheet.Models.RowHeaderData;
					break;
				case HeaderEditType.Column: headerDataModel = m_spread.ActiveSheet.Models.ColumnHeaderData;
					break;
				case HeaderEditType.Footer: headerDataModel = m_spread.ActiveSheet.Models.ColumnFooterData;
					break;
				default:
					break;
			}

			const string remap1 = "FarPoint.Win.Spread.Model.SubDefaultSheetDataModel";
			// A type not listed in the switch leaves the model null, which gives false.
			return headerDataModel != null && headerDataModel.GetType().FullName.Contains(remap1);
		}

		/// <summary>
		/// Copies a group data model by writing it to a memory stream with DataContractSerializer
		/// and reading it back. If serializing or reading throws, the original instance is returned
		/// instead of a copy.
		/// </summary>
		private FarPoint.Win.Spread.Model.GroupDataModel CloneDataModel(FarPoint.Win.Spread.Model.GroupDataModel oldModel)
		{
			MemoryStream ms = new MemoryStream();
			FarPoint.Win.Spread.Model.GroupDataModel newModel = null;
			bool success = false;

			{
				// MS XML serializer
				DataContractSerializer xmlSerializer = new DataContractSerializer(typeof(FarPoint.Win.Spread.Model.GroupDataModel), new DataContractSerializerSettings { DataContractResolver = GrapeCity.Spreadsheet.SpreadSerializerHelper.DataContractResolver });
				try
				{
					xmlSerializer.WriteObject(ms, oldModel);
					ms.Seek(0, System.IO.SeekOrigin.Begin);
					newModel = (FarPoint.Win.Spread.Model.GroupDataModel)xmlSerializer.ReadObject(ms);
					success = true;
				}
				catch (Exception)
				{
					// The partly written stream is emptied; the fallback below then hands back
					// oldModel itself.
					ms.SetLength(0);
				}
			}

			if (!success)
			{
                // the model cannot be copied, so share the original one
                newModel = oldModel;
            }
            ms.Close();
            ms.Dispose();
            return newModel;
		}

		/// <summary>
		/// Assigns the header (or footer) models of mainsheet to tempsheet for the current edit
		/// type; the callers pass the source first and the target second. flag additionally carries
		/// the main data model for footers, as a serialized copy when it is a GroupDataModel.
		/// </summary>
		private void CloneHeaderState(SheetView mainsheet, SheetView tempsheet, bool flag)
		{
			switch (m_type)
			{
				case HeaderEditType.Row:
					tempsheet.Models.RowHeaderData = mainsheet.Models.RowHeaderData;
					tempsheet.Models.RowHeaderStyle = mainsheet.Models.RowHeaderStyle;
					tempsheet.Models.RowHeaderSpan = mainsheet.Models.RowHeaderSpan;
					tempsheet.Models.RowHeaderColumnAxis = mainsheet.Models.RowHeaderColumnAxis;
					break;
				case HeaderEditType.Column:
					tempsheet.Models.ColumnHeaderData = mainsheet.Models.ColumnHeaderData;
					tempsheet.Models.ColumnHeaderStyle = mainsheet.Models.ColumnHeaderStyle;
					tempsheet.Models.ColumnHeaderSpan = mainsheet.Models.ColumnHeaderSpan;
					tempsheet.Models.ColumnHeaderRowAxis = mainsheet.Models.ColumnHeaderRowAxis;
					break;
				case HeaderEditType.Footer:
					// Footer aggregates work over the sheet data, so the hidden sheet needs the
					// data model too; ApplyHiddenSheetToSpread passes false so the data model is
					// not sent back.
					if (flag)
					{
						FarPoint.Win.Spread.Model.ISheetDataModel dataModel = mainsheet.Models.Data;
						FarPoint.Win.Spread.Model.GroupDataModel groupDataModel = dataModel as FarPoint.Win.Spread.Model.GroupDataModel;
						if (groupDataModel != null)
						{
							tempsheet.Models.Data = CloneDataModel(groupDataModel);
						}
						else
						{
							tempsheet.Models.Data = mainsheet.Models.Data;
						}
					}
					tempsheet.Models.ColumnFooterData = mainsheet.Models.ColumnFooterData;
					tempsheet.Models.ColumnFooterStyle = mainsheet.Models.ColumnFooterStyle;
					tempsheet.Models.ColumnFooterSpan = mainsheet.Models.ColumnFooterSpan;
					tempsheet.Models.ColumnFooterRowAxis = mainsheet.Models.ColumnFooterRowAxis;
					break;
				default:
					break;
			}
		}

        /// <summary>
        /// Builds the working state. It localizes captions, saves the source selection policy,
        /// fills the hidden sheet, sizes the editing sheet from the scroll-bar ranges, locks and
        /// restricts the editing sheet, then loads all header cells into it. The change state is
        /// reset at the end, so the load itself does not count as an edit.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            this.Text = resapp.GetString("HeaderEditForm");
            if (m_type == HeaderEditType.Footer)
            {
                this.Text = resapp.GetString("FooterEditForm");
            }
            this.headerLabel.Text = resapp.GetString("HeaderLabel1A");
            this.okButton.Text = resapp.GetString("HeaderOKBtn");
            this.cancelButton.Text = resapp.GetString("HeaderCancelBtn");
            this.indexLabel.Text = resapp.GetString("IndexLabelA");
            if (m_type == HeaderEditType.Footer)
            {
                this.sizeLabel.Text = resapp.GetString("FooterHeight");
            }
            else
            {
                this.sizeLabel.Text = resapp.GetString("SizeLabelA");
            }
            this.applyButton.Text = resapp.GetString("HeaderApplyBtn");
            this.helpButton.Text = resapp.GetString("ct_HelpButton");

            // Tab and Shift+Tab are mapped to no action in both input maps, so the editing spread
            // does not use them to move between cells.
            InputMap imWhenAncestorOfFocused = null;
            imWhenAncestorOfFocused = editSpread.GetInputMap(InputMapMode.WhenAncestorOfFocused);
            imWhenAncestorOfFocused.Put(new Keystroke(Keys.Tab, Keys.None), SpreadActions.None);
            imWhenAncestorOfFocused.Put(new Keystroke(Keys.Tab, Keys.Shift), SpreadActions.None);
            InputMap imWhenFocused = null;
            imWhenFocused = editSpread.GetInputMap(InputMapMode.WhenFocused);
            imWhenFocused.Put(new Keystroke(Keys.Tab, Keys.None), SpreadActions.None);
            imWhenFocused.Put(new Keystroke(Keys.Tab, Keys.Shift), SpreadActions.None);

            m_selectionPolicyBackup = m_spread.ActiveSheet.SelectionPolicy;

            // Header-model path: sizes, header counts and sheet name are copied before the models
            // are assigned, so the hidden sheet has matching dimensions.
            if (IsRowColHeaderTypeLayer() == true)
            {
                hiddenSpread.Name = m_spread.Name;
                SheetView oObj = m_spread.ActiveSheet;
                SheetView sv = hiddenSpread.ActiveSheet;

                sv.SheetName = oObj.SheetName;
                sv.RowCount = oObj.RowCount;
                sv.ColumnCount = oObj.ColumnCount;

                sv.ColumnHeader.RowCount = oObj.ColumnHeader.RowCount;
                sv.RowHeader.ColumnCount = oObj.RowHeader.ColumnCount;
                sv.ColumnFooter.RowCount = oObj.ColumnFooter.RowCount;

                CloneHeaderState(oObj, sv, true);
			}
			else
			{
                // Other paths deep-copy the whole source sheet, formulas included, into the hidden
                // sheet; the target is the first argument.
                DeepCopyModelInfo(hiddenSpread.ActiveSheet, m_spread.ActiveSheet, true);
			}

            // Both inner spreads use the source's named style collection, so style names chosen in
            // the grid resolve in the same way as in the source.
            hiddenSpread.NamedStyles = m_spread.NamedStyles;
            editSpread.NamedStyles = hiddenSpread.NamedStyles;

			if (m_type == HeaderEditType.Column)
			{
                if (m_spread.ActiveSheet.ColumnHeaderAutoText != HeaderAutoText.Numbers)
				{
					numberTextBox.Text = GetColumnNumber(Convert.ToInt32(numberScrollBar.Value + m_spread.ActiveSheet.StartingColumnNumber) - 1);
				}
				else
				{
					numberTextBox.Text = (numberScrollBar.Value + m_spread.ActiveSheet.StartingColumnNumber).ToString();
				}

				this.headerLabel.Text = resapp.GetString("HeaderLabel1A");
				this.indexLabel.Text = resapp.GetString("IndexLabelA");
				this.sizeLabel.Text = resapp.GetString("SizeLabelA");

                // Example: numberScrollBar from 0 to 9 and indexScrollBar Maximum 1 give 10
                // columns and 2 rows. A scroll bar is hidden when its axis has a single position.
                editSpread.ActiveSheet.ColumnCount = System.Convert.ToInt32(numberScrollBar.Maximum - numberScrollBar.Minimum) + 1;
                editSpread.ActiveSheet.RowCount = indexScrollBar.Maximum + 1;
                if (editSpread.ActiveSheet.RowCount == 1)
                {
                    indexScrollBar.Visible = false;
                }
                if (editSpread.ActiveSheet.ColumnCount == 1)
                {
                    numberScrollBar.Visible = false;
                }
			}
			else if (m_type == HeaderEditType.Row)
			{
                numberTextBox.Text = (numberScrollBar.Value + m_spread.ActiveSheet.StartingRowNumber).ToString();
				this.headerLabel.Text = resapp.GetString("HeaderLabel1B");
				this.indexLabel.Text = resapp.GetString("IndexLabelB");
				this.sizeLabel.Text = resapp.GetString("SizeLabelB");

                editSpread.ActiveSheet.RowCount = System.Convert.ToInt32(numberScrollBar.Maximum - numberScrollBar.Minimum) + 1;
                editSpread.ActiveSheet.ColumnCount = indexScrollBar.Maximum + 1;
                if (editSpread.ActiveSheet.ColumnCount == 1)
                {
                    indexScrollBar.Visible = false;
                }
                if (editSpread.ActiveSheet.RowCount == 1)
                {
                    numberScrollBar.Visible = false;
                }
			}
            else if (m_type == HeaderEditType.Footer)
            {
                // Only footers hook EditModeStarting, and HeaderEditForm_Closing unhooks it again.
                this.editSpread.EditModeStarting += new FarPoint.Win.Spread.EditModeStartingEventHandler(RalraNo1_EditModeStarting);
                if (m_spread.ActiveSheet.ColumnHeaderAutoText != HeaderAutoText.Numbers)
                {
                    numberTextBox.Text = GetColumnNumber(Convert.ToInt32(numberScrollBar.Value + m_spread.ActiveSheet.StartingColumnNumber) - 1);
                }
                else
                {
                    numberTextBox.Text = (numberScrollBar.Value + m_spread.ActiveSheet.StartingColumnNumber).ToString();
                }

                this.headerLabel.Text = resapp.GetString("HeaderLabel1C");
                this.indexLabel.Text = resapp.GetString("IndexLabelC");
                this.sizeLabel.Text = resapp.GetString("FooterHeight");

                editSpread.ActiveSheet.ColumnCount = System.Convert.ToInt32(numberScrollBar.Maximum - numberScrollBar.Minimum) + 1;
                editSpread.ActiveSheet.RowCount = indexScrollBar.Maximum + 1;
                if (editSpread.ActiveSheet.RowCount == 1)
                {
                    indexScrollBar.Visible = false;
                }
                if (editSpread.ActiveSheet.ColumnCount == 1)
                {
                    numberScrollBar.Visible = false;
                }
            }

			// The number box is display-only; it is changed through its scroll bar or the Up and
			// Down keys.
			numberTextBox.ReadOnly = true;
			this.indexTextBox.Text = "0";

			// Editing cells are locked by default, and Range policy prevents whole-row or
			// whole-column selections that would have no matching header range.
			editSpread.ActiveSheet.DefaultStyle.Locked = true;
            editSpread.ActiveSheet.GrayAreaBackColor = Color.White;
            // prevent selecting whole rows or columns
            editSpread.ActiveSheet.SelectionPolicy = SelectionPolicy.Range;

            // When the form's flags include Style, editing cells use a multiline text cell type.
            if ((m_legacyBehaviors & LegacyBehaviors.Style) != 0)
            {
                TextCellType ct = new TextCellType();
                ct.Multiline = true;
                editSpread.ActiveSheet.DefaultStyle.CellType = ct;
            }

            // Loading must come after the editing sheet is sized, because it fills every cell in
            // both scroll-bar ranges.
            RalraNoPropsToHeaders();

            this.editSheet.Models.Style.Changed += new SheetStyleModelEventHandler(OnStyleChanged);
            // Cleared after loading, since loading writes cell properties that must not count as
            // an edit.
            m_blnChange = false;
            applyButton.Enabled = false;

			// The index scroll bar is fitted to the text box's height and moved one pixel left.
			this.indexScrollBar.Height = this.indexTextBox.Height -2;
			this.indexScrollBar.Left--;

            if (this.Owner != null)
            {
                this.Icon = this.Owner.Icon;
            }
        }

        /// <summary>
        /// Copies tempsheet into mainsheet through the sheet's XML form, so here the source is the
        /// second argument. Named styles are left out of the XML and then added to the target as
        /// clones, so the two sheets do not share style objects.
        /// </summary>
        private void DeepCopyModelInfo(SheetView mainsheet, SheetView tempsheet, bool includeData = false)
        {
            var oldNameStyle = tempsheet.NamedStyles;
            // The source's named styles are detached only during serialization and reattached
            // right after it.
            tempsheet.NamedStyles = null;
            var xml = Serializer.GetObjectXml(tempsheet, "SheetView");
            Serializer.SetObjectXml(mainsheet, xml, "SheetView");
            if (includeData)
            {
                try
                {
                    // Formula loading errors are swallowed, so a failing formula does not stop the
                    // copy.
                    mainsheet.LoadFormulas(false);
                }
                catch { }
            }
            tempsheet.NamedStyles = oldNameStyle;
            // SerializeModels is copied separately from the XML.
            mainsheet.SerializeModels = tempsheet.SerializeModels;

            #region named styles

            int newCnt = oldNameStyle == null ? 0 : oldNameStyle.Count;
            if (newCnt > 0)
            {
                NamedStyleCollection styles = new NamedStyleCollection();
                mainsheet.NamedStyles = styles;
                for (int i = 0; i < newCnt; i++)
                {
                    styles.Add((NamedStyle)oldNameStyle[i].Clone());
                }
            }
            #endregion

        }

        /// <summary>
        /// For aggregating footers, the hidden footer's RealText is put into the editing cell
        /// before editing starts, so the editor opens on the footer's shown value. The hidden cell
        /// is found from the scroll-bar values, not the active editing cell.
        /// </summary>
        void RalraNo1_EditModeStarting(object sender, EditModeStartingEventArgs e)
        {
            if (this.hiddenSpread.ActiveSheet.Models.ColumnFooterData is FarPoint.Win.Spread.Model.AggregationDataModel)
            {
                // show the footer's displayed value while editing
                int row = Convert.ToInt32(this.editSpread.ActiveSheet.ActiveRowIndex);
                int col = Convert.ToInt32(this.editSpread.ActiveSheet.ActiveColumnIndex);
                object formuladisplayValue = this.hiddenSpread.ActiveSheet.ColumnFooter.Cells[indexScrollBar.Value, numberScrollBar.Value].RealText;
                this.editSpread.ActiveSheet.Cells[row, col].Value = formuladisplayValue;
            }
        }

        /// <summary>
        /// Each activation redraws the source spread, so changes already copied back show up.
        /// </summary>
        private void HeaderEditForm_Activated(object sender, EventArgs e)
        {
            if (m_spread != null)
            {
                m_spread.Refresh();
            }
        }

        /// <summary>
        /// Copies one header cell into its editing cell. For Row, number picks the editing row as
        /// an offset from numberScrollBar.Minimum and index picks the column; Column and Footer
        /// swap them. The editing row and column also take the header cell's width and height.
        /// </summary>
        private void LoadHeaderCell(int number, int index)
        {
            Cell hiddenCell = null;
            Cell editCell = null;
            StyleInfo defaultStyle = null;
            // When the hidden spread's Style flag is set, the area's default style is applied
            // first, so properties left unset on the header cell still appear; PropertyDefaults
            // decides how Locked is copied.
            bool styleDefaults = (hiddenSpread.LegacyBehaviors & LegacyBehaviors.Style) == 0;
            bool propertyDefaults = (hiddenSpread.LegacyBehaviors & LegacyBehaviors.PropertyDefaults) != 0;
            switch (m_type)
            {
                case HeaderEditType.Row:
                    defaultStyle = hiddenSpread.ActiveSheet.RowHeader.DefaultStyle;
                    hiddenCell = hiddenSpread.ActiveSheet.RowHeader.Cells[number, index];
                    editCell = editSpread.ActiveSheet.Cells[number - numberScrollBar.Minimum, index];
                    break;

                case HeaderEditType.Column:
                    defaultStyle = hiddenSpread.ActiveSheet.ColumnHeader.DefaultStyle;
                    hiddenCell = hiddenSpread.ActiveSheet.ColumnHeader.Cells[index, number];
                    editCell = editSpread.ActiveSheet.Cells[index, number - numberScrollBar.Minimum];
                    break;

                case HeaderEditType.Footer:
                    defaultStyle = hiddenSpread.ActiveSheet.ColumnFooter.DefaultStyle;
                    hiddenCell = hiddenSpread.ActiveSheet.ColumnFooter.Cells[index, number];
                    editCell = editSpread.ActiveSheet.Cells[index, number - numberScrollBar.Minimum];
                    break;

                default:
                    return;
            }

            if (!styleDefaults)
            {
                ApplyDefaultStyle(editCell, defaultStyle);
            }
            CopyBasicCellProps(editCell, hiddenCell, true, propertyDefaults);
            editCell.Column.Width = hiddenCell.Column.Width;
            editCell.Row.Height = hiddenCell.Row.Height;
        }

        // load the header cells into the editing spread and show the selection in the property grid
        private void RalraNoPropsToHeaders()
        {
            // Refreshes the size box first, then loads every header cell in both scroll-bar
            // ranges, and finally gives the property grid the cell, or wrapped range, for the
            // current selection.
            MoveFarCellToSpreadControls(CurrentSpreadSelection);
            for (int number = numberScrollBar.Minimum; number <= numberScrollBar.Maximum; number++)
            {
                for (int index = indexScrollBar.Minimum; index <= indexScrollBar.Maximum; index++)
                {
                    LoadHeaderCell(number, index);
                }
            }

            // A one-cell editing sheet gets no focus renderer.
            if (editSpread.ActiveSheet.RowCount == 1 && editSpread.ActiveSheet.ColumnCount == 1)
            {
                editSpread.FocusRenderer = null;
            }

            FarPoint.Win.Spread.Model.CellRange selection = CurrentSpreadSelection;
            Cell cell;
            // Footers show the hidden footer cell in the grid, offset by both minimums; other
            // areas show the editing cell. Edits to a footer therefore change the hidden cell
            // first and are copied back to the editing sheet by
            // PropertyGrid1_PropertyValueChanged.
            if (m_type == HeaderEditType.Footer)
            {
                if (selection.RowCount > 1 || selection.ColumnCount > 1)
                {
                    cell = GetWrappedCell(hiddenSpread.ActiveSheet.ColumnFooter.Cells[indexScrollBar.Minimum + selection.Row, numberScrollBar.Minimum + selection.Column, indexScrollBar.Minimum + selection.Row + selection.RowCount - 1, numberScrollBar.Minimum + selection.Column + selection.ColumnCount - 1]);
                }
                else
                {
                    cell = hiddenSpread.ActiveSheet.ColumnFooter.Cells[indexScrollBar.Minimum + selection.Row, numberScrollBar.Minimum + selection.Column];
                }
            }
            else if (selection.RowCount > 1 || selection.ColumnCount > 1)
            {
                cell = GetWrappedCell(editSpread.ActiveSheet.Cells[selection.Row, selection.Column, selection.Row + selection.RowCount - 1, selection.Column + selection.ColumnCount - 1]);
            }
            else
            {
                cell = editSpread.ActiveSheet.Cells[selection.Row, selection.Column];
            }
            propertyGrid.SelectedObject = cell;
            // Re-applies the read-only state of the Lock properties, and for aggregating footers
            // of Text as well, to the object just shown.
            CopyHeaderCellProperties(propertyGrid.SelectedObject, true);
        }

        /// <summary>
        /// Gets a wrapper Cell for a multi-cell range through the non-public GetCellWrapper method,
        /// called with a single null argument, so the property grid edits one object for the whole
        /// range.
        /// </summary>
        internal static Cell GetWrappedCell(Cell cell)
        {
            if (s_getCellWrapperMethod == null)
            {
                s_getCellWrapperMethod = cell.GetType().GetMethod("GetCellWrapper", BindingFlags.NonPublic | BindingFlags.Instance);
            }
            return (Cell)s_getCellWrapperMethod.Invoke(cell, new object[1]);
        }

        // make some cell properties read-only in the property grid
        private void CopyHeaderCellProperties(object oObj, bool debug)
		{
            // The Lock properties are read-only while debug is true; HeaderEditForm_Closing passes
            // false to make them editable again.
            string[] boolprops = new string[] { "LockBackColor", "LockForeColor", "LockFont" };
            foreach (string propname in boolprops)
            {
                LockHeaderCellProperty(oObj, propname, debug);
            }

            // Footer Text is read-only when the footer cell at the scroll-bar position has an
            // aggregation type, and is made editable in every other case.
            if (m_type == HeaderEditType.Footer)
            {
                CellFooter oCellFooter = (CellFooter)hiddenSpread.ActiveSheet.ColumnFooter.Cells[indexScrollBar.Value, numberScrollBar.Value];
                if (debug && oCellFooter.AggregationType != FarPoint.Win.Spread.Model.AggregationType.None)
                {
                    LockHeaderCellProperty(oObj, "Text", debug);
                    return;
                }
                LockHeaderCellProperty(oObj, "Text", false);
            }
        }

        /// <summary>
        /// Finds the first ReadOnlyAttribute on the named property and sets its private isReadOnly
        /// field to debug. Nothing changes if the object is null, or if the property or the
        /// attribute is missing.
        /// </summary>
        private void LockHeaderCellProperty(object oObj, string name, bool debug)
        {
            if (oObj != null)
            {
                PropertyDescriptor pd = System.ComponentModel.TypeDescriptor.GetProperties(oObj.GetType())[name];
                if (pd != null)
                {
                    foreach (Attribute attr in pd.Attributes)
                    {
                        if (attr is ReadOnlyAttribute)
                        {
                            FieldInfo oFieldInfo = attr.GetType().GetField("isReadOnly", BindingFlags.NonPublic | BindingFlags.Instance);
                            if (oFieldInfo != null)
                            {
                                oFieldInfo.SetValue(attr, debug);
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies the header area's default style onto an editing cell. Colors, border, cell type,
        /// editor, font, formatter and renderer are copied only when set; alignment, Locked, note
        /// and IME settings are always overwritten.
        /// </summary>
        private void ApplyDefaultStyle(Cell cell, StyleInfo style)
        {
            if (cell == null)
            {
                return;
            }
            if (style == null)
            {
                return;
            }
            if (style.BackColor != Color.Empty)
            {
                cell.BackColor = style.BackColor;
            }
            if (style.Border != null)
            {
                cell.Border = style.Border;
            }
            if (style.CellType != null)
            {
                cell.CellType = style.CellType;
            }
            if (style.Editor != null)
            {
                cell.Editor = style.Editor;
            }
            if (style.Font != null)
            {
                cell.Font = style.Font;
            }
            if (style.ForeColor != Color.Empty)
            {
                cell.ForeColor = style.ForeColor;
            }
            if (style.Formatter != null)
            {
                cell.Formatter = style.Formatter;
            }
            cell.HorizontalAlignment = style.HorizontalAlignment;
            cell.Locked = style.Locked;
            if (style.Renderer != null)
            {
                cell.Renderer = style.Renderer;
            }
            cell.VerticalAlignment = style.VerticalAlignment;
            if (style.NoteIndicatorColor != Color.Empty)
            {
                cell.NoteIndicatorColor = style.NoteIndicatorColor;
            }
            cell.NoteStyle = style.NoteStyle;
            cell.TabStop = style.TabStop;
            cell.VisualStyles = style.VisualStyles;
            cell.TextIndent = style.TextIndent;
            cell.NoteIndicatorSize = style.NoteIndicatorSize;
            cell.ImeMode = style.ImeMode;
            cell.ImeSentenceMode = style.ImeSentenceMode;
            cell.InputScope = style.InputScope;
        }

        /// <summary>
        /// Copies a hidden header cell into an editing cell, with the target first. A set StyleName
        /// replaces all individual style properties. With loading true, most properties are copied
        /// only when they differ from an assumed default, and empty BackColor, ForeColor and Border
        /// get header-like defaults. Span, note, tag and IME settings are always copied.
        /// </summary>
        private void CopyBasicCellProps(Cell HeaderSpreadCell, Cell HiddenSpreadCell, bool loading, bool propertyDefaults)
        {
			if (HeaderSpreadCell == null)
			{
				return;
			}
			if (HiddenSpreadCell == null)
			{
				return;
			}
			if (HiddenSpreadCell.StyleName.Length != 0)
			{
				HeaderSpreadCell.StyleName = HiddenSpreadCell.StyleName;
			}
			else
			{
				if (HiddenSpreadCell.ParentStyleName.Length != 0)
				{
					HeaderSpreadCell.ParentStyleName = HiddenSpreadCell.ParentStyleName;
				}
                if (HiddenSpreadCell.BackColor != Color.Empty)
                {
                    HeaderSpreadCell.BackColor = HiddenSpreadCell.BackColor;
                }
                else if (loading)
                {
                    if (HeaderSpreadCell.BackColor == Color.Empty && m_type != HeaderEditType.Footer)
                    {
                        HeaderSpreadCell.BackColor = SystemColors.Control;
                    }
                }
                if (HiddenSpreadCell.Border != null)
                {
                    HeaderSpreadCell.Border = HiddenSpreadCell.Border;
                }
                else if (HeaderSpreadCell.Border == null)
                {
                    HeaderSpreadCell.Border = new BevelBorder(BevelBorderType.Raised);
                }
                if (HiddenSpreadCell.CellType != null)
                {
                    HeaderSpreadCell.CellType = HiddenSpreadCell.CellType;
                }
                if (HiddenSpreadCell.Editor != null)
                {
                    HeaderSpreadCell.Editor = HiddenSpreadCell.Editor;
                }
                if (HiddenSpreadCell.Font != null)
                {
                    HeaderSpreadCell.Font = HiddenSpreadCell.Font;
                }
                if (HiddenSpreadCell.ForeColor != Color.Empty)
                {
                    HeaderSpreadCell.ForeColor = HiddenSpreadCell.ForeColor;
                }
                else if (loading)
                {
                    if (HeaderSpreadCell.ForeColor == Color.Empty)
                    {
                        HeaderSpreadCell.ForeColor = SystemColors.ControlText;
                    }
                }
                if (HiddenSpreadCell.Formatter != null)
                {
                    HeaderSpreadCell.Formatter = HiddenSpreadCell.Formatter;
                }
                // While loading, General alignments are skipped so the editing cell's own
                // alignment stays; other calls copy alignment as is.
                if (!loading || HiddenSpreadCell.HorizontalAlignment != CellHorizontalAlignment.General)
                {
                    HeaderSpreadCell.HorizontalAlignment = HiddenSpreadCell.HorizontalAlignment;
                }
                // While loading, Locked is copied only when it equals propertyDefaults.
                if (!loading || HiddenSpreadCell.Locked == propertyDefaults)
                {
                    HeaderSpreadCell.Locked = HiddenSpreadCell.Locked;
                }
                if (HiddenSpreadCell.Renderer != null)
                {
                    HeaderSpreadCell.Renderer = HiddenSpreadCell.Renderer;
                }
                if (!loading || HiddenSpreadCell.VerticalAlignment != CellVerticalAlignment.General)
                {
                    HeaderSpreadCell.VerticalAlignment = HiddenSpreadCell.VerticalAlignment;
                }
                if (!loading || HiddenSpreadCell.NoteIndicatorColor != Color.Empty)
                {
                    HeaderSpreadCell.NoteIndicatorColor = HiddenSpreadCell.NoteIndicatorColor;
                }
            }
            HeaderSpreadCell.ColumnSpan = HiddenSpreadCell.ColumnSpan;
            // Footer formulas are never copied into the editing sheet, and errors from setting a
            // header formula are swallowed, so loading continues.
            try
            {
                if (this.m_type != HeaderEditType.Footer)
                {
                    HeaderSpreadCell.Formula = HiddenSpreadCell.Formula;
                }
            }
            catch (Exception)
            {
            }
            HeaderSpreadCell.Note = HiddenSpreadCell.Note;
            HeaderSpreadCell.RowSpan = HiddenSpreadCell.RowSpan;
            HeaderSpreadCell.Tag = HiddenSpreadCell.Tag;
            HeaderSpreadCell.ImeMode = HiddenSpreadCell.ImeMode;
            HeaderSpreadCell.ImeSentenceMode = HiddenSpreadCell.ImeSentenceMode;
            HeaderSpreadCell.InputScope = HiddenSpreadCell.InputScope;
            // Non-empty text is copied as is, or as the raw value string when a formatter is set
            // and the value is a string, so the formatted form is not fed back into the cell. Text
            // equal to the placeholder stays the placeholder.
            if (HiddenSpreadCell.Text.Length != 0)
            {
                if (HiddenSpreadCell.Text != m_BlankText)
                {
                    if (HiddenSpreadCell.Formatter != null && HiddenSpreadCell.Value.GetType() == typeof(String))
                    {
                        HeaderSpreadCell.Text = HiddenSpreadCell.Value.ToString();
                    }
                    else if (HeaderSpreadCell.Text != HiddenSpreadCell.Text)
                    {
                        HeaderSpreadCell.Text = HiddenSpreadCell.Text;
                    }
                }
                else
                {
                    HeaderSpreadCell.Text = m_BlankText;
                }
            }
            else if (loading)
            {
                HeaderSpreadCell.Text = m_BlankText;
                if (m_type == HeaderEditType.Footer)
                {
                    HiddenSpreadCell.Text = m_BlankText;
                }
            }
            // While loading, properties at their usual values (PopupNote, TabStop true,
            // VisualStyles Auto, a 3 by 3 indicator, indent 0, TopRight) are not copied.
            if (!loading || HiddenSpreadCell.NoteStyle != NoteStyle.PopupNote)
            {
                HeaderSpreadCell.NoteStyle = HiddenSpreadCell.NoteStyle;
            }
            if (!loading || !HiddenSpreadCell.TabStop)
            {
                HeaderSpreadCell.TabStop = HiddenSpreadCell.TabStop;
            }
            if (!loading || HiddenSpreadCell.VisualStyles != VisualStyles.Auto)
            {
                HeaderSpreadCell.VisualStyles = HiddenSpreadCell.VisualStyles;
            }
            if (!loading || (HiddenSpreadCell.NoteIndicatorSize.Width != 3 || HiddenSpreadCell.NoteIndicatorSize.Height != 3))
            {
                HeaderSpreadCell.NoteIndicatorSize = HiddenSpreadCell.NoteIndicatorSize;
            }
            if (!loading || HiddenSpreadCell.TextIndent != 0)
            {
                HeaderSpreadCell.TextIndent = HiddenSpreadCell.TextIndent;
            }
            if (!loading || HiddenSpreadCell.NoteIndicatorPosition != NoteIndicatorPosition.TopRight)
            {
                HeaderSpreadCell.NoteIndicatorPosition = HiddenSpreadCell.NoteIndicatorPosition;
            }
            // Aggregation settings exist only on footer cells and are copied only when both cells
            // are footer cells.
            if (m_type == HeaderEditType.Footer && HeaderSpreadCell is CellFooter && HiddenSpreadCell is CellFooter)
            {
                CellFooter oCellFooter1 = (CellFooter)HeaderSpreadCell;
                CellFooter oCellFooter2 = (CellFooter)HiddenSpreadCell;
                oCellFooter1.AggregationFormatString = oCellFooter2.AggregationFormatString;
                oCellFooter1.AggregationType = oCellFooter2.AggregationType;
            }
        }

        // copy the edited cells back into the hidden header sheet
        private void ApplyFarHeaderOnChangeTo(int row, int column, int rowCount, int columnCount, bool copybasic)
        {
            // Copies each editing cell of the block into the hidden sheet, target first,
            // converting editing positions to header positions by adding both minimums. The header
            // row height or column width is also copied when the editing sheet's axis reports that
            // size as set.
            for (int r = row; r < row + rowCount; r++)
            {
                for (int c = column; c < column + columnCount; c++)
                {
                    FarPoint.Win.Spread.Model.ISheetAxisModel axis = null;
                    if (m_type == HeaderEditType.Row)
                    {
                        ApplyPropsToTESpreadCell(hiddenSpread.ActiveSheet.RowHeader.Cells[numberScrollBar.Minimum + r, indexScrollBar.Minimum + c], editSpread.ActiveSheet.Cells[r, c], copybasic);
                        axis = editSpread.ActiveSheet.Models.ColumnAxis;
                        // For rows the width of the header column is copied; for columns and
                        // footers the height of the header row.
                        if (axis.IsPropertySet(indexScrollBar.Minimum + c, FarPoint.Win.Spread.Model.SheetAxisProperty.Size))
                        {
                            hiddenSpread.ActiveSheet.RowHeader.Columns[indexScrollBar.Minimum + c].Width = editSpread.ActiveSheet.Columns[c].Width;
                        }
                    }
                    else if (m_type == HeaderEditType.Column)
                    {
                        ApplyPropsToTESpreadCell(hiddenSpread.ActiveSheet.ColumnHeader.Cells[indexScrollBar.Minimum + r, numberScrollBar.Minimum + c], editSpread.ActiveSheet.Cells[r, c], copybasic);
                        axis = editSpread.ActiveSheet.Models.RowAxis;
                        if (axis.IsPropertySet(indexScrollBar.Minimum + r, FarPoint.Win.Spread.Model.SheetAxisProperty.Size))
                        {
                            hiddenSpread.ActiveSheet.ColumnHeader.Rows[indexScrollBar.Minimum + r].Height = editSpread.ActiveSheet.Rows[r].Height;
                        }
                    }
                    else if (m_type == HeaderEditType.Footer)
                    {
                        ApplyPropsToTESpreadCell(hiddenSpread.ActiveSheet.ColumnFooter.Cells[indexScrollBar.Minimum + r, numberScrollBar.Minimum + c], editSpread.ActiveSheet.Cells[r, c], copybasic);
                        axis = editSpread.ActiveSheet.Models.RowAxis;
                        if (axis.IsPropertySet(indexScrollBar.Minimum + r, FarPoint.Win.Spread.Model.SheetAxisProperty.Size))
                        {
                            hiddenSpread.ActiveSheet.ColumnFooter.Rows[indexScrollBar.Minimum + r].Height = editSpread.ActiveSheet.Rows[r].Height;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Saves each chart's context menu in order, replacing any earlier backup; nothing is saved
        /// when the sheet has no chart collection.
        /// </summary>
        private void BackupChartContextMenus(SheetView sheetView)
        {
            if (sheetView == null)
            {
                return;
            }
            if (sheetView.Charts != null)
            {
                m_chartContextMenus.Clear();
                foreach (FarPoint.Win.Spread.Chart.SpreadChart chart in sheetView.Charts)
                {
                    m_chartContextMenus.Add(chart.ContextMenuStrip);
                }
            }
        }

        private void RestoreChartContextMenus(SheetView sheetView)
        {
            if (sheetView == null)
            {
                return;
            }
            int index = 0;
            // Menus go back by position only when the chart count still equals the saved count;
            // otherwise none are restored.
            if (sheetView.Charts != null && sheetView.Charts.Count == m_chartContextMenus.Count)
            {
                foreach (ContextMenuStrip menu in m_chartContextMenus)
                {
                    sheetView.Charts[index].ContextMenuStrip = menu;
                    index++;
                }
            }
        }

        /// <summary>
        /// Records the viewport layout of the sheet's root workbook, for the active sheet index,
        /// before the deep copy; RestoreViewports expects this to have run first.
        /// </summary>
        private void BackupViewports(SheetView sheetView)
        {
            if (sheetView == null)
            {
                return;
            }
            if (m_viewportLeftColumns == null)
            {
                m_viewportLeftColumns = new ArrayList();
            }
            if (m_viewportTopRows == null)
            {
                m_viewportTopRows = new ArrayList();
            }
            if (m_viewportPreferredWidths == null)
            {
                m_viewportPreferredWidths = new ArrayList();
            }
            if (m_viewportPreferredHeights == null)
            {
                m_viewportPreferredHeights = new ArrayList();
            }
            m_viewportLeftColumns.Clear();
            m_viewportTopRows.Clear();
            m_viewportPreferredWidths.Clear();
            m_viewportPreferredHeights.Clear();

            int sheetIndex = Convert.ToInt32(sheetView.RalraNo.ActiveSheetIndex);
            m_columnViewportCount = Convert.ToInt32(sheetView.RalraNo.GetRootWorkbook().GetColumnViewportCount(sheetIndex));
            SpreadView view = sheetView.RalraNo.GetRootWorkbook();
            for (int c = 0; c <= m_columnViewportCount - 1; c++)
            {
                m_viewportLeftColumns.Add(view.GetViewportLeftColumn(sheetIndex, c));
                m_viewportPreferredWidths.Add(view.GetViewportPreferredWidth(sheetIndex, c));
            }
            m_rowViewportCount = Convert.ToInt32(view.GetRowViewportCount(sheetIndex));
            for (int r = 0; r <= m_rowViewportCount - 1; r++)
            {
                m_viewportTopRows.Add(view.GetViewportTopRow(sheetIndex, r));
                m_viewportPreferredHeights.Add(view.GetViewportPreferredHeight(sheetIndex, r));
            }
        }

        private void RestoreViewports(SheetView sheetView)
        {
            if (sheetView == null)
            {
                return;
            }
            SpreadView view = sheetView.RalraNo.GetRootWorkbook();
            int sheetIndex = Convert.ToInt32(sheetView.RalraNo.ActiveSheetIndex);
            // Viewport 0 is not added in either direction; the extra column viewports are added
            // first, then the row viewports, before any position is set.
            for (int c = 1; c <= m_columnViewportCount - 1; c++)
            {
                view.AddViewport(sheetIndex, -1, c);
            }
            for (int r = 1; r <= m_rowViewportCount - 1; r++)
            {
                view.AddViewport(sheetIndex, r, -1);
            }
            for (int c = 0; c <= m_columnViewportCount - 1; c++)
            {
                view.SetViewportLeftColumn(sheetIndex, c, (int)m_viewportLeftColumns[c]);
                view.SetViewportPreferredWidth(sheetIndex, c, (int)m_viewportPreferredWidths[c]);
            }
            for (int r = 0; r <= m_rowViewportCount - 1; r++)
            {
                view.SetViewportTopRow(sheetIndex, r, (int)m_viewportTopRows[r]);
                view.SetViewportPreferredHeight(sheetIndex, r, (int)m_viewportPreferredHeights[r]);
            }
            // The lists are emptied after use, so each restore needs a fresh backup.
            if (m_viewportLeftColumns != null)
            {
                m_viewportLeftColumns.Clear();
            }
            if (m_viewportTopRows != null)
            {
                m_viewportTopRows.Clear();
            }
            if (m_viewportPreferredWidths != null)
            {
                m_viewportPreferredWidths.Clear();
            }
            if (m_viewportPreferredHeights != null)
            {
                m_viewportPreferredHeights.Clear();
            }
        }

        // copy the hidden sheet back to the sheet being edited
        private void ApplyHiddenSheetToSpread()
        {
            // Menus, viewports and a non-IXmlSerializable data source are saved before anything is
            // copied, because the deep copy below replaces the sheet's state.
            BackupChartContextMenus(m_spread.ActiveSheet);
            BackupViewports(m_spread.ActiveSheet);
            object dataSource = null;
            if (!(m_spread.ActiveSheet.DataSource is System.Xml.Serialization.IXmlSerializable))
            {
                dataSource = m_spread.ActiveSheet.DataSource;
            }
            // On the header-model path only the header models are assigned back, and this early
            // return skips the data source, viewport, menu, policy and name restoring below.
            if (IsRowColHeaderTypeLayer())
            {
                CloneHeaderState(hiddenSpread.ActiveSheet, m_spread.ActiveSheet, false);
                return;
            }
            DeepCopyModelInfo(m_spread.ActiveSheet, hiddenSpread.ActiveSheet, true);
            if (dataSource != null)
            {
                m_spread.ActiveSheet.DataSource = dataSource;
            }
            RestoreViewports(m_spread.ActiveSheet);
            RestoreChartContextMenus(m_spread.ActiveSheet);
            // The editing sheet's Range policy must not reach the source; the saved policy is put
            // back.
            m_spread.ActiveSheet.SelectionPolicy = m_selectionPolicyBackup;
            int i = 0;
            // Every sheet gets back the name recorded in the constructor.
            for (i = 0; i <= m_spread.Sheets.Count - 1; i++)
            {
                m_spread.Sheets[i].SheetName = m_SheetNames[i];
            }
        }

        private void OnStyleChanged(object sender, SheetStyleModelEventArgs e)
        {
        }

        /// <summary>
        /// Sets every property change flag to the same value; commits pass false, so the next
        /// commit copies only properties changed after it.
        /// </summary>
        private void SetChangeFlags(bool value)
        {
            bolAggregationFormatStringChanged = value;
            bolAggregationTypeChanged = value;
            bolParentStyleNameChanged = value;
            bolStyleNameChanged = value;
            bolBackColorChanged = value;
            bolBorderChanged = value;
            bolCellTypeChanged = value;
            bolColumnSpanChanged = value;
            bolEditorChanged = value;
            bolFontChanged = value;
            bolForeColorChanged = value;
            bolFormatterChanged = value;
            bolFormulaChanged = value;
            bolHorizontalAlignmentChanged = value;
            bolLockedChanged = value;
            bolNoteChanged = value;
            bolRendererChanged = value;
            bolRowSpanChanged = value;
            bolTagChanged = value;
            bolVerticalAlignmentChanged = value;
            bolNoteIndicatorColorChanged = value;
            bolNoteStyleChanged = value;
            bolTabStopChanged = value;
            bolVisualStyleChanged = value;
            bolNoteIndicatorSizeChanged = value;
            bolTextIndentChanged = value;
            bolImeModeChanged = value;
            bolImeSentenceModeChanged = value;
            bolInputScopeChanged = value;
            bolNoteIndicatorPositionChanged = value;
        }

        // copy only the properties that were changed
        void ApplyPropsToTESpreadCell(FarPoint.Win.Spread.Cell HeaderSpreadCell, FarPoint.Win.Spread.Cell HiddenSpreadCell, bool copybasic)
        {
			// Copies only flagged properties into the first cell from the second; callers pass
			// hidden←editing in ApplyFarHeaderOnChangeTo and editing←hidden for footers in the
			// grid handler. A null cell on either side returns early. A flagged StyleName wins
			// over all individual style flags.
			if (HeaderSpreadCell == null)
			{
				return;
			}
			if (HiddenSpreadCell == null)
			{
				return;
			}
            // Aggregation settings are copied only between two footer cells.
            if (this.m_type == HeaderEditType.Footer && HeaderSpreadCell is CellFooter && HiddenSpreadCell is CellFooter)
            {
                CellFooter HeaderSpreadCell2 = (CellFooter)HeaderSpreadCell;
                CellFooter HiddenSpreadCell2 = (CellFooter)HiddenSpreadCell;
                if (this.bolAggregationFormatStringChanged)
                {
                    HeaderSpreadCell2.AggregationFormatString = HiddenSpreadCell2.AggregationFormatString;
                }
                if (this.bolAggregationTypeChanged)
                {
                    HeaderSpreadCell2.AggregationType = HiddenSpreadCell2.AggregationType;
                }
            }
            if (this.bolStyleNameChanged)
            {
                HeaderSpreadCell.StyleName = HiddenSpreadCell.StyleName;
            }
            else
            {
                if (bolParentStyleNameChanged)
                {
                    HeaderSpreadCell.ParentStyleName = HiddenSpreadCell.ParentStyleName;
                }
                if (this.bolBackColorChanged)
                {
                    HeaderSpreadCell.BackColor = HiddenSpreadCell.BackColor;
                }
                if (bolBorderChanged)
                {
                    HeaderSpreadCell.Border = HiddenSpreadCell.Border;
                }
                if (bolCellTypeChanged)
                {
                    HeaderSpreadCell.CellType = HiddenSpreadCell.CellType;
                }
                if (this.bolEditorChanged)
                {
                    HeaderSpreadCell.Editor = HiddenSpreadCell.Editor;
                }
                if (this.bolFontChanged)
                {
                    HeaderSpreadCell.Font = HiddenSpreadCell.Font;
                }
                if (this.bolForeColorChanged)
                {
                    HeaderSpreadCell.ForeColor = HiddenSpreadCell.ForeColor;
                }
                if (this.bolFormatterChanged)
                {
                    HeaderSpreadCell.Formatter = HiddenSpreadCell.Formatter;
                }
                if (bolHorizontalAlignmentChanged)
                {
                    HeaderSpreadCell.HorizontalAlignment = HiddenSpreadCell.HorizontalAlignment;
                }
                if (this.bolLockedChanged)
                {
                    HeaderSpreadCell.Locked = HiddenSpreadCell.Locked;
                }
                if (bolRendererChanged)
                {
                    HeaderSpreadCell.Renderer = HiddenSpreadCell.Renderer;
                }
                if (this.bolVerticalAlignmentChanged)
                {
                    HeaderSpreadCell.VerticalAlignment = HiddenSpreadCell.VerticalAlignment;
                }
                if (this.bolNoteIndicatorColorChanged)
                {
                    HeaderSpreadCell.NoteIndicatorColor = HiddenSpreadCell.NoteIndicatorColor;
                }
                if (bolNoteStyleChanged)
                {
                    HeaderSpreadCell.NoteStyle = HiddenSpreadCell.NoteStyle;
                }
                if (this.bolTabStopChanged)
                {
                    HeaderSpreadCell.TabStop = HiddenSpreadCell.TabStop;
                }
                if (bolVisualStyleChanged)
                {
                    HeaderSpreadCell.VisualStyles = HiddenSpreadCell.VisualStyles;
                }
            }
			// Span, note, tag, IME and indicator flags are applied whether or not StyleName was
			// copied.
			if (bolColumnSpanChanged)
			{
				HeaderSpreadCell.ColumnSpan = HiddenSpreadCell.ColumnSpan;
			}

			// footer formulas must not be entered into the underlying cells
			if (this.m_type != HeaderEditType.Footer)
			{
				if (bolFormulaChanged)
				{
					HeaderSpreadCell.Formula = HiddenSpreadCell.Formula;
				}
			}

			if (this.bolNoteChanged)
			{
				HeaderSpreadCell.Note = HiddenSpreadCell.Note;
			}

			if (bolRowSpanChanged)
			{
				HeaderSpreadCell.RowSpan = HiddenSpreadCell.RowSpan;
			}

			if (bolTagChanged)
			{
				HeaderSpreadCell.Tag = HiddenSpreadCell.Tag;
			}

			if (this.bolNoteIndicatorSizeChanged)
			{
				HeaderSpreadCell.NoteIndicatorSize = HiddenSpreadCell.NoteIndicatorSize;
			}

			if (this.bolTextIndentChanged)
			{
				HeaderSpreadCell.TextIndent = HiddenSpreadCell.TextIndent;
			}

			if (this.bolImeModeChanged)
			{
				HeaderSpreadCell.ImeMode = HiddenSpreadCell.ImeMode;
			}
			if (this.bolImeSentenceModeChanged)
			{
				HeaderSpreadCell.ImeSentenceMode = HiddenSpreadCell.ImeSentenceMode;
			}
			if (this.bolInputScopeChanged)
			{
                HeaderSpreadCell.InputScope = HiddenSpreadCell.InputScope;
			}

            // Text follows copybasic rather than a flag. It is skipped when copybasic is true and
            // either cell has a formula. A placeholder source gives empty text with copybasic and
            // the placeholder without it. Any other text is copied, as the raw string value when a
            // formatter is set.
            if (HiddenSpreadCell.Text.Length != 0)
            {
                if (!copybasic || (string.IsNullOrEmpty(HiddenSpreadCell.Formula) && string.IsNullOrEmpty(HeaderSpreadCell.Formula)))
                {
                    if (HiddenSpreadCell.Text != m_BlankText)
                    {
                        if (HiddenSpreadCell.Formatter != null && HiddenSpreadCell.Value.GetType() == typeof(String))
                        {
                            HeaderSpreadCell.Text = HiddenSpreadCell.Value.ToString();
                        }
                        else
                        {
                            if (HeaderSpreadCell.Text != HiddenSpreadCell.Text)
                            {
                                HeaderSpreadCell.Text = HiddenSpreadCell.Text;
                            }
                        }
                    }
                    else if (HiddenSpreadCell.Text == m_BlankText & copybasic)
                    {
                        HeaderSpreadCell.Text = "";
                    }
                    else if (!copybasic)
                    {
                        HeaderSpreadCell.Text = m_BlankText;
                    }
                }
            }
			if (bolNoteIndicatorPositionChanged)
			{
				HeaderSpreadCell.NoteIndicatorPosition = HiddenSpreadCell.NoteIndicatorPosition;
			}
        }

        /// <summary>
        /// Caps the index box at the index scroll bar's Maximum; text that cannot be parsed is read
        /// as 0 and left as it is.
        /// </summary>
        private void IndexTextBox_TextChanged(object sender, EventArgs e)
        {
            try
            {
                float value = 0f;
                float.TryParse(((TextBox)sender).Text, out value);
                if (value > indexScrollBar.Maximum)
                {
                    indexTextBox.Text = indexScrollBar.Maximum.ToString();
                }
            }
            catch (InvalidCastException)
            {
                MessageBox.Show(resapp.GetString("OnlyNumbersWarning"), resapp.GetString("InvalidValueTitle"));
                ((TextBox)sender).SelectAll();
                ((TextBox)sender).Focus();
            }
        }

        /// <summary>
        /// Records a grid edit: marks the form dirty, remembers the first edited range, and sets
        /// the change flag that matches the edited property's label, clearing the StyleName flag
        /// for individual style properties. Footers are copied from the hidden cell to the editing
        /// cells at once; other areas are committed through SetHeaderSelectionRange.
        /// </summary>
        private void PropertyGrid1_PropertyValueChanged(object sender, System.Windows.Forms.PropertyValueChangedEventArgs e)
        {
            m_blnChange = true;
            if (m_ranOnceRange == null)
				m_ranOnceRange = CurrentSpreadSelection;
            applyButton.Enabled = true;

			// Clearing Text puts the placeholder in the active editing cell, and for footers also
			// in the object shown in the grid.
			if (e.ChangedItem.Label == "Text")
			{
				if (e.ChangedItem.Value == null || e.ChangedItem.Value.ToString() == "")
				{
					editSpread.ActiveSheet.Cells[editSpread.ActiveSheet.ActiveRowIndex, editSpread.ActiveSheet.ActiveColumnIndex].Text = m_BlankText;
					if (this.m_type == HeaderEditType.Footer)
					{
						try
						{
							Cell oCell = (Cell)propertyGrid.SelectedObject;
							if (oCell != null)
							{
								oCell.Text = m_BlankText;
							}
						}
						catch (InvalidCastException)
						{
						}

					}
				}
			}
            // ParentStyleName replaces the StyleName flag, so ApplyPropsToTESpreadCell copies the
            // parent style and the other flagged properties.
            if (e.ChangedItem.Label == "ParentStyleName")
            {
                bolParentStyleNameChanged = true;
                bolStyleNameChanged = false;
            }
            else if (e.ChangedItem.Label == "StyleName")
            {
                bolStyleNameChanged = true;
            }
            else if (e.ChangedItem.Label == "BackColor")
            {
                bolBackColorChanged = true;
                bolStyleNameChanged = false;
            }
            else if (e.ChangedItem.Label == "Border" || e.ChangedItem.Label == "Bottom" || e.ChangedItem.Label == "Top" || e.ChangedItem.Label == "Left" || e.ChangedItem.Label == "Right" || e.ChangedItem.Label == "Highlight" || e.ChangedItem.Label == "Shadow" || e.ChangedItem.Label == "Thickness" || e.ChangedItem.Label == "Type")
            {
                // Sub-properties of a border (sides, colors, thickness, type) show their own
                // labels and count as a border change.
                bolBorderChanged = true;
                bolStyleNameChanged = false;
            }
            else if (e.ChangedItem.Label == "CellType" || e.ChangedItem.Parent.Label == "CellType")
            {
                bolCellTypeChanged = true;
                bolStyleNameChanged = false;
            }
            else if (e.ChangedItem.Label == "ColumnSpan")
            {
                bolColumnSpanChanged = true;
                bolStyleNameChanged = false;
            }
            else if (e.ChangedItem.Label == "Editor")
            {
                bolEditorChanged = true;
                bolStyleNameChanged = false;
            }
            else if (e.ChangedItem.Label == "Font" || e.ChangedItem.Label == "Bold" || e.ChangedItem.Label == "Underline" || e.ChangedItem.Label == "Italic" || e.ChangedItem.Label == "Strikeout" || e.ChangedItem.Label == "Name" || e.ChangedItem.Label == "Size" || e.ChangedItem.Label == "Unit")
            {
                // Font sub-properties show their own labels (Bold, Name, Size and others) and
                // count as a font change.
                bolFontChanged = true;
                bolStyleNameChanged = false;
            }
            else if (e.ChangedItem.Label == "ForeColor")
            {
                bolForeColorChanged = true;
                bolStyleNameChanged = false;
            }
            else if (e.ChangedItem.Label == "Formatter")
            {
                bolFormatterChanged = true;
                bolStyleNameChanged = false;
            }
            else if (e.ChangedItem.Label == "Formula")
            {
                bolFormulaChanged = true;
            }
            else if (e.ChangedItem.Label == "HorizontalAlignment")
            {
                bolHorizontalAlignmentChanged = true;
                bolStyleNameChanged = false;
            }
            else if (e.ChangedItem.Label == "Locked")
            {
                bolLockedChanged = true;
                bolStyleNameChanged = false;
            }
            else if (e.ChangedItem.Label == "Note")
            {
                bolNoteChanged = true;
            }
            else if (e.ChangedItem.Label == "Renderer")
            {
                bolRendererChanged = true;
                bolStyleNameChanged = false;
            }
            else if (e.ChangedItem.Label == "RowSpan")
            {
                bolRowSpanChanged = true;
            }
            else if (e.ChangedItem.Label == "Tag")
            {
                bolTagChanged = true;
            }
            else if (e.ChangedItem.Label == "VerticalAlignment")
            {
                bolVerticalAlignmentChanged = true;
                bolStyleNameChanged = false;
            }
            else if (e.ChangedItem.Label == "TabStop")
            {
                bolTabStopChanged = true;
                bolStyleNameChanged = false;
            }
            else if (e.ChangedItem.Label == "NoteIndicatorColor")
            {
                bolNoteIndicatorColorChanged = true;
                bolStyleNameChanged = false;
            }
            else if (e.ChangedItem.Label == "ImeMode")
			{
				bolImeModeChanged = true;
			}
			else if (e.ChangedItem.Label == "ImeSentenceMode")
			{
				bolImeSentenceModeChanged = true;
			}
			else if (e.ChangedItem.Label == "InputScope")
			{
				bolInputScopeChanged = true;
			}
			else if (e.ChangedItem.Label == "NoteStyle")
            {
                // a sticky note cannot be used here, so revert to the previous value
                if (((Cell)propertyGrid.SelectedObject).NoteStyle == NoteStyle.StickyNote)
                {
                    Cell c = (Cell)propertyGrid.SelectedObject;
                    c.NoteStyle = (NoteStyle)e.OldValue;
                }
                else
                {
                    bolNoteStyleChanged = true;
                    bolStyleNameChanged = false;
                }
            }
            else if (e.ChangedItem.Label == "AggregationFormatString")
            {
                bolAggregationFormatStringChanged = true;
                bolStyleNameChanged = false;
            }
            else if (e.ChangedItem.Label == "AggregationType")
            {
                bolAggregationTypeChanged = true;
                bolStyleNameChanged = false;
            }
            else if (e.ChangedItem.Label == "LockBackColor")
            {
                ((Cell)this.propertyGrid.SelectedObject).LockBackColor = (Color)e.OldValue;
            }
            else if (e.ChangedItem.Label == "LockForeColor")
            {
                ((Cell)this.propertyGrid.SelectedObject).LockForeColor = (Color)e.OldValue;
            }
            else if (e.ChangedItem.Label == "LockFont")
            {
                ((Cell)this.propertyGrid.SelectedObject).LockFont = (Font)e.OldValue;
            }
            // This check and the label checks below are separate if statements, so they run even
            // when a branch of the chain above matched.
            if (e.ChangedItem.Label == "VisualStyles")
            {
                bolVisualStyleChanged = true;
                bolStyleNameChanged = false;
            }
            // Height and Width, as sub-properties of the indicator size, count as an indicator
            // size change.
            if (e.ChangedItem.Label == "NoteIndicatorSize" || e.ChangedItem.Label == "Height" || e.ChangedItem.Label == "Width")
            {
                bolNoteIndicatorSizeChanged = true;
            }
            if (e.ChangedItem.Label == "TextIndent")
            {
                bolTextIndentChanged = true;
            }
            if (e.ChangedItem.Label == "NoteIndicatorPosition")
            {
                bolNoteIndicatorPositionChanged = true;
            }

			FarPoint.Win.Spread.Model.CellRange oRange = CurrentSpreadSelection;
            // Footer edits were made on the hidden cell, so they are copied to the editing cells
            // and the flags are cleared right away, without going through m_ranOnceRange.
            if (m_type == HeaderEditType.Footer)
            {
                int row = oRange.Row;
                int col = oRange.Column;
                int rowSpan = oRange.RowCount;
                int colSpan = oRange.ColumnCount;
                for (int r = row; r < row + rowSpan; r++)
                {
                    for (int c = col; c < col + colSpan; c++)
                    {
						FarPoint.Win.Spread.Cell HiddenSpreadCell = this.hiddenSpread.ActiveSheet.ColumnFooter.Cells[indexScrollBar.Minimum + r, numberScrollBar.Minimum + c];
                        FarPoint.Win.Spread.Cell FPSCell = editSpread.ActiveSheet.Cells[r, c];
                        ApplyPropsToTESpreadCell(FPSCell, HiddenSpreadCell, false);
                    }
                }
                SetChangeFlags(false);
                CopyHeaderCellProperties(this.propertyGrid.SelectedObject, true);
                return;
            }

            // Other areas commit m_ranOnceRange here; since that is set above, this call commits
            // and returns without reselecting.
            SetHeaderSelectionRange(oRange);
        }

        /// <summary>
        /// Applies the size box to every selected editing column (Row) or row (other types), then
        /// marks a pending change. Unparsable text is read as 0 and that size is applied; a size
        /// the sheet rejects shows an out-of-range message.
        /// </summary>
        private void SizeTextBox_TextChanged(object sender, EventArgs e)
        {
            if (m_updatingSize)
            {
                return;
            }
            try
            {
                FarPoint.Win.Spread.Model.CellRange selection = CurrentSpreadSelection;
                float size = 0f;
                float.TryParse(((TextBox)sender).Text, out size);
                if (m_type == HeaderEditType.Row)
                {
                    editSpread.ActiveSheet.Columns[selection.Column, selection.Column + selection.ColumnCount - 1].Width = size;
                }
                else
                {
                    editSpread.ActiveSheet.Rows[selection.Row, selection.Row + selection.RowCount - 1].Height = size;
                }
                m_blnChange = true;
                if (m_ranOnceRange == null)
                {
                    m_ranOnceRange = CurrentSpreadSelection;
                }
                applyButton.Enabled = true;
            }
            catch (InvalidCastException)
            {
                MessageBox.Show(resapp.GetString("OnlyNumbersWarning"), resapp.GetString("InvalidValueTitle"));
                ((TextBox)sender).SelectAll();
                ((TextBox)sender).Focus();
            }
            catch (ArgumentOutOfRangeException)
            {
                if (m_type == HeaderEditType.Row)
                {
                    MessageBox.Show(resapp.GetString("WidthOutOfRange"), resapp.GetString("InvalidValueTitle"));
                }
                else
                {
                    MessageBox.Show(resapp.GetString("HeightOutOfRange"), resapp.GetString("InvalidValueTitle"));
                }
            }
        }

        // commit pending changes and show the selected cells in the property grid
        private void SetHeaderSelectionRange(FarPoint.Win.Spread.Model.CellRange range)
        {
            // A pending m_ranOnceRange is committed to the hidden sheet first; because unwarned
            // ManageChanges returns false, the method then stops and leaves the grid as it is.
            // Otherwise it shows the range's cell, or a wrapper for several cells, in the grid,
            // using hidden footer cells for footers.
            if (m_ranOnceRange != null && !ManageChanges(m_ranOnceRange, false, m_blnChange))
            {
                return;
            }
            int beginRow = range.Row;
            int beginColumn = range.Column;
            int endRow = beginRow + range.RowCount - 1;
            int endColumn = beginColumn + range.ColumnCount - 1;
            Cell cell = editSpread.ActiveSheet.Cells[beginRow, beginColumn, endRow, endColumn];
            if (m_type == HeaderEditType.Footer)
            {
                cell = hiddenSpread.ActiveSheet.ColumnFooter.Cells[indexScrollBar.Minimum + beginRow, numberScrollBar.Minimum + beginColumn];
            }
            if (range.RowCount > 1 || range.ColumnCount > 1)
            {
                if (m_type == HeaderEditType.Footer)
                {
                    cell = GetWrappedCell(hiddenSpread.ActiveSheet.ColumnFooter.Cells[indexScrollBar.Minimum + range.Row, numberScrollBar.Minimum + range.Column, indexScrollBar.Minimum + range.Row + range.RowCount - 1, numberScrollBar.Minimum + range.Column + range.ColumnCount - 1]);
                }
                else
                {
                    cell = GetWrappedCell(editSpread.ActiveSheet.Cells[range.Row, range.Column, range.Row + range.RowCount - 1, range.Column + range.ColumnCount - 1]);
                }
            }
            MoveFarCellToSpreadControls(range);
            // The grid is cleared before the new object is set, so it rebuilds its view even when
            // the same cell is selected again.
            propertyGrid.SelectedObject = null;
            propertyGrid.SelectedObject = cell;
        }

        // show the size of the selected header rows or columns; blank sizes show -1
        private void MoveFarCellToSpreadControls(FarPoint.Win.Spread.Model.CellRange range)
        {
            // Shows in the size box the common width (Row) or height (other types) of the hidden
            // header columns or rows at the range's positions, or -1 when they differ. Example:
            // heights 20 and 20 give "20", while 20 and 25 give "-1".
            bool updatingSize = m_updatingSize;
            m_updatingSize = true;
            try
            {
                int beginRow = range.Row;
                int beginColumn = range.Column;
                int endRow = beginRow + range.RowCount - 1;
                int endColumn = beginColumn + range.ColumnCount - 1;

                float width = -1;
                if (this.m_type == HeaderEditType.Row)
                {
                    Columns columns = hiddenSpread.ActiveSheet.RowHeader.Columns;
                    width = columns[beginColumn].Width;
                    for (int c = beginColumn + 1; c <= endColumn; c++)
                    {
                        if (columns[c].Width != width)
                        {
                            width = -1;
                            break;
                        }
                    }
                }
                else
                {
                    Rows rows = (this.m_type == HeaderEditType.Column)
                        ? hiddenSpread.ActiveSheet.ColumnHeader.Rows
                        : hiddenSpread.ActiveSheet.ColumnFooter.Rows;
                    width = rows[beginRow].Height;
                    for (int r = beginRow + 1; r <= endRow; r++)
                    {
                        if (rows[r].Height != width)
                        {
                            width = -1;
                            break;
                        }
                    }
                }

                this.sizeTextBox.Text = width.ToString();
            }
            finally
            {
                // The previous value is restored rather than cleared, so a nested call leaves the
                // outer guard in place.
                m_updatingSize = updatingSize;
            }
		}

        /// <summary>
        /// Commits and shows the clicked selection, then moves the scroll bars to the clicked cell;
        /// events are not suspended here, so their ValueChanged handlers run as well.
        /// </summary>
        void RalraNo1_CellClick(object sender, CellClickEventArgs e)
        {
			SetHeaderSelectionRange(CurrentSpreadSelection);
			if (m_type == HeaderEditType.Row)
			{
				numberScrollBar.Value = numberScrollBar.Minimum + e.Row;
				indexScrollBar.Value = indexScrollBar.Minimum + e.Column;
			}
			else
			{
				numberScrollBar.Value = numberScrollBar.Minimum + e.Column;
				indexScrollBar.Value = indexScrollBar.Minimum + e.Row;
			}
		}

        /// <summary>
        /// Commits pending edits and shows the new selection, then updates the scroll bars and
        /// number box with events suspended, and finally the index box.
        /// </summary>
        void RalraNo1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            FarPoint.Win.Spread.Model.CellRange selection = CurrentSpreadSelection;
            SetHeaderSelectionRange(selection);
            SetHeaderRange(selection);
            FarPoint.Win.Spread.Model.CellRange newSelection = CurrentSpreadSelection;
            ShowCurrentRange(newSelection);
        }

        /// <summary>
        /// Writes the index box from the selection's index axis plus the index Minimum. Example:
        /// Minimum 0 with a Column selection of rows 1 to 2 gives "1:2".
        /// </summary>
        private void ShowCurrentRange(FarPoint.Win.Spread.Model.CellRange selection)
        {
            if (m_type == HeaderEditType.Row)
            {
                if (selection.ColumnCount == 1)
                {
                    this.indexTextBox.Text = ((indexScrollBar.Minimum) + selection.Column).ToString();
                }
                else
                {
                    this.indexTextBox.Text = string.Format("{0}:{1}", ((indexScrollBar.Minimum) + selection.Column).ToString(), ((indexScrollBar.Minimum) + selection.Column + selection.ColumnCount - 1).ToString());
                }
            }
            else
            {
                if (selection.RowCount == 1)
                {
                    this.indexTextBox.Text = ((indexScrollBar.Minimum) + selection.Row).ToString();
                }
                else
                {
                    this.indexTextBox.Text = string.Format("{0}:{1}", ((indexScrollBar.Minimum) + selection.Row).ToString(), ((indexScrollBar.Minimum) + selection.Row + selection.RowCount - 1).ToString());
                }
            }
        }

        /// <summary>
        /// Always prompts, even with nothing pending; Apply is disabled afterwards even when the
        /// prompt was cancelled.
        /// </summary>
        private void HeaderApplyBtn_Click(System.Object sender, System.EventArgs e)
        {
            ManageChanges(CurrentSpreadSelection, true, true);
			applyButton.Enabled = false;
        }

        private void HeaderNumberSpin_KeyDown(System.Object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Up and Down step the number scroll bar within its range, which runs its ValueChanged
            // handler.
            if (e.KeyCode == Keys.Up)
            {
                numberScrollBar.Value = System.Math.Min(numberScrollBar.Value + 1, numberScrollBar.Maximum);
            }
            else if (e.KeyCode == Keys.Down)
            {
                numberScrollBar.Value = System.Math.Max(numberScrollBar.Value - 1, numberScrollBar.Minimum);
            }
        }

        private void IndexTextBox_KeyDown(System.Object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Up and Down step the index scroll bar within its range.
            if (e.KeyCode == Keys.Up)
            {
                indexScrollBar.Value = System.Math.Min(indexScrollBar.Value + 1, indexScrollBar.Maximum);
            }
            else if (e.KeyCode == Keys.Down)
            {
                indexScrollBar.Value = System.Math.Max(indexScrollBar.Value - 1, indexScrollBar.Minimum);
            }
        }

        /// <summary>
        /// Each finished cell edit is marked pending and copied at once into the hidden sheet, with
        /// copybasic false so placeholder text stays. For footers, empty text first becomes the
        /// placeholder, and the hidden footer cell at the scroll-bar position is synced with the
        /// editing cell.
        /// </summary>
        private void RalraNo1_EditModeOff(object sender, System.EventArgs e)
        {
			m_blnChange = true;
			if (m_ranOnceRange == null)
				m_ranOnceRange = CurrentSpreadSelection;
			applyButton.Enabled = true;

            if (m_type == HeaderEditType.Footer)
            {
                FarPoint.Win.Spread.Cell cellHiddenSpread = this.editSpread.ActiveSheet.ActiveCell;
                if (cellHiddenSpread.Text == "")
                {
                    cellHiddenSpread.Text = m_BlankText;
                }

                Cell cell = this.hiddenSpread.ActiveSheet.ColumnFooter.Cells[indexScrollBar.Value, numberScrollBar.Value];
                if (cell.Text != cellHiddenSpread.Text)
                {
                    cell.Text = cellHiddenSpread.Text;
                }
                // The editing cell takes back the hidden cell's text, since setting a footer's
                // text can leave it with different text.
                if (cell.Text.Length != 0)
                {
                    cellHiddenSpread.Text = cell.Text;
                }
            }
            // apply the change right away, without waiting for Apply or OK
            ApplyFarHeaderOnChangeTo(this.editSpread.ActiveSheet.ActiveRowIndex, this.editSpread.ActiveSheet.ActiveColumnIndex, 1, 1, false);
        }

        private void RalraNo1_F1KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // F1 in the editing spread is marked handled and opens a fixed help topic, even for
            // footers.
            if (e.KeyCode == Keys.F1)
            {
                e.Handled = true;
				HeaderEditForm.DisplayHelp(this, "SDHeaderEditor.html");
            }
        }

        /// <summary>
        /// Unhooks the footer edit handler and passes false to CopyHeaderCellProperties, which
        /// makes the Lock properties, and for footers Text, editable again.
        /// </summary>
        private void HeaderEditForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (this.m_type == HeaderEditType.Footer)
            {
                editSpread.EditModeStarting -= RalraNo1_EditModeStarting;
            }
            CopyHeaderCellProperties(propertyGrid.SelectedObject, false);
        }

        /// <summary>
        /// Header area the form edits; Row swaps the number and index axes compared with Column and
        /// Footer.
        /// </summary>
        public enum HeaderEditType
        {
            Row = 0,
            Column = 1,
            Footer = 2,
        }
	}
}
