// Stand-in for AjaxControlToolkit.FilterTypes: the kinds of characters a filtered text box lets through.
using System;

namespace AjaxControlToolkit
{
    [Flags]
    public enum FilterTypes
    {
        Custom = 1,
        Numbers = 2,
        UppercaseLetters = 4,
        LowercaseLetters = 8
    }
}
