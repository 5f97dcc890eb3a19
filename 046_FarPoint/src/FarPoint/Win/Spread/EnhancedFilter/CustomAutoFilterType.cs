namespace FarPoint.Win.Spread.EnhancedFilter
{
    /// <summary>
    /// Specifies the kind of condition used by a custom auto filter.
    /// </summary>
    internal enum CustomAutoFilterType
    {
        CustomFilter = 0,
        Equal = 1,
        NotEqual = 2,
        GreaterThan = 3,
        GreaterThanOrEqual = 4,
        LessThan = 5,
        LessThanOrEqual = 6,
        /// <summary>
        /// From here on, each negated kind directly follows its positive one, e.g. Contains 11,
        /// DoesNotContain 12.
        /// </summary>
        BeginsWith = 7,
        DoesNotBeginWith = 8,
        EndsWith = 9,
        DoesNotEndWith = 10,
        Contains = 11,
        DoesNotContain = 12,
        Between = 13,
        DoesNotBetween = 14,
    }
}
