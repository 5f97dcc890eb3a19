/*
 * Hosts the alignment page of a cell-format dialog: it loads a sheet alignment into combo boxes,
 * check boxes, an indent box and a rotation control, keeps those controls consistent while the
 * user edits, and writes back only the settings the user touched. LoadAlignment fills the controls
 * inside an isUpdating window, and ApplyAlignment converts the stored rotation and the alignment
 * enums into combo indexes. The change handlers set per-setting flags and cross-update each other:
 * indent, rotation and the combo lists are coupled, and reentrancy guards stop refills from
 * recursing. ApplyTo later turns the control state and those flags back into the caller's
 * StyleFormat and merge value.
 */
using MultilingualResourcesManager = FarPoint.MultilingualResourcesManager;
using FormatCells = FarPoint.Win.Spread.FormatCells;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

internal class AlignmentEditorControl : System.Windows.Forms.UserControl
{
  private const char MarkerChar = '~';
  /// <summary>
  /// Each changed flag is set by a control's change handler, and ApplyTo writes a setting back only
  /// when its flag is set, so untouched settings keep the selection's existing values.
  /// </summary>
  private bool mergeCellsChanged;
  private bool wrapTextChanged;
  private bool shrinkToFitChanged;
  private bool horizontalChanged;
  private bool verticalChanged;
  private bool rotationChanged;
  private bool indentChanged;
  private FarPoint.Win.Spread.FormatCells formatCells;
  private GrapeCity.Spreadsheet.Worksheet worksheet;
  /// <summary>
  /// The three *Changing guards stop a handler from re-entering itself when refilling a combo or
  /// resetting the rotation raises the same event again.
  /// </summary>
  private bool isHorizontalChanging;
  private bool isVerticalChanging;
  /// <summary>
  /// True while LoadAlignment runs or while an indent change is being processed; during that time
  /// the indent-zeroing rules in the horizontal and vertical handlers are skipped.
  /// </summary>
  private bool isUpdating;
  private bool isRotationChanging;
  private IContainer components;
  private TableLayoutPanel tplAlignmentMain;
  private TableLayoutPanel tplAlignmentTmp;
  private Label lblTextAlignment;
  private Label lblTextControl;
  private TableLayoutPanel tplTextAlignment;
  private Label lblHorizontal;
  private ComboBox cmbHorizontal;
  private Label lblVertical;
  private ComboBox cmbVertical;
  private Label lblIndent;
  private UnitNumericUpDown numIndent;
  private TableLayoutPanel tplTextControl;
  private CheckBox chkWrapText;
  private CheckBox chkShrinkToFit;
  private CheckBox chkMergeCells;
  private TableLayoutPanel tplTextOrientation;
  private TextRotationControl2 textRotationControl;
  /// <summary>
  /// Supplies the localized combo item texts; it is keyed by the FormatCells type, as the designer
  /// resources are.
  /// </summary>
  private ComponentResourceManager resourceManager = new ComponentResourceManager(typeof (FormatCells));

  public AlignmentEditorControl(FormatCells formatCells)
  {
    // The combo boxes must be created by InitializeComponent before InitializeItems fills them.
    this.InitializeComponent();
    this.formatCells = formatCells;
    this.InitializeItems();
  }

  /// <summary>
  /// Puts the controls into the state of the current selection. A null mergeCells shows the merge
  /// box as indeterminate, and mergeEnabled lets the caller grey it out. The wrap, shrink and merge
  /// change handlers do not check isUpdating, so setting these boxes while events are attached also
  /// raises their changed flags.
  /// </summary>
  internal void LoadAlignment(GrapeCity.Spreadsheet.Worksheet worksheet, bool? mergeCells, GrapeCity.Spreadsheet.Alignment alignment, bool mergeEnabled = true)
  {
    this.isUpdating = true;
    this.worksheet = worksheet;
    FormatCells.CellKind? cellKind = this.formatCells.CurrentCellKind;
    // Only the None cell kind shows the stored wrap and shrink values; an attribute that is not
    // set across the selection is shown as indeterminate.
    if (cellKind.GetValueOrDefault() == FormatCells.CellKind.None)
    {
      if (!alignment.IsSet(GrapeCity.Spreadsheet.AlignmentAttributes.ShrinkToFit))
        this.chkShrinkToFit.CheckState = CheckState.Indeterminate;
      else
        this.chkShrinkToFit.Checked = alignment.ShrinkToFit;
      if (!alignment.IsSet(GrapeCity.Spreadsheet.AlignmentAttributes.WrapText))
        this.chkWrapText.CheckState = CheckState.Indeterminate;
      else
        this.chkWrapText.Checked = alignment.WrapText;
      this.chkShrinkToFit.Enabled = true;
    }
    else
    {
      cellKind = this.formatCells.CurrentCellKind;
      FormatCells.CellKind otherKind = FormatCells.CellKind.Other;
      // Any kind other than None and Other gets indeterminate wrap and shrink boxes and a disabled
      // shrink box; the Other kind leaves both boxes as they were.
      if (!(cellKind.GetValueOrDefault() == otherKind & cellKind.HasValue))
      {
        this.chkShrinkToFit.CheckState = CheckState.Indeterminate;
        this.chkWrapText.CheckState = CheckState.Indeterminate;
        this.chkShrinkToFit.Enabled = false;
      }
    }
    this.chkMergeCells.CheckState = !mergeCells.HasValue ? CheckState.Indeterminate : (!mergeCells.Value ? CheckState.Unchecked : CheckState.Checked);
    this.chkMergeCells.Enabled = mergeEnabled;
    // Fills the combos before UpdateHorizontalState reads their indexes to compute the enabled
    // states.
    this.ApplyAlignment(alignment);
    this.UpdateHorizontalState();
    this.isUpdating = false;
  }

  /// <summary>
  /// Reads wrap, shrink and angle from an older-style cell type. Edit-based types map TextTopDown
  /// to -90 and TextVertical to 90 degrees and use the stored angle only for TextRotateCustom; rich
  /// text types supply only wrap; every other type yields false, false and 0.
  /// </summary>
  private void GetCellTypeTextSettings(FarPoint.Win.Spread.Cell cell, out bool wordWrap, out bool shrinkToFit, out double angle)
  {
    wordWrap = false;
    shrinkToFit = false;
    angle = 0.0;
    FarPoint.Win.Spread.CellType.ICellType cellType = cell.CellType;
    if (cellType is FarPoint.Win.Spread.CellType.EditBaseCellType)
    {
      wordWrap = ((FarPoint.Win.Spread.CellType.EditBaseCellType) cellType).WordWrap;
      shrinkToFit = ((FarPoint.Win.Spread.CellType.EditBaseCellType) cellType).ShrinkToFit;
      switch (((FarPoint.Win.Spread.CellType.EditBaseCellType) cellType).TextOrientation)
      {
        case FarPoint.Win.TextOrientation.TextRotateCustom:
          angle = ((FarPoint.Win.Spread.CellType.EditBaseCellType) cellType).TextRotationAngle;
          break;
        case FarPoint.Win.TextOrientation.TextTopDown:
          angle = -90.0;
          break;
        case FarPoint.Win.TextOrientation.TextVertical:
          angle = 90.0;
          break;
        default:
          angle = 0.0;
          break;
      }
    }
    else
    {
      if (!(cellType is FarPoint.Win.Spread.CellType.RichTextCellType))
        return;
      wordWrap = ((FarPoint.Win.Spread.CellType.RichTextCellType) cellType).WordWrap;
    }
  }

  /// <summary>
  /// DetachEvents removes exactly these handlers, so the two methods must stay in step when a
  /// handler is added.
  /// </summary>
  internal void AttachEvents()
  {
    this.lblTextAlignment.Paint += new PaintEventHandler(this.OnSeparatorLabelPaint);
    this.lblTextControl.Paint += new PaintEventHandler(this.OnSeparatorLabelPaint);
    this.cmbVertical.SelectedIndexChanged += new EventHandler(this.OnVerticalSelectedIndexChanged);
    this.chkWrapText.CheckStateChanged += new EventHandler(this.OnWrapTextCheckStateChanged);
    this.cmbHorizontal.SelectedIndexChanged += new EventHandler(this.OnHorizontalSelectedIndexChanged);
    this.numIndent.ValueChanged += new EventHandler(this.OnIndentValueChanged);
    this.textRotationControl.SelectionChanged += new EventHandler(this.OnRotationSelectionChanged);
    this.textRotationControl.DegreesChanged += new EventHandler(this.OnDegreesChanged);
    this.textRotationControl.HookLabelClick();
    this.chkMergeCells.CheckStateChanged += new EventHandler(this.OnMergeCellsCheckStateChanged);
    this.chkShrinkToFit.CheckStateChanged += new EventHandler(this.OnShrinkToFitCheckStateChanged);
  }

  internal void DetachEvents()
  {
    this.lblTextAlignment.Paint -= new PaintEventHandler(this.OnSeparatorLabelPaint);
    this.lblTextControl.Paint -= new PaintEventHandler(this.OnSeparatorLabelPaint);
    this.cmbVertical.SelectedIndexChanged -= new EventHandler(this.OnVerticalSelectedIndexChanged);
    this.chkWrapText.CheckStateChanged -= new EventHandler(this.OnWrapTextCheckStateChanged);
    this.cmbHorizontal.SelectedIndexChanged -= new EventHandler(this.OnHorizontalSelectedIndexChanged);
    this.numIndent.ValueChanged -= new EventHandler(this.OnIndentValueChanged);
    this.textRotationControl.SelectionChanged -= new EventHandler(this.OnRotationSelectionChanged);
    this.textRotationControl.DegreesChanged -= new EventHandler(this.OnDegreesChanged);
    this.textRotationControl.UnhookLabelClick();
    this.chkMergeCells.CheckStateChanged -= new EventHandler(this.OnMergeCellsCheckStateChanged);
    this.chkShrinkToFit.CheckStateChanged -= new EventHandler(this.OnShrinkToFitCheckStateChanged);
  }

  /// <summary>
  /// Alignment, orientation, wrap and shrink controls are usable only for the None cell kind; the
  /// merge box is not affected here.
  /// </summary>
  internal void UpdateEnabledState()
  {
    bool flag = this.formatCells.CurrentCellKind.GetValueOrDefault() == FormatCells.CellKind.None;
    this.lblTextAlignment.Enabled = flag;
    this.tplTextAlignment.Enabled = flag;
    this.tplTextOrientation.Enabled = flag;
    this.chkWrapText.Enabled = flag;
    this.chkShrinkToFit.Enabled = flag;
  }

  private void OnWrapTextCheckStateChanged(object sender, EventArgs e)
  {
    this.wrapTextChanged = true;
    // Wrap text being on or undetermined turns shrink-to-fit off, so its enabled state is
    // recomputed.
    this.UpdateShrinkToFitEnabled();
  }

  private void OnMergeCellsCheckStateChanged(object sender, EventArgs e) => this.mergeCellsChanged = true;

  private void OnShrinkToFitCheckStateChanged(object sender, EventArgs e) => this.shrinkToFitChanged = true;

  /// <summary>
  /// Rebuilds the horizontal list in the fixed order that ToHorizontalAlignment and
  /// ToHorizontalIndex rely on (0 General to 7 Distributed). The indent variant only changes the
  /// labels of Left, Right and Distributed. The previous index is restored, so -1 stays blank; the
  /// refill can raise SelectedIndexChanged, which is why the handlers use guards.
  /// </summary>
  private void FillHorizontalItems(bool indent = false)
  {
    int selectedIndex = this.cmbHorizontal.SelectedIndex;
    this.cmbHorizontal.Items.Clear();
    if (indent)
    {
      this.cmbHorizontal.Items.Add(this.resourceManager.GetString("Alignment.Horiziontal.General"));
      this.cmbHorizontal.Items.Add(this.resourceManager.GetString("Alignment.Horiziontal.Left.Indent"));
      this.cmbHorizontal.Items.Add(this.resourceManager.GetString("Alignment.Horiziontal.Center"));
      this.cmbHorizontal.Items.Add(this.resourceManager.GetString("Alignment.Horiziontal.Right.Indent"));
      this.cmbHorizontal.Items.Add(this.resourceManager.GetString("Alignment.Horiziontal.Fill"));
      this.cmbHorizontal.Items.Add(this.resourceManager.GetString("Alignment.Horiziontal.Justify"));
      this.cmbHorizontal.Items.Add(this.resourceManager.GetString("Alignment.Horiziontal.CenterAcrossSelection"));
      this.cmbHorizontal.Items.Add(this.resourceManager.GetString("Alignment.Horiziontal.Distibuted.Indent"));
    }
    else
    {
      this.cmbHorizontal.Items.Add(this.resourceManager.GetString("Alignment.Horiziontal.General"));
      this.cmbHorizontal.Items.Add(this.resourceManager.GetString("Alignment.Horiziontal.Left"));
      this.cmbHorizontal.Items.Add(this.resourceManager.GetString("Alignment.Horiziontal.Center"));
      this.cmbHorizontal.Items.Add(this.resourceManager.GetString("Alignment.Horiziontal.Right"));
      this.cmbHorizontal.Items.Add(this.resourceManager.GetString("Alignment.Horiziontal.Fill"));
      this.cmbHorizontal.Items.Add(this.resourceManager.GetString("Alignment.Horiziontal.Justify"));
      this.cmbHorizontal.Items.Add(this.resourceManager.GetString("Alignment.Horiziontal.CenterAcrossSelection"));
      this.cmbHorizontal.Items.Add(this.resourceManager.GetString("Alignment.Horiziontal.Distibuted"));
    }
    this.cmbHorizontal.SelectedIndex = selectedIndex;
  }

  /// <summary>
  /// Same as the horizontal list but for the five vertical entries, 0 Top to 4 Distributed; the
  /// indent variant relabels Top, Bottom and Distributed.
  /// </summary>
  private void FillVerticalItems(bool indent = false)
  {
    int selectedIndex = this.cmbVertical.SelectedIndex;
    this.cmbVertical.Items.Clear();
    if (indent)
    {
      this.cmbVertical.Items.Add(this.resourceManager.GetString("Alignment.Vertical.Top.Indent"));
      this.cmbVertical.Items.Add(this.resourceManager.GetString("Alignment.Horiziontal.Center"));
      this.cmbVertical.Items.Add(this.resourceManager.GetString("Alignment.Vertical.Bottom.Indent"));
      this.cmbVertical.Items.Add(this.resourceManager.GetString("Alignment.Horiziontal.Justify"));
      this.cmbVertical.Items.Add(this.resourceManager.GetString("Alignment.Horiziontal.Distibuted.Indent"));
    }
    else
    {
      this.cmbVertical.Items.Add(this.resourceManager.GetString("Alignment.Vertical.Top"));
      this.cmbVertical.Items.Add(this.resourceManager.GetString("Alignment.Horiziontal.Center"));
      this.cmbVertical.Items.Add(this.resourceManager.GetString("Alignment.Vertical.Bottom"));
      this.cmbVertical.Items.Add(this.resourceManager.GetString("Alignment.Horiziontal.Justify"));
      this.cmbVertical.Items.Add(this.resourceManager.GetString("Alignment.Horiziontal.Distibuted"));
    }
    this.cmbVertical.SelectedIndex = selectedIndex;
  }

  /// <summary>
  /// Switching stacked text on or off swaps which list carries the indent labels: stacked text
  /// indents vertically and normal text horizontally. Vertical is then reset to index 2 (Bottom),
  /// and indent and degrees are reset to 0.
  /// </summary>
  private void OnRotationSelectionChanged(object sender, EventArgs e)
  {
    if (this.textRotationControl.Selected)
    {
      this.FillHorizontalItems();
      this.FillVerticalItems(true);
    }
    else
    {
      this.FillHorizontalItems(true);
      this.FillVerticalItems();
    }
    this.rotationChanged = true;
    this.cmbVertical.SelectedIndex = 2;
    this.numIndent.Value = Decimal.Zero;
    this.textRotationControl.Degrees = 0;
    this.UpdateIndentEnabled();
  }

  private void InitializeItems()
  {
    this.FillHorizontalItems(true);
    this.FillVerticalItems();
  }

  /// <summary>
  /// A stored rotation of byte.MaxValue (255) marks stacked text, which selects the rotation
  /// control's stacked mode and shows 0 degrees. An alignment attribute that is not set gives index
  /// -1, so the combo shows nothing.
  /// </summary>
  private void ApplyAlignment(GrapeCity.Spreadsheet.Alignment alignment)
  {
    int rotation = alignment.TextRotation;
    int index1 = alignment.IsSet(GrapeCity.Spreadsheet.AlignmentAttributes.HAlignment) ? this.ToHorizontalIndex(alignment.HAlignment) : -1;
    int index2 = alignment.IsSet(GrapeCity.Spreadsheet.AlignmentAttributes.VAlignment) ? this.ToVerticalIndex(alignment.VAlignment) : -1;
    bool flag = rotation == byte.MaxValue;
    // The assignment also sets the stacked mode; e.g. rotation 255 gives the indent vertical list
    // and the plain horizontal list.
    this.FillVerticalItems(this.textRotationControl.Selected = flag);
    this.FillHorizontalItems(!flag);
    this.cmbHorizontal.SelectedIndex = index1;
    this.cmbVertical.SelectedIndex = index2;
    if (alignment.IsSet(GrapeCity.Spreadsheet.AlignmentAttributes.TextRotation))
      this.textRotationControl.Degrees = rotation == byte.MaxValue ? 0 : rotation;
    else
      this.textRotationControl.Horizontal = true;
    if (alignment.IsSet(GrapeCity.Spreadsheet.AlignmentAttributes.Indent))
      this.numIndent.Value = alignment.Indent;
    else
      this.numIndent.Controls[1].Text = string.Empty;
  }

  /// <summary>
  /// Draws a separator line after the heading text at half the label's height, starting 6 pixels
  /// past the measured text. For example, text measuring 80 wide in a 313 by 13 label draws from x
  /// 86 to 313 at y 6.
  /// </summary>
  private void OnSeparatorLabelPaint(object sender, PaintEventArgs e)
  {
    Label label = sender as Label;
    Rectangle rect = sender == this.lblTextAlignment ? this.lblTextAlignment.ClientRectangle : this.lblTextControl.ClientRectangle;
    StringFormat format = new StringFormat(StringFormatFlags.MeasureTrailingSpaces);
    int width = Size.Round(e.Graphics.MeasureString(label.Text, label.Font, rect.Width, format)).Width + 6;
    int num = rect.Height / 2;
    e.Graphics.DrawLine(SystemPens.ActiveBorder, width, num, label.Width, num);
  }

  private void UpdateShrinkToFitEnabled()
  {
    // Shrink-to-fit is available only when wrap is definitely unchecked, vertical is Top, Center
    // or Bottom, and horizontal is General, Left, Center, Right or CenterContinuous. A blank combo
    // (-1) maps to General or Bottom and so counts as allowed; choosing Fill disables the box.
    bool flag = this.chkWrapText.CheckState == CheckState.Unchecked && (this.ToVerticalAlignment(this.cmbVertical.SelectedIndex) == GrapeCity.Spreadsheet.VerticalAlignment.Top || this.ToVerticalAlignment(this.cmbVertical.SelectedIndex) == GrapeCity.Spreadsheet.VerticalAlignment.Center || this.ToVerticalAlignment(this.cmbVertical.SelectedIndex) == GrapeCity.Spreadsheet.VerticalAlignment.Bottom) && (this.ToHorizontalAlignment(this.cmbHorizontal.SelectedIndex) == GrapeCity.Spreadsheet.HorizontalAlignment.General || this.ToHorizontalAlignment(this.cmbHorizontal.SelectedIndex) == GrapeCity.Spreadsheet.HorizontalAlignment.Left || this.ToHorizontalAlignment(this.cmbHorizontal.SelectedIndex) == GrapeCity.Spreadsheet.HorizontalAlignment.Center || this.ToHorizontalAlignment(this.cmbHorizontal.SelectedIndex) == GrapeCity.Spreadsheet.HorizontalAlignment.Right || this.ToHorizontalAlignment(this.cmbHorizontal.SelectedIndex) == GrapeCity.Spreadsheet.HorizontalAlignment.CenterContinuous);
    this.chkShrinkToFit.Enabled = flag;
  }

  /// <summary>
  /// Only the indent label changes. It is enabled at 0 degrees for stacked text with vertical Top,
  /// Bottom or Distributed, or for normal text with horizontal Left, Right or Distributed.
  /// </summary>
  private void UpdateIndentEnabled()
  {
    bool flag = this.textRotationControl.Degrees == 0 && (this.textRotationControl.Selected && (this.ToVerticalAlignment(this.cmbVertical.SelectedIndex) == GrapeCity.Spreadsheet.VerticalAlignment.Top || this.ToVerticalAlignment(this.cmbVertical.SelectedIndex) == GrapeCity.Spreadsheet.VerticalAlignment.Bottom || this.ToVerticalAlignment(this.cmbVertical.SelectedIndex) == GrapeCity.Spreadsheet.VerticalAlignment.Distributed) || !this.textRotationControl.Selected && (this.ToHorizontalAlignment(this.cmbHorizontal.SelectedIndex) == GrapeCity.Spreadsheet.HorizontalAlignment.Distributed || this.ToHorizontalAlignment(this.cmbHorizontal.SelectedIndex) == GrapeCity.Spreadsheet.HorizontalAlignment.Left || this.ToHorizontalAlignment(this.cmbHorizontal.SelectedIndex) == GrapeCity.Spreadsheet.HorizontalAlignment.Right));
    this.lblIndent.Enabled = flag;
  }

  private bool IsRotationZero() => this.textRotationControl.Degrees == 0;

  private void OnHorizontalSelectedIndexChanged(object sender, EventArgs e)
  {
    if (this.isHorizontalChanging)
      return;
    this.isHorizontalChanging = true;
    this.horizontalChanged = true;
    // UpdateHorizontalState refills the horizontal list, which raises this event again; the guard
    // makes that nested call return at once.
    this.UpdateHorizontalState();
    this.isHorizontalChanging = false;
  }

  /// <summary>
  /// Alignments that take no indent (General, Center, Fill, Justify, CenterContinuous) clear a
  /// nonzero indent for normal text, except while loading. Fill and CenterContinuous disable
  /// rotation; other alignments re-enable it only for the None cell kind. The horizontal list then
  /// gets indent labels only at 0 degrees with normal text.
  /// </summary>
  private void UpdateHorizontalState()
  {
    GrapeCity.Spreadsheet.HorizontalAlignment horizontalAlignment = this.ToHorizontalAlignment(this.cmbHorizontal.SelectedIndex);
    if (!this.isUpdating && !this.textRotationControl.Selected && this.numIndent.Value != Decimal.Zero && (horizontalAlignment == GrapeCity.Spreadsheet.HorizontalAlignment.General || horizontalAlignment == GrapeCity.Spreadsheet.HorizontalAlignment.Center || horizontalAlignment == GrapeCity.Spreadsheet.HorizontalAlignment.Fill || horizontalAlignment == GrapeCity.Spreadsheet.HorizontalAlignment.Justify || horizontalAlignment == GrapeCity.Spreadsheet.HorizontalAlignment.CenterContinuous))
      this.numIndent.Value = Decimal.Zero;
    if (horizontalAlignment == GrapeCity.Spreadsheet.HorizontalAlignment.CenterContinuous || horizontalAlignment == GrapeCity.Spreadsheet.HorizontalAlignment.Fill)
    {
      this.textRotationControl.Enabled = false;
    }
    else
    {
      FormatCells.CellKind? cellKind = this.formatCells.CurrentCellKind;
      if (cellKind.GetValueOrDefault() == FormatCells.CellKind.None)
        this.textRotationControl.Enabled = true;
    }
    this.UpdateIndentEnabled();
    this.UpdateShrinkToFitEnabled();
    this.RefreshItems(this.IsRotationZero() && !this.textRotationControl.Selected);
  }

  private void OnVerticalSelectedIndexChanged(object sender, EventArgs e)
  {
    if (this.isVerticalChanging)
      return;
    this.verticalChanged = true;
    this.isVerticalChanging = true;
    // Shrink-to-fit depends on the vertical choice, so it is recomputed first.
    this.UpdateShrinkToFitEnabled();
    GrapeCity.Spreadsheet.VerticalAlignment verticalAlignment = this.ToVerticalAlignment(this.cmbVertical.SelectedIndex);
    // For stacked text, vertical Center or Justify cannot carry an indent, so the indent is
    // cleared unless loading.
    if (!this.isUpdating && this.textRotationControl.Selected && this.numIndent.Value != Decimal.Zero && (verticalAlignment == GrapeCity.Spreadsheet.VerticalAlignment.Center || verticalAlignment == GrapeCity.Spreadsheet.VerticalAlignment.Justify))
      this.numIndent.Value = Decimal.Zero;
    this.isVerticalChanging = false;
  }

  /// <summary>
  /// Index to enum following the combo order; an out-of-range index such as -1 gives General.
  /// </summary>
  private GrapeCity.Spreadsheet.HorizontalAlignment ToHorizontalAlignment(int index)
  {
    switch (index)
    {
      case 0:
        return GrapeCity.Spreadsheet.HorizontalAlignment.General;
      case 1:
        return GrapeCity.Spreadsheet.HorizontalAlignment.Left;
      case 2:
        return GrapeCity.Spreadsheet.HorizontalAlignment.Center;
      case 3:
        return GrapeCity.Spreadsheet.HorizontalAlignment.Right;
      case 4:
        return GrapeCity.Spreadsheet.HorizontalAlignment.Fill;
      case 5:
        return GrapeCity.Spreadsheet.HorizontalAlignment.Justify;
      case 6:
        return GrapeCity.Spreadsheet.HorizontalAlignment.CenterContinuous;
      case 7:
        return GrapeCity.Spreadsheet.HorizontalAlignment.Distributed;
      default:
        return GrapeCity.Spreadsheet.HorizontalAlignment.General;
    }
  }

  private int ToHorizontalIndex(GrapeCity.Spreadsheet.HorizontalAlignment alignment)
  {
    switch (alignment)
    {
      case GrapeCity.Spreadsheet.HorizontalAlignment.General:
        return 0;
      case GrapeCity.Spreadsheet.HorizontalAlignment.Left:
        return 1;
      case GrapeCity.Spreadsheet.HorizontalAlignment.Center:
        return 2;
      case GrapeCity.Spreadsheet.HorizontalAlignment.Right:
        return 3;
      case GrapeCity.Spreadsheet.HorizontalAlignment.Fill:
        return 4;
      case GrapeCity.Spreadsheet.HorizontalAlignment.Justify:
        return 5;
      case GrapeCity.Spreadsheet.HorizontalAlignment.CenterContinuous:
        return 6;
      case GrapeCity.Spreadsheet.HorizontalAlignment.Distributed:
        return 7;
      default:
        return 0;
    }
  }

  /// <summary>
  /// Index to enum following the combo order; an out-of-range index such as -1 gives Bottom, while
  /// ToVerticalIndex maps an unknown enum to 0 (Top).
  /// </summary>
  private GrapeCity.Spreadsheet.VerticalAlignment ToVerticalAlignment(int index)
  {
    switch (index)
    {
      case 0:
        return GrapeCity.Spreadsheet.VerticalAlignment.Top;
      case 1:
        return GrapeCity.Spreadsheet.VerticalAlignment.Center;
      case 2:
        return GrapeCity.Spreadsheet.VerticalAlignment.Bottom;
      case 3:
        return GrapeCity.Spreadsheet.VerticalAlignment.Justify;
      case 4:
        return GrapeCity.Spreadsheet.VerticalAlignment.Distributed;
      default:
        return GrapeCity.Spreadsheet.VerticalAlignment.Bottom;
    }
  }

  private int ToVerticalIndex(GrapeCity.Spreadsheet.VerticalAlignment alignment)
  {
    switch (alignment)
    {
      case GrapeCity.Spreadsheet.VerticalAlignment.Top:
        return 0;
      case GrapeCity.Spreadsheet.VerticalAlignment.Center:
        return 1;
      case GrapeCity.Spreadsheet.VerticalAlignment.Bottom:
        return 2;
      case GrapeCity.Spreadsheet.VerticalAlignment.Justify:
        return 3;
      case GrapeCity.Spreadsheet.VerticalAlignment.Distributed:
        return 4;
      default:
        return 0;
    }
  }

  /// <summary>
  /// Refills one combo with or without indent labels; horizontal is the default target, and false
  /// selects the vertical list.
  /// </summary>
  private void RefreshItems(bool indent, bool horizontal = true)
  {
    if (horizontal)
      this.FillHorizontalItems(indent);
    else
      this.FillVerticalItems(indent);
  }

  /// <summary>
  /// Any rotation change clears the indent, because indent is enabled only at 0 degrees. Both lists
  /// are then relabelled: at 0 degrees normal text gets indent labels on the horizontal list and
  /// stacked text on the vertical one; e.g. 30 degrees leaves both lists plain.
  /// </summary>
  private void OnDegreesChanged(object sender, EventArgs e)
  {
    if (this.isRotationChanging)
      return;
    this.isRotationChanging = true;
    this.rotationChanged = true;
    if (this.numIndent.Value != Decimal.Zero)
      this.numIndent.Value = Decimal.Zero;
    this.UpdateIndentEnabled();
    bool flag = this.IsRotationZero();
    this.RefreshItems(flag && !this.textRotationControl.Selected);
    this.RefreshItems(flag && this.textRotationControl.Selected, false);
    this.isRotationChanging = false;
  }

  /// <summary>
  /// Entering an indent forces rotation to 0 and moves the alignment to one that accepts an indent.
  /// isUpdating keeps indent changes made inside this handler from running it again.
  /// </summary>
  private void OnIndentValueChanged(object sender, EventArgs e)
  {
    if (this.isUpdating)
      return;
    this.isUpdating = true;
    this.indentChanged = true;
    if (this.textRotationControl.Degrees != 0)
      this.textRotationControl.Degrees = 0;
    this.lblIndent.Enabled = true;
    bool flag = this.IsRotationZero();
    this.RefreshItems(flag && !this.textRotationControl.Selected);
    this.RefreshItems(flag && this.textRotationControl.Selected, false);
    if (this.textRotationControl.Selected)
    {
      Decimal? nullable = this.numIndent.Value;
      Decimal zero = Decimal.Zero;
      // A positive indent on stacked text moves vertical Center (1) or Justify (3) to Bottom (2);
      // an empty or non-positive value leaves the choice alone.
      if ((nullable.GetValueOrDefault() <= zero ? 0 : (nullable.HasValue ? 1 : 0)) != 0 && (this.cmbVertical.SelectedIndex == 1 || this.cmbVertical.SelectedIndex == 3))
        this.cmbVertical.SelectedIndex = 2;
    }
    else
    {
      Decimal? nullable = this.numIndent.Value;
      Decimal zero = Decimal.Zero;
      // A positive indent on normal text moves horizontal 0, 2, 4, 5 or 6 to Left (1). For
      // example, horizontal Center with indent 2 becomes Left.
      if ((nullable.GetValueOrDefault() <= zero ? 0 : (nullable.HasValue ? 1 : 0)) != 0 && (this.cmbHorizontal.SelectedIndex == 0 || this.cmbHorizontal.SelectedIndex == 2 || this.cmbHorizontal.SelectedIndex == 4 || this.cmbHorizontal.SelectedIndex == 5 || this.cmbHorizontal.SelectedIndex == 6))
        this.cmbHorizontal.SelectedIndex = 1;
    }
    this.isUpdating = false;
  }

  /// <summary>
  /// The indent flag is not part of this test.
  /// </summary>
  internal bool IsModified() => this.verticalChanged || this.wrapTextChanged || this.horizontalChanged || this.rotationChanged || this.shrinkToFitChanged || this.mergeCellsChanged;

  /// <summary>
  /// Writes the edited settings into styleFormat and mergeCells. When the control's grandparent is
  /// null nothing is written. The method returns true on every path.
  /// </summary>
  internal bool ApplyTo(FarPoint.Win.Spread.SheetView sheetView, GrapeCity.Spreadsheet.IRange range, ref GrapeCity.Spreadsheet.StyleFormat styleFormat, ref bool? mergeCells)
  {
    if (this.Parent.Parent == null)
      return true;
    int rotation = this.textRotationControl.Degrees;
    // Rotation encoding: the horizontal state becomes int.MaxValue, stacked text at 0 degrees
    // becomes byte.MaxValue (255), and otherwise the degrees are used as is, e.g. 45 stays 45.
    if (this.textRotationControl.Horizontal)
      rotation = int.MaxValue;
    else if (rotation == 0 && this.textRotationControl.Selected)
      rotation = byte.MaxValue;
    if (this.mergeCellsChanged)
    {
      // An indeterminate merge box leaves the caller's mergeCells value unchanged; wrap and shrink
      // below follow the same rule.
      if (this.chkMergeCells.CheckState == CheckState.Checked)
        mergeCells = new bool?(true);
      else if (this.chkMergeCells.CheckState == CheckState.Unchecked)
        mergeCells = new bool?(false);
    }
    GrapeCity.Spreadsheet.Alignment alignment = styleFormat.Alignment;
    // Alignment values are written only for the None cell kind; for other kinds only the merge
    // value can change.
    if (this.formatCells.CurrentCellKind.GetValueOrDefault() == FormatCells.CellKind.None)
    {
      if (this.horizontalChanged)
        alignment.HAlignment = this.ToHorizontalAlignment(this.cmbHorizontal.SelectedIndex);
      if (this.verticalChanged)
        alignment.VAlignment = this.ToVerticalAlignment(this.cmbVertical.SelectedIndex);
      if (this.shrinkToFitChanged)
      {
        if (this.chkShrinkToFit.CheckState == CheckState.Checked)
          alignment.ShrinkToFit = true;
        else if (this.chkShrinkToFit.CheckState == CheckState.Unchecked)
          alignment.ShrinkToFit = false;
      }
      if (this.rotationChanged)
        alignment.TextRotation = rotation;
      if (this.indentChanged)
        alignment.Indent = (int) this.numIndent.Value;
      if (this.wrapTextChanged)
      {
        if (this.chkWrapText.CheckState == CheckState.Checked)
          alignment.WrapText = true;
        else if (this.chkWrapText.CheckState == CheckState.Unchecked)
          alignment.WrapText = false;
      }
      // The alignment is copied into a local and edited there, so it is assigned back for the
      // changes to reach styleFormat.
      styleFormat.Alignment = alignment;
    }
    return true;
  }

  protected override void Dispose(bool disposing)
  {
    if (disposing && this.components != null)
      this.components.Dispose();
    base.Dispose(disposing);
  }

  /// <summary>
  /// Builds the layout: a 65/35 split puts the alignment and text-control tables on the left and
  /// the rotation control on the right. Each labelled control gets fixed default text that
  /// ApplyResources then replaces from the localized resources. Layout is suspended during the
  /// setup and resumed at the end, and BeginInit/EndInit bracket the indent box's setup.
  /// </summary>
  private void InitializeComponent()
  {
    MultilingualResourcesManager resources = new MultilingualResourcesManager(typeof (FormatCells));
    this.tplAlignmentMain = new TableLayoutPanel();
    this.tplAlignmentTmp = new TableLayoutPanel();
    this.lblTextAlignment = new Label();
    this.lblTextControl = new Label();
    this.tplTextAlignment = new TableLayoutPanel();
    this.lblHorizontal = new Label();
    this.cmbHorizontal = new ComboBox();
    this.lblVertical = new Label();
    this.cmbVertical = new ComboBox();
    this.lblIndent = new Label();
    this.numIndent = new UnitNumericUpDown();
    this.tplTextControl = new TableLayoutPanel();
    this.chkWrapText = new CheckBox();
    this.chkShrinkToFit = new CheckBox();
    this.chkMergeCells = new CheckBox();
    this.tplTextOrientation = new TableLayoutPanel();
    this.textRotationControl = new TextRotationControl2();
    this.tplAlignmentMain.SuspendLayout();
    this.tplAlignmentTmp.SuspendLayout();
    this.tplTextAlignment.SuspendLayout();
    this.numIndent.BeginInit();
    this.tplTextControl.SuspendLayout();
    this.tplTextOrientation.SuspendLayout();
    this.SuspendLayout();
    this.tplAlignmentMain.ColumnCount = 2;
    this.tplAlignmentMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 65f));
    this.tplAlignmentMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 35f));
    this.tplAlignmentMain.Controls.Add(this.tplAlignmentTmp, 0, 0);
    this.tplAlignmentMain.Controls.Add(this.tplTextOrientation, 1, 0);
    this.tplAlignmentMain.Dock = DockStyle.Fill;
    this.tplAlignmentMain.Location = new Point(0, 0);
    this.tplAlignmentMain.Margin = new Padding(10, 10, 0, 0);
    this.tplAlignmentMain.Name = "tplAlignmentMain";
    this.tplAlignmentMain.Padding = new Padding(0);
    this.tplAlignmentMain.RowCount = 1;
    this.tplAlignmentMain.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
    this.tplAlignmentMain.Size = new Size(480, 356);
    this.tplAlignmentMain.TabIndex = 0;
    this.tplAlignmentTmp.ColumnCount = 1;
    this.tplAlignmentTmp.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
    this.tplAlignmentTmp.Controls.Add(this.lblTextAlignment, 0, 0);
    this.tplAlignmentTmp.Controls.Add(this.lblTextControl, 0, 2);
    this.tplAlignmentTmp.Controls.Add(this.tplTextAlignment, 0, 1);
    this.tplAlignmentTmp.Controls.Add(this.tplTextControl, 0, 3);
    this.tplAlignmentTmp.Dock = DockStyle.Fill;
    this.tplAlignmentTmp.Location = new Point(6, 6);
    this.tplAlignmentTmp.Name = "tplAlignmentTmp";
    this.tplAlignmentTmp.Padding = new Padding(0);
    this.tplAlignmentTmp.Margin = new Padding(3, 6, 0, 0);
    this.tplAlignmentTmp.RowCount = 7;
    this.tplAlignmentTmp.RowStyles.Add(new RowStyle());
    this.tplAlignmentTmp.RowStyles.Add(new RowStyle());
    this.tplAlignmentTmp.RowStyles.Add(new RowStyle());
    this.tplAlignmentTmp.RowStyles.Add(new RowStyle());
    this.tplAlignmentTmp.RowStyles.Add(new RowStyle());
    this.tplAlignmentTmp.RowStyles.Add(new RowStyle());
    this.tplAlignmentTmp.RowStyles.Add(new RowStyle(SizeType.Percent, 15f));
    this.tplAlignmentTmp.Size = new Size(325, 344);
    this.tplAlignmentTmp.TabIndex = 0;
    this.lblTextAlignment.AutoSize = true;
    this.lblTextAlignment.Dock = DockStyle.Fill;
    this.lblTextAlignment.Location = new Point(6, 3);
    this.lblTextAlignment.Name = "lblTextAlignment";
    this.lblTextAlignment.Size = new Size(313, 13);
    this.lblTextAlignment.TabIndex = 0;
    this.lblTextAlignment.Text = "Text aligment";
    resources.ApplyResources(this.lblTextAlignment, "lblTextAlignment");
    this.lblTextControl.AutoSize = true;
    this.lblTextControl.Dock = DockStyle.Fill;
    this.lblTextControl.Location = new Point(6, 141);
    this.lblTextControl.Name = "lblTextControl";
    this.lblTextControl.Size = new Size(313, 13);
    this.lblTextControl.TabIndex = 1;
    this.lblTextControl.Text = "Text Control";
    this.lblTextControl.Margin = new Padding(3, 6, 3, 0);
    resources.ApplyResources(this.lblTextControl, "lblTextControl");
    this.tplTextAlignment.ColumnCount = 3;
    this.tplTextAlignment.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
    this.tplTextAlignment.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 2f));
    this.tplTextAlignment.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
    this.tplTextAlignment.Controls.Add(this.lblHorizontal, 0, 0);
    this.tplTextAlignment.Controls.Add(this.cmbHorizontal, 0, 1);
    this.tplTextAlignment.Controls.Add(this.lblVertical, 0, 2);
    this.tplTextAlignment.Controls.Add(this.cmbVertical, 0, 3);
    this.tplTextAlignment.Controls.Add(this.lblIndent, 2, 1);
    this.tplTextAlignment.Controls.Add(this.numIndent, 2, 2);
    this.tplTextAlignment.Dock = DockStyle.Fill;
    this.tplTextAlignment.Location = new Point(13, 16);
    this.tplTextAlignment.Margin = new Padding(10, 6, 0, 0);
    this.tplTextAlignment.Name = "tplTextAlignment";
    this.tplTextAlignment.Padding = new Padding(0);
    this.tplTextAlignment.RowCount = 5;
    this.tplTextAlignment.RowStyles.Add(new RowStyle());
    this.tplTextAlignment.RowStyles.Add(new RowStyle());
    this.tplTextAlignment.RowStyles.Add(new RowStyle());
    this.tplTextAlignment.RowStyles.Add(new RowStyle());
    this.tplTextAlignment.RowStyles.Add(new RowStyle());
    this.tplTextAlignment.Size = new Size(309, 125);
    this.tplTextAlignment.AutoSize = true;
    this.tplTextAlignment.TabIndex = 3;
    this.lblHorizontal.AutoSize = true;
    this.lblHorizontal.Dock = DockStyle.Fill;
    this.lblHorizontal.Location = new Point(6, 3);
    this.lblHorizontal.Name = "lblHoriziontal";
    this.lblHorizontal.Size = new Size(145, 13);
    this.lblHorizontal.TabIndex = 0;
    this.lblHorizontal.Text = "&Horizontal:";
    this.lblHorizontal.TextAlign = ContentAlignment.BottomLeft;
    this.lblHorizontal.Margin = new Padding(0);
    resources.ApplyResources(this.lblHorizontal, "lblHoriziontal");
    this.cmbHorizontal.DropDownStyle = ComboBoxStyle.DropDownList;
    this.cmbHorizontal.Dock = DockStyle.Fill;
    this.cmbHorizontal.FormattingEnabled = true;
    this.cmbHorizontal.Location = new Point(6, 19);
    this.cmbHorizontal.Name = "cmbBoxHoriziontal";
    this.cmbHorizontal.Size = new Size(145, 21);
    this.cmbHorizontal.TabIndex = 1;
    this.lblVertical.AutoSize = true;
    this.lblVertical.Dock = DockStyle.Fill;
    this.lblVertical.Location = new Point(6, 43);
    this.lblVertical.Name = "lblVertical";
    this.lblVertical.Size = new Size(145, 20);
    this.lblVertical.TabIndex = 2;
    this.lblVertical.Text = "&Vertical";
    this.lblVertical.TextAlign = ContentAlignment.BottomLeft;
    this.lblVertical.Margin = new Padding(0);
    resources.ApplyResources(this.lblVertical, "lblVertical");
    this.cmbVertical.DropDownStyle = ComboBoxStyle.DropDownList;
    this.cmbVertical.Dock = DockStyle.Fill;
    this.cmbVertical.FormattingEnabled = true;
    this.cmbVertical.Location = new Point(6, 66);
    this.cmbVertical.Name = "cmbBoxVertical";
    this.cmbVertical.Size = new Size(145, 21);
    this.cmbVertical.TabIndex = 3;
    this.lblIndent.AutoSize = true;
    this.lblIndent.Dock = DockStyle.Fill;
    this.lblIndent.Location = new Point(157, 16);
    this.lblIndent.Name = "lblInden";
    this.lblIndent.Size = new Size(146, 27);
    this.lblIndent.TabIndex = 5;
    this.lblIndent.Text = "Indent:";
    this.lblIndent.TextAlign = ContentAlignment.BottomLeft;
    this.lblIndent.Margin = new Padding(0);
    this.lblIndent.Padding = new Padding(0);
    resources.ApplyResources(this.lblIndent, "lblInden");
    this.numIndent.Dock = DockStyle.Left;
    this.numIndent.Location = new Point(154, 43);
    this.numIndent.Margin = new Padding(0);
    this.numIndent.Name = "numInden";
    this.numIndent.Size = new Size(75, 20);
    this.numIndent.Margin = new Padding(0);
    this.numIndent.Padding = new Padding(0);
    this.numIndent.TabIndex = 6;
    this.tplTextControl.ColumnCount = 1;
    this.tplTextControl.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
    this.tplTextControl.Controls.Add(this.chkWrapText, 0, 0);
    this.tplTextControl.Controls.Add(this.chkShrinkToFit, 0, 1);
    this.tplTextControl.Controls.Add(this.chkMergeCells, 0, 2);
    this.tplTextControl.Dock = DockStyle.Fill;
    this.tplTextControl.Location = new Point(13, 154);
    this.tplTextControl.Margin = new Padding(10, 6, 0, 0);
    this.tplTextControl.Name = "tplTextControl";
    this.tplTextControl.RowCount = 3;
    this.tplTextControl.RowStyles.Add(new RowStyle());
    this.tplTextControl.RowStyles.Add(new RowStyle());
    this.tplTextControl.RowStyles.Add(new RowStyle());
    this.tplTextControl.Size = new Size(309, 88);
    this.tplTextControl.TabIndex = 4;
    this.chkWrapText.AutoSize = true;
    this.chkWrapText.Location = new Point(3, 3);
    this.chkWrapText.Name = "chkBoxWrapText";
    this.chkWrapText.Size = new Size(72, 17);
    this.chkWrapText.TabIndex = 0;
    this.chkWrapText.Text = "&Wrap text";
    this.chkWrapText.UseVisualStyleBackColor = true;
    resources.ApplyResources(this.chkWrapText, "chkWrapText");
    this.chkShrinkToFit.AutoSize = true;
    this.chkShrinkToFit.Location = new Point(3, 26);
    this.chkShrinkToFit.Name = "chkBoxShrinkToFit";
    this.chkShrinkToFit.Size = new Size(79, 17);
    this.chkShrinkToFit.TabIndex = 1;
    this.chkShrinkToFit.Text = "Shrink to fit";
    this.chkShrinkToFit.UseVisualStyleBackColor = true;
    resources.ApplyResources(this.chkShrinkToFit, "chkShrinkToFit");
    this.chkMergeCells.AutoSize = true;
    this.chkMergeCells.Location = new Point(3, 49);
    this.chkMergeCells.Name = "chkBoxMergeCells";
    this.chkMergeCells.Size = new Size(80, 17);
    this.chkMergeCells.TabIndex = 2;
    this.chkMergeCells.Text = "&Merge cells";
    this.chkMergeCells.UseVisualStyleBackColor = true;
    resources.ApplyResources(this.chkMergeCells, "chkMergeCells");
    this.tplTextOrientation.ColumnCount = 1;
    this.tplTextOrientation.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
    this.tplTextOrientation.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
    this.tplTextOrientation.Controls.Add(this.textRotationControl, 0, 0);
    this.tplTextOrientation.Dock = DockStyle.Fill;
    this.tplTextOrientation.Location = new Point(335, 4);
    this.tplTextOrientation.Margin = new Padding(1);
    this.tplTextOrientation.Name = "tplTextOrientation";
    this.tplTextOrientation.Padding = new Padding(1);
    this.tplTextOrientation.RowCount = 1;
    this.tplTextOrientation.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
    this.tplTextOrientation.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
    this.tplTextOrientation.Size = new Size(141, 348);
    this.tplTextOrientation.TabIndex = 1;
    this.textRotationControl.Dock = DockStyle.Top;
    this.textRotationControl.Location = new Point(4, 4);
    this.textRotationControl.Name = "textRotationControl";
    this.textRotationControl.Size = new Size(133, 188);
    this.textRotationControl.TabIndex = 0;
    this.AutoScaleDimensions = new SizeF(96f, 96f);
    this.AutoScaleMode = AutoScaleMode.Dpi;
    this.Controls.Add(this.tplAlignmentMain);
    this.Name = "AlignmentEditorControl";
    this.Size = new Size(480, 356);
    this.tplAlignmentMain.ResumeLayout(false);
    this.tplAlignmentTmp.ResumeLayout(false);
    this.tplAlignmentTmp.PerformLayout();
    this.tplTextAlignment.ResumeLayout(false);
    this.tplTextAlignment.PerformLayout();
    this.numIndent.EndInit();
    this.tplTextControl.ResumeLayout(false);
    this.tplTextControl.PerformLayout();
    this.tplTextOrientation.ResumeLayout(false);
    this.ResumeLayout(false);
  }
}
