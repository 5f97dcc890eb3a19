/*
 * Keeps, for one table column, two CellCalc anchors, one for the header row and one for the total
 * row, on which cells, rows, columns and links register as dependents. Every method picks one
 * anchor by its isHeader flag and forwards the call, so adding, removing, invalidating and
 * re-registering dependents act on that anchor alone. The two copy methods pass dependents between
 * an anchor and an outside CellCalc through TransferDependentsTo, in opposite directions.
 */
using System.Collections.Generic;

namespace FarPoint.Win.Spread.Model
{
    internal class TableColumnCalc
    {
        ITableDataColumn _columnData;
        private global::CellCalc HeaderCellCal;
        private global::CellCalc TotalCellCal;

        /// <summary>
        /// Here the given cellCalc is the source and the chosen anchor is the target, the reverse
        /// of CopyListenerToCellCalc.
        /// </summary>
        public void AddListenerFromCellCalc(global::CellCalc cellCalc, bool isHeader)
        {
            global::CellCalc calc = isHeader ? HeaderCellCal : TotalCellCal;
            this.CopyListeners(cellCalc, calc);
        }
        /// <summary>
        /// The anchor is the source and fromCellCal is the target, despite its name; when the
        /// anchor has no dependents nothing is transferred.
        /// </summary>
        public void CopyListenerToCellCalc(global::CellCalc fromCellCal, bool isHeader)
        {
            global::CellCalc calc = isHeader ? HeaderCellCal : TotalCellCal;
            if (calc.HasDependents)
            {
                this.CopyListeners(calc, fromCellCal);
            }
        }
        /// <summary>
        /// The single place that fixes the direction: from the first argument to the second.
        /// </summary>
        private void CopyListeners(global::CellCalc fromCellCal, global::CellCalc toCellCalc)
        {
            fromCellCal.TransferDependentsTo(toCellCalc);
        }

        public TableColumnCalc(ITableDataColumn columnData)
        {
            this._columnData = columnData;
            // Both anchors are built here and never reassigned, so the isHeader choice in each
            // method below always yields an object.
            this.HeaderCellCal = new global::CellCalc(null, -1, -1);
            this.TotalCellCal = new global::CellCalc(null, -1, -1);
        }

        /// <summary>
        /// ignoreValues goes unchanged to the anchor, so its effect is decided by CellCalc.
        /// </summary>
        internal void AddCellListener(global::CellCalc cell,bool isHeaderCell, bool ignoreValues)
        {
            global::CellCalc cal = isHeaderCell ? HeaderCellCal : TotalCellCal;
            if (cal != null)
            {
                cal.AddDependentCell(cell, ignoreValues);
            }
        }

        internal void AddRowListener(global::RowCalc row, bool isHeaderCell, bool ignoreValues)
        {
            global::CellCalc cal = isHeaderCell ? HeaderCellCal : TotalCellCal;
            if (cal != null)
            {
                cal.AddDependentRow(row, ignoreValues);
            }
        }

        internal void AddColumnListener(global::ColumnCalc column,bool isHeaderCell, bool ignoreValues)
        {
            global::CellCalc cal = isHeaderCell ? HeaderCellCal : TotalCellCal;
            if (cal != null)
            {
                cal.AddDependentColumn(column, ignoreValues);
            }
        }

        /// <summary>
        /// TableDataCalc calls this only for a hidden header or total row; the anchor invalidates
        /// whatever depends on it.
        /// </summary>
        internal void AddListenersToDirty(bool isHeaderCell)
        {
            global::CellCalc cal = isHeaderCell ? HeaderCellCal : TotalCellCal;
            if (cal != null)
            {
                cal.InvalidateDependents();
            }
        }

        /// <summary>
        /// Counterpart of AddListenersToDirty, called under the same hidden-row condition, which
        /// has the anchor register its dependents again.
        /// </summary>
        internal void AddListenersToAdjust(bool isHeaderCell)
        {
            global::CellCalc cal = isHeaderCell ? HeaderCellCal : TotalCellCal;
            if (cal != null)
            {
                cal.RegisterDependents();
            }
        }

        internal void AddObjectListener(global::CalcLink objCalc, bool isHeaderCell, bool ignoreValues)
        {
            global::CellCalc cal = isHeaderCell ? HeaderCellCal : TotalCellCal;
            if (cal != null)
            {
                cal.AddDirtyLink(objCalc, ignoreValues);
            }
        }

        /// <summary>
        /// Removal uses the same anchor choice as the Add methods but takes no ignoreValues flag.
        /// </summary>
        internal void RemoveColumnListener(global::ColumnCalc column, bool isHeaderCell)
        {
            global::CellCalc cal = isHeaderCell ? HeaderCellCal : TotalCellCal;
            if (cal != null)
            {
                cal.RemoveDependentColumn(column);
            }
        }

        internal void RemoveCellListener(global::CellCalc cell, bool isHeaderCell)
        {
            global::CellCalc cal = isHeaderCell ? HeaderCellCal : TotalCellCal;
            if (cal != null)
            {
                cal.RemoveDependentCell(cell);
            }
        }
        internal void RemoveObjectListener(global::CalcLink objCalc, bool isHeaderCell)
        {
            global::CellCalc cal = isHeaderCell ? HeaderCellCal : TotalCellCal;
            if (cal != null)
            {
                cal.RemoveDirtyLink(objCalc);
            }
        }
        internal void RemoveRowListener(global::RowCalc row, bool isHeaderCell)
        {
            global::CellCalc cal = isHeaderCell ? HeaderCellCal : TotalCellCal;
            if (cal != null)
            {
                cal.RemoveDependentRow(row);
            }
        }

        /// <summary>
        /// The header anchor reports first, then the total anchor, both into the same infoDict; the
        /// four flags choose which kinds of dependents are collected.
        /// </summary>
        public void AddListenersToDependentInfos(Dictionary<string, FormulaDependentInfos> infoDict, bool getCells, bool getRows, bool getColumns, bool getObjects)
        {
            if (HeaderCellCal != null)
            {
                HeaderCellCal.CollectDependentInfos(infoDict, getCells, getRows, getColumns, getObjects);
            }
            if (TotalCellCal != null)
            {
                TotalCellCal.CollectDependentInfos(infoDict, getCells, getRows, getColumns, getObjects);
            }
        }
    }
}
