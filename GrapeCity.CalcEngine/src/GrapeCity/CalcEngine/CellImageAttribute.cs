using System;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// Marks a type whose values show as a picture in a cell: <see cref="Member"/> names the field or property (public or
    /// not) that holds the image data.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Interface, Inherited = true)]
    public sealed class CellImageAttribute : Attribute
    {
        public CellImageAttribute(string member)
        {
            Member = member;
        }

        public string Member { get; }

        /// <summary>True when <see cref="Member"/> is a field, false for a property.</summary>
        public bool IsField { get; set; }
    }
}
