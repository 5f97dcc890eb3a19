/*
 * Splits each row (Left, Right) or column (Up, Down) of a fill range into runs of adjacent cells
 * whose values share one classified kind, and wraps each run in a fill series object. The
 * constructor stores its inputs and calls BuildGroups, which walks every line and calls
 * CreateSeries repeatedly, feeding its nextIndex back in until the line ends. CreateSeries
 * classifies each cell with GetValueType, ends the run at the first cell whose kind or pattern
 * differs, then tests the run's steps to choose NumberFillSeries, DateFillSeries,
 * TextListFillSeries, QuarterFillSeries or the CustomListFillSeries fallback. GetGroup returns one
 * line's series list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;

/// <summary>
/// This class builds the AutoFill data series for the given fill range.
/// </summary>
internal class FillSeriesBuilder
{
    /// <summary>
    /// Characters treated as digits when splitting a string.
    /// </summary>
    private const string c_isNumeric = "0123456789";
    private SheetView sheetView;
    /// <summary>
    /// Normalized in place by BuildGroups when any of its coordinates or counts is -1.
    /// </summary>
    private CellRange fillRange;
    /// <summary>
    /// Decides whether BuildGroups walks rows or columns, and sets the isForward flag handed to
    /// every series: true only for Right and Down.
    /// </summary>
    private FillDirection direction;
    /// <summary>
    /// Custom lists consulted by FindCustomSeries, which scans them from the last index to the
    /// first; CreateSeries reads the chosen list back from it by index.
    /// </summary>
    private CustomFillSeriesList customFillSeriesList;
    /// <summary>
    /// Only forwarded to each series object this builder creates; nothing else in this class reads
    /// it.
    /// </summary>
    private bool enableFillHandlingExceptions;
    /// <summary>
    /// One FillSeriesList per row for Left or Right, or per column for Up or Down, added in order
    /// from the range's first row or column, so GetGroup's index is an offset from that start.
    /// </summary>
    private List<FillSeriesList> seriesGroups = new List<FillSeriesList>();

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="sheetView">sheetview participating</param>
    /// <param name="fillRange">the range to AutoFill on</param>
    /// <param name="direction">AutoFill Direction</param>
    /// <param name="customFillSeriesList">List of custom fill series</param>
    /// <param name="enableFillHandlingExceptions"> </param>
    public FillSeriesBuilder(SheetView sheetView, CellRange fillRange, FillDirection direction, CustomFillSeriesList customFillSeriesList, bool enableFillHandlingExceptions)
    {
        this.customFillSeriesList = customFillSeriesList;
        this.sheetView = sheetView;
        this.fillRange = fillRange;
        this.direction = direction;
        this.enableFillHandlingExceptions = enableFillHandlingExceptions;
        // BuildGroups reads every field set above, so it must run last; all grouping work happens
        // here, and GetGroup only returns lists built during construction.
        BuildGroups();
    }

    /// <summary>
    /// This method will return the list of autofill data series for the given row or column of the AutoFill range.
    /// </summary>
    /// <param name="index">index to get series</param>
    /// <returns>a FillSeriesList</returns>
    internal FillSeriesList GetGroup(int index)
    {
        // Index 0 is the range's first row (Left, Right) or first column (Up, Down); an index
        // outside the built lists makes the List indexer throw ArgumentOutOfRangeException.
        return seriesGroups[index];
    }

    /// <summary>
    /// Returns true if the collection holds a number followed by its ordinal suffix, such as "12th".
    /// </summary>
    /// <param name="valueCollection"></param>
    /// <returns></returns>
    private bool IsOrdinal(List<string> valueCollection)
    {
        // Expects tokens from SplitByDigits: token 0 is the number and token 1 the suffix, which
        // must not be a space run. Example: "12th" gives {"12", "th"}, true when
        // GetOrdinalSuffix(12) equals "th" ignoring case. A digit run too large for int fails
        // TryParse, so it is never ordinal.
        if (valueCollection.Count > 1 && !valueCollection[1].Contains(" "))
        {
            int index = int.MaxValue;
            if (int.TryParse(valueCollection[0], out index) &&
                 string.Compare(valueCollection[1], NumberFillSeries.GetOrdinalSuffix(index), true) == 0)
            {
                // Anything after the suffix must start with a space run, so "12th floor" ({"12",
                // "th", " ", "floor"}) can qualify while "12th5" ({"12", "th", "5"}) cannot.
                if (valueCollection.Count == 2 ||
                    (valueCollection.Count > 2 &&
                    valueCollection[2].Contains(" ")))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// returns true if the source data collection contains the key word quarters, "quarter", "qtr", or "q"
    /// </summary>
    /// <param name="valueCollection"> list of values while parsing</param>
    /// <returns>boolean</returns>
    private bool ContainsQuarterKeyword(List<string> valueCollection)
    {
        // Tokens must equal a keyword as a whole after lowercasing: "Q1" splits into {"Q", "1"}
        // and matches, while "Qtr." stays one non-digit token "Qtr." and does not.
        for (int i = 0; i < valueCollection.Count; i++)
        {
            string lowerString = valueCollection[i].ToLower();
            if ((lowerString == "q") || (lowerString == "qtr") || (lowerString == "quarter"))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// This method will check the parsed string collection for "Quarters"
    /// </summary>
    /// <param name="parsedString">Parsed string collection</param>
    /// <param name="currentString">current string used to parse</param>
    /// <param name="strToUpdate">string with replaced token</param>
    /// <param name="currentValue">current numeric value</param>
    /// <returns>boolean, true if it should be handled as Quarters fill</returns>
    private bool TryParseQuarter(List<string> parsedString, string currentString, out string strToUpdate, out object currentValue)
    {
        // On success strToUpdate is the cell text with the quarter digit replaced by the {0}
        // placeholder and currentValue is that digit as a double; otherwise they stay empty and
        // null. Three token shapes are tried in turn, and only values 1 to 4 written without
        // leading zeros count.
        bool isValidQuarter = false;
        currentValue = null;
        strToUpdate = string.Empty;
        int value = int.MaxValue;
        // Needs at least two tokens and a quarter keyword token anywhere among them.
        if (parsedString.Count > 1 && ContainsQuarterKeyword(parsedString))
        {
            string first = parsedString[0].ToLower();
            // First shape: number, one space run, then one word, e.g. "3 Qtr" gives {"3", " ",
            // "Qtr"}, template "{0} Qtr" and value 3.
            if (int.TryParse(first, out value) &&
                value > 0 &&
                value < 5 &&
                (parsedString[1]).Contains(" ")
                && parsedString.Count == 3)
            {
                string intFormat = GetIntegerFormat(parsedString[0]);
                // GetIntegerFormat returns the three-character "{0}" only when the token has no
                // leading zero, so "03 Qtr" is rejected here even though it parses as 3.
                if (intFormat.Length == 3)
                {
                    // Replace swaps every occurrence of the digit text in the cell text, not only
                    // the first token.
                    strToUpdate = currentString.Replace(parsedString[0], "{0}");
                    currentValue = (double)value;
                    isValidQuarter = true;
                }
            }
            if (isValidQuarter == false)
            {
                // Second shape: the last of at most three tokens is the quarter, e.g. "Q2" gives
                // "Q{0}" and "Qtr 4" gives "Qtr {0}".
                if (int.TryParse(parsedString[parsedString.Count - 1], out value) && value > 0 && value < 5 && (parsedString.Count <= 3))
                {
                    string intFormat = GetIntegerFormat((parsedString[parsedString.Count - 1]));
                    if (intFormat.Length == 3)
                    {
                        strToUpdate = currentString.Replace(parsedString[parsedString.Count - 1], "{0}");
                        currentValue = (double)value;
                        isValidQuarter = true;
                    }
                }
            }

            //This method will handle all the valid 'Quarter' tokens properly.
            if (isValidQuarter == false)
            {
                // Third shape: scan from token 1, skipping space runs, stopping at the first
                // integer token or at the first other word. Example: "Q1 2024" has four tokens and
                // ends in 2024, so the second shape fails, but token 1 is "1" and becomes the
                // quarter.
                int previousNumberIndex = -1;
                for (int index = 1; index < parsedString.Count; index++)
                {
                    bool isInteger = int.TryParse(parsedString[index], out value);
                    if ((!isInteger) && (parsedString[index].Contains(" ")))
                    {
                        continue;
                    }
                    else if (!isInteger)
                    {
                        break;
                    }
                    else
                    {
                        previousNumberIndex = index;
                        break;
                    }
                }
                // value still holds the last TryParse result, which is the found token's number
                // whenever previousNumberIndex was set.
                if (previousNumberIndex != -1 && value > 0 && value < 5)
                {
                    string intFormat = GetIntegerFormat(parsedString[previousNumberIndex]);
                    if (intFormat.Length == 3)
                    {
                        int index = currentString.IndexOf(parsedString[previousNumberIndex]);
                        // Cutting one character after the match relies on the quarter being one
                        // digit, which the 1 to 4 range plus the no-leading-zero check ensure;
                        // IndexOf takes the first occurrence of that digit in the whole text. "Q1
                        // 2024" becomes "Q{0} 2024".
                        strToUpdate = currentString.Substring(0, index) + "{0}" + currentString.Substring(index + 1);
                        currentValue = (double)value;
                        isValidQuarter = true;
                    }
                }
            }
        }
        return isValidQuarter;
    }

    /// <summary>
    /// This method checks whether the given sub strings stand at the same token position in both strings.
    /// </summary>
    /// <param name="firstString">First string to compare</param>
    /// <param name="secondString">Second string to compare</param>
    /// <param name="firstSubString">First sub string to search in first string</param>
    /// <param name="secondSubString">Second sub string or char to search in second string</param>
    /// <returns>boolean</returns>
    private bool HasSameTokenPosition(string firstString, string secondString, string firstSubString, string secondSubString)
    {
        // Splits each string into up to three parts, text before the first occurrence of its
        // substring, the substring, and text after, leaving out empty ends. The substring then
        // sits at list position 0 or 1, so the result says whether both substrings start their
        // strings or both do not. Both substrings must occur in their strings. Example: "{0}
        // apples" gives 0 and "Box {0}" gives 1, so false.
        int lastFirstStringNumberIndex = firstString.IndexOf(firstSubString);
        int lastSecondStringNumberIndex = secondString.IndexOf(secondSubString);
        List<string> firstOperatorSplitList = new List<string>();
        List<string> secondOperatorSplitList = new List<string>();
        if (lastFirstStringNumberIndex != 0)
        {
            firstOperatorSplitList.Add(firstString.Substring(0, lastFirstStringNumberIndex));
        }
        firstOperatorSplitList.Add(firstSubString);
        if ((lastFirstStringNumberIndex + firstSubString.Length) < firstString.Length)
        {
            firstOperatorSplitList.Add(firstString.Substring(lastFirstStringNumberIndex + firstSubString.Length));
        }

        if (lastSecondStringNumberIndex != 0)
        {
            secondOperatorSplitList.Add(secondString.Substring(0, lastSecondStringNumberIndex));
        }
        secondOperatorSplitList.Add(secondSubString);
        if ((lastSecondStringNumberIndex + secondSubString.Length) < secondString.Length)
        {
            secondOperatorSplitList.Add(secondString.Substring(lastSecondStringNumberIndex + secondSubString.Length));
        }

        return secondOperatorSplitList.IndexOf(secondSubString) == firstOperatorSplitList.IndexOf(firstSubString);
    }

    /// <summary>
    /// This method looks for the number in the split string collection and forms the resultant string,
    /// where the number is replaced by its format.
    /// </summary>
    /// <param name="parsedString"></param>
    /// <param name="currentString"></param>
    /// <param name="value"></param>
    /// <param name="strToUpdate"></param>
    /// <param name="affix"></param>
    /// <param name="numberFormat"></param>
    /// <returns></returns>
    private bool TryParseNumber(List<string> parsedString, string currentString, out object value, out string strToUpdate, out string affix, out string numberFormat)
    {
        // Picks one integer token and builds a template with that number replaced by a format
        // item. value becomes the number as a double, numberFormat the item placed in the
        // template, and affix the trimmed text next to the number: the text after it for a leading
        // or inner number, the text before it for a trailing number. When no token parses as an
        // int, value is the text itself and the result is false.
        strToUpdate = string.Empty;
        affix = string.Empty;
        value = null;
        numberFormat = string.Empty;
        int firstNumber = int.MaxValue;
        int secondNumber = int.MaxValue;
        int lastNumber = int.MaxValue;
        if (parsedString.Count > 0)
        {
            // Integer tokens come only from digit runs; a run too large for int fails TryParse and
            // counts as text.
            bool lastStringIsNumber = int.TryParse(parsedString[parsedString.Count - 1], out secondNumber);
            bool startStringIsNumber = int.TryParse(parsedString[0], out firstNumber);
            int lastNumberIndex = -1;
            // Looks for the last integer token strictly between the first and the last token.
            for (int i = parsedString.Count - 2; i > 0; i--)
            {
                bool isNumeber = int.TryParse(parsedString[i], out lastNumber);
                if (isNumeber)
                {
                    lastNumberIndex = i;
                    break;
                }
            }
            // An inner number is chosen unless the text ends with a number, or begins with a
            // number followed by a space run. Example: "5a3b" gives {"5", "a", "3", "b"}, picks 3
            // and yields "5a{0}b"; "5 apples 3 b" keeps the leading 5 instead.
            bool lastStringIsNumeric = (lastNumberIndex != -1) &&
                                       (!startStringIsNumber || (startStringIsNumber && !parsedString[1].Contains(" "))) &&
                                       !lastStringIsNumber;

            // Leading number case, taken when the text starts with a number and either does not
            // end with one or has a space run right after it, e.g. "5 Item 3" yields 5 and "{0}
            // Item 3".
            if (startStringIsNumber &&
                ((!lastStringIsNumber) || lastStringIsNumber && parsedString.Count > 1 && parsedString[1].Contains(" ")))
            {
                if (!lastStringIsNumeric)
                {
                    // IndexOf runs on the untrimmed cell text, so any leading spaces stay in front
                    // of the placeholder in the template.
                    int firstNumberIndex = currentString.IndexOf(parsedString[0]);
                    affix = currentString.Substring(firstNumberIndex + parsedString[0].Length, currentString.Length - (firstNumberIndex + parsedString[0].Length));
                    strToUpdate = currentString.Substring(0, firstNumberIndex) + "{0}" + affix;
                    value = (double)firstNumber;
                    affix = affix.Trim();
                    // A leading number always gets the plain "{0}" item, so its leading zeros are
                    // not kept, unlike the inner and trailing cases that go through
                    // GetIntegerFormat.
                    numberFormat = "{0}";
                    return true;
                }
            }
            if (lastStringIsNumeric)
            {
                value = (double)lastNumber;
                // For "Room 007 A" the inner token "007" gives value 7, template "Room {0:000} A"
                // and affix "A".
                int lastNumberPosition = currentString.LastIndexOf(parsedString[lastNumberIndex]);
                affix = currentString.Substring(lastNumberPosition + parsedString[lastNumberIndex].Length, currentString.Length - (lastNumberPosition + parsedString[lastNumberIndex].Length));
                numberFormat = GetIntegerFormat(parsedString[lastNumberIndex]);
                strToUpdate = currentString.Substring(0, lastNumberPosition) + numberFormat + affix;
                affix = affix.Trim();
                return true;
            }
            else if (lastStringIsNumber)
            {
                // Trailing number case, e.g. "Item 5" gives {"Item", " ", "5"}: value 5, template
                // "Item {0}" and affix "Item", the text before the number. Text made only of
                // digits, such as "12", also lands here with template "{0}".
                value = (double)secondNumber;
                int lastNumberPosition = currentString.LastIndexOf(parsedString[parsedString.Count - 1]);
                string lastToken = parsedString[parsedString.Count - 1];
                string intFormat = GetIntegerFormat(lastToken);
                affix = currentString.Substring(0, lastNumberPosition);
                strToUpdate = affix +
                           intFormat +
                           currentString.Substring(lastNumberPosition + parsedString[parsedString.Count - 1].Length, currentString.Length - (lastNumberPosition + parsedString[parsedString.Count - 1].Length));
                affix = affix.Trim();
                numberFormat = intFormat;
                return true;
            }
        }
        value = currentString;
        strToUpdate = string.Empty;
        return false;
    }

    /// <summary>
    /// This method returns the integer format string for the given number token, keeping leading zeros.
    /// </summary>
    /// <param name="token">source token</param>
    /// <returns>format string</returns>
    private string GetIntegerFormat(string token)
    {
        // Tokens with a leading zero keep their width through a zero-padded custom format; each
        // extra digit inserts one more 0 after the colon. Example: "007" starts as "{0:0}" and
        // after two inserts is "{0:000}", so 8 later formats as "008". "7" and a lone "0" get
        // plain "{0}".
        string intFormat = "{0}";
        if (token.Length > 1 && token[0] == '0')
        {
            intFormat = "{0:0}";
            for (int i = 1; i < token.Length; i++)
            {
                intFormat = intFormat.Insert(3, "0");
            }
        }
        return intFormat;
    }

    /// <summary>
    /// This method will split the string into a string collection by comparing the nature of each character.
    /// (whether digit or not)
    /// </summary>
    /// <param name="value">current string value</param>
    /// <returns>collection of string</returns>
    private List<string> SplitByDigits(string value)
    {
        // Returns null for null, empty or all-space text; GetValueType treats that as Mode0.
        if (string.IsNullOrEmpty(value) || value.Trim().Length == 0)
        {
            return null;
        }
        value = value.Trim();
        List<string> parsedString = new List<string>();
        int charIndex = 0;
        char currentChar = value[0];
        string stringCollection = string.Empty;
        // Tokens are maximal runs of ASCII digits or of non-digits, with each run of spaces
        // emitted as its own token. Example: "Item  12a" gives {"Item", "  ", "12", "a"}.
        bool isNumeric = FillSeriesBuilder.c_isNumeric.Contains(currentChar.ToString());

        do
        {
            char newChar = value[charIndex];
            string temp = newChar.ToString();
            bool newIsNumeric = FillSeriesBuilder.c_isNumeric.Contains(temp);
            if (newChar == ' ')
            {
                parsedString.Add(stringCollection);
                stringCollection = " ";
                // The text was trimmed, so a space is never its last character and reading
                // charIndex + 1 stays inside the string. The whole space run becomes one token,
                // and isNumeric is reset from the character after it so that character opens a new
                // token.
                while (value[charIndex + 1] == ' ')
                {
                    stringCollection = stringCollection + " ";
                    charIndex++;
                }
                parsedString.Add(stringCollection);

                stringCollection = string.Empty;
                isNumeric = FillSeriesBuilder.c_isNumeric.Contains(value[charIndex + 1].ToString());
            }
            else if (isNumeric == newIsNumeric)
            {
                stringCollection = stringCollection + temp;
            }
            else
            {
                parsedString.Add(stringCollection);
                stringCollection = temp;
                isNumeric = newIsNumeric;
            }
            charIndex++;
        } while (charIndex < value.Length);

        // Adds the last open token, which the loop never flushes itself.
        if (!string.IsNullOrEmpty(stringCollection))
        {
            parsedString.Add(stringCollection);
        }
        return parsedString;
    }

    /// <summary>
    /// This method will split the string into a string collection
    /// </summary>
    /// <param name="value">sources string value</param>
    /// <returns>collection of string</returns>
    private List<string> SplitFormatString(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            return null;
        }

        List<string> parsedString = new List<string>();

        // Punctuation and space act as separators: they never enter a run, but a change to or from
        // one closes the current run.
        string charCollection = "!@#$%^&*()_-=|+~`{[]}:;'<>,./? ";

        // Walks from the last character back to the first, grouping runs of one repeated
        // character, so runs come out in reverse order: "dd/MM/yyyy" gives {"yyyy", "MM", "dd"}
        // and "h:mm tt" gives {"tt", "mm", "h"}.
        int charIndex = value.Length - 1;
        char currentChar = value[value.Length - 1];
        string stringCollection = string.Empty;

        do
        {
            char newChar = value[charIndex];
            string temp = newChar.ToString();

            if (currentChar == newChar)
            {
                if (!charCollection.Contains(temp))
                {
                    // Inserting at position 0 keeps each run in left-to-right order while walking
                    // backward.
                    stringCollection = stringCollection.Insert(0, temp);
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(stringCollection))
                {
                    parsedString.Add(stringCollection);
                }
                stringCollection = string.Empty;
                if (!charCollection.Contains(temp))
                {
                    stringCollection = stringCollection.Insert(0, temp);
                }
                currentChar = newChar;
            }
            charIndex--;
        } while (charIndex >= 0);

        if (!string.IsNullOrEmpty(stringCollection))
        {
            parsedString.Add(stringCollection);
        }

        return parsedString;
    }

    /// <summary>
    /// This method will return the format implied by the current content at given cell.
    /// </summary>
    /// <param name="index"></param>
    /// <param name="sourceStyle"></param>
    /// <returns></returns>
    private string GetDateFormatString(Point index, StyleInfo sourceStyle)
    {
        // Returns the pattern that governs how the cell shows a date, or an empty string when none
        // is found; HasTimeComponents inspects it. The Point carries the model row in X and the
        // model column in Y, as stored by CreateSeries.
        string formatString = string.Empty;
        IFormatProvider iProvider = null;
        int rowIndex = index.X;
        int columnIndex = index.Y;
        if (sourceStyle.CellType is DateTimeCellType)
        {
            // The two WithTime choices map to the culture's long and short date patterns,
            // UserDefined to the cell type's own format string, and TimeOnly to the regional time
            // format; other choices give an empty string.
            switch (((DateTimeCellType)sourceStyle.CellType).DateTimeFormat)
            {
                case DateTimeFormat.LongDateWithTime:
                    formatString = System.Globalization.DateTimeFormatInfo.CurrentInfo.LongDatePattern;
                    break;
                case DateTimeFormat.ShortDateWithTime:
                    formatString = System.Globalization.DateTimeFormatInfo.CurrentInfo.ShortDatePattern;
                    break;
                case DateTimeFormat.UserDefined:
                    formatString = ((DateTimeCellType)sourceStyle.CellType).GetFormatString();
                    break;
                case DateTimeFormat.TimeOnly:
                    formatString = FarPoint.Win.SuperEdit.RegionalSettings.DefaultSettings.TimeFormat;
                    break;
                default:
                    formatString = string.Empty;
                    break;
            }
        }
        else
        {
            string format = string.Empty;
            // For other cell types a GeneralCellType format string takes precedence; the
            // formatter's parse format is only used when that is empty.
            if (sourceStyle.Formatter is IParseFormatSupport)
            {
                ((IParseFormatSupport)sourceStyle.Formatter).GetParseFormat(rowIndex, columnIndex, ref format, ref iProvider);
            }

            if (sourceStyle.CellType is GeneralCellType)
            {
                formatString = ((GeneralCellType)sourceStyle.CellType).FormatString;
            }

            formatString = string.IsNullOrEmpty(formatString) && !string.IsNullOrEmpty(format) ? format : formatString;
        }
        return formatString;
    }

    /// <summary>
    /// Get a list of the dates in the given point collection.
    /// </summary>
    /// <param name="indexes">list of cells to get the dates from.</param>
    /// <param name="sourceStyles"></param>
    /// <returns>collection of dates</returns>
    private List<DateTime> GetDates(List<Point> indexes, List<StyleInfo> sourceStyles)
    {
        // Produces one DateTime per cell, in the same order as indexes, by parsing the cell's
        // formatted text back through its cell type and reconciling it with the stored value. A
        // cell yielding neither a date nor a number gives DateTime.MaxValue.
        List<DateTime> dayResults = new List<DateTime>();
        for (int j = 0; j < indexes.Count; j++)
        {
            StyleInfo si = sourceStyles[j];
            object value2;
            // indexes hold model coordinates, so they are mapped back to view coordinates here;
            // the call also returns the stored value in value2.
            string temp = sheetView.GetFormattedTextInternal(sheetView.GetViewRowFromModelRow(indexes[j].X), sheetView.GetViewColumnFromModelColumn(indexes[j].Y), null, out value2);
            ICellType cellType = si.CellType;
            // Cell type fallback order: the style's own, then the active skin's renderer if it is
            // an ICellType, then GeneralCellType when the LegacyBehaviors.Style flag is set and
            // UniversalCellType otherwise.
            if (cellType == null && (cellType = this.sheetView.RalraNo.ActiveSkin.Renderer as ICellType) == null)
            {
                cellType = ((this.sheetView.RalraNo.LegacyBehaviors & LegacyBehaviors.Style) != 0) ? new GeneralCellType() : UniversalCellType.Instance;
            }
            UniversalCellType uniCellType = cellType as UniversalCellType;
            object currentDifference;
            if (uniCellType != null)
            {
                int numberFormatType;
                currentDifference = uniCellType.ParseEditText(temp, sheetView.Worksheet, out numberFormatType);
            }
            else
            {
                currentDifference = cellType.Parse(temp);
            }
            DateTime day = DateTime.MaxValue;
            if (currentDifference is DateTime)
            {
                day = (DateTime)currentDifference;
                // A stored value that is not a DateTime is read as an OLE Automation date number.
                DateTime orginalDate = (value2 is DateTime) ? (DateTime)value2 : DateTime.FromOADate(Convert.ToDouble(value2));
                if (orginalDate.Date != day.Date)
                {
                    // The parsed value keeps its time of day but is shifted by whole days onto the
                    // stored value's calendar day, e.g. a parsed 10:00 three days before the
                    // stored day becomes 10:00 on the stored day.
                    day = day.AddDays(orginalDate.Date.Subtract(day.Date).Days);
                }
            }
            else
            {
                // Without a parsed DateTime, a numeric parse result is taken as an OLE Automation
                // date, and failing that the stored value is used if it is a DateTime or a number.
                if (IsNumber(currentDifference))
                {
                    double d = Convert.ToDouble(currentDifference);
                    day = DateTime.FromOADate(d);
                }
                else if (value2 is DateTime)
                {
                    day = (DateTime)value2;
                }
                else
                {
                    if (IsNumber(value2))
                    {
                        double d2 = Convert.ToDouble(value2);
                        day = DateTime.FromOADate(d2);
                    }
                }
            }
            dayResults.Add(day);
        }

        return dayResults;
    }

    /// <summary>
    /// return the datetimetype
    /// </summary>
    /// <param name="indexes"></param>
    /// <param name="sourceStyles"></param>
    /// <param name="dayResults"></param>
    /// <returns>the datetime type</returns>
    private GridMode GetDateFillType(List<Point> indexes, List<StyleInfo> sourceStyles, List<DateTime> dayResults)
    {
        // Decides which date step the run follows. One cell gives Mode7 when its format has time
        // components and Mode6 otherwise. For several cells each adjacent pair is classified,
        // disagreement between pairs falls back to Mode6, and the chosen kind must then show equal
        // steps or the result is Mode0, which CreateSeries treats as no date series.
        GridMode previousType = GridMode.Mode0;
        GridMode currentType = GridMode.Mode0;
        string startString = GetDateFormatString(indexes[0], sourceStyles[0]);
        bool isStartStringHavingTimeComponents = HasTimeComponents(startString);
        if (indexes.Count == 1)
        {
            previousType = isStartStringHavingTimeComponents ? GridMode.Mode7 : GridMode.Mode6;
        }
        else
        {
            List<long> currentTimeDifferences = new List<long>();
            List<int> currentDayDifferences = new List<int>();
            List<int> currentMonthDifferences = new List<int>();
            List<int> currentYearDifferences = new List<int>();

            for (int i = 1; i < dayResults.Count; i++)
            {
                DateTime previousDay = dayResults[i - 1];
                DateTime currentDay = dayResults[i];
                TimeSpan difference = currentDay.Subtract(previousDay);

                currentTimeDifferences.Add(difference.Ticks);
                currentDayDifferences.Add(difference.Days);
                // Counts years as 12 months, so the 20th of December to the 20th of the next
                // January is a difference of 1.
                int monthDiff = ((currentDay.Month - previousDay.Month) + 12 * (currentDay.Year - previousDay.Year));
                currentMonthDifferences.Add(monthDiff);
                currentYearDifferences.Add((currentDay.Year - previousDay.Year));

                // Pair rules when at least one whole day apart: both days the last of their
                // months, in different months or years, give Mode12; the same month and day in
                // different years give Mode10; the same day of month gives Mode9; anything else,
                // or a gap under one day, gives Mode6.
                bool isCurrentMonthHavingLastDayAsMonthDayNumber = IsLastDayOfMonth(previousDay) && IsLastDayOfMonth(currentDay);
                if (Math.Abs(difference.Days) >= 1)
                {
                    if (previousDay.Year == currentDay.Year)
                    {
                        // Example: the 15th of three consecutive months gives Mode9 for both pairs
                        // and month differences 1 and 1; the last days of January, February and
                        // March give Mode12.
                        if (previousDay.Month != currentDay.Month && isCurrentMonthHavingLastDayAsMonthDayNumber)
                        {
                            currentType = GridMode.Mode12;
                        }
                        else if (previousDay.Day == currentDay.Day)
                        {
                            currentType = GridMode.Mode9;
                        }
                        else
                        {
                            currentType = GridMode.Mode6;
                        }
                    }
                    else
                    {
                        if (isCurrentMonthHavingLastDayAsMonthDayNumber)
                        {
                            currentType = GridMode.Mode12;
                        }
                        else
                        {
                            if (previousDay.Month == currentDay.Month && previousDay.Day == currentDay.Day)
                            {
                                currentType = GridMode.Mode10;
                            }
                            else if (previousDay.Day == currentDay.Day)
                            {
                                currentType = GridMode.Mode9;
                            }
                            else
                            {
                                currentType = GridMode.Mode6;
                            }
                        }
                    }
                }
                else
                {
                    currentType = GridMode.Mode6;
                }

                // The first pair sets the kind; any later pair of another kind turns the run into
                // Mode6, which is then judged on exact tick steps.
                if (i == 1)
                {
                    previousType = currentType;
                }
                else if (previousType != currentType)
                {
                    previousType = GridMode.Mode6;
                }
            }
            bool isSame = false;
            // Mode12 runs are accepted without a step check; Mode9 must keep a constant month
            // step, Mode10 a constant year step, and everything else a constant step in ticks.
            switch (previousType)
            {
                case GridMode.Mode9:
                    isSame = AreIntervalsUniform(currentMonthDifferences);
                    break;
                case GridMode.Mode10:
                    isSame = AreIntervalsUniform(currentYearDifferences);
                    break;
                case GridMode.Mode8:
                    isSame = AreIntervalsUniform(currentDayDifferences);
                    break;
                case GridMode.Mode12:
                    isSame = true;
                    break;
                default:
                    isSame = AreTicksUniform(currentTimeDifferences);
                    break;
            }

            // Without time components in the format, a Mode6 run whose exact ticks vary but whose
            // whole-day gaps match still fills as Mode8. Example: 08:00 on one day, 09:00 the next
            // and 09:30 the day after give tick gaps of 25 h and 24.5 h but day gaps of 1 and 1.
            if (previousType == GridMode.Mode6 && !isSame && !isStartStringHavingTimeComponents && AreIntervalsUniform(currentDayDifferences))
            {
                previousType = GridMode.Mode8;
                isSame = true;
            }
            if (!isSame)
            {
                previousType = GridMode.Mode0;
            }
        }
        return previousType;
    }

    /// <summary>
    /// check if the day is last day in curr month
    /// </summary>
    /// <param name="day"></param>
    /// <returns></returns>
    private bool IsLastDayOfMonth(DateTime day)
    {
        // Time of day is dropped first, then the day is compared with the day before the first of
        // the next month, so the 29th of February in a leap year counts.
        day = new DateTime(day.Year, day.Month, day.Day);
        DateTime lastDay = new DateTime(day.Year, day.Month, 1);
        lastDay = lastDay.AddMonths(1).AddDays(-1);
        return day == lastDay;
    }

    /// <summary>
    /// This method checks if the differences collection is similar
    /// </summary>
    /// <param name="differences"></param>
    /// <returns></returns>
    private bool AreTicksUniform(List<long> differences)
    {
        // True when every adjacent difference equals the one before it; lists with zero or one
        // entry count as uniform.
        for (int i = 1; i < differences.Count; i++)
        {
            long first = differences[i - 1];
            long second = differences[i];
            if (first != second)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// This method is used to compare the given differences collection to check if a uniform time interval is available.
    /// </summary>
    /// <param name="differences"></param>
    /// <returns></returns>
    private bool AreIntervalsUniform(List<int> differences)
    {
        // Same rule as AreTicksUniform, applied to whole-number differences in days, months or
        // years.
        for (int i = 1; i < differences.Count; i++)
        {
            int first = differences[i - 1];
            int second = differences[i];
            if (first != second)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// This method will return if the current number type / increment is valid based on the source type.
    /// </summary>
    /// <param name="rowIndex">Row index</param>
    /// <param name="columnIndex">Column index</param>
    /// <param name="currentValue">value</param>
    /// <param name="sourceStyle">style</param>
    /// <param name="activeProvider">source format provider</param>
    /// <returns>boolean</returns>
    private bool IsDateValue(int rowIndex, int columnIndex, object currentValue, StyleInfo sourceStyle, IFormatProvider activeProvider)
    {
        //to have same behavior as earlier vesions, we should check the type of the current CELL's data or celltype
        //to determine whether the incremented value, when formatted to string, would show a number or a date
        ICellType ctype = sourceStyle.CellType; // the celltype of the cell being copied

        //is the current source value a datetime?
        if (currentValue is DateTime)
        {
            return true;
        }

        //is the current cell's celltype, a datetimecelltype?
        if (ctype is DateTimeCellType)
        {
            return true;
        }

        // rowIndex and columnIndex are model indexes from CreateSeries; any one of these
        // independent signals is enough, and only numeric values reach this method from
        // GetValueType.
        string format = string.Empty;
        IFormatProvider provider = null;
        if (sourceStyle.Formatter is IParseFormatSupport)
        {
            ((IParseFormatSupport)sourceStyle.Formatter).GetParseFormat(rowIndex, columnIndex, ref format, ref provider);
            if (provider is System.Globalization.DateTimeFormatInfo)
            {
                return true;
            }
        }

        if (ctype is GeneralCellType)
        {
            GeneralCellType ctypeGeneral = (GeneralCellType)ctype;
            if (ctypeGeneral.IsDateFormat)
            {
                return true;
            }
        }

        //is the cell's current value format has dateformatprovider?
        if (activeProvider != null)
        {
            if (activeProvider is System.Globalization.DateTimeFormatInfo)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns true if the format string contains time components.
    /// </summary>
    /// <param name="formatString"></param>
    /// <returns></returns>
    private bool HasTimeComponents(string formatString)
    {
        // Only formats that split into one to four runs are examined; longer ones return false. A
        // run counts as time when it contains tt, s or h, or is a lowercase m run of at most two
        // characters; the check is case-sensitive, so uppercase M is not a minute. Example:
        // "HH:mm" gives {"mm", "HH"} and is true through "mm".
        if (!string.IsNullOrEmpty(formatString))
        {
            List<string> formatentries = SplitFormatString(formatString);
            if (formatentries != null && formatentries.Count > 0 && formatentries.Count < 5)
            {
                for (int i = 0; i < formatentries.Count; i++)
                {
                    string entry = formatentries[i];
                    if (entry.Contains("tt") || entry.Contains("s") || entry.Contains("h") || (entry.Contains("m") && entry.Length <= 2))
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// The method gives the index of the given text in the collection, ignoring case.
    /// </summary>
    /// <param name="valueCollection">collection of values</param>
    /// <param name="text">the model text</param>
    /// <returns></returns>
    private int IndexOfIgnoreCase(List<string> valueCollection, string text)
    {
        // Only the search text is trimmed; list entries are compared as stored. Returns the first
        // match's position, or -1.
        text = text.Trim();
        for (int i = 0; i < valueCollection.Count; i++)
        {
            if (string.Compare(valueCollection[i], text, true) == 0)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// used to get the common list
    /// </summary>
    /// <param name="valueCollectionList"></param>
    /// <param name="customSeriesCollection"></param>
    /// <returns>list of int</returns>
    private List<int> GetCommonSeries(List<int> valueCollectionList, List<int> customSeriesCollection)
    {
        // Keeps entries of the first list that also occur in the second, in the first list's
        // order; an index repeated in both is added once per matching pair, and an empty result
        // means no list is shared.
        List<int> commonCustomSeriesList = new List<int>();
        for (int i = 0; i < valueCollectionList.Count; i++)
        {
            for (int j = 0; j < customSeriesCollection.Count; j++)
            {
                if (valueCollectionList[i] == customSeriesCollection[j])
                {
                    commonCustomSeriesList.Add(valueCollectionList[i]);
                }
            }
        }
        return commonCustomSeriesList;
    }

    /// <summary>
    /// The method finds matching custom fill data series for the current cell content
    /// </summary>
    /// <param name="currentValue"></param>
    /// <returns>list of collections matching the current string</returns>
    private List<int> FindCustomSeries(string currentValue)
    {
        // Collects the index of every custom list holding the trimmed text, compared
        // case-insensitively with trimmed entries. Lists are scanned from last to first, so the
        // result is in descending order and its first element is the highest-indexed match; a list
        // holding the text twice appears twice.
        List<int> customSeriesOccurance = new List<int>();
        currentValue = currentValue.Trim();
        int length = customFillSeriesList.Count;
        for (int i = length - 1; i > -1; i--)
        {
            List<string> customList = customFillSeriesList.GetCustomList(i);
            for (int j = 0; j < customList.Count; j++)
            {
                if (string.Compare(currentValue, customList[j].Trim(), true) == 0)
                {
                    customSeriesOccurance.Add(i);
                }
            }
        }
        return customSeriesOccurance;
    }

    /// <summary>
    /// Returns whether the object is a number.
    /// </summary>
    /// <param name="value">source value</param>
    /// <returns>boolean</returns>
    private bool IsNumber(object value)
    {
        // Covers the built-in integral and floating-point types and decimal; null, strings of
        // digits, char and bool return false.
        if (value is sbyte)
        {
            return true;
        }
        if (value is byte)
        {
            return true;
        }
        if (value is short)
        {
            return true;
        }
        if (value is ushort)
        {
            return true;
        }
        if (value is int)
        {
            return true;
        }
        if (value is uint)
        {
            return true;
        }
        if (value is long)
        {
            return true;
        }
        if (value is ulong)
        {
            return true;
        }
        if (value is float)
        {
            return true;
        }
        if (value is double)
        {
            return true;
        }
        if (value is decimal)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// This method parses the string and returns the type of fill.
    /// </summary>
    /// <param name="row">row index</param>
    /// <param name="column">column index</param>
    /// <param name="currentValue">new value</param>
    /// <param name="sourceStyle">source style</param>
    /// <param name="activeProvider">source format provider</param>
    /// <param name="result"> </param>
    /// <param name="currentString"> </param>
    /// <param name="prefix"> </param>
    /// <param name="numberFormat"> </param>
    /// <param name="customCollectionIndex"> </param>
    /// <returns>the type of the data series</returns>
    private GridMode GetValueType(int row, int column, object currentValue, StyleInfo sourceStyle, IFormatProvider activeProvider, out object result, out string currentString, out string prefix, out string numberFormat, out List<int> customCollectionIndex)
    {
        // Classifies one cell value and returns its kind plus what CreateSeries needs: result is
        // the value to step, currentString the template with a format item, prefix the trimmed
        // affix from TryParseNumber, numberFormat the format item and customCollectionIndex the
        // matching custom lists. row and column are model indexes.
        result = null;
        currentString = string.Empty;
        prefix = string.Empty;
        numberFormat = string.Empty;
        GridMode currentStringType = GridMode.Mode0;
        customCollectionIndex = null;

        if (currentValue == null)
        {
            // Null values are Mode0 with every out value left empty or null.
            return GridMode.Mode0;
        }
        string currentValueInString = currentValue.ToString();
        // Custom lists are checked first and only for strings, so text found in a list is never
        // read as an ordinal, quarter or number.
        if (currentValue is string)
        {
            customCollectionIndex = FindCustomSeries(currentValueInString);
        }
        if (customCollectionIndex != null && customCollectionIndex.Count > 0)
        {
            result = currentValueInString;
            currentStringType = GridMode.Mode1;
        }
        else if (IsNumber(currentValue))
        {
            // A number in a date-formatted cell becomes Mode6 through its OLE Automation date;
            // other numbers are Mode2.
            if (IsDateValue(row, column, currentValue, sourceStyle, activeProvider))
            {
                currentStringType = GridMode.Mode6;
                double currentDouble = Convert.ToDouble(currentValue);
                result = DateTime.FromOADate(currentDouble);
            }
            else
            {
                currentStringType = GridMode.Mode2;
                result = Convert.ToDouble(currentValue);
            }
        }
        else if (currentValue is DateTime)
        {
            currentStringType = GridMode.Mode6;
            result = currentValue;
        }
        else if (currentValue is TimeSpan)
        {
            currentStringType = GridMode.Mode11;
            result = currentValue;
        }
        else if (currentValue is IRichValue)
        {
            // Rich values stay Mode0 with a null result.
            currentStringType = GridMode.Mode0;
        }
        else
        {
            // Any other value, strings included, is split by its ToString text. Numeric text not
            // in a custom list, such as "12", ends up as Mode3 with template "{0}", not as Mode2.
            List<string> parsedString = SplitByDigits(currentValueInString);
            if (parsedString != null)
            {
                //if the datacollection is an ordinal such as '12th' i.e the result after parsing is as follows {"12","th"}
                if (IsOrdinal(parsedString))
                {
                    // The template replaces the number and its suffix together, e.g. "12th floor"
                    // becomes "{0} floor"; Replace swaps every occurrence of that pair.
                    currentString = currentValueInString.Replace(parsedString[0] + parsedString[1], "{0}");
                    currentStringType = GridMode.Mode4;
                    // Token 0 already passed int.TryParse in IsOrdinal, so this parse of a
                    // digit-only token succeeds.
                    result = Double.Parse(parsedString[0]);
                    numberFormat = "{0}";
                }
                else if (TryParseQuarter(parsedString, currentValueInString, out currentString, out result))
                {
                    numberFormat = "{0}";
                    currentStringType = GridMode.Mode5;
                }
                else
                {
                    //this is the string
                    if (TryParseNumber(parsedString, currentValueInString, out result, out currentString, out prefix, out numberFormat))
                    {
                        currentStringType = GridMode.Mode3;
                    }
                    else
                    {
                        // Text with no integer token keeps Mode0; result then holds the text
                        // itself, as set by TryParseNumber.
                        currentStringType = GridMode.Mode0;
                    }
                }
            }
        }
        return currentStringType;
    }

    /// <summary>
    /// This method is used to determine the fill case of a range of cells.
    /// The cases are:Proper(The first letter of each word is upper case and the rest are lower case),
    /// Upper(All the words in the range will be upper case) or Lower(all words will be lower case).
    /// </summary>
    /// <param name="modelText"></param>
    /// <param name="valueCollection"></param>
    /// <returns></returns>
    private Phase GetFillCase(string modelText, List<string> valueCollection)
    {
        // Returns Start when the text equals an entry exactly or is empty, Late when it begins
        // lowercase, End when its first two characters are uppercase, and Middle when only the
        // first is. Example against entry "Mon": "mon" gives Late, "MON" End. Text starting with a
        // space or digit stays Start.
        Phase onWhichCaseToFill = Phase.Start;

        int index = valueCollection.IndexOf(modelText);
        if (index != -1)
        {
            onWhichCaseToFill = Phase.Start;
        }
        else
        {
            if (string.IsNullOrEmpty(modelText))
            {
                onWhichCaseToFill = Phase.Start;
            }
            else
            {
                char a = modelText[0];
                if (Char.IsLower(a))
                {
                    onWhichCaseToFill = Phase.Late;
                }
                else if (Char.IsUpper(a))
                {
                    if (modelText.Length > 1 && Char.IsUpper(modelText[1]))
                    {
                        onWhichCaseToFill = Phase.End;
                    }
                    else
                    {
                        onWhichCaseToFill = Phase.Middle;
                    }
                }
            }
        }
        return onWhichCaseToFill;
    }

    /// <summary>
    /// This method compares the current string with the previous string
    /// and returns true if both do not follow the same pattern.
    /// </summary>
    /// <param name="comparer"></param>
    /// <param name="currentString"></param>
    /// <param name="previousString"></param>
    /// <param name="currentSuffix"></param>
    /// <param name="previousSuffix"></param>
    /// <param name="length"></param>
    /// <param name="formatString"></param>
    /// <param name="previousFormatString"></param>
    /// <returns></returns>
    private bool IsInconsistent(GridMode comparer, string currentString, string previousString, string currentSuffix, string previousSuffix, int length, string formatString, string previousFormatString)
    {
        // Answers whether a cell of the run's kind breaks its pattern; kinds not handled below
        // never break a run on content. currentString and previousString are the cell's and the
        // run's templates, formatString and previousFormatString their format items.
        if (comparer == GridMode.Mode4)
        {
            // Ordinals must share their surrounding text, compared without spaces and ignoring
            // case, so "{0} floor" matches "{0}Floor".
            currentString = currentString.Replace(" ", string.Empty);
            previousString = previousString.Replace(" ", string.Empty);
            return (string.Compare(currentString, previousString, true) != 0);
        }
        if (comparer == GridMode.Mode3)
        {
            // Number text must keep the number on the same side and identical surrounding text
            // once format items and spaces are removed. Example: run "Item {0}" and cell "item
            // {0:000}" both reduce to "Item" ignoring case and match; "{0} Item" fails the
            // position test.
            if (!HasSameTokenPosition(currentString, previousString, formatString, previousFormatString))
            {
                return true;
            }
            previousString = previousString.Replace(previousFormatString, string.Empty).Replace(" ", string.Empty);
            currentString = currentString.Replace(formatString, string.Empty).Replace(" ", string.Empty);
            return (string.Compare(previousString, currentString, true) != 0);
        }
        if (comparer == GridMode.Mode1)
        {
            // length is the count of custom lists shared by the run so far and this cell; none
            // shared breaks the run.
            return length == 0;
        }
        if (comparer == GridMode.Mode5)
        {
            // Quarter text is compared like number text but without the position test.
            previousString = previousString.Replace(previousFormatString, string.Empty).Replace(" ", string.Empty);
            currentString = currentString.Replace(formatString, string.Empty).Replace(" ", string.Empty);
            return (string.Compare(currentString, previousString, true) != 0);
        }
        return false;
    }

    /// <summary>
    /// This method will construct a datacollection based on the interval and row, column indices
    /// this will return newly constructed collections based on comparison with source values
    /// </summary>
    /// <param name="rowIndex">The index of row for processing</param>
    /// <param name="columnIndex">The index of column for processing</param>
    /// <param name="interval">The limit for indexing</param>
    /// <param name="fillInRow">Whether it is a row to fill or not</param>
    /// <param name="nextIndex">The index where the next data series starts</param>
    /// <param name="isForward">Whether the fill runs right or down</param>
    /// <returns>the data series</returns>
    private IRowLayout CreateSeries(int rowIndex, int columnIndex, int interval, bool fillInRow, out int nextIndex, bool isForward)
    {
        // Builds one run starting at view index index along a line and returns its series object;
        // nextIndex receives where the next run starts. The first cell always joins, so each call
        // takes at least one cell and BuildGroups' loop moves forward.
        int iteration = 0;

        // index is the view column when filling along a row and the view row otherwise; interval
        // is the exclusive end of the line.
        int index = fillInRow ? columnIndex : rowIndex;

        IRowLayout currentEnumerator = null;

        GridMode comparer = GridMode.Mode0;

        // Raw stored values; only the first is read, to tell DateFillSeries whether the run's
        // dates came as DateTime.
        List<object> sourceValues = new List<object>();

        // Per cell value to step (double, DateTime, TimeSpan, list text, or text for Mode0), kept
        // parallel to indexes and styles.
        List<object> results = new List<object>();

        List<Point> indexes = new List<Point>();

        List<StyleInfo> styles = new List<StyleInfo>();

        object currentValue = null;
        object result = null;
        string affix = string.Empty;
        string previousAffix = string.Empty;
        string token = string.Empty;
        string previousToken = string.Empty;
        int currentRowIndex = 0;
        int currentModelColumnIndex, currentModelRowIndex;
        List<int> currentCustomSeriesOccurances = null;
        List<int> commonCustomSeriesOccurances = null;
        string formatString = string.Empty;
        string previousFormatString = string.Empty;
        string currentFormat = string.Empty;
        string currentFormula = string.Empty;

        //a IConditionalFormatSupport is presented over the high level spread model to evaluate styles of a cell at an index.
        IConditionalFormatSupport cfm = (IConditionalFormatSupport)this.sheetView.StyleModel;

        StyleInfo current = new StyleInfo();

        for (currentRowIndex = index; currentRowIndex < interval; currentRowIndex++)
        {
            iteration = currentRowIndex;
            //get the current values index
            currentModelColumnIndex = -1;
            currentModelRowIndex = -1;

            int rowNum;
            int colNum;
            if (fillInRow)
            {
                // Values and styles are read by model index, while formulas and the
                // alternating-row slot use view indexes, so both pairs are kept.
                currentModelColumnIndex = sheetView.GetModelColumnFromViewColumn(currentRowIndex);
                currentModelRowIndex = sheetView.GetModelRowFromViewRow(rowIndex);

                rowNum = rowIndex;
                colNum = currentRowIndex;
            }
            else
            {
                currentModelColumnIndex = sheetView.GetModelColumnFromViewColumn(columnIndex);
                currentModelRowIndex = sheetView.GetModelRowFromViewRow(currentRowIndex);

                rowNum = currentRowIndex;
                colNum = columnIndex;
            }

            currentValue = sheetView.DataModel.GetValue(currentModelRowIndex, currentModelColumnIndex);
            result = currentFormula = sheetView.GetFormula(rowNum, colNum);
            ISheetStyleModel styles2 = sheetView.StyleModel;
            GridMode str = GridMode.Mode0;
            List<int> commonCustomOccurances = null;
            // Formula cells and cells inside a dynamic array result skip classification and count
            // as Mode0, so they never join a number, date or list run; result keeps the formula
            // text for them.
            if (string.IsNullOrEmpty(currentFormula) && ((Worksheet)this.sheetView.Worksheet).GetDynamicArrayRange(currentModelRowIndex, currentModelColumnIndex, false, false).IsEmpty())
            {
                // rowNum % AltRowCount picks the alternating row style by view row; a matching
                // conditional format is merged over the composite style before the parse format is
                // read.
                styles2.GetCompositeInfo(currentModelRowIndex, currentModelColumnIndex, rowNum % styles2.AltRowCount, current);
                NamedStyle cfs = cfm.GetValidConditionalFormat(currentModelRowIndex, currentModelColumnIndex, currentValue, this.sheetView.DataModel);
                if (cfs != null)
                {
                    // Conditional Formatting is here
                    current.Merge(cfs, true);
                }

                IFormatProvider provider = null;
                string currentFormatString = string.Empty;
                if (current.Formatter is IParseFormatSupport)
                {
                    ((IParseFormatSupport)current.Formatter).GetParseFormat(currentModelRowIndex, currentModelColumnIndex, ref currentFormatString, ref provider);
                }
                str = GetValueType(currentModelRowIndex, currentModelColumnIndex, currentValue, current, provider, out result, out currentFormat, out affix, out token, out currentCustomSeriesOccurances);
            }
            else
            {
                str = GridMode.Mode0;
            }
            // This cell's custom lists are intersected with those shared by the run so far; the
            // first cell takes its own set.
            if (str == GridMode.Mode1)
            {
                if (commonCustomSeriesOccurances != null)
                {
                    commonCustomOccurances = GetCommonSeries(commonCustomSeriesOccurances, currentCustomSeriesOccurances);
                }
                else
                {
                    commonCustomOccurances = currentCustomSeriesOccurances;
                }
            }

            //Whether it is the first iteration.
            if (iteration == index)
            {
                comparer = str;
            }
            else
            {
                if (comparer != str)
                {
                    // Quarter and number text may mix when the text around the number is the same,
                    // and the run then continues as Mode3. Example: "Q4" is Mode5 and "Q5" Mode3,
                    // both with template "Q{0}", so they form one number run.
                    if ((str == GridMode.Mode3 && comparer == GridMode.Mode5) || (str == GridMode.Mode5 && comparer == GridMode.Mode3))
                    {
                        if (HaveSameAffixes(formatString, currentFormat, token, previousFormatString))
                        {
                            comparer = GridMode.Mode3;
                        }
                        else
                        {
                            break;
                        }
                    }
                    else
                    {
                        // Any other change of kind ends the run before this cell, which becomes
                        // the next run's start.
                        break;
                    }
                }
                else
                {
                    //this is to check the consistency in string values
                    if (IsInconsistent(str, currentFormat, formatString, affix, previousAffix, commonCustomOccurances != null ? commonCustomOccurances.Count : 0, token, previousFormatString))
                    {
                        // An inconsistent cell is likewise left out and starts the next run;
                        // nextIndex comes from iteration, which still points at it.
                        currentRowIndex--;
                        break;
                    }
                }
            }
            sourceValues.Add(currentValue);
            previousAffix = affix;
            // The first cell's template and format item become the run's. Later number or quarter
            // cells whose item is longer than the previous cell's put it into the run's template,
            // e.g. "Item 9" then "Item 010" turn "Item {0}" into "Item {0:000}".
            if (iteration == index)
            {
                formatString = currentFormat;
                previousFormatString = token;
            }
            else if (comparer == GridMode.Mode3 || comparer == GridMode.Mode5)
            {
                if (previousToken.Length < token.Length)
                {
                    formatString = formatString.Replace(previousFormatString, token);
                    previousFormatString = token;
                }
            }

            // Carries the shared custom lists forward for the next cell's intersection.
            commonCustomSeriesOccurances = commonCustomOccurances;
            previousToken = token;
            results.Add(result);
            // Points store the model row in X and the model column in Y; GetDates and
            // GetDateFormatString read them that way.
            indexes.Add(new Point(currentModelRowIndex, currentModelColumnIndex));
            styles.Add(current);
        }

        // This part of the method is used to determine the type of constructed data series.
        FillOptions ipinstance = null;
        // Picks the series object from the run's kind; each typed branch falls back to
        // CustomListFillSeries when its values do not step evenly.
        switch (comparer)
        {
            case GridMode.Mode2:
                ipinstance = new FillOptions(isForward, comparer, Phase.Start);
                // Plain numbers get NumberFillSeries with no template and no step check here.
                currentEnumerator = new NumberFillSeries(sheetView, results, indexes, ipinstance, string.Empty, enableFillHandlingExceptions);
                break;
            case GridMode.Mode0:
                ipinstance = new FillOptions(isForward);
                currentEnumerator = new CustomListFillSeries(sheetView, results, indexes, enableFillHandlingExceptions, ipinstance);
                break;
            case GridMode.Mode3:
                // Number text needs equal steps, as judged by HasUniformSteps, and fills through
                // the run's template.
                if (HasUniformSteps(results))
                {
                    ipinstance = new FillOptions(isForward, comparer, Phase.Start);
                    currentEnumerator = new NumberFillSeries(sheetView, results, indexes, ipinstance, formatString, enableFillHandlingExceptions);
                }
                else
                {
                    ipinstance = new FillOptions(isForward);
                    currentEnumerator = new CustomListFillSeries(sheetView, results, indexes, enableFillHandlingExceptions, ipinstance);
                }
                break;
            case GridMode.Mode1:
                // The first shared list is, by FindCustomSeries' descending order, the
                // highest-indexed list common to every cell of the run.
                List<string> currentDataSeries = customFillSeriesList.GetCustomList(commonCustomSeriesOccurances[0]);
                bool isValid = true;
                // With three or more values, list positions must advance by a constant step,
                // wrapping past the end: in a list of seven, positions 5, 0, 2 are read pairwise
                // as 5 to 7 and 0 to 2, a step of 2 each time.
                if (results.Count > 2)
                {
                    int firstDifference = IndexOfIgnoreCase(currentDataSeries, (string)results[0]);
                    int secondDifference = IndexOfIgnoreCase(currentDataSeries, (string)results[1]);
                    secondDifference = (secondDifference < firstDifference) ? secondDifference + currentDataSeries.Count : secondDifference;
                    int difference = secondDifference - firstDifference;
                    for (int i = 2; i < results.Count; i++)
                    {
                        secondDifference = IndexOfIgnoreCase(currentDataSeries, (string)results[i]);
                        firstDifference = IndexOfIgnoreCase(currentDataSeries, (string)results[i - 1]);
                        secondDifference = (secondDifference < firstDifference) ? secondDifference + currentDataSeries.Count : secondDifference;
                        if (difference != secondDifference - firstDifference)
                        {
                            isValid = false;
                            break;
                        }
                    }
                }
                if (isValid)
                {
                    string firstResult = (string)results[0];
                    string newtext = currentDataSeries[IndexOfIgnoreCase(currentDataSeries, firstResult)];

                    // How much longer the first value is than its list entry once trailing spaces
                    // go; two leading spaces before a three-letter entry give 2.
                    int prefixLength = firstResult.TrimEnd().Length - newtext.Length;
                    Phase caseForFill = GetFillCase(firstResult, currentDataSeries);
                    ipinstance = new FillOptions(isForward, comparer, caseForFill, prefixLength);
                    currentEnumerator = new TextListFillSeries(sheetView, results, indexes, currentDataSeries, ipinstance, enableFillHandlingExceptions);
                }
                else
                {
                    ipinstance = new FillOptions(isForward);
                    currentEnumerator = new CustomListFillSeries(sheetView, results, indexes, enableFillHandlingExceptions, ipinstance);
                }
                break;
            case GridMode.Mode6:
                List<DateTime> dayResults = GetDates(indexes, styles);
                // Dates are re-read from the displayed text by GetDates and their step kind
                // decided by GetDateFillType; Mode0 from it means no even step.
                comparer = GetDateFillType(indexes, styles, dayResults);

                if (comparer != GridMode.Mode0)
                {
                    ipinstance = new FillOptions(isForward, comparer, Phase.Start);
                    // Tells DateFillSeries whether the first source held a DateTime or a number
                    // shown as a date.
                    bool dateTimeDatatype = sourceValues[0] is DateTime;
                    currentEnumerator = new DateFillSeries(sheetView, dayResults, indexes, ipinstance, dateTimeDatatype, enableFillHandlingExceptions);
                }
                else
                {
                    ipinstance = new FillOptions(isForward);
                    currentEnumerator = new CustomListFillSeries(sheetView, results, indexes, enableFillHandlingExceptions, ipinstance);
                }
                break;
            case GridMode.Mode11:
                // Only TimeSpan values are Mode11, so every result here is a TimeSpan and
                // ToTimeSpan's cast holds; the differences must match including sign.
                bool sameTimeDiff = HasUniformTimeSteps(results);
                if (sameTimeDiff)
                {
                    List<TimeSpan> resultTimes = results.ConvertAll<TimeSpan>(this.ToTimeSpan);
                    ipinstance = new FillOptions(isForward, comparer, Phase.Start);
                    currentEnumerator = new DateFillSeries(sheetView, resultTimes, indexes, ipinstance, enableFillHandlingExceptions);
                }
                else
                {
                    ipinstance = new FillOptions(isForward);
                    currentEnumerator = new CustomListFillSeries(sheetView, results, indexes, enableFillHandlingExceptions, ipinstance);
                }
                break;
            case GridMode.Mode4:
                // Ordinals fill like number text: equal steps use NumberFillSeries with the run's
                // template.
                if (HasUniformSteps(results))
                {
                    ipinstance = new FillOptions(isForward, comparer, Phase.Start);
                    currentEnumerator = new NumberFillSeries(sheetView, results, indexes, ipinstance, formatString, enableFillHandlingExceptions);
                }
                else
                {
                    ipinstance = new FillOptions(isForward);
                    currentEnumerator = new CustomListFillSeries(sheetView, results, indexes, enableFillHandlingExceptions, ipinstance);
                }
                break;
            case GridMode.Mode5:
                bool somevalidQuaterDifference = true;
                // With three or more quarters each step must match the first, counting a wrap past
                // 4: 3, 4, 1, 2 gives 3 to 4, 4 to 1 read as 5, and 1 to 2, all steps of 1.
                if (results.Count > 2)
                {
                    // results hold boxed doubles, so each is unboxed as double before the int
                    // conversion; casting the object straight to int would throw.
                    int qtrOne = (int)(double)results[0];
                    int qtrTwo = (int)(double)results[1];
                    qtrTwo = (qtrTwo < qtrOne) ? qtrTwo + 4 : qtrTwo;
                    int difference = qtrTwo - qtrOne;
                    for (int i = 2; i < results.Count; i++)
                    {
                        qtrOne = (int)(double)results[i - 1];
                        qtrTwo = (int)(double)results[i];
                        qtrTwo = (qtrTwo < qtrOne) ? qtrTwo + 4 : qtrTwo;
                        if (difference != qtrTwo - qtrOne)
                        {
                            somevalidQuaterDifference = false;
                            break;
                        }
                    }
                }
                if (somevalidQuaterDifference)
                {
                    ipinstance = new FillOptions(isForward, comparer, Phase.Start);
                    currentEnumerator = new QuarterFillSeries(sheetView, results, indexes, ipinstance, formatString, enableFillHandlingExceptions);
                }
                else
                {
                    ipinstance = new FillOptions(isForward);
                    currentEnumerator = new CustomListFillSeries(sheetView, results, indexes, enableFillHandlingExceptions, ipinstance);
                }
                break;
        }

        // A run that reached the line's end reports interval, which ends BuildGroups' loop;
        // otherwise nextIndex is the first cell not taken.
        if (iteration == interval - 1 && currentRowIndex >= interval)
        {
            iteration = interval;
        }

        nextIndex = iteration;
        return currentEnumerator;
    }

    /// <summary>
    /// converts the object into TimeSpan
    /// </summary>
    /// <param name="o"></param>
    /// <returns></returns>
    public TimeSpan ToTimeSpan(object o)
    {
        // Serves as the converter for List.ConvertAll in CreateSeries; unboxing throws
        // InvalidCastException for anything but a TimeSpan.
        return (TimeSpan)o;
    }

    /// <summary>
    /// Method to compare the text around the number tokens of two strings.
    /// </summary>
    /// <param name="xString"></param>
    /// <param name="modelText"></param>
    /// <param name="modelSuffix"></param>
    /// <param name="xSuffix"></param>
    /// <returns></returns>
    private bool HaveSameAffixes(string xString, string modelText, string modelSuffix, string xSuffix)
    {
        // Finds each string's format item, then compares the trimmed text before it and after it,
        // ignoring case; false when either item is missing. In CreateSeries xString is the run's
        // template with xSuffix its item, and modelText the cell's template with modelSuffix its
        // item.
        int xIndex = xString.IndexOf(xSuffix);
        int modelIndex = modelText.IndexOf(modelSuffix);
        if (xIndex != -1 && modelIndex != -1)
        {
            string finalPrefix1 = xString.Substring(0, xIndex).Trim();
            string finalPrefix2 = modelText.Substring(0, modelIndex).Trim();
            string finalSuffix1 = (xIndex + xSuffix.Length < xString.Length) ? xString.Substring(xIndex + xSuffix.Length).Trim() : "";
            string finalSuffix2 = (modelIndex + modelSuffix.Length < modelText.Length) ? modelText.Substring(modelIndex + modelSuffix.Length).Trim() : "";
            if (string.Compare(finalPrefix1, finalPrefix2, true) == 0 && string.Compare(finalSuffix1, finalSuffix2, true) == 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Method to compare the time interval between results and return the value based on it.
    /// </summary>
    /// <param name="results"></param>
    /// <returns></returns>
    private bool HasUniformTimeSteps(List<object> results)
    {
        // With two or fewer values any step passes; otherwise every later difference must equal
        // the first, sign included, so 1:00, 1:30, 2:00 passes while 1:00, 1:30, 1:00 does not.
        bool same = true;
        if (results.Count > 2)
        {
            TimeSpan one = (TimeSpan)results[0];
            TimeSpan two = (TimeSpan)results[1];
            TimeSpan difference = two - one;
            for (int i = 2; i < results.Count; i++)
            {
                one = (TimeSpan)results[i - 1];
                two = (TimeSpan)results[i];
                if (difference != (two - one))
                {
                    same = false;
                    break;
                }
            }
        }
        return same;
    }

    /// <summary>
    /// Method to compare the consistency of the values while comparing the values as Double.
    /// </summary>
    /// <param name="results"></param>
    /// <returns></returns>
    private bool HasUniformSteps(List<object> results)
    {
        // results hold boxed doubles from TryParseNumber, the ordinal parse or the quarter parse.
        // With two or fewer values any step passes; otherwise the first absolute step is the
        // reference, so 1, 3, 1 also passes with step 2.
        bool same = true;
        if (results.Count > 2)
        {
            double difference = System.Math.Abs((double)results[1] - (double)results[0]);
            same = CheckSteps(difference, results);
        }
        return same;
    }
    /// <summary>
    /// Checks that every step between the values matches the given difference.
    /// </summary>
    /// <param name="difference"></param>
    /// <param name="results"></param>
    /// <returns></returns>
    private bool CheckSteps(double difference, List<object> results)
    {
        // Compares each later absolute step with difference exactly; a mismatching pair still
        // passes when its sum equals difference. Example with difference 1: the pair 2, -1 has
        // step 3 but sum 1, so it passes.
        bool same = true;
        for (int i = 2; i < results.Count; i++)
        {
            double two = (double)results[i];
            double one = (double)results[i - 1];
            double secondDifference = System.Math.Abs(two - one);
            if (difference != secondDifference)
            {
                secondDifference = two + one;
                if ((results.Count > 2) && (secondDifference == difference))
                {
                    continue;
                }
                same = false;
                break;
            }
        }
        return same;
    }

    /// <summary>
    /// Constructs the dataseries collection.ie getting the index Row and index Column
    /// </summary>
    private void BuildGroups()
    {
        // -1 means the whole sheet along that axis: the start becomes 0 and the count the sheet's
        // full row or column count.
        if (fillRange.Row == -1)
        {
            fillRange.Row = 0;
        }
        if (fillRange.Column == -1)
        {
            fillRange.Column = 0;
        }
        if (fillRange.RowCount == -1)
        {
            fillRange.RowCount = sheetView.RowCount;
        }
        if (fillRange.ColumnCount == -1)
        {
            fillRange.ColumnCount = sheetView.ColumnCount;
        }
        // Every direction scans its lines from the lowest index upward; direction only decides
        // whether lines are rows or columns and sets isForward.
        switch (direction)
        {
            case FillDirection.Right:
                {
                    int rowIndex = fillRange.Row;
                    // interval is the exclusive end row and columnInterval the exclusive end
                    // column.
                    int interval = fillRange.Row + fillRange.RowCount;
                    int columnInterval = fillRange.Column + fillRange.ColumnCount;
                    for (int i = rowIndex; i < interval; i++)
                    {
                        IRowLayout series;
                        FillSeriesList enumerators = new FillSeriesList();
                        // Added before filling, so every row of the range gets exactly one list at
                        // its offset.
                        this.seriesGroups.Add(enumerators);
                        int j = fillRange.Column;
                        // Calls CreateSeries at least once per line and feeds its nextIndex back
                        // as the next run's start until the line end; null series are skipped.
                        do
                        {
                            series = CreateSeries(i, j, columnInterval, true, out j, direction == FillDirection.Right);
                            if (series != null)
                            {
                                enumerators.Add(series);
                            }
                        } while (j < columnInterval);
                    }
                }
                break;
            case FillDirection.Left:
                {
                    int rowIndex = fillRange.Row;
                    int interval = fillRange.Row + fillRange.RowCount;
                    int columnInterval = fillRange.Column + fillRange.ColumnCount;
                    for (int i = rowIndex; i < interval; i++)
                    {
                        IRowLayout series;
                        FillSeriesList enumerators = new FillSeriesList();
                        this.seriesGroups.Add(enumerators);
                        int j = fillRange.Column;
                        do
                        {
                            // Left builds the same rows as Right; only isForward differs, being
                            // false here.
                            series = CreateSeries(i, j, columnInterval, true, out j, direction == FillDirection.Right);
                            if (series != null)
                            {
                                enumerators.Add(series);
                            }
                        } while (j < columnInterval);
                    }
                    break;
                }
            case FillDirection.Down:
                {
                    int interval = fillRange.Row + fillRange.RowCount;
                    int column = fillRange.Column;
                    int columnInterval = fillRange.Column + fillRange.ColumnCount;
                    for (int i = column; i < columnInterval; i++)
                    {
                        IRowLayout series;
                        FillSeriesList enumerators = new FillSeriesList();
                        this.seriesGroups.Add(enumerators);
                        int j = fillRange.Row;
                        do
                        {
                            // Column fills pass the run's start as the row argument and the fixed
                            // column as the column argument, with fillInRow false.
                            series = CreateSeries(j, i, interval, false, out j, direction == FillDirection.Down);
                            if (series != null)
                            {
                                enumerators.Add(series);
                            }
                        } while (j < interval);
                    }
                    break;
                }
            case FillDirection.Up:
                {
                    int interval = fillRange.Row + fillRange.RowCount;
                    int column = fillRange.Column;
                    int columnInterval = fillRange.Column + fillRange.ColumnCount;
                    for (int i = column; i < columnInterval; i++)
                    {
                        IRowLayout series;
                        FillSeriesList enumerators = new FillSeriesList();
                        this.seriesGroups.Add(enumerators);
                        int j = fillRange.Row;
                        do
                        {
                            // Up builds the same columns as Down; only isForward differs, being
                            // false here.
                            series = CreateSeries(j, i, interval, false, out j, direction == FillDirection.Down);
                            if (series != null)
                            {
                                enumerators.Add(series);
                            }
                        } while (j < interval);
                    }
                    break;
                }
        }
    }
}
