/*
 * Sets up the formula parser's shared tables and some checks on single tokens. The static
 * constructor fills fixed arrays of error codes, operators grouped into tiers and built-in
 * spreadsheet functions. It builds a case-insensitive lookup from function name to function from
 * that array, and creates three shared parser instances: one switched to local culture, a default
 * one, and one in Excel12 mode. Each instance keeps its own separators, culture and mode flags,
 * and creates its ExcelHelper only on first use. The predicates at the end decide whether text is
 * a numeric literal, a quoted string literal or a bare name, and IsCustomName adds a
 * cell-reference parse to tell defined names from cell addresses.
 */
namespace FarPoint.Win.Spread.Model
{

	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never), System.ComponentModel.Browsable(false)]
	public partial class Parser
	{
		/// <summary>
		/// Shared instance created in the static constructor with UseLocalCulture set to true;
		/// being static readonly, every caller that picks it gets the same object and sees the same
		/// mutable instance fields.
		/// </summary>
		public static readonly Parser LocalSupport;
		/// <summary>
		/// Shared instance built with the public constructor, so every setting keeps its field
		/// default: invariant culture, '.' as decimal separator, ',' as list separator, excel12Mode
		/// false.
		/// </summary>
		public static readonly Parser Default;
		/// <summary>
		/// Shared instance built through the private constructor, the only place in this code where
		/// excel12Mode becomes true.
		/// </summary>
		public static readonly Parser Excel12;
		/// <summary>
		/// Marks a parser meant to follow the local culture; in this code only the LocalSupport
		/// instance sets it.
		/// </summary>
		internal bool UseLocalCulture;
		public bool ignoreLocalSupport;
		bool flagValue;
		private object argumentSeparator = new object();
		private object calcLock = new object();
		/// <summary>
		/// Default separator characters, held per instance; the list and column separators both
		/// start as ',' while rows use ';'.
		/// </summary>
		private char decimalSeparator = '.';
		private char rowSeparator = ';';
		private char listSeparator = ',';
		private char columnSeparator = ',';
		/// <summary>
		/// Each instance starts on the invariant culture, so until this is changed,
		/// culture-dependent formatting does not vary with machine settings.
		/// </summary>
		private System.Globalization.CultureInfo cachedCulture = System.Globalization.CultureInfo.InvariantCulture;
		/// <summary>
		/// Stays null until LazyExcelHelper is first read, which creates it.
		/// </summary>
		private FarPoint.Excel.ExcelHelper excelHelper;
		/// <summary>
		/// These static tables are filled once by the static constructor, before any instance
		/// exists, and are shared by all instances.
		/// </summary>
		private static FarPoint.CalcEngine.CalcError[] calcErrors;
		private static FarPoint.CalcEngine.UnaryOperatorInfo[] prefixOperators;
		private static FarPoint.CalcEngine.BinaryOperatorInfo[] binaryOperators;
		private static FarPoint.CalcEngine.UnaryOperatorInfo[] postfixOperators;
		private static FarPoint.CalcEngine.OperatorInfo[] comparisonOperators;
		private static FarPoint.CalcEngine.OperatorInfo[] concatOperators;
		private static FarPoint.CalcEngine.OperatorInfo[] additiveOperators;
		private static FarPoint.CalcEngine.OperatorInfo[] multiplicativeOperators;
		private static FarPoint.CalcEngine.OperatorInfo[] powerOperators;
		private static FarPoint.CalcEngine.OperatorInfo[] percentOperators;
		private static FarPoint.CalcEngine.OperatorInfo[] signOperators;
		/// <summary>
		/// One RangeOperatorInfo object that is also the only entry of referenceOperators, so both
		/// fields refer to the same instance.
		/// </summary>
		private static RangeOperatorInfo rangeOperator;
		private static FarPoint.CalcEngine.OperatorInfo[] referenceOperators;
		/// <summary>
		/// Case-insensitive map from function name to FunctionInfo, filled from the functions array
		/// at the end of the static constructor.
		/// </summary>
		private static System.Collections.Hashtable functionTable;
		private static FarPoint.CalcEngine.FunctionInfo[] functions;
		/// <summary>
		/// Alias of CultureInfo.InvariantCulture, assigned in the static constructor.
		/// </summary>
		internal static readonly System.Globalization.CultureInfo InvariantCulture;
		private ITableRange currentTable;
		/// <summary>
		/// Seven error display texts. Their order differs from calcErrors, so an index in one array
		/// does not point at the matching entry in the other.
		/// </summary>
		private static readonly string[] errorStrings;
		/// <summary>
		/// Grid limits: 1048576 is 2^20 rows and 16384 is 2^14 columns. IsCustomName compares
		/// parsed indexes against them with &gt;=, so they act as exclusive upper bounds.
		/// </summary>
		private const int maxRows = 1048576;
		private const int maxColumns = 16384;
		private const int maxLevels = 16;
		/// <summary>
		/// False for every instance except Excel12, which sets it through the private constructor.
		/// </summary>
		bool excel12Mode = false;
		INameSupport nameSource;
		int columnOffset = 0;
		private int columnHeaderRows;
		private bool hasCustomHeaders = false;
		/// <summary>
		/// Runs once, before the first use of Parser. The order matters: the arrays are filled
		/// first, then the three shared instances are created, and only after that is functionTable
		/// built. The instance constructors shown touch none of these tables, so this order is safe
		/// for them.
		/// </summary>
		static Parser()
		{
			// The seven calculation error codes the parser recognises.
			Parser.calcErrors = new FarPoint.CalcEngine.CalcError[]
			{
				FarPoint.CalcEngine.CalcError.DivideByZero,
				FarPoint.CalcEngine.CalcError.Name,
				FarPoint.CalcEngine.CalcError.NotAvailable,
				FarPoint.CalcEngine.CalcError.Null,
				FarPoint.CalcEngine.CalcError.Number,
				FarPoint.CalcEngine.CalcError.Reference,
				FarPoint.CalcEngine.CalcError.Value
			};
			// Unary operators accepted before an operand: negate and plus.
			Parser.prefixOperators = new FarPoint.CalcEngine.UnaryOperatorInfo[]
			{
				FarPoint.CalcEngine.UnaryOperatorInfo.NegateOperator,
				FarPoint.CalcEngine.UnaryOperatorInfo.PlusOperator
			};
			// All twelve binary operators in one array. The tier arrays below reuse these same
			// objects by reference, split into comparison, concatenation, additive, multiplicative
			// and power groups.
			Parser.binaryOperators = new FarPoint.CalcEngine.BinaryOperatorInfo[]
			{
				FarPoint.CalcEngine.BinaryOperatorInfo.AddOperator,
				FarPoint.CalcEngine.BinaryOperatorInfo.SubtractOperator,
				FarPoint.CalcEngine.BinaryOperatorInfo.MultiplyOperator,
				FarPoint.CalcEngine.BinaryOperatorInfo.DivideOperator,
				FarPoint.CalcEngine.BinaryOperatorInfo.ExponentOperator,
				FarPoint.CalcEngine.BinaryOperatorInfo.ConcatenateOperator,
				FarPoint.CalcEngine.BinaryOperatorInfo.EqualOperator,
				FarPoint.CalcEngine.BinaryOperatorInfo.NotEqualOperator,
				FarPoint.CalcEngine.BinaryOperatorInfo.LessThanOperator,
				FarPoint.CalcEngine.BinaryOperatorInfo.GreaterThanOperator,
				FarPoint.CalcEngine.BinaryOperatorInfo.LessThanOrEqualOperator,
				FarPoint.CalcEngine.BinaryOperatorInfo.GreaterThanOrEqualOperator
			};
			// Percent is the only postfix operator; the same object also makes up percentOperators
			// below.
			Parser.postfixOperators = new FarPoint.CalcEngine.UnaryOperatorInfo[]
			{
				FarPoint.CalcEngine.UnaryOperatorInfo.PercentOperator
			};
			// Six comparison operators, each also present in binaryOperators.
			Parser.comparisonOperators = new FarPoint.CalcEngine.OperatorInfo[]
			{
				FarPoint.CalcEngine.BinaryOperatorInfo.EqualOperator,
				FarPoint.CalcEngine.BinaryOperatorInfo.NotEqualOperator,
				FarPoint.CalcEngine.BinaryOperatorInfo.LessThanOperator,
				FarPoint.CalcEngine.BinaryOperatorInfo.GreaterThanOperator,
				FarPoint.CalcEngine.BinaryOperatorInfo.LessThanOrEqualOperator,
				FarPoint.CalcEngine.BinaryOperatorInfo.GreaterThanOrEqualOperator
			};
			Parser.concatOperators = new FarPoint.CalcEngine.OperatorInfo[]
			{
				FarPoint.CalcEngine.BinaryOperatorInfo.ConcatenateOperator
			};
			Parser.additiveOperators = new FarPoint.CalcEngine.OperatorInfo[]
			{
				FarPoint.CalcEngine.BinaryOperatorInfo.AddOperator,
				FarPoint.CalcEngine.BinaryOperatorInfo.SubtractOperator
			};
			Parser.multiplicativeOperators = new FarPoint.CalcEngine.OperatorInfo[]
			{
				FarPoint.CalcEngine.BinaryOperatorInfo.MultiplyOperator,
				FarPoint.CalcEngine.BinaryOperatorInfo.DivideOperator
			};
			Parser.powerOperators = new FarPoint.CalcEngine.OperatorInfo[]
			{
				FarPoint.CalcEngine.BinaryOperatorInfo.ExponentOperator
			};
			Parser.percentOperators = new FarPoint.CalcEngine.OperatorInfo[]
			{
				FarPoint.CalcEngine.UnaryOperatorInfo.PercentOperator
			};
			// The same two objects as prefixOperators, typed here as OperatorInfo.
			Parser.signOperators = new FarPoint.CalcEngine.OperatorInfo[]
			{
				FarPoint.CalcEngine.UnaryOperatorInfo.NegateOperator,
				FarPoint.CalcEngine.UnaryOperatorInfo.PlusOperator
			};
			// Created once and wrapped in referenceOperators, so every use of either field sees
			// one operator object.
			Parser.rangeOperator = new RangeOperatorInfo();
			Parser.referenceOperators = new FarPoint.CalcEngine.OperatorInfo[]
			{
				Parser.rangeOperator
			};
			// Held at null here and filled only near the end of this constructor, after the shared
			// instances exist.
			Parser.functionTable = null;
			// Every built-in function the parser knows. Each entry's Name becomes a key in
			// functionTable, so two entries whose names match when case is ignored would make
			// Hashtable.Add throw and fail the whole type initializer.
			Parser.functions = new FarPoint.CalcEngine.FunctionInfo[]
			{
				FarPoint.CalcEngine.FunctionInfo.AbsFunction,
				FarPoint.CalcEngine.FunctionInfo.AccrIntFunction,
				FarPoint.CalcEngine.FunctionInfo.AccrIntMFunction,
				FarPoint.CalcEngine.FunctionInfo.AcosFunction,
				FarPoint.CalcEngine.FunctionInfo.AcoshFunction,
				FarPoint.CalcEngine.FunctionInfo.AndFunction,
				FarPoint.CalcEngine.FunctionInfo.AsinFunction,
				FarPoint.CalcEngine.FunctionInfo.AsinhFunction,
				FarPoint.CalcEngine.FunctionInfo.AtanFunction,
				FarPoint.CalcEngine.FunctionInfo.Atan2Function,
				FarPoint.CalcEngine.FunctionInfo.AtanhFunction,
				FarPoint.CalcEngine.FunctionInfo.AveDevFunction,
				FarPoint.CalcEngine.FunctionInfo.AverageFunction,
				FarPoint.CalcEngine.FunctionInfo.BesselIFunction,
				FarPoint.CalcEngine.FunctionInfo.BesselJFunction,
				FarPoint.CalcEngine.FunctionInfo.BesselKFunction,
				FarPoint.CalcEngine.FunctionInfo.BesselYFunction,
				FarPoint.CalcEngine.FunctionInfo.BetaDistFunction,
				FarPoint.CalcEngine.FunctionInfo.BetaInvFunction,
				FarPoint.CalcEngine.FunctionInfo.BinomDistFunction,
				FarPoint.CalcEngine.FunctionInfo.CeilingFunction,
				FarPoint.CalcEngine.FunctionInfo.CharFunction,
				FarPoint.CalcEngine.FunctionInfo.ChiDistFunction,
				FarPoint.CalcEngine.FunctionInfo.ChiInvFunction,
				FarPoint.CalcEngine.FunctionInfo.ChiTestFunction,
				FarPoint.CalcEngine.FunctionInfo.ChooseFunction,
				FarPoint.CalcEngine.FunctionInfo.CleanFunction,
				FarPoint.CalcEngine.FunctionInfo.CodeFunction,
				FarPoint.CalcEngine.FunctionInfo.ColumnsFunction,
				FarPoint.CalcEngine.FunctionInfo.CombinFunction,
				FarPoint.CalcEngine.FunctionInfo.ConcatenateFunction,
				FarPoint.CalcEngine.FunctionInfo.ConfidenceFunction,
				FarPoint.CalcEngine.FunctionInfo.CorrelFunction,
				FarPoint.CalcEngine.FunctionInfo.CosFunction,
				FarPoint.CalcEngine.FunctionInfo.CoshFunction,
				FarPoint.CalcEngine.FunctionInfo.CountBlankFunction,
				FarPoint.CalcEngine.FunctionInfo.CovarFunction,
				FarPoint.CalcEngine.FunctionInfo.CritBinomFunction,
				FarPoint.CalcEngine.FunctionInfo.DateFunction,
				FarPoint.CalcEngine.FunctionInfo.DateValueFunction,
				FarPoint.CalcEngine.FunctionInfo.DayFunction,
				FarPoint.CalcEngine.FunctionInfo.Days360Function,
				FarPoint.CalcEngine.FunctionInfo.DbFunction,
				FarPoint.CalcEngine.FunctionInfo.DdbFunction,
				FarPoint.CalcEngine.FunctionInfo.DegreesFunction,
				FarPoint.CalcEngine.FunctionInfo.DeltaFunction,
				FarPoint.CalcEngine.FunctionInfo.DevSqFunction,
				FarPoint.CalcEngine.FunctionInfo.DiscFunction,
				FarPoint.CalcEngine.FunctionInfo.DollarFunction,
				FarPoint.CalcEngine.FunctionInfo.EDateFunction,
				FarPoint.CalcEngine.FunctionInfo.EffectFunction,
				FarPoint.CalcEngine.FunctionInfo.EoMonthFunction,
				FarPoint.CalcEngine.FunctionInfo.ErfFunction,
				FarPoint.CalcEngine.FunctionInfo.ErfcFunction,
				FarPoint.CalcEngine.FunctionInfo.ErrorTypeFunction,
				FarPoint.CalcEngine.FunctionInfo.EvenFunction,
				FarPoint.CalcEngine.FunctionInfo.ExactFunction,
				FarPoint.CalcEngine.FunctionInfo.ExpFunction,
				FarPoint.CalcEngine.FunctionInfo.ExponDistFunction,
				FarPoint.CalcEngine.FunctionInfo.FactFunction,
				FarPoint.CalcEngine.FunctionInfo.FactDoubleFunction,
				FarPoint.CalcEngine.FunctionInfo.FalseFunction,
				FarPoint.CalcEngine.FunctionInfo.FDistFunction,
				FarPoint.CalcEngine.FunctionInfo.FindFunction,
				FarPoint.CalcEngine.FunctionInfo.FInvFunction,
				FarPoint.CalcEngine.FunctionInfo.FisherFunction,
				FarPoint.CalcEngine.FunctionInfo.FisherInvFunction,
				FarPoint.CalcEngine.FunctionInfo.FixedFunction,
				FarPoint.CalcEngine.FunctionInfo.FloorFunction,
				FarPoint.CalcEngine.FunctionInfo.ForecastFunction,
				FarPoint.CalcEngine.FunctionInfo.FTestFunction,
				FarPoint.CalcEngine.FunctionInfo.FvFunction,
				FarPoint.CalcEngine.FunctionInfo.FvScheduleFunction,
				FarPoint.CalcEngine.FunctionInfo.GammaDistFunction,
				FarPoint.CalcEngine.FunctionInfo.GammaInvFunction,
				FarPoint.CalcEngine.FunctionInfo.GammaLnFunction,
				FarPoint.CalcEngine.FunctionInfo.GcdFunction,
				FarPoint.CalcEngine.FunctionInfo.GeoMeanFunction,
				FarPoint.CalcEngine.FunctionInfo.GeStepFunction,
				FarPoint.CalcEngine.FunctionInfo.HarMeanFunction,
				FarPoint.CalcEngine.FunctionInfo.HourFunction,
				FarPoint.CalcEngine.FunctionInfo.HypGeomDistFunction,
				FarPoint.CalcEngine.FunctionInfo.IfFunction,
				FarPoint.CalcEngine.FunctionInfo.IndexFunction,
				FarPoint.CalcEngine.FunctionInfo.IntFunction,
				FarPoint.CalcEngine.FunctionInfo.InterceptFunction,
				FarPoint.CalcEngine.FunctionInfo.IntRateFunction,
				FarPoint.CalcEngine.FunctionInfo.IpmtFunction,
				FarPoint.CalcEngine.FunctionInfo.IrrFunction,
				FarPoint.CalcEngine.FunctionInfo.IsBlankFunction,
				FarPoint.CalcEngine.FunctionInfo.IsErrFunction,
				FarPoint.CalcEngine.FunctionInfo.IsErrorFunction,
				FarPoint.CalcEngine.FunctionInfo.IsEvenFunction,
				FarPoint.CalcEngine.FunctionInfo.IsLogicalFunction,
				FarPoint.CalcEngine.FunctionInfo.IsNAFunction,
				FarPoint.CalcEngine.FunctionInfo.IsNonTextFunction,
				FarPoint.CalcEngine.FunctionInfo.IsNumberFunction,
				FarPoint.CalcEngine.FunctionInfo.IsOddFunction,
				FarPoint.CalcEngine.FunctionInfo.IsRefFunction,
				FarPoint.CalcEngine.FunctionInfo.IsTextFunction,
				FarPoint.CalcEngine.FunctionInfo.KurtFunction,
				FarPoint.CalcEngine.FunctionInfo.LargeFunction,
				FarPoint.CalcEngine.FunctionInfo.LcmFunction,
				FarPoint.CalcEngine.FunctionInfo.LeftFunction,
				FarPoint.CalcEngine.FunctionInfo.LenFunction,
				FarPoint.CalcEngine.FunctionInfo.LnFunction,
				FarPoint.CalcEngine.FunctionInfo.LogFunction,
				FarPoint.CalcEngine.FunctionInfo.Log10Function,
				FarPoint.CalcEngine.FunctionInfo.LogInvFunction,
				FarPoint.CalcEngine.FunctionInfo.LogNormDistFunction,
				FarPoint.CalcEngine.FunctionInfo.LowerFunction,
				FarPoint.CalcEngine.FunctionInfo.MaxFunction,
				FarPoint.CalcEngine.FunctionInfo.MedianFunction,
				FarPoint.CalcEngine.FunctionInfo.MidFunction,
				FarPoint.CalcEngine.FunctionInfo.MinFunction,
				FarPoint.CalcEngine.FunctionInfo.MinuteFunction,
				FarPoint.CalcEngine.FunctionInfo.MIrrFunction,
				FarPoint.CalcEngine.FunctionInfo.ModFunction,
				FarPoint.CalcEngine.FunctionInfo.ModeFunction,
				FarPoint.CalcEngine.FunctionInfo.MonthFunction,
				FarPoint.CalcEngine.FunctionInfo.MRoundFunction,
				FarPoint.CalcEngine.FunctionInfo.MultinomialFunction,
				FarPoint.CalcEngine.FunctionInfo.NFunction,
				FarPoint.CalcEngine.FunctionInfo.NAFunction,
				FarPoint.CalcEngine.FunctionInfo.NegBinomDistFunction,
				FarPoint.CalcEngine.FunctionInfo.NominalFunction,
				FarPoint.CalcEngine.FunctionInfo.NormDistFunction,
				FarPoint.CalcEngine.FunctionInfo.NormInvFunction,
				FarPoint.CalcEngine.FunctionInfo.NormSDistFunction,
				FarPoint.CalcEngine.FunctionInfo.NormSInvFunction,
				FarPoint.CalcEngine.FunctionInfo.NotFunction,
				FarPoint.CalcEngine.FunctionInfo.NowFunction,
				FarPoint.CalcEngine.FunctionInfo.NPerFunction,
				FarPoint.CalcEngine.FunctionInfo.NpvFunction,
				FarPoint.CalcEngine.FunctionInfo.OddFunction,
				FarPoint.CalcEngine.FunctionInfo.OrFunction,
				FarPoint.CalcEngine.FunctionInfo.PearsonFunction,
				FarPoint.CalcEngine.FunctionInfo.PercentileFunction,
				FarPoint.CalcEngine.FunctionInfo.PercentRankFunction,
				FarPoint.CalcEngine.FunctionInfo.PermutFunction,
				FarPoint.CalcEngine.FunctionInfo.PiFunction,
				FarPoint.CalcEngine.FunctionInfo.PmtFunction,
				FarPoint.CalcEngine.FunctionInfo.PoissonFunction,
				FarPoint.CalcEngine.FunctionInfo.PowerFunction,
				FarPoint.CalcEngine.FunctionInfo.PpmtFunction,
				FarPoint.CalcEngine.FunctionInfo.PriceDiscFunction,
				FarPoint.CalcEngine.FunctionInfo.PriceMatFunction,
				FarPoint.CalcEngine.FunctionInfo.ProbFunction,
				FarPoint.CalcEngine.FunctionInfo.ProductFunction,
				FarPoint.CalcEngine.FunctionInfo.ProperFunction,
				FarPoint.CalcEngine.FunctionInfo.PvFunction,
				FarPoint.CalcEngine.FunctionInfo.QuartileFunction,
				FarPoint.CalcEngine.FunctionInfo.QuotientFunction,
				FarPoint.CalcEngine.FunctionInfo.RadiansFunction,
				FarPoint.CalcEngine.FunctionInfo.RandFunction,
				FarPoint.CalcEngine.FunctionInfo.RandBetweenFunction,
				FarPoint.CalcEngine.FunctionInfo.RankFunction,
				FarPoint.CalcEngine.FunctionInfo.RateFunction,
				FarPoint.CalcEngine.FunctionInfo.ReceivedFunction,
				FarPoint.CalcEngine.FunctionInfo.ReplaceFunction,
				FarPoint.CalcEngine.FunctionInfo.ReptFunction,
				FarPoint.CalcEngine.FunctionInfo.RightFunction,
				FarPoint.CalcEngine.FunctionInfo.RoundFunction,
				FarPoint.CalcEngine.FunctionInfo.RoundDownFunction,
				FarPoint.CalcEngine.FunctionInfo.RoundUpFunction,
				FarPoint.CalcEngine.FunctionInfo.RowsFunction,
				FarPoint.CalcEngine.FunctionInfo.RSqFunction,
				FarPoint.CalcEngine.FunctionInfo.SecondFunction,
				FarPoint.CalcEngine.FunctionInfo.SeriesSumFunction,
				FarPoint.CalcEngine.FunctionInfo.SignFunction,
				FarPoint.CalcEngine.FunctionInfo.SinFunction,
				FarPoint.CalcEngine.FunctionInfo.SinhFunction,
				FarPoint.CalcEngine.FunctionInfo.SkewFunction,
				FarPoint.CalcEngine.FunctionInfo.SlnFunction,
				FarPoint.CalcEngine.FunctionInfo.SlopeFunction,
				FarPoint.CalcEngine.FunctionInfo.SmallFunction,
				FarPoint.CalcEngine.FunctionInfo.SqrtFunction,
				FarPoint.CalcEngine.FunctionInfo.SqrtPiFunction,
				FarPoint.CalcEngine.FunctionInfo.StandardizeFunction,
				FarPoint.CalcEngine.FunctionInfo.StDevFunction,
				FarPoint.CalcEngine.FunctionInfo.StDevPFunction,
				FarPoint.CalcEngine.FunctionInfo.StEyxFunction,
				FarPoint.CalcEngine.FunctionInfo.SubstituteFunction,
				FarPoint.CalcEngine.FunctionInfo.SumFunction,
				FarPoint.CalcEngine.FunctionInfo.SumProductFunction,
				FarPoint.CalcEngine.FunctionInfo.SumSqFunction,
				FarPoint.CalcEngine.FunctionInfo.SumX2MY2Function,
				FarPoint.CalcEngine.FunctionInfo.SumX2PY2Function,
				FarPoint.CalcEngine.FunctionInfo.SumXMY2Function,
				FarPoint.CalcEngine.FunctionInfo.SydFunction,
				FarPoint.CalcEngine.FunctionInfo.TanFunction,
				FarPoint.CalcEngine.FunctionInfo.TanhFunction,
				FarPoint.CalcEngine.FunctionInfo.TBillEqFunction,
				FarPoint.CalcEngine.FunctionInfo.TBillPriceFunction,
				FarPoint.CalcEngine.FunctionInfo.TBillYieldFunction,
				FarPoint.CalcEngine.FunctionInfo.TDistFunction,
				FarPoint.CalcEngine.FunctionInfo.TimeFunction,
				FarPoint.CalcEngine.FunctionInfo.TimeValueFunction,
				FarPoint.CalcEngine.FunctionInfo.TInvFunction,
				FarPoint.CalcEngine.FunctionInfo.TodayFunction,
				FarPoint.CalcEngine.FunctionInfo.TrimFunction,
				FarPoint.CalcEngine.FunctionInfo.TrimMeanFunction,
				FarPoint.CalcEngine.FunctionInfo.TrueFunction,
				FarPoint.CalcEngine.FunctionInfo.TruncFunction,
				FarPoint.CalcEngine.FunctionInfo.TTestFunction,
				FarPoint.CalcEngine.FunctionInfo.TypeFunction,
				FarPoint.CalcEngine.FunctionInfo.UpperFunction,
				FarPoint.CalcEngine.FunctionInfo.VarFunction,
				FarPoint.CalcEngine.FunctionInfo.VarPFunction,
				FarPoint.CalcEngine.FunctionInfo.VdbFunction,
				FarPoint.CalcEngine.FunctionInfo.WeekdayFunction,
				FarPoint.CalcEngine.FunctionInfo.WeekNumFunction,
				FarPoint.CalcEngine.FunctionInfo.WeibullFunction,
				FarPoint.CalcEngine.FunctionInfo.YearFunction,
				FarPoint.CalcEngine.FunctionInfo.ZTestFunction,
				FarPoint.CalcEngine.FunctionInfo.SubtotalFunction,
				FarPoint.CalcEngine.FunctionInfo.CountFunction,
				FarPoint.CalcEngine.FunctionInfo.CountAFunction,
				FarPoint.CalcEngine.FunctionInfo.AverageAFunction,
				FarPoint.CalcEngine.FunctionInfo.AddressFunction,
				FarPoint.CalcEngine.FunctionInfo.StDevAFunction,
				FarPoint.CalcEngine.FunctionInfo.StDevPAFunction,
				FarPoint.CalcEngine.FunctionInfo.MinAFunction,
				FarPoint.CalcEngine.FunctionInfo.MaxAFunction,
				FarPoint.CalcEngine.FunctionInfo.VarAFunction,
				FarPoint.CalcEngine.FunctionInfo.VarPAFunction,
				FarPoint.CalcEngine.FunctionInfo.YearFracFunction,
				FarPoint.CalcEngine.FunctionInfo.PriceFunction,
				FarPoint.CalcEngine.FunctionInfo.CoupDayBSFunction,
				FarPoint.CalcEngine.FunctionInfo.CoupDaysFunction,
				FarPoint.CalcEngine.FunctionInfo.CoupDaysNCFunction,
				FarPoint.CalcEngine.FunctionInfo.CoupNCDFunction,
				FarPoint.CalcEngine.FunctionInfo.CoupNumFunction,
				FarPoint.CalcEngine.FunctionInfo.CoupPCDFunction,
				FarPoint.CalcEngine.FunctionInfo.DurationFunction,
				FarPoint.CalcEngine.FunctionInfo.AmordegrcFunction,
				FarPoint.CalcEngine.FunctionInfo.AmorlincFunction,
				FarPoint.CalcEngine.FunctionInfo.DollarDeFunction,
				FarPoint.CalcEngine.FunctionInfo.DollarFrFunction,
				FarPoint.CalcEngine.FunctionInfo.XnpvFunction,
				FarPoint.CalcEngine.FunctionInfo.XirrFunction,
				FarPoint.CalcEngine.FunctionInfo.CumIpmtFunction,
				FarPoint.CalcEngine.FunctionInfo.CumPrincFunction,
				FarPoint.CalcEngine.FunctionInfo.EuroFunction,
				FarPoint.CalcEngine.FunctionInfo.EuroConvertFunction,
				FarPoint.CalcEngine.FunctionInfo.OddFPriceFunction,
				FarPoint.CalcEngine.FunctionInfo.OddLPriceFunction,
				FarPoint.CalcEngine.FunctionInfo.OddLYieldFunction,
				FarPoint.CalcEngine.FunctionInfo.OddFYieldFunction,
				FarPoint.CalcEngine.FunctionInfo.YieldDiscFunction,
				FarPoint.CalcEngine.FunctionInfo.YieldMatFunction,
				FarPoint.CalcEngine.FunctionInfo.YieldFunction,
				FarPoint.CalcEngine.FunctionInfo.MDurationFunction,
				FarPoint.CalcEngine.FunctionInfo.WorkdayFunction,
				FarPoint.CalcEngine.FunctionInfo.NetWorkdaysFunction,
				FarPoint.CalcEngine.FunctionInfo.TFunction,
				FarPoint.CalcEngine.FunctionInfo.ConvertFunction,
				FarPoint.CalcEngine.FunctionInfo.Dec2OctFunction,
				FarPoint.CalcEngine.FunctionInfo.Dec2BinFunction,
				FarPoint.CalcEngine.FunctionInfo.Dec2HexFunction,
				FarPoint.CalcEngine.FunctionInfo.Bin2DecFunction,
				FarPoint.CalcEngine.FunctionInfo.Bin2OctFunction,
				FarPoint.CalcEngine.FunctionInfo.Bin2HexFunction,
				FarPoint.CalcEngine.FunctionInfo.Oct2BinFunction,
				FarPoint.CalcEngine.FunctionInfo.Oct2DecFunction,
				FarPoint.CalcEngine.FunctionInfo.Oct2HexFunction,
				FarPoint.CalcEngine.FunctionInfo.Hex2BinFunction,
				FarPoint.CalcEngine.FunctionInfo.Hex2DecFunction,
				FarPoint.CalcEngine.FunctionInfo.Hex2OctFunction,
				FarPoint.CalcEngine.FunctionInfo.HLookupFunction,
				FarPoint.CalcEngine.FunctionInfo.VLookupFunction,
				FarPoint.CalcEngine.FunctionInfo.LookupFunction,
				FarPoint.CalcEngine.FunctionInfo.CountIfFunction,
				FarPoint.CalcEngine.FunctionInfo.SumIfFunction,
				FarPoint.CalcEngine.FunctionInfo.RomanFunction,
				FarPoint.CalcEngine.FunctionInfo.MDetermFunction,
				FarPoint.CalcEngine.FunctionInfo.MInverseFunction,
				FarPoint.CalcEngine.FunctionInfo.MMultFunction,
				FarPoint.CalcEngine.FunctionInfo.TransposeFunction,
				FarPoint.CalcEngine.FunctionInfo.IspmtFunction,
				FarPoint.CalcEngine.FunctionInfo.DateDifFunction,
				FarPoint.CalcEngine.FunctionInfo.FrequencyFunction,
				FarPoint.CalcEngine.FunctionInfo.TrendFunction,
				FarPoint.CalcEngine.FunctionInfo.GrowthFunction,
				FarPoint.CalcEngine.FunctionInfo.LinEstFunction,
				FarPoint.CalcEngine.FunctionInfo.LogEstFunction,
				FarPoint.CalcEngine.FunctionInfo.ComplexFunction,
				FarPoint.CalcEngine.FunctionInfo.ImAbsFunction,
				FarPoint.CalcEngine.FunctionInfo.ImaginaryFunction,
				FarPoint.CalcEngine.FunctionInfo.ImArgumentFunction,
				FarPoint.CalcEngine.FunctionInfo.ImConjugateFunction,
				FarPoint.CalcEngine.FunctionInfo.ImCosFunction,
				FarPoint.CalcEngine.FunctionInfo.ImDivFunction,
				FarPoint.CalcEngine.FunctionInfo.ImExpFunction,
				FarPoint.CalcEngine.FunctionInfo.ImLnFunction,
				FarPoint.CalcEngine.FunctionInfo.ImLog10Function,
				FarPoint.CalcEngine.FunctionInfo.ImLog2Function,
				FarPoint.CalcEngine.FunctionInfo.ImPowerFunction,
				FarPoint.CalcEngine.FunctionInfo.ImProductFunction,
				FarPoint.CalcEngine.FunctionInfo.ImRealFunction,
				FarPoint.CalcEngine.FunctionInfo.ImSinFunction,
				FarPoint.CalcEngine.FunctionInfo.ImSqrtFunction,
				FarPoint.CalcEngine.FunctionInfo.ImSubFunction,
				FarPoint.CalcEngine.FunctionInfo.ImSumFunction,
				FarPoint.CalcEngine.FunctionInfo.DAverageFunction,
				FarPoint.CalcEngine.FunctionInfo.DCountFunction,
				FarPoint.CalcEngine.FunctionInfo.DCountAFunction,
				FarPoint.CalcEngine.FunctionInfo.DGetFunction,
				FarPoint.CalcEngine.FunctionInfo.DMaxFunction,
				FarPoint.CalcEngine.FunctionInfo.DMinFunction,
				FarPoint.CalcEngine.FunctionInfo.DProductFunction,
				FarPoint.CalcEngine.FunctionInfo.DStDevFunction,
				FarPoint.CalcEngine.FunctionInfo.DStDevPFunction,
				FarPoint.CalcEngine.FunctionInfo.DSumFunction,
				FarPoint.CalcEngine.FunctionInfo.DVarFunction,
				FarPoint.CalcEngine.FunctionInfo.DVarPFunction,
				FarPoint.CalcEngine.FunctionInfo.OffsetFunction,
				FarPoint.CalcEngine.FunctionInfo.ColumnFunction,
				FarPoint.CalcEngine.FunctionInfo.RowFunction,
				FarPoint.CalcEngine.FunctionInfo.ValueFunction,
				FarPoint.CalcEngine.FunctionInfo.AverageIfFunction,
				FarPoint.CalcEngine.FunctionInfo.AverageIfsFunction,
				FarPoint.CalcEngine.FunctionInfo.CountIfsFunction,
				FarPoint.CalcEngine.FunctionInfo.IfErrorFunction,
				FarPoint.CalcEngine.FunctionInfo.MatchFunction,
				FarPoint.CalcEngine.FunctionInfo.SearchFunction,
				FarPoint.CalcEngine.FunctionInfo.SumIfsFunction,
				FarPoint.CalcEngine.FunctionInfo.TextFunction
			};
			Parser.InvariantCulture = System.Globalization.CultureInfo.InvariantCulture;
			// Display texts for the seven spreadsheet errors.
			Parser.errorStrings = new string[]
			{
				"#NULL!",
				"#DIV/0!",
				"#VALUE!",
				"#REF!",
				"#NAME?",
				"#NUM!",
				"#N/A"
			};
			// Shared instances are created only after all the static tables above are assigned.
			Parser.LocalSupport = new Parser();
			// Only LocalSupport switches to local culture; Default keeps the false default.
			Parser.LocalSupport.UseLocalCulture = true;
			Parser.Default = new Parser();
			Parser.Excel12 = new Parser(true);
			// Initial capacity is the function count. The comparer ignores case under invariant
			// rules, so looking up "sum" or "Sum" finds the same entry as "SUM".
			Parser.functionTable = new System.Collections.Hashtable(Parser.functions.Length, System.StringComparer.Create(System.Globalization.CultureInfo.InvariantCulture, true));
			FarPoint.CalcEngine.FunctionInfo[] array = Parser.functions;
			for (int i = 0; i < array.Length; i++)
			{
				FarPoint.CalcEngine.FunctionInfo functionInfo = array[i];
				// Add is used rather than the indexer, so a duplicate name throws instead of
				// silently replacing the earlier entry.
				Parser.functionTable.Add(functionInfo.Name, functionInfo);
			}
		}
		/// <summary>
		/// Leaves every field at its declared default.
		/// </summary>
		public Parser()
		{
		}
		/// <summary>
		/// Reachable only inside the class; the static constructor uses it to build Excel12.
		/// </summary>
		private Parser(bool excel12)
		{
			this.excel12Mode = excel12;
		}
		/// <summary>
		/// Plain get and set over flagValue, with no side effects.
		/// </summary>
		internal bool Flagged
		{
			get
			{
				return this.flagValue;
			}
			set
			{
				this.flagValue = value;
			}
		}
		/// <summary>
		/// Creates the ExcelHelper on first read using double-checked locking. The unlocked null
		/// test skips the lock once the helper exists. The second test inside the lock stops two
		/// threads that both saw null from each creating a helper. The lock is taken on the parser
		/// instance itself, so any other code that locks the same parser waits on it.
		/// </summary>
		private FarPoint.Excel.ExcelHelper LazyExcelHelper
		{
			get
			{
				if (this.excelHelper == null)
				{
					object obj = this;
					lock (obj)
					{
						if (this.excelHelper == null)
						{
							this.excelHelper = new FarPoint.Excel.ExcelHelper();
						}
					}
				}
				return this.excelHelper;
			}
		}
		/// <summary>
		/// Accepts unsigned decimal text: digits, an optional single '.', more digits, then an
		/// optional exponent. At least one digit must appear before an exponent, the exponent needs
		/// digits of its own, and the whole string must be consumed. "12.5e-3", ".5" and "5." give
		/// true; ".", "1e", "-1" (no leading sign is read) and an empty string give false.
		/// </summary>
		bool IsNumericLiteral(string text)
		{
			// flag records whether the part now being scanned has shown a digit; it is reset at
			// 'e' so the exponent must supply its own digits.
			bool flag = false;
			int i = 0;
			while (i < text.Length && char.IsDigit(text[i]))
			{
				flag = true;
				i++;
			}
			if (i < text.Length && text[i] == '.')
			{
				i++;
			}
			while (i < text.Length && char.IsDigit(text[i]))
			{
				flag = true;
				i++;
			}
			// The exponent is examined only after a digit has been seen. For "e5" both digit loops
			// stop at index 0, this branch is skipped, and the final test fails because flag is
			// false.
			if (i < text.Length && flag && (text[i] == 'e' || text[i] == 'E'))
			{
				flag = false;
				i++;
				if (i < text.Length && (text[i] == '-' || text[i] == '+'))
				{
					i++;
				}
				while (i < text.Length && char.IsDigit(text[i]))
				{
					flag = true;
					i++;
				}
			}
			// Trace of "1e+": flag becomes false at 'e', the '+' is skipped, no digit follows, so
			// the result is false even though i reaches the end.
			return flag && i == text.Length;
		}
		/// <summary>
		/// Checks for a double-quoted literal in which each interior quote is doubled. Six
		/// characters made of a quote, a, two quotes, b and a quote pass: the quote at index 2
		/// pairs with index 3, which the extra i++ skips. A lone interior quote fails. Two quote
		/// characters alone form an empty literal and pass, while one quote character fails the
		/// length test.
		/// </summary>
		bool IsStringLiteral(string text)
		{
			if (text.Length >= 2 && text[0] == '"' && text[text.Length - 1] == '"')
			{
				for (int i = 1; i < text.Length - 1; i++)
				{
					if (text[i] == '"')
					{
						// A quote at the last interior slot has only the closing quote after it,
						// so it has no interior partner and the text is rejected; for example
						// three quote characters fail here at index 1.
						if (i >= text.Length - 2 || text[i + 1] != '"')
						{
							return false;
						}
						i++;
					}
				}
				return true;
			}
			return false;
		}
		/// <summary>
		/// A name starts with a letter (any Unicode letter accepted by char.IsLetter) or an
		/// underscore; digits and '.' are allowed only after the first character.
		/// </summary>
		private static bool IsNameStart(char c)
		{
			return char.IsLetter(c) || c == '_';
		}
		private static bool IsNameChar(char c)
		{
			return char.IsLetterOrDigit(c) || c == '_' || c == '.';
		}
		/// <summary>
		/// Treats s as a user-defined name when it has name syntax and does not resolve to a cell
		/// inside the grid. That is the case when ParseCellReference returns null, or when the
		/// parsed row reaches 1048576 or the column reaches 16384. Text that fails IsName returns
		/// false without being parsed. useR1C1 is passed straight to the parse to choose the
		/// reference style.
		/// </summary>
		public bool IsCustomName(string s, bool useR1C1)
		{
			if (Parser.IsName(s))
			{
				FarPoint.CalcEngine.CellExpression cellExpression = this.ParseCellReference(s, 0, 0, useR1C1);
				if (cellExpression == null || (cellExpression != null && (cellExpression.Column >= Parser.maxColumns || cellExpression.Row >= Parser.maxRows)))
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Checks syntax only. Null or empty text gives false; the first character must pass
		/// IsNameStart and each later one IsNameChar. "A1" and "_x.y" pass while "1A" and "a-b"
		/// fail, so text shaped like a cell address still passes here and is told apart by
		/// IsCustomName.
		/// </summary>
		public static bool IsName(string s)
		{
			if (s == null || s.Length <= 0 || !Parser.IsNameStart(s[0]))
			{
				return false;
			}
			for (int i = 1; i < s.Length; i++)
			{
				if (!Parser.IsNameChar(s[i]))
				{
					return false;
				}
			}
			return true;
		}
	}
}
