/*
 * Exposes the alternating row styles of one sheet area as a fixed-size, read-only IList. The
 * constructor flags pick the area: row header, column header, corner, column footer, or the data
 * area when none is set, and the first flag set wins wherever they are tested. For the data area
 * outside legacy style handling, the count lives in the worksheet's Styles.AlternatingRows;
 * otherwise it is the area style model's AltRowCount. Items are not stored: each index lookup
 * builds a new AlternatingRow from the parent sheet, the index and the area flags, and every
 * member that would add, insert, remove or replace items throws InvalidOperationException.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using FarPoint.Win.Spread.Design;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Designer code generation for this collection goes through AlternatingRowsCodeDomSerializer.
    /// </summary>
    [DesignerSerializer(typeof(AlternatingRowsCodeDomSerializer), typeof(CodeDomSerializer))] 
    public class AlternatingRows : ICollection, IList
    {
        private SheetView _parent;
        private bool _isRowHeader;
        private bool _isColHeader;
        private bool _isCorner;
        private bool _isColFooter;

        internal AlternatingRows(SheetView parent, bool isRowHeader, bool isColumnHeader, bool isCorner, bool isColumnFooter)
        {
            _parent = parent;
            _isRowHeader = isRowHeader;
            _isColHeader = isColumnHeader;
            _isCorner = isCorner;
            _isColFooter = isColumnFooter;
        }

        private bool UseLegacySpan
        {
            // Legacy style handling applies when the sheet has no RalraNo yet, or when its
            // LegacyBehaviors include Style.
            get { return _parent.RalraNo == null || (_parent.RalraNo.LegacyBehaviors & LegacyBehaviors.Style) != 0; }
        }

        private bool UseModelStyle
        {
            // True only for the data area when legacy style handling is off; it decides whether
            // counts come from the worksheet or from the style model.
            get { return !_isRowHeader && !_isColFooter && !_isColHeader && !_isCorner && !UseLegacySpan; }
        }

        private ISheetStyleModel GetAssociatedStyleModel()
        {
            ISheetStyleModel sheetArea;
            // The flags are tested in the same order as in Parent, so the two agree on which area
            // is meant.
            if (_isRowHeader)
            {
                sheetArea = _parent.RowHeaderStyleModel;
            }
            else if (_isColHeader)
            {
                sheetArea = _parent.ColumnHeaderStyleModel;
            }
            else if (_isCorner)
            {
                sheetArea = _parent.SheetCornerStyleModel;
            }
            else if (_isColFooter)
            {
                sheetArea = _parent.ColumnFooterStyleModel;
            }
            else
            {
                sheetArea = _parent.StyleModel;
            }

            return sheetArea;
        }

        public AlternatingRow this[int index]
        {
            get
            {
                ISheetStyleModel sheetArea = GetAssociatedStyleModel();
                // The bound comes from the same source as Count, but a null style model still
                // rejects every index, even when the worksheet holds the count. Example: with a
                // count of 2, indexes 0 and 1 return new wrappers, and 2 throws
                // IndexOutOfRangeException with the index appended to the resource message.
                int cnt = UseModelStyle ? _parent.AsWorksheet().Styles.AlternatingRows.Count : sheetArea == null ? 0 : sheetArea.AltRowCount;

                if (sheetArea != null && 0 <= index && index < cnt)
                {
                    return new AlternatingRow(_parent, index, _isRowHeader, _isColHeader, _isCorner, _isColFooter);
                }

                throw new IndexOutOfRangeException(SpreadResources.Strings.GetString("RalraNo.InvalidIndex5") + index);
            }
        }

        [DefaultValue(2)]
        [FpDescriptionAttribute("AlternatingRows.Count")]
        public int Count
        {
            get 
            {
                if (UseModelStyle)
                {
                    return _parent.AsWorksheet().Styles.AlternatingRows.Count;
                }

                ISheetStyleModel sheetArea = GetAssociatedStyleModel();
                return sheetArea == null ? 0 : sheetArea.AltRowCount;
            }
            set
            {
                if (UseModelStyle)
                {
                    _parent.AsWorksheet().Styles.AlternatingRows.Count = value;
                    return;
                }

                ISheetStyleModel sheetArea = GetAssociatedStyleModel();
                // On the style model path, negative values and a missing model are ignored without
                // error; the worksheet path above passes the value on as given.
                if (sheetArea != null && 0 <= value)
                {
                    sheetArea.AltRowCount = value;
                }
            }
        }

        [Browsable(false)]
        public object Parent       
        { 
            get 
            { 
                if(_isRowHeader)
                {
                    return _parent.RowHeader;
                }
                else if (_isColHeader)
                {
                    return _parent.ColumnHeader;
                }
                else if (_isCorner)
                {
                    return _parent.SheetCorner;
                }
                else if (_isColFooter)
                {
                    return _parent.ColumnFooter;
                }
                return _parent; 
            } 
        }

        int ICollection.Count
        { 
            get
            {
                return (this.Count);
            }
        }

        bool ICollection.IsSynchronized
        {
            get
            {
                return false;
            }
        }

        object ICollection.SyncRoot
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Writes each wrapper at the array position equal to its index in this collection.
        /// </summary>
        void ICollection.CopyTo(Array array, int index)
        {
            int i;
            int cnt = this.Count;
            for (i = 0; i < cnt; i++)
            {
                array.SetValue(this[i], i);
            }
        }

        /// <summary>
        /// Reported as fixed-size and read-only because every member that would change the items
        /// throws.
        /// </summary>
        bool IList.IsFixedSize
        {
            get
            {
                return true;
            }
        }

        bool IList.IsReadOnly
        {
            get
            {
                return true;
            }
        }

        int IList.Add(object value)
        {
            throw new InvalidOperationException();
        }

		[EditorBrowsable(EditorBrowsableState.Never)]
        public virtual void AddRange(ICollection c)
        {
            throw new InvalidOperationException();
        }

		[EditorBrowsable(EditorBrowsableState.Never)]
       	public virtual void Clear()
		{
			throw new InvalidOperationException();
		}

        /// <summary>
        /// Contains and IndexOf build a fresh wrapper for each index and rely on
        /// AlternatingRow.Equals, so a match depends on that equality and not on object identity.
        /// </summary>
        bool IList.Contains(object value)
        {
            int i;
            int cnt = this.Count;
            for(i = 0; i < cnt; i++)
            {
                AlternatingRow item = this[i];
                if (item.Equals(value))
                {
                    return true;
                }
            }

            return false;
        }

        int IList.IndexOf(object value)
        {
            int i;
            int cnt = this.Count;
            for(i = 0; i < cnt; i++)
            {
                AlternatingRow item = this[i];
                if (item.Equals(value))
                {
                    return i;
                }
            }

            return -1;
        }

        void IList.Insert(int index, object value)
        {
            throw new InvalidOperationException();
        }

        void IList.Remove(object value)
        {
            throw new InvalidOperationException();
        }

        void IList.RemoveAt(int index)
        {
            throw new InvalidOperationException();
        }

        object IList.this[int index]
        {
            get
            {
                return this[index];
            }
            set
            {
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// The enumerator walks an array filled when enumeration starts, so later changes to Count
        /// do not affect a loop already running.
        /// </summary>
        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            int i;
            int cnt = this.Count;
            AlternatingRow[] array = new AlternatingRow[cnt];
            for (i = 0; i < cnt; i++)
            {
                array[i] = this[i];
            }
            return array.GetEnumerator();
        }

        public AlternatingRow Get(int index)
        {
            ISheetStyleModel sheetArea = GetAssociatedStyleModel();
            // Unlike the indexer, the bound here is always the style model's AltRowCount, even for
            // the data area where Count reads the worksheet.
            if (sheetArea != null && 0 <= index && index < sheetArea.AltRowCount)
            {
                return new AlternatingRow(_parent, index, _isRowHeader, _isColHeader, _isCorner, _isColFooter);
            }

            throw new IndexOutOfRangeException(SpreadResources.Strings.GetString("RalraNo.InvalidIndex5") + index);
        }
    }
}
