using System;

namespace GrapeCity.Core
{
    /// <summary>One change of a scheme colour: its kind and amount (0..1).</summary>
    [Serializable]
    public struct ColorTransform
    {
        private ColorTransform(ColorTransformType type, double value)
        {
            Type = type;
            Value = value;
        }

        public static ColorTransform Create(ColorTransformType type, double value) => new ColorTransform(type, value);

        public ColorTransformType Type { get; }

        public double Value { get; }
    }
}
