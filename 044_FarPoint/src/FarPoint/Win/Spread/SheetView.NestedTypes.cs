/*
 * Holds the helper types nested in SheetView: DocumentModels methods that map model indices to
 * view indices, a saved set of per-column auto-sort settings, exceptions for multi-column and
 * multi-row moves that only partly succeed, and fixed fallback style and axis models. The index
 * methods keep two parallel owner arrays: columnAxisState and rowAxisState map a model index to
 * its view index, and columnLayout and rowLayout map the other way. Any index that maps to itself
 * is stored as null in both arrays. The header, corner and footer style parents each start from
 * DefaultStyleParent and then compose a skin style on top. The axis parents report int.MaxValue
 * entries, a constant size for each entry, and IsEmpty true.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Xml;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Represents an area of a spreadsheet.
    /// </summary>
    public partial class SheetView
        : System.ComponentModel.Component, ISerializeSupport, FarPoint.Win.Spread.ISerializeSettings, FarPoint.Win.Spread.ISerializeStyles, FarPoint.Win.Spread.ISerializeData,
        FarPoint.Win.Spread.ISerializePresentation2, FarPoint.Win.Spread.ISerializePresentation, ISerializable, IDeserializationCallback, ISupportInitialize,
        FarPoint.Win.Spread.IFilterSupport, FarPoint.Win.Spread.ISerializeDrawing, ICloneable, FarPoint.Win.Spread.IRangeGroupSupport, System.IDisposable,
        FarPoint.Win.Spread.ISerializeSupport3, FarPoint.Win.Spread.ISerializeStyles2, IImportState, ICustomTypeDescriptor
    {

        public sealed partial class DocumentModels : ISerializable, ISerializeSupport
        {
            /// <summary>
            /// It maps view column index to model column index.
            /// </summary>
            /// <param name="modelColumnIndex"></param>
            /// <param name="value"></param>
            public void SetViewColumnIndex(int modelColumnIndex, int value)
            {
                // The model index must lie in 0..ColumnCount-1, and the message quotes
                // ColumnCount-1 as the upper bound. For example, with 5 columns an index of 5
                // throws and the message names 4.
                if (modelColumnIndex < 0 || modelColumnIndex >= owner.ColumnCount)
                {
                    throw (new System.IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidModelColumnIndex"), modelColumnIndex.ToString(), (owner.ColumnCount - 1).ToString())));
                }

                // The view index has the same range as the model index, because the mapping only
                // reorders existing columns.
                if (value < 0 || value >= owner.ColumnCount)
                {
                    throw (new System.IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidValue2"), value.ToString(), (owner.ColumnCount - 1).ToString())));
                }

                // An identity mapping is stored as null in both arrays, so a reset entry looks the
                // same as one that was never set.
                if (value == modelColumnIndex)
                {
                    owner.columnAxisState[modelColumnIndex] = null;
                    owner.columnLayout[value] = null;
                }
                else
                {
                    // Both directions are written together, for example SetViewColumnIndex(2, 0)
                    // stores columnAxisState[2]=0 and columnLayout[0]=2. The entry that previously
                    // pointed at view 0 or at model 2 is left as it was, so the caller must set
                    // every column a move affects to keep the two arrays matching.
                    owner.columnAxisState[modelColumnIndex] = value;
                    owner.columnLayout[value] = modelColumnIndex;
                }

                // The views are redrawn after every single call, so setting many indices redraws
                // once per index.
                RefreshSpreadViews();
            }

            /// <summary>
            /// It maps view row index to model row index.
            /// </summary>
            /// <param name="modelRowIndex"></param>
            /// <param name="value"></param>
            public void SetViewRowIndex(int modelRowIndex, int value)
            {
                // The row counterpart of SetViewColumnIndex has the same 0..RowCount-1 bounds for
                // both arguments and the same null-for-identity rule.
                if (modelRowIndex < 0 || modelRowIndex >= owner.RowCount)
                {
                    throw (new System.IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidModelRowIndex"), modelRowIndex.ToString(), (owner.RowCount - 1).ToString())));
                }

                if (value < 0 || value >= owner.RowCount)
                {
                    throw (new System.IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidValue2"), value.ToString(), (owner.RowCount - 1).ToString())));
                }

                if (value == modelRowIndex)
                {
                    owner.rowAxisState[modelRowIndex] = null;
                    owner.rowLayout[value] = null;
                }
                else
                {
                    // rowAxisState is keyed by model row and rowLayout by view row, for example
                    // (5, 1) stores rowAxisState[5]=1 and rowLayout[1]=5.
                    owner.rowAxisState[modelRowIndex] = value;
                    owner.rowLayout[value] = modelRowIndex;
                }
                RefreshSpreadViews();
            }

            /// <summary>
            /// Reset view column indexes
            /// </summary>
            public void ResetViewColumnIndexes()
            {
                // Only columnLayout is null-checked; columnAxisState is cleared together with it,
                // and the views refresh only when a layout existed.
                if (owner.columnLayout != null)
                {
                    owner.columnLayout.Clear();
                    owner.columnAxisState.Clear();
                    RefreshSpreadViews();
                }
            }

            /// <summary>
            /// Reset view row indexes
            /// </summary>
            public void ResetViewRowIndexes()
            {
                // Clearing both row arrays returns every row to its model position before any
                // filter is applied again.
                if (owner.rowLayout != null)
                {
                    owner.rowLayout.Clear();
                    owner.rowAxisState.Clear();
                    RefreshSpreadViews();
                }
                // This runs even when rowLayout was null. Each filtered column that still has a
                // non-empty filter string is passed to AutoFilterColumn again, so the filtered
                // rows are worked out afresh after the reset.
                if (owner.RowFilter != null)
                {
                    int[] cols = owner.RowFilter.GetFilteredColumnIndexes();
                    foreach (int col in cols)
                    {
                        string filter = owner.RowFilter.GetColumnFilterBy(col);
                        if (filter != null && filter.Length > 0)
                            owner.AutoFilterColumn(col, filter, 0);
                    }
                }
            }

            /// <summary>
            /// Returns true if any view indexes for columns is set
            /// </summary>
            /// <returns></returns>
            public bool IsAnyColumnViewIndexSet()
            {
                // This is false when the layout array was never created, and otherwise depends on
                // the array's UsedLength being above zero.
                return owner.columnLayout != null && owner.columnLayout.UsedLength > 0;
            }

            /// <summary>
            /// Returns true if any view indexes for rows is set
            /// </summary>
            /// <returns></returns>
            public bool IsAnyRowViewIndexSet()
            {
                // This is the row form of the same test on rowLayout.
                return owner.rowLayout != null && owner.rowLayout.UsedLength > 0;
            }

            /// <summary>
            /// Converts columnAxisState to object[] and replaces each null slot with its own index,
            /// so every model column gets an explicit view index. For example, {2, null, 0} becomes
            /// {2, 1, 0}. If the conversion yields null, null is returned.
            /// </summary>
            internal object[] GetColumnViewIndexArray()
            {
                object[] arr = (object[])owner.columnAxisState;
                if (arr != null)
                {
                    for (int i = 0; i < arr.Length; i++)
                    {
                        if (arr[i] == null)
                            arr[i] = i;
                    }
                }
                return arr;
            }
            /// <summary>
            /// Fills rowAxisState the same way, for example {null, 3, null, 1} becomes {0, 3, 2,
            /// 1}.
            /// </summary>
            internal object[] GetRowViewIndexArray()
            {
                object[] arr = (object[])owner.rowAxisState;
                if (arr != null)
                {
                    for (int i = 0; i < arr.Length; i++)
                    {
                        if (arr[i] == null)
                            arr[i] = i;
                    }
                }
                return arr;
            }
            /// <summary>
            /// This is the reverse of GetColumnViewIndexArray. The array becomes the new
            /// columnAxisState and columnLayout is rebuilt from it. For {2, 1, 0}: i=0 sets
            /// columnLayout[2]=0; i=1 maps to itself, so both entries become null; i=2 sets
            /// columnLayout[0]=2.
            /// </summary>
            internal void LoadColumnViewIndexes(object[] a)
            {
                owner.columnAxisState = (SparseArray2)a;
                owner.columnLayout.Clear();
                for (int i = 0; i < a.Length; i++)
                {
                    // Entries that are not int, such as null, add nothing to columnLayout.
                    if (a[i] is int)
                    {
                        int n = (int)a[i];
                        if (n == i)
                        {
                            owner.columnLayout[i] = owner.columnAxisState[i] = null;
                        }
                        else
                        {
                            owner.columnLayout[n] = i;
                        }
                    }
                }
                // A change at (-1, -1) is raised once after the whole array is loaded.
                owner.FireCellChanged(-1, -1);
            }
            /// <summary>
            /// This is the row counterpart of LoadColumnViewIndexes: rowAxisState takes the array,
            /// rowLayout is rebuilt from its int entries, and identity entries become null in both.
            /// </summary>
            internal void LoadRowViewIndexes(object[] a)
            {
                owner.rowAxisState = (SparseArray2)a;
                owner.rowLayout.Clear();
                for (int i = 0; i < a.Length; i++)
                {
                    if (a[i] is int)
                    {
                        int n = (int)a[i];
                        if (n == i)
                        {
                            owner.rowLayout[i] = owner.rowAxisState[i] = null;
                        }
                        else
                        {
                            owner.rowLayout[n] = i;
                        }
                    }
                }
                // The change event is raised first, and the views are then refreshed for the new
                // row order.
                owner.FireCellChanged(-1, -1);
                RefreshSpreadViews();
            }
        }

        /// <summary>
        /// Represents the settings for AutoSortColumns in a sheetview.
        /// </summary>
        /// <remarks>
        /// You can save this object to a stream using the RalraNo.SaveAutoSortColumns() method, 
        /// then set this object to a SheetView's AutoSortColumns property to restore the settings.
        /// </remarks>
        [Serializable]
        [System.ComponentModel.TypeConverter(typeof(SerializeSupportConverter))]
        public class SaveAutoSortColumns : ISerializable, ISerializeSupport
        {
            /// <summary>
            /// Holds one AllowAutoSort value per column index. During XML serialization a missing
            /// or non-bool entry counts as false.
            /// </summary>
            internal SparseArray2 AllowAutoSortStore;
            /// <summary>
            /// Holds one ShowSortIndicator value per column index. During XML serialization a
            /// missing or non-bool entry counts as true.
            /// </summary>
            internal SparseArray2 ShowIndicatorStore;

            /// <summary>
            /// This version is written by GetObjectData. The deserialization constructor reads
            /// version 0 as BitArray data and any other value as SparseArray2 data.
            /// </summary>
            private const int SaveVersion = 1;

            /// <summary>
            /// Starts with empty stores, which Deserialize then lengthens as it reads column
            /// indices.
            /// </summary>
            internal SaveAutoSortColumns()
            {
                AllowAutoSortStore = new SparseArray2();
                ShowIndicatorStore = new SparseArray2();
            }

            /// <summary>
            /// Keeps the given arrays as they are, without converting them.
            /// </summary>
            internal SaveAutoSortColumns(SparseArray2 allowAutoSort, SparseArray2 showIndicator)
            {
                this.AllowAutoSortStore = allowAutoSort;
                this.ShowIndicatorStore = showIndicator;
            }

            /// <summary>
            /// Constructor.
            /// </summary>
            /// <param name="allowAutoSort">Corresponds to the Column.AllowAutoSort setting where the index corresponds to the column index.</param>
            /// <param name="showIndicator">Corresponds to the Column.ShowSortIndicator setting where the index corresponds to the column index.</param>
            public SaveAutoSortColumns(System.Collections.BitArray allowAutoSort, System.Collections.BitArray showIndicator)
            {
                // Each BitArray is turned into a bool[] and then into a SparseArray2 of the same
                // length. CopyTo is skipped for a zero-length array. A null argument leaves its
                // store unset.
                if (allowAutoSort != null)
                {
                    bool[] arr = new bool[allowAutoSort.Length];
                    if (allowAutoSort.Length > 0) allowAutoSort.CopyTo(arr, 0);
                    this.AllowAutoSortStore = new SparseArray2(allowAutoSort.Length, arr);
                }
                if (showIndicator != null)
                {
                    bool[] arr = new bool[showIndicator.Length];
                    if (showIndicator.Length > 0) showIndicator.CopyTo(arr, 0);
                    this.ShowIndicatorStore = new SparseArray2(showIndicator.Length, arr);
                }
            }

            /// <summary>
            /// Returns the translated BitArray.
            /// </summary>
            public System.Collections.BitArray AllowAutoSort
            {
                // Converts the store to object[] and uses Array.Copy to unbox its first Length
                // elements into a bool[], from which a new BitArray is built.
                get
                {
                    bool[] n = new bool[AllowAutoSortStore.Length];
                    Array.Copy((object[])AllowAutoSortStore, n, AllowAutoSortStore.Length);
                    return new System.Collections.BitArray(n);
                }
            }

            /// <summary>
            /// Returns the translated BitArray.
            /// </summary>
            public System.Collections.BitArray ShowIndicator
            {
                // Builds the BitArray from ShowIndicatorStore in the same way as AllowAutoSort.
                get
                {
                    bool[] n = new bool[ShowIndicatorStore.Length];
                    Array.Copy((object[])ShowIndicatorStore, n, ShowIndicatorStore.Length);
                    return new System.Collections.BitArray(n);
                }
            }

            /// <summary>
            /// ISerializable constructor used for deserializing the object.
            /// </summary>
            /// <param name="info">A SerializationInfo object.</param>
            /// <param name="context">A StreamingContext object.</param>
            protected SaveAutoSortColumns(SerializationInfo info, StreamingContext context)
            {
                // The version is read first because the two stream layouts store different types
                // under the same key names.
                int saveVersion = info.GetInt32("SaveAutoSortColumns_saveVersion");

                // Version 0 streams hold BitArrays, which are converted exactly as the public
                // constructor converts them.
                if (saveVersion == 0)
                {
                    BitArray tmp = (BitArray)info.GetValue("allowAutoSort", typeof(BitArray));
                    BitArray tmp2 = (BitArray)info.GetValue("showIndicator", typeof(BitArray));
                    if (tmp != null)
                    {
                        bool[] arr = new bool[tmp.Length];
                        if (tmp.Length > 0) tmp.CopyTo(arr, 0);
                        this.AllowAutoSortStore = new SparseArray2(tmp.Length, arr);
                    }
                    if (tmp2 != null)
                    {
                        bool[] arr = new bool[tmp2.Length];
                        if (tmp2.Length > 0) tmp2.CopyTo(arr, 0);
                        this.ShowIndicatorStore = new SparseArray2(tmp2.Length, arr);
                    }
                }
                else
                {
                    // Version 1 and later streams hold the SparseArray2 stores directly.
                    AllowAutoSortStore = (SparseArray2)info.GetValue("allowAutoSort", typeof(SparseArray2));
                    ShowIndicatorStore = (SparseArray2)info.GetValue("showIndicator", typeof(SparseArray2));
                }
            }

            /// <summary>
            /// ISerializable implementation.  Do not call.
            /// </summary>
            /// <param name="info">A SerializationInfo object.</param>
            /// <param name="context">A StreamingContext object.</param>
            [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true), SecurityPermission(SecurityAction.LinkDemand, SerializationFormatter = true)]
            public void GetObjectData(SerializationInfo info, StreamingContext context)
            {
                // The current version is always written, so a stream written here is read back
                // through the SparseArray2 branch.
                info.AddValue("SaveAutoSortColumns_saveVersion", SaveVersion);
                info.AddValue("allowAutoSort", AllowAutoSortStore);
                info.AddValue("showIndicator", ShowIndicatorStore);
            }


            // serialization related methods

            public bool Serialize(System.Xml.XmlTextWriter w)
            {
                // Writes a Column element only for columns whose values differ from the defaults
                // (allow false, show true). The loop walks both stores together, and each iterator
                // starts from the last index handled.
                int allowCount = AllowAutoSortStore.UsedLength;
                int showCount = ShowIndicatorStore.UsedLength;

                int iterator1;
                int iterator2;
                int i = -1;
                while (true)
                {
                    iterator1 = i;
                    iterator2 = i;
                    AllowAutoSortStore.SeekNextValue(ref iterator1);
                    ShowIndicatorStore.SeekNextValue(ref iterator2);
                    // When both stores have a next entry, the smaller index is taken, so each
                    // index is visited once in ascending order. For example, with allow entries at
                    // 3 and show entries at 1 and 3, i takes the values 1 and then 3.
                    if (iterator1 > -1 && iterator2 > -1)
                    {
                        i = Math.Min(iterator1, iterator2);
                    }
                    else if (iterator1 > -1)
                    {
                        i = iterator1;
                    }
                    else if (iterator2 > -1)
                    {
                        i = iterator2;
                    }
                    else
                    {
                        // The loop ends once neither store returns an index above -1.
                        break;
                    }

                    bool allow = false;  // this is the default
                    bool show = true;  // this is the default

                    // An index beyond a store's UsedLength keeps the default value for that store.
                    if (i < allowCount)
                    {
                        object o = AllowAutoSortStore[i];
                        if (o != null && o is bool) allow = (bool)o;
                    }

                    if (i < showCount)
                    {
                        object o = ShowIndicatorStore[i];
                        if (o != null && o is bool) show = (bool)o;
                    }

                    // A column that holds only default values is skipped, so a store of
                    // all-default values writes no elements.
                    if (allow == false && show == true) continue;

                    // if we made it this far we have a change we need to serialize
                    w.WriteStartElement("Column");
                    // Only values that differ from the defaults become attributes. For example,
                    // column 4 with allow true and show true is written as Column index="4"
                    // allowAutoSort="true".
                    w.WriteAttributeString("index", i.ToString());
                    if (allow) w.WriteAttributeString("allowAutoSort", "true");
                    if (show == false) w.WriteAttributeString("showSortIndicator", "false");
                    w.WriteEndElement();
                }
                return true;
            }

            /// <summary>
            /// An empty element means no columns were saved. Otherwise the loop reads until Read
            /// returns false and handles every Column element that has an index attribute.
            /// </summary>
            public bool Deserialize(System.Xml.XmlNodeReader r)
            {
                if (r.IsEmptyElement) return true;

                while (r.Read())
                {
                    if (r.NodeType == System.Xml.XmlNodeType.Element)
                    {
                        if (r.Name.Equals("Column") && r.MoveToAttribute("index"))
                        {
                            int index = XmlConvert.ToInt32(r.Value);
                            // Both stores are lengthened to index+1 when needed, so the writes
                            // below stay in range.
                            if (index >= AllowAutoSortStore.Length) AllowAutoSortStore.Length = index + 1;
                            if (index >= ShowIndicatorStore.Length) ShowIndicatorStore.Length = index + 1;

                            // A missing attribute restores the default false. The value is
                            // lowercased with the invariant culture before parsing, so "True" is
                            // read as true.
                            if (r.MoveToAttribute("allowAutoSort")) AllowAutoSortStore[index] = XmlConvert.ToBoolean(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                            else AllowAutoSortStore[index] = false;

                            // A missing showSortIndicator attribute restores the default true.
                            if (r.MoveToAttribute("showSortIndicator")) ShowIndicatorStore[index] = XmlConvert.ToBoolean(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                            else ShowIndicatorStore[index] = true;
                        }
                    }

                }

                return true;
            }
        }

        /// <summary>
        /// Be raised when trying to move multiple columns, but some exception occurs (include exceed limitation),
        /// but there are several columns moved successful.
        /// </summary>
        public class MultipleColumnMovingException : Exception
        {
            /// <summary>
            /// Counts the columns that were moved before the failure stored in InnerException.
            /// </summary>
            private int actualMovedColumnCount;

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="actualMovedColumnCount">Actual moved column number.</param>
            /// <param name="innerException"></param>
            public MultipleColumnMovingException(int actualMovedColumnCount, Exception innerException)
                : base("Exception when moving multiple columns", innerException)
            {
                this.actualMovedColumnCount = actualMovedColumnCount;
            }

            /// <summary>
            /// Get actual moved column number.
            /// </summary>
            public int ActualMovedColumnCount
            {
                get { return actualMovedColumnCount; }
            }
        }

        /// <summary>
        /// Be raised when trying to move multiple rows, but some exception occurs (include exceed limitation),
        /// but there are several rows moved successful.
        /// </summary>
        public class MultipleRowMovingException : Exception
        {
            /// <summary>
            /// Counts the rows that were moved before the failure stored in InnerException.
            /// </summary>
            private int actualMovedRowCount;

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="actualMovedRowCount">Actual moved row number.</param>
            /// <param name="innerException"></param>
            public MultipleRowMovingException(int actualMovedRowCount, Exception innerException)
                : base("Exception when moving multiple rows", innerException)
            {
                this.actualMovedRowCount = actualMovedRowCount;
            }

            /// <summary>
            /// Get actual moved row number.
            /// </summary>
            public int ActualMovedRowCount
            {
                get { return actualMovedRowCount; }
            }
        }

        [Serializable]
        private class DataAreaStyleModel : BaseSheetStyleModel, ISerializeSupport, IStyleIdHolder
        {
            /// <summary>
            /// int.MinValue means no style id has been resolved. UpdateStyleId sets the id and
            /// ClearStyleId returns it to this value.
            /// </summary>
            private int styleId = int.MinValue;

            #region IStyleIdHolder Members

            void IStyleIdHolder.UpdateStyleId(GrapeCity.Spreadsheet.Win.SpreadWorksheet worksheet)
            {
                // The id comes from looking up the worksheet's built-in style named
                // DataAreaDefaultName.
                styleId = worksheet.FindBuiltInStyleIdByName(SheetView.DataAreaDefaultName);
            }

            int IStyleIdHolder.StyleId
            {
                get { return styleId; }
            }

            void IStyleIdHolder.ClearStyleId()
            {
                styleId = int.MinValue;
            }

            #endregion

            #region ISheetStyleModel Members

            /// <summary>
            /// The row, column and area arguments are ignored, and every cell gets the
            /// DataAreaDefault style. A resultInfo passed in is reset and reused rather than
            /// replaced.
            /// </summary>
            public override StyleInfo GetCompositeInfo(int row, int column, int sheetArea, StyleInfo resultInfo)
            {
                if (resultInfo == null)
                {
                    resultInfo = new StyleInfo();
                }
                else
                {
                    resultInfo.Reset();
                }
                resultInfo.CopyFrom(DefaultStyleCollection.DataAreaDefault);
                return resultInfo;
            }

            #endregion

            #region ISerializeSupport Members

            /// <summary>
            /// This model keeps no XML state, so both methods just report success.
            /// </summary>
            public bool Serialize(System.Xml.XmlTextWriter w)
            {
                return true;
            }

            public bool Deserialize(System.Xml.XmlNodeReader r)
            {
                return true;
            }

            #endregion
        }

        [Serializable]
        private class ParentStyleModel : BaseSheetStyleModel, ISerializeSupport, FarPoint.Win.Spread.Model.IParentStyleModelSupport
        {

            /// <summary>
            /// When this parent is set, GetCompositeInfo hands the whole lookup to it.
            /// </summary>
            protected FarPoint.Win.Spread.Model.ISheetStyleModel parentModel; // for parent style

            #region ISheetStyleModel Members

            public bool Serialize(System.Xml.XmlTextWriter w)
            {
                return true;
            }

            public bool Deserialize(System.Xml.XmlNodeReader r)
            {
                return true;
            }

            public FarPoint.Win.Spread.Model.ISheetStyleModel Parent
            {
                get { return parentModel; }
                set { parentModel = value; }
            }

            /// <summary>
            /// With no parent the result is a new or reset StyleInfo, which is what the derived
            /// parents then compose their skin styles onto.
            /// </summary>
            public override StyleInfo GetCompositeInfo(int row, int column, int sheetArea, StyleInfo resultInfo)
            {
                if (parentModel != null)
                {
                    return parentModel.GetCompositeInfo(row, column, sheetArea, resultInfo);
                }
                else
                {
                    if (resultInfo == null)
                    {
                        resultInfo = new StyleInfo();
                    }
                    else
                    {
                        resultInfo.Reset();
                    }
                    return resultInfo;
                }
            }
            #endregion
        }

        [Serializable]
        private class SheetCornerStyleParent : ParentStyleModel
        {
            public SheetCornerStyleParent()
            {
                // Every corner lookup starts from DefaultStyleParent, so the skin style is
                // composed over an unlocked, otherwise reset style.
                parentModel = new DefaultStyleParent();
            }

            public override StyleInfo GetCompositeInfo(int row, int column, int sheetArea, StyleInfo resultInfo)
            {
                // The base call fills resultInfo from the parent chain, and the corner skin style
                // is composed on top of that result.
                resultInfo = base.GetCompositeInfo(row, column, sheetArea, resultInfo);
                resultInfo.Compose(DefaultStyleCollection.SkinCornerStyle);
                return resultInfo;
            }
        }

        [Serializable]
        private class ColumnHeaderStyleParent : ParentStyleModel
        {
            internal ColumnHeaderStyleParent()
            {
                parentModel = new DefaultStyleParent();
            }

            public override StyleInfo GetCompositeInfo(int row, int column, int sheetArea, StyleInfo resultInfo)
            {
                // The column-header skin style is composed over the unlocked default from
                // DefaultStyleParent.
                resultInfo = base.GetCompositeInfo(row, column, sheetArea, resultInfo);
                resultInfo.Compose(DefaultStyleCollection.SkinColumnHeaderStyle);
                return resultInfo;
            }
        }

        [Serializable]
        private class ColumnFooterStyleParent : ParentStyleModel
        {
            public ColumnFooterStyleParent()
            {
                parentModel = new DefaultStyleParent();
            }

            public override StyleInfo GetCompositeInfo(int row, int column, int sheetArea, StyleInfo resultInfo)
            {
                // The column-footer skin style is composed over the unlocked default from
                // DefaultStyleParent.
                resultInfo = base.GetCompositeInfo(row, column, sheetArea, resultInfo);
                resultInfo.Compose(DefaultStyleCollection.SkinColumnFooterStyle);
                return resultInfo;
            }
        }

        [Serializable]
        private class RowHeaderStyleParent : ParentStyleModel
        {
            public RowHeaderStyleParent()
            {
                parentModel = new DefaultStyleParent();
            }

            public override StyleInfo GetCompositeInfo(int row, int column, int sheetArea, StyleInfo resultInfo)
            {
                // The row-header skin style is composed over the unlocked default from
                // DefaultStyleParent.
                resultInfo = base.GetCompositeInfo(row, column, sheetArea, resultInfo);
                resultInfo.Compose(DefaultStyleCollection.SkinRowHeaderStyle);
                return resultInfo;
            }
        }

        [Serializable]
        internal class RowAxisParent : FarPoint.Win.Spread.Model.BaseSheetAxisModel, ISerializeSupport
        {
            /// <summary>
            /// GetSize returns this size for every row index.
            /// </summary>
            internal const int FixedSize = 20;

            /// <summary>
            /// int.MaxValue means any row index has a size from this parent.
            /// </summary>
            public override int Count
            {
                get { return int.MaxValue; }
            }

            public override int GetSize(int index)
            {
                return FixedSize;
            }

            /// <summary>
            /// Reports empty even though GetSize answers for every index.
            /// </summary>
            public override bool IsEmpty()
            {
                return true;
            }

            #region ISerializeSupport Members

            public bool Serialize(System.Xml.XmlTextWriter w)
            {
                return true;
            }

            public bool Deserialize(System.Xml.XmlNodeReader r)
            {
                return true;
            }

            #endregion
        }
        [Serializable]
        internal class ColumnAxisParent : FarPoint.Win.Spread.Model.BaseSheetAxisModel, ISerializeSupport
        {
            public override int Count
            {
                get { return int.MaxValue; }
            }

            public override int GetSize(int index)
            {
                // Every column index gets the same size of 60.
                return 60;
            }

            public override bool IsEmpty()
            {
                return true;
            }

            #region ISerializeSupport Members

            public bool Serialize(System.Xml.XmlTextWriter w)
            {
                return true;
            }

            public bool Deserialize(System.Xml.XmlNodeReader r)
            {
                return true;
            }

            #endregion
        }
        [Serializable]
        internal class ColumnHeaderRowAxisParent : FarPoint.Win.Spread.Model.BaseSheetAxisModel, ISerializeSupport
        {
            public override int Count
            {
                get { return int.MaxValue; }
            }

            public override int GetSize(int index)
            {
                // Returns -1 for every row, and GetResizable reports none of them as resizable.
                return -1;
            }
            public override bool GetResizable(int index)
            {
                return false;
            }
            public override bool IsEmpty()
            {
                return true;
            }

            #region ISerializeSupport Members

            public bool Serialize(System.Xml.XmlTextWriter w)
            {
                return true;
            }

            public bool Deserialize(System.Xml.XmlNodeReader r)
            {
                return true;
            }

            #endregion
        }
        [Serializable]
        internal class ColumnFooterRowAxisParent : FarPoint.Win.Spread.Model.BaseSheetAxisModel, ISerializeSupport
        {
            public override int Count
            {
                get { return int.MaxValue; }
            }

            public override int GetSize(int index)
            {
                // Returns -1 for every footer row, and GetResizable reports none as resizable.
                return -1;
            }

            public override bool GetResizable(int index)
            {
                return false;
            }
            public override bool IsEmpty()
            {
                return true;
            }

            #region ISerializeSupport Members

            public bool Serialize(System.Xml.XmlTextWriter w)
            {
                return true;
            }

            public bool Deserialize(System.Xml.XmlNodeReader r)
            {
                return true;
            }

            #endregion
        }
        [Serializable]
        internal class RowHeaderColumnAxisParent : FarPoint.Win.Spread.Model.BaseSheetAxisModel, ISerializeSupport
        {
            public override int Count
            {
                get { return int.MaxValue; }
            }

            public override int GetSize(int index)
            {
                // Returns -1 for every row-header column, and GetResizable reports none as
                // resizable.
                return -1;
            }

            public override bool GetResizable(int index)
            {
                return false;
            }
            public override bool IsEmpty()
            {
                return true;
            }
            #region ISerializeSupport Members

            public bool Serialize(System.Xml.XmlTextWriter w)
            {
                return true;
            }

            public bool Deserialize(System.Xml.XmlNodeReader r)
            {
                return true;
            }

            #endregion
        }

        [Serializable]
        private class DefaultStyleParent : BaseSheetStyleModel, ISerializeSupport
        {
            /// <summary>
            /// This is the root of the header, footer and corner parent chains: it resets or
            /// creates the result and changes only one field.
            /// </summary>
            public override StyleInfo GetCompositeInfo(int row, int column, int sheetArea, StyleInfo resultInfo)
            {
                if (resultInfo == null)
                {
                    resultInfo = new StyleInfo();
                }
                else
                {
                    resultInfo.Reset();
                }

                // The locked field is set directly to false, so header and footer cells start out
                // unlocked before a skin style is composed on top.
                resultInfo.locked = false;
                return resultInfo;
            }

            #region ISerializeSupport Members

            public bool Serialize(System.Xml.XmlTextWriter w)
            {
                return true;
            }

            public bool Deserialize(System.Xml.XmlNodeReader r)
            {
                return true;
            }

            #endregion
        }

        /// <summary>
        /// Represents an image's layout.
        /// </summary>
        public enum ImageLayout
        {
            /// <summary>
            /// Specifies that the image has normal layout.In this mode image's original size are used for drawing.
            /// </summary>
            None = 0,
            /// <summary>
            /// Specifies that the image is repeated across the entire available layout.
            /// </summary>
            Tile = 1,
        }
    }
}

/// <summary>
/// A plain exception that adds no members to System.Exception and sits outside the FarPoint
/// namespace.
/// </summary>
internal class SpreadException : System.Exception
{
    public SpreadException()
    {
    }

    public SpreadException(string message) : base(message)
    {
    }

    public SpreadException(string message, System.Exception inner) : base(message, inner)
    {
    }
}
