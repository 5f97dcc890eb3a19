/*
 * Converts values for CONVERT. A static table maps each unit name to its kind, its factor to the
 * base unit and whether metric prefixes apply. Convert looks up both names, with a prefix scale
 * for metric ones, and requires the same kind. It then either multiplies and divides by the
 * factors or, for temperature, goes through kelvin by suffix tests on the names.
 */
using System;
using System.Collections.Generic;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// The units of CONVERT, each as a factor to the base unit of its kind (metre, gram, second,
    /// pascal, newton, joule, watt, tesla, litre), with metric prefixes on the metric units.
    /// Temperatures convert through kelvin.
    /// </summary>
    internal static class UnitConverter
    {
        /// <summary>
        /// Kind decides which units convert to each other. Factor is base units per unit, and
        /// Metric allows a prefix in front.
        /// </summary>
        private class Unit
        {
            public string Kind;
            public double Factor;
            public bool Metric;

            public Unit(string kind, double factor, bool metric)
            {
                Kind = kind;
                Factor = factor;
                Metric = metric;
            }
        }

        private static readonly Dictionary<string, Unit> units = new Dictionary<string, Unit>();
        /// <summary>
        /// The prefixes are single letters; the two-letter "da" is handled in TryFind.
        /// </summary>
        private static readonly Dictionary<string, double> prefixes = new Dictionary<string, double>
        {
            { "E", 1e18 }, { "P", 1e15 }, { "T", 1e12 }, { "G", 1e9 }, { "M", 1e6 }, { "k", 1e3 }, { "h", 1e2 },
            { "e", 1e1 }, { "d", 1e-1 }, { "c", 1e-2 }, { "m", 1e-3 }, { "u", 1e-6 }, { "n", 1e-9 }, { "p", 1e-12 },
            { "f", 1e-15 }, { "a", 1e-18 }
        };

        /// <summary>
        /// Names are added through the indexer, so a later entry under the same name replaces an
        /// earlier one.
        /// </summary>
        static UnitConverter()
        {
            Add("mass", 1, true, "g");
            Add("mass", 14593.9029372064, false, "sg");
            Add("mass", 453.59237, false, "lbm");
            Add("mass", 1.66053886e-24, true, "u");
            Add("mass", 28.349523125, false, "ozm");
            Add("length", 1, true, "m");
            Add("length", 1609.344, false, "mi");
            Add("length", 1852, false, "Nmi");
            Add("length", 0.0254, false, "in");
            Add("length", 0.3048, false, "ft");
            Add("length", 0.9144, false, "yd");
            Add("length", 1e-10, true, "ang");
            Add("length", 0.0254 / 72, false, "Pica");
            Add("time", 31557600, false, "yr");
            Add("time", 86400, false, "day");
            Add("time", 3600, false, "hr");
            Add("time", 60, false, "mn");
            Add("time", 1, true, "sec");
            Add("pressure", 1, true, "Pa", "p");
            Add("pressure", 101325, true, "atm", "at");
            Add("pressure", 133.322, true, "mmHg");
            Add("force", 1, true, "N");
            Add("force", 1e-5, true, "dyn", "dy");
            Add("force", 4.4482216152605, false, "lbf");
            Add("energy", 1, true, "J");
            Add("energy", 1e-7, true, "e");
            Add("energy", 4.1868, true, "c");
            Add("energy", 4.184, true, "cal");
            Add("energy", 1.602176487e-19, true, "eV", "ev");
            Add("energy", 2684519.537696, false, "HPh", "hh");
            Add("energy", 3600, true, "Wh", "wh");
            Add("energy", 1.3558179483314, false, "flb");
            Add("energy", 1055.05585262, false, "BTU", "btu");
            Add("power", 745.69987158227, false, "HP", "h");
            Add("power", 1, true, "W", "w");
            Add("magnetism", 1, true, "T");
            Add("magnetism", 1e-4, true, "ga");
            Add("volume", 1, true, "l", "L", "lt");
            Add("volume", 0.00492892159375, false, "tsp");
            Add("volume", 0.01478676478125, false, "tbs");
            Add("volume", 0.0295735295625, false, "oz");
            Add("volume", 0.2365882365, false, "cup");
            Add("volume", 0.473176473, false, "pt", "us_pt");
            Add("volume", 0.946352946, false, "qt");
            Add("volume", 3.785411784, false, "gal");
            // Temperature factors are not used by Convert. Only K and kel are metric, so only
            // kelvin takes a prefix, as in "mK".
            foreach (string t in new string[] { "C", "cel", "F", "fah", "K", "kel" })
            {
                units[t] = new Unit("temperature", 1, t == "K" || t == "kel");
            }
        }

        private static void Add(string kind, double factor, bool metric, params string[] names)
        {
            foreach (string name in names)
            {
                units[name] = new Unit(kind, factor, metric);
            }
        }

        /// <summary>
        /// The whole name is tried first, so "m" is the metre and never milli with nothing after
        /// it. Next comes a one-letter prefix and then "da". Example: "km" gives the metre with
        /// scale 1000. Lookups are case-sensitive, so "Pa" and "pa" differ.
        /// </summary>
        private static bool TryFind(string name, out Unit unit, out double scale)
        {
            scale = 1;
            if (units.TryGetValue(name, out unit))
            {
                return true;
            }
            // A name of one letter is never split, which would leave an empty unit name.
            if (name.Length > 1)
            {
                double p;
                if (prefixes.TryGetValue(name.Substring(0, 1), out p) && units.TryGetValue(name.Substring(1), out unit) && unit.Metric)
                {
                    scale = p;
                    return true;
                }
                // "dam" reaches here after "d" plus "am" fails, and gives the metre with scale 10.
                if (name.StartsWith("da", StringComparison.Ordinal) && units.TryGetValue(name.Substring(2), out unit) && unit.Metric)
                {
                    scale = 10;
                    return true;
                }
            }
            unit = null;
            return false;
        }

        internal static object Convert(double value, string from, string to)
        {
            Unit a, b;
            double sa, sb;
            // Unknown names, a prefix on a unit that is not metric, or different kinds all give
            // #N/A.
            if (!TryFind(from, out a, out sa) || !TryFind(to, out b, out sb) || a.Kind != b.Kind)
            {
                return CalcError.NotAvailable;
            }
            if (a.Kind == "temperature")
            {
                // The prefix scale is applied before the offset, and the suffix tests read the
                // full name.
                double kelvin = ToKelvin(value * sa, from);
                // Example: 100 "C" becomes 373.15 kelvin, which gives 212 as "F".
                return FromKelvin(kelvin, to) / sb;
            }
            // Example: 2 "km" to "mi" is 2 * 1000 * 1 / (1609.344 * 1), about 1.2427.
            return value * sa * a.Factor / (b.Factor * sb);
        }

        private static double ToKelvin(double value, string unit)
        {
            if (unit.EndsWith("C") || unit.EndsWith("cel"))
            {
                return value + 273.15;
            }
            if (unit.EndsWith("F") || unit.EndsWith("fah"))
            {
                return (value - 32) * 5 / 9 + 273.15;
            }
            // Any name not ending in a Celsius or Fahrenheit suffix is treated as kelvin already.
            return value;
        }

        private static double FromKelvin(double kelvin, string unit)
        {
            if (unit.EndsWith("C") || unit.EndsWith("cel"))
            {
                return kelvin - 273.15;
            }
            if (unit.EndsWith("F") || unit.EndsWith("fah"))
            {
                return (kelvin - 273.15) * 9 / 5 + 32;
            }
            return kelvin;
        }
    }
}
