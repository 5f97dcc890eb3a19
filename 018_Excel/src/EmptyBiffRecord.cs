/*
 * Adds only a parameterless constructor that calls the base constructor.
 */
using FarPoint.Excel;

internal class EmptyBiffRecord : _em
{
	public EmptyBiffRecord()
		: base()
	{
	}
}
