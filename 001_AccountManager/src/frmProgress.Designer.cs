using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace AccountManager
{
    [DesignerGenerated()]
    public partial class frmProgress : Form
    {
        // フォームがコンポーネントの一覧をクリーンアップするために dispose をオーバーライドします。
        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components != null)
                {
                    components.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        // Windows フォーム デザイナーで必要です。
        private IContainer components;

        // メモ : 以下のプロシージャは Windows フォーム デザイナーで必要です。
        // Windows フォーム デザイナーを使用して変更できます。  
        // コード エディターを使って変更しないでください。
        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
            LabelMain = new Label();
            bkWorker = new BackgroundWorker();
            pbMain = new GrapeCity.Win.Bars.GcProgressBar();
            SuspendLayout();
            // 
            // LabelMain
            // 
            LabelMain.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            LabelMain.BackColor = Color.AliceBlue;
            LabelMain.BorderStyle = BorderStyle.FixedSingle;
            LabelMain.Font = new Font("メイリオ", 11.25f, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte(128));
            LabelMain.Location = new Point(12, 9);
            LabelMain.Name = "LabelMain";
            LabelMain.Padding = new Padding(5);
            LabelMain.Size = new Size(334, 69);
            LabelMain.TabIndex = 0;
            // 
            // pbMain
            // 
            pbMain.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            pbMain.BackColor = Color.White;
            pbMain.BorderStyle = BorderStyle.FixedSingle;
            pbMain.FlatStyle = FlatStyle.Flat;
            pbMain.Location = new Point(12, 83);
            pbMain.Name = "pbMain";
            pbMain.Size = new Size(334, 23);
            pbMain.Style = GrapeCity.Win.Bars.ProgressStyle.Block;
            pbMain.TabIndex = 2;
            // 
            // frmProgress
            // 
            AutoScaleDimensions = new SizeF(6f, 12f);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.LightBlue;
            ClientSize = new Size(358, 114);
            ControlBox = false;
            Controls.Add(pbMain);
            Controls.Add(LabelMain);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "frmProgress";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ResumeLayout(false);
        }

        private Label _LabelMain;

        internal virtual Label LabelMain
        {
            get
            {
                return _LabelMain;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _LabelMain = value;
            }
        }

        private BackgroundWorker _bkWorker;

        internal virtual BackgroundWorker bkWorker
        {
            get
            {
                return _bkWorker;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _bkWorker = value;
            }
        }

        private GrapeCity.Win.Bars.GcProgressBar _pbMain;

        internal virtual GrapeCity.Win.Bars.GcProgressBar pbMain
        {
            get
            {
                return _pbMain;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _pbMain = value;
            }
        }
    }
}
