namespace GrapeCity.Core
{
    /// <summary>The custom document properties of a workbook.</summary>
    public interface IDocumentProperties
    {
        int Count { get; }

        DocumentProperty this[int index] { get; }

        DocumentProperty this[string name] { get; }

        DocumentProperty Add(string name, DocumentPropertyType type, object value);

        void Remove(string name);
    }
}
