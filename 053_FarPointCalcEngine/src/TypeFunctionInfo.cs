/*
 * Works out TYPE: it accepts references and errors so it can classify them itself. Arrays and
 * multi-cell references are checked first. Other values are reduced to a scalar and tested in
 * order: error, text, logical, and anything else counts as a number.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the type of a value: 1 number (or empty), 2 text, 4 logical, 16 error, 64 array.
    /// </summary>
    [Serializable]
    [FpCategory("Information")]
    [FunctionResource("Type")]
    public class TypeFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "TYPE";
            }
        }

        public override int MinArgs
        {
            get
            {
                return 1;
            }
        }

        public override int MaxArgs
        {
            get
            {
                return 1;
            }
        }

        public override bool AcceptsReference(int argument)
        {
            return true;
        }

        public override bool AcceptsError(int argument)
        {
            // Accepting errors lets an error argument reach Evaluate and give 16 instead of
            // passing the error on.
            return true;
        }

        public override object Evaluate(object[] args)
        {
            object v = args[0];
            // A reference of one cell does not count as an array. It falls through to Scalar and
            // is typed by its value.
            if (v is CalcArray || v is CalcReference && (((CalcReference)v).RowCount > 1 || ((CalcReference)v).ColumnCount > 1))
            {
                return 64.0;
            }
            v = CalcHelper.Scalar(v);
            if (v is CalcError)
            {
                return 16.0;
            }
            if (v is string)
            {
                return 2.0;
            }
            if (v is bool)
            {
                return 4.0;
            }
            // Numbers, empty cells and any type not tested above all give 1.
            return 1.0;
        }
    }
}
