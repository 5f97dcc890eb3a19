using System;
using System.Text.RegularExpressions;

namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>
    /// Makes the text typed into a cell a hyperlink when it reads as one (a web or mail address, a file path); undone by
    /// putting back the cell's hyperlink as it was.
    /// </summary>
    public class CreateHyperlinkCommand : Command
    {
        // Web and ftp addresses, www. names, mail addresses, and paths of drives or network shares.
        private static readonly Regex LinkPattern = new Regex(
            @"^(((https?|ftp|file)://|www\.)\S+|mailto:\S+|[^\s@]+@[^\s@]+\.[^\s@]+|\\\\[^\s\\]+\\\S*|[A-Za-z]:\\\S*)$",
            RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

        private readonly int row, column;
        private readonly string text;
        private Hyperlink previous;

        public CreateHyperlinkCommand(Worksheet worksheet, int row, int column, string text) : base(worksheet)
        {
            this.row = row;
            this.column = column;
            this.text = text;
        }

        /// <summary>True when <paramref name="value"/> (text) reads as a hyperlink address.</summary>
        public static bool CanCreateHyperlink(object value)
        {
            var s = (value as string)?.Trim();
            return !string.IsNullOrEmpty(s) && LinkPattern.IsMatch(s);
        }

        protected override CommandResult BeforeExecute(bool preCheck)
            => Worksheet != null && CanCreateHyperlink(text) ? CommandResult.Succeed : CommandResult.Failed;

        public override void SaveUndoState() => previous = Worksheet.GetHyperlink(row, column);

        protected override void ExecuteCore(ref CommandResult result, bool preCheck)
        {
            var s = text.Trim();
            string address = s.StartsWith("www.", StringComparison.OrdinalIgnoreCase) ? "http://" + s
                : s.IndexOf('@') > 0 && s.IndexOf(':') < 0 && !s.StartsWith("\\\\", StringComparison.Ordinal) ? "mailto:" + s
                : s;
            Worksheet.SetHyperlink(row, column, new Hyperlink(HyperlinkType.Range) { Address = address, TextToDisplay = s });
            result.Worksheet = Worksheet;
        }

        public override CommandResult Undo(bool notify = true)
        {
            Worksheet.SetHyperlink(row, column, previous);
            var result = CommandResult.Succeed;
            result.Worksheet = Worksheet;
            return result;
        }
    }
}
