/*
 * Turns a Spread control's window, selection, tab, scroll, zoom, print-setup, page-break, margin
 * and error-value state into the plain values an Excel writer asks for, mostly by filling ref
 * parameters or caller-supplied lists and returning true. Each query picks its sheet by index from
 * spreadControl, except that the page-setup overloads fall back to sheetView when there is no
 * control. Several queries depend on shared instance state: saveFlags and the HasSaveFlag helpers
 * shift coordinates and hide sheets, warnings collects naming problems, paperSizeCache is filled
 * lazily, and dpiUnavailable remembers a failed DPI probe. The largest piece,
 * ConvertHeaderFooterCodes, walks a slash-escaped header or footer string one character at a time
 * and rebuilds it as Excel ampersand codes split into left, center and right sections.
 * ExcelGetHeader and ExcelGetFooter feed that converter the sheet's PrintInfo, while margins and
 * header/footer distances are divided by a screen DPI that falls back to 96.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;
using System.Drawing;
using System.Drawing.Printing;
using System.Security.Permissions;
using FarPoint.CalcEngine;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.Design;
using FarPoint.Excel;
using FarPoint.Excel.EntityClassLibrary;
using FarPoint.Excel.EntityClassLibrary.ExcelSchema;
using FarPoint.Excel.EntityClassLibrary.DrawingML;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Chart;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Printing;

internal partial class SpreadExcelBridge : JalneFenRead, JalneFenXml, JalneFenBiffRead, JalneFenWrite, JalneFenBiffWrite, IFormattedValueWriter, JalneFenBiffRead3, JalneFenBiffRead2, JalneFenXml2, JalneFenWrite2, JalneFenRead3, JalneFenReadOptimized, JalneFenXMlOptimized, JalneFenLossless2, JalneFenLossless, JalneFenXml3, ISupportedProduct, IProtectionSupport2, IProtectionSupport, JalneFenBiffWrite3, JalneFenBiffWrite2, JalneFenBiffWrite4, JalneFenBiffWrite5, JalneFenBiffWrite6, JalneFenXml7, JalneFenXml6, JalneFenSheetBackgroundSupport, IOptimizedExcel, ISupportMultiThreading, JalneFenXml5, IOptimizedExcel3, IOptimizedExcel2, IOptimizedMemoryExcelExport, JalneFenRangeGroupSupport, JalneFenBiffRead8, IUnsupportedData, IBackwardCompatibility, IOptimizedExcel4
{
        #region ExcelGetSelectionList
        /// <summary>
        /// Reports the selection for one pane of a sheet. activeCell always receives the
        /// header-shifted active cell, even on a false return. The method returns false when the
        /// requested pane type does not exist in the sheet's layout, and in that case al is left
        /// untouched.
        /// </summary>
        public bool ExcelGetSelectionList(short sheet, ArrayList al, ref Point activeCell, ref byte type)
        {
            // The sheet index is used directly on spreadControl.Sheets, so it must be within the
            // sheet count.
            SheetView view = spreadControl.Sheets[sheet];
            ISheetSelectionModel list = view.SelectionModel;

            Rectangle r;
            // hRowHeader shifts row coordinates by the column header's row count, and hColHeader
            // shifts column coordinates by the row header's column count, so written positions
            // count header cells as ordinary cells. E.g. with one row-header column, active column
            // 2 becomes X = 3.
            bool hRowHeader = this.HasSaveFlag4();
            bool hColHeader = this.HasSaveFlag2();

            int _frozenRow = 0;
            int _frozenCol = 0;

            // The frozen counts include the header shifts, so a header shift alone already makes
            // isSplit true below.
            _frozenRow = view.FrozenRowCount + (hRowHeader ? view.ColumnHeader.RowCount : 0);
            _frozenCol = view.FrozenColumnCount + (hColHeader ? view.RowHeader.ColumnCount : 0);
            SpreadViewportInfo svi = spreadControl.GetRootWorkbook().GetViewportInfo(view);
            activeCell.X = view.ActiveColumnIndex + (hColHeader ? view.RowHeader.ColumnCount : 0); ;
            activeCell.Y = view.ActiveRowIndex + (hRowHeader ? view.ColumnHeader.RowCount : 0);
            // Without viewport information the call still succeeds with activeCell set, but no
            // rectangles are added to al.
            if (svi == null)
                return true;
            int rowPanes = svi.RowPaneCount;
            int colPanes = svi.ColumnPaneCount;

            // type selects the pane: 0 upper left, 1 upper right, 2 lower left, anything else
            // lower right.
            if (type != 3) // all panes
            {
                // Except for type 3, a layout with more than two row panes or more than two column
                // panes returns false before any pane check.
                if ((rowPanes > 2) || (colPanes > 2)) return false;
            }

            // With frozen (or header-shifted) rows or columns, pane existence is judged from the
            // frozen counts; otherwise it is judged from the viewport's row and column pane
            // counts.
            bool isSplit = _frozenRow > 0 || _frozenCol > 0;

            if (type == 0) // upper left
            {
                // Now we check that the selected pane is present in the sheet, else don't write to excel
                if (isSplit)
                {
                    // When split, the upper-left pane exists only when both frozen rows and frozen
                    // columns are present.
                    if (_frozenRow <= 0 || _frozenCol <= 0)
                        return false;
                }
                else if ((rowPanes <= 1) || (colPanes <= 1)) return false;
            }
            else if (type == 1) // upper right
            {
                // The upper-right pane needs frozen columns when split, otherwise more than one
                // column pane.
                if (isSplit)
                {
                    if (_frozenCol <= 0)
                        return false;
                }
                else if (colPanes <= 1) return false;
            }
            else if (type == 2) // lower left
            {
                // The lower-left pane needs frozen rows when split, otherwise more than one row
                // pane.
                if(isSplit)
                {
                    if (_frozenRow <= 0)
                        return false;
                }
                else if (rowPanes <= 1) return false;
            }
            else
            {
                // no action needed for the lower right pane
            }

            // A null list skips this step, so only activeCell and the return value are reported.
            if (al != null)
            {
                if (list != null && list.Count > 0)
                {
                    foreach (CellRange range in list)
                    {
                        // Each Rectangle holds X = column, Y = row, Width = column count and
                        // Height = row count, with the same header shifts as the active cell.
                        r = new Rectangle((range.Column + ((hColHeader) ? view.RowHeader.ColumnCount : 0)), (range.Row + ((hRowHeader) ? view.ColumnHeader.RowCount : 0)), range.ColumnCount, range.RowCount);
                        al.Add(r);
                    }
                }
                else
                {
                    // With an empty selection, the active cell is written as a 1x1 range so the
                    // list is never left empty.
                    r = new Rectangle(activeCell.X, activeCell.Y, 1, 1);
                    al.Add(r);
                }
            }
            return true;
        }
#endregion

        #region ExcelGetProtect()
        /// <summary>
        /// Looks the sheet up through GetSheet rather than indexing spreadControl.Sheets, and
        /// reports its Protect flag.
        /// </summary>
        public bool ExcelGetProtect(short sheet, ref bool protect)
        {
            SheetView view = GetSheet(sheet);
            protect = view.Protect;
            return true;
        }

		#endregion
 
       #region  ExcelGetSheetCount()
        public bool ExcelGetSheetCount(ref short sheets)
        {
            sheets = (short)spreadControl.Sheets.Count;
            return true;
        }

        #endregion

        #region ExcelGetSheetInfo()
        public string ExcelGetSheetInfo(short sheet, ref bool isHidden)
        {
            // isHidden is true only when bit 32 of saveFlags is clear and the sheet itself is
            // invisible; with the bit set, every sheet reports as shown.
            bool isVisible = ((int)saveFlags & 32) == 32;
            isHidden = !isVisible && !spreadControl.Sheets[sheet].Visible;

            // Names over 31 characters are cut to their first 31 and a warning is recorded when a
            // warnings collector exists. The forbidden-character check below runs only for names
            // within that limit.
            if (this.spreadControl.Sheets[sheet].SheetName.Length > 31)
            {
                string warningString = "Make sure the sheet name does not exceed 31 characters.";

                if (this.warnings != null)
                    this.warnings.AddWarning(warningString, ExcelWarningCode.InvalidSheetname, sheet, -1, -1);

                return this.spreadControl.Sheets[sheet].SheetName.Substring(0, 31);
            }
            else
            {
                // A name containing any of ? : ' / \ * [ ] is still returned unchanged; only a
                // warning is added.
                if (this.spreadControl.Sheets[sheet].SheetName.IndexOfAny("?:'/\\*[]".ToCharArray()) != -1)
                {
                    string warningString = "Make sure the sheet name does not any of the following characters: : \\ / ? * [ or ]";
                    if (this.warnings != null)
                        this.warnings.AddWarning(warningString, ExcelWarningCode.InvalidSheetname, sheet, -1, -1);
                }
                return this.spreadControl.Sheets[sheet].SheetName;
            }
        }


        #endregion  [SheetName]

        #region ExcelGetTopLeft()
        /// <summary>
        /// col and row keep the values the caller passed in.
        /// </summary>
        public bool ExcelGetTopLeft(short sheet, ref int col, ref int row)
        {
            // Not supported
            return true;
        }

        #endregion

        #region ExcelGetWindow()
        /// <summary>
        /// Only IsMaximized is assigned; IsIconic keeps the caller's value.
        /// </summary>
        public bool ExcelGetWindow(Rectangle rect, ref bool IsIconic, ref bool IsMaximized)
        {
            IsMaximized = false;
            return true;
        }


        #endregion

        #region ExcelGetTabs()
        public bool ExcelGetTabs(ref bool showTabs, ref int curSheet, ref int firstSheet, ref int totalSheets, ref int widthTabsRatio1000)
        {
            TabStripPolicy showTabValue = TabStripPolicy.Always;
            showTabValue = spreadControl.TabStripPolicy;
            // Tabs count as shown for Always and AsNeeded, and as hidden for any other policy.
            if (showTabValue == TabStripPolicy.Always || showTabValue == TabStripPolicy.AsNeeded)
                showTabs = true;
            else
                showTabs = false;

            // Convert.ToInt32 rounds the scaled ratio to the nearest integer, e.g. a ratio of 0.5
            // gives 500.
            widthTabsRatio1000 = System.Convert.ToInt32(spreadControl.TabStripRatio*1000);
            curSheet = spreadControl.ActiveSheetIndex;
            // SheetCount is the count that gets written out to Excel
            for (firstSheet = 0; firstSheet < spreadControl.SheetCount; ++firstSheet) {
                // firstSheet ends at the index of the first visible sheet, or at SheetCount when
                // no sheet is visible.
                if (spreadControl.Sheets[firstSheet].Visible) 
                    break;
            }
            // An ActiveSheetIndex of -1 is reported as sheet 0.
            if (curSheet == -1)
                curSheet = 0;
            return true;
        }

        #endregion

		#region ExcelGetScroll()

        public bool ExcelGetScroll(ref bool horizotalScroll, ref bool verticalScroll)
        {
            horizotalScroll = false;
            verticalScroll = false;

            // Both flags start false and become true only for the Always or AsNeeded policy of
            // their own scroll bar.
            if (spreadControl.VerticalScrollBarPolicy == ScrollBarPolicy.Always
                || spreadControl.VerticalScrollBarPolicy == ScrollBarPolicy.AsNeeded)
                verticalScroll = true;

            if (spreadControl.HorizontalScrollBarPolicy == ScrollBarPolicy.Always
                || spreadControl.HorizontalScrollBarPolicy == ScrollBarPolicy.AsNeeded)
                horizotalScroll = true;

            return true;
        }

        #endregion

        #region ExcelGetZoom()

        public bool ExcelGetZoom(short sheet, ref float zoom)
        {
            // The zoom factor is passed through as stored, not turned into a percentage as scale
            // is in ExcelGetPageSetup.
            zoom = spreadControl.Sheets[sheet].ZoomFactor;
            return true;
        }
        #endregion


		#region [Headers & Footers]

        #region static versions for Excel spreadsheets

	    /// <summary>
	    /// Returns the text of the section chosen by stringType (0 left, 1 center, 2 right); any
	    /// other value falls back to the left section.
	    /// </summary>
	    private static string SelectSection(int stringType, string left, string center, string right)
	    {
	        switch (stringType)
	        {
	            case 0: return left;
	            case 1: return center;
	            case 2: return right;
	            default: return left;
	        }
        }

	    /// <summary>
	    /// Writes input into the section chosen by stringType; an unknown value writes nothing.
	    /// </summary>
	    private static void AssignSection(int stringType, ref string left, ref string center, ref string right, string input)
	    {
	        switch (stringType)
	        {
	            case 0: left = input; break;
	            case 1: center = input; break;
	            case 2: right = input; break;
	            default: break;
	        }
	    }

	    /// <summary>
	    /// Converts with no print info, images, colors or page setup, so /cl color codes are
	    /// consumed without output and /g codes give &amp;G without importing a picture.
	    /// </summary>
	    internal static string ConvertHeaderFooter(string s)
	    {
	        return ConvertHeaderFooterCodes(s, null, false, null, null, null, false);
	    }

        /// <summary>
        /// Rebuilds a slash-escaped header or footer string as Excel codes in one scan, keeping the
        /// text of the left, center and right sections apart and joining them at the end. Most
        /// passes append the current character's output to final, add final to the section chosen
        /// by stringType, then clear it; font names and sizes are gathered across several
        /// characters. Example: "/cPage /p of /pc" yields "&amp;CPage &amp;P of &amp;N". Null input
        /// returns null.
        /// </summary>
        internal static string ConvertHeaderFooterCodes(string s, PrintInfo pi, bool oneDBuiltinsNotSupported, 
            System.Drawing.Image[] images, System.Drawing.Color[] colors, GrapeCity.Spreadsheet.Printing.PageSetup pageSetup = null, bool isHeader = false)
        {
            if (s == null)
                return null;

            int length = 0;
            bool escaped = false;
            string final = null;

            string left = null;
            string center = null;
            string right = null;
            // font gathers a font name between quotes and num the integer digits of a font size;
            // isFont and isFontZ mark that the scan is inside one of those quoted values.
            string font = null;
            string num = null;
            bool isFont = false;
            bool isFontZ = false;
            bool isBold = false;
            bool isItalic = false;
            bool isSubscript = false;
            // The isCurrent flags make each section code (&L, &C, &R) appear at most once, even
            // when the input switches back to a section.
            bool isCurrentLeft = false;
            bool isCurrentCenter = false;
            bool isCurrentRight = false;

            int stringType = 0; // 0 is left, 1 is center, and 2 is right
            bool isDecimalPt = false;
            bool isUnderline = false;
            // The need flags record an off request (u0, k0, b0, i0) that is acted on after the
            // current character's output is written.
            bool needUnderline = false;
            bool needSubscript = false;
            bool needFirstUnderline = false;
            bool needFirstSubscript = false;
            bool isFirstBold = false;
            bool isFirstItalic = false;
            bool needBoldOff = false;
            bool needItalicOff = false;

            // fontTemp holds the running style text that the bold-off and italic-off steps edit.
            string fontTemp = "";
            bool isFonty = false;
            bool isFontSize = false;
            bool isFontChangedByHand = false;
            bool undeflag = false;
            // isStringFont marks a finished font name that is written into the section on the next
            // character that reaches this point.
            bool isStringFont = false;
            ImageMedia picture = null;
            // hasPicture mirrors the current section's picture flag as of the last /l, /c or /r
            // code; the three section picture flags record which sections received an image.
            bool hasPicture = false;
            bool isLeftPicture = false;
            bool isCenterPicture = false;
            bool isRightPicture = false;

            length = s.Length;

            for (int i = 0; i < length; ++i)
            {
                // A slash opens an escape or, when one is already open, stands for a literal
                // slash, so "//" appends "/". Any slash also ends an open font-name or font-size
                // collection.
                if (s[i] == '/')
                {
                    if (isFont)
                        isFont = false;
                    if (isFontZ)
                        isFontZ = false;

                    if (escaped)
                    {
                        final += "/";
                        escaped = false;
                    }
                    else
                    {
                        escaped = true;
                    }
                    continue;
                }

                // Inside a font name, characters are gathered until a closing quote. The opening
                // quote right after /fn is skipped because font is still empty, while an empty
                // name written as two quotes ends on the second one. E.g. /fn"Arial" leaves font =
                // Arial and sets isStringFont.
                if (isFont)
                {
                    if (s[i] == '\"')
                    {
                        if (!string.IsNullOrEmpty(font) || (i > 0 && s[i - 1] == '\"'))
                        {
                            // done
                            isFont = false;
                            isStringFont = true;
                        }
                    }
                    else
                    {
                        font += s[i].ToString();
                    }
                    continue;
                }

                // Inside a font size, digits gather until the closing quote, which emits &size;
                // digits after a decimal point are dropped, so /fz"10.5" gives &10. Any other
                // character ends the size, and i-- makes the loop handle that character again.
                if (isFontZ)
                {
                    if (s[i] == '\"')
                    {
                        if (num != null && num.Length > 0)
                        {
                            final += "&" + num;
                            num = null;
                            isDecimalPt = false;

                            // A space keeps a following digit from joining the size code: /fz"12"5
                            // gives "&12 5" rather than "&125".
                            if (i < length - 1 && Char.IsDigit(s[i + 1]))
                                final += " ";
                            isFontZ = false;
                            isFontSize = true;
                        }
                    }
                    else if (Char.IsDigit(s[i]))
                    {
                        if (!isDecimalPt)
                            num += s[i].ToString();
                    }
                    else if (s[i] == '.')
                    {
                        isDecimalPt = true;
                    }
                    else
                    {
                        isFontZ = false;
                        isFontSize = true;
                        i--;
                    }
                    continue;
                }

                // currentString is the section text being edited; it is written back through
                // AssignSection before any section code can change stringType.
                string currentString = SelectSection(stringType, left, center, right);

                if (isStringFont)
                {
                    // When another font-name code follows at once, this name opens &"name with a
                    // trailing comma and the next name closes the quote, so /fn"Arial"/fn"Bold"
                    // becomes &"Arial,Bold". Otherwise the name is written alone as &"name".
                    if (s[i] == 'f' && i + 1 < length && s[i + 1] == 'n')
                    {
                        currentString += "&\"" + font + ",";
                        isFontChangedByHand = true;
                    }
                    else if (isFontChangedByHand)
                    {
                        currentString += font + "\"";
                        isFontChangedByHand = false;
                        // the old font size is used, so we
                        // don't need to worry about setting the font or size
                    }
                    else
                    {
                        isFirstBold = false;
                        isFirstItalic = false;
                        currentString += "&\"" + font + "\"";
                        isFontChangedByHand = false;
                    }

                    // The font name is consumed here, and final is cleared so no partial text
                    // leaks into the section.
                    isStringFont = false;
                    font = string.Empty;
                    final = string.Empty;
                }

                // The &size text that size mode left in final is moved into the section here.
                if (isFontSize)
                {
                    currentString += final;
                    final = string.Empty;
                    isFontSize = false;
                }

                // write back to the position that we're writing to
                AssignSection(stringType, ref left, ref center, ref right, currentString);

                if (escaped)
                {
                    // escaped section:
                    char item = Char.ToLower(s[i]);
                    #region fonts
                    // Styles turned on by fb1, fi1, fu1 and fk1 pile up while more such style
                    // codes follow, and are written only when an escape of another kind arrives.
                    if (isFonty)
                    {
                        bool isCommands = item != 'f';
                        if (!isCommands)
                        {
                            // The character after f tells style codes (fb, fi, fu, fk) apart from
                            // other f codes such as fn and fz.
                            char itemNext = Char.ToLower(s[i + 1]);
                            // because attributes could also be fb and fi
                            if (itemNext != 'i' && itemNext != 'b' && itemNext != 'u' && itemNext != 'k')
                                isCommands = true;
                        }

                        if (isCommands)
                        {
                            final = string.Empty;
                            // The style name comes from bold and italic; underline is looked at
                            // only when neither is set.
                            if (isBold && isItalic)
                            {
                                final = font + ",Bold Italic";
                            }
                            else if (isBold)
                            {
                                final = font + ",Bold";
                            }
                            else if (isItalic)
                            {
                                final = font + ",Italic";
                            }
                            else if (isUnderline)
                            {
                                // undeflag is set by a preceding subscript flush; then underline
                                // is written as a bare &U without first resetting the style to
                                // Regular.
                                final = undeflag ? "&U" : "&\",Regular\"&U";
                                undeflag = false;
                            }
                            else
                            {
                                undeflag = false;
                            }

                            // Subscript replaces the built text with a Regular style plus &S; with
                            // underline the text is appended as it stands, and otherwise it is
                            // wrapped as &"...".
                            if (isSubscript)
                            {
                                final = font + "&\",Regular\"&S";
                                currentString += final;
                                final = string.Empty;
                                undeflag = true;
                            }
                            else if (isUnderline)
                            {
                                currentString += final;
                            }
                            else
                            {
                                currentString += "&\"" + final + "\"";
                            }

                            isFonty = false;
                            isBold = false;
                            isItalic = false;
                            isSubscript = false;
                            isUnderline = false;

                            font = string.Empty;
                            isFont = false;
                            final = string.Empty;

                            // All style flags are cleared above, so the next style code starts a
                            // fresh group.
                            switch (stringType)
                            {
                                case 0: left = currentString; break;
                                case 1: center = currentString; break;
                                case 2: right = currentString; break;
                            }
                        }
                    }

                    switch (item)
                    {
                        // Section codes emit &L, &R or &C only the first time that section is
                        // entered, and each one resets the first-style flags; stringType then
                        // decides where later output goes.
                        case 'l':
                            if (!isCurrentLeft)
                            {
                                needFirstUnderline = false;
                                needFirstSubscript = false;
                                isFirstBold = false;
                                isFirstItalic = false;
                                final += "&L";
                                isCurrentLeft = true;
                            }
                            stringType = 0;
                            hasPicture = isLeftPicture;
                            break;
                        case 'r':
                            if (!isCurrentRight)
                            {
                                needFirstUnderline = false;
                                needFirstSubscript = false;
                                isFirstBold = false;
                                isFirstItalic = false;
                                final += "&R";
                                isCurrentRight = true;
                            }
                            stringType = 2;
                            hasPicture = isRightPicture;
                            break;
                        case 'c':
                            // /cl"N" is a color code, not a center switch: N indexes colors and
                            // becomes &K with six hex digits. The color is written only when
                            // colors exist, N is in range and oneDBuiltinsNotSupported is false,
                            // but the code is consumed in every case.
                            if (i - 1 >= 0 && i + 1 < s.Length - 4 && s.Substring(i - 1, 4) == "/cl\"")
                            {
                                // don't break out of escaped mode need it for color part  &"-,Regular"&K000000
                                int colorindex = i + 3;
                                int endindex = s.IndexOf("\"", colorindex);
                                if (endindex != -1)
                                {
                                    if (!oneDBuiltinsNotSupported && colors != null && colors.Length != 0)
                                    {
                                        string strindex = s.Substring(colorindex, endindex - colorindex);
                                        int index;
                                        if (Int32.TryParse(strindex, out index))
                                        {
                                            if (index > -1 && index < colors.Length)
                                            {
                                                System.Drawing.Color c = colors[Int32.Parse(strindex)];
                                                final += "&K";
                                                // ToArgb of an opaque color prints as eight hex
                                                // digits AARRGGBB, and characters 2 to 7 keep
                                                // RRGGBB, e.g. red FFFF0000 gives FF0000.
                                                final += c.ToArgb().ToString("X4").Substring(2, 6);
                                            }
                                        }
                                    }
                                    // i moves to the closing quote so the loop's increment resumes
                                    // after it, and the break skips the center switch below.
                                    i = i + endindex - i;
                                    break;
                                }
                            }
                            if (!isCurrentCenter)
                            {
                                needFirstUnderline = false;
                                needFirstSubscript = false;
                                isFirstBold = false;
                                isFirstItalic = false;
                                final += "&C";
                                isCurrentCenter = true;
                            }
                            stringType = 1;
                            hasPicture = isCenterPicture;
                            break;
                        case 'p':
                            // /pc maps to &N and /p alone to &P; i++ consumes the c.
                            if (s.Length > i + 1 && s[i + 1] == 'c')
                            {
                                final += "&N";
                                i++;
                            }
                            else
                            {
                                final += "&P";
                            }
                            break;
                        case 's':
                            // /sn maps to &A; a lone /s produces nothing.
                            if (s.Length > i + 1 && Char.ToLower(s[i + 1]) == 'n')
                            {
                                final += "&A";
                                i++;
                            }
                            break;
                        case '/':
                            final += "/";
                            break;

                        case 'n':
                            // /n becomes a line feed character (code 10).
                            final += Convert.ToChar(10, CultureInfo.InvariantCulture).ToString(); 
                            break;

                        case 'g':
                            // /g"N" places picture N. ParseQuotedNumber leaves i on the closing
                            // quote; a non-number restores i, so the g is dropped and the quote
                            // and what follows are read as text.
                            if (length > i + 1 && s[i + 1] == '\"')
                            {
                                int start = i;
                                int picnum = ParseQuotedNumber(s, ref i);
                                if (picnum == -1)
                                {
                                    // not a valid number character came after the
                                    // &g", so ignore this
                                    i = start;
                                }
                                else if (!hasPicture)
                                {
                                    // &G is written only when the current section has no picture
                                    // recorded. The image is imported only when pageSetup and
                                    // images are supplied and N is below images.Length.
                                    final += "&G";
                                    if (pageSetup != null && images != null && picnum < images.Length)
                                    {
                                        picture = new ImageMedia(images[picnum]);

                                        // The section picks the left, center or right picture
                                        // slot, and isHeader chooses between the header and footer
                                        // slots.
                                        switch (stringType)
                                        {
                                            case 0:
                                                isLeftPicture = true;
                                                if (isHeader)
                                                    ((IPageSetup)pageSetup).LeftHeaderPicture.Import(picture);
                                                else
                                                    ((IPageSetup)pageSetup).LeftFooterPicture.Import(picture);
                                                break;
                                            case 1:
                                                isCenterPicture = true;
                                                if (isHeader)
                                                    ((IPageSetup)pageSetup).CenterHeaderPicture.Import(picture);
                                                else
                                                    ((IPageSetup)pageSetup).CenterFooterPicture.Import(picture);
                                                break;
                                            case 2:
                                                isRightPicture = true;
                                                if (isHeader)
                                                    ((IPageSetup)pageSetup).RightHeaderPicture.Import(picture);
                                                else
                                                    ((IPageSetup)pageSetup).RightFooterPicture.Import(picture);
                                                break;
                                        }
                                    }
                                }
                            }
                            break;

                        case 'd':
                            // date
                            i++;
                            // /dl and /ds become &D; the letter after d is consumed whatever it
                            // is.
                            if (s[i] == 'l' || s[i] == 's')
                                final += "&D";
                            break;

                        case 't':
                            // time
                            i++;
                            // /tl and /ts become &T; the letter after t is consumed whatever it
                            // is.
                            if (s[i] == 'l' || s[i] == 's')
                                final += "&T";
                            break;

                        // fn starts a font name and fz a font size. fb1, fi1, fu1 and fk1 turn
                        // bold, italic, underline or subscript on and set isFonty, while u0, k0,
                        // b0 and i0 record an off request. Other letters followed by 1 or 0 are
                        // skipped together with their digit.
                        case 'f':
                            i++;
                            if (s[i] == 'n')
                                isFont = true;
                            else if (s[i] == 'z')
                                isFontZ = true;
                            else if (s[i] == 'i' || s[i] == 'b' || s[i] == 'u' || s[i] == 'k')
                            {
                                if (s[i + 1] == '1')
                                {
                                    // s[i++] reads the style letter and leaves i on the 1, which
                                    // the loop's increment then passes.
                                    switch (s[i++])
                                    {
                                        case 'i':
                                            isItalic = true;
                                            break;
                                        case 'b':
                                            isBold = true;
                                            break;
                                        case 'u':
                                            isUnderline = true;
                                            if (needFirstUnderline)
                                            {
                                                final += "&U";
                                                isFirstBold = false;
                                                isFirstItalic = false;
                                            }
                                            needUnderline = false;
                                            break;
                                        case 'k':
                                            isSubscript = true;
                                            if (needFirstSubscript)
                                            {
                                                final += "&S";
                                                isFirstBold = false;
                                                isFirstItalic = false;
                                            }
                                            needSubscript = false;
                                            break;
                                    }
                                    isFonty = true;
                                }
                                else if (s[i + 1] == '0' && s[i] == 'u')
                                {
                                    needUnderline = true;
                                    i++;
                                }
                                else if (s[i + 1] == '0' && s[i] == 'k')
                                {
                                    needSubscript = true;
                                    i++;
                                }
                                else if (s[i + 1] == '0' && s[i] == 'b')
                                {
                                    // bold turned off
                                    needBoldOff = true;
                                    i++;
                                }
                                else if (s[i + 1] == '0' && s[i] == 'i')
                                {
                                    // italic turned off
                                    needItalicOff = true;
                                    i++;
                                }
                                else if (s[i + 1] == '0')
                                {
                                    i++;
                                }
                            }
                            else if (s[i + 1] == '1' || s[i + 1] == '0')
                                i++;
                            break;

                        // An unknown escape is kept as text, slash included, so /x stays /x.
                        default:
                            final += "/" + s[i].ToString();
                            break;
                    }
                    #endregion

                    escaped = false;
                }
                else
                {
                    // E.g. R&D in the input becomes R&&D in the output.
                    if (s[i] == '&')
                    {
                        // a literal ampersand is written doubled
                        final += s[i].ToString();
                    }
                    final += s[i].ToString();
                    escaped = false;
                }
                // Left text gets &L in front even when no /l code was given, so plain text lands
                // in the left section: "Hi" gives "&LHi". The final != "&L" check stops /l from
                // producing &L&L.
                switch (stringType)
                {
                    case 0:
                        if (left == null || left.Length == 0)
                            left = "&L";
                        if (final != "&L")
                            left += final;
                        break;
                    case 1:
                        center += final;
                        break;
                    case 2:
                        right += final;
                        break;
                }

                currentString = SelectSection(stringType, left, center, right);

                #region underline and subscript
                // Off requests are applied after the character's output, at most one per character
                // in this order. b0 removes Bold from fontTemp and writes &",Italic" if Italic
                // remains, else &",Regular"; i0 does the same with Bold and Italic swapped.
                if (needUnderline && needFirstUnderline)
                {
                    currentString += "&U";
                    needUnderline = false;
                    needFirstUnderline = false;
                    isFirstBold = false;
                    isFirstItalic = false;
                }
                else if (needSubscript && needFirstSubscript)
                {
                    currentString += "&S";
                    needSubscript = false;
                    needFirstSubscript = false;
                    isFirstBold = false;
                    isFirstItalic = false;
                }
                else if (needBoldOff)
                {
                    fontTemp = fontTemp.Replace("Bold", "");
                    if (fontTemp.IndexOf("Italic") != -1)
                    {
                        fontTemp = ",Italic";
                        currentString += "&\"" + fontTemp + "\"";
                        isFirstItalic = true;
                    }
                    else
                    {
                        fontTemp = ",Regular";
                        currentString += "&\"" + fontTemp + "\"";
                        isFirstItalic = false;
                    }
                    isFirstBold = false;
                    needBoldOff = false;
                }
                else if (needItalicOff)
                {
                    fontTemp = fontTemp.Replace("Italic", "");
                    if (fontTemp.IndexOf("Bold") != -1)
                    {
                        fontTemp = ",Bold";
                        currentString += "&\"" + fontTemp + "\"";
                        isFirstBold = true;
                    }
                    else
                    {
                        fontTemp = ",Regular";
                        currentString += "&\"" + fontTemp + "\"";
                        isFirstBold = false;
                    }
                    isFirstItalic = false;
                    needItalicOff = false;
                }
                #endregion

                // write back to the position that we're writing to
                AssignSection(stringType, ref left, ref center, ref right, currentString);

                // final is cleared so nothing from this character carries into the next one.
                final = null;
            }
            // A style still pending at the end of the string is built with the same rules as the
            // escaped flush and appended to the current section.
            if (isFonty)
            {
                string fontString = string.Empty;
                final = string.Empty;
                if (isBold && isItalic)
                {
                    final = font + ",Bold Italic";
                }
                else if (isBold)
                {
                    final = font + ",Bold";
                }
                else if (isItalic)
                {
                    final = font + ",Italic";
                }
                else if (isUnderline)
                {
                    final = undeflag ? "&U" : "&\",Regular\"&U";
                    undeflag = false;
                }
                else
                {
                    undeflag = false;
                }

                if (isSubscript)
                {
                    final = font + "&\",Regular\"&S";
                    fontString += final;
                    final = string.Empty;
                    undeflag = true;
                }
                else if (isUnderline)
                {
                    fontString += final;
                }
                else
                {
                    fontString += "&\"" + final + "\"";
                }

                isFonty = false;
                isBold = false;
                isItalic = false;
                isSubscript = false;
                isUnderline = false;

                font = string.Empty;
                isFont = false;
                final = string.Empty;

                switch (stringType)
                {
                    case 0: left += fontString; break;
                    case 1: center += fontString; break;
                    case 2: right += fontString; break;
                }
            }

            // Sections are joined in left, center, right order whatever order they were written
            // in, and a null section adds nothing: "/rB/lA" gives "&LA&RB".
            final = (left == null ? string.Empty : left) + (center == null ? string.Empty : center) + (right == null ? string.Empty : right);
            
            return final;
        }

	    #endregion

        /// <summary>
        /// Expects pos on the g of g"N". It skips two characters, scans to the next quote and
        /// returns the integer between, leaving pos on that quote, e.g. g"3" at pos 10 returns 3
        /// with pos 13. Returns -1 when there is no closing quote or the text is not an integer,
        /// and pos is not restored here.
        /// </summary>
        private static int ParseQuotedNumber(string s, ref int pos)
	    {
	        int length = s.Length;
	        pos += 2;
	        int posStart = pos;
	        while (length > pos && s[pos] != '\"')
	        {
	            pos++;
	        }

	        if (length > pos && s[pos] == '\"')
	        {
	            int picnum;
	            if (Int32.TryParse(s.Substring(posStart, pos - posStart), out picnum))
	                return picnum;
	        }

	        return -1;
	    }

	    #region Current Methods for Headers Footers
	    /// <summary>
	    /// Default2 export mode passes oneDBuiltinsNotSupported = true, which makes the converter
	    /// drop /cl color codes; in other modes colors come from PrintInfo.Colors. The result is
	    /// inserted at the start of the builder, ahead of anything it already holds.
	    /// </summary>
	    public bool ExcelGetFooter(short sheet, StringBuilder footer)
		{
            // Header/Footer
            if (this.ExportMode == ExcelFormatVersion.Default2)
            {
                footer.Insert(0, ConvertHeaderFooterCodes(spreadControl.Sheets[sheet].PrintInfo.Footer, spreadControl.Sheets[sheet].PrintInfo, true, spreadControl.Sheets[sheet].PrintInfo.Images, spreadControl.Sheets[sheet].PrintInfo.Colors));
            }
            else
            {
                footer.Insert(0, ConvertHeaderFooterCodes(spreadControl.Sheets[sheet].PrintInfo.Footer, spreadControl.Sheets[sheet].PrintInfo, false, spreadControl.Sheets[sheet].PrintInfo.Images, spreadControl.Sheets[sheet].PrintInfo.Colors));
            }
			return true;
		}

		/// <summary>
		/// Same conversion as ExcelGetFooter, applied to PrintInfo.Header. No page setup is passed,
		/// so picture codes produce &amp;G without importing images.
		/// </summary>
		public bool ExcelGetHeader(short sheet, StringBuilder header)
		{
            // Header/Footer
            if (this.ExportMode == ExcelFormatVersion.Default2)
            {
                header.Insert(0, ConvertHeaderFooterCodes(spreadControl.Sheets[sheet].PrintInfo.Header, spreadControl.Sheets[sheet].PrintInfo, true, spreadControl.Sheets[sheet].PrintInfo.Images, spreadControl.Sheets[sheet].PrintInfo.Colors));
            }
            else
            {
                header.Insert(0, ConvertHeaderFooterCodes(spreadControl.Sheets[sheet].PrintInfo.Header, spreadControl.Sheets[sheet].PrintInfo, false, spreadControl.Sheets[sheet].PrintInfo.Images, spreadControl.Sheets[sheet].PrintInfo.Colors));
            }

            return true;

		}

		#endregion

        #endregion  [Headers & Footers]

		#region PageBreak
        /// <summary>
        /// Lists the row indexes that carry a page break, scanning at most 65535 rows (indexes 0 to
        /// 65534) so that each index fits the ushort added to rawlist.
        /// </summary>
        public bool ExcelGetRowPageBreaks(short sheet, ArrayList rawlist)
        {
            SheetView view = spreadControl.Sheets[sheet];

            ushort numRow = (ushort)Math.Min(ushort.MaxValue, view.RowCount);

            for (ushort i = 0; i < numRow; i++)
            {
                if (view.GetRowPageBreak(i))
                    rawlist.Add(i);
            }
            return true;
        }

        /// <summary>
        /// Columns are capped at MaxColumns in Custom export mode and at ExcelMaxColumns otherwise,
        /// and the indexes are added as short.
        /// </summary>
        public bool ExcelGetColumnPageBreaks(short sheet, ArrayList rawlist)
        {
            SheetView view = spreadControl.Sheets[sheet];
            short numCol = 0;
            if (this.ExportMode == ExcelFormatVersion.Custom)
            {
                numCol = (short)Math.Min(MaxColumns, view.ColumnCount);
            }
            else
            {
                numCol = (short)Math.Min(ExcelMaxColumns, view.ColumnCount);
            }

            for (short i = 0; i < numCol; i++)
            {
                if (view.GetColumnPageBreak(i))
                    rawlist.Add(i);
            }

            return true;
        }

        #endregion

		#region Margins
       /// <summary>
       /// The margin is divided by the horizontal screen DPI, e.g. a left margin of 72 at 96 DPI
       /// gives 0.75.
       /// </summary>
       public bool ExcelGetLeftMargin(short sheet, ref double value)
       {
           float dpi = this.GetScreenDpiX();
           int margin = spreadControl.Sheets[sheet].PrintInfo.Margin.Left;
           value = margin / dpi;
           return true;
       }

       /// <summary>
       /// Top and bottom margins use the vertical DPI, left and right the horizontal one.
       /// </summary>
       public bool ExcelGetTopMargin(short sheet, ref double value)
       {
           float dpi = this.GetScreenDpiY();
           int margin = spreadControl.Sheets[sheet].PrintInfo.Margin.Top;
           value = margin / dpi;
           return true;
       }

       /// <summary>
       /// Same conversion as the left margin, using the right margin.
       /// </summary>
       public bool ExcelGetRightMargin(short sheet, ref double value)
       {
           float dpi = this.GetScreenDpiX();
           int margin = spreadControl.Sheets[sheet].PrintInfo.Margin.Right;
           value = margin / dpi;
           return true;
       }

       /// <summary>
       /// Same conversion as the top margin, using the bottom margin.
       /// </summary>
       public bool ExcelGetBottomMargin(short sheet, ref double value)
       {
           float dpi = this.GetScreenDpiY();
           int margin = spreadControl.Sheets[sheet].PrintInfo.Margin.Bottom;
           value = margin / dpi;
           return true;
       }
		#endregion

        #region PrintGridLine
        /// <summary>
        /// Mirrors the sheet's print ShowGrid flag.
        /// </summary>
        public bool ExcelGetPrintGridlines(short sheet, ref bool printGridlines)
        {
            printGridlines = spreadControl.Sheets[sheet].PrintInfo.ShowGrid;
            return true;
        }

        #endregion

        #region Print Headers
		public bool ExcelGetPrintHeaders(short sheet, ref bool printHeaders)
		{
            // Headers print when either the column or the row header would; each PrintInfo getter
            // is given the sheet's own visibility flag for that header.
            printHeaders = (spreadControl.Sheets[sheet].PrintInfo.GetShowColumnHeader(spreadControl.Sheets[sheet].ColumnHeaderVisible) || spreadControl.Sheets[sheet].PrintInfo.GetShowRowHeader(spreadControl.Sheets[sheet].RowHeaderVisible));
            return true;
		}
        #endregion


        #region HCenter
        /// <summary>
        /// hCenter is only ever set to true here; for other centering values or a null PrintInfo it
        /// keeps the caller's value.
        /// </summary>
        public bool ExcelGetHCenter(short sheet, ref bool hCenter)
        {
            SheetView view = spreadControl.Sheets[sheet];
            if (view.PrintInfo != null)
            {
                if (view.PrintInfo.Centering == Centering.Horizontal
                    || view.PrintInfo.Centering == Centering.Both)
                {
                    hCenter = true;
                }
            }

            return true;
        }
        #endregion

        #region VCenter
        /// <summary>
        /// vCenter is only ever set to true here; for other centering values or a null PrintInfo it
        /// keeps the caller's value.
        /// </summary>
        public bool ExcelGetVCenter(short sheet, ref bool vCenter)
        {
            SheetView view = spreadControl.Sheets[sheet];
            if (view.PrintInfo != null)
            {
                if (view.PrintInfo.Centering == Centering.Vertical
                    || view.PrintInfo.Centering == Centering.Both)
                {
                    vCenter = true;
                }
            }

            return true;
        }
        #endregion

        #region PageSetup

        /// <summary>
        /// This overload also maps PrintNotes to a byte (0 none, 1 as displayed, 2 at end), then
        /// fills everything else through the fuller overload. When spreadControl is null, both
        /// overloads use sheetView.
        /// </summary>
        public bool ExcelGetPageSetup(short sheet, ref short paperSize, ref short scale, ref short pageStart, ref short fitWidth, ref short fitHeight,
            ref bool leftToRight, ref bool portrait, ref bool noPls, ref bool noColor, ref bool noOrientation, ref byte printNotes,
            ref bool useDocumentOrientation, ref bool printComments, ref short hResolution, ref short vResolution, ref double headerMargin,
            ref double footerMargin, ref short copy, ref bool useSmartPrint)
        {

            SheetView view = null;
            if (spreadControl != null)
            {
                view = spreadControl.Sheets[sheet];
            }
            else
            {
                view = sheetView;            
            }
            // A PrintNotes value outside the three mapped cases leaves printNotes as passed in.
            switch (view.PrintInfo.PrintNotes)
            {
                case PrintNotes.None:
                    printNotes = 0;
                    break;
                case PrintNotes.AsDisplayed:
                    printNotes = 1;
                    break;
                case PrintNotes.AtEnd:
                    printNotes = 2;
                    break;
            }
            // These locals receive outputs of the fuller overload that this overload does not
            // return to its caller.
            bool unknownNot = true;
            bool fitToPagesInsteadOfScaling = false;
            ExcelGetPageSetup(sheet,
                ref paperSize, ref scale, ref pageStart, ref fitWidth, ref fitHeight,
                ref leftToRight, ref portrait, ref noPls, ref noColor, ref noOrientation, ref unknownNot, 
                        ref useDocumentOrientation, ref printComments, ref fitToPagesInsteadOfScaling, 
                        ref hResolution, ref vResolution, ref headerMargin, ref footerMargin, ref copy, ref useSmartPrint);
            
               
            return true;
        }

        /// <summary>
        /// Fills paperSizeCache once with the installed printer's sizes for a fixed set of standard
        /// kinds, keyed by kind; a later size of the same kind overwrites an earlier one. A
        /// PrinterSettings object is still created on every call, and if none of these kinds is
        /// listed the cache stays empty and the fill is tried again next time.
        /// </summary>
        private void LoadStandardPaperSizes()
        {
            PrinterSettings ps = new PrinterSettings();
            if (this.paperSizeCache.Count == 0)
            {
                foreach (PaperSize paperSize in ps.PaperSizes)
                {
                    if (paperSize.Kind == PaperKind.Letter || 
                        paperSize.Kind == PaperKind.Legal ||
                        paperSize.Kind == PaperKind.Executive ||
                        paperSize.Kind == PaperKind.A4 ||
                        paperSize.Kind == PaperKind.A3 ||
                        paperSize.Kind == PaperKind.Number10Envelope ||
                        paperSize.Kind == PaperKind.DLEnvelope ||
                        paperSize.Kind == PaperKind.C5Envelope ||
                        paperSize.Kind == PaperKind.B5Envelope ||
                        paperSize.Kind == PaperKind.B5 ||
                        paperSize.Kind == PaperKind.B4 ||
                        paperSize.Kind == PaperKind.MonarchEnvelope)
                    {
                        this.paperSizeCache[paperSize.Kind] = paperSize;
                    }
                }
            }
        }

        /// <summary>
        /// Fills page-setup values from PrintInfo. unknownNot is true whenever notes print in any
        /// way, and only then is printComments assigned, set true for notes printed at the end.
        /// </summary>
        public bool ExcelGetPageSetup(short sheet, ref short paperSize, ref short scale, ref short pageStart, ref short fitWidth, ref short fitHeight,
            ref bool leftToRight, ref bool portrait, ref bool noPls, ref bool noColor, ref bool noOrientation, ref bool unknownNot,
            ref bool useDocumentOrientation, ref bool fitToPagesInsteadOfScaling, ref bool printComments, ref short hResolution, ref short vResolution,
            ref double headerMargin, ref double footerMargin, ref short copy, ref bool useSmartPrint)
        {
            SheetView view = spreadControl != null ? spreadControl.Sheets[sheet] : sheetView;
            // paperSize stays 0 unless the sheet's paper kind is one of the cached standard kinds
            // and its width and height equal the installed printer's size for that kind.
            paperSize = 0;
            if (view.PrintInfo != null && view.PrintInfo.PaperSize != null)
            {
                PaperSize wSize = view.PrintInfo.PaperSize;
                LoadStandardPaperSizes();
                if (this.paperSizeCache.ContainsKey(wSize.Kind))
                {
                    PaperSize papersized = this.paperSizeCache[wSize.Kind];
                    if (wSize.Width == papersized.Width && wSize.Height == papersized.Height)
                    {
                        paperSize = (short)wSize.Kind;
                    }
                }
            }
            // A print zoom of 0 falls back to the sheet zoom; the factor becomes a percentage
            // rounded to whole units, e.g. 0.75 gives 75.
            float value = view.PrintInfo.ZoomFactor;
            if (value == 0)
                value = view.ZoomFactor;

            scale = System.Convert.ToInt16(Math.Round((value * 100), 0), CultureInfo.InvariantCulture);
            pageStart = (short)view.PrintInfo.FirstPageNumber;
            leftToRight = (view.PrintInfo.PageOrder == PrintPageOrder.OverThenDown ? true : false);
            // portrait is false only for Landscape, so Auto reports portrait while
            // useDocumentOrientation separately flags Auto.
            portrait = (view.PrintInfo.Orientation == PrintOrientation.Landscape ? false : true);
            noPls = false;
            noColor = !view.PrintInfo.ShowColor;
            noOrientation = false;
            unknownNot = (view.PrintInfo.PrintNotes != PrintNotes.None ? true : false);
            if (unknownNot)
                printComments = (view.PrintInfo.PrintNotes == PrintNotes.AtEnd ? true : false);

            useDocumentOrientation = (view.PrintInfo.Orientation == PrintOrientation.Auto ? true : false);
            hResolution = 0;
            vResolution = 0;
            // Header and footer distances use the vertical DPI, like the top and bottom margins.
            float dpi = this.GetScreenDpiY();
            headerMargin = view.PrintInfo.Margin.Header / dpi;
            footerMargin = view.PrintInfo.Margin.Footer / dpi;
            copy = (short)0;
            useSmartPrint = view.PrintInfo.UseSmartPrint;
            // Smart-print page counts are clamped into 0 to 32767 before the cast, so negative
            // counts become 0 and larger ones do not wrap.
            fitHeight = (view.PrintInfo.SmartPrintPagesTall < 0) ? (short)0 : ((view.PrintInfo.SmartPrintPagesTall > Int16.MaxValue) ? (short)Int16.MaxValue : (short)view.PrintInfo.SmartPrintPagesTall);
            fitWidth = (view.PrintInfo.SmartPrintPagesWide < 0) ? (short)0 : ((view.PrintInfo.SmartPrintPagesWide > Int16.MaxValue) ? (short)Int16.MaxValue : (short)view.PrintInfo.SmartPrintPagesWide);

            return true;
        }
#endregion

#region Dpi converter
        /// <summary>
        /// Reads the vertical DPI of a Graphics made over a 1x1 bitmap after demanding
        /// unmanaged-code permission. Any exception sets dpiUnavailable, and from then on every
        /// call returns 96 without trying again.
        /// </summary>
        private float GetScreenDpiY()
        {
            if (!this.dpiUnavailable)
            {
                try
                {
                    SecurityPermission s = new System.Security.Permissions.SecurityPermission(SecurityPermissionFlag.UnmanagedCode);
                    s.Demand();
                    Bitmap bm = new Bitmap(1, 1);
                    Graphics gH = Graphics.FromImage(bm);
                    float returnme = gH.DpiY;
                    bm.Dispose();
                    gH.Dispose();
                    return returnme;
                }
                catch
                {
                    this.dpiUnavailable = true;
                }
            }
            return 96F;
        }

        /// <summary>
        /// Horizontal counterpart of GetScreenDpiY. It shares the same dpiUnavailable flag, so a
        /// failure in either method makes both return 96.
        /// </summary>
        private float GetScreenDpiX()
        {
            if (!this.dpiUnavailable)
            {
                try
                {
                    SecurityPermission s = new System.Security.Permissions.SecurityPermission(SecurityPermissionFlag.UnmanagedCode);
                    s.Demand();
                    Bitmap bm = new Bitmap(1, 1);
                    Graphics gH = Graphics.FromImage(bm);
                    float returnme = gH.DpiX;
                    bm.Dispose();
                    gH.Dispose();
                    return returnme;
                }
                catch
                {
                    this.dpiUnavailable = true;
                }
            }
            return 96F;
        }
#endregion

        #region ExcelIsCalcError
        /// <summary>
        /// Maps a CalcError to a numeric code by its text, with 255 as the not-yet-mapped mark; the
        /// result is true only when a code other than 255 was chosen. #CIRCLE! and #NULL! both map
        /// to 0, and #VALUE! takes ErrorRuleCode. Data that is not a CalcError returns false and
        /// leaves errCode unchanged, while an unrecognized error text throws ArgumentException.
        /// </summary>
        public bool ExcelIsCalcError(object data, ref short errCode)
        {
            bool result = false; ;
            if (data is CalcError)
            {
                errCode = 255;
                switch (((CalcError)data).ToString())
                {
                    case "#CIRCLE!" :
                        errCode = 0;
                        break;
                    case "#DIV/0!" :
                        errCode = 7;
                        break;
                    case "#N/A": 
                        errCode = 42;
                        break;
                    case "#NAME?" :
                        errCode = 29;
                        break;
                    case "#NUM!" :
                        errCode = 36;
                        break;
                    case "#NULL!" :
                        errCode = 0;
                        break;
                    case "#REF!" :
                        errCode = 23;
                        break;
                    case "#VALUE!":
                        errCode = ErrorRuleCode;
                        break;
                    default:
                        throw new ArgumentException(SpreadResources.Strings.GetString("RalraNo.UnrecognizedErrorValue") + data.ToString());
                }

                if (errCode != 255)
                    result = true;
            }
            return result;
        }
        #endregion
}
