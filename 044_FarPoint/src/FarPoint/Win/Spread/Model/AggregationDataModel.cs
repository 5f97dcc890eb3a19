/*
 * Exposes a grid of footer aggregation cells as a sheet data model. It wraps an inner model
 * (_aggregationModel) that holds the cells' values and expressions: either a DefaultSheetDataModel
 * or a WorksheetDataModel bound to a hidden footer sheet in the target's book. Per-cell
 * aggregation types and format strings live in two parallel sparse matrices, and per-column styles
 * live in a sparse array; range operations keep all of these aligned with the inner model.
 * Whenever a type or range changes, OnValueChanged rebuilds each affected cell's subtotal
 * expression, either over the target model or, when a Group is attached, over that group's rows.
 * GetValue applies the cell's format string on the way out, and XML serialization strips the
 * generated formulas before writing the inner model, then puts them back.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Reflection;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Permissions;
using System.Text;
using System.Xml;
using System.Globalization;

using GrapeCity.Spreadsheet;
using GrapeCity.CalcEngine;
using ExpressionUtility=GrapeCity.Spreadsheet.Win.ExpressionUtils;

namespace FarPoint.Win.Spread.Model
{
    [Serializable]
    public class AggregationDataModel : BaseSheetDataModel, IAggregationSupport, IRangeSupport, IExpressionSupport, IGroupFooterStyleSupport, IDisposable, ISerializable, ISuspendFormulaParsing, ICanSerializeXml, ISerializeSupport, INameSupport
    {
        #region Variables

        /// <summary>
        /// The model whose rows are aggregated. It is not serialized, so after deserialization it
        /// stays null until AttachTargetModel or SetTargetModel supplies it.
        /// </summary>
        [NonSerialized]
        private ISheetDataModel _dataModel;

        /// <summary>
        /// Inner model that stores the footer cells. Value, note, tag, formula and range calls are
        /// delegated to it, and its Changed event is relayed through OnBaseModelChanged; the
        /// handler is always removed before being added, so it is never subscribed twice.
        /// </summary>
        private ISheetDataModel _aggregationModel;

        /// <summary>
        /// Hidden sheet that backs the footer when the target is a WorksheetDataModel, and null
        /// otherwise. While it exists, Name reads and renames this sheet, and IsValidSheetName
        /// applies sheet-name rules.
        /// </summary>
        internal SpreadWorksheetAdapter footerSheet;
        /// <summary>
        /// Base name for the hidden sheet while the name is automatic. If a sheet already uses it,
        /// AttachFooterSheet appends the first free counter, for example AutomaticName1.
        /// </summary>
        private const string DefaultModelName = "AutomaticName";
        /// <summary>
        /// Copied onto the inner WorksheetDataModel's ignoreCreateWorksheetWhenSerialize just
        /// before that model is written, by both GetObjectData and Serialize.
        /// </summary>
        internal bool ignoreCreateWorksheetOnSerialize = false;

        /// <summary>
        /// True until Name is assigned a real value. While it is true, Name returns null, neither
        /// serializer writes a name, and AttachFooterSheet may pick a numbered default name instead
        /// of throwing.
        /// </summary>
        internal bool nameIsAutomatic = true;
        private String _name = String.Empty;

        /// <summary>
        /// The owning footer object. The Holder setter forwards it to footerSheet.ViewOrFallback,
        /// and AttachFooterSheet gives it to every new hidden sheet.
        /// </summary>
        private object _holder;

        private EventHandler _nameChanged;

        /// <summary>
        /// Sparse (row, column) matrix of AggregationType values. A non-None entry makes
        /// OnValueChanged generate that cell's expression. A None entry is removed on the next
        /// recompute. SetFormula tags user formulas as Custom.
        /// </summary>
        private SparseMatrix _aggregationTypes;
        /// <summary>
        /// Per-cell composite format strings that GetValue applies, for example "{0:N2}". Most code
        /// goes through the AggregationTypeFormats property, whose setter also recreates _colStyle.
        /// </summary>
        private SparseMatrix _aggregationTypeFormats;
        /// <summary>
        /// Group whose leaf rows are aggregated. While it is set, AddRows, AddColumns, RemoveRows,
        /// RemoveColumns and Clear return without doing anything, and generated expressions
        /// reference only the group's rows.
        /// </summary>
        private Group _groupDataModel;
        /// <summary>
        /// While true, OnBaseModelChanged does not relay inner-model changes. SetTargetModel raises
        /// it around its full recompute, and it is serialized with the model.
        /// </summary>
        private bool _suspendModelChangeEvent = false;
        /// <summary>
        /// Expressions captured by BackupAggregateExpressions, keyed by cell.
        /// RestoreAggregateExpressions writes them back and then sets this to null.
        /// </summary>
        private SparseMatrix _savedFormulas = null;

        /// <summary>
        /// Column styles used by the group-footer style interface, holding StyleInfo values or, per
        /// the XML writer, style names. Its length follows the format matrix's column count
        /// whenever AggregationTypeFormats is assigned.
        /// </summary>
        private SparseArray2 _colStyle;

        #endregion

        /// <summary>
        /// Setting the owner also pushes it onto an existing footer sheet, so the sheet's view
        /// fallback always matches. AttachGroup assigns _holder directly and skips this step.
        /// </summary>
        internal object Holder
        {
            set
            {
            _holder = value;
            if (footerSheet != null)
                footerSheet.ViewOrFallback = value;
             }
            get
            {
                return _holder;
            }
        }

        #region IWorkSheetContainer

        /// <summary>
        /// The getter returns null while the name is automatic; otherwise it returns the footer
        /// sheet's name if a sheet exists, or else the stored _name. The setter first validates the
        /// name. With a sheet, it renames the sheet only when no other sheet in that book already
        /// has the value, and throws otherwise. Without a sheet, it just stores the value. Only a
        /// real change clears nameIsAutomatic and raises NameChanged; assigning the current name
        /// does nothing.
        /// </summary>
        public new string Name
        {
            get
            {
                if (nameIsAutomatic)
                    return null;

                if ( footerSheet != null )
                    return footerSheet.Name;
                else
                    return _name;
            }
            set
            {
                if (IsValidSheetName(value))
                {
                    if (footerSheet != null)
                    {
                        String oldName = footerSheet.Name;
                        if (oldName != value)
                        {
                            // This lookup can only hit a different sheet, because the earlier
                            // check already excluded the sheet's own current name.
                            if (footerSheet.SpreadBook.Sheets[value] == null)
                            {
                                footerSheet.Name = value;
                                _name = value;
                                nameIsAutomatic = false;
                                if ( _nameChanged != null )
                                    _nameChanged( this, EventArgs.Empty );
                            }
                            else

                            {
                                throw new Exception(SpreadResources.Strings.GetString("RalraNo.InvalidFooterName"));
                            }
                        }
                    }
                    else if (_name != value)
                    {
                        _name = value;
                        nameIsAutomatic = false;
                        if ( _nameChanged != null )
                            _nameChanged( this, EventArgs.Empty );
                    }
                }
                else
                {
                    throw new Exception(SpreadResources.Strings.GetString("RalraNo.InvalidFooterName"));
                }
            }
        }

        /// <summary>
        /// Accepts anything, including null or empty, when there is no footer sheet. With a sheet,
        /// the name must be 1 to 31 characters and free of ? : / \ * [ ]. So "Totals" passes, while
        /// "Q1/Q2" or a 32-character name fails.
        /// </summary>
        private bool IsValidSheetName(string value)
        {
            if (footerSheet == null)
            {
                return true;
            }
            else
            {
                return value != null &&
                    value.Length > 0 &&
                    value.Length <= 31 &&
                    value.IndexOfAny(new char[] { '?', ':', '/', '\\', '*', '[', ']' }) < 0;
            }
        }

        /// <summary>
        /// Explicit accessors keep subscribers in _nameChanged through Delegate.Combine and
        /// Delegate.Remove. The Name setter raises the event only when the name actually changes.
        /// </summary>
        public event EventHandler NameChanged
        {
            add
            {
                _nameChanged = (EventHandler)Delegate.Combine(_nameChanged, value);
            }
            remove
            {
                _nameChanged = (EventHandler)Delegate.Remove(_nameChanged, value);
            }
        }

        #endregion

        /// <summary>
        /// Gives internal callers the inner model itself, so they can read raw values that skip the
        /// format step in GetValue.
        /// </summary>
        internal ISheetDataModel BaseModel
        {
            get
            {
                return _aggregationModel;
            }
        }

        #region Constructors
        /// <summary>
        /// Restores fields in whatever order the entries were stored, and re-subscribes to the
        /// inner model's Changed event. _dataModel and footerSheet stay null, so Name is accepted
        /// without sheet checks and becomes explicit. Field initializers still run here, so
        /// nameIsAutomatic starts as true when no Name entry exists.
        /// </summary>
        protected AggregationDataModel(SerializationInfo info, StreamingContext context)
        {
            SerializationInfoEnumerator enumerator = info.GetEnumerator();
            while (enumerator.MoveNext())
            {
                SerializationEntry entry = enumerator.Current;
                switch (entry.Name)
                {
                    case "Model" :
                        _aggregationModel = (ISheetDataModel)entry.Value;
                        _aggregationModel.Changed -= new SheetDataModelEventHandler(OnBaseModelChanged);
                        _aggregationModel.Changed += new SheetDataModelEventHandler(OnBaseModelChanged);
                        break;
                    case "AggType" :
                        _aggregationTypes = (SparseMatrix)entry.Value;
                        break;
                    case "ColStyle" :
                        _colStyle = (SparseArray2)entry.Value;
                        break;
                    case "AggFormat" :
                        // If ColStyle has not been read yet, assigning through the property
                        // creates an empty _colStyle sized to the matrix. If ColStyle was already
                        // read, the field is set directly so the deserialized column styles are
                        // not discarded.
                        if (_colStyle == null)
                            AggregationTypeFormats = (SparseMatrix)entry.Value;
                        else
                            _aggregationTypeFormats = (SparseMatrix)entry.Value;
                        break;
                    case "Group" :
                        _groupDataModel = (Group)entry.Value;
                        break;
                    case "ModelChangeEventSuspended" :
                        _suspendModelChangeEvent = (bool)entry.Value;
                        break;
                    case "Name" :
                        Name = (string)entry.Value;
                        break;
                }
            }
        }
        /// <summary>
        /// Writes the same entry names the serialization constructor reads. Name is written only
        /// when it is explicit, so a reloaded automatic name stays automatic. The inner model
        /// receives the ignore flag before it is added.
        /// </summary>
        [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (_aggregationModel is WorksheetDataModel)
                ((WorksheetDataModel)_aggregationModel).ignoreCreateWorksheetWhenSerialize = ignoreCreateWorksheetOnSerialize;
            info.AddValue("Model", _aggregationModel);
            info.AddValue("AggType", _aggregationTypes);
            info.AddValue("AggFormat", AggregationTypeFormats);
            info.AddValue("ColStyle", _colStyle);
            info.AddValue("Group", _groupDataModel);
            info.AddValue("ModelChangeEventSuspended", this._suspendModelChangeEvent);
            if (nameIsAutomatic == false)
                info.AddValue("Name", this.Name);
        }

        /// <summary>
        /// Leaves the target, inner model and all stores null. Deserialization or an attach call is
        /// what fills them.
        /// </summary>
        public AggregationDataModel()
        {
        }

        /// <summary>
        /// With a null target nothing is created; otherwise InitAggregation builds the inner model
        /// and empty one-row stores sized to the target's columns.
        /// </summary>
        public AggregationDataModel(ISheetDataModel targetModel)
        {
            if (targetModel != null)
            {
                _dataModel = targetModel;
                InitAggregation();
            }
        }

        /// <summary>
        /// The group is stored before InitAggregation so the footer sheet is created in Normal
        /// display mode rather than Compact. targetGroup is dereferenced, so it cannot be null.
        /// </summary>
        public AggregationDataModel(Group targetGroup)
        {
            this._groupDataModel = targetGroup;

            if (targetGroup.Target.TargetModel != null)
            {
                _dataModel = targetGroup.Target.TargetModel;
                InitAggregation();
            }
        }

        /// <summary>
        /// Stops relaying inner-model changes and forgets the group, which lets the range
        /// operations work again. It does nothing when no group is attached.
        /// </summary>
        internal void DetachGroup()
        {
            if (_groupDataModel != null)
            {
                UnHookChangeEvent();
                _groupDataModel = null;
            }
        }

        /// <summary>
        /// Unsubscribes from the inner model only; the inner model itself is kept.
        /// </summary>
        private void UnHookChangeEvent()
        {
            if (_aggregationModel != null)
            {
                _aggregationModel.Changed -= new SheetDataModelEventHandler(OnBaseModelChanged);
            }
        }      

        /// <summary>
        /// The order matters here. The owner and group are set first, then every generated formula
        /// is stripped from the worksheet into _savedFormulas, and then AttachTargetModel
        /// regenerates all aggregation expressions against the group's target model.
        /// </summary>
        internal void AttachGroup(Group group)
        {
            _holder = group.GroupFooter;

            _groupDataModel = group;

            BackupAggregateExpressions(-1, -1, -1, -1);

            AttachTargetModel(group.Target.TargetModel);
        }


        /// <summary>
        /// Switches the target and regenerates every aggregation expression.
        /// </summary>
        internal void AttachTargetModel(ISheetDataModel value)
        {
           SetTargetModel(value, false);
        }
        /// <summary>
        /// Re-subscribes to the inner model (the remove-then-add keeps exactly one subscription)
        /// and replaces the target. Unless notChangeValue is set, it regenerates all aggregation
        /// cells while relaying is suspended, so the per-cell inner changes are not passed on and
        /// no summary event is raised here. _aggregationModel must already exist.
        /// </summary>
        internal void SetTargetModel(ISheetDataModel value, bool notChangeValue)
        {
            _aggregationModel.Changed -= new SheetDataModelEventHandler(OnBaseModelChanged);

            _aggregationModel.Changed += new SheetDataModelEventHandler(OnBaseModelChanged);

            _dataModel = value;

            _suspendModelChangeEvent = true;
            if (!notChangeValue)
            {
                OnValueChanged(-1, -1, -1, -1);
            }
            _suspendModelChangeEvent = false;
        }

        /// <summary>
        /// A worksheet target gets a hidden footer sheet in the same book, wrapped in a fresh
        /// WorksheetDataModel. Any other target gets a one-row DefaultSheetDataModel with the
        /// target's column count. Both cases end with new one-row type and format matrices of that
        /// width, and assigning the format matrix also creates _colStyle.
        /// </summary>
        private void InitAggregation()
        {
            if (_dataModel != null)
            {
                if (_dataModel is WorksheetDataModel)
                {
                    WorksheetDataModel wdm = _dataModel as WorksheetDataModel;
                    // Passing false means AttachFooterSheet creates a 1-row sheet as wide as the
                    // target and replaces the inner model with an empty WorksheetDataModel on it.
                    AttachFooterSheet(wdm._worksheet, _groupDataModel != null ? DisplayMode.Normal : DisplayMode.Compact, false);
                }
                else
                {
                    _aggregationModel = new DefaultSheetDataModel(1, _dataModel.ColumnCount);
                }
                // AttachFooterSheet has already subscribed in the worksheet branch; removing first
                // prevents a second handler.
                _aggregationModel.Changed -= new SheetDataModelEventHandler(OnBaseModelChanged);
                _aggregationModel.Changed += new SheetDataModelEventHandler(OnBaseModelChanged);
                _aggregationTypes = new SparseMatrix(1, _dataModel.ColumnCount);
                AggregationTypeFormats = new SparseMatrix(1, _dataModel.ColumnCount);
            }
        }
        #endregion

        #region Public properties
        /// <summary>
        /// The model being aggregated. It is null after Dispose, after deserialization, or when the
        /// constructor received null.
        /// </summary>
        public ISheetDataModel TargetModel
        {
            get
            {
                return _dataModel;
            }
        }
        #endregion

        #region Base Model
        /// <summary>
        /// Drops the target and inner model, unsubscribes, deletes the hidden footer sheet from its
        /// book, and makes the name automatic again. The group reference and the type and format
        /// stores are left as they are.
        /// </summary>
        public void Dispose()
        {
            _dataModel = null;

            if (_aggregationModel != null)
            {
                _aggregationModel.Changed -= new SheetDataModelEventHandler(OnBaseModelChanged);
            }
            _aggregationModel = null;
            ReleaseFooterSheet();
            nameIsAutomatic = true;
        }

        /// <summary>
        /// Re-raises inner-model changes as this model's own Changed events, unless
        /// _suspendModelChangeEvent is set.
        /// </summary>
        internal void OnBaseModelChanged(object sender, SheetDataModelEventArgs e)
        {
            if (!_suspendModelChangeEvent)
                OnChanged(e);
        }

        /// <summary>
        /// The setter resizes the type matrix, the format matrix and the inner model together, so
        /// row indices stay aligned across all three. It ignores negative values, int.MaxValue, and
        /// a count equal to the current one.
        /// </summary>
        public override int RowCount
        {
            get
            {
                return _aggregationModel.RowCount;
            }
            set
            {
                if ( value >= 0 && value < int.MaxValue && _aggregationModel.RowCount != value )
                {
                    _aggregationTypes.Rows = value;
                    AggregationTypeFormats.Rows = value;
                    _aggregationModel.RowCount = value;
                }
            }
        }

        /// <summary>
        /// Returns the nearest column after column that is non-empty in any store, or -1 if there
        /// is none. The inner model is consulted only when it is a DefaultSheetDataModel. The Max
        /// test detects that all three are -1; the Min steps then skip the -1 values. Example: a=5,
        /// c=-1, b=3 gives d=5, which becomes 3.
        /// </summary>
        public override int NextNonEmptyColumnInRow(int row, int column)
        {
            int a = AggregationTypeFormats.FindNextColumn(row, column);
            int c = _aggregationTypes.FindNextColumn(row, column);
            int b = -1;
            if (_aggregationModel is DefaultSheetDataModel)
                b = ((DefaultSheetDataModel)_aggregationModel).NextNonEmptyColumnInRow(row, column);

            int d = Math.Max(Math.Max(a, c), b);

            if (d == -1)
                return -1;

            if (a != -1)
                d = Math.Min(d, a);
            if ( c != -1)
                d = Math.Min(d, c);
            if (b != -1)
                d = Math.Min(d, b);

            return d;
        }

        /// <summary>
        /// Same combination as NextNonEmptyColumnInRow, but for rows. Example: a=-1, c=4, b=-1
        /// gives d=4, and no other value is lower.
        /// </summary>
        public override int NextNonEmptyRow(int row)
        {
            int a = AggregationTypeFormats.FindNextRow(row);
            int c = _aggregationTypes.FindNextRow(row);
            int b = -1;
            if (_aggregationModel is DefaultSheetDataModel)
                b = ((DefaultSheetDataModel)_aggregationModel).NextNonEmptyRow(row);

            int d = Math.Max(Math.Max(a, c), b);

            if (d == -1)
                return -1;

            if (a != -1)
                d = Math.Min(d, a);
            if ( c != -1)
                d = Math.Min(d, c);
            if ( b != -1)
                d = Math.Min(d, b);

            return d;
        }

        /// <summary>
        /// Takes the widest of the three stores, so a column that holds only a type or only a
        /// format still counts as used.
        /// </summary>
        public override int NonEmptyColumnCount
        {
            get
            {
                int b = ((DefaultSheetDataModel)_aggregationModel).NonEmptyColumnCount;
                int c = _aggregationTypes.UsedColumns;
                int a = AggregationTypeFormats.UsedColumns;
                return Math.Max(Math.Max(b, c), a);
            }
        }

        /// <summary>
        /// Takes the largest used-row count among the inner model, the type matrix and the format
        /// matrix.
        /// </summary>
        public override int NonEmptyRowCount
        {
            get
            {
                int b = ((DefaultSheetDataModel)_aggregationModel).NonEmptyRowCount;
                int c = _aggregationTypes.UsedRows;
                int a = AggregationTypeFormats.UsedRows;
                return Math.Max(Math.Max(b, c), a);
            }
        }

        /// <summary>
        /// Asks only the inner model, so a row that holds just an aggregation type or format is not
        /// reported as used here.
        /// </summary>
        public override bool IsRowUsed(int row)
        {
            return _aggregationModel.IsRowUsed(row);
        }



        public override int ColumnCount
        {
            get
            {
                return _aggregationModel.ColumnCount;
            }
            set
            {
            }
        }



        public override bool IsEditable(int row, int col)
        {
            return _aggregationModel.IsEditable(row, col);
         }

        /// <summary>
        /// True only when the combined row and column counts are both zero and the inner model
        /// reports empty too.
        /// </summary>
        public override bool IsEmpty()
        {
            return (NonEmptyRowCount == 0 && NonEmptyColumnCount == 0 && _aggregationModel.IsEmpty());
        }

        /// <summary>
        /// Formats the inner value only when the cell has a non-empty format and a type other than
        /// None. Example: format "{0:N1}", type Sum, value 12.34 returns the string "12.3" (in a
        /// culture using '.' as the decimal separator). A formatted cell therefore returns a
        /// string, not a number. If the type or format is missing, or string.Format throws, the raw
        /// value is returned.
        /// </summary>
        public override object GetValue(int row, int col)
        {
            object format = AggregationTypeFormats[row, col];
            object type = _aggregationTypes[row, col];
            object value = _aggregationModel.GetValue(row, col);

            // The format matrix holds strings, so this cast succeeds for any non-null entry.
            if (format == null || (string)format == string.Empty || type == null || (AggregationType)type == AggregationType.None)
            {
                // fall back on the value.
                return value;
            }
            try
            {
                return string.Format((string)format, value);
            }
            catch
            {
                // Any wrong string format shouldn't interfere with the grid rendering.
                return value;
            }
        }
        // Internal
        internal object GetBaseValue(int row, int col)
        {
            return _aggregationModel.GetValue(row, col);
        }

        /// <summary>
        /// Writes straight to the inner model; the cell's aggregation type and format entries are
        /// left untouched.
        /// </summary>
        public override void SetValue(int row, int col, object value)
        {
            _aggregationModel.SetValue(row, col, value);
        }

        public override string GetNote(int row, int column)
        {
            return _aggregationModel.GetNote(row, column);
        }

        public override void SetNote(int row, int column, string value)
        {
            _aggregationModel.SetNote(row, column, value);
        }

        public override object GetTag(int row, int column)
        {
            return _aggregationModel.GetTag(row, column);
        }

        public override void SetTag(int row, int column, object value)
        {
            _aggregationModel.SetTag(row, column, value);
        }
        #endregion

        #region IAggregationProvider
        /// <summary>
        /// Stores the type and immediately regenerates that one cell. Setting None makes
        /// OnValueChanged clear the cell's expression and remove the type entry.
        /// </summary>
        public void SetCellAggregationType(int row, int col, AggregationType aggType)
        {
            _aggregationTypes[row, col] = aggType;
            OnValueChanged(row, col, 1, 1);
        }

        /// <summary>
        /// Only affects display. It raises CellsUpdated for the one cell without regenerating any
        /// expression.
        /// </summary>
        public void SetCellAggregationFormat(int row, int col, string format)
        {
            AggregationTypeFormats[row, col] = format;
            OnChanged(new SheetDataModelEventArgs(row, col, 1, 1, SheetDataModelEventType.CellsUpdated));
        }

        /// <summary>
        /// Returns None for cells that have no entry.
        /// </summary>
        public AggregationType GetCelAggregationType(int row, int col)
        {
            if (_aggregationTypes[row, col] != null)
                return (AggregationType)_aggregationTypes[row, col];
            else
                return AggregationType.None;
        }

        /// <summary>
        /// Returns an empty string for cells that have no format, which GetValue treats as "no
        /// format".
        /// </summary>
        public string GetCellAggregationFormat(int row, int col)
        {
            if (AggregationTypeFormats[row, col] != null)
                return (string)AggregationTypeFormats[row, col];
            else
                return string.Empty;
        }
        #endregion
        #region IRangeSupport
        /// <summary>
        /// Ignored while a group is attached or when rowCount is 0 or less. It inserts rows into
        /// both matrices and the inner model, then regenerates rows from row + rowCount + 1 through
        /// the last row.
        /// </summary>
        public void AddRows(int row, int rowCount)
        {
            if (_groupDataModel != null || rowCount <= 0 )
                return;
            AggregationTypeFormats.InsertRows(row, rowCount);
            _aggregationTypes.InsertRows(row, rowCount);
            (_aggregationModel as IRangeSupport).AddRows(row, rowCount);
            OnValueChanged(row + rowCount + 1, -1, RowCount - (row + rowCount + 1), -1);
        }

        /// <summary>
        /// Skipped while grouped, for non-positive counts, or when the inner model already has
        /// exactly as many columns as the target. Otherwise it inserts into the formats, column
        /// styles, types and inner model, then regenerates the inserted columns across all rows.
        /// </summary>
        public void AddColumns(int column, int columnCount)
        {
            if (_groupDataModel != null || columnCount <= 0)
                return;
            if (this._dataModel != null && this._aggregationModel.ColumnCount == this._dataModel.ColumnCount)
                return;

            AggregationTypeFormats.InsertColumns(column, columnCount);
            _colStyle.InsertRange(column, columnCount);
            _aggregationTypes.InsertColumns(column, columnCount);
            (_aggregationModel as IRangeSupport).AddColumns(column, columnCount);
            OnValueChanged(-1, column, -1, columnCount);
        }

        /// <summary>
        /// Removes the rows from both matrices and the inner model, then regenerates from row to
        /// the end. It is a no-op while grouped or when rowCount is 0 or less.
        /// </summary>
        public void RemoveRows(int row, int rowCount)
        {
            if (_groupDataModel != null || rowCount <= 0)
                return;
            AggregationTypeFormats.RemoveRows(row, rowCount);
            _aggregationTypes.RemoveRows(row, rowCount);
            (_aggregationModel as IRangeSupport).RemoveRows(row, rowCount);
            OnValueChanged(row, -1, RowCount - row, -1);
        }

        /// <summary>
        /// Mirrors AddColumns. It removes the columns from every store, then regenerates from
        /// column through the last column.
        /// </summary>
        public void RemoveColumns(int column, int columnCount)
        {
            if (_groupDataModel != null || columnCount <= 0)
                return;
            if (this._dataModel != null && this._aggregationModel.ColumnCount == this._dataModel.ColumnCount)
                return;
            AggregationTypeFormats.RemoveColumns(column, columnCount);
            _colStyle.RemoveRange(column, columnCount);
            _aggregationTypes.RemoveColumns(column, columnCount);
            (_aggregationModel as IRangeSupport).RemoveColumns(column, columnCount);
            OnValueChanged(-1, column, -1, ColumnCount - column);
        }

        /// <summary>
        /// Clears the inner cells, then the type and format entries in the same block, which stops
        /// those cells being aggregated. A -1 row or column means "all". Example: Clear(-1, 2, -1,
        /// 3) covers every row and columns 2 to 4, and because whole columns were cleared, column
        /// styles from column 2 for a count of 3 are reset too.
        /// </summary>
        public void Clear(int row, int column, int rowCount, int columnCount)
        {
            if (_groupDataModel != null)
                return;
            (_aggregationModel as IRangeSupport).Clear(row, column, rowCount, columnCount);

            // Despite its name, fromRow is a row count. A row of -1 forces every row even if
            // rowCount is given, and the same applies to columns.
            int fromRow = (rowCount == -1 || row == -1) ? RowCount : rowCount;
            int fromRow1 = (row == -1) ? 0 : row;
            int fromColumn1 = (column == -1) ? 0 : column;
            int fromColumn = (column == -1 || columnCount == -1) ? ColumnCount : columnCount;

            if (fromRow > 0 && fromColumn > 0)
            {

                AggregationTypeFormats.ClearRange(fromRow1, fromColumn1, fromRow1 + fromRow - 1, fromColumn1 + fromColumn - 1);
                _aggregationTypes.ClearRange(fromRow1, fromColumn1, fromRow1 + fromRow - 1, fromColumn1 + fromColumn - 1);
                OnValueChanged(fromRow1, fromColumn1, fromRow, fromColumn);
            }
            if (row == -1)
            {
                _colStyle.ResetRange(fromColumn1, fromColumn);
            }
        }

        /// <summary>
        /// Copies the inner block, then copies the type and format entries with the same geometry
        /// and regenerates expressions at the destination. -1 starts mean 0, and -1 counts mean
        /// all. Example: Copy(-1, 1, -1, 4, -1, 2) copies columns 1 and 2 of every row onto columns
        /// 4 and 5, and also copies those two column styles.
        /// </summary>
        public void Copy(
           int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
            (_aggregationModel as IRangeSupport).Copy(
               fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);
            int a1 = (fromRow == -1) ? 0 : fromRow;
            int c1 = (toRow == -1) ? 0 : toRow;
            int a2 = (fromColumn == -1) ? 0 : fromColumn;
            int c2 = (toColumn == -1) ? 0 : toColumn;
            int d1 = (fromRow == -1 || rowCount == -1) ? RowCount : rowCount;
            int d2 = (fromColumn == -1 || columnCount == -1) ? ColumnCount : columnCount;

            if (d1 > 0 && d2 > 0)
            {
                AggregationTypeFormats.CopyRange(a1, a2, a1 + d1 - 1, a2 + d2 - 1, c1, c2, true);
                _aggregationTypes.CopyRange(a1, a2, a1 + d1 - 1, a2 + d2 - 1, c1, c2, true);
                OnValueChanged(c1, c2, d1, d2);
            }
            if (fromRow == -1 && fromColumn > -1)
            {
                // Only deal with column styles with copy columns
                SparseArray2.CopyRange(_colStyle, a2, _colStyle, c2, d2, true);
            }

        }

        /// <summary>
        /// Same geometry as Copy, but both the vacated source and the destination are regenerated
        /// because both changed. Whole-column moves also cut and paste the column styles.
        /// </summary>
        public void Move(
           int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
            (_aggregationModel as IRangeSupport).Move(
               fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);
            int a1 = (fromRow == -1) ? 0 : fromRow;
            int c1 = (toRow == -1) ? 0 : toRow;
            int a2 = (fromColumn == -1) ? 0 : fromColumn;
            int c2 = (toColumn == -1) ? 0 : toColumn;
            int d1 = (fromRow == -1 || rowCount == -1) ? RowCount : rowCount;
            int d2 = (fromColumn == -1 || columnCount == -1) ? ColumnCount : columnCount;

            if (d1 > 0 && d2 > 0)
            {
                AggregationTypeFormats.MoveRange(a1, a2, a1 + d1 - 1, a2 + d2 - 1, c1, c2);
                _aggregationTypes.MoveRange(a1, a2, a1 + d1 - 1, a2 + d2 - 1, c1, c2);
                OnValueChanged(a1, a2, d1, d2);
                OnValueChanged(c1, c2, d1, d2);
            }
            if (fromRow == -1 && fromColumn > -1)
            {
                // Only deal with column styles with move columns
                SparseArray2.CutRange(_colStyle, a2, _colStyle, c2, d2);
            }
        }

        /// <summary>
        /// Exchanges the two blocks in every store and regenerates both of them, since each now
        /// holds the other's types. Whole-column swaps exchange column styles as well.
        /// </summary>
        public void Swap(
           int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
            (_aggregationModel as IRangeSupport).Swap(
               fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);
            int a1 = (fromRow == -1) ? 0 : fromRow;
            int c1 = (toRow == -1) ? 0 : toRow;
            int a2 = (fromColumn == -1) ? 0 : fromColumn;
            int c2 = (toColumn == -1) ? 0 : toColumn;
            int d1 = (fromRow == -1 || rowCount == -1) ? RowCount : rowCount;
            int d2 = (fromColumn == -1 || columnCount == -1) ? ColumnCount : columnCount;

            if (d1 > 0 && d2 > 0)
            {
                AggregationTypeFormats.SwapRange(a1, a2, a1 + d1 - 1, a2 + d2 - 1, c1, c2);
                _aggregationTypes.SwapRange(a1, a2, a1 + d1 - 1, a2 + d2 - 1, c1, c2);
                OnValueChanged(a1, a2, d1, d2);
                OnValueChanged(c1, c2, d1, d2);
            }
            if (fromRow == -1 && fromColumn > -1)
            {
                // Only deal with column styles with swap columns
                SparseArray2.SwapRanges(_colStyle, a2, _colStyle, c2, d2);
            }
        }

        /// <summary>
        /// Regenerates every aggregation cell in the model.
        /// </summary>
        internal void RefreshAggregations()
        {
            OnValueChanged(-1, -1, -1, -1);
        }

        /// <summary>
        /// Unlike Dispose, this keeps the inner and target models. DetachGroup already unsubscribes
        /// when a group exists; the second unsubscribe covers the case without a group. The hidden
        /// sheet is deleted and the name reverts to automatic.
        /// </summary>
        internal void ReleaseResources()
        {
            DetachGroup();
            UnHookChangeEvent();
            ReleaseFooterSheet();
            nameIsAutomatic = true;
        }

        /// <summary>
        /// Deletes the hidden sheet from its book and forgets it, so Name then falls back to _name.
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
        /// For each cell in the range with a non-zero type, it saves the worksheet expression into
        /// a new _savedFormulas, then clears the cell's data and calls SetNullLoadCellFormula for
        /// it. The range follows the same -1 conventions as OnValueChanged. With a non-worksheet
        /// inner model nothing is saved or cleared. Serialize uses this pair so the inner model is
        /// written without the generated formulas.
        /// </summary>
        internal void BackupAggregateExpressions(int wholeRow, int wholeColumn, int rowCount, int columnCount )
        {
            int fromRow = (rowCount == -1 || wholeRow == -1) ? RowCount : rowCount;
            int fromRow1 = (wholeRow == -1) ? 0 : wholeRow;
            int fromColumn1 = (wholeColumn == -1) ? 0 : wholeColumn;
            int fromColumn = (wholeColumn == -1 || columnCount == -1) ? ColumnCount : columnCount;
            // The parameters now act as loop cursors; the bounds were captured above.
            wholeRow = 0;
            wholeColumn = 0;
            WorksheetDataModel wdm = this._aggregationModel as WorksheetDataModel;
            if ( wdm != null )
                _savedFormulas = new SparseMatrix(wdm.RowCount, wdm.ColumnCount);
            if (this._aggregationTypes != null && this._aggregationTypes.UsedRows > 0)
            {
                // Starting the search at start - 1 returns the first used row at or after the
                // start, so with fromRow1 = 0 the call is FindNextRow(-1).
                wholeRow = this._aggregationTypes.FindNextRow(fromRow1 - 1);
                while (wholeRow != -1 && wholeRow < fromRow + fromRow1)
                {
                    wholeColumn = fromColumn1 - 1;
                    wholeColumn = this._aggregationTypes.FindNextColumn(wholeRow, wholeColumn);
                    while (wholeColumn != -1 && wholeColumn < fromColumn + fromColumn1)
                    {
                        AggregationType type = AggregationType.None;
                        if (_aggregationTypes[wholeRow, wholeColumn] != null)
                        {
                            type = (AggregationType)_aggregationTypes[wholeRow, wholeColumn];
                        }
                        // Zero-valued entries are skipped, so only cells that actually carry an
                        // aggregation have their formula saved and cleared.
                        if (type != 0)
                        {
                            if (wdm != null)
                            {
                                _savedFormulas[wholeRow, wholeColumn] = wdm._worksheet.GetExpression(wholeRow, wholeColumn);
                                wdm._worksheet.Clear(wholeRow, wholeColumn, 1, 1, ManipulationOptions.Data);
                                wdm.SetNullLoadCellFormula(wholeRow, wholeColumn);
                            }
                        }

                        wholeColumn = this._aggregationTypes.FindNextColumn(wholeRow, wholeColumn);
                    }
                    wholeRow = this._aggregationTypes.FindNextRow(wholeRow);
                }
            }
        }

        /// <summary>
        /// Writes each saved expression back to the same cell of the inner worksheet, then drops
        /// the backup, so a second call does nothing. The bounds default to the backup matrix's own
        /// size. It returns immediately when nothing was backed up.
        /// </summary>
        internal void RestoreAggregateExpressions(int wholeRow, int wholeColumn, int rowCount, int columnCount)
        {
            if (_savedFormulas == null)
                return;

            int fromRow = (rowCount == -1 || wholeRow == -1) ? _savedFormulas.Rows : rowCount;
            int fromRow1 = (wholeRow == -1) ? 0 : wholeRow;
            int fromColumn1 = (wholeColumn == -1) ? 0 : wholeColumn;
            int fromColumn = (wholeColumn == -1 || columnCount == -1) ? _savedFormulas.Columns : columnCount;
            wholeRow = 0;
            wholeColumn = 0;
            WorksheetDataModel wdm = this._aggregationModel as WorksheetDataModel;
            if (_savedFormulas.UsedRows > 0)
            {
                wholeRow = this._savedFormulas.FindNextRow(fromRow1 - 1);
                while (wholeRow != -1 && wholeRow < fromRow + fromRow1)
                {
                    wholeColumn = fromColumn1 - 1;
                    wholeColumn = this._savedFormulas.FindNextColumn(wholeRow, wholeColumn);
                    while (wholeColumn != -1 && wholeColumn < fromColumn + fromColumn1)
                    {
                        if (wdm != null)
                        {
                            wdm._worksheet.SetExpression(wholeRow, wholeColumn, wholeRow, wholeColumn,
                                _savedFormulas[wholeRow, wholeColumn] as GrapeCity.CalcEngine.Expression, false, true);
                        }
                        wholeColumn = this._savedFormulas.FindNextColumn(wholeRow, wholeColumn);
                    }
                    wholeRow = this._savedFormulas.FindNextRow(wholeRow);
                }
            }
            _savedFormulas = null;
        }

        /// <summary>
        /// Regenerates the expressions for every typed cell in the block, where -1 means all rows
        /// or all columns. Example: (2, -1, 1, -1) covers row 2 across every column. A None entry
        /// clears the cell's expression and is removed. Any other type gets an expression built in
        /// one of four ways, depending on whether a group is attached and whether a footer
        /// worksheet backs a worksheet target. Nothing happens when no types are stored.
        /// </summary>
        private void OnValueChanged(int row, int column, int rowCount, int columnCount)
        {
            int countOfRows = (rowCount == -1 || row == -1) ? RowCount : rowCount;
            int startRow = (row == -1) ? 0 : row;
            int startColumn = (column == -1) ? 0 : column;
            int countOfColumns = (column == -1 || columnCount == -1) ? ColumnCount : columnCount;
            if (_aggregationTypes == null || _aggregationTypes.UsedRows <= 0)
                return;

            // Starting at startRow - 1 returns the first used row at or after startRow; the loop
            // stops once past startRow + countOfRows - 1.
            int r = _aggregationTypes.FindNextRow(startRow - 1);
            while (r != -1 && r < countOfRows + startRow)
            {
                int c = _aggregationTypes.FindNextColumn(r, startColumn - 1);
                while (c != -1 && c < countOfColumns + startColumn)
                {
                    AggregationType type = AggregationType.None;
                    if (_aggregationTypes[r, c] != null)
                    {
                        type = (AggregationType)_aggregationTypes[r, c];
                    }
                    // Removing the None entry keeps later scans and serialization from visiting
                    // this cell again.
                    if (type == AggregationType.None)
                    {
                        (_aggregationModel as IExpressionSupport).SetExpression(r, c, null);
                        _aggregationTypes[r, c] = null;
                    }
                    else if (type != 0)
                    {
                        if (_groupDataModel == null)
                        {
                            // Ungrouped worksheet case: the footer sheet gets an aggregation
                            // expression over the source worksheet, keyed by the numeric type
                            // code.
                            if (footerSheet != null && _dataModel is WorksheetDataModel)
                            {
                                Worksheet source = (_dataModel as WorksheetDataModel)._worksheet;
                                footerSheet.SetExpression(r, c, r, c, ExpressionUtility.CreateAggregationExpression(source, (int)type), false, true);
                            }
                            else
                            {
                                DefaultSheetDataModel defaultModel = _aggregationModel as DefaultSheetDataModel;
                                bool oldContextSuspended = false;
                                bool oldFireSuspended = false;
                                bool hadPendingChanges = false;
                                // Both the calc context events and the model's own firing are
                                // suspended while the expression is set, so the assignment raises
                                // nothing. Afterwards the previous settings are restored, and
                                // queued changes are flushed only if some were already pending
                                // before this call.
                                if (defaultModel != null)
                                {
                                    hadPendingChanges = defaultModel.calcContext.HasPendingChanges;
                                    oldFireSuspended = defaultModel.SuspendFireChanged;
                                    oldContextSuspended = defaultModel.calcContext.SuspendChangeEvents;
                                    defaultModel.calcContext.SuspendChangeEvents = defaultModel.SuspendFireChanged = true;
                                }

                                // Subtotal arguments: the numeric aggregation type first, then a
                                // range expression over the target model.
                                FarPoint.CalcEngine.Expression[] args = new FarPoint.CalcEngine.Expression[]
                                {
                                    new FarPoint.CalcEngine.DoubleExpression((int)type),
                                    new FarPoint.CalcEngine.ExternalRangeExpression(_dataModel, -1, 0, 0, 1, false, true)
                                };
                                FarPoint.CalcEngine.Expression subtotal = new FarPoint.CalcEngine.FunctionExpression(new FarPoint.CalcEngine.SubtotalFunctionInfo(), args);
                                IExpressionSupport expSupport = _aggregationModel as IExpressionSupport;
                                if (expSupport != null)
                                {
                                    expSupport.SetExpression(r, c, subtotal);
                                }

                                if (defaultModel != null)
                                {
                                    defaultModel.calcContext.SuspendChangeEvents = oldContextSuspended;
                                    defaultModel.SuspendFireChanged = oldFireSuspended;
                                    if (hadPendingChanges)
                                    {
                                        defaultModel.calcContext.FireSuspendedChanges();
                                    }
                                }
                            }
                        }
                        else
                        {
                            // The worksheet branch fills this list with integer row offsets. The
                            // other branch fills it with the type code followed by one cell
                            // expression per group row.
                            ArrayList items = new ArrayList();
                            if (footerSheet != null && _dataModel is WorksheetDataModel)
                            {
                                // The group's leaf rows become offsets from footer row r, used
                                // with row- and column-relative references.
                                CollectRowOffsets(_groupDataModel, r, items);
                                Worksheet source = (_dataModel as WorksheetDataModel)._worksheet;
                                footerSheet.SetExpression(r, c, r, c, ExpressionUtility.CreateAggregationExpression(source, (int)type, items, CellRelation.RowRelative | CellRelation.ColumnRelative), false, true);
                            }
                            else
                            {
                                items.Add(new FarPoint.CalcEngine.DoubleExpression((int)type));
                                CollectCellReferences(_groupDataModel, r, items);
                                FarPoint.CalcEngine.Expression[] args = (FarPoint.CalcEngine.Expression[])items.ToArray(typeof(FarPoint.CalcEngine.Expression));
                                FarPoint.CalcEngine.Expression subtotal = new FarPoint.CalcEngine.FunctionExpression(new UnboundedSubtotalFunction(), args);
                                (_aggregationModel as IExpressionSupport).SetExpression(r, c, subtotal);
                            }
                        }
                    }
                    c = _aggregationTypes.FindNextColumn(r, c);
                }
                r = _aggregationTypes.FindNextRow(r);
            }
        }

        /// <summary>
        /// Walks the group depth first; a nested Group recurses, and any other entry is a target
        /// row index stored as its offset from the footer row. Example: leaf rows 5, 6, 7 with
        /// footer row 2 give offsets 3, 4, 5, in row order.
        /// </summary>
        private void CollectRowOffsets(Group group, int row, ArrayList offsets)
        {
            for (int i = 0; i < group.Rows.Count; i++)
            {
                if (group.Rows[i] is Group)
                    CollectRowOffsets((Group)group.Rows[i], row, offsets);
                else
                    offsets.Add((int)group.Rows[i] - row);
            }
        }

        /// <summary>
        /// The same depth-first walk as CollectRowOffsets, but it appends one external cell
        /// expression per leaf row, built from that row's offset to the footer row.
        /// </summary>
        private void CollectCellReferences(Group group, int row, ArrayList references)
        {
            for (int i = 0; i < group.Rows.Count; i++)
            {
                if (group.Rows[i] is Group)
                    CollectCellReferences((Group)group.Rows[i], row, references);
                else
                    references.Add(new FarPoint.CalcEngine.ExternalCellExpression(_dataModel, (int)group.Rows[i] - row, 0, true, true));
            }
        }

        /// <summary>
        /// Creates a hidden sheet for the footer in the given worksheet's book and makes the inner
        /// model use it. An automatic name that is taken gets a numeric suffix; an explicit name
        /// that is taken throws. The sheet keeps the inner row count when notChangeValues is set
        /// and the inner model exists, otherwise it has 1 row; its width is the target's column
        /// count, or 1 without a target. The previous hidden sheet is deleted only after the new
        /// one is in place.
        /// </summary>
        internal void AttachFooterSheet(SpreadWorksheetAdapter worksheet, DisplayMode mode, bool notChangeValues)
        {
            String modelName;
            if (nameIsAutomatic)
                modelName = DefaultModelName;
            else
                modelName = Name;
            SpreadWorksheetAdapter oldWorksheet = this.footerSheet;
            SpreadWorksheetAdapter newWork = worksheet.SpreadBook.Sheets[modelName] as SpreadWorksheetAdapter;
            if (newWork != null)
            {
                if (nameIsAutomatic)
                {
                    Increment(ref modelName, worksheet.SpreadBook);
                }
                else
                {
                    throw new Exception(SpreadResources.Strings.GetString("RalraNo.InvalidFooterName"));
                }
            }
            
            // We want to suspend the event here...
            SpreadWinUIManager uiMgr = null;
            // Processing in the UI manager is suspended around AddHiddenSheet and resumed right
            // after. There is no manager when the book is null.
            if( worksheet.SpreadBook != null )
                uiMgr = ((AppWorkbookSet)worksheet.SpreadBook.WorkbookSet).WinUIManager;
            if( uiMgr != null)
                uiMgr.SuspendProcessUIManager();
            footerSheet = worksheet.SpreadBook.AddHiddenSheet(this._aggregationModel != null && notChangeValues ? this._aggregationModel.RowCount : 1, this._dataModel != null ? this._dataModel.ColumnCount : 1, modelName);
            footerSheet.ViewOrFallback = this.Holder;
            // ... and resume it.
            if( uiMgr != null)
                uiMgr.ResumeProcessUIManager();
            // Keeping values: an inner worksheet model from another book is copied into the new
            // sheet, its references to that book's sheet of the same name are retargeted to this
            // worksheet, and the model switches sheets. From the same book it simply reattaches. A
            // non-worksheet inner model is wrapped by a new WorksheetDataModel through
            // AttachModel.
            if (notChangeValues)
            {
                if (this._aggregationModel is WorksheetDataModel)
                {
                    WorksheetDataModel aggWDM = this._aggregationModel as WorksheetDataModel;
                    if (aggWDM._worksheet != null && aggWDM._worksheet.SpreadBook != null && aggWDM._worksheet.SpreadBook != worksheet.SpreadBook)
                    {
                        int[] sourceRows;
                        int[] sourceColumns;
                        aggWDM._worksheet.CopyWorksheetTo(footerSheet, out sourceRows, out sourceColumns);
                        footerSheet.RetargetReferenceSource(aggWDM._worksheet.SpreadBook.Sheets[worksheet.Name] as Worksheet, worksheet);
                        aggWDM.ChangeWorksheet(footerSheet);
                    }
                    else
                        aggWDM.AttachWorksheet(footerSheet);
                   
                }
                else
                {
                    WorksheetDataModel newWDM = new WorksheetDataModel(footerSheet);
                    if (this._aggregationModel != null)
                    {
                        // Remove the event now as we no longer need to syncronize to the old model.
                        this._aggregationModel.Changed -= new SheetDataModelEventHandler(OnBaseModelChanged);
                        // Note: We need to replace the data model with a worksheet data model here.
                        newWDM.AttachModel(this._aggregationModel, modelName, true);
                    }

                    this._aggregationModel = newWDM;
                    this._aggregationModel.Changed += new SheetDataModelEventHandler(OnBaseModelChanged);
                }
            }
            else
            {
                if (this._aggregationModel != null)
                {
                    this._aggregationModel.Changed -= new SheetDataModelEventHandler(OnBaseModelChanged);
                }
                this._aggregationModel = new WorksheetDataModel(footerSheet);
                this._aggregationModel.Changed += new SheetDataModelEventHandler(OnBaseModelChanged);
            }
            
            if (oldWorksheet != null)
            {
                oldWorksheet.DeleteSheet(true);
            }
            // Only when values were kept are all expressions regenerated against the new sheet.
            if (notChangeValues)
            {
                OnValueChanged(-1, -1, -1, -1);
            }
        }

        /// <summary>
        /// Appends the first counter from 1 upward that no sheet in the book uses. Example: if
        /// AutomaticName1 exists but AutomaticName2 does not, name becomes AutomaticName2.
        /// </summary>
        private void Increment(ref string name, RalraNoWorkbook book)
        {
            int i = 1;
            while (book.Sheets[name + i.ToString()] != null)
            {
                i++;
            }

            name += i.ToString();
        }

        /// <summary>
        /// Rebuilds the footer sheet in the given worksheet's book, keeping the current footer
        /// content and regenerating all aggregation expressions.
        /// </summary>
        internal void AttachWorksheet(Worksheet worksheet)
        {
            AttachFooterSheet(worksheet as SpreadWorksheetAdapter, _groupDataModel != null ? DisplayMode.Normal : DisplayMode.Compact, true);
        }

        /// <summary>
        /// Stores the style per column in _colStyle; it is shifted along with the range operations
        /// and written by Serialize.
        /// </summary>
        void IGroupFooterStyleSupport.SetColumnStyle(int column, StyleInfo value)
        {
            _colStyle[column] = value;
        }

        StyleInfo IGroupFooterStyleSupport.GetColumnStyle(int column)
        {
            return _colStyle[column] as StyleInfo;
        }

        #endregion
        #region IExpressionSupport

        /// <summary>
        /// Reads and writes pass straight through to the inner model's expression support.
        /// </summary>
        public ReferenceStyle ReferenceStyle
        {
            get
            {
                return (_aggregationModel as IExpressionSupport).ReferenceStyle;
            }
            set
            {
                (_aggregationModel as IExpressionSupport).ReferenceStyle = value;
            }
        }
        public string GetFormula(int row, int column)
        {
            return (_aggregationModel as IExpressionSupport).GetFormula(row, column);
        }

        /// <summary>
        /// Does nothing if the formula is unchanged. A non-empty formula goes to the inner model,
        /// and the cell is tagged Custom unless parsing is suspended; no regeneration happens here.
        /// A null or empty formula behaves like setting the type to None, which clears both the
        /// expression and the type entry.
        /// </summary>
        public void SetFormula(int row, int column, string value)
        {
            IExpressionSupport expSupport = _aggregationModel as IExpressionSupport;
            if (value != expSupport.GetFormula(row, column))
            {
                if (value != null && value != String.Empty)
                {
                    expSupport.SetFormula(row, column, value);
                    if (!ParsingSuspended)
                    {
                        _aggregationTypes[row, column] = AggregationType.Custom;
                    }
                }
                else
                {
                    SetCellAggregationType(row, column, AggregationType.None);
                }
            }
        }

        /// <summary>
        /// Only a WorksheetDataModel inner model can take an array formula. Only the top-left cell
        /// is tagged Custom, and in every other case that cell's type is set to None.
        /// </summary>
        internal void SetFormulaArray2(int wholeRow, int wholeColumn, int rowCount, int columnCount, string formula)
        {
            IExpressionSupport expSupport = _aggregationModel as IExpressionSupport;
            if (formula != null && formula != String.Empty && expSupport is WorksheetDataModel)
            {
                ((WorksheetDataModel)expSupport).SetFormulaArray(wholeRow, wholeColumn, rowCount, columnCount, formula);
                if (!ParsingSuspended)
                {
                    _aggregationTypes[wholeRow, wholeColumn] = AggregationType.Custom;
                }
            }
            else
            {
                SetCellAggregationType(wholeRow, wholeColumn, AggregationType.None);
            }
        }


        /// <summary>
        /// Public entry point that makes formula-loading errors throw.
        /// </summary>
        public void LoadFormulas()
        {
            LoadFormulasCore(true);
        }

        /// <summary>
        /// Loads pending formulas into a DefaultSheetDataModel inner model, then regenerates every
        /// aggregation cell, whatever the inner model's type.
        /// </summary>
        internal void LoadFormulasCore(bool throwOnError)
        {
            DefaultSheetDataModel defaultModel = _aggregationModel as DefaultSheetDataModel;
            if (defaultModel != null)
            {
                defaultModel.LoadFormulas(throwOnError);
            }
            OnValueChanged(-1, -1, -1, -1);
        }
        /// <summary>
        /// Passes the call to the inner model's expression support.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("This method has been deprecated. Use GetFormula(int, int) to get formula instead.")]
        public FarPoint.CalcEngine.Expression GetExpression(int row, int column)
        {
            return (_aggregationModel as IExpressionSupport).GetExpression(row, column);
        }

        /// <summary>
        /// Sets the expression on the inner model directly, without updating the cell's aggregation
        /// type.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("This method has been deprecated. Use SetFormula(int, int, string) to set formula instead.")]
        public void SetExpression(int row, int column, FarPoint.CalcEngine.Expression value)
        {
            (_aggregationModel as IExpressionSupport).SetExpression(row, column, value);
        }

        /// <summary>
        /// Has an effect only when the inner model is a DefaultSheetDataModel; calls must be paired
        /// with ResumeBaseFormulaLoading.
        /// </summary>
        internal void SuspendBaseFormulaLoading()
        {
            if (_aggregationModel is DefaultSheetDataModel)
            {
                ((DefaultSheetDataModel)_aggregationModel).SuspendFormularLoading();
            }
        }

        internal void ResumeBaseFormulaLoading()
        {
            if (_aggregationModel is DefaultSheetDataModel)
            {
                ((DefaultSheetDataModel)_aggregationModel).ResumeFormulaLoading();
            }
        }

        #endregion

        #region ISuspendFormulaParsing Members

        /// <summary>
        /// Forwarded to the inner model when it supports suspending; otherwise ignored.
        /// </summary>
        public void SuspendFormulaParsing()
        {
            if (_aggregationModel is ISuspendFormulaParsing)
            {
                ((ISuspendFormulaParsing)_aggregationModel).SuspendFormulaParsing();
            }
        }

        public void ResumeFormulaParsing()
        {
            if (_aggregationModel is ISuspendFormulaParsing)
            {
                ((ISuspendFormulaParsing)_aggregationModel).ResumeFormulaParsing();
            }
        }

        /// <summary>
        /// False for any inner model that is not a DefaultSheetDataModel. When it is true,
        /// SetFormula and SetFormulaArray2 skip tagging cells Custom.
        /// </summary>
        internal bool ParsingSuspended
        {
            get
            {
                return (_aggregationModel is DefaultSheetDataModel) && ((DefaultSheetDataModel)_aggregationModel).ParsingSuspended;
            }
        }
        #endregion

        #region Serialization Support

        #region ICanSerializeXml Members

        /// <summary>
        /// Checks the inner model first, then every stored format and every stored type, and
        /// returns false on the first value that refuses XML serialization.
        /// </summary>
        public bool CanSerializeXml
        {
            get
            {
                object o = _aggregationModel;
                if (o is ICanSerializeXml && !((ICanSerializeXml)o).CanSerializeXml)
                {
                    return false;
                }
                if (!Serializer.CanSerializeObject(o))
                {
                    return false;
                }

                int row = AggregationTypeFormats.FindNextRow(-1);
                int col;
                while (row != -1)
                {
                    col = AggregationTypeFormats.FindNextColumn(row, -1);
                    // Entries at or beyond the current column count are not inspected.
                    while (0 <= col && col < ColumnCount)
                    {
                        o = AggregationTypeFormats[row, col];
                        if (o is ICanSerializeXml && !((ICanSerializeXml)o).CanSerializeXml)
                        {
                            return false;
                        }
                        if (!Serializer.CanSerializeObject(o))
                        {
                            return false;
                        }

                        col = AggregationTypeFormats.FindNextColumn(row, col);
                    }
                    row = AggregationTypeFormats.FindNextRow(row);
                }
                row = _aggregationTypes.FindNextRow(-1);
                while (row != -1)
                {
                    col = _aggregationTypes.FindNextColumn(row, -1);
                    while (0 <= col && col < ColumnCount)
                    {
                        o = _aggregationTypes[row, col];
                        if (o is ICanSerializeXml && !((ICanSerializeXml)o).CanSerializeXml)
                        {
                            return false;
                        }
                        if (!Serializer.CanSerializeObject(o))
                        {
                            return false;
                        }

                        col = _aggregationTypes.FindNextColumn(row, col);
                    }
                    row = _aggregationTypes.FindNextRow(row);
                }
                return true;
            }
        }

        /// <summary>
        /// Writes the suspend flag, then the inner model with its generated formulas stripped by
        /// the backup call, and restores those formulas once the model is written. Then come
        /// AggTypes/AggType elements (row and column attributes plus a Type child),
        /// AggFormats/AggFormat elements (row, column and Format attributes), ColumnStyles, and
        /// Name when it is explicit. Returns false if the inner model cannot be written.
        /// </summary>
        public bool Serialize(XmlTextWriter w)
        {
            BackupAggregateExpressions(-1, -1, -1, -1);
            w.WriteElementString("ModelChangeEventSuspended", _suspendModelChangeEvent.ToString(CultureInfo.InvariantCulture));

            if (_aggregationModel is WorksheetDataModel)
                ((WorksheetDataModel)_aggregationModel).ignoreCreateWorksheetWhenSerialize = ignoreCreateWorksheetOnSerialize;

            if (!Serializer.SerializeObject(_aggregationModel, "Model", w))
            {
                return false;
            }

            RestoreAggregateExpressions(-1, -1, -1, -1);
            if (_aggregationTypes.UsedRows > 0)
            {
                w.WriteStartElement("AggTypes");
                int row = -1;
                do
                {
                    row = _aggregationTypes.FindNextRow(row);
                    if (row != -1)
                    {
                        int col = -1;
                        do
                        {
                            col = _aggregationTypes.FindNextColumn(row, col);
                            if (col != -1)
                            {
                                w.WriteStartElement("AggType");
                                w.WriteAttributeString("row", row.ToString(CultureInfo.InvariantCulture));
                                w.WriteAttributeString("column", col.ToString(CultureInfo.InvariantCulture));
                                object o = GetCelAggregationType(row, col);
                                Serializer.SerializeEnum((AggregationType)o, "Type", w);
                                w.WriteEndElement();
                            }
                        } while (col != -1);
                    }
                } while (row != -1);
                w.WriteEndElement();
            }
            if (AggregationTypeFormats.UsedRows > 0)
            {
                w.WriteStartElement("AggFormats");
                int row = -1;
                do
                {
                    row = AggregationTypeFormats.FindNextRow(row);
                    if (row != -1)
                    {
                        int col = -1;
                        do
                        {
                            col = AggregationTypeFormats.FindNextColumn(row, col);
                            if (col != -1)
                            {
                                w.WriteStartElement("AggFormat");
                                w.WriteAttributeString("row", row.ToString(CultureInfo.InvariantCulture));
                                w.WriteAttributeString("column", col.ToString(CultureInfo.InvariantCulture));
                                object o = GetCellAggregationFormat(row, col);
                                w.WriteAttributeString("Format", (string)o);
                                w.WriteEndElement();
                            }
                        } while (col != -1);
                    }
                } while (row != -1);
                w.WriteEndElement();
            }

            // flag records whether the ColumnStyles wrapper has been opened. It is opened lazily
            // at the first entry worth writing, so the element is omitted when every style is an
            // empty StyleInfo.
            bool flag = false;
            if (_colStyle.UsedLength > 0)
            {
                int col = -1;
                object o = _colStyle.SeekNextValue(ref col);
                while (col != -1)
                {
                    if (!(o is StyleInfo) || !((StyleInfo)o).IsEmpty)
                    {
                        if (!flag)
                        {
                            w.WriteStartElement("ColumnStyles");
                            flag = true;
                        }
                        w.WriteStartElement("ColumnStyle");
                        w.WriteAttributeString("Index", col.ToString(CultureInfo.InvariantCulture));
                        // A string entry is written as a Name attribute; a StyleInfo is serialized
                        // as a child element.
                        if (o is string)
                        {
                            w.WriteAttributeString("Name", (string)o);
                        }
                        else if (o is StyleInfo)
                        {
                            Serializer.SerializeObject(o, null, w, Assembly.GetExecutingAssembly());
                        }
                        w.WriteEndElement();
                    }
                    o = _colStyle.SeekNextValue(ref col);
                }
                if (flag)
                {
                    w.WriteEndElement();
                }
            }

            if (nameIsAutomatic == false)
                w.WriteElementString("Name", Name);
            return true;
        }

        /// <summary>
        /// Reads the elements in a single forward pass, using boolean state flags to tell whose
        /// text node is current. Setting flag to false after a nested deserializer has advanced the
        /// reader processes the current node without another Read. A missing row, column, Format or
        /// Index attribute returns false. Afterwards the stores are trimmed to the footer view's
        /// width if needed, and ModelUpdated is raised.
        /// </summary>
        public bool Deserialize(XmlNodeReader r)
        {
            bool flag = true;
            object o;
            int r2 = 0;
            int c = 0;
            // An empty element returns before the name is reset, so nothing changes.
            if (r.IsEmptyElement)
            {
                return true;
            }
            bool bModelChangeSuspended = false;
            bool bAggTypes = false;
            bool bAggType = false;
            bool bAggTypeInfo = false;
            bool bAggFormats = false;
            bool bColStyles = false;
            bool bName = false;
            // Reset first, so the name becomes explicit again only if a Name element follows.
            nameIsAutomatic = true;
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
                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        if (r.Name.Equals("ModelChangeEventSuspended"))
                        {
                            bModelChangeSuspended = true;
                        }
                        else if (r.Name.Equals("Model"))
                        {
                            if (footerSheet != null)
                            {
                                // With a footer sheet, the injector binds the deserialized model
                                // to that sheet; otherwise a plain instance is created.
                                o = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(ISheetDataModel), typeof(ISerializeSupport), Assembly.GetExecutingAssembly(), null, new DataModelDeserializeInjector(footerSheet));
                            }
                            else
                                o = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(ISheetDataModel));
                            if (o != null)
                            {
                                _aggregationModel = (ISheetDataModel)o;
                                _aggregationModel.Changed -= new SheetDataModelEventHandler(OnBaseModelChanged);
                                _aggregationModel.Changed += new SheetDataModelEventHandler(OnBaseModelChanged);
                                // Loading the model recreates both matrices at its size and,
                                // through the format property, a new empty _colStyle. Types,
                                // formats and styles written after the model are then read into
                                // these fresh stores.
                                _aggregationTypes = new SparseMatrix(_aggregationModel.RowCount, _aggregationModel.ColumnCount);
                                AggregationTypeFormats = new SparseMatrix(_aggregationModel.RowCount, _aggregationModel.ColumnCount);
                            }
                            // The reader is already positioned past the model, so the next loop
                            // turn must process the current node instead of calling Read.
                            flag = false;
                        }
                        else if (r.Name.Equals("AggTypes"))
                        {
                            bAggTypes = true;
                        }
                        else if (bAggTypes && r.Name.Equals("AggType"))
                        {
                            bAggType = true;
                            if (r.MoveToAttribute("row"))
                            {
                                r2 = XmlConvert.ToInt32(r.Value);
                            }
                            else
                            {
                                return false;
                            }
                            if (r.MoveToAttribute("column"))
                            {
                                c = XmlConvert.ToInt32(r.Value);
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else if (bAggType && r.Name.Equals("Type"))
                        {
                            bAggTypeInfo = true;
                        }
                        else if (r.Name.Equals("AggFormats"))
                        {
                            bAggFormats = true;
                        }
                        else if (bAggFormats && r.Name.Equals("AggFormat"))
                        {
                            if (r.MoveToAttribute("row"))
                            {
                                r2 = XmlConvert.ToInt32(r.Value);
                            }
                            else
                            {
                                return false;
                            }
                            if (r.MoveToAttribute("column"))
                            {
                                c = XmlConvert.ToInt32(r.Value);
                            }
                            else
                            {
                                return false;
                            }
                            if (r.MoveToAttribute("Format"))
                            {
                                // Assigned through the field so _colStyle is not recreated, which
                                // keeps any styles already read.
                                if (_aggregationTypeFormats != null)
                                {
                                    _aggregationTypeFormats[r2, c] = r.Value;
                                }
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else if (r.Name.Equals("ColumnStyles"))
                        {
                            bColStyles = true;
                        }
                        else if (bColStyles && r.Name.Equals("ColumnStyle"))
                        {
                            if (r.MoveToAttribute("Index"))
                            {
                                c = XmlConvert.ToInt32(r.Value);
                            }
                            else
                            {
                                return false;
                            }
                            o = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(StyleInfo));
                            // Negative indexes and styles that fail to load are ignored.
                            if (0 <= c && o != null)
                            {
                                _colStyle[c] = (StyleInfo)o;
                            }
                            flag = false;
                        }
                        else if (r.Name.Equals("Name"))
                        {
                            bName = true;
                        }
                        break;
                    case XmlNodeType.Text:
                        if (bModelChangeSuspended)
                        {
                            // Lowered because bool.ToString writes "True" while
                            // XmlConvert.ToBoolean accepts only lowercase "true" or "false" (or 1
                            // and 0).
                            _suspendModelChangeEvent = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                        }
                        else if (bAggTypeInfo)
                        {
                            AggregationType aggType = (AggregationType)Serializer.DeserializeEnumValue(r.Value, typeof(AggregationType));
                            if (_aggregationTypes != null)
                            {
                                _aggregationTypes[r2, c] = aggType;
                            }
                        }
                        else if (bName)
                        {
                            // Goes through the Name setter, so with a footer sheet the sheet rules
                            // and the duplicate check apply and may throw.
                            Name = r.Value;
                        }
                        break;
                    case XmlNodeType.EndElement:
                        if (bModelChangeSuspended && r.Name.Equals("ModelChangeEventSuspended"))
                        {
                            bModelChangeSuspended = false;
                        }
                        else if (bAggTypeInfo && r.Name.Equals("Type"))
                        {
                            bAggTypeInfo = false;
                        }
                        else if (bAggType && r.Name.Equals("AggType"))
                        {
                            bAggType = false;
                        }
                        else if (bAggTypes && r.Name.Equals("AggTypes"))
                        {
                            bAggTypes = false;
                        }
                        else if (bAggFormats && r.Name.Equals("AggFormats"))
                        {
                            bAggFormats = false;
                        }
                        else if (bColStyles && r.Name.Equals("ColumnStyles"))
                        {
                            bColStyles = false;
                        }
                        else if (bName)
                        {
                            if (r.Name.Equals("Name"))
                            {
                                bName = false;
                            }
                        }
                        break;
                }
            }

            // If the owning ColumnFooter's sheet is narrower than the loaded model, the inner
            // model, styles, types and formats are all cut to that width. Relaying is turned off
            // meanwhile, so only the final ModelUpdated reaches listeners.
            if (footerSheet != null)
            {
                ColumnFooter cf = footerSheet.ViewOrFallback as ColumnFooter;
                if (cf != null && _aggregationModel.ColumnCount > cf.SheetView.ColumnCount)
                {
                    _aggregationModel.Changed -= new SheetDataModelEventHandler(OnBaseModelChanged);
                    _aggregationModel.ColumnCount = cf.SheetView.ColumnCount;
                    // The chained assignment gives all three stores the inner model's new column
                    // count.
                    _colStyle.Length = _aggregationTypes.Columns = _aggregationTypeFormats.Columns = _aggregationModel.ColumnCount;
                    _aggregationModel.Changed += new SheetDataModelEventHandler(OnBaseModelChanged);
                }
            }
            OnChanged(new SheetDataModelEventArgs(-1, -1, -1, -1, SheetDataModelEventType.ModelUpdated));
            return true;
        }
        #endregion

        #endregion

        /// <summary>
        /// Assigning a new format matrix also replaces the column styles with an empty array of the
        /// same column count, so any existing styles are discarded.
        /// </summary>
        private SparseMatrix AggregationTypeFormats
        {
            get
            {
                return this._aggregationTypeFormats;
            }
            set
            {
                this._aggregationTypeFormats = value;
                _colStyle = new SparseArray2(_aggregationTypeFormats.Columns);
            }
        }

        /// <summary>
        /// Supported only when the inner model is a DefaultSheetDataModel; for any other inner
        /// model both get and set throw ArgumentException.
        /// </summary>
        [DefaultValue(true)]
        public bool UnionedChangeCellRange
        {
            get
            {
                if ( _aggregationModel is DefaultSheetDataModel )
                    return ((DefaultSheetDataModel)_aggregationModel).UnionedChangeCellRange;
                throw new ArgumentException(SpreadResources.Strings.GetString("RalraNo.AggregationDataModel.UnionedChangeCellRangeNotSupport"));
            }
            set
            {
                if ( _aggregationModel is DefaultSheetDataModel )
                    ((DefaultSheetDataModel)_aggregationModel).UnionedChangeCellRange = value;
                else
                    throw new ArgumentException(SpreadResources.Strings.GetString("RalraNo.AggregationDataModel.UnionedChangeCellRangeNotSupport"));
            }
        }
    }
}
