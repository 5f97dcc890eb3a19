/// <summary>
/// A laid-out chart element (point box, label box, node) that the renderers use as a dictionary key
/// to find the index of the data point it was built for.
/// </summary>
internal interface ElementKey
{
}
