namespace BRASATEC.Analysis.Mbc.Simulation
{
    /// <summary>
    /// Scenario values may be entered as spreadsheet-style formulas ("=A1*2"); the simulators do
    /// not evaluate them and refuse a scenario holding one.
    /// </summary>
    public static class FormulaBase
    {
        public static bool IsMatch(string value)
        {
            return !string.IsNullOrEmpty(value) && value.TrimStart().StartsWith("=");
        }
    }
}
