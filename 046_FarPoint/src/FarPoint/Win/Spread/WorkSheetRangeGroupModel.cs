/*
 * Keeps row and column outline groups for a sheet by delegating to the layout manager of a
 * SpreadWorksheet2, presenting them as RangeGroupInfo objects and raising change events through
 * the base model. The live group state sits in the worksheet layout. This class holds it only in
 * transit, as parallel interval arrays per axis plus a summary-position bitmask, while moving
 * between worksheets or passing through binary or XML serialization. Data goes from the layout
 * into the arrays through GetIntevalMapData, and back into a layout through MoveData, which then
 * empties the arrays. Binary deserialization fills the arrays first and applies them in
 * OnDeserialization, once a worksheet exists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;
using System.Runtime.Serialization;
using System.Xml;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// WorkSheetRangeGroupModel
	/// </summary>
	[Serializable]
	internal class WorkSheetRangeGroupModel : DefaultRangeGroupModel, ISerializable, ISerializeSupport, IRangeGroupModel3, ISummaryRowModel, IDeserializationCallback
	{
		#region field

		/// <summary>
		/// Cached row outline as parallel arrays: entry i covers start..end with a value, and only
		/// the first _elementCountRow entries are used; the column fields below mirror this layout.
		/// They hold data only between a snapshot from a layout and the next MoveData or
		/// ClearCachedData.
		/// </summary>
		private int[] _startRowIndexes;
		private int[] _endRowIndexes;
		private int[] _valuesRow;
		private int _elementCountRow;
		private int[] _startColumnIndexes;
		private int[] _endColumnIndexes;
		private int[] _valuesColumn;
		private int _elementCountColumn;

		/// <summary>
		/// Set only by the binary deserialization constructor. While true, ChangeWorksheet does not
		/// apply the cached arrays, leaving that to OnDeserialization, which resets the flag.
		/// </summary>
		private bool _isDeserializing = false;

		/// <summary>
		/// When true, deserialization leaves the model without a new worksheet. It holds for a
		/// single save: GetObjectDataInternal writes it and then resets it, and DeserializeInternal
		/// resets it after reading it as true.
		/// </summary>
		internal bool ignoreCreateWorksheet = false;

		#endregion field
		#region public property
		#endregion public property
		#region private field property

		/// <summary>
		/// Bitmask of summary positions: SUMMARY_BELOW (4) for rows and SUMMARY_RIGHT (8) for
		/// columns; it feeds MoveData when applied to a worksheet.
		/// </summary>
		private int _outlineOption = DEFAULT_OUTLINE_OPTION;

		#endregion private field property
		#region global field 

		/// <summary>
		/// Keys shared by the binary SerializationInfo entries and the XML element names, so both
		/// formats name the same values alike.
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

		// Summary Outline option
		private const int SUMMARY_BELOW = 0x00000004;
		private const int SUMMARY_RIGHT = 0x00000008;
		/// <summary>
		/// Default is 4 | 8 = 12, meaning summaries below row groups and to the right of column
		/// groups; ClearCachedData restores this value.
		/// </summary>
		public const int DEFAULT_OUTLINE_OPTION = SUMMARY_BELOW | SUMMARY_RIGHT;

		#endregion global field
		#region internal

		/// <summary>
		/// Owning worksheet; assigning it through the Worksheet property also refreshes
		/// layoutManager, which every outline call goes through.
		/// </summary>
		private SpreadWorksheet2 worksheet;

		/// <summary>
		/// Mirrors worksheet.Layout. Most methods dereference it without a check, so the model
		/// needs a worksheet before outline operations.
		/// </summary>
		private SpreadWinLayoutManager layoutManager = null;

		/// <summary>
		/// The private setter keeps layoutManager in step with the worksheet, and sets it to null
		/// when the worksheet is null.
		/// </summary>
		internal SpreadWorksheet2 Worksheet
		{
			get { return worksheet; }
			private set
			{
				worksheet = value;
				if (worksheet != null)
				{
					layoutManager = worksheet.Layout;
				}
				else
				{
					layoutManager = null;
				}
			}
		}


		#endregion

		public WorkSheetRangeGroupModel()
		{ }

		/// <summary>
		/// Binary deserialization: reads both axes' interval arrays and the summary mask into the
		/// cache without touching any layout. The cache is applied later in OnDeserialization,
		/// because _isDeserializing stops ChangeWorksheet from calling MoveData here.
		/// </summary>
		protected WorkSheetRangeGroupModel(SerializationInfo si, StreamingContext ctx)
		{
			_isDeserializing = true;

			int v = si.GetInt32("saveVersion");

			_startColumnIndexes = (int[])si.GetValue(COLUMN_GROUP_START_INDEXES, typeof(int[]));
			_endColumnIndexes = (int[])si.GetValue(COLUMN_GROUP_END_INDEXES, typeof(int[]));
			_valuesColumn = (int[])si.GetValue(COLUMN_GROUP_VALUES, typeof(int[]));
			_elementCountColumn = (int)si.GetValue(COLUMN_GROUP_ELEMENT_COUNT, typeof(int));

			_startRowIndexes = (int[])si.GetValue(ROW_GROUP_START_INDEXES, typeof(int[]));
			_endRowIndexes = (int[])si.GetValue(ROW_GROUP_END_INDEXES, typeof(int[]));
			_valuesRow = (int[])si.GetValue(ROW_GROUP_VALUES, typeof(int[]));
			_elementCountRow = (int)si.GetValue(ROW_GROUP_ELEMENT_COUNT, typeof(int));

			// outlineOptions is read as object and converted, so both a boxed int and any other
			// value Convert.ToInt32 accepts give the bitmask.
			object o = si.GetValue("outlineOptions", typeof(object));
			if (o is int)
			{
				_outlineOption = (int)o;
			}
			else
			{
				_outlineOption = Convert.ToInt32(o);
			}

			// Unless the saved flag says otherwise, a fresh worksheet is attached now so
			// OnDeserialization has somewhere to rebuild the outline.
			if (!si.GetBoolean(RANGE_GROUP_IGNORE_CREATE_WORKSHEET))
			{
				ChangeWorksheet(WorksheetFactory.CreateWorksheet(null));
			}
		}

		/// <summary>
		/// Swaps the backing worksheet and returns the previous one. When a copy is requested, or
		/// when the new worksheet is null, the current layout's outline and summary settings are
		/// first saved into the cache, so a later call with a real worksheet can restore them. This
		/// path needs the old layoutManager to be non-null.
		/// </summary>
		internal SpreadWorksheet2 ChangeWorksheet(SpreadWorksheet2 worksheet, bool needCopyCurrentInfo = false)
		{
			var oldWorksheet = Worksheet;

			if (needCopyCurrentInfo || worksheet == null)
			{
				layoutManager.GetIntevalMapData(out _startColumnIndexes, out _endColumnIndexes, out _valuesColumn, out _elementCountColumn);

				var outline = (IOutline)Worksheet;
				// Encodes the summary positions as a mask; for example, Right plus Above gives 8 |
				// 0 = 8.
				_outlineOption = ((outline.SummaryColumn == SummaryColumn.Right) ? SUMMARY_RIGHT : 0)
									| ((outline.SummaryRow == SummaryRow.Below) ? SUMMARY_BELOW : 0);

				layoutManager.GetIntevalMapData(out _startRowIndexes, out _endRowIndexes, out _valuesRow, out _elementCountRow, true);
			}

			// The property setter switches layoutManager too, so MoveData below writes into the
			// new worksheet's layout.
			Worksheet = worksheet;
			if (!_isDeserializing)
			{
				if (worksheet != null)
					MoveData();
			}

			return oldWorksheet;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="WorkSheetRangeGroupModel"/> class.
		/// </summary>
		/// <param name="worksheet">The worksheet.</param>
		public WorkSheetRangeGroupModel(SpreadWorksheet2 worksheet)
			: base()
		{
			this.Worksheet = worksheet;
			layoutManager = worksheet.Layout;
		}

		/*
		 * Action
		 */
		#region bool
		/// <summary>
		/// Determines if the specified range of rows or columns are collapsed.
		/// This method returns true if at least one row or column in the specified range is collapsed.
		/// </summary>
		/// <param name="index">index</param>
		/// <param name="isRowGroup">True to specify that the IsCollapsed method applies to rows. False to specify that the IsCollapsed method applies to columns.</param>
		/// <returns>True if the specified row or column is collapsed; otherwise false.</returns>
		internal override bool IsCollapsedInternal(int index, bool isRowGroup)
		{
			// Delegates to the layout manager, which answers from the outline state at that index
			// for the chosen axis.
			return layoutManager.IsOutLineCollapsed(index, isRowGroup);
		}

		#endregion

		#region void

		#region ExpandGroup

		/// <summary>
		/// Expands or collapses every group found at an index or in a range, then raises a single
		/// Expand event listing only the groups whose collapsed flag changed. StillUpdating is
		/// forced on for the duration and then restored to its earlier value.
		/// </summary>
		private void ExpandsPrivate(int startIndex, int count, bool isRowGroup, bool expand, bool findInRange)
		{
			var flagstillUpdating = worksheet.StillUpdating;
			worksheet.StillUpdating = true;

			// An endIndex of -1 makes FindGroup look only at the groups at startIndex, at the
			// deepest level that has any; otherwise it covers startIndex..startIndex+count-1.
			int endIndex = findInRange ? startIndex + count - 1 : -1;

			var beforeState = FindGroup(startIndex, endIndex, isRowGroup);

			List<int> expandedGroupAtLevel = new List<int>();
			// Each tuple is (start, end, level, collapsed), so Item3 and Item2 pick out a group by
			// its level and end index, the key ChangeCollapseStateWithSpecificGroup expects.
			foreach (var info in beforeState)
			{
				layoutManager.ChangeCollapseStateWithSpecificGroup(info.Item3, info.Item2, expand, isRowGroup, expandedGroupAtLevel, singleExpand: false, changeSameLevel: true);
			}
			var afterState = FindGroup(startIndex, endIndex, isRowGroup);
			ArrayList changedinfos = new ArrayList();
			// Before and after snapshots are paired by position, which relies on FindGroup
			// returning the same groups in the same order both times.
			for (int i = 0; i < afterState.Count; i++)
			{
				if (beforeState[i].Item4 != afterState[i].Item4)
				{
					var info = afterState[i];
					changedinfos.Add(new RangeGroupInfo(this, info.Item1, info.Item2, info.Item3, isRowGroup, info.Item4));
				}
			}
			// No event is raised while the base model reports IsUpdating, or when no group
			// actually changed state.
			if (changedinfos.Count > 0 && !IsUpdating)
			{
				OnChanged(new RangeGroupModelEventArgs(changedinfos, expand, isRowGroup, expandedGroupAtLevel.ToArray(), RangeGroupModelEventType.Expand));
			}
			worksheet.StillUpdating = flagstillUpdating;
		}

		/// <summary>
		/// The single-index overload always searches at one index, so only the innermost groups
		/// covering it are toggled.
		/// </summary>
		internal override void ExpandsInternal(int index, bool isRowGroup, bool expand, bool findingGroup)
		{
			ExpandsPrivate(index, count: 1, isRowGroup, expand, findInRange: false);
		}

		internal override void ExpandsInternal(int startIndex, int count, bool isRowGroup, bool expand, bool findingGroup)
		{
			// A count of 1 is treated like the single-index overload; larger counts search the
			// whole range.
			ExpandsPrivate(startIndex, count, isRowGroup, expand, findInRange: count != 1);
		}

		/// <summary>
		/// Collects outline tuples from the deepest level up to level 1. In single-index mode
		/// (endIndex -1) it stops at the first level that yields anything, which gives the
		/// innermost groups; in range mode it gathers every level.
		/// </summary>
		internal List<Tuple<int, int, int, bool>> FindGroup(int startIndex, int endIndex, bool isRowGroup)
		{
			int levels = GetGroupLevels(isRowGroup);
			List<Tuple<int, int, int, bool>> ol = new List<Tuple<int, int, int, bool>>();

			for (; levels > 0; levels--)
			{
				ol.AddRange(layoutManager.DumpOutlines(start: startIndex, end: endIndex, level: levels, excludeOuterGroup: true, row: isRowGroup, raiseEvent: false));
				if (endIndex == -1 && ol.Count > 0)
				{
					break;
				}
			}
			return ol;
		}

		/// <summary>
		/// Like FindGroup, but it walks from level 1 downward, raises events from DumpOutlines, and
		/// wraps each tuple in a RangeGroupInfo. In single-index mode it stops at the outermost
		/// level with a match.
		/// </summary>
		internal ArrayList GetRangeGroupInfos(int startIndex, int endIndex, bool isRowGroup)
		{
			int levels = GetGroupLevels(isRowGroup);
			var groups = new ArrayList();

			for (int level = 1; level <= levels; level++)
			{
				var ol = layoutManager.DumpOutlines(start: startIndex, end: endIndex, level: level, excludeOuterGroup: true, row: isRowGroup, raiseEvent: true);
				foreach (var i in ol)
				{
					groups.Add(new RangeGroupInfo(this, i.Item1, i.Item2, i.Item3, isRowGroup, i.Item4));
				}
				if (endIndex == -1 && groups.Count > 0)
				{
					break;
				}
			}
			return groups;
		}

		#endregion ExpandGroup

		#region AddGroup
		/// <summary>
		/// Groups startIndex..startIndex+count-1 on one axis; for example, start 3 and count 4
		/// groups indexes 3 to 6. It returns quietly when the sheet view reports a view index in
		/// that range, and throws when the data model implements IGroupSupport.
		/// </summary>
		internal override void AddGroupInternal(int startIndex, int count, bool isRowGroup)
		{
			if (worksheet.SheetView.HasViewIndexInRange(startIndex, startIndex + count - 1, isRowGroup))
				return;
			if (worksheet.SheetView != null)
				if (worksheet.SheetView.DataModel is IGroupSupport)
					throw new NotSupportedException(SpreadResources.ResourceStrings2.GetString("SheetView.NotSupportBecauseOfGroup"));

			if (isRowGroup)
			{
				layoutManager.RowOutline.Group(startIndex, startIndex + count - 1);
			}
			else
			{
				layoutManager.ColumnOutline.Group(startIndex, startIndex + count - 1);
			}
		}
		#endregion AddGroup

		#region RemoveGroup
		/// <summary>
		/// Resets both summary positions to their defaults, whichever axis is passed, then clears
		/// all outline entries on the requested axis, from 0 to the row or column count, if that
		/// axis has an outline.
		/// </summary>
		internal override void ClearRangeGroupInternal(bool isRowGroup)
		{
			(worksheet as IOutline).SummaryColumn = SummaryColumn.Right;
			(worksheet as IOutline).SummaryRow = SummaryRow.Below;

			bool bFind = layoutManager.IsOutlineAvailable(isRowGroup);

			if (bFind)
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
		/// Ungroups the inclusive range startIndex..startIndex+count-1 on the chosen axis.
		/// </summary>
		internal override void RemoveGroupInternal(int startIndex, int count, bool isRowGroup)
		{
			if (isRowGroup)
			{
				layoutManager.RowOutline.Ungroup(startIndex, startIndex + count - 1);
			}
			else
			{
				layoutManager.ColumnOutline.Ungroup(startIndex, startIndex + count - 1);
			}
		}
		#endregion RemoveGroup

		#region Get set copy paste group

		/// <summary>
		/// Builds a RangeGroupInfo tree describing the groups that overlap the copied span. The
		/// root spans the copy range and its children are built level by level. The result is null
		/// when level 1 has no overlapping group.
		/// </summary>
		internal override RangeGroupInfo GetCopyInternal(int startIndex, int copyCount, bool isRowGroup)
		{
			RangeGroupInfo resultGroup = new RangeGroupInfo(startIndex, startIndex + copyCount - 1);
			GetRangeGroupCopy(new IndexRange(startIndex, startIndex + copyCount - 1), ref resultGroup, 1, isRowGroup);
			if (resultGroup != null)
			{
				resultGroup.ShiftSegment(resultGroup.Start - 1);
			}
			return resultGroup;
		}

		/// <summary>
		/// Recursive step: for each group at this level that overlaps the segment, adds a child
		/// covering the overlap, keeping the collapsed state, and descends one level inside it.
		/// resultGroup is a ref parameter, so setting it to null deeper down only clears the
		/// caller's local newGroup, and that child stays attached to its parent.
		/// </summary>
		private void GetRangeGroupCopy(IndexRange lineSegment, ref RangeGroupInfo resultGroup, int level, bool isRowGroup)
		{
			RangeGroupInfo[] rgInfo = GetRangeGroupInfoInternal(level, isRowGroup);
			if (rgInfo == null || rgInfo.Length == 0)
			{
				resultGroup = null;
				return;
			}

			int startIndex, endIndex;

			// FindIndex narrows the same-level groups to the ones that can overlap, which needs
			// rgInfo ordered by position.
			FindIndex(lineSegment, rgInfo, out startIndex, out endIndex);
			if (startIndex == -1)
			{
				resultGroup = null;
				return;
			}

			for (int i = startIndex; i <= endIndex; i++)
			{
				RangeGroupInfo group = rgInfo[i];
				// Split of the segment against the group gives the part handled at this level; a
				// null result skips the group.
				IndexRange ls = lineSegment.Split(group.LineSegment);

				if (ls != null)
				{
					RangeGroupInfo newGroup = new RangeGroupInfo(ls);
					if (group.State == GroupState.Collapsed)
					{
						newGroup.SetState(GroupState.Collapsed, true);
					}
					resultGroup.AddChild(newGroup);
					GetRangeGroupCopy(ls, ref newGroup, level + 1, isRowGroup);
				}
			}
		}

		/// <summary>
		/// Returns the first group whose End is at or after the segment start and the last group
		/// whose Start is at or before the segment end, or -1. For example, groups [2-4], [7-9] and
		/// [12-15] with segment 5-12 give startIndex 1 and endIndex 2.
		/// </summary>
		private void FindIndex(IndexRange lineSegment, RangeGroupInfo[] rangeGroups, out int startIndex, out int endIndex)
		{
			startIndex = -1; endIndex = -1;
			for (int i = 0; i < rangeGroups.Length; i++)
			{
				if (lineSegment.Start <= rangeGroups[i].End)
				{
					startIndex = i;
					break;
				}
			}

			for (int i = rangeGroups.Length - 1; i >= 0; i--)
			{
				if (lineSegment.End >= rangeGroups[i].Start)
				{
					endIndex = i;
					return;
				}
			}
		}

		/// <summary>
		/// Replaces the outline in the paste span with a copied tree: it clears the span on that
		/// axis, recreates each child group relative to pasteIndex, then raises a Pasted event
		/// unless updating. Undo skips the view-index check so a restore is never blocked.
		/// </summary>
		internal override void PasteGroupInternal(RangeGroupInfo group, int pasteIndex, bool isRowGroup, bool isUndo = false)
		{
			if (!isUndo)
			{
				if (worksheet.SheetView.HasViewIndexInRange(pasteIndex, pasteIndex + group.Length - 1, isRowGroup))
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
				foreach (RangeGroupInfo rangeGroup in group.ChildGroups)
				{
					PasteGroupInfor(rangeGroup, pasteIndex, isRowGroup);
				}
			}

			if (!IsUpdating)
			{
				OnChanged(new RangeGroupModelEventArgs(pasteIndex, group.Length, isRowGroup, RangeGroupModelEventType.Pasted));
			}
		}

		/// <summary>
		/// Child positions are 1-based offsets from pasteIndex. For example, pasteIndex 10 with
		/// Start 3 and Length 4 gives start 12 and end 10 + 3 + 4 - 2 = 15, which is four entries.
		/// </summary>
		private void PasteGroupInfor(RangeGroupInfo group, int pasteIndex, bool isRowGroup)
		{
			int start = pasteIndex + group.Start - 1;
			int end = pasteIndex + group.Start + group.Length - 2;

			if (worksheet != null)
			{
				int rowcount = isRowGroup ? worksheet.RowCount : worksheet.ColumnCount;
				// The end is clamped to the last row or column, and a group pushed wholly past the
				// edge (end < start) is skipped; its children are still visited.
				end = Math.Min(rowcount - 1, end);
			}

			if (worksheet == null || end >= start)
			{
				if (isRowGroup)
				{
					layoutManager.RowOutline.Group(start, end);
				}
				else
				{
					layoutManager.ColumnOutline.Group(start, end);
				}
				// After grouping, the copied collapsed state is restored by naming the group
				// through its level and clamped end.
				layoutManager.ChangeCollapseStateWithSpecificGroup(group.Level, end, group.State == GroupState.Expanded, isRowGroup, new List<int>(), false, true);
			}

			foreach (RangeGroupInfo rangeGroup in group.ChildGroups)
			{
				PasteGroupInfor(rangeGroup, pasteIndex, isRowGroup);
			}
		}

		#endregion Get set copy paste group

		#region Remove Add Indexes
		/// <summary>
		/// Removes removeCount indexes from the outline and raises a Remove event over
		/// startIndex..startIndex+removeCount-1, only when the layout reports a change.
		/// </summary>
		internal override void RemoveIndexesInternal(int startIndex, int removeCount, bool isRowGroup)
		{
			if (layoutManager.RemoveRangeOutline(startIndex, removeCount, isRowGroup))
			{
				FireChangedEvent(startIndex, endIndex: startIndex + removeCount - 1, isRowGroup, type: Sequence.Step5);
			}
		}

		/// <summary>
		/// Inserts addCount indexes into the outline and raises an Add event only when the layout
		/// reports a change. The view-index check can skip the insert entirely.
		/// </summary>
		internal override void AddIndexesInternal(int startIndex, int addCount, bool isRowGroup)
		{
			if (worksheet.SheetView.HasViewIndexInRange(startIndex, startIndex + addCount - 1, isRowGroup))
				return;
			if (layoutManager.InsertRangeOutline(startIndex, addCount, isRowGroup))
			{
				FireChangedEvent(startIndex, endIndex: startIndex + addCount - 1, isRowGroup, type: Sequence.Step4);
			}
		}

		/// <summary>
		/// Counts level-1 groups between the indexes; callers pass -1 as the end to count the
		/// groups at the start index.
		/// </summary>
		private int CountGroup(int startIndex, int endIndex, bool isRowGroup)
		{
			var list = layoutManager.DumpOutlines(start: startIndex, end: endIndex, level: 1, excludeOuterGroup: true, row: isRowGroup, raiseEvent: false);
			return list.Count;
		}

		/// <summary>
		/// First half of a two-step notification: for Step4 and Step5 it records whether groups sit
		/// at startIndex, and ProcessAction reads that count later, so StartAction must run first.
		/// </summary>
		internal void StartAction(int startIndex, int endIndex, bool isRowGroup, Sequence type)
		{
			if (type == Sequence.Step5 || type == Sequence.Step4)
			{
				groupInProcessedRangeCount = CountGroup(startIndex, -1, isRowGroup);
			}
		}

		/// <summary>
		/// Fires the matching Add or Remove event only when the preceding StartAction found groups;
		/// any other Sequence value does nothing in FireChangedEvent.
		/// </summary>
		internal void ProcessAction(int startIndex, int endIndex, bool isRowGroup, Sequence type)
		{
			if (groupInProcessedRangeCount > 0)
			{
				FireChangedEvent(startIndex, endIndex, isRowGroup, type);
			}
		}

		/// <summary>
		/// Shared between StartAction and ProcessAction; it keeps its last value until the next
		/// Step4 or Step5 StartAction.
		/// </summary>
		private int groupInProcessedRangeCount;

		/// <summary>
		/// Turns an inclusive index span into a count; for example, startIndex 5 and endIndex 7
		/// give 3. Step4 maps to an Add event and Step5 to a Remove event, both marked hasChanges.
		/// </summary>
		private void FireChangedEvent(int startIndex, int endIndex, bool isRowGroup, Sequence type)
		{
			switch (type)
			{
				case Sequence.Step4:
					var ardata1 = new RangeGroupModelEventArgs(startIndex, endIndex - startIndex + 1, isRowGroup, RangeGroupModelEventType.Add);
					ardata1.hasChanges = true;
					OnChanged(ardata1);
					break;
				case Sequence.Step5:
					var ardata2 = new RangeGroupModelEventArgs(startIndex, endIndex - startIndex + 1, isRowGroup, RangeGroupModelEventType.Remove);
					ardata2.hasChanges = true;
					OnChanged(ardata2);
					break;
			}
		}

		/// <summary>
		/// Moves moveCount outline entries from fromIndex to toIndex and always raises a move event
		/// afterwards; a count of zero or less does nothing.
		/// </summary>
		internal override void MoveInternal(int fromIndex, int toIndex, int moveCount, bool isRowGroup)
		{
			if (moveCount > 0)
			{
				layoutManager.MoveOutline(isRowGroup, fromIndex, toIndex, moveCount);
				OnChanged(new RangeGroupMoveEventArgs(fromIndex, toIndex, moveCount, isRowGroup));
			}
		}
		#endregion

		/// <summary>
		/// Expands or collapses the single group at the given level that ends at endIndex. Level 0
		/// is ignored. A group that the layout cannot find raises an exception, and when groups
		/// change, every group at any level ending at endIndex is reported.
		/// </summary>
		internal override void ExpandGroupInternal(int level, int endIndex, bool isRowGroup, bool expand)
		{
			if (level == 0)
			{
				return;
			}

			var flagstillUpdating = worksheet.StillUpdating;
			worksheet.StillUpdating = true;

			List<int> expandedGroup = new List<int>();
			if (layoutManager.ChangeCollapseStateWithSpecificGroup(level, endIndex, expand, isRowGroup, expandedGroup, true, true))
			{
				if (expandedGroup.Count > 0)
				{
					ArrayList changeInfos = FindGroups(endIndex, isRowGroup);
					OnChanged(new RangeGroupModelEventArgs(changeInfos, expand, isRowGroup, expandedGroup.ToArray(), RangeGroupModelEventType.Expand));
				}
			}
			else
			{
				throw new Exception(SpreadResources.ResourceStrings2.GetString("RalraNo.InputGroupNotExist"));
			}

			worksheet.StillUpdating = flagstillUpdating;
		}
        #endregion

        #region get

        /// <summary>
        /// Returns every group at one level on an axis, in the order the layout reports them, or
        /// null when the level is below 1, the axis has no outline, or the level is empty. Callers
        /// check for null rather than for an empty array.
        /// </summary>
        internal override RangeGroupInfo[] GetRangeGroupInfoInternal(int level, bool isRowGroup)
        {
            if (level < 1 || !layoutManager.IsOutlineAvailable(isRowGroup))
            {
                return null;
            }

            List<RangeGroupInfo> listSameLevelRangeGroup = new List<RangeGroupInfo>();
            Action<int, int, int, bool> action = (int _start, int _end, int _level, bool _isCollapsed) =>
            {
                // Each entry takes the requested level rather than the level reported by the
                // callback.
                listSameLevelRangeGroup.Add(new RangeGroupInfo(this, _start, _end, level, isRowGroup, _isCollapsed));
            };
            layoutManager.GetOutlinesByLevel(isRowGroup, level, action);

            if (listSameLevelRangeGroup.Count > 0)
            {
                return listSameLevelRangeGroup.ToArray();
            }

            return null;
        }

        RangeGroupInfo[] IRangeGroupModel3.GetRangeGroupDirectInfo(int level, bool isRowGroup)
		{
			return GetRangeGroupInfoInternal(level, isRowGroup);
		}

		/// <summary>
		/// The deepest outline level on the axis; FindGroup and GetRangeGroupInfos use it as the
		/// loop bound.
		/// </summary>
		internal override int GetGroupLevelsInternal(bool isRowGroup)
		{
			return layoutManager.GetMaxOutlineLevel(isRowGroup);
        }

        #endregion

        #region serialize

        /// <summary>
        /// Binary save, version 11. It first snapshots the live layout into the cached arrays and
        /// then writes them, so the cache keeps this snapshot after the call. The mask is rebuilt
        /// from the worksheet: Below with Left gives 4.
        /// </summary>
        internal override void GetObjectDataInternal(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("saveVersion", 11);

			// ignoreCreateWorksheet is valid in this serialization operation only
			info.AddValue(RANGE_GROUP_IGNORE_CREATE_WORKSHEET, ignoreCreateWorksheet);
			// ignoreCreateWorksheet is set to FALSE for next serialization operation
			ignoreCreateWorksheet = false;

			layoutManager.GetIntevalMapData(out _startColumnIndexes, out _endColumnIndexes, out _valuesColumn, out _elementCountColumn);
			info.AddValue(COLUMN_GROUP_START_INDEXES, _startColumnIndexes);
			info.AddValue(COLUMN_GROUP_END_INDEXES, _endColumnIndexes);
			info.AddValue(COLUMN_GROUP_VALUES, _valuesColumn);
			info.AddValue(COLUMN_GROUP_ELEMENT_COUNT, _elementCountColumn);

			layoutManager.GetIntevalMapData(out _startRowIndexes, out _endRowIndexes, out _valuesRow, out _elementCountRow, true);
			info.AddValue(ROW_GROUP_START_INDEXES, _startRowIndexes);
			info.AddValue(ROW_GROUP_END_INDEXES, _endRowIndexes);
			info.AddValue(ROW_GROUP_VALUES, _valuesRow);
			info.AddValue(ROW_GROUP_ELEMENT_COUNT, _elementCountRow);

			var outline = worksheet as IOutline;
			info.AddValue("outlineOptions", ((outline.SummaryRow == SummaryRow.Below) ? SUMMARY_BELOW : 0)
											| ((outline.SummaryColumn == SummaryColumn.Right) ? SUMMARY_RIGHT : 0));
		}

		#region private

		#region out

		internal bool HasOutline(bool isRowGroup)
		{
			return layoutManager.IsOutlineAvailable(isRowGroup);
		}

		#endregion

		#endregion

		#endregion serialize

		#region Serialize & Deserialize
		/// <summary>
		/// XML save writes, in this order, the column arrays, outlineOptions, the row arrays, then
		/// the flag. The count and arrays of an axis are written only when its count is above zero.
		/// The arrays are comma-joined, so starts 1 and 5 become "1,5".
		/// </summary>
		internal override bool SerializeInternal(XmlTextWriter w)
		{
			layoutManager.GetIntevalMapData(out _startColumnIndexes, out _endColumnIndexes, out _valuesColumn, out _elementCountColumn);
			if (_elementCountColumn > 0)
			{
				w.WriteElementString(COLUMN_GROUP_ELEMENT_COUNT, _elementCountColumn.ToString(System.Globalization.CultureInfo.InvariantCulture));

				string alist = "";
				string blist = "";
				string valuelist = "";

				for (int i = 0; i < _elementCountColumn; i++)
				{
					alist = alist + "," + _startColumnIndexes[i].ToString();
					blist = blist + "," + _endColumnIndexes[i].ToString();
					valuelist = valuelist + "," + _valuesColumn[i].ToString();
				}

				if (alist.Length > 0)
				{
					// Drops the leading comma that the loop puts before every value.
					alist = alist.Substring(1);
				}
				w.WriteElementString(COLUMN_GROUP_START_INDEXES, alist);

				if (blist.Length > 0)
				{
					blist = blist.Substring(1);
				}
				w.WriteElementString(COLUMN_GROUP_END_INDEXES, blist);

				if (blist.Length > 0)
				{
					valuelist = valuelist.Substring(1);
				}
				w.WriteElementString(COLUMN_GROUP_VALUES, valuelist);
			}

			// Always writes outlineOptions as a number: 12 for Below and Right, 4 for Below only,
			// 8 for Right only, 0 for neither.
			var outline = worksheet as IOutline;
			if (((outline.SummaryRow == SummaryRow.Below) ? SUMMARY_BELOW : 0) != 0)
			{
				if (((outline.SummaryColumn == SummaryColumn.Right) ? SUMMARY_RIGHT : 0) != 0)
				{
					w.WriteElementString("outlineOptions", DEFAULT_OUTLINE_OPTION.ToString(System.Globalization.CultureInfo.InvariantCulture));
				}
				else
				{
					w.WriteElementString("outlineOptions", SUMMARY_BELOW.ToString(System.Globalization.CultureInfo.InvariantCulture));
				}
			}
			else if (((outline.SummaryColumn == SummaryColumn.Right) ? SUMMARY_RIGHT : 0) != 0)
			{
				w.WriteElementString("outlineOptions", SUMMARY_RIGHT.ToString(System.Globalization.CultureInfo.InvariantCulture));
			}
			else
			{
				w.WriteElementString("outlineOptions", "0");
			}

			layoutManager.GetIntevalMapData(out _startRowIndexes, out _endRowIndexes, out _valuesRow, out _elementCountRow, true);
			if (_elementCountRow > 0)
			{
				w.WriteElementString(ROW_GROUP_ELEMENT_COUNT, _elementCountRow.ToString(System.Globalization.CultureInfo.InvariantCulture));

				string alist = "";
				string blist = "";
				string valuelist = "";

				for (int i = 0; i < _elementCountRow; i++)
				{
					alist = alist + "," + _startRowIndexes[i].ToString();
					blist = blist + "," + _endRowIndexes[i].ToString();
					valuelist = valuelist + "," + _valuesRow[i].ToString();
				}

				if (alist.Length > 0)
				{
					alist = alist.Substring(1);
				}
				w.WriteElementString(ROW_GROUP_START_INDEXES, alist);

				if (blist.Length > 0)
				{
					blist = blist.Substring(1);
				}
				w.WriteElementString(ROW_GROUP_END_INDEXES, blist);

				if (blist.Length > 0)
				{
					valuelist = valuelist.Substring(1);
				}
				w.WriteElementString(ROW_GROUP_VALUES, valuelist);
			}

			w.WriteElementString(RANGE_GROUP_IGNORE_CREATE_WORKSHEET, ignoreCreateWorksheet.ToString(System.Globalization.CultureInfo.InvariantCulture));

			return true;
		}
		#endregion Serialize & Deserialize

		#region private
		/// <summary>
		/// Applies the cached state to the current worksheet's layout: the summary positions, then
		/// the row and column outlines when their counts are non-zero. It then clears the cache, so
		/// calling it again without a new snapshot only resets the summaries to the defaults.
		/// </summary>
		private void MoveData()
		{
			worksheet.Layout.SummaryRow = ((_outlineOption & SUMMARY_BELOW) != 0) ? SummaryRow.Below : SummaryRow.Above;
			worksheet.Layout.SummaryColumn = ((_outlineOption & SUMMARY_RIGHT) != 0) ? SummaryColumn.Right : SummaryColumn.Left;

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
		/// Resets the cache to "no outline, default summaries"; arrays go to null and counts to
		/// zero.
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
		#endregion private

		#region deserialize
		/// <summary>
		/// Reads XML produced by SerializeInternal into the cache until the end element named by
		/// ROWGROUP_SERIALIZATIONSTRING or the end of the reader. Any parse error makes it return
		/// false at once, with the cache partly filled. Missing or empty elements leave the earlier
		/// cached values in place.
		/// </summary>
		internal override bool DeserializeInternal(XmlNodeReader r)
		{
			bool bRead = true;
			bool bExit = true;
			while (bExit)
			{
				if (bRead == true)
				{
					if (!r.Read())
						break;
				}
				bRead = true;
				switch (r.NodeType)
				{
					case XmlNodeType.Element:
						try
						{
							string sname = r.Name;

							switch (sname)
							{
								case "outlineOptions":
									r.Read();
									// Accepts enum-style text as well as numbers: text containing
									// "SummaryBelow" gives 4, or 12 if it also contains
									// "SummaryRight"; exactly "SummaryRight" gives 8; "None" gives
									// 0; anything else is parsed as an integer, such as "12".
									_outlineOption = (r.Value.Contains("SummaryBelow")) ? ((r.Value.Contains("SummaryRight")) ? DEFAULT_OUTLINE_OPTION : SUMMARY_BELOW)
														: ((r.Value == "SummaryRight") ? SUMMARY_RIGHT
														: ((r.Value == "None") ? 0 : int.Parse(r.Value)));
									break;

								case ROW_GROUP_ELEMENT_COUNT:
									r.Read(); _elementCountRow = XmlConvert.ToInt32(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
									break;

								case COLUMN_GROUP_ELEMENT_COUNT:
									r.Read(); _elementCountColumn = XmlConvert.ToInt32(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
									break;


								case COLUMN_GROUP_START_INDEXES:
									// An empty element has no text node to read, so the array is
									// left as it was.
									if (r.IsEmptyElement)
									{
										break;
									}
									r.Read();
									string[] valuesc = r.Value.Split(',');
									_startColumnIndexes = new int[valuesc.Length];
									for (int i = 0; i < _startColumnIndexes.Length; i++)
									{
										_startColumnIndexes[i] = XmlConvert.ToInt32(valuesc[i]);
									}
									break;

								case COLUMN_GROUP_END_INDEXES:
									if (r.IsEmptyElement)
									{
										break;
									}
									r.Read();
									string[] valuesd = r.Value.Split(',');
									_endColumnIndexes = new int[valuesd.Length];
									for (int i = 0; i < _endColumnIndexes.Length; i++)
									{
										_endColumnIndexes[i] = XmlConvert.ToInt32(valuesd[i]);
									}
									break;

								case COLUMN_GROUP_VALUES:
									if (r.IsEmptyElement)
									{
										break;
									}
									r.Read();
									string[] values = r.Value.Split(',');
									_valuesColumn = new int[values.Length];
									for (int i = 0; i < _valuesColumn.Length; i++)
									{
										_valuesColumn[i] = XmlConvert.ToInt32(values[i]);
									}
									break;

								case ROW_GROUP_START_INDEXES:
									if (r.IsEmptyElement)
									{
										break;
									}
									r.Read();
									string[] valuesb = r.Value.Split(',');
									_startRowIndexes = new int[valuesb.Length];
									for (int i = 0; i < _startRowIndexes.Length; i++)
									{
										_startRowIndexes[i] = XmlConvert.ToInt32(valuesb[i]);
									}
									break;

								case ROW_GROUP_END_INDEXES:
									if (r.IsEmptyElement)
									{
										break;
									}
									r.Read();
									string[] values2 = r.Value.Split(',');
									_endRowIndexes = new int[values2.Length];
									for (int i = 0; i < _endRowIndexes.Length; i++)
									{
										_endRowIndexes[i] = XmlConvert.ToInt32(values2[i]);
									}
									break;

								case ROW_GROUP_VALUES:
									if (r.IsEmptyElement)
									{
										break;
									}
									r.Read();
									string[] values3 = r.Value.Split(',');
									_valuesRow = new int[values3.Length];
									for (int i = 0; i < _valuesRow.Length; i++)
									{
										_valuesRow[i] = XmlConvert.ToInt32(values3[i]);
									}
									break;

								case RANGE_GROUP_IGNORE_CREATE_WORKSHEET:
									r.Read();
									ignoreCreateWorksheet = XmlConvert.ToBoolean(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
									break;
							}
						}
						catch
						{
							return false;
						}
						break;

					case XmlNodeType.EndElement:
						if (r.Name.Equals(ROWGROUP_SERIALIZATIONSTRING))
						{
							bExit = false;
						}
						break;

					case XmlNodeType.Text:
						break;
				}
			}

			// When the saved flag is true, the cache is kept and the flag is reset; otherwise the
			// cache is applied to the current worksheet, or to a newly created one.
			if (ignoreCreateWorksheet)
			{
				ignoreCreateWorksheet = false;
			}
			else
			{
				if (worksheet == null)
				{
					// Assigning the field skips the property setter, so layoutManager is only
					// updated when ChangeWorksheet below sets the property.
					worksheet = WorksheetFactory.CreateWorksheet(null);
				}
				ChangeWorksheet(worksheet);
			}

			return true;
		}
		#endregion Deserialize

		#region private
		/// <summary>
		/// Recreates a RangeGroupInfo tree in the layout, grouping each node's Start..End and then
		/// its children, depth first.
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

		/// <summary>
		/// Gathers the groups, across all levels, whose End equals the given index. Level 0 yields
		/// nothing, because GetRangeGroupInfoInternal returns null for it.
		/// </summary>
		internal ArrayList FindGroups(int end, bool isRowGroup)
		{
			int maxLevel = layoutManager.GetMaxOutlineLevel(isRowGroup);
			ArrayList changeInfos = new ArrayList();
			for (int level = 0; level <= maxLevel; level++)
			{
				RangeGroupInfo[] rgInfo = GetRangeGroupInfoInternal(level, isRowGroup);
				if (rgInfo != null)
				{
					for (int j = 0; j < rgInfo.Length; j++)
					{
						RangeGroupInfo group = rgInfo[j];
						if (group.End == end)
						{
							changeInfos.Add(group);
						}
					}
				}
			}

			return changeInfos;
		}

		/// <summary>
		/// Returns the first group at the level that ends exactly at end, or null.
		/// </summary>
		internal override RangeGroupInfo FindGroupInternal(int level, int end, bool isRowGroup)
		{
			RangeGroupInfo[] rgInfo = GetRangeGroupInfoInternal(level, isRowGroup);
			if (rgInfo != null)
			{
				for (int i = 0; i < rgInfo.Length; i++)
				{
					RangeGroupInfo group = rgInfo[i];
					if (group.End == end)
					{
						return group;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Returns the first group at the level that contains index inclusively, or null.
		/// </summary>
		internal override RangeGroupInfo FindGroupByIndexInternal(int level, int index, bool isRowGroup)
		{
			RangeGroupInfo[] rgInfo = GetRangeGroupInfoInternal(level, isRowGroup);
			if (rgInfo != null)
			{
				foreach (RangeGroupInfo group in rgInfo)
				{
					if (group.End >= index && group.Start <= index)
					{
						return group;
					}
				}
			}
			return null;
		}
		#endregion private

		#region outline

		#endregion outline


		#region  outline
		/// <summary>
		/// A negative index gives level 0; otherwise the layout's level is cast to byte.
		/// </summary>
		internal override byte GetOutLineLevelInternal(bool isRowGroup, int index)
		{
			if (index >= 0)
				return (byte)layoutManager.GetOutlineLevel(index, isRowGroup);
			else
				return 0;
		}

		internal bool HasOutline()
		{
			return layoutManager.IsOutlineAvailable(true) || layoutManager.IsOutlineAvailable(false);
		}

		/// <summary>
		/// Maps the row summary position to a flag: true is Below, false is Above.
		/// </summary>
		bool ISummaryRowModel.SummaryBelow
		{
			get
			{
				return (worksheet as IOutline).SummaryRow == SummaryRow.Below;
			}
			set
			{
				if (value)
					(worksheet as IOutline).SummaryRow = SummaryRow.Below;
				else
					(worksheet as IOutline).SummaryRow = SummaryRow.Above;
			}
		}

		/// <summary>
		/// Maps the column summary position to a flag: true is Right, false is Left.
		/// </summary>
		bool ISummaryRowModel.SummaryRight
		{
			get
			{
				return (worksheet as IOutline).SummaryColumn == SummaryColumn.Right;
			}
			set
			{
				if (value)
					(worksheet as IOutline).SummaryColumn = SummaryColumn.Right;
				else
					(worksheet as IOutline).SummaryColumn = SummaryColumn.Left;
			}
		}

		/// <summary>
		/// True when the axis uses its default summary position: Below for rows, Right for columns.
		/// </summary>
		bool ISummaryRowModel.IsSummaryDefault(bool isRowGroup)
		{
			if (isRowGroup)
				return (worksheet as IOutline).SummaryRow == SummaryRow.Below;
			else
				return (worksheet as IOutline).SummaryColumn == SummaryColumn.Right;
		}

		/// <summary>
		/// The outline level at the index gives the deepest group covering it, and that level is
		/// then searched for the containing group; an ungrouped index (level 0) gives null.
		/// </summary>
		internal RangeGroupInfo FindMostInnerRangeGroupByIndex(int index, bool isRowGroup)
		{
			int level = GetOutLineLevelInternal(isRowGroup, index);
			return FindGroupByIndexInternal(level, index, isRowGroup);
		}

		/// <summary>
		/// Finds the partent of a group at index.
		/// </summary>
		/// <param name="index">The group at index.</param>
		/// <param name="level">Tell the index is in which level.</param>
		/// <param name="isRowGroup">True to row, false to column.</param>
		/// <returns>Parent grooup.</returns>
		internal RangeGroupInfo GetParentGroup(int index, int level, bool isRowGroup)
		{
			if (level <= 0)
			{
				return null;
			}
			if (level == 1)
			{
				// Level-1 groups get a synthetic level-0 root spanning 0..Int32.MaxValue, so every
				// real group has a parent.
				return new RangeGroupInfo(this, 0, Int32.MaxValue, 0, isRowGroup, false);
			}
			RangeGroupInfo[] rgInfo = GetRangeGroupInfoInternal(level - 1, isRowGroup);

			RangeGroupInfo info = null;
			if (rgInfo != null)
			{
				for (int i = 0; i < rgInfo.Length; i++)
				{
					if (rgInfo[i].Start <= index && rgInfo[i].End >= index)
					{
						info = rgInfo[i];
						break;
					}
				}
			}
			return info;
		}

		/// <summary>
		/// Gets the child range group for given range.
		/// </summary>
		/// <param name="startIndex">The starting index.</param>
		/// <param name="endIndex">The ending index.</param>
		/// <param name="level">The level.</param>
		/// <param name="isRowGroup">if set to <c>true</c> [is row group].</param>
		/// <returns>Array wiht child groups.</returns>
		internal ArrayList GetChildGroup(int startIndex, int endIndex, int level, bool isRowGroup)
		{
			// Returns the groups one level deeper that lie wholly inside startIndex..endIndex;
			// groups that only partly overlap are left out.
			RangeGroupInfo[] rgInfo = GetRangeGroupInfoInternal(level + 1, isRowGroup);
			ArrayList groups = new ArrayList();
			if (rgInfo != null)
			{
				for (int idx = 0; idx < rgInfo.Length; idx++)
				{
					RangeGroupInfo info = rgInfo[idx];
					if (info.Start >= startIndex && info.End <= endIndex)
					{
						groups.Add(info);
					}
				}
			}
			return groups;
		}

		/// <summary>
		/// Recreates a group tree in this model, depth first. A collapsed node is collapsed right
		/// after it is created by passing false as the expand flag. Level-0 nodes are skipped
		/// together with their children.
		/// </summary>
		internal void AddGroupWithChildren(RangeGroupInfo info, bool isRow)
		{
			if (info.Level > 0)
			{
				AddGroupInternal(info.Start, info.End - info.Start + 1, isRow);
				if (info.State == GroupState.Collapsed)
				{
					ExpandGroup(info.Level, info.End, isRow, false);
				}
				if (info.Children != null)
				{
					foreach (RangeGroupInfo child in info.Children)
					{
						AddGroupWithChildren(child, isRow);
					}
				}
			}
		}

		/// <summary>
		/// Takes over another model's outline after clearing both axes here, which also resets the
		/// summary positions. A WorkSheetRangeGroupModel is checked first, since it is also a
		/// DefaultRangeGroupModel. Its live layout is snapshotted, moved into this worksheet and
		/// then cleared from its cache. Other default models are rebuilt from their level-1 trees.
		/// </summary>
		internal void AttachModel(IRangeGroupModel targetModel)
		{
			ClearRangeGroupInternal(false);
			ClearRangeGroupInternal(true);
			if (targetModel is WorkSheetRangeGroupModel)
			{
				WorkSheetRangeGroupModel model = (WorkSheetRangeGroupModel)targetModel;
				// get information from workbook first
				if (model.layoutManager != null)
				{
					model.layoutManager.GetIntevalMapData(out model._startColumnIndexes, out model._endColumnIndexes, out model._valuesColumn, out model._elementCountColumn);

					var outline = (IOutline)model.worksheet;

					var belowSummary = outline.SummaryRow == SummaryRow.Below ? SUMMARY_BELOW : 0;
					var rightSummary = outline.SummaryColumn == SummaryColumn.Right ? SUMMARY_RIGHT : 0;

					model._outlineOption = belowSummary | rightSummary;

					model.layoutManager.GetIntevalMapData(out model._startRowIndexes, out model._endRowIndexes, out model._valuesRow, out model._elementCountRow, true);
				}
				// then update current outline according to new information
				this._outlineOption = model._outlineOption;
				// The array references are shared with the other model; MoveData and
				// model.ClearCachedData then null both sides, so neither keeps them afterwards.
				this._startColumnIndexes = model._startColumnIndexes;
				this._endColumnIndexes = model._endColumnIndexes;
				this._valuesColumn = model._valuesColumn;
				this._elementCountColumn = model._elementCountColumn;

				this._startRowIndexes = model._startRowIndexes;
				this._endRowIndexes = model._endRowIndexes;
				this._valuesRow = model._valuesRow;
				this._elementCountRow = model._elementCountRow;

				// create outline from saved info
				MoveData();
				model.ClearCachedData();

				// Event subscribers of the attached model are carried over so listeners keep
				// receiving change events.
				CopyEventHandlersFrom(model);
			}
			else if (targetModel is DefaultRangeGroupModel)
			{
				DefaultRangeGroupModel model = (DefaultRangeGroupModel)targetModel;
				var cols = model.GetRangeGroupInfo(1, false);
				if (cols != null)
				{
					for (int i = 0, count = cols.Length; i < count; ++i)
					{
						AddGroupWithChildren(cols[i], false);
					}
				}
				var rows = model.GetRangeGroupInfo(1, true);
				if (rows != null)
				{
					for (int i = 0, count = rows.Length; i < count; ++i)
					{
						AddGroupWithChildren(rows[i], true);
					}
				}

				CopyEventHandlersFrom(model);
			}
			else
			{
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Completes binary deserialization: the cache filled by the constructor is applied once a
		/// worksheet is attached, then ChangeWorksheet may apply data directly again.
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
