namespace BRASATEC.Data.ConjointAttributes
{
    /// <summary>
    /// The study's attributes as the constraint views read them; attribute and level indices are
    /// zero-based.
    /// </summary>
    public interface IAttributeInfo
    {
        int GetAttributeCount();
        string GetAttributeLabel(int iAttribute);
        int GetAttributeLevelCount(int iAttribute);
        string GetAttributeLevelLabel(int iAttribute, int iLevel);
        AttributeCodingMethod GetAttributeCodingMethod(int iAttribute);
        string GetAttributeCodingMethodString(AttributeCodingMethod enumCoding);

        /// <summary>
        /// The attribute as listed for choosing: its label with its coding and levels.
        /// </summary>
        string GetAttributeInfoString(int iAttribute);

        // Two-way interactions, by zero-based interaction and attribute index.
        void GetInteraction(int iIdx, ref int iAttribute1, ref int iAttribute2);
        bool SetInteraction(int iIdx, int iAttribute1, int iAttribute2);
        bool AddInteraction(int iAttribute1, int iAttribute2);
        /// <summary>
        /// Whether the two attributes interact already, in either order.
        /// </summary>
        bool DoesInteractionExist(int iAttribute1, int iAttribute2);
        /// <summary>
        /// The number of coded terms the interaction of the two attributes adds.
        /// </summary>
        int GetInteractionTermCount(int iAttribute1, int iAttribute2);
    }
}
