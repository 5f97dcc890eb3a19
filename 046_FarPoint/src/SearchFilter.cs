using System;

/// <summary>
/// One piece of a wildcard pattern of the filters (Excel's: * any run of characters, ? any one
/// character, ~ makes the next character plain): plain text, or a wildcard.
/// </summary>
internal sealed class SearchFilter
{
    /// <summary>The kinds of piece.</summary>
    internal enum PieceKind
    {
        /// <summary>Plain text, matched as it is (case ignored).</summary>
        Text,
        /// <summary>* : any run of characters, also none.</summary>
        AnyRun,
        /// <summary>? : any one character.</summary>
        AnyChar,
    }

    internal SearchFilter(PieceKind kind, string text)
    {
        Kind = kind;
        Text = text ?? string.Empty;
    }

    /// <summary>Gets the kind of the piece.</summary>
    internal PieceKind Kind { get; private set; }

    /// <summary>Gets the plain text of a text piece (empty for a wildcard).</summary>
    internal string Text { get; private set; }
}
