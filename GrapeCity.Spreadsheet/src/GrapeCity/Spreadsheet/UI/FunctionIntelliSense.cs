using System.Collections.Generic;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Localization;

namespace GrapeCity.Spreadsheet.UI
{
    /// <summary>
    /// The tip of a function being typed: its signature as rich text ("SUM(number1, [number2], ...)"), the argument the
    /// caret is in shown bold, and where each argument's text lies (to find the argument under the mouse).
    /// </summary>
    public sealed class FunctionIntelliSense
    {
        private readonly List<KeyValuePair<int, int>> spans = new List<KeyValuePair<int, int>>();

        internal FunctionIntelliSense(Workbook workbook, Function function, int overload, int argument, Font font, bool showOptionalBrackets, string ellipsis)
        {
            Function = function;
            Overload = overload;
            SelectedIndex = argument;
            Text = new RichText();
            if (function == null) return;
            var language = workbook?.WorkbookSet?.LanguagePackage ?? LanguagePackage.English;
            Text.Append(language.GetName(function) + "(", font);
            int count = LanguagePackage.GetArgumentCount(function, overload, argument, out bool repeating);
            if (count < 0) count = 0;
            int listed = FunctionSignatures.Find(function.Name)?.Arguments.Count ?? 0;
            if (repeating && count < listed) count = listed;
            for (int i = 0; i < count; i++)
            {
                if (i > 0) Text.Append(", ", font);
                string name = language.GetArgumentName(function, i, 0, overload);
                if (showOptionalBrackets && language.IsOptionalArgument(function, i)) name = "[" + name + "]";
                var bold = font;
                if (i == argument) bold.Bold = true;
                spans.Add(new KeyValuePair<int, int>(Text.Length, name.Length));
                Text.Append(name, i == argument ? bold : font);
            }
            if (repeating && !string.IsNullOrEmpty(ellipsis)) Text.Append((count > 0 ? ", " : string.Empty) + ellipsis, font);
            Text.Append(")", font);
        }

        public Function Function { get; }

        public int Overload { get; }

        /// <summary>The argument shown bold (the one the caret is in), -1 for none.</summary>
        public int SelectedIndex { get; set; }

        public RichText Text { get; }

        /// <summary>The argument whose text holds character <paramref name="charIndex"/> of line <paramref name="lineIndex"/> (the form), or -1.</summary>
        public int HitTest(int lineIndex, int charIndex, out int start, out int length)
        {
            if (lineIndex == 0 || lineIndex == Overload)
                for (int i = 0; i < spans.Count; i++)
                    if (charIndex >= spans[i].Key && charIndex < spans[i].Key + spans[i].Value)
                    {
                        start = spans[i].Key;
                        length = spans[i].Value;
                        return i;
                    }
            start = length = -1;
            return -1;
        }
    }
}
