/// <summary>
/// Export formats Text, Csv and Excel, numbered 0 to 2, with Text as the default.
/// </summary>
internal enum ExportFormat
{
	Text = 0,
	Csv = 1,
	Excel = 2
}
