using System.Globalization;

namespace GrapeCity.Spreadsheet.Localization
{
    /// <summary>
    /// Gives the texts of the messages the model shows by key. A host sets its own (<see cref="WorkbookSet.Localizer"/>)
    /// to show them in its language; a key it doesn't know comes back as the key itself.
    /// </summary>
    public abstract class Localizer
    {
        /// <summary>The texts of one group of messages.</summary>
        public sealed class Category
        {
            private readonly string prefix;

            internal Category(string prefix) { this.prefix = prefix; }

            /// <summary>The text of a key, formatted with <paramref name="args"/> when given.</summary>
            public string GetLocalizedText(string key, params object[] args)
            {
                string text = Current?.GetLocalizedText(prefix + key) ?? Current?.GetLocalizedText(key);
                if (string.IsNullOrEmpty(text)) text = key;
                return args == null || args.Length == 0 ? text : string.Format(CultureInfo.CurrentCulture, text, args);
            }
        }

        /// <summary>The messages of errors (a locked cell, a bad formula...).</summary>
        public static readonly Category Exceptions = new Category("Exceptions.");

        /// <summary>The texts of the UI (dialog and menu texts).</summary>
        public static readonly Category ResourceStrings = new Category("ResourceStrings.");

        /// <summary>The descriptions of the worksheet functions.</summary>
        public static readonly Category FunctionDescriptions = new Category("FunctionDescriptions.");

        /// <summary>The localizer in use, or null.</summary>
        public static Localizer Current { get; set; }

        /// <summary>The text of a key, or null when unknown.</summary>
        protected abstract string GetLocalizedText(string key);
    }
}
