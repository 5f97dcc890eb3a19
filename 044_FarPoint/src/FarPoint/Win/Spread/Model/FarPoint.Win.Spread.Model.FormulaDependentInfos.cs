/*
 * Records, for one named model, everything that depends on a formula: single cells, whole rows,
 * whole columns, common and scope names, and expression consumers with one flag per formula. The
 * cell, row and column dictionaries act as sets, so adding the same key twice leaves one entry,
 * while the two name lists keep duplicates. GetOrCreate finds or lazily adds an instance in a
 * shared dictionary keyed by model name. Cell gives value equality and row-then-column ordering.
 */
using System;
using System.Collections.Generic;

namespace FarPoint.Win.Spread.Model
{
	public class FormulaDependentInfos
	{
		private string modelName;

		/// <summary>
		/// Only the keys are read, and every value written is true, so this works as a set of
		/// cells.
		/// </summary>
		private Dictionary<FormulaDependentInfos.Cell, bool> cells = new Dictionary<FormulaDependentInfos.Cell, bool>();

		private List<string> commonNames = new List<string>();

		private List<string> scopeNames = new List<string>();

		private Dictionary<int, bool> rows = new Dictionary<int, bool>();

		private Dictionary<int, bool> columns = new Dictionary<int, bool>();

		/// <summary>
		/// Each array has one slot per consumer formula, and slot i set to true marks formula i as
		/// dependent.
		/// </summary>
		private Dictionary<IExpressionConsumer, bool[]> objects = new Dictionary<IExpressionConsumer, bool[]>();

		public FormulaDependentInfos(string modelName)
		{
			// An empty name is rejected as well as null, which matches GetOrCreate skipping empty
			// names.
			if (string.IsNullOrEmpty(modelName))
			{
				throw new ArgumentNullException("modelName");
			}
			this.modelName = modelName;
		}

		public string ModelName
		{
			get
			{
				return this.modelName;
			}
		}

		public void AddCommonName(string name)
		{
			this.commonNames.Add(name);
		}

		public void AddScopeName(string name)
		{
			this.scopeNames.Add(name);
		}

		public List<string> DependentCommonNames
		{
			get
			{
				return this.commonNames;
			}
		}

		public List<string> DependentScopeNames
		{
			get
			{
				return this.scopeNames;
			}
		}

		public IEnumerable<FormulaDependentInfos.Cell> DependentCells
		{
			get
			{
				return this.cells.Keys;
			}
		}

		public void AddCell(int row, int column)
		{
			this.cells[new FormulaDependentInfos.Cell(row, column)] = true;
		}

		public IEnumerable<int> DependentRows
		{
			get
			{
				return this.rows.Keys;
			}
		}

		public void AddRow(int row)
		{
			this.rows[row] = true;
		}

		public IEnumerable<int> DependentColumns
		{
			get
			{
				return this.columns.Keys;
			}
		}

		public void AddColumn(int column)
		{
			this.columns[column] = true;
		}

		public Dictionary<IExpressionConsumer, bool[]> DependentObjects
		{
			get
			{
				return this.objects;
			}
		}

		public void AddObject(IExpressionConsumer consumer, int formulaIndex)
		{
			bool[] array = this.GetOrCreateDependents(consumer, true);
			// A null consumer yields a null array here, so the write throws, and formulaIndex must
			// be below the FormulaCount used when the array was made.
			array[formulaIndex] = true;
		}

		public void AddObject(IExpressionConsumer consumer, bool[] dependents)
		{
			// Replaces any array already held for this consumer and stores the given array without
			// checking its length against FormulaCount.
			this.objects[consumer] = dependents;
		}

		internal static FormulaDependentInfos GetOrCreate(Dictionary<string, FormulaDependentInfos> infos, string name, bool create)
		{
			FormulaDependentInfos formulaDependentInfos = null;
			// A null or empty name returns null without touching the dictionary, even when create
			// is true.
			if (!string.IsNullOrEmpty(name))
			{
				infos.TryGetValue(name, out formulaDependentInfos);
				if (formulaDependentInfos == null && create)
				{
					formulaDependentInfos = new FormulaDependentInfos(name);
					infos.Add(name, formulaDependentInfos);
				}
			}
			return formulaDependentInfos;
		}

		private bool[] GetOrCreateDependents(IExpressionConsumer consumer, bool create)
		{
			bool[] array = null;
			if (consumer != null)
			{
				this.objects.TryGetValue(consumer, out array);
				if (array == null && create)
				{
					// The length is fixed at creation, so a later rise in FormulaCount is not
					// reflected in this array.
					array = new bool[consumer.FormulaCount];
					this.objects.Add(consumer, array);
				}
			}
			return array;
		}

		public struct Cell : IEquatable<Cell>, IComparable<Cell>, IComparable
		{
			public Cell(int row, int column)
			{
				this.Row = row;
				this.Column = column;
			}

			public override bool Equals(object obj)
			{
				return obj is Cell && this.Equals((Cell)obj);
			}

			public override int GetHashCode()
			{
				// Cell(1,2) and Cell(2,1) both hash to 3, and Equals then tells them apart.
				return this.Row ^ this.Column;
			}

			public int CompareTo(object obj)
			{
				if (obj is Cell)
				{
					return this.CompareTo((Cell)obj);
				}
				return -1;
			}

			public int CompareTo(Cell other)
			{
				// Rows compare first, so (1,5) sorts before (2,0).
				if (this.Row != other.Row)
				{
					return this.Row - other.Row;
				}
				return this.Column - other.Column;
			}

			public bool Equals(Cell other)
			{
				return this.Row == other.Row && this.Column == other.Column;
			}

			public int Row;

			public int Column;
		}
	}
}
