/*
 * Maps a sheet's displayed row and column positions to and from positions in its data model,
 * builds header auto text, and keeps the sheet's axes, viewports and shapes in step when its data,
 * header, footer or corner models report changes. The forward maps RowIndexes and ColumnIndexes
 * and the reverse maps RowViewIndexes and ColumnViewIndexes are shared by the Find and Exchange
 * methods, which read an unpopulated map or a null entry as a position mapping to itself.
 * OnDataModelChanged routes each change by its sender and event type, resizes the axes to the
 * model's counts, clamps viewport top rows and left columns, and then raises the sheet's own
 * notifications. A group of Internal properties returns fixed values in place of several settings
 * while the owning RalraNo reports designer mode.
 */
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Drawing.Design;
using System.Drawing.Printing;
using System.Globalization;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Linq;
using System.Text;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.Drawing;

namespace FarPoint.Win.Spread
{
    public partial class SheetView : Component, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation, ISerializePresentation2, ISerializable, IDeserializationCallback, ISupportInitialize, IFilterSupport, ISerializeDrawing, ICloneable, IRangeGroupSupport, IDisposable, ISerializeSupport3, ISerializeStyles2, IImportState, ICustomTypeDescriptor

    {
        #region Properties
        /// <summary>
        /// Getter and setter use ColumnHeaderAutoText2, the same field GetColumnAutoText reads. The
        /// setter acts only when the value changes. It rejects any value other than Blank, Letters
        /// or Numbers with InvalidEnumArgumentException before storing anything. It then fires the
        /// property-changed notification and records the value through UpdatePropArray, in that
        /// order.
        /// </summary>
        [FpDescription("SheetView.ColumnHeaderAutoText")]
        [Category("Appearance")]
        [DefaultValue(HeaderAutoText.Letters)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public HeaderAutoText ColumnHeaderAutoText
        {
            get { return ColumnHeaderAutoText2; }
            set
            {
                if (this.ColumnHeaderAutoText2 != value)
                {
                    switch (value)
                    {
                        case HeaderAutoText.Blank:
                        case HeaderAutoText.Letters:
                        case HeaderAutoText.Numbers:
                            break;
                        default:
                            throw new InvalidEnumArgumentException("value", (int)value, typeof(HeaderAutoText));
                    }
                    ColumnHeaderAutoText2 = value;
                    this.FirePropertyChanged("ColumnHeaderAutoText");
                    this.UpdatePropArray("ColumnHeaderAutoText", ColumnHeaderAutoText);
                }
            }
        }
        #endregion
        /// <summary>
        /// Converts a one-based number to base-26 letters with no zero digit, so 1 is "A", 26 is
        /// "Z" and 27 is "AA". Zero or a negative number gives an empty string. The header methods
        /// call it with the header index plus a starting number.
        /// </summary>
        internal String ToColumnLetters(int iNumber)
        {
            //convert from int to string
            StringBuilder result = new StringBuilder();

            // Subtracting one before each remainder and division is what removes the zero digit.
            // Trace for 28: 27 % 26 = 1 appends 'B' and leaves 27 / 26 = 1; then 0 % 26 = 0
            // appends 'A' and leaves 0, giving "BA" before reversal. For 26: 25 % 26 appends 'Z'
            // and 25 / 26 = 0 ends the loop, so no extra "A" is carried.
            while (iNumber > 0)
            {
                result.Append((char)('A' + (iNumber - 1) % 26));
                iNumber = (iNumber - 1) / 26;
            }

            //revert

            for (int i = 0; i < result.Length / 2; i++)
            {
                // Digits were appended least significant first, so swapping from both ends
                // reverses them in place, turning "BA" into "AB". The loop runs to half the
                // length, so a one-letter result is left untouched.
                char ch = result[i];
                result[i] = result[result.Length - i - 1];
                result[result.Length - i - 1] = ch;
            }

            return result.ToString();
        }

        /// <summary>
        /// Inverse of the letter conversion, but zero-based: "A" gives 0 and "AB" gives 27, one
        /// less than the number ToColumnLetters takes for the same letters. Input is upper-cased
        /// with the invariant culture, so lower-case letters give the same result. Null is treated
        /// as an empty string and yields -1.
        /// </summary>
        private int ToColumnIndex(string sPlace)
        {
            int iRtn = 0;
            string N26RADIX1 = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
            string s = (sPlace != null) ? sPlace.ToUpper(System.Globalization.CultureInfo.InvariantCulture) : "";

            iRtn = 0;


            // Scans right to left and weights each letter's value (A = 1 through Z = 26) by 26
            // raised to its distance from the right end. For "AB", 'B' adds 2 * 1 and 'A' adds 1 *
            // 26, a sum of 28. A character outside A to Z has IndexOf -1 and so adds nothing.
            for (int i = s.Length - 1; i >= 0; i--)
            {
                iRtn += (N26RADIX1.IndexOf(s[i]) + 1) * (int)Math.Pow(26, s.Length - 1 - i);
            }

            // The sum is one-based, so it is decremented to give a zero-based column index.
            iRtn--;

            return iRtn;
        }

        /// <summary>
        /// Retrieves the row auto text for the specified row.
        /// </summary>
        /// <param name="row">The row index.</param>
        /// <returns>Text that represents the row.</returns>
        public string GetRowAutoText(int row)
        {
            // In a sheet that can add new rows, an unbound row shows "*" whatever the header mode,
            // except the row at AutoAddNewRowIndex. The view row is converted to its model row
            // first, because the bound test is made on the data model.
            if (this.CanAddNew && !((IUnboundRowSupport)this.dataModel).IsRowBound(this.GetModelRowFromViewRow(row)) && row != AutoAddNewRowIndex)
            {
                return "*";
            }
            // Header text is offset by StartingRowNumber. With StartingRowNumber 1, view row 0
            // reads "1" in Numbers mode and "A" in Letters mode, since ToColumnLetters treats 1 as
            // "A". Blank mode yields an empty string.
            if (RowHeaderAutoText2 == HeaderAutoText.Numbers)
            {
                return (row + this.StartingRowNumber).ToString();
            }
            if (RowHeaderAutoText2 == HeaderAutoText.Letters)
            {
                return this.ToColumnLetters(row + this.StartingRowNumber);
            }
            return string.Empty;
        }

        /// <summary>
        /// Retrieves the column auto text for the specified column.
        /// </summary>
        /// <param name="column">The column index.</param>
        /// <returns>Text that represents the column.</returns>
        public string GetColumnAutoText(int column)
        {
            // Same scheme as the row text, driven by ColumnHeaderAutoText2 and
            // StartingColumnNumber, and without the "*" rule for new rows. With
            // StartingColumnNumber 1, column 25 reads "26" or "Z" and column 26 reads "27" or
            // "AA".
            if (this.ColumnHeaderAutoText2 == HeaderAutoText.Numbers)
            {
                return (column + this.StartingColumnNumber).ToString();
            }
            if (this.ColumnHeaderAutoText2 == HeaderAutoText.Letters)
            {
                return this.ToColumnLetters(column + this.StartingColumnNumber);
            }
            return string.Empty;
        }
        internal bool RestrictColumnsInternal
        {
            get
            {
                // DesignerBehaviors is a flag set, so only the DesignMode bit is tested here. With
                // no owning RalraNo, the runtime value is used.
                if (RalraNo != null && (RalraNo.DesignerBehaviors & DesignerBehaviors.DesignMode) != 0)
                    return false;
                return RestrictCols;
            }
        }

        /// <summary>
        /// Returns false under the designer, like RestrictColumnsInternal, and otherwise
        /// RestrictRows2.
        /// </summary>
        internal bool RestrictRowsInternal
        {
            get
            {
                if (RalraNo != null && (RalraNo.DesignerBehaviors & DesignerBehaviors.DesignMode) != 0)
                    return false;
                return RestrictRows2;
            }
        }
        /// <summary>
        /// In designer mode add-new is reported as off, which also keeps OnDataModelChanged from
        /// adding an unbound new row after a model update.
        /// </summary>
        internal bool DataAllowAddNewInternal
        {
            get
            {
                if (RalraNo != null && (RalraNo.DesignerBehaviors & DesignerBehaviors.DesignMode) != 0)
                    return false;
                return this.DataAllowAddNew;
            }
        }

        /// <summary>
        /// Under the designer the selection policy is fixed at MultiRange; otherwise it comes from
        /// the selection model.
        /// </summary>
        internal FarPoint.Win.Spread.Model.SelectionPolicy SelectionPolicyInternal
        {
            get
            {
                if (RalraNo != null && (RalraNo.DesignerBehaviors & DesignerBehaviors.DesignMode) != 0)
                    return FarPoint.Win.Spread.Model.SelectionPolicy.MultiRange;
                return selectionModel.SelectionPolicy;
            }
        }

        /// <summary>
        /// Under the designer selection works cell by cell; otherwise the sheet's SelectionUnit
        /// applies.
        /// </summary>
        internal FarPoint.Win.Spread.Model.SelectionUnit SelectionUnitInternal
        {
            get
            {
                if (RalraNo != null && (RalraNo.DesignerBehaviors & DesignerBehaviors.DesignMode) != 0)
                    return FarPoint.Win.Spread.Model.SelectionUnit.Cell;
                return SelectionUnit;
            }
        }

        /// <summary>
        /// Under the designer the sheet behaves in Normal operation mode whatever OperationMode is
        /// set to.
        /// </summary>
        internal OperationMode OperationModeInternal
        {
            get
            {
                if (RalraNo != null && (RalraNo.DesignerBehaviors & DesignerBehaviors.DesignMode) != 0)
                    return OperationMode.Normal;
                return OperationMode;
            }
        }

        /// <summary>
        /// In designer mode both header Internal properties report the headers as shown, whatever
        /// RowHeaderVisible and ColumnHeaderVisible return.
        /// </summary>
        internal bool RowHeaderVisibleInternal
        {
            get
            {
                if (RalraNo != null && (RalraNo.DesignerBehaviors & DesignerBehaviors.DesignMode) != 0) return true;
                return this.RowHeaderVisible;
            }
        }

        internal bool ColumnHeaderVisibleInternal
        {
            get
            {
                if (RalraNo != null && (RalraNo.DesignerBehaviors & DesignerBehaviors.DesignMode) != 0) return true;
                return this.ColumnHeaderVisible;
            }
        }

        #region Public Properties

        /// <summary>
        /// Gets or sets whether the column header is displayed.
        /// </summary>
        /// <value>Returns/Sets true if the column header is displayed; otherwise, the column header is not displayed.</value>
        [Category("Layout"), DefaultValue(true)]
        [FpDescription("SheetView.ColumnHeaderVisible")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ColumnHeaderVisible
        {
            // Reads the worksheet's ColumnHeader. A missing header reads as hidden, and only
            // SheetVisibility.Visible counts as shown.
            get
            {
                var  ret = ((GrapeCity.Spreadsheet.Worksheet)worksheet).ColumnHeader;
                return ret != null && ret.Visible == GrapeCity.Spreadsheet.SheetVisibility.Visible;
            }
            // Writes through ColumnHeaderInternal, not the ColumnHeader member the getter reads,
            // and does nothing when the value is unchanged. UpdatePropArray receives the getter's
            // value read after the write, so it records what the sheet now reports.
            set
            {
                var ret = (IColumnHeader)worksheet.ColumnHeaderInternal;
                if (ret.Visible != value)
                {
                    ret.Visible = value;
                    this.FirePropertyChanged("ColumnHeaderVisible");
                    this.UpdatePropArray("ColumnHeaderVisible", ColumnHeaderVisible);
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the column footer is displayed.
        /// </summary>
        /// <value>Returns/Sets true if the column footer is displayed; otherwise, the column footer is not displayed.</value>
        [Category("Layout"), DefaultValue(false)]
        [FpDescription("SheetView.ColumnFooterVisible")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ColumnFooterVisible
        {
            // Same pattern as the column header: a missing footer or any visibility other than
            // SheetVisibility.Visible reads as false.
            get
            {
                var ret = ((GrapeCity.Spreadsheet.Worksheet)worksheet).ColumnFooter;
                return ret != null && ret.Visible == GrapeCity.Spreadsheet.SheetVisibility.Visible;
            }
            // The write goes through ColumnFooterInternal, and the notification and
            // UpdatePropArray run only on a real change.
            set { 
                var ret = (IColumnFooter)worksheet.ColumnFooterInternal;
                if (ret.Visible != value)
                {
                    ret.Visible = value;
                    this.FirePropertyChanged("ColumnFooterVisible");
                    this.UpdatePropArray("ColumnFooterVisible", ColumnFooterVisible);
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the row header is displayed in the sheet.
        /// </summary>
        /// <value>Value that determines whether the row header is displayed in the sheet.</value>
        [Category("Layout"), DefaultValue(true)]
        [FpDescription("SheetView.RowHeaderVisible")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool RowHeaderVisible
        {
            // A missing row header, or one not set to SheetVisibility.Visible, reads as hidden.
            get
            {
                var ret = ((GrapeCity.Spreadsheet.Worksheet)worksheet).RowHeader;
                return ret != null && ret.Visible == GrapeCity.Spreadsheet.SheetVisibility.Visible;
            }
            // The write goes through RowHeaderInternal; the recorded value is re-read from the
            // getter after the change.
            set
            {
                var ret = (IRowHeader)worksheet.RowHeaderInternal;
                if (ret.Visible != value)
                {
                    ret.Visible = value;
                    this.FirePropertyChanged("RowHeaderVisible");
                    this.UpdatePropArray("RowHeaderVisible", RowHeaderVisible);
                }
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal bool DesignMode
        {
            get
            {
                // This is true only when the component is sited and the site reports design mode.
                // It is separate from the RalraNo DesignerBehaviors check used by the Internal
                // properties.
                return (Site != null && Site.DesignMode);
            }
        }

        #endregion

        #region Hierarchical Relationships
        /// <summary>
        /// 行インデックスをモデルインデックスから表示インデックスに変換します。
        /// </summary>
        /// <param name="modelrow">モデル行インデックス</param>
        /// <returns>表示行インデックス</returns>
        public virtual int GetViewRowFromModelRow(int modelrow)
        {
            // Passes true, so the model row must also lie below the data model's RowCount;
            // otherwise -1 is returned.
            return FindViewRow(modelrow, true);
        }

        /// <summary>
        /// Looks up the view row for a model row in RowViewIndexes. With success false, an index at
        /// or past the populated end maps to itself and only a negative index gives -1. With
        /// success true, an index outside 0 to dataModel.RowCount - 1 gives -1. Inside the range,
        /// an unpopulated map or a null entry means no remapping. Example: with 10 model rows and
        /// RowViewIndexes[3] = 7, model row 3 gives 7, model row 4 with no entry gives 4, and model
        /// row 10 gives -1.
        /// </summary>
        private int FindViewRow(int modelrow, bool success)
        {
            if (!success && modelrow >= RowViewIndexes.PopulatedEnd) return modelrow;
            if (0 <= modelrow && (!success || (success && modelrow < dataModel.RowCount)))
            {
                if (RowViewIndexes.PopulatedEnd == 0) return modelrow;
                var obj = RowViewIndexes[modelrow];
                if (obj == null) return modelrow;
                return (int)obj;
            }
            return -1;
        }

        /// <summary>
        /// 列インデックスをモデルインデックスから表示インデックスに変換します。
        /// </summary>
        /// <param name="modelcolumn">モデル列インデックス</param>
        /// <returns>表示列インデックス</returns>
        public virtual int GetViewColumnFromModelColumn(int modelcolumn)
        {
            // Passes true, so the column must lie below the data model's ColumnCount.
            return FindViewColumn(modelcolumn, true);
        }

        /// <summary>
        /// Column counterpart of FindViewRow over ColumnViewIndexes, bounded by
        /// dataModel.ColumnCount.
        /// </summary>
        private int FindViewColumn(int modelcolumn, bool success)
        {
            if (!success && modelcolumn >= ColumnViewIndexes.PopulatedEnd) return modelcolumn;
            if (0 <= modelcolumn && (!success || (success && modelcolumn < dataModel.ColumnCount)))
            {
                if (ColumnViewIndexes.PopulatedEnd == 0) return modelcolumn;
                var obj = ColumnViewIndexes[modelcolumn];
                if (obj == null) return modelcolumn;
                return (int)obj;
            }
            return -1;
        }

        /// <summary>
        /// Gets the internal row index of the external row.
        /// </summary>
        /// <param name="row">The external (viewable, displayed) row index.</param>
        /// <returns>The internal (model) row index associated with the
        /// external (viewable, displayed) row index.</returns>
        /// <example>
        /// <code language="cs">Model.Rows[2].Sorted=true;
        /// int viewableRow=intput.Sheets[0].GetModelRowFromViewRow(2);
        /// // viewableRow==2
        /// </code>
        /// <code language="vb">Model.Rows(2).Sorted=true
        /// Dim viewableRow As System.Integer = input.Sheets(0).GetModelRowFromViewRow(2)
        /// ' viewableRow=2
        /// </code>
        /// <code language="cs">sheet.Rows[2].Sorted=true;
        /// int viewableRow=sheet.GetModelRowFromViewRow(2);
        /// // viewableRow==2
        /// sheet.SetModelRowForViewRow(0,1);
        /// viewableRow=sheet.GetModelRowFromViewRow(0);
        /// // viewableRow==1
        /// sheet.SetModelRowForViewRow(0,0);
        /// // reset sheet
        /// </code>
        /// <code language="vb">sheet.Rows(2).Sorted=true
        /// Dim viewableRow As System.Integer = sheet.GetModelRowFromViewRow(2)
        /// ' viewableRow=2
        /// sheet.SetModelRowForViewRow(0,1);
        /// viewableRow=sheet.GetModelRowFromViewRow(0);
        /// ' viewableRow=1
        /// sheet.SetModelRowForViewRow(0,0);
        /// ' reset sheet
        /// </code>
        /// </example>
        public virtual int GetModelRowFromViewRow(int row)
        {
            // Passes true, so a view row at or past the data model's RowCount, or below 0, gives
            // -1.
            return FindModelRow(row, true);
        }

        /// <summary>
        /// Forward lookup in RowIndexes, with the same range rules as FindViewRow. After
        /// SetModelRowForViewRow(0, 1) stores RowIndexes[0] = 1, view row 0 gives model row 1,
        /// while view row 2, with no entry, still gives 2.
        /// </summary>
        private int FindModelRow(int row, bool success)
        {
            if (!success && row >= RowIndexes.PopulatedEnd) return row;
            if (0 <= row && (!success || (success && row < dataModel.RowCount)))
            {
                if (RowIndexes.PopulatedEnd == 0) return row;
                var obj = RowIndexes[row];
                if (obj == null) return row;
                return (int)obj;
            }
            return -1;
        }

        /// <summary>
        /// Sets the external row index of the internal row. Causes the internal and external row indices to be swapped.
        /// </summary>
        /// <param name="viewRow">The external (viewable, displayed) row index.</param>
        /// <param name="modelRow">The internal (model) row index.</param>
        /// <returns>If viewRow==-1 and modelRow!=-1 then -1;
        /// otherwise the old row index.
        /// </returns>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// Thrown if viewRow or modelRow is outside the object.
        /// </exception>
        /// <exception cref="System.ArgumentException">The viewRow and modelRow parameters are mutually exclusive.</exception>
        public virtual int SetModelRowForViewRow(int viewRow, int modelRow)
        {
            // Both indexes are checked against the view RowCount and may also be -1. The exception
            // message appends the highest valid index, Rows - 1.
            int Rows = RowCount;
            if (viewRow < -1 || viewRow >= Rows)
                throw new ArgumentOutOfRangeException("viewRow", viewRow, SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnRowIndex") + (Rows - 1));
            if (modelRow < -1 || modelRow >= Rows)
                throw new ArgumentOutOfRangeException("modelRow", modelRow, SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnRowIndex") + (Rows - 1));
            // viewRow -1 selects a bulk operation. With modelRow also -1, the forward and reverse
            // maps are cleared together, so neither direction keeps any remapping.
            if (viewRow == -1)
            {
                if (modelRow == -1)
                {
                    RowIndexes.Clear();
                    RowViewIndexes.Clear();
                }
                else
                {

                    // With a real modelRow, each view row in turn is pointed at that one model
                    // row. Trace for 3 rows and modelRow 1: i = 0 stores RowIndexes[0] = 1; i = 1
                    // matches modelRow and nulls RowIndexes[1] and RowViewIndexes[1]; i = 2 stores
                    // RowIndexes[2] = 1 and RowViewIndexes[1] = 2.
                    for (int i = 0; i < Rows; i++)
                    {
                        ExchangeModelRow(i, modelRow);
                    }
                }
                // Both bulk forms return -1 rather than a previous model row.
                return -1;
            }

            // For a single view row, the result is the model row that view row mapped to before
            // the change.
            return ExchangeModelRow(viewRow, modelRow);
        }

        /// <summary>
        /// Writes one forward entry and one reverse entry. Other entries, including any reverse
        /// entry for the view row's previous model row, are left as they were. Throws
        /// NotSupportedException when the sheet has any table or any array formula. Both checks run
        /// before any write, so a refused call leaves both maps unchanged.
        /// </summary>
        internal int ExchangeModelRow(int viewRow, int modelRow)
        {
            if (TableModel.Count > 0)
                throw new System.NotSupportedException(SpreadResources.ResourceStrings2.GetString("SheetView.SetModelRowForViewRow.HaveTableNotSupport"));
            if (GrapeCity.Spreadsheet.Win.WorksheetExtension.ContainArrayFormula((GrapeCity.Spreadsheet.Worksheet)Worksheet))
                throw new NotSupportedException(SpreadResources.ResourceStrings2.GetString("SheetView.MoveColumn.HaveFormulaArrayNotSupportMoveIndex"));
            // Read before the write so the caller receives the prior mapping. A view row at or
            // past dataModel.RowCount reads as -1.
            int oldModelRow = GetModelRowFromViewRow(viewRow);
            // Mapping a row to its own index stores nulls rather than the index, which is the same
            // state as never having been remapped. The chained assignment sets the reverse entry
            // first, then the forward one.
            if (modelRow == -1 || modelRow == viewRow)
            {
                RowIndexes[viewRow] = RowViewIndexes[modelRow] = null;
            }
            else
            {
                // Example: viewRow 0 and modelRow 1 store RowIndexes[0] = 1 and RowViewIndexes[1]
                // = 0. The call returns 0 if view row 0 had no mapping before.
                RowIndexes[viewRow] = modelRow;
                RowViewIndexes[modelRow] = viewRow;
            }
            return oldModelRow;
        }

        /// <summary>
        /// Gets the internal column index of the external column.
        /// </summary>
        /// <param name="column">The external (viewable, displayed) column index.</param>
        /// <returns>The internal (model) column index associated with the
        /// external (viewable, displayed) column index.</returns>
        /// <example>
        /// <code language="cs">Model.Columns[2].Sorted=true;
        /// int viewableColumn=intput.Sheets[0].GetModelColumnFromViewColumn(2);
        /// // viewableColumn==2
        /// </code>
        /// <code language="vb">Model.Columns(2).Sorted=true
        /// Dim viewableColumn As System.Integer = input.Sheets(0).GetModelColumnFromViewColumn(2)
        /// ' viewableColumn=2
        /// </code>
        /// <code language="cs">sheet.Columns[2].Sorted=true;
        /// int viewableColumn=sheet.GetModelColumnFromViewColumn(2);
        /// // viewableColumn==2
        /// sheet.SetModelColumnForViewColumn(0,1);
        /// viewableColumn=sheet.GetModelColumnFromViewColumn(0);
        /// // viewableColumn==1
        /// sheet.SetModelColumnForViewColumn(0,0);
        /// // reset sheet
        /// </code>
        /// <code language="vb">sheet.Columns(2).Sorted=true
        /// Dim viewableColumn As System.Integer = sheet.GetModelColumnFromViewColumn(2)
        /// ' viewableColumn=2
        /// sheet.SetModelColumnForViewColumn(0,1);
        /// viewableColumn=sheet.GetModelColumnFromViewColumn(0);
        /// ' viewableColumn=1
        /// sheet.SetModelColumnForViewColumn(0,0);
        /// ' reset sheet
        /// </code>
        /// </example>
        public virtual int GetModelColumnFromViewColumn(int column)
        {
            // Passes true, bounding the column by the data model's ColumnCount.
            return FindModelColumn(column, true);
        }

        /// <summary>
        /// Unlike the row lookups, this also checks the index against ColumnIndexes.Length and
        /// treats a position past the end of the array as unmapped instead of reading it.
        /// </summary>
        private int FindModelColumn(int column, bool success)
        {
            if (!success && column >= ColumnIndexes.PopulatedEnd) return column;
            if (0 <= column && (!success || (success && column < dataModel.ColumnCount)))
            {
                if (ColumnIndexes.PopulatedEnd == 0) return column;
                var obj = column >= 0 && column < ColumnIndexes.Length ? ColumnIndexes[column] : null;
                if (obj == null) return column;
                return (int)obj;
            }
            return -1;
        }

        /// <summary>
        /// True when the index that RowIndexes.NextNonNullIndexOf returns, starting from vrowF - 1,
        /// falls inside vrowF..vrowL inclusive. Any other result gives false.
        /// </summary>
        internal bool IsRowRangeMapped(int vrowF, int vrowL)
        {
            int modelColumn = RowIndexes.NextNonNullIndexOf(vrowF - 1);
            return (modelColumn >= vrowF && modelColumn <= vrowL);
        }

        /// <summary>
        /// Same test over ColumnIndexes for the view columns vcolF..vcolL.
        /// </summary>
        internal bool IsColumnRangeMapped(int vcolF, int vcolL)
        {
            int modelColumn = ColumnIndexes.NextNonNullIndexOf(vcolF - 1);
            return (modelColumn >= vcolF && modelColumn <= vcolL);
        }

        /// <summary>
        /// Sets the external column index of the internal column. Causes the internal and external column indices to be swapped.
        /// </summary>
        /// <param name="viewColumn">The external (viewable, displayed) column index.</param>
        /// <param name="modelColumn">The internal (model) column index.</param>
        /// <returns>If viewColumn==-1 and modelColumn!=-1 then -1; otherwise the old column index.</returns>
        /// <exception cref="System.ArgumentOutOfRangeException">Thrown if viewColumn or modelColumn is outside the object.</exception>
        /// <exception cref="System.ArgumentException">The viewColumn and modelColumn parameters are mutually exclusive.</exception>
        public virtual int SetModelColumnForViewColumn(int viewColumn, int modelColumn)
        {
            // Column counterpart of SetModelRowForViewRow, validated against the view ColumnCount.
            // It has the same bulk forms for viewColumn -1 and returns -1 for them.
            int Columns = ColumnCount;

            if (viewColumn < -1 || viewColumn >= Columns)
                throw new ArgumentOutOfRangeException("viewColumn", viewColumn, SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnRowIndex") + (Columns - 1));
            if (modelColumn < -1 || modelColumn >= Columns)
                throw new ArgumentOutOfRangeException("modelColumn", modelColumn, SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnRowIndex") + (Columns - 1));
            if (viewColumn == -1)
            {
                if (modelColumn == -1)
                {
                    this.ColumnIndexes.Clear();
                    this.ColumnViewIndexes.Clear();
                }
                else
                {
                    // Every view column is pointed at modelColumn in turn. The pass at i ==
                    // modelColumn nulls that column's own pair, and later passes overwrite the
                    // reverse entry again.
                    for (int i = 0; i < Columns; i++)
                    {
                        this.ExchangeModelColumn(i, modelColumn);
                    }
                }
                return -1;
            }

            return ExchangeModelColumn(viewColumn, modelColumn);
        }

        /// <summary>
        /// Same rules as ExchangeModelRow over the column maps: table and array-formula checks run
        /// before any write, and a column mapped to itself is stored as nulls. The prior model
        /// column is returned.
        /// </summary>
        internal int ExchangeModelColumn(int viewCol, int modelCol)
        {
            if (TableModel.Count > 0)
                throw new System.NotSupportedException(SpreadResources.ResourceStrings2.GetString("SheetView.SetModelColumnForViewColumn.HaveTableNotSupport"));
            if (GrapeCity.Spreadsheet.Win.WorksheetExtension.ContainArrayFormula((GrapeCity.Spreadsheet.Worksheet)Worksheet))
                throw new NotSupportedException(SpreadResources.ResourceStrings2.GetString("SheetView.MoveColumn.HaveFormulaArrayNotSupportMoveIndex"));
            int oldModelCol = GetModelColumnFromViewColumn(viewCol);
            if (modelCol == -1 || modelCol == viewCol)
            {
                this.ColumnIndexes[viewCol] = this.ColumnViewIndexes[modelCol] = null;
            }
            else
            {
                this.ColumnIndexes[viewCol] = modelCol;
                this.ColumnViewIndexes[modelCol] = viewCol;
            }
            return oldModelCol;
        }
        #endregion


        #region Protected methods
        /// <summary>
        /// Handles change events from the sheet's data, header, footer and corner models. It
        /// dispatches on e.Type and on which model sent the event. Afterwards it raises a single
        /// row or column change for data-model inserts and removals, and passes every data-model
        /// event on to OnModelDataChanged unless a child sheet detached itself first.
        /// </summary>
        public void OnDataModelChanged(object sender, SheetDataModelEventArgs e)
        {

            int rowCount, columnCount, index;
            // isUpdatingAxes is captured so that a call nested inside another axis update does not
            // clear the flag early. Each branch sets the flag and resets it only if it was false
            // on entry.
            bool saveUpdatingAxisInfo = this.isUpdatingAxes;
            // Set by the data-model branches. The trailing ModelUpdated check calls
            // EnsureActiveCell only while this stays false, which happens when a header, footer or
            // corner model sent the update.
            bool change = false;
            // Events arriving during deserialization are dropped entirely, including the final
            // OnModelDataChanged call.
            if (this.deserializing)
                return;

            // With a group data model, its footer visibility is copied into GroupFooterVisible2 on
            // every event, before dispatch.
            var g = this.dataModel as GroupDataModel;
            if (g != null)
                this.GroupFooterVisible2 = g.GroupFooterVisible;
            switch (e.Type)
            {
                // Refreshes only the cells that show the group footer named in the event, for each
                // view that has an owner.
                case SheetDataModelEventType.AggregationUpdate:
                    var args = e as SheetGroupDataModelEventArgs;
                    foreach (SpreadView spreadView in this.spreadViews)
                    {
                        RalraNo p = spreadView.Owner;
                        if (p != null)
                        {
                            // Pane indexes run from -1 to the row viewport count inclusive. Index
                            // -1 is visited only when the worksheet's SplitRow is nonzero, and the
                            // last index only when FrozenTrailingRowCount2 is nonzero. Each pane's
                            // rows are scanned from its top row up to, but not including, its
                            // bottom row.
                            for (int pane = -1, paneCount = spreadView.GetRowViewportCount(); pane <= paneCount; pane++)
                            {
                                if (pane == -1 && ((GrapeCity.Spreadsheet.Worksheet)this.worksheet).View.SplitRow == 0)
                                    continue;
                                if (pane == paneCount && FrozenTrailingRowCount2 == 0)
                                    continue;
                                int top = p.GetViewportTopRow(pane);
                                int bottom = p.GetViewportBottomRow(pane);
                                IGroupFooterSupport footer = DataModel as IGroupFooterSupport;
                                for (int i = top; i < bottom; i++)
                                {
                                    // Only the event's column is refreshed, one cell for each row
                                    // whose footer matches.
                                    if (footer.GetGroupFooter(i) == args.GroupFooter)
                                    {
                                        this.OnCellChanged(i, e.Column, 1, 1);
                                    }
                                }
                            }
                        }
                    }

                    break;
                case SheetDataModelEventType.CellsUpdated:

                    // For the data model, the cell range is repainted when its row is below
                    // RowCount. A row of -1 stands for whole columns and also raises a column
                    // change. A column of -1 raises a row change, so -1 in both raises both.
                    if (sender == this.dataModel)
                    {
                        if (e.Row < this.RowCount)
                        {
                            OnCellChanged(e.Row, e.Column, e.RowCount, e.ColumnCount);
                        }
                        if (e.Row == -1)
                            RaiseColumnChanged(e.Column, e.ColumnCount);
                        if (e.Column == -1)
                            RaiseRowChanged(e.Row, e.RowCount);
                    }

                    // This runs independently of the sender check above: any sender with a data
                    // source that reports whole columns (row -1) refreshes that column from the
                    // source, or all ColumnCount columns when the column is negative.
                    if (sender is IDataSourceSupport && e.Row == -1 && ((IDataSourceSupport)sender).DataSource != null)
                    {
                        if (e.Column >= 0)
                            UpdateColumnFromDataSource(e.Column);
                        else
                        {
                            for (int i = ColumnCount, j = 0; j < i; j++)
                                UpdateColumnFromDataSource(j);
                        }
                    }

                    break;
                case SheetDataModelEventType.ColumnsAdded:

                    // Column insert. EnsureActiveCell is skipped when the column axis model
                    // supports the optimized interface. For each view showing this sheet, the
                    // viewport's virtual position is updated and every pane's left column is
                    // raised to at least FrozenColumnCount; with 2 frozen columns, a pane at
                    // column 0 moves to 2.
                    this.isUpdatingAxes = true;
                    if (sender == this.dataModel)
                    {
                        if (!(this.columnAxisModel is IOptimizedSheetAxisModelSupport))
                            EnsureActiveCell();
                        foreach (SpreadView view in spreadViews)
                        {
                            if (view.GetSheetView() == this)
                            {
                                SpreadViewportInfo info = this.ViewportInfo;
                                info.UpdatedViewportVirtualY(this);
                                int leftColumnMin = this.FrozenColumnCount;
                                for (int i = 0; i < info.ColumnPaneCount; i++)
                                {
                                    // if less than frozen, reset to frozen
                                    info.LeftColumn[i] = Math.Max(leftColumnMin, info.LeftColumn[i]);
                                }
                            }
                        }
                        change = true;
                        // If the forward column map already has ColumnCount entries, the axes are
                        // in step and only the added notification is raised. Otherwise
                        // OnAddColumns extends them by e.ColumnCount columns at e.Column. Inserts
                        // from the row header or corner model go to their own axis handlers
                        // instead.
                        if (ColumnIndexes != null && ColumnIndexes.Length == ColumnCount)
                            RaiseColumnAdded(e.Column, e.ColumnCount);
                        else
                            OnAddColumns(e.Column, e.ColumnCount);
                    }
                    else if (sender == this.rowHeaderDataModel)
                        OnAddRowHeaderColumns(e.Column, e.ColumnCount);
                    else if (sender == this.SheetCornerDataModel2)
                        InsertCornerColumns(e.Column, e.ColumnCount);

                    if (!saveUpdatingAxisInfo)
                        this.isUpdatingAxes = false;
                    break;
                case SheetDataModelEventType.RowsAdded:
                    // Row insert mirrors the column case. Pane top rows are clamped to
                    // FrozenRowCount, with no virtual position update, and the active-cell test
                    // still checks the column axis model. Header, corner and footer senders add
                    // rows to their own axes.
                    this.isUpdatingAxes = true;
                    if (sender == this.dataModel)
                    {
                        if (!(this.columnAxisModel is IOptimizedSheetAxisModelSupport))
                            EnsureActiveCell();
                        foreach (SpreadView view in spreadViews)
                        {
                            if (view.GetSheetView() == this)
                            {
                                SpreadViewportInfo info = this.ViewportInfo;
                                int topRowMin = this.FrozenRowCount;
                                for (int i = 0; i < info.RowPaneCount; i++)
                                {
                                    // if less than frozen, reset to frozen
                                    info.TopRow[i] = Math.Max(topRowMin, info.TopRow[i]);
                                }
                            }
                        }
                        change = true;
                        // A row map that already matches RowCount means only the notification is
                        // needed; otherwise OnAddRows grows the axis.
                        if (RowIndexes != null && RowIndexes.Length == this.RowCount)
                            RaiseRowAdded(e.Row, e.RowCount);
                        else
                            OnAddRows(e.Row, e.RowCount);
                    }
                    else if (sender == this.columnHeaderDataModel)
                        OnAddColumnHeaderRows(e.Row, e.RowCount);
                    else if (sender == this.SheetCornerDataModel2)
                        InsertCornerRows(e.Row, e.RowCount);
                    else if (sender == this.ColumnFooterDataModel2)
                        OnAddColumnFooterRows(e.Row, e.RowCount);
                    if (!saveUpdatingAxisInfo)
                        this.isUpdatingAxes = false;
                    break;
                case SheetDataModelEventType.ColumnsRemoved:
                    this.isUpdatingAxes = true;
                    if (sender == this.dataModel)
                    {
                        if (!(this.columnAxisModel is IOptimizedSheetAxisModelSupport))
                            EnsureActiveCell();
                        // Column removal runs first, so cc is the count after removal. A pane
                        // whose left column no longer exists has its stored entry set to 0 and is
                        // then scrolled to the last remaining column. Example: with 10 columns and
                        // a pane at column 8, removing 3 leaves 7 and the pane moves to column 6.
                        // With no columns left it moves to 0.
                        change = true;
                        OnRemoveColumns(e.Column, e.ColumnCount);
                        var cc = this.ColumnCount;
                        foreach (SpreadView view in this.spreadViews)
                        {
                            if (view.GetSheetView() != this)
                                continue;
                            for (int i = 0; i < this.ViewportInfo.ColumnPaneCount; i++)
                            {
                                int leftCol = this.ViewportInfo.LeftColumn[i];
                                if (cc <= leftCol)
                                {
                                    var col = Math.Max(0, cc - 1);
                                    this.ViewportInfo.LeftColumn[i] = 0;
                                    view.SetViewportLeftColumn(i, col, false);
                                }
                            }
                        }
                    }
                    else if (sender == this.rowHeaderDataModel)
                        OnRemoveRowHeaderColumns(e.Column, e.ColumnCount);
                    else if (sender == this.SheetCornerDataModel2)
                        RemoveCornerColumns(e.Column, e.ColumnCount);
                    if (!saveUpdatingAxisInfo)
                        this.isUpdatingAxes = false;
                    break;
                case SheetDataModelEventType.RowsRemoved:
                    this.isUpdatingAxes = true;
                    if (sender == this.dataModel)
                    {
                        if (!(this.columnAxisModel is IOptimizedSheetAxisModelSupport))
                            EnsureActiveCell();
                        change = true;
                        // Removal runs before RowCount is read. Example: with 5 rows and a pane
                        // top row of 4, removing 2 leaves 3 and the pane moves to row 2.
                        OnRemoveRows(e.Row, e.RowCount);
                        // Rows follow the same clamping rule in the views that show this sheet.
                        var rc = this.RowCount;
                        foreach (SpreadView view in spreadViews)
                        {
                            if (view.GetSheetView() == this)
                            {
                                for (int i = 0; i < this.ViewportInfo.RowPaneCount; i++)
                                {
                                    int topRow = this.ViewportInfo.TopRow[i];
                                    if (rc <= topRow)
                                    {
                                        var row = Math.Max(0, rc - 1);
                                        this.ViewportInfo.TopRow[i] = 0;
                                        view.SetViewportTopRow(i, row, false);
                                    }
                                }
                            }
                        }
                    }
                    else if (sender == this.columnHeaderDataModel)
                        OnRemoveColumnHeaderRows(e.Row, e.RowCount);
                    else if (sender == this.SheetCornerDataModel2)
                        RemoveCornerRows(e.Row, e.RowCount);
                    else if (sender == this.ColumnFooterDataModel2)
                        OnRemoveColumnFooterRows(e.Row, e.RowCount);
                    if (!saveUpdatingAxisInfo)
                        this.isUpdatingAxes = false;
                    break;
                case SheetDataModelEventType.ModelUpdated:
                    if (sender == this.dataModel)
                    {
                        // Whole-model refresh. The range caches are invalidated and the auto
                        // add-new row index is reset before anything else. A child sheet whose
                        // parent row index is negative removes itself from its parent's child
                        // views, detaches its model events, announces ParentRowRemoved and
                        // returns, skipping everything after this point.
                        this.CachedLinearRangeAxisManager.InvalidateCaches();
                        this.AutoAddNewRowIndex = -1;
                        if (this.Parent != null && this.DataModel is IChildModelSupport && ((IChildModelSupport)this.DataModel).ParentRowIndex < 0)
                        {
                            this.Parent.childViews.Remove(this);
                            this.DetachModelEvents();
                            this.FirePropertyChanged("ParentRowRemoved");
                            return;
                        }

                        // rows
                        rowCount = this.dataModel.RowCount;
                        columnCount = this.dataModel.ColumnCount;

                        this.isUpdatingAxes = true;

                        // update attached views
                        int viewRowCount = RowCount;
                        // Viewport clamping uses the view counts read before the axes are resized
                        // below.
                        int viewColumnCount = ColumnCount;
                        int frozenTopRows = FrozenRowCount;
                        int frozenLeftColumns = FrozenColumnCount;
                        foreach (SpreadView view in spreadViews)
                        {
                            if (view.GetSheetView() == this)
                            {
                                SpreadViewportInfo info = this.ViewportInfo;
                                for (int i = 0; i < info.RowPaneCount; i++)
                                {
                                    int topRow = view.GetViewportTopRow(i);
                                    int newTopRow = topRow;
                                    // The top row is first raised to the frozen count and then, if
                                    // it is past the end, lowered to the last row, so the last-row
                                    // rule wins. With 3 frozen rows and only 2 rows, a pane moves
                                    // to row 1. Only panes whose position changes are written,
                                    // with the stored entry zeroed before the view scrolls.
                                    if (newTopRow < frozenTopRows)
                                        newTopRow = frozenTopRows; // reset to frozen
                                    if (viewRowCount <= newTopRow)
                                        newTopRow = Math.Max(0, viewRowCount - 1); // last row
                                    if (newTopRow != topRow)
                                    {
                                        this.ViewportInfo.TopRow[i] = 0;
                                        view.SetViewportTopRow(i, newTopRow, false);
                                    }
                                }

                                for (int i = 0; i < info.ColumnPaneCount; i++)
                                {
                                    int leftCol = view.GetViewportLeftColumn(i);
                                    int newLeftCol = leftCol;
                                    // Left columns follow the same rule: at least the frozen
                                    // count, but never past the last column.
                                    if (newLeftCol < frozenLeftColumns)
                                        newLeftCol = frozenLeftColumns;
                                    if (viewColumnCount <= newLeftCol)
                                        newLeftCol = Math.Max(0, viewColumnCount - 1);
                                    if (newLeftCol != leftCol)
                                    {
                                        this.ViewportInfo.LeftColumn[i] = 0;
                                        view.SetViewportLeftColumn(i, newLeftCol, false);
                                    }
                                }
                            }
                        }

                        // With the viewports settled, the active cell is checked and the worksheet
                        // layout's column and row ranges are marked dirty with -1 arguments.
                        EnsureActiveCell();
                        this.worksheet.Layout.MarkColumnRangeDirty(-1, -1);
                        this.Worksheet.Layout.MarkRowRangeDirty(-1, -1);

                        change = true;
                        if (sender is IGroupSupport)
                        {
                            // Notes are suspended while a grouped model's axes are rebuilt and
                            // resumed afterwards. Shape refresh is deferred in the same way, with
                            // the previous defer setting restored.
                            this.notesSuspended = true;
                        }
                        bool saveDeferShapeRefresh = this.deferShapeRefresh;
                        this.deferShapeRefresh = true;

                        // Both flags are computed before resizing, from whether the model's counts
                        // differ from the map lengths. The shape step below uses them.
                        bool rowChanged = (rowCount != this.RowIndexes.Length);
                        bool colChanged = (columnCount != this.ColumnIndexes.Length);
                        // rows
                        if (rowCount > this.RowIndexes.Length)
                            OnAddRows(this.RowIndexes.Length, rowCount - this.RowIndexes.Length);
                        else if (rowCount < this.RowIndexes.Length)
                        {
                            // Growing the model adds rows after the current map end; shrinking
                            // removes the surplus starting at rowCount. Example: a map of 12 with
                            // 10 model rows calls OnRemoveRows(10, 2).
                            int delta = this.RowIndexes.Length - rowCount;
                            OnRemoveRows(rowCount, delta);
                            this.OnRowsInserted(rowCount, delta);
                        }
                        // columns
                        if (columnCount > this.ColumnIndexes.Length)
                            OnAddColumns(this.ColumnIndexes.Length, columnCount - this.ColumnIndexes.Length);
                        else if (columnCount < this.ColumnIndexes.Length)
                        {
                            // Columns are resized the same way. A map of 8 with 6 model columns
                            // calls OnRemoveColumns(6, 2) before OnColumnsDeleted.
                            int delta = this.ColumnIndexes.Length - columnCount;
                            OnRemoveColumns(columnCount, delta);
                            this.OnColumnsDeleted(columnCount, delta);
                        }

                        this.deferShapeRefresh = saveDeferShapeRefresh;

                        // Skipped while columns are being moved or when there is no drawing
                        // container. When the row or column count changed and trailing frozen rows
                        // or columns exist, all shapes are repositioned along that axis (true for
                        // rows, false for columns). All shapes are then refreshed.
                        if (!this.isMovingColumns && this.DrawingContainer != null)
                        {
                            if (colChanged && this.FrozenTrailingColumnCount2 > 0)
                                this.DrawingContainer.RepositionAllShapes(false);
                            if (rowChanged && this.FrozenTrailingRowCount2 > 0)
                                this.DrawingContainer.RepositionAllShapes(true);
                            this.DrawingContainer.RefreshAllShapes(true);
                        }

                        if (sender is IGroupSupport)
                        {
                            this.notesSuspended = false;
                        }
                        if (!saveUpdatingAxisInfo)
                            this.isUpdatingAxes = false;
                        // Column readiness is cleared. Columns are laid out again unless the data
                        // model is a WorksheetDataModel that is in the middle of a model update.
                        this.columnsReady = false;

                        if (!(dataModel is WorksheetDataModel) || (dataModel != null && !((WorksheetDataModel)dataModel).IsModelUpdating))
                        {
                            LayoutColumns(e.Column, e.ColumnCount);
                        }

                        // Notifications are raised only after the axes match the model. Notes are
                        // updated unless a range move is in progress.
                        RaiseChanged();
                        this.FirePropertyChanged("DataModel");

                        if (AutoUpdateNotes2 && !isMovingRange) UpdateNotes(-1, -1);

                        // Keeps an unbound new row available when adding is allowed (never in
                        // designer mode), the model supports unbound rows, and the sheet is not
                        // loading. A row is added when UnBoundNewRowIndex is -1, lies past the
                        // last visible row, or its row has become bound. The new row goes at that
                        // index if it is bound, otherwise at RowCount.
                        if (CanAddNew && DataAllowAddNewInternal && this.dataModel is IUnboundRowSupport && !isLoading)
                        {
                            if (UnBoundNewRowIndex > rowVisibleCount - 1 || IsRowBound(GetModelRowFromViewRow(UnBoundNewRowIndex)) || UnBoundNewRowIndex == -1)
                            {
                                if (IsRowBound(GetModelRowFromViewRow(UnBoundNewRowIndex)))
                                    AddUnboundRow(UnBoundNewRowIndex);
                                else
                                    AddUnboundRow(RowCount);
                            }
                        }
                    }
                    else if (sender == this.columnHeaderDataModel)
                    {
                        // A header model refresh resizes the column header axis, when that axis is
                        // movable, to the header model's row count, adding at the end or removing
                        // the tail. Example: 3 header rows against an axis count of 1 calls
                        // OnAddColumnHeaderRows(1, 2).
                        if (this.columnHeaderAxisModel is FarPoint.Win.Spread.Model.IMovable)
                        {
                            rowCount = this.columnHeaderDataModel.RowCount;
                            index = ((FarPoint.Win.Spread.Model.IMovable)this.columnHeaderAxisModel).Count;
                            // add
                            if (rowCount > index)
                                OnAddColumnHeaderRows(index, rowCount - index);
                            // remove
                            else if (rowCount < index)
                                OnRemoveColumnHeaderRows(rowCount, index - rowCount);
                            this.FirePropertyChanged("ColumnHeaderDataModel");
                        }
                    }
                    else if (sender == this.ColumnFooterDataModel2)
                    {
                        // The footer axis is resized to the footer model's row count in the same
                        // way.
                        if (this.columnFooterAxisModel is FarPoint.Win.Spread.Model.IMovable)
                        {
                            rowCount = this.ColumnFooterDataModel2.RowCount;
                            index = ((FarPoint.Win.Spread.Model.IMovable)this.columnFooterAxisModel).Count;
                            // add
                            if (rowCount > index)
                                OnAddColumnFooterRows(index, rowCount - index);
                            // remove
                            else if (rowCount < index)
                                OnRemoveColumnFooterRows(rowCount, index - rowCount);
                            this.FirePropertyChanged("ColumnFooterDataModel");
                        }
                    }
                    else if (sender == this.rowHeaderDataModel)
                    {
                        // Row header columns follow the row header model's column count, adding or
                        // removing the difference at the end.
                        if (this.rowHeaderAxisModel is FarPoint.Win.Spread.Model.IMovable)
                        {
                            columnCount = this.rowHeaderDataModel.ColumnCount;
                            index = ((FarPoint.Win.Spread.Model.IMovable)this.rowHeaderAxisModel).Count;
                            // add
                            if (columnCount > index)
                                OnAddRowHeaderColumns(index, columnCount - index);
                            // remove
                            else if (columnCount < index)
                                OnRemoveRowHeaderColumns(columnCount, index - columnCount);
                            this.FirePropertyChanged("RowHeaderDataModel");
                        }
                    }
                    else if (sender == this.SheetCornerDataModel2)
                    {
                        // The corner model drives both header axes: its rows are compared with the
                        // column header axis count and its columns with the row header axis count.
                        // A flag is set just before each add or remove call, and none of these
                        // flags is reset in this method.
                        if (this.rowHeaderAxisModel is IMovable && this.columnHeaderAxisModel is IMovable)
                        {
                            rowCount = this.SheetCornerDataModel2.RowCount;
                            index = ((FarPoint.Win.Spread.Model.IMovable)this.columnHeaderAxisModel).Count;
                            // add
                            if (rowCount > index)
                            {
                                suppressRowHeaderUpdates = true;
                                OnAddColumnHeaderRows(index, rowCount - index);
                            }
                            // remove
                            else if (rowCount < index)
                            {
                                isAxisSuspended = true;
                                OnRemoveColumnHeaderRows(rowCount, index - rowCount);
                            }

                            columnCount = this.SheetCornerDataModel2.ColumnCount;
                            index = ((FarPoint.Win.Spread.Model.IMovable)this.rowHeaderAxisModel).Count;
                            // add
                            if (columnCount > index)
                            {
                                this.isLoading2 = true;
                                OnAddRowHeaderColumns(index, columnCount - index);
                            }
                            // remove
                            else if (columnCount < index)
                            {
                                this.isDataSuspended = true;
                                OnRemoveRowHeaderColumns(columnCount, index - columnCount);
                            }

                            this.FirePropertyChanged("SheetCornerDataModel");
                        }
                    }
                    break;
            }
            // After dispatch, a data-model column insert or removal raises one column change at
            // the view position of e.Column. It raises -1 when no columns remain or e.Column is
            // past the last one, and nothing when the model column has no view position.
            if (sender == this.dataModel && (e.Type == SheetDataModelEventType.ColumnsAdded || e.Type == SheetDataModelEventType.ColumnsRemoved))
            {
                if (ColumnCount == 0 || e.Column >= ColumnCount)
                    RaiseSingleColumnChanged(-1);
                else
                {
                    int viewIndex = GetViewColumnFromModelColumn(e.Column);
                    if (viewIndex >= 0)
                        RaiseSingleColumnChanged(viewIndex);
                }
            }
            else if (sender == this.dataModel && (e.Type == SheetDataModelEventType.RowsAdded || e.Type == SheetDataModelEventType.RowsRemoved))
            {
                // Row inserts and removals raise the single-row change the same way.
                if (RowCount == 0 || e.Row >= RowCount)
                    RaiseSingleRowChanged(-1);
                else
                {
                    int viewIndex = GetViewRowFromModelRow(e.Row);
                    if (viewIndex >= 0)
                        RaiseSingleRowChanged(viewIndex);
                }
            }
            else if (!change && e.Type == SheetDataModelEventType.ModelUpdated)
                EnsureActiveCell();

            // Every data-model event that got this far, whatever its type, is passed on to
            // OnModelDataChanged.
            if (sender == this.dataModel)
                OnModelDataChanged(e);
        }
        #endregion
    }
}
