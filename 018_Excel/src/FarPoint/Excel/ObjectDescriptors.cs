using System;
using System.Collections.Generic;

namespace FarPoint.Excel
{
    /// <summary>The names of the package parts a deserializer has taken in as objects of the workbook (charts and their parts).</summary>
    public class ObjectDescriptors
    {
        private readonly HashSet<string> partNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Records that the named part was read.</summary>
        public void AddDescriptor(string partName)
        {
            partNames.Add(partName);
        }
    }
}
