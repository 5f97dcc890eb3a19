using System;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Marks an object (the sheet) whose rows can be filtered through filter items of its columns.
    /// </summary>
    public interface IFilterSupport
    {
    }
}
