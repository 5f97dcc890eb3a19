/*
 * Enum numbering continue record kinds 0 to 4, with Empty as zero.
 */
namespace FarPoint.Excel
{
	internal enum ContinueRecordType
	{
		Empty = 0,
		SST = 1,
		DBCELL = 2,
		TXO1 = 3,
		TXO2 = 4
	}
}
