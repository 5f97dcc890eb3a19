namespace GrapeCity.CalcEngine
{
    /// <summary>Helpers over arrays.</summary>
    public static class ArrayHelper
    {
        /// <summary>A new array of <paramref name="count"/> items of <paramref name="array"/> from <paramref name="start"/>.</summary>
        public static T[] Clone<T>(T[] array, int start, int count)
        {
            var copy = new T[count];
            System.Array.Copy(array, start, copy, 0, count);
            return copy;
        }

        /// <summary>Sets <paramref name="count"/> items of <paramref name="array"/> from <paramref name="start"/> to <paramref name="value"/>.</summary>
        public static void Fill<T>(T[] array, T value, int start, int count)
        {
            for (int i = start; i < start + count && i < array.Length; i++) array[i] = value;
        }
    }
}
