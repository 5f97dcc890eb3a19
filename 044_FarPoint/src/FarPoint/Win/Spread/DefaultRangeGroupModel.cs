using System;
using FarPoint.Win;
using System.Runtime.Serialization;
using System.Collections;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Default range group model
    /// </summary>
    [Serializable()]
    public class DefaultRangeGroupModel :IRangeGroupModel, ISerializable, ISerializeSupport, IRangeGroupModel2, IRangeGroupModel3, IRangeGroupSummary
    {
            public const string ROWGROUP_SERIALIZATIONSTRING = "RowGroup";
            public const string COLUMNGROUP_SERIALIZATIONSTRING = "ColumnGroup";
            internal const string RowCollapsedIndexes = "RowCollapsedIndexes";
            internal const string ColumnCollapsedIndexes = "ColumnCollapsedIndexes";
              private RangeGroupInfo colGroup;
              private RangeGroupInfo rowGroup;
              [NonSerialized]
              internal RangeGroupModelEventHandler ChangedHandler;
              [NonSerialized]
              internal RangeGroupModelEventHandler ChangingHandler;
              private SortedList colCollapsedIndexes = new SortedList();
              private SortedList rowCollapsedIndexes = new SortedList();
              internal bool SuppressUpdates;
              private bool _bForceExpanding = false;
              private bool _summaryBelow = true;
              private bool _summaryRight = true;

              /// <summary>
              /// default ctor
              /// </summary>
              public DefaultRangeGroupModel()
              {
                  Init();
              }

              /// <summary>
              /// deserialization ctor
              /// </summary>
              /// <param name="info">The serialization data.</param>
              /// <param name="context">The serialization context.</param>
              private DefaultRangeGroupModel(SerializationInfo info, StreamingContext context)
              {
                  this.colGroup = (RangeGroupInfo)info.GetValue(COLUMNGROUP_SERIALIZATIONSTRING,typeof(RangeGroupInfo));
                  this.rowGroup = (RangeGroupInfo)info.GetValue(ROWGROUP_SERIALIZATIONSTRING, typeof(RangeGroupInfo));

                  this.rowCollapsedIndexes = (SortedList)info.GetValue(RowCollapsedIndexes, typeof(SortedList));
                  this.colCollapsedIndexes = (SortedList)info.GetValue(ColumnCollapsedIndexes, typeof(SortedList));
                  // Older serialized data may lack the summary flags. In that case the constructor
                  // defaults of true are kept.
                  try
                  {
                      this._summaryBelow = info.GetBoolean("summaryBelow");
                      this._summaryRight = info.GetBoolean("summaryRight");
                  }
                  catch
                  {
                  }
                  // The event wiring on the groups is marked NonSerialized, so it has to be
                  // attached again after deserialization.
                  RegisterGroupInfoEvent();
              }


              private void Init()
              {
                  this.colGroup = new RangeGroupInfo(0, int.MaxValue);
                  this.rowGroup = new RangeGroupInfo(0, int.MaxValue);
                  RegisterGroupInfoEvent();
                  _summaryBelow = true;
                  _summaryRight = true;
              }
              private void RegisterGroupInfoEvent()
              {
                  rowGroup.Changed += new RangeGroupInfo.RangeGroupInfoEventHander(RowRangeGroupInfo_OnRangeGroupInfo);
                  colGroup.Changed += new RangeGroupInfo.RangeGroupInfoEventHander(ColumnRangeGroupInfo_OnRangeGroupInfo);
              }
              private void UnRegisterGroupInfoEvent()
              {
                  rowGroup.Changed -= new RangeGroupInfo.RangeGroupInfoEventHander(RowRangeGroupInfo_OnRangeGroupInfo);
                  colGroup.Changed -= new RangeGroupInfo.RangeGroupInfoEventHander(ColumnRangeGroupInfo_OnRangeGroupInfo);
              }
              private void RowRangeGroupInfo_OnRangeGroupInfo(object sender, RangeGroupInfoEventArgs e)
              {
                  if (e.Type == RangeGroupInfoEventType.Expand)
                  {
                      UpdateRangeGroupInfo(e.Group, true);
                  }
              }
              private void ColumnRangeGroupInfo_OnRangeGroupInfo(object sender, RangeGroupInfoEventArgs e)
              {
                  if (e.Type == RangeGroupInfoEventType.Expand)
                  {
                      UpdateRangeGroupInfo(e.Group, false);
                  }
              }
              /// <summary>
              /// Brings the collapsed-index list in line with a group that raised an Expand change.
              /// A PartCollapsed group is left as is. A Collapsed group has every index added to
              /// the list and is then revalidated. Any other group has its collapsed positions
              /// removed, and its Expanded children are processed recursively.
              /// </summary>
              private void UpdateRangeGroupInfo(RangeGroupInfo group, bool isRowGroup)
              {
                  if (group.State == GroupState.PartCollapsed) return;
                  if (group.State == GroupState.Collapsed)
                  {
                      // SuppressUpdates stops each single-index call from validating and raising
                      // Changed. Validation runs once for the whole group after the flag is
                      // cleared.
                      SuppressUpdates = true;
                      try
                      {
                          for (int i = group.Start; i <= group.End; i++)
                              ExpandsInternal(i, isRowGroup, false, false);
                      }
                      finally { SuppressUpdates = false; }
                      ValidateGroupState(isRowGroup, group.Start, group.End - group.Start + 1, false);
                  }
                  else
                  {
                      UpdateCollapsedIndexes(group, isRowGroup);                      
                      foreach (RangeGroupInfo childGroup in group.ChildGroups)
                      {
                          if (childGroup.State == GroupState.Expanded)
                              UpdateRangeGroupInfo(childGroup, isRowGroup);
                      }
                  }

              }
              private void UpdateCollapsedIndexes(RangeGroupInfo group, bool isRowGroup)
              {
                  int index;
                  int[] collapsedIndexes = group.GetPositions(false);
                  // Each collapsed index of the group is re-added to the collapsed list through
                  // ExpandsInternal with expand true, which removes it. SuppressUpdates is set and
                  // reset around every single call so that no per-index validation or Changed
                  // event runs while the group is being opened.
                  for (index = 0; index < collapsedIndexes.Length; index++)
                  {
                      SuppressUpdates = true;
                      try
                      {
                          ExpandsInternal(collapsedIndexes[index], isRowGroup, true, false);
                      }
                      finally { SuppressUpdates = false; }
                  }
              }
              /// <summary>
              /// Shifts the collapsed-index list after rows or columns are inserted or removed. The
              /// isAdd flag is true when indexes are removed and false when they are inserted, as
              /// the callers RemoveIndexesInternal and AddIndexesInternal pass it. Validation and
              /// events are suppressed for the whole shift.
              /// </summary>
              private void ShiftCollapsedIndexes(int fromIndex, int shiftCount, bool isRowGroup, bool isAdd)
              {
                  SuppressUpdates = true;
                  try
                  {
                      SortedList collapsedIndexes = isRowGroup ? rowCollapsedIndexes : colCollapsedIndexes;
                      if (isAdd)
                      {
                          for (int i = 0; i < collapsedIndexes.Count; i++)
                          {
                              int oldIndex = (int)collapsedIndexes.GetKey(i);
                              // On removal the keys from fromIndex + shiftCount - 1 upward are
                              // moved down by shiftCount. For example, fromIndex 5 and shiftCount
                              // 3 move a collapsed index 9 to 6. The list is walked in ascending
                              // order, so each key moves to a lower slot before the higher keys
                              // are read.
                              if (oldIndex >= fromIndex + shiftCount-1)
                              {
                                  ExpandsInternal(oldIndex, isRowGroup, true, false);
                                  ExpandsInternal(oldIndex - shiftCount, isRowGroup, false, false);
                              }
                          }
                      }
                      else
                      {
                          // On insertion the list is walked from the highest key down. Each key
                          // moves up by shiftCount, so a moved key never lands on a key that has
                          // not been visited yet, and no key is shifted twice.
                          for (int i = collapsedIndexes.Count-1; i >= 0; i--)
                          {
                              int oldIndex = (int)collapsedIndexes.GetKey(i);
                              if (oldIndex >= fromIndex)
                              {
                                  ExpandsInternal(oldIndex, isRowGroup, true, false);
                                  ExpandsInternal(oldIndex + shiftCount, isRowGroup, false, false);
                              }
                          }
                      }
                      
                  }
                  finally { SuppressUpdates = false; }
              }
              /// <summary>
              /// Returns the collapsed indexes inside [fromIndex, fromIndex + length) as offsets
              /// from fromIndex. For example, fromIndex 10, length 4 and collapsed keys {9, 11, 13}
              /// give {1, 3}. ExpandCollapsedIndexes can then restore them at a new start.
              /// </summary>
              private int[] GetCollapsedIndexes(int fromIndex,int length,bool isRowGroup)
              {
                  ArrayList al = new ArrayList();
                  SortedList collapsedIndexes = isRowGroup ? rowCollapsedIndexes : colCollapsedIndexes;
                  for (int i = 0; i < collapsedIndexes.Count; i++)
                  {
                      int index = (int)collapsedIndexes.GetKey(i);
                      if (fromIndex <= index && index < fromIndex+length)
                          al.Add(index);
                  }
                  int[] ret = new int[al.Count];
                  al.CopyTo(ret);
                  for (int i = 0; i < ret.Length; i++)
                      ret[i] -= fromIndex;
                  return ret;
              }
              /// <summary>
              /// Collapses fromIndex + offset for each offset produced by GetCollapsedIndexes. A
              /// null array does nothing.
              /// </summary>
              private void ExpandCollapsedIndexes(int fromIndex, bool isRowGroup, int[] collapsedIndexes)
              {
                  if (collapsedIndexes == null) return;
                  for (int i = 0; i < collapsedIndexes.Length; i++)
                  {
                      ExpandsInternal(fromIndex + collapsedIndexes[i], isRowGroup, false, false);
                  }
              }

              /// <summary>
              /// Returns true only when every index from Start to End is in the collapsed list.
              /// Despite its name, it answers "is the whole group collapsed".
              /// </summary>
              private bool IsGroupVisible(RangeGroupInfo info, bool isRowGroup)
              {
                  for (int i = info.Start; i <= info.End; i++)
                  {
                      if (!IsCollapsed(i, isRowGroup))
                          return false;
                  }
                  return true;
              }
              /// <summary>
              /// Recomputes the state of info and its descendants from the collapsed-index list.
              /// Only groups whose segment meets [index - 1, index + count] are touched. The root
              /// has no parent, so its own state is never changed here; it only forwards to its
              /// children. Children of a group that ends Collapsed are not revisited.
              /// </summary>
              private void ValidateGroupStateInternal(RangeGroupInfo info, int index, int count, bool isRowGroup, bool bUpdateCollapsedIndexes)
              {
                  if (SuppressUpdates) return;
                  // The range is widened by one on the left, clamped at 0, so that a group ending
                  // just before index is also rechecked. With index 5 and count 2, a group
                  // covering 4..4 is still validated.
                  if (!info.LineSegment.Intersects(Math.Max(index - 1, 0), index + count)) return;
                  if (info.Parent != null)
                  {
                      bool bSummaryDefault = ((IRangeGroupSummary)this).IsSummaryDefault(isRowGroup);
                      // The summary line is the last index when summaries sit below or to the
                      // right, and the first index otherwise. If that line is not collapsed, the
                      // group counts as expanded.
                      bool bIsSummaryLine = !IsCollapsed(bSummaryDefault ? info.End : info.Start, isRowGroup);
                      bool bCollapsedIndexForAll = IsGroupVisible(info, isRowGroup);
                      bool bNotInChildGroup = info.Parent.State != GroupState.Collapsed;
                      if (bIsSummaryLine)
                      {
                          info.SetState(GroupState.Expanded, bUpdateCollapsedIndexes);
                      }
                      else if (bCollapsedIndexForAll)
                      {
                          bool bParentIsSummaryLined = (info.End == info.Parent.End) && (info.Start == info.Parent.Start);
                          bool bCorrectGroupIsSummaryLined = (bSummaryDefault && info.End == info.Parent.End) || (!bSummaryDefault && info.Start == info.Parent.Start);
                          bool bParentIsNotUpdated = info.Parent.State == GroupState.PartCollapsed;
                          bool bParentIsCollapsed = info.Parent.State == GroupState.Collapsed;
                          // A fully collapsed group becomes Collapsed in three cases: its parent
                          // is not Collapsed; it spans the whole of a Collapsed parent; or it
                          // holds the parent's summary edge while the parent is only
                          // PartCollapsed. Otherwise its state is left unchanged.
                          if (bNotInChildGroup || (bParentIsSummaryLined && bParentIsCollapsed) || (bCorrectGroupIsSummaryLined && bParentIsNotUpdated))
                          {
                              info.SetState(GroupState.Collapsed, bUpdateCollapsedIndexes);
                          }
                      }
                      else if (bNotInChildGroup)
                      {
                          info.SetState(GroupState.PartCollapsed, bUpdateCollapsedIndexes);
                      }
                  }
                      
                  if (GroupState.Collapsed != info.State)
                  {
                      foreach (RangeGroupInfo childrenGroup in info.ChildGroups)
                      {
                          ValidateGroupStateInternal(childrenGroup, index, count, isRowGroup, bUpdateCollapsedIndexes);
                      }    
                  }
                  
              }
              /// <summary>
              /// Validate the state for given group. It will update collapsed indexes also if flag [ updateCollapsedIndexes ] = true
              /// </summary>
              /// <param name="isRowGroup">True for row groups, false for column groups.</param>
              /// <param name="fromIndex">The first index to validate.</param>
              /// <param name="count">The number of indexes to validate.</param>
              /// <param name="updateCollapsedIndexes">Whether the collapsed indexes are updated too.</param>
              protected void ValidateGroupState(bool isRowGroup,int fromIndex,int count, bool updateCollapsedIndexes)
              {
                  // The SuppressUpdates check comes before the walk, so batched operations skip
                  // validation entirely. They must call validation again once the flag is cleared.
                  if (SuppressUpdates) return;
                  ValidateGroupStateInternal((isRowGroup ? rowGroup : colGroup), fromIndex, count, isRowGroup, updateCollapsedIndexes);
              }


              /// <summary>
              /// Gets a value indicating whether the group of the specified level and specified index is collapsed.
              /// </summary>
              /// <param name="index">The index to test for collapse.</param>
              /// <param name="isRowGroup">Specifies the row levels. if false column group</param>
              /// <returns>true if the group is collapsed; false if the group is not collapsed. </returns>
              public bool IsCollapsed(int index, bool isRowGroup)
              {
                  return IsCollapsedInternal(index, isRowGroup);
              }
              /// <summary>
              /// Gets a value indicating whether the group of the specified level and specified index is collapsed.
              /// </summary>
              internal virtual bool IsCollapsedInternal(int index, bool isRowGroup)
              {
                  SortedList indexes = isRowGroup ? rowCollapsedIndexes : colCollapsedIndexes;
                  return indexes.Contains(index);
              }


              void IRangeGroupModel.Expands(int index, bool isRowGroup, bool expand)
              {
                  ExpandsInternal(index, isRowGroup, expand, false);
              }

              /// <summary>
              /// Adds the index to, or removes it from, the collapsed list. Nothing else happens
              /// when the list already matches. Group states are validated and Changed is raised
              /// only when the list actually changed and updates are not suppressed.
              /// </summary>
              internal virtual void ExpandsInternal(int index, bool isRowGroup, bool expand, bool bRaisEvents)
              {
                  ArrayList arrGroups = null;

                  // The affected groups are captured before the list changes, because
                  // GetRelatedRangeGroups compares the group states with the target state.
                  if (bRaisEvents)
                      arrGroups = GetRelatedRangeGroups(index, 1, isRowGroup, expand);

                  SortedList list = isRowGroup ? rowCollapsedIndexes : colCollapsedIndexes;
                  bool modified = false;
                  if (expand)
                  {
                      if (list.Contains(index))
                      {
                          list.Remove(index);
                          modified = true;
                      }
                  }
                  else if (!list.Contains(index))
                  {
                      list.Add(index, null);
                      modified = true;
                  }
                  if (modified)
                  {
                      ValidateGroupState(isRowGroup, index, 1, false);
                      if (!this.SuppressUpdates)
                      {
                          // When groups change state, the event carries those groups and the
                          // single index. Otherwise a plain index-range Expand event is raised.
                          if (bRaisEvents && arrGroups != null && arrGroups.Count > 0)
                          {
                              int[] aRows = new int[1];
                              aRows[0] = index;
                              RaiseChanged(new RangeGroupModelEventArgs(arrGroups, expand, isRowGroup, aRows, RangeGroupModelEventType.Expand));
                          }
                          else
                              RaiseChanged(new RangeGroupModelEventArgs(index, 1, isRowGroup, RangeGroupModelEventType.Expand));  
                      }
                  }
              }

              /// <summary>
              /// Returns the range groups whose state changes when the given indexes are expanded or collapsed.
              /// When expanding, the collapsed or partly collapsed parents of such a group are returned too.
              /// </summary>
              /// <param name="curIndex">The first index.</param>
              /// <param name="rowCount">The number of indexes.</param>
              /// <param name="isRowGroup">True for row groups, false for column groups.</param>
              /// <param name="expand">True to expand, false to collapse.</param>
              /// <returns>The affected range groups.</returns>
              private ArrayList GetRelatedRangeGroups(int curIndex,int rowCount,bool isRowGroup,bool expand)
              {
                  int groupLevel = GetGroupLevels(isRowGroup);
                  int toIndex = curIndex + rowCount;
                  
                  ArrayList relatedGroups = new ArrayList();
                  GroupState state = expand ? GroupState.Expanded : GroupState.Collapsed;

                  for (int layer = 1; layer <= groupLevel; layer++)
                  {
                      RangeGroupInfo[] infos = GetRangeGroupInfo(layer, isRowGroup);
                      foreach (RangeGroupInfo info in infos)
                      {
                          // Only groups lying wholly inside [curIndex, curIndex + rowCount) and
                          // not already in the target state are selected. When expanding, every
                          // ancestor not already Expanded is added too. The root is included,
                          // because the loop runs until the parent is null.
                          if (info.Start >= curIndex && info.Start + info.Length <= toIndex && info.State != state)
                          {
                              if (expand)
                              {
                                  RangeGroupInfo parent = info;
                                  do
                                  {
                                      if (parent.State != state)
                                          relatedGroups.Add(parent);

                                      parent = parent.Parent;
                                  } while (parent != null);

                              }
                              else
                                  relatedGroups.Add(info);

                              
                          }
                      }
                  }
                  return relatedGroups;
              }

              void IRangeGroupModel.Expands(int startIndex, int count, bool isRowGroup, bool expand)
              {
                  if (startIndex < 0) throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidIndex5")) + startIndex);
                  if (count < 0) throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidCount2")) + count);
                  ExpandsInternal(startIndex, count, isRowGroup, expand, false);
              }

              /// <summary>
              /// Applies expand or collapse to count indexes starting at startIndex. With events
              /// on, each affected group gets its own Changed event listing the indexes that
              /// flipped. The remaining indexes are then reported as runs of consecutive indexes.
              /// </summary>
              internal virtual void ExpandsInternal(int startIndex, int count, bool isRowGroup, bool expand, bool bRaiseEvents)
              {
                  ArrayList arrGroups = null;
                  if (bRaiseEvents)
                      arrGroups = GetRelatedRangeGroups(startIndex, count, isRowGroup, expand);

                  // The caller's SuppressUpdates value is saved and restored, not forced to false.
                  // A caller that is already suppressing, such as MoveInternal, therefore stays
                  // suppressed.
                  bool saveIgnoreEvent = SuppressUpdates;
                  SuppressUpdates = true;
                  try
                  {
                      if (bRaiseEvents)
                      {
                          ArrayList collapsedIndexes = new ArrayList();
                          for (int i = startIndex; i < startIndex + count; i++)
                              collapsedIndexes.Add(i);
                          // raise expand events for each range groups.
                          foreach (RangeGroupInfo info in arrGroups)
                          {
                              int end = info.Start + info.Length - 1;
                              ArrayList groupStates = GetIndexStates(info.Start, end, isRowGroup);
                              
                              for (int i = info.Start; i <= end; i++)
                                  ExpandsInternal(i, isRowGroup, expand, false);

                              // Suppression is lifted briefly so that this group's states are
                              // validated before its event. The event arguments then reflect the
                              // new states.
                              SuppressUpdates = saveIgnoreEvent;
                              ValidateGroupStateInternal(((isRowGroup ? rowGroup : colGroup)), info.Start, info.Length, isRowGroup, true);
                              SuppressUpdates = true;


                              int[] rows = (int[])GetIndexChanged(info.Start, end, isRowGroup, groupStates).ToArray(typeof(int));
                              ArrayList arrayGroups = new ArrayList();
                              arrayGroups.Add(info);
                              RaiseChanged(new RangeGroupModelEventArgs(arrayGroups, expand, isRowGroup, rows, RangeGroupModelEventType.Expand));

                              // Indexes already reported with a group are dropped, so they are not
                              // reported again as loose runs.
                              for (int i = info.Start; i <= end; i++)
                                  collapsedIndexes.Remove(i);
                          }

                          // raise expand event for other indexes
                          int fromRow = -1;
                          int rowLength = 0;
                          foreach (int i in collapsedIndexes)
                          {
                              ExpandsInternal(i, isRowGroup, expand, false);
                              
                              if (fromRow == -1)
                              {
                                  fromRow = i;
                                  rowLength = 1;
                              }
                              else
                              {
                                  // Consecutive indexes are merged into one event. For example,
                                  // {3, 4, 5, 8} raise (3, 3) and then (8, 1).
                                  if (i == fromRow + rowLength)
                                      rowLength++;
                                  else
                                  {
                                      RaiseChanged(new RangeGroupModelEventArgs(fromRow, rowLength, isRowGroup, RangeGroupModelEventType.Expand));
                                      fromRow = i;
                                      rowLength = 1;
                                  }
                              }
                          }
                          if( fromRow != -1) RaiseChanged(new RangeGroupModelEventArgs(fromRow, rowLength, isRowGroup, RangeGroupModelEventType.Expand));
                      }
                      else
                      {
                          for (int i = startIndex; i < startIndex + count; i++)
                              ExpandsInternal(i, isRowGroup, expand, false);
                      }
                     
                  }
                  finally
                  {
                      SuppressUpdates = saveIgnoreEvent;
                  }

                  // This runs after SuppressUpdates has been restored. It is skipped if the caller
                  // was suppressing, because ValidateGroupStateInternal returns early in that
                  // case.
                  ValidateGroupStateInternal(((isRowGroup ? rowGroup : colGroup)), startIndex, count, isRowGroup, true);
                  
                  if (!SuppressUpdates && !bRaiseEvents)
                      RaiseChanged(new RangeGroupModelEventArgs(startIndex, count, isRowGroup, RangeGroupModelEventType.Expand));
              }

              /// <summary>
              /// Expands or collapses a row or column in the view.
              /// </summary>
              /// <param name="index">The index of the row or column to expand.</param>
              /// <param name="isRowGroup">True for row groups, false for column groups.</param>
              /// <param name="expand">True to expand, false to collapse.</param>
              public void Expands(int index, bool isRowGroup, bool expand)
              {
                  ExpandsInternal(index, isRowGroup, expand, true);
              }

              /// <summary>
              /// Expands the range group specified by the index.
              /// </summary>
              /// <param name="startIndex">The index to expand.</param>
              /// <param name="count">The number of rows or columns to expand.</param>
              /// <param name="isRowGroup">True for row groups, false for column groups.</param>
              /// <param name="expand">if true, expand else collapse the range group</param>
              public void Expands(int startIndex, int count, bool isRowGroup, bool expand)
              {
                  ExpandsInternal(startIndex, count, isRowGroup, expand, true);
              }


              /// <summary>
              ///Creates a group.
              /// </summary>
              /// <param name="startIndex">The index at which the group begins.</param>
              /// <param name="count">The number of rows or columns within the group.</param>
              /// <param name="isRowGroup">True for row groups, false for column groups.</param>
              public void AddGroup(int startIndex, int count, bool isRowGroup)
              {
                  if (startIndex < 0) throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidIndex5")) + startIndex);
                  if (count <= 0) throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidCount2")) + count);

                  AddGroupInternal(startIndex, count, isRowGroup);
              }

              internal virtual void AddGroupInternal(int startIndex, int count, bool isRowGroup)
              {
                  // SegmentListAllContainIt returns true when the range is already grouped. When
                  // it is not, the new group is simply added.
                  bool bIsContainer = !SegmentListAllContainIt(startIndex, count, isRowGroup);
                  bool changed = false;
                  if (bIsContainer)
                  {
                      if (isRowGroup)
                          rowGroup.AddGroupRange(startIndex, startIndex + count - 1);
                      else
                          colGroup.AddGroupRange(startIndex, startIndex + count - 1);

                      changed = true;
                  }
                  else
                  {
                      bool willSetGroup = true; 
                      // This uses level 7, which is passed as a fixed literal. A new group is
                      // skipped when one of the returned groups already covers [startIndex,
                      // startIndex + count - 1]. The scan stops at the first group starting after
                      // the new range, so the returned groups are assumed to be ordered by Start.
                      RangeGroupInfo[] infos = GetRangeGroupInfo(7, isRowGroup);
                      for (int i = 0; i < infos.Length && willSetGroup; i++)
                      {
                          RangeGroupInfo info = infos[i];
                          
                          //already exists
                          if (info.Start <= startIndex && startIndex + count - 1 <= info.End)
                              willSetGroup = false;

                          if (info.Start > startIndex + count - 1)
                              break;
                      }

                      if (willSetGroup)
                      {
                          if (isRowGroup)
                              rowGroup.AddGroupRange(startIndex, startIndex + count - 1);
                          else
                              colGroup.AddGroupRange(startIndex, startIndex + count - 1);

                          // After the group is added, every group returned for level 8 is deleted.
                          // Level 8 is also a fixed literal.
                          RangeGroupInfo[] segments = GetRangeGroupInfo(8, isRowGroup);
                          foreach (RangeGroupInfo segment in segments)
                          {
                              if (isRowGroup)
                                  rowGroup.DeleteRange(segment.Start, segment.End);
                              else
                                  colGroup.DeleteRange(segment.Start, segment.End);
                          }

                          changed = true;
                      }
                  }

                  if (changed)
                      RaiseChanged(new RangeGroupModelEventArgs(startIndex, count, isRowGroup, RangeGroupModelEventType.Add));
                  ValidateGroupState(isRowGroup, startIndex, count, false);
              }
              internal void RaiseChanging(RangeGroupModelEventArgs e)
              {
                  if (this.ChangingHandler != null)
                      ChangingHandler(this, e);
              }
              internal void RaiseChanged(RangeGroupModelEventArgs e)
              {
                  if (this.ChangedHandler != null)
                      ChangedHandler(this, e);
              }
              /// <summary>
              /// Removes all row or column groups.
              /// </summary>
              /// <param name="isRowGroup">True to remove all rows, false for all columns.</param>
              public void ClearRangeGroup(bool isRowGroup)
              {
                  ClearRangeGroupInternal(isRowGroup);
              }
              /// <summary>
              /// Does nothing when there are no levels, so no Changing or Changed event is raised
              /// for an empty tree. The root is replaced rather than emptied. The Changed handlers
              /// are therefore moved from the old root to the new one so that expand notifications
              /// keep arriving.
              /// </summary>
              internal virtual void ClearRangeGroupInternal(bool isRowGroup)
              {
                  int groupLevel = GetGroupLevels(isRowGroup);
                  if (groupLevel > 0)
                  {

                      RaiseChanging(new RangeGroupModelEventArgs(isRowGroup, RangeGroupModelEventType.Clear));
                      UnRegisterGroupInfoEvent();

                      if (isRowGroup)
                      {
                          this.rowGroup = new RangeGroupInfo(0, int.MaxValue);
                          this.rowCollapsedIndexes.Clear();
                      }
                      else
                      {
                          this.colGroup = new RangeGroupInfo(0, int.MaxValue);
                          this.colCollapsedIndexes.Clear();
                      }
                      RegisterGroupInfoEvent();
                      RaiseChanged(new RangeGroupModelEventArgs(isRowGroup, RangeGroupModelEventType.Clear));
                  }
              }

              /// <summary>
              /// Removes a group at a specified index.
              /// </summary>
              /// <param name="startIndex">The start index of the group to remove.</param>
              /// <param name="count">
              /// An int value which represents the number of groups to remove. If there are n groups to
              /// remove, remove the group at the specified index and the next n-1 groups.
              /// If you remove a parent group, the levels are reevaluated.
              /// </param>
              /// <param name="isRowGroup">True to remove a group in the rows. False to remove a group in the columns.</param>
              public void RemoveGroup(int startIndex, int count, bool isRowGroup)
              {
                  if (startIndex < 0) throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidIndex5")) + startIndex);
                  if (count <= 0) throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidCount2")) + count);

                  RemoveGroupInternal(startIndex, count, isRowGroup);
              }

              internal virtual void RemoveGroupInternal(int startIndex, int count, bool isRowGroup)
              {
                  if (startIndex < 0) throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidIndex5")) + startIndex);
                  if (count < 0) throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidCount2")) + count);
                  RaiseChanging(new RangeGroupModelEventArgs(startIndex, count, isRowGroup, RangeGroupModelEventType.Remove));
                  if (isRowGroup)
                      rowGroup.DeleteRange(startIndex, startIndex + count - 1);
                  else
                      colGroup.DeleteRange(startIndex, startIndex + count - 1);
                  // Validation runs before ClearIndexes, because ClearIndexes reads the updated
                  // group states through IsVisible.
                  ValidateGroupState(isRowGroup, startIndex, count, false);
                  ClearIndexes(startIndex, count, isRowGroup);
                  RaiseChanged(new RangeGroupModelEventArgs(startIndex, count, isRowGroup, RangeGroupModelEventType.Remove));
              }
              /// <summary>
              /// Removes a collapsed index only when IsVisible reports that a Collapsed group still
              /// covers it. Despite the name, IsVisible returns true when the index lies in a
              /// Collapsed group or under a Collapsed ancestor.
              /// </summary>
              private void ClearIndexes(int startIndex, int count, bool isRowGroup)
              {
                  SortedList indexes = isRowGroup ? rowCollapsedIndexes : colCollapsedIndexes;
                  for (int i = startIndex; i < startIndex + count; i++)
                  {
                      bool visible = IsVisible(i, isRowGroup);
                      if (!visible && indexes.Contains(i))
                          indexes.Remove(i);
                  }               
              }

              private bool IsVisible(int index, bool isRowGroup)
              {
                  RangeGroupInfo rgi = isRowGroup ? rowGroup : colGroup;
                  // FindMatchedGroup returns null when the index lies outside the root range
                  // 0..int.MaxValue. A negative index would therefore fail here.
                  RangeGroupInfo matchedInfo = FindMatchedGroup(index, rgi);
                  if (matchedInfo.State == GroupState.Collapsed)
                      return true;
                  else
                  {
                      while (matchedInfo.Parent != null)
                      {
                          matchedInfo = matchedInfo.Parent;
                          if (matchedInfo.State == GroupState.Collapsed)
                              return true;
                      }
                  }
                  return false;
              }
              /// <summary>
              /// Returns the deepest group containing index, or null when current does not contain
              /// it. Sibling groups do not overlap, so the first child that matches is taken.
              /// </summary>
              private RangeGroupInfo FindMatchedGroup(int index, RangeGroupInfo current)
              {
                  RangeGroupInfo info = null;
                  if (current.Start <= index && current.End >= index)
                  {
                      info = current;

                      if (!info.IsLeaf())
                      {
                          foreach (RangeGroupInfo child in current.ChildGroups)
                          {
                              RangeGroupInfo matched = FindMatchedGroup(index, child);
                              if (matched != null) // only one will match index
                              {
                                  info = matched;
                                  break;
                              }
                          }
                      }
                  }
                  return info;
              }

              /// <summary>
              /// Returns a copy of the range group at the specified index.
              /// </summary>
              /// <param name="startIndex">The start index of the range group.</param>
              /// <param name="copyCount">The count to copy include resetting other settings.</param>
              /// <param name="isRowGroup">True, if obtaining the group at the specified index of the row group collection. False, if obtaining the group at the specified index of the column group collection.</param>
              /// <returns>The <see cref="FarPoint.Win.Spread.RangeGroupInfo"/> at the specified index under the specified collection.</returns>
              public RangeGroupInfo GetCopy(int startIndex, int copyCount, bool isRowGroup)
              {
                  return GetCopyInternal(startIndex, copyCount, isRowGroup);
              }

              /// <summary>
              /// Builds a new group covering startIndex..startIndex + copyCount - 1 from the
              /// current tree, for later use with PasteGroup. A copyCount of 0 gives an inverted
              /// range.
              /// </summary>
              internal virtual RangeGroupInfo GetCopyInternal(int startIndex, int copyCount, bool isRowGroup)
              {
                  if (!isRowGroup)
                      return this.colGroup.CreateChildGroup(new IndexRange(startIndex, startIndex + copyCount - 1));
                  return rowGroup.CreateChildGroup(new IndexRange(startIndex, startIndex + copyCount - 1));
              }

              /// <summary>
              /// Pastes the range group into the specified index.
              /// </summary>
              /// <param name="group">The range group to paste.</param>
              /// <param name="pasteIndex">The start index to paste the range group.</param>
              /// <param name="isRowGroup">True, if pasting the range group at the specified index of the row group collection. False, if pasting the range group at the specified index of the column group collection.</param>
              public void PasteGroup(RangeGroupInfo group, int pasteIndex, bool isRowGroup)
              {
                  PasteGroupInternal(group, pasteIndex, isRowGroup);
              }

              /// <summary>
              /// The bPasteOperation parameter is not read. Changed is raised only when updates are
              /// not suppressed, so a paste inside MoveInternal stays silent.
              /// </summary>
              internal virtual void PasteGroupInternal(RangeGroupInfo group, int pasteIndex, bool isRowGroup,bool bPasteOperation = false)
              {
                  if (isRowGroup)
                      rowGroup.PasteGroup(pasteIndex, group);
                  else
                      colGroup.PasteGroup(pasteIndex, group);

                    ValidateGroupState(isRowGroup, pasteIndex, group.Length, false);
                  
                  if (!this.SuppressUpdates)
                      RaiseChanged(new RangeGroupModelEventArgs(pasteIndex, group.Length, isRowGroup, RangeGroupModelEventType.Pasted));
              }

              /// <summary>
              /// Shifts the groups when rows or columns are deleted.
              /// </summary>
              /// <param name="startIndex">An int value which represents the index of the first row or column to remove;
              /// and the index from which the indicated range group indexes the shifting is to start.</param>
              /// <param name="removeCount">An int value which represents the number of rows or columns to remove.</param>
              /// <param name="isRowGroup">True to shift the groups for rows, false for columns.</param>
              public void RemoveIndexes(int startIndex, int removeCount, bool isRowGroup)
              {
                  if (startIndex < 0) throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidIndex5")) + startIndex);
                  if( removeCount < 0) throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidCount2")) + removeCount);

                  RemoveIndexesInternal(startIndex, removeCount, isRowGroup);
              }

              internal virtual void RemoveIndexesInternal(int startIndex, int removeCount, bool isRowGroup)
              {
                  if (startIndex < 0) throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidIndex5")) + startIndex);
                  if (removeCount < 0) throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidCount2")) + removeCount);

                  RangeGroupInfo group = isRowGroup ? this.rowGroup : this.colGroup;
                  RangeGroupInfo finalGroup = null;
                  if (!group.IsLeaf())
                      finalGroup = group.ChildGroups[group.ChildGroups.Count - 1] as RangeGroupInfo;
                  // Indexes are removed only if the last top-level group ends at or after
                  // startIndex. A deletion wholly after every group changes nothing and raises no
                  // event.
                  bool bIsRemovable = finalGroup != null && !(finalGroup.End < startIndex);
                  if (bIsRemovable)
                  {
                      // The ranges are resized first, the removed indexes are then dropped from
                      // the collapsed list by expanding them, and only after that are the
                      // remaining keys shifted down. Shifting first would move keys from the
                      // removed block into live positions.
                      group.ResizeRange(startIndex, removeCount);

                      SuppressUpdates = true;
                      try
                      {
                          ((IRangeGroupModel)this).Expands(startIndex, removeCount, isRowGroup, true);
                      }
                      finally
                      {
                          SuppressUpdates = false;
                      }

                      ShiftCollapsedIndexes(startIndex, removeCount, isRowGroup, true);
                      ValidateGroupState(isRowGroup, startIndex, removeCount, false);
                      RangeGroupModelEventArgs removeEventArgs = new RangeGroupModelEventArgs(startIndex, removeCount, isRowGroup, RangeGroupModelEventType.Remove);
                      removeEventArgs.isDirty = true;
                      RaiseChanged(removeEventArgs);
                  }
              }
              /// <summary>
              /// Updates the range group model to recognize that rows or columns have been inserted.
              /// </summary>
              /// <param name="startIndex">The index of the first column or row inserted.</param>
              /// <param name="addCount">The number of rows or columns inserted.</param>
              /// <param name="isRowGroup">Indicates whether range groups are being updated for rows (true), or columns(false).</param>
              public void AddIndexes(int startIndex, int addCount, bool isRowGroup)
              {
                  if (startIndex < 0) throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidIndex5")) + startIndex);
                  if (addCount < 0) throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidCount2")) + addCount);

                  AddIndexesInternal(startIndex, addCount, isRowGroup);
              }
              
              internal virtual void AddIndexesInternal(int startIndex, int addCount, bool isRowGroup)
              {
                  if (startIndex < 0) throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidIndex5")) + startIndex);
                  if (addCount < 0) throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidCount2")) + addCount);

                  RangeGroupInfo group = isRowGroup ? this.rowGroup : this.colGroup;

                  RangeGroupInfo finalGroup = null;
                  if (!group.IsLeaf())
                      finalGroup = group.ChildGroups[group.ChildGroups.Count - 1] as RangeGroupInfo;

                  // Insertion at startIndex touches groups only when the last top-level group
                  // reaches startIndex - 1 or later. Inserting directly after a group therefore
                  // still extends it.
                  bool bIsAddable = finalGroup != null &&  !(finalGroup.End < startIndex - 1);

                  if (bIsAddable)
                  {
                      group.ExtendEnds(startIndex, addCount);

                      // The collapsed keys are shifted after the group ends have been extended, so
                      // the keys follow the inserted block.
                      ShiftCollapsedIndexes(startIndex, addCount, isRowGroup, false);

                      ValidateGroupState(isRowGroup, startIndex, addCount, false);
                      RangeGroupModelEventArgs addEventArgs = new RangeGroupModelEventArgs(startIndex, addCount, isRowGroup, RangeGroupModelEventType.Add);
                      addEventArgs.isDirty = true;
                      RaiseChanged(addEventArgs);
                  }
              }
              
              /// <summary>
              /// Moves the range group indexes when rows or columns are moved.
              /// </summary>
              /// <param name="fromIndex">An int value which represents the index from which to move.</param>
              /// <param name="toIndex">An int value which represents the index to which rows or columns are to be moved.</param>
              /// <param name="moveCount">An int value which represents the number of rows or columns being moved.</param>
              /// <param name="isRowGroup">True indicates the range group indexes of the rows are to be changed.
              /// False indicates the range group indexes of the columns are to be changed.</param>
              public void Move(int fromIndex, int toIndex, int moveCount, bool isRowGroup)
              {
                  if (fromIndex < 0 || toIndex < 0) throw new System.ArgumentOutOfRangeException();
                  if( moveCount < 0) throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidCount2")) + moveCount);

                  MoveInternal(fromIndex, toIndex, moveCount, isRowGroup);
              }

              internal virtual void MoveInternal(int fromIndex, int toIndex, int moveCount, bool isRowGroup)
              {
                  if (fromIndex < 0) throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidIndex5")) + fromIndex);
                  if (toIndex < 0) throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidIndex5")) + toIndex);
                  if (moveCount < 0) throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidIndex5")) + moveCount);

                  // The collapsed offsets in the moved block are captured before the block is
                  // split out and its indexes are expanded. They are reapplied at toIndex after
                  // the paste.
                  int[] indexes = GetCollapsedIndexes(fromIndex, moveCount,isRowGroup);
                  RangeGroupInfo group = isRowGroup ? this.rowGroup : this.colGroup;
                  RangeGroupInfo info = group.SplitGroup(fromIndex, fromIndex + moveCount - 1);
                  SuppressUpdates = true;
                  try
                  {
                      bool saveForceExpanding = _bForceExpanding;
                      try
                      {
                          // _bForceExpanding is set around both Expands calls and restored in
                          // finally, even when an exception is thrown. It is not read in this
                          // class.
                          _bForceExpanding = true;
                          ((IRangeGroupModel)this).Expands(fromIndex, moveCount, isRowGroup, true);
                          ((IRangeGroupModel)this).Expands(toIndex, moveCount, isRowGroup, true);
                      }
                      finally {_bForceExpanding = saveForceExpanding;}
                      PasteGroup(info, toIndex, isRowGroup);
                      ExpandCollapsedIndexes(toIndex, isRowGroup, indexes);
                  }
                  finally
                  {
                      SuppressUpdates = false;
                  }
                  // Validation covers the span between the two start positions. For example, a
                  // move from 10 to 4 validates 4..9, widened by one on the left in
                  // ValidateGroupStateInternal.
                  ValidateGroupState(isRowGroup, Math.Min(fromIndex,toIndex), Math.Abs(fromIndex-toIndex), false);
                  RaiseChanged(new RangeMoveEventArgs(fromIndex, toIndex, moveCount, isRowGroup));
              }
              /// <summary>
              /// Sets the expansion state of the level of the end index.
              /// </summary>
              /// <param name="level">An int value indicating the level of range group to be expanded or collapsed.</param>
              /// <param name="endIndex">An int value that indicates the ending index of the range group.</param>
              /// <param name="isRowGroup">True for row groups, false for column groups.</param>
              /// <param name="expand">True to expand the range group, false to collapse it.</param>
              public void ExpandGroup(int level, int endIndex, bool isRowGroup, bool expand)
              {
                  ExpandGroupInternal(level, endIndex, isRowGroup, expand);
              }

              /// <summary>
              /// Throws when no group at this level ends at endIndex. A request to set a group to
              /// the state it already has raises no event.
              /// </summary>
              internal virtual void ExpandGroupInternal(int level, int endIndex, bool isRowGroup, bool expand)
              {
                  RangeGroupInfo group = isRowGroup ? this.rowGroup : this.colGroup;
                  RangeGroupInfo target = group.FindGroupEndingAt(level, endIndex);

                  if (target == null)
                      throw new Exception(SpreadResources.Strings.GetString("RalraNo.InputGroupNotExist"));

                  bool unnecessary = expand && (target.State == GroupState.Expanded);
                  bool unnecessaryCollapsed = !expand && (target.State == GroupState.Collapsed);

                  if (!(unnecessary || unnecessaryCollapsed))
                  {
                      ArrayList infos = new ArrayList();
                      if (expand)
                      {
                          // Expanding a nested group also opens each Collapsed or PartCollapsed
                          // ancestor below the root. This loop stops before the root, which has no
                          // parent.
                          RangeGroupInfo parent = target;
                          while (parent.Parent != null)
                          {
                              if (parent.State == GroupState.Collapsed || parent.State == GroupState.PartCollapsed)
                                  infos.Add(parent);
                              parent = parent.Parent;
                          }
                      }
                      else
                          infos.Add(target);

                      // The last entry is the outermost group, so its range covers every group in
                      // the list and a single snapshot is enough. States are then set from
                      // outermost to innermost.
                      int rangeStart = ((RangeGroupInfo)infos[infos.Count-1]).Start;
                      int rangeEnd = ((RangeGroupInfo)infos[infos.Count-1]).End;
                      ArrayList state = GetIndexStates(rangeStart, rangeEnd, isRowGroup);

                      for (int i = infos.Count - 1; i >= 0; i--)
                      {
                          ((RangeGroupInfo)infos[i]).SetState(expand ? GroupState.Expanded : GroupState.Collapsed, true);
                      }

                      ArrayList indexes = GetIndexChanged(rangeStart, rangeEnd, isRowGroup, state);
                      RaiseChanged(new RangeGroupModelEventArgs(infos, expand, isRowGroup, (int[])indexes.ToArray(typeof(int)), RangeGroupModelEventType.Expand));
                  }

              }
              private ArrayList GetIndexStates(int start, int end, bool isRowGroup)
              {
                  ArrayList ret = new ArrayList();
                  for (int index = start; index <= end; index++)
                      ret.Add(isRowGroup ? rowCollapsedIndexes.Contains(index) : colCollapsedIndexes.Contains(index));
                  return ret;
              }
              private ArrayList GetIndexChanged(int start, int end, bool isRowGroup, ArrayList states)
              {
                  ArrayList ret = new ArrayList();
                  for (int index = start; index <= end; index++)
                  {
                      // states must hold one entry for each index from start to end, as produced
                      // by GetIndexStates over the same range.
                      bool old = (bool)states[index - start];
                      bool n = isRowGroup ? rowCollapsedIndexes.Contains(index) : colCollapsedIndexes.Contains(index);
                      if (old != n) ret.Add(index);
                  }
                  return ret;
              }
              private bool SegmentListAllContainIt(int startIndex, int count, bool isRowGroup)
              {
                  return isRowGroup ? this.rowGroup.IsPositionGrouped(startIndex, startIndex + count - 1) : this.colGroup.IsPositionGrouped(startIndex, startIndex + count - 1);
              }

              /// <summary>
              /// Returns a copy of the group specified by the level from the specified range group collection.
              /// </summary>
              /// <param name="level">The level that defines the range group to return.</param>
              /// <param name="isRowGroup">True, if obtaining the group from the row group collection. False, if obtaining the group from the column group collection.</param>
              /// <returns>If the level is less than 1, null is returned.
              /// Otherwise an array of the <see cref="FarPoint.Win.Spread.RangeGroupInfo"/> objects within the level is returned.
              /// </returns>
              /// <remarks>
              /// The <b>GetRangeGroupInfo</b> method is used to retrieve all of the groups that are within the
              /// given range group level. A level is a magnitude of all groups in the collection. An index indicates
              /// a group in the level and collection.
              /// <para>
              /// As changes are made to range groups, such as factoring and reevaluation, the indexes change.
              /// This behavior makes this method especially important to use. Once you use this
              /// method to retrieve the information you need, use the indexes obtained with this
              /// method to implement customized behavior and information.
              /// </para>
              /// </remarks>
              public RangeGroupInfo[] GetRangeGroupInfo(int level, bool isRowGroup)
              {
                  return GetRangeGroupInfoInternal(level, isRowGroup);
              }

              internal virtual RangeGroupInfo[] GetRangeGroupInfoInternal(int level, bool isRowGroup)
              {
                  if (level < 1) return null;
                  RangeGroupInfo group = (isRowGroup ? rowGroup : this.colGroup);
                  // The tree is cloned, so the public API hands out groups that cannot change the
                  // model. GetRangeGroupDirectInfo returns the live groups instead.
                  RangeGroupInfo result = (RangeGroupInfo)group.Clone();
                  return result.GetGroupsAtLayer(level);
              }

              RangeGroupInfo[] IRangeGroupModel3.GetRangeGroupDirectInfo(int level, bool isRowGroup)
              {
                  if (level < 1) return null;
                  RangeGroupInfo group = (isRowGroup ? rowGroup : this.colGroup);
                  return group.GetGroupsAtLayer(level);
              }
        
              /// <summary>
              /// Retrieves the number of levels of range groups for either the rows or columns.
              /// </summary>
              /// <param name="isRowGroup">True, if obtaining the number of levels for rows. False, if obtaining the number of levels for columns.</param>
              /// <returns>The number of range group levels.</returns>
              public int GetGroupLevels(bool isRowGroup)
              {
                  return GetGroupLevelsInternal(isRowGroup);
              }

              internal virtual int GetGroupLevelsInternal(bool isRowGroup)
              {
                  RangeGroupInfo group = isRowGroup ? rowGroup : this.colGroup;
                  return group.LayerCount;
              }

              /// <summary>
              /// Occurs when a range group changes.
              /// </summary>
              public event RangeGroupModelEventHandler Changed
              {
                  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                  add
                  {
                      ChangedHandler += value;
                  }
                  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                  remove
                  {
                      ChangedHandler -= value;
                  }
              }
        
              /// <summary>
              /// Occurs when a range group is about to changed.
              /// <remarks>
              /// <para>Custom controls can be created using this API. Use Changed event
              ///to update UIs.
              ///</para>
              ///</remarks>
              /// </summary>
              public event RangeGroupModelEventHandler Changing
              {
                  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                  add
                  {
                      ChangingHandler += value;
                  }
                  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                  remove
                  {
                      ChangingHandler -= value;
                  }
              }

              public void GetObjectData(SerializationInfo info, StreamingContext context)
              {
                  GetObjectDataInternal(info, context);
              }

              internal virtual void GetObjectDataInternal(SerializationInfo info, StreamingContext context)
              {
                  info.AddValue(COLUMNGROUP_SERIALIZATIONSTRING, colGroup);
                  info.AddValue(ROWGROUP_SERIALIZATIONSTRING, rowGroup);

                  info.AddValue(RowCollapsedIndexes, rowCollapsedIndexes);
                  info.AddValue(ColumnCollapsedIndexes, colCollapsedIndexes);

                  info.AddValue("summaryBelow", _summaryBelow);
                  info.AddValue("summaryRight", _summaryRight);
              }

              public bool Serialize(System.Xml.XmlTextWriter w)
              {
                  return SerializeInternal(w);
              }

              /// <summary>
              /// Columns are written first and rows last. DeserializeInternal stops at the RowGroup
              /// end element, so anything written after it would never be read.
              /// </summary>
              internal virtual bool SerializeInternal(System.Xml.XmlTextWriter w)
              {
                  w.WriteStartElement(COLUMNGROUP_SERIALIZATIONSTRING);
                  foreach (RangeGroupInfo branch in colGroup.ChildGroups)
                  {
                      branch.Serialize(w);
                  }
                  w.WriteEndElement();

                  Serializer.SerializeObject(this.colCollapsedIndexes, "collapsedColumns", w);
                  Serializer.SerializeObject(this.rowCollapsedIndexes, "collapsedRows", w);
                  
                  w.WriteElementString("summaryBelow", _summaryBelow.ToString(System.Globalization.CultureInfo.InvariantCulture));
                  w.WriteElementString("summaryRight", _summaryRight.ToString(System.Globalization.CultureInfo.InvariantCulture));
                  
                  w.WriteStartElement(ROWGROUP_SERIALIZATIONSTRING);
                  foreach (RangeGroupInfo branch in rowGroup.ChildGroups)
                  {
                      branch.Serialize(w);
                  }
                  w.WriteEndElement();

                  return true;
              }
        
              public bool Deserialize(System.Xml.XmlNodeReader r)
              {
                  return DeserializeInternal(r);
              }

              /// <summary>
              /// This is a forward-only loop. The group and SortedList readers leave the reader on
              /// the next node, so bRead is false and the next Read is skipped. The summary flags
              /// mark which element the following text node belongs to. Any exception while
              /// handling an element returns false; otherwise the result is true.
              /// </summary>
              internal virtual bool DeserializeInternal(System.Xml.XmlNodeReader r)
              {
                  bool bRead = true;
                  bool result = true;
                  bool summaryBelow = false;
                  bool summaryRight = false;
                  while (result)
                  {
                      if (bRead)
                      {
                          if (!r.Read()) break;
                      }
                      else bRead = true;

                      switch (r.NodeType)
                      {
                          case System.Xml.XmlNodeType.Element:
                              try
                              {
                                  // An empty group element is skipped, so the existing root, and
                                  // the handlers attached to it, stay in place.
                                  if (r.Name.Equals(COLUMNGROUP_SERIALIZATIONSTRING) && !r.IsEmptyElement)
                                  {
                                      colGroup.Deserialize(r);
                                      bRead = false;
                                  }
                                  else if (r.Name.Equals(ROWGROUP_SERIALIZATIONSTRING) && !r.IsEmptyElement)
                                  {
                                      rowGroup.Deserialize(r);
                                      bRead = false;
                                  }
                                  else if (r.Name.Equals("collapsedColumns"))
                                  {
                                      // The collapsed lists are replaced. If the reader returns
                                      // something other than a SortedList, the field becomes null.
                                      colCollapsedIndexes = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(SortedList)) as SortedList;
                                      bRead = false;
                                  }
                                  else if (r.Name.Equals("collapsedRows"))
                                  {
                                      rowCollapsedIndexes = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(SortedList)) as SortedList;
                                      bRead = false;
                                  }
                                  else if (r.Name.Equals("summaryBelow"))
                                  {
                                      summaryBelow = true;
                                  }
                                  else if (r.Name.Equals("summaryRight"))
                                  {
                                      summaryRight = true;
                                  }

                              }
                              catch { return false; }
                              break;
                          case System.Xml.XmlNodeType.Text:
                              if (summaryBelow)
                              {
                                  _summaryBelow = System.Xml.XmlConvert.ToBoolean(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                              }
                              else if (summaryRight)
                              {
                                  _summaryRight = System.Xml.XmlConvert.ToBoolean(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                              }
                              break;
                          case System.Xml.XmlNodeType.EndElement:
                              if (r.Name.Equals(ROWGROUP_SERIALIZATIONSTRING))
                              {
                                  result = false;
                              }
                              else if (summaryBelow && r.Name.Equals("summaryBelow"))
                              {
                                  summaryBelow = false;
                              }
                              else if (summaryRight && r.Name.Equals("summaryRight"))
                              {
                                  summaryRight = false;
                              }
                              break;
                      }
                  }
                  return true;
              }


              /// <summary>
              /// Find the range group information by level and end.
              /// </summary>
              /// <param name="level">An int value indicating the level of the range groups being checked.</param>
              /// <param name="end">The end index of the range group.</param>
              /// <param name="isRowGroup">True for row groups, false for column groups.</param>
              /// <returns>
              /// The matching <see cref="FarPoint.Win.Spread.RangeGroupInfo"/>, or null if there is none.
              /// </returns>
              public RangeGroupInfo FindGroup(int level, int end, bool isRowGroup)
              {
                  return FindGroupInternal(level, end, isRowGroup);
              }

              internal virtual RangeGroupInfo FindGroupInternal(int level, int end, bool isRowGroup)
              {
                  RangeGroupInfo group = (isRowGroup ? rowGroup : this.colGroup);
                  return group.FindGroupEndingAt(level, end);
              }

              /// <summary>
              /// find the range group information by level and index.
              /// </summary>
              /// <param name="level">An int value indicating the level of the range groups being checked.</param>
              /// <param name="index">An index within the range group.</param>
              /// <param name="isRowGroup">True for row groups, false for column groups.</param>
              /// <returns>
              /// The matching <see cref="FarPoint.Win.Spread.RangeGroupInfo"/>, or null if there is none.
              /// </returns>
              public RangeGroupInfo FindGroupByIndex(int level, int index, bool isRowGroup)
              {
                  return FindGroupByIndexInternal(level, index, isRowGroup);
              }

              internal virtual RangeGroupInfo FindGroupByIndexInternal(int level, int index, bool isRowGroup)
              {
                  RangeGroupInfo group = (isRowGroup ? rowGroup : this.colGroup);
                  return group.FindGroupAt(level, index);
              }

              /// <summary>
              /// Gets the outline level of a particular worksheet [row / column]
              /// </summary>
              /// <param name="isRowGroup">True for rows, false for columns.</param>
              /// <param name="index">Index of row or column</param>
              /// <returns>Outline level of particular index</returns>
              public byte GetOutLineLevel(bool isRowGroup, int index)
              {
                  return GetOutLineLevelInternal(isRowGroup, index);
              }

              /// <summary>
              /// Counts how many nested groups contain index, starting with the top-level groups.
              /// It returns 0 when the index is outside all groups. Children are assumed to be
              /// sorted by Start, so the scan can stop early.
              /// </summary>
              internal virtual byte GetOutLineLevelInternal(bool isRowGroup, int index)
              {
                  byte level = 0;
                  RangeGroupInfo[] infos = GetRangeGroupInfo(1, isRowGroup);
                  if (infos != null)
                  {
                      RangeGroupInfo currentGroup = null;
                      for (int i = 0; i < infos.Length && currentGroup == null; i++)
                      {
                          if (infos[i].LineSegment.Contains(index)) currentGroup = infos[i];
                      }
                      while (currentGroup != null)
                      {
                          level++;
                          RangeGroupInfo parentGroup = currentGroup;
                          currentGroup = null;
                          foreach (RangeGroupInfo childgroup in parentGroup.ChildGroups)
                          {
                              if (childgroup.LineSegment.Contains(index))
                              {
                                  currentGroup = childgroup;
                                  break;
                              }
                              if (childgroup.Start > index) break;
                          }
                      }
                  }
                  return level;
              }

                bool IRangeGroupSummary.SummaryBelow
                {
                    get
                    {
                        return _summaryBelow;
                    }
                    set
                    {
                        if (_summaryBelow != value)
                        {
                            _summaryBelow = value;
                            
                            // When the summary side changes, the summary line of every row group
                            // moves. The whole tree is therefore revalidated and the collapsed
                            // indexes are updated.
                            ValidateGroupStateInternal(rowGroup, rowGroup.LineSegment.Start, rowGroup.LineSegment.End, true, true);
                        }
                    }
                }

                bool IRangeGroupSummary.SummaryRight
                {
                    get
                    {
                        return _summaryRight;

                    }
                    set
                    {
                        if (_summaryRight != value)
                        {
                            _summaryRight = value;
                            ValidateGroupStateInternal(colGroup, colGroup.LineSegment.Start, colGroup.LineSegment.End, false, true);
                        }
                    }
                }

                bool IRangeGroupSummary.IsSummaryDefault(bool isRowGroup)
                {
                    return isRowGroup ? _summaryBelow : _summaryRight;
                }

                /// <summary>
                /// Appends the other model's handlers to this model's handlers rather than
                /// replacing them.
                /// </summary>
                internal void CopyEventHandlersFrom(DefaultRangeGroupModel model)
                {
                    this.ChangedHandler += model.ChangedHandler;
                    this.ChangingHandler += model.ChangingHandler;   
                }
    }
}
