/*
 * Carries text rendering data. TextLayout adds a padding value to the fields held by its TextShape
 * base, and LayoutFrame is a mutable rectangle with a list of series point entries.
 */
using System.Collections.Generic;

namespace FarPoint.Win.Chart
{
	internal class TextLayout : TextShape
	{
		/// <summary>
		/// The base constructor receives y before x and takes size after direction and index, so
		/// its argument order differs from this constructor's.
		/// </summary>
		public TextLayout(float value, float x, float y, float extent, FarPoint.Win.Chart.PaddingF padding, System.Drawing.SizeF size, FarPoint.Win.Chart.TextDirection direction, int index, System.Drawing.PointF[] points)
			: base(value, y, x, extent, direction, index, size, points)
		{
			_padding = padding;
		}

		private FarPoint.Win.Chart.PaddingF _padding;
		/// <summary>
		/// Returns the PaddingF given to the constructor; the direction goes to the base instead.
		/// </summary>
		public FarPoint.Win.Chart.PaddingF TextDirectionValue
		{
			get
			{
				return _padding;
			}
		}
	}

	/// <summary>
	/// Rendering information for run time.
	/// </summary>
	internal class LayoutFrame
	{
		private float _x;
		private float _y;
		private float _width;
		private float _height;
		List<SeriesPointInfo> _entries;

		public LayoutFrame()
		{
			// The list is created here and has no setter, so Entries is never null and callers add
			// to this one instance.
			_entries = new List<SeriesPointInfo>();
		}

		public float X
		{
			get
			{
				return _x;
			}
			set
			{
				_x = value;
			}
		}

		public float Y
		{
			get
			{
				return _y;
			}
			set
			{
				_y = value;
			}
		}

		public float Width
		{
			get
			{
				return _width;
			}
			set
			{
				_width = value;
			}
		}

		public float Height
		{
			get
			{
				return _height;
			}
			set
			{
				_height = value;
			}
		}

		public List<SeriesPointInfo> Entries
		{
			get
			{
				return _entries;
			}
		}
	}
}
