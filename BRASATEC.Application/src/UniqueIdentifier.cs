namespace BRASATEC.Application
{
    using System;

    public static class UniqueIdentifier
    {
        /// <summary>
        /// A new identifier no other call returns: 32 hexadecimal digits, usable as a name for
        /// files and shared memory.
        /// </summary>
        public static string Generate()
        {
            return Guid.NewGuid().ToString("N");
        }
    }
}
