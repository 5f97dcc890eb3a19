/*
 * Holds the chosen format style text from AllCellsRuleEditor for FormatStyleChanged handlers; it
 * is set once and read-only.
 */
using System;

namespace FarPoint.Win.Spread
{
    internal class FormatStyleEventArgs : EventArgs
    {
        private string formatStyle;
        public FormatStyleEventArgs(string a)
        {
            this.formatStyle = a;
        }
        public string FormatStyle
        {
            get
            {
                return this.formatStyle;
            }
        }
    }
}
