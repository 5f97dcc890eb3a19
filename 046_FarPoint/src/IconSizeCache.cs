/*
 * Loads icons from embedded resources, rounding a requested size down to one of seven standard
 * sizes and caching one icon per size in each instance. A static table built once maps every size
 * below the largest to its slot.
 */
using FarPoint.Win;
using FarPoint.Win.DPISupporting;
using FarPoint.Win.Spread;
using System.Drawing;
using System.Reflection;

internal class IconSizeCache
{
	private string _resourcePrefix;

	private static Assembly _ownAssembly;

	private Assembly _resourceAssembly;

	public const float ScaleDownFactor = 0.8f;

	public const float ScaleUpFactor = 1.2f;

	private static int[] _sizes;

	private static int[] _indecies;

	public static int MinIconSize;

	public static int MaxIconSize;

	private string _iconName;

	private Icon[] _icons = new Icon[_sizes.Length];

	static IconSizeCache()
	{
		_ownAssembly = typeof(IconSizeCache).Assembly;
		_sizes = new int[7]
		{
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
		// Maps each size below 128 to a slot: 0–23 go to 16, 24–31 to 24, and so on up to 96–127,
		// which go to 96.
		_indecies = new int[MaxIconSize];
		for (int i = 0; i < MinIconSize; i++)
			_indecies[i] = 0;
		int num = MinIconSize;
		for (int j = 1; j < _sizes.Length; j++)
		{
			int num2 = _sizes[j];
			for (int k = num; k < num2; k++)
			{
				_indecies[k] = j - 1;
			}
			num = num2;
		}
	}

	public IconSizeCache(string iconName, string resourcePrefix, Assembly assembly)
	{
		// The assembly is stored per instance, so each instance loads icons from its own assembly.
		_resourceAssembly = assembly;
		this._resourcePrefix = resourcePrefix;
		this._iconName = iconName;
	}

	public IconSizeCache(string iconName)
		: this(iconName, "FarPoint.Win.Spread.SpreadResources.CFIcons.", _ownAssembly)
	{
		this._iconName = iconName;
	}

	public Icon GetIcon(int size)
	{
		// A request of 40 loads the 32-pixel icon, and 128 or more gives 128. The size must be
		// zero or more. Each slot is loaded once through DPIUtils.GetIcon and then reused.
		int num = GetSizeIndex(size);
		size = _sizes[num];
		if (this._icons[num] == null)
		{
			this._icons[num] = DPIUtils.GetIcon(_resourceAssembly, this._resourcePrefix + this._iconName, size, size);
		}
		return this._icons[num];
	}

	private int GetSizeIndex(int size)
	{
		if (size >= _indecies.Length)
		{
			return _sizes.Length - 1;
		}
		return _indecies[size];
	}
}
