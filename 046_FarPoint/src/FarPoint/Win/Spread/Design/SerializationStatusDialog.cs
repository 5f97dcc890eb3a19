using System.Drawing;
using System.Windows.Forms;

namespace FarPoint.Win.Spread.Design
{
    /// <summary>
    /// The small window the code serializers show while a long serialization runs: what is being
    /// serialized (label), how far it is (progress) and a button to cancel it (cancel). The
    /// serializer sets the texts and listens to the button.
    /// </summary>
    internal class SerializationStatusDialog : Form
    {
        internal Label label;
        internal ProgressBar progress;
        internal Button cancel;

        public SerializationStatusDialog()
        {
            this.label = new Label();
            this.progress = new ProgressBar();
            this.cancel = new Button();
            this.SuspendLayout();
            this.label.AutoEllipsis = true;
            this.label.Location = new Point(12, 12);
            this.label.Name = "label";
            this.label.Size = new Size(336, 20);
            this.progress.Location = new Point(12, 38);
            this.progress.Name = "progress";
            this.progress.Size = new Size(336, 18);
            this.cancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.cancel.Location = new Point(273, 66);
            this.cancel.Name = "cancel";
            this.cancel.Size = new Size(75, 23);
            this.cancel.Text = SpreadResources.ResourceStrings2.GetString("Button.Cancel");
            this.cancel.UseVisualStyleBackColor = true;
            this.ClientSize = new Size(360, 100);
            this.Controls.Add(this.label);
            this.Controls.Add(this.progress);
            this.Controls.Add(this.cancel);
            this.ControlBox = false;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SerializationStatusDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.TopMost = true;
            this.ResumeLayout(false);
        }
    }
}
