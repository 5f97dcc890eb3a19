/*
 * Implements a WinForms panel for editing a cell fill: a background colour, a pattern colour and
 * style, or a gradient. The background colour comes from a palette selector, a "no colour" panel
 * or a More Colors dialog. The gradient comes from a FillEffects dialog, and a preview panel
 * repaints after each change. The call order is constructor, LoadFill (which sets the worksheet
 * that later handlers read), then SubscribeEvents. Each user edit raises its own flag. GetFill and
 * ApplyToRange read those flags and build a Fill from the edited parts only, so untouched parts
 * keep their original or automatic values.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Controls;
using FarPoint.Win.Spread.Dialogs;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;
using GrapeCity.Spreadsheet.DataVisualization;
using Color = GrapeCity.Spreadsheet.Color;

/// <summary>
/// The editor's state is split across the colour selector, defaultColorPanel.Tag, _backColor and
/// the two pattern controls, and the ActualDisplayColor property merges the first three.
/// </summary>
internal class FillColorEditor : UserControl
{
    /// <summary>
    /// Set when a background colour is chosen through _colorSetSelector_ColorSelected or by the
    /// gradient dialog, and cleared at the end of LoadFill.
    /// </summary>
    private bool hasUserInput;
    /// <summary>
    /// The edit flags in this group decide which parts of the fill GetFill and ApplyToRange take
    /// from the controls instead of from the original or automatic values.
    /// </summary>
    private bool _userEditedPatternColor;
    private bool _userEditedPatternStyle;
    private bool _userEditedGradientFillEffect;
    /// <summary>
    /// Nesting counter behind m_blnDoNotTriggerAnyEvent; while it is non-zero, change handlers
    /// return early.
    /// </summary>
    private int m_intDonntTrigger;
    private GradientFillEffect _gradientFillEffect;
    /// <summary>
    /// Holds a background colour the palette selector did not keep as its SelectedColor, so
    /// ActualDisplayColor can still report it.
    /// </summary>
    private Color _backColor;
    private FormatCells _formatCells;
    private FillEffects _fillEffects;
    private Worksheet m_Sheet;
    /// <summary>
    /// Baseline fill from LoadFill; GetFill falls back to its parts for anything the user did not
    /// edit, and it is Fill.Empty when a gradient was loaded.
    /// </summary>
    private Fill _originalFill;
    private IContainer _components;
    private FieldListPanel colorListPanel;
    private Panel defaultColorPanel;
    private ColorSetSelector _colorSetSelector;
    private Label labelBackgroundColor;
    private GroupBox groupBoxPreview;
    private Panel panelPreview;
    private TableLayoutPanel tblMainLayout;
    private TableLayoutPanel tblLeftLayout;
    private TableLayoutPanel tblFillEffectMore;
    private Button btFillEffect;
    private Button btMoreColor;
    private TableLayoutPanel tplPattern;
    private Label lblPatternStyle;
    private ColorPicker cmbPatternColor;
    private QuickPatternStyle cmbPatternStyle;
    private Label lblPatternColor;

    /// <summary>
    /// The selector is created inside InitializeComponent, so its margins can only be configured
    /// after that call.
    /// </summary>
    public FillColorEditor(FormatCells fmtCells)
    {
        InitializeComponent();
        this._formatCells = fmtCells;
        this._gradientFillEffect = GradientFillEffect.Empty;
        {
            var rm = new FarPoint.MultilingualResourcesManager(typeof(FarPoint.Win.Spread.FormatCells));
            defaultColorPanel.Text = rm.GetString("ColorPickerControl.NoColor");
        }
        ConfigureSelectorMargins(_colorSetSelector);
    }

    /// <summary>
    /// When CurrentCellKind holds any value other than None, gradients and patterns are turned off
    /// and only the background colour stays editable. A null kind is read as the enum's default
    /// value.
    /// </summary>
    internal void UpdateControlsEnabled()
    {
        if (this._formatCells.CurrentCellKind.GetValueOrDefault() != FormatCells.CellKind.None)
        {
            this.btFillEffect.Enabled = false;
            this.lblPatternStyle.Enabled = false;
            this.lblPatternColor.Enabled = false;
            this.cmbPatternColor.Enabled = false;
            this.cmbPatternStyle.Enabled = false;
            this.tblMainLayout.Enabled = true;
        }
        else
        {
            this.tblMainLayout.Enabled = true;
            this.btFillEffect.Enabled = true;
            this.lblPatternStyle.Enabled = true;
            this.lblPatternColor.Enabled = true;
            this.cmbPatternColor.Enabled = true;
            this.cmbPatternStyle.Enabled = true;
        }
    }

    /// <summary>
    /// Must run before any handler that reads m_Sheet. It attaches the workbook to each colour
    /// control, then resets the pattern controls to Auto and the display colour to Empty before it
    /// applies the incoming fill.
    /// </summary>
    internal void LoadFill(Worksheet mobjSheet, Fill fill, GradientFillEffect gradientFillEffect)
    {
        this.m_Sheet = mobjSheet;
        var wb = mobjSheet.Workbook;
        this._colorSetSelector.Attach(wb);
        this.cmbPatternColor.Attach(wb);
        this.cmbPatternColor.GenerateStandardItems(ColorPicker.StandardColorSet.PatternColor);
        this.cmbPatternStyle.SetWorkbook(wb);
        this.cmbPatternColor.Color = this.cmbPatternStyle.PatternColor = Color.Auto;
        this.ActualDisplayColor = Color.Empty;
        // A non-empty gradient takes priority over the Fill: the dialog is prepared with it and
        // _originalFill is emptied, so GetFill starts from an empty baseline.
        var gFE = this._gradientFillEffect = gradientFillEffect;
        if (!gFE.Equals(GradientFillEffect.Empty))
        {
            this._fillEffects = new FillEffects(this._gradientFillEffect);
            this._fillEffects.AttachWorkbook(wb);
            this._originalFill = Fill.Empty;
        }
        else
        {
            this._gradientFillEffect = GradientFillEffect.Empty;
            this._originalFill = fill;
            // The mode swaps the roles of the fill's two colours for Automatic and Solid. With the
            // flag set, the background colour is shown as the fill colour and PatternColor goes to
            // the pattern picker. Otherwise PatternColor is shown and BackgroundColor goes to the
            // picker.
            bool useAuto = this._formatCells.IsNumberFormatMode;
            switch (fill.PatternType)
            {
                // Setting Auto goes through SelectAutoColor and the normal selection handler,
                // which raises hasUserInput; the flags are cleared again at the end of this
                // method.
                case PatternType.None:
                    this.ActualDisplayColor = Color.Auto;
                    break;
                case PatternType.Automatic:
                    this.ActualDisplayColor = useAuto ? fill.BackgroundColor : fill.PatternColor;
                    this.cmbPatternStyle.PatternIndex = -1;
                    this.cmbPatternColor.Color = useAuto ? fill.PatternColor : Color.Empty;
                    break;
                case PatternType.Solid:
                    this.ActualDisplayColor = useAuto ? fill.BackgroundColor : fill.PatternColor;
                    this.cmbPatternStyle.PatternIndex = 0;
                    var color2 = useAuto ? fill.PatternColor : fill.BackgroundColor;
                    // In cells mode, an indexed colour with an index of 56 or higher is shown as
                    // Auto in the pattern picker, as is a colour that IsNoDefinedColor reports as
                    // undefined.
                    if (color2.IsNoDefinedColor() || _formatCells.IsCellsMode && color2.Type == ColorType.Indexed && color2.ToIndexedColor() >= 56)
                    {
                        this.cmbPatternColor.Color = Color.Auto;
                    }
                    else
                    {
                        this.cmbPatternColor.Color = color2;
                    }
                    break;

                // Any other pattern type copies only the non-empty colours, then maps the type to
                // a style index, e.g. Gray25 gives 3.
                default:
                    var backColor = fill.BackgroundColor;
                    if (!backColor.IsEmpty()) this.ActualDisplayColor = fill.BackgroundColor;
                    var frColor = fill.PatternColor;
                    if (!frColor.IsEmpty()) this.cmbPatternColor.Color = fill.PatternColor;
                    this.cmbPatternStyle.PatternIndex = GetPatternStyleIndex(fill.PatternType);
                    this.cmbPatternStyle.PatternColor = this.cmbPatternColor.Color;
                    break;
            }
        }
        // Setting controls above can run the edit handlers, so the flags are cleared here and the
        // loaded state does not count as a user change in HasChanges.
        this.hasUserInput = false;
        this._userEditedPatternColor = false;
        this._userEditedPatternStyle = false;
        this._userEditedGradientFillEffect = false;
    }

    /// <summary>
    /// Maps a PatternType to its position in the pattern style list; -1 means no pattern. It is the
    /// inverse of GetPatternType for indexes 0 to 17, e.g. Gray50 gives 2 and GetPatternType(2)
    /// gives Gray50. LinearGradient gives 0, which maps back to Solid.
    /// </summary>
    private static int GetPatternStyleIndex(PatternType patternType)
    {
        switch (patternType)
        {
            case PatternType.Automatic:
                return -1;
            case PatternType.None:
                return -1;
            case PatternType.Solid:
                return 0;
            case PatternType.Gray50:
                return 2;
            case PatternType.Gray75:
                return 1;
            case PatternType.Gray25:
                return 3;
            case PatternType.Horizontal:
                return 6;
            case PatternType.Vertical:
                return 7;
            case PatternType.Down:
                return 8;
            case PatternType.Up:
                return 9;
            case PatternType.Checker:
                return 10;
            case PatternType.SemiGray75:
                return 11;
            case PatternType.LightHorizontal:
                return 12;
            case PatternType.LightVertical:
                return 13;
            case PatternType.LightDown:
                return 14;
            case PatternType.LightUp:
                return 15;
            case PatternType.Grid:
                return 16;
            case PatternType.CrissCross:
                return 17;
            case PatternType.Gray16:
                return 4;
            case PatternType.Gray8:
                return 5;
            case PatternType.LinearGradient:
                return 0;
            case PatternType.RectangularGradient:
                return -1;
            default:
                return -1;
        }
    }

    /// <summary>
    /// Any index outside 0 to 17, including -1, returns Automatic; ApplyToRange tests for -1 before
    /// calling this and uses None instead.
    /// </summary>
    private PatternType GetPatternType(int patternStyleIndex)
    {
        switch (patternStyleIndex)
        {
            case 0:
                return PatternType.Solid;
            case 8:
                return PatternType.Down;
            case 1:
                return PatternType.Gray75;
            case 10:
                return PatternType.Checker;
            case 6:
                return PatternType.Horizontal;
            case 11:
                return PatternType.SemiGray75;
            case 9:
                return PatternType.Up;
            case 7:
                return PatternType.Vertical;
            case 5:
                return PatternType.Gray8;
            case 4:
                return PatternType.Gray16;
            case 14:
                return PatternType.LightDown;
            case 3:
                return PatternType.Gray25;
            case 16:
                return PatternType.Grid;
            case 12:
                return PatternType.LightHorizontal;
            case 17:
                return PatternType.CrissCross;
            case 15:
                return PatternType.LightUp;
            case 13:
                return PatternType.LightVertical;
            case 2:
                return PatternType.Gray50;
            default:
                return PatternType.Automatic;
        }
    }

    /// <summary>
    /// Attaches the UI handlers and links the pattern colour drop-down to the owner's recent-colour
    /// sync; call it after LoadFill so the loading assignments are not seen as edits.
    /// </summary>
    internal void SubscribeEvents()
    {
        this.cmbPatternStyle.PatternChanged += new EventHandler(this.cmbPatternStyle_PatternChanged);
        this.cmbPatternColor.ColorSelected += new QueryValueHandler(this.cmbPatternColor_ColorSelected);
        this.panelPreview.Paint += new PaintEventHandler(this.panelPreview_Paint);
        this._colorSetSelector.ColorSelected += new QueryValueHandler(this._colorSetSelector_ColorSelected);
        this.btFillEffect.Click += new EventHandler(this.btFillEffect_Click);
        this._colorSetSelector.PaintColorIndicator += new EventHandler<ColorSelector.PaintColorIndicatorEventArgs>(this.Colorpicker_PaintColorIndicator);
        this.defaultColorPanel.Paint += new PaintEventHandler(this.No_Color_Panel_Paint);
        this.defaultColorPanel.MouseEnter += new EventHandler(this.defaultColorPanel_MouseEnter);
        this.defaultColorPanel.MouseLeave += new EventHandler(this.NoColorPanel_MouseLeave);
        this.defaultColorPanel.MouseMove += new MouseEventHandler(this.No_Color_Panel_MouseMove);
        this.defaultColorPanel.MouseUp += new MouseEventHandler(this.No_Color_Panel_MouseUp);
        this.btMoreColor.Click += new EventHandler(this.btMoreColor_Click);
        this.colorListPanel.GotFocus += new EventHandler(this.colorListPanel_GotFocus);
        this.colorListPanel.PreviewKeyDown += new PreviewKeyDownEventHandler(this.colorListPanel_PreviewKeyDown);
        this._colorSetSelector.MouseEnter += new EventHandler(this._colorSetSelector_MouseEnter);
        this._colorSetSelector.PreviewKeyDown += new PreviewKeyDownEventHandler(this._colorSetSelector_PreviewKeyDown);
        this.cmbPatternColor.DropDownShowing += new EventHandler(this._formatCells.SyncRecentColors);
    }

    /// <summary>
    /// Only acts while the container panel itself has focus. A plain Tab moves to the gradient
    /// button, and arrow keys move into the palette. For example, with ShowIndicators at 10, Left
    /// or Up hovers index 9, and Right or Down hovers index 0.
    /// </summary>
    void colorListPanel_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
    {
        if (this.colorListPanel.Focused)
        {
            int toHoverIndex;
            var key = e.KeyCode;
            switch (key)
            {
                case Keys.Tab:
                    if (e.Modifiers != Keys.None) return;
                    e.IsInputKey = true;
                    this.btFillEffect.Focus();
                    return;

                case Keys.Left:
                case Keys.Up:
                    toHoverIndex = _colorSetSelector.ShowIndicators - 1;
                    break;

                case Keys.Right:
                case Keys.Down:
                    toHoverIndex = 0;
                    break;

                default:
                    return;
            }
            // The jump into the palette only happens when the no-colour panel is highlighted,
            // meaning its Tag holds either the hover marker or an Auto colour, and Alt is not
            // held.
            if (e.Modifiers != Keys.Alt && !(this.defaultColorPanel.Tag == null))
            {
                NoColorPanelMouseEnter(false);
                this._colorSetSelector.HoverIndex = toHoverIndex;
                this._colorSetSelector.Focus();
                e.IsInputKey = true;
            }
        }
    }

    /// <summary>
    /// Hovering the palette removes the hover highlight from the no-colour panel; an Auto colour
    /// already selected there is kept.
    /// </summary>
    void _colorSetSelector_MouseEnter(object sender, EventArgs e)
    {
        NoColorPanelMouseEnter(false);
    }

    private void No_Color_Panel_MouseMove(object sender, MouseEventArgs e)
    {
        NoColorPanelMouseEnter(true);
    }

    // Auto設定
    private void No_Color_Panel_MouseUp(object sender, MouseEventArgs e)
    {
       this.ActualDisplayColor = Color.Auto;

    }
    /// <summary>
    /// Builds the same event arguments a palette click would, so choosing Auto follows the normal
    /// selection path and stores the Auto colour in defaultColorPanel.Tag.
    /// </summary>
    private void SelectAutoColor()
    {
        var args = new QueryValueEventArgs(null);
        args.Result = Color.Auto;
        _colorSetSelector_ColorSelected(this.defaultColorPanel, args);
    }

    /// <summary>
    /// When focus arrives and nothing in the palette is hovered, the no-colour panel is highlighted
    /// so the keyboard position is visible.
    /// </summary>
    void colorListPanel_GotFocus(object sender, EventArgs e)
    {
        if (this._colorSetSelector.HoverIndex < 0)
        {
            NoColorPanelMouseEnter(true);
        }
    }


    /// <summary>
    /// Removes the handlers listed here.
    /// </summary>
    internal void UnsubscribeEvents()
    {
        this.cmbPatternStyle.PatternChanged -= new EventHandler(this.cmbPatternStyle_PatternChanged);
        this.cmbPatternColor.ColorSelected -= new QueryValueHandler(this.cmbPatternColor_ColorSelected);
        this.panelPreview.Paint -= new PaintEventHandler(this.panelPreview_Paint);
        this._colorSetSelector.ColorSelected -= new QueryValueHandler(this._colorSetSelector_ColorSelected);
        this.btFillEffect.Click -= new EventHandler(this.btFillEffect_Click);
        this._colorSetSelector.PaintColorIndicator -= new EventHandler<ColorSelector.PaintColorIndicatorEventArgs>(this.Colorpicker_PaintColorIndicator);
        this.defaultColorPanel.Paint -= new PaintEventHandler(this.No_Color_Panel_Paint);
        this.defaultColorPanel.MouseEnter -= new EventHandler(this.defaultColorPanel_MouseEnter);
        this.defaultColorPanel.MouseLeave -= new EventHandler(this.NoColorPanel_MouseLeave);
        this.btMoreColor.Click -= new EventHandler(this.btMoreColor_Click);
        this._colorSetSelector.PreviewKeyDown -= new PreviewKeyDownEventHandler(this._colorSetSelector_PreviewKeyDown);
    }

    /// <summary>
    /// Shift+Tab from the palette moves focus to this control's grandparent.
    /// </summary>
    void _colorSetSelector_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
    {
        var key = e.KeyCode;
        if (key == Keys.Tab && e.Modifiers == Keys.Shift)
        {
            e.IsInputKey = true;
            this.Parent.Parent.Focus();
        }
    }

    /// <summary>
    /// Opens the dialog with the current display colour. Only an OK result is passed through the
    /// palette selection handler, so a custom colour updates the same state as a palette click.
    /// </summary>
    private void btMoreColor_Click(object sender, EventArgs e)
    {
        var workbook = this.m_Sheet.Workbook;
        FarPoint.Win.Spread.Dialogs.MoreColors clr = BuiltInDialogs.MoreColors(ActualDisplayColor, workbook);
        if (clr.ShowDialog(this) == DialogResult.OK)
        {
            var qva = new QueryValueEventArgs(null);
            qva.Result = clr.Color;
            this._colorSetSelector_ColorSelected(this._colorSetSelector, qva);
        }
    }

    /// <summary>
    /// Three preview modes: a pattern index above 0 draws that pattern over the display colour, a
    /// loaded or chosen gradient draws the gradient, and anything else, including Solid (index 0)
    /// and no pattern (-1), fills with the display colour.
    /// </summary>
    void panelPreview_Paint(object sender, PaintEventArgs e)
    {
        var workbook = this.m_Sheet.Workbook;
        var clientRectangle = this.panelPreview.ClientRectangle;
        if (this.cmbPatternStyle.PatternIndex > 0)
        {
            var fill = this.cmbPatternStyle.GetFill();
            // The pattern type comes from the style control, but both colours are replaced with
            // the current picker and background choices so the preview follows unsaved edits.
            fill = new Fill(fill.PatternType, this.cmbPatternColor.Color, ActualDisplayColor);
            FillEffects.FillRectangle(e.Graphics, this.panelPreview.ClientRectangle, fill, workbook, false);
        }
        else
        {
            if (this._fillEffects != null && !_gradientFillEffect.Equals(GradientFillEffect.Empty))
            {
                FillEffects.FillRectangle(e.Graphics, this.panelPreview.ClientRectangle, workbook.Styles.CreateGradientFill(this._fillEffects.GradientFillEffect), workbook, false);
            }
            else
            {
                var actualDbColor = ActualDisplayColor.ToDrawingColor(workbook);
                Brush brush = new SolidBrush(actualDbColor);
                e.Graphics.FillRectangle(brush, e.ClipRectangle);
                brush.Dispose();
            }
        }
    }

    /// <summary>
    /// Choosing a pattern style drops any gradient, because a fill cannot be both.
    /// </summary>
    void cmbPatternStyle_PatternChanged(object sender, EventArgs e)
    {
        if (this.m_blnDoNotTriggerAnyEvent)
            return;

        this._userEditedPatternStyle = true;
        this._userEditedGradientFillEffect = false;
        this._gradientFillEffect = GradientFillEffect.Empty;
        this.panelPreview.Invalidate();
    }

    /// <summary>
    /// Records the colour in the recent list and copies that list to the spreadsheet's palette. It
    /// also passes the colour to the style control so its pattern swatches use it.
    /// </summary>
    private void cmbPatternColor_ColorSelected(object sender, QueryValueEventArgs e)
    {
        if (this.m_blnDoNotTriggerAnyEvent)
            return;

        var newColor = (Color)e.Result;
        this.cmbPatternColor.AddRecentSelectedColor(newColor);
        this._formatCells.Spread.ColorPalette = this.cmbPatternColor.RecentColors;

        this.cmbPatternStyle.PatternColor = newColor;
        this._gradientFillEffect = GradientFillEffect.Empty;
        this.panelPreview.Invalidate();

        this._userEditedPatternColor = true;
        this._userEditedGradientFillEffect = false;
    }

    /// <summary>
    /// Central path for every background choice: palette clicks, Auto, and the More Colors dialog.
    /// The guard stays raised until the state is consistent, so the PatternChanged raised by
    /// setting PatternIndex below returns early and does not mark the style as edited.
    /// </summary>
    private void _colorSetSelector_ColorSelected(object sender, QueryValueEventArgs e)
    {
        if (this.m_blnDoNotTriggerAnyEvent)
            return;

        this.m_blnDoNotTriggerAnyEvent = true;
        this.hasUserInput = true;
        this._userEditedGradientFillEffect = false;
        this._gradientFillEffect = GradientFillEffect.Empty;
        if (this._fillEffects != null)
            this._fillEffects.GradientFillEffect = GradientFillEffect.Empty;

        var newColor = (Color)e.Result;
        // An undefined colour removes the pattern and counts as a style edit. Otherwise, when no
        // pattern was set, the style switches to Solid (index 0) so the colour is visible.
        if (newColor.IsNoDefinedColor())
        {
            this.cmbPatternStyle.PatternIndex = -1;
            this.cmbPatternStyle.PatternColor = Color.Empty;
            this._userEditedPatternStyle = true;
        }
        else if (cmbPatternStyle.PatternIndex == -1)
            cmbPatternStyle.PatternIndex = 0;

        this._colorSetSelector.SelectedColor = newColor;
        var bAutoColor = newColor.IsAutoColor();
        // An Auto colour is kept as the panel's Tag, which ActualDisplayColor checks first; any
        // other colour clears the Tag.
        this.defaultColorPanel.Tag = bAutoColor ? newColor : null;
        // If the selector did not keep the colour, it is stored in _backColor (Auto excepted);
        // when the selector holds it, _backColor is cleared so the two never disagree.
        if (this._colorSetSelector.SelectedColor.IsEmpty())
            this._backColor = bAutoColor ? Color.Empty : newColor;
        else this._backColor = Color.Empty;

        this.defaultColorPanel.Invalidate();
        this.m_blnDoNotTriggerAnyEvent = false;
        this.panelPreview.Invalidate();
    }

    /// <summary>
    /// Counts instead of toggling, so guards can nest: two sets to true followed by one set to
    /// false leave the count at 1, and events stay suppressed.
    /// </summary>
    bool m_blnDoNotTriggerAnyEvent
    {
        get { return this.m_intDonntTrigger != 0; }
        set
        {
            if (value)
                this.m_intDonntTrigger++;
            else
                this.m_intDonntTrigger--;
        }
    }

    /// <summary>
    /// The FillEffects dialog is created once and reused, and is reseeded with the current gradient
    /// before each later opening.
    /// </summary>
    private void btFillEffect_Click(object sender, EventArgs e)
    {
        if (this._fillEffects == null)
        {
            this._fillEffects = new FillEffects(this._gradientFillEffect);
            var wb = this.m_Sheet.Workbook;
            this._fillEffects.AttachWorkbook(wb);
        }
        else
        {
            this._fillEffects.GradientFillEffect = this._gradientFillEffect;
        }

        if (this._fillEffects.ShowDialog(this) == DialogResult.OK)
        {
            // The controls are reset under the guard so their change handlers do not clear the
            // gradient that was just chosen.
            this.m_blnDoNotTriggerAnyEvent = true;

            this.ActualDisplayColor = Color.Empty;
            this._gradientFillEffect = this._fillEffects.GradientFillEffect;
            this.cmbPatternColor.Color = this.cmbPatternStyle.PatternColor = Color.Auto;
            this.cmbPatternStyle.PatternIndex = -1;
            this.m_blnDoNotTriggerAnyEvent = false;

            this.panelPreview.Invalidate();

            // All four flags are raised, so ApplyToRange and GetFill take the gradient branch and
            // HasChanges reports a change.
            this._userEditedGradientFillEffect = true;
            this._userEditedPatternStyle = this.hasUserInput = this._userEditedPatternColor = true;
        }
    }

    internal bool HasChanges()
    {
        return this._userEditedGradientFillEffect || this._userEditedPatternStyle || this.hasUserInput || this._userEditedPatternColor;
    }

    /// <summary>
    /// Leaves styleFormat untouched when the control is not hosted two levels deep or nothing was
    /// edited. Unedited parts are written as Automatic or Empty, not as their original values. For
    /// example, picking only red gives Fill(Automatic, Empty, red), because the style switch to
    /// Solid ran under the guard.
    /// </summary>
    internal bool ApplyToRange(IRange range, ref StyleFormat styleFormat)
    {
        if (this.Parent.Parent == null || !HasChanges())
            return true;

        var workbook = this.m_Sheet.Workbook;
        if (this._userEditedGradientFillEffect)
        {
            styleFormat.Fill = workbook.Styles.CreateGradientFill(this._gradientFillEffect);
        }
        else
        {
            PatternType patternType = this._userEditedPatternStyle
                ? (this.cmbPatternStyle.PatternIndex == -1 ? PatternType.None : GetPatternType(this.cmbPatternStyle.PatternIndex))
                : PatternType.Automatic;
            var patternColor = this._userEditedPatternColor ? this.cmbPatternColor.Color : Color.Empty;
            var backgroundColor = this.hasUserInput ? ActualDisplayColor : Color.Empty;
            styleFormat.Fill = new Fill(patternType, patternColor, backgroundColor);
        }
        return true;
    }

    /// <summary>
    /// Resolution order: an Auto colour stored in the no-colour panel's Tag, then the selector's
    /// non-empty SelectedColor, then _backColor.
    /// </summary>
    private Color ActualDisplayColor
    {
        get
        {
            object tag = this.defaultColorPanel.Tag;
            if (tag is Color)
                return (Color)tag;
            var selectedColor = this._colorSetSelector.SelectedColor;
            if (!selectedColor.IsEmpty())
                return selectedColor;
            return this._backColor;
        }
        set
        {
            // Auto is never written to the selector directly; it goes through the selection
            // handler, which also raises hasUserInput.
            if (value.IsAutoColor())
            {
                SelectAutoColor();
                return;
            }
            // Clearing the Tag removes both an Auto selection and the hover marker. The value is
            // then offered to the selector, and _backColor keeps it only if the selector did not
            // keep it.
            this.defaultColorPanel.Tag = null;
            this.defaultColorPanel.Invalidate();
            this._colorSetSelector.SelectedColor = value;
            this._backColor = this._colorSetSelector.SelectedColor.IsEmpty() ? value : Color.Empty;
        }
    }

    /// <summary>
    /// Unlike ApplyToRange, each unedited part comes from the fill passed to LoadFill, and an unset
    /// style index gives Automatic instead of None. A gradient edit returns only the gradient
    /// effect, with fill left as Fill.Empty.
    /// </summary>
    internal void GetFill(out Fill fill, out GradientFillEffect gradientFillEffect, out bool isGradientFill)
    {
        fill = Fill.Empty;
        gradientFillEffect = GradientFillEffect.Empty;
        if (isGradientFill = this._userEditedGradientFillEffect)
        {
            gradientFillEffect = this._gradientFillEffect;
            return;
        }

        PatternType patternType = this._originalFill.PatternType;
        var backgroundColor = this._originalFill.BackgroundColor;
        var patternColor = this._originalFill.PatternColor;
        if (this._userEditedPatternStyle)
            patternType = this.cmbPatternStyle.PatternIndex == -1 ? PatternType.Automatic : GetPatternType(this.cmbPatternStyle.PatternIndex);
        if (this.hasUserInput)
            backgroundColor = ActualDisplayColor;
        if (this._userEditedPatternColor)
            patternColor = this.cmbPatternColor.Color;

        fill = new Fill(patternType, patternColor, backgroundColor);
    }

    /// <summary>
    /// When InputFormulaForm.NeedProcessKey accepts the key and its key code is A, the pattern
    /// colour drop-down opens and the key is consumed.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        if (InputFormulaForm.NeedProcessKey(keyData, this.ActiveControl))
        {
            var k = keyData & Keys.KeyCode;
            if (k == Keys.A)
            {
                this.cmbPatternColor.ShowDropDown();
                return true;
            }
        }

        return base.ProcessCmdKey(ref msg, keyData);
    }

    /// <summary>
    /// Builds the palette selector with 12-pixel indicators and 5-pixel vertical spacing, filled
    /// with the cell colour set.
    /// </summary>
    private ColorSetSelector CreateColorPickerControl()
    {
        var control = new ColorSetSelector(false);
        control.IndicatorSize = 12;
        control.VerticalSpacing = 5;
        control.UseOuterIndicator();
        ColorPicker.CreateCellColorSetSelector(control, null, null);
        return control;
    }

    /// <summary>
    /// Expects at least three ColorSelector children at indexes 0 to 2; a missing child or a
    /// different type throws. The margins leave a 16-pixel gap (7 below plus 9 above) between
    /// neighbouring groups.
    /// </summary>
    internal void ConfigureSelectorMargins(ColorSetSelector control)
    {
        ColorSelector selector;
        selector = (ColorSelector)control.Controls[0];
        selector.Margin = new System.Windows.Forms.Padding(0, 0, 0, 7);
        selector = (ColorSelector)control.Controls[1];
        selector.Enabled = true;
        selector.Margin = new System.Windows.Forms.Padding(0, 9, 0, 7);
        selector = (ColorSelector)control.Controls[2];
        selector.Margin = new System.Windows.Forms.Padding(0, 9, 0, 0);

    }

    /// <summary>
    /// Width and height are reduced by one so the right and bottom edges of the outline stay inside
    /// the clip. The swatch rectangle is excluded while filling so the highlight only surrounds the
    /// colour. The old clip and smoothing mode are restored afterwards because the Graphics object
    /// belongs to the caller.
    /// </summary>
    void Colorpicker_PaintColorIndicator(object sender, ColorSelector.PaintColorIndicatorEventArgs e)
    {
        var graphics = e.Graphics;
        var r = e.ClipRectangle;
        r.Width--;
        r.Height--;
        var control = (ColorSelector)sender;
        var dw = graphics.SmoothingMode;
        graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        var path = DrawingHelpers.CreateRoundedRectPath(r, 2, 2, 2, 2);
        var cr = graphics.Clip;
        graphics.ExcludeClip(e.ColorRectangle);
        Brush brush = new SolidBrush(e.Selected ? control.HighlightSelectedColor : control.HighlightColor);
        graphics.FillPath(brush, path);
        brush.Dispose();
        graphics.Clip = cr;
        Pen pen = new Pen(e.Selected ? control.HighlightSelectedBorderColor : control.HighlightBorderColor);
        graphics.DrawPath(pen, path);
        pen.Dispose();
        path.Dispose();
        graphics.SmoothingMode = dw;
    }

    /// <summary>
    /// Any non-null Tag (hover marker or selected Auto) draws the highlight with the palette's
    /// painter. The caption and border are drawn 3 pixels inside the edge.
    /// </summary>
    void No_Color_Panel_Paint(object sender, PaintEventArgs e)
    {
        var r = this.defaultColorPanel.ClientRectangle;
        var graphics = e.Graphics;
        if (this.defaultColorPanel.Tag != null)
        {
            var pe = new ColorSelector.PaintColorIndicatorEventArgs(graphics, r);
            pe.Hover = true;
            Colorpicker_PaintColorIndicator(this._colorSetSelector, pe);
        }

        r.Inflate(-3, -3);
        TextRenderer.DrawText(graphics, this.defaultColorPanel.Text, this.defaultColorPanel.Font, r, this.defaultColorPanel.ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        r.Width--;
        r.Height--;
        graphics.DrawRectangle(SystemPens.ControlDark, r);
    }
    private void NoColorPanel_MouseLeave(object sender, EventArgs e)
    {
        NoColorPanelMouseEnter(false);
    }

    private void defaultColorPanel_MouseEnter(object sender, EventArgs e)
    {
        NoColorPanelMouseEnter(true);
    }

    /// <summary>
    /// Tag acts as a three-state marker: null means plain, EventArgs.Empty means hover, and a Color
    /// means Auto is selected. Hover is only added to a null Tag and only the hover marker is
    /// removed, so a selected Auto survives mouse movement. The panel repaints only when the Tag
    /// actually changes.
    /// </summary>
    private void NoColorPanelMouseEnter(bool hover){
        if (hover)
        {
            if (this.defaultColorPanel.Tag == null)
                this.defaultColorPanel.Tag = EventArgs.Empty;
            else return;
        }
        else
        {
            if (this.defaultColorPanel.Tag is EventArgs)
                this.defaultColorPanel.Tag = null;
            else
                return;
        }
        this.defaultColorPanel.Invalidate();
    }

    /// <summary>
    /// Disposes the component container if there is one, then lets the base class dispose the child
    /// controls.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (_components != null))
        {
            _components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds a four-column main table. The left column holds the label, the colour list panel
    /// (no-colour panel above the palette) and the two buttons. The pattern table sits in column 2,
    /// and the preview group spans all columns in the last row. The tab-order block near the end
    /// overwrites TabIndex values set earlier.
    /// </summary>
    private void InitializeComponent()
    {
        var resources = new FarPoint.MultilingualResourcesManager(typeof(FarPoint.Win.Spread.FormatCells));
        this._colorSetSelector = CreateColorPickerControl();
        this.colorListPanel = new FieldListPanel();
        this.defaultColorPanel = new System.Windows.Forms.Panel();
        this.labelBackgroundColor = new System.Windows.Forms.Label();
        this.groupBoxPreview = new System.Windows.Forms.GroupBox();
        this.panelPreview = new System.Windows.Forms.Panel();
        this.tblMainLayout = new System.Windows.Forms.TableLayoutPanel();
        this.tblLeftLayout = new System.Windows.Forms.TableLayoutPanel();
        this.tblFillEffectMore = new System.Windows.Forms.TableLayoutPanel();
        this.btFillEffect = new System.Windows.Forms.Button();
        this.tplPattern = new System.Windows.Forms.TableLayoutPanel();
        this.lblPatternStyle = new System.Windows.Forms.Label();
        this.cmbPatternColor = new ColorPicker();
        this.cmbPatternStyle = new QuickPatternStyle();
        this.lblPatternColor = new System.Windows.Forms.Label();
        this.btMoreColor = new System.Windows.Forms.Button();
        this.groupBoxPreview.SuspendLayout();
        this.tblMainLayout.SuspendLayout();
        this.tblLeftLayout.SuspendLayout();
        this.tblFillEffectMore.SuspendLayout();
        this.tplPattern.SuspendLayout();
        this.SuspendLayout();
        //
        // colorPickerControl
        //
        this._colorSetSelector.Name = "colorPickerControl";
        this._colorSetSelector.TabIndex = 0;
        this._colorSetSelector.BackColor = System.Drawing.Color.Transparent;
        this._colorSetSelector.HighlightColor = System.Drawing.Color.FromArgb(-1707009);
        this._colorSetSelector.HighlightBorderColor = System.Drawing.Color.FromArgb(-3348225);
        this._colorSetSelector.HighlightSelectedColor = System.Drawing.Color.FromArgb(-3348225);
        this._colorSetSelector.HighlightSelectedBorderColor = System.Drawing.Color.FromArgb(-6696449);
        this._colorSetSelector.Location = new System.Drawing.Point(3, 30);
        //
        // labelBackgroundColor
        //
        this.labelBackgroundColor.AutoSize = true;
        this.labelBackgroundColor.Dock = System.Windows.Forms.DockStyle.Left;
        this.labelBackgroundColor.Name = "labelBackgroundColor";
        this.labelBackgroundColor.TabIndex = 1;
        this.labelBackgroundColor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        resources.ApplyResources(this.labelBackgroundColor, "labelBackgroundColor");
        //
        // groupBoxPreview
        //
        this.groupBoxPreview.Dock = System.Windows.Forms.DockStyle.Top;
        this.groupBoxPreview.Controls.Add(this.panelPreview);
        this.groupBoxPreview.Padding = new System.Windows.Forms.Padding(9);
        this.groupBoxPreview.Size = new System.Drawing.Size(400, 86);
        this.groupBoxPreview.Name = "groupBoxPreview";
        this.groupBoxPreview.TabStop = false;
        resources.ApplyResources(this.groupBoxPreview, "groupBoxPreview");
        //
        // panelPreview
        //
        this.panelPreview.Dock = System.Windows.Forms.DockStyle.Fill;
        this.panelPreview.BorderStyle = System.Windows.Forms.BorderStyle.None;
        this.panelPreview.Location = new System.Drawing.Point(3, 3);
        this.panelPreview.Name = "panelPreview";
        this.panelPreview.Size = new System.Drawing.Size(400, 70);
        this.panelPreview.TabStop = false;
        //
        // tblMainLayout
        //
        this.tblMainLayout.AutoSize = true;
        this.tblMainLayout.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.tblMainLayout.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tblMainLayout.ColumnCount = 4;
        this.tblMainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tblMainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
        this.tblMainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tblMainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
        this.tblMainLayout.Controls.Add(this.tblLeftLayout, 0, 0);
        this.tblMainLayout.Controls.Add(this.tplPattern, 2, 0);
        this.tblMainLayout.Controls.Add(this.groupBoxPreview, 0, 2);
        this.tblMainLayout.Name = "tblMainLayout";
        this.tblMainLayout.RowCount = 3;
        this.tblMainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblMainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tblMainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblMainLayout.TabIndex = 3;
        this.tblMainLayout.SetColumnSpan(this.groupBoxPreview, 4);
        //
        // tblLeftLayout
        //
        this.tblLeftLayout.AutoSize = true;
        this.tblLeftLayout.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.tblLeftLayout.ColumnCount = 1;
        this.tblLeftLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tblLeftLayout.Controls.Add(this.labelBackgroundColor, 0, 0);
        this.tblLeftLayout.Controls.Add(this.colorListPanel, 0, 1);
        this.tblLeftLayout.Controls.Add(this.tblFillEffectMore, 0, 2);
        this.tblLeftLayout.Name = "tblLeftLayout";
        this.tblLeftLayout.RowCount = 3;
        this.tblLeftLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblLeftLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblLeftLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblLeftLayout.TabIndex = 3;
        //
        // colorListPanel
        //
        this.colorListPanel.TabStop = true;
        this.colorListPanel.Size = new System.Drawing.Size(186, 186);
        this.colorListPanel.Controls.Add(this.defaultColorPanel);
        this.colorListPanel.Controls.Add(this._colorSetSelector);
        //
        // defaultColorPanel
        //
        this.defaultColorPanel.Size = new System.Drawing.Size(180, 23);
        this.defaultColorPanel.Location = new System.Drawing.Point(3, 3);
        //
        // tblFillEffectMore
        //
        this.tblFillEffectMore.AutoSize = true;
        this.tblFillEffectMore.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.tblFillEffectMore.Dock = System.Windows.Forms.DockStyle.Top;
        this.tblFillEffectMore.ColumnCount = 2;
        this.tblFillEffectMore.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
        this.tblFillEffectMore.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
        this.tblFillEffectMore.Controls.Add(this.btFillEffect, 0, 0);
        this.tblFillEffectMore.Controls.Add(this.btMoreColor, 1, 0);
        this.tblFillEffectMore.RowCount = 1;
        this.tblFillEffectMore.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblFillEffectMore.Name = "tblFillEffectMore";
        this.tblFillEffectMore.Margin = new System.Windows.Forms.Padding(0);
        this.tblFillEffectMore.TabIndex = 2;
        //
        // btFillEffect
        //
        this.btFillEffect.AutoSize = true;
        this.btFillEffect.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.btFillEffect.Size = new System.Drawing.Size(80, 23);
        this.btFillEffect.Name = "btFillEffect";
        this.btFillEffect.TabIndex = 0;
        this.btFillEffect.UseVisualStyleBackColor = true;
        this.btFillEffect.Anchor = System.Windows.Forms.AnchorStyles.Left;
        resources.ApplyResources(this.btFillEffect, "btFillEffect");
        //
        // btMoreColor
        //
        this.btMoreColor.AutoSize = true;
        this.btMoreColor.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.btMoreColor.Size = new System.Drawing.Size(80, 23);
        this.btMoreColor.Name = "btMoreColor";
        this.btMoreColor.TabIndex = 1;
        this.btMoreColor.UseVisualStyleBackColor = true;
        this.btMoreColor.Anchor = System.Windows.Forms.AnchorStyles.Right;
        resources.ApplyResources(this.btMoreColor, "btMoreColor");
        //
        // tplPattern
        //
        this.tplPattern.AutoSize = true;
        this.tplPattern.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.tplPattern.Dock = System.Windows.Forms.DockStyle.Top;
        this.tplPattern.ColumnCount = 1;
        this.tplPattern.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tplPattern.Controls.Add(this.lblPatternStyle, 0, 2);
        this.tplPattern.Controls.Add(this.cmbPatternColor, 0, 1);
        this.tplPattern.Controls.Add(this.cmbPatternStyle, 0, 3);
        this.tplPattern.Controls.Add(this.lblPatternColor, 0, 0);
        this.tplPattern.Name = "tplPattern";
        this.tplPattern.RowCount = 4;
        this.tplPattern.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tplPattern.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tplPattern.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tplPattern.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tplPattern.TabIndex = 4;
        //
        // lblPatternStyle
        //
        this.lblPatternStyle.AutoSize = true;
        this.lblPatternStyle.Name = "lblPatternStyle";
        this.lblPatternStyle.TabIndex = 1;
        this.lblPatternStyle.Margin = new System.Windows.Forms.Padding(0);
        resources.ApplyResources(this.lblPatternStyle, "lblPatternStyle");
        //
        // cmbPatternColor
        //
        this.cmbPatternColor.Dock = System.Windows.Forms.DockStyle.Top;
        this.cmbPatternColor.Name = "cmbPatternColor";
        this.cmbPatternColor.Size = new System.Drawing.Size(200, 21);
        this.cmbPatternColor.TabIndex = 2;
        //
        // cmbPatternStyle
        //
        this.cmbPatternStyle.Dock = System.Windows.Forms.DockStyle.Top;
        this.cmbPatternStyle.Name = "cmbPatternStyle";
        this.cmbPatternStyle.Size = new System.Drawing.Size(200, 21);
        this.cmbPatternStyle.TabIndex = 3;
        //
        // lblPatternColor
        //
        this.lblPatternColor.AutoSize = true;
        this.lblPatternColor.Name = "lblPatternColor";
        this.lblPatternColor.TabIndex = 0;
        this.lblPatternColor.Margin = new System.Windows.Forms.Padding(0);
        resources.ApplyResources(this.lblPatternColor, "lblPatternColor");
        //
        // tab order
        //
        this.tblMainLayout.TabIndex = 0;
        this.tblLeftLayout.TabIndex = 1;
        this.tplPattern.TabIndex = 2;
        this.colorListPanel.TabIndex = 3;
        this.tblFillEffectMore.TabIndex = 4;
        this.labelBackgroundColor.TabIndex = 5;
        this.defaultColorPanel.TabIndex = 6;
        this.btFillEffect.TabIndex = 7;
        this.btMoreColor.TabIndex = 8;
        this.lblPatternColor.TabIndex = 9;
        this.cmbPatternColor.TabIndex = 10;
        this.lblPatternStyle.TabIndex = 11;
        this.cmbPatternStyle.TabIndex = 12;
        //
        // CustomFillColorEditorControl
        //
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.AutoSize = true;
        this.Controls.Add(this.tblMainLayout);
        this.Name = "CustomFillColorEditorControl";
        this.Size = new System.Drawing.Size(579, 470);
        this.groupBoxPreview.ResumeLayout(false);
        this.groupBoxPreview.PerformLayout();
        this.tblMainLayout.ResumeLayout(false);
        this.tblMainLayout.PerformLayout();
        this.tblLeftLayout.ResumeLayout(false);
        this.tblLeftLayout.PerformLayout();
        this.tblFillEffectMore.ResumeLayout(false);
        this.tplPattern.ResumeLayout(false);
        this.tplPattern.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
