/*
 * Defines a fixed set of named axis-property values as static instances of one class, each holding
 * the text that ToString returns; Equals is not overridden, so values compare by reference.
 */
namespace FarPoint.Web.Spread.Model
{
    public class SheetAxisProperty
    {
        string text;

        /// <summary>
        /// Protected, so new values can come only from this class or a subclass.
        /// </summary>
        protected SheetAxisProperty(string text)
        {
            this.text = text;
        }
        public override string ToString()
        {
            return text;
        }

        public static readonly SheetAxisProperty Size = new SheetAxisProperty("Size");
        public static readonly SheetAxisProperty Visible = new SheetAxisProperty("Visible");
        public static readonly SheetAxisProperty Resizable = new SheetAxisProperty("Resizable");
        public static readonly SheetAxisProperty MergePolicy = new SheetAxisProperty("MergePolicy");
        public static readonly SheetAxisProperty Tag = new SheetAxisProperty("Tag");
        public static readonly SheetAxisProperty SortIndicator = new SheetAxisProperty("SortIndicator");
        public static readonly SheetAxisProperty Any = new SheetAxisProperty("Any");
    }
}
