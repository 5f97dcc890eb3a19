/*
 * Carries render data for markers and bands. Each collection allocates its arrays once with length
 * n, leaves all slots null for callers to fill, and exposes the arrays themselves through getters.
 * BandCollection.GetBounds finds the 2D box around every non-null Band by folding both of its
 * endpoints into a running minimum and maximum on X and Y. Band keeps two 3D endpoints that are
 * fixed after construction, and the bounds ignore their Z values.
 */
using System;

namespace FarPoint.Win.Chart
{
	// Render information
	internal class MarkerCollection2 : CurveListBase
	{
		public MarkerCollection2(int n)
		{
			_arrows = new Arrow2[n];
			_averageInfos = new PaddedTextElement[n];
		}

		private Arrow2[] _arrows;
		public Arrow2[] Arrows
		{
			get
			{
				return _arrows;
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
	}

	// Render information
	internal class BandCollection : CurveListBase
	{
		public BandCollection(int n)
		{
			// Bands, Arrows and Items share length n; a negative n throws OverflowException at the
			// first allocation.
			_bands = new Band[n];
			_arrows = new Arrow2[n];
			_averageInfos = new PaddedTextElement[n];
		}

		private Band[] _bands;
		public Band[] Bands
		{
			get
			{
				return this._bands;
			}
		}

		private Arrow2[] _arrows;
		public Arrow2[] Arrows
		{
			get { return _arrows; }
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
			// With no bands, or only null slots, the returned rectangle sits at Single.MaxValue
			// with a negative width and height.
			float minX = Single.MaxValue, minY = Single.MaxValue;
			float maxX = Single.MinValue, maxY = Single.MinValue;

			for (int i = 0; i < this._bands.Length; ++i)
			{
				Band point = this._bands[i];
				if (point != null)
				{
					// For bands (0,2)-(5,7) and (1,-1)-(3,3), minX is 0, maxX 5, minY -1 and maxY
					// 7, so the box is at (0,-1) and sized 5 by 8.
					minX = Math.Min(minX, Math.Min(point.X1, point.X2));
					minY = Math.Min(minY, Math.Min(point.Y1, point.Y2));

					maxX = Math.Max(maxX, Math.Max(point.X1, point.X2));
					maxY = Math.Max(maxY, Math.Max(point.Y1, point.Y2));
				}
			}

			return new System.Drawing.RectangleF(minX, minY, maxX - minX, maxY - minY);
		}
	}

	// Render information
	internal class Band : CurveBase
	{
		#region 内部変数

		private float _x1;
		private float _y1;
		private float _z1;
		private float _x2;
		private float _y2;
		private float _z2;

		#endregion

		/// <summary>
		/// Band クラスの新しいインスタンスを初期化します。
		/// </summary>
		public Band(float x1, float y1, float z1, float x2, float y2, float z2)
		{
			// The setters are private, so a band's coordinates never change after this
			// constructor.
			this.X1 = x1;
			this.Y1 = y1;
			this.Z1 = z1;
			this.X2 = x2;
			this.Y2 = y2;
			this.Z2 = z2;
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
		#endregion
	}
}
