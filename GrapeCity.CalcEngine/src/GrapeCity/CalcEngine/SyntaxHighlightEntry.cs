namespace GrapeCity.CalcEngine
{
    /// <summary>One token of a highlighted formula: where it is, what it is (a reference, a function, a name...), and the colour it shows in.</summary>
    public struct SyntaxHighlightEntry
    {
        public int CharIndex { get; set; }

        public int CharLength { get; set; }

        /// <summary>The colour of a reference token (references are coloured in turn), or 0.</summary>
        public int ArgbColor { get; set; }

        public bool IsColorized { get; set; }

        public bool IsReference { get; set; }

        public bool IsDefinedName { get; set; }

        public bool IsParenthesis { get; set; }

        /// <summary>The function a function-name token names, or null.</summary>
        public Function Function { get; set; }

        /// <summary>The reference a reference token stands for (absolute), or null.</summary>
        public RangeReference Reference { get; set; }
    }
}
