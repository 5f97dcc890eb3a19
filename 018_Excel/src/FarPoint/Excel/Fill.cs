/*
 * Holds the settings of one cell fill: a foreground color, a background color, a pattern string
 * and a SpreadsheetML pattern type. Each is a plain get/set property with no checks or conversion.
 * Setting Pattern does not change PatternType, and setting PatternType does not change Pattern, so
 * a caller that reads both must set both.
 */
using System.Xml.Serialization;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

namespace FarPoint.Excel 
{
	/// <summary>
	/// Summary description for Fill.
	/// </summary>
    internal class Fill
    {
        #region Attributes
        private Color foreColor;
        private Color backColor;
        private string pattern;
        /// <summary>
        /// Has no access modifier, so C# makes it private; it is reached only through PatternType.
        /// </summary>
        FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_PatternType patternType;
        #endregion

        #region Properties

        public System.Drawing.Color ForeColor
        {
            get{return this.foreColor;}
            set{this.foreColor = value;}
        }		

        public System.Drawing.Color BackColor
        {
            get{return this.backColor;}
            set{this.backColor = value;}
        }		

        public string Pattern
        {
            get{return this.pattern;}
            set{this.pattern = value;}
        }		

        public FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_PatternType PatternType
        {
            get{return this.patternType;}
            set{this.patternType = value;}
        }
        #endregion
    }
}
