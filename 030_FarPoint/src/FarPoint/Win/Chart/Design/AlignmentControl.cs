/*
 * Edits label text direction and a custom rotation angle for one bound target: a series, a label
 * area or an axis. Each Bind method stores the target, copies its direction and angle into local
 * fields and syncs the direction combo box and angle box, with attached held false so the
 * controls' own events do not write back. Later user edits go through the Direction and
 * RotationAngle setters to the label area or an axis adapter, then raise Changed. Target change
 * events run the other way, refreshing fields and controls. The adapter classes copy direction and
 * angle between an axis and a TextRotation holder.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using FarPoint.Win.Chart;
using FarPoint.Win.DPISupporting;

namespace FarPoint.Win.Chart.Design
{
    /// <summary>
    /// Owner-draws each direction as a small preview icon next to its localized name, and enables
    /// the angle box only for horizontal text.
    /// </summary>
    internal class AlignmentControl : UserControl
    {
        /// <summary>
        /// InitializeWidth must follow InitializeComponent, because it measures and moves the combo
        /// box and labels created there.
        /// </summary>
        public AlignmentControl()
        {
            InitializeComponent();
            this.InitializeWidth();
        }

        /// <summary>
        /// False while a Bind method is loading a target; the combo and angle change handlers
        /// return early until it is set, so programmatic selection never reaches the Direction or
        /// RotationAngle setters.
        /// </summary>
        private bool attached;
        private LabelArea labelArea;
        private Axis axis;
        /// <summary>
        /// Adapter for the bound axis: an AxisAdapter when dataSetting is On, otherwise an
        /// AxisTitleState. It is rebuilt whenever the axis is swapped or reports a change.
        /// </summary>
        private AxisAdapterBase alignmentData;
        /// <summary>
        /// Chooses which adapter kind TargetAxis and BindAxis build.
        /// </summary>
        private ToggleState dataSetting;
        private TextDirection textDirection;
        private int rotationAngle;
        /// <summary>
        /// Backing delegate for Changed, updated by compare-and-swap in the event accessors.
        /// </summary>
        private EventHandler _eventChanged;
        private Series _series;

        /// <summary>
        /// Items are added only when the list is empty, so binding again to another target does not
        /// duplicate them; the cached direction and angle are then shown in the controls.
        /// </summary>
        private void Initialize()
        {
            if (this.cbTextDirection.Items.Count == 0)
            {
                foreach (object value in Enum.GetValues(typeof(TextDirection)))
                {
                    this.cbTextDirection.Items.Add(value);
                }
            }
            UpdateAngleState();
        }

        /// <summary>
        /// Only horizontal text takes a free angle; the fixed rotations show their implied angle in
        /// a disabled box, e.g. Rotate270Degree shows -90, and other directions show 0. Setting the
        /// selection and value raises the controls' change events, but the Direction setter ignores
        /// an unchanged value and the angle handler returns for a disabled box, so this does not
        /// loop back into the target.
        /// </summary>
        private void UpdateAngleState()
        {
            this.cbTextDirection.SelectedItem = Direction;
            this.numAngleCustomValue.Enabled = Direction == TextDirection.Horizontal;
            switch (Direction)
            {
                case TextDirection.Horizontal:
                    this.numAngleCustomValue.Value = RotationAngle;
                    break;
                case TextDirection.Rotate90Degree:
                    this.numAngleCustomValue.Value = 90;
                    break;
                case TextDirection.Rotate270Degree:
                    this.numAngleCustomValue.Value = -90;
                    break;
                default:
                    this.numAngleCustomValue.Value = 0;
                    break;
            }
        }

        #region Data Type
        /// <summary>
        /// A new value goes to the bound label area or, if none, to the axis adapter, which then
        /// applies it to the axis; the label area wins when both are set. With neither bound, only
        /// the field changes. Controls are resynced and Changed fires. Equal values are ignored,
        /// which is what stops the combo box's selection event from recursing.
        /// </summary>
        public TextDirection Direction
        {
            get
            {
                return textDirection;
            }
            set
            {
                if (textDirection != value)
                {
                    textDirection = value;

                    if (labelArea != null)
                        labelArea.TextDirection = textDirection;
                    else if (axis != null)
                    {
                        alignmentData.Direction = value;
                        alignmentData.ApplyToAxis();
                    }

                    UpdateAngleState();

                    RaiseChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Same routing as Direction, for the angle: label area first, otherwise the axis adapter
        /// followed by ApplyToAxis. Resyncing afterwards keeps the angle box in step when the value
        /// is set from code rather than from the box.
        /// </summary>
        public int RotationAngle
        {
            get
            {
                return rotationAngle;
            }
            set
            {
                if (rotationAngle != value)
                {
                    rotationAngle = value;

                    if (labelArea != null)
                        labelArea.TextRotationAngle = value;
                    else if (axis != null)
                    {
                        alignmentData.RotationAngle = value;
                        alignmentData.ApplyToAxis();
                    }

                    UpdateAngleState();

                    RaiseChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Swapping the axis moves the Changed subscription from the old axis to the new one, then
        /// builds a fresh adapter of the kind chosen by dataSetting and copies its values straight
        /// into the fields, bypassing the setters so nothing is written back to the axis. Changed
        /// is raised, but the controls are not resynced here; BindAxis does that through
        /// Initialize.
        /// </summary>
        public Axis TargetAxis
        {
            get
            {
                return axis;
            }
            set
            {
                if (axis != value)
                {
                    if (axis != null)
                        axis.Changed -= axisAxisXChanged;

                    axis = value;

                    if (axis != null)
                        axis.Changed += axisAxisXChanged;

                    if (dataSetting == ToggleState.On)
                        alignmentData = new AxisAdapter(axis);
                    else
                        alignmentData = new AxisTitleState(axis);
                    textDirection = alignmentData.Direction;
                    rotationAngle = alignmentData.RotationAngle;

                    RaiseChanged(EventArgs.Empty);
                }
            }
        }
        #endregion

        #region events
        /// <summary>
        /// Each accessor combines or removes the handler on a local copy and publishes it with
        /// Interlocked.CompareExchange, retrying when another thread replaced the delegate between
        /// the read and the swap, so a concurrent add or remove is not overwritten.
        /// </summary>
        public event System.EventHandler Changed
        {
            add
            {
                System.EventHandler eventHandler = this._eventChanged;
                System.EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    System.EventHandler value2 = (System.EventHandler)System.Delegate.Combine(eventHandler2, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange<System.EventHandler>(ref this._eventChanged, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }

            remove
            {
                System.EventHandler eventHandler = this._eventChanged;
                System.EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    System.EventHandler value2 = (System.EventHandler)System.Delegate.Remove(eventHandler2, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange<System.EventHandler>(ref this._eventChanged, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }

        /// <summary>
        /// Handlers receive this control as sender; with no subscribers nothing happens.
        /// </summary>
        protected void RaiseChanged(EventArgs e)
        {
            if (this._eventChanged != null)
                this._eventChanged(this, e);
        }
        #endregion

        /// <summary>
        /// Fills the area being repainted with solid blue.
        /// </summary>
        private void txtTextLayoutHeader_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.FillRectangle(Brushes.Blue, e.ClipRectangle);
        }

        /// <summary>
        /// Custom angle ToolTip
        /// </summary>
        private void numAngleCustomValue_ValueValidation(object sender, AffixedNumericUpDown.DeviceContextHelper e)
        {
            // Maps the range error kind to a localized message; any other kind leaves the text
            // null. The tip appears just below the box, offset by its height, for AutoPopDelay
            // (10000 ms as set in InitializeComponent) and is hidden again on Leave or Validated.
            string text = null;
            if (e.ErrorKind == AffixedNumericUpDown.RangeErrorKind.NotInteger)
            {
                text = DefaultResources.ResourceManager.GetString("AngleCustom.ToolTipText.MustBeInteger");
            }
            else if (e.ErrorKind == AffixedNumericUpDown.RangeErrorKind.AboveMaximum)
            {
                text = DefaultResources.ResourceManager.GetString("AngleCustom.ToolTipText.GreaterThanMaximum");
            }
            else if (e.ErrorKind == AffixedNumericUpDown.RangeErrorKind.BelowMinimum)
            {
                text = DefaultResources.ResourceManager.GetString("AngleCustom.ToolTipText.LessThanMinimum");
            }
            this.toolTip.Show(text, this.numAngleCustomValue, 0, this.numAngleCustomValue.Height, this.toolTip.AutoPopDelay);

        }

        private void numAngleCustomValue_Leave(object sender, EventArgs e)
        {
            this.toolTip.Hide(this.numAngleCustomValue);
        }

        private void numAngleCustomValue_Validated(object sender, EventArgs e)
        {
            this.toolTip.Hide(this.numAngleCustomValue);
        }

        /// <summary>
        /// The combo uses OwnerDrawVariable, so this event fixes every item at the 60-pixel height
        /// the preview icons are laid out for; the value is not scaled for DPI.
        /// </summary>
        private void cbTextDirection_MeasureItem(object sender, MeasureItemEventArgs e)
        {
            e.ItemHeight = AlignmentControl.ItemHeight;
        }

        #region About "Resources"
        static System.Resources.ResourceManager resourceManager;
        /// <summary>
        /// Created on first use and then reused; supplies the preview sample strings from the
        /// FarPoint.Win.Chart.Alignment resources in this assembly, while direction names come from
        /// DefaultResources.
        /// </summary>
        static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (AlignmentControl.resourceManager == null)
                {
                    string resourcePath = "FarPoint.Win.Chart.Alignment";
                    AlignmentControl.resourceManager = new System.Resources.ResourceManager(resourcePath, typeof(AlignmentControl).Assembly);
                }
                return AlignmentControl.resourceManager;
            }
        }
        #endregion

        #region labe path data
        /// <summary>
        /// Outlines a small down-pointing arrow inside 0..6 by 0..9 units: a 2-unit-wide shaft from
        /// y 0 to 6, then a head narrowing to its tip at (3, 9). Callers translate it beside the
        /// vertical text previews and fill it blue.
        /// </summary>
        private static GraphicsPath GetLabelPath()
        {
            var path = new GraphicsPath();
            path.StartFigure();

            path.AddLine(2, 0, 4, 0);
            path.AddLine(4, 0, 4, 6);
            path.AddLine(4, 6, 6, 6);
            path.AddLine(6, 6, 3, 9);
            path.AddLine(3, 9, 0, 6);
            path.AddLine(0, 6, 2, 6);
            path.AddLine(2, 6, 2, 0);
            path.CloseFigure();

            return path;
        }
        #endregion
        #region Custom ComboBox

        /// <summary>
        /// Extra combo width beyond the widest direction name, in 96-DPI pixels.
        /// </summary>
        private const int ComboBoxPadding = 30;

        /// <summary>
        /// Owner-drawn item height in pixels; MeasureDirections also multiplies it by the number of
        /// directions for a full list height.
        /// </summary>
        internal const int ItemHeight = 60;
        /// <summary>
        /// Widths scale by DPIUtils.CurrentDPI.Width / 96. At 144 the factor is 1.5: a 90-pixel
        /// widest name gives 90 + 45 = 135 for the combo, and its drop-down is 135 + 90 = 225 so
        /// icons fit beside names. Both inputs are then placed right of the wider label so they
        /// share one column.
        /// </summary>
        private void InitializeWidth()
        {
            // Calculates the Width of the ComboBox and its DropDownList.
            int maxItemWidth = 0;
            Size itemHeightWidth = AlignmentControl.MeasureDirections(this.cbTextDirection, false);
            maxItemWidth = itemHeightWidth.Width;

            //ComboBox
            int padding = ComboBoxPadding;
            this.cbTextDirection.Width = maxItemWidth + (int)(padding * DPIUtils.CurrentDPI.Width / 96f);
            int maxDropItemWidth = 60;
            this.cbTextDirection.DropDownWidth = this.cbTextDirection.Width + (int)(maxDropItemWidth * DPIUtils.CurrentDPI.Width / 96f);

            int controlRight = Math.Max(this.label1.GetPreferredSize(Size.Empty).Width, this.label2.GetPreferredSize(Size.Empty).Width);
            this.cbTextDirection.Left = this.label1.Left + controlRight;
            this.numAngleCustomValue.Left = this.label2.Left + controlRight;
        }

        /// <summary>
        /// With isMeasureWigth false it returns the widest and tallest localized direction names in
        /// the control's font. With it true only widths are measured, and the result is a full list
        /// size: 63 pixels for the icon column plus the widest name plus 8, by ItemHeight per
        /// direction. A widest name of 100 gives a width of 171.
        /// </summary>
        internal static Size MeasureDirections(Control control, bool isMeasureWigth)
        {
            int maxItemWidth = 0;
            int maxItemHeight = 0;
            string[] names = Enum.GetNames(typeof(TextDirection));

            using (Graphics graphics = control.CreateGraphics())
            {
                foreach (string name in names)
                {
                    string dlgText = null;
                    dlgText = DefaultResources.ResourceManager.GetString("TextDirection." + name);
                    SizeF tagSize = graphics.MeasureString(dlgText, control.Font);
                    maxItemWidth = Math.Max(maxItemWidth, (int)Math.Round(tagSize.Width));
                    if (isMeasureWigth)
                        continue;
                    maxItemHeight = Math.Max(maxItemHeight, (int)Math.Round(tagSize.Height));
                }
            }
            if (isMeasureWigth)
            {
                maxItemWidth = 63 + maxItemWidth + 8;
                maxItemHeight = ItemHeight * names.Length;
            }
            return new Size(maxItemWidth, maxItemHeight);
        }

        private void cbTextDirection_DrawItem(object sender, DrawItemEventArgs e)
        {
            DrawDirectionItem(e, this.cbTextDirection, null);
        }

        /// <summary>
        /// When cb is null, lb supplies the items and the hover state. List rows get a 45 by 35
        /// preview box 8 pixels in and 12 down, with a direction sample inside and the localized
        /// name 10 pixels to its right. The closed combo's edit area, flagged ComboBoxEdit, only
        /// shows the selected name.
        /// </summary>
        internal static void DrawDirectionItem(DrawItemEventArgs e, ComboBox cb, ListBox lb)
        {
            // Anti-aliasing smooths the small preview text and the arrow shape.
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            e.Graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;

            if ((e.State & DrawItemState.ComboBoxEdit) != DrawItemState.ComboBoxEdit)
            {
                // Rows start white rather than calling DrawBackground, so the highlight below is
                // the only coloured area.
                e.Graphics.FillRectangle(Brushes.White, e.Bounds);

                bool isBlueBackground = false;
                Rectangle dropDownButtonRect = new Rectangle(e.Bounds.Left + 8, e.Bounds.Top + 12, 45, 35);
                if (cb != null)
                {
                    // For a combo box the highlight follows the Selected or Focus state: the row,
                    // shrunk one pixel top and bottom, takes the highlight colour, and the preview
                    // box is filled with the highlight text colour so its sample stays on a light
                    // ground.
                    if (((e.State & DrawItemState.Selected) == DrawItemState.Selected) || ((e.State & DrawItemState.Focus) == DrawItemState.Focus))
                    {
                        Rectangle rect = e.Bounds;
                        rect.Inflate(0, -1);
                        e.Graphics.FillRectangle(SystemBrushes.Highlight, rect);
                        e.Graphics.FillRectangle(SystemBrushes.HighlightText, dropDownButtonRect);

                        isBlueBackground = true;
                    }
                }
                else
                {
                    // A list box row is highlighted while the mouse is over it; when the mouse is
                    // over no row, IndexFromPoint gives -1 and the selected row is highlighted
                    // instead.
                    Point mousePosition = Control.MousePosition;
                    int index = lb.IndexFromPoint(lb.PointToClient(Control.MousePosition));
                    if (e.Index == index || (index == -1 && e.Index == lb.SelectedIndex))
                    {
                        Rectangle rect = e.Bounds;
                        rect.Inflate(0, -1);
                        e.Graphics.FillRectangle(SystemBrushes.Highlight, rect);
                        e.Graphics.FillRectangle(SystemBrushes.HighlightText, dropDownButtonRect);

                        isBlueBackground = true;
                    }
                }

                // Lighter top and left edges against darker bottom and right edges give the
                // preview box a raised look.
                using (Pen pen = new Pen(Color.FromArgb(141, 157, 180)))
                {
                    e.Graphics.DrawLine(pen, dropDownButtonRect.X, dropDownButtonRect.Y, dropDownButtonRect.Right, dropDownButtonRect.Y);
                    e.Graphics.DrawLine(pen, dropDownButtonRect.X, dropDownButtonRect.Y, dropDownButtonRect.X, dropDownButtonRect.Bottom);
                }
                using (Pen pen = new Pen(Color.FromArgb(89, 110, 129)))
                {
                    e.Graphics.DrawLine(pen, dropDownButtonRect.X, dropDownButtonRect.Bottom, dropDownButtonRect.Right, dropDownButtonRect.Bottom);
                    e.Graphics.DrawLine(pen, dropDownButtonRect.Right, dropDownButtonRect.Bottom, dropDownButtonRect.Right, dropDownButtonRect.Y);
                }

                // A negative index draws only the white row and the framed box, with no sample or
                // name.
                if (e.Index >= 0)
                {
                    TextDirection currentValue = cb == null ? (TextDirection)lb.Items[e.Index] : (TextDirection)cb.Items[e.Index];
                    string strText = ResourceManager.GetString("TextDirection.IconText");
                    string strText2 = ResourceManager.GetString("TextDirection.IconText2Line");
                    string strTextStacked = ResourceManager.GetString("TextDirection.IconTextStacked");
                    string strTextStackedRTL = ResourceManager.GetString("TextDirection.IconTextStackedRTL");
                    //vertical
                    string strTextVertical = ResourceManager.GetString("TextDirection.IconTextVertical");
                    // The right-to-left vertical sample is the vertical text with its lines
                    // reversed: split on CR and LF with empty entries dropped, then rejoined in
                    // reverse, so lines A, B, C become C, B, A.
                    string[] arr = strTextVertical.Split(new char[2] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
                    Array.Reverse(arr);
                    string revertArrayToString = string.Join(Environment.NewLine, arr);
                    Brush brush = new SolidBrush(e.ForeColor);

                    StringFormat sf;
                    Font customFont = null;
                    SizeF strSizef;
                    // Each case picks a pixel-sized font that fits the 45 by 35 box and centres
                    // its sample there unless noted.
                    switch (currentValue)
                    {
                        case TextDirection.Horizontal:
                            customFont = new Font(e.Font.FontFamily, 16, GraphicsUnit.Pixel);
                            strSizef = e.Graphics.MeasureString(strText, customFont ?? e.Font, dropDownButtonRect.Size);
                            // Center text
                            e.Graphics.DrawString(strText, customFont ?? e.Font, Brushes.Black, dropDownButtonRect.X + (dropDownButtonRect.Width - strSizef.Width) / 2, dropDownButtonRect.Y + (dropDownButtonRect.Height - strSizef.Height) / 2);
                            break;
                        // Vertical text starts 2 pixels from the box's left edge; the arrow sits
                        // at the right side of the measured text column, 12 pixels above the box
                        // bottom.
                        case TextDirection.Vertical:
                            sf = new StringFormat(StringFormatFlags.DirectionVertical);
                            customFont = new Font(e.Font.FontFamily, 7, GraphicsUnit.Pixel);
                            strSizef = e.Graphics.MeasureString(strTextVertical, customFont ?? e.Font, dropDownButtonRect.Size, sf);
                            e.Graphics.DrawString(strTextVertical, customFont ?? e.Font, Brushes.Black, dropDownButtonRect.X + 2, dropDownButtonRect.Y + (dropDownButtonRect.Height - strSizef.Height) / 2, sf);
                            using (GraphicsPath graphicsPath = GetLabelPath())
                            using (Matrix matrix = new Matrix())
                            {
                                matrix.Translate(dropDownButtonRect.X + strSizef.Width - 3, dropDownButtonRect.Bottom - 12);
                                graphicsPath.Transform(matrix);

                                e.Graphics.FillPath(Brushes.Blue, graphicsPath);
                            }
                            break;
                        // Mirrors the vertical case against the right edge: the text column ends 4
                        // pixels inside it and the arrow sits 3 pixels in from the column's left
                        // side.
                        case TextDirection.VerticalRTL:
                            sf = new StringFormat(StringFormatFlags.DirectionVertical);
                            customFont = new Font(e.Font.FontFamily, 7, GraphicsUnit.Pixel);
                            strSizef = e.Graphics.MeasureString(revertArrayToString, customFont ?? e.Font, dropDownButtonRect.Size, sf);
                            e.Graphics.DrawString(revertArrayToString, customFont ?? e.Font, Brushes.Black, dropDownButtonRect.Right - strSizef.Width - 4, dropDownButtonRect.Y + (dropDownButtonRect.Height - strSizef.Height) / 2, sf);
                            using (GraphicsPath graphicsPath = GetLabelPath())
                            using (Matrix matrix = new Matrix())
                            {
                                matrix.Translate(dropDownButtonRect.Right - strSizef.Width - 1, dropDownButtonRect.Bottom - 12);
                                graphicsPath.Transform(matrix);
                                e.Graphics.FillPath(Brushes.Blue, graphicsPath);
                            }
                            break;
                        case TextDirection.Rotate90Degree:
                            sf = new StringFormat(StringFormatFlags.DirectionVertical);
                            customFont = new Font(e.Font.FontFamily, 14, GraphicsUnit.Pixel);
                            strSizef = e.Graphics.MeasureString(strText, customFont ?? e.Font, dropDownButtonRect.Size, sf);
                            e.Graphics.DrawString(strText, customFont ?? e.Font, Brushes.Black, dropDownButtonRect.X + (dropDownButtonRect.Width - strSizef.Width) / 2, dropDownButtonRect.Y + (dropDownButtonRect.Height - strSizef.Height) / 2, sf);

                            break;
                        // DirectionVertical text is already turned 90 degrees; turning it a
                        // further 180 about the centre of its centred, measured rectangle gives
                        // the 270-degree sample. Drawing at minus half its size around the
                        // translated origin keeps it centred, and Restore undoes the transform for
                        // the name drawn below.
                        case TextDirection.Rotate270Degree:
                            var gs = e.Graphics.Save();
                            sf = new StringFormat(StringFormatFlags.DirectionVertical);
                            customFont = new Font(e.Font.FontFamily, 14, GraphicsUnit.Pixel);
                            strSizef = e.Graphics.MeasureString(strText, customFont ?? e.Font, dropDownButtonRect.Size, sf);

                            RectangleF rect = new RectangleF(dropDownButtonRect.X + (dropDownButtonRect.Width - strSizef.Width) / 2, dropDownButtonRect.Y + (dropDownButtonRect.Height - strSizef.Height) / 2, strSizef.Width, strSizef.Height);
                            e.Graphics.TranslateTransform(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
                            e.Graphics.RotateTransform(180);
                            e.Graphics.DrawString(strText, customFont ?? e.Font, Brushes.Black, -rect.Width / 2, -rect.Height / 2, sf);
                            e.Graphics.Restore(gs);
                            break;

                        // Both stacked kinds share one layout and differ only in the sample
                        // string.
                        case TextDirection.Stacked:
                        case TextDirection.StackedRTL:
                            string stackString = currentValue == TextDirection.Stacked ? strTextStacked : strTextStackedRTL;
                            customFont = new Font(e.Font.FontFamily, 9, GraphicsUnit.Pixel);
                            strSizef = e.Graphics.MeasureString(stackString, customFont ?? e.Font, dropDownButtonRect.Size);
                            e.Graphics.DrawString(stackString, customFont ?? e.Font, Brushes.Black, dropDownButtonRect.X + (dropDownButtonRect.Width - strSizef.Width) / 2, dropDownButtonRect.Y + (dropDownButtonRect.Height - strSizef.Height) / 2);
                            break;
                    }

                    // customFont stays null only when the direction matched no case, and then no
                    // sample was drawn.
                    if (customFont != null)
                        customFont.Dispose();
                    brush.Dispose();


                    // The name is measured against the width left right of the box, which sets its
                    // height for vertical centring; it uses highlight text colour on a highlighted
                    // row.
                    string strDirectionText = DefaultResources.ResourceManager.GetString("TextDirection." + currentValue.ToString());
                    strSizef = e.Graphics.MeasureString(strDirectionText, e.Font, e.Bounds.Width - dropDownButtonRect.Right - 10);
                    e.Graphics.DrawString(strDirectionText, e.Font,
                        isBlueBackground ? SystemBrushes.HighlightText : SystemBrushes.ControlText,
                        dropDownButtonRect.Right + 10, e.Bounds.Y + (e.Bounds.Height - strSizef.Height) / 2);

                    return;
                }

            }
            else
            {
                // Edit area of the closed combo: standard background, then the selected name
                // left-aligned and vertically centred; with nothing selected only the background
                // is drawn.
                e.DrawBackground();
                object currentValue = cb == null ? lb.SelectedItem : cb.SelectedItem;
                if (currentValue != null)
                {
                    string strDialog = DefaultResources.ResourceManager.GetString("TextDirection." + ((TextDirection)currentValue).ToString());
                    SizeF strSizef = e.Graphics.MeasureString(strDialog, e.Font, e.Bounds.Width);

                    e.Graphics.DrawString(strDialog, e.Font,
                        ((e.State & DrawItemState.Selected) == DrawItemState.Selected) || ((e.State & DrawItemState.Focus) == DrawItemState.Focus) ? SystemBrushes.HighlightText : SystemBrushes.ControlText,
                        e.Bounds.X, e.Bounds.Y + (e.Bounds.Height - strSizef.Height) / 2);
                }
            }
        }

        #endregion

        /// <summary>
        /// Selection changes only become the new Direction once binding is complete, since
        /// Initialize also sets the selection.
        /// </summary>
        private void cbTextDirection_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!attached)
                return;

            this.Direction = (TextDirection)cbTextDirection.SelectedItem;
        }

        /// <summary>
        /// The angle is pushed only for horizontal text. For fixed rotations UpdateAngleState
        /// writes 90, -90 or 0 into the disabled box, and those shown values must not overwrite the
        /// stored angle.
        /// </summary>
        private void numRotationAngle_ValueChanged(object sender, EventArgs e)
        {
            if (!attached || !numAngleCustomValue.Enabled)
                return;

            this.RotationAngle = Convert.ToInt32(numAngleCustomValue.Value);
        }

        /// <summary>
        /// Writes the fields directly, bypassing the setters, so nothing is written back to the
        /// label area and Changed is not raised.
        /// </summary>
        private void labelArea_Changed(object sender, EventArgs e)
        {
            textDirection = labelArea.TextDirection;
            rotationAngle = labelArea.TextRotationAngle;
        }

        /// <summary>
        /// series must be non-null, since its label settings are read without a check. The old
        /// series' handler is removed before the new one is added. attached stays false until
        /// Initialize has shown the series' values, so that selection change does not echo back.
        /// </summary>
        internal void BindSeries(Series series)
        {
            attached = false;

            if (this._series != null)
            {
                this._series.Changed -= new EventHandler(series_Changed);
            }
            this._series = series;
            if (this._series != null)
            {
                this._series.Changed += new EventHandler(series_Changed);
            }
            textDirection = series.LabelTextDirection;
            rotationAngle = series.LabelRotationAngle;

            Initialize();

            Disposed += new EventHandler(Alignment_Disposed);

            attached = true;
        }


        /// <summary>
        /// Same sequence as BindSeries for a label area, which must be non-null. After this, the
        /// Direction and RotationAngle setters write to this label area ahead of any axis.
        /// </summary>
        internal void BindLabel(LabelArea labelArea)
        {
            attached = false;

            if (this.labelArea != null)
            {
                this.labelArea.Changed -= new EventHandler(labelArea_Changed);
            }
            this.labelArea = labelArea;
            if (this.labelArea != null)
            {
                this.labelArea.Changed += new EventHandler(labelArea_Changed);
            }

            textDirection = labelArea.TextDirection;
            rotationAngle = labelArea.TextRotationAngle;

            Initialize();

            Disposed += new EventHandler(Alignment_Disposed);

            attached = true;
        }

        /// <summary>
        /// dataSetting is stored first because the TargetAxis setter reads it to choose the
        /// adapter. Binding the same axis again skips the setter, so no second subscription and no
        /// Changed, but still rebuilds the adapter, which picks up a changed dataSetting and
        /// current axis values.
        /// </summary>
        internal void BindAxis(Axis axis, ToggleState dataSetting)
        {
            attached = false;

            this.dataSetting = dataSetting;
            if (TargetAxis != axis)
            {
                TargetAxis = axis;
            }
            else
            {
                if (this.dataSetting == ToggleState.On)
                {
                    alignmentData = new AxisAdapter(axis);
                }
                else
                {
                    alignmentData = new AxisTitleState(axis);
                }
                textDirection = alignmentData.Direction;
                rotationAngle = alignmentData.RotationAngle;
            }
            Initialize();

            Disposed += new EventHandler(Alignment_Disposed);

            attached = true;
        }

        /// <summary>
        /// Unsubscribes from the first bound target found, checking the axis, then the label area,
        /// then the series.
        /// </summary>
        void Alignment_Disposed(object sender, EventArgs e)
        {
            if (TargetAxis != null)
                TargetAxis.Changed -= axisAxisXChanged;
            else if (labelArea != null)
                labelArea.Changed -= labelArea_Changed;
            else if (_series != null)
                _series.Changed -= series_Changed;
        }

        /// <summary>
        /// Refreshes the fields and controls from the series; the controls' change handlers then
        /// see unchanged values, so nothing is sent back.
        /// </summary>
        void series_Changed(object sender, EventArgs e)
        {
            textDirection = _series.LabelTextDirection;
            rotationAngle = _series.LabelRotationAngle;

            UpdateAngleState();
        }

        /// <summary>
        /// Rebuilds an adapter of the same kind from the current axis so it re-reads the axis
        /// settings, then refreshes the fields and controls without raising Changed. When
        /// alignmentData is null nothing happens.
        /// </summary>
        void axisAxisXChanged(object sender, EventArgs e)
        {
            if (alignmentData != null)
            {
                if (alignmentData is AxisTitleState)
                    alignmentData = new AxisTitleState(axis);
                else if (alignmentData is AxisAdapter)
                    alignmentData = new AxisAdapter(axis);
                textDirection = alignmentData.Direction;
                rotationAngle = alignmentData.RotationAngle;

                UpdateAngleState();
            }
        }

        /// <summary>
        /// Disposes the designer container, which owns the tooltip, before the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private System.ComponentModel.IContainer components;
        private Label label1;
        private Label label2;
        private ComboBox cbTextDirection;
        private AffixedNumericUpDown numAngleCustomValue;
        private SeparatedLabel txtTextLayoutHeader;
        private ToolTip toolTip;

        /// <summary>
        /// The angle box range is -90 to 90: the decimal built from {90, 0, 0, int.MinValue} has
        /// the sign bit set in its flags word, so it is -90. The combo is an owner-drawn,
        /// variable-height drop-down list whose items are added by Initialize.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.label1 = new Label();
            this.label2 = new Label();
            this.cbTextDirection = new ComboBox();
            this.toolTip = new ToolTip(this.components);
            this.txtTextLayoutHeader = new SeparatedLabel();
            this.numAngleCustomValue = new AffixedNumericUpDown();
            ((ISupportInitialize)this.numAngleCustomValue).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(7, 39);
            this.label1.Name = "label1";
            this.label1.Size = new Size(74, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = DefaultResources.ResourceManager.GetString("Alignment.TextLabel1");
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(7, 65);
            this.label2.Name = "label2";
            this.label2.Size = new Size(74, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = DefaultResources.ResourceManager.GetString("Alignment.TextLabel2");
            // 
            // cbTextDirection
            // 
            this.cbTextDirection.DrawMode = DrawMode.OwnerDrawVariable;
            this.cbTextDirection.DropDownHeight = 422;
            this.cbTextDirection.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbTextDirection.DropDownWidth = 240;
            this.cbTextDirection.FormattingEnabled = true;
            this.cbTextDirection.IntegralHeight = false;
            this.cbTextDirection.Location = new Point(100, 36);
            this.cbTextDirection.Name = "cbTextDirection";
            this.cbTextDirection.Size = new Size(190, 21);
            this.cbTextDirection.TabIndex = 1;
            this.cbTextDirection.DrawItem += new DrawItemEventHandler(this.cbTextDirection_DrawItem);
            this.cbTextDirection.MeasureItem += new MeasureItemEventHandler(this.cbTextDirection_MeasureItem);
            this.cbTextDirection.SelectedIndexChanged += new EventHandler(this.cbTextDirection_SelectedIndexChanged);
            // 
            // toolTip
            // 
            this.toolTip.AutoPopDelay = 10000;
            this.toolTip.InitialDelay = 500;
            this.toolTip.ReshowDelay = 100;
            // 
            // txtTextLayoutHeader
            // 
            this.txtTextLayoutHeader.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.txtTextLayoutHeader.Location = new Point(2, 11);
            this.txtTextLayoutHeader.Name = "txtTextLayoutHeader";
            this.txtTextLayoutHeader.Size = new Size(228, 22);
            this.txtTextLayoutHeader.TabIndex = 4;
            this.txtTextLayoutHeader.Text = DefaultResources.ResourceManager.GetString("Alignment.TextLayoutHeader");
            this.txtTextLayoutHeader.Paint += new PaintEventHandler(this.txtTextLayoutHeader_Paint);
            // 
            // numAngleCustomValue
            // 
            this.numAngleCustomValue.IntegerOnly = true;
            this.numAngleCustomValue.Location = new Point(100, 63);
            this.numAngleCustomValue.Maximum = new decimal(new int[] { 90, 0, 0, 0 });
            this.numAngleCustomValue.Minimum = new decimal(new int[] { 90, 0, 0, int.MinValue });
            this.numAngleCustomValue.Name = "numAngleCustomValue";
            this.numAngleCustomValue.Size = new Size(63, 20);
            this.numAngleCustomValue.TabIndex = 3;
            this.numAngleCustomValue.Suffix = "°";
            this.numAngleCustomValue.RangeError += new AffixedNumericUpDown.RangeErrorHandler(this.numAngleCustomValue_ValueValidation);
            this.numAngleCustomValue.Leave += new EventHandler(this.numAngleCustomValue_Leave);
            this.numAngleCustomValue.Validated += new EventHandler(this.numAngleCustomValue_Validated);
            this.numAngleCustomValue.ValueChanged += new EventHandler(this.numRotationAngle_ValueChanged);
            // 
            // AlignmentControl
            // 
            this.AutoScaleDimensions = new SizeF(96f, 96f);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this.txtTextLayoutHeader);
            this.Controls.Add(this.numAngleCustomValue);
            this.Controls.Add(this.cbTextDirection);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Name = "Alignment";
            this.Size = new Size(234, 354);
            ((ISupportInitialize)this.numAngleCustomValue).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}

/// <summary>
/// Keeps a direction and angle in a TextRotation held by the protected TargetAxis property;
/// Direction and RotationAngle read and write that object. The base load and apply steps are empty,
/// so this class alone never changes the axis.
/// </summary>
internal class AxisAdapterBase : AxisSettingsBase
{
    private TextRotation textRotation;
    private Axis axis;

    /// <summary>
    /// Leaves both the axis and the rotation unset; TargetAxis must be assigned before Direction or
    /// RotationAngle is used.
    /// </summary>
    protected AxisAdapterBase()
    {
    }

    /// <summary>
    /// Starts every adapter at horizontal text, angle 0; derived constructors then overwrite these
    /// from the axis.
    /// </summary>
    public AxisAdapterBase(Axis axis)
    {
        Axis = axis;
        TargetAxis = new TextRotation(0, (TextDirection.Horizontal));
    }

    protected TextRotation TargetAxis
    {
        get
        {
            return textRotation;
        }
        set
        {
            textRotation = value;
        }
    }

    public TextDirection Direction
    {
        get
        {
            return TargetAxis.Direction;
        }
        set
        {
            TargetAxis.Direction = value;
        }
    }

    public int RotationAngle
    {
        get
        {
            return TargetAxis.Angle;
        }
        set
        {
            TargetAxis.Angle = value;
        }
    }

    public Axis Axis
    {
        get
        {
            return axis;
        }
        set
        {
            axis = value;
        }
    }

    protected override void LoadFromAxis()
    {
    }

    public override void ApplyToAxis()
    {

    }
}

/// <summary>
/// Reads and writes the label direction and angle of the axis types it recognises, each exposing
/// its own LabelTextDirection and LabelRotationAngle. The type checks run in order and the first
/// match decides; for an unlisted type or a null axis, loading keeps horizontal and 0, and applying
/// writes nothing.
/// </summary>
internal class AxisAdapter : AxisAdapterBase
{
    /// <summary>
    /// LoadFromAxis runs after the base constructor has created the TextRotation that the Direction
    /// and RotationAngle setters write into.
    /// </summary>
    public AxisAdapter(Axis axis)
        : base(axis)
    {
        LoadFromAxis();
    }

    protected override void LoadFromAxis()
    {
        if (Axis is IndexAxis)
        {
            IndexAxis indexAxis = Axis as IndexAxis;
            Direction = indexAxis.LabelTextDirection;
            RotationAngle = indexAxis.LabelRotationAngle;
        }
        else if (Axis is ValueAxis)
        {
            ValueAxis valueAxis = Axis as ValueAxis;
            Direction = valueAxis.LabelTextDirection;
            RotationAngle = valueAxis.LabelRotationAngle;
        }
        else if (Axis is PolarAngleAxis)
        {
            PolarAngleAxis polarAngleAxis = Axis as PolarAngleAxis;
            Direction = polarAngleAxis.LabelTextDirection;
            RotationAngle = polarAngleAxis.LabelRotationAngle;
        }
        else if (Axis is PolarRadiusAxis)
        {
            PolarRadiusAxis polarRadiusAxis = Axis as PolarRadiusAxis;
            Direction = polarRadiusAxis.LabelTextDirection;
            RotationAngle = polarRadiusAxis.LabelRotationAngle;
        }
        else if (Axis is RadarValueAxis)
        {
            RadarValueAxis polarRadiusAxis = Axis as RadarValueAxis;
            Direction = polarRadiusAxis.LabelTextDirection;
            RotationAngle = polarRadiusAxis.LabelRotationAngle;
        }
        else if (Axis is RadarIndexAxis)
        {
            RadarIndexAxis polarRadiusAxis = Axis as RadarIndexAxis;
            Direction = polarRadiusAxis.LabelTextDirection;
            RotationAngle = polarRadiusAxis.LabelRotationAngle;
        }
    }

    /// <summary>
    /// Uses the same type order as LoadFromAxis, so values read from one axis type's properties go
    /// back to that same pair, direction first, then angle.
    /// </summary>
    public override void ApplyToAxis()
    {
        if (Axis is IndexAxis)
        {
            IndexAxis indexAxis = Axis as IndexAxis;
            indexAxis.LabelTextDirection = Direction;
            indexAxis.LabelRotationAngle = RotationAngle;
        }
        else if (Axis is ValueAxis)
        {
            ValueAxis valueAxis = Axis as ValueAxis;
            valueAxis.LabelTextDirection = Direction;
            valueAxis.LabelRotationAngle = RotationAngle;
        }
        else if (Axis is PolarAngleAxis)
        {
            PolarAngleAxis polarAngleAxis = Axis as PolarAngleAxis;
            polarAngleAxis.LabelTextDirection = Direction;
            polarAngleAxis.LabelRotationAngle = RotationAngle;
        }
        else if (Axis is PolarRadiusAxis)
        {
            PolarRadiusAxis polarRadiusAxis = Axis as PolarRadiusAxis;
            polarRadiusAxis.LabelTextDirection = Direction;
            polarRadiusAxis.LabelRotationAngle = RotationAngle;
        }
        else if (Axis is RadarValueAxis)
        {
            RadarValueAxis polarRadiusAxis = Axis as RadarValueAxis;
            polarRadiusAxis.LabelTextDirection = Direction;
            polarRadiusAxis.LabelRotationAngle = RotationAngle;
        }
        else if (Axis is RadarIndexAxis)
        {
            RadarIndexAxis polarRadiusAxis = Axis as RadarIndexAxis;
            polarRadiusAxis.LabelTextDirection = Direction;
            polarRadiusAxis.LabelRotationAngle = RotationAngle;
        }
    }
}
