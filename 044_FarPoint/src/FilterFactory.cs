/// <summary>
/// Creates the character filter for a filter string.
/// </summary>
internal class FilterFactory : FilterFactoryBase
{
    protected override CustomCharacterFilter CreateFilter(string format)
    {
        // The cast reaches the string setter on TextFilter, because CustomCharacterFilter hides
        // Matching with a list of literal characters.
        BasicTextFilter filter = new BasicTextFilter();
        ((TextFilter)filter).Matching = format;
        return filter;
    }
}
