namespace FarPoint.Web.Spread
{
	/// <summary>
	/// Handles the Changed event of a NamedStyleCollection.
	/// </summary>
	public delegate void NamedStyleCollectionEventHandler(object sender, NamedStyleCollectionEventArgs e);
}
