/*
 * An attribute, allowed several times on one property or enum, that stores two strings: an enum
 * value's text and the display name paired with it. Both are kept exactly as given, with no checks
 * for null or duplicates.
 */
using System;

namespace FarPoint.Win.Spread.Chart
{
	/// <include file='Doc/EnumFriendlyAttribute.xml' path='FarPoint.Win.Spread.Chart/EnumFriendlyAttribute/class[@name="EnumFriendlyAttribute"]/*'/>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Enum,
	AllowMultiple = true)]
	internal sealed class EnumFriendlyAttribute : System.Attribute
	{
		private string enumValue;
		private string displayName;
        /// <include file='Doc/EnumFriendlyAttribute.xml' path='FarPoint.Win.Spread.Chart/EnumFriendlyAttribute/Construtor[@name="Default"]/*'/>
		public EnumFriendlyAttribute()
		{
			// Leaving both null here lets a usage fill them through the settable properties as
			// named attribute arguments instead.
			this.enumValue=null;
			this.displayName=null;
		}
        /// <include file='Doc/EnumFriendlyAttribute.xml' path='FarPoint.Win.Spread.Chart/EnumFriendlyAttribute/Construtor[@name="enumValue"]/*'/>
		public EnumFriendlyAttribute(string enumValue,string displayName)
		{
			// Stored as passed; the pairing is only meaningful if both strings are supplied
			// together.
			this.enumValue=enumValue;
			this.displayName=displayName;
		}
        /// <include file='Doc/EnumFriendlyAttribute.xml' path='FarPoint.Win.Spread.Chart/EnumFriendlyAttribute/property[@name="EnumValue"]/*'/>
		public string EnumValue
		{
			get{return this.enumValue;}
			set{this.enumValue=value;}
		}
        /// <include file='Doc/EnumFriendlyAttribute.xml' path='FarPoint.Win.Spread.Chart/EnumFriendlyAttribute/property[@name="DisplayName"]/*'/>
		public string DisplayName
		{
			get{return this.displayName;}
			set{this.displayName=value;}
		}
	}
}
