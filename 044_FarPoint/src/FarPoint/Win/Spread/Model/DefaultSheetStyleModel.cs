/*
 * Stores and combines the style information of one sheet: cell, row, column, sheet-level and
 * alternating-row styles, plus conditional formats, filtered-row styles and per-cell parse
 * formats, all held in sparse stores indexed by position. Each style entry is either a StyleInfo
 * or a string naming an entry in namedStyles2. GetRawStyle and SetRawStyle route a (row, column)
 * pair to the right store, where -1 means a whole row, column or the sheet and column -2 selects
 * an alternating slot. Composite lookups start from an optional parent model and then apply the
 * sheet, alternating, column, row, cell and filtered-row levels into a destination StyleInfo; the
 * composed sheet level is cached until NamedStyleCollection.ChangeStamp moves. Structural edits
 * must keep every store aligned and raise change events, and the model persists through
 * ISerializable and a hand-written XML reader and writer.
 */
namespace FarPoint.Win.Spread.Model
{
    using FarPoint.CalcEngine;
    using FarPoint.Win;
    using FarPoint.Win.Spread;
    using FarPoint.Win.Spread.CellType;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.Serialization;
    using System.Text;
    using System.Windows.Forms;
    using System.Xml;

    /// <summary>
    /// Marked Serializable and implementing ISerializable, so binary persistence goes through
    /// GetObjectData and the protected constructor below; fields marked NonSerialized (the sheet
    /// style cache and the StyleChanged subscribers) start empty after loading.
    /// </summary>
    [Serializable]
    public class DefaultSheetStyleModel : BaseSheetStyleModel, IRangeSupport, INamedStyleSupport, ISerializable, ICanSerializeXml, ISerializeSupport, IParentStyleModelSupport, IParseFormatSupport, IConditionalFormatSupport, IConditionalFormatSupport2, ISerializeSupport2, IFilteredRowSupport2, IFilteredRowSupport, IFilteredRowSupport3, IArraySupport, IOptimizedFilterStyleModel, IStyleCompositor, IStyleComposer, ICellStyleQuery, ISheetStyleModelTableSupport
    {
        /// <summary>
        /// Sheet-level style entry, addressed as (-1, -1) by GetRawStyle and SetRawStyle: null, a
        /// StyleInfo, or a string naming an entry in namedStyles2. Clear and AssignFrom write it
        /// directly; SetRawStyle is the path that also drops the cached composed sheet style.
        /// </summary>
        internal object sheetInfo2;
        /// <summary>
        /// Holds a clone of destInfo taken right after the sheet level was composed. Compose
        /// methods reuse it only while it is non-null and cachedStamp still equals
        /// NamedStyleCollection.ChangeStamp, so any named-style edit that moves the stamp forces a
        /// fresh compose. It is not serialized, so a loaded model recomposes on first use.
        /// </summary>
        [NonSerialized]
        private object cachedSheetStyle;
        /// <summary>
        /// Row-level style entries indexed by row, each null, a StyleInfo or a named-style string;
        /// sized to rowCount by the constructors and Deserialize and shifted along with the rows by
        /// AddRows and RemoveRows.
        /// </summary>
        internal SparseArray2 rowInfo;
        /// <summary>
        /// Column-level style entries indexed by column, with the same value forms as rowInfo;
        /// sized to columnCount and shifted by AddColumns and RemoveColumns.
        /// </summary>
        internal SparseArray2 columnInfo;
        /// <summary>
        /// Direct cell entries indexed by (row, column), in the same value forms as rowInfo;
        /// applied after the column and row entries during composition, so it is the last style
        /// level before filtered-row styles.
        /// </summary>
        internal SparseMatrix cellInfo;
        /// <summary>
        /// One ConditionalFormatCollection per cell. It is resized, inserted into, copied, moved
        /// and cleared together with cellInfo, so the two stay aligned by position.
        /// </summary>
        internal SparseMatrix conditionalFormatCellInfo;
        /// <summary>
        /// Binary format version written by GetObjectData; the deserializing constructor compares
        /// the stored value with it to decide whether the named style name index is replaced.
        /// </summary>
        private const int SaveVersion = 4;
        /// <summary>
        /// When true, the IOptimizedFilterStyleModel row scans also accept a style that sets Locked
        /// or has a lock fore or back colour, not only one with a plain fore or back colour.
        /// </summary>
        private bool includeCellLocked;
        /// <summary>
        /// Optional fallback read by GetCompositeCellType(object, object, int); when non-null it is
        /// used instead of composing the sheet-level style.
        /// </summary>
        internal StyleInfo defaultStyleInfo;
        /// <summary>
        /// Subscribers of StyleChanged; kept out of serialization so listeners are not persisted,
        /// and invoked only through RaiseStyleChanged.
        /// </summary>
        [NonSerialized]
        private StyleChangedHandler styleChanged;
        /// <summary>
        /// When true, FilteredRowInfo hands out an empty array, so the filtered-row level drops out
        /// of composition without touching filteredRowInfo itself.
        /// </summary>
        private bool suspendFilter;
        /// <summary>
        /// Set and cleared through IFilteredRowSupport3. While true, AddRows and RemoveRows leave
        /// filteredRowInfo unshifted and the filtered-row setters do nothing.
        /// </summary>
        private bool ignoreFilterInfoChanging;
        /// <summary>
        /// Sheet size; every index check in the model tests against rowCount and columnCount, and
        /// the sparse stores are sized from them.
        /// </summary>
        private int rowCount;
        private int columnCount;
        /// <summary>
        /// Number of alternating row style slots in altRowInfo; the setter only accepts values of 2
        /// or more and Clear puts it back to 2.
        /// </summary>
        private int altRowCount;
        /// <summary>
        /// Optional style model composed underneath this one. Its Changed event is forwarded
        /// through OnParentChanged once it is attached through the Parent property.
        /// </summary>
        private ISheetStyleModel parent;
        /// <summary>
        /// Conditional format collections for whole rows and whole columns, indexed like rowInfo
        /// and columnInfo.
        /// </summary>
        internal SparseArray2 conditionalFormatRowInfo;
        internal SparseArray2 conditionalFormatColumnInfo;
        /// <summary>
        /// Conditional formats that apply to the entire sheet, addressed as (-1, -1).
        /// </summary>
        internal ConditionalFormatCollection sheetConditionalFormats;
        /// <summary>
        /// Styles applied to rows by filtering, indexed by row and composed after cell styles;
        /// composition reads it through FilteredRowInfo so suspendFilter can hide it.
        /// </summary>
        internal SparseArray2 filteredRowInfo;
        /// <summary>
        /// Alternating row style slots, addressed as (index, -2) in GetRawStyle and SetRawStyle;
        /// its Length follows altRowCount.
        /// </summary>
        private SparseArray2 altRowInfo;
        /// <summary>
        /// Named styles used to resolve every string entry in the style stores; the constructors,
        /// the NamedStyles setter and deserialization keep it non-null.
        /// </summary>
        internal NamedStyleCollection namedStyles2;
        /// <summary>
        /// Boxed ParseFormatEntry per cell, holding the format string and provider that compose
        /// methods hand to parse-aware cell types, renderers, editors and formatters.
        /// </summary>
        internal SparseMatrix parseFormats;
        /// <summary>
        /// Value of NamedStyleCollection.ChangeStamp when cachedSheetStyle was captured;
        /// SetRawStyle resets it to 0 together with the cache when the sheet-level entry changes.
        /// </summary>
        [NonSerialized]
        private long cachedStamp;
        private NamedStyle emptyNamedStyle;
        /// <summary>
        /// Work StyleInfo passed to every ComposeInto and MergeParentChain call, so composition
        /// reuses one instance instead of allocating per call; two compose calls running on the
        /// same model at once would share it.
        /// </summary>
        private StyleInfo scratchStyle;

        /// <summary>
        /// Builds an empty 0 by 0 model with no parent and its own named style collection; AddRows,
        /// AddColumns or Deserialize size it later.
        /// </summary>
        public DefaultSheetStyleModel() : this(0, 0, (ISheetStyleModel) null, (NamedStyleCollection) null)
        {
        }

        /// <summary>
        /// Model of the given size with no parent and a new named style collection.
        /// </summary>
        public DefaultSheetStyleModel(int rowCount, int columnCount) : this(rowCount, columnCount, (ISheetStyleModel) null, (NamedStyleCollection) null)
        {
        }

        /// <summary>
        /// Model of the given size that resolves style names through the supplied collection; a
        /// null collection is replaced by a new one.
        /// </summary>
        public DefaultSheetStyleModel(int rowCount, int columnCount, NamedStyleCollection namedStyles) : this(rowCount, columnCount, (ISheetStyleModel) null, namedStyles)
        {
        }

        /// <summary>
        /// When the parent also supports named styles its NamedStyles collection is passed on, so
        /// parent and child resolve names through the same collection; otherwise a new collection
        /// is made.
        /// </summary>
        public DefaultSheetStyleModel(int rowCount, int columnCount, ISheetStyleModel parent) : this(rowCount, columnCount, parent, (parent != null) && (parent is INamedStyleSupport) ? ((INamedStyleSupport) parent).NamedStyles : null)
        {
        }

        /// <summary>
        /// Main constructor. The parent is stored straight into the field rather than through the
        /// Parent property, so no subscription to the parent's Changed event is made here.
        /// </summary>
        public DefaultSheetStyleModel(int rowCount, int columnCount, ISheetStyleModel parent, NamedStyleCollection namedStyles)
        {
            // The stamp is captured now, but cachedSheetStyle is still null, so the first
            // composite call still composes the sheet level and fills the cache.
            this.cachedStamp = NamedStyleCollection.ChangeStamp;
            this.emptyNamedStyle = new NamedStyle((string) null);
            this.scratchStyle = new StyleInfo();
            this.parent = parent;
            this.rowCount = rowCount;
            this.columnCount = columnCount;
            // Two alternating slots by default, the lowest count the AltRowCount setter accepts.
            this.altRowCount = 2;
            this.sheetInfo2 = null;
            // Every row-indexed store is sized to rowCount and every column-indexed store to
            // columnCount so later inserts, removes and index checks line up across all of them.
            this.rowInfo = new SparseArray2(rowCount);
            this.columnInfo = new SparseArray2(columnCount);
            this.cellInfo = new SparseMatrix(rowCount, columnCount);
            this.conditionalFormatCellInfo = new SparseMatrix(rowCount, columnCount);
            this.conditionalFormatRowInfo = new SparseArray2(rowCount);
            this.conditionalFormatColumnInfo = new SparseArray2(columnCount);
            this.sheetConditionalFormats = new ConditionalFormatCollection();
            this.filteredRowInfo = new SparseArray2(rowCount);
            this.altRowInfo = new SparseArray2(this.altRowCount);
            // A null collection is replaced so namedStyles2 is non-null after construction.
            if (namedStyles != null)
            {
                this.namedStyles2 = namedStyles;
            }
            else
            {
                this.namedStyles2 = new NamedStyleCollection();
            }
            this.parseFormats = new SparseMatrix(rowCount, columnCount);
        }

        /// <summary>
        /// Binary deserialization constructor paired with GetObjectData. Required entries (counts,
        /// sheet, row, column, cell and alternating styles) are read directly; entries that may be
        /// missing from a stream fall back to empty stores sized from the loaded counts.
        /// </summary>
        protected DefaultSheetStyleModel(SerializationInfo info, StreamingContext context)
        {
            // The cache fields are not in the stream; leaving cachedSheetStyle null here makes the
            // first compose rebuild it.
            this.cachedStamp = NamedStyleCollection.ChangeStamp;
            this.emptyNamedStyle = new NamedStyle((string) null);
            this.scratchStyle = new StyleInfo();
            int saveVersion = info.GetInt32("DefaultSheetStyleModel_saveVersion");
            // A parent that cannot be read is ignored and the model loads without one. The field
            // is set directly, so no Changed subscription is made.
            try
            {
                this.parent = (ISheetStyleModel) info.GetValue("parent", typeof(ISheetStyleModel));
            }
            catch (Exception)
            {
            }
            this.rowCount = info.GetInt32("rowCount");
            this.columnCount = info.GetInt32("columnCount");
            this.altRowCount = info.GetInt32("alternatingCount");
            // The sheet entry may be a StyleInfo, a name string or null, so it is read as object.
            this.sheetInfo2 = info.GetValue("sheetInfo", typeof(object));
            this.rowInfo = (SparseArray2) info.GetValue("rowInfo", typeof(SparseArray2));
            this.columnInfo = (SparseArray2) info.GetValue("columnInfo", typeof(SparseArray2));
            this.cellInfo = (SparseMatrix) info.GetValue("cellInfo", typeof(SparseMatrix));
            // If either of the two reads fails, both are attempted once more; should that fail
            // too, both stores are recreated empty, so a stream without them loads with no cell
            // conditional formats and no filtered rows.
            try
            {
                this.conditionalFormatCellInfo = (SparseMatrix) info.GetValue("conditionalFormatCellInfo", typeof(SparseMatrix));
                this.filteredRowInfo = (SparseArray2) info.GetValue("filteredRowInfo", typeof(SparseArray2));
            }
            catch (SerializationException)
            {
                try
                {
                    this.conditionalFormatCellInfo = (SparseMatrix) info.GetValue("conditionalFormatCellInfo", typeof(SparseMatrix));
                    this.filteredRowInfo = (SparseArray2) info.GetValue("filteredRowInfo", typeof(SparseArray2));
                }
                catch (SerializationException)
                {
                    this.conditionalFormatCellInfo = new SparseMatrix(this.rowCount, this.columnCount);
                    this.filteredRowInfo = new SparseArray2(this.rowCount);
                }
            }
            // Row and column conditional formats are optional; when absent, both start empty at
            // the loaded sizes.
            try
            {
                this.conditionalFormatRowInfo = (SparseArray2) info.GetValue("conditionalFormatRowInfo", typeof(SparseArray2));
                this.conditionalFormatColumnInfo = (SparseArray2) info.GetValue("conditionalFormatColumnInfo", typeof(SparseArray2));
            }
            catch (SerializationException)
            {
                this.conditionalFormatRowInfo = new SparseArray2(this.rowCount);
                this.conditionalFormatColumnInfo = new SparseArray2(this.columnCount);
            }
            // Read under the key conditionalFormatSheetViewInfo, the same key GetObjectData
            // writes.
            try
            {
                this.sheetConditionalFormats = (ConditionalFormatCollection) info.GetValue("conditionalFormatSheetViewInfo", typeof(ConditionalFormatCollection));
            }
            catch (SerializationException)
            {
                this.sheetConditionalFormats = new ConditionalFormatCollection();
            }
            // There is no fallback here: a stream without alternatingInfo makes GetValue throw out
            // of the constructor.
            this.altRowInfo = (SparseArray2) info.GetValue("alternatingInfo", typeof(SparseArray2));
            // Parse formats are optional and default to an empty matrix of the loaded size.
            try
            {
                this.parseFormats = (SparseMatrix) info.GetValue("parseFormats", typeof(SparseMatrix));
            }
            catch (SerializationException)
            {
                this.parseFormats = new SparseMatrix(this.rowCount, this.columnCount);
            }
            this.emptyNamedStyle = new NamedStyle((string) null);
            // A missing named style collection becomes an empty one, keeping namedStyles2
            // non-null.
            try
            {
                this.namedStyles2 = (NamedStyleCollection) info.GetValue("namedStyles", typeof(NamedStyleCollection));
            }
            catch (SerializationException)
            {
                this.namedStyles2 = new NamedStyleCollection();
            }
            // For streams written with an older SaveVersion, the collection's nameIndex is
            // replaced with an empty dictionary instead of being kept as loaded.
            if (saveVersion < SaveVersion)
            {
                this.namedStyles2.nameIndex = new Dictionary<string, int>();
            }
        }

        /// <summary>
        /// Writes the binary form read back by the protected constructor; key names on both sides
        /// must match exactly. Before the conditional format stores are written, each collection is
        /// stamped with its position through SetAnchor, so every collection carries its own
        /// location into the stream.
        /// </summary>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("DefaultSheetStyleModel_saveVersion", SaveVersion);
            info.AddValue("parent", (object) this.parent);
            info.AddValue("rowCount", this.rowCount);
            info.AddValue("columnCount", this.columnCount);
            info.AddValue("alternatingCount", this.altRowCount);
            info.AddValue("sheetInfo", this.sheetInfo2);
            info.AddValue("rowInfo", (object) this.rowInfo);
            info.AddValue("columnInfo", (object) this.columnInfo);
            info.AddValue("cellInfo", (object) this.cellInfo);
            // Walks the occupied cells of the conditional format matrix: FindNextRow and
            // FindNextColumn return the next occupied index after the one passed and -1 when none
            // is left. The inner loop ends only when column is -1, so each new row starts scanning
            // from the left again.
            int row = -1;
            int column = -1;
            row = this.conditionalFormatCellInfo.FindNextRow(row);
            while (row != -1)
            {
                column = this.conditionalFormatCellInfo.FindNextColumn(row, column);
                while (column != -1)
                {
                    ((ConditionalFormatCollection) this.conditionalFormatCellInfo[row, column]).SetAnchor(row, column);
                    column = this.conditionalFormatCellInfo.FindNextColumn(row, column);
                }
                row = this.conditionalFormatCellInfo.FindNextRow(row);
            }
            info.AddValue("conditionalFormatCellInfo", (object) this.conditionalFormatCellInfo);
            info.AddValue("filteredRowInfo", (object) this.filteredRowInfo);
            // Row and column collections are anchored with -1 in the other dimension, so (3, -1)
            // marks the collection of row 3 and (-1, 3) that of column 3. These loops walk every
            // index up to Length, not only the used ones.
            for (row = 0; row < this.conditionalFormatRowInfo.Length; row++)
            {
                if (this.conditionalFormatRowInfo[row] != null)
                {
                    ((ConditionalFormatCollection) this.conditionalFormatRowInfo[row]).SetAnchor(row, -1);
                }
            }
            for (column = 0; column < this.conditionalFormatColumnInfo.Length; column++)
            {
                if (this.conditionalFormatColumnInfo[column] != null)
                {
                    ((ConditionalFormatCollection) this.conditionalFormatColumnInfo[column]).SetAnchor(-1, column);
                }
            }
            info.AddValue("conditionalFormatRowInfo", (object) this.conditionalFormatRowInfo);
            info.AddValue("conditionalFormatColumnInfo", (object) this.conditionalFormatColumnInfo);
            // Sheet-level conditional formats are written without any anchor.
            info.AddValue("conditionalFormatSheetViewInfo", (object) this.sheetConditionalFormats);
            info.AddValue("alternatingInfo", (object) this.altRowInfo);
            info.AddValue("parseFormats", (object) this.parseFormats);
            info.AddValue("namedStyles", (object) this.namedStyles2);
        }

        /// <summary>
        /// Returns the one NamedStyle that stands for a given StyleInfo during named-style XML
        /// output, creating it on first sight. The styles list compares keys with the comparer it
        /// was built with, so equal StyleInfo values share one generated style. With base name
        /// N_s_f and three styles already collected, a new style is named N_s_f_3 and takes
        /// info.Parent as its parent.
        /// </summary>
        private NamedStyle GetOrCreateNamedStyle(Hashtable usedNames, SortedList<StyleInfo, NamedStyle> styles, string baseName, StyleInfo info)
        {
            string str = string.Empty;
            NamedStyle style = styles.ContainsKey(info) ? styles[info] : null;
            if (style == null)
            {
                str = this.MakeUniqueName(baseName, usedNames, styles.Count);
                style = new NamedStyle(str, info.Parent, info);
                styles.Add(info, style);
            }
            return style;
        }

        /// <summary>
        /// Appends an underscore and the index to name, repeating while usedNames already contains
        /// the result. The loop extends the already extended name, so a clash on N_s_f_3 gives
        /// N_s_f_3_3. With usedNames null a single append is done.
        /// </summary>
        private string MakeUniqueName(string name, Hashtable usedNames, int index)
        {
            do
            {
                name = name + "_" + index.ToString();
            }
            while ((usedNames != null) && usedNames.ContainsKey(name));
            return name;
        }

        /// <summary>
        /// Identity mapping applied to the column, row and cell style element and attribute names
        /// in both the reader and the writer; both sides must keep using it for the names to match.
        /// </summary>
        private string XmlName(string name)
        {
            return name;
        }

        /// <summary>
        /// Takes over the state of a model decoded from encoded XML. References are assigned, not
        /// cloned, so both models share the same stores and named style collection afterwards;
        /// event subscribers, the parent subscription and the sheet style cache are left as they
        /// were.
        /// </summary>
        private void AssignFrom(DefaultSheetStyleModel source)
        {
            this.rowCount = source.rowCount;
            this.columnCount = source.columnCount;
            this.altRowCount = source.altRowCount;
            this.parent = source.parent;
            this.sheetInfo2 = source.sheetInfo2;
            this.rowInfo = source.rowInfo;
            this.columnInfo = source.columnInfo;
            this.cellInfo = source.cellInfo;
            this.conditionalFormatCellInfo = source.conditionalFormatCellInfo;
            this.filteredRowInfo = source.filteredRowInfo;
            this.conditionalFormatRowInfo = source.conditionalFormatRowInfo;
            this.conditionalFormatColumnInfo = source.conditionalFormatColumnInfo;
            this.sheetConditionalFormats = source.sheetConditionalFormats;
            this.altRowInfo = source.altRowInfo;
            this.parseFormats = source.parseFormats;
            this.namedStyles2 = source.namedStyles2;
        }

        /// <summary>
        /// Reads the XML written by SerializeInternal. Two forms are accepted: an encoded attribute
        /// carrying the whole model as one serialized object, or explicit elements handled by a
        /// flag-driven loop that tracks which container element the reader is inside. Returns false
        /// when a required attribute is missing or the decoded object has the wrong type.
        /// </summary>
        public virtual bool Deserialize(XmlNodeReader r)
        {
            // Encoded form: the reader is moved once to reach the encoded text, which
            // Serializer.DecodeObject turns back into an object, and advanced twice more to step
            // past it.
            if (r.MoveToAttribute("encoded") && (r.Value == "true"))
            {
                r.Read();
                object decoded = Serializer.DecodeObject(r.Value, (Type) null);
                r.Read();
                r.Read();
                // Any decoded object other than a DefaultSheetStyleModel returns false and leaves
                // this model as it was.
                if (decoded is DefaultSheetStyleModel)
                {
                    DefaultSheetStyleModel model = decoded as DefaultSheetStyleModel;
                    this.AssignFrom(model);
                    return true;
                }
                return false;
            }
            // readNext is cleared after every call into Serializer that consumes a nested element,
            // because such calls leave the reader already on the following node; the loop then
            // examines that node instead of skipping it with another Read.
            bool readNext = true;
            // Each flag is set on the start tag of a container and cleared on its end tag, so
            // child element names are only recognised inside their matching container.
            bool inAltRowCount = false;
            bool inAltRowStyles = false;
            bool inColumnStyles = false;
            bool inRowStyles = false;
            bool inCellStyles = false;
            bool inParseFormats = false;
            bool inParseFormat = false;
            bool inFormatInfo = false;
            bool inConditionalFormats = false;
            object obj;
            int row = -1;
            int column = -1;
            string formatString = string.Empty;
            // Rows and Columns are required. A missing Rows returns false before anything changes;
            // a missing Columns returns false after rowCount has already been overwritten.
            if (r.MoveToAttribute("Rows"))
            {
                this.rowCount = XmlConvert.ToInt32(r.Value);
            }
            else
            {
                return false;
            }
            if (r.MoveToAttribute("Columns"))
            {
                this.columnCount = XmlConvert.ToInt32(r.Value);
            }
            else
            {
                return false;
            }
            // Every store is resized to the new size before any child is read, because each child
            // below is range-checked against rowCount and columnCount. Apart from the sheet-level
            // conditional formats nothing is cleared explicitly, so existing entries are not reset
            // by this step.
            this.rowInfo.Length = this.cellInfo.Rows = this.parseFormats.Rows = this.rowCount;
            this.filteredRowInfo.Length = this.conditionalFormatCellInfo.Rows = this.rowCount;
            this.conditionalFormatCellInfo.Columns = this.columnCount;
            this.conditionalFormatColumnInfo.Length = this.columnCount;
            this.conditionalFormatRowInfo.Length = this.rowCount;
            this.sheetConditionalFormats.Clear();
            this.columnInfo.Length = this.cellInfo.Columns = this.parseFormats.Columns = this.columnCount;
            // An element with no children carries only its size.
            if (r.IsEmptyElement)
            {
                return true;
            }
            // Reads node by node until the input ends; the short-circuit skips Read when the
            // previous step already advanced the reader.
            while (!readNext || r.Read())
            {
                readNext = true;
                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        // The count itself arrives as the following text node and is applied in
                        // the Text branch while inAltRowCount is set.
                        if (r.Name.Equals("AltRowCount"))
                        {
                            inAltRowCount = true;
                            continue;
                        }
                        // Assigned through the Parent property, so the model drops any old
                        // subscription and subscribes to the new parent's Changed event.
                        if (r.Name.Equals("Parent"))
                        {
                            obj = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(ISheetStyleModel));
                            if (obj != null)
                            {
                                this.Parent = (ISheetStyleModel) obj;
                            }
                            readNext = false;
                            continue;
                        }
                        // Assigned through the NamedStyles property; a null result leaves the
                        // current collection in place.
                        if (r.Name.Equals("NamedStyles"))
                        {
                            obj = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(NamedStyleCollection));
                            if (obj != null)
                            {
                                this.NamedStyles = (NamedStyleCollection) obj;
                            }
                            readNext = false;
                            continue;
                        }
                        // The sheet style is either a Name attribute or a nested serialized
                        // StyleInfo. A name is routed through SetDirectName, which stores the
                        // string even when the collection does not yet contain that name, so the
                        // reference is kept whatever the element order.
                        if (r.Name.Equals("DefaultStyle"))
                        {
                            if (r.MoveToAttribute("Name"))
                            {
                                this.SetDirectName(-1, -1, r.Value);
                                continue;
                            }
                            obj = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(StyleInfo));
                            if (obj != null)
                            {
                                this.SetDirectInfo(-1, -1, (StyleInfo) obj);
                            }
                            readNext = false;
                            continue;
                        }
                        if (r.Name.Equals("AltRowStyles"))
                        {
                            inAltRowStyles = true;
                            continue;
                        }
                        // Index is required and must fall in 0 to altRowCount - 1; the writer
                        // emits AltRowCount before these, so the slot count is already applied.
                        // Out-of-range entries are read and dropped.
                        if (inAltRowStyles && r.Name.Equals("AltRowStyle"))
                        {
                            if (r.MoveToAttribute("Index"))
                            {
                                row = XmlConvert.ToInt32(r.Value);
                            }
                            else
                            {
                                return false;
                            }
                            if ((0 <= row) && (row < this.altRowCount) && r.MoveToAttribute("Name"))
                            {
                                this.SetDirectAltRowName(row, r.Value);
                                continue;
                            }
                            // Without a Name attribute the element itself is deserialized as a
                            // StyleInfo; readNext is then cleared because the serializer has moved
                            // the reader on.
                            obj = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(StyleInfo));
                            if ((0 <= row) && (row < this.altRowCount) && (obj != null))
                            {
                                this.SetDirectAltRowInfo(row, (StyleInfo) obj);
                            }
                            readNext = false;
                            continue;
                        }
                        if (r.Name.Equals("ColumnStyles"))
                        {
                            inColumnStyles = true;
                            continue;
                        }
                        // Column style: Index is required, followed by either a name or a
                        // serialized StyleInfo, stored as the column-level entry (-1, column).
                        if (inColumnStyles && r.Name.Equals(this.XmlName("ColumnStyle")))
                        {
                            if (r.MoveToAttribute(this.XmlName("Index")))
                            {
                                column = XmlConvert.ToInt32(r.Value);
                            }
                            else
                            {
                                return false;
                            }
                            if ((0 <= column) && (column < this.columnCount) && r.MoveToAttribute(this.XmlName("Name")))
                            {
                                this.SetDirectName(-1, column, r.Value);
                                continue;
                            }
                            obj = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(StyleInfo));
                            if ((0 <= column) && (column < this.columnCount) && (obj != null))
                            {
                                this.SetDirectInfo(-1, column, (StyleInfo) obj);
                            }
                            readNext = false;
                            continue;
                        }
                        if (r.Name.Equals("RowStyles"))
                        {
                            inRowStyles = true;
                            continue;
                        }
                        // Row style: Index is required, followed by either a name or a serialized
                        // StyleInfo, stored as the row-level entry (row, -1).
                        if (inRowStyles && r.Name.Equals(this.XmlName("RowStyle")))
                        {
                            if (r.MoveToAttribute(this.XmlName("Index")))
                            {
                                row = XmlConvert.ToInt32(r.Value);
                            }
                            else
                            {
                                return false;
                            }
                            if ((0 <= row) && (row < this.rowCount) && r.MoveToAttribute(this.XmlName("Name")))
                            {
                                this.SetDirectName(row, -1, r.Value);
                                continue;
                            }
                            obj = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(StyleInfo));
                            if ((0 <= row) && (row < this.rowCount) && (obj != null))
                            {
                                this.SetDirectInfo(row, -1, (StyleInfo) obj);
                            }
                            readNext = false;
                            continue;
                        }
                        if (r.Name.Equals("CellStyles"))
                        {
                            inCellStyles = true;
                            continue;
                        }
                        // Cell style: both Row and Column attributes are required; a missing one
                        // aborts the whole read with false.
                        if (inCellStyles && r.Name.Equals(this.XmlName("CellStyle")))
                        {
                            if (r.MoveToAttribute(this.XmlName("Row")))
                            {
                                row = XmlConvert.ToInt32(r.Value);
                            }
                            else
                            {
                                return false;
                            }
                            if (r.MoveToAttribute(this.XmlName("Column")))
                            {
                                column = XmlConvert.ToInt32(r.Value);
                            }
                            else
                            {
                                return false;
                            }
                            if ((0 <= row) && (row <= this.rowCount) && (0 <= column) && (column <= this.columnCount) && r.MoveToAttribute(this.XmlName("Name")))
                            {
                                this.SetDirectName(row, column, r.Value);
                                continue;
                            }
                            obj = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(StyleInfo));
                            if ((0 <= row) && (row <= this.rowCount) && (0 <= column) && (column <= this.columnCount) && (obj != null))
                            {
                                this.SetDirectInfo(row, column, (StyleInfo) obj);
                            }
                            readNext = false;
                            continue;
                        }
                        if (r.Name.Equals("ParseFormats"))
                        {
                            inParseFormats = true;
                            continue;
                        }
                        // Starts one parse format entry. Its row and column stay in the shared row
                        // and column variables until the provider child arrives, and the text of
                        // the FormatString child is kept in formatString.
                        if (inParseFormats && r.Name.Equals("ParseFormat"))
                        {
                            if (r.MoveToAttribute("Row"))
                            {
                                row = XmlConvert.ToInt32(r.Value);
                            }
                            else
                            {
                                return false;
                            }
                            if (r.MoveToAttribute("Column"))
                            {
                                column = XmlConvert.ToInt32(r.Value);
                            }
                            else
                            {
                                return false;
                            }
                            inParseFormat = true;
                            continue;
                        }
                        // The format string must precede the provider child, because each provider
                        // branch stores whatever formatString holds at that moment.
                        if (inParseFormat && r.Name.Equals("FormatString"))
                        {
                            formatString = Serializer.DeserializeString(r);
                            continue;
                        }
                        // FormatInfo carries an encoded IFormatProvider as its text, decoded in
                        // the Text branch.
                        if (inParseFormat && r.Name.Equals("FormatInfo"))
                        {
                            inFormatInfo = true;
                            continue;
                        }
                        // Provider children call SetParseFormat only for positions inside the
                        // sheet; entries outside it are read and ignored.
                        if (inParseFormat && r.Name.Equals("DateTimeFormatInfo"))
                        {
                            obj = Serializer.DeserializeDateTimeFormatInfo(Serializer.ExtractNode(r));
                            if ((obj is DateTimeFormatInfo) && (0 <= row) && (row < this.rowCount) && (0 <= column) && (column < this.columnCount))
                            {
                                this.SetParseFormat(row, column, formatString, (DateTimeFormatInfo) obj);
                            }
                            readNext = false;
                            continue;
                        }
                        if (inParseFormat && r.Name.Equals("NumberFormatInfo"))
                        {
                            obj = Serializer.DeserializeNumberFormatInfo(Serializer.ExtractNode(r));
                            if ((obj is NumberFormatInfo) && (0 <= row) && (row < this.rowCount) && (0 <= column) && (column < this.columnCount))
                            {
                                this.SetParseFormat(row, column, formatString, (NumberFormatInfo) obj);
                            }
                            readNext = false;
                            continue;
                        }
                        // Conditional formats: each ConditionalFormats child has optional Row and
                        // Column attributes, defaulting to -1, which choose the destination store.
                        if (r.Name.Equals("ConditionalFormatCollections"))
                        {
                            inConditionalFormats = true;
                            continue;
                        }
                        if (!inConditionalFormats || !r.Name.Equals("ConditionalFormats"))
                        {
                            continue;
                        }
                        // row and column are reset to -1 for every collection so values left over
                        // from earlier elements cannot stand in for an absent attribute.
                        ConditionalFormatCollection formats = new ConditionalFormatCollection();
                        row = -1;
                        column = -1;
                        if (r.MoveToAttribute("Row"))
                        {
                            row = XmlConvert.ToInt32(r.Value);
                        }
                        if (r.MoveToAttribute("Column"))
                        {
                            column = XmlConvert.ToInt32(r.Value);
                        }
                        // MoveToElement brings the reader back from the attributes to the element
                        // before the collection reads its own content.
                        r.MoveToElement();
                        formats.Deserialize(r, row, column);
                        // Routing by anchor: (-1, -1) adds to the sheet collection, (r, -1)
                        // replaces row r, (-1, c) replaces column c, and (r, c) replaces the cell.
                        // For example a Row attribute of 4 alone replaces the row 4 collection.
                        if ((column == -1) && (row == -1))
                        {
                            this.sheetConditionalFormats.Add(formats);
                        }
                        else if (column == -1)
                        {
                            this.conditionalFormatRowInfo[row] = formats;
                        }
                        else if (row == -1)
                        {
                            this.conditionalFormatColumnInfo[column] = formats;
                        }
                        else
                        {
                            this.conditionalFormatCellInfo[row, column] = formats;
                        }
                        readNext = false;
                        continue;

                    case XmlNodeType.Text:
                        // Text content matters in two places only: the alternating row count,
                        // applied through the AltRowCount setter so values below 2 are ignored,
                        // and the encoded provider inside FormatInfo.
                        if (inAltRowCount)
                        {
                            this.AltRowCount = XmlConvert.ToInt32(r.Value);
                            continue;
                        }
                        if (!inFormatInfo)
                        {
                            continue;
                        }
                        // The decoded provider is stored only if it is an IFormatProvider and the
                        // last ParseFormat position lies inside the sheet.
                        obj = Serializer.DecodeObject(r.Value, (Type) null);
                        if ((obj is IFormatProvider) && (0 <= row) && (row < this.rowCount) && (0 <= column) && (column < this.columnCount))
                        {
                            this.SetParseFormat(row, column, formatString, (IFormatProvider) obj);
                        }
                        continue;

                    // End tags fall through to the chain below, which clears the flag of the
                    // container being closed.
                    case XmlNodeType.EndElement:
                        break;

                    default:
                        continue;
                }
                // Only the first matching branch runs. Because the closing tag name must match the
                // flag's own element, the end tag of FormatInfo passes over the ParseFormat branch
                // and clears only inFormatInfo.
                if (inAltRowCount && r.Name.Equals("AltRowCount"))
                {
                    inAltRowCount = false;
                }
                else if (inAltRowStyles && r.Name.Equals("AltRowStyles"))
                {
                    inAltRowStyles = false;
                }
                else if (inColumnStyles && r.Name.Equals("ColumnStyles"))
                {
                    inColumnStyles = false;
                }
                else if (inRowStyles && r.Name.Equals("RowStyles"))
                {
                    inRowStyles = false;
                }
                else if (inCellStyles && r.Name.Equals("CellStyles"))
                {
                    inCellStyles = false;
                }
                else if (inParseFormat && r.Name.Equals("ParseFormat"))
                {
                    inParseFormat = false;
                }
                else if (inFormatInfo && r.Name.Equals("FormatInfo"))
                {
                    inFormatInfo = false;
                }
                else if (inParseFormats && r.Name.Equals("ParseFormats"))
                {
                    inParseFormats = false;
                }
                else if (inConditionalFormats)
                {
                    if (r.Name.Equals("ConditionalFormatCollections"))
                    {
                        inConditionalFormats = false;
                    }
                }
            }
            // Reaching the end of the input without a failure counts as success.
            return true;
        }

        /// <summary>
        /// Reports whether the style entries can be written as XML: false as soon as the sheet
        /// entry or any column, row, alternating or cell entry implements ICanSerializeXml and
        /// answers false. Strings and objects without the interface are accepted.
        /// </summary>
        public virtual bool CanSerializeXml
        {
            get
            {
                if ((this.sheetInfo2 is ICanSerializeXml) && !((ICanSerializeXml) this.sheetInfo2).CanSerializeXml)
                {
                    return false;
                }
                // SeekNextValue moves index to the next non-null slot and returns its value; index
                // becomes -1 when no slot is left, which ends each loop.
                int index = -1;
                object obj2 = this.columnInfo.SeekNextValue(ref index);
                while (index > -1)
                {
                    if ((obj2 is ICanSerializeXml) && !((ICanSerializeXml) obj2).CanSerializeXml)
                    {
                        return false;
                    }
                    obj2 = this.columnInfo.SeekNextValue(ref index);
                }
                index = -1;
                obj2 = this.rowInfo.SeekNextValue(ref index);
                while (index > -1)
                {
                    if ((obj2 is ICanSerializeXml) && !((ICanSerializeXml) obj2).CanSerializeXml)
                    {
                        return false;
                    }
                    obj2 = this.rowInfo.SeekNextValue(ref index);
                }
                index = -1;
                obj2 = this.altRowInfo.SeekNextValue(ref index);
                while (index > -1)
                {
                    if ((obj2 is ICanSerializeXml) && !((ICanSerializeXml) obj2).CanSerializeXml)
                    {
                        return false;
                    }
                    obj2 = this.altRowInfo.SeekNextValue(ref index);
                }
                // Cells are visited through FindNextRow and FindNextColumn, both started from -1
                // so the first occupied position is included.
                int row = this.cellInfo.FindNextRow(-1);
                while (row != -1)
                {
                    index = this.cellInfo.FindNextColumn(row, -1);
                    while (index > -1)
                    {
                        obj2 = this.cellInfo[row, index];
                        if ((obj2 is ICanSerializeXml) && !((ICanSerializeXml) obj2).CanSerializeXml)
                        {
                            return false;
                        }
                        index = this.cellInfo.FindNextColumn(row, index);
                    }
                    row = this.cellInfo.FindNextRow(row);
                }
                return true;
            }
        }

        /// <summary>
        /// Setting a new count of at least 2 resizes altRowInfo and raises a whole-sheet
        /// CellsUpdated with every position -1. Values below 2 and the current value are ignored
        /// without an event; setting 1, for example, leaves the count unchanged and nothing fires.
        /// </summary>
        public override int AltRowCount
        {
            get
            {
                return this.altRowCount;
            }
            set
            {
                if ((this.altRowCount != value) && (2 <= value))
                {
                    this.altRowCount = value;
                    this.altRowInfo.Length = value;
                    this.FireChanged(-1, -1, -1, -1, SheetStyleModelEventType.CellsUpdated);
                }
            }
        }

        public virtual int ColumnCount
        {
            get
            {
                return this.columnCount;
            }
        }

        public virtual int RowCount
        {
            get
            {
                return this.rowCount;
            }
        }

        /// <summary>
        /// Setting the parent moves the Changed subscription: the old parent is unhooked before the
        /// new one is hooked, so assigning the same parent again still leaves exactly one
        /// subscription.
        /// </summary>
        public virtual ISheetStyleModel Parent
        {
            get
            {
                return this.parent;
            }
            set
            {
                if (this.parent != null)
                {
                    this.parent.Changed -= new SheetStyleModelEventHandler(this.OnParentChanged);
                }
                this.parent = value;
                if (this.parent != null)
                {
                    this.parent.Changed += new SheetStyleModelEventHandler(this.OnParentChanged);
                }
            }
        }

        public virtual NamedStyleCollection NamedStyles
        {
            get
            {
                return this.namedStyles2;
            }
            // Null is replaced by an empty collection so string entries can always be looked up;
            // existing entries keep their names and from now on resolve against the new
            // collection.
            set
            {
                if (value == null)
                {
                    this.namedStyles2 = new NamedStyleCollection();
                    return;
                }
                this.namedStyles2 = value;
            }
        }

        /// <summary>
        /// Normalises a value and stores it at (row, column) through SetRawStyle. Null and an empty
        /// string clear the entry; a NamedStyle with a non-empty name is stored as its name, so
        /// later edits to that named style are seen through lookup; any other StyleInfo, including
        /// a NamedStyle with an empty name, is stored as a new StyleInfo built from it rather than
        /// the caller's instance. Returns that stored StyleInfo, or null when a name or nothing was
        /// stored.
        /// </summary>
        private StyleInfo StoreStyle(object style, int row, int column)
        {
            StyleInfo info = null;
            if (style == null)
            {
                this.SetRawStyle(row, column, null);
                return null;
            }
            // A value of any other type stores nothing and keeps the previous entry.
            if (style is string)
            {
                string str = (string) style;
                this.SetRawStyle(row, column, (str.Length > 0) ? str : null);
            }
            else if ((style is NamedStyle) && (((NamedStyle) style).Name.Length > 0))
            {
                NamedStyle namedStyle = (NamedStyle) style;
                this.SetRawStyle(row, column, namedStyle.Name);
            }
            else if (style is StyleInfo)
            {
                info = new StyleInfo((StyleInfo) style);
                this.SetRawStyle(row, column, info);
            }
            return info;
        }

        /// <summary>
        /// Maps a position to its store: (r, c) inside the sheet is a cell, (r, -1) a row, (-1, c)
        /// a column, (-1, -1) the sheet and (i, -2) alternating slot i. For example (5, -1) reads
        /// rowInfo[5] and (1, -2) reads altRowInfo[1]. Anything else, such as an alternating index
        /// at or above altRowCount or a row at or past rowCount, yields null.
        /// </summary>
        private object GetRawStyle(int row, int column)
        {
            object obj2 = null;
            if ((0 <= row) && (row < this.rowCount) && (0 <= column) && (column < this.columnCount))
            {
                obj2 = this.cellInfo[row, column];
            }
            else if ((0 <= row) && (row < this.rowCount) && (column == -1))
            {
                obj2 = this.rowInfo[row];
            }
            else if ((row == -1) && (0 <= column) && (column < this.columnCount))
            {
                obj2 = this.columnInfo[column];
            }
            else if ((row == -1) && (column == -1))
            {
                obj2 = this.sheetInfo2;
            }
            else if ((column == -2) && (0 <= row) && (row < this.altRowCount))
            {
                obj2 = this.altRowInfo[row];
            }
            return obj2;
        }

        /// <summary>
        /// Writes with the same addressing as GetRawStyle and silently ignores positions that match
        /// none of the cases. No event is raised here; callers fire Changed themselves.
        /// </summary>
        private void SetRawStyle(int row, int column, object value)
        {
            if ((0 <= row) && (row < this.rowCount) && (0 <= column) && (column < this.columnCount))
            {
                this.cellInfo[row, column] = value;
            }
            else if ((column == -1) && (0 <= row) && (row < this.rowCount))
            {
                this.rowInfo[row] = value;
            }
            else if ((row == -1) && (0 <= column) && (column < this.columnCount))
            {
                this.columnInfo[column] = value;
            }
            else if ((row == -1) && (column == -1))
            {
                // A new sheet-level entry invalidates the cached composed sheet style, so both
                // cache fields are cleared and the next compose starts over.
                this.sheetInfo2 = value;
                this.cachedSheetStyle = null;
                this.cachedStamp = 0L;
            }
            else if ((column == -2) && (0 <= row) && (row < this.altRowCount))
            {
                this.altRowInfo[row] = value;
            }
        }

        /// <summary>
        /// Parent changes are raised again as this model's own Changed event with the same range
        /// and type, so listeners of this model see parent edits too.
        /// </summary>
        private void OnParentChanged(object sender, SheetStyleModelEventArgs e)
        {
            this.FireChanged(e.Row, e.Column, e.RowCount, e.ColumnCount, e.Type);
        }

        /// <summary>
        /// Compares the character set of two cell types. Only TextCellType and ComboBoxCellType
        /// carry one; any other type, including null, counts as Ascii. So null against a
        /// TextCellType set to Ascii returns false, while null against one with another set returns
        /// true.
        /// </summary>
        internal static bool HasDifferentCharacterSet(ICellType oldType, ICellType newType)
        {
            CharacterSet ascii = CharacterSet.Ascii;
            CharacterSet set2 = CharacterSet.Ascii;
            if (newType is TextCellType)
            {
                set2 = ((TextCellType) newType).CharacterSet;
            }
            else if (newType is ComboBoxCellType)
            {
                set2 = ((ComboBoxCellType) newType).CharacterSet;
            }
            if (oldType is TextCellType)
            {
                ascii = ((TextCellType) oldType).CharacterSet;
            }
            else if (oldType is ComboBoxCellType)
            {
                ascii = ((ComboBoxCellType) oldType).CharacterSet;
            }
            return !(ascii == set2);
        }

        /// <summary>
        /// Secondary change notification used for input-related style changes and by Clear;
        /// separate from the Changed event raised by FireChanged. The accessors are synchronized on
        /// this instance.
        /// </summary>
        internal event StyleChangedHandler StyleChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.styleChanged += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.styleChanged -= value;
            }
        }

        /// <summary>
        /// Raises StyleChanged when a style change affects input handling. The old value may be a
        /// StyleInfo or a style name resolved through namedStyles2. It fires when a new style
        /// brings an ImeMode, InputScope or ImeSentenceMode where no old style existed, when any of
        /// the three differ between old and new, or when the cell types differ in character set.
        /// The event always covers the single position (row, column); the count and type arguments
        /// are not passed on.
        /// </summary>
        internal void NotifyInputStyleChanged(object oldValue, StyleInfo newInfo, int row, int column, int rowCount, int columnCount, SheetStyleModelEventType type)
        {
            StyleInfo info = oldValue as StyleInfo;
            if (((info == null) && (oldValue is string)) && (this.namedStyles2 != null))
            {
                info = this.namedStyles2.Find((string) oldValue);
            }
            // Example: an old entry of null and a new style with ImeMode set make newInputSettings
            // true and the event fires; old and new both null make all three tests false and
            // nothing fires.
            bool newInputSettings = (info == null) && (newInfo != null) && ((newInfo.ImeMode != ImeMode.Inherit) || (newInfo.InputScope != InputScope.Inherit) || (newInfo.ImeSentenceMode != ImeSentenceMode.None));
            bool changedInputSettings = (info != null) && (newInfo != null) && ((info.ImeMode != newInfo.ImeMode) || (info.InputScope != newInfo.InputScope) || (info.ImeSentenceMode != newInfo.ImeSentenceMode));
            if (newInputSettings || changedInputSettings || HasDifferentCharacterSet((info == null) ? null : info.CellType, (newInfo == null) ? null : newInfo.CellType))
            {
                this.FireChangedEvent2(row, column, 1, 1, SheetStyleModelEventType.CellsUpdated);
            }
        }

        /// <summary>
        /// Packs the range into StyleChangedEventArgs and raises StyleChanged.
        /// </summary>
        internal void FireChangedEvent2(int row, int column, int rowCount, int columnCount, SheetStyleModelEventType type)
        {
            this.RaiseStyleChanged(new StyleChangedEventArgs(row, column, rowCount, columnCount, type));
        }

        private void RaiseStyleChanged(StyleChangedEventArgs e)
        {
            // The delegate is checked for null so raising with no subscribers does nothing.
            if (this.styleChanged != null)
            {
                this.styleChanged(this, e);
            }
        }

        /// <summary>
        /// Named-style XML output: propertyBag serves as the set of names already taken, and
        /// userSettings is used as the style list when it is a SortedList&lt;StyleInfo,
        /// NamedStyle&gt;.
        /// </summary>
        bool ISerializeSupport2.Serialize2(XmlTextWriter writer, Hashtable propertyBag, object userSettings)
        {
            return this.SerializeInternal(writer, propertyBag, userSettings as SortedList<StyleInfo, NamedStyle>, true);
        }

        /// <summary>
        /// Plain XML output: no property bag, no style list, and StyleInfo entries written inline.
        /// </summary>
        public virtual bool Serialize(XmlTextWriter w)
        {
            object x = null;
            return this.SerializeInternal(w, null, x as SortedList<StyleInfo, NamedStyle>, false);
        }

        /// <summary>
        /// Writes the model in this order: size attributes, AltRowCount, Parent, named styles,
        /// sheet style, alternating styles, column, row and cell styles, parse formats and
        /// conditional formats. In named-style mode the column, row and cell sections are first
        /// written to a memory buffer while their StyleInfo entries are replaced by generated named
        /// styles; the full named style list is then written to the real output and the buffer
        /// handed on after it, so a reader meets every name before it is used.
        /// </summary>
        internal virtual bool SerializeInternal(XmlTextWriter xmlWriter, Hashtable propertyBag, SortedList<StyleInfo, NamedStyle> styleList, bool useNamedStyles)
        {
            SortedList<StyleInfo, NamedStyle> list = styleList;
            // Base name for generated named styles; MakeUniqueName appends an underscore and an
            // index.
            string str = "N_s_f";
            xmlWriter.WriteAttributeString("Rows", this.RowCount.ToString(CultureInfo.InvariantCulture));
            xmlWriter.WriteAttributeString("Columns", this.ColumnCount.ToString(CultureInfo.InvariantCulture));
            xmlWriter.WriteElementString("AltRowCount", this.AltRowCount.ToString(CultureInfo.InvariantCulture));
            if ((this.Parent != null) && Serializer.CanSerializeObject(this.Parent))
            {
                Serializer.SerializeObject(this.Parent, "Parent", xmlWriter);
            }
            MemoryStream stream = new MemoryStream();
            XmlTextWriter writer = null;
            XmlTextWriter writer2 = null;
            // The buffer and the fresh style list are set up only when the model already has named
            // styles; without any, list stays as the caller passed it. In plain mode the
            // collection is written here, ahead of every style that may refer to it.
            if ((this.NamedStyles != null) && (this.NamedStyles.Count > 0))
            {
                if (!useNamedStyles)
                {
                    Serializer.SerializeObject(this.NamedStyles, "NamedStyles", xmlWriter, Assembly.GetExecutingAssembly());
                }
                else
                {
                    list = new SortedList<StyleInfo, NamedStyle>(new StyleInfoComparer());
                    writer = new XmlTextWriter(stream, Encoding.UTF8);
                }
            }
            // The sheet style is written as a Name attribute when it is a name, or as a serialized
            // StyleInfo when it has settings; an empty StyleInfo writes nothing.
            if (this.sheetInfo2 is string)
            {
                xmlWriter.WriteStartElement("DefaultStyle");
                xmlWriter.WriteAttributeString("Name", (string) this.sheetInfo2);
                xmlWriter.WriteEndElement();
            }
            else if ((this.sheetInfo2 is StyleInfo) && !((StyleInfo) this.sheetInfo2).IsEmpty)
            {
                Serializer.SerializeObject(this.sheetInfo2, "DefaultStyle", xmlWriter, Assembly.GetExecutingAssembly());
            }
            // Alternating styles are written before the writer swap, so they go straight to the
            // output and stay inline even in named-style mode. The container element is opened
            // lazily on the first entry worth writing, so an all-empty store writes nothing.
            if (this.altRowInfo.UsedLength > 0)
            {
                bool flag3 = false;
                int num2 = -1;
                object obj3 = this.altRowInfo.SeekNextValue(ref num2);
                while (num2 != -1)
                {
                    // Only StyleInfo entries that are empty are skipped; names and other objects
                    // are always written.
                    if (!(obj3 is StyleInfo) || !((StyleInfo) obj3).IsEmpty)
                    {
                        if (!flag3)
                        {
                            xmlWriter.WriteStartElement("AltRowStyles");
                            flag3 = true;
                        }
                        xmlWriter.WriteStartElement("AltRowStyle");
                        xmlWriter.WriteAttributeString("Index", num2.ToString(CultureInfo.InvariantCulture));
                        if (obj3 is string)
                        {
                            xmlWriter.WriteAttributeString("Name", (string) obj3);
                        }
                        else
                        {
                            Serializer.SerializeObject(obj3, (string) null, xmlWriter, Assembly.GetExecutingAssembly());
                        }
                        xmlWriter.WriteEndElement();
                    }
                    obj3 = this.altRowInfo.SeekNextValue(ref num2);
                }
                if (flag3)
                {
                    xmlWriter.WriteEndElement();
                }
            }
            // From here on column, row and cell styles go into the memory buffer; writer2 keeps
            // the real output so it can be restored afterwards.
            if (useNamedStyles && (writer != null))
            {
                writer2 = xmlWriter;
                xmlWriter = writer;
            }
            if (this.columnInfo.UsedLength > 0)
            {
                bool flag4 = false;
                int num4 = -1;
                object obj4 = this.columnInfo.SeekNextValue(ref num4);
                while (num4 != -1)
                {
                    if (!(obj4 is StyleInfo) || !((StyleInfo) obj4).IsEmpty)
                    {
                        if (!flag4)
                        {
                            xmlWriter.WriteStartElement("ColumnStyles");
                            flag4 = true;
                        }
                        xmlWriter.WriteStartElement(this.XmlName("ColumnStyle"));
                        xmlWriter.WriteAttributeString(this.XmlName("Index"), num4.ToString(CultureInfo.InvariantCulture));
                        if (obj4 is string)
                        {
                            xmlWriter.WriteAttributeString(this.XmlName("Name"), (string) obj4);
                        }
                        else if (obj4 is StyleInfo)
                        {
                            // In named-style mode a StyleInfo is not written inline: it is
                            // replaced by a generated NamedStyle and only its name is written, so
                            // identical column, row and cell styles share one entry.
                            if (useNamedStyles)
                            {
                                StyleInfo info4 = obj4 as StyleInfo;
                                if (info4 != null)
                                {
                                    NamedStyle style3 = this.GetOrCreateNamedStyle(propertyBag, list, str, info4);
                                    xmlWriter.WriteAttributeString(this.XmlName("Name"), style3.Name);
                                }
                            }
                            else
                            {
                                Serializer.SerializeObject(obj4, (string) null, xmlWriter, Assembly.GetExecutingAssembly());
                            }
                        }
                        xmlWriter.WriteEndElement();
                    }
                    obj4 = this.columnInfo.SeekNextValue(ref num4);
                }
                if (flag4)
                {
                    xmlWriter.WriteEndElement();
                }
            }
            if (this.rowInfo.UsedLength > 0)
            {
                bool flag5 = false;
                int num6 = -1;
                object obj5 = this.rowInfo.SeekNextValue(ref num6);
                while (num6 != -1)
                {
                    if (!(obj5 is StyleInfo) || !((StyleInfo) obj5).IsEmpty)
                    {
                        if (!flag5)
                        {
                            xmlWriter.WriteStartElement("RowStyles");
                            flag5 = true;
                        }
                        xmlWriter.WriteStartElement(this.XmlName("RowStyle"));
                        xmlWriter.WriteAttributeString(this.XmlName("Index"), num6.ToString(CultureInfo.InvariantCulture));
                        if (obj5 is string)
                        {
                            xmlWriter.WriteAttributeString(this.XmlName("Name"), (string) obj5);
                        }
                        else if (useNamedStyles)
                        {
                            StyleInfo info5 = obj5 as StyleInfo;
                            if (info5 != null)
                            {
                                NamedStyle style4 = this.GetOrCreateNamedStyle(propertyBag, list, str, info5);
                                xmlWriter.WriteAttributeString(this.XmlName("Name"), style4.Name);
                            }
                        }
                        else
                        {
                            Serializer.SerializeObject(obj5, (string) null, xmlWriter, Assembly.GetExecutingAssembly());
                        }
                        xmlWriter.WriteEndElement();
                    }
                    obj5 = this.rowInfo.SeekNextValue(ref num6);
                }
                if (flag5)
                {
                    xmlWriter.WriteEndElement();
                }
            }
            // Cells are visited row by row through FindNextRow and FindNextColumn, each started at
            // -1, giving row-major order.
            if (this.cellInfo.UsedRows > 0)
            {
                bool flag6 = false;
                int num8 = this.cellInfo.FindNextRow(-1);
                while (num8 != -1)
                {
                    int num9 = this.cellInfo.FindNextColumn(num8, -1);
                    while (num9 != -1)
                    {
                        object obj6 = this.cellInfo[num8, num9];
                        if (!(obj6 is StyleInfo) || !((StyleInfo) obj6).IsEmpty || ((obj6 is NamedStyle) && (((NamedStyle) obj6).Name.Length > 0)))
                        {
                            if (!flag6)
                            {
                                xmlWriter.WriteStartElement("CellStyles");
                                flag6 = true;
                            }
                            xmlWriter.WriteStartElement(this.XmlName("CellStyle"));
                            xmlWriter.WriteAttributeString(this.XmlName("Row"), num8.ToString(CultureInfo.InvariantCulture));
                            xmlWriter.WriteAttributeString(this.XmlName("Column"), num9.ToString(CultureInfo.InvariantCulture));
                            if (obj6 is string)
                            {
                                xmlWriter.WriteAttributeString(this.XmlName("Name"), (string) obj6);
                            }
                            else if (useNamedStyles)
                            {
                                StyleInfo info6 = obj6 as StyleInfo;
                                if (info6 != null)
                                {
                                    NamedStyle style5 = this.GetOrCreateNamedStyle(propertyBag, list, str, info6);
                                    xmlWriter.WriteAttributeString(this.XmlName("Name"), style5.Name);
                                }
                            }
                            else
                            {
                                Serializer.SerializeObject(obj6, (string) null, xmlWriter, Assembly.GetExecutingAssembly());
                            }
                            xmlWriter.WriteEndElement();
                        }
                        num9 = this.cellInfo.FindNextColumn(num8, num9);
                    }
                    num8 = this.cellInfo.FindNextRow(num8);
                }
                if (flag6)
                {
                    xmlWriter.WriteEndElement();
                }
            }
            // Back on the real writer: a combined collection of the model's own named styles
            // followed by every generated one is written as NamedStyles, then the buffered column,
            // row and cell sections are handed to SheetStreamHelper.CopyStream for output after
            // it.
            if (useNamedStyles && (writer != null))
            {
                xmlWriter = writer2;
                NamedStyleCollection ss = new NamedStyleCollection();
                foreach (NamedStyle style6 in this.NamedStyles)
                {
                    ss.Add(style6);
                }
                foreach (NamedStyle style7 in list.Values)
                {
                    ss.Add(style7);
                }
                Serializer.SerializeObject(ss, "NamedStyles", xmlWriter, Assembly.GetExecutingAssembly());
                SheetStreamHelper.CopyStream(writer, xmlWriter);
            }
            // Each parse format becomes a ParseFormat element with Row and Column attributes, its
            // FormatString, and a DateTimeFormatInfo or NumberFormatInfo child; a provider of any
            // other type is written without a provider child.
            if (this.parseFormats.UsedRows > 0)
            {
                xmlWriter.WriteStartElement("ParseFormats");
                int row = this.parseFormats.FindNextRow(-1);
                while (row != -1)
                {
                    int column = this.parseFormats.FindNextColumn(row, -1);
                    while (column != -1)
                    {
                        xmlWriter.WriteStartElement("ParseFormat");
                        xmlWriter.WriteAttributeString("Row", row.ToString(CultureInfo.InvariantCulture));
                        xmlWriter.WriteAttributeString("Column", column.ToString(CultureInfo.InvariantCulture));
                        object obj7 = this.parseFormats[row, column];
                        Serializer.SerializeString(((ParseFormatEntry) obj7).formatString, "FormatString", xmlWriter);
                        if (((ParseFormatEntry) obj7).formatProvider is DateTimeFormatInfo)
                        {
                            Serializer.SerializeDateTimeFormatInfo((DateTimeFormatInfo) ((ParseFormatEntry) obj7).formatProvider, "DateTimeFormatInfo", xmlWriter);
                        }
                        else if (((ParseFormatEntry) obj7).formatProvider is NumberFormatInfo)
                        {
                            Serializer.SerializeNumberFormatInfo((NumberFormatInfo) ((ParseFormatEntry) obj7).formatProvider, "NumberFormatInfo", xmlWriter);
                        }
                        xmlWriter.WriteEndElement();
                        column = this.parseFormats.FindNextColumn(row, column);
                    }
                    row = this.parseFormats.FindNextRow(row);
                }
                xmlWriter.WriteEndElement();
            }
            // Conditional formats are written sheet level first, then rows, columns and cells.
            // Each collection becomes its own ConditionalFormats element whose Row and Column
            // attributes give its anchor; an absent attribute reads back as -1.
            if ((this.conditionalFormatCellInfo.UsedRows > 0) || (this.conditionalFormatRowInfo.Length > 0) || (this.conditionalFormatColumnInfo.Length > 0) || (this.sheetConditionalFormats.Count > 0))
            {
                xmlWriter.WriteStartElement("ConditionalFormatCollections");
                for (int i = 0; i < this.sheetConditionalFormats.Count; i++)
                {
                    xmlWriter.WriteStartElement("ConditionalFormats");
                    this.sheetConditionalFormats[i].Serialize(xmlWriter, -1, -1);
                    xmlWriter.WriteEndElement();
                }
                int index = 0;
                while (index < this.conditionalFormatRowInfo.Length)
                {
                    if (this.conditionalFormatRowInfo[index] != null)
                    {
                        xmlWriter.WriteStartElement("ConditionalFormats");
                        xmlWriter.WriteAttributeString("Row", index.ToString(CultureInfo.InvariantCulture));
                        ConditionalFormatCollection formats = (ConditionalFormatCollection) this.conditionalFormatRowInfo[index];
                        formats.Serialize(xmlWriter, index, -1);
                        xmlWriter.WriteEndElement();
                    }
                    index++;
                }
                int key = 0;
                while (key < this.conditionalFormatColumnInfo.Length)
                {
                    if (this.conditionalFormatColumnInfo[key] != null)
                    {
                        xmlWriter.WriteStartElement("ConditionalFormats");
                        xmlWriter.WriteAttributeString("Column", key.ToString(CultureInfo.InvariantCulture));
                        ConditionalFormatCollection formats2 = (ConditionalFormatCollection) this.conditionalFormatColumnInfo[key];
                        formats2.Serialize(xmlWriter, -1, key);
                        xmlWriter.WriteEndElement();
                    }
                    key++;
                }
                int num12 = this.conditionalFormatCellInfo.FindNextRow(-1);
                while (num12 != -1)
                {
                    int num13 = this.conditionalFormatCellInfo.FindNextColumn(num12, -1);
                    while (num13 != -1)
                    {
                        xmlWriter.WriteStartElement("ConditionalFormats");
                        xmlWriter.WriteAttributeString("Row", num12.ToString(CultureInfo.InvariantCulture));
                        xmlWriter.WriteAttributeString("Column", num13.ToString(CultureInfo.InvariantCulture));
                        ConditionalFormatCollection formats3 = (ConditionalFormatCollection) this.conditionalFormatCellInfo[num12, num13];
                        formats3.Serialize(xmlWriter, num12, num13);
                        xmlWriter.WriteEndElement();
                        num13 = this.conditionalFormatCellInfo.FindNextColumn(num12, num13);
                    }
                    num12 = this.conditionalFormatCellInfo.FindNextRow(num12);
                }
                xmlWriter.WriteEndElement();
            }
            // The writer always reports success; failures inside Serializer calls surface as
            // exceptions.
            return true;
        }

        /// <summary>
        /// Inserts count rows at row; row may equal rowCount, which appends at the end. Every
        /// row-indexed store takes the same insertion so indexes stay aligned, except
        /// filteredRowInfo while filter changes are being ignored. For example, with 10 rows
        /// AddRows(10, 2) leaves 12 rows and raises RowsAdded for (10, -1, 2, -1). Alternating
        /// slots are not touched.
        /// </summary>
        void IRangeSupport.AddRows(int row, int count)
        {
            if ((0 <= row) && (row <= this.rowCount))
            {
                this.rowInfo.InsertRange(row, count);
                this.cellInfo.InsertRows(row, count);
                this.conditionalFormatRowInfo.InsertRange(row, count);
                this.conditionalFormatCellInfo.InsertRows(row, count);
                if (!this.ignoreFilterInfoChanging)
                {
                    this.filteredRowInfo.InsertRange(row, count);
                }
                this.parseFormats.InsertRows(row, count);
                this.rowCount += count;
                this.FireChanged(row, -1, count, -1, SheetStyleModelEventType.RowsAdded);
            }
        }

        /// <summary>
        /// Column counterpart of AddRows: column styles, the cell matrix, column conditional
        /// formats, cell conditional formats and parse formats all take the same insertion, and
        /// column may equal columnCount to append.
        /// </summary>
        void IRangeSupport.AddColumns(int column, int count)
        {
            if ((0 <= column) && (column <= this.columnCount))
            {
                this.columnInfo.InsertRange(column, count);
                this.cellInfo.InsertColumns(column, count);
                this.conditionalFormatColumnInfo.InsertRange(column, count);
                this.conditionalFormatCellInfo.InsertColumns(column, count);
                this.parseFormats.InsertColumns(column, count);
                this.columnCount += count;
                this.FireChanged(-1, column, -1, count, SheetStyleModelEventType.ColumnsAdded);
            }
        }

        /// <summary>
        /// Removes count rows starting at row, which must be an existing row. The same range leaves
        /// every row-indexed store, and rowCount is reduced by count before RowsRemoved is raised.
        /// </summary>
        void IRangeSupport.RemoveRows(int row, int count)
        {
            if ((0 <= row) && (row < this.rowCount))
            {
                this.rowInfo.RemoveRange(row, count);
                this.cellInfo.RemoveRows(row, count);
                this.conditionalFormatRowInfo.RemoveRange(row, count);
                this.conditionalFormatCellInfo.RemoveRows(row, count);
                if (!this.ignoreFilterInfoChanging)
                {
                    this.filteredRowInfo.RemoveRange(row, count);
                }
                this.parseFormats.RemoveRows(row, count);
                this.rowCount -= count;
                this.FireChanged(row, -1, count, -1, SheetStyleModelEventType.RowsRemoved);
            }
        }

        /// <summary>
        /// Column counterpart of RemoveRows, keeping every column-indexed store aligned the same
        /// way.
        /// </summary>
        void IRangeSupport.RemoveColumns(int column, int count)
        {
            if ((0 <= column) && (column < this.columnCount))
            {
                this.columnInfo.RemoveRange(column, count);
                this.cellInfo.RemoveColumns(column, count);
                this.conditionalFormatColumnInfo.RemoveRange(column, count);
                this.conditionalFormatCellInfo.RemoveColumns(column, count);
                this.parseFormats.RemoveColumns(column, count);
                this.columnCount -= count;
                this.FireChanged(-1, column, -1, count, SheetStyleModelEventType.ColumnsRemoved);
            }
        }

        /// <summary>
        /// Next row after row that holds a cell style, a cell conditional format or, unless
        /// stylesOnly is set, a parse format. When both searches find a row the smaller wins:
        /// styles next at 7 and parse formats at 4 give 4, and styles at -1 with parse formats at 4
        /// also give 4.
        /// </summary>
        internal int NextStyledRow(int row, bool stylesOnly)
        {
            int num = this.NextNonEmptyRow(row);
            if (stylesOnly)
            {
                return num;
            }
            int num2 = this.parseFormats.FindNextRow(row);
            if (num == -1)
            {
                return num2;
            }
            if (num2 != -1)
            {
                return Math.Min(num, num2);
            }
            return num;
        }

        /// <summary>
        /// Column counterpart of NextStyledRow within one row, combining NextNonEmptyColumnInRow
        /// with the parse formats in the same way.
        /// </summary>
        private int NextStyledColumn(int row, int column, bool stylesOnly)
        {
            int num = this.NextNonEmptyColumnInRow(row, column);
            if (stylesOnly)
            {
                return num;
            }
            int num2 = this.parseFormats.FindNextColumn(row, column);
            if (num == -1)
            {
                return num2;
            }
            if (num2 != -1)
            {
                return Math.Min(num, num2);
            }
            return num;
        }

        /// <summary>
        /// Each read returns a new cursor over this model.
        /// </summary>
        internal DefaultSheetStyleModel.StyleEnumerator EnumStyle
        {
            get
            {
                return new DefaultSheetStyleModel.StyleEnumerator(this);
            }
        }

        /// <summary>
        /// Finds the effective cell type from already fetched cell and row entries: the first
        /// StyleInfo with a non-null CellType wins, checked in the order cell, row, column entry,
        /// then sheet. The sheet fallback is defaultStyleInfo when set, else the composed
        /// sheet-level style including the parent. Alternating and filtered-row styles are not
        /// consulted.
        /// </summary>
        internal virtual ICellType GetCompositeCellType(object cellStyle, object rowStyle, int column)
        {
            StyleInfo info = cellStyle as StyleInfo;
            if ((info == null) || (info.CellType == null))
            {
                info = rowStyle as StyleInfo;
                if ((info == null) || (info.CellType == null))
                {
                    object obj2 = this.columnInfo[column];
                    info = (obj2 != null) ? this.GetStyleInfoFromObject(this.columnInfo[column]) : null;
                    if ((info == null) || (info.CellType == null))
                    {
                        info = (this.defaultStyleInfo == null) ? this.GetCompositeInfo(-1, -1, -1, null) : this.defaultStyleInfo;
                    }
                }
            }
            if (info == null)
            {
                return null;
            }
            return info.CellType;
        }

        /// <summary>
        /// Same precedence as the overload above but reading the cell and row entries from the
        /// stores; skipCell ignores the cell entry so the row, column or sheet cell type is
        /// returned.
        /// </summary>
        internal virtual ICellType GetCompositeCellType(int row, int column, bool skipCell)
        {
            StyleInfo info = skipCell ? null : this.GetStyleInfoFromObject(this.cellInfo[row, column]);
            if ((info == null) || (info.CellType == null))
            {
                info = this.GetStyleInfoFromObject(this.rowInfo[row]);
                if ((info == null) || (info.CellType == null))
                {
                    info = this.GetStyleInfoFromObject(this.columnInfo[column]);
                    if ((info == null) || (info.CellType == null))
                    {
                        info = this.GetCompositeInfo(-1, -1, -1, null);
                    }
                }
            }
            if (info == null)
            {
                return null;
            }
            return info.CellType;
        }

        /// <summary>
        /// Filter-path compose: delegates to the IStyleCompositor version with alternating styles
        /// included.
        /// </summary>
        StyleInfo IOptimizedFilterStyleModel.GetCompositeInfo(int row, int column, int altIndex, StyleInfo destInfo)
        {
            return ((IStyleCompositor) this).GetCompositeInfo(row, column, altIndex, destInfo, false);
        }

        /// <summary>
        /// Compose variant that applies each level through namedStyles2.MergeParentChain rather
        /// than ComposeInto. It starts from the cached sheet style when valid, otherwise from a
        /// sheet-level compose through IStyleComposer (which also refreshes the cache), then adds
        /// the alternating, column, row and cell levels. There is no filtered-row level, and only a
        /// parse-aware CellType receives the parse format.
        /// </summary>
        StyleInfo IStyleCompositor.GetCompositeInfo(int row, int column, int altIndex, StyleInfo destInfo, bool skipAltRow)
        {
            bool flag = (this.cachedSheetStyle != null) && (this.cachedStamp == NamedStyleCollection.ChangeStamp);
            // A supplied destInfo that has settings is wiped with ResetAll so stale values do not
            // mix into the result.
            if (destInfo == null)
            {
                destInfo = new StyleInfo();
            }
            else if (!destInfo.IsEmpty)
            {
                destInfo.ResetAll();
            }
            if (flag)
            {
                destInfo = this.namedStyles2.MergeParentChain(this.cachedSheetStyle, destInfo, this.scratchStyle);
            }
            else
            {
                // Passing -1 for row, column and alternating index composes only the parent and
                // sheet levels; the remaining levels follow below.
                destInfo = ((IStyleComposer) this).GetCompositeInfo(-1, -1, -1, destInfo, skipAltRow);
            }
            // Each level is skipped when its store holds no entries at all, which avoids lookups
            // on sparse stores in the common unstyled case.
            if (!skipAltRow && (0 <= altIndex) && (altIndex < this.altRowCount) && (this.altRowInfo.TotalNonNullCount > 0))
            {
                this.namedStyles2.MergeParentChain(this.altRowInfo[altIndex], destInfo, this.scratchStyle);
            }
            bool flag2 = (0 <= row) && (row < this.rowCount);
            bool flag3 = (0 <= column) && (column < this.columnCount);
            if (flag3 && (this.columnInfo.TotalNonNullCount > 0))
            {
                this.namedStyles2.MergeParentChain(this.columnInfo[column], destInfo, this.scratchStyle);
            }
            if (flag2 && (this.rowInfo.TotalNonNullCount > 0))
            {
                this.namedStyles2.MergeParentChain(this.rowInfo[row], destInfo, this.scratchStyle);
            }
            if (flag2 && (0 <= column) && (column < this.columnCount) && (this.cellInfo.ElementCount > 0))
            {
                this.namedStyles2.MergeParentChain(this.cellInfo[row, column], destInfo, this.scratchStyle);
            }
            // Parse formats belong to real cells only, so both indexes must lie inside the sheet.
            if ((flag2 & flag3) && (destInfo.CellType is IParseFormatSupport))
            {
                IParseFormatSupport cellType = (IParseFormatSupport) destInfo.CellType;
                string formatString = string.Empty;
                IFormatProvider info = null;
                this.GetParseFormat(row, column, ref formatString, ref info);
                cellType.SetParseFormat(row, column, formatString, info);
            }
            return destInfo;
        }

        /// <summary>
        /// Fast lookup of the cell type and formatter for one cell, used by filtering. Cell, row
        /// and column entries are checked in that order and each fills only what is still null; num
        /// counts the two results and the method returns as soon as both are found. For example a
        /// cell style with only a CellType and a row style with only a Formatter end the search at
        /// the row.
        /// </summary>
        void IOptimizedFilterStyleModel.GetCompositeCellType(int row, int column, out ICellType outCt, out IFormatter outFmt)
        {
            outCt = null;
            outFmt = null;
            int num = 0;
            object obj2 = this.cellInfo[row, column];
            if (obj2 != null)
            {
                StyleInfo styleInfoFromObject = this.GetStyleInfoFromObject(obj2);
                if (styleInfoFromObject != null)
                {
                    outCt = styleInfoFromObject.CellType;
                    if (outCt != null)
                    {
                        num++;
                    }
                    outFmt = styleInfoFromObject.Formatter;
                    if (outFmt != null)
                    {
                        num++;
                    }
                    if (num == 2)
                    {
                        return;
                    }
                }
            }
            obj2 = this.rowInfo[row];
            if (obj2 != null)
            {
                StyleInfo info3 = this.GetStyleInfoFromObject(obj2);
                if (info3 != null)
                {
                    if (outCt == null)
                    {
                        outCt = info3.CellType;
                        if (outCt != null)
                        {
                            num++;
                        }
                    }
                    if (outFmt == null)
                    {
                        outFmt = info3.Formatter;
                        if (outFmt != null)
                        {
                            num++;
                        }
                    }
                    if (num == 2)
                    {
                        return;
                    }
                }
            }
            obj2 = this.columnInfo[column];
            if (obj2 != null)
            {
                StyleInfo info4 = this.GetStyleInfoFromObject(obj2);
                if (info4 != null)
                {
                    if (outCt == null)
                    {
                        outCt = info4.CellType;
                        if (outCt != null)
                        {
                            num++;
                        }
                    }
                    if (outFmt == null)
                    {
                        outFmt = info4.Formatter;
                        if (outFmt != null)
                        {
                            num++;
                        }
                    }
                    if (num == 2)
                    {
                        return;
                    }
                }
            }
            // Whatever is still missing comes from a compose at sheet level with this row's
            // alternating slot; with 2 slots, row 7 uses slot 1.
            StyleInfo compositeInfo = this.GetCompositeInfo(-1, -1, row % this.altRowCount, null);
            if (outCt == null)
            {
                outCt = compositeInfo.CellType;
            }
            if (outFmt == null)
            {
                outFmt = compositeInfo.Formatter;
            }
            // The parse format is handed to the formatter only on this fallback path; the early
            // returns above leave it unset.
            IParseFormatSupport support = outFmt as IParseFormatSupport;
            if (support != null)
            {
                string formatString = string.Empty;
                IFormatProvider info6 = null;
                this.GetParseFormat(row, column, ref formatString, ref info6);
                support.SetParseFormat(row, column, formatString, info6);
            }
        }

        /// <summary>
        /// Read by both NextNonEmptyRow overloads below.
        /// </summary>
        bool IOptimizedFilterStyleModel.IncludeCellLocked
        {
            get
            {
                return this.includeCellLocked;
            }
            set
            {
                this.includeCellLocked = value;
            }
        }

        /// <summary>
        /// Finds the next row after row whose row-level style has something the filter shows: the
        /// resolved fore colour when useForeColor is true, else the back colour, or, when
        /// includeCellLocked is set, a Locked setting or a lock colour of the same kind. Row
        /// entries naming an unknown style are skipped. Returns a negative value when no row
        /// qualifies.
        /// </summary>
        int IOptimizedFilterStyleModel.NextNonEmptyRow(int row, bool useForeColor)
        {
            while (true)
            {
                // SeekNextNonNull moves row to the next row with a row entry; a negative value
                // means none is left.
                this.rowInfo.SeekNextNonNull(ref row);
                if (row < 0)
                {
                    break;
                }
                StyleInfo styleInfoFromObject = this.GetStyleInfoFromObject(this.rowInfo[row]);
                if (styleInfoFromObject == null)
                {
                    continue;
                }
                if (useForeColor)
                {
                    if (!this.ResolveForeColor(styleInfoFromObject).IsEmpty)
                    {
                        break;
                    }
                    if (this.includeCellLocked && (styleInfoFromObject.IsPropertySet(SheetStyleProperty.Locked) || !this.ResolveLockForeColor(styleInfoFromObject).IsEmpty))
                    {
                        break;
                    }
                }
                if (!useForeColor)
                {
                    if (!this.ResolveBackColor(styleInfoFromObject).IsEmpty)
                    {
                        break;
                    }
                    if (this.includeCellLocked && (styleInfoFromObject.IsPropertySet(SheetStyleProperty.Locked) || !this.ResolveLockBackColor(styleInfoFromObject).IsEmpty))
                    {
                        break;
                    }
                }
            }
            return row;
        }

        /// <summary>
        /// Cell-level counterpart of the row scan: FindNextRow yields rows holding any cell style,
        /// and each is tested on its entry at the given column. Rows whose entry at that column is
        /// empty are passed over, and -1 comes back when no further rows exist.
        /// </summary>
        int IOptimizedFilterStyleModel.NextNonEmptyRow(int row, int column, bool useForeColor)
        {
            while (true)
            {
                row = this.cellInfo.FindNextRow(row);
                if (row < 0)
                {
                    break;
                }
                StyleInfo styleInfoFromObject = this.GetStyleInfoFromObject(this.cellInfo[row, column]);
                if (styleInfoFromObject != null)
                {
                    if (useForeColor)
                    {
                        if (!this.ResolveForeColor(styleInfoFromObject).IsEmpty)
                        {
                            break;
                        }
                        if (this.includeCellLocked && (styleInfoFromObject.IsPropertySet(SheetStyleProperty.Locked) || !this.ResolveLockForeColor(styleInfoFromObject).IsEmpty))
                        {
                            break;
                        }
                    }
                    if (!useForeColor)
                    {
                        if (!this.ResolveBackColor(styleInfoFromObject).IsEmpty)
                        {
                            break;
                        }
                        if (this.includeCellLocked && (styleInfoFromObject.IsPropertySet(SheetStyleProperty.Locked) || !this.ResolveLockBackColor(styleInfoFromObject).IsEmpty))
                        {
                            break;
                        }
                    }
                }
            }
            return row;
        }

        /// <summary>
        /// Back colour after following the named-style parent chain.
        /// </summary>
        Color IOptimizedFilterStyleModel.GetCompositeBackColor(StyleInfo info)
        {
            return this.ResolveBackColor(info);
        }

        /// <summary>
        /// Lock back colour resolved through the parent chain: while the colour is empty and the
        /// style names a parent, that parent is looked up in namedStyles2 and read. A parent that
        /// cannot be found ends the walk with the colour found so far.
        /// </summary>
        private Color ResolveLockBackColor(StyleInfo info)
        {
            Color lockBackColor = info.LockBackColor;
            while (lockBackColor.IsEmpty && !string.IsNullOrEmpty(info.Parent))
            {
                info = this.namedStyles2.Find(info.Parent);
                if (info == null)
                {
                    break;
                }
                lockBackColor = info.LockBackColor;
            }
            return lockBackColor;
        }

        private bool ResolveLocked(StyleInfo info)
        {
            bool locked = info.Locked;
            while ((!locked && !string.IsNullOrEmpty(info.Parent)) && !info.IsLockedSet())
            {
                info = this.namedStyles2.Find(info.Parent);
                if (info == null)
                {
                    break;
                }
                locked = info.Locked;
            }
            return locked;
        }

        /// <summary>
        /// Back colour resolved through parent styles. Example: a cell style with no BackColor and
        /// Parent Header returns Header's BackColor if set, otherwise carries on to Header's own
        /// parent.
        /// </summary>
        private Color ResolveBackColor(StyleInfo info)
        {
            Color backColor = info.BackColor;
            while (backColor.IsEmpty && !string.IsNullOrEmpty(info.Parent))
            {
                info = this.namedStyles2.Find(info.Parent);
                if (info == null)
                {
                    break;
                }
                backColor = info.BackColor;
            }
            return backColor;
        }

        /// <summary>
        /// Lock fore colour, resolved the same way as ResolveLockBackColor.
        /// </summary>
        private Color ResolveLockForeColor(StyleInfo info)
        {
            Color lockForeColor = info.LockForeColor;
            while (lockForeColor.IsEmpty && !string.IsNullOrEmpty(info.Parent))
            {
                info = this.namedStyles2.Find(info.Parent);
                if (info == null)
                {
                    break;
                }
                lockForeColor = info.LockForeColor;
            }
            return lockForeColor;
        }

        Color IOptimizedFilterStyleModel.GetCompositeForeColor(StyleInfo info)
        {
            return this.ResolveForeColor(info);
        }

        /// <summary>
        /// Fore colour, resolved the same way as ResolveBackColor.
        /// </summary>
        private Color ResolveForeColor(StyleInfo info)
        {
            Color foreColor = info.ForeColor;
            while (foreColor.IsEmpty && !string.IsNullOrEmpty(info.Parent))
            {
                info = this.namedStyles2.Find(info.Parent);
                if (info == null)
                {
                    break;
                }
                foreColor = info.ForeColor;
            }
            return foreColor;
        }

        /// <summary>
        /// True when no conditional format is stored at any level: cell, column, row or sheet.
        /// </summary>
        bool IOptimizedFilterStyleModel.IsConditionalFormatEmpty
        {
            get
            {
                return (this.conditionalFormatCellInfo.ElementCount == 0) && (this.conditionalFormatColumnInfo.TotalNonNullCount == 0) && (this.conditionalFormatRowInfo.TotalNonNullCount == 0) && (this.sheetConditionalFormats.Count == 0);
            }
        }

        /// <summary>
        /// True when no row carries a filtered-row style.
        /// </summary>
        bool IOptimizedFilterStyleModel.IsFilteredStyleEmpty
        {
            get
            {
                return this.filteredRowInfo.TotalNonNullCount == 0;
            }
        }

        /// <summary>
        /// Public full compose with alternating styles included.
        /// </summary>
        public override StyleInfo GetCompositeInfo(int row, int column, int altIndex, StyleInfo destInfo)
        {
            return ((IStyleComposer) this).GetCompositeInfo(row, column, altIndex, destInfo, false);
        }

        /// <summary>
        /// The complete compose path. Row and column may be -1 to ask for a row, column or
        /// sheet-level result, and altIndex -1 leaves out the alternating level; any other
        /// out-of-range index throws IndexOutOfRangeException. Levels are applied in the order
        /// parent, sheet, alternating slot, column, row, cell and filtered row, and this call order
        /// is the layering order. Finally the parse format is handed to parse-aware parts of the
        /// result for a real cell.
        /// </summary>
        StyleInfo IStyleComposer.GetCompositeInfo(int row, int column, int altIndex, StyleInfo destInfo, bool skipAltRow)
        {
            if ((row < -1) || (row >= this.rowCount))
            {
                object[] args = new object[] { row.ToString(), (this.rowCount - 1).ToString() };
                throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRowIndex3"), args));
            }
            if ((column < -1) || (column >= this.columnCount))
            {
                object[] args = new object[] { column.ToString(), (this.columnCount - 1).ToString() };
                throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidColumnIndex5"), args));
            }
            if ((altIndex < -1) || (altIndex >= this.altRowCount))
            {
                object[] args = new object[] { altIndex.ToString(), (this.altRowCount - 1).ToString() };
                throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidAltIndex"), args));
            }
            // Decided before the parent runs so one answer holds for the whole call.
            bool flag = (this.cachedSheetStyle != null) && (this.cachedStamp == NamedStyleCollection.ChangeStamp);
            // The parent composes into destInfo first and supplies the base. Its alternating slot
            // is altIndex modulo its own count, so altIndex 3 with a 2-slot parent uses slot 1; -1
            // stays -1 under the C# remainder, so the parent also skips its alternating level. A
            // parent with a count of 0 gets slot 0.
            if (this.parent != null)
            {
                if (this.parent.AltRowCount == 0)
                {
                    destInfo = this.parent.GetCompositeInfo(row, column, 0, destInfo);
                }
                else
                {
                    destInfo = this.parent.GetCompositeInfo(row, column, altIndex % this.parent.AltRowCount, destInfo);
                }
            }
            else if (destInfo == null)
            {
                destInfo = new StyleInfo();
            }
            else if (!destInfo.IsEmpty)
            {
                destInfo.Reset();
            }
            // When the cache is valid the sheet level is copied from it; otherwise it is composed
            // from SheetInfo(), which subclasses may override, and the result is cloned into the
            // cache together with the current change stamp.
            if (flag)
            {
                destInfo.CopyFrom(this.cachedSheetStyle);
            }
            else
            {
                this.NamedStyles.ComposeInto(this.SheetInfo(), destInfo, this.scratchStyle);
                this.cachedSheetStyle = destInfo.Clone();
                this.cachedStamp = NamedStyleCollection.ChangeStamp;
            }
            if (!skipAltRow && (0 <= altIndex) && (altIndex < this.altRowCount) && (this.altRowInfo.TotalNonNullCount > 0))
            {
                this.namedStyles2.ComposeInto(this.altRowInfo[altIndex], destInfo, this.scratchStyle);
            }
            bool flag2 = (0 <= row) && (row < this.rowCount);
            bool flag3 = (0 <= column) && (column < this.columnCount);
            if (flag3 && (this.columnInfo.TotalNonNullCount > 0))
            {
                this.namedStyles2.ComposeInto(this.columnInfo[column], destInfo, this.scratchStyle);
            }
            if (flag2 && (this.rowInfo.TotalNonNullCount > 0))
            {
                this.namedStyles2.ComposeInto(this.rowInfo[row], destInfo, this.scratchStyle);
            }
            if (flag2 && (0 <= column) && (column < this.columnCount) && (this.cellInfo.ElementCount > 0))
            {
                this.namedStyles2.ComposeInto(this.cellInfo[row, column], destInfo, this.scratchStyle);
            }
            // FilteredRowInfo returns an empty array while filtering is suspended, so this level
            // then contributes nothing.
            if (flag2 && (this.FilteredRowInfo.TotalNonNullCount > 0))
            {
                this.namedStyles2.ComposeInto(this.FilteredRowInfo[row], destInfo, this.scratchStyle);
            }
            // A parse-aware CellType receives the parse format alone; only when the cell type is
            // not parse-aware do the renderer, editor and formatter each get it if they support
            // IParseFormatSupport.
            if (flag2 & flag3)
            {
                if ((destInfo.CellType is IParseFormatSupport) || (destInfo.Renderer is IParseFormatSupport) || (destInfo.Formatter is IParseFormatSupport) || (destInfo.Editor is IParseFormatSupport))
                {
                    string formatString = string.Empty;
                    IFormatProvider info = null;
                    this.GetParseFormat(row, column, ref formatString, ref info);
                    if (destInfo.CellType is IParseFormatSupport)
                    {
                        ((IParseFormatSupport) destInfo.CellType).SetParseFormat(row, column, formatString, info);
                    }
                    else
                    {
                        if (destInfo.Renderer is IParseFormatSupport)
                        {
                            ((IParseFormatSupport) destInfo.Renderer).SetParseFormat(row, column, formatString, info);
                        }
                        if (destInfo.Editor is IParseFormatSupport)
                        {
                            ((IParseFormatSupport) destInfo.Editor).SetParseFormat(row, column, formatString, info);
                        }
                        if (destInfo.Formatter is IParseFormatSupport)
                        {
                            ((IParseFormatSupport) destInfo.Formatter).SetParseFormat(row, column, formatString, info);
                        }
                    }
                }
            }
            return destInfo;
        }

        /// <summary>
        /// Sheet-level entry used by the main compose path; being virtual, it lets a subclass
        /// supply a different sheet style.
        /// </summary>
        internal virtual object SheetInfo()
        {
            return this.sheetInfo2;
        }

        /// <summary>
        /// Returns the entry stored directly at a position, with no parent, sheet or other level
        /// merged in. With destInfo null, the stored StyleInfo itself or the named style a name
        /// resolves to is returned, so changing the result changes the model or that named style;
        /// null means no entry or an unknown name. With destInfo given, it is reset or filled by
        /// CopyFrom and returned.
        /// </summary>
        public override StyleInfo GetDirectInfo(int row, int column, StyleInfo destInfo)
        {
            if ((row < -1) || (row >= this.rowCount))
            {
                object[] args = new object[] { row.ToString(), (this.rowCount - 1).ToString() };
                throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRowIndex3"), args));
            }
            if ((column < -1) || (column >= this.columnCount))
            {
                object[] objArray2 = new object[] { column.ToString(), (this.columnCount - 1).ToString() };
                throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidColumnIndex5"), objArray2));
            }
            object target = this.GetRawStyle(row, column);
            if (destInfo == null)
            {
                StyleInfo info = target as StyleInfo;
                if (info != null)
                {
                    return info;
                }
                string styleName = target as string;
                if (styleName != null)
                {
                    return this.namedStyles2.Find(styleName);
                }
                return null;
            }
            if (target == null)
            {
                if (!destInfo.IsEmpty)
                {
                    destInfo.Reset();
                }
            }
            else if (target is StyleInfo)
            {
                destInfo.CopyFrom(target);
            }
            else if (target is string)
            {
                destInfo.CopyFrom((object) this.namedStyles2.Find((string) target));
            }
            return destInfo;
        }

        /// <summary>
        /// Alternating slot counterpart of GetDirectInfo; index must lie in 0 to altRowCount - 1.
        /// </summary>
        public override StyleInfo GetDirectAltRowInfo(int index, StyleInfo destInfo)
        {
            if ((index < 0) || (index >= this.altRowCount))
            {
                object[] args = new object[] { index.ToString(), this.AltRowCount.ToString() };
                throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidIndex6"), args));
            }
            object target = this.GetRawStyle(index, -2);
            if (destInfo == null)
            {
                if (target is StyleInfo)
                {
                    return (StyleInfo) target;
                }
                if (target is string)
                {
                    return this.namedStyles2.Find((string) target);
                }
                return null;
            }
            if (target == null)
            {
                if (!destInfo.IsEmpty)
                {
                    destInfo.Reset();
                }
            }
            else
            {
                destInfo.CopyFrom(target);
            }
            return destInfo;
        }

        /// <summary>
        /// Stores info at a cell, row, column or the sheet and raises Changed for (row, column)
        /// with counts of 1 when the old stored value differs from info. Since the old entry is
        /// compared with the value passed in, storing a NamedStyle over its own name string still
        /// counts as a change, because a string never equals a NamedStyle. Passing null over an
        /// empty entry raises nothing.
        /// </summary>
        public override void SetDirectInfo(int row, int column, StyleInfo info)
        {
            if ((row < -1) || (row >= this.rowCount))
            {
                object[] args = new object[] { row.ToString(), (this.rowCount - 1).ToString() };
                throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRowIndex3"), args));
            }
            if ((column < -1) || (column >= this.columnCount))
            {
                object[] args = new object[] { column.ToString(), (this.columnCount - 1).ToString() };
                throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidColumnIndex5"), args));
            }
            // The old entry is read before StoreStyle replaces it, both for the change check and
            // for the input-settings comparison below.
            object oldValue = this.GetRawStyle(row, column);
            this.StoreStyle(info, row, column);
            if (!object.Equals(oldValue, info))
            {
                this.FireChanged(row, column, 1, 1, SheetStyleModelEventType.CellsUpdated);
            }
            // Input settings are compared on every call, whether or not Changed fired.
            this.NotifyInputStyleChanged(oldValue, info, row, column, 1, 1, SheetStyleModelEventType.CellsUpdated);
        }

        /// <summary>
        /// Only a negative index is rejected; an index at or beyond altRowCount passes, but
        /// GetRawStyle then reads null and SetRawStyle stores nothing. Changes are reported for the
        /// whole sheet because a slot affects every row mapped onto it.
        /// </summary>
        public override void SetDirectAltRowInfo(int index, StyleInfo info)
        {
            if (index < 0)
            {
                object[] args = new object[] { index.ToString(), this.AltRowCount.ToString() };
                throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidIndex6"), args));
            }
            object oldValue = this.GetRawStyle(index, -2);
            this.StoreStyle(info, index, -2);
            if (!object.Equals(oldValue, info))
            {
                this.FireChanged(-1, -1, -1, -1, SheetStyleModelEventType.CellsUpdated);
            }
            this.NotifyInputStyleChanged(oldValue, info, -1, -1, -1, -1, SheetStyleModelEventType.CellsUpdated);
        }

        /// <summary>
        /// Returns the name stored at a position, or an empty string when the entry is a StyleInfo
        /// or absent.
        /// </summary>
        public virtual string GetDirectName(int row, int column)
        {
            if ((row < -1) || (row >= this.rowCount))
            {
                object[] args = new object[] { row.ToString(), (this.rowCount - 1).ToString() };
                throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRowIndex3"), args));
            }
            if ((column < -1) || (column >= this.columnCount))
            {
                object[] objArray2 = new object[] { column.ToString(), (this.columnCount - 1).ToString() };
                throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidColumnIndex5"), objArray2));
            }
            object obj2 = this.GetRawStyle(row, column);
            if (obj2 is NamedStyle)
            {
                return ((NamedStyle) obj2).Name;
            }
            if (obj2 is string)
            {
                return (string) obj2;
            }
            return string.Empty;
        }

        /// <summary>
        /// A name the collection knows goes through SetDirectInfo with the NamedStyle, which
        /// StoreStyle turns back into the name and which also checks input settings. An unknown
        /// name is stored as the raw string, so it resolves once a style of that name is added; an
        /// empty string clears the entry. The unknown-name path raises Changed only.
        /// </summary>
        public virtual void SetDirectName(int row, int column, string styleName)
        {
            if ((row < -1) || (row >= this.rowCount))
            {
                object[] args = new object[] { row.ToString(), (this.rowCount - 1).ToString() };
                throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRowIndex3"), args));
            }
            if ((column < -1) || (column >= this.columnCount))
            {
                object[] args = new object[] { column.ToString(), (this.columnCount - 1).ToString() };
                throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidColumnIndex5"), args));
            }
            NamedStyle style = this.namedStyles2.Find(styleName);
            if (style != null)
            {
                this.SetDirectInfo(row, column, style);
                return;
            }
            object oldValue = this.GetRawStyle(row, column);
            this.StoreStyle(styleName, row, column);
            if (!object.Equals(oldValue, styleName))
            {
                this.FireChanged(row, column, 1, 1, SheetStyleModelEventType.CellsUpdated);
            }
        }

        /// <summary>
        /// Name stored in an alternating slot, or an empty string.
        /// </summary>
        public virtual string GetDirectAltRowName(int index)
        {
            if ((index < 0) || (index >= this.altRowCount))
            {
                object[] args = new object[] { index.ToString(), this.AltRowCount.ToString() };
                throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidIndex6"), args));
            }
            object obj2 = this.GetRawStyle(index, -2);
            if (obj2 is NamedStyle)
            {
                return ((NamedStyle) obj2).Name;
            }
            if (obj2 is string)
            {
                return (string) obj2;
            }
            return string.Empty;
        }

        /// <summary>
        /// Alternating counterpart of SetDirectName: known names go through SetDirectAltRowInfo,
        /// unknown ones are stored as strings and raise a whole-sheet change.
        /// </summary>
        public virtual void SetDirectAltRowName(int index, string styleName)
        {
            if ((index < 0) || (index >= this.altRowCount))
            {
                object[] args = new object[] { index.ToString(), this.AltRowCount.ToString() };
                throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidIndex6"), args));
            }
            NamedStyle style = this.namedStyles2.Find(styleName);
            if (style != null)
            {
                this.SetDirectAltRowInfo(index, style);
                return;
            }
            object oldValue = this.GetRawStyle(index, -2);
            this.StoreStyle(styleName, index, -2);
            if (!object.Equals(oldValue, styleName))
            {
                this.FireChanged(-1, -1, -1, -1, SheetStyleModelEventType.CellsUpdated);
            }
        }

        /// <summary>
        /// Returns the parse format of a cell through the ref parameters; without an entry
        /// formatString becomes empty and info null. Compose methods call it to hand formats to
        /// parse-aware cell types.
        /// </summary>
        [CLSCompliant(false)]
        public virtual void GetParseFormat(int row, int column, ref string formatString, ref IFormatProvider info)
        {
            if ((row < -1) || (row >= this.rowCount))
            {
                object[] args = new object[] { row.ToString(), (this.rowCount - 1).ToString() };
                throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRowIndex3"), args));
            }
            if ((column < -1) || (column >= this.columnCount))
            {
                object[] args = new object[] { column.ToString(), (this.columnCount - 1).ToString() };
                throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidColumnIndex5"), args));
            }
            object entry = this.parseFormats[row, column];
            if (entry is ParseFormatEntry)
            {
                formatString = ((ParseFormatEntry) entry).formatString;
                info = ((ParseFormatEntry) entry).formatProvider;
                return;
            }
            formatString = string.Empty;
            info = null;
        }

        /// <summary>
        /// Stores a parse format entry only when there is a non-empty format string or a provider;
        /// otherwise the position is cleared. No change event is raised.
        /// </summary>
        public virtual void SetParseFormat(int row, int column, string formatString, IFormatProvider info)
        {
            if ((row < -1) || (row >= this.rowCount))
            {
                object[] args = new object[] { row.ToString(), (this.rowCount - 1).ToString() };
                throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRowIndex3"), args));
            }
            if ((column < -1) || (column >= this.columnCount))
            {
                object[] args = new object[] { column.ToString(), (this.columnCount - 1).ToString() };
                throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidColumnIndex5"), args));
            }
            object entry = null;
            if (((formatString != null) && (formatString.Length > 0)) || (info != null))
            {
                entry = new ParseFormatEntry(formatString, info);
            }
            this.parseFormats[row, column] = entry;
        }

        /// <summary>
        /// Resolves a stored entry to a StyleInfo: a StyleInfo as it is, a string through
        /// namedStyles2 (null for an unknown name), anything else null.
        /// </summary>
        internal virtual StyleInfo GetStyleInfoFromObject(object style)
        {
            StyleInfo info = style as StyleInfo;
            if (info != null)
            {
                return info;
            }
            string styleName = style as string;
            if (styleName != null)
            {
                return this.namedStyles2.Find(styleName);
            }
            return null;
        }

        /// <summary>
        /// Cursor search over cell-level conditional formats: row and column go in as the current
        /// position and come back as the position found. With findNext the scan moves down from
        /// row, asking each used row for its next column after column, and returns the formats of
        /// the first hit; null means no further cell has any. Without findNext the formats at (row,
        /// column) are returned.
        /// </summary>
        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual ConditionalFormat[] GetConditionalFormats(ref int row, ref int column, bool findNext)
        {
            if (findNext)
            {
                int num = this.conditionalFormatCellInfo.Rows;
                while (row < num)
                {
                    if (this.ConditionalFormatIsRowUsed(row))
                    {
                        column = this.ConditionalFormatNextNonEmptyColumnInRow(row, column);
                        if ((row != -1) && (column != -1))
                        {
                            return this.GetConditionalFormats(row, column);
                        }
                    }
                    row++;
                }
                return null;
            }
            return this.GetConditionalFormats(row, column);
        }

        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual ConditionalFormat[] GetCellConditionalFormats(ref int row, ref int column, bool findNext)
        {
            return this.GetConditionalFormats(ref row, ref column, findNext);
        }

        /// <summary>
        /// Collects every conditional format with its anchor, in the order sheet, columns, rows,
        /// cells. Columns and rows call SeekNextValue once per non-null slot; cells use the cursor
        /// search above, starting from (-1, -1) and resuming from each hit.
        /// </summary>
        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual ConditionalFormatInfo[] GetConditionalFormats()
        {
            List<ConditionalFormatInfo> list = new List<ConditionalFormatInfo>();
            if ((this.sheetConditionalFormats != null) && (this.sheetConditionalFormats.Count > 0))
            {
                list.Add(new ConditionalFormatInfo(-1, -1, this.sheetConditionalFormats));
            }
            if (this.conditionalFormatColumnInfo.TotalNonNullCount > 0)
            {
                int index = -1;
                for (int j = 0; j < this.conditionalFormatColumnInfo.TotalNonNullCount; j++)
                {
                    ConditionalFormatCollection formats = this.conditionalFormatColumnInfo.SeekNextValue(ref index) as ConditionalFormatCollection;
                    if (formats != null)
                    {
                        list.Add(new ConditionalFormatInfo(-1, index, formats));
                    }
                }
            }
            if (this.conditionalFormatRowInfo.TotalNonNullCount > 0)
            {
                int row = -1;
                for (int i = 0; i < this.conditionalFormatRowInfo.TotalNonNullCount; i++)
                {
                    ConditionalFormatCollection 컬렉션2 = this.conditionalFormatRowInfo.SeekNextValue(ref row) as ConditionalFormatCollection;
                    if (컬렉션2 != null)
                    {
                        list.Add(new ConditionalFormatInfo(row, -1, 컬렉션2));
                    }
                }
            }
            if (this.conditionalFormatCellInfo.ElementCount > 0)
            {
                int num4 = -1;
                int num5 = -1;
                for (int k = 0; k < this.conditionalFormatCellInfo.ElementCount; k++)
                {
                    ConditionalFormat[] formatArray = this.GetConditionalFormats(ref num4, ref num5, true);
                    if (formatArray != null)
                    {
                        list.Add(new ConditionalFormatInfo(num4, num5, formatArray));
                    }
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// Parses every condition text that has no expression yet, with the data model switched to
        /// R1C1 and switched back at the end. Each text is parsed relative to its anchor: (row,
        /// column) for cells, (row, -1) for rows, (-1, column) for columns and (-1, -1) for the
        /// sheet. Parse failures are ignored and leave the expression null, so
        /// GetValidConditionalFormat tries the text again when it evaluates.
        /// </summary>
        internal virtual void ParseConditionalFormulas(ISheetDataModel dataModel)
        {
            IExpressionSupport support = (IExpressionSupport) dataModel;
            ReferenceStyle referenceStyle = support.ReferenceStyle;
            support.ReferenceStyle = ReferenceStyle.R1C1;
            ConditionalFormatCollection formats = null;
            int row = this.conditionalFormatCellInfo.GetNextRow(0);
            while ((row != -1) && (row < this.RowCount))
            {
                int column = this.conditionalFormatCellInfo.GetNextColumn(row, 0);
                while ((column != -1) && (column < this.ColumnCount))
                {
                    formats = (ConditionalFormatCollection) this.conditionalFormatCellInfo[row, column];
                    if (formats != null)
                    {
                        ConditionalFormatCollection 컬렉션2 = formats;
                        int num4 = 0;
                        int count = 컬렉션2.Count;
                        while (num4 < count)
                        {
                            ConditionalFormat format = 컬렉션2[num4];
                            try
                            {
                                // First and last conditions are parsed in separate try blocks so a
                                // bad first condition does not stop the last one from being
                                // parsed.
                                if ((format.FirstConditionExpression == null) && !string.IsNullOrEmpty(format.FirstCondition))
                                {
                                    format.FirstConditionExpression = ((IExpressionSupport2) dataModel).ParseFormula(row, column, format.FirstCondition);
                                }
                            }
                            catch
                            {
                            }
                            try
                            {
                                if ((format.LastConditionExpression == null) && !string.IsNullOrEmpty(format.LastCondition))
                                {
                                    format.LastConditionExpression = ((IExpressionSupport2) dataModel).ParseFormula(row, column, format.LastCondition);
                                }
                            }
                            catch
                            {
                            }
                            num4++;
                        }
                    }
                    column = this.conditionalFormatCellInfo.FindNextColumn(row, column);
                }
                row = this.conditionalFormatCellInfo.FindNextRow(row);
            }
            // Row collections: GetNonNullAtOrAfter and GetNextNonNull step through the non-null
            // slots, stopping at -1 or at RowCount.
            row = this.conditionalFormatRowInfo.GetNonNullAtOrAfter(0);
            while ((row != -1) && (row < this.RowCount))
            {
                formats = (ConditionalFormatCollection) this.conditionalFormatRowInfo[row];
                if (formats != null)
                {
                    ConditionalFormatCollection 컬렉션3 = formats;
                    int num6 = 0;
                    int num7 = 컬렉션3.Count;
                    while (num6 < num7)
                    {
                        ConditionalFormat format2 = 컬렉션3[num6];
                        try
                        {
                            if ((format2.FirstConditionExpression == null) && !string.IsNullOrEmpty(format2.FirstCondition))
                            {
                                format2.FirstConditionExpression = ((IExpressionSupport2) dataModel).ParseFormula(row, -1, format2.FirstCondition);
                            }
                        }
                        catch
                        {
                        }
                        try
                        {
                            if ((format2.LastConditionExpression == null) && !string.IsNullOrEmpty(format2.LastCondition))
                            {
                                format2.LastConditionExpression = ((IExpressionSupport2) dataModel).ParseFormula(row, -1, format2.LastCondition);
                            }
                        }
                        catch
                        {
                        }
                        num6++;
                    }
                }
                row = this.conditionalFormatRowInfo.GetNextNonNull(row);
            }
            // Column collections, walked the same way up to ColumnCount.
            int columnIndex = this.conditionalFormatColumnInfo.GetNonNullAtOrAfter(0);
            while ((columnIndex != -1) && (columnIndex < this.ColumnCount))
            {
                formats = (ConditionalFormatCollection) this.conditionalFormatColumnInfo[columnIndex];
                if (formats != null)
                {
                    ConditionalFormatCollection 컬렉션4 = formats;
                    int num8 = 0;
                    int num9 = 컬렉션4.Count;
                    while (num8 < num9)
                    {
                        ConditionalFormat format3 = 컬렉션4[num8];
                        try
                        {
                            if ((format3.FirstConditionExpression == null) && !string.IsNullOrEmpty(format3.FirstCondition))
                            {
                                format3.FirstConditionExpression = ((IExpressionSupport2) dataModel).ParseFormula(-1, columnIndex, format3.FirstCondition);
                            }
                        }
                        catch
                        {
                        }
                        try
                        {
                            if ((format3.LastConditionExpression == null) && !string.IsNullOrEmpty(format3.LastCondition))
                            {
                                format3.LastConditionExpression = ((IExpressionSupport2) dataModel).ParseFormula(-1, columnIndex, format3.LastCondition);
                            }
                        }
                        catch
                        {
                        }
                        num8++;
                    }
                }
                columnIndex = this.conditionalFormatColumnInfo.GetNextNonNull(columnIndex);
            }
            // Sheet-level conditional formats are parsed relative to (-1, -1).
            formats = this.sheetConditionalFormats;
            if (formats != null)
            {
                ConditionalFormatCollection 컬렉션5 = formats;
                int num10 = 0;
                int num11 = 컬렉션5.Count;
                while (num10 < num11)
                {
                    ConditionalFormat format4 = 컬렉션5[num10];
                    try
                    {
                        if ((format4.FirstConditionExpression == null) && !string.IsNullOrEmpty(format4.FirstCondition))
                        {
                            format4.FirstConditionExpression = ((IExpressionSupport2) dataModel).ParseFormula(-1, -1, format4.FirstCondition);
                        }
                    }
                    catch
                    {
                    }
                    try
                    {
                        if ((format4.LastConditionExpression == null) && !string.IsNullOrEmpty(format4.LastCondition))
                        {
                            format4.LastConditionExpression = ((IExpressionSupport2) dataModel).ParseFormula(-1, -1, format4.LastCondition);
                        }
                    }
                    catch
                    {
                    }
                    num10++;
                }
            }
            support.ReferenceStyle = referenceStyle;
        }

        /// <summary>
        /// Removes every conditional format that KeepConditionalFormat rejects, across cells, rows,
        /// columns and the sheet. The index only advances when an item is kept, because RemoveAt
        /// shifts the rest down: in [A, B, C] with B rejected at index 1, C moves to index 1 and is
        /// checked next.
        /// </summary>
        [Obsolete]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual void UnshareConditionalFormatCalculations(string SheetName, DefaultSheetDataModel dataModel)
        {
            ConditionalFormatCollection 컬렉션 = null;
            int row = this.conditionalFormatCellInfo.GetNextRow(0);
            while ((row != -1) && (row < this.rowCount))
            {
                int column = this.conditionalFormatCellInfo.GetNextColumn(row, 0);
                while ((column != -1) && (column < this.columnCount))
                {
                    컬렉션 = (ConditionalFormatCollection) this.conditionalFormatCellInfo[row, column];
                    int i = 0;
                    while (i < 컬렉션.Count)
                    {
                        if (!this.KeepConditionalFormat(row, column, SheetName, 컬렉션[i], dataModel))
                        {
                            컬렉션.RemoveAt(i);
                        }
                        else
                        {
                            i++;
                        }
                    }
                    column = this.conditionalFormatCellInfo.FindNextColumn(row, column);
                }
                row = this.conditionalFormatCellInfo.FindNextRow(row);
            }
            int rowIndex = this.conditionalFormatRowInfo.GetNonNullAtOrAfter(0);
            while ((rowIndex != -1) && (rowIndex < this.rowCount))
            {
                컬렉션 = (ConditionalFormatCollection) this.conditionalFormatRowInfo[rowIndex];
                int j = 0;
                while (j < 컬렉션.Count)
                {
                    if (!this.KeepConditionalFormat(rowIndex, -1, SheetName, 컬렉션[j], dataModel))
                    {
                        컬렉션.RemoveAt(j);
                    }
                    else
                    {
                        j++;
                    }
                }
                rowIndex = this.conditionalFormatRowInfo.GetNextNonNull(rowIndex);
            }
            int columnIndex = this.conditionalFormatColumnInfo.GetNonNullAtOrAfter(0);
            while ((columnIndex != -1) && (columnIndex < this.columnCount))
            {
                컬렉션 = (ConditionalFormatCollection) this.conditionalFormatColumnInfo[columnIndex];
                int k = 0;
                while (k < 컬렉션.Count)
                {
                    if (!this.KeepConditionalFormat(-1, columnIndex, SheetName, 컬렉션[k], dataModel))
                    {
                        컬렉션.RemoveAt(k);
                    }
                    else
                    {
                        k++;
                    }
                }
                columnIndex = this.conditionalFormatColumnInfo.GetNextNonNull(columnIndex);
            }
            컬렉션 = this.sheetConditionalFormats;
            int num4 = 0;
            while (num4 < 컬렉션.Count)
            {
                if (!this.KeepConditionalFormat(-1, -1, SheetName, 컬렉션[num4], dataModel))
                {
                    컬렉션.RemoveAt(num4);
                }
                else
                {
                    num4++;
                }
            }
        }

        /// <summary>
        /// Keeps a format unless one of its conditions is an external cell reference whose source
        /// is a DefaultSheetDataModel named sheetName, or a condition text fails to parse. A stored
        /// expression is checked as it is; when only text exists it is parsed at (row, column) and
        /// the result is not kept on the format. Empty conditions never cause removal.
        /// </summary>
        internal virtual bool KeepConditionalFormat(int row, int column, string sheetName, ConditionalFormat format, DefaultSheetDataModel dataModel)
        {
            if (format.FirstConditionExpression == null)
            {
                if (!string.IsNullOrEmpty(format.FirstCondition))
                {
                    try
                    {
                        FarPoint.CalcEngine.Expression expression = dataModel.ParseFormula(row, column, format.FirstCondition);
                        if (expression is ExternalCellExpression)
                        {
                            object source = ((ExternalReferenceExpression) (expression as ExternalCellExpression)).Source;
                            if ((source is DefaultSheetDataModel) && ((source as DefaultSheetDataModel).Name == sheetName))
                            {
                                return false;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                }
            }
            else if (format.FirstConditionExpression is ExternalCellExpression)
            {
                object obj3 = ((ExternalReferenceExpression) (format.FirstConditionExpression as ExternalCellExpression)).Source;
                if ((obj3 is DefaultSheetDataModel) && ((obj3 as DefaultSheetDataModel).Name == sheetName))
                {
                    return false;
                }
            }
            if (format.LastConditionExpression == null)
            {
                if (!string.IsNullOrEmpty(format.LastCondition))
                {
                    try
                    {
                        FarPoint.CalcEngine.Expression expression2 = dataModel.ParseFormula(row, column, format.LastCondition);
                        if (expression2 is ExternalCellExpression)
                        {
                            object obj4 = ((ExternalReferenceExpression) (expression2 as ExternalCellExpression)).Source;
                            if ((obj4 is DefaultSheetDataModel) && ((obj4 as DefaultSheetDataModel).Name == sheetName))
                            {
                                return false;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                }
            }
            else if (format.LastConditionExpression is ExternalCellExpression)
            {
                object obj5 = ((ExternalReferenceExpression) (format.LastConditionExpression as ExternalCellExpression)).Source;
                if ((obj5 is DefaultSheetDataModel) && ((obj5 as DefaultSheetDataModel).Name == sheetName))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// True when the cell conditional format matrix has at least one entry in the given row;
        /// rows outside the matrix give false.
        /// </summary>
        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual bool ConditionalFormatIsRowUsed(int row)
        {
            return (0 <= row) && (row < this.conditionalFormatCellInfo.Rows) && (this.conditionalFormatCellInfo.GetRowCount(row) > 0);
        }

        /// <summary>
        /// True when any conditional format is stored at sheet, cell, column or row level.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual bool HaveOldConditionalFormat()
        {
            return ((((this.sheetConditionalFormats.Count > 0) || (this.conditionalFormatCellInfo.ElementCount > 0)) || (this.conditionalFormatColumnInfo.UsedLength > 0)) || (this.conditionalFormatRowInfo.UsedLength > 0));
        }

        /// <summary>
        /// Returns the direct entries of a block as a new array, clipping the size at the sheet
        /// edge; the start must lie inside the sheet or null is returned. With 10 rows, row 8 and
        /// rowCount 5 give 2 rows. Entries come from GetDirectInfo with no destination, so they are
        /// the stored StyleInfo objects or the resolved named styles themselves.
        /// </summary>
        public object[,] GetArray(int row, int column, int rowCount, int columnCount)
        {
            object[,] objArray = null;
            if (((0 <= row) && (row < this.RowCount)) && ((0 <= column) && (column < this.ColumnCount)))
            {
                if ((row + rowCount) > this.RowCount)
                {
                    rowCount = this.RowCount - row;
                }
                if ((column + columnCount) > this.ColumnCount)
                {
                    columnCount = this.ColumnCount - column;
                }
                objArray = new object[rowCount, columnCount];
                for (int i = row; i < (row + rowCount); i++)
                {
                    for (int j = column; j < (column + columnCount); j++)
                    {
                        objArray[i - row, j - column] = this.GetDirectInfo(i, j, null);
                    }
                }
            }
            return objArray;
        }

        /// <summary>
        /// Writes a 2-D array of StyleInfo starting at (row, column). The array may have any lower
        /// bounds, and rows or columns past the sheet edge are dropped. Each element goes through
        /// SetDirectInfo, which raises its own per-cell events, and one more CellsUpdated covers
        /// the clipped block: a 3 by 3 array at (8, 8) on a 10 by 10 sheet sets 2 by 2 cells and
        /// reports (8, 8, 2, 2). A null element clears a cell; an element of another type fails the
        /// cast with InvalidCastException.
        /// </summary>
        public void SetArray(int row, int column, object[,] value)
        {
            if ((value != null) && (0 <= row) && (row < this.RowCount) && (0 <= column) && (column < this.ColumnCount))
            {
                int lowerBound = value.GetLowerBound(0);
                int upperBound = value.GetUpperBound(0);
                int num3 = value.GetLowerBound(1);
                int num4 = value.GetUpperBound(1);
                int targetRow = row;
                while ((targetRow < this.RowCount) && (lowerBound <= upperBound))
                {
                    num3 = value.GetLowerBound(1);
                    int targetColumn = column;
                    while ((targetColumn < this.ColumnCount) && (num3 <= num4))
                    {
                        this.SetDirectInfo(targetRow, targetColumn, (StyleInfo) value[lowerBound, num3]);
                        targetColumn++;
                        num3++;
                    }
                    targetRow++;
                    lowerBound++;
                }
                int num5 = Math.Min(this.RowCount - row, value.GetLength(0));
                int num6 = Math.Min(this.ColumnCount - column, value.GetLength(1));
                this.FireChanged(row, column, num5, num6, SheetStyleModelEventType.CellsUpdated);
            }
        }

        /// <summary>
        /// Evaluates the conditional formats for one cell value and returns the merged style of
        /// every format that matches, or null when none match. Only the most specific level that
        /// has formats is used, in the order cell, row, column, sheet; levels are not combined.
        /// Evaluation needs a DefaultSheetDataModel, and any other data model yields null.
        /// </summary>
        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual NamedStyle GetValidConditionalFormat(int row, int column, object value, ISheetDataModel dm)
        {
            ConditionalFormatCollection 컬렉션 = new ConditionalFormatCollection();
            if (this.conditionalFormatCellInfo[row, column] != null)
            {
                컬렉션.Add((ConditionalFormatCollection) this.conditionalFormatCellInfo[row, column]);
            }
            else if ((this.conditionalFormatRowInfo != null) && (this.conditionalFormatRowInfo[row] != null))
            {
                컬렉션.Add((ConditionalFormatCollection) this.conditionalFormatRowInfo[row]);
            }
            else if ((this.conditionalFormatColumnInfo != null) && (this.conditionalFormatColumnInfo[column] != null))
            {
                컬렉션.Add((ConditionalFormatCollection) this.conditionalFormatColumnInfo[column]);
            }
            else if ((this.sheetConditionalFormats != null) && (this.sheetConditionalFormats.Count > 0))
            {
                컬렉션.Add(this.sheetConditionalFormats);
            }
            if (컬렉션.Count == 0)
            {
                return null;
            }
            if (dm is DefaultSheetDataModel)
            {
                DefaultSheetDataModel model = (DefaultSheetDataModel) dm;
                bool flag = false;
                int count = 컬렉션.Count;
                NamedStyle style = null;
                // EvaluationDepth is raised for the whole evaluation and lowered in the finally
                // block, so it is restored even when evaluation throws.
                model.CalcController.EvaluationDepth++;
                ReferenceStyle referenceStyle = model.CalcController.ReferenceStyle;
                try
                {
                    for (int i = 0; i < count; i++)
                    {
                        try
                        {
                            ConditionalFormat format = 컬렉션[i];
                            object compare = null;
                            object obj3 = null;
                            // A parsed expression is evaluated as it is; otherwise the text is
                            // parsed now. Conditions that came from a serialized expression are
                            // parsed in R1C1, and the previous reference style is put back
                            // afterwards.
                            if (format.FirstConditionExpression != null)
                            {
                                compare = model.EvaluateExpression(row, column, format.FirstConditionExpression);
                            }
                            else if ((format.FirstCondition != null) && (format.FirstCondition.Length > 0))
                            {
                                if (format.FirstConditionDeserializedFromExpression)
                                {
                                    model.CalcController.ReferenceStyle = ReferenceStyle.R1C1;
                                }
                                try
                                {
                                    FarPoint.CalcEngine.Expression expression;
                                    // The parse anchor follows the level the format belongs to: a
                                    // format in this column's collection is parsed relative to
                                    // (-1, column), one in this row's collection relative to (row,
                                    // -1), and anything else relative to the cell.
                                    if ((this.conditionalFormatColumnInfo != null) && (this.conditionalFormatColumnInfo[column] != null) && ((ConditionalFormatCollection) this.conditionalFormatColumnInfo[column]).Contains(format))
                                    {
                                        expression = model.ParseFormula(-1, column, format.FirstCondition);
                                    }
                                    else if ((this.conditionalFormatRowInfo != null) && (this.conditionalFormatRowInfo[row] != null) && ((ConditionalFormatCollection) this.conditionalFormatRowInfo[row]).Contains(format))
                                    {
                                        expression = model.ParseFormula(row, -1, format.FirstCondition);
                                    }
                                    else
                                    {
                                        expression = model.ParseFormula(row, column, format.FirstCondition);
                                    }
                                    object obj4 = model.EvaluateExpression(row, column, expression);
                                    // An evaluation error makes the raw text the comparison value;
                                    // a successful result is used and the parsed expression is
                                    // stored on the format so later calls skip parsing.
                                    if (obj4 is CalcError)
                                    {
                                        compare = format.FirstCondition;
                                    }
                                    else
                                    {
                                        compare = obj4;
                                        format.FirstConditionExpression = expression;
                                    }
                                }
                                catch (ParseException)
                                {
                                    compare = format.FirstCondition;
                                }
                                if (format.FirstConditionDeserializedFromExpression)
                                {
                                    model.CalcController.ReferenceStyle = referenceStyle;
                                }
                            }
                            if (format.LastConditionExpression != null)
                            {
                                obj3 = model.EvaluateExpression(row, column, format.LastConditionExpression);
                            }
                            else if ((format.LastCondition != null) && (format.LastCondition.Length > 0))
                            {
                                if (format.LastConditionDeserializedFromExpression)
                                {
                                    model.CalcController.ReferenceStyle = ReferenceStyle.R1C1;
                                }
                                try
                                {
                                    FarPoint.CalcEngine.Expression expression2;
                                    if ((this.conditionalFormatColumnInfo != null) && (this.conditionalFormatColumnInfo[column] != null) && ((ConditionalFormatCollection) this.conditionalFormatColumnInfo[column]).Contains(format))
                                    {
                                        expression2 = model.ParseFormula(-1, column, format.LastCondition);
                                    }
                                    else if ((this.conditionalFormatRowInfo != null) && (this.conditionalFormatRowInfo[row] != null) && ((ConditionalFormatCollection) this.conditionalFormatRowInfo[row]).Contains(format))
                                    {
                                        expression2 = model.ParseFormula(row, -1, format.LastCondition);
                                    }
                                    else
                                    {
                                        expression2 = model.ParseFormula(row, column, format.LastCondition);
                                    }
                                    object obj6 = model.EvaluateExpression(row, column, expression2);
                                    if (obj6 is CalcError)
                                    {
                                        obj3 = format.LastCondition;
                                    }
                                    else
                                    {
                                        obj3 = obj6;
                                        format.LastConditionExpression = expression2;
                                    }
                                }
                                catch (ParseException)
                                {
                                    obj3 = format.LastCondition;
                                }
                                if (format.LastConditionDeserializedFromExpression)
                                {
                                    model.CalcController.ReferenceStyle = referenceStyle;
                                }
                            }
                            // Between is inclusive and NotBetween strictly outside: with bounds 1
                            // and 10, value 10 is Between and value 0 is NotBetween. IsTrue and
                            // IsFalse with no first condition need the cell value itself to be a
                            // bool; with one, the condition result must be a bool. IsEmpty only
                            // checks for null.
                            switch (format.ComparisonOperator)
                            {
                                case ComparisonOperator.EqualTo:
                                    flag = (bool) BinaryOperatorInfo.EqualOperator.Evaluate(value, compare);
                                    break;

                                case ComparisonOperator.NotEqualTo:
                                    flag = (bool) BinaryOperatorInfo.NotEqualOperator.Evaluate(value, compare);
                                    break;

                                case ComparisonOperator.GreaterThanOrEqualTo:
                                    flag = (bool) BinaryOperatorInfo.GreaterThanOrEqualOperator.Evaluate(value, compare);
                                    break;

                                case ComparisonOperator.GreaterThan:
                                    flag = (bool) BinaryOperatorInfo.GreaterThanOperator.Evaluate(value, compare);
                                    break;

                                case ComparisonOperator.LessThanOrEqualTo:
                                    flag = (bool) BinaryOperatorInfo.LessThanOrEqualOperator.Evaluate(value, compare);
                                    break;

                                case ComparisonOperator.LessThan:
                                    flag = (bool) BinaryOperatorInfo.LessThanOperator.Evaluate(value, compare);
                                    break;

                                case ComparisonOperator.Between:
                                    flag = ((bool) BinaryOperatorInfo.GreaterThanOrEqualOperator.Evaluate(value, compare)) && ((bool) BinaryOperatorInfo.LessThanOrEqualOperator.Evaluate(value, obj3));
                                    break;

                                case ComparisonOperator.NotBetween:
                                    flag = ((bool) BinaryOperatorInfo.LessThanOperator.Evaluate(value, compare)) || ((bool) BinaryOperatorInfo.GreaterThanOperator.Evaluate(value, obj3));
                                    break;

                                case ComparisonOperator.IsTrue:
                                    if (compare == null)
                                    {
                                        flag = (bool) value;
                                    }
                                    else
                                    {
                                        flag = (compare is bool) && ((bool) compare);
                                    }
                                    break;

                                case ComparisonOperator.IsFalse:
                                    if (compare == null)
                                    {
                                        flag = !((bool) value);
                                    }
                                    else
                                    {
                                        flag = (compare is bool) && !((bool) compare);
                                    }
                                    break;

                                case ComparisonOperator.IsEmpty:
                                    flag = value == null;
                                    break;
                            }
                            // The first match is cloned so the format's own style stays unchanged;
                            // later matches are merged into that clone in collection order.
                            if (flag)
                            {
                                if (style == null)
                                {
                                    style = (NamedStyle) format.Style.Clone();
                                }
                                else
                                {
                                    style.Merge((StyleInfo) format.Style);
                                }
                            }
                        }
                        catch
                        {
                            // Any exception while handling one format restores the reference style
                            // and moves on to the next format.
                            model.CalcController.ReferenceStyle = referenceStyle;
                        }
                    }
                }
                finally
                {
                    model.CalcController.EvaluationDepth--;
                }
                return style;
            }
            return null;
        }

        /// <summary>
        /// Copies styles from one block to another. With fromColumn -1 whole rows are copied: row
        /// styles and row conditional formats first, then the block widens to all columns; with
        /// fromRow -1 whole columns are handled the same way. Cell styles, cell conditional formats
        /// and parse formats of the block are then copied and CellsUpdated is raised for the
        /// target. Copy(2, -1, 5, -1, 1, 0) copies row 2's entry to row 5, then the cells of row 2
        /// across ColumnCount columns.
        /// </summary>
        public virtual void Copy(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
            if ((fromColumn == -1) && (0 <= fromRow) && (fromRow < this.rowCount) && (0 <= toRow) && (toRow < this.rowCount))
            {
                SparseArray2.CopyRange(this.rowInfo, fromRow, this.rowInfo, toRow, rowCount, true);
                fromColumn = 0;
                toColumn = 0;
                columnCount = this.ColumnCount;
                SparseArray2.CopyRange(this.conditionalFormatRowInfo, fromRow, this.conditionalFormatRowInfo, toRow, rowCount, true);
            }
            else if ((fromRow == -1) && (0 <= fromColumn) && (fromColumn < this.columnCount) && (0 <= toColumn) && (toColumn < this.columnCount))
            {
                SparseArray2.CopyRange(this.columnInfo, fromColumn, this.columnInfo, toColumn, columnCount, true);
                fromRow = 0;
                toRow = 0;
                rowCount = this.rowCount;
                SparseArray2.CopyRange(this.conditionalFormatColumnInfo, fromColumn, this.conditionalFormatColumnInfo, toColumn, columnCount, true);
            }
            if ((0 <= fromRow) && (fromRow < this.rowCount) && (0 <= fromColumn) && (fromColumn < this.columnCount) && (0 <= toRow) && (toRow < this.rowCount) && (0 <= toColumn) && (toColumn < this.columnCount))
            {
                this.cellInfo.CopyRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn, true);
                this.conditionalFormatCellInfo.CopyRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn, true);
                this.parseFormats.CopyRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn, true);
                this.FireChanged(toRow, toColumn, rowCount, columnCount, SheetStyleModelEventType.CellsUpdated);
            }
        }

        /// <summary>
        /// Exchanges two blocks. Row or column mode first swaps the row or column styles and widens
        /// the block to full width or height; cell styles, cell conditional formats and parse
        /// formats are then swapped, and both ranges are reported.
        /// </summary>
        public virtual void Swap(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
            if ((fromColumn == -1) && (0 <= fromRow) && (fromRow < this.rowCount) && (0 <= toRow) && (toRow < this.rowCount))
            {
                SparseArray2.SwapRanges(this.rowInfo, fromRow, this.rowInfo, toRow, rowCount);
                fromColumn = 0;
                toColumn = 0;
                columnCount = this.ColumnCount;
            }
            else if ((fromRow == -1) && (0 <= fromColumn) && (fromColumn < this.columnCount) && (0 <= toColumn) && (toColumn < this.columnCount))
            {
                SparseArray2.SwapRanges(this.columnInfo, fromColumn, this.columnInfo, toColumn, columnCount);
                fromRow = 0;
                toRow = 0;
                rowCount = this.rowCount;
            }
            if ((0 <= fromRow) && (fromRow < this.rowCount) && (0 <= fromColumn) && (fromColumn < this.columnCount) && (0 <= toRow) && (toRow < this.rowCount) && (0 <= toColumn) && (toColumn < this.columnCount))
            {
                this.cellInfo.SwapRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn);
                this.conditionalFormatCellInfo.SwapRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn);
                this.parseFormats.SwapRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn);
                this.FireChanged(fromRow, fromColumn, rowCount, columnCount, SheetStyleModelEventType.CellsUpdated);
                this.FireChanged(toRow, toColumn, rowCount, columnCount, SheetStyleModelEventType.CellsUpdated);
            }
        }

        /// <summary>
        /// Moves a block: in row or column mode the row or column styles and their conditional
        /// formats are cut to the target, then the cell stores are moved, and both source and
        /// target are reported as updated.
        /// </summary>
        public virtual void Move(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
            if ((fromColumn == -1) && (0 <= fromRow) && (fromRow < this.rowCount) && (0 <= toRow) && (toRow < this.rowCount))
            {
                SparseArray2.CutRange(this.rowInfo, fromRow, this.rowInfo, toRow, rowCount);
                SparseArray2.CutRange(this.conditionalFormatRowInfo, fromRow, this.conditionalFormatRowInfo, toRow, rowCount);
                fromColumn = 0;
                toColumn = 0;
                columnCount = this.ColumnCount;
            }
            else if ((fromRow == -1) && (0 <= fromColumn) && (fromColumn < this.columnCount) && (0 <= toColumn) && (toColumn < this.columnCount))
            {
                SparseArray2.CutRange(this.columnInfo, fromColumn, this.columnInfo, toColumn, columnCount);
                SparseArray2.CutRange(this.conditionalFormatColumnInfo, fromColumn, this.conditionalFormatColumnInfo, toColumn, columnCount);
                fromRow = 0;
                toRow = 0;
                rowCount = this.rowCount;
            }
            if ((0 <= fromRow) && (fromRow < this.rowCount) && (0 <= fromColumn) && (fromColumn < this.columnCount) && (0 <= toRow) && (toRow < this.rowCount) && (0 <= toColumn) && (toColumn < this.columnCount))
            {
                this.cellInfo.MoveRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn);
                this.conditionalFormatCellInfo.MoveRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn);
                this.parseFormats.MoveRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn);
                this.FireChanged(fromRow, fromColumn, rowCount, columnCount, SheetStyleModelEventType.CellsUpdated);
                this.FireChanged(toRow, toColumn, rowCount, columnCount, SheetStyleModelEventType.CellsUpdated);
            }
        }

        /// <summary>
        /// Clears styles. (-1, -1) empties every store, restores two empty alternating slots and
        /// drops the sheet style and sheet conditional formats. (row, -1) clears row styles and row
        /// conditional formats for rowCount rows and then every cell of those rows; (-1, column)
        /// does the same for columns; any other in-range position clears just the cell block. Both
        /// Changed and StyleChanged are raised with the range as passed or widened.
        /// </summary>
        public virtual void Clear(int row, int column, int rowCount, int columnCount)
        {
            if ((row == -1) && (column == -1))
            {
                if (this.RowCount > 0)
                {
                    this.rowInfo.ResetRange(0, this.rowCount);
                    this.conditionalFormatRowInfo.ResetRange(0, this.rowCount);
                }
                if (this.columnCount > 0)
                {
                    this.columnInfo.ResetRange(0, this.columnCount);
                    this.conditionalFormatColumnInfo.ResetRange(0, this.columnCount);
                }
                if ((this.rowCount > 0) && (this.columnCount > 0))
                {
                    this.cellInfo.ClearRange(0, 0, this.rowCount - 1, this.columnCount - 1);
                    this.conditionalFormatCellInfo.ClearRange(0, 0, this.rowCount - 1, this.columnCount - 1);
                    this.parseFormats.ClearRange(0, 0, this.rowCount - 1, this.columnCount - 1);
                }
                this.altRowCount = 2;
                SparseArray2 values = new SparseArray2(this.altRowCount);
                this.altRowInfo = values;
                this.sheetInfo2 = null;
                this.sheetConditionalFormats.Clear();
            }
            if ((column == -1) && (0 <= row) && (row < this.rowCount))
            {
                this.rowInfo.ResetRange(row, rowCount);
                this.conditionalFormatRowInfo[row] = null;
                for (int j = 0; j < rowCount; j++)
                {
                    this.conditionalFormatRowInfo[row + j] = null;
                }
                // Widening to full width makes the cell-block clear below cover the whole rows.
                column = 0;
                columnCount = this.ColumnCount;
            }
            else if ((row == -1) && (0 <= column) && (column < this.columnCount))
            {
                this.columnInfo.ResetRange(column, columnCount);
                this.conditionalFormatColumnInfo[column] = null;
                for (int k = 0; k < columnCount; k++)
                {
                    this.conditionalFormatColumnInfo[column + k] = null;
                }
                // Widening to full height makes the cell-block clear below cover the whole
                // columns.
                row = 0;
                rowCount = this.rowCount;
            }
            if ((0 <= row) && (row < this.rowCount) && (0 <= column) && (column < this.columnCount))
            {
                this.cellInfo.ClearRange(row, column, (row + rowCount) - 1, (column + columnCount) - 1);
                this.conditionalFormatCellInfo.ClearRange(row, column, (row + rowCount) - 1, (column + columnCount) - 1);
                this.parseFormats.ClearRange(row, column, (row + rowCount) - 1, (column + columnCount) - 1);
            }
            this.FireChanged(row, column, rowCount, columnCount, SheetStyleModelEventType.CellsUpdated);
            this.FireChangedEvent2(row, column, rowCount, columnCount, SheetStyleModelEventType.CellsUpdated);
        }

        /// <summary>
        /// Swaps in another cell style matrix without raising an event; the other stores are not
        /// resized to match it.
        /// </summary>
        internal virtual void SetInnerDataStore(SparseMatrix store)
        {
            this.cellInfo = store;
        }

        /// <summary>
        /// These queries each look at one store and report direct entries only; a stored name
        /// counts as present even when it does not resolve, and no parent or other level is
        /// consulted.
        /// </summary>
        bool ICellStyleQuery.HasCellGotDirectStyle(int row, int column)
        {
            return (this.cellInfo[row, column] != null);
        }

        bool ICellStyleQuery.HasAnyCellInColumnGotDirectStyle(int column)
        {
            return (this.cellInfo.GetColumnCount(column) > 0);
        }

        bool ICellStyleQuery.HasAnyCellInRowGotDirectStyle(int row)
        {
            return (this.cellInfo.GetRowCount(row) > 0);
        }

        bool ICellStyleQuery.HasColumnGotColumnStyle(int column)
        {
            return (this.columnInfo[column] != null);
        }

        bool ICellStyleQuery.HasRowGotRowStyle(int row)
        {
            return (this.rowInfo[row] != null);
        }

        int ICellStyleQuery.GetNextNonEmptyCellStyleIndexInRowFromSortedListIndex(int row, List<int> columns, ref int index)
        {
            return this.cellInfo.GetRowColumnPositions(row, columns, ref index);
        }

        int ICellStyleQuery.GetPreviousNonEmptyCellStyleIndexInRowFromSortedListIndex(int row, List<int> columns, ref int index)
        {
            return this.cellInfo.GetRowColumnPositionsFrom(row, columns, ref index);
        }

        /// <summary>
        /// Value reported by the cell matrix's UsedRows.
        /// </summary>
        internal virtual int GetNonEmptyCellStyleRowCount()
        {
            return this.cellInfo.UsedRows;
        }

        internal virtual int GetNonEmptyCellStyleColumnCount()
        {
            return this.cellInfo.UsedColumns;
        }

        /// <summary>
        /// If any row has a row style, every column counts as used; otherwise the larger of the
        /// cell style, column style and cell conditional format extents is returned.
        /// </summary>
        public override int NonEmptyColumnCount
        {
            get
            {
                if (this.rowInfo.UsedLength > 0)
                {
                    return this.columnCount;
                }
                return Math.Max(Math.Max(this.cellInfo.UsedColumns, this.columnInfo.UsedLength), this.conditionalFormatCellInfo.UsedColumns);
            }
        }

        /// <summary>
        /// Mirror of NonEmptyColumnCount: any column style makes every row count, otherwise the
        /// larger of the cell style, row style and cell conditional format extents.
        /// </summary>
        public override int NonEmptyRowCount
        {
            get
            {
                if (this.columnInfo.UsedLength > 0)
                {
                    return this.rowCount;
                }
                return Math.Max(Math.Max(this.cellInfo.UsedRows, this.rowInfo.UsedLength), this.conditionalFormatCellInfo.UsedRows);
            }
        }

        /// <summary>
        /// With row -1 this searches column styles from column + 1 onward. For a real row it
        /// returns the next column after column holding a cell style or a cell conditional format,
        /// the smaller when both exist: a style at 5 and a conditional format at 7 give 5. Other
        /// positions return -1.
        /// </summary>
        [Obsolete("This API is obsoleted because of its performance.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override int NextNonEmptyColumnInRow(int row, int column)
        {
            if (row == -1)
            {
                int index = column + 1;
                return this.columnInfo.GetNonNullAtOrAfter(index);
            }
            if ((0 <= row) && (row < this.rowCount) && (-1 <= column) && (column < this.columnCount))
            {
                int num2 = this.conditionalFormatCellInfo.FindNextColumn(row, column);
                int num3 = this.cellInfo.FindNextColumn(row, column);
                if (num2 == -1)
                {
                    return num3;
                }
                if (num3 == -1)
                {
                    return num2;
                }
                return Math.Min(num2, num3);
            }
            return -1;
        }

        /// <summary>
        /// Next row after row with a cell style or a cell conditional format, the smaller of the
        /// two searches; row-level styles are not considered.
        /// </summary>
        [Obsolete("This API is obsoleted because of its performance.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override int NextNonEmptyRow(int row)
        {
            int num = this.conditionalFormatCellInfo.FindNextRow(row);
            int num2 = this.cellInfo.FindNextRow(row);
            if (num == -1)
            {
                return num2;
            }
            if (num2 == -1)
            {
                return num;
            }
            return Math.Min(num, num2);
        }

        /// <summary>
        /// A row counts as used when it has a cell style, a row style, a cell conditional format or
        /// a row conditional format.
        /// </summary>
        [Obsolete("This API is obsoleted because of its performance.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override bool IsRowUsed(int row)
        {
            return (((0 <= row) && (row < this.rowCount)) && (((this.cellInfo.GetRowCount(row) > 0) || (this.rowInfo[row] != null)) || (this.ConditionalFormatIsRowUsed(row) || (this.conditionalFormatRowInfo[row] != null))));
        }

        /// <summary>
        /// True only when no sheet, alternating, cell, cell conditional format, filtered-row,
        /// column, row or parse format entry is stored here and the parent, if present, is empty
        /// too.
        /// </summary>
        public override bool IsEmpty()
        {
            return (((((this.sheetInfo2 == null) && (this.altRowInfo.UsedLength == 0)) && ((this.cellInfo.UsedRows == 0) && (this.conditionalFormatCellInfo.UsedRows == 0))) && (((this.filteredRowInfo.UsedLength == 0) && (this.columnInfo.UsedLength == 0)) && (this.rowInfo.UsedLength == 0))) && ((this.parseFormats.UsedRows == 0) && ((this.parent == null) || this.parent.IsEmpty())));
        }

        /// <summary>
        /// Formula conditions use the IsTrue operator with the formula as the first condition.
        /// </summary>
        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual bool SetFormulaConditionalFormat(int row, int column, NamedStyle style, string formula)
        {
            return this.SetConditionalFormat(row, column, style, ComparisonOperator.IsTrue, formula);
        }

        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual bool SetConditionalFormat(int row, int column, NamedStyle style, ComparisonOperator op, string value)
        {
            return this.SetConditionalFormat(row, column, style, op, value, (string) null);
        }

        /// <summary>
        /// Appends cf at one level, creating the collection on first use. The change event covers
        /// what the format affects: a column format reports the whole column, so column 4 of a
        /// 100-row sheet reports (0, 4, 100, 1); a row format reports the whole row; a cell reports
        /// one cell; a sheet format reports (-1, -1, 1, 1). Indexes are not checked and the result
        /// is always true.
        /// </summary>
        protected internal virtual bool SetConditionalFormat(int row, int column, ConditionalFormat cf)
        {
            int num3 = 1;
            int num2 = 1;
            if ((row == -1) && (column == -1))
            {
                this.sheetConditionalFormats.Add(cf);
            }
            else if (row == -1)
            {
                if (this.conditionalFormatColumnInfo[column] == null)
                {
                    ConditionalFormatCollection formats = new ConditionalFormatCollection();
                    this.conditionalFormatColumnInfo[column] = formats;
                }
                ((ConditionalFormatCollection) this.conditionalFormatColumnInfo[column]).Add(cf);
                row = 0;
                num3 = this.rowCount;
            }
            else if (column == -1)
            {
                if (this.conditionalFormatRowInfo[row] == null)
                {
                    ConditionalFormatCollection formats2 = new ConditionalFormatCollection();
                    this.conditionalFormatRowInfo[row] = formats2;
                }
                ((ConditionalFormatCollection) this.conditionalFormatRowInfo[row]).Add(cf);
                column = 0;
                num2 = this.columnCount;
            }
            else
            {
                if (this.conditionalFormatCellInfo[row, column] == null)
                {
                    ConditionalFormatCollection formats3 = new ConditionalFormatCollection();
                    this.conditionalFormatCellInfo[row, column] = formats3;
                }
                ((ConditionalFormatCollection) this.conditionalFormatCellInfo[row, column]).Add(cf);
            }
            this.FireChanged(row, column, num3, num2, SheetStyleModelEventType.CellsUpdated);
            return true;
        }

        /// <summary>
        /// Adds each format in turn; the &amp;&amp; stops further adds once a call returns false. A
        /// null array throws ArgumentException.
        /// </summary>
        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual bool SetConditionalFormat(int row, int column, ConditionalFormat[] conditionalFormats)
        {
            bool flag = true;
            if (conditionalFormats == null)
            {
                throw new ArgumentException(SpreadResources.Strings.GetString("RalraNo.NullConditionalFormat"), "conditionalFormats");
            }
            for (int i = 0; i < conditionalFormats.Length; i++)
            {
                flag = flag && this.SetConditionalFormat(row, column, conditionalFormats[i]);
            }
            return flag;
        }

        /// <summary>
        /// Removes the whole collection at one level; no change event is raised.
        /// </summary>
        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual void ClearConditionalFormats(int row, int column)
        {
            if ((row == -1) && (column == -1))
            {
                this.sheetConditionalFormats.Clear();
            }
            else if (row == -1)
            {
                this.conditionalFormatColumnInfo[column] = null;
            }
            else if (column == -1)
            {
                this.conditionalFormatRowInfo[row] = null;
            }
            else
            {
                this.conditionalFormatCellInfo[row, column] = null;
            }
        }

        /// <summary>
        /// Builds a format from condition texts. A first condition is required except for Between,
        /// IsFalse and IsEmpty, and both a null and an empty string throw ArgumentNullException.
        /// </summary>
        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual bool SetConditionalFormat(int row, int column, NamedStyle style, ComparisonOperator op, string firstCondition, string lastCondition)
        {
            if ((op != ComparisonOperator.Between) && (op != ComparisonOperator.IsFalse) && (op != ComparisonOperator.IsEmpty))
            {
                if (firstCondition == null)
                {
                    throw new ArgumentNullException("firstCondition", SpreadResources.Strings.GetString("RalraNo.NullParameter"));
                }
                if (firstCondition.Length == 0)
                {
                    throw new ArgumentNullException("firstCondition", SpreadResources.Strings.GetString("RalraNo.EmptyStringParameter"));
                }
            }
            ConditionalFormat cf = new ConditionalFormat(style);
            cf.ComparisonOperator = op;
            cf.FirstCondition = firstCondition;
            cf.LastCondition = lastCondition;
            return this.SetConditionalFormat(row, column, cf);
        }

        /// <summary>
        /// Builds a format from parsed expressions; the first expression is always required.
        /// </summary>
        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual bool SetConditionalFormat(int row, int column, NamedStyle style, ComparisonOperator op, FarPoint.CalcEngine.Expression firstCondition, FarPoint.CalcEngine.Expression lastCondition)
        {
            if (firstCondition == null)
            {
                throw new ArgumentNullException("firstCondition", SpreadResources.Strings.GetString("RalraNo.NullParameter"));
            }
            ConditionalFormat cf = new ConditionalFormat(style);
            cf.ComparisonOperator = op;
            cf.FirstConditionExpression = firstCondition;
            cf.LastConditionExpression = lastCondition;
            return this.SetConditionalFormat(row, column, cf);
        }

        /// <summary>
        /// Returns the formats at one level as a new array, or null when no collection is stored
        /// there. Row and column lookups at or beyond the array length give null.
        /// </summary>
        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual ConditionalFormat[] GetConditionalFormats(int row, int column)
        {
            object target = null;
            if ((row == -1) && (column == -1))
            {
                target = this.sheetConditionalFormats;
            }
            else if (row == -1)
            {
                if (this.conditionalFormatColumnInfo.Length > column)
                {
                    target = this.conditionalFormatColumnInfo[column];
                }
            }
            else if (column == -1)
            {
                if (this.conditionalFormatRowInfo.Length > row)
                {
                    target = this.conditionalFormatRowInfo[row];
                }
            }
            else
            {
                target = this.conditionalFormatCellInfo[row, column];
            }
            if (target != null)
            {
                object[] objArray = ((ConditionalFormatCollection) target).ToArray();
                ConditionalFormat[] destinationArray = new ConditionalFormat[objArray.Length];
                objArray.CopyTo(destinationArray, 0);
                return destinationArray;
            }
            return null;
        }

        /// <summary>
        /// Next column after column in row that has a cell conditional format, or -1 outside the
        /// matrix or when none is left.
        /// </summary>
        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual int ConditionalFormatNextNonEmptyColumnInRow(int row, int column)
        {
            if (((0 <= row) && (row < this.conditionalFormatCellInfo.Rows)) && ((-1 <= column) && (column < this.conditionalFormatCellInfo.Columns)))
            {
                int num = this.conditionalFormatCellInfo.FindNextColumn(row, column);
                return num;
            }
            return -1;
        }

        /// <summary>
        /// Row cursor: with findNext the search starts at row + 1 and row is left at the row found,
        /// or at the array length when nothing is found; starting from -1 checks row 0 first.
        /// </summary>
        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual ConditionalFormat[] GetRowConditionalFormats(ref int row, bool findNext)
        {
            if (findNext)
            {
                int num = this.conditionalFormatRowInfo.Length;
                row = row + 1;
                while (row < num)
                {
                    if (this.conditionalFormatRowInfo[row] != null)
                    {
                        return this.GetConditionalFormats(row, -1);
                    }
                    row++;
                }
                return null;
            }
            return this.GetConditionalFormats(row, -1);
        }

        /// <summary>
        /// Column counterpart of GetRowConditionalFormats, with column as the cursor.
        /// </summary>
        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual ConditionalFormat[] GetColumnConditionalFormats(ref int column, bool findNext)
        {
            if (findNext)
            {
                int num = this.conditionalFormatColumnInfo.Length;
                column = column + 1;
                while (column < num)
                {
                    if (this.conditionalFormatColumnInfo[column] != null)
                    {
                        return this.GetConditionalFormats(-1, column);
                    }
                    column++;
                }
                return null;
            }
            return this.GetConditionalFormats(-1, column);
        }

        /// <summary>
        /// The three invalidate methods only raise CellsUpdated for the given range; nothing in the
        /// stores changes.
        /// </summary>
        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual bool ConditionalFormatInvalidateCell(int row, int column)
        {
            this.FireChanged(row, column, 1, 1, SheetStyleModelEventType.CellsUpdated);
            return true;
        }

        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual bool ConditionalFormatInvalidateRow(int row)
        {
            this.FireChanged(row, -1, 1, -1, SheetStyleModelEventType.CellsUpdated);
            return true;
        }

        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual bool ConditionalFormatInvalidateColumn(int column)
        {
            this.FireChanged(-1, column, 1, 1, SheetStyleModelEventType.CellsUpdated);
            return true;
        }

        /// <summary>
        /// Sets a filtered-row style directly, bypassing StoreStyle, and returns false while filter
        /// changes are being ignored. No change event is raised.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual bool SetFilteredRowFormat(int row, StyleInfo style)
        {
            if (!this.ignoreFilterInfoChanging)
            {
                this.filteredRowInfo[row] = style;
                return true;
            }
            return false;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual void ClearFilterRowFormats()
        {
            if (!this.ignoreFilterInfoChanging)
            {
                this.filteredRowInfo.Clear();
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual void RemoveFilterRowFormats(int rowIndex)
        {
            if (!this.ignoreFilterInfoChanging)
            {
                this.filteredRowInfo[rowIndex] = null;
            }
        }

        /// <summary>
        /// IgnoreFilterInfoChanging and ResumeFilterInfoChanging bracket work during which
        /// filteredRowInfo must stay fixed; between them row inserts and removes do not shift it
        /// and the filter setters above do nothing.
        /// </summary>
        void IFilteredRowSupport3.IgnoreFilterInfoChanging()
        {
            this.ignoreFilterInfoChanging = true;
        }

        void IFilteredRowSupport3.ResumeFilterInfoChanging()
        {
            this.ignoreFilterInfoChanging = false;
        }

        internal bool SuspendFilter
        {
            get
            {
                return this.suspendFilter;
            }
            set
            {
                this.suspendFilter = value;
            }
        }

        /// <summary>
        /// While filtering is suspended each read returns a new empty array of rowCount length, so
        /// the real filtered-row data is hidden but kept.
        /// </summary>
        internal SparseArray2 FilteredRowInfo
        {
            get
            {
                if (this.suspendFilter)
                {
                    return new SparseArray2(this.rowCount);
                }
                return this.filteredRowInfo;
            }
        }

        /// <summary>
        /// Lower half of the compose split for table support: parent, sheet and alternating levels.
        /// Calling it and then GetHigherCompositeStyleInfo with the same destInfo applies the same
        /// levels in the same order as the full compose, except that the sheet level here reads
        /// sheetInfo2 directly instead of going through SheetInfo().
        /// </summary>
        StyleInfo ISheetStyleModelTableSupport.GetLowerCompositeStyleInfo(int row, int column, int altIndex, StyleInfo destInfo)
        {
            return this.ComposeLowerStyle(row, column, altIndex, destInfo, false);
        }

        /// <summary>
        /// Validates indexes and composes exactly like the first part of
        /// IStyleComposer.GetCompositeInfo, sharing the same sheet style cache.
        /// </summary>
        private StyleInfo ComposeLowerStyle(int row, int column, int altIndex, StyleInfo destInfo, bool skipAltRow)
        {
            if ((row < -1) || (row >= this.rowCount))
            {
                object[] args = new object[] { row.ToString(), (this.rowCount - 1).ToString() };
                throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRowIndex3"), args));
            }
            if ((column < -1) || (column >= this.columnCount))
            {
                object[] args = new object[] { column.ToString(), (this.columnCount - 1).ToString() };
                throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidColumnIndex5"), args));
            }
            if ((altIndex < -1) || (altIndex >= this.altRowCount))
            {
                object[] args = new object[] { altIndex.ToString(), (this.altRowCount - 1).ToString() };
                throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidAltIndex"), args));
            }
            bool flag = (this.cachedSheetStyle != null) && (this.cachedStamp == NamedStyleCollection.ChangeStamp);
            if (this.parent != null)
            {
                if (this.parent.AltRowCount == 0)
                {
                    destInfo = this.parent.GetCompositeInfo(row, column, 0, destInfo);
                }
                else
                {
                    destInfo = this.parent.GetCompositeInfo(row, column, altIndex % this.parent.AltRowCount, destInfo);
                }
            }
            else if (destInfo == null)
            {
                destInfo = new StyleInfo();
            }
            else if (!destInfo.IsEmpty)
            {
                destInfo.Reset();
            }
            if (flag)
            {
                destInfo.CopyFrom(this.cachedSheetStyle);
            }
            else
            {
                this.NamedStyles.ComposeInto(this.sheetInfo2, destInfo, this.scratchStyle);
                this.cachedSheetStyle = destInfo.Clone();
                this.cachedStamp = NamedStyleCollection.ChangeStamp;
            }
            if (!skipAltRow && (0 <= altIndex) && (altIndex < this.altRowCount) && (this.altRowInfo.TotalNonNullCount > 0))
            {
                this.namedStyles2.ComposeInto(this.altRowInfo[altIndex], destInfo, this.scratchStyle);
            }
            return destInfo;
        }

        StyleInfo ISheetStyleModelTableSupport.GetHigherCompositeStyleInfo(int row, int column, int altIndex, StyleInfo destInfo)
        {
            return this.ComposeHigherStyle(row, column, altIndex, destInfo, false);
        }

        /// <summary>
        /// Upper half: column, row, cell and filtered-row levels plus parse formats. It neither
        /// validates indexes nor resets destInfo, so it adds to whatever the lower half left there;
        /// positions outside the sheet just skip the levels they cannot address.
        /// </summary>
        private StyleInfo ComposeHigherStyle(int row, int column, int altIndex, StyleInfo destInfo, bool skipAltRow)
        {
            bool flag = (row >= 0) && (row < this.rowCount);
            bool flag1 = (column >= 0) && (column < this.columnCount);
            if (destInfo == null)
                destInfo = new StyleInfo();
            if (flag1 && this.columnInfo.TotalNonNullCount > 0)
                this.namedStyles2.ComposeInto(this.columnInfo[column], destInfo, this.scratchStyle);
            if (flag && this.rowInfo.TotalNonNullCount > 0)
                this.namedStyles2.ComposeInto(this.rowInfo[row], destInfo, this.scratchStyle);
            if (flag && column >= 0 && (column < this.columnCount && this.cellInfo.ElementCount > 0))
                this.namedStyles2.ComposeInto(this.cellInfo[row, column], destInfo, this.scratchStyle);
            if (flag && this.FilteredRowInfo.TotalNonNullCount > 0)
                this.namedStyles2.ComposeInto(this.FilteredRowInfo[row], destInfo, this.scratchStyle);
            if ((flag & flag1) && (destInfo.CellType is IParseFormatSupport || destInfo.Renderer is IParseFormatSupport || (destInfo.Formatter is IParseFormatSupport || destInfo.Editor is IParseFormatSupport)))
            {
                string str = string.Empty;
                IFormatProvider provider = null;
                this.GetParseFormat(row, column, ref str, ref provider);
                if (destInfo.CellType is IParseFormatSupport)
                {
                    ((IParseFormatSupport) destInfo.CellType).SetParseFormat(row, column, str, provider);
                }
                else
                {
                    if (destInfo.Renderer is IParseFormatSupport)
                        ((IParseFormatSupport) destInfo.Renderer).SetParseFormat(row, column, str, provider);
                    if (destInfo.Editor is IParseFormatSupport)
                        ((IParseFormatSupport) destInfo.Editor).SetParseFormat(row, column, str, provider);
                    if (destInfo.Formatter is IParseFormatSupport)
                        ((IParseFormatSupport) destInfo.Formatter).SetParseFormat(row, column, str, provider);
                }
            }
            return destInfo;
        }

        /// <summary>
        /// Cursor over cells carrying a cell style, a cell conditional format or a parse format;
        /// NextRow and NextColumnInRow remember their last result as the current position.
        /// </summary>
        internal class StyleEnumerator : ICellCursor
        {
            private DefaultSheetStyleModel model;
            private int currentRow;
            private int currentColumn;

            internal int NextNonEmptyRowAny(int row)
            {
                int num = this.model.conditionalFormatCellInfo.FindNextRow(row);
                int num2 = this.model.parseFormats.FindNextRow(row);
                if (num == -1)
                {
                    return num2;
                }
                if (num2 > -1)
                {
                    return Math.Min(num2, num);
                }
                return -1;
            }

            internal int NextNonEmptyColumnAny(int row, int column)
            {
                int num = this.model.conditionalFormatCellInfo.FindNextColumn(row, column);
                int num2 = this.model.parseFormats.FindNextColumn(row, column);
                if (num == -1)
                {
                    return num2;
                }
                if (num2 > -1)
                {
                    return Math.Min(num2, num);
                }
                return -1;
            }

            public StyleEnumerator(DefaultSheetStyleModel styleModel)
            {
                if (styleModel == null)
                {
                    throw new ArgumentNullException("styleModel");
                }
                this.model = styleModel;
            }

            /// <summary>
            /// Next styled row after row, recorded as CurrentRow; -1 once no further row has any
            /// entry.
            /// </summary>
            int ICellCursor.NextRow(int row)
            {
                int num = this.model.NextStyledRow(row, false);
                this.currentRow = num;
                return num;
            }

            /// <summary>
            /// Next styled column in the row after column, recorded as CurrentColumn.
            /// </summary>
            int ICellCursor.NextColumnInRow(int row, int column)
            {
                int num = this.model.NextStyledColumn(row, column, false);
                this.currentColumn = num;
                return num;
            }

            int ICellCursor.CurrentRow
            {
                get
                {
                    return this.currentRow;
                }
                set
                {
                    this.currentRow = value;
                }
            }

            int ICellCursor.CurrentColumn
            {
                get
                {
                    return this.currentColumn;
                }
                set
                {
                    this.currentColumn = value;
                }
            }
        }

        /// <summary>
        /// Value stored boxed in parseFormats; SetParseFormat creates one only when the format
        /// string is non-empty or the provider is set.
        /// </summary>
        [Serializable]
        internal struct ParseFormatEntry
        {
            public string formatString;
            public IFormatProvider formatProvider;

            public ParseFormatEntry(string formatString, IFormatProvider formatProvider)
            {
                this.formatString = formatString;
                this.formatProvider = formatProvider;
            }

            /// <summary>
            /// Copy constructor taking both fields from source.
            /// </summary>
            public ParseFormatEntry(DefaultSheetStyleModel.ParseFormatEntry source)
            {
                this.formatString = source.formatString;
                this.formatProvider = source.formatProvider;
            }
        }

        /// <summary>
        /// Signature of StyleChanged handlers.
        /// </summary>
        internal delegate void StyleChangedHandler(object sender, StyleChangedEventArgs e);
    }
}
