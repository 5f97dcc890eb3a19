using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;

/// <summary>
/// The Picture page of the format picture dialog: brightness and contrast (in percent), the colour
/// mode, and the crop of each side (in the units of the picture's size). The page edits nothing
/// until <see cref="ApplyChanges"/> writes its values into the graphic the dialog hands it.
/// </summary>
internal class PictureFormatPanel : UserControl
{
	private IGraphic _graphic;

	private bool _changed;

	private bool _loading;

	private TableLayoutPanel _tblMain;

	private UnderlinedLabel _lblImageControl;

	private Label _lblColor;

	private ComboBox _cboColor;

	private Label _lblBrightness;

	private NumericUpDown _nudBrightness;

	private Label _lblContrast;

	private NumericUpDown _nudContrast;

	private UnderlinedLabel _lblCrop;

	private Label _lblCropLeft;

	private NumericUpDown _nudCropLeft;

	private Label _lblCropTop;

	private NumericUpDown _nudCropTop;

	private Label _lblCropRight;

	private NumericUpDown _nudCropRight;

	private Label _lblCropBottom;

	private NumericUpDown _nudCropBottom;

	private Button _btnReset;

	public PictureFormatPanel()
	{
		this.InitializeComponent();
	}

	/// <summary>
	/// Loads the values of <paramref name="graphic"/> and localizes the page (the dialog reads
	/// <see cref="Control.Text"/> for the tab afterwards).
	/// </summary>
	public void Initialize(IGraphic graphic, FarPoint.Win.Spread.RalraNo spread)
	{
		this._graphic = graphic;
		this.Localize();
		this.LoadValues(graphic);
	}

	/// <summary>
	/// False, after telling the user, when the crop leaves nothing of the picture: the left and
	/// right crops together reach its width, or the top and bottom crops its height.
	/// </summary>
	public bool ValidateCrop()
	{
		// With no graphic there is no size to check against.
		if (this._graphic == null)
		{
			return true;
		}
		int width = this._graphic.Width;
		int height = this._graphic.Height;
		// Passes while left + right stays below the width. For example, with width 100, crops of
		// 60 + 39 pass and 60 + 40 fail. A width of 0 or less skips the check.
		bool horizontal = (int)this._nudCropLeft.Value + (int)this._nudCropRight.Value < width || width <= 0;
		// The same rule applies to top + bottom against the height.
		bool vertical = (int)this._nudCropTop.Value + (int)this._nudCropBottom.Value < height || height <= 0;
		if (horizontal && vertical)
		{
			return true;
		}
		// Focus goes to Top when only the height fails, and to Left otherwise.
		Form form = this.FindForm();
		string text = FarPoint.Win.Localizer.Instance.GetLocalizedText(form, "PictureFormat.Tab.Picture.CropTooLarge", "The crop leaves nothing of the picture.");
		MessageBox.Show(form, text, form != null ? form.Text : string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
		(horizontal ? this._nudCropTop : this._nudCropLeft).Focus();
		return false;
	}

	/// <summary>
	/// Writes the page into <paramref name="picture"/>; false, leaving it untouched, when nothing was
	/// edited. Brightness and contrast go back from percent to 0..1.
	/// </summary>
	public bool ApplyChanges(ref IGraphic picture)
	{
		// Also false when there is no picture; nothing is written then.
		if (!this._changed || picture == null)
		{
			return false;
		}
		// Percent goes back to 0..1, so 75 becomes 0.75.
		picture.Brightness = (double)this._nudBrightness.Value / 100.0;
		picture.Contrast = (double)this._nudContrast.Value / 100.0;
		// The item index is written as the colour type, so the items must stay in the enum's
		// order. Localize and OnResetClick rely on the same order.
		picture.ColorType = (PictureColorType)this._cboColor.SelectedIndex;
		picture.CropLeft = (int)this._nudCropLeft.Value;
		picture.CropTop = (int)this._nudCropTop.Value;
		picture.CropRight = (int)this._nudCropRight.Value;
		picture.CropBottom = (int)this._nudCropBottom.Value;
		return true;
	}

	private void LoadValues(IGraphic picture)
	{
		// While this is set, value changes do not count as edits.
		this._loading = true;
		this._nudBrightness.Value = ToPercent(picture.Brightness);
		this._nudContrast.Value = ToPercent(picture.Contrast);
		int colorType = (int)picture.ColorType;
		// A colour type outside the list shows as the first item.
		this._cboColor.SelectedIndex = colorType >= 0 && colorType < this._cboColor.Items.Count ? colorType : 0;
		this._nudCropLeft.Value = ToCrop(picture.CropLeft);
		this._nudCropTop.Value = ToCrop(picture.CropTop);
		this._nudCropRight.Value = ToCrop(picture.CropRight);
		this._nudCropBottom.Value = ToCrop(picture.CropBottom);
		this._loading = false;
	}

	private static decimal ToPercent(double value)
	{
		// Clamped because NumericUpDown throws on a value outside Minimum..Maximum. For example,
		// 0.456 becomes 46 and 1.3 becomes 100.
		return (decimal)Math.Max(0.0, Math.Min(100.0, Math.Round(value * 100.0)));
	}

	private static decimal ToCrop(int value)
	{
		// Negative crops show as 0, the editors' minimum, for the same reason.
		return Math.Max(0, value);
	}

	/// <summary>Resets the colour settings and the crop to those of an unedited picture (normal colour, 50 % each, no crop).</summary>
	private void OnResetClick(object sender, EventArgs e)
	{
		this._cboColor.SelectedIndex = (int)PictureColorType.Automatic;
		// 50 % becomes 0.5 once applied.
		this._nudBrightness.Value = 50;
		this._nudContrast.Value = 50;
		this._nudCropLeft.Value = 0;
		this._nudCropTop.Value = 0;
		this._nudCropRight.Value = 0;
		this._nudCropBottom.Value = 0;
	}

	/// <summary>
	/// Reset and user edits mark the page as changed. Without that mark, ApplyChanges writes
	/// nothing.
	/// </summary>
	private void OnValueChanged(object sender, EventArgs e)
	{
		if (!this._loading)
		{
			this._changed = true;
		}
	}

	/// <summary>Each text comes from the localizer by key, with the English text as the fallback.</summary>
	private void Localize()
	{
		Form form = this.FindForm();
		FarPoint.Win.Localizer localizer = FarPoint.Win.Localizer.Instance;
		base.Text = localizer.GetLocalizedText(form, "PictureFormat.Tab.Picture.Text", "Picture");
		this._lblImageControl.Text = localizer.GetLocalizedText(form, "PictureFormat.Tab.Picture.ImageControl", "Image control");
		this._lblColor.Text = localizer.GetLocalizedText(form, "PictureFormat.Tab.Picture.Color", "&Color:");
		this._lblBrightness.Text = localizer.GetLocalizedText(form, "PictureFormat.Tab.Picture.Brightness", "&Brightness:");
		this._lblContrast.Text = localizer.GetLocalizedText(form, "PictureFormat.Tab.Picture.Contrast", "C&ontrast:");
		this._lblCrop.Text = localizer.GetLocalizedText(form, "PictureFormat.Tab.Picture.Crop", "Crop from");
		this._lblCropLeft.Text = localizer.GetLocalizedText(form, "PictureFormat.Tab.Picture.Crop.Left", "&Left:");
		this._lblCropTop.Text = localizer.GetLocalizedText(form, "PictureFormat.Tab.Picture.Crop.Top", "To&p:");
		this._lblCropRight.Text = localizer.GetLocalizedText(form, "PictureFormat.Tab.Picture.Crop.Right", "&Right:");
		this._lblCropBottom.Text = localizer.GetLocalizedText(form, "PictureFormat.Tab.Picture.Crop.Bottom", "Bo&ttom:");
		this._btnReset.Text = localizer.GetLocalizedText(form, "PictureFormat.Tab.Picture.Reset", "R&eset");
		// The items are rebuilt in the localized texts and the selection is kept. The item order
		// must follow PictureColorType.
		int selected = this._cboColor.SelectedIndex;
		this._cboColor.Items.Clear();
		this._cboColor.Items.Add(localizer.GetLocalizedText(form, "PictureFormat.Tab.Picture.Color.Automatic", "Automatic"));
		this._cboColor.Items.Add(localizer.GetLocalizedText(form, "PictureFormat.Tab.Picture.Color.Grayscale", "Grayscale"));
		this._cboColor.Items.Add(localizer.GetLocalizedText(form, "PictureFormat.Tab.Picture.Color.BlackWhite", "Black & White"));
		this._cboColor.Items.Add(localizer.GetLocalizedText(form, "PictureFormat.Tab.Picture.Color.Watermark", "Washout"));
		this._cboColor.SelectedIndex = selected >= 0 ? selected : 0;
	}

	/// <summary>
	/// Whole numbers only, from 0 to maximum. The crop editors go up to int.MaxValue, so each crop
	/// fits an int.
	/// </summary>
	private static NumericUpDown CreateEditor(decimal maximum, string suffixName)
	{
		NumericUpDown editor = new NumericUpDown();
		editor.Minimum = 0;
		editor.Maximum = maximum;
		editor.DecimalPlaces = 0;
		editor.Anchor = AnchorStyles.Left | AnchorStyles.Right;
		editor.Name = suffixName;
		return editor;
	}

	private static Label CreateLabel(string name)
	{
		Label label = new Label();
		label.AutoSize = true;
		label.Anchor = AnchorStyles.Left;
		label.Name = name;
		return label;
	}

	private void InitializeComponent()
	{
		this._tblMain = new TableLayoutPanel();
		this._lblImageControl = new UnderlinedLabel();
		this._lblCrop = new UnderlinedLabel();
		this._lblColor = CreateLabel("_lblColor");
		this._lblBrightness = CreateLabel("_lblBrightness");
		this._lblContrast = CreateLabel("_lblContrast");
		this._lblCropLeft = CreateLabel("_lblCropLeft");
		this._lblCropTop = CreateLabel("_lblCropTop");
		this._lblCropRight = CreateLabel("_lblCropRight");
		this._lblCropBottom = CreateLabel("_lblCropBottom");
		this._cboColor = new ComboBox();
		this._nudBrightness = CreateEditor(100, "_nudBrightness");
		this._nudContrast = CreateEditor(100, "_nudContrast");
		this._nudCropLeft = CreateEditor(int.MaxValue, "_nudCropLeft");
		this._nudCropTop = CreateEditor(int.MaxValue, "_nudCropTop");
		this._nudCropRight = CreateEditor(int.MaxValue, "_nudCropRight");
		this._nudCropBottom = CreateEditor(int.MaxValue, "_nudCropBottom");
		this._btnReset = new Button();
		this._tblMain.SuspendLayout();
		this.SuspendLayout();

		this._cboColor.DropDownStyle = ComboBoxStyle.DropDownList;
		this._cboColor.Anchor = AnchorStyles.Left | AnchorStyles.Right;
		this._cboColor.Name = "_cboColor";
		this._cboColor.Items.AddRange(new object[] { "Automatic", "Grayscale", "Black & White", "Washout" });
		this._cboColor.SelectedIndex = 0;
		this._lblImageControl.AutoSize = true;
		this._lblImageControl.Name = "_lblImageControl";
		this._lblCrop.AutoSize = true;
		this._lblCrop.Name = "_lblCrop";
		this._btnReset.Name = "_btnReset";
		this._btnReset.AutoSize = true;
		this._btnReset.Anchor = AnchorStyles.Right;
		this._btnReset.Click += new EventHandler(this.OnResetClick);

		this._tblMain.ColumnCount = 4;
		this._tblMain.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
		this._tblMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
		this._tblMain.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
		this._tblMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
		this._tblMain.Dock = DockStyle.Fill;
		this._tblMain.Name = "_tblMain";
		this._tblMain.Controls.Add(this._lblImageControl, 0, 0);
		this._tblMain.SetColumnSpan(this._lblImageControl, 4);
		this._tblMain.Controls.Add(this._lblColor, 0, 1);
		this._tblMain.Controls.Add(this._cboColor, 1, 1);
		this._tblMain.Controls.Add(this._lblBrightness, 0, 2);
		this._tblMain.Controls.Add(this._nudBrightness, 1, 2);
		this._tblMain.Controls.Add(this._lblContrast, 2, 2);
		this._tblMain.Controls.Add(this._nudContrast, 3, 2);
		this._tblMain.Controls.Add(this._lblCrop, 0, 3);
		this._tblMain.SetColumnSpan(this._lblCrop, 4);
		this._tblMain.Controls.Add(this._lblCropLeft, 0, 4);
		this._tblMain.Controls.Add(this._nudCropLeft, 1, 4);
		this._tblMain.Controls.Add(this._lblCropTop, 2, 4);
		this._tblMain.Controls.Add(this._nudCropTop, 3, 4);
		this._tblMain.Controls.Add(this._lblCropRight, 0, 5);
		this._tblMain.Controls.Add(this._nudCropRight, 1, 5);
		this._tblMain.Controls.Add(this._lblCropBottom, 2, 5);
		this._tblMain.Controls.Add(this._nudCropBottom, 3, 5);
		this._tblMain.Controls.Add(this._btnReset, 3, 6);

		this._cboColor.SelectedIndexChanged += new EventHandler(this.OnValueChanged);
		this._nudBrightness.ValueChanged += new EventHandler(this.OnValueChanged);
		this._nudContrast.ValueChanged += new EventHandler(this.OnValueChanged);
		this._nudCropLeft.ValueChanged += new EventHandler(this.OnValueChanged);
		this._nudCropTop.ValueChanged += new EventHandler(this.OnValueChanged);
		this._nudCropRight.ValueChanged += new EventHandler(this.OnValueChanged);
		this._nudCropBottom.ValueChanged += new EventHandler(this.OnValueChanged);

		this.Controls.Add(this._tblMain);
		this.Name = "PictureFormatPanel";
		this.Size = new Size(414, 388);
		this._tblMain.ResumeLayout(false);
		this._tblMain.PerformLayout();
		this.ResumeLayout(false);
		this.PerformLayout();
	}
}
