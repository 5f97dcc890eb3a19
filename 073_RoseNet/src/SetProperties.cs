/*
 * Holds one data set's settings and statistics for a rose plot: visibility, title, points, classes
 * and a wedge fill colour. The colour's alpha is derived from an opacity percentage. WedgeColor
 * and WedgeOpacity are coupled. Setting the colour keeps its RGB but takes alpha from the current
 * opacity, and setting the opacity clamps it and rewrites the stored colour's alpha. The other
 * constructors chain to the parameterless one for defaults, then overwrite opacity and colour
 * directly.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;

namespace Rose.Net
{
    using Microsoft.VisualBasic.CompilerServices;

    using System;
    using System.ComponentModel;

    [DefaultProperty("SetTitle")]
    public class SetProperties
    {
        /// <summary>
        /// m_WedgeOpacity must be set before WedgeColor, because the setter derives alpha from it.
        /// At 50 percent, 0.5 × 255 = 127.5, which rounds to even, giving 128.
        /// </summary>
        public SetProperties() { Points = new List<int>(); Display = true; SetTitle = string.Empty; m_WedgeColor = My.MySettings.Default.WedgeColor; m_WedgeOpacity = 50; WedgeColor = Color.FromArgb(128, My.MySettings.Default.WedgeColor); }

        public List<int> Points;

        [Browsable(false)]
        [DefaultValue(true)]
        public bool Display
        {
            [DebuggerNonUserCode]
            get
            {
                return _Display;
            }

            [DebuggerNonUserCode]
            set
            {
                _Display = value;
            }
        }

        public int[] Classes;

        [DefaultValue("")]
        [Browsable(false)]
        public string SetTitle
        {
            [DebuggerNonUserCode]
            get
            {
                return _SetTitle;
            }

            [DebuggerNonUserCode]
            set
            {
                _SetTitle = value;
            }
        }

        [DisplayName("Fill color")]
        [Browsable(true)]
        [DefaultValue(typeof(Color), "Blue")]
        [Description("Select the color to fill the wedge.")]
        public Color WedgeColor
        {
            get
            {
                return m_WedgeColor;
            }

            set
            {
                // Any alpha in value is discarded. For example, at opacity 10, alpha is
                // round(25.5) = 26.
                m_WedgeColor = Color.FromArgb((int)Math.Round((double)(float)(m_WedgeOpacity / 100f * 255f)), value);
            }
        }

        [Browsable(true)]
        [DefaultValue(50)]
        [Description("Enter a number from 100% to 10%. Hint: 50% works best.")]
        [DisplayName("Opacity")]
        public int WedgeOpacity
        {
            get
            {
                return m_WedgeOpacity;
            }

            set
            {
                // The value is clamped to 10–100, so 150 is stored as 100, giving alpha 255.
                if (value < 10)
                    value = 10;
                if (value > 100)
                    value = 100;
                m_WedgeOpacity = value;
                m_WedgeColor = Color.FromArgb((int)Math.Round((double)(float)(value / 100f * 255f)), m_WedgeColor);
            }
        }

        public int RoseMax;
        public int RosePoints;
        public float RoseMean;
        public float RoseStDev;
        public float RoseVMag;
        public float RoseCratio;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _Display;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _SetTitle;
        private Color m_WedgeColor;
        private int m_WedgeOpacity;

        public SetProperties(bool Show, int Opacity, Color Color) : this()
        {
            Display = Show;
            // This skips the WedgeOpacity setter's clamping, so alpha is computed from Opacity
            // exactly as given.
            m_WedgeOpacity = Opacity;
            m_WedgeColor = Color.FromArgb((int)Math.Round((double)(float)(Opacity / 100f * 255f)), Color);
        }

        public SetProperties(bool Show, int Opacity, int R, int G, int B) : this()
        {
            Display = Show;
            m_WedgeOpacity = Opacity;
            // Color.FromArgb requires R, G and B each to be in 0–255.
            m_WedgeColor = Color.FromArgb((int)Math.Round((double)(float)(Opacity / 100f * 255f)), R, G, B);
        }
    }
}
