using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// A small borderless window that shows a tip (the value under the mouse on a chart) next to
/// a point of the screen, without taking the focus.
/// </summary>
internal class ToolTipForm : Form
{
    private readonly bool followsOwner;
    private const int Padding2 = 3;

    /// <param name="followsOwner">true when the tip belongs to the form that shows the chart (it is closed with it).</param>
    public ToolTipForm(bool followsOwner)
    {
        this.followsOwner = followsOwner;
        this.FormBorderStyle = FormBorderStyle.None;
        this.ShowInTaskbar = false;
        this.StartPosition = FormStartPosition.Manual;
        this.BackColor = SystemColors.Info;
        this.ForeColor = SystemColors.InfoText;
        this.Font = SystemFonts.StatusFont ?? Control.DefaultFont;
        this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        this.Text = string.Empty;
    }

    protected override bool ShowWithoutActivation
    {
        get { return true; }
    }

    /// <summary>Shows the tip with its top left corner at the screen point.</summary>
    public void ShowAt(Point screenPoint)
    {
        Size text = TextRenderer.MeasureText(this.Text ?? string.Empty, this.Font);
        this.Bounds = new Rectangle(screenPoint, new Size(text.Width + 2 * Padding2, text.Height + 2 * Padding2));
        if (!this.Visible)
        {
            this.Show();
        }
        this.Invalidate();
    }

    /// <summary>Hides the tip.</summary>
    public void HideTip()
    {
        if (this.Visible)
        {
            this.Hide();
        }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        base.OnPaint(e);
        e.Graphics.DrawRectangle(SystemPens.InfoText, 0, 0, this.Width - 1, this.Height - 1);
        TextRenderer.DrawText(e.Graphics, this.Text, this.Font, new Point(Padding2, Padding2), this.ForeColor);
    }

    protected override void OnTextChanged(EventArgs e)
    {
        base.OnTextChanged(e);
        this.Invalidate();
    }
}
