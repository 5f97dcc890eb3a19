using System;

using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
	#region RowClipInfoRange

	/// <summary>
	/// This is a helper class that store information about a block or group of rows.
	/// </summary>
	[Serializable]
	public class RowClipInfoRange
	{
        public RowClipInfoRange(int rowCount)
		{
			if (rowCount < 0)
			{
				// A negative count becomes a one-slot block rather than failing, so RowCount is
				// always at least zero; zero is kept as an empty block.
				rowCount = 1;
			}

			this.m_rowCount = rowCount;
            // The backing array is fixed at construction; later writes past RowCount throw from
            // Array.SetValue rather than growing it.
            m_rows = Array.CreateInstance(typeof(RowClipInfo), this.m_rowCount);
		}

        /// <summary>
        /// Gets or sets the RowClipInfo object at the specified index.
        /// </summary>
        public RowClipInfo this[int row]
		{
			get
			{
				// Negative indexes read as no row instead of throwing; indexes at or beyond
				// RowCount still throw.
				if (row < 0)
					return null;

                return (RowClipInfo)m_rows.GetValue(row);
			}
			set
			{
				// Writes at a negative index are dropped silently, matching the getter.
				if (row < 0)
					return;

				m_rows.SetValue(value, row);
			}
		}

        /// <summary>
        /// Gets the row count.
        /// </summary>
		public int RowCount
		{
			get { return m_rowCount; }
		}

        private int m_rowCount;
		private Array m_rows;
	}

	#endregion


	#region RowClipInfo

	/// <summary>
	/// This class stores information about a row.
	/// </summary>
	[Serializable]
	public class RowClipInfo
	{

        /// <summary>
        /// Gets or sets the error text.
        /// </summary>
		public string ErrorText
		{
			get { return m_errorText; }
			set { m_errorText = value; }
		}

        /// <summary>
        /// Gets or sets the collapsed.
        /// </summary>
		public bool Collapsed
		{
			get { return m_isCollapsed; }
			set { m_isCollapsed = value; }
		}

        /// <summary>
        /// Gets or sets the height.
        /// </summary>
		public float Height
		{
			get { return m_height; }
			set { m_height = value; }
		}


        /// <summary>
        /// Gets or sets the visible.
        /// </summary>
		public bool Visible
		{
			get { return m_visible; }
			set { m_visible = value; }
		}

        /// <summary>
        /// Gets or sets the resizable.
        /// </summary>
		public bool Resizable
		{
			get { return m_isResizable; }
			set { m_isResizable = value; }
		}

        /// <summary>
        /// Gets or sets the page break.
        /// </summary>
		public bool PageBreak
		{
			get { return m_pageBreak; }
			set { m_pageBreak = value; }
		}

        /// <summary>
        /// Gets or sets the merge policy.
        /// </summary>
		public MergePolicy MergePolicy
		{
			get { return m_mergePolicy; }
			set { m_mergePolicy = value; }
		}


        /// <summary>
        /// Gets or sets the name of the sheet.
        /// </summary>
		public string SheetName
		{
			get { return m_sheetName; }
			set { m_sheetName = value; }
		}


		#region private variables

		private string m_sheetName;
		private MergePolicy m_mergePolicy;
		private bool m_pageBreak;
		/// <summary>
		/// New rows start visible, resizable and 20 units high, so a copied row with untouched
		/// fields keeps these defaults.
		/// </summary>
		private bool m_visible = true;
		private bool m_isResizable = true;
		private float m_height = 20.0f;
		private string m_errorText;
		private bool m_isCollapsed;
		/// <summary>
		/// Set apart from Height, so a height assigned by the user can be told from the 20.0
		/// default.
		/// </summary>
		private bool m_bCustomHeight; // keeps track of custom height


        /// <summary>
        /// Gets or sets a value indicating whether this instance has custom height.
        /// </summary>
		internal bool HasCustomHeight
		{
			get { return this.m_bCustomHeight; }
			set { this.m_bCustomHeight = value; }
		}
		#endregion private variables

	}

	#endregion
}
