namespace BRASATEC.Data.ConjointAttributes
{
    /// <summary>
    /// A two-way interaction between attributes, by zero-based attribute index.
    /// </summary>
    public class AttributeInteraction
    {
        public int Attribute1 { get; private set; }
        public int Attribute2 { get; private set; }

        public AttributeInteraction(int iAttribute1, int iAttribute2)
        {
            Attribute1 = iAttribute1;
            Attribute2 = iAttribute2;
        }
    }
}
