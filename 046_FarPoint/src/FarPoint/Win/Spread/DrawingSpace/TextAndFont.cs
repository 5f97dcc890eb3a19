/*
 * Shows a dialog where a FontPicker is used to choose a text string and a font. The constructor
 * creates the picker and localizes the captions. The Load handler puts the picker in place of a
 * placeholder label. The OK handler checks the size typed into the picker and closes only when
 * that size is above zero. The three properties read from and write to the picker directly.
 */
namespace FarPoint.Win.Spread.DrawingSpace
{
	using System;
	using System.Drawing;
    using System.ComponentModel;
    using System.Windows.Forms;
	using System.Resources;

	/// <summary>
    /// Dialog for choosing a text string and its font.</summary>
	public class TextAndFont : System.Windows.Forms.Form
	{
        #region Members Variables
        internal System.Windows.Forms.Label placeholderLabel;
        private FontPicker fontpick;
		internal System.Windows.Forms.Button cancelButton;
		internal System.Windows.Forms.Button okButton;
		private System.ComponentModel.Container components = null;
        /// <summary>
        /// English defaults for the font size error; the constructor replaces them with resource
        /// strings when resources are available.
        /// </summary>
        string errorMessageFontSize = "Font sizes must be greater than 0";
        string errorCaptionFontSize = "Invalid font size";
        # endregion //Members Variables

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public TextAndFont() : this(true)
        {
		}

        /// <summary>
        /// Constructor.</summary>
        /// <param name="renderListWithFont">Members of the font list should be rendered with their own font.</param>
		public TextAndFont(bool renderListWithFont)
		{
            InitializeComponent();
            // Created here but not added until Load, so the properties below can already be set
            // before the dialog is shown.
            this.fontpick = new FontPicker(renderListWithFont);

            // swap the labels for localization
            ResourceManager rm = null;           
            rm = SpreadResources.ResourceStrings2;
            if (rm != null)
            {
                this.Text = rm.GetString("TextAndFont.Title");
                this.okButton.Text = rm.GetString("Button.OK");
                this.cancelButton.Text = rm.GetString("Button.Cancel");
                this.errorMessageFontSize = rm.GetString("FontSize.Error.Message");
                this.errorCaptionFontSize = rm.GetString("FontSize.Error.Title");
            }
            // set the icon
            if (ActiveForm != null)
            {
                // The icon comes from the active form if there is one, otherwise from the owner;
                // Load repeats this because Owner may only be set after construction.
                this.Icon = ActiveForm.Icon;
            }
            else if (this.Owner != null)
            {
                this.Icon = this.Owner.Icon;
            }
            
        }

        #endregion	// Constructors

        #region Destructor
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
                if(this.components != null)
                {
				    components.Dispose();
                }
			}
			base.Dispose( disposing );
		}
        #endregion // Destructor

        #region InitializeComponent
        private void InitializeComponent()
		{
            this.placeholderLabel = new System.Windows.Forms.Label();
            this.cancelButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // placeholderLabel
            // 
            this.placeholderLabel.Location = new System.Drawing.Point(9, 9);
            this.placeholderLabel.Name = "FontPickerPlaceHolder";
            this.placeholderLabel.Size = new System.Drawing.Size(393, 248);
            this.placeholderLabel.TabIndex = 14;
            this.placeholderLabel.Text = "FontPickerPlaceHolder";
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.cancelButton.Location = new System.Drawing.Point(318, 265);
            this.cancelButton.Name = "TextAndFontCancelBtn";
            this.cancelButton.Size = new System.Drawing.Size(80, 24);
            this.cancelButton.TabIndex = 16;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.Click += new System.EventHandler(this.TextAndFontCancelBtn_Click);
            // 
            // okButton
            // 
            this.okButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.okButton.Location = new System.Drawing.Point(228, 265);
            this.okButton.Name = "TextAndFontOKBtn";
            this.okButton.Size = new System.Drawing.Size(80, 24);
            this.okButton.TabIndex = 15;
            this.okButton.Text = "OK";
            this.okButton.Click += new System.EventHandler(this.TextAndFontOKBtn_Click);
            // 
            // TextAndFont
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(409, 296);
            this.Controls.Add(this.placeholderLabel);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TextAndFont";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Choose Font and Text";
            this.Load += new System.EventHandler(this.TextAndFont_Load);
            this.ResumeLayout(false);

        } //End InitializeComponent
        #endregion //InitializeComponent

        #region Events

        /// <summary>
        /// Load event handler.</summary>
        private void TextAndFont_Load(object sender, System.EventArgs e)
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            // The picker takes the placeholder's location and tab order and then replaces it, so
            // the designer layout decides where it appears.
            fontpick.Location = this.placeholderLabel.Location;
            fontpick.TabIndex = this.placeholderLabel.TabIndex;
            fontpick.Name = "textShapeFontPicker";

            this.Controls.Remove(this.placeholderLabel);
            this.Controls.Add(fontpick);
            if (ActiveForm != null)            
            {
                this.Icon = ActiveForm.Icon;
            }
            else if (this.Owner != null)            
            {
                this.Icon = this.Owner.Icon;
            }
            this.ResumeLayout(false);
            this.PerformLayout();
            
        }

        /// <summary>
        /// OK button click event handler.</summary>
        private void TextAndFontOKBtn_Click(object sender, System.EventArgs e)
        {
            float fontsize = 10;
            
            // to preserve previous saving scheme if invalid font size is typed.
            try
            {
                // The size box is parsed with the current culture.
                fontsize = Convert.ToSingle(fontpick.sizeTextBox.Text);
            }
            catch
            {
                // Text that cannot be parsed is treated as 10 and accepted, so "abc" closes the
                // dialog with OK.
                fontsize = 10;
            }
            // Zero or a negative size, such as "-2", shows the error, puts "10.0" in the box and
            // keeps the dialog open.
            if (fontsize <= 0)
            {
                System.Windows.Forms.MessageBox.Show(this.errorMessageFontSize, this.errorCaptionFontSize);
                fontpick.sizeTextBox.Text = "10.0";
                return;
            }
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Cancel button click event handler.</summary>
        private void TextAndFontCancelBtn_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        #endregion // Events

        # region Properties

        /// <summary>
        /// Font name of the text.</summary>
        public virtual string FontName
        {
            get
            {
                // FontName, SelectedFont and TextString all read and write the picker directly;
                // the dialog keeps no copy of its own.
                return fontpick.FontName;
            }

            set
            {
                this.fontpick.FontName = value;                

            }
        }

        /// <summary>
        /// Text style and size.
        /// </summary>
        public virtual Font SelectedFont
        {
            get
            {
                return fontpick.SelectedFont;
            }

            set
            {
                this.fontpick.SelectedFont = value;

            }
        }

        /// <summary>
        /// Text string.
        /// </summary>
        public virtual string TextString
        {
            get
            {
                return fontpick.TextString;
            }

            set
            {
                this.fontpick.TextString = value;
            }
        }
        # endregion // Properties
	}
}
