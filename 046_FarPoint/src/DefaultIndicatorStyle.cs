/// <summary>
/// The highlight the view falls back to when the skin gives none for formula references and chart
/// data ranges: the standard highlight outline with grips at every corner.
/// </summary>
internal class DefaultIndicatorStyle : HighlightFocusIndicatorRenderer
{
    public DefaultIndicatorStyle() : base(Style2.All)
    {
    }
}
