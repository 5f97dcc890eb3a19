/*
 * Keeps two outline hierarchies, one for rows and one for columns, plus a sorted set of collapsed
 * indexes for each axis. Each hierarchy is a RangeGroupInfo root that the constructor and
 * ClearRangeGroupInternal create spanning 0 to int.MaxValue. Expanding or collapsing changes
 * entries in the collapsed set, and then ValidateGroupStateCore recomputes each nested group's
 * Expanded, PartCollapsed or Collapsed state from those indexes and the summary position. In the
 * other direction, type-0 GroupInfoChanged events from a root push a group's state back into the
 * set. Structural edits (adding or removing groups, inserting, deleting, moving or pasting
 * indexes) reshape the tree, shift the collapsed set and revalidate. The shared IsUpdating flag
 * lets batches change many indexes without per-index validation or events, and state round-trips
 * through ISerializable and XML.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
namespace FarPoint.Win.Spread
{
	[Serializable]
	public class DefaultRangeGroupModel : IRangeGroupModel, ISerializable, ISerializeSupport, IRangeGroupModel2, IRangeGroupModel3, ISummaryRowModel
	{
		/// <summary>
		/// These names serve both as binary serialization keys and as XML element names, so both
		/// formats find the group trees under the same name.
		/// </summary>
		public const string ROWGROUP_SERIALIZATIONSTRING = "RowGroup";
		public const string COLUMNGROUP_SERIALIZATIONSTRING = "ColumnGroup";
		/// <summary>
		/// These keys are used only by binary serialization; the XML form stores the collapsed sets
		/// as collapsedRows and collapsedColumns instead.
		/// </summary>
		internal const string RowCollapsedIndexes = "RowCollapsedIndexes";
		internal const string ColumnCollapsedIndexes = "ColumnCollapsedIndexes";
		/// <summary>
		/// Root of the column outline; its child groups are the outermost groups, which
		/// GetOutLineLevelInternal and AddIndexesInternal treat as level one.
		/// </summary>
		private RangeGroupInfo columnGroup;
		private RangeGroupInfo rowGroup;
		/// <summary>
		/// Delegates are not serialized, so a deserialized model starts with no subscribers.
		/// </summary>
		[NonSerialized]
		internal RangeGroupModelEventHandler ChangedDelegate;
		[NonSerialized]
		internal RangeGroupModelEventHandler ChangingDelegate;
		/// <summary>
		/// Collapsed row indexes. Only the keys matter, since values are always added as null, and
		/// SortedList keeps them ascending, which ShiftCollapsedIndexes relies on when it walks
		/// them.
		/// </summary>
		private SortedList rowCollapsed = new SortedList();
		private SortedList columnCollapsed = new SortedList();
		/// <summary>
		/// While true, ValidateGroupState and ValidateGroupStateCore return at once and
		/// single-index changes raise no Changed event. Batches set it, change many indexes, and
		/// then validate once. Most callers reset it to false in a finally block, while the ranged
		/// ExpandsInternal restores the caller's previous value.
		/// </summary>
		internal bool IsUpdating;
		private bool isMoving;
		/// <summary>
		/// True places a group's summary at its last index (End), false at its first (Start). Rows
		/// use summaryBelow and columns use summaryRight, both read through IsSummaryDefault.
		/// </summary>
		private bool summaryBelow = true;
		private bool summaryRight = true;
		public DefaultRangeGroupModel()
		{
			Initialize();
		}
		/// <summary>
		/// Deserialization constructor. The summary flags are read inside a try block, so data
		/// lacking those keys keeps the field-initializer default of true. Handlers are attached to
		/// the restored roots exactly as Initialize does for new ones.
		/// </summary>
		private DefaultRangeGroupModel(SerializationInfo info, StreamingContext context)
		{
			columnGroup = (RangeGroupInfo)info.GetValue(COLUMNGROUP_SERIALIZATIONSTRING, typeof(RangeGroupInfo));
			rowGroup = (RangeGroupInfo)info.GetValue(ROWGROUP_SERIALIZATIONSTRING, typeof(RangeGroupInfo));
			rowCollapsed = (SortedList)info.GetValue(RowCollapsedIndexes, typeof(SortedList));
			columnCollapsed = (SortedList)info.GetValue(ColumnCollapsedIndexes, typeof(SortedList));
			try
			{
				summaryBelow = info.GetBoolean("summaryBelow");
				summaryRight = info.GetBoolean("summaryRight");
			}
			catch
			{
			}
			AttachGroupHandlers();
		}
		/// <summary>
		/// Both roots cover every index from 0 to int.MaxValue, so any nonnegative index falls
		/// inside a root.
		/// </summary>
		private void Initialize()
		{
			columnGroup = new RangeGroupInfo(0, 2147483647);
			rowGroup = new RangeGroupInfo(0, 2147483647);
			AttachGroupHandlers();
			summaryBelow = true;
			summaryRight = true;
		}
		/// <summary>
		/// This must run again whenever a root object is replaced, as in ClearRangeGroupInternal;
		/// otherwise changes in the new tree would not reach the collapsed sets.
		/// </summary>
		private void AttachGroupHandlers()
		{
			rowGroup.GroupInfoChanged += OnRowGroupInfoChanged;
			columnGroup.GroupInfoChanged += OnColumnGroupInfoChanged;
		}
		private void DetachGroupHandlers()
		{
			rowGroup.GroupInfoChanged -= OnRowGroupInfoChanged;
			columnGroup.GroupInfoChanged -= OnColumnGroupInfoChanged;
		}
		/// <summary>
		/// Reacts only to events of type 0 and applies that group's state to the row collapsed set.
		/// </summary>
		private void OnRowGroupInfoChanged(object sender, RangeGroupInfoEventArgs e)
		{
			if (e.Type == 0)
			{
				ApplyGroupState(e.Group, true);
			}
		}
		private void OnColumnGroupInfoChanged(object sender, RangeGroupInfoEventArgs e)
		{
			if (e.Type == 0)
			{
				ApplyGroupState(e.Group, false);
			}
		}
		/// <summary>
		/// Mirrors a group's state into the collapsed set. PartCollapsed leaves the indexes alone.
		/// Collapsed marks every index from Start to End with IsUpdating set, so each
		/// ExpandsInternal call skips validation and events, and then validates the span once.
		/// Expanded clears the indexes returned by group.GetIndices(false) and recurses only into
		/// children that are also Expanded. Example: a collapsed group 2..5 adds 2, 3, 4 and 5,
		/// then validates from 2 with count 4.
		/// </summary>
		private void ApplyGroupState(RangeGroupInfo group, bool isRowGroup)
		{
			if (group.State == GroupState.PartCollapsed)
			{
				return;
			}
			if (group.State == GroupState.Collapsed)
			{
				IsUpdating = true;
				try
				{
					for (int i = group.Start; i <= group.End; i++)
					{
						ExpandsInternal(i, isRowGroup, false, false);
					}
				}
				finally
				{
					IsUpdating = false;
				}
				ValidateGroupState(isRowGroup, group.Start, group.End - group.Start + 1, false);
				return;
			}
			ExpandGroupIndexes(group, isRowGroup);
			foreach (RangeGroupInfo child in group.ChildGroups)
			{
				if (child.State == GroupState.Expanded)
				{
					ApplyGroupState(child, isRowGroup);
				}
			}
		}
		/// <summary>
		/// IsUpdating is set around each single-index call, so that call skips its validation and
		/// its Changed event.
		/// </summary>
		private void ExpandGroupIndexes(RangeGroupInfo group, bool isRowGroup)
		{
			int[] indexes = group.GetIndices(false);
			for (int i = 0; i < indexes.Length; i++)
			{
				IsUpdating = true;
				try
				{
					ExpandsInternal(indexes[i], isRowGroup, true, false);
				}
				finally
				{
					IsUpdating = false;
				}
			}
		}
		/// <summary>
		/// Relocates collapsed keys after count indexes are inserted or removed at startIndex. Each
		/// affected key is removed and re-added at its new position, with IsUpdating set so no
		/// validation or events occur.
		/// </summary>
		private void ShiftCollapsedIndexes(int startIndex, int count, bool isRowGroup, bool removing)
		{
			IsUpdating = true;
			try
			{
				SortedList collapsed = isRowGroup ? rowCollapsed : columnCollapsed;
				if (removing)
				{
					for (int i = 0; i < collapsed.Count; i++)
					{
						int index = (int)collapsed.GetKey(i);
						// Only keys at or past startIndex + count - 1 move down by count. For
						// start 3 and count 2 that means keys 4 and up, so key 10 becomes 8.
						if (index >= startIndex + count - 1)
						{
							ExpandsInternal(index, isRowGroup, true, false);
							ExpandsInternal(index - count, isRowGroup, false, false);
						}
					}
				}
				else
				{
					// On insertion the keys are walked from highest to lowest, so a key moved up
					// by count lands above the keys still to visit and is not met again. Example:
					// collapsed {5, 6} with 2 inserted at 5 turns 6 into 8 and then 5 into 7.
					for (int j = collapsed.Count - 1; j >= 0; j--)
					{
						int index2 = (int)collapsed.GetKey(j);
						if (index2 >= startIndex)
						{
							ExpandsInternal(index2, isRowGroup, true, false);
							ExpandsInternal(index2 + count, isRowGroup, false, false);
						}
					}
				}
			}
			finally
			{
				IsUpdating = false;
			}
		}
		/// <summary>
		/// Returns the collapsed indexes inside [startIndex, startIndex + count) as offsets from
		/// startIndex, so a moved block can be recollapsed at its destination. Example: start 10,
		/// count 5 and collapsed {9, 11, 14, 15} give {1, 4}.
		/// </summary>
		private int[] GetRelativeCollapsedIndexes(int startIndex, int count, bool isRowGroup)
		{
			ArrayList found = new ArrayList();
			SortedList collapsed = isRowGroup ? rowCollapsed : columnCollapsed;
			for (int i = 0; i < collapsed.Count; i++)
			{
				int index = (int)collapsed.GetKey(i);
				if (startIndex <= index && index < startIndex + count)
				{
					found.Add(index);
				}
			}
			int[] offsets = new int[found.Count];
			found.CopyTo(offsets);
			for (int j = 0; j < offsets.Length; j++)
			{
				offsets[j] -= startIndex;
			}
			return offsets;
		}
		/// <summary>
		/// Inverse of GetRelativeCollapsedIndexes: collapses startIndex plus each offset, and does
		/// nothing for a null array. Each call passes notifyGroups false, so whether events fire
		/// depends on IsUpdating.
		/// </summary>
		private void CollapseRelativeIndexes(int startIndex, bool isRowGroup, int[] offsets)
		{
			if (offsets == null)
			{
				return;
			}
			for (int i = 0; i < offsets.Length; i++)
			{
				ExpandsInternal(startIndex + offsets[i], isRowGroup, false, false);
			}
		}
		/// <summary>
		/// True only when every index from Start to End is in the collapsed set.
		/// </summary>
		private bool IsFullyCollapsed(RangeGroupInfo group, bool isRowGroup)
		{
			for (int i = group.Start; i <= group.End; i++)
			{
				if (!IsCollapsed(i, isRowGroup))
				{
					return false;
				}
			}
			return true;
		}
		/// <summary>
		/// Recomputes the state of group and its descendants from the collapsed set. The root (no
		/// Parent) keeps its own state and only passes the check down to its children. Recursion
		/// stops below a Collapsed group, so the states of its descendants are left unchanged.
		/// </summary>
		private void ValidateGroupStateCore(RangeGroupInfo group, int fromIndex, int count, bool isRowGroup, bool updateCollapsedIndexes)
		{
			if (IsUpdating)
			{
				return;
			}
			// The checked span is widened by one index on each side, clamped at 0, so a group that
			// only touches the changed indexes is rechecked too. Example: fromIndex 5 and count 2
			// test overlap with 4..7.
			if (!group.LineSegment.Overlaps(System.Math.Max(fromIndex - 1, 0), fromIndex + count))
			{
				return;
			}
			if (group.Parent != null)
			{
				// The summary index is End when the summary default is true and Start otherwise.
				// Whether that one index is collapsed decides most of the outcome.
				bool summaryAtEnd = ((ISummaryRowModel)this).IsSummaryDefault(isRowGroup);
				bool summaryVisible = !IsCollapsed(summaryAtEnd ? group.End : group.Start, isRowGroup);
				bool allCollapsed = IsFullyCollapsed(group, isRowGroup);
				bool parentNotCollapsed = group.Parent.State != GroupState.Collapsed;
				// A visible summary index makes the group Expanded, whatever the state of its
				// other indexes.
				if (summaryVisible)
				{
					group.SetState(GroupState.Expanded, updateCollapsedIndexes);
				}
				else
				{
					if (allCollapsed)
					{
						bool sameRange = group.End == group.Parent.End && group.Start == group.Parent.Start;
						bool sharesSummaryEdge = (summaryAtEnd && group.End == group.Parent.End) || (!summaryAtEnd && group.Start == group.Parent.Start);
						bool parentPartCollapsed = group.Parent.State == GroupState.PartCollapsed;
						bool parentCollapsed = group.Parent.State == GroupState.Collapsed;
						// When every index is collapsed, the group becomes Collapsed in three
						// cases: its parent is not Collapsed; it covers exactly the parent's range
						// and the parent is Collapsed; or it shares the parent's summary edge and
						// the parent is PartCollapsed. Otherwise its state is left as is.
						if (parentNotCollapsed || (sameRange && parentCollapsed) || (sharesSummaryEdge && parentPartCollapsed))
						{
							group.SetState(GroupState.Collapsed, updateCollapsedIndexes);
						}
					}
					else
					{
						// If the summary is collapsed but some other index is not, the group
						// becomes PartCollapsed, unless the parent is Collapsed, in which case the
						// state is kept.
						if (parentNotCollapsed)
						{
							group.SetState(GroupState.PartCollapsed, updateCollapsedIndexes);
						}
					}
				}
			}
			if (GroupState.Collapsed != group.State)
			{
				foreach (RangeGroupInfo child in group.ChildGroups)
				{
					ValidateGroupStateCore(child, fromIndex, count, isRowGroup, updateCollapsedIndexes);
				}
			}
		}
		/// <summary>
		/// Starts validation at the root of the chosen axis. updateCollapsedIndexes is passed to
		/// SetState for each group whose state is set.
		/// </summary>
		protected void ValidateGroupState(bool isRowGroup, int fromIndex, int count, bool updateCollapsedIndexes)
		{
			if (IsUpdating)
			{
				return;
			}
			ValidateGroupStateCore((isRowGroup ? rowGroup : columnGroup), fromIndex, count, isRowGroup, updateCollapsedIndexes);
		}
		public bool IsCollapsed(int index, bool isRowGroup)
		{
			return IsCollapsedInternal(index, isRowGroup);
		}
		/// <summary>
		/// Tests membership in the collapsed set only; group states are not consulted.
		/// </summary>
		internal virtual bool IsCollapsedInternal(int index, bool isRowGroup)
		{
			SortedList collapsed = isRowGroup ? rowCollapsed : columnCollapsed;
			return collapsed.Contains(index);
		}
		/// <summary>
		/// This explicit interface form never collects groups, so it raises plain index events, or
		/// none under IsUpdating. Internal callers such as RemoveIndexesInternal and MoveInternal
		/// reach it by casting to IRangeGroupModel.
		/// </summary>
		void IRangeGroupModel.Expands(int index, bool isRowGroup, bool expand)
		{
			ExpandsInternal(index, isRowGroup, expand, false);
		}
		/// <summary>
		/// Changes one index. With notifyGroups, affected groups are gathered before the set
		/// changes, because GetChangingGroups compares their states with the target state.
		/// Collapsing an index already collapsed, or expanding one that is not, changes nothing and
		/// raises nothing.
		/// </summary>
		internal virtual void ExpandsInternal(int index, bool isRowGroup, bool expand, bool notifyGroups)
		{
			ArrayList changingGroups = null;
			if (notifyGroups)
			{
				changingGroups = GetChangingGroups(index, 1, isRowGroup, expand);
			}
			SortedList collapsed = isRowGroup ? rowCollapsed : columnCollapsed;
			bool changed = false;
			if (expand)
			{
				if (collapsed.Contains(index))
				{
					collapsed.Remove(index);
					changed = true;
				}
			}
			else
			{
				if (!collapsed.Contains(index))
				{
					collapsed.Add(index, null);
					changed = true;
				}
			}
			if (changed)
			{
				// Validation runs before notification so listeners see updated group states. Under
				// IsUpdating, both the validation and the event are skipped.
				ValidateGroupState(isRowGroup, index, 1, false);
				if (!IsUpdating)
				{
					// If groups changed state, a group-aware event is raised; otherwise a plain
					// one-index event is raised, even when notifyGroups is set.
					if (notifyGroups && changingGroups != null && changingGroups.Count > 0)
					{
						int[] changedIndexes = new int[]
						{
							index
						};
						OnChanged(new RangeGroupModelEventArgs(changingGroups, expand, isRowGroup, changedIndexes, RangeGroupModelEventType.Expand));
						return;
					}
					OnChanged(new RangeGroupModelEventArgs(index, 1, isRowGroup, RangeGroupModelEventType.Expand));
				}
			}
		}
		/// <summary>
		/// Collects the groups lying wholly inside the span whose state differs from the target
		/// state. When expanding, it also adds every ancestor not yet Expanded, because expanding a
		/// child has to open the parents too.
		/// </summary>
		private ArrayList GetChangingGroups(int startIndex, int count, bool isRowGroup, bool expand)
		{
			int groupLevels = GetGroupLevels(isRowGroup);
			int endExclusive = startIndex + count;
			ArrayList groups = new ArrayList();
			GroupState targetState = expand ? GroupState.Expanded : GroupState.Collapsed;
			for (int level = 1; level <= groupLevels; level++)
			{
				RangeGroupInfo[] levelGroups = GetRangeGroupInfo(level, isRowGroup);
				for (int j = 0; j < levelGroups.Length; j++)
				{
					RangeGroupInfo group = levelGroups[j];
					// A group qualifies only if it lies wholly inside [startIndex, startIndex +
					// count) and is not already in the target state. Example: for span 4..9, group
					// 5..7 qualifies and group 3..7 does not. Levels are scanned from the
					// outermost inward.
					if (group.Start >= startIndex && group.Start + group.Length <= endExclusive && group.State != targetState)
					{
						if (expand)
						{
							RangeGroupInfo current = group;
							do
							{
								if (current.State != targetState)
								{
									groups.Add(current);
								}
								current = current.Parent;
							}
							while (current != null);
						}
						else
						{
							groups.Add(group);
						}
					}
				}
			}
			return groups;
		}
		/// <summary>
		/// Rejects a negative start or count, then takes the path with notifyGroups false.
		/// </summary>
		void IRangeGroupModel.Expands(int startIndex, int count, bool isRowGroup, bool expand)
		{
			if (startIndex < 0)
			{
				throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex5"), new object[0]) + startIndex.ToString());
			}
			if (count < 0)
			{
				throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidCount2"), new object[0]) + count.ToString());
			}
			ExpandsInternal(startIndex, count, isRowGroup, expand, false);
		}
		/// <summary>
		/// Changes a span of indexes. Group-aware mode treats each changing group as a unit with
		/// its own event, then changes the leftover indexes and reports them as contiguous runs.
		/// Plain mode changes every index silently and raises one span event at the end unless
		/// updating. IsUpdating is saved and restored, so a caller that already set it keeps it.
		/// </summary>
		internal virtual void ExpandsInternal(int startIndex, int count, bool isRowGroup, bool expand, bool notifyGroups)
		{
			ArrayList changingGroups = null;
			if (notifyGroups)
			{
				changingGroups = GetChangingGroups(startIndex, count, isRowGroup, expand);
			}
			bool wasUpdating = IsUpdating;
			IsUpdating = true;
			try
			{
				if (notifyGroups)
				{
					ArrayList remaining = new ArrayList();
					for (int i = startIndex; i < startIndex + count; i++)
					{
						remaining.Add(i);
					}
					foreach (RangeGroupInfo group in changingGroups)
					{
						int groupEnd = group.Start + group.Length - 1;
						ArrayList groupStates = GetCollapsedStates(group.Start, groupEnd, isRowGroup);
						for (int j = group.Start; j <= groupEnd; j++)
						{
							ExpandsInternal(j, isRowGroup, expand, false);
						}
						// IsUpdating is dropped to the caller's value only for this validation, so
						// group states are recomputed before the snapshot diff. It is set again
						// right away for the index changes that follow.
						IsUpdating = wasUpdating;
						ValidateGroupStateCore((isRowGroup ? rowGroup : columnGroup), group.Start, group.Length, isRowGroup, true);
						IsUpdating = true;
						// The changed indexes come from diffing against the snapshot of this group
						// taken before its change, so only positions that really flipped are reported.
						int[] changedIndexes = (int[])GetChangedIndexes(group.Start, groupEnd, isRowGroup, groupStates).ToArray(typeof(int));
						ArrayList groups = new ArrayList();
						groups.Add(group);
						OnChanged(new RangeGroupModelEventArgs(groups, expand, isRowGroup, changedIndexes, RangeGroupModelEventType.Expand));
						// Indexes handled through a group are removed from remaining so they are
						// neither changed nor reported again.
						for (int k = group.Start; k <= groupEnd; k++)
						{
							remaining.Remove(k);
						}
					}
					// Leftover indexes are ascending because remaining was filled upward from
					// startIndex, so consecutive ones merge into runs. Example: remaining {3, 4,
					// 5, 9} raises (3, 3) and then (9, 1).
					int runStart = -1;
					int runLength = 0;
					foreach (int index in remaining)
					{
						ExpandsInternal(index, isRowGroup, expand, false);
						if (runStart == -1)
						{
							runStart = index;
							runLength = 1;
						}
						else
						{
							if (index == runStart + runLength)
							{
								runLength++;
							}
							else
							{
								OnChanged(new RangeGroupModelEventArgs(runStart, runLength, isRowGroup, RangeGroupModelEventType.Expand));
								runStart = index;
								runLength = 1;
							}
						}
					}
					if (runStart != -1)
					{
						OnChanged(new RangeGroupModelEventArgs(runStart, runLength, isRowGroup, RangeGroupModelEventType.Expand));
					}
				}
				else
				{
					for (int l = startIndex; l < startIndex + count; l++)
					{
						ExpandsInternal(l, isRowGroup, expand, false);
					}
				}
			}
			finally
			{
				IsUpdating = wasUpdating;
			}
			// Final validation covers the whole span with collapsed indexes updated.
			// ValidateGroupStateCore skips it when the caller had IsUpdating set.
			ValidateGroupStateCore((isRowGroup ? rowGroup : columnGroup), startIndex, count, isRowGroup, true);
			// Group-aware mode has already raised its events, so only plain mode raises the span
			// event here.
			if (!IsUpdating && !notifyGroups)
			{
				OnChanged(new RangeGroupModelEventArgs(startIndex, count, isRowGroup, RangeGroupModelEventType.Expand));
			}
		}
		/// <summary>
		/// The public forms use group-aware notification, unlike the explicit interface forms, and
		/// check no arguments.
		/// </summary>
		public void Expands(int index, bool isRowGroup, bool expand)
		{
			ExpandsInternal(index, isRowGroup, expand, true);
		}
		public void Expands(int startIndex, int count, bool isRowGroup, bool expand)
		{
			ExpandsInternal(startIndex, count, isRowGroup, expand, true);
		}
		/// <summary>
		/// Rejects a negative start, and a count of zero or less, before adding.
		/// </summary>
		public void AddGroup(int startIndex, int count, bool isRowGroup)
		{
			if (startIndex < 0)
			{
				throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex5"), new object[0]) + startIndex.ToString());
			}
			if (count <= 0)
			{
				throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidCount2"), new object[0]) + count.ToString());
			}
			AddGroupInternal(startIndex, count, isRowGroup);
		}
		/// <summary>
		/// Adds a group over startIndex..startIndex + count - 1. When the root reports no
		/// deep-layer overlap, the segment is added directly. Otherwise the add is refused if some
		/// level-7 group already contains the whole range. If it is allowed, the segment is added
		/// and the range of every group then found at level 8 is deleted. An Add event is raised
		/// only when a segment was added, but validation runs in every case.
		/// </summary>
		internal virtual void AddGroupInternal(int startIndex, int count, bool isRowGroup)
		{
			bool noOverlap = !HasDeepLayerOverlap(startIndex, count, isRowGroup);
			bool added = false;
			if (noOverlap)
			{
				if (isRowGroup)
				{
					rowGroup.AddSegment(startIndex, startIndex + count - 1);
				}
				else
				{
					columnGroup.AddSegment(startIndex, startIndex + count - 1);
				}
				added = true;
			}
			else
			{
				bool canAdd = true;
				RangeGroupInfo[] deepGroups = GetRangeGroupInfo(7, isRowGroup);
				int i = 0;
				while (i < deepGroups.Length && canAdd)
				{
					RangeGroupInfo deepGroup = deepGroups[i];
					if (deepGroup.Start <= startIndex && startIndex + count - 1 <= deepGroup.End)
					{
						canAdd = false;
					}
					// Scanning stops once a level-7 group starts past the new range's end; this
					// relies on the array being ordered by Start.
					if (deepGroup.Start > startIndex + count - 1)
					{
						break;
					}
					i++;
				}
				if (canAdd)
				{
					if (isRowGroup)
					{
						rowGroup.AddSegment(startIndex, startIndex + count - 1);
					}
					else
					{
						columnGroup.AddSegment(startIndex, startIndex + count - 1);
					}
					// GetRangeGroupInfo returns groups from a clone, so this array is not affected
					// while DeleteRange edits the live root; only each group's Start and End are
					// used.
					RangeGroupInfo[] overflowGroups = GetRangeGroupInfo(8, isRowGroup);
					for (int j = 0; j < overflowGroups.Length; j++)
					{
						RangeGroupInfo overflowGroup = overflowGroups[j];
						if (isRowGroup)
						{
							rowGroup.DeleteRange(overflowGroup.Start, overflowGroup.End);
						}
						else
						{
							columnGroup.DeleteRange(overflowGroup.Start, overflowGroup.End);
						}
					}
					added = true;
				}
			}
			if (added)
			{
				OnChanged(new RangeGroupModelEventArgs(startIndex, count, isRowGroup, RangeGroupModelEventType.Add));
			}
			ValidateGroupState(isRowGroup, startIndex, count, false);
		}
		/// <summary>
		/// Raised before clearing or removing groups, while the old structure is still in place.
		/// </summary>
		internal void OnChanging(RangeGroupModelEventArgs e)
		{
			if (ChangingDelegate != null)
			{
				ChangingDelegate(this, e);
			}
		}
		/// <summary>
		/// With no subscribers, nothing happens.
		/// </summary>
		internal void OnChanged(RangeGroupModelEventArgs e)
		{
			if (ChangedDelegate != null)
			{
				ChangedDelegate(this, e);
			}
		}
		public void ClearRangeGroup(bool isRowGroup)
		{
			ClearRangeGroupInternal(isRowGroup);
		}
		/// <summary>
		/// Does nothing, and raises nothing, when the axis has no groups. Handlers are detached
		/// before the root is replaced, so the discarded tree no longer calls into this model, and
		/// are attached to the new root afterwards. The axis's collapsed set is emptied as well.
		/// </summary>
		internal virtual void ClearRangeGroupInternal(bool isRowGroup)
		{
			bool hasGroups = GetGroupLevels(isRowGroup) > 0;
			if (hasGroups)
			{
				OnChanging(new RangeGroupModelEventArgs(isRowGroup, RangeGroupModelEventType.Clear));
				DetachGroupHandlers();
				if (isRowGroup)
				{
					rowGroup = new RangeGroupInfo(0, 2147483647);
					rowCollapsed.Clear();
				}
				else
				{
					columnGroup = new RangeGroupInfo(0, 2147483647);
					columnCollapsed.Clear();
				}
				AttachGroupHandlers();
				OnChanged(new RangeGroupModelEventArgs(isRowGroup, RangeGroupModelEventType.Clear));
			}
		}
		public void RemoveGroup(int startIndex, int count, bool isRowGroup)
		{
			if (startIndex < 0)
			{
				throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex5"), new object[0]) + startIndex.ToString());
			}
			if (count <= 0)
			{
				throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidCount2"), new object[0]) + count.ToString());
			}
			RemoveGroupInternal(startIndex, count, isRowGroup);
		}
		/// <summary>
		/// Deletes the group structure over the range while the indexes themselves remain, then
		/// drops collapsed marks from indexes that no collapsed group still covers. A count of 0
		/// passes this check, but RemoveGroup rejects it.
		/// </summary>
		internal virtual void RemoveGroupInternal(int startIndex, int count, bool isRowGroup)
		{
			if (startIndex < 0)
			{
				throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex5"), new object[0]) + startIndex.ToString());
			}
			if (count < 0)
			{
				throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidCount2"), new object[0]) + count.ToString());
			}
			OnChanging(new RangeGroupModelEventArgs(startIndex, count, isRowGroup, RangeGroupModelEventType.Remove));
			if (isRowGroup)
			{
				rowGroup.DeleteRange(startIndex, startIndex + count - 1);
			}
			else
			{
				columnGroup.DeleteRange(startIndex, startIndex + count - 1);
			}
			ValidateGroupState(isRowGroup, startIndex, count, false);
			// Runs after validation so IsInCollapsedGroup sees the group states after the
			// deletion. Example: removing a collapsed inner group that sits inside a collapsed
			// outer group keeps its indexes collapsed.
			RemoveUncollapsedIndexes(startIndex, count, isRowGroup);
			OnChanged(new RangeGroupModelEventArgs(startIndex, count, isRowGroup, RangeGroupModelEventType.Remove));
		}
		private void RemoveUncollapsedIndexes(int startIndex, int count, bool isRowGroup)
		{
			SortedList collapsed = isRowGroup ? rowCollapsed : columnCollapsed;
			for (int i = startIndex; i < startIndex + count; i++)
			{
				bool inCollapsedGroup = IsInCollapsedGroup(i, isRowGroup);
				if (!inCollapsedGroup && collapsed.Contains(i))
				{
					collapsed.Remove(i);
				}
			}
		}
		/// <summary>
		/// Finds the innermost group containing index, then walks up through its ancestors. Returns
		/// true if that group or any ancestor, including the root, is Collapsed.
		/// </summary>
		private bool IsInCollapsedGroup(int index, bool isRowGroup)
		{
			RangeGroupInfo root = isRowGroup ? rowGroup : columnGroup;
			RangeGroupInfo groupInfo = FindInnermostGroup(index, root);
			if (groupInfo.State != GroupState.Collapsed)
			{
				while (groupInfo.Parent != null)
				{
					groupInfo = groupInfo.Parent;
					if (groupInfo.State == GroupState.Collapsed)
					{
						return true;
					}
				}
				return false;
			}
			return true;
		}
		/// <summary>
		/// Depth-first search. Returns null when group does not contain index; otherwise it returns
		/// the deepest group reached by following the first containing child at each level.
		/// </summary>
		private RangeGroupInfo FindInnermostGroup(int index, RangeGroupInfo group)
		{
			RangeGroupInfo result = null;
			if (group.Start <= index && group.End >= index)
			{
				result = group;
				if (!result.IsLeaf())
				{
					foreach (RangeGroupInfo child in group.ChildGroups)
					{
						RangeGroupInfo groupInfo = FindInnermostGroup(index, child);
						if (groupInfo != null)
						{
							result = groupInfo;
							break;
						}
					}
				}
			}
			return result;
		}
		public RangeGroupInfo GetCopy(int startIndex, int copyCount, bool isRowGroup)
		{
			return GetCopyInternal(startIndex, copyCount, isRowGroup);
		}
		/// <summary>
		/// Extracts the group structure over startIndex..startIndex + copyCount - 1, in the form
		/// PasteGroup accepts.
		/// </summary>
		internal virtual RangeGroupInfo GetCopyInternal(int startIndex, int copyCount, bool isRowGroup)
		{
			if (!isRowGroup)
			{
				return columnGroup.GroupSegment(new IndexRange(startIndex, startIndex + copyCount - 1));
			}
			return rowGroup.GroupSegment(new IndexRange(startIndex, startIndex + copyCount - 1));
		}
		public void PasteGroup(RangeGroupInfo group, int pasteIndex, bool isRowGroup)
		{
			PasteGroupInternal(group, pasteIndex, isRowGroup, false);
		}
		/// <summary>
		/// Inserts the group structure at pasteIndex with MoveGroup and validates across
		/// group.Length indexes. The Pasted event is skipped under IsUpdating, as happens when
		/// MoveInternal calls this.
		/// </summary>
		internal virtual void PasteGroupInternal(RangeGroupInfo group, int pasteIndex, bool isRowGroup, bool d = false)
		{
			if (isRowGroup)
			{
				rowGroup.MoveGroup(pasteIndex, group);
			}
			else
			{
				columnGroup.MoveGroup(pasteIndex, group);
			}
			ValidateGroupState(isRowGroup, pasteIndex, group.Length, false);
			if (!IsUpdating)
			{
				OnChanged(new RangeGroupModelEventArgs(pasteIndex, group.Length, isRowGroup, RangeGroupModelEventType.Pasted));
			}
		}
		public void RemoveIndexes(int startIndex, int removeCount, bool isRowGroup)
		{
			if (startIndex < 0)
			{
				throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex5"), new object[0]) + startIndex.ToString());
			}
			if (removeCount < 0)
			{
				throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidCount2"), new object[0]) + removeCount.ToString());
			}
			RemoveIndexesInternal(startIndex, removeCount, isRowGroup);
		}
		/// <summary>
		/// Adjusts the outline after removeCount indexes are deleted at startIndex. Nothing
		/// happens, not even an event, unless the last outermost group ends at or after startIndex.
		/// Example: if the last group ends at 9, removing at 12 is ignored and removing at 9 is
		/// handled.
		/// </summary>
		internal virtual void RemoveIndexesInternal(int startIndex, int removeCount, bool isRowGroup)
		{
			if (startIndex < 0)
			{
				throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex5"), new object[0]) + startIndex.ToString());
			}
			if (removeCount < 0)
			{
				throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidCount2"), new object[0]) + removeCount.ToString());
			}
			RangeGroupInfo root = isRowGroup ? rowGroup : columnGroup;
			RangeGroupInfo lastGroup = null;
			if (!root.IsLeaf())
			{
				lastGroup = (root.ChildGroups[root.ChildGroups.Count - 1] as RangeGroupInfo);
			}
			bool affected = lastGroup != null && lastGroup.End >= startIndex;
			if (affected)
			{
				// The steps run in order. The tree is resized first, then the deleted span is
				// cleared from the collapsed set silently, then the remaining collapsed keys at or
				// past startIndex + removeCount - 1 are shifted down by removeCount.
				root.ResizeSegment(startIndex, removeCount);
				IsUpdating = true;
				try
				{
					((IRangeGroupModel)this).Expands(startIndex, removeCount, isRowGroup, true);
				}
				finally
				{
					IsUpdating = false;
				}
				ShiftCollapsedIndexes(startIndex, removeCount, isRowGroup, true);
				ValidateGroupState(isRowGroup, startIndex, removeCount, false);
				RangeGroupModelEventArgs rangeGroupModelEventArgs = new RangeGroupModelEventArgs(startIndex, removeCount, isRowGroup, RangeGroupModelEventType.Remove);
				rangeGroupModelEventArgs.hasChanges = true;
				OnChanged(rangeGroupModelEventArgs);
			}
		}
		public void AddIndexes(int startIndex, int addCount, bool isRowGroup)
		{
			if (startIndex < 0)
			{
				throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex5"), new object[0]) + startIndex.ToString());
			}
			if (addCount < 0)
			{
				throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidCount2"), new object[0]) + addCount.ToString());
			}
			AddIndexesInternal(startIndex, addCount, isRowGroup);
		}
		/// <summary>
		/// Shifts the outline after addCount indexes are inserted at startIndex. The test uses
		/// startIndex - 1, so an insertion just after the last outermost group still counts.
		/// Example: if the last group ends at 9, inserting at 10 is handled (9 &gt;= 9) and
		/// inserting at 11 is ignored.
		/// </summary>
		internal virtual void AddIndexesInternal(int startIndex, int addCount, bool isRowGroup)
		{
			if (startIndex < 0)
			{
				throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex5"), new object[0]) + startIndex.ToString());
			}
			if (addCount < 0)
			{
				throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidCount2"), new object[0]) + addCount.ToString());
			}
			RangeGroupInfo root = isRowGroup ? rowGroup : columnGroup;
			RangeGroupInfo lastGroup = null;
			if (!root.IsLeaf())
			{
				lastGroup = (root.ChildGroups[root.ChildGroups.Count - 1] as RangeGroupInfo);
			}
			bool affected = lastGroup != null && lastGroup.End >= startIndex - 1;
			if (affected)
			{
				// Tree ends are shifted before the collapsed keys, and validation follows both, so
				// it sees every index in its new position.
				root.ShiftEndsAfter(startIndex, addCount);
				ShiftCollapsedIndexes(startIndex, addCount, isRowGroup, false);
				ValidateGroupState(isRowGroup, startIndex, addCount, false);
				RangeGroupModelEventArgs rangeGroupModelEventArgs = new RangeGroupModelEventArgs(startIndex, addCount, isRowGroup, RangeGroupModelEventType.Add);
				rangeGroupModelEventArgs.hasChanges = true;
				OnChanged(rangeGroupModelEventArgs);
			}
		}
		/// <summary>
		/// Unlike the other entry points, this throws ArgumentOutOfRangeException for negative
		/// indexes.
		/// </summary>
		public void Move(int fromIndex, int toIndex, int moveCount, bool isRowGroup)
		{
			if (fromIndex < 0 || toIndex < 0)
			{
				throw new ArgumentOutOfRangeException();
			}
			if (moveCount < 0)
			{
				throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidCount2"), new object[0]) + moveCount.ToString());
			}
			MoveInternal(fromIndex, toIndex, moveCount, isRowGroup);
		}
		/// <summary>
		/// Moves moveCount indexes from fromIndex to toIndex, carrying their groups and collapsed
		/// marks. First it records the collapsed offsets and cuts out the subtree. Then it expands
		/// the source and destination spans silently, pastes the subtree and recollapses the
		/// recorded offsets at toIndex. One validation and one move event follow.
		/// </summary>
		internal virtual void MoveInternal(int fromIndex, int toIndex, int moveCount, bool isRowGroup)
		{
			if (fromIndex < 0)
			{
				throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex5"), new object[0]) + fromIndex.ToString());
			}
			if (toIndex < 0)
			{
				throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex5"), new object[0]) + toIndex.ToString());
			}
			if (moveCount < 0)
			{
				throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex5"), new object[0]) + moveCount.ToString());
			}
			int[] collapsedOffsets = GetRelativeCollapsedIndexes(fromIndex, moveCount, isRowGroup);
			RangeGroupInfo root = isRowGroup ? rowGroup : columnGroup;
			RangeGroupInfo movedGroup = root.GroupAndDeleteRange(fromIndex, fromIndex + moveCount - 1);
			IsUpdating = true;
			try
			{
				// isMoving is saved and restored around the two expands, so a nested move keeps
				// the outer value.
				bool wasMoving = isMoving;
				try
				{
					isMoving = true;
					((IRangeGroupModel)this).Expands(fromIndex, moveCount, isRowGroup, true);
					((IRangeGroupModel)this).Expands(toIndex, moveCount, isRowGroup, true);
				}
				finally
				{
					isMoving = wasMoving;
				}
				PasteGroup(movedGroup, toIndex, isRowGroup);
				CollapseRelativeIndexes(toIndex, isRowGroup, collapsedOffsets);
			}
			finally
			{
				IsUpdating = false;
			}
			// Validates from the lower index across the distance moved. Example: moving from 2 to
			// 7 validates from 2 with count 5, which ValidateGroupStateCore widens by one on each
			// side.
			ValidateGroupState(isRowGroup, System.Math.Min(fromIndex, toIndex), System.Math.Abs(fromIndex - toIndex), false);
			OnChanged(new RangeGroupMoveEventArgs(fromIndex, toIndex, moveCount, isRowGroup));
		}
		public void ExpandGroup(int level, int endIndex, bool isRowGroup, bool expand)
		{
			ExpandGroupInternal(level, endIndex, isRowGroup, expand);
		}
		/// <summary>
		/// Sets the state of the group at level that ends at endIndex, and throws if there is none.
		/// A group already in the target state is left alone; a PartCollapsed group is changed in
		/// either direction.
		/// </summary>
		internal virtual void ExpandGroupInternal(int level, int endIndex, bool isRowGroup, bool expand)
		{
			RangeGroupInfo root = isRowGroup ? rowGroup : columnGroup;
			RangeGroupInfo target = root.FindGroupEndingAt(level, endIndex);
			if (target == null)
			{
				throw new Exception(SpreadResources.ResourceStrings2.GetString("RalraNo.InputGroupNotExist"));
			}
			bool alreadyExpanded = expand && target.State == GroupState.Expanded;
			bool alreadyCollapsed = !expand && target.State == GroupState.Collapsed;
			bool needsChange = !alreadyExpanded && !alreadyCollapsed;
			if (needsChange)
			{
				ArrayList groups = new ArrayList();
				if (expand)
				{
					// Expanding walks outward from the target and collects the target and each
					// ancestor except the root that is Collapsed or PartCollapsed, so opening a
					// group also opens closed parents. The last group collected is the outermost,
					// and its span covers the others.
					for (RangeGroupInfo parent = target; parent.Parent != null; parent = parent.Parent)
					{
						if (parent.State == GroupState.Collapsed || parent.State == GroupState.PartCollapsed)
						{
							groups.Add(parent);
						}
					}
				}
				else
				{
					groups.Add(target);
				}
				// The snapshot covers the outermost collected group, so the diff after the state
				// changes catches every index that flipped.
				int start = ((RangeGroupInfo)groups[groups.Count - 1]).Start;
				int end = ((RangeGroupInfo)groups[groups.Count - 1]).End;
				ArrayList collapsedStateArrayList = GetCollapsedStates(start, end, isRowGroup);
				// States are set from the outermost group inward, each call passing
				// updateCollapsedIndexes true.
				for (int i = groups.Count - 1; i >= 0; i--)
				{
					((RangeGroupInfo)groups[i]).SetState(expand ? GroupState.Expanded : GroupState.Collapsed, true);
				}
				ArrayList changedIndexes = GetChangedIndexes(start, end, isRowGroup, collapsedStateArrayList);
				OnChanged(new RangeGroupModelEventArgs(groups, expand, isRowGroup, (int[])changedIndexes.ToArray(typeof(int)), RangeGroupModelEventType.Expand));
			}
		}
		/// <summary>
		/// Holds one bool per index from startIndex to endIndex inclusive, true when that index is
		/// collapsed. It pairs with GetChangedIndexes.
		/// </summary>
		private ArrayList GetCollapsedStates(int startIndex, int endIndex, bool isRowGroup)
		{
			ArrayList states = new ArrayList();
			for (int i = startIndex; i <= endIndex; i++)
			{
				states.Add(isRowGroup ? rowCollapsed.Contains(i) : columnCollapsed.Contains(i));
			}
			return states;
		}
		/// <summary>
		/// previousStates must come from GetCollapsedStates over the same span. Example: span 4..6
		/// was [false, true, true] and is now [false, false, true], which gives {5}.
		/// </summary>
		private ArrayList GetChangedIndexes(int startIndex, int endIndex, bool isRowGroup, ArrayList previousStates)
		{
			ArrayList changed = new ArrayList();
			for (int i = startIndex; i <= endIndex; i++)
			{
				bool wasCollapsed = (bool)previousStates[i - startIndex];
				bool isCollapsed = isRowGroup ? rowCollapsed.Contains(i) : columnCollapsed.Contains(i);
				if (wasCollapsed != isCollapsed)
				{
					changed.Add(i);
				}
			}
			return changed;
		}
		/// <summary>
		/// Converts start and count to an inclusive end for ContainsInDeepLayers on the chosen
		/// root.
		/// </summary>
		private bool HasDeepLayerOverlap(int startIndex, int count, bool isRowGroup)
		{
			if (!isRowGroup)
			{
				return columnGroup.ContainsInDeepLayers(startIndex, startIndex + count - 1);
			}
			return rowGroup.ContainsInDeepLayers(startIndex, startIndex + count - 1);
		}
		public RangeGroupInfo[] GetRangeGroupInfo(int level, bool isRowGroup)
		{
			return GetRangeGroupInfoInternal(level, isRowGroup);
		}
		/// <summary>
		/// Returns null for a level below 1. Groups are taken from a clone of the root, not the
		/// live tree; GetRangeGroupDirectInfo below returns groups from the live root instead.
		/// </summary>
		internal virtual RangeGroupInfo[] GetRangeGroupInfoInternal(int level, bool isRowGroup)
		{
			if (level < 1)
			{
				return null;
			}
			RangeGroupInfo root = isRowGroup ? rowGroup : columnGroup;
			RangeGroupInfo copy = (RangeGroupInfo)root.Clone();
			return copy.GetGroupsAtLayer(level);
		}
		RangeGroupInfo[] IRangeGroupModel3.GetRangeGroupDirectInfo(int level, bool isRowGroup)
		{
			if (level < 1)
			{
				return null;
			}
			RangeGroupInfo root = isRowGroup ? rowGroup : columnGroup;
			return root.GetGroupsAtLayer(level);
		}
		public int GetGroupLevels(bool isRowGroup)
		{
			return GetGroupLevelsInternal(isRowGroup);
		}
		/// <summary>
		/// Number of levels in the axis's tree. Zero means there are no groups, which
		/// ClearRangeGroupInternal uses to skip work.
		/// </summary>
		internal virtual int GetGroupLevelsInternal(bool isRowGroup)
		{
			RangeGroupInfo root = isRowGroup ? rowGroup : columnGroup;
			return root.LayerCount;
		}
		/// <summary>
		/// The add and remove accessors are synchronized, but OnChanged reads the field without
		/// that lock.
		/// </summary>
		public event RangeGroupModelEventHandler Changed
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				ChangedDelegate = (RangeGroupModelEventHandler)System.Delegate.Combine(ChangedDelegate, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				ChangedDelegate = (RangeGroupModelEventHandler)System.Delegate.Remove(ChangedDelegate, value);
			}
		}
		public event RangeGroupModelEventHandler Changing
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				ChangingDelegate = (RangeGroupModelEventHandler)System.Delegate.Combine(ChangingDelegate, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				ChangingDelegate = (RangeGroupModelEventHandler)System.Delegate.Remove(ChangingDelegate, value);
			}
		}
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			GetObjectDataInternal(info, context);
		}
		/// <summary>
		/// The keys must match those read by the deserialization constructor; the summary flags use
		/// literal keys.
		/// </summary>
		internal virtual void GetObjectDataInternal(SerializationInfo info, StreamingContext context)
		{
			info.AddValue(COLUMNGROUP_SERIALIZATIONSTRING, columnGroup);
			info.AddValue(ROWGROUP_SERIALIZATIONSTRING, rowGroup);
			info.AddValue(RowCollapsedIndexes, rowCollapsed);
			info.AddValue(ColumnCollapsedIndexes, columnCollapsed);
			info.AddValue("summaryBelow", summaryBelow);
			info.AddValue("summaryRight", summaryRight);
		}
		public bool Serialize(System.Xml.XmlTextWriter w)
		{
			return SerializeInternal(w);
		}
		/// <summary>
		/// Writes ColumnGroup with its outermost groups, then the collapsed sets, the summary
		/// flags, and RowGroup last. That order matters because DeserializeInternal stops at the
		/// RowGroup end element. The flags are written through bool.ToString, which gives "True" or
		/// "False", and the reader lowercases them.
		/// </summary>
		internal virtual bool SerializeInternal(System.Xml.XmlTextWriter w)
		{
			w.WriteStartElement(COLUMNGROUP_SERIALIZATIONSTRING);
			foreach (RangeGroupInfo current in columnGroup.ChildGroups)
			{
				current.Serialize(w);
			}
			w.WriteEndElement();
			Serializer.SerializeObject(columnCollapsed, "collapsedColumns", w);
			Serializer.SerializeObject(rowCollapsed, "collapsedRows", w);
			w.WriteElementString("summaryBelow", summaryBelow.ToString(System.Globalization.CultureInfo.InvariantCulture));
			w.WriteElementString("summaryRight", summaryRight.ToString(System.Globalization.CultureInfo.InvariantCulture));
			w.WriteStartElement(ROWGROUP_SERIALIZATIONSTRING);
			foreach (RangeGroupInfo current2 in rowGroup.ChildGroups)
			{
				current2.Serialize(w);
			}
			w.WriteEndElement();
			return true;
		}
		public bool Deserialize(System.Xml.XmlNodeReader r)
		{
			return DeserializeInternal(r);
		}
		/// <summary>
		/// Reads nodes until the RowGroup end element or the end of input. Group and collapsed-set
		/// elements are handed to nested readers. The summary flags come from text nodes inside
		/// their elements, tracked by inSummaryBelow and inSummaryRight. Returns false if handling
		/// an element throws, and true otherwise.
		/// </summary>
		internal virtual bool DeserializeInternal(System.Xml.XmlNodeReader r)
		{
			bool readNext = true;
			bool reading = true;
			bool inSummaryBelow = false;
			bool inSummaryRight = false;
			while (reading)
			{
				if (readNext)
				{
					if (!r.Read())
					{
						break;
					}
				}
				else
				{
					readNext = true;
				}
				System.Xml.XmlNodeType nodeType = r.NodeType;
				if (nodeType != System.Xml.XmlNodeType.EndElement)
				{
					if (nodeType != System.Xml.XmlNodeType.Element)
					{
						if (nodeType == System.Xml.XmlNodeType.Text)
						{
							if (inSummaryBelow)
							{
								// XmlConvert.ToBoolean does not accept the capitalized "True" or
								// "False", hence the lowercasing.
								summaryBelow = System.Xml.XmlConvert.ToBoolean(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
							}
							else
							{
								if (inSummaryRight)
								{
									summaryRight = System.Xml.XmlConvert.ToBoolean(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
								}
							}
						}
					}
					else
					{
						try
						{
							if (r.Name.Equals(COLUMNGROUP_SERIALIZATIONSTRING) && !r.IsEmptyElement)
							{
								columnGroup.Deserialize(r);
								// The next pass examines the node the nested reader left the
								// reader on, without calling Read again.
								readNext = false;
							}
							else
							{
								if (r.Name.Equals(ROWGROUP_SERIALIZATIONSTRING) && !r.IsEmptyElement)
								{
									rowGroup.Deserialize(r);
									readNext = false;
								}
								else
								{
									if (r.Name.Equals("collapsedColumns"))
									{
										columnCollapsed = (Serializer.CreateObjectInstanceAndDeserialize(r, typeof(SortedList)) as SortedList);
										readNext = false;
									}
									else
									{
										if (r.Name.Equals("collapsedRows"))
										{
											rowCollapsed = (Serializer.CreateObjectInstanceAndDeserialize(r, typeof(SortedList)) as SortedList);
											readNext = false;
										}
										else
										{
											if (r.Name.Equals("summaryBelow"))
											{
												inSummaryBelow = true;
											}
											else
											{
												if (r.Name.Equals("summaryRight"))
												{
													inSummaryRight = true;
												}
											}
										}
									}
								}
							}
						}
						catch
						{
							return false;
						}
					}
				}
				else
				{
					if (r.Name.Equals(ROWGROUP_SERIALIZATIONSTRING))
					{
						reading = false;
					}
					else
					{
						if (inSummaryBelow && r.Name.Equals("summaryBelow"))
						{
							inSummaryBelow = false;
						}
						else
						{
							if (inSummaryRight && r.Name.Equals("summaryRight"))
							{
								inSummaryRight = false;
							}
						}
					}
				}
			}
			return true;
		}
		public RangeGroupInfo FindGroup(int level, int end, bool isRowGroup)
		{
			return FindGroupInternal(level, end, isRowGroup);
		}
		/// <summary>
		/// Uses the same FindGroupEndingAt lookup as ExpandGroupInternal.
		/// </summary>
		internal virtual RangeGroupInfo FindGroupInternal(int level, int end, bool isRowGroup)
		{
			RangeGroupInfo root = isRowGroup ? rowGroup : columnGroup;
			return root.FindGroupEndingAt(level, end);
		}
		public RangeGroupInfo FindGroupByIndex(int level, int index, bool isRowGroup)
		{
			return FindGroupByIndexInternal(level, index, isRowGroup);
		}
		internal virtual RangeGroupInfo FindGroupByIndexInternal(int level, int index, bool isRowGroup)
		{
			RangeGroupInfo root = isRowGroup ? rowGroup : columnGroup;
			return root.FindGroupAtLevel(level, index);
		}
		public byte GetOutLineLevel(bool isRowGroup, int index)
		{
			return GetOutLineLevelInternal(isRowGroup, index);
		}
		/// <summary>
		/// Counts how many nested groups contain index. It finds the outermost group containing it,
		/// then descends while some child contains it, and returns 0 outside all groups. Example:
		/// index 5 in outer group 0..9 whose child is 3..6 gives 2.
		/// </summary>
		internal virtual byte GetOutLineLevelInternal(bool isRowGroup, int index)
		{
			byte level = 0;
			RangeGroupInfo[] topGroups = GetRangeGroupInfo(1, isRowGroup);
			if (topGroups != null)
			{
				RangeGroupInfo containing = null;
				int i = 0;
				while (i < topGroups.Length && containing == null)
				{
					if (topGroups[i].LineSegment.Contains(index))
					{
						containing = topGroups[i];
					}
					i++;
				}
				while (containing != null)
				{
					level += 1;
					RangeGroupInfo parent = containing;
					containing = null;
					foreach (RangeGroupInfo current in parent.ChildGroups)
					{
						if (current.LineSegment.Contains(index))
						{
							containing = current;
							break;
						}
						// Children are taken to be ordered by Start, so the scan stops at the
						// first child that starts past index.
						if (current.Start > index)
						{
							break;
						}
					}
				}
			}
			return level;
		}
		bool ISummaryRowModel.SummaryBelow
		{
			get
			{
				return summaryBelow;
			}
			// Changing the flag moves every row group's summary index, so the whole row tree is
			// revalidated with collapsed indexes updated.
			set
			{
				if (summaryBelow != value)
				{
					summaryBelow = value;
					ValidateGroupStateCore(rowGroup, rowGroup.LineSegment.Start, rowGroup.LineSegment.End, true, true);
				}
			}
		}
		bool ISummaryRowModel.SummaryRight
		{
			get
			{
				return summaryRight;
			}
			set
			{
				if (summaryRight != value)
				{
					summaryRight = value;
					ValidateGroupStateCore(columnGroup, columnGroup.LineSegment.Start, columnGroup.LineSegment.End, false, true);
				}
			}
		}
		/// <summary>
		/// True means the summary sits at a group's End and false at its Start, as
		/// ValidateGroupStateCore applies it.
		/// </summary>
		bool ISummaryRowModel.IsSummaryDefault(bool isRowGroup)
		{
			if (!isRowGroup)
			{
				return summaryRight;
			}
			return summaryBelow;
		}
		/// <summary>
		/// Appends the source's subscribers to this model's existing ones rather than replacing
		/// them.
		/// </summary>
		internal void CopyEventHandlersFrom(DefaultRangeGroupModel source)
		{
			ChangedDelegate = (RangeGroupModelEventHandler)System.Delegate.Combine(ChangedDelegate, source.ChangedDelegate);
			ChangingDelegate = (RangeGroupModelEventHandler)System.Delegate.Combine(ChangingDelegate, source.ChangingDelegate);
		}
	}
}
