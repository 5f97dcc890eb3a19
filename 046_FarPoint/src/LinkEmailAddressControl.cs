/*
 * Edits an e-mail hyperlink target through an address box that keeps a "mailto:" prefix, a subject
 * box and a list of recent links. Typing, or picking a recent entry, fills the boxes and raises
 * EmailAddressChanged. Subject edits also toggle the owning form's OK button. BuildLink joins
 * address and subject into one link, but LinkAddress returns a link stored by LoadAddress in
 * preference to a built one.
 */
using FarPoint.Win.Spread;
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

internal class LinkEmailAddressControl : UserControl
	{
		private const string MailtoPrefix = "mailto:";
		private const string SubjectQuery = "?subject=";
		/// <summary>
		/// Set when the handler rewrote the box itself, so the outer call skips the
		/// EmailAddressChanged that the nested call already raised.
		/// </summary>
		private bool _prefixInserted;
		/// <summary>
		/// Link passed to LoadAddress; when non-empty it wins over the link built from the boxes.
		/// </summary>
		private string _linkAddress;
		private HyperlinkForm _form;
		private FarPoint.MultilingualResourcesManager _resources = new FarPoint.MultilingualResourcesManager(typeof(HyperlinkForm));
		private IContainer components;
		private System.Windows.Forms.Label lblEmailAddress;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.TextBox txtEmailAddress;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.TextBox txtSubject;
		private System.Windows.Forms.Panel panel4;
		private System.Windows.Forms.Label lblSubject;
		private System.Windows.Forms.Label lblRecent;
		private System.Windows.Forms.Panel panel5;
		private System.Windows.Forms.ListBox lbRecent;
		private System.Windows.Forms.Panel panel6;
		public event EventHandler EmailAddressChanged;

		public string EmailAddress
		{
			get
			{
				return txtEmailAddress.Text;
			}
			set
			{
				txtEmailAddress.Text = $"{"mailto:"}{value}";
			}
		}

		internal TextBox EmailAddressBox => txtEmailAddress;

		public string LinkAddress
		{
			get
			{
				if (!string.IsNullOrEmpty(_linkAddress))
				{
					return _linkAddress;
				}
				return BuildLink();
			}
			set
			{
				_linkAddress = value;
			}
		}

		public string Subject
		{
			get
			{
				return txtSubject.Text;
			}
			set
			{
				txtSubject.Text = value;
			}
		}

		public ListBox.ObjectCollection RecentAddresses => lbRecent.Items;

		public LinkEmailAddressControl(HyperlinkForm form)
		{
			InitializeComponent();
			txtEmailAddress.TextChanged += OnEmailAddressTextChanged;
			txtSubject.TextChanged += OnSubjectTextChanged;
			lblEmailAddress.Text = _resources.GetString("HyperLinkForm_LinkMailAddress_EmailAddress");
			lblSubject.Text = _resources.GetString("HyperLinkForm_LinkMailAddress_Subject");
			lblRecent.Text = _resources.GetString("HyperLinkForm_LinkMailAddress_RecentEmailAddresses");
			lbRecent.SelectedIndexChanged += OnRecentSelectedIndexChanged;
			_form = form;
			txtEmailAddress.Focus();
		}

		private void OnSubjectTextChanged(object sender, EventArgs e)
		{
			if (this.EmailAddressChanged != null)
			{
				this.EmailAddressChanged(this, new EventArgs());
			}
			// OK is enabled only while the address box holds text; an empty box stays empty
			// because the prefix is not forced onto it.
			_form.SetOkEnabled(!string.IsNullOrEmpty(txtEmailAddress.Text));
		}

		internal void LoadAddress(string address, string subject, string linkAddress)
		{
			txtEmailAddress.Text = address;
			txtSubject.Text = subject;
			_linkAddress = linkAddress;
		}

		private void OnEmailAddressTextChanged(object sender, EventArgs e)
		{
			_prefixInserted = false;
			string text = txtEmailAddress.Text;
			if ((text.Length < 7 && !"mailto:".StartsWith(text)) || (text.Length >= 7 && text.Substring(0, 7) != "mailto:"))
			{
				txtEmailAddress.Text = $"{"mailto:"}{text}";
				_prefixInserted = true;
				txtEmailAddress.Select(txtEmailAddress.Text.Length, 0);
			}
			if (this.EmailAddressChanged != null && !_prefixInserted)
			{
				this.EmailAddressChanged(this, new EventArgs());
			}
		}

		internal string BuildLink()
		{
			string text = EmailAddress;
			if (!string.IsNullOrEmpty(text) && !string.IsNullOrEmpty(Subject))
			{
				try
				{
					if (text.LastIndexOf('?') > 9)
					{
						return text + "&subject=" + Subject;
					}
				}
				catch
				{
				}
				return text + "?subject=" + Subject;
			}
			return text;
		}

		private void OnRecentSelectedIndexChanged(object sender, EventArgs e)
		{
			string text = lbRecent.SelectedItem.ToString();
			if (text.Contains("?subject="))
			{
				txtSubject.Text = text.Substring(text.IndexOf("?subject=") + "?subject=".Length);
				text = text.Substring(0, text.IndexOf("?subject="));
			}
			txtEmailAddress.Text = text;
			this.EmailAddressChanged?.Invoke(this, new EventArgs());
		}

		internal bool HandleFocusKey(Keys keyData)
		{
			// Returns true when the key moved focus, so the caller can treat it as handled.
			if (keyData == (Keys.E | Keys.Alt))
			{
				txtEmailAddress.Focus();
				return true;
			}
			if (keyData == (Keys.U | Keys.Alt))
			{
				txtSubject.Focus();
				return true;
			}
			if (keyData == (Keys.C | Keys.Alt))
			{
				lbRecent.Focus();
				return true;
			}
			return false;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Top-docked controls stack in reverse order of adding, so the last-added address label
		/// sits at the top and panel5 fills the rest. The narrow left-docked panels indent each box
		/// by 3 pixels.
		/// </summary>
		private void InitializeComponent()
		{
			lblEmailAddress = new Label();
			panel1 = new Panel();
			txtEmailAddress = new TextBox();
			panel2 = new Panel();
			panel3 = new Panel();
			txtSubject = new TextBox();
			panel4 = new Panel();
			lblSubject = new Label();
			lblRecent = new Label();
			panel5 = new Panel();
			panel6 = new Panel();
			lbRecent = new ListBox();
			panel1.SuspendLayout();
			panel3.SuspendLayout();
			panel5.SuspendLayout();
			SuspendLayout();
			lblEmailAddress.AutoSize = true;
			lblEmailAddress.Dock = DockStyle.Top;
			lblEmailAddress.Location = new Point(0, 0);
			lblEmailAddress.Name = "lblEmailAddress";
			lblEmailAddress.Padding = new Padding(0, 0, 0, 2);
			lblEmailAddress.Size = new Size(78, 15);
			lblEmailAddress.TabIndex = 0;
			lblEmailAddress.Text = "E-mail address:";
			panel1.Controls.Add(txtEmailAddress);
			panel1.Controls.Add(panel2);
			panel1.Dock = DockStyle.Top;
			panel1.Location = new Point(0, 15);
			panel1.Name = "panel1";
			panel1.Size = new Size(425, 25);
			panel1.TabIndex = 4;
			txtEmailAddress.Dock = DockStyle.Fill;
			txtEmailAddress.Location = new Point(3, 0);
			txtEmailAddress.Name = "txtEmailAddress";
			txtEmailAddress.Size = new Size(422, 20);
			txtEmailAddress.TabIndex = 2;
			panel2.Dock = DockStyle.Left;
			panel2.Location = new Point(0, 0);
			panel2.Name = "panel2";
			panel2.Size = new Size(3, 25);
			panel2.TabIndex = 0;
			panel3.Controls.Add(txtSubject);
			panel3.Controls.Add(panel4);
			panel3.Dock = DockStyle.Top;
			panel3.Location = new Point(0, 55);
			panel3.Name = "panel3";
			panel3.Size = new Size(425, 25);
			panel3.TabIndex = 6;
			txtSubject.Dock = DockStyle.Fill;
			txtSubject.Location = new Point(3, 0);
			txtSubject.Name = "txtSubject";
			txtSubject.Size = new Size(422, 20);
			txtSubject.TabIndex = 2;
			panel4.Dock = DockStyle.Left;
			panel4.Location = new Point(0, 0);
			panel4.Name = "panel4";
			panel4.Size = new Size(3, 25);
			panel4.TabIndex = 0;
			lblSubject.AutoSize = true;
			lblSubject.Dock = DockStyle.Top;
			lblSubject.Location = new Point(0, 40);
			lblSubject.Name = "lblSubject";
			lblSubject.Padding = new Padding(0, 0, 0, 2);
			lblSubject.Size = new Size(46, 15);
			lblSubject.TabIndex = 5;
			lblSubject.Text = "Subject:";
			lblRecent.AutoSize = true;
			lblRecent.Dock = DockStyle.Top;
			lblRecent.Location = new Point(0, 80);
			lblRecent.Name = "lblRecent";
			lblRecent.Padding = new Padding(0, 0, 0, 2);
			lblRecent.Size = new Size(159, 15);
			lblRecent.TabIndex = 7;
			lblRecent.Text = "Rec&ently used e-mail addresses:";
			panel5.Controls.Add(lbRecent);
			panel5.Controls.Add(panel6);
			panel5.Dock = DockStyle.Fill;
			panel5.Location = new Point(0, 95);
			panel5.Name = "panel5";
			panel5.Size = new Size(425, 133);
			panel5.TabIndex = 8;
			panel6.Dock = DockStyle.Left;
			panel6.Location = new Point(0, 0);
			panel6.Name = "panel6";
			panel6.Size = new Size(3, 133);
			panel6.TabIndex = 0;
			lbRecent.Dock = DockStyle.Fill;
			lbRecent.FormattingEnabled = true;
			lbRecent.Location = new Point(3, 0);
			lbRecent.Name = "lbRecent";
			lbRecent.IntegralHeight = false;
			lbRecent.Size = new Size(422, 133);
			lbRecent.TabIndex = 1;
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.Controls.Add(panel5);
			base.Controls.Add(lblRecent);
			base.Controls.Add(panel3);
			base.Controls.Add(lblSubject);
			base.Controls.Add(panel1);
			base.Controls.Add(lblEmailAddress);
			base.Name = "HyperLinkForm_LinkEmailAddress";
			base.Size = new Size(425, 231);
			panel1.ResumeLayout(performLayout: false);
			panel1.PerformLayout();
			panel3.ResumeLayout(performLayout: false);
			panel3.PerformLayout();
			panel5.ResumeLayout(performLayout: false);
			ResumeLayout(performLayout: false);
			PerformLayout();
		}
	}
