/*
 * Collects small helpers for spreadsheet data. GetCorrectFormula strips the "_xlnm." prefix from
 * fourteen built-in defined names, and GetBuiltInDefinedNameCode maps those same bare names to
 * codes 0 to 13 in the same order, so the first method's output can be passed to the second.
 * DetectFontFamily turns a compact font name into a spaced one and keeps it only if
 * FontNameValidator reports it installed. GenerateXLSPassword folds a password into a two-byte
 * hash. TriCoord holds a sheet, row and column; TriCoordCellData adds cell contents, and both
 * TriCoordCellData.CompareTo and TriCoordCompare order positions by sheet, then row, then column.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Drawing;
using System.ComponentModel;
using System.Globalization;

namespace FarPoint.Excel
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ExcelHelper
    {
        /// <summary>
        /// Passes both arguments straight to ColorPalette.GetNearestColorIndex and returns its
        /// result unchanged.
        /// </summary>
        public static int IndexFromColor(Color color, int value)
        {
            return ColorPalette.GetNearestColorIndex(color, value);
        }

        /// <summary>
        /// Returns the input untouched when it is null or empty, or when it has no lowercase
        /// literal "_xlnm.". That check is case-sensitive, so a formula containing only "_XLNM." is
        /// left as it is. Otherwise each prefixed name is matched without regard to case and
        /// replaced by its canonical bare form, so "=SUM(_xlnm.print_area)" becomes
        /// "=SUM(Print_Area)".
        /// </summary>
        public string GetCorrectFormula(string formula)
        {
            string c = formula ;
            if ( ! string.IsNullOrEmpty ( formula ) && formula.Contains ( @"_xlnm." ))
            {
                c = Regex.Replace(c, "_xlnm.Consolidate_Area", "Consolidate_Area", RegexOptions.IgnoreCase);
                c = Regex.Replace(c, "_xlnm.Auto_Open", "Auto_Open", RegexOptions.IgnoreCase);
                c = Regex.Replace(c, "_xlnm.Auto_Close", "Auto_Close", RegexOptions.IgnoreCase);
                c = Regex.Replace(c, "_xlnm.Extract", "Extract", RegexOptions.IgnoreCase);
                c = Regex.Replace(c, "_xlnm.Database", "Database", RegexOptions.IgnoreCase);
                c = Regex.Replace(c, "_xlnm.Criteria", "Criteria", RegexOptions.IgnoreCase);
                c = Regex.Replace(c, "_xlnm.Print_Area", "Print_Area", RegexOptions.IgnoreCase);
                c = Regex.Replace(c, "_xlnm.Print_Titles", "Print_Titles", RegexOptions.IgnoreCase);
                c = Regex.Replace(c, "_xlnm.Recorder", "Recorder", RegexOptions.IgnoreCase);
                c = Regex.Replace(c, "_xlnm.Data_Form", "Data_Form", RegexOptions.IgnoreCase);
                c = Regex.Replace(c, "_xlnm.Auto_Activate", "Auto_Activate", RegexOptions.IgnoreCase);
                c = Regex.Replace(c, "_xlnm.Auto_Deactivate", "Auto_Deactivate", RegexOptions.IgnoreCase);
                c = Regex.Replace(c, "_xlnm.Sheet_Title", "Sheet_Title", RegexOptions.IgnoreCase);
                // _FilterDatabase keeps its own leading underscore after the prefix is removed.
                c = Regex.Replace(c, "_xlnm._FilterDatabase", "_FilterDatabase", RegexOptions.IgnoreCase);
            }

            return c;
        }

        /// <summary>
        /// Built lazily on the first lookup and kept per instance; the keys are exactly the bare
        /// names that GetCorrectFormula produces.
        /// </summary>
        private SortedList<string, int> _builtinDefinedNameMap;

        /// <summary>
        /// Returns the code for a bare built-in name, or -1 when the name is not in the table. The
        /// lookup is case-sensitive, so "print_area" gives -1 while "Print_Area" gives 6. A null
        /// name makes TryGetValue throw ArgumentNullException.
        /// </summary>
        public int GetBuiltInDefinedNameCode(string name)
        {
            if (_builtinDefinedNameMap == null)
            {
                _builtinDefinedNameMap = new SortedList<string, int>();
                _builtinDefinedNameMap.Add("Consolidate_Area", 0);
                _builtinDefinedNameMap.Add("Auto_Open", 1);
                _builtinDefinedNameMap.Add("Auto_Close", 2);
                _builtinDefinedNameMap.Add("Extract", 3);
                _builtinDefinedNameMap.Add("Database", 4);
                _builtinDefinedNameMap.Add("Criteria", 5);
                _builtinDefinedNameMap.Add("Print_Area", 6);
                _builtinDefinedNameMap.Add("Print_Titles", 7);
                _builtinDefinedNameMap.Add("Recorder", 8);
                _builtinDefinedNameMap.Add("Data_Form", 9);
                _builtinDefinedNameMap.Add("Auto_Activate", 10);
                _builtinDefinedNameMap.Add("Auto_Deactivate", 11);
                _builtinDefinedNameMap.Add("Sheet_Title", 12);
                _builtinDefinedNameMap.Add("_FilterDatabase", 13);
            }
            int index = -1;
            if (_builtinDefinedNameMap.TryGetValue(name, out index))
            {
                return index;
            }
            return -1;
        }

        /// <summary>
        /// Whitespace removed from both ends before IsTruthyValue compares its input.
        /// </summary>
        private static readonly char[] _excelTrimChars = new char[] { ' ', '\t', '\n', '\r' };


        /// <summary>
        /// Excel 文件的 <see cref="NumberFormatInfo"/> 定义
        /// 不变区域
        /// </summary>
        public static readonly NumberFormatInfo InvariantNumberFormatInfo = NumberFormatInfo.InvariantInfo;

        /// <summary>
        /// True only for "1" or lowercase "true" after trimming, so " 1\r\n" is true while "TRUE"
        /// and "yes" are false.
        /// </summary>
        internal static bool IsTruthyValue(string data)
        {
            data = data.Trim(_excelTrimChars);
            return data == MutableStrings.ONE || data == "true";
        }

        /// <summary>
        /// Returns null for null or empty input and for names that GDI+ does not find; otherwise
        /// returns the respaced name.
        /// </summary>
        public static string DetectFontFamily(string fontname)
        {

            if (string.IsNullOrEmpty(fontname))
            {
                return null;
            }

            int xllen = fontname.Length;
            var sb = new System.Text.StringBuilder(xllen);

            char b;                  

            // Each uppercase letter gets a space before it, and every '+' is dropped without
            // adding a space. So "TimesNewRoman" becomes " Times New Roman" and "Arial+Bold"
            // becomes " Arial Bold". Runs of capitals are split too, so "ABC" gives " A B C".
            for (int x = 0; x < xllen; x ++)                
            {                    
                b = fontname[x];                    
                if (char.IsUpper(b))                    
                {                        
                    sb.Append(" ");                    
                }                    
                if (b != '+')                    
                {                        
                    sb.Append(b);                    
                }                
            }                

            // Trim removes the space that was added before a leading capital.
            fontname = sb.ToString().Trim();
            if (FontNameValidator.IsFontInstalled(fontname))
            {
                return fontname;
            }
            else
            {
                return null;
            }

        }

        /// <summary>
        /// Returns null for a null password or one longer than 255 characters; otherwise returns
        /// two bytes taken from a 15-bit rolling hash.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static byte[] GenerateXLSPassword(string password)
        {
            if (password == null || (password != null && password.Length > 255))
                return null;

            int passwordHash = 0x0000;

            byte[] pwdBts = System.Text.Encoding.UTF8.GetBytes(password);

            // The hashed buffer is a length byte followed by the UTF-8 bytes. The loop below walks
            // it from the last byte back to the length byte.
            byte[] bts = new byte[pwdBts.Length + 1];
            bts[0] = (byte)pwdBts.Length;
            Array.Copy(pwdBts, 0, bts, 1, pwdBts.Length);

            // Each step rotates the 15-bit hash left by one, moving bit 14 into bit 0, then XORs
            // in the byte. For "a", the bytes {1, 0x61} give 0x61 and then 0xC3.
            for (int i = bts.Length - 1; i > -1; i--)
            {
                byte b = bts[i];
                int a1 = ((passwordHash & 0x4000) != 0 ? 1 : 0);
                int a2 = (passwordHash << 1) & 0x7fff;
                int a3 = a1 | a2;
                passwordHash = a3 ^ b;
            }

            // In the "a" example, this XOR turns 0xC3 into 0xCE88.
            passwordHash = passwordHash ^ 0xce4b;

            // The two low bytes are stored high byte first; on a little-endian machine 0xCE88
            // comes back as {0xCE, 0x88}.
            byte[] rtn = new byte[2];
            byte[] pTmp = BitConverter.GetBytes(passwordHash);
            rtn[0] = pTmp[1];
            rtn[1] = pTmp[0];

            return rtn;
        }
    }

    /// <summary>
    /// Fixed text values shared by the library; IsTruthyValue compares its input against ONE.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static class MutableStrings
    {
        /// <summary>
        /// 1
        /// </summary>
        public static readonly string ONE = "1";

        /// <summary>
        /// 0
        /// </summary>
        public static readonly string ZERO = "0";

        /// <summary>
        /// #NULL!
        /// </summary>
        public static readonly string CALCERROR_NULL = "#NULL!";

        /// <summary>
        /// #DIV/0!
        /// </summary>
        public static readonly string CALCERROR_DIV0 = "#DIV/0!";

        /// <summary>
        /// #NAME?
        /// </summary>
        public static readonly string CALCERROR_NAME = "#NAME?";

        /// <summary>
        /// #N/A
        /// </summary>
        public static readonly string CALCERROR_NA = "#N/A";

        /// <summary>
        /// #NUM!
        /// </summary>
        public static readonly string CALCERROR_NUM = "#NUM!";

        /// <summary>
        /// #REF!
        /// </summary>
        public static readonly string CALCERROR_REF = "#REF!";

        /// <summary>
        /// #VALUE!
        /// </summary>
        public static readonly string CALCERROR_VALUE = "#VALUE!";

    }

    /// <summary>
    /// A TriCoord that also carries a cell's style index, value and formula, and can be sorted by
    /// position.
    /// </summary>
    [BrowsableAttribute(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class TriCoordCellData:TriCoord,IComparable<TriCoordCellData>,IComparable
    {
        public TriCoordCellData() { }

        /// <summary>
        /// Sets the inherited properties directly instead of calling the base constructor that
        /// takes arguments.
        /// </summary>
        public TriCoordCellData(int sheet, int row, int col)
        {
            this.Sheet = sheet;
            this.Col = col;
            this.Row = row;
        }

        public short StyleIndex;
        public object Value;
        public object Formula;


        #region IComparable<TriCoordCellData> メンバ

        /// <summary>
        /// Orders by sheet, then row, then column using subtraction, so only the sign of the result
        /// is meaningful. A null other throws NullReferenceException.
        /// </summary>
        public int CompareTo(TriCoordCellData other)
        {
            int rtn = this.Sheet - other.Sheet;
            if (rtn == 0)
            {
                rtn = this.Row - other.Row;
                if (rtn == 0)
                {
                    rtn = this.Col - other.Col;
                }
            }
            return rtn;

        }

        #endregion

        #region IComparable メンバ

        /// <summary>
        /// The cast throws InvalidCastException for any object that is not a TriCoordCellData.
        /// </summary>
        int IComparable.CompareTo(object obj)
        {
            return this.CompareTo((TriCoordCellData)obj);
        }

        #endregion
    }

    /// <summary>
    /// Mutable position triple with no range checks. Changing a coordinate of an instance already
    /// stored in a sorted collection leaves that collection out of order.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class TriCoord
    {
        private int _sheet;
        private int _col;
        private int _row;

        public TriCoord()
        {
        }

        public TriCoord(int sheet, int row, int col)
        {
            this._sheet = sheet;
            this._col = col;
            this._row = row;
        }

        public int Sheet
        {
            get
            {
                return this._sheet;
            }
            set
            {
                this._sheet = value;
            }
        }

        public int Row
        {
            get
            {
                return this._row;
            }
            set
            {
                this._row = value;
            }
        }

        public int Col
        {
            get
            {
                return this._col;
            }
            set
            {
                this._col = value;
            }
        }
    }

    /// <summary>
    /// Non-generic comparer for TriCoord and its subclasses, usable with ArrayList.Sort and similar
    /// APIs.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class TriCoordCompare : IComparer
    {
        /// <summary>
        /// A null or non-TriCoord argument throws ArgumentException naming the bad parameter, with
        /// a message taken from the resource manager.
        /// </summary>
        public int Compare(object x, object y)
        {
            if (!(x is TriCoord))
            {
                throw new ArgumentException(PriraLioResource.resourceManager.GetString("PriraLio.TriCoordParameterRequired"), "x");
            }
            if (!(y is TriCoord))
            {
                throw new ArgumentException(PriraLioResource.resourceManager.GetString("PriraLio.TriCoordParameterRequired"), "y");
            }
            return Compare((TriCoord)x, (TriCoord)y);
        }

        /// <summary>
        /// Uses the same sheet, row, column order as TriCoordCellData.CompareTo but returns only
        /// -1, 0 or 1. Null arguments throw NullReferenceException.
        /// </summary>
        public static int Compare(TriCoord xTC, TriCoord yTC)
        {
            if (xTC.Sheet < yTC.Sheet)
            {
                return -1;
            }
            if (xTC.Sheet > yTC.Sheet)
            {
                return 1;
            }
            if (xTC.Row < yTC.Row)
            {
                return -1;
            }
            if (xTC.Row > yTC.Row)
            {
                return 1;
            }
            if (xTC.Col < yTC.Col)
            {
                return -1;
            }
            if (xTC.Col > yTC.Col)
            {
                return 1;
            }
            return 0;
        }

    }
}
