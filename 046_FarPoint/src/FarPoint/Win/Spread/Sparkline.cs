/*
 * Handle for a single sparkline cell. In one mode it is bound to a storage by row and column, and
 * its data and group are looked up on first access and cached. In the other mode it holds a group
 * and data directly. Setting and Renderer pass through to the group. Clone keeps whichever mode
 * the handle is in. GroupedSparkline starts with a new group built from a fresh setting of the
 * given type and has no data.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel.Design;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using System.Text.RegularExpressions;
using System.Diagnostics.Contracts;
using System.Linq.Expressions;
using System.Security.Principal;
using Microsoft.Win32;
using FarPoint.Win;
using FarPoint.Win.Spread.Model;
using static FarPoint.Win.Spread.Model.Parser;
using GrapeCity.Spreadsheet;

namespace FarPoint.Win.Spread
{
    [Serializable]public class Sparkline : ICloneable
	{
		[NonSerialized]
		internal SparklineStorage Storage;
		internal int Row;
		internal int Column;
		
		private ISparkline _data;

		private ISparklineGroup _group;

		/// <summary>
		/// The storage, or failing that the group's storage, must belong to a SpreadWorksheet2,
		/// because the cast throws otherwise.
		/// </summary>
		internal SheetView SheetView
		{
			get
			{
				if (Storage != null)
				{
					return ((SpreadWorksheet2)Storage.Worksheet).SheetView;
				}
				ExcelSparklineGroup excelSparklineGroup = Group as ExcelSparklineGroup;
				if (excelSparklineGroup != null)
				{
					return ((SpreadWorksheet2)excelSparklineGroup.Storage.Worksheet).SheetView;
				}
				return null;
			}
		}

		[NotifyParentProperty(true)]
		[RefreshProperties(RefreshProperties.All)]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[FpDescription("Sparkline.Setting")]
		public ISparklineSetting Setting => Group.Setting;

		[DefaultValue(null)]
		[NotifyParentProperty(true)]
		[RefreshProperties(RefreshProperties.All)]
		[TypeConverter(typeof(SparklineDataConverter))]
		[Browsable(false)]
		public ISparkline Data
		{
			// The wrapper is cached on the first successful lookup. If the cell holds no
			// sparkline, the result stays null and the lookup is tried again on the next read.
			get
			{
				if (_data == null && Storage != null)
				{
					GrapeCity.Spreadsheet.Sparkline sparkline = Storage[Row, Column];
					if (sparkline != null)
					{
						_data = new ExcelSparkline(Storage, sparkline);
					}
				}
				return _data;
			}
		}

		[DefaultValue(null)]
		[NotifyParentProperty(true)]
		[RefreshProperties(RefreshProperties.All)]
		[TypeConverter(typeof(SparklineDataConverter))]
		[FpDescription("Sparkline.DataInfo")]
		public string DataInfo
		{
			// Returns the formula for storage sparklines and ToString for other data. It is null
			// when there is no data.
			get
			{
				ISparkline data = Data;
				if (data is ExcelSparkline excelSparkline)
				{
					return excelSparkline.Formula;
				}
				return data?.ToString();
			}
		}

		internal ISparklineRenderer Renderer
		{
			get
			{
				return Group.Renderer;
			}
			set
			{
				Group.Renderer = value;
			}
		}

		internal ISparklineGroup Group
		{
			// Reuses the wrapper kept in the storage group's Tag. Otherwise it creates one and
			// subscribes it to the sheet's DefaultSparklineContainer, so edits through this handle
			// raise Changed. A sparkline must exist at Row and Column.
			get
			{
				if (_group == null && Storage != null)
				{
					_group = Storage[Row, Column].Group.Tag as ExcelSparklineGroup;
					if (_group == null)
					{
						_group = new ExcelSparklineGroup(Storage, Storage[Row, Column].Group);
						if (((SpreadWorksheet2)Storage.Worksheet).SheetView.SparklineContainer is DefaultSparklineContainer defaultSparklineContainer)
						{
							defaultSparklineContainer.SubscribeGroup(_group);
						}
					}
				}
				return _group;
			}
			set
			{
				_group = value;
			}
		}

		public Sparkline(ISparklineGroup sparklineGroup, ISparkline sparkline)
		{
			Group = sparklineGroup;
			_data = sparkline;
		}

		internal Sparkline(SparklineStorage storage, int row, int column)
		{
			Storage = storage;
			Row = row;
			Column = column;
		}

		/// <summary>
		/// Storage mode returns a new handle on the same cell, with no data copied. Otherwise the
		/// data is cloned but the group is shared.
		/// </summary>
		public object Clone()
		{
			if (Storage == null)
			{
				ISparkline sparkline = ((Data != null) ? ((ISparkline)Data.Clone()) : null);
				return new Sparkline(Group, sparkline);
			}
			return new Sparkline(Storage, Row, Column);
		}
	}
}

internal class GroupedSparkline : FarPoint.Win.Spread.Sparkline, ICloneable
{
	public GroupedSparkline(FarPoint.Win.Spread.SparklineType type)
		: base(new FarPoint.Win.Spread.ExcelSparklineGroup(new FarPoint.Win.Spread.ExcelSparklineSetting(), type), null)
	{
	}

	/// <summary>
	/// Shallow copy, so the clone shares its group and data with the original.
	/// </summary>
	object ICloneable.Clone()
	{
		return MemberwiseClone();
	}
}
