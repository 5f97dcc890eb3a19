/*
 * Applies records read from a spreadsheet file to the web control's sheets: each Excel* method
 * takes one kind of record and writes it onto a SheetView or onto spread. Most methods that target
 * a sheet choose it the same way: through IndexMap on spread.Sheets when spread is set, otherwise
 * the single sheet field. Many page-setup and print methods accept their arguments and store
 * nothing. Shared state links the calls: colInfoList holds column records until ExcelSetDimensions
 * applies and clears them, objIdList queues comment object ids, sheetSources gathers sheet data
 * models that binary formulas resolve against, sharedFormulaList is cleared by ExcelBof, and
 * warningList collects problems.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using System.Web;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Globalization;

using FarPoint.CalcEngine;
using FarPoint.Excel;
using FarPoint.Web.Spread.Model;
using System.Web.UI.WebControls;
using System.Security;
using System.Drawing.Design;

namespace FarPoint.Web.Spread
{
    internal partial class Excel: JalneFenRead, JalneFenBiffRead, JalneFenWrite, JalneFenXml, JalneFenBiffWrite, IParseFormatHandler {
        /// <summary>
        /// Keeps no footer text and reports success.
        /// </summary>
        public bool ExcelSetFooter(short sheet, string footer) {
            return true;
        }

        /// <summary>
        /// Row page breaks are not stored; the method reports success.
        /// </summary>
        public bool ExcelSetRowPageBreaks(short sheet, int[] pageBreaks) {
            return true;
        }

        /// <summary>
        /// Column page breaks are not stored; the method reports success.
        /// </summary>
        public bool ExcelSetColumnPageBreaks(short sheet, int[] pageBreaks) {
            return true;
        }

        /// <summary>
        /// Margins are not stored by this or the three methods that follow; each reports success.
        /// </summary>
        public bool ExcelSetLeftMargin(short sheet, double margin) {
            return true;
        }

        public bool ExcelSetTopMargin(short sheet, double margin) {
            return true;
        }

        public bool ExcelSetRightMargin(short sheet, double margin) {
            return true;
        }

        public bool ExcelSetBottomMargin(short sheet, double margin) {
            return true;
        }

        /// <summary>
        /// The print area list is not applied; the method reports success.
        /// </summary>
        public bool ExcelSetPrintArea(short sheet, ArrayList printAreaList) {
            return true;
        }

        /// <summary>
        /// Leaves every ref argument as the caller passed it and reports success.
        /// </summary>
        public bool ExcelGetPrintTitles(short sheet, ref int row, ref int column, ref int rowCount, ref int columnCount) {
            return true;
        }

        /// <summary>
        /// Print titles are not applied; the method reports success.
        /// </summary>
        public bool ExcelSetPrintTitles(short sheet, Hashtable printTitlesTable) {
            return true;
        }

        /// <summary>
        /// Print gridline and header flags are not stored; both methods report success.
        /// </summary>
        public bool ExcelSetPrintGridlines(short sheet, bool printGridlines) {
            return true;
        }

        public bool ExcelSetPrintHeaders(short sheet, bool printHeaders) {
            return true;
        }

        /// <summary>
        /// Horizontal and vertical centring flags are not stored; both methods report success.
        /// </summary>
        public bool ExcelSetHCenter(short sheet, bool center) {
            return true;
        }

        public bool ExcelSetVCenter(short sheet, bool center) {
            return true;
        }

        /// <summary>
        /// Overload that takes the notes setting as a byte. It applies that setting to the sheet's
        /// PrintInfo, then passes a bool on to the bool overload, which stores nothing else.
        /// </summary>
        public bool ExcelSetPageSetup(short sheet, short paperSize, short scale, short pageStart, short fitWidth, short fitHeight, bool leftToRight, bool isPortrait, bool noPls, bool noColor, bool draft, byte notes, bool noOrient, bool usePage, short printRes, short vertPrintRes, double numHdr, double numFtr, short copies) {
            // Stays false for code 1 and for any code outside 1 to 3, so only codes 2 and 3 pass
            // true on.
            bool printNotesInBoolean = false;
            SheetView s=null;
            if (spread != null) {
                s = spread.Sheets[IndexMap(sheet)];
            } else {
                s = this.sheet;
            }
            // Codes 1, 2 and 3 map to None, AsDisplayed and AtEnd. Any other code leaves
            // PrintNotes as it was.
            switch (notes) {
                case 1: s.PrintInfo.PrintNotes = PrintNotes.None; break;
                case 2: s.PrintInfo.PrintNotes = PrintNotes.AsDisplayed; printNotesInBoolean = true; break;
                case 3: s.PrintInfo.PrintNotes = PrintNotes.AtEnd; printNotesInBoolean = true; break;
            }
            return ExcelSetPageSetup(sheet, paperSize, scale, pageStart, fitWidth, fitHeight, leftToRight, isPortrait, noPls, noColor, draft, printNotesInBoolean, noOrient, usePage, printRes, vertPrintRes, numHdr, numFtr, copies);
        }

        /// <summary>
        /// Overload that every other page-setup path reaches. It stores none of its arguments and
        /// reports success.
        /// </summary>
        public bool ExcelSetPageSetup(short sheet, short paperSize, short scale, short pageStart, short fitWidth, short fitHeight, bool leftToRight, bool isPortrait, bool noPls, bool noColor, bool draft, bool notes, bool noOrient, bool usePage, short printRes, short vertPrintRes, double numHdr, double numFtr, short copies) {
            return true;
        }

        /// <summary>
        /// Extended overload: endNotes and useSmartPrint are dropped, and the remaining arguments
        /// go to the bool overload.
        /// </summary>
        public bool ExcelSetPageSetup(short sheet, short paperSize, short scale, short pageStart, short fitWidth, short fitHeight, bool leftToRight, bool isPortrait, bool noPls, bool noColor, bool draft, bool notes, bool noOrient, bool usePage, bool endNotes, short printRes, short vertPrintRes, double numHdr, double numFtr, short copies, bool useSmartPrint) {
            return ExcelSetPageSetup(sheet, paperSize, scale, pageStart, fitWidth, fitHeight, leftToRight, isPortrait, noPls, noColor, draft, notes, noOrient, usePage, printRes, vertPrintRes, numHdr, numFtr, copies);
        }

        /// <summary>
        /// Takes comment object ids in the order ExcelSetCommentObjId queued them, oldest first.
        /// Returns -1 when nothing was ever queued, because the list is only created by the first
        /// queued id.
        /// </summary>
        public short ExcelGetCommentObjId() {
            if (objIdList == null)
                return -1;
            // Reads the head of the queue and then removes it, so each id is handed out once.
            short val = (short) objIdList[0];
            objIdList.RemoveAt(0);
            return val;
        }

        /// <summary>
        /// Appends an id to the queue that ExcelGetCommentObjId drains. The list is created on
        /// first use, so a read before any add sees null and returns -1.
        /// </summary>
        public bool ExcelSetCommentObjId(short objId) {
            if (objIdList == null)
                objIdList = new ArrayList();
            objIdList.Add(objId);
            return true;
        }

        /// <summary>The web control takes no charts from a file.</summary>
        public JalneFenChartReader ExcelChartReader { get { return null; } }

        /// <summary>The web control writes no charts to a file.</summary>
        public JalneFenChartWriter ExcelChartWriter { get { return null; } }

        /// <summary>The web control's sheet tabs carry no colour: a tab colour read from a file is not applied, none is written.</summary>
        public bool ExcelSetSheetTabColor(short sheet, Color color) { return false; }

        /// <summary>
        /// Always yields Color.Empty and false, so no tab colour is reported for any sheet.
        /// </summary>
        public bool ExcelGetSheetTabColor(short sheet, out Color color) { color = Color.Empty; return false; }

        /// <summary>
        /// Sets the target sheet's Protect flag from the file. The password is not checked here.
        /// </summary>
        public bool ExcelSetProtect(short sheet, bool isProtect) {
            if (spread != null) {
                spread.Sheets[IndexMap(sheet)].Protect = isProtect;
            } else {
                this.sheet.Protect = isProtect;
            }
            return true;
        }

        /// <summary>
        /// Window position and state are not stored; the method reports success.
        /// </summary>
        public bool ExcelSetWindow(short xWn, short yWn, short cxWn, short cyWn, bool hidden, bool iconic) {
            return true;
        }

        /// <summary>
        /// Only whether tabs are shown and the current tab are used. Tabs are either always shown
        /// or never shown, and itabCur is stored as the active sheet index. Without spread nothing
        /// changes.
        /// </summary>
        public bool ExcelSetTabs(bool dispTabs, int itabCur, int itabFirst, int ctabSel, int wTabRatio) {
            if (spread!=null) {
                spread.Tab.TabControlPolicy=(dispTabs ? TabControlPolicy.Always : TabControlPolicy.Never);
                activeSheetIndex = itabCur;
            }
            return true;
        }

        /// <summary>
        /// Each bar that the file shows becomes AsNeeded and each hidden bar becomes Never. Without
        /// spread nothing changes.
        /// </summary>
        public bool ExcelSetScroll(bool dispHScroll, bool dispVScroll) {
            if (spread!=null) {
                spread.VerticalScrollBarPolicy = (dispVScroll ? ScrollBarPolicy.AsNeeded : ScrollBarPolicy.Never);
                spread.HorizontalScrollBarPolicy = (dispHScroll ? ScrollBarPolicy.AsNeeded : ScrollBarPolicy.Never);
            }            
            return true;
        }

        /// <summary>
        /// Runs at the start of a sheet or other stream section. For any sheet other than -1 it
        /// empties sharedFormulaList, so later binary formulas cannot resolve against an earlier
        /// sheet's shared formulas. It also resets activePaneIndex to 3.
        /// </summary>
        public bool ExcelBof(short sheet) {
            if (sheet != -1 && sharedFormulaList != null) {
                sharedFormulaList.Clear();
            }
            activePaneIndex = 3;
            return true;
        }

        /// <summary>
        /// Attaches the named style for format index ixf to a cell. It first reads the direct
        /// styles of the cell's column and row, because those decide whether the cell needs its own
        /// entry.
        /// </summary>
        public bool ExcelSetCellFormat(short sheet, int row, int col, int ixf, Type type) {
            SheetView s=null;
            NamedStyle style;
            if (spread != null) {
                s = spread.Sheets[IndexMap(sheet)];
            } else {
                s = this.sheet;
            }
            object colStyle = s.StyleModel.GetDirectInfo(-1, col, null);
            object rowStyle = s.StyleModel.GetDirectInfo(row, -1, null);
            NamedStyle columnDefault = null;
            NamedStyle rowDefault = null;
            if (colStyle is NamedStyle)
                columnDefault = (NamedStyle) colStyle;
            if (rowStyle is NamedStyle)
                rowDefault = (NamedStyle) rowStyle;

            // Index 15 is the default style. The sheet-wide style is set to
            // currentSheetDefaultStyleName unless it already carries that name.
            if (ixf == 15) {
                // default style
                object sheetStyle = s.StyleModel.GetDirectInfo(-1, -1, null);
                if (sheetStyle is NamedStyle)
                    style = (NamedStyle)sheetStyle;
                else style = null;
                NamedStyle defaultStyle = s.NamedStyles.Find(currentSheetDefaultStyleName);
                if (style==null || !style.Name.Equals(currentSheetDefaultStyleName)) {
                    s.StyleModel.SetDirectInfo(-1, -1, defaultStyle);
                }
                // A row or column holding a differently named style would otherwise show through,
                // so the cell itself gets "ExcelDefaultStyle". That style is created once from a
                // reset StyleInfo and then found again on later calls.
                if ((columnDefault!=null && !columnDefault.Name.Equals(currentSheetDefaultStyleName)) || (rowDefault!=null && !rowDefault.Name.Equals(currentSheetDefaultStyleName))) {
                    // default for only the cell, not the row or column
                    NamedStyle cellDefault = s.NamedStyles.Find("ExcelDefaultStyle");
                    if (cellDefault == null) {
                        StyleInfo info = new StyleInfo();
                        info.Reset();
                        cellDefault = new NamedStyle("ExcelDefaultStyle", "DataAreaDefault", info);
                        s.NamedStyles.Add(cellDefault);
                    }
                    s.StyleModel.SetDirectInfo(row, col, cellDefault);
                }
            } else {
                bool setStyle=true;
                // Builds names such as "x0-21" from excelSheetNamedStyleIndex 0 and ixf 21, the
                // same pattern the column methods use.
                string styleName="x"+excelSheetNamedStyleIndex.ToString()+"-"+ixf.ToString();
                // The cell entry is skipped when the column already carries this very style,
                // because the cell would inherit it anyway.
                if (columnDefault != null && colStyle!=null && !((StyleInfo)colStyle).IsEmpty && columnDefault.Name.Equals(styleName)) {
                    setStyle = false;
                }
                // A non-empty row style with another name would win over the column, so in that
                // case the cell is set after all.
                if (!setStyle && rowDefault != null && rowStyle != null  && !((StyleInfo) rowStyle).IsEmpty && !rowDefault.Name.Equals(styleName)) {
                    setStyle = true;
                }
                if (setStyle) {
                    if (spread!=null) {
                        // The style is looked up in spread's collection when spread is set,
                        // otherwise in the sheet's own collection. A missing name yields null,
                        // which is still set as the cell's direct info.
                        style = spread.NamedStyles.Find(styleName);
                    } else {
                        style = this.sheet.NamedStyles.Find(styleName);
                    }
                    s.StyleModel.SetDirectInfo(row, col, style);
                }
            }
            return true;
        }

        public bool ExcelSetCellNote(short sheet, int row, int col, bool show, string note) {
            if (spread != null) {
                spread.Sheets[IndexMap(sheet)].DataModel.SetNote(row, col, note);
            } else {
                this.sheet.DataModel.SetNote(row, col, note);
            }
            return true;
        }

        /// <summary>
        /// Stores a value read from the file. Numeric values may first be changed to decimal,
        /// DateTime or TimeSpan according to the cell's GeneralCellType format, and exception
        /// objects become calc error values.
        /// </summary>
        public bool ExcelSetCellValue(short sheet, int row, int col, object value) {
            StyleInfo style=null;
            SheetView s=null;
            if (spread != null) {
                s = spread.Sheets[IndexMap(sheet)];
            } else {
                s = this.sheet;
            }
            // if the value is numeric, check for a special cell type
            if (value != null) {
                if (value is double || value is int || value is short || value is float || value is long) {
                    // Searches for the cell type in this order: the cell, then its row, then its
                    // column, and last the sheet. The first level that has a CellType wins.
                    style = s.StyleModel.GetDirectInfo(row, col, null);
                    if (style == null || style.CellType == null) {
                        style = s.StyleModel.GetDirectInfo(row, -1, null);
                        if (style != null && style.CellType != null) {
                            // get from row's style
                        } else {
                            style = s.StyleModel.GetDirectInfo(-1, col, null);
                            if (style != null && style.CellType != null) {
                                // get from column's style
                            } else {
                                style = s.StyleModel.GetDirectInfo(-1, -1, null);
                                // get from sheet's style
                            }
                        }
                    }
                    // Only an exact GeneralCellType qualifies. Derived cell types skip every
                    // conversion.
                    if (style != null && style.CellType != null && style.CellType.GetType()==typeof(GeneralCellType)) {
                        GeneralCellType generalCell=(GeneralCellType)style.CellType;
                        // The "C" format turns doubles that fit the decimal range into decimal
                        // values. Other numeric types and out-of-range doubles stay as they are.
                        if (generalCell.NumberFormat != null && generalCell.FormatString.ToUpper(CultureInfo.InvariantCulture)=="C") {
                            if (value is double) {
                                if ((double)value >= (double)Decimal.MinValue && (double)value <= (double)Decimal.MaxValue) {
                                    decimal v = Convert.ToDecimal(value, CultureInfo.InvariantCulture);
                                    value = v;
                                }
                            }
                        } else if (generalCell.DateTimeFormat != null 
                            && generalCell.FormatString != null && generalCell.FormatString.Length == 1 
                            && -1 != dateTimeFormatCharsString.IndexOf(generalCell.FormatString)
                            || (generalCell.IsDateFormat && generalCell.FormatString != null 
                            && generalCell.FormatString.Length > 0)) {
                            // date
                            try {
                                // The number is an OLE Automation date. If the conversion fails,
                                // the catch below leaves value as the original number.
                                DateTime result = DateTime.FromOADate((double)value);
                                // With the 1900 calendar, serial 1 gives 31 Dec 1899 from
                                // FromOADate, and the added day makes it 1 Jan 1900. Serials from
                                // 1 March 1900 on are left unchanged.
                                if (!is1904Date) {
                                    // date is on a 1900-based calendar
                                    if (result.Year < 1900 || (result.Year == 1900 && result.Month < 3)) {
                                        // dates before March 1, 1900 need to be biased by one day
                                        result = result.AddDays(1);
                                    }
                                }
                                value = result;
                            } catch {
                            }
                        } else if (generalCell.FormatString == "t" && generalCell.DateTimeFormat == null && generalCell.NumberFormat == null) {
                            // time-only cell formatting
                            DateTime t = new DateTime(1899, 12, 31);
                            DateTime result = DateTime.FromOADate((double)value);
                            if (!is1904Date) {
                                // date is on a 1900-based calendar
                                if (result.Year < 1900 || (result.Year == 1900 && result.Month < 3)) {
                                    // dates before March 1, 1900 need to be biased by one day
                                    result = result.AddDays(1);
                                }
                            }
                            // Example: 0.5 gives 30 Dec 1899 12:00, which the shift moves to 31
                            // Dec 1899 12:00, leaving a span of 12 hours. Likewise 1.25 gives 1
                            // day 6 hours.
                            value = new TimeSpan(result.Ticks - t.Ticks);
                        }
                    }
                }
            }
            // Errors arrive as exception objects and are turned into calc error values by
            // exception type. Because ArgumentNullException and ArgumentOutOfRangeException derive
            // from ArgumentException, they must be tested before it; as ordered,
            // ArgumentOutOfRangeException is tested before the ArgumentException test.
            if (value is Exception) {
                // Exception types not listed below keep NotAvailable.
                CalcError calcEngineException=CalcError.NotAvailable;
                if (value is System.ArgumentNullException) {
                    calcEngineException = CalcError.Null;
                } else if (value is System.DivideByZeroException) {
                    calcEngineException = CalcError.DivideByZero;
                } else if (value is System.ArgumentOutOfRangeException) {
                    calcEngineException = CalcError.Number;
                } else if (value is System.ArgumentException) {
                    calcEngineException = CalcError.Value;
                } else if (value is System.NullReferenceException) {
                    calcEngineException = CalcError.Reference;
                } else if (value is System.EntryPointNotFoundException) {
                    calcEngineException = CalcError.Name;
                } else if (value is System.NotSupportedException) {
                    calcEngineException = CalcError.NotAvailable;
                }
                s.SetValue(row, col, calcEngineException);
            } else if (value is bool) {
                // set the value directly for booleans
                s.SetValue(row, col, value);
            } else {
                s.SetValue(row, col, value);
            }
            return true;
        }

        /// <summary>
        /// Sets a formula from its text. A null or empty formula stores the Value error instead of
        /// a formula.
        /// </summary>
        public bool ExcelSetCellFormula(short sheet, int row, int col, string formula) {
            ExcelWarningList warningMessages=null;
            SheetView s=null;
            if (spread != null) {
                s=spread.Sheets[IndexMap(sheet)];
            } else {
                s=this.sheet;
            }
            if (formula != null && formula.Length > 0) {
                try {
                    // On ParseException only a warning is added and the cell keeps no formula. On
                    // FormatException the warning is followed by a formula holding the Value error
                    // text. Any other exception is wrapped in an ApplicationException and
                    // rethrown.
                    s.SetFormula(row, col, formula);
                } catch (ParseException) {
                    warningList.AddWarning(resourceMgr.GetString("errExcelFormulaEvaluationError"), ExcelWarningCode.FormulaEvaluationError, formula);
                } catch (FormatException) {
                    warningList.AddWarning(resourceMgr.GetString("errExcelFormulaEvaluationError"), ExcelWarningCode.FormulaEvaluationError, formula);
                    s.SetFormula(row, col,CalcError.Value.ToString());
                } catch(Exception ex) {
                    ApplicationException exception = new ApplicationException("Error setting cell formula.", ex);
                    throw exception;
                } finally {
                    if (warningMessages != null) {
                        warningList.AddWarnings(warningMessages);
                    }
                }
            } else {
                s.SetValue(row, col, CalcError.Value);
            }
            return true;
        }

        /// <summary>
        /// Sets a formula from binary tokens. ExcelFormula turns the token streams into a calc
        /// Expression, resolving references through externSheetList, customNameList,
        /// sharedFormulaList and sheetSources.
        /// </summary>
        public bool ExcelSetCellFormula(short sheet, int row, int col, BinaryReader rdr, BinaryReader rdrExtra, int rowFirst, int colFirst) {
            CalcError tokenError=null;
            ExcelWarningList warningMessages=null;
            bool isR1c1Mode=false;
            ExcelFormula tokens=null;
            SheetView s=null;
            if (spread != null) {
                s=spread.Sheets[IndexMap(sheet)];
            } else {
                s=this.sheet;
            }
            // The sheet's reference style decides one flag passed to the token parser, so
            // ExcelSetRefMode should run before formulas arrive.
            isR1c1Mode = (s.ReferenceStyle==ReferenceStyle.R1C1 ? true : false);
            tokens = new ExcelFormula(rdr, rdrExtra, (int) sheet, row, col, !isR1c1Mode);
            tokens.SupbookList = this.supBookList;
            // rowFirst equal to -2 is passed to the parser as a flag. A token error comes back
            // through tokenError when no expression can be built.
            Expression expr=tokens.ToSpreadExpression(externSheetList, customNameList, sharedFormulaList, sheetSources, (rowFirst==-2), ref tokenError);
            warningMessages = tokens.WarningMessages;

            if (expr != null) {
                try {
                    // The expression is stored only when the data model supports expressions;
                    // otherwise the cell is left as it was.
                    if (s.DataModel is IExpressionSupport) {
                        ((DefaultSheetDataModel)s.DataModel).SetExpression(row, col, expr);
                    }                
                } catch (ParseException) {
                    warningList.AddWarning(resourceMgr.GetString("errExcelFormulaEvaluationError"), ExcelWarningCode.FormulaEvaluationError, null);
                } catch (FormatException) {
                    warningList.AddWarning(resourceMgr.GetString("errExcelFormulaEvaluationError"), ExcelWarningCode.FormulaEvaluationError, null);
                    s.SetFormula(row, col, CalcError.Value.ToString());
                } catch (Exception e) {
                    ApplicationException ex = new ApplicationException("Error set cell formula.", e);
                    throw ex;
                } finally {
                    // The parser's warnings are added whether storing succeeded or failed.
                    if (warningMessages != null) {
                        warningList.AddWarnings(warningMessages);
                    }
                }
            } else {
                // With no expression and no token error the cell is left untouched. With a token
                // error, that error becomes the cell's value.
                if (tokenError != null) {
                    s.SetValue(row, col, tokenError);
                    if (tokens.WarningMessages != null) {
                        this.warningList.AddWarnings(tokens.WarningMessages);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Applies a range of column records. When bufferColInfo is set, the record is queued in
        /// colInfoList and applied later by ExcelSetDimensions, which knows the column count;
        /// otherwise it is applied at once.
        /// </summary>
        public bool ExcelSetColInfo(short sheet, short colFirst, short colLast, short ixf, int width, bool hidden, byte outlineLevel, bool collapsed, bool bufferColInfo) {
            SheetView s=null;
            if (spread != null) {
                s=spread.Sheets[IndexMap(sheet)];
            } else {
                s=this.sheet;
            }
            if (bufferColInfo) {
                ColInfo info = new ColInfo(colFirst, colLast, ixf, width, hidden, outlineLevel, collapsed);
                colInfoList.Add(info);
            } else {
                NamedStyle style=null;
                int lastColumn=0;
                // The range is clipped to existing columns. For example, colFirst 2, colLast 300
                // and 100 columns give columns 2 to 99.
                lastColumn=Math.Min(s.DataModel.ColumnCount - 1, colLast);
                // ixf -1 means no style, so the name lookup is skipped and style stays null.
                if (ixf!=-1) {
                    if (spread != null) {
                        style = spread.NamedStyles.Find("x" + excelSheetNamedStyleIndex.ToString(CultureInfo.InvariantCulture) + "-" + ixf.ToString(CultureInfo.InvariantCulture));
                    } else {
                        style = this.sheet.NamedStyles.Find("x" + excelSheetNamedStyleIndex.ToString(CultureInfo.InvariantCulture) + "-" + ixf.ToString(CultureInfo.InvariantCulture));
                    }
                }
                for (short i = colFirst; i <= lastColumn; i++) {
                    // Neither 15 (default) nor -1 sets a column style, so those columns keep
                    // inherited styling.
                    if (ixf != 15 && ixf != -1) {
                        s.StyleModel.SetDirectInfo(-1, i, style);
                    }
                    if (hidden) {
                        s.ColumnAxisModel.SetVisible(i, false);
                    }
                    // A non-zero width is stored one larger than given, and zero stays zero.
                    if (width != 0) {
                        s.SetColumnWidth(i, width + 1);
                    } else {
                        s.SetColumnWidth(i, 0);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// The file's default width is set as the column axis default through index -1.
        /// </summary>
        public bool ExcelSetDefColWidth(short sheet, short defColWidth) {
            if (spread != null) {
                spread.Sheets[IndexMap(sheet)].ColumnAxisModel.SetSize(-1, defColWidth);
            } else {
                this.sheet.ColumnAxisModel.SetSize(-1, defColWidth);
            }
            return true;
        }

        /// <summary>
        /// Sets the default row height. The file value is in 1/1440 inch and is converted to pixels
        /// at the screen's vertical DPI.
        /// </summary>
        public bool ExcelSetDefaultRowHeight(short sheet, short defRowHeight) {
            SheetView s=null;
            if (spread != null) {
                s=spread.Sheets[IndexMap(sheet)];
            } else {
                s=this.sheet;
            }
            // -1 means the DPI has not been measured yet. It is read once from a 1x1 bitmap's
            // Graphics and then cached.
            if (dyPixelsPerInch==-1) {
                Bitmap bitmap = new Bitmap(1, 1);
                Graphics g = Graphics.FromImage(bitmap);
                dyPixelsPerInch = (int) Convert.ToDouble(g.DpiY, CultureInfo.InvariantCulture);
                bitmap.Dispose();
                g.Dispose();
            }
            // Example: 300 at 96 DPI gives 300 * 96 / 1440 = 20 pixels.
            double rowHeight = Convert.ToDouble(defRowHeight, CultureInfo.InvariantCulture) * dyPixelsPerInch / 1440;
            s.RowAxisModel.SetSize(-1, Convert.ToInt32(rowHeight, CultureInfo.InvariantCulture));
            return true;
        }

        /// <summary>
        /// The file's iteration change limit becomes the sheet's MaximumChange.
        /// </summary>
        public bool ExcelSetDelta(short sheet, double delta) {
            if (spread != null) {
                spread.Sheets[IndexMap(sheet)].MaximumChange=delta;
            } else {
                this.sheet.MaximumChange=delta;
            }
            return true;
        }

        /// <summary>
        /// Sizes the sheet to the file's used range and then applies every buffered column record.
        /// The buffer must be filled before this call, because it is emptied at the end.
        /// </summary>
        public bool ExcelSetDimensions(short sheet, int firstRow, int lastRowPlus1, short firstCol, short lastColPlus1) {
            SheetView s=null;
            bool styleSet = false;
            if (spread != null) {
                s=spread.Sheets[IndexMap(sheet)];
            } else {
                s=this.sheet;
            }
            // The counts are assigned with deserializing cleared, and deserializing is true
            // afterwards whatever it was before.
            s.deserializing = false;
            s.DataModel.RowCount=lastRowPlus1;
            s.DataModel.ColumnCount=lastColPlus1;
            s.deserializing = true;
            foreach (ColInfo info in colInfoList) {
                NamedStyle style = null;
                int lastColumn = 0;
                // Each record is clipped to the new column count, as in ExcelSetColInfo.
                lastColumn = Math.Min(s.DataModel.ColumnCount - 1, info.colLast);
                if (info.ixf != -1) {
                    if (spread != null) {
                        style = spread.NamedStyles.Find("x" + excelSheetNamedStyleIndex.ToString(CultureInfo.InvariantCulture) + "-" + info.ixf.ToString(CultureInfo.InvariantCulture));
                    } else {
                        style = this.sheet.NamedStyles.Find("x" + excelSheetNamedStyleIndex.ToString(CultureInfo.InvariantCulture) + "-" + info.ixf.ToString(CultureInfo.InvariantCulture));
                    }
                }
                // A record covering column 0 through 255 becomes the sheet-wide style. With ixf -1
                // that style is null.
                if (info.colFirst == 0 && lastColumn == 255) {
                    s.StyleModel.SetDirectInfo(-1, -1, style);
                } else {
                    for (short i = info.colFirst; i <= lastColumn; i++) {
                        // Index 15 replaces the sheet-wide style at most once per call, and only
                        // when the current sheet style is not named currentSheetDefaultStyleName.
                        // The style set is the one named for index 15.
                        if (info.ixf == 15) {
                            if (!styleSet) {
                                NamedStyle sheetStyle=null;
                                object sheetInfo=s.StyleModel.GetDirectInfo(-1, -1, null);
                                if (sheetInfo is NamedStyle)
                                    sheetStyle = (NamedStyle)sheetInfo;
                                if (sheetStyle==null || !sheetStyle.Name.Equals(currentSheetDefaultStyleName)) {
                                    s.StyleModel.SetDirectInfo(-1, -1, style);
                                }
                                styleSet = true;
                            }
                        } else if (info.ixf != -1) {
                            s.StyleModel.SetDirectInfo(-1, i, style);
                        }
                        if (info.hidden) {
                            s.ColumnAxisModel.SetVisible(i, false);
                        }
                        // Unlike the unbuffered path, the width is used as given. Zero width is
                        // applied only to visible columns.
                        if (info.width != 0) {
                            s.SetColumnWidth(i, info.width);
                        } else if (!info.hidden) {
                            s.SetColumnWidth(i, 0);
                        }
                    }
                }
            }
            // Emptied so the next sheet's records do not reapply to it.
            colInfoList.Clear();
            return true;
        }

        /// <summary>
        /// Only the header and gridline flags are applied. Formula, zero and right-to-left display
        /// flags are not used.
        /// </summary>
        public bool ExcelSetDisplayElements(short sheet, bool dispFormula, bool dispZeros, bool dispGrid, bool dispRowColHdr, bool rightToLeftColumns) {
            SheetView s=null;
            if (spread != null) {
                s=spread.Sheets[IndexMap(sheet)];
            } else {
                s=this.sheet;
            }
            
            if (dispRowColHdr) {
                s.ColumnHeader.Visible=true;
                s.RowHeader.Visible=true;
            } else {
                s.ColumnHeader.Visible=false;
                s.RowHeader.Visible=false;
            }

            if (dispGrid) {
                s.GridLines = GridLines.Both;
            } else {
                s.GridLines = GridLines.None;
            }
    
            return true;
        }

        /// <summary>
        /// Records an unsupported-function warning for a password-protected file. It returns false,
        /// unlike the other setters.
        /// </summary>
        public bool ExcelSetFilePass() {
            string warningMessage = resourceMgr.GetString("errExcelPasswordProtectedFile");
            warningList.AddWarning(resourceMgr.GetString("errExcelPasswordProtectedFile"), ExcelWarningCode.UnsupportedFunction);
            return false;
        }
        
        /// <summary>
        /// A sheet in an external file has no local data model, so a null entry is added to
        /// sheetSources.
        /// </summary>
        public bool ExcelSetExternSheet2(string fileName, string beginSheet, string endSheet) {
            sheetSources.Add(null);
            return true;
        }

        /// <summary>
        /// Adds one sheetSources entry per call while spread is set: null for -2 or for -1 on
        /// either end, otherwise the data model of the start sheet. Only startSheetIndex is used.
        /// An index at or past the sheet count adds nothing, and without spread nothing is added.
        /// </summary>
        public bool ExcelSetExternSheet2(short startSheetIndex, short endSheetIndex) {
            if (spread == null) {
                return true;
            }
            if (startSheetIndex == -2) {
                sheetSources.Add(null);
            } else if (startSheetIndex == -1 || endSheetIndex == -1) {
                sheetSources.Add(null);
            } else {
                if (startSheetIndex < spread.Sheets.Count) {
                    sheetSources.Add(spread.Sheets[startSheetIndex].DataModel);
                }
            }
            return true;
        }

        public bool ExcelSetExternSheet(object externSheet) {
            return true;
        }

        /// <summary>
        /// Only the value 1 turns iteration on; any other value turns it off.
        /// </summary>
        public bool ExcelSetIteration(short sheet, short iteration) {
            if (spread != null) {
                spread.Sheets[IndexMap(sheet)].Iteration = (iteration == 1 ? true : false);
            } else {
                this.sheet.Iteration = (iteration == 1 ? true : false);
            }
            return true;
        }

        /// <summary>
        /// Merges a cell block. The sheet first grows to include rowEnd and colEnd, because the
        /// span and the bottom-right style read need those cells to exist.
        /// </summary>
        public bool ExcelSetMergeCells(short sheet, int rowStart, int rowEnd, int colStart, int colEnd) {
            SheetView s=null;
            if (spread != null) {
                s=spread.Sheets[IndexMap(sheet)];
            } else {
                s=this.sheet;
            }
            s.deserializing = false;
            if (s.RowCount <= rowEnd) {
                s.RowCount = rowEnd + 1;
            }
            if (s.ColumnCount <= colEnd) {
                s.ColumnCount = colEnd + 1;
            }
            // Span sizes are inclusive. For example, rows 2 to 4 and columns 1 to 1 give a span of
            // 3 rows by 1 column anchored at (2, 1).
            s.SpanModel.Add(rowStart, colStart, rowEnd-rowStart+1, colEnd-colStart+1);
            // Only the anchor cell's style is shown for a span, so the bottom and right borders of
            // the bottom-right cell are copied onto the anchor.
            StyleInfo sLeft = s.StyleModel.GetCompositeInfo(rowStart, colStart, -1, null);
            StyleInfo sRight = s.StyleModel.GetCompositeInfo(Math.Min(s.RowCount - 1, rowEnd), Math.Min(s.ColumnCount - 1, colEnd), -1, null);
            int wbBorderSize = sRight.Border.BorderSize;
            Color wbBorderColor = sRight.Border.BorderColor;
            BorderStyle wbBorderStyle = sRight.Border.BorderStyle;
            // bottom border cell
            if (sRight.Border.IsDefined(BorderProperty.BorderSizeBottom)) {
                sLeft.Border.BorderSizeBottom = sRight.Border.BorderSizeBottom;
            } else if (sRight.Border.IsDefined(BorderProperty.BorderSize)) {
                sLeft.Border.BorderSizeBottom = sRight.Border.BorderSize;
            }
            if (sRight.Border.IsDefined(BorderProperty.BorderColorBottom)) {
                sLeft.Border.BorderColorBottom = sRight.Border.BorderColorBottom;
            } else if (sRight.Border.IsDefined(BorderProperty.BorderColor)) {
                sLeft.Border.BorderColorBottom = sRight.Border.BorderColor;
            }
            if (sRight.Border.IsDefined(BorderProperty.BorderStyleBottom)) {
                sLeft.Border.BorderStyleBottom = sRight.Border.BorderStyleBottom;
            } else if (sRight.Border.IsDefined(BorderProperty.BorderStyle)) {
                sLeft.Border.BorderStyleBottom = sRight.Border.BorderStyle;
            }
            // right border cell
            if (sRight.Border.IsDefined(BorderProperty.BorderSizeRight)) {
                sLeft.Border.BorderSizeRight = sRight.Border.BorderSizeRight;
            } else if (sRight.Border.IsDefined(BorderProperty.BorderSize)) {
                sLeft.Border.BorderSizeRight = sRight.Border.BorderSize;
            }
            if (sRight.Border.IsDefined(BorderProperty.BorderColorRight)) {
                sLeft.Border.BorderColorRight = sRight.Border.BorderColorRight;
            } else if (sRight.Border.IsDefined(BorderProperty.BorderColor)) {
                sLeft.Border.BorderColorRight = sRight.Border.BorderColor;
            }
            if (sRight.Border.IsDefined(BorderProperty.BorderStyleRight)) {
                sLeft.Border.BorderStyleRight = sRight.Border.BorderStyleRight;
            } else if (sRight.Border.IsDefined(BorderProperty.BorderStyle)) {
                sLeft.Border.BorderStyleRight = sRight.Border.BorderStyle;
            }
            // The changed composite style is written back as the anchor's direct style.
            s.StyleModel.SetDirectInfo(rowStart, colStart, sLeft);

            s.deserializing = true;
            return true;
        }

        /// <summary>
        /// Overload taking int arguments; it stores nothing and reports success.
        /// </summary>
        public bool ExcelSetPageSetup(int paperSize, int scale, int pageStart, int fitWidth, int fitHeight, bool leftToRight, bool landscape, bool noPls, bool noColor, bool draft, bool notes, bool noOrient, bool usePage, int iRes, int iVRes, double numHdr, double numFtr, int copies) {
            return true;
        }

        /// <summary>
        /// Reports success and leaves every ref argument as passed.
        /// </summary>
        public bool ExcelGetPane(short sheet, ref int x, ref int y, ref int rwTop, ref int colLeft, ref int activePane) {
            SheetView s=spread.Sheets[IndexMap(sheet)];
            return true;
        }

        /// <summary>
        /// Records the active pane and, for frozen panes, uses x as the frozen column count and y
        /// as the frozen row count. For example, x 2 and y 1 freeze two columns and one row,
        /// growing the sheet first if it is smaller.
        /// </summary>
        public bool ExcelSetPane(short sheet, int x, int y, int rwTop, int colLeft, int activePane, bool isPanesFrozen) {
            SheetView s=null;
            if (spread != null) {
                s=spread.Sheets[IndexMap(sheet)];
            } else {
                s=this.sheet;
            }
            activePaneIndex = activePane;
            if (isPanesFrozen) {
                s.deserializing = false;
                if (s.ColumnCount < x) {
                    s.ColumnCount = x;
                }
                s.FrozenColumnCount = x;
                if (s.RowCount < y) {
                    s.RowCount = y;
                }
                s.FrozenRowCount = y;
                s.deserializing = true;
            }
            return true;
        }

        public bool ExcelSetPassword(bool isSheet, int passwordKey) {
            return true;
        }

        /// <summary>
        /// refMode 1 selects A1 with lettered column headers. Any other value selects R1C1 with
        /// numbered headers.
        /// </summary>
        public bool ExcelSetRefMode(short sheet, int refMode) {
            SheetView s=null;
            if (spread != null) {
                s=spread.Sheets[IndexMap(sheet)];
            } else {
                s=this.sheet;
            }
            s.ReferenceStyle = (refMode==1 ? ReferenceStyle.A1 : ReferenceStyle.R1C1);
            s.ColumnHeaderAutoText = (refMode==1 ? HeaderAutoText.Letters : HeaderAutoText.Numbers);
            return true;
        }

        /// <summary>
        /// An empty colour falls back to the default skin's grid line colour.
        /// </summary>
        public bool ExcelSetRowColGridColor(short sheet, Color color) {
            SheetView s=null;
            if (spread != null) {
                s=spread.Sheets[IndexMap(sheet)];
            } else {
                s=this.sheet;
            }
            if (color.IsEmpty) {
                color=DefaultSkins.Default.GridLineColor;
            }
            s.GridLineColor = color;
            return true;
        }

        /// <summary>
        /// Turns frozen rows into column header rows and frozen columns into row header columns,
        /// copying styles, sizes and clip text, and then deletes those rows and columns from the
        /// data area. It needs frozen counts already set by ExcelSetPane.
        /// </summary>
        public bool ExcelSetRowColumnHeaders(short sheet, bool setRowHeaders, bool setColumnHeaders) {
            SheetView s=null;
            int headerColumnCount=0;
            int headerRowCount=0;
            string mergedRows=null;
            string mergedColumns=null;
            if (spread!=null) {
                s=spread.Sheets[IndexMap(sheet)];
            } else {
                s=this.sheet;
            }
            s.deserializing = false;
            if (setRowHeaders) {
                // The frozen counts are read before the loops below set them to zero.
                headerColumnCount = s.FrozenColumnCount;
            }
            if (setColumnHeaders) {
                headerRowCount = s.FrozenRowCount;
            }
            
            // An empty sheet returns here before any change.
            if ((s.RowCount == 0) || (s.ColumnCount == 0)) {
                return true;
            }

            if ((headerRowCount > 0) && (headerColumnCount > 0)) {
                // With both kinds of headers, cell (0, 0) supplies the corner's style.
                s.SheetCornerStyle.Merge(s.StyleModel.GetDirectInfo(0, 0, null));
            }
            if (s.RowCount > 0) {
                // set the column headers
                if (setColumnHeaders && headerRowCount > 0 && s.RowCount >= headerRowCount) {
                    s.FrozenRowCount=0;
                    s.ColumnHeaderRowCount=headerRowCount;
                    s.ColumnHeaderAutoText=HeaderAutoText.Blank;
                    if (s.ColumnCount <= headerColumnCount) {
                        s.ColumnCount = headerColumnCount + 1;
                    }
                    // The clip is taken before the rows are removed. It covers the header rows
                    // from column headerColumnCount onward, leaving out the columns that become
                    // row headers.
                    mergedColumns= s.GetClip(0, headerColumnCount, headerRowCount, s.ColumnCount);
                    for (int i = 0; i < headerRowCount; i++) {
                        StyleInfo info=s.StyleModel.GetDirectInfo(i, -1, null);
                        if (info != null) {
                            s.ColumnHeaderStyleModel.SetDirectInfo(i, -1, info);
                        }
                        s.ColumnHeader.Rows[i].Height = s.Rows[i].Height;

                        for (int j = 0; j < s.ColumnCount; j++) {
                            info=s.StyleModel.GetDirectInfo(i, j, null);
                            if (info != null) {
                                s.ColumnHeaderStyleModel.SetDirectInfo(i, j, info);
                            }
                        }
                    }
                    // Example: with one frozen row, row 0 moves into the column header and the
                    // former row 1 becomes row 0.
                    s.Rows.Remove(0, headerRowCount);
                }
            }

            if (s.ColumnCount > 0) {
                // set the row headers
                if (setRowHeaders && headerColumnCount > 0 && s.ColumnCount >= headerColumnCount) {
                    s.FrozenColumnCount=0;
                    s.RowHeaderColumnCount=headerColumnCount;
                    s.RowHeaderAutoText=HeaderAutoText.Blank;
                    // At least one row is kept so the row header has a row to hold.
                    if (s.Rows.Count==0) {
                        s.Rows.Count=1;
                    }
                    mergedRows= s.GetClip(0, 0, s.RowCount, headerColumnCount);
                    for (int i = 0; i < headerColumnCount; i++) {
                        StyleInfo info = s.StyleModel.GetDirectInfo(-1, i, null);
                        if (info != null) {
                            s.RowHeaderStyleModel.SetDirectInfo(-1, i, info);
                        }

                        s.RowHeader.Columns[i].Width=s.Columns[i].Width;
                        for (int j = 0; j < s.RowCount; j++) {
                            info = s.StyleModel.GetDirectInfo(j, i, null);
                            if (info != null) {
                                s.RowHeaderStyleModel.SetDirectInfo(j, i, info);
                            }
                        }
                    }
                    s.Columns.Remove(0, headerColumnCount);
                }
            }
            // The clips are written only after both removals, once the header rows and columns
            // exist at their final sizes.
            if (setRowHeaders && headerColumnCount > 0) {
                s.RowHeader.SetClip(0, 0, s.RowCount, headerColumnCount, mergedRows);
            }
            if (setColumnHeaders && headerRowCount > 0) {
                s.ColumnHeader.SetClip(0, 0, headerRowCount, s.ColumnCount, mergedColumns);
            }

            s.deserializing = true;
            return true;
        }
    }
}
