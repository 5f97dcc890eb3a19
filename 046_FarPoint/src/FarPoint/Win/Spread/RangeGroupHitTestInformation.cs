/*
 * Hit test result for range group areas. The corner, row bar, column bar and row panel flags
 * decide how one shared level and index pair is reported. Any hit matching none of these four
 * flags counts as the column panel.
 */
namespace FarPoint.Win.Spread;

public class RangeGroupHitTestInformation
{
	internal bool CornerHit;

	internal bool RowBarHit;

	internal bool ColumnBarHit;

	internal bool RowPanelHit;

	internal int LevelValue = -1;

	internal int IndexValue = -1;

	private bool _inRangeGroupButton;

	public bool InRangeGroupButton
	{
		get
		{
			return _inRangeGroupButton;
		}
		internal set
		{
			_inRangeGroupButton = value;
		}
	}

	public bool InCorner => CornerHit;

	public bool InRowBar => RowBarHit;

	public bool InColumnBar => ColumnBarHit;

	public bool InRowPanel => RowPanelHit;

	/// <summary>
	/// True only when all four flags are false, so a default instance reports a column panel hit.
	/// </summary>
	public bool InColumnPanel
	{
		get
		{
			if (!CornerHit && !RowBarHit && !ColumnBarHit)
			{
				return !RowPanelHit;
			}
			return false;
		}
	}

	public int RowLevel
	{
		get
		{
			if (RowBarHit || RowPanelHit)
			{
				return LevelValue;
			}
			return -1;
		}
	}

	public int RowIndex
	{
		get
		{
			if (RowBarHit || RowPanelHit)
			{
				return IndexValue;
			}
			return -1;
		}
	}

	/// <summary>
	/// The row and column getters share LevelValue and IndexValue. For example, with RowBarHit true
	/// and LevelValue 2, RowLevel is 2 and ColumnLevel is -1.
	/// </summary>
	public int ColumnLevel
	{
		get
		{
			if (ColumnBarHit || InColumnPanel)
			{
				return LevelValue;
			}
			return -1;
		}
	}

	public int ColumnIndex
	{
		get
		{
			if (ColumnBarHit || InColumnPanel)
			{
				return IndexValue;
			}
			return -1;
		}
	}

	public RangeGroupHitTestInformation()
	{
		CornerHit = false;
		RowBarHit = false;
		ColumnBarHit = false;
		RowPanelHit = false;
		LevelValue = -1;
		IndexValue = -1;
	}
}
