// Stand-in for the vendor's GrapeCity.Win.Buttons.GcButton: a standard Button with the vendor's flat-style setting
// and a fore colour for the disabled state.
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.Win.Buttons
{
    public class GcButton : Button
    {
        private GrapeCity.Win.Common.FlatStyleEx _flatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
        private Color _enabledForeColor = Color.Empty;

        public new GrapeCity.Win.Common.FlatStyleEx FlatStyle
        {
            get { return _flatStyle; }
            set
            {
                _flatStyle = value;
                switch (value)
                {
                    case GrapeCity.Win.Common.FlatStyleEx.Flat:
                        base.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                        break;
                    case GrapeCity.Win.Common.FlatStyleEx.System:
                        base.FlatStyle = System.Windows.Forms.FlatStyle.System;
                        break;
                    default:
                        base.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
                        break;
                }
            }
        }

        /// <summary>The text colour while the button is disabled.</summary>
        public Color DisabledForeColor { get; set; } = SystemColors.GrayText;

        /// <summary>
        /// The stub recolours by overwriting ForeColor, so while disabled ForeColor reads
        /// DisabledForeColor, and a colour set meanwhile is replaced by the saved one on
        /// re-enabling.
        /// </summary>
        protected override void OnEnabledChanged(System.EventArgs e)
        {
            if (!Enabled)
            {
                _enabledForeColor = ForeColor;
                base.ForeColor = DisabledForeColor;
            }
            else if (!_enabledForeColor.IsEmpty)
            {
                base.ForeColor = _enabledForeColor;
            }
            base.OnEnabledChanged(e);
        }
    }
}
