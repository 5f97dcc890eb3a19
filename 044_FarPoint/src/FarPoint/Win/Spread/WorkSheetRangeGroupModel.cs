/*
 * Keeps a sheet's row and column outline groups inside a worksheet layout manager and exposes them
 * through range-group model operations. Live outline state is always read from and written to
 * layoutManager. The start, end, value and count fields are only a staging cache: serialization
 * fills them from the layout with GetIntevalMapData, deserialization fills them from saved data,
 * and MoveData pushes them into the bound worksheet and then empties them. Binary deserialization
 * sets _isDeserializing so that MoveData waits until OnDeserialization. Edits such as expand,
 * paste, insert, remove and move go through layoutManager and then call RaiseChanged with matching
 * event arguments.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;
using System.Xml;

using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet.Win;
using GrapeCity.Spreadsheet;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Represents range group management in a spread model. 
    /// This class cannot be inherited.
    /// </summary>
    /// <example>
    /// <code>
    /// 'This example creates 2 row group levels and 2 column group levels
    /// 'assumming there is at least 2 rows and 2 columns in the sheet
    /// 'Outline the second row
    /// Spread.Sheets(0).AddRangeGroup(1, 1, True)
    /// 'Outline the second column
    /// Spread.Sheets(0).AddRangeGroup(1, 1, False)
    /// </code>
    /// <code>
    /// ' * Get the quantity of groups in the rows, use
    /// Spread.Sheets(0).GetRowGroupCount()
    /// ' * Get the quantity of groups in the columns, use
    /// Spread.Sheets(0).GetColumnGroupCount()
    /// ' * Find an exact row or column group, use
    /// Spread.Sheets(0).FindRowGroup
    /// Spread.Sheets(0).FindColumnGroup
    /// </code>
    /// </example>
    [Serializable]
    internal class WorkSheetRangeGroupModel : DefaultRangeGroupModel, ISerializable, ISerializeSupport, IRangeGroupModel2, IRangeGroupModel, IRangeGroupModel3, IRangeGroupSummary, IDeserializationCallback
    {
        /// <summary>
        /// These strings name the values in both formats: SerializationInfo entries for binary
        /// serialization and element names for XML in SerializeInternal and DeserializeInternal.
        /// Renaming any of them stops previously saved data from being read back.
        /// </summary>
        public const string COLUMN_GROUP_START_INDEXES = "startColumnIndexes";
        public const string COLUMN_GROUP_END_INDEXES = "endColumnIndexes";
        public const string COLUMN_GROUP_VALUES = "valuesColumn";
        public const string COLUMN_GROUP_ELEMENT_COUNT = "elementCountColumn";
        public const string ROW_GROUP_START_INDEXES = "startRowIndexes";
        public const string ROW_GROUP_END_INDEXES = "endRowIndexes";
        public const string ROW_GROUP_VALUES = "valuesRow";
        public const string ROW_GROUP_ELEMENT_COUNT = "elementCountRow";
        public const string RANGE_GROUP_IGNORE_CREATE_WORKSHEET = "ignoreCreateWorksheet";
        /// <summary>
        /// Bit flags that are combined into _outlineOption. For example, SUMMARY_BELOW |
        /// SUMMARY_RIGHT is 4 | 8 = 12, which equals DEFAULT_OUTLINE_OPTION.
        /// </summary>
        private const int SUMMARY_BELOW = 0x04;//flag value for SummaryBelow checkbox 
        private const int SUMMARY_RIGHT = 0x08;//flag value for SummaryRight checkbox 
        /// <summary>
        /// Default value for outline options which indicates SummaryRight and SummaryBelow are both selected.
        /// </summary>
        public const int DEFAULT_OUTLINE_OPTION = 12;
        /// <summary>
        /// Staging cache for row interval-map data. It is three parallel arrays of start index, end
        /// index and value, and _elementCountRow gives how many entries are used. It is filled by
        /// deserialization or by a snapshot, applied by MoveData and then nulled by
        /// ClearCachedData.
        /// </summary>
        private int[] _startRowIndexes;
        private int[] _endRowIndexes;
        private int[] _valuesRow;
        private int _elementCountRow;
        /// <summary>
        /// Column counterpart of the row cache above, with the same parallel-array layout and the
        /// same life cycle.
        /// </summary>
        private int[] _startColumnIndexes;
        private int[] _endColumnIndexes;
        private int[] _valuesColumn;
        private int _elementCountColumn;
        /// <summary>
        /// Set to true only by the serialization constructor. While it is true, ChangeWorksheet
        /// does not push cached data; OnDeserialization pushes it and then clears the flag.
        /// </summary>
        private bool _isDeserializing;
        /// <summary>
        /// When true, deserialization keeps the cached outline data without creating or binding a
        /// worksheet. GetObjectDataInternal resets it after writing it, and DeserializeInternal
        /// resets it after reading it, so it affects only one save/load cycle.
        /// </summary>
        internal bool ignoreCreateWorksheet = false;
        private SpreadWorksheetAdapter worksheet;
        /// <summary>
        /// Taken from worksheet.SpreadLayout by the Worksheet setter. Nearly every outline query
        /// and edit goes through it, so it must be non-null before any of them runs.
        /// </summary>
        private SpreadWinLayoutManager layoutManager;
        /// <summary>
        /// Number of level-1 groups that StartAction found from its start index onward.
        /// ProcessAction raises a change event only when this is positive, and the value stays
        /// until the next Fill or Distributed StartAction.
        /// </summary>
        private int groupInProcessedRangeCount;

        /// <summary>
        /// The setter keeps layoutManager in step with the worksheet. Assigning null also clears
        /// layoutManager.
        /// </summary>
        internal SpreadWorksheetAdapter Worksheet
        {
            get { return worksheet; }
            private set
            {
                worksheet = value;
                if (worksheet != null)
                {
                    layoutManager = worksheet.SpreadLayout;
                }
                else
                {
                    layoutManager = null;
                }
            }
        }

        /// <summary>
        /// Pending summary-placement flags for the next MoveData. ClearCachedData resets this to
        /// the default.
        /// </summary>
        private int _outlineOption = DEFAULT_OUTLINE_OPTION;

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the FarPoint.Win.Spread.WorkSheetRangeGroupModel class.
        /// </summary>
        public WorkSheetRangeGroupModel() : base()
        {
        }


        /// <summary>
        /// Creates a WorkSheetRangeGroupModel object.
        /// </summary>
        /// <param name="si"></param>
        /// <param name="ctx"></param>
        protected WorkSheetRangeGroupModel(SerializationInfo si, StreamingContext ctx)
        {
            // Binary deserialization constructor. It reads both axes' interval data and the
            // outline option into the cache fields. The flag set here stops ChangeWorksheet from
            // applying them at once; OnDeserialization applies them after the whole object graph
            // exists.
            _isDeserializing = true;
            int saveVersion = si.GetInt32("saveVersion");
            _startColumnIndexes = (int[])si.GetValue(COLUMN_GROUP_START_INDEXES, typeof(int[]));
            _endColumnIndexes = (int[])si.GetValue(COLUMN_GROUP_END_INDEXES, typeof(int[]));
            _valuesColumn = (int[])si.GetValue(COLUMN_GROUP_VALUES, typeof(int[]));
            _elementCountColumn = (int)si.GetValue(COLUMN_GROUP_ELEMENT_COUNT, typeof(int));
            _startRowIndexes = (int[])si.GetValue(ROW_GROUP_START_INDEXES, typeof(int[]));
            _endRowIndexes = (int[])si.GetValue(ROW_GROUP_END_INDEXES, typeof(int[]));
            _valuesRow = (int[])si.GetValue(ROW_GROUP_VALUES, typeof(int[]));
            _elementCountRow = (int)si.GetValue(ROW_GROUP_ELEMENT_COUNT, typeof(int));
            // The stored outlineOptions may not be a boxed int, so any other value is converted
            // with Convert.ToInt32.
            object outline = si.GetValue("outlineOptions", typeof(object));
            if (outline is int)
            {
                _outlineOption = (int)outline;
            }
            else
            {
                _outlineOption = Convert.ToInt32(outline);
            }

            // Unless the saved data asked to skip it, a default worksheet is created and bound.
            // Because _isDeserializing is still true, the cached outline data is not applied to it
            // yet.
            if (!si.GetBoolean(RANGE_GROUP_IGNORE_CREATE_WORKSHEET))
            {
                ChangeWorksheet(WorksheetFactory.CreateDefaultWorksheet(null));
            }
        }

        /// <summary>
        /// Swaps the bound worksheet and returns the previous one. When needCopyCurrentInfo is set
        /// or the new worksheet is null, the current outline data and summary flags are first
        /// captured from the old layout into the cache, which requires an existing worksheet and
        /// layout manager. Example: ChangeWorksheet(null) takes a snapshot and detaches; a later
        /// ChangeWorksheet(ws) pushes that snapshot into ws through MoveData.
        /// </summary>
        internal SpreadWorksheetAdapter ChangeWorksheet( SpreadWorksheetAdapter worksheet, bool needCopyCurrentInfo = false )
        {
            if (needCopyCurrentInfo || worksheet == null)
            {
                layoutManager.GetIntevalMapData(out _startColumnIndexes, out _endColumnIndexes, out _valuesColumn, out _elementCountColumn, false);
                IOutline outline = this.worksheet;
                // Example: SummaryColumn Right with SummaryRow Above gives 8 | 0 = 8.
                _outlineOption = (outline.SummaryColumn == SummaryColumn.Right ? SUMMARY_RIGHT : 0) | (outline.SummaryRow == SummaryRow.Below ? SUMMARY_BELOW : 0);
                layoutManager.GetIntevalMapData(out _startRowIndexes, out _endRowIndexes, out _valuesRow, out _elementCountRow, true);
            }
            var org = Worksheet;
            Worksheet = worksheet;
            // Cached data is pushed only outside binary deserialization and only into a non-null
            // worksheet. MoveData then empties the cache, so the data is never applied twice.
            if (!_isDeserializing && worksheet != null)
            {
                MoveData();
            }
            return org;
        }

        /// <summary>
        /// Initializes a new instance of the FarPoint.Win.Spread.WorkSheetRangeGroupModel class.
        /// </summary>
        public WorkSheetRangeGroupModel(SpreadWorksheetAdapter worksheet)
            : base()
        {
            // Binds the worksheet directly without MoveData, so the outlines already in that
            // worksheet's layout are used as they are. The worksheet must not be null because
            // SpreadLayout is read from it.
            this.Worksheet = worksheet;
            layoutManager = worksheet.SpreadLayout;
        }

        #endregion

        #region Group active control

        /// <summary>
        /// The collapsed state comes straight from the layout manager at the given index; nothing
        /// is cached here.
        /// </summary>
        internal override bool IsCollapsedInternal(int index, bool isRowGroup)
        {
            return layoutManager.IsOutLineCollapsed(index, isRowGroup);
        }

        /// <summary>
        /// Treats the index as a single position. ExpandsPrivate then passes endIndex -1, so
        /// FindGroup returns only the innermost groups at that index.
        /// </summary>
        internal override void ExpandsInternal(int index, bool isRowGroup, bool expand, bool findingGroup)
        {
            ExpandsPrivate(index, 1, isRowGroup, expand, false);
        }

        internal override void ExpandsInternal(int startIndex, int count, bool isRowGroup, bool expand, bool findingGroup)
        {
            // Any count other than 1 searches the whole span startIndex..startIndex+count-1 at
            // every level. A count of 1 behaves like the single-index overload.
            ExpandsPrivate(startIndex, count, isRowGroup, expand, (count != 1) ? true : false);
        }

        /// <summary>
        /// Outline updates are suspended while collapse states change, and the previous suspension
        /// flag is restored at the end. Groups are looked up before and after the change, and only
        /// those whose collapsed flag differs are reported. They go out in one Expand event
        /// together with the rows or columns the layout manager collected in outRowList.
        /// </summary>
        private void ExpandsPrivate(int startIndex, int count, bool isRowGroup, bool expand, bool findInRange)
        {
            bool lockFlag = worksheet.OutlineSuspended;
            worksheet.OutlineSuspended = true;//avoid double collapse. Spread7
            int endIndex = (findInRange) ? startIndex + count - 1 : -1;
            // Each tuple is used as (start, end, level, collapsed), matching the RangeGroupInfo
            // constructor calls below. The collapse change is addressed by level and end index.
            List<Tuple<int, int, int, bool>> beforeGroup = FindGroup(startIndex, endIndex, isRowGroup);
            List<int> outRowList = new List<int>();
            foreach (Tuple<int, int, int, bool> group in beforeGroup)
            {
                layoutManager.ChangeCollapseStateWithSpecificGroup(group.Item3, group.Item2, expand, isRowGroup, outRowList, false, true);
            }
            List<Tuple<int, int, int, bool>> afterGroup = FindGroup(startIndex, endIndex, isRowGroup);
            ArrayList changedGroups = new ArrayList();
            // Groups are matched by list position, so this assumes both lookups return the same
            // groups in the same order. Changing collapse state does not add or remove groups.
            for (int i = 0; i < afterGroup.Count; i++)
            {
                if (beforeGroup[i].Item4 != afterGroup[i].Item4)
                {
                    var node = afterGroup[i];
                    changedGroups.Add(new RangeGroupInfo(this, node.Item1, node.Item2, node.Item3, isRowGroup, node.Item4));
                }
            }
            // No event is raised when no group changed state or when SuppressUpdates is set.
            if (changedGroups.Count > 0 && !SuppressUpdates)
            {
                RaiseChanged(new RangeGroupModelEventArgs(changedGroups, expand, isRowGroup, outRowList.ToArray(), RangeGroupModelEventType.Expand));
            }
            worksheet.OutlineSuspended = lockFlag;
        }

        /// <summary>
        /// Walks the levels from deepest to 1. With endIndex -1 it stops at the first level that
        /// yields groups, which gives the innermost groups at that index. With a real range it
        /// collects matches from every level, deepest first. Example: index 5 lies in level-1 group
        /// 2..9 and level-2 group 4..6 with a maximum level of 2; level 2 yields 4..6 and the loop
        /// stops there.
        /// </summary>
        internal List<Tuple<int, int, int, bool>> FindGroup(int startIndex, int endIndex, bool isRowGroup)
        {
            int level = GetGroupLevels(isRowGroup);
            List<Tuple<int, int, int, bool>> groups = new List<Tuple<int, int, int, bool>>();
            for (; level > 0; level--)
            {
                groups.AddRange(layoutManager.DumpOutlines(startIndex, endIndex, level, true, isRowGroup, false));
                if (endIndex == -1 && groups.Count > 0)
                {
                    break;
                }
            }
            return groups;
        }

        /// <summary>
        /// Walks the levels in the opposite order, from 1 upward. For a single index (endIndex -1)
        /// it therefore returns the outermost level that has groups. Its last DumpOutlines argument
        /// is true, unlike FindGroup's.
        /// </summary>
        internal ArrayList GetRangeGroupInfos(int startIndex, int endIndex, bool isRowGroup)
        {
            int level = GetGroupLevels(isRowGroup);
            ArrayList resultArrayList = new ArrayList();
            for (int i = 1; i <= level; i++)
            {
                List<Tuple<int, int, int, bool>> groups = layoutManager.DumpOutlines(startIndex, endIndex, i, true, isRowGroup, true);
                foreach (var item in groups)
                {
                    resultArrayList.Add(new RangeGroupInfo(this, item.Item1, item.Item2, item.Item3, isRowGroup, item.Item4));
                }
                if (endIndex == -1 && resultArrayList.Count > 0)
                {
                    break;
                }
            }
            return resultArrayList;
        }

        #endregion

        #region range group

        /// <summary>
        /// Does nothing when the active view reports view indexes in the range. Throws when the
        /// view's data model supports its own grouping. Otherwise it groups the inclusive span on
        /// the chosen axis; for example, startIndex 3 and count 4 group 3..6.
        /// </summary>
        internal override void AddGroupInternal( int startIndex, int count, bool isRowGroup)
        {
            if (worksheet.ActiveView.HasViewIndexesInRange(startIndex, startIndex+count - 1, isRowGroup))
            {
                return;
            }

            if (worksheet.ActiveView != null && worksheet.ActiveView.DataModel is IGroupSupport)
            {
                throw new System.NotSupportedException( SpreadResources.Strings.GetString("SheetView.NotSupportBecauseOfGroup") );
            }

            if (isRowGroup)
            {
                layoutManager.RowOutline.Group( startIndex, startIndex + count - 1 );
            }
            else
            {
                layoutManager.ColumnOutline.Group(startIndex, startIndex + count - 1);
            }
        }
        /// <summary>
        /// Resets summary placement to Below and Right on the worksheet even when only one axis is
        /// cleared. It then clears the outline on the requested axis from 0 to the row or column
        /// count, but only when that axis has an outline.
        /// </summary>
        internal override void ClearRangeGroupInternal(bool isRowGroup)
        {
            IOutline outline = ((IOutline)worksheet);
            outline.SummaryColumn = SummaryColumn.Right;
            outline.SummaryRow = SummaryRow.Below;

            bool outlineAvailable = layoutManager.IsOutlineAvailable(isRowGroup);
            if (outlineAvailable)
            {
                if (isRowGroup)
                {
                    layoutManager.RowOutline.Clear(0, worksheet.RowCount);
                }
                else
                {
                    layoutManager.ColumnOutline.Clear(0, worksheet.ColumnCount);
                }
            }
        }

        /// <summary>
        /// The span is inclusive; for example, startIndex 2 and count 3 ungroup 2..4.
        /// </summary>
        internal override void RemoveGroupInternal( int startIndex, int count, bool isRowGroup )
        {
            if ( isRowGroup )
            {
                layoutManager.RowOutline.Ungroup( startIndex, startIndex + count - 1 );
            }
            else
            {
                layoutManager.ColumnOutline.Ungroup (startIndex, startIndex + count - 1);
            }
        }

        /// <summary>
        /// Builds a tree of the groups that overlap startIndex..startIndex+copyCount-1, starting at
        /// level 1 and clipped to that span, with collapsed states kept. It passes Start - 1 to
        /// ShiftPositions, and PasteGroupInfor later computes pasteIndex + Start - 1 to place each
        /// child. The result is null when no level-1 group overlaps the span.
        /// </summary>
        internal override RangeGroupInfo GetCopyInternal(int startIndex, int copyCount, bool isRowGroup)
        {
            RangeGroupInfo resultGroup = new RangeGroupInfo(startIndex, startIndex + copyCount - 1);
            GetRangeGroupCopy(new IndexRange(startIndex, startIndex + copyCount - 1), ref resultGroup, 1, isRowGroup);
            if (resultGroup != null)
            {
                resultGroup.ShiftPositions(resultGroup.Start - 1);
            }
            return resultGroup;
        }

        /// <summary>
        /// Recursive step. At each level it finds the groups overlapping the segment and adds each
        /// clipped overlap as a child, copying a collapsed state. It then recurses into the next
        /// level limited to that overlap. A child is added before the recursion, so a deeper level
        /// with no groups nulls only the local reference and the child stays in its parent.
        /// </summary>
        private void GetRangeGroupCopy(IndexRange lineSegment, ref RangeGroupInfo resultGroup, int level, bool isRowGroup)
        {
            var rangeGroups = GetRangeGroupInfoInternal(level, isRowGroup);
            // On the top-level call this nulls the caller's result, so the copy is null when the
            // span holds no level-1 group.
            if (rangeGroups == null || rangeGroups.Length == 0)
            {
                resultGroup = null;
                return;
            }
            int startIndex = -1;
            int endIndex = -1;
            // FindIndex only narrows the scan to candidate groups. GetOverlap below still drops
            // any candidate that does not actually intersect the segment.
            FindIndex(lineSegment, rangeGroups, out startIndex, out endIndex);
            if (startIndex == -1)
            {
                resultGroup = null;
                return;
            }
            for (int i = startIndex; i <= endIndex; i++)
            {
                var rangeGroup = rangeGroups[i];
                var overlapLinesegment = lineSegment.GetOverlap(rangeGroup.LineSegment);
                if (overlapLinesegment != null)
                {
                    var overlapRangeGroup = new RangeGroupInfo(overlapLinesegment);
                    if (rangeGroup.State == GroupState.Collapsed)
                    {
                        overlapRangeGroup.SetState(GroupState.Collapsed, true);
                    }
                    resultGroup.AddChild(overlapRangeGroup);
                    GetRangeGroupCopy(overlapLinesegment, ref overlapRangeGroup, level + 1, isRowGroup);
                }
            }
        }

        /// <summary>
        /// startIndex is the first group whose End reaches the segment start (LEIndex). endIndex is
        /// the last group whose Start is at or before the segment end (GEIndex). Groups are taken
        /// in position order. Example: groups 0..2, 5..7 and 10..12 with segment 6..11 give
        /// startIndex 1 and endIndex 2.
        /// </summary>
        private void FindIndex(IndexRange lineSegment, RangeGroupInfo[] rangeGroups, out int startIndex, out int endIndex)
        {
            startIndex = endIndex = -1;
            for (int i = 0; i < rangeGroups.Length; i++)
            {
                if (lineSegment.LEIndex <= rangeGroups[i].End)
                {
                    startIndex = i;
                    break;
                }
            }
            for (int i = rangeGroups.Length - 1; i >= 0; i--)
            {
                if (lineSegment.GEIndex >= rangeGroups[i].Start)
                {
                    endIndex = i;
                    break;
                }
            }
        }

        /// <summary>
        /// Unless undoing, it skips when the target span holds view indexes. The target span's
        /// outline is cleared first so the pasted groups replace any existing ones. Each child of
        /// the copied root is then recreated, and a Pasted event covers the whole span.
        /// </summary>
        internal override void PasteGroupInternal(RangeGroupInfo group, int pasteIndex, bool isRowGroup, bool isUndo = false)
        {
            if (!isUndo && this.worksheet.ActiveView.HasViewIndexesInRange(pasteIndex, pasteIndex + group.Length - 1, isRowGroup))
            {
                return;
            }

            int count = group.Length;
            if (count > 0)
            {
                if (isRowGroup)
                {
                    layoutManager.RowOutline.Clear(pasteIndex, pasteIndex + count - 1);
                }
                else
                {
                    layoutManager.ColumnOutline.Clear(pasteIndex, pasteIndex + count - 1);
                }
            }

            if (group != null)
            {
                foreach (RangeGroupInfo childGroup in group.ChildGroups)
                {
                    PasteGroupInfor(childGroup, pasteIndex, isRowGroup);
                }
            }

            if (!SuppressUpdates)
            {
                RaiseChanged(new RangeGroupModelEventArgs(pasteIndex, group.Length, isRowGroup, RangeGroupModelEventType.Pasted));
            }
        }

        /// <summary>
        /// Maps a relative group to absolute positions: pasteStart = pasteIndex + Start - 1 and
        /// pasteEnd = pasteStart + Length - 1. Example: pasteIndex 10, Start 2 and Length 3 give
        /// 11..13. The end is clipped to the last row or column. A group that falls completely past
        /// the end is skipped, but its children are still visited and each is clipped or skipped on
        /// its own.
        /// </summary>
        private void PasteGroupInfor(RangeGroupInfo group, int pasteIndex, bool isRowGroup)
        {
            int pasteStart = pasteIndex + group.Start - 1;
            int pasteEnd = pasteIndex + group.Start + group.Length - 2;
            bool outOfRange = false;
            if (this.worksheet != null)
            {
                var totalCount = isRowGroup ? worksheet.RowCount : worksheet.ColumnCount;
                pasteEnd = Math.Min(totalCount - 1, pasteEnd);
                if (pasteEnd < pasteStart)
                {
                    outOfRange = true;
                }
            }
            if (!outOfRange)
            {
                if (isRowGroup)
                {
                    layoutManager.RowOutline.Group(pasteStart, pasteEnd);
                }
                else
                {
                    layoutManager.ColumnOutline.Group(pasteStart, pasteEnd);
                }
                // Collapse state is addressed by level and end index, so it uses the clipped
                // pasteEnd. It expands when the copied state was Expanded and collapses otherwise.
                // A parent is set before its children are created.
                layoutManager.ChangeCollapseStateWithSpecificGroup(group.Level, pasteEnd,
                    (group.State == GroupState.Expanded), isRowGroup, new List<int>(), false, true);
            }

            foreach (RangeGroupInfo childGroup in group.ChildGroups)
            {
                PasteGroupInfor(childGroup, pasteIndex, isRowGroup);
            }
        }

        #endregion

        #region Row/Column expand/collapse

        /// <summary>
        /// An event is raised only when the layout manager reports that the removal affected
        /// outlines. Distributed maps to a Remove event in FireChangedEvent.
        /// </summary>
        internal override void RemoveIndexesInternal(int startIndex, int removeCount, bool isRowGroup)
        {
            if (layoutManager.RemoveRangeOutline(startIndex, removeCount, isRowGroup))
            {
                FireChangedEvent(startIndex, startIndex + removeCount - 1, isRowGroup, AlignmentMode.Distributed);
            }
        }

        /// <summary>
        /// Same guard as AddGroupInternal: view indexes in the span make the insert a no-op. Fill
        /// maps to an Add event.
        /// </summary>
        internal override void AddIndexesInternal(int startIndex, int addCount, bool isRowGroup)
        {
            if (this.worksheet.ActiveView.HasViewIndexesInRange(startIndex, startIndex + addCount - 1, isRowGroup))
            {
                return;
            }

            if (layoutManager.InsertRangeOutline(startIndex, addCount, isRowGroup))
            {
                FireChangedEvent(startIndex, startIndex + addCount - 1, isRowGroup, AlignmentMode.Fill);
            }
        }

        /// <summary>
        /// Counts level-1 groups only, so nested groups do not add to the result.
        /// </summary>
        private int CountGroup(int startIndex, int endIndex, bool isRowGroup)
        {
            List<Tuple<int, int, int, bool>> currentGroups = layoutManager.DumpOutlines(startIndex, endIndex, 1, true, isRowGroup, false);
            return currentGroups.Count;
        }

        /// <summary>
        /// Counts from startIndex with endIndex -1, not with the passed endIndex, and only for Fill
        /// or Distributed. The count persists in groupInProcessedRangeCount, so it must run before
        /// ProcessAction for the same operation.
        /// </summary>
        internal void StartAction(int startIndex, int endIndex, bool isRowGroup, AlignmentMode type)
        {
            if (type == AlignmentMode.Fill ||
                type == AlignmentMode.Distributed)
            {
                groupInProcessedRangeCount = CountGroup(startIndex, -1, isRowGroup);
            }
        }

        internal void ProcessAction(int startIndex, int endIndex, bool isRowGroup, AlignmentMode type)
        {
            if (groupInProcessedRangeCount > 0)
            {
                FireChangedEvent(startIndex, endIndex, isRowGroup, type);
            }
        }

        /// <summary>
        /// The event covers endIndex - startIndex + 1 positions; for example, start 4 and end 6
        /// give 3. Both events are marked dirty. Any other alignment mode raises nothing.
        /// </summary>
        private void FireChangedEvent(int startIndex, int endIndex, bool isRowGroup, AlignmentMode type)
        {
            switch (type)
            {
                case AlignmentMode.Fill:
                {
                    var e = new RangeGroupModelEventArgs(startIndex, endIndex - startIndex + 1, isRowGroup, RangeGroupModelEventType.Add);
                    e.isDirty = true;
                    RaiseChanged(e);
                    break;
                }
                case AlignmentMode.Distributed:
                {
                    var e = new RangeGroupModelEventArgs(startIndex, endIndex - startIndex + 1, isRowGroup, RangeGroupModelEventType.Remove);
                    e.isDirty = true;
                    RaiseChanged(e);
                    break;
                }
            }
        }

        /// <summary>
        /// A zero or negative count neither moves outlines nor raises an event.
        /// </summary>
        internal override void MoveInternal(int fromIndex, int toIndex, int moveCount, bool isRowGroup)
        {
            if (moveCount > 0)
            {
                layoutManager.MoveOutline(isRowGroup, fromIndex, toIndex, moveCount);
                RaiseChanged(new RangeMoveEventArgs(fromIndex, toIndex, moveCount, isRowGroup));
            }
        }

        #endregion

        #region Abstract Method
        /// <summary>
        /// Level 0 returns at once. The layout manager changes the collapse state of the group at
        /// this level that ends at endIndex, and the method throws when no such group exists. An
        /// Expand event is raised only when rows or columns actually changed, and it lists every
        /// group at any level that ends at endIndex.
        /// </summary>
        internal override void ExpandGroupInternal( int level, int endIndex, bool isRowGroup, bool expand )
        {
            if ( level == 0 )
            {
                return;
            }
            bool lockFlag = worksheet.OutlineSuspended;
            worksheet.OutlineSuspended = true;//avoid double collapse. Spread7
            List<int> outRowList = new List<int>();
            if ( layoutManager.ChangeCollapseStateWithSpecificGroup( level, endIndex, expand, isRowGroup, outRowList, true, true ) )
            {
                if (outRowList.Count > 0)
                {
                    ArrayList expandedGroups = FindGroups(endIndex, isRowGroup);
                    RaiseChanged(new RangeGroupModelEventArgs(expandedGroups, expand, isRowGroup, outRowList.ToArray(), RangeGroupModelEventType.Expand));
                }
            }
            else
            {
                throw new Exception(SpreadResources.Strings.GetString("RalraNo.InputGroupNotExist"));
            }
            worksheet.OutlineSuspended = lockFlag;
        }

        /// <summary>
        /// Returns null for a level below 1, for an axis with no outline, or when the level has no
        /// groups, so callers never see an empty array. Every group built here records the
        /// requested level.
        /// </summary>
        internal override RangeGroupInfo[] GetRangeGroupInfoInternal(int level, bool isRowGroup)
        {
            if (level < 1 || !layoutManager.IsOutlineAvailable(isRowGroup))
            {
                return null;
            }

            List<RangeGroupInfo> listSameLevelRangeGroup = new List<RangeGroupInfo>();

            Action<int, int, int, bool> addRangeGroupInfo = (_start, _end, _level, _isCollapsed) =>
            {
                listSameLevelRangeGroup.Add(new RangeGroupInfo(this, _start, _end, level, isRowGroup, _isCollapsed));
            };

            layoutManager.GetOutlinesByLevel(isRowGroup, level, addRangeGroupInfo);

            if (listSameLevelRangeGroup.Count <= 0)
            {
                return null;
            }
            return listSameLevelRangeGroup.ToArray();
        }

        /// <summary>
        /// Explicit interface entry that forwards to GetRangeGroupInfoInternal, so it has the same
        /// null rules.
        /// </summary>
        RangeGroupInfo[] IRangeGroupModel3.GetRangeGroupDirectInfo(int level, bool isRowGroup)
        {
            return GetRangeGroupInfoInternal(level, isRowGroup);
        }

        /// <summary>
        /// The depth comes from the layout manager; nothing is tracked in this class.
        /// </summary>
        internal override int GetGroupLevelsInternal(bool isRowGroup)
        {
            return layoutManager.GetMaxOutlineLevel(isRowGroup);
        }

        /// <summary>
        /// Writes saveVersion, the ignore flag, column data, row data and then the summary flags,
        /// using the same keys the serialization constructor reads. As a side effect the cache
        /// fields now hold a fresh snapshot of the layout and stay filled afterwards. The ignore
        /// flag is reset once it has been written.
        /// </summary>
        internal override void GetObjectDataInternal(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("saveVersion", 11);
            info.AddValue(RANGE_GROUP_IGNORE_CREATE_WORKSHEET, ignoreCreateWorksheet);
            ignoreCreateWorksheet = false;
            layoutManager.GetIntevalMapData(out _startColumnIndexes, out _endColumnIndexes, out _valuesColumn, out _elementCountColumn, false);
            info.AddValue(COLUMN_GROUP_START_INDEXES, _startColumnIndexes);
            info.AddValue(COLUMN_GROUP_END_INDEXES, _endColumnIndexes);
            info.AddValue(COLUMN_GROUP_VALUES, _valuesColumn);
            info.AddValue(COLUMN_GROUP_ELEMENT_COUNT, _elementCountColumn);
            layoutManager.GetIntevalMapData(out _startRowIndexes, out _endRowIndexes, out _valuesRow, out _elementCountRow, true);
            info.AddValue(ROW_GROUP_START_INDEXES, _startRowIndexes);
            info.AddValue(ROW_GROUP_END_INDEXES, _endRowIndexes);
            info.AddValue(ROW_GROUP_VALUES, _valuesRow);
            info.AddValue(ROW_GROUP_ELEMENT_COUNT, _elementCountRow);
            IOutline outline = this.worksheet;
            // Example: Below with Left gives 4 | 0 = 4.
            info.AddValue("outlineOptions", (outline.SummaryRow == SummaryRow.Below ? SUMMARY_BELOW : 0) | (outline.SummaryColumn == SummaryColumn.Right ? SUMMARY_RIGHT : 0));
        }

        internal bool HasOutline(bool isRowGroup)
        {
            return layoutManager.IsOutlineAvailable(isRowGroup);
        }

        /// <summary>
        /// XML form. Each axis is written only when it has entries, as a count element plus
        /// comma-joined lists, while outlineOptions and the ignore flag are always written. Each
        /// item gets a leading comma that Substring(1) strips. Example: starts 0 and 5 and ends 3
        /// and 8 become "0,5" and "3,8".
        /// </summary>
        internal override bool SerializeInternal(XmlTextWriter w)
        {
            layoutManager.GetIntevalMapData(out _startColumnIndexes, out _endColumnIndexes, out _valuesColumn, out _elementCountColumn, false);
            if (_elementCountColumn > 0)
            {
                w.WriteElementString(COLUMN_GROUP_ELEMENT_COUNT, _elementCountColumn.ToString(CultureInfo.InvariantCulture));
                string strStartIndexes = "";
                string strEndIndexes = "";
                string strValuesColumn = "";
                for (int i = 0; i < _elementCountColumn; i++)
                {
                    strStartIndexes += "," + _startColumnIndexes[i].ToString();
                    strEndIndexes += "," + _endColumnIndexes[i].ToString();
                    strValuesColumn += "," + _valuesColumn[i].ToString();
                }
                if (strStartIndexes.Length > 0)
                {
                    strStartIndexes = strStartIndexes.Substring(1);
                }
                w.WriteElementString(COLUMN_GROUP_START_INDEXES, strStartIndexes);
                if (strEndIndexes.Length > 0)
                {
                    strEndIndexes = strEndIndexes.Substring(1);
                }
                w.WriteElementString(COLUMN_GROUP_END_INDEXES, strEndIndexes);
                if (strEndIndexes.Length > 0)
                {
                    strValuesColumn = strValuesColumn.Substring(1);
                }
                w.WriteElementString(COLUMN_GROUP_VALUES, strValuesColumn);
            }
            IOutline outline = this.worksheet;
            // Writes the same number the binary form would compute: 12 for both flags, 4 for Below
            // only, 8 for Right only, and 0 for neither.
            if (outline.SummaryRow == SummaryRow.Below)
            {
                if (outline.SummaryColumn == SummaryColumn.Right)
                {
                    w.WriteElementString("outlineOptions", DEFAULT_OUTLINE_OPTION.ToString(CultureInfo.InvariantCulture));
                }
                else
                {
                    w.WriteElementString("outlineOptions", SUMMARY_BELOW.ToString(CultureInfo.InvariantCulture));
                }
            }
            else if (outline.SummaryColumn == SummaryColumn.Right)
            {
                w.WriteElementString("outlineOptions", SUMMARY_RIGHT.ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                w.WriteElementString("outlineOptions", "0");
            }
            layoutManager.GetIntevalMapData(out _startRowIndexes, out _endRowIndexes, out _valuesRow, out _elementCountRow, true);
            if (_elementCountRow > 0)
            {
                w.WriteElementString(ROW_GROUP_ELEMENT_COUNT, _elementCountRow.ToString(CultureInfo.InvariantCulture));
                string strStartIndexes = "";
                string strEndIndexes = "";
                string strValuesRow = "";
                for (int i = 0; i < _elementCountRow; i++)
                {
                    strStartIndexes += "," + _startRowIndexes[i].ToString();
                    strEndIndexes += "," + _endRowIndexes[i].ToString();
                    strValuesRow += "," + _valuesRow[i].ToString();
                }
                if (strStartIndexes.Length > 0)
                {
                    strStartIndexes = strStartIndexes.Substring(1);
                }
                w.WriteElementString(ROW_GROUP_START_INDEXES, strStartIndexes);
                if (strEndIndexes.Length > 0)
                {
                    strEndIndexes = strEndIndexes.Substring(1);
                }
                w.WriteElementString(ROW_GROUP_END_INDEXES, strEndIndexes);
                if (strEndIndexes.Length > 0)
                {
                    strValuesRow = strValuesRow.Substring(1);
                }
                w.WriteElementString(ROW_GROUP_VALUES, strValuesRow);
            }
            w.WriteElementString(RANGE_GROUP_IGNORE_CREATE_WORKSHEET, ignoreCreateWorksheet.ToString(CultureInfo.InvariantCulture));
            return true;
        }
        

        /// <summary>
        /// Applies the cached flags to the worksheet layout: a missing bit means Above or Left. It
        /// then creates row and column outlines only for axes with cached entries, and clears the
        /// cache so the data is not applied again. It needs a bound worksheet and layout manager,
        /// and arrays holding at least the counted entries.
        /// </summary>
        private void MoveData()
        {
            this.worksheet.SpreadLayout.SummaryRow = (this._outlineOption & SUMMARY_BELOW) == 0 ? SummaryRow.Above : SummaryRow.Below;
            this.worksheet.SpreadLayout.SummaryColumn = (this._outlineOption & SUMMARY_RIGHT) == 0 ? SummaryColumn.Left : SummaryColumn.Right;
            if (_elementCountRow > 0)
            {
                layoutManager.CreateRowOutline(_startRowIndexes, _endRowIndexes, _valuesRow, _elementCountRow);
            }
            if (_elementCountColumn > 0)
            {
                layoutManager.CreateColumnOutline(_startColumnIndexes, _endColumnIndexes, _valuesColumn, _elementCountColumn);
            }
            ClearCachedData();
        }

        /// <summary>
        /// Besides dropping the arrays, this resets the outline option to 12, so the next MoveData
        /// without new data sets Below and Right.
        /// </summary>
        private void ClearCachedData()
        {
            _outlineOption = DEFAULT_OUTLINE_OPTION;
            _startRowIndexes = null;
            _endRowIndexes = null;
            _valuesRow = null;
            _elementCountRow = 0;
            _startColumnIndexes = null;
            _endColumnIndexes = null;
            _valuesColumn = null;
            _elementCountColumn = 0;
        }

        /// <summary>
        /// Reads nodes until the end element named ROWGROUP_SERIALIZATIONSTRING or the end of the
        /// reader, and parses each known element's text into the cache. Any parse error returns
        /// false and leaves the cache partly filled. Otherwise, unless the ignore flag was read, it
        /// binds the current worksheet or a new default one and pushes the data in through
        /// ChangeWorksheet.
        /// </summary>
        internal override bool DeserializeInternal(XmlNodeReader r)
        {
            bool more = true;
            // Each loop pass reads one node before inspecting it, because more is only ever true
            // here.
            bool needRead = true;
            while (needRead)
            {
                if (more) 
                {
                    if (!r.Read())
                    {
                        break;
                    }
                }
                else 
                {
                    more = true;
                }
                switch (r.NodeType)
                {
                    case XmlNodeType.Element:

                        try
                        {
                            switch (r.Name)
                            {
                                case "outlineOptions":
                                    r.Read();
                                    // Accepts either names or a number. Text containing
                                    // SummaryBelow gives 12 if it also contains SummaryRight and 4
                                    // otherwise; exactly SummaryRight gives 8; None gives 0;
                                    // anything else goes through int.Parse. Example:
                                    // "SummaryBelow, SummaryRight" gives 12.
                                    _outlineOption = r.Value.Contains("SummaryBelow") ? (r.Value.Contains("SummaryRight") ? DEFAULT_OUTLINE_OPTION : SUMMARY_BELOW) : (r.Value == "SummaryRight" ? SUMMARY_RIGHT : (r.Value == "None" ? 0 : int.Parse(r.Value)));
                                    break;
                                case ROW_GROUP_ELEMENT_COUNT:
                                    r.Read();
                                    _elementCountRow = XmlConvert.ToInt32(r.Value.ToLower(CultureInfo.InvariantCulture));
                                    break;
                                case COLUMN_GROUP_ELEMENT_COUNT:
                                    r.Read();
                                    _elementCountColumn = XmlConvert.ToInt32(r.Value.ToLower(CultureInfo.InvariantCulture));
                                    break;
                                case COLUMN_GROUP_START_INDEXES:
                                    // An empty element leaves the array unchanged, which is null
                                    // after construction or after ClearCachedData.
                                    if (r.IsEmptyElement)
                                    {
                                        break;
                                    }
                                    r.Read();
                                    // Example: "0,5" becomes [0, 5]. The array length comes from
                                    // the list, while MoveData uses the separately read count.
                                    string[] s1 = r.Value.Split(',');
                                    _startColumnIndexes = new int[s1.Length];
                                    for (int i = 0; i < _startColumnIndexes.Length; i++)
                                    {
                                        _startColumnIndexes[i] = XmlConvert.ToInt32(s1[i]);
                                    }
                                    break;
                                case COLUMN_GROUP_END_INDEXES:
                                    if (r.IsEmptyElement)
                                    {
                                        break;
                                    }
                                    r.Read();
                                    string[] s2 = r.Value.Split(',');
                                    _endColumnIndexes = new int[s2.Length];
                                    for (int i = 0; i < _endColumnIndexes.Length; i++)
                                    {
                                        _endColumnIndexes[i] = XmlConvert.ToInt32(s2[i]);
                                    }
                                    break;
                                case COLUMN_GROUP_VALUES:
                                    if (r.IsEmptyElement)
                                    {
                                        break;
                                    }
                                    r.Read();
                                    string[] s3 = r.Value.Split(',');
                                    _valuesColumn = new int[s3.Length];
                                    for (int i = 0; i < _valuesColumn.Length; i++)
                                    {
                                        _valuesColumn[i] = XmlConvert.ToInt32(s3[i]);
                                    }
                                    break;
                                case ROW_GROUP_START_INDEXES:
                                    if (r.IsEmptyElement)
                                    {
                                        break;
                                    }
                                    r.Read();
                                    string[] s4 = r.Value.Split(',');
                                    _startRowIndexes = new int[s4.Length];
                                    for (int i = 0; i < _startRowIndexes.Length; i++)
                                    {
                                        _startRowIndexes[i] = XmlConvert.ToInt32(s4[i]);
                                    }
                                    break;
                                case ROW_GROUP_END_INDEXES:
                                    if (r.IsEmptyElement)
                                    {
                                        break;
                                    }
                                    r.Read();
                                    string[] s5 = r.Value.Split(',');
                                    _endRowIndexes = new int[s5.Length];
                                    for (int i = 0; i < _endRowIndexes.Length; i++)
                                    {
                                        _endRowIndexes[i] = XmlConvert.ToInt32(s5[i]);
                                    }
                                    break;
                                case ROW_GROUP_VALUES:
                                    if (r.IsEmptyElement)
                                    {
                                        break;
                                    }
                                    r.Read();
                                    string[] s6 = r.Value.Split(',');
                                    _valuesRow = new int[s6.Length];
                                    for (int i = 0; i < _valuesRow.Length; i++)
                                    {
                                        _valuesRow[i] = XmlConvert.ToInt32(s6[i]);
                                    }
                                    break;
                                case RANGE_GROUP_IGNORE_CREATE_WORKSHEET:
                                    r.Read();
                                    ignoreCreateWorksheet = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                                    break;
                                default:
                                    break;
                            }
                        }
                        catch
                        {
                            return false;
                        }
                        break;
                    case XmlNodeType.EndElement:
                        // Only the closing tag of the enclosing block ends the loop; the end tags
                        // of the value elements do not.
                        if (r.Name.Equals(ROWGROUP_SERIALIZATIONSTRING))
                        {
                            needRead = false;
                        }
                        break;
                    case XmlNodeType.Text:
                        break;
                }
            }

            // The flag is consumed here, so it skips worksheet binding for this one load only.
            if (ignoreCreateWorksheet)
            {
                ignoreCreateWorksheet = false;
            }
            else
            {
                // This assigns the field rather than the property, so layoutManager is not set
                // here. ChangeWorksheet then assigns through the property, which sets
                // layoutManager before MoveData runs.
                if (worksheet == null)
                {
                    worksheet = WorksheetFactory.CreateDefaultWorksheet(null);
                }
                ChangeWorksheet(this.worksheet);
            }
            return true;
        }

        /// <summary>
        /// Recreates a group tree from absolute Start and End positions, parent before children.
        /// Collapse state is not applied.
        /// </summary>
        private void CreateOutlineFromGroup(RangeGroupInfo group, bool isRowGroup)
        {
            if (isRowGroup)
            {
                layoutManager.RowOutline.Group(group.Start, group.End);
            }
            else
            {
                layoutManager.ColumnOutline.Group(group.Start, group.End);
            }
            foreach (RangeGroupInfo child in group.ChildGroups)
            {
                CreateOutlineFromGroup(child, isRowGroup);
            }
        }
        #endregion

        /// <summary>
        /// Starts at level 0, but GetRangeGroupInfoInternal returns null for levels below 1, so
        /// levels 1 to the maximum are scanned. It collects the groups at any level whose End
        /// equals end, outer levels first.
        /// </summary>
        internal ArrayList FindGroups(int end, bool isRowGroup)
        {
            int level = layoutManager.GetMaxOutlineLevel(isRowGroup);
            ArrayList arrayList = new ArrayList();
            for (int i = 0; i <= level; i++)
            {
                RangeGroupInfo[] groupInfoFromModel = GetRangeGroupInfoInternal(i, isRowGroup);
                if (groupInfoFromModel != null)
                {
                    for (int k = 0; k < groupInfoFromModel.Length; k++)
                    {
                        RangeGroupInfo group = groupInfoFromModel[k];
                        if (group.End == end)
                        {
                            arrayList.Add(group);
                        }
                    }
                }
            }
            return arrayList;
        }
        /// <summary>
        /// Returns the first group at the level whose End equals end, or null when the level has
        /// none.
        /// </summary>
        internal override RangeGroupInfo FindGroupInternal(int level, int end, bool isRowGroup)
        {
            RangeGroupInfo[] groupInfoFromModel = GetRangeGroupInfoInternal(level, isRowGroup);
            if (groupInfoFromModel != null)
            {
                for (int i = 0; i < groupInfoFromModel.Length; i++)
                {
                    RangeGroupInfo group = groupInfoFromModel[i];
                    if (group.End == end)
                    {
                        return group;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first group at the level whose inclusive span contains index, or null.
        /// </summary>
        internal override RangeGroupInfo FindGroupByIndexInternal(int level, int index, bool isRowGroup)
        {
            RangeGroupInfo[] groupInfoFromModel = GetRangeGroupInfoInternal(level, isRowGroup);
            if (groupInfoFromModel != null)
            {
                foreach (RangeGroupInfo group in groupInfoFromModel)
                {
                    if (group.End >= index && group.Start <= index)
                    {
                        return group;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// A negative index returns 0 without querying the layout.
        /// </summary>
        internal override byte GetOutLineLevelInternal(bool isRowGroup, int index)
        {
            if (index >= 0)
            {
                return (byte)layoutManager.GetOutlineLevel(index, isRowGroup);
            }
            return 0;
        }

        /// <summary>
        /// True when either rows or columns have an outline.
        /// </summary>
        internal bool HasOutline()
        {
            return layoutManager.IsOutlineAvailable(true) || layoutManager.IsOutlineAvailable(false);
        }

        #region IRangeGroupSummary

        /// <summary>
        /// Reads and writes the worksheet's summary row directly rather than the cached
        /// _outlineOption.
        /// </summary>
        bool IRangeGroupSummary.SummaryBelow
        {
            get { return ((IOutline)this.worksheet).SummaryRow == SummaryRow.Below; }
            set
            {
                if (value)
                {
                    ((IOutline)this.worksheet).SummaryRow = SummaryRow.Below;
                }
                else
                {
                    ((IOutline)this.worksheet).SummaryRow = SummaryRow.Above;
                }

            }
        }

        /// <summary>
        /// Reads and writes the worksheet's summary column directly; false maps to Left.
        /// </summary>
        bool IRangeGroupSummary.SummaryRight
        {
            get
            {
                return ((IOutline)this.worksheet).SummaryColumn == SummaryColumn.Right;
            }
            set
            {
                if (value)
                {
                    ((IOutline)this.worksheet).SummaryColumn = SummaryColumn.Right;
                }
                else
                {
                    ((IOutline)this.worksheet).SummaryColumn = SummaryColumn.Left;
                }
            }
        }

        /// <summary>
        /// The default is Below for rows and Right for columns, which matches
        /// DEFAULT_OUTLINE_OPTION.
        /// </summary>
        bool IRangeGroupSummary.IsSummaryDefault(bool isRowGroup)
        {
            if (isRowGroup)
            {
                return ((IOutline)this.worksheet).SummaryRow == SummaryRow.Below;
            }
            else
            {
                return ((IOutline)this.worksheet).SummaryColumn == SummaryColumn.Right;
            }
        }

        #endregion

        #region PUBLIC SUB INTERFACE
        /// <summary>
        /// Uses the index's outline level to reach the innermost group containing it. A level of 0
        /// yields null, because GetRangeGroupInfoInternal rejects levels below 1.
        /// </summary>
        internal RangeGroupInfo FindMostInnerRangeGroupByIndex(int index, bool isRowGroup)
        {
            int level = GetOutLineLevelInternal(isRowGroup, index);
            return FindGroupByIndexInternal(level, index, isRowGroup);
        }

        /// <summary>
        /// For level 1 the parent is a synthetic level-0 root spanning 0 to int.MaxValue. Higher
        /// levels search level - 1 for a group containing index. It returns null when none contains
        /// it or when level is 0 or less.
        /// </summary>
        internal RangeGroupInfo GetParentGroup(int index, int level, bool isRowGroup)
        {
            if (level <= 0)
            {
                return null;
            }
            else if (level == 1)
            {
                return new RangeGroupInfo(this, 0, int.MaxValue, 0, isRowGroup, false);
            }
            else
            {
                RangeGroupInfo[] parents = GetRangeGroupInfoInternal(level - 1, isRowGroup);
                RangeGroupInfo parent = null;
                if (parents != null)
                {
                    for (int i = 0; i < parents.Length; i++)
                    {
                        if (parents[i].Start <= index && parents[i].End >= index)
                        {
                            parent = parents[i];
                            break;
                        }
                    }
                }
                return parent;
            }
        }

        /// <summary>
        /// Children are groups one level deeper that lie completely inside startIndex..endIndex.
        /// Groups that only partly overlap are left out.
        /// </summary>
        internal ArrayList GetChildGroup(int startIndex, int endIndex, int level, bool isRowGroup)
        {
            RangeGroupInfo[] children = GetRangeGroupInfoInternal(level + 1, isRowGroup);
            ArrayList result = new ArrayList();
            if (children != null)
            {
                for (int i = 0; i < children.Length; i++)
                {
                    RangeGroupInfo child = children[i];
                    if (child.Start >= startIndex && child.End <= endIndex)
                    {
                        result.Add(child);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Recreates the group, collapses it when its state is Collapsed, and then recurses into
        /// its children, so children are added after the parent collapses. A level of 0 or less
        /// skips the whole subtree.
        /// </summary>
        internal void AddGroupWithChildren(RangeGroupInfo info, bool isRow)
        {
            if (info.Level > 0)
            {
                AddGroupInternal(info.Start, (info.End - info.Start) + 1, isRow);
                if (info.State == GroupState.Collapsed)
                {
                    ExpandGroup(info.Level, info.End, isRow, false);
                }

                if (info.Children != null)
                {
                    foreach (RangeGroupInfo info2 in info.Children)
                    {
                        AddGroupWithChildren(info2, isRow);
                    }
                }
            }
        }

        /// <summary>
        /// Clears both axes of this model first, which also resets summary placement. Another
        /// WorkSheetRangeGroupModel is snapshotted when it has a layout manager; its cache is taken
        /// over and applied with MoveData, and then its cache is emptied. A DefaultRangeGroupModel
        /// is rebuilt from its level-1 trees, columns first. Event handlers are copied in both
        /// cases; any other model type throws NotSupportedException.
        /// </summary>
        internal void AttachModel(IRangeGroupModel targetModel)
        {
            ClearRangeGroupInternal(false);
            ClearRangeGroupInternal(true);
            if (targetModel is WorkSheetRangeGroupModel)
            {
                WorkSheetRangeGroupModel model = (WorkSheetRangeGroupModel)targetModel;
                if (model.layoutManager != null)
                {
                    model.layoutManager.GetIntevalMapData(out model._startColumnIndexes, out model._endColumnIndexes, out model._valuesColumn, out model._elementCountColumn, false);
                    IOutline outline = this.worksheet;
                    model._outlineOption = (outline.SummaryRow == SummaryRow.Below ? SUMMARY_BELOW : 0) | (outline.SummaryColumn == SummaryColumn.Right ? SUMMARY_RIGHT : 0);
                    model.layoutManager.GetIntevalMapData(out model._startRowIndexes, out model._endRowIndexes, out model._valuesRow, out model._elementCountRow, true);
                }
                // The arrays are shared by reference, which is harmless because the source's
                // ClearCachedData and this model's MoveData both null their own fields afterwards.
                _outlineOption = model._outlineOption;
                _startColumnIndexes = model._startColumnIndexes;
                _endColumnIndexes = model._endColumnIndexes;
                _valuesColumn = model._valuesColumn;
                _elementCountColumn = model._elementCountColumn;

                _startRowIndexes = model._startRowIndexes;
                _endRowIndexes = model._endRowIndexes;
                _valuesRow = model._valuesRow;
                _elementCountRow = model._elementCountRow;

                MoveData();
                // Emptying the source cache keeps a later MoveData on the source from applying
                // this stale snapshot.
                model.ClearCachedData();
                CopyEventHandlersFrom(model);
            }
            else if (targetModel is DefaultRangeGroupModel)
            {
                DefaultRangeGroupModel model = (DefaultRangeGroupModel)targetModel;
                RangeGroupInfo[] infoArray = model.GetRangeGroupInfo(1, false);
                if (infoArray != null)
                {
                    int i = 0;
                    int num2 = infoArray.Length;
                    while (i < num2)
                    {
                        AddGroupWithChildren(infoArray[i], false);
                        i++;
                    }
                }
                infoArray = model.GetRangeGroupInfo(1, true);
                if (infoArray != null)
                {
                    int i = 0;
                    int num2 = infoArray.Length;
                    while (i < num2)
                    {
                        AddGroupWithChildren(infoArray[i], true);
                        i++;
                    }
                }
                CopyEventHandlersFrom(model);
            }
            else
            {
                throw new NotSupportedException();
            }
        }

        #endregion

        #region ISerializationCallback Implementation

        /// <summary>
        /// Finishes binary deserialization by applying the cached data when the constructor bound a
        /// worksheet. Clearing the flag lets later ChangeWorksheet calls push data at once. When no
        /// worksheet was bound, the cache stays until one is attached through ChangeWorksheet.
        /// </summary>
        public void OnDeserialization(object sender)
        {
            if (worksheet != null)
            {
                MoveData();
            }
            _isDeserializing = false;
        }

        #endregion

    }
}
