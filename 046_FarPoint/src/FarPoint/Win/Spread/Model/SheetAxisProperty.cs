using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Design;
using System.ComponentModel.Design;
using System.Security;
using System.Security.Cryptography;
using System.Security.Permissions;
using System.Resources;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Identifies a row or column property
    /// </summary>
    public class SheetAxisProperty
    {
        /// <summary>
        /// Property name, returned by ToString.
        /// </summary>
        private string _text;

        /// <summary>
        /// A constructor for the property object
        /// </summary>
        protected SheetAxisProperty(string text)
        {
            _text = text;
        }

        /// <summary>
        /// converts the object to string
        /// </summary>
        /// <returns>a string representation of the object</returns>
        public override string ToString()
        {
            return _text;
        }

        /// <summary>
        /// Size property
        /// </summary>
        public static readonly SheetAxisProperty Size = new SheetAxisProperty("Size");

        /// <summary>
        /// Visible property
        /// </summary>
        public static readonly SheetAxisProperty Visible = new SheetAxisProperty("Visible");

        /// <summary>
        /// Resizable property
        /// </summary>
        public static readonly SheetAxisProperty Resizable = new SheetAxisProperty("Resizable");
        public static readonly SheetAxisProperty PageBreak = new SheetAxisProperty("PageBreak");
        public static readonly SheetAxisProperty MergePolicy = new SheetAxisProperty("MergePolicy");
        public static readonly SheetAxisProperty Tag = new SheetAxisProperty("Tag");
        public static readonly SheetAxisProperty SortIndicator = new SheetAxisProperty("SortIndicator");
        /// <summary>
        /// Any matches an item that has any property set; NextNonEmptyIndex uses it to query a
        /// parent.
        /// </summary>
        public static readonly SheetAxisProperty Any = new SheetAxisProperty("Any");
        public static readonly SheetAxisProperty AutoFilterIndex = new SheetAxisProperty("AutoFilterIndex");
        public static readonly SheetAxisProperty AutoSortIndex = new SheetAxisProperty("AutoSortIndex");
    }
}
