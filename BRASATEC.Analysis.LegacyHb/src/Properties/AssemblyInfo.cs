using System.Runtime.CompilerServices;

// The MBC HB engine creates its draw storage through the internal CumulativeDraws factory.
[assembly: InternalsVisibleTo("BRASATEC.Analysis.Mbc.Hb")]
