namespace BRASATEC.Analysis.Mbc.Simulation
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Serialization;

    using BRASATEC.Desktop.Data.RespondentFilterInfo;
    using BRASATEC.Desktop.Data.RespondentWeightInfo;

    /// <summary>
    /// How a scenario is simulated: the simulator, the utility run per dependent variable, the
    /// respondents (filters and weights) and the report options.
    /// </summary>
    public class ScenarioSettings
    {
        private readonly Dictionary<int, string> _utilitySets = new Dictionary<int, string>();

        public SimulatorType Type { get; set; } = SimulatorType.ChoiceProbability;

        /// <summary>
        /// HB runs are simulated from their respondents' point estimates rather than their draws.
        /// </summary>
        public bool UsePointEstimates { get; set; }

        public NettedVariableReporting NettedVariableReport { get; set; } = NettedVariableReporting.DependentsAndNets;

        public CombinatorialDrawType DrawType { get; set; } = CombinatorialDrawType.WeightedDraws;

        public int NumCombinationsToDisplay { get; set; } = 10;

        public bool SaveIndividualResults { get; set; }

        /// <summary>
        /// Scales the utilities before they are turned into probabilities.
        /// </summary>
        public double Exponent { get; set; } = 1.0;

        public RespondentFilterInfo RespondentFilterInfo { get; set; } = new RespondentFilterInfo();

        public RespondentWeightInfo RespondentWeightInfo { get; set; } = new RespondentWeightInfo();

        public SensitivityTableSet SensitivityTables { get; set; } = new SensitivityTableSet();

        [XmlElement("UtilitySet")]
        public UtilitySetSelection[] XmlUtilitySets
        {
            get { return _utilitySets.OrderBy(p => p.Key).Select(p => new UtilitySetSelection { DependentVariable = p.Key, UtilitySet = p.Value }).ToArray(); }
            set
            {
                _utilitySets.Clear();
                if (value != null)
                {
                    foreach (UtilitySetSelection selection in value)
                    {
                        _utilitySets[selection.DependentVariable] = selection.UtilitySet;
                    }
                }
            }
        }

        /// <summary>
        /// The utility run chosen for the dependent variable; null when none is, and the variable
        /// is then left out of the simulation.
        /// </summary>
        public string GetUtilitySet(int dependentVariable)
        {
            string set;
            return _utilitySets.TryGetValue(dependentVariable, out set) ? set : null;
        }

        /// <summary>
        /// An empty name clears the choice.
        /// </summary>
        public void SetUtilitySet(int dependentVariable, string utilitySet)
        {
            if (string.IsNullOrEmpty(utilitySet))
            {
                _utilitySets.Remove(dependentVariable);
            }
            else
            {
                _utilitySets[dependentVariable] = utilitySet;
            }
        }
    }
}
