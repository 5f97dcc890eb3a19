using System.Windows.Forms;
using FarPoint.Win.Spread;

/// <summary>
/// The cursors of the shape editor for each gesture over a shape (move, resize by side, rotate,
/// adjust, edit points, draw, copy, not allowed). The rotate cursor is the spread's own; the
/// others are system cursors of the same meaning.
/// </summary>
internal sealed class CursorProvider
{
    private static readonly CursorProvider instance = new CursorProvider();

    private CursorProvider()
    {
    }

    /// <summary>Gets the shared provider.</summary>
    public static CursorProvider Instance
    {
        get { return instance; }
    }

    public Cursor GetMoveCursor(Control owner) { return Cursors.SizeAll; }
    public Cursor GetNotAllowedCursor(Control owner) { return Cursors.No; }
    public Cursor GetCopyCursor(Control owner) { return Cursors.Hand; }
    public Cursor GetCrossCursor(Control owner) { return Cursors.Cross; }
    public Cursor GetDrawingCursor(Control owner) { return Cursors.Cross; }
    public Cursor GetPenCursor(Control owner) { return Cursors.Cross; }
    public Cursor GetColorPickerCursor(Control owner) { return Cursors.Hand; }
    public Cursor GetHandleCursor(Control owner) { return Cursors.Hand; }
    public Cursor GetAlternateHandleCursor(Control owner) { return Cursors.Hand; }
    public Cursor GetAdjustHandleCursor(Control owner) { return Cursors.Default; }
    public Cursor GetNodeCursor(Control owner) { return Cursors.Cross; }
    public Cursor GetDeleteNodeCursor(Control owner) { return Cursors.No; }
    public Cursor GetPointCursor(Control owner) { return Cursors.Cross; }
    public Cursor GetDeletePointCursor(Control owner) { return Cursors.No; }
    public Cursor GetSegmentCursor(Control owner) { return Cursors.Cross; }
    public Cursor GetResizeTopCursor(Control owner) { return Cursors.SizeNS; }
    public Cursor GetResizeBottomCursor(Control owner) { return Cursors.SizeNS; }
    public Cursor GetResizeLeftCursor(Control owner) { return Cursors.SizeWE; }
    public Cursor GetResizeRightCursor(Control owner) { return Cursors.SizeWE; }
    public Cursor GetResizeTopLeftCursor(Control owner) { return Cursors.SizeNWSE; }
    public Cursor GetResizeBottomRightCursor(Control owner) { return Cursors.SizeNWSE; }
    public Cursor GetResizeTopRightCursor(Control owner) { return Cursors.SizeNESW; }
    public Cursor GetResizeBottomLeftCursor(Control owner) { return Cursors.SizeNESW; }

    /// <summary>The rotate cursor of the spread (a system cursor when the spread has none).</summary>
    public Cursor GetRotateCursor(Control owner)
    {
        return SpreadResources.CursorLoader.GetRotateCursor() ?? Cursors.Hand;
    }
}
