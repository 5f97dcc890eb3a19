using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BRASATEC.Forms.Controls
{
    /// <summary>
    /// A group panel whose header carries a check box. The panel's contents are enabled only while
    /// it is checked.
    /// </summary>
    public class CheckBoxPanel : GroupPanel
    {
        private readonly CheckBox chkHeader = new CheckBox();
        private System.Windows.Forms.VisualStyles.ContentAlignment enumButtonAlignment = System.Windows.Forms.VisualStyles.ContentAlignment.Center;
        private int iCheckBoxCenterOffset = 100;

        public event EventHandler CheckedChanged;

        public CheckBoxPanel()
        {
            Padding = new Padding(0, 20, 0, 0);
            chkHeader.BackColor = Color.Transparent;
            chkHeader.Size = new Size(16, 16);
            chkHeader.CheckedChanged += (s, e) =>
            {
                EnableContents();
                if (CheckedChanged != null) CheckedChanged(this, EventArgs.Empty);
            };
            Controls.Add(chkHeader);
            PlaceButton();
        }

        [DefaultValue(false)]
        public bool Checked
        {
            get { return chkHeader.Checked; }
            set
            {
                chkHeader.Checked = value;
                EnableContents();
            }
        }

        /// <summary>
        /// Which part of the check box (left edge, centre or right edge) sits at
        /// CheckBoxCenterOffset.
        /// </summary>
        public System.Windows.Forms.VisualStyles.ContentAlignment ButtonAlignment
        {
            get { return enumButtonAlignment; }
            set { enumButtonAlignment = value; PlaceButton(); }
        }

        /// <summary>
        /// The distance of the check box from the header's left end, so the buttons of
        /// stacked panels line up.
        /// </summary>
        [DefaultValue(100)]
        public int CheckBoxCenterOffset
        {
            get { return iCheckBoxCenterOffset; }
            set { iCheckBoxCenterOffset = value; PlaceButton(); }
        }

        protected override int HeaderTextLeft
        {
            get { return chkHeader.Right + 4; }
        }

        private void EnableContents()
        {
            foreach (Control control in Controls)
            {
                if (control != chkHeader) control.Enabled = chkHeader.Checked;
            }
        }

        private void PlaceButton()
        {
            int iLeft = iCheckBoxCenterOffset;
            if (enumButtonAlignment == System.Windows.Forms.VisualStyles.ContentAlignment.Center) iLeft -= chkHeader.Width / 2;
            else if (enumButtonAlignment == System.Windows.Forms.VisualStyles.ContentAlignment.Right) iLeft -= chkHeader.Width;
            chkHeader.Location = new Point(Math.Max(iLeft, 0), (20 - chkHeader.Height) / 2);
            Invalidate();
        }
    }
}
