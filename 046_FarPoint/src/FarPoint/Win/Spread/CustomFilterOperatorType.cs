using System;
using System.ComponentModel;

namespace FarPoint.Win.Spread
{
    public enum CustomFilterOperatorType
    {
        // Summary:
        //     The selected column is equal to the value entered in the text box.
        Equal,
        //
        // Summary:
        //     The selected column is greater than the value entered in the text box.
        GreaterThan,
        //
        // Summary:
        //     The selected column is greater than or equal to the value entered in the
        //     text box.
        GreaterThanOrEqual,
        //
        // Summary:
        //     The selected column is less than the value entered in the text box.
        LessThan,
        //
        // Summary:
        //     The selected column is less than or equal to the value entered in the text
        //     box.
        LessThanOrEqual,
        //
        // Summary:
        //     The selected column is not equal to the value entered in the text box.
        NotEqual
    }
}
