/*
 * Declares a record type that adds one unsigned 32-bit Value.
 */
using FarPoint.PDF.Drawing.EMF.Records;

internal class ValueRecord6 : Record
{
	public uint Value;
}
