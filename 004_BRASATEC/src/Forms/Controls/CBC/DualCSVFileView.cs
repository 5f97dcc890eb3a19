/*
 * A Windows Forms control for picking the design file and the response file of a paired CSV
 * import, plus the response type: discrete choice or chip allocation, with an optional
 * dual-response-none flag. Both file browsers use the CSV file filter. FileNameChanged and
 * MouseClick subscriptions are passed on to the child controls, so a host can listen in one place.
 * The checkbox is enabled only while discrete choice is selected and bDesignHasNone is false. The
 * constructor, rdChoice_CheckedChanged and the DesignHasNone setter each apply this rule, so a
 * change to it must be made in all three.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using BRASATEC.Application;
using BRASATEC.Data;
using BRASATEC.Data.CBC;
using BRASATEC.Data.IO;

namespace BRASATEC.Forms.Controls.CBC {
	/// <summary>
	/// Define a FileView control for <see cref="DualCSV"/> files.
	/// </summary>
/// <seealso cref="CSVFileView "/>
	public class DualCSVFileView : UserControl {
		
		#region Event handling
		
		/// <summary>
		/// Fires when a filename changes.
		/// </summary>
		public event FileOperationHandler FileNameChanged
		{
			// One subscription fires for a name change in either browser. Remove detaches from the
			// same two browsers, so the two lists must match.
			add {
				browserDesignFile.FileNameChanged += value;
				browserResponseFile.FileNameChanged += value;
			}
			remove 
			{
				browserDesignFile.FileNameChanged -= value;
				browserResponseFile.FileNameChanged -= value;
			}
		}
		
		/// <summary>
		/// Handles a user clicking on the mouse.
		/// </summary>
		public new event MouseEventHandler MouseClick {
			// The new modifier hides the base event. Each handler is attached to the control
			// itself and to every listed child, so a click anywhere on the labels, browsers,
			// groups, radio buttons or checkbox reaches the host. A child added here needs a
			// matching line in remove.
			add {
				base.MouseClick += value;
				this.lblDesignFile.MouseClick += value;
				this.browserDesignFile.MouseClick += value;
				this.lblResponseFile.MouseClick += value;
				this.browserResponseFile.MouseClick += value;
				this.groupDataInfo.MouseClick += value;
				this.groupResponseType.MouseClick += value;
				this.rdChoice.MouseClick += value;
				this.rdConstantSum.MouseClick += value;
				this.ckDualResponseNone.MouseClick += value;
			}
			remove {
				base.MouseClick -= value;
				this.lblDesignFile.MouseClick -= value;
				this.browserDesignFile.MouseClick -= value;
				this.lblResponseFile.MouseClick -= value;
				this.browserResponseFile.MouseClick -= value;
				this.groupDataInfo.MouseClick -= value;
				this.groupResponseType.MouseClick -= value;
				this.rdChoice.MouseClick -= value;
				this.rdConstantSum.MouseClick -= value;
				this.ckDualResponseNone.MouseClick -= value;
			}
		}
		
		#endregion
		
		#region Properties

		/// <summary>
		/// The name of the file.
		/// </summary>
		public string DesignFile 
		{
			get { return this.browserDesignFile.FileName; }
			set { this.browserDesignFile.FileName = value; }
		}
		/// <summary>
		/// The name of the file.
		/// </summary>
		public string ResponseFile 
		{
			get { return this.browserResponseFile.FileName; }
			set { this.browserResponseFile.FileName = value; }
		}
		/// <summary>
		/// The default folder for the browsers.
		/// </summary>
		public string DefaultFolder 
		{
			get { 
				// return only the design file folder. It is used as a refrence to cTbs,
				// which is located in design-file folder
				return this.browserDesignFile.DefaultFolder; 
			}
			// Both browsers get the same folder, so the design-only getter returns what was set
			// unless a browser's folder is changed directly.
			set { 
				this.browserDesignFile.DefaultFolder = value; 
				this.browserResponseFile.DefaultFolder = value; 
			}
		}
		
		/// <summary>
		/// True if the Choice + Dual response says the respondent did not choose either concept, false otherwise.
		/// </summary>
		public bool DualResponseNone {
			get {
				// The checkbox is ignored under chip allocation: with the box checked and
				// rdConstantSum selected, this returns false.
				return this.rdChoice.Checked && this.ckDualResponseNone.Checked;
			}
		}
		/// <summary>
		/// True if the Choice-data design says the respondent chose none of the concepts
		/// in the CBC. This overrides the checkbox value Dual response none.
		/// </summary>
		private bool bDesignHasNone;
		/// <summary>
		/// True if the Choice-data design says the respondent chose none of the concepts
		/// in the CBC. This overrides the checkbox value Dual response none.
		/// </summary>
		public bool DesignHasNone
		{
			set
			{
				this.bDesignHasNone = value;
				// Follows the same rule as rdChoice_CheckedChanged, so a false value re-enables
				// the checkbox while discrete choice is selected.
				this.ckDualResponseNone.Enabled = this.rdChoice.Checked && !value;
			}
			get 
			{
				return this.bDesignHasNone;
			}
		}

		/// <summary>
		/// The choice task-question response type selected by the radio buttons.
		/// </summary>
		public ChoiceTaskResponseType ResponseType
		{
			get {
				// Discrete choice maps to PerTask and chip allocation maps to PerConcept. The
				// throw is reached only if neither radio button is checked.
				if (this.rdChoice.Checked) return ChoiceTaskResponseType.PerTask;
				else if (this.rdConstantSum.Checked) return ChoiceTaskResponseType.PerConcept;
				else throw new Exception("Internal error: Report this to Example Vendor.  Somebody really screwed up.");
			}
		}
		/// <summary>
		/// Returns true if the specified DESIGN is a valid path.
		/// </summary>
		public bool IsValidDesignFile {
			get { return this.browserDesignFile.IsValid; }
		}
		/// <summary>
		/// Returns true if the specified RESPONSE is a valid path.
		/// </summary>
		public bool IsValidResponseFile {
			get { return this.browserResponseFile.IsValid; }
		}
		#endregion
		
		/// <summary>
		/// Create a new <see cref="DualCSVFileView"/> control.
		/// </summary>
		public DualCSVFileView()
		{
			// This must run first because it creates the browsers and the checkbox used below. It
			// also sets both filters to empty, which the next two lines then replace.
			InitializeComponent();

			this.browserDesignFile.FileFilter = CSVFile.FileFilter;
			this.browserResponseFile.FileFilter = CSVFile.FileFilter;
			// bDesignHasNone is still false at this point and rdChoice starts checked, so the
			// checkbox starts enabled.
			this.ckDualResponseNone.Enabled = this.rdChoice.Checked && !this.bDesignHasNone;
		}

		#region GUI events
		
		/// <summary>
		/// Wired in InitializeComponent. Both radio buttons share groupResponseType, so selecting
		/// chip allocation unchecks rdChoice, raises this handler and disables the checkbox.
		/// </summary>
		private void rdChoice_CheckedChanged(object sender, EventArgs e)
		{
			this.ckDualResponseNone.Enabled = this.rdChoice.Checked && !this.bDesignHasNone;
		}

		#endregion

		private System.Windows.Forms.Label lblDesignFile;
		private FileBrowser browserDesignFile;
		
		private GroupBox groupResponseType;
		private RadioButton rdConstantSum;
		private RadioButton rdChoice;
		
		private System.Windows.Forms.Label lblResponseFile;
		private FileBrowser browserResponseFile;

		/// <summary>
		/// groupDataInfo contains groupResponseType, which holds the two radio buttons and the
		/// checkbox.
		/// </summary>
		private GroupPanel groupDataInfo;
		private System.Windows.Forms.CheckBox ckDualResponseNone;
		private System.ComponentModel.IContainer components;

		protected override void Dispose( bool disposing ) {
			// The designer container is disposed only on an explicit dispose. The base call then
			// releases the child controls.
			if (disposing && components != null) components.Dispose();
			base.Dispose( disposing );
		}

		#region Designer generated code
		

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.lblDesignFile = new System.Windows.Forms.Label();
            this.lblResponseFile = new System.Windows.Forms.Label();
            this.groupDataInfo = new BRASATEC.Forms.Controls.GroupPanel();
            this.groupResponseType = new BRASATEC.Forms.Controls.GroupBox();
            this.ckDualResponseNone = new System.Windows.Forms.CheckBox();
            this.rdConstantSum = new System.Windows.Forms.RadioButton();
            this.rdChoice = new System.Windows.Forms.RadioButton();
            this.browserResponseFile = new BRASATEC.Forms.Controls.FileBrowser();
            this.browserDesignFile = new BRASATEC.Forms.Controls.FileBrowser();
            this.groupDataInfo.SuspendLayout();
            this.groupResponseType.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblDesignFile
            // 
            this.lblDesignFile.AutoSize = true;
            this.lblDesignFile.Location = new System.Drawing.Point(-3, 0);
            this.lblDesignFile.Name = "lblDesignFile";
            this.lblDesignFile.Size = new System.Drawing.Size(56, 13);
            this.lblDesignFile.TabIndex = 2;
            this.lblDesignFile.Text = "Design file";
            // 
            // lblResponseFile
            // 
            this.lblResponseFile.AutoSize = true;
            this.lblResponseFile.Location = new System.Drawing.Point(-3, 39);
            this.lblResponseFile.Name = "lblResponseFile";
            this.lblResponseFile.Size = new System.Drawing.Size(71, 13);
            this.lblResponseFile.TabIndex = 6;
            this.lblResponseFile.Text = "Response file";
            // 
            // groupDataInfo
            // 
            this.groupDataInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupDataInfo.BackColor = System.Drawing.SystemColors.Window;
            this.groupDataInfo.Controls.Add(this.groupResponseType);
            this.groupDataInfo.EndColor = System.Drawing.SystemColors.ControlLightLight;
            this.groupDataInfo.Location = new System.Drawing.Point(0, 81);
            this.groupDataInfo.Name = "groupDataInfo";
            this.groupDataInfo.ShowClose = false;
            this.groupDataInfo.Size = new System.Drawing.Size(600, 119);
            this.groupDataInfo.StartColor = System.Drawing.SystemColors.Control;
            this.groupDataInfo.TabIndex = 8;
            this.groupDataInfo.TabStop = false;
            this.groupDataInfo.Text = "Additional data information";
            // 
            // groupResponseType
            // 
            this.groupResponseType.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupResponseType.Controls.Add(this.ckDualResponseNone);
            this.groupResponseType.Controls.Add(this.rdConstantSum);
            this.groupResponseType.Controls.Add(this.rdChoice);
            this.groupResponseType.DrawBox = false;
            this.groupResponseType.Location = new System.Drawing.Point(3, 23);
            this.groupResponseType.Name = "groupResponseType";
            this.groupResponseType.Size = new System.Drawing.Size(322, 96);
            this.groupResponseType.TabIndex = 5;
            this.groupResponseType.TabStop = false;
            this.groupResponseType.Text = "Response Type";
            // 
            // ckDualResponseNone
            // 
            this.ckDualResponseNone.AutoSize = true;
            this.ckDualResponseNone.Location = new System.Drawing.Point(34, 40);
            this.ckDualResponseNone.Name = "ckDualResponseNone";
            this.ckDualResponseNone.Size = new System.Drawing.Size(233, 17);
            this.ckDualResponseNone.TabIndex = 2;
            this.ckDualResponseNone.Text = "Response file contains \'dual response none\'";
            this.ckDualResponseNone.UseVisualStyleBackColor = true;
            // 
            // rdConstantSum
            // 
            this.rdConstantSum.AutoSize = true;
            this.rdConstantSum.Location = new System.Drawing.Point(14, 61);
            this.rdConstantSum.Name = "rdConstantSum";
            this.rdConstantSum.Size = new System.Drawing.Size(230, 17);
            this.rdConstantSum.TabIndex = 1;
            this.rdConstantSum.Text = "Chip allocation (response for each concept)";
            this.rdConstantSum.UseVisualStyleBackColor = true;
            // 
            // rdChoice
            // 
            this.rdChoice.AutoSize = true;
            this.rdChoice.Checked = true;
            this.rdChoice.Location = new System.Drawing.Point(14, 19);
            this.rdChoice.Name = "rdChoice";
            this.rdChoice.Size = new System.Drawing.Size(222, 17);
            this.rdChoice.TabIndex = 0;
            this.rdChoice.TabStop = true;
            this.rdChoice.Text = "Discrete choice (single response per task)";
            this.rdChoice.UseVisualStyleBackColor = true;
            this.rdChoice.CheckedChanged += new System.EventHandler(this.rdChoice_CheckedChanged);
            // 
            // browserResponseFile
            // 
            this.browserResponseFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.browserResponseFile.BrowseButtonText = "Browse...";
            this.browserResponseFile.BrowseDialogTitle = "Select response file";
            this.browserResponseFile.DefaultFolder = "";
            this.browserResponseFile.ErrorColor = System.Drawing.Color.Red;
            this.browserResponseFile.FileFilter = "";
            this.browserResponseFile.FileMustExist = true;
            this.browserResponseFile.FileName = "";
            this.browserResponseFile.FileNotFoundText = "The file does not exist.";
            this.browserResponseFile.GlobalizationTag = "tagFileBrowser";
            this.browserResponseFile.InvalidExtensionText = "The file does not have a correct extension.";
            this.browserResponseFile.Location = new System.Drawing.Point(0, 55);
            this.browserResponseFile.Name = "browserResponseFile";
            this.browserResponseFile.Size = new System.Drawing.Size(600, 20);
            this.browserResponseFile.TabIndex = 7;
            this.browserResponseFile.TextColor = System.Drawing.SystemColors.WindowText;
            // 
            // browserDesignFile
            // 
            this.browserDesignFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.browserDesignFile.BrowseButtonText = "Browse...";
            this.browserDesignFile.BrowseDialogTitle = "Select design file";
            this.browserDesignFile.DefaultFolder = "";
            this.browserDesignFile.ErrorColor = System.Drawing.Color.Red;
            this.browserDesignFile.FileFilter = "";
            this.browserDesignFile.FileMustExist = true;
            this.browserDesignFile.FileName = "";
            this.browserDesignFile.FileNotFoundText = "The file does not exist.";
            this.browserDesignFile.GlobalizationTag = "tagFileBrowser";
            this.browserDesignFile.InvalidExtensionText = "The file does not have a correct extension.";
            this.browserDesignFile.Location = new System.Drawing.Point(0, 16);
            this.browserDesignFile.Name = "browserDesignFile";
            this.browserDesignFile.Size = new System.Drawing.Size(600, 20);
            this.browserDesignFile.TabIndex = 3;
            this.browserDesignFile.TextColor = System.Drawing.SystemColors.WindowText;
            // 
            // DualCSVFileView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.groupDataInfo);
            this.Controls.Add(this.browserResponseFile);
            this.Controls.Add(this.browserDesignFile);
            this.Controls.Add(this.lblDesignFile);
            this.Controls.Add(this.lblResponseFile);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "DualCSVFileView";
            this.Size = new System.Drawing.Size(600, 200);
            this.groupDataInfo.ResumeLayout(false);
            this.groupResponseType.ResumeLayout(false);
            this.groupResponseType.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

	}
}
