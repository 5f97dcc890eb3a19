/*
 * Serves a fixed three-attribute study through IAttributeInfo from parallel arrays indexed by
 * attribute number 0 to 2. Only the public Interactions list changes: its pairs are added,
 * replaced and searched by the methods below, and GetInteractionTermCount sizes a pair from the
 * coding of each of its attributes.
 */
using System.Collections.Generic;

using BRASATEC.Data.ConjointAttributes;

namespace CbcToolsExample
{
    /// <summary>
    /// The example study's attributes: Brand and Speed with part worths, Price linear; no
    /// interactions at first.
    /// </summary>
    public class ExampleAttributes : IAttributeInfo
    {
        private readonly string[] astrLabels = { "Brand", "Price", "Speed" };
        private readonly string[][] aastrLevels = { new[] { "A", "B", "C" }, new[] { "$10", "$20", "$30" }, new[] { "Slow", "Fast" } };
        /// <summary>
        /// One coding per attribute, in the same order as the labels and the level lists.
        /// </summary>
        private readonly AttributeCodingMethod[] aenumCodings = { AttributeCodingMethod.Categorical, AttributeCodingMethod.Linear, AttributeCodingMethod.Categorical };

        public int GetAttributeCount() { return astrLabels.Length; }
        public string GetAttributeLabel(int iAttribute) { return astrLabels[iAttribute]; }
        public int GetAttributeLevelCount(int iAttribute) { return aastrLevels[iAttribute].Length; }
        public string GetAttributeLevelLabel(int iAttribute, int iLevel) { return aastrLevels[iAttribute][iLevel]; }
        public AttributeCodingMethod GetAttributeCodingMethod(int iAttribute) { return aenumCodings[iAttribute]; }
        public string GetAttributeCodingMethodString(AttributeCodingMethod enumCoding) { return enumCoding.ToString(); }

        public readonly List<AttributeInteraction> Interactions = new List<AttributeInteraction>();

        public string GetAttributeInfoString(int iAttribute)
        {
            // For Brand this gives "Brand (Categorical, 3 levels)", the coding written as its enum
            // name.
            return string.Format("{0} ({1}, {2} levels)", astrLabels[iAttribute], aenumCodings[iAttribute], aastrLevels[iAttribute].Length);
        }

        public void GetInteraction(int iIdx, ref int iAttribute1, ref int iAttribute2)
        {
            iAttribute1 = Interactions[iIdx].Attribute1;
            iAttribute2 = Interactions[iIdx].Attribute2;
        }

        public bool SetInteraction(int iIdx, int iAttribute1, int iAttribute2)
        {
            // Replaces an existing pair; an index past the end throws instead of appending, which
            // is what AddInteraction does.
            Interactions[iIdx] = new AttributeInteraction(iAttribute1, iAttribute2);
            return true;
        }

        public bool AddInteraction(int iAttribute1, int iAttribute2)
        {
            // Appends without looking for the pair; DoesInteractionExist tells whether it is
            // already stored in either order.
            Interactions.Add(new AttributeInteraction(iAttribute1, iAttribute2));
            return true;
        }

        public bool DoesInteractionExist(int iAttribute1, int iAttribute2)
        {
            // Order does not matter: asking for (0, 2) matches a stored (2, 0).
            return Interactions.Exists(i => (i.Attribute1 == iAttribute1 && i.Attribute2 == iAttribute2) || (i.Attribute1 == iAttribute2 && i.Attribute2 == iAttribute1));
        }

        /// <summary>
        /// A part-worth attribute is coded in one column less than its levels, a linear one in one.
        /// </summary>
        public int GetInteractionTermCount(int iAttribute1, int iAttribute2)
        {
            // Brand × Speed gives (3 − 1) × (2 − 1) = 2 terms; Brand × Price gives 2 × 1 = 2.
            return CodedColumns(iAttribute1) * CodedColumns(iAttribute2);
        }

        private int CodedColumns(int iAttribute)
        {
            return aenumCodings[iAttribute] == AttributeCodingMethod.Categorical ? aastrLevels[iAttribute].Length - 1 : 1;
        }
    }
}
