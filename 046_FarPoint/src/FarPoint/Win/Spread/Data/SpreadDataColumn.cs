/*
 * Describes one column of a data view: its name, data type, caption, null policy, position and
 * lock flag. It also holds the property descriptor that data binding uses and the formatter that
 * reads and writes sheet cells for the column. Caption, null policy, ordinal and formatter raise
 * PropertyChanged only when the value actually differs. The name and type are fixed at
 * construction, except that RenameColumn can change the name.
 */
using System;
using System.ComponentModel;

namespace FarPoint.Win.Spread.Data
{
    public class SpreadDataColumn : INotifyPropertyChanged
    {
        #region Fields

        private bool _allowDBNull = true;
        private string 
            _caption = string.Empty, 
            _columnName = string.Empty;
        private Type 
            _dataColumnType = typeof(string);
        private int _ordinal;
        private SpreadDataColumnPropertyDescriptor _propertyDescriptor;
        private ISpreadDataViewDataFormatter _formatter;
        /// <summary>
        /// True when the name was filled in with the default rather than given by the caller.
        /// </summary>
        private bool _generatedColumnName;

        protected const string DEFAULT_COLUMN_NAME = "Column";
        private bool _locked;
        #endregion

        #region Events
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// The name "Column" is not empty, so the chained constructor leaves the generated flag
        /// false; this body sets it afterwards.
        /// </summary>
        public SpreadDataColumn() : this( "Column" , typeof(string) )
        {
            _generatedColumnName = true;
        }

        public SpreadDataColumn(string columnName) : this(columnName, typeof(string))
        {
        }

        public SpreadDataColumn(string dataColumnName, Type columnDataType)
        {
            // A null or empty name falls back to DEFAULT_COLUMN_NAME and marks the name as
            // generated.
            if (dataColumnName == null || dataColumnName.Length == 0)
            {
                dataColumnName = DEFAULT_COLUMN_NAME;
                _generatedColumnName = true;
            }
            this._columnName = dataColumnName;
            this._dataColumnType = columnDataType;
            // The descriptor takes the name and type as they are at this point. Row views resolve
            // bound values through it.
            _propertyDescriptor = new SpreadDataColumnPropertyDescriptor(this._columnName, columnDataType);
            // Each column starts with a default formatter bound to itself. Row views call its
            // GetCellValue and SetCellValue for every cell read and write.
            _formatter = new DefaultSpreadDataViewDataFormatter(this);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// When false, row views throw on reading or writing null or DBNull in this column. The
        /// default is true.
        /// </summary>
        public bool AllowDBNull
        {
            get
            {
                return this._allowDBNull;
            }
            set
            {
                if (value != this._allowDBNull)
                {
                    this._allowDBNull = value;
                    OnPropertyChanged("AllowDBNull");
                }
            }
        }

        public string Caption
        {
            get
            {
                return this._caption;
            }
            set
            {
                if (value != this._caption)
                {
                    this._caption = value;
                    OnPropertyChanged("Caption");
                }
            }
        }

        public string ColumnName
        {
            get
            {
                return this._columnName;
            }
        }

        /// <summary>
        /// 返回是否是系统自动生成的列名
        /// </summary>
        internal bool UsesDefaultName
        {
            get
            {
                return _generatedColumnName;
            }
        }

        public Type DataType
        {
            get
            {
                return this._dataColumnType;
            }
        }

        public int Ordinal
        {
            get
            {
                return _ordinal;
            }
            // Settable only inside the assembly, and it notifies only on a real change.
            internal set
            {
                if (value != _ordinal)
                {
                    _ordinal = value;
                    OnPropertyChanged("Ordinal");
                }
            }
        }

        internal SpreadDataColumnPropertyDescriptor Descriptor
        {
            get
            {
                return _propertyDescriptor;
            }
        }

        public ISpreadDataViewDataFormatter Formatter
        {
            get { return _formatter; }
            // Null is refused with ArgumentNullException so row views can always call the
            // formatter.
            set
            {
                if (value == null)
                    throw new ArgumentNullException();

                if (_formatter != value)
                {
                    _formatter = value;
                    OnPropertyChanged("Formatter");
                }
            }
        }

        /// <summary>
        /// Marks the name as caller-given and raises no PropertyChanged.
        /// </summary>
        internal void RenameColumn(string columnName)
        {
            _columnName = columnName;
            _generatedColumnName = false;
        }
        #endregion

        protected virtual void OnPropertyChanged( string propertyName )
        {
            if ( this.PropertyChanged != null )
            {
                this.PropertyChanged( this , new PropertyChangedEventArgs(propertyName) );
            }
        }

        /// <summary>
        /// Read by the owning view when sheet cells change: cells in a locked column are set locked
        /// in the sheet. Setting it raises no notification.
        /// </summary>
        internal bool IsLocked
        {
            get { return _locked; }
            set 
            {
                if (_locked != value)
                {
                    _locked = value;
                }
            }
        }
    }
}
