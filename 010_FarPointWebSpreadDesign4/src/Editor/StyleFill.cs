/*
 * A style-editor page that edits the background color and the two background image URLs for one or
 * more styles and shows a browser preview of the result. The code relies on a call order.
 * OnPreInit resets all state. OnCompareStyle runs once per selected style; the first style seeds
 * each field, and any later style that differs turns that field to null, meaning "mixed". OnInit
 * then shows null as an empty color picker, an indeterminate check box or a grey text box, and
 * attaches the handlers that refresh the preview. OnApply writes back only the values that are
 * defined.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FarPoint.Web.Spread.Design4.Editor
{
	/// <summary>
	/// Style editor page for background color and background images.
	/// </summary>
	[StyleEditor("Fill",4)]
	internal class StyleFill : FarPoint.Web.Spread.Design4.StyleEditorControl
	{
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label labelSelBgUrl;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.CheckBox checkBoxEnabled;
		private System.Windows.Forms.TextBox textBoxSelBgUrl;
		private System.Windows.Forms.TextBox textBoxBgUrl;
		private System.Windows.Forms.CheckBox checkBoxStretchImage;
		private System.Windows.Forms.RadioButton radioButtonVert;
		private System.Windows.Forms.RadioButton radioButtonHorz;
		private FarPoint.Web.Spread.Design4.Editor.ColorPicker1 colorPickerEnd;
		private FarPoint.Web.Spread.Design4.Editor.ColorPicker1 colorPickerStart;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.GroupBox groupBox2;
		private FarPoint.Web.Spread.Design4.Editor.ColorPicker1 colorPicker;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.Panel panel1;
		private FarPoint.Web.Spread.Design4.FpWebBrowser fpWebBrowser1;

		/// <summary>
		/// Stays true until the first style passes through OnCompareStyle.
		/// </summary>
		private bool _first;
		private System.Nullable<Color> _backColor;
		private System.Nullable<Color> _startColor;
		private System.Nullable<Color> _endColor;
		private System.Nullable<bool> _enabled;
		private System.Nullable<bool> _vertical;
		private System.Nullable<bool> _stretch;
		/// <summary>
		/// A null URL field means "mixed or not yet known". The first user keystroke in its text
		/// box sets the field to "", which lets Current build a Background.
		/// </summary>
		private string _imageUrl;
		private string _selectImageUrl;
		private FillPageFactory _factory;

		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public StyleFill()
		{
			// Dieser Aufruf ist für den Windows Form-Designer erforderlich.
			InitializeComponent();
		}

		private Background Current
		{
			// && binds tighter than ||, so this returns null if either URL field is null, or if
			// both check boxes are indeterminate. For example, _imageUrl "a.png" with
			// _selectImageUrl null gives null. Otherwise it builds a new Background from the two
			// text boxes and the Enabled check.
			get
			{
				if ((checkBoxEnabled.CheckState == CheckState.Indeterminate) && 
					(checkBoxStretchImage.CheckState == CheckState.Indeterminate) ||
					(_imageUrl == null) ||
					(_selectImageUrl == null))
				{
					return null;
				}
				Background back = new Background(textBoxBgUrl.Text,textBoxSelBgUrl.Text );
				back.Enable = checkBoxEnabled.Checked;
				return back;
			}
		}

		#region StyleEditorControl メンバ

		protected override bool OnPreInit()
		{
			checkBoxEnabled.CheckedChanged -= new EventHandler(StatusChanged);
			checkBoxStretchImage.CheckStateChanged -= new EventHandler(StatusChanged);

			// With _first set, the next OnCompareStyle seeds the fields instead of comparing them.
			_first = true;
			_backColor = _startColor = _endColor = null;
			_enabled = _vertical = _stretch = null;
			_imageUrl = _selectImageUrl = null;

			checkBoxEnabled.CheckState =CheckState.Unchecked;
			checkBoxStretchImage.CheckState = CheckState.Unchecked;
			return true;
		}

		/// <summary>
		/// Once a field is null, it stays null, because a null Nullable or string compares unequal
		/// to any value. For example, BackColor Red and then Blue leaves _backColor null. The
		/// method always returns false.
		/// </summary>
		protected override bool OnCompareStyle(FarPoint.Web.Spread.StyleWrapper style)
		{
			if (_first)
			{
				_first = false;
				_backColor = style.BackColor ;
				_enabled = style.Background.Enable;
				_imageUrl = style.Background.BackgroundImageUrl;
				_selectImageUrl = style.Background.SelectedBackgroundImageUrl;
			}
			else
			{
				if (_backColor != style.BackColor)
				{
					_backColor = null;
				}
				if (_enabled != style.Background.Enable)
				{
					_enabled = null;
				}
				if (_imageUrl != style.Background.BackgroundImageUrl)
				{
					_imageUrl = null;
				}
				if(_selectImageUrl != style.Background.SelectedBackgroundImageUrl)
				{
					_selectImageUrl = null;
				}

			}
			return false;
		}

		private void SetCheckBox(CheckBox cb, System.Nullable<bool> value)
		{
			// The box is three-state only for a mixed value. StatusChanged is attached after the
			// state is set, so the initial assignment does not refresh the preview.
			cb.ThreeState = value == null;
			if (value == null)
				cb.CheckState = CheckState.Indeterminate;
			else
				cb.Checked = (bool)value;
			cb.CheckStateChanged += new EventHandler(StatusChanged);
		}

		private void SetColorPicker(ColorPicker1 cp, System.Nullable<Color> color)
		{
			// A mixed color is shown as Color.Empty with HasValue false.
			cp.HasValue = color != null;
			cp.Color = color != null ? (Color)color : Color.Empty ;
			cp.ColorChanged += new EventHandler(StatusChanged);
		}

		protected override bool OnInit()
		{
			SetColorPicker(colorPicker, _backColor);
			SetColorPicker(colorPickerStart, _startColor);
			SetColorPicker(colorPickerEnd, _endColor);

			// When _vertical is null, neither radio button is set.
			if (_vertical != null)
			{
				if ((bool)_vertical)
					radioButtonVert.Checked = true;
				else
					radioButtonHorz.Checked = true;
			}
			
			// A grey back color marks a mixed URL. In that case the box's text is not set here.
			if (_imageUrl == null)
				textBoxBgUrl.BackColor = SystemColors.Control;
			else 
			{
				textBoxBgUrl.BackColor = SystemColors.Window;
				textBoxBgUrl.Text = _imageUrl;
			}

			if (_selectImageUrl == null)
				textBoxSelBgUrl.BackColor = SystemColors.Control;
			else 
			{
				textBoxSelBgUrl.BackColor = SystemColors.Window;
				textBoxSelBgUrl.Text = _selectImageUrl;
			}
			
			SetCheckBox(checkBoxStretchImage, _stretch );
			SetCheckBox(checkBoxEnabled, _enabled);
			radioButtonVert.CheckedChanged += new EventHandler(StatusChanged);
			textBoxBgUrl.LostFocus += new EventHandler(StatusChanged);
			// The TextChanged handlers are attached after the text is filled in above, so loading
			// a value does not count as a user edit.
			textBoxBgUrl.TextChanged += new EventHandler(textBoxBgUrl_TextChanged);
			textBoxSelBgUrl.LostFocus += new EventHandler(StatusChanged);
			textBoxSelBgUrl.TextChanged +=new EventHandler(textBoxSelBgUrl_TextChanged);

			UpdatePreview();

			return true;
		}

		private void textBoxBgUrl_TextChanged(object sender, EventArgs e)
		{
			// The handler detaches itself, so it runs only on the first edit. It marks the URL as
			// known and turns the box white.
			_imageUrl = "";
			textBoxBgUrl.BackColor = SystemColors.Window;
			textBoxBgUrl.TextChanged -= new System.EventHandler(textBoxBgUrl_TextChanged);
		}

		private void textBoxSelBgUrl_TextChanged(object sender, System.EventArgs e)
		{
			_selectImageUrl = "";
			textBoxSelBgUrl.BackColor = SystemColors.Window;
			textBoxSelBgUrl.TextChanged -= new System.EventHandler(textBoxSelBgUrl_TextChanged);
		}

		protected override bool OnApply()
		{
			// The color is written back only if it is not Color.Empty. The background is written
			// back only when Current can be built.
			if (colorPicker.Color != Color.Empty)
				Style.BackColor = colorPicker.Color;
			if (Current != null)
				Style.Background = Current;

			return true;
		}

		#endregion

		private void StatusChanged(object sender, EventArgs e)
		{
			UpdatePreview();	
		}

		private void UpdatePreview()
		{
			// The preview is blanked whenever there is no color or Current is null.
			if (!colorPicker.HasValue || Current == null)
			{
				fpWebBrowser1.DocumentText = "";
				return;
			}
			// The factory is created and registered under "StyleFill.htm" with the designer's web
			// server only once for each control instance.
			if (_factory == null)
			{
				_factory = new FillPageFactory();
				FarPoint.Web.Spread.Design4.WebBasedDesigner d = (FarPoint.Web.Spread.Design4.WebBasedDesigner)Root.Value;
				((FarPoint.Web.Spread.Design4.FpDesignWebServer)d.Server).RegisterPageFactory("StyleFill.htm",_factory);
			}
			// The factory's values are refreshed before every navigation, so the page it serves
			// reflects the current edits.
			_factory.Root = Root;
			_factory.Background = Current;
			_factory.BackColor = colorPicker.Color;
			fpWebBrowser1.Navigate("fpdesign:page:StyleFill.htm");

		}

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The components container is disposed only when disposing is true; base disposal
			// always runs.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Vom Komponenten-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.labelSelBgUrl = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.checkBoxEnabled = new System.Windows.Forms.CheckBox();
            this.textBoxSelBgUrl = new System.Windows.Forms.TextBox();
            this.textBoxBgUrl = new System.Windows.Forms.TextBox();
            this.checkBoxStretchImage = new System.Windows.Forms.CheckBox();
            this.radioButtonVert = new System.Windows.Forms.RadioButton();
            this.radioButtonHorz = new System.Windows.Forms.RadioButton();
            this.colorPickerEnd = new FarPoint.Web.Spread.Design4.Editor.ColorPicker1();
            this.colorPickerStart = new FarPoint.Web.Spread.Design4.Editor.ColorPicker1();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.colorPicker = new FarPoint.Web.Spread.Design4.Editor.ColorPicker1();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.fpWebBrowser1 = new FarPoint.Web.Spread.Design4.FpWebBrowser();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.labelSelBgUrl);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.checkBoxEnabled);
            this.groupBox1.Controls.Add(this.textBoxSelBgUrl);
            this.groupBox1.Controls.Add(this.textBoxBgUrl);
            this.groupBox1.Location = new System.Drawing.Point(14, 87);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(404, 96);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Background Effect";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(11, 354);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(59, 13);
            this.label4.TabIndex = 0;
            this.label4.Text = "Start Color:";
            this.label4.Visible = false;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(213, 354);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(56, 13);
            this.label3.TabIndex = 1;
            this.label3.Text = "End Color:";
            this.label3.Visible = false;
            // 
            // labelSelBgUrl
            // 
            this.labelSelBgUrl.AutoSize = true;
            this.labelSelBgUrl.Location = new System.Drawing.Point(10, 67);
            this.labelSelBgUrl.Name = "labelSelBgUrl";
            this.labelSelBgUrl.Size = new System.Drawing.Size(152, 13);
            this.labelSelBgUrl.TabIndex = 7;
            this.labelSelBgUrl.Text = "&SelectedBackgroundImageUrl:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(10, 41);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(110, 13);
            this.label1.TabIndex = 6;
            this.label1.Text = "&BackgroundImageUrl:";
            // 
            // checkBoxEnabled
            // 
            this.checkBoxEnabled.AutoSize = true;
            this.checkBoxEnabled.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBoxEnabled.Location = new System.Drawing.Point(326, 15);
            this.checkBoxEnabled.Name = "checkBoxEnabled";
            this.checkBoxEnabled.Size = new System.Drawing.Size(65, 17);
            this.checkBoxEnabled.TabIndex = 2;
            this.checkBoxEnabled.Text = "&Enabled";
            this.checkBoxEnabled.UseVisualStyleBackColor = true;
            // 
            // textBoxSelBgUrl
            // 
            this.textBoxSelBgUrl.Location = new System.Drawing.Point(166, 64);
            this.textBoxSelBgUrl.Name = "textBoxSelBgUrl";
            this.textBoxSelBgUrl.Size = new System.Drawing.Size(225, 20);
            this.textBoxSelBgUrl.TabIndex = 7;
            // 
            // textBoxBgUrl
            // 
            this.textBoxBgUrl.Location = new System.Drawing.Point(166, 38);
            this.textBoxBgUrl.Name = "textBoxBgUrl";
            this.textBoxBgUrl.Size = new System.Drawing.Size(225, 20);
            this.textBoxBgUrl.TabIndex = 6;
            // 
            // checkBoxStretchImage
            // 
            this.checkBoxStretchImage.AutoSize = true;
            this.checkBoxStretchImage.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBoxStretchImage.Location = new System.Drawing.Point(303, 416);
            this.checkBoxStretchImage.Name = "checkBoxStretchImage";
            this.checkBoxStretchImage.Size = new System.Drawing.Size(89, 17);
            this.checkBoxStretchImage.TabIndex = 5;
            this.checkBoxStretchImage.Text = "Stretch&Image";
            this.checkBoxStretchImage.UseVisualStyleBackColor = true;
            this.checkBoxStretchImage.Visible = false;
            // 
            // radioButtonVert
            // 
            this.radioButtonVert.AutoSize = true;
            this.radioButtonVert.Location = new System.Drawing.Point(110, 415);
            this.radioButtonVert.Name = "radioButtonVert";
            this.radioButtonVert.Size = new System.Drawing.Size(60, 17);
            this.radioButtonVert.TabIndex = 4;
            this.radioButtonVert.TabStop = true;
            this.radioButtonVert.Text = "&Vertical";
            this.radioButtonVert.UseVisualStyleBackColor = true;
            this.radioButtonVert.Visible = false;
            // 
            // radioButtonHorz
            // 
            this.radioButtonHorz.AutoSize = true;
            this.radioButtonHorz.Location = new System.Drawing.Point(14, 415);
            this.radioButtonHorz.Name = "radioButtonHorz";
            this.radioButtonHorz.Size = new System.Drawing.Size(72, 17);
            this.radioButtonHorz.TabIndex = 3;
            this.radioButtonHorz.TabStop = true;
            this.radioButtonHorz.Text = "&Horizontal";
            this.radioButtonHorz.UseVisualStyleBackColor = true;
            this.radioButtonHorz.Visible = false;
            // 
            // colorPickerEnd
            // 
            this.colorPickerEnd.Color = System.Drawing.Color.Empty;
            this.colorPickerEnd.HasValue = true;
            this.colorPickerEnd.Location = new System.Drawing.Point(212, 370);
            this.colorPickerEnd.Name = "colorPickerEnd";
            this.colorPickerEnd.Padding = new System.Windows.Forms.Padding(2);
            this.colorPickerEnd.Size = new System.Drawing.Size(185, 40);
            this.colorPickerEnd.TabIndex = 1;
            this.colorPickerEnd.Visible = false;
            // 
            // colorPickerStart
            // 
            this.colorPickerStart.Color = System.Drawing.Color.Empty;
            this.colorPickerStart.HasValue = true;
            this.colorPickerStart.Location = new System.Drawing.Point(14, 369);
            this.colorPickerStart.Name = "colorPickerStart";
            this.colorPickerStart.Padding = new System.Windows.Forms.Padding(2);
            this.colorPickerStart.Size = new System.Drawing.Size(185, 40);
            this.colorPickerStart.TabIndex = 0;
            this.colorPickerStart.Visible = false;
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.Controls.Add(this.colorPicker);
            this.groupBox2.Location = new System.Drawing.Point(14, 14);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(404, 69);
            this.groupBox2.TabIndex = 0;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Background Color";
            // 
            // colorPicker
            // 
            this.colorPicker.Color = System.Drawing.Color.Empty;
            this.colorPicker.HasValue = true;
            this.colorPicker.Location = new System.Drawing.Point(13, 19);
            this.colorPicker.Name = "colorPicker";
            this.colorPicker.Padding = new System.Windows.Forms.Padding(2);
            this.colorPicker.Size = new System.Drawing.Size(383, 40);
            this.colorPicker.TabIndex = 0;
            // 
            // groupBox3
            // 
            this.groupBox3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox3.Controls.Add(this.panel1);
            this.groupBox3.Location = new System.Drawing.Point(14, 189);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(404, 162);
            this.groupBox3.TabIndex = 2;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Preview";
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.fpWebBrowser1);
            this.panel1.Location = new System.Drawing.Point(13, 26);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(378, 121);
            this.panel1.TabIndex = 0;
            // 
            // fpWebBrowser1
            // 
            this.fpWebBrowser1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.fpWebBrowser1.Location = new System.Drawing.Point(0, 0);
            this.fpWebBrowser1.MinimumSize = new System.Drawing.Size(20, 20);
            this.fpWebBrowser1.Name = "fpWebBrowser1";
            this.fpWebBrowser1.Size = new System.Drawing.Size(376, 119);
            this.fpWebBrowser1.TabIndex = 0;
            // 
            // StyleFill
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.colorPickerStart);
            this.Controls.Add(this.colorPickerEnd);
            this.Controls.Add(this.radioButtonHorz);
            this.Controls.Add(this.checkBoxStretchImage);
            this.Controls.Add(this.radioButtonVert);
            this.Name = "StyleFill";
            this.Size = new System.Drawing.Size(432, 365);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
	}
}
