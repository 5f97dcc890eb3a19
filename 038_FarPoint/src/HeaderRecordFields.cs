/*
 * Declares an empty internal class that has no members.
 */
using FarPoint.PDF.Drawing.EMF.Records;

internal class HeaderRecordFields
{
}
