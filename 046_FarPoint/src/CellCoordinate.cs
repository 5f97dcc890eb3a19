using System.Runtime.InteropServices;

/// <summary>
/// The defaults block passed to the spooler's OpenPrinter by the print preview dialog: data type,
/// device mode and requested access, in that order. The dialog passes 0 for the first two and the
/// access mask in Layer.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal struct CellCoordinate
{
    public int Row;
    public int Column;
    public int Layer;
}
