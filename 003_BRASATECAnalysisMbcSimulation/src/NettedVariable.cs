namespace BRASATEC.Analysis.Mbc.Simulation
{
    using System.Linq;
    using System.Xml.Serialization;

    /// <summary>
    /// A variable made by summing the shares of chosen categories of dependent variables, for
    /// example "any upgrade" over the upgrade categories of several items.
    /// </summary>
    public class NettedVariable
    {
        /// <summary>
        /// One category (0-based) of one dependent variable; pairs are equal by value.
        /// </summary>
        public struct VariableCategoryPair
        {
            public int Variable { get; set; }

            public int Category { get; set; }
        }

        public string Label { get; set; } = string.Empty;

        [XmlElement("Category")]
        public VariableCategoryPair[] Categories { get; set; } = new VariableCategoryPair[0];

        public bool Contains(VariableCategoryPair pair)
        {
            return Categories != null && Categories.Contains(pair);
        }
    }
}
