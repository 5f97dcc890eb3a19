/*
 * Sort order backed by short: Ascending is 0 and the default, and Descending is 1.
 */
using System.Windows.Forms;

internal enum SortOrder2 : short
{
	Ascending = 0,
	Descending = 1
}
