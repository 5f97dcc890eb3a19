/*
 * Byte codes for the data class of a formula token: reference, value or array, starting from 1.
 */
using System;
using System.ComponentModel;

namespace FarPoint.Excel
{
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public enum PtgDataType : byte
    {
        Reference = 0x01,
        Value = 0x02,

        Array = 0x03,
    }
}
