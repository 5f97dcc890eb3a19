/*
 * Brackets a traced block. A Begin method writes a verbose "name(args) {" line through TraceLogger
 * and raises the shared IndentLevel. Dispose lowers the indent and writes a closing "}
 * key:value,... // name" line through the same category or switch. Values collects entries that
 * appear only in that closing line. Each Begin must be paired with a Dispose, or later output
 * stays one level deeper.
 */
using System.Collections.Generic;
using System.Diagnostics;

internal class TraceScope : System.IDisposable
{
    private string methodName;
    private ScrollDirection category;
    private string switchName;
    private Dictionary<string, object> values;

    public static TraceScope BeginScope(string name, params object[] args)
    {
        return BeginCategoryScope(ScrollDirection.Horizontal, name, args);
    }

    public static TraceScope BeginCategoryScope(ScrollDirection category, string name, params object[] args)
    {
        string text = FormatHeader(name, args.Length);
        TraceLogger.WriteCategory(category, System.Diagnostics.TraceLevel.Verbose, text, args);
        // The indent is raised whether or not the header passed the level filter, so Dispose
        // always has a level to remove.
        TraceLogger.IndentLevel++;
        return new TraceScope
        {
            category = category,
            methodName = name,
        };
    }

    public static TraceScope BeginNamedScope(string switchName, string name, params object[] args)
    {
        string text = FormatHeader(name, args.Length);
        TraceLogger.WriteNamed(switchName, System.Diagnostics.TraceLevel.Verbose, text, args);
        TraceLogger.IndentLevel++;
        return new TraceScope
        {
            switchName = switchName,
            methodName = name,
        };
    }

    /// <summary>
    /// "{{" becomes "{" only when string.Format runs, and WriteLines formats only when arguments
    /// exist, so the no-argument form ends in a single "{". Example: name "Load" with 2 args gives
    /// "Load([{0}], [{1}]) {{", written as "Load([a], [b]) {".
    /// </summary>
    private static string FormatHeader(string name, int argCount)
    {
        if (argCount == 0)
        {
            return name + "() {";
        }
        string[] array = new string[argCount];
        for (int i = 0; i < argCount; i++)
        {
            array[i] = "[{" + i.ToString() + "}]";
        }
        return name + "(" + string.Join(", ", array) + ") {{";
    }

    private TraceScope()
    {
        this.Values = new Dictionary<string, object>();
    }

    public Dictionary<string, object> Values
    {
        get
        {
            return this.values;
        }
        private set
        {
            this.values = value;
        }
    }

    public void Dispose()
    {
        // Lowered before writing, so the closing line aligns with its header.
        TraceLogger.IndentLevel--;
        // Named scopes close through their switch; a null or empty switch name sends the closing
        // line through the category instead.
        if (!string.IsNullOrEmpty(this.switchName))
        {
            TraceLogger.WriteNamed(this.switchName, System.Diagnostics.TraceLevel.Verbose,
                "} " + this.FormatValues() + " // " + this.methodName, new object[0]);
        }
        else
        {
            TraceLogger.WriteCategory(this.category, System.Diagnostics.TraceLevel.Verbose,
                "} " + this.FormatValues() + " // " + this.methodName, new object[0]);
        }
    }

    private string FormatValues()
    {
        if (this.Values.Count == 0)
        {
            return string.Empty;
        }
        string[] array = new string[this.Values.Count];
        int num = 0;
        foreach (KeyValuePair<string, object> current in this.Values)
        {
            // A null value produces "key:" with nothing after the colon.
            array[num++] = current.Key + ":" + ((current.Value != null) ? current.Value.ToString() : null);
        }
        return string.Join(",", array);
    }
}
