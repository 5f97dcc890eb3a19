/*
 * Maps each SimulatorType to a new simulator built with the given locale, and throws for any other
 * value, such as an out-of-range integer cast to SimulatorType.
 */
using System;
using System.Globalization;

namespace BRASATEC.Analysis.Mbc.Simulation
{
    public static class SimulatorFactory
    {
        public static ISimulator Create(SimulatorType type, CultureInfo locale)
        {
            switch (type)
            {
                case SimulatorType.ChoiceProbability:
                    return new ChoiceProbabilitySimulator(locale);
                case SimulatorType.CombinatorialChoices:
                    return new CombinatorialChoiceSimulator(locale);
                case SimulatorType.Sensitivity:
                    return new SensitivitySimulator(locale);
                default:
                    throw new Exception("Invalid simulator type");
            }
        }
    }
}
