/*
 * Event data that carries one integer index, set by the constructor through the Index property.
 * The setter is internal, so code in the same assembly can still change the value after
 * construction.
 */
using System;
using System.Windows.Forms;
using GrapeCity.Spreadsheet;
using System.Security;
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using System.Security.Permissions;
using System.Drawing.Imaging;
using GrapeCity.Spreadsheet.NumberProcessing;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Shape;
using GrapeCity.Spreadsheet.Network;
using GrapeCity.Spreadsheet.DataBinding;
using GrapeCity.Spreadsheet.WorkbookThemes;




internal class IndexEventArgs : EventArgs
{
    private int _index;

    internal int Index
    {
        get
        {
            return _index;
        }
        set
        {
            _index = value;
        }
    }

    public IndexEventArgs(int index)
    {
        Index = index;
    }
}
