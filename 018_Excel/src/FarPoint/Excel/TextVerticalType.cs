namespace FarPoint.Excel
{
    /// <summary>The direction of the text of a chart element (the DrawingML vertical text kinds).</summary>
    public enum TextVerticalType
    {
        horz,
        vert,
        vert270,
        wordArtVert,
        eaVert,
        mongolianVert,
        wordArtVertRtl,
    }
}
