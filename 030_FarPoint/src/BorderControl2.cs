/*
 * Edits a chart border line: three radio buttons pick automatic (a null line), a NoLine, or an
 * EnhancedSolidLine built from the color, transparency, width, compound, dash, cap, join and arrow
 * pickers in pnlSolidLine. ShowLine loads a line into the controls through SetDefaultLine while
 * the settingLine flag is false, so the change events raised by that loading reach UpdateLine and
 * return at once. Once the flag is true, each edit rebuilds CurrentLine and raises LineChanged
 * whenever the reference changes. The picker lists are filled in the constructor with bitmaps
 * drawn at the current size fields, and each list's item order must match its index-to-enum switch
 * and GetIndex overload. ScaleControl rescales those size fields and the pen scale factor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using FarPoint.Win.Chart;

/// <summary>
/// Display an enhanced edit control for solid line.
/// </summary>
internal class BorderControl2 : UserControl
{
    /// <summary>
    /// Resource manager
    /// </summary>
    private ResourceManager rm;

    /// <summary>
    /// Default line width.
    /// </summary>
    private const float FontSize = 0.75f;

    /// <summary>
    /// Scale factor for the preview images.
    /// </summary>
    private float imageableScale = 1;

    #region changed event

    /// <summary>
    /// The event to notify the parent control that PropertyChanged event is fired.
    /// </summary>
    private EventHandler eChanged;

    /// <summary>
    /// This event is fired when the property "CurrentLine" is changed.
    /// </summary>
    public event EventHandler LineChanged
    {
        // Adds a handler without a lock: it combines into a snapshot of eChanged and retries when
        // CompareExchange shows another thread replaced the field between the read and the swap.
        add
        {
            EventHandler old;
            EventHandler cur = eChanged;
            do
            {
                old = cur;
                EventHandler newi = (EventHandler)Delegate.Combine(old, value);
                cur = System.Threading.Interlocked.CompareExchange(ref eChanged, newi, old);
            }
            while (cur != old);
        }
        // Same retry loop using Delegate.Remove; removing a handler that was never added leaves
        // the list as it was, and the loop ends after one swap.
        remove
        {
            EventHandler old;
            EventHandler cur = eChanged;
            do
            {
                old = cur;
                EventHandler newi = (EventHandler)Delegate.Remove(old, value);
                cur = System.Threading.Interlocked.CompareExchange(ref eChanged, newi, old);
            }
            while (cur != old);
        }
    }

    #endregion changed event

    #region property

    /// <summary>
    /// Backing store for CurrentLine; null stands for the automatic border, which is what
    /// UpdateLine writes when the automatic radio button is checked.
    /// </summary>
    private Line line;
    /// <summary>
    /// Get or set the display Line.
    /// </summary>
    public Line CurrentLine
    {
        get
        {
            return line;
        }
        // Compares by reference, so assigning the same instance raises nothing, while a new
        // instance with identical settings still raises LineChanged.
        private set
        {
            if (!ReferenceEquals(line, value))
            {
                line = value;
                OnChanged(EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// Raises LineChanged with this control as sender; with no subscribers nothing happens.
    /// </summary>
    private void OnChanged(EventArgs args)
    {
        if (eChanged != null)
        {
            eChanged(this, args);
        }
    }

    /// <summary>
    /// Copies the current line into the controls; it is only called by ShowLine while settingLine
    /// is false, so the events these assignments raise do not rebuild the line.
    /// </summary>
    private void SetDefaultLine()
    {
        if (line == null)
        {
            // Checking a radio button fires its CheckedChanged handler, which hides or shows
            // pnlSolidLine before Fill runs.
            radioButtonFillAutomatic.Checked = true;
            // Width starts at 0.75 for automatic and no-line borders, so switching to solid later
            // begins from that width.
            txtSolidLineWidth.NumericValue = FontSize;
            btCompoundType.Value.SelectedIndex = 0;
            btDashType.Value.SelectedIndex = 0;
            btBeginArrowType.Value.SelectedIndex = 0;
            btEndArrowType.Value.SelectedIndex = 0;
            // Cap index 1 is Round and join index 0 is Round, matching the item order set up in
            // InitSolidLine.
            comboBoxCapType.SelectedIndex = 1;
            comboBoxJoinType.SelectedIndex = 0;
            // Arrow size index 4 is the fifth of nine size items, the same fallback UpdateLine
            // uses for an empty selection.
            btBeginArrowSize.Value.SelectedIndex = 4;
            btEndArrowSize.Value.SelectedIndex = 4;

        }
        else
        {
            // A NoLine sets only the radio button and resets the hidden solid-line pickers to
            // their defaults.
            if (line is NoLine)
            {
                radioButtonFillNo.Checked = true;
                txtSolidLineWidth.NumericValue = FontSize;
                btCompoundType.Value.SelectedIndex = 0;
                btDashType.Value.SelectedIndex = 0;
                btBeginArrowType.Value.SelectedIndex = 0;
                btEndArrowType.Value.SelectedIndex = 0;
                comboBoxCapType.SelectedIndex = 1;
                comboBoxJoinType.SelectedIndex = 0;
                btBeginArrowSize.Value.SelectedIndex = 4;
                btEndArrowSize.Value.SelectedIndex = 4;
            }
            else if (line is SolidLine)
            {
                // Every solid line is shown through an EnhancedSolidLine so one set of property
                // reads fills all pickers.
                EnhancedSolidLine eLine = null;

                if (line is EnhancedSolidLine)
                {
                    eLine = (EnhancedSolidLine)line;
                }
                else
                {
                    // A plain SolidLine is wrapped with simple, solid, round, no-arrow, size-4
                    // defaults for display only; the line field still holds the original object.
                    SolidLine sLine = (SolidLine)line;
                    eLine = new EnhancedSolidLine(sLine.Color, sLine.Width, CompoundType.Simple, DashType.Solid, CapType.Round, JoinType.Round,
                        ArrowType.NoArrow, ArrowType.NoArrow, 4, 4);
                }

                radioButtonFillSolid.Checked = true;
                // The picker receives the color with alpha forced to opaque; the alpha is shown as
                // transparency instead.
                btnSolidColor.SelectedColor = Color.FromArgb(eLine.Color.R, eLine.Color.G, eLine.Color.B);
                txtSolidLineWidth.NumericValue = eLine.Width;
                // The overloaded GetIndex methods turn enum values back into list positions;
                // unknown values select the first item.
                btCompoundType.Value.SelectedIndex = GetIndex(eLine.CompoundType);
                btDashType.Value.SelectedIndex = GetIndex(eLine.DashType);
                btBeginArrowType.Value.SelectedIndex = GetIndex(eLine.BeginArrowType);
                btEndArrowType.Value.SelectedIndex = GetIndex(eLine.EndArrowType);
                // Cap list order is Square, Round, Flat, so Flat maps to 2 and Square to 0.
                switch (eLine.CapType)
                {
                    case CapType.Flat:
                        comboBoxCapType.SelectedIndex = 2;
                        break;
                    case CapType.Round:
                        comboBoxCapType.SelectedIndex = 1;
                        break;
                    case CapType.Square:
                        comboBoxCapType.SelectedIndex = 0;
                        break;
                    default:
                        comboBoxCapType.SelectedIndex = 0;
                        break;
                }

                // Join list order is Round, Bevel, Miter; this switch must stay the inverse of the
                // one in UpdateLine.
                switch (eLine.JoinType)
                {
                    case JoinType.Bevel:
                        comboBoxJoinType.SelectedIndex = 1;
                        break;
                    case JoinType.Miter:
                        comboBoxJoinType.SelectedIndex = 2;
                        break;
                    case JoinType.Round:
                        comboBoxJoinType.SelectedIndex = 0;
                        break;
                    default:
                        comboBoxJoinType.SelectedIndex = 0;
                        break;
                }

                // Converts alpha to a 0–100 transparency percent, truncated: alpha 255 gives 0,
                // alpha 0 gives 100, alpha 127 gives 128 / 2.55 = 50.19, so 50.
                trackBarTransparency.Value = (int)((255 - eLine.Color.A) / 2.55f);
                // Arrow sizes are stored as raw list indexes, 0 to 8 for the nine size items.
                btBeginArrowSize.Value.SelectedIndex = eLine.BeginArrowSize;
                btEndArrowSize.Value.SelectedIndex = eLine.EndArrowSize;

            }
        }
    }

    /// <summary>
    /// Get or set the title for BorderControl
    /// </summary>
    public string LabelText
    {
        get
        {
            return this.borderTitle;
        }
        // Only a changed title reaches SetLabelBorder, so setting the same empty title twice does
        // not shift the layout twice.
        set
        {
            if (this.borderTitle != value)
            {
                this.borderTitle = value;
                SetLabelBorder(value);
            }
        }
    }

    /// <summary>
    /// Shows the title text; an empty or null title hides the label and moves every direct child,
    /// the panel included, 20 pixels up to close the gap.
    /// </summary>
    private void SetLabelBorder(string value)
    {
        this.labelBorder.Text = value;
        if (string.IsNullOrEmpty(value))
        {
            this.labelBorder.Visible = false;
            // Only the empty branch changes the layout; a non-empty title neither makes the label
            // visible again nor moves the controls back.
            foreach (Control c in this.Controls)
            {
                c.Location = new Point(c.Location.X, c.Location.Y - 20);
            }
        }
    }
    #endregion property

    /// <summary>
    /// Handler for init dialogbox
    /// </summary>
    public BorderControl2()
    {
        // Kept false during construction so events raised while building and filling the child
        // controls do not create a line.
        settingLine = false;

        InitializeComponent();

        // Must come before InitSolidLine, because the list builders read their item captions from
        // rm.
        InitializeResource();

        InitSolidLine();

        this.txtSolidLineWidth.SetFloatRange(typeof(float), 3f, true, 0f, false);

        // Captures the localized title so the first LabelText comparison starts from the text
        // actually displayed.
        this.borderTitle = this.labelBorder.Text;

    }

    /// <summary>
    /// Localized resource to this program.
    /// </summary>
    private void InitializeResource()
    {
        // Base name of the resource set looked up in this assembly; every label text and list
        // caption comes from it.
        string asebun = "FarPoint.Win.Chart.EnhancedBorderControl";
        rm = new ResourceManager(asebun, GetType().Assembly);
        if (rm != null)
        {
            labelBorder.Text = rm.GetString("labelBorder");
            labelColor.Text = rm.GetString("labelColor");
            labelTransparency.Text = rm.GetString("labelTransparency");
            labelWidth.Text = rm.GetString("labelWidth");

            radioButtonFillAutomatic.Text = rm.GetString("radioButtonFillAutomatic");
            radioButtonFillNo.Text = rm.GetString("radioButtonFillNo");
            radioButtonFillSolid.Text = rm.GetString("radioButtonFillSolid");

            lbComoundType.Text = rm.GetString("lbComoundType");
            lbDashType.Text = rm.GetString("lbDashType");
            lbCapType.Text = rm.GetString("lbCapType");
            lbJoinType.Text = rm.GetString("lbJoinType");
            lbBeginArrowType.Text = rm.GetString("lbBeginArrowType");
            lbBeginArrowSize.Text = rm.GetString("lbBeginArrowSize");
            lbEndArrowType.Text = rm.GetString("lbEndArrowType");
            lbEndArrowSize.Text = rm.GetString("lbEndArrowSize");

        }
    }

    /// <summary>
    /// Show and edit the border line.
    /// Reset auxiliary control by input border.
    /// </summary>
    public void ShowLine(Line input)
    {
        // Cleared first so the control changes made below do not reach UpdateLine.
        settingLine = false;
        // Assigning a different reference raises LineChanged here, before the controls reflect the
        // new line.
        CurrentLine = input;

        SetDefaultLine();

        // Syncs panel visibility to whichever radio button SetDefaultLine checked and repaints.
        Fill();

        // From here on each control event rebuilds CurrentLine through UpdateLine.
        settingLine = true;
    }

    /// <summary>
    /// Show and edit the border line of a line series.
    /// </summary>
    public void ShowLineSeries(LineSeries series)
    {
        // Edits the series' LineBorder, and LineChanged reports the resulting line.
        ShowLine(series.LineBorder);
        // Histogram lines get their arrow pickers disabled; nothing in this class enables them
        // again, so they stay disabled for later ShowLine calls.
        if (series is HistogramLine)
        {
            OnHistogram();
        }
    }

    /// <summary>
    /// Update the states of panel by the value of auxiliary controls. 
    /// </summary>
    private void Fill()
    {
        // The solid-line panel is visible only in solid mode; the other two modes need no extra
        // settings.
        if (radioButtonFillAutomatic.Checked)
        {
            pnlSolidLine.Visible = false;
        }
        else if (radioButtonFillNo.Checked)
        {
            pnlSolidLine.Visible = false;
        }
        else if (radioButtonFillSolid.Checked)
        {
            pnlSolidLine.Visible = true;
        }

        // Requests a repaint so the panel change shows at once.
        Invalidate();
    }

    /// <summary>
    /// Disable unused controls in histogram bar border.
    /// </summary>
    private void OnHistogram()
    {
        // Disables both the arrow pickers and their labels so the whole arrow section appears
        // greyed out.
        btBeginArrowType.Enabled = false;
        lbBeginArrowType.Enabled = false;
        btBeginArrowSize.Enabled = false;
        lbBeginArrowSize.Enabled = false;
        btEndArrowType.Enabled = false;
        lbEndArrowType.Enabled = false;
        btEndArrowSize.Enabled = false;
        lbEndArrowSize.Enabled = false;
    }

    /// <summary>
    /// This function is to detect what the user click on the line panel.
    /// Determine which kind of line is the input line. 
    /// </summary>
    private void UpdateLine()
    {
        // Skips rebuilding while ShowLine or the constructor is loading values into the controls.
        if (settingLine == false)
        {
            return;
        }

        if (radioButtonFillAutomatic.Checked)
        {
            // Null means automatic; if the line is already null the setter raises nothing.
            CurrentLine = null;
        }
        else if (radioButtonFillNo.Checked)
        {
            // A fresh NoLine each time, so re-selecting this mode still raises LineChanged.
            CurrentLine = new NoLine();
        }
        else if (radioButtonFillSolid.Checked)
        {
            // Transparency percent becomes alpha on the picker's color: 50 gives 255 - 127.5 =
            // 127.5, truncated to 127, and SetDefaultLine reads 127 back as 50; 0 gives opaque
            // 255, 100 gives 0.
            Color colorInputTransparent = Color.FromArgb((int)(255d - trackBarTransparency.Value * 2.55), btnSolidColor.SelectedColor);

            CapType capType = CapType.Round;
            // Inverse of the cap switch in SetDefaultLine; an empty selection (-1) falls back to
            // Round.
            switch (comboBoxCapType.SelectedIndex)
            {
                case 0:
                    capType = CapType.Square;
                    break;
                case 1:
                    capType = CapType.Round;
                    break;
                case 2:
                    capType = CapType.Flat;
                    break;
                default:
                    capType = CapType.Round;
                    break;
            }

            JoinType joinType = JoinType.Round;
            // Index order Round, Bevel, Miter follows the items added in InitSolidLine; -1 falls
            // back to Round.
            switch (comboBoxJoinType.SelectedIndex)
            {
                case 0:
                    joinType = JoinType.Round;
                    break;
                case 1:
                    joinType = JoinType.Bevel;
                    break;
                case 2:
                    joinType = JoinType.Miter;
                    break;
                default:
                    joinType = JoinType.Round;
                    break;
            }

            // Builds a new line from every picker; a width from the masked box is converted to
            // float, and an arrow size picker with no selection (-1) falls back to index 4.
            CurrentLine = new EnhancedSolidLine(colorInputTransparent, Convert.ToSingle(txtSolidLineWidth.NumericValue),
                GetCompoundType(btCompoundType.Value.SelectedIndex), GetDashType(btDashType.Value.SelectedIndex),
                capType, joinType,
                GetArrowType(btBeginArrowType.Value.SelectedIndex), GetArrowType(btEndArrowType.Value.SelectedIndex),
                btBeginArrowSize.Value.SelectedIndex == -1 ? 4 : btBeginArrowSize.Value.SelectedIndex,
                btEndArrowSize.Value.SelectedIndex == -1 ? 4 : btEndArrowSize.Value.SelectedIndex);
        }
    }

    /// <summary>
    /// Runs when WinForms scales the control for DPI; the preview size fields and pen scale follow
    /// the horizontal factor.
    /// </summary>
    protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
    {
        base.ScaleControl(factor, specified);
        // Heights are scaled by factor.Width too, so at factor 1.5 the compound preview goes from
        // 120 by 18 to 180 by 27.
        this.CompoundControlWidth = (int)(StandardCompoundControlWidth * factor.Width);
        this.CompoundControlHeight = (int)(StandardCompoundControlHeight * factor.Width);
        this.ArrowControlWidth = (int)(StandardArrowControlWidth * factor.Width);
        this.ArrowControlHeight = (int)(StandardArrowControlHeight * factor.Width);
        this.CapSizeControlWidth = (int)(StandardCapSizeControlWidth * factor.Width);
        this.CapSizeControlHeight = (int)(StandardCapSizeControlHeight * factor.Width);
        // Multiplies pen widths and some offsets in the preview drawing so lines keep their
        // proportion at higher DPI.
        this.imageableScale = factor.Width;
    }

    /// <summary>
    /// Convert compound type index to a compoundtype.
    /// </summary>
    /// <param name="index">index</param>
    /// <returns>compoundtype</returns>
    private CompoundType GetCompoundType(int index)
    {
        // Order must match the items added in CreateCompoundTypeList; any other index gives
        // Simple.
        switch (index)
        {
            case 0:
                return CompoundType.Simple;
            case 1:
                return CompoundType.Double;
            case 2:
                return CompoundType.ThickThin;
            case 3:
                return CompoundType.ThinThick;
            case 4:
                return CompoundType.Triple;
            default:
                return CompoundType.Simple;
        }
    }

    /// <summary>
    /// Convert compound type to an index.
    /// </summary>
    /// <param name="compoundType"></param>
    /// <returns></returns>
    private int GetIndex(CompoundType compoundType)
    {
        // Inverse of GetCompoundType; unknown values map to the first item.
        switch (compoundType)
        {
            case CompoundType.Simple:
                return 0;
            case CompoundType.Double:
                return 1;
            case CompoundType.ThickThin:
                return 2;
            case CompoundType.ThinThick:
                return 3;
            case CompoundType.Triple:
                return 4;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Convert dash type index to a dash type.
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    private DashType GetDashType(int index)
    {
        // Order matches the items added to btDashType in InitSolidLine, where index 2 is the
        // square-dot item; any other index gives Solid.
        switch (index)
        {
            case 0:
                return DashType.Solid;
            case 1:
                return DashType.RoundDot;
            case 2:
                return DashType.Dot;
            case 3:
                return DashType.Dash;
            case 4:
                return DashType.DashDot;
            case 5:
                return DashType.LgDash;
            case 6:
                return DashType.LgDashDot;
            case 7:
                return DashType.LgDashDotDot;
            default:
                return DashType.Solid;
        }
    }

    /// <summary>
    /// Convert dash type to an index.
    /// </summary>
    /// <param name="dashType"></param>
    /// <returns></returns>
    private int GetIndex(DashType dashType)
    {
        // Inverse of GetDashType; unknown values select Solid at index 0.
        switch (dashType)
        {
            case DashType.Solid:
                return 0;
            case DashType.RoundDot:
                return 1;
            case DashType.Dot:
                return 2;
            case DashType.Dash:
                return 3;
            case DashType.DashDot:
                return 4;
            case DashType.LgDash:
                return 5;
            case DashType.LgDashDot:
                return 6;
            case DashType.LgDashDotDot:
                return 7;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Convert arrow type to an index.
    /// </summary>
    /// <param name="arrowType"></param>
    /// <returns></returns>
    private int GetIndex(ArrowType arrowType)
    {
        // Inverse of GetArrowType; unknown values select NoArrow at index 0.
        switch (arrowType)
        {
            case ArrowType.NoArrow:
                return 0;
            case ArrowType.Arrow:
                return 1;
            case ArrowType.OpenArrow:
                return 2;
            case ArrowType.StealthArrow:
                return 3;
            case ArrowType.DiamondArrow:
                return 4;
            case ArrowType.OvalArrow:
                return 5;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Convert arrow type index to an arrow type.
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    private ArrowType GetArrowType(int index)
    {
        // Order matches the six items built in both arrow type lists; any other index gives
        // NoArrow.
        switch (index)
        {
            case 0:
                return ArrowType.NoArrow;
            case 1:
                return ArrowType.Arrow;
            case 2:
                return ArrowType.OpenArrow;
            case 3:
                return ArrowType.StealthArrow;
            case 4:
                return ArrowType.DiamondArrow;
            case 5:
                return ArrowType.OvalArrow;
            default:
                return ArrowType.NoArrow;
        }
    }

    #region ControlInit

    /// <summary>
    /// Initialize solid line button
    /// </summary>
    private void InitSolidLine()
    {
        #region Dash Type List
        //Dash Type List
        btDashType.FixedItemSize = true;
        // Starts from an empty single-column list so items appear in the order GetDashType
        // expects.
        btDashType.Value.Items.Clear();
        btDashType.Value.Columns = 1;
        // Items use the compound preview size, which is also the bitmap size
        // CreateDashTypeImageByType draws.
        btDashType.Value.ItemSize = new Size(this.CompoundControlWidth, this.CompoundControlHeight);

        // Item order is Solid, RoundDot, Dot, Dash, DashDot, LgDash, LgDashDot, LgDashDotDot,
        // which GetDashType and GetIndex depend on.
        btDashType.Value.Items.Add(new ImageItem(rm.GetString("dashTypeSolid"), CreateDashTypeImageByType(DashType.Solid)));
        btDashType.Value.Items.Add(new ImageItem(rm.GetString("dashTypeRoundDot"), CreateDashTypeImageByType(DashType.RoundDot)));
        btDashType.Value.Items.Add(new ImageItem(rm.GetString("dashTypeSquareDot"), CreateDashTypeImageByType(DashType.Dot)));
        btDashType.Value.Items.Add(new ImageItem(rm.GetString("dashTypeDash"), CreateDashTypeImageByType(DashType.Dash)));
        btDashType.Value.Items.Add(new ImageItem(rm.GetString("dashTypeDashDot"), CreateDashTypeImageByType(DashType.DashDot)));
        btDashType.Value.Items.Add(new ImageItem(rm.GetString("dashTypeLongDash"), CreateDashTypeImageByType(DashType.LgDash)));
        btDashType.Value.Items.Add(new ImageItem(rm.GetString("dashTypeLongDashDot"), CreateDashTypeImageByType(DashType.LgDashDot)));
        btDashType.Value.Items.Add(new ImageItem(rm.GetString("dashTypeLongDashDotDot"), CreateDashTypeImageByType(DashType.LgDashDotDot)));
        #endregion Dash Type List

        #region Join Type List
        // InitializeComponent already added fixed English items, so they are cleared before the
        // localized captions go in.
        comboBoxJoinType.Items.Clear();
        // Order Round, Bevel, Miter is assumed by the join switches in SetDefaultLine and
        // UpdateLine.
        comboBoxJoinType.Items.AddRange(new object[]
                            {
                                rm.GetString("joinTypeRound"), 
                                rm.GetString("joinTypeBevel"), 
                                rm.GetString("joinTypeMiter")
                            });
        #endregion Join Type List

        #region Cap Type List
        comboBoxCapType.Items.Clear();
        // Order Square, Round, Flat is assumed by the cap switches in SetDefaultLine and
        // UpdateLine.
        comboBoxCapType.Items.AddRange(new object[]
                                {
                                    rm.GetString("capTypeSquare"), 
                                    rm.GetString("capTypeRound"), 
                                    rm.GetString("capTypeFlat")
                                });
        #endregion Cap Type List

        //Compound Type List
        CreateCompoundTypeList();
        //Arrow Type List
        CreateFromArrowTypeList();
        // Begin and end lists are built separately because their caps sit on opposite ends of the
        // preview line.
        CreateToArrowTypeList();
        // Both size lists hold nine items, so stored arrow sizes range from 0 to 8.
        CreateArrowBeginSizeList();
        CreateArrowEndSizeList();

    }

    /// <summary>
    /// Handler for changing a value of the line settings.
    /// </summary>
    /// <param name="sender">param</param>
    /// <param name="e">parma</param>
    private void btCompoundType_ValueChanged(object sender, EventArgs e)
    {
        // Shared handler for the compound, cap, join and all four arrow pickers, since each only
        // needs the line rebuilt.
        UpdateLine();
    }

    /// <summary>
    /// Handler for changing the dash type value in the collection.
    /// </summary>
    /// <param name="sender">param</param>
    /// <param name="e">parma</param>
    private void btDashType_ValueChanged(object sender, EventArgs e)
    {
        // Rebuilds the line after a dash pattern is chosen; like every edit it is ignored while
        // settingLine is false.
        UpdateLine();
    }

    /// <summary>
    /// Create arrow image
    /// </summary>
    /// <param name="index">index</param>
    /// <param name="isBeginArrow">is begin arrow or not</param>
    /// <returns></returns>
    private Bitmap CreateArrowImage(int index, bool isBeginArrow)
    {
        // Returns a new bitmap owned by the caller, here the list item that displays it.
        Bitmap size = new Bitmap(this.CapSizeControlWidth, this.CapSizeControlHeight);
        Graphics g = Graphics.FromImage(size);
        g.SmoothingMode = SmoothingMode.HighQuality;
        Pen pen = new Pen(Color.Black, 3 * this.imageableScale);
        // Spreads sizes 1 to 9 over a 3 by 3 grid using integer division: index 1 gives cap 3 by
        // 3, index 4 gives 4 by 3, index 5 gives 4 by 4, index 9 gives 5 by 5.
        AdjustableArrowCap arrowCap = new AdjustableArrowCap(3 + (index - 1) / 3, 3 + (index - 1) % 3);
        if (isBeginArrow)
        {
            pen.StartCap = LineCap.Custom;
            pen.CustomStartCap = arrowCap;
        }

        else
        {
            pen.EndCap = LineCap.Custom;
            pen.CustomEndCap = arrowCap;
        }

        // Draws across the full width at 40 percent of the height, with the cap on the left for
        // begin arrows and on the right for end arrows.
        g.DrawLine(pen, 0, this.CapSizeControlHeight / 2.5f, this.CapSizeControlWidth, this.CapSizeControlHeight / 2.5f);
        pen.Dispose();
        g.Dispose();
        return size;
    }

    /// <summary>
    /// Create arrow begin size list
    /// </summary>
    private void CreateArrowBeginSizeList()
    {
        // Item size uses the cap-size fields, the same size CreateArrowImage draws its bitmaps at.
        btBeginArrowSize.Value.Items.Clear();
        btBeginArrowSize.Value.ItemHeight = this.CapSizeControlHeight;
        btBeginArrowSize.Value.ItemWidth = this.CapSizeControlWidth;

        // Item k shows size k + 1, so list index 0 holds size 1; the resource string formats the
        // number into the caption.
        btBeginArrowSize.Value.Items.Add(new ImageItem(string.Format(rm.GetString("capSizeLeft"), 1), CreateArrowImage(1, true)));
        btBeginArrowSize.Value.Items.Add(new ImageItem(string.Format(rm.GetString("capSizeLeft"), 2), CreateArrowImage(2, true)));
        btBeginArrowSize.Value.Items.Add(new ImageItem(string.Format(rm.GetString("capSizeLeft"), 3), CreateArrowImage(3, true)));
        btBeginArrowSize.Value.Items.Add(new ImageItem(string.Format(rm.GetString("capSizeLeft"), 4), CreateArrowImage(4, true)));
        btBeginArrowSize.Value.Items.Add(new ImageItem(string.Format(rm.GetString("capSizeLeft"), 5), CreateArrowImage(5, true)));
        btBeginArrowSize.Value.Items.Add(new ImageItem(string.Format(rm.GetString("capSizeLeft"), 6), CreateArrowImage(6, true)));
        btBeginArrowSize.Value.Items.Add(new ImageItem(string.Format(rm.GetString("capSizeLeft"), 7), CreateArrowImage(7, true)));
        btBeginArrowSize.Value.Items.Add(new ImageItem(string.Format(rm.GetString("capSizeLeft"), 8), CreateArrowImage(8, true)));
        btBeginArrowSize.Value.Items.Add(new ImageItem(string.Format(rm.GetString("capSizeLeft"), 9), CreateArrowImage(9, true)));
    }

    /// <summary>
    /// Create arrow end size list
    /// </summary>
    private void CreateArrowEndSizeList()
    {
        btEndArrowSize.Value.Items.Clear();
        btEndArrowSize.Value.ItemHeight = this.CapSizeControlHeight;
        btEndArrowSize.Value.ItemWidth = this.CapSizeControlWidth;

        // Same nine sizes as the begin list but drawn with end caps and the right-hand caption
        // string.
        btEndArrowSize.Value.Items.Add(new ImageItem(string.Format(rm.GetString("capSizeRight"), 1), CreateArrowImage(1, false)));
        btEndArrowSize.Value.Items.Add(new ImageItem(string.Format(rm.GetString("capSizeRight"), 2), CreateArrowImage(2, false)));
        btEndArrowSize.Value.Items.Add(new ImageItem(string.Format(rm.GetString("capSizeRight"), 3), CreateArrowImage(3, false)));
        btEndArrowSize.Value.Items.Add(new ImageItem(string.Format(rm.GetString("capSizeRight"), 4), CreateArrowImage(4, false)));
        btEndArrowSize.Value.Items.Add(new ImageItem(string.Format(rm.GetString("capSizeRight"), 5), CreateArrowImage(5, false)));
        btEndArrowSize.Value.Items.Add(new ImageItem(string.Format(rm.GetString("capSizeRight"), 6), CreateArrowImage(6, false)));
        btEndArrowSize.Value.Items.Add(new ImageItem(string.Format(rm.GetString("capSizeRight"), 7), CreateArrowImage(7, false)));
        btEndArrowSize.Value.Items.Add(new ImageItem(string.Format(rm.GetString("capSizeRight"), 8), CreateArrowImage(8, false)));
        btEndArrowSize.Value.Items.Add(new ImageItem(string.Format(rm.GetString("capSizeRight"), 9), CreateArrowImage(9, false)));

    }

    /// <summary>
    /// Create from arrow list.
    /// </summary>
    private void CreateFromArrowTypeList()
    {
        //clear image
        btBeginArrowType.Value.Items.Clear();

        // Items are ArrowControlWidth wide and CapSizeControlHeight tall, while the bitmaps below
        // use CompoundControlHeight.
        btBeginArrowType.Value.ItemWidth = this.ArrowControlWidth;
        btBeginArrowType.Value.ItemHeight = this.CapSizeControlHeight;
        //no arrow
        Bitmap bmp1 = new Bitmap(this.ArrowControlWidth, this.CompoundControlHeight);
        Graphics g1 = Graphics.FromImage(bmp1);
        g1.SmoothingMode = SmoothingMode.HighQuality;

        // Pen widths are multiplied by imageableScale so the previews thicken with DPI scaling.
        Pen pen = new Pen(Color.Black, 6 * this.imageableScale);
        pen.DashStyle = DashStyle.Solid;

        // The first item is a bare line with no cap, standing for NoArrow at index 0.
        g1.DrawLine(pen, 0, this.CompoundControlHeight / 3f, this.ArrowControlWidth, this.CompoundControlHeight / 3f);
        btBeginArrowType.Value.Items.Add(new ImageItem(rm.GetString("arrowTypeNoArrow"), bmp1));

        pen.Dispose();
        g1.Dispose();

        //arrow
        Bitmap bmp2 = new Bitmap(this.ArrowControlWidth, this.CompoundControlHeight);
        Graphics g2 = Graphics.FromImage(bmp2);
        g2.SmoothingMode = SmoothingMode.HighQuality;
        pen = new Pen(Color.Black, 6 * this.imageableScale);
        pen.DashStyle = DashStyle.Solid;
        //Create arrow's cap.
        pen.StartCap = LineCap.ArrowAnchor;
        // ArrowAnchor is a built-in filled arrow head placed at the start point.
        g2.DrawLine(pen, 0, this.CompoundControlHeight / 3f, this.ArrowControlWidth, this.CompoundControlHeight / 3f);

        btBeginArrowType.Value.Items.Add(new ImageItem(rm.GetString("arrowTypeArrow"), bmp2));

        pen.Dispose();
        g2.Dispose();

        //OpenArrow
        Bitmap bmp3 = new Bitmap(this.ArrowControlWidth, this.CompoundControlHeight);
        Graphics g3 = Graphics.FromImage(bmp3);
        g3.SmoothingMode = SmoothingMode.HighQuality;
        // The open arrow uses a thinner pen with an unfilled adjustable cap of 3 by 3 pen widths
        // and rounded stroke ends.
        pen = new Pen(Color.Black, 3 * this.imageableScale);
        pen.DashStyle = DashStyle.Solid;
        //Create arrow's cap.
        System.Drawing.Drawing2D.AdjustableArrowCap acBegin = new System.Drawing.Drawing2D.AdjustableArrowCap(3, 3, false);
        acBegin.SetStrokeCaps(System.Drawing.Drawing2D.LineCap.Round, System.Drawing.Drawing2D.LineCap.Round);
        pen.StartCap = LineCap.Custom;
        pen.CustomStartCap = acBegin;

        // Starts 3 pixels in so the cap at the left edge is not clipped.
        g3.DrawLine(pen, 3, this.CompoundControlHeight / 3f, this.ArrowControlWidth, this.CompoundControlHeight / 3f);
        btBeginArrowType.Value.Items.Add(new ImageItem(rm.GetString("arrowTypeOpenArrow"), bmp3));

        pen.Dispose();
        g3.Dispose();


        //StealthArrow
        Bitmap bmp4 = new Bitmap(this.ArrowControlWidth, this.CompoundControlHeight);
        Graphics g4 = Graphics.FromImage(bmp4);
        // The stealth arrow uses a custom cap whose polygon points are measured in pen widths.
        pen = new Pen(Color.Black, 3 * this.imageableScale);
        pen.DashStyle = DashStyle.Solid;
        g4.SmoothingMode = SmoothingMode.HighQuality;
        //Create polygon       
        PointF[] points = {new PointF(-2.5f, -4),
                               new PointF(0, 1),
                               new PointF(2.5f, -4),
                               new PointF(0, -2.5f),
                               new PointF(-2.5f, -4),                                   
                               new PointF(0, 1),
                               new PointF(2.5f, -4),
                               new PointF(0, -2.5f),
                               new PointF(-2.5f, -4)
                          };

        // The polygon is given as the cap's fill path with no stroke path, so the cap is drawn
        // filled.
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
        path.AddPolygon(points);
        System.Drawing.Drawing2D.CustomLineCap lineCap = new System.Drawing.Drawing2D.CustomLineCap(path, null);
        lineCap.SetStrokeCaps(System.Drawing.Drawing2D.LineCap.Round, System.Drawing.Drawing2D.LineCap.Round);
        pen.StartCap = LineCap.Custom;
        pen.CustomStartCap = lineCap;
        // Starts 3 pixels in, scaled, to leave room for the cap at the left edge.
        g4.DrawLine(pen, 3 * this.imageableScale, this.CompoundControlHeight / 3f, this.ArrowControlWidth, this.CompoundControlHeight / 3f);
        btBeginArrowType.Value.Items.Add(new ImageItem(rm.GetString("arrowTypeStealthArrow"), bmp4));

        pen.Dispose();
        g4.Dispose();

        //DiamondArrow
        Bitmap bmp5 = new Bitmap(this.ArrowControlWidth, this.CompoundControlHeight);
        Graphics g5 = Graphics.FromImage(bmp5);
        g5.SmoothingMode = SmoothingMode.HighQuality;
        pen = new Pen(Color.Black, 6 * this.imageableScale);
        pen.DashStyle = DashStyle.Solid;
        //Create arrow's cap.
        pen.StartCap = LineCap.DiamondAnchor;

        // Diamond and round anchors are drawn around the end point, so the start moves 7 scaled
        // pixels in to keep them inside the bitmap.
        g5.DrawLine(pen, 7 * this.imageableScale, this.CompoundControlHeight / 3f, this.ArrowControlWidth, this.CompoundControlHeight / 3f);
        btBeginArrowType.Value.Items.Add(new ImageItem(rm.GetString("arrowTypeDiamondArrow"), bmp5));

        pen.Dispose();
        g5.Dispose();

        //OvalArrow
        Bitmap bmp6 = new Bitmap(this.ArrowControlWidth, this.CompoundControlHeight);
        Graphics g6 = Graphics.FromImage(bmp6);
        g6.SmoothingMode = SmoothingMode.HighQuality;
        pen = new Pen(Color.Black, 6 * this.imageableScale);
        pen.DashStyle = DashStyle.Solid;
        //Create arrow's cap.
        pen.StartCap = LineCap.RoundAnchor;

        // Same 7-pixel inset as the diamond item for the round anchor.
        g6.DrawLine(pen, 7 * this.imageableScale, this.CompoundControlHeight / 3f, this.ArrowControlWidth, this.CompoundControlHeight / 3f);
        btBeginArrowType.Value.Items.Add(new ImageItem(rm.GetString("arrowTypeOvalArrow"), bmp6));

        pen.Dispose();
        g6.Dispose();
    }

    /// <summary>
    /// Create to arrow list
    /// </summary>
    private void CreateToArrowTypeList()
    {
        // Mirrors CreateFromArrowTypeList with end caps in the same item order, so both lists
        // share GetArrowType.
        btEndArrowType.Value.Items.Clear();
        btEndArrowType.Value.ItemWidth = this.ArrowControlWidth;
        btEndArrowType.Value.ItemHeight = this.CapSizeControlHeight;
        //no arrow
        Bitmap bmp1 = new Bitmap(this.ArrowControlWidth, this.CompoundControlHeight);
        // This first bitmap is drawn without setting high-quality smoothing, unlike the other
        // items.
        Graphics g1 = Graphics.FromImage(bmp1);

        Pen pen = new Pen(Color.Black, 6 * this.imageableScale);
        pen.DashStyle = DashStyle.Solid;

        g1.DrawLine(pen, 0, this.CompoundControlHeight / 3f, this.ArrowControlWidth, this.CompoundControlHeight / 3f);
        btEndArrowType.Value.Items.Add(new ImageItem(rm.GetString("arrowTypeNoArrow"), bmp1));

        pen.Dispose();
        g1.Dispose();

        //arrow
        Bitmap bmp2 = new Bitmap(this.ArrowControlWidth, this.CompoundControlHeight);
        Graphics g2 = Graphics.FromImage(bmp2);
        g2.SmoothingMode = SmoothingMode.HighQuality;
        pen = new Pen(Color.Black, 6 * this.imageableScale);
        pen.DashStyle = DashStyle.Solid;
        //Create arrow's cap.
        pen.EndCap = LineCap.ArrowAnchor;
        g2.DrawLine(pen, 0, this.CompoundControlHeight / 3f, this.ArrowControlWidth, this.CompoundControlHeight / 3f);

        btEndArrowType.Value.Items.Add(new ImageItem(rm.GetString("arrowTypeArrow"), bmp2));

        pen.Dispose();
        g2.Dispose();

        //OpenArrow
        Bitmap bmp3 = new Bitmap(this.ArrowControlWidth, this.CompoundControlHeight);
        Graphics g3 = Graphics.FromImage(bmp3);
        g3.SmoothingMode = SmoothingMode.HighQuality;
        // Open end arrow: the line stops 7 pixels short of the right edge to make room for the
        // cap.
        pen = new Pen(Color.Black, 3 * this.imageableScale);
        pen.DashStyle = DashStyle.Solid;
        //Create arrow's cap.
        System.Drawing.Drawing2D.AdjustableArrowCap acEnd = new System.Drawing.Drawing2D.AdjustableArrowCap(3, 3, false);
        acEnd.SetStrokeCaps(System.Drawing.Drawing2D.LineCap.Round, System.Drawing.Drawing2D.LineCap.Round);
        pen.EndCap = LineCap.Custom;
        pen.CustomEndCap = acEnd;

        g3.DrawLine(pen, 0, this.CompoundControlHeight / 3f, this.ArrowControlWidth - 7, this.CompoundControlHeight / 3f);
        btEndArrowType.Value.Items.Add(new ImageItem(rm.GetString("arrowTypeOpenArrow"), bmp3));

        pen.Dispose();
        g3.Dispose();



        //StealthArrow
        Bitmap bmp4 = new Bitmap(this.ArrowControlWidth, this.CompoundControlHeight);
        Graphics g4 = Graphics.FromImage(bmp4);
        // Same polygon cap as the begin list, drawn with a 3.1 pen and stopping 3 scaled pixels
        // before the right edge.
        pen = new Pen(Color.Black, 3.1f * this.imageableScale);
        pen.DashStyle = DashStyle.Solid;
        g4.SmoothingMode = SmoothingMode.HighQuality;
        //Create polygon       
        PointF[] points = {new PointF(-2.5f, -4),
                               new PointF(0, 1),
                               new PointF(2.5f, -4),
                               new PointF(0, -2.5f),
                               new PointF(-2.5f, -4),                                   
                               new PointF(0, 1),
                               new PointF(2.5f, -4),
                               new PointF(0, -2.5f),
                               new PointF(-2.5f, -4)
                          };

        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
        path.AddPolygon(points);
        System.Drawing.Drawing2D.CustomLineCap lineCap = new System.Drawing.Drawing2D.CustomLineCap(path, null);
        lineCap.SetStrokeCaps(System.Drawing.Drawing2D.LineCap.Round, System.Drawing.Drawing2D.LineCap.Round);
        pen.EndCap = LineCap.Custom;
        pen.CustomEndCap = lineCap;

        g4.DrawLine(pen, 0 * this.imageableScale, this.CompoundControlHeight / 3f, this.ArrowControlWidth - 3 * this.imageableScale, this.CompoundControlHeight / 3f);
        btEndArrowType.Value.Items.Add(new ImageItem(rm.GetString("arrowTypeStealthArrow"), bmp4));

        pen.Dispose();
        g4.Dispose();

        //DiamondArrow
        Bitmap bmp5 = new Bitmap(this.ArrowControlWidth, this.CompoundControlHeight);
        Graphics g5 = Graphics.FromImage(bmp5);
        g5.SmoothingMode = SmoothingMode.HighQuality;
        pen = new Pen(Color.Black, 6 * this.imageableScale);
        pen.DashStyle = DashStyle.Solid;
        //Create arrow's cap.
        pen.EndCap = LineCap.DiamondAnchor;

        // End anchors sit on the line's end point, so the end is pulled 7 scaled pixels in from
        // the right edge.
        g5.DrawLine(pen, 0, this.CompoundControlHeight / 3f, this.ArrowControlWidth - 7 * this.imageableScale, this.CompoundControlHeight / 3f);
        btEndArrowType.Value.Items.Add(new ImageItem(rm.GetString("arrowTypeDiamondArrow"), bmp5));

        pen.Dispose();
        g5.Dispose();

        //OvalArrow
        Bitmap bmp6 = new Bitmap(this.ArrowControlWidth, this.CompoundControlHeight);
        Graphics g6 = Graphics.FromImage(bmp6);
        g6.SmoothingMode = SmoothingMode.HighQuality;
        pen = new Pen(Color.Black, 6 * this.imageableScale);
        pen.DashStyle = DashStyle.Solid;
        //Create arrow's cap.
        pen.EndCap = LineCap.RoundAnchor;

        g6.DrawLine(pen, 0, this.CompoundControlHeight / 3f, this.ArrowControlWidth - 7 * this.imageableScale, this.CompoundControlHeight / 3f);
        btEndArrowType.Value.Items.Add(new ImageItem(rm.GetString("arrowTypeOvalArrow"), bmp6));

        pen.Dispose();
        g6.Dispose();
    }

    /// <summary>
    /// Create compound type list
    /// </summary>
    private void CreateCompoundTypeList()
    {
        // Single-column list with the compound preview size; item order must match
        // GetCompoundType.
        btCompoundType.Value.Items.Clear();
        btCompoundType.Value.Columns = 1;
        btCompoundType.Value.ItemWidth = this.CompoundControlWidth;
        btCompoundType.Value.ItemHeight = this.CompoundControlHeight;

        //simple
        Bitmap bmp1 = new Bitmap(this.CompoundControlWidth, this.CompoundControlHeight);
        Graphics g1 = Graphics.FromImage(bmp1);

        // The plain item uses an 8-pixel scaled pen for one solid band.
        Pen pen = new Pen(Color.Black, 8 * this.imageableScale);
        pen.DashStyle = DashStyle.Solid;

        g1.DrawLine(pen, 0, this.CompoundControlHeight / 3f, this.CompoundControlWidth, this.CompoundControlHeight / 3f);
        btCompoundType.Value.Items.Add(new ImageItem(rm.GetString("compoundTypeSimple"), bmp1));

        pen.Dispose();
        g1.Dispose();

        //double
        Bitmap bmp2 = new Bitmap(this.CompoundControlWidth, this.CompoundControlHeight);
        Graphics g2 = Graphics.FromImage(bmp2);

        Pen pen2 = new Pen(Color.Black, 8 * this.imageableScale);
        pen2.DashStyle = DashStyle.Solid;
        // CompoundArray lists start and end fractions of the pen width for each band: here a band
        // from 0 to 30 percent and one from 60 to 100 percent.
        pen2.CompoundArray = new float[] { 0f, 0.3f, 0.6f, 1f };

        g2.DrawLine(pen2, 0, this.CompoundControlHeight / 3f, this.CompoundControlWidth, this.CompoundControlHeight / 3f);
        pen2.Dispose();
        btCompoundType.Value.Items.Add(new ImageItem(rm.GetString("compoundTypeDouble"), bmp2));

        pen.Dispose();
        g2.Dispose();

        //ThickThin
        Bitmap bmp3 = new Bitmap(this.CompoundControlWidth, this.CompoundControlHeight);
        Graphics g3 = Graphics.FromImage(bmp3);

        Pen pen3 = new Pen(Color.Black, 8 * this.imageableScale);
        pen3.DashStyle = DashStyle.Solid;
        // Bands of 40 and 30 percent of the width with a gap between.
        pen3.CompoundArray = new float[] { 0f, 0.4f, 0.7f, 1f };

        g3.DrawLine(pen3, 0, this.CompoundControlHeight / 3f, this.CompoundControlWidth, this.CompoundControlHeight / 3f);
        btCompoundType.Value.Items.Add(new ImageItem(rm.GetString("compoundTypeThickThin"), bmp3));

        pen3.Dispose();
        g3.Dispose();

        //ThinThick
        Bitmap bmp4 = new Bitmap(this.CompoundControlWidth, this.CompoundControlHeight);
        Graphics g4 = Graphics.FromImage(bmp4);

        Pen pen4 = new Pen(Color.Black, 8 * this.imageableScale);
        pen4.DashStyle = DashStyle.Solid;
        // A 20 percent band, a gap, then a 60 percent band.
        pen4.CompoundArray = new float[] { 0f, 0.2f, 0.4f, 1f };

        g4.DrawLine(pen4, 0, this.CompoundControlHeight / 3f, this.CompoundControlWidth, this.CompoundControlHeight / 3f);
        btCompoundType.Value.Items.Add(new ImageItem(rm.GetString("compoundTypeThinThick"), bmp4));

        pen4.Dispose();
        g4.Dispose();

        //Triple
        Bitmap bmp5 = new Bitmap(this.CompoundControlWidth, this.CompoundControlHeight);
        Graphics g5 = Graphics.FromImage(bmp5);

        // A wider 10-pixel pen so three bands stay visible: 20, 40 and 20 percent of the width.
        Pen pen5 = new Pen(Color.Black, 10 * this.imageableScale);
        pen5.DashStyle = DashStyle.Solid;
        pen5.CompoundArray = new float[] { 0f, 0.2f, 0.3f, 0.7f, 0.8f, 1f };

        g5.DrawLine(pen5, 0, this.CompoundControlHeight / 3f, this.CompoundControlWidth, this.CompoundControlHeight / 3f);
        btCompoundType.Value.Items.Add(new ImageItem(rm.GetString("compoundTypeTriple"), bmp5));

        pen5.Dispose();
        g5.Dispose();
    }

    /// <summary>
    /// Create a dash type img
    /// </summary>
    /// <param name="type">dashType</param>
    /// <returns>image</returns>
    private Bitmap CreateDashTypeImageByType(DashType type)
    {
        // Draws one dash preview at the compound item size; the caller owns the returned bitmap.
        Bitmap size = new Bitmap(this.CompoundControlWidth, this.CompoundControlHeight);
        Graphics g = Graphics.FromImage(size);
        switch (type)
        {
            case DashType.Dash:
                Pen pen1 = new Pen(Color.Black, 2 * this.imageableScale);
                // Dash pattern lengths are multiples of the pen width, so with the 2-pixel pen at
                // scale 1 this draws 16-pixel dashes with 4-pixel gaps.
                pen1.DashPattern = new float[] { 8, 2, 8, 2 };
                g.DrawLine(pen1, 0, this.CompoundControlHeight / 3f, this.CompoundControlWidth, this.CompoundControlHeight / 3f);
                pen1.Dispose();
                g.Dispose();
                break;
            case DashType.DashDot:
                Pen pen2 = new Pen(Color.Black, 2 * this.imageableScale);
                pen2.DashPattern = new float[] { 8, 2, 2, 2 };
                g.DrawLine(pen2, 0, this.CompoundControlHeight / 3f, this.CompoundControlWidth, this.CompoundControlHeight / 3f);
                pen2.Dispose();
                g.Dispose();
                break;
            case DashType.Dot:
                Pen pen3 = new Pen(Color.Black, 2 * this.imageableScale);
                // Dot is drawn with an explicit equal dash-and-gap pattern, giving square dots of
                // 4 pixels at scale 1.
                pen3.DashPattern = new float[] { 2, 2, 2, 2 };
                g.DrawLine(pen3, 0, this.CompoundControlHeight / 3f, this.CompoundControlWidth, this.CompoundControlHeight / 3f);
                pen3.Dispose();
                g.Dispose();
                break;
            case DashType.LgDash:
                Pen pen4 = new Pen(Color.Black, 2 * this.imageableScale);
                pen4.DashPattern = new float[] { 14, 2, 14, 2 };
                g.DrawLine(pen4, 0, this.CompoundControlHeight / 3f, this.CompoundControlWidth, this.CompoundControlHeight / 3f);
                pen4.Dispose();
                g.Dispose();
                break;
            case DashType.LgDashDot:
                Pen pen5 = new Pen(Color.Black, 2 * this.imageableScale);
                pen5.DashPattern = new float[] { 14, 2, 2, 2 };
                g.DrawLine(pen5, 0, this.CompoundControlHeight / 3f, this.CompoundControlWidth, this.CompoundControlHeight / 3f);
                pen5.Dispose();
                g.Dispose();
                break;
            case DashType.LgDashDotDot:
                Pen pen6 = new Pen(Color.Black, 2 * this.imageableScale);
                pen6.DashPattern = new float[] { 14, 2, 2, 2, 2, 2 };
                g.DrawLine(pen6, 0, this.CompoundControlHeight / 3f, this.CompoundControlWidth, this.CompoundControlHeight / 3f);
                pen6.Dispose();
                g.Dispose();
                break;
            case DashType.Solid:
                Pen pen7 = new Pen(Color.Black, 2 * this.imageableScale);
                pen7.DashStyle = DashStyle.Solid;
                g.DrawLine(pen7, 0, this.CompoundControlHeight / 3f, this.CompoundControlWidth, this.CompoundControlHeight / 3f);
                pen7.Dispose();
                g.Dispose();
                break;
            case DashType.RoundDot:
                Pen pen8 = new Pen(Color.Black, 2 * this.imageableScale);
                // RoundDot uses the built-in Dot dash style, the only dotted preview not built
                // from a custom pattern.
                pen8.DashStyle = DashStyle.Dot;
                g.DrawLine(pen8, 0, this.CompoundControlHeight / 3f, this.CompoundControlWidth, this.CompoundControlHeight / 3f);
                pen8.Dispose();
                g.Dispose();
                break;
            default:
                break;
        }

        // Returned even for an unlisted type, in which case the bitmap is left blank.
        return size;
    }
    #endregion ControlInit

    #region EventHandle
    /// <summary>
    /// This is called when user select in the solid line color. 
    /// </summary>
    /// <param name="sender">no use</param>
    /// <param name="e">no use</param>
    private void btnSolidColor_Click(object sender, EventArgs e)
    {
        // Rebuilds the line from the picker's SelectedColor when the color button is clicked.
        UpdateLine();
    }

    /// <summary>
    /// This is called when user change the trackbar value.
    /// </summary>
    /// <param name="sender">no use</param>
    /// <param name="e">no use</param>
    private void trackBarTransparency_ValueChanged(object sender, EventArgs e)
    {
        // Mirrors the slider into the percent box, whose own handler writes the same value back to
        // the slider, so UpdateLine can run twice for one move.
        fpNumericUpDownTransparency.Value = Convert.ToDecimal(trackBarTransparency.Value);
        UpdateLine();
    }

    /// <summary>
    /// This is called when user change the transparency in edit field.
    /// </summary>
    /// <param name="sender">no use</param>
    /// <param name="e">no use</param>
    private void fpNumericUpDownTransparency_ValueChanged(object sender, EventArgs e)
    {
        // Mirrors the percent box into the slider, whose handler writes back the same value; both
        // handlers then rebuild the line.
        trackBarTransparency.Value = Convert.ToInt16(fpNumericUpDownTransparency.Value);
        UpdateLine();
    }

    /// <summary>
    /// This is called when user select to have the automatic border. 
    /// </summary>
    /// <param name="sender">no use</param>
    /// <param name="e">no use</param>
    private void radioButtonFillAutomatic_CheckedChanged(object sender, EventArgs e)
    {
        // Both the checked and the unchecked button raise CheckedChanged; the Checked test lets
        // only the newly selected mode act.
        if (radioButtonFillAutomatic.Checked)
        {
            pnlSolidLine.Visible = false;
            UpdateLine();
        }
    }

    /// <summary>
    /// This is called when user select to have no border. 
    /// </summary>
    /// <param name="sender">no use</param>
    /// <param name="e">no use</param>
    private void radioButtonFillNo_CheckedChanged(object sender, EventArgs e)
    {
        // Hides the solid-line settings and rebuilds the line as a NoLine.
        if (radioButtonFillNo.Checked)
        {
            pnlSolidLine.Visible = false;
            UpdateLine();
        }
    }

    /// <summary>
    /// This is called when user select to have the solid border. 
    /// </summary>
    /// <param name="sender">no use</param>
    /// <param name="e">no use</param>
    private void radioButtonFillSolid_CheckedChanged(object sender, EventArgs e)
    {
        // Shows the solid-line panel before rebuilding the line from its current picker values.
        if (radioButtonFillSolid.Checked)
        {
            pnlSolidLine.Visible = true;
            UpdateLine();
        }
    }

    /// <summary>
    /// This is called when user select in the solid line width .
    /// </summary>
    /// <param name="sender">no use</param>
    /// <param name="e">no use</param>
    private void txtSolidLineWidth_ValueChanged1(object sender, EventArgs e)
    {
        // Wired to the width box's StoredTextChanged event, so the line is rebuilt after each
        // stored width change.
        UpdateLine();
    }

    #endregion EventHandle

    #region Designer

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed</param>
    protected override void Dispose(bool disposing)
    {
        // Disposes the designer container when it exists.
        if (disposing && components != null)
        {
            components.Dispose();
        }
        // The base call disposes the child controls.
        base.Dispose(disposing);
    }

    /// <summary>
    /// Create and lay out the child controls.
    /// </summary>
    private void InitializeComponent()
    {
        this.labelBorder = new System.Windows.Forms.Label();
        this.radioButtonFillSolid = new System.Windows.Forms.RadioButton();
        this.radioButtonFillAutomatic = new System.Windows.Forms.RadioButton();
        this.radioButtonFillNo = new System.Windows.Forms.RadioButton();
        this.pnlSolidLine = new System.Windows.Forms.Panel();
        this.txtSolidLineWidth = new BoundedMaskedTextBox();
        this.labelWidth = new System.Windows.Forms.Label();
        this.trackBarTransparency = new System.Windows.Forms.TrackBar();
        this.btnSolidColor = new ColorPickerButton();
        this.labelTransparency = new System.Windows.Forms.Label();
        this.labelColor = new System.Windows.Forms.Label();
        this.fpNumericUpDownTransparency = new PercentNumericUpDown();
        this.lbEndArrowSize = new System.Windows.Forms.Label();
        this.lbBeginArrowSize = new System.Windows.Forms.Label();
        this.lbComoundType = new System.Windows.Forms.Label();
        this.lbEndArrowType = new System.Windows.Forms.Label();
        this.lbBeginArrowType = new System.Windows.Forms.Label();
        this.lbJoinType = new System.Windows.Forms.Label();
        this.comboBoxJoinType = new OwnerDrawComboBox();
        this.comboBoxCapType = new OwnerDrawComboBox();
        this.lbCapType = new System.Windows.Forms.Label();
        this.lbDashType = new System.Windows.Forms.Label();
        this.btCompoundType = new PatternPickerButton();
        this.btEndArrowSize = new PatternPickerButton();
        this.btEndArrowType = new PatternPickerButton();
        this.btBeginArrowSize = new PatternPickerButton();
        this.btBeginArrowType = new PatternPickerButton();
        this.btDashType = new PatternPickerButton();
        this.pnlSolidLine.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.trackBarTransparency)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.fpNumericUpDownTransparency)).BeginInit();
        this.SuspendLayout();
        // 
        // labelBorder
        // 
        this.labelBorder.AutoSize = true;
        this.labelBorder.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
        this.labelBorder.Location = new System.Drawing.Point(2, 1);
        this.labelBorder.Name = "labelBorder";
        this.labelBorder.Size = new System.Drawing.Size(59, 18);
        this.labelBorder.TabIndex = 66;
        this.labelBorder.Text = "Border";
        // 
        // radioButtonFillSolid
        // 
        this.radioButtonFillSolid.AutoSize = true;
        this.radioButtonFillSolid.Location = new System.Drawing.Point(4, 67);
        this.radioButtonFillSolid.Name = "radioButtonFillSolid";
        this.radioButtonFillSolid.Size = new System.Drawing.Size(69, 17);
        this.radioButtonFillSolid.TabIndex = 80;
        this.radioButtonFillSolid.Text = "&Solid Line";
        this.radioButtonFillSolid.UseVisualStyleBackColor = true;
        this.radioButtonFillSolid.CheckedChanged += new System.EventHandler(this.radioButtonFillSolid_CheckedChanged);
        // 
        // radioButtonFillAutomatic
        // 
        this.radioButtonFillAutomatic.AutoSize = true;
        this.radioButtonFillAutomatic.Checked = true;
        this.radioButtonFillAutomatic.Location = new System.Drawing.Point(4, 25);
        this.radioButtonFillAutomatic.Name = "radioButtonFillAutomatic";
        this.radioButtonFillAutomatic.Size = new System.Drawing.Size(73, 17);
        this.radioButtonFillAutomatic.TabIndex = 78;
        this.radioButtonFillAutomatic.TabStop = true;
        this.radioButtonFillAutomatic.Text = "A&utomatic";
        this.radioButtonFillAutomatic.UseVisualStyleBackColor = true;
        this.radioButtonFillAutomatic.CheckedChanged += new System.EventHandler(this.radioButtonFillAutomatic_CheckedChanged);
        // 
        // radioButtonFillNo
        // 
        this.radioButtonFillNo.AutoSize = true;
        this.radioButtonFillNo.Location = new System.Drawing.Point(4, 46);
        this.radioButtonFillNo.Name = "radioButtonFillNo";
        this.radioButtonFillNo.Size = new System.Drawing.Size(60, 17);
        this.radioButtonFillNo.TabIndex = 79;
        this.radioButtonFillNo.Text = "&No Line";
        this.radioButtonFillNo.UseVisualStyleBackColor = true;
        this.radioButtonFillNo.CheckedChanged += new System.EventHandler(this.radioButtonFillNo_CheckedChanged);
        // 
        // pnlSolidLine
        // 
        this.pnlSolidLine.Controls.Add(this.lbEndArrowSize);
        this.pnlSolidLine.Controls.Add(this.lbBeginArrowSize);
        this.pnlSolidLine.Controls.Add(this.lbComoundType);
        this.pnlSolidLine.Controls.Add(this.lbEndArrowType);
        this.pnlSolidLine.Controls.Add(this.lbBeginArrowType);
        this.pnlSolidLine.Controls.Add(this.lbJoinType);
        this.pnlSolidLine.Controls.Add(this.btCompoundType);
        this.pnlSolidLine.Controls.Add(this.btEndArrowSize);
        this.pnlSolidLine.Controls.Add(this.btEndArrowType);
        this.pnlSolidLine.Controls.Add(this.btBeginArrowSize);
        this.pnlSolidLine.Controls.Add(this.btBeginArrowType);
        this.pnlSolidLine.Controls.Add(this.btDashType);
        this.pnlSolidLine.Controls.Add(this.comboBoxJoinType);
        this.pnlSolidLine.Controls.Add(this.comboBoxCapType);
        this.pnlSolidLine.Controls.Add(this.lbCapType);
        this.pnlSolidLine.Controls.Add(this.lbDashType);
        this.pnlSolidLine.Controls.Add(this.fpNumericUpDownTransparency);
        this.pnlSolidLine.Controls.Add(this.txtSolidLineWidth);
        this.pnlSolidLine.Controls.Add(this.labelWidth);
        this.pnlSolidLine.Controls.Add(this.trackBarTransparency);
        this.pnlSolidLine.Controls.Add(this.btnSolidColor);
        this.pnlSolidLine.Controls.Add(this.labelTransparency);
        this.pnlSolidLine.Controls.Add(this.labelColor);
        this.pnlSolidLine.Location = new System.Drawing.Point(5, 90);
        this.pnlSolidLine.Name = "pnlSolidLine";
        this.pnlSolidLine.Size = new System.Drawing.Size(365, 411);
        this.pnlSolidLine.TabIndex = 81;
        this.pnlSolidLine.Visible = false;
        // 
        // lbEndArrowSize
        // 
        this.lbEndArrowSize.AutoSize = true;
        this.lbEndArrowSize.Location = new System.Drawing.Point(12, 327);
        this.lbEndArrowSize.Name = "lbEndArrowSize";
        this.lbEndArrowSize.Size = new System.Drawing.Size(80, 13);
        this.lbEndArrowSize.TabIndex = 19;
        this.lbEndArrowSize.Text = "End Arrow size:";
        // 
        // lbBeginArrowSize
        // 
        this.lbBeginArrowSize.AutoSize = true;
        this.lbBeginArrowSize.Location = new System.Drawing.Point(12, 266);
        this.lbBeginArrowSize.Name = "lbBeginArrowSize";
        this.lbBeginArrowSize.Size = new System.Drawing.Size(88, 13);
        this.lbBeginArrowSize.TabIndex = 18;
        this.lbBeginArrowSize.Text = "Begin Arrow size:";
        // 
        // lbComoundType
        // 
        this.lbComoundType.AutoSize = true;
        this.lbComoundType.Location = new System.Drawing.Point(12, 115);
        this.lbComoundType.Name = "lbComoundType";
        this.lbComoundType.Size = new System.Drawing.Size(84, 13);
        this.lbComoundType.TabIndex = 17;
        this.lbComoundType.Text = "&Compound type:";
        // 
        // lbEndArrowType
        // 
        this.lbEndArrowType.AutoSize = true;
        this.lbEndArrowType.Location = new System.Drawing.Point(12, 296);
        this.lbEndArrowType.Name = "lbEndArrowType";
        this.lbEndArrowType.Size = new System.Drawing.Size(82, 13);
        this.lbEndArrowType.TabIndex = 16;
        this.lbEndArrowType.Text = "&End Arrow type:";
        // 
        // lbBeginArrowType
        // 
        this.lbBeginArrowType.AutoSize = true;
        this.lbBeginArrowType.Location = new System.Drawing.Point(12, 233);
        this.lbBeginArrowType.Name = "lbBeginArrowType";
        this.lbBeginArrowType.Size = new System.Drawing.Size(90, 13);
        this.lbBeginArrowType.TabIndex = 15;
        this.lbBeginArrowType.Text = "&Begin Arrow type:";
        // 
        // lbJoinType
        // 
        this.lbJoinType.AutoSize = true;
        this.lbJoinType.Location = new System.Drawing.Point(12, 207);
        this.lbJoinType.Name = "lbJoinType";
        this.lbJoinType.Size = new System.Drawing.Size(52, 13);
        this.lbJoinType.TabIndex = 14;
        this.lbJoinType.Text = "&Join type:";
        // 
        // comboBoxJoinType
        // 
        this.comboBoxJoinType.FormattingEnabled = true;
        this.comboBoxJoinType.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
        this.comboBoxJoinType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.comboBoxJoinType.Items.AddRange(new object[] {
            "Round",
            "Bevel",
            "Miter"});
        this.comboBoxJoinType.Location = new System.Drawing.Point(134, 199);
        this.comboBoxJoinType.Name = "comboBoxJoinType";
        this.comboBoxJoinType.Size = new System.Drawing.Size(76, 21);
        this.comboBoxJoinType.TabIndex = 12;
        this.comboBoxJoinType.SelectedIndexChanged += new System.EventHandler(this.btCompoundType_ValueChanged);
        // 
        // comboBoxCapType
        // 
        this.comboBoxCapType.FormattingEnabled = true;
        this.comboBoxCapType.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
        this.comboBoxCapType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.comboBoxCapType.Items.AddRange(new object[] {
            "Square",
            "Round",
            "Flat"});
        this.comboBoxCapType.Location = new System.Drawing.Point(134, 168);
        this.comboBoxCapType.Name = "comboBoxCapType";
        this.comboBoxCapType.Size = new System.Drawing.Size(76, 21);
        this.comboBoxCapType.TabIndex = 12;
        this.comboBoxCapType.SelectedIndexChanged += new System.EventHandler(this.btCompoundType_ValueChanged);
        // 
        // lbCapType
        // 
        this.lbCapType.AutoSize = true;
        this.lbCapType.Location = new System.Drawing.Point(12, 176);
        this.lbCapType.Name = "lbCapType";
        this.lbCapType.Size = new System.Drawing.Size(52, 13);
        this.lbCapType.TabIndex = 11;
        this.lbCapType.Text = "&Cap type:";
        // 
        // lbDashType
        // 
        this.lbDashType.AutoSize = true;
        this.lbDashType.Location = new System.Drawing.Point(12, 144);
        this.lbDashType.Name = "lbDashType";
        this.lbDashType.Size = new System.Drawing.Size(58, 13);
        this.lbDashType.TabIndex = 9;
        this.lbDashType.Text = "&Dash type:";
        // 
        // labelWidth
        // 
        this.labelWidth.AutoSize = true;
        this.labelWidth.Location = new System.Drawing.Point(12, 52);
        this.labelWidth.Name = "labelWidth";
        this.labelWidth.Size = new System.Drawing.Size(39, 13);
        this.labelWidth.TabIndex = 3;
        this.labelWidth.Text = "&Width:";
        // 
        // trackBarTransparency
        // 
        this.trackBarTransparency.AutoSize = false;
        this.trackBarTransparency.Location = new System.Drawing.Point(92, 82);
        this.trackBarTransparency.Maximum = 100;
        this.trackBarTransparency.Name = "trackBarTransparency";
        this.trackBarTransparency.Size = new System.Drawing.Size(80, 30);
        this.trackBarTransparency.TabIndex = 7;
        this.trackBarTransparency.TickStyle = System.Windows.Forms.TickStyle.None;
        this.trackBarTransparency.ValueChanged += new System.EventHandler(this.trackBarTransparency_ValueChanged);
        // 
        // labelTransparency
        // 
        this.labelTransparency.AutoSize = true;
        this.labelTransparency.Location = new System.Drawing.Point(12, 84);
        this.labelTransparency.Name = "labelTransparency";
        this.labelTransparency.Size = new System.Drawing.Size(77, 13);
        this.labelTransparency.TabIndex = 6;
        this.labelTransparency.Text = "&Transparency:";
        // 
        // labelColor
        // 
        this.labelColor.AutoSize = true;
        this.labelColor.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
        this.labelColor.Location = new System.Drawing.Point(12, 23);
        this.labelColor.Name = "labelColor";
        this.labelColor.Size = new System.Drawing.Size(36, 13);
        this.labelColor.TabIndex = 1;
        this.labelColor.Text = "&Color:";
        // 
        // btCompoundType
        // 
        this.btCompoundType.BackColor = System.Drawing.Color.White;
        this.btCompoundType.Location = new System.Drawing.Point(133, 109);
        this.btCompoundType.Name = "btCompoundType";
        this.btCompoundType.Size = new System.Drawing.Size(148, 22);
        this.btCompoundType.TabIndex = 13;
        this.btCompoundType.Text = "btCompoundType";
        this.btCompoundType.UseVisualStyleBackColor = true;
        this.btCompoundType.ValueChanged += new System.EventHandler(this.btCompoundType_ValueChanged);
        // 
        // btEndArrowSize
        // 
        this.btEndArrowSize.BackColor = System.Drawing.Color.White;
        this.btEndArrowSize.Location = new System.Drawing.Point(133, 320);
        this.btEndArrowSize.Name = "btEndArrowSize";
        this.btEndArrowSize.Size = new System.Drawing.Size(76, 26);
        this.btEndArrowSize.TabIndex = 13;
        this.btEndArrowSize.Text = "splitButton1";
        this.btEndArrowSize.UseVisualStyleBackColor = true;
        this.btEndArrowSize.ValueChanged += new System.EventHandler(this.btCompoundType_ValueChanged);
        // 
        // btEndArrowType
        // 
        this.btEndArrowType.BackColor = System.Drawing.Color.White;
        this.btEndArrowType.Location = new System.Drawing.Point(133, 287);
        this.btEndArrowType.Name = "btEndArrowType";
        this.btEndArrowType.Size = new System.Drawing.Size(76, 26);
        this.btEndArrowType.TabIndex = 13;
        this.btEndArrowType.Text = "splitButton1";
        this.btEndArrowType.UseVisualStyleBackColor = true;
        this.btEndArrowType.ValueChanged += new System.EventHandler(this.btCompoundType_ValueChanged);
        // 
        // btBeginArrowSize
        // 
        this.btBeginArrowSize.BackColor = System.Drawing.Color.White;
        this.btBeginArrowSize.Location = new System.Drawing.Point(133, 257);
        this.btBeginArrowSize.Name = "btBeginArrowSize";
        this.btBeginArrowSize.Size = new System.Drawing.Size(76, 26);
        this.btBeginArrowSize.TabIndex = 13;
        this.btBeginArrowSize.Text = "splitButton1";
        this.btBeginArrowSize.UseVisualStyleBackColor = true;
        this.btBeginArrowSize.ValueChanged += new System.EventHandler(this.btCompoundType_ValueChanged);
        // 
        // btBeginArrowType
        // 
        this.btBeginArrowType.BackColor = System.Drawing.Color.White;
        this.btBeginArrowType.Location = new System.Drawing.Point(133, 224);
        this.btBeginArrowType.Name = "btBeginArrowType";
        this.btBeginArrowType.Size = new System.Drawing.Size(76, 26);
        this.btBeginArrowType.TabIndex = 13;
        this.btBeginArrowType.Text = "splitButton1";
        this.btBeginArrowType.UseVisualStyleBackColor = true;
        this.btBeginArrowType.ValueChanged += new System.EventHandler(this.btCompoundType_ValueChanged);
        // 
        // btDashType
        // 
        this.btDashType.BackColor = System.Drawing.Color.White;
        this.btDashType.Location = new System.Drawing.Point(133, 138);
        this.btDashType.Name = "btDashType";
        this.btDashType.Size = new System.Drawing.Size(148, 22);
        this.btDashType.TabIndex = 13;
        this.btDashType.Text = "splitButton1";
        this.btDashType.UseVisualStyleBackColor = true;
        this.btDashType.ValueChanged += new System.EventHandler(this.btDashType_ValueChanged);
        // 
        // fpNumericUpDownTransparency
        // 
        this.fpNumericUpDownTransparency.Location = new System.Drawing.Point(178, 82);
        this.fpNumericUpDownTransparency.Name = "fpNumericUpDownTransparency";
        this.fpNumericUpDownTransparency.Size = new System.Drawing.Size(52, 20);
        this.fpNumericUpDownTransparency.TabIndex = 8;
        this.fpNumericUpDownTransparency.ShowPercent = true;
        this.fpNumericUpDownTransparency.ValueChanged += new System.EventHandler(this.fpNumericUpDownTransparency_ValueChanged);
        // 
        // txtSolidLineWidth
        // 
        this.txtSolidLineWidth.StoredText = null;
        this.txtSolidLineWidth.Location = new System.Drawing.Point(92, 49);
        this.txtSolidLineWidth.Name = "txtSolidLineWidth";
        this.txtSolidLineWidth.Size = new System.Drawing.Size(80, 20);
        this.txtSolidLineWidth.TabIndex = 4;
        this.txtSolidLineWidth.ValidatingType = typeof(double);
        this.txtSolidLineWidth.StoredTextChanged += new System.EventHandler(this.txtSolidLineWidth_ValueChanged1);
        // 
        // btnSolidColor
        // 
        this.btnSolidColor.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
        this.btnSolidColor.SelectedColor = System.Drawing.Color.White;
        this.btnSolidColor.Location = new System.Drawing.Point(92, 16);
        this.btnSolidColor.Name = "btnSolidColor";
        this.btnSolidColor.Size = new System.Drawing.Size(42, 27);
        this.btnSolidColor.TabIndex = 2;
        this.btnSolidColor.UseVisualStyleBackColor = true;
        this.btnSolidColor.Click += new System.EventHandler(this.btnSolidColor_Click);
        // 
        // BorderControl
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.BackColor = System.Drawing.Color.FromArgb(((byte)(255)), ((byte)(255)), ((byte)(255)));
        this.Controls.Add(this.labelBorder);
        this.Controls.Add(this.radioButtonFillSolid);
        this.Controls.Add(this.radioButtonFillAutomatic);
        this.Controls.Add(this.radioButtonFillNo);
        this.Controls.Add(this.pnlSolidLine);
        this.DoubleBuffered = true;
        this.Name = "BorderControl";
        this.Size = new System.Drawing.Size(373, 504);
        this.pnlSolidLine.ResumeLayout(false);
        this.pnlSolidLine.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.trackBarTransparency)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.fpNumericUpDownTransparency)).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    #endregion Designer


    #region Member

    /// <summary>
    /// Gate read by UpdateLine: false while the constructor or ShowLine loads values into the
    /// controls, true once ShowLine has finished loading.
    /// </summary>
    private bool settingLine;

    /// <summary>
    /// Title of the control.
    /// </summary>
    private string borderTitle;

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components;

    // Controls
    /// <summary>
    /// Create "Border" group box
    /// </summary>
    private System.Windows.Forms.Label labelBorder;
    /// <summary>
    /// This is radiobutton to turn the border to solid line.
    /// </summary>
    private System.Windows.Forms.RadioButton radioButtonFillSolid;
    /// <summary>
    /// This is radiobutton to turn the border to automatic.
    /// </summary>
    private System.Windows.Forms.RadioButton radioButtonFillAutomatic;
    /// <summary>
    /// This is radiobutton to turn the border to no outline.
    /// </summary>
    private System.Windows.Forms.RadioButton radioButtonFillNo;
    /// <summary>
    /// This is a place for showing the solid line option.
    /// </summary>
    private System.Windows.Forms.Panel pnlSolidLine;
    /// <summary>
    /// This is label for width of the border.
    /// </summary>
    private System.Windows.Forms.Label labelWidth;
    /// <summary>
    /// This is track bar for transparency of the color.
    /// </summary>
    private System.Windows.Forms.TrackBar trackBarTransparency;
    /// <summary>
    /// This is label for transparency.
    /// </summary>
    private System.Windows.Forms.Label labelTransparency;
    /// <summary>
    /// This is label for color.
    /// </summary>
    private System.Windows.Forms.Label labelColor;
    /// <summary>
    /// This is place to put color value of the border.
    /// </summary>
    private ColorPickerButton btnSolidColor;
    /// <summary>
    /// This is place to put width value of the border.
    /// </summary>
    private BoundedMaskedTextBox txtSolidLineWidth;
    /// <summary>
    /// This is place to put transparency value of the border.
    /// </summary>
    private PercentNumericUpDown fpNumericUpDownTransparency;

    /// <summary>
    /// "dash type:" label
    /// </summary>
    private System.Windows.Forms.Label lbDashType;
    /// <summary>
    /// cap type control
    /// </summary>
    private OwnerDrawComboBox comboBoxCapType;
    /// <summary>
    /// "Cap Type:" label
    /// </summary>
    private System.Windows.Forms.Label lbCapType;
    /// <summary>
    /// Dash Type Control
    /// </summary>
    private PatternPickerButton btDashType;
    /// <summary>
    /// "Compound Type:" label
    /// </summary>
    private System.Windows.Forms.Label lbComoundType;
    /// <summary>
    /// "End arrow type" label
    /// </summary>
    private System.Windows.Forms.Label lbEndArrowType;
    /// <summary>
    /// "Begin arrow type" label
    /// </summary>
    private System.Windows.Forms.Label lbBeginArrowType;
    /// <summary>
    /// "join type" label
    /// </summary>
    private System.Windows.Forms.Label lbJoinType;
    /// <summary>
    /// Compound control
    /// </summary>
    private PatternPickerButton btCompoundType;
    /// <summary>
    /// end arrow type
    /// </summary>
    private PatternPickerButton btEndArrowType;
    /// <summary>
    /// begin arrow type
    /// </summary>
    private PatternPickerButton btBeginArrowType;
    /// <summary>
    /// join type control
    /// </summary>
    private OwnerDrawComboBox comboBoxJoinType;
    /// <summary>
    /// "End arrow size" label
    /// </summary>
    private System.Windows.Forms.Label lbEndArrowSize;
    /// <summary>
    /// "Begin arrow size" label
    /// </summary>
    private System.Windows.Forms.Label lbBeginArrowSize;
    /// <summary>
    /// End arrow size
    /// </summary>
    private PatternPickerButton btEndArrowSize;
    /// <summary>
    /// Begin arrow size
    /// </summary>
    private PatternPickerButton btBeginArrowSize;

    /// <summary>
    /// Arrow control width
    /// </summary>
    private int ArrowControlWidth = StandardArrowControlWidth;

    /// <summary>
    /// Arrow control height
    /// </summary>
    private int ArrowControlHeight = StandardArrowControlHeight;

    /// <summary>
    /// Compound control width
    /// </summary>
    private int CompoundControlWidth = StandardCompoundControlWidth;

    /// <summary>
    /// Compound control height
    /// </summary>
    private int CompoundControlHeight = StandardCompoundControlHeight;

    /// <summary>
    /// Cap Size control width
    /// </summary>
    private int CapSizeControlWidth = StandardCapSizeControlWidth;

    /// <summary>
    /// Cap Size control height
    /// </summary>
    private int CapSizeControlHeight = StandardCapSizeControlHeight;


    #endregion Member

    #region Standard LineControl Additional Member

    /// <summary>
    /// Standard Arrow control width
    /// </summary>
    private const int StandardArrowControlWidth = 30;

    /// <summary>
    /// Standard Arrow control height
    /// </summary>
    private const int StandardArrowControlHeight = 10;

    /// <summary>
    /// Standard cap size control width
    /// </summary>
    private const int StandardCapSizeControlWidth = 30;

    /// <summary>
    /// Standard cap size control height
    /// </summary>
    private const int StandardCapSizeControlHeight = 20;

    /// <summary>
    /// Standard Compound control width
    /// </summary>
    private const int StandardCompoundControlWidth = 120;

    /// <summary>
    /// Standard Compound control height
    /// </summary>
    private const int StandardCompoundControlHeight = 18;
    #endregion Standard LineControl Additional Member
}
