/*
 * Keeps a sheet's conditional formattings in one of two places: a local list while no sheet view
 * with a worksheet is attached, and the worksheet's conditional formatting store once one is. In
 * store mode the list is rebuilt from the store on each read, skipping deleted indexes. AttachView
 * reads the local formattings, attaches each to the new view and then empties the local list, so
 * formattings added before attaching follow the sheet. ClearRange, MoveRange, AddRules and the
 * Find methods turn cell ranges into store calls and raise Changed events. XML and binary
 * serialization write each formatting in turn, and XML switches the calc engine to R1C1, full
 * syntax and invariant culture, restoring all three in finally blocks.
 */
using GrapeCity.Spreadsheet.Conditional;
using GrapeCity.Spreadsheet.Win;
using GrapeCity.Spreadsheet.Win.ConditionalFormatting;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml;
using ReferenceStyle = GrapeCity.Spreadsheet.ReferenceStyle;


namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Binary deserialization goes through the private (SerializationInfo, StreamingContext)
    /// constructor at the end of the class, which re-adds each saved formatting through
    /// AddFormatting.
    /// </summary>
    [Serializable]
    internal class SheetConditionalFormattingModel : ConditionalFormattingModel, IConditionalFormattingModel, ICollection<ConditionalFormatting>, IEnumerable<ConditionalFormatting>, IEnumerable, Model.IRangeSupport, ISerializeSupport, ISerializable, IOptimizedFilterConditionalFormattingModel, IOptimizedFilterConditionalFormattingModel1
    {
        /// <summary>
        /// One list shared by every instance; Formattings returns it in store mode when the store
        /// holds nothing, so anything added to the returned list would be seen by all sheets.
        /// </summary>
        private static List<ConditionalFormatting> EmptyFormattings = new List<ConditionalFormatting>();
        /// <summary>
        /// Written to XML as the ignoreCreateWorksheet attribute; DeserializeInternal reads that
        /// attribute into a local flag and does not assign this field.
        /// </summary>
        internal bool IgnoreCreateWorksheet;
        /// <summary>
        /// Holds formattings only while no worksheet is attached; AttachView empties it once a view
        /// with a worksheet is set.
        /// </summary>
        private List<ConditionalFormatting> localFormattings;
        /// <summary>
        /// GetObjectDataInternal writes the literal 0 under saveVersion, and the deserializing
        /// constructor reads that value without branching on it.
        /// </summary>
        private const int SaveVersion = 0;

        /// <summary>
        /// 用于计算引擎的条件格式。
        /// </summary>
        private bool UsesCalcEngine { get { return this.OwnerWorksheet != null; } }

        /// <summary>
        /// 获取带范围支持的条件格式模型列表。
        /// </summary>
        internal List<ConditionalFormatting> Formattings
        {
            get
            {
                // Store mode builds a new list on every read, so adding to or removing from the
                // returned list never changes the store.
                if (UsesCalcEngine)
                {
                    // 使用计算引擎的条件格式时？

                    GrapeCity.Spreadsheet.ConditionalFormatting[] xCfList = this.OwnerWorksheet.ConditionalFormattingStore.ConditionalFormattings;
                    if (xCfList.Length == 0)
                        return EmptyFormattings;  // 为了节约内存省事，这里返回static变量了

                    List<ConditionalFormatting> conditionalFormattings = new List<ConditionalFormatting>();
                    foreach (GrapeCity.Spreadsheet.ConditionalFormatting cf in xCfList)
                    {
                        // The as-cast drops store entries that are not this assembly's
                        // ConditionalFormatting, so the result can be shorter than the store's
                        // array.
                        ConditionalFormatting fpCf = cf as ConditionalFormatting;

                        // Entries whose CfIndex the store marks as deleted stay in its array but
                        // are left out here.
                        if (fpCf != null && !this.OwnerWorksheet.ConditionalFormattingStore.IsDeleteCfIndex(fpCf.CfIndex))
                        {
                            conditionalFormattings.Add(fpCf);
                        }
                    }
                    return conditionalFormattings;
                }
                else
                {
                    return this.localFormattings;
                }
            }
            set
            {
                // In store mode there is no local list to replace, so any assignment throws.
                if (UsesCalcEngine)
                {
                    throw new Exception(); // 使用计算引擎时，此类所有的条件格式交给计算引擎完成。不应该有条件格式实例存在。
                }

                // A null or empty value is ignored and the current local list is kept.
                if (value != null && value.Count != 0)
                {
                    this.localFormattings = value;
                }
            }
        }

        /// <summary>
        /// Lets the base class work on the same list that Formattings returns in either mode.
        /// </summary>
        internal override List<ConditionalFormatting> FormattingsInternal => this.Formattings;

        /// <summary>
        /// Clears the worksheet's whole area from the store, then adds every formatting of the
        /// source with its original rule priorities; on a 100 by 10 sheet the cleared block is
        /// (0,0) to (99,9).
        /// </summary>
        internal void ReplaceFrom(IConditionalFormattingModel source, bool isLoading)
        {
            if (this.sheetView != null)
            {
                this.sheetView.Worksheet.ConditionalFormattingStore.Clear(0, 0, this.OwnerWorksheet.RowCount - 1, this.OwnerWorksheet.ColumnCount - 1);
            }

            foreach (ConditionalFormatting item in source)
            {
                this.AddFormatting(isLoading, item, true);
            }
        }

        /// <summary>
        /// Count is read once, and each formatting is fetched through the indexer so that store
        /// mode is served by GetInternal.
        /// </summary>
        internal void RefreshAll()
        {
            int num = this.Count();
            for (int i = 0; i < num; i++)
            {
                ConditionalFormatting item = this[i];
                item.HookRuleEvents();
            }
        }

        /// <summary>
        /// Null whenever no view is attached; a non-null value is what switches every member into
        /// store mode.
        /// </summary>
        internal SpreadWorksheet2 OwnerWorksheet
        {
            get
            {
                if (this.sheetView != null)
                {
                    return this.sheetView.Worksheet;
                }
                return null;
            }
        }

        /// <summary>
        /// Without a view the model starts in local mode with an empty list.
        /// </summary>
        public SheetConditionalFormattingModel()
        {
            this.localFormattings = new List<ConditionalFormatting>();
        }

        /// <summary>
        /// Goes through ModelSheetView so that the setter's attach logic runs when the view differs
        /// from the current one.
        /// </summary>
        public SheetConditionalFormattingModel(SheetView view) : base(view)
        {
            this.localFormattings = new List<ConditionalFormatting>();
            this.ModelSheetView = view;
        }

        internal override SheetView ModelSheetView
        {
            get
            {
                return this.sheetView;
            }
            set
            {
                // Assigning the view already held does nothing; any other value, null included,
                // throws once a view is set, so a model belongs to at most one view.
                if (this.sheetView != value)
                {
                    if (this.sheetView != null)
                    {
                        throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("ConditionalFormattingModel.SheetView.ExceptionMessage"));
                    }

                    this.AttachView(value, true);
                }
            }
        }

        /// <summary>
        /// The optional isLoading flag is passed unchanged to each formatting's AttachToSheet.
        /// </summary>
        internal void AttachView(SheetView view, bool updateRules, bool isLoading = false)
        {
            if (view != null && view.Worksheet != null)
            {
                // Formattings is read before sheetView changes, while it still returns the local
                // list; read afterwards, it would come from the store and the local formattings
                // would be missed.
                List<ConditionalFormatting> formattings = this.Formattings;
                this.sheetView = view;
                foreach (ConditionalFormatting current in formattings)
                {
                    // Each formatting attaches itself to the new view with the caller's update and
                    // loading flags.
                    current.AttachToSheet(view, updateRules, isLoading);
                }
            }
            else
            {
                // A view without a worksheet is stored as is, and the local list stays the source
                // of Formattings.
                this.sheetView = view;
            }
            // Runs after the attach loop, so the local list is emptied only once its formattings
            // have been attached to a worksheet.
            this.ClearLocalFormattings();
        }

        private void ClearLocalFormattings()
        {
            if (this.sheetView != null && this.sheetView.Worksheet != null)
            {
                this.localFormattings.Clear();
            }
        }

        /// <summary>
        /// Needs an attached worksheet; OwnerWorksheet is dereferenced without a null check.
        /// </summary>
        internal void RefreshWorksheetConditions()
        {
            this.OwnerWorksheet.InitFormatConditions();
        }

        /// <summary>
        /// A row of -1 means every row and then rowCount must also be -1; otherwise row must be at
        /// least 0 and rowCount at least 1. Columns follow the same rule.
        /// </summary>
        internal void ClearRange(int row, int column, int rowCount, int columnCount)
        {
            if (this.sheetView == null)
            {
                throw new System.InvalidOperationException(SpreadResources.ResourceStrings2.GetString("ConditionalFormattingModel.MustHaveSheetView"));
            }

            if (row == -1)
            {
                if (rowCount != -1)
                {
                    throw new System.ArgumentOutOfRangeException("rowCount");
                }
            }
            else
            {
                if (row < 0)
                {
                    throw new System.ArgumentOutOfRangeException("row");
                }
                if (rowCount <= 0)
                {
                    throw new System.ArgumentOutOfRangeException("rowCount");
                }
            }
            if (column == -1)
            {
                if (columnCount != -1)
                {
                    throw new System.ArgumentOutOfRangeException("columnCount");
                }
            }
            else
            {
                if (column < 0)
                {
                    throw new System.ArgumentOutOfRangeException("column");
                }
                if (columnCount <= 0)
                {
                    throw new System.ArgumentOutOfRangeException("columnCount");
                }
            }
            // ChangedRanges and ChangedItems are shared pending-change lists; they are emptied
            // here and again by ClearPendingChanges once the event is raised.
            this.ChangedRanges.Clear();
            ChangedItems.Clear();
            // The affected formattings are found before the store is cleared, since they can no
            // longer be located by range afterwards.
            ConditionalFormatting[] xx1 = this.FindInternal(row, column, rowCount, columnCount);
            // -1 values become the full sheet, so row = -1 and rowCount = -1 on a 50-row sheet
            // become row 0 and rowCount 50, which clears rows 0 to 49.
            if (row < 0)
                row = 0;

            if (rowCount < 0)
                rowCount = this.OwnerWorksheet.RowCount;

            if (column < 0)
                column = 0;

            if (columnCount < 0)
                columnCount = this.OwnerWorksheet.ColumnCount;

            // The store takes inclusive end coordinates, hence the -1 on row + rowCount and column
            // + columnCount.
            this.OwnerWorksheet.ConditionalFormattingStore.Clear(row, column, row + rowCount - 1, column + columnCount - 1);

            if (xx1 != null && xx1.Length > 0)
            {
                foreach (ConditionalFormatting fpCf in xx1)
                {
                    // 这里还是用FC的范围
                    this.ChangedRanges.AddRange(CellRangeConverter2.CloneRanges(fpCf.RangesInternal));
                    ChangedItems.Add(fpCf);

                    // Formattings with a CfIndex of -1 also lose their view and change handler.
                    if (fpCf.CfIndex == -1)
                    {
                        this.DetachFormatting(fpCf);
                    }
                }
            }

            // The event carries the normalized coordinates, not the -1 values passed in.
            this.OnChanged(new ConditionalFormattingModelEventArgs(row, column, rowCount, columnCount, ConditionalFormattingModelEventType.Cleared,
                ChangedItems, this.ChangedRanges));

            this.ClearPendingChanges();
        }

        /// <summary>
        /// When keepPriorities is set, rule priorities are recorded before AttachToSheet and
        /// written back afterwards, so rules with priorities 3 and 5 still have 3 and 5 after being
        /// added.
        /// </summary>
        internal override void AddFormatting(bool isLoading, ConditionalFormatting formatting, bool keepPriorities)
        {
            int[] array = null;
            List<IConditionalFormattingRule> list = new List<IConditionalFormattingRule>();
            int num = 0;
            if (keepPriorities)
            {
                // The formatting's own rule list is used, so the writes after attaching go to the
                // same rule objects whose priorities were read.
                list = formatting.RulesInternal;
                num = list.Count;
                array = new int[num];
                for (int i = 0; i < num; i++)
                {
                    array[i] = list[i].Priority;
                }
            }

            formatting.AttachToSheet(this.sheetView, false, isLoading);

            // In store mode the formatting is not put in any list here; later reads take it from
            // the store.
            if (!UsesCalcEngine)
            {
                this.Formattings.Add(formatting);   // 使用计算引擎的条件格式时，条件格式由引擎管理，用到时再从引擎里面转换得来。
            }

            if (keepPriorities)
            {
                for (int i2 = 0; i2 < num; i2++)
                {
                    list[i2].Priority = array[i2];
                }
            }
            // Subscribing before ItemAdded is raised lets the model hear changes from this
            // formatting from the moment listeners learn of it.
            formatting.Changed += new ConditionalFormattingChangedEventHandler(this.HandleFormattingChanged);
            base.OnChanged(new ConditionalFormattingModelEventArgs(formatting, ConditionalFormattingModelEventType.ItemAdded));
        }

        /// <summary>
        /// Adds each rule to the store over the same set of ranges and raises ItemAdded at most
        /// once, for the formatting held by the last rule.
        /// </summary>
        internal void AddRules(bool isLoading, Model.CellRange[] ranges, IConditionalFormattingRule[] rules, bool keepPriorities)
        {
            int[] array = null;
            int num = rules.Length;
            if (keepPriorities)
            {
                array = new int[num];
                for (int i = 0; i < num; i++)
                {
                    array[i] = rules[i].Priority;
                    // While loading, a kept priority is zeroed without notification and written
                    // back at the end; without keepPriorities every rule is zeroed and keeps 0.
                    if (isLoading)
                    {
                        ((ConditionalFormattingRule)rules[i]).SetPriorityInternal(0, false);
                    }
                }
            }
            else
            {
                for (int i = 0; i < num; i++)
                {
                    ((ConditionalFormattingRule)rules[i]).SetPriorityInternal(0, false);
                }
            }
            // Model ranges become engine references, and CorrectRange may then change that array
            // by ref.
            GrapeCity.Spreadsheet.Reference[] array2 = new GrapeCity.Spreadsheet.Reference[ranges.Length];
            for (int j = 0; j < ranges.Length; j++)
            {
                array2[j] = ranges[j].ToRangeReference();
            }

            bool flag = false;
            ConditionalFormatting cf = null;
            this.OwnerWorksheet.CorrectRange(ref array2);
            // If correction leaves no references nothing is added, and priorities zeroed above are
            // not restored.
            if (array2.Length != 0)
            {
                for (int k = 0; k < rules.Length; k++)
                {
                    this.OwnerWorksheet.ConditionalFormattingStore.Add(array2, (rules[k] as ConditionalFormattingRule).worksheetRule, false);        // 用引擎的范围
                    cf = rules[k].ConditionalFormatting;
                    // A formatting that now holds exactly one rule is taken as new, so it gets
                    // this view and flag is set.
                    if (rules[k].ConditionalFormatting.Count == 1)
                    {
                        flag = true;
                        cf.attachedSheetView = this.sheetView;
                    }
                    cf.ValidateRule((rules[k] as ConditionalFormattingRule).worksheetRule, isLoading);

                }
                // The handler and the ItemAdded event go to cf as left by the final pass of the
                // loop.
                if (flag)
                {
                    cf.Changed += new ConditionalFormattingChangedEventHandler(this.HandleFormattingChanged);
                    OnChanged(new ConditionalFormattingModelEventArgs(cf, ConditionalFormattingModelEventType.ItemAdded));
                }
                if (keepPriorities)
                {
                    for (int k = 0; k < num; k++)
                    {
                        rules[k].Priority = array[k];
                    }
                }
            }
        }

        /// <summary>
        /// Change events are suppressed while the store is emptied, the earlier flag is restored,
        /// and one Cleared event with -1 coordinates then reports the whole sheet.
        /// </summary>
        internal override void ClearInternal()
        {
            bool isUpdatingFlag = this.ChangedSuppressed;
            this.ChangedSuppressed = true;
            List<ConditionalFormatting> conditionalFormattings = new List<ConditionalFormatting>();
            List<Model.CellRange> ranges = new List<Model.CellRange>();
            // When the store holds no objects the event is still raised, with empty item and range
            // arrays.
            if (this.OwnerWorksheet.ConditionalFormattingStore.ObjLength > 0)
            {
                // The list is taken before the store is cleared; in store mode Formattings reads
                // from the store and would come back empty afterwards.
                List<ConditionalFormatting> presentCf = this.Formattings;

                conditionalFormattings.AddRange(presentCf.Cast<ConditionalFormatting>().ToArray());

                foreach (ConditionalFormatting cf in presentCf)
                {
                    ranges.AddRange(CellRangeConverter2.CloneRanges(cf.RangesInternal));
                    cf.attachedSheetView = null;
                    cf.Changed -= new ConditionalFormattingChangedEventHandler(this.HandleFormattingChanged);
                }
                this.OwnerWorksheet.ConditionalFormattingStore.Clear();

                // clear theCF left
                foreach (ConditionalFormatting cf in presentCf)
                {
                    // Rules are detached only after the store clear, which still sees the
                    // formattings with their ranges.
                    cf.DetachRules();
                }
            }
            this.ChangedSuppressed = isUpdatingFlag;
            this.OnChanged(new ConditionalFormattingModelEventArgs(-1, -1, -1, -1, ConditionalFormattingModelEventType.Cleared, conditionalFormattings.ToArray(), ranges.ToArray()));
        }

        internal override bool ContainsInternal(ConditionalFormatting formatting)
        {
            return this.Formattings.Contains(formatting);
        }

        internal override void CopyToInternal(ConditionalFormatting[] array, int arrayIndex)
        {
            this.Formattings.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Store mode asks the store for its count rather than building the filtered list that
        /// Formattings returns.
        /// </summary>
        internal override int CountInternal
        {
            get
            {
                if (UsesCalcEngine)
                    return this.OwnerWorksheet.ConditionalFormattingStore.GetCount();
                else
                    return this.Formattings == null ? 0 : this.Formattings.Count;
            }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Store mode detaches the formatting, raises ItemRemoved and returns true without checking
        /// that the formatting was present; local mode returns false and leaves the list as it is.
        /// </summary>
        internal override bool RemoveInternal(ConditionalFormatting formatting)
        {
            if (UsesCalcEngine)
            {
                this.DetachFormatting(formatting);
                base.OnChanged(new ConditionalFormattingModelEventArgs(formatting, ConditionalFormattingModelEventType.ItemRemoved));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Removing a newly created delegate works because delegate equality compares target and
        /// method.
        /// </summary>
        private void DetachFormatting(ConditionalFormatting formatting)
        {
            formatting.SheetView = null;
            formatting.Changed -= new ConditionalFormattingChangedEventHandler(this.HandleFormattingChanged);
        }

        /// <summary>
        /// Store mode returns null for an index the store does not resolve or for a foreign type;
        /// local mode uses the list indexer, which throws on a bad index.
        /// </summary>
        internal override ConditionalFormatting GetInternal(int index)
        {
            if (UsesCalcEngine)
            {
                var xCf = this.OwnerWorksheet.ConditionalFormattingStore.GetConditionalFormattingByIndex(index);

                if (xCf != null)
                  return xCf as ConditionalFormatting;
                else
                  return null;
            }
            return this.Formattings[index];
        }

        internal override void SetInternal(int index, ConditionalFormatting formatting)
        {
            if (formatting == null)
            {
                throw new ArgumentNullException();
            }
            // The current entry is read through Formattings, so in both modes a bad index throws
            // before anything changes.
            ConditionalFormatting conditionalFormatting = this.Formattings[index];
            if (conditionalFormatting != formatting)
            {
                // In store mode CurrentIndex holds index only across the detach and the SheetView
                // assignment below, and goes back to -1 after them.
                if (UsesCalcEngine)
                    this.OwnerWorksheet.ConditionalFormattingStore.CurrentIndex = index;   // 实际上是修改了FC里面的一个ConditionalFormatting然后重算
                else
                    this.Formattings[index] = formatting;

                this.DetachFormatting(conditionalFormatting);

                formatting.SheetView = sheetView;

                if (UsesCalcEngine)
                    this.OwnerWorksheet.ConditionalFormattingStore.CurrentIndex = -1;

                // ItemRemoved for the old formatting is raised before the new one is subscribed
                // and announced.
                base.OnChanged(new ConditionalFormattingModelEventArgs(conditionalFormatting, ConditionalFormattingModelEventType.ItemRemoved));
                formatting.Changed += new ConditionalFormattingChangedEventHandler(this.HandleFormattingChanged);
                base.OnChanged(new ConditionalFormattingModelEventArgs(formatting, ConditionalFormattingModelEventType.ItemAdded));
            }
        }

        /// <summary>
        /// Takes view coordinates and returns the rules of every condition on that single cell, or
        /// null when there are none.
        /// </summary>
        internal override IConditionalFormattingRule[] FindRulesInternal(int row, int column)
        {
            if (this.OwnerWorksheet == null)
            {
                return null;
            }

            // Filtered or mapped views use different row and column numbers than the model; the
            // store works in model numbers, so both are converted first.
            if (sheetView.HasHorizontalGridLines)
            {
                row = sheetView.GetModelRowFromViewRow(row);
            }

            if (sheetView.HasColumnMapping)
            {
                column = sheetView.GetModelColumnFromViewColumn(column);
            }

            var condValues = this.OwnerWorksheet.ConditionalFormattingStore.DumpConditions(row, column, row, column);

            if (condValues.Length == 0)
            {
                return null;
            }

            IConditionalFormattingRule[] array = new IConditionalFormattingRule[condValues.Length];

            int i = 0;

            // Entries whose range item is null are skipped without shrinking the array; three
            // conditions with one null item give two rules followed by a null slot.
            foreach (var condValue in condValues)
            {
                var tmpCf = condValue.Item.GetRangeItem();
                if (tmpCf != null)
                {
                    array[i++] = (tmpCf as ConditionalFormatting).ToPublicRule(condValue.Item);
                }
            }

            return array;
        }

        /// <summary>
        /// Returns null when no worksheet is attached or no formatting falls in the area; the range
        /// path never returns an empty array.
        /// </summary>
        internal override ConditionalFormatting[] FindInternal(int row, int column, int rowCount, int columnCount)
        {
            if (this.OwnerWorksheet == null)
                return null;

            // 获取所有的条件格式。
            if (row == -1 && columnCount == -1)
                return this.Formattings.ToArray();

            // A row of -1 becomes the whole row span; columns are handled the same way below.
            if (row == -1)
            {
                row = 0;
                rowCount = this.OwnerWorksheet.RowCount;
            }

            if (column == -1)
            {
                column = 0;
                columnCount = this.OwnerWorksheet.ColumnCount;
            }

            List<ConditionalFormatting> list = new List<ConditionalFormatting>();
            var fc = this.OwnerWorksheet.ConditionalFormattingStore;
            // Rows and columns were normalized above, so both ternaries take the end branch; row 2
            // with rowCount 3 gives an inclusive end row of 4.
            var cfIndexes = fc.GetConditionalFormattingIndexes(row, column, row == -1 ? -1
                : row + rowCount - 1, column == -1 ? -1 : column + columnCount - 1);

            if (cfIndexes == null)
            {
                return null;
            }

            for (int i = 0; i < cfIndexes.Length; i++)
            {
                // A direct cast is used here, unlike the as-casts elsewhere, so a store entry of
                // another type throws.
                ConditionalFormatting cf = (ConditionalFormatting)fc.GetCFByDirectIndex(cfIndexes[i]);
                list.Add(cf);
            }

            if (list.Count != 0)
                return list.ToArray();

            return null;
        }

        internal override IEnumerator<ConditionalFormatting> GetEnumeratorInternal()
        {
            return this.Formattings.GetEnumerator();
        }

        internal override bool SerializeInternal(XmlTextWriter writer)
        {
            // Lets the reading side see whether the model was saved with IgnoreCreateWorksheet
            // set.
            writer.WriteAttributeString("ignoreCreateWorksheet", this.IgnoreCreateWorksheet.ToString(CultureInfo.InvariantCulture));

            bool xOldSyntax = false;
            ReferenceStyle xOldReferenceStyle = ReferenceStyle.A1;
            SpreadWorksheet2 xWorksheet = this.OwnerWorksheet;
            var xxFormulaEngine = xWorksheet?.WorkbookImpl.FormulaEngine;

            // Formulas are written in R1C1 form with full syntax and invariant culture so the text
            // does not depend on the user's settings; the finally block puts the old style, syntax
            // flag and culture back even if serializing throws.
            if (xWorksheet != null)
            {
                xOldReferenceStyle = xWorksheet.OwnerWorkbookSet.CalculationEngine.ReferenceStyle;
                xWorksheet.OwnerWorkbookSet.CalculationEngine.ReferenceStyle = ReferenceStyle.R1C1;    // 这里没有其他选择的余地

                // 为了序列化
                if (xxFormulaEngine != null)
                {
                    xOldSyntax = xxFormulaEngine.GetIsRequiredFullSyntax();
                    xxFormulaEngine.SetIsRequiredFullSyntax(true);
                    GrapeCity.CalcEngine.FormulaEngine.SetExplicitCulture(CultureInfo.InvariantCulture);
                }
            }

            // The list is taken once so every formatting is written from the same snapshot.
            List<ConditionalFormatting> formattings = this.Formattings;
            int num = formattings.Count;
            Assembly executingAssembly = Assembly.GetExecutingAssembly();
            try
            {
                for (int i = 0; i < num; i++)
                {
                    Serializer.SerializeObject(formattings[i], "ConditionalFormatting", writer, executingAssembly);
                }
            }
            finally
            {
                if (xWorksheet != null)
                {
                    xWorksheet.OwnerWorkbookSet.CalculationEngine.ReferenceStyle = xOldReferenceStyle;
                    if (xxFormulaEngine != null)
                    {
                        xxFormulaEngine.SetIsRequiredFullSyntax(xOldSyntax);
                        GrapeCity.CalcEngine.FormulaEngine.RestoreDefaultCulture();
                    }
                }
            }
            return true;
        }

        internal override bool DeserializeInternal(XmlNodeReader reader)
        {
            bool ignoreCreateWorksheetValue = false;        // 是否将CF加入工作表
            // The value is lowercased before XmlConvert parses it, so "False" is accepted; the
            // local flag becomes true only when the attribute parses as false.
            if (reader.MoveToAttribute("ignoreCreateWorksheet"))
            {
                if (!XmlConvert.ToBoolean(reader.Value.ToLower(CultureInfo.InvariantCulture)))
                {
                    ignoreCreateWorksheetValue = true;
                }
            }

            SpreadWorksheet2 xWorksheet = this.OwnerWorksheet;
            ReferenceStyle xOldReferenceStyle = 0;
            bool xOldSyntax = false;
            var xxFormulaEngine = xWorksheet?.WorkbookImpl.FormulaEngine;

            // The same R1C1, full-syntax, invariant-culture setup as serializing is used, so
            // formulas are read in the form they were written.
            if (xWorksheet != null)
            {
                xOldReferenceStyle = xWorksheet.OwnerWorkbookSet.CalculationEngine.ReferenceStyle;
                xWorksheet.OwnerWorkbookSet.CalculationEngine.ReferenceStyle = ReferenceStyle.R1C1;

                // 为了序列化
                if (xxFormulaEngine != null)
                {
                    xOldSyntax = xxFormulaEngine.GetIsRequiredFullSyntax();
                    xxFormulaEngine.SetIsRequiredFullSyntax(true);
                    GrapeCity.CalcEngine.FormulaEngine.SetExplicitCulture(CultureInfo.InvariantCulture);
                }
            }

            try
            {
                // An empty element carries no formattings, so nothing is read.
                if (!reader.IsEmptyElement)
                {
                    reader.Read();
                    // The loop continues while the reader rests on ConditionalFormatting elements,
                    // so each deserialization call has to leave it on the next sibling.
                    while (reader.Name == "ConditionalFormatting")
                    {
                        ConditionalFormatting conditionalFormatting = (ConditionalFormatting)Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(ConditionalFormatting));
                        // Each formatting is added as loading with its saved priorities kept.
                        AddFormatting(true, conditionalFormatting, true);
                    }
                }
            }
            finally
            {
                if (xWorksheet != null)
                {
                    // Formulas are reparsed while the R1C1 and full-syntax settings are still
                    // active, before the old settings come back.
                    if (ignoreCreateWorksheetValue)
                    {
                        this.ResetEachFormatting();
                    }
                    xWorksheet.OwnerWorkbookSet.CalculationEngine.ReferenceStyle = xOldReferenceStyle;

                    if (xxFormulaEngine != null)
                    {
                        xxFormulaEngine.SetIsRequiredFullSyntax(xOldSyntax);
                        GrapeCity.CalcEngine.FormulaEngine.RestoreDefaultCulture();
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// The area passed to Find and to checkRange starts at row column in column row and spans
        /// endCloumn - column + 1 rows by one column; row 4, column 10, endCloumn 19 checks rows 10
        /// to 19 of column 4.
        /// </summary>
        List<int> IOptimizedFilterConditionalFormattingModel1.FindIntersection(int row, int column, int endCloumn)
        {
            ConditionalFormatting[] cfs = ((IConditionalFormattingModel)this).Find(column, row, endCloumn - column + 1, 1);
            // Null means no formatting touches the area; a list that comes back empty means
            // formattings were found but no uncovered cells remain.
            if (cfs == null || cfs.Length == 0)
                return null;

            List<int> intersections = new List<int>();
            Model.CellRange checkRange = new Model.CellRange(column, row, endCloumn - column + 1, 1);
            List<Model.CellRange> ranges = new List<Model.CellRange>();
            foreach (ConditionalFormatting cf in cfs)
            {
                List<Model.CellRange> rangesInter = cf.RangesInternal;
                ranges.AddRange(rangesInter);
            }

            List<Model.CellRange> intersectRanges = CellRangeConverter2.IntersectRangeList(ranges, checkRange);
            // The overlapping pieces are reduced with GetUncoveredRanges, given the sheet's row
            // and column counts, before their rows are listed.
            intersectRanges = CellRangeConverter2.GetUncoveredRanges(intersectRanges, this.sheetView.RowCount, this.sheetView.ColumnCount);

            List<int> rowIndexs = new List<int>();
            foreach (Model.CellRange cr in intersectRanges)
            {
                for (int r = cr.Row; r < cr.Row + cr.RowCount; r++)
                {
                    // Model rows are turned back into view rows when the view filters rows, so the
                    // result matches what the caller sees.
                    if (sheetView.HasHorizontalGridLines)
                    {
                        // row filtered
                        rowIndexs.Add(sheetView.GetViewRowFromModelRow(r));
                    }
                    else
                    {
                        rowIndexs.Add(r);
                    }
                }
            }
            // Rows are sorted but not deduplicated, so a row covered by two pieces appears twice.
            rowIndexs.Sort();

            return rowIndexs;
        }

        List<int> IOptimizedFilterConditionalFormattingModel.FindIntersection(int row, int endCloumn)
        {
            // Converts the exclusive end to an inclusive one and starts at 0: row 7 with endCloumn
            // 20 calls FindIntersection(7, 0, 19), an area of 20 rows.
            return ((IOptimizedFilterConditionalFormattingModel1)this).FindIntersection(row, 0, endCloumn - 1);
        }

        /// <summary>
        /// Writes the count followed by one entry per formatting under keys
        /// ConditionalFormattings_0_, ConditionalFormattings_1_ and so on, matching what the
        /// private constructor reads.
        /// </summary>
        internal override void GetObjectDataInternal(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("saveVersion", 0);

            List<ConditionalFormatting> formattings = this.Formattings;
            info.AddValue("cfCount", formattings.Count);

            for (int i = 0; i < formattings.Count; i++)
            {
                info.AddValue($"ConditionalFormattings_{i.ToString()}_", formattings[i], typeof(ConditionalFormatting));
            }
        }

        /// <summary>
        /// Chaining to this() creates the local list first, and with no view attached AddFormatting
        /// appends each formatting there until a view is set.
        /// </summary>
        private SheetConditionalFormattingModel(SerializationInfo info, StreamingContext context) : this()
        {
            int num = info.GetInt32("saveVersion");
            int num2 = info.GetInt32("cfCount");
            for (int i = 0; i < num2; i++)
            {
                ConditionalFormatting formatting = (ConditionalFormatting)info.GetValue($"ConditionalFormattings_{i.ToString()}_", typeof(ConditionalFormatting));
                AddFormatting(true, formatting, true);
            }
        }

        /// <summary>
        /// CountInternal is evaluated again on every pass, and each formatting is fetched through
        /// the indexer so store mode is served by GetInternal.
        /// </summary>
        internal void ResetEachFormatting()
        {
            for (int i = 0; i < this.CountInternal; i++)
            {
                ConditionalFormatting fpCf = this[i];

                fpCf.ReparseRuleFormulas();
            }
        }

        internal void MoveRange(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
            // While the model is suspended, moves are ignored and no ranges change.
            if (this.suspendCount > 0) 
            {
                return;
            }

            if (this.sheetView == null)
            {
                throw new InvalidOperationException(SpreadResources.ResourceStrings2.GetString("ConditionalFormattingModel.MustHaveSheetView"));
            }

            // Validation matches ClearRange, with toRow and toColumn also required to be -1 for
            // whole rows or columns and at least 0 otherwise.
            if (fromRow == -1)
            {
                if (rowCount != -1)
                {
                    throw new ArgumentOutOfRangeException("rowCount");
                }
                if (toRow != -1)
                {
                    throw new ArgumentOutOfRangeException("toRow");
                }
            }
            else
            {
                if (fromRow < 0)
                {
                    throw new ArgumentOutOfRangeException("fromRow");
                }
                if (rowCount <= 0)
                {
                    throw new ArgumentOutOfRangeException("rowCount");
                }
                if (toRow < 0)
                {
                    throw new ArgumentOutOfRangeException("toRow");
                }
            }
            if (fromColumn == -1)
            {
                if (columnCount != -1)
                {
                    throw new ArgumentOutOfRangeException("columnCount");
                }
                if (toColumn != -1)
                {
                    throw new ArgumentOutOfRangeException("toColumn");
                }
            }
            else
            {
                if (fromColumn < 0)
                {
                    throw new ArgumentOutOfRangeException("fromColumn");
                }
                if (columnCount <= 0)
                {
                    throw new ArgumentOutOfRangeException("columnCount");
                }
                if (toColumn < 0)
                {
                    throw new ArgumentOutOfRangeException("toColumn");
                }
            }
            // A move onto the same origin changes nothing, so it returns before any work is done.
            if (fromRow == toRow && fromColumn == toColumn)
            {
                return;
            }
            // Change events stay suppressed while formattings move, and the saved flag is put
            // back at the end.
            bool isUpdatingFlag = this.ChangedSuppressed;
            this.ChangedSuppressed = true;
            List<Model.CellRange> list = new List<Model.CellRange>();
            List<ConditionalFormatting> list2 = new List<ConditionalFormatting>();
            int sheetRowCount = this.sheetView.RowCount;
            int sheetColumnCount = this.sheetView.ColumnCount;
            Model.CellRange checkRange1 = new Model.CellRange(fromRow, fromColumn, rowCount, columnCount);
            Model.CellRange checkRange2 = new Model.CellRange(toRow, toColumn, rowCount, columnCount);
            // Records whether source and destination overlap; ApplyRangeChange receives this flag.
            bool intersect = checkRange1.Intersects(checkRange2);
            int maxPriority = ConditionalFormattingUtils.GetMaxRulePriority(this);
            List<ConditionalFormatting> list3 = new List<ConditionalFormatting>();
            List<ConditionalFormatting> formattings = this.Formattings;
            // Walks the formattings from the last to the first.
            for (int i = formattings.Count - 1; i >= 0; i--)
            {
                ConditionalFormatting cf = formattings[i];
                bool flag4 = cf.IntersectsArea(fromRow, fromColumn, rowCount, columnCount);
                bool flag5 = cf.IntersectsArea(toRow, toColumn, rowCount, columnCount);
                if (flag4 || flag5)
                {
                    // A formatting that wholly contains both the source and the destination keeps
                    // its ranges; only formattings that partly overlap one of the two areas are
                    // changed.
                    if (!cf.ContainsArea(fromRow, fromColumn, rowCount, columnCount) || !cf.ContainsArea(toRow, toColumn, rowCount, columnCount))
                    {
                        list.AddRange(CellRangeConverter2.CloneRanges(cf.RangesInternal));
                        if (flag4)
                        {
                            // The part of the formatting inside the source is shifted by the move
                            // offset; a move from (2,0) to (5,1) shifts it by 3 rows and 1 column.
                            List<Model.CellRange> ranges = CellRangeConverter2.IntersectRangeList(cf.RangesInternal, checkRange1);
                            CellRangeConverter2.OffsetRanges(ranges, toRow - fromRow, toColumn - fromColumn);
                            list.AddRange(ranges);
                        }
                        Model.CellRange cellRange = CellRangeConverter2.UnionRanges(cf.RangesInternal);
                        ConditionalFormatting conditionalFormatting;
                        // ApplyRangeChange applies the move to cf and may hand back a further
                        // formatting through its out parameter, collected for adding below.
                        ConditionalFormattingModel.ApplyRangeChange(this, toRow - fromRow, toColumn - fromColumn, intersect, cf, checkRange1, checkRange2, out conditionalFormatting, true, flag4, flag5);
                        if (flag5)
                        {
                            list2.Add(cf);
                        }
                        if (conditionalFormatting != null)
                        {
                            list3.Add(conditionalFormatting);
                        }
                    }
                }
            }
            // Formattings produced by the move are added as loading with their priorities kept,
            // and NormalizePriorities then runs once over the model.
            if (list3.Count > 0)
            {
                foreach (ConditionalFormatting cf in list3)
                {
                    this.AddFormatting(true, cf, true);
                }
                this.NormalizePriorities();
            }
            // The flag saved above is restored; MoveRange itself raises no Changed event.
            this.ChangedSuppressed = isUpdatingFlag;
        }
    }
}
