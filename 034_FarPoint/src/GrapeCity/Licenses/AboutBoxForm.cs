/*
 * An abstract about dialog that builds a fixed layout of labels, a version group box, a link label
 * and an OK button, then overwrites the designer text with strings from a subclass's abstract
 * properties. The constructor calls InitializeComponent before SetUICulture, so every control
 * exists before a getter's value is assigned to it. SetUICulture runs inside the base constructor,
 * so subclass getters run before the subclass constructor body and must not rely on state that
 * body sets. The background image and window icon are read from resources embedded in the
 * executing assembly.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.ComponentModel;

namespace GrapeCity.Licenses
{
    public abstract class AboutBoxForm : Form
    {
        #region 変数宣言

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.LinkLabel _linkLabelWebHome;
        private System.Windows.Forms.Label _labelCopyRight;
        private System.Windows.Forms.Label _labelLawInformation;
        private System.Windows.Forms.GroupBox _groupVersionInfomation;
        private System.Windows.Forms.Label _labelAssemblyVersion;
        private System.Windows.Forms.Label _labelFileVersion;
        private System.Windows.Forms.Label _labelAssemblyVersionPrompt;
        private System.Windows.Forms.Label _labelFileVersionPrompt;
        private System.Windows.Forms.Button _buttonOK;
        private System.Windows.Forms.Label _labelCompanyAddress;
        private System.Windows.Forms.Label _labelCompanyName;

        #endregion

        #region 抽象プロパティ - 製品独自の追加情報など必要に応じて追加のプロパティを定義可能です。

        protected abstract string CopyrightYear { get; }

        protected abstract string Title { get; }

        protected abstract string ProductSeries { get; }

        protected abstract string ProductName { get; }

        protected abstract string Copyright { get; }

        protected abstract string WebURL { get; }

        protected abstract string VersionPrompt { get; }

        protected abstract string FileVersionPrompt { get; }

        protected abstract string FileVersion { get; }

        protected abstract string AssemblyVersionPrompt { get; }

        protected abstract string AssemblyVersion { get; }

        protected abstract string ManufacturerName { get; }

        protected abstract string CompanyAddress { get; }

        protected abstract string LawInformation { get; }

        protected abstract string OKButtonCaption { get; }

        #endregion

        #region コンストラクタ/IDispose実装部分

        /// <summary>
        /// Because this constructor is internal, only code in this assembly, or in assemblies
        /// granted access to its internals, can derive from the form.
        /// </summary>
        internal AboutBoxForm()
        {
            // Double buffering reduces flicker when the stretched background image is redrawn.
            this.DoubleBuffered = true;

            InitializeComponent();

            SetUICulture();
        }

        /// <summary>
        /// 使用されているすべてのリソースをクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースは破棄する場合 true、破棄しない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region フォーム初期化コードのコード

        /// <summary>
        /// AcceptButton and CancelButton are both the OK button, so Enter and Escape both close the
        /// dialog. All text set here is replaced by SetUICulture.
        /// </summary>
        private void InitializeComponent()
        {
            this._linkLabelWebHome = new LinkLabel();
            this._labelCopyRight = new Label();
            this._labelLawInformation = new Label();
            _groupVersionInfomation = new GroupBox();
            _labelAssemblyVersion = new Label();
            this._labelFileVersion = new Label();
            this._labelAssemblyVersionPrompt = new Label();
            this._labelFileVersionPrompt = new Label();
            this._buttonOK = new Button();
            this._labelCompanyAddress = new Label();
            this._labelCompanyName = new Label();
            _groupVersionInfomation.SuspendLayout();
            SuspendLayout();
            //
            // _linkLabelWebHome
            //
            this._linkLabelWebHome.AutoSize = true;
            this._linkLabelWebHome.BackColor = Color.Transparent;
            this._linkLabelWebHome.Location = new Point(66, 327);
            this._linkLabelWebHome.Name = "_linkLabelWebHome";
            this._linkLabelWebHome.Size = new Size(167, 13);
            this._linkLabelWebHome.TabIndex = 1;
            this._linkLabelWebHome.TabStop = true;
            this._linkLabelWebHome.Text = "http://developer.vendor.example/japan/";
            this._linkLabelWebHome.LinkClicked += new LinkLabelLinkClickedEventHandler(this.OnLinkLabelLinkClicked);
            //
            // _labelCopyRight
            //
            this._labelCopyRight.AutoSize = true;
            this._labelCopyRight.BackColor = Color.Transparent;
            this._labelCopyRight.Location = new Point(66, 347);
            this._labelCopyRight.Name = "_labelCopyRight";
            this._labelCopyRight.Size = new Size(278, 13);
            this._labelCopyRight.TabIndex = 7;
            this._labelCopyRight.Text = "Copyright © 2004-2012, GrapeCity inc. All rights reserved.";
            //
            // _labelLawInformation
            //
            this._labelLawInformation.BackColor = Color.Transparent;
            this._labelLawInformation.Location = new Point(66, 209);
            this._labelLawInformation.Name = "_labelLawInformation";
            this._labelLawInformation.Size = new Size(273, 88);
            this._labelLawInformation.TabIndex = 12;
            this._labelLawInformation.Text = "この製品は、日本国著作権法および国際条約によって保護されています。この製品の全部または一部を無断で複製したり、正規のライセンスに拠らずランタイムを再配布すると、著作権の侵害になりますのでご注意ください。";
            //
            // _groupVersionInfomation
            //
            _groupVersionInfomation.BackColor = Color.Transparent;
            _groupVersionInfomation.Controls.Add(_labelAssemblyVersion);
            _groupVersionInfomation.Controls.Add(this._labelFileVersion);
            _groupVersionInfomation.Controls.Add(this._labelAssemblyVersionPrompt);
            _groupVersionInfomation.Controls.Add(this._labelFileVersionPrompt);
            _groupVersionInfomation.ForeColor = Color.Black;
            _groupVersionInfomation.Location = new Point(66, 111);
            _groupVersionInfomation.Name = "_groupVersionInfomation";
            _groupVersionInfomation.Size = new Size(246, 69);
            _groupVersionInfomation.TabIndex = 11;
            _groupVersionInfomation.TabStop = false;
            _groupVersionInfomation.Text = "製品の詳細情報";
            //
            // _labelAssemblyVersion
            //
            _labelAssemblyVersion.AutoSize = true;
            _labelAssemblyVersion.Location = new Point(163, 37);
            _labelAssemblyVersion.Name = "_labelAssemblyVersion";
            _labelAssemblyVersion.Size = new Size(70, 13);
            _labelAssemblyVersion.TabIndex = 4;
            _labelAssemblyVersion.Text = "2.0.2007.207";
            //
            // _labelFileVersion
            //
            this._labelFileVersion.AutoSize = true;
            this._labelFileVersion.Location = new Point(163, 20);
            this._labelFileVersion.Name = "_labelFileVersion";
            this._labelFileVersion.Size = new Size(70, 13);
            this._labelFileVersion.TabIndex = 3;
            this._labelFileVersion.Text = "2.0.2007.207";
            //
            // _labelAssemblyVersionPrompt
            //
            this._labelAssemblyVersionPrompt.AutoSize = true;
            this._labelAssemblyVersionPrompt.Location = new Point(20, 37);
            this._labelAssemblyVersionPrompt.Name = "_labelAssemblyVersionPrompt";
            this._labelAssemblyVersionPrompt.Size = new Size(99, 13);
            this._labelAssemblyVersionPrompt.TabIndex = 1;
            this._labelAssemblyVersionPrompt.Text = "アセンブリバージョン:";
            //
            // _labelFileVersionPrompt
            //
            this._labelFileVersionPrompt.AutoSize = true;
            this._labelFileVersionPrompt.Location = new Point(20, 20);
            this._labelFileVersionPrompt.Name = "_labelFileVersionPrompt";
            this._labelFileVersionPrompt.Size = new Size(89, 13);
            this._labelFileVersionPrompt.TabIndex = 0;
            this._labelFileVersionPrompt.Text = "ファイルバージョン:";
            //
            // _buttonOK
            //
            this._buttonOK.DialogResult = DialogResult.OK;
            this._buttonOK.FlatStyle = FlatStyle.System;
            this._buttonOK.Location = new Point(402, 340);
            this._buttonOK.Name = "_buttonOK";
            this._buttonOK.Size = new Size(106, 25);
            this._buttonOK.TabIndex = 0;
            this._buttonOK.Text = "OK";
            this._buttonOK.UseVisualStyleBackColor = true;
            this._buttonOK.Click += new EventHandler(this.OnButtonOKClick);

            //
            // _labelCompanyAddress
            //
            this._labelCompanyAddress.AutoSize = true;
            this._labelCompanyAddress.BackColor = Color.Transparent;
            this._labelCompanyAddress.Location = new Point(66, 367);
            this._labelCompanyAddress.Name = "_labelCompanyAddress";
            this._labelCompanyAddress.Size = new Size(151, 13);
            this._labelCompanyAddress.TabIndex = 15;
            this._labelCompanyAddress.Text = "東京都架空区見本町1-2-3";
            //
            // _labelCompanyName
            //
            this._labelCompanyName.AutoSize = true;
            this._labelCompanyName.BackColor = Color.Transparent;
            this._labelCompanyName.Font = new Font("MS PGothic", 10F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(128)));
            this._labelCompanyName.Location = new Point(66, 304);
            this._labelCompanyName.Name = "_labelCompanyName";
            this._labelCompanyName.Size = new Size(158, 14);
            this._labelCompanyName.TabIndex = 16;
            this._labelCompanyName.Text = "サンプル商事株式会社";
            //
            // AboutBoxForm
            //
            AcceptButton = this._buttonOK;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackgroundImageLayout = ImageLayout.Stretch;
            CancelButton = this._buttonOK;
            ClientSize = new Size(532, 393);
            Controls.Add(this._labelCompanyName);
            Controls.Add(_labelCompanyAddress);
            Controls.Add(this._buttonOK);
            Controls.Add(this._linkLabelWebHome);
            Controls.Add(this._labelCopyRight);
            Controls.Add(this._labelLawInformation);
            Controls.Add(_groupVersionInfomation);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "AboutBoxForm";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "InputMan for ASP.NET 3.0J のバージョン情報";
            _groupVersionInfomation.ResumeLayout(false);
            _groupVersionInfomation.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #region フォーム ロード時の処理

        private void SetUICulture()
        {
            Text = Title;
            _groupVersionInfomation.Text = VersionPrompt;
            _labelFileVersionPrompt.Text = FileVersionPrompt;
            _labelFileVersion.Text = FileVersion;
            _labelAssemblyVersionPrompt.Text = AssemblyVersionPrompt;
            _labelAssemblyVersion.Text = AssemblyVersion;
            _labelCompanyAddress.Text = CompanyAddress;
            // The address label is filled in but stays hidden, so CompanyAddress never appears on
            // screen.
            _labelCompanyAddress.Visible = false;
            _labelCompanyName.Text = ManufacturerName;
            _linkLabelWebHome.Text = WebURL;
            _labelCopyRight.Text = this.Copyright;
            _labelLawInformation.Text = LawInformation;
            _buttonOK.Text = OKButtonCaption;
            // Resource names are the assembly's simple name plus a fixed suffix.
            // GetManifestResourceStream returns null for a name that is not embedded, and the
            // image or icon load then throws out of the constructor.
            var a = Assembly.GetExecutingAssembly();
            BackgroundImage = Image.FromStream(a.GetManifestResourceStream(a.GetName().Name + ".ENLicenses.bg-EN.png"));
            Icon = new Icon(a.GetManifestResourceStream(a.GetName().Name + ".ENLicenses.OneGrape.ico"));
        }

        #endregion

        #region フォーム コントロール イベント プロシージャ

        /// <summary>
        /// The button's DialogResult is OK, so a modal ShowDialog call returns OK when the dialog
        /// closes here.
        /// </summary>
        private void OnButtonOKClick(object sender, EventArgs e) => Close();

        private void OnLinkLabelLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // UseShellExecute must be true to open a URL through the default browser on .NET
                // Core, where it defaults to false. Any failure to start it is swallowed, so the
                // dialog stays open.
                var psInfo = new System.Diagnostics.ProcessStartInfo(WebURL) { UseShellExecute = true };                
                System.Diagnostics.Process.Start(psInfo);
            }
            catch { }
        }

        #endregion
    }
}
