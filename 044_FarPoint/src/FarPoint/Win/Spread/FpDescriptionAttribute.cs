using System;
using System.ComponentModel;
using System.Resources;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Specifies a localized description for a property, event or component.
	/// </summary>
	[AttributeUsage(AttributeTargets.All)]
	class FpDescriptionAttribute : DescriptionAttribute
	{
		private ResourceManager manager;
		private string descID;

		/// <summary>
		/// Initializes a new instance with the specified description ID.
		/// </summary>
		public FpDescriptionAttribute(string id)
		{
			// The key is stored as given and looked up lazily each time Description is read.
			descID = id;
			this.manager = new ResourceManager ("FarPoint.Win.Spread.Description", this.GetType().Assembly);
		}

		/// <summary>
		/// Gets the description for the attribute.
		/// </summary>
		public override string Description
		{
			// Reads the shared SpreadResources manager, not the one built in the constructor. A
			// missing manager or key gives an empty string, never null.
			get
			{
				string descStr = null;
				ResourceManager manager = SpreadResources.FolderErrorStrings;
				if (manager != null)
				{
					descStr = manager.GetString(descID);
				}
				if (descStr == null)
					return string.Empty;
				return descStr;
				}
		}
	}
}
