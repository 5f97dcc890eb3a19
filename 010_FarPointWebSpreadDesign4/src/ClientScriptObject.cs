/*
 * Receives selection, callback, active-cell and edit notifications from the spread's client side
 * through COM-visible methods and turns them into designer events. Each On... method works in the
 * same order: it first normalizes or records the data, then raises the internal Pre... event, then
 * the matching main event, each with its own event-args instance. Selection and active cell are
 * stored as Range values under named nodes of the shared root via Util.CreateNode. The root node
 * given to the constructor is the only state shared by all methods and by the lazily created
 * XmlHttpRequest exposed as XMLHttpRequest.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using FarPoint.Web.Spread;

namespace FarPoint.Web.Spread.Design4
{
    [ComVisible(true)]
    public class ClientScriptObject : MarshalByRefObject
    {

        /// <summary>
        /// Created on the first read of XMLHttpRequest and then reused, so every caller gets the
        /// same request object for this instance.
        /// </summary>
        private object _xmlHttpRequest;
        /// <summary>
        /// Shared tree node used to find the spread, to record client selection and active cell,
        /// and to build the request object.
        /// </summary>
        private readonly Node _root;

        /// <summary>
        /// Pre... handlers are always invoked before the corresponding public-named handlers for
        /// the same notification, so internal listeners can act before the main listeners see the
        /// event.
        /// </summary>
        private EventHandler<ClientSelectionChangedEventArgs> _preClientSelectionChanged;
        private EventHandler<ClientCallBackEventArgs> _preClientCallbackStart;
        private EventHandler<ClientCallBackEventArgs> _preClientCallbackStopped;
        private EventHandler<ClientActiveCellChangedEventArgs> _preClientActiveCellChanged;
        private EventHandler<ClientEditStartEventArgs> _preClientEditStart;
        private EventHandler<ClientEditStoppedEventArgs> _preClientEditStopped;

        /// <summary>
        /// Main handlers, invoked after the Pre... handlers with a separately constructed
        /// event-args object.
        /// </summary>
        private EventHandler<ClientSelectionChangedEventArgs> _clientSelectionChanged;
        private EventHandler<ClientCallBackEventArgs> _clientCallbackStart;
        private EventHandler<ClientCallBackEventArgs> _clientCallbackStopped;
        private EventHandler<ClientActiveCellChangedEventArgs> _clientActiveCellChanged;
        private EventHandler<ClientEditStartEventArgs> _clientEditStart;
        private EventHandler<ClientEditStoppedEventArgs> _clientEditStopped;

        /// <summary>
        /// Synchronized on an instance accessor locks on this object, so concurrent subscribe and
        /// unsubscribe calls cannot lose a delegate while the field is combined.
        /// </summary>
        internal event EventHandler<ClientSelectionChangedEventArgs> PreClientSelectionChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _preClientSelectionChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _preClientSelectionChanged -= value; }
        }

        internal event EventHandler<ClientCallBackEventArgs> PreClientCallbackStart
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _preClientCallbackStart += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _preClientCallbackStart -= value; }
        }

        internal event EventHandler<ClientCallBackEventArgs> PreClientCallbackStopped
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _preClientCallbackStopped += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _preClientCallbackStopped -= value; }
        }

        internal event EventHandler<ClientActiveCellChangedEventArgs> PreClientActiveCellChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _preClientActiveCellChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _preClientActiveCellChanged -= value; }
        }

        internal event EventHandler<ClientEditStartEventArgs> PreClientEditStart
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _preClientEditStart += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _preClientEditStart -= value; }
        }

        internal event EventHandler<ClientEditStoppedEventArgs> PreClientEditStopped
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _preClientEditStopped += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _preClientEditStopped -= value; }
        }

        internal event EventHandler<ClientSelectionChangedEventArgs> ClientSelectionChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _clientSelectionChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _clientSelectionChanged -= value; }
        }

        internal event EventHandler<ClientCallBackEventArgs> ClientCallbackStart
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _clientCallbackStart += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _clientCallbackStart -= value; }
        }

        internal event EventHandler<ClientCallBackEventArgs> ClientCallbackStopped
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _clientCallbackStopped += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _clientCallbackStopped -= value; }
        }

        internal event EventHandler<ClientActiveCellChangedEventArgs> ClientActiveCellChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _clientActiveCellChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _clientActiveCellChanged -= value; }
        }

        internal event EventHandler<ClientEditStartEventArgs> ClientEditStart
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _clientEditStart += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _clientEditStart -= value; }
        }

        internal event EventHandler<ClientEditStoppedEventArgs> ClientEditStopped
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _clientEditStopped += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _clientEditStopped -= value; }
        }

        /// <summary>
        /// The root must carry the designer that XmlHttpRequest reads its browser from, because the
        /// request object is built from this same node.
        /// </summary>
        internal ClientScriptObject(Node root)
        {
            _root = root;
        }

        public object XMLHttpRequest
        {
            get
            {
                // Lazy creation means no request object exists until the client first asks for
                // one.
                if (_xmlHttpRequest == null)
                {
                    _xmlHttpRequest = new XmlHttpRequest(_root);
                }
                return _xmlHttpRequest;
            }
        }

        /// <summary>
        /// Converts client selection coordinates into sheet terms, records the result as the
        /// "ClientSelection" node and then raises both selection events. The branch is chosen by
        /// spread state: no spread or sheet resets the range, a foreign spreadId or a relation
        /// sheet encodes child coordinates, and otherwise the counts are clamped to the sheet.
        /// </summary>
        public void OnSelectionChanged(string spreadId, string type, int clientRow, int clientCol, int rowCount, int colCount, int row, int col)
        {
            RalraNo spread = Util.GetSpread(_root);
            // Without a spread or active sheet the incoming values are discarded and replaced by
            // an empty "Cell" range at -1, -1 with zero counts.
            if (spread == null || spread.ActiveSheetView == null)
            {
                type = "Cell";
                col = row = clientCol = clientRow = -1;
                rowCount = colCount = 0;
            }
            else if (spreadId != spread.ClientID)
            {
                // A spreadId that differs from the spread's ClientID is read as ClientID plus a
                // suffix. For example, ClientID "FpSpread1" and spreadId "FpSpread1_3_2" leave
                // "_3_2", which splits into "3" and "2". If nothing remains after removal, the
                // incoming arguments pass through unchanged.
                var id = spreadId.Replace(spread.ClientID, "");
                if (id.Length > 0)
                {
                    var ary = id.Split(new[] { '_' }, StringSplitOptions.RemoveEmptyEntries);
                    var row_c = Convert.ToInt32(ary[0]);
                    var col_c = Convert.ToInt32(ary[1]);
                    type = "Cell";
                    // Row and column -2 mark a child-sheet reference, and the two parsed numbers
                    // travel in rowCount and colCount instead of real counts.
                    row = col = -2;
                    rowCount = row_c;
                    colCount = col_c;
                }
            }
            else if (!string.IsNullOrEmpty(spread.ActiveSheetView.RelationName))
            {
                // For a sheet reached through a relation, the index of its relation name among the
                // parent's child relations becomes colCount, and the parent row index becomes
                // rowCount.
                var parent = spread.ActiveSheetView.Parent;
                for (int i = 0; i < parent.ChildRelationCount; i++)
                {
                    var name = parent.GetChildRelation(i);
                    if (spread.ActiveSheetView.RelationName == name)
                    {
                        type = "Cell";
                        row = col = -2;
                        rowCount = parent.ParentRowIndex;
                        // The loop does not stop at a match, so if a name occurs twice the last
                        // matching index is kept.
                        colCount = i;
                    }
                }
            }
            else
            {
                // Row template layout collapses any multi-row count to a single row. With preview
                // rows visible the count is halved and rounded up, so 5 becomes 3 and 4 becomes 3.
                if ((rowCount > 1) && (spread.ActiveSheetView.LayoutMode == SheetView.LayoutModeType.RowTemplateLayoutMode))
                {
                    rowCount = 1;
                }
                else if ((rowCount > 1) && (spread.ActiveSheetView.PreviewRowVisible))
                {
                    rowCount = (rowCount / 2) + 1;
                }
                // Clips the range to the sheet: with row 8, rowCount 5 and RowCount 10, min(13,
                // 10) - 8 gives 2. A result below zero becomes 0.
                rowCount = Math.Max(0, Math.Min(row + rowCount, spread.ActiveSheetView.RowCount) - row);
                colCount = Math.Max(0, Math.Min(col + colCount, spread.ActiveSheetView.ColumnCount) - col);
                // Applies only when the selection starts inside the frozen rows and runs past
                // them.
                if ((row >= 0) && (row < spread.ActiveSheetView.FrozenRowCount) && ((row + rowCount) > spread.ActiveSheetView.FrozenRowCount))
                {
                    // Adds the rows scrolled out of view between the frozen block and the top
                    // visible row. With 2 frozen rows, TopRow 7, row 1 and rowCount 3, topRow is 7
                    // and rowCount grows by 5 to 8.
                    int topRow = Math.Max(spread.ActiveSheetView.TopRow, spread.ActiveSheetView.FrozenRowCount);
                    rowCount += topRow - spread.ActiveSheetView.FrozenRowCount;
                }
            }
            // The range is recorded before either event fires, so handlers can read the
            // "ClientSelection" node.
            var range = new Range(spreadId, type, clientRow, clientCol, rowCount, colCount, row, col);
            Util.CreateNode(_root, "ClientSelection", range);

            if (_preClientSelectionChanged != null)
            {
                _preClientSelectionChanged(this, new ClientSelectionChangedEventArgs(range));
            }
            if (_clientSelectionChanged != null)
            {
                _clientSelectionChanged(this, new ClientSelectionChangedEventArgs(range));
            }
        }

        public void OnCallbackStart(string spreadId, string command, object e)
        {
            // For the "Update" command, sets "async" to true on the passed client object through
            // Util.SetProperty before any handler runs. Other commands leave the object untouched.
            if (command == "Update")
            {
                Util.SetProperty(e, "async", true);
            }

            if (_preClientCallbackStart != null)
            {
                _preClientCallbackStart(this, new ClientCallBackEventArgs(command));
            }
            if (_clientCallbackStart != null)
            {
                _clientCallbackStart(this, new ClientCallBackEventArgs(command));
            }
        }

        public void OnCallbackStopped(string spreadId, string command)
        {
            if (_preClientCallbackStopped != null)
            {
                _preClientCallbackStopped(this, new ClientCallBackEventArgs(command));
            }
            if (_clientCallbackStopped != null)
            {
                _clientCallbackStopped(this, new ClientCallBackEventArgs(command));
            }
        }

        public void OnActiveCellChanged(string spreadId, string cmdId, int clientRow, int clientCol, int row, int col)
        {
            // The active cell is always stored as a 1x1 "Cell" range under "ClientActiveCell",
            // ahead of both events.
            Util.CreateNode(_root, "ClientActiveCell", new Range(spreadId, "Cell", clientRow, clientCol, 1, 1, row, col));
            if (_preClientActiveCellChanged != null)
            {
                _preClientActiveCellChanged(this, new ClientActiveCellChangedEventArgs(cmdId, clientRow, clientCol, row, col));
            }
            if (_clientActiveCellChanged != null)
            {
                _clientActiveCellChanged(this, new ClientActiveCellChangedEventArgs(cmdId, clientRow, clientCol, row, col));
            }
        }

        public void OnEditStart(string spreadId, object cell, bool hasValidator)
        {
            // Only hasValidator reaches the handlers; both events receive separate args built from
            // it.
            if (_preClientEditStart != null)
            {
                _preClientEditStart(this, new ClientEditStartEventArgs(hasValidator));
            }
            if (_clientEditStart != null)
            {
                _clientEditStart(this, new ClientEditStartEventArgs(hasValidator));
            }
        }

        public void OnEditStopped(string spreadId, object cell)
        {
            // The client's cell object is handed through as-is to both stopped events.
            if (_preClientEditStopped != null)
            {
                _preClientEditStopped(this, new ClientEditStoppedEventArgs(cell));
            }
            if (_clientEditStopped != null)
            {
                _clientEditStopped(this, new ClientEditStoppedEventArgs(cell));
            }
        }
    }
}
