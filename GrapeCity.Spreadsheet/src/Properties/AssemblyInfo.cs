using System.Runtime.CompilerServices;

// The grid control derives its own rules, filters and UI hooks from members the model keeps internal.
[assembly: InternalsVisibleTo("FarPoint.Win.Spread")]
[assembly: InternalsVisibleTo("GrapeCity.Spreadsheet.Tests")]
