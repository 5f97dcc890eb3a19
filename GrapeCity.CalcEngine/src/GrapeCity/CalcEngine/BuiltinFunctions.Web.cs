/*
 * Registers four functions. WEBSERVICE downloads text from an http or https address. FILTERXML
 * runs an XPath query over XML text and turns each result into a number where it parses. BESSELK
 * and BESSELY wrap the Bessels functions behind one argument check in Bessel.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Text;
using System.Xml;
using System.Xml.XPath;

namespace GrapeCity.CalcEngine
{
    /// <summary>WEBSERVICE and FILTERXML, and the Bessel functions K and Y.</summary>
    internal static partial class BuiltinFunctions
    {
        private static void AddWebAndEngineeringFunctions(Dictionary<string, Function> t)
        {
            Add(t, "WEBSERVICE", 1, 1, FunctionCategory.Web, a =>
            {
                string url = a.Text(0);
                // #VALUE! for an address longer than 2048 characters, a relative address, or a
                // scheme other than http or https.
                if (url.Length > 2048 || !Uri.TryCreate(url, UriKind.Absolute, out var uri) || (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps))
                    return CalcError.Value;
                try
                {
                    using (var client = new WebClient { Encoding = Encoding.UTF8 })
                    {
                        string text = client.DownloadString(uri);
                        // A reply longer than 32767 characters is #VALUE!, as is any WebException
                        // caught below.
                        return text.Length > 32767 ? (object)CalcError.Value : text;
                    }
                }
                catch (WebException)
                {
                    return CalcError.Value;
                }
            });
            Add(t, "FILTERXML", 2, 2, FunctionCategory.Web, a =>
            {
                object found;
                try
                {
                    var document = new XmlDocument();
                    document.LoadXml(a.Text(0));
                    // Evaluate can return a node set, a string, a number or a boolean.
                    found = document.CreateNavigator().Evaluate(a.Text(1));
                }
                catch (Exception e) when (e is XmlException || e is XPathException)
                {
                    return CalcError.Value;
                }
                // A result that is not a node set is handled directly: text goes through XmlValue,
                // a number through Num, which turns NaN or infinity into #NUM!, and a boolean
                // passes through.
                if (!(found is XPathNodeIterator nodes)) return found is string s ? XmlValue(s) : found is double d ? Num(d) : found;
                var values = new List<object>();
                while (nodes.MoveNext()) values.Add(XmlValue(nodes.Current.Value));
                // No matching node is #VALUE!. One node gives a single value, and several give a
                // column.
                if (values.Count == 0) return CalcError.Value;
                return values.Count == 1 ? values[0] : MakeArray(values.Count, 1, (r, c) => values[r]);
            });
            Add(t, "BESSELK", 2, 2, FunctionCategory.Engineering, a => Bessel(a, Bessels.K));
            Add(t, "BESSELY", 2, 2, FunctionCategory.Engineering, a => Bessel(a, Bessels.Y));
        }

        /// <summary>The text of an XML node, as a number when it reads as one.</summary>
        private static object XmlValue(string text)
            => double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? (object)d : text;

        /// <summary>A Bessel function of x (argument 0) and the order n (argument 1, truncated): #NUM! for x &lt;= 0 or n &lt; 0.</summary>
        private static object Bessel(Arguments a, Func<double, int, double> function)
        {
            // The order is truncated toward zero: 1.9 acts as 1, and -0.5 as 0, which is allowed.
            double x = a.Number(0), n = Math.Truncate(a.Number(1));
            return x <= 0 || n < 0 ? CalcError.Number : Num(function(x, (int)n));
        }
    }
}
