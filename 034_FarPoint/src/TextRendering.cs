/*
 * Lays out and paints text for a device context. SegmentParser cuts an ArabicTextElementList into
 * typed TextSegments (words, spaces, tabs and line breaks), sizing words to the width still free
 * on the line. TextReader walks those segments and cuts each one into pieces at attachment
 * boundaries; while it is inside an attachment it keeps that attachment's painter registered with
 * the RenderContext. LayoutEngine measures the segments into runs, wraps runs into cells (visual
 * lines) grouped into rows ended by line-break segments, and records BreakPoints where a run is
 * split across lines. BlockPainter fixes horizontal and vertical positions, including
 * justification and bidirectional visual order, and LayoutPainter then draws each run through an
 * IPainter, optionally under a rotated world transform set by RotatedPainter. Measuring and
 * painting both pass through ordered chains in MeasurerList and PainterList, where a MeasureScope
 * or PaintScope can override its stage and forward to the next entry.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Text;

/// <summary>
/// Serves only as an enclosing scope: it declares no fields or members of its own, and the types
/// below refer to one another through this outer name.
/// </summary>
internal class TextRendering
{
    /// <summary>
    /// Half-open span from Start up to but not including Start + Length. The parser uses it for
    /// element positions in the text, while RowLayout and CellLayout reuse it for index ranges into
    /// LayoutResult.Runs.
    /// </summary>
    internal struct TextRange
    {
        public int Start, Length;
        /// <summary>
        /// Never assigned, so it keeps the default value with Start and Length both zero;
        /// RowLayout.Range starts out as this value.
        /// </summary>
        public static readonly TextRendering.TextRange Empty;

        public TextRange(int start, int length)
        {
            this.Start = start;
            this.Length = length;
        }

        public bool Contains(int position)
        {
            // Tested as position - Start < Length rather than position < Start + Length. With
            // Start 5 and Length 3, positions 5, 6 and 7 are contained and 8 is not; a Length of
            // zero or less contains nothing.
            return position >= this.Start && position - this.Start < this.Length;
        }
    }


    /// <summary>
    /// One piece of parsed text. Range and Kind are fixed when it is built; IsDoubleWidth and
    /// Direction are public fields that ClassifyDirection fills in during parsing and that
    /// LayoutPainter.PaintRun overwrites on the pieces it paints.
    /// </summary>
    internal class TextSegment
    {
        TextRendering.TextRange _range;
        TextRendering.SegmentKind _kind;

        /// <summary>
        /// Set by ClassifyDirection when the segment's first element starts with '&amp;';
        /// LayoutPainter.PaintSpread then paints the first two characters of such a segment as one
        /// unit.
        /// </summary>
        public bool IsDoubleWidth;
        /// <summary>
        /// Starts at -1, the value ClassifyDirection uses for no strong direction; the other codes
        /// it assigns are read by LayoutEngine.BuildLayout to choose bidi levels and by
        /// SegmentPainter to insert right-to-left marks.
        /// </summary>
        public int Direction = -1;

        public TextSegment(TextRendering.TextRange range, TextRendering.SegmentKind kind)
        {
            this._range = range;
            this._kind = kind;
        }

        public TextRendering.TextRange Range
        {
            get { return this._range; }
        }

        public TextRendering.SegmentKind Kind
        {
            get { return this._kind; }
        }
    }


    /// <summary>
    /// Ordered chain of measurers sorted by Stage, lowest first, with ties kept in registration
    /// order. Measure calls only the head; each later entry is reached only when an earlier one
    /// asks FindMeasurer for the entry after its own id, as MeasureScope does.
    /// </summary>
    internal sealed class MeasurerList : TextRendering.IMeasurerRegistry, TextRendering.IMeasurer, ICloneable
    {
        /// <summary>
        /// Singly linked node pairing a measurer with the id returned at registration and the stage
        /// that fixes its place in the list.
        /// </summary>
        sealed class MeasurerNode
        {
            public int Id;
            public TextRendering.Stage Order;
            public TextRendering.IMeasurer Measurer;

            public TextRendering.MeasurerList.MeasurerNode Next;

            public MeasurerNode(int id, TextRendering.Stage order, TextRendering.IMeasurer measurer)
            {
                this.Id = id;
                this.Order = order;
                this.Measurer = measurer;
            }
        }

        /// <summary>
        /// Last id handed out; ids start at 1 and grow by one per registration, and an unregistered
        /// id is not handed out again by this list.
        /// </summary>
        int _lastId;
        MeasurerNode _head;
        /// <summary>
        /// Number of nodes currently linked, kept in step by RegisterMeasurer and
        /// UnregisterMeasurer; RenderContext reads it to choose between the chain and a fresh
        /// TextMeasurer.
        /// </summary>
        int _count;

        int NextId()
        {
            return ++this._lastId;
        }

        /// <summary>
        /// Returns the measurer registered immediately after the entry with this id, not the entry
        /// itself, so a scope that passes its own id gets the next stage of the chain. The result
        /// is null when the id is the last entry or is not registered.
        /// </summary>
        public TextRendering.IMeasurer FindMeasurer(int id)
        {
            for (TextRendering.MeasurerList.MeasurerNode node = this._head; node != null; node = node.Next)
            {
                if (node.Id == id)
                {
                    if (node.Next == null)
                    {
                        return null;
                    }
                    return node.Next.Measurer;
                }
            }
            return null;
        }

        /// <summary>
        /// Links the measurer in by stage and returns its new id, which the caller must keep to
        /// find its successor or to unregister later. Example: with entries Early(1) and Late(2),
        /// registering another Early gets id 3 and goes between them, after the existing Early.
        /// </summary>
        public int RegisterMeasurer(TextRendering.Stage order, TextRendering.IMeasurer measurer)
        {
            var id = this.NextId();
            var node = this._head;
            // An empty list, or a head whose stage comes later than the new one, makes the new
            // node the head with the old head behind it.
            if (node == null || node.Order > order)
            {
                this._head = new TextRendering.MeasurerList.MeasurerNode(id, order, measurer);
                this._head.Next = node;
            }
            else
            {
                // Stops at the last node whose stage is not later than the new one, so equal
                // stages keep first-come order and the new node lands after them.
                while (node.Next != null && node.Next.Order <= order)
                {
                    node = node.Next;
                }
                var inserted = new TextRendering.MeasurerList.MeasurerNode(id, order, measurer);
                inserted.Next = node.Next;
                node.Next = inserted;
            }
            this._count++;
            return id;
        }

        /// <summary>
        /// Unlinks the first node with this id and decrements the count; an id that is not present
        /// leaves the list and the count unchanged.
        /// </summary>
        public void UnregisterMeasurer(int id)
        {
            var node = this._head;
            TextRendering.MeasurerList.MeasurerNode previous = null;
            while (node != null)
            {
                if (node.Id == id)
                {
                    if (previous == null)
                    {
                        this._head = node.Next;
                    }
                    else
                    {
                        previous.Next = node.Next;
                    }
                    this._count--;
                    return;
                }
                previous = node;
                node = node.Next;
            }
        }

        /// <summary>
        /// Calls only the head measurer; an empty list gives Size.Empty, and the rest of the chain
        /// runs only if the head forwards.
        /// </summary>
        public Size Measure(object context, object item)
        {
            if (this._head != null)
            {
                return this._head.Measurer.Measure(context, item);
            }
            return Size.Empty;
        }

        public int MeasurerCount
        {
            get { return this._count; }
        }

        /// <summary>
        /// Produces a list with its own nodes: MemberwiseClone copies _lastId, _count and the head
        /// reference, and the loop then replaces every node reached from the clone's head with a
        /// fresh copy. Registering or unregistering on either list afterwards leaves the other
        /// untouched, but both still hold the same measurer objects.
        /// </summary>
        public object Clone()
        {
            var clone = (TextRendering.MeasurerList)this.MemberwiseClone();
            var node = clone._head;
            if (node != null)
            {
                clone._head = new TextRendering.MeasurerList.MeasurerNode(node.Id, node.Order, node.Measurer);
                // Temporarily points the copied head at the original second node; the loop swaps
                // each original node for a copy before moving on, so no original node stays linked
                // into the clone.
                clone._head.Next = node.Next;
                node = clone._head;
                while (node.Next != null)
                {
                    var copy = new TextRendering.MeasurerList.MeasurerNode(node.Next.Id, node.Next.Order, node.Next.Measurer);
                    copy.Next = node.Next.Next;
                    node.Next = copy;
                    node = copy;
                }
            }
            return clone;
        }
    }


    /// <summary>
    /// Painter counterpart of MeasurerList with the same ordering, forwarding and cloning rules;
    /// only the composition of ids and the member names differ.
    /// </summary>
    internal sealed class PainterList : TextRendering.IPainterRegistry, TextRendering.IPainter, ICloneable
    {
        sealed class PainterNode
        {
            public int Id;
            public TextRendering.Stage Order;
            public TextRendering.IPainter Painter;

            public TextRendering.PainterList.PainterNode Next;

            public PainterNode(int id, TextRendering.Stage order, TextRendering.IPainter painter)
            {
                this.Id = id;
                this.Order = order;
                this.Painter = painter;
            }
        }

        int _lastId;
        PainterNode _head;
        int _count;

        int NextId()
        {
            return ++this._lastId;
        }

        /// <summary>
        /// Shifts the sequence number left four bits and ORs in flags. RegisterPainter always
        /// passes 0 flags, so ids run 16, 32, 48 and so on.
        /// </summary>
        int ComposeId(int id, int flags)
        {
            return id << 4 | flags;
        }

        /// <summary>
        /// Same lookup rule as MeasurerList.FindMeasurer: the painter after the matching entry, or
        /// null when that entry is last or absent.
        /// </summary>
        public TextRendering.IPainter FindPainter(int id)
        {
            var node = this._head;
            while (node != null)
            {
                if (node.Id == id)
                {
                    if (node.Next != null)
                    {
                        return node.Next.Painter;
                    }
                    return null;
                }
                node = node.Next;
            }
            return null;
        }

        /// <summary>
        /// Stores the composed id in the node, so the value returned here is the one FindPainter
        /// and UnregisterMeasurer must be given.
        /// </summary>
        public int RegisterPainter(TextRendering.Stage order, TextRendering.IPainter painter)
        {
            var flags = 0;
            var id = this.ComposeId(this.NextId(), flags);
            var node = this._head;
            if (node == null || node.Order > order)
            {
                this._head = new PainterList.PainterNode(id, order, painter);
                this._head.Next = node;
            }
            else
            {
                while (node.Next != null && node.Next.Order <= order)
                {
                    node = node.Next;
                }
                var inserted = new PainterList.PainterNode(id, order, painter);
                inserted.Next = node.Next;
                node.Next = inserted;
            }
            this._count++;
            return id;
        }

        /// <summary>
        /// Removes a painter node by id; IPainterRegistry declares painter removal under this name.
        /// Unknown ids are ignored.
        /// </summary>
        public void UnregisterMeasurer(int id)
        {
            var node = this._head;
            PainterNode previous = null;
            while (node != null)
            {
                if (node.Id == id)
                {
                    if (previous == null)
                    {
                        this._head = node.Next;
                    }
                    else
                    {
                        previous.Next = node.Next;
                    }
                    this._count--;
                    return;
                }
                previous = node;
                node = node.Next;
            }
        }

        /// <summary>
        /// Calls only the head painter; later painters run only when an earlier one forwards
        /// through FindPainter. The list must hold at least one node, since _head is used without a
        /// check; RenderContext tests the count before calling.
        /// </summary>
        public void Paint(object context, Rectangle bounds, object item, int level)
        {
            this._head.Painter.Paint(context, bounds, item, level);
        }

        public int MeasurerCount
        {
            get { return this._count; }
        }

        /// <summary>
        /// Same copying scheme as MeasurerList.Clone; reading this._head here gives the same node
        /// as clone._head, because MemberwiseClone has just copied the reference.
        /// </summary>
        public object Clone()
        {
            var clone = (TextRendering.PainterList)this.MemberwiseClone();
            var node = this._head;
            if (node != null)
            {
                clone._head = new TextRendering.PainterList.PainterNode(node.Id, node.Order, node.Painter);
                clone._head.Next = node.Next;
                node = clone._head;
                while (node.Next != null)
                {
                    var copy = new TextRendering.PainterList.PainterNode(node.Next.Id, node.Next.Order, node.Next.Painter);
                    copy.Next = node.Next.Next;
                    node.Next = copy;
                    node = copy;
                }
            }
            return clone;
        }
    }


    /// <summary>
    /// A measurer that inserts itself into an owner's IMeasurerRegistry at a chosen stage. Its
    /// Measure runs OverrideMeasurer when one is set and otherwise passes the call to the next
    /// registered measurer; an override can still reach that next measurer through BaseMeasurer.
    /// </summary>
    internal class MeasureScope : TextRendering.IMeasurer, IDisposable
    {
        /// <summary>
        /// Handed out as BaseMeasurer so an override can call the rest of the chain without going
        /// through the scope's own Measure, which would call the override again.
        /// </summary>
        private class ForwardingMeasurer : TextRendering.IMeasurer
        {
            TextRendering.MeasureScope _scope;

            public ForwardingMeasurer(TextRendering.MeasureScope scope)
            {
                this._scope = scope;
            }

            public Size Measure(object context, object item)
            {
                return this._scope.MeasureDefault(context, item);
            }
        }

        /// <summary>
        /// Registry the scope registered with; cleared by Dispose, after which MeasureDefault finds
        /// no successor and returns Size.Empty.
        /// </summary>
        object _owner;
        /// <summary>
        /// Id returned by RegisterMeasurer; it stays 0 when the owner is not a registry, and is
        /// then never used for a lookup.
        /// </summary>
        int _id;
        TextRendering.IMeasurer _overrideMeasurer;

        TextRendering.IMeasurer _baseMeasurer;

        /// <summary>
        /// Registers before the fields are set, so the registry already holds this scope when the
        /// constructor returns; an owner that is not an IMeasurerRegistry is stored but nothing is
        /// registered.
        /// </summary>
        public MeasureScope(object owner, TextRendering.Stage order)
        {
            if (owner is TextRendering.IMeasurerRegistry)
            {
                this._id = (owner as TextRendering.IMeasurerRegistry).RegisterMeasurer(order, this);
            }
            this._owner = owner;
            this._baseMeasurer = new TextRendering.MeasureScope.ForwardingMeasurer(this);
        }

        /// <summary>
        /// Reference comparison with the stored owner; after Dispose the owner is null, so only
        /// Wraps(null) is then true.
        /// </summary>
        public bool Wraps(object owner)
        {
            return this._owner == owner;
        }

        /// <summary>
        /// Unregisters and forgets the owner. A second call finds the owner null and does nothing.
        /// </summary>
        public void Dispose()
        {
            if (this._owner is TextRendering.IMeasurerRegistry)
            {
                (this._owner as TextRendering.IMeasurerRegistry).UnregisterMeasurer(this._id);
            }
            this._owner = null;
        }

        /// <summary>
        /// Asks the owner for the measurer registered right after this scope's id and delegates to
        /// it; with no owner registry or no successor the size is Size.Empty.
        /// </summary>
        protected Size MeasureDefault(object context, object item)
        {
            TextRendering.IMeasurer next = null;
            if (this._owner is TextRendering.IMeasurerRegistry)
            {
                next = (this._owner as TextRendering.IMeasurerRegistry).FindMeasurer(this._id);
            }
            if (next != null)
            {
                return next.Measure(context, item);
            }
            return Size.Empty;
        }

        public virtual Size Measure(object context, object item)
        {
            if (this._overrideMeasurer != null)
            {
                return this._overrideMeasurer.Measure(context, item);
            }
            return this.MeasureDefault(context, item);
        }

        public TextRendering.IMeasurer OverrideMeasurer
        {
            get { return this._overrideMeasurer; }
            set { this._overrideMeasurer = value; }
        }

        public TextRendering.IMeasurer BaseMeasurer
        {
            get { return this._baseMeasurer; }
        }
    }


    /// <summary>
    /// Painter counterpart of MeasureScope: registers with an IPainterRegistry, paints through
    /// OverridePainter when set, and otherwise forwards to the painter registered after it.
    /// PainterFactory uses it to place an underlining painter ahead of the context's Late-stage
    /// painter.
    /// </summary>
    internal class PaintScope : TextRendering.IPainter, IDisposable
    {
        /// <summary>
        /// Returned by BasePainter so an override can paint through the rest of the chain without
        /// re-entering this scope's Paint.
        /// </summary>
        private class ForwardingPainter : TextRendering.IPainter
        {
            TextRendering.PaintScope _scope;

            public ForwardingPainter(TextRendering.PaintScope scope)
            {
                this._scope = scope;
            }

            public void Paint(object context, System.Drawing.Rectangle bounds, object item, int level)
            {
                this._scope.PaintDefault(context, bounds, item, level);
            }
        }

        object _owner;
        int _id;
        TextRendering.IPainter _overridePainter;

        TextRendering.IPainter _basePainter;

        /// <summary>
        /// Registration happens first, so the chain already includes this scope when construction
        /// ends; owners that are not registries are stored without registering.
        /// </summary>
        public PaintScope(object owner, TextRendering.Stage order)
        {
            if (owner is TextRendering.IPainterRegistry)
            {
                this._id = (owner as TextRendering.IPainterRegistry).RegisterPainter(order, this);
            }
            this._owner = owner;
            this._basePainter = new TextRendering.PaintScope.ForwardingPainter(this);
        }

        public bool Wraps(object owner)
        {
            return this._owner == owner;
        }

        /// <summary>
        /// Removes this scope through the registry's UnregisterMeasurer, which on IPainterRegistry
        /// removes a painter, then clears the owner so later forwarding paints nothing.
        /// </summary>
        public void Dispose()
        {
            if (this._owner is TextRendering.IPainterRegistry)
            {
                (this._owner as TextRendering.IPainterRegistry).UnregisterMeasurer(this._id);
            }
            this._owner = null;
        }

        /// <summary>
        /// Paints nothing when there is no owner registry or no painter after this scope's id.
        /// </summary>
        protected void PaintDefault(object context, Rectangle bounds, object item, int level)
        {
            TextRendering.IPainter next = null;
            if (this._owner is TextRendering.IPainterRegistry)
            {
                next = (this._owner as TextRendering.IPainterRegistry).FindPainter(this._id);
            }
            if (next != null)
            {
                next.Paint(context, bounds, item, level);
            }
        }

        /// <summary>
        /// An override set here replaces forwarding completely; it must call BasePainter itself if
        /// later stages should still paint.
        /// </summary>
        public virtual void Paint(object context, Rectangle bounds, object item, int level)
        {
            if (this._overridePainter != null)
            {
                this._overridePainter.Paint(context, bounds, item, level);
                return;
            }
            this.PaintDefault(context, bounds, item, level);
        }

        public TextRendering.IPainter OverridePainter
        {
            get { return this._overridePainter; }
            set { this._overridePainter = value; }
        }

        public TextRendering.IPainter BasePainter
        {
            get { return this._basePainter; }
        }
    }


    /// <summary>
    /// Measures item.ToString() in one ScriptNative.MeasureText call on the context's device
    /// context. A null item, or a context that is not an IDrawingTarget, gives Size.Empty; a
    /// drawing target is also read as a RenderContext for its HotkeyMode.
    /// </summary>
    internal class TextMeasurer : TextRendering.IMeasurer
    {
        public Size Measure(object context, object item)
        {
            if (item == null)
            {
                return Size.Empty;
            }
            string text = item.ToString();
            if (context is TextRendering.IDrawingTarget)
            {
                return ScriptNative.MeasureText((context as TextRendering.IDrawingTarget).DeviceContext, text, text.Length, ((TextRendering.Layout.RenderContext)context).HotkeyMode);
            }
            return Size.Empty;
        }
    }


    /// <summary>
    /// Terminal painter that draws item.ToString() into bounds through ScriptNative. A
    /// RenderContext supplies hotkey mode and bidi level and chooses between normal and disabled
    /// drawing from Host.Enabled; any other drawing target gets DrawTextLeftToRight with no hotkey
    /// prefix, and other contexts draw nothing.
    /// </summary>
    internal class TextPainter : TextRendering.IPainter
    {
        public void Paint(object context, System.Drawing.Rectangle bounds, object item, int level)
        {
            if (item == null)
            {
                return;
            }
            string text = item.ToString();
            if (context is TextRendering.IDrawingTarget)
            {
                if (context is TextRendering.Layout.RenderContext)
                {
                    TextRendering.Layout.RenderContext renderContext = (TextRendering.Layout.RenderContext)context;
                    // Disabled hosts go through DrawDisabledText instead of DrawText. Both directions use the same
                    // call in each case.
                    if (renderContext.Host.Enabled)
                    {
                        if (renderContext.RightToLeft)
                            ScriptNative.DrawText((context as TextRendering.IDrawingTarget).DeviceContext, bounds, text, text.Length, renderContext.HotkeyMode, level);
                        else
                            ScriptNative.DrawText((context as TextRendering.IDrawingTarget).DeviceContext, bounds, text, text.Length, renderContext.HotkeyMode, level);
                        return;
                    }
                    else if (renderContext.RightToLeft)
                        ScriptNative.DrawDisabledText((context as TextRendering.IDrawingTarget).DeviceContext, bounds, text, text.Length, renderContext.HotkeyMode, level);
                    else
                        ScriptNative.DrawDisabledText((context as TextRendering.IDrawingTarget).DeviceContext, bounds, text, text.Length, renderContext.HotkeyMode, level);
                    return;
                }
                // Reached only by drawing targets that are not a RenderContext, so there is no
                // level or hotkey mode to pass.
                ScriptNative.DrawTextLeftToRight((context as TextRendering.IDrawingTarget).DeviceContext, bounds, text, text.Length, HotkeyPrefix.None);
            }
        }
    }

    /// <summary>
    /// Painter that ignores every call; placed in a chain, it ends forwarding at that point.
    /// </summary>
    internal class NullPainter : TextRendering.IPainter
    {
        public void Paint(object context, Rectangle bounds, object item, int level)
        {
        }
    }


    /// <summary>
    /// Measures a run of tab characters as the distance from Offset to where the last tab ends,
    /// using a repeating list of tab-stop widths. The item string's length is taken as the number
    /// of tabs; its characters are not examined.
    /// </summary>
    internal class TabStopMeasurer : TextRendering.IMeasurer
    {
        int _offset;
        int[] _tabStops;

        public TabStopMeasurer(int offset, int[] tabStops)
        {
            this._offset = offset;
            this._tabStops = tabStops;
        }

        public int Offset
        {
            get { return this._offset; }
            set { this._offset = value; }
        }

        /// <summary>
        /// Example with stops {20} and Offset 35 for two tabs: period 20, remainder 15, the first
        /// tab reaches 40 (width 5), the second 60, total 25. With stops {10, 30} and Offset 15,
        /// remainder 15 passes the first stop and leaves 5 inside the second, so one tab has width
        /// 25 and ends at 40.
        /// </summary>
        public Size Measure(object context, object item)
        {
            if (item == null)
            {
                return Size.Empty;
            }
            int length = item.ToString().Length;
            if (length == 0)
            {
                return Size.Empty;
            }
            // Height comes from measuring one space with TextMeasurer; the width it returns is
            // replaced at the end.
            var size = new TextRendering.TextMeasurer().Measure(context, " ");
            // Total of all stops, the length of one repeating cycle. It must be nonzero, since the
            // modulo that follows throws DivideByZeroException otherwise.
            int period = 0;
            for (int i = 0; i < this._tabStops.Length; i++)
            {
                period += this._tabStops[i];
            }
            // Distance of Offset past the start of its cycle.
            int remainder = this._offset % period;
            int firstStop = 0;
            // Finds the stop whose span contains the remainder and leaves remainder as the
            // distance already covered inside it. An Offset exactly on a stop gives remainder 0,
            // so the next tab advances a full stop width; since remainder is below the period,
            // some stop always matches.
            for (int j = 0; j < this._tabStops.Length; j++)
            {
                if (this._tabStops[j] > remainder)
                {
                    firstStop = j;
                    break;
                }
                remainder -= this._tabStops[j];
            }
            // Starts negative so that adding the first stop's full width leaves only the part
            // still to go.
            int width = -remainder;
            int count = 0;
            int stop = firstStop;
            // Consumes stops to the end of the current cycle, one tab per stop.
            while (stop < this._tabStops.Length && count < length)
            {
                count++;
                width += this._tabStops[stop];
                stop++;
            }
            // Whole cycles are added in one step; length is then cut to the tabs left over so the
            // final loop handles only the partial cycle from the first stop. Example: 7 tabs left
            // with 3 stops adds two periods and leaves 1 tab.
            if (count < length)
            {
                width += period * ((length - count) / this._tabStops.Length);
                length = count + (length - count) % this._tabStops.Length;
            }
            for (int k = 0; k < this._tabStops.Length && count < length; k++)
            {
                count++;
                width += this._tabStops[k];
            }
            size.Width = width;
            return size;
        }
    }


    /// <summary>
    /// Each Attachment owns one factory; TextReader calls CreatePainter when reading enters the
    /// attachment's range and calls Release on the result once reading passes its end.
    /// </summary>
    internal class PainterFactory
    {
        /// <summary>
        /// The returned painter is already registered with the context when this returns, provided
        /// the context is an IPainterRegistry.
        /// </summary>
        public TextRendering.IReleasable CreatePainter(object context)
        {
            return new TextRendering.PainterFactory.FontSelectingPainter(this, context);
        }

        /// <summary>
        /// Underlining painter: it registers a PaintScope at the Early stage with itself as the
        /// override, so while it is registered every paint on the context passes through it before
        /// reaching later stages.
        /// </summary>
        private class FontSelectingPainter : TextRendering.IPainter, TextRendering.IReleasable
        {
            TextRendering.PaintScope _scope;
            TextRendering.PainterFactory _factory;

            public FontSelectingPainter(TextRendering.PainterFactory factory, object context)
            {
                this._factory = factory;
                this._scope = new TextRendering.PaintScope(context, TextRendering.Stage.Early);
                this._scope.OverridePainter = this;
            }

            /// <summary>
            /// Selects an underlined copy of the target's font when that font is not already
            /// underlined, paints through the rest of the chain, then reselects the previous font
            /// and deletes the copy. Null items and contexts that are not drawing targets return
            /// without forwarding.
            /// </summary>
            public void Paint(object context, System.Drawing.Rectangle bounds, object item, int level)
            {
                if (item == null || !(context is TextRendering.IDrawingTarget))
                {
                    return;
                }
                TextRendering.IDrawingTarget target = context as TextRendering.IDrawingTarget;
                NativeGdi.NativeLogFont logFont = default(NativeGdi.NativeLogFont);
                // Fills logFont from the object at target.FontHandle; the size passed is
                // Marshal.SizeOf of the managed structure.
                NativeGdi.GetObject(target.FontHandle, System.Runtime.InteropServices.Marshal.SizeOf(typeof(NativeGdi.NativeLogFont)), ref logFont);
                nint oldFont = System.IntPtr.Zero;
                nint newFont = System.IntPtr.Zero;
                // A font that is already underlined is painted as is and no GDI object is created,
                // so newFont stays zero and the cleanup is skipped.
                if (logFont.Underline == 0)
                {
                    logFont.Underline = 1;
                    newFont = NativeGdi.CreateFontIndirect(ref logFont);
                    oldFont = NativeGdi.SelectObject((context as TextRendering.IDrawingTarget).DeviceContext, newFont);
                }
                // BasePainter forwards to the painter registered after this scope; in a
                // RenderContext built by its constructors the chain ends at the Late-stage painter
                // they register.
                this._scope.BasePainter.Paint(context, bounds, item, level);
                // The old font is reselected before the created one is deleted, since a GDI object
                // should not be deleted while it is still selected into a device context.
                if (newFont != System.IntPtr.Zero)
                {
                    NativeGdi.SelectObject((context as TextRendering.IDrawingTarget).DeviceContext, oldFont);
                    NativeGdi.DeleteObject(newFont);
                }
            }

            /// <summary>
            /// Unregisters the scope, ending the underlining for later paints on that context.
            /// </summary>
            public void Release()
            {
                this._scope.Dispose();
            }
        }
    }


    /// <summary>
    /// Attachments kept sorted by range start. The list is its own enumerator with a cursor that
    /// SeekWithin can place, which is how TextReader uses it; GetEnumerator instead returns a
    /// separate ArrayList enumerator that does not move that cursor.
    /// </summary>
    internal sealed class AttachmentList : System.Collections.IEnumerable, System.Collections.IEnumerator
    {
        System.Collections.ArrayList _items = new System.Collections.ArrayList();
        int _position = -1;

        public System.Collections.IEnumerator GetEnumerator()
        {
            return this._items.GetEnumerator();
        }

        int StartOf(object attachment)
        {
            return (attachment as TextRendering.Attachment).Range.Start;
        }

        /// <summary>
        /// Inserts before the first item with a larger start, so equal starts keep their insertion
        /// order.
        /// </summary>
        void InsertSorted(object attachment)
        {
            int start = this.StartOf(attachment);
            for (int i = 0; i < this._items.Count; i++)
            {
                if (start < this.StartOf(this._items[i]))
                {
                    this._items.Insert(i, attachment);
                    return;
                }
            }
            this._items.Add(attachment);
        }

        public void Add(TextRendering.Attachment attachment)
        {
            this.InsertSorted(attachment);
        }

        /// <summary>
        /// Places the cursor on the first attachment, in start order, whose start is at or after
        /// start and whose end is at most start + length + 1, returning whether one exists; on
        /// failure the cursor returns to -1. Example: for start 4 and length 3 the end limit is 8,
        /// so an attachment at 5 with length 3 qualifies and one at 5 with length 4 does not.
        /// </summary>
        public bool SeekWithin(int start, int length)
        {
            for (int i = 0; i < this._items.Count; i++)
            {
                TextRendering.Attachment attachment = (TextRendering.Attachment)this._items[i];
                if (attachment.Range.Start >= start && attachment.Range.Start + attachment.Range.Length <= start + length + 1)
                {
                    this._position = i;
                    return true;
                }
            }
            this._position = -1;
            return false;
        }

        /// <summary>
        /// Throws ArgumentException while the cursor is before the first item or past the last.
        /// </summary>
        public object Current
        {
            get
            {
                if (this._position < 0 || this._position >= this._items.Count)
                {
                    throw new System.ArgumentException();
                }
                return this._items[this._position];
            }
        }

        /// <summary>
        /// Advances the shared cursor; after SeekWithin it continues from the attachment found.
        /// </summary>
        public bool MoveNext()
        {
            this._position++;
            return this._position >= 0 && this._position < this._items.Count;
        }

        public void Reset()
        {
            this._position = -1;
        }
    }


    /// <summary>
    /// A span of text paired with its own PainterFactory; the factory is created per attachment and
    /// never replaced, so Factory is never null here.
    /// </summary>
    internal class Attachment
    {
        TextRendering.TextRange _range;
        TextRendering.PainterFactory _factory = new TextRendering.PainterFactory();

        public Attachment(TextRendering.TextRange range)
        {
            this._range = range;
        }

        public TextRendering.TextRange Range
        {
            get { return this._range; }
        }

        public TextRendering.PainterFactory Factory
        {
            get { return this._factory; }
        }
    }


    /// <summary>
    /// Groups the layout model with its engine and painters; it has no members of its own beyond
    /// these nested types.
    /// </summary>
    internal class Layout
    {
        /// <summary>
        /// The context object passed through measuring and painting: it holds the device context
        /// wrapper, the hotkey and direction flags, and the measurer and painter chains. It
        /// implements IMeasurer and IPainter by calling the head of those chains, so passing it as
        /// context lets SegmentMeasurer and SegmentPainter reach every registered stage.
        /// </summary>
        internal class RenderContext : TextRendering.IMeasurer, TextRendering.IPainter, TextRendering.IDrawingTarget, TextRendering.IPainterRegistry, TextRendering.IMeasurerRegistry
        {
            DeviceContext _deviceContext;

            /// <summary>
            /// Makes lines start at bidi level 1 instead of 0 in the layout, chooses the order
            /// flags in visual ordering, and takes part in ClassifyDirection's number rule.
            /// </summary>
            public bool RightToLeft;
            /// <summary>
            /// Passed to ScriptNative measuring and drawing, and checked by CachedMeasurer and
            /// MnemonicPainter to decide how '&amp;' is handled.
            /// </summary>
            public System.Drawing.Text.HotkeyPrefix HotkeyMode;

            /// <summary>
            /// When true, SplitWord measures candidate prefixes through this context's measurer
            /// chain instead of calling ScriptNative directly.
            /// </summary>
            public bool UseCustomMeasurer;
            /// <summary>
            /// When true, SplitWord shortens words to the width still available on the line.
            /// </summary>
            public bool FitToWidth;

            TextRendering.MeasurerList _measurers = new TextRendering.MeasurerList();
            TextRendering.PainterList _painters = new TextRendering.PainterList();
            nint _fontHandle = System.IntPtr.Zero;
            System.Drawing.Color _textColor = System.Drawing.Color.Empty;

            /// <summary>
            /// Starts both chains with a default at the Late stage, so scopes registered at Early
            /// or Middle come before it and eventually forward to it.
            /// </summary>
            public RenderContext(DeviceContext deviceContext)
            {
                this._deviceContext = deviceContext;
                this._measurers.RegisterMeasurer(TextRendering.Stage.Late, new TextRendering.TextMeasurer());
                this._painters.RegisterPainter(TextRendering.Stage.Late, new TextRendering.TextPainter());
            }

            /// <summary>
            /// Same as the other constructor but with caller-supplied Late-stage defaults in place
            /// of TextMeasurer and TextPainter.
            /// </summary>
            public RenderContext(DeviceContext deviceContext, TextRendering.IMeasurer measurer, TextRendering.IPainter painter)
            {
                this._deviceContext = deviceContext;
                this._measurers.RegisterMeasurer(TextRendering.Stage.Late, measurer);
                this._painters.RegisterPainter(TextRendering.Stage.Late, painter);
            }

            /// <summary>
            /// The wrapped DeviceContext; its Enabled flag picks normal or disabled drawing in
            /// TextPainter, and its Hdc is used for every native call.
            /// </summary>
            public DeviceContext Host
            {
                get { return this._deviceContext; }
            }


            /// <summary>
            /// Painter registry members forward to the painter list, so a PaintScope created with
            /// this context as owner joins its painter chain; IPainterRegistry's removal member
            /// UnregisterMeasurer removes from that painter list.
            /// </summary>
            TextRendering.IPainter TextRendering.IPainterRegistry.FindPainter(int id)
            {
                return this._painters.FindPainter(id);
            }

            int TextRendering.IPainterRegistry.RegisterPainter(TextRendering.Stage order, TextRendering.IPainter painter)
            {
                return this._painters.RegisterPainter(order, painter);
            }

            void TextRendering.IPainterRegistry.UnregisterMeasurer(int id)
            {
                this._painters.UnregisterMeasurer(id);
            }

            int TextRendering.IPainterRegistry.MeasurerCount
            {
                get { return this._painters.MeasurerCount; }
            }


            /// <summary>
            /// Measurer registry members forward to the measurer list, so a MeasureScope created
            /// with this context as owner joins its measurer chain.
            /// </summary>
            TextRendering.IMeasurer TextRendering.IMeasurerRegistry.FindMeasurer(int id)
            {
                return this._measurers.FindMeasurer(id);
            }

            int TextRendering.IMeasurerRegistry.RegisterMeasurer(TextRendering.Stage order, TextRendering.IMeasurer measurer)
            {
                return this._measurers.RegisterMeasurer(order, measurer);
            }

            void TextRendering.IMeasurerRegistry.UnregisterMeasurer(int id)
            {
                this._measurers.UnregisterMeasurer(id);
            }

            int TextRendering.IMeasurerRegistry.MeasurerCount
            {
                get { return this._measurers.MeasurerCount; }
            }


            /// <summary>
            /// Paints through the head of the painter chain; if every painter has been unregistered
            /// it falls back to a new TextPainter.
            /// </summary>
            void TextRendering.IPainter.Paint(object context, System.Drawing.Rectangle bounds, object item, int level)
            {
                if (this._painters.MeasurerCount != 0)
                {
                    this._painters.Paint(context, bounds, item, level);
                    return;
                }
                new TextRendering.TextPainter().Paint(context, bounds, item, level);
            }

            /// <summary>
            /// Same pattern for measuring, falling back to a new TextMeasurer when the chain is
            /// empty.
            /// </summary>
            System.Drawing.Size TextRendering.IMeasurer.Measure(object context, object item)
            {
                if (this._measurers.MeasurerCount != 0)
                {
                    return this._measurers.Measure(context, item);
                }
                return new TextRendering.TextMeasurer().Measure(context, item);
            }

            /// <summary>
            /// The raw HDC from the wrapped DeviceContext, read by measurers and painters for their
            /// native calls.
            /// </summary>
            nint TextRendering.IDrawingTarget.DeviceContext
            {
                get { return this._deviceContext.Hdc; }
            }

            /// <summary>
            /// Setting it also selects the font into the device context; the object SelectObject
            /// returns is not kept here, so restoring the earlier font is up to the caller.
            /// </summary>
            public nint FontHandle
            {
                get { return this._fontHandle; }
                set
                {
                    this._fontHandle = value;
                    NativeGdi.SelectObject(this._deviceContext.Hdc, this._fontHandle);
                }
            }

            /// <summary>
            /// Setting it also sets the device context's text color, converted with
            /// ColorTranslator.ToWin32.
            /// </summary>
            public System.Drawing.Color TextColor
            {
                get { return this._textColor; }
                set
                {
                    this._textColor = value;
                    NativeGdi.SetTextColor(this._deviceContext.Hdc, System.Drawing.ColorTranslator.ToWin32(this._textColor));
                }
            }
        }


        /// <summary>
        /// Cuts text into TextSegments one at a time. Word segments depend on AvailableWidth when
        /// Context2.FitToWidth is set, so a segment parsed under one width can come out differently
        /// when parsed again under another; LayoutEngine relies on this when it drops cached
        /// segments and parses them again.
        /// </summary>
        internal class SegmentParser
        {
            /// <summary>
            /// Kept apart from Context2.HotkeyMode: this copy decides how SplitWord treats '&amp;'
            /// and is the mode SplitWord passes to ScriptNative.
            /// </summary>
            public System.Drawing.Text.HotkeyPrefix HotkeyMode;
            /// <summary>
            /// Width still free on the current line. LayoutEngine sets it at each line start and
            /// subtracts each placed run; SplitWord reads it and resets it to FullWidth when not
            /// even one element fits.
            /// </summary>
            public int AvailableWidth;
            /// <summary>
            /// Full width of a line, copied back into AvailableWidth when a single element exceeds
            /// the remaining space.
            /// </summary>
            public int FullWidth;
            /// <summary>
            /// Must be set before parsing, since SplitWord reads FitToWidth from it for every word.
            /// </summary>
            public TextRendering.Layout.RenderContext Context2;

            /// <summary>
            /// Enumerates segments by calling the parser repeatedly. In caching mode it remembers
            /// every segment produced, replays them after Reset and continues parsing where the
            /// cache ends; RemoveCached drops the newest ones so they are parsed again.
            /// </summary>
            internal class ParsedSegmentEnumerator : System.Collections.IEnumerator, System.IDisposable
            {
                TextRendering.Layout.SegmentParser _parser;

                ArabicTextElementList _text;
                object _current;
                int _position, _index;
                System.Collections.ArrayList _cache;
                /// <summary>
                /// Text position just past the last cached segment, where parsing resumes after the
                /// cache has been replayed.
                /// </summary>
                int _cachedEnd;

                public ParsedSegmentEnumerator(TextRendering.Layout.SegmentParser parser, ArabicTextElementList text, bool cache)
                {
                    this._parser = parser;
                    // A null text is replaced by ArabicTextElementList.Empty, so MoveNext always
                    // has a Count to compare against.
                    this._text = ((text == null) ? ArabicTextElementList.Empty : text);
                    if (cache)
                    {
                        this._cache = new System.Collections.ArrayList();
                    }
                    this.Reset();
                }

                /// <summary>
                /// Replays from the first cached segment; without a cache _cachedEnd stays 0, so
                /// the walk restarts at the beginning of the text.
                /// </summary>
                public void Reset()
                {
                    this._current = null;
                    this._index = 0;
                    this._position = this._cachedEnd;
                }

                /// <summary>
                /// Removes the newest count segments and moves both the resume position and the
                /// live position back by their lengths. Example: cached lengths 4, 1 and 3 ending
                /// at 8, RemoveCached(2) keeps one segment and resumes at 4. Asking for more than
                /// are cached throws ArgumentException.
                /// </summary>
                public void RemoveCached(int count)
                {
                    if (count > this._cache.Count)
                    {
                        throw new System.ArgumentException();
                    }
                    for (int i = 0; i < count; i++)
                    {
                        TextRendering.TextSegment segment = (TextRendering.TextSegment)this._cache[this._cache.Count - 1 - i];
                        this._cachedEnd -= segment.Range.Length;
                        this._position -= segment.Range.Length;
                    }
                    this._cache.RemoveRange(this._cache.Count - count, count);
                }

                public object Current
                {
                    get { return this._current; }
                }

                /// <summary>
                /// Returns the next segment, skipping any null result from the parser while text
                /// remains, and returns false at the end of the text.
                /// </summary>
                public bool MoveNext()
                {
                    this._current = null;
                    if (this._cache == null)
                    {
                        // Non-caching path: parses afresh every time and records nothing.
                        do
                        {
                            if (this._position >= this._text.Count)
                            {
                                return false;
                            }
                            int convertedLength = 0;
                            this._current = this._parser.Parse(this._text, this._position, out convertedLength);
                            this._position += convertedLength;
                        }
                        while (this._current == null);
                        return true;
                    }
                    // Replay step: segments already cached are returned in order without parsing.
                    if (this._index < this._cache.Count)
                    {
                        this._current = this._cache[this._index];
                        this._index++;
                        return true;
                    }
                    // Past the cache: parse new text, append the segment and move the resume point
                    // to its end.
                    do
                    {
                        if (this._position >= this._text.Count)
                        {
                            return false;
                        }
                        int convertedLength2 = 0;
                        this._current = this._parser.Parse(this._text, this._position, out convertedLength2);
                        this._position += convertedLength2;
                    }
                    while (this._current == null);
                    this._index++;
                    this._cache.Add(this._current);
                    this._cachedEnd = this._position;
                    return true;
                }

                /// <summary>
                /// Disposes every cached segment that implements IDisposable; the cache list itself
                /// is kept.
                /// </summary>
                public void Dispose()
                {
                    if (this._cache == null)
                    {
                        return;
                    }
                    for (int i = 0; i < this._cache.Count; i++)
                    {
                        if (this._cache[i] is System.IDisposable)
                        {
                            (this._cache[i] as System.IDisposable).Dispose();
                        }
                    }
                }
            }

            /// <summary>
            /// Returns a caching enumerator starting at position 0, which LayoutEngine needs for
            /// rewinding and parsing again.
            /// </summary>
            public System.Collections.IEnumerator Parse(ArabicTextElementList text)
            {
                return new TextRendering.Layout.SegmentParser.ParsedSegmentEnumerator(this, text, true);
            }

            /// <summary>
            /// Parses one segment at start and reports how many elements it covers. Text before the
            /// next tab, CR, LF or space becomes a word segment shortened by SplitWord; a separator
            /// at start becomes a Tab, LineBreak or Space segment.
            /// </summary>
            public object Parse(ArabicTextElementList text, int start, out int convertedLength)
            {
                // Position of the next tab, CR, LF or space at or after start, as reported by
                // FindNextMatch; a result below start is handled as no separator ahead.
                int next = text.FindNextMatch(new char[]
				{
					'\t',
					'\r',
					'\n',
					' '
				}, start);
                // No separator ahead: the word runs to the end of the text before SplitWord
                // shortens it. A first element of the IsWide class makes the segment a Container,
                // otherwise it is Text.
                if (next < start)
                {
                    convertedLength = text.Count - start;
                    bool wide = this.SplitWord(text, start, text.Count, ref convertedLength);
                    var segment = new TextRendering.TextSegment(new TextRendering.TextRange(start, convertedLength), wide ? TextRendering.SegmentKind.Container : TextRendering.SegmentKind.Text);
                    ClassifyDirection(ref segment, start, text, convertedLength);
                    return segment;
                }
                // Separator later in the text: the word ends at it, again subject to SplitWord.
                if (next > start)
                {
                    convertedLength = next - start;
                    bool wide2 = this.SplitWord(text, start, next, ref convertedLength);
                    var segment = new TextRendering.TextSegment(new TextRendering.TextRange(start, convertedLength), wide2 ? TextRendering.SegmentKind.Container : TextRendering.SegmentKind.Text);
                    ClassifyDirection(ref segment, start, text, convertedLength);
                    return segment;
                }
                // Separator at start: only the first character of that element is examined.
                switch (text[start][0])
                {
                    // Consecutive tabs merge into one Tab segment; three tabs give length 3, which
                    // MeasureElementsWithTabs turns into three tab advances.
                    case '\t':
                        next = start + 1;
                        while (next < text.Count && text[next][0] == '\t')
                        {
                            next++;
                        }
                        convertedLength = next - start;
                        return new TextRendering.TextSegment(new TextRendering.TextRange(start, convertedLength), TextRendering.SegmentKind.Tab);
                    // CR followed by LF forms one two-element LineBreak so the pair ends only one
                    // row; a lone CR or LF gives length 1.
                    case '\r':
                        if (start + 1 < text.Count && text[start + 1][0] == '\n')
                        {
                            convertedLength = 2;
                            return new TextRendering.TextSegment(new TextRendering.TextRange(start, convertedLength), TextRendering.SegmentKind.LineBreak);
                        }
                        convertedLength = 1;
                        return new TextRendering.TextSegment(new TextRendering.TextRange(start, convertedLength), TextRendering.SegmentKind.LineBreak);
                    case '\n':
                        convertedLength = 1;
                        return new TextRendering.TextSegment(new TextRendering.TextRange(start, convertedLength), TextRendering.SegmentKind.LineBreak);
                    // Consecutive spaces merge into one Space segment, which LayoutEngine treats
                    // as a single break opportunity.
                    case ' ':
                        next = start + 1;
                        while (next < text.Count && text[next][0] == ' ')
                        {
                            next++;
                        }
                        convertedLength = next - start;
                        return new TextRendering.TextSegment(new TextRendering.TextRange(start, convertedLength), TextRendering.SegmentKind.Space);
                    default:
                        convertedLength = 0;
                        return null;
                }
            }

            /// <summary>
            /// Sets Direction from the first significant character. 10, 11, 12, 13 and 20 mark the
            /// explicit bidi control characters; 1 is IsStrongRightToLeft, 0 is IsStrongLeftToRight or IsWide, and -1 is neither.
            /// Text that parses as a decimal gets 2, or 3 when preceded by IsArabic characters under
            /// one culture.
            /// </summary>
            void ClassifyDirection(ref TextRendering.TextSegment segment, int position, ArabicTextElementList text, int length)
            {
                // Only the first character of the first element is compared with the five explicit
                // marks U+202A to U+202E; a match sets the code and returns, so such a segment
                // never reaches the number test.
                if (text[position][0].Equals('\u202e'))
                {
                    segment.Direction = 11;
                    return;
                }
                if (text[position][0].Equals('\u202d'))
                {
                    segment.Direction = 10;
                    return;
                }
                if (text[position][0].Equals('\u202c'))
                {
                    segment.Direction = 20;
                    return;
                }
                if (text[position][0].Equals('\u202b'))
                {
                    segment.Direction = 13;
                    return;
                }
                if (text[position][0].Equals('\u202a'))
                {
                    segment.Direction = 12;
                    return;
                }
                // Leading '&' elements are skipped for the classification, but the walk stops at
                // the last element, so a segment made only of '&' is classified by its last one.
                int index = position;
                if (text[index][0].Equals('&'))
                {
                    segment.IsDoubleWidth = true;
                }
                while (index < position + length - 1 && text[index][0].Equals('&'))
                {
                    index++;
                }
                // The tests run one after another and later ones overwrite earlier ones, so a
                // character that IsWide ends with 0 whatever the strong-direction tests said.
                if (CharClassifier.IsStrongRightToLeft(text[index][0]))
                {
                    segment.Direction = 1;
                }
                if (CharClassifier.IsStrongLeftToRight(text[index][0]))
                {
                    segment.Direction = 0;
                }
                if (!CharClassifier.IsStrongLeftToRight(text[index][0]) && !CharClassifier.IsStrongRightToLeft(text[index][0]))
                {
                    segment.Direction = -1;
                }
                if (CharClassifier.IsWide(text[index][0]))
                {
                    segment.Direction = 0;
                }
                // The whole segment text is tried as a decimal with decimal.TryParse under the
                // current culture.
                string word = text.GetText(position, length);
                decimal number;
                if (decimal.TryParse(word, out number))
                {
                    segment.Direction = 2;
                    // Walks back from the element before the segment to the nearest non-whitespace
                    // element; running off the start of the text reaches i == -1, where the
                    // element after the segment is checked instead.
                    for (int i = position - 1; i >= -1; i--)
                    {
                        if (i == -1)
                        {
                            // atEnd becomes false when the element right after the segment starts
                            // with an IsArabic character; with no element after it, it stays true.
                            bool atEnd = true;
                            if (position + length <= text.Count - 1)
                            {
                                string following = text[position + length];
                                if (CharClassifier.IsArabic(following[0]))
                                {
                                    atEnd = false;
                                }
                            }
                            // At the start of the text, code 3 needs all three conditions: current
                            // culture LCID 1025, no IsArabic element right after the number, and a
                            // right-to-left Context2.
                            if (System.Threading.Thread.CurrentThread.CurrentCulture.LCID == 1025 & atEnd && this.Context2.RightToLeft)
                            {
                                segment.Direction = 3;
                                break;
                            }
                            break;
                        }
                        else
                        {
                            // The nearest non-whitespace element before the number decides: under
                            // LCID 1025 an IsArabic one sets code 3, anything else leaves 2.
                            string previous = text[i];
                            if (!char.IsWhiteSpace(previous[0]))
                            {
                                if (!CharClassifier.IsArabic(previous[0]) || System.Threading.Thread.CurrentThread.CurrentCulture.LCID != 1025)
                                {
                                    break;
                                }
                                segment.Direction = 3;
                                break;
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Shortens convertedLength in two ways. When FitToWidth is set, it binary-searches the
            /// longest prefix that fits AvailableWidth. It then cuts at the first change in
            /// character class or at punctuation. It returns whether the first character is of the
            /// IsWide class, which makes the segment a Container.
            /// </summary>
            bool SplitWord(ArabicTextElementList strings, int begin, int end, ref int convertedLength)
            {
                // Binary search state: low is the longest length known to fit and high the longest
                // not yet ruled out; high stays -1 until a measurement fails, and a first
                // measurement that fits ends the search at once.
                string word = string.Empty;
                if (this.Context2.FitToWidth)
                {
                    int low = 1;
                    int high = -1;
                    // Worked example without hotkeys, ten elements of which six fit: 10 fails, so
                    // high 9 and length 5; 5 fits, so low 5 and length 7; 7 fails, so high 6 and
                    // length 6; 6 fits, so low 6 and the next length, (6 + 1 + 6) / 2 = 6, equals
                    // low and the search stops at 6.
                    while (true)
                    {
                        word = strings.GetText(begin, convertedLength);
                        int width = 0;
                        // Measures through the context's measurer chain only when
                        // UseCustomMeasurer is set; otherwise ScriptNative measures on the host's
                        // device context with this parser's hotkey mode.
                        if (!this.Context2.UseCustomMeasurer)
                        {
                            width = ScriptNative.MeasureText(this.Context2.Host.Hdc, word, word.Length, this.HotkeyMode).Width;
                        }
                        else
                        {
                            width = ((TextRendering.IMeasurer)this.Context2).Measure(this.Context2, word).Width;
                        }
                        if (width > this.AvailableWidth)
                        {
                            // Even one element is too wide: keep exactly that element and reset
                            // AvailableWidth to FullWidth.
                            if (convertedLength <= 1)
                            {
                                this.AvailableWidth = this.FullWidth;
                                convertedLength = 1;
                                break;
                            }
                            if (this.HotkeyMode == HotkeyPrefix.None)
                            {
                                // First failure without hotkeys: the candidate is halved, rounding
                                // down.
                                if (high == -1)
                                {
                                    high = convertedLength - 1;
                                    low = 1;
                                    convertedLength /= 2;
                                    continue;
                                }
                                high = convertedLength - 1;
                                // Later failures try the midpoint above low; reaching low itself
                                // means nothing longer fits, so the loop stops with
                                // convertedLength equal to low, a length already known to fit.
                                convertedLength = (low + 1 + high) / 2;
                                if (convertedLength != low)
                                {
                                    continue;
                                }
                                break;
                            }
                            // With hotkeys, a two-element candidate starting with '&' is kept as
                            // is rather than parted from the character it prefixes.
                            if (convertedLength == 2 && strings[begin + convertedLength - 2][0].Equals('&'))
                            {
                                break;
                            }
                            // Hotkey variant of the same search; here the first halving rounds up.
                            if (high == -1)
                            {
                                high = convertedLength - 1;
                                low = 1;
                                convertedLength = (convertedLength + 1) / 2;
                            }
                            else
                            {
                                high = convertedLength - 1;
                                convertedLength = (low + 1 + high) / 2;
                            }
                            // A candidate ending on '&' is shortened by one, so a prefix character
                            // is not left at the end of a piece without the character it marks.
                            if (begin + convertedLength - 1 >= 0 && strings[begin + convertedLength - 1][0].Equals('&'))
                            {
                                convertedLength--;
                            }
                            // No room left above the fitting length: stop.
                            if (convertedLength <= low)
                            {
                                break;
                            }
                            continue;
                        }
                        // Fits: stop when no failure has been seen yet or the width is an exact
                        // match; otherwise raise low and try the midpoint toward high.
                        if (high == -1 || width == this.AvailableWidth)
                        {
                            break;
                        }
                        low = convertedLength;
                        convertedLength = (low + 1 + high) / 2;
                        if (convertedLength == low)
                        {
                            break;
                        }
                    }
                }
                // Second pass over the chosen span: the first element's IsWide,
                // IsStrongRightToLeft, IsDigit and IsSymbol results are the baseline, and the
                // segment is cut before an element that differs from them.
                int stop = convertedLength + begin;
                bool startWide = CharClassifier.IsWide(strings[begin][0]);
                bool startRtl = CharClassifier.IsStrongRightToLeft(strings[begin][0]);
                bool startClassD = CharClassifier.IsDigit(strings[begin][0]);
                bool startClassP = CharClassifier.IsSymbol(strings[begin][0]);
                bool startsWithPrefix = strings[begin][0].Equals('&');
                // Without hotkeys, zero-width joiners (U+200D) never cause a cut. Punctuation cuts
                // before itself when it is not first, and a span that begins with punctuation is
                // cut to that one element.
                if (this.HotkeyMode == HotkeyPrefix.None)
                {
                    for (int i = begin; i < stop; i++)
                    {
                        if (!strings[i][0].Equals('\u200d'))
                        {
                            if (char.IsPunctuation(strings[i][0]))
                            {
                                if (i > begin)
                                {
                                    convertedLength = i - begin;
                                    break;
                                }
                                if (i != begin)
                                {
                                    break;
                                }
                                convertedLength = 1;
                                break;
                            }
                            else if (CharClassifier.IsWide(strings[i][0]) != startWide || CharClassifier.IsStrongRightToLeft(strings[i][0]) != startRtl || CharClassifier.IsDigit(strings[i][0]) != startClassD || CharClassifier.IsSymbol(strings[i][0]) != startClassP)
                            {
                                // Example: if elements 0 to 2 share the baseline and element 3
                                // does not, the length becomes 3.
                                convertedLength = i - begin;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // With hotkeys, a segment starting with '&' begins in prefix mode: the class
                    // baseline is taken from the first element after the run of '&', and '&'
                    // causes no class cut while in that mode.
                    bool afterPrefix = false;
                    if (startsWithPrefix)
                    {
                        afterPrefix = true;
                    }
                    for (int i = begin; i < stop; i++)
                    {
                        if (!afterPrefix)
                        {
                            if (strings[i][0].Equals('\u200d'))
                            {
                                continue;
                            }
                            // Outside prefix mode an element continues the segment only when it
                            // matches the baseline and is not '&', so an '&' inside a word cuts
                            // before it.
                            if (CharClassifier.IsWide(strings[i][0]) == startWide && CharClassifier.IsStrongRightToLeft(strings[i][0]) == startRtl && CharClassifier.IsDigit(strings[i][0]) == startClassD && CharClassifier.IsSymbol(strings[i][0]) == startClassP && !strings[i][0].Equals('&'))
                            {
                                continue;
                            }
                            convertedLength = i - begin;
                            break;
                        }
                        else
                        {
                            if (!strings[i][0].Equals('&'))
                            {
                                startWide = CharClassifier.IsWide(strings[i][0]);
                                startRtl = CharClassifier.IsStrongRightToLeft(strings[i][0]);
                                startClassD = CharClassifier.IsDigit(strings[i][0]);
                                startClassP = CharClassifier.IsSymbol(strings[i][0]);
                                afterPrefix = false;
                            }
                            else
                            {
                                // Inside a leading run of '&' followed by another character within
                                // the span, the cut falls after the largest even number of '&':
                                // "&&&x" yields "&&" and "&&&&x" yields "&&&&". A lone "&" stays
                                // with the word that follows it.
                                if (i + 2 >= stop)
                                {
                                    continue;
                                }
                                if (!strings[i + 1][0].Equals('&'))
                                {
                                    continue;
                                }
                                if (strings[i + 2][0].Equals('&'))
                                {
                                    continue;
                                }
                                if ((i - begin + 1) % 2 == 0)
                                {
                                    convertedLength = i - begin + 1;
                                    break;
                                }
                                convertedLength = i - begin + 2;
                                break;
                            }
                        }
                    }
                }
                // The result reflects only the first element, even when the class pass shortened
                // the span.
                return startWide;
            }
        }

        /// <summary>
        /// Decides which word segments LayoutEngine may break inside. The default allows Container
        /// segments always and any segment when force is true.
        /// </summary>
        internal class SplitPolicy
        {
            public virtual bool ShouldSplit(TextRendering.TextSegment segment, bool force)
            {
                return segment.Kind == TextRendering.SegmentKind.Container || force;
            }
        }

        /// <summary>
        /// Walks parsed segments in order while keeping a RenderContext's painter chain in step
        /// with attachments: entering an attachment's range registers its painter and passing the
        /// range end releases it. It also exposes each segment's pieces, cut at those boundaries,
        /// through Expand.
        /// </summary>
        internal class TextReader : TextRendering.IExtendedTreeEnumerator
        {
            /// <summary>
            /// Pending releases sorted by text position; each is released once reading reaches or
            /// passes its position.
            /// </summary>
            System.Collections.ArrayList _repealingActions = new System.Collections.ArrayList();

            public TextRendering.Layout.SegmentParser Parser;

            protected object Context
            {
                get { return this._context; }
            }

            object _context;
            protected IEnumerator _segments;
            protected IEnumerator _attachments;

            int _currentIndex = -1;

            /// <summary>
            /// Bumped by Reset and MoveNext; a SubSegements created earlier throws once the numbers
            /// differ. LayoutEngine saves and restores it around its look-ahead.
            /// </summary>
            internal int _version = 0;
            /// <summary>
            /// Whether _attachments.Current is an attachment still to be processed.
            /// </summary>
            bool _hasAttachments = false;

            /// <summary>
            /// The current TextSegment, or null before the first MoveNext and after the end.
            /// </summary>
            object _segment;
            TextRendering.IExtendedTreeEnumerator _subSegments;
            /// <summary>
            /// Running total of segment lengths since the last Reset.
            /// </summary>
            int _processedSegmentLength;

            /// <summary>
            /// Pairs a release with the text position at which it becomes due.
            /// </summary>
            class RepealingAction
            {
                public int Position;

                public TextRendering.IReleasable Doing;

                public RepealingAction(int position, TextRendering.IReleasable doing)
                {
                    this.Position = position;
                    this.Doing = doing;
                }
            }

            /// <summary>
            /// Primes the attachment enumerator so _hasAttachments tells whether a first attachment
            /// exists; the segment enumerator is left before its first item.
            /// </summary>
            public TextReader(object context, System.Collections.IEnumerator segments, System.Collections.IEnumerator attachments)
            {
                this._context = context;
                this._segments = segments;
                this._attachments = attachments;
                this._hasAttachments = (this._attachments != null) && this._attachments.MoveNext();
            }

            public virtual object Current
            {
                get { return this._segment; }
            }

            /// <summary>
            /// Replacing the segment source resets the whole reader, which also releases any
            /// registered painters.
            /// </summary>
            internal IEnumerator Segments
            {
                get { return this._segments; }
                set
                {
                    this._segments = value;
                    this.Reset();
                }
            }

            /// <summary>
            /// Rewinds both enumerators, releases every pending painter by repealing up to
            /// int.MaxValue, and bumps the version so outstanding piece enumerators become invalid.
            /// </summary>
            public virtual void Reset()
            {
                this._segments.Reset();
                if (this._attachments != null)
                {
                    this._attachments.Reset();
                    this._hasAttachments = this._attachments.MoveNext();
                }
                this._segment = null;
                this._subSegments = null;
                this.Repeal(int.MaxValue);
                this._processedSegmentLength = 0;
                ++this._version;
                this._currentIndex = -1;
            }

            /// <summary>
            /// Returns the piece enumerator created by the last MoveNext; null before the first
            /// segment and after the end.
            /// </summary>
            public TextRendering.IExtendedTreeEnumerator Expand()
            {
                return this._subSegments;
            }

            /// <summary>
            /// Inserts before the first action with a larger position, keeping equal positions in
            /// arrival order.
            /// </summary>
            protected void AddRepealingAction(int position, TextRendering.IReleasable doing)
            {
                for (int i = 0; i < this._repealingActions.Count; i++)
                {
                    var action = this._repealingActions[i] as TextRendering.Layout.TextReader.RepealingAction;
                    if (action.Position > position)
                    {
                        this._repealingActions.Insert(i, new TextRendering.Layout.TextReader.RepealingAction(position, doing));
                        return;
                    }
                }
                this._repealingActions.Add(new TextRendering.Layout.TextReader.RepealingAction(position, doing));
            }

            /// <summary>
            /// Position of the earliest pending release, or -1 when none is pending; SubSegements
            /// ends a piece there.
            /// </summary>
            protected int FirstRepealingPosition
            {
                get
                {
                    if (this._repealingActions.Count != 0)
                    {
                        var action = this._repealingActions[0] as TextRendering.Layout.TextReader.RepealingAction;
                        return action.Position;
                    }
                    return -1;
                }
            }

            /// <summary>
            /// Releases, in position order, every action whose position is not greater than
            /// position, then removes them. Example: actions at 8 and 12 with Repeal(10) release
            /// only the one at 8.
            /// </summary>
            protected void Repeal(int position)
            {
                int i = 0;
                for (; i < this._repealingActions.Count; i++)
                {
                    var action = this._repealingActions[i] as TextRendering.Layout.TextReader.RepealingAction;
                    if (action.Position > position)
                    {
                        break;
                    }
                    action.Doing.Release();
                }
                this._repealingActions.RemoveRange(0, i);
            }

            /// <summary>
            /// Repeals releases due at position, then walks attachments from the current one: it
            /// stops at the first one starting after position, leaving it pending, and each earlier
            /// one still covering position gets a painter from its factory with a release due at
            /// its end. Attachments already ended at position create nothing.
            /// </summary>
            protected bool UpdateContext(int position)
            {
                this.Repeal(position);
                if (!this._hasAttachments)
                {
                    return false;
                }
                // Cleared first, so running off the end of the attachments leaves it false.
                this._hasAttachments = false;
                do
                {
                    if (this._attachments.Current is TextRendering.Attachment)
                    {
                        TextRendering.Attachment attachment = this._attachments.Current as TextRendering.Attachment;
                        if (attachment.Range.Start > position)
                        {
                            this._hasAttachments = true;
                            return false;
                        }
                        if (attachment.Factory != null)
                        {
                            TextRendering.PainterFactory factory = attachment.Factory;
                            if (attachment.Range.Start + attachment.Range.Length > position)
                            {
                                this.AddRepealingAction(attachment.Range.Start + attachment.Range.Length, factory.CreatePainter(this._context));
                            }
                        }
                    }
                }
                while (this._attachments.MoveNext());
                return false;
            }

            /// <summary>
            /// Moves to the next TextSegment, skipping other items, and prepares its piece
            /// enumerator and attachment state. The version bump invalidates the piece enumerator
            /// of the previous segment.
            /// </summary>
            public virtual bool MoveNext()
            {
                ++this._version;
                this._segment = null;
                this._subSegments = null;
                while (this._segments.MoveNext())
                {
                    if (this._segments.Current is TextRendering.PainterFactory && this.Current is TextRendering.TextSegment)
                    {
                        var segment = this.Current as TextRendering.TextSegment;
                        var factory = this._segments.Current as TextRendering.PainterFactory;
                        this.AddRepealingAction(segment.Range.Start + segment.Range.Length, factory.CreatePainter(this._context));
                    }
                    if (this._segments.Current is TextRendering.TextSegment)
                    {
                        this._currentIndex++;
                        this._segment = this._segments.Current;
                        // Each segment gets a fresh piece enumerator tied to the version set on
                        // entry.
                        this._subSegments = new TextRendering.Layout.TextReader.SubSegements(this);
                        this._processedSegmentLength += (this._segment as TextRendering.TextSegment).Range.Length;
                        // Requires _attachments to be an AttachmentList: places its cursor on the
                        // first attachment lying within this segment's window, or clears
                        // _hasAttachments when none does.
                        this._hasAttachments = ((TextRendering.AttachmentList)this._attachments).SeekWithin((this._segment as TextRendering.TextSegment).Range.Start, (this._segment as TextRendering.TextSegment).Range.Length);
                        // Applies attachments that start at the segment's first position before
                        // any piece is read.
                        this.UpdateContext((this._segment as TextRendering.TextSegment).Range.Start);
                        return true;
                    }
                }
                // int.MaxValue marks the end, so MoveTo with any index resets before stepping.
                this._currentIndex = int.MaxValue;
                return false;
            }

            public int CurrentIndex
            {
                get { return this._currentIndex; }
            }


            /// <summary>
            /// Moves to the segment with this index. It resets and replays from the start when the
            /// target is behind, or when it is the current segment but its pieces have started to
            /// be read; then it steps forward. Returns whether it landed exactly on index.
            /// </summary>
            public virtual bool MoveTo(int index)
            {
                if ((this.CurrentIndex > index) || (this.CurrentIndex == index && this._subSegments != null && (this._subSegments as TextRendering.Layout.TextReader.SubSegements).CurrentIndex != -1))
                {
                    this.Reset();
                }
                if (this.CurrentIndex < index)
                {
                    while (this.MoveNext() && this.CurrentIndex < index)
                    {
                    }
                }
                return this.CurrentIndex == index;
            }

            /// <summary>
            /// Pieces of the reader's current segment, cut wherever an attachment begins or a
            /// pending release falls, so each piece paints under one set of registered painters.
            /// </summary>
            class SubSegements : TextRendering.IExtendedTreeEnumerator
            {
                TextReader _owner;

                int _version;
                int _offset = 0;
                int _length = -1;
                object _insertedObject = null;
                int _currentIndex = -1;

                public SubSegements(TextReader owner)
                {
                    this._owner = owner;
                    this._version = this._owner._version;
                }

                /// <summary>
                /// Throws InvalidOperationException once the reader has moved or been reset since
                /// this enumerator was created.
                /// </summary>
                void CheckVersion()
                {
                    if (this._version != this._owner._version)
                    {
                        throw new System.InvalidOperationException(FarPoint.Win.FpWinResource.ResourceManager.GetString("FpWin.InvalidEnumerator"));
                    }
                }

                public TextRendering.IExtendedTreeEnumerator Expand()
                {
                    this.CheckVersion();
                    return null;
                }

                /// <summary>
                /// Pieces cannot be replayed; the reader must be moved to its segment again to get
                /// a new enumerator.
                /// </summary>
                public void Reset()
                {
                    this.CheckVersion();
                    throw new System.NotSupportedException();
                }

                /// <summary>
                /// Builds a new TextSegment on each read, offset into the parent segment with the
                /// same Kind; Direction and IsDoubleWidth take their defaults, and
                /// LayoutPainter.PaintRun copies them from the run before painting.
                /// </summary>
                public object Current
                {
                    get
                    {
                        this.CheckVersion();
                        if (this._insertedObject != null)
                        {
                            return this._insertedObject;
                        }
                        if (this._length == -1)
                        {
                            return null;
                        }
                        var segment = this._owner._segment as TextRendering.TextSegment;
                        return new TextRendering.TextSegment(new TextRendering.TextRange(segment.Range.Start + this._offset, this._length), segment.Kind);
                    }
                }

                /// <summary>
                /// Example: a segment at 10 of length 6 with one attachment at 13 of length 3 gives
                /// pieces 10 to 12 and 13 to 15. The first piece ends at the attachment start;
                /// moving to the second registers the attachment's painter with a release due at
                /// 16, which the final call triggers when it finds the segment used up.
                /// </summary>
                public bool MoveNext()
                {
                    this.CheckVersion();
                    var segment = this._owner._segment as TextRendering.TextSegment;
                    // Already finished: repeal releases due at the segment end and report no more
                    // pieces.
                    if (this._offset >= segment.Range.Length)
                    {
                        this._owner.Repeal(segment.Range.Start + segment.Range.Length);
                        return false;
                    }
                    if (this._insertedObject != null)
                    {
                        this._insertedObject = null;
                    }
                    // Advance past the piece just returned; using the segment up repeals releases
                    // due at the new end.
                    if (this._length != -1)
                    {
                        this._offset += this._length;
                        if (this._offset >= segment.Range.Length)
                        {
                            this._length = -1;
                            this._owner.Repeal(segment.Range.Start + this._offset);
                            return false;
                        }
                    }
                    if (this._owner.UpdateContext(segment.Range.Start + this._offset))
                    {
                        this._insertedObject = (this._owner._attachments.Current as TextRendering.Attachment).Factory;
                        this._owner._hasAttachments = this._owner._attachments.MoveNext();
                        this._length = 0;
                        this._currentIndex++;
                        return true;
                    }
                    // A piece ends at the segment end, the earliest pending release or the next
                    // attachment start, whichever comes first.
                    var end = segment.Range.Start + segment.Range.Length;
                    if (this._owner.FirstRepealingPosition != -1 && end > this._owner.FirstRepealingPosition)
                    {
                        end = this._owner.FirstRepealingPosition;
                    }
                    if (this._owner._hasAttachments && this._owner._attachments.Current is TextRendering.Attachment)
                    {
                        var attachment = this._owner._attachments.Current as TextRendering.Attachment;
                        if (end > attachment.Range.Start)
                        {
                            end = attachment.Range.Start;
                        }
                    }
                    // Length of the piece from the current offset up to that end.
                    this._length = end - segment.Range.Start - this._offset;
                    this._currentIndex++;
                    return true;
                }

                public bool MovePrevious()
                {
                    return this._currentIndex > 0 && this.MoveTo(this._currentIndex - 1);
                }


                public int CurrentIndex
                {
                    get { return this._currentIndex; }
                }


                /// <summary>
                /// Moves forward only, so a target below the current index returns false.
                /// </summary>
                public bool MoveTo(int index)
                {
                    this.CheckVersion();
                    while (this._currentIndex < index)
                    {
                        if (!this.MoveNext())
                        {
                            break;
                        }
                    }
                    return this._currentIndex == index;
                }
            }
        }


        /// <summary>
        /// Measures TextSegments by looking up their text in Source and measuring it through the
        /// context when the context is an IMeasurer, otherwise with a new TextMeasurer. Items that
        /// are not segments are measured the same way as plain objects.
        /// </summary>
        internal class SegmentMeasurer : TextRendering.IMeasurer
        {
            protected ArabicTextElementList Source;

            public SegmentMeasurer(ArabicTextElementList source)
            {
                this.Source = source;
            }

            public virtual Size Measure(object context, object item)
            {
                if (item is TextRendering.TextSegment)
                {
                    var segment = item as TextRendering.TextSegment;
                    TextRendering.SegmentKind kind = segment.Kind;
                    switch (kind)
                    {
                        // Suspended segments cannot be measured and throw NotSupportedException.
                        case TextRendering.SegmentKind.Suspended:
                            throw new System.NotSupportedException(FarPoint.Win.FpWinResource.ResourceManager.GetString("FpWin.UnmeasurableSuspensiveSegment"));
                        case TextRendering.SegmentKind.Space:
                        case TextRendering.SegmentKind.Text:
                        case TextRendering.SegmentKind.Container:
                            if (context is TextRendering.IMeasurer)
                            {
                                return (context as TextRendering.IMeasurer).Measure(context, this.Source.GetText(segment.Range.Start, segment.Range.Length));
                            }
                            return new TextRendering.TextMeasurer().Measure(context, this.Source.GetText(segment.Range.Start, segment.Range.Length));
                        // A tab's width depends on where it starts, which this Measure has no
                        // parameter for, so it throws; LayoutEngine measures tab segments with
                        // TabStopMeasurer instead.
                        case TextRendering.SegmentKind.Tab:
                            throw new System.NotSupportedException(FarPoint.Win.FpWinResource.ResourceManager.GetString("FpWin.NotEnoughInformation"));
                        // Kinds that take no horizontal space measure as empty.
                        case TextRendering.SegmentKind.Control:
                        case TextRendering.SegmentKind.LineBreak:
                        case TextRendering.SegmentKind.Mark:
                        case TextRendering.SegmentKind.Gap:
                            return Size.Empty;
                    }
                }
                else
                {
                    if (context is TextRendering.IMeasurer)
                    {
                        return (context as TextRendering.IMeasurer).Measure(context, item);
                    }
                    if (item != null)
                    {
                        return new TextRendering.TextMeasurer().Measure(context, item.ToString());
                    }
                }
                return Size.Empty;
            }
        }


        /// <summary>
        /// Paints TextSegments by looking up their text and handing the string to the context's
        /// painter chain, so registered painters such as the underlining one act on it. Only
        /// Suspended, Space, Text and Container kinds produce output; other segment kinds are
        /// skipped.
        /// </summary>
        internal class SegmentPainter : TextRendering.IPainter
        {
            ArabicTextElementList _text;

            /// <summary>
            /// When true, Direction-3 segments get a right-to-left mark before every character
            /// instead of one before the whole text.
            /// </summary>
            bool _perCharacter;

            public SegmentPainter(ArabicTextElementList text, bool perCharacter)
            {
                this._text = text;
                this._perCharacter = perCharacter;
            }

            public void Paint(object context, System.Drawing.Rectangle bounds, object item, int level)
            {
                if (item is TextRendering.TextSegment)
                {
                    var segment = item as TextRendering.TextSegment;
                    string value = string.Empty;
                    // Direction 3, which ClassifyDirection gives to numbers next to IsArabic text
                    // under LCID 1025, gets U+200F right-to-left marks. Example: "12" with
                    // perCharacter set becomes mark, 1, mark, 2.
                    if (segment.Direction == 3)
                    {
                        if (this._perCharacter)
                        {
                            for (int i = segment.Range.Start, length = segment.Range.Length + i; i < length; i++)
                            {
                                value += "\u200f" + this._text.GetText(i, 1);
                            }
                        }
                        else
                        {
                            value = "\u200f" + this._text.GetText(segment.Range.Start, segment.Range.Length);
                        }
                    }
                    else
                    {
                        value = this._text.GetText(segment.Range.Start, segment.Range.Length);
                    }
                    TextRendering.SegmentKind kind = segment.Kind;
                    if (kind == TextRendering.SegmentKind.Suspended || kind == TextRendering.SegmentKind.Space || kind == TextRendering.SegmentKind.Text || kind == TextRendering.SegmentKind.Container)
                    {
                        if (context is TextRendering.IPainter)
                        {
                            (context as TextRendering.IPainter).Paint(context, bounds, value, level);
                            return;
                        }
                        new TextRendering.TextPainter().Paint(context, bounds, value, level);
                    }
                    return;
                }
                // Items that are not segments go to the context's painter unchanged, or to a new
                // TextPainter as a string.
                if (context is TextRendering.IPainter)
                {
                    (context as TextRendering.IPainter).Paint(context, bounds, item, level);
                    return;
                }
                if (item != null)
                {
                    new TextRendering.TextPainter().Paint(context, bounds, item.ToString(), level);
                }
            }
        }


        /// <summary>
        /// Measures a string element by element, caching one native extent per distinct element
        /// text. Entries are keyed by the element text alone and never cleared, so an extent cached
        /// under one selected font is reused under any later one.
        /// </summary>
        internal class CachedMeasurer : TextRendering.IMeasurer
        {
            System.Collections.Generic.Dictionary<string, NativeGdi.NativeSize> _cache = new System.Collections.Generic.Dictionary<string, NativeGdi.NativeSize>();

            public Size Measure(object context, object item)
            {
                if (item == null)
                {
                    return Size.Empty;
                }
                var text = new ArabicTextElementList(item.ToString());
                if (context is TextRendering.IDrawingTarget)
                {
                    System.Drawing.Size result = System.Drawing.Size.Empty;
                    for (int i = 0; i < text.Count; i++)
                    {
                        char c = text[i][0];
                        if (char.GetUnicodeCategory(c) != System.Globalization.UnicodeCategory.Control)
                        {
                            // Counted unless the context is a RenderContext whose HotkeyMode is
                            // Show or Hide and the element starts with '&'; control characters are
                            // skipped before this test.
                            if (!(context is TextRendering.Layout.RenderContext) || (((TextRendering.Layout.RenderContext)context).HotkeyMode != HotkeyPrefix.Show && ((TextRendering.Layout.RenderContext)context).HotkeyMode != HotkeyPrefix.Hide || !c.Equals('&')))
                            {
                                NativeGdi.NativeSize extent = default(NativeGdi.NativeSize);
                                var character = text.GetText(i, 1);
                                var count = 1;
                                // GetTextExtentPoint32 runs only on a cache miss, and its result
                                // is stored under the element's text.
                                if (!this._cache.TryGetValue(character, out extent))
                                {
                                    NativeGdi.GetTextExtentPoint32((context as TextRendering.IDrawingTarget).DeviceContext, character, count, ref extent);
                                    this._cache.Add(character, extent);
                                }
                                var width = extent.Height;
                                int height = extent.Width;
                                // result.Width accumulates across elements while result.Height
                                // keeps the largest value seen.
                                result.Width += width;
                                if (result.Height < height)
                                {
                                    result.Height = height;
                                }
                            }
                        }
                    }
                    return result;
                }
                return System.Drawing.Size.Empty;
            }
        }


        /// <summary>
        /// Draws a string one element at a time with TextOut, underlining the element after an
        /// '&amp;' when the RenderContext's HotkeyMode is Show and dropping '&amp;' when it is
        /// Hide. Drawing starts at bounds.Left with y at bounds.Top + bounds.Height, and x moves on
        /// by one fixed advance per drawn element.
        /// </summary>
        internal class MnemonicPainter : TextRendering.IPainter
        {
            /// <summary>
            /// Set by an '&amp;' under Show and consumed by the next element, which is drawn in an
            /// underlined copy of the current font.
            /// </summary>
            bool _underlineNext;

            public void Paint(object context, System.Drawing.Rectangle bounds, object item, int level)
            {
                if (item == null)
                {
                    return;
                }
                var text = new ArabicTextElementList(item.ToString());
                // A new ArabicTextElementList is never the shared Empty instance, so this check does not
                // return.
                if (text == null || object.ReferenceEquals(text, ArabicTextElementList.Empty))
                {
                    return;
                }
                if (context is TextRendering.IDrawingTarget)
                {
                    NativeGdi.NativeTextMetrics metrics = default(NativeGdi.NativeTextMetrics);
                    NativeGdi.GetTextMetrics((context as TextRendering.IDrawingTarget).DeviceContext, ref metrics);
                    // One advance, read from the text metrics once, is used for every element.
                    int advance = metrics.Height;
                    int x = bounds.Left;
                    int y = bounds.Top + bounds.Height;
                    this._underlineNext = false;
                    // Object currently selected on the device context for kind 6; its LOGFONT is
                    // copied to build the underline font, and it is selected back after each
                    // underlined element.
                    nint originalFont = NativeGdi.GetCurrentObject((context as TextRendering.IDrawingTarget).DeviceContext, 6u);
                    int i = 0;
                    while (i < text.Count)
                    {
                        var character = text[i];
                        bool fontChanged = false;
                        nint underlineFont = System.IntPtr.Zero;
                        // The underline font is built fresh for each marked element from the font
                        // selected at the start.
                        if (this._underlineNext)
                        {
                            NativeGdi.NativeLogFont logFont = default(NativeGdi.NativeLogFont);
                            NativeGdi.GetObject(originalFont, System.Runtime.InteropServices.Marshal.SizeOf(typeof(NativeGdi.NativeLogFont)), ref logFont);
                            logFont.Underline = 1;
                            underlineFont = NativeGdi.CreateFontIndirect(ref logFont);
                            NativeGdi.SelectObject((context as TextRendering.IDrawingTarget).DeviceContext, underlineFont);
                            fontChanged = true;
                        }
                        // Under Show an '&' marks the next element and is not drawn; under Hide it
                        // is dropped. In any other mode of a RenderContext the '&' is drawn like
                        // other text.
                        if (character[0].Equals('&') && context is TextRendering.Layout.RenderContext)
                        {
                            if (((TextRendering.Layout.RenderContext)context).HotkeyMode == HotkeyPrefix.Show)
                            {
                                this._underlineNext = true;
                                i++;
                                if (fontChanged)
                                {
                                    NativeGdi.SelectObject((context as TextRendering.IDrawingTarget).DeviceContext, originalFont);
                                    NativeGdi.DeleteObject(underlineFont);
                                }
                                continue;
                            }
                            if (((TextRendering.Layout.RenderContext)context).HotkeyMode == HotkeyPrefix.Hide)
                            {
                                this._underlineNext = false;
                                i++;
                                continue;
                            }
                        }
                        else
                        {
                            this._underlineNext = false;
                        }
                        string output = string.Empty;
                        // A right-to-left mark is drawn joined with the next character when that
                        // character is IsSymbol, or else replaced by it. Both characters are consumed.
                        if (character.Equals("\u200f") && i + 1 < text.Count)
                        {
                            var next = text[i + 1];
                            if (CharClassifier.IsSymbol(next[0]))
                            {
                                output = text[i] + next;
                            }
                            else
                            {
                                output = next;
                            }
                            i++;
                        }
                        else
                        {
                            output = text[i];
                        }
                        char first = output[0];
                        // Elements whose first character is a control character are skipped
                        // without advancing x, except the right-to-left mark, which is drawn.
                        if (first.Equals('\u200f') || char.GetUnicodeCategory(first) != System.Globalization.UnicodeCategory.Control)
                        {
                            NativeGdi.TextOut((context as TextRendering.IDrawingTarget).DeviceContext, x, y, output, output.Length);
                            x += advance;
                        }
                        i++;
                        // The underline font is restored and freed on each character. A "&" that
                        // skips this through continue frees it before continuing.
                        if (fontChanged)
                        {
                            NativeGdi.SelectObject((context as TextRendering.IDrawingTarget).DeviceContext, originalFont);
                            NativeGdi.DeleteObject(underlineFont);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Creates the layout objects LayoutState fills in; LayoutFactory sizes each one from tab
        /// settings and per-row styles.
        /// </summary>
        internal interface ILayoutFactory
        {
            TextRendering.Layout.LayoutResult CreateBlock();

            TextRendering.Layout.RowLayout CreateRow(int row);

            TextRendering.Layout.CellLayout CreateCell(int row, int cell);

            TextRendering.Layout.RunLayout CreateRun();
        }


        /// <summary>
        /// Whole layout: Rows hold the geometry and Runs every run in order, including a LineBreak
        /// run appended at the end of each row by LayoutState.EndRow.
        /// </summary>
        internal class LayoutResult
        {
            /// <summary>
            /// Content box inside Margins, with its origin at the margins. Example: Extent 200 by
            /// 100 with margins of 5 on every side gives (5, 5, 190, 90).
            /// </summary>
            public System.Drawing.Rectangle Bounds
            {
                get
                {
                    return new System.Drawing.Rectangle(this.Margins.Left, this.Margins.Top, this.Extent.Width - this.Margins.Left - this.Margins.Right, this.Extent.Height - this.Margins.Top - this.Margins.Bottom);
                }
            }

            /// <summary>
            /// Gives the rows their locations in reverse: the first row takes the last row's
            /// location, the second the one before it, and so on. Extents are not changed.
            /// </summary>
            public void ArrangeItems()
            {
                System.Collections.Stack stack = new System.Collections.Stack();
                foreach (TextRendering.Layout.RowLayout row in this.Rows)
                {
                    stack.Push(new System.Drawing.Rectangle(row.Location, row.Extent));
                }
                foreach (TextRendering.Layout.RowLayout row2 in this.Rows)
                {
                    System.Drawing.Rectangle rectangle = (System.Drawing.Rectangle)stack.Pop();
                    row2.Location = rectangle.Location;
                }
            }

            public System.Drawing.Size Extent = System.Drawing.Size.Empty;

            public Margins Margins = Margins.Empty;

            public TextRendering.Layout.RunLayout[] Runs = new TextRendering.Layout.RunLayout[0];

            public TextRendering.Layout.RowLayout[] Rows = new TextRendering.Layout.RowLayout[0];
        }


        /// <summary>
        /// Modes used by BlockPainter. Distributed spreads a cell's spare width over its gaps
        /// except on a row's last cell; Center spreads it too, or centers when there are no gaps;
        /// Justified also adds two extra gaps, one placed before the first item. As LineAlign they
        /// spread spare height between lines.
        /// </summary>
        internal enum TextJustify
        {
            Default = 0,
            Distributed = 1,
            Center = 2,
            Justified = 3
        }


        /// <summary>
        /// One paragraph: its cells are the wrapped lines, stacked vertically, and Range spans its
        /// runs from the first cell's start through the LineBreak run that closes it.
        /// </summary>
        internal class RowLayout
        {
            public System.Drawing.Rectangle Bounds
            {
                get
                {
                    return new System.Drawing.Rectangle(this.Margins.Left, this.Margins.Top, this.Extent.Width - this.Margins.Left - this.Margins.Right, this.Extent.Height - this.Margins.Top - this.Margins.Bottom);
                }
            }

            /// <summary>
            /// Stacks cells from the last one up: the last cell is placed at 0 and each earlier
            /// cell below the heights of the cells after it. Example with heights 10, 20 and 30:
            /// locations come out 50, 30 and 0.
            /// </summary>
            public void ArrangeCells()
            {
                System.Collections.Stack stack = new System.Collections.Stack();
                System.Drawing.Point point = default(System.Drawing.Point);
                foreach (TextRendering.Layout.CellLayout cell in this.Cells)
                {
                    stack.Push(cell.Extent);
                }
                for (int i = this.Cells.Length - 1; i >= 0; i--)
                {
                    this.Cells[i].Location = point;
                    System.Drawing.Size size = (System.Drawing.Size)stack.Pop();
                    point.Y += size.Height;
                }
            }

            public System.Drawing.Point Location = System.Drawing.Point.Empty;

            public System.Drawing.Size Extent = System.Drawing.Size.Empty;

            public Margins Margins = Margins.Empty;

            public TextRendering.TextRange Range = TextRendering.TextRange.Empty;

            public TextRendering.Layout.CellLayout[] Cells = new TextRendering.Layout.CellLayout[0];
        }


        /// <summary>
        /// One wrapped line. Range indexes LayoutResult.Runs; StartBreak, when set, describes the
        /// tail of a run split from the previous line, and EndBreak the head of a run continued on
        /// the next.
        /// </summary>
        internal class CellLayout
        {
            public TextRendering.Layout.BreakPoint StartBreak;

            public TextRendering.Layout.BreakPoint EndBreak;

            public TextRendering.TextRange Range;

            public System.Drawing.Rectangle Bounds
            {
                get
                {
                    return new System.Drawing.Rectangle(this.Margins.Left, this.Margins.Top, this.Extent.Width - this.Margins.Left - this.Margins.Right, this.Extent.Height - this.Margins.Top - this.Margins.Bottom);
                }
            }

            public System.Drawing.Point Location = System.Drawing.Point.Empty;

            public System.Drawing.Size Extent = System.Drawing.Size.Empty;

            public Margins Margins = Margins.Empty;
        }


        /// <summary>
        /// A position inside a split run. RowIndex holds the index of that run in
        /// LayoutResult.Runs, ItemIndex an element within it, and ElementIndex a character offset
        /// within that element, with -1 for the element's edge. Location and Extent box the partial
        /// text, and Tag holds the justification width BlockPainter added to it.
        /// </summary>
        internal class BreakPoint
        {
            public int Tag;

            public int ElementIndex = -1;

            public int ItemIndex = -1;

            public System.Drawing.Point Location = System.Drawing.Point.Empty;

            public System.Drawing.Size Extent = System.Drawing.Size.Empty;

            public int RowIndex = -1;
        }


        /// <summary>
        /// A measured segment placed on a line. Elements hold its pieces, Level the bidi level
        /// assigned by BuildLayout, and Direction the segment's direction code.
        /// </summary>
        internal class RunLayout
        {
            public TextRendering.SegmentKind Kind;

            public bool IsDoubleWidth;

            public System.Drawing.Point Location = System.Drawing.Point.Empty;

            public System.Drawing.Size Extent = System.Drawing.Size.Empty;

            public TextRendering.Layout.ElementLayout[] Elements = new TextRendering.Layout.ElementLayout[0];

            /// <summary>
            /// Starts at -1; BuildLayout adds 10000 or 20000 to it inside U+202D or U+202E
            /// embeddings.
            /// </summary>
            public int Level = -1;

            public int Direction = -1;
        }


        /// <summary>
        /// One measured piece of a run. CharCount is its length in text elements and Offset the
        /// extra width justification spread into it, which PaintSpread divides among its
        /// characters.
        /// </summary>
        internal class ElementLayout
        {
            public int CharCount;

            public int Offset;

            public System.Drawing.Point Location = System.Drawing.Point.Empty;

            public System.Drawing.Size Extent = System.Drawing.Size.Empty;
        }


        /// <summary>
        /// Initial line offset and repeating tab-stop widths, a single stop of 20 by default.
        /// </summary>
        internal class TabSettings
        {
            public int Offset;

            public int[] TabStops = new int[]
			{
				20
			};

            public TabSettings(int offset)
            {
                this.Offset = offset;
            }
        }


        /// <summary>
        /// Builds layout objects whose widths nest: the block takes Settings.Offset as its width,
        /// each row the block's inner width, each cell the row's inner width, with margins from the
        /// factory and per-row CellStyles. Example: Offset 200, factory margins 5 and 5, row style
        /// margins 2 and 3, and cell margins 4 and 6 give inner widths 190, 185 and 175.
        /// </summary>
        internal class LayoutFactory : TextRendering.Layout.ILayoutFactory
        {
            public class CellStyle
            {
                public int LeftMargin;

                public int RightMargin;

                public Margins Margins = Margins.Empty;
            }

            System.Collections.Hashtable _styles = new System.Collections.Hashtable();

            TextRendering.Layout.LayoutFactory.CellStyle _defaultStyle = new TextRendering.Layout.LayoutFactory.CellStyle();

            TextRendering.Layout.TabSettings _settings;

            public Margins Margins = Margins.Empty;

            public TextRendering.Layout.TabSettings Settings
            {
                get { return this._settings; }
            }

            public TextRendering.Layout.LayoutFactory.CellStyle DefaultStyle
            {
                get { return this._defaultStyle; }
            }

            public LayoutFactory(TextRendering.Layout.TabSettings settings)
            {
                this._settings = settings;
            }

            /// <summary>
            /// Passing null removes the row's own style, so it falls back to DefaultStyle.
            /// </summary>
            public void SetStyle(int row, TextRendering.Layout.LayoutFactory.CellStyle style)
            {
                if (style == null)
                {
                    this._styles.Remove(row);
                    return;
                }
                this._styles[row] = style;
            }

            /// <summary>
            /// Rows without their own style share the DefaultStyle instance, so changing it affects
            /// all of them.
            /// </summary>
            public TextRendering.Layout.LayoutFactory.CellStyle GetStyle(int row)
            {
                if (this._styles.Contains(row))
                {
                    return (TextRendering.Layout.LayoutFactory.CellStyle)this._styles[row];
                }
                return this.DefaultStyle;
            }

            /// <summary>
            /// Settings.Offset serves as the block's total width.
            /// </summary>
            public TextRendering.Layout.LayoutResult CreateBlock()
            {
                var block = new TextRendering.Layout.LayoutResult();
                block.Extent.Width = this.Settings.Offset;
                block.Margins = this.Margins;
                return block;
            }

            public TextRendering.Layout.RowLayout CreateRow(int row)
            {
                var style = this.GetStyle(row);
                var rowLayout = new TextRendering.Layout.RowLayout();
                // Builds a throwaway block only to read its inner width.
                rowLayout.Extent.Width = this.CreateBlock().Bounds.Width;
                rowLayout.Margins = style.Margins;
                return rowLayout;
            }

            public TextRendering.Layout.CellLayout CreateCell(int row, int cell)
            {
                var style = this.GetStyle(row);
                var cellLayout = new TextRendering.Layout.CellLayout();
                // Likewise builds a throwaway row for its inner width; only the style's left and
                // right cell margins are applied to the cell.
                cellLayout.Extent.Width = this.CreateRow(row).Bounds.Width;
                cellLayout.Margins.Left = style.LeftMargin;
                cellLayout.Margins.Right = style.RightMargin;
                return cellLayout;
            }

            public TextRendering.Layout.RunLayout CreateRun()
            {
                return new TextRendering.Layout.RunLayout();
            }
        }


        /// <summary>
        /// Turns a TextReader's segments into a LayoutResult: lines wrap at Space segments or by
        /// splitting words through LayoutSegments, tabs advance by tab stops, and each text run
        /// gets a bidi level.
        /// </summary>
        internal class LayoutEngine
        {
            TextRendering.IMeasurer _measurer;

            TextRendering.Layout.ILayoutFactory _factory;

            /// <summary>
            /// May be null, in which case no segment is split and only whole-run wrapping applies.
            /// </summary>
            TextRendering.Layout.SplitPolicy _splitPolicy;

            /// <summary>
            /// With it set, a run wraps only once the line position is already past the width, and
            /// FitSegment keeps the character that first overflows before cutting.
            /// </summary>
            public bool BreakAnywhere;

            /// <summary>
            /// With WordWrap off, LineBreak segments become runs on the current row instead of
            /// ending it; with LimitWidth off, ExceedsWidth is always false and words are never
            /// split.
            /// </summary>
            public bool WordWrap = true, LimitWidth = true;

            public LayoutEngine(TextRendering.Layout.ILayoutFactory factory, TextRendering.IMeasurer measurer, TextRendering.Layout.SplitPolicy splitPolicy)
            {
                this._factory = factory;
                this._measurer = measurer;
                this._splitPolicy = splitPolicy;
            }

            /// <summary>
            /// Single pass over the reader with local state: width is the current cell's inner
            /// width, position the x where the next run goes, breakIndex the reader index of the
            /// last Space after content on this line, and retried whether the line has already been
            /// rewound once.
            /// </summary>
            TextRendering.Layout.LayoutResult BuildLayout(object context, TextRendering.Layout.TextReader reader)
            {
                var state = new TextRendering.Layout.LayoutEngine.LayoutState(this._factory, context, this._measurer);
                state.Start();
                int width = state.Cell.Bounds.Width;
                int position = 0;
                System.Collections.ArrayList embeddings = new System.Collections.ArrayList();
                // Lines start at bidi level 1 in a right-to-left context and 0 otherwise; context
                // must be a RenderContext.
                if ((context as TextRendering.Layout.RenderContext).RightToLeft)
                {
                    state.Level = 1;
                }
                else
                {
                    state.Level = 0;
                }
                int breakIndex = -1;
                bool retried = false;
                // The parser shares the width budget, so the words it produces are cut to what is
                // still free on the line.
                reader.Parser.AvailableWidth = reader.Parser.FullWidth = width;
                while (reader.MoveNext())
                {
                    if (reader.Current is TextRendering.TextSegment)
                    {
                        var segment = reader.Current as TextRendering.TextSegment;
                        switch (segment.Kind)
                        {
                            case TextRendering.SegmentKind.LineBreak:
                                {
                                    breakIndex = -1;
                                    retried = false;
                                    // Without word wrap the break is laid out as an ordinary run
                                    // on the same row and takes width like any other run.
                                    if (!this.WordWrap)
                                    {
                                        TextRendering.Layout.RunLayout lineBreak = this._factory.CreateRun();
                                        lineBreak.Kind = TextRendering.SegmentKind.LineBreak;
                                        lineBreak.Location.X = position;
                                        lineBreak.Level = state.Level;
                                        System.Drawing.Size breakSize = System.Drawing.Size.Empty;
                                        lineBreak.Elements = this.MeasureElements(context, reader.Expand(), out breakSize);
                                        state.AppendRun(lineBreak);
                                        reader.Parser.AvailableWidth -= lineBreak.Extent.Width;
                                        continue;
                                    }
                                    // With word wrap a line break ends the row and the next line
                                    // starts at x 0 with the full width.
                                    state.EndRow();
                                    width = state.Cell.Bounds.Width;
                                    reader.Parser.AvailableWidth = width;
                                    position = 0;
                                    continue;
                                }
                            case TextRendering.SegmentKind.Tab:
                                {
                                    // A tab is itself a place where the line may be rewound to.
                                    breakIndex = reader.CurrentIndex;
                                    TextRendering.Layout.RunLayout tab = this._factory.CreateRun();
                                    tab.Kind = TextRendering.SegmentKind.Tab;
                                    tab.Level = state.Level;
                                    System.Drawing.Size size = System.Drawing.Size.Empty;
                                    // Measured from position, so the tab's width depends on where
                                    // it starts.
                                    tab.Elements = this.MeasureElementsWithTabs(context, reader.Expand(), out size, position);
                                    tab.Extent = size;
                                    // A tab that would overflow a non-empty line moves to a new
                                    // line, where it is placed at 0 but keeps the width measured
                                    // from the old position.
                                    if (this.ExceedsWidth(state.IsLineEmpty, width, position, tab.Extent.Width))
                                    {
                                        state.EndCell();
                                        breakIndex = -1;
                                        width = state.Cell.Bounds.Width;
                                        reader.Parser.AvailableWidth = width;
                                        position = 0;
                                    }
                                    tab.Location.X = position;
                                    position += tab.Extent.Width;
                                    state.AddRun(tab);
                                    reader.Parser.AvailableWidth -= tab.Extent.Width;
                                    continue;
                                }
                            case TextRendering.SegmentKind.Space:
                            case TextRendering.SegmentKind.Text:
                            case TextRendering.SegmentKind.Container:
                                break;
                            // Other kinds (Suspended, Control, Mark and Gap) are skipped and
                            // produce no run.
                            default:
                                continue;
                        }
                        // Only a space after content counts as a break point, so leading spaces
                        // never cause a rewind.
                        if (segment.Kind == TextRendering.SegmentKind.Space && !state.IsLineEmpty)
                        {
                            breakIndex = reader.CurrentIndex;
                        }
                        var run = this._factory.CreateRun();
                        if (reader.Current is TextRendering.TextSegment)
                        {
                            run.Kind = segment.Kind;
                            run.IsDoubleWidth = segment.IsDoubleWidth;
                            run.Direction = segment.Direction;
                        }
                        // Pieces of this segment cut at attachment boundaries, or null when the
                        // reader offers none.
                        var children = reader.Expand();
                        if (segment.Kind == TextRendering.SegmentKind.Container || segment.Kind == TextRendering.SegmentKind.Space)
                        {
                            run.Level = state.Level;
                        }
                        else if (segment.Kind == TextRendering.SegmentKind.Text)
                        {
                            // Codes 10 to 13 push their mark onto the stack of open embeddings.
                            switch (segment.Direction)
                            {
                                case 10:
                                    embeddings.Add('\u202d');
                                    break;
                                case 11:
                                    embeddings.Add('\u202e');
                                    break;
                                case 12:
                                    embeddings.Add('\u202a');
                                    break;
                                case 20:
                                    // A pop-directional-formatting mark closes the innermost
                                    // embedding. A mark with no matching push is ignored.
                                    if (embeddings.Count > 0)
                                    {
                                        embeddings.RemoveAt(embeddings.Count - 1);
                                    }
                                    break;
                                case 13:
                                    embeddings.Add('\u202b');
                                    break;
                            }
                            // Number segments, codes 2 and 3, always get level 2.
                            if (segment.Direction == 2 || segment.Direction == 3)
                            {
                                run.Level = 2;
                            }
                            else if (segment.Direction == -1)
                            {
                                // A neutral segment on an even-level line looks ahead: it gets
                                // level 2 if a later segment with code 0, 2 or 3 appears before
                                // the look-ahead budget runs out, and otherwise the context's base
                                // level.
                                if (state.Level % 2 == 0)
                                {
                                    int currentIndex = reader.CurrentIndex;
                                    int version = reader._version;
                                    int savedWidth, remaining;
                                    savedWidth = remaining = reader.Parser.AvailableWidth;
                                    // The look-ahead parses without a width limit so words are not
                                    // cut; those segments are dropped from the cache afterwards so
                                    // they are parsed again with the real width.
                                    reader.Parser.AvailableWidth = int.MaxValue;
                                    int lookedAhead = 0;
                                    bool found = false;
                                    while (reader.MoveNext())
                                    {
                                        lookedAhead++;
                                        var next = reader.Current as TextRendering.TextSegment;
                                        System.Drawing.Size nextSize = this._measurer.Measure(context, reader.Current);
                                        remaining -= nextSize.Width;
                                        // The budget is the width still free on the line, spent by
                                        // each later segment's measured width; the scan stops once
                                        // 8 or less remains.
                                        if (remaining <= 8)
                                        {
                                            break;
                                        }
                                        if (next.Direction == 0 || next.Direction == 2 || next.Direction == 3)
                                        {
                                            found = true;
                                            run.Level = 2;
                                            break;
                                        }
                                    }
                                    if (!found)
                                    {
                                        run.Level = ((context as TextRendering.Layout.RenderContext).RightToLeft ? 1 : 0);
                                    }
                                    // Restores the width, discards the looked-ahead segments and
                                    // rewinds the reader to the current segment. Restoring
                                    // _version afterwards lets children, obtained before the
                                    // look-ahead, pass its version check.
                                    reader.Parser.AvailableWidth = savedWidth;
                                    ((TextRendering.Layout.SegmentParser.ParsedSegmentEnumerator)reader.Segments).RemoveCached(lookedAhead);
                                    reader.MoveTo(currentIndex);
                                    reader._version = version;
                                }
                                else
                                {
                                    // On an odd level a neutral segment simply joins the current
                                    // level.
                                    run.Level = state.Level;
                                }
                            }
                            else if ((segment.Direction == 0 && state.Level % 2 == 0) || (segment.Direction == 1 && state.Level % 2 == 1))
                            {
                                // A strong direction matching the line's parity keeps the current
                                // level.
                                run.Level = state.Level;
                            }
                            else if ((segment.Direction == 0 && state.Level % 2 == 1) || (segment.Direction == 1 && state.Level % 2 == 0))
                            {
                                // An opposite strong direction raises the level by one; the raised
                                // level stays in the state for later runs until EndCell or EndRow
                                // resets it.
                                state.Level++;
                                run.Level = state.Level;
                            }
                            // Inside an embedding opened by U+202E or U+202D the level gets 20000
                            // or 10000 added; the other marks leave it unchanged.
                            if (embeddings.Count > 0)
                            {
                                char c = (char)embeddings[embeddings.Count - 1];
                                if (c.Equals('\u202e'))
                                {
                                    run.Level += 20000;
                                }
                                else if (c.Equals('\u202d'))
                                {
                                    run.Level += 10000;
                                }
                            }
                        }
                        // No pieces available: the segment is measured whole through the engine's
                        // measurer.
                        if (children == null)
                        {
                            var size = this._measurer.Measure(context, reader.Current);
                            if (this.ExceedsWidth(state.IsLineEmpty, width, position, run.Extent.Width))
                            {
                                state.EndCell();
                                breakIndex = -1;
                                width = state.Cell.Bounds.Width;
                                reader.Parser.AvailableWidth = width;
                                position = 0;
                            }
                            run.Extent = size;
                            run.Location.X = position;
                            position += run.Extent.Width;
                            state.AddRun(run);
                            reader.Parser.AvailableWidth -= run.Extent.Width;
                        }
                        else
                        {
                            // Splitting applies to Text and Container runs when LimitWidth is on
                            // and a policy exists: whenever the policy allows it unforced, and
                            // otherwise only when BreakAnywhere is off.
                            if ((run.Kind == TextRendering.SegmentKind.Text || run.Kind == TextRendering.SegmentKind.Container) && this.LimitWidth && this._splitPolicy != null && (this._splitPolicy.ShouldSplit(segment, false) || (this._splitPolicy.ShouldSplit(segment, true) && !this.BreakAnywhere)))
                            {
                                // Only when the line has no earlier space to wrap at; with a break
                                // point available the run is measured whole and the rewind may
                                // move it instead.
                                if (breakIndex == -1)
                                {
                                    int remainingWidth = width - position;
                                    // isAllow is true only when the policy would not split this
                                    // segment even with the line's emptiness as force, which for
                                    // the default policy means a Text segment on a non-empty line;
                                    // FlowEmbedding then wraps the whole run before splitting it.
                                    this.LayoutSegments(context, children, ref run, ref remainingWidth, ref position, state, !(this._splitPolicy.ShouldSplit(reader.Current as TextRendering.TextSegment, state.IsLineEmpty)));
                                    width = state.Cell.Bounds.Width;
                                    reader.Parser.AvailableWidth = remainingWidth;
                                    // LayoutSegments leaves remainingWidth holding what is still
                                    // free on its last line, so position is recovered from that
                                    // line's width.
                                    position = width - remainingWidth;
                                    continue;
                                }
                            }
                            System.Drawing.Size size = System.Drawing.Size.Empty;
                            run.Elements = this.MeasureElements(context, children, out size);
                            // First overflow on a line with a recorded space: rewind to just
                            // before that space, drop the runs laid out from it on and the cached
                            // segments after it, and give the parser the full width so the
                            // following words are parsed again for the new line. The space is then
                            // met again with retried set and ends the line.
                            if (!retried && this.ExceedsWidth(state.IsLineEmpty, width, position, size.Width) && breakIndex != -1)
                            {
                                retried = true;
                                int currentIndex = reader.CurrentIndex;
                                reader.MoveTo(breakIndex - 1);
                                state.RemoveRuns(currentIndex - breakIndex);
                                ((TextRendering.Layout.SegmentParser.ParsedSegmentEnumerator)reader.Segments).RemoveCached(currentIndex - breakIndex);
                                reader.Parser.AvailableWidth = state.Cell.Bounds.Width;
                                breakIndex = -1;
                            }
                            else
                            {
                                // Wrap before placing this run when it overflows or when this is
                                // the re-read after a rewind.
                                if (this.ExceedsWidth(state.IsLineEmpty, width, position, size.Width) | retried)
                                {
                                    breakIndex = -1;
                                    retried = false;
                                    state.EndCell();
                                    width = state.Cell.Bounds.Width;
                                    reader.Parser.AvailableWidth = width;
                                    position = 0;
                                }
                                run.Extent = size;
                                run.Location.X = position;
                                position += run.Extent.Width;
                                // Spaces go through AppendRun: a space at the start of a wrapped
                                // line is kept in Runs but left outside the new cell and costs no
                                // width.
                                if (run.Kind == TextRendering.SegmentKind.Space)
                                {
                                    state.AppendRun(run);
                                    if (state.IsLineEmpty)
                                    {
                                        position = 0;
                                    }
                                    else
                                    {
                                        reader.Parser.AvailableWidth -= run.Extent.Width;
                                    }
                                }
                                else
                                {
                                    state.AddRun(run);
                                    reader.Parser.AvailableWidth -= run.Extent.Width;
                                }
                            }
                        }
                    }
                }
                // Closes the last row and returns the finished result; Finish clears the state's
                // working lists.
                state.Finish();
                return state.Result;
            }

            /// <summary>
            /// Only context and reader are used; the other arguments do not affect the layout.
            /// </summary>
            public TextRendering.Layout.LayoutResult Layout(DeviceContext deviceContext, object context, TextRendering.Layout.TextReader reader, ArabicTextElementList text, System.Collections.IEnumerator attachments)
            {
                return this.BuildLayout(context, reader);
            }

            /// <summary>
            /// Example without BreakAnywhere: width 100, position 80 and extent 30 exceed only when
            /// the line already holds content, since an empty line must accept the run. With
            /// BreakAnywhere the extent is ignored and only a position already past the width
            /// counts.
            /// </summary>
            bool ExceedsWidth(bool lineEmpty, int width, int position, int extent)
            {
                bool exceeds = this.LimitWidth;
                if (exceeds)
                {
                    if (this.BreakAnywhere)
                    {
                        exceeds = (width < position);
                    }
                    else
                    {
                        exceeds = ((width < position + extent) && !lineEmpty);
                    }
                }
                return exceeds;
            }

            /// <summary>
            /// Measures each piece through the engine's measurer and lays them left to right: each
            /// element's X is the running width, the total width is the sum and the height the
            /// tallest piece.
            /// </summary>
            protected TextRendering.Layout.ElementLayout[] MeasureElements(object context, TextRendering.IExtendedTreeEnumerator segments, out System.Drawing.Size size)
            {
                size = System.Drawing.Size.Empty;
                var elements = new System.Collections.ArrayList();
                while (segments.MoveNext())
                {
                    var element = new TextRendering.Layout.ElementLayout();
                    if (segments.Current is TextRendering.TextSegment)
                    {
                        element.CharCount = (segments.Current as TextRendering.TextSegment).Range.Length;
                    }
                    element.Extent = this._measurer.Measure(context, segments.Current);
                    element.Location.X = size.Width;
                    size.Width += element.Extent.Width;
                    if (size.Height < element.Extent.Height)
                    {
                        size.Height = element.Extent.Height;
                    }
                    elements.Add(element);
                }
                return (TextRendering.Layout.ElementLayout[])elements.ToArray(typeof(TextRendering.Layout.ElementLayout));
            }

            /// <summary>
            /// Like MeasureElements, but TextSegment pieces are measured as that many tab
            /// characters with a TabStopMeasurer starting at offset, using the factory's tab stops
            /// or else the default single stop of 20. Every piece starts from the same offset.
            /// </summary>
            protected TextRendering.Layout.ElementLayout[] MeasureElementsWithTabs(object context, TextRendering.IExtendedTreeEnumerator segments, out System.Drawing.Size size, int offset)
            {
                size = System.Drawing.Size.Empty;
                var elements = new System.Collections.ArrayList();
                while (segments.MoveNext())
                {
                    var element = new TextRendering.Layout.ElementLayout();
                    if (segments.Current is TextRendering.TextSegment)
                    {
                        element.Extent = new TextRendering.TabStopMeasurer(offset, (this._factory is TextRendering.Layout.LayoutFactory) ? (this._factory as TextRendering.Layout.LayoutFactory).Settings.TabStops : new TextRendering.Layout.TabSettings(0).TabStops).Measure(context, new string('\t', (segments.Current as TextRendering.TextSegment).Range.Length));
                    }
                    else
                    {
                        element.Extent = this._measurer.Measure(context, segments.Current);
                    }
                    element.Location.X = size.Width;
                    size.Width += element.Extent.Width;
                    if (size.Height < element.Extent.Height)
                    {
                        size.Height = element.Extent.Height;
                    }
                    elements.Add(element);
                }
                return (TextRendering.Layout.ElementLayout[])elements.ToArray(typeof(TextRendering.Layout.ElementLayout));
            }

            /// <summary>
            /// Text runs go through FlowEmbedding and other runs through FlowSegments; offset is
            /// handed only to FlowEmbedding.
            /// </summary>
            protected void LayoutSegments(object context, TextRendering.IExtendedTreeEnumerator segments, ref TextRendering.Layout.RunLayout row, ref int width, ref int offset, TextRendering.Layout.LayoutEngine.LayoutState storage, bool isAllow)
            {
                if (row.Kind == TextRendering.SegmentKind.Text)
                {
                    this.FlowEmbedding(context, segments, ref row, ref width, ref offset, storage, isAllow);
                    return;
                }
                this.FlowSegments(context, segments, ref row, ref width, storage, isAllow);
            }

            /// <summary>
            /// Lays a Container run's pieces across as many lines as needed. A piece that overflows
            /// a non-empty line first ends the line; a piece wider than a whole line is cut by
            /// FitSegment into line-sized parts, each cut recorded as an end and start BreakPoint
            /// pair through AddBreakPoints. On return width holds the room left on the last line.
            /// </summary>
            protected void FlowSegments(object context, TextRendering.IExtendedTreeEnumerator segments, ref TextRendering.Layout.RunLayout row, ref int width, TextRendering.Layout.LayoutEngine.LayoutState storage, bool isAllow)
            {
                int breaks = 0;
                // split is passed to FitSegment to force at least one character onto a line; it
                // starts as the line's emptiness and is set after each cut.
                bool split = storage.IsLineEmpty;
                int index = -1;
                System.Drawing.Size size = System.Drawing.Size.Empty;
                var elements = new System.Collections.ArrayList();
                // Whether the run has been added to the state; it is added once, before or at the
                // first cut that refers to it.
                bool added = false;
                while (segments.MoveNext())
                {
                    var element = new TextRendering.Layout.ElementLayout();
                    elements.Add(element);
                    index++;
                    if (segments.Current is TextRendering.TextSegment)
                    {
                        element.CharCount = (segments.Current as TextRendering.TextSegment).Range.Length;
                    }
                    element.Extent = this._measurer.Measure(context, segments.Current);
                    row.Extent.Width += element.Extent.Width;
                    if (row.Extent.Height < element.Extent.Height)
                    {
                        row.Extent.Height = element.Extent.Height;
                    }
                    element.Location.X = size.Width;
                    // The piece does not fit after earlier content: start a new line and add the
                    // run there.
                    if (size.Width + element.Extent.Width > width && !storage.IsLineEmpty)
                    {
                        storage.EndCell();
                        width = storage.Cell.Bounds.Width;
                        isAllow = false;
                        storage.AddRun(row);
                        added = true;
                        breaks++;
                    }
                    // Still too wide for a whole line: cut it. Only TextSegment pieces can be cut;
                    // anything else throws NotSupportedException.
                    if (size.Width + element.Extent.Width > width)
                    {
                        if (!(segments.Current is TextRendering.TextSegment))
                        {
                            throw new System.NotSupportedException();
                        }
                        var segment = segments.Current as TextRendering.TextSegment;
                        int offset = 0;
                        int fitted;
                        System.Drawing.Size fittedSize;
                        // Each iteration records one cut; the loop ends when FitSegment reports
                        // that the rest fits, leaving that rest in fitted and fittedSize.
                        while (this.FitSegment(context, segment, width, split, offset, out fitted, out fittedSize))
                        {
                            // Not even one character fits after earlier content: the break goes
                            // before this piece, so the piece starts the next line.
                            if (fitted == 0)
                            {
                                if (segment.Range.Length == 1)
                                {
                                    storage.EndCell();
                                    width = storage.Cell.Bounds.Width;
                                    size.Width = fittedSize.Width;
                                    break;
                                }
                                // ItemIndex index - 1 ends the line after the previous piece, and
                                // the start break points at this piece with no character offset.
                                var endBreak = new TextRendering.Layout.BreakPoint();
                                endBreak.ItemIndex = index - 1;
                                endBreak.Extent = size;
                                if (storage.Cell.StartBreak != null && storage.Cell.StartBreak.Extent.IsEmpty)
                                {
                                    storage.Cell.StartBreak.Extent = size;
                                }
                                var startBreak = new TextRendering.Layout.BreakPoint();
                                startBreak.ItemIndex = index;
                                storage.AddBreakPoints(new TextRendering.Layout.BreakPoint[]
						{
							endBreak,
							startBreak
						});
                                breaks++;
                                size = System.Drawing.Size.Empty;
                                width = storage.Cell.Bounds.Width;
                                element.Location.X = 0;
                                split = true;
                            }
                            else
                            {
                                if (!added)
                                {
                                    storage.AddRun(row);
                                    added = true;
                                }
                                offset += fitted;
                                size.Width += fittedSize.Width;
                                if (size.Height < fittedSize.Height)
                                {
                                    size.Height = fittedSize.Height;
                                }
                                var endBreak = new TextRendering.Layout.BreakPoint();
                                endBreak.ItemIndex = index;
                                // ElementIndex is the last character kept on this line; the next
                                // line starts at offset in this piece, or at the next piece when
                                // this one is used up.
                                endBreak.ElementIndex = offset - 1;
                                endBreak.Extent = size;
                                if (storage.Cell.StartBreak != null && storage.Cell.StartBreak.Extent.IsEmpty)
                                {
                                    storage.Cell.StartBreak.Extent = size;
                                }
                                var startBreak = new TextRendering.Layout.BreakPoint();
                                if (offset < segment.Range.Length)
                                {
                                    startBreak.ItemIndex = index;
                                    startBreak.ElementIndex = offset;
                                }
                                else
                                {
                                    startBreak.ItemIndex = index + 1;
                                }
                                storage.AddBreakPoints(new TextRendering.Layout.BreakPoint[]
						{
							endBreak,
							startBreak
						});
                                breaks++;
                                size = System.Drawing.Size.Empty;
                                width = storage.Cell.Bounds.Width;
                                split = true;
                            }
                        }
                        // The final part that fits stays on the current line.
                        if (fitted != 0)
                        {
                            size.Width += fittedSize.Width;
                            if (size.Height < fittedSize.Height)
                            {
                                size.Height = fittedSize.Height;
                            }
                            split = false;
                        }
                    }
                    else
                    {
                        size.Width += element.Extent.Width;
                        if (size.Height < element.Extent.Height)
                        {
                            size.Height = element.Extent.Height;
                        }
                        storage.IsLineEmpty = false;
                    }
                }
                if (!added)
                {
                    storage.AddRun(row);
                    added = true;
                }
                // After cuts: when split is still set the last start break is dropped and the line
                // marked empty; a start break at the run's first element and offset is dropped
                // too; otherwise it takes the size placed after the last cut. Either way width
                // loses the size placed, except in the first case.
                if (storage.Cell.StartBreak != null && breaks != 0)
                {
                    if (split)
                    {
                        storage.Cell.StartBreak = null;
                        storage.IsLineEmpty = true;
                    }
                    else if (storage.Cell.StartBreak.ItemIndex == 0 && (storage.Cell.StartBreak.ElementIndex == 0 || storage.Cell.StartBreak.ElementIndex == -1))
                    {
                        storage.Cell.StartBreak = null;
                        width = width - size.Width;
                    }
                    else
                    {
                        storage.Cell.StartBreak.Extent = size;
                        width = width - size.Width;
                    }
                }
                else
                {
                    width = width - size.Width;
                }
                row.Elements = (TextRendering.Layout.ElementLayout[])elements.ToArray(typeof(TextRendering.Layout.ElementLayout));
            }

            /// <summary>
            /// Lays a Text run's pieces, breaking between pieces before cutting inside one. With
            /// isAllow the whole run first moves to a new line when it overflows; without it the
            /// run is added at once and cut where it stands.
            /// </summary>
            protected void FlowEmbedding(object context, TextRendering.IExtendedTreeEnumerator segments, ref TextRendering.Layout.RunLayout row, ref int width, ref int offset, TextRendering.Layout.LayoutEngine.LayoutState storage, bool isAllow)
            {
                System.Drawing.Size size = System.Drawing.Size.Empty;
                int index = -1;
                var elements = new System.Collections.ArrayList();
                // Starts true, so the first piece may be forced onto the line by FitSegment and
                // never gets a break placed before it.
                bool split = true;
                int breaks = 0;
                if (!isAllow)
                {
                    storage.AddRun(row);
                }
                while (segments.MoveNext())
                {
                    index++;
                    var element = new TextRendering.Layout.ElementLayout();
                    if (segments.Current is TextRendering.TextSegment)
                    {
                        element.CharCount = (segments.Current as TextRendering.TextSegment).Range.Length;
                    }
                    elements.Add(element);
                    element.Extent = this._measurer.Measure(context, segments.Current);
                    row.Extent.Width += element.Extent.Width;
                    if (row.Extent.Height < element.Extent.Height)
                    {
                        row.Extent.Height = element.Extent.Height;
                    }
                    element.Location.X = size.Width;
                    if (size.Width + element.Extent.Width > width & isAllow)
                    {
                        storage.EndCell();
                        width = storage.Cell.Bounds.Width;
                        isAllow = false;
                        storage.AddRun(row);
                        breaks++;
                    }
                    if (size.Width + element.Extent.Width > width)
                    {
                        // Pieces that are not segments are never cut: a break goes before them
                        // when something precedes them on the line.
                        if (!(segments.Current is TextRendering.TextSegment))
                        {
                            if (!split)
                            {
                                var endBreak = new TextRendering.Layout.BreakPoint();
                                endBreak.ItemIndex = index - 1;
                                endBreak.Extent = size;
                                if (storage.Cell.StartBreak != null)
                                {
                                    storage.Cell.StartBreak.Extent = size;
                                }
                                var startBreak = new TextRendering.Layout.BreakPoint();
                                startBreak.ItemIndex = index;
                                storage.AddBreakPoints(new TextRendering.Layout.BreakPoint[]
						{
							endBreak,
							startBreak
						});
                                breaks++;
                                size = System.Drawing.Size.Empty;
                                width = storage.Cell.Bounds.Width;
                                element.Location.X = 0;
                            }
                            size.Width += element.Extent.Width;
                            if (size.Height < element.Extent.Height)
                            {
                                size.Height = element.Extent.Height;
                            }
                            split = false;
                        }
                        else
                        {
                            var segment = segments.Current as TextRendering.TextSegment;
                            int charOffset = 0;
                            int fitted;
                            System.Drawing.Size fittedSize;
                            // Same cutting loop as in FlowSegments, with charOffset counting
                            // characters already placed.
                            while (this.FitSegment(context, segment, width, split, charOffset, out fitted, out fittedSize))
                            {
                                if (fitted == 0)
                                {
                                    var endBreak = new TextRendering.Layout.BreakPoint();
                                    endBreak.ItemIndex = index - 1;
                                    endBreak.Extent = size;
                                    if (storage.Cell.StartBreak != null && storage.Cell.StartBreak.Extent.IsEmpty)
                                    {
                                        storage.Cell.StartBreak.Extent = size;
                                    }
                                    var startBreak = new TextRendering.Layout.BreakPoint();
                                    startBreak.ItemIndex = index;
                                    storage.AddBreakPoints(new TextRendering.Layout.BreakPoint[]
							{
								endBreak,
								startBreak
							});
                                    breaks++;
                                    size = System.Drawing.Size.Empty;
                                    width = storage.Cell.Bounds.Width;
                                    element.Location.X = 0;
                                    split = true;
                                }
                                else
                                {
                                    charOffset += fitted;
                                    size.Width += fittedSize.Width;
                                    if (size.Height < fittedSize.Height)
                                    {
                                        size.Height = fittedSize.Height;
                                    }
                                    var endBreak = new TextRendering.Layout.BreakPoint();
                                    endBreak.ItemIndex = index;
                                    endBreak.ElementIndex = charOffset - 1;
                                    endBreak.Extent = size;
                                    if (storage.Cell.StartBreak != null && storage.Cell.StartBreak.Extent.IsEmpty)
                                    {
                                        storage.Cell.StartBreak.Extent = size;
                                    }
                                    var startBreak = new TextRendering.Layout.BreakPoint();
                                    if (charOffset < segment.Range.Length)
                                    {
                                        startBreak.ItemIndex = index;
                                        startBreak.ElementIndex = charOffset;
                                    }
                                    else
                                    {
                                        startBreak.ItemIndex = index + 1;
                                    }
                                    storage.AddBreakPoints(new TextRendering.Layout.BreakPoint[]
							{
								endBreak,
								startBreak
							});
                                    breaks++;
                                    size = System.Drawing.Size.Empty;
                                    width = storage.Cell.Bounds.Width;
                                    split = true;
                                }
                            }
                            if (fitted != 0)
                            {
                                size.Width += fittedSize.Width;
                                if (size.Height < fittedSize.Height)
                                {
                                    size.Height = fittedSize.Height;
                                }
                                split = false;
                            }
                        }
                    }
                    else
                    {
                        size.Width += element.Extent.Width;
                        if (size.Height < element.Extent.Height)
                        {
                            size.Height = element.Extent.Height;
                        }
                        storage.IsLineEmpty = false;
                    }
                }
                // Same wrap-up as FlowSegments, without its special case for a start break at the
                // run's start.
                if (storage.Cell.StartBreak != null && breaks != 0)
                {
                    if (split)
                    {
                        storage.Cell.StartBreak = null;
                        storage.IsLineEmpty = true;
                    }
                    else
                    {
                        storage.Cell.StartBreak.Extent = size;
                        width = width - size.Width;
                    }
                }
                else
                {
                    width = width - size.Width;
                }
                row.Elements = (TextRendering.Layout.ElementLayout[])elements.ToArray(typeof(TextRendering.Layout.ElementLayout));
                // A run that was never wrapped whole is added last, after its elements are set.
                if (isAllow)
                {
                    storage.AddRun(row);
                }
            }

            /// <summary>
            /// Grows a piece of segment from firstIndex one character at a time, measuring each
            /// candidate, and returns true when a cut is needed; fitted is how many characters fit
            /// and size their extent. Example: width 50, 12 per character, 10 characters: the first
            /// call fits 4 (48) and returns true, from 4 it fits 4 again, and from 8 the last 2 fit
            /// and it returns false.
            /// </summary>
            protected bool FitSegment(object context, TextRendering.TextSegment segment, int width, bool split, int firstIndex, out int fitted, out System.Drawing.Size size)
            {
                size = System.Drawing.Size.Empty;
                fitted = 0;
                while (firstIndex + fitted < segment.Range.Length)
                {
                    int end = firstIndex + fitted + 1;
                    int count = end - firstIndex;
                    System.Drawing.Size measured = this._measurer.Measure(context, new TextRendering.TextSegment(new TextRendering.TextRange(segment.Range.Start + firstIndex, count), segment.Kind));
                    // A one-character segment always counts as fitting whole and never asks for a
                    // cut.
                    if (segment.Range.Length == 1)
                    {
                        fitted = 1;
                        size = measured;
                        return false;
                    }
                    if (!this.BreakAnywhere && measured.Width > width)
                    {
                        // On a line that just had a cut, one character is taken even if it is too
                        // wide, so cutting always makes progress.
                        if (fitted == 0 & split)
                        {
                            fitted = count;
                        }
                        // Nothing fits: size reports the first character's extent and fitted stays
                        // 0.
                        if (fitted == 0)
                        {
                            size = measured;
                        }
                        return true;
                    }
                    fitted = count;
                    size = measured;
                    // With BreakAnywhere the character that overflows is kept before the cut.
                    if (this.BreakAnywhere && size.Width > width)
                    {
                        return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// Accumulates runs, cells and rows while BuildLayout runs. Start comes first, then
            /// AddRun, AppendRun, EndCell, AddBreakPoints and EndRow as the text dictates, and
            /// Finish last to copy everything into Result; Finish clears the lists and nulls Row
            /// and Cell, so Start is needed again before reuse.
            /// </summary>
            protected class LayoutState
            {
                TextRendering.Layout.ILayoutFactory _factory;
                TextRendering.IMeasurer _measurer;
                object _context;
                public TextRendering.Layout.LayoutResult Result;
                public TextRendering.Layout.RowLayout Row;
                public TextRendering.Layout.CellLayout Cell;
                /// <summary>
                /// Bidi level for the current line; EndCell and EndRow reset it to 1 or 0 from the
                /// context's RightToLeft. It is -1 until BuildLayout sets it.
                /// </summary>
                internal int Level = -1;

                /// <summary>
                /// True while the current line holds no runs; AddRun clears it and line ends set it
                /// again.
                /// </summary>
                public bool IsLineEmpty = true;
                System.Collections.ArrayList _rows = new System.Collections.ArrayList();
                System.Collections.ArrayList _cells = new System.Collections.ArrayList();
                System.Collections.ArrayList _runs = new System.Collections.ArrayList();

                public LayoutState(TextRendering.Layout.ILayoutFactory factory, object context, TextRendering.IMeasurer measurer)
                {
                    this._factory = factory;
                    this._context = context;
                    this._measurer = measurer;
                }

                /// <summary>
                /// Closes the current line: its run range ends at the latest run, its height is the
                /// tallest run or start break plus cell margins, and a new cell is created below it
                /// whose range starts after all runs so far.
                /// </summary>
                public void EndCell()
                {
                    this.Cell.Range.Length = this._runs.Count - this.Cell.Range.Start;
                    if (this.Cell.Range.Length < 0)
                    {
                        this.Cell.Range.Length = 0;
                    }
                    int height = (this.Cell.StartBreak == null) ? 0 : this.Cell.StartBreak.Extent.Height;
                    for (int i = this.Cell.Range.Start; i < this.Cell.Range.Start + this.Cell.Range.Length; i++)
                    {
                        if ((this._runs[i] as TextRendering.Layout.RunLayout).Extent.Height > height)
                        {
                            height = (this._runs[i] as TextRendering.Layout.RunLayout).Extent.Height;
                        }
                    }
                    this.Cell.Extent.Height = height + this.Cell.Margins.Top + this.Cell.Margins.Bottom;
                    this._cells.Add(this.Cell);
                    this.Cell = this._factory.CreateCell(this._rows.Count, this._cells.Count);
                    // The list is never empty here, because the closed cell was just added.
                    this.Cell.Location.Y = ((this._cells.Count == 0) ? 0 : (this._cells[this._cells.Count - 1] as TextRendering.Layout.CellLayout).Location.Y + (this._cells[this._cells.Count - 1] as TextRendering.Layout.CellLayout).Extent.Height);
                    this.Cell.Extent.Width = this.Row.Bounds.Width;
                    this.Cell.Range.Start = this._runs.Count;
                    this.IsLineEmpty = true;
                    if ((this._context as TextRendering.Layout.RenderContext).RightToLeft)
                    {
                        this.Level = 1;
                        return;
                    }
                    this.Level = 0;
                }

                /// <summary>
                /// Takes break points in pairs: each pair closes the current line at regions[i] and
                /// opens a new line beginning with regions[i + 1]. Both are anchored at the last
                /// run in the list, the one being cut, which the closed line's range leaves out.
                /// </summary>
                public void AddBreakPoints(TextRendering.Layout.BreakPoint[] regions)
                {
                    for (int i = 0; i < regions.Length; i += 2)
                    {
                        this.Cell.Range.Length = this._runs.Count - this.Cell.Range.Start - 1;
                        if (this.Cell.Range.Length < 0)
                        {
                            this.Cell.Range.Length = 0;
                        }
                        this.Cell.EndBreak = regions[i];
                        this.Cell.EndBreak.RowIndex = this._runs.Count - 1;
                        int height = (this.Cell.StartBreak == null) ? 0 : this.Cell.StartBreak.Extent.Height;
                        for (int j = this.Cell.Range.Start; j < this.Cell.Range.Start + this.Cell.Range.Length; j++)
                        {
                            if ((this._runs[j] as TextRendering.Layout.RunLayout).Extent.Height > height)
                            {
                                height = (this._runs[j] as TextRendering.Layout.RunLayout).Extent.Height;
                            }
                        }
                        if (height < this.Cell.EndBreak.Extent.Height)
                        {
                            height = this.Cell.EndBreak.Extent.Height;
                        }
                        this.Cell.Extent.Height = height + this.Cell.Margins.Top + this.Cell.Margins.Bottom;
                        this._cells.Add(this.Cell);
                        this.Cell = this._factory.CreateCell(this._rows.Count, this._cells.Count);
                        this.Cell.Location.Y = ((this._cells.Count == 0) ? 0 : (this._cells[this._cells.Count - 1] as TextRendering.Layout.CellLayout).Location.Y + (this._cells[this._cells.Count - 1] as TextRendering.Layout.CellLayout).Extent.Height);
                        this.Cell.Extent.Width = this.Row.Bounds.Width;
                        this.Cell.Range.Start = this._runs.Count;
                        this.Cell.StartBreak = regions[i + 1];
                        this.Cell.StartBreak.RowIndex = this._runs.Count - 1;
                    }
                    // A line opened by a start break already holds the continued part, so it is
                    // not empty.
                    this.IsLineEmpty = (this.Cell.StartBreak == null);
                }

                /// <summary>
                /// Ends a row: closes a non-empty line, gathers the row's cells, sums their heights
                /// (a row with no cells takes the height of a measured space), and appends a
                /// LineBreak run. The next row is placed below this one and reuses the current cell
                /// object, starting at y 0.
                /// </summary>
                public void EndRow()
                {
                    if (!this.IsLineEmpty)
                    {
                        this.EndCell();
                    }
                    this.Row.Cells = (TextRendering.Layout.CellLayout[])this._cells.ToArray(typeof(TextRendering.Layout.CellLayout));
                    this._cells.Clear();
                    int height = 0;
                    for (int i = 0; i < this.Row.Cells.Length; i++)
                    {
                        height += this.Row.Cells[i].Extent.Height;
                    }
                    if (this.Row.Cells.Length == 0)
                    {
                        height = this._measurer.Measure(this._context, " ").Height;
                    }
                    this.Row.Extent.Height = height + this.Row.Margins.Top + this.Row.Margins.Bottom;
                    TextRendering.Layout.RunLayout lineBreak = this._factory.CreateRun();
                    lineBreak.Kind = TextRendering.SegmentKind.LineBreak;
                    this._runs.Add(lineBreak);
                    if (this.Row.Cells.Length != 0)
                    {
                        // The row's range runs from its first cell to and including the LineBreak
                        // run just added; a row without cells keeps TextRange.Empty.
                        this.Row.Range = new TextRendering.TextRange(this.Row.Cells[0].Range.Start, this._runs.Count - this.Row.Cells[0].Range.Start);
                    }
                    this._rows.Add(this.Row);
                    this.Row = this._factory.CreateRow(this._rows.Count);
                    this.Row.Extent.Width = this.Result.Bounds.Width;
                    this.Row.Location.Y = (this._rows[this._rows.Count - 1] as TextRendering.Layout.RowLayout).Location.Y + (this._rows[this._rows.Count - 1] as TextRendering.Layout.RowLayout).Extent.Height;
                    this.Cell.Location.Y = 0;
                    this.Cell.Extent.Width = this.Row.Bounds.Width;
                    this.Cell.Range.Start = this._runs.Count;
                    if ((this._context as TextRendering.Layout.RenderContext).RightToLeft)
                    {
                        this.Level = 1;
                        return;
                    }
                    this.Level = 0;
                }

                /// <summary>
                /// Drops the newest cnt runs; BuildLayout uses it when rewinding to a break point.
                /// </summary>
                public void RemoveRuns(int cnt)
                {
                    this._runs.RemoveRange(this._runs.Count - cnt, cnt);
                }

                public void AddRun(TextRendering.Layout.RunLayout r)
                {
                    this.IsLineEmpty = false;
                    this._runs.Add(r);
                }

                /// <summary>
                /// A run at the start of a wrapped line is stored but left outside the new cell by
                /// moving the cell's start past it, and the line stays empty. On the first line, or
                /// on a line with content, it is an ordinary AddRun.
                /// </summary>
                public void AppendRun(TextRendering.Layout.RunLayout r)
                {
                    if (this.IsLineEmpty && this._cells.Count != 0)
                    {
                        this._runs.Add(r);
                        this.Cell.Range.Start = this._runs.Count;
                        return;
                    }
                    this.AddRun(r);
                }

                /// <summary>
                /// Creates the block, first row and first cell, each width taken from the inner
                /// width of its parent.
                /// </summary>
                public void Start()
                {
                    this.Result = this._factory.CreateBlock();
                    this.Row = this._factory.CreateRow(0);
                    this.Row.Extent.Width = this.Result.Bounds.Width;
                    this.Cell = this._factory.CreateCell(0, 0);
                    this.Cell.Extent.Width = this.Row.Bounds.Width;
                }

                /// <summary>
                /// Closes the last row when it has cells or content, copies runs and rows into
                /// Result, and sets Result's height to the sum of row heights plus its margins.
                /// </summary>
                public void Finish()
                {
                    if (this._cells.Count != 0 || !this.IsLineEmpty)
                    {
                        this.EndRow();
                    }
                    this.Result.Runs = (TextRendering.Layout.RunLayout[])this._runs.ToArray(typeof(TextRendering.Layout.RunLayout));
                    this.Result.Rows = (TextRendering.Layout.RowLayout[])this._rows.ToArray(typeof(TextRendering.Layout.RowLayout));
                    int height = 0;
                    for (int i = 0; i < this.Result.Rows.Length; i++)
                    {
                        height += this.Result.Rows[i].Extent.Height;
                    }
                    this.Result.Extent.Height = height + this.Result.Margins.Top + this.Result.Margins.Bottom;
                    this.Row = null;
                    this.Cell = null;
                    this._rows.Clear();
                    this._cells.Clear();
                    this._runs.Clear();
                    this.IsLineEmpty = true;
                }
            }
        }


        /// <summary>
        /// Positions an already built layout: for each cell it sets run X positions from alignment,
        /// justification and visual order, then ArrangeVertically sets Y positions. It draws
        /// nothing itself.
        /// </summary>
        internal class BlockPainter
        {
            /// <summary>
            /// Pairs a run index with the visual position of the run's first character, so runs can
            /// be sorted into display order.
            /// </summary>
            class VisualOrderItem
            {
                public int SortKey;

                public int Index;
            }

            /// <summary>
            /// Ascending by SortKey; equal keys compare as 0.
            /// </summary>
            class OrderComparer : IComparer
            {
                public int Compare(object x, object y)
                {
                    var left = x as TextRendering.Layout.BlockPainter.VisualOrderItem;
                    var right = y as TextRendering.Layout.BlockPainter.VisualOrderItem;
                    if (left.SortKey == right.SortKey)
                    {
                        return 0;
                    }
                    if (left.SortKey > right.SortKey)
                    {
                        return 1;
                    }
                    return -1;
                }
            }

            public TextRendering.Layout.TextJustify Justify;

            public TextRendering.Layout.TextJustify LineAlign;

            public bool RightToLeft;

            public HotkeyPrefix HotkeyMode = System.Drawing.Text.HotkeyPrefix.None;

            /// <summary>
            /// When true, runs keep logical order and, without RightToLeft, ArrangeVertically
            /// stacks rows and cells in reverse.
            /// </summary>
            public bool IsLogicalOrder;

            /// <summary>
            /// Used when no justification applies: c adds the whole spare width to the starting x,
            /// d adds half, and other values start at 0.
            /// </summary>
            public HorizontalAlignment2 HorizontalPlacement = HorizontalAlignment2.c;

            public VerticalAlignment2 VerticalPlacement = VerticalAlignment2.c;

            /// <summary>
            /// Value a means VerticalPlacement decides element alignment; any other value overrides
            /// it.
            /// </summary>
            protected VerticalAlignment2 DefaultVerticalPlacement = VerticalAlignment2.a;

            public BlockPainter(VerticalAlignment2 vertical, TextRendering.Layout.TextJustify justify, HorizontalAlignment2 horizontal, TextRendering.Layout.TextJustify lineAlign)
            {
                this.HorizontalPlacement = horizontal;
                this.VerticalPlacement = vertical;
                this.Justify = justify;
                this.LineAlign = lineAlign;
            }

            /// <summary>
            /// A null layout does nothing. Horizontal positions are set before vertical ones.
            /// </summary>
            public virtual void Paint(TextRendering.Layout.LayoutResult layout, TextRendering.Layout.TextReader reader, ArabicTextElementList text, DeviceContext deviceContext, HotkeyPrefix hotkey)
            {
                if (layout == null)
                {
                    return;
                }
                this.PaintRuns(layout, reader, text, deviceContext, hotkey);
                this.ArrangeVertically(layout);
            }

            /// <summary>
            /// For each cell: work out content width and gap count, turn spare width into a
            /// starting x or a per-gap amount, then walk runs in display order assigning X and
            /// adding gaps after spaces, between container characters and where marked. Fractions
            /// carry over in carry so the total is exact; for example 10 spare pixels over 3 gaps
            /// give shifts 3, 3 and 4.
            /// </summary>
            protected virtual void PaintRuns(TextRendering.Layout.LayoutResult layout, TextRendering.Layout.TextReader reader, ArabicTextElementList text, DeviceContext deviceContext, HotkeyPrefix hotkey)
            {
                for (int i = 0; i < layout.Rows.Length; i++)
                {
                    for (int j = 0; j < layout.Rows[i].Cells.Length; j++)
                    {
                        TextRendering.Layout.CellLayout cell = layout.Rows[i].Cells[j];
                        int contentWidth = 0;
                        int gapCount = 0;
                        int first = cell.Range.Start;
                        int last = first + cell.Range.Length - 1;
                        double gap = 0.0;
                        double carry = 0.0;
                        int x = 0;
                        int startChars = 0;
                        // Characters of the split run carried onto this line: the element's length
                        // minus the start offset.
                        if (cell.StartBreak != null)
                        {
                            startChars = layout.Runs[cell.StartBreak.RowIndex].Elements[cell.StartBreak.ItemIndex].CharCount - ((cell.StartBreak.ElementIndex > 0) ? cell.StartBreak.ElementIndex : 0);
                        }
                        int endChars = 0;
                        if (cell.EndBreak != null)
                        {
                            endChars = ((cell.EndBreak.ElementIndex > 0) ? cell.EndBreak.ElementIndex : 0);
                        }
                        // When both breaks fall in the same element of the same run, the line
                        // holds only the characters between the two offsets.
                        if (cell.StartBreak != null && cell.EndBreak != null && cell.StartBreak.RowIndex == cell.EndBreak.RowIndex && cell.StartBreak.ItemIndex == cell.EndBreak.ItemIndex)
                        {
                            startChars = ((cell.EndBreak.ElementIndex > 0) ? cell.EndBreak.ElementIndex : 0) - ((cell.StartBreak.ElementIndex > 0) ? cell.StartBreak.ElementIndex : 0);
                            endChars = 0;
                        }
                        contentWidth = TextRendering.Layout.BlockPainter.CellWidth(layout, i, j);
                        // Distributed leaves a row's last cell unjustified; Center and Justified
                        // apply to every cell.
                        bool justify = this.Justify == TextRendering.Layout.TextJustify.Center || this.Justify == TextRendering.Layout.TextJustify.Justified || (this.Justify == TextRendering.Layout.TextJustify.Distributed && j != layout.Rows[i].Cells.Length - 1);
                        bool gapAfterStart = false;
                        bool[] gapAfter = new bool[cell.Range.Length];
                        if (justify)
                        {
                            if (cell.StartBreak == null)
                            {
                                // Without a start break, leading spaces, line breaks and tabs are
                                // excluded from the gap range; trailing ones are excluded likewise
                                // when there is no end break.
                                while (first <= last && (layout.Runs[first].Kind == TextRendering.SegmentKind.Space || layout.Runs[first].Kind == TextRendering.SegmentKind.LineBreak || layout.Runs[first].Kind == TextRendering.SegmentKind.Tab))
                                {
                                    first++;
                                }
                            }
                            else if (layout.Runs[cell.StartBreak.RowIndex].Kind == TextRendering.SegmentKind.Container)
                            {
                                // A Container start break adds a gap between each of its carried
                                // characters.
                                gapCount += ((startChars > 0) ? (startChars - 1) : 0);
                                if (startChars > 0)
                                {
                                    if (cell.Range.Length != 0)
                                    {
                                        if (layout.Runs[cell.Range.Start].Kind == TextRendering.SegmentKind.Text || layout.Runs[cell.Range.Start].Kind == TextRendering.SegmentKind.Container)
                                        {
                                            gapAfterStart = true;
                                        }
                                    }
                                    else if (cell.EndBreak != null && cell.StartBreak.RowIndex != cell.EndBreak.RowIndex && cell.StartBreak.ItemIndex != cell.EndBreak.ItemIndex)
                                    {
                                        if (layout.Runs[cell.EndBreak.RowIndex].Kind == TextRendering.SegmentKind.Text || layout.Runs[cell.Range.Start].Kind == TextRendering.SegmentKind.Container)
                                        {
                                            gapAfterStart = true;
                                        }
                                    }
                                }
                            }
                            if (cell.EndBreak == null)
                            {
                                while (first <= last && (layout.Runs[last].Kind == TextRendering.SegmentKind.Space || layout.Runs[last].Kind == TextRendering.SegmentKind.LineBreak || layout.Runs[last].Kind == TextRendering.SegmentKind.Tab))
                                {
                                    last--;
                                }
                            }
                            else if (layout.Runs[cell.EndBreak.RowIndex].Kind == TextRendering.SegmentKind.Container)
                            {
                                gapCount += ((endChars > 0) ? (endChars - 1) : 0);
                            }
                            // Counts gaps: one per space, and for containers one between each
                            // character plus one after the run when text or a container follows; a
                            // text run followed by a container also gets one.
                            for (int k = first; k <= last; k++)
                            {
                                if (layout.Runs[k].Kind == TextRendering.SegmentKind.Space)
                                {
                                    gapCount++;
                                }
                                else if (layout.Runs[k].Kind == TextRendering.SegmentKind.Container && layout.Runs[k].Elements != null)
                                {
                                    for (int l = 0; l < layout.Runs[k].Elements.Length; l++)
                                    {
                                        gapCount += layout.Runs[k].Elements[l].CharCount;
                                    }
                                    gapCount--;
                                    if (k == cell.Range.Start + cell.Range.Length - 1)
                                    {
                                        if (cell.EndBreak != null && (layout.Runs[cell.EndBreak.RowIndex].Kind == TextRendering.SegmentKind.Container || layout.Runs[cell.EndBreak.RowIndex].Kind == TextRendering.SegmentKind.Text))
                                        {
                                            gapCount++;
                                            gapAfter[k - cell.Range.Start] = true;
                                        }
                                    }
                                    else if (layout.Runs[k + 1].Kind == TextRendering.SegmentKind.Container || layout.Runs[k + 1].Kind == TextRendering.SegmentKind.Text)
                                    {
                                        gapCount++;
                                        gapAfter[k - cell.Range.Start] = true;
                                    }
                                }
                                else if (layout.Runs[k].Kind == TextRendering.SegmentKind.Text && layout.Runs[k].Elements != null)
                                {
                                    if (k == cell.Range.Start + cell.Range.Length - 1)
                                    {
                                        if (cell.EndBreak != null && layout.Runs[cell.EndBreak.RowIndex].Kind == TextRendering.SegmentKind.Container)
                                        {
                                            gapCount++;
                                            gapAfter[k - cell.Range.Start] = true;
                                        }
                                    }
                                    else if (layout.Runs[k + 1].Kind == TextRendering.SegmentKind.Container)
                                    {
                                        gapCount++;
                                        gapAfter[k - cell.Range.Start] = true;
                                    }
                                }
                            }
                            if (gapCount < 0)
                            {
                                gapCount = 0;
                            }
                            // Justified adds two gaps; one is placed before the first item and the
                            // other remains as room after the last.
                            if (this.Justify == TextRendering.Layout.TextJustify.Justified)
                            {
                                gapCount += 2;
                            }
                            if (gapCount != 0)
                            {
                                // Spare width per gap, never negative.
                                gap = (cell.Bounds.Width - contentWidth) / (double)gapCount;
                                if (gap < 0.0)
                                {
                                    gap = 0.0;
                                }
                            }
                            else if (this.Justify == TextRendering.Layout.TextJustify.Center)
                            {
                                // Center with nothing to spread centers the content, clamped at 0.
                                x += (cell.Bounds.Width - contentWidth) / 2;
                                if (x < 0)
                                {
                                    x = 0;
                                }
                            }
                        }
                        else
                        {
                            switch (this.HorizontalPlacement)
                            {
                                case HorizontalAlignment2.c:
                                    x += cell.Bounds.Width - contentWidth;
                                    break;
                                case HorizontalAlignment2.d:
                                    x += (cell.Bounds.Width - contentWidth) / 2;
                                    break;
                            }
                        }
                        var size = cell.Bounds.Size;
                        if (this.Justify == TextRendering.Layout.TextJustify.Justified)
                        {
                            carry += gap;
                            int shift = (int)carry;
                            carry -= shift;
                            x += shift;
                            size.Width -= shift;
                        }
                        if (cell.StartBreak != null)
                        {
                            // A justified Container start break widens by its share of gaps; Tag
                            // records the extra for PaintPartial.
                            if (justify && layout.Runs[cell.StartBreak.RowIndex].Kind == TextRendering.SegmentKind.Container)
                            {
                                carry += ((startChars > 0) ? (startChars - 1) : 0) * gap;
                                int shift = (int)carry;
                                carry -= shift;
                                cell.StartBreak.Extent.Width += shift;
                                cell.StartBreak.Tag = shift;
                            }
                            cell.StartBreak.Location.X = x;
                            x += cell.StartBreak.Extent.Width;
                            if (gapAfterStart)
                            {
                                carry += gap;
                                int shift2 = (int)carry;
                                carry -= shift2;
                                x += shift2;
                            }
                            // Vertical placement c adds the cell height minus the break's height
                            // to its Y, d adds half of that, and any other value puts it at 0.
                            switch (this.VerticalPlacement)
                            {
                                case VerticalAlignment2.c:
                                    cell.StartBreak.Location.Y += size.Height - cell.StartBreak.Extent.Height;
                                    break;
                                case VerticalAlignment2.d:
                                    cell.StartBreak.Location.Y += (size.Height - cell.StartBreak.Extent.Height) / 2;
                                    break;
                                default:
                                    cell.StartBreak.Location.Y = 0;
                                    break;
                            }
                        }
                        // Display order comes from VisualOrder unless IsLogicalOrder asks for
                        // logical order.
                        int[] order;
                        if (this.RightToLeft && !this.IsLogicalOrder)
                        {
                            order = TextRendering.Layout.BlockPainter.VisualOrder(layout, reader, text, deviceContext, cell, this.RightToLeft, hotkey);
                        }
                        else if (this.IsLogicalOrder)
                        {
                            order = new int[cell.Range.Length];
                            for (int m = 0; m < cell.Range.Length; m++)
                            {
                                order[m] = m;
                            }
                        }
                        else
                        {
                            order = TextRendering.Layout.BlockPainter.VisualOrder(layout, reader, text, deviceContext, cell, this.RightToLeft, hotkey);
                        }
                        // order holds cell-relative run indexes in display order; each run is
                        // placed at x and x then advances by its width.
                        for (int n = 0; n < order.Length; n++)
                        {
                            int runIndex = cell.Range.Start + order[n];
                            TextRendering.Layout.RunLayout run = layout.Runs[runIndex];
                            if ((run.Kind == TextRendering.SegmentKind.Space || (run.Kind == TextRendering.SegmentKind.Container && run.Elements != null)) && gap != 0.0 && runIndex >= first && runIndex <= last)
                            {
                                if (run.Kind == TextRendering.SegmentKind.Space)
                                {
                                    carry += gap;
                                    int shift = (int)carry;
                                    carry -= shift;
                                    run.Location.X = x;
                                    x += run.Extent.Width + shift;
                                }
                                else
                                {
                                    // Spreads gaps across a container's characters: each element
                                    // grows by one gap per character after its first, stored in
                                    // Offset for PaintSpread, with one more gap between elements;
                                    // the run widens by the total.
                                    int elementX = 0;
                                    int added = 0;
                                    int e = 0;
                                    while (e < run.Elements.Length)
                                    {
                                        int chars = run.Elements[e].CharCount;
                                        if (chars > 0)
                                        {
                                            chars--;
                                        }
                                        carry += chars * gap;
                                        int shift = (int)carry;
                                        carry -= shift;
                                        added += shift;
                                        run.Elements[e].Location.X = elementX;
                                        run.Elements[e].Extent.Width += shift;
                                        run.Elements[e].Offset = shift;
                                        elementX += run.Elements[e].Extent.Width;
                                        if (e != run.Elements.Length - 1)
                                        {
                                            carry += gap;
                                            shift = (int)carry;
                                            carry -= shift;
                                            elementX += shift;
                                            added += shift;
                                        }
                                        e++;
                                    }
                                    run.Extent.Width += added;
                                    run.Location.X = x;
                                    x += run.Extent.Width;
                                }
                            }
                            else
                            {
                                run.Location.X = x;
                                x += run.Extent.Width;
                            }
                            if (gapAfter[n])
                            {
                                carry += gap;
                                int shift = (int)carry;
                                carry -= shift;
                                x += shift;
                            }
                            switch (this.VerticalPlacement)
                            {
                                case VerticalAlignment2.c:
                                    run.Location.Y += size.Height - run.Extent.Height;
                                    break;
                                case VerticalAlignment2.d:
                                    run.Location.Y += (size.Height - run.Extent.Height) / 2;
                                    break;
                                default:
                                    run.Location.Y = 0;
                                    break;
                            }
                        }
                        // The end break is placed after the runs unless it shares a run with the
                        // start break, which then already covers that text.
                        if (cell.EndBreak != null && (cell.StartBreak == null || cell.StartBreak.RowIndex != cell.EndBreak.RowIndex))
                        {
                            if (justify && layout.Runs[cell.EndBreak.RowIndex].Kind == TextRendering.SegmentKind.Container)
                            {
                                int chars = endChars;
                                if (chars > 0)
                                {
                                    chars--;
                                }
                                carry += chars * gap;
                                int shift = (int)carry;
                                carry -= shift;
                                cell.EndBreak.Extent.Width += shift;
                                cell.EndBreak.Tag = shift;
                            }
                            cell.EndBreak.Location.X = x;
                            x += cell.EndBreak.Extent.Width;
                            switch (this.VerticalPlacement)
                            {
                                case VerticalAlignment2.c:
                                    cell.EndBreak.Location.Y += size.Height - cell.EndBreak.Extent.Height;
                                    break;
                                case VerticalAlignment2.d:
                                    cell.EndBreak.Location.Y += (size.Height - cell.EndBreak.Extent.Height) / 2;
                                    break;
                                default:
                                    cell.EndBreak.Location.Y = 0;
                                    break;
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Rebuilds the cell's text by moving the reader to each run and joining its text,
            /// notes where each run starts in that string, asks ScriptStringAnalyse and
            /// ScriptStringGetOrder for each character's visual position, and sorts runs by the
            /// visual position of their first character.
            /// </summary>
            static int[] VisualOrder(TextRendering.Layout.LayoutResult layout, TextRendering.Layout.TextReader reader, ArabicTextElementList text, DeviceContext deviceContext, TextRendering.Layout.CellLayout cell, bool rightToLeft, HotkeyPrefix hotkey)
            {
                // Reset releases painters and rewinds, so ordering changes the reader's position
                // and the context's registered painters as a side effect.
                reader.Reset();
                string joined = "";
                var starts = new System.Collections.Hashtable();
                for (int i = 0; i < cell.Range.Length; i++)
                {
                    reader.MoveTo(cell.Range.Start + i);
                    var expand = reader.Expand();
                    if (expand == null)
                    {
                        TextRendering.TextSegment segment = reader.Current as TextRendering.TextSegment;
                        if (segment != null)
                        {
                            string part = text.GetText(segment.Range.Start, segment.Range.Length);
                            starts.Add(joined.Length, i);
                            joined += part;
                        }
                    }
                    else
                    {
                        string parts = "";
                        while (expand.MoveNext())
                        {
                            var child = expand.Current as TextRendering.TextSegment;
                            string part = text.GetText(child.Range.Start, child.Range.Length);
                            parts += part;
                        }
                        starts.Add(joined.Length, i);
                        joined += parts;
                    }
                }
                // No text: an empty order, so nothing in the cell gets positioned.
                if (joined == null || joined == "")
                {
                    return new int[0];
                }
                ScriptNative.ScriptAnalysis analysis = default(ScriptNative.ScriptAnalysis);
                ScriptNative.ScriptControl control = default(ScriptNative.ScriptControl);
                ScriptNative.ScriptState state = default(ScriptNative.ScriptState);
                nint items = System.IntPtr.Zero;
                // Flags b, h and m are always passed; i is added for right-to-left and k for the
                // Show and Hide hotkey modes. The glyph buffer is sized at 1.5 times the string
                // length plus 16.
                if (rightToLeft)
                {
                    if (hotkey == System.Drawing.Text.HotkeyPrefix.Show || hotkey == System.Drawing.Text.HotkeyPrefix.Hide)
                    {
                        ScriptNative.ScriptStringAnalyse(deviceContext.Hdc, joined, joined.Length, (int)(1.5 * joined.Length) + 16, -1, (ScriptNative.ScriptItemFlags.b | ScriptNative.ScriptItemFlags.h | ScriptNative.ScriptItemFlags.i | ScriptNative.ScriptItemFlags.k | ScriptNative.ScriptItemFlags.m), 0, ref analysis, ref control, null, ref state, null, ref items);
                    }
                    else
                    {
                        ScriptNative.ScriptStringAnalyse(deviceContext.Hdc, joined, joined.Length, (int)(1.5 * joined.Length) + 16, -1, (ScriptNative.ScriptItemFlags.b | ScriptNative.ScriptItemFlags.h | ScriptNative.ScriptItemFlags.i | ScriptNative.ScriptItemFlags.m), 0, ref analysis, ref control, null, ref state, null, ref items);
                    }
                }
                else if (hotkey == System.Drawing.Text.HotkeyPrefix.Show || hotkey == System.Drawing.Text.HotkeyPrefix.Hide)
                {
                    ScriptNative.ScriptStringAnalyse(deviceContext.Hdc, joined, joined.Length, (int)(1.5 * joined.Length) + 16, -1, (ScriptNative.ScriptItemFlags.b | ScriptNative.ScriptItemFlags.h | ScriptNative.ScriptItemFlags.k | ScriptNative.ScriptItemFlags.m), 0, ref analysis, ref control, null, ref state, null, ref items);
                }
                else
                {
                    ScriptNative.ScriptStringAnalyse(deviceContext.Hdc, joined, joined.Length, (int)(1.5 * joined.Length) + 16, -1, (ScriptNative.ScriptItemFlags.b | ScriptNative.ScriptItemFlags.h | ScriptNative.ScriptItemFlags.m), 0, ref analysis, ref control, null, ref state, null, ref items);
                }
                int[] visualPositions = new int[joined.Length];
                // visualPositions receives one entry per character of joined.
                ScriptNative.ScriptStringGetOrder(items, visualPositions);
                if (items != System.IntPtr.Zero)
                {
                    ScriptNative.ScriptStringFree(ref items);
                }
                var ordered = new System.Collections.ArrayList();
                // Only characters that begin a run contribute a sort key.
                for (int j = 0; j < visualPositions.Length; j++)
                {
                    int position = j;
                    int sortKey = visualPositions[j];
                    if (starts.ContainsKey(position))
                    {
                        int runIndex = (int)starts[position];
                        var item = new TextRendering.Layout.BlockPainter.VisualOrderItem();
                        item.Index = runIndex;
                        item.SortKey = sortKey;
                        ordered.Add(item);
                    }
                }
                ordered.Sort(new TextRendering.Layout.BlockPainter.OrderComparer());
                var result = new int[ordered.Count];
                int l = 0;
                foreach (TextRendering.Layout.BlockPainter.VisualOrderItem item in ordered)
                {
                    result[l++] = item.Index;
                }
                return result;
            }

            /// <summary>
            /// With LineAlign set, spreads spare block height across lines and repositions rows and
            /// cells; then, whatever the mode, aligns elements vertically within their runs and
            /// within the boxes of split runs.
            /// </summary>
            protected virtual void ArrangeVertically(TextRendering.Layout.LayoutResult rects)
            {
                VerticalAlignment2 placement;
                if (this.LineAlign != TextRendering.Layout.TextJustify.Default)
                {
                    // Counts lines, an empty row counting as one, and sums their heights plus row
                    // margins.
                    int count = 0;
                    int total = 0;
                    for (int i = 0; i < rects.Rows.Length; i++)
                    {
                        if (rects.Rows[i].Cells.Length == 0)
                        {
                            total += rects.Rows[i].Bounds.Height;
                            count++;
                        }
                        else
                        {
                            for (int j = 0; j < rects.Rows[i].Cells.Length; j++)
                            {
                                total += rects.Rows[i].Cells[j].Extent.Height;
                            }
                            count += rects.Rows[i].Cells.Length;
                        }
                        total += rects.Rows[i].Margins.Top + rects.Rows[i].Margins.Bottom;
                    }
                    double gap = 0.0;
                    int y = 0;
                    if (count != 0)
                    {
                        if (count == 1)
                        {
                            if (this.LineAlign == TextRendering.Layout.TextJustify.Center || this.LineAlign == TextRendering.Layout.TextJustify.Justified)
                            {
                                y = (rects.Bounds.Height - total) / 2;
                            }
                        }
                        else if (this.LineAlign == TextRendering.Layout.TextJustify.Justified)
                        {
                            gap = (rects.Bounds.Height - total) / (double)(count + 1);
                        }
                        else
                        {
                            gap = (rects.Bounds.Height - total) / (double)(count - 1);
                        }
                    }
                    if (gap < 0.0)
                    {
                        gap = 0.0;
                    }
                    double carry = 0.0;
                    int shift = 0;
                    if (count > 1 && this.LineAlign == TextRendering.Layout.TextJustify.Justified)
                    {
                        carry += gap;
                        shift = (int)carry;
                        carry -= shift;
                        y += shift;
                    }
                    int[] rowOrder = new int[rects.Rows.Length];
                    for (int k = 0; k < rects.Rows.Length; k++)
                    {
                        rowOrder[k] = k;
                    }
                    // Logical order without RightToLeft stacks rows, and cells within rows, in
                    // reverse.
                    if (this.IsLogicalOrder && !this.RightToLeft)
                    {
                        Array.Reverse(rowOrder);
                    }
                    for (int l = 0; l < rowOrder.Length; l++)
                    {
                        int rowIndex = rowOrder[l];
                        // The row takes y; its cells restart at 0 within it, each followed by a
                        // gap, and the row's height is recomputed without the final gap.
                        rects.Rows[rowIndex].Location.Y = y;
                        y = 0;
                        if (rects.Rows[rowIndex].Cells.Length != 0)
                        {
                            int[] cellOrder = new int[rects.Rows[rowIndex].Cells.Length];
                            for (int m = 0; m < rects.Rows[rowIndex].Cells.Length; m++)
                            {
                                cellOrder[m] = m;
                            }
                            if (this.IsLogicalOrder && !this.RightToLeft)
                            {
                                Array.Reverse(cellOrder);
                            }
                            for (int n = 0; n < rects.Rows[rowIndex].Cells.Length; n++)
                            {
                                int cellIndex = cellOrder[n];
                                rects.Rows[rowIndex].Cells[cellIndex].Location.Y = y;
                                y += rects.Rows[rowIndex].Cells[cellIndex].Extent.Height;
                                carry += gap;
                                shift = (int)carry;
                                carry -= shift;
                                y += shift;
                            }
                            rects.Rows[rowIndex].Extent.Height = y - shift + rects.Rows[rowIndex].Margins.Top + rects.Rows[rowIndex].Margins.Bottom;
                        }
                        else
                        {
                            carry += gap;
                            shift = (int)carry;
                            carry -= shift;
                        }
                        // The next row starts after this one plus the last gap.
                        y = rects.Rows[rowIndex].Location.Y + rects.Rows[rowIndex].Extent.Height + shift;
                    }
                }
                if (this.DefaultVerticalPlacement == VerticalAlignment2.a)
                {
                    placement = this.VerticalPlacement;
                }
                else
                {
                    placement = this.DefaultVerticalPlacement;
                }
                // Aligns each element within its run's height: c to the bottom, d centered,
                // otherwise at the top.
                for (int r = 0; r < rects.Runs.Length; r++)
                {
                    TextRendering.Layout.RunLayout run = rects.Runs[r];
                    if (run.Elements != null)
                    {
                        for (int e = 0; e < run.Elements.Length; e++)
                        {
                            switch (placement)
                            {
                                case VerticalAlignment2.c:
                                    run.Elements[e].Location.Y = run.Extent.Height - run.Elements[e].Extent.Height;
                                    break;
                                case VerticalAlignment2.d:
                                    run.Elements[e].Location.Y = (run.Extent.Height - run.Elements[e].Extent.Height) / 2;
                                    break;
                                default:
                                    run.Elements[e].Location.Y = 0;
                                    break;
                            }
                        }
                    }
                }
                for (int i = 0; i < rects.Rows.Length; i++)
                {
                    for (int j = 0; j < rects.Rows[i].Cells.Length; j++)
                    {
                        TextRendering.Layout.CellLayout cell = rects.Rows[i].Cells[j];
                        // Elements of a split run inside a break box are aligned to the start
                        // break's height instead of the run's.
                        if (cell.StartBreak != null && cell.EndBreak != null && cell.StartBreak.RowIndex == cell.EndBreak.RowIndex && cell.StartBreak.ItemIndex != cell.EndBreak.ItemIndex)
                        {
                            TextRendering.Layout.RunLayout run = rects.Runs[cell.StartBreak.RowIndex];
                            for (int k = cell.StartBreak.ItemIndex; k <= cell.EndBreak.ItemIndex; k++)
                            {
                                switch (placement)
                                {
                                    case VerticalAlignment2.c:
                                        run.Elements[k].Location.Y = cell.StartBreak.Extent.Height - run.Elements[k].Extent.Height;
                                        break;
                                    case VerticalAlignment2.d:
                                        run.Elements[k].Location.Y = (cell.StartBreak.Extent.Height - run.Elements[k].Extent.Height) / 2;
                                        break;
                                    default:
                                        run.Elements[k].Location.Y = 0;
                                        break;
                                }
                            }
                            if (cell.EndBreak.ElementIndex != -1)
                            {
                                run.Elements[cell.EndBreak.ItemIndex].Location.X = run.Elements[cell.EndBreak.ItemIndex].Location.Y;
                            }
                        }
                        if (cell.StartBreak != null)
                        {
                            TextRendering.Layout.RunLayout run = rects.Runs[cell.StartBreak.RowIndex];
                            for (int k = cell.StartBreak.ItemIndex; k < run.Elements.Length; k++)
                            {
                                switch (placement)
                                {
                                    case VerticalAlignment2.c:
                                        run.Elements[k].Location.Y = cell.StartBreak.Extent.Height - run.Elements[k].Extent.Height;
                                        break;
                                    case VerticalAlignment2.d:
                                        run.Elements[k].Location.Y = (cell.StartBreak.Extent.Height - run.Elements[k].Extent.Height) / 2;
                                        break;
                                    default:
                                        run.Elements[k].Location.Y = 0;
                                        break;
                                }
                            }
                        }
                        if (cell.EndBreak != null)
                        {
                            TextRendering.Layout.RunLayout run = rects.Runs[cell.EndBreak.RowIndex];
                            for (int k = 0; k <= cell.EndBreak.ItemIndex; k++)
                            {
                                switch (placement)
                                {
                                    case VerticalAlignment2.c:
                                        run.Elements[k].Location.Y = cell.EndBreak.Extent.Height - run.Elements[k].Extent.Height;
                                        break;
                                    case VerticalAlignment2.d:
                                        run.Elements[k].Location.Y = (cell.EndBreak.Extent.Height - run.Elements[k].Extent.Height) / 2;
                                        break;
                                    default:
                                        run.Elements[k].Location.Y = 0;
                                        break;
                                }
                            }
                            if (cell.EndBreak.ElementIndex != -1)
                            {
                                run.Elements[cell.EndBreak.ItemIndex].Location.X = run.Elements[cell.EndBreak.ItemIndex].Location.Y;
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Width of a line's content: the start break's width, every run in Range, and the end
            /// break's width unless both breaks lie in the same run.
            /// </summary>
            public static int CellWidth(TextRendering.Layout.LayoutResult layout, int row, int column)
            {
                TextRendering.Layout.CellLayout cell = layout.Rows[row].Cells[column];
                int width = 0;
                int count = 0;
                if (cell.EndBreak != null)
                {
                    count = cell.Range.Length;
                }
                else if (count == 0)
                {
                    count = cell.Range.Length;
                }
                if (cell.StartBreak != null)
                {
                    width += cell.StartBreak.Extent.Width;
                }
                for (int k = 0; k < count; k++)
                {
                    width += layout.Runs[cell.Range.Start + k].Extent.Width;
                }
                if (cell.EndBreak != null && (cell.StartBreak == null || cell.StartBreak.RowIndex != cell.EndBreak.RowIndex))
                {
                    width += cell.EndBreak.Extent.Width;
                }
                return width;
            }
        }


        /// <summary>
        /// Draws a positioned layout through one IPainter, visiting rows, cells and runs and moving
        /// the reader to each run first, so the registered painters match that run's place in the
        /// text.
        /// </summary>
        internal class LayoutPainter
        {
            /// <summary>
            /// Holds the sine and cosine of an angle for shifting cells while a rotated transform
            /// is active.
            /// </summary>
            public class RotationTransform
            {
                private double _sin;

                private double _cos;

                public RotationTransform(double angle)
                {
                    this._sin = System.Math.Sin(angle);
                    this._cos = System.Math.Cos(angle);
                }

                /// <summary>
                /// Leaves bounds unchanged and always returns true.
                /// </summary>
                public bool AdjustBounds(ref System.Drawing.Rectangle bounds, TextRendering.Layout.LayoutResult layout, int rowIndex)
                {
                    return true;
                }

                /// <summary>
                /// Moves the cell by (row Y + row top margin + cell bottom) times cos/sin,
                /// truncated to int, when the sine is not zero; a zero cosine leaves it in place.
                /// </summary>
                public bool ShiftForRotation(ref System.Drawing.Rectangle bounds, TextRendering.Layout.LayoutResult layout, int rowIndex, int cellIndex, int index)
                {
                    if (this._sin != 0.0)
                    {
                        if (this._cos > 0.0)
                        {
                            bounds.X += (int)((layout.Rows[rowIndex].Location.Y + layout.Rows[rowIndex].Margins.Top + bounds.Bottom) * this._cos / this._sin);
                        }
                        else if (this._cos < 0.0)
                        {
                            bounds.X -= (int)((layout.Rows[rowIndex].Location.Y + layout.Rows[rowIndex].Margins.Top + bounds.Bottom) * -this._cos / this._sin);
                        }
                    }
                    return true;
                }
            }

            TextRendering.IPainter _painter;

            public TextRendering.Layout.LayoutPainter.RotationTransform Rotation;

            public LayoutPainter(TextRendering.IPainter painter)
            {
                this._painter = painter;
            }

            /// <summary>
            /// Walks every row and cell, offsetting boxes by origin, block margins, row margins and
            /// cell margins. A cell whose two breaks lie in one run is painted as a single partial
            /// piece; otherwise its start break, whole runs and end break are painted in turn.
            /// </summary>
            public void PaintBlock(object context, System.Drawing.Point origin, TextRendering.Layout.LayoutResult rects, TextRendering.Layout.TextReader reader)
            {
                int index = 0;
                for (int i = 0; i < rects.Rows.Length; i++)
                {
                    TextRendering.Layout.RowLayout row = rects.Rows[i];
                    var rowBounds = new System.Drawing.Rectangle(row.Location, row.Extent);
                    // AdjustRowBounds and AdjustCellBounds can skip painting by returning false;
                    // the base versions always return true.
                    if (!this.AdjustRowBounds(ref rowBounds, rects, i))
                    {
                        index += row.Cells.Length;
                    }
                    else
                    {
                        rowBounds.Offset(origin.X + rects.Margins.Left, origin.Y + rects.Margins.Top);
                        for (int j = 0; j < row.Cells.Length; j++, index++)
                        {
                            TextRendering.Layout.CellLayout cell = row.Cells[j];
                            var cellBounds = new System.Drawing.Rectangle(cell.Location, cell.Extent);
                            if (!this.AdjustCellBounds(ref cellBounds, rects, i, j, index))
                            {
                                index++;
                            }
                            else
                            {
                                cellBounds.Offset(rowBounds.X + row.Margins.Left, rowBounds.Y + row.Margins.Top);
                                if (cell.StartBreak != null && cell.EndBreak != null && cell.StartBreak.RowIndex == cell.EndBreak.RowIndex)
                                {
                                    TextRendering.Layout.BreakPoint start = cell.StartBreak;
                                    var breakBounds = new System.Drawing.Rectangle(start.Location, start.Extent);
                                    breakBounds.Offset(cellBounds.X + cell.Margins.Left, cellBounds.Y + cell.Margins.Top);
                                    reader.MoveTo(start.RowIndex);
                                    this.PaintPartial(context, breakBounds, reader, rects.Runs[start.RowIndex], cell.StartBreak, cell.EndBreak);
                                }
                                else
                                {
                                    if (cell.StartBreak != null)
                                    {
                                        TextRendering.Layout.BreakPoint start = cell.StartBreak;
                                        var startBounds = new System.Drawing.Rectangle(start.Location, start.Extent);
                                        startBounds.Offset(cellBounds.X + cell.Margins.Left, cellBounds.Y + cell.Margins.Top);
                                        reader.MoveTo(start.RowIndex);
                                        this.PaintPartial(context, startBounds, reader, rects.Runs[start.RowIndex], cell.StartBreak, null);
                                    }
                                    if (cell.Range.Length != 0)
                                    {
                                        reader.MoveTo(cell.Range.Start);
                                        for (int k = 0; k < cell.Range.Length; k++)
                                        {
                                            TextRendering.Layout.RunLayout run = rects.Runs[cell.Range.Start + k];
                                            var runBounds = new System.Drawing.Rectangle(run.Location, run.Extent);
                                            runBounds.Offset(cellBounds.X + cell.Margins.Left, cellBounds.Y + cell.Margins.Top);
                                            reader.MoveTo(cell.Range.Start + k);
                                            System.Drawing.Rectangle paintBounds = new System.Drawing.Rectangle(runBounds.Left, runBounds.Top, runBounds.Width, runBounds.Height);
                                            // Moving the reader before each run also brings in or
                                            // releases attachment painters for that position; the
                                            // last run of a cell without an end break is flagged.
                                            this.PaintRun(context, paintBounds, reader, run, cell.EndBreak == null && k == cell.Range.Length - 1);
                                        }
                                    }
                                    if (cell.EndBreak != null)
                                    {
                                        TextRendering.Layout.BreakPoint end = cell.EndBreak;
                                        var endBounds = new System.Drawing.Rectangle(end.Location, end.Extent);
                                        endBounds.Offset(cellBounds.X + cell.Margins.Left, cellBounds.Y + cell.Margins.Top);
                                        reader.MoveTo(end.RowIndex);
                                        this.PaintPartial(context, endBounds, reader, rects.Runs[end.RowIndex], null, cell.EndBreak);
                                    }
                                }
                                index++;
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Runs without pieces paint reader.Current whole. Non-container runs paint each piece
            /// in its element box with the run's Direction copied onto it; container runs paint
            /// each piece through PaintSpread with that element's justification Offset.
            /// </summary>
            void PaintRun(object context, System.Drawing.Rectangle bounds, TextRendering.Layout.TextReader reader, TextRendering.Layout.RunLayout row, bool isLastIndex)
            {
                var expand = reader.Expand();
                int index;
                if (expand == null)
                {
                    this._painter.Paint(context, bounds, reader.Current, row.Level);
                    return;
                }
                if (row.Kind != TextRendering.SegmentKind.Container)
                {
                    index = 0;
                    while (expand.MoveNext())
                    {
                        var elementBounds = new System.Drawing.Rectangle(row.Elements[index].Location, row.Elements[index].Extent);
                        elementBounds.Offset(bounds.X, bounds.Y);
                        var segment = (TextRendering.TextSegment)expand.Current;
                        segment.Direction = row.Direction;
                        this._painter.Paint(context, elementBounds, segment, row.Level);
                        index++;
                    }
                    return;
                }
                index = 0;
                while (expand.MoveNext())
                {
                    var segment = (TextRendering.TextSegment)expand.Current;
                    segment.IsDoubleWidth = row.IsDoubleWidth;

                    var elementBounds = new System.Drawing.Rectangle(row.Elements[index].Location, row.Elements[index].Extent);
                    elementBounds.Offset(bounds.X, bounds.Y);

                    this.PaintSpread(context, elementBounds, segment, row.Elements[index].Offset, row.Level);
                    index++;
                }
            }

            /// <summary>
            /// Paints a segment in one call when there is no extra width; otherwise one character
            /// at a time, stepping by an even share of the box plus extra. Example: width 60, extra
            /// 6, 4 characters: step (60 + 2) / 4 = 15.5, so the characters start 0, 15, 31 and 46
            /// from bounds.X.
            /// </summary>
            void PaintSpread(object context, System.Drawing.Rectangle bounds, object item, int extra, int level)
            {
                if (item == null)
                {
                    return;
                }
                if (extra == 0 && item is TextRendering.TextSegment)
                {
                    this._painter.Paint(context, bounds, item, level);
                    return;
                }
                var segment = item as TextRendering.TextSegment;
                double step;
                // A one-character segment gets step 0.
                if (segment.Range.Length - 1 > 0)
                {
                    step = (bounds.Width + extra / (double)(segment.Range.Length - 1)) / segment.Range.Length;
                }
                else
                {
                    step = 0.0;
                }
                double carry = 0.0;
                int doubled = 0;
                for (int i = 0; i < segment.Range.Length; i++)
                {
                    int count = 1;
                    int shift = 0;
                    // A double-width segment paints its first two characters as one unit, nudging
                    // x by half of the step's whole part before and four tenths of it after.
                    if (segment.IsDoubleWidth && doubled == 0)
                    {
                        count = 2;
                        doubled++;
                        carry += step;
                        shift = (int)carry;
                        carry -= shift;
                        bounds.X += (int)System.Math.Truncate(shift / 2.0);
                    }
                    this._painter.Paint(context, bounds, new TextRendering.TextSegment(new TextRendering.TextRange(segment.Range.Start + i, count), segment.Kind), level);
                    if (count == 2)
                    {
                        i++;
                        bounds.X += (int)System.Math.Truncate(shift * 4.0 / 10.0);
                    }
                    carry += step;
                    int advance = (int)carry;
                    carry -= advance;
                    bounds.X += advance;
                }
            }

            /// <summary>
            /// Paints the part of a split run between two breaks; a null begin means from the run's
            /// first element and a null end through its last. Within an element, ElementIndex -1
            /// means the element's edge, otherwise a character offset.
            /// </summary>
            void PaintPartial(object context, System.Drawing.Rectangle bounds, TextRendering.Layout.TextReader reader, TextRendering.Layout.RunLayout row, TextRendering.Layout.BreakPoint begin, TextRendering.Layout.BreakPoint end)
            {
                var expand = reader.Expand();
                if (begin == null || end == null)
                {
                    if (expand.CurrentIndex == -1)
                    {
                        expand.MoveNext();
                    }
                }
                int firstItem = (begin == null) ? 0 : begin.ItemIndex;
                int firstChar = (begin == null) ? -1 : begin.ElementIndex;
                int lastItem = (end == null) ? (row.Elements.Length - 1) : end.ItemIndex;
                int lastChar = (end == null) ? -1 : end.ElementIndex;
                // Both breaks in one element: paint just that character range, spreading the
                // break's Tag over it.
                if (firstItem == lastItem && (firstChar != -1 || lastChar != -1))
                {
                    var segment = expand.Current as TextRendering.TextSegment;
                    if (segment == null)
                    {
                        expand.MoveNext();
                        segment = (expand.Current as TextRendering.TextSegment);
                    }
                    if (segment == null)
                    {
                        return;
                    }
                    if (firstChar == -1)
                    {
                        PaintSpread(context, bounds, new TextRendering.TextSegment(new TextRendering.TextRange(segment.Range.Start, lastChar + 1), segment.Kind), end.Tag, row.Level);
                        return;
                    }
                    if (lastChar == -1)
                    {
                        if (segment.Range.Length - firstChar > 0)
                        {
                            PaintSpread(context, bounds, new TextRendering.TextSegment(new TextRendering.TextRange(segment.Range.Start + firstChar, segment.Range.Length - firstChar), segment.Kind), begin.Tag, row.Level);
                        }
                        expand.MoveNext();
                        return;
                    }
                    if (lastChar - firstChar + 1 > 0)
                    {
                        PaintSpread(context, bounds, new TextRendering.TextSegment(new TextRendering.TextRange(segment.Range.Start + firstChar, lastChar - firstChar + 1), segment.Kind), begin.Tag, row.Level);
                        return;
                    }
                }
                else
                {
                    // Across elements: the partial first element, whole middle elements and the
                    // partial last element, each in its own box.
                    if (firstChar != -1)
                    {
                        firstItem++;
                    }
                    if (lastChar != -1)
                    {
                        lastItem--;
                    }
                    if (firstChar != -1)
                    {
                        var segment = expand.Current as TextRendering.TextSegment;
                        if (segment == null)
                        {
                            return;
                        }
                        if (segment.Range.Length - firstChar != 0)
                        {
                            var partBounds = bounds;
                            partBounds.Size = row.Elements[firstItem - 1].Extent;
                            if (firstItem < row.Elements.Length)
                            {
                                partBounds.Width = row.Elements[firstItem].Location.X;
                            }
                            partBounds.Y += row.Elements[firstItem - 1].Location.Y;
                            PaintSpread(context, partBounds, new TextRendering.TextSegment(new TextRendering.TextRange(segment.Range.Start + firstChar, segment.Range.Length - firstChar), segment.Kind), begin.Tag, row.Level);
                        }
                        expand.MoveNext();
                    }
                    for (int i = firstItem; i <= lastItem; i++)
                    {
                        var partBounds = bounds;
                        partBounds.Size = row.Elements[i].Extent;
                        partBounds.X += row.Elements[i].Location.X;
                        partBounds.Y += row.Elements[i].Location.Y;
                        PaintSpread(context, partBounds, expand.Current, row.Elements[i].Offset, row.Level);
                        expand.MoveNext();
                    }
                    if (lastChar == -1)
                    {
                        return;
                    }
                    var last = expand.Current as TextRendering.TextSegment;
                    if (last == null)
                    {
                        return;
                    }
                    var lastBounds = bounds;
                    lastBounds.Size = row.Elements[lastItem + 1].Extent;
                    if (lastChar > 0)
                    {
                        lastBounds.X += row.Elements[lastItem].Location.X + row.Elements[lastItem].Extent.Width;
                        lastBounds.Width -= row.Elements[lastItem].Location.X + row.Elements[lastItem].Extent.Width;
                    }
                    lastBounds.Y += row.Elements[lastItem + 1].Location.Y;
                    PaintSpread(context, lastBounds, new TextRendering.TextSegment(new TextRendering.TextRange(last.Range.Start, lastChar + 1), last.Kind), end.Tag, row.Level);
                }
            }

            /// <summary>
            /// Overridable hook; the base version lets Rotation adjust bounds and always paints.
            /// </summary>
            protected virtual bool AdjustRowBounds(ref System.Drawing.Rectangle bounds, TextRendering.Layout.LayoutResult rects, int linePos)
            {
                if (this.Rotation != null)
                {
                    this.Rotation.AdjustBounds(ref bounds, rects, linePos);
                }
                return true;
            }

            protected virtual bool AdjustCellBounds(ref System.Drawing.Rectangle bounds, TextRendering.Layout.LayoutResult rects, int linePos, int regionPos, int index)
            {
                if (this.Rotation != null)
                {
                    this.Rotation.ShiftForRotation(ref bounds, rects, linePos, regionPos, index);
                }
                return true;
            }
        }


        /// <summary>
        /// Paints a LayoutResult at an angle by setting a world transform on the device context,
        /// then restores the previous transform, graphics mode and Rotation.
        /// </summary>
        internal class RotatedPainter
        {
            TextRendering.Layout.LayoutPainter _layoutPainter;

            public RotatedPainter(TextRendering.Layout.LayoutPainter layoutPainter)
            {
                this._layoutPainter = layoutPainter;
            }

            public void Paint(object context, Rectangle bounds, TextRendering.Layout.LayoutResult rects, TextRendering.Layout.TextReader reader, TextRendering.Layout.LayoutFactory factory, HorizontalAlignment2 horizontal, VerticalAlignment2 vertical, HorizontalAlignment2 lineAlignment, TextRendering.Layout.TextJustify justify, double angle)
            {
                this.PaintRotated(context, bounds, rects, reader, factory, horizontal, vertical, lineAlignment, justify, angle, true);
            }

            /// <summary>
            /// Angles are in radians. Four cases are handled: sin &lt; 0 with cos &gt;= 0, no
            /// rotation, sin &gt; 0 with cos &gt;= 0, and a half turn; for other angles nothing is
            /// painted, though the saved state is still restored.
            /// </summary>
            public void PaintRotated(object context, Rectangle bounds, TextRendering.Layout.LayoutResult rects, TextRendering.Layout.TextReader reader, TextRendering.Layout.LayoutFactory factory, HorizontalAlignment2 horizontal, VerticalAlignment2 vertical, HorizontalAlignment2 lineAlignment, TextRendering.Layout.TextJustify justify, double angle, bool flip)
            {
                DeviceContext deviceContext = (context as TextRendering.Layout.RenderContext).Host;
                // Saved here and put back at the end.
                DeviceMode oldMode = deviceContext.GraphicsMode;
                AffineMatrix oldTransform = deviceContext.WorldTransform;
                TextRendering.Layout.LayoutPainter.RotationTransform oldRotation = this._layoutPainter.Rotation;
                deviceContext.GraphicsMode = DeviceMode.b;
                AffineMatrix matrix = deviceContext.WorldTransform;
                double sin = System.Math.Sin(angle);
                double cos = System.Math.Cos(angle);
                // Values within 1e-11 of zero become exactly zero, so quarter and half turns reach
                // the exact comparisons that follow.
                if (System.Math.Abs(cos) < 1E-11)
                {
                    cos = 0.0;
                }
                if (System.Math.Abs(sin) < 1E-11)
                {
                    sin = 0.0;
                }
                // With Default justification a line alignment of a is treated as b; any other
                // justification forces a.
                if (justify == TextRendering.Layout.TextJustify.Default)
                {
                    if (lineAlignment == HorizontalAlignment2.a)
                    {
                        lineAlignment = HorizontalAlignment2.b;
                    }
                }
                else
                {
                    lineAlignment = HorizontalAlignment2.a;
                }
                if (sin < 0.0 && cos >= 0.0)
                {
                    if (flip)
                    {
                        matrix.Translate(bounds.Left, bounds.Bottom);
                        int offsetX;
                        int offsetY;
                        System.Drawing.Size rotated;
                        // Called with -angle; size is the bounding size of the rotated block, and
                        // offsetY is that height minus the rotated content height.
                        var size = this.GetRotatedBoundsDetailed(rects, -angle, out offsetX, out offsetY, out rotated);
                        switch (horizontal)
                        {
                            case HorizontalAlignment2.a:
                            case HorizontalAlignment2.b:
                                switch (vertical)
                                {
                                    case VerticalAlignment2.b:
                                        matrix.Translate(-(int)(offsetY * cos / sin), -offsetY);
                                        break;
                                    case VerticalAlignment2.a:
                                    case VerticalAlignment2.d:
                                        matrix.Translate(-(int)(offsetY * cos / sin / 2.0), -offsetY / 2);
                                        break;
                                }
                                break;
                            case HorizontalAlignment2.d:
                                matrix.Translate((bounds.Width - size.Width) / 2, 0.0);
                                switch (vertical)
                                {
                                    case VerticalAlignment2.b:
                                        matrix.Translate(-(int)(offsetY * cos / sin) / 2, -(offsetY / 2));
                                        break;
                                    case VerticalAlignment2.c:
                                        matrix.Translate((int)(offsetY * cos / sin / 2.0), offsetY / 2);
                                        break;
                                }
                                break;
                            case HorizontalAlignment2.c:
                                matrix.Translate(bounds.Width - size.Width, 0.0);
                                switch (vertical)
                                {
                                    case VerticalAlignment2.a:
                                    case VerticalAlignment2.d:
                                        matrix.Translate((int)(offsetY * cos / sin / 2.0), offsetY / 2);
                                        break;
                                    case VerticalAlignment2.c:
                                        matrix.Translate((int)(offsetY * cos / sin), offsetY);
                                        break;
                                }
                                break;
                        }
                        // The shift by -offsetX and the rotation are appended after the alignment
                        // translations.
                        matrix.TranslateBy(0.0, -offsetX, System.Drawing.Drawing2D.MatrixOrder.Append);
                        matrix.RotateBy(angle, System.Drawing.Drawing2D.MatrixOrder.Append);
                        // While this is set, LayoutPainter shifts each cell by cos/sin times its
                        // depth.
                        this._layoutPainter.Rotation = new TextRendering.Layout.LayoutPainter.RotationTransform(-angle);
                        deviceContext.WorldTransform = matrix;
                        int firstHeight;
                        if (rects.Rows.Length == 0)
                        {
                            firstHeight = 0;
                        }
                        else if (rects.Rows[0].Cells.Length == 0)
                        {
                            firstHeight = rects.Rows[0].Extent.Height;
                        }
                        else
                        {
                            firstHeight = rects.Rows[0].Cells[0].Extent.Height;
                        }
                        // The origin's X pre-shifts by the first line's height times cos/sin.
                        this._layoutPainter.PaintBlock(context, new System.Drawing.Point((int)(firstHeight * cos / sin), 0), rects, reader);
                    }
                    else
                    {
                        matrix.Translate(bounds.Left, bounds.Bottom);
                        int offsetX;
                        int offsetY;
                        var size = this.GetRotatedBounds(rects, -angle, out offsetX, out offsetY);
                        switch (vertical)
                        {
                            case VerticalAlignment2.b:
                                matrix.Translate(0.0, -(bounds.Height - size.Height));
                                switch (lineAlignment)
                                {
                                    case HorizontalAlignment2.b:
                                        matrix.Translate(0.0, -offsetY);
                                        break;
                                    case HorizontalAlignment2.d:
                                        matrix.Translate(0.0, -offsetY / 2);
                                        break;
                                }
                                break;
                            case VerticalAlignment2.a:
                            case VerticalAlignment2.d:
                                matrix.Translate(0.0, -(bounds.Height - size.Height) / 2);
                                switch (lineAlignment)
                                {
                                    case HorizontalAlignment2.b:
                                        matrix.Translate(0.0, -offsetY / 2);
                                        break;
                                    case HorizontalAlignment2.c:
                                        matrix.Translate(0.0, offsetY / 2);
                                        break;
                                }
                                break;
                            case VerticalAlignment2.c:
                                switch (lineAlignment)
                                {
                                    case HorizontalAlignment2.d:
                                        matrix.Translate(0.0, offsetY / 2);
                                        break;
                                    case HorizontalAlignment2.c:
                                        matrix.Translate(0.0, offsetY);
                                        break;
                                }
                                break;
                        }
                        switch (horizontal)
                        {
                            case HorizontalAlignment2.d:
                                matrix.Translate((bounds.Width - size.Width) / 2, 0.0);
                                break;
                            case HorizontalAlignment2.c:
                                matrix.Translate(bounds.Width - size.Width, 0.0);
                                break;
                        }
                        matrix.TranslateBy(0.0, -offsetX, System.Drawing.Drawing2D.MatrixOrder.Append);
                        matrix.RotateBy(angle, System.Drawing.Drawing2D.MatrixOrder.Append);
                        this._layoutPainter.Rotation = new TextRendering.Layout.LayoutPainter.RotationTransform(-angle);
                        deviceContext.WorldTransform = matrix;
                        int firstHeight;
                        if (rects.Rows.Length == 0)
                        {
                            firstHeight = 0;
                        }
                        else if (rects.Rows[0].Cells.Length == 0)
                        {
                            firstHeight = rects.Rows[0].Extent.Height;
                        }
                        else
                        {
                            firstHeight = rects.Rows[0].Cells[0].Extent.Height;
                        }
                        this._layoutPainter.PaintBlock(context, new System.Drawing.Point((int)(firstHeight * cos / sin), 0), rects, reader);
                    }
                }
                else if (sin == 0.0 && cos == 1.0)
                {
                    // No rotation: translate to the bounds' top-left corner and align the block by
                    // its extent.
                    matrix.Translate(bounds.Left, bounds.Top);
                    deviceContext.WorldTransform = matrix;
                    var origin = System.Drawing.Point.Empty;
                    switch (vertical)
                    {
                        case VerticalAlignment2.a:
                        case VerticalAlignment2.d:
                            origin.Y += (bounds.Height - rects.Extent.Height) / 2;
                            break;
                        case VerticalAlignment2.c:
                            origin.Y += bounds.Height - rects.Extent.Height;
                            break;
                    }
                    switch (horizontal)
                    {
                        case HorizontalAlignment2.d:
                            origin.X += (bounds.Width - rects.Extent.Width) / 2;
                            break;
                        case HorizontalAlignment2.c:
                            origin.X += bounds.Width - rects.Extent.Width;
                            break;
                    }
                    this._layoutPainter.PaintBlock(context, origin, rects, reader);
                }
                else if (sin > 0.0 && cos >= 0.0)
                {
                    if (flip)
                    {
                        matrix.Translate(bounds.Right, bounds.Bottom);
                        int offsetX;
                        int offsetY;
                        System.Drawing.Size rotated;
                        var size = this.GetRotatedBoundsDetailed(rects, -angle, out offsetX, out offsetY, out rotated);
                        switch (horizontal)
                        {
                            case HorizontalAlignment2.a:
                            case HorizontalAlignment2.b:
                                matrix.Translate(-(bounds.Width - size.Width), 0.0);
                                matrix.Translate(0.0, -(bounds.Height - size.Height));
                                switch (vertical)
                                {
                                    case VerticalAlignment2.a:
                                    case VerticalAlignment2.d:
                                        matrix.Translate((int)(offsetY * cos / sin / 2.0), offsetY / 2);
                                        break;
                                    case VerticalAlignment2.c:
                                        matrix.Translate((int)(offsetY * cos / sin), offsetY);
                                        break;
                                }
                                break;
                            case HorizontalAlignment2.d:
                                matrix.Translate(-(bounds.Width - size.Width) / 2, 0.0);
                                switch (vertical)
                                {
                                    case VerticalAlignment2.b:
                                        matrix.Translate((int)(-offsetY * cos / sin / 2.0), -offsetY / 2);
                                        break;
                                    case VerticalAlignment2.c:
                                        matrix.Translate((int)(offsetY * cos / sin / 2.0), offsetY / 2);
                                        break;
                                }
                                break;
                            case HorizontalAlignment2.c:
                                switch (vertical)
                                {
                                    case VerticalAlignment2.b:
                                        matrix.Translate((int)(-offsetY * cos / sin), -offsetY);
                                        break;
                                    case VerticalAlignment2.a:
                                    case VerticalAlignment2.d:
                                        matrix.Translate((int)(-offsetY * cos / sin / 2.0), -offsetY / 2);
                                        break;
                                }
                                break;
                        }
                        matrix.TranslateBy(0.0, -offsetX, System.Drawing.Drawing2D.MatrixOrder.Append);
                        matrix.RotateBy(angle, System.Drawing.Drawing2D.MatrixOrder.Append);
                        this._layoutPainter.Rotation = new TextRendering.Layout.LayoutPainter.RotationTransform(-angle);
                        deviceContext.WorldTransform = matrix;
                        int firstHeight;
                        if (rects.Rows.Length == 0)
                        {
                            firstHeight = 0;
                        }
                        else if (rects.Rows[0].Cells.Length == 0)
                        {
                            firstHeight = rects.Rows[0].Extent.Height;
                        }
                        else
                        {
                            firstHeight = rects.Rows[0].Cells[0].Extent.Height;
                        }
                        // On this side the origin also moves left by the block's width.
                        this._layoutPainter.PaintBlock(context, new System.Drawing.Point(-rects.Extent.Width + (int)(firstHeight * cos / sin), 0), rects, reader);
                    }
                    else
                    {
                        matrix.Translate(bounds.Right, bounds.Bottom);
                        int offsetX;
                        int offsetY;
                        var size = this.GetRotatedBounds(rects, -angle, out offsetX, out offsetY);
                        switch (vertical)
                        {
                            case VerticalAlignment2.b:
                                matrix.Translate(0.0, -(bounds.Height - size.Height));
                                switch (lineAlignment)
                                {
                                    case HorizontalAlignment2.d:
                                        matrix.Translate(0.0, -offsetY / 2);
                                        break;
                                    case HorizontalAlignment2.c:
                                        matrix.Translate(0.0, -offsetY);
                                        break;
                                }
                                break;
                            case VerticalAlignment2.a:
                            case VerticalAlignment2.d:
                                matrix.Translate(0.0, -(bounds.Height - size.Height) / 2);
                                switch (lineAlignment)
                                {
                                    case HorizontalAlignment2.b:
                                        matrix.Translate(0.0, offsetY / 2);
                                        break;
                                    case HorizontalAlignment2.c:
                                        matrix.Translate(0.0, -offsetY / 2);
                                        break;
                                }
                                break;
                            case VerticalAlignment2.c:
                                switch (lineAlignment)
                                {
                                    case HorizontalAlignment2.b:
                                        matrix.Translate(0.0, offsetY);
                                        break;
                                    case HorizontalAlignment2.d:
                                        matrix.Translate(0.0, offsetY / 2);
                                        break;
                                }
                                break;
                        }
                        switch (horizontal)
                        {
                            case HorizontalAlignment2.a:
                            case HorizontalAlignment2.b:
                                matrix.Translate(-(bounds.Width - size.Width), 0.0);
                                break;
                            case HorizontalAlignment2.d:
                                matrix.Translate(-(bounds.Width - size.Width) / 2, 0.0);
                                break;
                        }
                        matrix.TranslateBy(0.0, -offsetX, System.Drawing.Drawing2D.MatrixOrder.Append);
                        matrix.RotateBy(angle, System.Drawing.Drawing2D.MatrixOrder.Append);
                        this._layoutPainter.Rotation = new TextRendering.Layout.LayoutPainter.RotationTransform(-angle);
                        deviceContext.WorldTransform = matrix;
                        int firstHeight;
                        if (rects.Rows.Length == 0)
                        {
                            firstHeight = 0;
                        }
                        else if (rects.Rows[0].Cells.Length == 0)
                        {
                            firstHeight = rects.Rows[0].Extent.Height;
                        }
                        else
                        {
                            firstHeight = rects.Rows[0].Cells[0].Extent.Height;
                        }
                        this._layoutPainter.PaintBlock(context, new System.Drawing.Point(-rects.Extent.Width + (int)(firstHeight * cos / sin), 0), rects, reader);
                    }
                }
                else if (TextRendering.Layout.RotatedPainter.ApproxEquals(sin, 0.0) && TextRendering.Layout.RotatedPainter.ApproxEquals(cos, -1.0))
                {
                    // Half turn: rotate by π, move the origin to the bounds' bottom-right corner,
                    // then align as for no rotation.
                    matrix.RotateBy(3.1415926535897931, System.Drawing.Drawing2D.MatrixOrder.Append);
                    matrix.TranslateBy(bounds.Right, bounds.Bottom, System.Drawing.Drawing2D.MatrixOrder.Prepend);
                    deviceContext.WorldTransform = matrix;
                    var origin = System.Drawing.Point.Empty;
                    switch (vertical)
                    {
                        case VerticalAlignment2.a:
                        case VerticalAlignment2.d:
                            origin.Y += (bounds.Height - rects.Extent.Height) / 2;
                            break;
                        case VerticalAlignment2.c:
                            origin.Y += bounds.Height - rects.Extent.Height;
                            break;
                    }
                    switch (horizontal)
                    {
                        case HorizontalAlignment2.d:
                            origin.X += (bounds.Width - rects.Extent.Width) / 2;
                            break;
                        case HorizontalAlignment2.c:
                            origin.X += bounds.Width - rects.Extent.Width;
                            break;
                    }
                    this._layoutPainter.PaintBlock(context, origin, rects, reader);
                }
                // Restores the state saved on entry.
                deviceContext.WorldTransform = oldTransform;
                deviceContext.GraphicsMode = oldMode;
                this._layoutPainter.Rotation = oldRotation;
            }

            /// <summary>
            /// Tolerance of 1e-6.
            /// </summary>
            public static bool ApproxEquals(double a, double b)
            {
                return System.Math.Abs(a - b) < 1E-06;
            }

            /// <summary>
            /// Size the rotated layout needs: the widest line including cell, row and block
            /// margins; for a quarter turn the summed line heights by that width, for 0 or a half
            /// turn width by height, and for the slanted cases GetRotatedBounds with the block
            /// width set to that line for the call and then restored.
            /// </summary>
            public System.Drawing.Size MeasureRotated(object context, Rectangle bounds, TextRendering.Layout.LayoutResult rects, TextRendering.Layout.TextReader reader, TextRendering.Layout.LayoutFactory factory, HorizontalAlignment2 horizontal, VerticalAlignment2 vertical, HorizontalAlignment2 lineAlignment, TextRendering.Layout.TextJustify justify, double angle)
            {
                double sin = System.Math.Sin(angle);
                double cos = System.Math.Cos(angle);
                int width = 0;
                for (int i = 0; i < rects.Rows.Length; i++)
                {
                    for (int j = 0; j < rects.Rows[i].Cells.Length; j++)
                    {
                        int cellWidth = TextRendering.Layout.BlockPainter.CellWidth(rects, i, j) + rects.Rows[i].Cells[j].Margins.Left + rects.Rows[i].Cells[j].Margins.Right + rects.Rows[i].Margins.Left + rects.Rows[i].Margins.Right;
                        if (width < cellWidth)
                        {
                            width = cellWidth;
                        }
                    }
                }
                width += rects.Margins.Left + rects.Margins.Right;
                // Compared exactly with π/2, so only that double value counts as a quarter turn.
                if (System.Math.Abs(angle) == 1.5707963267948966)
                {
                    int height = 0;
                    for (int k = 0; k < rects.Rows.Length; k++)
                    {
                        if (rects.Rows[k].Cells.Length == 0)
                        {
                            height += rects.Rows[k].Bounds.Height;
                        }
                        else
                        {
                            for (int l = 0; l < rects.Rows[k].Cells.Length; l++)
                            {
                                height += rects.Rows[k].Cells[l].Extent.Height;
                            }
                        }
                        height += rects.Rows[k].Margins.Top + rects.Rows[k].Margins.Bottom;
                    }
                    return new System.Drawing.Size(height, width);
                }
                else if (angle == 0.0 || System.Math.Abs(angle) == 3.1415926535897931)
                {
                    int height = 0;
                    for (int m = 0; m < rects.Rows.Length; m++)
                    {
                        if (rects.Rows[m].Cells.Length == 0)
                        {
                            height += rects.Rows[m].Bounds.Height;
                        }
                        else
                        {
                            for (int n = 0; n < rects.Rows[m].Cells.Length; n++)
                            {
                                height += rects.Rows[m].Cells[n].Extent.Height;
                            }
                        }
                        height += rects.Rows[m].Margins.Top + rects.Rows[m].Margins.Bottom;
                    }
                    return new System.Drawing.Size(width, height);
                }
                else if (sin < 0.0 && cos >= 0.0)
                {
                    int savedWidth = rects.Extent.Width;
                    rects.Extent.Width = width;
                    int offsetX;
                    int offsetY;
                    var size = this.GetRotatedBounds(rects, -angle, out offsetX, out offsetY);
                    rects.Extent.Width = savedWidth;
                    return size;
                }
                else
                {
                    if (sin > 0.0 && cos >= 0.0)
                    {
                        int savedWidth = rects.Extent.Width;
                        rects.Extent.Width = width;
                        int offsetX;
                        int offsetY;
                        var size = this.GetRotatedBounds(rects, -angle, out offsetX, out offsetY);
                        rects.Extent.Width = savedWidth;
                        return size;
                    }
                    // No branch matched, so the size is empty.
                    return System.Drawing.Size.Empty;
                }
            }

            /// <summary>
            /// Example: a 40 by 20 size at π/6 (sin 0.5) gives width ceil(20 / 0.5) = 40; a sine
            /// within 1e-6 of zero returns the width unchanged.
            /// </summary>
            public static int ExtentWidth(System.Drawing.Size s, double angle)
            {
                double sin = System.Math.Sin(angle);
                if (TextRendering.Layout.RotatedPainter.ApproxEquals(sin, 0.0))
                {
                    return s.Width;
                }
                return (int)System.Math.Ceiling(System.Math.Abs(s.Height / sin));
            }

            /// <summary>
            /// Same example: height ceil(40 × 0.5) = 20.
            /// </summary>
            public static int ExtentHeight(System.Drawing.Size s, double angle)
            {
                double sin = System.Math.Sin(angle);
                if (TextRendering.Layout.RotatedPainter.ApproxEquals(sin, 0.0))
                {
                    return s.Height;
                }
                return (int)System.Math.Ceiling(System.Math.Abs(s.Width * sin));
            }

            System.Drawing.Size ComputeRotatedBounds(TextRendering.Layout.LayoutResult rects, double sin, double cos, out int offsetX, out int offsetY, out System.Drawing.Size rotated)
            {
                if (sin == 0.0)
                {
                    throw new System.NotSupportedException();
                }
                var size = System.Drawing.Size.Empty;
                offsetX = 0;
                offsetY = 0;
                rotated = System.Drawing.Size.Empty;
                if (cos >= 0.0)
                {
                    if (sin < 0.0)
                    {
                        sin = -sin;
                    }
                    if (sin == 0.0 || sin == 1.0)
                    {
                        size = new System.Drawing.Size((int)(rects.Extent.Height / sin + rects.Extent.Width * cos), (int)(rects.Extent.Width * sin));
                    }
                    else
                    {
                        size = new System.Drawing.Size((int)System.Math.Ceiling(rects.Extent.Height / sin + rects.Extent.Width * cos), (int)System.Math.Ceiling(rects.Extent.Width * sin));
                    }
                    int firstHeight;
                    if (rects.Rows.Length == 0)
                    {
                        firstHeight = 0;
                    }
                    else if (rects.Rows[0].Cells.Length != 0)
                    {
                        firstHeight = rects.Rows[0].Cells[0].Extent.Height;
                    }
                    else
                    {
                        firstHeight = rects.Rows[0].Extent.Height;
                    }
                    int shift = (int)(firstHeight * cos);
                    int lastHeight;
                    if (rects.Rows.Length == 0)
                    {
                        lastHeight = 0;
                    }
                    else if (rects.Rows[rects.Rows.Length - 1].Cells.Length == 0)
                    {
                        lastHeight = rects.Rows[rects.Rows.Length - 1].Extent.Height;
                    }
                    else
                    {
                        lastHeight = rects.Rows[rects.Rows.Length - 1].Cells[rects.Rows[rects.Rows.Length - 1].Cells.Length - 1].Extent.Height;
                    }
                    int overhang = (int)(lastHeight * cos * cos / sin);
                    size.Width -= overhang;
                    size.Height += shift;
                    offsetX = (int)(firstHeight * cos);
                    int maxWidth = 0;
                    int totalHeight = 0;
                    for (int i = 0; i < rects.Rows.Length; i++)
                    {
                        for (int j = 0; j < rects.Rows[i].Cells.Length; j++)
                        {
                            int cellWidth = TextRendering.Layout.BlockPainter.CellWidth(rects, i, j) + rects.Rows[i].Cells[j].Margins.Left + rects.Rows[i].Cells[j].Margins.Right;
                            int height = rects.Rows[i].Cells[j].Extent.Height;
                            if (maxWidth < cellWidth)
                            {
                                maxWidth = cellWidth;
                            }
                            totalHeight += height;
                        }
                    }
                    // Width and height of the content itself after rotation, from total line
                    // height and the widest line; offsetY is the bounding height minus this
                    // height.
                    rotated.Width = (int)(totalHeight * sin) + (int)(maxWidth * cos) + (int)((totalHeight - lastHeight) / sin);
                    rotated.Height = (int)(maxWidth * sin) + shift;
                    offsetY = size.Height - rotated.Height;
                }
                return size;
            }

            protected System.Drawing.Size GetRotatedBounds(TextRendering.Layout.LayoutResult rects, double angle, out int offsetX, out int offsetY)
            {
                System.Drawing.Size result;
                return this.GetRotatedBoundsDetailed(rects, angle, out offsetX, out offsetY, out result);
            }

            protected System.Drawing.Size GetRotatedBoundsDetailed(TextRendering.Layout.LayoutResult rects, double angle, out int offsetX, out int offsetY, out System.Drawing.Size rotated)
            {
                double sin = System.Math.Abs(System.Math.Sin(angle));
                double cos = System.Math.Cos(angle);
                if (sin == 0.0)
                {
                    throw new System.NotSupportedException();
                }
                var size = System.Drawing.Size.Empty;
                offsetX = 0;
                offsetY = 0;
                rotated = System.Drawing.Size.Empty;
                if (cos >= 0.0)
                {
                    return this.ComputeRotatedBounds(rects, sin, cos, out offsetX, out offsetY, out rotated);
                }
                if (cos < 0.0)
                {
                    return this.ComputeRotatedBounds(rects, sin, -cos, out offsetX, out offsetY, out rotated);
                }
                return size;
            }
        }
    }


    internal interface IExtendedTreeEnumerator : System.Collections.IEnumerator
    {
        int CurrentIndex
        {
            get;
        }

        bool MoveTo(int index);

        TextRendering.IExtendedTreeEnumerator Expand();
    }


    internal interface IMeasurer
    {
        Size Measure(object context, object item);
    }

    internal interface IPainter
    {
        void Paint(object context, System.Drawing.Rectangle bounds, object item, int level);
    }

    internal interface IReleasable
    {
        void Release();
    }

    internal interface IMeasurerRegistry
    {
        TextRendering.IMeasurer FindMeasurer(int id);

        int RegisterMeasurer(TextRendering.Stage order, TextRendering.IMeasurer measurer);

        void UnregisterMeasurer(int id);

        int MeasurerCount
        {
            get;
        }
    }

    internal interface IPainterRegistry
    {
        TextRendering.IPainter FindPainter(int id);

        int RegisterPainter(TextRendering.Stage order, TextRendering.IPainter painter);

        void UnregisterMeasurer(int id);

        int MeasurerCount
        {
            get;
        }
    }

    internal interface IDrawingTarget
    {
        nint DeviceContext
        {
            get;
        }

        nint FontHandle
        {
            get;
            set;
        }

        System.Drawing.Color TextColor
        {
            get;
            set;
        }
    }

    internal enum SegmentKind
    {
        Suspended = 0,
        Space = 2,
        Tab = 3,
        Control = 4,
        LineBreak = 5,
        Mark = 6,
        Gap = 7,
        Text = 8,
        Container = 9
    }

    internal enum Stage
    {
        Early = 0,
        Middle = 1,
        Late = 2
    }
}
