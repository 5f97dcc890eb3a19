/*
 * Holds four parallel slots of text, code, color, kind and ratio in public arrays. The getters for
 * text, color, kind and ratio return an empty default instead of indexing for any index of 4 or
 * more. The class converts nothing, as ParseText and FormatValue return null.
 */
using System.Drawing;

internal class StyleTable : MaskFormatterBase
{
	public const int Slot0 = 0;
	public const int Slot1 = 1;
	public const int Slot2 = 2;
	public const int Slot3 = 3;
	public const int Slot4 = 4;

	public override object ParseText(string str)
	{
		return null;
	}

	public override string FormatValue(object obj)
	{
		return null;
	}

	public string GetText(int index)
	{
		if (index < 4)
			return Texts[index];
		return null;
	}

	public Color GetColor(int index)
	{
		if (index < 4)
			return Colors[index];
		return Color.Empty;
	}

	public int GetKindValue(int index)
	{
		// The kind comes back as its number, e.g. Third gives 3.
		if (index < 4)
			return (int)Kinds[index];
		return 0;
	}

	public double GetRatio(int index)
	{
		if (index < 4)
			return Ratios[index];
		return 0d;
	}

	public string[] Texts = new string[4];
	public int[] Codes = new int[4];
	public Color[] Colors = new Color[4];
	public ItemKind[] Kinds = new ItemKind[4];
	public double[] Ratios = new double[4];

	public enum ItemKind
	{
		None2 = 0,
		First = 1,
		Second = 2,
		Third = 3,
		Fourth = 4,
		Fifth = 5,
		Sixth = 6,
	}
}
