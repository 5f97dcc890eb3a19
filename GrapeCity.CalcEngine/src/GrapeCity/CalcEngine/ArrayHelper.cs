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

        /// <summary>A new array with the items of <paramref name="array"/> (null for null).</summary>
        public static T[] Clone<T>(T[] array) => array == null ? null : (T[])array.Clone();

        /// <summary>Puts <paramref name="keys"/> in ascending order, moving <paramref name="items"/> in step with them.</summary>
        public static void Sort(int[] items, double[] keys) => System.Array.Sort(keys, items);

        /// <summary>Sets <paramref name="count"/> items of <paramref name="array"/> from <paramref name="start"/> to <paramref name="value"/>.</summary>
        public static void Fill<T>(T[] array, T value, int start, int count)
        {
            for (int i = start; i < start + count && i < array.Length; i++) array[i] = value;
        }
    }
}
