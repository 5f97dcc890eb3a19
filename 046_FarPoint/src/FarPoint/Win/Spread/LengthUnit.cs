/*
 * Units for counting a length: characters, bytes or text elements.
 */
using System;

namespace FarPoint.Win.Spread
{
    public enum LengthUnit
    {
        Char,
        Byte,
        TextElement,
    }
}
