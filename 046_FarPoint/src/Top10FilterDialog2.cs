/*
 * Edits a top or bottom N filter. Dialog_Load fills the controls from the passed filter or from
 * defaults. Confirming with the OK button or the Enter key builds a new filter from the controls
 * and stores it in Filter. With plainFilter set, that filter is a plain Top10Filter; otherwise it
 * is a SheetTop10Filter whose filter item is tied to the given sheet view. Callers read Filter
 * after the dialog closes, and on cancel it still holds the filter that was passed in.
 */
using System.Windows.Forms;
using GrapeCity.Spreadsheet;

internal class Top10FilterDialog2 : global::System.Windows.Forms.Form
{
	private global::GrapeCity.Spreadsheet.Filter _filter;

	private bool _plainFilter;

	private global::FarPoint.Win.Spread.SheetView _sheetView;

	private global::System.ComponentModel.IContainer components;

	private global::System.Windows.Forms.ComboBox _orderComboBox;

	private global::System.Windows.Forms.GroupBox _showGroupBox;

	private global::System.Windows.Forms.Button _cancelButton;

	private global::System.Windows.Forms.NumericUpDown _rankUpDown;

	private global::System.Windows.Forms.Button _okButton;

	private global::System.Windows.Forms.ComboBox _itemTypeComboBox;

	public global::GrapeCity.Spreadsheet.Filter Filter => _filter;

	public Top10FilterDialog2(GrapeCity.Spreadsheet.Filter filter, global::FarPoint.Win.Spread.SheetView sheetView, bool plainFilter)
	{
		_plainFilter = plainFilter;
		_sheetView = sheetView;
		InitializeComponent();
		_rankUpDown.Minimum = 1m;
		// Ranks stay within 1 to Int32.MaxValue, so the decimal-to-int casts made when building a
		// filter cannot overflow.
		_rankUpDown.Maximum = 2147483647m;
		base.Text = ResourceStrings3.GetString("Dialog.Top10Form");
		_showGroupBox.Text = ResourceStrings3.GetString("Dialog.Show");
		_orderComboBox.Items.AddRange(new object[2]
		{
			ResourceStrings3.GetString("Dialog.Top"),
			ResourceStrings3.GetString("Dialog.Bottom")
		});
		_cancelButton.Text = ResourceStrings3.GetString("Button.Cancel");
		_okButton.Text = ResourceStrings3.GetString("Button.OK");
		_itemTypeComboBox.Items.AddRange(new object[2]
		{
			ResourceStrings3.GetString("Dialog.Items"),
			ResourceStrings3.GetString("Dialog.Percent")
		});
		_filter = filter;
	}

	protected override void OnShown(global::System.EventArgs e)
	{
		base.OnShown(e);
		_okButton.Focus();
	}

	private void OkButton_Click(object sender, global::System.EventArgs e)
	{
		if(_plainFilter)
		{
			// Combo indices map to the constructor flags: order index 0 is Top and item type index
			// 1 is Percent, so choosing Bottom, 5, Percent gives (false, 5, true).
			_filter = new GrapeCity.Spreadsheet.Top10Filter(_orderComboBox.SelectedIndex == 0, (int)_rankUpDown.Value, _itemTypeComboBox.SelectedIndex == 1);
		}
		else
		{
			_filter = new SheetTop10Filter((_orderComboBox.SelectedIndex == 0), (int)_rankUpDown.Value, (_itemTypeComboBox.SelectedIndex == 1));
			((IFilterItemProvider)_filter).FilterItem.SheetView = _sheetView;
		}
	}

	private void Dialog_Load(object sender, global::System.EventArgs e)
	{
		if(_filter is GrapeCity.Spreadsheet.Top10Filter)
		{
			GrapeCity.Spreadsheet.Top10Filter val = _filter as GrapeCity.Spreadsheet.Top10Filter;
			if(val.TopOrder)
			{
				_orderComboBox.SelectedIndex = 0;
			}
			else
			{
				_orderComboBox.SelectedIndex = 1;
			}

			// The stored value must lie in the range set in the constructor, or NumericUpDown
			// throws.
			_rankUpDown.Value = val.Value;
			if(val.FilterByPercent)
			{
				_itemTypeComboBox.SelectedIndex = 1;
				return;
			}

			_itemTypeComboBox.SelectedIndex = 0;
			return;
		}

		// Any filter that is not a Top10Filter, including null, falls back to Top, 10, Items.
		_orderComboBox.SelectedIndex = 0;
		_rankUpDown.Value = 10m;
		_itemTypeComboBox.SelectedIndex = 0;
	}

	protected override bool ProcessCmdKey(ref global::System.Windows.Forms.Message msg, global::System.Windows.Forms.Keys keyData)
	{
		switch(keyData)
		{
			// Escape and Enter are handled here before the focused control sees them. Enter
			// repeats the OK button's filter construction because it closes the form directly and
			// never raises the button's Click event.
			case global::System.Windows.Forms.Keys.Escape:
				base.DialogResult = global::System.Windows.Forms.DialogResult.Cancel;
				Close();
				return true;
			case global::System.Windows.Forms.Keys.Enter:
				base.DialogResult = global::System.Windows.Forms.DialogResult.OK;
				if(_plainFilter)
				{
					_filter = new GrapeCity.Spreadsheet.Top10Filter((_orderComboBox.SelectedIndex == 0), (int)_rankUpDown.Value, (_itemTypeComboBox.SelectedIndex == 1));
				}
				else
				{
					_filter = new SheetTop10Filter((_orderComboBox.SelectedIndex == 0), (int)_rankUpDown.Value, (_itemTypeComboBox.SelectedIndex == 1));
					((IFilterItemProvider)_filter).FilterItem.SheetView = _sheetView;
				}

				Close();
				return true;
			default:
				return base.ProcessCmdKey(ref msg, keyData);
		}
	}

	protected override void Dispose(bool disposing)
	{
		if(disposing && components != null)
		{
			components.Dispose();
		}

		base.Dispose(disposing);
	}

	/// <summary>
	/// Lays out the controls. The OK and Cancel buttons carry DialogResult values, so clicking
	/// either one closes the dialog after any Click handler has run.
	/// </summary>
	private void InitializeComponent()
	{
		_orderComboBox = new();
		_showGroupBox = new();
		_cancelButton = new();
		_rankUpDown = new();
		_okButton = new();
		_itemTypeComboBox = new();
		_showGroupBox.SuspendLayout();
		_rankUpDown.BeginInit();
		SuspendLayout();
		_orderComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
		_orderComboBox.FormattingEnabled = true;
		_orderComboBox.Location = new(6, 28);
		_orderComboBox.Name = "cboOrder";
		_orderComboBox.Size = new(93, 21);
		_orderComboBox.TabIndex = 0;
		_showGroupBox.Controls.Add(_cancelButton);
		_showGroupBox.Controls.Add(_rankUpDown);
		_showGroupBox.Controls.Add(_okButton);
		_showGroupBox.Controls.Add(_itemTypeComboBox);
		_showGroupBox.Controls.Add(_orderComboBox);
		_showGroupBox.Location = new(12, 12);
		_showGroupBox.Name = "groupBox1";
		_showGroupBox.Size = new(313, 108);
		_showGroupBox.TabIndex = 0;
		_showGroupBox.TabStop = false;
		_showGroupBox.Text = "Show";
		_cancelButton.DialogResult = DialogResult.Cancel;
		_cancelButton.Location = new(227, 75);
		_cancelButton.Name = "button2";
		_cancelButton.Size = new(80, 27);
		_cancelButton.TabIndex = 4;
		_cancelButton.Text = "Cancel";
		_cancelButton.UseVisualStyleBackColor = true;
		_rankUpDown.Location = new(105, 29);
		_rankUpDown.Name = "nudRank";
		_rankUpDown.Size = new(93, 20);
		_rankUpDown.TabIndex = 1;
		_okButton.DialogResult = DialogResult.OK;
		_okButton.Location = new(141, 75);
		_okButton.Name = "btnOk";
		_okButton.Size = new(80, 27);
		_okButton.TabIndex = 3;
		_okButton.Text = "OK";
		_okButton.UseVisualStyleBackColor = true;
		_okButton.Click += new(OkButton_Click);
		_itemTypeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
		_itemTypeComboBox.FormattingEnabled = true;
		_itemTypeComboBox.Location = new(204, 29);
		_itemTypeComboBox.Name = "cboItemType";
		_itemTypeComboBox.Size = new(103, 21);
		_itemTypeComboBox.TabIndex = 2;
		base.AutoScaleDimensions = new(6f, 13f);
		base.AutoScaleMode = AutoScaleMode.Font;
		base.ClientSize = new(337, 132);
		base.Controls.Add(_showGroupBox);
		base.FormBorderStyle = FormBorderStyle.FixedDialog;
		base.MaximizeBox = false;
		base.MinimizeBox = false;
		base.Name = "Top10AutoFilter";
		base.StartPosition = FormStartPosition.CenterParent;
		base.Text = "Top 10 AutoFilter";
		base.Load += new(Dialog_Load);
		_showGroupBox.ResumeLayout(false);
		_rankUpDown.EndInit();
		ResumeLayout(false);
	}
}
