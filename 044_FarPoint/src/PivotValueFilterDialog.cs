/*
 * Shows a modal dialog that filters one pivot field by comparing a chosen data field against one
 * or two numbers. The constructor fills the data field and operator lists, widens the form to fit
 * the longest data field name, and reloads an existing value filter when its type matches the
 * requested operator. Changing the operator shows or hides the second value box used by the
 * between operators. On OK, both inputs are parsed as numbers or dates, turned into a filter
 * command, and run through the spread's undo manager before the dialog closes.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

internal class PivotValueFilterDialog : Form
{
	/// <summary>
	/// Pivot table and field captured by the public constructor; OnOkClick later uses both to build
	/// the filter command, and ApplyLocalization uses the field name in the title.
	/// </summary>
	private GrapeCity.Spreadsheet.PivotTables.IPivotTable pivotTable;
	private GrapeCity.Spreadsheet.PivotTables.IPivotField pivotField;
	/// <summary>
	/// Supplies the message box caption and the undo manager that executes the filter command.
	/// </summary>
	private FarPoint.Win.Spread.RalraNo spread;
	private FarPoint.Win.Spread.EnhancedFilter.CustomAutoFilterType customFilterType;
	/// <summary>
	/// Only ever disposed in Dispose; InitializeComponent does not assign it, so it stays null
	/// unless something else sets it.
	/// </summary>
	private global::System.ComponentModel.IContainer components;
	private UnderlinedLabel headerLabel;
	private TableLayoutPanel settingsPanel;
	private TableLayoutPanel mainPanel;
	private TableLayoutPanel buttonPanel;
	private ComboBox dataFieldComboBox;
	private ComboBox operatorComboBox;
	private TextBox value1TextBox;
	private TextBox value2TextBox;
	private global::System.Windows.Forms.Label andLabel;
	private Button cancelButton;
	private Button okButton;

	/// <summary>
	/// Only builds the controls; the public constructor chains to it so the controls exist before
	/// any of them are configured.
	/// </summary>
	private PivotValueFilterDialog ()
	{
		this.InitializeComponent ();
		return;
	}

	public PivotValueFilterDialog (FarPoint.Win.Spread.RalraNo spread, GrapeCity.Spreadsheet.PivotTables.IPivotTable pivotTable, GrapeCity.Spreadsheet.PivotTables.IPivotField pivotField, GrapeCity.Spreadsheet.PivotTables.PivotFilterType filterType)
		: this ()
	{
		// Holds the operator to preselect, and its MatchesOperator method is the predicate given
		// to Any below.
		PivotValueFilterDialog.FilterOperatorState state = new PivotValueFilterDialog.FilterOperatorState ();
		state.operatorType = filterType;
		this.spread = spread;
		this.pivotTable = pivotTable;
		this.pivotField = pivotField;
		GrapeCity.Spreadsheet.PivotTables.IPivotFilter valueFilter;
		GrapeCity.Spreadsheet.PivotTables.IPivotFilter otherFilter;
		System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, GrapeCity.Spreadsheet.PivotTables.PivotFilterType>> operators;
		bool hasOperator;
		int dataFieldCount;
		System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<GrapeCity.Spreadsheet.PivotTables.IPivotField, string>> dataFields;
		int index;
		// Splits the field's current filters into a value filter and some other filter; only the
		// value filter is used here, to restore earlier input.
		PivotTableHelper2.GetPivotFilters (pivotField, out otherFilter, out valueFilter);
		// Each operator entry is a pair of display text and filter type, so SelectedValue later
		// yields the PivotFilterType directly.
		this.operatorComboBox.DisplayMember = "key";
		this.operatorComboBox.ValueMember = "value";
		operators = this.CreateOperatorList ();
		// A requested filter type that is not one of the eight listed operators falls back to
		// Equals, so the final SelectedValue assignment always matches an item.
		hasOperator = operators.Any (state.MatchesOperator);
		if (!hasOperator) {
			state.operatorType = GrapeCity.Spreadsheet.PivotTables.PivotFilterType.Equals;
		}
		this.operatorComboBox.DataSource = (object)operators;
		// Binding the list selects its first item, and that change happens before the handler is
		// attached. Resetting to -1 means the assignment at the end of the constructor is a real
		// change, so OnOperatorChanged runs once and sets the visibility of the second value box.
		this.operatorComboBox.SelectedIndex = -1;
		this.operatorComboBox.SelectedIndexChanged += new global::System.EventHandler (this.OnOperatorChanged);
		this.ApplyLocalization ();
		// With no data fields, the data field box stays empty and unbound. OnOkClick then finds no
		// selected field and returns without closing.
		dataFieldCount = pivotTable.DataFields.Count;
		if (dataFieldCount > 0) {
			dataFields = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<GrapeCity.Spreadsheet.PivotTables.IPivotField, string>> ();
			// Here the pairs are reversed: the field object is the value and its name is the
			// display text, so SelectedValue in OnOkClick returns the IPivotField itself.
			this.dataFieldComboBox.DisplayMember = "value";
			this.dataFieldComboBox.ValueMember = "key";
			for (index = 0; index < dataFieldCount; index++) {
				GrapeCity.Spreadsheet.PivotTables.IPivotField field = pivotTable.DataFields[index];
				dataFields.Add (new System.Collections.Generic.KeyValuePair<GrapeCity.Spreadsheet.PivotTables.IPivotField, string> (field, field.Name));
			}
			this.dataFieldComboBox.DataSource = dataFields;
			double textWidth = PivotValueFilterDialog.MeasureMaxTextWidth (this.dataFieldComboBox, dataFields);
			// The widest name plus room for a scrollbar and 10 pixels of margin. For example, a
			// 150.3 pixel name with a 17 pixel scrollbar gives ceil(167.3) + 10 = 178, and against
			// the initial 108 pixel box the form grows by 70.
			int requiredWidth = (int)Math.Ceiling (textWidth + (double)SystemInformation.VerticalScrollBarWidth) + 10;
			if (requiredWidth > this.dataFieldComboBox.Width) {
				// The form is widened by the same amount as the box so that the other controls in
				// the row keep their width.
				base.Width += requiredWidth - this.dataFieldComboBox.Width;
				this.dataFieldComboBox.Width = requiredWidth;
			}
			// Earlier input is restored only when the existing value filter has the same type as
			// the operator being preselected. Otherwise the first data field is chosen and the
			// value boxes stay empty.
			if (valueFilter != null && valueFilter.FilterType == state.operatorType) {
				// The box is a drop-down list, so setting Text selects the entry whose displayed
				// name matches.
				this.dataFieldComboBox.Text = valueFilter.DataField.Name;
				object value = PivotFilterForm.ToNativeValue (valueFilter.Value1);
				if (value != null && value != null) {
					this.value1TextBox.Text = value.ToString ();
				}
				// Value2 is meaningful only for the two range operators, so it is not loaded for
				// the others.
				if (state.operatorType == GrapeCity.Spreadsheet.PivotTables.PivotFilterType.Between || state.operatorType == GrapeCity.Spreadsheet.PivotTables.PivotFilterType.NotBetween) {
					value = PivotFilterForm.ToNativeValue (valueFilter.Value2);
					if (value != null && value != null) {
						this.value2TextBox.Text = value.ToString ();
					}
				}
			}
			else {
				this.dataFieldComboBox.SelectedIndex = 0;
			}
		}
		// Preselects the operator, which raises SelectedIndexChanged and so runs OnOperatorChanged
		// for the initial layout.
		this.operatorComboBox.SelectedValue = state.operatorType;
		return;
	}

	/// <summary>
	/// Returns the widest rendered name in the combo box's font, or 0 for an empty list. Passing
	/// int.MaxValue as the layout width keeps long names on one line so their full width is
	/// measured.
	/// </summary>
	internal static double MeasureMaxTextWidth (ComboBox comboBox, System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<GrapeCity.Spreadsheet.PivotTables.IPivotField, string>> items)
	{
		double width = 0.0;
		double maxWidth = 0.0;
		global::System.Drawing.Graphics graphics = comboBox.CreateGraphics ();
		foreach (System.Collections.Generic.KeyValuePair<GrapeCity.Spreadsheet.PivotTables.IPivotField, string> item in items) {
			string text = item.Value;
			width = (double)graphics.MeasureString (text, comboBox.Font, int.MaxValue).Width;
			if (maxWidth < width) {
				maxWidth = width;
			}
		}
		graphics.Dispose ();
		return maxWidth;
	}

	/// <summary>
	/// Only Between and NotBetween take a second bound, so the And label and second text box are
	/// shown for those two operators alone.
	/// </summary>
	private void OnOperatorChanged (object sender, EventArgs e)
	{
		// The cast relies on the operator list binding; SelectedValue is the PivotFilterType half
		// of the selected pair.
		GrapeCity.Spreadsheet.PivotTables.PivotFilterType filterType = (GrapeCity.Spreadsheet.PivotTables.PivotFilterType)this.operatorComboBox.SelectedValue;
		if (filterType == GrapeCity.Spreadsheet.PivotTables.PivotFilterType.Between || filterType == GrapeCity.Spreadsheet.PivotTables.PivotFilterType.NotBetween) {
			this.andLabel.Visible = (this.value2TextBox.Visible = true);
			return;
		}
		this.andLabel.Visible = (this.value2TextBox.Visible = false);
		return;
	}

	private void ApplyLocalization ()
	{
		this.Text = string.Format (LocalizedStrings.m_ae ("Dialog.ValueTitle"), this.pivotField.Name);
		this.andLabel.Text = LocalizedStrings.m_ae ("Dialog.labelAnd");
		this.headerLabel.Text = LocalizedStrings.m_ae ("Dialog.ValueInfo");
		this.cancelButton.Text = LocalizedStrings.m_ae ("Button.Cancel");
		this.okButton.Text = LocalizedStrings.m_ae ("Button.OK");
		return;
	}

	/// <summary>
	/// Runs once the form is visible. Focus and SelectAll let the user type straight over a
	/// restored value.
	/// </summary>
	protected override void OnShown (EventArgs e)
	{
		base.OnShown (e);
		this.value1TextBox.Focus ();
		this.value1TextBox.SelectAll ();
		return;
	}

	private void OnFormLoad (object sender, EventArgs e)
	{
	}

	/// <summary>
	/// Rebuilt on each call. The order here is the order shown in the drop-down, and every
	/// PivotFilterType absent from it makes the constructor fall back to Equals.
	/// </summary>
	private System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, GrapeCity.Spreadsheet.PivotTables.PivotFilterType>> CreateOperatorList ()
	{
		return new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, GrapeCity.Spreadsheet.PivotTables.PivotFilterType>> {
			new System.Collections.Generic.KeyValuePair<string, GrapeCity.Spreadsheet.PivotTables.PivotFilterType> (LocalizedStrings.m_ae ("DialogOperator.Equals"), GrapeCity.Spreadsheet.PivotTables.PivotFilterType.Equals),
			new System.Collections.Generic.KeyValuePair<string, GrapeCity.Spreadsheet.PivotTables.PivotFilterType> (LocalizedStrings.m_ae ("DialogOperator.NotEqual"), GrapeCity.Spreadsheet.PivotTables.PivotFilterType.NotEquals),
			new System.Collections.Generic.KeyValuePair<string, GrapeCity.Spreadsheet.PivotTables.PivotFilterType> (LocalizedStrings.m_ae ("DialogOperator.IsGreaterThan"), GrapeCity.Spreadsheet.PivotTables.PivotFilterType.IsGreaterThan),
			new System.Collections.Generic.KeyValuePair<string, GrapeCity.Spreadsheet.PivotTables.PivotFilterType> (LocalizedStrings.m_ae ("DialogOperator.IsGreaterThanOrEqualTo"), GrapeCity.Spreadsheet.PivotTables.PivotFilterType.IsGreaterThanOrEqualsTo),
			new System.Collections.Generic.KeyValuePair<string, GrapeCity.Spreadsheet.PivotTables.PivotFilterType> (LocalizedStrings.m_ae ("DialogOperator.IsLessThan"), GrapeCity.Spreadsheet.PivotTables.PivotFilterType.IsLessThan),
			new System.Collections.Generic.KeyValuePair<string, GrapeCity.Spreadsheet.PivotTables.PivotFilterType> (LocalizedStrings.m_ae ("DialogOperator.IsLessThanOrEqualTo"), GrapeCity.Spreadsheet.PivotTables.PivotFilterType.IsLessThanOrEqualsTo),
			new System.Collections.Generic.KeyValuePair<string, GrapeCity.Spreadsheet.PivotTables.PivotFilterType> (LocalizedStrings.m_ae ("DialogOperator.Between"), GrapeCity.Spreadsheet.PivotTables.PivotFilterType.Between),
			new System.Collections.Generic.KeyValuePair<string, GrapeCity.Spreadsheet.PivotTables.PivotFilterType> (LocalizedStrings.m_ae ("DialogOperator.NotBetween"), GrapeCity.Spreadsheet.PivotTables.PivotFilterType.NotBetween)
		};
	}

	/// <summary>
	/// Accepts a plain number first, then a date or time, which is converted to an OLE Automation
	/// day number. Returns false for null, empty or unparseable text; in that case result is NaN or
	/// whatever the failed parse left.
	/// </summary>
	private bool TryParseNumber (string text, out double result)
	{
		result = double.NaN;
		if (string.IsNullOrEmpty (text)) {
			return false;
		}
		// NumberStyles.Any with the current culture allows that culture's separators, currency
		// symbol, exponent and parentheses. The date fallback below uses the invariant culture
		// instead.
		if (!double.TryParse (text, global::System.Globalization.NumberStyles.Any, global::System.Globalization.CultureInfo.CurrentCulture, out result)) {
			System.DateTime date;
			// NoCurrentDateDefault makes a time-only string parse onto 0001-01-01 instead of
			// today's date, which is what the one-day tick test below detects.
			if (System.DateTime.TryParse (text, global::System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.NoCurrentDateDefault | System.Globalization.DateTimeStyles.AllowInnerWhite | System.Globalization.DateTimeStyles.AllowTrailingWhite, out date)) {
				// 864000000000 ticks is one day, so this branch means no date was given. For
				// example, "6:00" is moved onto 1899-12-30, the OLE Automation day zero, and
				// becomes 0.25.
				if (date.Ticks < 864000000000L) {
					System.DateTime timeOnly;
					System.DateTime baseDate = new System.DateTime (1899, 12, 30);
					timeOnly = baseDate.AddTicks (date.TimeOfDay.Ticks);
					result = timeOnly.ToOADate ();
				}
				else {
					result = date.ToOADate ();
					// A date of 1899-12-31 or earlier gives 1.0 or less and is rejected.
					if (result <= 1.0) {
						return false;
					}
					// Day numbers below 61 are moved down by one. For example, 1900-01-01 gives
					// 2.0 and becomes 1.0, while 1900-03-01 gives 61.0 and stays unchanged.
					if (result < 61.0) {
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
	/// Validates the input before doing anything. On any failure it returns without setting
	/// DialogResult, so the dialog stays open with focus on the offending box.
	/// </summary>
	private void OnOkClick (object sender, EventArgs e)
	{
		string text1 = ((this.value1TextBox.Text != null) ? this.value1TextBox.Text.Trim () : null);
		object value1 = null;
		object value2 = null;
		GrapeCity.Spreadsheet.PivotTables.PivotFilterType filterType = (GrapeCity.Spreadsheet.PivotTables.PivotFilterType)this.operatorComboBox.SelectedValue;
		double number1;
		// The first value is required for every operator, so an empty box counts as invalid.
		if (!this.TryParseNumber (text1, out number1)) {
			MessageBox.Show (LocalizedStrings.m_ae ("Dialog.NumberInvalidMessage"), this.spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			this.value1TextBox.Focus ();
			return;
		}
		value1 = number1;
		// The second box is read only for the range operators; a leftover value in the hidden box
		// is ignored otherwise.
		if (filterType == GrapeCity.Spreadsheet.PivotTables.PivotFilterType.Between || filterType == GrapeCity.Spreadsheet.PivotTables.PivotFilterType.NotBetween) {
			string text2 = ((this.value2TextBox.Text != null) ? this.value2TextBox.Text.Trim () : null);
			double number2;
			if (this.TryParseNumber (text2, out number2)) {
				value2 = number2;
			}
			else {
				MessageBox.Show (LocalizedStrings.m_ae ("Dialog.NumberInvalidMessage"), this.spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				this.value2TextBox.Focus ();
				return;
			}
		}
		// The bound value is the IPivotField from the data field list. If nothing is selected, the
		// click does nothing and gives no message.
		GrapeCity.Spreadsheet.PivotTables.IPivotField dataField = this.dataFieldComboBox.SelectedValue as GrapeCity.Spreadsheet.PivotTables.IPivotField;
		if (dataField == null) {
			return;
		}
		// The field is addressed by index and the data field by position, not by object. The
		// command is executed through the undo manager so the filter can be undone like other
		// edits.
		GrapeCity.Spreadsheet.Commands.Command command = GrapeCity.Spreadsheet.Commands.PivotTables.PivotTableCommand.Filter (this.pivotTable, this.pivotField.Index, filterType, value1, value2, dataField.Position, false);
		this.spread.UndoManager.Execute (command);
		// The OK button has no DialogResult of its own, so the form closes only here, after a
		// successful command.
		base.DialogResult = DialogResult.OK;
		return;
	}

	protected override void Dispose (bool disposing)
	{
		if (disposing && this.components != null) {
			this.components.Dispose ();
		}
		base.Dispose (disposing);
	}

	/// <summary>
	/// Builds three nested table layouts: a header label, one row of settings, and a right-aligned
	/// button row. Layout is suspended while controls are added and resumed at the end.
	/// </summary>
	private void InitializeComponent ()
	{
		this.mainPanel = new TableLayoutPanel ();
		this.buttonPanel = new TableLayoutPanel ();
		this.headerLabel = new UnderlinedLabel ();
		this.cancelButton = new Button ();
		this.okButton = new Button ();
		this.settingsPanel = new TableLayoutPanel ();
		this.dataFieldComboBox = new ComboBox ();
		this.operatorComboBox = new ComboBox ();
		this.value1TextBox = new TextBox ();
		this.value2TextBox = new TextBox ();
		this.andLabel = new global::System.Windows.Forms.Label ();
		this.settingsPanel.SuspendLayout ();
		this.mainPanel.SuspendLayout ();
		this.buttonPanel.SuspendLayout ();
		base.SuspendLayout ();
		this.headerLabel.Dock = DockStyle.Top;
		this.headerLabel.Margin = new Padding (3, 6, 6, 3);
		this.headerLabel.Name = "gr";
		this.headerLabel.TabIndex = 0;
		this.headerLabel.TabStop = false;
		this.headerLabel.Text = "Show items for which";
		this.cancelButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
		// Cancel closes the form by its DialogResult alone; no handler runs and no command is
		// executed.
		this.cancelButton.DialogResult = DialogResult.Cancel;
		this.cancelButton.Margin = new Padding (3);
		this.cancelButton.Name = "btnCancel";
		this.cancelButton.Size = new System.Drawing.Size (80, 27);
		this.cancelButton.TabIndex = 6;
		this.cancelButton.Text = "Cancel";
		this.cancelButton.UseVisualStyleBackColor = true;
		this.okButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
		this.okButton.Margin = new Padding (3, 3, 9, 3);
		this.okButton.Name = "btnOk";
		this.okButton.Size = new System.Drawing.Size (80, 27);
		this.okButton.TabIndex = 5;
		this.okButton.Text = "OK";
		this.okButton.UseVisualStyleBackColor = true;
		this.okButton.Click += new global::System.EventHandler (this.OnOkClick);
		this.mainPanel.AutoSize = true;
		this.mainPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		this.mainPanel.ColumnCount = 1;
		this.mainPanel.ColumnStyles.Add (new ColumnStyle ());
		this.mainPanel.Controls.Add (this.headerLabel, 0, 0);
		this.mainPanel.Controls.Add (this.settingsPanel, 0, 1);
		this.mainPanel.Controls.Add (this.buttonPanel, 0, 2);
		this.mainPanel.Name = "tblMain";
		this.mainPanel.RowCount = 3;
		this.mainPanel.RowStyles.Add (new RowStyle ());
		this.mainPanel.RowStyles.Add (new RowStyle ());
		this.mainPanel.RowStyles.Add (new RowStyle ());
		this.mainPanel.Dock = DockStyle.Fill;
		this.mainPanel.TabStop = false;
		this.buttonPanel.AutoSize = true;
		this.buttonPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		this.buttonPanel.Dock = DockStyle.Bottom;
		this.buttonPanel.ColumnCount = 3;
		// The 100% first column takes up the spare width and pushes both buttons to the right
		// edge.
		this.buttonPanel.ColumnStyles.Add (new ColumnStyle (SizeType.Percent, 100f));
		this.buttonPanel.ColumnStyles.Add (new ColumnStyle ());
		this.buttonPanel.ColumnStyles.Add (new ColumnStyle ());
		this.buttonPanel.Controls.Add (this.okButton, 1, 0);
		this.buttonPanel.Controls.Add (this.cancelButton, 2, 0);
		this.buttonPanel.Name = "tblButtons";
		this.buttonPanel.RowCount = 1;
		this.buttonPanel.RowStyles.Add (new RowStyle ());
		this.buttonPanel.Size = new System.Drawing.Size (200, 30);
		this.buttonPanel.TabStop = false;
		this.settingsPanel.ColumnCount = 5;
		this.settingsPanel.ColumnStyles.Add (new ColumnStyle ());
		// Only the first value box's column stretches. Its controls fill the row in order: data
		// field, first value, And label, second value, operator.
		this.settingsPanel.ColumnStyles.Add (new ColumnStyle (SizeType.Percent, 100f));
		this.settingsPanel.ColumnStyles.Add (new ColumnStyle ());
		this.settingsPanel.ColumnStyles.Add (new ColumnStyle ());
		this.settingsPanel.ColumnStyles.Add (new ColumnStyle ());
		this.settingsPanel.Controls.Add (this.dataFieldComboBox, 0, 0);
		this.settingsPanel.Controls.Add (this.value1TextBox, 1, 0);
		this.settingsPanel.Controls.Add (this.andLabel, 2, 0);
		this.settingsPanel.Controls.Add (this.value2TextBox, 3, 0);
		this.settingsPanel.Controls.Add (this.operatorComboBox, 4, 0);
		this.settingsPanel.Dock = DockStyle.Top;
		this.settingsPanel.Name = "tblSettings";
		this.settingsPanel.Margin = new Padding (8, 3, 3, 3);
		this.settingsPanel.RowCount = 1;
		this.settingsPanel.RowStyles.Add (new RowStyle ());
		this.settingsPanel.AutoSize = true;
		this.settingsPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		this.settingsPanel.TabStop = false;
		this.dataFieldComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
		this.dataFieldComboBox.FormattingEnabled = true;
		this.dataFieldComboBox.Location = new System.Drawing.Point (16, 3);
		this.dataFieldComboBox.Margin = new Padding (8, 3, 3, 3);
		this.dataFieldComboBox.Name = "cboDataField";
		this.dataFieldComboBox.Size = new System.Drawing.Size (108, 21);
		this.dataFieldComboBox.TabIndex = 0;
		this.operatorComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
		this.operatorComboBox.FormattingEnabled = true;
		this.operatorComboBox.Location = new System.Drawing.Point (130, 3);
		this.operatorComboBox.Name = "cboType";
		this.operatorComboBox.Size = new System.Drawing.Size (168, 21);
		this.operatorComboBox.TabIndex = 1;
		this.value1TextBox.Dock = DockStyle.Fill;
		this.value1TextBox.Location = new System.Drawing.Point (304, 3);
		this.value1TextBox.Name = "txtValue1";
		this.value1TextBox.Size = new System.Drawing.Size (79, 20);
		this.value1TextBox.TabIndex = 2;
		this.value2TextBox.Location = new System.Drawing.Point (421, 3);
		this.value2TextBox.Name = "txtValue2";
		this.value2TextBox.Size = new System.Drawing.Size (84, 20);
		this.value2TextBox.TabIndex = 3;
		this.andLabel.AutoSize = true;
		this.andLabel.Location = new System.Drawing.Point (389, 5);
		this.andLabel.Margin = new Padding (3, 5, 3, 0);
		this.andLabel.Name = "lblAnd";
		this.andLabel.Size = new System.Drawing.Size (26, 13);
		this.andLabel.TabIndex = 2;
		this.andLabel.Text = "And";
		// Enter triggers OnOkClick and Escape triggers Cancel.
		base.AcceptButton = this.okButton;
		base.AutoScaleDimensions = new SizeF (96f, 96f);
		// Sizes are given at 96 DPI and scaled to the screen's DPI.
		base.AutoScaleMode = AutoScaleMode.Dpi;
		base.CancelButton = this.cancelButton;
		base.ClientSize = new System.Drawing.Size (520, 113);
		base.Controls.Add (this.mainPanel);
		base.Padding = new Padding (6);
		base.FormBorderStyle = FormBorderStyle.FixedDialog;
		base.MaximizeBox = false;
		base.MinimizeBox = false;
		base.Name = "PivotTableValueFilterForm";
		base.ShowIcon = false;
		this.Text = "PivotTableValueFilterForm";
		base.Load += new global::System.EventHandler (this.OnFormLoad);
		this.settingsPanel.ResumeLayout (false);
		this.settingsPanel.PerformLayout ();
		this.buttonPanel.ResumeLayout (false);
		this.buttonPanel.PerformLayout ();
		this.mainPanel.ResumeLayout (false);
		this.mainPanel.PerformLayout ();
		base.ResumeLayout (false);
		return;
	}

	/// <summary>
	/// Holds the operator chosen for preselection, so it can be tested against the list items and
	/// replaced by Equals when it has no entry.
	/// </summary>
	private sealed class FilterOperatorState
	{
		public GrapeCity.Spreadsheet.PivotTables.PivotFilterType operatorType;

		public FilterOperatorState ()
		{
		}

		/// <summary>
		/// True when the list item's filter type is the stored operator; the display text is not
		/// compared.
		/// </summary>
		internal bool MatchesOperator (System.Collections.Generic.KeyValuePair<string, GrapeCity.Spreadsheet.PivotTables.PivotFilterType> item)
		{
			return item.Value == this.operatorType;
		}
	}
}
