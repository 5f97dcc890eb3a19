using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using FarPoint.Win.Spread;

/// <summary>
/// Places the parts of a scroll bar: the buttons keep their preferred length along the bar in the
/// order of the button collection, and the track (a combo thumb, or separate tracks and thumb) takes
/// the length left between them. The thumb is placed from the value of the bar (or the drag
/// position while it is dragged), and the two track parts fill the rest of the track.
/// </summary>
internal sealed class ScrollBarLayout2
{
    private readonly SpreadScrollBar owner;
    private Rectangle bounds;
    private Rectangle area;

    /// <summary>
    /// Rectangles of the parts, keyed by the part itself (parts compare equal by value, so the
    /// key is the instance).
    /// </summary>
    internal readonly Dictionary<FpScrollBarButton, Rectangle> Objects = new Dictionary<FpScrollBarButton, Rectangle>(new InstanceComparer());

    internal ScrollBarLayout2(SpreadScrollBar owner)
    {
        this.owner = owner;
    }

    /// <summary>
    /// Gets the rectangle of the track, between the buttons.
    /// </summary>
    internal Rectangle Bounds
    {
        get { return bounds; }
    }

    /// <summary>
    /// Gets the rectangle of a part; parts not placed (hidden, or not in the bar) give an empty one.
    /// </summary>
    internal Rectangle GetButtonRect(FpScrollBarButton button)
    {
        Rectangle r;
        if (button != null && Objects.TryGetValue(button, out r))
            return r;
        return Rectangle.Empty;
    }

    internal void ClearShapes()
    {
        Objects.Clear();
        bounds = Rectangle.Empty;
        area = Rectangle.Empty;
    }

    /// <summary>
    /// Places the parts of the buttons in the area. With full set, or when the area changed, every
    /// part is placed again; otherwise only the thumb and the tracks move (the value changed).
    /// </summary>
    internal void CalculateShapes(FpScrollBarButtonCollection buttons, Rectangle layoutArea, bool full)
    {
        if (buttons == null)
        {
            ClearShapes();
            return;
        }
        bool horizontal = owner.Orientation == ScrollOrientation.HorizontalScroll;
        if (full || layoutArea != area)
        {
            Objects.Clear();
            area = layoutArea;
            PlaceButtons(buttons, horizontal);
        }
        PlaceThumbs(buttons, horizontal);
    }

    private static bool IsTrackPart(FpScrollBarButton b)
    {
        return b is FpScrollBarComboThumb || b is FpScrollBarThumb || b is FpScrollBarTrack || b is FpScrollBarGripper;
    }

    private void PlaceButtons(FpScrollBarButtonCollection buttons, bool horizontal)
    {
        int length = horizontal ? area.Width : area.Height;
        int fixedLength = 0;
        foreach (FpScrollBarButton b in buttons)
        {
            if (b.Visible && !IsTrackPart(b))
                fixedLength += Along(b.GetPreferredSize(), horizontal);
        }
        // Buttons that do not fit all shrink in the same ratio, and the track is then empty.
        double scale = (fixedLength > length && fixedLength > 0) ? (double)length / fixedLength : 1.0;
        int trackLength = System.Math.Max(0, length - fixedLength);
        int pos = horizontal ? area.Left : area.Top;
        bool trackPlaced = false;
        bounds = Rectangle.Empty;
        foreach (FpScrollBarButton b in buttons)
        {
            if (!b.Visible)
                continue;
            if (IsTrackPart(b))
            {
                if (!trackPlaced)
                {
                    bounds = Span(pos, trackLength, horizontal);
                    pos += trackLength;
                    trackPlaced = true;
                }
                continue;
            }
            int size = (int)(Along(b.GetPreferredSize(), horizontal) * scale);
            Objects[b] = Span(pos, size, horizontal);
            pos += size;
        }
        if (!trackPlaced)
            bounds = Span(pos, 0, horizontal);
    }

    private void PlaceThumbs(FpScrollBarButtonCollection buttons, bool horizontal)
    {
        foreach (FpScrollBarButton b in buttons)
        {
            FpScrollBarComboThumb combo = b as FpScrollBarComboThumb;
            if (combo != null)
            {
                Objects[combo] = combo.Visible ? bounds : Rectangle.Empty;
                PlaceTrackParts(combo.ScrollTrackBackward, combo.ScrollThumb, combo.ScrollTrackForward, combo.Visible, horizontal);
            }
        }
        // Tracks and a thumb put into the collection on their own share the track the same way.
        FpScrollBarTrackBackward backward = null;
        FpScrollBarTrackForward forward = null;
        FpScrollBarThumb thumb = null;
        foreach (FpScrollBarButton b in buttons)
        {
            if (b is FpScrollBarTrackBackward) backward = (FpScrollBarTrackBackward)b;
            else if (b is FpScrollBarTrackForward) forward = (FpScrollBarTrackForward)b;
            else if (b is FpScrollBarThumb) thumb = (FpScrollBarThumb)b;
        }
        if (backward != null || forward != null || thumb != null)
            PlaceTrackParts(backward, thumb, forward, true, horizontal);
    }

    private void PlaceTrackParts(FpScrollBarButton backward, FpScrollBarThumb thumb, FpScrollBarButton forward, bool visible, bool horizontal)
    {
        int start = horizontal ? bounds.Left : bounds.Top;
        int length = horizontal ? bounds.Width : bounds.Height;
        int thumbLength = 0;
        int offset = 0;
        if (visible && thumb != null && thumb.Visible)
        {
            thumbLength = Along(owner.ThumbSize, horizontal);
            double position = owner.ComboDragging ? owner.DragPosition : owner.Value;
            offset = (int)(owner.ValueToPixel(position) + 0.5);
            if (offset > length - thumbLength) offset = length - thumbLength;
            if (offset < 0) offset = 0;
        }
        // A reversed bar counts its values from the far end.
        bool reversed = horizontal && !owner.IsNormalDirection;
        int thumbStart = reversed ? start + length - offset - thumbLength : start + offset;
        Rectangle before, after;
        if (thumbLength > 0)
        {
            before = Span(start, thumbStart - start, horizontal);
            after = Span(thumbStart + thumbLength, start + length - thumbStart - thumbLength, horizontal);
        }
        else
        {
            // Without a thumb the track is split in two halves.
            before = Span(start, length / 2, horizontal);
            after = Span(start + length / 2, length - length / 2, horizontal);
        }
        if (backward != null)
            Objects[backward] = (visible && backward.Visible) ? (reversed ? after : before) : Rectangle.Empty;
        if (forward != null)
            Objects[forward] = (visible && forward.Visible) ? (reversed ? before : after) : Rectangle.Empty;
        if (thumb != null)
        {
            Rectangle thumbRect = thumbLength > 0 ? Span(thumbStart, thumbLength, horizontal) : Rectangle.Empty;
            Objects[thumb] = thumbRect;
            FpScrollBarGripper gripper = thumb.ScrollGripper;
            if (gripper != null)
                Objects[gripper] = (gripper.Visible && thumbLength > 0) ? Centered(thumbRect, gripper.GetPreferredSize(), horizontal) : Rectangle.Empty;
        }
    }

    /// <summary>
    /// The grip keeps its preferred length along the bar, at most the thumb's, in the middle of the thumb.
    /// </summary>
    private static Rectangle Centered(Rectangle thumb, Size preferred, bool horizontal)
    {
        if (horizontal)
        {
            int w = System.Math.Min(preferred.Width, thumb.Width);
            return new Rectangle(thumb.Left + (thumb.Width - w) / 2, thumb.Top, w, thumb.Height);
        }
        int h = System.Math.Min(preferred.Height, thumb.Height);
        return new Rectangle(thumb.Left, thumb.Top + (thumb.Height - h) / 2, thumb.Width, h);
    }

    private static int Along(Size size, bool horizontal)
    {
        return horizontal ? size.Width : size.Height;
    }

    private Rectangle Span(int pos, int length, bool horizontal)
    {
        if (length < 0) length = 0;
        return horizontal ? new Rectangle(pos, area.Top, length, area.Height) : new Rectangle(area.Left, pos, area.Width, length);
    }

    private sealed class InstanceComparer : IEqualityComparer<FpScrollBarButton>
    {
        public bool Equals(FpScrollBarButton x, FpScrollBarButton y)
        {
            return ReferenceEquals(x, y);
        }

        public int GetHashCode(FpScrollBarButton obj)
        {
            return RuntimeHelpers.GetHashCode(obj);
        }
    }
}
