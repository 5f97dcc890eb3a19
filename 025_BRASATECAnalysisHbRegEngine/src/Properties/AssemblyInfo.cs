using System.Runtime.CompilerServices;

// The engine class is internal; the analysis tests drive it from their own data provider.
[assembly: InternalsVisibleTo("BRASATEC.Analysis.Tests")]
