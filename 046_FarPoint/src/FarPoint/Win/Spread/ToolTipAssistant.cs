using System;
using System.Drawing;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The balloon tip a tip-notify validation action shows next to an invalid cell: its title,
    /// text, icon and how long it stays.
    /// </summary>
    internal sealed class ToolTipAssistant : IDisposable
    {
        private ToolTip toolTip;
        private Control shownOn;

        /// <summary>Gets or sets the title of the tip.</summary>
        internal string ToolTipTitle { get; set; }

        /// <summary>Gets or sets the text of the tip.</summary>
        internal string ToolTipText { get; set; }

        /// <summary>Gets or sets how long the tip stays, in milliseconds.</summary>
        internal int ToolTipSpan { get; set; } = 5000;

        /// <summary>Gets or sets the icon of the tip.</summary>
        internal ToolTipIcon Icon { get; set; }

        /// <summary>Gets whether the tip is showing.</summary>
        internal bool Active
        {
            get { return shownOn != null && !shownOn.IsDisposed; }
        }

        /// <summary>Shows the tip on a control, at a point of its client area.</summary>
        internal void Show(Control control, Point location)
        {
            if (control == null)
                return;
            Hide();
            if (toolTip == null)
                toolTip = new ToolTip { IsBalloon = true };
            toolTip.ToolTipTitle = ToolTipTitle ?? string.Empty;
            toolTip.ToolTipIcon = Icon;
            shownOn = control;
            toolTip.Show(ToolTipText ?? string.Empty, control, location, ToolTipSpan > 0 ? ToolTipSpan : 5000);
        }

        /// <summary>Hides the tip (nothing when it is not showing).</summary>
        internal void Hide()
        {
            if (toolTip != null && shownOn != null && !shownOn.IsDisposed)
                toolTip.Hide(shownOn);
            shownOn = null;
        }

        public void Dispose()
        {
            Hide();
            if (toolTip != null)
            {
                toolTip.Dispose();
                toolTip = null;
            }
        }
    }
}
