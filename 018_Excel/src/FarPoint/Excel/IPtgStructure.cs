/*
 * An IBiff8Structure that carries a Ptg that can be read and written.
 */
using System;
using System.ComponentModel;

namespace FarPoint.Excel
{
    [CLSCompliantAttribute(false)]
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public interface IPtgStructure : IBiff8Structure
    {
        Ptg Ptg { get; set;}
    }
}
