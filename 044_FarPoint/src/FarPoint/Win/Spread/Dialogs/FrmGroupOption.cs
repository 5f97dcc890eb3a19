/*
 * Small fixed-size dialog that asks whether to group or ungroup by rows or by columns. The
 * constructor fills every caption from the help-string resources and picks the group or ungroup
 * title from its flag. The caller reads RowSelected after the dialog closes. Rows starts checked,
 * so the answer is rows unless the user picks Columns.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Resources;
using FarPoint.Win.Spread;

namespace FarPoint.Win.Spread.Dialogs
{
#region GroupOption

    public class FrmGroupOption : System.Windows.Forms.Form
    {
        internal System.Windows.Forms.RadioButton rowsOption;
        internal System.Windows.Forms.RadioButton columnsOption;
        internal System.Windows.Forms.Label titleLabel;
        internal System.Windows.Forms.GroupBox separatorBox;
        internal System.Windows.Forms.Button okBtn;
        internal System.Windows.Forms.Button cancelBtn;

        /// <summary>
        /// Set once by the constructor from its argument and read later by the Title setter.
        /// </summary>
        private bool m_bGroup;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        private System.Resources.ResourceManager _ResManager
        {
            get
            {
                return SpreadResources.HelpStrings;
            }
        }
        /// <summary>
        /// True when the Rows option is checked; false means Columns was chosen instead.
        /// </summary>
        public bool RowSelected
        {
            get
            {
                return rowsOption.Checked;
            }
        }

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
                if (this.m_bGroup)
                {
                    this.separatorBox.Location = new System.Drawing.Point(this.separatorBox.Location.X + 25, this.separatorBox.Location.Y);
                    this.separatorBox.Size = new System.Drawing.Size(this.separatorBox.Size.Width - 25, this.separatorBox.Size.Height);
                }
                else
                {
                    this.separatorBox.Location = new System.Drawing.Point(this.separatorBox.Location.X + 25, this.separatorBox.Location.Y);
                    this.separatorBox.Size = new System.Drawing.Size(this.separatorBox.Size.Width - 25, this.separatorBox.Size.Height);
                }
            }
        }

        public FrmGroupOption(bool group)
        {
            //
            // Required for Windows Form Designer support
            //
            m_bGroup = group;
            // Must run before the resource lookups below, because they overwrite the default
            // captions that the designer code assigns.
            InitializeComponent();

            rowsOption.Text = _ResManager.GetString("FrmGroupOption.Rows");
            columnsOption.Text = _ResManager.GetString("FrmGroupOption.Columns");

            okBtn.Text = _ResManager.GetString("btnOK");
            cancelBtn.Text = _ResManager.GetString("btnCancel");
            if (group)
            {
                titleLabel.Text = _ResManager.GetString("GroupDlgTitle");
            }
            else
            {
                titleLabel.Text = _ResManager.GetString("UnGroupDlgTitle");
            }
            this.Text = titleLabel.Text;
            // The Cancel click handler is only attached once the form loads, so the handler is not
            // in place until the dialog is shown.
            this.Load += new System.EventHandler(this.FrmGroupOption_Load);
        }

        private void cancelBtn_Click(object sender, System.EventArgs e)
        {
            // Cancel also carries DialogResult.Cancel, so the caller sees Cancel after this Close.
            this.Close();
        }

        private void FrmGroupOption_Load(object sender, System.EventArgs e)
        {
            // Repeats the AcceptButton assignment already made in InitializeComponent, so Enter
            // triggers OK.
            this.AcceptButton = this.okBtn;
            cancelBtn.Click += new System.EventHandler(this.cancelBtn_Click);
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		private void InitializeComponent()
		{
            this.rowsOption = new System.Windows.Forms.RadioButton();
            this.columnsOption = new System.Windows.Forms.RadioButton();
            this.titleLabel = new System.Windows.Forms.Label();
            this.separatorBox = new System.Windows.Forms.GroupBox();
            this.okBtn = new System.Windows.Forms.Button();
            this.cancelBtn = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // rowsOption
            // 
            this.rowsOption.AutoSize = true;
            this.rowsOption.Checked = true;
            this.rowsOption.Location = new System.Drawing.Point(35, 27);
            this.rowsOption.Name = "rdbRow";
            this.rowsOption.Size = new System.Drawing.Size(52, 17);
            this.rowsOption.TabIndex = 0;
            this.rowsOption.TabStop = true;
            this.rowsOption.Text = "&Rows";
            this.rowsOption.UseVisualStyleBackColor = true;
            // 
            // columnsOption
            // 
            this.columnsOption.AutoSize = true;
            this.columnsOption.Location = new System.Drawing.Point(35, 50);
            this.columnsOption.Name = "rdbColumn";
            this.columnsOption.Size = new System.Drawing.Size(65, 17);
            this.columnsOption.TabIndex = 1;
            this.columnsOption.Text = "&Columns";
            this.columnsOption.UseVisualStyleBackColor = true;
            // 
            // titleLabel
            // 
            this.titleLabel.AutoSize = true;
            this.titleLabel.Location = new System.Drawing.Point(9, 10);
            this.titleLabel.Name = "lblGroup";
            this.titleLabel.Size = new System.Drawing.Size(50, 13);
            this.titleLabel.TabIndex = 2;
            // 
            // separatorBox
            // 
            this.separatorBox.Location = new System.Drawing.Point(61, 17);
            this.separatorBox.Name = "grpSeperator";
            this.separatorBox.Size = new System.Drawing.Size(99, 2);
            this.separatorBox.TabIndex = 3;
            this.separatorBox.TabStop = false;
            // 
            // okBtn
            // 
            this.AcceptButton = this.okBtn;
            this.okBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okBtn.Location = new System.Drawing.Point(10, 87);
            this.okBtn.Name = "btnOK";
            this.okBtn.Size = new System.Drawing.Size(71, 23);
            this.okBtn.TabIndex = 4;
            this.okBtn.Text = "OK";
            this.okBtn.UseVisualStyleBackColor = true;
            // 
            // cancelBtn
            // 
            this.CancelButton = this.cancelBtn;
            this.cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelBtn.Location = new System.Drawing.Point(86, 86);
            this.cancelBtn.Name = "btnCacel";
            this.cancelBtn.Size = new System.Drawing.Size(71, 23);
            this.cancelBtn.TabIndex = 5;
            this.cancelBtn.Text = "Cancel";
            this.cancelBtn.UseVisualStyleBackColor = true;
            // 
            // FrmGroupOption
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(167, 122);
            this.Controls.Add(this.cancelBtn);
            this.Controls.Add(this.okBtn);
            this.Controls.Add(this.separatorBox);
            this.Controls.Add(this.titleLabel);
            this.Controls.Add(this.columnsOption);
            this.Controls.Add(this.rowsOption);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmGroupOption";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Group";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
		#endregion
	}
#endregion
}
