namespace GrapeCity.CalcEngine
{
    /// <summary>How an argument of a function is shown and checked while it is typed (in the function arguments dialog).</summary>
    public enum ArgumentType
    {
        /// <summary>A value, name or formula: the argument is evaluated alone.</summary>
        IdentifierOrFormula = 0,
        /// <summary>No such argument: the text is checked and shown as an error when it is one.</summary>
        Error = 1,
        /// <summary>An argument that means something only in its function: the whole function is evaluated.</summary>
        Formula = 2,
        /// <summary>A reference: the argument shows as the cells it names.</summary>
        Reference = 3,
    }
}
