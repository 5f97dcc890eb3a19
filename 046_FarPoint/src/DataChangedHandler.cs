/// <summary>
/// Handles PdfExporter.PreparePage, raised with a fresh copy of the page settings before each page
/// is created.
/// </summary>
internal delegate void DataChangedHandler(object sender, PdfPageSettingsEventArgs e);
