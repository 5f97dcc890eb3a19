/*
 * Implements a dialog that edits the row header, column header or column footer cells of a RalraNo
 * control's active sheet. On load the parent sheet is copied into the invisible HiddenSpread, and
 * RefreshCell paints each header cell of that copy into the visible grid RalraNo1, whose selection
 * drives PropertyGrid1, the two spin scroll bars and their labels. Property-grid, in-cell and size
 * edits set ChangesMade and changedRange, and property-grid edits also set per-property _apply
 * flags. DiffRange and ApplyToSheet then copy the flagged properties and the text from RalraNo1
 * into HiddenSpread. OK or Apply runs PromptForApply; its Yes path, which OK takes without asking
 * when nothing is pending, writes HiddenSpread back into the parent through RedisplayOldState,
 * either by XML round trip or by reassigning header models.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Diagnostics;
using System.Windows.Forms.Design;
using FarPoint.Win.Spread;
using System.Collections.Generic;
using FarPoint.Win.Spread.CellType;
using Microsoft.Win32;
using MemoryStream = System.IO.MemoryStream;

namespace FarPoint.Win.Spread.Design
{

	/// <summary>
	/// This class opens a form used in the IDE at design time.
	/// </summary>
    public class HeaderEditForm : System.Windows.Forms.Form
	{
		#region Enums
		/// <summary>
		/// Selects which header area is edited. Row maps grid rows to sheet rows and grid columns
		/// to row-header columns. Column and Footer map grid columns to sheet columns and grid rows
		/// to header or footer rows.
		/// </summary>
		public enum HeaderEditType
		{
			/// <summary>
			/// The row editor type
			/// </summary>
			Row,
			/// <summary>
			/// The column editor type
			/// </summary>
			Column,
			/// <summary>
			/// The footer editor type
			/// </summary>
			Footer
		}
		#endregion
		#region attributes

		/// <summary>
		/// Name of each parent sheet, stored by index by the constructors; RedisplayOldState
		/// assigns them back to ParentSpread.Sheets after reloading the active sheet.
		/// </summary>
		private string[] SheetNames;
		/// <summary>
		/// True while edits exist that PromptForApply has not settled. It is set by property-grid,
		/// size and in-cell edits, and cleared by OnLoad and by PromptForApply when
		/// updateCurrentCellChanges is true. While it is true, spin moves skip RefreshCell so the
		/// pending grid contents are not repainted away.
		/// </summary>
		private bool ChangesMade = false;
		/// <summary>
		/// The control whose active sheet is edited; it is read in OnLoad and written back in
		/// RedisplayOldState.
		/// </summary>
		private RalraNo ParentSpread;
		private HeaderEditType _headerEditType = HeaderEditForm.HeaderEditType.Column;
		/// <summary>
		/// Parent sheet's SelectionPolicy captured in OnLoad and reassigned to the parent after
		/// each full XML reload in RedisplayOldState.
		/// </summary>
		private FarPoint.Win.Spread.Model.SelectionPolicy prevSelectionPolicy;
		/// <summary>
		/// Per-property dirty flags. PropertyGrid1_OnPropertyValueChanged sets the flag for each
		/// edited property, ApplyToSheet copies only flagged properties, and ResetChangesMade
		/// clears all thirty after each commit. When _applyStyleName is set, ApplyToSheet copies
		/// StyleName instead of the individual style properties, so editing a style property such
		/// as BackColor clears it.
		/// </summary>
		private bool _applyBackColor = false;
		private bool _applyStyleName = false;
		private bool _applyBorder = false;
		private bool _applyCellType = false;
		private bool _applyColumnSpan = false;
		private bool _applyEditor = false;
		private bool _applyFont = false;
		private bool _applyForeColor = false;
		private bool _applyFormatter = false;
		private bool _applyFormula = false;
		private bool _applyHorizontlAlignment = false;
		private bool _applyLocked = false;
		private bool _applyNote = false;
		private bool _applyParentStyleName = false;
		private bool _applyRenderer = false;
		private bool _applyRowSpan = false;
		private bool _applyTag = false;
		private bool _applyVerticalAlignment = false;
		private bool _applyTabStop = false;
		private bool _applyVisualStyle = false;
		private bool _applyNoteStyle = false;
		private bool _applyNoteIndicatorColor = false;
		private bool _applyAggregationFormatString = false;
		private bool _applyAggregationType = false;
		private bool _applyImeMode = false;
		private bool _applyImeSentenceMode = false;
		private bool _applyInputScope = false;
		private bool _applyNoteIndicatorSize = false;
		private bool _applyTextIndent = false;
		private bool _applyNoteIndicatorPosition = false;

		/// <summary>
		/// Placeholder text shown in grid cells whose header text is empty. PromptForApply's Yes
		/// loop and ApplyToSheet with updateAll turn it back into an empty string in HiddenSpread.
		/// </summary>
		private string _emptyValue = "<Default>";
        /// <summary>
        /// Caller's legacy flags. HiddenSpread receives them as they are, RalraNo1 receives them
        /// with IgnoreCornerScrollBarVisibility and Style added, and OnLoad tests the Style bit.
        /// </summary>
        private LegacyBehaviors _legacyBehaviors;
		#endregion
		#region constructor
        public HeaderEditForm(LegacyBehaviors legacyBehaviors)
		{
            // Must come before InitializeComponent, which reads _legacyBehaviors when it
            // constructs HiddenSpread and RalraNo1; otherwise both would be built from the field's
            // default value.
            _legacyBehaviors = legacyBehaviors;

            InitializeComponent();

            // Loads the shared string resources once; the constructors and OnLoad read titles and
            // labels from common.rm.
            if ( common.rm == null )
            {
                common.LoadResourceManagerForStrings( );
            }

		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		internal System.Windows.Forms.Label HeaderLabel1;
		internal System.Windows.Forms.Button OKButton;
		/// <summary>
		/// Hides Form.CancelButton with the button itself; InitializeComponent still assigns it to
		/// base.CancelButton, so Escape clicks it.
		/// </summary>
		internal new System.Windows.Forms.Button CancelButton;
		/// <summary>
		/// Read-only label showing the current header number or letters, or a start:end range,
		/// derived from HeaderNumberSpinScroll.
		/// </summary>
		internal System.Windows.Forms.TextBox HeaderNumberSpin;
		/// <summary>
		/// Spin for the header position: the sheet row for Row, the sheet column otherwise. Value
		/// is Minimum plus the grid index, and the Minimum to Maximum range sets how many header
		/// positions RalraNo1 shows.
		/// </summary>
		internal System.Windows.Forms.VScrollBar HeaderNumberSpinScroll;
		/// <summary>
		/// Spin for the position within the header: the row-header column for Row, the header or
		/// footer row otherwise. It uses the same Minimum offset.
		/// </summary>
		internal System.Windows.Forms.VScrollBar IndexSpinScroll;
		/// <summary>
		/// Shows the index from IndexSpinScroll, or a start:end range written by DisplayProperties.
		/// </summary>
		internal System.Windows.Forms.TextBox IndexTextBox;
		internal System.Windows.Forms.Label IndexLabel;
		/// <summary>
		/// Shows the shared width (Row) or height (Column, Footer) of the selected header lines, or
		/// -1 when they differ; typing into it resizes the selection.
		/// </summary>
		internal System.Windows.Forms.TextBox SizeTextBox;
		internal System.Windows.Forms.Label SizeLabel;
		/// <summary>
		/// Invisible working copy of the parent's active sheet. Edits are committed into its header
		/// cells, and RedisplayOldState copies it back to the parent.
		/// </summary>
		internal RalraNo HiddenSpread;
		internal SheetView sheetView1;
		internal System.Windows.Forms.Button ApplyButton;
		internal System.Windows.Forms.Button Helpbtn;
		internal System.Windows.Forms.ContextMenuStrip ContextMenuStrip1;
		internal System.Windows.Forms.ToolStripMenuItem ToolStripMenuItem1;
		internal System.Windows.Forms.Panel Panel1;
		/// <summary>
		/// Visible grid with one cell per header cell. It displays HiddenSpread's header cells, and
		/// its selection feeds PropertyGrid1.
		/// </summary>
		internal RalraNo RalraNo1;
		internal SheetView sheetView2;
		/// <summary>
		/// Edits the selected Cell, or a wrapper when several cells are selected; its
		/// PropertyValueChanged handler records which properties changed.
		/// </summary>
		internal System.Windows.Forms.PropertyGrid PropertyGrid1;
		internal System.Windows.Forms.Splitter Splitter1;

		//Required by the Windows Form Designer
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Re-entry guard set while AdjustSpread writes the spin Values, so the spins' ValueChanged
		/// handlers return at once.
		/// </summary>
		private bool IsChanged = false;
		/// <summary>
		/// ContextMenuStrip of each chart on the parent sheet, saved before the XML reload and
		/// reassigned by position afterwards.
		/// </summary>
		private ArrayList savedChartMenus = new ArrayList();
		/// <summary>
		/// Viewport layout of the parent sheet, captured by SetViewportInformationFrom and replayed
		/// by ResumeViewportInformationFrom around the reload. The four lists are parallel by
		/// viewport index and start out null.
		/// </summary>
		private ArrayList savedLeftViewportSplits;
		private ArrayList savedPreferredColumnWidths;
		private ArrayList savedPreferredRowHeights;
		private ArrayList savedTopRowViewportSplits;
		private int savedLeftViewportSplitCount;
		private int savedTopViewportSplitCount;
		/// <summary>
		/// True while DisplaySize writes SizeTextBox, so SizeTextBox_TextChanged does not treat
		/// that text as a user resize.
		/// </summary>
		private bool updatingSizeText = false;
		/// <summary>
		/// Selection captured at the first edit since the last commit. UpdateHeaderDisplay commits
		/// it before another selection is bound, and PromptForApply clears it.
		/// </summary>
		private FarPoint.Win.Spread.Model.CellRange changedRange = null;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{
			this.HeaderLabel1 = new System.Windows.Forms.Label( );
			this.Closing += new System.ComponentModel.CancelEventHandler( this.HeaderEditForm_Closing );
			this.OKButton = new System.Windows.Forms.Button( );
			this.OKButton.Click += new System.EventHandler( this.OKButton_Click );
			this.CancelButton = new System.Windows.Forms.Button( );
			this.CancelButton.Click += new System.EventHandler( this.CancelButton_Click );
			this.HeaderNumberSpin = new System.Windows.Forms.TextBox( );
			this.HeaderNumberSpin.KeyDown += new System.Windows.Forms.KeyEventHandler( this.HeaderNumberSpin_KeyDown );
			this.HeaderNumberSpinScroll = new System.Windows.Forms.VScrollBar( );
			this.HeaderNumberSpinScroll.ValueChanged += new System.EventHandler( this.HeaderNumberSpinScroll_OnValueChanged );
			this.ContextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip( );
			this.ToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem( );
			this.IndexSpinScroll = new System.Windows.Forms.VScrollBar( );
			this.IndexSpinScroll.ValueChanged += new System.EventHandler( this.IndexSpinScroll_OnValueChanged );
			this.IndexTextBox = new System.Windows.Forms.TextBox( );
			this.IndexTextBox.TextChanged += new System.EventHandler( this.IndexTextBox_TextChanged );
			this.IndexTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler( this.IndexTextBox_KeyDown );
			this.IndexLabel = new System.Windows.Forms.Label( );
			this.SizeTextBox = new System.Windows.Forms.TextBox( );
			this.SizeTextBox.TextChanged += new System.EventHandler( this.SizeTextBox_TextChanged );
			this.SizeLabel = new System.Windows.Forms.Label( );
			this.HiddenSpread = new RalraNo(_legacyBehaviors);
            this.sheetView1 = new SheetView(this.HiddenSpread);
			this.ApplyButton = new System.Windows.Forms.Button( );
			this.ApplyButton.Click += new System.EventHandler(this.ApplyButton_Click);
			this.Helpbtn = new System.Windows.Forms.Button( );
			this.Helpbtn.Click += new System.EventHandler( this.Helpbtn_Click );
			this.Panel1 = new System.Windows.Forms.Panel( );
			this.RalraNo1 = new RalraNo(_legacyBehaviors | LegacyBehaviors.IgnoreCornerScrollBarVisibility | LegacyBehaviors.Style);
			this.RalraNo1.CellClick += new FarPoint.Win.Spread.CellClickEventHandler( this.RalraNo1_CellClick );
			this.RalraNo1.SelectionChanged += new FarPoint.Win.Spread.SelectionChangedEventHandler( this.RalraNo1_SelectionChanged );
			this.RalraNo1.EditModeOff += new System.EventHandler( this.RalraNo1_OnEditChanged );
			this.RalraNo1.KeyDown += new System.Windows.Forms.KeyEventHandler( this.RalraNo1_KeyDown );
			this.sheetView2 = new SheetView();
			this.Splitter1 = new System.Windows.Forms.Splitter( );
			this.PropertyGrid1 = new System.Windows.Forms.PropertyGrid( );
			this.PropertyGrid1.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler( this.PropertyGrid1_OnPropertyValueChanged );
			((System.ComponentModel.ISupportInitialize) (this.HiddenSpread)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sheetView1)).BeginInit();
			this.Panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize) (this.RalraNo1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sheetView2)).BeginInit();
			this.SuspendLayout();

			this.HeaderLabel1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.HeaderLabel1.Location = new System.Drawing.Point(5, 3);
			this.HeaderLabel1.Name = "HeaderLabel1";
			this.HeaderLabel1.Size = new System.Drawing.Size(293, 22);
			this.HeaderLabel1.TabIndex = 4;
			this.HeaderLabel1.Text = "Apply to &Column";
			this.HeaderLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.OKButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.OKButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.OKButton.Location = new System.Drawing.Point(53, 414);
			this.OKButton.Name = "HeaderOKBtn";
			this.OKButton.Size = new System.Drawing.Size(88, 27);
			this.OKButton.TabIndex = 15;
			this.OKButton.Text = "OK";
			this.CancelButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CancelButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.CancelButton.Location = new System.Drawing.Point(145, 414);
			this.CancelButton.Name = "HeaderCancelBtn";
			this.CancelButton.Size = new System.Drawing.Size(88, 27);
			this.CancelButton.TabIndex = 16;
			this.CancelButton.Text = "Cancel";
			this.HeaderNumberSpin.Location = new System.Drawing.Point(304, 4);
			this.HeaderNumberSpin.Name = "HeaderNumberSpin";
			this.HeaderNumberSpin.Size = new System.Drawing.Size(67, 20);
			this.HeaderNumberSpin.TabIndex = 5;
			this.HeaderNumberSpin.Text = "";
			this.HeaderNumberSpinScroll.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.HeaderNumberSpinScroll.LargeChange = 1;
			this.HeaderNumberSpinScroll.Location = new System.Drawing.Point(372, 2);
			this.HeaderNumberSpinScroll.Name = "HeaderNumberSpinScroll";
			this.HeaderNumberSpinScroll.Size = new System.Drawing.Size(13, 25);
			this.HeaderNumberSpinScroll.TabIndex = 6;
			this.ContextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { ToolStripMenuItem1});
			this.ToolStripMenuItem1.Text = "Reset Selected Property";
			this.IndexSpinScroll.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.IndexSpinScroll.LargeChange = 1;
			this.IndexSpinScroll.Location = new System.Drawing.Point(358, 30);
			this.IndexSpinScroll.Name = "IndexSpinScroll";
			this.IndexSpinScroll.Size = new System.Drawing.Size(13, 18);
			this.IndexSpinScroll.TabIndex = 9;
			this.IndexTextBox.Location = new System.Drawing.Point(304, 29);
			this.IndexTextBox.Name = "IndexTextBox";
			this.IndexTextBox.Size = new System.Drawing.Size(67, 20);
			this.IndexTextBox.TabIndex = 8;
			this.IndexTextBox.Text = "";
			this.IndexLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.IndexLabel.Location = new System.Drawing.Point(5, 29);
			this.IndexLabel.Name = "IndexLabel";
			this.IndexLabel.Size = new System.Drawing.Size(293, 22);
			this.IndexLabel.TabIndex = 7;
			this.IndexLabel.Text = "&Row index within column";
			this.IndexLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.SizeTextBox.Location = new System.Drawing.Point(164, 53);
			this.SizeTextBox.Name = "SizeTextBox";
			this.SizeTextBox.Size = new System.Drawing.Size(67, 20);
			this.SizeTextBox.TabIndex = 11;
			this.SizeTextBox.Text = "";
			this.SizeLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.SizeLabel.Location = new System.Drawing.Point(45, 53);
			this.SizeLabel.Name = "SizeLabel";
			this.SizeLabel.Size = new System.Drawing.Size(120, 22);
			this.SizeLabel.TabIndex = 10;
			this.SizeLabel.Text = "&Height";
			this.SizeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.HiddenSpread.AccessibleDescription = "";
			this.HiddenSpread.AllowUserFormulas = true;
			this.HiddenSpread.Location = new System.Drawing.Point(7, 411);
			this.HiddenSpread.Name = "HiddenSpread";
            this.HiddenSpread.Sheets.AddRange(new SheetView[] { this.sheetView1});
			this.HiddenSpread.Size = new System.Drawing.Size(105, 32);
			this.HiddenSpread.TabIndex = 12;
			this.HiddenSpread.Visible = false;
			this.sheetView1.Reset();
			this.sheetView1.SheetName = "Sheet1";
			this.sheetView1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
			this.sheetView1.ColumnHeader.DefaultStyleName = "";
			this.sheetView1.PrintInfo.ZoomFactor = 1f;
			this.sheetView1.RowHeader.DefaultStyleName = "";
			this.sheetView1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
			this.ApplyButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.ApplyButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.ApplyButton.Location = new System.Drawing.Point(237, 414);
			this.ApplyButton.Name = "HeaderApplyBtn";
			this.ApplyButton.Size = new System.Drawing.Size(88, 27);
			this.ApplyButton.TabIndex = 17;
			this.ApplyButton.Text = "Apply";
			this.Helpbtn.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.Helpbtn.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.Helpbtn.Location = new System.Drawing.Point(329, 414);
			this.Helpbtn.Name = "HeaderHelpBtn";
			this.Helpbtn.Size = new System.Drawing.Size(88, 27);
			this.Helpbtn.TabIndex = 18;
			this.Helpbtn.Text = "Help";
			this.Panel1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.Panel1.Controls.Add(this.RalraNo1);
			this.Panel1.Controls.Add(this.Splitter1);
			this.Panel1.Controls.Add(this.PropertyGrid1);
			this.Panel1.Location = new System.Drawing.Point(0, 88);
			this.Panel1.Name = "Panel1";
			this.Panel1.Size = new System.Drawing.Size(424, 320);
			this.Panel1.TabIndex = 14;
			this.RalraNo1.About = "3.0.1005.2002";
			this.RalraNo1.AccessibleDescription = "";
			this.RalraNo1.AutoClipboard = false;
			this.RalraNo1.ColumnSplitBoxPolicy = FarPoint.Win.Spread.SplitBoxPolicy.Never;
			this.RalraNo1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.RalraNo1.HorizontalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded;
			this.RalraNo1.Name = "RalraNo1";
			this.RalraNo1.RowSplitBoxPolicy = FarPoint.Win.Spread.SplitBoxPolicy.Never;
			this.RalraNo1.Sheets.AddRange(new SheetView[] { this.sheetView2});
			this.RalraNo1.Size = new System.Drawing.Size(424, 109);
			this.RalraNo1.TabIndex = 2;
			this.RalraNo1.VerticalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded;
			this.sheetView2.Reset();
			this.sheetView2.SheetName = "Sheet1";
			this.sheetView2.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
			this.sheetView2.ColumnCount = 1;
			this.sheetView2.RowCount = 1;
			this.sheetView2.ColumnHeader.Visible = false;
			this.sheetView2.PrintInfo.ZoomFactor = 1f;
			this.sheetView2.RowHeader.Visible = false;
			this.sheetView2.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
			this.Splitter1.Cursor = System.Windows.Forms.Cursors.HSplit;
			this.Splitter1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.Splitter1.Location = new System.Drawing.Point(0, 109);
			this.Splitter1.Name = "Splitter1";
			this.Splitter1.Size = new System.Drawing.Size(424, 3);
			this.Splitter1.TabIndex = 5;
			this.Splitter1.TabStop = false;
			this.PropertyGrid1.CommandsVisibleIfAvailable = true;
			this.PropertyGrid1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.PropertyGrid1.LargeButtons = false;
			this.PropertyGrid1.LineColor = System.Drawing.SystemColors.ScrollBar;
			this.PropertyGrid1.Location = new System.Drawing.Point(0, 112);
			this.PropertyGrid1.Name = "PropertyGrid1";
            this.PropertyGrid1.PropertySort = PropertySort.Alphabetical;
			this.PropertyGrid1.Size = new System.Drawing.Size(424, 208);
			this.PropertyGrid1.TabIndex = 3;
			this.PropertyGrid1.Text = "PropertyGrid1";
			this.PropertyGrid1.ToolbarVisible = false;
			this.PropertyGrid1.ViewBackColor = System.Drawing.SystemColors.Window;
			this.PropertyGrid1.ViewForeColor = System.Drawing.SystemColors.WindowText;
			this.AcceptButton = this.OKButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			base.CancelButton = this.CancelButton;
			this.ClientSize = new System.Drawing.Size(424, 447);
			this.Controls.AddRange(new System.Windows.Forms.Control[] { this.Panel1, this.Helpbtn, this.ApplyButton, this.SizeTextBox, this.SizeLabel, this.IndexSpinScroll, this.IndexTextBox, this.IndexLabel, this.HeaderNumberSpinScroll, this.HeaderNumberSpin, this.CancelButton, this.OKButton, this.HeaderLabel1, this.HiddenSpread});
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(400, 400);
			this.Name = "HeaderEditForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Header Editor";
			((System.ComponentModel.ISupportInitialize) (this.HiddenSpread)).EndInit();
			((System.ComponentModel.ISupportInitialize) (this.sheetView1)).EndInit();
			this.Panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize) (this.RalraNo1)).EndInit();
			((System.ComponentModel.ISupportInitialize) (this.sheetView2)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		/// <summary>
        /// HeaderEditForm class constructor.
		/// </summary>
		/// <param name="spread">RalraNo object.</param>
		/// <param name="isRow">if set to <c>true</c> [is row].</param>
		public HeaderEditForm(RalraNo spread, bool isRow)
            : this(spread.LegacyBehaviors)
		{
			this.ParentSpread = spread;
			// This overload only chooses between Row and Column; a footer editor needs the
			// HeaderEditType overload.
			if (isRow)
			{
				this._headerEditType = HeaderEditForm.HeaderEditType.Row;
			}
			else
			{
				this._headerEditType = HeaderEditForm.HeaderEditType.Column;
			}
			// Records each sheet's name by index for RedisplayOldState, which reassigns them after
			// reloading the parent sheet.
			this.SheetNames = new string[this.ParentSpread.Sheets.Count + 1];
			int i = 0;
			for (i = 0; i <= this.ParentSpread.Sheets.Count - 1; i++)
			{
				this.SheetNames[i] = Convert.ToString(this.ParentSpread.Sheets[i].SheetName);
			}
			// The grid follows the parent's right-to-left layout.
			this.RalraNo1.RightToLeft = spread.RightToLeft;
            // Names the grid's only sheet with the prefix plus the first 8 hex digits of a new
            // GUID, so each form gets a distinct name.
            string sheetName = "HeaderEditForm" + System.Guid.NewGuid().ToString("N").Substring(0, 8);
            this.RalraNo1.Sheets[0].SheetName = sheetName;
            // Registers CellDescriptionProvider.Instance for the Cell type, so TypeDescriptor
            // queries on Cell, such as those made by PropertyGrid1 and ToggleReadOnly, go through
            // that provider.
            System.ComponentModel.TypeDescriptor.AddProvider(CellDescriptionProvider.Instance, typeof(Cell));
            // rename control name so the primary spread is not changed.
            RalraNo1.Name = "Header_EditForm_OneCell_Spread";
		}

		/// <summary>
		/// HeaderEditForm class constructor.
		/// </summary>
		/// <param name="spread">RalraNo object.</param>
		/// <param name="editType">Type of the header edit.</param>
		public HeaderEditForm(RalraNo spread, HeaderEditForm.HeaderEditType editType)
            : this(spread.LegacyBehaviors)
        {
			this.ParentSpread = spread;
			this._headerEditType = editType;
			this.SheetNames = new string[this.ParentSpread.Sheets.Count + 1];
			int i = 0;
			for (i = 0; i <= this.ParentSpread.Sheets.Count - 1; i++)
			{
				this.SheetNames[i] = Convert.ToString(this.ParentSpread.Sheets[i].SheetName);
			}
			// Unlike the bool overload, this one hides the grid's sheet tabs, sets the title here
			// and collapses borders.
			this.RalraNo1.TabStripPolicy = FarPoint.Win.Spread.TabStripPolicy.Never;
			this.RalraNo1.RightToLeft = spread.RightToLeft;
            string sheetName = "HeaderEditForm" + System.Guid.NewGuid().ToString("N").Substring(0, 8);
            this.RalraNo1.Sheets[0].SheetName = sheetName;
            System.ComponentModel.TypeDescriptor.AddProvider(CellDescriptionProvider.Instance, typeof(Cell));
            // rename control name so the primary spread is not changed.
            RalraNo1.Name = "Header_EditForm_OneCell_Spread";
			// The title depends on the edit type; OnLoad sets the same strings again when
			// common.rm is available.
			this.Text = common.rm.GetString("HeaderEditForm");
			if (editType == HeaderEditForm.HeaderEditType.Footer)
			{
				this.Text = common.rm.GetString("FooterEditForm");
			}
			RalraNo1.BorderCollapse = FarPoint.Win.Spread.BorderCollapse.Collapse;

		}
		#endregion

		#region Methods

		/// <summary>
		/// Moves both spins to the top-left of cr and writes the header label. IsChanged is set
		/// meanwhile, so the spin handlers ignore these Value writes. Example: Column mode, Minimum
		/// 0, Numbers auto text, StartingColumnNumber 1, and cr starting at column 2 and spanning 3
		/// columns gives Value 2 and the label "3:5".
		/// </summary>
		private void AdjustSpread( FarPoint.Win.Spread.Model.CellRange cr )
		{
			// Maintain State
			bool previous = IsChanged;
			IsChanged = true;

			// Synchronize for Row / Column Editing
			if ( _headerEditType == HeaderEditType.Row )
			{
				HeaderNumberSpinScroll.Value = HeaderNumberSpinScroll.Minimum + cr.Row;
				IndexSpinScroll.Value = IndexSpinScroll.Minimum + cr.Column;
			}
			else // HeaderEditType.Column
			{
				HeaderNumberSpinScroll.Value = HeaderNumberSpinScroll.Minimum + cr.Column;
				IndexSpinScroll.Value = IndexSpinScroll.Minimum + cr.Row;
			}
			// Footers use the same column labelling as column headers.
			if ( _headerEditType == HeaderEditType.Column || _headerEditType == HeaderEditType.Footer )
			{
				if ( cr.ColumnCount == 1 )
				{ 
					// Consider Letters or Numbers
                    if (this.ParentSpread.ActiveSheet.ColumnHeaderAutoText != HeaderAutoText.Numbers)
					{
						HeaderNumberSpin.Text = common.ConvertIndexToLetters( Convert.ToInt32( HeaderNumberSpinScroll.Value + ParentSpread.ActiveSheet.StartingColumnNumber ) - 1 );
					} 
					else
					{
						HeaderNumberSpin.Text = (HeaderNumberSpinScroll.Value + ParentSpread.ActiveSheet.StartingColumnNumber).ToString();
					}
				}
				else
				{
					int iStart = HeaderNumberSpinScroll.Value;
					int iEnd = (HeaderNumberSpinScroll.Value + (cr.ColumnCount-1));
					
                    if (this.ParentSpread.ActiveSheet.ColumnHeaderAutoText != HeaderAutoText.Numbers)
					{
                        HeaderNumberSpin.Text = string.Format("{0}:{1}", common.ConvertIndexToLetters(iStart + ParentSpread.ActiveSheet.StartingColumnNumber - 1), 
							common.ConvertIndexToLetters(iEnd + ParentSpread.ActiveSheet.StartingColumnNumber - 1));
					} else
					{
						HeaderNumberSpin.Text = string.Format("{0}:{1}", (iStart + ParentSpread.ActiveSheet.StartingColumnNumber).ToString(), (iEnd + ParentSpread.ActiveSheet.StartingColumnNumber).ToString());
					}

				}
			}
			else if ( _headerEditType == HeaderEditType.Row )
			{
				if ( cr.RowCount == 1 )
				{
					HeaderNumberSpin.Text = (HeaderNumberSpinScroll.Value + ParentSpread.ActiveSheet.StartingRowNumber).ToString();
				}
				else
				{
					int iStart = HeaderNumberSpinScroll.Value;
					int iEnd = (iStart + (cr.RowCount-1));
					HeaderNumberSpin.Text = string.Format("{0}:{1}", (iStart + ParentSpread.ActiveSheet.StartingRowNumber).ToString(),
						(iEnd + ParentSpread.ActiveSheet.StartingRowNumber).ToString());
				}
			}

			// Maintain State
			IsChanged = false;
		}

		/// <summary>
		/// Returns RalraNo1's first selection, or the active cell as a 1x1 range when nothing is
		/// selected. A multi-cell selection covering merged cells is narrowed. If the top-left
		/// cell's spans cover the whole selection, the result is that cell. If its ColumnSpan
		/// covers the width and every lower row has the same ColumnSpan, the columns collapse to
		/// one; the same applies to rows with RowSpan.
		/// </summary>
		private FarPoint.Win.Spread.Model.CellRange GetFirstSelectionRange()
		{
			FarPoint.Win.Spread.Model.CellRange cr = RalraNo1.ActiveSheet.GetSelection( 0 );
			if ( cr == null )
			{
				cr = new FarPoint.Win.Spread.Model.CellRange( RalraNo1.ActiveSheet.ActiveRowIndex, RalraNo1.ActiveSheet.ActiveColumnIndex, 1, 1 );
			}
			else
			{
				int rowCount = cr.RowCount;
				int colCount = cr.ColumnCount;
				if ( rowCount > 1 || colCount > 1 )
				{
					Cell c = RalraNo1.ActiveSheet.Cells[cr.Row, cr.Column];
					int rowSpan = c.RowSpan;
					int colSpan = c.ColumnSpan;

					if ( rowSpan >= cr.RowCount && cr.ColumnCount <= colSpan )
					{
						return new FarPoint.Win.Spread.Model.CellRange( cr.Row, cr.Column, 1, 1 );
					}
					else if ( colSpan >= colCount || rowSpan >= rowCount )
					{
						// None of the columns or rows straddled, return the cell
						bool straddled = false;
						if ( colSpan >= colCount )
						{
							// Example: in a 3x2 selection whose top-left cell has ColumnSpan 2 and
							// RowSpan 1, with both lower rows also at ColumnSpan 2, no row
							// straddles, so the result is 3 rows by 1 column.
							for ( int row = (cr.Row + 1); row < (cr.Row + rowCount); row++ )
							{
								if ( RalraNo1.ActiveSheet.Cells[row, cr.Column].ColumnSpan != colSpan )
								{
									straddled = true;
									break;
								}
							}
							if ( !straddled ) // OK, none are straddled so just return a cell
							{
								colCount = 1;
							}
						}
						else if ( rowSpan >= rowCount )
						{
							straddled = false;
							for ( int col = (cr.Column + 1); col < (cr.Column + colCount); col++ )
							{
								if ( RalraNo1.ActiveSheet.Cells[cr.Row, col].RowSpan != rowSpan )
								{
									straddled = true;
									break;
								}
							}
							if ( !straddled ) // OK, none are straddled so just return a cell
							{
								rowCount = 1;
							}
						}

						return new FarPoint.Win.Spread.Model.CellRange( cr.Row, cr.Column, rowCount, colCount );
					}
				} // else ok, just a one cell selection
			}
			// Single cells, and selections that no span covers, are returned unchanged.
			return cr;
		}

		/// <summary>
		/// Runs when the header spin moves, whether from the user, the arrow keys or
		/// RalraNo1_CellClick, but not during AdjustSpread. It collapses a multi-cell selection and
		/// moves the active cell to the new header position, keeping the other coordinate. It then
		/// rewrites the label and rebinds the property grid.
		/// </summary>
		private void HeaderNumberSpinScroll_OnValueChanged( object sender, System.EventArgs e )
		{
			if ( IsChanged == true )
				return;

			// Only repaints from HiddenSpread when nothing is pending, since RefreshCell would
			// overwrite uncommitted grid edits.
			if ( ChangesMade == false )
				RefreshCell( );

			FarPoint.Win.Spread.Model.CellRange cr = GetFirstSelectionRange();
			if ( cr.RowCount > 1 || cr.ColumnCount > 1 )
			{
				RalraNo1.ActiveSheet.ClearSelection();
			}

			if ( _headerEditType == HeaderEditForm.HeaderEditType.Column )
			{
                if (this.ParentSpread.ActiveSheet.ColumnHeaderAutoText != HeaderAutoText.Numbers)
				{
					HeaderNumberSpin.Text = common.ConvertIndexToLetters(Convert.ToInt32(HeaderNumberSpinScroll.Value + ParentSpread.ActiveSheet.StartingColumnNumber) - 1);
				}
				else
				{
					HeaderNumberSpin.Text = (HeaderNumberSpinScroll.Value + ParentSpread.ActiveSheet.StartingColumnNumber).ToString();
				}
				RalraNo1.ActiveSheet.ActiveRowIndex = cr.Row;
				// The grid column is Value minus Minimum, the inverse of AdjustSpread's mapping.
				RalraNo1.ActiveSheet.ActiveColumnIndex = HeaderNumberSpinScroll.Value - HeaderNumberSpinScroll.Minimum;
			}
			else if ( _headerEditType == HeaderEditForm.HeaderEditType.Row )
			{
				HeaderNumberSpin.Text = (HeaderNumberSpinScroll.Value + ParentSpread.ActiveSheet.StartingRowNumber).ToString();
				RalraNo1.ActiveSheet.ActiveColumnIndex = cr.Column;
				RalraNo1.ActiveSheet.ActiveRowIndex = HeaderNumberSpinScroll.Value - HeaderNumberSpinScroll.Minimum;
			}
            else if (_headerEditType == HeaderEditType.Footer)
            {
                if (this.ParentSpread.ActiveSheet.ColumnHeaderAutoText != HeaderAutoText.Numbers)
                {
                    HeaderNumberSpin.Text = common.ConvertIndexToLetters(Convert.ToInt32(HeaderNumberSpinScroll.Value + ParentSpread.ActiveSheet.StartingColumnNumber) - 1);
                }
                else
                {
                    HeaderNumberSpin.Text = (HeaderNumberSpinScroll.Value + ParentSpread.ActiveSheet.StartingColumnNumber).ToString();
                }
                RalraNo1.ActiveSheet.ActiveRowIndex = cr.Row;
                RalraNo1.ActiveSheet.ActiveColumnIndex = HeaderNumberSpinScroll.Value - HeaderNumberSpinScroll.Minimum;
            }
			// The selection is read again because ClearSelection and the active-cell change above
			// have replaced it.
			cr = GetFirstSelectionRange();
			UpdateHeaderDisplay(cr);
			DisplayProperties(cr);
		}

		/// <summary>
		/// Same flow for the index spin. It also scrolls the viewport back when the new active cell
		/// lies left of it or above it, and it calls AdjustSpread last to resynchronise both spins
		/// and the header label.
		/// </summary>
		private void IndexSpinScroll_OnValueChanged( object sender, System.EventArgs e )
		{
			if ( IsChanged == true )
				return;

			if ( ChangesMade == false )
				RefreshCell( );

			FarPoint.Win.Spread.Model.CellRange cr = GetFirstSelectionRange();
			if ( cr.RowCount > 1 || cr.ColumnCount > 1 )
			{
				RalraNo1.ActiveSheet.ClearSelection();
			}

			if ( _headerEditType == HeaderEditForm.HeaderEditType.Row )
			{
				RalraNo1.ActiveSheet.ActiveRowIndex = cr.Row;
				RalraNo1.ActiveSheet.ActiveColumnIndex = IndexSpinScroll.Value - IndexSpinScroll.Minimum;
				if ( RalraNo1.GetViewportLeftColumn( 0 ) > RalraNo1.ActiveSheet.ActiveColumnIndex )
				{
					RalraNo1.SetViewportLeftColumn( 0, RalraNo1.ActiveSheet.ActiveColumnIndex );
				}
			}
			else // Column
			{
				RalraNo1.ActiveSheet.ActiveColumnIndex = cr.Column;
				RalraNo1.ActiveSheet.ActiveRowIndex = IndexSpinScroll.Value - IndexSpinScroll.Minimum;
				if ( RalraNo1.GetViewportTopRow( 0 ) > RalraNo1.ActiveSheet.ActiveRowIndex )
				{
					RalraNo1.SetViewportTopRow( 0, RalraNo1.ActiveSheet.ActiveRowIndex );
				}
			}

			cr = GetFirstSelectionRange();
			UpdateHeaderDisplay(cr);
			DisplayProperties(cr);
			AdjustSpread(cr);
		}

		/// <summary>
		/// Settles pending edits and returns whether the caller may go on. With
		/// updateCurrentCellChanges false (from UpdateHeaderDisplay), it commits the range into
		/// HiddenSpread and returns false. With true (from OK or Apply), it asks Yes/No/Cancel when
		/// promptForReplaceAll is set and otherwise acts as Yes. Cancel returns false and changes
		/// nothing. Yes commits and writes HiddenSpread into the parent. No only repaints the grid
		/// from HiddenSpread. Both Yes and No return true and clear ChangesMade.
		/// </summary>
		private bool PromptForApply( FarPoint.Win.Spread.Model.CellRange cr, 
            bool updateCurrentCellChanges, bool promptForReplaceAll )
		{
			bool applied = false;

			// override property grid changes
			if ( updateCurrentCellChanges )
			{
              System.Windows.Forms.DialogResult dlgResult = DialogResult.Yes;
                if ( promptForReplaceAll )
                {
                    // Changes have been made since the refresh, need to confirm the changes should be applied to the selected cell.
                    string prompt = Convert.ToString(common.rm.GetString("ApplyHeadersPrompt"));
                    if (this._headerEditType == HeaderEditType.Footer)
                    {
                        prompt = Convert.ToString(common.rm.GetString("ApplyFooterPrompt"));
                    }
                       dlgResult = MessageBox.Show(prompt, 
							common.rm.GetString("ApplyHeadersTitle"), System.Windows.Forms.MessageBoxButtons.YesNoCancel);
                }
				if ( dlgResult == DialogResult.Cancel )
				{
					applied = false;
					return applied;
				}
                else if ( dlgResult == DialogResult.Yes )
				{
					int c = 0;
					int r = 0;

					// Walks every header cell in the spin ranges before committing. A placeholder
					// in HiddenSpread where the parent has real text becomes empty. For footer
					// cells without a formula, the grid cell first takes HiddenSpread's RealText.
					for ( c = HeaderNumberSpinScroll.Minimum; c <= HeaderNumberSpinScroll.Maximum; c++ )
					{
						for ( r = IndexSpinScroll.Minimum; r <= IndexSpinScroll.Maximum; r++ )
						{
							if ( _headerEditType == HeaderEditType.Footer )
							{
                                if (string.IsNullOrEmpty(HiddenSpread.ActiveSheet.ColumnFooter.Cells[r, c].Formula))
                                {
								    string stRalraNo1Value = Convert.ToString(HiddenSpread.ActiveSheet.ColumnFooter.Cells[r, c].RealText);
								    RalraNo1.ActiveSheet.Cells[r - IndexSpinScroll.Minimum, c - HeaderNumberSpinScroll.Minimum].Value = stRalraNo1Value;
								    string stSheetValue = Convert.ToString(ParentSpread.ActiveSheet.ColumnFooter.Cells[r, c].RealText);
								    if ( stRalraNo1Value == _emptyValue && stSheetValue != _emptyValue )
								    {
									    HiddenSpread.ActiveSheet.ColumnFooter.Cells[r, c].Text = "";
								    }
                                }
							}
							else if ( _headerEditType == HeaderEditType.Column )
							{
								if ( HiddenSpread.ActiveSheet.ColumnHeader.Cells[r,c].Text == _emptyValue && 
									ParentSpread.ActiveSheet.ColumnHeader.Cells[ r, c ].Text != _emptyValue )
								{
									HiddenSpread.ActiveSheet.ColumnHeader.Cells[r, c].Text = "";
								}
							}
							else if ( _headerEditType == HeaderEditType.Row )
							{
								if ( HiddenSpread.ActiveSheet.RowHeader.Cells[c,r].Text == _emptyValue && 
									ParentSpread.ActiveSheet.RowHeader.Cells[ c, r ].Text != _emptyValue )
								{
									HiddenSpread.ActiveSheet.RowHeader.Cells[c, r].Text = "";
								}
							}
						}
					}

					// If Yes, applying to all -> requires selection update for all columns
					DiffRange( cr.Row, cr.Column, cr.RowCount, cr.ColumnCount, true );
					// Order matters here. The flags are cleared only after DiffRange has used
					// them, then RedisplayOldState copies HiddenSpread into the parent, and
					// RefreshCell repaints from the result.
					ResetChangesMade( false );
					RedisplayOldState( );
					RefreshCell( );
				}
				else // No, applying to current or single cell's
				{
					ResetChangesMade( false );
					RefreshCell( );
				}
			}
			else // property grid doesn't need updating
			{
				DiffRange( cr.Row, cr.Column, cr.RowCount, cr.ColumnCount, false );
				ResetChangesMade( false );
				RefreshCell( );
			}

			if ( updateCurrentCellChanges )
			{
				// reset state, no pending changes
				ChangesMade = false;
                this.ApplyButton.Enabled = false;
                applied = true;
			}

			// Cancel returns earlier, so a cancelled prompt keeps its pending range.
			changedRange = null;
			return applied;
		}

		/// <summary>
		/// Closes only when PromptForApply returns true. With nothing pending it applies without
		/// asking, and Cancel in the prompt keeps the form open.
		/// </summary>
		private void OKButton_Click( object sender, System.EventArgs e )
		{
            if (!this.PromptForApply(this.GetFirstSelectionRange(), true, ChangesMade))
                return;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

		/// <summary>
		/// Closes without committing; anything an earlier Apply wrote to the parent stays there.
		/// </summary>
		private void CancelButton_Click( object sender, System.EventArgs e )
		{
            this.DialogResult = DialogResult.Cancel;
            this.Close();
		}

        /// <summary>
        /// Picks the parent model for the edited area and matches its runtime type by a substring
        /// of the full type name, not by a type test.
        /// </summary>
        private bool DataModelIsSubDefaultSheetDataModel()
        {
            FarPoint.Win.Spread.Model.ISheetDataModel dataModel = null;
            switch (this._headerEditType)
            {
                case HeaderEditType.Row:
                    dataModel = ParentSpread.ActiveSheet.Models.RowHeaderData;
                    break;
                case HeaderEditType.Column:                    
                    dataModel = ParentSpread.ActiveSheet.Models.ColumnHeaderData;
                    break;
                case HeaderEditType.Footer:
                    dataModel = ParentSpread.ActiveSheet.Models.ColumnFooterData;
                    break;
            }
            if (dataModel != null && dataModel.GetType().FullName.Contains("FarPoint.Win.Spread.Model.SubDefaultSheetDataModel"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Deep-copies the model by serializing it into memory with BinaryFormatter and reading it
        /// back, so the hidden sheet's data is a separate object graph from the parent's. Any
        /// serialization exception propagates to OnLoad.
        /// </summary>
        private FarPoint.Win.Spread.Model.GroupDataModel CloneGroupDataModel(FarPoint.Win.Spread.Model.GroupDataModel model)
        {
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            MemoryStream stream = new MemoryStream();
            formatter.Serialize(stream, model);
            stream.Seek(0, System.IO.SeekOrigin.Begin);
            FarPoint.Win.Spread.Model.GroupDataModel clone = (FarPoint.Win.Spread.Model.GroupDataModel)formatter.Deserialize(stream);
            stream.Close();
            stream.Dispose();
            return clone;
        }

        /// <summary>
        /// Assigns the source's data, style, span and axis models for the edited area to the
        /// target. copyData matters only for footers, where the sheet data model is also assigned,
        /// cloned when it is a GroupDataModel. RedisplayOldState passes false, so the parent's data
        /// model is left as it is.
        /// </summary>
        private void CopyHeaderModels(SheetView source, SheetView target, bool copyData)
        {
            switch (this._headerEditType)
            {
                case HeaderEditType.Row:
                    target.Models.RowHeaderData = source.Models.RowHeaderData;
                    target.Models.RowHeaderStyle = source.Models.RowHeaderStyle;
                    target.Models.RowHeaderSpan = source.Models.RowHeaderSpan;
                    target.Models.RowHeaderColumnAxis = source.Models.RowHeaderColumnAxis;
                    break;
                case HeaderEditType.Column:
                    target.Models.ColumnHeaderData = source.Models.ColumnHeaderData;
                    target.Models.ColumnHeaderStyle = source.Models.ColumnHeaderStyle;
                    target.Models.ColumnHeaderSpan = source.Models.ColumnHeaderSpan;
                    target.Models.ColumnHeaderRowAxis = source.Models.ColumnHeaderRowAxis;
                    break;
                case HeaderEditType.Footer:
                    if (copyData)
                    {
                        FarPoint.Win.Spread.Model.GroupDataModel groupDataModel = source.Models.Data as FarPoint.Win.Spread.Model.GroupDataModel;
                        if (groupDataModel != null)
                        {
                            target.Models.Data = CloneGroupDataModel(groupDataModel);
                        }
                        else
                        {
                            target.Models.Data = source.Models.Data;
                        }
                    }
                    target.Models.ColumnFooterData = source.Models.ColumnFooterData;
                    target.Models.ColumnFooterStyle = source.Models.ColumnFooterStyle;
                    target.Models.ColumnFooterSpan = source.Models.ColumnFooterSpan;
                    target.Models.ColumnFooterRowAxis = source.Models.ColumnFooterRowAxis;
                    break;
            }
        }

        /// <summary>
        /// Builds the editing state in this order: localized texts, Tab suppression, a copy of the
        /// parent sheet into HiddenSpread, grid size from the spin ranges, grid defaults, and
        /// RefreshCell. ChangesMade and the Apply button are reset after RefreshCell, so the form
        /// opens with nothing pending.
        /// </summary>
        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
            // When common.rm is null, the texts set in InitializeComponent remain.
            if (common.rm != null)
            {
                this.Text = common.rm.GetString("HeaderEditForm");
                if (_headerEditType == HeaderEditType.Footer)
                {
                    this.Text = common.rm.GetString("FooterEditForm");
                }
                this.HeaderLabel1.Text = common.rm.GetString("HeaderLabel1A");
                this.OKButton.Text = common.rm.GetString("HeaderOKBtn");
                this.CancelButton.Text = common.rm.GetString("HeaderCancelBtn");
                this.IndexLabel.Text = common.rm.GetString("IndexLabelA");
                if (_headerEditType == HeaderEditType.Footer)
                {
                    this.SizeLabel.Text = common.rm.GetString("FooterHeight");
                }
                else
                {
                    this.SizeLabel.Text = common.rm.GetString("SizeLabelA");
                }
                this.ApplyButton.Text = common.rm.GetString("HeaderApplyBtn");
                this.Helpbtn.Text = common.rm.GetString("ct_HelpButton");
            }

            // Tab and Shift+Tab do nothing inside the edit spread.
            InputMap inputMap = RalraNo1.GetInputMap(InputMapMode.WhenAncestorOfFocused);
            inputMap.Put(new Keystroke(Keys.Tab, Keys.None), SpreadActions.None);
            inputMap.Put(new Keystroke(Keys.Tab, Keys.Shift), SpreadActions.None);
            inputMap = RalraNo1.GetInputMap(InputMapMode.WhenFocused);
            inputMap.Put(new Keystroke(Keys.Tab, Keys.None), SpreadActions.None);
            inputMap.Put(new Keystroke(Keys.Tab, Keys.Shift), SpreadActions.None);

            // Saved before HiddenSpread is filled; RedisplayOldState assigns it back to the parent
            // after each full reload.
            prevSelectionPolicy = ParentSpread.ActiveSheet.SelectionPolicy;
            // With a SubDefaultSheetDataModel, the hidden sheet is sized like the parent and
            // receives the parent's header models, plus a data model for footers. Any other model
            // is copied whole through CopyFrom, which serializes the sheet to XML and reloads its
            // formulas.
            if (DataModelIsSubDefaultSheetDataModel())
            {
                HiddenSpread.Name = ParentSpread.Name;
                SheetView parentSheet = ParentSpread.ActiveSheet;
                SheetView hiddenSheet = HiddenSpread.ActiveSheet;
                hiddenSheet.SheetName = parentSheet.SheetName;
                hiddenSheet.RowCount = parentSheet.RowCount;
                hiddenSheet.ColumnCount = parentSheet.ColumnCount;
                hiddenSheet.ColumnHeader.RowCount = parentSheet.ColumnHeader.RowCount;
                hiddenSheet.RowHeader.ColumnCount = parentSheet.RowHeader.ColumnCount;
                hiddenSheet.ColumnFooter.RowCount = parentSheet.ColumnFooter.RowCount;
                CopyHeaderModels(parentSheet, hiddenSheet, true);
            }
            else
            {
                CopyFrom(HiddenSpread.ActiveSheet, ParentSpread.ActiveSheet, true);
            }
            // HiddenSpread and RalraNo1 both take the parent's NamedStyles, so style names chosen
            // in the grid resolve against the parent's styles.
            HiddenSpread.NamedStyles = ParentSpread.NamedStyles;
            RalraNo1.NamedStyles = HiddenSpread.NamedStyles;

            if (_headerEditType == HeaderEditType.Column)
            {
                if (this.ParentSpread.ActiveSheet.ColumnHeaderAutoText != HeaderAutoText.Numbers)
                {
                    HeaderNumberSpin.Text = common.ConvertIndexToLetters(Convert.ToInt32(HeaderNumberSpinScroll.Value + ParentSpread.ActiveSheet.StartingColumnNumber) - 1);
                }
                else
                {
                    HeaderNumberSpin.Text = (HeaderNumberSpinScroll.Value + ParentSpread.ActiveSheet.StartingColumnNumber).ToString();
                }
                HeaderLabel1.Text = common.rm.GetString("HeaderLabel1A");
                IndexLabel.Text = common.rm.GetString("IndexLabelA");
                SizeLabel.Text = common.rm.GetString("SizeLabelA");
                // The grid width is the header spin range, inclusive: Minimum 0 and Maximum 4 give
                // 5 columns. The row count is IndexSpinScroll.Maximum + 1, for example 2 rows for
                // Maximum 1.
                RalraNo1.ActiveSheet.ColumnCount = Convert.ToInt32(HeaderNumberSpinScroll.Maximum - HeaderNumberSpinScroll.Minimum) + 1;
                RalraNo1.ActiveSheet.RowCount = IndexSpinScroll.Maximum + 1;
                // A spin with a single position has nothing to step through, so it is hidden.
                if (RalraNo1.ActiveSheet.RowCount == 1)
                {
                    IndexSpinScroll.Visible = false;
                }
                if (RalraNo1.ActiveSheet.ColumnCount == 1)
                {
                    HeaderNumberSpinScroll.Visible = false;
                }
            }
            else if (_headerEditType == HeaderEditType.Row)
            {
                HeaderNumberSpin.Text = (HeaderNumberSpinScroll.Value + ParentSpread.ActiveSheet.StartingRowNumber).ToString();
                HeaderLabel1.Text = common.rm.GetString("HeaderLabel1B");
                IndexLabel.Text = common.rm.GetString("IndexLabelB");
                SizeLabel.Text = common.rm.GetString("SizeLabelB");
                // Transposed layout: header positions become grid rows and row-header columns
                // become grid columns.
                RalraNo1.ActiveSheet.RowCount = Convert.ToInt32(HeaderNumberSpinScroll.Maximum - HeaderNumberSpinScroll.Minimum) + 1;
                RalraNo1.ActiveSheet.ColumnCount = IndexSpinScroll.Maximum + 1;
                if (RalraNo1.ActiveSheet.ColumnCount == 1)
                {
                    IndexSpinScroll.Visible = false;
                }
                if (RalraNo1.ActiveSheet.RowCount == 1)
                {
                    HeaderNumberSpinScroll.Visible = false;
                }
            }
            else if (_headerEditType == HeaderEditType.Footer)
            {
                // For footers, RalraNo1_EditModeStarting prefills the editor from HiddenSpread
                // when aggregation data is used.
                this.RalraNo1.EditModeStarting += new EditModeStartingEventHandler(this.RalraNo1_EditModeStarting);
                if (this.ParentSpread.ActiveSheet.ColumnHeaderAutoText != HeaderAutoText.Numbers)
                {
                    HeaderNumberSpin.Text = common.ConvertIndexToLetters(Convert.ToInt32(HeaderNumberSpinScroll.Value + ParentSpread.ActiveSheet.StartingColumnNumber) - 1);
                }
                else
                {
                    HeaderNumberSpin.Text = (HeaderNumberSpinScroll.Value + ParentSpread.ActiveSheet.StartingColumnNumber).ToString();
                }
                HeaderLabel1.Text = common.rm.GetString("HeaderLabel1C");
                IndexLabel.Text = common.rm.GetString("IndexLabelC");
                SizeLabel.Text = common.rm.GetString("FooterHeight");
                RalraNo1.ActiveSheet.ColumnCount = Convert.ToInt32(HeaderNumberSpinScroll.Maximum - HeaderNumberSpinScroll.Minimum) + 1;
                RalraNo1.ActiveSheet.RowCount = IndexSpinScroll.Maximum + 1;
                if (RalraNo1.ActiveSheet.RowCount == 1)
                {
                    IndexSpinScroll.Visible = false;
                }
                if (RalraNo1.ActiveSheet.ColumnCount == 1)
                {
                    HeaderNumberSpinScroll.Visible = false;
                }
            }

            // The header label is display-only; the spin bar or the Up and Down keys change it.
            HeaderNumberSpin.ReadOnly = true;
            IndexTextBox.Text = "0";
            // Grid cells default to Locked; DisplayCell then copies Locked per header cell under
            // the rules in CopyWildAndWorkableCellStuffFrom.
            RalraNo1.ActiveSheet.DefaultStyle.Locked = true;
            RalraNo1.ActiveSheet.GrayAreaBackColor = Color.White;
            // Range selection lets one property-grid edit cover a rectangular block of header
            // cells.
            RalraNo1.ActiveSheet.SelectionPolicy = FarPoint.Win.Spread.Model.SelectionPolicy.Range;
            // With the legacy Style flag, grid cells default to a multiline text cell type.
            if ((_legacyBehaviors & LegacyBehaviors.Style) != 0)
            {
                FarPoint.Win.Spread.CellType.TextCellType textCellType = new FarPoint.Win.Spread.CellType.TextCellType();
                textCellType.Multiline = true;
                RalraNo1.ActiveSheet.DefaultStyle.CellType = textCellType;
            }
            RefreshCell();
            sheetView2.Models.Style.Changed += new FarPoint.Win.Spread.Model.SheetStyleModelEventHandler(this.SheetStyleModel_Changed);
            ChangesMade = false;
            ApplyButton.Enabled = false;
            // Shrinks and shifts the index spin bar by small amounts to line it up with its text
            // box.
            IndexSpinScroll.Height = IndexTextBox.Height - 2;
            IndexSpinScroll.Left = IndexSpinScroll.Left - 1;
            if (this.Owner != null)
            {
                this.Icon = this.Owner.Icon;
            }
        }

        /// <summary>
        /// Writes HiddenSpread's sheet back into the parent. The full path saves chart menus,
        /// viewports and the data source, then reloads the parent sheet from HiddenSpread's XML. It
        /// then restores, in order, the viewports, the chart menus, the selection policy and every
        /// sheet name. The SubDefaultSheetDataModel path only reassigns header models.
        /// </summary>
        private void RedisplayOldState()
        {
            StoreChartMenus(this.ParentSpread.ActiveSheet);
            SetViewportInformationFrom(this.ParentSpread.ActiveSheet);
            object saveStateDataSource = null;
			// A data source implementing IXmlSerializable is not reassigned; any other is saved
			// and set again after the reload.
			if ( !(this.ParentSpread.ActiveSheet.DataSource is System.Xml.Serialization.IXmlSerializable))
				saveStateDataSource = this.ParentSpread.ActiveSheet.DataSource;
            if (DataModelIsSubDefaultSheetDataModel())
            {
			    this.CopyHeaderModels(this.HiddenSpread.ActiveSheet, this.ParentSpread.ActiveSheet, false);
                // Returns before the restore steps below, which only follow the XML reload.
                return;
            } 
            this.CopyFrom(this.ParentSpread.ActiveSheet, this.HiddenSpread.ActiveSheet, true);
            if (saveStateDataSource != null)
            {
                this.ParentSpread.ActiveSheet.DataSource = saveStateDataSource;
            }
            ResumeViewportInformationFrom(this.ParentSpread.ActiveSheet);
            RestoreChartMenus(this.ParentSpread.ActiveSheet);
            this.ParentSpread.ActiveSheet.SelectionPolicy = this.prevSelectionPolicy;

            int num = 0;
            for ( num = 0; (num <= (this.ParentSpread.Sheets.Count - 1)); num++ )
            {
                this.ParentSpread.Sheets[num].SheetName = this.SheetNames[num];
            }
        }

        private void SheetStyleModel_Changed(object sender, FarPoint.Win.Spread.Model.SheetStyleModelEventArgs e)
        {
        }
       
        /// <summary>
        /// Sets every _apply flag to value; each caller passes false.
        /// </summary>
        private void ResetChangesMade(bool value)
        {
            this._applyBackColor = value;
            this._applyBorder = value;
            this._applyCellType = value;
            this._applyColumnSpan = value;
            this._applyEditor = value;
            this._applyFont = value;
            this._applyForeColor = value;
            this._applyFormatter = value;
            this._applyFormula = value;
            this._applyHorizontlAlignment = value;
            this._applyLocked = value;
            this._applyNote = value;
            this._applyParentStyleName = value;
            this._applyRenderer = value;
            this._applyRowSpan = value;
            this._applyTag = value;
            this._applyVerticalAlignment = value;
            this._applyTabStop = value;
            this._applyVisualStyle = value;
            this._applyStyleName = value;
            this._applyNoteStyle = value;
            this._applyNoteIndicatorColor = value;
            this._applyAggregationFormatString = value;
            this._applyAggregationType = value;
            this._applyImeMode = value;
            this._applyImeSentenceMode = value;
            this._applyInputScope = value;
            this._applyNoteIndicatorSize = value;
            this._applyTextIndent = value;
            this._applyNoteIndicatorPosition = value;
        }

		/// <summary>
		/// Copies the flagged properties from oldContents into newContents. DiffRange passes a
		/// HiddenSpread header cell as newContents and a grid cell as oldContents; the footer
		/// branch of the property-change handler passes them the other way round. Text is handled
		/// by the placeholder rules at the end, whether or not a flag is set.
		/// </summary>
		private void ApplyToSheet( Cell newContents, Cell oldContents, bool updateAll )
		{
            if (newContents == null)
            {
                return;
            }
            if (oldContents == null)
            {
                return;
            }
			// Aggregation settings exist only on footer cells, so both cells must be CellFooter.
			if ( this._headerEditType == HeaderEditForm.HeaderEditType.Footer && newContents is CellFooter && oldContents is CellFooter )
			{
				CellFooter footerCell = (CellFooter) newContents;
				CellFooter footerRowCell = (CellFooter) oldContents;
				if ( _applyAggregationFormatString )
				{
					footerCell.AggregationFormatString = footerRowCell.AggregationFormatString;
				}
				if ( _applyAggregationType )
				{
					footerCell.AggregationType = footerRowCell.AggregationType;
				}
			}
			// A changed StyleName replaces the whole individual-style block; span, note, tag,
			// indent and IME properties below are copied either way.
			if ( _applyStyleName )
			{
				newContents.StyleName = oldContents.StyleName;
			}
			else
			{
				if ( _applyParentStyleName )
				{
					newContents.ParentStyleName = oldContents.ParentStyleName;
				}
				if ( _applyBackColor )
				{
					newContents.BackColor = oldContents.BackColor;
				}
				if ( _applyBorder )
				{
					newContents.Border = oldContents.Border;
				}
				if ( _applyCellType )
				{
					newContents.CellType = oldContents.CellType;
				}
				if ( _applyEditor )
				{
					newContents.Editor = oldContents.Editor;
				}
				if ( _applyFont )
				{
					newContents.Font = oldContents.Font;
				}
				if ( _applyForeColor )
				{
					newContents.ForeColor = oldContents.ForeColor;
				}
				if ( _applyFormatter )
				{
					newContents.Formatter = oldContents.Formatter;
				}
				if ( _applyHorizontlAlignment )
				{
					newContents.HorizontalAlignment = oldContents.HorizontalAlignment;
				}
				if ( _applyLocked )
				{
					newContents.Locked = oldContents.Locked;
				}
				if ( _applyRenderer )
				{
					newContents.Renderer = oldContents.Renderer;
				}
				if ( _applyVerticalAlignment )
				{
					newContents.VerticalAlignment = oldContents.VerticalAlignment;
				}
				if ( _applyNoteIndicatorColor )
				{
					newContents.NoteIndicatorColor = oldContents.NoteIndicatorColor;
				}
				if ( _applyNoteStyle )
				{
					newContents.NoteStyle = oldContents.NoteStyle;
				}
				if ( _applyTabStop )
				{
					newContents.TabStop = oldContents.TabStop;
				}
				if ( _applyVisualStyle )
				{
					newContents.VisualStyles = oldContents.VisualStyles;
				}
			}
			if ( _applyColumnSpan )
			{
				newContents.ColumnSpan = oldContents.ColumnSpan;
			}
			// Footer formulas are never copied by this method.
			if ( _headerEditType != HeaderEditType.Footer && _applyFormula )
			{
				newContents.Formula = oldContents.Formula;
			}
			if ( _applyNote )
			{
				newContents.Note = oldContents.Note;
			}
			if ( _applyRowSpan )
			{
				newContents.RowSpan = oldContents.RowSpan;
			}
			if ( _applyTag )
			{
				newContents.Tag = oldContents.Tag;
			}
			if ( _applyNoteIndicatorSize )
			{
				newContents.NoteIndicatorSize = oldContents.NoteIndicatorSize;
			}
			if ( _applyTextIndent )
			{
				newContents.TextIndent = oldContents.TextIndent;
			}
			if ( _applyImeMode )
			{
				newContents.ImeMode = oldContents.ImeMode;
			}
			if ( _applyImeSentenceMode )
			{
				newContents.ImeSentenceMode = oldContents.ImeSentenceMode;
			}
			if ( _applyInputScope )
			{
				newContents.InputScope = oldContents.InputScope;
			}

			// With updateAll false, or when neither cell has a formula, real text is copied, using
			// the string Value when a Formatter is set. A placeholder source becomes empty text
			// under updateAll and stays a placeholder otherwise. Example: a grid cell showing the
			// placeholder, applied through Yes, blanks the HiddenSpread cell.
			if ( oldContents.Text.Length > 0 )
			{
				if ( !updateAll || (string.IsNullOrEmpty( oldContents.Formula ) && string.IsNullOrEmpty( newContents.Formula )) )
				{
					if ( oldContents.Text != _emptyValue )
					{
						if ((oldContents.Formatter != null) && (oldContents.Value.GetType() == typeof(String)))
						{
							// The header is not set from the code when the content is accessed from Value and not Text. 
							newContents.Text = oldContents.Value.ToString();
						}
						else if (newContents.Text != oldContents.Text)
						{
							// only set it once.
							newContents.Text = oldContents.Text;
						}
					}
					else if ( oldContents.Text == _emptyValue && updateAll )
					{
						newContents.Text = "";
					}
					else if ( !updateAll )
					{
						newContents.Text = _emptyValue;
					}
				}
			}

			if ( _applyNoteIndicatorPosition )
			{
				newContents.NoteIndicatorPosition = oldContents.NoteIndicatorPosition;
			}
		}

        /// <summary>
        /// Differences the range.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <param name="column">The column.</param>
        /// <param name="rowCount">The row count.</param>
        /// <param name="columnCount">The column count.</param>
        /// <param name="updateAll">if set to <c>true</c> [update all].</param>
        private void DiffRange( int row, int column, int rowCount, int columnCount, bool updateAll )
		{
			// The range is in RalraNo1 coordinates. The spin minimums shift it into header
			// coordinates; for example, with a minimum of 2, grid column 0 maps to header index 2.
			for ( int r = row; r < (row + rowCount); r++ )
			{
				for ( int c = column; c < (column + columnCount); c++ )
				{
                    FarPoint.Win.Spread.Model.ISheetAxisModel singeItemOfCollection = null;
					if ( _headerEditType == HeaderEditForm.HeaderEditType.Row )
					{
						ApplyToSheet( HiddenSpread.ActiveSheet.RowHeader.Cells[HeaderNumberSpinScroll.Minimum + r,
							IndexSpinScroll.Minimum + c], RalraNo1.ActiveSheet.Cells[r,c], updateAll );

                        // Only widths the grid marks as explicitly set are copied, so other
                        // row-header columns keep HiddenSpread's width.
                        singeItemOfCollection = RalraNo1.ActiveSheet.Models.ColumnAxis; 

						// Replicate column widths
						if ( singeItemOfCollection.IsPropertySet( (IndexSpinScroll.Minimum + c), FarPoint.Win.Spread.Model.SheetAxisProperty.Size) )
						{
							HiddenSpread.ActiveSheet.RowHeader.Columns[IndexSpinScroll.Minimum + c].Width = RalraNo1.ActiveSheet.Columns[c].Width;
						}
					}
					else if ( _headerEditType == HeaderEditForm.HeaderEditType.Column )
					{
						ApplyToSheet( HiddenSpread.ActiveSheet.ColumnHeader.Cells[IndexSpinScroll.Minimum + r,
							HeaderNumberSpinScroll.Minimum + c], RalraNo1.ActiveSheet.Cells[r,c], updateAll );

                        // The same rule applies to header row heights.
                        singeItemOfCollection = RalraNo1.ActiveSheet.Models.RowAxis; 

						// Replicate row heights
						if ( singeItemOfCollection.IsPropertySet( (IndexSpinScroll.Minimum + r), FarPoint.Win.Spread.Model.SheetAxisProperty.Size) )
						{
							HiddenSpread.ActiveSheet.ColumnHeader.Rows[IndexSpinScroll.Minimum + r].Height = RalraNo1.ActiveSheet.Rows[r].Height;
						}
					}
					else if ( _headerEditType == HeaderEditType.Footer )
					{
						ApplyToSheet( HiddenSpread.ActiveSheet.ColumnFooter.Cells[IndexSpinScroll.Minimum + r,
							HeaderNumberSpinScroll.Minimum + c], RalraNo1.ActiveSheet.Cells[r,c], updateAll );

                        singeItemOfCollection = RalraNo1.ActiveSheet.Models.RowAxis; 

						// Replicate row heights
						if ( singeItemOfCollection.IsPropertySet( (IndexSpinScroll.Minimum + r), FarPoint.Win.Spread.Model.SheetAxisProperty.Size) )
						{
							HiddenSpread.ActiveSheet.ColumnFooter.Rows[IndexSpinScroll.Minimum + r].Height = RalraNo1.ActiveSheet.Rows[r].Height;
						}
					}
				}
			}
		}

		/// <summary>
		/// Records the count of column and row viewports for the sheet's index in its root workbook
		/// view, and each viewport's left column or top row and preferred size. It must run before
		/// the XML reload and be paired with ResumeViewportInformationFrom on the same sheet index.
		/// </summary>
		private void SetViewportInformationFrom(SheetView srcSheet)
		{
			if ( srcSheet == null ) return;
            if (savedLeftViewportSplits == null)
            {
                savedLeftViewportSplits = new System.Collections.ArrayList();
            }
            if (savedTopRowViewportSplits == null)
            {
                savedTopRowViewportSplits = new System.Collections.ArrayList();
            }
            if (savedPreferredColumnWidths == null)
            {
                savedPreferredColumnWidths = new System.Collections.ArrayList();
            }
            if (savedPreferredRowHeights == null)
            {
                savedPreferredRowHeights = new System.Collections.ArrayList();
            }
			savedLeftViewportSplits.Clear();
			savedTopRowViewportSplits.Clear();
			savedPreferredColumnWidths.Clear();
			savedPreferredRowHeights.Clear();
			int sheetViewIndex = Convert.ToInt32(srcSheet.RalraNo.ActiveSheetIndex);
			savedLeftViewportSplitCount = Convert.ToInt32(srcSheet.RalraNo.GetRootWorkbook().GetColumnViewportCount(sheetViewIndex));
            SpreadView spreadView = srcSheet.RalraNo.GetRootWorkbook();
            for (int i = 0; i <= savedLeftViewportSplitCount - 1; i++)
			{
                savedLeftViewportSplits.Add(spreadView.GetViewportLeftColumn(sheetViewIndex, i));
				savedPreferredColumnWidths.Add( spreadView.GetViewportPreferredWidth( sheetViewIndex, i ) );
			}
			savedTopViewportSplitCount = Convert.ToInt32(spreadView.GetRowViewportCount(sheetViewIndex));
			for (int i = 0; i <= savedTopViewportSplitCount - 1; i++)
			{
                savedTopRowViewportSplits.Add(spreadView.GetViewportTopRow(sheetViewIndex, i));
                savedPreferredRowHeights.Add(spreadView.GetViewportPreferredHeight(sheetViewIndex, i));
			}
		}

		/// <summary>
		/// Recreates the saved viewports and restores their positions and sizes. Adding starts at
		/// index 1 while positions are set from index 0, so the first viewport must already exist;
		/// with 3 saved column viewports, AddViewport is called twice. The lists are cleared
		/// afterwards, so each snapshot is replayed once.
		/// </summary>
		private void ResumeViewportInformationFrom( SheetView dstSheet )
		{
			if ( dstSheet == null ) return;

            SpreadView spreadView = dstSheet.RalraNo.GetRootWorkbook();
			int dstSheetIndex = Convert.ToInt32(dstSheet.RalraNo.ActiveSheetIndex);
			for (int i = 1; i < savedLeftViewportSplitCount; i++)
			{
                spreadView.AddViewport(dstSheetIndex, -1, i);
			}
			for (int i = 1; i < savedTopViewportSplitCount; i++)
			{
                spreadView.AddViewport(dstSheetIndex, i, -1);
			}
			for (int i = 0; i < savedLeftViewportSplitCount; i++)
			{
                spreadView.SetViewportLeftColumn(dstSheetIndex, i, (int)savedLeftViewportSplits[i]);
                spreadView.SetViewportPreferredWidth(dstSheetIndex, i, (int)savedPreferredColumnWidths[i]);
			}
			for (int i = 0; i < savedTopViewportSplitCount; i++)
			{
                spreadView.SetViewportTopRow(dstSheetIndex, i, (int)savedTopRowViewportSplits[i]);
                spreadView.SetViewportPreferredHeight(dstSheetIndex, i, (int)savedPreferredRowHeights[i]);
			}
			// Don't need it anymore!
			if ( savedLeftViewportSplits != null )
			{
				savedLeftViewportSplits.Clear( );
			}

			if ( savedTopRowViewportSplits != null )
			{
				savedTopRowViewportSplits.Clear( );
			}

			if( savedPreferredColumnWidths != null )
			{
				savedPreferredColumnWidths.Clear( );
			}

			if ( savedPreferredRowHeights != null )
			{
				savedPreferredRowHeights.Clear();
			}
		}

        /// <summary>
        /// Copies the target sheet from the source sheet.
        /// </summary>
        /// <param name="target">The target sheet.</param>
        /// <param name="source">The source sheet.</param>
        /// <param name="cloning">if set to <c>true</c> [cloning].</param>
		private void CopyFrom( SheetView target, SheetView source, bool cloning = false )
		{
            NamedStyleCollection namedstyle = source.NamedStyles;
            // The NamedStyles of the source are restored once its XML is taken.
            source.NamedStyles = null;
            // Save the state of the entire sheet view and load it into the target.
            string cloneSerializedArchitecture;
            try
            {
                cloneSerializedArchitecture = FarPoint.Win.Serializer.GetObjectXml(source, "SheetView");
            }
            finally
            {
                source.NamedStyles = namedstyle;
            }
            FarPoint.Win.Serializer.SetObjectXml(target, cloneSerializedArchitecture, "SheetView");

			if (cloning)
			{
				try
				{
					// Exceptions from reloading formulas are swallowed; the copy still completes.
					target.LoadFormulas(false);
				}
				catch
				{
				}
			}
            // The source's NamedStyles were reattached above; the target receives its own
            // collection.
            target.NamedStyles = namedstyle;
			target.SerializeModels = source.SerializeModels;
			// Clone NamedStyles - to avoid editing the underlying styles when editing the display copy.
			int numStyles = namedstyle != null ? namedstyle.Count : 0;
			// Example: a source with 3 named styles gives target a new collection of 3 clones.
			// With none, target keeps the source's collection, or null when the source had none.
			if (numStyles > 0)
			{
				NamedStyleCollection namedStyles = new NamedStyleCollection();
				target.NamedStyles = namedStyles;
				for ( int i = 0; i < numStyles; i++ )
				{
					namedStyles.Add( (NamedStyle)namedstyle[i].Clone() );
				}
			}
		}				

		/// <summary>
		/// Used only for footers. When footer data is an AggregationDataModel, the editor starts
		/// with the RealText of HiddenSpread's footer cell at the current spin Values.
		/// </summary>
		private void RalraNo1_EditModeStarting( object sender, EditModeStartingEventArgs e )
		{ 
			// For the footer prefilling of existing ColumnFooterData()
			if (this.HiddenSpread.ActiveSheet.Models.ColumnFooterData is FarPoint.Win.Spread.Model.AggregationDataModel)
			{
				int row = System.Convert.ToInt32( RalraNo1.ActiveSheet.ActiveRowIndex );
				int column = System.Convert.ToInt32( RalraNo1.ActiveSheet.ActiveColumnIndex );
				object cellText = this.HiddenSpread.ActiveSheet.ColumnFooter.Cells[IndexSpinScroll.Value, HeaderNumberSpinScroll.Value].RealText;
				RalraNo1.ActiveSheet.Cells[row, column].Value = cellText;
			}
		}

		private void OnParentSpreadChanged( object sender, System.EventArgs e )
		{
            if (this.ParentSpread != null)
            {
                this.ParentSpread.Refresh();
            }
		}

		/// <summary>
		/// Paints one header cell from HiddenSpread into RalraNo1. headerIndex is in header
		/// coordinates and is shifted by HeaderNumberSpinScroll.Minimum for the grid; index is used
		/// unchanged. Under the legacy style model, the area's default style is copied first, then
		/// the cell with firstTime true, then its width and height.
		/// </summary>
		private void DisplayCell( int headerIndex, int index )
		{
			Cell hiddenCell = null;
			Cell displayCell = null;
			StyleInfo defaultStyle = null;
			// The new style model is in use when HiddenSpread's flags lack the legacy Style bit.
			bool newStyleModel = (HiddenSpread.LegacyBehaviors & LegacyBehaviors.Style) == 0;
			// The name suggests otherwise, but this flag only steers which Locked value is copied
			// in CopyWildAndWorkableCellStuffFrom. RalraNo1 is built with
			// IgnoreCornerScrollBarVisibility added, so the flag's value depends on HiddenSpread's
			// own LegacyBehaviors.
			bool onlyUpdateLocked = (HiddenSpread.LegacyBehaviors & LegacyBehaviors.IgnoreCornerScrollBarVisibility) != 0;
			if ( _headerEditType == HeaderEditType.Row )
			{
				defaultStyle = HiddenSpread.ActiveSheet.RowHeader.DefaultStyle;
				hiddenCell = HiddenSpread.ActiveSheet.RowHeader.Cells[headerIndex, index];
				displayCell = RalraNo1.ActiveSheet.Cells[headerIndex - HeaderNumberSpinScroll.Minimum, index];
			}
			else if ( _headerEditType == HeaderEditType.Column )
			{
				defaultStyle = HiddenSpread.ActiveSheet.ColumnHeader.DefaultStyle;
				hiddenCell = HiddenSpread.ActiveSheet.ColumnHeader.Cells[index, headerIndex];
				displayCell = RalraNo1.ActiveSheet.Cells[index, headerIndex - HeaderNumberSpinScroll.Minimum];
			}
			else if ( _headerEditType == HeaderEditType.Footer )
			{
				defaultStyle = HiddenSpread.ActiveSheet.ColumnFooter.DefaultStyle;
				hiddenCell = HiddenSpread.ActiveSheet.ColumnFooter.Cells[index, headerIndex];
				displayCell = RalraNo1.ActiveSheet.Cells[index, headerIndex - HeaderNumberSpinScroll.Minimum];
			}
			else
			{
				return;
			}
			if ( !newStyleModel )
			{
				CopyCellFrom( displayCell, defaultStyle );
			}
			CopyWildAndWorkableCellStuffFrom( displayCell, hiddenCell, true, onlyUpdateLocked );
			displayCell.Column.Width = hiddenCell.Column.Width;
			displayCell.Row.Height = hiddenCell.Row.Height;
		}

		/// <summary>
		/// Rebuilds the whole grid from HiddenSpread and rebinds the property grid; header spin
		/// 0..2 with index 0..1 paints 6 cells. For footers the bound object is HiddenSpread's
		/// footer cells, in other modes it is the grid cells. ToggleReadOnly then locks the Lock*
		/// properties.
		/// </summary>
		private void RefreshCell( )
		{
			DisplaySize( GetFirstSelectionRange() );
			int headerIndex = 0;
			int index = 0;
			for ( headerIndex = HeaderNumberSpinScroll.Minimum; headerIndex <= HeaderNumberSpinScroll.Maximum; headerIndex++ )
			{
				for ( index = IndexSpinScroll.Minimum; index <= IndexSpinScroll.Maximum; index++ )
				{
					DisplayCell( headerIndex, index );
				}
			}
			if ( RalraNo1.ActiveSheet.RowCount == 1 && RalraNo1.ActiveSheet.ColumnCount == 1 )
			{
				// A single-cell grid gets no focus renderer.
				RalraNo1.FocusRenderer = null;
			}
			FarPoint.Win.Spread.Model.CellRange cr = GetFirstSelectionRange();
			Cell selectedCell;
			if ( _headerEditType == HeaderEditType.Footer )
			{
				if ( cr.RowCount > 1 || cr.ColumnCount > 1 )
				{
					selectedCell = Designer.GetCellWrapper( HiddenSpread.ActiveSheet.ColumnFooter.Cells[IndexSpinScroll.Minimum + cr.Row, HeaderNumberSpinScroll.Minimum + cr.Column, IndexSpinScroll.Minimum + cr.Row + cr.RowCount - 1, HeaderNumberSpinScroll.Minimum + cr.Column + cr.ColumnCount - 1] );
				}
				else
				{
					selectedCell = HiddenSpread.ActiveSheet.ColumnFooter.Cells[IndexSpinScroll.Minimum + cr.Row, HeaderNumberSpinScroll.Minimum + cr.Column];
				}
			}
			else if ( cr.RowCount > 1 || cr.ColumnCount > 1 )
			{
				selectedCell = Designer.GetCellWrapper( RalraNo1.ActiveSheet.Cells[cr.Row, cr.Column, cr.Row + cr.RowCount - 1, cr.Column + cr.ColumnCount - 1] );
			}
			else
			{
				selectedCell = RalraNo1.ActiveSheet.Cells[cr.Row, cr.Column];
			}
			PropertyGrid1.SelectedObject = selectedCell;
			ToggleReadOnly( PropertyGrid1.SelectedObject, true );
		}

		/// <summary>
		/// Commits a pending range first. On that path PromptForApply returns false, so a call with
		/// pending edits only commits and repaints, and RefreshCell inside it rebinds the property
		/// grid. Otherwise it binds the selection: grid cells, or HiddenSpread footer cells for
		/// footers, wrapped by Designer.GetCellWrapper when more than one cell is selected.
		/// </summary>
		private void UpdateHeaderDisplay( FarPoint.Win.Spread.Model.CellRange cr )
		{	
			if ( changedRange != null )
			{
				if ( !PromptForApply( changedRange, false, ChangesMade ) )
				{
					return;
				}
			}
			int row = cr.Row;
			int column = cr.Column;
			int rowEnd = (row + cr.RowCount - 1);
			int columnEnd = (column + cr.ColumnCount - 1);
			// The default is the RalraNo1 cell range; footers are instead edited directly on
			// HiddenSpread's footer cells, so aggregation properties are available.
			Cell DisplayHeader = RalraNo1.ActiveSheet.Cells[row, column, rowEnd, columnEnd];
			if ( _headerEditType == HeaderEditForm.HeaderEditType.Footer  )
			{
				DisplayHeader = HiddenSpread.ActiveSheet.ColumnFooter.Cells[IndexSpinScroll.Minimum + row, HeaderNumberSpinScroll.Minimum + column];
			}
			if (cr.RowCount > 1 || cr.ColumnCount > 1)
			{
                if (_headerEditType == HeaderEditForm.HeaderEditType.Footer)
                {
                    DisplayHeader = Designer.GetCellWrapper( HiddenSpread.ActiveSheet.ColumnFooter.Cells[IndexSpinScroll.Minimum + cr.Row, HeaderNumberSpinScroll.Minimum + cr.Column, IndexSpinScroll.Minimum + cr.Row + cr.RowCount - 1, HeaderNumberSpinScroll.Minimum + cr.Column + cr.ColumnCount - 1]);
                }
                else
                {
                    DisplayHeader = Designer.GetCellWrapper( RalraNo1.ActiveSheet.Cells[cr.Row, cr.Column, cr.Row + cr.RowCount - 1, cr.Column + cr.ColumnCount - 1]);
                }
			}

			DisplaySize(cr);
			PropertyGrid1.SelectedObject = null;
			PropertyGrid1.SelectedObject = DisplayHeader;
		}

		/// <summary>
		/// Shows the size shared by every header line in the range, or -1 when they differ. Row
		/// mode compares row-header column widths, other modes compare header or footer row
		/// heights. Example: in Column mode, rows of height 20, 20 and 25 show -1. The guard
		/// restores its previous value, so nested calls leave it set.
		/// </summary>
		private void DisplaySize( FarPoint.Win.Spread.Model.CellRange cr )
		{
			bool previous = updatingSizeText;
			updatingSizeText = true;
			try
			{
				int row = cr.Row;
				int column = cr.Column;
				int rowEnd = row + cr.RowCount - 1;
				int columnEnd = column + cr.ColumnCount - 1;
				float size = -1f;
				if ( _headerEditType == HeaderEditType.Row )
				{
					Columns columns = HiddenSpread.ActiveSheet.RowHeader.Columns;
					size = columns[column].Width;
					for ( int c = column + 1; c <= columnEnd; c++ )
					{
						if ( columns[c].Width != size )
						{
							size = -1f;
							break;
						}
					}
				}
				else
				{
					Rows rows = _headerEditType == HeaderEditType.Column ? HiddenSpread.ActiveSheet.ColumnHeader.Rows : HiddenSpread.ActiveSheet.ColumnFooter.Rows;
					size = rows[row].Height;
					for ( int r = row + 1; r <= rowEnd; r++ )
					{
						if ( rows[r].Height != size )
						{
							size = -1f;
							break;
						}
					}
				}
				SizeTextBox.Text = size.ToString();
			}
			finally
			{
				updatingSizeText = previous;
			}
		}

        /// <summary>
        /// Toggles the read only.
        /// </summary>
        /// <param name="selObj">The sel obj.</param>
        /// <param name="readOnly">if set to <c>true</c> [read only].</param>
        private void ToggleReadOnly(object selObj, bool readOnly)
        {
            string[] lockProperties = { "LockBackColor", "LockForeColor", "LockFont" };
			foreach(string atName in lockProperties)
			{
				ToggleReadOnly( selObj, atName, readOnly );
			}
            if (_headerEditType == HeaderEditType.Footer)
            {
                CellFooter footerCell = (CellFooter)HiddenSpread.ActiveSheet.ColumnFooter.Cells[IndexSpinScroll.Value, HeaderNumberSpinScroll.Value];
                if (readOnly && ((int)(footerCell.AggregationType) != (-1)))
                {
                    ToggleReadOnly(selObj, "Text", readOnly);
                }
                else
                {
                    ToggleReadOnly(selObj, "Text", false);
                }
            }
        }

        /// <summary>
        /// Toggles the read only.
        /// </summary>
        /// <param name="selObj">The sel obj.</param>
        /// <param name="s_property">The s_property.</param>
        /// <param name="readOnly">if set to <c>true</c> [read only].</param>
        private void ToggleReadOnly(object selObj, string s_property, bool readOnly)
        {
            if (selObj != null)
            {
                // The descriptor is looked up by type, so the change is made on the
                // ReadOnlyAttribute of that type's property, not on one object. Its non-public
                // isReadOnly field is overwritten by reflection, and nothing happens when the
                // field is absent.
                PropertyDescriptor pi = TypeDescriptor.GetProperties(selObj.GetType())[s_property];
                if (pi != null)
                {
                    foreach (System.Attribute attr in pi.Attributes)
                    {
                        if (attr is ReadOnlyAttribute)
                        {
                            System.Reflection.FieldInfo isRdlField = attr.GetType().GetField("isReadOnly", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                            if (isRdlField != null)
                            {
                                isRdlField.SetValue(attr, readOnly);
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies an area's default StyleInfo into a cell. Colors and reference properties are
        /// copied only when set (not Color.Empty, not null); alignment, Locked, note, tab, visual
        /// style, indent and IME settings are copied unconditionally.
        /// </summary>
        private void CopyCellFrom(Cell this_cell, StyleInfo style)
        {
            if (this_cell == null)
            {
                return;
            }
            if (style == null)
            {
                return;
            }
            if (!style.BackColor.Equals(Color.Empty))
            {
                this_cell.BackColor = style.BackColor;
            }
            if (style.Border != null)
            {
                this_cell.Border = style.Border;
            }
            if (style.CellType != null)
            {
                this_cell.CellType = style.CellType;
            }
            if (style.Editor != null)
            {
                this_cell.Editor = style.Editor;
            }
            if (style.Font != null)
            {
                this_cell.Font = style.Font;
            }
            if (!style.ForeColor.Equals(Color.Empty))
            {
                this_cell.ForeColor = style.ForeColor;
            }
            if (style.Formatter != null)
            {
                this_cell.Formatter = style.Formatter;
            }
            this_cell.HorizontalAlignment = style.HorizontalAlignment;
            this_cell.Locked = style.Locked;
            if (style.Renderer != null)
            {
                this_cell.Renderer = style.Renderer;
            }
            this_cell.VerticalAlignment = style.VerticalAlignment;
            if (!style.NoteIndicatorColor.Equals(Color.Empty))
            {
                this_cell.NoteIndicatorColor = style.NoteIndicatorColor;
            }
            this_cell.NoteStyle = style.NoteStyle;
            this_cell.TabStop = style.TabStop;
            this_cell.VisualStyles = style.VisualStyles;
            this_cell.TextIndent = style.TextIndent;
            this_cell.NoteIndicatorSize = style.NoteIndicatorSize;
            this_cell.ImeMode = style.ImeMode;
            this_cell.ImeSentenceMode = style.ImeSentenceMode;
            this_cell.InputScope = style.InputScope;
        }

        /// <summary>
        /// Synchronize This Cell settings from An Existing Cell with settings masking shared Styles
        /// </summary>
        private void CopyWildAndWorkableCellStuffFrom(Cell to_cell, Cell new_cell, bool firstTime, bool onlyUpdateLocked)
        {
            if (to_cell == null)
            {
                return;
            }
            if (new_cell == null)
            {
                return;
            }
            
            if (new_cell.StyleName.Length > 0)
            {
                to_cell.StyleName = new_cell.StyleName;
            }
            else
            {
                if (new_cell.ParentStyleName.Length > 0)
                {
                    to_cell.ParentStyleName = new_cell.ParentStyleName;
                }
                
				if ( !new_cell.BackColor.Equals( Color.Empty ) )
				{
					to_cell.BackColor = new_cell.BackColor;
				}
				else if ( firstTime )
				{
					// Footers keep an empty BackColor; other headers are shown in the control
					// color.
					if ( to_cell.BackColor.Equals( Color.Empty ) && _headerEditType != HeaderEditForm.HeaderEditType.Footer )
					{
						to_cell.BackColor = SystemColors.Control;
					}
				}
                
                if (new_cell.Border != null)
                {
                    to_cell.Border = new_cell.Border;
                }
                else if (to_cell.Border == null)
                {
                    // A header with no border gets a raised bevel in the display grid only. The
                    // raised bevel is written into RalraNo1, not into HiddenSpread.
                    to_cell.Border = new FarPoint.Win.BevelBorder(FarPoint.Win.BevelBorderType.Raised); 
                }
                
                if (new_cell.CellType != null)
                {
                    to_cell.CellType = new_cell.CellType;
                }
                
                if (new_cell.Editor != null)
                {
                    to_cell.Editor = new_cell.Editor;
                }
                
                if (new_cell.Font != null)
                {
                    to_cell.Font = new_cell.Font;
                }
                
                if (!new_cell.ForeColor.Equals(Color.Empty))
                {
                    to_cell.ForeColor = new_cell.ForeColor;
                }
                else if (firstTime)
                {
                    if (to_cell.ForeColor.Equals(Color.Empty))
                    {
                        to_cell.ForeColor = SystemColors.ControlText;
                    }
                }
                
                if (new_cell.Formatter != null)
                {
                    to_cell.Formatter = new_cell.Formatter;
                }
                
                if (!firstTime || new_cell.HorizontalAlignment != CellHorizontalAlignment.General)
                {
                    to_cell.HorizontalAlignment = new_cell.HorizontalAlignment;
                }

                // On first display with onlyUpdateLocked true, only a true Locked is copied; with
                // it false, only a false Locked is copied. Example: onlyUpdateLocked false and
                // new_cell.Locked true leave to_cell.Locked unchanged.
                if ( !firstTime || ((onlyUpdateLocked && new_cell.Locked) || (!onlyUpdateLocked && !new_cell.Locked) ) )
				{
					to_cell.Locked = new_cell.Locked;
				}
            
                if (new_cell.Renderer != null)
                {
                    to_cell.Renderer = new_cell.Renderer;
                }
            
                if (!firstTime || new_cell.VerticalAlignment != CellVerticalAlignment.General)
                {
                    to_cell.VerticalAlignment = new_cell.VerticalAlignment;
                }
                
                if (!firstTime || !new_cell.NoteIndicatorColor.Equals(Color.Empty))
                {
                    to_cell.NoteIndicatorColor = new_cell.NoteIndicatorColor;
                }
            }

            // Spans, note, tag and IME settings are copied unconditionally, outside the StyleName
            // rule.
            to_cell.ColumnSpan = new_cell.ColumnSpan;
           
            // Formula assignment errors are ignored; footers never take a formula here.
            try
            {
                if (this._headerEditType != HeaderEditType.Footer)
                    to_cell.Formula = new_cell.Formula;
            }
            catch (Exception)
            {
            }
            
            to_cell.Note = new_cell.Note;
            to_cell.RowSpan = new_cell.RowSpan;
            to_cell.Tag = new_cell.Tag;

            to_cell.ImeMode = new_cell.ImeMode;
            to_cell.ImeSentenceMode = new_cell.ImeSentenceMode;
            to_cell.InputScope = new_cell.InputScope;

            // Real text is copied, using the string Value when a Formatter is set, and a
            // placeholder stays a placeholder. Empty text becomes the placeholder on first
            // display; for footers the source cell gets the placeholder too, so both sides show
            // it.
            if (new_cell.Text.Length > 0)
            {
                if ((new_cell.Text != _emptyValue) )
                {
                    if ((new_cell.Formatter != null) && (new_cell.Value.GetType() == typeof(String)))
                    {
                        to_cell.Text = new_cell.Value.ToString();
                    }
                    else if (to_cell.Text != new_cell.Text)
                    {
                        to_cell.Text = new_cell.Text;
                    }
                }
                else
                {
                    to_cell.Text = _emptyValue;
                }
            }
            else if (firstTime)
            {
                to_cell.Text = _emptyValue;
                if (this._headerEditType == HeaderEditType.Footer)
                {
                    new_cell.Text = _emptyValue;
                }
            }

            if (!firstTime || new_cell.NoteStyle != FarPoint.Win.Spread.NoteStyle.PopupNote)
            {
                to_cell.NoteStyle = new_cell.NoteStyle;
            }

            if (!firstTime || !new_cell.TabStop)
            {
                to_cell.TabStop = new_cell.TabStop;
            }

            if (!firstTime || new_cell.VisualStyles != FarPoint.Win.VisualStyles.Auto)
            {
                to_cell.VisualStyles = new_cell.VisualStyles;
            }

            if (!firstTime || !(new_cell.NoteIndicatorSize.Width == 3 && new_cell.NoteIndicatorSize.Height == 3)) // This is the default
            {
                to_cell.NoteIndicatorSize = new_cell.NoteIndicatorSize;
            }
            if (!firstTime || !(new_cell.TextIndent == 0))
            {
                to_cell.TextIndent = new_cell.TextIndent;
            }
            if (!firstTime || !(new_cell.NoteIndicatorPosition == FarPoint.Win.Spread.NoteIndicatorPosition.TopRight))
            {
                to_cell.NoteIndicatorPosition = new_cell.NoteIndicatorPosition;
            }
			// Footer aggregation settings are copied whatever firstTime is.
			if ( this._headerEditType == HeaderEditForm.HeaderEditType.Footer && to_cell is CellFooter && new_cell is CellFooter )
			{
				CellFooter footerCell = (CellFooter) to_cell;
				CellFooter footerRowCell = (CellFooter) new_cell;
				footerCell.AggregationFormatString = footerRowCell.AggregationFormatString;
				footerCell.AggregationType = footerRowCell.AggregationType;
			}

        }

		/// <summary>
		/// Records a property-grid edit: marks changes pending, captures the range on the first
		/// edit, enables Apply and sets the _apply flag that matches the changed label. Labels are
		/// compared as plain strings, so any nested property labelled Size or Name counts as a font
		/// change, and any labelled Height or Width as a note-indicator size change.
		/// </summary>
		private void PropertyGrid1_OnPropertyValueChanged(object s, PropertyValueChangedEventArgs e)
		{
			// Save State - changes to the active sheets ONLY
			ChangesMade = true;
			if ( changedRange == null )
			{
				changedRange = GetFirstSelectionRange();
			}
            ApplyButton.Enabled = true;
			if ( e.ChangedItem.Label == "Text" )
			{
				// An emptied Text is shown as the placeholder in the active grid cell. For footers
				// it is also written to the selected object; when that object is not a Cell, the
				// cast fails and the step is skipped.
				if ( e.ChangedItem.Value == null || e.ChangedItem.Value.ToString() == "" )
				{
					RalraNo1.ActiveSheet.Cells[RalraNo1.ActiveSheet.ActiveRowIndex, RalraNo1.ActiveSheet.ActiveColumnIndex].Text = _emptyValue;
                    if (_headerEditType == HeaderEditType.Footer)
                    {
                        try
                        {
                            Cell footerCell = (Cell)PropertyGrid1.SelectedObject;
                            if (footerCell != null)
                            {
                                footerCell.Text = _emptyValue;
                            }
                        }
                        catch (InvalidCastException)
                        {
                        }
                    }
				}
			}
			
			// ParentStyleName and StyleName exclude each other: choosing a parent style turns off
			// the StyleName path.
			if ( e.ChangedItem.Label == "ParentStyleName" )
			{
				_applyParentStyleName = true;
				_applyStyleName = false;
			}
			else if ( e.ChangedItem.Label == "StyleName" )
			{
				_applyStyleName = true;
			}
			else if ( e.ChangedItem.Label == "BackColor" )
			{
				_applyBackColor = true;
				_applyStyleName = false;
			}
			else if ( e.ChangedItem.Label == "Border" ||
				e.ChangedItem.Label == "Bottom" ||
				e.ChangedItem.Label == "Top" ||
				e.ChangedItem.Label == "Left" ||
				e.ChangedItem.Label == "Right" ||
				e.ChangedItem.Label == "Highlight" ||
				e.ChangedItem.Label == "Shadow" ||
				e.ChangedItem.Label == "Thickness" ||
				e.ChangedItem.Label == "Type" )
			{
				_applyBorder = true;
				_applyStyleName = false;
			}
			else if ( e.ChangedItem.Label == "CellType" || e.ChangedItem.Parent.Label == "CellType" )
			{
				_applyCellType = true;
				_applyStyleName = false;
			}
			else if ( e.ChangedItem.Label == "ColumnSpan" )
			{
				_applyColumnSpan = true;
				_applyStyleName = false;
			}
			else if ( e.ChangedItem.Label == "Editor" )
			{
				_applyEditor = true;
				_applyStyleName = false;
			}
			else if ( e.ChangedItem.Label == "Font" ||
				e.ChangedItem.Label == "Bold" ||
				e.ChangedItem.Label == "Underline" ||
				e.ChangedItem.Label == "Italic" ||
				e.ChangedItem.Label == "Strikeout" ||
				e.ChangedItem.Label == "Name" ||
				e.ChangedItem.Label == "Size" ||
				e.ChangedItem.Label == "Unit" )
			{
				_applyFont = true;
				_applyStyleName = false;
			}
			else if ( e.ChangedItem.Label == "ForeColor" )
			{
				_applyForeColor = true;
				_applyStyleName = false;
			}
			else if ( e.ChangedItem.Label == "Formatter" )
			{
				_applyFormatter = true;
				_applyStyleName = false;
			}
			else if ( e.ChangedItem.Label == "Formula" )
			{
				_applyFormula = true;
			}
			else if ( e.ChangedItem.Label == "HorizontalAlignment" )
			{
				_applyHorizontlAlignment = true;
				_applyStyleName = false;
			}
			else if ( e.ChangedItem.Label == "Locked" )
			{
				_applyLocked = true;
				_applyStyleName = false;
			}
			else if ( e.ChangedItem.Label == "Note" )
			{
				_applyNote = true;
			}
			else if ( e.ChangedItem.Label == "Renderer" )
			{
				_applyRenderer = true;
				_applyStyleName = false;
			}
			else if ( e.ChangedItem.Label == "RowSpan" )
			{
				_applyRowSpan = true;
			}
			else if ( e.ChangedItem.Label == "Tag" )
			{
				_applyTag = true;
			}
			else if ( e.ChangedItem.Label == "VerticalAlignment" )
			{
				_applyVerticalAlignment = true;
				_applyStyleName = false;
			}
			else if ( e.ChangedItem.Label == "TabStop" )
			{
				_applyTabStop = true;
				_applyStyleName = false;
			}
			else if ( e.ChangedItem.Label == "NoteIndicatorColor" )
			{
				_applyNoteIndicatorColor = true;
				_applyStyleName = false;
			}
			else if ( e.ChangedItem.Label == "ImeMode" )
			{
				_applyImeMode = true;
			}
			else if ( e.ChangedItem.Label == "ImeSentenceMode" )
			{
				_applyImeSentenceMode = true;
			}
			else if ( e.ChangedItem.Label == "InputScope" )
			{
				_applyInputScope = true;
			}
			else if ( e.ChangedItem.Label == "NoteStyle" )
			{
				// StickyNote is refused by restoring the old value; other note styles are
				// recorded.
				if ( ((Cell)PropertyGrid1.SelectedObject).NoteStyle == NoteStyle.StickyNote)
				{
                    ((Cell)PropertyGrid1.SelectedObject).NoteStyle = (NoteStyle)e.OldValue;
				}
				else
				{
					_applyNoteStyle = true;
					_applyStyleName = false;
				}
			}
			else if ( e.ChangedItem.Label == "AggregationFormatString" )
			{
				_applyAggregationFormatString = true;
				_applyStyleName = false;
			}
			else if ( e.ChangedItem.Label == "AggregationType" )
			{
				_applyAggregationType = true;
				_applyStyleName = false;
			}
			else if ( e.ChangedItem.Label == "LockBackColor" )
			{
                ((Cell)PropertyGrid1.SelectedObject).LockBackColor = (Color)e.OldValue;
			}
			else if ( e.ChangedItem.Label == "LockForeColor" )
			{
                ((Cell)PropertyGrid1.SelectedObject).LockForeColor = (Color)e.OldValue;
			}
			else if ( e.ChangedItem.Label == "LockFont" )
			{
                ((Cell)PropertyGrid1.SelectedObject).LockFont = (Font)e.OldValue;
			}
			// This check and the three below sit outside the else-if chain, so they are tested for
			// every label.
			if ( e.ChangedItem.Label == "VisualStyles" )
			{
				_applyVisualStyle = true;
				_applyStyleName = false;
			}
			if ( e.ChangedItem.Label == "NoteIndicatorSize" || e.ChangedItem.Label == "Height" || e.ChangedItem.Label == "Width" )
			{
				_applyNoteIndicatorSize = true;
			}
			if ( e.ChangedItem.Label == "TextIndent" )
			{
				_applyTextIndent = true;
			}
			if ( e.ChangedItem.Label == "NoteIndicatorPosition" )
			{
				_applyNoteIndicatorPosition = true;
			}

			// Apply the changes to the selected cell to give immediate feedback to the User.
			FarPoint.Win.Spread.Model.CellRange RangeSelectionRange = GetFirstSelectionRange();
			// For footers the selected object is HiddenSpread's footer cell or cells, so the edit
			// has already landed there. This loop copies the flagged properties back into the grid
			// cells, clears the flags and reapplies the Text lock, which may now depend on a new
			// AggregationType.
			if ( _headerEditType == HeaderEditForm.HeaderEditType.Footer )
			{
				int row = RangeSelectionRange.Row;
				int column = RangeSelectionRange.Column;
				int rowCount = RangeSelectionRange.RowCount;
				int columnCount = RangeSelectionRange.ColumnCount;
				for(int r = row; r < (row + rowCount); r++)
				{
					for(int c = column; c < (column + columnCount); c++)
					{
						Cell HiddenSpread_typedCell = HiddenSpread.ActiveSheet.ColumnFooter.Cells[IndexSpinScroll.Minimum + r, HeaderNumberSpinScroll.Minimum + c];
						Cell typedCell = RalraNo1.ActiveSheet.Cells[r, c];
						ApplyToSheet(typedCell, HiddenSpread_typedCell, false);
					}
				}
                ResetChangesMade(false);
                ToggleReadOnly(PropertyGrid1.SelectedObject, true); // Footers have special disabling circumstances.
                return;
			}
			// changedRange is set at this point, so this call commits the range into HiddenSpread
			// and repaints.
			UpdateHeaderDisplay( RangeSelectionRange );
		}

        /// <summary>
        /// Saves each chart's ContextMenuStrip in order; the saved list is replaced only when the
        /// sheet has a Charts collection.
        /// </summary>
        void StoreChartMenus(SheetView source_)
        {
            if (source_ == null) return;
            if (source_.Charts != null)
            {
                savedChartMenus.Clear();
                foreach (FarPoint.Win.Spread.Chart.SpreadChart chart in source_.Charts)
                {
                    savedChartMenus.Add(chart.ContextMenuStrip);
                }
            }
        }

        /// <summary>
        /// Reassigns saved menus by position only when the chart counts match; otherwise the
        /// reloaded charts keep the menus they have.
        /// </summary>
        void RestoreChartMenus(SheetView dst_)
        {
            if (dst_ == null) return;
            int i = 0;
            if (dst_.Charts != null && dst_.Charts.Count == savedChartMenus.Count)
            {
                foreach (ContextMenuStrip cms in savedChartMenus)
                {
                    dst_.Charts[i].ContextMenuStrip = cms;
                    i++;
                }
            }
        }

		private void Helpbtn_Click( object sender, System.EventArgs e )
		{
            common.DisplayHelp(this, "SDHeaderEditor.html");
		}

        /// <summary>
        /// Rebinds for the new selection, then moves the spins to the clicked cell. These Value
        /// writes are not under IsChanged, so the spin handlers run and repaint as well.
        /// </summary>
        private void RalraNo1_CellClick(object sender, CellClickEventArgs e)
        {
            FarPoint.Win.Spread.Model.CellRange cr = GetFirstSelectionRange();
            UpdateHeaderDisplay(cr);
            if (_headerEditType == HeaderEditForm.HeaderEditType.Row)
            {
                HeaderNumberSpinScroll.Value = HeaderNumberSpinScroll.Minimum + e.Row;
                IndexSpinScroll.Value = IndexSpinScroll.Minimum + e.Column;
            }
            else
            {
                HeaderNumberSpinScroll.Value = HeaderNumberSpinScroll.Minimum + e.Column;
                IndexSpinScroll.Value = IndexSpinScroll.Minimum + e.Row;
            }
        }

        /// <summary>
        /// Rebinds, resynchronises the spins under the IsChanged guard, then reads the selection
        /// again for the index label.
        /// </summary>
        private void RalraNo1_SelectionChanged(object sender, SelectionChangedEventArgs e) 
        {
			FarPoint.Win.Spread.Model.CellRange cr = GetFirstSelectionRange();
			UpdateHeaderDisplay(cr);
			AdjustSpread(cr);
			cr = GetFirstSelectionRange();
			DisplayProperties(cr);
        }
		
        /// <summary>Displays the properties.</summary>
        /// <param name="cr">The cr.</param>
        private void DisplayProperties(FarPoint.Win.Spread.Model.CellRange cr)
        {
            if (this._headerEditType == HeaderEditType.Row)
            {
                if (cr.ColumnCount == 1)
                {
                    this.IndexTextBox.Text = (this.IndexSpinScroll.Minimum + cr.Column).ToString();
                }
                else
                {
                    this.IndexTextBox.Text = string.Format("{0}:{1}",
                        (this.IndexSpinScroll.Minimum + cr.Column),
                        (this.IndexSpinScroll.Minimum + cr.Column + cr.ColumnCount - 1));
                }
            }
            else
            {
                if (cr.RowCount == 1)
                {
                    this.IndexTextBox.Text = (this.IndexSpinScroll.Minimum + cr.Row).ToString();
                }
                else
                {
                    this.IndexTextBox.Text = string.Format("{0}:{1}",
                       (this.IndexSpinScroll.Minimum + cr.Row),
                       (this.IndexSpinScroll.Minimum + cr.Row + cr.RowCount - 1));
                }
            }

        }

        /// <summary>
        /// Asks before committing every time, since promptForReplaceAll is true, and leaves the
        /// form open.
        /// </summary>
        private void ApplyButton_Click(object sender, System.EventArgs e)
        {
            this.PromptForApply(this.GetFirstSelectionRange(), true, true);
            this.ApplyButton.Enabled = false;
        }

        /// <summary>
        /// Up raises and Down lowers the spin Value, clamped to its range; a change fires
        /// IndexSpinScroll_OnValueChanged.
        /// </summary>
        private void IndexTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Up)
            {
                this.IndexSpinScroll.Value = Math.Min(this.IndexSpinScroll.Value + 1, this.IndexSpinScroll.Maximum);
            }
            else if (e.KeyCode == Keys.Down)
            {
                this.IndexSpinScroll.Value = Math.Max(this.IndexSpinScroll.Value - 1, this.IndexSpinScroll.Minimum);
            }
        }

        /// <summary>
        /// Caps typed values above the spin Maximum. Text that does not parse, such as the "2:4"
        /// range form, leaves index at 0 and is kept. Writing the capped text raises this handler
        /// again, which then finds the value in range.
        /// </summary>
        private void IndexTextBox_TextChanged(object sender, System.EventArgs e)
        {
            try
            {
                float index = 0;
                float.TryParse(((TextBox)sender).Text, out index);
                if (index > this.IndexSpinScroll.Maximum)
                    this.IndexTextBox.Text = this.IndexSpinScroll.Maximum.ToString();
            }
            catch(InvalidCastException)
            {
                MessageBox.Show(common.rm.GetString("OnlyNumbersWarning"), common.rm.GetString("InvalidValueTitle"));
                ((TextBox)sender).SelectAll();
                ((TextBox)sender).Focus();
            }
        }

        /// <summary>
        /// Applies a typed size to every grid column (Row) or row (other modes) of the selection
        /// and marks changes pending. Text written by DisplaySize is ignored because of
        /// updatingSizeText. Text that does not parse yields 0, which is applied as it is. A size
        /// the grid rejects with ArgumentOutOfRangeException shows a width or height range message.
        /// </summary>
        private void SizeTextBox_TextChanged(object sender, System.EventArgs e)
        {
			if ( updatingSizeText )
				return;
			try
			{
				// applies to the entire first cell selection range.
				FarPoint.Win.Spread.Model.CellRange cr = GetFirstSelectionRange();
                float size = 0;
                float.TryParse(((TextBox)sender).Text, out size);
                size = System.Convert.ToSingle(size);
				if ( _headerEditType == HeaderEditForm.HeaderEditType.Row )
				{
					RalraNo1.ActiveSheet.Columns[cr.Column, (cr.Column + cr.ColumnCount - 1)].Width = size;
				}
				else // Column or Footer
				{
					RalraNo1.ActiveSheet.Rows[cr.Row, (cr.Row + cr.RowCount - 1)].Height = size;
				}
				ChangesMade = true;
				if ( changedRange == null )
				{
					changedRange = GetFirstSelectionRange();
				}
                ApplyButton.Enabled = true;
			}
			catch (InvalidCastException)
			{
				MessageBox.Show(common.rm.GetString("OnlyNumbersWarning"), common.rm.GetString("InvalidValueTitle"));
				((TextBox)sender).SelectAll();
				((TextBox)sender).Focus();
			} 
			catch (ArgumentOutOfRangeException )
			{
				if ( _headerEditType == HeaderEditForm.HeaderEditType.Row )
				{
					MessageBox.Show(common.rm.GetString("WidthOutOfRange"), common.rm.GetString("InvalidValueTitle"));
				} 
				else
				{
					MessageBox.Show(common.rm.GetString("HeightOutOfRange"), common.rm.GetString("InvalidValueTitle"));
				}
			} 
		}

		/// <summary>
		/// Same clamped Up and Down stepping for the header spin, which fires
		/// HeaderNumberSpinScroll_OnValueChanged when the Value moves.
		/// </summary>
		private void HeaderNumberSpin_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Up)
			{
				this.HeaderNumberSpinScroll.Value = Math.Min(this.HeaderNumberSpinScroll.Value + 1, this.HeaderNumberSpinScroll.Maximum);
			}
			else if (e.KeyCode == Keys.Down)
			{
				this.HeaderNumberSpinScroll.Value = Math.Max(this.HeaderNumberSpinScroll.Value - 1, this.HeaderNumberSpinScroll.Minimum);
			}
		}

		/// <summary>
		/// After in-cell editing, marks changes pending and commits the active cell into
		/// HiddenSpread right away, with updateAll false. For footers it first turns empty text
		/// into the placeholder, pushes the text into HiddenSpread's footer cell at the spin
		/// Values, and reads it back into the grid.
		/// </summary>
		private void RalraNo1_OnEditChanged(object Sender, EventArgs e)
		{
			ChangesMade = true;
			if (changedRange == null)
			{
				changedRange = GetFirstSelectionRange();
			}
            ApplyButton.Enabled = true;

			if ( _headerEditType == HeaderEditForm.HeaderEditType.Footer )
			{
				Cell DisplayHeader = RalraNo1.ActiveSheet.ActiveCell;
				if ( DisplayHeader.Text == "" )
				{
					DisplayHeader.Text = _emptyValue;
				}

				Cell hiddenSpread_DisplayHeader = HiddenSpread.ActiveSheet.ColumnFooter.Cells[IndexSpinScroll.Value, HeaderNumberSpinScroll.Value];
				if ( hiddenSpread_DisplayHeader.Text != DisplayHeader.Text )
				{
					hiddenSpread_DisplayHeader.Text = DisplayHeader.Text;
				}
				if ( hiddenSpread_DisplayHeader.Text.Length > 0 )
				{
    					DisplayHeader.Text = hiddenSpread_DisplayHeader.Text;
				}
			}

			DiffRange( RalraNo1.ActiveSheet.ActiveRowIndex, RalraNo1.ActiveSheet.ActiveColumnIndex,1,1 , false);
		}

		/// <summary>
		/// F1 in the grid opens the editor's help page, and the key is marked handled.
		/// </summary>
		private void RalraNo1_KeyDown(object Sender, System.Windows.Forms.KeyEventArgs e) 
		{
			if (e.KeyCode == System.Windows.Forms.Keys.F1) 
			{
				e.Handled = true;
				common.DisplayHelp(this, "SDHeaderEditor.html");
			}
		}

		private void HeaderEditForm_Closing(object sender, System.ComponentModel.CancelEventArgs e) 
		{
			if (_headerEditType == HeaderEditForm.HeaderEditType.Footer) 
			{
                // This detaches the handler that OnLoad attached only for footers, so a closed
                // form is not kept alive by RalraNo1's event list.
                this.RalraNo1.EditModeStarting -= new EditModeStartingEventHandler(this.RalraNo1_EditModeStarting);
			}
			// Clears the read-only marks RefreshCell placed on the selected object's type, so they
			// do not outlast the form.
			ToggleReadOnly(PropertyGrid1.SelectedObject, false); // Footers have special disabling circumstances.
		}

        #endregion 
    }
}
