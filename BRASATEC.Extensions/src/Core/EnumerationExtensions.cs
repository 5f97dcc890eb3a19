namespace BRASATEC.Extensions.Core
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public static class EnumerationExtensions
    {
        /// <summary>
        /// The members of the enumeration, in declared order.
        /// </summary>
        public static IEnumerable<T> GetValues<T>()
        {
            return Enum.GetValues(typeof(T)).Cast<T>();
        }
    }
}
