/*
 * Shows a dialog that builds a value filter on a pivot field from a chosen data field, a
 * comparison operator and one or two numeric or date values. The constructor fills both combo
 * boxes and widens the dialog to fit the longest data field name. When the field's existing value
 * filter has the requested type, the constructor also preloads its values. Choosing an operator
 * shows or hides the second value box. On OK, each entered text is parsed by TryParseValue, and a
 * filter command runs through the spread's undo manager before DialogResult is set to OK.
 */
#pragma warning disable 1591
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.Spreadsheet.Commands.PivotTables;
using GrapeCity.Spreadsheet.PivotTables;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.EnhancedFilter;

internal class PivotValueFilterForm : System.Windows.Forms.Form
{
	private PivotValueFilterForm()
	{
		this.InitializeComponent();
	}

	public PivotValueFilterForm(FarPoint.Win.Spread.RalraNo spread, GrapeCity.Spreadsheet.PivotTables.IPivotTable pivotTable, GrapeCity.Spreadsheet.PivotTables.IPivotField pivotField, PivotFilterType filterType) : this()
	{
		PivotValueFilterForm.FilterTypeMatcher matcher = new PivotValueFilterForm.FilterTypeMatcher();
		matcher.filterType = filterType;
		this.spread = spread;
		this.pivotTable = pivotTable;
		this.pivotField = pivotField;
		GrapeCity.Spreadsheet.PivotTables.IPivotFilter otherFilter;
		GrapeCity.Spreadsheet.PivotTables.IPivotFilter value;
		// Of the two filters returned, value is the one read below to preload the data field and
		// value boxes.
		PivotSelectionHelper.GetPivotFilters(pivotField, out otherFilter, out value);
		this.filterTypeComboBox.DisplayMember = "key";
		this.filterTypeComboBox.ValueMember = "value";
		List<KeyValuePair<string, GrapeCity.Spreadsheet.PivotTables.PivotFilterType>> list = this.CreateFilterTypeList();
		// A requested type not offered in the list falls back to ManualEqual.
		bool flag = list.Any(matcher.MatchesFilterType);
		if (!flag)
		{
			matcher.filterType = GrapeCity.Spreadsheet.PivotTables.PivotFilterType.ManualEqual;
		}
		this.filterTypeComboBox.DataSource = list;
		// Setting DataSource selects the first item. Clearing the selection before the handler is
		// attached makes the assignment at the end of the constructor always change the index, so
		// OnFilterTypeChanged runs even when the chosen type is the first item, ManualEqual.
		this.filterTypeComboBox.SelectedIndex = -1;
		this.filterTypeComboBox.SelectedIndexChanged += this.OnFilterTypeChanged;
		this.ApplyLocalizedText();
		// With no data fields the data field list stays empty and no existing values are
		// preloaded.
		int count = pivotTable.DataFields.Count;
		if (count > 0)
		{
			List<KeyValuePair<GrapeCity.Spreadsheet.PivotTables.IPivotField, string>> list2 = new List<KeyValuePair<GrapeCity.Spreadsheet.PivotTables.IPivotField, string>>();
			this.dataFieldComboBox.DisplayMember = "value";
			this.dataFieldComboBox.ValueMember = "key";
			for (int i = 0; i < count; i++)
			{
				GrapeCity.Spreadsheet.PivotTables.IPivotField dataField = pivotTable.DataFields[i];
				list2.Add(new KeyValuePair<GrapeCity.Spreadsheet.PivotTables.IPivotField, string>(dataField, dataField.Name));
			}
			this.dataFieldComboBox.DataSource = list2;
			double num = PivotValueFilterForm.GetMaxTextWidth(this.dataFieldComboBox, list2);
			// For example, a longest name of 120.4 px plus a 17 px scroll bar gives Ceiling(137.4)
			// + 10 = 148, so a 108 px combo box grows to 148 and the form widens by 40.
			int num2 = (int)Math.Ceiling(num + SystemInformation.VerticalScrollBarWidth) + 10;
			if (num2 > this.dataFieldComboBox.Width)
			{
				base.Width += num2 - this.dataFieldComboBox.Width;
				this.dataFieldComboBox.Width = num2;
			}
			// Values are preloaded only when the existing filter has the same type as the one
			// being opened; otherwise the first data field is selected.
			if (value != null && value.FilterType == matcher.filterType)
			{
				this.dataFieldComboBox.Text = value.DataField.Name;
				object obj = PivotFilterDialog.ToCellValue(value.Value1);
				if (obj != null)
				{
					this.value1TextBox.Text = obj.ToString();
				}
				if (matcher.filterType == GrapeCity.Spreadsheet.PivotTables.PivotFilterType.ManualBetween || matcher.filterType == GrapeCity.Spreadsheet.PivotTables.PivotFilterType.ManualDoesNotBetween)
				{
					obj = PivotFilterDialog.ToCellValue(value.Value2);
					if (obj != null)
					{
						this.value2TextBox.Text = obj.ToString();
					}
				}
			}
			else
			{
				this.dataFieldComboBox.SelectedIndex = 0;
			}
		}
		// This selection raises OnFilterTypeChanged, which sets whether the second value box is
		// visible.
		this.filterTypeComboBox.SelectedValue = matcher.filterType;
	}

	/// <summary>
	/// Measures each display string in the combo box's font without wrapping and returns the widest
	/// width in pixels, or 0 for an empty list.
	/// </summary>
	internal static double GetMaxTextWidth(ComboBox comboBox, List<KeyValuePair<GrapeCity.Spreadsheet.PivotTables.IPivotField, string>> items)
	{
		double result = 0.0;
		double result2 = 0.0;
		Graphics graphics = comboBox.CreateGraphics();
		foreach (KeyValuePair<GrapeCity.Spreadsheet.PivotTables.IPivotField, string> current in items)
		{
			string value = current.Value;
			result = (double)graphics.MeasureString(value, comboBox.Font, 2147483647).Width;
			if (result2 < result)
			{
				result2 = result;
			}
		}
		graphics.Dispose();
		return result2;
	}

	private void OnFilterTypeChanged(object sender, EventArgs e)
	{
		PivotFilterType pivotFilterType = (PivotFilterType)this.filterTypeComboBox.SelectedValue;
		if (pivotFilterType == GrapeCity.Spreadsheet.PivotTables.PivotFilterType.ManualBetween || pivotFilterType == GrapeCity.Spreadsheet.PivotTables.PivotFilterType.ManualDoesNotBetween)
		{
			this.andLabel.Visible = (this.value2TextBox.Visible = true);
			return;
		}
		this.andLabel.Visible = (this.value2TextBox.Visible = false);
	}

	/// <summary>
	/// The title format receives the pivot field's name as its first argument.
	/// </summary>
	private void ApplyLocalizedText()
	{
		this.Text = string.Format(ResourceStrings3.GetString("Dialog.ValueTitle"), this.pivotField.Name);
		this.andLabel.Text = ResourceStrings3.GetString("Dialog.labelAnd");
		this.headerLabel.Text = ResourceStrings3.GetString("Dialog.ValueInfo");
		this.cancelButton.Text = ResourceStrings3.GetString("Button.Cancel");
		this.okButton.Text = ResourceStrings3.GetString("Button.OK");
	}

	/// <summary>
	/// Selecting all the text means typing replaces any preloaded value at once.
	/// </summary>
	protected override void OnShown(EventArgs e)
	{
		base.OnShown(e);
		this.value1TextBox.Focus();
		this.value1TextBox.SelectAll();
	}

	private void OnFormLoad(object sender, EventArgs e)
	{
	}

	/// <summary>
	/// The list order is the dropdown order; each key is the shown text and each value the filter
	/// type stored as SelectedValue.
	/// </summary>
	private List<KeyValuePair<string, PivotFilterType>> CreateFilterTypeList()
	{
		return new List<KeyValuePair<string, PivotFilterType>>
		{
			new KeyValuePair<string, PivotFilterType>(ResourceStrings3.GetString("DialogOperator.Equals"), PivotFilterType.ManualEqual),
			new KeyValuePair<string, PivotFilterType>(ResourceStrings3.GetString("DialogOperator.NotEqual"), PivotFilterType.ManualNotEqual),
			new KeyValuePair<string, PivotFilterType>(ResourceStrings3.GetString("DialogOperator.IsGreaterThan"), PivotFilterType.ManualGreaterThan),
			new KeyValuePair<string, PivotFilterType>(ResourceStrings3.GetString("DialogOperator.IsGreaterThanOrEqualTo"), PivotFilterType.ManualGreaterThanOrEqual),
			new KeyValuePair<string, PivotFilterType>(ResourceStrings3.GetString("DialogOperator.IsLessThan"), PivotFilterType.ManualLessThan),
			new KeyValuePair<string, PivotFilterType>(ResourceStrings3.GetString("DialogOperator.IsLessThanOrEqualTo"), PivotFilterType.ManualLessThanOrEqual),
			new KeyValuePair<string, PivotFilterType>(ResourceStrings3.GetString("DialogOperator.Between"), PivotFilterType.ManualBetween),
			new KeyValuePair<string, PivotFilterType>(ResourceStrings3.GetString("DialogOperator.NotBetween"), PivotFilterType.ManualDoesNotBetween)
		};
	}

	/// <summary>
	/// Tries a number first (current culture, any style), then a date (invariant culture) turned
	/// into a day serial. Null or empty text returns false with NaN.
	/// </summary>
	internal static bool TryParseValue(string text, out double result)
	{
		result = double.NaN;
		if (string.IsNullOrEmpty(text))
		{
			return false;
		}
		if (!double.TryParse(text, NumberStyles.Any, CultureInfo.CurrentCulture, out result))
		{
			DateTime dateTime;
			if (DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AllowTrailingWhite | DateTimeStyles.AllowInnerWhite | DateTimeStyles.NoCurrentDateDefault, out dateTime))
			{
				// 864000000000 ticks is one day. With NoCurrentDateDefault, a time-only entry
				// lands on day one of year 1, so it is placed on the OLE base date and gives a
				// fraction, for example "12:00" becomes 0.5.
				if (dateTime.Ticks < 864000000000L)
				{
					DateTime today = new DateTime(1899, 12, 30);
					DateTime dateTime2 = today.AddTicks(dateTime.TimeOfDay.Ticks);
					result = dateTime2.ToOADate();
				}
				else
				{
					result = dateTime.ToOADate();
					// Dates on or before 1899-12-31 give serials of 1 or less and are rejected.
					if (result <= 1.0)
					{
						return false;
					}
					// Serials below 61 are shifted down by one to match the spreadsheet's 1900 day
					// count, for example 1900-01-01 gives OLE 2, which becomes 1. From 1900-03-01,
					// OLE 61, the two agree.
					if (result < 61.0)
					{
						result -= 1.0;
					}
				}
				return true;
			}
			return false;
		}
		return true;
	}

	/// <summary>
	/// The first value is always checked and the second only for the between types. A failed parse
	/// shows a warning, focuses the bad box and leaves the dialog open. Otherwise the filter is
	/// built from the field's Index and the chosen data field's Position.
	/// </summary>
	private void OnOkClick(object sender, EventArgs e)
	{
		string b = (this.value1TextBox.Text != null) ? this.value1TextBox.Text.Trim() : null;
		object obj = null;
		object value = null;
		PivotFilterType pivotFilterType = (PivotFilterType)this.filterTypeComboBox.SelectedValue;
		double value2;
		if (!PivotValueFilterForm.TryParseValue(b, out value2))
		{
			MessageBox.Show(ResourceStrings3.GetString("Dialog.NumberInvalidMessage"), this.spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			this.value1TextBox.Focus();
			return;
		}
		obj = value2;
		if (pivotFilterType == GrapeCity.Spreadsheet.PivotTables.PivotFilterType.ManualBetween || pivotFilterType == GrapeCity.Spreadsheet.PivotTables.PivotFilterType.ManualDoesNotBetween)
		{
			string b2 = (this.value2TextBox.Text != null) ? this.value2TextBox.Text.Trim() : null;
			double value3;
			if (PivotValueFilterForm.TryParseValue(b2, out value3))
			{
				value = value3;
			}
			else
			{
				MessageBox.Show(ResourceStrings3.GetString("Dialog.NumberInvalidMessage"), this.spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				this.value2TextBox.Focus();
				return;
			}
		}
		GrapeCity.Spreadsheet.Commands.Command command = PivotTableCommand.Filter(this.pivotTable, this.pivotField.Index, pivotFilterType, obj, value, ((GrapeCity.Spreadsheet.PivotTables.IPivotField)this.dataFieldComboBox.SelectedValue).Position, false);
		// Running the command through UndoManager makes the filter change undoable.
		this.spread.UndoManager.Execute(command);
		base.DialogResult = System.Windows.Forms.DialogResult.OK;
	}

	/// <summary>
	/// The components container is disposed only on an explicit dispose, not on finalization.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (disposing && this.components != null)
		{
			this.components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// The main table stacks header, settings and buttons. The settings row holds five columns, and
	/// only the first value box's column stretches. Enter triggers OK through AcceptButton, and Esc
	/// or Cancel closes the dialog without running a command.
	/// </summary>
	private void InitializeComponent()
	{
		this.mainTable = new System.Windows.Forms.TableLayoutPanel();
		this.buttonTable = new System.Windows.Forms.TableLayoutPanel();
		this.headerLabel = new UnderlinedLabel();
		this.cancelButton = new System.Windows.Forms.Button();
		this.okButton = new System.Windows.Forms.Button();
		this.settingsTable = new System.Windows.Forms.TableLayoutPanel();
		this.dataFieldComboBox = new System.Windows.Forms.ComboBox();
		this.filterTypeComboBox = new System.Windows.Forms.ComboBox();
		this.value1TextBox = new System.Windows.Forms.TextBox();
		this.value2TextBox = new System.Windows.Forms.TextBox();
		this.andLabel = new System.Windows.Forms.Label();
		this.settingsTable.SuspendLayout();
		this.mainTable.SuspendLayout();
		this.buttonTable.SuspendLayout();
		base.SuspendLayout();
		this.headerLabel.Dock = System.Windows.Forms.DockStyle.Top;
		this.headerLabel.Margin = new System.Windows.Forms.Padding(3, 6, 6, 3);
		this.headerLabel.Name = "gr";
		this.headerLabel.TabIndex = 0;
		this.headerLabel.TabStop = false;
		this.headerLabel.Text = "Show items for which";
		this.cancelButton.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
		this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.cancelButton.Margin = new System.Windows.Forms.Padding(3);
		this.cancelButton.Name = "btnCancel";
		this.cancelButton.Size = new System.Drawing.Size(80, 27);
		this.cancelButton.TabIndex = 6;
		this.cancelButton.Text = "Cancel";
		this.cancelButton.UseVisualStyleBackColor = true;
		this.okButton.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
		this.okButton.Margin = new System.Windows.Forms.Padding(3, 3, 9, 3);
		this.okButton.Name = "btnOk";
		this.okButton.Size = new System.Drawing.Size(80, 27);
		this.okButton.TabIndex = 5;
		this.okButton.Text = "OK";
		this.okButton.UseVisualStyleBackColor = true;
		this.okButton.Click += new System.EventHandler(this.OnOkClick);
		this.mainTable.AutoSize = true;
		this.mainTable.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this.mainTable.ColumnCount = 1;
		this.mainTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.mainTable.Controls.Add(this.headerLabel, 0, 0);
		this.mainTable.Controls.Add(this.settingsTable, 0, 1);
		this.mainTable.Controls.Add(this.buttonTable, 0, 2);
		this.mainTable.Name = "tblMain";
		this.mainTable.RowCount = 3;
		this.mainTable.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.mainTable.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.mainTable.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.mainTable.Dock = System.Windows.Forms.DockStyle.Fill;
		this.mainTable.TabStop = false;
		this.buttonTable.AutoSize = true;
		this.buttonTable.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this.buttonTable.Dock = System.Windows.Forms.DockStyle.Bottom;
		this.buttonTable.ColumnCount = 3;
		this.buttonTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100f));
		this.buttonTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.buttonTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.buttonTable.Controls.Add(this.okButton, 1, 0);
		this.buttonTable.Controls.Add(this.cancelButton, 2, 0);
		this.buttonTable.Name = "tblButtons";
		this.buttonTable.RowCount = 1;
		this.buttonTable.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.buttonTable.Size = new System.Drawing.Size(200, 30);
		this.buttonTable.TabStop = false;
		this.settingsTable.ColumnCount = 5;
		this.settingsTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.settingsTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.settingsTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100f));
		this.settingsTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.settingsTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.settingsTable.Controls.Add(this.dataFieldComboBox, 0, 0);
		this.settingsTable.Controls.Add(this.filterTypeComboBox, 1, 0);
		this.settingsTable.Controls.Add(this.value1TextBox, 2, 0);
		this.settingsTable.Controls.Add(this.andLabel, 3, 0);
		this.settingsTable.Controls.Add(this.value2TextBox, 4, 0);
		this.settingsTable.Dock = System.Windows.Forms.DockStyle.Top;
		this.settingsTable.Name = "tblSettings";
		this.settingsTable.Margin = new System.Windows.Forms.Padding(8, 3, 3, 3);
		this.settingsTable.RowCount = 1;
		this.settingsTable.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.settingsTable.AutoSize = true;
		this.settingsTable.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this.settingsTable.TabStop = false;
		this.dataFieldComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.dataFieldComboBox.FormattingEnabled = true;
		this.dataFieldComboBox.Location = new System.Drawing.Point(16, 3);
		this.dataFieldComboBox.Margin = new System.Windows.Forms.Padding(8, 3, 3, 3);
		this.dataFieldComboBox.Name = "cboDataField";
		this.dataFieldComboBox.Size = new System.Drawing.Size(108, 21);
		this.dataFieldComboBox.TabIndex = 0;
		this.filterTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.filterTypeComboBox.FormattingEnabled = true;
		this.filterTypeComboBox.Location = new System.Drawing.Point(130, 3);
		this.filterTypeComboBox.Name = "cboType";
		this.filterTypeComboBox.Size = new System.Drawing.Size(168, 21);
		this.filterTypeComboBox.TabIndex = 1;
		this.value1TextBox.Dock = System.Windows.Forms.DockStyle.Fill;
		this.value1TextBox.Location = new System.Drawing.Point(304, 3);
		this.value1TextBox.Name = "txtValue1";
		this.value1TextBox.Size = new System.Drawing.Size(79, 20);
		this.value1TextBox.TabIndex = 2;
		this.value2TextBox.Location = new System.Drawing.Point(421, 3);
		this.value2TextBox.Name = "txtValue2";
		this.value2TextBox.Size = new System.Drawing.Size(84, 20);
		this.value2TextBox.TabIndex = 3;
		this.andLabel.AutoSize = true;
		this.andLabel.Location = new System.Drawing.Point(389, 5);
		this.andLabel.Margin = new System.Windows.Forms.Padding(3, 5, 3, 0);
		this.andLabel.Name = "lblAnd";
		this.andLabel.Size = new System.Drawing.Size(26, 13);
		this.andLabel.TabIndex = 2;
		this.andLabel.Text = "And";
		base.AcceptButton = this.okButton;
		base.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
		base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
		base.CancelButton = this.cancelButton;
		base.ClientSize = new System.Drawing.Size(520, 113);
		base.Controls.Add(this.mainTable);
		base.Padding = new System.Windows.Forms.Padding(6);
		base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		base.MaximizeBox = false;
		base.MinimizeBox = false;
		base.Name = "PivotTableValueFilterForm";
		base.ShowIcon = false;
		this.Text = "PivotTableValueFilterForm";
		base.Load += new System.EventHandler(this.OnFormLoad);
		this.settingsTable.ResumeLayout(false);
		this.settingsTable.PerformLayout();
		this.buttonTable.ResumeLayout(false);
		this.buttonTable.PerformLayout();
		this.mainTable.ResumeLayout(false);
		this.mainTable.PerformLayout();
		base.ResumeLayout(false);
	}

	/// <summary>
	/// The pivot table, field and spread are set once in the constructor and used when OK is
	/// clicked.
	/// </summary>
	private GrapeCity.Spreadsheet.PivotTables.IPivotTable pivotTable;

	private GrapeCity.Spreadsheet.PivotTables.IPivotField pivotField;

	private RalraNo spread;

	private CustomAutoFilterType customFilterType;

	private IContainer components;

	private UnderlinedLabel headerLabel;

	private TableLayoutPanel settingsTable;

	private TableLayoutPanel mainTable;

	private TableLayoutPanel buttonTable;

	private ComboBox dataFieldComboBox;

	private ComboBox filterTypeComboBox;

	private TextBox value1TextBox;

	private TextBox value2TextBox;

	private Label andLabel;

	private Button cancelButton;

	private Button okButton;

	/// <summary>
	/// Holds the filter type to look for and serves as the predicate when the constructor checks
	/// whether the list offers it.
	/// </summary>
	private sealed class FilterTypeMatcher
	{
		public PivotFilterType filterType;

		internal bool MatchesFilterType(KeyValuePair<string, PivotFilterType> item)
		{
			return item.Value == this.filterType;
		}
	}
}
#pragma warning restore 1591
