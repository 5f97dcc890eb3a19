/*
 * A modal message dialog used in place of the standard message box. Static helpers choose a title,
 * an icon and a button set, build the form through the private constructor and show it with
 * ShowDialog; the confirmation helpers return the chosen DialogResult. The constructor fills in
 * the text and icon, wires the buttons through SetButtons, then runs the resize handler once so
 * the layout fits the message. If an owner is given, the form is centred over it. The resize
 * handler places the icon and label and then derives the form's own width and height from where
 * they land.
 */
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace FillMp3TagFrFname
{
    [DesignerGenerated]
    public class MyMessage2 : Form
    {
        /// <summary>
        /// Dispose disposes this container only when it is non-null.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// Backing fields for the internal control properties below. The attribute keeps them out
        /// of debugger views, so inspect the properties instead.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("FlowLayoutPanel1")]
        private FlowLayoutPanel _FlowLayoutPanel1;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("PanelGray")]
        private Panel _PanelGray;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("Btn1")]
        private Button _Btn1;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("Btn2")]
        private Button _Btn2;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("PicIcon")]
        private PictureBox _PicIcon;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("LblMessage")]
        private Label _LblMessage;

        [DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            // The finally block makes base.Dispose run even if disposing the container throws.
            try
            {
                if (disposing && components != null)
                    components.Dispose();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Builds the controls with layout suspended. The label's MaximumSize of 400 by 0 makes the
        /// auto-sized label wrap at 400 pixels and grow only in height. The picture box's AutoSize
        /// mode makes it take the size of whatever image is assigned, so the 50 by 50 size here is
        /// replaced once an icon is set.
        /// </summary>
        [DebuggerStepThrough]
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MyMessage2));
            this.FlowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.PanelGray = new System.Windows.Forms.Panel();
            this.Btn1 = new System.Windows.Forms.Button();
            this.Btn2 = new System.Windows.Forms.Button();
            this.PicIcon = new System.Windows.Forms.PictureBox();
            this.LblMessage = new System.Windows.Forms.Label();
            this.PanelGray.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PicIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // FlowLayoutPanel1
            // 
            this.FlowLayoutPanel1.AutoSize = true;
            this.FlowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.FlowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.FlowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.FlowLayoutPanel1.Name = "FlowLayoutPanel1";
            this.FlowLayoutPanel1.Size = new System.Drawing.Size(284, 0);
            this.FlowLayoutPanel1.TabIndex = 0;
            // 
            // PanelGray
            // 
            this.PanelGray.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
            this.PanelGray.Controls.Add(this.Btn1);
            this.PanelGray.Controls.Add(this.Btn2);
            this.PanelGray.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.PanelGray.Location = new System.Drawing.Point(0, 111);
            this.PanelGray.Name = "PanelGray";
            this.PanelGray.Size = new System.Drawing.Size(284, 50);
            this.PanelGray.TabIndex = 2;
            // 
            // Btn1
            // 
            this.Btn1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.Btn1.Location = new System.Drawing.Point(62, 7);
            this.Btn1.Name = "Btn1";
            this.Btn1.Size = new System.Drawing.Size(100, 36);
            this.Btn1.TabIndex = 0;
            this.Btn1.Text = "Button1";
            this.Btn1.UseVisualStyleBackColor = true;
            // 
            // Btn2
            // 
            this.Btn2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.Btn2.Location = new System.Drawing.Point(168, 7);
            this.Btn2.Name = "Btn2";
            this.Btn2.Size = new System.Drawing.Size(100, 36);
            this.Btn2.TabIndex = 1;
            this.Btn2.Text = "Button2";
            this.Btn2.UseVisualStyleBackColor = true;
            // 
            // PicIcon
            // 
            this.PicIcon.BackColor = System.Drawing.Color.Transparent;
            this.PicIcon.Location = new System.Drawing.Point(16, 31);
            this.PicIcon.Name = "PicIcon";
            this.PicIcon.Size = new System.Drawing.Size(50, 50);
            this.PicIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.PicIcon.TabIndex = 4;
            this.PicIcon.TabStop = false;
            // 
            // LblMessage
            // 
            this.LblMessage.AutoSize = true;
            this.LblMessage.Location = new System.Drawing.Point(78, 45);
            this.LblMessage.MaximumSize = new System.Drawing.Size(400, 0);
            this.LblMessage.Name = "LblMessage";
            this.LblMessage.Size = new System.Drawing.Size(196, 15);
            this.LblMessage.TabIndex = 1;
            this.LblMessage.Text = "メッセージ（位置はコードで調整）";
            // 
            // MyMessage2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8.0F, 15.0F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(284, 161);
            this.Controls.Add(this.LblMessage);
            this.Controls.Add(this.PicIcon);
            this.Controls.Add(this.PanelGray);
            this.Controls.Add(this.FlowLayoutPanel1);
            this.Font = new System.Drawing.Font("MS UI Gothic", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(300, 200);
            this.Name = "MyMessage2";
            this.Text = "MyMessage2";
            this.PanelGray.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.PicIcon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Each wrapper property returns its field directly. Each setter is marked Synchronized, so
        /// it locks on the form instance while assigning.
        /// </summary>
        internal virtual FlowLayoutPanel FlowLayoutPanel1
        {
            get
            {
                return this._FlowLayoutPanel1;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._FlowLayoutPanel1 = value;
            }
        }

        internal virtual Panel PanelGray
        {
            get
            {
                return this._PanelGray;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._PanelGray = value;
            }
        }

        internal virtual Button Btn1
        {
            get
            {
                return this._Btn1;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._Btn1 = value;
            }
        }

        internal virtual Button Btn2
        {
            get
            {
                return this._Btn2;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._Btn2 = value;
            }
        }

        internal virtual PictureBox PicIcon
        {
            get
            {
                return this._PicIcon;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._PicIcon = value;
            }
        }

        internal virtual Label LblMessage
        {
            get
            {
                return this._LblMessage;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._LblMessage = value;
            }
        }

        /// <summary>
        /// Private, so callers go through the static helpers below. The Resize handler is attached
        /// before the controls are built and configured.
        /// </summary>
        private MyMessage2(Form a_owner, string a_message, string a_title, MessageBoxButtons a_buttons, MessageBoxIcon a_icon, bool a_NoFocus)
        {
            Resize += new EventHandler(this.MyMessage2_Resize);
            this.InitializeComponent();
            this.Text = a_title;
            LblMessage.Text = a_message;
            // A null result means no system icon applies, for example for MessageBoxIcon.None, and
            // the picture is cleared.
            Image messageBoxIcon = this.GetMessageBoxIcon(a_icon);
            if (messageBoxIcon != null)
                PicIcon.Image = messageBoxIcon;
            else
            {
                PicIcon.Image = null;
            }
            this.SetButtons(a_buttons, a_NoFocus);
            // The label's size depends on the message just assigned, so the layout is run
            // explicitly rather than waiting for a resize.
            this.MyMessage2_Resize(this, EventArgs.Empty);
            // Without an owner the form keeps its default start position.
            if (a_owner == null)
                return;
            this.StartPosition = FormStartPosition.Manual;
            // Centres on the owner. For example, an owner at Left 100 with Width 800 and a dialog
            // of Width 300 gives 100 + (800 - 300) / 2 = 350. Math.Max keeps the edge from going
            // negative, and checked arithmetic throws OverflowException on overflow.
            this.Left = Math.Max(0, checked(a_owner.Left + (a_owner.Width - this.Width) / 2));
            this.Top = Math.Max(0, checked(a_owner.Top + (a_owner.Height - this.Height) / 2));
        }

        /// <summary>
        /// Asterisk, Hand and Exclamation share values with Information, Error/Stop and Warning, so
        /// those names map here too. Any other value gives null.
        /// </summary>
        private Image GetMessageBoxIcon(MessageBoxIcon icon)
        {
            switch (icon)
            {
                case MessageBoxIcon.Asterisk:
                    return SystemIcons.Information.ToBitmap();
                case MessageBoxIcon.Hand:
                    return SystemIcons.Error.ToBitmap();
                case MessageBoxIcon.Question:
                    return SystemIcons.Question.ToBitmap();
                case MessageBoxIcon.Exclamation:
                    return SystemIcons.Warning.ToBitmap();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Lays out the dialog. The icon is centred vertically in the area above the gray button
        /// panel, the label is centred on the icon, and the form is then sized to fit. For example,
        /// a client height of 161 minus a panel of 50 leaves 111. A 32-pixel icon then gets Top
        /// (111 - 32) / 2 = 39. The label goes at Left 20 + 32 + 20 = 72, and a 15-pixel label gets
        /// Top 39 + 16 - 7 = 48. Width and Height are never set below MinimumSize.
        /// </summary>
        private void MyMessage2_Resize(object sender, EventArgs e)
        {
            PicIcon.Left = 20;
            int num1 = checked(ClientSize.Height - PanelGray.Height);
            int num2 = checked(checked(num1 - PicIcon.Height) / 2);
            PicIcon.Top = Math.Max(num2, 10);
            LblMessage.Left = checked(PicIcon.Right + 20);
            int num3 = checked(checked(PicIcon.Top + PicIcon.Height / 2) - LblMessage.Height / 2);
            LblMessage.Top = Math.Max(num3, 10);
            int num4 = checked(LblMessage.Right + 40);
            // Setting Width or Height raises Resize again. The second pass computes the same
            // sizes, so no further change follows.
            Width = Math.Max(MinimumSize.Width, num4);
            int num5 = checked(Math.Max(checked(PicIcon.Bottom), checked(LblMessage.Bottom)) + PanelGray.Height + 60);
            Height = Math.Max(MinimumSize.Height, num5);
        }

        /// <summary>
        /// Both buttons start hidden. Only OK, OKCancel and YesNo are handled; any other value
        /// leaves the dialog with no visible button. Handlers are added with +=, which is fine
        /// because the constructor calls this method once per instance.
        /// </summary>
        private void SetButtons(MessageBoxButtons buttons, bool a_NoFocus)
        {
            Btn1.Visible = false;
            Btn2.Visible = false;
            switch (buttons)
            {
                // A single OK uses Btn2, the right-hand button, rather than Btn1.
                case MessageBoxButtons.OK:
                    Btn2.Text = "OK";
                    Btn2.Visible = true;
                    Btn2.Click += new EventHandler(this.BtnOk_Click);
                    break;
                case MessageBoxButtons.OKCancel:
                    Btn1.Text = "OK";
                    Btn2.Text = "キャンセル";
                    Btn1.Visible = true;
                    Btn2.Visible = true;
                    Btn1.Click += new EventHandler(this.BtnOk_Click);
                    Btn2.Click += new EventHandler(this.BtnCancel_Click);
                    // When a_NoFocus is true, the Cancel button starts focused instead of OK, so
                    // pressing Enter does not confirm by accident.
                    if (a_NoFocus == true)
                    {
                        ActiveControl = Btn2;
                    }
                    else
                    {
                        ActiveControl = Btn1;
                    }
                    break;
                case MessageBoxButtons.YesNo:
                    Btn1.Text = "はい";
                    Btn2.Text = "いいえ";
                    Btn1.Visible = true;
                    Btn2.Visible = true;
                    Btn1.Click += new EventHandler(this.BtnYes_Click);
                    Btn2.Click += new EventHandler(this.BtnNo_Click);
                    // Same rule as above: when a_NoFocus is true, the No button gets initial
                    // focus.
                    if (a_NoFocus == true)
                    {
                        ActiveControl = Btn2;
                    }
                    else
                    {
                        ActiveControl = Btn1;
                    }
                    break;
            }
        }

        /// <summary>
        /// Setting DialogResult determines the value ShowDialog returns to the helper that opened
        /// the form.
        /// </summary>
        private void BtnOk_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        private void BtnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void BtnYes_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Yes;
            Close();
        }

        private void BtnNo_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.No;
            Close();
        }

        /// <summary>
        /// Passing a null owner skips centring, so the form opens at its default position.
        /// </summary>
        public static void ErrorMsg(string strMessage)
        {
            MyMessage2.ErrorMsg(null, strMessage);
        }

        public static void ErrorMsg(Form a_owner, string strMessage)
        {
            // Only an OK button is shown, so the ShowDialog result is cast and discarded.
            int num = (int)new MyMessage2(a_owner, strMessage, "エラー", MessageBoxButtons.OK, MessageBoxIcon.Hand, false).ShowDialog();
        }

        public static void KanryoMsg(string strMessage)
        {
            MyMessage2.KanryoMsg(null, strMessage);
        }

        public static void KanryoMsg(Form a_owner, string strMessage)
        {
            int num = (int)new MyMessage2(a_owner, strMessage, "完了", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, false).ShowDialog();
        }

        /// <summary>
        /// Returns Yes or No. Closing the modal window with its title-bar button yields Cancel
        /// instead.
        /// </summary>
        public static DialogResult KakuninMsg(string strMessage, bool a_NoFocus = false)
        {
            MyMessage2 myMessage2 = new MyMessage2(null, strMessage, "確認", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, a_NoFocus);
            return myMessage2.ShowDialog();
        }

        public static DialogResult KakuninMsg(Form a_owner, string strMessage, bool a_NoFocus = false)
        {
            MyMessage2 myMessage2 = new MyMessage2(a_owner, strMessage, "確認", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, a_NoFocus);
            return myMessage2.ShowDialog();
        }

        /// <summary>
        /// Returns OK or Cancel. As with KakuninMsg, a_NoFocus chooses which button starts focused.
        /// </summary>
        public static DialogResult OkCancelMsg(string strMessage, bool a_NoFocus = false)
        {
            MyMessage2 myMessage2 = new MyMessage2(null, strMessage, "確認", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation, a_NoFocus);
            return myMessage2.ShowDialog();
        }

        public static DialogResult OkCancelMsg(Form a_owner, string strMessage, bool a_NoFocus = false)
        {
            MyMessage2 myMessage2 = new MyMessage2(a_owner, strMessage, "確認", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation, a_NoFocus);
            return myMessage2.ShowDialog();
        }

        public static void KeikokuMsg(string strMessage)
        {
            MyMessage2.KeikokuMsg(null, strMessage);
        }

        /// <summary>
        /// A warning dialog that shows the Exclamation icon with a single OK button.
        /// </summary>
        public static void KeikokuMsg(Form a_owner, string strMessage)
        {
            int num = (int)new MyMessage2(a_owner, strMessage, "警告", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, false).ShowDialog();
        }

        public static void InfoMsg(string strMessage)
        {
            MyMessage2.InfoMsg(null, strMessage);
        }

        /// <summary>
        /// Uses the Asterisk icon, the same one the completion dialog shows, but with its own
        /// title.
        /// </summary>
        public static void InfoMsg(Form a_owner, string strMessage)
        {
            int num = (int)new MyMessage2(a_owner, strMessage, "Infomation", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, false).ShowDialog();
        }
    }
}
