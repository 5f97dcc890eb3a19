/*
 * Wedge labelling choices: a percent or count placed at the end or centre of a wedge. The
 * Description texts serve as display names for MyEnumValuesConverter.
 */
namespace Rose.Net
{
    using Microsoft.VisualBasic.CompilerServices;
    using System.ComponentModel;



    public enum enumRoseWedgeLabels
    {
        [Description("No lable")]
        None,
        [Description("% at end of wedge")]
        EndPercent,
        [Description("Count at end of wedge")]
        EndCount,
        [Description("% centered in wedge")]
        CenteredPercent,
        [Description("Count centered in wedge")]
        CenteredCount
    }
}
