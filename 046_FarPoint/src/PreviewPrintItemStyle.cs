/// <summary>
/// How an item of the print preview dialog's option lists is drawn.
/// </summary>
internal enum PreviewPrintItemStyle
{
    /// <summary>Image, title and a description line under the title.</summary>
    Normal,
    /// <summary>Image and title only (the orientation items).</summary>
    ImageOnly,
    /// <summary>Image, title and a table of labelled values (the margin items).</summary>
    ShowValues,
    /// <summary>A title-only entry that opens a further dialog (custom margins, more paper sizes).</summary>
    CustomizeArea,
}
