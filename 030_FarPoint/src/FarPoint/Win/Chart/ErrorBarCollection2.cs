/*
 * Stores error-bar geometry and matching text items in null-filled arrays of length n, and
 * measures the 2D box the error bars span. Each ErrorBar is fixed at construction through private
 * setters and carries three points. The first two points have a Z value, and the third has only X
 * and Y. GetBounds walks the array, skips empty slots, and widens a running min and max with all
 * three points of each bar, ignoring Z.
 */
using System;

namespace FarPoint.Win.Chart
{
	// Render information
	internal class ErrorBarCollection2 : ShapeListBase
	{
		public ErrorBarCollection2(int n)
		{
			_errorBars = new ErrorBar[n];
			// Items has the same length n as ErrorBars, so index i in each can refer to one bar.
			_averageInfos = new PaddedTextElement[n];
		}

		private ErrorBar[] _errorBars;
		public ErrorBar[] ErrorBars
		{
			get
			{
				return _errorBars;
			}
		}

		private PaddedTextElement[] _averageInfos;
		public PaddedTextElement[] Items
		{
			get
			{
				return _averageInfos;
			}
		}

		/// <summary>
		/// Gets the bounding box of the rendered objects.
		/// </summary>
		public System.Drawing.RectangleF GetBounds()
		{
			// An empty or all-null array leaves these start values in place, giving X and Y of
			// Single.MaxValue with a negative width and height.
			float minX = Single.MaxValue, minY = Single.MaxValue;
			float maxX = Single.MinValue, maxY = Single.MinValue;

			for (int i = 0; i < this._errorBars.Length; ++i)
			{
				ErrorBar point = this._errorBars[i];
				if (point != null)
				{
					// The third point counts too: a bar from (2,3) to (2,9) with a third point at
					// (0,5) lowers minX to 0.
					minX = Math.Min(minX, Math.Min(point.X3, Math.Min(point.X1, point.X2)));
					minY = Math.Min(minY, Math.Min(point.Y3, Math.Min(point.Y1, point.Y2)));

					maxX = Math.Max(maxX, Math.Max(point.X3, Math.Max(point.X1, point.X2)));
					maxY = Math.Max(maxY, Math.Max(point.Y3, Math.Max(point.Y1, point.Y2)));
				}
			}

			// For that bar alone, the result is at (0,3) with width 2 and height 6.
			return new System.Drawing.RectangleF(minX, minY, maxX - minX, maxY - minY);
		}
	}

	// Render information
	internal class ErrorBar : ShapeBase
	{
		#region 内部変数

		private float _x1;
		private float _y1;
		private float _z1;
		private float _x2;
		private float _y2;
		private float _z2;
		private float _x3;
		private float _y3;

		#endregion

		/// <summary>
		/// ErrorBar クラスの新しいインスタンスを初期化します。
		/// </summary>
		public ErrorBar(float x1, float y1, float z1, float x2, float y2, float z2,
				float x3, float y3)
		{
			this.X1 = x1;
			this.Y1 = y1;
			this.Z1 = z1;
			this.X2 = x2;
			this.Y2 = y2;
			this.Z2 = z2;
			this.X3 = x3;
			this.Y3 = y3;
		}

		#region プロパティ

		/// <summary>
		/// 1番目のレンダリングデータの X 座標を取得します。
		/// </summary>
		public float X1
		{
			get
			{
				return _x1;
			}
			private set
			{
				_x1 = value;
			}
		}

		/// <summary>
		/// 1番目のレンダリングデータの Y 座標を取得します。
		/// </summary>
		public float Y1
		{
			get
			{
				return _y1;
			}
			private set
			{
				_y1 = value;
			}
		}


		/// <summary>
		/// 1番目のレンダリングデータの Z 座標を取得します。
		/// </summary>
		public float Z1
		{
			get
			{
				return _z1;
			}
			private set
			{
				_z1 = value;
			}
		}

		/// <summary>
		/// 2番目のレンダリングデータの X 座標を取得します。
		/// </summary>
		public float X2
		{
			get
			{
				return _x2;
			}
			private set
			{
				_x2 = value;
			}
		}

		/// <summary>
		/// 2番目のレンダリングデータの Y 座標を取得します。
		/// </summary>
		public float Y2
		{
			get
			{
				return _y2;
			}
			private set
			{
				_y2 = value;
			}
		}

		/// <summary>
		/// 2番目のレンダリングデータの Z 座標を取得します。
		/// </summary>
		public float Z2
		{
			get
			{
				return _z2;
			}
			private set
			{
				_z2 = value;
			}
		}

		/// <summary>
		/// 3番目のレンダリングデータの X 座標を取得します。
		/// </summary>
		public float X3
		{
			get
			{
				return _x3;
			}
			private set
			{
				_x3 = value;
			}
		}

		/// <summary>
		/// 3番目のレンダリングデータの Y 座標を取得します。
		/// </summary>
		public float Y3
		{
			get
			{
				return _y3;
			}
			private set
			{
				_y3 = value;
			}
		}

		#endregion
	}
}
