/*
 * A modal dialog that moves a chart either to a sheet named in a text box or into another sheet
 * picked from a drop-down. The two-argument constructor stores the spread and chart and fills the
 * drop-down, OnShown proposes a new chart-sheet name and picks the starting option, and
 * btnOK_Click validates the choice before running the move. The move runs as a chart command when
 * the enhanced shape engine is on and the chart has a wrapped chart, and as an undo action
 * otherwise. The radio, text-box and combo handlers keep the checked option in step with whichever
 * input the user touches.
 */
using GrapeCity.Spreadsheet.Commands;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using FarPoint.Win.DPISupporting;

namespace FarPoint.Win.Spread.Chart
{
    public class MoveChart : Form
    {

        /// <summary>
        /// Set only by the two-argument constructor; OnShown and btnOK_Click dereference both
        /// fields, so the dialog must be built through that constructor.
        /// </summary>
        private RalraNo _spread;
        private SpreadChart _chart;


        public MoveChart()
        {
            InitializeComponent();
            InitializeResources();
        }

        /// <summary>
        /// Reloads both picture-box images from embedded resources at the horizontal scale factor,
        /// disposing the old image first so each rescale does not leave a bitmap behind.
        /// </summary>
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            var asm = typeof(MoveChart).Assembly;
            if (_chartMoveNewSheet != null)
            {
                if (_chartMoveNewSheet.Image != null)
                    _chartMoveNewSheet.Image.Dispose();
                _chartMoveNewSheet.Image = DPIUtils.GetImage(asm,
                    "FarPoint.Win.Spread.SpreadResources.Chart.MoveChart.ChartMoveNewSheet.gif", factor.Width);
            }

            if (_chartMoveCurrentSheet != null)
            {
                if (_chartMoveCurrentSheet.Image != null)
                    _chartMoveCurrentSheet.Image.Dispose();
                _chartMoveCurrentSheet.Image = DPIUtils.GetImage(asm,
                    "FarPoint.Win.Spread.SpreadResources.Chart.MoveChart.ChartMoveCurrentSheet.gif", factor.Width);
            }
            base.ScaleControl(factor, specified);
        }

        /// <summary>
        /// Replaces the designer's default texts with strings from the resource set, so any text
        /// set in InitializeComponent is overwritten here.
        /// </summary>
        private void InitializeResources()
        {
            ResourceManager resources = SpreadResources.ResourceStrings2;
            Text = resources.GetString("MoveChart.Title");
            labelMoveChart.Text = resources.GetString("Label.MoveChartText");
            radioButtonNewSheet.Text = resources.GetString("RadioButton.NewSheet");
            radioButtonObject.Text = resources.GetString("RadioButton.Object");
            btnOK.Text = resources.GetString("Button.OK");
            btnCancel.Text = resources.GetString("Button.Cancel");

            // Moves each input 20 pixels right and narrows it by 20, so its right edge stays put:
            // the text box goes from x 177 width 254 to x 197 width 234, still ending at 431.
            textBoxNewSheet.Left += 20;
            textBoxNewSheet.Width -= 20;
            comboBoxObjectIn.Left += 20;
            comboBoxObjectIn.Width -= 20;
        }

        public MoveChart(RalraNo spread, SpreadChart chart)
            : this()
        {
            _spread = spread;
            _chart = chart;

            // Lists every sheet except the one hosting the chart, keeping only those for which
            // ContainsSheet returns true.
            int sheetCount = spread.Sheets.Count;
            int availableTargetSheetsCount = 0;
            SheetView hostSheet = chart.SheetView;
            for (int i = 0; i < sheetCount; i++)
            {
                SheetView sheet = spread.Sheets[i];
                if (sheet != hostSheet
                    && spread.ContainsSheet(sheet))
                {
                    comboBoxObjectIn.Items.Add(sheet.SheetName);
                    availableTargetSheetsCount++;
                }
            }
            // Selecting the first entry raises SelectedIndexChanged, which checks the object
            // option; OnShown later sets the final choice.
            if (availableTargetSheetsCount > 0)
                comboBoxObjectIn.SelectedIndex = 0;
        }

        protected override void OnShown(System.EventArgs e)
        {
            // Setting the text raises TextChanged, which checks the new-sheet option, so the
            // option decision below must come after this assignment or it would be overridden.
            var generateNewSheetName = GrapeCity.Spreadsheet.UI.UIHelper.GenerateNewSheetName(_spread.Workbook,
                GrapeCity.Spreadsheet.WorksheetType.ChartSheet);
            textBoxNewSheet.Text = generateNewSheetName;
            textBoxNewSheet.SelectionLength = 0;
            
            bool hostChartSheet = _chart.SheetView.Worksheet.Type == GrapeCity.Spreadsheet.WorksheetType.ChartSheet;
            // True when the constructor found no other sheet to move into; both object controls
            // are then disabled.
            bool nothingToObject = comboBoxObjectIn.Items.Count == 0;
            // A chart hosted on a chart sheet, or one with no other target sheet, defaults to the
            // new-sheet option.
            if (hostChartSheet
                || nothingToObject)
            {
                radioButtonNewSheet.Checked = true;
                if (nothingToObject)
                    radioButtonObject.Enabled = comboBoxObjectIn.Enabled = false;
            }
            else radioButtonObject.Checked = true;
            base.OnShown(e);
        }

        /// <summary>
        /// Returns without closing the dialog whenever a check fails, leaving the user to correct
        /// the input; DialogResult is set only after the move has been issued.
        /// </summary>
        private void btnOK_Click(object sender, System.EventArgs e)
        {
            RalraNo spread = _spread;
            SpreadChart chart = _chart;
            bool useNewSheet = false;
            int targetSheetIndex = -1;
            string targetSheetName = null;

            ResourceManager resources = SpreadResources.ResourceStrings2;
            if (radioButtonNewSheet.Checked)
            {
                string sheetName = textBoxNewSheet.Text;

                if (string.IsNullOrWhiteSpace(sheetName))
                {
                    MessageBox.Show(resources.GetString("MoveChart.SheetNameCannotBeNull"), _spread.MessageBoxCaption,
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    textBoxNewSheet.Focus();
                    return;
                }

                // A name that matches an existing sheet is not created anew: the chart's own sheet
                // is rejected, and any other sheet becomes an existing-sheet target once the user
                // answers Yes.
                if (spread.Sheets.Find(sheetName) != null)
                {
                    SheetView sheet = spread.Sheets[sheetName];
                    if (chart.SheetView == sheet)
                    {
                        MessageBox.Show(resources.GetString("MoveChart.MoveToTheSameSheet"), _spread.MessageBoxCaption,
                            MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        textBoxNewSheet.Focus();
                        return;
                    }
                    else
                    {
                        if (MessageBox.Show(resources.GetString("MoveChart.MoveToExistedSheet"), _spread.MessageBoxCaption,
                            MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.Yes)
                        {
                            targetSheetName = sheetName;
                            targetSheetIndex = spread.Sheets.IndexOf(sheet);
                            useNewSheet = false;
                        }
                        else
                        {
                            textBoxNewSheet.Focus();
                            return;
                        }
                    }
                }
                else
                {
                    try
                    {
                        // Creating a sheet is refused when CheckProtectedStructure throws; its
                        // message is shown as is.
                        spread.CheckProtectedStructure();
                    }
                    catch (System.Exception ex)
                    {
                        MessageBox.Show(ex.Message, _spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }
                    targetSheetName = sheetName;
                    // A new sheet gets index 0 and the typed name; only the undo-action path
                    // receives the index.
                    targetSheetIndex = 0;
                    useNewSheet = true;
                }
            }
            else
            {
                // The combo is a drop-down list, so the selected item is always one of the sheet
                // names added by the constructor.
                targetSheetName = (string)comboBoxObjectIn.SelectedItem;
                targetSheetIndex = spread.Sheets.IndexOf(spread.Sheets[targetSheetName]);
                useNewSheet = false;
            }

            // Both the feature flag and a wrapped chart are needed for the command path; otherwise
            // the move falls back to SpreadChartUndoAction.
            bool enhancedShapeEngine = spread.Features.EnhancedShapeEngine
                && chart._WrappedChart != null;

            if (enhancedShapeEngine)
            {
                if (!useNewSheet)
                {
                    SheetView targetView = spread.Sheets[targetSheetName];
                    GrapeCity.Spreadsheet.ISheet targetSheet = targetView.Worksheet;
                    bool movingToChartSheet = false;
                    bool knownSheetType = true;
                    // Sheet types other than chart sheet and worksheet skip both the lock check
                    // and the compatibility check below.
                    switch (targetSheet.Type)
                    {
                        case GrapeCity.Spreadsheet.WorksheetType.ChartSheet:
                            movingToChartSheet = true;
                            break;
                        case GrapeCity.Spreadsheet.WorksheetType.Worksheet:
                            movingToChartSheet = false;
                            break;
                        default:
                            knownSheetType = false;
                            break;
                    }

                    if (knownSheetType)
                    {
                        // The target must allow object edits under its protection settings.
                        if (!SpreadView.IsSheetUnlockedFor((GrapeCity.Spreadsheet.Worksheet)targetSheet, GrapeCity.Spreadsheet.WorksheetLocks.Objects))
                        {
                            MessageBox.Show(resources.GetString("ProtectedSheet.ExecuteDisallowCommand"), spread.MessageBoxCaption,
                                MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            return;
                        }
                        else if (movingToChartSheet && !SpreadChart.IsChartOfCompatibleType(chart, targetView.Charts[0]))
                        {
                            MessageBox.Show(resources.GetString("MoveChart.MoveToIncompatibleChart"), spread.MessageBoxCaption,
                                MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            return;
                        }
                    }
                }

                // Runs through the active view's command execution, passing only the target name
                // and the new-sheet flag.
                spread.ActiveView.ExecuteCommand(new ChartActionsCommand(chart.SheetView.Worksheet, chart._WrappedChart,
                    targetSheetName, useNewSheet));
            }
            else
                spread.UndoManager.PerformUndoAction(new SpreadChartUndoAction(chart,
                    targetSheetName, targetSheetIndex, useNewSheet));
            DialogResult = DialogResult.OK;
        }

        private void radioButtonNewSheet_CheckedChanged(object sender, System.EventArgs e)
        {
            // The Focused check keeps focus from being pulled back while the user is already
            // typing; SelectAll makes the next keystroke replace the proposed name.
            if (!textBoxNewSheet.Focused
                && radioButtonNewSheet.Checked)
            {
                textBoxNewSheet.Focus();
                textBoxNewSheet.SelectAll();
            }
        }

        private void textBoxNewSheet_TextChanged(object sender, System.EventArgs e)
        {
            // Editing the name, including the assignment in OnShown, switches to the new-sheet
            // option.
            radioButtonNewSheet.Checked = true;
        }

        private void radioButtonObject_CheckedChanged(object sender, System.EventArgs e)
        {
            // Moves focus to the drop-down only when the object option becomes checked and focus
            // is elsewhere.
            if (!comboBoxObjectIn.Focused
                && radioButtonObject.Checked)
                comboBoxObjectIn.Focus();
        }

        private void comboBoxObjectIn_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Picking a sheet, including the constructor's selection of index 0, switches to the
            // object option.
            radioButtonObject.Checked = true;
        }

        protected override void Dispose(bool disposing)
        {
            // Also disposes the form font created in InitializeComponent.
            if (disposing && (components != null))
            {
                Font.Dispose();
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout; Enter is mapped to OK and Escape to Cancel, and Cancel closes the
        /// dialog through its DialogResult without a handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.Font = new Font("Meiryo UI", 9.0f);

            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MoveChart));
            this.labelMoveChart = new System.Windows.Forms.Label();
            this.radioButtonNewSheet = new System.Windows.Forms.RadioButton();
            this.radioButtonObject = new System.Windows.Forms.RadioButton();
            this.textBoxNewSheet = new System.Windows.Forms.TextBox();
            this.comboBoxObjectIn = new System.Windows.Forms.ComboBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this._chartMoveNewSheet = new System.Windows.Forms.PictureBox();
            this._chartMoveCurrentSheet = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this._chartMoveNewSheet)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._chartMoveCurrentSheet)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.labelMoveChart.AutoSize = true;
            this.labelMoveChart.Location = new System.Drawing.Point(12, 9);
            this.labelMoveChart.Name = "label1";
            this.labelMoveChart.Size = new System.Drawing.Size(231, 13);
            this.labelMoveChart.TabIndex = 0;
            this.labelMoveChart.Text = "Choose where you want the chart to be placed:";
            // 
            // radioButtonNewSheet
            // 
            this.radioButtonNewSheet.AutoSize = true;
            this.radioButtonNewSheet.Location = new System.Drawing.Point(86, 38);
            this.radioButtonNewSheet.Name = "UseNewSheet";
            this.radioButtonNewSheet.Size = new System.Drawing.Size(79, 17);
            this.radioButtonNewSheet.TabIndex = 1;
            this.radioButtonNewSheet.TabStop = true;
            this.radioButtonNewSheet.Text = "New &sheet:";
            this.radioButtonNewSheet.UseVisualStyleBackColor = true;
            this.radioButtonNewSheet.CheckedChanged += new System.EventHandler(this.radioButtonNewSheet_CheckedChanged);
            // 
            // radioButtonObject
            // 
            this.radioButtonObject.AutoSize = true;
            this.radioButtonObject.Location = new System.Drawing.Point(86, 84);
            this.radioButtonObject.Name = "UseObjectIn";
            this.radioButtonObject.Size = new System.Drawing.Size(70, 17);
            this.radioButtonObject.TabIndex = 3;
            this.radioButtonObject.TabStop = true;
            this.radioButtonObject.Text = "&Object in:";
            this.radioButtonObject.UseVisualStyleBackColor = true;
            this.radioButtonObject.CheckedChanged += new System.EventHandler(this.radioButtonObject_CheckedChanged);
            // 
            // textBoxNewSheet
            // 
            this.textBoxNewSheet.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right));
            this.textBoxNewSheet.Location = new System.Drawing.Point(177, 37);
            this.textBoxNewSheet.Name = "NewSheet";
            this.textBoxNewSheet.Size = new System.Drawing.Size(254, 20);
            this.textBoxNewSheet.TabIndex = 2;
            this.textBoxNewSheet.TextChanged += new System.EventHandler(this.textBoxNewSheet_TextChanged);
            // 
            // comboBoxObjectIn
            // 
            this.comboBoxObjectIn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right));
            this.comboBoxObjectIn.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxObjectIn.FormattingEnabled = true;
            this.comboBoxObjectIn.Location = new System.Drawing.Point(177, 83);
            this.comboBoxObjectIn.Name = "ObjectIn";
            this.comboBoxObjectIn.Size = new System.Drawing.Size(254, 21);
            this.comboBoxObjectIn.TabIndex = 4;
            this.comboBoxObjectIn.SelectedIndexChanged += new System.EventHandler(this.comboBoxObjectIn_SelectedIndexChanged);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(356, 128);
            this.btnCancel.Name = "BtnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(275, 128);
            this.btnOK.Name = "BtnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 5;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // _chartMoveNewSheet
            // 
            this._chartMoveNewSheet.Location = new System.Drawing.Point(30, 31);
            this._chartMoveNewSheet.Name = "pictureBox1";
            this._chartMoveNewSheet.Size = new System.Drawing.Size(40, 35);
            this._chartMoveNewSheet.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this._chartMoveNewSheet.TabIndex = 7;
            this._chartMoveNewSheet.TabStop = false;
            // 
            // _chartMoveCurrentSheet
            // 
            this._chartMoveCurrentSheet.Location = new System.Drawing.Point(30, 75);
            this._chartMoveCurrentSheet.Name = "pictureBox2";
            this._chartMoveCurrentSheet.Size = new System.Drawing.Size(40, 35);
            this._chartMoveCurrentSheet.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this._chartMoveCurrentSheet.TabIndex = 8;
            this._chartMoveCurrentSheet.TabStop = false;
            // 
            // MoveChart
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(438, 158);
            this.Controls.Add(this._chartMoveCurrentSheet);
            this.Controls.Add(this._chartMoveNewSheet);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.comboBoxObjectIn);
            this.Controls.Add(this.textBoxNewSheet);
            this.Controls.Add(this.radioButtonObject);
            this.Controls.Add(this.radioButtonNewSheet);
            this.Controls.Add(this.labelMoveChart);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MoveChart";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Move Chart";
            ((System.ComponentModel.ISupportInitialize)(this._chartMoveNewSheet)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._chartMoveCurrentSheet)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Container disposed together with the form in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Label labelMoveChart;
        private System.Windows.Forms.RadioButton radioButtonNewSheet;
        private System.Windows.Forms.RadioButton radioButtonObject;
        private System.Windows.Forms.TextBox textBoxNewSheet;
        private System.Windows.Forms.ComboBox comboBoxObjectIn;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        /// <summary>
        /// Neither picture box gets an image in InitializeComponent; both receive theirs in
        /// ScaleControl.
        /// </summary>
        private System.Windows.Forms.PictureBox _chartMoveNewSheet;
        private System.Windows.Forms.PictureBox _chartMoveCurrentSheet;
    }
}
