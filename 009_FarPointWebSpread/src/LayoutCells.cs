namespace FarPoint.Web.Spread
{
	/// <summary>
	/// The cells of a layout template.
	/// </summary>
	public class LayoutCells
	{
		private LayoutTemplate layoutTemplate;

		internal LayoutCells(LayoutTemplate layoutTemplate)
		{
			this.layoutTemplate = layoutTemplate;
		}

		public LayoutCell this[int row, int column]
		{
			get { return new LayoutCell(layoutTemplate, row, column); }
		}
	}
}
