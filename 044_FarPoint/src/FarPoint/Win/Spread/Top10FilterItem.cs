/*
 * Implements a spreadsheet auto-filter item that keeps the top or bottom N values of a column,
 * counted either as N entries or as N percent. Direction, rank and percent mode live in private
 * fields unless the base class reports shared common data, in which case the properties read and
 * write a Top10Filter instead. Settings persist both through binary serialization, which accepts
 * several key layouts, and through a small XML element. Filtering is handed to
 * Top10FilterItemCore. ComputeTopRows scans the column's numeric cells itself and finds the
 * cut-off value through one of three strategies: a full scan, selection over non-empty rows, or
 * sorted insertion.
 */
using FarPoint.CalcEngine;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;
using System.Xml;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Reads of direction, rank, percent mode and base value go through the properties so that
	/// shared common values are seen. The copy constructor and the serialization routines also read
	/// through the properties.
	/// </summary>
	[Serializable]
	public class Top10FilterItem : BaseFilterItem, IListFilterItem, IFilterItem, ICloneable, IIntFilter3, IIntFilter4
	{
		/// <summary>
		/// Reverses the default double ordering, so List.BinarySearch can work on a list kept
		/// largest first.
		/// </summary>
		private class DescendingComparer : IComparer<double>
		{
			public static readonly Top10FilterItem.DescendingComparer Instance = new Top10FilterItem.DescendingComparer();

			public int Compare(double x, double y)
			{
				return y.CompareTo(x);
			}
		}

		private const int SaveVersion = 1;

		/// <summary>
		/// The locally held cut-off value. Top10BaseValue reads it only when no common data is in
		/// use, but its setter writes this field in every case.
		/// </summary>
		internal double BaseValue;

		/// <summary>
		/// Display position is always kept locally and is never delegated to the common filter.
		/// </summary>
		private bool displayAtTop;

		/// <summary>
		/// With these defaults an item built by the parameterless constructor filters the top 10
		/// entries by count.
		/// </summary>
		private int rank = 10;

		private bool isPercent;

		private bool isDescending = true;

		/// <summary>
		/// Not serialized; AddNumberObject creates it lazily on first use.
		/// </summary>
		[NonSerialized]
		private Top10FilterItem.DescendingComparer comparer;

		/// <summary>
		/// Chooses the localized caption from the current direction, which may come from the common
		/// filter.
		/// </summary>
		public string Label
		{
			get
			{
				if (this.IsDescending)
				{
					return LocalizedStrings.GetString("Top10Filter.byTop");
				}
				return LocalizedStrings.GetString("Top10Filter.byBottom");
			}
		}

		/// <summary>
		/// The getter returns the rank as text. The setter first tries a numeric conversion, then
		/// int parsing of a string. A non-positive or unparsable input is ignored without raising
		/// an error, so the Rank setter's range exception is never reached from here.
		/// </summary>
		public object ObjectValue
		{
			get
			{
				return this.Rank.ToString();
			}
			set
			{
				int num = 0;
				if (CalcConvert.IsNumber(value))
				{
					num = CalcConvert.ToInt(value);
					if (num > 0)
					{
						this.Rank = num;
						return;
					}
				}
				string @string = value as string;
				if (@string != null && int.TryParse(@string, out num) && num > 0)
				{
					this.Rank = num;
				}
			}
		}

		public bool IsObjectValueEditable
		{
			get
			{
				return true;
			}
		}

		public override string DisplayName
		{
			get
			{
				return LocalizedStrings.GetString("DisplayName.Top10Filter");
			}
		}

		public override bool DisplayAtTopOfList
		{
			get
			{
				return this.displayAtTop;
			}
			set
			{
				this.displayAtTop = value;
			}
		}

		/// <summary>
		/// True selects the largest values. With common data in use, this maps to the common
		/// filter's TopOrder.
		/// </summary>
		public bool IsDescending
		{
			get
			{
				if (base.IsUseSpreadCommonData)
				{
					return ((Top10Filter)this.CommonFilter).TopOrder;
				}
				return this.isDescending;
			}
			set
			{
				if (base.IsUseSpreadCommonData)
				{
					((Top10Filter)this.CommonFilter).TopOrder = value;
					return;
				}
				this.isDescending = value;
			}
		}

		public bool IsPercent
		{
			get
			{
				if (base.IsUseSpreadCommonData)
				{
					return ((Top10Filter)this.CommonFilter).FilterByPercent;
				}
				return this.isPercent;
			}
			set
			{
				if (base.IsUseSpreadCommonData)
				{
					((Top10Filter)this.CommonFilter).FilterByPercent = value;
					return;
				}
				this.isPercent = value;
			}
		}

		/// <summary>
		/// The setter validates before choosing a store, so 0 and negative ranks are rejected on
		/// both paths.
		/// </summary>
		public int Rank
		{
			get
			{
				if (base.IsUseSpreadCommonData)
				{
					return ((Top10Filter)this.CommonFilter).Value;
				}
				return this.rank;
			}
			set
			{
				if (value <= 0)
				{
					throw new ArgumentOutOfRangeException();
				}
				if (base.IsUseSpreadCommonData)
				{
					((Top10Filter)this.CommonFilter).Value = value;
					return;
				}
				this.rank = value;
			}
		}

		/// <summary>
		/// The getter and setter are asymmetric. With common data in use, the getter returns the
		/// common filter's FilterValue, while the setter still writes only the local BaseValue.
		/// </summary>
		internal double Top10BaseValue
		{
			get
			{
				if (base.IsUseSpreadCommonData)
				{
					return ((Top10Filter)this.CommonFilter).FilterValue;
				}
				return this.BaseValue;
			}
			set
			{
				this.BaseValue = value;
			}
		}

		/// <summary>
		/// Leaves every field at its default: top 10 by count, not at the top of the list.
		/// </summary>
		internal Top10FilterItem()
		{
		}

		/// <summary>
		/// Assigns through the property setters, so a rank of 0 or below throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public Top10FilterItem(bool descending, int number, bool isPercent)
		{
			this.IsDescending = descending;
			this.Rank = number;
			this.IsPercent = isPercent;
		}

		/// <summary>
		/// Reads the source through its properties, so shared common values are picked up. It
		/// writes this item's fields directly, so the copy stores them locally.
		/// </summary>
		internal Top10FilterItem(Top10FilterItem src)
		{
			this.displayAtTop = src.displayAtTop;
			this.isDescending = src.IsDescending;
			this.rank = src.Rank;
			this.isPercent = src.IsPercent;
			this.Top10BaseValue = src.Top10BaseValue;
		}

		/// <summary>
		/// The normal layout begins with a version key. If that key is missing, the
		/// SerializationException branch tries older key names. It uses short names when the stored
		/// type is exactly Top10FilterItem, then names prefixed with the full type name, then names
		/// prefixed with the short type name. A version below 1 reads nothing and leaves the
		/// defaults.
		/// </summary>
		protected Top10FilterItem(SerializationInfo info, StreamingContext context)
		{
			try
			{
				int @int = info.GetInt32("Top10FilterItem_saveVersion");
				if (@int >= 1)
				{
					this.displayAtTop = info.GetBoolean("displayAtTop");
					this.isDescending = info.GetBoolean("isDescending");
					this.rank = info.GetInt32("rank");
					this.isPercent = info.GetBoolean("isPercent");
					this.Top10BaseValue = info.GetDouble("baseValue");
					return;
				}
			}
			catch (SerializationException)
			{
				if (info.ObjectType == typeof(Top10FilterItem))
				{
					this.displayAtTop = info.GetBoolean("c");
					this.isDescending = info.GetBoolean("e");
					this.rank = info.GetInt32("g");
					this.isPercent = info.GetBoolean("f");
					this.Top10BaseValue = info.GetDouble("a");
					return;
				}
				try
				{
					this.displayAtTop = info.GetBoolean("FarPoint.Win.Spread.Top10FilterItem+c");
					this.isDescending = info.GetBoolean("FarPoint.Win.Spread.Top10FilterItem+e");
					this.rank = info.GetInt32("FarPoint.Win.Spread.Top10FilterItem+g");
					this.isPercent = info.GetBoolean("FarPoint.Win.Spread.Top10FilterItem+f");
					this.Top10BaseValue = info.GetDouble("FarPoint.Win.Spread.Top10FilterItem+a");
					return;
				}
				catch (SerializationException)
				{
					this.displayAtTop = info.GetBoolean("Top10FilterItem+c");
					this.isDescending = info.GetBoolean("Top10FilterItem+e");
					this.rank = info.GetInt32("Top10FilterItem+g");
					this.isPercent = info.GetBoolean("Top10FilterItem+f");
					this.Top10BaseValue = info.GetDouble("Top10FilterItem+a");
					return;
				}
			}
		}

		/// <summary>
		/// Writes values through the properties, so shared common values are saved. The version
		/// number written here matches the check in the deserialization constructor.
		/// </summary>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("Top10FilterItem_saveVersion", 1);
			info.AddValue("displayAtTop", this.displayAtTop);
			info.AddValue("isDescending", this.IsDescending);
			info.AddValue("rank", this.Rank);
			info.AddValue("isPercent", this.IsPercent);
			info.AddValue("baseValue", this.Top10BaseValue);
		}

		/// <summary>
		/// Equality covers the base state, direction, percent mode and rank. Display position and
		/// base value are not compared.
		/// </summary>
		public override bool Equals(object obj)
		{
			return obj is Top10FilterItem && base.Equals(obj) && this.IsDescending == ((Top10FilterItem)obj).IsDescending && this.IsPercent == ((Top10FilterItem)obj).IsPercent && this.Rank == ((Top10FilterItem)obj).Rank;
		}

		/// <summary>
		/// Items that are Equal also satisfy base.Equals, so hashing on base state alone keeps
		/// equal items together as long as the base class's own pair agrees.
		/// </summary>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// Builds the copy through the public constructor, which validates the rank again, and then
		/// carries the cut-off value over.
		/// </summary>
		public object Clone()
		{
			Top10FilterItem top10FilterItem = new Top10FilterItem(this.IsDescending, this.Rank, this.IsPercent);
			top10FilterItem.Top10BaseValue = this.Top10BaseValue;
			return top10FilterItem;
		}

		/// <summary>
		/// Walks the nodes after the base content. Each flag marks which child element is open, and
		/// the text node inside it is assigned to the matching setting. Reading stops once the
		/// closing Top10Filter tag is seen. Nothing is read when the base call fails or the element
		/// is empty.
		/// </summary>
		public override bool Deserialize(XmlNodeReader r)
		{
			bool result = base.Deserialize(r);
			if (result && !r.IsEmptyElement)
			{
				bool flag = false;
				bool flag2 = false;
				bool flag3 = false;
				bool flag4 = false;
				bool flag5 = false;
				bool flag6 = false;
				bool flag8 = false;
				while (r.Read())
				{
					XmlNodeType nodeType = r.NodeType;
					if (nodeType != XmlNodeType.Element)
					{
						if (nodeType != XmlNodeType.Text)
						{
							if (nodeType == XmlNodeType.EndElement)
							{
								if (flag && r.Name.Equals("Top10Filter"))
								{
									flag8 = true;
								}
								else if (flag2 && r.Name.Equals("displayAtTopOfList"))
								{
									flag2 = false;
								}
								else if (flag3 && r.Name.Equals("isDescending"))
								{
									flag3 = false;
								}
								else if (flag4 && r.Name.Equals("isPercent"))
								{
									flag4 = false;
								}
								else if (flag5 && r.Name.Equals("rank"))
								{
									flag5 = false;
								}
								else if (flag6 && r.Name.Equals("baseValue"))
								{
									flag6 = false;
								}
							}
						}
						else if (flag2)
						{
							// Text is lower-cased because bool.ToString writes "True" and "False",
							// while XmlConvert.ToBoolean accepts only lower-case forms. For
							// example, "True" from Serialize becomes "true".
							this.displayAtTop = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
						}
						else if (flag3)
						{
							this.IsDescending = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
						}
						else if (flag4)
						{
							this.IsPercent = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
						}
						else if (flag5)
						{
							// A stored rank of 0 or below throws here through the Rank setter.
							this.Rank = XmlConvert.ToInt32(r.Value.ToLower(CultureInfo.InvariantCulture));
						}
						else if (flag6)
						{
							this.Top10BaseValue = XmlConvert.ToDouble(r.Value.ToLower(CultureInfo.InvariantCulture));
						}
					}
					else if (r.Name.Equals("Top10Filter"))
					{
						flag = true;
					}
					else if (r.Name.Equals("displayAtTopOfList"))
					{
						flag2 = true;
					}
					else if (r.Name.Equals("isDescending"))
					{
						flag3 = true;
					}
					else if (r.Name.Equals("isPercent"))
					{
						flag4 = true;
					}
					else if (r.Name.Equals("rank"))
					{
						flag5 = true;
					}
					else if (r.Name.Equals("baseValue"))
					{
						flag6 = true;
					}
					if (flag8)
					{
						break;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// The element names written here are the ones Deserialize looks for. All values use the
		/// invariant culture so they read back the same under any locale.
		/// </summary>
		public override bool Serialize(XmlTextWriter w)
		{
			bool result = base.Serialize(w);
			if (result)
			{
				w.WriteStartElement("Top10Filter");
				w.WriteElementString("displayAtTopOfList", this.displayAtTop.ToString(CultureInfo.InvariantCulture));
				w.WriteElementString("isDescending", this.IsDescending.ToString(CultureInfo.InvariantCulture));
				w.WriteElementString("isPercent", this.IsPercent.ToString(CultureInfo.InvariantCulture));
				w.WriteElementString("rank", this.Rank.ToString(CultureInfo.InvariantCulture));
				w.WriteElementString("baseValue", this.Top10BaseValue.ToString(CultureInfo.InvariantCulture));
				w.WriteEndElement();
			}
			return result;
		}

		/// <summary>
		/// Row bounds of -1 ask for the whole column. The call goes through IIntFilter3 and then
		/// IIntFilter4 with the final flag false.
		/// </summary>
		public override int[] Filter(int columnIndex)
		{
			return ((IIntFilter3)this).Filter(columnIndex, -1, -1);
		}

		int[] IIntFilter3.Filter(int columnIndex, int r1, int r2)
		{
			return ((IIntFilter4)this).Filter(columnIndex, r1, r2, false);
		}

		/// <summary>
		/// Only without worksheet data does this build a Top10FilterItemCore from the current
		/// settings and delegate to it. Otherwise it returns null.
		/// </summary>
		int[] IIntFilter4.Filter(int columnIndex, int r1, int r2, bool x)
		{
			if (!base.HasWorksheetData)
			{
				Top10FilterItemCore filterCore = new Top10FilterItemCore(this.IsDescending, this.Rank, this.IsPercent);
				filterCore.SheetView = base.OwnerSheet;
				return ((IIntFilter4)filterCore).Filter(columnIndex, r1, r2, x);
			}
			return null;
		}

		/// <summary>
		/// Hands the new common filter this item together with its current direction, rank, percent
		/// mode and cut-off value.
		/// </summary>
		internal override GrapeCity.Spreadsheet.Filter CreateCommonFilter(SheetView sheet)
		{
			return new Top10ItemFilter(this, this.IsDescending, this.Rank, this.IsPercent, this.Top10BaseValue);
		}

		internal override bool HasCommonData()
		{
			return true;
		}

		internal override bool IsSpecialItem()
		{
			return true;
		}

		/// <summary>
		/// The settings are captured first because, while common data is in use, the getters read
		/// them from the common filter. After CommonFilter is cleared, they are assigned back
		/// through the setters.
		/// </summary>
		internal override void OnReset()
		{
			if (base.IsUseSpreadCommonData)
			{
				bool isDescending = this.IsDescending;
				int num = this.Rank;
				bool isPercent = this.IsPercent;
				this.CommonFilter = null;
				this.IsDescending = isDescending;
				this.Rank = num;
				this.IsPercent = isPercent;
			}
		}

		/// <summary>
		/// Returns false when there is no owner sheet or the row range is empty. Otherwise it
		/// returns true with value set to the cut-off. For top N that is the smallest kept value,
		/// for bottom N the largest. The initial value is the extreme double for the chosen
		/// direction.
		/// </summary>
		internal bool ComputeTopRows(int columnIndex, int firstRow, int lastRow, out double value, out bool baseValueIsSorted, bool getRowList, bool visibleOnly)
		{
			value = (this.IsDescending ? 1.7976931348623157E+308 : -1.7976931348623157E+308);
			baseValueIsSorted = false;
			if (base.OwnerSheet == null)
			{
				return false;
			}
			SheetView sheet = base.OwnerSheet;
			IRowFilter rowFilter = sheet.RowFilter;
			// Frozen rows are treated as rows to skip when the row filter supports frozen rows,
			// does not filter them, and the sheet has frozen leading or trailing rows.
			bool flag = rowFilter != null && rowFilter is IRowFilterFrozenSupport && !((IRowFilterFrozenSupport)rowFilter).FilterFrozenRows && (sheet.FrozenRowCount > 0 || sheet.FrozenTrailingRowCount > 0);
			int[] array = (rowFilter != null) ? rowFilter.UnfilteredRows : null;
			// Negative bounds mean the start or end of the sheet. For example, -1 and -1 on a
			// 50-row sheet become rows 0 to 49.
			if (firstRow < 0)
			{
				firstRow = 0;
			}
			if (lastRow < 0)
			{
				lastRow = sheet.RowCount - 1;
			}
			// An empty sheet makes lastRow -1, which ends the computation here.
			if (lastRow < 0 || lastRow < firstRow)
			{
				return false;
			}
			int num = lastRow - firstRow + 1;
			bool flag2 = flag || (array != null && array.Length != 0);
			int[] array2 = null;
			if (flag2)
			{
				if (flag)
				{
					// Union requires sorted inputs, which is why the row-filter list is sorted
					// first. Example: 20 rows, 2 frozen, 1 frozen trailing and range 0 to 19 add
					// rows 0, 1 and 19.
					array = array ?? new int[0];
					Array.Sort<int>(array);
					List<int> list = new List<int>();
					int frozenRowCount = sheet.FrozenRowCount;
					for (int i = firstRow; i < frozenRowCount; i++)
					{
						list.Add(i);
					}
					int num2 = sheet.RowCount - sheet.FrozenTrailingRowCount;
					for (int j = num2; j < lastRow + 1; j++)
					{
						list.Add(j);
					}
					array = SortedIntSets.Union(array, list.ToArray());
				}
				// The scan runs over model rows, so view rows are mapped when rows are remapped.
				// Otherwise the ints are copied byte for byte, 4 bytes each. The result is sorted
				// because the binary searches below need ascending order.
				array2 = new int[array.Length];
				if (sheet.HasMappedRow)
				{
					for (int k = 0; k < array2.Length; k++)
					{
						array2[k] = sheet.GetModelRowFromViewRow(array[k]);
					}
				}
				else
				{
					Buffer.BlockCopy(array, 0, array2, 0, array2.Length << 2);
				}
				Array.Sort<int>(array2);
			}
			bool isPercent = this.IsPercent;
			int rank = this.Rank;
			// Every numeric cell qualifies when the rank reaches the range size or the percent
			// reaches 100. In that case GetAllRows only has to find the extreme value. The rank is
			// compared against the number of rows, not the number of numeric cells.
			if ((!isPercent && rank >= num) || (isPercent && rank >= 100))
			{
				baseValueIsSorted = true;
				this.GetAllRows(columnIndex, flag2 ? array2 : null, firstRow, lastRow, visibleOnly, getRowList, out value);
				return true;
			}
			ISheetStyleModel styleModel = sheet.StyleModel;
			IOptimizedFilterStyleModel optimizedFilterStyleModel = styleModel as IOptimizedFilterStyleModel;
			bool flag3 = optimizedFilterStyleModel != null;
			int num3 = styleModel.AltRowCount;
			StyleInfo styleInfo = new StyleInfo();
			ISheetDataModel dataModel = sheet.DataModel;
			IOptimizedEnumerationSupport2 optimizedEnumerationSupport = dataModel as IOptimizedEnumerationSupport2;
			IOptimizedEnumerationSupport7 optimizedEnumerationSupport2 = dataModel as IOptimizedEnumerationSupport7;
			bool flag4 = optimizedEnumerationSupport2 != null;
			ExcludeContents excludeContents;
			// Formula, tag and note content is excluded from enumeration while scanning. The
			// previous setting is restored afterward on each successful return path.
			if (flag4)
			{
				excludeContents = optimizedEnumerationSupport2.ExcludeContents;
				optimizedEnumerationSupport2.ExcludeContents = (ExcludeContents.Formula | ExcludeContents.Tag | ExcludeContents.Note);
			}
			else
			{
				excludeContents = ExcludeContents.None;
			}
			// The fast path runs only when fewer than 1048576 rows are non-empty. If not, the
			// index of the first non-empty row is subtracted and the count is checked again.
			// Example: 1048600 non-empty rows with the first at row 100 leaves 1048500, which
			// takes the fast path.
			INonEmptyCells nonEmptyCells = dataModel as INonEmptyCells;
			bool flag5 = nonEmptyCells != null;
			if (flag5)
			{
				int num4 = nonEmptyCells.NonEmptyRowCount;
				flag5 = (num4 < 1048576);
				if (!flag5)
				{
					num4 -= optimizedEnumerationSupport.NextNonEmptyRow(-1);
					flag5 = (num4 < 1048576);
				}
			}
			if (flag5)
			{
				// GetNonEmptyRows writes the cut-off into value through the ref parameter.
				this.GetNonEmptyRows(sheet, optimizedEnumerationSupport, columnIndex, flag2 ? array2 : null, firstRow, lastRow, ref value, visibleOnly);
				if (flag4)
				{
					optimizedEnumerationSupport2.ExcludeContents = excludeContents;
				}
				return true;
			}
			object obj = null;
			int num5 = 0;
			int num6;
			// The initial cap is the rank, or the percentage of the range size. Example: 10
			// percent of a 1000-row range allows 100 entries.
			if (isPercent)
			{
				num6 = this.GetRowsForTop10Percent(num);
			}
			else
			{
				num6 = rank;
			}
			List<double> list2 = new List<double>();
			List<int> list3 = getRowList ? new List<int>() : null;
			int num7 = 0;
			int num8 = 0;
			int num9 = flag2 ? array2.Length : 0;
			if (optimizedEnumerationSupport != null)
			{
				// The scan starts one row before firstRow because NextNonEmptyRow is given the
				// previous row index. It ends on -1 or on a row past lastRow.
				int num10 = firstRow - 1;
				while (true)
				{
					num10 = optimizedEnumerationSupport.NextNonEmptyRow(num10);
					if (num10 <= -1 || num10 > lastRow)
					{
						break;
					}
					if (flag2)
					{
						// The search window over the sorted skip list moves forward by one entry
						// on each hit. When the window empties, skip checks stop for the rest of
						// the scan.
						if (Array.BinarySearch<int>(array2, num8, num9, num10) >= 0)
						{
							num8++;
							num9--;
							if (num9 == 0)
							{
								flag2 = false;
							}
							continue;
						}
					}
					obj = dataModel.GetValue(num10, columnIndex);
					if (obj != null)
					{
						if (CalcConvert.IsNumber(obj))
						{
							IRenderer renderer;
							if (flag3)
							{
								if (optimizedFilterStyleModel is IStyleCompositor)
								{
									renderer = ((IStyleCompositor)optimizedFilterStyleModel).GetCompositeInfo(num10, columnIndex, 0, styleInfo, visibleOnly).Renderer;
								}
								else
								{
									renderer = optimizedFilterStyleModel.GetCompositeInfo(num10, columnIndex, num10 % num3, styleInfo).Renderer;
								}
							}
							else
							{
								renderer = styleModel.GetCompositeInfo(num10, columnIndex, num10 % num3, styleInfo).Renderer;
							}
							// A cell is skipped unless TryMaskPasswordValue masks it or its value
							// is still a number afterward.
							if (!ConditionalFormattingUtils.TryMaskPasswordValue(ref obj, renderer) && !CalcConvert.IsNumber(obj))
							{
								continue;
							}
							// Every 100 numeric cells, the percentage cap is recomputed from the
							// unscanned rows plus the numbers already seen. Example: range 0 to
							// 999 at 10 percent with 100 numbers found by row 499 gives
							// 1000-499+100=601 and a cap of 60.
							if (isPercent)
							{
								num5++;
								num7++;
								if (num7 >= 100)
								{
									num7 = 0;
									num6 = this.GetRowsForTop10Percent(num - num10 + num5);
								}
							}
							this.AddNumberObject(obj, num10, list2, list3, num6, getRowList);
						}
					}
				}
			}
			else
			{
				int num12 = firstRow;
				for (int i = num12; i < lastRow + 1; i++)
				{
					if (flag2)
					{
						if (Array.BinarySearch<int>(array2, num8, num9, i) >= 0)
						{
							num8++;
							num9--;
							if (num9 == 0)
							{
								flag2 = false;
							}
							continue;
						}
					}
					obj = dataModel.GetValue(i, columnIndex);
					if (obj != null && CalcConvert.IsNumber(obj))
					{
						IRenderer renderer;
						if (flag3)
						{
							if (optimizedFilterStyleModel is IStyleCompositor)
							{
								renderer = ((IStyleCompositor)optimizedFilterStyleModel).GetCompositeInfo(i, columnIndex, 0, styleInfo, visibleOnly).Renderer;
							}
							else
							{
								renderer = optimizedFilterStyleModel.GetCompositeInfo(i, columnIndex, i % num3, styleInfo).Renderer;
							}
						}
						else
						{
							renderer = styleModel.GetCompositeInfo(i, columnIndex, i % num3, styleInfo).Renderer;
						}
						if (ConditionalFormattingUtils.TryMaskPasswordValue(ref obj, renderer) || CalcConvert.IsNumber(obj))
						{
							if (isPercent)
							{
								num5++;
								num7++;
								if (num7 >= 100)
								{
									num7 = 0;
									// Same periodic cap refresh as in the enumerated loop above.
									num6 = this.GetRowsForTop10Percent(num - i + num5);
								}
							}
							this.AddNumberObject(obj, i, list2, list3, num6, getRowList);
						}
					}
				}
			}
			if (flag4)
			{
				optimizedEnumerationSupport2.ExcludeContents = excludeContents;
			}
			List<int> list4 = null;
			if (getRowList)
			{
				list4 = new List<int>();
			}
			// The final cap comes from the real count of numeric cells. Example: 25 numbers at 10
			// percent gives floor(2.5)=2. Surplus row entries beyond the run of ties at the
			// cut-off are then removed.
			if (isPercent)
			{
				num6 = this.GetRowsForTop10Percent(num5);
				int num14 = list2.Count;
				if (num14 > num6)
				{
					// The list is ordered by rank, so position num6-1 holds the N-th ranked value.
					double num15 = list2[num6 - 1];
					value = num15;
					if (getRowList && num15 != list2[num14 - 1])
					{
						int num16 = num6;
						while (num16 < num14)
						{
							if (num15 != list2[num16])
							{
								list3.RemoveRange(num16, num14 - num16);
								break;
							}
							num16++;
						}
					}
				}
				else
				{
					// When no more values than the cap were collected, the last collected
					// value is the cut-off. An empty list throws here.
					value = list2[list2.Count - 1];
				}
				if (getRowList)
				{
					foreach (int modelRow in list3)
					{
						list4.Add(sheet.GetViewRowFromModelRow(modelRow));
					}
				}
			}
			else
			{
				// Without percent mode, the kept list is already trimmed to the rank plus any
				// ties, so its last entry is the cut-off.
				value = list2[list2.Count - 1];
				if (getRowList)
				{
					// Kept model rows are converted to view rows in rank order.
					int num17 = 0;
					int num18 = list2.Count;
					while (num17 < num18)
					{
						list4.Add(sheet.GetViewRowFromModelRow(list3[num17]));
						num17++;
					}
				}
			}
			if (getRowList && list4.Count > 0)
			{
				int[] array5 = list4.ToArray();
				// Mapped view rows can come out of order, so they are sorted.
				if (sheet.HasMappedRow)
				{
					Array.Sort<int>(array5);
				}
			}
			return true;
		}

		/// <summary>
		/// Normalizes the auto-filter range the same way ComputeTopRows does and does nothing for
		/// an empty range. When the sheet uses a DefaultRowFilter, it resets that filter with the
		/// bitmap and reports isIgnoreExecute as true.
		/// </summary>
		internal override void EvaluateRow(int columnIndex, IndexBitmap bitmap, AutoFilter af, out bool isIgnoreExecute)
		{
			isIgnoreExecute = false;
			if (base.OwnerSheet == null)
			{
				return;
			}
			int num = af.Range.Row;
			int num2 = af.Range.Row2;
			if (num < 0)
			{
				num = 0;
			}
			if (num2 < 0)
			{
				num2 = base.OwnerSheet.RowCount - 1;
			}
			if (num2 < 0 || num2 < num)
			{
				return;
			}
			if (base.OwnerSheet.RowFilter != null)
			{
				DefaultRowFilter defaultRowFilter = base.OwnerSheet.RowFilter as DefaultRowFilter;
				if (defaultRowFilter != null)
				{
					isIgnoreExecute = true;
					defaultRowFilter.ResetFilter(bitmap);
				}
			}
		}

		/// <summary>
		/// Listed in the drop-down for every column and row set.
		/// </summary>
		public override bool ShowInDropDown(int columnIndex, int[] filteredInRowList)
		{
			return true;
		}

		/// <summary>
		/// Scans every row in the range, skipping the sorted rowsToIgnore, and keeps the extreme
		/// numeric value. For top it keeps the smallest, for bottom the largest. Example: values 3,
		/// 9 and 5 for top give 3. If nothing converts, baseValue stays at the extreme double.
		/// Returns view rows only when requested and found, otherwise null.
		/// </summary>
		private int[] GetAllRows(int columnIndex, int[] rowsToIgnore, int firstRow, int lastRow, bool visibleOnly, bool getRowList, out double baseValue)
		{
			List<int> list = getRowList ? new List<int>() : null;
			ISheetDataModel dataModel = base.OwnerSheet.DataModel;
			IOptimizedEnumerationSupport7 optimizedEnumerationSupport = dataModel as IOptimizedEnumerationSupport7;
			bool flag = optimizedEnumerationSupport != null;
			ExcludeContents excludeContents;
			if (flag)
			{
				excludeContents = optimizedEnumerationSupport.ExcludeContents;
				optimizedEnumerationSupport.ExcludeContents = (ExcludeContents.Formula | ExcludeContents.Tag | ExcludeContents.Note);
			}
			else
			{
				excludeContents = ExcludeContents.None;
			}
			IOptimizedEnumerationSupport2 optimizedEnumerationSupport2 = dataModel as IOptimizedEnumerationSupport2;
			ISheetStyleModel styleModel = base.OwnerSheet.StyleModel;
			IOptimizedFilterStyleModel optimizedFilterStyleModel = styleModel as IOptimizedFilterStyleModel;
			bool flag2 = optimizedFilterStyleModel != null;
			int num = styleModel.AltRowCount;
			IRenderer renderer;
			StyleInfo styleInfo = new StyleInfo();
			bool flag3 = rowsToIgnore != null;
			int num2 = 0;
			int num3 = flag3 ? rowsToIgnore.Length : 0;
			double num4 = 0.0;
			bool isDescending = this.IsDescending;
			baseValue = isDescending ? 1.7976931348623157E+308 : -1.7976931348623157E+308;
			if (optimizedEnumerationSupport2 != null)
			{
				int num6 = firstRow - 1;
				while (true)
				{
					num6 = optimizedEnumerationSupport2.NextNonEmptyRow(num6);
					if (num6 <= -1 || num6 > lastRow)
					{
						break;
					}
					if (flag3)
					{
						if (Array.BinarySearch<int>(rowsToIgnore, num2, num3, num6) >= 0)
						{
							num2++;
							num3--;
							if (num3 == 0)
							{
								flag3 = false;
							}
							continue;
						}
					}
					object value = dataModel.GetValue(num6, columnIndex);
					if (CalcConvert.IsNumber(value))
					{
						if (flag2)
						{
							if (optimizedFilterStyleModel is IStyleCompositor)
							{
								renderer = ((IStyleCompositor)optimizedFilterStyleModel).GetCompositeInfo(num6, columnIndex, num6 % num, styleInfo, visibleOnly).Renderer;
							}
							else
							{
								renderer = optimizedFilterStyleModel.GetCompositeInfo(num6, columnIndex, num6 % num, styleInfo).Renderer;
							}
						}
						else
						{
							renderer = styleModel.GetCompositeInfo(num6, columnIndex, num6 % num, styleInfo).Renderer;
						}
						if (!ConditionalFormattingUtils.TryMaskPasswordValue(ref value, renderer) && !CalcConvert.IsNumber(value))
						{
							continue;
						}
						if (CalcConvert.TryConvert(value, ref num4))
						{
							if ((isDescending && baseValue > num4) || (!isDescending && baseValue < num4))
							{
								baseValue = num4;
							}
						}
						if (getRowList)
						{
							list.Add(base.OwnerSheet.GetViewRowFromModelRow(num6));
						}
					}
				}
			}
			else
			{
				for (int i = firstRow; i <= lastRow; i++)
				{
					if (flag3)
					{
						if (Array.BinarySearch<int>(rowsToIgnore, num2, num3, i) >= 0)
						{
							num2++;
							num3--;
							if (num3 == 0)
							{
								flag3 = false;
							}
							continue;
						}
					}
					object value = dataModel.GetValue(i, columnIndex);
					if (CalcConvert.IsNumber(value))
					{
						if (flag2)
						{
							if (optimizedFilterStyleModel is IStyleCompositor)
							{
								renderer = ((IStyleCompositor)optimizedFilterStyleModel).GetCompositeInfo(i, columnIndex, i % num, styleInfo, visibleOnly).Renderer;
							}
							else
							{
								renderer = optimizedFilterStyleModel.GetCompositeInfo(i, columnIndex, i % num, styleInfo).Renderer;
							}
						}
						else
						{
							renderer = styleModel.GetCompositeInfo(i, columnIndex, i % num, styleInfo).Renderer;
						}
						if (ConditionalFormattingUtils.TryMaskPasswordValue(ref value, renderer) || CalcConvert.IsNumber(value))
						{
							if (CalcConvert.TryConvert(value, ref num4))
							{
								if ((isDescending && baseValue > num4) || (!isDescending && baseValue < num4))
								{
									baseValue = num4;
								}
							}
							if (getRowList)
							{
								list.Add(base.OwnerSheet.GetViewRowFromModelRow(i));
							}
						}
					}
				}
			}
			if (flag)
			{
				optimizedEnumerationSupport.ExcludeContents = excludeContents;
			}
			if (getRowList && list.Count > 0)
			{
				int[] array = list.ToArray();
				if (base.OwnerSheet.HasMappedRow)
				{
					Array.Sort<int>(array);
				}
				return array;
			}
			return null;
		}

		/// <summary>
		/// Collects converted values with their model rows, partially orders an index permutation
		/// with quickselect to find the cut-off, and widens the selection to include ties. It
		/// returns the selected view rows sorted ascending. With no numbers found, it returns null
		/// and leaves baseValue at 0.
		/// </summary>
		private int[] GetNonEmptyRows(SheetView sheetView, IOptimizedEnumerationSupport2 optEnum2, int columnIndex, int[] rowsToIgnore, int firstRow, int lastRow, ref double baseValue, bool visibleOnly)
		{
			baseValue = 0.0;
			ISheetDataModel dataModel = sheetView.DataModel;
			ISheetStyleModel styleModel = sheetView.StyleModel;
			IOptimizedFilterStyleModel optimizedFilterStyleModel = styleModel as IOptimizedFilterStyleModel;
			bool flag = optimizedFilterStyleModel != null;
			int num = styleModel.AltRowCount;
			StyleInfo styleInfo = new StyleInfo();
			List<double> list = new List<double>();
			int[] array = new int[16];
			int num2 = 0;
			double num3 = 0.0;
			int num4 = firstRow - 1;
			bool flag2 = rowsToIgnore != null;
			int num5 = flag2 ? rowsToIgnore.Length : 0;
			int num6 = 0;
			bool isDescending = this.IsDescending;
			bool isPercent = this.IsPercent;
			int rank = this.Rank;
			while (true)
			{
				num4 = optEnum2.NextNonEmptyRow(num4);
				if (num4 <= -1 || num4 > lastRow)
				{
					break;
				}
				if (flag2)
				{
					if (Array.BinarySearch<int>(rowsToIgnore, num6, num5, num4) >= 0)
					{
						num6++;
						num5--;
						if (num5 == 0)
						{
							flag2 = false;
						}
						continue;
					}
				}
				IRenderer renderer;
				if (flag)
				{
					if (optimizedFilterStyleModel is IStyleCompositor)
					{
						renderer = ((IStyleCompositor)optimizedFilterStyleModel).GetCompositeInfo(num4, columnIndex, num4 % num, styleInfo, visibleOnly).Renderer;
					}
					else
					{
						renderer = optimizedFilterStyleModel.GetCompositeInfo(num4, columnIndex, num4 % num, styleInfo).Renderer;
					}
				}
				else
				{
					renderer = styleModel.GetCompositeInfo(num4, columnIndex, num4 % num, styleInfo).Renderer;
				}
				object value = dataModel.GetValue(num4, columnIndex);
				ConditionalFormattingUtils.TryMaskPasswordValue(ref value, renderer);
				if (CalcConvert.TryConvert(value, ref num3))
				{
					list.Add(num3);
					// The row buffer starts with 16 slots and doubles whenever it is full.
					if (num2 == array.Length)
					{
						Array.Resize<int>(ref array, num2 << 1);
					}
					array[num2] = num4;
					num2++;
				}
			}
			if (num2 == 0)
			{
				return null;
			}
			int[] array2 = new int[num2];
			for (int i = 0; i < num2; i++)
			{
				array2[i] = i;
			}
			// Only when the cap is below the number of values does selection run. Otherwise every
			// value is kept and the extreme is read after a plain sort.
			int num8 = isPercent ? this.GetRowsForTop10Percent(num2) : rank;
			int num9;
			int num10;
			if (num8 < num2)
			{
				int num11 = num8 - 1;
				num9 = 0;
				num10 = num2 - 1;
				// This is the ascending position of the cut-off. For top N it is count minus N,
				// the first of the N largest. For bottom N it is N-1.
				int num12 = isDescending ? (num2 - num8) : (num8 - 1);
				do
				{
					// Partitions the current window ascending around its first element by moving
					// entries into a hole from both ends. It then repeats on the side that holds
					// the target position.
					int num13 = num9;
					int num14 = num10;
					int num15 = array2[num13];
					double num16 = list[num15];
					while (num13 < num14)
					{
						while (num13 < num14 && num16 <= list[array2[num14]])
						{
							num14--;
						}
						if (num13 == num14)
						{
							break;
						}
						array2[num13] = array2[num14];
						num13++;
						while (num13 < num14 && num16 >= list[array2[num13]])
						{
							num13++;
						}
						if (num13 == num14)
						{
							break;
						}
						array2[num14] = array2[num13];
						num14--;
					}
					array2[num13] = num15;
					if (isDescending)
					{
						if (num13 < num12)
						{
							num9 = num13 + 1;
						}
						else
						{
							if (num14 < num12)
							{
								break;
							}
							num10 = num13 - 1;
						}
					}
					else if (num13 > num12)
					{
						num10 = num13 - 1;
					}
					else
					{
						if (num13 >= num12)
						{
							break;
						}
						num9 = num13 + 1;
					}
				}
				while (num9 < num10);
				double num17;
				if (!isDescending)
				{
					// Bottom N: values equal to the cut-off are moved up directly after position
					// N-1. Example: N=2 over arranged values 1, 4, 4, 7, 4 gives cut-off 4, and
					// the selection grows to positions 0 to 3, holding all three 4s.
					num17 = list[array2[num11]];
					num10 = num8;
					while (num10 < array2.Length && list[array2[num10]] == num17)
					{
						num10++;
					}
					for (int i = num10 + 1; i < array2.Length; i++)
					{
						if (list[array2[i]] == num17)
						{
							array2[num10] = array2[i];
							num10++;
						}
					}
					num9 = 0;
					num10--;
					baseValue = num17;
				}
				else
				{
					// Top N: values equal to the cut-off are moved down just before position
					// count-N. Example: N=2 over 4, 1, 7, 7, 9 gives cut-off 7 and selects
					// positions 2 to 4, which are 7, 7 and 9.
					num17 = list[array2[array2.Length - num8]];
					int num18 = array2.Length - num8 - 1;
					while (num18 > 0)
					{
						if (list[array2[num18]] != num17)
						{
							break;
						}
						num18--;
					}
					num9 = num18;
					while (num18 >= 0)
					{
						if (list[array2[num18]] == num17)
						{
							array2[num9] = array2[num18];
							num9--;
						}
						num18--;
					}
					num9++;
					num10 = array2.Length - 1;
					baseValue = num17;
				}
			}
			else
			{
				num9 = 0;
				num10 = num2 - 1;
				// After the ascending sort, the first entry is the cut-off for top and the last
				// entry is the cut-off for bottom.
				list.Sort();
				if (isDescending)
				{
					baseValue = list[num9];
				}
				else
				{
					baseValue = list[num10];
				}
			}
			// Selected positions are mapped back to model rows, and to view rows when rows are
			// remapped, then sorted ascending.
			int[] array3 = new int[num10 - num9 + 1];
			if (sheetView.HasMappedRow)
			{
				for (int i = num9; i <= num10; i++)
				{
					array3[i - num9] = sheetView.GetViewRowFromModelRow(array[array2[i]]);
				}
			}
			else
			{
				for (int i = num9; i <= num10; i++)
				{
					array3[i - num9] = array[array2[i]];
				}
			}
			Array.Sort<int>(array3);
			return array3;
		}

		/// <summary>
		/// Returns at least 1 below 100 percent, even for a count of 0. Example: rank 15 over 30
		/// values gives floor(4.5)=4. At 100 or more it returns the full count.
		/// </summary>
		private int GetRowsForTop10Percent(int count)
		{
			int num = this.Rank;
			if (num < 100)
			{
				return (int)Math.Floor(Math.Max(((double)num / 100.0) * (double)count, 1.0));
			}
			return count;
		}

		private void AddNumberObject(object o, int modelRow, List<double> doubleList, List<int> intList, int count, bool getRowList)
		{
			double item;
			if (o is DateTime)
			{
				item = ((DateTime)o).ToOADate();
			}
			else if (o is DateTimeOffset)
			{
				item = ((DateTimeOffset)o).DateTime.ToOADate();
			}
			else if (o is TimeSpan)
			{
				item = ((TimeSpan)o).TotalDays;
			}
			else
			{
				item = Convert.ToDouble(o);
			}
			if (this.comparer == null)
			{
				this.comparer = new Top10FilterItem.DescendingComparer();
			}
			// Keeps doubleList ordered largest first for top N and smallest first for bottom N, so
			// the kept prefix always holds the best-ranked values seen so far and the last kept
			// entry is the current cut-off.
			int num = doubleList.BinarySearch(item, this.IsDescending ? (IComparer<double>)this.comparer : Comparer<double>.Default);
			int count2 = doubleList.Count;
			if (num < 0)
			{
				num = ~num;
				// An insertion point past the last entry is rejected once the list holds the cap,
				// unless the value ties the last entry.
				if (num >= count2 && (num != count2 || (count2 >= count && item != doubleList[count2 - 1])))
				{
					return;
				}
				doubleList.Insert(num, item);
				if (getRowList)
				{
					intList.Insert(num, modelRow);
				}
			}
			else
			{
				// An equal value found by the search is inserted at the found index, next to its
				// equal values.
				doubleList.Insert(num, item);
				if (getRowList)
				{
					intList.Insert(num, modelRow);
				}
			}
			count2 = doubleList.Count;
			if (count2 <= count)
			{
				return;
			}
			// When the list exceeds the cap, entries equal to the cap-th value stay and everything
			// after the first different value is dropped. Example: cap 3, list 9, 7, 5; adding 8
			// gives 9, 8, 7, 5, which is trimmed to 9, 8, 7. Adding 5 instead gives 9, 7, 5, 5,
			// which is kept because the last entry ties.
			item = doubleList[count - 1];
			if (item != doubleList[count2 - 1])
			{
				for (num = count; num < count2; num++)
				{
					if (item != doubleList[num])
					{
						doubleList.RemoveRange(num, count2 - num);
						if (getRowList)
						{
							intList.RemoveRange(num, count2 - num);
							return;
						}
						break;
					}
				}
			}
		}
	}
}
