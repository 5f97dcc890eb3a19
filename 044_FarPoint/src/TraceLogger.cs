/*
 * Sends formatted trace text to Debug.WriteLine, filtered by a per-category or per-switch
 * TraceLevel and indented by a shared static depth. Levels are resolved lazily and then cached. A
 * category's level comes from its name in categoryNames, and a name's level comes from a
 * TraceSwitch of that name, so later lookups skip the TraceSwitch. SetCategoryLevel and
 * SetNamedLevel overwrite those caches, and setting a name that matches a category updates both
 * tables. TraceScope raises and lowers IndentLevel around nested blocks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

internal static class TraceLogger
{
    public const TraceLevel VerboseLevel = TraceLevel.Verbose;
    public const TraceLevel WarningLevel = TraceLevel.Warning;
    /// <summary>
    /// Indent depth shared by every caller; each level adds two spaces to every written line. A
    /// negative value makes GetIndent throw ArgumentOutOfRangeException once a line is written.
    /// </summary>
    private static int indent;
    /// <summary>
    /// Level cache indexed by (int)category, with one slot per categoryNames entry; null means not
    /// yet resolved. With length 1, only a category whose integer value is 0 has a slot, and any
    /// other value throws IndexOutOfRangeException.
    /// </summary>
    private static TraceLevel?[] categoryLevels;
    private static Dictionary<string, TraceLevel> namedLevels;

    /// <summary>
    /// Switch name for each category, looked up by the category's integer value.
    /// </summary>
    private static readonly string[] categoryNames = new string[]
    {
        "@",
    };


    public static int IndentLevel
    {
        get
        {
            return TraceLogger.indent;
        }
        set
        {
            TraceLogger.indent = value;
        }
    }

    public static void WriteVerbose(string format, params object[] args)
    {
        WriteLevel(TraceLevel.Verbose, format, args);
    }

    public static void WriteLevel(TraceLevel level, string format, params object[] args)
    {
        // Uncategorized writes go through the ScrollDirection.Horizontal category.
        WriteCategory(ScrollDirection.Horizontal, level, format, args);
    }

    public static void WriteCategoryVerbose(ScrollDirection category, string format, params object[] args)
    {
        TraceLogger.WriteCategory(category, TraceLevel.Verbose, format, args);
    }

    public static void WriteCategory(ScrollDirection category, TraceLevel level, string format, params object[] args)
    {
        TraceLevel current = TraceLogger.GetCategoryLevel(category);
        if (current == TraceLevel.Off)
        {
            return;
        }
        // TraceLevel ascends Off 0, Error 1, Warning 2, Info 3, Verbose 4, and a message passes
        // only when its level is at most the current one. With current Warning (2), a Verbose (4)
        // message is dropped and an Error (1) message is written.
        if (current < level)
        {
            return;
        }
        TraceLogger.WriteLines(level, format, args);
    }

    public static void WriteNamedVerbose(string switchName, string format, params object[] args)
    {
        TraceLogger.WriteNamed(switchName, TraceLevel.Verbose, format, args);
    }

    public static void WriteNamed(string switchName, TraceLevel level, string format, params object[] args)
    {
        TraceLevel current = TraceLogger.GetNamedLevel(switchName);
        if (current == TraceLevel.Off)
        {
            return;
        }
        // Same filtering rule as WriteCategory, applied to the switch's level.
        if (current < level)
        {
            return;
        }
        TraceLogger.WriteLines(level, format, args);
    }

    private static void WriteLines(TraceLevel level, string format, params object[] args)
    {
        string text;
        // With no arguments the format is written as-is, so literal braces need no escaping. With
        // arguments, string.Format runs and a malformed format throws FormatException.
        if (args == null || args.Length == 0)
        {
            text = format;
        }
        else
        {
            text = string.Format(format, args);
        }
        // Splitting on CR and LF with RemoveEmptyEntries drops blank lines and gives each
        // remaining line its own indent; "a\r\n\r\nb" yields two lines.
        string[] array = text.Split(new char[]
        {
            '\r',
            '\n',
        }, StringSplitOptions.RemoveEmptyEntries);
        string[] array2 = array;
        for (int i = 0; i < array2.Length; i++)
        {
            string msg = array2[i];
            string message = TraceLogger.GetIndent() + msg;
            // Debug.WriteLine calls are kept only when DEBUG is defined at compile time.
            Debug.WriteLine(message);
        }
    }

    private static string GetIndent()
    {
        // Two spaces per level; IndentLevel 3 gives six spaces.
        return new string(' ', TraceLogger.IndentLevel * 2);
    }

    public static void SetCategoryLevel(ScrollDirection category, TraceLevel level)
    {
        TraceLogger.EnsureCategoryLevels();
        // The level is also stored under the category's name, so GetNamedLevel for that name
        // returns the same value.
        TraceLogger.categoryLevels[(int) category] = new TraceLevel?(level);
        TraceLogger.StoreNamedLevel(TraceLogger.categoryNames[(int) category], level);
    }

    public static void SetNamedLevel(string switchName, TraceLevel level)
    {
        // Lowercased before it is compared with categoryNames, so matching ignores case.
        switchName = switchName.ToLower();
        for (int i = 0; i < TraceLogger.categoryNames.Length; i++)
        {
            if (TraceLogger.categoryNames[i] == switchName)
            {
                TraceLogger.SetCategoryLevel((ScrollDirection) i, level);
                return;
            }
        }
        // Not a category name, so only the named table changes.
        TraceLogger.StoreNamedLevel(switchName, level);
    }

    private static void StoreNamedLevel(string switchName, TraceLevel level)
    {
        switchName = switchName.ToLower();
        TraceLogger.EnsureNamedLevels();
        TraceLogger.namedLevels[switchName] = level;
    }

    private static void EnsureCategoryLevels()
    {
        if (TraceLogger.categoryLevels == null)
        {
            TraceLogger.categoryLevels = new TraceLevel?[1];
        }
    }

    public static TraceLevel GetCategoryLevel(ScrollDirection category)
    {
        TraceLogger.EnsureCategoryLevels();
        TraceLevel? traceLevel = TraceLogger.categoryLevels[(int) category];
        // First read of an unset slot resolves it through GetNamedLevel with the category's name
        // and caches the result; the switch is not consulted again.
        if (!traceLevel.HasValue)
        {
            string name = TraceLogger.categoryNames[(int) category];
            traceLevel = new TraceLevel?(TraceLogger.GetNamedLevel(name));
            TraceLogger.categoryLevels[(int) category] = traceLevel;
        }
        return traceLevel.Value;
    }

    private static void EnsureNamedLevels()
    {
        if (TraceLogger.namedLevels == null)
        {
            TraceLogger.namedLevels = new Dictionary<string, TraceLevel>();
        }
    }

    public static TraceLevel GetNamedLevel(string switchName)
    {
        TraceLogger.EnsureNamedLevels();
        TraceLevel traceLevel;
        // The key is used as given here, while the store paths lowercase it. A missing name is
        // read from a new TraceSwitch, whose level defaults to Off when nothing configures it, and
        // that level is cached.
        if (!TraceLogger.namedLevels.TryGetValue(switchName, out traceLevel))
        {
            traceLevel = new TraceSwitch(switchName, "").Level;
            TraceLogger.namedLevels[switchName] = traceLevel;
        }
        return traceLevel;
    }
}
