/*
 * Lets the user pick a label option of None, Banner or Overlapping with three radio buttons under
 * a caption label, and raises ValueChanged when it changes. Button texts come from a resource set
 * loaded after the layout is built. Callers must call SetOption before user clicks count: until
 * then, and while SetOption runs, _initialized is false and ReadOption ignores CheckedChanged.
 * Setting Caption to an empty value hides the label and moves the controls up.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace FarPoint.Win.Chart
{
    internal class LabelOptionEditor : UserControl
    {
        #region field

        private FarPoint.Win.Chart.LabelOption _option;

        private string _caption;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lbOption;

        /// <summary>
        /// False while the buttons are being set from code; ReadOption then ignores their
        /// CheckedChanged events.
        /// </summary>
        private bool _initialized = false;
        private System.Windows.Forms.RadioButton rbNone;
        private System.Windows.Forms.RadioButton rbOverlap;
        private System.Windows.Forms.RadioButton rbBanner;

        #endregion field

        #region event

        public event System.EventHandler ValueChanged;

        #endregion event

        #region property

        /// <summary>
        /// Setter is private and raises ValueChanged only when the value differs.
        /// </summary>
        public FarPoint.Win.Chart.LabelOption Option
        {
            get
            {
                return this._option;
            }
            private set
            {
                if (this._option != value)
                {
                    this._option = value;
                    OnValueChanged(System.EventArgs.Empty);
                }
            }
        }

        public string Caption
        {
            get
            {
                return this._caption;
            }
            set
            {
                if (this._caption != value)
                {
                    this._caption = value;
                    ApplyCaption(value);
                }
            }
        }

        #endregion property

        public LabelOptionEditor()
        {
            this._initialized = false;
            InitializeComponent();
            LoadResources();
            // Caption starts as the label text from the resources, so a later Caption assignment
            // compares against that text.
            this._caption = this.lbOption.Text;
        }

        private void OnValueChanged(System.EventArgs a)
        {
            if ((object)this.ValueChanged != null)
            {
                this.ValueChanged(this, a);
            }
        }

        private void UpdateRadioButtons()
        {

            // Values other than these three leave the buttons as they are.
            switch (this._option)
            {
                case LabelOption.None:
                    this.rbNone.Checked = true;
                    return;

                case LabelOption.Overlapping:
                    this.rbOverlap.Checked = true;
                    return;

                case LabelOption.Banner:
                    this.rbBanner.Checked = true;
                    return;
            }
        }

        private void ApplyCaption(string a)
        {
            this.lbOption.Text = a;
            if (string.IsNullOrEmpty(a))
            {
                this.lbOption.Visible = false;
                // Each child control, the hidden label included, moves up 20 pixels into the space
                // the caption used.
                foreach (Control control in base.Controls)
                {
                    control.Location = new Point(control.Location.X, control.Location.Y - 20);
                }
            }
        }

        private void LoadResources()
        {
            System.Resources.ResourceManager currentCultureResourceManager = null;
            string baseName = "FarPoint.Win.Chart.LabelOptionControl";

            currentCultureResourceManager = new System.Resources.ResourceManager(baseName, base.GetType().Assembly);
            if (currentCultureResourceManager != null)
            {
                this.lbOption.Text = currentCultureResourceManager.GetString("lbOption");
                this.rbOverlap.Text = currentCultureResourceManager.GetString("rbOverlap");
                this.rbBanner.Text = currentCultureResourceManager.GetString("rbBanner");
                this.rbNone.Text = currentCultureResourceManager.GetString("rbNone");
            }
        }

        public void SetOption(FarPoint.Win.Chart.LabelOption a)
        {
            // Clearing the flag first keeps the CheckedChanged events raised by UpdateRadioButtons
            // from reading the buttons back.
            this._initialized = false;
            this.Option = a;
            UpdateRadioButtons();
            base.Invalidate();
            this._initialized = true;
        }

        private void ReadOption()
        {
            if (this._initialized == false)
            {
                return;
            }

            if (this.rbOverlap.Checked)
            {
                this._option = FarPoint.Win.Chart.LabelOption.Overlapping;
            }
            else if (this.rbBanner.Checked)
            {
                this._option = FarPoint.Win.Chart.LabelOption.Banner;
            }
            else if (this.rbNone.Checked)
            {
                this._option = FarPoint.Win.Chart.LabelOption.None;
            }

            // Raised on each CheckedChanged, so a click that moves the check from one button to
            // another raises ValueChanged once for each of the two buttons.
            this.OnValueChanged(System.EventArgs.Empty);
        }

        private void OnRadioCheckedChanged(object sender, System.EventArgs e)
        {
            ReadOption();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Buttons are stacked None, Banner, Overlapping, 21 pixels apart from y = 25; Overlapping
        /// starts checked, before its handler is attached.
        /// </summary>
        private void InitializeComponent()
        {
            this.lbOption = new Label();

            this.rbNone = new RadioButton();
            this.rbOverlap = new RadioButton();
            this.rbBanner = new RadioButton();
            base.SuspendLayout();
            this.lbOption.AutoSize = true;
            this.lbOption.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            this.lbOption.Location = new System.Drawing.Point(2, 1);
            this.lbOption.Name = "lbOption";
            this.lbOption.Size = new System.Drawing.Size(59, 18);
            this.lbOption.TabIndex = 66;
            this.lbOption.Text = "Label options";
            //
            // rbNone
            //
            this.rbNone.AutoSize = true;
            this.rbNone.Location = new System.Drawing.Point(4, 25);
            this.rbNone.Name = "rbNone";
            this.rbNone.Size = new System.Drawing.Size(69, 17);
            this.rbNone.TabIndex = 80;
            this.rbNone.Text = "&None";
            this.rbNone.UseVisualStyleBackColor = true;
            this.rbNone.CheckedChanged += new System.EventHandler(this.OnRadioCheckedChanged);
            //
            // rbOverlap
            //
            this.rbOverlap.AutoSize = true;
            this.rbOverlap.Checked = true;
            this.rbOverlap.Location = new System.Drawing.Point(4, 67);
            this.rbOverlap.Name = "rbOverlap";
            this.rbOverlap.Size = new System.Drawing.Size(73, 17);
            this.rbOverlap.TabIndex = 78;
            this.rbOverlap.TabStop = true;
            this.rbOverlap.Text = "&Overlapping";
            this.rbOverlap.UseVisualStyleBackColor = true;
            this.rbOverlap.CheckedChanged += new System.EventHandler(this.OnRadioCheckedChanged);
            //
            // rbBanner
            //
            this.rbBanner.AutoSize = true;
            this.rbBanner.Location = new System.Drawing.Point(4, 46);
            this.rbBanner.Name = "rbBanner";
            this.rbBanner.Size = new System.Drawing.Size(60, 17);
            this.rbBanner.TabIndex = 79;
            this.rbBanner.Text = "&Banner";
            this.rbBanner.UseVisualStyleBackColor = true;
            this.rbBanner.CheckedChanged += new System.EventHandler(this.OnRadioCheckedChanged);
            //
            // LabelOptionControl
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(96, 96);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.Controls.Add(this.lbOption);
            this.Controls.Add(this.rbNone);
            this.Controls.Add(this.rbOverlap);
            this.Controls.Add(this.rbBanner);
            this.DoubleBuffered = true;
            this.Name = "LabelOptionControl";
            this.Size = new System.Drawing.Size(267, 244);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
