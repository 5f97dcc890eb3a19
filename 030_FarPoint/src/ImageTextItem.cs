/*
 * Draws one selectable row made of an optional picture, a title and gray detail text. Style sets
 * the row height (32, 48 or 81 at 96 DPI) and selects the matching layout in OnPaint. Left shows
 * only the title, and Justify adds a check mark when IsChecked. Center puts Details under the
 * title, and Right lays out six labels from _i next to six comma-separated values from Details.
 * SetHovered clears the highlight of the row stored in the grandparent DropDownPanel's p_d. A
 * click sets IsActivated, which adds a gray box behind the picture.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using FarPoint.Win.DPISupporting;

internal class ImageTextItem : Control
{
    /// <summary>
    /// OnPaint uses this only in Right style, and only when it holds exactly six strings; they are
    /// drawn as three lines in two columns.
    /// </summary>
    public string[] _i;

    #region ============================================================= Property

    // ================================================================================= UserData
    /// <summary>
    /// UserDataを取得/設定します。
    /// </summary>
    public object UserData
    {
        set
        {
            // Object values are compared by reference; storing the same value again changes
            // nothing.
            if (_userData != value)
            {
                _userData = value;
            }
        }
        get
        {
            return _userData;
        }
    }
    public bool IsChecked
    {
        set
        {
            // Only an actual change repaints; in Justify style this makes the check mark appear or
            // disappear.
            if (_checked != value)
            {
                _checked = value;
                Invalidate();
            }
        }
        get { return _checked; }
    }

    internal bool IsHovered
    {
        get { return _hovered; }
        set
        {
            if (_hovered != value)
            {
                _hovered = value;
                this.Invalidate();
            }
        }
    }
    // ================================================================================= Style
    /// <summary>
    /// Styleを取得/設定します。
    /// </summary>
    public AlignmentKind Style
    {
        get { return _style; }
        set
        {
            _style = value;

            // Heights are scaled by DPIUtils.ScaleFactor. At 1.5, Left and Justify give 48, Center
            // gives 72 and Right gives 121 (81 × 1.5 = 121.5, truncated). A value matching none of
            // these branches keeps the current height.
            if (_style == AlignmentKind.Left || _style == AlignmentKind.Justify)
            {
                Height = (int)(defaultHeight * DPIUtils.ScaleFactor);
            }
            else if (_style == AlignmentKind.Center)
            {
                Height = (int)(doubleHeight * DPIUtils.ScaleFactor);
            }
            else if (_style == AlignmentKind.Right)
            {
                Height = (int)(fourHeight * DPIUtils.ScaleFactor);
            }
        }
    }
    #endregion
    private AlignmentKind _style = AlignmentKind.Center;

    private Image _picture;
    private string _details;

    /// <summary>
    /// Pictureを取得/設定します。
    /// </summary>
    public Image Picture
    {
        get { return _picture; }
        set { _picture = value; }
    }

    /// <summary>
    /// Detailsを取得/設定します。
    /// </summary>
    public string Details
    {
        get { return _details; }
        set { _details = value; }
    }
    /// <summary>
    /// Setting this, by a click or through IsActivated, does not repaint; the gray box shows at the
    /// next paint.
    /// </summary>
    private bool _activated;

    /// <summary>
    /// IsActivatedを取得/設定します。
    /// </summary>
    public bool IsActivated
    {
        get
        {
            return _activated;
        }
        set
        {
            _activated = value;
        }
    }
    #region ================================================================================ background
    private object _userData;
    private bool _checked;
    private bool _hovered;
    #endregion
    #region ============================================================== Constructors

    public ImageTextItem()
    {
        // Style is set first because its setter assigns Height; the next line keeps that height
        // and sets the width to 300 scaled pixels.
        this.Style = AlignmentKind.Center;
        this.Size = new Size((int)(300 * DPIUtils.ScaleFactor), this.Height);
        SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
        SetStyle(ControlStyles.UserPaint, true);
        SetStyle(ControlStyles.AllPaintingInWmPaint, true);
        SetStyle(ControlStyles.ResizeRedraw, true);
    }
    #endregion
    #region ================================================================================ Declear

    /// <summary>
    /// These sizes are at 96 DPI. OnPaint hides padding behind a local variable scaled by the
    /// Graphics DPI.
    /// </summary>
    private const int padding = 4;
    private const int defaultHeight = 32;
    private const int doubleHeight = 48;
    private const int fourHeight = 81;

    #endregion

    #region ============================================================= Event
    #region ------------------------------------------------------------ プライベート

    // ================================================================================= OnPaint
    /// <summary>
    /// Paintイベント
    /// </summary>
    /// <param name="e">イベントパラメータ</param>
    protected override void OnPaint(PaintEventArgs e)
    {
        base.OnPaint(e);

        float ratio = e.Graphics.DpiX / 96f;

        // At 144 DPI this is 6; twice this value is kept as the horizontal margin in width.
        int padding = (int)(4f * ratio);

        Brush foreColorBrush = null;

        var flg = !string.IsNullOrEmpty(Details);

        // The title is bold only when Details is non-empty. The bold font is created here and
        // disposed at the end, while the control's own Font is not disposed.
        Font boldFont = (flg) ? new Font(this.Font, FontStyle.Bold) : this.Font;

        Int32 width = padding * 2;
        SizeF size = e.Graphics.MeasureString(this.Text, boldFont);
        StringFormat stringFormat = new StringFormat();
        stringFormat.Trimming = StringTrimming.EllipsisCharacter;

        if (Style == AlignmentKind.Left)
        {
            foreColorBrush = new SolidBrush(this.ForeColor);
            e.Graphics.DrawString(this.Text, boldFont, foreColorBrush, new RectangleF(padding, ((base.Bounds.Height - size.Height) / 2), base.Bounds.Width - width, size.Height + 1), stringFormat);
            foreColorBrush.Dispose();
        }
        else if (Style == AlignmentKind.Justify)
        {
            foreColorBrush = new SolidBrush(this.ForeColor);
            // Justify text starts at x = Height, which leaves a square area on the left for the
            // check mark drawn below.
            var rect = new RectangleF(this.Height, (base.Bounds.Height - size.Height) / 2, base.Bounds.Width - width, size.Height + 1);
            e.Graphics.DrawString(Text, boldFont, foreColorBrush, rect, stringFormat);
            foreColorBrush.Dispose();

            if (this._checked)
            {
                using (var p = new Pen(Color.Black, 1 * ratio))
                {
                    foreColorBrush = new SolidBrush(Color.Black);

                    rect.Location = new PointF(padding * 2, rect.Y);

                    // The check glyph uses a bold font one point larger than the control's font,
                    // and that font is disposed right after drawing.
                    Font checkFont = new Font(this.Font.FontFamily, this.Font.Size + 1, FontStyle.Bold);
                    e.Graphics.DrawString("√", checkFont, foreColorBrush, rect);
                    foreColorBrush.Dispose();
                    checkFont.Dispose();
                }
            }

        }
        else if (Style == AlignmentKind.Center || Style == AlignmentKind.Right)
        {
            // The picture box is a square inset by padding on all sides: Height 48 at 96 DPI gives
            // a 40 × 40 box at (4, 4).
            Rectangle iconRect = new Rectangle(padding, padding, base.Height - (2 * padding), base.Height - (2 * padding));

            if (this._activated)
            {
                DrawMouseEnter(e.Graphics, iconRect);
            }

            if (this._picture != null)
            {
                // A picture smaller than the box in both directions is drawn at its own size and
                // centred; a 16 × 16 image in a 40-pixel box lands at (16, 16). Any other picture
                // is stretched to fill the box.
                if (this._picture.Width < iconRect.Width && this._picture.Height < iconRect.Height)
                {
                    int x = iconRect.X + (iconRect.Width - this._picture.Width) / 2;
                    int y = iconRect.Y + (iconRect.Width - this._picture.Height) / 2;
                    e.Graphics.DrawImage(this._picture, x, y);
                }
                else
                {
                    e.Graphics.DrawImage(this._picture, iconRect);
                }
            }

            if (!string.IsNullOrEmpty(this.Text))
            {
                foreColorBrush = new SolidBrush(this.ForeColor);
                // The title is aligned with the top of the box when Details is non-empty, and is
                // centred vertically otherwise.
                e.Graphics.DrawString(Text, boldFont, foreColorBrush, new RectangleF(iconRect.Right + (2 * padding), flg ? iconRect.Top : ((base.Bounds.Height - size.Height) / 2), base.Bounds.Width - base.Height - (padding * 2), size.Height + 1), stringFormat);
                foreColorBrush.Dispose();
            }

            if (Style == AlignmentKind.Center)
            {
                foreColorBrush = new SolidBrush(SystemColors.GrayText);
                // Details is drawn in gray one text line plus padding below the top of the box.
                e.Graphics.DrawString(Details, this.Font, foreColorBrush, new RectangleF(iconRect.Right + (2 * padding), (iconRect.Top + size.Height) + padding, base.Bounds.Width - base.Height - (padding * 2), size.Height + 1), stringFormat);
                foreColorBrush.Dispose();
            }
            else if (Style == AlignmentKind.Right && _i != null && _i.Length == 6)
            {

                foreColorBrush = new SolidBrush(SystemColors.GrayText);
                // The labels fill two columns, each half the text area wide, on the three lines
                // below the title. The left column shows _i[1], _i[0] and _i[4]; the right column
                // shows _i[3], _i[2] and _i[5].
                e.Graphics.DrawString(_i[1], this.Font, foreColorBrush, new RectangleF(iconRect.Right + (2 * padding), (iconRect.Top + size.Height), base.Bounds.Width - base.Height - (padding * 2), size.Height + 1), stringFormat);
                e.Graphics.DrawString(_i[0], this.Font, foreColorBrush, new RectangleF(iconRect.Right + (2 * padding), (iconRect.Top + 2 * size.Height), base.Bounds.Width - base.Height - (padding * 2), size.Height + 1), stringFormat);
                e.Graphics.DrawString(_i[4], this.Font, foreColorBrush, new RectangleF(iconRect.Right + (2 * padding), (iconRect.Top + 3 * size.Height), base.Bounds.Width - base.Height - (padding * 2), size.Height + 1), stringFormat);

                e.Graphics.DrawString(_i[3], this.Font, foreColorBrush, new RectangleF(iconRect.Right + (2 * padding) + ((base.Bounds.Width - base.Height - (padding * 2)) / 2), (iconRect.Top + size.Height), base.Bounds.Width - base.Height - (padding * 2), size.Height + 1), stringFormat);
                e.Graphics.DrawString(_i[2], this.Font, foreColorBrush, new RectangleF(iconRect.Right + (2 * padding) + ((base.Bounds.Width - base.Height - (padding * 2)) / 2), (iconRect.Top + 2 * size.Height), base.Bounds.Width - base.Height - (padding * 2), size.Height + 1), stringFormat);
                e.Graphics.DrawString(_i[5], this.Font, foreColorBrush, new RectangleF(iconRect.Right + (2 * padding) + ((base.Bounds.Width - base.Height - (padding * 2)) / 2), (iconRect.Top + 3 * size.Height), base.Bounds.Width - base.Height - (padding * 2), size.Height + 1), stringFormat);

                // Details supplies the six values; any other number of parts leaves only the
                // labels on screen.
                var arr = (this._details ?? string.Empty).Split(',');

                if (arr.Length == 6)
                {
                    SizeF s;
                    // Left-column values start after the width of _i[4] plus padding, so all three
                    // values line up past that label.
                    s = e.Graphics.MeasureString(_i[4], this.Font);

                    e.Graphics.DrawString(arr[0], this.Font, foreColorBrush, new RectangleF(iconRect.Right + (2 * padding) + s.Width + padding, (iconRect.Top + size.Height), base.Bounds.Width - base.Height - (padding * 2), size.Height + 1), stringFormat);
                    e.Graphics.DrawString(arr[2], this.Font, foreColorBrush, new RectangleF(iconRect.Right + (2 * padding) + s.Width + padding, (iconRect.Top + 2 * size.Height), base.Bounds.Width - base.Height - (padding * 2), size.Height + 1), stringFormat);
                    e.Graphics.DrawString(arr[4], this.Font, foreColorBrush, new RectangleF(iconRect.Right + (2 * padding) + s.Width + padding, (iconRect.Top + 3 * size.Height), base.Bounds.Width - base.Height - (padding * 2), size.Height + 1), stringFormat);

                    // Right-column values start after the width of _i[5] plus padding, measured
                    // from the middle of the text area.
                    s = e.Graphics.MeasureString(_i[5], this.Font);

                    e.Graphics.DrawString(arr[1], this.Font, foreColorBrush, new RectangleF(iconRect.Right + (2 * padding) + ((base.Bounds.Width - base.Height - (padding * 2)) / 2) + s.Width + padding, (iconRect.Top + size.Height), base.Bounds.Width - base.Height - (padding * 2), size.Height + 1), stringFormat);
                    e.Graphics.DrawString(arr[3], this.Font, foreColorBrush, new RectangleF(iconRect.Right + (2 * padding) + ((base.Bounds.Width - base.Height - (padding * 2)) / 2) + s.Width + padding, (iconRect.Top + 2 * size.Height), base.Bounds.Width - base.Height - (padding * 2), size.Height + 1), stringFormat);
                    e.Graphics.DrawString(arr[5], this.Font, foreColorBrush, new RectangleF(iconRect.Right + (2 * padding) + ((base.Bounds.Width - base.Height - (padding * 2)) / 2) + s.Width + padding, (iconRect.Top + 3 * size.Height), base.Bounds.Width - base.Height - (padding * 2), size.Height + 1), stringFormat);
                }

                foreColorBrush.Dispose();
            }
        }

        if (flg)
        {
            boldFont.Dispose();
        }
    }
    #endregion
    private void DrawMouseEnter(Graphics g, Rectangle rc)
    {
        // Width and height shrink by 1 so that the 1-pixel border falls inside rc.
        Rectangle rcBack = new Rectangle(rc.X, rc.Y, rc.Width - 1, rc.Height - 1);
        using (Brush b = new SolidBrush(Color.LightGray))
        {
            g.FillRectangle(b, rcBack);

            Pen p = new Pen(Color.Gray);
            g.DrawRectangle(p, rcBack);
            p.Dispose();
        }
    }

    // ================================================================================= OnMouseEnter
    /// <summary>
    /// <param name="e">イベントパラメータ</param>
    /// </summary>
    protected override void OnMouseEnter(EventArgs e)
    {
        base.OnMouseEnter(e);

        SetHovered(true);

        // Parent may be null, in which case no control is focused.
        Parent?.Focus();
    }

    // ================================================================================= OnMouseLeave
    /// <summary>
    /// <param name="e">イベントパラメータ</param>
    /// </summary>
    protected override void OnMouseLeave(EventArgs e)
    {
        base.OnMouseLeave(e);
        SetHovered(false);
    }

    /// <summary>
    /// 選択状態を変更する。
    /// <param name="hovered">新しい状態</param>
    /// </summary>
    internal void SetHovered(bool hovered = true)
    {
        // Without a parent and a grandparent, the sibling step is skipped and only this row
        // changes. The grandparent must be a DropDownPanel, because the cast is direct.
        if (Parent != null && Parent.Parent != null)
        {
            DropDownPanel c = (DropDownPanel)Parent.Parent;

            if (c != null)
            {
                var lst = c.p_d;

                // The row stored in p_d loses its highlight unless it is this row; its field is
                // written directly, so it is repainted explicitly.
                if (lst != null && this.Equals(lst) == false)
                {
                    lst._hovered = false;
                    lst.BackColor = Color.White;
                    lst.Invalidate();
                }
            }
        }

        // Unlike the IsHovered setter, this always repaints, even when the state is unchanged, and
        // it also sets the background: LightGray when hovered, White otherwise.
        this._hovered = hovered;

        BackColor = hovered ? Color.LightGray : Color.White;
        Invalidate();
    }

    protected override void OnMouseClick(MouseEventArgs e)
    {
        base.OnMouseClick(e);
        // The flag is set after the base click handling has run.
        _activated = true;
    }

    #endregion
}
