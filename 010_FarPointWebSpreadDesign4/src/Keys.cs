namespace FarPoint.Web.Spread.Design4
{
    /// <summary>
    /// Summarized all the key can be used by designer.
    /// </summary>
    internal static class Keys
    {
        /// <summary>
        /// The tag to recognize the key is pointed to the page factory.
        /// </summary>
        public const string PageFactory = "PageFactory";
        /// <summary>
        /// The page tag.
        /// </summary>
        public const string Page = "Page";
        public const string Document = "Document";
        public const string ClientSpread = "ClientSpread";
        public const string Spread = "Spread";
        public const string ExternalSpread = "ExternalSpread";
        public const string SpreadDesigner = "SpreadDesigner";
        /// <summary>
        /// The value "DesignerSettings" differs from the member name. Every key here must keep a
        /// distinct string, or two entries would share one slot.
        /// </summary>
        public const string Settings = "DesignerSettings";
        public const string Dirty = "Dirty";
        public const string NoSheet = "NoSheet";
        public const string CurrentFileName = "CurrentFileName";
        public const string SavedFileName = "SavedFileName";
        public const string ClientSelection = "ClientSelection";
        public const string ClientActiveCell = "ClientActiveCell";
        /// <summary>
        /// The stored key is "ResetDirty", not the constant's name. Lookups match the string value,
        /// so the constant can be renamed, but changing the value breaks code that uses the
        /// literal.
        /// </summary>
        public const string ResetDirtyOnNextUpdate = "ResetDirty";
        public const string Error = "Error";
        public const string SpreadWidth = "SpreadWidth";
        public const string SpreadHeight = "SpreadHeight";
    }
}
