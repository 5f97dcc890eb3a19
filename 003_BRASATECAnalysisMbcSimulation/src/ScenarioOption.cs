namespace BRASATEC.Analysis.Mbc.Simulation
{
    using System.Linq;
    using System.Xml.Serialization;

    /// <summary>
    /// The menu a scenario simulates: one value per variable of the project, by variable index.
    /// </summary>
    public class ScenarioOption
    {
        public ScenarioOption()
        {
            Variables = new ScenarioOptionValue[0];
        }

        public ScenarioOption(int variableCount)
        {
            Variables = Enumerable.Range(0, variableCount).Select(i => new ScenarioOptionValue()).ToArray();
        }

        [XmlElement("Variable")]
        public ScenarioOptionValue[] Variables { get; set; }
    }
}
