using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BRASATEC.Forms.Controls
{
    /// <summary>
    /// A group panel whose header carries an option button. Of the radio panels sharing a parent
    /// one is checked; checking one clears the others. The panel's contents are enabled only while
    /// it is checked.
    /// </summary>
    public class RadioPanel : GroupPanel
    {
        private readonly RadioButton btRadio = new RadioButton();
        private System.Windows.Forms.VisualStyles.ContentAlignment enumButtonAlignment = System.Windows.Forms.VisualStyles.ContentAlignment.Center;
        private int iRadioCenterOffset = 100;

        public event EventHandler CheckedChanged;

        public RadioPanel()
        {
            Padding = new Padding(0, 20, 0, 0);
            btRadio.AutoCheck = false;
            btRadio.BackColor = Color.Transparent;
            btRadio.Size = new Size(16, 16);
            btRadio.Click += (s, e) => Checked = true;
            btRadio.CheckedChanged += (s, e) =>
            {
                if (btRadio.Checked && Parent != null)
                {
                    foreach (RadioPanel other in Parent.Controls.OfType<RadioPanel>().Where(p => p != this))
                        other.Checked = false;
                }
                if (CheckedChanged != null) CheckedChanged(this, EventArgs.Empty);
            };
            Controls.Add(btRadio);
            PlaceButton();
        }

        [DefaultValue(false)]
        public bool Checked
        {
            get { return btRadio.Checked; }
            set
            {
                btRadio.Checked = value;
                foreach (Control control in Controls)
                {
                    if (control != btRadio) control.Enabled = value;
                }
            }
        }

        /// <summary>
        /// Which part of the option button (left edge, centre or right edge) sits at
        /// RadioCenterOffset.
        /// </summary>
        public System.Windows.Forms.VisualStyles.ContentAlignment ButtonAlignment
        {
            get { return enumButtonAlignment; }
            set { enumButtonAlignment = value; PlaceButton(); }
        }

        /// <summary>
        /// The distance of the option button from the header's left end, so the buttons of
        /// stacked panels line up.
        /// </summary>
        [DefaultValue(100)]
        public int RadioCenterOffset
        {
            get { return iRadioCenterOffset; }
            set { iRadioCenterOffset = value; PlaceButton(); }
        }

        protected override int HeaderTextLeft
        {
            get { return btRadio.Right + 4; }
        }

        private void PlaceButton()
        {
            int iLeft = iRadioCenterOffset;
            if (enumButtonAlignment == System.Windows.Forms.VisualStyles.ContentAlignment.Center) iLeft -= btRadio.Width / 2;
            else if (enumButtonAlignment == System.Windows.Forms.VisualStyles.ContentAlignment.Right) iLeft -= btRadio.Width;
            btRadio.Location = new Point(Math.Max(iLeft, 0), (20 - btRadio.Height) / 2);
            Invalidate();
        }
    }
}
