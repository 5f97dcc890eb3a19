using GrapeCity.CalcEngine.BuiltInFunctions;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// One piece of a formula the editor marks: a reference (with its colour and sheets), a name, a function (with its
    /// arguments as child entries), a structured reference or a parenthesis. <see cref="CharLength"/> counts the
    /// whitespace after the piece (<see cref="SuffixWhitespace"/>) too.
    /// </summary>
    public struct SyntaxHighlightEntry
    {
        private SyntaxHighlightEntry[] children;

        public int CharIndex { get; set; }

        public int CharLength { get; set; }

        public int ArgbColor { get; set; }

        public bool IsColorized { get; set; }

        public bool IsReference { get; set; }

        public bool IsDefinedName { get; set; }

        public bool IsParenthesis { get; set; }

        public Function Function { get; set; }

        public RangeReference Reference { get; set; }

        /// <summary>The whitespace characters just before the piece.</summary>
        public int PrefixWhitespace { get; set; }

        /// <summary>The whitespace characters just after the piece (counted in <see cref="CharLength"/>).</summary>
        public int SuffixWhitespace { get; set; }

        /// <summary>The sheet a reference names (the first of a 3-D reference), or null for the formula's own sheet.</summary>
        public IReferenceSource FirstSource { get; set; }

        /// <summary>The last sheet of a 3-D reference (the first sheet otherwise), or null.</summary>
        public IReferenceSource LastSource { get; set; }

        /// <summary>True for a name the formula's sheet or workbook defines.</summary>
        public bool IsEvaluatedName { get; set; }

        /// <summary>True for a reference followed by '#' (the spill range of its cell).</summary>
        public bool IsSpilledCell { get; set; }

        /// <summary>True for a table reference (Table1[Column]).</summary>
        public bool IsStructureReference { get; set; }

        /// <summary>True for the column part of a table reference; <see cref="FieldName"/> names the column.</summary>
        public bool IsFieldName { get; set; }

        public string FieldName { get; set; }

        /// <summary>How the column of a table reference is bracketed.</summary>
        public EncodeType EncodeType { get; set; }

        /// <summary>True for a function whose closing parenthesis is missing, or a text without its closing quote.</summary>
        public bool IsUncompleted { get; set; }

        /// <summary>True for a parameter name of LAMBDA or a variable of LET.</summary>
        public bool IsParameter { get; set; }

        /// <summary>The index of the opening parenthesis of a function, -1 for other pieces.</summary>
        internal int OpenIndex { get; set; }

        /// <summary>The index of the closing parenthesis of a function (the formula's length when it is missing).</summary>
        internal int CloseIndex { get; set; }

        /// <summary>The arguments of a function, as entries spanning each argument's text (up to its separator).</summary>
        public int Count => children?.Length ?? 0;

        public SyntaxHighlightEntry this[int index] => children[index];

        internal void SetChildren(SyntaxHighlightEntry[] arguments) => children = arguments;
    }
}
