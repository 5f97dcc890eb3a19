/*
 * A modal WinForms dialog that lets the user set the zoom percentage of a RalraNo control's active
 * sheet from preset radio buttons, a fit-to-selection option or a custom number typed in a text
 * box. The constructor reads the current zoom, checks the matching radio button and fills the text
 * box while _bInit and _bInChange hold back the change handlers. Afterwards, picking a preset
 * copies its percentage into the text box, and typing in the text box switches to Custom.
 * Validating and the OK click both reject custom values outside _minZoom.._maxZoom. On success OK
 * runs a ZoomScaleCommand or a zoom-to-selections action through the undo manager. The static
 * CalculateFitZoom measures the selected drawings or cell ranges against the viewport to get a fit
 * percentage.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using FarPoint.Win.Spread;

using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Drawing;

namespace FarPoint.Win.Spread.DrawingSpace
{
    /// <summary>
    /// Represents the Zoom dialog box.
    /// </summary>
    public class Zoom : System.Windows.Forms.Form
    {
        /// <summary>
        /// Specify the default value for the minimum zoom scale.
        /// </summary>
        private int _minZoom = 20;

        /// <summary>
        /// Specify the default value for the maximum zoom scale.
        /// </summary>
        private int _maxZoom = 400;

        private System.ComponentModel.Container _spreadZoomContainer = null;

        /// <summary>
        /// True while the dialog itself writes the text box, so textBoxZoom_TextChanged does not
        /// switch the selection to Custom.
        /// </summary>
        private bool _bInChange;

        private UnderlinedLabel labelMagnification;
        private RadioButton radioButtonZoom200;
		private RadioButton radioButtonZoom100;
		private RadioButton radioButtonZoom75;
		private RadioButton radioButtonZoom50;
		private RadioButton radioButtonZoom25;
		private RadioButton radioButtonZoomFitSelection;
		private RadioButton radioButtonZoomCustom;
		private TextBox textBoxZoomCustom;
		private Label lblCustom;
		private Button buttonOK;
		private Button buttonCancel;

        /// <summary>
        /// True only during the constructor, so radioButtonZoom_CheckedChanged ignores the Checked
        /// changes made while restoring the current zoom.
        /// </summary>
        private bool _bInit;
        /// <summary>
        /// Zoom as a whole percentage, for example 75 for a factor of 0.75. It is shared by the
        /// constructor, the radio handler, validation and the OK click.
        /// </summary>
        private int _current;
        private FarPoint.Win.Spread.RalraNo _ralraNo;

        // Snippet that helps us align controls appropriately.
        private System.Windows.Forms.Panel panelAlignLayout;
        // Arranges Label and RadioButtons.
        private System.Windows.Forms.TableLayoutPanel tblMainLayout;
        // Arranges the textbox and "%" Label.
        private System.Windows.Forms.TableLayoutPanel tblCustom;
        // Arranges Ok, Cancel buttons at the bottom of the dialog.
        private System.Windows.Forms.TableLayoutPanel tblOkCancel;

        /// <summary>
        ///Represents Zoom dialog.
        /// </summary>
        public Zoom(FarPoint.Win.Spread.RalraNo spread)
            : base()
        {
            // Assigned before anything else because GetZoomToFitZoomFactor reads _ralraNo.
            _ralraNo = spread;

            InitializeComponent();

            // Runs after InitializeComponent because the controls must exist. It replaces their
            // designer texts with localized strings; the preset percentage labels keep their
            // designer text.
            InitializeResources();

            _bInit = true;
            // Both flags are raised before any Checked or Text assignment, since those raise
            // CheckedChanged and TextChanged.
            _bInChange = true;

            // [3P]-45207: If zoom to fit has been set, display the zoom dlg with 
            // its option enabled.
            SheetView sheetView = spread.ActiveSheet as SheetView;
            if (sheetView != null && sheetView.Worksheet.Type == WorksheetType.ChartSheet)
            {
                // A chart sheet set to zoom to fit gets its percentage recomputed from the paper
                // fit and is shown under Custom rather than matched to a preset.
                if (sheetView.Worksheet.View.ZoomToFit)
                {
                    _current = GetZoomToFitZoomFactor();
                    radioButtonZoomCustom.Checked = true;
                }
                else
                {
                    // Converts the factor to a percentage, for example 0.75 → 75 → the 75% button,
                    // and 1.234 → 123 → Custom.
                    _current = Convert.ToInt32(Math.Round(spread.ZoomFactor * 100), System.Globalization.CultureInfo.InvariantCulture);

                    switch (_current)
                    {
                        case 200:
                            this.radioButtonZoom200.Checked = true;
                            break;
                        case 100:
                            this.radioButtonZoom100.Checked = true;
                            break;
                        case 75:
                            this.radioButtonZoom75.Checked = true;
                            break;
                        case 50:
                            this.radioButtonZoom50.Checked = true;
                            break;
                        case 25:
                            this.radioButtonZoom25.Checked = true;
                            break;
                        default:
                            this.radioButtonZoomCustom.Checked = true;
                            // Custom is selected here, so the text box is left editable for the
                            // user to type a value.
                            this.textBoxZoomCustom.ReadOnly = false;
                            break;
                    }
                }
            }
            else
            {
                // Same mapping as for chart sheets without zoom to fit.
                _current = Convert.ToInt32(Math.Round(spread.ZoomFactor * 100), System.Globalization.CultureInfo.InvariantCulture);

                switch (_current)
                {
                    case 200:
                        this.radioButtonZoom200.Checked = true;
                        break;
                    case 100:
                        this.radioButtonZoom100.Checked = true;
                        break;
                    case 75:
                        this.radioButtonZoom75.Checked = true;
                        break;
                    case 50:
                        this.radioButtonZoom50.Checked = true;
                        break;
                    case 25:
                        this.radioButtonZoom25.Checked = true;
                        break;
                    default:
                        this.radioButtonZoomCustom.Checked = true;
                        this.textBoxZoomCustom.ReadOnly = false;
                        break;
                }
            }

            // The text box always shows the current percentage, even when a preset is checked.
            textBoxZoomCustom.Text = _current.ToString();
            // The flags are cleared only after the text is set, so only later user edits reach the
            // handlers.
            _bInChange = false;
            _bInit = false;
        }

        /// <summary>
        /// minZoom is stored after this(spread) has run, so it only affects later validation and
        /// the OK click, not the initial selection.
        /// </summary>
        public Zoom(RalraNo spread, int minZoom): this(spread)
        {
            this._minZoom = minZoom;
        }

        private void InitializeResources()
        {
            System.Resources.ResourceManager rm = SpreadResources.ResourceStrings2;
			labelMagnification.Text = rm.GetString("Zoom.LabelMagnification.Text");
			radioButtonZoomFitSelection.Text = rm.GetString("Zoom.RadioButtonZoomFitSelection.Text");
			radioButtonZoomCustom.Text = rm.GetString("Zoom.RadioButtonZoomCustom.Text");
			buttonCancel.Text = rm.GetString("SymbolDialog.Cancel");
			buttonOK.Text = rm.GetString("SymbolDialog.OK");
			this.Text = rm.GetString("Zoom.Title");
        }

        /// <summary>
        /// Shared by all seven radio buttons. It fires for the button losing its check as well as
        /// the one gaining it, and reads whichever is checked now. Custom has no branch, so
        /// choosing it keeps _current and the text as they are.
        /// </summary>
        private void radioButtonZoom_CheckedChanged(object sender, System.EventArgs e)
        {
            if (_bInit)
                return;

            // Prevents the Text writes below from bouncing the selection back to Custom through
            // textBoxZoom_TextChanged.
            _bInChange = true;

            if (this.radioButtonZoom200.Checked)
            {
                _current = 200;
                this.textBoxZoomCustom.Text = _current.ToString();
            }
            else if (this.radioButtonZoom100.Checked)
            {
                _current = 100;
                this.textBoxZoomCustom.Text = _current.ToString();
            }
            else if (this.radioButtonZoom75.Checked)
            {
                _current = 75;
                this.textBoxZoomCustom.Text = _current.ToString();
            }
            else if (this.radioButtonZoom50.Checked)
            {
                _current = 50;
                this.textBoxZoomCustom.Text = _current.ToString();
            }
            else if (this.radioButtonZoom25.Checked)
            {
                _current = 25;
                this.textBoxZoomCustom.Text = _current.ToString();
            }
            else if (this.radioButtonZoomFitSelection.Checked)
            {
                // The fit value is recomputed from the current selection each time this option is
                // chosen.
                _current = GetZoomToFitZoomFactor();
                this.textBoxZoomCustom.Text = _current.ToString();
            }

            _bInChange = false;
        }

        /// <summary>
        /// This method recalculates the zoom factor for the zoom to selected option.
        /// </summary>
        /// <returns>
        /// The recalculated zoom factor to be used.
        /// </returns>
        private int GetZoomToFitZoomFactor()
        {
            // The start indices are discarded; only the percentage is needed here.
            int startRowIndex, startColumnIndex;
            return CalculateFitZoom(_ralraNo, out startRowIndex, out startColumnIndex);
        }

        /// <summary>
        /// This method recalculates the zoom factor for the zoom to selected option.
        /// </summary>
        /// <returns>
        /// The row index of the first selected cell or drawing object.
        /// </returns>
        /// <returns>
        /// The column index of the first selected cell or drawing object.
        /// </returns>
        /// <returns>
        /// The recalculated zoom factor to be used.
        /// </returns>
        internal static int CalculateFitZoom(RalraNo spread, out int argStartRowIndex, out int argStartColumnIndex)
        {
            // On chart sheets, returns the paper fit for viewport 0, and the start indices stay
            // -1. Otherwise it takes the bounding rows and columns of the selected drawings, or
            // the union of the cell selections, and scales the sheet zoom so that extent fits the
            // viewport. It returns 400 when there is no selection or the union has row or column
            // -1, and it clamps other results to 10..400.
            SpreadView rootWorkbook = spread.GetRootWorkbook();

            ISheet ws = spread.ActiveSheet.Worksheet;
            argStartRowIndex = -1;
            argStartColumnIndex = -1;

            if (ws.Type == WorksheetType.ChartSheet)
            {
                double zoom = global::ShapeResolver.PaperZoomFactor((Worksheet)ws, 
                                                              spread.AnnotationHandler.GetViewportWidth(rootWorkbook, 0), 
                                                              spread.AnnotationHandler.GetViewportHeight(rootWorkbook, 0));
                // Rounds halves away from zero, for example 0.625 → 62.5 → 63.
                return (int)Math.Round(zoom * 100, MidpointRounding.AwayFromZero);
            }

            // Horizontal scale passed to GetDistance for both measurements below.
            double sszoom = ((SpreadWorksheet2)ws).SheetView.ScaleDimensionX;
            int height = rootWorkbook.GetViewportHeight(0, true);
            int width = rootWorkbook.GetViewportWidth(0, true);
            int maxRowIndex,
                maxColumnIndex;

            // Pertain the selected cell or range
            DrawingObject[] selectedDrawings = ((Worksheet)ws).Drawing.SelectedDrawingObjects;
            // Selected drawings take precedence over the cell selection.
            if (selectedDrawings != null && selectedDrawings.Length > 0)
            {
                AnchorPoint minAnchor, maxAnchor;
                // minAnchor gives the top-left start and maxAnchor gives the far row and column of
                // all selected drawings.
                WorksheetDrawing.UnionAnchorPoints(selectedDrawings, out minAnchor, out maxAnchor);

                argStartRowIndex = minAnchor.Row;
                argStartColumnIndex = minAnchor.Column;
                maxRowIndex = maxAnchor.Row;
                maxColumnIndex = maxAnchor.Column;
            }
            else
            {
                Reference[] selections = ((Worksheet)ws).View.GetSelections(false);
                // With no selection there is nothing to fit, so the maximum percentage is
                // returned.
                if (selections.Length == 0)
                    return 400;

                Reference reference = selections[0];
                // Each further selection is passed to Union on the first reference.
                for (int i = 1; i < selections.Length; i++)
                {
                    reference.Union(selections[i]);
                }

                argStartRowIndex = reference.Row;
                argStartColumnIndex = reference.Column;
                // A -1 row or column returns 400 before any distance is measured.
                if (reference.Row == -1 || reference.Column == -1)
                    return 400;
                maxRowIndex = reference.Row2;
                maxColumnIndex = reference.Column2;
            }

            double hw = ((Worksheet)ws).LayoutManager.GetDistance(argStartRowIndex, maxRowIndex, sszoom, true);
            double ww = ((Worksheet)ws).LayoutManager.GetDistance(argStartColumnIndex, maxColumnIndex, sszoom, false);
            // The larger of the height and width ratios decides, so both dimensions fit. Example:
            // hw 600 over height 300 gives 2, ww 400 over width 800 gives 0.5, and a factor of 1.0
            // yields 1/2 = 0.5.
            double zoom2 = ((SpreadWorksheet2)ws).SheetView.ZoomFactor / Math.Max(hw / height, ww / width);
            // Continuing the example, 0.5 → 50. A value of 0.05 would become 5 and then be raised
            // to 10.
            return Math.Max(10, Math.Min(400, (int)Math.Round(zoom2 * 100)));
        }

        /// <summary>
        /// Checks only while the text box has focus. A preset uses its own value and Fit selection
        /// keeps _current; Custom parses the text. On failure the user sees a warning and focus
        /// stays in the text box.
        /// </summary>
        private void textBoxZoomCustom_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!this.textBoxZoomCustom.Focused)
            {
                return;
            }

            int value = _current;
            bool convert = true;

            if (this.radioButtonZoom200.Checked)
            {
                value = 200;
            }
            else if (this.radioButtonZoom100.Checked)
            {
                value = 100;
            }
            else if (this.radioButtonZoom75.Checked)
            {
                value = 75;
            }
            else if (this.radioButtonZoom50.Checked)
            {
                value = 50;
            }
            else if (this.radioButtonZoom25.Checked)
            {
                value = 25;
            }
            else if (this.radioButtonZoomCustom.Checked)
            {
                double newValue = 0;
                convert = Double.TryParse(this.textBoxZoomCustom.Text, out newValue);

                if (convert)
                    value = newValue < _minZoom || newValue > _maxZoom ? _minZoom - 1 : (int)newValue;
            }

            if (!convert || value < _minZoom || value > _maxZoom)
            {
                if (!convert)
                    MessageBox.Show(SpreadResources.ResourceStrings2.GetString("RalraNo.InputNumberRequired"), SpreadResources.ResourceStrings2.GetString("DesignerErrorTitle"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                else
                    MessageBox.Show(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.IntegerFromMinToMaxRequired"), _minZoom, _maxZoom), SpreadResources.ResourceStrings2.GetString("DesignerErrorTitle"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // Cancelling the Validating event keeps focus in the text box until the value is
                // fixed.
                e.Cancel = true;

                return;
            }
        }

        /// <summary>
        /// OK closes the dialog through its DialogResult unless this handler resets it. Presets set
        /// _current directly. Fit selection acts at once and returns, skipping the range check.
        /// Custom is parsed and range-checked the same way as in Validating.
        /// </summary>
        private void buttonOK_Click(object sender, System.EventArgs e)
        {
            ZoomScaleCommand cmd;

            Worksheet ws = _ralraNo.ActiveSheet.Worksheet;

            bool convert = true;
            if (this.radioButtonZoom200.Checked)
            {
                this._current = 200;
            }
            else if (this.radioButtonZoom100.Checked)
            {
                this._current = 100;
            }
            else if (this.radioButtonZoom75.Checked)
            {
                this._current = 75;
            }
            else if (this.radioButtonZoom50.Checked)
            {
                this._current = 50;
            }
            else if (this.radioButtonZoom25.Checked)
            {
                this._current = 25;
            }
            else if (this.radioButtonZoomFitSelection.Checked)
            {
                if (_ralraNo.ActiveSheet.Worksheet.Type == WorksheetType.ChartSheet)
                {
                    // A chart sheet gets a ZoomScaleCommand with scale 0 through the undo manager.
                    cmd = new ZoomScaleCommand(ws, 0);
                    this._ralraNo.UndoManager.Execute(cmd);
                    return;
                }
                else
                {
                    // [3P]-53079 - Fixed to add ZoomToSelectionsCommand to the undo manager so it can be undone later.
                    var action = SpreadView.BuiltInAction.CreateAction(SpreadView.BuiltInAction.Actions.ZoomToSelections, null);
                    // Other sheets run the built-in ZoomToSelections action through the undo
                    // manager, so it can be undone.
                    this._ralraNo.UndoManager.Perform(action);
                    return;
                }                
            }
            else if (this.radioButtonZoomCustom.Checked)
            {
                double newValue = 0;

                convert = Double.TryParse(this.textBoxZoomCustom.Text, out newValue);
                if (convert)
                {
                    if (_ralraNo.ActiveSheet.Worksheet.Type == WorksheetType.ChartSheet
                        && ws.View.ZoomToFit && _current == newValue)
                    {
                        return;
                    }
                    // Same sentinel as in Validating: any out-of-range value becomes _minZoom - 1
                    // and fails the check below.
                    _current = newValue < _minZoom || newValue > _maxZoom ? _minZoom - 1 : (int)newValue;
                }
            }

            if (!convert || _current < _minZoom || _current > _maxZoom)
            {
                if (!convert)
                    MessageBox.Show(SpreadResources.ResourceStrings2.GetString("RalraNo.InputNumberRequired"), SpreadResources.ResourceStrings2.GetString("DesignerErrorTitle"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                else
                    MessageBox.Show(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.IntegerFromMinToMaxRequired"), _minZoom, _maxZoom), SpreadResources.ResourceStrings2.GetString("DesignerErrorTitle"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // Cancels the close set up by buttonOK's DialogResult.OK, so the user can correct
                // the value.
                this.DialogResult = DialogResult.None;

                return;
            }

            if (_current < _minZoom)
                _current = _minZoom;
            if (_current > _maxZoom)
                _current = _maxZoom;

            // The validated percentage goes through the undo manager, so the zoom change can be
            // undone.
            cmd = new ZoomScaleCommand(ws, _current);
            
            this._ralraNo.UndoManager.Execute(cmd);
        }

        protected override void Dispose(bool disposing)
        {
            // Only the container is released here; the controls are left to base.Dispose.
            if (disposing)
            {
                if (_spreadZoomContainer != null)
                {
                    _spreadZoomContainer.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        // This method was edited to have support for high dpi.
        void InitializeComponent() 
        {
            // TableLayoutPanel: The main layout panel.
            this.tblMainLayout = new System.Windows.Forms.TableLayoutPanel();
            this.tblCustom = new System.Windows.Forms.TableLayoutPanel();
            this.tblOkCancel = new System.Windows.Forms.TableLayoutPanel();

            this.labelMagnification = new UnderlinedLabel();
            this.radioButtonZoom200 = new System.Windows.Forms.RadioButton();
            this.radioButtonZoom100 = new System.Windows.Forms.RadioButton();
            this.radioButtonZoom75 = new System.Windows.Forms.RadioButton();
            this.radioButtonZoom50 = new System.Windows.Forms.RadioButton();
            this.radioButtonZoom25 = new System.Windows.Forms.RadioButton();
            this.radioButtonZoomFitSelection = new System.Windows.Forms.RadioButton();
            this.radioButtonZoomCustom = new System.Windows.Forms.RadioButton();
            this.textBoxZoomCustom = new System.Windows.Forms.TextBox();
            this.lblCustom = new System.Windows.Forms.Label();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.tblMainLayout.SuspendLayout();
            this.tblOkCancel.SuspendLayout();
            this.tblCustom.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelMagnification
            // 
            this.labelMagnification.AutoSize = true;
            this.labelMagnification.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labelMagnification.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.labelMagnification.Name = "labelMagnification";
            this.labelMagnification.TabIndex = 0;
            this.labelMagnification.Text = "Magnification";
            this.labelMagnification.Margin = new Padding(0, 3, 3, 3);
            // 
            // radioButtonZoom200
            // 
            this.radioButtonZoom200.AutoSize = true;
            this.radioButtonZoom200.Margin = new Padding(12, 3, 3, 3);
            this.radioButtonZoom200.Name = "radioButtonZoom200";
            this.radioButtonZoom200.TabIndex = 1;
            this.radioButtonZoom200.Text = "20&0%";
            this.radioButtonZoom200.UseVisualStyleBackColor = true;
            this.radioButtonZoom200.CheckedChanged += this.radioButtonZoom_CheckedChanged;
            // 
            // radioButtonZoom100
            //
            this.radioButtonZoom100.AutoSize = true;
            this.radioButtonZoom100.Margin = new Padding(12, 3, 3, 3);
            this.radioButtonZoom100.Checked = true;
            this.radioButtonZoom100.Name = "radioButtonZoom100";
            this.radioButtonZoom100.TabIndex = 2;
            this.radioButtonZoom100.TabStop = true;
            this.radioButtonZoom100.Text = "&100%";
            this.radioButtonZoom100.UseVisualStyleBackColor = true;
            this.radioButtonZoom100.CheckedChanged += this.radioButtonZoom_CheckedChanged;
            // 
            // radioButtonZoom75
            // 
            this.radioButtonZoom75.AutoSize = true;
            this.radioButtonZoom75.Margin = new Padding(12, 3, 3, 3);
            this.radioButtonZoom75.Name = "radioButtonZoom75";
            this.radioButtonZoom75.TabIndex = 3;
            this.radioButtonZoom75.Text = "&75%";
            this.radioButtonZoom75.UseVisualStyleBackColor = true;
            this.radioButtonZoom75.CheckedChanged += this.radioButtonZoom_CheckedChanged;
            // 
            // radioButtonZoom50
            // 
            this.radioButtonZoom50.AutoSize = true;
            this.radioButtonZoom50.Margin = new Padding(12, 3, 3, 3);
            this.radioButtonZoom50.Name = "radioButtonZoom50";
            this.radioButtonZoom50.TabIndex = 4;
            this.radioButtonZoom50.Text = "&50%";
            this.radioButtonZoom50.UseVisualStyleBackColor = true;
            this.radioButtonZoom50.CheckedChanged += this.radioButtonZoom_CheckedChanged;
            // 
            // radioButtonZoom25
            // 
            this.radioButtonZoom25.AutoSize = true;
            this.radioButtonZoom25.Margin = new Padding(12, 3, 3, 3);
            this.radioButtonZoom25.Name = "radioButtonZoom25";
            this.radioButtonZoom25.TabIndex = 5;
            this.radioButtonZoom25.Text = "&25%";
            this.radioButtonZoom25.UseVisualStyleBackColor = true;
            this.radioButtonZoom25.CheckedChanged += this.radioButtonZoom_CheckedChanged;
            // 
            // radioButtonZoomFitSelection
            // 
            this.radioButtonZoomFitSelection.AutoSize = true;
            this.radioButtonZoomFitSelection.Margin = new Padding(12, 3, 3, 3);
            this.radioButtonZoomFitSelection.Name = "radioButtonZoomFitSelection";
            this.radioButtonZoomFitSelection.Size = new Size(81, 17);
            this.radioButtonZoomFitSelection.TabIndex = 6;
            this.radioButtonZoomFitSelection.Text = "Fit selection";
            this.radioButtonZoomFitSelection.UseVisualStyleBackColor = true;
            this.radioButtonZoomFitSelection.CheckedChanged += this.radioButtonZoom_CheckedChanged;
            // 
            // radioButtonZoomCustom
            // 
            this.radioButtonZoomCustom.AutoSize = true;
            this.radioButtonZoomCustom.Margin = new Padding(12, 3, 3, 3);
            this.radioButtonZoomCustom.Name = "radioButtonZoomCustom";
            this.radioButtonZoomCustom.TabIndex = 7;
            this.radioButtonZoomCustom.Text = "&Custom";
            this.radioButtonZoomCustom.UseVisualStyleBackColor = true;
            this.radioButtonZoomCustom.CheckedChanged += this.radioButtonZoom_CheckedChanged;
            // 
            // textBoxZoomCustom
            // 
            this.textBoxZoomCustom.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxZoomCustom.Name = "textBoxZoomCustom";
            this.textBoxZoomCustom.Width = 40;
            this.textBoxZoomCustom.TabIndex = 8;
            this.textBoxZoomCustom.Validating += this.textBoxZoomCustom_Validating;
            this.textBoxZoomCustom.TextChanged += this.textBoxZoom_TextChanged;
            // 
            // lblCustom
            //
            this.lblCustom.AutoSize = true;
            this.lblCustom.Name = "lblCustom";
            this.lblCustom.TabIndex = 9;
            this.lblCustom.Text = "%";
            this.lblCustom.Dock = DockStyle.Left;
            this.lblCustom.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // tblCustom
            // 
            this.tblCustom.ColumnCount = 2;
            this.tblCustom.ColumnStyles.Add(new ColumnStyle());
            this.tblCustom.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tblCustom.Controls.Add(this.textBoxZoomCustom, 0, 0);
            this.tblCustom.Controls.Add(this.lblCustom, 1, 0);
            this.tblCustom.Name = "tblCustom";
            this.tblCustom.RowCount = 1;
            this.tblCustom.RowStyles.Add(new RowStyle());
            this.tblCustom.Dock = DockStyle.Fill;
            this.tblCustom.AutoSize = true;
            this.tblCustom.Margin = new Padding(0);
            this.tblCustom.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = DialogResult.OK;
            this.buttonOK.Anchor = AnchorStyles.Right;
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.TabIndex = 10;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += this.buttonOK_Click;
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Anchor = AnchorStyles.Right;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.TabIndex = 11;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // panelAlignLayout
            // 
            this.panelAlignLayout = new System.Windows.Forms.Panel();
            this.panelAlignLayout.Size = new Size(3, 3);
            // 
            // tblMainLayout
            // 
            this.tblMainLayout.ColumnCount = 2;
            this.tblMainLayout.ColumnStyles.Add(new ColumnStyle());
            this.tblMainLayout.ColumnStyles.Add(new ColumnStyle());
            this.tblMainLayout.Controls.Add(this.labelMagnification, 0, 0);
            this.tblMainLayout.Controls.Add(this.radioButtonZoom200, 0, 1);
            this.tblMainLayout.Controls.Add(this.radioButtonZoom100, 0, 2);
            this.tblMainLayout.Controls.Add(this.radioButtonZoom75, 0, 3);
            this.tblMainLayout.Controls.Add(this.radioButtonZoom50, 0, 4);
            this.tblMainLayout.Controls.Add(this.radioButtonZoom25, 0, 5);
            this.tblMainLayout.RowCount = 9;
            this.tblMainLayout.Controls.Add(this.radioButtonZoomFitSelection, 0, 6);
            this.tblMainLayout.Controls.Add(this.radioButtonZoomCustom, 0, 7);
            this.tblMainLayout.Controls.Add(this.tblCustom, 1, 7);
            this.tblMainLayout.Controls.Add(this.tblOkCancel, 0, 8);
            this.tblMainLayout.Name = "tblMainLayout";
            this.tblMainLayout.RowStyles.Add(new RowStyle());
            this.tblMainLayout.RowStyles.Add(new RowStyle());
            this.tblMainLayout.RowStyles.Add(new RowStyle());
            this.tblMainLayout.RowStyles.Add(new RowStyle());
            this.tblMainLayout.RowStyles.Add(new RowStyle());
            this.tblMainLayout.RowStyles.Add(new RowStyle());
            this.tblMainLayout.RowStyles.Add(new RowStyle());
            this.tblMainLayout.RowStyles.Add(new RowStyle());
            this.tblMainLayout.RowStyles.Add(new RowStyle());
            this.tblMainLayout.AutoSize = true;
            this.tblMainLayout.TabStop = false;
            this.tblMainLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tblMainLayout.Dock = DockStyle.Fill;
            this.tblMainLayout.SetColumnSpan(this.labelMagnification, 2);
            this.tblMainLayout.SetColumnSpan(this.tblOkCancel, 2);

            // 
            // tblOkCancel
            // 
            this.tblOkCancel.ColumnCount = 3;
            this.tblOkCancel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tblOkCancel.ColumnStyles.Add(new ColumnStyle());
            this.tblOkCancel.ColumnStyles.Add(new ColumnStyle());
            this.tblOkCancel.Controls.Add(this.buttonCancel, 2, 0);
            this.tblOkCancel.Controls.Add(this.buttonOK, 1, 0);
            this.tblOkCancel.Controls.Add(this.panelAlignLayout);
            this.tblOkCancel.Name = "tblOkCancel";
            this.tblOkCancel.RowCount = 1;
            this.tblOkCancel.RowStyles.Add(new RowStyle());
            this.tblOkCancel.Dock = DockStyle.Fill;
            this.tblOkCancel.AutoSize = true;
            this.tblOkCancel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tblOkCancel.Margin = new Padding(0);
            this.tblOkCancel.TabStop = false;
            // 
            // Zoom
            // 
            this.Controls.Add(tblMainLayout);
            this.AcceptButton = this.buttonOK;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.CancelButton = this.buttonCancel;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Zoom";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Padding = new Padding(3);
            this.Text = "Zoom";

            this.tblOkCancel.ResumeLayout(false);
            this.tblOkCancel.PerformLayout();
            this.tblCustom.ResumeLayout(false);
            this.tblCustom.PerformLayout();
            this.tblMainLayout.ResumeLayout(false);
            this.tblMainLayout.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// A user edit selects Custom. Because the radio handler has no Custom branch, the typed
        /// text is kept. Writes made by the dialog itself are skipped through _bInChange.
        /// </summary>
        private void textBoxZoom_TextChanged(object sender, System.EventArgs e)
        {
            if (_bInChange)
                return;
            else
                this.radioButtonZoomCustom.Checked = true;
        }
    }
}
