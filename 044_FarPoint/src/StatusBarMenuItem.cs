/*
 * Shows one status bar element as a checkable menu item. Checking or unchecking it shows or hides
 * the element and notifies the element's owner. The text is the element's menu text plus any value
 * text, and the height can be scaled by a zoom factor.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread;

internal class StatusBarMenuItem : NavigableMenuItem
{
    private IFpStatusBarElement element;

    /// <summary>
    /// Exposes the wrapped element under this name.
    /// </summary>
    internal IFpStatusBarElement SuppressCheckMark => element;

    protected override bool ShowKeyboardCues => Enabled;

    protected override void OnCheckedChanged(EventArgs e)
    {
        // When the check change came from RefreshText, the element already matches, so it is not
        // set again.
        if (element.Visible != base.Checked)
        {
            element.Visible = base.Checked;
            RefreshText();
            Select();
        }
        // The owner is notified even when visibility did not change.
        if (element.Owner != null)
        {
            element.Owner.FireElementVisibleChanged();
        }
    }

    public StatusBarMenuItem(IFpStatusBarElement statusBarElement)
        : base(statusBarElement.Text)
    {
        element = statusBarElement;
        base.Checked = statusBarElement.Visible;
        base.CheckOnClick = true;
        Text = statusBarElement.Text;
        DisplayStyle = ToolStripItemDisplayStyle.Text;
        TextAlign = ContentAlignment.MiddleLeft;
        RightToLeft = RightToLeft.Inherit;
    }

    public void RefreshText()
    {
        base.Checked = element.Visible;
        // For example, menu text "Sum" with value text 12 gives "Sum (12)"; null or empty value
        // text gives just "Sum".
        if (element.ValueText != null && element.ValueText.ToString().Length > 0)
        {
            Text = element.MenuText + " (" + element.ValueText + ")";
        }
        else
        {
            Text = element.MenuText;
        }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        base.OnPaint(e);
    }

    internal void SetScaledHeight(bool scaled, float zoomFactor)
    {
        // Scaled height is the preferred height times the zoom, rounded, e.g. 22 × 1.5 = 33; auto
        // size is turned off so it is not overridden.
        if (scaled)
        {
            base.AutoSize = false;
            base.Height = (int)Math.Round(zoomFactor * (float)GetPreferredSize(Size.Empty).Height);
        }
        else
        {
            base.AutoSize = true;
            base.Height = GetPreferredSize(Size.Empty).Height;
        }
    }
}
