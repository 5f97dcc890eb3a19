using BRASATEC.Data.ConjointAttributes;

namespace CbcToolsExample
{
    /// <summary>
    /// The example study's attributes: Brand and Speed with part worths, Price linear.
    /// </summary>
    public class ExampleAttributes : IAttributeInfo
    {
        private readonly string[] astrLabels = { "Brand", "Price", "Speed" };
        private readonly string[][] aastrLevels = { new[] { "A", "B", "C" }, new[] { "$10", "$20", "$30" }, new[] { "Slow", "Fast" } };
        private readonly AttributeCodingMethod[] aenumCodings = { AttributeCodingMethod.Categorical, AttributeCodingMethod.Linear, AttributeCodingMethod.Categorical };

        public int GetAttributeCount() { return astrLabels.Length; }
        public string GetAttributeLabel(int iAttribute) { return astrLabels[iAttribute]; }
        public int GetAttributeLevelCount(int iAttribute) { return aastrLevels[iAttribute].Length; }
        public string GetAttributeLevelLabel(int iAttribute, int iLevel) { return aastrLevels[iAttribute][iLevel]; }
        public AttributeCodingMethod GetAttributeCodingMethod(int iAttribute) { return aenumCodings[iAttribute]; }
        public string GetAttributeCodingMethodString(AttributeCodingMethod enumCoding) { return enumCoding.ToString(); }
    }
}
