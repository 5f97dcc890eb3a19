/*
 * A fixed-size welcome dialog with a picture, two option checkboxes and an OK button. The
 * constructor flag sets the layout before the controls are built, and Load then replaces the
 * built-in English texts with localized ones. Scaling and window messages are handled so the
 * dialog keeps its designed size.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;

namespace FarPoint.Win.Spread.Design
{
    /// <summary>
    /// Summary description for StartupScreen.
    /// </summary>
    public class StartupScreen : Form
    {
        private System.ComponentModel.Container components;
        internal PictureBox backgroundPicture;
        internal CheckBox showStartupCheckBox;
        internal CheckBox autoLaunchCheckBox;
        internal Button okButton;
        internal Label tipLabel;
        internal PictureBox secondaryPicture;
        internal Label copyrightLabel;
        /// <summary>
        /// Read by InitializeComponent to pick control and client sizes, so it must be set before
        /// that call.
        /// </summary>
        private bool autoLaunchEnabled = true;

        public StartupScreen()
        {
            InitializeComponent();
            // Pinning both limits to the size just laid out, together with the fixed dialog
            // border, keeps the user from resizing the form.
            this.MaximumSize = this.Size;
            this.MinimumSize = this.Size;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
        }

        public StartupScreen(bool isContainsControl)
        {
            // Passing true turns auto-launch layout off, which gives a 484x354 client area instead
            // of 465x270 so the checkboxes and OK button below the picture fit.
            this.autoLaunchEnabled = !isContainsControl;
            InitializeComponent();
            this.MaximumSize = this.Size;
            this.MinimumSize = this.Size;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
        }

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

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StartupScreen));
            this.copyrightLabel = new Label();
            //
            // events
            //
            this.Load += new System.EventHandler(StartupScreen_Load);
            //
            this.backgroundPicture = new System.Windows.Forms.PictureBox();
            this.showStartupCheckBox = new System.Windows.Forms.CheckBox();
            this.autoLaunchCheckBox = new System.Windows.Forms.CheckBox();
            this.okButton = new System.Windows.Forms.Button();
            this.okButton.Click += new System.EventHandler(this.startupscreen_OkBtn_Click);
            this.tipLabel = new System.Windows.Forms.Label();
            this.secondaryPicture = new System.Windows.Forms.PictureBox();
            this.SuspendLayout();
            // 
            // startupscreen_Image
            //
            this.backgroundPicture.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
            this.backgroundPicture.Name = "startupscreen_Image";
            this.backgroundPicture.BackgroundImage = ((System.Drawing.Bitmap)(resources.GetObject("startupscreen_Image.Image")));
            this.backgroundPicture.BackgroundImageLayout = ImageLayout.Tile;
            if (this.autoLaunchEnabled)
            {
                this.backgroundPicture.Size = new System.Drawing.Size(465, 270);
            }
            else
            {
                this.backgroundPicture.Size = new System.Drawing.Size(484, 284);
            }
            ResourceManager resourceManager = new ResourceManager("FarPoint.Win." + "AboutDialogString", typeof(FarPoint.Win.AboutDialog).Assembly);
            this.copyrightLabel.Text = string.Format(resourceManager.GetString("Label.CopyRight"), "2026");
           
                this.copyrightLabel.Name = "startupscreen_copyright";
                this.copyrightLabel.Size = new System.Drawing.Size(350, 30);
                this.copyrightLabel.BackColor = Color.Transparent;
            this.copyrightLabel.Location = new Point(18, 250);
            this.copyrightLabel.TabIndex = 4;
            this.copyrightLabel.Parent = this.backgroundPicture;
            this.copyrightLabel.BorderStyle = BorderStyle.None;
            this.backgroundPicture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.backgroundPicture.TabIndex = 0;
            this.backgroundPicture.TabStop = false;
          
            // 
            // startupscreen_cbShowStartupScreen
            // 
            this.showStartupCheckBox.Location = new System.Drawing.Point(3, 297);
            this.showStartupCheckBox.Name = "startupscreen_cbShowStartupScreen";
            this.showStartupCheckBox.Size = new System.Drawing.Size(365, 23);
            this.showStartupCheckBox.TabIndex = 1;
            this.showStartupCheckBox.Text = "&Show this dialog on startup";
            // 
            // startupscreen_cbAutoLaunch
            // 
            this.autoLaunchCheckBox.Location = new System.Drawing.Point(3, 325);
            this.autoLaunchCheckBox.Name = "startupscreen_cbAutoLaunch";
            this.autoLaunchCheckBox.Size = new System.Drawing.Size(365, 22);
            this.autoLaunchCheckBox.TabIndex = 2;
            this.autoLaunchCheckBox.Text = "&Auto-launch Spread Designer on new instance of Spread";
            // 
            // startupscreen_OkBtn
            // 
            this.okButton.Location = new System.Drawing.Point(367, 318);
            this.okButton.Name = "startupscreen_OkBtn";
            this.okButton.Size = new System.Drawing.Size(95, 23);
            this.okButton.TabIndex = 3;
            this.okButton.Text = "OK";
            // 
            // startupscreen_TipLabel
            // 
            this.tipLabel.BackColor = Color.Transparent;
            this.tipLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.tipLabel.Location = new System.Drawing.Point(28, 174);
            this.tipLabel.Name = "startupscreen_TipLabel";
            this.tipLabel.Size = new System.Drawing.Size(300, 106);
            this.tipLabel.TabIndex = 4;
            this.tipLabel.Text = "Here is the control to add tips and Did You Know? content.";
            this.tipLabel.Visible = false;
            // 
            // startupscreen_Image2
            // 
            this.secondaryPicture.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
            this.secondaryPicture.Image = ((System.Drawing.Bitmap)(resources.GetObject("startupscreen_Image2.Image")));
            this.secondaryPicture.Name = "startupscreen_Image2";
            if (this.autoLaunchEnabled)
            {
                this.secondaryPicture.Size = new System.Drawing.Size(465, 270);
            }
            else
            {
                this.secondaryPicture.Size = new System.Drawing.Size(484, 284);
            }
            this.secondaryPicture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.secondaryPicture.TabIndex = 5;
            this.secondaryPicture.TabStop = false;
            this.secondaryPicture.Visible = false;
            // 
            // StartupScreen
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            if (this.autoLaunchEnabled)
            {
                this.ClientSize = new System.Drawing.Size(465, 270);
            }
            else
            {
                this.ClientSize = new System.Drawing.Size(484, 354);
            }
            this.ControlBox = false;
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                          this.tipLabel, this.okButton, this.autoLaunchCheckBox, this.showStartupCheckBox, this.backgroundPicture, this.secondaryPicture});
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F); 
            this.Name = "StartupScreen";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Welcome to Spread Designer";
            this.ResumeLayout(false);

        }
        
        /// <summary>
        /// Because okButton is also the AcceptButton, pressing Enter reaches this same close.
        /// </summary>
        private void startupscreen_OkBtn_Click(object sender, System.EventArgs e)
        {
            this.Close(); 
        }

        private void StartupScreen_Load(object sender, System.EventArgs e)
        {
            if (this.Owner != null)
                this.Icon = this.Owner.Icon;

            // Runs after InitializeComponent, so these localized strings overwrite the hard-coded
            // texts set there.
            ResourceManager resourceManager = new ResourceManager("FarPoint.Win.Spread.Design.Resources.Language.SpreadWinDesigner", typeof(Designer).Assembly);
            this.showStartupCheckBox.Text = resourceManager.GetString("startupscreen_cbShowStartupScreen");
            this.autoLaunchCheckBox.Text = resourceManager.GetString("startupscreen_cbAutoLaunch");
            this.okButton.Text = resourceManager.GetString("startupscreen_OkBtn");
            this.tipLabel.Text = resourceManager.GetString("startupscreen_TipLabel");
            this.Text = resourceManager.GetString("startupscreen_Text");
        }

        protected override void ScaleControl(System.Drawing.SizeF factor, System.Windows.Forms.BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified);

            // Any horizontal scale other than 1, for example 1.25 at 120 DPI, switches the tiled
            // background to a stretched one.
            if (factor.Width != 1.0f)
                this.backgroundPicture.BackgroundImageLayout = ImageLayout.Stretch;
        }

        /// <summary>
        /// This one message is answered with a zero result and not passed on, which the existing
        /// comment ties to sizing; every other message reaches the base procedure.
        /// </summary>
        protected override void WndProc(ref Message m)
        {           
           
            //For from sizing
            if (m.Msg == 0xA3)
            {
                m.Result = IntPtr.Zero;                
            }			
            else 
                base.WndProc(ref m);
        }
    }
}
