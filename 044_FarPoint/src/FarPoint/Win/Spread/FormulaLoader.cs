using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread;

namespace FarPoint.Win.Spread
{
	#region KeystrokeFactory
	/// <summary>
	/// Class KeystrokeFactory.
	/// </summary>
	public class KeystrokeFactory
	{
		/// <summary>
		/// Creates the keystroke.
		/// </summary>
		/// <param name="keyChar">The key char.</param>
		/// <returns>FarPoint.Win.Spread.Keystroke.</returns>
		public Keystroke CreateKeystroke (char keyChar)
		{
			return new Keystroke (keyChar);
		}
		/// <summary>
		/// Creates a keystroke from a key code and modifier keys.
		/// </summary>
		/// <param name="keyCode">The key known as the key code.</param>
		/// <param name="modifiers">The modifiers.</param>
		/// <returns>FarPoint.Win.Spread.Keystroke.</returns>
		public Keystroke CreateKeystroke(Keys keyCode, Keys modifiers)
		{
			return new Keystroke (keyCode, modifiers);
		}
		/// <summary>
		/// Creates a keystroke from a key code and modifier keys.
		/// </summary>
		/// <param name="keyCode">The key known as the key code.</param>
		/// <param name="modifiers">The modifiers.</param>
		/// <param name="onKeyRelease">if set to <c>true</c> [on key release].</param>
		/// <returns>FarPoint.Win.Spread.Keystroke.</returns>
		public Keystroke CreateKeystroke(Keys keyCode, Keys modifiers, bool onKeyRelease)
		{
			return new Keystroke (keyCode, modifiers, onKeyRelease);
		}
	}
	#endregion
}

#region GrayFlatRenderer
/// <summary>
/// Flat Interface Renderer
/// </summary>
internal sealed class GrayFlatRenderer : FarPoint.Win.Spread.FlatInterfaceRenderer
{        
	/// <summary>
	/// The constructor sets every interface colour to a fixed grey scheme, which overrides any
	/// defaults from the base renderer.
	/// </summary>
	public GrayFlatRenderer() : base(16, 4) 
	{
		ButtonTaptripActiveColor = Color.FromArgb (190,190,190);
		BackColor = Color.FromArgb (230,230,230);
		RangeGroupBackgroundColor = Color.FromArgb (230,230,230);
		RangeGroupButtonBackColor = Color.FromArgb (230,230,230);
		SplitBoxBackgroundColor = Color.FromArgb (230,230,230);
		SplitBoxBorderColor = Color.FromArgb (153,153,153);
		ArrowColorEnabled = Color.FromArgb (10,99,50);
		ArrowColorDisabled = Color.FromArgb (198,198,198);
		ButtonNormalColor = Color.FromArgb (119,119,119);
		GrayAreaColor = Color.FromArgb (230,230,230);
		BorderColor = Color.FromArgb (153,153,153);
		RangeGroupButtonForeColor = Color.FromArgb (130,135,144);
		p_d = true;
	}
}
#endregion

#region FormulaLoader
internal class FormulaLoader
{
    private System.Collections.ArrayList ranges;
    private System.Collections.ArrayList pendingCoords; 
    private FarPoint.Win.Spread.RalraNo spread;
    private FarPoint.Win.Spread.SheetView sheetView;

    #region constructor
    private FormulaLoader() 
    {
        ranges = new System.Collections.ArrayList();
        pendingCoords = new System.Collections.ArrayList();
    }

    public FormulaLoader(FarPoint.Win.Spread.RalraNo spread) : this() 
    {
        this.spread = spread;
    }

    public FormulaLoader(FarPoint.Win.Spread.SheetView sheet) : this()  
    {
        this.sheetView = sheet;
    }
    #endregion

    #region public methods
    /// <summary>
    /// Stores the range first, so a formula parsed below that refers back to this loader can
    /// already find the new entry. Only one pending cell is resolved per call: the first one in the
    /// queue that lies inside the new range. The call always returns true.
    /// </summary>
    public bool AddRangeAndEvaluate(int sheet, int startRow, int endRow, short startCol, short endCol, byte[] p,
        byte[] b, System.Collections.ArrayList sharedStringTable ,System.Collections.ArrayList externalRef, System.Collections.ArrayList workbooks,
        FarPoint.Excel.ExcelWarningList warnings, List<object> externalNames)
    {
        RangeEntry seg = new RangeEntry(sheet, startRow, endRow, startCol, endCol, p, b);
        ranges.Add(seg);
        int count = pendingCoords.Count;

        if (count > 0)
        {
            int i;
            count = pendingCoords.Count;
            FarPoint.Excel.TriCoord rec;

            // The inner break keeps the single RemoveAt from shifting later entries while the loop
            // is still indexing into the list.
            for (i = 0; i < count; i++)
            {
                rec = (FarPoint.Excel.TriCoord)pendingCoords[i];
                // The test checks rows and columns inclusively and does not compare rec.Sheet with
                // the sheet of the range.
                if (rec.Row >= startRow && rec.Row <= endRow && rec.Col >= startCol && rec.Col <= endCol)
                {
                    // The parser reads from the formula bytes of the range, but it is positioned
                    // at the pending cell. Relative references are therefore worked out from that
                    // cell.
                    MemoryStream newMem = new MemoryStream(p);
                    BinaryReader newBr = new BinaryReader(newMem);
                    FormulaParser2 binArray = null;
                    FarPoint.CalcEngine.Expression exp = null;
                    // The reference style comes from the control's sheet when a control was given,
                    // and from the single sheet view otherwise. One of the two is always set,
                    // because the parameterless constructor is private.
                    if (this.spread != null)
                        binArray = new FormulaParser2(newBr, null, rec.Sheet, rec.Row, rec.Col, spread.Sheets[rec.Sheet].ReferenceStyle != FarPoint.Win.Spread.Model.ReferenceStyle.R1C1);
                    else
                        binArray = new FormulaParser2(newBr, null, rec.Sheet, rec.Row, rec.Col, sheetView.ReferenceStyle != FarPoint.Win.Spread.Model.ReferenceStyle.R1C1);

                    FarPoint.CalcEngine.CalcError rc = null;
                    exp = binArray.ParseExpression(sharedStringTable, externalRef, this, workbooks, false, ref rc, externalNames);
                    // Parser warnings are added to the caller's list, and the parsed expression
                    // is stored in the pending cell of its sheet.
                    warnings.AddWarnings(binArray.Warnings);
                    FarPoint.Win.Spread.Model.IExpressionSupport target = (this.spread != null ? spread.Sheets[rec.Sheet] : sheetView).DataModel as FarPoint.Win.Spread.Model.IExpressionSupport;
                    if (exp != null && target != null)
                        target.SetExpression(rec.Row, rec.Col, exp);
                    newBr.Close();
                    pendingCoords.RemoveAt(i);
                    break;
                }
            }
        }
        return true;
    }
	/// <summary>
	/// Returns the formula.
	/// </summary>
	/// <param name="row">The row.</param>
	/// <param name="col">The col.</param>
	/// <param name="formula">The formula.</param>
	/// <param name="expression">The expression.</param>
	/// <returns>System.Boolean.</returns>
	public bool TryGetData(int row, int col, ref byte[] formula, ref byte[] expression)
    {
        // A single cell matches only an entry that starts exactly at that cell. For an entry
        // covering rows 5–9 and columns 2–4, (5,2) matches and (6,3) does not.
        return TryGetRangeData(row, col, row, col, ref formula, ref expression);
    }
	/// <summary>
	/// Returns the formula.
	/// </summary>
	/// <param name="startRow">The start row.</param>
	/// <param name="startCol">The start col.</param>
	/// <param name="endRow">The end row.</param>
	/// <param name="endCol">The end col.</param>
	/// <param name="formula">The formula.</param>
	/// <param name="expression">The expression.</param>
	/// <returns>System.Boolean.</returns>
	public bool TryGetRangeData(int startRow, int startCol, int endRow, int endCol, ref byte[] formula, ref byte[] expression)
    {
        int count = ranges.Count;
        RangeEntry seg = null;
        bool containsPoint = false;

        for (int i = 0; i < count; i++)
        {
            seg = (RangeEntry)ranges[i];
            if (startRow == seg.StartRow && endRow <= seg.EndRow && endRow >= seg.StartRow && startCol == seg.StartCol && endCol <= seg.EndCol && endCol >= seg.StartCol)
            {
                containsPoint = true;
                break;
            }
        }

        if (!containsPoint)
            return false;

        // These are the entry's own arrays, not copies, so a caller that changes them changes the
        // stored data.
        formula = seg.FormulaBytes;
        expression = seg.ValueBytes;

        return true;
    }
	/// <summary>
	/// Missings the expression.
	/// </summary>
	/// <param name="row">The row.</param>
	/// <param name="col">The col.</param>
	/// <param name="sheet">The sheet.</param>
	/// <returns>System.Boolean.</returns>
	public bool AddPendingCoord(int row, int col, int sheet)
    {
        FarPoint.Excel.TriCoord rc = new FarPoint.Excel.TriCoord(row, col, sheet);
        pendingCoords.Add(rc);
        return true;
    }
	/// <summary>
	/// Clears this instance.
	/// </summary>
	/// <returns>System.Boolean.</returns>
	public bool Clear()
    {
        ranges.Clear();
        pendingCoords.Clear();
        return true;
    }
    #endregion

    #region internal class
    /// <summary>
    /// Holds the bounds of one range together with its formula bytes and value bytes. The bounds
    /// are inclusive, and -1 means a field is not set.
    /// </summary>
    internal class RangeEntry
    {
        internal byte[] FormulaBytes;
        internal byte[] ValueBytes;
        private int sheet = -1;
        internal int StartRow = -1;
        internal int EndRow = -1;
        internal short StartCol = -1;
        internal short EndCol = -1;

        /// <summary>
        /// p becomes FormulaBytes and b becomes ValueBytes. Both are stored by reference.
        /// </summary>
        public RangeEntry(int sheet, int startRow, int endRow, short startCol, short endCol, byte[] p,
            byte[] b)
        {
            this.sheet = sheet;
            StartRow = startRow;
            EndRow = endRow;
            StartCol = startCol;
            EndCol = endCol;
            FormulaBytes = p;
            ValueBytes = b;
        }
		/// <summary>
		/// Gets or sets the formula.
		/// </summary>
		/// <value>The formula.</value>
		public byte[] Formula
        {
            get { return FormulaBytes; }
            set { FormulaBytes = value; }
        }
		/// <summary>
		/// Gets or sets the value.
		/// </summary>
		/// <value>The value.</value>
		public byte[] Value
        {
            get { return ValueBytes; }
            set { ValueBytes = value; }
        }
		/// <summary>
		/// Gets or sets the sheet.
		/// </summary>
		/// <value>The sheet.</value>
		public int Sheet
        {
            get { return sheet;}
            set { sheet = value; }
        }
		/// <summary>
		/// Gets or sets the start row.
		/// </summary>
		/// <value>The start row.</value>
		public int FirstRow
        {
            get { return StartRow; }
            set { StartRow = value; }
        }
		/// <summary>
		/// Gets or sets the end row.
		/// </summary>
		/// <value>The end row.</value>
		public int LastRow
        {
            get { return EndRow; }
            set { EndRow = value; }
        }
		/// <summary>
		/// Gets or sets the start col.
		/// </summary>
		/// <value>The start col.</value>
		public short FirstCol
        {
            get { return StartCol; }
            set { StartCol = value; }
        }
		/// <summary>
		/// Gets or sets the end col.
		/// </summary>
		/// <value>The end col.</value>
		public short LastCol
        {
            get { return EndCol; }
            set { EndCol = value; }
        }
    }
    #endregion
}
#endregion
