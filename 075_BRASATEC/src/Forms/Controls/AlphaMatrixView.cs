/*
 * A user control for choosing how a hierarchical-Bayes alpha matrix is specified: a default prior,
 * a custom prior given as a row of means and a symmetric variance matrix, or covariates. Assigning
 * AlphaMatrixInfo fills the panels from the info object and then starts pushing matrix edits back
 * to it, while each radio panel's CheckedChanged handler records the chosen type. When the
 * custom-prior or covariates panel changes height, the control resizes with it, and a custom-prior
 * change also shifts the covariates panel below it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BRASATEC.Data.HierarchicalBayes;

namespace BRASATEC.Forms.Controls
{
    public class AlphaMatrixView : UserControl
    {

        private IContainer components;
        #region Designer Fields

        private RadioPanel rdpCovariates;
        private RadioPanel rdpDefaultAlpha;
        private RadioPanel rdpCustomPriorAlpha;
        private SquareMatrixView viewPriorAlphaVariances;
        private MatrixView viewPriorAlphaMeans;
        private CovariateInfoView viewCovariates;

        #endregion

        /// <summary>
        /// Source and target of all alpha settings; null until AlphaMatrixInfo is assigned, and the
        /// change handlers call it directly.
        /// </summary>
        private IAlphaMatrixInfo IAlphaMatrix = null;
        
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) 
            {
                components.Dispose();               
            }
            base.Dispose(disposing);
        }

        #region Designer Generated Code
       
        private void InitializeComponent()
        {
            rdpCovariates = new RadioPanel();
            viewCovariates = new CovariateInfoView();
            rdpDefaultAlpha = new RadioPanel();
            rdpCustomPriorAlpha = new RadioPanel();
            viewPriorAlphaVariances = new SquareMatrixView();
            viewPriorAlphaMeans = new MatrixView();
            rdpCovariates.SuspendLayout();
            rdpCustomPriorAlpha.SuspendLayout();
            SuspendLayout();
            // rdpCovariates
            rdpCovariates.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            rdpCovariates.BackColor = SystemColors.Window;
            rdpCovariates.ButtonAlignment = System.Windows.Forms.VisualStyles.ContentAlignment.Center;
            rdpCovariates.CloseGlyphAlignment = System.Windows.Forms.VisualStyles.ContentAlignment.Center;
            rdpCovariates.Controls.Add(viewCovariates);
            rdpCovariates.EndColor = SystemColors.ControlLightLight;
            rdpCovariates.StartColor = SystemColors.Control;
            rdpCovariates.HeaderTextAlignment = System.Windows.Forms.VisualStyles.ContentAlignment.Left;
            rdpCovariates.Location = new Point(0, 450);
            rdpCovariates.Margin = new Padding(0);
            rdpCovariates.Name = "rdpCovariates";
            rdpCovariates.RadioCenterOffset = 100;
            rdpCovariates.TabStop = false;
            rdpCovariates.Size = new Size(580, 400);
            rdpCovariates.TabIndex = 5;
            rdpCovariates.Text = "Use covariates";
            rdpCovariates.HeightChanged += new HeightChangedHandler(this.rdpCovariates_HeightChanged);
            rdpCovariates.CheckedChanged += new System.EventHandler(this.rdpCovariates_CheckedChanged);
            // viewCovariates
            viewCovariates.Dock = DockStyle.Fill;
            viewCovariates.Location = new Point(0, 20);
            viewCovariates.Name = "viewCovariates";
            viewCovariates.ReadOnly = false;
            viewCovariates.Size = new Size(580, 380);
            viewCovariates.TabIndex = 0;
            // rdpDefaultAlpha
            rdpDefaultAlpha.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            rdpDefaultAlpha.BackColor = SystemColors.Window;
            rdpDefaultAlpha.ButtonAlignment = System.Windows.Forms.VisualStyles.ContentAlignment.Center;
            rdpDefaultAlpha.EndColor = SystemColors.ControlLightLight;
            rdpDefaultAlpha.StartColor = SystemColors.Control;
            rdpDefaultAlpha.HeaderTextAlignment = System.Windows.Forms.VisualStyles.ContentAlignment.Left;
            rdpDefaultAlpha.Location = new Point(0, 0);
            rdpDefaultAlpha.Margin = new Padding(0);
            rdpDefaultAlpha.Name = "rdpDefaultAlpha";
            rdpDefaultAlpha.RadioCenterOffset = 100;
            rdpDefaultAlpha.ShowClose = false;
            rdpDefaultAlpha.TabStop = false;
            rdpDefaultAlpha.Size = new Size(580, 20);
            rdpDefaultAlpha.TabIndex = 3;
            rdpDefaultAlpha.Text = "Use default prior alpha";
            rdpDefaultAlpha.CheckedChanged += new System.EventHandler(this.rdpDefaultAlpha_CheckedChanged);
            // rdpCustomPriorAlpha
            rdpCustomPriorAlpha.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            rdpCustomPriorAlpha.BackColor = SystemColors.Window;
            rdpCustomPriorAlpha.ButtonAlignment = System.Windows.Forms.VisualStyles.ContentAlignment.Center;
            rdpCustomPriorAlpha.CloseGlyphAlignment = System.Windows.Forms.VisualStyles.ContentAlignment.Center;
            rdpCustomPriorAlpha.Controls.Add(viewPriorAlphaVariances);
            rdpCustomPriorAlpha.Controls.Add(viewPriorAlphaMeans);
            rdpCustomPriorAlpha.EndColor = SystemColors.ControlLightLight;
            rdpCustomPriorAlpha.StartColor = SystemColors.Control;
            rdpCustomPriorAlpha.HeaderTextAlignment = System.Windows.Forms.VisualStyles.ContentAlignment.Left;
            rdpCustomPriorAlpha.Location = new Point(0, 20);
            rdpCustomPriorAlpha.Margin = new Padding(0);
            rdpCustomPriorAlpha.Name = "rdpCustomPriorAlpha";
            rdpCustomPriorAlpha.RadioCenterOffset = 100;
            rdpCustomPriorAlpha.TabStop = false;
            rdpCustomPriorAlpha.Size = new Size(580, 430);
            rdpCustomPriorAlpha.TabIndex = 4;
            rdpCustomPriorAlpha.Text = "Use a custom prior alpha";
            rdpCustomPriorAlpha.HeightChanged += new HeightChangedHandler(this.rdpCustomPriorAlpha_HeightChanged);
            rdpCustomPriorAlpha.CheckedChanged += new System.EventHandler(this.rdpCustomPriorAlpha_CheckedChanged);
            // viewPriorAlphaVariances
            viewPriorAlphaVariances.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            viewPriorAlphaVariances.IsSymmetric = true;
            viewPriorAlphaVariances.Location = new Point(0, 125);
            viewPriorAlphaVariances.Margin = new Padding(0, 5, 0, 0);
            viewPriorAlphaVariances.Name = "viewPriorAlphaVariances";
            viewPriorAlphaVariances.Size = new Size(580, 305);
            viewPriorAlphaVariances.TabIndex = 1;
            viewPriorAlphaVariances.Text = "Prior Variances";
            viewPriorAlphaVariances.VariableText = "Parameters";
            // viewPriorAlphaMeans
            viewPriorAlphaMeans.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right)));       
            viewPriorAlphaMeans.ColumnText = "Parameters";
            viewPriorAlphaMeans.Location = new Point(0, 20);
            viewPriorAlphaMeans.Margin = new Padding(0);
            viewPriorAlphaMeans.Name = "viewPriorAlphaMeans";
            viewPriorAlphaMeans.ShowRows = false;          
            viewPriorAlphaMeans.Size = new Size(580, 100);
            viewPriorAlphaMeans.TabIndex = 0;
            viewPriorAlphaMeans.Text = "Prior Means";
            // AlphaMatrixView
            AutoScaleMode = AutoScaleMode.Inherit;
            Controls.Add(rdpCovariates);
            Controls.Add(rdpDefaultAlpha);
            Controls.Add(rdpCustomPriorAlpha);
            Margin = new Padding(0);
            Name = "AlphaMatrixView";
            Size = new Size(580, 850);
            rdpCovariates.ResumeLayout(false);
            rdpCustomPriorAlpha.ResumeLayout(false);
            ResumeLayout(false);

        }

        #endregion       
                
        /// <summary>
        /// Subscribers are attached to both resizable panels, so they hear height changes from
        /// either the custom-prior or the covariates section.
        /// </summary>
        public event HeightChangedHandler HeightChanged
        {
            add
            {
                rdpCustomPriorAlpha.HeightChanged += value;
                rdpCovariates.HeightChanged += value;
            }
            remove
            {
                rdpCustomPriorAlpha.HeightChanged -= value;
                rdpCovariates.HeightChanged -= value;
            }
        }

        /// <summary>
        /// Forwards subscriptions to the covariates view, so its refresh requests reach the host
        /// without this control handling them.
        /// </summary>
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

        public IAlphaMatrixInfo AlphaMatrixInfo
        {
            set
            {
                // On the first assignment LoadInfo runs before the matrix-change handlers are
                // attached, so filling the views does not invoke them.
                IAlphaMatrix = value;
                LoadInfo();                

                viewPriorAlphaMeans.MatrixValueChanged += new EventHandler(this.viewPriorAlphaMeans_MatrixChanged);
                viewPriorAlphaMeans.MatrixDimensionsChanged += new EventHandler(this.viewPriorAlphaMeans_MatrixChanged);

                viewPriorAlphaVariances.MatrixValueChanged += new EventHandler(this.viewPriorAlphaVariances_MatrixChanged);
                viewPriorAlphaVariances.MatrixDimensionsChanged += new EventHandler(this.viewPriorAlphaVariances_MatrixChanged);
          }
        }

        public bool PriorAlphaClosed
        {
            get
            {
                return rdpCustomPriorAlpha.Closed;
            }
            set
            {
                rdpCustomPriorAlpha.Closed = value;                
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
        /// One offset is applied to all three panels so their radio titles line up; the getter
        /// reads it back from the default panel.
        /// </summary>
        [DefaultValue(100)]
        public int TitleCenterOffset
        {
            get
            {
                return rdpDefaultAlpha.RadioCenterOffset;
            }
            set
            {
                rdpDefaultAlpha.RadioCenterOffset = value;
                rdpCustomPriorAlpha.RadioCenterOffset = value;
                rdpCovariates.RadioCenterOffset = value;
            }
        }

        public AlphaMatrixView()
        {
            InitializeComponent();
        }

        private void LoadInfo()
        {
            // Nothing loads in the designer or before an info object exists, so the designer-set
            // layout stays as is.
            if (!DesignMode && IAlphaMatrix != null)
            {
                viewPriorAlphaMeans.Enabled = false;
                viewPriorAlphaVariances.Enabled = false;
                viewCovariates.Enabled = false;

                AlphaMatrixTypes defaultType = AlphaMatrixTypes.Default;
                // defaultType is passed by reference to the info object, which may read or change
                // it; only the returned type chooses the panel.
                AlphaMatrixTypes enumType = IAlphaMatrix.GetAlphaMatrixType(ref defaultType);

                switch (enumType)
                {
                    case AlphaMatrixTypes.Default:
                        // Setting Checked raises the matching CheckedChanged handler, which writes
                        // the same type back to the info object.
                        rdpDefaultAlpha.Checked = true;
                        break;
                    case AlphaMatrixTypes.CustomPrior:
                        rdpCustomPriorAlpha.Checked = true;
                        break;
                    case AlphaMatrixTypes.Covariates:
                        rdpCovariates.Checked = true;
                        break;
                        
                }

                double[] dAlphaMeans = IAlphaMatrix.GetCustomPriorAlphaMeans();
                if (dAlphaMeans != null && dAlphaMeans.Length > 0)
                {
                    // The means are shown as a single-row matrix: for example means {0.5, 1.2}
                    // become a 1×2 matrix with both values in row 0.
                    double[,] dMeans = new double[1, dAlphaMeans.Length];
                    for (int i = 0; i < dAlphaMeans.Length; i++)
                    {
                        dMeans[0, i] = dAlphaMeans[i];
                    }
                    viewPriorAlphaMeans.Matrix = dMeans;
                }
                else
                {
                    // Null or empty data becomes a 1×1 zero matrix so the view always has
                    // something to display.
                    viewPriorAlphaMeans.Matrix = new double[1, 1];
                }

                double[,] dAlphaVariances = IAlphaMatrix.GetCustomPriorAlphaVariances();
                if (dAlphaVariances != null && dAlphaVariances.GetLength(0) > 0)
                {
                    viewPriorAlphaVariances.Matrix = dAlphaVariances;
                }
                else
                {
                    viewPriorAlphaVariances.Matrix = new double[1, 1];
                }
                viewCovariates.AlphaMatrixInfo = IAlphaMatrix;
            }
        }



        public void RefreshDisplay()
        {
            viewCovariates.RefreshDisplay();
        }

        /// <summary>
        /// Only checks the panel for the given type; that panel's handler then stores the type in
        /// the info object.
        /// </summary>
        public void RestoreDefaults(AlphaMatrixTypes enumType)
        {
            switch (enumType)
            {
                case AlphaMatrixTypes.Covariates:
                    rdpCovariates.Checked = true;
                    break;

                case AlphaMatrixTypes.CustomPrior:
                    rdpCustomPriorAlpha.Checked = true;
                    break;

                case AlphaMatrixTypes.Default:
                    rdpDefaultAlpha.Checked = true;
                    break;
            }
        }


        private void rdpDefaultAlpha_CheckedChanged(object sender, EventArgs e)
        {
            // CheckedChanged also fires when a panel is unchecked, so only the panel that became
            // checked records its type.
            if (rdpDefaultAlpha.Checked)            
                IAlphaMatrix.SetAlphaMatrixType(AlphaMatrixTypes.Default);            
        }

        private void rdpCustomPriorAlpha_CheckedChanged(object sender, EventArgs e)
        {
            if (rdpCustomPriorAlpha.Checked)            
                IAlphaMatrix.SetAlphaMatrixType(AlphaMatrixTypes.CustomPrior);            
        }

        private void rdpCustomPriorAlpha_HeightChanged(object sender, int iNumPixels)
        {
            // The custom-prior panel sits above the covariates panel, so growth by iNumPixels
            // enlarges this control and pushes the covariates panel down by the same amount;
            // negative values shrink it and move the panel up.
            Height += iNumPixels;
            this.rdpCovariates.Top += iNumPixels;
        }

        private void viewPriorAlphaMeans_MatrixChanged(object sender, EventArgs e)
        {
            // Reverses LoadInfo's packing: row 0 of the view's matrix becomes the means array, one
            // entry per column.
            double[,] dMatrix = viewPriorAlphaMeans.Matrix;

            double[] dMeans = new double[dMatrix.GetLength(1)];

            for (int j = 0; j < dMeans.Length; j++)            
                dMeans[j] = dMatrix[0, j];            

            IAlphaMatrix.SetCustomPriorAlphaMeans(dMeans);
        }

        private void viewPriorAlphaVariances_MatrixChanged(object sender, EventArgs e)
        {
            IAlphaMatrix.SetCustomPriorAlphaVariances(viewPriorAlphaVariances.Matrix);
        }            

        private void rdpCovariates_CheckedChanged(object sender, EventArgs e)
        {
            if (rdpCovariates.Checked)            
                IAlphaMatrix.SetAlphaMatrixType(AlphaMatrixTypes.Covariates);
                      
        }

        private void rdpCovariates_HeightChanged(object sender, int iNumPixels)
        {
            // The covariates panel is the bottom one, so only this control's height changes.
            Height += iNumPixels;           
        }       
    }
}
