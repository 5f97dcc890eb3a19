/*
 * Defines the base that every worksheet function derives from and holds a shared instance of each
 * built-in function as a static field. A subclass supplies Name, the argument-count bounds and
 * Evaluate. It overrides the virtual Accepts..., Is... and Ignores... queries only where their
 * defaults do not fit; all of them return false except IsContextSensitiveWhenHasArguments.
 * FunctionExpression keeps the FunctionInfo it was built with and copies its Name once, at
 * construction. A later change to what Name returns therefore does not reach expressions already
 * built.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// A worksheet function. The evaluator checks the argument count against MinArgs and MaxArgs,
    /// evaluates the arguments as the Accepts... members ask (an error or an empty argument not
    /// accepted ends the call with that error or #N/A), and calls Evaluate. A value that cannot be
    /// converted throws InvalidCastException, which the evaluator reports as #VALUE!.
    /// </summary>
    [Serializable]
    public abstract class FunctionInfo
    {
        /// <summary>
        /// Each field holds one instance created during FunctionInfo's static initialization.
        /// readonly fixes only the reference, so the same object serves every formula that calls
        /// the function. Any instance field a subclass declared would be shared by all those calls.
        /// </summary>
        public static readonly FunctionInfo AbsFunction = new AbsFunctionInfo();
        public static readonly FunctionInfo AccrIntFunction = new AccrIntFunctionInfo();
        public static readonly FunctionInfo AccrIntMFunction = new AccrIntMFunctionInfo();
        public static readonly FunctionInfo AcosFunction = new AcosFunctionInfo();
        public static readonly FunctionInfo AcoshFunction = new AcoshFunctionInfo();
        public static readonly FunctionInfo AddressFunction = new AddressFunctionInfo();
        public static readonly FunctionInfo AmordegrcFunction = new AmordegrcFunctionInfo();
        public static readonly FunctionInfo AmorlincFunction = new AmorlincFunctionInfo();
        public static readonly FunctionInfo AndFunction = new AndFunctionInfo();
        public static readonly FunctionInfo AsinFunction = new AsinFunctionInfo();
        public static readonly FunctionInfo AsinhFunction = new AsinhFunctionInfo();
        /// <summary>
        /// The fields run in ordinal order of their names, where digits and capitals sort before
        /// lower-case letters. Atan2Function therefore precedes AtanFunction here, and
        /// FTestFunction precedes FactDoubleFunction below; a new field keeps its place by the same
        /// rule.
        /// </summary>
        public static readonly FunctionInfo Atan2Function = new Atan2FunctionInfo();
        public static readonly FunctionInfo AtanFunction = new AtanFunctionInfo();
        public static readonly FunctionInfo AtanhFunction = new AtanhFunctionInfo();
        public static readonly FunctionInfo AveDevFunction = new AveDevFunctionInfo();
        public static readonly FunctionInfo AverageAFunction = new AverageAFunctionInfo();
        public static readonly FunctionInfo AverageFunction = new AverageFunctionInfo();
        public static readonly FunctionInfo AverageIfFunction = new AverageIfFunctionInfo();
        public static readonly FunctionInfo AverageIfsFunction = new AverageIfsFunctionInfo();
        public static readonly FunctionInfo BesselIFunction = new BesselIFunctionInfo();
        public static readonly FunctionInfo BesselJFunction = new BesselJFunctionInfo();
        public static readonly FunctionInfo BesselKFunction = new BesselKFunctionInfo();
        public static readonly FunctionInfo BesselYFunction = new BesselYFunctionInfo();
        public static readonly FunctionInfo BetaDistFunction = new BetaDistFunctionInfo();
        public static readonly FunctionInfo BetaInvFunction = new BetaInvFunctionInfo();
        public static readonly FunctionInfo Bin2DecFunction = new Bin2DecFunctionInfo();
        public static readonly FunctionInfo Bin2HexFunction = new Bin2HexFunctionInfo();
        public static readonly FunctionInfo Bin2OctFunction = new Bin2OctFunctionInfo();
        public static readonly FunctionInfo BinomDistFunction = new BinomDistFunctionInfo();
        public static readonly FunctionInfo CeilingFunction = new CeilingFunctionInfo();
        public static readonly FunctionInfo CharFunction = new CharFunctionInfo();
        public static readonly FunctionInfo ChiDistFunction = new ChiDistFunctionInfo();
        public static readonly FunctionInfo ChiInvFunction = new ChiInvFunctionInfo();
        public static readonly FunctionInfo ChiTestFunction = new ChiTestFunctionInfo();
        public static readonly FunctionInfo ChooseFunction = new ChooseFunctionInfo();
        public static readonly FunctionInfo CleanFunction = new CleanFunctionInfo();
        public static readonly FunctionInfo CodeFunction = new CodeFunctionInfo();
        public static readonly FunctionInfo ColumnFunction = new ColumnFunctionInfo();
        public static readonly FunctionInfo ColumnsFunction = new ColumnsFunctionInfo();
        public static readonly FunctionInfo CombinFunction = new CombinFunctionInfo();
        public static readonly FunctionInfo ComplexFunction = new ComplexFunctionInfo();
        public static readonly FunctionInfo ConcatenateFunction = new ConcatenateFunctionInfo();
        public static readonly FunctionInfo ConfidenceFunction = new ConfidenceFunctionInfo();
        public static readonly FunctionInfo ConvertFunction = new ConvertFunctionInfo();
        public static readonly FunctionInfo CorrelFunction = new CorrelFunctionInfo();
        public static readonly FunctionInfo CosFunction = new CosFunctionInfo();
        public static readonly FunctionInfo CoshFunction = new CoshFunctionInfo();
        public static readonly FunctionInfo CountAFunction = new CountAFunctionInfo();
        public static readonly FunctionInfo CountBlankFunction = new CountBlankFunctionInfo();
        public static readonly FunctionInfo CountFunction = new CountFunctionInfo();
        public static readonly FunctionInfo CountIfFunction = new CountIfFunctionInfo();
        public static readonly FunctionInfo CountIfsFunction = new CountIfsFunctionInfo();
        public static readonly FunctionInfo CoupDayBSFunction = new CoupDayBSFunctionInfo();
        public static readonly FunctionInfo CoupDaysFunction = new CoupDaysFunctionInfo();
        public static readonly FunctionInfo CoupDaysNCFunction = new CoupDaysNCFunctionInfo();
        public static readonly FunctionInfo CoupNCDFunction = new CoupNCDFunctionInfo();
        public static readonly FunctionInfo CoupNumFunction = new CoupNumFunctionInfo();
        /// <summary>
        /// The field is spelled CoupPCDFunction but its class is CoupPcdFunctionInfo, so a
        /// case-sensitive search for one spelling misses the other.
        /// </summary>
        public static readonly FunctionInfo CoupPCDFunction = new CoupPcdFunctionInfo();
        public static readonly FunctionInfo CovarFunction = new CovarFunctionInfo();
        public static readonly FunctionInfo CritBinomFunction = new CritBinomFunctionInfo();
        public static readonly FunctionInfo CumIpmtFunction = new CumIpmtFunctionInfo();
        public static readonly FunctionInfo CumPrincFunction = new CumPrincFunctionInfo();
        /// <summary>
        /// DAverageFunction to DVarPFunction come before DateDifFunction because, in ordinal order,
        /// the capital after the D sorts ahead of the lower-case a.
        /// </summary>
        public static readonly FunctionInfo DAverageFunction = new DAverageFunctionInfo();
        public static readonly FunctionInfo DCountAFunction = new DCountAFunctionInfo();
        public static readonly FunctionInfo DCountFunction = new DCountFunctionInfo();
        public static readonly FunctionInfo DGetFunction = new DGetFunctionInfo();
        public static readonly FunctionInfo DMaxFunction = new DMaxFunctionInfo();
        public static readonly FunctionInfo DMinFunction = new DMinFunctionInfo();
        public static readonly FunctionInfo DProductFunction = new DProductFunctionInfo();
        public static readonly FunctionInfo DStDevFunction = new DStDevFunctionInfo();
        public static readonly FunctionInfo DStDevPFunction = new DStDevPFunctionInfo();
        public static readonly FunctionInfo DSumFunction = new DSumFunctionInfo();
        public static readonly FunctionInfo DVarFunction = new DVarFunctionInfo();
        public static readonly FunctionInfo DVarPFunction = new DVarPFunctionInfo();
        public static readonly FunctionInfo DateDifFunction = new DateDifFunctionInfo();
        public static readonly FunctionInfo DateFunction = new DateFunctionInfo();
        public static readonly FunctionInfo DateValueFunction = new DateValueFunctionInfo();
        public static readonly FunctionInfo DayFunction = new DayFunctionInfo();
        public static readonly FunctionInfo Days360Function = new Days360FunctionInfo();
        public static readonly FunctionInfo DbFunction = new DbFunctionInfo();
        public static readonly FunctionInfo DdbFunction = new DdbFunctionInfo();
        public static readonly FunctionInfo Dec2BinFunction = new Dec2BinFunctionInfo();
        public static readonly FunctionInfo Dec2HexFunction = new Dec2HexFunctionInfo();
        public static readonly FunctionInfo Dec2OctFunction = new Dec2OctFunctionInfo();
        public static readonly FunctionInfo DegreesFunction = new DegreesFunctionInfo();
        public static readonly FunctionInfo DeltaFunction = new DeltaFunctionInfo();
        public static readonly FunctionInfo DevSqFunction = new DevSqFunctionInfo();
        public static readonly FunctionInfo DiscFunction = new DiscFunctionInfo();
        public static readonly FunctionInfo DollarDeFunction = new DollarDeFunctionInfo();
        public static readonly FunctionInfo DollarFrFunction = new DollarFrFunctionInfo();
        public static readonly FunctionInfo DollarFunction = new DollarFunctionInfo();
        public static readonly FunctionInfo DurationFunction = new DurationFunctionInfo();
        public static readonly FunctionInfo EDateFunction = new EDateFunctionInfo();
        public static readonly FunctionInfo EffectFunction = new EffectFunctionInfo();
        public static readonly FunctionInfo EoMonthFunction = new EoMonthFunctionInfo();
        public static readonly FunctionInfo ErfFunction = new ErfFunctionInfo();
        public static readonly FunctionInfo ErfcFunction = new ErfcFunctionInfo();
        public static readonly FunctionInfo ErrorTypeFunction = new ErrorTypeFunctionInfo();
        public static readonly FunctionInfo EuroConvertFunction = new EuroConvertFunctionInfo();
        public static readonly FunctionInfo EuroFunction = new EuroFunctionInfo();
        public static readonly FunctionInfo EvenFunction = new EvenFunctionInfo();
        public static readonly FunctionInfo ExactFunction = new ExactFunctionInfo();
        public static readonly FunctionInfo ExpFunction = new ExpFunctionInfo();
        public static readonly FunctionInfo ExponDistFunction = new ExponDistFunctionInfo();
        public static readonly FunctionInfo FDistFunction = new FDistFunctionInfo();
        public static readonly FunctionInfo FInvFunction = new FInvFunctionInfo();
        public static readonly FunctionInfo FTestFunction = new FTestFunctionInfo();
        /// <summary>
        /// FactDoubleFunction through FrequencyFunction hold FACTDOUBLE, FACT, FALSE, FIND, FISHER,
        /// FISHERINV, FIXED, FLOOR, FORECAST and FREQUENCY. None of these classes declares an
        /// instance field, so one shared instance each carries nothing from one call to the next.
        /// </summary>
        public static readonly FunctionInfo FactDoubleFunction = new FactDoubleFunctionInfo();
        public static readonly FunctionInfo FactFunction = new FactFunctionInfo();
        public static readonly FunctionInfo FalseFunction = new FalseFunctionInfo();
        public static readonly FunctionInfo FindFunction = new FindFunctionInfo();
        public static readonly FunctionInfo FisherFunction = new FisherFunctionInfo();
        public static readonly FunctionInfo FisherInvFunction = new FisherInvFunctionInfo();
        public static readonly FunctionInfo FixedFunction = new FixedFunctionInfo();
        public static readonly FunctionInfo FloorFunction = new FloorFunctionInfo();
        public static readonly FunctionInfo ForecastFunction = new ForecastFunctionInfo();
        public static readonly FunctionInfo FrequencyFunction = new FrequencyFunctionInfo();
        public static readonly FunctionInfo FvFunction = new FvFunctionInfo();
        public static readonly FunctionInfo FvScheduleFunction = new FvScheduleFunctionInfo();
        public static readonly FunctionInfo GammaDistFunction = new GammaDistFunctionInfo();
        public static readonly FunctionInfo GammaInvFunction = new GammaInvFunctionInfo();
        public static readonly FunctionInfo GammaLnFunction = new GammaLnFunctionInfo();
        public static readonly FunctionInfo GcdFunction = new GcdFunctionInfo();
        public static readonly FunctionInfo GeStepFunction = new GeStepFunctionInfo();
        public static readonly FunctionInfo GeoMeanFunction = new GeoMeanFunctionInfo();
        public static readonly FunctionInfo GrowthFunction = new GrowthFunctionInfo();
        public static readonly FunctionInfo HLookupFunction = new HLookupFunctionInfo();
        public static readonly FunctionInfo HarMeanFunction = new HarMeanFunctionInfo();
        public static readonly FunctionInfo Hex2BinFunction = new Hex2BinFunctionInfo();
        public static readonly FunctionInfo Hex2DecFunction = new Hex2DecFunctionInfo();
        public static readonly FunctionInfo Hex2OctFunction = new Hex2OctFunctionInfo();
        public static readonly FunctionInfo HourFunction = new HourFunctionInfo();
        public static readonly FunctionInfo HypGeomDistFunction = new HypGeomDistFunctionInfo();
        public static readonly FunctionInfo IfErrorFunction = new IfErrorFunctionInfo();
        public static readonly FunctionInfo IfFunction = new IfFunctionInfo();
        public static readonly FunctionInfo ImAbsFunction = new ImAbsFunctionInfo();
        public static readonly FunctionInfo ImArgumentFunction = new ImArgumentFunctionInfo();
        public static readonly FunctionInfo ImConjugateFunction = new ImConjugateFunctionInfo();
        public static readonly FunctionInfo ImCosFunction = new ImCosFunctionInfo();
        public static readonly FunctionInfo ImDivFunction = new ImDivFunctionInfo();
        public static readonly FunctionInfo ImExpFunction = new ImExpFunctionInfo();
        public static readonly FunctionInfo ImLnFunction = new ImLnFunctionInfo();
        public static readonly FunctionInfo ImLog10Function = new ImLog10FunctionInfo();
        public static readonly FunctionInfo ImLog2Function = new ImLog2FunctionInfo();
        public static readonly FunctionInfo ImPowerFunction = new ImPowerFunctionInfo();
        public static readonly FunctionInfo ImProductFunction = new ImProductFunctionInfo();
        public static readonly FunctionInfo ImRealFunction = new ImRealFunctionInfo();
        public static readonly FunctionInfo ImSinFunction = new ImSinFunctionInfo();
        public static readonly FunctionInfo ImSqrtFunction = new ImSqrtFunctionInfo();
        public static readonly FunctionInfo ImSubFunction = new ImSubFunctionInfo();
        public static readonly FunctionInfo ImSumFunction = new ImSumFunctionInfo();
        public static readonly FunctionInfo ImaginaryFunction = new ImaginaryFunctionInfo();
        public static readonly FunctionInfo IndexFunction = new IndexFunctionInfo();
        public static readonly FunctionInfo IntFunction = new IntFunctionInfo();
        public static readonly FunctionInfo IntRateFunction = new IntRateFunctionInfo();
        public static readonly FunctionInfo InterceptFunction = new InterceptFunctionInfo();
        public static readonly FunctionInfo IpmtFunction = new IpmtFunctionInfo();
        public static readonly FunctionInfo IrrFunction = new IrrFunctionInfo();
        public static readonly FunctionInfo IsBlankFunction = new IsBlankFunctionInfo();
        public static readonly FunctionInfo IsErrFunction = new IsErrFunctionInfo();
        public static readonly FunctionInfo IsErrorFunction = new IsErrorFunctionInfo();
        public static readonly FunctionInfo IsEvenFunction = new IsEvenFunctionInfo();
        public static readonly FunctionInfo IsLogicalFunction = new IsLogicalFunctionInfo();
        public static readonly FunctionInfo IsNAFunction = new IsNAFunctionInfo();
        public static readonly FunctionInfo IsNonTextFunction = new IsNonTextFunctionInfo();
        public static readonly FunctionInfo IsNumberFunction = new IsNumberFunctionInfo();
        public static readonly FunctionInfo IsOddFunction = new IsOddFunctionInfo();
        public static readonly FunctionInfo IsRefFunction = new IsRefFunctionInfo();
        public static readonly FunctionInfo IsTextFunction = new IsTextFunctionInfo();
        public static readonly FunctionInfo IspmtFunction = new IspmtFunctionInfo();
        public static readonly FunctionInfo KurtFunction = new KurtFunctionInfo();
        public static readonly FunctionInfo LargeFunction = new LargeFunctionInfo();
        public static readonly FunctionInfo LcmFunction = new LcmFunctionInfo();
        public static readonly FunctionInfo LeftFunction = new LeftFunctionInfo();
        public static readonly FunctionInfo LenFunction = new LenFunctionInfo();
        public static readonly FunctionInfo LinEstFunction = new LinEstFunctionInfo();
        public static readonly FunctionInfo LnFunction = new LnFunctionInfo();
        public static readonly FunctionInfo Log10Function = new Log10FunctionInfo();
        public static readonly FunctionInfo LogEstFunction = new LogEstFunctionInfo();
        public static readonly FunctionInfo LogFunction = new LogFunctionInfo();
        public static readonly FunctionInfo LogInvFunction = new LogInvFunctionInfo();
        public static readonly FunctionInfo LogNormDistFunction = new LogNormDistFunctionInfo();
        public static readonly FunctionInfo LookupFunction = new LookupFunctionInfo();
        public static readonly FunctionInfo LowerFunction = new LowerFunctionInfo();
        public static readonly FunctionInfo MDetermFunction = new MDetermFunctionInfo();
        public static readonly FunctionInfo MDurationFunction = new MDurationFunctionInfo();
        public static readonly FunctionInfo MInverseFunction = new MInverseFunctionInfo();
        public static readonly FunctionInfo MIrrFunction = new MIrrFunctionInfo();
        public static readonly FunctionInfo MMultFunction = new MMultFunctionInfo();
        public static readonly FunctionInfo MRoundFunction = new MRoundFunctionInfo();
        public static readonly FunctionInfo MatchFunction = new MatchFunctionInfo();
        public static readonly FunctionInfo MaxAFunction = new MaxAFunctionInfo();
        public static readonly FunctionInfo MaxFunction = new MaxFunctionInfo();
        public static readonly FunctionInfo MedianFunction = new MedianFunctionInfo();
        public static readonly FunctionInfo MidFunction = new MidFunctionInfo();
        public static readonly FunctionInfo MinAFunction = new MinAFunctionInfo();
        public static readonly FunctionInfo MinFunction = new MinFunctionInfo();
        public static readonly FunctionInfo MinuteFunction = new MinuteFunctionInfo();
        public static readonly FunctionInfo ModFunction = new ModFunctionInfo();
        public static readonly FunctionInfo ModeFunction = new ModeFunctionInfo();
        public static readonly FunctionInfo MonthFunction = new MonthFunctionInfo();
        public static readonly FunctionInfo MultinomialFunction = new MultinomialFunctionInfo();
        /// <summary>
        /// NAFunction sorts before NFunction because A precedes F. The order follows the field
        /// names, not what Name returns.
        /// </summary>
        public static readonly FunctionInfo NAFunction = new NAFunctionInfo();
        public static readonly FunctionInfo NFunction = new NFunctionInfo();
        public static readonly FunctionInfo NPerFunction = new NPerFunctionInfo();
        public static readonly FunctionInfo NegBinomDistFunction = new NegBinomDistFunctionInfo();
        public static readonly FunctionInfo NetWorkdaysFunction = new NetWorkdaysFunctionInfo();
        public static readonly FunctionInfo NominalFunction = new NominalFunctionInfo();
        public static readonly FunctionInfo NormDistFunction = new NormDistFunctionInfo();
        public static readonly FunctionInfo NormInvFunction = new NormInvFunctionInfo();
        public static readonly FunctionInfo NormSDistFunction = new NormSDistFunctionInfo();
        public static readonly FunctionInfo NormSInvFunction = new NormSInvFunctionInfo();
        public static readonly FunctionInfo NotFunction = new NotFunctionInfo();
        public static readonly FunctionInfo NowFunction = new NowFunctionInfo();
        public static readonly FunctionInfo NpvFunction = new NpvFunctionInfo();
        public static readonly FunctionInfo Oct2BinFunction = new Oct2BinFunctionInfo();
        public static readonly FunctionInfo Oct2DecFunction = new Oct2DecFunctionInfo();
        public static readonly FunctionInfo Oct2HexFunction = new Oct2HexFunctionInfo();
        public static readonly FunctionInfo OddFPriceFunction = new OddFPriceFunctionInfo();
        public static readonly FunctionInfo OddFYieldFunction = new OddFYieldFunctionInfo();
        public static readonly FunctionInfo OddFunction = new OddFunctionInfo();
        public static readonly FunctionInfo OddLPriceFunction = new OddLPriceFunctionInfo();
        public static readonly FunctionInfo OddLYieldFunction = new OddLYieldFunctionInfo();
        public static readonly FunctionInfo OffsetFunction = new OffsetFunctionInfo();
        public static readonly FunctionInfo OrFunction = new OrFunctionInfo();
        public static readonly FunctionInfo PearsonFunction = new PearsonFunctionInfo();
        public static readonly FunctionInfo PercentRankFunction = new PercentRankFunctionInfo();
        public static readonly FunctionInfo PercentileFunction = new PercentileFunctionInfo();
        public static readonly FunctionInfo PermutFunction = new PermutFunctionInfo();
        public static readonly FunctionInfo PiFunction = new PiFunctionInfo();
        public static readonly FunctionInfo PmtFunction = new PmtFunctionInfo();
        public static readonly FunctionInfo PoissonFunction = new PoissonFunctionInfo();
        public static readonly FunctionInfo PowerFunction = new PowerFunctionInfo();
        public static readonly FunctionInfo PpmtFunction = new PpmtFunctionInfo();
        public static readonly FunctionInfo PriceDiscFunction = new PriceDiscFunctionInfo();
        public static readonly FunctionInfo PriceFunction = new PriceFunctionInfo();
        public static readonly FunctionInfo PriceMatFunction = new PriceMatFunctionInfo();
        public static readonly FunctionInfo ProbFunction = new ProbFunctionInfo();
        public static readonly FunctionInfo ProductFunction = new ProductFunctionInfo();
        public static readonly FunctionInfo ProperFunction = new ProperFunctionInfo();
        public static readonly FunctionInfo PvFunction = new PvFunctionInfo();
        public static readonly FunctionInfo QuartileFunction = new QuartileFunctionInfo();
        public static readonly FunctionInfo QuotientFunction = new QuotientFunctionInfo();
        public static readonly FunctionInfo RSqFunction = new RSqFunctionInfo();
        public static readonly FunctionInfo RadiansFunction = new RadiansFunctionInfo();
        public static readonly FunctionInfo RandBetweenFunction = new RandBetweenFunctionInfo();
        public static readonly FunctionInfo RandFunction = new RandFunctionInfo();
        public static readonly FunctionInfo RankFunction = new RankFunctionInfo();
        public static readonly FunctionInfo RateFunction = new RateFunctionInfo();
        public static readonly FunctionInfo ReceivedFunction = new ReceivedFunctionInfo();
        public static readonly FunctionInfo ReplaceFunction = new ReplaceFunctionInfo();
        public static readonly FunctionInfo ReptFunction = new ReptFunctionInfo();
        public static readonly FunctionInfo RightFunction = new RightFunctionInfo();
        public static readonly FunctionInfo RomanFunction = new RomanFunctionInfo();
        public static readonly FunctionInfo RoundDownFunction = new RoundDownFunctionInfo();
        /// <summary>
        /// FIXED does not use this instance; it calls the static RoundFunctionInfo.RoundTo directly
        /// through the class.
        /// </summary>
        public static readonly FunctionInfo RoundFunction = new RoundFunctionInfo();
        public static readonly FunctionInfo RoundUpFunction = new RoundUpFunctionInfo();
        public static readonly FunctionInfo RowFunction = new RowFunctionInfo();
        public static readonly FunctionInfo RowsFunction = new RowsFunctionInfo();
        public static readonly FunctionInfo SearchFunction = new SearchFunctionInfo();
        public static readonly FunctionInfo SecondFunction = new SecondFunctionInfo();
        public static readonly FunctionInfo SeriesSumFunction = new SeriesSumFunctionInfo();
        public static readonly FunctionInfo SignFunction = new SignFunctionInfo();
        public static readonly FunctionInfo SinFunction = new SinFunctionInfo();
        public static readonly FunctionInfo SinhFunction = new SinhFunctionInfo();
        public static readonly FunctionInfo SkewFunction = new SkewFunctionInfo();
        public static readonly FunctionInfo SlnFunction = new SlnFunctionInfo();
        /// <summary>
        /// FORECAST likewise calls the static SlopeFunctionInfo.Fit rather than evaluating SLOPE
        /// through this field.
        /// </summary>
        public static readonly FunctionInfo SlopeFunction = new SlopeFunctionInfo();
        public static readonly FunctionInfo SmallFunction = new SmallFunctionInfo();
        public static readonly FunctionInfo SqrtFunction = new SqrtFunctionInfo();
        public static readonly FunctionInfo SqrtPiFunction = new SqrtPiFunctionInfo();
        public static readonly FunctionInfo StDevAFunction = new StDevAFunctionInfo();
        public static readonly FunctionInfo StDevFunction = new StDevFunctionInfo();
        public static readonly FunctionInfo StDevPAFunction = new StDevPAFunctionInfo();
        public static readonly FunctionInfo StDevPFunction = new StDevPFunctionInfo();
        public static readonly FunctionInfo StEyxFunction = new StEyxFunctionInfo();
        public static readonly FunctionInfo StandardizeFunction = new StandardizeFunctionInfo();
        public static readonly FunctionInfo SubstituteFunction = new SubstituteFunctionInfo();
        public static readonly FunctionInfo SubtotalFunction = new SubtotalFunctionInfo();
        public static readonly FunctionInfo SumFunction = new SumFunctionInfo();
        public static readonly FunctionInfo SumIfFunction = new SumIfFunctionInfo();
        public static readonly FunctionInfo SumIfsFunction = new SumIfsFunctionInfo();
        public static readonly FunctionInfo SumProductFunction = new SumProductFunctionInfo();
        public static readonly FunctionInfo SumSqFunction = new SumSqFunctionInfo();
        public static readonly FunctionInfo SumX2MY2Function = new SumX2MY2FunctionInfo();
        public static readonly FunctionInfo SumX2PY2Function = new SumX2PY2FunctionInfo();
        public static readonly FunctionInfo SumXMY2Function = new SumXMY2FunctionInfo();
        public static readonly FunctionInfo SydFunction = new SydFunctionInfo();
        public static readonly FunctionInfo TBillEqFunction = new TBillEqFunctionInfo();
        public static readonly FunctionInfo TBillPriceFunction = new TBillPriceFunctionInfo();
        public static readonly FunctionInfo TBillYieldFunction = new TBillYieldFunctionInfo();
        public static readonly FunctionInfo TDistFunction = new TDistFunctionInfo();
        public static readonly FunctionInfo TFunction = new TFunctionInfo();
        public static readonly FunctionInfo TInvFunction = new TInvFunctionInfo();
        public static readonly FunctionInfo TTestFunction = new TTestFunctionInfo();
        public static readonly FunctionInfo TanFunction = new TanFunctionInfo();
        public static readonly FunctionInfo TanhFunction = new TanhFunctionInfo();
        public static readonly FunctionInfo TextFunction = new TextFunctionInfo();
        public static readonly FunctionInfo TimeFunction = new TimeFunctionInfo();
        public static readonly FunctionInfo TimeValueFunction = new TimeValueFunctionInfo();
        public static readonly FunctionInfo TodayFunction = new TodayFunctionInfo();
        public static readonly FunctionInfo TransposeFunction = new TransposeFunctionInfo();
        public static readonly FunctionInfo TrendFunction = new TrendFunctionInfo();
        public static readonly FunctionInfo TrimFunction = new TrimFunctionInfo();
        public static readonly FunctionInfo TrimMeanFunction = new TrimMeanFunctionInfo();
        public static readonly FunctionInfo TrueFunction = new TrueFunctionInfo();
        public static readonly FunctionInfo TruncFunction = new TruncFunctionInfo();
        public static readonly FunctionInfo TypeFunction = new TypeFunctionInfo();
        public static readonly FunctionInfo UpperFunction = new UpperFunctionInfo();
        public static readonly FunctionInfo VLookupFunction = new VLookupFunctionInfo();
        public static readonly FunctionInfo ValueFunction = new ValueFunctionInfo();
        public static readonly FunctionInfo VarAFunction = new VarAFunctionInfo();
        public static readonly FunctionInfo VarFunction = new VarFunctionInfo();
        public static readonly FunctionInfo VarPAFunction = new VarPAFunctionInfo();
        public static readonly FunctionInfo VarPFunction = new VarPFunctionInfo();
        public static readonly FunctionInfo VdbFunction = new VdbFunctionInfo();
        public static readonly FunctionInfo WeekNumFunction = new WeekNumFunctionInfo();
        public static readonly FunctionInfo WeekdayFunction = new WeekdayFunctionInfo();
        public static readonly FunctionInfo WeibullFunction = new WeibullFunctionInfo();
        public static readonly FunctionInfo WorkdayFunction = new WorkdayFunctionInfo();
        public static readonly FunctionInfo XirrFunction = new XirrFunctionInfo();
        public static readonly FunctionInfo XnpvFunction = new XnpvFunctionInfo();
        public static readonly FunctionInfo YearFracFunction = new YearFracFunctionInfo();
        public static readonly FunctionInfo YearFunction = new YearFunctionInfo();
        public static readonly FunctionInfo YieldDiscFunction = new YieldDiscFunctionInfo();
        public static readonly FunctionInfo YieldFunction = new YieldFunctionInfo();
        public static readonly FunctionInfo YieldMatFunction = new YieldMatFunctionInfo();
        /// <summary>
        /// Every field is typed FunctionInfo, so code reaching a function through these fields sees
        /// only the members below. Subclass statics such as RoundTo and Fit are reached through the
        /// class name instead.
        /// </summary>
        public static readonly FunctionInfo ZTestFunction = new ZTestFunctionInfo();

        /// <summary>
        /// The name formulas call the function by, in capitals.
        /// </summary>
        public abstract string Name { get; }

        /// <summary>
        /// MinArgs and MaxArgs bound the argument count. The Evaluate methods of FACTDOUBLE to
        /// FREQUENCY index args[0], and FLOOR args[1] and FORECAST args[2], with no length check.
        /// So every position read unconditionally must lie below MinArgs, while positions from
        /// MinArgs to MaxArgs-1, like FIND's third, are read only after CalcHelper.IsGiven.
        /// </summary>
        public abstract int MinArgs { get; }

        /// <summary>
        /// When MaxArgs equals MinArgs, as in FACT and FLOOR, every argument is required. FIXED's
        /// range of 1 to 3 leaves the last two optional.
        /// </summary>
        public abstract int MaxArgs { get; }

        /// <summary>
        /// Whether the argument is passed as a CalcReference (when it is a reference) rather than
        /// as its values.
        /// </summary>
        public virtual bool AcceptsReference(int argument)
        {
            // With false the argument arrives as values. FORECAST returns true for positions 1 and
            // 2 and FREQUENCY for both of its arguments, and they read those ranges through
            // CalcHelper.GetPairs and GetSeries.
            return false;
        }

        /// <summary>
        /// Whether an error value in the argument is passed in rather than becoming the result.
        /// </summary>
        public virtual bool AcceptsError(int argument)
        {
            // None of FACTDOUBLE to FREQUENCY overrides this, so their Evaluate never sees an
            // error argument. The errors they return come from their own range checks and from
            // CalcHelper conversions.
            return false;
        }

        /// <summary>
        /// Whether the argument may be left empty, as in PMT(5%,10,1000,,1); it is then passed as
        /// CalcMissingArgument.Value.
        /// </summary>
        public virtual bool AcceptsMissingArgument(int argument)
        {
            // argument is a zero-based position: FIND's override accepts only 2, its third
            // argument, and FIXED's accepts every position after the number. FIND tests the
            // position with CalcHelper.IsGiven before converting it, so a left-out start keeps its
            // default of 1.
            return false;
        }

        /// <summary>
        /// Whether the result may change without any cell changing (NOW, RAND), so the formula is
        /// recalculated on every recalculation.
        /// </summary>
        public virtual bool IsVolatile()
        {
            // FACT, FIND and the other functions near them leave this false, since their Evaluate
            // reads nothing but args.
            return false;
        }

        /// <summary>
        /// Whether the function needs the cell it is evaluated in (ROW() and COLUMN() without an
        /// argument); it is then called through Evaluate(args, context).
        /// </summary>
        public virtual bool IsContextSensitive
        {
            // While this stays false, the two Evaluate overloads behave alike, because the
            // two-argument one falls back to Evaluate(args).
            get
            {
                return false;
            }
        }

        /// <summary>
        /// For a context-sensitive function, whether a call with this many arguments still needs
        /// the cell.
        /// </summary>
        public virtual bool IsContextSensitiveWhenHasArguments(int argumentCount)
        {
            // The default true means a context-sensitive function needs the cell whatever number
            // of arguments it gets. A function that needs the cell only when called without
            // arguments overrides this with a test on argumentCount.
            return true;
        }

        /// <summary>
        /// Whether the argument is read only for where it is (ROW(A1) does not change when A1
        /// does), so its cells' values do not make the formula recalculate.
        /// </summary>
        public virtual bool IgnoresValues(int argument)
        {
            // The default false treats every argument's cell values as inputs to the result.
            return false;
        }

        /// <summary>
        /// Whether the function reads the cell it is evaluated in only for where it is, not for its
        /// value.
        /// </summary>
        public virtual bool IgnoresContextValue(int argumentCount)
        {
            // argumentCount lets the answer differ between calls of the same function with and
            // without arguments. The default false treats the context cell's value as an input.
            return false;
        }

        /// <summary>
        /// Whether hiding or showing rows of the argument's range changes the result (SUBTOTAL
        /// with 101 to 111 leaves hidden rows out); argument -1 stands for the context cell.
        /// </summary>
        public virtual bool IsRowVisibleSensitive(int argument, int argumentCount)
        {
            // The position comes with the call's argument count, so the answer can depend on the
            // call's shape as well as on which argument is asked about. The default false makes
            // hidden rows irrelevant to the result.
            return false;
        }

        /// <summary>
        /// Whether the function can give a reference rather than a value (INDEX, OFFSET), so its
        /// call may stand where a reference is expected, as in A1:INDEX(B1:B9,3).
        /// </summary>
        public virtual bool AcceptsReferenceReturn()
        {
            // The default false treats the result only as a value. A function whose Evaluate can
            // return a reference overrides it.
            return false;
        }

        /// <summary>
        /// The result is returned as an object. The overrides from FACTDOUBLE to FREQUENCY give a
        /// double, a bool, a string or a ValueArray, and they return the failures they detect as
        /// CalcError values rather than throwing them.
        /// </summary>
        public abstract object Evaluate(object[] args);

        /// <summary>
        /// Evaluates with the cell the formula is in, given as a 1 x 1 CalcReference.
        /// </summary>
        public virtual object Evaluate(object[] args, object context)
        {
            // The default drops context and calls Evaluate(args). A subclass that makes
            // IsContextSensitive true has to override this overload to read the cell.
            return Evaluate(args);
        }

        public override string ToString()
        {
            // Name doubles as the display text, so FactDoubleFunction.ToString() gives
            // "FACTDOUBLE".
            return Name;
        }
    }
}
