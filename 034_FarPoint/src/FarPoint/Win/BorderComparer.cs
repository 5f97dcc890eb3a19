using System;
using System.Drawing;

namespace FarPoint.Win
{
	/// <summary>
	/// The comparisons the borders order themselves by.
	/// </summary>
	internal static class BorderComparer
	{
		/// <summary>
		/// Settles the cases decided without looking at the borders' fields: obj null (this one is
		/// greater), the same object (equal) or another type (ordered by type name). Returns false,
		/// with result 0, only when obj is another border of the same type.
		/// </summary>
		public static bool CompareBase(object border, object obj, out int result)
		{
			if (obj == null)
			{
				result = 1;
				return true;
			}
			if (ReferenceEquals(border, obj))
			{
				result = 0;
				return true;
			}
			Type a = border.GetType();
			Type b = obj.GetType();
			if (a != b)
			{
				result = string.CompareOrdinal(a.FullName, b.FullName);
				if (result == 0)
				{
					result = a.GetHashCode().CompareTo(b.GetHashCode());
				}
				return true;
			}
			result = 0;
			return false;
		}

		/// <summary>
		/// Orders colors by their ARGB value, so a named color equals the same color given by
		/// its components.
		/// </summary>
		public static int CompareColor(Color a, Color b)
		{
			return a.ToArgb().CompareTo(b.ToArgb());
		}

		/// <summary>
		/// Orders two (possibly null) borders: null first, then by the borders' own ordering.
		/// </summary>
		public static int CompareBorders(IBorder a, IBorder b)
		{
			if (a == null || b == null)
			{
				return (a == null ? 0 : 1) - (b == null ? 0 : 1);
			}
			IComparable comparable = a as IComparable;
			if (comparable != null)
			{
				return comparable.CompareTo(b);
			}
			int result;
			CompareBase(a, b, out result);
			return result;
		}

		/// <summary>
		/// Orders two sides of complex borders by style, drawing, width, color, dash and stripes.
		/// </summary>
		public static int CompareSides(ComplexBorderSide a, ComplexBorderSide b)
		{
			if (a == null || b == null)
			{
				return (a == null ? 0 : 1) - (b == null ? 0 : 1);
			}
			int result;
			if ((result = a.Style.CompareTo(b.Style)) != 0)
			{
				return result;
			}
			if ((result = a.Draw.CompareTo(b.Draw)) != 0)
			{
				return result;
			}
			if ((result = a.Width.CompareTo(b.Width)) != 0)
			{
				return result;
			}
			if ((result = CompareColor(a.Color, b.Color)) != 0)
			{
				return result;
			}
			if ((result = a.DashStyle.CompareTo(b.DashStyle)) != 0)
			{
				return result;
			}
			if ((result = CompareValues(a.DashPattern, b.DashPattern)) != 0)
			{
				return result;
			}
			return CompareValues(a.CompoundArray, b.CompoundArray);
		}

		private static int CompareValues(float[] a, float[] b)
		{
			int result = a.Length.CompareTo(b.Length);
			for (int i = 0; result == 0 && i < a.Length; i++)
			{
				result = a[i].CompareTo(b[i]);
			}
			return result;
		}
	}
}
