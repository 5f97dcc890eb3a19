/*
 * Loads one icon resource at a fixed set of standard pixel sizes and caches one icon per size. A
 * requested size is rounded down to the nearest standard size. Sizes below the smallest become the
 * smallest, and sizes at or above the largest become the largest. The first request for a size
 * loads it from the assembly through DPIUtils.GetIcon, and later requests return the cached
 * object.
 */
using System.Drawing;
using System.Reflection;

internal class DpiIconCache
{
	private string _resourceDir;

	private static System.Reflection.Assembly _defaultAssembly;

	private System.Reflection.Assembly _assembly;

	public const float MinScaleFactor = 0.8f;

	public const float MaxScaleFactor = 1.2f;

	private static int[] _sizes;

	private static int[] _sizeIndex;

	public static int MinIconSize;

	public static int MaxIconSize;

	private string _iconFile;

	/// <summary>
	/// Sized from _sizes, which the static constructor fills before any instance field initializer
	/// runs.
	/// </summary>
	private System.Drawing.Icon[] _icons = new System.Drawing.Icon[_sizes.Length];

	static DpiIconCache()
	{
		_defaultAssembly = typeof(DpiIconCache).Assembly;
		_sizes = new int[]{
			16,
			24,
			32,
			48,
			64,
			96,
			128
		};
		MinIconSize = _sizes[0];
		MaxIconSize = _sizes[_sizes.Length - 1];
		// Maps each pixel size below the largest to an index into _sizes, rounding down: 40 falls
		// in 32..47 and maps to 32.
		_sizeIndex = new int[MaxIconSize];
		for (int i = 0; i < MinIconSize; i++)
		{
			_sizeIndex[i] = 0;
		}
		int num = MinIconSize;
		for (int i = 1; i < _sizes.Length; i++)
		{
			int num1 = _sizes[i];
			for (int j = num; j < num1; j++)
			{
				_sizeIndex[j] = i - 1;
			}
			num = num1;
		}
	}

	public DpiIconCache(string theIconFile, string resourceDir, System.Reflection.Assembly asm)
	{
		_assembly = asm;
		this._resourceDir = resourceDir;
		this._iconFile = theIconFile;
	}

	public DpiIconCache(string theIconFile) : this(theIconFile, "FarPoint.Win.Spread.SpreadResources.CFIcons.", _defaultAssembly) 
	{
		this._iconFile = theIconFile;
	}

	public System.Drawing.Icon GetIcon(int theSmallDimension)
	{
		int num = GetSizeIndex(theSmallDimension);
		theSmallDimension = _sizes[num];
		if (this._icons[num] == null)
		{
			this._icons[num] = FarPoint.Win.DPISupporting.DPIUtils.GetIcon(_assembly, this._resourceDir + this._iconFile, theSmallDimension, theSmallDimension);
		}
		return this._icons[num];
	}

	private int GetSizeIndex(int theSmallDimension)
	{
		if (theSmallDimension >= _sizeIndex.Length)
		{
			return _sizes.Length - 1;
		}
		return _sizeIndex[theSmallDimension];
	}
}
