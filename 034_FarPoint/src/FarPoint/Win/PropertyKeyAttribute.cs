using System;
using System.ComponentModel;

namespace FarPoint.Win
{
	/// <summary>
	/// Description of a property or event, looked up by its key in the assembly's string table
	/// each time it is read. A key with no text gives an empty description.
	/// </summary>
	[AttributeUsage(AttributeTargets.All)]
	internal class PropertyKeyAttribute : DescriptionAttribute
	{
		private readonly string key;

		public PropertyKeyAttribute(string key)
		{
			this.key = key;
		}

		public string Key
		{
			get { return key; }
		}

		public override string Description
		{
			get
			{
				string text = FpWinResource.ResourceManager.GetString(key);
				return text ?? string.Empty;
			}
		}
	}
}
