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
    }
}
