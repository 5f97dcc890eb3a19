/*
 * Exposes the alternating row styles of one sheet area as a read-only list. The area is the data
 * area or one of row header, column header, corner or column footer, chosen by flags at
 * construction. Count and the indexer pick their backing store on every call. They use worksheet
 * styles for the data area when legacy style is off, and that area's style model otherwise. Items
 * are new AlternatingRow objects built on each access, so nothing is cached. Every IList mutator
 * throws InvalidOperationException, so the number of alternating rows changes only through the
 * Count setter.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;

namespace FarPoint.Win.Spread
{
    [DesignerSerializer("GrapeCity.Win.Spread.Design.Surface.Core.AlternatingRowsCodeDomSerializer, GrapeCity.Win.Spread.Design.Surface.Core, version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    public class AlternatingRows : ICollection, IList
    {

        // Fields
        private SheetView _sheetView;
        /// <summary>
        /// The area flags are tested in the order row header, column header, corner, footer by
        /// GetStyleModel and Parent, so the first set flag wins; all false means the data area.
        /// </summary>
        private bool _isRowHeader;
        private bool _isColumnHeader;
        private bool _isCornerHeader;
        private bool _isColumnFooter;

        // Methods
        internal AlternatingRows(SheetView sheetView, bool isRowHeader, bool isColumnHeader, bool isCornerHeader, bool isColumnFooter)
        {
            this._sheetView = sheetView;
            this._isRowHeader = isRowHeader;
            this._isColumnHeader = isColumnHeader;
            this._isCornerHeader = isCornerHeader;
            this._isColumnFooter = isColumnFooter;
        }

        private bool IsLegacyStyle
        {
            get
            {
                // Legacy style applies when the sheet view has no RalraNo object, or when its
                // LegacyBehaviors include the Style flag.
                return (_sheetView.RalraNo == null || (_sheetView.RalraNo.LegacyBehaviors & LegacyBehaviors.Style) != 0);
            }
        }

        private bool UseWorksheetStyles
        {
            get
            {
                // True only for the data area with legacy style off; every header and footer area
                // always reads its own style model.
                return !(_isRowHeader || _isColumnFooter || _isColumnHeader || _isCornerHeader || IsLegacyStyle);
            }
        }

        private Model.ISheetStyleModel GetStyleModel()
        {
            Model.ISheetStyleModel result;
            // Each flag maps to the matching style model of the sheet view, and the fallback is
            // the sheet's main StyleModel.
            if (_isRowHeader)
            {
                result = _sheetView.RowHeaderStyleModel;
            }
            else if (_isColumnHeader)
            {
                result = _sheetView.ColumnHeaderStyleModel;
            }
            else if (_isCornerHeader)
            {
                result = _sheetView.SheetCornerStyleModel;
            }
            else if (_isColumnFooter)
            {
                result = _sheetView.ColumnFooterStyleModel;
            }
            else
            {
                result = _sheetView.StyleModel;
            }
            return result;
        }

        // Properties
        public AlternatingRow this[int index]
        {
            get
            {
                AlternatingRow result;
                Model.ISheetStyleModel a = GetStyleModel();
                // The bound is Count, but a null style model still throws below even when
                // worksheet styles report rows.
                if ((a != null) && ((0 <= index) && (index < Count)))
                {
                    // A new wrapper is built on every read, so two reads of the same index give
                    // two distinct objects; Contains and IndexOf therefore match through
                    // AlternatingRow.Equals.
                    result = new AlternatingRow(_sheetView, index, _isRowHeader, _isColumnHeader, _isCornerHeader, _isColumnFooter);
                }
                else
                {
                    // The message is the resource text with the failing index appended.
                    throw new IndexOutOfRangeException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex5") + index.ToString());
                }
                return result;
            }
        }



        [FpDescription("AlternatingRows.Count")]
        [DefaultValue(2)]
        public int Count
        {
            get
            {
                // In worksheet mode the count comes from the worksheet's own style collection, not
                // from any style model.
                if (UseWorksheetStyles)
                {
                    return _sheetView.AsWorksheet().Styles.AlternatingRows.Count;
                }
                Model.ISheetStyleModel a = GetStyleModel();
                if (a != null)
                {
                    return a.AltRowCount;
                }
                // With no style model the count is 0, so enumeration, CopyTo, Contains and IndexOf
                // all see an empty list.
                return 0;
            }
            set
            {
                if (UseWorksheetStyles)
                {
                    // In worksheet mode the value is passed on unchecked, while the path below
                    // ignores negative values.
                    _sheetView.AsWorksheet().Styles.AlternatingRows.Count = value;
                    return;
                }
                Model.ISheetStyleModel a = GetStyleModel();
                // A negative value or a missing model is dropped silently; for example, Count = -1
                // on a header leaves AltRowCount unchanged.
                if ((a != null) && (0 <= value))
                {
                    a.AltRowCount = value;
                }
            }
        }

        [Browsable(false)]
        public Object Parent
        {
            get
            {
                object objA;
                if (_isRowHeader)
                {
                    objA = _sheetView.RowHeader;
                }
                else if (_isColumnHeader)
                {
                    objA = _sheetView.ColumnHeader;
                }
                else if (_isCornerHeader)
                {
                    objA = _sheetView.SheetCorner;
                }
                else if (_isColumnFooter)
                {
                    objA = _sheetView.ColumnFooter;
                }
                else
                {
                    // For the data area the parent is the SheetView itself.
                    objA = _sheetView;
                }
                return objA;
            }
        }


        // Interfaces implementation
        int ICollection.Count
        {
            get
            {
                return Count;
            }
        }

        bool ICollection.IsSynchronized
        {
            get
            {
                return false;
            }
        }

        Object ICollection.SyncRoot
        {
            get
            {
                return this;
            }
        }

        void ICollection.CopyTo(Array array, int index)
        {
            // Writes Count items starting at the given array index, building each item through the
            // indexer.
            for (int i = 0, c = Count; i < c; i++)
                array.SetValue(this[i], index + i);
        }

        bool IList.IsFixedSize
        {
            get
            {
                // Fixed size and read-only are reported because every add, insert, remove and set
                // path throws.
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

        int IList.Add(Object value)
        {
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Hidden from the editor and always throws, like the IList mutators.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual void AddRange(ICollection value)
        {
            throw new InvalidOperationException();
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual void Clear()
        {
            throw new InvalidOperationException();
        }

        bool IList.Contains(Object info)
        {
            // A linear scan that builds one item per step and stops at the first Equals match.
            for (int i = 0, c = Count; i < c; i++)
            {
                AlternatingRow obj = this[i];
                if (obj.Equals(info))
                    return true;
            }
            return false;
        }

        int IList.IndexOf(Object info)
        {
            for (int i = 0, c = Count; i < c; i++)
            {
                AlternatingRow obj = this[i];
                if (obj.Equals(info))
                    return i;
            }
            return -1;
        }

        void IList.Insert(int index, Object value)
        {
            throw new InvalidOperationException();
        }

        void IList.Remove(Object info)
        {
            throw new InvalidOperationException();
        }

        void IList.RemoveAt(int index)
        {
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Reads go through the typed indexer with its bound checks, and writes always throw.
        /// </summary>
        Object IList.this[int index]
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

        // Enumeration implementation
        IEnumerator IEnumerable.GetEnumerator()
        {
            // Takes a snapshot of Count items when the enumerator is requested, so a later change
            // to Count does not affect an enumeration already in progress.
            int c = Count;
            AlternatingRow[] infos = new AlternatingRow[c];
            for (int i = 0; i < c; i++)
                infos[i] = this[i];
            return infos.GetEnumerator();

        }

        // METHODS
        public AlternatingRow Get(int index)
        {
            // Same bound and exception as the indexer, so the bound follows the worksheet styles
            // when they are in use.
            return this[index];
        }
    }
}
