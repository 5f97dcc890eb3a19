/*
 * Shows and edits a spreadsheet picture's size as pixel height and width plus percentage scales,
 * then writes the result back to the picture. SetGraphic must come first: it stores the graphic,
 * fills the editors through LoadValues, and only then attaches the event handlers. ApplyToGraphic
 * later converts the edited pixel sizes back to graphic units. Graphic units become pixels as
 * units / 96 × DPI, with DPI and pixel size read lazily from the picture's bitmap and cached in
 * nullable fields. Editing a size recomputes its scale (ApplySize), and editing a scale recomputes
 * its size (ApplyScale); both detach the value handlers while they write, so their own assignments
 * don't re-enter them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Spreadsheet;
using System.Windows.Media.Imaging;

internal class PictureSize : UserControl
{
	private IGraphic _graphic;

	/// <summary>
	/// Set by any user edit, reset or checkbox change. ApplyToGraphic writes nothing while it is
	/// false.
	/// </summary>
	private bool _changed;

	/// <summary>
	/// Null until LoadPictureInfo runs. The DPI and pixel fields are filled together and no code
	/// clears them afterwards, so they keep describing the first picture loaded.
	/// </summary>
	private double? _dpiX;

	private double? _dpiY;

	/// <summary>
	/// Built once from the picture. When it stays null, LoadPictureInfo falls back to 96 DPI.
	/// </summary>
	private BitmapSource _bitmap;

	private int? _pixelHeight;

	private int? _pixelWidth;

	/// <summary>
	/// True only while LoadValues writes reset values. The size and scale handlers return early
	/// while it is set.
	/// </summary>
	private bool _resetting;

	private System.ComponentModel.IContainer _components;

	private TableLayoutPanel _tblMain;

	private UnderlinedLabel _lblSizeRotate;

	private UnderlinedLabel _lblScale;

	private UnderlinedLabel _lblOriginalSize;

	private Label _lblRotation;

	private Label _lblHeight;

	private Label _lblWidth;

	private Label _lblScaleHeight;

	private Label _lblScaleWidth;

	private Label _lblOriginalHeight;

	private Label _lblOriginalHeightValue;

	private Label _lblOriginalWidth;

	private Label _lblOriginalWidthValue;

	private UnitNumericUpDown _nudRotation;

	private UnitNumericUpDown _nudHeight;

	private UnitNumericUpDown _nudWidth;

	private UnitNumericUpDown _nudScaleHeight;

	private UnitNumericUpDown _nudScaleWidth;

	private CheckBox _chkLockAspectRatio;

	private CheckBox _chkRelativeOriginalSize;

	private Button _btnReset;

	/// <summary>
	/// Loads picture info on first read and needs _graphic to be set, so read it only after
	/// SetGraphic or LoadValues has run.
	/// </summary>
	public double DotsPerInchX
	{
		get
		{
			if (!this._dpiX.HasValue)
			{
				this.LoadPictureInfo(this._graphic);
			}
			return this._dpiX.Value;
		}
	}

	public double DotsPerInchY
	{
		get
		{
			if (!this._dpiY.HasValue)
			{
				this.LoadPictureInfo(this._graphic);
			}
			return this._dpiY.Value;
		}
	}

	/// <summary>
	/// Prefers the bitmap's own pixel size and DPI. Without a bitmap it assumes 96 DPI, so the
	/// pixel size equals the graphic size: a Height of 150 gives 150 pixels.
	/// </summary>
	private void LoadPictureInfo(GrapeCity.Spreadsheet.IGraphic picture)
	{
		if (this._bitmap == null)
		{
			this._bitmap = PageSetupHeaderFooterForm.ToBitmapSource(picture);
		}
		if (this._bitmap != null)
		{
			this._pixelHeight = new int?(this._bitmap.PixelHeight);
			this._pixelWidth = new int?(this._bitmap.PixelWidth);
			this._dpiX = new double?(this._bitmap.DpiX);
			this._dpiY = new double?(this._bitmap.DpiY);
			return;
		}
		// The DPI fields must be set before the pixel lines below, which read them back through
		// the properties; if they were still null, the properties would call this method again.
		this._dpiX = new double?(96);
		this._dpiY = new double?(96);
		this._pixelHeight = new int?((int)Math.Round(this._graphic.Height / 96.0 * this.DotsPerInchY));
		this._pixelWidth = new int?((int)Math.Round(this._graphic.Width / 96.0 * this.DotsPerInchX));
	}

	public int PixelHeight
	{
		get
		{
			if (!this._pixelHeight.HasValue)
			{
				this.LoadPictureInfo(this._graphic);
			}
			return this._pixelHeight.Value;
		}
	}

	public int PixelWidth
	{
		get
		{
			if (!this._pixelWidth.HasValue)
			{
				this.LoadPictureInfo(this._graphic);
			}
			return this._pixelWidth.Value;
		}
	}

	private double _aspectRatio = 1.0;

	public PictureSize()
	{
		this.InitializeEditors();
	}

	/// <summary>
	/// Sizes are whole pixels stepped by 1, and scales start at 100%. The later Minimum lines
	/// replace the earlier zero, so every size and scale editor spans the whole decimal range, and
	/// computed values can be assigned whatever their size or sign.
	/// </summary>
	private void InitializeEditors()
	{
		this.InitializeComponent();
		this._nudHeight.DecimalPlaces = 0;
		this._nudWidth.DecimalPlaces = 0;
		this._nudHeight.Minimum = 0m;
		this._nudWidth.Minimum = 0m;
		this._nudHeight.Maximum = decimal.MaxValue;
		this._nudWidth.Maximum = decimal.MaxValue;
		this._nudScaleHeight.Maximum = decimal.MaxValue;
		this._nudScaleWidth.Maximum = decimal.MaxValue;
		this._nudHeight.Minimum = decimal.MinValue;
		this._nudWidth.Minimum = decimal.MinValue;
		this._nudScaleHeight.Minimum = decimal.MinValue;
		this._nudScaleWidth.Minimum = decimal.MinValue;
		this._nudHeight.Increment = 1m;
		this._nudWidth.Increment = 1m;
		this._nudScaleHeight.Suffix = "%";
		this._nudScaleWidth.Suffix = "%";
		this._nudScaleHeight.Value = new decimal(100);
		this._nudScaleWidth.Value = new decimal(100);
	}

	/// <summary>
	/// Called at the end of SetGraphic, after the editors are filled, so loading values fires no
	/// handler. Calling it again would subscribe every handler a second time.
	/// </summary>
	private void AttachHandlers()
	{
		this._btnReset.Click += new EventHandler(this.OnResetClick);
		this._chkRelativeOriginalSize.CheckedChanged += new EventHandler(this.OnRelativeOriginalSizeChanged);
		this._chkLockAspectRatio.CheckedChanged += new EventHandler(this.OnLockAspectRatioChanged);
		this.HookValueChanged(true);
	}

	/// <summary>
	/// Each text is looked up in the localizer by key, with the matching resource string passed
	/// along as its default.
	/// </summary>
	private void Localize(Form form, FarPoint.MultilingualResourcesManager resources)
	{
		base.Text = FarPoint.Win.Localizer.Instance.GetLocalizedText(form, "PictureFormat.Tab.Size.Text", resources.GetString("Size.Text"));
		this._lblSizeRotate.Text = FarPoint.Win.Localizer.Instance.GetLocalizedText(form, "PictureFormat.Tab.Size.SizeAndRotate", resources.GetString("Sizeandrotate.Text"));
		this._lblScaleHeight.Text = FarPoint.Win.Localizer.Instance.GetLocalizedText(form, "PictureFormat.Tab.Size.SizeAndRotate.Height", resources.GetString("Height.Text"));
		this._lblScaleWidth.Text = FarPoint.Win.Localizer.Instance.GetLocalizedText(form, "PictureFormat.Tab.Size.SizeAndRotate.Width", resources.GetString("Width.Text"));
		this._lblRotation.Text = FarPoint.Win.Localizer.Instance.GetLocalizedText(form, "PictureFormat.Tab.Size.SizeAndRotate.Rotate", resources.GetString("lblRotate"));
		this._lblScale.Text = FarPoint.Win.Localizer.Instance.GetLocalizedText(form, "PictureFormat.Tab.Size.Scale", resources.GetString("Scale.Text"));
		this._lblHeight.Text = FarPoint.Win.Localizer.Instance.GetLocalizedText(form, "PictureFormat.Tab.Size.Scale.Height", resources.GetString("Height.Text2"));
		this._lblWidth.Text = FarPoint.Win.Localizer.Instance.GetLocalizedText(form, "PictureFormat.Tab.Size.Scale.Width", resources.GetString("Width.Text2"));
		this._chkLockAspectRatio.Text = FarPoint.Win.Localizer.Instance.GetLocalizedText(form, "PictureFormat.Tab.Size.Scale.LockAspectRatio", resources.GetString("Lockaspectratio.Text"));
		this._chkRelativeOriginalSize.Text = FarPoint.Win.Localizer.Instance.GetLocalizedText(form, "PictureFormat.Tab.Size.Scale.RelativeToOriginalSize", resources.GetString("chkRelativeToOriginal"));
		this._lblOriginalSize.Text = FarPoint.Win.Localizer.Instance.GetLocalizedText(form, "PictureFormat.Tab.Size.OriginalSize", resources.GetString("lblOriginalSize"));
		this._lblOriginalHeight.Text = FarPoint.Win.Localizer.Instance.GetLocalizedText(form, "PictureFormat.Tab.Size.OriginalSize.Hight", resources.GetString("lblOriginalH"));
		this._lblOriginalWidth.Text = FarPoint.Win.Localizer.Instance.GetLocalizedText(form, "PictureFormat.Tab.Size.OriginalSize.Width", resources.GetString("lblOriginalW"));
		this._btnReset.Text = FarPoint.Win.Localizer.Instance.GetLocalizedText(form, "PictureFormat.Tab.Size.Reset", resources.GetString("btnReset"));
	}

	/// <summary>
	/// Only marks the control changed. The size and scale handlers read the checkbox state directly
	/// when they run.
	/// </summary>
	private void OnLockAspectRatioChanged(object sender, EventArgs e)
	{
		this._changed = true;
	}

	/// <summary>
	/// Keeps both sizes and recomputes both scales against the new base. When checked, the base is
	/// the bitmap pixel size, so width 200 over PixelWidth 400 gives 50%. When unchecked, the base
	/// is the graphic size in pixels. Math.Max with 1 keeps a zero base from dividing by zero, and
	/// the handlers are detached so writing the scales doesn't rerun ApplyScale.
	/// </summary>
	private void OnRelativeOriginalSizeChanged(object sender, EventArgs e)
	{
		this.HookValueChanged(false);
		if (this._chkRelativeOriginalSize.Checked)
		{
			this._nudScaleWidth.Value = this._nudWidth.Value / (decimal)Math.Max(1, this.PixelWidth) * new decimal(100);
			this._nudScaleHeight.Value = this._nudHeight.Value / (decimal)Math.Max(1, this.PixelHeight) * new decimal(100);
		}
		else
		{
			this._nudScaleWidth.Value = Convert.ToDecimal(Convert.ToDouble(this._nudWidth.Value) / Math.Max(1.0, (double)this._graphic.Width / 96.0 * this.DotsPerInchX) * 100.0);
			this._nudScaleHeight.Value = Convert.ToDecimal(Convert.ToDouble(this._nudHeight.Value) / Math.Max(1.0, (double)this._graphic.Height / 96.0 * this.DotsPerInchY) * 100.0);
		}
		this._changed = true;
		this.HookValueChanged(true);
	}

	/// <summary>
	/// Restores the pixel size and 100% scales. The handlers stay detached so the reset values
	/// aren't recomputed, and _changed is set so that ApplyToGraphic writes the reset size.
	/// </summary>
	private void OnResetClick(object sender, EventArgs e)
	{
		this.HookValueChanged(false);
		this.LoadValues(this._graphic, true);
		this._changed = true;
		this.HookValueChanged(true);
	}

	/// <summary>
	/// With reset false, this is the first load: texts are localized and sizes come from the
	/// graphic, so a Width of 192 at 144 DPI shows 288. Scales show size over bitmap pixel size
	/// when the picture is relative to its original size, and 100% otherwise. With reset true,
	/// sizes are set to the pixel size instead. The original-size labels are refreshed in both
	/// cases.
	/// </summary>
	private void LoadValues(GrapeCity.Spreadsheet.IGraphic picture, bool reset = false)
	{
		this._graphic = picture;
		Form form = base.FindForm();
		FarPoint.MultilingualResourcesManager multilingualResourcesManager = new FarPoint.MultilingualResourcesManager(typeof(PictureSize));
		if (reset)
		{
			this._resetting = true;
			this._nudWidth.Value = this.PixelWidth;
			this._nudHeight.Value = this.PixelHeight;
			this._nudScaleHeight.Value = new decimal(100);
			this._nudScaleWidth.Value = new decimal(100);
			this._resetting = false;
		}
		else
		{
			this.Localize(form, multilingualResourcesManager);
			this._nudWidth.Value = (decimal)((double)picture.Width / 96.0 * this.DotsPerInchX);
			this._nudHeight.Value = (decimal)((double)picture.Height / 96.0 * this.DotsPerInchY);
			this._nudScaleHeight.Value = (picture.RelativeOriginalSize ? ((decimal)((double)picture.Height / 96.0 * this.DotsPerInchX) / (decimal)Math.Max(1, this.PixelHeight) * new decimal(100)) : new decimal(100));
			this._nudScaleWidth.Value = (picture.RelativeOriginalSize ? ((decimal)((double)picture.Width / 96.0 * this.DotsPerInchY) / (decimal)Math.Max(1, this.PixelWidth) * new decimal(100)) : new decimal(100));
			this._aspectRatio = (picture.RelativeOriginalSize ? ((double)this.PixelHeight / (double)this.PixelWidth) : 1.0);
		}
		this._lblOriginalHeightValue.Text = FarPoint.Win.Localizer.Instance.GetLocalizedText(form, "PictureFormat.Tab.Size.OriginalSize.Hight", string.Format(multilingualResourcesManager.GetString("FormatValue"), this.PixelHeight.ToString()));
		this._lblOriginalWidthValue.Text = FarPoint.Win.Localizer.Instance.GetLocalizedText(form, "PictureFormat.Tab.Size.OriginalSize.Width", string.Format(multilingualResourcesManager.GetString("FormatValue"), this.PixelWidth.ToString()));
	}

	/// <summary>
	/// With the lock on, the larger of the two loaded scales is applied to both axes. For example,
	/// scales of 120% and 80% make ApplyScale set the width from 120% and copy 120% to the height.
	/// </summary>
	public void SetGraphic(GrapeCity.Spreadsheet.IGraphic picture)
	{
		this.LoadValues(picture, false);
		this._chkRelativeOriginalSize.Checked = picture.RelativeOriginalSize;
		this._chkLockAspectRatio.Checked = picture.LockAspectRatio;
		if (picture.LockAspectRatio)
		{
			double? scaleWidth = new double?(Convert.ToDouble(this._nudScaleWidth.Value));
			double? scaleHeight = new double?(Convert.ToDouble(this._nudScaleHeight.Value));
			if (scaleWidth.HasValue && scaleHeight.HasValue)
			{
				if (scaleWidth.Value > scaleHeight.Value)
				{
					this.ApplyScale(scaleWidth.Value, true, true, picture.RelativeOriginalSize);
				}
				else
				{
					this.ApplyScale(scaleHeight.Value, false, true, picture.RelativeOriginalSize);
				}
			}
			// ApplyScale leaves the value handlers attached; AttachHandlers attaches them below.
			this.HookValueChanged(false);
		}
		this.AttachHandlers();
	}

	/// <summary>
	/// Returns false and leaves the picture alone when nothing changed or no graphic was set.
	/// Otherwise it converts pixels back to graphic units, rounding halves to even and never going
	/// below 1: 288 pixels at 144 DPI gives 192, and 0 pixels gives 1.
	/// </summary>
	public bool ApplyToGraphic(ref GrapeCity.Spreadsheet.IGraphic picture)
	{
		if (!this._changed || this._graphic == null || picture == null)
		{
			return false;
		}
		picture.Width = Math.Max(1, (int)Math.Round(Convert.ToDouble(this._nudWidth.Value) * 96.0 / this.DotsPerInchX, MidpointRounding.ToEven));
		picture.Height = Math.Max(1, (int)Math.Round(Convert.ToDouble(this._nudHeight.Value) * 96.0 / this.DotsPerInchY, MidpointRounding.ToEven));
		picture.LockAspectRatio = this._chkLockAspectRatio.Checked;
		picture.RelativeOriginalSize = this._chkRelativeOriginalSize.Checked;
		return true;
	}

	/// <summary>
	/// Removing a new delegate instance drops a matching subscription and does nothing when none
	/// exists, so detaching twice is harmless, whereas attaching twice doubles every call.
	/// </summary>
	private void HookValueChanged(bool attach = true)
	{
		if (attach)
		{
			this._nudHeight.ValueChanged += new EventHandler(this.OnSizeValueChanged);
			this._nudWidth.ValueChanged += new EventHandler(this.OnSizeValueChanged);
			this._nudScaleHeight.ValueChanged += new EventHandler(this.OnScaleValueChanged);
			this._nudScaleWidth.ValueChanged += new EventHandler(this.OnScaleValueChanged);
			return;
		}
		this._nudHeight.ValueChanged -= new EventHandler(this.OnSizeValueChanged);
		this._nudWidth.ValueChanged -= new EventHandler(this.OnSizeValueChanged);
		this._nudScaleHeight.ValueChanged -= new EventHandler(this.OnScaleValueChanged);
		this._nudScaleWidth.ValueChanged -= new EventHandler(this.OnScaleValueChanged);
	}

	/// <summary>
	/// Empty text means the field was cleared, so no value is derived from it. The sender decides
	/// whether the width or the height scale is recalculated.
	/// </summary>
	private void OnSizeValueChanged(object sender, EventArgs e)
	{
		if (this._resetting)
		{
			return;
		}
		UnitNumericUpDown editor = sender as UnitNumericUpDown;
		if (editor == null || string.IsNullOrEmpty(editor.Text))
		{
			return;
		}
		this.ApplySize(Convert.ToDouble(editor.Value), editor == this._nudWidth, this._chkLockAspectRatio.Checked, this._chkRelativeOriginalSize.Checked);
		this._changed = true;
	}

	private void OnScaleValueChanged(object sender, EventArgs e)
	{
		if (this._resetting)
		{
			return;
		}
		UnitNumericUpDown editor = sender as UnitNumericUpDown;
		if (editor == null || string.IsNullOrEmpty(editor.Text))
		{
			return;
		}
		this.ApplyScale(Convert.ToDouble(editor.Value), editor == this._nudScaleWidth, this._chkLockAspectRatio.Checked, this._chkRelativeOriginalSize.Checked);
		this._changed = true;
	}

	/// <summary>
	/// Turns a percentage into a size on the same axis. The base is the bitmap pixel size when
	/// relative, and the graphic size in pixels rounded otherwise. The result is truncated, so
	/// 33.3% of 400 gives 133. With keepRatio, the same percent goes to the other scale editor and
	/// the other size is computed from its own base without truncation.
	/// </summary>
	private void ApplyScale(double percent, bool isWidth, bool keepRatio, bool relative)
	{
		this.HookValueChanged(false);
		UnitNumericUpDown editor = (isWidth ? this._nudWidth : this._nudHeight);
		int pixelSize = (isWidth ? this.PixelWidth : this.PixelHeight);
		int baseSize = (int)Math.Round((relative ? ((double)pixelSize) : (isWidth ? ((double)this._graphic.Width / 96.0 * this.DotsPerInchX) : ((double)this._graphic.Height / 96.0 * this.DotsPerInchY))));
		editor.Value = (decimal)((int)((double)baseSize * percent / 100.0));
		if (keepRatio)
		{
			if (isWidth)
			{
				this._nudScaleHeight.Value = Convert.ToDecimal(percent);
				baseSize = (relative ? this.PixelHeight : ((int)Math.Round((double)this._graphic.Height / 96.0 * this.DotsPerInchX)));
				this._nudHeight.Value = Convert.ToDecimal((double)baseSize * percent / 100.0);
			}
			else
			{
				this._nudScaleWidth.Value = Convert.ToDecimal(percent);
				baseSize = (relative ? this.PixelWidth : ((int)Math.Round((double)this._graphic.Width / 96.0 * this.DotsPerInchY)));
				this._nudWidth.Value = Convert.ToDecimal((double)baseSize * percent / 100.0);
			}
		}
		this.HookValueChanged(true);
	}

	public bool ValidateInput()
	{
		return true;
	}

	/// <summary>
	/// Works the other way from ApplyScale and derives the percentage from a size. Width 300 over a
	/// base of 400 gives 75%, shown rounded in the width scale. With keepRatio, the unrounded 75
	/// goes to the height scale, and a height base of 200 yields a height of 150.
	/// </summary>
	private void ApplySize(double value, bool isWidth, bool keepRatio, bool relative)
	{
		this.HookValueChanged(false);
		UnitNumericUpDown editor = (isWidth ? this._nudScaleWidth : this._nudScaleHeight);
		int pixelSize = (isWidth ? this.PixelWidth : this.PixelHeight);
		int graphicSize = (int)Math.Round((isWidth ? ((double)this._graphic.Width / 96.0 * this.DotsPerInchX) : ((double)this._graphic.Height / 96.0 * this.DotsPerInchY)));
		int baseSize = (relative ? pixelSize : graphicSize);
		double percent = value / (double)baseSize * 100.0;
		editor.Value = (decimal)((int)Math.Round(percent));
		if (keepRatio)
		{
			if (isWidth)
			{
				this._nudScaleHeight.Value = Convert.ToDecimal(percent);
				baseSize = (relative ? this.PixelHeight : ((int)Math.Round((double)this._graphic.Height / 96.0 * this.DotsPerInchX)));
				this._nudHeight.Value = Convert.ToDecimal((double)baseSize * percent / 100.0);
			}
			else
			{
				this._nudScaleWidth.Value = Convert.ToDecimal(percent);
				baseSize = (relative ? this.PixelWidth : ((int)Math.Round((double)this._graphic.Width / 96.0 * this.DotsPerInchY)));
				this._nudWidth.Value = Convert.ToDecimal((double)baseSize * percent / 100.0);
			}
		}
		this.HookValueChanged(true);
	}

	/// <summary>
	/// Disposes the component container when one exists, then lets the base class dispose the child
	/// controls.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (disposing && this._components != null)
		{
			this._components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Builds a grid of six columns and eleven rows. Height and width pairs sit in columns 0–1 and
	/// 3–4, headings and checkboxes span the full width, and a 100% row above the Reset button
	/// absorbs spare height. The rotation label and editor are created disabled. The tab indices
	/// set at the end replace the earlier ones and give the final tab order.
	/// </summary>
	private void InitializeComponent()
	{
		this._tblMain = new TableLayoutPanel();
		this._lblSizeRotate = new UnderlinedLabel();
		this._lblScale = new UnderlinedLabel();
		this._lblRotation = new Label();
		this._lblHeight = new Label();
		this._lblWidth = new Label();
		this._nudRotation = new UnitNumericUpDown();
		this._nudHeight = new UnitNumericUpDown();
		this._nudWidth = new UnitNumericUpDown();
		this._lblScaleHeight = new Label();
		this._lblScaleWidth = new Label();
		this._nudScaleHeight = new UnitNumericUpDown();
		this._nudScaleWidth = new UnitNumericUpDown();
		this._chkLockAspectRatio = new CheckBox();
		this._chkRelativeOriginalSize = new CheckBox();
		this._lblOriginalSize = new UnderlinedLabel();
		this._lblOriginalHeight = new Label();
		this._lblOriginalHeightValue = new Label();
		this._lblOriginalWidth = new Label();
		this._lblOriginalWidthValue = new Label();
		this._btnReset = new Button();
		this._tblMain.SuspendLayout();
		this._nudHeight.BeginInit();
		this._nudWidth.BeginInit();
		this._nudScaleHeight.BeginInit();
		this._nudScaleWidth.BeginInit();
		base.SuspendLayout();
		this._tblMain.AutoSize = true;
		this._tblMain.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		this._tblMain.ColumnCount = 6;
		this._tblMain.ColumnStyles.Add(new ColumnStyle());
		this._tblMain.ColumnStyles.Add(new ColumnStyle());
		this._tblMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
		this._tblMain.ColumnStyles.Add(new ColumnStyle());
		this._tblMain.ColumnStyles.Add(new ColumnStyle());
		this._tblMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
		this._tblMain.Controls.Add(this._lblSizeRotate, 0, 0);
		this._tblMain.Controls.Add(this._lblScale, 0, 3);
		this._tblMain.Controls.Add(this._lblHeight, 0, 1);
		this._tblMain.Controls.Add(this._lblWidth, 3, 1);
		this._tblMain.Controls.Add(this._nudHeight, 1, 1);
		this._tblMain.Controls.Add(this._nudWidth, 4, 1);
		this._tblMain.Controls.Add(this._lblRotation, 0, 2);
		this._tblMain.Controls.Add(this._nudRotation, 1, 2);
		this._tblMain.Controls.Add(this._lblScaleHeight, 0, 4);
		this._tblMain.Controls.Add(this._lblScaleWidth, 3, 4);
		this._tblMain.Controls.Add(this._nudScaleHeight, 1, 4);
		this._tblMain.Controls.Add(this._nudScaleWidth, 4, 4);
		this._tblMain.Controls.Add(this._chkLockAspectRatio, 0, 5);
		this._tblMain.Controls.Add(this._chkRelativeOriginalSize, 0, 6);
		this._tblMain.Controls.Add(this._lblOriginalSize, 0, 7);
		this._tblMain.Controls.Add(this._lblOriginalHeight, 0, 8);
		this._tblMain.Controls.Add(this._lblOriginalHeightValue, 1, 8);
		this._tblMain.Controls.Add(this._lblOriginalWidth, 3, 8);
		this._tblMain.Controls.Add(this._lblOriginalWidthValue, 4, 8);
		this._tblMain.Controls.Add(this._btnReset, 0, 10);
		this._tblMain.Dock = DockStyle.Fill;
		this._tblMain.Location = new System.Drawing.Point(0, 0);
		this._tblMain.Name = "tblMain";
		this._tblMain.RowCount = 11;
		this._tblMain.RowStyles.Add(new RowStyle());
		this._tblMain.RowStyles.Add(new RowStyle());
		this._tblMain.RowStyles.Add(new RowStyle());
		this._tblMain.RowStyles.Add(new RowStyle());
		this._tblMain.RowStyles.Add(new RowStyle());
		this._tblMain.RowStyles.Add(new RowStyle());
		this._tblMain.RowStyles.Add(new RowStyle());
		this._tblMain.RowStyles.Add(new RowStyle());
		this._tblMain.RowStyles.Add(new RowStyle());
		this._tblMain.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
		this._tblMain.RowStyles.Add(new RowStyle());
		this._tblMain.Size = new System.Drawing.Size(281, 191);
		this._tblMain.TabIndex = 0;
		this._lblSizeRotate.Anchor = AnchorStyles.Left | AnchorStyles.Right;
		this._lblSizeRotate.AutoSize = true;
		this._tblMain.SetColumnSpan(this._lblSizeRotate, 6);
		this._lblSizeRotate.Location = new System.Drawing.Point(3, 0);
		this._lblSizeRotate.Name = "lblSizeRotate";
		this._lblSizeRotate.Size = new System.Drawing.Size(275, 13);
		this._lblSizeRotate.TabIndex = 1;
		this._lblSizeRotate.Text = "Size and rotate";
		this._lblSizeRotate.TextAlign = ContentAlignment.MiddleLeft;
		this._lblScale.Anchor = AnchorStyles.Left | AnchorStyles.Right;
		this._lblScale.AutoSize = true;
		this._tblMain.SetColumnSpan(this._lblScale, 6);
		this._lblScale.Location = new System.Drawing.Point(3, 39);
		this._lblScale.Name = "lblScale";
		this._lblScale.Size = new System.Drawing.Size(275, 13);
		this._lblScale.TabIndex = 5;
		this._lblScale.Text = "Scale";
		this._lblScale.TextAlign = ContentAlignment.MiddleLeft;
		this._lblRotation.AutoSize = true;
		this._lblRotation.Dock = DockStyle.Left;
		this._lblRotation.Location = new System.Drawing.Point(15, 16);
		this._lblRotation.Margin = new Padding(15, 3, 3, 3);
		this._lblRotation.Name = "lblH";
		this._lblRotation.Size = new System.Drawing.Size(38, 20);
		this._lblRotation.TabIndex = 1;
		this._lblRotation.Text = "Ro&tation";
		this._lblRotation.TextAlign = ContentAlignment.MiddleLeft;
		this._lblRotation.Enabled = false;
		this._lblHeight.AutoSize = true;
		this._lblHeight.Dock = DockStyle.Left;
		this._lblHeight.Location = new System.Drawing.Point(15, 16);
		this._lblHeight.Margin = new Padding(15, 3, 3, 3);
		this._lblHeight.Name = "lblH";
		this._lblHeight.Size = new System.Drawing.Size(38, 20);
		this._lblHeight.TabIndex = 1;
		this._lblHeight.Text = "Height";
		this._lblHeight.TextAlign = ContentAlignment.MiddleLeft;
		this._lblWidth.AutoSize = true;
		this._lblWidth.Dock = DockStyle.Left;
		this._lblWidth.Location = new System.Drawing.Point(157, 16);
		this._lblWidth.Margin = new Padding(15, 3, 3, 3);
		this._lblWidth.Name = "lblW";
		this._lblWidth.Size = new System.Drawing.Size(35, 20);
		this._lblWidth.TabIndex = 3;
		this._lblWidth.Text = "Width";
		this._lblWidth.TextAlign = ContentAlignment.MiddleLeft;
		this._nudRotation.UseCurrencyFormat = false;
		this._nudRotation.Location = new System.Drawing.Point(59, 16);
		this._nudRotation.Name = "cboR";
		this._nudRotation.Size = new System.Drawing.Size(80, 20);
		this._nudRotation.TabIndex = 2;
		this._nudRotation.MinimumWhenEmpty = false;
		this._nudRotation.Suffix = null;
		this._nudRotation.Enabled = false;
		this._nudHeight.UseCurrencyFormat = false;
		this._nudHeight.Location = new System.Drawing.Point(59, 16);
		this._nudHeight.Name = "cboHeight";
		this._nudHeight.Size = new System.Drawing.Size(80, 20);
		this._nudHeight.TabIndex = 2;
		this._nudHeight.MinimumWhenEmpty = false;
		this._nudHeight.Suffix = null;
		this._nudWidth.UseCurrencyFormat = false;
		this._nudWidth.Location = new System.Drawing.Point(198, 16);
		this._nudWidth.Name = "cboWidth";
		this._nudWidth.Size = new System.Drawing.Size(80, 20);
		this._nudWidth.TabIndex = 4;
		this._nudWidth.MinimumWhenEmpty = false;
		this._nudWidth.Suffix = null;
		this._lblScaleHeight.AutoSize = true;
		this._lblScaleHeight.Dock = DockStyle.Left;
		this._lblScaleHeight.Location = new System.Drawing.Point(15, 55);
		this._lblScaleHeight.Margin = new Padding(15, 3, 3, 3);
		this._lblScaleHeight.Name = "lblHe";
		this._lblScaleHeight.Size = new System.Drawing.Size(38, 20);
		this._lblScaleHeight.TabIndex = 6;
		this._lblScaleHeight.Text = "Height";
		this._lblScaleHeight.TextAlign = ContentAlignment.MiddleLeft;
		this._lblScaleWidth.AutoSize = true;
		this._lblScaleWidth.Dock = DockStyle.Left;
		this._lblScaleWidth.Location = new System.Drawing.Point(157, 55);
		this._lblScaleWidth.Margin = new Padding(15, 3, 3, 3);
		this._lblScaleWidth.Name = "lblWi";
		this._lblScaleWidth.Size = new System.Drawing.Size(35, 20);
		this._lblScaleWidth.TabIndex = 8;
		this._lblScaleWidth.Text = "Width";
		this._lblScaleWidth.TextAlign = ContentAlignment.MiddleLeft;
		this._nudScaleHeight.UseCurrencyFormat = false;
		this._nudScaleHeight.Location = new System.Drawing.Point(59, 55);
		this._nudScaleHeight.Name = "cboScaleHeight";
		this._nudScaleHeight.Size = new System.Drawing.Size(80, 20);
		this._nudScaleHeight.TabIndex = 7;
		this._nudScaleHeight.MinimumWhenEmpty = false;
		this._nudScaleHeight.Suffix = null;
		this._nudScaleWidth.UseCurrencyFormat = false;
		this._nudScaleWidth.Location = new System.Drawing.Point(198, 55);
		this._nudScaleWidth.Name = "cboScaleWidth";
		this._nudScaleWidth.Size = new System.Drawing.Size(80, 20);
		this._nudScaleWidth.TabIndex = 9;
		this._nudScaleWidth.MinimumWhenEmpty = false;
		this._nudScaleWidth.Suffix = null;
		this._chkLockAspectRatio.AutoSize = true;
		this._tblMain.SetColumnSpan(this._chkLockAspectRatio, 6);
		this._chkLockAspectRatio.Location = new System.Drawing.Point(18, 81);
		this._chkLockAspectRatio.Margin = new Padding(18, 3, 3, 3);
		this._chkLockAspectRatio.Name = "chkLockAspectRatio";
		this._chkLockAspectRatio.Size = new System.Drawing.Size(108, 17);
		this._chkLockAspectRatio.TabIndex = 10;
		this._chkLockAspectRatio.Text = "Lock aspect ratio";
		this._chkLockAspectRatio.UseVisualStyleBackColor = true;
		this._chkRelativeOriginalSize.AutoSize = true;
		this._tblMain.SetColumnSpan(this._chkRelativeOriginalSize, 6);
		this._chkRelativeOriginalSize.Location = new System.Drawing.Point(18, 104);
		this._chkRelativeOriginalSize.Margin = new Padding(18, 3, 3, 3);
		this._chkRelativeOriginalSize.Name = "chkRelativeOriginalSize";
		this._chkRelativeOriginalSize.Size = new System.Drawing.Size(169, 17);
		this._chkRelativeOriginalSize.TabIndex = 10;
		this._chkRelativeOriginalSize.Text = "Relative to original picture size";
		this._chkRelativeOriginalSize.UseVisualStyleBackColor = true;
		this._lblOriginalSize.Anchor = AnchorStyles.Left | AnchorStyles.Right;
		this._lblOriginalSize.AutoSize = true;
		this._tblMain.SetColumnSpan(this._lblOriginalSize, 6);
		this._lblOriginalSize.Location = new System.Drawing.Point(3, 124);
		this._lblOriginalSize.Name = "lblOriginalSize";
		this._lblOriginalSize.Size = new System.Drawing.Size(275, 13);
		this._lblOriginalSize.TabIndex = 0;
		this._lblOriginalSize.Text = "Original size";
		this._lblOriginalSize.TextAlign = ContentAlignment.MiddleLeft;
		this._lblOriginalHeight.AutoSize = true;
		this._lblOriginalHeight.Dock = DockStyle.Left;
		this._lblOriginalHeight.Location = new System.Drawing.Point(15, 146);
		this._lblOriginalHeight.Margin = new Padding(15, 9, 3, 3);
		this._lblOriginalHeight.Name = "lblOriginalH";
		this._lblOriginalHeight.Size = new System.Drawing.Size(38, 13);
		this._lblOriginalHeight.TabIndex = 1;
		this._lblOriginalHeight.Text = "Height";
		this._lblOriginalHeight.TextAlign = ContentAlignment.MiddleLeft;
		this._lblOriginalHeightValue.AutoSize = true;
		this._lblOriginalHeightValue.Dock = DockStyle.Left;
		this._lblOriginalHeightValue.Location = new System.Drawing.Point(59, 146);
		this._lblOriginalHeightValue.Margin = new Padding(3, 9, 3, 3);
		this._lblOriginalHeightValue.Name = "lblOriginalHV";
		this._lblOriginalHeightValue.Size = new System.Drawing.Size(0, 13);
		this._lblOriginalHeightValue.TabIndex = 1;
		this._lblOriginalHeightValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		this._lblOriginalWidth.AutoSize = true;
		this._lblOriginalWidth.Dock = DockStyle.Left;
		this._lblOriginalWidth.Location = new System.Drawing.Point(157, 146);
		this._lblOriginalWidth.Margin = new Padding(15, 9, 3, 3);
		this._lblOriginalWidth.Name = "lblOriginalW";
		this._lblOriginalWidth.Size = new System.Drawing.Size(35, 13);
		this._lblOriginalWidth.TabIndex = 1;
		this._lblOriginalWidth.Text = "Width";
		this._lblOriginalWidth.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		this._lblOriginalWidthValue.AutoSize = true;
		this._lblOriginalWidthValue.Dock = DockStyle.Left;
		this._lblOriginalWidthValue.Location = new System.Drawing.Point(198, 146);
		this._lblOriginalWidthValue.Margin = new Padding(3, 9, 3, 3);
		this._lblOriginalWidthValue.Name = "lblOriginalWV";
		this._lblOriginalWidthValue.Size = new System.Drawing.Size(0, 13);
		this._lblOriginalWidthValue.TabIndex = 1;
		this._lblOriginalWidthValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		this._btnReset.Anchor = AnchorStyles.Right;
		this._btnReset.AutoSize = true;
		this._btnReset.MinimumSize = new System.Drawing.Size(75, 0);
		this._tblMain.SetColumnSpan(this._btnReset, 6);
		this._btnReset.Location = new System.Drawing.Point(198, 165);
		this._btnReset.Name = "btnReset";
		this._btnReset.TabIndex = 11;
		this._btnReset.Text = "Re&set";
		this._tblMain.TabIndex = 0;
		this._lblSizeRotate.TabIndex = 1;
		this._lblHeight.TabIndex = 2;
		this._nudHeight.TabIndex = 3;
		this._lblWidth.TabIndex = 4;
		this._nudWidth.TabIndex = 5;
		this._lblRotation.TabIndex = 6;
		this._nudRotation.TabIndex = 7;
		this._lblScale.TabIndex = 8;
		this._lblScaleHeight.TabIndex = 9;
		this._nudScaleHeight.TabIndex = 10;
		this._lblScaleWidth.TabIndex = 11;
		this._nudScaleWidth.TabIndex = 12;
		this._chkLockAspectRatio.TabIndex = 13;
		this._chkRelativeOriginalSize.TabIndex = 14;
		this._btnReset.TabIndex = 15;
		base.AutoScaleMode = AutoScaleMode.Inherit;
		this.AutoSize = true;
		this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		base.Controls.Add(this._tblMain);
		base.Name = "PictureSize";
		base.Size = new System.Drawing.Size(281, 191);
		this._tblMain.ResumeLayout(false);
		this._tblMain.PerformLayout();
		this._nudHeight.EndInit();
		this._nudWidth.EndInit();
		this._nudScaleHeight.EndInit();
		this._nudScaleWidth.EndInit();
		base.ResumeLayout(false);
		base.PerformLayout();
	}
}
