using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Stands for an argument left empty in a call, as the second one in IF(A1,,1). There is one
    /// shared instance.
    /// </summary>
    [Serializable]
    public sealed class CalcMissingArgument
    {
        public static readonly CalcMissingArgument Value = new CalcMissingArgument();

        private CalcMissingArgument()
        {
        }

        public override string ToString()
        {
            return string.Empty;
        }
    }
}
