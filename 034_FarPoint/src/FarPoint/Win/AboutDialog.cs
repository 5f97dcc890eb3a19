/*
 * Shows a fixed-size About dialog whose texts, icon and background image come from the
 * AboutDialogString resources rather than the designer defaults. The constructor builds the
 * controls, then ApplyResources overwrites their texts, sizes each contact caption and lines all
 * contact values up in one column after the widest caption. Clickable rows get a link whose data
 * is a resource address, and clicking any link passes that data to explorer.exe. OnPaint stretches
 * the resource background bitmap over the client area.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;

namespace FarPoint.Win
{
	/// <summary>
	/// Summary description for AboutDialog.
	/// </summary>
	public class AboutDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label ProductInfo;
		private System.Windows.Forms.Label ProductInfo2;
		private System.Windows.Forms.Button OKButton;
		private System.Windows.Forms.GroupBox ContactGB;
		private System.Windows.Forms.Label CompanyCity;
		private System.Windows.Forms.Label CompanyAddress2;
        private System.Windows.Forms.Label CompanyAddress1;
		private System.Windows.Forms.Label CompanyFPName;
        private System.Windows.Forms.LinkLabel FarPointLink;
        private System.Windows.Forms.LinkLabel SupportLink;
        private System.Windows.Forms.LinkLabel UpdatesLink;
        private System.Windows.Forms.LinkLabel SalesLink;
        /// <summary>
        /// Value controls: each sits to the right of its caption label, and ApplyResources moves
        /// all of them to the same x position.
        /// </summary>
        private System.Windows.Forms.Label SupportPhone;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label SalesPhone;
        private System.Windows.Forms.Label FaxPhone;
        /// <summary>
        /// Caption labels for the contact rows; their preferred widths decide where the value
        /// column starts.
        /// </summary>
        private System.Windows.Forms.Label SupportPhoneLabel;
        private System.Windows.Forms.Label SalesPhoneLabel;
        private System.Windows.Forms.Label FaxPhoneLabel;
        private System.Windows.Forms.Label SupportLinkLabel;
        private System.Windows.Forms.Label SalesLinkLabel;
        private System.Windows.Forms.Label FarPointLinkLabel;
		/// <summary>
		/// Set in the constructor after InitializeComponent and read by ApplyResources and by every
		/// OnPaint call.
		/// </summary>
		private System.Resources.ResourceManager m_resManager;
		private System.ComponentModel.Container components = null;

		public AboutDialog()
		{
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// ApplyResources writes into the controls, so InitializeComponent must have created
			// them before this runs.
			m_resManager = new System.Resources.ResourceManager("FarPoint.Win.AboutDialogString", typeof(AboutDialog).Assembly);

			ApplyResources();
		}

        protected override void OnPaint(PaintEventArgs e)
        {
            // The bitmap is fetched from resources on each paint, and the source rectangle is
            // scaled onto the full client rectangle.
            Bitmap img = (Bitmap)m_resManager.GetObject("$this.BackgroundImage");
            e.Graphics.DrawImage(img, this.ClientRectangle, new Rectangle(0, 0, img.Width - 1, img.Height - 1), GraphicsUnit.Pixel);
        }

        private void ApplyResources()
        {
            string s_ProductInfo = m_resManager.GetString("Label.ProductInfo");
            string s_ProductInfo2 = m_resManager.GetString("Label.ProductInfo2");
            ProductInfo.Text = string.Format(s_ProductInfo, "19.1");
            // string.Format throws on a null template, so a missing or empty second product line
            // leaves the label blank.
            if (string.IsNullOrEmpty(s_ProductInfo2))
            {
                ProductInfo2.Text = "";
            }
            else
            {
                ProductInfo2.Text = string.Format(s_ProductInfo2, "19.1.20264.0");
            }
            label2.Text = string.Format(m_resManager.GetString("Label.CopyRight"), "2026");
			ContactGB.Text = m_resManager.GetString("GroupBox.ContactInfo");

			// Holds the largest caption right edge plus gap. Example: captions at x 12 with widths
			// 45 and 53 give 62 and 70, so every value moves to x 70.
			int labelSeperator = 0;
			labelSeperator = Math.Max(labelSeperator, SetLabelResource(m_resManager, "Label.SupportPhone", SupportPhoneLabel, SupportPhone));
			labelSeperator = Math.Max(labelSeperator, SetLabelResource(m_resManager, "Label.SalesPhone", SalesPhoneLabel, SalesPhone));
			labelSeperator = Math.Max(labelSeperator, SetLabelResource(m_resManager, "Label.FaxPhone", FaxPhoneLabel, FaxPhone));
			labelSeperator = Math.Max(labelSeperator, SetLabelResource(m_resManager, "LinkLabel.SupportLink", SupportLinkLabel, SupportLink));
			labelSeperator = Math.Max(labelSeperator, SetLabelResource(m_resManager, "LinkLabel.SalesLink", SalesLinkLabel, SalesLink));
			labelSeperator = Math.Max(labelSeperator, SetLabelResource(m_resManager, "LinkLabel.FpLink", FarPointLinkLabel, FarPointLink));

			// Set all the doubled parts in a line
			SupportPhone.Location = new System.Drawing.Point(labelSeperator, SupportPhone.Location.Y);
			SalesPhone.Location = new System.Drawing.Point(labelSeperator, SalesPhone.Location.Y);
			FaxPhone.Location = new System.Drawing.Point(labelSeperator, FaxPhone.Location.Y);
			SupportLink.Location = new System.Drawing.Point(labelSeperator, SupportLink.Location.Y);
			SalesLink.Location = new System.Drawing.Point(labelSeperator, SalesLink.Location.Y);
			FarPointLink.Location = new System.Drawing.Point(labelSeperator, FarPointLink.Location.Y);

			string s_UpdatesLinkText = m_resManager.GetString("LinkLabel.UpdatesLinkText");
			string s_UpdatesLinkValue = m_resManager.GetString("LinkLabel.UpdatesLinkValue");

			UpdatesLink.Text = string.Format(s_UpdatesLinkText, s_UpdatesLinkValue);
			// The link starts where {0} sits in the text template and spans the inserted value's
			// length. Example: a template starting "Get {0}" with an 8-character value links
			// characters 4 to 11.
			UpdatesLink.Links.Add(s_UpdatesLinkText.IndexOf("{0}"), s_UpdatesLinkValue.Length, m_resManager.GetString("LinkLabel.UpdatesLinkAddress"));

			CompanyAddress1.Text = m_resManager.GetString("Label.CompanyAddress1");
			CompanyAddress2.Text = m_resManager.GetString("Label.CompanyAddress2");
			CompanyCity.Text = m_resManager.GetString("Label.CompanyCity");
            CompanyFPName.Text = m_resManager.GetString("Label.CompanyFPName");

			SupportPhone.Text = m_resManager.GetString("Label.SupportPhoneValue");
			SalesPhone.Text = m_resManager.GetString("Label.SalesPhoneValue");
			FaxPhone.Text = m_resManager.GetString("Label.FaxPhoneValue");

			OKButton.Text = m_resManager.GetString("Button.OK");

            this.Text = m_resManager.GetString("AboutDialog.Title");
        }

        /// <summary>
        /// Fills a caption and its value from the resource keys baseName plus Text and Value, and
        /// for a LinkLabel adds baseName plus Address as link data. Returns the x at which this
        /// value was placed.
        /// </summary>
        private int SetLabelResource(System.Resources.ResourceManager rm, string baseName, System.Windows.Forms.Label label, System.Windows.Forms.Label link)
        {
            label.Text = rm.GetString(baseName + "Text");
            link.Text = rm.GetString(baseName + "Value");
            // The first two characters of the value text, such as the leading ": " in the designer
            // texts, stay outside the link. A 10-character value links 8 characters from index 2.
            if (link is System.Windows.Forms.LinkLabel)
            {
                ((LinkLabel)link).Links.Add(2, link.Text.Length - 2, rm.GetString(baseName + "Address"));
            }
            // Size.Empty asks for the width without a constraint; only widths change, and heights
            // stay as designed.
            label.Size = new Size(label.GetPreferredSize(Size.Empty).Width, label.Size.Height);
            link.Size = new Size(link.GetPreferredSize(Size.Empty).Width, link.Size.Height);
            // A 5-pixel gap separates each caption's right edge from its value.
            int s = label.Right + 5;
            link.Location = new System.Drawing.Point(s, link.Location.Y);
            return s;
        }

        public AboutDialog(Image img, string info, string serial, string updatesLink) 
            : this()
        {
            // Runs after this(), so the updates link already exists. Its area is kept, and only
            // the target is replaced. Null or empty keeps the resource address.
            if (updatesLink != null && updatesLink.Length > 0)
            {
                LinkArea area = UpdatesLink.LinkArea;
                UpdatesLink.Links.Clear();
                UpdatesLink.Links.Add(area.Start, area.Length, updatesLink);
            }
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only the designer container is disposed here, and only on an explicit Dispose, not
			// from the finalizer.
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			var r = new System.Resources.ResourceManager("FarPoint.Win.AboutDialogString", typeof(AboutDialog).Assembly);
			this.ProductInfo = new System.Windows.Forms.Label();
			this.ProductInfo2 = new System.Windows.Forms.Label();
			this.OKButton = new System.Windows.Forms.Button();
			this.ContactGB = new System.Windows.Forms.GroupBox();
            this.SupportPhoneLabel = new System.Windows.Forms.Label();
            this.SalesPhoneLabel = new System.Windows.Forms.Label();
            this.FaxPhoneLabel = new System.Windows.Forms.Label();
            this.SupportLinkLabel = new System.Windows.Forms.Label();
            this.SalesLinkLabel = new System.Windows.Forms.Label();
            this.FarPointLinkLabel = new System.Windows.Forms.Label();
            this.FaxPhone = new System.Windows.Forms.Label();
            this.SalesPhone = new System.Windows.Forms.Label();
            this.SupportPhone = new System.Windows.Forms.Label();
            this.SalesLink = new System.Windows.Forms.LinkLabel();
            this.UpdatesLink = new System.Windows.Forms.LinkLabel();
            this.SupportLink = new System.Windows.Forms.LinkLabel();
            this.CompanyCity = new System.Windows.Forms.Label();
            this.CompanyAddress2 = new System.Windows.Forms.Label();
            this.CompanyAddress1 = new System.Windows.Forms.Label();
            this.CompanyFPName = new System.Windows.Forms.Label();
            this.FarPointLink = new System.Windows.Forms.LinkLabel();
            this.label2 = new System.Windows.Forms.Label();
			this.ContactGB.SuspendLayout();
			this.SuspendLayout();
			// 
			// ProductInfo
			// 
			this.ProductInfo.BackColor = System.Drawing.Color.Transparent;
			this.ProductInfo.ForeColor = System.Drawing.Color.Black;
			this.ProductInfo.Location = new System.Drawing.Point(25, 75);
			this.ProductInfo.Name = "ProductInfo";
			this.ProductInfo.Size = new System.Drawing.Size(299, 25);
			this.ProductInfo.TabIndex = 1;
            this.ProductInfo.AutoSize = true;
            this.ProductInfo.Text = "Spread for Windows Forms 8.0 (.NET 3.5 Framework Edition)";
			// 
			// ProductInfo2
			// 
			this.ProductInfo2.BackColor = System.Drawing.Color.Transparent;
			this.ProductInfo2.ForeColor = System.Drawing.Color.Black;
			this.ProductInfo2.Location = new System.Drawing.Point(25, 92);
			this.ProductInfo2.Name = "ProductInfo2";
			this.ProductInfo2.Size = new System.Drawing.Size(299, 25);
			this.ProductInfo2.TabIndex = 1;
			this.ProductInfo2.Text = "Spread Designer {0} Release";
			// 
			// OKButton
			// 
			this.OKButton.BackColor = System.Drawing.Color.Black;
			this.OKButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.OKButton.ForeColor = System.Drawing.Color.Ivory;
			this.OKButton.Location = new System.Drawing.Point(142, 396);
			this.OKButton.Name = "OKButton";
			this.OKButton.Size = new System.Drawing.Size(159, 25);
			this.OKButton.TabIndex = 6;
			this.OKButton.Text = "OK";
			this.OKButton.UseVisualStyleBackColor = false;
			this.OKButton.Click += new System.EventHandler(this.OnOKClick);
			// 
			// ContactGB
			// 
			this.ContactGB.BackColor = System.Drawing.Color.Transparent;
            this.ContactGB.Controls.Add(this.SupportPhoneLabel);
            this.ContactGB.Controls.Add(this.SalesPhoneLabel);
            this.ContactGB.Controls.Add(this.FaxPhoneLabel);
            this.ContactGB.Controls.Add(this.SupportLinkLabel);
            this.ContactGB.Controls.Add(this.SalesLinkLabel);
            this.ContactGB.Controls.Add(this.FarPointLinkLabel);

            this.ContactGB.Controls.Add(this.FaxPhone);
            this.ContactGB.Controls.Add(this.SalesPhone);
            this.ContactGB.Controls.Add(this.SupportPhone);
            this.ContactGB.Controls.Add(this.SalesLink);
            this.ContactGB.Controls.Add(this.UpdatesLink);
            this.ContactGB.Controls.Add(this.SupportLink);
            this.ContactGB.Controls.Add(this.CompanyCity);
            this.ContactGB.Controls.Add(this.CompanyAddress2);
            this.ContactGB.Controls.Add(this.CompanyAddress1);
            this.ContactGB.Controls.Add(this.CompanyFPName);
            this.ContactGB.Controls.Add(this.FarPointLink);
			this.ContactGB.ForeColor = System.Drawing.Color.Black;
			this.ContactGB.Location = new System.Drawing.Point(28, 142);
			this.ContactGB.Name = "ContactGB";
			this.ContactGB.Size = new System.Drawing.Size(382, 242);
			this.ContactGB.TabIndex = 5;
			this.ContactGB.TabStop = false;
			this.ContactGB.Text = "Contact Information";
			// 
            // SupportPhoneLabel
            // 
            this.SupportPhoneLabel.Location = new System.Drawing.Point(12, 96);
            this.SupportPhoneLabel.Name = "SupportPhoneLabel";
            this.SupportPhoneLabel.Size = new System.Drawing.Size(53, 15);
            this.SupportPhoneLabel.TabIndex = 17;
            this.SupportPhoneLabel.Text = "Support";
            this.SupportPhoneLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // SalesPhoneLabel
            // 
            this.SalesPhoneLabel.Location = new System.Drawing.Point(12, 112);
            this.SalesPhoneLabel.Name = "SalesPhoneLabel";
            this.SalesPhoneLabel.Size = new System.Drawing.Size(53, 15);
            this.SalesPhoneLabel.TabIndex = 18;
            this.SalesPhoneLabel.Text = "Sales";
            this.SalesPhoneLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // FaxPhoneLabel
            // 
            this.FaxPhoneLabel.Location = new System.Drawing.Point(12, 128);
            this.FaxPhoneLabel.Name = "FaxPhoneLabel";
            this.FaxPhoneLabel.Size = new System.Drawing.Size(53, 15);
            this.FaxPhoneLabel.TabIndex = 19;
            this.FaxPhoneLabel.Text = "Fax";
            this.FaxPhoneLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // SupportLinkLabel
            // 
            this.SupportLinkLabel.Location = new System.Drawing.Point(12, 152);
            this.SupportLinkLabel.Name = "SupportLinkLabel";
            this.SupportLinkLabel.Size = new System.Drawing.Size(53, 15);
            this.SupportLinkLabel.TabIndex = 20;
            this.SupportLinkLabel.Text = "Support";
            this.SupportLinkLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // SalesLinkLabel
            // 
            this.SalesLinkLabel.Location = new System.Drawing.Point(12, 168);
            this.SalesLinkLabel.Name = "SalesLinkLabel";
            this.SalesLinkLabel.Size = new System.Drawing.Size(53, 15);
            this.SalesLinkLabel.TabIndex = 21;
            this.SalesLinkLabel.Text = "Sales";
            this.SalesLinkLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // FarPointLinkLabel
            // 
            this.FarPointLinkLabel.Location = new System.Drawing.Point(12, 184);
            this.FarPointLinkLabel.Name = "FarPointLinkLabel";
            this.FarPointLinkLabel.Size = new System.Drawing.Size(53, 15);
            this.FarPointLinkLabel.TabIndex = 22;
            this.FarPointLinkLabel.Text = "Website";
            this.FarPointLinkLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // FaxPhone
            // 
            this.FaxPhone.Location = new System.Drawing.Point(71, 128);
            this.FaxPhone.Name = "FaxPhone";
            this.FaxPhone.Size = new System.Drawing.Size(270, 15);
            this.FaxPhone.TabIndex = 10;
            this.FaxPhone.Text = ": 555-0102 ";
            this.FaxPhone.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // SalesPhone
            // 
            this.SalesPhone.Location = new System.Drawing.Point(71, 112);
            this.SalesPhone.Name = "SalesPhone";
            this.SalesPhone.Size = new System.Drawing.Size(270, 15);
            this.SalesPhone.TabIndex = 9;
            this.SalesPhone.Text = ": 555-0101";
            this.SalesPhone.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // SupportPhone
            // 
            this.SupportPhone.Location = new System.Drawing.Point(71, 96);
            this.SupportPhone.Name = "SupportPhone";
            this.SupportPhone.Size = new System.Drawing.Size(270, 15);
            this.SupportPhone.TabIndex = 8;
            this.SupportPhone.Text = ": 555-0100";
            this.SupportPhone.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // SalesLink
            // 
            this.SalesLink.LinkColor = System.Drawing.Color.Teal;
            this.SalesLink.Location = new System.Drawing.Point(71, 168);
            this.SalesLink.Name = "SalesLink";
            this.SalesLink.Size = new System.Drawing.Size(270, 15);
            this.SalesLink.TabIndex = 12;
            this.SalesLink.TabStop = true;
            this.SalesLink.Text = ": sales@vendor.example";
            this.SalesLink.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.SalesLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnSalesLinkClicked);
            // 
            // UpdatesLink
            // 
            this.UpdatesLink.LinkColor = System.Drawing.Color.Teal;
			this.UpdatesLink.Location = new System.Drawing.Point(12, 200);
			this.UpdatesLink.Name = "UpdatesLink";
			this.UpdatesLink.Size = new System.Drawing.Size(329, 15);
			this.UpdatesLink.TabIndex = 14;
			this.UpdatesLink.TabStop = true;
            this.UpdatesLink.Text = "Get latest version from SOLDENIX's Support Area.";
			this.UpdatesLink.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.UpdatesLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnUpdatesLinkClicked);
			// 
            // SupportLink
            // 
            this.SupportLink.LinkColor = System.Drawing.Color.Teal;
            this.SupportLink.Location = new System.Drawing.Point(71, 152);
            this.SupportLink.Name = "SupportLink";
            this.SupportLink.Size = new System.Drawing.Size(270, 15);
            this.SupportLink.TabIndex = 11;
            this.SupportLink.TabStop = true;
            this.SupportLink.Text = ": support@vendor.example";
            this.SupportLink.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.SupportLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnSupportLinkLinkClicked);
            // 
			// CompanyCity
			// 
			this.CompanyCity.Location = new System.Drawing.Point(12, 70);
			this.CompanyCity.Name = "CompanyCity";
			this.CompanyCity.Size = new System.Drawing.Size(200, 16);
			this.CompanyCity.TabIndex = 4;
            this.CompanyCity.Text = "Springfield, ST  00000  USA";
			this.CompanyCity.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// CompanyAddress2
			// 
			this.CompanyAddress2.Location = new System.Drawing.Point(12, 54);
			this.CompanyAddress2.Name = "CompanyAddress2";
			this.CompanyAddress2.Size = new System.Drawing.Size(328, 16);
			this.CompanyAddress2.TabIndex = 3;
			this.CompanyAddress2.Text = "Suite 100";
			this.CompanyAddress2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// CompanyAddress1
			// 
			this.CompanyAddress1.Location = new System.Drawing.Point(12, 38);
			this.CompanyAddress1.Name = "CompanyAddress1";
			this.CompanyAddress1.Size = new System.Drawing.Size(328, 16);
			this.CompanyAddress1.TabIndex = 2;
            this.CompanyAddress1.Text = "100 Example Street";
			this.CompanyAddress1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// CompanyFPName
			// 
			this.CompanyFPName.Location = new System.Drawing.Point(12, 22);
			this.CompanyFPName.Name = "CompanyFPName";
			this.CompanyFPName.Size = new System.Drawing.Size(328, 16);
			this.CompanyFPName.TabIndex = 1;
            this.CompanyFPName.Text = "SOLDENIX inc.";
			this.CompanyFPName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
            // FarPointLink
            // 
            this.FarPointLink.LinkColor = System.Drawing.Color.Teal;
            this.FarPointLink.Location = new System.Drawing.Point(71, 184);
            this.FarPointLink.Name = "FarPointLink";
            this.FarPointLink.Size = new System.Drawing.Size(270, 15);
            this.FarPointLink.TabIndex = 13;
            this.FarPointLink.TabStop = true;
            this.FarPointLink.Text = ": www.vendor.example";
            this.FarPointLink.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.FarPointLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel2_LinkClicked);
            // 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.BackColor = System.Drawing.Color.Transparent;
			this.label2.ForeColor = System.Drawing.Color.Black;
			this.label2.Location = new System.Drawing.Point(25, 126);
			this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(205, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "� 2015 SOLDENIX inc. All rights reserved.";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// AboutDialog
			// 
			this.AcceptButton = this.OKButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.OKButton;
			this.ClientSize = new System.Drawing.Size(439, 434);
			this.ControlBox = false;
			this.Controls.Add(this.ProductInfo2);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.ContactGB);
			this.Controls.Add(this.OKButton);
			this.Controls.Add(this.ProductInfo);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		    this.Icon = ((System.Drawing.Icon)(r.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutDialog";
			this.Padding = new System.Windows.Forms.Padding(10);
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "About...";
			this.ContactGB.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

        private void linkLabel2_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // LinkData is the resource address that SetLabelResource attached, passed to
            // explorer.exe as its argument.
            Process.Start("explorer.exe", e.Link.LinkData.ToString());
        }
		
		private void OnSupportLinkLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
			Process.Start("explorer.exe", e.Link.LinkData.ToString());
        }

        private void OnSalesLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start("explorer.exe", e.Link.LinkData.ToString());
        }

        private void OnUpdatesLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The data is either the resource address or the one given to the four-argument
            // constructor.
            Process.Start("explorer.exe", e.Link.LinkData.ToString());
        }

        private void OnOKClick(object sender, EventArgs e)
        {
            // OKButton is also AcceptButton and CancelButton, so Enter and Escape both come here.
            Close();
            Dispose();
        }
	}
}
