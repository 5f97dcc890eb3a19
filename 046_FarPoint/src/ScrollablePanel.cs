/*
 * A panel that auto-scrolls but keeps its scroll position when a child control takes focus.
 * Scrolling to a control happens only through EnsureControlVisible. Callers set an exact position
 * with ApplyScrollPosition, which then raises ScrollPositionChanged.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

internal class ScrollablePanel : Panel
{
    private EventHandler scrollPositionChanged;

    internal event EventHandler ScrollPositionChanged
    {
        // Add and remove retry the compare-exchange until no other thread has swapped the delegate
        // in between, so concurrent subscriptions are not lost.
        add
        {
            EventHandler eventHandler = scrollPositionChanged;
            EventHandler eventHandler2;
            do
            {
                eventHandler2 = eventHandler;
                EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
                eventHandler = Interlocked.CompareExchange(ref scrollPositionChanged, value2, eventHandler2);
            }
            while ((object)eventHandler != eventHandler2);
        }
        remove
        {
            EventHandler eventHandler = scrollPositionChanged;
            EventHandler eventHandler2;
            do
            {
                eventHandler2 = eventHandler;
                EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
                eventHandler = Interlocked.CompareExchange(ref scrollPositionChanged, value2, eventHandler2);
            }
            while ((object)eventHandler != eventHandler2);
        }
    }

    public ScrollablePanel()
    {
        base.AutoScroll = true;
    }

    protected override Point ScrollToControl(Control activeControl)
    {
        // Returning the current display location makes focus changes leave the scroll position
        // unchanged.
        return new Point(DisplayRectangle.X, DisplayRectangle.Y);
    }

    internal void EnsureControlVisible(Control control)
    {
        Rectangle clientRectangle = base.ClientRectangle;
        // Does nothing when no scroll bar is shown, the control is null, or the client area is
        // empty.
        if (AutoScroll && ((base.HScroll || base.VScroll) && control != null && clientRectangle.Width > 0 && clientRectangle.Height > 0))
        {
            // Calls the base calculation, bypassing the override above that would keep the
            // position fixed.
            Point point = base.ScrollToControl(control);
            SetScrollState(ScrollStateUserHasScrolled, value: false);
            SetDisplayRectLocation(point.X, point.Y);
            ScrollControlIntoView(control);
        }
    }

    internal void ApplyScrollPosition(int x, int y)
    {
        base.AutoScrollPosition = new Point(x, y);
        // In this class the event is raised only here, after the new position is set.
        scrollPositionChanged?.Invoke(this, EventArgs.Empty);
    }
}
