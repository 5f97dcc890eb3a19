namespace BRASATEC.Analysis.Mbc.Simulation
{
    using BRASATEC.Data.XmlSerializers.Core;

    /// <summary>
    /// A what-if scenario of a project: its label, the menu it simulates and how. Two scenarios
    /// are equal when they are written out the same.
    /// </summary>
    public class MBCScenario
    {
        public string Label { get; set; } = string.Empty;

        public ScenarioOption Option { get; set; } = new ScenarioOption();

        public ScenarioSettings Settings { get; set; } = new ScenarioSettings();

        /// <summary>
        /// A deep copy, made by writing the scenario out and reading it back.
        /// </summary>
        public MBCScenario Clone()
        {
            return XmlSerializer<MBCScenario>.ReadFromString(ToXml(), "");
        }

        public override bool Equals(object obj)
        {
            var other = obj as MBCScenario;
            return other != null && string.Equals(ToXml(), other.ToXml());
        }

        /// <summary>
        /// By label only: the serializer asks for it while writing, so it must not write.
        /// </summary>
        public override int GetHashCode()
        {
            return (Label ?? string.Empty).GetHashCode();
        }

        private string ToXml()
        {
            return XmlSerializer<MBCScenario>.WriteToString(this, "");
        }
    }
}
