/*
 * Answers the export writer's per-sheet queries about view and print state: outline gutter depth,
 * grid colour, selection and pane layout, protection, sheet name and visibility, tab and scroll
 * bars, zoom, header and footer text, page breaks, margins, centering and page setup. Each query
 * reads a SheetView from spreadControl by index and hands results back through ref parameters, a
 * caller-supplied list or StringBuilder, or the return value. Header and footer text written with
 * slash codes is rewritten into ampersand codes by ParseHeaderFooterText, a character-by-character
 * state machine that keeps separate left, center and right buffers through SelectPageSection and
 * SetPageSection. Margins are converted by dividing by the DPI that GetDpiX and GetDpiY return.
 * The page-setup overload taking a byte notes mode maps that mode and then delegates to the bool
 * overload, which caches installed paper sizes in paperSizes through LoadPaperSizes.
 */
using FarPoint.Excel;
using FarPoint.Excel.EntityClassLibrary.DrawingML;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.Text;
using CellRange = FarPoint.Win.Spread.Model.CellRange;
using IMedia = GrapeCity.Spreadsheet.IMedia;
using IPageSetup = GrapeCity.Spreadsheet.Printing.IPageSetup;
using PageSetup = GrapeCity.Spreadsheet.Printing.PageSetup;

internal partial class SpreadExcelExporter : JalneFenRead, JalneFenXml, JalneFenBiffRead, JalneFenWrite, JalneFenBiffWrite, IFormatApplier, JalneFenBiffRead3, JalneFenBiffRead2, JalneFenXml2, JalneFenWrite2, JalneFenRead3, JalneFenReadOptimized, JalneFenXMlOptimized, JalneFenLossless2, JalneFenLossless, JalneFenXml3, ISupportedProduct, IProtectionSupport2, IProtectionSupport, JalneFenBiffWrite3, JalneFenBiffWrite2, JalneFenBiffWrite4, JalneFenBiffWrite5, JalneFenBiffWrite6, JalneFenXml7, JalneFenXml6, JalneFenBiffRead4, JalneFenSheetBackgroundSupport, IOptimizedExcel, ISupportMultiThreading, JalneFenXml5, IOptimizedExcel3, IOptimizedExcel2, IOptimizedMemoryExcelExport, JalneFenRangeGroupSupport, JalneFenBiffRead8, IUnsupportedData, IBackwardCompatibility, IOptimizedExcel4
{
  /// <summary>
  /// Reports row and column outline depth. When the sheet is larger than the export limit, the
  /// deepest group levels are dropped one at a time until a level whose first group starts inside
  /// the limit is found. If none is found, the depth becomes 0.
  /// </summary>
  public void ExcelGetGutters(short int_SheetIndex, ref int rowOutlineLevel, ref int colOutlineLevel)
  {
    SheetView sheet = this.spreadControl.Sheets[(int) int_SheetIndex];
    int rowLevels = sheet.GetRangeGroupLevels(true);
    if (sheet.RowCount > SpreadExcelExporter.Excel2003MaxRows)
    {
      bool found = false;
      while (!found && rowLevels > 0)
      {
        RangeGroupInfo[] rangeGroupInfo = sheet.GetRangeGroupInfo(rowLevels, true);
        // Only the first group of the level, index 0, is tested, so a level counts as exportable
        // when its earliest group begins below the row limit.
        if (rangeGroupInfo[0].Start < SpreadExcelExporter.Excel2003MaxRows)
          found = true;
        if (!found)
          --rowLevels;
      }
    }
    // Zero stays zero, and any other depth is reported one higher. For example, two grouped levels
    // give 3, and no grouping gives 0.
    rowOutlineLevel = rowLevels == 0 ? rowLevels : rowLevels + 1;
    int columnLevels = sheet.GetRangeGroupLevels(false);
    // The same trimming applies to columns, using ColumnLimit instead of the row limit.
    if (sheet.ColumnCount > SpreadExcelExporter.ColumnLimit)
    {
      bool found = false;
      while (!found && columnLevels > 0)
      {
        RangeGroupInfo[] rangeGroupInfo = sheet.GetRangeGroupInfo(columnLevels, false);
        if (rangeGroupInfo[0].Start < SpreadExcelExporter.ColumnLimit)
          found = true;
        if (!found)
          --columnLevels;
      }
    }
    colOutlineLevel = columnLevels == 0 ? columnLevels : columnLevels + 1;
  }

  /// <summary>
  /// The grid line colour comes from WorkbookWriter.GetGridLineColor for the indexed sheet.
  /// </summary>
  public Color ExcelGetRowColGridColor(short int_SheetIndex)
  {
    return WorkbookWriter.GetGridLineColor(this.spreadControl.Sheets[(int) int_SheetIndex]);
  }

  /// <summary>
  /// Fills list with the selected ranges as rectangles (X is column, Y is row) and sets the active
  /// cell. The result is false when the sheet's frozen or split panes do not match the pane
  /// arrangement byte_Split asks for. Mode 0 needs both directions, 1 needs columns, 2 needs rows,
  /// and 3 skips the pane checks.
  /// </summary>
  public bool ExcelGetSelectionList(short int_SheetIndex, ArrayList list, ref Point ptActiveCell, ref byte byte_Split)
  {
    SheetView sheet = this.spreadControl.Sheets[(int) int_SheetIndex];
    ISheetSelectionModel selectionModel = sheet.SelectionModel;
    // When the compatibility flag is set, column header rows are counted as sheet rows in every
    // coordinate below. The styles flag does the same for row header columns.
    bool includeColumnHeader = this.IsSaveCompatibilityFlagSet();
    bool includeRowHeader = this.IsSaveStylesFlagSet();
    int frozenRows = sheet.FrozenRowCount + (includeColumnHeader ? sheet.ColumnHeader.RowCount : 0);
    int frozenColumns = sheet.FrozenColumnCount + (includeRowHeader ? sheet.RowHeader.ColumnCount : 0);
    SpreadViewportInfo viewportInfo = this.spreadControl.GetRootWorkbook().GetViewportInfo(sheet);
    // The point is built column first. For example, active row 4 and column 2, with one header row
    // and one header column included, give X=3 and Y=5.
    ptActiveCell = new Point(sheet.ActiveColumnIndex + (includeRowHeader ? sheet.RowHeader.ColumnCount : 0), sheet.ActiveRowIndex + (includeColumnHeader ? sheet.ColumnHeader.RowCount : 0));
    // Without viewport information, the active cell is still reported, but the pane checks and the
    // selection list are skipped and the call succeeds.
    if (viewportInfo == null)
      return true;
    int rowPaneCount = viewportInfo.RowPaneCount;
    int columnPaneCount = viewportInfo.ColumnPaneCount;
    // More than two panes in either direction cannot be described unless mode 3 is requested.
    if ((int) byte_Split != 3 && (rowPaneCount > 2 || columnPaneCount > 2))
      return false;
    // When anything is frozen, the frozen counts decide the checks below and the viewport pane
    // counts are ignored.
    bool hasFrozen = frozenRows > 0 || frozenColumns > 0;
    if ((int) byte_Split == 0)
    {
      if (hasFrozen)
      {
        if (frozenRows <= 0 || frozenColumns <= 0)
          return false;
      }
      else if (rowPaneCount <= 1 || columnPaneCount <= 1)
        return false;
    }
    else if ((int) byte_Split == 1)
    {
      if (hasFrozen)
      {
        if (frozenColumns <= 0)
          return false;
      }
      else if (columnPaneCount <= 1)
        return false;
    }
    else if ((int) byte_Split == 2)
    {
      if (hasFrozen)
      {
        if (frozenRows <= 0)
          return false;
      }
      else if (rowPaneCount <= 1)
        return false;
    }
    // A null list means the caller only wants the pane check and the active cell.
    if (list != null)
    {
      if (selectionModel != null && selectionModel.Count > 0)
      {
        foreach (CellRange cellRange in selectionModel)
        {
          // Each selected range is shifted by the same header offsets used for the active cell.
          // Width and Height carry the column and row counts.
          Rectangle rectangle = new Rectangle(cellRange.Column + (includeRowHeader ? sheet.RowHeader.ColumnCount : 0), cellRange.Row + (includeColumnHeader ? sheet.ColumnHeader.RowCount : 0), cellRange.ColumnCount, cellRange.RowCount);
          list.Add((object) rectangle);
        }
      }
      else
        list.Add((object) new Rectangle(ptActiveCell.X, ptActiveCell.Y, 1, 1));
    }
    return true;
  }

  public bool ExcelGetProtect(short int_SheetIndex, ref bool bool_Protect)
  {
    // The sheet comes from GetSheetView rather than straight from spreadControl.Sheets.
    SheetView sheet = this.GetSheetView((short)int_SheetIndex);
    bool_Protect = sheet.Protect;
    return true;
  }

  public bool ExcelGetSheetCount(ref short int_SheetCount)
  {
    // The sheet count is narrowed to short to match the ref parameter type.
    int_SheetCount = (short) this.spreadControl.Sheets.Count;
    return true;
  }

  /// <summary>
  /// Returns the name to export for a sheet and reports whether it is hidden. Names longer than 31
  /// characters are cut to 31 with a warning. Names containing forbidden characters only get a
  /// warning and are returned unchanged.
  /// </summary>
  public string ExcelGetSheetInfo(short int_Sheet, ref bool bool_Hide)
  {
    // When bit 32 of saveFlags is set, every sheet is reported as visible whatever its Visible
    // setting.
    bool flag = ((int) this.saveFlags & 32) == 32;
    bool_Hide = !flag && !this.spreadControl.Sheets[(int) int_Sheet].Visible;
    if (this.spreadControl.Sheets[(int) int_Sheet].SheetName.Length > 31)
    {
      string msg = "Make sure the sheet name does not exceed 31 characters.";
      if (this.warnings != null)
        this.warnings.AddWarning(msg, (ExcelWarningCode) 7, (int) int_Sheet, -1, -1);
      // An overlong name returns here, so the forbidden-character check below never runs for it.
      return this.spreadControl.Sheets[(int) int_Sheet].SheetName.Substring(0, 31);
    }
    // The characters tested are ? : ' / \ * [ and ]. No characters are removed.
    if (this.spreadControl.Sheets[(int) int_Sheet].SheetName.IndexOfAny("?:'/\\*[]".ToCharArray(), 0) != -1)
    {
      string msg = "Make sure the sheet name does not any of the following characters: : \\ / ? * [ or ]";
      if (this.warnings != null)
        this.warnings.AddWarning(msg, (ExcelWarningCode) 7, (int) int_Sheet, -1, -1);
    }
    return this.spreadControl.Sheets[(int) int_Sheet].SheetName;
  }

  public bool ExcelGetTopLeft(short int_Sheet, ref int int_TopRow, ref int int_LeftCol)
  {
    // Succeeds without assigning either ref value, so the caller keeps whatever it passed in.
    return true;
  }

  public bool ExcelGetWindow(Rectangle rcWindow, ref bool bool_HScroll, ref bool bool_VScroll)
  {
    // Only the vertical flag is cleared. The horizontal flag and rcWindow are left as passed.
    bool_VScroll = false;
    return true;
  }

  /// <summary>
  /// Tabs are shown for the Always and AsNeeded policies. The ratio is scaled by 1000, so 0.6
  /// becomes 600. int_SelectedSheetCount is never assigned.
  /// </summary>
  public bool ExcelGetTabs(ref bool bool_ShowTabs, ref int int_ActiveSheet, ref int int_FirstSheet, ref int int_SelectedSheetCount, ref int int_TabRatio)
  {
    TabStripPolicy tabStripPolicy = this.spreadControl.TabStripPolicy;
    if (tabStripPolicy == TabStripPolicy.Always || tabStripPolicy == TabStripPolicy.AsNeeded)
      bool_ShowTabs = true;
    else
      bool_ShowTabs = false;
    int_TabRatio = Convert.ToInt32(this.spreadControl.TabStripRatio * 1000.0);
    int_ActiveSheet = this.spreadControl.ActiveSheetIndex;
    // The loop body is empty. It stops at the first visible sheet and leaves SheetCount in
    // int_FirstSheet when no sheet is visible.
    for (int_FirstSheet = 0; int_FirstSheet < this.spreadControl.SheetCount && !this.spreadControl.Sheets[int_FirstSheet].Visible; ++int_FirstSheet)
      ;
    // An index of -1, meaning no active sheet, is reported as sheet 0.
    if (int_ActiveSheet == -1)
      int_ActiveSheet = 0;
    return true;
  }

  /// <summary>
  /// Each bar is reported present only for the Always and AsNeeded policies. Any other policy
  /// leaves it false.
  /// </summary>
  public bool ExcelGetScroll(ref bool bool_HScroll, ref bool bool_VScroll)
  {
    bool_HScroll = false;
    bool_VScroll = false;
    if (this.spreadControl.VerticalScrollBarPolicy == ScrollBarPolicy.Always || this.spreadControl.VerticalScrollBarPolicy == ScrollBarPolicy.AsNeeded)
      bool_VScroll = true;
    if (this.spreadControl.HorizontalScrollBarPolicy == ScrollBarPolicy.Always || this.spreadControl.HorizontalScrollBarPolicy == ScrollBarPolicy.AsNeeded)
      bool_HScroll = true;
    return true;
  }

  /// <summary>
  /// Maps 0, 1 and 2 to the left, center and right buffers. Any other index falls back to the left
  /// buffer.
  /// </summary>
  private static string SelectPageSection(int int_Index, string string_Left, string string_Center, string string_Right)
  {
    switch (int_Index)
    {
      case 0:
        return string_Left;
      case 1:
        return string_Center;
      case 2:
        return string_Right;
      default:
        return string_Left;
    }
  }

  /// <summary>
  /// Unlike SelectPageSection, an index outside 0–2 writes nothing.
  /// </summary>
  private static void SetPageSection(int int_Index, ref string string_Left, ref string string_Center, ref string string_Right, string string_Value)
  {
    switch (int_Index)
    {
      case 0:
        string_Left = string_Value;
        break;
      case 1:
        string_Center = string_Value;
        break;
      case 2:
        string_Right = string_Value;
        break;
    }
  }

  public bool ExcelGetZoom(short int_Sheet, ref float sng_Zoom)
  {
    // The sheet's raw ZoomFactor is returned with no conversion to a percentage.
    sng_Zoom = this.spreadControl.Sheets[(int) int_Sheet].ZoomFactor;
    return true;
  }

  /// <summary>
  /// Runs the converter with no print info, colours, images or page setup. Colour codes are
  /// therefore dropped, and picture codes still emit &amp;G but import no picture.
  /// </summary>
  internal static string ParseHeaderFooter(string string_Header)
  {
    return SpreadExcelExporter.ParseHeaderFooterText(string_Header, (PrintInfo) null, false, (Image[]) null, (Color[]) null, (PageSetup) null, false);
  }

  /// <summary>
  /// Converts slash-coded header or footer text into ampersand codes and returns left, center and
  /// right joined. A null input gives null, and an empty input gives an empty string. "//" yields a
  /// literal slash and "&amp;" is doubled. /l, /c and /r switch section, /p, /pc, /dl, /tl, /sn and
  /// /n become &amp;P, &amp;N, &amp;D, &amp;T, &amp;A and a line feed. /fn, /fz, /fb, /fi, /fu and
  /// /fk control fonts, while /cl"n" and /g"n" add colour and pictures.
  /// </summary>
  internal static string ParseHeaderFooterText(string string_Header, PrintInfo pi, bool bool_IsXls, Image[] imgsMedias, Color[] clrArray, PageSetup pageSetup = null, bool isHeader = false)
  {
    if (string_Header == null)
      return (string) null;
    int length = string_Header.Length;
    // Set by a single slash. The next non-slash character is then read as a code letter instead of
    // literal text.
    bool slashPending = false;
    // Collects the codes or text produced by the current character before they are appended to the
    // active section. It is reset to null after each character.
    string token = (string) null;
    string left = (string) null;
    string center = (string) null;
    string right = (string) null;
    string fontName = (string) null;
    string fontSize = (string) null;
    bool readingFontName = false;
    bool readingFontSize = false;
    bool bold = false;
    bool italic = false;
    bool strikeout = false;
    bool leftStarted = false;
    bool centerStarted = false;
    bool rightStarted = false;
    // 0 is left, 1 is center and 2 is right. Text before any section code goes to the left
    // section.
    int section = 0;
    bool sizeFraction = false;
    bool underline = false;
    bool underlineOff = false;
    bool strikeoutOff = false;
    bool underlineActive = false;
    bool strikeoutActive = false;
    bool boldActive = false;
    bool italicActive = false;
    bool boldOff = false;
    bool italicOff = false;
    string fontStyle = "";
    bool stylePending = false;
    bool sizePending = false;
    bool fontNameOpen = false;
    bool fontNameDone = false;
    ImageMedia media = (ImageMedia) null;
    // A copy of the current section's picture flag. It is refreshed from the three per-section
    // flags only when /l, /c or /r switches section.
    bool sectionHasPicture = false;
    bool leftHasPicture = false;
    bool centerHasPicture = false;
    bool rightHasPicture = false;
    for (int index = 0; index < length; ++index)
    {
      if (string_Header[index] != '/')
      {
        if (readingFontName)
        {
          // Quoted font name reading: an opening quote with nothing read yet is skipped, and the
          // closing quote ends the name. A closing quote right after an opening one (an empty
          // name) also ends it.
          if (string_Header[index] != '"')
            fontName += string_Header[index].ToString();
          else if (!string.IsNullOrEmpty(fontName) || index > 0 && string_Header[index - 1] == '"')
          {
            readingFontName = false;
            fontNameDone = true;
          }
        }
        else if (readingFontSize)
        {
          if (string_Header[index] != '"')
          {
            // Only the integer part of a size is kept, so "10.5" becomes 10.
            if (char.IsDigit(string_Header[index]))
            {
              if (!sizeFraction)
                fontSize += string_Header[index].ToString();
            }
            else if (string_Header[index] == '.')
            {
              sizeFraction = true;
            }
            else
            {
              // Any other character ends the size. The index steps back so that character is
              // processed again normally.
              readingFontSize = false;
              sizePending = true;
              --index;
            }
          }
          else if (!string.IsNullOrEmpty(fontSize))
          {
            // The closing quote emits the size as &12, for example. A space follows when a digit
            // comes next, so the size does not run into following literal digits.
            token += "&" + fontSize;
            fontSize = (string) null;
            sizeFraction = false;
            if (index < length - 1 && char.IsDigit(string_Header[index + 1]))
              token += " ";
            readingFontSize = false;
            sizePending = true;
          }
        }
        else
        {
          // Pending font name and size output is flushed into the current section before the next
          // code or character is handled.
          string sectionText = SpreadExcelExporter.SelectPageSection(section, left, center, right);
          if (fontNameDone)
          {
            // When another /fn follows directly, the first name is opened as &"name, and the next
            // name closes it. /fn"A"/fn"B" therefore gives &"A,B".
            if (string_Header[index] == 'f' && string_Header[index + 1] == 'n')
            {
              sectionText = sectionText + "&\"" + fontName + ",";
              fontNameOpen = true;
            }
            else if (fontNameOpen)
            {
              sectionText = sectionText + fontName + "\"";
              fontNameOpen = false;
            }
            else
            {
              boldActive = false;
              italicActive = false;
              // Otherwise the name is written on its own, e.g. &"Arial". For example,
              // /fn"Arial"/fb1 in the left section traces through to &L&"Arial"&",Bold".
              sectionText = sectionText + "&\"" + fontName + "\"";
              fontNameOpen = false;
            }
            fontNameDone = false;
            fontName = string.Empty;
            token = string.Empty;
          }
          if (sizePending)
          {
            sectionText += token;
            token = string.Empty;
            sizePending = false;
          }
          SpreadExcelExporter.SetPageSection(section, ref left, ref center, ref right, sectionText);
          if (slashPending)
          {
            switch (char.ToLower(string_Header[index]))
            {
              case '/':
                token += "/";
                break;
              case 'c':
                // Recognises /cl"n" by checking that the slash, c, l and an opening quote are in
                // place. Plain /c falls through to the center-section case.
                if (index - 1 >= 0 && index + 1 < string_Header.Length - 4 && string_Header.Substring(index - 1, 4) == "/cl\"")
                {
                  int colorStart = index + 3;
                  int colorEnd = string_Header.IndexOf("\"", colorStart);
                  if (colorEnd != -1)
                  {
                    if (!bool_IsXls && clrArray != null && clrArray.Length != 0)
                    {
                      string colorIndexText = string_Header.Substring(colorStart, colorEnd - colorStart);
                      int result = -1;
                      // The number must parse and index the colour array. The colour is then
                      // written as &K with six hex RGB digits, so red (ARGB FFFF0000) becomes
                      // &KFF0000.
                      if (int.TryParse(colorIndexText, out result) && result > -1 && result < clrArray.Length)
                      {
                        Color color = clrArray[int.Parse(colorIndexText)];
                        token = token + "&K" + color.ToArgb().ToString("X8").Substring(2, 6);
                      }
                    }
                    // Moves to the closing quote so the loop's increment resumes after it. In XLS
                    // mode, or without colours, the code is consumed but emits nothing.
                    index += colorEnd - index;
                    break;
                  }
                }
                // The section code is emitted only the first time the section is entered, and the
                // remembered style state is cleared so styles restart in the new section.
                if (!centerStarted)
                {
                  underlineActive = false;
                  strikeoutActive = false;
                  boldActive = false;
                  italicActive = false;
                  token += "&C";
                  centerStarted = true;
                }
                section = 1;
                sectionHasPicture = centerHasPicture;
                break;
              case 'd':
                // Consumes the character after d. Only l or s produce the date code; any other
                // letter is swallowed silently.
                ++index;
                if (string_Header[index] == 'l' || string_Header[index] == 's')
                {
                  token += "&D";
                  break;
                }
                break;
              case 'f':
                // Consumes the letter after f. n and z start name or size reading, and i, b, u or
                // k followed by 1 or 0 switch a style on or off.
                ++index;
                if (string_Header[index] == 'n')
                {
                  readingFontName = true;
                  break;
                }
                if (string_Header[index] == 'z')
                {
                  readingFontSize = true;
                  break;
                }
                if (string_Header[index] == 'i' || string_Header[index] == 'b' || string_Header[index] == 'u' || string_Header[index] == 'k')
                {
                  if (string_Header[index + 1] == '1')
                  {
                    // Post-increments so the 1 is consumed. Turning on underline or strikeout
                    // while it is already active writes its toggle code first.
                    char ch = string_Header[index++];
                    switch (ch)
                    {
                      case 'b':
                        bold = true;
                        break;
                      case 'i':
                        italic = true;
                        break;
                      case 'k':
                        strikeout = true;
                        if (strikeoutActive)
                        {
                          token += "&S";
                          boldActive = false;
                          italicActive = false;
                        }
                        strikeoutOff = false;
                        break;
                      case 'u':
                        underline = true;
                        if (underlineActive)
                        {
                          token += "&U";
                          boldActive = false;
                          italicActive = false;
                        }
                        underlineOff = false;
                        break;
                    }
                    stylePending = true;
                    break;
                  }
                  if (string_Header[index + 1] == '0' && string_Header[index] == 'u')
                  {
                    underlineOff = true;
                    ++index;
                    break;
                  }
                  if (string_Header[index + 1] == '0' && string_Header[index] == 'k')
                  {
                    strikeoutOff = true;
                    ++index;
                    break;
                  }
                  if (string_Header[index + 1] == '0' && string_Header[index] == 'b')
                  {
                    boldOff = true;
                    ++index;
                    break;
                  }
                  if (string_Header[index + 1] == '0' && string_Header[index] == 'i')
                  {
                    italicOff = true;
                    ++index;
                    break;
                  }
                  if (string_Header[index + 1] == '0')
                  {
                    ++index;
                    break;
                  }
                  break;
                }
                // Any other f-letter followed by 1 or 0 just consumes the digit without output.
                if (string_Header[index + 1] == '1' || string_Header[index + 1] == '0')
                {
                  ++index;
                  break;
                }
                break;
              case 'g':
                // A picture code needs a quoted index. If the number does not parse, the index is
                // restored and nothing is emitted.
                if (length > index + 1 && string_Header[index + 1] == '"')
                {
                  int pictureStart = index;
                  int pictureIndex = SpreadExcelExporter.ParseQuotedNumber(string_Header, ref index);
                  if (pictureIndex == -1)
                  {
                    index = pictureStart;
                    break;
                  }
                  // A section that already has a picture, according to the flag read at the last
                  // section switch, does not get another &G.
                  if (!sectionHasPicture)
                  {
                    token += "&G";
                    // The picture itself is imported only when a page setup, the image array and
                    // an in-range index are all present. isHeader then selects the header or
                    // footer slot of the current section.
                    if (pageSetup != null && imgsMedias != null && pictureIndex < imgsMedias.Length)
                    {
                      media = new ImageMedia(imgsMedias[pictureIndex]);
                      switch (section)
                      {
                        case 0:
                          leftHasPicture = true;
                          if (isHeader)
                          {
                            ((IPageSetup) pageSetup).LeftHeaderPicture.Import((IMedia) media);
                            break;
                          }
                          ((IPageSetup) pageSetup).LeftFooterPicture.Import((IMedia) media);
                          break;
                        case 1:
                          centerHasPicture = true;
                          if (isHeader)
                          {
                            ((IPageSetup) pageSetup).CenterHeaderPicture.Import((IMedia) media);
                            break;
                          }
                          ((IPageSetup) pageSetup).CenterFooterPicture.Import((IMedia) media);
                          break;
                        case 2:
                          rightHasPicture = true;
                          if (isHeader)
                          {
                            ((IPageSetup) pageSetup).RightHeaderPicture.Import((IMedia) media);
                            break;
                          }
                          ((IPageSetup) pageSetup).RightFooterPicture.Import((IMedia) media);
                          break;
                      }
                      break;
                    }
                    break;
                  }
                  break;
                }
                break;
              case 'l':
                if (!leftStarted)
                {
                  underlineActive = false;
                  strikeoutActive = false;
                  boldActive = false;
                  italicActive = false;
                  token += "&L";
                  leftStarted = true;
                }
                section = 0;
                sectionHasPicture = leftHasPicture;
                break;
              case 'n':
                // A line feed (character 10) is inserted directly into the output.
                token += Convert.ToChar((object) 10, (IFormatProvider) CultureInfo.InvariantCulture).ToString();
                break;
              case 'p':
                // /pc becomes &N and consumes the c. Any other /p becomes &P.
                if (string_Header.Length > index + 1 && string_Header[index + 1] == 'c')
                {
                  token += "&N";
                  ++index;
                  break;
                }
                token += "&P";
                break;
              case 'r':
                if (!rightStarted)
                {
                  underlineActive = false;
                  strikeoutActive = false;
                  boldActive = false;
                  italicActive = false;
                  token += "&R";
                  rightStarted = true;
                }
                section = 2;
                sectionHasPicture = rightHasPicture;
                break;
              case 's':
                // Only /sn (n in either case) produces &A. /s followed by anything else emits
                // nothing.
                if (string_Header.Length > index + 1 && char.ToLower(string_Header[index + 1]) == 'n')
                {
                  token += "&A";
                  ++index;
                  break;
                }
                break;
              case 't':
                ++index;
                // Like the date code, /tl or /ts produces &T and the letter after t is always
                // consumed.
                if (string_Header[index] == 'l' || string_Header[index] == 's')
                {
                  token += "&T";
                  break;
                }
                break;
              default:
                // An unrecognised code letter is kept as literal text, slash included.
                token = token + "/" + string_Header[index].ToString();
                break;
            }
            slashPending = false;
          }
          else
          {
            // A literal ampersand is doubled so it is not read as a code.
            if (string_Header[index] == '&')
              token += string_Header[index].ToString();
            token += string_Header[index].ToString();
            slashPending = false;
          }
          switch (section)
          {
            case 0:
              // The left section always starts with &L. A /l token is skipped here so the prefix
              // is not written twice.
              if (left == null || left.Length == 0)
                left = "&L";
              if (token != "&L")
              {
                left += token;
                break;
              }
              break;
            case 1:
              center += token;
              break;
            case 2:
              right += token;
              break;
          }
          sectionText = SpreadExcelExporter.SelectPageSection(section, left, center, right);
          // Style codes are applied after the token is in place. Bold or italic become quoted
          // style names, while underline and strikeout become &U and &S.
          if (stylePending)
          {
            token = string.Empty;
            if (bold & italic)
              token = fontName + ",Bold Italic";
            else if (bold)
            {
              if (italicActive)
              {
                fontStyle = ",Bold Italic";
                // Adding bold while italic is active replaces a trailing &",Italic" (10
                // characters) with one combined &",Bold Italic".
                if (sectionText.Substring(sectionText.Length - 10, 10) == "&\",Italic\"")
                  sectionText = sectionText.Substring(0, sectionText.Length - 10);
                token = fontName + fontStyle;
                italicActive = false;
              }
              else
              {
                fontStyle = ",Bold";
                token = fontName + fontStyle;
              }
              boldActive = true;
            }
            else if (italic)
            {
              if (boldActive)
              {
                fontStyle = ",Bold Italic";
                // Likewise, adding italic while bold is active removes a trailing &",Bold" (8
                // characters) before writing &",Bold Italic".
                if (sectionText.Substring(sectionText.Length - 8, 8) == "&\",Bold\"")
                  sectionText = sectionText.Substring(0, sectionText.Length - 8);
                token = fontName + fontStyle;
                boldActive = false;
              }
              else
              {
                fontStyle = ",Italic";
                token = fontName + fontStyle;
              }
              italicActive = true;
            }
            else if (underline)
            {
              token = "&U";
              underlineActive = true;
              boldActive = false;
              italicActive = false;
            }
            if (strikeout)
            {
              token = "&S";
              sectionText += token;
              token = string.Empty;
              boldActive = false;
              italicActive = false;
              strikeoutActive = true;
            }
            else
              sectionText += underline ? token : "&\"" + token + "\"";
            stylePending = false;
            bold = false;
            italic = false;
            strikeout = false;
            underline = false;
            fontName = string.Empty;
            readingFontName = false;
            token = string.Empty;
          }
          else if (underlineOff && underlineActive)
          {
            sectionText += "&U";
            underlineOff = false;
            underlineActive = false;
            boldActive = false;
            italicActive = false;
          }
          else if (strikeoutOff && strikeoutActive)
          {
            sectionText += "&S";
            strikeoutOff = false;
            strikeoutActive = false;
            boldActive = false;
            italicActive = false;
          }
          else if (boldOff)
          {
            // Turning bold off strips Bold from the last style. If Italic remains, &",Italic" is
            // written; otherwise &",Regular" is written.
            fontStyle = fontStyle.Replace("Bold", "");
            if (fontStyle.IndexOf("Italic") != -1)
            {
              fontStyle = ",Italic";
              sectionText = sectionText + "&\"" + fontStyle + "\"";
              italicActive = true;
            }
            else
            {
              fontStyle = ",Regular";
              sectionText = sectionText + "&\"" + fontStyle + "\"";
              italicActive = false;
            }
            boldActive = false;
            boldOff = false;
          }
          else if (italicOff)
          {
            fontStyle = fontStyle.Replace("Italic", "");
            if (fontStyle.IndexOf("Bold") != -1)
            {
              fontStyle = ",Bold";
              sectionText = sectionText + "&\"" + fontStyle + "\"";
              boldActive = true;
            }
            else
            {
              fontStyle = ",Regular";
              sectionText = sectionText + "&\"" + fontStyle + "\"";
              boldActive = false;
            }
            italicActive = false;
            italicOff = false;
          }
          SpreadExcelExporter.SetPageSection(section, ref left, ref center, ref right, sectionText);
          token = (string) null;
        }
      }
      else
      {
        if (readingFontName)
          readingFontName = false;
        if (readingFontSize)
          readingFontSize = false;
        if (slashPending)
        {
          token += "/";
          slashPending = false;
        }
        else
          slashPending = true;
      }
    }
    // Sections are joined in left, center, right order whatever order they appeared in the input.
    // Missing sections contribute nothing.
    token = (left == null ? string.Empty : left) + (center == null ? string.Empty : center) + (right == null ? string.Empty : right);
    return token;
  }

  /// <summary>
  /// Reads the number between quotes that starts two characters past int_Index (past g and the
  /// opening quote). The index is left on the closing quote. -1 is returned when there is no
  /// closing quote or the text is not an integer.
  /// </summary>
  private static int ParseQuotedNumber(string string_Header, ref int int_Index)
  {
    int length = string_Header.Length;
    // For /g"2", the index moves from g to the 2, the scan stops at the closing quote, and 2 is
    // returned.
    int_Index += 2;
    int start = int_Index;
    while (length > int_Index && string_Header[int_Index] != '"')
      ++int_Index;
    int result;
    if (length > int_Index && string_Header[int_Index] == '"' && int.TryParse(string_Header.Substring(start, int_Index - start), out result))
      return result;
    return -1;
  }

  /// <summary>
  /// The converted footer is inserted at the start of sb, ahead of any existing content. In
  /// Standard mode it is converted as XLS, so colour codes are dropped.
  /// </summary>
  public bool ExcelGetFooter(short int_Sheet, StringBuilder sb)
  {
    if (this.ExportMode == ExportMode2.Standard)
      sb.Insert(0, SpreadExcelExporter.ParseHeaderFooterText(this.spreadControl.Sheets[(int) int_Sheet].PrintInfo.Footer, this.spreadControl.Sheets[(int) int_Sheet].PrintInfo, true, this.spreadControl.Sheets[(int) int_Sheet].PrintInfo.Images, this.spreadControl.Sheets[(int) int_Sheet].PrintInfo.Colors, (PageSetup) null, false));
    else
      sb.Insert(0, SpreadExcelExporter.ParseHeaderFooterText(this.spreadControl.Sheets[(int) int_Sheet].PrintInfo.Footer, this.spreadControl.Sheets[(int) int_Sheet].PrintInfo, false, this.spreadControl.Sheets[(int) int_Sheet].PrintInfo.Images, this.spreadControl.Sheets[(int) int_Sheet].PrintInfo.Colors, (PageSetup) null, false));
    return true;
  }

  /// <summary>
  /// Mirrors ExcelGetFooter for the header text, with the same Standard-mode XLS handling and no
  /// picture import.
  /// </summary>
  public bool ExcelGetHeader(short int_Sheet, StringBuilder sb)
  {
    if (this.ExportMode == ExportMode2.Standard)
      sb.Insert(0, SpreadExcelExporter.ParseHeaderFooterText(this.spreadControl.Sheets[(int) int_Sheet].PrintInfo.Header, this.spreadControl.Sheets[(int) int_Sheet].PrintInfo, true, this.spreadControl.Sheets[(int) int_Sheet].PrintInfo.Images, this.spreadControl.Sheets[(int) int_Sheet].PrintInfo.Colors, (PageSetup) null, false));
    else
      sb.Insert(0, SpreadExcelExporter.ParseHeaderFooterText(this.spreadControl.Sheets[(int) int_Sheet].PrintInfo.Header, this.spreadControl.Sheets[(int) int_Sheet].PrintInfo, false, this.spreadControl.Sheets[(int) int_Sheet].PrintInfo.Images, this.spreadControl.Sheets[(int) int_Sheet].PrintInfo.Colors, (PageSetup) null, false));
    return true;
  }

  /// <summary>
  /// Adds the index of every row with a page break to list as a boxed ushort. The scan is capped at
  /// ushort.MaxValue rows, so indices stay within ushort range.
  /// </summary>
  public bool ExcelGetRowPageBreaks(short int_Sheet, ArrayList list)
  {
    SheetView sheet = this.spreadControl.Sheets[(int) int_Sheet];
    int maxRows = (int) ushort.MaxValue;
    ushort int_RowCount = (ushort) Math.Min(maxRows, sheet.RowCount);
    for (ushort int_Row = 0; int_Row < int_RowCount; ++int_Row)
    {
      if (sheet.GetRowPageBreak(int_Row))
        list.Add((object) int_Row);
    }
    return true;
  }

  public bool ExcelGetColumnPageBreaks(short int_Sheet, ArrayList list)
  {
    SheetView sheet = this.spreadControl.Sheets[(int) int_Sheet];
    short int_ColumnCount;
    // Optimized export scans up to Excel2007ColumnCount columns, and other modes up to
    // ColumnLimit. Indices are added as boxed shorts.
    if (this.ExportMode == ExportMode2.Optimized)
      int_ColumnCount = (short) Math.Min(SpreadExcelExporter.Excel2007ColumnCount, sheet.ColumnCount);
    else
      int_ColumnCount = (short) Math.Min(SpreadExcelExporter.ColumnLimit, sheet.ColumnCount);
    for (short int_Column = 0; (int) int_Column < (int) int_ColumnCount; ++int_Column)
    {
      if (sheet.GetColumnPageBreak(int_Column))
        list.Add((object) int_Column);
    }
    return true;
  }

  /// <summary>
  /// The margin value is divided by the horizontal DPI from GetDpiX in floating point. A margin of
  /// 96 at 96 DPI gives 1.0. Right uses the same X DPI, while top and bottom use GetDpiY.
  /// </summary>
  public bool ExcelGetLeftMargin(short int_Sheet, ref double db_Left)
  {
    float num = this.GetDpiX();
    int left = this.spreadControl.Sheets[(int) int_Sheet].PrintInfo.Margin.Left;
    db_Left = left / num;
    return true;
  }

  public bool ExcelGetTopMargin(short int_Sheet, ref double db_Top)
  {
    float num = this.GetDpiY();
    int top = this.spreadControl.Sheets[(int) int_Sheet].PrintInfo.Margin.Top;
    db_Top = top / num;
    return true;
  }

  public bool ExcelGetRightMargin(short int_Sheet, ref double db_Right)
  {
    float num = this.GetDpiX();
    int right = this.spreadControl.Sheets[(int) int_Sheet].PrintInfo.Margin.Right;
    db_Right = right / num;
    return true;
  }

  public bool ExcelGetBottomMargin(short int_Sheet, ref double db_Bottom)
  {
    float num = this.GetDpiY();
    int bottom = this.spreadControl.Sheets[(int) int_Sheet].PrintInfo.Margin.Bottom;
    db_Bottom = bottom / num;
    return true;
  }

  public bool ExcelGetPrintGridlines(short int_Sheet, ref bool bool_Printgridlines)
  {
    bool_Printgridlines = this.spreadControl.Sheets[(int) int_Sheet].PrintInfo.ShowGrid;
    return true;
  }

  public bool ExcelGetPrintHeaders(short int_Sheet, ref bool bool_printHeaders)
  {
    // Headings print when either the column or the row header would be printed. PrintInfo resolves
    // each using the sheet's own header visibility.
    bool_printHeaders = this.spreadControl.Sheets[(int) int_Sheet].PrintInfo.GetColumnHeaderVisible(this.spreadControl.Sheets[(int) int_Sheet].ColumnHeaderVisible) || this.spreadControl.Sheets[(int) int_Sheet].PrintInfo.GetRowHeaderVisible(this.spreadControl.Sheets[(int) int_Sheet].RowHeaderVisible);
    return true;
  }

  public bool ExcelGetHCenter(short int_Sheet, ref bool bool_HCenter)
  {
    SheetView sheet = this.spreadControl.Sheets[(int) int_Sheet];
    // Only ever sets true. Without horizontal or both-way centering, the caller's value is left
    // unchanged. ExcelGetVCenter follows the same rule for vertical centering.
    if (sheet.PrintInfo != null && (sheet.PrintInfo.Centering == Centering.Horizontal || sheet.PrintInfo.Centering == Centering.Both))
      bool_HCenter = true;
    return true;
  }

  public bool ExcelGetVCenter(short int_Sheet, ref bool bool_VCenter)
  {
    SheetView sheet = this.spreadControl.Sheets[(int) int_Sheet];
    if (sheet.PrintInfo != null && (sheet.PrintInfo.Centering == Centering.Vertical || sheet.PrintInfo.Centering == Centering.Both))
      bool_VCenter = true;
    return true;
  }

  /// <summary>
  /// Maps the sheet's notes mode to 0 (none), 1 (as displayed) or 2 (at end); any other mode leaves
  /// the byte as passed. It then delegates to the bool overload and discards that overload's notes
  /// results through local variables.
  /// </summary>
  public bool ExcelGetPageSetup(short int_Sheet, ref short int_PaperSize, ref short int_Scaling, ref short int_PageStart, ref short int_FitWidth, ref short int_FitHeight, ref bool bool_InOrder, ref bool bool_Portrait, ref bool bool_Horizontal, ref bool bool_Black_White, ref bool bool_PrintDraft, ref byte byte_PrintNotes, ref bool bool_AutoOrientation, ref bool bool_PrintCell, ref short int_LeftToRightPrintOrder, ref short int_TopToBottomPrintOrder, ref double db_HeadMargin, ref double db_FootMargin, ref short int_PageStartNum, ref bool bool_UseSmartPrint)
  {
    SheetView sheet = this.spreadControl != null ? this.spreadControl.Sheets[(int) int_Sheet] : this.activeSheet;
    switch (sheet.PrintInfo.PrintNotes)
    {
      case PrintNotes.None:
        byte_PrintNotes = (byte) 0;
        break;
      case PrintNotes.AsDisplayed:
        byte_PrintNotes = (byte) 1;
        break;
      case PrintNotes.AtEnd:
        byte_PrintNotes = (byte) 2;
        break;
    }
    bool printNotes = true;
    bool notesAtEnd = false;
    return this.ExcelGetPageSetup(int_Sheet, ref int_PaperSize, ref int_Scaling, ref int_PageStart, ref int_FitWidth, ref int_FitHeight, ref bool_InOrder, ref bool_Portrait, ref bool_Horizontal, ref bool_Black_White, ref bool_PrintDraft, ref printNotes, ref bool_AutoOrientation, ref bool_PrintCell, ref notesAtEnd, ref int_LeftToRightPrintOrder, ref int_TopToBottomPrintOrder, ref db_HeadMargin, ref db_FootMargin, ref int_PageStartNum, ref bool_UseSmartPrint);
  }

  /// <summary>
  /// Fills paperSizes once from the installed printer's paper list, keeping only a fixed set of
  /// common kinds. When the cache is already filled it returns early, and a later entry of the same
  /// kind overwrites an earlier one.
  /// </summary>
  private void LoadPaperSizes()
  {
    PrinterSettings printerSettings = new PrinterSettings();
    if (this.paperSizes.Count != 0)
      return;
    foreach (PaperSize paperSize in printerSettings.PaperSizes)
    {
      if (paperSize.Kind == PaperKind.Letter || paperSize.Kind == PaperKind.Legal || paperSize.Kind == PaperKind.Executive || paperSize.Kind == PaperKind.A4 || paperSize.Kind == PaperKind.A3 || paperSize.Kind == PaperKind.Number10Envelope || paperSize.Kind == PaperKind.DLEnvelope || paperSize.Kind == PaperKind.C5Envelope || paperSize.Kind == PaperKind.B5Envelope || paperSize.Kind == PaperKind.B5 || paperSize.Kind == PaperKind.B4 || paperSize.Kind == PaperKind.MonarchEnvelope)
        this.paperSizes[paperSize.Kind] = paperSize;
    }
  }

  /// <summary>
  /// Fills every print setting from the sheet's PrintInfo. Without spreadControl, the activeSheet
  /// field is used instead of an indexed sheet.
  /// </summary>
  public bool ExcelGetPageSetup(short int_Sheet, ref short int_PaperSize, ref short int_Scaling, ref short int_PageStart, ref short int_FitWidth, ref short int_FitHeight, ref bool bool_InOrder, ref bool bool_Portrait, ref bool bool_Horizontal, ref bool bool_Black_White, ref bool bool_PrintDraft, ref bool bool_PrintNotes, ref bool bool_AutoOrientation, ref bool bool_PrintCell, ref bool bool_NotesAtEnd, ref short int_LeftToRightPrintOrder, ref short int_TopToBottomPrintOrder, ref double db_HeadMargin, ref double db_FootMargin, ref short int_PageStartNum, ref bool bool_UseSmartPrint)
  {
    SheetView sheet = this.spreadControl != null ? this.spreadControl.Sheets[(int) int_Sheet] : this.activeSheet;
    int_PaperSize = (short) 0;
    if (sheet.PrintInfo != null && sheet.PrintInfo.PaperSize != null)
    {
      PaperSize sheetPaperSize = sheet.PrintInfo.PaperSize;
      this.LoadPaperSizes();
      // A paper code is reported only when the sheet's paper kind is cached and its width and
      // height match the printer's entry exactly. Otherwise 0 is reported.
      if (this.paperSizes.ContainsKey(sheetPaperSize.Kind))
      {
        PaperSize knownPaperSize = this.paperSizes[sheetPaperSize.Kind];
        if (sheetPaperSize.Width == knownPaperSize.Width && sheetPaperSize.Height == knownPaperSize.Height)
          int_PaperSize = (short) sheetPaperSize.Kind;
      }
    }
    // A print zoom of 0 falls back to the sheet's view zoom. The factor becomes a rounded
    // percentage, so 1.25 gives 125.
    float zoom = sheet.PrintInfo.ZoomFactor;
    if ((double) zoom == 0.0)
      zoom = sheet.ZoomFactor;
    int_Scaling = Convert.ToInt16(Math.Round((double) (zoom * 100f), 0), (IFormatProvider) CultureInfo.InvariantCulture);
    int_PageStart = (short) sheet.PrintInfo.FirstPageNumber;
    bool_InOrder = sheet.PrintInfo.PageOrder == PrintPageOrder.OverThenDown;
    // Auto orientation counts as portrait here and is flagged separately through
    // bool_AutoOrientation.
    bool_Portrait = !(sheet.PrintInfo.Orientation == PrintOrientation.Landscape);
    bool_Horizontal = false;
    bool_Black_White = !sheet.PrintInfo.ShowColor;
    bool_PrintDraft = false;
    bool_PrintNotes = sheet.PrintInfo.PrintNotes != PrintNotes.None;
    // The at-end flag is assigned only when notes are printed. Otherwise the caller's value is
    // left as passed.
    if (bool_PrintNotes)
      bool_NotesAtEnd = sheet.PrintInfo.PrintNotes == PrintNotes.AtEnd;
    bool_AutoOrientation = sheet.PrintInfo.Orientation == PrintOrientation.Auto;
    int_LeftToRightPrintOrder = (short) 0;
    int_TopToBottomPrintOrder = (short) 0;
    float dpiY = this.GetDpiY();
    // Header and footer margins are both divided by the vertical DPI.
    db_HeadMargin = sheet.PrintInfo.Margin.Header / dpiY;
    db_FootMargin = sheet.PrintInfo.Margin.Footer / dpiY;
    int_PageStartNum = (short) 0;
    bool_UseSmartPrint = sheet.PrintInfo.UseSmartPrint;
    // Fit-to-page counts are clamped into 0..short.MaxValue, so -1 becomes 0 and 40000 becomes
    // 32767.
    int_FitHeight = sheet.PrintInfo.SmartPrintPagesTall < 0 ? (short) 0 : (sheet.PrintInfo.SmartPrintPagesTall > (int) short.MaxValue ? short.MaxValue : (short) sheet.PrintInfo.SmartPrintPagesTall);
    int_FitWidth = sheet.PrintInfo.SmartPrintPagesWide < 0 ? (short) 0 : (sheet.PrintInfo.SmartPrintPagesWide > (int) short.MaxValue ? short.MaxValue : (short) sheet.PrintInfo.SmartPrintPagesWide);
    return true;
  }
}
