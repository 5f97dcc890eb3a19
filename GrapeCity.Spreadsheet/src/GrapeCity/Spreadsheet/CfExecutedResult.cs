using System.Collections.Generic;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// The style a cell renders with after its conditional formats ran: the combined format, and the data bar,
    /// icon or visualizer a rule gave.
    /// </summary>
    public struct CfExecutedResult
    {
        private List<CfRule> matched;

        public static readonly CfExecutedResult Empty = default(CfExecutedResult);

        /// <summary>The style format (a field, so it can be passed by reference).</summary>
        public StyleFormat Format;

        /// <summary>The length of the data bar, 0..1 of the cell width.</summary>
        public double DataBarLength { get; internal set; }

        /// <summary>Where the axis of a data bar with negative values lies, 0..1 of the cell width.</summary>
        public double DatabarAxisPosition { get; internal set; }

        public DatabarCfRule DatabarRule { get; internal set; }

        public CfIcon Icon { get; internal set; }

        public IconSetCfRule IconSetRule { get; internal set; }

        public IFunctionVisualizer FunctionVisualizer { get; internal set; }

        /// <summary>The font drawn in place of the cell's font as a whole (empty: the format's font is drawn).</summary>
        public Font OverrideFont { get; internal set; }

        public int RuleCount => matched?.Count ?? 0;

        internal void AddMatched(CfRule rule)
        {
            if (matched == null) matched = new List<CfRule>();
            matched.Add(rule);
        }

        /// <summary>The index-th rule that matched, with its priority.</summary>
        public CfRule GetMatchedRule(int index, out int priority)
        {
            var r = matched != null && index >= 0 && index < matched.Count ? matched[index] : null;
            priority = r?.GetPriority() ?? -1;
            return r;
        }

        /// <summary>True when a rule that changes the cell's style (not a bar or icon) matched.</summary>
        public bool IsMatchedStylishRule()
        {
            if (matched == null) return false;
            foreach (var r in matched)
                if (r is ClassicCfRule) return true;
            return false;
        }
    }
}
