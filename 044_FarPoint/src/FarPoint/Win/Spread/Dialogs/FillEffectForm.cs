/*
 * Runs a modal dialog that builds a fill brush. The user works on one of four tabs (gradient,
 * texture, pattern, picture), or only the pattern tab when isFillEffect is false. The constructor
 * turns an incoming brush into control states while isLoading suppresses preview rebuilds, and it
 * attaches the event handlers only at its very end. Every preview, paint and the final OK step
 * reconfigure one scratch shape on a lazily created offscreen worksheet and read its Brush back,
 * so these calls overwrite each other's fill. OK clones that brush into ResultBrush, adds the
 * saved transparency and rotate setting, and closes with DialogResult.OK.
 */
namespace FarPoint.Win.Spread.Dialogs
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.IO;
	using System.Windows.Forms;
	using Core = GrapeCity.Core;
	using Color = GrapeCity.Spreadsheet.Color;
	using ColorType = GrapeCity.Spreadsheet.ColorType;
	using IWorkbook = GrapeCity.Spreadsheet.IWorkbook;
	using Workbook = GrapeCity.Spreadsheet.Workbook;
	using Worksheet = GrapeCity.Spreadsheet.Worksheet;
	using AutoShapeType = GrapeCity.Spreadsheet.Drawing.AutoShapeType;
	using GradientColorType = GrapeCity.Spreadsheet.Drawing.GradientColorType;
	using GradientStyle = GrapeCity.Spreadsheet.Drawing.GradientStyle;
	using IFillFormat = GrapeCity.Spreadsheet.Drawing.IFillFormat;
	using IShape = GrapeCity.Spreadsheet.Drawing.IShape;
	using PresetGradientType = GrapeCity.Spreadsheet.Drawing.PresetGradientType;
	using Shape = GrapeCity.Spreadsheet.Drawing.Shape;
	using WorksheetDrawing = GrapeCity.Spreadsheet.Drawing.WorksheetDrawing;
	using AspectRatio = GrapeCity.Drawing.AspectRatio;
	using Brush = GrapeCity.Drawing.Brush;
	using GradientBrush = GrapeCity.Drawing.GradientBrush;
	using ImageBrush = GrapeCity.Drawing.ImageBrush;
	using PatternBrush = GrapeCity.Drawing.PatternBrush;
	using PatternType = GrapeCity.Drawing.PatternType;
	using RectAlignment = GrapeCity.Drawing.RectAlignment;
	using SchemeGradientStop = GrapeCity.Drawing.SchemeGradientStop;
	using SolidColorBrush = GrapeCity.Drawing.SolidColorBrush;
	using ColorPicker = FarPoint.Win.Spread.Controls.ColorPicker;

	/// <summary>
	/// Dialog state is spread over plain fields, and the controls and handlers read and write them.
	/// The main ones are the gradient style, color type and variant, two per-tab modified flags,
	/// the loaded texture and picture brushes, and the shared rotate-with-shape flag. Until OK is
	/// clicked, ResultBrush stays null.
	/// </summary>
	internal class FillEffectForm : Form
	{
		// Fields
		private const int PresetDropDownHeight = 80;
		/// <summary>
		/// Backing field for PreviewWorksheet. It is null until the first access, which happens
		/// inside InitializeComponent when the two GradientVariantPreview controls are created.
		/// </summary>
		private Worksheet previewWorksheet;
		/// <summary>
		/// Scratch shape whose Fill is reset by each preview call. ApplyPattern,
		/// CreateGradientBrush, LoadPicture, LoadTexture, LoadPatternBrushes and OkButton_Click all
		/// reuse it, so a brush read from it reflects only the most recent configuration.
		/// </summary>
		private IShape previewShape;
		private MultilingualResourcesManager resources;
		/// <summary>
		/// One-based gradient variant. Values 1 to 4 are valid, and anything above 4 is treated as
		/// unset. CreateGradientBrush returns null for it, UpdateRotateCheckBox disables the
		/// gradient rotate box, and EnsureGradientDefaults resets it to 1. The constructor starts
		/// it at 5.
		/// </summary>
		private int variant;
		/// <summary>
		/// Is -1 when no brush was passed in. Otherwise it holds the incoming brush's "from"
		/// transparency, which OkButton_Click puts back on solid and pattern results.
		/// </summary>
		private double initialTransparency;
		/// <summary>
		/// Modified flag for the pattern tab. TabControl_SelectedIndexChanged uses it to decide
		/// whether OK is enabled on that tab.
		/// </summary>
		private bool patternModified;
		/// <summary>
		/// Modified flag for the gradient tab, used the same way when the gradient tab is shown
		/// again.
		/// </summary>
		private bool gradientModified;
		/// <summary>
		/// Mixed means no shading style has been chosen yet. CreateGradientBrush previews it as
		/// Horizontal, and EnsureGradientDefaults replaces it once the user edits anything on the
		/// gradient tab.
		/// </summary>
		private GradientStyle gradientStyle;
		/// <summary>
		/// Mixed means no color mode has been chosen yet. It is previewed as one color and replaced
		/// with OneColor by EnsureGradientDefaults.
		/// </summary>
		private GradientColorType gradientColorType;
		private bool rotateWithShape;
		/// <summary>
		/// Image brush for the texture tab. It is null until a texture file is loaded or an
		/// incoming tiled image brush is taken over. While it is null, OK stays disabled on that
		/// tab.
		/// </summary>
		private Brush textureBrush;
		/// <summary>
		/// Image brush for the picture tab, with the same null rules as the texture brush.
		/// </summary>
		private Brush pictureBrush;
		/// <summary>
		/// Pattern catalogue in rows of eight, matching the eight-column grid of patternPreview. A
		/// list index is the shared key between this list, patternNames and the grid's
		/// CurrentIndex.
		/// </summary>
		private List<PatternType> patternTypes;
		private string[] patternNames;
		/// <summary>
		/// Localized names for the 24 presets. The constructor casts each index 0 to 23 straight to
		/// PresetGradientType, so this order must follow that enum's order.
		/// </summary>
		private string[] presetNames;
		/// <summary>
		/// True from just after the preview shape is created until the end of the constructor.
		/// Guarded handlers and UpdateGradientPreview return early while it is set, so loading
		/// controls does not rebuild previews or mark tabs as modified.
		/// </summary>
		private bool isLoading;
		/// <summary>
		/// Cloned brushes shown in the variant grid: four entries, or two for center shading.
		/// </summary>
		private List<Brush> variantBrushes;
		private IWorkbook workbook;
		private Brush resultBrush;
		/// <summary>
		/// When false, only the pattern tab is added, the pattern rotate box is hidden, and the
		/// title uses the patterned-lines text.
		/// </summary>
		private bool isFillEffect;
		private bool transparencyChanged;
		private IContainer components;
		private TabControl tabControl;
		private TabPage tabGradient;
		private TabPage tabTexture;
		private Panel buttonPanel;
		private TabPage tabPattern;
		private TabPage tabPicture;
		private Button okButton;
		private Button cancelButton;
		private TableLayoutPanel gradientTable;
		private Panel gradientSamplePanel;
		private PictureBox gradientPictureBox;
		private Label gradientSampleLabel;
		private TableLayoutPanel textureTable;
		private Panel textureSamplePanel;
		private PictureBox texturePictureBox;
		private Label textureSampleLabel;
		private TableLayoutPanel patternTable;
		private Panel patternSamplePanel;
		private PictureBox patternPictureBox;
		private Label patternSampleLabel;
		private TableLayoutPanel pictureTable;
		private Panel pictureSamplePanel;
		private PictureBox samplePictureBox;
		private Label pictureSampleLabel;
		private GroupBox transparencyGroupBox;
		private GroupBox colorsGroupBox;
		private TableLayoutPanel colorsTable;
		private Panel colorModePanel;
		private RadioButton presetRadioButton;
		private RadioButton twoColorRadioButton;
		private RadioButton oneColorRadioButton;
		private CheckBox gradientRotateCheckBox;
		private SplitContainer shadingSplitContainer;
		private GroupBox shadingGroupBox;
		private GroupBox variantsGroupBox;
		private HScrollBar toScrollBar;
		private Label toLabel;
		private HScrollBar fromScrollBar;
		private Label fromLabel;
		private SuffixNumericUpDown toUpDown;
		private Panel selectPanel;
		private Panel color2Panel;
		private FarPoint.Win.Spread.Controls.ColorPicker color2Picker;
		private Label color2Label;
		private Panel color1Panel;
		private FarPoint.Win.Spread.Controls.ColorPicker color1Picker;
		private Label color1Label;
		private Panel presetPanel;
		private ComboBox presetComboBox;
		private Label presetLabel;
		private Panel darkLightPanel;
		private HScrollBar darkLightScrollBar;
		private RadioButton centerShadeRadioButton;
		private RadioButton cornerShadeRadioButton;
		private RadioButton diagonalDownShadeRadioButton;
		private RadioButton diagonalUpShadeRadioButton;
		private RadioButton verticalShadeRadioButton;
		private RadioButton horizontalShadeRadioButton;
		private SuffixNumericUpDown fromUpDown;
		private Label darkLabel;
		private Label lightLabel;
		private Label pictureNameLabel;
		private Label pictureLabel;
		private Panel selectPicturePanel;
		private Button selectPictureButton;
		private CheckBox lockPictureRatioCheckBox;
		private PictureBox largePictureBox;
		private OpenFileDialog openFileDialog;
		private Panel selectTexturePanel;
		private Button selectTextureButton;
		private Label textureNameLabel;
		private Panel texturePanel;
		private Label textureLabel;
		private Label patternLabel;
		private Label patternNameLabel;
		private CheckBox patternRotateCheckBox;
		private Panel patternColorsPanel;
		private FarPoint.Win.Spread.Controls.ColorPicker foregroundColorPicker;
		private Label foregroundLabel;
		private FarPoint.Win.Spread.Controls.ColorPicker backgroundColorPicker;
		private Label backgroundLabel;
		private GradientVariantPreview variantPreview;
		private CheckBox textureRotateCheckBox;
		private CheckBox pictureRotateCheckBox;
		private Panel patternItemsPanel;
		private GradientVariantPreview patternPreview;
		private Label percentSymbolLabel;
		private Panel patternNamePanel;
		private TableLayoutPanel gradientLayout;
		private TableLayoutPanel textureLayout;
		private TableLayoutPanel patternLayout;
		private TableLayoutPanel pictureLayout;
		private TableLayoutPanel transparencyLayout;

		/// <summary>
		/// The setter also sets okButton.Enabled to the same value, so assigning false disables OK.
		/// PatternModified shares the button, so the most recent assignment of either flag decides
		/// its state.
		/// </summary>
		private bool GradientModified
		{
			get { return this.gradientModified; }
			set
			{
				this.gradientModified = value;
				this.okButton.Enabled = value;
			}
		}

		private bool PatternModified
		{
			get { return this.patternModified; }
			set
			{
				this.patternModified = value;
				this.okButton.Enabled = value;
			}
		}

		/// <summary>
		/// The setter acts only on a real change, and skips UpdateRotateCheckBox while loading. The
		/// constructor writes the field directly because the checkbox does not exist before
		/// InitializeComponent.
		/// </summary>
		private int Variant
		{
			get { return this.variant; }
			set
			{
				if (this.variant != value)
				{
					this.variant = value;
					if (!this.isLoading)
					{
						UpdateRotateCheckBox();
					}
				}
			}
		}

		private GradientStyle SelectedGradientStyle
		{
			get { return this.gradientStyle; }
			set { this.gradientStyle = value; }
		}

		private GradientColorType SelectedColorType
		{
			get { return this.gradientColorType; }
			set { this.gradientColorType = value; }
		}

		/// <summary>
		/// The setter copies the value into the gradient, texture and picture rotate boxes. Their
		/// shared CheckedChanged handler writes it back, and the equality guard stops that round
		/// trip after one pass. The pattern rotate box is not synced.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		private bool RotateWithShape
		{
			get { return this.rotateWithShape; }
			set
			{
				if (this.rotateWithShape != value)
				{
					this.rotateWithShape = value;
					this.gradientRotateCheckBox.Checked = this.rotateWithShape;
					this.textureRotateCheckBox.Checked = this.rotateWithShape;
					this.pictureRotateCheckBox.Checked = this.rotateWithShape;
				}
			}
		}

		/// <summary>
		/// Null unless the user confirmed with OK. It is a clone taken from the preview shape, so
		/// later preview changes do not reach it.
		/// </summary>
		public Brush ResultBrush
		{
			get { return this.resultBrush; }
		}

		/// <summary>
		/// The initializer lists come first and isFillEffect is assigned before
		/// InitializeComponent, because the component setup reads it to choose the tabs. After that
		/// the pickers are prepared, the incoming brush is decoded under isLoading, and the
		/// handlers are attached last. That order keeps programmatic control changes from reaching
		/// the handlers.
		/// </summary>
		public FillEffectForm(IWorkbook workbook, Brush brush, Color backgroundColor, Color secondColor, bool isFillEffect = true)
		{
			this.workbook = workbook;
			this.isFillEffect = isFillEffect;
			this.resources = new MultilingualResourcesManager(typeof(FillEffectForm));
			this.variantBrushes = new List<Brush>(4);
			SelectedGradientStyle = GradientStyle.Mixed;
			// Assigned through the field because the Variant setter would call
			// UpdateRotateCheckBox on a checkbox that InitializeComponent has not created yet.
			this.variant = 5;
			SelectedColorType = GradientColorType.Mixed;
			this.patternTypes = new List<PatternType>
			{
				PatternType.Percent5, PatternType.Percent50, PatternType.LightDownwardDiagonal, PatternType.LightVertical,
				PatternType.DashedDownwardDiagonal, PatternType.ZigZag, PatternType.Divot, PatternType.SmallGrid,
				PatternType.Percent10, PatternType.Percent60, PatternType.LightUpwardDiagonal, PatternType.LightHorizontal,
				PatternType.DashedUpwardDiagonal, PatternType.Wave, PatternType.DotGrid, PatternType.LargeGrid,
				PatternType.Percent20, PatternType.Percent70, PatternType.DarkDownwardDiagonal, PatternType.NarrowVertical,
				PatternType.DashedHorizontal, PatternType.DiagonalBrick, PatternType.DottedDiamond, PatternType.SmallCheck,
				PatternType.Percent25, PatternType.Percent75, PatternType.DarkUpwardDiagonal, PatternType.NarrowHorizontal,
				PatternType.DashedVertical, PatternType.HorizontalBrick, PatternType.Shingle, PatternType.LargeCheck,
				PatternType.Percent30, PatternType.Percent80, PatternType.WideDownwardDiagonal, PatternType.DarkVertical,
				PatternType.SmallConfetti, PatternType.Weave, PatternType.Trellis, PatternType.OpenDiamond,
				PatternType.Percent40, PatternType.Percent90, PatternType.WideUpwardDiagonal, PatternType.DarkHorizontal,
				PatternType.LargeConfetti, PatternType.Plaid, PatternType.Sphere, PatternType.SolidDiamond
			};
			this.patternNames = new string[]
			{
				this.resources.GetString("PatternPercent5"), this.resources.GetString("PatternPercent50"),
				this.resources.GetString("PatternLightDownwardDiagonal"), this.resources.GetString("PatternLightVertical"),
				this.resources.GetString("PatternDashedDownwardDiagonal"), this.resources.GetString("PatternZigZag"),
				this.resources.GetString("PatternDivot"), this.resources.GetString("PatternSmallGrid"),
				this.resources.GetString("PatternPercent10"), this.resources.GetString("PatternPercent60"),
				this.resources.GetString("PatternLightUpwardDiagonal"), this.resources.GetString("PatternLightHorizontal"),
				this.resources.GetString("PatternDashedUpwardDiagonal"), this.resources.GetString("PatternWave"),
				this.resources.GetString("PatternDotGrid"), this.resources.GetString("PatternLargeGrid"),
				this.resources.GetString("PatternPercent20"), this.resources.GetString("PatternPercent70"),
				this.resources.GetString("PatternDarkDownwardDiagonal"), this.resources.GetString("PatternNarrowVertical"),
				this.resources.GetString("PatternDashedHorizontal"), this.resources.GetString("PatternDiagonalBrick"),
				this.resources.GetString("PatternDottedDiamond"), this.resources.GetString("PatternSmallCheck"),
				this.resources.GetString("PatternPercent25"), this.resources.GetString("PatternPercent75"),
				this.resources.GetString("PatternDarkUpwardDiagonal"), this.resources.GetString("PatternNarrowHorizontal"),
				this.resources.GetString("PatternDashedVertical"), this.resources.GetString("PatternHorizontalBrick"),
				this.resources.GetString("PatternShingle"), this.resources.GetString("PatternLargeCheck"),
				this.resources.GetString("PatternPercent30"), this.resources.GetString("PatternPercent80"),
				this.resources.GetString("PatternWideDownwardDiagonal"), this.resources.GetString("PatternDarkVertical"),
				this.resources.GetString("PatternSmallConfetti"), this.resources.GetString("PatternWeave"),
				this.resources.GetString("PatternTrellis"), this.resources.GetString("PatternOpenDiamond"),
				this.resources.GetString("PatternPercent40"), this.resources.GetString("PatternPercent90"),
				this.resources.GetString("PatternWideUpwardDiagonal"), this.resources.GetString("PatternDarkHorizontal"),
				this.resources.GetString("PatternLargeConfetti"), this.resources.GetString("PatternPlaid"),
				this.resources.GetString("PatternSphere"), this.resources.GetString("PatternSolidDiamond")
			};
			this.presetNames = new string[]
			{
				this.resources.GetString("PresetEarlySunset"), this.resources.GetString("PresetLateSunset"),
				this.resources.GetString("PresetNightFall"), this.resources.GetString("PresetDayBreak"),
				this.resources.GetString("PresetHorizon"), this.resources.GetString("PresetDesert"),
				this.resources.GetString("PresetOcean"), this.resources.GetString("PresetCalmWater"),
				this.resources.GetString("PresetFire"), this.resources.GetString("PresetFog"),
				this.resources.GetString("PresetMoss"), this.resources.GetString("PresetPeacook"),
				this.resources.GetString("PresetWheat"), this.resources.GetString("PresetParchment"),
				this.resources.GetString("PresetMahogany"), this.resources.GetString("PresetRainbow"),
				this.resources.GetString("PresetRainbow2"), this.resources.GetString("PresetGold"),
				this.resources.GetString("PresetGold2"), this.resources.GetString("PresetBrass"),
				this.resources.GetString("PresetChrome"), this.resources.GetString("PresetChrome2"),
				this.resources.GetString("PresetSilver"), this.resources.GetString("PresetSapphire")
			};
			InitializeComponent();
			// OK stays disabled until a tab's modified flag is set or a texture or picture has
			// been loaded.
			this.okButton.Enabled = false;
			this.fromUpDown.Suffix = this.toUpDown.Suffix = "%";
			this.fromUpDown.ResetOnInvalid = this.toUpDown.ResetOnInvalid = true;
			LoadLocalizedText();
			if (!this.isFillEffect)
			{
				this.patternRotateCheckBox.Visible = false;
			}
			// PreviewWorksheet already exists here because InitializeComponent created it for the
			// variant and pattern grids, so all three share one offscreen sheet.
			this.previewShape = WorksheetDrawing.CreateNewShape(AutoShapeType.RoundedRectangle, this.PreviewWorksheet, false);
			this.isLoading = true;
			// The field starts false, so this assignment goes through the setter and checks all
			// three rotate boxes. The handlers are not attached yet, so nothing is written back.
			RotateWithShape = true;
			// Each item is a tuple of (PresetGradientType, localized name). DisplayMember shows
			// Item2, and CreateGradientBrush reads Item1 back from SelectedItem.
			for (int index = 0, count = 24; index < count; index++)
			{
				this.presetComboBox.Items.Add(new Tuple<PresetGradientType, string>((PresetGradientType)index, this.presetNames[index]));
			}
			this.presetComboBox.DisplayMember = "Item2";
			this.presetComboBox.ValueMember = "Item1";
			InitializeOpenFileDialog();
			LoadPatternBrushes();
			this.color1Picker.Attach(this.workbook);
			this.color1Picker.GenerateStandardItems(ColorPicker.StandardColorSet.CommentFillEffects);
			this.color2Picker.Attach(this.workbook);
			this.color2Picker.GenerateStandardItems(ColorPicker.StandardColorSet.CommentFillEffects);
			this.backgroundColorPicker.Attach(this.workbook);
			this.backgroundColorPicker.GenerateStandardItems(ColorPicker.StandardColorSet.CommentFillEffects);
			this.foregroundColorPicker.Attach(this.workbook);
			this.foregroundColorPicker.GenerateStandardItems(ColorPicker.StandardColorSet.CommentFillEffects);
			// All four pickers start with the owner spread's themeColors as their recent colors.
			// The ColorSelected handlers write the updated list back.
			Color[] recentColors = this.OwnerSpread.themeColors;
			this.foregroundColorPicker.RecentColors = recentColors;
			this.backgroundColorPicker.RecentColors = recentColors;
			this.color2Picker.RecentColors = recentColors;
			this.color1Picker.RecentColors = recentColors;
			if (brush == null)
			{
				this.initialTransparency = -1d;
			}
			else
			{
				double fromTransparency = ColorsLinesControl.GetTransparency(brush, true);
				this.initialTransparency = fromTransparency;
				double toTransparency = ColorsLinesControl.GetTransparency(brush, false);
				// Zero leaves the controls at their designer value. Otherwise the fraction becomes
				// a percent; for example, 0.35 sets both the up-down and the scroll bar to 35.
				if (fromTransparency != 0d)
				{
					this.fromUpDown.Value = this.fromScrollBar.Value = Convert.ToInt32(fromTransparency * 100d);
				}
				// A separate "to" transparency is read only from gradient brushes.
				if (brush is GradientBrush && toTransparency != 0d)
				{
					this.toUpDown.Value = this.toScrollBar.Value = Convert.ToInt32(toTransparency * 100d);
				}
				// Invisible or empty brushes load no fill at all; only the default picker colors
				// are set.
				if (!brush.Visible || Brush.Empty.Equals(brush))
				{
					SetDefaultColors();
				}
				else
				{
					// The transparency has already been moved into the controls, so it is reset
					// here before colors and stops are read from the brush.
					brush = brush.Clone();
					brush.ResetTransparency();
					SolidColorBrush solidBrush = brush as SolidColorBrush;
					GradientBrush gradientBrush = brush as GradientBrush;
					ImageBrush imageBrush = brush as ImageBrush;
					PatternBrush patternBrush = brush as PatternBrush;
					if (solidBrush != null)
					{
						Color solidColor = workbook.WorkbookSet.ColorManager.ToColor(workbook, solidBrush.Color);
						this.color1Picker.Color = solidColor;
						// Only kept in the indexed-72 branch below; the else branch replaces it
						// with secondColor.
						this.color2Picker.Color = Color.FromIndexedColor(72, 0d);
						// In fill-effect mode, a solid indexed color 72 becomes the pattern
						// background, with indexed color 57 as the foreground. Any other solid
						// color becomes the pattern foreground, and the caller's backgroundColor
						// and secondColor fill the remaining pickers.
						if (this.isFillEffect && solidColor.Type == ColorType.Indexed && solidColor.ToIndexedColor() == 72)
						{
							this.foregroundColorPicker.Color = Color.FromIndexedColor(57, 0d);
							this.backgroundColorPicker.Color = solidColor;
						}
						else
						{
							this.foregroundColorPicker.Color = solidColor;
							this.backgroundColorPicker.Color = backgroundColor;
							this.color2Picker.Color = secondColor;
						}
						this.patternPreview.PatternForeColor = this.foregroundColorPicker.Color;
						this.patternPreview.PatternBackColor = this.backgroundColorPicker.Color;
						this.gradientRotateCheckBox.Checked = false;
					}
					else if (gradientBrush != null)
					{
						Core.SchemeColor startColor;
						Core.SchemeColor endColor;
						// Derives the two end colors from the variant, style and stops. SetColors
						// then gives them to both the gradient pickers and the pattern pickers.
						GradientHelper.GetGradientEndColors(gradientBrush.Variant, gradientBrush.GradientStyle, gradientBrush.GradientStops, out startColor, out endColor);
						SetColors(workbook.WorkbookSet.ColorManager.ToColor(workbook, startColor), workbook.WorkbookSet.ColorManager.ToColor(workbook, endColor));
						LoadGradient(gradientBrush);
						RotateWithShape = gradientBrush.RotateWithShape;
					}
					else if (imageBrush != null)
					{
						SetDefaultColors();
						// An image with a Link is rebuilt from that file by LoadTexture or
						// LoadPicture, which also shows the file name. Without a Link, the
						// incoming brush itself is kept. Index 1 is the texture tab and index 3 is
						// the picture tab in the four-tab layout.
						if (imageBrush.Link != null)
						{
							if (imageBrush.TitlePictureAsTexture)
							{
								this.tabControl.SelectedIndex = 1;
								LoadTexture(imageBrush.Link);
							}
							else
							{
								this.tabControl.SelectedIndex = 3;
								LoadPicture(imageBrush.Link);
							}
						}
						else if (imageBrush.TitlePictureAsTexture)
						{
							this.tabControl.SelectedIndex = 1;
							this.textureBrush = imageBrush;
							OnTextureLoaded();
						}
						else
						{
							this.tabControl.SelectedIndex = 3;
							this.pictureBrush = imageBrush;
							OnPictureLoaded();
						}
					}
					else if (patternBrush != null)
					{
						// UpdatePatternSelection only sets grid visibility while isLoading is
						// true. The grid index and the name label are therefore set explicitly
						// below for a concrete preset.
						this.tabControl.SelectedTab = this.tabPattern;
						SetColors(workbook.WorkbookSet.ColorManager.ToColor(workbook, patternBrush.ForegroundThemeColor), workbook.WorkbookSet.ColorManager.ToColor(workbook, patternBrush.BackgroundThemeColor));
						UpdatePatternSelection(patternBrush.Preset);
						if (patternBrush.Preset != PatternType.Mixed)
						{
							int patternIndex = this.patternTypes.IndexOf(patternBrush.Preset);
							this.patternPreview.CurrentIndex = patternIndex;
							UpdatePatternName(patternIndex);
						}
					}
				}
			}
			// Loading ends before the first preview build, because UpdateGradientPreview does
			// nothing while isLoading is set.
			this.isLoading = false;
			UpdateTabItemSize();
			UpdateGradientPreview();
			AttachEventHandlers();
		}

		/// <summary>
		/// Copies one color pair to both tabs: the first color to Color 1 and the pattern
		/// foreground, the second to Color 2 and the pattern background. The pattern grid is
		/// recolored to match.
		/// </summary>
		private void SetColors(Color foreColor, Color backColor)
		{
			this.foregroundColorPicker.Color = this.color1Picker.Color = foreColor;
			this.patternPreview.PatternForeColor = foreColor;
			this.backgroundColorPicker.Color = this.color2Picker.Color = backColor;
			this.patternPreview.PatternBackColor = backColor;
		}

		/// <summary>
		/// Switches tabs to fixed width, sized to the widest caption plus twice the tab control's
		/// left margin. For example, a widest caption of 62.7 px with Margin.Left 3 gives 62 + 6 =
		/// 68.
		/// </summary>
		internal void UpdateTabItemSize()
		{
			int tabCount = this.tabControl.TabPages.Count;
			this.tabControl.SizeMode = TabSizeMode.Fixed;
			Graphics graphics = this.CreateGraphics();
			float maxWidth = float.MinValue;
			for (int index = 0; index < tabCount; index++)
			{
				SizeF size = graphics.MeasureString(this.tabControl.TabPages[index].Text, this.Font);
				if (size.Width > maxWidth)
				{
					maxWidth = size.Width;
				}
			}
			graphics.Dispose();
			this.tabControl.ItemSize = new Size((int)maxWidth + 2 * this.tabControl.Margin.Left, 0);
		}

		/// <summary>
		/// Fallback colors for the gradient and pattern pickers. The gradient pair and the pattern
		/// pair use the same two colors in opposite roles.
		/// </summary>
		private void SetDefaultColors()
		{
			this.color1Picker.Color = Color.FromIndexedColor(57, 0d);
			this.color2Picker.Color = Color.FromKnownColor(Core.KnownColor.Black, 0d);
			this.foregroundColorPicker.Color = Color.FromKnownColor(Core.KnownColor.Black, 0d);
			this.backgroundColorPicker.Color = Color.FromIndexedColor(57, 0d);
			this.patternPreview.PatternForeColor = this.foregroundColorPicker.Color;
			this.patternPreview.PatternBackColor = this.backgroundColorPicker.Color;
		}

		/// <summary>
		/// Runs once, at the end of the constructor. A second call would subscribe every handler
		/// twice. The three rotate boxes share one handler, PaintTexture serves both texture
		/// surfaces, and PaintPicture serves both picture surfaces.
		/// </summary>
		private void AttachEventHandlers()
		{
			this.foregroundColorPicker.ColorSelected += new QueryValueHandler(PatternColorPicker_ColorSelected);
			this.backgroundColorPicker.ColorSelected += new QueryValueHandler(PatternColorPicker_ColorSelected);
			this.centerShadeRadioButton.CheckedChanged += new EventHandler(CenterShadeRadioButton_CheckedChanged);
			this.cornerShadeRadioButton.CheckedChanged += new EventHandler(CornerShadeRadioButton_CheckedChanged);
			this.diagonalDownShadeRadioButton.CheckedChanged += new EventHandler(DiagonalDownShadeRadioButton_CheckedChanged);
			this.diagonalUpShadeRadioButton.CheckedChanged += new EventHandler(DiagonalUpShadeRadioButton_CheckedChanged);
			this.verticalShadeRadioButton.CheckedChanged += new EventHandler(VerticalShadeRadioButton_CheckedChanged);
			this.horizontalShadeRadioButton.CheckedChanged += new EventHandler(HorizontalShadeRadioButton_CheckedChanged);
			this.variantPreview.CurrentIndexChanged += new EventHandler(VariantPreview_CurrentIndexChanged);
			this.tabControl.SelectedIndexChanged += new EventHandler(TabControl_SelectedIndexChanged);
			this.gradientPictureBox.Paint += new PaintEventHandler(PaintGradient);
			this.gradientRotateCheckBox.CheckedChanged += new EventHandler(RotateCheckBox_CheckedChanged);
			this.toUpDown.ValueChanged += new EventHandler(ToUpDown_ValueChanged);
			this.fromScrollBar.ValueChanged += new EventHandler(FromScrollBar_ValueChanged);
			this.toScrollBar.ValueChanged += new EventHandler(ToScrollBar_ValueChanged);
			this.fromUpDown.ValueChanged += new EventHandler(FromUpDown_ValueChanged);
			this.presetRadioButton.CheckedChanged += new EventHandler(PresetRadioButton_CheckedChanged);
			this.twoColorRadioButton.CheckedChanged += new EventHandler(TwoColorRadioButton_CheckedChanged);
			this.oneColorRadioButton.CheckedChanged += new EventHandler(OneColorRadioButton_CheckedChanged);
			this.presetComboBox.SelectedIndexChanged += new EventHandler(PresetComboBox_SelectedIndexChanged);
			this.darkLightScrollBar.Scroll += new ScrollEventHandler(DarkLightScrollBar_Scroll);
			this.color2Picker.ColorSelected += new QueryValueHandler(GradientColorPicker_ColorSelected);
			this.color1Picker.ColorSelected += new QueryValueHandler(GradientColorPicker_ColorSelected);
			this.textureRotateCheckBox.CheckedChanged += new EventHandler(RotateCheckBox_CheckedChanged);
			this.selectTextureButton.Click += new EventHandler(SelectTextureButton_Click);
			this.texturePanel.Paint += new PaintEventHandler(PaintTexture);
			this.texturePictureBox.Paint += new PaintEventHandler(PaintTexture);
			this.patternPictureBox.Paint += new PaintEventHandler(PaintPattern);
			this.patternPreview.CurrentIndexChanged += new EventHandler(PatternPreview_CurrentIndexChanged);
			this.samplePictureBox.Paint += new PaintEventHandler(PaintPicture);
			this.pictureRotateCheckBox.CheckedChanged += new EventHandler(RotateCheckBox_CheckedChanged);
			this.selectPictureButton.Click += new EventHandler(SelectPictureButton_Click);
			this.largePictureBox.Paint += new PaintEventHandler(PaintPicture);
			this.okButton.Click += new EventHandler(OkButton_Click);
			this.cancelButton.Click += new EventHandler(CancelButton_Click);
		}

		/// <summary>
		/// Fills captions from the resource manager. Four captions are shared between controls: the
		/// rotate text, the sample text, and the window title, which depends on isFillEffect.
		/// </summary>
		private void LoadLocalizedText()
		{
			this.foregroundLabel.Text = this.resources.GetString("lbForegr.Text");
			this.backgroundLabel.Text = this.resources.GetString("lbBackgr.Text");
			this.shadingGroupBox.Text = this.resources.GetString("grbShading.Text");
			this.centerShadeRadioButton.Text = this.resources.GetString("rdoCenterShade.Text");
			this.cornerShadeRadioButton.Text = this.resources.GetString("rdoCornerShade.Text");
			this.diagonalDownShadeRadioButton.Text = this.resources.GetString("rdoDiaDownShade.Text");
			this.diagonalUpShadeRadioButton.Text = this.resources.GetString("rdoDiaUpShade.Text");
			this.verticalShadeRadioButton.Text = this.resources.GetString("rdoVerShade.Text");
			this.horizontalShadeRadioButton.Text = this.resources.GetString("rdoHoziShade.Text");
			this.variantsGroupBox.Text = this.resources.GetString("grbVariants.Text");
			this.tabGradient.Text = this.resources.GetString("tabGradient.Text");
			this.colorsGroupBox.Text = this.resources.GetString("grbColors.Text");
			string rotateText = this.resources.GetString("rotateFillEffect.Text");
			this.pictureRotateCheckBox.Text = rotateText;
			this.patternRotateCheckBox.Text = rotateText;
			this.gradientRotateCheckBox.Text = rotateText;
			this.textureRotateCheckBox.Text = rotateText;
			this.transparencyGroupBox.Text = this.resources.GetString("grbTransparentcy.Text");
			this.toLabel.Text = this.resources.GetString("lbTo.Text");
			this.fromLabel.Text = this.resources.GetString("lbFrom.Text");
			this.presetRadioButton.Text = this.resources.GetString("rdoPreset.Text");
			this.twoColorRadioButton.Text = this.resources.GetString("rdo2Color.Text");
			this.oneColorRadioButton.Text = this.resources.GetString("rdo1Color.Text");
			this.presetLabel.Text = this.resources.GetString("lbPreset.Text");
			this.darkLabel.Text = this.resources.GetString("lbDark.Text");
			this.lightLabel.Text = this.resources.GetString("lbLight.Text");
			this.color2Label.Text = this.resources.GetString("lbColor2.Text");
			this.color1Label.Text = this.resources.GetString("lbColor1.Text");
			string sampleText = this.resources.GetString("lbSample.Text");
			this.pictureSampleLabel.Text = sampleText;
			this.patternSampleLabel.Text = sampleText;
			this.textureSampleLabel.Text = sampleText;
			this.gradientSampleLabel.Text = sampleText;
			this.tabTexture.Text = this.resources.GetString("tabTexture.Text");
			this.selectTextureButton.Text = this.resources.GetString("btnSelectTexture.Text");
			this.textureLabel.Text = this.resources.GetString("lbTexture.Text");
			this.tabPattern.Text = this.resources.GetString("tabPattern.Text");
			this.patternLabel.Text = this.resources.GetString("lbPattern.Text");
			this.tabPicture.Text = this.resources.GetString("tabPicture.Text");
			this.lockPictureRatioCheckBox.Text = this.resources.GetString("cbLockPicRatio.Text");
			this.selectPictureButton.Text = this.resources.GetString("btnSelectPic.Text");
			this.pictureLabel.Text = this.resources.GetString("lbPicture.Text");
			this.percentSymbolLabel.Text = this.resources.GetString("percentSymbol.Text");
			this.okButton.Text = this.resources.GetString("btnOK.Text");
			this.cancelButton.Text = this.resources.GetString("btnCancel.Text");
			this.Text = this.isFillEffect ? this.resources.GetString("FormText") : this.resources.GetString("PatternedLines");
		}

		/// <summary>
		/// Maps a stored gradient onto the controls. The shading radio follows the style, the
		/// variant cell is Variant - 1, and the stops are applied to the preview shape so that its
		/// GradientColorType can choose the color mode. Handlers are not attached yet, so the
		/// matching mode handler is called directly to show the right picker panels.
		/// </summary>
		private void LoadGradient(GradientBrush gradientBrush)
		{
			switch (gradientBrush.GradientStyle)
			{
				case GradientStyle.Horizontal:
					this.horizontalShadeRadioButton.Checked = true;
					break;
				case GradientStyle.Vertical:
					this.verticalShadeRadioButton.Checked = true;
					break;
				case GradientStyle.DiagonalUp:
					this.diagonalUpShadeRadioButton.Checked = true;
					break;
				case GradientStyle.DiagonalDown:
					this.diagonalDownShadeRadioButton.Checked = true;
					break;
				case GradientStyle.FromCorner:
					this.cornerShadeRadioButton.Checked = true;
					break;
				case GradientStyle.FromCenter:
					this.centerShadeRadioButton.Checked = true;
					break;
			}
			Variant = gradientBrush.Variant;
			SelectedGradientStyle = gradientBrush.GradientStyle;
			this.variantPreview.CurrentIndex = Variant - 1;
			this.previewShape.Fill.Gradient(SelectedGradientStyle, Variant, gradientBrush.GradientStops);
			switch (this.previewShape.Fill.GradientColorType)
			{
				case GradientColorType.OneColor:
					SelectedColorType = GradientColorType.OneColor;
					this.oneColorRadioButton.Checked = true;
					double tintAndShade = GetOneColorTintAndShade(this.previewShape.Fill);
					if (tintAndShade != 0d)
					{
						// Maps tint/shade in the range -1..1 onto the 0..100 scroll range. For
						// example, -0.4 gives round(50 × 0.6) = 30, and 0.3 gives 65.
						this.darkLightScrollBar.Value = (int)Math.Round(50d * (1d + tintAndShade));
					}
					OneColorRadioButton_CheckedChanged(null, null);
					break;
				case GradientColorType.TwoColors:
					SelectedColorType = GradientColorType.TwoColors;
					this.twoColorRadioButton.Checked = true;
					TwoColorRadioButton_CheckedChanged(null, null);
					break;
				case GradientColorType.PresetColors:
					SelectedColorType = GradientColorType.PresetColors;
					// The preset enum value is used as the combo index, matching the order in
					// which the constructor added the presets.
					this.presetComboBox.SelectedIndex = (int)gradientBrush.PresetGradientType;
					this.presetRadioButton.Checked = true;
					if (gradientBrush.PresetGradientType != PresetGradientType.Mixed)
					{
						PresetRadioButton_CheckedChanged(null, null);
					}
					break;
			}
		}

		/// <summary>
		/// Finds the stop that carries the adjusted (non-base) color for each one-color layout and
		/// returns its TintAndShade. Non-one-color fills and unlisted variants return 0. For
		/// example, Vertical with variant 3 and three stops reads stop 3 / 2 = 1, the middle stop.
		/// FromCorner always reads stop 0.
		/// </summary>
		private double GetOneColorTintAndShade(IFillFormat fill)
		{
			double tintAndShade = 0d;
			if (fill.GradientColorType == GradientColorType.OneColor)
			{
				int stopCount = fill.GradientStops.Count;
				switch (fill.GradientStyle)
				{
					case GradientStyle.DiagonalDown:
					case GradientStyle.DiagonalUp:
					case GradientStyle.Horizontal:
					case GradientStyle.Vertical:
						switch (fill.GradientVariant)
						{
							case 1:
							case 2:
							case 4:
								tintAndShade = fill.GradientStops[stopCount - 1].Color.TintAndShade;
								break;
							case 3:
								tintAndShade = fill.GradientStops[stopCount / 2].Color.TintAndShade;
								break;
						}
						break;
					case GradientStyle.FromCenter:
						switch (fill.GradientVariant)
						{
							case 1:
							case 2:
							case 4:
								tintAndShade = fill.GradientStops[stopCount - 1].Color.TintAndShade;
								break;
							case 3:
								tintAndShade = fill.GradientStops[0].Color.TintAndShade;
								break;
						}
						break;
					case GradientStyle.FromCorner:
						tintAndShade = fill.GradientStops[0].Color.TintAndShade;
						break;
					case GradientStyle.Mixed:
						switch (fill.GradientVariant)
						{
							case 1:
								tintAndShade = fill.GradientStops[0].Color.TintAndShade;
								break;
							case 2:
								tintAndShade = fill.GradientStops[stopCount - 1].Color.TintAndShade;
								break;
							case 3:
							case 4:
								tintAndShade = fill.GradientStops[stopCount / 2].Color.TintAndShade;
								break;
						}
						break;
				}
			}
			return tintAndShade;
		}

		/// <summary>
		/// Draws the loaded picture. The large box fits the image and centers it; the small sample
		/// shows it at its natural aspect. A clone is drawn so the Aspect set here is not written
		/// onto pictureBrush.
		/// </summary>
		private void PaintPicture(object sender, PaintEventArgs e)
		{
			if (this.pictureBrush == null)
			{
				return;
			}
			Rectangle bounds = ((Control)sender).ClientRectangle;
			ImageBrush imageBrush = (ImageBrush)this.pictureBrush.Clone();
			imageBrush.Aspect = sender == this.largePictureBox ? AspectRatio.Fit : AspectRatio.None;
			TextureBrush drawingBrush = (TextureBrush)SpreadDrawingContext.CreateDrawingBrush(this.PreviewWorksheet.Workbook, imageBrush, bounds, null, true, default(System.Drawing.Color), null);
			e.Graphics.FillRectangle(SystemBrushes.Control, bounds);
			if (sender == this.largePictureBox)
			{
				float[] elements = drawingBrush.Transform.Elements;
				// Each scale factor is the length of one column of the brush transform, so it
				// holds under rotation. For example, a 200×100 image at scale 0.5 in a 288×157 box
				// is shifted by (94, 53.5).
				float scaleX = (float)Math.Sqrt(elements[0] * elements[0] + elements[1] * elements[1]);
				float scaleY = (float)Math.Sqrt(elements[2] * elements[2] + elements[3] * elements[3]);
				float width = scaleX * drawingBrush.Image.Width;
				float height = scaleY * drawingBrush.Image.Height;
				drawingBrush.TranslateTransform((bounds.Width - width) / 2f, (bounds.Height - height) / 2f, MatrixOrder.Append);
			}
			e.Graphics.FillRectangle(drawingBrush, bounds);
			drawingBrush.Dispose();
		}

		/// <summary>
		/// With no texture loaded there is no drawing brush, and the surface keeps its background.
		/// </summary>
		private void PaintTexture(object sender, PaintEventArgs e)
		{
			Rectangle bounds = ((Control)sender).ClientRectangle;
			System.Drawing.Brush drawingBrush = SpreadDrawingContext.CreateDrawingBrush(this.PreviewWorksheet.Workbook, this.textureBrush, bounds, null, true, default(System.Drawing.Color), null);
			if (drawingBrush != null)
			{
				e.Graphics.FillRectangle(drawingBrush, bounds);
				drawingBrush.Dispose();
			}
		}

		/// <summary>
		/// CurrentIndex -1 means no pattern is selected, and the sample is painted in the control
		/// color.
		/// </summary>
		private void PaintPattern(object sender, PaintEventArgs e)
		{
			Rectangle bounds = ((Control)sender).ClientRectangle;
			System.Drawing.Brush drawingBrush = this.patternPreview.CurrentIndex != -1 ? ApplyPattern(bounds, this.patternPreview.CurrentIndex, true) : null;
			if (drawingBrush != null)
			{
				e.Graphics.FillRectangle(drawingBrush, bounds);
				drawingBrush.Dispose();
				return;
			}
			e.Graphics.FillRectangle(SystemBrushes.Control, bounds);
		}

		/// <summary>
		/// Sets the preview shape to the indexed pattern and the two pattern picker colors,
		/// converted to scheme colors of the preview workbook. OkButton_Click passes createBrush
		/// false because it reads the shape's brush itself, so the bounds it passes are never used.
		/// </summary>
		private System.Drawing.Brush ApplyPattern(Rectangle bounds, int patternIndex, bool createBrush)
		{
			Workbook previewWorkbook = this.PreviewWorksheet.Workbook;
			this.previewShape.Fill.Patterned(this.patternTypes[patternIndex]);
			this.previewShape.Fill.ForeColor.Color = previewWorkbook.WorkbookSet.ColorManager.ToSchemeColor(previewWorkbook, this.foregroundColorPicker.Color);
			this.previewShape.Fill.BackColor.Color = previewWorkbook.WorkbookSet.ColorManager.ToSchemeColor(previewWorkbook, this.backgroundColorPicker.Color);
			if (!createBrush)
			{
				return null;
			}
			return SpreadDrawingContext.CreateDrawingBrush(previewWorkbook, ((Shape)this.previewShape).Brush, bounds, null, true, default(System.Drawing.Color), null);
		}

		/// <summary>
		/// Builds the current variant without transparency, sized to the clip rectangle. When
		/// Variant is above 4, no brush exists and the box keeps its background.
		/// </summary>
		private void PaintGradient(object sender, PaintEventArgs e)
		{
			Brush brush = CreateGradientBrush(Variant, false);
			System.Drawing.Brush drawingBrush = SpreadDrawingContext.CreateDrawingBrush(this.PreviewWorksheet.Workbook, brush, e.ClipRectangle, null, true, default(System.Drawing.Color), null);
			if (drawingBrush != null)
			{
				e.Graphics.FillRectangle(drawingBrush, e.ClipRectangle);
				drawingBrush.Dispose();
			}
		}

		/// <summary>
		/// Configures the preview shape for one variant and returns the shape's current brush. The
		/// caller must clone the result before the next call reconfigures the shape. For preview,
		/// Mixed style and color type fall back to Horizontal and one color. A color type other
		/// than one color, two colors or preset returns null.
		/// </summary>
		private Brush CreateGradientBrush(int gradientVariant, bool applyTransparency = false)
		{
			if (gradientVariant > 4)
			{
				return null;
			}
			GradientStyle style = SelectedGradientStyle == GradientStyle.Mixed ? GradientStyle.Horizontal : SelectedGradientStyle;
			GradientColorType colorType = SelectedColorType == GradientColorType.Mixed ? GradientColorType.OneColor : SelectedColorType;
			if (colorType == GradientColorType.PresetColors)
			{
				// Falls back to the first preset until the combo has a selection.
				PresetGradientType presetType = PresetGradientType.EarlySunset;
				if (this.presetComboBox.SelectedItem != null)
				{
					Tuple<PresetGradientType, string> presetItem = (Tuple<PresetGradientType, string>)this.presetComboBox.SelectedItem;
					presetType = presetItem.Item1;
				}
				this.previewShape.Fill.PresetGradient(style, gradientVariant, presetType);
			}
			else
			{
				Core.SchemeColor startColor;
				Core.SchemeColor endColor;
				switch (colorType)
				{
					case GradientColorType.OneColor:
						startColor = this.workbook.WorkbookSet.ColorManager.ToSchemeColor(this.workbook, this.color1Picker.Color);
						// One-color gradients run from Color 1 to the same color with the
						// dark/light transform applied.
						endColor = startColor;
						endColor.Apply(GetDarkLightTransform());
						break;
					case GradientColorType.TwoColors:
						startColor = this.workbook.WorkbookSet.ColorManager.ToSchemeColor(this.workbook, this.color1Picker.Color);
						endColor = this.workbook.WorkbookSet.ColorManager.ToSchemeColor(this.workbook, this.color2Picker.Color);
						break;
					default:
						return null;
				}
				// A variant of -1 is computed as variant 1, but -1 is still passed on to Gradient.
				SchemeGradientStop[] stops = GradientHelper.ComputeGradientStops(gradientVariant == -1 ? 1 : gradientVariant, style, startColor, endColor);
				this.previewShape.Fill.Gradient(style, gradientVariant, stops);
			}
			if (applyTransparency)
			{
				GradientBrush gradientBrush = (GradientBrush)((Shape)this.previewShape).Brush;
				// Only the OK path asks for transparency, so the previews always show opaque
				// gradients.
				gradientBrush.ApplyTransparent(FromTransparency, ToTransparency);
				return gradientBrush;
			}
			return ((Shape)this.previewShape).Brush;
		}

		/// <summary>
		/// Scroll value as a fraction, where both ends of the range read as 0. A ScrollBar can be
		/// moved by the user only up to Maximum - LargeChange + 1, which is 119 - 20 + 1 = 100
		/// here. For example, 45 gives 0.45.
		/// </summary>
		private double FromTransparency
		{
			get
			{
				double value = this.fromScrollBar.Value == this.fromScrollBar.Minimum ? 0 : this.fromScrollBar.Value == this.fromScrollBar.Maximum ? 0 : this.fromScrollBar.Value;
				return value / 100d;
			}
		}

		private double ToTransparency
		{
			get
			{
				double value = this.toScrollBar.Value == this.toScrollBar.Minimum ? 0 : this.toScrollBar.Value == this.toScrollBar.Maximum ? 0 : this.toScrollBar.Value;
				return value / 100d;
			}
		}

		private void CancelButton_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
		}

		private void OkButton_Click(object sender, EventArgs e)
		{
			// Resets the fill left over from the last preview before the selected tab's fill is
			// applied.
			this.previewShape.Fill.Solid();
			if (this.tabGradient == this.tabControl.SelectedTab)
			{
				CreateGradientBrush(Variant, true);
			}
			else if (this.tabTexture == this.tabControl.SelectedTab)
			{
				// OK is enabled on this tab only after textureBrush was set, either by LoadTexture
				// or by an incoming tiled image brush. A linked file is re-read, and otherwise the
				// embedded image data is used.
				ImageBrush texture = this.textureBrush as ImageBrush;
				if (texture.Link != null)
				{
					this.previewShape.Fill.UserTextured(texture.Link, false);
				}
				else
				{
					this.previewShape.Fill.UserTextured(texture.Data);
				}
				this.previewShape.Fill.TextureAlignment = RectAlignment.Center;
			}
			else if (this.tabPattern == this.tabControl.SelectedTab)
			{
				ApplyPattern(Rectangle.Empty, this.patternPreview.CurrentIndex, false);
			}
			else if (this.tabPicture == this.tabControl.SelectedTab)
			{
				ImageBrush picture = this.pictureBrush as ImageBrush;
				if (picture.Link != null)
				{
					this.previewShape.Fill.UserPicture(picture.Link, false);
				}
				else
				{
					this.previewShape.Fill.UserPicture(picture.Data);
				}
			}
			// The clone detaches the result from the scratch shape, which later previews may
			// change.
			this.resultBrush = ((Shape)this.previewShape).Brush.Clone();
			// The original transparency goes back only onto solid and pattern results. Gradients
			// get theirs from the transparency controls inside CreateGradientBrush, and images get
			// none.
			if (this.initialTransparency >= 0d)
			{
				if (this.resultBrush is SolidColorBrush || this.resultBrush is PatternBrush)
				{
					this.resultBrush.Transparency = this.initialTransparency;
				}
			}
			this.resultBrush.RotateWithShape = RotateWithShape;
			DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// Lazily builds a one-sheet RalraNo with EnhancedShapeEngine turned on, and keeps its
		/// active sheet as a Worksheet for every preview and brush conversion.
		/// </summary>
		private Worksheet PreviewWorksheet
		{
			get
			{
				if (this.previewWorksheet == null)
				{
					RalraNo spread = new RalraNo(LegacyBehaviors.None);
					spread.Sheets.Count = 1;
					spread.Features.EnhancedShapeEngine = true;
					this.previewWorksheet = (Worksheet)spread.ActiveSheet.AsWorksheet();
				}
				return this.previewWorksheet;
			}
		}

		/// <summary>
		/// Creates one grid brush per entry in patternTypes, in the same order, by re-patterning
		/// the preview shape each time.
		/// </summary>
		private void LoadPatternBrushes()
		{
			List<Brush> brushes = new List<Brush>(this.patternTypes.Count);
			foreach (PatternType patternType in this.patternTypes)
			{
				this.previewShape.Fill.Patterned(patternType);
				brushes.Add(((Shape)this.previewShape).Brush);
			}
			this.patternPreview.SetItems(brushes);
		}

		private void InitializeOpenFileDialog()
		{
			// FilterIndex is one-based in WinForms, so the second entry of the resource-supplied
			// filter is preselected.
			this.openFileDialog.RestoreDirectory = true;
			this.openFileDialog.FilterIndex = 2;
		}

		/// <summary>
		/// Called by every gradient edit. It replaces Mixed or out-of-range values with one color,
		/// horizontal shading and variant 1. Checking a radio here fires its handler, which stores
		/// the concrete value before calling back in, so the nested call finds nothing left to
		/// change.
		/// </summary>
		private void EnsureGradientDefaults()
		{
			if (SelectedColorType == GradientColorType.Mixed)
			{
				this.oneColorRadioButton.Checked = true;
				SelectedColorType = GradientColorType.OneColor;
			}
			if (SelectedGradientStyle == GradientStyle.Mixed)
			{
				this.horizontalShadeRadioButton.Checked = true;
				SelectedGradientStyle = GradientStyle.Horizontal;
			}
			if (Variant > 4)
			{
				Variant = 1;
			}
		}

		/// <summary>
		/// Shows Color 1 and the dark/light slider. Layout is suspended so the panels are arranged
		/// once, after all visibility changes. The gradient tab is not marked as modified here.
		/// </summary>
		private void OneColorRadioButton_CheckedChanged(object sender, EventArgs e)
		{
			if (this.oneColorRadioButton.Checked)
			{
				this.selectPanel.SuspendLayout();
				this.color2Panel.Hide();
				this.presetPanel.Hide();
				this.color1Panel.Show();
				this.darkLightPanel.Show();
				this.selectPanel.ResumeLayout(false);
				this.selectPanel.PerformLayout();
				SelectedColorType = GradientColorType.OneColor;
				EnsureGradientDefaults();
				UpdateGradientPreview();
			}
		}

		private void TwoColorRadioButton_CheckedChanged(object sender, EventArgs e)
		{
			if (this.twoColorRadioButton.Checked)
			{
				this.selectPanel.SuspendLayout();
				this.darkLightPanel.Hide();
				this.presetPanel.Hide();
				this.color1Panel.Show();
				this.color2Panel.Show();
				this.selectPanel.ResumeLayout(false);
				this.selectPanel.PerformLayout();
				SelectedColorType = GradientColorType.TwoColors;
				EnsureGradientDefaults();
				UpdateGradientPreview();
			}
		}

		/// <summary>
		/// Turns the slider into a color transform. Positions up to 0.5 shade with amount 2p,
		/// positions above 0.5 tint with amount 2 - 2p, and exactly 0.5 returns the default
		/// transform. For example, the designer value 19 gives a shade of 0.38, and 80 gives a tint
		/// of 0.4.
		/// </summary>
		private Core.ColorTransform GetDarkLightTransform()
		{
			float position = this.darkLightScrollBar.Value / 100f;
			bool isDark = position <= 0.5;
			if (position == 0.5)
			{
				return default(Core.ColorTransform);
			}
			float amount = isDark ? position * 2f : 2f - position * 2f;
			return Core.ColorTransform.Create(isDark ? Core.ColorTransformType.Shade : Core.ColorTransformType.Tint, amount);
		}

		/// <summary>
		/// Rebuilds the variant grid. Center shading has only two variants, so a higher Variant is
		/// reset to 1. The Variant setter then refreshes the rotate box itself, which is why the
		/// method returns early.
		/// </summary>
		private void UpdateGradientPreview()
		{
			if (this.isLoading)
			{
				return;
			}
			UpdateVariantBrushes();
			if (SelectedGradientStyle == GradientStyle.FromCenter && Variant > 2)
			{
				Variant = 1;
				return;
			}
			UpdateRotateCheckBox();
		}

		/// <summary>
		/// Clones each variant because CreateGradientBrush returns the shape's brush, which the
		/// next call reconfigures.
		/// </summary>
		private void UpdateVariantBrushes()
		{
			this.variantBrushes.Clear();
			this.variantBrushes.Add(CreateGradientBrush(1, false).Clone());
			this.variantBrushes.Add(CreateGradientBrush(2, false).Clone());
			if (SelectedGradientStyle != GradientStyle.FromCenter)
			{
				this.variantBrushes.Add(CreateGradientBrush(3, false).Clone());
				this.variantBrushes.Add(CreateGradientBrush(4, false).Clone());
			}
			this.variantPreview.SetItems(this.variantBrushes);
		}

		/// <summary>
		/// Always switches to the preset panel. Outside loading, it also resets the style to
		/// horizontal, the variant to 1 and the first preset. The modified flag is set even when
		/// the handler fires for the radio being unchecked.
		/// </summary>
		private void PresetRadioButton_CheckedChanged(object sender, EventArgs e)
		{
			if (this.presetRadioButton.Checked)
			{
				this.selectPanel.SuspendLayout();
				this.color1Panel.Hide();
				this.color2Panel.Hide();
				this.darkLightPanel.Hide();
				this.presetPanel.Show();
				this.selectPanel.ResumeLayout(false);
				this.selectPanel.PerformLayout();
				if (this.isLoading)
				{
					return;
				}
				SelectedColorType = GradientColorType.PresetColors;
				SelectedGradientStyle = GradientStyle.Horizontal;
				Variant = 1;
				this.horizontalShadeRadioButton.Checked = true;
				this.presetComboBox.SelectedIndex = 0;
				UpdateGradientPreview();
			}
			GradientModified = true;
		}

		private void SelectPictureButton_Click(object sender, EventArgs e)
		{
			this.openFileDialog.Title = this.resources.GetString("SelectPictureTitle.Text");
			if (this.openFileDialog.ShowDialog() == DialogResult.OK)
			{
				LoadPicture(this.openFileDialog.FileName);
			}
		}

		/// <summary>
		/// Loads the picture into the preview shape and keeps the brush the shape produces. The
		/// label shows the file name without its extension.
		/// </summary>
		private void LoadPicture(string fileName)
		{
			this.pictureNameLabel.Text = Path.GetFileNameWithoutExtension(fileName);
			this.previewShape.Fill.UserPicture(fileName, false);
			this.pictureBrush = ((Shape)this.previewShape).Brush;
			OnPictureLoaded();
		}

		/// <summary>
		/// Enables OK and the picture options and repaints both picture surfaces.
		/// </summary>
		private void OnPictureLoaded()
		{
			this.okButton.Enabled = true;
			this.lockPictureRatioCheckBox.Enabled = true;
			this.pictureRotateCheckBox.Enabled = true;
			this.largePictureBox.Invalidate();
			this.samplePictureBox.Invalidate();
			this.okButton.Focus();
		}

		/// <summary>
		/// Builds the texture as a tiled, centered user picture. OK later turns it into a user
		/// texture with center alignment.
		/// </summary>
		private void LoadTexture(string fileName)
		{
			this.textureNameLabel.Text = Path.GetFileNameWithoutExtension(fileName);
			this.previewShape.Fill.UserPicture(fileName, false);
			this.previewShape.Fill.TextureTile = true;
			this.previewShape.Fill.TextureAlignment = RectAlignment.Center;
			this.textureBrush = ((Shape)this.previewShape).Brush;
			OnTextureLoaded();
		}

		private void OnTextureLoaded()
		{
			this.texturePanel.Invalidate();
			this.texturePictureBox.Invalidate();
			this.okButton.Enabled = true;
			this.textureRotateCheckBox.Enabled = true;
			this.okButton.Focus();
		}

		private void SelectTextureButton_Click(object sender, EventArgs e)
		{
			this.openFileDialog.Title = this.resources.GetString("SelectTextureTitle.Text");
			if (this.openFileDialog.ShowDialog() == DialogResult.OK)
			{
				LoadTexture(this.openFileDialog.FileName);
			}
		}

		private void PatternPreview_CurrentIndexChanged(object sender, EventArgs e)
		{
			UpdatePatternName(this.patternPreview.CurrentIndex);
			PatternModified = true;
		}

		private void VariantPreview_CurrentIndexChanged(object sender, EventArgs e)
		{
			if (this.isLoading)
			{
				return;
			}
			// Grid cells are zero-based and variants one-based, so cell 2 becomes variant 3.
			Variant = this.variantPreview.CurrentIndex + 1;
			EnsureGradientDefaults();
			GradientModified = true;
		}

		private void UpdatePatternName(int patternIndex)
		{
			// A negative index clears the label.
			this.patternNameLabel.Text = patternIndex >= 0 ? this.patternNames[patternIndex] : null;
			this.patternPictureBox.Invalidate();
		}

		/// <summary>
		/// Assumes the workbook is a RalraNoWorkbook whose active sheet is a
		/// SpreadWorksheetAdapter.
		/// </summary>
		private RalraNo OwnerSpread
		{
			get
			{
				// Read once in the constructor for the recent colors and written after every color
				// pick, so each picker's recent list is pushed back to the owner.
				return ((SpreadWorksheetAdapter)((RalraNoWorkbook)this.workbook).ActiveSheet).ActiveView.RalraNo;
			}
		}

		/// <summary>
		/// Color 1 shares recent colors with the pattern foreground picker, and Color 2 with the
		/// background picker. The pattern grid is recolored from the gradient pickers, and the
		/// gradient tab is marked as modified.
		/// </summary>
		private void GradientColorPicker_ColorSelected(object sender, QueryValueEventArgs e)
		{
			ColorPicker picker = (ColorPicker)sender;
			picker.AddRecentSelectedColor((Color)e.Result);
			this.OwnerSpread.themeColors = picker.RecentColors;
			if (sender == this.color1Picker)
			{
				this.foregroundColorPicker.AddRecentSelectedColor((Color)e.Result);
			}
			else
			{
				this.backgroundColorPicker.AddRecentSelectedColor((Color)e.Result);
			}
			UpdateGradientPreview();
			UpdatePatternSelection(PatternType.Mixed);
			this.patternPreview.PatternForeColor = this.color1Picker.Color;
			this.patternPreview.PatternBackColor = this.color2Picker.Color;
			this.patternPreview.Invalidate();
			GradientModified = true;
		}

		/// <summary>
		/// The pattern pickers mirror the gradient handler: foreground pairs with Color 1 and
		/// background with Color 2. The grid takes the new color, and the pattern tab is marked as
		/// modified.
		/// </summary>
		private void PatternColorPicker_ColorSelected(object sender, QueryValueEventArgs e)
		{
			ColorPicker picker = (ColorPicker)sender;
			picker.AddRecentSelectedColor((Color)e.Result);
			this.OwnerSpread.themeColors = picker.RecentColors;
			if (sender == this.foregroundColorPicker)
			{
				this.patternPreview.PatternForeColor = picker.Color;
				this.color1Picker.AddRecentSelectedColor((Color)e.Result);
			}
			else
			{
				this.patternPreview.PatternBackColor = picker.Color;
				this.color2Picker.AddRecentSelectedColor((Color)e.Result);
			}
			UpdateGradientPreview();
			UpdatePatternSelection(PatternType.Mixed);
			PatternModified = true;
		}

		/// <summary>
		/// Hides the grid while either pattern color is empty. After loading, Mixed keeps the
		/// current cell, or selects the first cell if none is selected. A concrete preset selects
		/// its cell and name.
		/// </summary>
		private void UpdatePatternSelection(PatternType preset = PatternType.Mixed)
		{
			if (this.foregroundColorPicker.Color.IsEmpty() || this.backgroundColorPicker.Color.IsEmpty())
			{
				this.patternPreview.Visible = false;
				return;
			}
			this.patternPreview.Visible = true;
			if (this.isLoading)
			{
				return;
			}
			if (preset == PatternType.Mixed)
			{
				int currentIndex = this.patternPreview.CurrentIndex;
				if (currentIndex < 0)
				{
					this.patternPreview.CurrentIndex = 0;
					return;
				}
				UpdatePatternName(currentIndex);
				return;
			}
			int patternIndex = this.patternTypes.IndexOf(preset);
			this.patternPreview.CurrentIndex = patternIndex;
			UpdatePatternName(patternIndex);
		}

		/// <summary>
		/// Intermediate scroll steps only mark the tab as modified. The variant brushes are rebuilt
		/// once, when the drag ends.
		/// </summary>
		private void DarkLightScrollBar_Scroll(object sender, ScrollEventArgs e)
		{
			if (e.Type == ScrollEventType.EndScroll)
			{
				UpdateGradientPreview();
			}
			GradientModified = true;
		}

		/// <summary>
		/// CheckedChanged fires both for the radio that becomes unchecked and for the one that
		/// becomes checked. Only the checked one updates the style, but either marks the gradient
		/// tab as modified.
		/// </summary>
		private void HorizontalShadeRadioButton_CheckedChanged(object sender, EventArgs e)
		{
			if (this.isLoading)
			{
				return;
			}
			if (this.horizontalShadeRadioButton.Checked)
			{
				SelectedGradientStyle = GradientStyle.Horizontal;
				EnsureGradientDefaults();
				UpdateGradientPreview();
			}
			GradientModified = true;
		}

		private void VerticalShadeRadioButton_CheckedChanged(object sender, EventArgs e)
		{
			if (this.isLoading)
			{
				return;
			}
			if (this.verticalShadeRadioButton.Checked)
			{
				SelectedGradientStyle = GradientStyle.Vertical;
				EnsureGradientDefaults();
				UpdateGradientPreview();
			}
			GradientModified = true;
		}

		private void DiagonalUpShadeRadioButton_CheckedChanged(object sender, EventArgs e)
		{
			if (this.isLoading)
			{
				return;
			}
			if (this.diagonalUpShadeRadioButton.Checked)
			{
				SelectedGradientStyle = GradientStyle.DiagonalUp;
				EnsureGradientDefaults();
				UpdateGradientPreview();
			}
			GradientModified = true;
		}

		private void DiagonalDownShadeRadioButton_CheckedChanged(object sender, EventArgs e)
		{
			if (this.isLoading)
			{
				return;
			}
			if (this.diagonalDownShadeRadioButton.Checked)
			{
				SelectedGradientStyle = GradientStyle.DiagonalDown;
				EnsureGradientDefaults();
				UpdateGradientPreview();
			}
			GradientModified = true;
		}

		private void CornerShadeRadioButton_CheckedChanged(object sender, EventArgs e)
		{
			if (this.isLoading)
			{
				return;
			}
			if (this.cornerShadeRadioButton.Checked)
			{
				SelectedGradientStyle = GradientStyle.FromCorner;
				EnsureGradientDefaults();
				UpdateGradientPreview();
			}
			GradientModified = true;
		}

		private void CenterShadeRadioButton_CheckedChanged(object sender, EventArgs e)
		{
			if (this.isLoading)
			{
				return;
			}
			if (this.centerShadeRadioButton.Checked)
			{
				// Center shading has two variants, so UpdateGradientPreview resets a higher
				// variant to 1.
				SelectedGradientStyle = GradientStyle.FromCenter;
				EnsureGradientDefaults();
				UpdateGradientPreview();
			}
			GradientModified = true;
		}

		private void PresetComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Also runs when PresetRadioButton_CheckedChanged resets the combo to index 0 and the
			// index actually changes.
			UpdateGradientPreview();
			GradientModified = true;
		}

		private void FromScrollBar_ValueChanged(object sender, EventArgs e)
		{
			EnsureGradientDefaults();
			// The up-down and the scroll bar update each other. The inequality check here, and the
			// fact that ValueChanged fires only on a real change, stop the pair from bouncing
			// values back and forth.
			if (this.fromUpDown.Value != this.fromScrollBar.Value)
			{
				this.fromUpDown.Value = this.fromScrollBar.Value;
			}
			GradientModified = true;
		}

		private void FromUpDown_ValueChanged(object sender, EventArgs e)
		{
			EnsureGradientDefaults();
			// A decimal value is truncated to an int for the scroll bar.
			this.fromScrollBar.Value = (int)this.fromUpDown.Value;
			GradientModified = true;
		}

		private void ToScrollBar_ValueChanged(object sender, EventArgs e)
		{
			EnsureGradientDefaults();
			if (this.toUpDown.Value != this.toScrollBar.Value)
			{
				this.toUpDown.Value = this.toScrollBar.Value;
			}
			// Only the "to" controls set this flag.
			this.transparencyChanged = true;
			GradientModified = true;
		}

		private void ToUpDown_ValueChanged(object sender, EventArgs e)
		{
			EnsureGradientDefaults();
			this.toScrollBar.Value = (int)this.toUpDown.Value;
			this.transparencyChanged = true;
			GradientModified = true;
		}

		/// <summary>
		/// Shared by the three rotate boxes. The setter copies the value into the other two.
		/// </summary>
		private void RotateCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			CheckBox checkBox = sender as CheckBox;
			RotateWithShape = checkBox.Checked;
		}

		private void TabControl_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Cases assume the four-tab order: gradient, texture, pattern, picture. The gradient
			// and pattern tabs restore OK from their modified flags, and the texture and picture
			// tabs enable it only when a brush is loaded.
			switch (this.tabControl.SelectedIndex)
			{
				case 0:
					UpdateGradientPreview();
					this.okButton.Enabled = GradientModified;
					return;
				case 1:
					if (this.textureBrush == null)
					{
						this.textureRotateCheckBox.Enabled = false;
						this.okButton.Enabled = false;
						return;
					}
					this.textureRotateCheckBox.Enabled = true;
					this.okButton.Enabled = true;
					return;
				case 2:
					this.okButton.Enabled = PatternModified;
					return;
				default:
					if (this.pictureBrush == null)
					{
						this.lockPictureRatioCheckBox.Enabled = false;
						this.pictureRotateCheckBox.Enabled = false;
						this.okButton.Enabled = false;
						return;
					}
					this.lockPictureRatioCheckBox.Enabled = true;
					this.pictureRotateCheckBox.Enabled = true;
					this.okButton.Enabled = true;
					return;
			}
		}

		/// <summary>
		/// A valid variant re-enables the gradient rotate box and repaints the sample. If the box
		/// was disabled, it is checked first, which sets RotateWithShape to true through its
		/// handler. An unset variant disables the box.
		/// </summary>
		private void UpdateRotateCheckBox()
		{
			if (Variant <= 4)
			{
				if (!this.gradientRotateCheckBox.Enabled)
				{
					this.gradientRotateCheckBox.Checked = true;
				}
				this.gradientRotateCheckBox.Enabled = true;
				this.gradientPictureBox.Invalidate();
				return;
			}
			this.gradientRotateCheckBox.Enabled = false;
		}

		/// <summary>
		/// Scales the three scroll bar heights and the preset drop-down height by the vertical
		/// factor after the base scaling. For example, a factor of 1.5 makes the drop-down height
		/// 120.
		/// </summary>
		protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
		{
			base.ScaleControl(factor, specified);
			this.fromScrollBar.Height = (int)Math.Round((double)(this.fromScrollBar.Height * factor.Height));
			this.toScrollBar.Height = (int)Math.Round((double)(this.toScrollBar.Height * factor.Height));
			this.darkLightScrollBar.Height = (int)Math.Round((double)(this.darkLightScrollBar.Height * factor.Height));
			this.presetComboBox.DropDownHeight = (int)Math.Round((double)(80f * factor.Height));
		}

		/// <summary>
		/// An arrow key on the focused but unchecked one-color or horizontal radio checks that
		/// radio and consumes the key. Every other key goes to the base handling.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if (keyData == Keys.Up || keyData == Keys.Down || keyData == Keys.Left || keyData == Keys.Right)
			{
				if (this.oneColorRadioButton.Focused && !this.oneColorRadioButton.Checked)
				{
					this.oneColorRadioButton.Checked = true;
					return true;
				}
				if (this.horizontalShadeRadioButton.Focused && !this.horizontalShadeRadioButton.Checked)
				{
					this.horizontalShadeRadioButton.Checked = true;
					return true;
				}
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds and lays out the controls. It reads isFillEffect to decide which tabs to add, and
		/// it creates the offscreen preview sheet through the grid constructors. The transparency
		/// and dark/light scroll bars use Maximum 119 with LargeChange 20, so users reach 0 to 100.
		/// The dark/light bar starts at 19.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager componentResources = new ComponentResourceManager(typeof(FillEffectForm));
			this.patternColorsPanel = new Panel();
			this.foregroundColorPicker = new FarPoint.Win.Spread.Controls.ColorPicker();
			this.foregroundLabel = new Label();
			this.backgroundColorPicker = new FarPoint.Win.Spread.Controls.ColorPicker();
			this.backgroundLabel = new Label();
			this.shadingSplitContainer = new SplitContainer();
			this.shadingGroupBox = new GroupBox();
			this.centerShadeRadioButton = new RadioButton();
			this.cornerShadeRadioButton = new RadioButton();
			this.diagonalDownShadeRadioButton = new RadioButton();
			this.diagonalUpShadeRadioButton = new RadioButton();
			this.verticalShadeRadioButton = new RadioButton();
			this.horizontalShadeRadioButton = new RadioButton();
			this.variantsGroupBox = new GroupBox();
			this.variantPreview = new GradientVariantPreview(this.PreviewWorksheet);
			this.tabControl = new TabControl();
			this.tabGradient = new TabPage();
			this.gradientTable = new TableLayoutPanel();
			this.gradientSamplePanel = new Panel();
			this.gradientPictureBox = new PictureBox();
			this.gradientSampleLabel = new Label();
			this.gradientLayout = new TableLayoutPanel();
			this.transparencyLayout = new TableLayoutPanel();
			this.gradientRotateCheckBox = new CheckBox();
			this.transparencyGroupBox = new GroupBox();
			this.toUpDown = new SuffixNumericUpDown();
			this.toScrollBar = new HScrollBar();
			this.toLabel = new Label();
			this.fromUpDown = new SuffixNumericUpDown();
			this.fromScrollBar = new HScrollBar();
			this.fromLabel = new Label();
			this.colorsGroupBox = new GroupBox();
			this.colorsTable = new TableLayoutPanel();
			this.colorModePanel = new Panel();
			this.presetRadioButton = new RadioButton();
			this.twoColorRadioButton = new RadioButton();
			this.oneColorRadioButton = new RadioButton();
			this.selectPanel = new Panel();
			this.presetPanel = new Panel();
			this.presetComboBox = new ComboBox();
			this.presetLabel = new Label();
			this.darkLightPanel = new Panel();
			this.darkLabel = new Label();
			this.lightLabel = new Label();
			this.darkLightScrollBar = new HScrollBar();
			this.color2Panel = new Panel();
			this.color2Picker = new FarPoint.Win.Spread.Controls.ColorPicker();
			this.color2Label = new Label();
			this.color1Panel = new Panel();
			this.color1Picker = new FarPoint.Win.Spread.Controls.ColorPicker();
			this.color1Label = new Label();
			this.tabTexture = new TabPage();
			this.textureTable = new TableLayoutPanel();
			this.textureLayout = new TableLayoutPanel();
			this.textureRotateCheckBox = new CheckBox();
			this.selectTexturePanel = new Panel();
			this.selectTextureButton = new Button();
			this.textureNameLabel = new Label();
			this.texturePanel = new Panel();
			this.textureLabel = new Label();
			this.textureSamplePanel = new Panel();
			this.texturePictureBox = new PictureBox();
			this.textureSampleLabel = new Label();
			this.tabPattern = new TabPage();
			this.patternTable = new TableLayoutPanel();
			this.patternSamplePanel = new Panel();
			this.patternPictureBox = new PictureBox();
			this.patternSampleLabel = new Label();
			this.patternLayout = new TableLayoutPanel();
			this.patternNamePanel = new Panel();
			this.patternNameLabel = new Label();
			this.patternItemsPanel = new Panel();
			this.patternPreview = new GradientVariantPreview(this.PreviewWorksheet);
			this.patternRotateCheckBox = new CheckBox();
			this.patternLabel = new Label();
			this.tabPicture = new TabPage();
			this.pictureTable = new TableLayoutPanel();
			this.pictureSamplePanel = new Panel();
			this.samplePictureBox = new PictureBox();
			this.pictureSampleLabel = new Label();
			this.pictureLayout = new TableLayoutPanel();
			this.pictureRotateCheckBox = new CheckBox();
			this.lockPictureRatioCheckBox = new CheckBox();
			this.selectPicturePanel = new Panel();
			this.selectPictureButton = new Button();
			this.pictureNameLabel = new Label();
			this.largePictureBox = new PictureBox();
			this.pictureLabel = new Label();
			this.buttonPanel = new Panel();
			this.percentSymbolLabel = new Label();
			this.okButton = new Button();
			this.cancelButton = new Button();
			this.openFileDialog = new OpenFileDialog();
			this.patternColorsPanel.SuspendLayout();
			((ISupportInitialize)this.shadingSplitContainer).BeginInit();
			this.shadingSplitContainer.Panel1.SuspendLayout();
			this.shadingSplitContainer.Panel2.SuspendLayout();
			this.shadingSplitContainer.SuspendLayout();
			this.shadingGroupBox.SuspendLayout();
			this.variantsGroupBox.SuspendLayout();
			this.tabControl.SuspendLayout();
			this.tabGradient.SuspendLayout();
			this.gradientTable.SuspendLayout();
			this.gradientSamplePanel.SuspendLayout();
			((ISupportInitialize)this.gradientPictureBox).BeginInit();
			this.gradientLayout.SuspendLayout();
			this.transparencyLayout.SuspendLayout();
			this.transparencyGroupBox.SuspendLayout();
			((ISupportInitialize)this.toUpDown).BeginInit();
			((ISupportInitialize)this.fromUpDown).BeginInit();
			this.colorsGroupBox.SuspendLayout();
			this.colorsTable.SuspendLayout();
			this.colorModePanel.SuspendLayout();
			this.selectPanel.SuspendLayout();
			this.presetPanel.SuspendLayout();
			this.darkLightPanel.SuspendLayout();
			this.color2Panel.SuspendLayout();
			this.color1Panel.SuspendLayout();
			this.tabTexture.SuspendLayout();
			this.textureTable.SuspendLayout();
			this.textureLayout.SuspendLayout();
			this.selectTexturePanel.SuspendLayout();
			this.textureSamplePanel.SuspendLayout();
			((ISupportInitialize)this.texturePictureBox).BeginInit();
			this.tabPattern.SuspendLayout();
			this.patternTable.SuspendLayout();
			this.patternSamplePanel.SuspendLayout();
			((ISupportInitialize)this.patternPictureBox).BeginInit();
			this.patternLayout.SuspendLayout();
			this.patternItemsPanel.SuspendLayout();
			this.tabPicture.SuspendLayout();
			this.pictureTable.SuspendLayout();
			this.pictureSamplePanel.SuspendLayout();
			((ISupportInitialize)this.samplePictureBox).BeginInit();
			this.pictureLayout.SuspendLayout();
			this.selectPicturePanel.SuspendLayout();
			((ISupportInitialize)this.largePictureBox).BeginInit();
			this.buttonPanel.SuspendLayout();
			this.SuspendLayout();
			// splitContainer2
			this.patternColorsPanel.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			this.patternColorsPanel.Location = new Point(1, 0);
			this.patternColorsPanel.Margin = new Padding(1, 0, 0, 0);
			this.patternColorsPanel.Name = "splitContainer2";
			this.patternColorsPanel.Controls.Add(this.foregroundColorPicker);
			this.patternColorsPanel.Controls.Add(this.foregroundLabel);
			this.patternColorsPanel.Controls.Add(this.backgroundColorPicker);
			this.patternColorsPanel.Controls.Add(this.backgroundLabel);
			this.patternColorsPanel.Padding = new Padding(5, 0, 0, 0);
			this.patternColorsPanel.Size = new Size(291, 49);
			this.patternColorsPanel.TabIndex = 5;
			// quickClFore
			this.foregroundColorPicker.BackColor = System.Drawing.Color.White;
			this.foregroundColorPicker.Anchor = AnchorStyles.Top | AnchorStyles.Left;
			this.foregroundColorPicker.Location = new Point(3, 23);
			this.foregroundColorPicker.Name = "quickClFore";
			this.foregroundColorPicker.Size = new Size(133, 21);
			this.foregroundColorPicker.TabIndex = 7;
			// lbForegr
			this.foregroundLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left;
			this.foregroundLabel.ImeMode = ImeMode.NoControl;
			this.foregroundLabel.Location = new Point(0, 3);
			this.foregroundLabel.Name = "lbForegr";
			this.foregroundLabel.Size = new Size(138, 20);
			this.foregroundLabel.TabIndex = 6;
			this.foregroundLabel.TextAlign = ContentAlignment.MiddleLeft;
			// quickClBack
			this.backgroundColorPicker.BackColor = System.Drawing.Color.White;
			this.backgroundColorPicker.Anchor = AnchorStyles.Top | AnchorStyles.Left;
			this.backgroundColorPicker.Location = new Point(146, 23);
			this.backgroundColorPicker.Name = "quickClBack";
			this.backgroundColorPicker.Size = new Size(133, 21);
			this.backgroundColorPicker.TabIndex = 9;
			// lbBackgr
			this.backgroundLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left;
			this.backgroundLabel.ImeMode = ImeMode.NoControl;
			this.backgroundLabel.Location = new Point(143, 3);
			this.backgroundLabel.Name = "lbBackgr";
			this.backgroundLabel.Size = new Size(138, 20);
			this.backgroundLabel.TabIndex = 8;
			this.backgroundLabel.TextAlign = ContentAlignment.MiddleLeft;
			// splitContainer1
			this.shadingSplitContainer.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			this.shadingSplitContainer.IsSplitterFixed = true;
			this.shadingSplitContainer.Location = new Point(0, 0);
			this.shadingSplitContainer.Margin = new Padding(0);
			this.shadingSplitContainer.Name = "splitContainer1";
			this.shadingSplitContainer.Panel1.Controls.Add(this.shadingGroupBox);
			this.shadingSplitContainer.Panel2.Controls.Add(this.variantsGroupBox);
			this.shadingSplitContainer.Size = new Size(288, 138);
			this.shadingSplitContainer.SplitterDistance = 144;
			this.shadingSplitContainer.TabIndex = 29;
			// grbShading
			this.shadingGroupBox.Controls.Add(this.centerShadeRadioButton);
			this.shadingGroupBox.Controls.Add(this.cornerShadeRadioButton);
			this.shadingGroupBox.Controls.Add(this.diagonalDownShadeRadioButton);
			this.shadingGroupBox.Controls.Add(this.diagonalUpShadeRadioButton);
			this.shadingGroupBox.Controls.Add(this.verticalShadeRadioButton);
			this.shadingGroupBox.Controls.Add(this.horizontalShadeRadioButton);
			this.shadingGroupBox.Location = new Point(3, 0);
			this.shadingGroupBox.Name = "grbShading";
			this.shadingGroupBox.Padding = new Padding(3);
			this.shadingGroupBox.Size = new Size(142, 138);
			this.shadingGroupBox.TabIndex = 30;
			this.shadingGroupBox.TabStop = false;
			// rdoCenterShade
			this.centerShadeRadioButton.Dock = DockStyle.Top;
			this.centerShadeRadioButton.ImeMode = ImeMode.NoControl;
			this.centerShadeRadioButton.Location = new Point(5, 111);
			this.centerShadeRadioButton.Name = "rdoCenterShade";
			this.centerShadeRadioButton.Size = new Size(134, 19);
			this.centerShadeRadioButton.TabIndex = 36;
			this.centerShadeRadioButton.TabStop = true;
			this.centerShadeRadioButton.UseVisualStyleBackColor = true;
			// rdoCornerShade
			this.cornerShadeRadioButton.Dock = DockStyle.Top;
			this.cornerShadeRadioButton.ImeMode = ImeMode.NoControl;
			this.cornerShadeRadioButton.Location = new Point(5, 92);
			this.cornerShadeRadioButton.Name = "rdoCornerShade";
			this.cornerShadeRadioButton.Size = new Size(134, 19);
			this.cornerShadeRadioButton.TabIndex = 35;
			this.cornerShadeRadioButton.TabStop = true;
			this.cornerShadeRadioButton.UseVisualStyleBackColor = true;
			// rdoDiaDownShade
			this.diagonalDownShadeRadioButton.Dock = DockStyle.Top;
			this.diagonalDownShadeRadioButton.ImeMode = ImeMode.NoControl;
			this.diagonalDownShadeRadioButton.Location = new Point(5, 73);
			this.diagonalDownShadeRadioButton.Name = "rdoDiaDownShade";
			this.diagonalDownShadeRadioButton.Size = new Size(134, 19);
			this.diagonalDownShadeRadioButton.TabIndex = 34;
			this.diagonalDownShadeRadioButton.TabStop = true;
			this.diagonalDownShadeRadioButton.UseVisualStyleBackColor = true;
			// rdoDiaUpShade
			this.diagonalUpShadeRadioButton.Dock = DockStyle.Top;
			this.diagonalUpShadeRadioButton.ImeMode = ImeMode.NoControl;
			this.diagonalUpShadeRadioButton.Location = new Point(5, 54);
			this.diagonalUpShadeRadioButton.Name = "rdoDiaUpShade";
			this.diagonalUpShadeRadioButton.Size = new Size(134, 19);
			this.diagonalUpShadeRadioButton.TabIndex = 33;
			this.diagonalUpShadeRadioButton.TabStop = true;
			this.diagonalUpShadeRadioButton.UseVisualStyleBackColor = true;
			// rdoVerShade
			this.verticalShadeRadioButton.Dock = DockStyle.Top;
			this.verticalShadeRadioButton.ImeMode = ImeMode.NoControl;
			this.verticalShadeRadioButton.Location = new Point(5, 35);
			this.verticalShadeRadioButton.Name = "rdoVerShade";
			this.verticalShadeRadioButton.Size = new Size(134, 19);
			this.verticalShadeRadioButton.TabIndex = 32;
			this.verticalShadeRadioButton.TabStop = true;
			this.verticalShadeRadioButton.UseVisualStyleBackColor = true;
			// rdoHoziShade
			this.horizontalShadeRadioButton.Dock = DockStyle.Top;
			this.horizontalShadeRadioButton.ImeMode = ImeMode.NoControl;
			this.horizontalShadeRadioButton.Location = new Point(5, 16);
			this.horizontalShadeRadioButton.Name = "rdoHoziShade";
			this.horizontalShadeRadioButton.Size = new Size(134, 19);
			this.horizontalShadeRadioButton.TabIndex = 31;
			this.horizontalShadeRadioButton.TabStop = true;
			this.horizontalShadeRadioButton.UseVisualStyleBackColor = true;
			// grbVariants
			this.variantsGroupBox.Controls.Add(this.variantPreview);
			this.variantsGroupBox.Location = new Point(0, 0);
			this.variantsGroupBox.Name = "grbVariants";
			this.variantsGroupBox.Padding = new Padding(3);
			this.variantsGroupBox.Size = new Size(140, 138);
			this.variantsGroupBox.TabIndex = 37;
			this.variantsGroupBox.TabStop = false;
			// previewVariantGradient
			this.variantPreview.ShowGridLines = true;
			this.variantPreview.Dock = DockStyle.Fill;
			this.variantPreview.CurrentIndex = -1;
			this.variantPreview.HoverSelect = false;
			this.variantPreview.CellHeight = 55;
			this.variantPreview.CellWidth = 64;
			this.variantPreview.Location = new Point(3, 16);
			this.variantPreview.Name = "previewVariantGradient";
			this.variantPreview.ColumnCount = 2;
			this.variantPreview.SelectedIndex = -1;
			this.variantPreview.Size = new Size(132, 119);
			this.variantPreview.CellSpacing = 2;
			this.variantPreview.TabIndex = 0;
			// tabControl1
			if (this.isFillEffect)
			{
				this.tabControl.Controls.Add(this.tabGradient);
				this.tabControl.Controls.Add(this.tabTexture);
				this.tabControl.Controls.Add(this.tabPattern);
				this.tabControl.Controls.Add(this.tabPicture);
			}
			else
			{
				this.tabControl.Controls.Add(this.tabPattern);
			}
			this.tabControl.Dock = DockStyle.Fill;
			this.tabControl.Location = new Point(5, 5);
			this.tabControl.Name = "tabControl1";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new Size(374, 390);
			this.tabControl.TabIndex = 0;
			// tabGradient
			this.tabGradient.Controls.Add(this.gradientTable);
			this.tabGradient.Location = new Point(4, 22);
			this.tabGradient.Name = "tabGradient";
			this.tabGradient.Size = new Size(366, 385);
			this.tabGradient.TabIndex = 0;
			this.tabGradient.UseVisualStyleBackColor = true;
			// tblGradient
			this.gradientTable.ColumnCount = 2;
			this.gradientTable.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 80f));
			this.gradientTable.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20f));
			this.gradientTable.Controls.Add(this.gradientSamplePanel, 1, 0);
			this.gradientTable.Controls.Add(this.gradientLayout, 0, 0);
			this.gradientTable.Dock = DockStyle.Fill;
			this.gradientTable.Location = new Point(0, 0);
			this.gradientTable.Name = "tblGradient";
			this.gradientTable.Padding = new Padding(3);
			this.gradientTable.RowCount = 1;
			this.gradientTable.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
			this.gradientTable.Size = new Size(366, 351);
			this.gradientTable.TabIndex = 0;
			// panel1
			this.gradientSamplePanel.Controls.Add(this.gradientPictureBox);
			this.gradientSamplePanel.Controls.Add(this.gradientSampleLabel);
			this.gradientSamplePanel.Dock = DockStyle.Bottom;
			this.gradientSamplePanel.Location = new Point(294, 257);
			this.gradientSamplePanel.Name = "panel1";
			this.gradientSamplePanel.Size = new Size(66, 88);
			this.gradientSamplePanel.TabIndex = 0;
			// pbGradient
			this.gradientPictureBox.BackColor = SystemColors.Control;
			this.gradientPictureBox.BackgroundImageLayout = ImageLayout.Stretch;
			this.gradientPictureBox.BorderStyle = BorderStyle.FixedSingle;
			this.gradientPictureBox.Dock = DockStyle.Fill;
			this.gradientPictureBox.ImeMode = ImeMode.NoControl;
			this.gradientPictureBox.Location = new Point(0, 20);
			this.gradientPictureBox.Name = "pbGradient";
			this.gradientPictureBox.Size = new Size(66, 68);
			this.gradientPictureBox.TabIndex = 1;
			this.gradientPictureBox.TabStop = false;
			// lbSample1
			this.gradientSampleLabel.Dock = DockStyle.Top;
			this.gradientSampleLabel.ImeMode = ImeMode.NoControl;
			this.gradientSampleLabel.Location = new Point(0, 0);
			this.gradientSampleLabel.Name = "lbSample1";
			this.gradientSampleLabel.Size = new Size(66, 20);
			this.gradientSampleLabel.TabIndex = 0;
			this.gradientSampleLabel.TextAlign = ContentAlignment.MiddleLeft;
			// panelGra
			this.gradientLayout.ColumnCount = 1;
			this.gradientLayout.ColumnStyles.Add(new ColumnStyle());
			this.gradientLayout.Controls.Add(this.gradientRotateCheckBox, 0, 3);
			this.gradientLayout.Controls.Add(this.shadingSplitContainer, 0, 2);
			this.gradientLayout.Controls.Add(this.transparencyGroupBox, 0, 1);
			this.gradientLayout.Controls.Add(this.colorsGroupBox, 0, 0);
			this.gradientLayout.Dock = DockStyle.Fill;
			this.gradientLayout.Location = new Point(0, 0);
			this.gradientLayout.Margin = new Padding(0, 0, 0, 0);
			this.gradientLayout.Name = "panelGra";
			this.gradientLayout.RowCount = 4;
			this.gradientLayout.RowStyles.Add(new RowStyle());
			this.gradientLayout.RowStyles.Add(new RowStyle());
			this.gradientLayout.RowStyles.Add(new RowStyle());
			this.gradientLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
			this.gradientLayout.Size = new Size(288, 355);
			this.gradientLayout.TabIndex = 1;
			// cbRotateEffectGra
			this.gradientRotateCheckBox.AutoSize = true;
			this.gradientRotateCheckBox.Checked = true;
			this.gradientRotateCheckBox.CheckState = CheckState.Checked;
			this.gradientRotateCheckBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.gradientRotateCheckBox.ImeMode = ImeMode.NoControl;
			this.gradientRotateCheckBox.Location = new Point(0, 0);
			this.gradientRotateCheckBox.Name = "cbRotateEffectGra";
			this.gradientRotateCheckBox.Margin = new Padding(0);
			this.gradientRotateCheckBox.Size = new Size(288, 14);
			this.gradientRotateCheckBox.TabIndex = 38;
			this.gradientRotateCheckBox.UseVisualStyleBackColor = true;
			// grbTransparentcy
			this.transparencyGroupBox.Controls.Add(this.transparencyLayout);
			this.transparencyGroupBox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			this.transparencyGroupBox.Location = new Point(0, 0);
			this.transparencyGroupBox.Name = "grbTransparentcy";
			this.transparencyGroupBox.Height = 76;
			this.transparencyGroupBox.TabIndex = 22;
			this.transparencyGroupBox.TabStop = false;
			// tblTransparencyLayout
			this.transparencyLayout.ColumnCount = 4;
			this.transparencyLayout.ColumnStyles.Add(new ColumnStyle());
			this.transparencyLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 70f));
			this.transparencyLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 30f));
			this.transparencyLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20f));
			this.transparencyLayout.Controls.Add(this.fromLabel, 0, 0);
			this.transparencyLayout.Controls.Add(this.fromScrollBar, 1, 0);
			this.transparencyLayout.Controls.Add(this.fromUpDown, 2, 0);
			this.transparencyLayout.Controls.Add(this.toLabel, 0, 1);
			this.transparencyLayout.Controls.Add(this.toScrollBar, 1, 1);
			this.transparencyLayout.Controls.Add(this.toUpDown, 2, 1);
			this.transparencyLayout.Dock = DockStyle.Fill;
			this.transparencyLayout.Name = "tblTransparencyLayout";
			this.transparencyLayout.RowCount = 3;
			this.transparencyLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 50f));
			this.transparencyLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 50f));
			this.transparencyLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 4f));
			// updownTo
			this.toUpDown.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			this.toUpDown.Increment = new decimal(2);
			this.toUpDown.Name = "updownTo";
			this.toUpDown.TabIndex = 27;
			// hscTo
			this.toScrollBar.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			this.toScrollBar.ImeMode = ImeMode.NoControl;
			this.toScrollBar.LargeChange = 20;
			this.toScrollBar.Maximum = 119;
			this.toScrollBar.Name = "hscTo";
			this.toScrollBar.SmallChange = 2;
			this.toScrollBar.TabIndex = 28;
			// lbTo
			this.toLabel.Anchor = AnchorStyles.Left;
			this.toLabel.AutoSize = true;
			this.toLabel.ImeMode = ImeMode.NoControl;
			this.toLabel.Name = "lbTo";
			this.toLabel.TabIndex = 26;
			this.toLabel.TextAlign = ContentAlignment.MiddleLeft;
			// updownFrom
			this.fromUpDown.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			this.fromUpDown.Increment = new decimal(2);
			this.fromUpDown.Name = "updownFrom";
			this.fromUpDown.TabIndex = 24;
			// hscFrom
			this.fromScrollBar.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			this.fromScrollBar.ImeMode = ImeMode.NoControl;
			this.fromScrollBar.LargeChange = 20;
			this.fromScrollBar.Maximum = 119;
			this.fromScrollBar.Name = "hscFrom";
			this.fromScrollBar.SmallChange = 2;
			this.fromScrollBar.TabIndex = 25;
			// lbFrom
			this.fromLabel.Anchor = AnchorStyles.Left;
			this.fromLabel.AutoSize = true;
			this.fromLabel.ImeMode = ImeMode.NoControl;
			this.fromLabel.Name = "lbFrom";
			this.fromLabel.TabIndex = 23;
			this.fromLabel.TextAlign = ContentAlignment.MiddleLeft;
			// grbColors
			this.colorsGroupBox.Controls.Add(this.colorsTable);
			this.colorsGroupBox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			this.colorsGroupBox.Location = new Point(0, 0);
			this.colorsGroupBox.Name = "grbColors";
			this.colorsGroupBox.Size = new Size(288, 109);
			this.colorsGroupBox.TabIndex = 2;
			this.colorsGroupBox.TabStop = false;
			// tableLayoutPanel3
			this.colorsTable.ColumnCount = 2;
			this.colorsTable.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
			this.colorsTable.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
			this.colorsTable.Controls.Add(this.colorModePanel, 0, 0);
			this.colorsTable.Controls.Add(this.selectPanel, 1, 0);
			this.colorsTable.Location = new Point(3, 16);
			this.colorsTable.Name = "tableLayoutPanel3";
			this.colorsTable.RowCount = 1;
			this.colorsTable.RowStyles.Add(new RowStyle(SizeType.Percent, 50f));
			this.colorsTable.Size = new Size(282, 90);
			this.colorsTable.TabIndex = 3;
			// panel8
			this.colorModePanel.Controls.Add(this.presetRadioButton);
			this.colorModePanel.Controls.Add(this.twoColorRadioButton);
			this.colorModePanel.Controls.Add(this.oneColorRadioButton);
			this.colorModePanel.Dock = DockStyle.Fill;
			this.colorModePanel.Location = new Point(3, 3);
			this.colorModePanel.Name = "panel8";
			this.colorModePanel.Padding = new Padding(2);
			this.colorModePanel.Size = new Size(135, 84);
			this.colorModePanel.TabIndex = 4;
			// rdoPreset
			this.presetRadioButton.Dock = DockStyle.Top;
			this.presetRadioButton.ImeMode = ImeMode.NoControl;
			this.presetRadioButton.Location = new Point(2, 42);
			this.presetRadioButton.Name = "rdoPreset";
			this.presetRadioButton.Size = new Size(131, 20);
			this.presetRadioButton.TabIndex = 7;
			this.presetRadioButton.TabStop = true;
			this.presetRadioButton.UseVisualStyleBackColor = true;
			// rdo2Color
			this.twoColorRadioButton.Dock = DockStyle.Top;
			this.twoColorRadioButton.ImeMode = ImeMode.NoControl;
			this.twoColorRadioButton.Location = new Point(2, 22);
			this.twoColorRadioButton.Name = "rdo2Color";
			this.twoColorRadioButton.Size = new Size(131, 20);
			this.twoColorRadioButton.TabIndex = 6;
			this.twoColorRadioButton.TabStop = true;
			this.twoColorRadioButton.UseVisualStyleBackColor = true;
			// rdo1Color
			this.oneColorRadioButton.Dock = DockStyle.Top;
			this.oneColorRadioButton.ImeMode = ImeMode.NoControl;
			this.oneColorRadioButton.Location = new Point(2, 2);
			this.oneColorRadioButton.Name = "rdo1Color";
			this.oneColorRadioButton.Size = new Size(131, 20);
			this.oneColorRadioButton.TabIndex = 5;
			this.oneColorRadioButton.TabStop = true;
			this.oneColorRadioButton.UseVisualStyleBackColor = true;
			// pnSelect
			this.selectPanel.Controls.Add(this.presetPanel);
			this.selectPanel.Controls.Add(this.darkLightPanel);
			this.selectPanel.Controls.Add(this.color2Panel);
			this.selectPanel.Controls.Add(this.color1Panel);
			this.selectPanel.Dock = DockStyle.Fill;
			this.selectPanel.Location = new Point(144, 0);
			this.selectPanel.Margin = new Padding(3, 0, 3, 0);
			this.selectPanel.Name = "pnSelect";
			this.selectPanel.Size = new Size(135, 90);
			this.selectPanel.TabIndex = 8;
			// pnPreset
			this.presetPanel.Controls.Add(this.presetComboBox);
			this.presetPanel.Controls.Add(this.presetLabel);
			this.presetPanel.Dock = DockStyle.Top;
			this.presetPanel.Location = new Point(0, 120);
			this.presetPanel.Name = "pnPreset";
			this.presetPanel.Padding = new Padding(1);
			this.presetPanel.Size = new Size(135, 45);
			this.presetPanel.TabIndex = 15;
			this.presetPanel.Visible = false;
			// cboPreset
			this.presetComboBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.presetComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			this.presetComboBox.DropDownHeight = PresetDropDownHeight;
			this.presetComboBox.FormattingEnabled = true;
			this.presetComboBox.IntegralHeight = false;
			this.presetComboBox.Location = new Point(4, 20);
			this.presetComboBox.MaxDropDownItems = 6;
			this.presetComboBox.Name = "cboPreset";
			this.presetComboBox.Size = new Size(127, 21);
			this.presetComboBox.TabIndex = 17;
			// lbPreset
			this.presetLabel.Dock = DockStyle.Top;
			this.presetLabel.ImeMode = ImeMode.NoControl;
			this.presetLabel.Location = new Point(1, 1);
			this.presetLabel.Name = "lbPreset";
			this.presetLabel.Size = new Size(133, 19);
			this.presetLabel.TabIndex = 16;
			this.presetLabel.TextAlign = ContentAlignment.MiddleLeft;
			// pnDarkAlp
			this.darkLightPanel.Controls.Add(this.darkLabel);
			this.darkLightPanel.Controls.Add(this.lightLabel);
			this.darkLightPanel.Controls.Add(this.darkLightScrollBar);
			this.darkLightPanel.Dock = DockStyle.Top;
			this.darkLightPanel.Location = new Point(0, PresetDropDownHeight);
			this.darkLightPanel.Name = "pnDarkAlp";
			this.darkLightPanel.Padding = new Padding(1);
			this.darkLightPanel.Size = new Size(135, 42);
			this.darkLightPanel.TabIndex = 18;
			this.darkLightPanel.Visible = false;
			// lbDark
			this.darkLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left;
			this.darkLabel.ImeMode = ImeMode.NoControl;
			this.darkLabel.Location = new Point(1, 1);
			this.darkLabel.Name = "lbDark";
			this.darkLabel.Size = new Size(66, 20);
			this.darkLabel.TabIndex = 19;
			this.darkLabel.TextAlign = ContentAlignment.MiddleLeft;
			// lbLight
			this.lightLabel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.lightLabel.ImeMode = ImeMode.NoControl;
			this.lightLabel.Location = new Point(68, 1);
			this.lightLabel.Name = "lbLight";
			this.lightLabel.Size = new Size(66, 20);
			this.lightLabel.TabIndex = 20;
			this.lightLabel.TextAlign = ContentAlignment.MiddleRight;
			// hscDark
			this.darkLightScrollBar.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.darkLightScrollBar.ImeMode = ImeMode.NoControl;
			this.darkLightScrollBar.LargeChange = 20;
			this.darkLightScrollBar.Location = new Point(4, 21);
			this.darkLightScrollBar.Maximum = 119;
			this.darkLightScrollBar.Value = 19;
			this.darkLightScrollBar.Name = "hscDark";
			this.darkLightScrollBar.Size = new Size(127, 20);
			this.darkLightScrollBar.SmallChange = 5;
			this.darkLightScrollBar.TabIndex = 21;
			this.darkLightScrollBar.TabStop = true;
			// pnCl2
			this.color2Panel.Controls.Add(this.color2Picker);
			this.color2Panel.Controls.Add(this.color2Label);
			this.color2Panel.Dock = DockStyle.Top;
			this.color2Panel.Location = new Point(0, 40);
			this.color2Panel.Name = "pnCl2";
			this.color2Panel.Padding = new Padding(1);
			this.color2Panel.Size = new Size(135, 40);
			this.color2Panel.TabIndex = 12;
			this.color2Panel.Visible = false;
			// quickCl2
			this.color2Picker.BackColor = System.Drawing.Color.White;
			this.color2Picker.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.color2Picker.Location = new Point(4, 18);
			this.color2Picker.Name = "quickCl2";
			this.color2Picker.Size = new Size(110, 21);
			this.color2Picker.TabIndex = 14;
			// lbColor2
			this.color2Label.Dock = DockStyle.Top;
			this.color2Label.ImeMode = ImeMode.NoControl;
			this.color2Label.Location = new Point(1, 1);
			this.color2Label.Name = "lbColor2";
			this.color2Label.Size = new Size(133, 15);
			this.color2Label.TabIndex = 13;
			this.color2Label.TextAlign = ContentAlignment.MiddleLeft;
			// pnCl1
			this.color1Panel.Controls.Add(this.color1Picker);
			this.color1Panel.Controls.Add(this.color1Label);
			this.color1Panel.Dock = DockStyle.Top;
			this.color1Panel.Location = new Point(0, 0);
			this.color1Panel.Name = "pnCl1";
			this.color1Panel.Padding = new Padding(1);
			this.color1Panel.Size = new Size(135, 40);
			this.color1Panel.TabIndex = 9;
			this.color1Panel.Visible = false;
			// quickCl1
			this.color1Picker.BackColor = System.Drawing.Color.White;
			this.color1Picker.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.color1Picker.Location = new Point(4, 18);
			this.color1Picker.Name = "quickCl1";
			this.color1Picker.Size = new Size(110, 21);
			this.color1Picker.TabIndex = 11;
			// lbColor1
			this.color1Label.Dock = DockStyle.Top;
			this.color1Label.ImeMode = ImeMode.NoControl;
			this.color1Label.Location = new Point(1, 1);
			this.color1Label.Name = "lbColor1";
			this.color1Label.Size = new Size(133, 15);
			this.color1Label.TabIndex = 10;
			this.color1Label.TextAlign = ContentAlignment.MiddleLeft;
			// tabTexture
			this.tabTexture.Controls.Add(this.textureTable);
			this.tabTexture.Location = new Point(4, 22);
			this.tabTexture.Margin = new Padding(5);
			this.tabTexture.Name = "tabTexture";
			this.tabTexture.Size = new Size(366, 351);
			this.tabTexture.TabIndex = 1;
			this.tabTexture.UseVisualStyleBackColor = true;
			// tblTexture
			this.textureTable.ColumnCount = 2;
			this.textureTable.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 80f));
			this.textureTable.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20f));
			this.textureTable.Controls.Add(this.textureLayout, 0, 0);
			this.textureTable.Controls.Add(this.textureSamplePanel, 1, 0);
			this.textureTable.Dock = DockStyle.Fill;
			this.textureTable.Location = new Point(0, 0);
			this.textureTable.Name = "tblTexture";
			this.textureTable.Padding = new Padding(3);
			this.textureTable.RowCount = 1;
			this.textureTable.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
			this.textureTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 345f));
			this.textureTable.Size = new Size(366, 351);
			this.textureTable.TabIndex = 1;
			// panelTexture
			this.textureLayout.ColumnCount = 1;
			this.textureLayout.ColumnStyles.Add(new ColumnStyle());
			this.textureLayout.Controls.Add(this.textureRotateCheckBox, 0, 4);
			this.textureLayout.Controls.Add(this.selectTexturePanel, 0, 3);
			this.textureLayout.Controls.Add(this.textureNameLabel, 0, 2);
			this.textureLayout.Controls.Add(this.texturePanel, 0, 1);
			this.textureLayout.Controls.Add(this.textureLabel, 0, 0);
			this.textureLayout.Dock = DockStyle.Fill;
			this.textureLayout.Location = new Point(0, 0);
			this.textureLayout.Margin = new Padding(0);
			this.textureLayout.Name = "panelTexture";
			this.textureLayout.RowCount = 5;
			this.textureLayout.RowStyles.Add(new RowStyle());
			this.textureLayout.RowStyles.Add(new RowStyle());
			this.textureLayout.RowStyles.Add(new RowStyle());
			this.textureLayout.RowStyles.Add(new RowStyle());
			this.textureLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
			this.textureLayout.Size = new Size(292, 355);
			this.textureLayout.TabIndex = 0;
			// cbRotateFilltxt
			this.textureRotateCheckBox.AutoSize = true;
			this.textureRotateCheckBox.Checked = true;
			this.textureRotateCheckBox.CheckState = CheckState.Checked;
			this.textureRotateCheckBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.textureRotateCheckBox.ImeMode = ImeMode.NoControl;
			this.textureRotateCheckBox.Location = new Point(4, 323);
			this.textureRotateCheckBox.Margin = new Padding(4, 0, 0, 0);
			this.textureRotateCheckBox.Name = "cbRotateFilltxt";
			this.textureRotateCheckBox.Size = new Size(288, 14);
			this.textureRotateCheckBox.TabIndex = 3;
			this.textureRotateCheckBox.UseVisualStyleBackColor = true;
			// panel13
			this.selectTexturePanel.Controls.Add(this.selectTextureButton);
			this.selectTexturePanel.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			this.selectTexturePanel.Location = new Point(0, 5);
			this.selectTexturePanel.Margin = new Padding(0, 5, 0, 0);
			this.selectTexturePanel.Name = "panel13";
			this.selectTexturePanel.Size = new Size(292, 25);
			this.selectTexturePanel.TabIndex = 4;
			// btnSelectTexture
			this.selectTextureButton.Anchor = AnchorStyles.Right;
			this.selectTextureButton.AutoSize = true;
			this.selectTextureButton.ImeMode = ImeMode.NoControl;
			this.selectTextureButton.Location = new Point(173, 0);
			this.selectTextureButton.Name = "btnSelectTexture";
			this.selectTextureButton.Size = new Size(105, 25);
			this.selectTextureButton.TabIndex = 2;
			this.selectTextureButton.UseVisualStyleBackColor = true;
			// lbTextureName
			this.textureNameLabel.BorderStyle = BorderStyle.FixedSingle;
			this.textureNameLabel.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			this.textureNameLabel.ImeMode = ImeMode.NoControl;
			this.textureNameLabel.Location = new Point(4, 5);
			this.textureNameLabel.Margin = new Padding(4, 5, 0, 0);
			this.textureNameLabel.Name = "lbTextureName";
			this.textureNameLabel.Size = new Size(288, 20);
			this.textureNameLabel.TabIndex = 2;
			this.textureNameLabel.TextAlign = ContentAlignment.MiddleCenter;
			// pnTexture
			this.texturePanel.BorderStyle = BorderStyle.FixedSingle;
			this.texturePanel.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			this.texturePanel.Enabled = false;
			this.texturePanel.Location = new Point(4, 0);
			this.texturePanel.Margin = new Padding(4, 0, 0, 0);
			this.texturePanel.Name = "pnTexture";
			this.texturePanel.Padding = new Padding(2);
			this.texturePanel.Size = new Size(288, 229);
			this.texturePanel.TabIndex = 1;
			// lbTexture
			this.textureLabel.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			this.textureLabel.ImeMode = ImeMode.NoControl;
			this.textureLabel.Location = new Point(0, 0);
			this.textureLabel.Margin = new Padding(0);
			this.textureLabel.Name = "lbTexture";
			this.textureLabel.Size = new Size(292, 20);
			this.textureLabel.TabIndex = 0;
			this.textureLabel.TextAlign = ContentAlignment.MiddleLeft;
			// panel2
			this.textureSamplePanel.Controls.Add(this.texturePictureBox);
			this.textureSamplePanel.Controls.Add(this.textureSampleLabel);
			this.textureSamplePanel.Dock = DockStyle.Bottom;
			this.textureSamplePanel.Location = new Point(294, 257);
			this.textureSamplePanel.Name = "panel2";
			this.textureSamplePanel.Size = new Size(66, 88);
			this.textureSamplePanel.TabIndex = 0;
			// pbTexture
			this.texturePictureBox.BackColor = SystemColors.Control;
			this.texturePictureBox.BorderStyle = BorderStyle.FixedSingle;
			this.texturePictureBox.Dock = DockStyle.Fill;
			this.texturePictureBox.ImeMode = ImeMode.NoControl;
			this.texturePictureBox.Location = new Point(0, 20);
			this.texturePictureBox.Name = "pbTexture";
			this.texturePictureBox.Size = new Size(66, 68);
			this.texturePictureBox.SizeMode = PictureBoxSizeMode.CenterImage;
			this.texturePictureBox.TabIndex = 1;
			this.texturePictureBox.TabStop = false;
			// lbSample2
			this.textureSampleLabel.Dock = DockStyle.Top;
			this.textureSampleLabel.ImeMode = ImeMode.NoControl;
			this.textureSampleLabel.Location = new Point(0, 0);
			this.textureSampleLabel.Name = "lbSample2";
			this.textureSampleLabel.Size = new Size(66, 20);
			this.textureSampleLabel.TabIndex = 0;
			this.textureSampleLabel.TextAlign = ContentAlignment.MiddleLeft;
			// tabPattern
			this.tabPattern.Controls.Add(this.patternTable);
			this.tabPattern.Location = new Point(4, 22);
			this.tabPattern.Name = "tabPattern";
			this.tabPattern.Size = new Size(366, 351);
			this.tabPattern.TabIndex = 2;
			this.tabPattern.UseVisualStyleBackColor = true;
			// tblPattern
			this.patternTable.ColumnCount = 2;
			this.patternTable.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 80f));
			this.patternTable.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20f));
			this.patternTable.Controls.Add(this.patternSamplePanel, 1, 0);
			this.patternTable.Controls.Add(this.patternLayout, 0, 0);
			this.patternTable.Dock = DockStyle.Fill;
			this.patternTable.Location = new Point(0, 0);
			this.patternTable.Name = "tblPattern";
			this.patternTable.Padding = new Padding(3);
			this.patternTable.RowCount = 1;
			this.patternTable.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
			this.patternTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 345f));
			this.patternTable.Size = new Size(366, 351);
			this.patternTable.TabIndex = 1;
			// panel3
			this.patternSamplePanel.Controls.Add(this.patternPictureBox);
			this.patternSamplePanel.Controls.Add(this.patternSampleLabel);
			this.patternSamplePanel.Dock = DockStyle.Bottom;
			this.patternSamplePanel.Location = new Point(294, 257);
			this.patternSamplePanel.Name = "panel3";
			this.patternSamplePanel.Size = new Size(66, 88);
			this.patternSamplePanel.TabIndex = 0;
			// pbPattern
			this.patternPictureBox.BackColor = SystemColors.Control;
			this.patternPictureBox.BorderStyle = BorderStyle.FixedSingle;
			this.patternPictureBox.Dock = DockStyle.Fill;
			this.patternPictureBox.ImeMode = ImeMode.NoControl;
			this.patternPictureBox.Location = new Point(0, 20);
			this.patternPictureBox.Name = "pbPattern";
			this.patternPictureBox.Size = new Size(66, 68);
			this.patternPictureBox.TabIndex = 1;
			this.patternPictureBox.TabStop = false;
			// lbSample3
			this.patternSampleLabel.Dock = DockStyle.Top;
			this.patternSampleLabel.ImeMode = ImeMode.NoControl;
			this.patternSampleLabel.Location = new Point(0, 0);
			this.patternSampleLabel.Name = "lbSample3";
			this.patternSampleLabel.Size = new Size(66, 20);
			this.patternSampleLabel.TabIndex = 0;
			this.patternSampleLabel.TextAlign = ContentAlignment.MiddleLeft;
			// panelTexture (pattern)
			this.patternLayout.ColumnCount = 1;
			this.patternLayout.ColumnStyles.Add(new ColumnStyle());
			this.patternLayout.Controls.Add(this.patternRotateCheckBox, 0, 4);
			this.patternLayout.Controls.Add(this.patternColorsPanel, 0, 3);
			this.patternLayout.Controls.Add(this.patternNamePanel, 0, 2);
			this.patternLayout.Controls.Add(this.patternItemsPanel, 0, 1);
			this.patternLayout.Controls.Add(this.patternLabel, 0, 0);
			this.patternLayout.Dock = DockStyle.Fill;
			this.patternLayout.Location = new Point(0, 0);
			this.patternLayout.Margin = new Padding(0);
			this.patternLayout.Name = "panelTexture";
			this.patternLayout.RowCount = 5;
			this.patternLayout.RowStyles.Add(new RowStyle());
			this.patternLayout.RowStyles.Add(new RowStyle());
			this.patternLayout.RowStyles.Add(new RowStyle());
			this.patternLayout.RowStyles.Add(new RowStyle());
			this.patternLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
			this.patternLayout.Size = new Size(292, 355);
			this.patternLayout.TabIndex = 0;
			// panel15
			this.patternNamePanel.Controls.Add(this.patternNameLabel);
			this.patternNamePanel.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			this.patternNamePanel.Location = new Point(0, 187);
			this.patternNamePanel.Margin = new Padding(0);
			this.patternNamePanel.Name = "panel15";
			this.patternNamePanel.Padding = new Padding(4, 0, 0, 0);
			this.patternNamePanel.Size = new Size(292, 23);
			this.patternNamePanel.TabIndex = 4;
			// lbPatternName
			this.patternNameLabel.BorderStyle = BorderStyle.FixedSingle;
			this.patternNameLabel.Dock = DockStyle.Fill;
			this.patternNameLabel.ImeMode = ImeMode.NoControl;
			this.patternNameLabel.Location = new Point(2, 187);
			this.patternNameLabel.Name = "lbPatternName";
			this.patternNameLabel.Size = new Size(270, 23);
			this.patternNameLabel.TabIndex = 2;
			this.patternNameLabel.TextAlign = ContentAlignment.MiddleCenter;
			// panel9
			this.patternItemsPanel.Controls.Add(this.patternPreview);
			this.patternItemsPanel.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			this.patternItemsPanel.Location = new Point(0, 22);
			this.patternItemsPanel.Margin = new Padding(0);
			this.patternItemsPanel.Name = "panel9";
			this.patternItemsPanel.Padding = new Padding(4, 0, 0, 0);
			this.patternItemsPanel.Size = new Size(292, 150);
			this.patternItemsPanel.TabIndex = 2;
			// previewPatternItems
			this.patternPreview.ShowGridLines = true;
			this.patternPreview.Dock = DockStyle.Fill;
			this.patternPreview.CurrentIndex = -1;
			this.patternPreview.HoverSelect = false;
			this.patternPreview.CellHeight = 22;
			this.patternPreview.CellWidth = 30;
			this.patternPreview.Location = new Point(4, 0);
			this.patternPreview.Name = "previewPatternItems";
			this.patternPreview.ColumnCount = 8;
			this.patternPreview.TabIndex = 3;
			this.patternPreview.SelectedIndex = -1;
			this.patternPreview.Size = new Size(288, 150);
			this.patternPreview.CellSpacing = 2;
			this.patternPreview.TabIndex = 0;
			// checkBox2
			this.patternRotateCheckBox.AutoSize = true;
			this.patternRotateCheckBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.patternRotateCheckBox.Enabled = false;
			this.patternRotateCheckBox.ImeMode = ImeMode.NoControl;
			this.patternRotateCheckBox.Location = new Point(4, 323);
			this.patternRotateCheckBox.Margin = new Padding(4, 0, 0, 0);
			this.patternRotateCheckBox.Name = "checkBox2";
			this.patternRotateCheckBox.Size = new Size(288, 14);
			this.patternRotateCheckBox.TabIndex = 10;
			this.patternRotateCheckBox.UseVisualStyleBackColor = true;
			// lbPattern
			this.patternLabel.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			this.patternLabel.ImeMode = ImeMode.NoControl;
			this.patternLabel.Location = new Point(0, 0);
			this.patternLabel.Margin = new Padding(0);
			this.patternLabel.Name = "lbPattern";
			this.patternLabel.Size = new Size(292, 20);
			this.patternLabel.TabIndex = 1;
			this.patternLabel.TextAlign = ContentAlignment.MiddleLeft;
			// tabPicture
			this.tabPicture.Controls.Add(this.pictureTable);
			this.tabPicture.Location = new Point(4, 22);
			this.tabPicture.Name = "tabPicture";
			this.tabPicture.Size = new Size(366, 351);
			this.tabPicture.TabIndex = 3;
			this.tabPicture.UseVisualStyleBackColor = true;
			// tblPicture
			this.pictureTable.ColumnCount = 2;
			this.pictureTable.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 80f));
			this.pictureTable.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20f));
			this.pictureTable.Controls.Add(this.pictureSamplePanel, 1, 0);
			this.pictureTable.Controls.Add(this.pictureLayout, 0, 0);
			this.pictureTable.Dock = DockStyle.Fill;
			this.pictureTable.Location = new Point(0, 0);
			this.pictureTable.Name = "tblPicture";
			this.pictureTable.Padding = new Padding(3);
			this.pictureTable.RowCount = 1;
			this.pictureTable.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
			this.pictureTable.Size = new Size(366, 351);
			this.pictureTable.TabIndex = 1;
			// panel4
			this.pictureSamplePanel.Controls.Add(this.samplePictureBox);
			this.pictureSamplePanel.Controls.Add(this.pictureSampleLabel);
			this.pictureSamplePanel.Dock = DockStyle.Bottom;
			this.pictureSamplePanel.Location = new Point(294, 257);
			this.pictureSamplePanel.Name = "panel4";
			this.pictureSamplePanel.Size = new Size(66, 88);
			this.pictureSamplePanel.TabIndex = 0;
			// pbPicture
			this.samplePictureBox.BackColor = SystemColors.Control;
			this.samplePictureBox.BorderStyle = BorderStyle.FixedSingle;
			this.samplePictureBox.Dock = DockStyle.Fill;
			this.samplePictureBox.ImeMode = ImeMode.NoControl;
			this.samplePictureBox.Location = new Point(0, 20);
			this.samplePictureBox.Name = "pbPicture";
			this.samplePictureBox.Size = new Size(66, 68);
			this.samplePictureBox.TabIndex = 1;
			this.samplePictureBox.TabStop = false;
			// lbSample4
			this.pictureSampleLabel.Dock = DockStyle.Top;
			this.pictureSampleLabel.ImeMode = ImeMode.NoControl;
			this.pictureSampleLabel.Location = new Point(0, 0);
			this.pictureSampleLabel.Name = "lbSample4";
			this.pictureSampleLabel.Size = new Size(66, 20);
			this.pictureSampleLabel.TabIndex = 0;
			this.pictureSampleLabel.TextAlign = ContentAlignment.MiddleLeft;
			// panelTexture (picture)
			this.pictureLayout.ColumnCount = 1;
			this.pictureLayout.ColumnStyles.Add(new ColumnStyle());
			this.pictureLayout.Controls.Add(this.pictureRotateCheckBox, 0, 5);
			this.pictureLayout.Controls.Add(this.lockPictureRatioCheckBox, 0, 4);
			this.pictureLayout.Controls.Add(this.selectPicturePanel, 0, 3);
			this.pictureLayout.Controls.Add(this.pictureNameLabel, 0, 2);
			this.pictureLayout.Controls.Add(this.largePictureBox, 0, 1);
			this.pictureLayout.Controls.Add(this.pictureLabel, 0, 0);
			this.pictureLayout.Dock = DockStyle.Fill;
			this.pictureLayout.Location = new Point(0, 0);
			this.pictureLayout.Margin = new Padding(0);
			this.pictureLayout.Name = "panelTexture";
			this.pictureLayout.RowCount = 6;
			this.pictureLayout.RowStyles.Add(new RowStyle());
			this.pictureLayout.RowStyles.Add(new RowStyle());
			this.pictureLayout.RowStyles.Add(new RowStyle());
			this.pictureLayout.RowStyles.Add(new RowStyle());
			this.pictureLayout.RowStyles.Add(new RowStyle());
			this.pictureLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
			this.pictureLayout.Size = new Size(292, 355);
			this.pictureLayout.TabIndex = 0;
			// cbRotateFillPic
			this.pictureRotateCheckBox.AutoSize = true;
			this.pictureRotateCheckBox.Checked = true;
			this.pictureRotateCheckBox.CheckState = CheckState.Checked;
			this.pictureRotateCheckBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.pictureRotateCheckBox.ImeMode = ImeMode.NoControl;
			this.pictureRotateCheckBox.Location = new Point(4, 323);
			this.pictureRotateCheckBox.Margin = new Padding(4, 0, 0, 0);
			this.pictureRotateCheckBox.Name = "cbRotateFillPic";
			this.pictureRotateCheckBox.Size = new Size(288, 14);
			this.pictureRotateCheckBox.TabIndex = 9;
			this.pictureRotateCheckBox.UseVisualStyleBackColor = true;
			// cbLockPicRatio
			this.lockPictureRatioCheckBox.AutoSize = true;
			this.lockPictureRatioCheckBox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			this.lockPictureRatioCheckBox.ImeMode = ImeMode.NoControl;
			this.lockPictureRatioCheckBox.Location = new Point(4, 0);
			this.lockPictureRatioCheckBox.Margin = new Padding(4, 0, 0, 0);
			this.lockPictureRatioCheckBox.Name = "cbLockPicRatio";
			this.lockPictureRatioCheckBox.Size = new Size(288, 14);
			this.lockPictureRatioCheckBox.TabIndex = 8;
			this.lockPictureRatioCheckBox.UseVisualStyleBackColor = true;
			// panel11
			this.selectPicturePanel.Controls.Add(this.selectPictureButton);
			this.selectPicturePanel.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			this.selectPicturePanel.Location = new Point(0, 5);
			this.selectPicturePanel.Margin = new Padding(0, 5, 0, 0);
			this.selectPicturePanel.Name = "panel11";
			this.selectPicturePanel.Size = new Size(292, 25);
			this.selectPicturePanel.TabIndex = 4;
			// btnSelectPic
			this.selectPictureButton.Dock = DockStyle.Right;
			this.selectPictureButton.ImeMode = ImeMode.NoControl;
			this.selectPictureButton.Location = new Point(171, 0);
			this.selectPictureButton.Name = "btnSelectPic";
			this.selectPictureButton.Size = new Size(105, 25);
			this.selectPictureButton.TabIndex = 0;
			this.selectPictureButton.UseVisualStyleBackColor = true;
			// lbPicName
			this.pictureNameLabel.BorderStyle = BorderStyle.FixedSingle;
			this.pictureNameLabel.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			this.pictureNameLabel.ImeMode = ImeMode.NoControl;
			this.pictureNameLabel.Location = new Point(4, 5);
			this.pictureNameLabel.Margin = new Padding(4, 5, 0, 0);
			this.pictureNameLabel.Name = "lbPicName";
			this.pictureNameLabel.Size = new Size(288, 20);
			this.pictureNameLabel.TabIndex = 2;
			this.pictureNameLabel.TextAlign = ContentAlignment.MiddleCenter;
			// pbPictureBig
			this.largePictureBox.BackgroundImageLayout = ImageLayout.Center;
			this.largePictureBox.BorderStyle = BorderStyle.FixedSingle;
			this.largePictureBox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			this.largePictureBox.ImeMode = ImeMode.NoControl;
			this.largePictureBox.Location = new Point(4, 0);
			this.largePictureBox.Margin = new Padding(4, 0, 0, 0);
			this.largePictureBox.Name = "pbPictureBig";
			this.largePictureBox.Size = new Size(288, 157);
			this.largePictureBox.TabIndex = 0;
			this.largePictureBox.TabStop = false;
			// lbPicture
			this.pictureLabel.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			this.pictureLabel.ImeMode = ImeMode.NoControl;
			this.pictureLabel.Location = new Point(0, 0);
			this.pictureLabel.Margin = new Padding(0);
			this.pictureLabel.Name = "lbPicture";
			this.pictureLabel.Size = new Size(292, 20);
			this.pictureLabel.TabIndex = 0;
			this.pictureLabel.TextAlign = ContentAlignment.MiddleLeft;
			// pnButton
			this.buttonPanel.Controls.Add(this.percentSymbolLabel);
			this.buttonPanel.Controls.Add(this.okButton);
			this.buttonPanel.Controls.Add(this.cancelButton);
			this.buttonPanel.Dock = DockStyle.Bottom;
			this.buttonPanel.Location = new Point(5, 387);
			this.buttonPanel.Name = "pnButton";
			this.buttonPanel.Size = new Size(374, 42);
			this.buttonPanel.TabIndex = 1;
			// percentSymbol
			this.percentSymbolLabel.AutoSize = true;
			this.percentSymbolLabel.ImeMode = ImeMode.NoControl;
			this.percentSymbolLabel.Location = new Point(15, 16);
			this.percentSymbolLabel.Name = "percentSymbol";
			this.percentSymbolLabel.Size = new Size(0, 13);
			this.percentSymbolLabel.TabIndex = 11;
			this.percentSymbolLabel.Visible = false;
			// btnOK
			this.okButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.okButton.ImeMode = ImeMode.NoControl;
			this.okButton.Location = new Point(209, 10);
			this.okButton.Name = "btnOK";
			this.okButton.Size = new Size(78, 24);
			this.okButton.TabIndex = 9;
			this.okButton.UseVisualStyleBackColor = true;
			// btnCancel
			this.cancelButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.cancelButton.DialogResult = DialogResult.Cancel;
			this.cancelButton.ImeMode = ImeMode.NoControl;
			this.cancelButton.Location = new Point(293, 10);
			this.cancelButton.Name = "btnCancel";
			this.cancelButton.Size = new Size(78, 24);
			this.cancelButton.TabIndex = 10;
			this.cancelButton.UseVisualStyleBackColor = true;
			// openFileDialog1
			this.openFileDialog.Filter = componentResources.GetString("openFileDialog1.Filter");
			// FillEffectForm
			this.AcceptButton = this.okButton;
			this.AutoScaleDimensions = new SizeF(96f, 96f);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new Size(390, 440);
			this.Controls.Add(this.tabControl);
			this.Controls.Add(this.buttonPanel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FillEffectForm";
			this.Padding = new Padding(5, 10, 5, 0);
			this.ShowIcon = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.patternColorsPanel.ResumeLayout(false);
			this.shadingSplitContainer.Panel1.ResumeLayout(false);
			this.shadingSplitContainer.Panel2.ResumeLayout(false);
			((ISupportInitialize)this.shadingSplitContainer).EndInit();
			this.shadingSplitContainer.ResumeLayout(false);
			this.shadingGroupBox.ResumeLayout(false);
			this.variantsGroupBox.ResumeLayout(false);
			this.tabControl.ResumeLayout(false);
			this.tabGradient.ResumeLayout(false);
			this.gradientTable.ResumeLayout(false);
			this.gradientSamplePanel.ResumeLayout(false);
			((ISupportInitialize)this.gradientPictureBox).EndInit();
			this.gradientLayout.ResumeLayout(false);
			this.gradientLayout.PerformLayout();
			this.transparencyLayout.ResumeLayout(false);
			this.transparencyLayout.PerformLayout();
			this.transparencyGroupBox.ResumeLayout(false);
			this.transparencyGroupBox.PerformLayout();
			((ISupportInitialize)this.toUpDown).EndInit();
			((ISupportInitialize)this.fromUpDown).EndInit();
			this.colorsGroupBox.ResumeLayout(false);
			this.colorsTable.ResumeLayout(false);
			this.colorModePanel.ResumeLayout(false);
			this.colorModePanel.PerformLayout();
			this.selectPanel.ResumeLayout(false);
			this.presetPanel.ResumeLayout(false);
			this.darkLightPanel.ResumeLayout(false);
			this.color2Panel.ResumeLayout(false);
			this.color1Panel.ResumeLayout(false);
			this.tabTexture.ResumeLayout(false);
			this.textureTable.ResumeLayout(false);
			this.textureLayout.ResumeLayout(false);
			this.textureLayout.PerformLayout();
			this.selectTexturePanel.ResumeLayout(false);
			this.textureSamplePanel.ResumeLayout(false);
			((ISupportInitialize)this.texturePictureBox).EndInit();
			this.tabPattern.ResumeLayout(false);
			this.patternTable.ResumeLayout(false);
			this.patternSamplePanel.ResumeLayout(false);
			((ISupportInitialize)this.patternPictureBox).EndInit();
			this.patternLayout.ResumeLayout(false);
			this.patternLayout.PerformLayout();
			this.patternItemsPanel.ResumeLayout(false);
			this.tabPicture.ResumeLayout(false);
			this.pictureTable.ResumeLayout(false);
			this.pictureSamplePanel.ResumeLayout(false);
			((ISupportInitialize)this.samplePictureBox).EndInit();
			this.pictureLayout.ResumeLayout(false);
			this.pictureLayout.PerformLayout();
			this.selectPicturePanel.ResumeLayout(false);
			((ISupportInitialize)this.largePictureBox).EndInit();
			this.buttonPanel.ResumeLayout(false);
			this.buttonPanel.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
