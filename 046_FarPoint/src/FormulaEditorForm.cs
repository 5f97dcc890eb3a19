/*
 * Implements a modal formula-editing dialog for a SheetView. The constructor fills the functions
 * array with one FunctionEntry per calculation-engine function (name, category, description,
 * argument limit and syntax text). The category list then drives getFunctionsList, which filters
 * that array into the function list. Clicking a function shows its syntax and description, and
 * double-clicking inserts its name with parentheses into the formula box. Apply and OK copy the
 * box text into formula_copy and, unless skipSheetWrite is set, updateCellContents writes it to
 * the active cell or selection. The m_applied flag is cleared by every edit and stops OK from
 * writing again after Apply.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.UndoRedo;
using FarPoint.CalcEngine;
using FarPoint.Win.Spread.Model;
using System.Windows.Forms.Layout;

/// <summary>
/// Dialog form. A caller builds it with a sheet, may add custom functions with AddCustomFunction,
/// and should subscribe to Applying and Applied before showing it. The Load handler checks Applied
/// only once to decide whether the Apply button is visible.
/// </summary>
internal class FormulaEditorForm : System.Windows.Forms.Form
{
    /// <summary>
    /// Designer container. Dispose releases it only when it is not null.
    /// </summary>
    private System.ComponentModel.Container components;

    /// <summary>
    /// Sheet the editor writes to, also exposed through the Sheet property. updateCellContents
    /// returns at once while it is null.
    /// </summary>
    private SheetView m_spread;

    /// <summary>
    /// Formula text passed to the constructor, kept as given. The editable working copy is
    /// formula_copy.
    /// </summary>
    private string FORMULA;

    /// <summary>
    /// Index in functions of the entry last matched by function_clicked; -1 until a listed function
    /// has been clicked.
    /// </summary>
    private int m_nCurFunction;
    /// <summary>
    /// Function table behind both list boxes. Slots below CUST_BEGIN_INDEX hold the built-in
    /// entries filled by the constructor, and AddCustomFunction appends custom entries after them
    /// by replacing the array with a larger copy. FunctionEntry is a struct, so fields are assigned
    /// through the array element itself (functions[i].Name = ...); the element in the array is
    /// changed in place rather than a copy.
    /// </summary>
    internal FunctionEntry[] functions;

    private System.Windows.Forms.Label labelFunctionCategory;
    private System.Windows.Forms.Label labelFunctionList;
    /// <summary>
    /// Category list. Its SelectedIndexChanged handler, type_clicked, rebuilds listBoxFunctions,
    /// and its displayed Text is the filter key used by getFunctionsList.
    /// </summary>
    private System.Windows.Forms.ListBox listBoxTypes;
    /// <summary>
    /// Function list, always refilled by getFunctionsList and kept Sorted, so its order does not
    /// follow the functions array. The handlers map its text back to an entry by comparing it with
    /// functions[i].Name.
    /// </summary>
    private System.Windows.Forms.ListBox listBoxFunctions;
    private System.Windows.Forms.Button cancelBtn;
    /// <summary>
    /// Shows the Syntax of the clicked function; type_clicked clears it whenever the category
    /// changes.
    /// </summary>
    private System.Windows.Forms.Label label4;
    /// <summary>
    /// Shows the Description of the clicked function; type_clicked clears it whenever the category
    /// changes.
    /// </summary>
    private System.Windows.Forms.Label label5;
    /// <summary>
    /// Formula being edited. Any change to its Text raises formulaBox_TextChanged, which enables
    /// Apply and clears m_applied.
    /// </summary>
    private System.Windows.Forms.TextBox formulaBox;
    /// <summary>
    /// Apply is disabled at the end of the constructor and after each apply, and enabled again by
    /// each text change. The Load handler hides it when Applied has no subscribers.
    /// </summary>
    private System.Windows.Forms.Button applyBtn;
    private System.Windows.Forms.Button okBtn;
    private System.Windows.Forms.Label labelFormula;
    /// <summary>
    /// Single-row table that places the Formula label and the formula box side by side, at 23 and
    /// 77 percent of its width.
    /// </summary>
    private System.Windows.Forms.TableLayoutPanel tblEditor;

    /// <summary>
    /// True when the current box text has already been written by apply. okBtn_Click then skips its
    /// own write, and formulaBox_TextChanged resets the flag on the next edit.
    /// </summary>
    private bool m_applied;
    /// <summary>
    /// When true, apply and okBtn_Click still raise their events but do not call
    /// updateCellContents. The sheet is left untouched and the event handlers decide what to do
    /// with the text.
    /// </summary>
    internal bool skipSheetWrite;

    /// <summary>
    /// Raised by apply before the sheet write, with formula_copy as just copied from the box.
    /// okBtn_Click does not raise it.
    /// </summary>
    public event ApplyEventHandler Applying;
    /// <summary>
    /// Raised after the write by apply, and by okBtn_Click when the text was not already applied,
    /// with the current box text. Whether it has any subscriber when the form loads decides whether
    /// the Apply button is shown.
    /// </summary>
    public event ApplyEventHandler Applied;

    /// <summary>
    /// Size of the built-in part of functions. The constructor allocates exactly this many slots,
    /// so a registration past the last slot throws IndexOutOfRangeException. getFunctionsList
    /// treats every index at or above this value as a custom function.
    /// </summary>
    const int CUST_BEGIN_INDEX = 353;

    /// <summary>
    /// Initialize a new instance of the <see cref="FormulaEditorForm"/> class. 
    /// </summary>
    /// <param name="sv"><see cref="FarPoint.Win.Spread.SheetView"/> to use the formula editor on.</param>
    public FormulaEditorForm(SheetView sv)
        : this(sv, null)
    {
    }

    /// <summary>
    /// Fills name, argument limit, category and description of info[index] from fn; the caller sets
    /// Syntax afterwards. A BuiltinFunctionInfo supplies category and description through its own
    /// properties. Any other FunctionInfo supplies them through CategoryAttribute and
    /// DescriptionAttribute, read with TypeDescriptor.
    /// </summary>
    void InitFunction(int index, FunctionInfo fn, FunctionEntry[] info)
    {
        // The lists show and match on ToString(), not on the Name property, so function_clicked
        // and function_dblclk both work with this text.
        info[index].Name = fn.ToString();
        // MaxArgs is copied as the engine object reports it.
        info[index].MaxArgs = fn.MaxArgs;
        // GetAttributes on an object instance returns the attributes of fn's runtime type, so a
        // subclass's own Category and Description attributes are the ones found.
        AttributeCollection attrs = TypeDescriptor.GetAttributes(fn);
        // as yields null for any FunctionInfo that is not a BuiltinFunctionInfo, which selects the
        // attribute branch below.
        BuiltinFunctionInfo fpFn = fn as BuiltinFunctionInfo;
        if (fpFn != null)
        {
            // Builtin entries take category and description straight from the object, with no
            // attribute lookup.
            info[index].Category = fpFn.Category;
            info[index].Description = fpFn.Description;
        }
        else
        {
            // The strings read here become the category filter key in getFunctionsList and the
            // description text shown in label5.
            info[index].Category = ((CategoryAttribute)attrs[typeof(CategoryAttribute)]).Category;
            info[index].Description = ((DescriptionAttribute)attrs[typeof(DescriptionAttribute)]).Description;
        }
    }

    /// <summary>
    /// Initialize a new instance of the <see cref="FormulaEditorForm"/> class. 
    /// </summary>
    /// <param name="sv"><see cref="FarPoint.Win.Spread.SheetView"/> to use the formula editor on.</param>
    /// <param name="formula">string formula</param>
    internal FormulaEditorForm(SheetView sv, string formula)
    {
        //
        // Required for Windows Form Designer support
        //
        InitializeComponent();
        // The wait cursor stays current while the large function table is built. The cursor saved
        // here is put back at the end of the constructor.
        Cursor cur = Cursor.Current;
        if (cur != Cursors.WaitCursor)
        {
            Cursor.Current = Cursors.WaitCursor;
        }

        // All later writes go to this sheet unless the Sheet property replaces it.
        m_spread = sv;

        // -1 marks that no function has been selected yet.
        m_nCurFunction = -1;

        this.FORMULA = formula;
        // formula_copy starts as the constructor text. apply and okBtn_Click overwrite it from
        // formulaBox.Text before any sheet write, so a null formula here never reaches
        // updateCellContents.
        formula_copy = formula;
        // This assignment can raise formulaBox_TextChanged and enable Apply. The Apply button is
        // disabled again near the end of the constructor, so the dialog always opens with Apply
        // off.
        this.formulaBox.Text = formula;

        // Slots are value-type structs, so each one starts with null strings and MaxArgs 0 until a
        // registration block fills it.
        functions = new FunctionEntry[CUST_BEGIN_INDEX];

        // index is incremented before every registration after the first, so after each block it
        // names the slot just filled; the first entry goes to slot 0.
        int index = 0;

        // Each registration block repeats three steps: create the engine's FunctionInfo, copy its
        // metadata with InitFunction, then set the Syntax string that label4 shows when the
        // function is clicked.
        FunctionInfo info = new FarPoint.CalcEngine.AbsFunctionInfo();
        InitFunction(index, info, functions);
        // Syntax is display text only. Nothing in the dialog parses it or checks it against
        // MaxArgs.
        functions[index].Syntax = "ABS(Number)";

        index++;
        info = new FarPoint.CalcEngine.AccrIntFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "ACCRINT(issue, first_interest, settlement, rate, par, frequency, basis)";

        index++;
        info = new FarPoint.CalcEngine.AccrIntMFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "ACCRINTM(issue, settlement, rate, par, basis)";

        index++;
        info = new FarPoint.CalcEngine.AcosFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "ACOS(number)";

        index++;
        info = new FarPoint.CalcEngine.AcoshFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "ACOSH(number)";

        index++;
        info = new FarPoint.CalcEngine.AddressFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "ADDRESS(row_num, col_num, abs_num, a1, sheet_text)";

        index++;
        info = new FarPoint.CalcEngine.AmordegrcFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "AMORDEGRC(cost,date_purchased,first_period,salvage,period,rate,basis)";

        index++;
        info = new FarPoint.CalcEngine.AmorlincFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "AMORLINC(cost,date_purchased,first_period,salvage,period,rate,basis)";

        index++;
        info = new FarPoint.CalcEngine.AndFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "AND(logical1, logical2,...";

        index++;
        info = new FarPoint.CalcEngine.AsinFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "ASIN(number)";

        index++;
        info = new FarPoint.CalcEngine.AsinhFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "ASINH(number)";

        index++;
        info = new FarPoint.CalcEngine.AtanFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "ATAN(number)";

        index++;
        info = new FarPoint.CalcEngine.Atan2FunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "ATAN2(x_num, y_num)";

        index++;
        info = new FarPoint.CalcEngine.AtanhFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "ATANH(number)";

        index++;
        info = new FarPoint.CalcEngine.AveDevFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "AVEDEV(number1,number2,...)";

        index++;
        info = new FarPoint.CalcEngine.AverageFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "AVERAGE(number1,number2,...)";

        index++;
        info = new FarPoint.CalcEngine.AverageAFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "AVERAGEA(value1,value2,...)";

        index++;
        info = new FarPoint.CalcEngine.AverageIfFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "AVERAGEIF(range,criteria,average_range)";

        index++;
        info = new FarPoint.CalcEngine.AverageIfsFunctionInfo();
        InitFunction(index, info, functions);
        // Square brackets in a Syntax string mark optional arguments for the reader and are shown
        // exactly as written.
        functions[index].Syntax = "AVERAGEIFS(average_range,criteria_range1,criteria1,[criteria_range2,criteria2], ...)";

        index++;
        info = new FarPoint.CalcEngine.BesselIFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "BESSELI(x,n)";

        index++;
        info = new FarPoint.CalcEngine.BesselJFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "BESSELJ(x,n)";

        index++;
        info = new FarPoint.CalcEngine.BesselKFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "BESSELK(x,n)";

        index++;
        info = new FarPoint.CalcEngine.BesselYFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "BESSELY(x,n)";

        index++;
        info = new FarPoint.CalcEngine.BetaDistFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "BETADIST(x,alpha,beta,A,B)";

        index++;
        info = new FarPoint.CalcEngine.BetaInvFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "BETAINV(probability,alpha,beta,A,B)";

        index++;
        info = new FarPoint.CalcEngine.Bin2DecFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "BIN2DEC(number)";

        index++;
        info = new FarPoint.CalcEngine.Bin2HexFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "BIN2HEX(number,places)";

        index++;
        info = new FarPoint.CalcEngine.Bin2OctFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "BIN2OCT(number,places)";

        index++;
        info = new FarPoint.CalcEngine.BinomDistFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "BINOMDIST(number_s,trials,probability_s,cumulative)";

        index++;
        info = new FarPoint.CalcEngine.CeilingFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "CEILING(number,significance)";

        index++;
        info = new FarPoint.CalcEngine.CharFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "CHAR(number)";

        index++;
        info = new FarPoint.CalcEngine.ChiDistFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "CHIDIST(x,degrees_freedom)";

        index++;
        info = new FarPoint.CalcEngine.ChiInvFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "CHIINV(probability,degrees_freedom)";

        index++;
        info = new FarPoint.CalcEngine.ChiTestFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "CHITEST(actual_range,expected_range)";

        index++;
        info = new FarPoint.CalcEngine.ChooseFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "CHOOSE(index_num,value1,value2,...)";

        index++;
        info = new FarPoint.CalcEngine.CleanFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "CLEAN(text)";

        index++;
        info = new FarPoint.CalcEngine.CodeFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "CODE(text)";

        index++;
        info = new FarPoint.CalcEngine.ColumnFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "COLUMN(reference)";

        index++;
        info = new FarPoint.CalcEngine.ColumnsFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "COLUMNS(array)";

        index++;
        info = new FarPoint.CalcEngine.CombinFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "COMBIN(number,number_chosen)";

        index++;
        info = new FarPoint.CalcEngine.ComplexFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "COMPLEX(real_num,i_num,suffix)";

        index++;
        info = new FarPoint.CalcEngine.ConcatenateFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "CONCATENATE(text1, [text2], ...)";

        index++;
        info = new FarPoint.CalcEngine.ConfidenceFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "CONFIDENCE(alpha,standard_dev,size)";

        index++;
        info = new FarPoint.CalcEngine.ConvertFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "CONVERT(number,from_unit,to_unit)";

        index++;
        info = new FarPoint.CalcEngine.CorrelFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "CORREL(array1,array2)";

        index++;
        info = new FarPoint.CalcEngine.CosFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "COS(number)";

        index++;
        info = new FarPoint.CalcEngine.CoshFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "COSH(number)";

        index++;
        info = new FarPoint.CalcEngine.CountFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "COUNT(value1, [value2],...)";

        index++;
        info = new FarPoint.CalcEngine.CountAFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "COUNTA(value1, [value2], ...)";

        index++;
        info = new FarPoint.CalcEngine.CountBlankFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "COUNTBLANK(range)";

        index++;
        info = new FarPoint.CalcEngine.CountIfFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "COUNTIF(range, criteria)";

        index++;
        info = new FarPoint.CalcEngine.CountIfsFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "COUNTIFS(criteria_range1, criteria1, [criteria_range2, criteria2], ...)";

        index++;
        info = new FarPoint.CalcEngine.CoupDayBSFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "COUPDAYBS(settlement,maturity,frequency,basis)";

        index++;
        info = new FarPoint.CalcEngine.CoupDaysFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "COUPDAYS(settlement,maturity,frequency,basis)";

        index++;
        info = new FarPoint.CalcEngine.CoupDaysNCFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "COUPDAYSNC(settlement,maturity,frequency,basis)";

        index++;
        info = new FarPoint.CalcEngine.CoupNCDFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "COUPNCD(settlement,maturity,frequency,basis)";

        index++;
        info = new FarPoint.CalcEngine.CoupNumFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "COUPNUM(settlement,maturity,frequency,basis)";

        index++;
        info = new FarPoint.CalcEngine.CoupPcdFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "COUPPCD(settlement,maturity,frequency,basis)";

        index++;
        info = new FarPoint.CalcEngine.CovarFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "COVAR(array1,array2)";

        index++;
        info = new FarPoint.CalcEngine.CritBinomFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "CRITBINOM(trials,probability_s,alpha)";

        index++;
        info = new FarPoint.CalcEngine.CumIpmtFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "CUMIPMT(rate,nper,pv,start_period,end_period,type)";

        index++;
        info = new FarPoint.CalcEngine.CumPrincFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "CUMPRINC(rate,nper,pv,start_period,end_period,type)";

        index++;
        info = new FarPoint.CalcEngine.DateFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "DATE(year, month, day)";

        index++;
        info = new FarPoint.CalcEngine.DateDifFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "DATEDIF(date1,date2,unit)";

        index++;
        info = new FarPoint.CalcEngine.DateValueFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "DATEVALUE(date_text)";

        index++;
        info = new FarPoint.CalcEngine.DAverageFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "DAVERAGE(database,field,criteria)";

        index++;
        info = new FarPoint.CalcEngine.DayFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "DAY(serial_number)";

        index++;
        info = new FarPoint.CalcEngine.Days360FunctionInfo();
        InitFunction(index, info, functions);
        // Syntax strings are free-form: some put optional arguments in brackets, others only name
        // them, and the dialog shows either form unchanged.
        functions[index].Syntax = "DAYS360(start_date, end_date, [method])";

        index++;
        info = new FarPoint.CalcEngine.DbFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "DB(cost,salvage,life,period,month)";

        index++;
        info = new FarPoint.CalcEngine.DCountFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "DCOUNT(database,field,criteria)";

        index++;
        info = new FarPoint.CalcEngine.DCountAFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "DCOUNTA(database,field,criteria)";

        index++;
        info = new FarPoint.CalcEngine.DdbFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "DDB(cost,salvage,life,period,factor)";

        index++;
        info = new FarPoint.CalcEngine.Dec2BinFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "DEC2BIN(number,places)";

        index++;
        info = new FarPoint.CalcEngine.Dec2HexFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "DEC2HEX(number,places)";

        index++;
        info = new FarPoint.CalcEngine.Dec2OctFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "DEC2OCT(number, places)";

        index++;
        info = new FarPoint.CalcEngine.DegreesFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "DEGREES(angle)";

        index++;
        info = new FarPoint.CalcEngine.DeltaFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "DELTA(number1,number2)";

        index++;
        info = new FarPoint.CalcEngine.DevSqFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "DEVSQ(number1,number2,...)";

        index++;
        info = new FarPoint.CalcEngine.DGetFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "DGET(database,field,criteria)";

        index++;
        info = new FarPoint.CalcEngine.DiscFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "DISC(settlement,maturity,pr,redemption,basis)";

        index++;
        info = new FarPoint.CalcEngine.DMaxFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "DMAX(database,field,criteria)";

        index++;
        info = new FarPoint.CalcEngine.DMinFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "DMIN(database,field,criteria)";

        index++;
        info = new FarPoint.CalcEngine.DollarFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "DOLLAR(number,decimals)";

        index++;
        info = new FarPoint.CalcEngine.DollarDeFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "DOLLARDE(fractional_dollar,fraction)";

        index++;
        info = new FarPoint.CalcEngine.DollarFrFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "DOLLARFR(decimal_dollar,fraction)";

        index++;
        info = new FarPoint.CalcEngine.DProductFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "DPRODUCT(database,field,criteria)";

        index++;
        info = new FarPoint.CalcEngine.DStDevFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "DSTDEV(database,field,criteria)";

        index++;
        info = new FarPoint.CalcEngine.DStDevPFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "DSTDEVP(database,field,criteria)";

        index++;
        info = new FarPoint.CalcEngine.DSumFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "DSUM(database,field,criteria)";

        index++;
        info = new FarPoint.CalcEngine.DurationFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "DURATION(settlement,maturity,coupon,yld,frequency,basis)";

        index++;
        info = new FarPoint.CalcEngine.DVarFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "DVAR(database,field,criteria)";

        index++;
        info = new FarPoint.CalcEngine.DVarPFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "DVARP(database,field,criteria)";

        index++;
        info = new FarPoint.CalcEngine.EDateFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "EDATE(start_date,months)";

        index++;
        info = new FarPoint.CalcEngine.EffectFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "EFFECT(nominal_rate,npery)";

        index++;
        info = new FarPoint.CalcEngine.EoMonthFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "EOMONTH(start_date,months)";

        index++;
        info = new FarPoint.CalcEngine.ErfFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "ERF(lower_limit,upper_limit)";

        index++;
        info = new FarPoint.CalcEngine.ErfcFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "ERFC(x)";

        index++;
        info = new FarPoint.CalcEngine.ErrorTypeFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "ERRORTYPE(error_val)";

        index++;
        info = new FarPoint.CalcEngine.EuroFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "EURO(value1)";

        index++;
        info = new FarPoint.CalcEngine.EuroConvertFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "EUROCONVERT(value, c1, c2, fullPrec, calcPrec)";

        index++;
        info = new FarPoint.CalcEngine.EvenFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "EVEN(number)";

        index++;
        info = new FarPoint.CalcEngine.ExactFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "EXACT(text1,text2)";

        index++;
        info = new FarPoint.CalcEngine.ExpFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "EXP(number)";

        index++;
        info = new FarPoint.CalcEngine.ExponDistFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "EXPONDIST(x,lambda,cumulative)";

        index++;
        info = new FarPoint.CalcEngine.FactFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "FACT(number)";

        index++;
        info = new FarPoint.CalcEngine.FactDoubleFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "FACTDOUBLE(number)";

        index++;
        info = new FarPoint.CalcEngine.FalseFunctionInfo();
        InitFunction(index, info, functions);
        // Functions that take no arguments show empty parentheses, matching the name-plus-"()"
        // text that function_dblclk inserts for every function.
        functions[index].Syntax = "FALSE()";

        index++;
        info = new FarPoint.CalcEngine.FDistFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "FDIST(x,degrees_freedom1,degrees_freedom2)";

        index++;
        info = new FarPoint.CalcEngine.FindFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "FIND(find_text,within_text,start_num)";

        index++;
        info = new FarPoint.CalcEngine.FInvFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "FINV(probability,degrees_freedom1,degrees_freedom2)";

        index++;
        info = new FarPoint.CalcEngine.FisherFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "FISHER(x)";

        index++;
        info = new FarPoint.CalcEngine.FisherInvFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "FISHERINV(y)";

        index++;
        info = new FarPoint.CalcEngine.FixedFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "FIXED(number,decimals,no_commas)";

        index++;
        info = new FarPoint.CalcEngine.FloorFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "FLOOR(number,significance)";

        index++;
        info = new FarPoint.CalcEngine.ForecastFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "FORECAST(x,known_y's,known_x's)";

        index++;
        info = new FarPoint.CalcEngine.FrequencyFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "FREQUENCY(data_array,bins_array)";

        index++;
        info = new FarPoint.CalcEngine.FTestFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "FTEST(array1,array2)";

        index++;
        info = new FarPoint.CalcEngine.FvFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "FV(rate,nper,pmt,pv,type)";

        index++;
        info = new FarPoint.CalcEngine.FvScheduleFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "FVSCHEDULE(principal,schedule)";

        index++;
        info = new FarPoint.CalcEngine.GammaDistFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "GAMMADIST(x,alpha,beta,cumulative)";

        index++;
        info = new FarPoint.CalcEngine.GammaInvFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "GAMMAINV(probability,alpha,beta)";

        index++;
        info = new FarPoint.CalcEngine.GammaLnFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "GAMMALN(x)";

        index++;
        info = new FarPoint.CalcEngine.GcdFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "GCD(number1,number2, ...)";

        index++;
        info = new FarPoint.CalcEngine.GeoMeanFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "GEOMEAN(number1,number2,...)";

        index++;
        info = new FarPoint.CalcEngine.GeStepFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "GESTEP(number,step)";

        index++;
        info = new FarPoint.CalcEngine.GrowthFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "GROWTH(known_y's,known_x's,new_x's,const)";

        index++;
        info = new FarPoint.CalcEngine.HarMeanFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "HARMEAN(number1,number2,...)";

        index++;
        info = new FarPoint.CalcEngine.Hex2BinFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "HEX2BIN(number,places)";

        index++;
        info = new FarPoint.CalcEngine.Hex2DecFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "HEX2DEC(number)";

        index++;
        info = new FarPoint.CalcEngine.Hex2OctFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "HEX2OCT(number,places)";

        index++;
        info = new FarPoint.CalcEngine.HLookupFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "HLOOKUP(lookup_value,table_array,row_index_num,range_lookup)";

        index++;
        info = new FarPoint.CalcEngine.HourFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "HOUR(serial_number)";

        index++;
        info = new FarPoint.CalcEngine.HypGeomDistFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "HYPGEOMDIST(sample_s,number_sample,population_s,number_population)";

        index++;
        info = new FarPoint.CalcEngine.IfFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "IF(logical_test, value_if_true, [value_if_false])";

        index++;
        info = new FarPoint.CalcEngine.IfErrorFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "IFERROR(value,value_if_error)";

        index++;
        info = new FarPoint.CalcEngine.ImAbsFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "IMABS(inumber)";

        index++;
        info = new FarPoint.CalcEngine.ImaginaryFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "IMAGINARY(inumber)";

        index++;
        info = new FarPoint.CalcEngine.ImArgumentFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "IMARGUMENT(inumber)";

        index++;
        info = new FarPoint.CalcEngine.ImConjugateFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "IMCONJUGATE(inumber)";

        index++;
        info = new FarPoint.CalcEngine.ImCosFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "IMCOS(inumber)";

        index++;
        info = new FarPoint.CalcEngine.ImDivFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "IMDIV(inumber1,inumber2)";

        index++;
        info = new FarPoint.CalcEngine.ImExpFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "IMEXP(inumber)";

        index++;
        info = new FarPoint.CalcEngine.ImLnFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "IMLN(inumber)";

        index++;
        info = new FarPoint.CalcEngine.ImLog10FunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "IMLOG10(inumber)";

        index++;
        info = new FarPoint.CalcEngine.ImLog2FunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "IMLOG2(inumber)";

        index++;
        info = new FarPoint.CalcEngine.ImPowerFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "IMPOWER(inumber,number)";

        index++;
        info = new FarPoint.CalcEngine.ImProductFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "IMPRODUCT(inumber1,inumber2,...)";

        index++;
        info = new FarPoint.CalcEngine.ImRealFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "IMREAL(inumber)";

        index++;
        info = new FarPoint.CalcEngine.ImSinFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "IMSIN(inumber)";

        index++;
        info = new FarPoint.CalcEngine.ImSqrtFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "IMSQRT(inumber)";

        index++;
        info = new FarPoint.CalcEngine.ImSubFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "IMSUB(inumber1,inumber2)";

        index++;
        info = new FarPoint.CalcEngine.ImSumFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "IMSUM(inumber1,inumber2,...)";

        index++;
        info = new FarPoint.CalcEngine.IndexFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "INDEX(array,row_num,column_num)";

        index++;
        info = new FarPoint.CalcEngine.IntFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "INT(number)";

        index++;
        info = new FarPoint.CalcEngine.InterceptFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "INTERCEPT(known_y's,known_x's)";

        index++;
        info = new FarPoint.CalcEngine.IntRateFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "INTRATE(settlement,maturity,investment,redemption,basis)";

        index++;
        info = new FarPoint.CalcEngine.IpmtFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "IPMT(rate,per,nper,pv,fv,type)";

        index++;
        info = new FarPoint.CalcEngine.IrrFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "IRR(values,guess)";

        index++;
        info = new FarPoint.CalcEngine.IsBlankFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "ISBLANK(value)";

        index++;
        info = new FarPoint.CalcEngine.IsErrFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "ISERR(value)";

        index++;
        info = new FarPoint.CalcEngine.IsErrorFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "ISERROR(value)";

        index++;
        info = new FarPoint.CalcEngine.IsEvenFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "ISEVEN(value)";

        index++;
        info = new FarPoint.CalcEngine.IsLogicalFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "ISLOGICAL(value)";

        index++;
        info = new FarPoint.CalcEngine.IsNAFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "ISNA(value)";

        index++;
        info = new FarPoint.CalcEngine.IsNonTextFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "ISNONTEXT(value)";

        index++;
        info = new FarPoint.CalcEngine.IsNumberFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "ISNUMBER(value)";

        index++;
        info = new FarPoint.CalcEngine.IsOddFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "ISODD(value)";

        index++;
        info = new FarPoint.CalcEngine.IspmtFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "ISPMT(rate,per,nper,pv)";

        index++;
        info = new FarPoint.CalcEngine.IsRefFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "ISREF(value)";

        index++;
        info = new FarPoint.CalcEngine.IsTextFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "ISTEXT(value)";

        index++;
        info = new FarPoint.CalcEngine.KurtFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "KURT(number1,number2,...)";

        index++;
        info = new FarPoint.CalcEngine.LargeFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "LARGE(array,k)";

        index++;
        info = new FarPoint.CalcEngine.LcmFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "LCM(number1,number2, ...)";

        index++;
        info = new FarPoint.CalcEngine.LeftFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "LEFT(text,num_chars)";

        index++;
        info = new FarPoint.CalcEngine.LenFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "LEN(text)";

        index++;
        info = new FarPoint.CalcEngine.LinEstFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "LINEST(known_y's, [known_x's], [const], [stats])";

        index++;
        info = new FarPoint.CalcEngine.LnFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "LN(number)";

        index++;
        info = new FarPoint.CalcEngine.LogFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "LOG(number,base)";

        index++;
        info = new FarPoint.CalcEngine.Log10FunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "LOG10(number)";

        index++;
        info = new FarPoint.CalcEngine.LogEstFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "LOGEST(known_y's,known_x's,const,stats)";

        index++;
        info = new FarPoint.CalcEngine.LogInvFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "LOGINV(probability,mean,standard_dev)";

        index++;
        info = new FarPoint.CalcEngine.LogNormDistFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "LOGNORMDIST(x,mean,standard_dev)";

        index++;
        info = new FarPoint.CalcEngine.LookupFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "LOOKUP(lookup_value, lookup_vector, result_vector)";

        index++;
        info = new FarPoint.CalcEngine.LowerFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "LOWER(text)";

        index++;
        info = new FarPoint.CalcEngine.MatchFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "MATCH(lookup_value, lookup_array, [match_type])";

        index++;
        info = new FarPoint.CalcEngine.MaxFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "MAX(number1,number2,...)";

        index++;
        info = new FarPoint.CalcEngine.MaxAFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "MAXA(number1,number2,...)";

        index++;
        info = new FarPoint.CalcEngine.MDetermFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "MDETERM(array)";

        index++;
        info = new FarPoint.CalcEngine.MDurationFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "MDURATION(settlement,maturity,coupon,yld,frequency,basis)";

        index++;
        info = new FarPoint.CalcEngine.MedianFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "MEDIAN(number1,number2,...)";

        index++;
        info = new FarPoint.CalcEngine.MidFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "MID(text,start_num,num_chars)";

        index++;
        info = new FarPoint.CalcEngine.MinFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "MIN(number1,number2,...)";

        index++;
        info = new FarPoint.CalcEngine.MinAFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "MINA(number1,number2,...)";

        index++;
        info = new FarPoint.CalcEngine.MinuteFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "MINUTE(serial_number)";

        index++;
        info = new FarPoint.CalcEngine.MInverseFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "MINVERSE(array)";

        index++;
        info = new FarPoint.CalcEngine.MIrrFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "MIRR(values,finance_rate,reinvest_rate)";

        index++;
        info = new FarPoint.CalcEngine.MMultFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "MMULT(array1,array2)";

        index++;
        info = new FarPoint.CalcEngine.ModFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "MOD(number,divisor)";

        index++;
        info = new FarPoint.CalcEngine.ModeFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "MODE(number1,number2,...)";

        index++;
        info = new FarPoint.CalcEngine.MonthFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "MONTH(serial_number)";

        index++;
        info = new FarPoint.CalcEngine.MRoundFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "MROUND(number,multiple)";

        index++;
        info = new FarPoint.CalcEngine.MultinomialFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "MULTINOMIAL(number1,number2, ...)";

        index++;
        info = new FarPoint.CalcEngine.NFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "N(value)";

        index++;
        info = new FarPoint.CalcEngine.NAFunctionInfo();
        InitFunction(index, info, functions);
        // Assigning Syntax after InitFunction matters because InitFunction never touches that
        // field.
        functions[index].Syntax = "NA()";

        index++;
        info = new FarPoint.CalcEngine.NegBinomDistFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "NEGBINOMDIST(number_f,number_s,probability_s)";

        index++;
        info = new FarPoint.CalcEngine.NetWorkdaysFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "NETWORKDAYS(start_date,end_date,holidays)";

        index++;
        info = new FarPoint.CalcEngine.NominalFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "NOMINAL(effect_rate,npery)";

        index++;
        info = new FarPoint.CalcEngine.NormDistFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "NORMDIST(x,mean,standard_dev,cumulative)";

        index++;
        info = new FarPoint.CalcEngine.NormInvFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "NORMINV(probability,mean,standard_dev)";

        index++;
        info = new FarPoint.CalcEngine.NormSDistFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "NORMSDIST(z)";

        index++;
        info = new FarPoint.CalcEngine.NormSInvFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "NORMSINV(probability)";

        index++;
        info = new FarPoint.CalcEngine.NotFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "NOT(logical)";

        index++;
        info = new FarPoint.CalcEngine.NowFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "NOW()";

        index++;
        info = new FarPoint.CalcEngine.NPerFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "NPER(rate, pmt, pv, fv, type)";

        index++;
        info = new FarPoint.CalcEngine.NpvFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "NPV(rate,value1,value2, ...)";

        index++;
        info = new FarPoint.CalcEngine.Oct2BinFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "OCT2BIN(number,places)";

        index++;
        info = new FarPoint.CalcEngine.Oct2DecFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "OCT2DEC(number)";

        index++;
        info = new FarPoint.CalcEngine.Oct2HexFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "OCT2HEX(number,places)";

        index++;
        info = new FarPoint.CalcEngine.OddFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "ODD(number)";

        index++;
        info = new FarPoint.CalcEngine.OddFPriceFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "ODDFPRICE(settlement,maturity,issue,first_coupon,rate,yld,redemption,frequency,basis)";

        index++;
        info = new FarPoint.CalcEngine.OddFYieldFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "ODDFYIELD(settlement,maturity,issue,first_coupon,rate,pr,redemption,frequency,basis)";

        index++;
        info = new FarPoint.CalcEngine.OddLPriceFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "ODDLPRICE(settlement,maturity,last_interest,rate,yld,redemption,frequency,basis)";

        index++;
        info = new FarPoint.CalcEngine.OddLYieldFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "ODDLYIELD(settlement,maturity,last_interest,rate,pr,redemption,frequency,basis)";

        index++;
        info = new FarPoint.CalcEngine.OffsetFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "OFFSET(reference,rows,cols,height,width)";

        index++;
        info = new FarPoint.CalcEngine.OrFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "OR(logical1,logical2,...)";

        index++;
        info = new FarPoint.CalcEngine.PearsonFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "PEARSON(array1,array2)";

        index++;
        info = new FarPoint.CalcEngine.PercentileFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "PERCENTILE(array,k)";

        index++;
        info = new FarPoint.CalcEngine.PercentRankFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "PERCENTRANK(array,x,significance)";

        index++;
        info = new FarPoint.CalcEngine.PermutFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "PERMUT(number,number_chosen)";

        index++;
        info = new FarPoint.CalcEngine.PiFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "PI()";

        index++;
        info = new FarPoint.CalcEngine.PmtFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "PMT(rate,nper,pv,fv,type)";

        index++;
        info = new FarPoint.CalcEngine.PoissonFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "POISSON(x,mean,cumulative)";

        index++;
        info = new FarPoint.CalcEngine.PowerFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "POWER(number,power)";

        index++;
        info = new FarPoint.CalcEngine.PpmtFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "PPMT(rate,per,nper,pv,fv,type)";

        index++;
        info = new FarPoint.CalcEngine.PriceFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "PRICE(settlement,maturity,rate,yld,redemption,frequency,basis)";

        index++;
        info = new FarPoint.CalcEngine.PriceDiscFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "PRICEDISC(settlement,maturity,discount,redemption,basis)";

        index++;
        info = new FarPoint.CalcEngine.PriceMatFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "PRICEMAT(settlement,maturity,issue,rate,yld,basis)";

        index++;
        info = new FarPoint.CalcEngine.ProbFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "PROB(x_range,prob_range,lower_limit,upper_limit)";

        index++;
        info = new FarPoint.CalcEngine.ProductFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "PRODUCT(number1, [number2], ...)";

        index++;
        info = new FarPoint.CalcEngine.ProperFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "PROPER(text)";

        index++;
        info = new FarPoint.CalcEngine.PvFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "PV(rate,nper,pmt,fv,type)";

        index++;
        info = new FarPoint.CalcEngine.QuartileFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "QUARTILE(array,quart)";

        index++;
        info = new FarPoint.CalcEngine.QuotientFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "QUOTIENT(numerator,denominator)";

        index++;
        info = new FarPoint.CalcEngine.RadiansFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "RADIANS(angle)";

        index++;
        info = new FarPoint.CalcEngine.RandFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "RAND()";

        index++;
        info = new FarPoint.CalcEngine.RandBetweenFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "RANDBETWEEN(bottom,top)";

        index++;
        info = new FarPoint.CalcEngine.RankFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "RANK(number,ref,order";

        index++;
        info = new FarPoint.CalcEngine.RateFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "RATE(nper,pmt,pv,fv,type,guess)";

        index++;
        info = new FarPoint.CalcEngine.ReceivedFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "RECEIVED(settlement,maturity,investment,discount,basis)";

        index++;
        info = new FarPoint.CalcEngine.ReplaceFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "REPLACE(old_text,start_num,num_chars,new_text)";

        index++;
        info = new FarPoint.CalcEngine.ReptFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "REPT(text,number_times)";

        index++;
        info = new FarPoint.CalcEngine.RightFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "RIGHT(text,num_chars)";

        index++;
        info = new FarPoint.CalcEngine.RomanFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "ROMAN(number,form)";

        index++;
        info = new FarPoint.CalcEngine.RoundFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "ROUND(number, num_digits)";

        index++;
        info = new FarPoint.CalcEngine.RoundDownFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "ROUNDDOWN(number,num_digits)";

        index++;
        info = new FarPoint.CalcEngine.RoundUpFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "ROUNDUP(number,num_digits)";

        index++;
        info = new FarPoint.CalcEngine.RowFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "ROW(reference)";

        index++;
        info = new FarPoint.CalcEngine.RowsFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "ROWS(array)";

        index++;
        info = new FarPoint.CalcEngine.RSqFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "RSQ(known_y's,known_x's)";

        index++;
        info = new FarPoint.CalcEngine.SearchFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "SEARCH(find_text, within_text, [start_num])";

        index++;
        info = new FarPoint.CalcEngine.SecondFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "SECOND(serial_number)";

        index++;
        info = new FarPoint.CalcEngine.SeriesSumFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "SERIESSUM(x,n,m,coefficients)";

        index++;
        info = new FarPoint.CalcEngine.SignFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "SIGN(number)";

        index++;
        info = new FarPoint.CalcEngine.SinFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "SIN(number)";

        index++;
        info = new FarPoint.CalcEngine.SinhFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "SINH(number)";

        index++;
        info = new FarPoint.CalcEngine.SkewFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "SKEW(number1,number2,...)";

        index++;
        info = new FarPoint.CalcEngine.SlnFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "SLN(cost,salvage,life)";

        index++;
        info = new FarPoint.CalcEngine.SlopeFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "SLOPE(known_y's,known_x's)";

        index++;
        info = new FarPoint.CalcEngine.SmallFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "SMALL(array,k)";

        index++;
        info = new FarPoint.CalcEngine.SqrtFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "SQRT(number)";

        index++;
        info = new FarPoint.CalcEngine.SqrtPiFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "SQRTPI(number)";

        index++;
        info = new FarPoint.CalcEngine.StandardizeFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "STANDARDIZE(x,mean,standard_dev)";

        index++;
        info = new FarPoint.CalcEngine.StDevFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "STDEV(number1,number2,...)";

        index++;
        info = new FarPoint.CalcEngine.StDevAFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "STDEVA(value1,value2,...)";

        index++;
        info = new FarPoint.CalcEngine.StDevPFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "STDEVP(value1,value2,...)";

        index++;
        info = new FarPoint.CalcEngine.StDevPAFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "STDEVPA(value1,value2,...)";

        index++;
        info = new FarPoint.CalcEngine.StEyxFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "STEYX(known_y's,known_x's)";

        index++;
        info = new FarPoint.CalcEngine.SubstituteFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "SUBSTITUTE(text,old_text,new_text,instance_num)";

        index++;
        info = new FarPoint.CalcEngine.SubtotalFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "SUBTOTAL(function_num, ref1, ref2, ...)";

        index++;
        info = new FarPoint.CalcEngine.SumFunctionInfo();
        InitFunction(index, info, functions);
        // A trailing '...' in a Syntax string denotes a repeating argument list. It has no effect
        // on how the sheet parses formulas.
        functions[index].Syntax = "SUM(number1, [number2], [number3], [number4], ...)";

        index++;
        info = new FarPoint.CalcEngine.SumIfFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "SUMIF(range, criteria, [sum_range])";

        index++;
        info = new FarPoint.CalcEngine.SumIfsFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "SUMIFS(sum_range, criteria_range1, criteria1, [criteria_range2,criteria2], ...)";

        index++;
        info = new FarPoint.CalcEngine.SumProductFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "SUMPRODUCT(array1,array2,array3, ...)";

        index++;
        info = new FarPoint.CalcEngine.SumSqFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "SUMSQ(number1,number2, ...)";

        index++;
        info = new FarPoint.CalcEngine.SumX2MY2FunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "SUMX2MY2(array_x,array_y)";

        index++;
        info = new FarPoint.CalcEngine.SumX2PY2FunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "SUMX2PY2(array_x,array_y)";

        index++;
        info = new FarPoint.CalcEngine.SumXMY2FunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "SUMXMY2(array_x,array_y)";

        index++;
        info = new FarPoint.CalcEngine.SydFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "SYD(cost,salvage,life,per)";

        index++;
        info = new FarPoint.CalcEngine.TFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "T(value)";

        index++;
        info = new FarPoint.CalcEngine.TanFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "TAN(number)";

        index++;
        info = new FarPoint.CalcEngine.TanhFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "TANH(number)";

        index++;
        info = new FarPoint.CalcEngine.TBillEqFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "TBILLEQ(settlement,maturity,discount)";

        index++;
        info = new FarPoint.CalcEngine.TBillPriceFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "TBILLPRICE(settlement,maturity,discount)";

        index++;
        info = new FarPoint.CalcEngine.TBillYieldFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "TBILLYIELD(settlement,maturity,pr)";

        index++;
        info = new FarPoint.CalcEngine.TDistFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "TDIST(x,degrees_freedom,tails)";

        index++;
        info = new FarPoint.CalcEngine.TextFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "TEXT(value, format_text)";

        index++;
        info = new FarPoint.CalcEngine.TimeFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "TIME(hour,minute,second)";

        index++;
        info = new FarPoint.CalcEngine.TimeValueFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "TIMEVALUE(time_text)";

        index++;
        info = new FarPoint.CalcEngine.TInvFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "TINV(probability,degrees_freedom)";

        index++;
        info = new FarPoint.CalcEngine.TodayFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "TODAY()";

        index++;
        info = new FarPoint.CalcEngine.TransposeFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "TRANSPOSE(array)";

        index++;
        info = new FarPoint.CalcEngine.TrendFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "TREND(known_y's,known_x's,new_x's,const)";

        index++;
        info = new FarPoint.CalcEngine.TrimFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "TRIM(text)";

        index++;
        info = new FarPoint.CalcEngine.TrimMeanFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "TRIMMEAN(array,percent)";

        index++;
        info = new FarPoint.CalcEngine.TrueFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "TRUE()";

        index++;
        info = new FarPoint.CalcEngine.TruncFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "TRUNC(number,num_digits)";

        index++;
        info = new FarPoint.CalcEngine.TTestFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "TTEST(array1,array2,tails,type)";

        index++;
        info = new FarPoint.CalcEngine.TypeFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "TYPE(value)";

        index++;
        info = new FarPoint.CalcEngine.UpperFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "UPPER(text)";

        index++;
        info = new FarPoint.CalcEngine.ValueFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "VALUE(text)";

        index++;
        info = new FarPoint.CalcEngine.VarFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "VAR(number1,number2,...)";

        index++;
        info = new FarPoint.CalcEngine.VarAFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "VARA(value1,value2,...)";

        index++;
        info = new FarPoint.CalcEngine.VarPFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "VARP(number1,number2,...)";

        index++;
        info = new FarPoint.CalcEngine.VarPAFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "VARPA(value1,value2,...)";

        index++;
        info = new FarPoint.CalcEngine.VdbFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "VDB(cost,salvage,life,start_period,end_period,factor,no_switch)";

        index++;
        info = new FarPoint.CalcEngine.VLookupFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "VLOOKUP(lookup_value, table_array, col_index_num, [range_lookup])";

        index++;
        info = new FarPoint.CalcEngine.WeekdayFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "WEEKDAY(serial_number,return_type)";

        index++;
        info = new FarPoint.CalcEngine.WeekNumFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "WEEKNUM(serial_num,return_type)";

        index++;
        info = new FarPoint.CalcEngine.WeibullFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "WEIBULL(x,alpha,beta,cumulative)";

        index++;
        info = new FarPoint.CalcEngine.WorkdayFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "WORKDAY(start_date,days,holidays)";

        index++;
        info = new FarPoint.CalcEngine.XirrFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "XIRR(values,dates,guess)";

        index++;
        info = new FarPoint.CalcEngine.XnpvFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "XNPV(rate,values,dates)";

        index++;
        info = new FarPoint.CalcEngine.YearFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "YEAR(serial_number)";

        index++;
        info = new FarPoint.CalcEngine.YearFracFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "YEARFRAC(start_date,end_date,basis)";

        index++;
        info = new FarPoint.CalcEngine.YieldFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "YIELD(settlement,maturity,rate,pr,redemption,frequency,basis)";

        index++;
        info = new FarPoint.CalcEngine.YieldDiscFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "YIELDDISC(settlement,maturity,pr,redemption,basis)";

        index++;
        info = new FarPoint.CalcEngine.YieldMatFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "YIELDMAT(settlement,maturity,issue,rate,pr,basis)";

        index++;
        info = new FarPoint.CalcEngine.ZTestFunctionInfo();
        InitFunction(index, info, functions);
        functions[index].Syntax = "ZTEST(array,uo,sigma)";

        index++;
        // From here on, each entry wraps a BuiltinFunctionInfo built from a
        // GrapeCity.CalcEngine.BuiltinFunction value. InitFunction takes the cast branch for
        // these, reading category and description from the object rather than from attributes.
        info = new BuiltinFunctionInfo(GrapeCity.CalcEngine.BuiltinFunction.FIELDVALUE);
        InitFunction(index, info, functions);
        functions[index].Syntax = "FIELDVALUE(value,field_name)";

        index++;
        info = new BuiltinFunctionInfo(GrapeCity.CalcEngine.BuiltinFunction.FILTER);
        InitFunction(index, info, functions);
        functions[index].Syntax = "FILTER(array,include,if_empty)";

        index++;
        info = new BuiltinFunctionInfo(GrapeCity.CalcEngine.BuiltinFunction.FILTERXML);
        InitFunction(index, info, functions);
        functions[index].Syntax = "FILTERXML(xml,xpath)";

        index++;
        info = new BuiltinFunctionInfo(GrapeCity.CalcEngine.BuiltinFunction.RANDARRAY);
        InitFunction(index, info, functions);
        functions[index].Syntax = "RANDARRAY(rows,columns,min,max,integer)";

        index++;
        info = new BuiltinFunctionInfo(GrapeCity.CalcEngine.BuiltinFunction.SEQUENCE);
        InitFunction(index, info, functions);
        functions[index].Syntax = "SEQUENCE(rows,columns,start,step)";

        index++;
        info = new BuiltinFunctionInfo(GrapeCity.CalcEngine.BuiltinFunction.SORT);
        InitFunction(index, info, functions);
        functions[index].Syntax = "SORT(array,sort_index,sort_order,by_col)";

        index++;
        info = new BuiltinFunctionInfo(GrapeCity.CalcEngine.BuiltinFunction.SORTBY);
        InitFunction(index, info, functions);
        functions[index].Syntax = "SORTBY(array,by_array,sort_order,...)";

        index++;
        info = new BuiltinFunctionInfo(GrapeCity.CalcEngine.BuiltinFunction.UNIQUE);
        InitFunction(index, info, functions);
        functions[index].Syntax = "UNIQUE(array,by_col,exactly_once)";

        index++;
        info = new BuiltinFunctionInfo(GrapeCity.CalcEngine.BuiltinFunction.XLOOKUP);
        InitFunction(index, info, functions);
        functions[index].Syntax = "XLOOKUP(lookup_value,lookup_array,return_array,if_not_found,...)";

        index++;
        info = new BuiltinFunctionInfo(GrapeCity.CalcEngine.BuiltinFunction.XMATCH);
        InitFunction(index, info, functions);
        functions[index].Syntax = "XMATCH(lookup_value,lookup_array,match_mode,search_mode)";

        index++;
        info = new BuiltinFunctionInfo(GrapeCity.CalcEngine.BuiltinFunction.RTD);
        InitFunction(index, info, functions);
        functions[index].Syntax = "RTD(progID,server,topic1,topic2,...)";

        index++;
        info = new BuiltinFunctionInfo(GrapeCity.CalcEngine.BuiltinFunction.LET);
        InitFunction(index, info, functions);
        functions[index].Syntax = "LET(name1,name_value1,calculation_or_name2,[name_value2,...)";

        index++;
        info = new BuiltinFunctionInfo(GrapeCity.CalcEngine.BuiltinFunction.LAMBDA);
        InitFunction(index, info, functions);
        // LAMBDA has no fixed parameter names, so its syntax text is only an ellipsis.
        functions[index].Syntax = "LAMBDA(...)";

        index++;
        info = new BuiltinFunctionInfo(GrapeCity.CalcEngine.BuiltinFunction.HYPERLINK);
        InitFunction(index, info, functions);
        functions[index].Syntax = "HYPERLINK(link_location,friendly_name)";

        index++;
        info = new BuiltinFunctionInfo(GrapeCity.CalcEngine.BuiltinFunction.ARRAYTOTEXT);
        InitFunction(index, info, functions);
        functions[index].Syntax = "ARRAYTOTEXT(array,format)";

        index++;
        info = new BuiltinFunctionInfo(GrapeCity.CalcEngine.BuiltinFunction.VALUETOTEXT);
        InitFunction(index, info, functions);
        functions[index].Syntax = "VALUETOTEXT(value,format)";

        index++;
        info = new BuiltinFunctionInfo(GrapeCity.CalcEngine.BuiltinFunction.MAP);
        InitFunction(index, info, functions);
        functions[index].Syntax = "MAP(array,lambda_or_array2,...)";

        index++;
        info = new BuiltinFunctionInfo(GrapeCity.CalcEngine.BuiltinFunction.REDUCE);
        InitFunction(index, info, functions);
        functions[index].Syntax = "REDUCE(initial_value,array,function)";

        index++;
        info = new BuiltinFunctionInfo(GrapeCity.CalcEngine.BuiltinFunction.SCAN);
        InitFunction(index, info, functions);
        functions[index].Syntax = "SCAN(initial_value,array,function)";

        index++;
        info = new BuiltinFunctionInfo(GrapeCity.CalcEngine.BuiltinFunction.MAKEARRAY);
        InitFunction(index, info, functions);
        functions[index].Syntax = "MAKEARRAY(rows,columns,function)";

        index++;
        info = new BuiltinFunctionInfo(GrapeCity.CalcEngine.BuiltinFunction.BYROW);
        InitFunction(index, info, functions);
        functions[index].Syntax = "BYROW(array,function)";

        index++;
        info = new BuiltinFunctionInfo(GrapeCity.CalcEngine.BuiltinFunction.BYCOL);
        InitFunction(index, info, functions);
        functions[index].Syntax = "BYCOL(array,function)";

        index++;
        info = new BuiltinFunctionInfo(GrapeCity.CalcEngine.BuiltinFunction.ISOMITTED);
        InitFunction(index, info, functions);
        functions[index].Syntax = "ISOMITTED(argument)";

        index++;
        info = new BuiltinFunctionInfo(GrapeCity.CalcEngine.BuiltinFunction.ENCODEURL);
        InitFunction(index, info, functions);
        functions[index].Syntax = "ENCODEURL(text)";

        index++;
        info = new BuiltinFunctionInfo(GrapeCity.CalcEngine.BuiltinFunction.WEBSERVICE);
        InitFunction(index, info, functions);
        // Last built-in registration. Every slot filled above lies below CUST_BEGIN_INDEX, and
        // AddCustomFunction appends later entries past the end of the array.
        functions[index].Syntax = "WEBSERVICE(url)";

        // Categories are added in a fixed order with All first. Each item's text is whatever
        // Category returns for the given key. getFunctionsList compares each entry's Category
        // string with that same text, so a function appears under a category only when the two
        // strings compare equal.
        FpCategoryAttribute all = new FpCategoryAttribute("All");
        this.listBoxTypes.Items.Add((all as CategoryAttribute).Category);
        FpCategoryAttribute dateTime = new FpCategoryAttribute("DateandTime");
        this.listBoxTypes.Items.Add((dateTime as CategoryAttribute).Category);
        FpCategoryAttribute engineering = new FpCategoryAttribute("Engineering");
        this.listBoxTypes.Items.Add((engineering as CategoryAttribute).Category);
        FpCategoryAttribute financial = new FpCategoryAttribute("Financial");
        this.listBoxTypes.Items.Add((financial as CategoryAttribute).Category);
        FpCategoryAttribute information = new FpCategoryAttribute("Information");
        this.listBoxTypes.Items.Add((information as CategoryAttribute).Category);
        FpCategoryAttribute logical = new FpCategoryAttribute("Logical");
        this.listBoxTypes.Items.Add((logical as CategoryAttribute).Category);
        FpCategoryAttribute lookupRef = new FpCategoryAttribute("LookupandReference");
        this.listBoxTypes.Items.Add((lookupRef as CategoryAttribute).Category);
        FpCategoryAttribute mathematical = new FpCategoryAttribute("Mathematical");
        this.listBoxTypes.Items.Add((mathematical as CategoryAttribute).Category);
        FpCategoryAttribute statistical = new FpCategoryAttribute("Statistical");
        this.listBoxTypes.Items.Add((statistical as CategoryAttribute).Category);
        FpCategoryAttribute text = new FpCategoryAttribute("Text");
        this.listBoxTypes.Items.Add((text as CategoryAttribute).Category);
        FpCategoryAttribute web = new FpCategoryAttribute("Web");
        this.listBoxTypes.Items.Add((web as CategoryAttribute).Category);
        // Selecting All makes the first fill list every entry. getFunctionsList clears the list
        // before refilling it, so repeated calls leave the same content.
        this.listBoxTypes.SelectedIndex = 0;
        getFunctionsList();

        // Labels, buttons and the form title take their text from the same FpCategoryAttribute
        // lookup, replacing the defaults set in InitializeComponent.
        FpCategoryAttribute fc = new FpCategoryAttribute("FunctionCat");
        this.labelFunctionCategory.Text = (fc as CategoryAttribute).Category;
        FpCategoryAttribute fl = new FpCategoryAttribute("FunctionList");
        this.labelFunctionList.Text = (fl as CategoryAttribute).Category;
        FpCategoryAttribute cancel = new FpCategoryAttribute("Cancel");
        this.cancelBtn.Text = (cancel as CategoryAttribute).Category;
        FpCategoryAttribute fm = new FpCategoryAttribute("Formula");
        this.labelFormula.Text = (fm as CategoryAttribute).Category;
        FpCategoryAttribute fme = new FpCategoryAttribute("FormulaEditor");
        // The title set here overrides the designer's "Formula Editor".
        this.Text = (fme as CategoryAttribute).Category;
        FpCategoryAttribute apply = new FpCategoryAttribute("Apply");
        this.applyBtn.Text = (apply as CategoryAttribute).Category;
        // This runs after the formula box text was set, so a TextChanged raised by that assignment
        // cannot leave Apply enabled.
        this.applyBtn.Enabled = false;
        FpCategoryAttribute ok = new FpCategoryAttribute("OK");
        this.okBtn.Text = (ok as CategoryAttribute).Category;

        // Restores whatever cursor was current on entry, including a wait cursor that was already
        // showing.
        Cursor.Current = cur;
    }

    /// <summary>
    /// Rebuilds listBoxFunctions from functions for the category selected in listBoxTypes. All
    /// takes every entry, Custom takes every index from CUST_BEGIN_INDEX upward, and any other
    /// category takes entries whose Category equals the selected text. For example, with Financial
    /// selected, an entry at index 10 whose Category is Financial is added. A custom entry at index
    /// 353 is added only if its own Category is also Financial.
    /// </summary>
    private void getFunctionsList()
    {
        // Text of the selected category item. The comparisons below use CompareTo, which is
        // culture-sensitive, and treat a result of 0 as a match.
        string sStr = this.listBoxTypes.Text;

        // The list is emptied first, so entries never accumulate across category changes.
        this.listBoxFunctions.Items.Clear();

        FpCategoryAttribute all = new FpCategoryAttribute("All");
        // Custom is the item that AddCustomFunction adds. Custom entries can also be listed under
        // their own declared category through the second test.
        FpCategoryAttribute custom = new FpCategoryAttribute("Custom");

        for (int i = 0; i < functions.Length; i++)
        {
            // First test: a custom slot while Custom is selected, or any slot while All is
            // selected.
            if ((i >= CUST_BEGIN_INDEX && sStr.CompareTo((custom as CategoryAttribute).Category) == 0) || sStr.CompareTo((all as CategoryAttribute).Category) == 0)
            {
                this.listBoxFunctions.Items.Add(functions[i].Name);
            }
            else if (sStr.CompareTo(functions[i].Category) == 0 || sStr.CompareTo((all as CategoryAttribute).Category) == 0)
            {
                // Second test: the entry's own Category equals the selected text.
                this.listBoxFunctions.Items.Add(functions[i].Name);
            }
        }
        // Setting Sorted sorts the items already added and keeps later additions sorted, so the
        // displayed order is alphabetical by the list's comparison, not the array order.
        listBoxFunctions.Sorted = true;
    }

    /// <summary>
    /// Append a custom function to the <see cref="FormulaEditorForm"/> function list.
    /// </summary>
    /// <param name="fn"><see cref="FarPoint.CalcEngine.FunctionInfo"/> to add to the function list.</param>
    /// <returns><b>true</b> if appended the function, otherwise <b>false</b>.</returns>
    public virtual bool AddCustomFunction(FunctionInfo fn)
    {
        // Adds the Custom category item only once. FindStringExact returns a negative index when
        // no item matches, and the item is added even when fn is then rejected for having no name.
        FpCategoryAttribute cat = new FpCategoryAttribute("Custom");
        if (this.listBoxTypes.FindStringExact((cat as CategoryAttribute).Category) < 0)
        {
            this.listBoxTypes.Items.Add((cat as CategoryAttribute).Category);
        }

        // fn.Name is the acceptance test, while the stored Name comes from ToString(). A null or
        // empty Name returns false and leaves functions unchanged.
        if (fn.Name != null && fn.Name.Length > 0)
        {
            // Grows the table by exactly one slot per call. With a table of length N, the old
            // entries are copied to slots 0 to N-1 and fn goes into slot N, so the first custom
            // function lands at CUST_BEGIN_INDEX. There is no duplicate check: adding the same
            // function twice creates two entries, and function_clicked shows the first.
            FunctionEntry[] temp = new FunctionEntry[this.functions.Length + 1];
            int nCurSize = this.functions.Length;
            this.functions.CopyTo(temp, 0);
            temp[nCurSize].Name = fn.ToString();
            temp[nCurSize].MaxArgs = fn.MaxArgs;
            // Custom entries always take category and description from attributes, even when fn is
            // a BuiltinFunctionInfo. They get no Syntax, so clicking one leaves label4 empty.
            AttributeCollection attrs = TypeDescriptor.GetAttributes(fn);
            temp[nCurSize].Category = ((CategoryAttribute)attrs[typeof(CategoryAttribute)]).Category;
            temp[nCurSize].Description = ((DescriptionAttribute)attrs[typeof(DescriptionAttribute)]).Description;
            // The field is swapped only after the new array is complete, so the handlers never see
            // a half-filled table.
            this.functions = temp;
            // Refreshes the visible list, so the new function appears at once when the current
            // category is All, Custom or its own category.
            getFunctionsList();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Get the text in the editor.
    /// </summary>
    /// <returns>The text in the editor.</returns>
    public virtual string GetFormulaText()
    {
        // Returns the box text as it stands, whether or not it has been applied to the sheet.
        return this.formulaBox.Text;
    }

    /// <summary>
    /// Set the text in the editor.
    /// </summary>
    /// <param name="sInit">The text to set in the editor.</param>
    public virtual void SetFormulaText(string sInit)
    {
        // Skipping an identical assignment avoids a TextChanged that would enable Apply and clear
        // m_applied for text that did not change.
        if (this.formulaBox.Text != sInit)
        {
            this.formulaBox.Text = sInit;
        }
    }

    /// <summary>
    /// Working copy of the formula handed to the sheet. apply and okBtn_Click reload it from the
    /// box, and updateCellContents strips a leading '=' and may replace it with a reparsed form
    /// during the write.
    /// </summary>
    private string formula_copy;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        // Components are released only on the Dispose() path, not from a finalizer. The base Form
        // then releases its own controls and handle.
        if (disposing)
        {
            if (components != null)
            {
                components.Dispose();
            }
        }
        base.Dispose(disposing);
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.labelFunctionCategory = new System.Windows.Forms.Label();
        this.labelFunctionList = new System.Windows.Forms.Label();
        this.listBoxTypes = new System.Windows.Forms.ListBox();
        this.listBoxFunctions = new System.Windows.Forms.ListBox();
        this.label4 = new System.Windows.Forms.Label();
        this.label5 = new System.Windows.Forms.Label();
        this.cancelBtn = new System.Windows.Forms.Button();
        this.formulaBox = new System.Windows.Forms.TextBox();
        this.applyBtn = new System.Windows.Forms.Button();
        this.okBtn = new System.Windows.Forms.Button();
        this.labelFormula = new System.Windows.Forms.Label();
        this.tblEditor = new System.Windows.Forms.TableLayoutPanel();
        this.SuspendLayout();
        this.tblEditor.SuspendLayout();
        // 
        // label1
        // 
        this.labelFunctionCategory.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
        this.labelFunctionCategory.Location = new Point(26, 8);
        this.labelFunctionCategory.Name = "label1";
        this.labelFunctionCategory.Size = new Size(112, 16);
        this.labelFunctionCategory.TabIndex = 0;
        this.labelFunctionCategory.Text = "Function Category";
        // 
        // label2
        // 
        this.labelFunctionList.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
        this.labelFunctionList.Location = new Point(170, 8);
        this.labelFunctionList.Name = "label2";
        this.labelFunctionList.Size = new Size(96, 16);
        this.labelFunctionList.TabIndex = 2;
        this.labelFunctionList.Text = "Function List";
        // 
        // listBoxTypes
        // 
        this.listBoxTypes.Location = new Point(26, 32);
        this.listBoxTypes.Name = "listBox1";
        this.listBoxTypes.Size = new Size(128, 147);
        this.listBoxTypes.TabIndex = 1;
        this.listBoxTypes.SelectedIndexChanged += new EventHandler(this.type_clicked);
        // 
        // listBoxFunctions
        // 
        this.listBoxFunctions.Location = new Point(170, 32);
        this.listBoxFunctions.Name = "listBox2";
        this.listBoxFunctions.Size = new Size(128, 147);
        this.listBoxFunctions.TabIndex = 3;
        this.listBoxFunctions.DoubleClick += new EventHandler(this.function_dblclk);
        this.listBoxFunctions.SelectedIndexChanged += new EventHandler(this.function_clicked);
        // 
        // label4
        // 
        this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
        this.label4.Location = new Point(6, 184);
        this.label4.Name = "label4";
        this.label4.Size = new Size(310, 42);
        this.label4.TabIndex = 4;
        // 
        // label5
        // 
        this.label5.Location = new Point(6, 220);
        this.label5.Size = new Size(310, 60);
        this.label5.Name = "label5";
        this.label5.TabIndex = 5;
        // 
        // cancelBtn
        // 
        this.cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.cancelBtn.Location = new Point(150, 312);
        this.cancelBtn.Name = "cancelBtn";
        this.cancelBtn.Size = new Size(76, 32);
        this.cancelBtn.TabIndex = 8;
        this.cancelBtn.Text = "Cancel";
        this.cancelBtn.Click += new EventHandler(this.cancel);
        // 
        // formulaBox
        // 
        this.formulaBox.Location = new Point(66, 282);
        this.formulaBox.Name = "textBox1";
        this.formulaBox.Size = new Size(222, 20);
        this.formulaBox.TabIndex = 5;
        this.formulaBox.Text = "";
        this.formulaBox.TextChanged += new EventHandler(this.formulaBox_TextChanged);
        // 
        // applyBtn
        // 
        this.applyBtn.Location = new Point(230, 312);
        this.applyBtn.Name = "applyBtn";
        this.applyBtn.Size = new Size(76, 32);
        this.applyBtn.TabIndex = 9;
        this.applyBtn.Text = "Apply";
        this.applyBtn.Click += new EventHandler(this.apply);
        // 
        // okBtn
        // 
        this.okBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
        this.okBtn.Location = new Point(70, 312);
        this.okBtn.Name = "button1";
        this.okBtn.Size = new Size(76, 32);
        this.okBtn.TabIndex = 7;
        this.okBtn.Text = "OK";
        this.okBtn.Click += new EventHandler(this.okBtn_Click);
        // 
        // tblEditor
        // 
        this.tblEditor.Location = new Point(16, 280);
        this.tblEditor.ColumnCount = 2;
        this.tblEditor.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 23));
        this.tblEditor.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 77));
        this.tblEditor.Controls.Add(this.labelFormula, 0, 0);
        this.tblEditor.Controls.Add(this.formulaBox, 1, 0);
        this.tblEditor.Name = "tblEditor";
        this.tblEditor.RowCount = 1;
        this.tblEditor.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
        this.tblEditor.Size = new Size(292, 32);
        this.tblEditor.TabIndex = 0;

        // 
        // label3
        // 
        this.labelFormula.Margin = new Padding(0);
        this.labelFormula.Padding = new Padding(0);
        this.labelFormula.Dock = DockStyle.Fill;
        this.labelFormula.TextAlign = ContentAlignment.MiddleCenter;
        this.labelFormula.Location = new Point(16, 285);
        this.labelFormula.Name = "label3";
        this.labelFormula.Size = new Size(46, 20);
        this.labelFormula.TabIndex = 4;
        this.labelFormula.Text = "Formula";
        this.labelFormula.AutoSize = true;
        // 
        // FormulaEditorUI
        // 
        this.AcceptButton = this.okBtn;
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.CancelButton = this.cancelBtn;
        this.ClientSize = new Size(326, 350);
        this.Controls.AddRange(new System.Windows.Forms.Control[] { this.okBtn, this.cancelBtn, this.label5, this.label4, this.listBoxFunctions, this.listBoxTypes, this.labelFunctionList, this.labelFunctionCategory, this.tblEditor, this.applyBtn });
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.KeyPreview = true;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "FormulaEditorUI";
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = "Formula Editor";
        this.Load += new EventHandler(this.FormulaEditorUI_Load);
        this.tblEditor.ResumeLayout();
        this.ResumeLayout(false);

    }

    #endregion
    #region the Event Handlers

    /// <summary>
    /// Sets the Cancel result and closes without touching the sheet or raising events. Text already
    /// written with Apply stays on the sheet.
    /// </summary>
    private void cancel(object s, System.EventArgs e)
    {
        DialogResult = DialogResult.Cancel;
        Close();

    }

    /// <summary>
    /// Runs whenever the category selection changes. It refills the function list and clears the
    /// syntax and description labels, since the previously clicked function may no longer be
    /// listed.
    /// </summary>
    private void type_clicked(object s, System.EventArgs e)
    {
        getFunctionsList();
        this.label4.Text = "";
        this.label5.Text = "";
    }

    /// <summary>
    /// Inserts the double-clicked name followed by "()" at the caret, replacing any selected text,
    /// then moves the caret back one character so it sits between the parentheses. For example, in
    /// an empty box, choosing SUM gives "SUM()" with the caret at 5, then moved to 4. The insertion
    /// changes the text, which enables Apply.
    /// </summary>
    private void function_dblclk(object s, System.EventArgs e)
    {
        // A double-click with no item selected leaves SelectedItem null, so nothing is inserted.
        if (this.listBoxFunctions.SelectedItem != null)
        {
            // Focus moves to the box so typing continues inside the inserted parentheses.
            this.formulaBox.Focus();
            this.formulaBox.SelectedText = this.listBoxFunctions.SelectedItem.ToString() + "()";
            this.formulaBox.SelectionStart--;
        }

    }

    /// <summary>
    /// Finds the entry whose Name equals the list's current text with a linear scan, stops at the
    /// first match, shows its syntax and description, and records its index. When nothing matches,
    /// for example when the list's text is empty after a refill, both labels keep their previous
    /// text.
    /// </summary>
    private void function_clicked(object s, System.EventArgs e)
    {
        for (int i = 0; i < functions.Length; i++)
        {
            if (this.listBoxFunctions.Text.CompareTo(functions[i].Name) == 0)
            {
                this.label5.Text = functions[i].Description;
                this.label4.Text = functions[i].Syntax;
                // The matched index is stored before returning, so m_nCurFunction always refers to
                // the entry whose text is on screen.
                setCurrentFunction(i);
                return;
            }
        }


    }

    /// <summary>
    /// Stores the index of the selected entry in m_nCurFunction; callers pass a valid index into
    /// functions.
    /// </summary>
    private void setCurrentFunction(int next)
    {
        m_nCurFunction = next;
    }

    /// <summary>
    /// Runs once when the form loads. With no Applied subscriber the Apply button is hidden, so
    /// handlers must be attached before the dialog is shown for Apply to appear.
    /// </summary>
    private void FormulaEditorUI_Load(object sender, System.EventArgs e)
    {
        if (Applied == null)
        {
            this.applyBtn.Visible = false;
        }
    }

    /// <summary>
    /// Applies the box text without closing the dialog. It copies the text to formula_copy, raises
    /// Applying, writes the sheet unless skipSheetWrite is set, raises Applied with the box text,
    /// then marks the text applied and disables Apply until the next edit. Applied gets
    /// formulaBox.Text rather than formula_copy because updateCellContents may have rewritten the
    /// copy.
    /// </summary>
    private void apply(object s, System.EventArgs e)
    {
        formula_copy = this.formulaBox.Text;

        if (Applying != null)
        {
            Applying(this, new ApplyEventArgs(formula_copy));
        }
        // skipSheetWrite lets a caller receive the text through the events alone.
        if (skipSheetWrite == false)
            updateCellContents();

        if (Applied != null)
        {
            Applied(this, new ApplyEventArgs(this.formulaBox.Text));
        }
        // With m_applied set, a following OK closes without writing the same text again.
        m_applied = true;
        applyBtn.Enabled = false;
    }

    /// <summary>
    /// Depth-first search of ctrl's child controls for the first PropertyGrid. Each child is tested
    /// before its own children are searched, and null is returned when the tree has none.
    /// updateCellContents uses it to refresh a grid on the owner form after a write.
    /// </summary>
    private PropertyGrid SheetTestPropGrid(Control ctrl)
    {
        // find if we have a Property Grid operating on the SheetView...
        foreach (Control c in ctrl.Controls)
        {
            if (c is System.Windows.Forms.PropertyGrid)
                return (c as System.Windows.Forms.PropertyGrid);

            // Recurses only into controls that have children. A null result from one branch lets
            // the loop go on to the next sibling.
            if (c.Controls.Count > 0)
            {
                PropertyGrid grid = SheetTestPropGrid(c);

                if (grid != null)
                {
                    return grid;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Collapses a range that lies inside one spanned cell to that cell's anchor. It reads the
    /// RowSpan and ColumnSpan of the cell at the range's top-left; a 1x1 cell or a range larger
    /// than the span is returned unchanged. For example, a top-left cell with RowSpan 2 and
    /// ColumnSpan 3 turns a 2x3 or 1x2 range into a 1x1 range at the same row and column. A 4x3
    /// range stays as it is because 4 exceeds 2.
    /// </summary>
    private CellRange GetParentCellOfActiveCell(CellRange range)
    {
        // Null, -1 coordinates and coordinates past the sheet's row or column count are returned
        // as given, before the Cells indexer is used with them.
        if (range == null || range.Row == -1 || range.Column == -1 || range.Row >= m_spread.RowCount || range.Column >= m_spread.ColumnCount)
        {
            return range;
        }

        // If the active cell is not of span (1,1), Get the original parent span for the active cell and parent cells.
        int rowSpan = m_spread.Cells[range.Row, range.Column].RowSpan;
        int colSpan = m_spread.Cells[range.Row, range.Column].ColumnSpan;

        // An unspanned top-left cell means the selection is used exactly as selected.
        if (rowSpan == 1 && colSpan == 1)
        {
            return range;
        }

        // The range is collapsed only when it fits within the span in both directions.
        if (range.RowCount <= rowSpan && range.ColumnCount <= colSpan)
        {
            return new CellRange(range.Row, range.Column, 1, 1);
        }

        return range;
    }

    /// <summary>
    /// Writes formula_copy to the sheet once per SpreadView in m_spread.SpreadViews. For each view
    /// it picks the target range, normalises the text through the data model's parser when one is
    /// available, and writes it through the undo manager or directly. It then restores the
    /// reference style, syncs the formula text box, and refreshes any PropertyGrid on the owner
    /// form. Callers load formula_copy from formulaBox.Text first, so it is never null here.
    /// </summary>
    private void updateCellContents()
    {
        if (m_spread == null)
            return;

        // The range and text are recomputed for each view, and each view with undo enabled gets
        // its own undo action.
        foreach (SpreadView spreadView in m_spread.SpreadViews)
        {
            CellRange activeRange;
            // added records whether the undo path already wrote the range, so the direct loop runs
            // only when it did not.
            bool added = false;

            // When the active cell is inside the selection, the most recently added selection
            // range is the target. Otherwise only the active cell is written, even if other cells
            // are selected.
            if (m_spread.IsSelected(m_spread.ActiveRowIndex, m_spread.ActiveColumnIndex))
            {
                // SelectionModel.Count - 1 is the last selection range. Because the active cell is
                // selected, Count is at least 1 here.
                activeRange = m_spread.GetSelection(m_spread.SelectionModel.Count - 1);
                activeRange = GetParentCellOfActiveCell(activeRange);
            }
            else
            {
                // A 1x1 range at the active cell makes both write paths below touch exactly one
                // cell.
                activeRange = new CellRange(m_spread.ActiveRowIndex, m_spread.ActiveColumnIndex, 1, 1);
            }

            // Saved so it can be restored after the write, which may run with the sheet switched
            // to R1C1.
            ReferenceStyle referenceStyle = m_spread.ReferenceStyle;

            // Stays null unless parsing succeeds; the end of the loop uses that to decide whether
            // formula_copy is replaced.
            string parsedFormula = null; 

            // Only data models implementing IExpressionSupport2 get the parse and unparse step.
            // For other models the text is written exactly as it came from the box, including a
            // leading '='.
            if (m_spread.DataModel is IExpressionSupport2)
            {
                // On a ParseException, the catch below ignores the error. formula_copy keeps the
                // typed text without its '=', parsedFormula stays null, and the reference style is
                // not switched.
                try
                {
                    // The leading '=' is removed before parsing and stays removed even if
                    // ParseFormula then throws.
                    if (formula_copy.StartsWith("="))
                        formula_copy = formula_copy.Remove(0, 1);

                    // Parsing and unparsing both use the target range's top-left row and column as
                    // the base cell.
                    Expression e = (m_spread.DataModel as IExpressionSupport2).ParseFormula(activeRange.Row, activeRange.Column, formula_copy);
                    // This unparse runs while the sheet still has its original reference style;
                    // the result is kept in parsedFormula.
                    parsedFormula = (m_spread.DataModel as IExpressionSupport2).UnparseFormula(activeRange.Row, activeRange.Column, e);

                    // From here until the restore after the write, the sheet's ReferenceStyle is
                    // R1C1.
                    m_spread.ReferenceStyle = ReferenceStyle.R1C1;

                    // When the sheet was not already R1C1, the expression is unparsed again after
                    // the switch, and that text is what gets written.
                    if (referenceStyle != ReferenceStyle.R1C1)
                    {
                        formula_copy = (m_spread.DataModel as IExpressionSupport2).UnparseFormula(activeRange.Row, activeRange.Column, e);
                    }
                    else
                    {
                        // When the sheet was already R1C1, the first unparse ran in that style and
                        // its text is reused.
                        formula_copy = parsedFormula;
                    }
                }
                catch (ParseException)
                {
                    // ignore
                }
            }

            // With undo allowed on the view's owner, one FormulaEditorUndoAction covering the
            // whole range is performed through that view's UndoManager, so the write can be undone
            // as one step.
            if (spreadView.Owner.AllowUndo)
            {
                spreadView.UndoManager.PerformUndoAction(new FormulaEditorUndoAction(m_spread, activeRange.Row, activeRange.Column, activeRange.RowCount, activeRange.ColumnCount, formula_copy));
                added = true;
            }

            // The direct loop runs only when no undo action was performed for this view.
            if (!added)
            {
                // Without undo, every cell of the range gets the same text. For a range at row 2,
                // column 1 with RowCount 2 and ColumnCount 3, rows 2 to 3 and columns 1 to 3
                // receive six SetFormula calls.
                for (int r = activeRange.Row; r < activeRange.Row + activeRange.RowCount; r++)
                {
                    for (int c = activeRange.Column; c < activeRange.Column + activeRange.ColumnCount; c++)
                    {
                        m_spread.SetFormula(r, c, formula_copy);
                    }
                }
            }

            // Restores the style saved before parsing. It runs on both write paths and after a
            // ParseException, where the style was never changed.
            m_spread.ReferenceStyle = referenceStyle;
            // formula_copy is replaced with the text unparsed in the original style. It is kept if
            // the model is not IExpressionSupport2 or parsing failed. The next SpreadView in the
            // loop starts from this value.
            if (parsedFormula != null)
                formula_copy = parsedFormula;

            // Only views that have a formula text box are synced, using the active cell converted
            // from view to model row and column.
            if (spreadView.FormulaTextBox != null)
                spreadView.SyncFormulaTextBox(m_spread.GetModelRowFromViewRow(m_spread.ActiveRowIndex), m_spread.GetModelColumnFromViewColumn(m_spread.ActiveColumnIndex), true);

            // Owner is the form that owns this dialog, if any. Its control tree is searched on
            // every pass, and a PropertyGrid found there is refreshed so it shows the values after
            // the write.
            PropertyGrid propGrid = (Owner != null) ? SheetTestPropGrid(Owner) : null;

            if (propGrid != null)
            {
                propGrid.Refresh();
            }
        }
    }

    /// <summary>
    /// Closes with OK, first writing the box text if it has not been applied since the last edit.
    /// The write and the Applied event follow the same order as in apply, but Applying is not
    /// raised on this path. If Apply already ran and nothing changed since, only the dialog result
    /// is set before closing.
    /// </summary>
    private void okBtn_Click(object s, System.EventArgs e)
    {
        if (!m_applied)
        {
            // The copy is taken from the box at click time, so edits made after an earlier apply
            // are the ones written.
            formula_copy = this.formulaBox.Text;

            if (!skipSheetWrite)     
                updateCellContents();
            if (Applied != null)
            {
                Applied(this, new ApplyEventArgs(this.formulaBox.Text));
            }
        }

        // okBtn already has DialogResult OK; setting it here before Close makes the result
        // explicit for the form's caller.
        DialogResult = DialogResult.OK;
        Close();
    }

    /// <summary>
    /// Every text change, including those from function_dblclk and SetFormulaText, re-enables Apply
    /// and marks the text as not applied, so OK will write it.
    /// </summary>
    private void formulaBox_TextChanged(object s, System.EventArgs e)
    {
        applyBtn.Enabled = true;
        m_applied = false;
    }


    /// <summary>
    /// the structure for holding function information
    /// </summary>
    internal struct FunctionEntry
    {
        /// <summary>
        /// Text shown in listBoxFunctions and matched by function_clicked; taken from the
        /// FunctionInfo's ToString().
        /// </summary>
        public string Name;
        /// <summary>
        /// Category string that getFunctionsList compares with the selected category text.
        /// </summary>
        public string Category;
        /// <summary>
        /// Text shown in label5 when the function is clicked.
        /// </summary>
        public string Description;
        /// <summary>
        /// Argument limit copied from FunctionInfo.MaxArgs.
        /// </summary>
        public int MaxArgs;
        /// <summary>
        /// Display syntax for label4. The constructor sets it for built-in entries; custom entries
        /// leave it null.
        /// </summary>
        public string Syntax;
    }
    #endregion
    /// <summary>
    /// Gets or sets the sheet the editor works on.
    /// </summary>
    /// <value></value>
    public SheetView Sheet
    {
        //Getter
        get
        {
            return m_spread;
        }
        //Setter
        set
        {
            // Replacing the sheet redirects later writes without changing the function table or
            // lists. A null sheet makes updateCellContents return without writing.
            m_spread = value;
        }
    }

}
