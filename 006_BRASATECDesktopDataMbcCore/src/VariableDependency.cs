/*
 * Links two variable indices with an array of category indices and gives the type value equality
 * over all three. The static Equals compares the fields in order, the overridden Equals and the ==
 * and != operators add null handling around it, and GetHashCode mixes the same values so equal
 * instances hash alike.
 */
using System.Xml.Serialization;

namespace BRASATEC.Desktop.Data.Mbc.Core
{
    public class VariableDependency
    {
        public int Variable1 { get; set; }

        public int Variable2 { get; set; }

        public int[] Categories { get; set; }

        /// <summary>
        /// Categories must match element by element in order, so {1,2} and {2,1} differ; both
        /// arguments must be non-null, which the override and operators check first.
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
            // Null or objects of other types are never equal to a dependency.
            var other = o as VariableDependency;
            return !ReferenceEquals(other, null) && Equals(this, other);
        }

        public override int GetHashCode()
        {
            // Combines the same values that Equals compares, so equal instances hash alike.
            unchecked
            {
                // Each step multiplies by 31 and adds the next value, e.g. Variable1 2, Variable2
                // 3, Categories {1} gives 2*31+3 = 65, then 65*31+1 = 2016; unchecked lets large
                // values wrap instead of throwing.
                var hash = Variable1 * 31 + Variable2;
                if (Categories != null)
                {
                    foreach (var c in Categories)
                    {
                        hash = hash * 31 + c;
                    }
                }
                return hash;
            }
        }

        public static bool operator ==(VariableDependency vd1, VariableDependency vd2)
        {
            // Null references are handled here, since Equals reads both sides' fields.
            if (ReferenceEquals(vd1, vd2))
            {
                // The same reference, including both null, is equal without reading any field.
                return true;
            }
            if (ReferenceEquals(vd1, null) || ReferenceEquals(vd2, null))
            {
                return false;
            }
            return Equals(vd1, vd2);
        }

        public static bool operator !=(VariableDependency vd1, VariableDependency vd2)
        {
            // Defined as the negation of == so the two operators agree, including on nulls.
            return !(vd1 == vd2);
        }

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor; Categories stays null until it
        /// is set.
        /// </summary>
        public VariableDependency() { }

        public VariableDependency(int iVar1, int iVar2, int[] aiCategories)
        {
            Variable1 = iVar1;
            Variable2 = iVar2;
            Categories = aiCategories;
        }
    }
}
