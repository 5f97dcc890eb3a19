using System;
using System.Collections;
using System.Globalization;

namespace FarPoint.Web.Spread.Model
{
	/// <summary>
	/// Shows the rows of a data model grouped by the values of one or more columns. Each group
	/// gets a header row (its text the shared value), followed, while the group is expanded, by
	/// its subgroups or rows and, with EnableGroupFooter, a footer row. Data rows read and write
	/// the target model.
	/// </summary>
	[Serializable]
	public class GroupDataModel : BaseSheetDataModel, IGroupSupport
	{
		private ISheetDataModel target;
		private SortInfo[] sortInfo = new SortInfo[0];
		private IComparer groupComparer;
		private bool enableGroupFooter;
		private bool suspendGrouping;
		private ArrayList groups = new ArrayList();
		/// <summary>
		/// One entry per shown row: a Group (its header), a GroupFooter, or the int index of a
		/// target row.
		/// </summary>
		private ArrayList rows = new ArrayList();

		public GroupDataModel(ISheetDataModel target)
		{
			if (target == null)
				throw new ArgumentNullException("target");
			this.target = target;
			target.Changed += new SheetDataModelEventHandler(OnTargetChanged);
			Flatten();
		}

		public ISheetDataModel TargetModel
		{
			get { return target; }
		}

		public SortInfo[] SortInfo
		{
			get { return sortInfo; }
		}

		public IComparer GroupComparer
		{
			get { return groupComparer; }
		}

		public bool EnableGroupFooter
		{
			get { return enableGroupFooter; }
			set
			{
				enableGroupFooter = value;
				Flatten();
			}
		}

		/// <summary>
		/// While set, changes of the target do not regroup; turning it off groups the rows again.
		/// </summary>
		public bool SuspendGrouping
		{
			get { return suspendGrouping; }
			set
			{
				suspendGrouping = value;
				if (!value && sortInfo.Length > 0)
					Group(sortInfo, groupComparer);
			}
		}

		public override int RowCount
		{
			get { return rows.Count; }
			set { }
		}

		public override int ColumnCount
		{
			get { return target.ColumnCount; }
			set { target.ColumnCount = value; }
		}

		/// <summary>
		/// Groups the target rows by the keys, one level per key: rows with equal key values (by
		/// groupComparer when given) form a group, the groups in the key's order. A group collapsed
		/// before stays collapsed.
		/// </summary>
		public void Group(SortInfo[] sortInfo, IComparer groupComparer)
		{
			if (suspendGrouping)
				return;
			this.sortInfo = sortInfo == null ? new SortInfo[0] : sortInfo;
			this.groupComparer = groupComparer;
			ArrayList collapsed = new ArrayList();
			Collapsed(groups, collapsed, null, false);
			groups.Clear();
			ArrayList all = new ArrayList();
			for (int i = 0; i < target.RowCount; i++)
				all.Add(i);
			if (this.sortInfo.Length > 0)
				BuildLevel(null, all, 0, groups);
			Collapsed(groups, collapsed, null, true);
			Flatten();
			base.FireChanged(-1, -1, -1, -1, SheetDataModelEventType.ModelUpdated);
		}

		private void BuildLevel(Group parent, ArrayList targetRows, int level, ArrayList into)
		{
			SortInfo info = sortInfo[level];
			ArrayList ordered = new ArrayList(targetRows);
			int[] positions = new int[ordered.Count];
			for (int i = 0; i < positions.Length; i++)
				positions[i] = i;
			object[] keys = new object[ordered.Count];
			for (int i = 0; i < keys.Length; i++)
				keys[i] = target.GetValue((int)ordered[i], info.Index);
			Array.Sort(positions, delegate (int a, int b)
			{
				int c = CompareKeys(keys[a], keys[b], info);
				return c != 0 ? c : a.CompareTo(b);
			});
			Group current = null;
			object currentKey = null;
			ArrayList members = null;
			foreach (int p in positions)
			{
				object key = keys[p];
				if (current == null || CompareKeys(key, currentKey, info) != 0)
				{
					if (current != null)
						Fill(current, members, level);
					current = new Group(this, parent, key == null ? string.Empty : Convert.ToString(key, CultureInfo.CurrentCulture), info.Index, info.Ascending);
					if (parent == null)
						into.Add(current);
					currentKey = key;
					members = new ArrayList();
				}
				members.Add(ordered[p]);
			}
			if (current != null)
				Fill(current, members, level);
		}

		/// <summary>
		/// Lists the collapsed groups by their path (the columns and texts of the group and its parents), or, with
		/// restore, collapses the groups listed.
		/// </summary>
		private void Collapsed(ArrayList list, ArrayList paths, string path, bool restore)
		{
			foreach (object o in list)
			{
				Group g = o as Group;
				if (g == null)
					continue;
				string p = path + "\n" + g.Column + ":" + g.Text;
				if (restore && paths.Contains(p))
					g.Expanded = false;
				else if (!restore && !g.Expanded)
					paths.Add(p);
				Collapsed(g.Rows, paths, p, restore);
			}
		}

		private void Fill(Group group, ArrayList members, int level)
		{
			if (level + 1 < sortInfo.Length)
				BuildLevel(group, members, level + 1, null);
			else
				group.Rows.AddRange(members);
		}

		private int CompareKeys(object a, object b, SortInfo info)
		{
			int c;
			if (groupComparer != null)
				c = groupComparer.Compare(a, b);
			else if (a == null || b == null)
				c = a == null ? (b == null ? 0 : 1) : -1;
			else if (a is IComparable && a.GetType() == b.GetType())
				c = ((IComparable)a).CompareTo(b);
			else
				c = string.Compare(a.ToString(), b.ToString(), true, CultureInfo.CurrentCulture);
			return info.Ascending ? c : -c;
		}

		/// <summary>
		/// Lays the groups out as rows again (after grouping or a group opening or closing).
		/// </summary>
		private void Flatten()
		{
			rows.Clear();
			if (groups.Count == 0)
			{
				for (int i = 0; i < target.RowCount; i++)
					rows.Add(i);
				return;
			}
			foreach (Group g in groups)
				Flatten(g);
		}

		private void Flatten(Group g)
		{
			rows.Add(g);
			if (g.Expanded)
			{
				foreach (object o in g.Rows)
				{
					if (o is Group)
						Flatten((Group)o);
					else
						rows.Add(o);
				}
			}
			if (enableGroupFooter)
				rows.Add(new GroupFooter(g));
		}

		/// <summary>
		/// A group opened or closed: the rows are laid out again before the change is reported.
		/// </summary>
		internal new void FireChanged(int row, int column, int rowCount, int columnCount, SheetDataModelEventType type)
		{
			Flatten();
			base.FireChanged(row, column, rowCount, columnCount, type);
		}

		/// <summary>
		/// The target changed: the groups are built again from its rows.
		/// </summary>
		internal void OnTargetChanged(object sender, SheetDataModelEventArgs e)
		{
			if (e.Type == SheetDataModelEventType.CellsUpdated && sortInfo.Length == 0)
			{
				base.FireChanged(e.Row, e.Column, e.RowCount, e.ColumnCount, e.Type);
				return;
			}
			if (sortInfo.Length > 0)
				Group(sortInfo, groupComparer);
			else
			{
				Flatten();
				base.FireChanged(-1, -1, -1, -1, SheetDataModelEventType.ModelUpdated);
			}
		}

		public bool IsGroup(int row)
		{
			return row >= 0 && row < rows.Count && rows[row] is Group;
		}

		public Group GetGroup(int row)
		{
			return row >= 0 && row < rows.Count ? rows[row] as Group : null;
		}

		public bool IsGroupFooter(int row)
		{
			return row >= 0 && row < rows.Count && rows[row] is GroupFooter;
		}

		public GroupFooter GetGroupFooter(int row)
		{
			return row >= 0 && row < rows.Count ? rows[row] as GroupFooter : null;
		}

		/// <summary>
		/// The target row shown in the row, or -1 for a group header or footer.
		/// </summary>
		private int TargetRow(int row)
		{
			if (row < 0 || row >= rows.Count)
				return -1;
			object o = rows[row];
			return o is int ? (int)o : -1;
		}

		public string GetColumnName(int column)
		{
			DefaultSheetDataModel d = target as DefaultSheetDataModel;
			string name = d == null ? null : d.GetDataColumnName(column);
			return name == null ? string.Empty : name;
		}

		public override bool IsEditable(int row, int column)
		{
			int t = TargetRow(row);
			return t >= 0 && target.IsEditable(t, column);
		}

		public override object GetValue(int row, int column)
		{
			Group g = GetGroup(row);
			if (g != null)
				return g.Text;
			int t = TargetRow(row);
			return t >= 0 ? target.GetValue(t, column) : null;
		}

		public override void SetValue(int row, int column, object value)
		{
			int t = TargetRow(row);
			if (t >= 0)
				target.SetValue(t, column, value);
		}

		public override string GetNote(int row, int column)
		{
			int t = TargetRow(row);
			return t >= 0 ? target.GetNote(t, column) : null;
		}

		public override void SetNote(int row, int column, string value)
		{
			int t = TargetRow(row);
			if (t >= 0)
				target.SetNote(t, column, value);
		}

		public override object GetTag(int row, int column)
		{
			int t = TargetRow(row);
			return t >= 0 ? target.GetTag(t, column) : null;
		}

		public override void SetTag(int row, int column, object value)
		{
			int t = TargetRow(row);
			if (t >= 0)
				target.SetTag(t, column, value);
		}

		/// <summary>
		/// Stops listening to the target.
		/// </summary>
		public void Dispose()
		{
			target.Changed -= new SheetDataModelEventHandler(OnTargetChanged);
		}
	}
}
