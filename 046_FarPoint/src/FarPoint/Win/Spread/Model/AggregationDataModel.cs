/*
 * Supplies the cells of a group footer or column footer, each showing an aggregate computed over a
 * target sheet model. Every footer cell has an aggregation type and an optional display format,
 * kept in sparse matrices beside a base model that holds values, notes, tags and formulas. For a
 * worksheet target, the base model is a worksheet model over a hidden sheet in the same workbook.
 * Changes to types, rows, columns or the source model go through RecalChangedExpressions, which
 * writes an aggregate expression into each aggregated cell; when a group owns the model, the
 * expression lists that group's rows one by one. Base-model change events are re-raised as this
 * model's own, except during a source swap. XML serialization lifts the aggregate expressions out
 * of the base model before writing it and stores types, formats, column styles and the name
 * separately.
 */
using FarPoint.CalcEngine;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Text;
using System.Runtime.Serialization;
using System.Globalization;
using System.Xml;
using System.Reflection;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Serialized through ISerializable and through the XML Serialize/Deserialize pair. The rule
    /// across members is that cellAggType, cellAggFormat and the base model share row and column
    /// indexes, so each structural edit (add, remove, clear, copy, move, swap) is applied to all
    /// three, and also to the column-style array when whole columns are involved.
    /// </summary>
    [Serializable]
    public class AggregationDataModel : BaseSheetDataModel,
        IAggregationSupport,
        IRangeSupport,
        IExpressionSupport,
        IGroupFooterStyleSupport,
        IDisposable,
        ISerializable,
        ISuspendFormulaParsing,
        ICanSerializeXml, ISerializeSupport, INameSupport
    {
        // Fields
        [NonSerialized]
        private ISheetDataModel _targetModel;
        /// <summary>
        /// The footer cells themselves: a DefaultSheetDataModel for a non-worksheet target, or a
        /// WorksheetDataModel over footerSheet. Most members dereference it without a null check,
        /// so a constructor with a target, AttachFooterSheet or deserialization must set it first.
        /// </summary>
        private ISheetDataModel _colAggModel;
        /// <summary>
        /// Hidden sheet created by AttachFooterSheet to back a worksheet base model. It is null for
        /// non-worksheet targets and after ReleaseFooterSheet, and while it is set it holds the
        /// model's name.
        /// </summary>
        internal SpreadWorksheet2 footerSheet;
        /// <summary>
        /// Sheet name used while no explicit Name is set; SetExtenderName adds a number when a
        /// sheet of this name already exists.
        /// </summary>
        private const string _defaultName = "AutomaticName";
        /// <summary>
        /// Copied into the worksheet model's ignoreCreateWorksheetWhenSerialize flag just before
        /// the base model is serialized, in both binary and XML form.
        /// </summary>
        internal bool ignoreCreateWorksheet;
        /// <summary>
        /// Owner object handed on to footerSheet.Holder; AttachToGroup stores the group footer
        /// here, and Deserialize reads the sheet's holder back as a ColumnFooter to clamp the
        /// column count.
        /// </summary>
        private object _holder;
        /// <summary>
        /// Backing delegate for NameChanged, updated without locks by the event accessors.
        /// </summary>
        private System.EventHandler _onNameChanged;
        /// <summary>
        /// Per-cell AggregationType in the same shape as the base model. A null entry means no
        /// aggregation, and RecalChangedExpressions deletes entries that are set to None.
        /// </summary>
        private SparseMatrix cellAggType;
        /// <summary>
        /// Per-cell composite format strings used by GetValue. Assign through the cellAggFormat
        /// property unless column styles must survive, because its setter recreates _columnStyle.
        /// </summary>
        private SparseMatrix cellAggFormat2;
        /// <summary>
        /// Group this footer aggregates. While it is set, structural edits are ignored and
        /// expressions name the group's rows individually.
        /// </summary>
        private Group _targetGroup;
        /// <summary>
        /// While true, base-model Changed events are not re-raised; it is persisted under the name
        /// ModelChangeEventSuspended.
        /// </summary>
        private bool _softAttachModel;
        /// <summary>
        /// Aggregate expressions lifted out of the footer worksheet by BackupAggregateExpressions,
        /// held until RestoreAggregateExpressions writes them back and clears this field.
        /// </summary>
        private SparseMatrix _savedExpressions;
        /// <summary>
        /// Footer style for each column, indexed by column and shifted along with the matrices when
        /// columns are inserted or removed.
        /// </summary>
        private SparseArray2 _columnStyle;

        /// <summary>
        /// Setting the holder also updates the current footer sheet so the two stay in step; a
        /// footer sheet created later receives the value in AttachFooterSheet.
        /// </summary>
        internal object Holder
        {
            get
            {
                return _holder;
            }
            set
            {
                _holder = value;
                if (footerSheet != null)
                    footerSheet.Holder = value;
            }
        }

        /// <summary>
        /// Returns null until a name has been assigned. Once a footer sheet exists, the sheet's own
        /// name is the one reported and the setter renames that sheet; without a sheet the name is
        /// only stored. NameChanged fires only when the value actually changes.
        /// </summary>
        public string Name
        {
            get
            {
                if (nameUnset)
                    return null;

                if (footerSheet != null)
                    return footerSheet.Name;
                else
                    return _explicitName;
            }
            set
            {
                // Validation applies only when a footer sheet exists; without one any string,
                // including null or empty, is accepted and stored.
                if (IsValidExtenderName(value))
                {
                    if (footerSheet != null)
                    {
                        string currentverb = footerSheet.Name;
                        if (currentverb != value)
                        {
                            // A name already used by another sheet in the workbook is rejected
                            // with an exception, and nothing is renamed.
                            bool isExistingExtender = footerSheet.WorkbookImpl.Sheets[value] != null;
                            if (!isExistingExtender)
                            {
                                footerSheet.Name = value;
                                // Keeps the stored name equal to the sheet name so it outlives
                                // ReleaseFooterSheet and is reused by a later AttachFooterSheet.
                                _explicitName = value;
                                nameUnset = false;

                                if (_onNameChanged != null)
                                    _onNameChanged(this, EventArgs.Empty);
                            }
                            else
                            {
                                throw new Exception(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidFooterName"));
                            }
                        }
                    }
                    else if (_explicitName != value)
                    {
                        _explicitName = value;
                        nameUnset = false;

                        if (_onNameChanged != null)
                            _onNameChanged(this, EventArgs.Empty);
                    }

                }
                else
                {
                    throw new Exception(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidFooterName"));
                }
            }
        }

        /// <summary>
        /// Accepts any name while there is no footer sheet. With a footer sheet the name must be 1
        /// to 31 characters long and contain none of ? : / \ * [ ]. For example "Totals" passes,
        /// while "Q1/Q2" or a 32-character name fails.
        /// </summary>
        bool IsValidExtenderName(string name)
        {
            return footerSheet == null || (name != null && name.Length > 0 && name.Length <= 31  
                && name.IndexOfAny(new char[] { '?', ':', '/', '\\', '*', '[', ']' }) < 0);
        }

        /// <summary>
        /// The accessors combine or remove the handler in a compare-and-exchange loop. If another
        /// thread replaced the delegate between the read and the exchange, CompareExchange returns
        /// that newer delegate and the loop retries with it, so concurrent subscriptions are not
        /// lost.
        /// </summary>
        public event System.EventHandler NameChanged
        {
            add
            {
                System.EventHandler handler2;
                System.EventHandler onNameChanged = _onNameChanged;
                do
                {
                    handler2 = onNameChanged;
                    System.EventHandler handler3 = (System.EventHandler)System.Delegate.Combine(handler2, value);
                    onNameChanged = System.Threading.Interlocked.CompareExchange<System.EventHandler>(ref _onNameChanged, handler3, handler2);
                }
                while (onNameChanged != handler2);
            }
            remove
            {
                System.EventHandler handler2;
                System.EventHandler onNameChanged = _onNameChanged;
                do
                {
                    handler2 = onNameChanged;
                    System.EventHandler handler3 = (System.EventHandler)System.Delegate.Remove(handler2, value);
                    onNameChanged = System.Threading.Interlocked.CompareExchange<System.EventHandler>(ref _onNameChanged, handler3, handler2);
                }
                while (onNameChanged != handler2);
            }
        }

        /// <summary>
        /// Exposes the footer's own cell model, not the target model it aggregates.
        /// </summary>
        internal ISheetDataModel BaseModel
        {
            get
            {
                return _colAggModel;
            }
        }

        // Properties
        private SparseMatrix cellAggFormat
        {
            // Reads return the backing matrix; the setter below also throws away all column
            // styles.
            get { return this.cellAggFormat2; }
            set
            {
                this.cellAggFormat2 = value;
                // A new format matrix resets the column-style array to that matrix's width. Code
                // that must keep loaded styles therefore writes cellAggFormat2 directly.
                _columnStyle = new SparseArray2(value.ColumnCount);
            }
        }

        /// <summary>
        /// Supported only when the base model is a DefaultSheetDataModel; for any other base model
        /// both accessors throw ArgumentException.
        /// </summary>
        [DefaultValue(true)]
        public bool UnionedChangeCellRange
        {
            get
            {
                DefaultSheetDataModel defaultModel = _colAggModel as DefaultSheetDataModel;
                if (defaultModel != null)
                    return defaultModel.UnionedChangeCellRange;
                throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("RalraNo.AggregationDataModel.UnionedChangeCellRangeNotSupport"));
            }
            set
            {
                DefaultSheetDataModel defaultModel = _colAggModel as DefaultSheetDataModel;
                if (defaultModel != null)
                    defaultModel.UnionedChangeCellRange = value;
                else
                    throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("RalraNo.AggregationDataModel.UnionedChangeCellRangeNotSupport"));
            }
        }

        // Methods
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            // Writes the base model together with types, formats, column styles, group and the
            // soft-attach flag; the target model and the footer sheet are not written. The
            // worksheet flag is set first so it already applies when the base model serializes
            // itself.
            WorksheetDataModel worksheetModel = _colAggModel as WorksheetDataModel;
            if (worksheetModel != null)
            {
                worksheetModel.ignoreCreateWorksheetWhenSerialize = this.ignoreCreateWorksheet;
            }
            info.AddValue("Model", _colAggModel);
            info.AddValue("AggType", cellAggType);
            info.AddValue("AggFormat", cellAggFormat);
            info.AddValue("ColStyle", _columnStyle);
            info.AddValue("Group", _targetGroup);
            info.AddValue("ModelChangeEventSuspended", _softAttachModel);
            // Name is written only once it has been assigned, so a round trip keeps the unset
            // state and with it the automatic sheet name.
            if (!nameUnset)
                info.AddValue("Name", this.Name);
        }

        /// <summary>
        /// True until Name is assigned; Dispose, DisposeInternal and Deserialize set it back to
        /// true.
        /// </summary>
        internal bool nameUnset = true;
        private string _explicitName = string.Empty;
        #region Constructor

        /// <summary>
        /// Restores fields from whichever entries are present, in any order. The target model,
        /// footer sheet and holder are not stored, so they stay null after this constructor.
        /// </summary>
        protected AggregationDataModel(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            System.Runtime.Serialization.SerializationInfoEnumerator enumerator2 = info.GetEnumerator();
            while (enumerator2.MoveNext())
            {
                System.Runtime.Serialization.SerializationEntry entry = enumerator2.Current;
                switch (entry.Name)
                {
                    case "Model":
                        _colAggModel = (ISheetDataModel)entry.Value;
                        // Removing before adding leaves exactly one subscription even if the
                        // handler was already attached.
                        _colAggModel.Changed -= new SheetDataModelEventHandler(this.OnBaseModelChanged);
                        _colAggModel.Changed += new SheetDataModelEventHandler(this.OnBaseModelChanged);
                        break;
                    case "AggType":
                        this.cellAggType = (SparseMatrix)entry.Value;
                        break;
                    case "ColStyle":
                        _columnStyle = (SparseArray2)entry.Value;
                        break;
                    case "AggFormat":
                        // Entry order matters here. If ColStyle was read first, the property
                        // setter would replace the loaded styles with an empty array, so the field
                        // is written directly. If AggFormat comes first, the setter creates a
                        // placeholder that the later ColStyle entry overwrites.
                        if (_columnStyle == null)
                        {
                            cellAggFormat = (SparseMatrix)entry.Value;
                            break;
                        }
                        cellAggFormat2 = (SparseMatrix)entry.Value;
                        break;
                    case "Group":
                        _targetGroup = (Group)entry.Value;
                        break;
                    case "ModelChangeEventSuspended":
                        _softAttachModel = (bool)entry.Value;
                        break;
                    case "Name":
                        // Goes through the property; with no footer sheet at this point the value
                        // is stored without validation and nameUnset is cleared.
                        Name = (string)entry.Value;
                        break;
                }
            }
        }

        /// <summary>
        /// Creates a model with no base model and no matrices; most members need a base model
        /// supplied by another constructor, AttachFooterSheet or Deserialize before use.
        /// </summary>
        public AggregationDataModel()
        {
        }

        /// <summary>
        /// A null target leaves the model without a base model and without type and format
        /// matrices.
        /// </summary>
        public AggregationDataModel(ISheetDataModel targetModel)
        {
            if (targetModel != null)
            {
                _targetModel = targetModel;
                CreateModel();
            }
        }

        /// <summary>
        /// targetGroup must be non-null because its Target is read at once. The group is stored
        /// before CreateModel runs, so a worksheet footer sheet is created with the Disabled
        /// enablement value.
        /// </summary>
        public AggregationDataModel(Group targetGroup)
        {
            _targetGroup = targetGroup;
            if (targetGroup.Target.TargetModel != null)
            {
                _targetModel = targetGroup.Target.TargetModel;
                CreateModel();
            }
        }

        #endregion

        /// <summary>
        /// Stops forwarding base-model events and forgets the group; after this, structural edits
        /// are applied instead of being ignored.
        /// </summary>
        internal void DetachFromGroup()
        {
            if (_targetGroup != null)
            {
                DestoryRelationship();
                _targetGroup = null;
            }
        }

        /// <summary>
        /// Only unsubscribes from the base model's Changed event; the base model itself is kept.
        /// </summary>
        void DestoryRelationship()
        {
            if (_colAggModel != null)
            {
                _colAggModel.Changed -= new SheetDataModelEventHandler(OnBaseModelChanged);
            }

        }

        /// <summary>
        /// Holder and group are set first so the rebuild uses the group's rows. The current
        /// aggregate expressions are then saved into _savedExpressions and cleared from the footer
        /// worksheet, and switching the source model rebuilds every aggregated cell. The holder
        /// field is assigned directly, so an existing footer sheet keeps its previous holder.
        /// </summary>
        internal void AttachToGroup(Group group)
        {

            _holder = group.GroupFooter;
            _targetGroup = group;

            BackupAggregateExpressions(-1, -1, -1, -1);

            SetSourceModel(group.Target.TargetModel);
        }

        /// <summary>
        /// Switches the target and rebuilds all aggregate expressions.
        /// </summary>
        internal void SetSourceModel(ISheetDataModel newModel)
        {
            SwapSourceModel(newModel, false);
        }

        /// <summary>
        /// Requires an existing base model, which is dereferenced first. When
        /// withoutUpdateExpression is true only the target reference changes, and the existing
        /// expressions are left as they were.
        /// </summary>
        internal void SwapSourceModel(ISheetDataModel newModel, bool withoutUpdateExpression)
        {
            _colAggModel.Changed -= new SheetDataModelEventHandler(OnBaseModelChanged);
            _colAggModel.Changed += new SheetDataModelEventHandler(OnBaseModelChanged);
            _targetModel = newModel;

            // The rebuild rewrites many cells; setting this flag around it stops
            // OnBaseModelChanged from re-raising each of those base-model changes.
            _softAttachModel = true;
            if(! withoutUpdateExpression)
                RecalChangedExpressions(-1, -1, -1, -1);
            _softAttachModel = false;
        }

        /// <summary>
        /// Builds the base model plus empty one-row type and format matrices sized to the target's
        /// column count. A worksheet target gets a hidden footer sheet from AttachFooterSheet with
        /// withoutUpdateExpression false, which creates a fresh WorksheetDataModel; any other
        /// target gets a one-row DefaultSheetDataModel.
        /// </summary>
        void CreateModel()
        {
            if (_targetModel != null)
            {
                if (_targetModel is WorksheetDataModel)
                {
                    WorksheetDataModel worksheetModel = _targetModel as WorksheetDataModel;
                    AttachFooterSheet(worksheetModel._worksheet, _targetGroup != null ? Enablement.Disabled : Enablement.Enabled, false);
                }
                else
                {
                    _colAggModel = new DefaultSheetDataModel(1, _targetModel.ColumnCount);
                }

                // AttachFooterSheet has already subscribed on the worksheet path, so the handler
                // is removed before being added to avoid receiving each event twice.
                _colAggModel.Changed -= new SheetDataModelEventHandler(OnBaseModelChanged);
                _colAggModel.Changed += new SheetDataModelEventHandler(OnBaseModelChanged);

                cellAggType = new SparseMatrix(1, _targetModel.ColumnCount);

                // Assigned through the property, which also creates a column-style array of the
                // same width.
                cellAggFormat = new SparseMatrix(1, _targetModel.ColumnCount);
            }
        }

        public ISheetDataModel TargetModel
        {
            get { return _targetModel; }
        }

        // Methods
        public void Dispose()
        {
            // Drops both model references and stops forwarding events before deleting the footer
            // sheet; members that read the base model cannot be used afterwards until a new one is
            // attached.
            _targetModel = null;

            if(_colAggModel != null)
                _colAggModel.Changed -= new SheetDataModelEventHandler(OnBaseModelChanged);
            _colAggModel = null;

            ReleaseFooterSheet();
            this.nameUnset = true;
        }

        /// <summary>
        /// Re-raises base-model changes as this model's own Changed events, except while
        /// _softAttachModel is set.
        /// </summary>
        internal void OnBaseModelChanged(object sender, SheetDataModelEventArgs e)
        {
            if (!_softAttachModel)
                OnChanged(e);
        }

        /// <summary>
        /// The row count comes from the base model. The setter resizes both matrices and the base
        /// model together, and ignores negative values, int.MaxValue and the current count.
        /// </summary>
        public override int RowCount
        {
            get { return _colAggModel.RowCount; }
            set
            {
                if ((value >= 0) && (value < int.MaxValue) && (_colAggModel.RowCount != value))
                {
                    cellAggType.RowCount = value;
                    cellAggFormat.RowCount = value;
                    _colAggModel.RowCount = value;
                }
            }
        }

        /// <summary>
        /// Merges three sparse sources: formats, types and a DefaultSheetDataModel base model, each
        /// returning -1 when nothing follows. The maximum is -1 only if all three are -1; otherwise
        /// the smallest non-negative result wins. Example: format -1, type 5 and base 3 give a
        /// maximum of 5, then min(5, 3) = 3. A base model of another type contributes nothing.
        /// </summary>
        public override int NextNonEmptyColumnInRow(int row, int column)
        {
            int next1 = cellAggFormat.GetNextColumnAtOrAfter(row, column);
            int next2 = cellAggType.GetNextColumnAtOrAfter(row, column);
            int next3 = -1;
            DefaultSheetDataModel defaultModel = _colAggModel as DefaultSheetDataModel;
            if (defaultModel != null)
                next3 = defaultModel.NextNonEmptyColumnInRow(row, column);

            int nextValue = Math.Max(Math.Max(next1, next2), next3);
            if (nextValue == -1)
                return -1;

            if (next1 != -1)
                nextValue = Math.Min(nextValue, next1);
            if (next2 != -1)
                nextValue = Math.Min(nextValue, next2);
            if (next3 != -1)
                nextValue = Math.Min(nextValue, next3);

            return nextValue;
        }

        /// <summary>
        /// Same merge as NextNonEmptyColumnInRow, applied to rows: format 2, type -1 and base -1
        /// return 2.
        /// </summary>
        public override int NextNonEmptyRow(int row)
        {
            int next1 = cellAggFormat.GetNextRow(row);
            int next2 = cellAggType.GetNextRow(row);
            int next3 = -1;
            DefaultSheetDataModel defaultModel = _colAggModel as DefaultSheetDataModel;
            if (defaultModel != null)
                next3 = defaultModel.NextNonEmptyRow(row);

            int nextValue = Math.Max(Math.Max(next1, next2), next3);
            if (nextValue == -1)
                return -1;

            if (next1 != -1)
                nextValue = Math.Min(nextValue, next1);
            if (next2 != -1)
                nextValue = Math.Min(nextValue, next2);
            if (next3 != -1)
                nextValue = Math.Min(nextValue, next3);

            return nextValue;
        }

        /// <summary>
        /// Returns the widest of the three sources. The cast requires the base model to be a
        /// DefaultSheetDataModel or derived from it; any other type throws InvalidCastException.
        /// </summary>
        public override int NonEmptyColumnCount
        {
            get
            {
                int count1 = ((DefaultSheetDataModel)_colAggModel).NonEmptyColumnCount;
                int count2 = cellAggType.DataColumns;
                int count3 = cellAggFormat.DataColumns;
                return Math.Max(Math.Max(count1, count2), count3);
            }
        }

        /// <summary>
        /// Row counterpart of NonEmptyColumnCount, with the same cast requirement.
        /// </summary>
        public override int NonEmptyRowCount
        {
            get
            {
                int count1 = ((DefaultSheetDataModel)_colAggModel).NonEmptyRowCount;
                int count2 = cellAggType.DataRows;
                int count3 = cellAggFormat.DataRows;
                return Math.Max(Math.Max(count1, count2), count3);
            }
        }

        public override bool IsRowUsed(int row)
        {
            return _colAggModel.IsRowUsed(row);
        }

        /// <summary>
        /// The width always follows the base model and assignments are ignored; width changes go
        /// through AddColumns and RemoveColumns.
        /// </summary>
        public override int ColumnCount
        {
            get { return _colAggModel.ColumnCount; }
            set { }
        }

        public override bool IsEditable(int row, int col)
        {
            return _colAggModel.IsEditable(row, col);
        }

        /// <summary>
        /// Empty only when no row or column holds a format, a type or a base value, and the base
        /// model itself reports empty.
        /// </summary>
        public override bool IsEmpty()
        {
            return NonEmptyRowCount == 0 && NonEmptyColumnCount == 0 && _colAggModel.IsEmpty();
        }

        /// <summary>
        /// Applies the cell's format as a composite format string, but only when the format is
        /// non-empty and the type is not None. Example: format "Sum: {0:N1}" and value 12.34 give
        /// "Sum: 12.3", with the current culture's decimal separator. A format that string.Format
        /// rejects returns the raw value instead of throwing.
        /// </summary>
        public override object GetValue(int row, int col)
        {
            object format = cellAggFormat[row, col];
            object type = cellAggType[row, col];
            object value = _colAggModel.GetValue(row, col);
            if (format != null && (string)format 
                    != string.Empty && type != null 
                    && (AggregationType)type != AggregationType.None)
            {
                try
                {
                    return string.Format((string)format, value);
                }
                catch
                {
                    return value;
                }
            }
            else
            {
                return value;
            }
        }

        // Returns the underlying value without applying the aggregation format
        internal object GetRawValue(int row, int col)
        {
            return this._colAggModel.GetValue(row, col);
        }

        /// <summary>
        /// Writes to the base model only; formats and types are left untouched.
        /// </summary>
        public override void SetValue(int row, int col, object value)
        {
            _colAggModel.SetValue(row, col, value);
        }

        public override string GetNote(int row, int column)
        {
            return _colAggModel.GetNote(row, column);
        }

        public override void SetNote(int row, int column, string value)
        {
            _colAggModel.SetNote(row, column, value);
        }

        public override object GetTag(int row, int column)
        {
            return _colAggModel.GetTag(row, column);
        }

        public override void SetTag(int row, int column, object value)
        {
            _colAggModel.SetTag(row, column, value);
        }

        /// <summary>
        /// Stores the type and rebuilds that one cell's expression; setting None clears the cell's
        /// expression and deletes the entry.
        /// </summary>
        public void SetCellAggregationType(int row, int col, AggregationType aggType)
        {
            cellAggType[row, col] = aggType;
            RecalChangedExpressions(row, col, 1, 1);
        }

        /// <summary>
        /// A format only changes GetValue output, so no expression is rebuilt; a CellsUpdated event
        /// for the single cell is raised directly.
        /// </summary>
        public void SetCellAggregationFormat(int row, int col, string format)
        {
            cellAggFormat[row, col] = format;
            OnChanged(new SheetDataModelEventArgs(row, col, 1, 1, SheetDataModelEventType.CellsUpdated));
        }

        /// <summary>
        /// Cells with no stored type report None.
        /// </summary>
        public AggregationType GetCelAggregationType(int row, int col)
        {
            if (cellAggType[row, col] != null)
                return (AggregationType)cellAggType[row, col];
            else
                return FarPoint.Win.Spread.Model.AggregationType.None;
        }

        /// <summary>
        /// Cells with no stored format report an empty string, which GetValue treats as no format.
        /// </summary>
        public string GetCellAggregationFormat(int row, int col)
        {
            if (cellAggFormat[row, col] != null)
                return (string)cellAggFormat[row, col];
            else
                return string.Empty;
        }

        /// <summary>
        /// Rebuilds the expression of every aggregated cell across the whole model.
        /// </summary>
        internal void RefreshAggregates()
        {
            RecalChangedExpressions(-1, -1, -1, -1);
        }

        /// <summary>
        /// Ignored while a group owns the footer, and for zero or negative counts. Inserts blank
        /// rows into both matrices and the base model, then rebuilds from row + rowCount + 1 to the
        /// end. With row 2, rowCount 3 and 10 rows after the insert, rows 6 through 9 are rebuilt.
        /// </summary>
        public void AddRows(int row, int rowCount)
        {
            if (_targetGroup != null)
                return;

            if (rowCount <= 0)
                return;

            cellAggFormat.InsertRows(row, rowCount);
            cellAggType.InsertRows(row, rowCount);
            ((IRangeSupport)_colAggModel).AddRows(row, rowCount);

            RecalChangedExpressions(row + rowCount + 1, -1, RowCount - (row + rowCount + 1), -1);
        }

        /// <summary>
        /// Same guards as AddRows, and also a no-op when the base model already has as many columns
        /// as the target. Column styles shift with the matrices, and the inserted columns are
        /// rebuilt across all rows.
        /// </summary>
        public void AddColumns(int column, int columnCount)
        {
            if (_targetGroup != null)
                return;

            if (columnCount <= 0)
                return;

            if (_targetModel != null && _colAggModel.ColumnCount == _targetModel.ColumnCount)
                return;

            cellAggFormat.InsertColumns(column, columnCount);
            _columnStyle.Insert(column, columnCount);
            cellAggType.InsertColumns(column, columnCount);
            ((IRangeSupport)_colAggModel).AddColumns(column, columnCount);

            RecalChangedExpressions(-1, column, -1, columnCount);
        }

        /// <summary>
        /// Removes the rows from both matrices and the base model, then rebuilds everything from
        /// the removed position down to the end. With row 4 and 12 rows remaining, rows 4 through
        /// 11 are rebuilt.
        /// </summary>
        public void RemoveRows(int row, int rowCount)
        {
            if (_targetGroup != null)
                return;

            if (rowCount <= 0)
                return;
            cellAggFormat.RemoveRows(row, rowCount);
            cellAggType.RemoveRows(row, rowCount);
            ((IRangeSupport)_colAggModel).RemoveRows(row, rowCount);

            RecalChangedExpressions(row, -1, RowCount - row, -1);
        }

        /// <summary>
        /// Mirrors RemoveRows for columns, and also skips when the base model's width equals the
        /// target's; columns from the removed position to the last one are rebuilt.
        /// </summary>
        public void RemoveColumns(int column, int columnCount)
        {
            if (_targetGroup != null)
                return;

            if (columnCount <= 0)
                return;

            if (_targetModel != null && _colAggModel.ColumnCount == _targetModel.ColumnCount)
                return;

            cellAggFormat.RemoveColumns(column, columnCount);
            _columnStyle.RemoveRange(column, columnCount);
            cellAggType.RemoveColumns(column, columnCount);
            ((IRangeSupport)_colAggModel).RemoveColumns(column, columnCount);

            RecalChangedExpressions(-1, column, -1, ColumnCount - column);
        }

        /// <summary>
        /// A row of -1 means whole columns, a column of -1 means whole rows, and a count of -1
        /// means to the end. Example: Clear(-1, 2, 5, 3) clears rows 0 to RowCount-1 in columns 2
        /// to 4 and rebuilds that block; because row is -1, it also clears the styles of columns 2
        /// to 4.
        /// </summary>
        public void Clear(int row, int column, int rowCount, int columnCount)
        {
            if (_targetGroup != null)
                return;

            ((IRangeSupport)_colAggModel).Clear(row, column, rowCount, columnCount);

            int rc = (rowCount == -1 || row == -1) ? RowCount : rowCount;
            int r = (row == -1) ? 0 : row;
            int c = (column == -1) ? 0 : column;
            int cc = (column == -1 || columnCount == -1) ? ColumnCount : columnCount;

            if (rc > 0 && cc > 0)
            {
                cellAggFormat.ClearRange(r, c, r + rc - 1, c + cc - 1);
                cellAggType.ClearRange(r, c, r + rc - 1, c + cc - 1);

                RecalChangedExpressions(r, c, rc, cc);
            }

            if (row == -1)
                _columnStyle.ClearRange(c, cc);
        }

        /// <summary>
        /// Forwards to the base model first, then normalizes -1 arguments as Clear does, updates
        /// the type and format matrices and rebuilds the destination block. Column styles are
        /// copied only for whole columns starting at a real column index.
        /// </summary>
        public void Copy(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
            ((IRangeSupport)_colAggModel).Copy(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);

            int fR = (fromRow == -1) ? 0 : fromRow;
            int tR = (toRow == -1) ? 0 : toRow;
            int fC = (fromColumn == -1) ? 0 : fromColumn;
            int tC = (toColumn == -1) ? 0 : toColumn;
            int rc = (fromRow == -1 || rowCount == -1) ? RowCount : rowCount;
            int cc = (fromColumn == -1 || columnCount == -1) ? ColumnCount : columnCount;

            if (rc > 0 && cc > 0)
            {
                cellAggFormat.MoveRange(fR, fC, fR + rc - 1, fC + cc - 1, tR, tC, true);
                cellAggType.MoveRange(fR, fC, fR + rc - 1, fC + cc - 1, tR, tC, true);

                RecalChangedExpressions(tR, tC, rc, cc);
            }

            if (fromRow == -1 && fromColumn > -1)
                SparseArray2.CopyRange(_columnStyle, fC, _columnStyle, tC, cc, true);
        }

        /// <summary>
        /// Same normalization as Copy, but both the source and the destination blocks are rebuilt;
        /// moves of whole columns also move the column styles.
        /// </summary>
        public void Move(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
            ((IRangeSupport)_colAggModel).Move(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);
            int fR = (fromRow == -1) ? 0 : fromRow;
            int tR = (toRow == -1) ? 0 : toRow;
            int fC = (fromColumn == -1) ? 0 : fromColumn;
            int tC = (toColumn == -1) ? 0 : toColumn;
            int rc = (fromRow == -1 || rowCount == -1) ? RowCount : rowCount;
            int cc = (fromColumn == -1 || columnCount == -1) ? ColumnCount : columnCount;

            if (rc > 0 && cc > 0)
            {
                cellAggFormat.CopyRange(fR, fC, fR + rc - 1, fC + cc - 1, tR, tC);
                cellAggType.CopyRange(fR, fC, fR + rc - 1, fC + cc - 1, tR, tC);
                RecalChangedExpressions(fR, fC, rc, cc);
                RecalChangedExpressions(tR, tC, rc, cc);
            }

            if (fromRow == -1 && fromColumn > -1)
                SparseArray2.MoveRange(_columnStyle, fC, _columnStyle, tC, cc);

        }

        /// <summary>
        /// Exchanges the two blocks in the base model, the types and the formats, then rebuilds
        /// both; swaps of whole columns also exchange the column styles.
        /// </summary>
        public void Swap(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
            ((IRangeSupport)_colAggModel).Swap(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);
            int fR = (fromRow == -1) ? 0 : fromRow;
            int tR = (toRow == -1) ? 0 : toRow;
            int fC = (fromColumn == -1) ? 0 : fromColumn;
            int tC = (toColumn == -1) ? 0 : toColumn;
            int rc = (fromRow == -1 || rowCount == -1) ? RowCount : rowCount;
            int cc = (fromColumn == -1 || columnCount == -1) ? ColumnCount : columnCount;

            if (rc > 0 && cc > 0)
            {
                cellAggFormat.SwapRange(fR, fC, fR + rc - 1, fC + cc - 1, tR, tC);
                cellAggType.SwapRange(fR, fC, fR + rc - 1, fC + cc - 1, tR, tC);
                RecalChangedExpressions(fR, fC, rc, cc);
                RecalChangedExpressions(tR, tC, rc, cc);
            }

            if (fromRow == -1 && fromColumn > -1)
                SparseArray2.SwapRange(_columnStyle, fC, _columnStyle, tC, cc);
        }

        /// <summary>
        /// Internal teardown that keeps the target model reference, unlike Dispose. Calling
        /// DestoryRelationship again after DetachFromGroup has no further effect, because removing
        /// a handler that is not subscribed leaves the event unchanged.
        /// </summary>
        internal void DisposeInternal()
        {
            DetachFromGroup();
            DestoryRelationship();
            ReleaseFooterSheet();
            nameUnset = true;
        }

        /// <summary>
        /// Deletes the hidden sheet from its workbook and drops the reference; the stored name
        /// stays in _explicitName.
        /// </summary>
        internal void ReleaseFooterSheet()
        {
            if (footerSheet != null)
            {
                footerSheet.DeleteSheet(true);
                footerSheet = null;
            }
        }

        /// <summary>
        /// Lifts aggregate expressions out of a worksheet base model. For each aggregated cell in
        /// the range, the expression is saved into a fresh _savedExpressions matrix, the cell is
        /// cleared, and its load formula is set to null. With any other base model nothing is saved
        /// or cleared. Range arguments follow the -1 rules of Clear.
        /// </summary>
        internal void BackupAggregateExpressions(int row, int column, int rowCount, int columnCount)
        {
            int rowOfRange = (rowCount == -1 || row == -1) ? RowCount : rowCount;
            int startRow = (row == -1) ? 0 : row;
            int startColumn = (column == -1) ? 0 : column;
            int columnOfRange = (column == -1 || columnCount == -1) ? ColumnCount : columnCount;

            WorksheetDataModel worksheetModel = _colAggModel as WorksheetDataModel;
            if (worksheetModel != null)
                _savedExpressions = new SparseMatrix(worksheetModel.RowCount, worksheetModel.ColumnCount);

            if (cellAggType != null && cellAggType.DataRows > 0)
            {
                // Starting one before the range start makes a populated cell exactly at startRow
                // or startColumn the first hit. The same helpers are then called with the last
                // visited index to step forward, and the loops end once an index leaves the range.
                int cellRow = cellAggType.GetNextRow(startRow - 1);
                while (cellRow != -1 && cellRow < rowOfRange + startRow)
                {
                    int cellColumn = startColumn - 1;
                    cellColumn = cellAggType.GetNextColumnAtOrAfter(cellRow, cellColumn);
                    while (cellColumn != -1 && cellColumn < columnOfRange + startColumn)
                    {
                        AggregationType aggType = AggregationType.None;
                        if (cellAggType[cellRow, cellColumn] != null)
                            aggType = (AggregationType)cellAggType[cellRow, cellColumn];
                        if (aggType != AggregationType.None && worksheetModel != null)
                        {
                            _savedExpressions[cellRow, cellColumn] = worksheetModel._worksheet.GetExpression(cellRow, cellColumn);
                            worksheetModel._worksheet.Clear(cellRow, cellColumn, 1, 1, (ManipulationOptions)2);
                            worksheetModel.SetNullLoadCellFormula(cellRow, cellColumn);
                        }
                        cellColumn = cellAggType.GetNextColumnAtOrAfter(cellRow, cellColumn);
                    }
                    cellRow = cellAggType.GetNextRow(cellRow);
                }
            }
        }

        internal void RestoreAggregateExpressions(int row, int column, int rowCount, int columnCount)
        {
            // Nothing is restored without a backup. Restoring also discards the backup, so each
            // backup is written back at most once.
            if (_savedExpressions == null)
                return;

            // With -1 arguments the saved matrix's own size defines the range, so the whole backup
            // is replayed even if the model has changed size since.
            int rowOfRange = (rowCount == -1 || row == -1) ? _savedExpressions.RowCount : rowCount;
            int startRow = (row == -1) ? 0 : row;
            int startColumn = (column == -1) ? 0 : column;
            int columnOfRange = (column == -1 || columnCount == -1) ? _savedExpressions.ColumnCount : columnCount;

            WorksheetDataModel worksheetModel = _colAggModel as WorksheetDataModel;
            if (_savedExpressions.DataRows > 0)
            {
                int cellRow = _savedExpressions.GetNextRow(startRow - 1);
                while (cellRow != -1 && cellRow < rowOfRange + startRow)
                {
                    int cellColumn = startColumn - 1;
                    cellColumn = _savedExpressions.GetNextColumnAtOrAfter(cellRow, cellColumn);
                    while (cellColumn != -1 && cellColumn < columnOfRange + startColumn)
                    {
                        if (worksheetModel != null)
                            worksheetModel._worksheet.SetExpression(cellRow, cellColumn, cellRow, cellColumn, _savedExpressions[cellRow, cellColumn] as GrapeCity.CalcEngine.Expression, false, true);
                        cellColumn = _savedExpressions.GetNextColumnAtOrAfter(cellRow, cellColumn);
                    }
                    cellRow = _savedExpressions.GetNextRow(cellRow);
                }
            }
            _savedExpressions = null;
        }

        /// <summary>
        /// Appends the lowest number from 1 upward that gives an unused sheet name. With
        /// "AutomaticName1" taken and "AutomaticName2" free, name becomes "AutomaticName2". The
        /// bare name itself is not checked here.
        /// </summary>
        void SetExtenderName(ref string name, SpreadWorkbookImpl workbook)
        {
            int index = 1;
            while (workbook.Sheets[name + index.ToString()] != null)
                index++;
            name = name + index.ToString();
        }

        /// <summary>
        /// this method is used to attached the aggregation datamodel to workbook
        /// </summary>
        /// <param name="worksheet"></param>
        internal void AttachToWorksheet(Worksheet worksheet)
        {
            // Passes withoutUpdateExpression as true, so the current base model is kept, bound to
            // the new footer sheet, and all aggregate expressions are rebuilt afterwards.
            AttachFooterSheet(worksheet as SpreadWorksheet2, this._targetGroup != null ? Enablement.Disabled : Enablement.Enabled, true);

        }

        /// <summary>
        /// Styles are stored per column, independent of rows.
        /// </summary>
        void IGroupFooterStyleSupport.SetColumnStyle(int column, StyleInfo info)
        {
            _columnStyle[column] = info;
        }

        /// <summary>
        /// Returns null for a column with no entry, or for an entry that is not a StyleInfo, such
        /// as a style name string.
        /// </summary>
        StyleInfo IGroupFooterStyleSupport.GetColumnStyle(int column)
        {
            return _columnStyle[column] as StyleInfo;
        }

        #region Expression

        /// <summary>
        /// Forwards to the base model, which must implement IExpressionSupport; otherwise the as
        /// cast gives null and the access throws.
        /// </summary>
        public ReferenceStyle ReferenceStyle
        {
            get
            {
                IExpressionSupport expressionSupport = _colAggModel as IExpressionSupport;
                return expressionSupport.ReferenceStyle;
            }
            set
            {
                IExpressionSupport expressionSupport = _colAggModel as IExpressionSupport;
                expressionSupport.ReferenceStyle = value;
            }
        }

        public string GetFormula(int row, int column)
        {
            IExpressionSupport expressionSupport = _colAggModel as IExpressionSupport;
            return expressionSupport.GetFormula(row, column);
        }

        /// <summary>
        /// Does nothing when the formula is unchanged. A non-empty formula is stored in the base
        /// model and marks the cell Custom, unless parsing is suspended, in which case the type is
        /// left as it is. Null or empty clears the cell's aggregation and expression through
        /// SetCellAggregationType.
        /// </summary>
        public void SetFormula(int row, int column, string value)
        {
            IExpressionSupport expressionSupport = _colAggModel as IExpressionSupport;
            if (value != expressionSupport.GetFormula(row, column))
            {
                if (value != null && value != string.Empty)
                {
                    expressionSupport.SetFormula(row, column, value);
                    if (!ParsingSuspended)
                        cellAggType[row, column] = AggregationType.Custom;
                }
                else
                    SetCellAggregationType(row, column, AggregationType.None);
            }
        }

        /// <summary>
        /// Array formulas are supported only on a worksheet base model. For any other base model,
        /// or an empty value, the anchor cell's aggregation is cleared instead. Only the top-left
        /// cell is marked Custom.
        /// </summary>
        internal void SetFormulaArray2(int row, int column, int rowCount, int columnCount, string value)
        {
            IExpressionSupport expressionSupport = _colAggModel as IExpressionSupport;
            if (value != null && value != string.Empty && expressionSupport is WorksheetDataModel)
            {
                (expressionSupport as WorksheetDataModel).SetFormulaArray(row, column, rowCount, columnCount, value);
                if (!ParsingSuspended)
                    cellAggType[row, column] = AggregationType.Custom;
            }
            else
                SetCellAggregationType(row, column, AggregationType.None);
        }

        public void LoadFormulas()
        {
            LoadFormulasInternal(true);
        }

        /// <summary>
        /// Loads formulas into a DefaultSheetDataModel base model, then rebuilds every aggregate
        /// expression, which overwrites any loaded formula in a cell that has an aggregation type.
        /// </summary>
        internal void LoadFormulasInternal(bool ignoreNonAggregationExpression)
        {
            DefaultSheetDataModel defaultModel = _colAggModel as DefaultSheetDataModel;
            if (defaultModel != null)
                defaultModel.LoadFormulas(ignoreNonAggregationExpression);
            RecalChangedExpressions(-1, -1, -1, -1);
        }

        /// <summary>
        /// Forwards to the base model's expression API, with the same IExpressionSupport
        /// requirement as ReferenceStyle.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("This method has been deprecated. Use GetFormula(int, int) to get formula instead.")]
        public FarPoint.CalcEngine.Expression GetExpression(int row, int column)
        {
            IExpressionSupport expressionSupport = _colAggModel as IExpressionSupport;
            return expressionSupport.GetExpression(row, column);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("This method has been deprecated. Use SetFormula(int, int, string) to set formula instead.")]
        public void SetExpression(int row, int column, FarPoint.CalcEngine.Expression value)
        {
            IExpressionSupport expressionSupport = _colAggModel as IExpressionSupport;
            expressionSupport.SetExpression(row, column, value);
        }
        #endregion

        /// <summary>
        /// Only a DefaultSheetDataModel base model can suspend formula loading; for any other base
        /// model these calls do nothing.
        /// </summary>
        internal void SuspendBaseFormulaLoading()
        {
            DefaultSheetDataModel defaultModel = _colAggModel as DefaultSheetDataModel;
            if (defaultModel != null)
                defaultModel.SuspendFormularLoading();
        }

        internal void ResumeBaseFormulaLoading()
        {
            DefaultSheetDataModel defaultModel = _colAggModel as DefaultSheetDataModel;
            if (defaultModel != null)
                defaultModel.ResumeFormulaLoading();
        }

        /// <summary>
        /// Passes the call through only when the base model implements ISuspendFormulaParsing.
        /// </summary>
        public void SuspendFormulaParsing()
        {
            if (_colAggModel is ISuspendFormulaParsing)
                ((ISuspendFormulaParsing)_colAggModel).SuspendFormulaParsing();
        }

        public void ResumeFormulaParsing()
        {
            if (_colAggModel is ISuspendFormulaParsing)
                ((ISuspendFormulaParsing)_colAggModel).ResumeFormulaParsing();
        }

        /// <summary>
        /// False for any base model that is not a DefaultSheetDataModel; SetFormula checks it to
        /// decide whether to mark cells Custom.
        /// </summary>
        internal bool ParsingSuspended
        {
            get
            {
                return _colAggModel is DefaultSheetDataModel && ((DefaultSheetDataModel)_colAggModel).ParsingSuspended;
            }
        }

        /// <summary>
        /// XML serialization is possible only if the base model and every stored format and type
        /// pass both the ICanSerializeXml check and Serializer.CanSerializeObject. Only entries in
        /// columns below ColumnCount are checked, and the first failure returns false.
        /// </summary>
        public bool CanSerializeXml
        {
            get
            {
                object obj2 = _colAggModel;
                int index, col;
                if ((obj2 is ICanSerializeXml) && !((ICanSerializeXml)obj2).CanSerializeXml)
                {
                    return false;
                }
                if (!Serializer.CanSerializeObject(obj2))
                {
                    return false;
                }
                for (index = cellAggFormat.GetNextRow(-1); index != -1; index = cellAggFormat.GetNextRow(index))
                {
                    col = cellAggFormat.GetNextColumnAtOrAfter(index, -1);
                    while (0 <= col && col < this.ColumnCount)
                    {
                        obj2 = cellAggFormat[index, col];
                        if ((obj2 is ICanSerializeXml) && !((ICanSerializeXml)obj2).CanSerializeXml)
                        {
                            return false;
                        }
                        if (!Serializer.CanSerializeObject(obj2))
                        {
                            return false;
                        }
                        col = cellAggFormat.GetNextColumnAtOrAfter(index, col);
                    }
                }
                for (index = cellAggType.GetNextRow(-1); index != -1; index = cellAggType.GetNextRow(index))
                {
                    col = cellAggType.GetNextColumnAtOrAfter(index, -1);
                    while (0 <= col && col < this.ColumnCount)
                    {
                        obj2 = cellAggType[index, col];
                        if ((obj2 is ICanSerializeXml) && !((ICanSerializeXml)obj2).CanSerializeXml)
                        {
                            return false;
                        }
                        if (!Serializer.CanSerializeObject(obj2))
                        {
                            return false;
                        }
                        col = cellAggType.GetNextColumnAtOrAfter(index, col);
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Writes elements in a fixed order that Deserialize relies on: ModelChangeEventSuspended,
        /// Model, AggTypes, AggFormats, ColumnStyles and Name. Aggregate expressions are backed up
        /// and cleared before the base model is written, so the saved model holds no aggregate
        /// formulas, and they are restored once the model has been written. Returns false when the
        /// base model cannot be serialized.
        /// </summary>
        public bool Serialize(XmlTextWriter w)
        {
            this.BackupAggregateExpressions(-1, -1, -1, -1);
            w.WriteElementString("ModelChangeEventSuspended", _softAttachModel.ToString(CultureInfo.InvariantCulture));

            if (_colAggModel is WorksheetDataModel)
            {
                ((WorksheetDataModel)_colAggModel).ignoreCreateWorksheetWhenSerialize = this.ignoreCreateWorksheet;
            }
            if (Serializer.SerializeObject(_colAggModel, "Model", w))
            {
                this.RestoreAggregateExpressions(-1, -1, -1, -1);

                // Each type becomes an AggType element with row and column attributes and a nested
                // Type value; the block is skipped when no type is set.
                if (cellAggType.DataRows > 0)
                {
                    w.WriteStartElement("AggTypes");
                    int index = -1;
                    do
                    {
                        index = cellAggType.GetNextRow(index);
                        if (index != -1)
                        {
                            int cd = -1;
                            do
                            {
                                cd = cellAggType.GetNextColumnAtOrAfter(index, cd);
                                if (cd != -1)
                                {
                                    w.WriteStartElement("AggType");
                                    w.WriteAttributeString("row", index.ToString(CultureInfo.InvariantCulture));
                                    w.WriteAttributeString("column", cd.ToString(CultureInfo.InvariantCulture));
                                    object obj2 = this.GetCelAggregationType(index, cd);
                                    Serializer.SerializeEnum((AggregationType)obj2, "Type", w);
                                    w.WriteEndElement();
                                }
                            }
                            while (cd != -1);
                        }
                    }
                    while (index != -1);
                    w.WriteEndElement();
                }

                // Each format becomes an AggFormat element with row, column and Format attributes;
                // the empty-string fallback from GetCellAggregationFormat is written as an empty
                // attribute.
                if (cellAggFormat.DataRows > 0)
                {
                    w.WriteStartElement("AggFormats");
                    int index = -1;
                    do
                    {
                        index = cellAggFormat.GetNextRow(index);
                        if (index != -1)
                        {
                            int cd = -1;
                            do
                            {
                                cd = cellAggFormat.GetNextColumnAtOrAfter(index, cd);
                                if (cd != -1)
                                {
                                    w.WriteStartElement("AggFormat");
                                    w.WriteAttributeString("row", index.ToString(CultureInfo.InvariantCulture));
                                    w.WriteAttributeString("column", cd.ToString(CultureInfo.InvariantCulture));
                                    object obj2 = this.GetCellAggregationFormat(index, cd);
                                    w.WriteAttributeString("Format", (string)obj2);
                                    w.WriteEndElement();
                                }
                            }
                            while (cd != -1);
                        }
                    }
                    while (index != -1);
                    w.WriteEndElement();
                }
                // flag records whether the ColumnStyles wrapper is open. The wrapper is written
                // only when the first style worth saving is found, so it is left out when every
                // entry is an empty StyleInfo.
                bool flag = false;
                if (_columnStyle.PopulatedEnd > 0)
                {
                    int column = -1;
                    object columnStyle = _columnStyle.GetNext(ref column);
                    while (column != -1)
                    {
                        if (!(columnStyle is StyleInfo) || !((StyleInfo)columnStyle).IsEmpty)
                        {
                            if (!flag)
                            {
                                w.WriteStartElement("ColumnStyles");
                                flag = true;
                            }
                            w.WriteStartElement("ColumnStyle");
                            w.WriteAttributeString("Index", column.ToString(CultureInfo.InvariantCulture));
                            // A string entry is written as a Name attribute; a StyleInfo is
                            // serialized as a child element of ColumnStyle.
                            if (columnStyle is string)
                            {
                                w.WriteAttributeString("Name", columnStyle as string);
                            }
                            else if (columnStyle is StyleInfo)
                            {
                                Serializer.SerializeObject(columnStyle, null, w, Assembly.GetExecutingAssembly());
                            }

                            w.WriteEndElement();
                        }
                        columnStyle = _columnStyle.GetNext(ref column);
                    }
                    if (flag)
                    {
                        w.WriteEndElement();
                    }
                }
                if (!nameUnset)
                    w.WriteElementString("Name", this.Name);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads all nodes in one loop and uses flags to remember which element's text or end tag
        /// is expected: flag2 for ModelChangeEventSuspended, flag3 and flag4 for AggTypes and
        /// AggType, flag5 for Type, flag6 for AggFormats, flag7 for ColumnStyles and flag8 for
        /// Name. Returns false when a required row, column, Format or Index attribute is missing,
        /// and true at once for an empty element.
        /// </summary>
        public bool Deserialize(XmlNodeReader r)
        {
            // While flag is true, each pass reads the next node. It is cleared after a nested
            // object is deserialized, so the node the reader then sits on is examined without
            // another Read.
            bool flag = true;
            object obj2;
            int index = 0;
            int column = 0;
            if (r.IsEmptyElement)
            {
                return true;
            }
            bool flag2 = false;
            bool flag3 = false;
            bool flag4 = false;
            bool flag5 = false;
            bool flag6 = false;
            bool flag7 = false;
            bool flag8 = false;
            // The name counts as unset until a Name element is read.
            nameUnset = true;
            while (true)
            {
                if (flag)
                {
                    if (!r.Read())
                    {
                        break;
                    }
                }
                else
                {
                    flag = true;
                }
                if (r.NodeType == XmlNodeType.Element)
                {
                    if (r.Name.Equals("ModelChangeEventSuspended"))
                    {
                        flag2 = true;
                        continue;
                    }
                    if (r.Name.Equals("Model"))
                    {
                        // With a footer sheet present, the sheet is passed in through a
                        // WorksheetModelInjector; without one the model is created on its own.
                        if (footerSheet != null)
                            obj2 = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(ISheetDataModel), typeof(ISerializeSupport), Assembly.GetExecutingAssembly(), null, new WorksheetModelInjector(this.footerSheet));
                        else
                            obj2 = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(ISheetDataModel));
                        if (obj2 != null)
                        {
                            _colAggModel = (ISheetDataModel)obj2;
                            _colAggModel.Changed -= new SheetDataModelEventHandler(OnBaseModelChanged);
                            _colAggModel.Changed += new SheetDataModelEventHandler(OnBaseModelChanged);
                            // The type and format matrices are recreated at the model's size, so
                            // AggTypes, AggFormats and ColumnStyles must come after Model in the
                            // document. The format setter also resets the column styles, and
                            // entries read before Model are lost.
                            cellAggType = new SparseMatrix(_colAggModel.RowCount, _colAggModel.ColumnCount);
                            cellAggFormat = new SparseMatrix(_colAggModel.RowCount, _colAggModel.ColumnCount);
                        }

                        flag = false;
                        continue;
                    }
                    if (r.Name.Equals("AggTypes"))
                    {
                        flag3 = true;
                        continue;
                    }
                    // The row and column are held in index and column until the nested Type text
                    // arrives.
                    if (flag3 && r.Name.Equals("AggType"))
                    {
                        flag4 = true;
                        if (r.MoveToAttribute("row"))
                        {
                            index = XmlConvert.ToInt32(r.Value);
                        }
                        else
                        {
                            return false;
                        }
                        if (r.MoveToAttribute("column"))
                        {
                            column = XmlConvert.ToInt32(r.Value);
                            continue;
                        }
                        return false;
                    }
                    if (flag4 && r.Name.Equals("Type"))
                    {
                        flag5 = true;
                        continue;
                    }
                    if (r.Name.Equals("AggFormats"))
                    {
                        flag6 = true;
                        continue;
                    }
                    if (flag6 && r.Name.Equals("AggFormat"))
                    {
                        if (r.MoveToAttribute("row"))
                        {
                            index = XmlConvert.ToInt32(r.Value);
                        }
                        else
                        {
                            return false;
                        }
                        if (r.MoveToAttribute("column"))
                        {
                            column = XmlConvert.ToInt32(r.Value);
                        }
                        else
                        {
                            return false;
                        }
                        if (r.MoveToAttribute("Format"))
                        {
                            if (cellAggFormat != null)
                            {
                                cellAggFormat[index, column] = r.Value;
                            }
                            continue;
                        }
                        return false;
                    }
                    if (r.Name.Equals("ColumnStyles"))
                    {
                        flag7 = true;
                        continue;
                    }
                    if (flag7 && r.Name.Equals("ColumnStyle"))
                    {
                        if (r.MoveToAttribute("Index"))
                        {
                            column = XmlConvert.ToInt32(r.Value);
                        }
                        else
                        {
                            return false;
                        }
                        obj2 = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(StyleInfo));
                        // Negative indexes and styles that fail to deserialize are skipped.
                        if ((0 <= column) && (obj2 != null))
                        {
                            _columnStyle[column] = (StyleInfo)obj2;
                        }

                        flag = false;
                        continue;
                    }
                    if (r.Name.Equals("Name"))
                    {
                        flag8 = true;
                        continue;
                    }
                    continue;
                }
                // An end tag only clears the flag of the element that is closing, so a text node
                // is applied to whichever value element is still open.
                if (r.NodeType != XmlNodeType.Text)
                {
                    if (r.NodeType != XmlNodeType.EndElement)
                    {
                        continue;
                    }
                    if (flag2 && r.Name.Equals("ModelChangeEventSuspended"))
                    {
                        flag2 = false;
                    }
                    else if (flag5 && r.Name.Equals("Type"))
                    {
                        flag5 = false;
                    }
                    else if (flag4 && r.Name.Equals("AggType"))
                    {
                        flag4 = false;
                    }
                    else if (flag3 && r.Name.Equals("AggTypes"))
                    {
                        flag3 = false;
                    }
                    else if (flag6 && r.Name.Equals("AggFormats"))
                    {
                        flag6 = false;
                    }
                    else if (flag7 && r.Name.Equals("ColumnStyles"))
                    {
                        flag7 = false;
                    }
                    else if (flag8)
                    {
                        if (r.Name.Equals("Name"))
                        {
                            flag8 = false;
                        }
                    }
                    continue;
                }
                if (flag2)
                {
                    // Lower-casing lets the "True" or "False" written by bool.ToString be parsed
                    // by XmlConvert, which accepts only lower-case literals.
                    _softAttachModel = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                    continue;
                }
                if (flag5)
                {
                    // The text is converted back to the enum and stored at the row and column
                    // taken from the enclosing AggType.
                    FarPoint.Win.Spread.Model.AggregationType obj3 = (FarPoint.Win.Spread.Model.AggregationType)Serializer.DeserializeEnumValue(r.Value, typeof(FarPoint.Win.Spread.Model.AggregationType));
                    if (cellAggType != null)
                    {
                        cellAggType[index, column] = obj3;

                    }
                    continue;
                }
                if (flag8)
                {
                    // Assigned through the property, so with a footer sheet present the name is
                    // validated and must not match another sheet's name.
                    Name = r.Value;
                }
                continue;
            }

            // A base model wider than the column footer's sheet view is narrowed to the view's
            // width, together with the matrices and the styles. The Changed handler is detached
            // meanwhile so the resize is not forwarded. Example: a 12-column model under a
            // 10-column view is cut to 10 columns.
            if (footerSheet != null)
            {
                ColumnFooter footer = footerSheet.Holder as ColumnFooter;
                if (footer != null && _colAggModel.ColumnCount > footer.SheetView.ColumnCount)
                {
                    _colAggModel.Changed -= new SheetDataModelEventHandler(OnBaseModelChanged);
                    _colAggModel.ColumnCount = footer.SheetView.ColumnCount;
                    cellAggType.ColumnCount = cellAggFormat.ColumnCount =
                    _columnStyle.Length = _colAggModel.ColumnCount;
                    _colAggModel.Changed += new SheetDataModelEventHandler(OnBaseModelChanged);
                }
            }

            // A single ModelUpdated event with -1 for every bound covers the whole load.
            OnChanged(new SheetDataModelEventArgs(-1, -1, -1, -1, SheetDataModelEventType.ModelUpdated));
            return true;
        }

        /// <summary>
        /// Creates a hidden footer sheet in the worksheet's workbook, points the base model at it
        /// and replaces any previous footer sheet. When withoutUpdateExpression is true, the
        /// current base model is kept and bound to the new sheet, and all aggregate expressions are
        /// rebuilt. When it is false, a new empty WorksheetDataModel replaces the base model and
        /// nothing is rebuilt.
        /// </summary>
        internal void AttachFooterSheet(SpreadWorksheet2 worksheet, Enablement scopeRef, bool withoutUpdateExpression)
        {
            string wk;
            if (nameUnset)
            {
                wk = _defaultName;
            }
            else
            {
                wk = this.Name;
            }

            SpreadWorksheet2 oldExtender = footerSheet;
            // If a sheet with the chosen name already exists, the automatic name gets a numeric
            // suffix, while an explicit name raises an exception.
            if (worksheet.WorkbookImpl.Sheets[wk] is SpreadWorksheet2)
            {
                if (nameUnset)
                {
                    SetExtenderName(ref wk, worksheet.WorkbookImpl);
                }
                else
                {
                    throw new Exception(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidFooterName"));
                }
            }

            // UI processing is suspended only around the sheet creation and resumed right after; a
            // worksheet without a WorkbookImpl has no manager to suspend.
            SpreadWinUIManager uiManager = null;
            uiManager = worksheet.WorkbookImpl != null ? ((CustomWorkbookSet)worksheet.WorkbookImpl.WorkbookSet).WinUIManager : null;
            if (uiManager != null)
                uiManager.SuspendProcessUIManager();
            // The new sheet's height is the kept base model's row count, or 1 otherwise; its width
            // is the target's column count, or 1 when there is no target.
            footerSheet = worksheet.WorkbookImpl.AddHiddenSheet(_colAggModel != null && withoutUpdateExpression ? _colAggModel.RowCount : 1, _targetModel != null ? _targetModel.ColumnCount : 1, wk);

            footerSheet.Holder = _holder;

            if (uiManager != null)
                uiManager.ResumeProcessUIManager();

            if (withoutUpdateExpression)
            {

                if (_colAggModel is WorksheetDataModel)
                {
                    WorksheetDataModel worksheetModel = _colAggModel as WorksheetDataModel;
                    // A worksheet base model from a different workbook has its references
                    // retargeted onto the new sheet before it switches sheets; within the same
                    // workbook it is attached to the new sheet directly.
                    if (worksheetModel._worksheet != null && worksheetModel._worksheet.WorkbookImpl != null
                        && worksheetModel._worksheet.WorkbookImpl != worksheet.WorkbookImpl)
                    {
                        int[] columnMap, rowMap;
                        worksheetModel._worksheet.CreateColumnMaps(footerSheet, out columnMap, out rowMap);
                        footerSheet.RetargetReferenceSource((Worksheet)worksheetModel._worksheet.WorkbookImpl.Sheets[worksheet.Name], worksheet);
                        worksheetModel.ChangeWorksheet(footerSheet);
                    }
                    else
                    {
                        worksheetModel.AttachWorksheet(footerSheet);
                    }
                }
                else
                {
                    // A non-worksheet base model is attached into a new worksheet model under the
                    // sheet name and then replaced by it. Its handler is detached first so only
                    // the new model forwards events.
                    WorksheetDataModel worksheetModel = new WorksheetDataModel(footerSheet);
                    if (_colAggModel != null)
                    {
                        _colAggModel.Changed -= new SheetDataModelEventHandler(OnBaseModelChanged);
                        worksheetModel.AttachModel(_colAggModel, wk, true);
                    }
                    _colAggModel = worksheetModel;

                    _colAggModel.Changed += new SheetDataModelEventHandler(OnBaseModelChanged);
                }
            }
            else
            {
                if (_colAggModel != null)
                    _colAggModel.Changed -= new SheetDataModelEventHandler(OnBaseModelChanged);

                _colAggModel = new WorksheetDataModel(footerSheet);

                _colAggModel.Changed += new SheetDataModelEventHandler(OnBaseModelChanged);
            }

            // The previous footer sheet is deleted only after the base model has been moved to the
            // new one.
            if (oldExtender != null)
                oldExtender.DeleteSheet(true);

            if (withoutUpdateExpression)
            {
                RecalChangedExpressions(-1, -1, -1, -1);
            }
        }

        /// <summary>
        /// Rebuilds aggregate expressions for every populated type cell in the range, with the -1
        /// rules of Clear. A None entry clears the cell's expression and deletes the entry.
        /// Otherwise there are four cases. Without a group, a worksheet target with a footer sheet
        /// uses ExpressionUtils over the target worksheet, and any other target gets a SUBTOTAL
        /// function over an external range of the target model. With a group, the group's leaf rows
        /// are listed, either as row offsets for ExpressionUtils or as external cell expressions
        /// for an unbounded subtotal.
        /// </summary>
        private void RecalChangedExpressions(int row, int column, int rowCount, int columnCount)
        {
            int rowOfRange = (rowCount == -1 || row == -1) ? RowCount : rowCount;
            int startRow = (row == -1) ? 0 : row;
            int startColumn = (column == -1) ? 0 : column;
            int columnOfRange = (column == -1 || columnCount == -1) ? ColumnCount : columnCount;

            if (cellAggType != null && cellAggType.DataRows > 0)
            {
                int cellRow = cellAggType.GetNextRow(startRow - 1);
                while (cellRow != -1 && cellRow < rowOfRange + startRow)
                {
                    int cellColumn = startColumn - 1;
                    cellColumn = cellAggType.GetNextColumnAtOrAfter(cellRow, cellColumn);
                    while (cellColumn != -1 && cellColumn < columnOfRange + startColumn)
                    {
                        AggregationType aggType = FarPoint.Win.Spread.Model.AggregationType.None;
                        if (cellAggType[cellRow, cellColumn] != null)
                            aggType = (AggregationType)cellAggType[cellRow, cellColumn];
                        if (aggType != AggregationType.None)
                        {
                            if (_targetGroup == null)
                            {
                                if (footerSheet != null && _targetModel is WorksheetDataModel)
                                    this.footerSheet.SetExpression(cellRow, cellColumn, cellRow, cellColumn, GrapeCity.Spreadsheet.Win.ExpressionUtils.CreateAggregationExpression((_targetModel as WorksheetDataModel)._worksheet, (int)aggType), false, true);
                                else
                                {
                                    DefaultSheetDataModel defaultModel = _colAggModel as DefaultSheetDataModel;
                                    bool oldSuspended, oldSuspendFire, hadPendingChanges;
                                    if (defaultModel != null)
                                    {
                                        // Saves the calc store's AutoCalculate and IsDirty values
                                        // and the model's SuspendFireChanged, then sets IsDirty
                                        // and SuspendFireChanged to true while the one expression
                                        // is installed.
                                        hadPendingChanges = defaultModel.CalcSettingsStore.AutoCalculate;
                                        oldSuspendFire = defaultModel.SuspendFireChanged;
                                        oldSuspended = defaultModel.CalcSettingsStore.IsDirty;
                                        defaultModel.CalcSettingsStore.IsDirty = defaultModel.SuspendFireChanged = true;
                                    }
                                    else
                                    {
                                        oldSuspended = oldSuspendFire = false;
                                        hadPendingChanges = false;
                                    }

                                    // The first argument is the aggregation type as a number; the
                                    // second is a range expression over the target model built
                                    // with fixed arguments.
                                    FarPoint.CalcEngine.DoubleExpression typeArgument = new FarPoint.CalcEngine.DoubleExpression((int)aggType);
                                    FarPoint.CalcEngine.ExternalRangeExpression rangeArgument = new FarPoint.CalcEngine.ExternalRangeExpression(_targetModel, -1, 0, 0, 1, false, true);
                                    FarPoint.CalcEngine.Expression expression = new FarPoint.CalcEngine.FunctionExpression(new FarPoint.CalcEngine.SubtotalFunctionInfo(), new FarPoint.CalcEngine.Expression[] { typeArgument, rangeArgument });
                                    IExpressionSupport aggmodel = _colAggModel as IExpressionSupport;
                                    if (aggmodel != null)
                                        aggmodel.SetExpression(cellRow, cellColumn, expression);

                                    // Restores the saved suspension state rather than forcing it
                                    // off, so a caller that had suspended it stays suspended.
                                    // With automatic calculation on, one recalculation runs here.
                                    if (defaultModel != null)
                                    {
                                        defaultModel.CalcSettingsStore.IsDirty = oldSuspended;
                                        defaultModel.SuspendFireChanged = oldSuspendFire;
                                        if (hadPendingChanges)
                                            defaultModel.CalcSettingsStore.Recalculate2();
                                    }
                                }
                            }
                            else
                            {
                                // Under a group, each leaf row becomes its own argument, so the
                                // footer aggregates exactly the group's rows rather than one
                                // contiguous range.
                                ArrayList list = new ArrayList();
                                if (footerSheet != null && _targetModel is WorksheetDataModel)
                                {
                                    MapAggregationExpression(_targetGroup, cellRow, list);
                                    this.footerSheet.SetExpression(cellRow, cellColumn, cellRow, cellColumn, GrapeCity.Spreadsheet.Win.ExpressionUtils.CreateAggregationExpression((_targetModel as WorksheetDataModel)._worksheet, (int)aggType, list, (GrapeCity.CalcEngine.CellRelation)3), false, true);
                                }
                                else
                                {
                                    FarPoint.CalcEngine.DoubleExpression typeArgument = new FarPoint.CalcEngine.DoubleExpression((int)aggType);
                                    list.Add(typeArgument);
                                    MapAggregationCellExpressions(_targetGroup, cellRow, list);
                                    FarPoint.CalcEngine.Expression expression = new FarPoint.CalcEngine.FunctionExpression(new global::UnboundedSubtotalFunction(), (FarPoint.CalcEngine.Expression[])list.ToArray(typeof(FarPoint.CalcEngine.Expression)));
                                    (_colAggModel as IExpressionSupport).SetExpression(cellRow, cellColumn, expression);
                                }
                            }
                        }
                        else
                        {
                            (_colAggModel as IExpressionSupport).SetExpression(cellRow, cellColumn, null);
                            // Deleting the None entry keeps the sparse type matrix limited to real
                            // aggregations.
                            cellAggType[cellRow, cellColumn] = null;
                        }

                        cellColumn = cellAggType.GetNextColumnAtOrAfter(cellRow, cellColumn);
                    }
                    cellRow = cellAggType.GetNextRow(cellRow);
                }
            }
        }

        /// <summary>
        /// Flattens the group depth-first into the list, adding each leaf row's index minus
        /// offsetRow and recursing into nested groups. Example: rows 3 and 4 plus a subgroup with
        /// rows 7 and 8, with offsetRow 2, give 1, 2, 5, 6. Leaf entries must be boxed ints for the
        /// cast.
        /// </summary>
        private void MapAggregationExpression(Group g, int offsetRow, ArrayList list)
        {
            for (int i = 0; i < g.Rows.Count; i++)
            {

                if (g.Rows[i] is Group)
                {
                    MapAggregationExpression(g.Rows[i] as Group, offsetRow, list);
                }
                else
                    list.Add((int)g.Rows[i] - offsetRow);
            }
        }

        /// <summary>
        /// Same traversal as MapAggregationExpression, but each leaf adds an ExternalCellExpression
        /// on the target model at the row index minus offsetRow.
        /// </summary>
        private void MapAggregationCellExpressions(Group g, int offsetRow, ArrayList list)
        {
            for (int i = 0; i < g.Rows.Count; i++)
            {

                if (g.Rows[i] is Group)
                {
                    MapAggregationCellExpressions(g.Rows[i] as Group, offsetRow, list);
                }
                else
                {
                    FarPoint.CalcEngine.ExternalCellExpression cell = new FarPoint.CalcEngine.ExternalCellExpression(_targetModel, (int)g.Rows[i] - offsetRow, 0, true, true);
                    list.Add(cell);
                }
            }
        }
    }


}
