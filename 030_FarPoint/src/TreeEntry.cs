using System.Collections.Generic;


using FarPoint.Win.Chart;

/// <summary>
/// One node in the tree layout. Its children start as an empty list.
/// </summary>
internal class TreeEntry
{
	private int key;
	private LayoutMetrics item;
	private PaddedTextElement label;
	private List<TreeEntry> children;
	private ChartTreeNode node;
	private int level;
	public ChartTreeNode Node
	{
		get
		{
			return node;
		}
		set
		{
			node = value;
		}
	}
	public int Level
	{
		get
		{
			return level;
		}
	}
	/// <summary>
	/// The second parameter is not stored.
	/// </summary>
	public TreeEntry(int key, int reserved, int level)
	{
		this.key = key;
		children = new List<TreeEntry>();
		this.level = level;
	}
	public int Key
	{
		get
		{
			return key;
		}
	}
	public List<TreeEntry> Children
	{
		get
		{
			return children;
		}
	}
	public LayoutMetrics Item
	{
		get
		{
			return item;
		}
		set
		{
			item = value;
		}
	}
	public PaddedTextElement Label
	{
		get
		{
			return label;
		}
		set
		{
			label = value;
		}
	}
}
