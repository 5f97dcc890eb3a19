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
    }
}
