using System;

namespace BRASATEC.Desktop.WinForms.Data.Core
{
    /// <summary>
    /// Conversion routines that gracefully handle most types of bad input.
    /// </summary>
    public sealed class SafeConvert
    {
        /// <summary>
        /// Convert string to Int32
        /// </summary>
        /// <param name="str">string to convert</param>
        public static int ToInt32( string str )
        {
            // TryParse leaves 0 on failure, so null, empty, unparseable or overflowing text all
            // give 0, using the current culture's format.
            int i = 0;
            int.TryParse( str, out i );
            return i;
        }

        public static double ToDouble( string str )
        {
            double d = 0;
            double.TryParse( str, out d );
            return d;
        }

        public static double ToDouble( object obj )
        {
            try
            {
                return Convert.ToDouble( obj );
            }
            catch
            {
                return 0;
            }
        }
    }
}
