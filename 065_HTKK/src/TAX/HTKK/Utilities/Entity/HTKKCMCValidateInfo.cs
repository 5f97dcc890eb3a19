using System.Drawing;

namespace TAX.HTKK.Utilities.Entity
{
    /// <summary>
    /// Validation settings of a table column; ColorDefault is the back colour a cell returns to
    /// once an error mark is cleared.
    /// </summary>
    public class HTKKCMCValidateInfo
    {
        public Color ColorDefault { get; set; }

        public HTKKCMCValidateInfo()
        {
            ColorDefault = Color.White;
        }
    }
}
