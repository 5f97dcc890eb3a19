/*
 * Lets the user pick how the items of one pivot field are ordered: manually, ascending or
 * descending. The sort can go by the field itself or by one of the pivot table's data fields. The
 * constructor builds one shared list of (key, name) choices and binds it to both combo boxes. It
 * preselects from the field's current sort settings, then loads localized text, attaches handlers
 * and checks the radio button that matches the current sort order. OK turns the checked radio
 * button and the selected key into a pivot sort command and runs it through the workbook set's
 * command manager.
 */
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.PivotTables;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using FarPoint;
using FarPoint.Win.Spread;
class SortOptionsForm : Form
{
	/// <summary>
	/// Stays null until LoadLocalizedText runs, and UpdateSummary reads it, so no summary update
	/// may happen before then.
	/// </summary>
	private MultilingualResourcesManager resources;
	private RalraNo spread;
	private GrapeCity.Spreadsheet.PivotTables.IPivotField sortField;
	private GrapeCity.Spreadsheet.PivotTables.IPivotTable sortPivotTable;
	
	private System.ComponentModel.IContainer components = null;


	/// <summary>
	///Constructor
	/// </summary>
	public SortOptionsForm()
	{
		InitializeComponent();
	}
	/// <summary>
	/// The choice list always starts with key -1 for the field itself, followed by one entry per
	/// data field keyed by its Position; for field "Region" and data fields at positions 0 and 1
	/// the keys are -1, 0, 1.
	/// </summary>
	public SortOptionsForm(RalraNo parent, GrapeCity.Spreadsheet.PivotTables.IPivotTable pivot, GrapeCity.Spreadsheet.PivotTables.IPivotField field) : this()
	{
		this.spread = parent;
		this.sortField = field;
		this.sortPivotTable = pivot;
		var pivotTable = pivot;
		var columnsList = new List<KeyValuePair<int, string>>();
		columnsList.Add(new KeyValuePair<int, string>(-1, field.Name));
		var datacount = pivotTable.DataFields.Count;
		cboAscending.DisplayMember = cboDescending.DisplayMember = "Value";
		cboAscending.ValueMember = cboDescending.ValueMember = "Key";
		for (int i = 0; i < datacount; i++)
		{
			var fd = pivotTable.DataFields[i];
			columnsList.Add(new KeyValuePair<int, string>(fd.Position, fd.Name));

		}

		Action initialize = delegate
		{
			// Both combo boxes get the same list object, so each index means the same choice in
			// either box.
			cboAscending.DataSource = (object)(cboDescending.DataSource = (object)columnsList);


			if (field.AutoSortOrder != FieldSortType.None)
			{
				var sortColumn = this.sortField.AutoSortField;
				// An empty sort field, or one equal to the field's own name, means the field sorts
				// by itself, which is the -1 entry at index 0.
				if (!string.IsNullOrEmpty(sortColumn) && sortColumn != this.sortField.Name)
				{
					// SelectedValue is matched against the Key, so a data field at Position 1
					// selects the list entry with key 1.
					cboAscending.SelectedValue = cboDescending.SelectedValue = this.sortPivotTable.DataFields[sortColumn].Position;
				}
				else
				{
					cboAscending.SelectedIndex = cboDescending.SelectedIndex = 0;
				}
			}
			
			LoadLocalizedText();
			AttachEventHandlers();
					// This runs after AttachEventHandlers, so checking a radio button raises
					// CheckedChanged, which fills the summary and enables the matching combo box.
					// LoadLocalizedText must come before it because UpdateSummary reads resources.
					switch (this.sortField.AutoSortOrder)
			{
				case FieldSortType.DataAscending:
					rdAscending.Checked = true;
					rdAscending.Focus();
					break;
				case FieldSortType.DataDescending:
					rdDescending.Checked = true;
					rdDescending.Focus();
					break;
				default:
					rdManual.Checked = true;
					rdManual.Focus();
					break;
			}
			// These settings replace the designer values: the More Options button is hidden and
			// the FixedDialog border becomes FixedSingle.
			this.btnMoreOptions.Visible = false;
			this.FormBorderStyle = FormBorderStyle.FixedSingle;

		};
		initialize();


	}

	private void SortForm_Load(object sender, EventArgs e)
	{
	}
	private void AttachEventHandlers()
	{
		this.rdManual.CheckedChanged += new EventHandler(this.rdManual_CheckedChanged);
		this.rdAscending.CheckedChanged += new EventHandler(this.rdAscending_CheckedChanged);
		this.rdDescending.CheckedChanged += new EventHandler(this.rdDescending_CheckedChanged);
		btnMoreOptions.Click += new EventHandler(this.btnMoreOptions_Click);
		this.btnOk.Click += new EventHandler(this.btnOk_Click);
		cboAscending.SelectedIndexChanged += new EventHandler(this.cboSelectedIndexChanged);
		cboDescending.SelectedIndexChanged += new EventHandler(this.cboSelectedIndexChanged);
	}

	/// <summary>
	/// Index 0 is the field itself, so it uses the format with only the field name; any other index
	/// adds the chosen data field's display text as a second argument.
	/// </summary>
	private void UpdateSummary()
	{
		if (this.rdAscending.Checked)
		{
			if (this.cboAscending.SelectedIndex == 0)
			{
				lblSummary.Text = string.Format(resources.GetString("labelSummaryAscending.Text"), this.sortField.Name);
			}
			else
			{
				lblSummary.Text = string.Format(resources.GetString("labelSummarySortByAscending.Text"), this.sortField.Name, this.cboAscending.Text);
			}
			this.groupSummary.Visible = true;
		}
		else if (this.rdDescending.Checked)
		{
			if (this.cboDescending.SelectedIndex == 0)
			{
				lblSummary.Text = string.Format(resources.GetString("labelSummaryDescending.Text"), this.sortField.Name);
			}
			else
			{
				lblSummary.Text = string.Format(resources.GetString("labelSummarySortByDescending.Text"), this.sortField.Name, this.cboDescending.Text);
			}
			this.groupSummary.Visible = true;
		}
		else
		{
			this.groupSummary.Visible = false;
			lblSummary.Text = null;
		}
	}
	private void cboSelectedIndexChanged(object sender, EventArgs e)
	{
		UpdateSummary();
	}
	protected override void OnLoad(EventArgs e)
	{
		base.OnLoad(e);
	}

	/// <summary>
	/// Arrow keys on a focused radio button move focus around the three options and wrap at either
	/// end; Down and Right go forward, and any other key, or a focus that is not a radio button,
	/// falls through to default handling.
	/// </summary>
	protected override bool ProcessCmdKey(ref Message msg, Keys key)
	{
		var rdBtn = ActiveControl as RadioButton;
		if (rdBtn != null)
		{
			if (key == Keys.Left || key == Keys.Right ||
				key == Keys.Up || key == Keys.Down)
			{
				if (GoNextRadioButton(rdBtn, (key == Keys.Down || key == Keys.Right)))
					return true;
			}
		}
		return base.ProcessCmdKey(ref msg, key);
	}
	private bool GoNextRadioButton(RadioButton rdBtn, bool next)
	{

		RadioButton toFocus = null;

		if (next)
		{
			if (rdBtn == rdManual)
				toFocus = rdAscending;
			else if (rdBtn == rdAscending)
				toFocus = rdDescending;
			else if (rdBtn == rdDescending)
				toFocus = rdManual;
		}
		else
		{
			// Going backward wraps, so Up or Left from rdManual lands on rdDescending.
			if (rdBtn == rdManual)
				toFocus = rdDescending;
			else if (rdBtn == rdAscending)
				toFocus = rdManual;
			else if (rdBtn == rdDescending)
				toFocus = rdAscending;
		}

		if (toFocus != null)
		{
			toFocus.Focus();
			return true;
		}
		return false;
	}



	private void btnOk_Click(object sender, EventArgs e)
	{

		FieldSortType sortType;
		// Key -1 is sent both for manual sorting and for sorting by the field itself.
		int sortValue = -1;
		if (this.rdAscending.Checked)
		{
			sortType = FieldSortType.DataAscending;
			// SelectedValue is the Key of the chosen pair, the -1 marker or a data field Position.
			sortValue = (int)this.cboAscending.SelectedValue;
		}
		else if (this.rdDescending.Checked)
		{
			sortType = FieldSortType.DataDescending;
			sortValue = (int)this.cboDescending.SelectedValue;
		}
		else
		{
			sortType = FieldSortType.None;
			sortValue = -1;
		}
		
		// The last argument is always SortType.Ascending; direction comes only from sortType.
		var cmd = GrapeCity.Spreadsheet.Commands.PivotTables.PivotTableCommand.SortField(sortPivotTable, sortField.Index, sortType, sortValue, GrapeCity.Spreadsheet.SortType.Ascending);

		this.spread.Workbook.WorkbookSet.CommandManager.Execute(cmd, spread.Workbook, true);
		DialogResult = DialogResult.OK;
	}

	
	/// <summary>
	/// Hides this dialog while the other form is shown without blocking, and shows it again when
	/// that form closes.
	/// </summary>
	private void btnMoreOptions_Click(object sender, EventArgs e)
	{
		this.Hide();
		MoreOptionsForm sortAndFilterSummaryForm = new MoreOptionsForm();
		sortAndFilterSummaryForm.FormClosed += new FormClosedEventHandler(sortAndFilterSummaryForm_FormClosed);
		sortAndFilterSummaryForm.Show();
	}
	private void sortAndFilterSummaryForm_FormClosed(object sender, FormClosedEventArgs e)
	{
		base.Show();
	}
	/// <summary>
	/// Each radio handler enables only the combo box for its own sort direction and refreshes the
	/// summary.
	/// </summary>
	private void rdManual_CheckedChanged(object sender, EventArgs e)
	{
		UpdateSummary();
		this.cboAscending.Enabled = false;
		cboDescending.Enabled = false;
	}
	private void rdAscending_CheckedChanged(object sender, EventArgs e)
	{
		UpdateSummary();
		this.cboAscending.Enabled = true;
		cboDescending.Enabled = false;
	}
	private void rdDescending_CheckedChanged(object sender, EventArgs e)
	{
		UpdateSummary();
		this.cboAscending.Enabled = false;
		cboDescending.Enabled = true;
	}
	private void LoadLocalizedText()
	{
		this.resources = new MultilingualResourcesManager(typeof(SortOptionsForm));
		// The title format receives the pivot field's name as its argument.
		this.Text = string.Format(this.resources.GetString("Title.Text"), this.sortField.Name);
		this.btnCancel.Text = LocalizedStrings.m_ae("Button.Cancel");
		this.btnOk.Text = LocalizedStrings.m_ae("Button.OK");
		this.rdDescending.Text = this.resources.GetString("radioDescending.Text");
		this.rdAscending.Text = this.resources.GetString("radioAscending.Text");
		this.rdManual.Text = this.resources.GetString("radioManual.Text");
		this.btnMoreOptions.Text = this.resources.GetString("buttonMoreOptions.Text");
		this.lblSummary.Text = this.resources.GetString("labelSummary.Text");
		this.groupSortOption.Text = this.resources.GetString("groupSortOption.Text");
		this.groupSummary.Text = this.resources.GetString("groupSummary.Text");
	}
	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (disposing && (components != null))
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	#region Windows Form 設計工具產生的程式碼

	/// <summary>
	/// 此為設計工具支援所需的方法 - 請勿使用程式碼編輯器修改
	/// 這個方法的內容。
	/// </summary>
	private void InitializeComponent()
	{
		this.tblMain = new TableLayoutPanel();
		this.tblSummaryBtn = new TableLayoutPanel();
		this.groupSortOption = new UnderlinedLabel();
		this.groupSummary = new UnderlinedLabel();
		this.groupHelp = new UnderlinedLabel();
		this.cboDescending = new System.Windows.Forms.ComboBox();
		this.cboAscending = new System.Windows.Forms.ComboBox();
		this.rdDescending = new System.Windows.Forms.RadioButton();
		this.rdAscending = new System.Windows.Forms.RadioButton();
		this.rdManual = new System.Windows.Forms.RadioButton();
		this.lblSummary = new System.Windows.Forms.Label();
		this.btnMoreOptions = new System.Windows.Forms.Button();
		this.btnCancel = new System.Windows.Forms.Button();
		this.btnOk = new System.Windows.Forms.Button();
		this.tblMain.SuspendLayout();
		this.tblSummaryBtn.SuspendLayout();
		this.SuspendLayout();

		this.groupSortOption.Width = 200;
		this.groupSortOption.Text = "Sort options";
		this.groupSortOption.Anchor = System.Windows.Forms.AnchorStyles.Left | AnchorStyles.Right;
		this.groupSortOption.Margin = new Padding(1, 3, 3, 1);

		this.groupSummary.Width = 200;
		this.groupSummary.Text = "Summary";
		this.groupSummary.Anchor = System.Windows.Forms.AnchorStyles.Left | AnchorStyles.Right;
		this.groupSummary.Margin = new Padding(1, 9, 0, 1);

		this.groupHelp.Width = 200;
		this.groupHelp.Text = "";
		this.groupHelp.Anchor = System.Windows.Forms.AnchorStyles.Left | AnchorStyles.Right;
		this.groupHelp.Margin = new Padding(1, 3, 3, 1);
		//
		// cboDescending
		//
		this.cboDescending.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.cboDescending.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
		this.cboDescending.Enabled = false;
		this.cboDescending.Margin = new System.Windows.Forms.Padding(27, 3, 3, 3);
		this.cboDescending.FormattingEnabled = true;
		this.cboDescending.Location = new System.Drawing.Point(33, 115);
		this.cboDescending.Name = "cboDescending";
		this.cboDescending.Size = new System.Drawing.Size(259, 21);
		this.cboDescending.TabIndex = 4;
		//
		// cboAscending
		//
		this.cboAscending.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.cboAscending.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
		this.cboAscending.Enabled = false;
		this.cboAscending.Margin = new System.Windows.Forms.Padding(27, 3, 3, 3);
		this.cboAscending.FormattingEnabled = true;
		this.cboAscending.Location = new System.Drawing.Point(33, 65);
		this.cboAscending.Name = "cboAscending";
		this.cboAscending.Size = new System.Drawing.Size(259, 21);
		this.cboAscending.TabIndex = 2;
		//
		// rdDescending
		//
		this.rdDescending.AutoSize = true;
		this.rdDescending.Location = new System.Drawing.Point(17, 92);
		this.rdDescending.Margin = new System.Windows.Forms.Padding(12, 3, 3, 3);
		this.rdDescending.Name = "rdDescending";
		this.rdDescending.Size = new System.Drawing.Size(137, 17);
		this.rdDescending.TabIndex = 3;
		this.rdDescending.TabStop = true;
		this.rdDescending.Text = "Descending (Z to A) by:";
		this.rdDescending.UseVisualStyleBackColor = true;
		//
		// rdAscending
		//
		this.rdAscending.AutoSize = true;
		this.rdAscending.Location = new System.Drawing.Point(17, 42);
		this.rdAscending.Margin = new System.Windows.Forms.Padding(12, 3, 3, 3);
		this.rdAscending.Name = "rdAscending";
		this.rdAscending.Size = new System.Drawing.Size(130, 17);
		this.rdAscending.TabIndex = 1;
		this.rdAscending.TabStop = true;
		this.rdAscending.Text = "Ascending (A to Z) by:";
		this.rdAscending.UseVisualStyleBackColor = true;
		//
		// rdManual
		//
		this.rdManual.AutoSize = true;
		this.rdManual.Location = new System.Drawing.Point(17, 19);
		this.rdManual.Margin = new System.Windows.Forms.Padding(12, 0, 3, 3);
		this.rdManual.Name = "rdManual";
		this.rdManual.Size = new System.Drawing.Size(244, 17);
		this.rdManual.TabIndex = 0;
		this.rdManual.TabStop = true;
		this.rdManual.Text = "Manual (you can drag items to rearrange them)";
		this.rdManual.UseVisualStyleBackColor = true;
		//
		// lblSummary
		//
		this.lblSummary.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | AnchorStyles.Right;
		this.lblSummary.Location = new System.Drawing.Point(14, 16);
		this.lblSummary.Name = "lblSummary";
		this.lblSummary.Size = new System.Drawing.Size(290, 51);
		this.lblSummary.Margin = new Padding(12, 0, 3, 3);
		this.lblSummary.TabIndex = 0;
		this.lblSummary.Text = @"Drag items of the Units Sold field to display them in any order";
		//
		// btnMoreOptions
		//
		this.btnMoreOptions.AutoSize = true;
		this.btnMoreOptions.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
		this.btnMoreOptions.Location = new System.Drawing.Point(12, 258);
		this.btnMoreOptions.Name = "btnMoreOptions";
		this.btnMoreOptions.MinimumSize = new System.Drawing.Size(100, 25);
		this.btnMoreOptions.Size = new System.Drawing.Size(100, 25);
		this.btnMoreOptions.TabIndex = 5;
		this.btnMoreOptions.Text = "More Options...";
		this.btnMoreOptions.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
		this.btnMoreOptions.UseVisualStyleBackColor = true;
		//
		// btnCancel
		//
		this.btnCancel.AutoSize = true;
		this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
		this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.btnCancel.Location = new System.Drawing.Point(211, 258);
		this.btnCancel.Name = "btnCancel";
		this.btnCancel.Margin = new Padding(3, 3, 0, 3);
		this.btnCancel.MinimumSize = new Size(75, 25);
		this.btnCancel.Size = new System.Drawing.Size(75, 25);
		this.btnCancel.TabIndex = 7;
		this.btnCancel.Text = "Cancel";
		this.btnCancel.UseVisualStyleBackColor = true;
		//
		// btnOk
		//
		this.btnOk.AutoSize = true;
		this.btnOk.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
		this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
		this.btnOk.Location = new System.Drawing.Point(121, 258);
		this.btnOk.Name = "btnOk";
		this.btnOk.MinimumSize = new System.Drawing.Size(75, 25);
		this.btnOk.Size = new System.Drawing.Size(75, 23);
		this.btnOk.TabIndex = 6;
		this.btnOk.Text = "OK";
		this.btnOk.UseVisualStyleBackColor = true;
		//
		// tblMain
		//

		this.tblMain.Margin = new Padding(9);
		this.tblMain.AutoSize = true;
		this.tblMain.Dock = DockStyle.Fill;
		this.tblMain.ColumnCount = 1;
		this.tblMain.ColumnStyles.Add(new ColumnStyle());
		this.tblMain.Controls.Add(this.groupSortOption, 0, 0);
		this.tblMain.Controls.Add(this.rdManual, 0, 1);
		this.tblMain.Controls.Add(this.rdAscending, 0, 2);
		this.tblMain.Controls.Add(this.cboAscending, 0, 3);
		this.tblMain.Controls.Add(this.rdDescending, 0, 4);
		this.tblMain.Controls.Add(this.cboDescending, 0, 5);
		this.tblMain.Controls.Add(this.groupSummary, 0, 6);
		this.tblMain.Controls.Add(this.lblSummary, 0, 7);
		this.tblMain.Controls.Add(this.groupHelp, 0, 9);
		this.tblMain.Controls.Add(this.tblSummaryBtn, 0, 10);
		this.tblMain.RowCount = 11;
		this.tblMain.RowStyles.Add(new RowStyle());
		this.tblMain.RowStyles.Add(new RowStyle());
		this.tblMain.RowStyles.Add(new RowStyle());
		this.tblMain.RowStyles.Add(new RowStyle());
		this.tblMain.RowStyles.Add(new RowStyle());
		this.tblMain.RowStyles.Add(new RowStyle());
		this.tblMain.RowStyles.Add(new RowStyle());
		this.tblMain.RowStyles.Add(new RowStyle());
		this.tblMain.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
		this.tblMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 6));
		this.tblMain.RowStyles.Add(new RowStyle());

		this.tblSummaryBtn.AutoSize = true;
		this.tblSummaryBtn.Dock = DockStyle.Fill;
		this.tblSummaryBtn.ColumnCount = 4;
		this.tblSummaryBtn.ColumnStyles.Add(new ColumnStyle());
		this.tblSummaryBtn.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
		this.tblSummaryBtn.ColumnStyles.Add(new ColumnStyle());
		this.tblSummaryBtn.ColumnStyles.Add(new ColumnStyle());
		this.tblSummaryBtn.Controls.Add(this.btnMoreOptions, 0, 0);
		this.tblSummaryBtn.Controls.Add(this.btnOk, 2, 0);
		this.tblSummaryBtn.Controls.Add(this.btnCancel, 3, 0);
		this.tblSummaryBtn.RowCount = 1;
		this.tblSummaryBtn.RowStyles.Add(new RowStyle());

		//
		// SortForm
		//
		this.AcceptButton = this.btnOk;
		this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
		this.CancelButton = this.btnCancel;
		this.AutoSize = true;
		this.ClientSize = new System.Drawing.Size(307, 297);
		this.Controls.Add(this.tblMain);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		this.Padding = new System.Windows.Forms.Padding(6, 6, 6, 3);
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "SortForm";
		this.Text = "SortOptions";
		this.Load += new System.EventHandler(this.SortForm_Load);
		this.tblSummaryBtn.ResumeLayout(false);
		this.tblMain.ResumeLayout(false);
		this.ResumeLayout(false);
	}

	#endregion
	private UnderlinedLabel groupSortOption;
	private UnderlinedLabel groupSummary;
	private UnderlinedLabel groupHelp;
	private System.Windows.Forms.ComboBox cboDescending;
	private System.Windows.Forms.ComboBox cboAscending;
	private System.Windows.Forms.RadioButton rdDescending;
	private System.Windows.Forms.RadioButton rdAscending;
	private System.Windows.Forms.RadioButton rdManual;
	private System.Windows.Forms.Label lblSummary;
	private System.Windows.Forms.Button btnMoreOptions;
	private System.Windows.Forms.Button btnCancel;
	private System.Windows.Forms.Button btnOk;
	private System.Windows.Forms.TableLayoutPanel tblMain;
	private TableLayoutPanel tblSummaryBtn;
}
