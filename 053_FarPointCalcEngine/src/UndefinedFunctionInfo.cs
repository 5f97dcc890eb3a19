/*
 * Function for a name that matches no known function: it reports the name it was built with, takes
 * zero to 255 arguments and evaluates to CalcError.Name whatever they hold.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Stands for a function name that names no known function; evaluating it gives #NAME?.
    /// </summary>
    [Serializable]
    public class UndefinedFunctionInfo : FunctionInfo
    {
        private string name;

        /// <summary>
        /// The name is stored exactly as passed in, and Name returns it unchanged.
        /// </summary>
        public UndefinedFunctionInfo(string name)
        {
            this.name = name;
        }

        public override string Name
        {
            get
            {
                return name;
            }
        }

        public override int MinArgs
        {
            get
            {
                return 0;
            }
        }

        public override int MaxArgs
        {
            get
            {
                return 255;
            }
        }

        public override object Evaluate(object[] args)
        {
            return CalcError.Name;
        }
    }
}
