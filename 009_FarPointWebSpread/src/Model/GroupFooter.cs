using System;

namespace FarPoint.Web.Spread.Model
{
	/// <summary>
	/// Represents the footer of a group.
	/// </summary>
	[Serializable()]
	public class GroupFooter
	{
		private Group group;

		/// <summary>
		/// Initializes a new instance of the GroupFooter class.
		/// </summary>
		public GroupFooter()
		{
		}

		/// <summary>
		/// Initializes a new instance of the GroupFooter class.
		/// </summary>
		/// <param name="group">The parent <see cref="Group"/> object.</param>
		public GroupFooter(Group group) : this()
		{
			this.group = group;
		}


		/// <summary>
		/// Gets or sets the parent <see cref="Group"/> object.
		/// </summary>
		public Group Group
		{
			get
			{
				return group;
			}
			// The footer stores only this reference. The group has no link back to its footer.
			set
			{
				group = value;
			}
		}
	}
}
