/*
 * Presents one row of a data view as a bindable object whose properties are the view's columns. It
 * holds no values itself: each read or write finds the row's own index in the owning view, maps
 * that index and the column through the view's mapper to a model cell, and passes the cell to the
 * column's formatter. Type-descriptor queries answer with the view's column descriptors. Error and
 * edit calls are forwarded to the underlying data item when the sheet's data model supports
 * IEditableObjectSupport. The owner must be set before any indexer or interface member is used.
 */
using System;

using System.ComponentModel;
using System.Collections.Generic;
using System.Text;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread.Data
{
    public class SpreadDataRowView : ICustomTypeDescriptor, INotifyPropertyChanged, IDataErrorInfo, IEditableObject
    {
        #region Fields
        private SpreadDataView _ownerDataView;
        private PropertyChangedEventHandler 
            _propertyChanged;
        #endregion

        #region Constructors and Destructors
        /// <summary>
        /// Leaves the owner null; the view's AddNewCore and AddRow assign it afterwards.
        /// </summary>
        public SpreadDataRowView()
            : this(null)
        {

        }

        public SpreadDataRowView(SpreadDataView ownerDataView)
        {
            this._ownerDataView= ownerDataView;
        }

        #endregion

        #region Public Properties
        internal SpreadDataView OwnerDataView
        {
            get
            {
                return this._ownerDataView;
            }
            set
            {
                this._ownerDataView = value;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Resolves the column by name through the view's column collection. An unknown name reads
        /// as null.
        /// </summary>
        public object this[string property]
        {
            get
            {
                int index = _ownerDataView.Columns.IndexOf(property);
                if (index == -1) return null;
                return this[index];
            }
            set
            {
                int index = _ownerDataView.Columns.IndexOf(property);
                this[index] = value;
            }
        }

        /// <summary>
        /// Worked case: with the mapper's range starting at model row 5, column 2, the row at view
        /// index 1 reading column 0 uses sheet cell [6, 2]. Finding the row's own index searches
        /// the view list on every access.
        /// </summary>
        public object this[int index]
        {
            get
            { 
                int row = _ownerDataView.Mapper.GetModelRowFromDataViewRow(_ownerDataView.IndexOf(this));
                int column = _ownerDataView.Mapper.GetModelColumnFromDataViewColumn(index);

                object value = _ownerDataView.Columns[index].Formatter.GetCellValue(_ownerDataView.SheetView.Cells[row, column]);

                // Null and DBNull are both treated as missing. The AllowDBNull check runs after
                // the formatter has already produced the value.
                if (value == null || value == DBNull.Value)
                {
                    if ( !_ownerDataView.Columns[index].AllowDBNull)
                        throw new Exception(string.Format(SpreadResources.ResourceStrings2.GetString("RangeDataBinding.DataInModelIsNull"), index.ToString("####")));
                }
                return value;
            }
            set
            {
                // Edits are refused when the view's AllowEdit is false, before anything else is
                // checked.
                if (!_ownerDataView.AllowEdit)
                    throw new System.Data.DataException(SpreadResources.ResourceStrings2.GetString("RangeDataBinding.DataViewNotAllowEditting"));

                if (value == null || value == DBNull.Value)
                {
                    if (!_ownerDataView.Columns[index].AllowDBNull)
                        throw new System.Data.NoNullAllowedException();
                }

                int row = _ownerDataView.Mapper.GetModelRowFromDataViewRow(_ownerDataView.IndexOf(this));
                int column = _ownerDataView.Mapper.GetModelColumnFromDataViewColumn(index);
                // The previous flag is restored so nested writes keep the outer state, also
                // when SetCellValue throws.
                bool save = _ownerDataView.isWritingValue;
                // Marking the view as writing makes it skip the CellChanged event this write
                // causes, so the change is not echoed back as an item update.
                _ownerDataView.isWritingValue = true;
                try
                {
                    _ownerDataView.Columns[index].Formatter.SetCellValue(_ownerDataView.SheetView.Cells[row, column], value);
                }
                finally
                {
                    _ownerDataView.isWritingValue = save;
                }
            }
        }


        #endregion

        #region ICustomTypeDescriptor 成员
        /// <summary>
        /// Most descriptor members return null or empty collections; only the properties matter for
        /// binding.
        /// </summary>
        public AttributeCollection GetAttributes()
        {
            return new AttributeCollection(null);
        }

        public string GetClassName()
        {
            return null;
        }

        public string GetComponentName()
        {
            return null;
        }

        public TypeConverter GetConverter()
        {
            return null;
        }

        public EventDescriptor GetDefaultEvent()
        {
            return null;
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            return null;
        }

        public object GetEditor(Type editorBaseType)
        {
            return null;
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return new EventDescriptorCollection(null);
        }

        public EventDescriptorCollection GetEvents()
        {
            return new EventDescriptorCollection(null);
        }

        /// <summary>
        /// The attribute filter is ignored and every column's descriptor is returned, so binding
        /// sees one property per view column.
        /// </summary>
        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            return _ownerDataView.Columns.DataColumnPropertyDescriptors;
        }

        public PropertyDescriptorCollection GetProperties()
        {
            return ((ICustomTypeDescriptor)this).GetProperties(null);
        }

        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }

        #endregion

        #region IDataErrorInfo 成员
        /// <summary>
        /// Forwards to the data item at this row's position in the view, but only when the sheet's
        /// data model implements IEditableObjectSupport and the item implements IDataErrorInfo.
        /// Otherwise there is no error text.
        /// </summary>
        public string Error
        {
            get 
            {
                if (_ownerDataView.SheetView.Models.Data is IEditableObjectSupport)
                {
                    object item = ((IEditableObjectSupport)(_ownerDataView.SheetView.Models.Data)).GetItem(_ownerDataView.IndexOf(this));
                    if (item is IDataErrorInfo)
                    {
                        return ((IDataErrorInfo)item).Error;
                    }
                }
                return string.Empty; 
            }
        }

        /// <summary>
        /// Per-column error text, looked up the same way as Error.
        /// </summary>
        string IDataErrorInfo.this[string columnName]
        {
            get
            {
                if (_ownerDataView.SheetView.Models.Data is IEditableObjectSupport)
                {
                    object item = ((IEditableObjectSupport)(_ownerDataView.SheetView.Models.Data)).GetItem(_ownerDataView.IndexOf(this));
                    if (item is IDataErrorInfo)
                    {
                        return ((IDataErrorInfo)item)[columnName];
                    }
                }
                return string.Empty;
            }
        }

        #endregion

        #region IEditableObject 成员

        /// <summary>
        /// The edit calls reach the data item only when the sheet's data model implements
        /// IEditableObjectSupport and returns a non-null item; otherwise they do nothing.
        /// </summary>
        public void BeginEdit()
        {
            if (_ownerDataView.SheetView.Models.Data is IEditableObjectSupport)
            {
                IEditableObject editItem = ((IEditableObjectSupport)(_ownerDataView.SheetView.Models.Data)).GetItem(_ownerDataView.IndexOf(this));
                if (editItem != null)
                    editItem.BeginEdit();
            }
        }

        public void CancelEdit()
        {
            if (_ownerDataView.SheetView.Models.Data is IEditableObjectSupport)
            {
                IEditableObject editItem = ((IEditableObjectSupport)(_ownerDataView.SheetView.Models.Data)).GetItem(_ownerDataView.IndexOf(this));
                if (editItem != null)
                    editItem.CancelEdit();
            }
        }

        public void EndEdit()
        {
            if (_ownerDataView.SheetView.Models.Data is IEditableObjectSupport)
            {
                IEditableObject editItem = ((IEditableObjectSupport)(_ownerDataView.SheetView.Models.Data)).GetItem(_ownerDataView.IndexOf(this));
                if (editItem != null)
                    editItem.EndEdit();
            }
        }

        #endregion
        /// <summary>
        /// Lock-free subscription: the handler is combined with the current delegate and published
        /// with CompareExchange, retrying if another thread swapped the field first.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler handler = this._propertyChanged;
                PropertyChangedEventHandler comparand;
                
                do
                {
                    comparand = handler;
                    PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)System.Delegate.Combine(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this._propertyChanged, value2, comparand);
                }
                while (handler != comparand);
            }
            remove
            {
                PropertyChangedEventHandler handler = this._propertyChanged;
                PropertyChangedEventHandler comparand;
                
                do
                {
                    comparand = handler;
                    PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)System.Delegate.Remove(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this._propertyChanged, value2, comparand);
                }
                while (handler != comparand);
            }
        }
        /// <summary>
        /// The owning view calls this with "ItemChanged" after cells of this row change in the
        /// sheet, so bound controls refresh the row.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            if (this._propertyChanged != null)
            {
                this._propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
