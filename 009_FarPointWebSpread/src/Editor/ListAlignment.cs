namespace FarPoint.Web.Spread.Editor
{
	/// <summary>
	/// Specifies how elements in a list are arranged.
	/// </summary>
	public enum ListAlignment : short
	{
		/// <summary>
		/// Elements are situated left aligned in a list. 
		/// </summary>
		Left,
		/// <summary>
		/// Elements are situated right aligned in a list. 
		/// </summary>
		Right,
	}
}
