/*
 * Shows a small fixed-size dialog that asks whether a group or ungroup operation applies to rows
 * or to columns. The constructor builds the controls, loads the localized captions and picks the
 * group or ungroup title from its flag. The caller reads RowSelected after the dialog closes; OK
 * and Cancel end it through their DialogResult values.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace FarPoint.Win.Spread.Dialogs
{
    /// <summary>
    /// Dialog used to choose whether rows or columns are grouped or ungrouped
    /// </summary>
    public class FrmGroupOption : Form
    {
        /// <summary>
        /// Group flag from the constructor; only the Title setter reads it, to widen the separator
        /// line.
        /// </summary>
        bool isGroup = false;
        Container components = null;
        internal RadioButton rowsRadio;
        internal RadioButton columnsRadio;
        internal Label titleLabel;
        internal GroupBox separatorGroup;
        internal Button okButton;
        internal Button cancelButton;
        /// <summary>
        /// Creates a new object
        /// </summary>
        /// <param name="group">boolean to indicate group/ungroup operation</param>
        public FrmGroupOption(bool group)
        {
            isGroup = group;
            // InitializeComponent has to run before the caption assignments below, because it
            // creates the controls they write to.
            InitializeComponent();
           rowsRadio.Text = Resources.GetString("FrmGroupOption.Rows");
           columnsRadio.Text = Resources.GetString("FrmGroupOption.Columns");
           okButton.Text = Resources.GetString("btnOK");
           cancelButton.Text = Resources.GetString("btnCancel");
            if (group)
            {
               titleLabel.Text = Resources.GetString("GroupDlgTitle");
            }
            else
            {
                titleLabel.Text = Resources.GetString("UnGroupDlgTitle");
            }
            // The window caption mirrors the title label, so both change together here and in
            // Title.
            this.Text = titleLabel.Text;
            Load += new EventHandler(ThisLoad);
        }
        private void OncancelClick(object sender, EventArgs e)
        {
            Close();
        }
        private void ThisLoad(object sender, EventArgs e)
        {
            this.AcceptButton = okButton;
            // Cancel is wired on Load rather than in InitializeComponent; its DialogResult of
            // Cancel also ends a modal ShowDialog.
            cancelButton.Click += new EventHandler(OncancelClick);
        }
        /// <summary>
        /// Gets a bool value whether the rows are selected rather than the columns
        /// </summary>
        public bool RowSelected
        {
            get
            {
                // Rows starts checked in InitializeComponent, so this is true unless the user
                // picks Columns.
                return rowsRadio.Checked;
            }
        }
        /// <summary>
        /// Gets or sets the title of the dialog box
        /// </summary>
        public string Title
        {
            get
            {
                return titleLabel.Text;
            }
            set
            {
                titleLabel.Text = value;
                this.Text = value;
                // Each set in group mode moves the separator 15 pixels left and widens it by 15,
                // and the shift adds up: starting from X 61 and width 99, two sets give X 31 and
                // width 129.
                if (isGroup)
                {
                    separatorGroup.Location = new Point(separatorGroup.Location.X - 15, separatorGroup.Location.Y);
                    separatorGroup.Size = new Size(separatorGroup.Size.Width + 15, separatorGroup.Size.Height);
                }
            }
        }
        private System.Resources.ResourceManager Resources
        {get {return SpreadResources.ResourceStrings2;}}

        [System.Diagnostics.DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
            this.rowsRadio = new RadioButton();
            this.columnsRadio = new RadioButton();
            this.titleLabel = new Label();
            this.separatorGroup = new GroupBox();
            this.okButton = new Button();
            this.cancelButton = new Button();
            this.SuspendLayout();
            // rdbRow
            this.rowsRadio.AutoSize = true;
            this.rowsRadio.Checked = true;
            this.rowsRadio.Location = new Point(35, 27);
            this.rowsRadio.Name = "rdbRow";
            this.rowsRadio.Size = new Size(52, 17);
            this.rowsRadio.TabIndex = 0;
            this.rowsRadio.TabStop = true;
            this.rowsRadio.Text = "&Rows";
            this.rowsRadio.UseVisualStyleBackColor = true;
            // rdbColumn
            this.columnsRadio.AutoSize = true;
            this.columnsRadio.Location = new Point(35, 50);
            this.columnsRadio.Name = "rdbColumn";
            this.columnsRadio.Size = new Size(65, 17);
            this.columnsRadio.TabIndex = 1;
            this.columnsRadio.Text = "&Columns";
            this.columnsRadio.UseVisualStyleBackColor = true;
            // lblGroup
            this.titleLabel.AutoSize = true;
            this.titleLabel.Location = new Point(9, 10);
            this.titleLabel.Name = "lblGroup";
            this.titleLabel.Size = new Size(50, 13);
            this.titleLabel.TabIndex = 2;
            // grpSeperator
            this.separatorGroup.Location = new Point(61, 17);
            this.separatorGroup.Name = "grpSeperator";
            this.separatorGroup.Size = new Size(99, 2);
            this.separatorGroup.TabIndex = 3;
            this.separatorGroup.TabStop = false;
            // btnOK
            this.AcceptButton = this.okButton;
            this.okButton.DialogResult = DialogResult.OK;
            this.okButton.Location = new Point(10, 87);
            this.okButton.Name = "btnOK";
            this.okButton.Size = new Size(71, 23);
            this.okButton.TabIndex = 4;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            // btnCacel
            this.CancelButton = this.cancelButton;
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Location = new Point(86, 86);
            this.cancelButton.Name = "btnCacel";
            this.cancelButton.Size = new Size(71, 23);
            this.cancelButton.TabIndex = 5;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            // FrmGroupOption
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(167, 122);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.separatorGroup);
            this.Controls.Add(this.titleLabel);
            this.Controls.Add(this.columnsRadio);
            this.Controls.Add(this.rowsRadio);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmGroupOption";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Group";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
