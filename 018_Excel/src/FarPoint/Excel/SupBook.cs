namespace FarPoint.Excel
{
	using System.Collections;
	/// <summary>
	/// 
	/// </summary>
	[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
	public class SupBook
	{
		/// <summary>
		/// Whether this sheet is the current book.
		/// </summary>
		public bool isCurrentBook;
		/// <summary>
		/// 
		/// </summary>
		public string fileName;
		/// <summary>
		/// 
		/// </summary>
		public int sheetCount;
		/// <summary>
		/// 
		/// </summary>
		public ArrayList sheetNames = new ArrayList ();
		/// <summary>
		/// 
		/// </summary>
		public SupBook ()
		{
		}
		/// <summary>
		/// 
		/// </summary>
		/// <param name="isCurrentBook"></param>
		public SupBook (bool isCurrentBook)
		{
			// The other constructor leaves this false; fileName and the sheet list are filled in
			// separately.
			this.isCurrentBook = isCurrentBook;
		}
	}
}
