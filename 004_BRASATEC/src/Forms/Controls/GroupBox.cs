using System.Drawing;
using System.Windows.Forms;

namespace BRASATEC.Forms.Controls
{
    /// <summary>
    /// A group box that can leave out its frame and show only its caption.
    /// </summary>
    public class GroupBox : System.Windows.Forms.GroupBox
    {
        private bool bDrawBox = true;

        public bool DrawBox
        {
            get { return bDrawBox; }
            set { bDrawBox = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (bDrawBox)
            {
                base.OnPaint(e);
                return;
            }
            TextRenderer.DrawText(e.Graphics, Text, Font, new Point(0, 0), Enabled ? ForeColor : SystemColors.GrayText);
        }
    }
}
