namespace BRASATEC.Extensions.Core
{
    using System.Collections.Generic;
    using System.Linq;

    public static class EnumerableExtensions
    {
        /// <summary>
        /// The sequence as an array: the same instance when it already is one, else a new array.
        /// </summary>
        public static T[] AsArray<T>(this IEnumerable<T> source)
        {
            return source as T[] ?? source.ToArray();
        }

        /// <summary>
        /// Whether both sequences hold equal items in the same order; false when the other is null.
        /// </summary>
        public static bool CompareTo<T>(this IEnumerable<T> source, IEnumerable<T> other)
        {
            return other != null && source.SequenceEqual(other);
        }
    }
}
