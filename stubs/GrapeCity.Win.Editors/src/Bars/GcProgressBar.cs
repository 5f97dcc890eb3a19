// Stand-in for the vendor's GrapeCity.Win.Bars.GcProgressBar: the standard ProgressBar (0 to 100) with a decimal
// value and the vendor's style settings.
using System;
using System.Windows.Forms;

namespace GrapeCity.Win.Bars
{
    public class GcProgressBar : ProgressBar
    {
        private decimal _value;

        /// <summary>The progress; a fraction is shown rounded down on the bar.</summary>
        public new decimal Value
        {
            get { return _value; }
            set
            {
                _value = Math.Max(Minimum, Math.Min(Maximum, value));
                base.Value = (int)Math.Floor(_value);
            }
        }

        public new ProgressStyle Style
        {
            get { return ProgressStyle.Block; }
            set { base.Style = ProgressBarStyle.Blocks; }
        }

        public FlatStyle FlatStyle { get; set; }

        public BorderStyle BorderStyle { get; set; }
    }
}
