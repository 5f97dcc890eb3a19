/*
 * Builds the per-sheet data an Excel writer pulls when exporting a spread: row and column records
 * with size, hidden state and style index, conditional format ranges with their condition
 * formulas, styles and operator codes, and sheet-wide settings such as iteration limit, default
 * sizes, dimensions and extern names. Each getter reads spread.Sheets[sheet], fills the caller's
 * lists or ref parameters, and returns true. When headers are saved, header rows and columns come
 * first and every data index is shifted by the header count, so the same offsets recur in axis
 * records, conditional ranges and dimensions. The cached dyPixelsPerInch field is measured once
 * and shared by every pixel-to-twips conversion.
 */
namespace FarPoint.Web.Spread {
    using System;
    using System.Collections;
    using System.Drawing;
    using System.Globalization;
    using FarPoint.CalcEngine;
    using FarPoint.Excel;
    using FarPoint.Web.Spread.Model;

    /// <summary>
    /// A helper class for sheet view serialization and deserialization.
    /// </summary>
    partial class Excel: JalneFenRead,JalneFenBiffRead,JalneFenWrite,JalneFenXml, JalneFenBiffWrite,IParseFormatHandler {

        /// <summary>
        /// Appends records for rows (rowAxis) or columns to indexList, sizeList, hiddenList and
        /// styleIndexList, and a formatted flag to isStyleFormattedList on the paths that compute
        /// one. Header entries come first with indices from 0, then data entries at sheetI +
        /// headerCount. A data entry is emitted only when it has its own style, is hidden or has an
        /// explicit size, or when the sheet-level style rules out a shared default. maxColumnSet
        /// receives the highest data column index with such a setting, and stays 0 for the row
        /// axis.
        /// </summary>
        public bool ExcelGetAxisInfo(short sheet, ArrayList indexList, ArrayList sizeList, ArrayList hiddenList, ArrayList styleIndexList, ArrayList isStyleFormattedList,
            bool rowAxis, ref int maxColumnSet) {
            ISheetAxisModel axisModel=null;
            SheetView sheetView=spread.Sheets[sheet];
            StyleInfo info=null;
            int max;
            int headerCount=0;
            int i;
            // cellNotDefaultList and cellStyleIndexList are read as parallel lists: entry k pairs
            // a TriCoord with the style index at the same position.
            int styleNotDefaultsCount=cellNotDefaultList.Count;
            // Positions in cellNotDefaultList of this sheet's axis-level entries: whole rows (Col
            // == -1) for the row axis, whole columns (Row == -1) for the column axis, excluding
            // the sheet-wide entry.
            ArrayList notDefaultSheetIndex=new ArrayList();
            int notDefaultIndexCount=0;
            // Style index of the sheet-wide entry, where both Row and Col are -1; stays -1 if the
            // sheet has none.
            short rootIndex=-1;
            // Only the column axis can clear this; for rows it stays true, so row records are
            // emitted only where a row has its own style, visibility or size.
            bool allSameStyle=true;
            int notDefSheetI=0;
            int headersAxisModel=0;
            int sheetI=0;
            maxColumnSet=0;

            // if the header is to be saved
            if (IsSaveColumnHeaders() && rowAxis) {
                // Header rows precede data rows in the output, so headerCount shifts every data
                // row index.
                headerCount=sheetView.ColumnHeader.RowCount;
            } else if (IsSaveRowHeaders() && !rowAxis) {
                headerCount=sheetView.RowHeader.ColumnCount;
            }
            

            if (rowAxis) {
                // Caps at the worksheet size of the target format: 1048576 rows for the 2007
                // format, 65536 otherwise.
                max=ExportingTo == ExcelVersion.Excel2007 ? 1048576 : 65536;
                // only export rows up to the max limit of the excel file
                max = Math.Min(max, sheetView.RowCount);
                axisModel = (ISheetAxisModel)sheetView.RowAxisModel;
            } else {
                // Same cap for columns: 16384 for the 2007 format, 256 otherwise.
                max = ExportingTo == ExcelVersion.Excel2007 ? 16384 : 256;
                // only export columns up to the max limit of the excel file
                max = Math.Min(max, sheetView.ColumnCount);
                axisModel = (ISheetAxisModel)sheetView.ColumnAxisModel;

                // The sheet's own direct style at (-1,-1). If it or its named parent sets any
                // visible or lock property, or the sheet has a back color, columns cannot share a
                // default style and every column gets a record.
                StyleInfo sheetViewInfo=sheetView.StyleModel.GetDirectInfo(-1,-1, null);
                bool directSheetStyleIsSafe=true;
                if (sheetViewInfo != null) {
                    StyleInfo parent=null;
                    if (sheetView.NamedStyles!=null) {
                        parent=(StyleInfo)sheetView.NamedStyles.Find(sheetViewInfo.Parent);
                    }
                    // A named parent style that sets any of these properties also marks the sheet
                    // style as not shareable.
                    if (parent != null) {
                        if (parent.IsPropertySet(SheetStyleProperty.BackColor) ||
                            parent.IsPropertySet(SheetStyleProperty.Border) ||
                            parent.IsPropertySet(SheetStyleProperty.Font) ||
                            parent.IsPropertySet(SheetStyleProperty.ForeColor) ||
                            parent.IsPropertySet(SheetStyleProperty.Formatter) ||
                            parent.IsPropertySet(SheetStyleProperty.HorizontalAlign) ||
                            parent.IsPropertySet(SheetStyleProperty.VerticalAlign) ||
                            parent.IsPropertySet(SheetStyleProperty.Locked)) {
                            directSheetStyleIsSafe=false;
                        }
                    }
                }
                // A missing direct style clears allSameStyle as well, so every column then gets a
                // record, using rootIndex where it has no entry of its own.
                if (sheetViewInfo == null || 
                    (sheetViewInfo.IsPropertySet(SheetStyleProperty.BackColor) ||
                    sheetViewInfo.IsPropertySet(SheetStyleProperty.Border) ||
                    sheetViewInfo.IsPropertySet(SheetStyleProperty.Font) ||
                    sheetViewInfo.IsPropertySet(SheetStyleProperty.ForeColor) ||
                    sheetViewInfo.IsPropertySet(SheetStyleProperty.Formatter) ||
                    sheetViewInfo.IsPropertySet(SheetStyleProperty.HorizontalAlign) ||
                    sheetViewInfo.IsPropertySet(SheetStyleProperty.VerticalAlign) ||
                    (!sheetView.BackColor.IsEmpty ||
                    sheetViewInfo.IsPropertySet(SheetStyleProperty.Locked)) || !directSheetStyleIsSafe)) {
                    allSameStyle=false;
                }
            }

            notDefSheetI=0;
            // Sorts this sheet's not-default entries: axis-level ones are remembered by position,
            // and the sheet-wide one sets rootIndex. If several sheet-wide entries exist, the last
            // one wins.
            for(;notDefSheetI < styleNotDefaultsCount; notDefSheetI++) {
                TriCoord crd=(TriCoord)cellNotDefaultList[notDefSheetI];
                if (rowAxis && crd.Sheet==sheet && crd.Col == -1) {
                    if (crd.Row != -1)
                        notDefaultSheetIndex.Add(notDefSheetI);
                    else
                        rootIndex=(short)cellStyleIndexList[notDefSheetI];
                } else if( !rowAxis && crd.Sheet==sheet && crd.Row== -1) {
                    if (crd.Col != -1)
                        notDefaultSheetIndex.Add(notDefSheetI);
                    else
                        rootIndex=(short)cellStyleIndexList[notDefSheetI];
                }
            }
            notDefaultIndexCount=notDefaultSheetIndex.Count;
            if ((IsSaveColumnHeaders() && rowAxis) || (IsSaveRowHeaders() && !rowAxis)) {
                ISheetAxisModel model=null;
                bool visible;
                // Headers have their own axis model: for rows, the rows of the column header; for
                // columns, the columns of the row header.
                model=(rowAxis)?sheetView.ColumnHeaderRowAxisModel : sheetView.RowHeaderColumnAxisModel;
                for(i=0; i < headerCount; i++) {
                    bool seenInNotDefaultsListForThisIndex=false;
                    headersAxisModel=0;
                    // Scans from the start for each header index i and stops at the first entry
                    // matching the unshifted header index.
                    for(; headersAxisModel < notDefaultIndexCount; headersAxisModel++) {
                        int idx=(int)notDefaultSheetIndex[headersAxisModel];
                        TriCoord def=(TriCoord)cellNotDefaultList[idx];
                        if (rowAxis && def.Row!=i)
                            continue;
                        if (!rowAxis && def.Col != i)
                            continue;
                        short xfindex=(short)cellStyleIndexList[idx];

                        seenInNotDefaultsListForThisIndex=true;
                        if (!rowAxis) {
                            if (def.Col==i)
                                styleIndexList.Add((short)cellStyleIndexList[idx]); break;
                        } else {
                            if(xfindex==-2) { // style deleted - use default
                                styleIndexList.Add((short)-1);
                                isStyleFormattedList.Add(false);
                                continue;
                            }
                            styleIndexList.Add(xfindex);
                            // A matched header row counts as formatted if its style sets a
                            // property to a value different from the sheet's direct style; with no
                            // direct style it always counts as formatted.
                            StyleInfo direct=sheetView.StyleModel.GetDirectInfo(-1,-1, null);
                            info=(StyleInfo)(styleList[xfindex]);
                            if (direct==null)
                                isStyleFormattedList.Add(true);
                            else if (info.IsPropertySet(SheetStyleProperty.BackColor) && info.BackColor != direct.BackColor ||
                                info.IsPropertySet(SheetStyleProperty.Border) && info.Border != direct.Border ||
                                info.IsPropertySet(SheetStyleProperty.ForeColor) && info.ForeColor != direct.ForeColor ||
                                info.IsPropertySet(SheetStyleProperty.Locked) && info.Locked != direct.Locked ||
                                info.IsPropertySet(SheetStyleProperty.HorizontalAlign) && info.HorizontalAlign != direct.HorizontalAlign ||
                                info.IsPropertySet(SheetStyleProperty.VerticalAlign) && info.VerticalAlign != direct.VerticalAlign ||
                                info.IsPropertySet(SheetStyleProperty.Font) && info.Font != direct.Font)
                                isStyleFormattedList.Add(true);
                            else
                                isStyleFormattedList.Add(false);
                        }
                        break;
                    }

                    
                    // Visibility of the header as a whole; a hidden header marks each of its rows
                    // or columns hidden.
                    if (rowAxis)
                        visible=sheetView.ColumnHeaderVisible;
                    else
                        visible=sheetView.RowHeaderVisible;

                    // A header entry is written when styles are not shared, it has its own style,
                    // visibility or size, or the whole header is hidden.
                    if (!allSameStyle || seenInNotDefaultsListForThisIndex || model.IsPropertySet(i, SheetAxisProperty.Visible) || !visible || model.IsPropertySet(i, SheetAxisProperty.Size)) {
                        // Without its own entry it takes -1 (default) when styles are shared,
                        // otherwise the sheet-wide rootIndex.
                        if (!seenInNotDefaultsListForThisIndex) {
                            if (allSameStyle)
                                styleIndexList.Add((short)-1);
                            else
                                styleIndexList.Add(rootIndex);
                        }
                        int size=model.GetSize(i);
                        indexList.Add(i);
                        // A hidden entry whose size is 0 is written with the axis default size
                        // from GetSize(-1).
                        if (!model.GetVisible(i) || !visible) {
                            if (size==0)
                                size=model.GetSize(-1);
                            hiddenList.Add(true);
                        } else
                            hiddenList.Add(false);

                        if (rowAxis) {
                            // dyPixelsPerInch is -1 until first needed; it is then measured once
                            // from the DpiY of a 1x1 bitmap's Graphics and reused by later calls.
                            if (dyPixelsPerInch==-1) {
                                Bitmap bm=new Bitmap(1,1);
                                Graphics graphics=Graphics.FromImage(bm);
                                dyPixelsPerInch=(int)Convert.ToDouble(graphics.DpiY, CultureInfo.InvariantCulture);
                                bm.Dispose();
                                graphics.Dispose();
                            }
                            // [1]  convert pixel to inches first
                            // [2]  and then inches to twips (1 inch = 1440 twips)
                            double pixel=Convert.ToDouble(size, CultureInfo.InvariantCulture);
                            // Example: a 20 pixel row at 96 DPI gives 20 * 1440 / 96 = 300 twips.
                            pixel=(pixel*1440)/dyPixelsPerInch;
                            // Convert.ToUInt16 rounds to the nearest integer, ties to even, and
                            // throws OverflowException above 65535.
                            size=Convert.ToUInt16(pixel, CultureInfo.InvariantCulture);
                            sizeList.Add(size);
                        } else {
                            // Column widths are passed on in the axis model's units without
                            // conversion.
                            sizeList.Add(size);
                        }
                    }
                    
                }
            }

            notDefSheetI=0;
            sheetI=0;
            // Walks data indices in order, moving notDefSheetI through the axis-level entries in
            // step. The walk only moves forward, so it relies on those entries being in ascending
            // row or column order; their coordinates include the header offset, hence the
            // comparison with sheetI + headerCount.
            for (; sheetI < max; sheetI++) {
                bool seenInNotDefaultList=false;
                // With no axis-level entries, every index falls through to the default handling
                // below.
                if (notDefaultIndexCount > 0) {
                    TriCoord crd=(TriCoord)cellNotDefaultList[(int)(notDefaultSheetIndex[notDefSheetI])];
                    if (rowAxis) {
                        // Skips entries below the current index, stopping at the last entry so
                        // notDefSheetI stays in range.
                        for(;crd.Row < sheetI+headerCount && notDefSheetI+1 < notDefaultIndexCount;)
                            crd=(TriCoord)cellNotDefaultList[(int)(notDefaultSheetIndex[++notDefSheetI])];
                        // An exact match gives this row its own style index, flagged as formatted
                        // when that style sets any visible or lock property.
                        if (crd.Row==sheetI+headerCount) {
                            seenInNotDefaultList=true;
                            styleIndexList.Add((short)cellStyleIndexList[(int)(notDefaultSheetIndex[notDefSheetI])]);
                            info=(StyleInfo)styleList[(short)cellStyleIndexList[(int)(notDefaultSheetIndex[notDefSheetI])]];
                            if (info.IsPropertySet(SheetStyleProperty.BackColor) ||
                                info.IsPropertySet(SheetStyleProperty.Border) ||
                                info.IsPropertySet(SheetStyleProperty.ForeColor) ||
                                info.IsPropertySet(SheetStyleProperty.Border) ||
                                info.IsPropertySet(SheetStyleProperty.Locked) ||
                                info.IsPropertySet(SheetStyleProperty.HorizontalAlign) ||
                                info.IsPropertySet(SheetStyleProperty.VerticalAlign) ||
                                info.IsPropertySet(SheetStyleProperty.Font))
                                isStyleFormattedList.Add(true);
                            else
                                isStyleFormattedList.Add(false);
                        }
                    } else {
                        // Same forward walk for columns; a matched column adds its style index
                        // here.
                        if(crd.Col < sheetI+headerCount)
                            for(;crd.Col < sheetI+headerCount && notDefSheetI+1 < notDefaultIndexCount;)
                                crd=(TriCoord)cellNotDefaultList[(int)(notDefaultSheetIndex[++notDefSheetI])];
                        if (crd.Col==sheetI+headerCount) {
                            seenInNotDefaultList=true;
                            styleIndexList.Add((short)cellStyleIndexList[(int)(notDefaultSheetIndex[notDefSheetI])]);
                        }
                    }
                }
                // see if visible
                bool visible=true;
                // When auto-filter buttons are exported, row visibility comes from the sheet's
                // GetRowVisible; otherwise, and for every column, it comes from the axis model.
                if(rowAxis && (saveFlags & ExcelSaveFlags.IncludeAutoFilterButtons)==ExcelSaveFlags.IncludeAutoFilterButtons) {
                    if(!sheetView.GetRowVisible(sheetI)) visible=false;

                }else if(!axisModel.GetVisible(sheetI)) visible=false;

                bool isSize = false;
                // isSize marks an index that needs its own record: its own style, hidden, or an
                // explicit size.
                if (seenInNotDefaultList || !visible || axisModel.IsPropertySet(sheetI, SheetAxisProperty.Size)) {
                    isSize = true;
                    // maxColumnSet tracks the highest such data column, without the header offset.
                    if (!rowAxis && sheetI > maxColumnSet)
                        maxColumnSet = sheetI;
                }

                // If styles are not shared, every index gets a record even without settings of its
                // own.
                if (!allSameStyle || isSize) {
                    if (!seenInNotDefaultList) {
                        // Default style -1, not formatted, when styles are shared; otherwise the
                        // sheet-wide rootIndex, marked formatted.
                        if (allSameStyle) {
                            styleIndexList.Add((short)-1);
                            isStyleFormattedList.Add(false);
                        } else {
                            styleIndexList.Add(rootIndex);
                            isStyleFormattedList.Add(true);
                        }
                    }
                    int size=axisModel.GetSize(sheetI);
                    if (!visible) {
                        // Same zero-size fallback to the axis default as for header entries.
                        if (size==0)
                            size=axisModel.GetSize(-1);
                        hiddenList.Add(true);
                    } else
                        hiddenList.Add(false);

                    // Row heights get the same pixel-to-twips conversion as header rows above.
                    if (rowAxis) {
                        if (dyPixelsPerInch==-1) {
                            Bitmap bm=new Bitmap(1,1);
                            Graphics graphics=Graphics.FromImage(bm);
                            dyPixelsPerInch=(int)Convert.ToDouble(graphics.DpiY, CultureInfo.InvariantCulture);
                            bm.Dispose();
                            graphics.Dispose();
                        }
                        // [1]  convert pixel to inches first
                        // [2]  and then inches to twips (1 inch = 1440 twips)
                        double pixel=Convert.ToDouble(size, CultureInfo.InvariantCulture);
                        pixel=(pixel*1440)/dyPixelsPerInch;
                        size=Convert.ToUInt16(pixel, CultureInfo.InvariantCulture);
                        sizeList.Add(size);
                    } else {
                        sizeList.Add(size);
                    }
                    // The index is written with the header offset, so data entries follow the
                    // header entries.
                    indexList.Add(sheetI + headerCount);
                }
            }
            // adding a ColumnWidth record to store default column width
            if (!rowAxis) {
                // Written only when 1 to 255 columns are exported; the null index sets this record
                // apart from per-column ones, and it carries the axis default size and rootIndex,
                // unhidden.
                if (max > 0 && max < 256) {
                    styleIndexList.Add(rootIndex);
                    int size=axisModel.GetSize(-1);
                    sizeList.Add(size);
                    hiddenList.Add(false);
                    indexList.Add(null);
                }
            } 
            return true;
        }

        /// <summary>
        /// Converts one range's conditional formats to text formulas for the XML format. Each
        /// format yields first and last condition strings from the CalcEngine Parser, an XF entry
        /// built from the format's own style, and a byte operator code. The four per-format lists
        /// are appended to the output lists as single items only after every format succeeds, so an
        /// exception leaves the outputs unchanged.
        /// </summary>
        private bool GetExcelConditionalFormulasXML(SheetView sheetView, DefaultSheetDataModel ddm, ConditionalFormat[] cf, 
            short sheet, int row, int column, ArrayList columnHeaderRows, ArrayList rowHeaderColumns, ArrayList externSources,
            ArrayList xfList, ArrayList firstConditionList, ArrayList lastConditionList, ArrayList opList) {

            bool result = true;
            ArrayList xfEntries = new ArrayList();
            ArrayList expList1 = new ArrayList();
            ArrayList expList2 = new ArrayList();
            ArrayList ops = new ArrayList();

            FarPoint.CalcEngine.Parser p = new FarPoint.CalcEngine.Parser();

            foreach (ConditionalFormat format in cf) {
                ExcelFormula rtm = new ExcelFormula(sheet, row, column, columnHeaderRows, rowHeaderColumns, externSources);
                // use RTM to adjust range offset
                string formula = null;
                Expression exp = null;

                rtm.NamedExpressionList = customNameList;
                rtm.SubstituteNames = substituteNames;
                rtm.HasExternNames = workbookHasExternNames;

                // [C1]
                if (format.FirstConditionExpression != null) {

                    exp = format.FirstConditionExpression;
                    // IsFalse has no operator of its own: the condition is wrapped as
                    // NOT(condition) and written with the same code as IsTrue.
                    if (format.ComparisonOperator == ComparisonOperator.IsFalse) {
                        exp = new FunctionExpression(new NotFunctionInfo(), new Expression[] { format.FirstConditionExpression });
                    }

                    formula = p.Unparse(exp, 0, 0, false);
                } else {
                    // Without a stored expression, the text condition is parsed relative to (row,
                    // column); the callers pass -1 for the index that spans a whole row or column.
                    exp = ddm.ParseFormula(row, column, format.FirstCondition);
                    if (format.ComparisonOperator == ComparisonOperator.IsFalse) {
                        exp = new FunctionExpression(new NotFunctionInfo(), new Expression[] { exp });
                    }

                    formula = p.Unparse(exp, 0, 0, false);

                }
                expList1.Add(formula);

                // [C2]
                if (format.LastConditionExpression != null) {
                    // The second condition is unparsed without NOT wrapping and is produced for
                    // every format, whatever the operator.
                    formula = p.Unparse(format.LastConditionExpression, 0, 0, false);
                } else {
                    formula = p.Unparse(ddm.ParseFormula(row, column, format.LastCondition), 0, 0, false);
                }
                expList2.Add(formula);

                // Style
                xfEntries.Add(XFFromStyle(format.Style, sheetView.DefaultStyle, false));

                // [Op]
                switch (format.ComparisonOperator) {
                    // Each listed operator maps to a fixed byte code written as is; IsTrue and
                    // IsFalse share one code because IsFalse was already turned into NOT above.
                    case ComparisonOperator.Between:
                        ops.Add((byte)0x06);
                        break;
                    case ComparisonOperator.EqualTo:
                        ops.Add((byte)0x02);
                        break;
                    case ComparisonOperator.GreaterThan:
                        ops.Add((byte)0x05);
                        break;
                    case ComparisonOperator.GreaterThanOrEqualTo:
                        ops.Add((byte)0x04);
                        break;
                    case ComparisonOperator.IsTrue:
                    case ComparisonOperator.IsFalse:
                        ops.Add((byte)0xFF);
                        break;
                    case ComparisonOperator.LessThan:
                        ops.Add((byte)0x00);
                        break;
                    case ComparisonOperator.LessThanOrEqualTo:
                        ops.Add((byte)0x01);
                        break;
                    case ComparisonOperator.NotBetween:
                        ops.Add((byte)0x07);
                        break;
                    case ComparisonOperator.NotEqualTo:
                        ops.Add((byte)0x03);
                        break;
                }
            }

            // Each call adds exactly one item to each output list, keeping them index-aligned with
            // the range entries the caller records.
            xfList.Add(xfEntries);
            firstConditionList.Add(expList1);
            lastConditionList.Add(expList2);
            opList.Add(ops);
            return result;
        }

        /// <summary>
        /// Binary-format counterpart: conditions become parsed token lists via
        /// ExcelFormula.ToExcelParsedFormula, which is given the header offsets and extern sources
        /// of every sheet. IsEmpty becomes ISBLANK of the (row, column) anchor cell, and IsFalse
        /// becomes NOT(condition). The XF entry uses the anchor cell's composite style with the
        /// format style composed on top, and operator codes are boxed ints from a different table
        /// than the XML path. Output lists are appended only after every format succeeds.
        /// </summary>
        private bool GetExcelConditionalFormulas(SheetView sheetView, DefaultSheetDataModel ddm, ConditionalFormat[] cf, 
            short sheet, int row, int column, ArrayList columnHeaderRows, ArrayList rowHeaderColumns, ArrayList externSources,
            ArrayList xfList, ArrayList firstConditionList, ArrayList lastConditionList, ArrayList opList) {

            bool result = true;
            ArrayList xfEntries = new ArrayList();
            ArrayList expList1 = new ArrayList();
            ArrayList expList2 = new ArrayList();
            ArrayList ops = new ArrayList();
            // The sheet's reference style is saved so it can be put back after each temporary
            // switch to R1C1 below.
            ReferenceStyle rf = sheetView.ReferenceStyle;

            foreach (ConditionalFormat format in cf) {
                ExcelFormula rtm = new ExcelFormula(sheet, row, column, columnHeaderRows, rowHeaderColumns, externSources);
                // use RTM to adjust range offset
                ArrayList formula = null;
                Expression exp = null;

                rtm.NamedExpressionList = customNameList;
                rtm.SubstituteNames = substituteNames;
                rtm.HasExternNames = workbookHasExternNames;

                // [C1]
                if (format.FirstConditionExpression != null) {
                    // Stored expressions are converted with the sheet in R1C1 mode, then the saved
                    // style is restored.
                    sheetView.ReferenceStyle = ReferenceStyle.R1C1;
                    exp= format.FirstConditionExpression;
                    if (format.ComparisonOperator == ComparisonOperator.IsFalse) {
                        exp = new FunctionExpression(new NotFunctionInfo(), new Expression[] { format.FirstConditionExpression });
                    } else if (format.ComparisonOperator == ComparisonOperator.IsEmpty) {
                        // IsEmpty ignores the stored condition and tests ISBLANK on the (row,
                        // column) anchor cell.
                        exp = new FunctionExpression(new IsBlankFunctionInfo(), new Expression[] { new CellExpression(row, column) });
                    }

                    formula = rtm.ToExcelParsedFormula(sheet, exp, this.excelExternNames, this.externSheetSourceList);
                    sheetView.ReferenceStyle = rf;
                } else {
                    // Text conditions that came from an expression are parsed with the calc
                    // controller in R1C1 mode.
                    if (format.FirstConditionDeserializedFromExpression) {
                        ddm.CalcController.ReferenceStyle = ReferenceStyle.R1C1;
                    }
                    exp = ddm.ParseFormula(row, column, format.FirstCondition);
                    if (format.ComparisonOperator == ComparisonOperator.IsFalse) {
                        exp = new FunctionExpression(new NotFunctionInfo(), new Expression[] { exp });
                    } else if (format.ComparisonOperator == ComparisonOperator.IsEmpty) {
                        exp = new FunctionExpression(new IsBlankFunctionInfo(), new Expression[] { new CellExpression(row, column) });
                    }

                    formula = rtm.ToExcelParsedFormula(sheet, exp, this.excelExternNames, this.externSheetSourceList);
                }
                expList1.Add(formula);

                // [C2]
                if (format.LastConditionExpression != null) {
                    sheetView.ReferenceStyle = ReferenceStyle.R1C1;
                    formula = rtm.ToExcelParsedFormula(sheet, format.LastConditionExpression, this.excelExternNames, this.externSheetSourceList);
                    sheetView.ReferenceStyle = rf;
                } else {

                    if (format.FirstConditionDeserializedFromExpression) {
                        ddm.CalcController.ReferenceStyle = ReferenceStyle.R1C1;
                    }
                    formula = rtm.ToExcelParsedFormula(sheet, ddm.ParseFormula(row, column, format.LastCondition), this.excelExternNames, this.externSheetSourceList);
                    sheetView.ReferenceStyle = rf;
                }
                expList2.Add(formula);

                // Style
                StyleInfo style = sheetView.StyleModel.GetCompositeInfo(row, column, -1, null);
                // GetCompositeInfo gives the anchor cell's full style; composing format.Style over
                // it yields the style the XF entry is built from.
                style.Compose(format.Style);
                xfEntries.Add(XFFromStyle(style, sheetView.DefaultStyle, false));

                // [Op]
                switch (format.ComparisonOperator) {
                    // Codes differ from the byte table of the XML path; IsTrue, IsFalse and
                    // IsEmpty all use 0 because their logic lives in the formula.
                    case ComparisonOperator.Between:
                        ops.Add(0x01);
                        break;
                    case ComparisonOperator.EqualTo:
                        ops.Add(0x03);
                        break;
                    case ComparisonOperator.GreaterThan:
                        ops.Add(0x05);
                        break;
                    case ComparisonOperator.GreaterThanOrEqualTo:
                        ops.Add(0x07);
                        break;
                    case ComparisonOperator.IsFalse:
                    case ComparisonOperator.IsTrue:
                        ops.Add(0x00);
                        break;
                    case ComparisonOperator.LessThan:
                        ops.Add(0x06);
                        break;
                    case ComparisonOperator.LessThanOrEqualTo:
                        ops.Add(0x08);
                        break;
                    case ComparisonOperator.NotBetween:
                        ops.Add(0x02);
                        break;
                    case ComparisonOperator.NotEqualTo:
                        ops.Add(0x04);
                        break;
                    case ComparisonOperator.IsEmpty:
                        ops.Add(0x00);
                        break;
                }
            }

            // One item per output list per call, as in the XML variant.
            xfList.Add(xfEntries);
            firstConditionList.Add(expList1);
            lastConditionList.Add(expList2);
            opList.Add(ops);

            return result;
         }

        /// <summary>
        /// Binary-format entry point: each range keeps at most three conditions.
        /// </summary>
        public bool ExcelGetConditionalFormats(short sheet, ref int[] rows, ref int[] columns, ref ArrayList[] xfLists, ref ArrayList[] firstConditionLists, ref ArrayList[] lastConditionLists, ref ArrayList[] opLists) {

            return InnerExcelGetConditionalFormats(sheet, ref rows, ref columns, ref xfLists, ref firstConditionLists, ref lastConditionLists, ref opLists, false);
        }

        /// <summary>
        /// XML-format entry point: every condition of each range is kept.
        /// </summary>
        public bool ExcelGetConditionalFormatsXML(short sheet, ref int[] rows, ref int[] columns, ref ArrayList[] xfLists, ref ArrayList[] firstConditionLists, ref ArrayList[] lastConditionLists, ref ArrayList[] opLists) {

            return InnerExcelGetConditionalFormats(sheet, ref rows, ref columns, ref xfLists, ref firstConditionLists, ref lastConditionLists, ref opLists, true);
        }

        /// <summary>
        /// Collects every conditional format range of the sheet in three passes: whole rows, whole
        /// columns, then single cells. rows and columns get two entries per range, while xfLists,
        /// firstConditionLists, lastConditionLists and opLists get one list per range from the
        /// helper methods. With ForOffice12 false, a range keeps at most three conditions, and a
        /// cell keeps only three minus the count on its row and column. If the style model lacks
        /// conditional format support or the data model is not a DefaultSheetDataModel, the ref
        /// arrays are left as passed in.
        /// </summary>
        private bool InnerExcelGetConditionalFormats(short sheet, ref int[] rows, ref int[] columns, ref ArrayList[] xfLists, ref ArrayList[] firstConditionLists, ref ArrayList[] lastConditionLists, ref ArrayList[] opLists, bool ForOffice12) {

            SheetView sheetView = spread.Sheets[sheet];
            ISheetStyleModel sm = sheetView.StyleModel;
            ISheetDataModel dm = sheetView.DataModel;
            int sheetCount = spread.Sheets.Count;

            if (sm is IConditionalFormatSupport && dm is DefaultSheetDataModel) {
                ConditionalFormat[] conditions = null;
                int rStart = -1;
                int cStart = -1;
                ArrayList rs = new ArrayList();
                ArrayList cs = new ArrayList();
                ArrayList xfs = new ArrayList();
                ArrayList fcs = new ArrayList();
                ArrayList lcs = new ArrayList();
                ArrayList ops = new ArrayList();
                IConditionalFormatSupport ic = (IConditionalFormatSupport)sheetView.StyleModel;
                DefaultSheetDataModel ddm = (DefaultSheetDataModel)sheetView.DataModel;

                // information needed for external sheets
                ArrayList columnHeaderRowsArrayList = new ArrayList();
                ArrayList rowHeaderColumnsArrayList = new ArrayList();
                ArrayList dataModels = new ArrayList();

                // Header counts and data models of every sheet let formulas that refer to other
                // sheets be shifted by those sheets' saved header rows and columns.
                for (short index = 0; index < sheetCount; index++) {
                    SheetView view = spread.Sheets[index];
                    if (IsSaveColumnHeaders()) {
                        columnHeaderRowsArrayList.Add(view.ColumnHeader.RowCount);
                    } else {
                        columnHeaderRowsArrayList.Add(0);
                    }

                    if (IsSaveRowHeaders()) {
                        rowHeaderColumnsArrayList.Add(view.RowHeader.ColumnCount);
                    } else {
                        rowHeaderColumnsArrayList.Add(0);
                    }
                    dataModels.Add(view.DataModel);
                }

                // Offsets for this sheet's own ranges; 0 when the headers are not saved.
                int currentSheetColumnHeaders = IsSaveColumnHeaders() ? sheetView.ColumnHeader.RowCount : 0;
                int currentSheetRowHeaders = IsSaveRowHeaders() ? sheetView.RowHeader.ColumnCount : 0;

                ConditionalFormat[] rowConditions = null,
                    columnConditions = null;

                // [1] Row Conditional Formats
                for(int i=0;i < sheetView.RowCount; i++) {//row condition 
                    // i is passed by reference, so the call can move it; the loop continues from
                    // whatever index it leaves.
                    rowConditions = ic.GetRowConditionalFormats(ref i, false);
                    if (rowConditions != null && rowConditions.Length > 0) {
                        // Example: a row with five conditions keeps the first three for the binary
                        // format and all five for XML.
                        conditions = new ConditionalFormat[ForOffice12 ? rowConditions.Length : Math.Min(3, rowConditions.Length)];
                        Array.Copy(rowConditions, 0, conditions, 0, conditions.Length);
                        // A row range stores its header-shifted row twice as its row pair, and 255
                        // then the saved row header count as its column pair.
                        rs.Add(i + currentSheetColumnHeaders);
                        rs.Add(i + currentSheetColumnHeaders);
                        cs.Add(255); // all columns
                        cs.Add(currentSheetRowHeaders); // all columns
                        // A row whose conditions cannot be converted is dropped. Its range has
                        // already been added to rs/cs, so it is removed there again, since no
                        // formula lists were added for it.
                        try {
                            if (ForOffice12) {
                                GetExcelConditionalFormulasXML(sheetView, ddm, conditions, sheet, i, -1, 
                                    columnHeaderRowsArrayList, rowHeaderColumnsArrayList, dataModels, xfs, fcs, lcs, ops);
                            } else {
                                GetExcelConditionalFormulas(sheetView, ddm, conditions, sheet, i, -1, 
                                    columnHeaderRowsArrayList, rowHeaderColumnsArrayList, dataModels, xfs, fcs, lcs, ops);
                            }
                        } catch {
                            rs.RemoveRange(rs.Count - 2, 2);
                            cs.RemoveRange(cs.Count - 2, 2);
                        }
                    }
                }

                // [2] Column Conditional Formats
                for(int i=0;i < sheetView.ColumnCount; i++) {
                    // Same pattern for whole columns, with i again passed by reference.
                    columnConditions = ic.GetColumnConditionalFormats(ref i, false);
                    if(columnConditions != null && columnConditions.Length > 0) {
                        conditions = new ConditionalFormat[ForOffice12 ? columnConditions.Length : Math.Min(3, columnConditions.Length)];
                        Array.Copy(columnConditions, 0, conditions, 0, conditions.Length);
                        // A column range stores 0xFFFF then the saved column header count as its
                        // row pair, and its header-shifted column twice.
                        rs.Add(0xFFFF);
                        rs.Add(currentSheetColumnHeaders);
                        cs.Add(i + currentSheetRowHeaders);
                        cs.Add(i + currentSheetRowHeaders);
                        try {
                            if (ForOffice12) {
                                GetExcelConditionalFormulasXML(sheetView, ddm, conditions, sheet, -1, i, 
                                    columnHeaderRowsArrayList, rowHeaderColumnsArrayList, dataModels, xfs, fcs, lcs, ops);
                            } else {
                                GetExcelConditionalFormulas(sheetView, ddm, conditions, sheet, -1, i, columnHeaderRowsArrayList,
                                    rowHeaderColumnsArrayList, dataModels, xfs, fcs, lcs, ops);
                            }
                        } catch {
                            rs.RemoveRange(rs.Count - 2, 2);
                            cs.RemoveRange(cs.Count - 2, 2);
                        }
                    }
                }


                // [3] Cell Conditional Formats
                ConditionalFormat[] cellConditionFormats=ic.GetConditionalFormats(ref rStart, ref cStart, true);

                // GetConditionalFormats, started at -1,-1, reports the next cell with conditions
                // through rStart and cStart and returns null when none are left; every path,
                // including the catch, fetches the next cell before looping.
                while(cellConditionFormats != null) {
                    // Counts conditions already used by this cell's row and column, which share
                    // the binary format's limit of three.
                    int actualConditionCount = 0;
                    rowConditions = ic.GetRowConditionalFormats(ref rStart, false);
                    if (rowConditions != null)
                        actualConditionCount = rowConditions.Length;
                    // Once the row alone has three or more, the column is not queried and the
                    // cell's own formats are skipped.
                    if (ForOffice12 || actualConditionCount < 3) {
                        columnConditions = ic.GetColumnConditionalFormats(ref cStart, false);
                        if (columnConditions != null)
                            actualConditionCount += columnConditions.Length;
                    }
                    if (ForOffice12 || actualConditionCount < 3) {
                        // Example: two row conditions, none on the column and four on the cell
                        // leave Math.Min(3 - 2, 4) = 1 cell condition.
                        conditions = new ConditionalFormat[ForOffice12 ? cellConditionFormats.Length : Math.Min(3 - actualConditionCount, cellConditionFormats.Length)];
                        Array.Copy(cellConditionFormats, 0, conditions, 0, conditions.Length);
                        try {
                            if (ForOffice12) {
                                GetExcelConditionalFormulasXML(sheetView, ddm, conditions, sheet, rStart,
                                    cStart, columnHeaderRowsArrayList, rowHeaderColumnsArrayList, dataModels,
                                    xfs, fcs, lcs, ops);
                            } else {
                                GetExcelConditionalFormulas(sheetView, ddm, conditions, sheet, rStart,
                                    cStart, columnHeaderRowsArrayList, rowHeaderColumnsArrayList,
                                    dataModels, xfs, fcs, lcs, ops);
                            }
                        } catch {
                            // A failed cell adds no range, because its row and column entries are
                            // added only after the conversion succeeds below.
                            cellConditionFormats = ic.GetConditionalFormats(ref rStart, ref cStart, true);
                            continue;
                        }
                        rs.Add(rStart + currentSheetColumnHeaders);
                        rs.Add(rStart + currentSheetColumnHeaders);
                        cs.Add(cStart + currentSheetRowHeaders);
                        cs.Add(cStart + currentSheetRowHeaders);
                    }
                    cellConditionFormats = ic.GetConditionalFormats(ref rStart, ref cStart, true);
                }

                // ToArray(typeof(int)) matches the entries in rs and cs, which all come from int
                // arithmetic and int literals.
                rows = (int[])rs.ToArray(typeof(int));
                columns =  (int[])cs.ToArray(typeof(int));
                
                xfLists =  (ArrayList[])xfs.ToArray(typeof(ArrayList));
                firstConditionLists = (ArrayList[])fcs.ToArray(typeof(ArrayList));
                lastConditionLists = (ArrayList[])lcs.ToArray(typeof(ArrayList));
                opLists =  (ArrayList[])ops.ToArray(typeof(ArrayList));
            }

            return true;
        }

        public bool ExcelGetCalcCount(short sheet, ref short iterCount) {
            // MaximumIterations is clamped to 32767, the largest short, before narrowing.
            if (this.spread.Sheets[sheet].MaximumIterations>32767)
                iterCount=32767;
            else
                iterCount=(short)this.spread.Sheets[sheet].MaximumIterations;
            return true;
        }

        public bool ExcelGetDelta(short sheet, ref double delta) {
            // The convergence limit is passed through unchanged.
            delta=this.spread.Sheets[sheet].MaximumChange;
            return true;
        }

        public bool ExcelGetDefaultRowHeight(short sheet, ref short defRowHeight) {
            // Default row height from GetSize(-1), converted to twips like the row records in
            // ExcelGetAxisInfo: 20 pixels at 96 DPI becomes 300.
            defRowHeight = (short)spread.Sheets[sheet].RowAxisModel.GetSize(-1);
            if (dyPixelsPerInch == -1) {
                Bitmap bm = new Bitmap(1, 1);
                Graphics graphics = Graphics.FromImage(bm);
                dyPixelsPerInch = (int)Convert.ToDouble(graphics.DpiY, CultureInfo.InvariantCulture);
                bm.Dispose();
                graphics.Dispose();
            }
            // [1]  convert pixel to inches first
            // [2]  and then inches to twips (1 inch = 1440 twips)
            double pixel = Convert.ToDouble(defRowHeight, CultureInfo.InvariantCulture);
            pixel = (pixel * 1440) / dyPixelsPerInch;
            // Convert.ToInt16 rounds to the nearest integer and throws OverflowException above
            // 32767.
            defRowHeight = Convert.ToInt16(pixel, CultureInfo.InvariantCulture);
            return true;
        }
        public bool ExcelGetDefColWidth(short sheet,ref short colWidth) {
            // Default column width divided by 8 and rounded up: 64 gives 8, 65 gives 8 + 1 = 9.
            short tmp= (short)spread.Sheets[sheet].ColumnAxisModel.GetSize(-1);
            colWidth=(short)(tmp/8);
            if (tmp%8 >0)
                colWidth=(short)(colWidth+1);
            return true;
        }
         
        public bool ExcelGetDimensions(short sheet, ref int col, ref int row) {
            SheetView sheetView=spread.Sheets[sheet];
            // Counts include saved header rows and columns: 100 rows plus one column header row
            // gives 101.
            col=sheetView.Columns.Count;
            row=sheetView.Rows.Count;
            if (IsSaveColumnHeaders()) {
                row=row+sheetView.ColumnHeader.RowCount;
            }
            if (IsSaveRowHeaders()) {
                col=col+sheetView.RowHeader.ColumnCount;
            }
            return true;
        }



        public bool ExcelGetDisplayElements(short sheet,ref bool dispFormula, ref bool dispZeros, ref bool dispGrid, ref bool dispRowColHdr, ref bool rightToLeftColumns) {
            // Gridlines count as shown for any GridLines value above None; row and column headers
            // count as shown when either header is visible.
            dispGrid=(spread.Sheets[sheet].GridLines > System.Web.UI.WebControls.GridLines.None) ? true : false;
            dispRowColHdr=(spread.Sheets[sheet].ColumnHeader.Visible || spread.Sheets[sheet].RowHeader.Visible);
            return true;
        }

        public bool ExcelGetExternNames(ArrayList externNames) {
            // Extern names go to the front of the caller's list, ahead of anything it already
            // holds; nothing is added when there are none.
            if (excelExternNames != null && excelExternNames.Count > 0)
                externNames.InsertRange(0, excelExternNames);
            return true;
        }
    }
}
