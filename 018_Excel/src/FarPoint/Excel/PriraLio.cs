using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO.Compression;
using System.Xml.Xsl;


namespace FarPoint.Excel
{
    /// <summary>
    /// Represents a warning message that is returned after opening or saving a spreadsheet file using the PriraLio class.
    /// </summary>
	[Serializable]
	public class ExcelWarning
	{
		private ExcelWarningCode code;
		private bool coordsSet;
		private string name;
		private string message;
		private string chartName;
		/// <summary>
		/// -1 marks a position or chart index that was not supplied; CoordsSet tells whether sheet,
		/// row and column were given.
		/// </summary>
		private int sheet = -1;
		private int row = -1;
		private int column = -1;
		private int chartIndex = -1;

        /// <summary>
        /// Initializes a new instance of the ExcelWarning class. 
        /// </summary>
        /// <param name="message">The warning message.</param>
        /// <param name="code">The warning code.</param>
		public ExcelWarning(string message, ExcelWarningCode code)
		{
			this.message = message;
			this.code = code;
		}

        /// <summary>
        /// Initializes a new instance of the ExcelWarning class. 
        /// </summary>
        /// <param name="message">The warning message.</param>
        /// <param name="code">The warning code.</param>
        /// <param name="name">The name of the item.</param>
		public ExcelWarning(string message, ExcelWarningCode code, string name) : this(message, code)
		{
			this.name = name;
			this.message = message;
		}

        /// <summary>
        /// Initializes a new instance of the ExcelWarning class. 
        /// </summary>
        /// <param name="message">The warning message.</param>
        /// <param name="code">The warning code.</param>
        /// <param name="name">The name of the item.</param>
        /// <param name="sheet">The sheet index.</param>
        /// <param name="row">The row index.</param>
        /// <param name="column">The column index.</param>
		public ExcelWarning(string message, ExcelWarningCode code, string name, int sheet, int row, int column) : this(message, code, name)
		{
			this.sheet = sheet;
			this.row = row;
			this.column = column;
			// Only this constructor sets coordsSet, so chart warnings carry a sheet index yet
			// report CoordsSet as false.
			this.coordsSet = true;
		}

        /// <summary>
        /// Initializes a new instance of the ExcelWarning class. This sets the current chart information based on the warning code that is returned.
        /// </summary>
        /// <param name="message">The warning message.</param>
        /// <param name="code">The warning code.</param>
        /// <param name="chartName">The name of the current chart.</param>
        /// <param name="sheet">The sheet index.</param>
        /// <param name="chartIndex">The chart index.</param>
		public ExcelWarning(string message, ExcelWarningCode code, string chartName, int sheet, int chartIndex) : this(message, code)
		{
			this.sheet = sheet;
			this.chartIndex = chartIndex;
			// This overload leaves name, row and column unset, so Name is null and Row and Column
			// stay -1.
			this.chartName = chartName;
		}

        /// <summary>
        /// Gets the index of the current chart.
        /// </summary>
		public int ChartIndex
		{
			get { return chartIndex; }
		}

        /// <summary>
        /// Gets the name of the current chart.
        /// </summary>
		public string ChartName
		{
			get { return chartName; }
		}
        
        /// <summary>
        /// Gets the warning code.
        /// </summary>
		public ExcelWarningCode Code
		{
			get { return code; }
		}

        /// <summary>
        /// Determines whether any coordinates are set. This is used only when warnings are generated from a resultant RalraNo Sheetview object.
        /// </summary>
		public bool CoordsSet
		{
			get { return coordsSet; }
		}
        
        /// <summary>
        /// Gets the name of the item.
        /// </summary>
		public string Name
		{
			get { return name; }
		}
        
        /// <summary>
        /// Gets the sheet index.
        /// </summary>
		public int Sheet
		{
			get { return sheet; }
		}

        /// <summary>
        /// Gets the row index.
        /// </summary>
		public int Row
		{
			get { return row; }
		}

        /// <summary>
        /// Gets the column index.
        /// </summary>
		public int Column
		{
			get { return column; }
		}

        /// <summary>
        /// Gets the warning message.
        /// </summary>
		public string Message
		{
			get { return message; }
		}
	}

    /// <summary>
    /// Represents a collection of warnings returned after opening or saving a spreadsheet file using the PriraLio class.
    /// </summary>
    [Serializable]
	public class ExcelWarningList : ISupportMultiThreading
	{
		private string fileName;
		private ArrayList warningList;
		private bool _multithreading;

		/// <summary>
		/// When this flag is false the add methods take no lock, so it must be set before several
		/// threads add warnings at once.
		/// </summary>
		bool ISupportMultiThreading.MultiThreading
		{
			get
			{
				return _multithreading; 
			}
			set
			{
				_multithreading = value; 
			}
		}


        /// <summary>
        /// Initializes a new instance of the ExcelWarningList class.
        /// </summary>
		public ExcelWarningList()
		{
			warningList = new ArrayList();
		}

	
        /// <summary>
        /// Gets the warning at the specified index.
        /// </summary>
        /// <param name="index">The index of the warning you want.</param>
        /// <returns>The warning at the specified index.</returns> 
		public ExcelWarning this[int index] 
		{
			get { return (ExcelWarning)this.warningList[index]; }
		}

        /// <summary>
        /// Gets the collection of warnings.
        /// </summary>
		public ArrayList WarningList
		{
			// The returned list is the live inner list; changes to it bypass the lock used by the
			// add methods.
			get { return this.warningList; }
		}
        
        /// <summary>
        /// Gets the number of items in this warning list.
        /// </summary>
		public int Count
		{
			get { return this.warningList.Count; }
		}

        /// <summary>
        /// Gets or sets the Spreadsheet file name.
        /// </summary>
		public string FileName
		{
			get { return this.fileName; }
			set { this.fileName = value; }
		}


        /// <summary>
        /// Copies the warning list.
        /// </summary>
        /// <param name="warningList">The warning list being copied.</param>
		public void CopyTo(ExcelWarningList warningList)
		{
			// A null target is ignored; otherwise its file name is overwritten and this list's
			// warnings are appended to what it already holds.
			if (warningList != null)
			{
				warningList.FileName = this.fileName;
				warningList.AddWarnings(this);
			}
		}


        /// <summary>
        /// Adds an ExcelWarning to this warning list.
        /// </summary>
        /// <param name="message">The warning message</param>
        /// <param name="code">The warning code</param>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public void AddWarning(string message, ExcelWarningCode code)
		{
			ExcelWarning warning = new ExcelWarning(message, code);

			if (_multithreading)
			{
				// The lock is on the inner list's SyncRoot, so code locking the list object itself
				// does not exclude these adds.
				System.Threading.Monitor.Enter(this.warningList.SyncRoot);
			}
			// Enter and Exit are not in a try/finally, so if Add throws while multithreading is
			// on, the lock stays held.
			this.warningList.Add(warning);
			if (_multithreading)
			{
				System.Threading.Monitor.Exit(this.warningList.SyncRoot);
			}
		}

        /// <summary>
        /// Adds an ExcelWarning to this warning list.
        /// </summary>
        /// <param name="message">The warning message</param>
        /// <param name="code">The warning code</param>
        /// <param name="sheet">The sheet index</param>
        /// <param name="row">The row index</param>
        /// <param name="column">The column index</param>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public void AddWarning(string message, ExcelWarningCode code, int sheet, int row, int column)
		{
			// Passing a null name still marks the warning as having coordinates.
			ExcelWarning warning = new ExcelWarning(message, code, null, sheet, row, column);

			if (_multithreading)
			{
				System.Threading.Monitor.Enter(this.warningList.SyncRoot);
			}
			this.warningList.Add(warning);
			if (_multithreading)
			{
				System.Threading.Monitor.Exit(this.warningList.SyncRoot);
			}
		}

        /// <summary>
        /// Adds an ExcelWarning to this warning list.
        /// </summary>
        /// <param name="message">The warning message</param>
        /// <param name="code">The warning code</param>
        /// <param name="name">The name of the item with the associated warning</param>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public void AddWarning(string message, ExcelWarningCode code, string name)
		{
			ExcelWarning warning = new ExcelWarning(message, code, name);
			if (_multithreading)
			{
				System.Threading.Monitor.Enter(this.warningList.SyncRoot);
			}
			this.warningList.Add(warning);
			if (_multithreading)
			{
				System.Threading.Monitor.Exit(this.warningList.SyncRoot);
			}
		}

        /// <summary>
        /// Adds an ExcelWarning to this warning list.
        /// </summary>
        /// <param name="message">The warning message</param>
        /// <param name="code">The warning code</param>
        /// <param name="chartName">The current chart name</param>
        /// <param name="sheet">The sheet index</param>
        /// <param name="chartIndex">The index of the currently selected chart</param>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public void AddWarning(string message, ExcelWarningCode code, string chartName, int sheet, int chartIndex)
		{
			ExcelWarning warning = new ExcelWarning(message, code, chartName, sheet, chartIndex);
			if (_multithreading)
			{
				System.Threading.Monitor.Enter(this.warningList.SyncRoot);
			}
			this.warningList.Add(warning);
			if (_multithreading)
			{
				System.Threading.Monitor.Exit(this.warningList.SyncRoot);
			}
		}

        /// <summary>
        /// Adds a warning to this warning list.
        /// </summary>
        /// <param name="warningList">The warning list being copied.</param>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public void AddWarnings(ExcelWarningList warningList)
		{
			// Adding a list to itself is skipped, which also avoids appending a list to itself
			// while it is read.
			if (warningList == null || warningList.Count == 0 || warningList == this)
				return;
			if (_multithreading)
			{
				System.Threading.Monitor.Enter(this.warningList.SyncRoot);
			}
			// Warnings are appended by reference, so both lists then share the same ExcelWarning
			// objects.
			this.warningList.AddRange(warningList.WarningList);
			if (_multithreading)
			{
				System.Threading.Monitor.Exit(this.warningList.SyncRoot);
			}
		}
	}
	static class PriraLioResource
	{
		#region FIELDS
		/// <summary>
		/// Resource manager for the exception strings
		/// </summary>
		public static System.Resources.ResourceManager resourceManager = new System.Resources.ResourceManager("FarPoint.Excel.ExceptionStrings", typeof(PriraLioResource).Assembly);
		#endregion
	}

    /// <summary>
    /// Represents a fatal error that can occur when opening, saving, or condensing a spreadsheet file using the PriraLio class. 
    /// </summary>
	[Serializable]
	public class ExcelException : System.SystemException
	{
        #region FIELDS
		private ExcelExceptionCode code;
		private bool hrSet;
		private long hr;
        #endregion

        /// <summary>
        /// Initializes a new instance of the ExcelException class with no message or error code specified.
        /// </summary>
		public ExcelException()
		{
		}

        /// <summary>
        /// Initializes a new instance of the ExcelException class with the specified message and no error code.
        /// </summary>
        /// <param name="message">The message that explains the reason for the exception.</param>
		public ExcelException(string message) : base (message) 
		{
		}

        /// <summary>
        /// Initializes a new instance of the ExcelException class with the specified message and error result.
        /// </summary>
        /// <param name="message">The message describing the error.</param>
        /// <param name="innerException">An ExcelException object containing the message that accompanies the exception.</param>
		public ExcelException(string message, System.Exception innerException) : base (message, innerException) 
		{
		}


		/// <summary>
		/// Initializes a new instance of the ExcelException class with the specified serialization information.
		/// </summary>
		protected ExcelException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) 
		{
		}

        /// <summary>
        /// Initializes a new instance of the ExcelException class with the specified message and error result.
        /// </summary>
        /// <param name="message">A message describing the error.</param>
        /// <param name="code">An object that specifies the exception error.</param>
		public ExcelException(string message, ExcelExceptionCode code) : base (message) 
		{
			this.code = code;
		}

        /// <summary>
        /// Initializes a new instance of the ExcelException class with the specified message and error result.
        /// </summary>
        /// <param name="message">A message describing the error.</param>
        /// <param name="code">An object that specifies the exception error.</param>
		/// <param name="hr">The HRESULT of the error.</param>
		public ExcelException(string message, ExcelExceptionCode code, long hr) : this(message, code) 
		{
			// hrSet separates an HRESULT of zero given on purpose from one never given, since both
			// leave HResult at 0.
			this.hr = hr;
			this.hrSet = true;
		}


        /// <summary>
        /// Gets a message that describes the current exception.
        /// </summary>
		public override string Message 
		{ 
			get 
			{
				return base.Message; 
			}
		}

        /// <summary>
        /// Gets the HRESULT.
        /// </summary>
		public long HResult 
		{
			get { return this.hr; }
		}

        /// <summary>
        /// Gets a value that indicates whether the current HRESULT is set.
        /// </summary>
		public bool HRSet
		{
			get 
			{
				return this.hrSet;
			}
		}

        /// <summary>
        /// Gets the error code for the current exception.
        /// </summary>
        public ExcelExceptionCode Code 
		{
			get { return this.code; }
		}
	}
}
