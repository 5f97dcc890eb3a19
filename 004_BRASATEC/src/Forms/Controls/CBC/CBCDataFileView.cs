/*
 * A user control for picking how CBC choice data is laid out (CHO/CHS, one CSV, or separate design
 * and response CSVs), which files hold it, the response type and the none option. Each choice is
 * written straight into the ICBCData object passed through DataInfo, and setting DataInfo fills
 * the controls back from it. Checking a layout radio button runs its handler, which shows only the
 * rows that layout needs, resizes the control and raises HeightChanged with the change in pixels
 * so the host can move what sits below. Context menu items pass the chosen file's path out through
 * events.
 */
using System;
using System.Windows.Forms;
using System.IO;
using BRASATEC.Data;
using BRASATEC.Forms;
using BRASATEC.Data.CBC;

namespace BRASATEC.Forms.Controls.CBC
{
    public partial class CBCDataFileView : UserControl
    {
        // arguments are file type, data file and response file
        public delegate void DataFileChangedHandler( CBCDataFileTypes enumType,
            string strDataFile, string strResponseFile );

        /// <summary>
        /// Receives the file path currently shown in the data or response file browser.
        /// </summary>
        public delegate void FileOperationHandler( string strFile );

        /// <summary>
        /// Null until DataInfo is assigned; the event handlers call it without a check, so DataInfo
        /// must be set before the user can change anything.
        /// </summary>
        private ICBCData IDataInfo;

        public CBCDataFileView()
        {
            // The designer checks rdChoice and rdNoNone before it attaches their handlers, so no
            // handler touches the null data object during construction.
            InitializeComponent();
        }


        #region Events

        public event DataFileChangedHandler DataFileChanged;
        public event FileOperationHandler EditDataFile;
        public event FileOperationHandler EditResponseFile;
        public event FileOperationHandler SummaryDataFile;
        public event FileOperationHandler ExtractDemographics;
        /// <summary>
        /// The int argument is the change in this control's height, negative when it shrinks.
        /// </summary>
        public event HeightChangedHandler HeightChanged;

        #endregion
        
        #region Properties

        /// <summary>
        /// Write-only; assigning it both stores the object and pushes its values into the controls.
        /// </summary>
        public ICBCData DataInfo
        {
            set
            {
                IDataInfo = value;
                // load values
                LoadInfo();
            }
        }

        /// <summary>
        /// The attribute only guides the designer's serialization; the actual state lives in the
        /// response info panel.
        /// </summary>
        [System.ComponentModel.DefaultValue( true )]
        public bool AdditionalInfoClosed
        {
            get
            {
                return groupResponseInfo.Closed;
            }
            set
            {
                groupResponseInfo.Closed = value;
            }
        }

        #endregion
        
        #region Loading

        /// <summary>
        /// Checking each radio button here fires its CheckedChanged handler, which writes the same
        /// value back to the data object and lays out the control. A RadioButton raises
        /// CheckedChanged only when its state changes, so a value that is already checked runs no
        /// handler.
        /// </summary>
        private void LoadInfo()
        {
            // check for design mode
            if ( this.DesignMode ) return;

            // A file type outside these three cases leaves whatever layout button is already
            // checked.
            switch ( IDataInfo.GetFileType() )
            {
                case CBCDataFileTypes.LegacyCho:
                    {
                        rdLegacyCho.Checked = true;
                        break;
                    }
                case CBCDataFileTypes.SingleCSV:
                    {
                        rdSingleCSV.Checked = true;
                        break;
                    }
                case CBCDataFileTypes.DualCSV:
                    {
                        rdDualCSV.Checked = true;
                        break;
                    }
            }
            
            // load files
            browserDataFile.FileName = IDataInfo.GetDataFile();
            browserResponseFile.FileName = IDataInfo.GetRespondentFile();

            // response type
            ChoiceTaskResponseType enumResponse = IDataInfo.GetResponseType();
            // Any response type other than PerTask is shown as chip allocation.
            if ( enumResponse == ChoiceTaskResponseType.PerTask )
            {
                rdChoice.Checked = true;
            }
            else
            {
                rdConstantSum.Checked = true;
            }

            // none
            ChoiceTaskNoneOption enumNone = IDataInfo.GetNoneOption();
            switch ( enumNone )
            {
                case ChoiceTaskNoneOption.NotPresent:
                    {
                        // The dual response checkbox only applies to discrete choice, so it is
                        // enabled here only when rdChoice is checked.
                        ckDualResponseNone.Enabled = rdChoice.Checked;
                        ckDualResponseNone.Checked = false;
                        rdNoNone.Checked = true;
                        break;
                    }
                case ChoiceTaskNoneOption.Present:
                    {
                        ckDualResponseNone.Enabled = false;
                        ckDualResponseNone.Checked = false;
                        rdNone.Checked = true;
                        break;
                    }
                // Any remaining option is treated as dual response none; checking the box fires
                // its handler, which stores DualResponse again.
                default:
                    {
                        ckDualResponseNone.Enabled = true;
                        ckDualResponseNone.Checked = true;
                        break;
                    }
            }
        }
        #endregion

        #region Event handling

        /// <summary>
        /// Each layout handler acts only on the button being checked, since the button being
        /// unchecked raises the same event.
        /// </summary>
        private void rdLegacyCho_CheckedChanged( object sender, EventArgs e )
        {
            if ( rdLegacyCho.Checked )
            {
                // set out
                IDataInfo.SetFileType( CBCDataFileTypes.LegacyCho );

                // update state
                lblDataFile.Visible = true;
                lblDataFile.Text = "Data file";
                browserDataFile.Visible = true;
                browserDataFile.FileFilter = IDataInfo.GetFileFilter(
                    CBCDataFileTypes.LegacyCho );
                // Edit, summary and extract are enabled only while the browser reports a valid
                // file; summary and extract are offered only for this layout.
                menuDataEdit.Enabled = browserDataFile.IsValid;
                menuDataSummary.Enabled = browserDataFile.IsValid;
                menuDataExtract.Enabled = browserDataFile.IsValid;

                // others
                groupNoneInfo.Visible = false;
                lblResponseFile.Visible = false;
                browserResponseFile.Visible = false;
                groupResponseInfo.Visible = false;
                // Holds the old height so the difference can be reported. With the designer sizes,
                // going from 270 to browserDataFile.Bottom + 1 = 96 + 20 + 1 = 117 reports -153.
                int top = this.Height;
                this.Height = browserDataFile.Bottom + 1;
                if ( HeightChanged != null )
                {
                    HeightChanged( this, this.Height - top );
                }
            }
        }

        private void rdSingleCSV_CheckedChanged( object sender, EventArgs e )
        {
            if ( rdSingleCSV.Checked )
            {
                // set out
                IDataInfo.SetFileType( CBCDataFileTypes.SingleCSV );

                // update state
                lblDataFile.Visible = true;
                lblDataFile.Text = "Data file";
                browserDataFile.Visible = true;
                browserDataFile.FileFilter = IDataInfo.GetFileFilter(
                    CBCDataFileTypes.SingleCSV );
                menuDataEdit.Enabled = browserDataFile.IsValid;
                menuDataSummary.Enabled = false;
                menuDataExtract.Enabled = false;

                // others
                groupNoneInfo.Visible = true;
                lblResponseFile.Visible = false;
                browserResponseFile.Visible = false;
                groupResponseInfo.Visible = false;
                int top = this.Height;
                // With the designer sizes the none panel ends at 122 + 93 = 215, so the height
                // becomes 216; from 270 that reports -54.
                this.Height = groupNoneInfo.Bottom + 1;
                if ( HeightChanged != null )
                {
                    HeightChanged( this, this.Height - top );
                }
            }
        }

        private void rdDualCSV_CheckedChanged( object sender, EventArgs e )
        {
            if ( rdDualCSV.Checked )
            {
                // set out
                IDataInfo.SetFileType( CBCDataFileTypes.DualCSV );

                // update state
                lblDataFile.Visible = true;
                // In this layout the main browser holds the design file and the second browser
                // holds the responses.
                lblDataFile.Text = "Design file";
                browserDataFile.Visible = true;
                browserDataFile.FileFilter = IDataInfo.GetFileFilter(
                    CBCDataFileTypes.DualCSV );
                menuDataEdit.Enabled = browserDataFile.IsValid;
                menuDataSummary.Enabled = false;
                menuDataExtract.Enabled = false;
                groupNoneInfo.Visible = false;
                lblResponseFile.Visible = true;
                browserResponseFile.Visible = true;
                browserResponseFile.FileFilter = IDataInfo.GetFileFilter(
                    CBCDataFileTypes.DualCSV );
                menuResponseEdit.Enabled = browserResponseFile.IsValid;

                // others
                groupResponseInfo.Visible = true;
                int top = this.Height;
                // Unlike the other layouts no extra pixel is added; with the designer sizes 165 +
                // 105 = 270, the control's full designed height.
                this.Height = groupResponseInfo.Bottom;
                if ( HeightChanged != null )
                {
                    HeightChanged( this, this.Height - top );
                }
            }
        }

        /// <summary>
        /// Stores the new path first so listeners that read the data object see it.
        /// </summary>
        private void browserDataFile_FileNameChanged( string strFileName )
        {
            IDataInfo.SetDataFile( strFileName );

            if ( DataFileChanged != null )
            {
                // The response path comes from the data object, not from the response browser.
                DataFileChanged( IDataInfo.GetFileType(), strFileName,
                    IDataInfo.GetRespondentFile() );
            }

            // update the state
            menuDataEdit.Enabled = browserDataFile.IsValid;
            if ( rdLegacyCho.Checked )
            {
                menuDataSummary.Enabled = browserDataFile.IsValid;
                menuDataExtract.Enabled = browserDataFile.IsValid;
            }

            if ( rdDualCSV.Checked )
            {
                // Re-evaluated after a data file change because the none option is read from the
                // data object, not from the radio buttons.
                ckDualResponseNone.Enabled = ( IDataInfo.GetNoneOption() !=
                    ChoiceTaskNoneOption.Present );
            }
        }

        private void rdNoNone_CheckedChanged( object sender, EventArgs e )
        {
            // Neither none handler checks the button's state, so each runs both when its button
            // turns on and when it turns off.
            IDataInfo.SetNoneOption( ChoiceTaskNoneOption.NotPresent );
        }

        private void rdNone_CheckedChanged( object sender, EventArgs e )
        {
            IDataInfo.SetNoneOption( ChoiceTaskNoneOption.Present );
        }

        private void browserResponseFile_FileNameChanged( string strFileName )
        {
            IDataInfo.SetRespondentFile( strFileName );
            menuResponseEdit.Enabled = browserResponseFile.IsValid;
        }

        /// <summary>
        /// The dual response checkbox is usable only for discrete choice and only when a separate
        /// none option is not present.
        /// </summary>
        private void rdChoice_CheckedChanged( object sender, EventArgs e )
        {
            IDataInfo.SetResponseType( ChoiceTaskResponseType.PerTask );
            ckDualResponseNone.Enabled = ( IDataInfo.GetNoneOption() !=
                ChoiceTaskNoneOption.Present );
        }

        private void rdConstantSum_CheckedChanged( object sender, EventArgs e )
        {
            IDataInfo.SetResponseType( ChoiceTaskResponseType.PerConcept );
            ckDualResponseNone.Enabled = false;
        }

        /// <summary>
        /// Unchecking maps back to NotPresent, so DualResponse and NotPresent are the only values
        /// this box writes.
        /// </summary>
        private void ckDualResponseNone_CheckedChanged( object sender, EventArgs e )
        {
            if ( ckDualResponseNone.Checked )
            {
                IDataInfo.SetNoneOption( ChoiceTaskNoneOption.DualResponse );
            }
            else
            {
                IDataInfo.SetNoneOption( ChoiceTaskNoneOption.NotPresent );
            }
        }

        /// <summary>
        /// The panel's height change is passed on only while the dual CSV layout shows it;
        /// otherwise the panel is hidden and the control's height is not tied to it.
        /// </summary>
        private void groupResponseInfo_HeightChanged( object sender, int iNumPixels )
        {
            if ( rdDualCSV.Checked )
            {
                this.Height += iNumPixels;
                if ( HeightChanged != null )
                {
                    HeightChanged( this, iNumPixels );
                }
            }
        }

        /// <summary>
        /// Same rule for the none panel, which is visible only in the single CSV layout.
        /// </summary>
        private void groupNoneInfo_HeightChanged( object sender, int iNumPixels )
        {
            if ( rdSingleCSV.Checked )
            {
                this.Height += iNumPixels;
                if ( HeightChanged != null )
                {
                    HeightChanged( this, iNumPixels );
                }
            }
        }

        private void menuDataBrowse_Click( object sender, EventArgs e )
        {
            browserDataFile.Browse();
        }

        private void menuDataEdit_Click( object sender, EventArgs e )
        {
            string strFile = browserDataFile.FileName;
            // The menu's enabled state reflects validity only as of the last file name change, so
            // the path is rechecked here: it must be non-empty, exist on disk now, and have a
            // listener before the event is raised.
            if ( ( strFile.Length > 0 ) && File.Exists( strFile ) &&
                ( EditDataFile != null ) )
                EditDataFile( strFile );
        }

        private void menuDataSummary_Click( object sender, EventArgs e )
        {
            string strFile = browserDataFile.FileName;
            // Same checks as edit; the menu item itself is enabled only in the CHO/CHS layout.
            if ( ( strFile.Length > 0 ) && File.Exists( strFile ) &&
                ( SummaryDataFile != null ) )
                SummaryDataFile( strFile );
        }

        private void menuResponseBrowse_Click( object sender, EventArgs e )
        {
            browserResponseFile.Browse();
        }

        private void menuResponseEdit_Click( object sender, EventArgs e )
        {
            string strFile = browserResponseFile.FileName;
            // The response file gets the same non-empty, exists and listener checks before the
            // event is raised.
            if ( ( strFile.Length > 0 ) && File.Exists( strFile ) &&
                ( EditResponseFile != null ) )
                EditResponseFile( strFile );
        }

        private void menuDataExtract_Click( object sender, EventArgs e )
        {
            string strFile = browserDataFile.FileName;
            // Extraction uses the data file path; its menu item is enabled only in the CHO/CHS
            // layout.
            if ( ( strFile.Length > 0 ) && File.Exists( strFile ) &&
                ( ExtractDemographics != null ) )
                ExtractDemographics( strFile );
        }

        #endregion
    }
}
