/*
 * Shows a check-box panel that switches an alpha-matrix setting between Covariates and None, with
 * a covariate view hosted inside the panel. Initialize hands over an IAlphaMatrixInfo, which sets
 * the check state and is also passed to the inner view. Later changes of the check box are written
 * back to that same object. The HeightChanged and RefreshCovariates events are forwarded straight
 * to the inner controls. When the panel reports a height change, this control grows or shrinks by
 * the same amount.
 */
using System;
using BRASATEC.Data.HierarchicalBayes;
using System.Windows.Forms;

namespace BRASATEC.Forms.Controls
{
    public class SimpleAlphaMatrixView : UserControl
    {
        IAlphaMatrixInfo AlphaMatrixInfo;

        private System.ComponentModel.IContainer components = null;
        private CheckBoxPanel rdpCovariates;
        private CovariateInfoView viewCovariates;

        /// <summary>
        /// Handlers are attached to the panel itself, so the sender they receive is the panel, not
        /// this control.
        /// </summary>
        public event HeightChangedHandler HeightChanged
        {
            add
            {
                rdpCovariates.HeightChanged += value;
            }
            remove
            {
                rdpCovariates.HeightChanged -= value;
            }
        }

        public event EventHandler RefreshCovariates
        {
            add
            {
                viewCovariates.RefreshCovariates += value;
            }
            remove
            {
                viewCovariates.RefreshCovariates -= value;
            }
        }

        public bool CovariatesClosed
        {
            get
            {
                return rdpCovariates.Closed;
            }
            set
            {
                rdpCovariates.Closed = value;
            }
        }

        /// <summary>
        /// Gets or sets the offset of the checkboxes' centers in title (which are vertically centered).
        /// Defaults to 100 pixels.
        /// </summary>
        [System.ComponentModel.DefaultValue( 100 )]
        public int TitleCenterOffset
        {
            get
            {
                return rdpCovariates.CheckBoxCenterOffset;
            }
            set
            {
                rdpCovariates.CheckBoxCenterOffset = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SimpleAlphaMatrixView"/> class.
        /// </summary>
        public SimpleAlphaMatrixView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initializes the specified alphainfo.
        /// </summary>
        /// <param name="alphainfo">The alphainfo.</param>
        public void Initialize( IAlphaMatrixInfo alphainfo )
        {
            AlphaMatrixInfo = alphainfo;
            LoadInfo();
        }

        private void LoadInfo()
        {
            // Skipped in the designer and before Initialize, leaving the controls as
            // InitializeComponent set them.
            if ( !DesignMode && AlphaMatrixInfo != null )
            {
                // The covariate view is kept disabled here; only its data source is assigned
                // below.
                viewCovariates.Enabled = false;

                // load options from survey
                var type = AlphaMatrixTypes.Default;
                // Default is passed in by reference, but the returned value decides the check
                // state: only Covariates checks the panel, any other result leaves it unchecked.
                var current = AlphaMatrixInfo.GetAlphaMatrixType( ref type );
                rdpCovariates.Checked = current == AlphaMatrixTypes.Covariates;
                viewCovariates.AlphaMatrixInfo = AlphaMatrixInfo;
            }
        }

        /// <summary>
        /// Refreshes the controls based on alpha matrix grid.
        /// </summary>
        public void RefreshDisplay()
        {
            viewCovariates.RefreshDisplay();
        }

        /// <summary>
        /// Restores the defaults.
        /// </summary>
        /// <param name="enumType">Type of the enum.</param>
        public void RestoreDefaults( AlphaMatrixTypes enumType )
        {
            // Only Covariates checks the panel; every other type clears it.
            rdpCovariates.Checked = (enumType == AlphaMatrixTypes.Covariates);
        }

        private void rdpCovariates_CheckedChanged( object sender, EventArgs e )
        {
            // Uses AlphaMatrixInfo without a null check, so Initialize must have supplied it
            // before the check state changes; unchecking writes None, not Default.
            AlphaMatrixInfo.SetAlphaMatrixType( rdpCovariates.Checked ? AlphaMatrixTypes.Covariates : AlphaMatrixTypes.None );
        }

        private void rdpCovariates_HeightChanged( object sender, int iNumPixels )
        {
            // Applies the panel's pixel delta to this control, e.g. a panel growing by 20 pixels
            // makes this control 20 pixels taller.
            Height += iNumPixels;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if ( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.rdpCovariates = new CheckBoxPanel();
            this.viewCovariates = new CovariateInfoView();
            this.rdpCovariates.SuspendLayout();
            this.SuspendLayout();
            // 
            // rdpCovariates
            // 
            this.rdpCovariates.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
            | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.rdpCovariates.BackColor = System.Drawing.SystemColors.Window;
            this.rdpCovariates.ButtonAlignment = System.Windows.Forms.VisualStyles.ContentAlignment.Center;
            this.rdpCovariates.CloseGlyphAlignment = System.Windows.Forms.VisualStyles.ContentAlignment.Center;
            this.rdpCovariates.Controls.Add( this.viewCovariates );
            this.rdpCovariates.EndColor = System.Drawing.SystemColors.ControlLightLight;
            this.rdpCovariates.StartColor = System.Drawing.SystemColors.Control;
            this.rdpCovariates.HeaderTextAlignment = System.Windows.Forms.VisualStyles.ContentAlignment.Left;
            this.rdpCovariates.Location = new System.Drawing.Point( 0, 0 );
            this.rdpCovariates.Margin = new System.Windows.Forms.Padding( 0 );
            this.rdpCovariates.Name = "rdpCovariates";
            this.rdpCovariates.Size = new System.Drawing.Size( 580, 400 );
            this.rdpCovariates.TabIndex = 5;
            this.rdpCovariates.TabStop = false;
            this.rdpCovariates.Text = "Use covariates";
            this.rdpCovariates.HeightChanged += new HeightChangedHandler( this.rdpCovariates_HeightChanged );
            this.rdpCovariates.CheckedChanged += new System.EventHandler( this.rdpCovariates_CheckedChanged );
            // 
            // viewCovariates
            // 
            this.viewCovariates.Dock = System.Windows.Forms.DockStyle.Fill;
            this.viewCovariates.Location = new System.Drawing.Point( 0, 20 );
            this.viewCovariates.Name = "viewCovariates";
            this.viewCovariates.ReadOnly = false;
            this.viewCovariates.Size = new System.Drawing.Size( 580, 380 );
            this.viewCovariates.TabIndex = 0;
            // 
            // SimpleAlphaMatrixView
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add( this.rdpCovariates );
            this.Margin = new System.Windows.Forms.Padding( 0 );
            this.Name = "SimpleAlphaMatrixView";
            this.Size = new System.Drawing.Size( 580, 400 );
            this.rdpCovariates.ResumeLayout( false );
            this.ResumeLayout( false );

        }
        #endregion
    }
}
