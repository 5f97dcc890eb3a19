using System;

namespace GrapeCity.Spreadsheet
{
    /// <summary>The text a formatter made of a value, with how it shows: its kind, colour and repeated character.</summary>
    [Serializable]
    public struct FormatResult
    {
        private readonly bool failed;

        private FormatResult(string text, RichText richText, DisplayValueStyle style, FormatColorEnum color, int repeatIndex, bool failed)
        {
            Text = text;
            RichText = richText;
            DisplayStyle = style;
            ColorCode = color;
            RepeatIndex = repeatIndex;
            this.failed = failed;
        }

        /// <summary>The result of a value the format can't show.</summary>
        public static readonly FormatResult Failed = new FormatResult(null, null, DisplayValueStyle.Default, FormatColorEnum.None, -1, true);

        public static FormatResult Create(string text) => Create(text, DisplayValueStyle.Default, FormatColorEnum.None);

        public static FormatResult Create(string text, DisplayValueStyle style, FormatColorEnum color) => new FormatResult(text ?? string.Empty, null, style, color, -1, false);

        public static FormatResult Create(string text, DisplayValueStyle style, FormatColorEnum color, int repeatIndex) => new FormatResult(text ?? string.Empty, null, style, color, repeatIndex, false);

        public static FormatResult Create(RichText text) => new FormatResult(text?.Text ?? string.Empty, text, DisplayValueStyle.Default, FormatColorEnum.None, -1, false);

        public static FormatResult Create(object value) => value is RichText rt ? Create(rt) : Create(Convert.ToString(value, System.Globalization.CultureInfo.CurrentCulture));

        public bool Success => !failed;

        public string Text { get; }

        public RichText RichText { get; }

        /// <summary>The text without the repeat marker of a "*x" fill character.</summary>
        public string UnformattedText => RepeatIndex >= 0 && Text != null && RepeatIndex < Text.Length ? Text.Remove(RepeatIndex, 1) : Text;

        public DisplayValueStyle DisplayStyle { get; }

        public FormatColorEnum ColorCode { get; }

        /// <summary>The colour the format names, or empty.</summary>
        public Color Color => Color.FromFormatColorEnum(ColorCode);

        /// <summary>The index in <see cref="Text"/> of the character to repeat across the cell, or -1.</summary>
        public int RepeatIndex { get; }

        public bool IsEmptyText() => string.IsNullOrEmpty(Text);

        public override string ToString() => Text ?? string.Empty;
    }
}
