/*
 * Keeps a sheet's cell values, formulas, notes, tags and column bindings in sparse row and column
 * stores, optionally bound to a DataTable, a DataSet member, a list or a hierarchical source, and
 * ties them to a calculation controller. Constructors size the stores from the bound source
 * through Init and attach the controller, and ReInit later resizes them when the source resets.
 * Change events from a bound DataView or binding list arrive in OnDataViewChanged, which adds or
 * removes rows, marks cells dirty and raises Changed. Binary serialization writes formulas and
 * custom names as R1C1 text; the serialization constructor only parks them in load fields, so
 * LoadFormulas must run afterwards to apply them.
 */
namespace FarPoint.Web.Spread.Model
{
	using System;
	using System.ComponentModel;
	using System.Collections;
	using System.Data;
	using System.Globalization;
	using System.Text;
	using System.Runtime.Serialization;
	using System.Security;
	using System.Security.Permissions;
	using System.Windows.Forms;
	using System.Web.UI;
	using System.Web.UI.Design;
	using System.Reflection;
	
	using FarPoint.CalcEngine;
	
	
	/// <summary>
	/// Represents a two-dimensional data model.
	/// </summary>
	[Serializable()]
	public partial class DefaultSheetDataModel : BaseSheetDataModel, IArraySupport, IChildModelSupport, IDataKeySupport,
		IRangeSupport, IExpressionSupport, IExpressionSupport2, ICalculationSupport, IIterationSupport, ICustomFunctionSupport, 
		ICustomFunctionSupport2, ICustomNameSupport, ICustomNameSupport2, ISerializable, ICanSerializeXml, ISerializeSupport, ISerializeData, IUnboundRowSupport,
		IEditableObjectSupport, IDataSourceSupport, IAggregationSupport, INameSupport, IItemTypeSupport
	{
		// Fields
		private const int saveVersion = 3;
		/// <summary>
		/// Holds the calculation settings (auto calculation, iteration, reference style) and the
		/// custom name and function tables; each constructor path attaches it to this model through
		/// AttachDataModel.
		/// </summary>
		internal CalculationController calcController = new CalculationController();
		private int rowCount;
		private int columnCount;
		/// <summary>
		/// Starts at -1 and is not changed anywhere in this part of the class.
		/// </summary>
		private int maximumRows = -1;
		private string name = "";
		/// <summary>
		/// The sparse stores below are all sized to rowCount by columnCount (or one of them), and
		/// Init and ReInit resize them together so they keep the same bounds.
		/// </summary>
		internal SparseMatrix table;
		internal SparseMatrix cellFormulas;
		internal SparseMatrix cellnotes;
		internal SparseMatrix celltags;
		/// <summary>
		/// Row and column formulas are indexed by row or by column alone; SetFormula and GetFormula
		/// address them with -1 for the other coordinate.
		/// </summary>
		internal SparseArray rowFormulas;
		internal SparseArray columnFormulas;
		internal SparseArray columnAggTypes;
		private bool autoGenerateColumns = true;
		/// <summary>
		/// Maps model rows to data rows; Init and ReInit fill it with 0..rowCount-1 whenever a data
		/// source is set, and it is serialized as it stands.
		/// </summary>
		internal ArrayList rowIndexes = new ArrayList();
		/// <summary>
		/// Set for child models built by GetChildDataModel, together with activeRow (the parent
		/// row) and relationName.
		/// </summary>
		private IChildModelSupport parentModel;
		private object dataSource;
		private string dataMember;
		private object dataKeyField;
		private Type itemType;
		private bool isNullable;
		/// <summary>
		/// Formulas read from a serialized stream are kept here in R1C1 form until LoadFormulas
		/// applies them and sets these fields to null; GetObjectData writes them back out if they
		/// are still pending.
		/// </summary>
		private SparseArray loadRowFormulas;
		private SparseArray loadColumnFormulas;
		private SparseMatrix loadCellFormulas;
		/// <summary>
		/// Custom names and their values from the stream; values land in loadValues or, when they
		/// cannot be read as strings, in loadValuesFix, and LoadNameAndFunction pairs them with the
		/// names by index.
		/// </summary>
		private string[] loadNames;
		private string[] loadValues;
		private object[] loadValuesFix;
		private FunctionInfo[] loadCustomFuncs;
		/// <summary>
		/// Counts the serialized sparse containers that the serialization constructor subscribed to
		/// for their Deserialized event.
		/// </summary>
		private int cDeserializing;
		/// <summary>
		/// When set, OnDataViewChanged still records the new list length but makes no row or cell
		/// changes.
		/// </summary>
		private bool ignoreListChange;
		/// <summary>
		/// When set, ItemChanged notices are ignored unless a bound DataTable column has an
		/// Expression.
		/// </summary>
		private bool ignoreItemChanged;
		private int activeRow;
		private string relationName;
		/// <summary>
		/// Last known item count of the bound list; OnDataViewChanged subtracts it from the new
		/// count to get how many rows were added or removed.
		/// </summary>
		private int dataLength;
		private bool cloneDataSource;
		private IEnumerable cachedData;
		/// <summary>
		/// These calculation tables are unbounded (int.MaxValue) instead of being sized to the
		/// sheet, and they are created here, not in Init.
		/// </summary>
		private SparseMatrix cellCalcTable = new SparseMatrix(int.MaxValue, int.MaxValue);
		private SparseArray rowCalcTable = new SparseArray(int.MaxValue, true);
		private SparseArray columnCalcTable = new SparseArray(int.MaxValue, true);
		private bool ignoreDataSourceViewChanged;
		private DataSourceView cachedView;
		private int totalRowCount;
		private int startRowIndex;
		private IPagingSupport pagingSupport;
		private DataView dataView;
		/// <summary>
		/// Cleared together with itemType and cachedData when the source resets or its property
		/// descriptors change, so they are rebuilt on next use.
		/// </summary>
		private PropertyDescriptorCollection cachedPropertyDescriptors;
		/// <summary>
		/// Event delegates are excluded from serialization, so handlers attached before saving are
		/// not restored.
		/// </summary>
		[NonSerialized()]
		private EventHandler nameChanged;
		/// <summary>
		/// Column bindings, one ColumnInfo per bound model column, holding the data column's name
		/// and index; ReMapColumn refreshes the index from the name.
		/// </summary>
		private SparseArray columns;
		private RangesCalc rangesCalc;
		[NonSerialized()]
		private AggregateEventHandler aggregate;

		// Methods

		/// <summary>
		/// Initializes a new instance of the <see cref="T:FarPoint.Web.Spread.Model.DefaultSheetDataModel" /> class with default values.
		/// </summary>
		public DefaultSheetDataModel() : this(0, 0) { }

		/// <summary> 
		/// Initializes a new instance of the <see cref="T:FarPoint.Web.Spread.Model.DefaultSheetDataModel" /> class
		/// with the specified number of rows and columns.
		/// </summary>
		/// <param name="rowCount">The initial number of rows.</param>
		/// <param name="columnCount">The initial number of columns.</param>
		public DefaultSheetDataModel(int rowCount, int columnCount)
		{
			// Every other constructor that has a source calls Init with sizes taken from that
			// source; this one uses the counts as given.
			this.Init(rowCount, columnCount);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:FarPoint.Web.Spread.Model.DefaultSheetDataModel" /> class based on serialized data.
		/// </summary>
		/// <param name="info">
		/// A <see cref="T:System.Runtime.Serialization.SerializationInfo" /> that contains the data of the serialized object.
		/// </param>
		/// <param name="context">
		/// <c>StreamingContext</c> structure that contains the source and destination of the serialized stream associated with the object.
		/// </param>
		protected DefaultSheetDataModel(SerializationInfo info, StreamingContext context)
		{
			// The reference style is captured here but overwritten from the stream below, then
			// applied near the end, once the controller's name and function tables exist.
			ReferenceStyle referenceStyle = this.calcController.ReferenceStyle;
			this.cDeserializing = 0;
			// The save version is read but not compared with anything; reading it still requires
			// the key to be present.
			info.GetInt32("DefaultSheetDataModel_saveVersion");
			try
			{
				// Name is optional in the stream; if the key is missing, the field keeps its empty
				// default.
				this.name = info.GetString("Name");
			}
			catch (SerializationException)
			{
			}
			this.rowCount = info.GetInt32("rowCount");
			this.columnCount = info.GetInt32("columnCount");
			this.calcController.AutoCalculation = info.GetBoolean("autoCalculation");
			this.autoGenerateColumns = info.GetBoolean("autoGenerateColumns");
			this.activeRow = info.GetInt32("parentRowIndex");
			this.relationName = info.GetString("parentRelationName");
			this.dataSource = info.GetValue("dataSource", typeof(object));
			this.dataMember = info.GetString("dataMember");
			this.dataKeyField = info.GetValue("dataKeyField", typeof(object));
			this.itemType = (Type)info.GetValue("itemType", typeof(Type));
			this.isNullable = this.IsNullable(this.itemType);
			referenceStyle = (ReferenceStyle)info.GetValue("referenceStyle", typeof(ReferenceStyle));
			this.calcController.Iteration = info.GetBoolean("iteration");
			this.calcController.MaximumIterations = info.GetInt32("maximumIterations");
			this.calcController.MaximumChange = info.GetDouble("maximumChange");
			try
			{
				// Reads the containers in their SparseArray and SparseMatrix form first; if any of
				// them cannot be read that way, the catch block reads all of them again as plain
				// arrays.
				this.columns = (SparseArray)info.GetValue("columnBindings", typeof(SparseArray));
				this.loadColumnFormulas = (SparseArray)info.GetValue("columnFormulas", typeof(SparseArray));
				this.columnAggTypes = (SparseArray)info.GetValue("columnAggTypes", typeof(SparseArray));
				this.loadRowFormulas = (SparseArray)info.GetValue("rowFormulas", typeof(SparseArray));
				this.table = (SparseMatrix)info.GetValue("cellValues", typeof(SparseMatrix));
				this.loadCellFormulas = (SparseMatrix)info.GetValue("cellFormulas", typeof(SparseMatrix));
				this.cellnotes = (SparseMatrix)info.GetValue("cellNotes", typeof(SparseMatrix));
				this.celltags = (SparseMatrix)info.GetValue("cellTags", typeof(SparseMatrix));
			}
			catch (SerializationException)
			{
				try
				{
					// Plain object arrays are wrapped at the saved counts; if this form fails as
					// well, the fields stay null and the checks below supply empty stores.
					this.columns = new SparseArray(this.columnCount,(Array) (object[])info.GetValue("columnBindings", typeof(object[])));
					this.loadColumnFormulas = new SparseArray(this.columnCount,(Array) (object[])info.GetValue("columnFormulas", typeof(object[])));
					this.columnAggTypes = new SparseArray(this.columnCount,(Array) (object[])info.GetValue("columnAggTypes", typeof(object[])));
					// The row formulas are wrapped at the row count, so a stream in array form
					// keeps one row formula slot for each row.
					this.loadRowFormulas = new SparseArray(this.rowCount,(Array) (object[])info.GetValue("rowFormulas", typeof(object[])));
					this.table = new SparseMatrix(this.rowCount, this.columnCount, (object[,])info.GetValue("cellValues", typeof(object[,])));
					this.loadCellFormulas = new SparseMatrix(this.rowCount, this.columnCount, (object[,])info.GetValue("cellFormulas", typeof(object[,])));
					this.cellnotes = new SparseMatrix(this.rowCount, this.columnCount, (object[,])info.GetValue("cellNotes", typeof(object[,])));
					this.celltags = new SparseMatrix(this.rowCount, this.columnCount, (object[,])info.GetValue("cellTags", typeof(object[,])));
				}
				catch (SerializationException)
				{
				}
			}
			// Each store that was read back is subscribed to Deserialized and counted; a store
			// that is missing (GetObjectData writes null for empty ones) is replaced by an empty
			// one sized to the saved counts.
			if (this.columns == null)
			{
				this.columns = new SparseArray(this.columnCount);
			}
			else
			{
				this.columns.Deserialized += new EventHandler(this.object_Deserialized);
				this.cDeserializing++;
			}
			if (this.table == null)
			{
				this.table = new SparseMatrix(this.rowCount, this.columnCount);
			}
			else
			{
				this.table.Deserialized += new EventHandler(this.object_Deserialized);
				this.cDeserializing++;
			}
			if (this.cellnotes == null)
			{
				this.cellnotes = new SparseMatrix(this.rowCount, this.columnCount);
			}
			else
			{
				this.cellnotes.Deserialized += new EventHandler(this.object_Deserialized);
				this.cDeserializing++;
			}
			if (this.celltags == null)
			{
				this.celltags = new SparseMatrix(this.rowCount, this.columnCount);
			}
			else
			{
				this.celltags.Deserialized += new EventHandler(this.object_Deserialized);
				this.cDeserializing++;
			}
			// Pending load formulas get no empty replacement, because LoadFormulas and
			// GetObjectData test them for null.
			if (this.loadRowFormulas != null)
			{
				this.loadRowFormulas.Deserialized += new EventHandler(this.object_Deserialized);
				this.cDeserializing++;
			}
			if (this.loadColumnFormulas != null)
			{
				this.loadColumnFormulas.Deserialized += new EventHandler(this.object_Deserialized);
				this.cDeserializing++;
			}
			if (this.columnAggTypes == null)
			{
				this.columnAggTypes = new SparseArray(this.columnCount);
			}
			else
			{
				this.columnAggTypes.Deserialized += new EventHandler(this.object_Deserialized);
				this.cDeserializing++;
			}
			if (this.loadCellFormulas != null)
			{
				this.loadCellFormulas.Deserialized += new EventHandler(this.object_Deserialized);
				this.cDeserializing++;
			}
			this.rowIndexes = (ArrayList)info.GetValue("rowIndexes", typeof(ArrayList));
			this.loadCustomFuncs = (FunctionInfo[])info.GetValue("customFunctions", typeof(FunctionInfo[]));
			this.loadNames = (string[])info.GetValue("names", typeof(string[]));
			// Values are first read as a string array; GetObjectData writes them as an object
			// array, and the fallback reads that form into loadValuesFix.
			try
			{
				this.loadValues = (string[])info.GetValue("values", typeof(string[]));
			}
			catch (Exception)
			{
				this.loadValuesFix = (object[])info.GetValue("values", typeof(object[]));
			}
			// Custom functions, names and undefined names are looked up case-insensitively under
			// the current culture.
			StringComparer comparer = StringComparer.Create(CultureInfo.CurrentCulture, true);
			this.calcController.customFunctions = new Hashtable(comparer);
			this.calcController.customNames = new Hashtable(comparer);
			this.calcController.undefinedNames = new Hashtable(comparer);
			// The live formula stores start empty; the stored formulas are applied later from the
			// load fields by LoadFormulas.
			this.rowFormulas = new SparseArray(this.rowCount);
			this.columnFormulas = new SparseArray(this.columnCount);
			this.cellFormulas = new SparseMatrix(this.rowCount, this.columnCount);
			// Switches to R1C1 first and then to the saved style, so the saved style is always set
			// by a change away from R1C1.
			this.calcController.ReferenceStyle = ReferenceStyle.R1C1;
			this.calcController.ReferenceStyle = referenceStyle;
			this.calcController.AttachDataModel(this);
			// Called for its effect of setting up the bound view; the returned view is not used
			// here.
			this.GetDataView();
		}

		private void object_Deserialized(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Calculates formulas in the sheet.
		/// </summary>
		/// <param name="recalculate">
		/// <see langword="true" /> to recalculate; otherwise, <see langword="false" />.
		/// </param>
		public void LoadFormulas(bool recalculate)
		{
			// Saves auto calculation and reference style, turns calculation off and switches to
			// R1C1 while the parked formulas are applied, because GetObjectData wrote them as R1C1
			// text.
			bool flag = this.AutoCalculation;
			ReferenceStyle referenceStyle = this.ReferenceStyle;
			this.AutoCalculation = false;
			this.ReferenceStyle = ReferenceStyle.R1C1;
			int num;
			if ((this.loadRowFormulas != null) && !this.loadRowFormulas.IsEmpty)
			{
				num = -1;
				this.loadRowFormulas.NextNonNullIndex(ref num);
				while (num != -1)
				{
					// A parked formula is applied only if its index is still inside the sheet; for
					// example, a row formula at index 7 is dropped when RowCount is 5.
					if (num < this.RowCount)
					{
						this.SetFormula(num, -1, (string)this.loadRowFormulas[num]);
					}
					this.loadRowFormulas.NextNonNullIndex(ref num);
				}
				// Each load field is cleared once applied, so a second call does nothing and
				// GetObjectData serializes the live formulas from then on.
				this.loadRowFormulas = null;
			}
			int num2;
			if ((this.loadColumnFormulas != null) && !this.loadColumnFormulas.IsEmpty)
			{
				num2 = -1;
				this.loadColumnFormulas.NextNonNullIndex(ref num2);
				while (num2 != -1)
				{
					if (num2 < this.ColumnCount)
					{
						this.SetFormula(-1, num2, (string)this.loadColumnFormulas[num2]);
					}
					this.loadColumnFormulas.NextNonNullIndex(ref num2);
				}
				this.loadColumnFormulas = null;
			}
			if ((this.loadCellFormulas != null) && (this.loadCellFormulas.DataRows > 0))
			{
				num = this.loadCellFormulas.NextNonEmptyRow(-1);
				while (num != -1)
				{
					num2 = -1;
					num2 = this.loadCellFormulas.NextNonEmptyColumnInRow(num, num2);
					while (num2 != -1)
					{
						// Cell formulas are walked row by row over non-empty cells only, and a
						// cell is skipped if either coordinate is past the current sheet size.
						if ((num < this.RowCount) && (num2 < this.ColumnCount))
						{
							this.SetFormula(num, num2, (string)this.loadCellFormulas[num, num2]);
						}
						num2 = this.loadCellFormulas.NextNonEmptyColumnInRow(num, num2);
					}
					num = this.loadCellFormulas.NextNonEmptyRow(num);
				}
				this.loadCellFormulas = null;
			}
			// Names and custom functions are loaded while R1C1 is still in effect, since their
			// saved values are R1C1 text too.
			this.LoadNameAndFunction();
			// Restores the controller's field directly instead of through the AutoCalculation
			// property used at the start; calculation then runs only when recalculate is true.
			this.calcController.autoCalculation = flag;
			this.ReferenceStyle = referenceStyle;
			if (recalculate)
			{
				this.Recalculate();
			}
		}

		/// <summary>
		/// Adds the parked custom functions, then the parked names; names are loaded only when the
		/// names array and one of the value arrays have the same length.
		/// </summary>
		private void LoadNameAndFunction()
		{
			int num = 0;
			if (this.loadCustomFuncs != null)
			{
				foreach (FunctionInfo info in this.loadCustomFuncs)
				{
					this.AddCustomFunction(info);
				}
				this.loadCustomFuncs = null;
			}
			if ((this.loadNames != null) && (this.loadValues != null) && (this.loadNames.Length == this.loadValues.Length))
			{
				for (num = 0; num < this.loadNames.Length; num++)
				{
					if ((this.loadNames[num] != null) && (this.loadNames[num].Length > 0))
					{
						// First pass adds every non-empty name with a null value, so all names
						// exist before any value is assigned in the second pass.
						this.AddCustomName(this.loadNames[num], (string)null, 0, 0);
					}
				}
				for (num = 0; num < this.loadNames.Length; num++)
				{
					if ((this.loadNames[num] != null) && (this.loadNames[num].Length > 0))
					{
						// Second pass assigns each value by position; names that are null or empty
						// are skipped in both passes.
						this.AddCustomName(this.loadNames[num], this.loadValues[num], 0, 0);
					}
				}
				return;
			}
			// Same two passes for values read as an object array; each element is cast to string.
			if ((this.loadNames != null) && (this.loadValuesFix != null) && (this.loadNames.Length == this.loadValuesFix.Length))
			{
				for (num = 0; num < this.loadNames.Length; num++)
				{
					if ((this.loadNames[num] != null) && (this.loadNames[num].Length > 0))
					{
						this.AddCustomName(this.loadNames[num], (string)null, 0, 0);
					}
				}
				for (num = 0; num < this.loadNames.Length; num++)
				{
					if ((this.loadNames[num] != null) && (this.loadNames[num].Length > 0))
					{
						this.AddCustomName(this.loadNames[num], (string)this.loadValuesFix[num], 0, 0);
					}
				}
			}
		}

		/// <summary>
		/// Returns the data that is nedded in the serialization.
		/// </summary>
		/// <param name="info">
		/// An <see cref="T:System.Runtime.Serialization.SerializationInfo" /> that holds the serialized object data about the exception being thrown. 
		/// </param>
		/// <param name="context">
		/// A <see cref="T:System.Runtime.Serialization.StreamingContext" /> that contains the contextual information about the source or destination.
		/// </param>
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true), SecurityPermission(SecurityAction.LinkDemand, SerializationFormatter = true)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Built as empty stores sized to the sheet; they are filled with the live formulas
			// only when no parked load formulas exist.
			SparseArray array = new SparseArray(this.rowCount);
			SparseArray array2 = new SparseArray(this.columnCount);
			SparseMatrix matrix = new SparseMatrix(this.rowCount, this.columnCount);
			int index = 0;
			int num2 = 0;
			int num3 = 0;
			string[] array3 = null;
			object[] objArray = null;
			FunctionInfo[] infoArray = null;
			ReferenceStyle referenceStyle = this.calcController.ReferenceStyle;
			// Switches to R1C1 so GetCustomName and GetFormula return R1C1 text, which
			// LoadFormulas expects; the caller's style is saved as referenceStyle and restored at
			// the end.
			this.calcController.ReferenceStyle = ReferenceStyle.R1C1;
			if (this.calcController.customNames.Count > 0)
			{
				array3 = new string[this.calcController.customNames.Count];
				objArray = new object[this.calcController.customNames.Count];
				// Names and values are paired by index: the keys are copied in hashtable order and
				// each value is fetched for its key, so the two arrays line up.
				this.calcController.customNames.Keys.CopyTo(array3, 0);
				for (num3 = 0; num3 < array3.Length; num3++)
				{
					objArray[num3] = this.GetCustomName(array3[num3], 0, 0);
				}
			}
			if (this.calcController.customFunctions.Count > 0)
			{
				infoArray = new FunctionInfo[this.calcController.customFunctions.Count];
				this.calcController.customFunctions.Values.CopyTo(infoArray, 0);
			}
			// Parked load formulas take precedence, so a model that is deserialized and saved
			// again before LoadFormulas runs keeps the formulas it loaded.
			if ((this.loadRowFormulas != null) && !this.loadRowFormulas.IsEmpty)
			{
				array = this.loadRowFormulas;
			}
			else if ((this.rowFormulas != null) && !this.rowFormulas.IsEmpty)
			{
				index = -1;
				this.rowFormulas.NextNonNullIndex(ref index);
				while (index != -1)
				{
					array[index] = this.GetFormula(index, -1);
					this.rowFormulas.NextNonNullIndex(ref index);
				}
			}
			if ((this.loadColumnFormulas != null) && !this.loadColumnFormulas.IsEmpty)
			{
				array2 = this.loadColumnFormulas;
			}
			else if ((this.columnFormulas != null) && !this.columnFormulas.IsEmpty)
			{
				num2 = -1;
				this.columnFormulas.NextNonNullIndex(ref num2);
				while (num2 != -1)
				{
					array2[num2] = this.GetFormula(-1, num2);
					this.columnFormulas.NextNonNullIndex(ref num2);
				}
			}
			if ((this.loadCellFormulas != null) && (this.loadCellFormulas.DataRows > 0))
			{
				matrix = this.loadCellFormulas;
			}
			else if ((this.cellFormulas != null) && (this.cellFormulas.DataRows > 0))
			{
				index = this.cellFormulas.NextNonEmptyRow(-1);
				while (index != -1)
				{
					num2 = -1;
					num2 = this.cellFormulas.NextNonEmptyColumnInRow(index, num2);
					while (num2 != -1)
					{
						matrix[index, num2] = this.GetFormula(index, num2);
						num2 = this.cellFormulas.NextNonEmptyColumnInRow(index, num2);
					}
					index = this.cellFormulas.NextNonEmptyRow(index);
				}
			}
			// Writes the version constant; the serialization constructor reads this key but does
			// not check its value.
			info.AddValue("DefaultSheetDataModel_saveVersion", 3);
			info.AddValue("Name", this.Name);
			info.AddValue("rowCount", this.rowCount);
			info.AddValue("columnCount", this.columnCount);
			info.AddValue("autoCalculation", this.calcController.AutoCalculation);
			info.AddValue("autoGenerateColumns", this.autoGenerateColumns);
			info.AddValue("parentRowIndex", this.activeRow);
			info.AddValue("parentRelationName", this.relationName);
			// The data source is written only if its type is serializable or it is a DataTable;
			// anything else is written as null.
			if (((this.dataSource != null) && this.dataSource.GetType().IsSerializable) || (this.dataSource is DataTable))
			{
				if (this.dataSource is IComponent)
				{
					ISite site = ((IComponent)this.dataSource).Site;
					// A DataTable that belongs to a DataSet is replaced, on this live model, by
					// its DataSet, with dataMember set to the table name, and the DataSet's site
					// is used for the design-mode check.
					if ((this.dataSource is DataTable) && (((DataTable)this.dataSource).DataSet != null))
					{
						site = ((DataTable)this.dataSource).DataSet.Site;
						this.dataMember = ((DataTable)this.dataSource).TableName;
						this.dataSource = ((DataTable)this.dataSource).DataSet;
					}
					if ((this.dataSource is DataTable) && (((DataTable)this.dataSource).DataSet == null))
					{
						DataSet set = new DataSet();
						set.Tables.Add((DataTable)this.dataSource);
					}
					// Components sited in design mode are written as null; otherwise DataSet and
					// DataTable sources are switched to binary remoting format before being added.
					if ((site == null) || !site.DesignMode)
					{
						if (this.dataSource is DataSet)
						{
							((DataSet)this.dataSource).RemotingFormat = SerializationFormat.Binary;
						}
						else if (this.dataSource is DataTable)
						{
							((DataTable)this.dataSource).RemotingFormat = SerializationFormat.Binary;
						}
						info.AddValue("dataSource", this.dataSource);
					}
					else
					{
						info.AddValue("dataSource", null);
					}
				}
				else
				{
					info.AddValue("dataSource", this.dataSource);
				}
			}
			else
			{
				info.AddValue("dataSource", null);
			}
			info.AddValue("dataMember", this.dataMember);
			info.AddValue("dataKeyField", this.dataKeyField);
			info.AddValue("itemType", this.itemType);
			info.AddValue("referenceStyle", referenceStyle);
			info.AddValue("iteration", this.calcController.Iteration);
			info.AddValue("maximumIterations", this.calcController.MaximumIterations);
			info.AddValue("maximumChange", this.calcController.MaximumChange);
			// Empty stores are written as null to keep the stream small; the serialization
			// constructor turns null back into empty stores of the saved size.
			info.AddValue("columnBindings", (object)((this.columns == null) || this.columns.IsEmpty?null:this.columns));
			info.AddValue("columnFormulas", (object)((array2 == null) || array2.IsEmpty?null:array2));
			info.AddValue("columnAggTypes", (object)((this.columnAggTypes == null) || this.columnAggTypes.IsEmpty?null:this.columnAggTypes));
			info.AddValue("rowFormulas", (object)(array.IsEmpty?null:array));
			info.AddValue("cellValues", (object)((this.table == null) || (this.table.DataRows==0)?null:this.table));
			info.AddValue("cellFormulas", (object)((matrix == null) || (matrix.DataRows==0)?null:matrix));
			info.AddValue("cellNotes", (object)((this.cellnotes == null)  || (this.cellnotes.DataRows==0)?null:this.cellnotes));
			info.AddValue("cellTags", (object)((this.celltags == null) || (this.celltags.DataRows==0)?null:this.celltags));
			info.AddValue("rowIndexes", this.rowIndexes);
			info.AddValue("customFunctions", infoArray);
			info.AddValue("names", array3);
			info.AddValue("values", objArray);
			this.calcController.ReferenceStyle = referenceStyle;
		}

		/// <summary>
		/// Resets the sheet to default values.
		/// </summary>
		/// <param name="rowCount">The initial number of rows.</param>
		/// <param name="columnCount">The initial number of columns.</param>
		private void Init(int rowCount, int columnCount)
		{
			this.rowCount = rowCount;
			// The passed column count is used unless AutoGenerateColumns is off and a data view
			// exists; in that case the current columnCount wins and the stores are sized to it.
			if (this.AutoGenerateColumns || (this.GetDataView()==null))
			{
				this.columnCount = columnCount;
			}
			else
			{
				columnCount = this.columnCount;
			}
			// Init always allocates new stores, discarding any previous values, formulas, notes
			// and tags; ReInit resizes instead.
			this.table = new SparseMatrix(rowCount, columnCount);
			this.cellFormulas = new SparseMatrix(rowCount, columnCount);
			this.rowFormulas = new SparseArray(rowCount);
			this.columnFormulas = new SparseArray(columnCount);
			this.columnAggTypes = new SparseArray(columnCount);
			if (this.AutoGenerateColumns || (this.columns == null))
			{
				this.columns = new SparseArray(columnCount);
			}
			else
			{
				this.columns.Length = columnCount;
			}
			this.celltags = new SparseMatrix(rowCount, columnCount);
			this.cellnotes = new SparseMatrix(rowCount, columnCount);
			this.rowIndexes.Clear();
			if (this.DataSource != null)
			{
				// With a data source, model rows start mapped one to one; for rowCount 3 the list
				// becomes 0, 1, 2.
				for (int i = 0; i < rowCount; i++)
				{
					this.rowIndexes.Add(i);
				}
			}
			if ((this.DataSource != null) && this.AutoGenerateColumns)
			{
				this.columnCount = columnCount;
				DataTable dataTable = this.GetDataTable();
				if (dataTable != null)
				{
					this.columnCount = dataTable.Columns.Count;
				}
				else
				{
					IList listSource = this.GetListSource();
					if (listSource != null)
					{
						this.columnCount = Math.Max(this.ItemPropertyCount, 1);
					}
				}
				for (int j = 0; j < this.columnCount; j++)
				{
					this.SetModelDataColumn(j, j);
				}
			}
			this.calcController.AttachDataModel(this);
		}

		private void ReInit(int rowCount, int columnCount)
		{
			// Unlike Init, the passed column count is also ignored when only a list source (and no
			// data view) is bound and AutoGenerateColumns is off.
			this.rowCount = rowCount;
			if (!this.AutoGenerateColumns && ((this.GetDataView() != null) || (this.GetListSource() != null)))
			{
				columnCount = this.columnCount;
			}
			else
			{
				this.columnCount = columnCount;
			}
			// Existing stores are resized in place rather than replaced, and a new store is
			// created only for one that is still null.
			if (this.table == null)
			{
				this.table = new SparseMatrix(rowCount, columnCount);
			}
			else
			{
				this.table.Rows = rowCount;
				this.table.Columns = columnCount;
			}
			if (this.cellFormulas == null)
			{
				this.cellFormulas = new SparseMatrix(rowCount, columnCount);
			}
			else
			{
				this.cellFormulas.Rows = rowCount;
				this.cellFormulas.Columns = columnCount;
			}
			if (this.rowFormulas == null)
			{
				this.rowFormulas = new SparseArray(rowCount);
			}
			else
			{
				this.rowFormulas.Length = rowCount;
			}
			if (this.columnFormulas == null)
			{
				this.columnFormulas = new SparseArray(columnCount);
			}
			else
			{
				this.columnFormulas.Length = columnCount;
			}
			if (this.columnAggTypes == null)
			{
				this.columnAggTypes = new SparseArray(columnCount);
			}
			else
			{
				this.columnAggTypes.Length = columnCount;
			}
			if (this.AutoGenerateColumns || (this.columns == null))
			{
				this.columns = new SparseArray(columnCount);
			}
			else
			{
				this.columns.Length = columnCount;
			}
			if (this.celltags == null)
			{
				this.celltags = new SparseMatrix(rowCount, columnCount);
			}
			else
			{
				this.celltags.Rows = rowCount;
				this.celltags.Columns = columnCount;
			}
			if (this.cellnotes == null)
			{
				this.cellnotes = new SparseMatrix(rowCount, columnCount);
			}
			else
			{
				this.cellnotes.Rows = rowCount;
				this.cellnotes.Columns = columnCount;
			}
			this.rowIndexes.Clear();
			if (this.DataSource != null)
			{
				for (int i = 0; i < rowCount; i++)
				{
					this.rowIndexes.Add(i);
				}
			}
			if ((this.DataSource != null) && this.AutoGenerateColumns)
			{
				this.columnCount = columnCount;
				DataTable dataTable = this.GetDataTable();
				if (dataTable != null)
				{
					this.columnCount = dataTable.Columns.Count;
				}
				else
				{
					IList listSource = this.GetListSource();
					if (listSource != null)
					{
						this.columnCount = Math.Max(this.ItemPropertyCount, 1);
					}
				}
				for (int j = 0; j < this.columnCount; j++)
				{
					this.SetModelDataColumnImp(j, j);
				}
			}
			else if (this.columns.DataLength > 0)
			{
				this.ReMapColumn();
			}
			// A reset recalculates everything when auto calculation is on, because every row may
			// have changed.
			if (this.calcController.AutoCalculation)
			{
				this.RecalculateAll();
			}
		}


		/// <summary>
		/// Gets the index of the modeled column that is bound to the named column.
		/// </summary>
		/// <param name="columnName">
		/// The name of the database column. If a database table is not bound to the model, the name of the property is used instead.
		/// </param>
		/// <returns>
		/// The index of the column bound to the database column.
		/// </returns>
		public int GetColumnIndex(string columnName)
		{
			// A DataTable's column index is used when one is bound; DataColumnCollection.IndexOf
			// returns -1 for an unknown name.
			DataTable dataTable = this.GetDataTable();
			if (dataTable != null)
			{
				return dataTable.Columns.IndexOf(columnName);
			}
			Type type = this.ItemType;
			if (type != null)
			{
				// Otherwise the name is matched case-insensitively against the item type's
				// properties, and its position in that property collection is returned.
				PropertyDescriptorCollection props = this.GetProperties(type, false);
				PropertyDescriptor descriptor = props.Find(columnName, true);
				if (descriptor != null)
				{
					return props.IndexOf(descriptor);
				}
			}
			// Returns -1 when the name is not found or there is neither a table nor an item type.
			return -1;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:FarPoint.Web.Spread.Model.DefaultSheetDataModel" /> class from a <see cref="T:System.Data.DataTable" />.
		/// </summary>
		/// <param name="dataSource">
		/// The <see cref="T:System.Data.DataTable" /> that is the source of the model.
		/// </param>
		public DefaultSheetDataModel(DataTable dataSource)
		{
			this.dataSource = dataSource;
			// A null table leaves the model without Init.
			if (dataSource != null)
			{
				this.Init(dataSource.Rows.Count, dataSource.Columns.Count);
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:FarPoint.Web.Spread.Model.DefaultSheetDataModel" /> class with the specified <see cref="T:System.Data.DataSet" />.
		/// </summary>
		/// <param name="dataSource">
		/// A <see cref="T:System.Data.DataSet" /> that is the data source.
		/// </param>
		public DefaultSheetDataModel(DataSet dataSource) : this(dataSource,null){ }

		/// <summary>
		/// Initializes a new instance of the <see cref="T:FarPoint.Web.Spread.Model.DefaultSheetDataModel" /> class from the specified <see cref="T:System.Data.DataSet" /> and the member specified of its <see cref="T:System.Data.DataTable" />.
		/// </summary>
		/// <param name="dataSource">
		/// The <see cref="T:System.Data.DataSet" /> that is the data source of the model.
		/// </param>
		/// <param name="dataMember">
		/// The <see cref="T:System.Data.DataTable" /> to use as the data source.
		/// </param>
		public DefaultSheetDataModel(DataSet dataSource, string dataMember)
		{
			this.dataSource = dataSource;
			this.dataMember = dataMember;
			// The table is found from the DataSet and dataMember; Init runs only if a table is
			// found.
			DataTable dataTable = this.GetDataTable();
			if (dataTable != null)
			{
				this.Init(dataTable.Rows.Count, dataTable.Columns.Count);
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:FarPoint.Web.Spread.Model.DefaultSheetDataModel" /> class from a <see cref="T:System.ComponentModel.IListSource" />.
		/// </summary>
		/// <param name="dataSource">
		/// The <see cref="T:System.ComponentModel.IListSource" /> that is the source of the model.
		/// </param>
		/// <param name="itemType">
		/// Type of item models represent.
		/// </param>
		public DefaultSheetDataModel(IListSource dataSource, Type itemType)
		{
			this.dataSource = dataSource;
			this.itemType = itemType;
			this.isNullable = this.IsNullable(itemType);
			IList listSource = this.GetListSource();
			if (listSource != null)
			{
				// The column count is the item property count, raised to at least one so a type
				// with no properties still gets a column.
				this.Init(listSource.Count, Math.Max(this.ItemPropertyCount, 1));
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:FarPoint.Web.Spread.Model.DefaultSheetDataModel" /> class from a <see cref="T:System.Collections.IList" />.
		/// </summary>
		/// <param name="dataSource">
		/// The <see cref="T:System.Collections.IList" /> that is the source of the model.
		/// </param>
		/// <param name="itemType">
		/// Type of item models represent.
		/// </param>
		public DefaultSheetDataModel(IList dataSource, Type itemType)
		{
			this.dataSource = dataSource;
			this.itemType = itemType;
			this.isNullable = this.IsNullable(itemType);
			IList listSource = this.GetListSource();
			if (listSource != null)
			{
				this.Init(listSource.Count, Math.Max(this.ItemPropertyCount, 1));
			}
		}

		/// <summary>
		/// Builds a child model for a parent row, using a related data view when one exists, or
		/// else the value of the parent item's property whose DisplayName equals the relation name
		/// exactly.
		/// </summary>
		private DefaultSheetDataModel(DefaultSheetDataModel parent, int row, string relation)
		{
			this.parentModel = parent;
			this.activeRow = row;
			this.relationName = relation;
			DataView dataView = this.GetDataView();
			if (dataView != null)
			{
				this.Init(dataView.Count, dataView.Table.Columns.Count);
			}
			else
			{
				IList listSource = parent.GetListSource();
				if (listSource != null)
				{
					// The model row is converted to its data row before indexing the parent's
					// list.
					object obj2 = listSource[parent.GetDataRowFromModelRow(row)];
					if (obj2 != null)
					{
						Type type = obj2.GetType();
						PropertyDescriptorCollection props = this.GetProperties(type, true);
						foreach (PropertyDescriptor descriptor in props)
						{
							if (descriptor.DisplayName.Equals(relation))
							{
								this.dataSource = descriptor.GetValue(obj2);
								if (this.dataSource != null)
								{
									this.Init(this.GetListSource().Count, Math.Max(this.ItemPropertyCount, 1));
								}
							}
						}
					}
				}
			}
		}

		private void OnDataViewChanged(object sender, ListChangedEventArgs e)
		{
			// The previous length is kept so the change in item count can be computed below.
			int num = this.dataLength;
			DataView view = sender as DataView;
			// A view whose first item has no Row is rebuilt through GetDataView(true) and the
			// event is not processed further.
			if ((view != null) && (view.Count > 0) && (view[0].Row == null))
			{
				this.GetDataView(true);
			}
			else
			{
				// The length is recorded before the ignore check, so later deltas stay correct
				// even for changes that were ignored.
				this.dataLength = ((IBindingList)sender).Count;
				if (this.ignoreListChange)
				{
					return;
				}
				// Positive means rows were added, negative means rows were removed; for example,
				// growing from 4 to 5 items on ItemAdded at NewIndex 4 calls AddRows(4, 1, false).
				int count = this.dataLength - num;
				switch (e.ListChangedType)
				{
					case ListChangedType.ItemAdded:
						if (count > 0)
						{
							this.AddRows(e.NewIndex, count, false);
							// When the sheet grows from an empty source, each column binding's
							// index is looked up again from its name.
							if ((num == 0) && (this.columns != null))
							{
								this.ReMapColumn();
							}
						}
						break;

					case ListChangedType.ItemDeleted:
						if (count < 0)
						{
							// Removes rows starting at the model row mapped from the deleted data
							// row, one for each item lost.
							this.RemoveRows(this.GetModelRowFromDataRow(e.NewIndex), -count, false);
						}
						break;

					case ListChangedType.ItemMoved:
						if (count <= 0)
						{
							// A move that changed the count is treated as a removal or an
							// addition; a true move with the count unchanged only raises
							// CellsUpdated for the whole sheet, with -1 for every coordinate.
							if (count < 0)
							{
								this.RemoveRows(this.GetModelRowFromDataRow(e.NewIndex), -count, false);
							}
							else if (e.NewIndex != e.OldIndex)
							{
								this.OnChanged(new SheetDataModelEventArgs(-1, -1, -1, -1, SheetDataModelEventType.CellsUpdated));
							}
						}
						else
						{
							this.AddRows(e.NewIndex, count, false);
							if ((num == 0) && (this.columns != null))
							{
								this.ReMapColumn();
							}
						}
						break;

					case ListChangedType.ItemChanged:
						if (count > 0)
						{
							// Items added during an ItemChanged notice are appended at the old
							// length, not at NewIndex.
							this.AddRows(num, count, false);
							if ((num == 0) && (this.columns != null))
							{
								this.ReMapColumn();
							}
						}
						else if (count < 0)
						{
							this.RemoveRows(this.GetModelRowFromDataRow(e.NewIndex), -count, false);
						}
						// Any bound DataTable column with an Expression makes the change handled
						// even when ignoreItemChanged is set, because computed column values can
						// change when another column in the row changes.
						bool hasExpression = false;
						DataTable dataTable = this.GetDataTable();
						if (dataTable != null)
						{
							for (int i = 0; i < this.columnCount; i++)
							{
								int dataColumn = this.GetDataColumnFromModelColumn(i);
								if (dataColumn >= 0)
								{
									string expression = dataTable.Columns[dataColumn].Expression;
									if ((expression != null) && (expression != string.Empty))
									{
										hasExpression = true;
										break;
									}
								}
							}
						}
						if (hasExpression || !this.ignoreItemChanged)
						{
							int row = this.GetModelRowFromDataRow(e.NewIndex);
							// With a table and a mapped row, only that row's bound columns and
							// their dependents are marked dirty; otherwise every cell in the sheet
							// is.
							if ((row >= 0) && (dataTable != null))
							{
								for (int j = 0; j < this.columnCount; j++)
								{
									if (this.GetDataColumnFromModelColumn(j) >= 0)
									{
										this.AddCellsToDirty(row, j, 1, 1);
										this.AddCellDependentsToDirty(row, j, 1, 1);
									}
								}
							}
							else
							{
								this.AddCellsToDirty(0, 0, this.RowCount, this.ColumnCount);
								this.AddCellDependentsToDirty(0, 0, this.RowCount, this.ColumnCount);
							}
							if (this.calcController.AutoCalculation)
							{
								this.Recalculate();
							}
							// The change is reported for one row, which is -1 when the data row
							// has no model row.
							this.OnChanged(new SheetDataModelEventArgs(row, -1, 1, -1, SheetDataModelEventType.CellsUpdated));
						}
						break;

					case ListChangedType.Reset:
					case ListChangedType.PropertyDescriptorAdded:
					case ListChangedType.PropertyDescriptorChanged:
					case ListChangedType.PropertyDescriptorDeleted:
						this.cachedPropertyDescriptors = null;
						this.itemType = null;
						this.cachedData = null;
						if (this.autoGenerateColumns)
						{
							this.columns.Clear();
						}
						// A BindingSource is recognized by its type name; its data view is
						// rebuilt, and ReInit runs only if a view results.
						if (sender.GetType().FullName.Equals("System.Windows.Forms.BindingSource"))
						{
							this.dataView = null;
							DataView view2 = this.GetDataView(true);
							if (view2 != null)
							{
								this.ReInit(view2.Count, view2.Table.Columns.Count);
							}
						}
						else if (sender is DataView)
						{
							DataView view3 = (DataView)sender;
							this.ReInit(view3.Count, view3.Table.Columns.Count);
						}
						else
						{
							// Other binding lists keep the current column count and take the row
							// count from the list.
							this.ReInit(((IBindingList)sender).Count, this.ColumnCount);
						}
						this.OnChanged(new SheetDataModelEventArgs(-1, -1, -1, -1, SheetDataModelEventType.ModelUpdated));
						break;
				}
			}
		}

		private void ReMapColumn()
		{
			int index = -1;
			this.columns.NextNonNullIndex(ref index);
			// Each non-null binding gets its Index recomputed from its ColumnName through
			// GetColumnIndex and is stored back into its slot; a name that no longer exists gives
			// -1.
			while (index >= 0)
			{
				ColumnInfo info = (ColumnInfo)this.columns[index];
				info.Index = this.GetColumnIndex(info.ColumnName);
				this.columns[index] = info;
				this.columns.NextNonNullIndex(ref index);
			}
		}

		private IHierarchyData GetHierarchyData(int row)
		{
			// The row is used directly as an index into the cached data, without mapping it
			// through rowIndexes.
			if (this.cachedData is CachedList)
			{
				IHierarchicalEnumerable source = ((CachedList)this.cachedData).Source as IHierarchicalEnumerable;
				if (source != null)
				{
					return source.GetHierarchyData(((CachedList)this.cachedData)[row]);
				}
			}
			if (this.cachedData is IList)
			{
				// For a plain list, the item itself is returned if it implements IHierarchyData,
				// and null otherwise.
				return (((IList)this.cachedData)[row] as IHierarchyData);
			}
			return null;
		}

		/// <summary>
		/// Gets the data model that will be attached to the specified row.
		/// </summary>
		/// <param name="row">
		/// The index of the row the model will be attached to.
		/// </param>
		/// <param name="relation">
		/// The name of column in a master database to use in a relation with the new data model.
		/// </param>
		/// <returns>
		/// The data model that was attached to the specified row.
		/// </returns>
		public ISheetDataModel GetChildDataModel(int row, string relation)
		{
			// Rows with no data row behind them get no child model.
			if (this.GetDataRowFromModelRow(row) < 0)
			{
				return null;
			}
			IHierarchyData hierarchyData = this.GetHierarchyData(row);
			if (hierarchyData != null)
			{
				// A hierarchical item becomes the child's data source directly; the child's parent
				// and active row are set afterwards, outside its constructor.
				DefaultSheetDataModel model = new DefaultSheetDataModel();
				model.DataSource = hierarchyData;
				model.parentModel = this;
				model.activeRow = row;
				// Removing the handler before adding it leaves exactly one subscription, so the
				// child always receives this model's Changed events once.
				this.Changed -= new SheetDataModelEventHandler(model.OnParentChanged);
				this.Changed += new SheetDataModelEventHandler(model.OnParentChanged);
				return model;
			}
			// Otherwise the private constructor resolves the child's source from the relation
			// name, through a related data view or a property of the parent's item.
			DefaultSheetDataModel model2 = new DefaultSheetDataModel(this, row, relation);
			this.Changed -= new SheetDataModelEventHandler(model2.OnParentChanged);
			this.Changed += new SheetDataModelEventHandler(model2.OnParentChanged);
			return model2;
		}

	}
}
