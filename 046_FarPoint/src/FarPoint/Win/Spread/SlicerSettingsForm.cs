/*
 * Edits an existing slicer's name, caption, header visibility, item sort order and cross-filter
 * setting, or the same settings without the name for several slicers at once. Load first lays out
 * the controls to fit their localized sizes, then fills them from the first slicer. OK runs
 * applyChanges, which validates the name, maps the check boxes to a SlicerCrossFilterType and
 * executes one SlicerActionsCommand on the active view's undo manager. A failed validation leaves
 * the form open with a warning. _slicers is non-null only in multi-slicer mode, and that decides
 * both what Load shows and whether a name is applied.
 */
using GrapeCity.Spreadsheet.Slicers;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using GrapeCity.Spreadsheet;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Represents the form to edit slicer.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public class SlicerSettingsForm : Form
    {
        /// <summary>
        /// Slicer whose current values fill the form; in multi-slicer mode it is the first array
        /// element.
        /// </summary>
        private ISlicer _slicer;
        /// <summary>
        /// Set only when more than one slicer is passed; null marks single-slicer mode throughout
        /// the form.
        /// </summary>
        private ISlicer[] _slicers;
        /// <summary>
        /// Used to check name uniqueness across all slicer caches and, cast to SpreadWorkbookImpl,
        /// to reach the spread control.
        /// </summary>
        private IWorkbook _book;
        private IContainer components;
        private Label lblSourceName;
        private Label lblSourceNameValue;
        private Label lblNameFormula;
        private Label lblNameFormulaValue;
        private Label lblName;
        private TextBox txtName;
        private Label lblHeader;
        private Label spliter1;
        private CheckBox ckbDisplayHeader;
        private Label lblCaption;
        private TextBox txtCaption;
        private Label lblItemSorting;
        private Label spliter2;
        private RadioButton radAscending;
        private RadioButton radDescending;
        private CheckBox ckbUseCustomList;
        private Button btnCancel;
        private Button btnOk;
        private CheckBox ckbHideItems;
        private CheckBox ckbVisuallyIndicateItems;
        private CheckBox ckbShowItems;
        /// <summary>
        /// Kept as a field, separate from the designer's local manager, so btnOk_Click can read the
        /// warning text after initialization.
        /// </summary>
        private System.ComponentModel.ComponentResourceManager _resource = new ComponentResourceManager(typeof(SlicerSettingsForm));

       /// <summary>
        /// Initializes a new instance of SlicerSettingsForm class.
        /// </summary>
       /// <param name="slicer">Slicer object which want to edit.</param>
       /// <param name="workbook">Workbook object which include the slicer to edit.</param>
        public SlicerSettingsForm(ISlicer slicer, IWorkbook workbook)
        {
            InitializeComponent();

            this._slicer = slicer;
            this._book = workbook;
        }

        /// <summary>
        /// Initializes a new instance of SlicerSettingsForm class.
        /// </summary>
       /// <param name="slicers">array of slicer object which want to edit.</param>
       /// <param name="workbook">Workbook object which include the slicer to edit.</param> 
        public SlicerSettingsForm(ISlicer[] slicers, IWorkbook workbook)
        {
            InitializeComponent();

            // An empty array throws here; a one-element array behaves exactly like the
            // single-slicer constructor.
            this._slicer = slicers[0];
            if(slicers.Length>1)
                this._slicers = slicers;
            this._book = workbook;
        }
        private bool applyChanges()
        {
            // name stays null unless a new, valid name was typed in single-slicer mode, and that
            // null is what reaches the command.
            string name = null, caption=null;
            // Chosen from the check boxes in priority order. An enabled, checked show box gives
            // HideButtonsWithNoData; otherwise an enabled, checked visual-indicate box gives
            // ShowItemsWithNoData; otherwise a checked hide box gives ShowItemsWithDateLast;
            // otherwise None.
            SlicerCrossFilterType crossFilterType;
            bool displayHeader;
            SlicerSort sortItems;


            // applying the name
            if (_slicers == null)
            {

                // An empty name fails validation, which keeps the dialog open.
                if (String.IsNullOrEmpty(this.txtName.Text))
                    return false;

                // Unchanged text skips the uniqueness check, so a slicer can keep its own name.
                if (this.txtName.Text != _slicer.Name)
                {
                    for (int i = 0; i < _book.SlicerCaches.Count; i++)
                    {
                        // Case-insensitive match against every slicer in every cache: renaming to
                        // "SLICER_1" fails if "Slicer_1" exists anywhere in the workbook.
                        if (_book.SlicerCaches[i].Slicers.Exists(s => string.Equals(s.Name, this.txtName.Text, StringComparison.OrdinalIgnoreCase)))
                            return false;
                    }

                    name = this.txtName.Text;
                }
            }
               
            //Applying the cross filter property
            if (this.ckbShowItems.Enabled && this.ckbShowItems.Checked)
                crossFilterType = SlicerCrossFilterType.HideButtonsWithNoData;
            else if (this.ckbVisuallyIndicateItems.Enabled && this.ckbVisuallyIndicateItems.Checked)
                crossFilterType = SlicerCrossFilterType.ShowItemsWithNoData;
            else if (this.ckbHideItems.Checked)
                crossFilterType = SlicerCrossFilterType.ShowItemsWithDateLast;
            else
                crossFilterType = SlicerCrossFilterType.None;
            
            //Applying the Caption
            caption = this.txtCaption.Text;

            //applying the DislpayHeader
            displayHeader = this.ckbDisplayHeader.Checked;

            //applying the sort order
            if (this.radDescending.Checked)
                sortItems = SlicerSort.Descending;
            else
                sortItems = SlicerSort.Ascending;


            // The edit is recorded on ActiveView2's undo manager; the cast requires the workbook
            // to be a SpreadWorkbookImpl.
            var ss= ((SpreadWorkbookImpl)this._book).spreadControl.ActiveView2;

            // One command carries every edited slicer (a lone slicer is wrapped in a one-element
            // array) with the same name, caption, filter type, header flag and sort order.
            ss.UndoManager.Execute(new  GrapeCity.Spreadsheet.Commands.SlicerActionsCommand(this._slicers == null ? new ISlicer[] { this._slicer } : this._slicers,name,caption,crossFilterType,displayHeader,sortItems));

            // Returns false only from the name checks; every other setting is always applied.
            return true;


        }
        private void label1_Click(object sender, EventArgs e)
        {

        }

        private void SlicerSettingsForm_Load(object sender, EventArgs e)
        {
            //handling the UI automatic adjustment.
            const int leftMargin = 7;
            // Minimum gap between a label and the control beside it, and between the sort options
            // and the filter check boxes.
            const int horzmargin = 10;
            
            // adjust the clientArea width
            var width = ClientRectangle.Width;
            // delta measures how far a sort option's right edge reaches past the left edge of the
            // filter check box in the same row; a positive value means they overlap.
            var delta = Math.Min(this.radAscending.Location.X + this.radAscending.Width - this.ckbHideItems.Location.X, this.radDescending.Location.X + this.radDescending.Width - this.ckbVisuallyIndicateItems.Location.X);
            // The hidden custom-list box still counts here, because it is hidden only after this
            // measurement.
            delta = Math.Max(delta, this.ckbUseCustomList.Location.X + this.ckbUseCustomList.Width - this.ckbShowItems.Location.X);

            this.ckbUseCustomList.Visible = false;
            // Example: an overlap of 5 moves all three check boxes 15 pixels right, leaving a
            // 10-pixel gap.
            if (delta > 0)
            {
                this.ckbHideItems.Location = new Point(this.ckbHideItems.Location.X + delta + horzmargin, this.ckbHideItems.Location.Y);
                this.ckbVisuallyIndicateItems.Location = new Point(this.ckbVisuallyIndicateItems.Location.X + delta + horzmargin, this.ckbVisuallyIndicateItems.Location.Y);
                this.ckbShowItems.Location = new Point(this.ckbShowItems.Location.X + delta + horzmargin, this.ckbShowItems.Location.Y);
            }
            else if (Math.Abs(delta) < horzmargin)
            {
                // A gap under 10 pixels is widened by shifting right by -delta + 10: a 4-pixel gap
                // (delta -4) moves the check boxes 14 pixels right.
                this.ckbHideItems.Location = new Point(this.ckbHideItems.Location.X - delta + horzmargin, this.ckbHideItems.Location.Y);
                this.ckbVisuallyIndicateItems.Location = new Point(this.ckbVisuallyIndicateItems.Location.X - delta + horzmargin, this.ckbVisuallyIndicateItems.Location.Y);
                this.ckbShowItems.Location = new Point(this.ckbShowItems.Location.X - delta + horzmargin, this.ckbShowItems.Location.Y);
            }

            // Rightmost edge among the three filter check boxes, measured after shifting.
            var x1 = Math.Max(this.ckbHideItems.Location.X + this.ckbHideItems.Width, this.ckbVisuallyIndicateItems.Location.X + this.ckbVisuallyIndicateItems.Width);
            x1 = Math.Max(x1, this.ckbShowItems.Location.X + this.ckbShowItems.Width);

            // Example: with a client width of 300 and x1 of 320, the form grows by 27 pixels, and
            // the local width becomes 327 for the splitter sums below.
            if (x1 > width)
            {
                Width += x1 - width + leftMargin;
                width += x1 - width + leftMargin;
            }

            //Adjust the Captin location
            this.lblCaption.Location = new Point(2 * leftMargin, this.lblCaption.Location.Y);

            //Adjust the Name Formula location
            this.lblName.Location = new Point(leftMargin, this.lblName.Location.Y);
            this.lblNameFormula.Location = new Point(leftMargin, this.lblNameFormula.Location.Y);

            //Adjust the Item sorting text postion
            this.lblItemSorting.Location = new Point(leftMargin, this.lblItemSorting.Location.Y);

            //Adjust the lbl Naming location
            this.lblSourceName.Location = new Point(leftMargin, this.lblSourceName.Location.Y);
            
            //Adjust the text box position
            this.ckbDisplayHeader.Location = new Point(2 * leftMargin, this.ckbDisplayHeader.Location.Y);
            this.txtCaption.Location = new Point(2 * leftMargin, this.txtCaption.Location.Y);

            //adjust the below position
            this.lblSourceNameValue.Location = new Point(leftMargin + this.lblSourceName.Width + horzmargin, this.lblSourceNameValue.Location.Y);
            // Value controls start 10 pixels past their label's measured width, so they follow the
            // length of the localized labels.
            this.lblNameFormulaValue.Location = new Point(leftMargin+this.lblNameFormula.Width + horzmargin, this.lblNameFormulaValue.Location.Y);
            this.txtName.Location = new Point(leftMargin + this.lblName.Width + horzmargin, this.txtName.Location.Y);
            // This overrides the left-margin position set for txtCaption a few lines above.
            this.txtCaption.Location = new Point(leftMargin + this.lblCaption.Width + horzmargin, this.txtCaption.Location.Y);


            //Adjust the Spliter
            this.lblHeader.Location = new Point(leftMargin, this.lblHeader.Location.Y);
            // The splitter fills the rest of its row: with width 327 and a 50-pixel label, 327 -
            // 14 - 50 - 10 = 253, starting at x = 67.
            this.spliter1.Width = width - 2 * leftMargin - this.lblHeader.Width - horzmargin;
            this.spliter1.Location = new Point(leftMargin + this.lblHeader.Width + horzmargin, this.spliter1.Location.Y);

            this.lblItemSorting.Location = new Point(leftMargin, this.lblItemSorting.Location.Y);
            this.spliter2.Width = width - 2 * leftMargin - this.lblItemSorting.Width - horzmargin;
            this.spliter2.Location = new Point(leftMargin + this.lblItemSorting.Width + horzmargin, this.spliter2.Location.Y);

            // In multi-slicer mode the name is never applied, so its controls are disabled, and
            // the source and formula value labels keep their designer text.
            if (_slicers != null)
            {
                this.txtName.Enabled = false;
                this.lblNameFormula.Enabled = false;
                this.lblName.Enabled = false;
                this.lblSourceName.Enabled = false;
            }
            else
            {
                this.lblNameFormulaValue.Text = _slicer.SlicerCache.Name;
                this.lblSourceNameValue.Text = _slicer.SlicerCache.SourceName;

            }
            // All remaining fields come from the first slicer, even when several slicers are
            // edited.
            this.txtCaption.Text = _slicer.Caption;
            this.txtName.Text = _slicer.Name;
            this.ckbDisplayHeader.Checked = _slicer.DisplayHeader;

            // Any value other than Descending shows as Ascending, which matches how applyChanges
            // maps the radio buttons back.
            if (_slicer.SlicerCache.SortItems == SlicerSort.Descending)
                this.radDescending.Checked = true;
            else
                this.radAscending.Checked = true;

            // Each case sets the check boxes so that applyChanges maps them back to the same type.
            // The CheckedChanged handlers also toggle Enabled as values change: for None, clearing
            // the visual box disables the show box, and for ShowItemsWithDateLast, checking the
            // hide box disables the other two.
            switch(_slicer.SlicerCache.CrossFilterType)
            {
                case SlicerCrossFilterType.None:
                    this.ckbShowItems.Checked = false;
                    this.ckbVisuallyIndicateItems.Checked = false;
                    this.ckbHideItems.Checked = false;
                    break;
                case SlicerCrossFilterType.HideButtonsWithNoData:
                    this.ckbShowItems.Checked = true;
                    this.ckbVisuallyIndicateItems.Checked = true;
                    this.ckbHideItems.Checked = false;
                    break;
                case SlicerCrossFilterType.ShowItemsWithNoData:
                    this.ckbShowItems.Checked = false;
                    this.ckbVisuallyIndicateItems.Checked = true;
                    this.ckbHideItems.Checked = false;
                    break;
                case SlicerCrossFilterType.ShowItemsWithDateLast:
                    this.ckbShowItems.Checked = true;
                    this.ckbVisuallyIndicateItems.Checked = true;
                    this.ckbHideItems.Checked = true;
                    break;
                default:
                    break;
            }



        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            if(applyChanges())
            {
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            else
            {
                
                // Validation failed, so the form stays open for the user to correct the name.
                MessageBox.Show(_resource.GetString("SlicerSettings.Invalid.Message"), ((SpreadWorkbookImpl)_book).spreadControl.MessageBoxCaption, MessageBoxButtons.OK,MessageBoxIcon.Warning);

            }
        }

        /// <summary>
        /// A checked hide box disables the other two, so applyChanges falls through to
        /// ShowItemsWithDateLast.
        /// </summary>
        private void ckbHideItems_CheckedChanged(object sender, EventArgs e)
        {
            if (this.ckbHideItems.Checked)
            {
                this.ckbVisuallyIndicateItems.Enabled = false;
                this.ckbShowItems.Enabled = false;
            }
            else
            {
                this.ckbVisuallyIndicateItems.Enabled = true;
                this.ckbShowItems.Enabled = true;
            }
        }

        /// <summary>
        /// The show option applies only on top of visual indication; unchecking the visual box
        /// disables it, and applyChanges then ignores its checked state.
        /// </summary>
        private void ckbVisuallyIndicateItems_CheckedChanged(object sender, EventArgs e)
        {
            if (this.ckbVisuallyIndicateItems.Checked)
                this.ckbShowItems.Enabled = true;
            else
                this.ckbShowItems.Enabled = false;
        }

        private void ckbShowItems_CheckedChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SlicerSettingsForm));
            this.lblSourceName = new System.Windows.Forms.Label();
            this.lblSourceNameValue = new System.Windows.Forms.Label();
            this.lblNameFormula = new System.Windows.Forms.Label();
            this.lblNameFormulaValue = new System.Windows.Forms.Label();
            this.lblName = new System.Windows.Forms.Label();
            this.txtName = new System.Windows.Forms.TextBox();
            this.lblHeader = new System.Windows.Forms.Label();
            this.spliter1 = new System.Windows.Forms.Label();
            this.ckbDisplayHeader = new System.Windows.Forms.CheckBox();
            this.lblCaption = new System.Windows.Forms.Label();
            this.txtCaption = new System.Windows.Forms.TextBox();
            this.lblItemSorting = new System.Windows.Forms.Label();
            this.spliter2 = new System.Windows.Forms.Label();
            this.radAscending = new System.Windows.Forms.RadioButton();
            this.radDescending = new System.Windows.Forms.RadioButton();
            this.ckbUseCustomList = new System.Windows.Forms.CheckBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.ckbHideItems = new System.Windows.Forms.CheckBox();
            this.ckbVisuallyIndicateItems = new System.Windows.Forms.CheckBox();
            this.ckbShowItems = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // lblSourceName
            // 
            resources.ApplyResources(this.lblSourceName, "lblSourceName");
            this.lblSourceName.Name = "lblSourceName";
            // 
            // lblSourceNameValue
            // 
            resources.ApplyResources(this.lblSourceNameValue, "lblSourceNameValue");
            this.lblSourceNameValue.Name = "lblSourceNameValue";
            // 
            // lblNameFormula
            // 
            resources.ApplyResources(this.lblNameFormula, "lblNameFormula");
            this.lblNameFormula.Name = "lblNameFormula";
            // 
            // lblNameFormulaValue
            // 
            resources.ApplyResources(this.lblNameFormulaValue, "lblNameFormulaValue");
            this.lblNameFormulaValue.Name = "lblNameFormulaValue";
            // 
            // lblName
            // 
            resources.ApplyResources(this.lblName, "lblName");
            this.lblName.Name = "lblName";
            this.lblName.Click += new System.EventHandler(this.label1_Click);
            // 
            // txtName
            // 
            resources.ApplyResources(this.txtName, "txtName");
            this.txtName.Name = "txtName";
            // 
            // lblHeader
            // 
            resources.ApplyResources(this.lblHeader, "lblHeader");
            this.lblHeader.Name = "lblHeader";
            this.lblHeader.Click += new System.EventHandler(this.label1_Click);
            // 
            // spliter1
            // 
            this.spliter1.BackColor = System.Drawing.SystemColors.Control;
            this.spliter1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.spliter1, "spliter1");
            this.spliter1.Name = "spliter1";
            this.spliter1.Click += new System.EventHandler(this.label1_Click);
            // 
            // ckbDisplayHeader
            // 
            resources.ApplyResources(this.ckbDisplayHeader, "ckbDisplayHeader");
            this.ckbDisplayHeader.Checked = true;
            this.ckbDisplayHeader.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckbDisplayHeader.Name = "ckbDisplayHeader";
            this.ckbDisplayHeader.UseVisualStyleBackColor = true;
            // 
            // lblCaption
            // 
            resources.ApplyResources(this.lblCaption, "lblCaption");
            this.lblCaption.Name = "lblCaption";
            this.lblCaption.Click += new System.EventHandler(this.label1_Click);
            // 
            // txtCaption
            // 
            resources.ApplyResources(this.txtCaption, "txtCaption");
            this.txtCaption.Name = "txtCaption";
            // 
            // lblItemSorting
            // 
            resources.ApplyResources(this.lblItemSorting, "lblItemSorting");
            this.lblItemSorting.Name = "lblItemSorting";
            this.lblItemSorting.Click += new System.EventHandler(this.label1_Click);
            // 
            // spliter2
            // 
            this.spliter2.BackColor = System.Drawing.SystemColors.Control;
            this.spliter2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.spliter2, "spliter2");
            this.spliter2.Name = "spliter2";
            this.spliter2.Click += new System.EventHandler(this.label1_Click);
            // 
            // radAscending
            // 
            resources.ApplyResources(this.radAscending, "radAscending");
            this.radAscending.Checked = true;
            this.radAscending.Name = "radAscending";
            this.radAscending.TabStop = true;
            this.radAscending.UseVisualStyleBackColor = true;
            // 
            // radDescending
            // 
            resources.ApplyResources(this.radDescending, "radDescending");
            this.radDescending.Name = "radDescending";
            this.radDescending.UseVisualStyleBackColor = true;
            // 
            // ckbUseCustomList
            // 
            resources.ApplyResources(this.ckbUseCustomList, "ckbUseCustomList");
            this.ckbUseCustomList.Checked = true;
            this.ckbUseCustomList.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckbUseCustomList.Name = "ckbUseCustomList";
            this.ckbUseCustomList.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.Name = "btnOk";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // ckbHideItems
            // 
            resources.ApplyResources(this.ckbHideItems, "ckbHideItems");
            this.ckbHideItems.Name = "ckbHideItems";
            this.ckbHideItems.UseVisualStyleBackColor = true;
            this.ckbHideItems.CheckedChanged += new System.EventHandler(this.ckbHideItems_CheckedChanged);
            // 
            // ckbVisuallyIndicateItems
            // 
            resources.ApplyResources(this.ckbVisuallyIndicateItems, "ckbVisuallyIndicateItems");
            this.ckbVisuallyIndicateItems.Checked = true;
            this.ckbVisuallyIndicateItems.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckbVisuallyIndicateItems.Name = "ckbVisuallyIndicateItems";
            this.ckbVisuallyIndicateItems.UseVisualStyleBackColor = true;
            this.ckbVisuallyIndicateItems.CheckedChanged += new System.EventHandler(this.ckbVisuallyIndicateItems_CheckedChanged);
            // 
            // ckbShowItems
            // 
            resources.ApplyResources(this.ckbShowItems, "ckbShowItems");
            this.ckbShowItems.Checked = true;
            this.ckbShowItems.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckbShowItems.Name = "ckbShowItems";
            this.ckbShowItems.UseVisualStyleBackColor = true;
            this.ckbShowItems.CheckedChanged += new System.EventHandler(this.ckbShowItems_CheckedChanged);
            // 
            // SlicerSettingsForm
            // 
            this.AcceptButton = this.btnOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.radDescending);
            this.Controls.Add(this.radAscending);
            this.Controls.Add(this.ckbShowItems);
            this.Controls.Add(this.ckbVisuallyIndicateItems);
            this.Controls.Add(this.ckbHideItems);
            this.Controls.Add(this.ckbUseCustomList);
            this.Controls.Add(this.ckbDisplayHeader);
            this.Controls.Add(this.txtCaption);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.lblNameFormula);
            this.Controls.Add(this.spliter2);
            this.Controls.Add(this.spliter1);
            this.Controls.Add(this.lblCaption);
            this.Controls.Add(this.lblItemSorting);
            this.Controls.Add(this.lblHeader);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.lblNameFormulaValue);
            this.Controls.Add(this.lblSourceNameValue);
            this.Controls.Add(this.lblSourceName);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SlicerSettingsForm";
            this.ShowIcon = false;
            this.Load += new System.EventHandler(this.SlicerSettingsForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
