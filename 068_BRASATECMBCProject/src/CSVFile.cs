/*
 * Splits one line of delimited text into fields. A line with no double quote goes straight to
 * String.Split, which keeps surrounding whitespace. A line with a quote is trimmed and scanned
 * character by character, so separators inside quoted fields are kept. Each field found this way
 * is trimmed, its enclosing quotes are removed, and doubled quotes inside it become single ones.
 */
using System;
using System.Collections.Generic;

namespace BRASATEC.MBC.Project
{
    /// <summary>
    /// <para>Contains static methods for working with delimited data files.</para>
    /// </summary>
    [Obsolete("This will be ported to BRASATEC Framework 2.2")]
    public static class CSVFile
    {
        /// <summary>Parses a delimited string into a string array.</summary>
        /// <param name="text">The delimited string to parse.</param>
        /// <param name="separator">The string delimiter.</param>
        public static string[] ParseLine(string text, char separator)
        {
            // Null input gives null, not an empty array.
            if (text == null)
            {
                return null;
            }

            if (text.IndexOf("\"", StringComparison.OrdinalIgnoreCase) > -1)
            {
                List<string> sectors = new List<string>();

                text = text.Trim();
                int offsetOfNextChar = 0;
                // Each pass reads one field starting at offsetOfNextChar. A trailing separator
                // still yields a final empty field: "a",b, gives a, b and an empty string.
                while (text.Length > 0)
                {
                    int i = offsetOfNextChar;
                    while (i < text.Length && (text[i] != separator))
                    {
                        if (text[i] == '"')
                        {
                            // Inside quotes the separator is ignored. A doubled quote is skipped
                            // as an escaped quote, and a single quote ends the quoted part with i
                            // just past it.
                            for (i++; i < text.Length; i++)
                            {
                                // If the last character is reached and it is not a quote, the
                                // quoted part never closed, so the whole line is rejected.
                                if (i == text.Length - 1)
                                {
                                    if (text[i] != '"')
                                    {
                                        throw new Exception("A quoted string did not have a closing quote.");
                                    }
                                }
                                else if (text[i] == '"')
                                {
                                    if (text[i + 1] == '"')
                                    {
                                        i++;
                                    }
                                    else
                                    {
                                        i++;
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            i++;
                        }
                    }

                    // For the line a,"b,""c""",d this gives the fields a, then b,"c", then d.
                    string newSect = text.Substring(offsetOfNextChar, i - offsetOfNextChar).Trim();
                    if (newSect.Length > 0 && (newSect[0] == '"' && (newSect[newSect.Length - 1] == '"')))
                    {
                        newSect = newSect.Substring(1, (newSect.Length - 2));
                        if (newSect.IndexOf("\"\"") >= 0)
                        {
                            newSect = newSect.Replace("\"\"", "\"");
                        }
                    }

                    sectors.Add(newSect);
                    // Stop once the scan has reached the end of the line; otherwise resume just
                    // past the separator.
                    if (i >= text.Length)
                    {
                        break;
                    }
                    offsetOfNextChar = i + 1;
                }

                return sectors.ToArray();
            }

            return text.Split(separator);
        }
    }
}
