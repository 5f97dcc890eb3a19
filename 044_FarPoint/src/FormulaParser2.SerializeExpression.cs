/*
 * Turns a parsed formula expression tree into one byte array of tokens. It recurses so that each
 * operand's bytes come before the token of the operator or function that uses them. Each branch
 * builds byte chunks and passes them to a local list through FlushBytes, and the end of the method
 * joins those chunks in order into the result. Side data, such as array constant elements and
 * expanded range bounds, goes to the shared pendingBytes list instead of the result. The ArgKind
 * passed down is retargeted for each operator, function and argument, and parser fields such as
 * _isFirstSheet, hasExternalRange, baseRow and the base column fields steer nested calls. A null
 * from any nested serializing or compiling call makes the whole call return null.
 */
using System;

using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;

using FarPoint.CalcEngine;
using FarPoint.Win.Spread.Design;
using FarPoint.Win.Spread.Model;

internal partial class FormulaParser2
{
    /// <summary>
    /// Convert a formula expression to a byte array in excel format 
    /// </summary>
    /// <param name="e">The expression.</param>
    /// <param name="refStyles">The reference styles.</param>
    /// <param name="externSheets">The extern sheets.</param>
    /// <param name="context">The context.</param>
    /// <param name="isArrayFormula">if set to <c>true</c> [is array formula].</param>
    /// <param name="referenceType">Type of the reference.</param>
    /// <param name="isNamedFormula">if set to <c>true</c> [is named formula].</param>
    /// <param name="isSharedFormula">if set to <c>true</c> [is shared formula].</param>
    /// <param name="isMemberFunction">if set to <c>true</c> [is member function].</param>
    /// <returns></returns>
    internal byte[] SerializeExpression(Expression e, ArrayList refStyles, ArrayList externSheets, ArgKind referenceType, bool isArrayFormula, ReferenceMode context, bool isNamedFormula, bool isSharedFormula, bool isMemberFunction)
    {
        // Scratch buffer that every branch reuses for the chunk it produced last; after the
        // branches it is replaced by the joined result.
        byte[] array = null;
        //new list to convert
        System.Collections.ArrayList listConvert = new System.Collections.ArrayList();
        // Running total of chunk lengths, summed only at the end to size the result array.
        int num3 = 0;
        // Set by reference through SerializeWithFlag in the function branches; when it is true,
        // the chunk before the last one is rewritten near the end. For every other expression kind
        // it stays false.
        bool flag2 = false;
        // Constants come in two forms. Array constants emit one token into the stream and write
        // their element values to pendingBytes; any other constant produces a single token.
        if (e is ConstantExpression)
        {
            if (e is ArrayExpression)
            {
                ArrayExpression arrayExpression = (ArrayExpression)e;
                int rowCount = arrayExpression.ArrayValue.RowCount;
                int columnCount = arrayExpression.ArrayValue.ColumnCount;
                byte[] value = null;
                // SerializeWithOptions produces the token that stands for the whole array in the
                // main stream, taking the shared-formula flag into account.
                array = this.SerializeWithOptions(arrayExpression, null, refStyles, externSheets, referenceType, context, isSharedFormula);
                // This early exit recurs after every nested call below: the local list is cleared
                // and the call returns null, so a partial token stream is never returned.
                if (array == null)
                {
                    listConvert.Clear();
                    return null;
                }
                // Bytes 1 to 3 of the array token are copied into their own chunk and written to
                // pendingBytes ahead of the element records. This needs a header token at least
                // four bytes long.
                value = new byte[3];
                Array.Copy(array, 1, value, 0, 3);
                //add to exp#0 
                this.FlushBytes(listConvert, ref array);
                //add to array constant list
                this.FlushBytes(this.pendingBytes, ref value);
                // Elements are written row by row. For a 2 by 3 array the order is (0,0), (0,1),
                // (0,2), (1,0), (1,1), (1,2), and each element becomes its own chunk in
                // pendingBytes.
                for (int i = 0; i < arrayExpression.ArrayValue.RowCount; i++)
                {
                    for (int j = 0; j < arrayExpression.ArrayValue.ColumnCount; j++)
                    {
                        object value2 = arrayExpression.ArrayValue.GetValue(i, j);
                        // A number becomes a 9-byte record: tag byte 1, then the eight bytes
                        // BitConverter gives for the double, in the machine's byte order.
                        if (value2 is double)
                        {
                            double value3 = (double)value2;
                            array = new byte[9];
                            array[0] = 1;
                            Array.Copy(BitConverter.GetBytes(value3), 0, array, 1, 8);
                        }
                        else if (value2 is string)
                        {
                            // A string becomes tag byte 2, then the 16-bit value from EncodeString
                            // stored low byte first, then the flag byte EncodeString returned,
                            // then the encoded bytes. For example, a value of 300 is written as
                            // bytes 44 and 1.
                            string value4 = (string)value2;
                            short value5 = 0;
                            byte value6 = 0;
                            byte[] value7 = null;
                            this.EncodeString(value4, EncodingMode.Constant, ref value5, ref value6, ref value7);
                            if (value7 != null)
                            {
                                int num4 = value7.Length;
                                // The record size is four header bytes plus the encoded length.
                                // With six encoded bytes the record is 10 bytes long and the
                                // payload starts at offset 4.
                                array = new byte[4 + num4];
                                array[0] = 2;
                                array[1] = (byte)value5;
                                array[2] = (byte)(value5 >> 8);
                                array[3] = value6;
                                Array.Copy(value7, 0, array, 4, num4);
                            }
                        }
                        // Element records go to pendingBytes, not to listConvert, so element data
                        // never becomes part of the array this method returns.
                        this.FlushBytes(this.pendingBytes, ref array);
                    }
                }
            }
            else
            {
                // Any other constant is a single token from Serialize, called with no argument
                // list.
                array = this.Serialize(e, null, refStyles, externSheets, referenceType, context);
                if (array == null)
                {
                    listConvert.Clear();
                    return null;
                }
                FlushBytes(listConvert, ref array);
            }
        }
        else if (e is ReferenceExpression)
        {
            // A reference is one token; Serialize picks its form from the requested referenceType.
            array = this.Serialize(e, null, refStyles, externSheets, referenceType, context);
            if (array == null)
            {
                listConvert.Clear();
                return null;
            }
            FlushBytes(listConvert, ref array);
        }
        else if (e is ExternalReferenceExpression)
        {
            // An external single-cell reference is forced to Reference when both base column
            // fields equal -1. referenceType is a parameter, so the change only affects this call.
            if (e is ExternalCellExpression && this.baseColumn == -1 && this._baseColumn == -1)
            {
                referenceType = ArgKind.Reference;
            }
            array = this.Serialize(e, null, refStyles, externSheets, referenceType, context);
            if (array == null)
            {
                listConvert.Clear();
                return null;
            }
            FlushBytes(listConvert, ref array);
        }
        else if (e is MultiRangeExpression)
        {
            // A multi-range is emitted as its first reference, then its last reference, then a
            // one-byte token 17. In named formulas an extra leading token comes first and carries
            // the combined size of those three parts.
            MultiRangeExpression multiRangeExpression = (MultiRangeExpression)e;
            // num5 starts at 1 to count the trailing token 17. With endpoint encodings of 5 and 7
            // bytes it ends at 13.
            ushort num5 = 1;
            // hasExternalRange is a parser field and is not reset here. Later
            // ParenthesesExpression handling in the same parser therefore sees it as true and
            // passes Reference to the inner expression.
            this.hasExternalRange = true;
            ArgKind referenceType2 = referenceType;
            // The incoming kind and _isFirstSheet are saved so that the finally block restores
            // them on every exit path, including the early null returns.
            bool flag4 = this._isFirstSheet;
            try
            {
                // Both endpoints are compiled as Reference with _isFirstSheet set to true,
                // whatever kind was requested. Named-formula handling is turned off for the
                // endpoints.
                referenceType = ArgKind.Reference;
                this._isFirstSheet = true;
                byte[] array2 = this.CompileExpression(multiRangeExpression.FirstReference, refStyles, externSheets, referenceType, isArrayFormula, context, false);
                if (array2 == null)
                {
                    listConvert.Clear();
                    return null;
                }
                // Each endpoint's byte length is added to num5 so the leading token can announce
                // how much follows it.
                num5 += (ushort)array2.Length;
                byte[] array3 = this.CompileExpression(multiRangeExpression.LastReference, refStyles, externSheets, referenceType, isArrayFormula, context, false);
                // The requested kind is restored before the leading token is built, so in the
                // member-function case the tag follows the requested kind, not Reference.
                referenceType = referenceType2;
                if (array3 == null)
                {
                    listConvert.Clear();
                    return null;
                }
                num5 += (ushort)array3.Length;
                byte[] value8 = new byte[]
                    {
                        17
                    };
                // Only named formulas get a leading token. Otherwise the output is just the two
                // endpoints followed by token 17.
                if (isNamedFormula)
                {
                    if (!isMemberFunction)
                    {
                        // Three bytes: tag 41, then num5 stored low byte first. It is placed ahead
                        // of the endpoint bytes, so it gives the length of what follows it.
                        array = new byte[3];
                        array[0] = 41;
                        byte[] bytes = BitConverter.GetBytes(num5);
                        array[1] = bytes[0];
                        array[2] = bytes[1];
                        FlushBytes(listConvert, ref array);
                    }
                    else
                    {
                        // Seven bytes: a tag chosen from the requested kind (102 for Array, 70 for
                        // Value, 38 for Reference), bytes 1 to 4 left zero, and num5 in bytes 5
                        // and 6. A kind outside these three leaves byte 0 at zero.
                        array = new byte[7];
                        switch (referenceType)
                        {
                            case ArgKind.Array:
                                array[0] = 102;
                                break;
                            case ArgKind.Value:
                                array[0] = 70;
                                break;
                            case ArgKind.Reference:
                                array[0] = 38;
                                break;
                        }
                        byte[] bytes2 = BitConverter.GetBytes(num5);
                        array[5] = bytes2[0];
                        array[6] = bytes2[1];
                        FlushBytes(listConvert, ref array);
                        // The multi-range is resolved against the external source stored at index
                        // baseRow of _externalSources. The resolved expression decides what extra
                        // data goes to pendingBytes.
                        Expression referenceExpression = ExpressionResolver.ExpandMultiRange(this.baseColumn, this._baseColumn, multiRangeExpression, this._externalSources[this.baseRow]);
                        ExternalRangeExpression externalRangeExpression = referenceExpression as ExternalRangeExpression;
                        if (externalRangeExpression != null)
                        {
                            // Ten bytes in five 16-bit slots: a count of 1, first row, last row,
                            // first column, last column. Each slot takes the low two bytes of an
                            // int.
                            byte[] value9 = new byte[10];
                            byte[] bytes3 = BitConverter.GetBytes(1);
                            Array.Copy(bytes3, value9, 2);
                            // A row of -1 starts at 0 and takes its height from the source's
                            // RowCount if the source is a BaseSheetDataModel, otherwise 0. For
                            // example, Row 2 with RowCount 3 gives rows 2 to 4.
                            int num6 = (externalRangeExpression.Row > -1) ? externalRangeExpression.Row : 0;
                            byte[] bytes4 = BitConverter.GetBytes(num6);
                            Array.Copy(bytes4, 0, value9, 2, 2);
                            int num7;
                            if (externalRangeExpression.Row == -1)
                            {
                                num7 = ((this._externalSources[this.baseRow] is BaseSheetDataModel) ? ((BaseSheetDataModel)this._externalSources[this.baseRow]).RowCount : 0);
                            }
                            else
                            {
                                num7 = externalRangeExpression.RowCount;
                            }
                            // The last row is the first row plus the count minus one, floored at
                            // 0. A count of 0 starting at row 0 therefore stores 0 rather than -1.
                            int num8 = (num6 + num7 - 1 > -1) ? (num6 + num7 - 1) : 0;
                            byte[] bytes5 = BitConverter.GetBytes(num8);
                            Array.Copy(bytes5, 0, value9, 4, 2);
                            // Columns follow the same rule as rows: -1 starts at 0 and takes its
                            // width from the source's ColumnCount when the source is a
                            // BaseSheetDataModel.
                            int num9 = (externalRangeExpression.Column > -1) ? externalRangeExpression.Column : 0;
                            byte[] bytes6 = BitConverter.GetBytes((num9 < 256) ? num9 : 255);
                            Array.Copy(bytes6, 0, value9, 6, 2);
                            int num10;
                            if (externalRangeExpression.Column == -1)
                            {
                                num10 = ((this._externalSources[this.baseRow] is BaseSheetDataModel) ? ((BaseSheetDataModel)this._externalSources[this.baseRow]).ColumnCount : 0);
                            }
                            else
                            {
                                num10 = externalRangeExpression.ColumnCount;
                            }
                            // Both column slots are capped at 255. Column -1 on a source with
                            // ColumnCount 300 gives first column 0 and last column 299, and 299 is
                            // stored as 255.
                            int num11 = (num9 + num10 - 1 > -1) ? (num9 + num10 - 1) : 0;
                            byte[] bytes7 = BitConverter.GetBytes((num11 < 256) ? num11 : 255);
                            Array.Copy(bytes7, 0, value9, 8, 2);

                            FlushBytes(this.pendingBytes, ref value9);
                        }
                        else
                        {
                            // When the expansion is not an external range, a two-byte count of
                            // zero is written in place of the bounds.
                            byte[] value10 = new byte[2];
                            byte[] bytes8 = BitConverter.GetBytes(0);
                            Array.Copy(bytes8, value10, 2);
                            FlushBytes(this.pendingBytes, ref value10);
                        }
                    }
                }
                // The endpoints and the closing token 17 always come after any leading token, in
                // this fixed order.
                FlushBytes(listConvert, ref array2);
                FlushBytes(listConvert, ref array3);
                FlushBytes(listConvert, ref value8);
            }
            finally
            {
                // Restores the requested kind and _isFirstSheet even when an endpoint compilation
                // returned null.
                referenceType = referenceType2;
                this._isFirstSheet = flag4;
            }
        }
        else if (e is ParenthesesExpression)
        {
            ParenthesesExpression parenthesesExpression = (ParenthesesExpression)e;
            // The inner expression is serialized first, with Reference forced once
            // hasExternalRange has been set anywhere earlier in this parser. The parentheses token
            // is appended after it.
            array = this.SerializeExpression(parenthesesExpression.Arg, refStyles, externSheets, this.hasExternalRange ? ArgKind.Reference : referenceType, isArrayFormula, context, isNamedFormula, isSharedFormula, isMemberFunction);
            if (array == null)
            {
                listConvert.Clear();
                return null;
            }
            FlushBytes(listConvert, ref array);
            array = this.Serialize(parenthesesExpression, null, refStyles, externSheets, referenceType, context);
            if (array == null)
            {
                listConvert.Clear();
                return null;
            }
            FlushBytes(listConvert, ref array);
        }
        else if (e is UnaryOperatorExpression)
        {
            UnaryOperatorExpression unaryOperatorExpression = (UnaryOperatorExpression)e;
            // The operand is always compiled as Value, whatever kind was requested. The operator
            // token below uses the requested kind.
            array = this.CompileExpression(unaryOperatorExpression.Arg, refStyles, externSheets, ArgKind.Value, isArrayFormula, context, isNamedFormula);
            if (array == null)
            {
                listConvert.Clear();
                return null;
            }
            FlushBytes(listConvert, ref array);
            array = this.Serialize(unaryOperatorExpression, null, refStyles, externSheets, referenceType, context);
            if (array == null)
            {
                listConvert.Clear();
                return null;
            }
            FlushBytes(listConvert, ref array);
        }
        else
        {
            if (e is BinaryOperatorExpression)
            {
                BinaryOperatorExpression binaryOperatorExpression = (BinaryOperatorExpression)e;
                ArgKind referenceType3 = referenceType;
                // A union operator makes both operands and the operator token use Reference.
                // referenceType3 keeps the requested kind so it can be restored after the finally
                // block.
                if (binaryOperatorExpression.Operator is UnionOperatorInfo)
                {
                    referenceType = ArgKind.Reference;
                }
                // _isFirstSheet is saved because the external-workbook path sets it to true while
                // the operands are compiled.
                bool isArrayList = this._isFirstSheet;
                ArgKind referenceType4 = referenceType;
                try
                {
                    // For an external workbook, a 3-byte token 41 is written first with its length
                    // bytes still zero. They are filled in once the operands and the operator have
                    // been emitted.
                    if (this._isExternalWorkbook)
                    {
                        array = new byte[3];
                        array[0] = 41;
                        FlushBytes(listConvert, ref array);
                        this._isFirstSheet = true;
                    }
                    // In an array formula, a plain or external reference operand is compiled as
                    // Value; any other operand uses the current kind.
                    if (isArrayFormula)
                    {
                        if (binaryOperatorExpression.Arg0 is ReferenceExpression || binaryOperatorExpression.Arg0 is ExternalReferenceExpression)
                        {
                            referenceType4 = ArgKind.Value;
                        }
                    }
                    array = this.CompileExpression(binaryOperatorExpression.Arg0, refStyles, externSheets, referenceType4, isArrayFormula, context, isNamedFormula);
                    if (array == null)
                    {
                        listConvert.Clear();
                        return null;
                    }
                    FlushBytes(listConvert, ref array);
                    // The per-operand kind is reset before the second operand, so an override
                    // applied to the first operand does not carry over.
                    referenceType4 = referenceType;
                    if (isArrayFormula)
                    {
                        if (binaryOperatorExpression.Arg1 is ReferenceExpression || binaryOperatorExpression.Arg1 is ExternalReferenceExpression)
                        {
                            referenceType4 = ArgKind.Value;
                        }
                    }
                    array = this.CompileExpression(binaryOperatorExpression.Arg1, refStyles, externSheets, referenceType4, isArrayFormula, context, isNamedFormula);
                    if (array == null)
                    {
                        listConvert.Clear();
                        return null;
                    }

                    FlushBytes(listConvert, ref array);
                    // The operator token comes last, after both operands, and is serialized with
                    // the current kind.
                    array = this.Serialize(binaryOperatorExpression, null, refStyles, externSheets, referenceType, context);
                    if (array == null)
                    {
                        listConvert.Clear();
                        return null;
                    }

                    FlushBytes(listConvert, ref array);
                    // The patched length is the sum of every chunk after the leading token, which
                    // is the first entry of the fresh local list. With two 5-byte operands and a
                    // 1-byte operator it is 11, written low byte first into bytes 1 and 2.
                    if (this._isExternalWorkbook)
                    {
                        ushort num12 = 0;
                        for (int k = 1; k < listConvert.Count; k++)
                        {
                            num12 += (ushort)((byte[])listConvert[k]).Length;
                        }
                        byte[] bytes9 = BitConverter.GetBytes(num12);
                        byte[] array4 = (byte[])listConvert[0];
                        array4[1] = bytes9[0];
                        array4[2] = bytes9[1];
                    }
                }
                finally
                {
                    // Restores _isFirstSheet on every exit path. The kind is a parameter, so
                    // restoring it after the try block only affects the code later in this call.
                    this._isFirstSheet = isArrayList;
                }
                referenceType = referenceType3;
            }
            else if (e is FunctionExpression)
            {
                // value11 keeps the incoming array-formula flag. Arguments of IF are then compiled
                // with isArrayFormula false; arguments of every other function, including a call
                // whose Function is null, are compiled with it true.
                bool value11 = isArrayFormula;
                FunctionExpression functionExpression = (FunctionExpression)e;
                isArrayFormula = (!(functionExpression.Function is IfFunctionInfo));
                // For these three functions the last argument is a flag. A literal 0 or 1 in that
                // position is rewritten as FALSE or TRUE before compiling, so a trailing 1 becomes
                // TRUE.
                if (functionExpression.Function is NormDistFunctionInfo ||
                    functionExpression.Function is ExponDistFunctionInfo ||
                    functionExpression.Function is BinomDistFunctionInfo)
                {
                    int num13 = functionExpression.ArgCount - 1;
                    for (int l = 0; l < functionExpression.ArgCount; l++)
                    {
                        if (l == num13 && !(functionExpression.GetArg(num13) is BooleanExpression))
                        {
                            Expression arg = functionExpression.GetArg(num13);
                            // Any other number in the last position is compiled unchanged. So is a
                            // last argument that is neither a boolean nor a number (the else path
                            // below).
                            if (arg is DoubleExpression)
                            {
                                DoubleExpression doubleExpression = (DoubleExpression)arg;
                                if (doubleExpression.DoubleValue == 0.0)
                                {
                                    arg = new BooleanExpression(false);
                                }
                                else if (doubleExpression.DoubleValue == 1.0)
                                {
                                    arg = new BooleanExpression(true);
                                }
                                array = this.CompileExpression(arg, refStyles, externSheets, referenceType, isArrayFormula, context, isNamedFormula);
                                if (array == null)
                                {
                                    listConvert.Clear();
                                    return null;
                                }
                            }
                            else
                            {
                                array = this.CompileExpression(functionExpression.GetArg(l), refStyles, externSheets, referenceType, isArrayFormula, context, isNamedFormula);
                                if (array == null)
                                {
                                    listConvert.Clear();
                                    return null;
                                }
                            }
                        }
                        else
                        {
                            array = this.CompileExpression(functionExpression.GetArg(l), refStyles, externSheets, referenceType, isArrayFormula, context, isNamedFormula);
                            if (array == null)
                            {
                                listConvert.Clear();
                                return null;
                            }
                        }
                        // In this branch, argument bytes go straight into listConvert ahead of the
                        // function token, and SerializeWithFlag is given no argument list.
                        FlushBytes(listConvert, ref array);
                    }
                    // flag2 is cleared before SerializeWithFlag, which may set it.
                    flag2 = false;
                    array = this.SerializeWithFlag(functionExpression, null, refStyles, externSheets, referenceType, ref flag2, context);
                    if (array == null)
                    {
                        listConvert.Clear();
                        return null;
                    }
                    FlushBytes(listConvert, ref array);
                }
                else if (functionExpression.Function is ChooseFunctionInfo ||
                    functionExpression.Function is IfFunctionInfo ||
                    functionExpression.Function is AccrIntFunctionInfo ||
                    functionExpression.Function is AccrIntMFunctionInfo ||
                    functionExpression.Function is BesselIFunctionInfo ||
                    functionExpression.Function is BesselJFunctionInfo ||
                    functionExpression.Function is BesselYFunctionInfo ||
                    functionExpression.Function is BesselKFunctionInfo ||
                    functionExpression.Function is DeltaFunctionInfo ||
                    functionExpression.Function is DiscFunctionInfo ||
                    functionExpression.Function is EDateFunctionInfo ||
                    functionExpression.Function is EffectFunctionInfo ||
                    functionExpression.Function is EoMonthFunctionInfo ||
                    functionExpression.Function is ErfFunctionInfo ||
                    functionExpression.Function is ErfcFunctionInfo ||
                    functionExpression.Function is FactDoubleFunctionInfo ||
                    functionExpression.Function is FvScheduleFunctionInfo ||
                    functionExpression.Function is GcdFunctionInfo ||
                    functionExpression.Function is GeStepFunctionInfo ||
                    functionExpression.Function is IntRateFunctionInfo ||
                    functionExpression.Function is IsEvenFunctionInfo ||
                    functionExpression.Function is IsOddFunctionInfo ||
                    functionExpression.Function is LcmFunctionInfo ||
                    functionExpression.Function is MRoundFunctionInfo ||
                    functionExpression.Function is MultinomialFunctionInfo ||
                    functionExpression.Function is NominalFunctionInfo ||
                    functionExpression.Function is PriceDiscFunctionInfo ||
                    functionExpression.Function is PriceMatFunctionInfo ||
                    functionExpression.Function is QuotientFunctionInfo ||
                    functionExpression.Function is RandBetweenFunctionInfo ||
                    functionExpression.Function is ReceivedFunctionInfo ||
                    functionExpression.Function is SeriesSumFunctionInfo ||
                    functionExpression.Function is SqrtPiFunctionInfo ||
                    functionExpression.Function is TBillEqFunctionInfo ||
                    functionExpression.Function is TBillPriceFunctionInfo ||
                    functionExpression.Function is TBillYieldFunctionInfo ||
                    functionExpression.Function is WeekNumFunctionInfo ||
                    functionExpression.Function is AmordegrcFunctionInfo ||
                    functionExpression.Function is AmorlincFunctionInfo ||
                    functionExpression.Function is Bin2DecFunctionInfo ||
                    functionExpression.Function is Bin2HexFunctionInfo ||
                    functionExpression.Function is Bin2OctFunctionInfo ||
                    functionExpression.Function is ComplexFunctionInfo ||
                    functionExpression.Function is ConvertFunctionInfo ||
                    functionExpression.Function is CoupDayBSFunctionInfo ||
                    functionExpression.Function is CoupDaysFunctionInfo ||
                    functionExpression.Function is CoupDaysNCFunctionInfo ||
                    functionExpression.Function is CoupNCDFunctionInfo ||
                    functionExpression.Function is CoupNumFunctionInfo ||
                    functionExpression.Function is CoupPcdFunctionInfo ||
                    functionExpression.Function is CumIpmtFunctionInfo ||
                    functionExpression.Function is CumPrincFunctionInfo ||
                    functionExpression.Function is Dec2BinFunctionInfo ||
                    functionExpression.Function is Dec2HexFunctionInfo ||
                    functionExpression.Function is Dec2OctFunctionInfo ||
                    functionExpression.Function is DollarDeFunctionInfo ||
                    functionExpression.Function is DollarFrFunctionInfo ||
                    functionExpression.Function is DurationFunctionInfo ||
                    functionExpression.Function is EuroFunctionInfo ||
                    functionExpression.Function is EuroConvertFunctionInfo ||
                    functionExpression.Function is Hex2BinFunctionInfo ||
                    functionExpression.Function is Hex2DecFunctionInfo ||
                    functionExpression.Function is Hex2OctFunctionInfo ||
                    functionExpression.Function is ImAbsFunctionInfo ||
                    functionExpression.Function is ImaginaryFunctionInfo ||
                    functionExpression.Function is ImArgumentFunctionInfo ||
                    functionExpression.Function is ImConjugateFunctionInfo ||
                    functionExpression.Function is ImCosFunctionInfo ||
                    functionExpression.Function is ImDivFunctionInfo ||
                    functionExpression.Function is ImExpFunctionInfo ||
                    functionExpression.Function is ImLnFunctionInfo ||
                    functionExpression.Function is ImLog10FunctionInfo ||
                    functionExpression.Function is ImLog2FunctionInfo ||
                    functionExpression.Function is ImPowerFunctionInfo ||
                    functionExpression.Function is ImProductFunctionInfo ||
                    functionExpression.Function is ImRealFunctionInfo ||
                    functionExpression.Function is ImSinFunctionInfo ||
                    functionExpression.Function is ImSqrtFunctionInfo ||
                    functionExpression.Function is ImSubFunctionInfo ||
                    functionExpression.Function is ImSumFunctionInfo ||
                    functionExpression.Function is IspmtFunctionInfo ||
                    functionExpression.Function is NetWorkdaysFunctionInfo ||
                    functionExpression.Function is Oct2BinFunctionInfo ||
                    functionExpression.Function is Oct2DecFunctionInfo ||
                    functionExpression.Function is Oct2HexFunctionInfo ||
                    functionExpression.Function is OddFPriceFunctionInfo ||
                    functionExpression.Function is OddFYieldFunctionInfo ||
                    functionExpression.Function is OddLPriceFunctionInfo ||
                    functionExpression.Function is OddLYieldFunctionInfo ||
                    functionExpression.Function is PriceFunctionInfo ||
                    functionExpression.Function is RomanFunctionInfo ||
                    functionExpression.Function is TFunctionInfo ||
                    functionExpression.Function is TransposeFunctionInfo ||
                    functionExpression.Function is WorkdayFunctionInfo ||
                    functionExpression.Function is XirrFunctionInfo ||
                    functionExpression.Function is XnpvFunctionInfo ||
                    functionExpression.Function is YearFracFunctionInfo ||
                    functionExpression.Function is YieldDiscFunctionInfo ||
                    functionExpression.Function is YieldFunctionInfo ||
                    functionExpression.Function is YieldMatFunctionInfo ||
                    functionExpression.Function is AverageIfFunctionInfo ||
                    functionExpression.Function is AverageIfsFunctionInfo ||
                    functionExpression.Function is CountIfsFunctionInfo ||
                    functionExpression.Function is IfErrorFunctionInfo ||
                    functionExpression.Function is SumIfsFunctionInfo ||
                    functionExpression.Function == null)
                {
                    // Functions in this list, and calls whose Function is null, have their
                    // arguments compiled into the separate arrayList. Serialize receives that list
                    // when it builds the function token.
                    ArrayList arrayList = new ArrayList();
                    ArgKind referenceType5 = referenceType;
                    // These functions take every argument as Reference unless the functionArgKinds
                    // table below gives a kind for that position. referenceType5 keeps the
                    // requested kind for restoring at the end.
                    if (functionExpression.Function is NetWorkdaysFunctionInfo ||
                        functionExpression.Function is SeriesSumFunctionInfo ||
                        functionExpression.Function is WorkdayFunctionInfo ||
                        functionExpression.Function is XirrFunctionInfo ||
                        functionExpression.Function is XnpvFunctionInfo)
                    {
                        referenceType = ArgKind.Reference;
                    }

                    if (functionExpression.Function is AverageIfFunctionInfo ||
                        functionExpression.Function is AverageIfsFunctionInfo ||
                        functionExpression.Function is CountIfsFunctionInfo ||
                        functionExpression.Function is IfErrorFunctionInfo ||
                        functionExpression.Function is SumIfsFunctionInfo)
                    {
                        referenceType = ArgKind.Reference;
                    }

                    // IF reached with the array-formula flag off starts from Value; the
                    // per-argument rules below refine this.
                    if (functionExpression.Function is IfFunctionInfo)
                    {
                        if (value11 == false)
                        {
                            referenceType = ArgKind.Value;
                        }
                    }
                    // referenceType6 is the kind used for the function token itself, captured
                    // before the argument loop changes referenceType.
                    ArgKind referenceType6 = referenceType;
                    for (int m = 0; m < functionExpression.ArgCount; m++)
                    {
                        Expression arg2 = functionExpression.GetArg(m);
                        // functionArgKinds maps a function name to a kind per argument position,
                        // and positions past its end reuse the last entry. With three entries,
                        // argument 5 takes the third kind. Without an entry, the kind carries over
                        // from the previous argument.
                        if (this.functionArgKinds.ContainsKey(functionExpression.FunctionName))
                        {
                            ArgKind[] array5 = (ArgKind[])this.functionArgKinds[functionExpression.FunctionName];
                            if (m >= array5.Length)
                            {
                                referenceType = array5[array5.Length - 1];
                            }
                            else
                            {
                                referenceType = array5[m];
                            }
                        }
                        if (functionExpression.Function is IfFunctionInfo)
                        {
                            if (arg2 is ReferenceExpression || arg2 is ExternalReferenceExpression)
                            {
                                if (referenceType != ArgKind.Reference && m > 0 && value11)
                                {
                                    referenceType = ArgKind.Reference;
                                }
                            }
                            else
                            {
                                referenceType = ArgKind.Value;
                            }
                        }
                        // Arguments are compiled with CompileExpression and collected in order in
                        // arrayList, not yet in listConvert.
                        array = this.CompileExpression(arg2, refStyles, externSheets, referenceType, isArrayFormula, context, isNamedFormula);
                        if (array == null)
                        {
                            listConvert.Clear();
                            return null;
                        }
                        FlushBytes(arrayList, ref array);
                    }
                    // The function token is serialized with the kind captured before the loop.
                    referenceType = referenceType6;
                    array = this.Serialize(functionExpression, arrayList, refStyles, externSheets, referenceType, context);
                    if (array == null)
                    {
                        listConvert.Clear();
                        return null;
                    }
                    // Argument chunks are copied into listConvert ahead of the function token
                    // except for IF, CHOOSE and a function token whose first byte is 57. In those
                    // cases only the bytes Serialize returned are emitted for this function.
                    if ((
                        (!(functionExpression.Function is IfFunctionInfo)) &&
                        (!(functionExpression.Function is ChooseFunctionInfo)) &&
                        (array[0] != 57)))
                    {
                        for (int n = 0; n < arrayList.Count; n++)
                        {
                            byte[] array6 = (byte[])arrayList[n];
                            // The first byte of each argument chunk is cast to Palette. For the
                            // five values listed it is raised by 64 in place, and the modified
                            // chunk itself is what gets added.
                            Palette ptgCode = (Palette)array6[0];
                            switch (ptgCode)
                            {
                                case Palette.Color37:
                                case Palette.Color59:
                                case Palette.Color36:
                                case Palette.Color58:
                                case Palette.Color32:
                                    array6[0] += 64;
                                    break;
                            }
                            // Chunks are added directly to listConvert, not through FlushBytes.
                            listConvert.Add(array6);
                        }
                    }
                    FlushBytes(listConvert, ref array);
                    // Restores the requested kind for the rest of this call.
                    referenceType = referenceType5;
                }
                else
                {

                    // For the remaining functions, a starting kind is picked by function family
                    // and adjusted per argument, and each argument is serialized recursively into
                    // listConvert. referenceType7 and arrayFormuale keep the incoming kind and
                    // member-function flag for restoring at the end.
                    ArgKind referenceType7 = referenceType;
                    bool arrayFormuale = isMemberFunction;

                    // Functions in this first list start with Reference. SeriesSum and SumSq also
                    // appear in the Array list below, but this test runs first, so they get
                    // Reference.
                    if (
                        functionExpression.Function is ColumnFunctionInfo ||
                        functionExpression.Function is RowFunctionInfo ||
                        functionExpression.Function is DCountFunctionInfo ||
                        functionExpression.Function is DCountAFunctionInfo ||
                        functionExpression.Function is DGetFunctionInfo ||
                        functionExpression.Function is DMaxFunctionInfo ||
                        functionExpression.Function is DMinFunctionInfo ||
                        functionExpression.Function is DAverageFunctionInfo ||
                        functionExpression.Function is DProductFunctionInfo ||
                        functionExpression.Function is DStDevFunctionInfo ||
                        functionExpression.Function is DStDevPFunctionInfo ||
                        functionExpression.Function is DSumFunctionInfo ||
                        functionExpression.Function is DVarFunctionInfo ||
                        functionExpression.Function is DVarPFunctionInfo ||
                        functionExpression.Function is OffsetFunctionInfo ||
                        functionExpression.Function is AverageAFunctionInfo ||
                        functionExpression.Function is CountFunctionInfo ||
                        functionExpression.Function is CountAFunctionInfo ||
                        functionExpression.Function is CountIfFunctionInfo ||
                        functionExpression.Function is SumIfFunctionInfo ||
                        functionExpression.Function is FrequencyFunctionInfo ||
                        functionExpression.Function is TrendFunctionInfo ||
                        functionExpression.Function is StDevAFunctionInfo ||
                        functionExpression.Function is StDevPAFunctionInfo ||
                        functionExpression.Function is SubtotalFunctionInfo ||
                        functionExpression.Function is NetWorkdaysFunctionInfo ||
                        functionExpression.Function is MaxAFunctionInfo ||
                        functionExpression.Function is MinAFunctionInfo ||
                        functionExpression.Function is VarAFunctionInfo ||
                        functionExpression.Function is VarPAFunctionInfo ||
                        functionExpression.Function is WorkdayFunctionInfo ||
                        functionExpression.Function is XirrFunctionInfo ||
                        functionExpression.Function is AverageFunctionInfo ||
                        functionExpression.Function is CountBlankFunctionInfo ||
                        functionExpression.Function is ForecastFunctionInfo ||
                        functionExpression.Function is IndexFunctionInfo ||
                        functionExpression.Function is KurtFunctionInfo ||
                        functionExpression.Function is StDevFunctionInfo ||
                        functionExpression.Function is StDevPFunctionInfo ||
                        functionExpression.Function is SeriesSumFunctionInfo ||
                        functionExpression.Function is SumSqFunctionInfo ||
                        functionExpression.Function is SumFunctionInfo ||
                        functionExpression.Function is MaxFunctionInfo ||
                        functionExpression.Function is MedianFunctionInfo ||
                        functionExpression.Function is MinFunctionInfo ||
                        functionExpression.Function is ModeFunctionInfo ||
                        functionExpression.Function is ProductFunctionInfo ||
                        functionExpression.Function is RankFunctionInfo ||
                        functionExpression.Function is RowsFunctionInfo ||
                        functionExpression.Function is VarPFunctionInfo)
                    {
                        referenceType = ArgKind.Reference;
                    }
                    else
                    {
                        if ((
                            functionExpression.Function is LinEstFunctionInfo ||
                            functionExpression.Function is LogEstFunctionInfo ||
                            functionExpression.Function is MDetermFunctionInfo ||
                            functionExpression.Function is MInverseFunctionInfo ||
                            functionExpression.Function is MDurationFunctionInfo ||
                            functionExpression.Function is MMultFunctionInfo ||
                            functionExpression.Function is SeriesSumFunctionInfo ||
                            functionExpression.Function is SlopeFunctionInfo ||
                            functionExpression.Function is SumProductFunctionInfo ||
                            functionExpression.Function is SumX2MY2FunctionInfo ||
                            functionExpression.Function is SumX2PY2FunctionInfo ||
                            functionExpression.Function is SumXMY2FunctionInfo ||
                            functionExpression.Function is SumSqFunctionInfo))
                        {
                            referenceType = ArgKind.Array;
                        }
                        else
                        {
                            // The IS-type functions listed here and LEN start with Value.
                            if ((((functionExpression.Function is IsNumberFunctionInfo || functionExpression.Function is IsBlankFunctionInfo) || functionExpression.Function is IsErrFunctionInfo) || functionExpression.Function is IsErrorFunctionInfo) || functionExpression.Function is IsEvenFunctionInfo
                                || functionExpression.Function is IsLogicalFunctionInfo || functionExpression.Function is IsNAFunctionInfo || functionExpression.Function is IsNonTextFunctionInfo || functionExpression.Function is IsOddFunctionInfo || functionExpression.Function is LenFunctionInfo)
                            {
                                referenceType = ArgKind.Value;
                            }
                            else
                            {
                                // MATCH and LARGE start with Reference. Every function not matched
                                // by these lists keeps the requested kind.
                                if (functionExpression.Function is MatchFunctionInfo ||
                                    functionExpression.Function is LargeFunctionInfo)
                                {
                                    referenceType = ArgKind.Reference;
                                }
                            }
                        }
                    }
                    // referenceType8 and flag6 let one argument's override be undone after that
                    // argument. Overrides made without setting flag6 stay in effect for later
                    // arguments and for the function token.
                    for (int num17 = 0; num17 < functionExpression.ArgCount; num17++)
                    {
                        Expression arg3 = functionExpression.GetArg(num17);
                        ArgKind referenceType8 = referenceType;
                        bool flag6 = false;
                        if (this.functionArgKinds.ContainsKey(functionExpression.FunctionName))
                        {
                            ArgKind[] array7 = (ArgKind[])this.functionArgKinds[functionExpression.FunctionName];
                            if (num17 >= array7.Length)
                            {
                                referenceType = array7[array7.Length - 1];
                            }
                            else
                            {
                                referenceType = array7[num17];
                            }
                        }
                        // For RANK, the first argument is Value and the rest are Reference.
                        // RANK(A1,B1:B9) compiles A1 as Value and B1:B9 as Reference.
                        if (functionExpression.Function is RankFunctionInfo)
                        {
                            if (num17 == 0)
                            {
                                referenceType = ArgKind.Value;
                            }
                            else
                            {
                                referenceType = ArgKind.Reference;
                            }
                        }
                        else
                        {
                            // For SUM, an argument that is a binary operation is Value and
                            // anything else is Reference.
                            if (functionExpression.Function is SumFunctionInfo)
                            {
                                if (arg3 is BinaryOperatorExpression)
                                {
                                    referenceType = ArgKind.Value;
                                }
                                else
                                {
                                    referenceType = ArgKind.Reference;
                                }
                            }
                            else
                            {
                                // For MAX and MIN, an argument that is a binary operation,
                                // directly or under any depth of parentheses, is compiled as
                                // Value, and the earlier kind is restored afterwards. ((A1+B1)) is
                                // recognised after unwrapping two parentheses.
                                if (functionExpression.Function is MaxFunctionInfo || functionExpression.Function is MinFunctionInfo)
                                {
                                    flag6 = true;
                                    referenceType8 = referenceType;
                                    bool flag7 = arg3 is BinaryOperatorExpression;
                                    if (!flag7 && arg3 is ParenthesesExpression)
                                    {
                                        Expression arg4 = ((ParenthesesExpression)arg3).Arg;
                                        if (arg4 is BinaryOperatorExpression)
                                        {
                                            flag7 = true;
                                        }
                                        else
                                        {
                                            while (arg4 is ParenthesesExpression)
                                            {
                                                Expression arg5 = ((ParenthesesExpression)arg4).Arg;
                                                if (arg5 is BinaryOperatorExpression)
                                                {
                                                    flag7 = true;
                                                    break;
                                                }
                                                arg4 = arg5;
                                            }
                                        }
                                    }
                                    if (flag7)
                                    {
                                        referenceType = ArgKind.Value;
                                    }
                                }
                                else
                                {
                                    if (functionExpression.Function is IsBlankFunctionInfo)
                                    {
                                        // ISBLANK on a cell whose row and column are both relative
                                        // uses Array; other arguments keep the current kind.
                                        CellExpression cellExpression = arg3 as CellExpression;
                                        if (cellExpression != null && cellExpression.RowRelative && cellExpression.ColumnRelative)
                                        {
                                            referenceType = ArgKind.Array;
                                        }
                                    }
                                    else
                                    {
                                        if (functionExpression.Function is TTestFunctionInfo)
                                        {
                                            // For TTEST, range arguments are Array and all others
                                            // are Value.
                                            if (arg3 is RangeExpression || arg3 is ExternalRangeExpression)
                                            {
                                                referenceType = ArgKind.Array;
                                            }
                                            else
                                            {
                                                referenceType = ArgKind.Value;
                                            }
                                        }
                                        else
                                        {
                                            if (functionExpression.Function is CountIfFunctionInfo)
                                            {
                                                // For COUNTIF, a single-cell argument is Array for
                                                // that argument only, then the earlier kind returns.
                                                if (arg3 is CellExpression)
                                                {
                                                    referenceType8 = referenceType;
                                                    referenceType = ArgKind.Array;
                                                    flag6 = true;
                                                }
                                            }
                                            else
                                            {
                                                if ((((functionExpression.Function is QuartileFunctionInfo || functionExpression.Function is PercentileFunctionInfo) || functionExpression.Function is ZTestFunctionInfo) || functionExpression.Function is PercentRankFunctionInfo) || functionExpression.Function is TrimMeanFunctionInfo || functionExpression.Function is IrrFunctionInfo
                                                    || functionExpression.Function is SmallFunctionInfo || functionExpression.Function is LargeFunctionInfo)
                                                {
                                                    // For these functions the first argument is
                                                    // Reference unless it is a binary operation. Any
                                                    // argument compiled as Value also sets
                                                    // isSharedFormula, which is a parameter and stays
                                                    // true for the rest of this call, later arguments
                                                    // included.
                                                    referenceType8 = referenceType;
                                                    flag6 = true;
                                                    if (num17 == 0 && !(arg3 is BinaryOperatorExpression))
                                                    {
                                                        referenceType = ArgKind.Reference;
                                                    }
                                                    else
                                                    {
                                                        referenceType = ArgKind.Value;
                                                        isSharedFormula = true;
                                                    }
                                                }
                                                else if (functionExpression.Function is IndexFunctionInfo && num17 != 0)
                                                {
                                                    // INDEX arguments after the first also set
                                                    // isSharedFormula for the rest of this call.
                                                    isSharedFormula = true;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // When IsArray is false, INDEX, SMALL and LARGE pass isMemberFunction as
                        // true to their arguments. The incoming value is restored after the
                        // function token.
                        if (!this.IsArray && (functionExpression.Function is IndexFunctionInfo || functionExpression.Function is SmallFunctionInfo || functionExpression.Function is LargeFunctionInfo))
                        {
                            isMemberFunction = true;
                        }
                        // Unlike the other function branches, arguments here go through a
                        // recursive SerializeExpression call, so the named, shared and member
                        // flags reach nested expressions.
                        array = this.SerializeExpression(arg3, refStyles, externSheets, referenceType, isArrayFormula, context, isNamedFormula, isSharedFormula, isMemberFunction);
                        // Undoes an override marked by flag6, so it does not leak into the next
                        // argument.
                        if (flag6)
                        {
                            referenceType = referenceType8;
                        }
                        if (array == null)
                        {
                            listConvert.Clear();
                            return null;
                        }
                        FlushBytes(listConvert, ref array);
                    }
                    // For FORECAST, every chunk now in listConvert (only argument bytes at this
                    // point) has its first byte raised by 64 when it casts to one of the five
                    // listed Palette values.
                    if (functionExpression.Function is ForecastFunctionInfo)
                    {
                        int count = listConvert.Count;
                        for (int num20 = 0; num20 < count; num20++)
                        {
                            byte[] array2 = (byte[])listConvert[num20];
                            Palette ptgCode2 = (Palette)array2[0];
                            switch (ptgCode2)
                            {
                                case Palette.Color37:
                                case Palette.Color59:
                                case Palette.Color36:
                                case Palette.Color58:
                                case Palette.Color32:
                                    array2[0] += 64;
                                    break;
                            }
                        }
                    }
                    // For LOOKUP, HLOOKUP and VLOOKUP, every chunk except the very first has its
                    // first byte lowered by 32 when that byte is 69 or casts to Palette.Color91 or
                    // Color67.
                    if (functionExpression.Function is LookupFunctionInfo ||
                        functionExpression.Function is HLookupFunctionInfo ||
                        functionExpression.Function is VLookupFunctionInfo)
                    {
                        int count2 = listConvert.Count;
                        for (int num21 = 0; num21 < count2; num21++)
                        {
                            byte[] array8 = (byte[])listConvert[num21];
                            if (num21 > 0)
                            {
                                byte b = array8[0];
                                Palette ptgCode3 = (Palette)b;
                                if (b == 69 || ptgCode3 == Palette.Color91 || ptgCode3 == Palette.Color67)
                                {
                                    array8[0] -= 32;
                                }
                            }
                        }
                    }
                    // The OFFSET token uses Reference when the incoming array-formula flag was set
                    // and Value otherwise.
                    if (functionExpression.Function is OffsetFunctionInfo)
                    {
                        referenceType = (value11 ? ArgKind.Reference : ArgKind.Value);
                    }
                    // Here SerializeWithFlag receives listConvert itself, unlike the distribution
                    // branch, and may set flag2.
                    array = this.SerializeWithFlag(functionExpression, listConvert, refStyles, externSheets, referenceType, ref flag2, context);
                    if (array == null)
                    {
                        listConvert.Clear();
                        return null;
                    }
                    FlushBytes(listConvert, ref array);
                    // Restores the requested kind and member-function flag for the rest of this
                    // call.
                    referenceType = referenceType7;
                    isMemberFunction = arrayFormuale;
                }
            }
            else if (e is NameExpression || e is ExternalNameExpression)
            {
                // A plain name on a sheet model that supports custom names is re-wrapped as an
                // ExternalNameExpression on that model when Parser.HasCommonName reports it and
                // SpreadExcelBridge.ContainsCellReference holds. Otherwise the original expression
                // is serialized.
                string nameFormula;
                Expression newExp = e;
                if (e is NameExpression)
                {
                    nameFormula = ((NameExpression)e).Name;
                    if (this.sheetModel is ICustomNameSupport)
                    {
                        bool flag8 = Parser.HasCommonName(this.SheetModel, nameFormula);
                        if (flag8 && SpreadExcelBridge.ContainsCellReference(e, this.sheetModel))
                        {
                            newExp = new ExternalNameExpression(this.sheetModel, nameFormula);
                        }
                    }
                }
                array = this.Serialize(newExp, null, refStyles, externSheets, referenceType, context);
                if (array == null)
                {
                    listConvert.Clear();
                    return null;
                }
                FlushBytes(listConvert, ref array);
            }
        }
        // When flag2 was set and the chunk before the last one starts with 68, that byte becomes
        // 36. The last chunk is the function token, so the chunk before it belongs to the final
        // argument.
        if (flag2 && ((byte[])listConvert[listConvert.Count - 2])[0] == 68)
        {
            ((byte[])listConvert[listConvert.Count - 2])[0] = 36;
        }
        // An expression kind not matched above, including a null e, leaves the list empty and
        // yields a zero-length array rather than null.
        int count3 = listConvert.Count;
        for (int num22 = 0; num22 < count3; num22++)
        {
            num3 += ((byte[])listConvert[num22]).Length;
        }
        // Chunks are laid end to end in list order. Lengths 3, 5 and 1 give a 9-byte array with
        // the chunks at offsets 0, 3 and 8.
        array = new byte[num3];
        int destinationIndex = 0;
        for (int num23 = 0; num23 < count3; num23++)
        {
            ((byte[])listConvert[num23]).CopyTo(array, destinationIndex);
            destinationIndex += ((byte[])listConvert[num23]).Length;
        }
        return array;
    }
}
