/*
 * Resolves description text from resources: the string given to the constructor is used as a
 * resource key. The text is looked up through one static ResourceManager shared by all instances
 * and set on first use. A missing key or a failed lookup yields an empty string, which is also
 * stored in DescriptionValue.
 */
using System;
using System.ComponentModel;
using System.Resources;

namespace FarPoint.Win.Spread.CellType.BarCode
{
	// This attribute allows localization from resource files (.resx).
	[AttributeUsage(AttributeTargets.All)]
	internal class LocalizedDescriptionAttribute : DescriptionAttribute
	{
		private static ResourceManager resourceManager;

		public LocalizedDescriptionAttribute(string description)
			: base(description)
		{
		}

		public override string Description
		{
			get
			{
				if (resourceManager == null)
				{
					Type type = base.GetType();
					resourceManager = SpreadResources.ResourceStrings2;
				}

				try
				{
					string text = resourceManager.GetString(base.Description);
					// A key with no resource entry gives "" rather than null.
					text = (text == null) ? "" : text;
					base.DescriptionValue = text;
					return text;
				}
				catch
				{
					return ((base.DescriptionValue = ""));
				}
			}

		}
	}
}
