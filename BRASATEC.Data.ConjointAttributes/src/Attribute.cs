/*
 * Holds one conjoint attribute's label, coding and a priori order, fixed at construction, plus a
 * list of levels that grows only through AddLevel, in the order added.
 */
using System.Collections.Generic;

namespace BRASATEC.Data.ConjointAttributes
{
    /// <summary>
    /// A conjoint attribute: label, coding, a priori order and its levels in order.
    /// </summary>
    public class Attribute
    {
        public string Label { get; private set; }
        public AttributeCodingMethod CodingMethod { get; private set; }
        public AttributeRankOrder RankOrder { get; private set; }
        /// <summary>
        /// Each read builds a new array, so changing it leaves the attribute's levels unchanged.
        /// </summary>
        public AttributeLevel[] Levels { get { return lstLevels.ToArray(); } }

        public Attribute(string strLabel, AttributeCodingMethod enumCoding, AttributeRankOrder enumRank)
        {
            Label = strLabel;
            CodingMethod = enumCoding;
            RankOrder = enumRank;
        }

        public void AddLevel(AttributeLevel level)
        {
            lstLevels.Add(level);
        }

        private readonly List<AttributeLevel> lstLevels = new List<AttributeLevel>();
    }
}
