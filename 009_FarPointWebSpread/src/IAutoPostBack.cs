namespace FarPoint.Web.Spread
{
	/// <summary>
	/// Implemented by cell types whose editor can post the page back as soon as it changes.
	/// </summary>
	public interface IAutoPostBack
	{
		bool AutoPostBack { get; set; }
	}
}
