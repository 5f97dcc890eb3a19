/*
 * Lets the user pick one of the specific cultures known to .NET for CSV data and shows a sample
 * line in that culture's list separator and number format. The list is sorted and displayed by
 * native name, and the sample text is rebuilt whenever the selection changes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Windows.Forms;

namespace BRASATEC.Desktop.WinForms.Application.Csv
{
    public class CsvCulturePicker : UserControl
    {
        private System.ComponentModel.IContainer components = null;
        private ComboBox cbCultures;
        private Label lblHelp;

        public CultureInfo CurrentCulture
        {
            get
            {
                // Returns null when nothing is selected.
                return (CultureInfo)cbCultures.SelectedItem;
            }
            set
            {
                cbCultures.SelectedItem = value;
            }
        }

        public CsvCulturePicker()
        {
            InitializeComponent();

            cbCultures.Items.AddRange( CultureInfo.GetCultures(CultureTypes.SpecificCultures) );
        }

        #region Event Handlers

        private void cbCultures_SelectedIndexChanged(object sender, EventArgs e)
        {
            // With no selection the label keeps its previous text.
            if ( cbCultures.SelectedIndex != -1 )
                lblHelp.Text = ExpectedCSVFormat( (CultureInfo)cbCultures.SelectedItem );
        }

        private string ExpectedCSVFormat( CultureInfo culture )
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine( "For this locale, data are written in the following form:" );
            // Example: en-US gives "1, 1.123, 2.234, 3.345, ..."; a culture with ';' as list
            // separator and ',' as decimal mark gives "1; 1,123; 2,234; 3,345; ...".
            double[] ar = { 1.123, 2.234, 3.345 };
            sb.AppendFormat( culture, "{0}", 1 );
            foreach ( double val in ar )
                sb.AppendFormat( culture, "{0} {1}", culture.TextInfo.ListSeparator, val );
            // The trailing separator and ellipsis show that more columns follow.
            sb.AppendFormat( "{0} ...", culture.TextInfo.ListSeparator );
            return sb.ToString();
        }

        #endregion

        #region Required by Visual Studio
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if ( disposing )
            {
                if ( components != null )
                {
                    components.Dispose();
                }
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
            this.cbCultures = new System.Windows.Forms.ComboBox();
            this.lblHelp = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // cbCultures
            // 
            this.cbCultures.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbCultures.DisplayMember = "NativeName";
            this.cbCultures.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbCultures.FormattingEnabled = true;
            this.cbCultures.Location = new System.Drawing.Point( 0, 0 );
            this.cbCultures.Name = "cbCultures";
            this.cbCultures.Size = new System.Drawing.Size( 300, 21 );
            this.cbCultures.Sorted = true;
            this.cbCultures.TabIndex = 0;
            this.cbCultures.SelectedIndexChanged += new System.EventHandler( this.cbCultures_SelectedIndexChanged );
            // 
            // lblHelp
            // 
            this.lblHelp.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom )
            | System.Windows.Forms.AnchorStyles.Left )
            | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.lblHelp.Location = new System.Drawing.Point( 0, 24 );
            this.lblHelp.Name = "lblHelp";
            this.lblHelp.Size = new System.Drawing.Size( 300, 36 );
            this.lblHelp.TabIndex = 2;
            this.lblHelp.Text = "label1";
            // 
            // CSVCulturePicker
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add( this.lblHelp );
            this.Controls.Add( this.cbCultures );
            this.Name = "CsvCulturePicker";
            this.Size = new System.Drawing.Size( 300, 60 );
            this.ResumeLayout( false );

        }
        #endregion

        #endregion
    }
}
