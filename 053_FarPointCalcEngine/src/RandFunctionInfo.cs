/*
 * Computes RAND from a single static Random that RandBetweenFunctionInfo also uses, locking it on
 * every call.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives a random number from 0 up to 1, new at each recalculation.
    /// </summary>
    [Serializable]
    [FpCategory("Mathematical")]
    [FunctionResource("Rand")]
    public class RandFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "RAND";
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
                return 0;
            }
        }

        public override bool IsVolatile()
        {
            return true;
        }

        public override object Evaluate(object[] args)
        {
            lock (random)
            {
                return random.NextDouble();
            }
        }

        /// <summary>
        /// One static generator, created when the type initializes. RAND and RANDBETWEEN both lock
        /// on it before calling NextDouble, since Random is not safe for concurrent use.
        /// </summary>
        internal static readonly Random random = new Random();
    }
}
