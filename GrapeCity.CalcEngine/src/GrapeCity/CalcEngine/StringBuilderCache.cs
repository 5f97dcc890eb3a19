using System;
using System.Text;

namespace GrapeCity.CalcEngine
{
    /// <summary>One string builder per thread kept for reuse by short text building (acquire, append, take the string).</summary>
    public static class StringBuilderCache
    {
        private const int MaxBuilderSize = 360;

        [ThreadStatic] private static StringBuilder cached;

        /// <summary>An empty builder: the thread's kept one when it is free and big enough, else a new one.</summary>
        public static StringBuilder Acquire(int capacity = 16)
        {
            if (capacity <= MaxBuilderSize)
            {
                var sb = cached;
                if (sb != null && capacity <= sb.Capacity)
                {
                    cached = null;
                    sb.Clear();
                    return sb;
                }
            }
            return new StringBuilder(capacity);
        }

        /// <summary>Gives a builder back for reuse.</summary>
        public static void Release(StringBuilder sb)
        {
            if (sb != null && sb.Capacity <= MaxBuilderSize) cached = sb;
        }

        /// <summary>The builder's text; the builder is given back.</summary>
        public static string GetStringAndRelease(StringBuilder sb)
        {
            string result = sb.ToString();
            Release(sb);
            return result;
        }
    }
}
