/*
 * A user control that pairs a CSV data file browser with two radio buttons recording whether the
 * choice tasks include a none option. Its properties and FileNameChanged event forward to the
 * inner browser, so a parent can read the file name and its validity without reaching into child
 * controls. NoneOption maps the radio pair to ChoiceTaskNoneOption and refuses the dual response
 * value, which this single-file view cannot show.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BRASATEC.Application;
using BRASATEC.Data;
using BRASATEC.Data.CBC;
using BRASATEC.Data.IO;

namespace BRASATEC.Forms.Controls.CBC
{
    /// <summary>
    /// A user control to view and update information about a CSV file. Contains additional
    /// options information.
    /// </summary>
    public class SingleCSVFileView : UserControl
    {
        #region Instance Variables

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lblDataFile;
        private BRASATEC.Forms.Controls.FileBrowser browserDataFile;
        private BRASATEC.Forms.Controls.GroupPanel groupDataInfo;
        private BRASATEC.Forms.Controls.GroupBox groupNoneType;
        private System.Windows.Forms.RadioButton rdNone;
        private System.Windows.Forms.RadioButton rdNoNone;

        #endregion

        #region Constructors

        /// <summary>
        /// Public Constructor.
        /// </summary>
        public SingleCSVFileView()
        {
            // Assigned after InitializeComponent, which would otherwise reset the filter to an
            // empty string.
            InitializeComponent();

            // Assign File Filters
            browserDataFile.FileFilter = CSVFile.FileFilter;
        }

        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblDataFile = new System.Windows.Forms.Label();
            this.browserDataFile = new BRASATEC.Forms.Controls.FileBrowser();
            this.groupDataInfo = new BRASATEC.Forms.Controls.GroupPanel();
            this.groupNoneType = new BRASATEC.Forms.Controls.GroupBox();
            this.rdNone = new System.Windows.Forms.RadioButton();
            this.rdNoNone = new System.Windows.Forms.RadioButton();
            this.groupDataInfo.SuspendLayout();
            this.groupNoneType.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblDataFile
            // 
            this.lblDataFile.AutoSize = true;
            this.lblDataFile.Location = new System.Drawing.Point(-3, 0);
            this.lblDataFile.Name = "lblDataFile";
            this.lblDataFile.Size = new System.Drawing.Size(46, 13);
            this.lblDataFile.TabIndex = 2;
            this.lblDataFile.Text = "Data file";
            // 
            // browserDataFile
            // 
            this.browserDataFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.browserDataFile.BrowseButtonText = "Browse...";
            this.browserDataFile.BrowseDialogTitle = "Select data file";
            this.browserDataFile.DefaultFolder = "";
            this.browserDataFile.ErrorColor = System.Drawing.Color.Red;
            this.browserDataFile.FileFilter = "";
            this.browserDataFile.FileMustExist = true;
            this.browserDataFile.FileName = "";
            this.browserDataFile.FileNotFoundText = "The file does not exist.";
            this.browserDataFile.GlobalizationTag = "tagFileBrowser";
            this.browserDataFile.InvalidCharactersText = "The filename has invalid characters (.";
            this.browserDataFile.InvalidExtensionText = "The file does not have a correct extension.";
            this.browserDataFile.Location = new System.Drawing.Point(0, 16);
            this.browserDataFile.Name = "browserDataFile";
            this.browserDataFile.Size = new System.Drawing.Size(600, 20);
            this.browserDataFile.TabIndex = 3;
            this.browserDataFile.TextColor = System.Drawing.SystemColors.WindowText;
            // 
            // groupDataInfo
            // 
            this.groupDataInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupDataInfo.BackColor = System.Drawing.SystemColors.Window;
            this.groupDataInfo.Controls.Add(this.groupNoneType);
            this.groupDataInfo.EndColor = System.Drawing.SystemColors.ControlLightLight;
            this.groupDataInfo.Location = new System.Drawing.Point(0, 42);
            this.groupDataInfo.Name = "groupDataInfo";
            this.groupDataInfo.ShowClose = false;
            this.groupDataInfo.Size = new System.Drawing.Size(600, 93);
            this.groupDataInfo.StartColor = System.Drawing.SystemColors.Control;
            this.groupDataInfo.TabIndex = 9;
            this.groupDataInfo.TabStop = false;
            this.groupDataInfo.Text = "Additional data information";
            // 
            // groupNoneType
            // 
            this.groupNoneType.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupNoneType.Controls.Add(this.rdNone);
            this.groupNoneType.Controls.Add(this.rdNoNone);
            this.groupNoneType.DrawBox = false;
            this.groupNoneType.Location = new System.Drawing.Point(3, 23);
            this.groupNoneType.Name = "groupNoneType";
            this.groupNoneType.Size = new System.Drawing.Size(322, 70);
            this.groupNoneType.TabIndex = 5;
            this.groupNoneType.TabStop = false;
            this.groupNoneType.Text = "None Option";
            // 
            // rdNone
            // 
            this.rdNone.AutoSize = true;
            this.rdNone.Location = new System.Drawing.Point(14, 42);
            this.rdNone.Name = "rdNone";
            this.rdNone.Size = new System.Drawing.Size(131, 17);
            this.rdNone.TabIndex = 1;
            this.rdNone.Text = "None option is present";
            this.rdNone.UseVisualStyleBackColor = true;
            // 
            // rdNoNone
            // 
            this.rdNoNone.AutoSize = true;
            this.rdNoNone.Checked = true;
            this.rdNoNone.Location = new System.Drawing.Point(14, 19);
            this.rdNoNone.Name = "rdNoNone";
            this.rdNoNone.Size = new System.Drawing.Size(136, 17);
            this.rdNoNone.TabIndex = 0;
            this.rdNoNone.TabStop = true;
            this.rdNoNone.Text = "No none option present";
            this.rdNoNone.UseVisualStyleBackColor = true;
            // 
            // SingleCSVFileView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.groupDataInfo);
            this.Controls.Add(this.browserDataFile);
            this.Controls.Add(this.lblDataFile);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "SingleCSVFileView";
            this.Size = new System.Drawing.Size(600, 135);
            this.groupDataInfo.ResumeLayout(false);
            this.groupNoneType.ResumeLayout(false);
            this.groupNoneType.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #region Events

        /// <summary>
        /// A publicly accessible event to notify the parent window that the filename of 
        /// the browser has changed.
        /// </summary>
        public event FileOperationHandler FileNameChanged
        {
            // Handlers attach straight to the browser's own event, so they fire exactly when the
            // browser raises it.
            add { browserDataFile.FileNameChanged += value; }
            remove { browserDataFile.FileNameChanged -= value; }
        }

        /// <summary>
        /// An overriden event handler to handle mouse clicks for this control and its
        /// children.
        /// </summary>
        public new event MouseEventHandler MouseClick
        {
            // Hides the base event so that one subscription also covers the label and the browser;
            // clicks on the none option group and its radio buttons are not included.
            add
            {
                base.MouseClick += value;
                lblDataFile.MouseClick += value;
                browserDataFile.MouseClick += value;
            }

            remove
            {
                // Must detach from the same three controls as add, or handlers would stay attached
                // to the children.
                base.MouseClick -= value;
                lblDataFile.MouseClick -= value;
                browserDataFile.MouseClick -= value;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Property for the Data File name, creates methods to get and set the name
        /// vs the internal representation.
        /// </summary>
        public string DataFile
        {
            // Reads the browser live, so no copy of the name is kept here.
            get { return browserDataFile.FileName; }
            set { browserDataFile.FileName = value; }
        }

        /// <summary>
        /// Default folder to navigate to when selecting a file. This is a link
        /// to the internal components default folder property.
        /// </summary>
        public string DefaultFolder
        {
            get { return browserDataFile.DefaultFolder; }
            set { browserDataFile.DefaultFolder = value; }
        }

        /// <summary>
        /// True if the browserDataFile contains a valid filename, false otherwise.
        /// </summary>
        public bool IsValidDataFile
        {
            // Validity is whatever the browser reports; it is set up to require an existing file
            // and applies the CSV filter.
            get { return browserDataFile.IsValid; }
        }

        /// <summary>
        /// The property that is the representation of the chosen none option. Setting 
        /// this property ensures a radio button gets checked.
        /// </summary>
        public ChoiceTaskNoneOption NoneOption
        {
            get
            {
                // Both radios share one group box, so anything other than rdNone being checked is
                // reported as NotPresent; DualResponse is never returned.
                if (rdNone.Checked)
                    return ChoiceTaskNoneOption.Present;
                else
                    return ChoiceTaskNoneOption.NotPresent;
            }
            set
            {
                // Callers that pass DualResponse get a plain Exception and must handle it
                // themselves.
                if (value == ChoiceTaskNoneOption.DualResponse)
                {
                    // Not valid for single CSV files
                    throw new Exception("Dual response none is not a valid none option for single csv files");
                }
                else if(value==ChoiceTaskNoneOption.Present)
                {
                    // Checking one radio clears the other, since both sit in the same container.
                    rdNone.Checked = true;
                }
                else
                {
                    rdNoNone.Checked = true;
                }
            }
        }

        #endregion
    }
}
