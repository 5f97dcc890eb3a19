/*
 * Dialog for choosing or typing a validation regular expression. The list holds a localized Custom
 * entry plus named standard patterns, with both names and patterns read from resources by key.
 * Picking a standard entry copies its pattern into the text box. Any text change, whether typed or
 * set through Expression, reselects the entry with exactly that pattern, or index 0 if none has
 * it. After OK, a caller reads the result from Expression.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Windows.Forms;

using FarPoint.Win.Spread.Design;
using FarPoint.Win.Spread;

internal class RegularExpressionEditorForm : HelpServiceForm
{
	private System.ComponentModel.IContainer components;

	private ListBox _getExpressionsListBox;
	private Label _getExpressionsLabel;
	private TextBox _getValidationExpressionTextBox;
	private Button _okButton;
	private Button _cancelButton;
	private Label _getValidationExpressionLabel;
	/// <summary>
	/// RegularExpressionEditorFormクラスの新しいインスタンスを初期化します。
	/// </summary>
	public RegularExpressionEditorForm(IServiceProvider serviceProvider)
		: base(serviceProvider)
	{
		// Designer defaults are built first and then replaced by localized captions, so the
		// resource lookups must follow InitializeComponent.
		InitializeComponent();
		Text = SpreadResources.ResourceStrings2.GetString("RegularExpressionEditor_Text");
		_getExpressionsLabel.Text = SpreadResources.ResourceStrings2.GetString("RegularExpressionEditor_StandardExpressionsLabel");
		_getValidationExpressionLabel.Text = SpreadResources.ResourceStrings2.GetString("RegularExpressionEditor_ValidationExpression");
		_okButton.Text = SpreadResources.ResourceStrings2.GetString("Form:OkButton");
		_cancelButton.Text = SpreadResources.ResourceStrings2.GetString("Form:CancelButton");
		// 定義済みの正規表現パターンをリストボックスに追加する
		_getExpressionsListBox.Items.AddRange(RegularExpressions);
	}

	/// <summary>
	/// ヘルプボタンが押されたときのキーワードを返します。
	/// </summary>
	protected override string GetHelpKeyword()
	{
		return "GrapeCity.Win.MultiRow.UserGuide_DesignerWindows_Dialogs_RegularExpression_v70";
	}

	/// <summary>
	/// このフォームで定義されている正規表現のパターンを含むオブジェクトの配列を返します。
	/// </summary>
	private static object[] RegularExpressions
	{
		get
		{
			// このArrayListに正規表現パターンの名前文字列を追加する。
			ArrayList expressionItems = new ArrayList();
			// Custom is added as a plain string, unlike the StandardExpression objects after it,
			// so it carries no pattern to match.
			expressionItems.Add(SpreadResources.ResourceStrings2.GetString("RegexItem_Custom"));
			foreach (RegexEntry regularExpression in _regularExpressionFormat)
			{
				if (0 < regularExpression.nameKey.Length)
				{
					// Both strings are resource lookups; rows with an empty name key were skipped
					// above. The key pair RegexItem_Email and RegexItem_Email_Format, for example,
					// yields the shown name and the pattern.
					expressionItems.Add(new StandardExpression(SpreadResources.ResourceStrings2.GetString(regularExpression.nameKey), SpreadResources.ResourceStrings2.GetString(regularExpression.formatKey)));
				}
			}

			object[] expressions = new object[expressionItems.Count];
			expressionItems.CopyTo(expressions);

			return expressions;
		}
	}

	public string Expression
	{
		get { return _getValidationExpressionTextBox.Text; }
		set
		{
			_getValidationExpressionTextBox.Text = value;
			// Assigning a different text also raises TextChanged, which repeats the match; the
			// explicit call covers an unchanged text, which raises no event.
			FindMatchingRegularExpression(value);
		}
	}
	private void OnExpressionsListBoxSelectedIndexChanged(object sender, EventArgs e)
	{
		//
		// 選択アイテムがCustom(index == 0)でなければ正規表現を更新する
		//
		if (0 < _getExpressionsListBox.SelectedIndex)
		{
			// The as cast yields null for an item that is not a StandardExpression, and then the
			// text is left as it is.
			StandardExpression regularExpression = _getExpressionsListBox.SelectedItem as StandardExpression;
			if (null != regularExpression)
			{
				// Writing the pattern raises TextChanged, which runs the matching again.
				_getValidationExpressionTextBox.Text = regularExpression.Pattern;
			}
		}
	}
	private void OnExpressionTextBoxTextChanged(object sender, EventArgs e)
	{
		// 正規表現を変更する
		FindMatchingRegularExpression(_getValidationExpressionTextBox.Text);
	}

	private void FindMatchingRegularExpression(string expression)
	{
		bool isMatch = false;

		// 0(custom)は省いて検索
		for (int i = 1; i < _getExpressionsListBox.Items.Count; i++)
		{
			// Exact, case-sensitive comparison; the loop does not stop at a hit, so if two entries
			// share a pattern the later index stays selected.
			if (expression == ((_getExpressionsListBox.Items[i]) as StandardExpression).Pattern)
			{
				_getExpressionsListBox.SelectedIndex = i;
				isMatch = true;
			}
		}

		if (!isMatch)
		{
			// Text equal to no standard pattern selects index 0.
			_getExpressionsListBox.SelectedIndex = 0;
		}
	}
	/// <summary>
	/// リソースの解法(廃棄)
	/// </summary>
	/// <param name="disposing"></param>
	protected override void Dispose(bool disposing)
	{
		if (disposing && (components != null))
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// 定義済みの正規表現を表します。
	/// </summary>
	private class StandardExpression
	{
		public string DisplayName;
		public string Pattern;

		public StandardExpression(string getName, string get_category)
		{
			DisplayName = getName;
			Pattern = get_category;
		}

		/// <summary>
		/// このオブジェクトのテキストを返します。
		/// </summary>
		public override string ToString()
		{
			return DisplayName;
		}
	}

	/// <summary>
	/// Each row pairs a resource key for the display name with a resource key for its pattern.
	/// </summary>
	private static readonly RegexEntry[] _regularExpressionFormat = new RegexEntry[]{
														 new RegexEntry(@"RegexItem_Email", @"RegexItem_Email_Format"),
														 new RegexEntry(@"RegexItem_URL", @"RegexItem_URL_Format"),
														 new RegexEntry(@"RegexItem_SocialSecurity", @"RegexItem_SocialSecurity_Format"),
														 new RegexEntry(@"RegexItem_USPhone", @"RegexItem_USPhone_Format"),
														 new RegexEntry(@"RegexItem_Zip", @"RegexItem_Zip_Format"),
														 new RegexEntry(@"RegexItem_FrZip", @"RegexItem_FrZip_Format"),
														 new RegexEntry(@"RegexItem_FrPhone", @"RegexItem_FrPhone_Format"),
														 new RegexEntry(@"RegexItem_DeZip", @"RegexItem_DeZip_Format"),
														 new RegexEntry(@"RegexItem_DePhone", @"RegexItem_DePhone_Format"),
														 new RegexEntry(@"RegexItem_JpnZip", @"RegexItem_JpnZip_Format"),
														 new RegexEntry(@"RegexItem_JpnPhone", @"RegexItem_JpnPhone_Format"),
														 new RegexEntry(@"RegexItem_PrcZip", @"RegexItem_PrcZip_Format"),
														 new RegexEntry(@"RegexItem_PrcPhone", @"RegexItem_PrcPhone_Format"),
														 new RegexEntry(@"RegexItem_PrcSocialSecurity", @"RegexItem_PrcSocialSecurity_Format")
													};
	private class RegexEntry
	{
		public string formatKey;
		public string nameKey;

		/// <summary>
		/// The first argument is stored as nameKey and the second as formatKey, the reverse of the
		/// field declaration order.
		/// </summary>
		public RegexEntry(string _getId, string _getFormat)
		{
			nameKey = _getId;
			this.formatKey = _getFormat;
		}
	}
	#region WindowsForm-Designer generated code
#pragma warning disable 162
	/// <summary>
	/// OK and Cancel close the dialog through their DialogResult values and are also the accept and
	/// cancel buttons, so Enter and Esc act the same way.
	/// </summary>
	private void InitializeComponent()
	{
		this._getExpressionsListBox = new System.Windows.Forms.ListBox();
		this._getExpressionsLabel = new System.Windows.Forms.Label();
		this._getValidationExpressionTextBox = new System.Windows.Forms.TextBox();
		this._okButton = new System.Windows.Forms.Button();
		this._cancelButton = new System.Windows.Forms.Button();
		this._getValidationExpressionLabel = new System.Windows.Forms.Label();
		this.SuspendLayout();
		// 
		// standardExpressionsListBox
		// 
		this._getExpressionsListBox.FormattingEnabled = true;
		this._getExpressionsListBox.Location = new System.Drawing.Point(12, 30);
		this._getExpressionsListBox.Name = "standardExpressionsListBox";
		this._getExpressionsListBox.Size = new System.Drawing.Size(324, 82);
		this._getExpressionsListBox.Sorted = true;
		this._getExpressionsListBox.TabIndex = 1;
		this._getExpressionsListBox.SelectedIndexChanged += new System.EventHandler(this.OnExpressionsListBoxSelectedIndexChanged);
		// 
		// standardExpressionsLabel
		// 
		this._getExpressionsLabel.Location = new System.Drawing.Point(12, 12);
		this._getExpressionsLabel.Name = "standardExpressionsLabel";
		this._getExpressionsLabel.Size = new System.Drawing.Size(328, 16);
		this._getExpressionsLabel.TabIndex = 0;
		this._getExpressionsLabel.Text = "&Standard expressions:";
		// 
		// expressionTextBox
		// 
		this._getValidationExpressionTextBox.Location = new System.Drawing.Point(12, 140);
		this._getValidationExpressionTextBox.Name = "expressionTextBox";
		this._getValidationExpressionTextBox.Size = new System.Drawing.Size(324, 20);
		this._getValidationExpressionTextBox.TabIndex = 3;
		this._getValidationExpressionTextBox.TextChanged += new System.EventHandler(this.OnExpressionTextBoxTextChanged);
		// 
		// okButton
		// 
		this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
		this._okButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this._okButton.Location = new System.Drawing.Point(180, 180);
		this._okButton.Name = "okButton";
		this._okButton.Size = new System.Drawing.Size(75, 23);
		this._okButton.TabIndex = 4;
		this._okButton.Text = "OK";
		// 
		// cancelButton
		// 
		this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this._cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this._cancelButton.Location = new System.Drawing.Point(261, 180);
		this._cancelButton.Name = "cancelButton";
		this._cancelButton.Size = new System.Drawing.Size(75, 23);
		this._cancelButton.TabIndex = 5;
		this._cancelButton.Text = "Cancel";
		// 
		// validationExpressionLabel
		// 
		this._getValidationExpressionLabel.Location = new System.Drawing.Point(12, 122);
		this._getValidationExpressionLabel.Name = "validationExpressionLabel";
		this._getValidationExpressionLabel.Size = new System.Drawing.Size(328, 16);
		this._getValidationExpressionLabel.TabIndex = 2;
		this._getValidationExpressionLabel.Text = "Validation &expression:";
		// 
		// RegularExpressionDialog
		// 
		this.AcceptButton = this._okButton;
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.CancelButton = this._cancelButton;
		this.ClientSize = new System.Drawing.Size(348, 215);
		this.Controls.Add(this._getValidationExpressionLabel);
		this.Controls.Add(this._cancelButton);
		this.Controls.Add(this._okButton);
		this.Controls.Add(this._getValidationExpressionTextBox);
		this.Controls.Add(this._getExpressionsLabel);
		this.Controls.Add(this._getExpressionsListBox);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		this.HelpButton = true;
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "RegularExpressionDialog";
		this.ShowIcon = false;
		this.ShowInTaskbar = false;
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
		this.Text = "Regular Expression Editor";
		this.ResumeLayout(false);
		this.PerformLayout();
	}
#pragma warning restore 162
	#endregion
}
