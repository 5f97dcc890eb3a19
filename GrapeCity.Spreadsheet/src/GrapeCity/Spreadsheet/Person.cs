/*
 * Pairs an author's fixed name with an Id that starts as a fresh upper-case braced GUID.
 */
namespace GrapeCity.Spreadsheet
{
    /// <summary>The author of a threaded comment.</summary>
    public sealed class Person
    {
        public Person(string name)
        {
        Name = name;
        Id = System.Guid.NewGuid().ToString("B").ToUpperInvariant();
        }

        public string Name { get; }

        public string Id { get; set; }
    }
}
