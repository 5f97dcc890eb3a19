using System;

namespace GrapeCity.Core
{
    /// <summary>Event data through which a handler gives back a result (a value the sender asks for).</summary>
    public class ReturnEventArgs<T> : EventArgs
    {
        public ReturnEventArgs()
        {
        }

        public ReturnEventArgs(T result)
        {
            Result = result;
        }

        public T Result { get; set; }
    }
}
