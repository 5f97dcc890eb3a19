/*
 * Hosts a DropDownPanel inside a ToolStrip drop-down and paints a summary of one of the panel's
 * entries on the closed control. The constructor wraps the panel in a ToolStripControlHost and
 * puts it into a KeyHidingDropDown. It then subscribes to two panel events: e_a hides the
 * drop-down, and e_b closes it and then calls ujd with the same arguments. Focus given to the
 * drop-down is passed on to the panel, and OnResize copies the panel's size onto the host.
 * OnPaintItem reads the panel's p_c entry and lays out that entry's text, picture and Details
 * according to its Style, scaled to the screen DPI.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

internal class DropDownHost : DropDownBase
{
    /// <summary>
    /// Owns the panel. HostedPanel reads it back from Control, so every access to the panel goes
    /// through this host.
    /// </summary>
    private ToolStripControlHost _host;

    public DropDownHost()
        : base()
    {
        DropDownPanel c = new DropDownPanel();

        _host = new ToolStripControlHost(c);

        // With AutoSize off, the host keeps the size that OnResize copies from the panel, instead
        // of measuring the panel itself.
        _host.AutoSize = false;

        DropDown = new KeyHidingDropDown();
        DropDown.Items.Add(_host);

        // When the drop-down window itself receives focus, focus is moved on to the panel so
        // keyboard input reaches it.
        DropDown.GotFocus += Control_GotFocus;
        HostedPanel.e_b += new EventHandler(myCloseReason);
        HostedPanel.e_a += new EventHandler(myDropDownClose);
    }

    private void myDropDownClose(object sender, EventArgs e)
    {
        DropDown.Hide();
    }

    private void Control_GotFocus(object sender, EventArgs e)
    {
        HostedPanel.Focus();
    }

    #region ============================================================= Property

    // ================================================================================= HostedPanel
    /// <summary>
    /// HostedPanelを取得します。
    /// </summary>
    public DropDownPanel HostedPanel
    {
        // Returns null if the hosted control is not a DropDownPanel; the constructor always hosts
        // one.
        get { return _host.Control as DropDownPanel; }
    }
    #endregion

    #region ============================================================== Event

    // ================================================================================= OnResize
    /// <summary>
    /// Resizeイベント
    /// <param name="e">イベントパラメータ</param>
    /// </summary>
    protected override void OnResize(EventArgs e)
    {
        base.OnResize(e);

        // DropDown is null after Dispose, so a resize after disposal leaves the host untouched.
        if (DropDown != null)
        {
            _host.Width = HostedPanel.Width;
            _host.Height = HostedPanel.Height;
        }
    }

    private void myCloseReason(object sender, EventArgs e)
    {
        // Closes the drop-down first, then calls ujd with the event arguments received from the
        // panel.
        DropDown.Close();
        ujd(e);
    }
    #endregion

    protected override void Dispose(Boolean disposing)
    {
        if (disposing && DropDown != null)
        {
            // A new delegate for the same method and target compares equal, so Remove finds the
            // one added in the constructor.
            HostedPanel.e_b -= new EventHandler(myCloseReason);
            DropDown.Close();
            DropDown.Dispose();
            // Clearing DropDown makes the null checks in OnResize and in any later Dispose call
            // skip the disposed drop-down.
            DropDown = null;
        }

        base.Dispose(disposing);
    }

    #region ============================================================= Method
    #region ------------------------------------------------------------ プライベート

    // ================================================================================= OnPaintItem
    /// <summary>
    /// Drawイベント
    /// </summary>
    /// <param name="g">グラフィックオブジェクト</param>
    /// <param name="rect">描画領域</param>
    protected override void OnPaintItem(Graphics g, Rectangle rect)
    {
        // Sizes are given at 96 DPI and scaled. At 144 DPI the ratio is 1.5, so iconSize is 6, w
        // is 48 and round_gap is 52 (35 × 1.5 = 52.5, truncated).
        float ratio = g.DpiX / 96f;
        int iconSize = (int)(4f * ratio);
        int w = (int)(32f * ratio);
        int round_gap = (int)(35f * ratio);

        var si = HostedPanel.p_c;
        // With no entry to show, this method draws nothing.
        if (si != null)
        {
            StringFormat stringFormat = new StringFormat();
            stringFormat.Trimming = StringTrimming.EllipsisCharacter;

            SizeF size;
            size = g.MeasureString(si.Text, this.Font);

            // Left style draws only the text, aligned by the control's TextAlign. Each of the nine
            // ContentAlignment values maps to one horizontal and one vertical StringAlignment.
            if (si.Style == AlignmentKind.Left)
            {
                ContentAlignment align = this.TextAlign;

                if (align == ContentAlignment.TopCenter)
                {
                    stringFormat.Alignment = StringAlignment.Center;
                    stringFormat.LineAlignment = StringAlignment.Near;
                }
                else if (align == ContentAlignment.TopLeft)
                {
                    stringFormat.Alignment = StringAlignment.Near;
                    stringFormat.LineAlignment = StringAlignment.Near;
                }
                else if (align == ContentAlignment.TopRight)
                {
                    stringFormat.Alignment = StringAlignment.Far;
                    stringFormat.LineAlignment = StringAlignment.Near;
                }
                else if (align == ContentAlignment.MiddleCenter)
                {
                    stringFormat.Alignment = StringAlignment.Center;
                    stringFormat.LineAlignment = StringAlignment.Center;
                }
                else if (align == ContentAlignment.MiddleLeft)
                {
                    stringFormat.Alignment = StringAlignment.Near;
                    stringFormat.LineAlignment = StringAlignment.Center;
                }
                else if (align == ContentAlignment.MiddleRight)
                {
                    stringFormat.Alignment = StringAlignment.Far;
                    stringFormat.LineAlignment = StringAlignment.Center;
                }
                else if (align == ContentAlignment.BottomCenter)
                {
                    stringFormat.Alignment = StringAlignment.Center;
                    stringFormat.LineAlignment = StringAlignment.Far;
                }
                else if (align == ContentAlignment.BottomLeft)
                {
                    stringFormat.Alignment = StringAlignment.Near;
                    stringFormat.LineAlignment = StringAlignment.Far;
                }
                else if (align == ContentAlignment.BottomRight)
                {
                    stringFormat.Alignment = StringAlignment.Far;
                    stringFormat.LineAlignment = StringAlignment.Far;
                }

                SolidBrush forgroundBrush = new SolidBrush(this.ForeColor);
                // The layout box starts iconSize from the left, is 2 × iconSize narrower than
                // rect, and is centred vertically in the control. With Height 30 and a 15-pixel
                // line, it starts at y 7.5.
                g.DrawString(si.Text, this.Font, forgroundBrush, new RectangleF(iconSize, (base.Height - size.Height) / 2, rect.Width - (2 * iconSize), size.Height + 1), stringFormat);
                forgroundBrush.Dispose();
            }
            else if (si.Style == AlignmentKind.Center || si.Style == AlignmentKind.Right)
            {
                // The picture goes into a w-by-w square inset by iconSize from the top-left
                // corner: a 32 × 32 square at (4, 4) at 96 DPI.
                Rectangle iconRect = new Rectangle(iconSize, iconSize, w, w);

                if (si.Picture != null)
                {
                    g.DrawImage(si.Picture, iconRect);
                }

                SolidBrush foreColorBrush = new SolidBrush(this.ForeColor);
                var flag = !string.IsNullOrEmpty(si.Details);
                // Text starts 2 × iconSize to the right of the picture. When Details is non-empty,
                // the text is aligned with the picture's top to leave room for a second line;
                // otherwise it is centred vertically.
                g.DrawString(si.Text, this.Font, foreColorBrush, new RectangleF(iconRect.Right + (2 * iconSize), flag ? iconRect.Top : ((base.Height - size.Height) / 2), rect.Width - iconRect.Width - (iconSize * 2), size.Height + 1), stringFormat);
                foreColorBrush.Dispose();

                foreColorBrush = new SolidBrush(SystemColors.GrayText);

                if (si.Style == AlignmentKind.Right)
                {
                    foreColorBrush = new SolidBrush(SystemColors.GrayText);
                    // The two margin labels go on the second line, one at the start of the text
                    // area and one halfway across it.
                    g.DrawString(FarPoint.Win.Chart.DefaultResources.ResourceManager.GetString("Margin.Left"), this.Font, foreColorBrush, new RectangleF(iconRect.Right + (2 * iconSize), (iconRect.Top + size.Height) + iconSize, rect.Width - iconRect.Width - (iconSize * 2), size.Height + 1), stringFormat);
                    g.DrawString(FarPoint.Win.Chart.DefaultResources.ResourceManager.GetString("Margin.Right"), this.Font, foreColorBrush, new RectangleF(iconRect.Right + (2 * iconSize) + ((rect.Width - iconRect.Width - (2 * iconSize)) / 2), (iconRect.Top + size.Height) + iconSize, rect.Width - iconRect.Width - (iconSize * 2), size.Height + 1), stringFormat);

                    // Details is expected as six comma-separated values; items 2 and 3 are drawn
                    // after the margin labels, offset by round_gap. Other counts draw only the
                    // labels, as does a null Details.
                    var arr = (si.Details ?? string.Empty).Split(',');

                    if (arr.Length == 6)
                    {
                        g.DrawString(arr[2], this.Font, foreColorBrush, new RectangleF(iconRect.Right + (2 * iconSize) + round_gap, (iconRect.Top + size.Height) + iconSize, rect.Width - iconRect.Width - (iconSize * 2), size.Height + 1), stringFormat);
                        g.DrawString(arr[3], this.Font, foreColorBrush, new RectangleF(iconRect.Right + (2 * iconSize) + round_gap + ((rect.Width - iconRect.Width - (2 * iconSize)) / 2), (iconRect.Top + size.Height) + iconSize, rect.Width - iconRect.Width - (iconSize * 2), size.Height + 1), stringFormat);
                    }
                }
                else
                {
                    // Center style puts the whole Details string in gray on the second line, one
                    // iconSize below the first line.
                    g.DrawString(si.Details, this.Font, foreColorBrush, new RectangleF(iconRect.Right + (2 * iconSize), (iconRect.Top + size.Height) + iconSize, rect.Width - iconRect.Width - (iconSize * 2), size.Height + 1), stringFormat);
                }

                foreColorBrush.Dispose();


            }
        }
    }

    #endregion
    #endregion
}
