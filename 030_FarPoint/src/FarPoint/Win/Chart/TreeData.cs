using System;
using System.Collections;
using System.Collections.Generic;

namespace FarPoint.Win.Chart
{
	/// <summary>
	/// Represents the TreeChart specific properties.
	/// </summary>
	/// <example>
	/// <code>
	/// Dim strTreeData As String = String.Join("" + ControlChars.Tab, {"A", "B", "1", "2", "11", "12", "111", "112", "21", "22", "121", "122", "221", "222"}) + ControlChars.Tab
	/// Dim dblTreeValues As String = String.Join("" + ControlChars.Tab, {"", "", "10", "20", "31.25", "32", "41.666666666666664", "42", "33", "100", "33.333333333333336", "22", "33.333333333333336", "22"})
	/// 
	///   Me.rallaTec1.DataSeries(0).TreeData = New GrapeCity.Win.Spread.Chart.TreeData(New GrapeCity.Win.Spread.Chart.StringCollectionCollection(strTreeData), _
	/// 	   New GrapeCity.Win.Spread.Chart.DoubleCollection(dblTreeValues), GrapeCity.Win.Chart.SortType.None)
	/// 
	/// </code>
	/// </example>
	[Serializable()]
	internal class TreeData : ICloneable
	{
		bool useValue;

		int lastLevel;

		private ChartTreeNode tree;
		internal bool TreeDirty;

		private StringCollectionCollection category;
		private DoubleCollection values;

		private IList<ChartTreeNode> linearArray;

		internal SortType Sort;

		bool Stacked;
		private string[][] _separated;

		public int TreeLevel
		{
			get
			{
				// Every tree-backed getter rebuilds lazily when the data is dirty, so readers
				// always see a tree that matches the current categories and values.
				if (TreeDirty) { BuildTree(); }
				return lastLevel;
			}
		}

		internal void SeriesRangeChanged()
		{
			TreeDirty = true;
		}

		public StringCollectionCollection Categories
		{
			get
			{
				return category;
			}
		}

		public DoubleCollection Values
		{
			get
			{
				return values;
			}
		}

		public ChartTreeNode RootNode
		{
			get
			{
				if (TreeDirty) { BuildTree(); }
				return tree;
			}
		}

		public IList<ChartTreeNode> LinearArray
		{
			get
			{
				if (TreeDirty) { BuildTree(); }
				return linearArray;
			}
		}

		/// <summary> Initializes a new instance of the TreeData class.
		/// 
		/// </summary>
		/// <param name="categoryInfo">the category definition.
		///  u This parameter is a StringCollectionCollection.
		///  u Every sub node is sperated by ControlChars.Tab.
		///  u The format of sub tree order should be same 
		/// </param>
		/// <param name="values">the values of the treechart.
		///  u If there is a NAN value, the sub nodes will be considered as a child and old child node will be considered as a parent.
		///  <example>
		///             
		///  <code>        
		/// Dim strTreeData As String = "A" + ControlChars.Tab + "B" + ControlChars.Tab + "1" + ControlChars.Tab + "2" + ControlChars.Tab + "11" + ControlChars.Tab + "12" + ControlChars.Tab + "111" + ControlChars.Tab + "112" + ControlChars.Tab + "21" + ControlChars.Tab + "22" + ControlChars.Tab + "121" + ControlChars.Tab + "122" + ControlChars.Tab + "221" + ControlChars.Tab + "222" + ControlChars.Tab
		/// Dim dblTreeValues As String = "" + ControlChars.Tab + "" + ControlChars.Tab + "" + ControlChars.Tab + "10" + ControlChars.Tab + "20" + ControlChars.Tab + "31.25" + ControlChars.Tab + "32" + ControlChars.Tab + "41.666666666666664" + ControlChars.Tab + "42" + ControlChars.Tab + "33" + ControlChars.Tab + "100" + ControlChars.Tab + "33.333333333333336" + ControlChars.Tab + "22" + ControlChars.Tab + "33.333333333333336" + ControlChars.Tab + "22" + ControlChars.Tab
		/// 
		///   Me.rallaTec1.DataSeries(0).TreeData = New GrapeCity.Win.Chart.TreeData(New GrapeCity.Win.Chart.StringCollectionCollection(strTreeData), New GrapeCity.Win.Chart.DoubleCollection(dblTreeValues), GrapeCity.Win.Chart.SortType.None)
		///  </code>
		///  </example>
		///  u In the above code, A & B are parent-child as there are NAN value for A & B, 1 & 2 are parent-child of B
		///  u Values of GrandParent=shown in legend, parent can have their values=sum of children or one of children is considered as a parent.
		///  
		///  There are several ways to render parent legend, that can be specified using 
		///  In the above code, Values are specified for child nodes and they denotes the summation of child node values as Parent legend values.
		/// 
		/// </param>
		/// <param name="sort">the sort type of values.</param>
		public TreeData(StringCollectionCollection categoryInfo, DoubleCollection values, SortType sort, bool useValue)
			: this(categoryInfo, values, sort, useValue, false) { }

		/// <summary>
		/// Both collections get change handlers, so neither may be null; a change to either marks
		/// the tree dirty and raises TreeDataChanged.
		/// </summary>
		public TreeData(StringCollectionCollection categoryInfo, DoubleCollection values, SortType sort, bool useValue, bool isStacked)
		{
			_ListLegendIndex = new System.Collections.Generic.List<int>();
			this.category = categoryInfo;
			this.values = values;
			this.Sort = sort;
			this.Stacked = isStacked;
			this.useValue = useValue;
			this.TreeDirty = true;
			AddHandlers();
		}

		/// <summary>
		/// The copy shares the same category and value collections as the source and adds its own
		/// handlers to them. Stacked is copied, so the clone builds the same way as the source.
		/// </summary>
		public TreeData(TreeData data)
		{
			_ListLegendIndex = new System.Collections.Generic.List<int>();
			if (data == null)
			{
				throw new ArgumentNullException("treeData");
			}
			this.category = data.Categories;
			this.values = data.Values;
			this.Sort = data.Sort;
			this.Stacked = data.Stacked;
			this.useValue = data.useValue;
			this.TreeDirty = true;
			AddHandlers();
		}

		public object Clone()
		{
			return new TreeData(this);
		}

		private void AddHandlers()
		{
			this.category.Changed += DataChanged;
			this.values.Changed += ValuesChanged;
		}

		private void RemoveHandlers()
		{
			this.category.Changed -= DataChanged;
			this.values.Changed -= ValuesChanged;
		}

		private void DataChanged(object sender, EventArgs e)
		{
			this.TreeDirty = true;
			OnTreeDataChanged(System.EventArgs.Empty);
		}

		private void ValuesChanged(object sender, EventArgs e)
		{
			this.TreeDirty = true;
			OnTreeDataChanged(System.EventArgs.Empty);
		}

		
		private List<int> _ListLegendIndex;		
		internal List<int> ListLegendIndex
		{
			get
			{
				if (TreeDirty) { BuildTree(); }
				return _ListLegendIndex;
			}
		}
		private void BuildTree()
		{
			// Builds the node tree, the flat list of nodes in creation order, the tree depth and
			// the legend indexes from the categories and values, then applies the sort.
			tree = new ChartTreeNode();
			// As we are fitting the leaf node index to offsets to access the TreeValues array
			// we have to mark the offset of parent to something not meaningful. 
			tree.PointIndex = -1; 
			
			lastLevel = 0;
			linearArray = new List<ChartTreeNode>();
			int index = 0;			
			int dimension = category.MaxColumnCount;
			int tdLength = category.Count;			
			// With no values the tree is left as an empty root with depth 0 and TreeDirty stays
			// true, so every later read tries to build again.
			if (this.values == null || this.values.Count == 0) return;

			// With several category rows, each column is one data point. Row j of column i gives
			// the node name at depth j, so category[j][i] is read as _separated[i][j].
			if (tdLength > 1)
			{
				//
				//  Treat it as a separate series, as more than one tree data is available.		
				//
				dimension = Math.Min(category.MaxColumnCount, this.values.Count);
				if (dimension == 0)
					return;

				_separated = new string[dimension][];
				int[] minDepth = new int[dimension];
				for (int i = 0; i < dimension; i++)
				{
					_separated[i] = new string[tdLength];
					// minDepth holds the first row that has a non-empty name for each column, or
					// tdLength when the whole column is empty.
					minDepth[i] = tdLength;
					
					for (int j = 0; j < tdLength; j++)
					{
						object item = category[j].Count > i ? category[j][i] : string.Empty;
						_separated[i][j] = item.ToString();
						if (!string.IsNullOrEmpty(_separated[i][j]) && j < minDepth[i])
						{
							minDepth[i] = j;
						}
					}				
				}

				ChartTreeNode currentNode = tree;

				// The first value decides the layout: when it is NaN, NaN columns become group
				// nodes named from the second-to-last row, and value columns become leaves named
				// from the last row.
				if (double.IsNaN(this.values[0]))
				{
					// With NaN values the tree holds the root, the NaN nodes and their children.
					lastLevel = 3;

					for (int currDimension = 0; currDimension < dimension; currDimension++)
					{		
						currentNode = tree;
						
						// NaN check
						if (double.IsNaN(this.values[currDimension]))
						{
							ChartTreeNode child = new ChartTreeNode();
							child.Category = _separated[currDimension][tdLength - 2];
							child.PointIndex = index;
							this.linearArray.Add(child);
							index++;
							
							currentNode.ChildNodes.Add(child);							
							child.Parent = currentNode;
							currentNode = child;
						}
						else
						{
							// The value node goes under the last node added to the root
							currentNode = currentNode.ChildNodes[currentNode.ChildNodes.Count - 1];
							ChartTreeNode child = new ChartTreeNode();
							child.Category = _separated[currDimension][tdLength - 1];
							child.PointIndex = index;							
							child.Value = this.values[currDimension];
							this.linearArray.Add(child);
							index++;
							
							currentNode.ChildNodes.Add(child);							
							child.Parent = currentNode;
							currentNode = child;							
						}						
					}
				}
				else
				{
					int currentLevel = 1;
					// commonMinDepth is the shallowest first non-empty row seen in earlier
					// columns. A column that starts at a shallower row than before is forced to
					// start new nodes and not reuse the last sibling.
					int commonMinDepth = tdLength;

					for (int currDimension = 0; currDimension < dimension; currDimension++)
					{
						if (minDepth[currDimension] < tdLength)
						{
							currentLevel = 1;
							currentNode = tree;
							bool startAdding = false;
							if (minDepth[currDimension] < tdLength) //If all categories are empty, don't add
							{
								for (int currTree = 0; currTree < tdLength; currTree++)
								{
									bool notEmpty = !string.IsNullOrEmpty(_separated[currDimension][currTree]);
									if (notEmpty)
									{										
										// Starts a new child when there is none yet, when the name
										// differs from the last sibling, when this is the last row
										// so each leaf is its own node, or when the column starts
										// shallower than earlier ones. Otherwise the path goes
										// down into the matching last sibling.
										if (currentNode.ChildNodes.Count == 0
											|| !currentNode.ChildNodes[currentNode.ChildNodes.Count - 1].Category.Equals(_separated[currDimension][currTree])
											|| currTree == tdLength -1
											|| minDepth[currDimension] < commonMinDepth)
										{
											ChartTreeNode child = new ChartTreeNode();
											child.Category = _separated[currDimension][currTree];
											child.PointIndex = index;

											this.linearArray.Add(child);
											index++;
											
											currentNode.ChildNodes.Add(child);
											if (Stacked)
											{
												currentNode.isColumnEmpty = false;
												currentNode.Value = 0;
											}
											child.Parent = currentNode;
											currentNode = child;
											currentLevel++;
											startAdding = true; //Start adding only data is available for the node;
										}
										else if (currentNode.ChildNodes.Count > 0)
										{
											currentNode = currentNode.ChildNodes[currentNode.ChildNodes.Count - 1];
											currentLevel++;
										}

										if (currentLevel > lastLevel)
										{
											lastLevel = currentLevel;
										}
									}
									else
									{
										// An empty cell below the shared starting row still moves
										// one level down the last branch, so blank cells inherit
										// the path of the earlier column.
										if (currTree >= commonMinDepth && currentNode.ChildNodes.Count > 0)
										{
											currentNode = currentNode.ChildNodes[currentNode.ChildNodes.Count - 1];
											currentLevel++;
										}
									}

									// The value goes only on the node reached at the last row, and
									// only if this column added at least one node; negative values
									// are stored as 0.
									if ((currTree + 1 >= tdLength) && startAdding )
									{
										// When stacked, a blank last cell writes its value only
										// while the node is still marked column-empty, so the
										// first column to reach a node sets its value.
										if (Stacked == false || notEmpty || currentNode.isColumnEmpty == true)
										{
											currentNode.Value = this.values[currDimension] >= 0
												? this.values[currDimension]
												: 0;
                                            if (Stacked == false)
											{
												break; // Values are inserted only at the last node
											}
											currentNode.isColumnEmpty = false;
											break; // Values are inserted only at the last node
										}
									}
								}
								
								if (minDepth[currDimension] < commonMinDepth)
								{
									commonMinDepth = minDepth[currDimension];
								}
							}
						}
					} //end for
				} //end NaN
	            
				tree.ResetTotalValue(useValue); //Only for column total value tree.
			}			
			else
			{
				// One category row or none: every value becomes a child of the root, and a value
				// after a NaN goes under the last root child. With no rows, sci is empty and all
				// names are null.
				StringCollectionItem sci = category.Count == 1 ? category[0] : new StringCollectionItem();
				
				// Here last level would be 1 as there can be one parent and each node of the category as the child node for the rest.
				lastLevel = 1;

				this._separated = new string[this.values.Count][];

				ChartTreeNode currentNode = tree;
				int currentLevel = 1;

				//As it is already separated we are assuming depth = 2
				lastLevel = 2;

				for (int i = 0; i < this.values.Count; i++)
				{
					// The category.Count check only applies to the NaN step; with no rows a value
					// after a NaN is still added at the root.
					if (((i > 0) && double.IsNaN(this.values[i - 1])) && category.Count > 0)
					{
						currentNode = tree.ChildNodes[tree.ChildNodes.Count - 1];
						currentLevel = 2;
					}

					if (double.IsNaN(this.values[i]))
					{
						currentNode = tree;
						currentLevel = 1;
					}
					ChartTreeNode child = new ChartTreeNode();
					// NaN fails the >= 0 test, so NaN and negative values are both stored as 0.
					child.Value = this.values[i] >= 0
						? this.values[i]
						: 0;
					if (i < sci.Count)
					{
						if (!string.IsNullOrEmpty(sci[i]))
						{
							child.Category = sci[i];
						}
						else
						{
							child.Category = null;
						}
					}
					else
					{
						child.Category = null;
					}
					currentNode.ChildNodes.Add(child);
					child.Parent = currentNode;

					if (lastLevel < currentLevel + 1)
					{
						lastLevel = currentLevel + 1;
					}
					child.PointIndex = index;
					this.linearArray.Add(child);
					index++;
				}

				tree.ResetTotalValue(useValue); //Only for column total value tree.
			}

			// Legend indexes are taken before sorting, so they follow the input order of the
			// top-level nodes and not the sorted order.
			_ListLegendIndex = new List<int>();
			for (int i = 0; i < this.tree.ChildNodes.Count; i++)
			{
				_ListLegendIndex.Add(this.tree.ChildNodes[i].PointIndex); 
			}

			if (this.Sort == SortType.Descending)
			{
				TreeUtility.SortChildNodes(this.tree);
			}
			else if (this.Sort == SortType.Ascending)
			{
				TreeUtility.SortChildNodesAscending(this.tree);
			}
			// Cleared only after a full build; the early returns above leave the flag set.
			this.TreeDirty = false;
		}

		[field: NonSerialized]
		public event EventHandler TreeDataChanged;

		protected virtual void OnTreeDataChanged(System.EventArgs e)
		{
			// Every change event leaves the tree dirty before listeners run, so a handler that
			// reads the tree gets a rebuilt one.
			this.TreeDirty = true;
			if (this.TreeDataChanged != null)
			{
				this.TreeDataChanged(this, e);
			}
		}
	}
}
