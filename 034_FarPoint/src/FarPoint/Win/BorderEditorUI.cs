/*
 * A modal dialog that lets the user edit an IBorder as one of five kinds (empty, line, rounded
 * line, bevel, or compound of two layers) and see it in a live preview. SetBorder loads a border
 * into the controls, and the change handlers rebuild a border from those controls through
 * ProcessData and show it in PreviewControl. A suspend flag keeps those handlers quiet while the
 * controls are being loaded. Apply raises ApplyChanged with the rebuilt border, Cancel raises
 * DiscardChanged, and Revert reloads the border the dialog was constructed with.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace FarPoint.Win
{
	/// <summary>
	/// A UI for editing different border styles and definitions
	/// </summary>
	public class BorderEditorUI : System.Windows.Forms.Form
	{

		#region Properties

		/// <summary>
		/// The border passed to the constructor; Revert reloads it, and the shown code assigns it
		/// nowhere else.
		/// </summary>
		IBorder border = null;
		/// <summary>
		/// True only while SetBorder is filling the controls, so that their change events do not
		/// rebuild or replace the border being loaded.
		/// </summary>
		bool suspendDrawBorder = false;
		#endregion Properties

		#region Events
		/// <summary>
		/// Raised by the Apply button with the border built from the current field values, before
		/// the dialog closes.
		/// </summary>
		public event ApplyBorderEventHandler ApplyChanged = null;

		/// <summary>
		/// Raised by the Cancel button, before the dialog closes, with no border data.
		/// </summary>
		public event EventHandler DiscardChanged = null;
		#endregion Events

		#region Implementation

		/// <summary>
		/// Starts the editor on a black line border of thickness 1.
		/// </summary>
		public BorderEditorUI() : this(new LineBorder(Color.Black, 1))
		{
		}
		
		/// <param name="border"></param>
		public BorderEditorUI(IBorder border)
		{
			// The controls must exist before localization and SetBorder touch them, and
			// localization runs first so the loaded border can then relabel the color captions.
			InitializeComponent();
			this.border = border;
			InitializeLocalization();
			SetBorder(border);
		}

		private void InitializeLocalization()
		{
			// Reads captions from the assembly's embedded resources; the per-kind labels set later
			// in SetBorderInternal overwrite label4 and label6.
			string strResPath = "FarPoint.Win.FpBorderEditorUIString";
			System.Resources.ResourceManager resMan = 
				new System.Resources.ResourceManager(strResPath, typeof(BorderEditorUI).Assembly);
			this.Text = resMan.GetString("BorderEditorUI.Title");
			label1.Text = resMan.GetString("Label.BorderType");	
			PrimaryGB.Text = resMan.GetString("GroupBox.PrimaryBorder");	
			label2.Text = resMan.GetString("Label.PrimaryThickness");	
			label4.Text = resMan.GetString("Label.PrimaryHighlightColor");	
			label8.Text = resMan.GetString("Label.Type");	
			label5.Text = resMan.GetString("Label.PrimaryShadowColor");
			CompoundGB.Text = resMan.GetString("GroupBox.SecondaryBorder");	
			label3.Text = resMan.GetString("Label.SecondaryThickness");	
			label6.Text = resMan.GetString("Label.SecondaryHighlightColor");	
			label7.Text = resMan.GetString("Label.SecondaryShadowColor");	
			groupBox1.Text = resMan.GetString("GroupBox.Preview");	
			ApplyButton.Text = resMan.GetString("Button.Apply");	
			NoApplyButton.Text = resMan.GetString("Button.Cancel");	
			RevertButton.Text = resMan.GetString("Button.Revert");		
		}

		/// <param name="border"></param>
		public virtual void SetBorder(IBorder border)
		{
			// Setting SelectedIndex and thickness text inside SetBorderInternal fires their change
			// handlers; with the flag set those handlers skip their work, so the combo handler
			// cannot swap in a default border mid-load.
			suspendDrawBorder = true;
			SetBorderInternal(border);
			suspendDrawBorder = false;
		}

		/// <param name="border"></param>
		protected virtual void SetBorderInternal(IBorder border)
{
	// RoundedLineBorder is tested before LineBorder because it is cast to LineBorder here, so it
	// is a LineBorder too and would otherwise take the plain line branch; combo index 0 to 4
	// follows the item order set in InitializeComponent.
	if(border is EmptyBorder)
	{
		BorderTypeCombo.SelectedIndex = 0;
		PrimaryGB.Visible = false;
		CompoundGB.Visible = false;
	}
	else if(border is RoundedLineBorder)
	{
		BorderTypeCombo.SelectedIndex = 2;
		PrimaryGB.Visible = true;
		CompoundGB.Visible = false;
		label4.Text = "Primary Color";
		label5.Visible = false;
		PrimaryShadowColor.Visible = false;
		PrimaryBevelCombo.Visible = false;
		label8.Visible = false;
		PrimaryThickness.Text = ((LineBorder)border).Thickness.ToString();			
		PrimaryHilightColor.BackColor = ((LineBorder)border).Color; 
	}
	else if(border is LineBorder)
	{
		BorderTypeCombo.SelectedIndex = 1;
		PrimaryGB.Visible = true;
		CompoundGB.Visible = false;
		label4.Text = "Primary Color";
		label5.Visible = false;
		PrimaryShadowColor.Visible = false;
		PrimaryBevelCombo.Visible = false;
		label8.Visible = false;
		PrimaryThickness.Text = ((LineBorder)border).Thickness.ToString();			
		PrimaryHilightColor.BackColor = ((LineBorder)border).Color; 
	}
	else if(border is BevelBorder)
	{
		BorderTypeCombo.SelectedIndex = 3;
		label4.Text = "Primary Highlight Color";
		PrimaryGB.Visible = true;
		CompoundGB.Visible = false;
		label5.Visible = true;
		PrimaryBevelCombo.Visible = true;
		label8.Visible = true;
		// Lowered maps to item 0 and any other type to item 1, matching the Lowered/Raised items
		// and the inverse mapping in ProcessData.
		PrimaryBevelCombo.SelectedIndex = ((BevelBorder)border).Type == BevelBorderType.Lowered?0:1;
		PrimaryShadowColor.Visible = true;
		PrimaryThickness.Text = ((BevelBorder)border).Thickness.ToString();			
		PrimaryHilightColor.BackColor = ((BevelBorder)border).Highlight; 
		PrimaryShadowColor.BackColor = ((BevelBorder)border).Shadow; 
	}
	else if(border is CompoundBorder)
	{
		BorderTypeCombo.SelectedIndex = 4;

		label5.Visible = true;
		PrimaryShadowColor.Visible = true;
		
		PrimaryGB.Visible = true;
		CompoundGB.Visible = true;        
		// The outside layer fills the primary group and the inside layer the secondary group; a
		// rounded outside layer takes the line branch, as RoundedLineBorder is a LineBorder.
		if(((CompoundBorder)border).Outside is LineBorder)
		{
			label4.Text = "Primary Color";
			label5.Visible = false;
			PrimaryBevelCombo.Visible = false;
			label8.Visible = false;
			PrimaryShadowColor.Visible = false;
			PrimaryThickness.Text = ((LineBorder)((CompoundBorder)border).Outside ).Thickness.ToString();			
			PrimaryHilightColor.BackColor = ((LineBorder)((CompoundBorder)border).Outside ).Color; 
		}
		else if(((CompoundBorder)border).Outside is BevelBorder)
		{
			label4.Text = "Primary Highlight Color";
			label5.Visible = true;
			PrimaryBevelCombo.Visible = true;
			label8.Visible = true;
			PrimaryBevelCombo.SelectedIndex = ((BevelBorder)((CompoundBorder)border).Outside ).Type == BevelBorderType.Lowered?0:1;
			PrimaryShadowColor.Visible = true;
			PrimaryThickness.Text = ((BevelBorder)((CompoundBorder)border).Outside ).Thickness.ToString();			
			PrimaryHilightColor.BackColor = ((BevelBorder)((CompoundBorder)border).Outside ).Highlight; 
			PrimaryShadowColor.BackColor = ((BevelBorder)((CompoundBorder)border).Outside ).Shadow; 
		}
	
		if(((CompoundBorder)border).Inside is LineBorder)
		{			
			label6.Text = "Secondary Color";
			label7.Visible = false;
			SecondaryBevelCombo.Visible = false;
			label9.Visible = false;
			SecondaryShadowColor.Visible = false;
			SecondaryThickness.Text = ((LineBorder)((CompoundBorder)border).Inside ).Thickness.ToString();			
			SecondaryHilightColor.BackColor = ((LineBorder)((CompoundBorder)border).Inside ).Color; 
		}
		else if(((CompoundBorder)border).Inside is BevelBorder)
		{	
			label6.Text = "Secondary Highlight Color";
			label7.Visible = true;
			SecondaryBevelCombo.Visible = true;
			label9.Visible = true;
			SecondaryBevelCombo.SelectedIndex = ((BevelBorder)((CompoundBorder)border).Inside ).Type == BevelBorderType.Lowered?0:1;
			SecondaryShadowColor.Visible = true;
			SecondaryThickness.Text = ((BevelBorder)((CompoundBorder)border).Inside ).Thickness.ToString();			
			SecondaryHilightColor.BackColor = ((BevelBorder)((CompoundBorder)border).Inside ).Highlight; 
			SecondaryShadowColor.BackColor = ((BevelBorder)((CompoundBorder)border).Inside ).Shadow; 
		}
	}
	// Assigned last so the given border replaces any preview that thickness or combo handlers
	// built from half-filled fields during this method.
	PreviewControl.Border = border;
}

		/// <param name="disposing"></param>
		protected override void Dispose( bool disposing )
		{
			// Only managed disposal releases the designer container.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Event Handling

		/// <summary>
		/// Rebuilds a border from the controls, choosing the kind by BorderTypeCombo's index; for
		/// example index 3 with PrimaryBevelCombo at 1 and thickness "2" gives a raised BevelBorder
		/// of thickness 2 with the primary highlight and shadow colors. Any other index returns
		/// null.
		/// </summary>
		private IBorder ProcessData()
		{
			IBorder newBorder = null;
			if(BorderTypeCombo.SelectedIndex==0)
			{
				EmptyBorder empty = new EmptyBorder();
				newBorder = empty;
			}
			else if(BorderTypeCombo.SelectedIndex==1)
			{
				LineBorder simple = new LineBorder(PrimaryHilightColor.BackColor, Convert.ToInt32(PrimaryThickness.Text)); 
				newBorder = simple;
			}
			else if(BorderTypeCombo.SelectedIndex==2)
			{
				RoundedLineBorder simple = new RoundedLineBorder(PrimaryHilightColor.BackColor, Convert.ToInt32(PrimaryThickness.Text)); 
				newBorder = simple;
			}
			else if(BorderTypeCombo.SelectedIndex==3)
			{
				BevelBorderType bType = (PrimaryBevelCombo.SelectedIndex == 0)?BevelBorderType.Lowered:BevelBorderType.Raised;
				BevelBorder simple = new BevelBorder(bType, PrimaryHilightColor.BackColor, 
					PrimaryShadowColor.BackColor, 
					Convert.ToInt32(PrimaryThickness.Text)); 
				newBorder = simple;
			}
			else if(BorderTypeCombo.SelectedIndex==4)
			{
				BevelBorderType bType1 = (PrimaryBevelCombo.SelectedIndex == 0)?BevelBorderType.Lowered:BevelBorderType.Raised;
				BevelBorderType bType2 = (SecondaryBevelCombo.SelectedIndex == 0)?BevelBorderType.Lowered:BevelBorderType.Raised;
				// The compound case builds each layer with the kind of the layer shown in the
				// preview, from the current field values. The outside layer comes from the primary
				// fields and the inside layer from the secondary fields.
				CompoundBorder shown = PreviewControl.Border as CompoundBorder;
				IBorder outside = BuildLayer(shown != null ? shown.Outside : null, bType1, PrimaryHilightColor.BackColor, 
					PrimaryShadowColor.BackColor, 
					Convert.ToInt32(PrimaryThickness.Text));
				IBorder inside = BuildLayer(shown != null ? shown.Inside : null, bType2, SecondaryHilightColor.BackColor, 
					SecondaryShadowColor.BackColor, 
					Convert.ToInt32(SecondaryThickness.Text));
				CompoundBorder comp = new CompoundBorder(outside, inside);
				newBorder = comp;
			}
			return newBorder;
		}

		/// <summary>
		/// A layer keeps the kind it shows in the preview: rounded line first, then line, which
		/// both use only the highlight color; bevel otherwise, including when nothing is shown.
		/// </summary>
		private IBorder BuildLayer(IBorder shown, BevelBorderType bType, Color hilight, Color shadow, int thickness)
		{
			if(shown is RoundedLineBorder)
				return new RoundedLineBorder(hilight, thickness);
			if(shown is LineBorder)
				return new LineBorder(hilight, thickness);
			return new BevelBorder(bType, hilight, shadow, thickness);
		}

		/// <summary>
		/// Listeners receive the border before Close, while the controls still hold their values.
		/// </summary>
		private void ApplyButtonClick(object sender, System.EventArgs e)
		{
			if(ApplyChanged != null)
				ApplyChanged(this, new ApplyBorderEventArgs(ProcessData()));
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		/// <summary>
		/// Also runs for the Escape key, since this button is the form's CancelButton.
		/// </summary>
		private void NoApplyButtonClick(object sender, System.EventArgs e)
		{
			if(DiscardChanged != null)
				DiscardChanged(this, new System.EventArgs());
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		/// <summary>
		/// Picking a kind replaces the fields with that kind's defaults rather than converting the
		/// current values; without the guard, loading a border through SetBorder would be replaced
		/// here.
		/// </summary>
		private void BorderTypeComboSelectedIndexChanged(object sender, System.EventArgs e)
		{	if(!suspendDrawBorder)
			{
				if(BorderTypeCombo.SelectedIndex==0)
					SetBorderInternal(new EmptyBorder());
				else if(BorderTypeCombo.SelectedIndex==1)
					SetBorderInternal(new LineBorder(Color.Black));
				else if(BorderTypeCombo.SelectedIndex==2)
					SetBorderInternal(new RoundedLineBorder(Color.Black));
				else if(BorderTypeCombo.SelectedIndex==3)
					SetBorderInternal(new BevelBorder(BevelBorderType.Lowered));
				else if(BorderTypeCombo.SelectedIndex==4)
				{
					// Both compound layers start lowered with thickness 1, using system control
					// colors so the default matches the surrounding theme.
					IBorder outside = new BevelBorder(BevelBorderType.Lowered, SystemColors.ControlLightLight, 
						SystemColors.ControlDark, 1);
					IBorder inside = new BevelBorder(BevelBorderType.Lowered, SystemColors.ControlLight, 
						SystemColors.ControlDarkDark, 1);
					SetBorderInternal(new CompoundBorder(outside, inside));
				}
			}
		}
		/// <summary>
		/// The dialog is seeded with the current color so it opens on it, and its Color is read
		/// back after it closes.
		/// </summary>
		private Color GetColor(Color incolor)
		{
			Color outcolor = incolor;
			ColorDialog colorDlg = new ColorDialog();
			colorDlg.AllowFullOpen = true;
			colorDlg.ShowHelp = true;
			colorDlg.Color = incolor;
			colorDlg.ShowDialog();
			outcolor = colorDlg.Color;
			return outcolor;
		}
		/// <summary>
		/// Each color button stores its color in its own BackColor, which ProcessData reads; the
		/// preview is then rebuilt at once.
		/// </summary>
		private void PrimaryHilightColorClick(object sender, System.EventArgs e)
		{
			((Button)sender).BackColor = GetColor(((Button)sender).BackColor);
			PreviewControl.Border = ProcessData();
		}

		private void PrimaryShadowColorClick(object sender, System.EventArgs e)
		{
			((Button)sender).BackColor = GetColor(((Button)sender).BackColor);
			PreviewControl.Border = ProcessData();
		}

		private void SecondaryHilightColorClick(object sender, System.EventArgs e)
		{
			((Button)sender).BackColor = GetColor(((Button)sender).BackColor);
			PreviewControl.Border = ProcessData();
		}

		private void SecondaryShadowColorClick(object sender, System.EventArgs e)
		{
			((Button)sender).BackColor = GetColor(((Button)sender).BackColor);
			PreviewControl.Border = ProcessData();		
		}

		/// <summary>
		/// Text that is not an int, including an empty box or a value past int range, is reset to
		/// "1" so ProcessData can always convert it; setting the text fires this handler again with
		/// the valid value.
		/// </summary>
		private void PrimaryThicknessTextChanged(object sender, System.EventArgs e)
		{
			try
			{
				int val = Convert.ToInt32(this.PrimaryThickness.Text);				
			}
			catch(FormatException)
			{
				this.PrimaryThickness.Text = "1";
			}
			catch(OverflowException)
			{
				this.PrimaryThickness.Text = "1";
			}
			if(!suspendDrawBorder)
				PreviewControl.Border = ProcessData();
		}

		/// <summary>
		/// Same reset to "1" as the primary thickness, applied to the inside layer's field.
		/// </summary>
		private void SecondaryThicknessTextChanged(object sender, System.EventArgs e)
		{
			try
			{
				int val = Convert.ToInt32(this.SecondaryThickness.Text);				
			}
			catch(FormatException)
			{
				this.SecondaryThickness.Text = "1";
			}
			catch(OverflowException)
			{
				this.SecondaryThickness.Text = "1";
			}
			if(!suspendDrawBorder)
			PreviewControl.Border = ProcessData();
		}

		/// <summary>
		/// The bevel type only reaches the border through ProcessData, so a change just rebuilds
		/// the preview when not loading.
		/// </summary>
		private void PrimaryBevelComboSelectedIndexChanged(object sender, System.EventArgs e)
		{	
			if(!suspendDrawBorder)
				PreviewControl.Border = ProcessData();

		}

		private void SecondaryBevelComboSelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(!suspendDrawBorder)
				PreviewControl.Border = ProcessData();		
		}

		/// <summary>
		/// Discards edits by reloading the constructor's border, suspended like the first load.
		/// </summary>
		private void RevertButtonClick(object sender, System.EventArgs e)
		{
			SetBorder(border);
		}
		#endregion Event Handling

		#region Webdesigner generated code
		//Required by the Designer
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Designer-created controls; the Primary group holds the outside layer's fields and
		/// CompoundGB the inside layer's, with label8 and label9 captioning the bevel type combos.
		/// </summary>
		private System.Windows.Forms.Button RevertButton;
		private System.Windows.Forms.Button NoApplyButton;
		private System.Windows.Forms.Button ApplyButton;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox CompoundGB;
		private System.Windows.Forms.ComboBox SecondaryBevelCombo;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Button SecondaryShadowColor;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Button SecondaryHilightColor;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.TextBox SecondaryThickness;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox BorderTypeCombo;
		private System.Windows.Forms.GroupBox PrimaryGB;
		private System.Windows.Forms.ComboBox PrimaryBevelCombo;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Button PrimaryShadowColor;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Button PrimaryHilightColor;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox PrimaryThickness;
		private System.Windows.Forms.Label label2;
		private SuperEditPreview PreviewControl;
		
		/// <summary>
		/// Builds and lays out the controls and wires every change handler; the BorderTypeCombo
		/// items are listed in the index order the code relies on, and Apply and Cancel are set as
		/// the form's accept and cancel buttons.
		/// </summary>
		private void InitializeComponent()
		{
			this.RevertButton = new System.Windows.Forms.Button();
			this.NoApplyButton = new System.Windows.Forms.Button();
			this.ApplyButton = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.PreviewControl = new FarPoint.Win.SuperEditPreview();
			this.CompoundGB = new System.Windows.Forms.GroupBox();
			this.SecondaryBevelCombo = new System.Windows.Forms.ComboBox();
			this.label9 = new System.Windows.Forms.Label();
			this.SecondaryShadowColor = new System.Windows.Forms.Button();
			this.label7 = new System.Windows.Forms.Label();
			this.SecondaryHilightColor = new System.Windows.Forms.Button();
			this.label6 = new System.Windows.Forms.Label();
			this.SecondaryThickness = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.BorderTypeCombo = new System.Windows.Forms.ComboBox();
			this.PrimaryGB = new System.Windows.Forms.GroupBox();
			this.PrimaryBevelCombo = new System.Windows.Forms.ComboBox();
			this.label8 = new System.Windows.Forms.Label();
			this.PrimaryShadowColor = new System.Windows.Forms.Button();
			this.label5 = new System.Windows.Forms.Label();
			this.PrimaryHilightColor = new System.Windows.Forms.Button();
			this.label4 = new System.Windows.Forms.Label();
			this.PrimaryThickness = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.groupBox1.SuspendLayout();
			this.CompoundGB.SuspendLayout();
			this.PrimaryGB.SuspendLayout();
			this.SuspendLayout();
			// 
			// RevertButton
			// 
			this.RevertButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.RevertButton.Location = new System.Drawing.Point(315, 285);
			this.RevertButton.Name = "RevertButton";
			this.RevertButton.Size = new System.Drawing.Size(64, 23);
			this.RevertButton.TabIndex = 27;
			this.RevertButton.Text = "Revert";
			this.RevertButton.Click += new System.EventHandler(this.RevertButtonClick);
			// 
			// NoApplyButton
			// 
			this.NoApplyButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.NoApplyButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.NoApplyButton.Location = new System.Drawing.Point(315, 258);
			this.NoApplyButton.Name = "NoApplyButton";
			this.NoApplyButton.Size = new System.Drawing.Size(64, 23);
			this.NoApplyButton.TabIndex = 24;
			this.NoApplyButton.Text = "Cancel";
			this.NoApplyButton.Click += new System.EventHandler(this.NoApplyButtonClick);
			// 
			// ApplyButton
			// 
			this.ApplyButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.ApplyButton.Location = new System.Drawing.Point(315, 231);
			this.ApplyButton.Name = "ApplyButton";
			this.ApplyButton.Size = new System.Drawing.Size(64, 23);
			this.ApplyButton.TabIndex = 23;
			this.ApplyButton.Text = "Apply";
			this.ApplyButton.Click += new System.EventHandler(this.ApplyButtonClick);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.PreviewControl);
			this.groupBox1.Location = new System.Drawing.Point(8, 225);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(298, 82);
			this.groupBox1.TabIndex = 25;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Preview";
			// 
			// PreviewControl
			// 
			this.PreviewControl.AllowClipboardKeys = true;
			this.PreviewControl.AutoHeight = false;
			this.PreviewControl.ButtonMarginColor = System.Drawing.SystemColors.Control;
			this.PreviewControl.Location = new System.Drawing.Point(13, 27);
			this.PreviewControl.Name = "EditPreview";
			this.PreviewControl.Size = new System.Drawing.Size(271, 38);
			this.PreviewControl.TabIndex = 0;
			this.PreviewControl.Text = null;
			// 
			// CompoundGB
			// 
			this.CompoundGB.Controls.Add(this.SecondaryBevelCombo);
			this.CompoundGB.Controls.Add(this.label9);
			this.CompoundGB.Controls.Add(this.SecondaryShadowColor);
			this.CompoundGB.Controls.Add(this.label7);
			this.CompoundGB.Controls.Add(this.SecondaryHilightColor);
			this.CompoundGB.Controls.Add(this.label6);
			this.CompoundGB.Controls.Add(this.SecondaryThickness);
			this.CompoundGB.Controls.Add(this.label3);
			this.CompoundGB.Location = new System.Drawing.Point(7, 135);
			this.CompoundGB.Name = "CompoundGB";
			this.CompoundGB.Size = new System.Drawing.Size(371, 86);
			this.CompoundGB.TabIndex = 22;
			this.CompoundGB.TabStop = false;
			this.CompoundGB.Text = "Compound Secondary Border";
			// 
			// SecondaryBevelCombo
			// 
			this.SecondaryBevelCombo.ItemHeight = 13;
			this.SecondaryBevelCombo.Items.AddRange(new object[] {
																	 "Lowered",
																	 "Raised"});
			this.SecondaryBevelCombo.Location = new System.Drawing.Point(86, 51);
			this.SecondaryBevelCombo.Name = "SecondaryBevelCombo";
			this.SecondaryBevelCombo.Size = new System.Drawing.Size(89, 21);
			this.SecondaryBevelCombo.TabIndex = 17;
			this.SecondaryBevelCombo.SelectedIndexChanged += new System.EventHandler(this.SecondaryBevelComboSelectedIndexChanged);
			// 
			// label9
			// 
			this.label9.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.label9.Location = new System.Drawing.Point(16, 52);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(66, 18);
			this.label9.TabIndex = 16;
			this.label9.Text = "Type";
			// 
			// SecondaryShadowColor
			// 
			this.SecondaryShadowColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.SecondaryShadowColor.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.SecondaryShadowColor.Location = new System.Drawing.Point(330, 48);
			this.SecondaryShadowColor.Name = "SecondaryShadowColor";
			this.SecondaryShadowColor.Size = new System.Drawing.Size(30, 21);
			this.SecondaryShadowColor.TabIndex = 14;
			this.SecondaryShadowColor.Click += new System.EventHandler(this.SecondaryShadowColorClick);
			// 
			// label7
			// 
			this.label7.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.label7.Location = new System.Drawing.Point(179, 51);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(141, 20);
			this.label7.TabIndex = 13;
			this.label7.Text = "Secondary Shadow Color";
			// 
			// SecondaryHilightColor
			// 
			this.SecondaryHilightColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.SecondaryHilightColor.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.SecondaryHilightColor.Location = new System.Drawing.Point(330, 21);
			this.SecondaryHilightColor.Name = "SecondaryHilightColor";
			this.SecondaryHilightColor.Size = new System.Drawing.Size(30, 21);
			this.SecondaryHilightColor.TabIndex = 12;
			this.SecondaryHilightColor.Click += new System.EventHandler(this.SecondaryHilightColorClick);
			// 
			// label6
			// 
			this.label6.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.label6.Location = new System.Drawing.Point(179, 21);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(141, 20);
			this.label6.TabIndex = 11;
			this.label6.Text = "Secondary Highlight Color";
			// 
			// SecondaryThickness
			// 
			this.SecondaryThickness.Location = new System.Drawing.Point(136, 20);
			this.SecondaryThickness.Name = "SecondaryThickness";
			this.SecondaryThickness.Size = new System.Drawing.Size(32, 20);
			this.SecondaryThickness.TabIndex = 10;
			this.SecondaryThickness.Text = "1";
			this.SecondaryThickness.TextChanged += new System.EventHandler(this.SecondaryThicknessTextChanged);
			// 
			// label3
			// 
			this.label3.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.label3.Location = new System.Drawing.Point(12, 23);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(124, 20);
			this.label3.TabIndex = 9;
			this.label3.Text = "Secondary Thickness";
			// 
			// label1
			// 
			this.label1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.label1.Location = new System.Drawing.Point(14, 7);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(167, 18);
			this.label1.TabIndex = 20;
			this.label1.Text = "Border Type";
			// 
			// BorderTypeCombo
			// 
			this.BorderTypeCombo.ItemHeight = 13;
			this.BorderTypeCombo.Items.AddRange(new object[] {
																 "EmptyBorder",
																 "LineBorder",
																 "RoundedLineBorder",
																 "BevelBorder",
																 "CompoundBorder"});
			this.BorderTypeCombo.Location = new System.Drawing.Point(186, 6);
			this.BorderTypeCombo.Name = "BorderTypeCombo";
			this.BorderTypeCombo.Size = new System.Drawing.Size(189, 21);
			this.BorderTypeCombo.TabIndex = 21;
			this.BorderTypeCombo.SelectedIndexChanged += new System.EventHandler(this.BorderTypeComboSelectedIndexChanged);
			// 
			// PrimaryGB
			// 
			this.PrimaryGB.Controls.Add(this.PrimaryBevelCombo);
			this.PrimaryGB.Controls.Add(this.label8);
			this.PrimaryGB.Controls.Add(this.PrimaryShadowColor);
			this.PrimaryGB.Controls.Add(this.label5);
			this.PrimaryGB.Controls.Add(this.PrimaryHilightColor);
			this.PrimaryGB.Controls.Add(this.label4);
			this.PrimaryGB.Controls.Add(this.PrimaryThickness);
			this.PrimaryGB.Controls.Add(this.label2);
			this.PrimaryGB.Location = new System.Drawing.Point(7, 36);
			this.PrimaryGB.Name = "PrimaryGB";
			this.PrimaryGB.Size = new System.Drawing.Size(371, 93);
			this.PrimaryGB.TabIndex = 26;
			this.PrimaryGB.TabStop = false;
			this.PrimaryGB.Text = "Primary Border";
			// 
			// PrimaryBevelCombo
			// 
			this.PrimaryBevelCombo.ItemHeight = 13;
			this.PrimaryBevelCombo.Items.AddRange(new object[] {
																   "Lowered",
																   "Raised"});
			this.PrimaryBevelCombo.Location = new System.Drawing.Point(82, 49);
			this.PrimaryBevelCombo.Name = "PrimaryBevelCombo";
			this.PrimaryBevelCombo.Size = new System.Drawing.Size(89, 21);
			this.PrimaryBevelCombo.TabIndex = 15;
			this.PrimaryBevelCombo.SelectedIndexChanged += new System.EventHandler(this.PrimaryBevelComboSelectedIndexChanged);
			// 
			// label8
			// 
			this.label8.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.label8.Location = new System.Drawing.Point(12, 50);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(66, 18);
			this.label8.TabIndex = 14;
			this.label8.Text = "Type";
			// 
			// PrimaryShadowColor
			// 
			this.PrimaryShadowColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.PrimaryShadowColor.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.PrimaryShadowColor.Location = new System.Drawing.Point(330, 46);
			this.PrimaryShadowColor.Name = "PrimaryShadowColor";
			this.PrimaryShadowColor.Size = new System.Drawing.Size(30, 21);
			this.PrimaryShadowColor.TabIndex = 13;
			this.PrimaryShadowColor.Click += new System.EventHandler(this.PrimaryShadowColorClick);
			// 
			// label5
			// 
			this.label5.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.label5.Location = new System.Drawing.Point(179, 49);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(141, 20);
			this.label5.TabIndex = 12;
			this.label5.Text = "Primary Shadow Color";
			// 
			// PrimaryHilightColor
			// 
			this.PrimaryHilightColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.PrimaryHilightColor.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.PrimaryHilightColor.Location = new System.Drawing.Point(330, 19);
			this.PrimaryHilightColor.Name = "PrimaryHilightColor";
			this.PrimaryHilightColor.Size = new System.Drawing.Size(30, 21);
			this.PrimaryHilightColor.TabIndex = 11;
			this.PrimaryHilightColor.Click += new System.EventHandler(this.PrimaryHilightColorClick);
			// 
			// label4
			// 
			this.label4.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.label4.Location = new System.Drawing.Point(179, 19);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(141, 20);
			this.label4.TabIndex = 10;
			this.label4.Text = "Primary Highlight Color";
			// 
			// PrimaryThickness
			// 
			this.PrimaryThickness.Location = new System.Drawing.Point(136, 22);
			this.PrimaryThickness.Name = "PrimaryThickness";
			this.PrimaryThickness.Size = new System.Drawing.Size(32, 20);
			this.PrimaryThickness.TabIndex = 9;
			this.PrimaryThickness.Text = "1";
			this.PrimaryThickness.TextChanged += new System.EventHandler(this.PrimaryThicknessTextChanged);
			// 
			// label2
			// 
			this.label2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.label2.Location = new System.Drawing.Point(13, 23);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(123, 20);
			this.label2.TabIndex = 8;
			this.label2.Text = "Primary Thickness";
			// 
			// BorderEditorUI
			// 
			this.AcceptButton = this.ApplyButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.NoApplyButton;
			this.ClientSize = new System.Drawing.Size(384, 313);
			this.ControlBox = false;
			this.Controls.Add(this.RevertButton);
			this.Controls.Add(this.NoApplyButton);
			this.Controls.Add(this.ApplyButton);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.CompoundGB);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.BorderTypeCombo);
			this.Controls.Add(this.PrimaryGB);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "BorderEditorUI";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "FarPoint Border Editor";
			this.groupBox1.ResumeLayout(false);
			this.CompoundGB.ResumeLayout(false);
			this.PrimaryGB.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		#endregion
	}
}
