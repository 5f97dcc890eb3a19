namespace BRASATEC.Analysis.Mbc.Simulation
{
    /// <summary>
    /// The utility run a scenario uses for one dependent variable.
    /// </summary>
    public class UtilitySetSelection
    {
        public int DependentVariable { get; set; }

        public string UtilitySet { get; set; }
    }
}
