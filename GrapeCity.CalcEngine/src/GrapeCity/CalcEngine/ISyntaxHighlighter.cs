namespace GrapeCity.CalcEngine
{
    /// <summary>Receives the tokens of a formula being highlighted.</summary>
    public interface ISyntaxHighlighter
    {
        /// <summary>Called for each token of a formula; may change how the entry is shown.</summary>
        void Visit(SyntaxHighlight highlight, ref SyntaxHighlightEntry entry);
    }
}
