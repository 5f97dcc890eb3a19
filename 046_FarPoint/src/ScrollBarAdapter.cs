/*
 * Adapts an FpScrollBar control to the SpreadScrollBar base by answering its layout, input and
 * rendering queries from the owning control. Renderer and overscroll lookups go through the
 * owner's Parent, cast to RalraNo, while the other members read the control's own state:
 * RightToLeft, Capture, ClientRectangle, focus and context menu.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread;

internal class ScrollBarAdapter : SpreadScrollBar
{
    FpScrollBar owner;

    public ScrollBarAdapter(FpScrollBar owner)
    {
        this.owner = owner;
    }

    public override IScrollBarRenderer Renderer
    {
        get
        {
            // When no renderer is set explicitly, it falls back to the active skin of the parent
            // grid. This gives null when the owner's parent is not an RalraNo or is missing.
            if (base.Renderer == null)
            {
                return ((RalraNo)owner.Parent)?.ActiveSkin.ScrollBarRenderer;
            }
            return base.Renderer;
        }
        set
        {
            base.Renderer = value;
        }
    }

	internal override bool IsOverscrollAllowed()
    {
        SheetView view = ((RalraNo)owner.Parent)?.ActiveSheet;
        // An active chart sheet always permits overscroll; any other sheet, or no parent or sheet,
        // defers to the base rule.
        if (view != null && view.Worksheet.Type == GrapeCity.Spreadsheet.WorksheetType.ChartSheet)
        {
            return true;
        }

        return base.IsOverscrollAllowed();
    }

    internal override bool IsNormalDirection
    {
        // Only RightToLeft.Yes reverses direction; No and Inherit both count as normal.
        get { return owner.RightToLeft != RightToLeft.Yes; }
    }

    internal override bool ClampToRange
    {
        get { return owner.ScrollBarShowMax; }
    }

    internal override Rectangle LayoutBounds
    {
        get { return owner.ClientRectangle; }
    }

    internal override void InvalidateArea(Rectangle invalidRect)
    {
        owner.Invalidate(invalidRect);
    }

    internal override bool IsMouseDown 
    {
        get { return owner.Capture; }
        // Mouse-down is tracked as mouse capture, so setting it true sends later mouse events to
        // the owner.
        set { owner.Capture = value; }
    }

    internal override bool IsRepeatDisabled
    {
        get 
        {
            // Auto-repeat stops while the top-level form lacks focus, and a control with no
            // top-level form keeps repeating.
            if (owner.TopLevelControl != null)
            {
                if (!owner.TopLevelControl.ContainsFocus)
                    return true;
                else
                    return false;
            }
            else
                return false;
        }
    }

    internal override ContextMenuStrip ContextMenu
    {
        get { return owner.ContextMenuStrip; }
    }

}
