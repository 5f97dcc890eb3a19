using System;
using System.Globalization;

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// A cell holding whole numbers; text that is not a whole number is refused.
	/// </summary>
	[Serializable]
	public class IntegerCellType : GeneralCellType
	{
		public IntegerCellType()
		{
			ErrorMessage = "Integer";
		}

		public override string ValidateEditorValue(object value)
		{
			if (value == null || value.ToString().Trim().Length == 0)
				return null;
			int i;
			return int.TryParse(value.ToString().Trim(), NumberStyles.Integer, CultureInfo.CurrentCulture, out i) ? null : ErrorMessage;
		}

		public override object Parse(string s)
		{
			if (s == null || s.Trim().Length == 0)
				return null;
			int i;
			if (int.TryParse(s.Trim(), NumberStyles.Integer, CultureInfo.CurrentCulture, out i))
				return i;
			return base.Parse(s);
		}
	}
}
