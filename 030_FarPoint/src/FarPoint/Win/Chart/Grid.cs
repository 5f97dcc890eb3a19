using System;

namespace FarPoint.Win.Chart
{
	// Render information
	internal class Grid : GridBase
	{
		/// <summary>
		/// x is the first dimension and y the second, matching GetLength(0) and GetLength(1).
		/// </summary>
		public Grid(int x, int y)
		{
			_cells = new Quad3D[x, y];
		}

		private Quad3D[,] _cells;
		public Quad3D[,] Cells
		{
			get
			{
				return _cells;
			}
		}

		/// <summary>
		/// Gets the bounding box of the rendered objects.
		/// </summary>
		public System.Drawing.RectangleF GetBounds()
		{
			float minX = Single.MaxValue, minY = Single.MaxValue;
			float maxX = Single.MinValue, maxY = Single.MinValue;

			for (int i = 0; i < _cells.GetLength(0); ++i)
			{
				for (int j = 0; j < _cells.GetLength(1); ++j)
				{
					Quad3D point = _cells[i, j];
					// Null cells are skipped. If every cell is null, or either dimension is zero,
					// the start values remain and the width and height come out as negative
					// infinity.
					if (point != null)
					{
						minX = Math.Min(Math.Min(Math.Min(Math.Min(minX, point.X1), point.X2), point.X3), point.X4);
						minY = Math.Min(Math.Min(Math.Min(Math.Min(minY, point.Z1), point.Z2), point.Z3), point.Z4);

						maxX = Math.Max(Math.Max(Math.Max(Math.Max(maxX, point.X1), point.X2), point.X3), point.X4);
						maxY = Math.Max(Math.Max(Math.Max(Math.Max(maxY, point.Z1), point.Z2), point.Z3), point.Z4);
					}
				}
			}

			return new System.Drawing.RectangleF(minX, minY, maxX - minX, maxY - minY);
		}
	}

	// Render information
	internal class Quad3D : PlotBase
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
		private float _z3;
		private float _x4;
		private float _y4;
		private float _z4;

		#endregion

		/// <summary>
		/// Quad3D クラスの新しいインスタンスを初期化します。
		/// </summary>
		public Quad3D(float x1, float y1, float z1, float x2, float y2, float z2,
				float x3, float y3, float z3, float x4, float y4, float z4)
		{
			this.X1 = x1;
			this.Y1 = y1;
			this.Z1 = z1;
			this.X2 = x2;
			this.Y2 = y2;
			this.Z2 = z2;
			this.X3 = x3;
			this.Y3 = y3;
			this.Z3 = z3;
			this.X4 = x4;
			this.Y4 = y4;
			this.Z4 = z4;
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

		/// <summary>
		/// 3番目のレンダリングデータの Z 座標を取得します。
		/// </summary>
		public float Z3
		{
			get
			{
				return _z3;
			}
			private set
			{
				_z3 = value;
			}
		}

		/// <summary>
		/// 4番目のレンダリングデータの X 座標を取得します。
		/// </summary>
		public float X4
		{
			get
			{
				return _x4;
			}
			private set
			{
				_x4 = value;
			}
		}

		/// <summary>
		/// 4番目のレンダリングデータの Y 座標を取得します。
		/// </summary>
		public float Y4
		{
			get
			{
				return _y4;
			}
			private set
			{
				_y4 = value;
			}
		}

		/// <summary>
		/// 4番目のレンダリングデータの Z 座標を取得します。
		/// </summary>
		public float Z4
		{
			get
			{
				return _z4;
			}
			private set
			{
				_z4 = value;
			}
		}
		#endregion
	}
}
