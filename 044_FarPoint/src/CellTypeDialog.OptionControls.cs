/*
 * Backs the cell-type dialog: its properties fill the cell-type combo from plugin settings and set
 * the combo text for the active kind, InitializeComponent lays out a color-picker tab page, and
 * event handlers enable or reset dependent controls and check typed values. ActiveCellTypeKind
 * reads PluginSetting for Action21, so PluginSetting must be assigned before that kind is set. The
 * handlers share the dialog's combos, numeric boxes and styleRule fields.
 */
using System;
using System.Collections;

internal partial class CellTypeDialog : System.Windows.Forms.Form
{

	#region Properties

	/// <summary>
	/// Each set appends one DisplayName per element to the combo's existing items without clearing
	/// them. Every element must implement IPluginCellTypeSetting, or the cast throws. A null list
	/// adds nothing but still turns sorting on.
	/// </summary>
	public ArrayList PluginList
	{
		get { return this.pluginSettings; }
		set
		{
			this.pluginSettings = value;
			if ((this.pluginSettings != null))
			{
				for (int i = 0; (i <= (this.pluginSettings.Count - 1)); i++)
				{
					FarPoint.Win.Spread.CellType.IPluginCellTypeSetting typeSettingHandler = ((FarPoint.Win.Spread.CellType.IPluginCellTypeSetting)(this.pluginSettings[i]));
					this.cellTypeCombo.Items.Add(typeSettingHandler.GetProperty("DisplayName"));

				}
			}
			// Sorting reorders the items alphabetically, so a combo index no longer matches the
			// same index in pluginSettings.
			this.cellTypeCombo.Sorted = true;
		}
	}

	public FarPoint.Win.Spread.CellType.IPluginCellTypeSetting PluginSetting
	{
		get { return this.pluginSetting; }
		set { this.pluginSetting = value; }
	}

	/// <summary>
	/// Kinds are matched one by one to a resource string for the combo text; a value matching no
	/// branch leaves the text unchanged. Action21 instead uses PluginSetting's DisplayName and
	/// throws if PluginSetting is null.
	/// </summary>
	public ToolAction ActiveCellTypeKind
	{
		get { return cellTypeKind; }
		set
		{
			cellTypeKind = value;
			// The 9 pt font is set first and is kept unless the DPI check below replaces it.
			this.Font = new System.Drawing.Font("Meiryo UI", 9);
			if ((this.cellTypeKind == ToolAction.Action0))
			{
				this.cellTypeCombo.Text = Resources.GetString("ct_CellTypesButton");
			}
			else if ((this.cellTypeKind == ToolAction.Action1))
			{
				this.cellTypeCombo.Text = Resources.GetString("ct_CellTypesCheckbox");
			}
			else if ((this.cellTypeKind == ToolAction.Action2))
			{
				this.cellTypeCombo.Text = Resources.GetString("ct_CellTypesComboBox");
			}
			else if ((this.cellTypeKind == ToolAction.Action3))
			{
				this.cellTypeCombo.Text = Resources.GetString("ct_CellTypesCurrency");
			}
			else if ((this.cellTypeKind == ToolAction.Action4))
			{
				this.cellTypeCombo.Text = Resources.GetString("ct_CellTypesDateTime");
			}
			else if ((this.cellTypeKind == ToolAction.Action5))
			{
				this.cellTypeCombo.Text = Resources.GetString("ct_CellTypesGeneral");
			}
			else if ((this.cellTypeKind == ToolAction.Action7))
			{
				this.cellTypeCombo.Text = Resources.GetString("ct_CellTypesImage");
			}
			else if ((this.cellTypeKind == ToolAction.Action8))
			{
				this.cellTypeCombo.Text = Resources.GetString("ct_CellTypesLabel");
			}
			else if ((this.cellTypeKind == ToolAction.Action6))
			{
				this.cellTypeCombo.Text = Resources.GetString("ct_CellTypesHyperLink");
			}
			else if ((this.cellTypeKind == ToolAction.Action19))
			{
				this.cellTypeCombo.Text = Resources.GetString("ct_CellTypesListBox");
			}
			else if ((this.cellTypeKind == ToolAction.Action20))
			{
				this.cellTypeCombo.Text = Resources.GetString("ct_CellTypesMultiColumnComboBox");
			}
			else if ((this.cellTypeKind == ToolAction.Action9))
			{
				this.cellTypeCombo.Text = Resources.GetString("ct_CellTypesMask");
			}
			else if ((this.cellTypeKind == ToolAction.Action10))
			{
				this.cellTypeCombo.Text = Resources.GetString("ct_CellTypesMultiOption");
			}
			else if ((this.cellTypeKind == ToolAction.Action11))
			{
				this.cellTypeCombo.Text = Resources.GetString("ct_CellTypesNumber");
			}
			else if ((this.cellTypeKind == ToolAction.Action12))
			{
				this.cellTypeCombo.Text = Resources.GetString("ct_CellTypesPercent");
			}
			else if ((this.cellTypeKind == ToolAction.Action13))
			{
				this.cellTypeCombo.Text = Resources.GetString("ct_CellTypesProgress");
			}
			else if ((this.cellTypeKind == ToolAction.Action14))
			{
				this.cellTypeCombo.Text = Resources.GetString("ct_CellTypesRegEx");
			}
			else if ((this.cellTypeKind == ToolAction.Action15))
			{
				this.cellTypeCombo.Text = Resources.GetString("ct_CellTypesRichText");
			}
			else if ((this.cellTypeKind == ToolAction.Action16))
			{
				this.cellTypeCombo.Text = Resources.GetString("ct_CellTypesSlider");
			}
			else if ((this.cellTypeKind == ToolAction.Action17))
			{
				this.cellTypeCombo.Text = Resources.GetString("ct_CellTypesText");
			}
			else if ((this.cellTypeKind == ToolAction.Action21))
			{
				this.cellTypeCombo.Text = this.PluginSetting.GetProperty("DisplayName").ToString();
			}

			System.Drawing.Graphics g = this.CreateGraphics();
			if (g.DpiX > 96)
			{
				// Above 96 DPI the size becomes 960 / DpiX points, e.g. 120 DPI gives 8 pt and 144
				// DPI about 6.67 pt.
				double ds = (Convert.ToDouble(10 * 96) / g.DpiX);
				this.Font = new System.Drawing.Font("Meiryo UI", Convert.ToSingle(ds));
			}
			// The Graphics from CreateGraphics holds a device context and is released here once
			// DpiX has been read.
			g.Dispose();
		}
	}

	#endregion

	#region Methods

	/// <summary>
	/// Builds one tab page of options: caption text, six checkboxes (one hidden), a four-way style
	/// group, a label and text row in a two-column table, a three-way group and a box-width box
	/// limited to -1 through 32767. Layout is suspended while children are added and resumed at the
	/// end. The Name strings, such as tbCaption, differ from the field names, so lookups by name
	/// must use the strings.
	/// </summary>
	private void InitializeComponent()
	{
		this.Label1 = new System.Windows.Forms.Label();
		this.TextBox1 = new System.Windows.Forms.TextBox();
		this.CheckBox1 = new System.Windows.Forms.CheckBox();
		this.CheckBox2 = new System.Windows.Forms.CheckBox();
		this.CheckBox3 = new System.Windows.Forms.CheckBox();
		this.CheckBox4 = new System.Windows.Forms.CheckBox();
		this.CheckBox5 = new System.Windows.Forms.CheckBox();
		this.CheckBox6 = new System.Windows.Forms.CheckBox();
		this.GroupBox1 = new System.Windows.Forms.GroupBox();
		this.RadioButton4 = new System.Windows.Forms.RadioButton();
		this.RadioButton3 = new System.Windows.Forms.RadioButton();
		this.RadioButton2 = new System.Windows.Forms.RadioButton();
		this.RadioButton1 = new System.Windows.Forms.RadioButton();
		this.TextBox2 = new System.Windows.Forms.TextBox();
		this.Label2 = new System.Windows.Forms.Label();
		this.TableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
		this.GroupBox2 = new System.Windows.Forms.GroupBox();
		this.RadioButton5 = new System.Windows.Forms.RadioButton();
		this.RadioButton6 = new System.Windows.Forms.RadioButton();
		this.RadioButton7 = new System.Windows.Forms.RadioButton();
		this.Label3 = new System.Windows.Forms.Label();
		this.NumericUpDown1 = new System.Windows.Forms.NumericUpDown();
		this.TabControl1 = new System.Windows.Forms.TabControl();
		this.TabPage1 = new System.Windows.Forms.TabPage();
		this.GroupBox1.SuspendLayout();
		this.GroupBox2.SuspendLayout();
		this.TableLayoutPanel1.SuspendLayout();
		this.TabControl1.SuspendLayout();
		this.TabPage1.SuspendLayout();
		//
		//Label1
		//
		this.Label1.AutoSize = true;
		this.Label1.Location = new System.Drawing.Point(6, 16);
		this.Label1.Name = "lbCaption";
		this.Label1.Size = new System.Drawing.Size(46, 13);
		this.Label1.TabIndex = 0;
		this.Label1.Text = Resources.GetString("ct_cp_lbCaption");
		//
		//TextBox1
		//
		this.TextBox1.Location = new System.Drawing.Point(63, 13);
		this.TextBox1.Name = "tbCaption";
		this.TextBox1.Size = new System.Drawing.Size(386, 20);
		this.TextBox1.TabIndex = 1;
		//
		//CheckBox1
		//
		this.CheckBox1.AutoSize = true;
		this.CheckBox1.Location = new System.Drawing.Point(173, 39);
		this.CheckBox1.Name = "cbAnyColor";
		this.CheckBox1.Size = new System.Drawing.Size(68, 17);
		this.CheckBox1.TabIndex = 3;
		this.CheckBox1.Text = Resources.GetString("ct_cp_cbAnyColor");
		this.CheckBox1.UseVisualStyleBackColor = true;
		//
		//CheckBox2
		//
		this.CheckBox2.AutoSize = true;
		this.CheckBox2.Location = new System.Drawing.Point(63, 39);
		this.CheckBox2.Name = "cbAllowFullOpen";
		this.CheckBox2.Size = new System.Drawing.Size(93, 17);
		this.CheckBox2.TabIndex = 2;
		this.CheckBox2.Text = Resources.GetString("ct_cp_cbAllowFullOpen");
		this.CheckBox2.UseVisualStyleBackColor = true;
		//
		//CheckBox3
		//
		this.CheckBox3.AutoSize = true;
		this.CheckBox3.Location = new System.Drawing.Point(268, 39);
		this.CheckBox3.Name = "cbDialogShowing";
		this.CheckBox3.Size = new System.Drawing.Size(97, 17);
		this.CheckBox3.TabIndex = 3;
		this.CheckBox3.Text = Resources.GetString("ct_cp_cbDialogShowing");
		this.CheckBox3.UseVisualStyleBackColor = true;
		this.CheckBox3.Visible = false;
		//
		//CheckBox4
		//
		this.CheckBox4.AutoSize = true;
		this.CheckBox4.Location = new System.Drawing.Point(173, 62);
		this.CheckBox4.Name = "cbDropDown";
		this.CheckBox4.Size = new System.Drawing.Size(77, 17);
		this.CheckBox4.TabIndex = 5;
		this.CheckBox4.Text = Resources.GetString("ct_cp_cbDropDown");
		this.CheckBox4.UseVisualStyleBackColor = true;
		//
		//CheckBox5
		//
		this.CheckBox5.AutoSize = true;
		this.CheckBox5.Location = new System.Drawing.Point(268, 62);
		this.CheckBox5.Name = "cbFullOpen";
		this.CheckBox5.Size = new System.Drawing.Size(68, 17);
		this.CheckBox5.TabIndex = 6;
		this.CheckBox5.Text = Resources.GetString("ct_cp_cbFullOpen");
		this.CheckBox5.UseVisualStyleBackColor = true;
		//
		//CheckBox6
		//
		this.CheckBox6.AutoSize = true;
		this.CheckBox6.Location = new System.Drawing.Point(63, 62);
		this.CheckBox6.Name = "cbSolidColorOnly";
		this.CheckBox6.Size = new System.Drawing.Size(94, 17);
		this.CheckBox6.TabIndex = 4;
		this.CheckBox6.Text = Resources.GetString("ct_cp_cbSolidColorOnly");
		this.CheckBox6.UseVisualStyleBackColor = true;
		//
		//GroupBox1
		//
		this.GroupBox1.Controls.Add(this.RadioButton1);
		this.GroupBox1.Controls.Add(this.RadioButton2);
		this.GroupBox1.Controls.Add(this.RadioButton3);
		this.GroupBox1.Controls.Add(this.RadioButton4);
		this.GroupBox1.Location = new System.Drawing.Point(63, 85);
		this.GroupBox1.Name = "gpStyle";
		this.GroupBox1.Size = new System.Drawing.Size(386, 52);
		this.GroupBox1.TabIndex = 7;
		this.GroupBox1.TabStop = false;
		this.GroupBox1.Text = Resources.GetString("ct_cp_rbStyleFill");
		//
		//RadioButton4
		//
		this.RadioButton4.AutoSize = true;
		this.RadioButton4.Location = new System.Drawing.Point(22, 19);
		this.RadioButton4.Name = "rbStyleFill";
		this.RadioButton4.Size = new System.Drawing.Size(37, 17);
		this.RadioButton4.TabIndex = 0;
		this.RadioButton4.TabStop = true;
		this.RadioButton4.Text = Resources.GetString("ct_cp_rbStyleFill");
		this.RadioButton4.UseVisualStyleBackColor = true;
		//
		//RadioButton3
		//
		this.RadioButton3.AutoSize = true;
		this.RadioButton3.Location = new System.Drawing.Point(82, 19);
		this.RadioButton3.Name = "rbStyleFillWithText";
		this.RadioButton3.Size = new System.Drawing.Size(80, 17);
		this.RadioButton3.TabIndex = 1;
		this.RadioButton3.TabStop = true;
		this.RadioButton3.Text = Resources.GetString("ct_cp_rbStyleFillWithText");
		this.RadioButton3.UseVisualStyleBackColor = true;
		//
		//RadioButton2
		//
		this.RadioButton2.AutoSize = true;
		this.RadioButton2.Location = new System.Drawing.Point(182, 19);
		this.RadioButton2.Name = "rbStyleBoxed";
		this.RadioButton2.Size = new System.Drawing.Size(55, 17);
		this.RadioButton2.TabIndex = 2;
		this.RadioButton2.TabStop = true;
		this.RadioButton2.Text = Resources.GetString("ct_cp_rbStyleBoxed");
		this.RadioButton2.UseVisualStyleBackColor = true;
		//
		//RadioButton1
		//
		this.RadioButton1.AutoSize = true;
		this.RadioButton1.Location = new System.Drawing.Point(258, 19);
		this.RadioButton1.Name = "rbStyleBoxedWithText";
		this.RadioButton1.Size = new System.Drawing.Size(98, 17);
		this.RadioButton1.TabIndex = 3;
		this.RadioButton1.TabStop = true;
		this.RadioButton1.Text = Resources.GetString("ct_cp_rbStyleBoxedWithText");
		this.RadioButton1.UseVisualStyleBackColor = true;
		//
		//TableLayoutPanel1
		//
		this.TableLayoutPanel1.Name = "tblUnknown";
		this.TableLayoutPanel1.Location = new System.Drawing.Point(2, 142);
		this.TableLayoutPanel1.Size = new System.Drawing.Size(540, 30);
		this.TableLayoutPanel1.TabIndex = 8;
		this.TableLayoutPanel1.ColumnCount = 2;
		this.TableLayoutPanel1.RowCount = 1;
		this.TableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100.0f));
		this.TableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
		this.TableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
		this.TableLayoutPanel1.Controls.Add(this.Label2, 0, 0);
		this.TableLayoutPanel1.Controls.Add(this.TextBox2, 1, 0);
		//
		//TextBox2
		//
		this.TextBox2.Size = new System.Drawing.Size(360, 20);
		this.TextBox2.Name = "tbUnknownText";
		this.TextBox2.Anchor = System.Windows.Forms.AnchorStyles.Left;
		this.TextBox2.TabIndex = 1;
		//
		//Label2
		//
		this.Label2.AutoSize = true;
		this.Label2.Anchor = System.Windows.Forms.AnchorStyles.Left;
		this.Label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		this.Label2.Name = "lbUnknownText";
		this.Label2.TabIndex = 0;
		this.Label2.Text = Resources.GetString("ct_cp_lbUnknownText");
		//
		//GroupBox2
		//
		this.GroupBox2.Controls.Add(this.RadioButton5);
		this.GroupBox2.Controls.Add(this.RadioButton6);
		this.GroupBox2.Controls.Add(this.RadioButton7);
		this.GroupBox2.Location = new System.Drawing.Point(63, 178);
		this.GroupBox2.Name = "gpUnknownTextStyle";
		this.GroupBox2.Size = new System.Drawing.Size(386, 50);
		this.GroupBox2.TabIndex = 10;
		this.GroupBox2.TabStop = false;
		this.GroupBox2.Text = Resources.GetString("ct_cp_gpUnknownTextStyle");
		//
		//RadioButton5
		//
		this.RadioButton5.AutoSize = true;
		this.RadioButton5.Location = new System.Drawing.Point(150, 19);
		this.RadioButton5.Name = "rbUnknowStyleCustom";
		this.RadioButton5.Size = new System.Drawing.Size(60, 17);
		this.RadioButton5.TabIndex = 2;
		this.RadioButton5.TabStop = true;
		this.RadioButton5.Text = Resources.GetString("ct_cp_rbUnknowStyleCustom");
		this.RadioButton5.UseVisualStyleBackColor = true;
		//
		//RadioButton6
		//
		this.RadioButton6.AutoSize = true;
		this.RadioButton6.Location = new System.Drawing.Point(82, 19);
		this.RadioButton6.Name = "rbUnknowStyleName";
		this.RadioButton6.Size = new System.Drawing.Size(53, 17);
		this.RadioButton6.TabIndex = 1;
		this.RadioButton6.TabStop = true;
		this.RadioButton6.Text = Resources.GetString("ct_cp_rbUnknowStyleName");
		this.RadioButton6.UseVisualStyleBackColor = true;
		//
		//RadioButton7
		//
		this.RadioButton7.AutoSize = true;
		this.RadioButton7.Location = new System.Drawing.Point(22, 19);
		this.RadioButton7.Name = "rbUnknowStyleBlank";
		this.RadioButton7.Size = new System.Drawing.Size(52, 17);
		this.RadioButton7.TabIndex = 0;
		this.RadioButton7.TabStop = true;
		this.RadioButton7.Text = Resources.GetString("ct_cp_rbUnknowStyleBlank");
		this.RadioButton7.UseVisualStyleBackColor = true;
		//
		//Label3
		//
		this.Label3.AutoSize = true;
		this.Label3.Location = new System.Drawing.Point(6, 242);
		this.Label3.Name = "lbBoxWidth";
		this.Label3.Size = new System.Drawing.Size(46, 13);
		this.Label3.TabIndex = 16;
		this.Label3.Text = Resources.GetString("ct_cp_lbBoxWidth");
		//
		//NumericUpDown1
		//
		this.NumericUpDown1.Location = new System.Drawing.Point(63, 233);
		this.NumericUpDown1.Name = "nudBoxWidth";
		this.NumericUpDown1.Size = new System.Drawing.Size(68, 20);
		this.NumericUpDown1.Maximum = (new decimal(32767));
		this.NumericUpDown1.Minimum = (-1);
		this.NumericUpDown1.TabIndex = 17;
		//
		//TabControl1
		//
		this.TabControl1.Controls.Add(this.TabPage1);
		this.TabControl1.Location = new System.Drawing.Point(466, 183);
		this.TabControl1.Name = "TabControlColorPicker";
		this.TabControl1.SelectedIndex = 0;
		this.TabControl1.Size = new System.Drawing.Size(489, 372);
		this.TabControl1.TabIndex = 8;
		//
		//TabPage1
		//
		this.TabPage1.Controls.Add(this.Label1);
		this.TabPage1.Controls.Add(this.GroupBox2);
		this.TabPage1.Controls.Add(this.TextBox1);
		this.TabPage1.Controls.Add(this.CheckBox3);
		this.TabPage1.Controls.Add(this.GroupBox1);
		this.TabPage1.Controls.Add(this.CheckBox4);
		this.TabPage1.Controls.Add(this.CheckBox6);
		this.TabPage1.Controls.Add(this.CheckBox1);
		this.TabPage1.Controls.Add(this.CheckBox2);
		this.TabPage1.Controls.Add(this.TableLayoutPanel1);
		this.TabPage1.Controls.Add(this.CheckBox5);
		this.TabPage1.Controls.Add(this.Label3);
		this.TabPage1.Controls.Add(this.NumericUpDown1);
		this.TabPage1.Location = new System.Drawing.Point(4, 22);
		this.TabPage1.Name = "TabPageColorPicker";
		this.TabPage1.Padding = new System.Windows.Forms.Padding(3);
		this.TabPage1.Size = new System.Drawing.Size(481, 346);
		this.TabPage1.TabIndex = 1;
		this.TabPage1.Text = Resources.GetString("ct_cp_TabPageColorPicker");
		this.TabPage1.BackColor = System.Drawing.Color.WhiteSmoke;
		//
		//CellTypeDialog
		//
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
		this.GroupBox1.ResumeLayout(false);
		this.GroupBox1.PerformLayout();
		this.GroupBox2.ResumeLayout(false);
		this.GroupBox2.PerformLayout();
		this.TableLayoutPanel1.ResumeLayout(false);
		this.TabControl1.ResumeLayout(false);
		this.TabPage1.ResumeLayout(false);
		this.TabPage1.PerformLayout();
	}

	#region EventHandler

	/// <summary>
	/// Only index 6 enables NumericUpDown4; any other index, including -1 for no selection,
	/// disables it.
	/// </summary>
	private void OnFirstCountComboChanged(object sender, EventArgs e)
	{
		if ((this.ComboBox8.SelectedIndex == 6))
		{
			this.NumericUpDown4.Enabled = true;
			return;
		}

		this.NumericUpDown4.Enabled = false;
	}

	/// <summary>
	/// Same rule as above, for ComboBox15 and NumericUpDown6.
	/// </summary>
	private void OnSecondCountComboChanged(object sender, EventArgs e)
	{
		if ((this.ComboBox15.SelectedIndex == 6))
		{
			this.NumericUpDown6.Enabled = true;
			return;
		}
		this.NumericUpDown6.Enabled = false;
	}

	/// <summary>
	/// Used as a Validating handler: text that is not an integer, or an integer outside 0 to 255,
	/// cancels validation and is replaced with "0". For example, "300" and "abc" both become "0".
	/// </summary>
	private void ValidateByteTextBox(object sender, System.ComponentModel.CancelEventArgs e)
	{
		int int_value = 0;
		System.Windows.Forms.TextBox obj = (System.Windows.Forms.TextBox)sender;
		if ((int.TryParse(obj.Text, out int_value) == false))
		{
			e.Cancel = true;
			obj.Text = Convert.ToString(0);
			return;
		}

		if ((int_value < 0 | int_value > 255))
		{
			e.Cancel = true;
			obj.Text = Convert.ToString(0);
		}
	}

	/// <summary>
	/// The sender is matched against eight combos, each paired with one styleRule. A sender
	/// matching none of them changes nothing.
	/// </summary>
	private void OnOrientationComboChanged(object sender, EventArgs e)
	{
		string strOri = System.Convert.ToString(Resources.GetString("ct_TextOrientation7"));

		if (this.ComboBox40 == sender)
		{
			// The first two combos need text exactly equal to the resource string.
			if (strOri.Equals(this.ComboBox40.Text))
			{
				this.styleRule1.Enabled = true;
				return;
			}
			// The angle is zeroed before disabling, so a disabled rule is left at 0 degrees.
			this.styleRule1.Degrees = 0;
			this.styleRule1.Enabled = false;
			return;
		}

		if (this.ComboBox76 == sender)
		{
			if (strOri.Equals(this.ComboBox76.Text))
			{
				this.styleRule2.Enabled = true;
				return;
			}
			this.styleRule2.Degrees = 0;
			this.styleRule2.Enabled = false;
			return;
		}

		if (this.ComboBox57 == sender)
		{
			// From here on the match is EndsWith, so any text that is a suffix of the resource
			// string counts, and empty text counts too.
			if (strOri.EndsWith(System.Convert.ToString(this.ComboBox57.Text)))
			{
				this.styleRule3.Enabled = true;
				return;
			}
			this.styleRule3.Degrees = 0;
			this.styleRule3.Enabled = false;
			return;
		}

		if (this.ComboBox33 == sender)
		{
			if (strOri.EndsWith(System.Convert.ToString(this.ComboBox33.Text)))
			{
				this.styleRule4.Enabled = true;
				return;
			}
			this.styleRule4.Degrees = 0;
			this.styleRule4.Enabled = false;
			return;
		}

		if (this.ComboBox63 == sender)
		{
			if (strOri.EndsWith(System.Convert.ToString(this.ComboBox63.Text)))
			{
				this.styleRule5.Enabled = true;
				return;
			}
			this.styleRule5.Degrees = 0;
			this.styleRule5.Enabled = false;
			return;
		}

		if (this.ComboBox27 == sender)
		{
			if (strOri.EndsWith(System.Convert.ToString(this.ComboBox27.Text)))
			{
				this.styleRule6.Enabled = true;
				return;
			}
			this.styleRule6.Degrees = 0;
			this.styleRule6.Enabled = false;
			return;
		}

		if (this.ComboBox13 == sender)
		{
			if (strOri.EndsWith(System.Convert.ToString(this.ComboBox13.Text)))
			{
				this.styleRule7.Enabled = true;
				return;
			}
			this.styleRule7.Degrees = 0;
			this.styleRule7.Enabled = false;
			return;
		}

		if (this.ComboBox44 == sender)
		{
			if (strOri.EndsWith(System.Convert.ToString(this.ComboBox44.Text)))
			{
				this.styleRule8.Enabled = true;
				return;
			}
			this.styleRule8.Degrees = 0;
			this.styleRule8.Enabled = false;
		}
	}

	/// <summary>
	/// Raises a negative value to 0 without cancelling validation. For example, -1 becomes 0 and
	/// positive values are left as they are.
	/// </summary>
	private void ClampNumericValue(object sender, System.ComponentModel.CancelEventArgs e)
	{
		System.Windows.Forms.NumericUpDown numBox = (System.Windows.Forms.NumericUpDown)sender;
		if (numBox.Value < 0)
		{
			numBox.Value = 0;
		}
	}

	#endregion

	#endregion
}
