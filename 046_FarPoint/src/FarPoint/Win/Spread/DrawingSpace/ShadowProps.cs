/*
 * A modal WinForms dialog that edits a PSShape's shadow settings: direction, color, alpha blend
 * and horizontal and vertical offsets. Setting Shape copies the shape's values into the controls
 * and swaps the placeholder color button for a ColorPicker. OK and Apply copy the controls back
 * into the stored shape and invalidate its parent so it repaints. Every edit handler only enables
 * Apply, which the Shape setter and Apply itself disable again. Shape must be set to a non-null
 * value before OK or Apply, because write-back uses both the stored shape and the picker created
 * while loading it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FarPoint.Win.Spread.DrawingSpace
{
    public class ShadowProps : System.Windows.Forms.Form
    {

        #region Fields
        internal System.Windows.Forms.NumericUpDown VertOffsetBox;
        internal System.Windows.Forms.NumericUpDown HorzOffsetBox;
        internal System.Windows.Forms.ComboBox DirectionCombo;
        internal System.Windows.Forms.Label DirectionLabel;
        internal System.Windows.Forms.Label AlphaBlendLabel;
        internal System.Windows.Forms.NumericUpDown AlphaBlendBox;
        internal System.Windows.Forms.Button ApplyButton;
        internal System.Windows.Forms.Label VertOffsetLabel;
        internal System.Windows.Forms.Label HorzOffsetLabel;
        internal new System.Windows.Forms.Button CancelButton;
        internal System.Windows.Forms.Button OkButton;
        internal System.Windows.Forms.Label ColorLabel;
        internal System.Windows.Forms.Button ColorButton;
        private System.ComponentModel.Container components = null;


        /// <summary>
        /// The shape being edited; it stays null until the Shape setter runs.
        /// </summary>
        private PSShape shape = null;
        /// <summary>
        /// Created in ExchangeShapeValues when a non-null shape is loaded; until then it is null.
        /// </summary>
        private ColorPicker colorPicker;

        #endregion
        #region Ctors

        public ShadowProps()
        {
            this.InitializeComponent();
            // Runs after InitializeComponent because it replaces the designer's default texts and
            // fills the direction combo, which starts out empty.
            this.InitializeLocalizedText();
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if( disposing )
            {
                if(components != null)
                    components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region WinForm Designer generated code
        private void InitializeComponent()
        {
            this.VertOffsetBox = new System.Windows.Forms.NumericUpDown();
            this.HorzOffsetBox = new System.Windows.Forms.NumericUpDown();
            this.DirectionCombo = new System.Windows.Forms.ComboBox();
            this.DirectionLabel = new System.Windows.Forms.Label();
            this.AlphaBlendLabel = new System.Windows.Forms.Label();
            this.AlphaBlendBox = new System.Windows.Forms.NumericUpDown();
            this.ApplyButton = new System.Windows.Forms.Button();
            this.VertOffsetLabel = new System.Windows.Forms.Label();
            this.HorzOffsetLabel = new System.Windows.Forms.Label();
            this.CancelButton = new System.Windows.Forms.Button();
            this.OkButton = new System.Windows.Forms.Button();
            this.ColorLabel = new System.Windows.Forms.Label();
            this.ColorButton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.VertOffsetBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.HorzOffsetBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.AlphaBlendBox)).BeginInit();
            this.SuspendLayout();
            // 
            // ShadowVertOffset
            // 
            this.VertOffsetBox.Location = new System.Drawing.Point(208, 136);
            this.VertOffsetBox.Maximum = new decimal(new int[] {
            256,
            0,
            0,
            0});
            this.VertOffsetBox.Name = "ShadowVertOffset";
            this.VertOffsetBox.Size = new System.Drawing.Size(88, 20);
            this.VertOffsetBox.TabIndex = 22;
            this.VertOffsetBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.VertOffsetBox.TextChanged += new System.EventHandler(this.VertOffsetBox_TextChanged);
            this.VertOffsetBox.ValueChanged += new System.EventHandler(this.VertOffsetBox_ValueChanged);
            // 
            // ShadowHorzOffset
            // 
            this.HorzOffsetBox.Location = new System.Drawing.Point(208, 104);
            this.HorzOffsetBox.Maximum = new decimal(new int[] {
            256,
            0,
            0,
            0});
            this.HorzOffsetBox.Name = "ShadowHorzOffset";
            this.HorzOffsetBox.Size = new System.Drawing.Size(88, 20);
            this.HorzOffsetBox.TabIndex = 20;
            this.HorzOffsetBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.HorzOffsetBox.TextChanged += new System.EventHandler(this.HorzOffsetBox_TextChanged);
            this.HorzOffsetBox.ValueChanged += new System.EventHandler(this.HorzOffsetBox_ValueChanged);
            // 
            // cbShadowDirection
            // 
            this.DirectionCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.DirectionCombo.Location = new System.Drawing.Point(160, 8);
            this.DirectionCombo.Name = "cbShadowDirection";
            this.DirectionCombo.Size = new System.Drawing.Size(136, 21);
            this.DirectionCombo.TabIndex = 14;
            // 
            // ShadowDirectionLabel
            // 
            this.DirectionLabel.Location = new System.Drawing.Point(8, 8);
            this.DirectionLabel.Name = "ShadowDirectionLabel";
            this.DirectionLabel.Size = new System.Drawing.Size(144, 15);
            this.DirectionLabel.TabIndex = 13;
            this.DirectionLabel.Text = "Shadow &Direction";
            // 
            // ShadowAlphaBlendLabel
            // 
            this.AlphaBlendLabel.Location = new System.Drawing.Point(8, 72);
            this.AlphaBlendLabel.Name = "ShadowAlphaBlendLabel";
            this.AlphaBlendLabel.Size = new System.Drawing.Size(144, 15);
            this.AlphaBlendLabel.TabIndex = 17;
            this.AlphaBlendLabel.Text = "Shadow &AlphaBlend";
            // 
            // ShadowAlphaBlend
            // 
            this.AlphaBlendBox.Location = new System.Drawing.Point(208, 72);
            this.AlphaBlendBox.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.AlphaBlendBox.Name = "ShadowAlphaBlend";
            this.AlphaBlendBox.Size = new System.Drawing.Size(88, 20);
            this.AlphaBlendBox.TabIndex = 18;
            this.AlphaBlendBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.AlphaBlendBox.TextChanged += new System.EventHandler(this.AlphaBlendBox_TextChanged);
            this.AlphaBlendBox.ValueChanged += new System.EventHandler(this.AlphaBlendBox_ValueChanged);
            // 
            // ShadowApplyBtn
            // 
            this.ApplyButton.Enabled = false;
            this.ApplyButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.ApplyButton.Location = new System.Drawing.Point(224, 168);
            this.ApplyButton.Name = "ShadowApplyBtn";
            this.ApplyButton.Size = new System.Drawing.Size(72, 23);
            this.ApplyButton.TabIndex = 25;
            this.ApplyButton.Text = "Apply";
            this.ApplyButton.Click += new System.EventHandler(this.ApplyButton_Click);
            // 
            // ShadowVertOffsetLabel
            // 
            this.VertOffsetLabel.Location = new System.Drawing.Point(8, 136);
            this.VertOffsetLabel.Name = "ShadowVertOffsetLabel";
            this.VertOffsetLabel.Size = new System.Drawing.Size(144, 16);
            this.VertOffsetLabel.TabIndex = 21;
            this.VertOffsetLabel.Text = "&Vertical Offset";
            // 
            // ShadowHorzOffsetLabel
            // 
            this.HorzOffsetLabel.Location = new System.Drawing.Point(8, 104);
            this.HorzOffsetLabel.Name = "ShadowHorzOffsetLabel";
            this.HorzOffsetLabel.Size = new System.Drawing.Size(144, 16);
            this.HorzOffsetLabel.TabIndex = 19;
            this.HorzOffsetLabel.Text = "&Horizontal Offset";
            // 
            // ShadowCancelBtn
            // 
            this.CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CancelButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.CancelButton.Location = new System.Drawing.Point(144, 168);
            this.CancelButton.Name = "ShadowCancelBtn";
            this.CancelButton.Size = new System.Drawing.Size(72, 23);
            this.CancelButton.TabIndex = 24;
            this.CancelButton.Text = "Cancel";
            this.CancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // ShadowOKBtn
            // 
            this.OkButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.OkButton.Location = new System.Drawing.Point(64, 168);
            this.OkButton.Name = "ShadowOKBtn";
            this.OkButton.Size = new System.Drawing.Size(72, 23);
            this.OkButton.TabIndex = 23;
            this.OkButton.Text = "OK";
            this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
            // 
            // ShadowColorLabel
            // 
            this.ColorLabel.Location = new System.Drawing.Point(8, 40);
            this.ColorLabel.Name = "ShadowColorLabel";
            this.ColorLabel.Size = new System.Drawing.Size(144, 15);
            this.ColorLabel.TabIndex = 15;
            this.ColorLabel.Text = "Shadow &Color";
            // 
            // ShadowColor
            // 
            this.ColorButton.Location = new System.Drawing.Point(160, 40);
            this.ColorButton.Name = "ShadowColor";
            this.ColorButton.Size = new System.Drawing.Size(136, 23);
            this.ColorButton.TabIndex = 16;
            this.ColorButton.Text = "Shadow Color";
            // 
            // ShadowProps
            // 
            this.AcceptButton = this.OkButton;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            base.CancelButton = this.CancelButton;
            this.ClientSize = new System.Drawing.Size(304, 197);
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.VertOffsetBox,
            this.HorzOffsetBox,
            this.DirectionCombo,
            this.DirectionLabel,
            this.AlphaBlendLabel,
            this.AlphaBlendBox,
            this.ApplyButton,
            this.VertOffsetLabel,
            this.HorzOffsetLabel,
            this.CancelButton,
            this.OkButton,
            this.ColorLabel,
            this.ColorButton});
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ShadowProps";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Shadow Properties";
            ((System.ComponentModel.ISupportInitialize)(this.VertOffsetBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.HorzOffsetBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.AlphaBlendBox)).EndInit();
            this.Load += new System.EventHandler(this.ShadowProps_Load);
            this.ResumeLayout(false);
        }

        private void InitializeLocalizedText()
        {
			System.Resources.ResourceManager rm = null;
			rm = global::SpreadResources.ResourceStrings2;
			// Each string's position is the index that ExchangeShapeValues casts to and from
			// ShadowDirection, so the entry at index 0 stands for the direction whose value is 0.
			string[] lst = { rm.GetString("Shadow.None"), 
				rm.GetString("Shadow.Right"), rm.GetString("Shadow.BottomRight"), 
				 rm.GetString("Shadow.Bottom"), rm.GetString("Shadow.BottomLeft"), 
				 rm.GetString("Shadow.Left"), rm.GetString("Shadow.TopLeft"), 
				 rm.GetString("Shadow.Top"), rm.GetString("Shadow.TopRight")};

			this.DirectionCombo.Items.AddRange(lst);
			OkButton.Text = rm.GetString("Button.OK");
			CancelButton.Text = rm.GetString("Button.Cancel");
			DirectionLabel.Text = rm.GetString("Label.ShadowDirection");
			AlphaBlendLabel.Text = rm.GetString("Label.ShadowAlphaBlend");
			ApplyButton.Text = rm.GetString("Button.Apply");
			VertOffsetLabel.Text = rm.GetString("Label.VerticalOffset");
			HorzOffsetLabel.Text = rm.GetString("Label.HorizontalOffset");
			ColorLabel.Text = rm.GetString("Label.ShadowColor");
			ColorButton.Text = rm.GetString("Button.ShadowColor");
			this.Text = rm.GetString("ShadowProps.Title");
           }
        #endregion

        private void ShadowProps_Load(object sender, System.EventArgs e)
        {
            if (System.Windows.Forms.Form.ActiveForm != null)
                this.Icon = System.Windows.Forms.Form.ActiveForm.Icon;
            // Attached on Load rather than in the designer, so selecting the shape's direction in
            // the Shape setter before the form is shown does not run this handler.
            DirectionCombo.SelectedIndexChanged += new System.EventHandler(this.DirectionCombo_SelectedIndexChanged);	
        }

        #region Properties
        public virtual PSShape Shape
        {
            get
            {
                return this.shape;
            }
            set
            {
                this.shape = value;
                ExchangeShapeValues(value);
                // Setting the numeric boxes while loading raises their ValueChanged and
                // TextChanged handlers, which enable Apply; disabling it here leaves Apply off
                // until the user edits something.
                ApplyButton.Enabled = false;
            }
        }
        #endregion


        /// <summary>
        /// A null source writes the controls into the stored shape; a non-null source loads that
        /// shape into the controls. Offsets are truncated when loaded: ShadowOffsetX 3.7 becomes 3
        /// in the box. NumericUpDown throws if a value falls outside its range, so alpha must lie
        /// in 0 to 255 and each offset in 0 to 256.
        /// </summary>
        private void ExchangeShapeValues(PSShape source)
        {
            if (source == null)
            {
                this.shape.ShadowDirection = (FarPoint.Win.Spread.DrawingSpace.ShadowDirection)this.DirectionCombo.SelectedIndex;
                this.shape.ShadowColor = this.colorPicker.Color;
                this.shape.AlphaBlendShadowColor = (int)this.AlphaBlendBox.Value;
                this.shape.ShadowOffsetX = System.Convert.ToSingle(this.HorzOffsetBox.Value);
                this.shape.ShadowOffsetY = System.Convert.ToSingle(this.VertOffsetBox.Value);
            }
            else
			{
                this.DirectionCombo.SelectedIndex = (int)source.ShadowDirection;
                this.AlphaBlendBox.Value = System.Convert.ToDecimal(source.AlphaBlendShadowColor);
                this.HorzOffsetBox.Value = System.Convert.ToDecimal((int)source.ShadowOffsetX);
                this.VertOffsetBox.Value = System.Convert.ToDecimal((int)source.ShadowOffsetY);
                // The picker takes the button's position, width and tab order and replaces it in
                // Controls, so the color is edited through the picker, not the button.
                this.colorPicker = new ColorPicker(source.ShadowColor, false);
                colorPicker.Location = ColorButton.Location;
                colorPicker.Width = ColorButton.Width;
                colorPicker.TabIndex = ColorButton.TabIndex;
                colorPicker.Name = "dropShadowColorPicker";
                colorPicker.ColorChanged += new System.EventHandler(this.ColorPicker_ColorChanged);
                Controls.Remove(ColorButton);
                Controls.Add(colorPicker);
			}
        }

        #region Handlers
        private void ColorPicker_ColorChanged(object sender, System.EventArgs e)
        {
            this.ApplyButton.Enabled = true;
        }

        private void OkButton_Click(object sender, System.EventArgs e)
        {
            ExchangeShapeValues(null);
            // Invalidating the parent makes it repaint with the new shadow.
            this.shape.Parent.Invalidate();
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void CancelButton_Click(object sender, System.EventArgs e)
        {
            // Nothing is written back, but changes already sent with Apply stay on the shape.
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void ApplyButton_Click(object sender, System.EventArgs e)
        {
            ExchangeShapeValues(null);
            this.shape.Parent.Invalidate();
            // The dialog stays open; Apply stays off until the next edit.
            this.ApplyButton.Enabled = false;
        }

        private void DirectionCombo_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            this.ApplyButton.Enabled = true;
        }

        /// <summary>
        /// TextChanged is handled as well as ValueChanged, so typing in a box enables Apply before
        /// the box commits its value.
        /// </summary>
        private void AlphaBlendBox_TextChanged(object sender, System.EventArgs e)
        {
            this.ApplyButton.Enabled = true;
        }

        private void AlphaBlendBox_ValueChanged(object sender, System.EventArgs e)
        {
            this.ApplyButton.Enabled = true;
        }

        private void HorzOffsetBox_TextChanged(object sender, System.EventArgs e)
        {
            this.ApplyButton.Enabled = true;
        }

        private void HorzOffsetBox_ValueChanged(object sender, System.EventArgs e)
        {
            this.ApplyButton.Enabled = true;
        }

        private void VertOffsetBox_TextChanged(object sender, System.EventArgs e)
        {
            this.ApplyButton.Enabled = true;
        }

        private void VertOffsetBox_ValueChanged(object sender, System.EventArgs e)
        {
            this.ApplyButton.Enabled = true;
        }
        #endregion
    }
}
