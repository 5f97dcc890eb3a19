using System;
using System.Collections;

namespace FarPoint.Web.Spread.Model
{
	/// <summary>
	/// Represents a collection of rows.
	/// </summary>
	[Serializable()]
	public class Group
	{
		private string text = string.Empty;
		private int column = -1;
		/// <summary>
		/// This list can hold child Group objects as well as other entries, because the constructor
		/// adds each new group to its parent's Rows.
		/// </summary>
		private ArrayList rows = new ArrayList();

		/// <summary>
		/// A null parent marks a top-level group.
		/// </summary>
		private Group parent;
		private bool expanded = true;
		private bool ascending = true;

		private GroupDataModel target;

		/// <summary>
		/// Initializes a new instance of the Group class.
		/// </summary>
		public Group(GroupDataModel target, Group parent, int column, bool ascending)
			: this(target, parent, null, column, ascending) {}

		/// <summary>
		/// Initializes a new instance of the Group class.
		/// </summary>
		public Group(GroupDataModel target, Group parent, string text, int column, bool ascending)
		{
			this.parent = parent;
			this.text = text;
			this.column = column;
			this.target = target;
			this.ascending = ascending;
			// A group registers itself with its parent here, so constructing the same group twice
			// adds it twice. Nothing removes it later.
			if (parent != null) 
			{
				parent.Rows.Add(this);
			}
		}


		/// <summary>
		/// Gets or sets the text displayed in the group row.
		/// </summary>
		public string Text
		{
			get
			{
				return text;
			}
			set
			{
				text = value;
			}
		}

		/// <summary>
		/// Gets the wrapped rows.
		/// </summary>
		public ArrayList Rows
		{
			get
			{
				return rows;
			}
		}

		/// <summary>
		/// Gets the parent <see cref="Group"/> object.
		/// </summary>
		public Group Parent
		{
			get
			{
				return parent;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the group is expanded or closed.
		/// </summary>
		public bool Expanded
		{
			get
			{
				return expanded;
			}
			set
			{
				expanded = value;

				// The change is reported for the whole model, shown by the -1 coordinates, not for
				// a single row. This needs a non-null target, or setting the property throws
				// NullReferenceException.
				target.FireChanged(-1, -1, -1, -1, SheetDataModelEventType.ModelUpdated);
			}
		}

		/// <summary>
		/// Gets the index of the grouped column.
		/// </summary>
		public int Column
		{
			get
			{
				return column;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the group is sorted in ascending or descending order.
		/// </summary>
		public bool Ascending
		{
			get
			{
				return ascending;
			}
		}

		private int width;
		internal int Width
		{
			get
			{
				return width;
			}
			set
			{
				width = value;
			}
		}
	}
}
