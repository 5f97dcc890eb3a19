using System;
using System.Collections.Generic;
using GrapeCity.Spreadsheet;
namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Represents a list of custom fill sequences.
	/// </summary>
	[Serializable]
	public class CustomFillSeriesList
	{
		SpreadView _spreadView;
		internal int initialCount;

		/// <summary>
		/// Initializes a new instance of a CustomFillSeriesList.
		/// </summary>
		public CustomFillSeriesList()
			: this(new RalraNo().ActiveView)
		{
		}

		internal CustomFillSeriesList(SpreadView spreadView)
		{
			_spreadView = spreadView;
			// Records the list count at creation; without an owner it is 0.
			initialCount = _spreadView.Owner == null ? 0 : _spreadView.Owner.Workbook.WorkbookSet.CustomListCount;
		}

		/// <summary>
		/// Removes all user-defined sequences from the end of the list.
		/// </summary>
		public void Reset()
		{
			WorkbookSet wbs = _spreadView.Owner.Workbook.WorkbookSet;
			// Deletes from the end and stops at the first list that refuses deletion, so lists
			// before it remain.
			for (int i = wbs.CustomListCount - 1; i >= 0; i--)
			{
				bool result = wbs.DeleteCustomList(i);
				if (result == false)
				{
					break;
				}
			}
		}

		/// <summary>
		/// Adds a new custom list to the collection.
		/// </summary>
		/// <param name="list">A string array of custom lists.</param>
		public void AddList(string[] list)
		{
			_spreadView.Owner.Workbook.WorkbookSet.AddCustomList(list);
		}

		/// <summary>
		/// Removes a list from the collection at a specified index.
		/// </summary>
		/// <param name="index">The index.</param>
		public void Remove(int index)
		{
			_spreadView.Owner.Workbook.WorkbookSet.DeleteCustomList(index);
		}

		/// <summary>
		/// Returns a list of custom series of data based on an index.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <returns>
		/// A list of custom series of data.
		/// </returns>
		public List<string> GetCustomList(int index)
		{
			// Returns a copy; changes to the returned list do not reach the workbook set.
			string[] list = _spreadView.Owner.Workbook.WorkbookSet.GetCustomListContents(index);
			if (list != null)
			{
				List<string> dataList = new List<string>();
				dataList.AddRange(list);
				return dataList;
			}
			return null;
		}

		/// <summary>
		/// Gets the custom series of data count.
		/// </summary>
		/// <value>
		/// The custom series of data count.
		/// </value>
		public int Count
		{
			get { return _spreadView.Owner.Workbook.WorkbookSet.CustomListCount; }
		}
	}
}
