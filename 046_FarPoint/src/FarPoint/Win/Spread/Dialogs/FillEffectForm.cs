/*
 * Runs a modal dialog that builds one fill brush in one of four modes: gradient, texture, pattern
 * or picture. The constructor reads an optional incoming brush and uses it to set the colour
 * pickers, transparency bars, gradient controls and selected tab. It does this while
 * m_bInituialize is true, so preview rebuilds are skipped, and it attaches the event handlers only
 * at the very end. Every preview and the final result come from reconfiguring one hidden rectangle
 * shape on a private one-sheet workbook and reading back its Brush. Handlers update the current
 * style, colour type and variant, then call NormalizeGradientSettings and UpdateGradientPreview.
 * OK writes the selected tab's settings into that shape and exposes a clone of its brush through
 * ResultBrush.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Controls;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using Brush = GrapeCity.Drawing.Brush;
using Color = GrapeCity.Spreadsheet.Color;
using Rectangle = System.Drawing.Rectangle;
using PatternType = GrapeCity.Drawing.PatternType;

namespace FarPoint.Win.Spread.Dialogs
{
  using ColorPicker = FarPoint.Win.Spread.Controls.ColorPicker;

  internal class FillEffectForm : Form
  {
    private const int m_cpMinAlpha = -1;
    private const int m_cpMaxAlpha = -16777216;
    /// <summary>
    /// Base drop-down height of the preset combo in pixels; InitializeComponent assigns it directly
    /// and ScaleControl multiplies it by the DPI height factor.
    /// </summary>
    private const int m_cpMaxSchemeColor = 80;

    private Worksheet m_workSheet;
    /// <summary>
    /// Scratch rectangle on PreviewSheet that every preview and the OK result are built from; each
    /// Patterned, Gradient, PresetGradient, UserPicture or Solid call replaces whatever fill the
    /// previous caller left on it.
    /// </summary>
    private IShape m_shape;

    private MultilingualResourcesManager m_resources;
    /// <summary>
    /// Variants 1 to 4 are real; the constructor starts it at 5, which CreateGradientBrush answers
    /// with null and UpdateRotateCheckBox treats as no variant, until NormalizeGradientSettings or
    /// LoadGradient sets a real one.
    /// </summary>
    private int m_gradientVariant;
    /// <summary>
    /// Stays -1 when no incoming brush was given, otherwise holds that brush's first transparency;
    /// OnOkClick reapplies it to solid and pattern results only when it is 0 or more.
    /// </summary>
    private double m_chShade;
    /// <summary>
    /// Change flag for the pattern tab, restored into btnOK.Enabled when the user switches back to
    /// that tab.
    /// </summary>
    private bool m_bChanged;
    /// <summary>
    /// Change flag for the gradient tab, restored into btnOK.Enabled when tab 0 is selected again.
    /// </summary>
    private bool m_bGradientChanged;
    /// <summary>
    /// Mixed means no style has been chosen yet; CreateGradientBrush draws Horizontal in that case
    /// and NormalizeGradientSettings commits it.
    /// </summary>
    private GradientStyle m_enGradientStyle;
    /// <summary>
    /// Mixed means no colour mode has been chosen yet; CreateGradientBrush draws OneColor in that
    /// case and NormalizeGradientSettings commits it.
    /// </summary>
    private GradientColorType m_groupShadingType;
    private bool m_bRotateEffect;
    private Brush m_brTexture;
    private Brush m_brPic;
    private List<PatternType> m_PatternList;
    private string[] m_PatternString;
    private string[] m_Presets;
    /// <summary>
    /// True from the creation of m_shape to the end of the constructor, so setters and handlers
    /// that check it skip preview rebuilds and rotate-box updates while controls are being seeded.
    /// </summary>
    private bool m_bInituialize;
    /// <summary>
    /// Clones of the variant brushes shown in previewVariantGradient, refilled on every
    /// UpdateVariantBrushes call.
    /// </summary>
    private List<Brush> m_gdVariant;
    private IWorkbook m_wb;
    /// <summary>
    /// Null until OK is clicked; afterwards it is a clone taken from m_shape's brush.
    /// </summary>
    private Brush m_brushReturn;
    /// <summary>
    /// Copied from continuousGradient. When false, only the pattern tab is added, the title text
    /// changes, cbRotateFillPattern is hidden and the indexed-colour special case for solid brushes
    /// is skipped.
    /// </summary>
    private bool m_bClickByCodeSetGrp;
    private bool m_bClPicRatio;
    private System.ComponentModel.IContainer components;
    private TabControl m_tabFillEffect;
    private TabPage tabGradient;
    private TabPage tabTexture;
    private Panel pnButton;
    private TabPage tabPattern;
    private TabPage tabPicture;
    private Button btnOK;
    private Button btnCancel;
    private TableLayoutPanel panelGra_main;
    private Panel pnlSampleGra;
    private PictureBox pbGradient;
    private Label lbSample1;
    private TableLayoutPanel tblTexture;
    private Panel panel2;
    private PictureBox pbTexture;
    private Label lbSample2;
    private TableLayoutPanel tblPattern;
    private Panel panel3;
    private PictureBox pbPattern;
    private Label lbSample3;
    private TableLayoutPanel tblPicture;
    private Panel panel4;
    private PictureBox pbPicture;
    private Label lbSample4;
    private GroupBox grbTransparentcy;
    private GroupBox grbColors;
    private TableLayoutPanel tblColorsSel;
    private Panel pnSelector;
    private RadioButton rdoPreset;
    private RadioButton rdo2Color;
    private RadioButton rdo1Color;
    private CheckBox cbRotateEffectGra;
    private SplitContainer splitContainer1;
    private GroupBox grbShading;
    private GroupBox grbVariants;
    private HScrollBar hscTo;
    private Label lbTo;
    private HScrollBar hscFrom;
    private Label lbFrom;
    private UnitNumericUpDown updownTo;
    private Panel pnSelect;
    private Panel pnCl2;
    private ColorPicker quickCl2;
    private Label lbColor2;
    private Panel pnCl1;
    private ColorPicker quickCl1;
    private Label lbColor1;
    private Panel pnPreset;
    private ComboBox cboPreset;
    private Label lbPreset;
    private Panel pnDarkAlp;
    private HScrollBar hscDark;
    private RadioButton rdoCenterShade;
    private RadioButton rdoCornerShade;
    private RadioButton rdoDiaDownShade;
    private RadioButton rdoDiaUpShade;
    private RadioButton rdoVerShade;
    private RadioButton rdoHoziShade;
    private UnitNumericUpDown updownFrom;
    private Label lbDark;
    private Label lbLight;
    private Label lbPicName;
    private Label lbPicture;
    private Panel panel11;
    private Button btnSelectPic;
    private CheckBox cbLockPicRatio;
    private PictureBox pbPictureBig;
    private OpenFileDialog openFileDialog1;
    private Panel panel13;
    private Button btnSelectTexture;
    private Label lbTextureName;
    private Panel pnTexture;
    private Label lbTexture;
    private Label lbPattern;
    private Label lbPatternName;
    private CheckBox cbRotateFillPattern;
    private Panel splitContainer2;
    private ColorPicker quickClFore;
    private Label lbForegr;
    private ColorPicker quickClBack;
    private Label lbBackgr;
    private BrushPalette previewVariantGradient;
    private CheckBox cbRotateFilltxt;
    private CheckBox cbRotateFillPic;
    private Panel panel9;
    private BrushPalette previewPatternItems;
    private Label percentSymbol;
    private Panel panel15;
    private TableLayoutPanel panelGra;
    private TableLayoutPanel panelTexture;
    private TableLayoutPanel panelPattern;
    private TableLayoutPanel panelPicture;
    private TableLayoutPanel tblTransparencyLayout;

    /// <summary>
    /// Writing this also sets btnOK.Enabled, so assigning false greys out OK as well.
    /// </summary>
    private bool GradientChanged
    {
      get => m_bGradientChanged;
      set
      {
        m_bGradientChanged = value;
        btnOK.Enabled = value;
      }
    }

    /// <summary>
    /// Same coupling as GradientChanged, but it tracks the pattern tab.
    /// </summary>
    private bool PatternChanged
    {
      get => m_bChanged;
      set
      {
        m_bChanged = value;
        btnOK.Enabled = value;
      }
    }

    /// <summary>
    /// Assigning the current value does nothing. While initializing, the new value is stored
    /// without touching the rotate check box, because the controls are still being seeded.
    /// </summary>
    private int GradientVariant
    {
      get => m_gradientVariant;
      set
      {
        if (m_gradientVariant == value)
          return;
        m_gradientVariant = value;
        if (m_bInituialize)
          return;
        UpdateRotateCheckBox();
      }
    }

    private GradientStyle CurrentGradientStyle
    {
      get => m_enGradientStyle;
      set => m_enGradientStyle = value;
    }

    private GradientColorType CurrentColorType
    {
      get => m_groupShadingType;
      set => m_groupShadingType = value;
    }

    /// <summary>
    /// One flag mirrored into three rotate check boxes. Each box's CheckedChanged writes back here,
    /// and the equality test ends that round trip after one pass.
    /// </summary>
    [global::System.ComponentModel.DesignerSerializationVisibility(
      global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
    private bool RotateEffect
    {
      get => m_bRotateEffect;
      set
      {
        if (m_bRotateEffect == value)
          return;
        m_bRotateEffect = value;
        cbRotateEffectGra.Checked = m_bRotateEffect;
        cbRotateFilltxt.Checked = m_bRotateEffect;
        cbRotateFillPic.Checked = m_bRotateEffect;
      }
    }

    /// <summary>
    /// Null after Cancel; after OK, a clone that later use of the preview shape does not affect.
    /// </summary>
    public Brush ResultBrush => m_brushReturn;

    public FillEffectForm(
      IWorkbook wb,
      Brush gradientfore,
      Color quickColor1,
      Color quickColor2,
      bool continuousGradient = true)
    {
      m_wb = wb;
      // Stored before InitializeComponent, because InitializeComponent reads this field to decide
      // which tab pages to add.
      m_bClickByCodeSetGrp = continuousGradient;
      m_resources = new MultilingualResourcesManager(typeof (FillEffectForm));

      m_gdVariant = new List<Brush>(4);

      this.CurrentGradientStyle = GradientStyle.Mixed;
      // Set through the field, not the property, so the property setter cannot run
      // UpdateRotateCheckBox before the controls exist; 5 is the no-variant value described at the
      // field.
      this.m_gradientVariant = 5;

      this.CurrentColorType = GradientColorType.Mixed;
      
      // List order is palette order. previewPatternItems has 8 columns, so index i sits at row i /
      // 8, column i % 8; for example, index 9, Percent60, is row 1, column 1. m_PatternString must
      // stay parallel to this list by index.
      m_PatternList = new List<PatternType>
      {
        PatternType.Percent5,
        PatternType.Percent50,
        PatternType.LightDownwardDiagonal,
        PatternType.LightVertical,
        PatternType.DashedDownwardDiagonal,
        PatternType.ZigZag,
        PatternType.Divot,
        PatternType.SmallGrid,
        PatternType.Percent10,
        PatternType.Percent60,
        PatternType.LightUpwardDiagonal,
        PatternType.LightHorizontal,
        PatternType.DashedUpwardDiagonal,
        PatternType.Wave,
        PatternType.DottedGrid,
        PatternType.LargeGrid,
        PatternType.Percent20,
        PatternType.Percent70,
        PatternType.DarkDownwardDiagonal,
        PatternType.NarrowVertical,
        PatternType.DashedHorizontal,
        PatternType.DiagonalBrick,
        PatternType.DottedDiamond,
        PatternType.SmallCheck,
        PatternType.Percent25,
        PatternType.Percent75,
        PatternType.DarkUpwardDiagonal,
        PatternType.NarrowHorizontal,
        PatternType.DashedVertical,
        PatternType.HorizontalBrick,
        PatternType.Shingle,
        PatternType.LargeCheck,
        PatternType.Percent30,
        PatternType.Percent80,
        PatternType.WideDownwardDiagonal,
        PatternType.DarkVertical,
        PatternType.SmallConfetti,
        PatternType.Weave,
        PatternType.Trellis,
        PatternType.OpenDiamond,
        PatternType.Percent40,
        PatternType.Percent90,
        PatternType.WideUpwardDiagonal,
        PatternType.DarkHorizontal,
        PatternType.LargeConfetti,
        PatternType.Plaid,
        PatternType.Sphere,
        PatternType.SolidDiamond
      };

      m_PatternString = new[]
      {
        m_resources.GetString("PatternPercent5"),
        m_resources.GetString("PatternPercent50"),
        m_resources.GetString("PatternLightDownwardDiagonal"),
        m_resources.GetString("PatternLightVertical"),
        m_resources.GetString("PatternDashedDownwardDiagonal"),
        m_resources.GetString("PatternZigZag"),
        m_resources.GetString("PatternDivot"),
        m_resources.GetString("PatternSmallGrid"),
        m_resources.GetString("PatternPercent10"),
        m_resources.GetString("PatternPercent60"),
        m_resources.GetString("PatternLightUpwardDiagonal"),
        m_resources.GetString("PatternLightHorizontal"),
        m_resources.GetString("PatternDashedUpwardDiagonal"),
        m_resources.GetString("PatternWave"),
        m_resources.GetString("PatternDotGrid"),
        m_resources.GetString("PatternLargeGrid"),
        m_resources.GetString("PatternPercent20"),
        m_resources.GetString("PatternPercent70"),
        m_resources.GetString("PatternDarkDownwardDiagonal"),
        m_resources.GetString("PatternNarrowVertical"),
        m_resources.GetString("PatternDashedHorizontal"),
        m_resources.GetString("PatternDiagonalBrick"),
        m_resources.GetString("PatternDottedDiamond"),
        m_resources.GetString("PatternSmallCheck"),
        m_resources.GetString("PatternPercent25"),
        m_resources.GetString("PatternPercent75"),
        m_resources.GetString("PatternDarkUpwardDiagonal"),
        m_resources.GetString("PatternNarrowHorizontal"),
        m_resources.GetString("PatternDashedVertical"),
        m_resources.GetString("PatternHorizontalBrick"),
        m_resources.GetString("PatternShingle"),
        m_resources.GetString("PatternLargeCheck"),
        m_resources.GetString("PatternPercent30"),
        m_resources.GetString("PatternPercent80"),
        m_resources.GetString("PatternWideDownwardDiagonal"),
        m_resources.GetString("PatternDarkVertical"),
        m_resources.GetString("PatternSmallConfetti"),
        m_resources.GetString("PatternWeave"),
        m_resources.GetString("PatternTrellis"),
        m_resources.GetString("PatternOpenDiamond"),
        m_resources.GetString("PatternPercent40"),
        m_resources.GetString("PatternPercent90"),
        m_resources.GetString("PatternWideUpwardDiagonal"),
        m_resources.GetString("PatternDarkHorizontal"),
        m_resources.GetString("PatternLargeConfetti"),
        m_resources.GetString("PatternPlaid"),
        m_resources.GetString("PatternSphere"),
        m_resources.GetString("PatternSolidDiamond")
      };
      // Index equals the PresetGradientType value, because the combo loop below casts the loop
      // index to that enum; the 24 entries must match that loop bound.
      m_Presets = new[]
      {
        m_resources.GetString("PresetEarlySunset"),
        m_resources.GetString("PresetLateSunset"),
        m_resources.GetString("PresetNightFall"),
        m_resources.GetString("PresetDayBreak"),
        m_resources.GetString("PresetHorizon"),
        m_resources.GetString("PresetDesert"),
        m_resources.GetString("PresetOcean"),
        m_resources.GetString("PresetCalmWater"),
        m_resources.GetString("PresetFire"),
        m_resources.GetString("PresetFog"),
        m_resources.GetString("PresetMoss"),
        m_resources.GetString("PresetPeacook"),
        m_resources.GetString("PresetWheat"),
        m_resources.GetString("PresetParchment"),
        m_resources.GetString("PresetMahogany"),
        m_resources.GetString("PresetRainbow"),
        m_resources.GetString("PresetRainbow2"),
        m_resources.GetString("PresetGold"),
        m_resources.GetString("PresetGold2"),
        m_resources.GetString("PresetBrass"),
        m_resources.GetString("PresetChrome"),
        m_resources.GetString("PresetChrome2"),
        m_resources.GetString("PresetSilver"),
        m_resources.GetString("PresetSapphire")
      };

      InitializeComponent();
      
      // OK stays disabled until a tab records a change or a texture or picture is loaded.
      btnOK.Enabled = false;

      this.updownFrom.Suffix = this.updownTo.Suffix = "%";
      this.updownFrom.MinimumWhenEmpty = this.updownTo.MinimumWhenEmpty = true;
      LoadStrings();
      if (!m_bClickByCodeSetGrp)
        cbRotateFillPattern.Visible = false;

      // PreviewSheet was already created inside InitializeComponent, where the two BrushPalette
      // controls were built, so the shape lands on that same sheet.
      m_shape =
        WorksheetDrawing.CreateNewShape(AutoShapeType.Rectangle, PreviewSheet, false);
      m_bInituialize = true;

      // The backing field starts false, so this assignment passes the equality test and checks all
      // three rotate boxes.
      this.RotateEffect = true;

      // Each item pairs a preset type with its label. DisplayMember shows Item2, and
      // CreateGradientBrush casts SelectedItem back to the tuple to read Item1.
      for (int index = 0; index < 24; ++index)
        this.cboPreset.Items.Add(
          new Tuple<PresetGradientType, string>((PresetGradientType) index, m_Presets[index]));
      this.cboPreset.DisplayMember = "Item2";
      this.cboPreset.ValueMember = "Item1";

      InitOpenFileDialog();
      // Must follow the creation of m_shape, because each palette brush is read from that shape.
      LoadPatternBrushes();

      quickCl1.Attach(wb);
      quickCl1.GenerateStandardItems(ColorPicker.StandardColorSet.CommentFillEffects);
      quickCl2.Attach(wb);
      quickCl2.GenerateStandardItems(ColorPicker.StandardColorSet.CommentFillEffects);
      quickClBack.Attach(wb);
      quickClBack.GenerateStandardItems(ColorPicker.StandardColorSet.CommentFillEffects);
      quickClFore.Attach(wb);
      quickClFore.GenerateStandardItems(ColorPicker.StandardColorSet.CommentFillEffects);

      // All four pickers share the owning spread's recent-colour list; the ColorSelected handlers
      // write the updated list back to the spread.
      quickCl1.RecentColors = quickCl2.RecentColors = quickClBack.RecentColors = quickClFore.RecentColors = OwnerSpread.ColorPalette;

      if (gradientfore == null)
      {
        // -1 tells OnOkClick not to override the result's transparency.
        this.m_chShade = -1.0;
      }
      else
      {
        // Reads the start transparency (true) and the end transparency (false) as fractions and
        // shows them as percents; for example, 0.35 becomes 35. A zero value leaves the controls
        // at their defaults. The handlers are not attached yet, so the spin box and scroll bar do
        // not echo each other here.
        double transparency = ColorsLinesControl.GetTransparency(gradientfore, true);
        this.m_chShade = transparency;
        double num = ColorsLinesControl.GetTransparency(gradientfore, false);
        if (transparency != 0.0)
          this.updownFrom.Value = this.hscFrom.Value = Convert.ToInt32(transparency * 100.0);
        if (gradientfore is GradientBrush && num != 0.0)
          this.updownTo.Value = this.hscTo.Value = Convert.ToInt32(num * 100.0);
        // An invisible or empty incoming brush gets the default picker colours and no
        // mode-specific setup.
        if (!gradientfore.Visible || Brush.Empty.Equals(gradientfore))
        {
          SetDefaultColors();
        }
        else
        {
          // Transparency was captured above; it is reset on this clone so that colours are read
          // without it.
          gradientfore = gradientfore.Clone();
          gradientfore.ResetTransparency();
          SolidColorBrush solidColorBrush1 = gradientfore as SolidColorBrush;
          if (solidColorBrush1 != null)
          {
            Color color = wb.WorkbookSet.ColorManager.ToColor(wb, solidColorBrush1.Color);
            this.quickCl1.Color = color;
            this.quickCl2.Color = Color.FromIndexedColor(72, 0.0);
            // In full mode a solid brush with indexed colour 72 puts indexed colour 57 in the
            // foreground picker and the brush colour in the background picker. Any other solid
            // brush becomes the foreground, and quickColor1 and quickColor2 fill the background
            // and second gradient pickers.
            if (m_bClickByCodeSetGrp && color.Type == ColorType.Indexed && color.ToIndexedColor() == 72)
            {
              this.quickClFore.Color = Color.FromIndexedColor(57, 0.0);
              this.quickClBack.Color = color;
            }
            else
            {
              this.quickClFore.Color = color;
              this.quickClBack.Color = quickColor1;
              this.quickCl2.Color = quickColor2;
            }

            // The pattern palette takes its foreground colour through ShowGridLines and its
            // background colour through Columns, here and throughout this class.
            this.previewPatternItems.ShowGridLines = this.quickClFore.Color;
            this.previewPatternItems.Columns = this.quickClBack.Color;

            // Event handlers are not attached yet, so this unchecks only the gradient box and
            // leaves RotateEffect true.
            this.cbRotateEffectGra.Checked = false;
          }
          else
          {
            GradientBrush gb = gradientfore as GradientBrush;
            if (gb != null)
            {
              // Extracts the two end colours from the gradient's stops for its variant and style,
              // converts them to workbook colours and loads them into both picker pairs before
              // LoadGradient selects style, variant and colour mode.
              global::GradientStops.GetGradientColors(gb.Variant, (GradientStyle)gb.GradientStyle, gb.GradientStops.ToArray(),
                out GrapeCity.Core.SchemeColor startColor, out GrapeCity.Core.SchemeColor endColor);
              Color color1 = wb.WorkbookSet.ColorManager.ToColor(wb, startColor);
              Color color2 = wb.WorkbookSet.ColorManager.ToColor(wb, endColor);
              SetColors(color1, color2);
              LoadGradient(gb);

              this.RotateEffect = gb.RotateWithShape;
            }
            else
            {
              ImageBrush imageBrush = gradientfore as ImageBrush;
              if (imageBrush != null)
              {
                SetDefaultColors();
                // A linked image is reloaded from its path; an embedded one is kept as-is.
                // TitlePictureAsTexture picks tab 1 (texture) or tab 3 (picture) by index.
                if (imageBrush.Link != null)
                {
                  if (imageBrush.TitlePictureAsTexture)
                  {
                    this.m_tabFillEffect.SelectedIndex = 1;
                    LoadTexture(imageBrush.Link);
                  }
                  else
                  {
                    this.m_tabFillEffect.SelectedIndex = 3;
                    LoadPicture(imageBrush.Link);
                  }
                }
                else if (imageBrush.TitlePictureAsTexture)
                {
                  this.m_tabFillEffect.SelectedIndex = 1;
                  this.m_brTexture = imageBrush;
                  OnTextureLoaded();
                }
                else
                {
                  this.m_tabFillEffect.SelectedIndex = 3;
                  this.m_brPic = imageBrush;
                  OnPictureLoaded();
                }
              }
              else
              {
                PatternBrush patternBrush = gradientfore as PatternBrush;
                if (patternBrush != null)
                {
                  // Selected by reference rather than index, because in pattern-only mode this is
                  // the sole tab, at index 0.
                  this.m_tabFillEffect.SelectedTab = this.tabPattern;
                  Color color1 = wb.WorkbookSet.ColorManager.ToColor(wb, patternBrush.ForegroundThemeColor);
                  Color color2 = wb.WorkbookSet.ColorManager.ToColor(wb, patternBrush.BackgroundThemeColor);
                  SetColors(color1, color2);
                  UpdatePatternSelection(patternBrush.Preset);

                  // A None preset leaves the palette unfocused and the name label empty.
                  if (patternBrush.Preset != PatternType.None)
                  {
                    int index = this.m_PatternList.IndexOf(patternBrush.Preset);
                    this.previewPatternItems.FocusedIndex = index;
                    UpdatePatternName(index);
                  }
                }
              }
            }
          }
        }
      }

      // The flag is cleared before the first preview build and before the handlers are attached,
      // so seeding the controls above fired no handler logic.
      this.m_bInituialize = false;
      UpdateTabWidth();
      UpdateGradientPreview();
      AttachEvents();
    }

    /// <summary>
    /// Sends fg to both first-colour pickers and the palette foreground, and bg to both
    /// second-colour pickers and the palette background.
    /// </summary>
    private void SetColors(Color fg, Color bg)
    {
      previewPatternItems.ShowGridLines = quickClFore.Color = quickCl1.Color = fg;
      previewPatternItems.Columns = quickClBack.Color = quickCl2.Color = bg;
    }

    /// <summary>
    /// Makes every tab as wide as the widest caption plus twice the tab control's left margin; for
    /// example, a widest caption of 60.4 px with a margin of 3 gives (int)60.4 + 6 = 66.
    /// </summary>
    internal void UpdateTabWidth()
    {
      var itemsCount = this.m_tabFillEffect.TabPages.Count;
      this.m_tabFillEffect.SizeMode = TabSizeMode.Fixed;

      var g = CreateGraphics();
      // Starts far below any real width so the first measured caption always replaces it.
      var spaceSize = -99999f;

      for (int index = 0; index < itemsCount; ++index)
      {
        var textSize = g.MeasureString(this.m_tabFillEffect.TabPages[index].Text, Font);
        if (textSize.Width > spaceSize)
          spaceSize = textSize.Width;
      }

      g.Dispose();

      this.m_tabFillEffect.ItemSize = new System.Drawing.Size((int) spaceSize + 2 * this.m_tabFillEffect.Margin.Left, 0);
    }

    /// <summary>
    /// The first gradient colour and the pattern background get indexed colour 57, and the other
    /// two pickers get white; the palette is then synced to the pattern pair.
    /// </summary>
    private void SetDefaultColors()
    {
      this.quickCl1.Color = Color.FromIndexedColor(57, 0.0);
      this.quickCl2.Color = Color.FromKnownColor(GrapeCity.Core.KnownColor.White, 0.0);
      this.quickClFore.Color = Color.FromKnownColor(GrapeCity.Core.KnownColor.White, 0.0);
      this.quickClBack.Color = Color.FromIndexedColor(57, 0.0);

      this.previewPatternItems.ShowGridLines = this.quickClFore.Color;
      this.previewPatternItems.Columns = this.quickClBack.Color;
    }

    /// <summary>
    /// Adds the colour to the picker's recent list only when the picker did not end up holding
    /// exactly that colour.
    /// </summary>
    private void SetPickerColor(ColorPicker cp, Color color)
    {
      cp.Color = color;
      if (cp.Color.Equals(color)) return;
      cp.AddRecentSelectedColor(color);
    }

    /// <summary>
    /// Called once, at the end of the constructor. The three rotate boxes share one handler, and
    /// cbRotateFillPattern gets none.
    /// </summary>
    private void AttachEvents()
    {
      quickClFore.ColorSelected += OnPatternColorSelected;
      quickClBack.ColorSelected += OnPatternColorSelected;

      this.rdoCenterShade.CheckedChanged += OnCenterShadeCheckedChanged;
      this.rdoCornerShade.CheckedChanged += OnCornerShadeCheckedChanged;
      this.rdoDiaDownShade.CheckedChanged += OnDiagonalDownShadeCheckedChanged;
      this.rdoDiaUpShade.CheckedChanged += OnDiagonalUpShadeCheckedChanged;
      this.rdoVerShade.CheckedChanged += OnVerticalShadeCheckedChanged;
      this.rdoHoziShade.CheckedChanged += OnHorizontalShadeCheckedChanged;

      this.previewVariantGradient.FocusedIndexChanged += OnVariantFocusedIndexChanged;

      this.m_tabFillEffect.SelectedIndexChanged += OnTabSelectedIndexChanged;

      this.pbGradient.Paint += OnGradientPaint;

      this.cbRotateEffectGra.CheckedChanged += OnRotateCheckedChanged;

      this.updownTo.ValueChanged += OnToUpDownValueChanged;
      this.hscFrom.ValueChanged += OnFromScrollValueChanged;
      this.hscTo.ValueChanged += OnToScrollValueChanged;
      this.updownFrom.ValueChanged += OnFromUpDownValueChanged;

      this.rdoPreset.CheckedChanged += OnPresetCheckedChanged;
      this.rdo2Color.CheckedChanged += OnTwoColorCheckedChanged;
      this.rdo1Color.CheckedChanged += OnOneColorCheckedChanged;
      this.cboPreset.SelectedIndexChanged += OnPresetSelectedIndexChanged;

      this.hscDark.Scroll += OnDarkScroll;

      quickCl2.ColorSelected += OnGradientColorSelected;
      quickCl1.ColorSelected += OnGradientColorSelected;

      this.cbRotateFilltxt.CheckedChanged += OnRotateCheckedChanged;

      this.btnSelectTexture.Click += OnSelectTextureClick;
      this.pnTexture.Paint += OnTexturePaint;
      this.pbTexture.Paint += OnTexturePaint;

      this.pbPattern.Paint += OnPatternPaint;

      this.previewPatternItems.FocusedIndexChanged += OnPatternFocusedIndexChanged;

      this.pbPicture.Paint += OnPicturePaint;

      this.cbRotateFillPic.CheckedChanged += OnRotateCheckedChanged;

      this.btnSelectPic.Click += OnSelectPictureClick;

      this.pbPictureBig.Paint += OnPicturePaint;

      this.btnOK.Click += OnOkClick;

      this.btnCancel.Click += OnCancelClick;
    }

    /// <summary>
    /// The window title depends on whether the dialog runs in full mode or pattern-only mode.
    /// </summary>
    private void LoadStrings()
    {
      this.lbForegr.Text = this.m_resources.GetString("lbForegr.Text");
      this.lbBackgr.Text = this.m_resources.GetString("lbBackgr.Text");

      this.grbShading.Text = this.m_resources.GetString("grbShading.Text");
      this.rdoCenterShade.Text = this.m_resources.GetString("rdoCenterShade.Text");
      this.rdoCornerShade.Text = this.m_resources.GetString("rdoCornerShade.Text");
      this.rdoDiaDownShade.Text = this.m_resources.GetString("rdoDiaDownShade.Text");
      this.rdoDiaUpShade.Text = this.m_resources.GetString("rdoDiaUpShade.Text");
      this.rdoVerShade.Text = this.m_resources.GetString("rdoVerShade.Text");
      this.rdoHoziShade.Text = this.m_resources.GetString("rdoHoziShade.Text");

      this.grbVariants.Text = this.m_resources.GetString("grbVariants.Text");
      this.tabGradient.Text = this.m_resources.GetString("tabGradient.Text");

      this.grbColors.Text = this.m_resources.GetString("grbColors.Text");

      this.cbRotateEffectGra.Text = this.cbRotateFilltxt.Text = this.cbRotateFillPattern.Text =
        this.cbRotateFillPic.Text = this.m_resources.GetString("rotateFillEffect.Text");

      this.grbTransparentcy.Text = this.m_resources.GetString("grbTransparentcy.Text");

      this.lbTo.Text = this.m_resources.GetString("lbTo.Text");
      this.lbFrom.Text = this.m_resources.GetString("lbFrom.Text");

      this.rdoPreset.Text = this.m_resources.GetString("rdoPreset.Text");
      this.rdo2Color.Text = this.m_resources.GetString("rdo2Color.Text");
      this.rdo1Color.Text = this.m_resources.GetString("rdo1Color.Text");
      this.lbPreset.Text = this.m_resources.GetString("lbPreset.Text");

      this.lbDark.Text = this.m_resources.GetString("lbDark.Text");
      this.lbLight.Text = this.m_resources.GetString("lbLight.Text");

      this.lbColor2.Text = this.m_resources.GetString("lbColor2.Text");
      this.lbColor1.Text = this.m_resources.GetString("lbColor1.Text");

      this.lbSample1.Text = lbSample2.Text = this.lbSample3.Text = this.lbSample4.Text = this.m_resources.GetString("lbSample.Text");
      this.tabTexture.Text = this.m_resources.GetString("tabTexture.Text");

      this.btnSelectTexture.Text = this.m_resources.GetString("btnSelectTexture.Text");
      this.lbTexture.Text = this.m_resources.GetString("lbTexture.Text");

      this.tabPattern.Text = this.m_resources.GetString("tabPattern.Text");
      this.lbPattern.Text = this.m_resources.GetString("lbPattern.Text");

      this.tabPicture.Text = this.m_resources.GetString("tabPicture.Text");

      this.cbLockPicRatio.Text = this.m_resources.GetString("cbLockPicRatio.Text");
      this.btnSelectPic.Text = this.m_resources.GetString("btnSelectPic.Text");
      this.lbPicture.Text = this.m_resources.GetString("lbPicture.Text");

      this.percentSymbol.Text = this.m_resources.GetString("percentSymbol.Text");

      this.btnOK.Text = this.m_resources.GetString("btnOK.Text");
      this.btnCancel.Text = this.m_resources.GetString("btnCancel.Text");

      this.Text = m_bClickByCodeSetGrp
        ? this.m_resources.GetString("FormText")
        : this.m_resources.GetString("PatternedLines");
    }

    /// <summary>
    /// Runs only from the constructor while m_bInituialize is true, so checking the shading radios
    /// here triggers no handler logic.
    /// </summary>
    private void LoadGradient(GradientBrush fore)
    {
      switch ((GradientStyle)fore.GradientStyle)
      {
        case GradientStyle.Horizontal:
          this.rdoHoziShade.Checked = true;
          break;
        case GradientStyle.Vertical:
          this.rdoVerShade.Checked = true;
          break;
        case GradientStyle.DiagonalUp:
          this.rdoDiaUpShade.Checked = true;
          break;
        case GradientStyle.DiagonalDown:
          this.rdoDiaDownShade.Checked = true;
          break;
        case GradientStyle.FromCorner:
          this.rdoCornerShade.Checked = true;
          break;
        case GradientStyle.FromCenter:
          this.rdoCenterShade.Checked = true;
          break;
      }

      this.GradientVariant = fore.Variant;
      this.CurrentGradientStyle = (GradientStyle)fore.GradientStyle;
      // Palette cells are 0-based and variants are 1-based; for example, variant 3 focuses cell 2.
      this.previewVariantGradient.FocusedIndex = this.GradientVariant - 1;
      // Puts the gradient on the scratch shape so that the shape's GradientColorType, checked
      // next, decides which colour-mode radio to select.
      this.m_shape.Fill.Gradient(this.CurrentGradientStyle, this.GradientVariant, fore.GradientStops);

      switch (this.m_shape.Fill.GradientColorType)
      {
        case GradientColorType.OneColor:
          this.CurrentColorType = GradientColorType.OneColor;
          this.rdo1Color.Checked = true;

          // Maps the stored shade back onto the darkness bar as round(50 * (1 + d)); for example,
          // d = -0.4 gives 30. When d is 0, the bar keeps its designer value of 19.
          double dwShadings = GetDarkness(this.m_shape.Fill);
          if (dwShadings != 0)
              this.hscDark.Value = (int)Math.Round(50 * (1 + dwShadings));
          // The handler is called directly because events are not attached yet; it swaps the
          // visible panels, and its preview update returns early during initialization.
          OnOneColorCheckedChanged(null, null);
          break;
        case GradientColorType.TwoColor:
          this.CurrentColorType = GradientColorType.TwoColor;
          this.rdo2Color.Checked = true;
          OnTwoColorCheckedChanged(null, null);
          break;
        case GradientColorType.Preset:
          this.CurrentColorType = GradientColorType.Preset;
          // The combo index equals the preset enum value, because the items were added in enum
          // order.
          this.cboPreset.SelectedIndex = (int)fore.PresetGradientType;
          this.rdoPreset.Checked = true;
          if ((PresetGradientType)fore.PresetGradientType != PresetGradientType.Mixed)
            OnPresetCheckedChanged(null, null);
          break;
      }
    }

    /// <summary>
    /// Returns the TintAndShade of the stop that carries the shaded colour, chosen by style and
    /// variant; for example, Horizontal variant 3 with 3 stops reads stop 1. It returns 0 for
    /// colour types other than OneColor and for variants not listed. FromCorner reads the first
    /// stop for every variant.
    /// </summary>
    private double GetDarkness(IFillFormat bf)
    {
      double dark = 0;
      if (bf.GradientColorType == GradientColorType.OneColor)
      {
        var len = bf.GradientStops.Count;
        switch (bf.GradientStyle)
        {
          case GradientStyle.DiagonalDown:
          case GradientStyle.DiagonalUp:
            switch (bf.GradientVariant)
            {
              case 1:
              case 2:
              case 4:
                dark = bf.GradientStops[len - 1].Color.TintAndShade;
                break;
              case 3:
                dark = bf.GradientStops[len/2].Color.TintAndShade;
                break;
            }

            break;
          case GradientStyle.FromCenter:
            switch (bf.GradientVariant)
            {
              case 1:
              case 2:
              case 4:
                dark = bf.GradientStops[len - 1].Color.TintAndShade;
                break;
              case 3:
                dark = bf.GradientStops[0].Color.TintAndShade;
                break;
            }

            break;
          case GradientStyle.FromCorner:
            dark = bf.GradientStops[0].Color.TintAndShade;
            break;
          case GradientStyle.Horizontal:
          case GradientStyle.Vertical:
            switch (bf.GradientVariant)
            {
              case 1:
              case 2:
              case 4:
                dark = bf.GradientStops[len - 1].Color.TintAndShade;
                break;
              case 3:
                dark = bf.GradientStops[len/2].Color.TintAndShade;
                break;
            }

            break;
          case GradientStyle.Mixed:
            switch (bf.GradientVariant)
            {
              case 1:
                dark = bf.GradientStops[0].Color.TintAndShade;
                break;
              case 2:
                dark = bf.GradientStops[len - 1].Color.TintAndShade;
                break;
              case 3:
              case 4:
                dark = bf.GradientStops[len/2].Color.TintAndShade;
                break;
            }

            break;
        }
      }
      return dark;
    }

    /// <summary>
    /// Draws the picture into either preview box. The large box keeps the aspect ratio, and the
    /// small sample box stretches to fill. Aspect is set on a clone so m_brPic keeps its own
    /// setting.
    /// </summary>
    private void OnPicturePaint(object sender, PaintEventArgs e)
    {
      if (this.m_brPic == null) return;

      Control ctl = (Control) sender;

      Rectangle rect = ctl.ClientRectangle;

      var imgBrsh = (ImageBrush) this.m_brPic.Clone();
      imgBrsh.Aspect = sender == this.pbPictureBig
        ? AspectRatio.KeepRatio
        : AspectRatio.ExpandToFill;

      var texb = (TextureBrush)global::GraphicsDrawingContext.CreateBrush(
        PreviewSheet.Workbook, imgBrsh, rect, null, true, default(System.Drawing.Color), null);

      e.Graphics.FillRectangle(SystemBrushes.Control, rect);
      if (ctl == pbPictureBig)
      {
        // The horizontal scale is the length of the transform's first row, which gives the scaled
        // picture width.
        float scaleX = (float)Math.Sqrt(texb.Transform.Elements[0] * texb.Transform.Elements[0] +
                                        texb.Transform.Elements[1] * texb.Transform.Elements[1]);
        float scaleY = (float)Math.Sqrt(texb.Transform.Elements[3] * texb.Transform.Elements[3] +
                                        texb.Transform.Elements[4] * texb.Transform.Elements[4]);
        float picWidth = scaleX * texb.Image.Width;
        float picHeight = scaleY * texb.Image.Height;
        // Centres the picture by appending half the leftover space; for example, a 288 px box and
        // a 200 px picture shift it 44 px right.
        texb.TranslateTransform((rect.Width - picWidth) / 2, (rect.Height - picHeight) / 2, MatrixOrder.Append);
      }
      e.Graphics.FillRectangle(texb, rect);
      texb.Dispose();
    }

    /// <summary>
    /// Shared by the texture panel and the texture sample box. When no drawing brush comes back,
    /// nothing is painted.
    /// </summary>
    private void OnTexturePaint(object sender, PaintEventArgs e)
    {
      Rectangle rect = ((Control) sender).ClientRectangle;
      var tb = global::GraphicsDrawingContext.CreateBrush(PreviewSheet.Workbook, this.m_brTexture, rect, null, true,
        default(System.Drawing.Color), null);
      if (tb == null) return;

      e.Graphics.FillRectangle(tb, rect);
      tb.Dispose();
    }
    
    private void OnPatternPaint(object sender, PaintEventArgs e)
    {
      var rect = ((Control) sender).ClientRectangle;

      // With no focused pattern (-1), the box is painted in the plain control colour.
      var br = (this.previewPatternItems.FocusedIndex == -1) ? null : CreatePatternBrush(rect, this.previewPatternItems.FocusedIndex, true);
      if (br != null)
      {
        e.Graphics.FillRectangle(br, rect);
        br.Dispose();
      }
      else
      {
        e.Graphics.FillRectangle(SystemBrushes.Control, rect);
      }
    }
    
    /// <summary>
    /// Puts the pattern at the given index, with the current foreground and background colours,
    /// onto m_shape. When bstandalone is false it only leaves the shape configured, as OnOkClick
    /// needs; otherwise it returns a drawing brush that the caller disposes.
    /// </summary>
    private System.Drawing.Brush CreatePatternBrush(System.Drawing.Rectangle rect, int index, bool bstandalone)
    {
      Workbook wb = PreviewSheet.Workbook;

      this.m_shape.Fill.Patterned(this.m_PatternList[index]);
      this.m_shape.Fill.ForeColor = this.quickClFore.Color;
      this.m_shape.Fill.BackColor = this.quickClBack.Color;

      if (!bstandalone) return null;
      
      return global::GraphicsDrawingContext.CreateBrush(wb, ((Shape)this.m_shape).Brush, rect, null, true,
        default(System.Drawing.Color), null);
    }

    private void OnGradientPaint(object sender, PaintEventArgs e)
    {
      // Builds the brush for the current variant and fills only the area being repainted.
      Brush brush = CreateGradientBrush(this.m_gradientVariant);
      System.Drawing.Brush tb = global::GraphicsDrawingContext.CreateBrush(PreviewSheet.Workbook, brush, e.ClipRectangle,
        null, true, default(System.Drawing.Color), null);
      if (tb == null) return;

      e.Graphics.FillRectangle(tb, e.ClipRectangle);
      tb.Dispose();
    }

    /// <summary>
    /// Returns null for variants above 4 and for an unknown colour mode. For -1, the stops are
    /// built as variant 1. With fset set, start and end transparency are applied to the shape's own
    /// brush, which is returned uncloned; UpdateVariantBrushes and OnOkClick clone what they keep.
    /// </summary>
    private Brush CreateGradientBrush(int i, bool fset = false)
    {
      if (i > 4) return null;

      var style = this.CurrentGradientStyle == GradientStyle.Mixed ? GradientStyle.Horizontal : CurrentGradientStyle;
      var shadingType = this.CurrentColorType == GradientColorType.Mixed ? GradientColorType.OneColor : CurrentColorType;

      switch (shadingType)
      {
        case GradientColorType.OneColor:
        {
          // In one-colour mode the second stop colour is the first colour passed through
          // GetDarknessTransform.
          GrapeCity.Core.SchemeColor firstColor = this.m_wb.WorkbookSet.ColorManager.ToSchemeColor(this.m_wb,
            this.quickCl1.Color);
          GrapeCity.Core.SchemeColor lastColor = firstColor;

          lastColor.Apply(this.GetDarknessTransform());
          var stops = global::GradientStops.CreateGradientStops((i == -1 ? 1 : i), style, firstColor, lastColor);
          this.m_shape.Fill.Gradient(style, i, stops);
        }

          break;
        case GradientColorType.TwoColor:
        {
          GrapeCity.Core.SchemeColor firstColor = this.m_wb.WorkbookSet.ColorManager.ToSchemeColor(this.m_wb,
            this.quickCl1.Color);
          GrapeCity.Core.SchemeColor lastColor = this.m_wb.WorkbookSet.ColorManager.ToSchemeColor(this.m_wb,
            this.quickCl2.Color);

          var stops = global::GradientStops.CreateGradientStops((i == -1 ? 1 : i), style, firstColor, lastColor);
          this.m_shape.Fill.Gradient(style, i, stops);
        }

          break;
        case GradientColorType.Preset:
        {
          // Falls back to the first preset when the combo has no selection.
          var presetType = PresetGradientType.EarlySunset;
          if (this.cboPreset.SelectedItem != null)
          {
            var tuple = (Tuple<PresetGradientType, string>) this.cboPreset.SelectedItem;
            presetType = tuple.Item1;
          }

          this.m_shape.Fill.PresetGradient(style, i, presetType);
        }
          break;
        default:
          return null;
      }
      if (fset)
      {
        GradientBrush brs = (GradientBrush)((Shape)this.m_shape).Brush;
        brs.ApplyTransparent(this.TransparencyFrom, this.TransparencyTo);
        return brs;
      }
      
      return ((Shape) this.m_shape).Brush;
    }

    /// <summary>
    /// Scroll values at the bar's Minimum or Maximum count as no transparency, and anything else is
    /// divided by 100; for example, 35 gives 0.35.
    /// </summary>
    private double TransparencyFrom => (this.hscFrom.Value != this.hscFrom.Minimum && this.hscFrom.Value != this.hscFrom.Maximum
      ? this.hscFrom.Value
      : 0) / 100.0;
    
    private double TransparencyTo => (this.hscTo.Value != this.hscTo.Minimum &&
                           this.hscTo.Value != this.hscTo.Maximum
      ? this.hscTo.Value
      : 0) / 100.0;

    private void OnCancelClick(object sender, EventArgs e) => this.DialogResult = DialogResult.Cancel;

    /// <summary>
    /// Resets m_shape to a solid fill first, so the selected tab's settings start from a known
    /// fill. If the pattern tab has no valid selection, the result stays that solid fill.
    /// </summary>
    private void OnOkClick(object sender, EventArgs e)
    {
      this.m_shape.Fill.Solid();
      if (this.tabGradient == this.m_tabFillEffect.SelectedTab)
      {
        // fset applies the From and To transparency from the scroll bars to the gradient.
        CreateGradientBrush(this.GradientVariant, true);
      }
      else if (this.tabTexture == this.m_tabFillEffect.SelectedTab)
      {
        ImageBrush brush = this.m_brTexture as ImageBrush;
        
        if (brush.Link != null) 
          this.m_shape.Fill.UserTextured(brush.Link, false);
        else
          this.m_shape.Fill.UserTextured(brush.Data);
        // Texture fills are centred, the same as the preview set up in LoadTexture.
        this.m_shape.Fill.TextureAlignment = RectAlignment.Center;
      }
      else if (this.tabPattern == this.m_tabFillEffect.SelectedTab)
      {
        if (HasPatternSelection())
          CreatePatternBrush(Rectangle.Empty, this.previewPatternItems.FocusedIndex, false);
      }
      else if (this.tabPicture == this.m_tabFillEffect.SelectedTab)
      {
        ImageBrush brush = this.m_brPic as ImageBrush;

        if (brush.Link != null)
          this.m_shape.Fill.UserPicture(brush.Link, false);
        else
          this.m_shape.Fill.UserPicture(brush.Data);
      }

      // Cloned so that later use of the scratch shape cannot change the returned brush.
      this.m_brushReturn = ((Shape) this.m_shape).Brush.Clone();

      // The incoming transparency is reapplied only to solid and pattern results; gradients take
      // theirs from the scroll bars above.
      if (this.m_chShade >= 0.0)
      {
        if (this.m_brushReturn is SolidColorBrush sb)
          sb.Transparency = (this.m_chShade);
        else if (this.m_brushReturn is PatternBrush pb)
          pb.Transparency = this.m_chShade;
      }

      // One rotate flag applies whichever tab produced the brush.
      this.m_brushReturn.RotateWithShape = this.RotateEffect;

      this.DialogResult = DialogResult.OK;
    }

    /// <summary>
    /// Built lazily on first access, which happens inside InitializeComponent when the BrushPalette
    /// controls are constructed. It is a one-sheet spread with the enhanced shape engine turned on.
    /// </summary>
    private Worksheet PreviewSheet
    {
      get
      {
        if (this.m_workSheet == null)
        {
          var fp = new RalraNo(LegacyBehaviors.None);
          fp.Sheets.Count = 1;
          fp.Features.EnhancedShapeEngine = true;
          this.m_workSheet = (Worksheet)fp.ActiveSheet.AsWorksheet();
        }

        return this.m_workSheet;
      }
    }

    /// <summary>
    /// Builds one brush per pattern, in list order, for the 8-column palette: 48 patterns make 6
    /// rows. Each brush is cloned before the next Patterned call changes the shape, so no two
    /// palette cells share one.
    /// </summary>
    private void LoadPatternBrushes()
    {
      // Sized up front to the pattern count, since it receives exactly one brush per pattern.
      var brshlist = new List<Brush>(this.m_PatternList.Count);
      foreach (var pattern in this.m_PatternList)
      {
        this.m_shape.Fill.Patterned(pattern);
        brshlist.Add(((Shape)this.m_shape).Brush.Clone());
      }
      this.previewPatternItems.SetBrushes(brshlist);
    }

    private void InitOpenFileDialog()
    {
      this.openFileDialog1.RestoreDirectory = true;
      // Filter indexes are 1-based, so the second entry of the resource filter string is
      // preselected.
      this.openFileDialog1.FilterIndex = 2;
    }

    /// <summary>
    /// Replaces any Mixed mode or style, and the no-variant value, with OneColor, Horizontal and
    /// variant 1. Checking a radio here can re-enter its handler, but each handler stores its own
    /// state before calling back, so the nested call finds that part already resolved.
    /// </summary>
    private void NormalizeGradientSettings()
    {
      if (CurrentColorType == GradientColorType.Mixed)
      {
        this.rdo1Color.Checked = true;
        this.CurrentColorType = GradientColorType.OneColor;
      }

      if (CurrentGradientStyle == GradientStyle.Mixed)
      {
        this.rdoHoziShade.Checked = true;
        this.CurrentGradientStyle = GradientStyle.Horizontal;
      }

      if (this.GradientVariant > 4)
        this.GradientVariant = 1;
    }

    private void OnOneColorCheckedChanged(object sender, EventArgs e)
    {
      // CheckedChanged also fires on uncheck; only the newly checked radio acts.
      if (!rdo1Color.Checked) return;

        // Layout is suspended while panels swap, so the visible set is arranged in a single pass.
        this.pnSelect.SuspendLayout();
        this.pnCl2.Hide();
        this.pnPreset.Hide();
        this.pnCl1.Show();
        this.pnDarkAlp.Show();
        this.pnSelect.ResumeLayout(false);
        this.pnSelect.PerformLayout();
      
      CurrentColorType = GradientColorType.OneColor;
      NormalizeGradientSettings();
      UpdateGradientPreview();
    }

    private void OnTwoColorCheckedChanged(object sender, EventArgs e)
    {
      if (!rdo2Color.Checked) return;

        this.pnSelect.SuspendLayout();
        this.pnDarkAlp.Hide();
        this.pnPreset.Hide();
        this.pnCl1.Show();
        this.pnCl2.Show();
        this.pnSelect.ResumeLayout(false);
        this.pnSelect.PerformLayout();
      
      CurrentColorType = GradientColorType.TwoColor;
      NormalizeGradientSettings();
      UpdateGradientPreview();
    }

    /// <summary>
    /// Maps the darkness scroll bar to a colour transform, with 50 as the neutral point. The bar's
    /// Maximum is 119 and its LargeChange is 20, so the highest value a user can reach is 100, and
    /// the coefficient runs from 0 to 1. From 0 to 0.5 it builds a Lum transform of 2c; from 0.5 to
    /// 1 it builds a Shade transform of 2 - 2c. For example, 30 gives 0.3 and Lum 0.6, while 80
    /// gives 0.8 and Shade 0.4.
    /// </summary>
    private GrapeCity.Core.ColorTransform GetDarknessTransform()
    {
      float coefficient = (float) this.hscDark.Value / 100f;
      bool flag = (double) coefficient <= 0.5;
      if ((double) coefficient == 0.5)
        return new GrapeCity.Core.ColorTransform();
      float num = flag ? coefficient * 2f : 2f - coefficient * 2f;
      return GrapeCity.Core.ColorTransform.Create(flag
          ? GrapeCity.Core.ColorTransformType.Lum
          : GrapeCity.Core.ColorTransformType.Shade,
        (double) num);
    }

    /// <summary>
    /// Rebuilds the variant palette. FromCenter offers only two variants, so variant 3 or 4 drops
    /// to 1, and the setter then updates the rotate box; otherwise the rotate box is updated
    /// directly.
    /// </summary>
    private void UpdateGradientPreview()
    {
      if (this.m_bInituialize)
        return;
      UpdateVariantBrushes();
      if (this.CurrentGradientStyle == GradientStyle.FromCenter && this.GradientVariant > 2)
      {
        this.GradientVariant = 1;
      }
      else
      {
        UpdateRotateCheckBox();
      }
    }

    private void UpdateVariantBrushes()
    {
      this.m_gdVariant.Clear();
      // Clones are taken because every CreateGradientBrush call reconfigures the same shape.
      this.m_gdVariant.Add(CreateGradientBrush(1, false).Clone());
      this.m_gdVariant.Add(CreateGradientBrush(2, false).Clone());
      // FromCenter gets only two palette cells.
      if (this.CurrentGradientStyle != GradientStyle.FromCenter)
      {
        this.m_gdVariant.Add(CreateGradientBrush(3, false).Clone());
        this.m_gdVariant.Add(CreateGradientBrush(4, false).Clone());
      }

      this.previewVariantGradient.SetBrushes(this.m_gdVariant);
    }

    /// <summary>
    /// Choosing presets forces Horizontal, variant 1 and the first preset. GradientChanged is set
    /// even when this radio is being unchecked.
    /// </summary>
    private void OnPresetCheckedChanged(object sender, EventArgs e)
    {
      if (this.rdoPreset.Checked)
      {
        this.pnSelect.SuspendLayout();
        this.pnCl1.Hide();
        this.pnCl2.Hide();
        this.pnDarkAlp.Hide();
        this.pnPreset.Show();
        this.pnSelect.ResumeLayout(false);
        this.pnSelect.PerformLayout();

        if (this.m_bInituialize)
          return;

        this.CurrentColorType = GradientColorType.Preset;
        this.CurrentGradientStyle = GradientStyle.Horizontal;
        this.GradientVariant = 1;
        this.rdoHoziShade.Checked = true;
        this.cboPreset.SelectedIndex = 0;

        UpdateGradientPreview();
      }

      this.GradientChanged = true;
    }

    private void OnSelectPictureClick(object sender, EventArgs e)
    {
      this.openFileDialog1.Title = this.m_resources.GetString("SelectPictureTitle.Text");
      if (this.openFileDialog1.ShowDialog() == DialogResult.OK)
        LoadPicture(this.openFileDialog1.FileName);
    }

    private void LoadPicture(string filename)
    {
      // The label shows the file name without its extension.
      this.lbPicName.Text = System.IO.Path.GetFileNameWithoutExtension(filename);
      this.m_shape.Fill.UserPicture(filename, false);
      this.m_brPic = ((Shape) this.m_shape).Brush;
      OnPictureLoaded();
    }

    private void OnPictureLoaded()
    {
      this.btnOK.Enabled = true;
      this.cbLockPicRatio.Enabled = true;
      this.cbRotateFillPic.Enabled = true;
      this.pbPictureBig.Invalidate();
      this.pbPicture.Invalidate();
      this.btnOK.Focus();
    }

    private void LoadTexture(string filename)
    {
      this.lbTextureName.Text = System.IO.Path.GetFileNameWithoutExtension(filename);
      // A texture is a user picture tiled and centred on the shape.
      this.m_shape.Fill.UserPicture(filename, false);
      this.m_shape.Fill.TextureTile = true;
      this.m_shape.Fill.TextureAlignment = RectAlignment.Center;
      this.m_brTexture = ((Shape) this.m_shape).Brush;
      OnTextureLoaded();
    }

    private void OnTextureLoaded()
    {
      this.pnTexture.Invalidate();
      this.pbTexture.Invalidate();
      this.btnOK.Enabled = true;
      this.cbRotateFilltxt.Enabled = true;
      this.btnOK.Focus();
    }

    private void OnSelectTextureClick(object sender, EventArgs e)
    {
      this.openFileDialog1.Title = this.m_resources.GetString("SelectTextureTitle.Text");
      if (this.openFileDialog1.ShowDialog() == DialogResult.OK)
        LoadTexture(this.openFileDialog1.FileName);
    }

    private void OnPatternFocusedIndexChanged(object sender, EventArgs e)
    {
      this.UpdatePatternName(this.previewPatternItems.FocusedIndex);
      this.PatternChanged = true;
    }

    private void OnVariantFocusedIndexChanged(object sender, EventArgs e)
    {
      if (this.m_bInituialize)
        return;
      // Palette cells are 0-based and variants are 1-based.
      this.GradientVariant = this.previewVariantGradient.FocusedIndex + 1;
      NormalizeGradientSettings();
      this.GradientChanged = true;
    }

    private void UpdatePatternName(int index)
    {
      // An index of -1 clears the name label.
      this.lbPatternName.Text = index >= 0 ? this.m_PatternString[index] : null;
      this.pbPattern.Invalidate();
    }

    /// <summary>
    /// Reaches the spread control behind the workbook's active sheet, which holds the shared
    /// recent-colour list.
    /// </summary>
    private RalraNo OwnerSpread =>
      ((global::SpreadWorksheet2)((Workbook)(global::SpreadWorkbookImpl)this.m_wb).ActiveSheet).SheetView.RalraNo;

    /// <summary>
    /// Records the chosen colour for the gradient pickers and copies it into the matching pattern
    /// picker's recent list: the first colour goes to foreground, the second to background. Both
    /// previews are then refreshed.
    /// </summary>
    private void OnGradientColorSelected(object sender, QueryValueEventArgs e)
    {
      var cp = (ColorPicker) sender;
      cp.AddRecentSelectedColor((Color)e.Result);
      OwnerSpread.ColorPalette = cp.RecentColors;

      if (sender == quickCl1)
      {
        quickClFore.AddRecentSelectedColor((Color)e.Result);
      }
      else
      {
        quickClBack.AddRecentSelectedColor((Color)e.Result);
      }

      UpdateGradientPreview();
      UpdatePatternSelection();
      this.previewPatternItems.ShowGridLines = this.quickCl1.Color;
      this.previewPatternItems.Columns = this.quickCl2.Color;
      this.previewPatternItems.Invalidate();
      this.GradientChanged = true;
    }

    /// <summary>
    /// Mirror of OnGradientColorSelected: pattern colours are also added to the matching gradient
    /// picker's recent list, and the palette colours are updated.
    /// </summary>
    private void OnPatternColorSelected(object sender, QueryValueEventArgs e)
    {
      var cp = (ColorPicker) sender;

      cp.AddRecentSelectedColor((Color)e.Result);
      OwnerSpread.ColorPalette = cp.RecentColors;

      if (sender == quickClFore)
      {
        this.previewPatternItems.ShowGridLines = cp.Color;
        quickCl1.AddRecentSelectedColor((Color)e.Result);
      }
      else
      {
        this.previewPatternItems.Columns = cp.Color;
        quickCl2.AddRecentSelectedColor((Color)e.Result);
      }

      UpdateGradientPreview();
      UpdatePatternSelection();
      this.PatternChanged = true;
    }

    /// <summary>
    /// Hides the palette while either colour is empty. During initialization only its visibility
    /// changes. Without a pattern, it focuses cell 0 if nothing is focused yet; with one, it
    /// focuses that pattern's index, which is -1 when the pattern is not in the list.
    /// </summary>
    private void UpdatePatternSelection(PatternType pt = PatternType.None)
    {
      if (quickClFore.Color.IsEmpty() || quickClBack.Color.IsEmpty())
      {
        this.previewPatternItems.Visible = false;
        return;
      }

      this.previewPatternItems.Visible = true;
      if (m_bInituialize) return;

      if (pt == PatternType.None)
      {
        var selectedIndex = this.previewPatternItems.FocusedIndex;
        if (selectedIndex < 0)
          this.previewPatternItems.FocusedIndex = 0;
        else
          this.UpdatePatternName(selectedIndex);
      }
      else
      {
        var index = this.m_PatternList.IndexOf(pt);
        this.previewPatternItems.FocusedIndex = index;
        this.UpdatePatternName(index);
      }
    }

    private void OnDarkScroll(object sender, ScrollEventArgs e)
    {
      // Rebuilds the previews only when scrolling ends, not on every intermediate value.
      if (e.Type == ScrollEventType.EndScroll)
        UpdateGradientPreview();
      this.GradientChanged = true;
    }

    private void OnHorizontalShadeCheckedChanged(object sender, EventArgs e)
    {
      // During initialization, checking a radio does not mark the gradient as changed.
      if (this.m_bInituialize)
        return;
      // Both the unchecked and the checked radio raise this event; only the checked one changes
      // the style, but both set the change flag.
      if (this.rdoHoziShade.Checked)
      {
        this.CurrentGradientStyle = GradientStyle.Horizontal;
        NormalizeGradientSettings();
        UpdateGradientPreview();
      }

      this.GradientChanged = true;
    }

    private void OnVerticalShadeCheckedChanged(object sender, EventArgs e)
    {
      if (this.m_bInituialize)
        return;
      if (this.rdoVerShade.Checked)
      {
        this.CurrentGradientStyle = GradientStyle.Vertical;
        NormalizeGradientSettings();
        UpdateGradientPreview();
      }

      this.GradientChanged = true;
    }

    private void OnDiagonalUpShadeCheckedChanged(object sender, EventArgs e)
    {
      if (this.m_bInituialize)
        return;
      if (this.rdoDiaUpShade.Checked)
      {
        this.CurrentGradientStyle = GradientStyle.DiagonalUp;
        NormalizeGradientSettings();
        UpdateGradientPreview();
      }

      this.GradientChanged = true;
    }

    private void OnDiagonalDownShadeCheckedChanged(object sender, EventArgs e)
    {
      if (this.m_bInituialize)
        return;
      if (this.rdoDiaDownShade.Checked)
      {
        this.CurrentGradientStyle = GradientStyle.DiagonalDown;
        NormalizeGradientSettings();
        UpdateGradientPreview();
      }

      this.GradientChanged = true;
    }

    private void OnCornerShadeCheckedChanged(object sender, EventArgs e)
    {
      if (this.m_bInituialize)
        return;
      if (this.rdoCornerShade.Checked)
      {
        this.CurrentGradientStyle = GradientStyle.FromCorner;
        NormalizeGradientSettings();
        UpdateGradientPreview();
      }

      this.GradientChanged = true;
    }

    private void OnCenterShadeCheckedChanged(object sender, EventArgs e)
    {
      if (this.m_bInituialize)
        return;
      if (this.rdoCenterShade.Checked)
      {
        this.CurrentGradientStyle = GradientStyle.FromCenter;
        NormalizeGradientSettings();
        UpdateGradientPreview();
      }

      this.GradientChanged = true;
    }

    private void OnPresetSelectedIndexChanged(object sender, EventArgs e)
    {
      UpdateGradientPreview();
      this.GradientChanged = true;
    }

    private void OnFromScrollValueChanged(object sender, EventArgs e)
    {
      NormalizeGradientSettings();

      // A ScrollBar raises ValueChanged only when its value differs, so the spin box and scroll
      // bar echo each other at most once.
      if (this.updownFrom.Value != this.hscFrom.Value)
        this.updownFrom.Value = this.hscFrom.Value;
      this.GradientChanged = true;
    }

    private void OnFromUpDownValueChanged(object sender, EventArgs e)
    {
      NormalizeGradientSettings();
      // Copies the spin-box value back to the bar; the bar's handler then finds both equal and
      // stops.
      this.hscFrom.Value = (int) this.updownFrom.Value;
      this.GradientChanged = true;
    }

    private void OnToScrollValueChanged(object sender, EventArgs e)
    {
      NormalizeGradientSettings();
      if (this.updownTo.Value != this.hscTo.Value)
        this.updownTo.Value = this.hscTo.Value;
      // The To handlers also set m_bClPicRatio.
      this.m_bClPicRatio = true;
      this.GradientChanged = true;
    }

    private void OnToUpDownValueChanged(object sender, EventArgs e)
    {
      NormalizeGradientSettings();
      this.hscTo.Value = (int) this.updownTo.Value;
      this.m_bClPicRatio = true;
      this.GradientChanged = true;
    }

    private void OnRotateCheckedChanged(object sender, EventArgs e)
    {
      // Shared by the gradient, texture and picture rotate boxes; RotateEffect then mirrors the
      // value into the other two.
      CheckBox checkBox = sender as System.Windows.Forms.CheckBox;
      this.RotateEffect = checkBox.Checked;
    }

    private void OnTabSelectedIndexChanged(object sender, EventArgs e)
    {
      // Tabs are matched by index in the full four-tab order. Gradient and pattern restore OK from
      // their change flags; texture and picture enable OK only once an image is loaded.
      if (m_tabFillEffect.SelectedIndex == 0)
      {
        UpdateGradientPreview();
        this.btnOK.Enabled = this.GradientChanged;
      }
      else if (m_tabFillEffect.SelectedIndex == 1)
      {
        if (this.m_brTexture == null)
        {
          this.cbRotateFilltxt.Enabled = false;
          this.btnOK.Enabled = false;
        }
        else
        {
          this.cbRotateFilltxt.Enabled = true;
          this.btnOK.Enabled = true;
        }
      }
      else if (m_tabFillEffect.SelectedIndex == 2)
        this.btnOK.Enabled = this.PatternChanged;
      else
      {
        if (this.m_brPic == null)
        {
          this.cbLockPicRatio.Enabled = false;
          this.cbRotateFillPic.Enabled = false;
          this.btnOK.Enabled = false;
        }
        else
        {
          this.cbLockPicRatio.Enabled = true;
          this.cbRotateFillPic.Enabled = true;
          this.btnOK.Enabled = true;
        }
      }
    }

    /// <summary>
    /// True only when both pattern colours are set and a palette cell is focused.
    /// </summary>
    private bool HasPatternSelection()
    {
      if (quickClFore.Color.IsEmpty() || quickClBack.Color.IsEmpty()) return false;
      return !(this.previewPatternItems.FocusedIndex == -1);
    }

    private void UpdateRotateCheckBox()
    {
      // When the box is re-enabled after being disabled, it is also checked again; the sample box
      // is then repainted.
      if (this.GradientVariant <= 4)
      {
        if (!cbRotateEffectGra.Enabled)
          cbRotateEffectGra.Checked = true;
        cbRotateEffectGra.Enabled = true;
        pbGradient.Invalidate();
      }
      else
      {
        cbRotateEffectGra.Enabled = false;
      }
    }

    /// <summary>
    /// Applies the DPI factor to scroll-bar heights and to the preset drop-down height; for
    /// example, a factor of 1.5 turns 80 into 120.
    /// </summary>
    protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
    {
      base.ScaleControl(factor, specified);
      hscFrom.Height = (int)Math.Round(hscFrom.Height * factor.Height);
      hscTo.Height = (int)Math.Round(hscTo.Height * factor.Height);
      hscDark.Height = (int)Math.Round(hscDark.Height * factor.Height);
      cboPreset.DropDownHeight = (int) Math.Round((double)(m_cpMaxSchemeColor * factor.Height));
    }
    
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
      // An arrow key on a focused but unchecked one-colour or horizontal radio checks it and
      // consumes the key.
      if (keyData == Keys.Up || keyData == Keys.Down || keyData == Keys.Left || keyData == Keys.Right)
      {
        if (rdo1Color.Focused && !rdo1Color.Checked)
        {
          rdo1Color.Checked = true;
          return true;
        }
        if (rdoHoziShade.Focused && !rdoHoziShade.Checked)
        {
          rdoHoziShade.Checked = true;
          return true;
        }
      }

      return base.ProcessCmdKey(ref msg, keyData);
    }
    
    protected override void Dispose(bool disposing)
    {
      if (disposing && (this.components != null))
      {
        this.components.Dispose();
      }
      base.Dispose(disposing);
    }
    
    /// <summary>
    /// Builds the fixed layout. It reads m_bClickByCodeSetGrp to choose the tabs and PreviewSheet
    /// to build the two palettes (2 variant columns, 8 pattern columns). The three scroll bars have
    /// Maximum 119 and LargeChange 20, so the highest value a user can reach is 100.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FillEffectForm));
      this.splitContainer2 = new System.Windows.Forms.Panel();
      this.quickClFore = new FarPoint.Win.Spread.Controls.ColorPicker();
      this.lbForegr = new System.Windows.Forms.Label();
      this.quickClBack = new FarPoint.Win.Spread.Controls.ColorPicker();
      this.lbBackgr = new System.Windows.Forms.Label();
      this.splitContainer1 = new System.Windows.Forms.SplitContainer();
      this.grbShading = new System.Windows.Forms.GroupBox();
      this.rdoCenterShade = new System.Windows.Forms.RadioButton();
      this.rdoCornerShade = new System.Windows.Forms.RadioButton();
      this.rdoDiaDownShade = new System.Windows.Forms.RadioButton();
      this.rdoDiaUpShade = new System.Windows.Forms.RadioButton();
      this.rdoVerShade = new System.Windows.Forms.RadioButton();
      this.rdoHoziShade = new System.Windows.Forms.RadioButton();
      this.grbVariants = new System.Windows.Forms.GroupBox();
      this.previewVariantGradient = new BrushPalette(this.PreviewSheet);
      this.m_tabFillEffect = new System.Windows.Forms.TabControl();
      this.tabGradient = new System.Windows.Forms.TabPage();
      this.panelGra_main = new System.Windows.Forms.TableLayoutPanel();
      this.pnlSampleGra = new System.Windows.Forms.Panel();
      this.pbGradient = new System.Windows.Forms.PictureBox();
      this.lbSample1 = new System.Windows.Forms.Label();
      this.panelGra = new System.Windows.Forms.TableLayoutPanel();
      this.tblTransparencyLayout = new System.Windows.Forms.TableLayoutPanel();
      this.cbRotateEffectGra = new System.Windows.Forms.CheckBox();
      this.grbTransparentcy = new System.Windows.Forms.GroupBox();
      this.updownTo = new UnitNumericUpDown();
      this.hscTo = new System.Windows.Forms.HScrollBar();
      this.lbTo = new System.Windows.Forms.Label();
      this.updownFrom = new UnitNumericUpDown();
      this.hscFrom = new System.Windows.Forms.HScrollBar();
      this.lbFrom = new System.Windows.Forms.Label();
      this.grbColors = new System.Windows.Forms.GroupBox();
      this.tblColorsSel = new System.Windows.Forms.TableLayoutPanel();
      this.pnSelector = new System.Windows.Forms.Panel();
      this.rdoPreset = new System.Windows.Forms.RadioButton();
      this.rdo2Color = new System.Windows.Forms.RadioButton();
      this.rdo1Color = new System.Windows.Forms.RadioButton();
      this.pnSelect = new System.Windows.Forms.Panel();
      this.pnPreset = new System.Windows.Forms.Panel();
      this.cboPreset = new System.Windows.Forms.ComboBox();
      this.lbPreset = new System.Windows.Forms.Label();
      this.pnDarkAlp = new System.Windows.Forms.Panel();
      this.lbDark = new System.Windows.Forms.Label();
      this.lbLight = new System.Windows.Forms.Label();
      this.hscDark = new System.Windows.Forms.HScrollBar();
      this.pnCl2 = new System.Windows.Forms.Panel();
      this.quickCl2 = new FarPoint.Win.Spread.Controls.ColorPicker();
      this.lbColor2 = new System.Windows.Forms.Label();
      this.pnCl1 = new System.Windows.Forms.Panel();
      this.quickCl1 = new FarPoint.Win.Spread.Controls.ColorPicker();
      this.lbColor1 = new System.Windows.Forms.Label();
      this.tabTexture = new System.Windows.Forms.TabPage();
      this.tblTexture = new System.Windows.Forms.TableLayoutPanel();
      this.panelTexture = new System.Windows.Forms.TableLayoutPanel();
      this.cbRotateFilltxt = new System.Windows.Forms.CheckBox();
      this.panel13 = new System.Windows.Forms.Panel();
      this.btnSelectTexture = new System.Windows.Forms.Button();
      this.lbTextureName = new System.Windows.Forms.Label();
      this.pnTexture = new System.Windows.Forms.Panel();
      this.lbTexture = new System.Windows.Forms.Label();
      this.panel2 = new System.Windows.Forms.Panel();
      this.pbTexture = new System.Windows.Forms.PictureBox();
      this.lbSample2 = new System.Windows.Forms.Label();
      this.tabPattern = new System.Windows.Forms.TabPage();
      this.tblPattern = new System.Windows.Forms.TableLayoutPanel();
      this.panel3 = new System.Windows.Forms.Panel();
      this.pbPattern = new System.Windows.Forms.PictureBox();
      this.lbSample3 = new System.Windows.Forms.Label();
      this.panelPattern = new System.Windows.Forms.TableLayoutPanel();
      this.panel15 = new System.Windows.Forms.Panel();
      this.lbPatternName = new System.Windows.Forms.Label();
      this.panel9 = new System.Windows.Forms.Panel();
      this.previewPatternItems = new BrushPalette(this.PreviewSheet);
      this.cbRotateFillPattern = new System.Windows.Forms.CheckBox();
      this.lbPattern = new System.Windows.Forms.Label();
      this.tabPicture = new System.Windows.Forms.TabPage();
      this.tblPicture = new System.Windows.Forms.TableLayoutPanel();
      this.panel4 = new System.Windows.Forms.Panel();
      this.pbPicture = new System.Windows.Forms.PictureBox();
      this.lbSample4 = new System.Windows.Forms.Label();
      this.panelPicture = new System.Windows.Forms.TableLayoutPanel();
      this.cbRotateFillPic = new System.Windows.Forms.CheckBox();
      this.cbLockPicRatio = new System.Windows.Forms.CheckBox();
      this.panel11 = new System.Windows.Forms.Panel();
      this.btnSelectPic = new System.Windows.Forms.Button();
      this.lbPicName = new System.Windows.Forms.Label();
      this.pbPictureBig = new System.Windows.Forms.PictureBox();
      this.lbPicture = new System.Windows.Forms.Label();
      this.pnButton = new System.Windows.Forms.Panel();
      this.percentSymbol = new System.Windows.Forms.Label();
      this.btnOK = new System.Windows.Forms.Button();
      this.btnCancel = new System.Windows.Forms.Button();
      this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
      this.splitContainer2.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
      this.splitContainer1.Panel1.SuspendLayout();
      this.splitContainer1.Panel2.SuspendLayout();
      this.splitContainer1.SuspendLayout();
      this.grbShading.SuspendLayout();
      this.grbVariants.SuspendLayout();
      this.m_tabFillEffect.SuspendLayout();
      this.tabGradient.SuspendLayout();
      this.panelGra_main.SuspendLayout();
      this.pnlSampleGra.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pbGradient)).BeginInit();
      this.panelGra.SuspendLayout();
      this.tblTransparencyLayout.SuspendLayout();
      this.grbTransparentcy.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.updownTo)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.updownFrom)).BeginInit();
      this.grbColors.SuspendLayout();
      this.tblColorsSel.SuspendLayout();
      this.pnSelector.SuspendLayout();
      this.pnSelect.SuspendLayout();
      this.pnPreset.SuspendLayout();
      this.pnDarkAlp.SuspendLayout();
      this.pnCl2.SuspendLayout();
      this.pnCl1.SuspendLayout();
      this.tabTexture.SuspendLayout();
      this.tblTexture.SuspendLayout();
      this.panelTexture.SuspendLayout();
      this.panel13.SuspendLayout();
      this.panel2.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pbTexture)).BeginInit();
      this.tabPattern.SuspendLayout();
      this.tblPattern.SuspendLayout();
      this.panel3.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pbPattern)).BeginInit();
      this.panelPattern.SuspendLayout();
      this.panel9.SuspendLayout();
      this.tabPicture.SuspendLayout();
      this.tblPicture.SuspendLayout();
      this.panel4.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pbPicture)).BeginInit();
      this.panelPicture.SuspendLayout();
      this.panel11.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pbPictureBig)).BeginInit();
      this.pnButton.SuspendLayout();
      this.SuspendLayout();
      // 
      // splitContainer2
      // 
      this.splitContainer2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.splitContainer2.Location = new System.Drawing.Point(1, 0);
      this.splitContainer2.Margin = new System.Windows.Forms.Padding(1, 0, 0, 0);
      this.splitContainer2.Name = "splitContainer2";
      this.splitContainer2.Controls.Add(this.quickClFore);
      this.splitContainer2.Controls.Add(this.lbForegr);
      this.splitContainer2.Controls.Add(this.quickClBack);
      this.splitContainer2.Controls.Add(this.lbBackgr);
      this.splitContainer2.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
      this.splitContainer2.Size = new System.Drawing.Size(291, 49);
      this.splitContainer2.TabIndex = 5;
      // 
      // quickClFore
      // 
      this.quickClFore.BackColor = System.Drawing.Color.White;
      this.quickClFore.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
      this.quickClFore.Location = new System.Drawing.Point(3, 23);
      this.quickClFore.Name = "quickClFore";
      this.quickClFore.Size = new System.Drawing.Size(133, 21);
      this.quickClFore.TabIndex = 7;
      // 
      // lbForegr
      // 
      this.lbForegr.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
      this.lbForegr.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.lbForegr.Location = new System.Drawing.Point(0, 3);
      this.lbForegr.Name = "lbForegr";
      this.lbForegr.Size = new System.Drawing.Size(138, 20);
      this.lbForegr.TabIndex = 6;
      this.lbForegr.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // quickClBack
      // 
      this.quickClBack.BackColor = System.Drawing.Color.White;
      this.quickClBack.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
      this.quickClBack.Location = new System.Drawing.Point(146, 23);
      this.quickClBack.Name = "quickClBack";
      this.quickClBack.Size = new System.Drawing.Size(133, 21);
      this.quickClBack.TabIndex = 9;
      // 
      // lbBackgr
      // 
      this.lbBackgr.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
      this.lbBackgr.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.lbBackgr.Location = new System.Drawing.Point(143, 3);
      this.lbBackgr.Name = "lbBackgr";
      this.lbBackgr.Size = new System.Drawing.Size(138, 20);
      this.lbBackgr.TabIndex = 8;
      this.lbBackgr.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // splitContainer1
      // 
      this.splitContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.splitContainer1.IsSplitterFixed = true;
      this.splitContainer1.Location = new System.Drawing.Point(0, 0);
      this.splitContainer1.Margin = new System.Windows.Forms.Padding(0);
      this.splitContainer1.Name = "splitContainer1";
      // 
      // splitContainer1.Panel1
      // 
      this.splitContainer1.Panel1.Controls.Add(this.grbShading);
      // 
      // splitContainer1.Panel2
      // 
      this.splitContainer1.Panel2.Controls.Add(this.grbVariants);
      this.splitContainer1.Size = new System.Drawing.Size(288, 138);
      this.splitContainer1.SplitterDistance = 144;
      this.splitContainer1.TabIndex = 29;
      // 
      // grbShading
      // 
      this.grbShading.Controls.Add(this.rdoCenterShade);
      this.grbShading.Controls.Add(this.rdoCornerShade);
      this.grbShading.Controls.Add(this.rdoDiaDownShade);
      this.grbShading.Controls.Add(this.rdoDiaUpShade);
      this.grbShading.Controls.Add(this.rdoVerShade);
      this.grbShading.Controls.Add(this.rdoHoziShade);
      this.grbShading.Location = new System.Drawing.Point(3, 0);
      this.grbShading.Name = "grbShading";
      this.grbShading.Padding = new System.Windows.Forms.Padding(3);
      this.grbShading.Size = new System.Drawing.Size(142, 138);
      this.grbShading.TabIndex = 30;
      this.grbShading.TabStop = false;
      // 
      // rdoCenterShade
      // 
      this.rdoCenterShade.Dock = System.Windows.Forms.DockStyle.Top;
      this.rdoCenterShade.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.rdoCenterShade.Location = new System.Drawing.Point(5, 111);
      this.rdoCenterShade.Name = "rdoCenterShade";
      this.rdoCenterShade.Size = new System.Drawing.Size(134, 19);
      this.rdoCenterShade.TabIndex = 36;
      this.rdoCenterShade.TabStop = true;
      this.rdoCenterShade.UseVisualStyleBackColor = true;
      // 
      // rdoCornerShade
      // 
      this.rdoCornerShade.Dock = System.Windows.Forms.DockStyle.Top;
      this.rdoCornerShade.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.rdoCornerShade.Location = new System.Drawing.Point(5, 92);
      this.rdoCornerShade.Name = "rdoCornerShade";
      this.rdoCornerShade.Size = new System.Drawing.Size(134, 19);
      this.rdoCornerShade.TabIndex = 35;
      this.rdoCornerShade.TabStop = true;
      this.rdoCornerShade.UseVisualStyleBackColor = true;
      // 
      // rdoDiaDownShade
      // 
      this.rdoDiaDownShade.Dock = System.Windows.Forms.DockStyle.Top;
      this.rdoDiaDownShade.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.rdoDiaDownShade.Location = new System.Drawing.Point(5, 73);
      this.rdoDiaDownShade.Name = "rdoDiaDownShade";
      this.rdoDiaDownShade.Size = new System.Drawing.Size(134, 19);
      this.rdoDiaDownShade.TabIndex = 34;
      this.rdoDiaDownShade.TabStop = true;
      this.rdoDiaDownShade.UseVisualStyleBackColor = true;
      // 
      // rdoDiaUpShade
      // 
      this.rdoDiaUpShade.Dock = System.Windows.Forms.DockStyle.Top;
      this.rdoDiaUpShade.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.rdoDiaUpShade.Location = new System.Drawing.Point(5, 54);
      this.rdoDiaUpShade.Name = "rdoDiaUpShade";
      this.rdoDiaUpShade.Size = new System.Drawing.Size(134, 19);
      this.rdoDiaUpShade.TabIndex = 33;
      this.rdoDiaUpShade.TabStop = true;
      this.rdoDiaUpShade.UseVisualStyleBackColor = true;
      // 
      // rdoVerShade
      // 
      this.rdoVerShade.Dock = System.Windows.Forms.DockStyle.Top;
      this.rdoVerShade.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.rdoVerShade.Location = new System.Drawing.Point(5, 35);
      this.rdoVerShade.Name = "rdoVerShade";
      this.rdoVerShade.Size = new System.Drawing.Size(134, 19);
      this.rdoVerShade.TabIndex = 32;
      this.rdoVerShade.TabStop = true;
      this.rdoVerShade.UseVisualStyleBackColor = true;
      // 
      // rdoHoziShade
      // 
      this.rdoHoziShade.Dock = System.Windows.Forms.DockStyle.Top;
      this.rdoHoziShade.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.rdoHoziShade.Location = new System.Drawing.Point(5, 16);
      this.rdoHoziShade.Name = "rdoHoziShade";
      this.rdoHoziShade.Size = new System.Drawing.Size(134, 19);
      this.rdoHoziShade.TabIndex = 31;
      this.rdoHoziShade.TabStop = true;
      this.rdoHoziShade.UseVisualStyleBackColor = true;
      // 
      // grbVariants
      // 
      this.grbVariants.Controls.Add(this.previewVariantGradient);
      this.grbVariants.Location = new System.Drawing.Point(0, 0);
      this.grbVariants.Name = "grbVariants";
      this.grbVariants.Padding = new System.Windows.Forms.Padding(3);
      this.grbVariants.Size = new System.Drawing.Size(140, 138);
      this.grbVariants.TabIndex = 37;
      this.grbVariants.TabStop = false;
      // 
      // previewVariantGradient
      // 
      ((GridBase)this.previewVariantGradient).ShowGridLines = true;
      this.previewVariantGradient.Dock = System.Windows.Forms.DockStyle.Fill;
      this.previewVariantGradient.FocusedIndex = -1;
      this.previewVariantGradient.HoverSelect = false;
      this.previewVariantGradient.CellHeight = 55;
      this.previewVariantGradient.CellWidth = 64;
      this.previewVariantGradient.Location = new System.Drawing.Point(3, 16);
      this.previewVariantGradient.Name = "previewVariantGradient";
      ((GridBase)this.previewVariantGradient).Columns = 2;
      this.previewVariantGradient.SelectedIndex = -1;
      this.previewVariantGradient.Size = new System.Drawing.Size(132, 119);
      this.previewVariantGradient.Spacing = 2;
      this.previewVariantGradient.TabIndex = 0;
      // 
      // m_tabFillEffect
      // 
      if (m_bClickByCodeSetGrp)
      {
        this.m_tabFillEffect.Controls.Add(this.tabGradient);
        this.m_tabFillEffect.Controls.Add(this.tabTexture);
        this.m_tabFillEffect.Controls.Add(this.tabPattern);
        this.m_tabFillEffect.Controls.Add(this.tabPicture);
      }
      else
      {
        this.m_tabFillEffect.Controls.Add(this.tabPattern);
      }
      this.m_tabFillEffect.Dock = System.Windows.Forms.DockStyle.Fill;
      this.m_tabFillEffect.Location = new System.Drawing.Point(5, 5);
      this.m_tabFillEffect.Name = "tabControl1";
      this.m_tabFillEffect.SelectedIndex = 0;
      this.m_tabFillEffect.Size = new System.Drawing.Size(374, 390);
      this.m_tabFillEffect.TabIndex = 0;
      // 
      // tabGradient
      // 
      this.tabGradient.Controls.Add(this.panelGra_main);
      this.tabGradient.Location = new System.Drawing.Point(4, 22);
      this.tabGradient.Name = "tabGradient";
      this.tabGradient.Size = new System.Drawing.Size(366, 385);
      this.tabGradient.TabIndex = 0;
      this.tabGradient.UseVisualStyleBackColor = true;
      // 
      // panelGra_main
      // 
      this.panelGra_main.ColumnCount = 2;
      this.panelGra_main.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 80F));
      this.panelGra_main.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
      this.panelGra_main.Controls.Add(this.pnlSampleGra, 1, 0);
      this.panelGra_main.Controls.Add(this.panelGra, 0, 0);
      this.panelGra_main.Dock = System.Windows.Forms.DockStyle.Fill;
      this.panelGra_main.Location = new System.Drawing.Point(0, 0);
      this.panelGra_main.Name = "tblGradient";
      this.panelGra_main.Padding = new System.Windows.Forms.Padding(3);
      this.panelGra_main.RowCount = 1;
      this.panelGra_main.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.panelGra_main.Size = new System.Drawing.Size(366, 351);
      this.panelGra_main.TabIndex = 0;
      // 
      // pnlSampleGra
      // 
      this.pnlSampleGra.Controls.Add(this.pbGradient);
      this.pnlSampleGra.Controls.Add(this.lbSample1);
      this.pnlSampleGra.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.pnlSampleGra.Location = new System.Drawing.Point(294, 257);
      this.pnlSampleGra.Name = "panel1";
      this.pnlSampleGra.Size = new System.Drawing.Size(66, 88);
      this.pnlSampleGra.TabIndex = 0;
      // 
      // pbGradient
      // 
      this.pbGradient.BackColor = System.Drawing.SystemColors.Control;
      this.pbGradient.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
      this.pbGradient.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.pbGradient.Dock = System.Windows.Forms.DockStyle.Fill;
      this.pbGradient.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.pbGradient.Location = new System.Drawing.Point(0, 20);
      this.pbGradient.Name = "pbGradient";
      this.pbGradient.Size = new System.Drawing.Size(66, 68);
      this.pbGradient.TabIndex = 1;
      this.pbGradient.TabStop = false;
      // 
      // lbSample1
      // 
      this.lbSample1.Dock = System.Windows.Forms.DockStyle.Top;
      this.lbSample1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.lbSample1.Location = new System.Drawing.Point(0, 0);
      this.lbSample1.Name = "lbSample1";
      this.lbSample1.Size = new System.Drawing.Size(66, 20);
      this.lbSample1.TabIndex = 0;
      this.lbSample1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // panelGra
      // 
      this.panelGra.ColumnCount = 1;
      this.panelGra.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.panelGra.Controls.Add(this.cbRotateEffectGra, 0, 3);
      this.panelGra.Controls.Add(this.splitContainer1, 0, 2);
      this.panelGra.Controls.Add(this.grbTransparentcy, 0, 1);
      this.panelGra.Controls.Add(this.grbColors, 0, 0);
      this.panelGra.Dock = System.Windows.Forms.DockStyle.Fill;
      this.panelGra.Location = new System.Drawing.Point(0, 0);
      this.panelGra.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
      this.panelGra.Name = "panelGra";
      this.panelGra.RowCount = 4;
      this.panelGra.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.panelGra.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.panelGra.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.panelGra.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.panelGra.Size = new System.Drawing.Size(288, 355);
      this.panelGra.TabIndex = 1;
      // 
      // cbRotateEffectGra
      // 
      this.cbRotateEffectGra.AutoSize = true;
      this.cbRotateEffectGra.Checked = true;
      this.cbRotateEffectGra.CheckState = System.Windows.Forms.CheckState.Checked;
      this.cbRotateEffectGra.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.cbRotateEffectGra.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.cbRotateEffectGra.Location = new System.Drawing.Point(0, 0);
      this.cbRotateEffectGra.Name = "cbRotateEffectGra";
      this.cbRotateEffectGra.Margin = new System.Windows.Forms.Padding(0);
      this.cbRotateEffectGra.Size = new System.Drawing.Size(288, 14);
      this.cbRotateEffectGra.TabIndex = 38;
      this.cbRotateEffectGra.UseVisualStyleBackColor = true;
      // 
      // grbTransparentcy
      // 
      this.grbTransparentcy.Controls.Add(this.tblTransparencyLayout);
      this.grbTransparentcy.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.grbTransparentcy.Location = new System.Drawing.Point(0, 0);
      this.grbTransparentcy.Name = "grbTransparentcy";
      this.grbTransparentcy.Height = 76;
      this.grbTransparentcy.TabIndex = 22;
      this.grbTransparentcy.TabStop = false;
      // 
      // tblTransparencyLayout
      // 
      this.tblTransparencyLayout.ColumnCount = 4;
      this.tblTransparencyLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tblTransparencyLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 70F));
      this.tblTransparencyLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 30F));
      this.tblTransparencyLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
      this.tblTransparencyLayout.Controls.Add(this.lbFrom, 0, 0);
      this.tblTransparencyLayout.Controls.Add(this.hscFrom, 1, 0);
      this.tblTransparencyLayout.Controls.Add(this.updownFrom, 2, 0);
      this.tblTransparencyLayout.Controls.Add(this.lbTo, 0, 1);
      this.tblTransparencyLayout.Controls.Add(this.hscTo, 1, 1);
      this.tblTransparencyLayout.Controls.Add(this.updownTo, 2, 1);
      this.tblTransparencyLayout.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tblTransparencyLayout.Name = "tblTransparencyLayout";
      this.tblTransparencyLayout.RowCount = 3;
      this.tblTransparencyLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
      this.tblTransparencyLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
      this.tblTransparencyLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 4F));
      // 
      // updownTo
      // 
      this.updownTo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.updownTo.Increment = new decimal(new int[] {
            2,
            0,
            0,
            0});
      this.updownTo.Name = "updownTo";
      this.updownTo.TabIndex = 27;
      // 
      // hscTo
      // 
      this.hscTo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.hscTo.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.hscTo.LargeChange = 20;
      this.hscTo.Maximum = 119;
      this.hscTo.Name = "hscTo";
      this.hscTo.SmallChange = 2;
      this.hscTo.TabIndex = 28;
      // 
      // lbTo
      // 
      this.lbTo.Anchor = System.Windows.Forms.AnchorStyles.Left;
      this.lbTo.AutoSize = true;
      this.lbTo.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.lbTo.Name = "lbTo";
      this.lbTo.TabIndex = 26;
      this.lbTo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // updownFrom
      // 
      this.updownFrom.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.updownFrom.Increment = new decimal(new int[] {
            2,
            0,
            0,
            0});
      this.updownFrom.Name = "updownFrom";
      this.updownFrom.TabIndex = 24;
      // 
      // hscFrom
      // 
      this.hscFrom.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.hscFrom.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.hscFrom.LargeChange = 20;
      this.hscFrom.Maximum = 119;
      this.hscFrom.Name = "hscFrom";
      this.hscFrom.SmallChange = 2;
      this.hscFrom.TabIndex = 25;
      // 
      // lbFrom
      // 
      this.lbFrom.Anchor = System.Windows.Forms.AnchorStyles.Left;
      this.lbFrom.AutoSize = true;
      this.lbFrom.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.lbFrom.Name = "lbFrom";
      this.lbFrom.TabIndex = 23;
      this.lbFrom.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // grbColors
      // 
      this.grbColors.Controls.Add(this.tblColorsSel);
      this.grbColors.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.grbColors.Location = new System.Drawing.Point(0, 0);
      this.grbColors.Name = "grbColors";
      this.grbColors.Size = new System.Drawing.Size(288, 109);
      this.grbColors.TabIndex = 2;
      this.grbColors.TabStop = false;
      // 
      // tblColorsSel
      // 
      this.tblColorsSel.ColumnCount = 2;
      this.tblColorsSel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
      this.tblColorsSel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
      this.tblColorsSel.Controls.Add(this.pnSelector, 0, 0);
      this.tblColorsSel.Controls.Add(this.pnSelect, 1, 0);
      this.tblColorsSel.Location = new System.Drawing.Point(3, 16);
      this.tblColorsSel.Name = "tableLayoutPanel3";
      this.tblColorsSel.RowCount = 1;
      this.tblColorsSel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
      this.tblColorsSel.Size = new System.Drawing.Size(282, 90);
      this.tblColorsSel.TabIndex = 3;
      // 
      // pnSelector
      // 
      this.pnSelector.Controls.Add(this.rdoPreset);
      this.pnSelector.Controls.Add(this.rdo2Color);
      this.pnSelector.Controls.Add(this.rdo1Color);
      this.pnSelector.Dock = System.Windows.Forms.DockStyle.Fill;
      this.pnSelector.Location = new System.Drawing.Point(3, 3);
      this.pnSelector.Name = "panel8";
      this.pnSelector.Padding = new System.Windows.Forms.Padding(2);
      this.pnSelector.Size = new System.Drawing.Size(135, 84);
      this.pnSelector.TabIndex = 4;
      // 
      // rdoPreset
      // 
      this.rdoPreset.Dock = System.Windows.Forms.DockStyle.Top;
      this.rdoPreset.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.rdoPreset.Location = new System.Drawing.Point(2, 42);
      this.rdoPreset.Name = "rdoPreset";
      this.rdoPreset.Size = new System.Drawing.Size(131, 20);
      this.rdoPreset.TabIndex = 7;
      this.rdoPreset.TabStop = true;
      this.rdoPreset.UseVisualStyleBackColor = true;
      // 
      // rdo2Color
      // 
      this.rdo2Color.Dock = System.Windows.Forms.DockStyle.Top;
      this.rdo2Color.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.rdo2Color.Location = new System.Drawing.Point(2, 22);
      this.rdo2Color.Name = "rdo2Color";
      this.rdo2Color.Size = new System.Drawing.Size(131, 20);
      this.rdo2Color.TabIndex = 6;
      this.rdo2Color.TabStop = true;
      this.rdo2Color.UseVisualStyleBackColor = true;
      // 
      // rdo1Color
      // 
      this.rdo1Color.Dock = System.Windows.Forms.DockStyle.Top;
      this.rdo1Color.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.rdo1Color.Location = new System.Drawing.Point(2, 2);
      this.rdo1Color.Name = "rdo1Color";
      this.rdo1Color.Size = new System.Drawing.Size(131, 20);
      this.rdo1Color.TabIndex = 5;
      this.rdo1Color.TabStop = true;
      this.rdo1Color.UseVisualStyleBackColor = true;
      // 
      // pnSelect
      // 
      this.pnSelect.Controls.Add(this.pnPreset);
      this.pnSelect.Controls.Add(this.pnDarkAlp);
      this.pnSelect.Controls.Add(this.pnCl2);
      this.pnSelect.Controls.Add(this.pnCl1);
      this.pnSelect.Dock = System.Windows.Forms.DockStyle.Fill;
      this.pnSelect.Location = new System.Drawing.Point(144, 0);
      this.pnSelect.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
      this.pnSelect.Name = "pnSelect";
      this.pnSelect.Size = new System.Drawing.Size(135, 90);
      this.pnSelect.TabIndex = 8;
      // 
      // pnPreset
      // 
      this.pnPreset.Controls.Add(this.cboPreset);
      this.pnPreset.Controls.Add(this.lbPreset);
      this.pnPreset.Dock = System.Windows.Forms.DockStyle.Top;
      this.pnPreset.Location = new System.Drawing.Point(0, 120);
      this.pnPreset.Name = "pnPreset";
      this.pnPreset.Padding = new System.Windows.Forms.Padding(1);
      this.pnPreset.Size = new System.Drawing.Size(135, 45);
      this.pnPreset.TabIndex = 15;
      this.pnPreset.Visible = false;
      // 
      // cboPreset
      // 
      this.cboPreset.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.cboPreset.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cboPreset.DropDownHeight = m_cpMaxSchemeColor;
      this.cboPreset.FormattingEnabled = true;
      this.cboPreset.IntegralHeight = false;
      this.cboPreset.Location = new System.Drawing.Point(4, 20);
      this.cboPreset.MaxDropDownItems = 6;
      this.cboPreset.Name = "cboPreset";
      this.cboPreset.Size = new System.Drawing.Size(127, 21);
      this.cboPreset.TabIndex = 17;
      // 
      // lbPreset
      // 
      this.lbPreset.Dock = System.Windows.Forms.DockStyle.Top;
      this.lbPreset.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.lbPreset.Location = new System.Drawing.Point(1, 1);
      this.lbPreset.Name = "lbPreset";
      this.lbPreset.Size = new System.Drawing.Size(133, 19);
      this.lbPreset.TabIndex = 16;
      this.lbPreset.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // pnDarkAlp
      // 
      this.pnDarkAlp.Controls.Add(this.lbDark);
      this.pnDarkAlp.Controls.Add(this.lbLight);
      this.pnDarkAlp.Controls.Add(this.hscDark);
      this.pnDarkAlp.Dock = System.Windows.Forms.DockStyle.Top;
      this.pnDarkAlp.Location = new System.Drawing.Point(0, 80);
      this.pnDarkAlp.Name = "pnDarkAlp";
      this.pnDarkAlp.Padding = new System.Windows.Forms.Padding(1);
      this.pnDarkAlp.Size = new System.Drawing.Size(135, 42);
      this.pnDarkAlp.TabIndex = 18;
      this.pnDarkAlp.Visible = false;
      // 
      // lbDark
      // 
      this.lbDark.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
      this.lbDark.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.lbDark.Location = new System.Drawing.Point(1, 1);
      this.lbDark.Name = "lbDark";
      this.lbDark.Size = new System.Drawing.Size(66, 20);
      this.lbDark.TabIndex = 19;
      this.lbDark.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // lbLight
      // 
      this.lbLight.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.lbLight.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.lbLight.Location = new System.Drawing.Point(68, 1);
      this.lbLight.Name = "lbLight";
      this.lbLight.Size = new System.Drawing.Size(66, 20);
      this.lbLight.TabIndex = 20;
      this.lbLight.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      // 
      // hscDark
      // 
      this.hscDark.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.hscDark.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.hscDark.LargeChange = 20;
      this.hscDark.Location = new System.Drawing.Point(4, 21);
      this.hscDark.Maximum = 119;
      this.hscDark.Value = 19;
      this.hscDark.Name = "hscDark";
      this.hscDark.Size = new System.Drawing.Size(127, 20);
      this.hscDark.SmallChange = 5;
      this.hscDark.TabIndex = 21;
      this.hscDark.TabStop = true;
      // 
      // pnCl2
      // 
      this.pnCl2.Controls.Add(this.quickCl2);
      this.pnCl2.Controls.Add(this.lbColor2);
      this.pnCl2.Dock = System.Windows.Forms.DockStyle.Top;
      this.pnCl2.Location = new System.Drawing.Point(0, 40);
      this.pnCl2.Name = "pnCl2";
      this.pnCl2.Padding = new System.Windows.Forms.Padding(1);
      this.pnCl2.Size = new System.Drawing.Size(135, 40);
      this.pnCl2.TabIndex = 12;
      this.pnCl2.Visible = false;
      // 
      // quickCl2
      // 
      this.quickCl2.BackColor = System.Drawing.Color.White;
      this.quickCl2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.quickCl2.Location = new System.Drawing.Point(4, 18);
      this.quickCl2.Name = "quickCl2";
      this.quickCl2.Size = new System.Drawing.Size(110, 21);
      this.quickCl2.TabIndex = 14;
      // 
      // lbColor2
      // 
      this.lbColor2.Dock = System.Windows.Forms.DockStyle.Top;
      this.lbColor2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.lbColor2.Location = new System.Drawing.Point(1, 1);
      this.lbColor2.Name = "lbColor2";
      this.lbColor2.Size = new System.Drawing.Size(133, 15);
      this.lbColor2.TabIndex = 13;
      this.lbColor2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // pnCl1
      // 
      this.pnCl1.Controls.Add(this.quickCl1);
      this.pnCl1.Controls.Add(this.lbColor1);
      this.pnCl1.Dock = System.Windows.Forms.DockStyle.Top;
      this.pnCl1.Location = new System.Drawing.Point(0, 0);
      this.pnCl1.Name = "pnCl1";
      this.pnCl1.Padding = new System.Windows.Forms.Padding(1);
      this.pnCl1.Size = new System.Drawing.Size(135, 40);
      this.pnCl1.TabIndex = 9;
      this.pnCl1.Visible = false;
      // 
      // quickCl1
      // 
      this.quickCl1.BackColor = System.Drawing.Color.White;
      this.quickCl1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.quickCl1.Location = new System.Drawing.Point(4, 18);
      this.quickCl1.Name = "quickCl1";
      this.quickCl1.Size = new System.Drawing.Size(110, 21);
      this.quickCl1.TabIndex = 11;
      // 
      // lbColor1
      // 
      this.lbColor1.Dock = System.Windows.Forms.DockStyle.Top;
      this.lbColor1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.lbColor1.Location = new System.Drawing.Point(1, 1);
      this.lbColor1.Name = "lbColor1";
      this.lbColor1.Size = new System.Drawing.Size(133, 15);
      this.lbColor1.TabIndex = 10;
      this.lbColor1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // tabTexture
      // 
      this.tabTexture.Controls.Add(this.tblTexture);
      this.tabTexture.Location = new System.Drawing.Point(4, 22);
      this.tabTexture.Margin = new System.Windows.Forms.Padding(5);
      this.tabTexture.Name = "tabTexture";
      this.tabTexture.Size = new System.Drawing.Size(366, 351);
      this.tabTexture.TabIndex = 1;
      this.tabTexture.UseVisualStyleBackColor = true;
      // 
      // tblTexture
      // 
      this.tblTexture.ColumnCount = 2;
      this.tblTexture.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 80F));
      this.tblTexture.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
      this.tblTexture.Controls.Add(this.panelTexture, 0, 0);
      this.tblTexture.Controls.Add(this.panel2, 1, 0);
      this.tblTexture.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tblTexture.Location = new System.Drawing.Point(0, 0);
      this.tblTexture.Name = "tblTexture";
      this.tblTexture.Padding = new System.Windows.Forms.Padding(3);
      this.tblTexture.RowCount = 1;
      this.tblTexture.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tblTexture.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 345F));
      this.tblTexture.Size = new System.Drawing.Size(366, 351);
      this.tblTexture.TabIndex = 1;
      // 
      // panelTexture
      // 
      this.panelTexture.ColumnCount = 1;
      this.panelTexture.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.panelTexture.Controls.Add(this.cbRotateFilltxt, 0, 4);
      this.panelTexture.Controls.Add(this.panel13, 0, 3);
      this.panelTexture.Controls.Add(this.lbTextureName, 0, 2);
      this.panelTexture.Controls.Add(this.pnTexture, 0, 1);
      this.panelTexture.Controls.Add(this.lbTexture, 0, 0);
      this.panelTexture.Dock = System.Windows.Forms.DockStyle.Fill;
      this.panelTexture.Location = new System.Drawing.Point(0, 0);
      this.panelTexture.Margin = new System.Windows.Forms.Padding(0);
      this.panelTexture.Name = "panelTexture";
      this.panelTexture.RowCount = 5;
      this.panelTexture.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.panelTexture.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.panelTexture.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.panelTexture.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.panelTexture.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.panelTexture.Size = new System.Drawing.Size(292, 355);
      this.panelTexture.TabIndex = 0;
      // 
      // cbRotateFilltxt
      // 
      this.cbRotateFilltxt.AutoSize = true;
      this.cbRotateFilltxt.Checked = true;
      this.cbRotateFilltxt.CheckState = System.Windows.Forms.CheckState.Checked;
      this.cbRotateFilltxt.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.cbRotateFilltxt.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.cbRotateFilltxt.Location = new System.Drawing.Point(4, 323);
      this.cbRotateFilltxt.Margin = new System.Windows.Forms.Padding(4, 0, 0, 0);
      this.cbRotateFilltxt.Name = "cbRotateFilltxt";
      this.cbRotateFilltxt.Size = new System.Drawing.Size(288, 14);
      this.cbRotateFilltxt.TabIndex = 3;
      this.cbRotateFilltxt.UseVisualStyleBackColor = true;
      // 
      // panel13
      // 
      this.panel13.Controls.Add(this.btnSelectTexture);
      this.panel13.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.panel13.Location = new System.Drawing.Point(0, 5);
      this.panel13.Margin = new System.Windows.Forms.Padding(0, 5, 0, 0);
      this.panel13.Name = "panel13";
      this.panel13.Size = new System.Drawing.Size(292, 25);
      this.panel13.TabIndex = 4;
      // 
      // btnSelectTexture
      // 
      this.btnSelectTexture.Anchor = System.Windows.Forms.AnchorStyles.Right;
      this.btnSelectTexture.AutoSize = true;
      this.btnSelectTexture.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.btnSelectTexture.Location = new System.Drawing.Point(173, 0);
      this.btnSelectTexture.Name = "btnSelectTexture";
      this.btnSelectTexture.Size = new System.Drawing.Size(105, 25);
      this.btnSelectTexture.TabIndex = 2;
      this.btnSelectTexture.UseVisualStyleBackColor = true;
      // 
      // lbTextureName
      // 
      this.lbTextureName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.lbTextureName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.lbTextureName.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.lbTextureName.Location = new System.Drawing.Point(4, 5);
      this.lbTextureName.Margin = new System.Windows.Forms.Padding(4, 5, 0, 0);
      this.lbTextureName.Name = "lbTextureName";
      this.lbTextureName.Size = new System.Drawing.Size(288, 20);
      this.lbTextureName.TabIndex = 2;
      this.lbTextureName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // pnTexture
      // 
      this.pnTexture.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.pnTexture.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.pnTexture.Enabled = false;
      this.pnTexture.Location = new System.Drawing.Point(4, 0);
      this.pnTexture.Margin = new System.Windows.Forms.Padding(4, 0, 0, 0);
      this.pnTexture.Name = "pnTexture";
      this.pnTexture.Padding = new System.Windows.Forms.Padding(2);
      this.pnTexture.Size = new System.Drawing.Size(288, 229);
      this.pnTexture.TabIndex = 1;
      // 
      // lbTexture
      // 
      this.lbTexture.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.lbTexture.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.lbTexture.Location = new System.Drawing.Point(0, 0);
      this.lbTexture.Margin = new System.Windows.Forms.Padding(0);
      this.lbTexture.Name = "lbTexture";
      this.lbTexture.Size = new System.Drawing.Size(292, 20);
      this.lbTexture.TabIndex = 0;
      this.lbTexture.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // panel2
      // 
      this.panel2.Controls.Add(this.pbTexture);
      this.panel2.Controls.Add(this.lbSample2);
      this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.panel2.Location = new System.Drawing.Point(294, 257);
      this.panel2.Name = "panel2";
      this.panel2.Size = new System.Drawing.Size(66, 88);
      this.panel2.TabIndex = 0;
      // 
      // pbTexture
      // 
      this.pbTexture.BackColor = System.Drawing.SystemColors.Control;
      this.pbTexture.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.pbTexture.Dock = System.Windows.Forms.DockStyle.Fill;
      this.pbTexture.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.pbTexture.Location = new System.Drawing.Point(0, 20);
      this.pbTexture.Name = "pbTexture";
      this.pbTexture.Size = new System.Drawing.Size(66, 68);
      this.pbTexture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
      this.pbTexture.TabIndex = 1;
      this.pbTexture.TabStop = false;
      // 
      // lbSample2
      // 
      this.lbSample2.Dock = System.Windows.Forms.DockStyle.Top;
      this.lbSample2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.lbSample2.Location = new System.Drawing.Point(0, 0);
      this.lbSample2.Name = "lbSample2";
      this.lbSample2.Size = new System.Drawing.Size(66, 20);
      this.lbSample2.TabIndex = 0;
      this.lbSample2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // tabPattern
      // 
      this.tabPattern.Controls.Add(this.tblPattern);
      this.tabPattern.Location = new System.Drawing.Point(4, 22);
      this.tabPattern.Name = "tabPattern";
      this.tabPattern.Size = new System.Drawing.Size(366, 351);
      this.tabPattern.TabIndex = 2;
      this.tabPattern.UseVisualStyleBackColor = true;
      // 
      // tblPattern
      // 
      this.tblPattern.ColumnCount = 2;
      this.tblPattern.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 80F));
      this.tblPattern.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
      this.tblPattern.Controls.Add(this.panel3, 1, 0);
      this.tblPattern.Controls.Add(this.panelPattern, 0, 0);
      this.tblPattern.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tblPattern.Location = new System.Drawing.Point(0, 0);
      this.tblPattern.Name = "tblPattern";
      this.tblPattern.Padding = new System.Windows.Forms.Padding(3);
      this.tblPattern.RowCount = 1;
      this.tblPattern.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tblPattern.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 345F));
      this.tblPattern.Size = new System.Drawing.Size(366, 351);
      this.tblPattern.TabIndex = 1;
      // 
      // panel3
      // 
      this.panel3.Controls.Add(this.pbPattern);
      this.panel3.Controls.Add(this.lbSample3);
      this.panel3.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.panel3.Location = new System.Drawing.Point(294, 257);
      this.panel3.Name = "panel3";
      this.panel3.Size = new System.Drawing.Size(66, 88);
      this.panel3.TabIndex = 0;
      // 
      // pbPattern
      // 
      this.pbPattern.BackColor = System.Drawing.SystemColors.Control;
      this.pbPattern.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.pbPattern.Dock = System.Windows.Forms.DockStyle.Fill;
      this.pbPattern.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.pbPattern.Location = new System.Drawing.Point(0, 20);
      this.pbPattern.Name = "pbPattern";
      this.pbPattern.Size = new System.Drawing.Size(66, 68);
      this.pbPattern.TabIndex = 1;
      this.pbPattern.TabStop = false;
      // 
      // lbSample3
      // 
      this.lbSample3.Dock = System.Windows.Forms.DockStyle.Top;
      this.lbSample3.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.lbSample3.Location = new System.Drawing.Point(0, 0);
      this.lbSample3.Name = "lbSample3";
      this.lbSample3.Size = new System.Drawing.Size(66, 20);
      this.lbSample3.TabIndex = 0;
      this.lbSample3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // panelPattern
      // 
      this.panelPattern.ColumnCount = 1;
      this.panelPattern.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.panelPattern.Controls.Add(this.cbRotateFillPattern, 0, 4);
      this.panelPattern.Controls.Add(this.splitContainer2, 0, 3);
      this.panelPattern.Controls.Add(this.panel15, 0, 2);
      this.panelPattern.Controls.Add(this.panel9, 0, 1);
      this.panelPattern.Controls.Add(this.lbPattern, 0, 0);
      this.panelPattern.Dock = System.Windows.Forms.DockStyle.Fill;
      this.panelPattern.Location = new System.Drawing.Point(0, 0);
      this.panelPattern.Margin = new System.Windows.Forms.Padding(0);
      this.panelPattern.Name = "panelTexture";
      this.panelPattern.RowCount = 5;
      this.panelPattern.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.panelPattern.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.panelPattern.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.panelPattern.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.panelPattern.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.panelPattern.Size = new System.Drawing.Size(292, 355);
      this.panelPattern.TabIndex = 0;
      // 
      // panel15
      // 
      this.panel15.Controls.Add(this.lbPatternName);
      this.panel15.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.panel15.Location = new System.Drawing.Point(0, 187);
      this.panel15.Margin = new System.Windows.Forms.Padding(0);
      this.panel15.Name = "panel15";
      this.panel15.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
      this.panel15.Size = new System.Drawing.Size(292, 23);
      this.panel15.TabIndex = 4;
      // 
      // lbPatternName
      // 
      this.lbPatternName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.lbPatternName.Dock = System.Windows.Forms.DockStyle.Fill;
      this.lbPatternName.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.lbPatternName.Location = new System.Drawing.Point(2, 187);
      this.lbPatternName.Name = "lbPatternName";
      this.lbPatternName.Size = new System.Drawing.Size(270, 23);
      this.lbPatternName.TabIndex = 2;
      this.lbPatternName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // panel9
      // 
      this.panel9.Controls.Add(this.previewPatternItems);
      this.panel9.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.panel9.Location = new System.Drawing.Point(0, 22);
      this.panel9.Margin = new System.Windows.Forms.Padding(0);
      this.panel9.Name = "panel9";
      this.panel9.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
      this.panel9.Size = new System.Drawing.Size(292, 150);
      this.panel9.TabIndex = 2;
      // 
      // previewPatternItems
      // 
      ((GridBase)this.previewPatternItems).ShowGridLines = true;
      this.previewPatternItems.Dock = System.Windows.Forms.DockStyle.Fill;
      this.previewPatternItems.FocusedIndex = -1;
      this.previewPatternItems.HoverSelect = false;
      this.previewPatternItems.CellHeight = 22;
      this.previewPatternItems.CellWidth = 30;
      this.previewPatternItems.Location = new System.Drawing.Point(4, 0);
      this.previewPatternItems.Name = "previewPatternItems";
      ((GridBase)this.previewPatternItems).Columns = 8;
      this.previewPatternItems.TabIndex = 3;
      this.previewPatternItems.SelectedIndex = -1;
      this.previewPatternItems.Size = new System.Drawing.Size(288, 150);
      this.previewPatternItems.Spacing = 2;
      this.previewPatternItems.TabIndex = 0;
      // 
      // cbRotateFillPattern
      // 
      this.cbRotateFillPattern.AutoSize = true;
      this.cbRotateFillPattern.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.cbRotateFillPattern.Enabled = false;
      this.cbRotateFillPattern.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.cbRotateFillPattern.Location = new System.Drawing.Point(4, 323);
      this.cbRotateFillPattern.Margin = new System.Windows.Forms.Padding(4, 0, 0, 0);
      this.cbRotateFillPattern.Name = "checkBox2";
      this.cbRotateFillPattern.Size = new System.Drawing.Size(288, 14);
      this.cbRotateFillPattern.TabIndex = 10;
      this.cbRotateFillPattern.UseVisualStyleBackColor = true;
      // 
      // lbPattern
      // 
      this.lbPattern.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.lbPattern.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.lbPattern.Location = new System.Drawing.Point(0, 0);
      this.lbPattern.Margin = new System.Windows.Forms.Padding(0);
      this.lbPattern.Name = "lbPattern";
      this.lbPattern.Size = new System.Drawing.Size(292, 20);
      this.lbPattern.TabIndex = 1;
      this.lbPattern.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // tabPicture
      // 
      this.tabPicture.Controls.Add(this.tblPicture);
      this.tabPicture.Location = new System.Drawing.Point(4, 22);
      this.tabPicture.Name = "tabPicture";
      this.tabPicture.Size = new System.Drawing.Size(366, 351);
      this.tabPicture.TabIndex = 3;
      this.tabPicture.UseVisualStyleBackColor = true;
      // 
      // tblPicture
      // 
      this.tblPicture.ColumnCount = 2;
      this.tblPicture.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 80F));
      this.tblPicture.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
      this.tblPicture.Controls.Add(this.panel4, 1, 0);
      this.tblPicture.Controls.Add(this.panelPicture, 0, 0);
      this.tblPicture.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tblPicture.Location = new System.Drawing.Point(0, 0);
      this.tblPicture.Name = "tblPicture";
      this.tblPicture.Padding = new System.Windows.Forms.Padding(3);
      this.tblPicture.RowCount = 1;
      this.tblPicture.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tblPicture.Size = new System.Drawing.Size(366, 351);
      this.tblPicture.TabIndex = 1;
      // 
      // panel4
      // 
      this.panel4.Controls.Add(this.pbPicture);
      this.panel4.Controls.Add(this.lbSample4);
      this.panel4.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.panel4.Location = new System.Drawing.Point(294, 257);
      this.panel4.Name = "panel4";
      this.panel4.Size = new System.Drawing.Size(66, 88);
      this.panel4.TabIndex = 0;
      // 
      // pbPicture
      // 
      this.pbPicture.BackColor = System.Drawing.SystemColors.Control;
      this.pbPicture.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.pbPicture.Dock = System.Windows.Forms.DockStyle.Fill;
      this.pbPicture.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.pbPicture.Location = new System.Drawing.Point(0, 20);
      this.pbPicture.Name = "pbPicture";
      this.pbPicture.Size = new System.Drawing.Size(66, 68);
      this.pbPicture.TabIndex = 1;
      this.pbPicture.TabStop = false;
      // 
      // lbSample4
      // 
      this.lbSample4.Dock = System.Windows.Forms.DockStyle.Top;
      this.lbSample4.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.lbSample4.Location = new System.Drawing.Point(0, 0);
      this.lbSample4.Name = "lbSample4";
      this.lbSample4.Size = new System.Drawing.Size(66, 20);
      this.lbSample4.TabIndex = 0;
      this.lbSample4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // panelPicture
      // 
      this.panelPicture.ColumnCount = 1;
      this.panelPicture.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.panelPicture.Controls.Add(this.cbRotateFillPic, 0, 5);
      this.panelPicture.Controls.Add(this.cbLockPicRatio, 0, 4);
      this.panelPicture.Controls.Add(this.panel11, 0, 3);
      this.panelPicture.Controls.Add(this.lbPicName, 0, 2);
      this.panelPicture.Controls.Add(this.pbPictureBig, 0, 1);
      this.panelPicture.Controls.Add(this.lbPicture, 0, 0);
      this.panelPicture.Dock = System.Windows.Forms.DockStyle.Fill;
      this.panelPicture.Location = new System.Drawing.Point(0, 0);
      this.panelPicture.Margin = new System.Windows.Forms.Padding(0);
      this.panelPicture.Name = "panelTexture";
      this.panelPicture.RowCount = 6;
      this.panelPicture.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.panelPicture.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.panelPicture.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.panelPicture.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.panelPicture.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.panelPicture.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.panelPicture.Size = new System.Drawing.Size(292, 355);
      this.panelPicture.TabIndex = 0;
      // 
      // cbRotateFillPic
      // 
      this.cbRotateFillPic.AutoSize = true;
      this.cbRotateFillPic.Checked = true;
      this.cbRotateFillPic.CheckState = System.Windows.Forms.CheckState.Checked;
      this.cbRotateFillPic.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.cbRotateFillPic.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.cbRotateFillPic.Location = new System.Drawing.Point(4, 323);
      this.cbRotateFillPic.Margin = new System.Windows.Forms.Padding(4, 0, 0, 0);
      this.cbRotateFillPic.Name = "cbRotateFillPic";
      this.cbRotateFillPic.Size = new System.Drawing.Size(288, 14);
      this.cbRotateFillPic.TabIndex = 9;
      this.cbRotateFillPic.UseVisualStyleBackColor = true;
      // 
      // cbLockPicRatio
      // 
      this.cbLockPicRatio.AutoSize = true;
      this.cbLockPicRatio.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.cbLockPicRatio.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.cbLockPicRatio.Location = new System.Drawing.Point(4, 0);
      this.cbLockPicRatio.Margin = new System.Windows.Forms.Padding(4, 0, 0, 0);
      this.cbLockPicRatio.Name = "cbLockPicRatio";
      this.cbLockPicRatio.Size = new System.Drawing.Size(288, 14);
      this.cbLockPicRatio.TabIndex = 8;
      this.cbLockPicRatio.UseVisualStyleBackColor = true;
      // 
      // panel11
      // 
      this.panel11.Controls.Add(this.btnSelectPic);
      this.panel11.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
      this.panel11.Location = new System.Drawing.Point(0, 5);
      this.panel11.Margin = new System.Windows.Forms.Padding(0, 5, 0, 0);
      this.panel11.Name = "panel11";
      this.panel11.Size = new System.Drawing.Size(292, 25);
      this.panel11.TabIndex = 4;
      // 
      // btnSelectPic
      // 
      this.btnSelectPic.Dock = System.Windows.Forms.DockStyle.Right;
      this.btnSelectPic.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.btnSelectPic.Location = new System.Drawing.Point(171, 0);
      this.btnSelectPic.Name = "btnSelectPic";
      this.btnSelectPic.Size = new System.Drawing.Size(105, 25);
      this.btnSelectPic.TabIndex = 0;
      this.btnSelectPic.UseVisualStyleBackColor = true;
      // 
      // lbPicName
      // 
      this.lbPicName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.lbPicName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.lbPicName.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.lbPicName.Location = new System.Drawing.Point(4, 5);
      this.lbPicName.Margin = new System.Windows.Forms.Padding(4, 5, 0, 0);
      this.lbPicName.Name = "lbPicName";
      this.lbPicName.Size = new System.Drawing.Size(288, 20);
      this.lbPicName.TabIndex = 2;
      this.lbPicName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // pbPictureBig
      // 
      this.pbPictureBig.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
      this.pbPictureBig.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.pbPictureBig.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.pbPictureBig.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.pbPictureBig.Location = new System.Drawing.Point(4, 0);
      this.pbPictureBig.Margin = new System.Windows.Forms.Padding(4, 0, 0, 0);
      this.pbPictureBig.Name = "pbPictureBig";
      this.pbPictureBig.Size = new System.Drawing.Size(288, 157);
      this.pbPictureBig.TabIndex = 0;
      this.pbPictureBig.TabStop = false;
      // 
      // lbPicture
      // 
      this.lbPicture.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.lbPicture.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.lbPicture.Location = new System.Drawing.Point(0, 0);
      this.lbPicture.Margin = new System.Windows.Forms.Padding(0);
      this.lbPicture.Name = "lbPicture";
      this.lbPicture.Size = new System.Drawing.Size(292, 20);
      this.lbPicture.TabIndex = 0;
      this.lbPicture.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // pnButton
      // 
      this.pnButton.Controls.Add(this.percentSymbol);
      this.pnButton.Controls.Add(this.btnOK);
      this.pnButton.Controls.Add(this.btnCancel);
      this.pnButton.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.pnButton.Location = new System.Drawing.Point(5, 387);
      this.pnButton.Name = "pnButton";
      this.pnButton.Size = new System.Drawing.Size(374, 42);
      this.pnButton.TabIndex = 1;
      // 
      // percentSymbol
      // 
      this.percentSymbol.AutoSize = true;
      this.percentSymbol.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.percentSymbol.Location = new System.Drawing.Point(15, 16);
      this.percentSymbol.Name = "percentSymbol";
      this.percentSymbol.Size = new System.Drawing.Size(0, 13);
      this.percentSymbol.TabIndex = 11;
      this.percentSymbol.Visible = false;
      // 
      // btnOK
      // 
      this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.btnOK.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.btnOK.Location = new System.Drawing.Point(209, 10);
      this.btnOK.Name = "btnOK";
      this.btnOK.Size = new System.Drawing.Size(78, 24);
      this.btnOK.TabIndex = 9;
      this.btnOK.UseVisualStyleBackColor = true;
      // 
      // btnCancel
      // 
      this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btnCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.btnCancel.Location = new System.Drawing.Point(293, 10);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.Size = new System.Drawing.Size(78, 24);
      this.btnCancel.TabIndex = 10;
      this.btnCancel.UseVisualStyleBackColor = true;
      // 
      // openFileDialog1
      // 
      this.openFileDialog1.Filter = resources.GetString("openFileDialog1.Filter");
      // 
      // FillEffectForm
      // 
      this.AcceptButton = this.btnOK;
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.CancelButton = this.btnCancel;
      this.ClientSize = new System.Drawing.Size(390, 440);
      this.Controls.Add(this.m_tabFillEffect);
      this.Controls.Add(this.pnButton);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "FillEffectForm";
      this.Padding = new System.Windows.Forms.Padding(5, 10, 5, 0);
      this.ShowIcon = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.splitContainer2.ResumeLayout(false);
      this.splitContainer1.Panel1.ResumeLayout(false);
      this.splitContainer1.Panel2.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
      this.splitContainer1.ResumeLayout(false);
      this.grbShading.ResumeLayout(false);
      this.grbVariants.ResumeLayout(false);
      this.m_tabFillEffect.ResumeLayout(false);
      this.tabGradient.ResumeLayout(false);
      this.panelGra_main.ResumeLayout(false);
      this.pnlSampleGra.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.pbGradient)).EndInit();
      this.panelGra.ResumeLayout(false);
      this.panelGra.PerformLayout();
      this.tblTransparencyLayout.ResumeLayout(false);
      this.tblTransparencyLayout.PerformLayout();
      this.grbTransparentcy.ResumeLayout(false);
      this.grbTransparentcy.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.updownTo)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.updownFrom)).EndInit();
      this.grbColors.ResumeLayout(false);
      this.tblColorsSel.ResumeLayout(false);
      this.pnSelector.ResumeLayout(false);
      this.pnSelector.PerformLayout();
      this.pnSelect.ResumeLayout(false);
      this.pnPreset.ResumeLayout(false);
      this.pnDarkAlp.ResumeLayout(false);
      this.pnCl2.ResumeLayout(false);
      this.pnCl1.ResumeLayout(false);
      this.tabTexture.ResumeLayout(false);
      this.tblTexture.ResumeLayout(false);
      this.panelTexture.ResumeLayout(false);
      this.panelTexture.PerformLayout();
      this.panel13.ResumeLayout(false);
      this.panel2.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.pbTexture)).EndInit();
      this.tabPattern.ResumeLayout(false);
      this.tblPattern.ResumeLayout(false);
      this.panel3.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.pbPattern)).EndInit();
      this.panelPattern.ResumeLayout(false);
      this.panelPattern.PerformLayout();
      this.panel9.ResumeLayout(false);
      this.tabPicture.ResumeLayout(false);
      this.tblPicture.ResumeLayout(false);
      this.panel4.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.pbPicture)).EndInit();
      this.panelPicture.ResumeLayout(false);
      this.panelPicture.PerformLayout();
      this.panel11.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.pbPictureBig)).EndInit();
      this.pnButton.ResumeLayout(false);
      this.pnButton.PerformLayout();
      this.ResumeLayout(false);
    }
  }
}
