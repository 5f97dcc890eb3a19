/*
 * Shows a modal dialog for choosing a chart bevel: automatic (a null bevel), no bevel, or a circle
 * bevel with a width and a height. The caller assigns Bevel to preselect a radio button and fill
 * the spinners, shows the dialog, and reads Bevel back after OK. UpdateStateOfControls shows the
 * width/height group only while the circle option is checked. The Bevel setter and every radio
 * button handler call it. OK builds a new bevel only when the choice differs from the stored one,
 * so an unchanged choice keeps the same instance.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace FarPoint.Win.Chart.Design
{
    public class BevelDialog : Form
    {
        /// <summary>
        /// Null stands for automatic. The field holds the caller's value until OK replaces it with
        /// the chosen one.
        /// </summary>
        private Bevel bevel;
        private IContainer components;
        private Panel panel1;
        private RadioButton circleBevelRadioButton;
        private RadioButton noBevelRadioButton;
        private RadioButton automaticRadioButton;
        private GroupBox groupBox1;
        private Label heightLabel;
        private Label widthLabel;
        private Button okButton;
        private Button cancelButton;
        private PercentNumericUpDown fpHeightNumericUpDown;
        private PercentNumericUpDown fpWidthNumericUpDown;

        public BevelDialog()
        {
            this.InitializeComponent();
            // Runs after InitializeComponent because it overwrites the designer texts on controls
            // that must already exist.
            this.InitResources();
        }

        private void InitResources()
        {
            this.automaticRadioButton.Text = DefaultResources.BevelDialog_AutomaticRadioButton_Text;
            this.cancelButton.Text = DefaultResources.BevelDialog_CancelButton_Text;
            this.circleBevelRadioButton.Text = DefaultResources.BevelDialog_CircleBevelRadioButton_Text;
            this.heightLabel.Text = DefaultResources.BevelDialog_HeightLabel_Text;
            this.noBevelRadioButton.Text = DefaultResources.BevelDialog_NoBevelRadioButton_Text;
            this.okButton.Text = DefaultResources.BevelDialog_OkButton_Text;
            this.widthLabel.Text = DefaultResources.BevelDialog_WidthLabel_Text;
            this.Text = DefaultResources.BevelTitle;
        }

        public Bevel Bevel
        {
            get
            {
                return bevel;
            }
            // A bevel that is neither NoBevel nor CircleBevel checks no button here, so the
            // previous selection stays.
            set
            {
                this.bevel = value;
                if (this.bevel == null)
                {
                    automaticRadioButton.Checked = true;
                }
                else if (this.bevel is NoBevel)
                {
                    noBevelRadioButton.Checked = true;
                }
                else if (this.bevel is CircleBevel)
                {
                    CircleBevel laBevel = (CircleBevel)this.bevel;
                    circleBevelRadioButton.Checked = true;
                    fpWidthNumericUpDown.Value = (decimal)laBevel.Width;
                    fpHeightNumericUpDown.Value = (decimal)laBevel.Height;
                }
                // Needed because checking an already checked button raises no CheckedChanged,
                // which would leave the group's visibility stale.
                this.UpdateStateOfControls();
            }
        }
        /// <summary>
        /// If no button is checked, the group keeps its current visibility.
        /// </summary>
        private void UpdateStateOfControls()
        {
            if (this.automaticRadioButton.Checked)
            {
                this.groupBox1.Visible = false;
            }
            else if (this.noBevelRadioButton.Checked)
            {
                this.groupBox1.Visible = false;
            }
            else if (this.circleBevelRadioButton.Checked)
            {
                this.groupBox1.Visible = true;
            }
        }

        /// <summary>
        /// A selection change raises CheckedChanged on both the old and the new button, so this
        /// runs twice; that is harmless because the result depends only on the current state.
        /// </summary>
        private void automaticRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            this.UpdateStateOfControls();
        }
        private void noBevelRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            this.UpdateStateOfControls();
        }
        private void circleBevelRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            this.UpdateStateOfControls();
        }
        /// <summary>
        /// For example, a stored CircleBevel(6, 6) with untouched spinners is kept as is, but a
        /// width changed to 6.5 yields a new CircleBevel(6.5, 6).
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            if (this.automaticRadioButton.Checked)
            {
                if (this.bevel != null)
                {
                    this.bevel = null;
                }
            }
            else if (this.noBevelRadioButton.Checked)
            {
                if (!(this.bevel is NoBevel))
                {
                    this.bevel = new NoBevel();
                }
            }
            else if (this.circleBevelRadioButton.Checked)
            {
                var laHeight = (float)this.fpHeightNumericUpDown.Value;
                var laWidth = (float)this.fpWidthNumericUpDown.Value;
                if (this.bevel is CircleBevel)
                {
                    CircleBevel laBevel = (this.bevel as CircleBevel);
                    if (laWidth != laBevel.Width || laHeight != laBevel.Height)
                    {
                        this.bevel = new CircleBevel(laWidth, laHeight);
                    }
                }
                else
                {
                    this.bevel = new CircleBevel(laWidth, laHeight);
                }
            }
            // The OK button has no DialogResult set in the designer, so the result is assigned
            // here before closing.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
        private void cancelButton_Click(object sender, EventArgs e)
        {
            // The Bevel field is not touched, so the caller still reads back the value it passed
            // in.
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The spinners' BeginInit/EndInit pair brackets their setup so that Maximum and Value are
        /// applied together, and the texts set here are later replaced by InitResources.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new Panel();
            this.groupBox1 = new GroupBox();
            this.heightLabel = new Label();
            this.widthLabel = new Label();
            this.circleBevelRadioButton = new RadioButton();
            this.noBevelRadioButton = new RadioButton();
            this.automaticRadioButton = new RadioButton();
            this.okButton = new Button();
            this.cancelButton = new Button();
            this.fpWidthNumericUpDown = new PercentNumericUpDown();
            this.fpHeightNumericUpDown = new PercentNumericUpDown();
            this.panel1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((global::System.ComponentModel.ISupportInitialize)(this.fpWidthNumericUpDown)).BeginInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.fpHeightNumericUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.groupBox1);
            this.panel1.Controls.Add(this.circleBevelRadioButton);
            this.panel1.Controls.Add(this.noBevelRadioButton);
            this.panel1.Controls.Add(this.automaticRadioButton);
            this.panel1.Location = new System.Drawing.Point(11, 12);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(192, 161);
            this.panel1.TabIndex = 0;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.fpHeightNumericUpDown);
            this.groupBox1.Controls.Add(this.fpWidthNumericUpDown);
            this.groupBox1.Controls.Add(this.heightLabel);
            this.groupBox1.Controls.Add(this.widthLabel);
            this.groupBox1.Location = new System.Drawing.Point(16, 76);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(160, 72);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            // 
            // heightLabel
            // 
            this.heightLabel.AutoSize = true;
            this.heightLabel.Location = new System.Drawing.Point(4, 40);
            this.heightLabel.Name = "heightLabel";
            this.heightLabel.Size = new System.Drawing.Size(41, 13);
            this.heightLabel.TabIndex = 2;
            this.heightLabel.Text = "&Height:";
            // 
            // widthLabel
            // 
            this.widthLabel.AutoSize = true;
            this.widthLabel.Location = new System.Drawing.Point(4, 16);
            this.widthLabel.Name = "widthLabel";
            this.widthLabel.Size = new System.Drawing.Size(38, 13);
            this.widthLabel.TabIndex = 0;
            this.widthLabel.Text = "&Width:";
            // 
            // circleBevelRadioButton
            // 
            this.circleBevelRadioButton.AutoSize = true;
            this.circleBevelRadioButton.Location = new System.Drawing.Point(4, 52);
            this.circleBevelRadioButton.Name = "circleBevelRadioButton";
            this.circleBevelRadioButton.Size = new System.Drawing.Size(81, 17);
            this.circleBevelRadioButton.TabIndex = 2;
            this.circleBevelRadioButton.TabStop = true;
            this.circleBevelRadioButton.Text = "&Circle Bevel";
            this.circleBevelRadioButton.UseVisualStyleBackColor = true;
            this.circleBevelRadioButton.CheckedChanged += new EventHandler(this.circleBevelRadioButton_CheckedChanged);
            // 
            // noBevelRadioButton
            // 
            this.noBevelRadioButton.AutoSize = true;
            this.noBevelRadioButton.Location = new System.Drawing.Point(4, 28);
            this.noBevelRadioButton.Name = "noBevelRadioButton";
            this.noBevelRadioButton.Size = new System.Drawing.Size(69, 17);
            this.noBevelRadioButton.TabIndex = 1;
            this.noBevelRadioButton.TabStop = true;
            this.noBevelRadioButton.Text = "&No Bevel";
            this.noBevelRadioButton.UseVisualStyleBackColor = true;
            this.noBevelRadioButton.CheckedChanged += new EventHandler(this.noBevelRadioButton_CheckedChanged);
            // 
            // automaticRadioButton
            // 
            this.automaticRadioButton.AutoSize = true;
            this.automaticRadioButton.Location = new System.Drawing.Point(4, 4);
            this.automaticRadioButton.Name = "automaticRadioButton";
            this.automaticRadioButton.Size = new System.Drawing.Size(72, 17);
            this.automaticRadioButton.TabIndex = 0;
            this.automaticRadioButton.TabStop = true;
            this.automaticRadioButton.Text = "A&utomatic";
            this.automaticRadioButton.UseVisualStyleBackColor = true;
            this.automaticRadioButton.CheckedChanged += new EventHandler(this.automaticRadioButton_CheckedChanged);
            // 
            // okButton
            // 
            this.okButton.Location = new System.Drawing.Point(47, 179);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 1;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(128, 179);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 2;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new EventHandler(this.cancelButton_Click);
            // 
            // fpWidthNumericUpDown
            // 
            this.fpWidthNumericUpDown.DecimalPlaces = 1;
            this.fpWidthNumericUpDown.Increment = new decimal(new int[]
            {
                5,
                0,
                0,
                65536
            });
            this.fpWidthNumericUpDown.Location = new System.Drawing.Point(72, 14);
            this.fpWidthNumericUpDown.Maximum = new decimal(new int[]
            {
                1584,
                0,
                0,
                0
            });
            this.fpWidthNumericUpDown.Name = "fpWidthNumericUpDown";
            this.fpWidthNumericUpDown.Size = new System.Drawing.Size(64, 20);
            this.fpWidthNumericUpDown.TabIndex = 1;
            this.fpWidthNumericUpDown.ShowPercent = false;
            this.fpWidthNumericUpDown.Value = new decimal(new int[]
            {
                60,
                0,
                0,
                65536
            });
            // 
            // fpHeightNumericUpDown
            // 
            this.fpHeightNumericUpDown.DecimalPlaces = 1;
            this.fpHeightNumericUpDown.Increment = new decimal(new int[]
            {
                5,
                0,
                0,
                65536
            });
            this.fpHeightNumericUpDown.Location = new System.Drawing.Point(72, 38);
            this.fpHeightNumericUpDown.Maximum = new decimal(new int[]
            {
                1584,
                0,
                0,
                0
            });
            this.fpHeightNumericUpDown.Name = "fpHeightNumericUpDown";
            this.fpHeightNumericUpDown.Size = new System.Drawing.Size(64, 20);
            this.fpHeightNumericUpDown.TabIndex = 3;
            this.fpHeightNumericUpDown.ShowPercent = false;
            this.fpHeightNumericUpDown.Value = new decimal(new int[]
            {
                60,
                0,
                0,
                65536
            });
            // 
            // BevelDialog
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(216, 211);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BevelDialog";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Bevel";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((global::System.ComponentModel.ISupportInitialize)(this.fpWidthNumericUpDown)).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.fpHeightNumericUpDown)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
