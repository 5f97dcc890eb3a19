using System;
using System.Linq;

namespace BRASATEC.Data.VariableCoding.Core
{
    
    /// <summary>
    /// Maps between level values and 1-based level codes by linear interpolation, extrapolating
    /// from the end segments beyond either end.
    /// </summary>
    public static class ValueCodeMapping
    {

        /// <summary>
        /// values needs at least two entries; the order is judged from the first two only, and
        /// equal first two throw.
        /// </summary>
        public static double ToCode( this double val, double[] values )
        {
            int values_len = values.Length;
            int i;
            // The search stops at the first value past val in the list's direction; 0 means val
            // lies before the first value, and the length means it lies past the last.
            if ( values[0] < values[1] )
            {
                for ( i = 0; i < values_len; i++ )
                    if ( values[i] > val )
                        break;
            }
            else if ( values[0] > values[1] )
            {
                for ( i = 0; i < values_len; i++ )
                    if ( values[i] < val )
                        break;
            }
            else throw new Exception( "Error:  Assigned Level Values must be either ascending or descending." );

            double result = 0.0;
            // With values {10, 20, 40}: 30 gives 2 + 10/20 = 2.5, 5 gives 1 - 5/10 = 0.5, and 50
            // gives 3 + 10/20 = 3.5.
            if ( i == 0 )
                result = 1.0 - ( Math.Abs( values[0] - val ) / Math.Abs( values[1] - values[0] ) );
            else if ( i == values_len )
                result = ( values_len ) + ( Math.Abs( val - values[values_len - 1] ) / Math.Abs( values[values_len - 1] - values[values_len - 2] ) );
            else result = ( i ) + ( Math.Abs( val - values[i - 1] ) / Math.Abs( values[i] - values[i - 1] ) );
            return result;
        }

        /// <summary>
        /// Converts a level code to a level value. If the code is less than 1 (or greater than the number of levels),
        /// this function extrapolates beyond the given values.
        /// </summary>
        public static double ToValue( double code, double[] values )
        {
            double result = 0.0; // result
            double slope = 0.0;  // slope of current line segment
            double icept = 0.0;  // intercept of current line segment
            int values_len = values.Length;
            // Inverse of ToCode: with {10, 20, 40}, code 2.5 gives 20·2.5 - 20 = 30, code 0.5
            // gives 10·0.5 + 0 = 5, and code 3.5 gives 20·3.5 - 20 = 50.
            if ( code < 1 )
            {
                // extrapolate from first seg
                slope = ( values[1] - values[0] );
                icept = ( values[0] - slope );
            }
            else if ( code > values_len )
            {
                // extrapolate from last seg
                slope = ( values[values_len - 1] - values[values_len - 2] );
                icept = ( values[values_len - 1] - slope * values_len );
            }
            else
            {
                // interpolate line
                int i0 = Convert.ToInt32( Math.Floor( code ) ) - 1;
                int i2 = Convert.ToInt32( Math.Ceiling( code ) ) - 1;
                // A whole-number code returns the stored value exactly.
                if ( i0 == i2 )
                    return values[i0];
                slope = ( values[i2] - values[i0] );
                icept = ( values[i0] - slope * ( i0 + 1 ) );
            }
            result = slope * code + icept;
            return result;
        }

        public static bool IsExtrapolatedValue( this double val, double[] values )
        {
            // Uses Min and Max so that ascending and descending lists both work.
            return ( val < values.Min() || val > values.Max() );
        }

    }
}
