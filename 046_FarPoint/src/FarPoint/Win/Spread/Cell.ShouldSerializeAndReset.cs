/*
 * Cell members that group and ungroup sparklines, compare and hash cells, format cell references
 * as A1 or R1C1 text, read and write parse formats, and decide which style properties get
 * serialized and how they are reset. Style properties are stored in one of two places, chosen by
 * useExtendData. When it is set, an ExtendDataStore entry keyed by GetStyleId() is used. Otherwise
 * styleInfo is used, after LoadDirectStyle has filled it. Each public Reset method calls a virtual
 * Core method, which visits every valid cell in viewrow..viewrow2 by viewcolumn..viewcolumn2 and
 * writes the cleared style back through Worksheet.ApplyStyleId or SaveDirectStyle.
 */
using System;
using System.ComponentModel;
using System.Drawing;

namespace FarPoint.Win.Spread
{

    public partial class Cell
    {

        /// <summary>
        /// Throws ArgumentException if the given cell belongs to a different sheet view than this
        /// one. Otherwise it passes that cell's viewrow and viewcolumn to the (row, column)
        /// GroupSparkline overload.
        /// </summary>
        public void GroupSparkline(Cell cell)
        {
            // The comparison is by reference on the sheet view objects, so a cell from another
            // sheet is rejected even when its coordinates are in range.
            if (cell.OwningSheetView != this.sheetView)
            {
                // The exception message is looked up by key from the resource manager at throw
                // time.
                System.Resources.ResourceManager rm = global::SpreadResources.ResourceStrings2;
                throw new ArgumentException(rm.GetString("GroupVSSparkLine.CannotGroup"));
            }
            GroupSparkline(cell.viewrow, cell.viewcolumn);
        }

        /// <summary>
        /// Ungroups the sparkline at (row, column) from the group that this cell's own Sparkline
        /// belongs to. Nothing happens if ValidateCellIndex rejects the indexes. When this cell has
        /// no sparkline, a null group goes to RegroupSparkline, which then does nothing.
        /// </summary>
        public void UnGroupSparkline(int row, int column)
        {
            if (ValidateCellIndex(row, column))
            {
                // The group comes from this cell, not from the target position; RegroupSparkline
                // only acts when the target sparkline belongs to this same group.
                FarPoint.Win.Spread.ISparklineGroup group = this.Sparkline != null
                    ? this.Sparkline.Group
                    : null;
                RegroupSparkline(row, column, group);
            }
        }

        /// <summary>
        /// Takes the sparkline at (row, column) out of the given group and puts it alone into a new
        /// group that copies the old group's settings. It acts only when a sparkline exists there
        /// and its group equals the one passed in, so sparklines in other groups are left alone.
        /// </summary>
        private void RegroupSparkline(int row, int column, FarPoint.Win.Spread.ISparklineGroup group)
        {
            if (group != null)
            {
                Sparkline sparkline = OwningSheetView.GetSparkline(row, column);
                if (sparkline != null && sparkline.Group != null && sparkline.Group.Equals(group))
                {
                    // The settings are cloned while the sparkline is still attached, so the new
                    // single-member group starts with the same options as the group it leaves.
                    FarPoint.Win.Spread.ISparklineGroup uGroup = sparkline.Group.CloneSetting();
                    // The data is cloned before the Remove on the next line detaches the original;
                    // the clone, not the original, joins the new group.
                    FarPoint.Win.Spread.ISparkline line = (FarPoint.Win.Spread.ISparkline)sparkline.Data.Clone();
                    sparkline.Group.Remove(sparkline.Data);
                    // The new group must also be added to the sheet's SparklineContainer on the
                    // next line, or it would hold the line without being registered with the
                    // sheet.
                    uGroup.Add(line);
                    sheetView.SparklineContainer.Add(uGroup);
                }
            }
        }

        /// <summary>
        /// Ungroups every cell of the range from this cell's group. Rows run from Row to Row +
        /// RowCount - 1 and columns the same way. For example, Row 2 with RowCount 3 visits rows 2,
        /// 3 and 4. If this cell has no sparkline group, the range is not visited at all.
        /// </summary>
        public void UnGroupSparkline(FarPoint.Win.Spread.Model.CellRange cellRange)
        {
            FarPoint.Win.Spread.ISparklineGroup group = this.Sparkline != null
                    ? this.Sparkline.Group
                    : null;
            // RegroupSparkline skips any position whose sparkline is in a different group, so a
            // range that spans several groups only splits off members of this one.
            if (group != null)
                for (int r = cellRange.Row; r < cellRange.Row + cellRange.RowCount; r++)
                    for (int c = cellRange.Column; c < cellRange.Column + cellRange.ColumnCount; c++)
                        RegroupSparkline(r, c, group);
        }

        /// <summary>
        /// Checks the other cell with IsValid at its viewrow and viewcolumn, then ungroups at that
        /// cell's rowField and columnField through the (row, column) overload.
        /// </summary>
        public void UnGroupSparkline(Cell cell)
        {
            if (cell.IsValid(cell.viewrow, cell.viewcolumn))
                UnGroupSparkline(cell.rowField, cell.columnField);
        }

        /// <summary>
        /// Two cells are equal only when they refer to the same sheetView object and have the same
        /// corner coordinates (viewrow, viewcolumn, viewrow2, viewcolumn2) and the same header,
        /// corner and footer flags. Any object that is not a Cell, null included, gives false.
        /// </summary>
        public override bool Equals(object o)
        {
            if (o is Cell)
            {
                Cell cell = (Cell)o;
                return ((sheetView == cell.sheetView) && (viewrow == cell.viewrow) && (viewcolumn == cell.viewcolumn) &&
                    (viewrow2 == cell.viewrow2) && (viewcolumn2 == cell.viewcolumn2) && (rowheader == cell.rowheader) &&
                    (columnheader == cell.columnheader) && (sheetCorner == cell.sheetCorner) && (columnFooter == cell.columnFooter));
            }
            return false;
        }

        /// <summary>
        /// Only sheetView, viewrow and viewcolumn are hashed. Equal cells always share these, so
        /// the hash stays consistent with Equals. For example, viewrow 2 and viewcolumn 5 give h ^
        /// 794 ^ 5, where h is the sheet view's hash, or 0 when there is no sheet view.
        /// </summary>
        public override int GetHashCode()
        {
            return (sheetView != null ? sheetView.GetHashCode() : 0) ^ (viewrow * 397) ^ viewcolumn;
        }

        public override string ToString()
        {
            // Uses the sheet view's current ReferenceStyle, so the same cell can print differently
            // after that setting changes.
            return ToString(sheetView.ReferenceStyle);
        }

        /// <summary>
        /// Builds an absolute reference for the cell or range. Cells flagged as row header, column
        /// header or column footer return an empty string. A reference style other than A1 or R1C1
        /// leaves the builder empty, so the result is also empty.
        /// </summary>
        public string ToString(FarPoint.Win.Spread.Model.ReferenceStyle referenceStyle)
        {
            if (rowheader || columnheader || columnFooter) return string.Empty;

            FarPoint.Win.Spread.Model.ISheetDataModel sheetDataModel = GetDataModel();
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            switch (referenceStyle)
            {
                case FarPoint.Win.Spread.Model.ReferenceStyle.A1:
                    {
                        sb.Append("$");
                        // The column argument is viewcolumn + 2 - StartingColumnNumber. With
                        // StartingColumnNumber 1 and viewcolumn 0 it passes 1, and raising
                        // StartingColumnNumber by one lowers the argument by one.
                        sb.Append(sheetView.ToColumnLetters(viewcolumn + 2 - sheetView.StartingColumnNumber));
                        sb.Append("$");
                        // Rows are written one-based with the invariant culture. viewrow 4 becomes
                        // "5" whatever the current culture is.
                        sb.Append((viewrow + 1).ToString(System.Globalization.CultureInfo.InvariantCulture));

                        // The second corner is appended only when the cell spans more than one row
                        // or column. A single cell yields just one $column$row part.
                        if (viewrow != viewrow2 || viewcolumn != viewcolumn2)
                        {
                            sb.Append(":$");
                            sb.Append(sheetView.ToColumnLetters(viewcolumn2 + 2 - sheetView.StartingColumnNumber).ToString(System.Globalization.CultureInfo.InvariantCulture));
                            sb.Append("$");
                            sb.Append((viewrow2 + 1).ToString(System.Globalization.CultureInfo.InvariantCulture));
                        }
                    }
                    break;
                case FarPoint.Win.Spread.Model.ReferenceStyle.R1C1:
                    {
                        // R1C1 output is absolute and one-based, with no bracketed offsets.
                        // viewrow 4 and viewcolumn 2 give "R5C3". A range adds ":R" and "C" parts
                        // built the same way from viewrow2 and viewcolumn2.
                        sb.Append("R");
                        sb.Append((viewrow + 1).ToString(System.Globalization.CultureInfo.InvariantCulture));
                        sb.Append("C");
                        sb.Append((viewcolumn + 1).ToString(System.Globalization.CultureInfo.InvariantCulture));
                        if (viewrow != viewrow2 || viewcolumn != viewcolumn2)
                        {
                            sb.Append(":R");
                            sb.Append((viewrow2 + 1).ToString(System.Globalization.CultureInfo.InvariantCulture));
                            sb.Append("C");
                            sb.Append((viewcolumn2 + 1).ToString(System.Globalization.CultureInfo.InvariantCulture));
                        }
                    }
                    break;
            }
            return sb.ToString();
        }

        /// <summary>
        /// Relative form using the sheet view's current ReferenceStyle; see the two-argument
        /// overload for how relativeTo is applied.
        /// </summary>
        public string ToString(Cell relativeTo)
        {
            return ToString(relativeTo, sheetView.ReferenceStyle);
        }

        /// <summary>
        /// Builds a reference without $ markers. The A1 branch never reads relativeTo. The R1C1
        /// branch writes bracketed offsets from relativeTo and throws ArgumentNullException when
        /// relativeTo is null. Header and footer cells return an empty string before any of this
        /// runs.
        /// </summary>
        public string ToString(Cell relativeTo, FarPoint.Win.Spread.Model.ReferenceStyle referenceStyle)
        {
            if (rowheader || columnheader || columnFooter) return string.Empty;
            FarPoint.Win.Spread.Model.ISheetDataModel sheetDataModel = GetDataModel();
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            switch (referenceStyle)
            {
                case FarPoint.Win.Spread.Model.ReferenceStyle.A1:
                    {
                        // The same column-letter arithmetic as the absolute form, but with no $
                        // before the letters or the row.
                        sb.Append(sheetView.ToColumnLetters(viewcolumn + 2 - sheetView.StartingColumnNumber));
                        sb.Append((viewrow + 1).ToString());
                        if (viewrow != viewrow2 || viewcolumn != viewcolumn2)
                        {
                            sb.Append(":");
                            sb.Append(sheetView.ToColumnLetters(viewcolumn2 + 2 - sheetView.StartingColumnNumber));
                            sb.Append((viewrow2 + 1).ToString());
                        }
                    }
                    break;
                case FarPoint.Win.Spread.Model.ReferenceStyle.R1C1:
                    {
                        // The null check is inside the R1C1 case only, so A1 output never fails on
                        // a null relativeTo.
                        if (relativeTo == null)
                        {
                            System.Resources.ResourceManager rm = global::SpreadResources.ResourceStrings2;
                            throw new ArgumentNullException("relativeTo", rm.GetString("RalraNo.NullRelativeCell"));
                        }
                        sb.Append("R");
                        // A row offset is written in brackets only when it is nonzero. With this
                        // viewrow 5 and relativeTo.viewrow 3 the row part is "R[2]". With viewrow
                        // 2 it is "R[-1]". With equal rows it is a bare "R".
                        if (viewrow - relativeTo.viewrow != 0)
                        {
                            sb.Append("[");
                            sb.Append((viewrow - relativeTo.viewrow).ToString());
                            sb.Append("]");
                        }
                        sb.Append("C");
                        // Column offsets follow the same rule. Same column plus the example above
                        // gives "R[2]C".
                        if (viewcolumn - relativeTo.viewcolumn != 0)
                        {
                            sb.Append("[");
                            sb.Append((viewcolumn - relativeTo.viewcolumn).ToString());
                            sb.Append("]");
                        }
                        // Both corners are measured from the same relativeTo cell, not from each
                        // other. For a range from viewrow 3 to viewrow2 4 with relativeTo at row
                        // 3, the row parts are a bare "R" and then ":R[1]".
                        if (viewrow != viewrow2 || viewcolumn != viewcolumn2)
                        {
                            sb.Append(":R");
                            if (viewrow2 - relativeTo.viewrow != 0)
                            {
                                sb.Append("[");
                                sb.Append((viewrow2 - relativeTo.viewrow).ToString());
                                sb.Append("]");
                            }
                            sb.Append("C");
                            if (viewcolumn2 - relativeTo.viewcolumn != 0)
                            {
                                sb.Append("[");
                                sb.Append((viewcolumn2 - relativeTo.viewcolumn).ToString());
                                sb.Append("]");
                            }
                        }
                    }
                    break;
            }
            return sb.ToString(); ;
        }

        /// <summary>
        /// Forwards to the sheet view's collection; the cell keeps no copy of its own.
        /// </summary>
        internal NamedStyleCollection NamedStyles
        {
            get
            {
                return sheetView.NamedStyles;
            }
        }

        /// <summary>
        /// Reads or writes the parse format string for this cell. This only happens when the cell
        /// is not a row or column header or the sheet corner, its view position is valid, and the
        /// style model implements IParseFormatSupport. Otherwise the getter returns an empty string
        /// and the setter does nothing.
        /// </summary>
        [Browsable(false), DefaultValue("")]
        public string ParseFormatString
        {
            get
            {
                FarPoint.Win.Spread.Model.ISheetStyleModel styleTable = GetStyleModel();
                if (!rowheader && !columnheader && styleTable is FarPoint.Win.Spread.Model.IParseFormatSupport && IsValid(viewrow, viewcolumn) && !sheetCorner)
                {
                    FarPoint.Win.Spread.Model.IParseFormatSupport parseFormatStyleModel = (FarPoint.Win.Spread.Model.IParseFormatSupport)styleTable;
                    string formatString = null;
                    System.IFormatProvider formatInfo = null;
                    // GetParseFormat fills both ref values; the getter returns only the string and
                    // discards the provider.
                    parseFormatStyleModel.GetParseFormat(rowField, columnField, ref formatString, ref formatInfo);
                    return formatString;
                }
                return string.Empty;
            }
            set
            {
                FarPoint.Win.Spread.Model.ISheetStyleModel styleTable = GetStyleModel();
                if (!rowheader && !columnheader && styleTable is FarPoint.Win.Spread.Model.IParseFormatSupport && IsValid(viewrow, viewcolumn) && !sheetCorner)
                {
                    FarPoint.Win.Spread.Model.IParseFormatSupport parseFormatStyleModel = (FarPoint.Win.Spread.Model.IParseFormatSupport)styleTable;
                    string formatString = null;
                    System.IFormatProvider formatInfo = null;
                    // The current provider is read first so that SetParseFormat stores the new
                    // string with the existing provider. Only the string changes.
                    parseFormatStyleModel.GetParseFormat(rowField, columnField, ref formatString, ref formatInfo);
                    parseFormatStyleModel.SetParseFormat(rowField, columnField, value, formatInfo);
                }
            }
        }

        /// <summary>
        /// Same guard as ParseFormatString, with column footer cells also excluded. The getter
        /// returns null when the guard fails.
        /// </summary>
        [Browsable(false), DefaultValue(null), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public System.IFormatProvider ParseFormatInfo
        {
            get
            {
                FarPoint.Win.Spread.Model.ISheetStyleModel styleTable = GetStyleModel();
                if (!rowheader && !columnheader && styleTable is FarPoint.Win.Spread.Model.IParseFormatSupport && IsValid(viewrow, viewcolumn) && !sheetCorner && !columnFooter)
                {
                    FarPoint.Win.Spread.Model.IParseFormatSupport parseFormatStyleModel = (FarPoint.Win.Spread.Model.IParseFormatSupport)styleTable;
                    string formatString = null;
                    System.IFormatProvider formatInfo = null;
                    parseFormatStyleModel.GetParseFormat(rowField, columnField, ref formatString, ref formatInfo);
                    // During CodeDom serialization, a NumberFormatInfo or DateTimeFormatInfo is
                    // returned as a clone, so the serializer gets a separate object rather than
                    // the one held by the style model. Other provider types, and all reads outside
                    // serialization, return the stored object itself.
                    if (IsInCodeDomSerialize)
                    {
                        if (formatInfo is System.Globalization.NumberFormatInfo)
                        {
                            return (System.Globalization.NumberFormatInfo)((System.Globalization.NumberFormatInfo)formatInfo).Clone();
                        }
                        else if (formatInfo is System.Globalization.DateTimeFormatInfo)
                        {
                            return (System.Globalization.DateTimeFormatInfo)((System.Globalization.DateTimeFormatInfo)formatInfo).Clone();
                        }
                    }
                    return formatInfo;
                }
                return null;
            }

            set
            {
                FarPoint.Win.Spread.Model.ISheetStyleModel styleTable = GetStyleModel();
                if (!rowheader && !columnheader && styleTable is FarPoint.Win.Spread.Model.IParseFormatSupport && IsValid(viewrow, viewcolumn) && !sheetCorner && !columnFooter)
                {
                    FarPoint.Win.Spread.Model.IParseFormatSupport parseFormatStyleModel = (FarPoint.Win.Spread.Model.IParseFormatSupport)styleTable;
                    string formatString = null;
                    System.IFormatProvider formatInfo = null;
                    // The mirror of the ParseFormatString setter: the existing format string is
                    // read back and passed through unchanged, so only the provider is replaced.
                    parseFormatStyleModel.GetParseFormat(rowField, columnField, ref formatString, ref formatInfo);
                    parseFormatStyleModel.SetParseFormat(rowField, columnField, formatString, value);
                }
            }
        }

        /// <summary>
        /// Every ShouldSerialize method here that checks StyleName returns false for a cell with a
        /// named style. A null StyleName also differs from string.Empty and gives false. Otherwise,
        /// in extend-data mode the result is true only if the store has an entry for this style id,
        /// it is a StyleExtendData, and it reports the property as set.
        /// </summary>
        internal bool ShouldSerializeNoteIndicatorColor()
        {
            if (this.StyleName != string.Empty)
                return false;
            if (useExtendData)
            {
                GrapeCity.Spreadsheet.Win.SpreadWinExtendData o;
                // With no entry for the style id, the method returns false.
                if (ExtendDataStore.TryGetExtendData(GetStyleId(), out o))
                {
                    StyleExtendData a = o as StyleExtendData;
                    return a == null ? false : a.HasNoteIndicatorColor();
                }
                return false;
            }
            else
            {
                // LoadDirectStyle runs first so that styleInfo reflects this cell before
                // IsPropertySet is asked.
                LoadDirectStyle();
                return styleInfo.IsPropertySet(SheetStyleProperty.NoteIndicatorColor);
            }
        }

        /// <summary>
        /// Same pattern as the note indicator color check, testing HasNoteIndicatorSize in
        /// extend-data mode and the NoteIndicatorSize flag otherwise.
        /// </summary>
        internal bool ShouldSerializeNoteIndicatorSize()
        {
            if (this.StyleName != string.Empty)
                return false;
            if (useExtendData)
            {
                GrapeCity.Spreadsheet.Win.SpreadWinExtendData o;
                if (ExtendDataStore.TryGetExtendData(GetStyleId(), out o))
                {
                    StyleExtendData a = o as StyleExtendData;
                    return a == null ? false : a.HasNoteIndicatorSize();
                }
                return false;
            }
            else
            {
                LoadDirectStyle();
                return styleInfo.IsPropertySet(SheetStyleProperty.NoteIndicatorSize);
            }
        }

        /// <summary>
        /// In extend-data mode this returns true whenever any alignment entry exists for the style
        /// id. The out value is discarded and the indent inside it is not inspected.
        /// </summary>
        internal bool ShouldSerializeTextIndent()
        {
            if (this.StyleName != string.Empty)
                return false;
            if (useExtendData)
            {
                GrapeCity.Spreadsheet.Alignment o;
                return ExtendDataStore.TryGetAlignment(GetStyleId(), out o);
            }
            else
            {
                LoadDirectStyle();
                return styleInfo.IsPropertySet(SheetStyleProperty.TextIndent);
            }
        }

        /// <summary>
        /// Same pattern, testing HasNoteIndicatorPosition or the NoteIndicatorPosition flag.
        /// </summary>
        internal bool ShouldSerializeNoteIndicatorPosition()
        {
            if (this.StyleName != string.Empty)
                return false;
            if (useExtendData)
            {
                GrapeCity.Spreadsheet.Win.SpreadWinExtendData o;
                if (ExtendDataStore.TryGetExtendData(GetStyleId(), out o))
                {
                    StyleExtendData a = o as StyleExtendData;
                    return a == null ? false : a.HasNoteIndicatorPosition();
                }
                return false;
            }
            else
            {
                LoadDirectStyle();
                return styleInfo.IsPropertySet(SheetStyleProperty.NoteIndicatorPosition);
            }
        }

        /// <summary>
        /// Same pattern, testing HasCanFocus or the CanFocus flag.
        /// </summary>
        internal bool ShouldSerializeCanFocus()
        {
            if (this.StyleName != string.Empty)
                return false;
            if (useExtendData)
            {
                GrapeCity.Spreadsheet.Win.SpreadWinExtendData o;
                if (ExtendDataStore.TryGetExtendData(GetStyleId(), out o))
                {
                    StyleExtendData a = o as StyleExtendData;
                    return a == null ? false : a.HasCanFocus();
                }
                return false;
            }
            else
            {
                LoadDirectStyle();
                return styleInfo.IsPropertySet(SheetStyleProperty.CanFocus);
            }
        }

        /// <summary>
        /// Same pattern, testing HasTabStop or the TabStop flag.
        /// </summary>
        internal bool ShouldSerializeTabStop()
        {
            if (this.StyleName != string.Empty)
                return false;
            if (useExtendData)
            {
                GrapeCity.Spreadsheet.Win.SpreadWinExtendData o;
                if (ExtendDataStore.TryGetExtendData(GetStyleId(), out o))
                {
                    StyleExtendData a = o as StyleExtendData;
                    return a == null ? false : a.HasTabStop();
                }
                return false;
            }
            else
            {
                LoadDirectStyle();
                return styleInfo.IsPropertySet(SheetStyleProperty.TabStop);
            }
        }

        /// <summary>
        /// Same pattern, testing HasVisualStyles or the VisualStyles flag.
        /// </summary>
        internal bool ShouldSerializeVisualStyles()
        {
            if (this.StyleName != string.Empty)
                return false;
            if (useExtendData)
            {
                GrapeCity.Spreadsheet.Win.SpreadWinExtendData o;
                if (ExtendDataStore.TryGetExtendData(GetStyleId(), out o))
                {
                    StyleExtendData a = o as StyleExtendData;
                    return a == null ? false : a.HasVisualStyles();
                }
                return false;
            }
            else
            {
                LoadDirectStyle();
                return styleInfo.IsPropertySet(SheetStyleProperty.VisualStyles);
            }
        }

        /// <summary>
        /// Same pattern, testing HasImeMode or the ImeMode flag.
        /// </summary>
        internal bool ShouldSerializeImeMode()
        {
            if (this.StyleName != string.Empty)
                return false;
            if (useExtendData)
            {
                GrapeCity.Spreadsheet.Win.SpreadWinExtendData o;
                if (ExtendDataStore.TryGetExtendData(GetStyleId(), out o))
                {
                    StyleExtendData a = o as StyleExtendData;
                    return a == null ? false : a.HasImeMode();
                }
                return false;
            }
            else
            {
                LoadDirectStyle();
                return styleInfo.IsPropertySet(SheetStyleProperty.ImeMode);
            }
        }

        /// <summary>
        /// Same pattern, testing HasImeSentenceMode or the ImeSentenceMode flag.
        /// </summary>
        internal bool ShouldSerializeImeSentenceMode()
        {
            if (this.StyleName != string.Empty)
                return false;
            if (useExtendData)
            {
                GrapeCity.Spreadsheet.Win.SpreadWinExtendData o;
                if (ExtendDataStore.TryGetExtendData(GetStyleId(), out o))
                {
                    StyleExtendData a = o as StyleExtendData;
                    return a == null ? false : a.HasImeSentenceMode();
                }
                return false;
            }
            else
            {
                LoadDirectStyle();
                return styleInfo.IsPropertySet(SheetStyleProperty.ImeSentenceMode);
            }
        }

        /// <summary>
        /// Same pattern, testing HasInputScope or the InputScope flag.
        /// </summary>
        internal bool ShouldSerializeInputScope()
        {
            if (this.StyleName != string.Empty)
                return false;
            if (useExtendData)
            {
                GrapeCity.Spreadsheet.Win.SpreadWinExtendData o;
                if (ExtendDataStore.TryGetExtendData(GetStyleId(), out o))
                {
                    StyleExtendData a = o as StyleExtendData;
                    return a == null ? false : a.HasInputScope();
                }
                return false;
            }
            else
            {
                LoadDirectStyle();
                return styleInfo.IsPropertySet(SheetStyleProperty.InputScope);
            }
        }

        /// <summary>
        /// In extend-data mode, only the presence of a back color for the style id matters; the
        /// color returned is discarded.
        /// </summary>
        internal bool ShouldSerializeBackColor()
        {
            if (this.StyleName != string.Empty)
                return false;
            if (useExtendData)
            {
                Color c;
                return ExtendDataStore.TryGetBackColor(GetStyleId(), out c);
            }
            else
            {
                LoadDirectStyle();
                return styleInfo.IsPropertySet(SheetStyleProperty.BackColor);
            }
        }

        /// <summary>
        /// Same extend-data pattern, testing HasLockBackColor or the LockBackColor flag.
        /// </summary>
        internal bool ShouldSerializeLockBackColor()
        {
            if (this.StyleName != string.Empty)
                return false;
            if (useExtendData)
            {
                GrapeCity.Spreadsheet.Win.SpreadWinExtendData o;
                if (ExtendDataStore.TryGetExtendData(GetStyleId(), out o))
                {
                    StyleExtendData a = o as StyleExtendData;
                    return a == null ? false : a.HasLockBackColor();
                }
                return false;
            }
            else
            {
                LoadDirectStyle();
                return styleInfo.IsPropertySet(SheetStyleProperty.LockBackColor);
            }
        }

        /// <summary>
        /// Same extend-data pattern, testing HasLockForeColor or the LockForeColor flag.
        /// </summary>
        internal bool ShouldSerializeLockForeColor()
        {
            if (this.StyleName != string.Empty)
                return false;
            if (useExtendData)
            {
                GrapeCity.Spreadsheet.Win.SpreadWinExtendData o;
                if (ExtendDataStore.TryGetExtendData(GetStyleId(), out o))
                {
                    StyleExtendData a = o as StyleExtendData;
                    return a == null ? false : a.HasLockForeColor();
                }
                return false;
            }
            else
            {
                LoadDirectStyle();
                return styleInfo.IsPropertySet(SheetStyleProperty.LockForeColor);
            }
        }

        /// <summary>
        /// Same extend-data pattern, testing HasLockFont or the LockFont flag.
        /// </summary>
        internal bool ShouldSerializeLockFont()
        {
            if (this.StyleName != string.Empty)
                return false;
            if (useExtendData)
            {
                GrapeCity.Spreadsheet.Win.SpreadWinExtendData o;
                if (ExtendDataStore.TryGetExtendData(GetStyleId(), out o))
                {
                    StyleExtendData a = o as StyleExtendData;
                    return a == null ? false : a.HasLockFont();
                }
                return false;
            }
            else
            {
                LoadDirectStyle();
                return styleInfo.IsPropertySet(SheetStyleProperty.LockFont);
            }
        }

        /// <summary>
        /// Presence test like the back color check; the fore color returned is discarded.
        /// </summary>
        internal bool ShouldSerializeForeColor()
        {
            if (this.StyleName != string.Empty)
                return false;
            if (useExtendData)
            {
                Color c;
                return ExtendDataStore.TryGetForeColor(GetStyleId(), out c);
            }
            else
            {
                LoadDirectStyle();
                return styleInfo.IsPropertySet(SheetStyleProperty.ForeColor);
            }
        }

        /// <summary>
        /// HasBorder's out kind is discarded; only whether a border exists for the style id decides
        /// the result.
        /// </summary>
        internal bool ShouldSerializeBorder()
        {
            if (this.StyleName != string.Empty)
                return false;
            if (useExtendData)
            {
                int kind;
                return ExtendDataStore.HasBorder(GetStyleId(), out kind);
            }
            else
            {
                LoadDirectStyle();
                return styleInfo.IsPropertySet(SheetStyleProperty.Border);
            }
        }

        /// <summary>
        /// Presence test; the Font found is discarded.
        /// </summary>
        internal bool ShouldSerializeFont()
        {
            if (this.StyleName != string.Empty)
                return false;
            if (useExtendData)
            {
                System.Drawing.Font f;
                return ExtendDataStore.TryGetFont(GetStyleId(), out f);
            }
            else
            {
                LoadDirectStyle();
                return styleInfo.IsPropertySet(SheetStyleProperty.Font);
            }
        }

        /// <summary>
        /// Presence test on the horizontal alignment for the style id.
        /// </summary>
        internal bool ShouldSerializeHorizontalAlignment()
        {
            if (this.StyleName != string.Empty)
                return false;
            if (useExtendData)
            {
                GrapeCity.Spreadsheet.HorizontalAlignment ha;
                return ExtendDataStore.TryGetHorizontalAlignment(GetStyleId(), out ha);
            }
            else
            {
                LoadDirectStyle();
                return styleInfo.IsPropertySet(SheetStyleProperty.HorizontalAlignment);
            }
        }

        /// <summary>
        /// Presence test on the vertical alignment for the style id.
        /// </summary>
        internal bool ShouldSerializeVerticalAlignment()
        {
            if (this.StyleName != string.Empty)
                return false;
            if (useExtendData)
            {
                GrapeCity.Spreadsheet.VerticalAlignment va;
                return ExtendDataStore.TryGetVerticalAlignment(GetStyleId(), out va);
            }
            else
            {
                LoadDirectStyle();
                return styleInfo.IsPropertySet(SheetStyleProperty.VerticalAlignment);
            }
        }

        /// <summary>
        /// Same extend-data pattern, testing HasNoteStyle or the NoteStyle flag.
        /// </summary>
        internal bool ShouldSerializeNoteStyle()
        {
            if (this.StyleName != string.Empty)
                return false;
            if (useExtendData)
            {
                GrapeCity.Spreadsheet.Win.SpreadWinExtendData o;
                if (ExtendDataStore.TryGetExtendData(GetStyleId(), out o))
                {
                    StyleExtendData a = o as StyleExtendData;
                    return a == null ? false : a.HasNoteStyle();
                }
                return false;
            }
            else
            {
                LoadDirectStyle();
                return styleInfo.IsPropertySet(SheetStyleProperty.NoteStyle);
            }
        }

        /// <summary>
        /// Independent of StyleName: true for any non-null, non-empty ErrorText.
        /// </summary>
        internal bool ShouldSerializeErrorText()
        {
            return !string.IsNullOrEmpty(this.ErrorText);
        }

        /// <summary>
        /// Presence test on the locked value for the style id; the bool found is discarded.
        /// </summary>
        internal bool ShouldSerializeLocked()
        {
            if (this.StyleName != string.Empty)
                return false;
            if (useExtendData)
            {
                bool v;
                return ExtendDataStore.TryGetLocked(GetStyleId(), out v);
            }
            else
            {
                LoadDirectStyle();
                return styleInfo.IsPropertySet(SheetStyleProperty.Locked);
            }
        }

        /// <summary>
        /// In extend-data mode, a cell type is serialized when GetCellType finds one for this style
        /// id.
        /// </summary>
        internal bool ShouldSerializeCellType()
        {
            if (this.StyleName != string.Empty)
                return false;
            if (useExtendData)
            {
                return GetCellType(GetStyleId()) != null;
            }
            else
            {
                LoadDirectStyle();
                return styleInfo.IsPropertySet(SheetStyleProperty.CellType);
            }
        }

        /// <summary>
        /// With no named style, this is true for any parent style name other than "".
        /// </summary>
        private bool ShouldSerializeParentStyleName()
        {
            if (this.StyleName != string.Empty)
                return false;
            return !ParentStyleName.Equals("");
        }

        /// <summary>
        /// Delegates to the virtual method; the base returns false, so Text is not serialized
        /// unless a derived cell overrides it.
        /// </summary>
        private bool ShouldSerializeText()
        {
            return ShouldSerializeTextInternal();
        }

        internal virtual bool ShouldSerializeTextInternal()
        {
            return false;
        }

        /// <summary>
        /// Value is written only when Formula and FormulaArray are both null or empty and Value is
        /// not null, so a cell holding a formula does not write its value.
        /// </summary>
        private bool ShouldSerializeValue()
        {
            object obj = this.Value;
            return (string.IsNullOrEmpty(FormulaArray) && string.IsNullOrEmpty(Formula) && obj != null);
        }

        /// <summary>
        /// Same extend-data pattern, testing HasCellPadding or the CellPadding flag.
        /// </summary>
        internal bool ShouldSerializeCellPadding()
        {
            if (this.StyleName != string.Empty)
                return false;
            if (useExtendData)
            {
                GrapeCity.Spreadsheet.Win.SpreadWinExtendData o;
                if (ExtendDataStore.TryGetExtendData(GetStyleId(), out o))
                {
                    StyleExtendData a = o as StyleExtendData;
                    return a == null ? false : a.HasCellPadding();
                }
                return false;
            }
            else
            {
                LoadDirectStyle();
                return styleInfo.IsPropertySet(SheetStyleProperty.CellPadding);
            }
        }

        /// <summary>
        /// The public Reset methods only call their virtual Core method, so derived cells can
        /// change the behaviour.
        /// </summary>
        public void ResetNoteIndicatorColor()
        {
            ResetNoteIndicatorColorCore();
        }

        /// <summary>
        /// Clears the note indicator color over the cell's range, visiting each position that
        /// IsValid accepts. In extend-data mode it skips a position when the store has no entry or
        /// the property is not set; continue moves on to the next column.
        /// </summary>
        internal virtual void ResetNoteIndicatorColorCore()
        {
            if (useExtendData)
            {
                for (int r = viewrow; r <= viewrow2; r++)
                    for (int c = viewcolumn; c <= viewcolumn2; c++)
                        if (IsValid(r, c))
                        {
                            GrapeCity.Spreadsheet.Win.SpreadWinExtendData o;
                            int i = GetStyleId();
                            if (ExtendDataStore.TryGetExtendData(i, out o))
                            {
                                StyleExtendData a = o as StyleExtendData;
                                if (a == null || !a.HasNoteIndicatorColor())
                                    continue;
                                // The entry is cloned before the reset so the stored
                                // StyleExtendData is not changed in place. ResetExtendData builds
                                // the result from the clone, and its return value goes to
                                // ApplyStyleId along with the old id i.
                                a = a.CloneInternal() as StyleExtendData;
                                a.ResetNoteIndicatorColor();
                                // 8192 is the constant this reset passes to ApplyStyleId. The
                                // other Reset methods pass their own values, such as 1 << 17 for
                                // size and 1 << 19 for position.
                                this.sheetView.Worksheet.ApplyStyleId(rowField, columnField, i, ExtendDataStore.ResetExtendData(i, a, false), this.GetStyleModel(), this.isGroupStyle, 8192, false, false, true);
                            }
                        }
            }
            else
            {
                // do each cell individually, had to implement this way so some of the attributes were cleared while others were not.
                for (int r = viewrow; r <= viewrow2; r++)
                    for (int c = viewcolumn; c <= viewcolumn2; c++)
                        if (IsValid(r, c))
                        {
                            // In direct mode each position loads styleInfo, clears the one
                            // property and saves it back, so other properties in the same style
                            // are kept.
                            LoadDirectStyle();
                            styleInfo.ResetNoteIndicatorColor();
                            SaveDirectStyle();
                        }
            }
        }

        public void ResetNoteIndicatorSize()
        {
            ResetNoteIndicatorSizeCore();
        }

        /// <summary>
        /// Same flow as the note indicator color reset, testing HasNoteIndicatorSize and passing 1
        /// &lt;&lt; 17 to ApplyStyleId.
        /// </summary>
        internal virtual void ResetNoteIndicatorSizeCore()
        {
            if (useExtendData)
            {
                for (int r = viewrow; r <= viewrow2; r++)
                    for (int c = viewcolumn; c <= viewcolumn2; c++)
                        if (IsValid(r, c))
                        {
                            GrapeCity.Spreadsheet.Win.SpreadWinExtendData o;
                            int i = GetStyleId();
                            if (ExtendDataStore.TryGetExtendData(i, out o))
                            {
                                StyleExtendData a = o as StyleExtendData;
                                if (a == null || !a.HasNoteIndicatorSize())
                                    continue;
                                // Clone first so the stored entry is not modified in place.
                                a = a.CloneInternal() as StyleExtendData;
                                a.ResetNoteIndicatorSize();
                                this.sheetView.Worksheet.ApplyStyleId(rowField, columnField, i, ExtendDataStore.ResetExtendData(i, a, false), this.GetStyleModel(), this.isGroupStyle, 1 << 17, false, false, true);
                            }
                        }
            }
            else
            {
                // do each cell individually, had to implement this way so some of the attributes were cleared while others were not.
                for (int r = viewrow; r <= viewrow2; r++)
                    for (int c = viewcolumn; c <= viewcolumn2; c++)
                        if (IsValid(r, c))
                        {
                            LoadDirectStyle();
                            styleInfo.ResetNoteIndicatorSize();
                            SaveDirectStyle();
                        }
            }
        }

        public void ResetTextIndent()
        {
            ResetTextIndentCore();
        }

        /// <summary>
        /// Unlike the other extend-data resets, there is no presence check. ResetAlignment clears
        /// only the Indent attribute for the style id, and ApplyStyleId gets -1 as its constant.
        /// </summary>
        internal virtual void ResetTextIndentCore()
        {
            if (useExtendData)
            {
                for (int r = viewrow; r <= viewrow2; r++)
                    for (int c = viewcolumn; c <= viewcolumn2; c++)
                        if (IsValid(r, c))
                        {
                            int i = GetStyleId();
                            this.sheetView.Worksheet.ApplyStyleId(rowField, columnField, i, ExtendDataStore.ResetAlignment(i, GrapeCity.Spreadsheet.AlignmentAttributes.Indent, false), this.GetStyleModel(), this.isGroupStyle, -1, false, false, true);
                        }
            }
            else
            {

                // do each cell individually, had to implement this way so some of the attributes were cleared while others were not.
                for (int r = viewrow; r <= viewrow2; r++)
                    for (int c = viewcolumn; c <= viewcolumn2; c++)
                        if (IsValid(r, c))
                        {
                            LoadDirectStyle();
                            styleInfo.ResetTextIndent();
                            SaveDirectStyle();
                        }
            }
        }

        public void ResetNoteIndicatorPosition()
        {
            ResetNoteIndicatorPositionCore();
        }

        /// <summary>
        /// Same flow as the other resets, testing HasNoteIndicatorPosition and passing 1 &lt;&lt;
        /// 19.
        /// </summary>
        internal virtual void ResetNoteIndicatorPositionCore()
        {
            if (useExtendData)
            {
                for (int r = viewrow; r <= viewrow2; r++)
                    for (int c = viewcolumn; c <= viewcolumn2; c++)
                        if (IsValid(r, c))
                        {
                            GrapeCity.Spreadsheet.Win.SpreadWinExtendData o;
                            int i = GetStyleId();
                            if (ExtendDataStore.TryGetExtendData(i, out o))
                            {
                                StyleExtendData a = o as StyleExtendData;
                                if (a == null || !a.HasNoteIndicatorPosition())
                                    continue;
                                a = a.CloneInternal() as StyleExtendData;
                                a.ResetNoteIndicatorPosition();
                                this.sheetView.Worksheet.ApplyStyleId(rowField, columnField, i, ExtendDataStore.ResetExtendData(i, a, false), this.GetStyleModel(), this.isGroupStyle, 1 << 19, false, false, true);
                            }
                        }
            }
            else
            {
                // do each cell individually, had to implement this way so some of the attributes were cleared while others were not.
                for (int r = viewrow; r <= viewrow2; r++)
                    for (int c = viewcolumn; c <= viewcolumn2; c++)
                        if (IsValid(r, c))
                        {
                            LoadDirectStyle();
                            styleInfo.ResetNoteIndicatorPosition();
                            SaveDirectStyle();
                        }
            }

            // Runs once after the loops in both modes, even when no position had a position set.
            InvalidateStickyNote();
        }

        public void ResetCanFocus()
        {
            ResetCanFocusCore();
        }

        /// <summary>
        /// Same flow, testing HasCanFocus and passing 1 &lt;&lt; 14.
        /// </summary>
        internal virtual void ResetCanFocusCore()
        {
            if (useExtendData)
            {
                for (int r = viewrow; r <= viewrow2; r++)
                    for (int c = viewcolumn; c <= viewcolumn2; c++)
                        if (IsValid(r, c))
                        {
                            GrapeCity.Spreadsheet.Win.SpreadWinExtendData o;
                            int i = GetStyleId();
                            if (ExtendDataStore.TryGetExtendData(i, out o))
                            {
                                StyleExtendData a = o as StyleExtendData;
                                if (a == null || !a.HasCanFocus())
                                    continue;
                                a = a.CloneInternal() as StyleExtendData;
                                a.ResetCanFocus();
                                this.sheetView.Worksheet.ApplyStyleId(rowField, columnField, i, ExtendDataStore.ResetExtendData(i, a, false), this.GetStyleModel(), this.isGroupStyle, 1 << 14, false, false, true);
                            }
                        }
            }
            else
            {
                // do each cell individually, had to implement this way so some of the attributes were cleared while others were not.
                for (int r = viewrow; r <= viewrow2; r++)
                    for (int c = viewcolumn; c <= viewcolumn2; c++)
                        if (IsValid(r, c))
                        {
                            LoadDirectStyle();
                            styleInfo.ResetCanFocus();
                            SaveDirectStyle();
                        }
            }
        }

        public void ResetNoteStyle()
        {
            ResetNoteStyleCore();
        }

        /// <summary>
        /// Resets the note style over the range. Unlike the other resets, every valid position also
        /// drops the active windowless object when it is the CellNote at that position, with view
        /// coordinates converted to model coordinates. This happens whether or not a note style was
        /// set.
        /// </summary>
        internal virtual void ResetNoteStyleCore()
        {
            // get the autoupdate notes flag
            bool update = sheetView.AutoUpdateNotes;

            // AutoUpdateNotes is read once above, so the same choice applies to every position in
            // the loop.
            if (useExtendData)
            {
                for (int r = viewrow; r <= viewrow2; r++)
                    for (int c = viewcolumn; c <= viewcolumn2; c++)
                        if (IsValid(r, c))
                        {
                            GrapeCity.Spreadsheet.Win.SpreadWinExtendData o;
                            int i = GetStyleId();
                            if (ExtendDataStore.TryGetExtendData(i, out o))
                            {
                                StyleExtendData a = o as StyleExtendData;
                                if (a != null && a.HasNoteStyle())
                                {
                                    a = a.CloneInternal() as StyleExtendData;
                                    a.ResetNoteStyle();
                                    // Passes 1 << 11 to ApplyStyleId, and only for entries that
                                    // actually had a note style.
                                    this.sheetView.Worksheet.ApplyStyleId(rowField, columnField, i, ExtendDataStore.ResetExtendData(i, a, false), this.GetStyleModel(), this.isGroupStyle, 1 << 11, false, false, true);
                                }
                            }

                            // remove the note if it's active
                            if (sheetView.RalraNo.ActiveWindowlessObject is FarPoint.Win.Spread.DrawingSpace.Internal.CellNote && sheetView.RalraNo.ActiveWindowlessObject == sheetView.NotesContainer.FindNoteAt(sheetView.GetModelRowFromViewRow(r), sheetView.GetModelColumnFromViewColumn(c)))
                                sheetView.RalraNo.ActiveWindowlessObject = null;

                            // When auto-update is on, the note at (r, c) is refreshed right after
                            // its style is reset.
                            if (update)
                                sheetView.UpdateNotes(r, c, true);
                        }
            }
            else
            {
                // do each cell individually, had to implement this way so some of the attributes were cleared while others were not.
                for (int r = viewrow; r <= viewrow2; r++)
                    for (int c = viewcolumn; c <= viewcolumn2; c++)
                        if (IsValid(r, c))
                        {
                            // Direct mode repeats the per-position load, reset and save, followed
                            // by the same active-note and update handling.
                            LoadDirectStyle();
                            styleInfo.ResetNoteStyle();
                            SaveDirectStyle();

                            // remove the note if it's active
                            if (sheetView.RalraNo.ActiveWindowlessObject is FarPoint.Win.Spread.DrawingSpace.Internal.CellNote && sheetView.RalraNo.ActiveWindowlessObject == sheetView.NotesContainer.FindNoteAt(sheetView.GetModelRowFromViewRow(r), sheetView.GetModelColumnFromViewColumn(c)))
                                sheetView.RalraNo.ActiveWindowlessObject = null;

                            if (update)
                                sheetView.UpdateNotes(r, c, true);
                        }
            }
        }

        public void ResetParentStyleName()
        {
            ResetParentStyleNameCore();
        }

        /// <summary>
        /// Same flow as the other resets, clearing the parent with HasParent and ResetParent and
        /// passing 1 &lt;&lt; 10 to ApplyStyleId.
        /// </summary>
        internal virtual void ResetParentStyleNameCore()
        {
            if (useExtendData)
            {
                for (int r = viewrow; r <= viewrow2; r++)
                    for (int c = viewcolumn; c <= viewcolumn2; c++)
                        if (IsValid(r, c))
                        {
                            GrapeCity.Spreadsheet.Win.SpreadWinExtendData o;
                            int i = GetStyleId();
                            if (ExtendDataStore.TryGetExtendData(i, out o))
                            {
                                StyleExtendData a = o as StyleExtendData;
                                if (a == null || !a.HasParent())
                                    continue;
                                a = a.CloneInternal() as StyleExtendData;
                                a.ResetParent();
                                this.sheetView.Worksheet.ApplyStyleId(rowField, columnField, i, ExtendDataStore.ResetExtendData(i, a, false), this.GetStyleModel(), this.isGroupStyle, 1 << 10, false, false, true);
                            }
                        }
            }
            else
            {
                // do each cell individually, had to implement this way so some of the attributes were cleared while others were not.
                for (int r = viewrow; r <= viewrow2; r++)
                    for (int c = viewcolumn; c <= viewcolumn2; c++)
                        if (IsValid(r, c))
                        {
                            LoadDirectStyle();
                            styleInfo.ResetParent();
                            SaveDirectStyle();
                        }
            }
        }

        public void ResetVisualStyles()
        {
            // The Core method's name is ResetVisualStyleCore, singular, unlike the public
            // ResetVisualStyles.
            ResetVisualStyleCore();
        }

        /// <summary>
        /// Same flow, testing HasVisualStyles and passing 1 &lt;&lt; 15.
        /// </summary>
        internal virtual void ResetVisualStyleCore()
        {
            if (useExtendData)
            {
                for (int r = viewrow; r <= viewrow2; r++)
                    for (int c = viewcolumn; c <= viewcolumn2; c++)
                        if (IsValid(r, c))
                        {
                            GrapeCity.Spreadsheet.Win.SpreadWinExtendData o;
                            int i = GetStyleId();
                            if (ExtendDataStore.TryGetExtendData(i, out o))
                            {
                                StyleExtendData a = o as StyleExtendData;
                                if (a == null || !a.HasVisualStyles())
                                    continue;
                                a = a.CloneInternal() as StyleExtendData;
                                a.ResetVisualStyles();
                                this.sheetView.Worksheet.ApplyStyleId(rowField, columnField, i, ExtendDataStore.ResetExtendData(i, a, false), this.GetStyleModel(), this.isGroupStyle, 1 << 15, false, false, true);
                            }
                        }
            }
            else
            {
                // do each cell individually, had to implement this way so some of the attributes were cleared while others were not.
                for (int r = viewrow; r <= viewrow2; r++)
                    for (int c = viewcolumn; c <= viewcolumn2; c++)
                        if (IsValid(r, c))
                        {
                            LoadDirectStyle();
                            styleInfo.ResetVisualStyles();
                            SaveDirectStyle();
                        }
            }
        }

        /// <summary>
        /// Public wrapper like the other Reset methods here, delegating to ResetCellPaddingCore.
        /// </summary>
        public void ResetCellPadding()
        {
            ResetCellPaddingCore();
        }
    }

}
