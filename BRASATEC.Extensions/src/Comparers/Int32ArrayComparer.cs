namespace BRASATEC.Extensions.Comparers
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Compares int arrays by content, so that separately built arrays holding the same numbers
    /// find the same dictionary entry.
    /// </summary>
    public class Int32ArrayComparer : IEqualityComparer<int[]>
    {
        public bool Equals(int[] x, int[] y)
        {
            if (ReferenceEquals(x, y))
            {
                return true;
            }
            return x != null && y != null && x.SequenceEqual(y);
        }

        public int GetHashCode(int[] obj)
        {
            unchecked
            {
                int hash = 17;
                foreach (int value in obj)
                {
                    hash = hash * 31 + value;
                }
                return hash;
            }
        }
    }
}
