// Stand-in for the vendor's DevExpress.XtraEditors.LabelControl, on the standard Label.
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors
{
    public class LabelControl : Label
    {
        private LabelAutoSizeMode _autoSizeMode;
        private BorderStyles _borderStyle;

        public LabelControl()
        {
            Appearance.Changed += (sender, e) => ApplyAppearance();
        }

        public AppearanceObject Appearance { get; } = new AppearanceObject();

        public new LabelAutoSizeMode AutoSizeMode
        {
            get => _autoSizeMode;
            set
            {
                _autoSizeMode = value;
                AutoSize = false;
            }
        }

        public new BorderStyles BorderStyle
        {
            get => _borderStyle;
            set
            {
                _borderStyle = value;
                base.BorderStyle = value == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle;
            }
        }

        /// <summary>
        /// Turning UseBackColor or UseTextOptions back off leaves the last colour and centring in
        /// place here, whereas a DevExpress label then returns to its default look.
        /// </summary>
        private void ApplyAppearance()
        {
            if (Appearance.Options.UseBackColor)
            {
                BackColor = Appearance.BackColor;
            }
            if (Appearance.Options.UseTextOptions && Appearance.TextOptions.HAlignment == HorzAlignment.Center)
            {
                TextAlign = ContentAlignment.MiddleCenter;
            }
        }
    }
}
