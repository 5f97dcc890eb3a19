/*
 * Defines the STDEVPA worksheet function, which accepts 1 to 255 arguments, references and missing
 * arguments included. It collects them with GetNumberList using true, as STDEVA does, but asks
 * StatHelper.StDev for the population form.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the standard deviation of a whole population, text in ranges counting as 0 and logical values as 1 or 0.
    /// </summary>
    [Serializable]
    [FpCategory("Statistical")]
    [FunctionResource("StDevPA")]
    public class StDevPAFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "STDEVPA";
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
                return 255;
            }
        }

        public override bool AcceptsReference(int argument)
        {
            return true;
        }

        public override bool AcceptsMissingArgument(int argument)
        {
            return true;
        }

        public override object Evaluate(object[] args)
        {
            System.Collections.Generic.List<double> values;
            CalcError error = CalcHelper.GetNumberList(args, true, out values);
            if (error != null)
            {
                return error;
            }
            // The population form divides by n, so a single value gives 0, and only an empty list
            // gives #DIV/0!.
            return StatHelper.StDev(values, false);
        }
    }
}
