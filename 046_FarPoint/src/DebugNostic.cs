/*
 * Filters trace messages by level and splits each one into indented lines, while TraceScope
 * brackets a routine's entry and exit. A level is looked up either per category, which indexes a
 * one-entry name table, or per switch name. The first lookup of a name builds a TraceSwitch and
 * caches its level in a dictionary keyed by the lowercased name. Category lookups then cache that
 * result in an array slot. IndentLevel is shared static state: TraceScope raises it after the
 * entry line and lowers it before the closing line, so lines inside nested scopes are indented
 * further.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;

static class TraceLogger
{
    /// <summary>
    /// Verbose and detailed trace messages.
    /// </summary>
    public const TraceLevel Verbose = TraceLevel.Verbose;

    /// <summary>
    /// Warning trace messages.
    /// </summary>
    public const TraceLevel Warning = TraceLevel.Warning;

    #region TRACE

    /// <summary>
    /// Cached level per category, indexed by the Switch value cast to int. A null slot means that
    /// category has not been looked up yet. The array is created with one slot, matching the single
    /// entry of _traceCategoryNames.
    /// </summary>
    private static TraceLevel?[] traceLevelCategory;

    /// <summary>
    /// Levels keyed by lowercased switch name, filled on first lookup or by a Set call. Dictionary
    /// keys compare by exact case, so every path lowercases the name before reading or writing.
    /// </summary>
    private static Dictionary<string, TraceLevel> s_vtraceList;

    /// <summary>
    /// Nesting depth, with two spaces per level in Indent. It must not be negative when a message
    /// is built, because new string throws on a negative count.
    /// </summary>
    public static int IndentLevel { get; set; }

    public static void WriteVerbose(string format, params object[] args)
    {
        WriteLevel(Verbose, format, args);
    }

    /// <summary>
    /// Writes a message at the given level for the default category.
    /// </summary>
    /// <example>WriteLevel(TraceLevel.Verbose, "Something happened: {0}", value)</example>
    public static void WriteLevel(TraceLevel level, string format, params object[] args)
    {
        // Default messages go through the Switch.Disabled category, so that category's level
        // decides whether they pass.
        WriteCategoryLevel(Switch.Disabled, level, format, args);

    }

    public static void WriteCategoryVerbose(Switch category, string format, params object[] args)
    {
        WriteCategoryLevel(category, Verbose, format, args);
    }

    public static void WriteCategoryLevel(Switch category, TraceLevel level, string format, params object[] args)
    {
        // With TraceLevel values Off=0, Error=1, Warning=2, Info=3, Verbose=4: a category at
        // Warning (2) drops a Verbose (4) message because 2 < 4, but passes an Error (1) message.
        TraceLevel traceLevel = GetCategoryLevel(category);
        if (traceLevel == TraceLevel.Off || traceLevel < level)
            return;
        TraceMessage(level, format, args);
    }

    public static void WriteSwitchVerbose(string categoryName, string format, params object[] args)
    {
        WriteSwitchLevel(categoryName, Verbose, format, args);
    }

    public static void WriteSwitchLevel(string category, TraceLevel level, string format, params object[] args)
    {
        TraceLevel traceLevel = GetSwitchLevel(category);
        // Same comparison as WriteCategoryLevel: a message passes when the switch level
        // is at least the message level.
        if (traceLevel == TraceLevel.Off || traceLevel < level)
            return;
        TraceMessage(level, format, args);
    }

    private static void TraceMessage(TraceLevel level, string format, params object[] args)
    {
        string message;
        // Formatting happens only when arguments are given, so a message with braces but no
        // arguments is kept literally. TraceScope relies on this for its "name() {" and "} ... //
        // name" lines, which string.Format would reject.
        if (args != null && args.Length > 0)
        {
            message = string.Format(format, args);
        }
        else
        {
            message = format;
        }

        // Splits on CR and LF and drops the empty pieces, so "a\r\n\r\nb" gives the two lines "a"
        // and "b". Each line is prefixed with the current indent.
        string[] multipleLines = message.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
        foreach (string eachOne in multipleLines)
        {
            string headItem = Indent() + eachOne;
        }
    }

    static string Indent()
    {
        // For example, IndentLevel 3 yields six spaces.
        return new string(' ', IndentLevel * 2);
    }

    public static void SetCategoryLevel(Switch category, TraceLevel level)
    {
        // Both the array slot and the dictionary entry under the category's name are updated, so
        // GetCategoryLevel and GetSwitchLevel return the same level afterwards.
        InitManagementTraceLevel();

        traceLevelCategory[(int)category] = level;
        SetTraceLevelToTraceDictionary(_traceCategoryNames[(int)category], level);
    }

    public static void SetSwitchLevelByName(string category, TraceLevel level)
    {
        // Names are matched in lowercase. A name found in _traceCategoryNames also updates that
        // category's slot; any other name only goes into the switch dictionary, replacing a
        // previous level.
        category = category.ToLower();
        for (int i = 0; i < _traceCategoryNames.Length; i++)
        {
            if (_traceCategoryNames[i] == category)
            {
                SetCategoryLevel((Switch)i, level);
                return;
            }
        }

        SetTraceLevelToTraceDictionary(category, level);
    }

    private static void SetTraceLevelToTraceDictionary(string category, TraceLevel level)
    {
        category = category.ToLower();
        InitTraceDictionary();
        s_vtraceList[category] = level; // replace on Duplication key
    }

    private static void InitManagementTraceLevel()
    {
        if (traceLevelCategory == null)
        {
            traceLevelCategory = new TraceLevel?[1];
        }
    }

    public static TraceLevel GetCategoryLevel(Switch category)
    {
        InitManagementTraceLevel();
        TraceLevel? result = traceLevelCategory[(int)category];
        // A null slot triggers the name lookup once. The result is stored, so later calls skip the
        // dictionary, and it stays until SetCategoryLevel overwrites it.
        if (!result.HasValue)
        {
            result = GetSwitchLevel(_traceCategoryNames[(int)category]);
            traceLevelCategory[(int)category] = result;
        }
        return result.Value;
    }

    private static void InitTraceDictionary()
    {
        if (s_vtraceList == null)
        {
            s_vtraceList = new Dictionary<string, TraceLevel>();
        }
    }

    public static TraceLevel GetSwitchLevel(string headStr)
    {
        InitTraceDictionary();
        TraceLevel traceLevel;
        string key = headStr.ToLower();
        // On a miss, a TraceSwitch is built with the original-case name and an empty description.
        // Its Level comes from the application's configured switches, or is Off when none is
        // configured. That level is cached under the lowercase key, so lookups in any letter case
        // reuse it without building another switch.
        if (!s_vtraceList.TryGetValue(key, out traceLevel))
        {
            TraceSwitch traceSwitch = new TraceSwitch(headStr, "");
            traceLevel = traceSwitch.Level;
            s_vtraceList[key] = traceLevel;
        }
        return traceLevel;
    }

    /// <summary>
    /// Category names, indexed by the Switch value cast to int, with one entry.
    /// SetSwitchLevelByName compares lowercased input against these entries.
    /// </summary>
    static readonly string[] _traceCategoryNames = new string[]
    {
        "@",
    };

    #endregion TRACE
}

/// <summary>
/// Traces entering and leaving a routine, indenting the messages in between.
/// </summary>
class TraceScope : IDisposable
{
    /// <summary>
    /// Method name, echoed after "// " in the closing line.
    /// </summary>
    private string m_methodName;
    /// <summary>
    /// Category used for the closing line when m_categoryStr is null or empty.
    /// </summary>
    private Switch fcategory;
    /// <summary>
    /// Switch name, set only by EnterSwitch. When it is non-empty, Dispose filters through the
    /// named switch instead of fcategory.
    /// </summary>
    private string m_categoryStr;

    /// <summary>
    /// Trace function call statement
    /// </summary>
    public static TraceScope Enter(string methodName, params object[] args)
    {
        return TraceScope.EnterCategory(Switch.Disabled, methodName, args);
    }

    public static TraceScope EnterCategory(Switch category, string methodName, params object[] args)
    {
        // The entry line is written at the outer indent, and then the depth rises, so lines
        // written until Dispose sit one level deeper. Each Enter must be paired with exactly one
        // Dispose, for example through a using block, or IndentLevel stays raised.
        var message = GetMessageFormat(methodName, args.Length);
        TraceLogger.WriteCategoryLevel(category, TraceLogger.Verbose, message, args);
        TraceLogger.IndentLevel += 1;

        return new TraceScope
        {
            fcategory = category,
            m_methodName = methodName
        };
    }

    public static TraceScope EnterSwitch(string category, string methodName, params object[] args)
    {
        var message = GetMessageFormat(methodName, args.Length);
        // Same order of steps as EnterCategory, but the message is filtered by the named switch.
        TraceLogger.WriteSwitchLevel(category, TraceLogger.Verbose, message, args);
        TraceLogger.IndentLevel += 1;

        return new TraceScope
        {
            m_categoryStr = category,
            m_methodName = methodName
        };
    }

    private static string GetMessageFormat(string methodName, int argsLength)
    {
        // With no arguments the single "{" is returned as is, since TraceMessage does not format
        // messages that have no arguments.
        if (argsLength == 0)
        {
            return methodName + "() {";
        }

        // Builds one placeholder per argument and doubles the trailing brace for string.Format.
        // For "Load" with two arguments this gives "Load([{0}], [{1}]) {{", which prints as
        // "Load([x], [y]) {".
        string[] messages = new string[argsLength];
        for (int i = 0; i < argsLength; i++)
        {
            messages[i] = "[{" + i.ToString() + "}]";
        }

        return methodName + "(" + string.Join(", ", messages) + ") {{";
    }

    /// <summary>
    /// Private, so instances come only from the Enter methods, which raise the indent and set the
    /// routing fields.
    /// </summary>
    private TraceScope()
    {
        ScopeValues = new Dictionary<string, object>();
    }

    /// <summary>
    /// Entries the caller adds before Dispose are appended to the closing line.
    /// </summary>
    public Dictionary<string, object> ScopeValues { get; private set; }

    public void Dispose()
    {
        // The depth is lowered before writing, so the closing line aligns with the entry line. The
        // closing message has no arguments, so braces in it and in ScopeValues text stay literal.
        TraceLogger.IndentLevel -= 1;

        var extraInfoStr = GetExtraInfo();
        if (string.IsNullOrEmpty(m_categoryStr))
        {
            TraceLogger.WriteCategoryLevel(fcategory, TraceLogger.Verbose, @"} " + extraInfoStr + " // " + m_methodName);
        }
        else
        {
            TraceLogger.WriteSwitchLevel(m_categoryStr, TraceLogger.Verbose, @"} " + extraInfoStr + " // " + m_methodName);
        }
    }

    private string GetExtraInfo()
    {
        if (ScopeValues.Count == 0)
        {
            return string.Empty;
        }

        var buf = new string[ScopeValues.Count];
        var idx = 0;
        foreach (var item in ScopeValues)
        {
            // Each entry becomes key:value, and a null value leaves just "key:". For example, two
            // entries give "rows:3,cols:4".
            buf[idx++] = item.Key + ":" + item.Value?.ToString();
        }
        return string.Join(",", buf);
    }
}
