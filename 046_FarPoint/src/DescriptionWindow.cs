/*
 * Shows a small white tip window in one of two modes. It can show plain text through a child Label
 * when Text is set, or rich text through ShowAt. The Text setter drops any rich text; ShowAt
 * empties the label. Rich text is laid out lazily in GetPreferredSize, which auto-sizing calls,
 * and the cached layout is painted in OnPaint until the text changes. ShowAt also moves the window
 * above the mouse, or to the left, when it would run off the screen.
 */
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.UI;
using GrapeCity.Spreadsheet.Win;
using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Represents tool tip window to shows tool tip when user placed mouse in a control.
/// </summary>
internal class DescriptionWindow : AnchoredFloatingForm
{
    const int CustomEdge = 1;

    RichText _richText;

    RichTextLayout _layout;

    Workbook _workbook;

    private Label _label;

    public override string Text
    {
        set
        {
            _richText = null;
            _layout = null;
            _label.Text = value;
        }
    }

    public DescriptionWindow(Control container, bool topMost = true) : base(container, topMost)
    {}

    protected override void OnPaddingChanged(EventArgs e)
    {
        base.OnPaddingChanged(e);
        // Padding can change before OnInitialize has created the label.
        if (_label != null)
        {
            _label.Margin = Padding;
        }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        base.OnPaint(e);
        if (_layout != null)
        {
            using (var g = new GrapeCity.Spreadsheet.Win.SpreadWindowGraphics(e.Graphics))
            {
                g.DrawText(_workbook, _layout);
            }
        }
    }

    private protected override void OnInitialize()
    {
        base.OnInitialize();

        var container = new Label {
            AutoSize = true,
            Margin = new Padding(CustomEdge),
            BackColor =
				BackColor = System.Drawing.Color.White
        };

        _label = container;
        this.Controls.Add(container);

        this.AutoSize = true;
        this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
    }

    public override Size GetPreferredSize(Size proposedSize)
    {
        var text = _richText;
        if (text != null)
        {
            var layout = _layout;
            var margin = Padding;
            GrapeCity.Drawing.SizeInt size;
            if (layout == null)
            {
                using (Graphics graphics = CreateGraphics())
                {
                    var data = GrapeCity.Native.WindowsGraphics.TextPaintingData.Empty;
                    var font = (Owner != null) ? Owner.Font : Control.DefaultFont;
                    data.Font = font.ToSCFont(GrapeCity.Spreadsheet.Color.Empty);
                    // Layout starts inside the padding with unbounded width and height, so the
                    // text sets the size.
                    GrapeCity.Drawing.Rect bounds = new GrapeCity.Drawing.Rect(margin.Left, margin.Top, int.MaxValue, int.MaxValue);
                    using (var g = new GrapeCity.Spreadsheet.Win.SpreadWindowGraphics(graphics))
                    {
                        _layout = layout = g.LayoutRichText(_workbook, text, bounds, ref data, 0, true);
                    }
                }
            }

            size = layout.Size;
            var ownerSize = base.Size;
            var ownerClientSize = ClientSize;
            // Padding plus the text size plus the non-client frame (Size minus ClientSize) gives
            // the whole window size.
            return new Size(margin.Horizontal + size.Width + (ownerSize.Width - ownerClientSize.Width),
                margin.Vertical + size.Height + (ownerSize.Height - ownerClientSize.Height));
        }

        return base.GetPreferredSize(proposedSize);
    }

    public void ShowAt(Workbook workbook, RichText text, Point location)
    {
        _workbook = workbook;

        _label.Text = string.Empty;

        // Layout and repaint happen only when the rich text differs from what is shown;
        // PerformLayout makes auto-size call GetPreferredSize again.
        if (_richText == null || !text.Equals(_richText))
        {
            _richText = text;
            _layout = null;
            PerformLayout(this, "Size");
            Invalidate();
        }

        var point = AnchorControl.PointToScreen(location);

        var rect = Screen.FromControl(AnchorControl).Bounds;
        // If the window would pass the screen bottom, it is placed just above the mouse instead.
        if (rect.Bottom < point.Y + Height)
        {
            point.Y = MousePosition.Y - Height - 2;
        }

        if (rect.Right < point.X + Width)
        {
            // If it would pass the right edge, it moves left by two thirds of its width; if even
            // one third of its width from the start passes the edge, it is pinned to the edge. A
            // width of 300 at X 1800 on a 1920-wide screen moves to X 1600; at X 1850 it is pinned
            // to 1620.
            int shift = Width / 3;
            if (point.X + shift > rect.Right)
            {
                point.X = rect.Right - Width;
            }
            else
            {
                point.X -= 2 * shift;
            }
        }

        SetLocation(point);
        ShowAnchored(null);
    }
}
