/*
 * Turns a calculation-engine expression tree into one flat byte sequence of formula tokens, in
 * postfix order: the bytes for a node's operands come first and its own token follows.
 * ToParsedFormula walks the tree recursively. Each call collects its sub-results as separate byte
 * arrays in a local list and joins them at the end. ParseFormulaElement builds the token for a
 * single node. An array constant also writes its element values, row by row, into the instance's
 * extraParsedData list, which is kept apart from the returned bytes. BuildBiffStrComponents
 * supplies the length, encoding flag and bytes for string elements. If any sub-step fails, the
 * whole call returns null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Data;

using FarPoint.CalcEngine;

namespace FarPoint.Web.Spread
{
    internal partial class ExcelFormula
    {
        // Methods

        #region Parse Expression

        internal byte[] ToParsedFormula(Expression expr, ArrayList externNames, ArrayList externSheetSources, TokenClass tokenClass)
        {
            // Each recursion level has its own list of pieces, so a null from any child passes
            // straight up through every caller. The tokenClass argument goes down to children and
            // to ParseFormulaElement, and several branches replace it before doing so. An
            // expression of a type none of the branches below handles adds no pieces, so the
            // method returns an empty array, not null.
            byte[] array = null;
            // This local list of pieces for this node, kept in output order, hides the instance
            // field of the same name. Only the array-constant branch reaches the field, through
            // this.
            ArrayList extraParsedData = new ArrayList();
            int length = 0;
            // ParseFormulaElement's function overload sets this through ref. When it is true, the
            // piece before the function token is adjusted after the branches.
            bool lastArgFunctionExpr = false;
            if (expr is ConstantExpression)
            {
                if (expr is ArrayExpression)
                {
                    ArrayExpression expression2 = (ArrayExpression)expr;
                    int rowCount = expression2.ArrayValue.RowCount;
                    int columnCount = expression2.ArrayValue.ColumnCount;
                    byte[] buffer2 = null;
                    // The array token itself goes into this call's token stream. The three bytes
                    // after its first byte, and then every element value, go to the instance field
                    // list instead.
                    array = this.ParseFormulaElement(expression2, null, externNames, externSheetSources, tokenClass);
                    if (array == null)
                    {
                        extraParsedData.Clear();
                        return null;
                    }
                    buffer2 = new byte[3];
                    Array.Copy(array, 1, buffer2, 0, 3);
                    this.AddParsedElement(extraParsedData, ref array);
                    this.AddParsedElement(this.extraParsedData, ref buffer2);
                    // Elements are written row by row with columns inner, so a 2x2 array emits
                    // (0,0), (0,1), (1,0), (1,1) in that order.
                    for (int i = 0; i < expression2.ArrayValue.RowCount; i++)
                    {
                        for (int j = 0; j < expression2.ArrayValue.ColumnCount; j++)
                        {
                            object obj2 = expression2.ArrayValue.GetValue(i, j);
                            MemoryStream output = null;
                            BinaryWriter writer = null;
                            if (obj2 is double)
                            {
                                // A number element is 9 bytes: type byte 1, then the 8-byte
                                // double, which BinaryWriter writes little-endian.
                                double num6 = (double)obj2;
                                array = new byte[0x9];
                                output = new MemoryStream(array);
                                writer = new BinaryWriter(output);
                                writer.Write((byte)1);
                                writer.Write(num6);
                            }
                            else if (obj2 is string)
                            {
                                // A string element is the type byte 2, a 2-byte character count, a
                                // 1-byte encoding flag, then the encoded bytes. That makes "abc" 1
                                // + 2 + 1 + 3 = 7 bytes.
                                short strLength = 0;
                                byte grbit = 0;
                                // The buffer starts empty because BuildBiffStrComponents leaves it
                                // as passed for a null or empty string, and that gives a 4-byte
                                // element.
                                byte[] biffStrBuffer = new byte[0];
                                this.BuildBiffStrComponents((string)obj2, StringConvert.None, ref strLength, ref grbit, ref biffStrBuffer);
                                // The buffer is sized exactly. The MemoryStream wraps this fixed
                                // array and cannot grow, so a longer write would throw.
                                array = new byte[4 + biffStrBuffer.Length];
                                output = new MemoryStream(array);
                                writer = new BinaryWriter(output);
                                writer.Write((byte)2);
                                writer.Write(strLength);
                                writer.Write(grbit);
                                writer.Write(biffStrBuffer);
                            }
                            else
                            {
                                // A boolean (4), error (16) or empty (0) element also takes 9
                                // bytes: the type marker, the value or error code byte, and 7
                                // unused bytes.
                                array = new byte[0x9];
                                output = new MemoryStream(array);
                                writer = new BinaryWriter(output);
                                // Any value that is neither bool nor CalcError skips both writes
                                // and stays nine zero bytes.
                                if (obj2 is bool)
                                {
                                    writer.Write((byte)4);
                                    writer.Write((byte)((bool)obj2 ? 1 : 0));
                                }
                                else if (obj2 is CalcError)
                                {
                                    // SetError writes the error token, whose second byte is the code.
                                    ArrayList errorToken = new ArrayList();
                                    this.SetError(errorToken, (CalcError)obj2);
                                    writer.Write((byte)0x10);
                                    writer.Write(((byte[])errorToken[0])[1]);
                                }
                            }
                            // Closing flushes the writer. The bytes are already in array because
                            // the stream writes straight into that buffer.
                            writer.Close();
                            this.AddParsedElement(this.extraParsedData, ref array);
                        }
                    }
                }
                else
                {
                    // A non-array constant becomes a single token from ParseFormulaElement, with
                    // the caller's class.
                    array = this.ParseFormulaElement(expr, null, externNames, externSheetSources, tokenClass);
                    if (array == null)
                    {
                        extraParsedData.Clear();
                        return null;
                    }
                    this.AddParsedElement(extraParsedData, ref array);
                }
            }
            else if (expr is ReferenceExpression)
            {
                // A reference becomes a single token built with the class the caller passed down.
                array = this.ParseFormulaElement((ReferenceExpression)expr, null, externNames, externSheetSources, tokenClass);
                if (array == null)
                {
                    extraParsedData.Clear();
                    return null;
                }
                this.AddParsedElement(extraParsedData, ref array);
            }
            else if (expr is ExternalReferenceExpression)
            {
                // An external reference is handled the same way: one token, the caller's class,
                // and null aborts the whole formula.
                array = this.ParseFormulaElement((ExternalReferenceExpression)expr, null, externNames, externSheetSources, tokenClass);
                if (array == null)
                {
                    extraParsedData.Clear();
                    return null;
                }
                this.AddParsedElement(extraParsedData, ref array);
            }
            else if (expr is ParenthesesExpression)
            {
                ParenthesesExpression expression = (ParenthesesExpression)expr;
                // The enclosed expression is always parsed as Value class, whatever class the
                // caller asked for. The parenthesis token is then placed after it.
                array = this.ToParsedFormula(expression.Arg, externNames, externSheetSources, TokenClass.Value);
                if (array == null)
                {
                    extraParsedData.Clear();
                    return null;
                }
                this.AddParsedElement(extraParsedData, ref array);
                array = this.ParseFormulaElement(expression, null, externNames, externSheetSources, tokenClass);
                if (array == null)
                {
                    extraParsedData.Clear();
                    return null;
                }
                this.AddParsedElement(extraParsedData, ref array);
            }
            else if (expr is UnaryOperatorExpression)
            {
                UnaryOperatorExpression expression3 = (UnaryOperatorExpression)expr;
                // The operand keeps the caller's class, and the operator token follows its bytes.
                array = this.ToParsedFormula(expression3.Arg, externNames, externSheetSources, tokenClass);
                if (array == null)
                {
                    extraParsedData.Clear();
                    return null;
                }
                this.AddParsedElement(extraParsedData, ref array);
                array = this.ParseFormulaElement(expression3, null, externNames, externSheetSources, tokenClass);
                if (array == null)
                {
                    extraParsedData.Clear();
                    return null;
                }
                this.AddParsedElement(extraParsedData, ref array);
            }
            else if (expr is BinaryOperatorExpression)
            {
                // Both operands and the operator token are forced to Value class. For A1+B1 the
                // output is A1's bytes, then B1's bytes, then the operator token.
                tokenClass = TokenClass.Value;
                BinaryOperatorExpression expression4 = (BinaryOperatorExpression)expr;
                array = this.ToParsedFormula(expression4.Arg0, externNames, externSheetSources, tokenClass);
                if (array == null)
                {
                    extraParsedData.Clear();
                    return null;
                }
                this.AddParsedElement(extraParsedData, ref array);
                array = this.ToParsedFormula(expression4.Arg1, externNames, externSheetSources, tokenClass);
                if (array == null)
                {
                    extraParsedData.Clear();
                    return null;
                }
                this.AddParsedElement(extraParsedData, ref array);
                array = this.ParseFormulaElement(expression4, null, externNames, externSheetSources, tokenClass);
                if (array == null)
                {
                    extraParsedData.Clear();
                    return null;
                }
                this.AddParsedElement(extraParsedData, ref array);
            }
            else if (expr is FunctionExpression)
            {
                FunctionExpression expression5 = (FunctionExpression)expr;
                // For these three functions only the last argument gets special handling. Every
                // other argument is parsed with the caller's class.
                if ((expression5.Function is NormDistFunctionInfo) || (expression5.Function is ExponDistFunctionInfo) || (expression5.Function is BinomDistFunctionInfo))
                {
                    // Index of the last argument. With three arguments it is 2, and the loop
                    // checks it on its final pass.
                    int index = expression5.ArgCount - 1;
                    for (int n = 0; n < expression5.ArgCount; n++)
                    {
                        // A last argument that is already a BooleanExpression falls to the
                        // ordinary path below.
                        if ((n == index) && !(expression5.GetArg(index) is BooleanExpression))
                        {
                            Expression arg = expression5.GetArg(index);
                            if ((arg is DoubleExpression))
                            {
                                DoubleExpression expression10 = (DoubleExpression)arg;
                                // A numeric last argument of exactly 0 or 1 is rewritten as FALSE
                                // or TRUE, so a last argument of 1 is emitted as a boolean. Any
                                // other number is emitted as that number.
                                if (expression10.DoubleValue == 0.0)
                                {
                                    arg = new BooleanExpression(false);
                                }
                                else if (expression10.DoubleValue == 1.0)
                                {
                                    arg = new BooleanExpression(true);
                                }
                                array = this.ToParsedFormula(arg, externNames, externSheetSources, tokenClass);
                                if (array == null)
                                {
                                    extraParsedData.Clear();
                                    return null;
                                }
                            }
                        }
                        else
                        {
                            array = this.ToParsedFormula(expression5.GetArg(n), externNames, externSheetSources, tokenClass);
                            if (array == null)
                            {
                                extraParsedData.Clear();
                                return null;
                            }
                        }
                        // Each argument's bytes are added in argument order, so the function token
                        // below comes after all of them.
                        this.AddParsedElement(extraParsedData, ref array);
                    }
                    lastArgFunctionExpr = false;
                    // The flag is reset before the call, so only this ParseFormulaElement call can
                    // turn it on for the check after the branches.
                    array = this.ParseFormulaElement(expression5, null, externNames, externSheetSources, tokenClass, ref lastArgFunctionExpr);
                    if (array == null)
                    {
                        extraParsedData.Clear();
                        return null;
                    }
                    this.AddParsedElement(extraParsedData, ref array);
                }
                else if ((expression5.Function is ChooseFunctionInfo) || (expression5.Function is IfFunctionInfo) || (expression5.Function is AccrIntFunctionInfo) || (expression5.Function is AccrIntMFunctionInfo) || (expression5.Function is BesselIFunctionInfo) || (expression5.Function is BesselJFunctionInfo) || (expression5.Function is BesselYFunctionInfo) || (expression5.Function is BesselKFunctionInfo) || (expression5.Function is DeltaFunctionInfo) || (expression5.Function is DiscFunctionInfo) || (expression5.Function is EDateFunctionInfo) || (expression5.Function is EffectFunctionInfo) || (expression5.Function is EoMonthFunctionInfo) || (expression5.Function is ErfFunctionInfo) || (expression5.Function is ErfcFunctionInfo) || (expression5.Function is FactDoubleFunctionInfo) || (expression5.Function is FvScheduleFunctionInfo) || (expression5.Function is GcdFunctionInfo) || (expression5.Function is GeStepFunctionInfo) || (expression5.Function is IntRateFunctionInfo) || (expression5.Function is IsEvenFunctionInfo) || (expression5.Function is IsOddFunctionInfo) || (expression5.Function is LcmFunctionInfo) || (expression5.Function is MRoundFunctionInfo) || (expression5.Function is MultinomialFunctionInfo) || (expression5.Function is NominalFunctionInfo) || (expression5.Function is PriceDiscFunctionInfo) || (expression5.Function is PriceMatFunctionInfo) || (expression5.Function is QuotientFunctionInfo) || (expression5.Function is RandBetweenFunctionInfo) || (expression5.Function is ReceivedFunctionInfo) || (expression5.Function is SeriesSumFunctionInfo) || (expression5.Function is SqrtPiFunctionInfo) || (expression5.Function is TBillEqFunctionInfo) || (expression5.Function is TBillPriceFunctionInfo) || (expression5.Function is TBillYieldFunctionInfo) || (expression5.Function is WeekNumFunctionInfo) || (expression5.Function is AmordegrcFunctionInfo) || (expression5.Function is AmorlincFunctionInfo) || (expression5.Function is Bin2DecFunctionInfo) || (expression5.Function is Bin2HexFunctionInfo) || (expression5.Function is Bin2OctFunctionInfo) || (expression5.Function is ComplexFunctionInfo) || (expression5.Function is ConvertFunctionInfo) || (expression5.Function is CoupDayBSFunctionInfo) || (expression5.Function is CoupDaysFunctionInfo) || (expression5.Function is CoupDaysNCFunctionInfo) || (expression5.Function is CoupNCDFunctionInfo) || (expression5.Function is CoupNumFunctionInfo) || (expression5.Function is CoupPcdFunctionInfo) || (expression5.Function is CumIpmtFunctionInfo) || (expression5.Function is CumPrincFunctionInfo) || (expression5.Function is Dec2BinFunctionInfo) || (expression5.Function is Dec2HexFunctionInfo) || (expression5.Function is Dec2OctFunctionInfo) || (expression5.Function is DollarDeFunctionInfo) || (expression5.Function is DollarFrFunctionInfo) || (expression5.Function is DurationFunctionInfo) || (expression5.Function is EuroFunctionInfo) || (expression5.Function is EuroConvertFunctionInfo) || (expression5.Function is Hex2BinFunctionInfo) || (expression5.Function is Hex2DecFunctionInfo) || (expression5.Function is Hex2OctFunctionInfo) || (expression5.Function is ImAbsFunctionInfo) || (expression5.Function is ImaginaryFunctionInfo) || (expression5.Function is ImArgumentFunctionInfo) || (expression5.Function is ImConjugateFunctionInfo) || (expression5.Function is ImCosFunctionInfo) || (expression5.Function is ImDivFunctionInfo) || (expression5.Function is ImExpFunctionInfo) || (expression5.Function is ImLnFunctionInfo) || (expression5.Function is ImLog10FunctionInfo) || (expression5.Function is ImLog2FunctionInfo) || (expression5.Function is ImPowerFunctionInfo) || (expression5.Function is ImProductFunctionInfo) || (expression5.Function is ImRealFunctionInfo) || (expression5.Function is ImSinFunctionInfo) || (expression5.Function is ImSqrtFunctionInfo) || (expression5.Function is ImSubFunctionInfo) || (expression5.Function is ImSumFunctionInfo) || (expression5.Function is IspmtFunctionInfo) || (expression5.Function is NetWorkdaysFunctionInfo) || (expression5.Function is Oct2BinFunctionInfo) || (expression5.Function is Oct2DecFunctionInfo) || (expression5.Function is Oct2HexFunctionInfo) || (expression5.Function is OddFPriceFunctionInfo) || (expression5.Function is OddFYieldFunctionInfo) || (expression5.Function is OddLPriceFunctionInfo) || (expression5.Function is OddLYieldFunctionInfo) || (expression5.Function is PriceFunctionInfo) || (expression5.Function is RomanFunctionInfo) || (expression5.Function is TFunctionInfo) || (expression5.Function is TransposeFunctionInfo) || (expression5.Function is WorkdayFunctionInfo) || (expression5.Function is XirrFunctionInfo) || (expression5.Function is XnpvFunctionInfo) || (expression5.Function is YearFracFunctionInfo) || (expression5.Function is YieldDiscFunctionInfo) || (expression5.Function is YieldFunctionInfo) || (expression5.Function is YieldMatFunctionInfo) || (expression5.Function == null))
                {
                    // Arguments go into a separate list here, because ParseFormulaElement receives
                    // that list. They are copied into this node's output only after the function
                    // token has been built.
                    ArrayList fnParams = new ArrayList();
                    // This saves the caller's class so it can be put back once the arguments and
                    // function token are done.
                    TokenClass class3 = tokenClass;
                    // These four functions have their arguments parsed as Reference class. This
                    // replaces the caller's class for every argument.
                    if ((expression5.Function is NetWorkdaysFunctionInfo) || (expression5.Function is SeriesSumFunctionInfo) || (expression5.Function is WorkdayFunctionInfo) || (expression5.Function is XirrFunctionInfo))
                    {
                        tokenClass = TokenClass.Reference;
                    }
                    // IF arguments are always parsed as Value class.
                    if (expression5.Function is IfFunctionInfo)
                    {
                        tokenClass = TokenClass.Value;
                    }
                    for (int i = 0; i < expression5.ArgCount; i++)
                    {
                        // Every argument uses the class chosen above. One failing argument makes
                        // the whole expression return null.
                        array = this.ToParsedFormula(expression5.GetArg(i), externNames, externSheetSources, tokenClass);
                        if (array == null)
                        {
                            extraParsedData.Clear();
                            return null;
                        }
                        this.AddParsedElement(fnParams, ref array);
                    }
                    array = this.ParseFormulaElement(expression5, fnParams, externNames, externSheetSources, tokenClass);
                    if (array == null)
                    {
                        extraParsedData.Clear();
                        return null;
                    }
                    // For IF, for CHOOSE, or when the built token starts with 0x39, fnParams are
                    // not copied into the output here. Otherwise each argument's bytes are added
                    // before the function token.
                    if (!(expression5.Function is IfFunctionInfo) && !(expression5.Function is ChooseFunctionInfo) && (array[0] != 0x39))
                    {
                        for (int j = 0; j < fnParams.Count; j++)
                        {
                            byte[] buffer2 = (byte[])fnParams[j];
                            // Only byte 0 of each argument piece is checked. A leading 0x24
                            // becomes 0x64, 0x25 becomes 0x65, 0x3a becomes 0x7a, 0x3b becomes
                            // 0x7b and 0x20 becomes 0x60. The rest of the piece is unchanged.
                            if ((buffer2[0] == 0x25) || (buffer2[0] == 0x3b) || (buffer2[0] == 0x24) || (buffer2[0] == 0x3a) || (buffer2[0] == 0x20))
                            {
                                buffer2[0] = (byte)(buffer2[0] + 0x40);
                            }
                            extraParsedData.Add(buffer2);
                        }
                    }
                    this.AddParsedElement(extraParsedData, ref array);
                    // Puts back the class the caller passed in.
                    tokenClass = class3;
                }
                else
                {
                    // This saves the caller's class so it can be put back after this function's
                    // token is built.
                    TokenClass clsOrig = tokenClass;
                    // Three lists set the default class for all arguments: this list gives
                    // Reference, the next gives Array, and the IS tests give Value. A function in
                    // more than one list, such as SUMSQ or SERIESSUM, takes the first match,
                    // Reference. A function in none keeps the caller's class.
                    if ((expression5.Function is ColumnFunctionInfo) || (expression5.Function is RowFunctionInfo) || (expression5.Function is DCountFunctionInfo) || (expression5.Function is DCountAFunctionInfo) || (expression5.Function is DGetFunctionInfo) || (expression5.Function is DMaxFunctionInfo) || (expression5.Function is DMinFunctionInfo) || (expression5.Function is DAverageFunctionInfo) || (expression5.Function is DProductFunctionInfo) || (expression5.Function is DStDevFunctionInfo) || (expression5.Function is DStDevPFunctionInfo) || (expression5.Function is DSumFunctionInfo) || (expression5.Function is DVarFunctionInfo) || (expression5.Function is DVarPFunctionInfo) || (expression5.Function is OffsetFunctionInfo) || (expression5.Function is AverageAFunctionInfo) || (expression5.Function is CountFunctionInfo) || (expression5.Function is CountAFunctionInfo) || (expression5.Function is CountIfFunctionInfo) || (expression5.Function is SumIfFunctionInfo) || (expression5.Function is FrequencyFunctionInfo) || (expression5.Function is TrendFunctionInfo) || (expression5.Function is StDevAFunctionInfo) || (expression5.Function is StDevPAFunctionInfo) || (expression5.Function is SubtotalFunctionInfo) || (expression5.Function is NetWorkdaysFunctionInfo) || (expression5.Function is MaxAFunctionInfo) || (expression5.Function is MinAFunctionInfo) || (expression5.Function is VarAFunctionInfo) || (expression5.Function is VarPAFunctionInfo) || (expression5.Function is WorkdayFunctionInfo) || (expression5.Function is XirrFunctionInfo) || (expression5.Function is AverageFunctionInfo) || (expression5.Function is CountBlankFunctionInfo) || (expression5.Function is ForecastFunctionInfo) || (expression5.Function is IndexFunctionInfo) || (expression5.Function is KurtFunctionInfo) || (expression5.Function is StDevFunctionInfo) || (expression5.Function is StDevPFunctionInfo) || (expression5.Function is SeriesSumFunctionInfo) || (expression5.Function is SumSqFunctionInfo) || (expression5.Function is SumFunctionInfo) || (expression5.Function is MaxFunctionInfo) || (expression5.Function is MedianFunctionInfo) || (expression5.Function is MinFunctionInfo) || (expression5.Function is ModeFunctionInfo) || (expression5.Function is ProductFunctionInfo) || (expression5.Function is RankFunctionInfo) || (expression5.Function is RowsFunctionInfo) || (expression5.Function is VarPFunctionInfo))
                    {
                        tokenClass = TokenClass.Reference;
                    }
                    else if ((expression5.Function is LinEstFunctionInfo) || (expression5.Function is LogEstFunctionInfo) || (expression5.Function is MDetermFunctionInfo) || (expression5.Function is MInverseFunctionInfo) || (expression5.Function is MDurationFunctionInfo) || (expression5.Function is MMultFunctionInfo) || (expression5.Function is SeriesSumFunctionInfo) || (expression5.Function is SlopeFunctionInfo) || (expression5.Function is SumProductFunctionInfo) || (expression5.Function is SumX2MY2FunctionInfo) || (expression5.Function is SumX2PY2FunctionInfo) || (expression5.Function is SumXMY2FunctionInfo) || (expression5.Function is SumSqFunctionInfo))
                    {
                        tokenClass = TokenClass.Array;
                    }
                    else if ((expression5.Function is IsNumberFunctionInfo) || (expression5.Function is IsBlankFunctionInfo) || (expression5.Function is IsErrFunctionInfo) || (expression5.Function is IsErrorFunctionInfo) || (expression5.Function is IsEvenFunctionInfo) || (expression5.Function is IsLogicalFunctionInfo) || (expression5.Function is IsNAFunctionInfo) || (expression5.Function is IsNonTextFunctionInfo) || (expression5.Function is IsOddFunctionInfo))
                    {
                        tokenClass = TokenClass.Value;
                    }
                    // Arguments are parsed one by one. Each can take its own class from the
                    // per-parameter table before it is parsed.
                    for (int i = 0; i < expression5.ArgCount; i++)
                    {
                        // When the function name is in fnParamRefClassDefs, that table replaces
                        // the default for each argument. Arguments past its end reuse its last
                        // entry, so with two entries the third and fourth arguments both use entry
                        // 1.
                        if (this.fnParamRefClassDefs.ContainsKey(expression5.FunctionName))
                        {
                            TokenClass[] classArray = (TokenClass[])this.fnParamRefClassDefs[expression5.FunctionName];
                            if (i < classArray.Length)
                            {
                                tokenClass = classArray[i];
                            }
                            else
                            {
                                tokenClass = classArray[classArray.Length - 1];
                            }
                        }
                        array = this.ToParsedFormula(expression5.GetArg(i), externNames, externSheetSources, tokenClass);
                        if (array == null)
                        {
                            extraParsedData.Clear();
                            return null;
                        }
                        this.AddParsedElement(extraParsedData, ref array);
                    }
                    // At this point the list holds only this call's argument pieces. FORECAST
                    // therefore has each argument's leading byte checked and raised by 0x40 when
                    // it is one of these five values.
                    if (expression5.Function is ForecastFunctionInfo)
                    {
                        for (int j = 0; j < extraParsedData.Count; j++)
                        {
                            byte[] buffer3 = (byte[])extraParsedData[j];
                            if ((buffer3[0] == 0x25) || (buffer3[0] == 0x3b) || (buffer3[0] == 0x24) || (buffer3[0] == 0x3a) || (buffer3[0] == 0x20))
                            {
                                buffer3[0] = (byte)(buffer3[0] + 0x40);
                            }
                        }
                    }
                    // For LOOKUP, HLOOKUP and VLOOKUP, each argument piece after the first has its
                    // leading byte lowered by 0x20 when it is 0x45, 0x5b or 0x43. So 0x45 becomes
                    // 0x25, 0x5b becomes 0x3b and 0x43 becomes 0x23.
                    if (((expression5.Function is LookupFunctionInfo) || (expression5.Function is HLookupFunctionInfo)) || (expression5.Function is VLookupFunctionInfo))
                    {
                        for (int j = 0; j < extraParsedData.Count; j++)
                        {
                            byte[] buffer4 = (byte[])extraParsedData[j];
                            // The piece at index 0, the first argument, is never changed.
                            if (j > 0)
                            {
                                if (((buffer4[0] == 0x45) || (buffer4[0] == 0x5b)) || (buffer4[0] == 0x43))
                                {
                                    buffer4[0] = (byte)(buffer4[0] - 0x20);
                                }
                            }
                        }
                    }
                    // Here the list of argument pieces itself is passed as fnParams. The returned
                    // function token is added after them.
                    array = this.ParseFormulaElement(expression5, extraParsedData, externNames, externSheetSources, tokenClass, ref lastArgFunctionExpr);
                    if (array == null)
                    {
                        extraParsedData.Clear();
                        return null;
                    }
                    this.AddParsedElement(extraParsedData, ref array);
                    // Puts back the caller's class after the function token has been added.
                    tokenClass = clsOrig;
                }
            }
            else if (expr is NameExpression)
            {
                NameExpression expression9 = (NameExpression)expr;
                // A name becomes a single token built with the caller's class.
                array = this.ParseFormulaElement(expression9, null, externNames, externSheetSources, tokenClass);
                if (array == null)
                {
                    extraParsedData.Clear();
                    return null;
                }
                this.AddParsedElement(extraParsedData, ref array);
            }
            else if (expr is MultiRangeExpression)
            {
                // A range between two ends ($A$1:A5): both ends as references, then the range token.
                MultiRangeExpression multiRange = (MultiRangeExpression)expr;
                // Both ends are always parsed as Reference class, whatever class the caller asked
                // for.
                byte[] first = this.ToParsedFormula(multiRange.FirstReference, externNames, externSheetSources, TokenClass.Reference);
                byte[] last = this.ToParsedFormula(multiRange.LastReference, externNames, externSheetSources, TokenClass.Reference);
                // Unlike the other branches, this one returns null without clearing its list, and
                // it adds the pieces directly instead of through AddParsedElement.
                if (first == null || last == null)
                {
                    return null;
                }
                extraParsedData.Add(first);
                extraParsedData.Add(last);
                // The range token is a single byte and comes after both ends, in postfix order.
                extraParsedData.Add(new byte[] { (byte)FarPoint.Excel.Ptg.Range });
            }
            // The piece at Count - 2 is the one added just before the function token. When
            // ParseFormulaElement set the flag and that piece starts with 0x44, its leading byte
            // is rewritten to 0x24.
            if (lastArgFunctionExpr && (((byte[])extraParsedData[extraParsedData.Count - 2])[0] == 0x44))
            {
                ((byte[])extraParsedData[extraParsedData.Count - 2])[0] = (byte)0x24;
            }
            // The pieces are joined in two passes: first the total size is summed, then each piece
            // is copied at its running offset. Pieces of 3, 5 and 1 bytes give a 9-byte array with
            // offsets 0, 3 and 8.
            int count = extraParsedData.Count;
            for (int i = 0; i < count; i++)
            {
                length += ((byte[])extraParsedData[i]).Length;
            }
            array = new byte[length];
            int offset = 0;
            for (int i = 0; i < count; i++)
            {
                ((byte[])extraParsedData[i]).CopyTo(array, offset);
                offset += ((byte[])extraParsedData[i]).Length;
            }
            return array;
        }

        /// <summary>
        /// Works out the character count, the encoding flag (1 for UTF-16, 0 for single-byte) and
        /// the encoded bytes for a string. Unicode and Ascii force the encoding, and any other mode
        /// picks UTF-16 only when a character above 0x7F is present.
        /// </summary>
        internal bool BuildBiffStrComponents(string stringIn, StringConvert stringConvert, ref short length, ref byte grbit, ref byte[] biffStrBuffer)
        {
            bool flag = false;
            // A null string gets length 0 and is later treated like an empty string.
            if (stringIn != null)
            {
                // The length is a character count, not a byte count. "é" has length 1 but encodes
                // to 2 bytes.
                length = (short)stringIn.Length;
            }
            else
            {
                length = 0;
            }
            if (stringConvert == StringConvert.Unicode)
            {
                flag = true;
            }
            else if (stringConvert == StringConvert.Ascii)
            {
                flag = false;
            }
            else
            {
                // The scan stops at the first character above 0x7F. That one character is enough
                // to switch the whole string to UTF-16.
                for (int i = 0; i < length; i++)
                {
                    char ch = stringIn[i];
                    if ((ch < '\0') || (ch > '\x007f'))
                    {
                        flag = true;
                        break;
                    }
                }
            }
            // The flag byte that string elements write after the length: 1 means two bytes per
            // character follow, 0 means one.
            grbit = (byte)(flag ? 1 : 0);
            // For a null or empty string the buffer is left exactly as the caller passed it.
            if ((stringIn != null) && (length > 0))
            {
                if (flag)
                {
                    // Encoding.Unicode is UTF-16 little-endian, so "é" becomes 2 bytes and "ab"
                    // becomes 4.
                    biffStrBuffer = Encoding.Unicode.GetBytes(stringIn);
                }
                else
                {
                    // Encoding.ASCII gives one byte per character. When Ascii is forced,
                    // characters outside ASCII come out as '?'.
                    biffStrBuffer = Encoding.ASCII.GetBytes(stringIn);
                }
            }
            // The method returns true on every path.
            return true;
        }

        /// <summary>
        /// Convenience overload for callers that do not need the last-argument flag. It runs the
        /// full overload with a local flag and discards the value that comes back.
        /// </summary>
        internal byte[] ParseFormulaElement(object exprItem, ArrayList fnParams, ArrayList externNames, ArrayList externSheetSources, TokenClass tokenClass)
        {
            bool lastArgFunctionExpr = false;
            return this.ParseFormulaElement(exprItem, fnParams, externNames, externSheetSources, tokenClass, ref lastArgFunctionExpr);
        }
        #endregion

    }


}
