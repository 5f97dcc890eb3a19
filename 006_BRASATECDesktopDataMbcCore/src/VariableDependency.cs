using System.Xml.Serialization;

namespace BRASATEC.Desktop.Data.Mbc.Core
{
    /// <summary>
    /// Links two variables by index with a list of category indexes; two dependencies are equal
    /// when all three match in order.
    /// </summary>
    public class VariableDependency
    {
        public int Variable1 { get; set; }

        public int Variable2 { get; set; }

        public int[] Categories { get; set; }

        /// <summary>
        /// Neither argument may be null, nor either Categories array; a null throws
        /// NullReferenceException.
        /// </summary>
        public static bool Equals(VariableDependency vd1, VariableDependency vd2)
        {
            if (vd1.Variable1 != vd2.Variable1)
            {
                return false;
            }
            if (vd1.Variable2 != vd2.Variable2)
            {
                return false;
            }
            if (vd1.Categories.Length != vd2.Categories.Length)
            {
                return false;
            }
            for (var i = 0; i < vd1.Categories.Length; i++)
            {
                if (vd1.Categories[i] != vd2.Categories[i])
                {
                    return false;
                }
            }
            return true;
        }

        public override bool Equals(object o)
        {
            // The cast throws for objects of other types.
            return Equals(this, (VariableDependency)o);
        }

        public override int GetHashCode()
        {
            // Uses the reference hash, so equal instances can hash differently and hash-based
            // collections will not treat them as the same key.
            return base.GetHashCode();
        }

        public static bool operator ==(VariableDependency vd1, VariableDependency vd2)
        {
            // Comparing with null through == or != also throws, since Equals reads both sides'
            // fields.
            return Equals(vd1, vd2);
        }

        public static bool operator !=(VariableDependency vd1, VariableDependency vd2)
        {
            return !Equals(vd1, vd2);
        }

        public VariableDependency() { }

        public VariableDependency(int iVar1, int iVar2, int[] aiCategories)
        {
            Variable1 = iVar1;
            Variable2 = iVar2;
            Categories = aiCategories;
        }
    }
}
