/*
 * Base for modal dialogs with OK and Cancel buttons anchored bottom right and a replaceable
 * content control above them. Assigning Content places the control at the 12-pixel margin and
 * resizes the client area around it and the buttons. IsAccepted tells whether the dialog closed
 * with OK or Yes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread.Design;

using FarPoint.Win.Spread;

internal class DialogFormBase : HelpServiceForm
{
	private UserControl _layoutPanel;

	private System.ComponentModel.IContainer _components;

	protected Button cancelButton;
	protected Button okButton;


	#region 初期化

	public DialogFormBase()
		: this(null)
	{
	}

	public DialogFormBase(IServiceProvider provider)
		: base(provider)
	{
		InitializeComponent();
		// LocalizeText is virtual and runs inside this constructor, so a subclass override
		// executes before the subclass constructor body and cannot rely on anything that body
		// sets.
		LocalizeText();
	}

	public virtual void LocalizeText()
	{
		this.okButton.Text = SpreadResources.ResourceStrings2.GetString("Form:OkButton");
		this.cancelButton.Text = SpreadResources.ResourceStrings2.GetString("Form:CancelButton");
	}
	#endregion

	public UserControl Content
	{
		get
		{
			return _layoutPanel;
		}
		set
		{
			if (value != _layoutPanel)
			{
				if (_layoutPanel != null)
				{
					this.Controls.Remove(_layoutPanel);
				}
				_layoutPanel = value;
				FitClientSize();
				_layoutPanel.Location = new System.Drawing.Point(Margin, Margin);
				_layoutPanel.TabIndex = 0;
				this.Controls.Add(_layoutPanel);
				FitClientSize();
			}
		}
	}
	public bool IsAccepted
	{
		get { return this.DialogResult == DialogResult.Yes || this.DialogResult == DialogResult.OK; }
	}

	/// <summary>
	/// パディング
	/// </summary>
	public new virtual int Margin
	{
		get { return 12; }
	}
	/// <summary>
	/// サイズ合わせ
	/// </summary>
	public void FitClientSize()
	{
		// Width adds one margin on each side; height adds the button height and three margins.
		// Example: a 300×200 panel with 23-pixel buttons gives a 324×259 client area.
		ClientSize = new System.Drawing.Size(_layoutPanel.Width + Margin * 2, _layoutPanel.Height + okButton.Height + Margin * 3);
	}

	/// <summary>
	/// OKボタンが押された時
	/// </summary>
	protected virtual void OnOkClick(object af, EventArgs e)
	{
	}
	/// <summary>
	/// キャンセルボタンが押された時
	/// </summary>
	protected virtual void OnCancelClick(object af, EventArgs e)
	{
	}

	/// <summary>
	/// リソースの解法(廃棄)
	/// </summary>
	/// <param name="disposing"></param>
	protected override void Dispose(bool disposing)
	{
		if (disposing && (_components != null))
		{
			_components.Dispose();
		}
		base.Dispose(disposing);
	}

	#region 初期化
#pragma warning disable 162
	private void InitializeComponent()
	{
		this.cancelButton = new System.Windows.Forms.Button();
		this.okButton = new System.Windows.Forms.Button();
		this.SuspendLayout();
		// 
		// cancelButton
		// 
		this.cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
		this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.cancelButton.Location = new System.Drawing.Point(205, 231);
		this.cancelButton.Name = "cancelButton";
		this.cancelButton.Size = new System.Drawing.Size(75, 23);
		this.cancelButton.TabIndex = 1;
		this.cancelButton.Text = "Cancel";
		this.cancelButton.UseVisualStyleBackColor = true;
		this.cancelButton.Click += new System.EventHandler(this.OnCancelClick);
		// 
		// okButton
		// 
		this.okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
		this.okButton.DialogResult = DialogResult.OK;
		this.okButton.Location = new System.Drawing.Point(124, 231);
		this.okButton.Name = "okButton";
		this.okButton.Size = new System.Drawing.Size(75, 23);
		this.okButton.TabIndex = 1;
		this.okButton.Text = "OK";
		this.okButton.UseVisualStyleBackColor = true;
		this.okButton.Click += new System.EventHandler(this.OnOkClick);
		// 
		// DialogFormBase
		// 
		this.AcceptButton = this.okButton;
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.CancelButton = this.cancelButton;
		this.ClientSize = new System.Drawing.Size(292, 266);
		this.Controls.Add(this.okButton);
		this.Controls.Add(this.cancelButton);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "DialogFormBase";
		this.ShowIcon = false;
		this.ShowInTaskbar = false;
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
		this.Text = "DialogFormBase";
		this.ResumeLayout(false);
	}
#pragma warning restore 162
	#endregion

}
