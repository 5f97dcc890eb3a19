/*
 * Loads a list of eras from the application configuration and exposes it as parallel arrays sorted
 * by start date. The constructor calls LoadFromConfiguration once. On success it fills the names,
 * abbreviations, symbols, shortcut lists and start dates so that index i of each array describes
 * the same era, and it sets HasEras and EraCount. On any failure the fields keep their defaults,
 * so HasEras is false, EraCount is 0 and the array properties return null. The public array
 * properties hand out copies, so callers cannot change the stored arrays.
 */
using System;
using System.IO;
using System.Xml;
using System.Text.RegularExpressions;
using System.Security.Permissions;
using System.Configuration;
using System.Xml.Schema;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Globalization;

internal class EraConfiguration
{
	#region [Declarations]
	/// <summary>
	/// True only after a successful load with at least one era; CalendarHelper checks it before
	/// reading the arrays.
	/// </summary>
	bool _hasEras;

	string[] _eraNames;

	string[] _eraAbbreviations;

	string[] _eraSymbols;

	DateTime[] _startDates;

	/// <summary>
	/// One array of shortcut strings per era, taken from the comma-separated last part of each
	/// configured value.
	/// </summary>
	string[][] _eraShortcuts;

	int _eraCount;

	const string ErasElementName = "spreaderas";
	const string SectionName = "GrapeCityEra";

	const string AbbreviationGroup = "Abbreviation";

	const string SymbolGroup = "Symbol";

	const string NameGroup = "Name";

	const string ShortcutsGroup = "Shortcuts";

	/// <summary>
	/// A configured value has exactly four non-empty parts separated by underscores, in the order
	/// name, abbreviation, symbol, shortcuts; no part can itself contain an underscore.
	/// </summary>
	const string ValuePattern = @"^(?<Name>[^_]+)_(?<Abbreviation>[^_]+)_(?<Symbol>[^_]+)_(?<Shortcuts>[^_]+)$";

    #endregion [Declarations]

    #region [Property]
    public bool HasEras
	{
		get
		{
			return _hasEras;
		}
	}

	/// <summary>
	/// Returns a new copy on each read, so changes to the returned array do not reach the loaded
	/// data; null when nothing was loaded.
	/// </summary>
	public string[] EraNames
	{
		get
		{
			if (_eraNames != null)
				return (string[])_eraNames.Clone();
			return null;
		}
	}

	public string[] EraAbbreviations
	{
		get
		{
			if (_eraAbbreviations != null)
				return (string[])_eraAbbreviations.Clone();
			return null;
		}
	}

	public string[] EraSymbols
	{
		get
		{
			if (_eraSymbols != null)
				return (string[])_eraSymbols.Clone();
			return null;
		}
	}

	public DateTime[] StartDates
	{
		get
		{
			if (_startDates != null)
				return (DateTime[])_startDates.Clone();
			return null;
		}
	}

	/// <summary>
	/// Copies both the outer array and each inner array, so neither level of the stored shortcut
	/// lists can be changed through the result.
	/// </summary>
	public string[][] EraShortcuts
	{
		get
		{
			if (_eraShortcuts == null)
				return null;
			string[][] copy = (string[][])_eraShortcuts.Clone();
			for (int i = 0; i < copy.Length; i++)
			{
				copy[i] = copy[i] == null ? null : (string[])copy[i].Clone();
			}
			return copy;
		}
	}

	public int EraCount
	{
		get
		{
			return _eraCount;
		}
	}

	/// <summary>
	/// Path of an XML file in the common program files folder, read only by CreateSectionHandler.
	/// </summary>
	string ConfigFilePath
	{
		get {return Environment.GetFolderPath(System.Environment.SpecialFolder.CommonProgramFiles) + @"\EraConfig.xml"; }
	}

	string ErasXPath
	{
		get { return "/configuration/spreaderas"; }
	}

	string SectionXPath
	{
		get { return "/configuration/configSections/section[@name='spreaderas']"; }
	}

    #endregion [Property]
    #region [Methods]
	/// <summary>
	/// Reads the named configuration section as key/value pairs, where each key is an era start
	/// date in "yyyy MM dd" form and each value must match ValuePattern. Returns false and leaves
	/// every field untouched when the section can't be read, isn't a NameValueCollection, or any
	/// entry fails a check. The checks throw inside the try, and the empty catch turns any of them
	/// into that false result.
	/// </summary>
	bool LoadFromConfiguration()
	{
		object section;

		try
		{
			section = ConfigurationManager.GetSection(SectionName);
		}
		catch (Exception)
		{
			return false;
		}
		NameValueCollection values = section as NameValueCollection;
		if (values != null)
		{
			Regex regex;
			try
			{
				regex = new Regex(ValuePattern, RegexOptions.IgnoreCase | RegexOptions.Singleline);

				// Parallel arrays are filled in key order, and index records each entry's original
				// position so the later sort can be carried over to the other arrays.
				int count = values.Keys.Count;
				int j = 0;
				DateTime[] startDates = new DateTime[count];
				int[] index = new int[count];
				string[] names = new string[count];
				string[] abbreviations = new string[count];
				string[] symbols = new string[count];
                string[][] shortcuts = new string[count][];

                foreach (string key in values.Keys)
                {
                    string value = values[key];
                    if (!regex.IsMatch(value))
                    {
                        throw new XmlSchemaException("The value attribute must have the pattern like \"ï¿½ï¿½ï¿½ï¿½_ï¿½ï¿½_Kana_1,K\"");
                    }
                    Match match = regex.Match(value);
                    names[j] = match.Groups[NameGroup].Value;
                    abbreviations[j] = match.Groups[AbbreviationGroup].Value;
                    symbols[j] = match.Groups[SymbolGroup].Value;
                    string shortcutText = match.Groups[ShortcutsGroup].Value;
                    string startDateText = key;
                    DateTime startDate;
                    // Parsing uses the invariant culture, so a key such as "1989 01 08" reads the
                    // same on every machine, and any other layout fails the load.
                    if (DateTime.TryParseExact(startDateText, "yyyy MM dd", System.Globalization.DateTimeFormatInfo.InvariantInfo, System.Globalization.DateTimeStyles.None, out startDate))
                    {
                        startDates[j] = startDate;
                    }
                    else
                    {
                        throw new XmlSchemaException("The start date value within the value attribute has an incorrect format. It must be \"yyyy MM dd\"");
                    }
                    // Each comma-separated shortcut must be non-empty, so "1,K" is accepted, but
                    // "1,,K" or a trailing comma fails the load.
                    string[] shortcutKeys = shortcutText.Split(',');
                    foreach (string shortcutKey in shortcutKeys)
                    {
                        if (string.IsNullOrEmpty(shortcutKey))
                        {
                            throw new FormatException(string.Format("The shortcut key should not be empty in {0}.", key));
                        }
                    }
                    shortcuts[j] = shortcutKeys;
                    // Stores the current position, then advances j for the next key.
                    index[j] = j++;
                }
                // Sorts the start dates ascending and moves each original position along with its
                // date, so afterwards index[i] is where the i-th earliest era sat in the unsorted
                // arrays.
                Array.Sort<DateTime, int>(startDates, index);
                // Equal start dates sit next to each other after sorting, so comparing neighbours
                // finds every duplicate, and any duplicate fails the load.
                for (int i = 1; i < count; i++)
                {
                    if (startDates[i - 1] == startDates[i])
                        throw new Exception("Two eras, " + names[index[i]] + " and " + names[index[i - 1]] + " have the same start date.");
                }
                //Switch the order
                for (int i = 0; i < count; i++)
                {
                    // Rearranges the other arrays in place by walking each cycle of the index
                    // permutation and marking visited slots with -1. Example: dates read as 2000,
                    // 1990, 1995 give index [1,2,0]; starting at 0, names A,B,C become B,A,C and
                    // then B,C,A, which matches the sorted dates.
                    if (index[i] != -1 && index[i] != i)
                    {
                        j = i;
                        while (index[j] != i)
                        {
                            object temp;
                            temp = names[j];
                            names[j] = names[index[j]];
                            names[index[j]] = temp as string;
                            temp = abbreviations[j];
                            abbreviations[j] = abbreviations[index[j]];
                            abbreviations[index[j]] = temp as string;
                            temp = symbols[j];
                            symbols[j] = symbols[index[j]];
                            symbols[index[j]] = temp as string;
                            temp = shortcuts[j];
                            shortcuts[j] = shortcuts[index[j]];
                            shortcuts[index[j]] = temp as string[];
                            int previous = j;
                            j = index[j];
                            index[previous] = -1;
                        }
                        index[j] = -1;
                    }
                }
                // The fields are assigned only here, after every check has passed, so a failed
                // load never leaves a partial configuration.
                _hasEras = names.Length != 0;
                this._eraCount = names.Length;
                this._eraNames = names;
                this._eraAbbreviations = abbreviations;
                this._eraSymbols = symbols;
                this._startDates = startDates;
                this._eraShortcuts = shortcuts;
                return true;
            }
            catch (Exception)
            {
            }
        }
        return false;
    }


	string Unescape(string text)
	{
		string result = text.Replace(@"\\", @"\");
		result = result.Replace(@"\'", "'");
		return result;
	}

	/// <summary>
	/// Loads once at construction; callers see a failed load through HasEras being false.
	/// </summary>
	public EraConfiguration()
	{
		bool loaded = LoadFromConfiguration();
	}

	/// <summary>
	/// Splits on the separator while keeping escaped separators: each backslash followed by the
	/// separator is first replaced with '*', and every '*' becomes ',' after the split. Example
	/// with ',': a\,b,c becomes a*b,c, splits into a*b and c, and yields a,b and c.
	/// </summary>
	static string[] SplitEscaped(string text, char separator)
	{
		string original = text;
		string[] parts, result;
		char escaped = separator;
		text = original.Replace(@"\" + escaped, "*");
		parts = text.Split(separator);
		result = new string[parts.Length];
		for (int i = 0; i < result.Length; i++)
		{
			result[i] = parts[i].Replace('*', ',');
		}
		return result;
	}

	/// <summary>
	/// Reads the type attribute of the section element in the XML file and creates an instance of
	/// that type as a section handler. If the full type name doesn't resolve, it retries with only
	/// the part before the first comma. Returns null when the file is missing, the type can't be
	/// found, or anything throws.
	/// </summary>
	IConfigurationSectionHandler CreateSectionHandler()
	{
		try
		{
			if (File.Exists(ConfigFilePath))
			{
				XmlDocument document = new XmlDocument();
				// With no resolver, the document does not fetch external resources while it loads.
				document.XmlResolver = null;
				document.Load(ConfigFilePath);
				string typeName = document.SelectSingleNode(SectionXPath).Attributes["type"].Value;
				Type type = Type.GetType(typeName, false, true);
				if (type == null)
				{
					int commaIndex = typeName.IndexOf(",");
					if (commaIndex != -1)
					{
						string shortTypeName = typeName.Substring(0, commaIndex);
						type = Type.GetType(shortTypeName, false, true);
					}
				}
				if (type != null)
				{
					return Activator.CreateInstance(type) as IConfigurationSectionHandler;
				}
			}
		}
		catch
		{
		}
		return null;
	}
    #endregion [Methods]

    #region [Constants]
    /// <summary>
    /// Key names for the parts of an era entry.
    /// </summary>
    internal static string NameKey = "name";

    internal static string AbbreviationKey = "abbreviation";

    internal static string SymbolKey = "symbol";

    internal static string StartDateKey = "startDate";

    internal static string ShortcutsKey = "shortcuts";
    #endregion [Constants]
}
