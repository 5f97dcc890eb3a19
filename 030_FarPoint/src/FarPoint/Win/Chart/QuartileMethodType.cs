namespace FarPoint.Win.Chart
{
    /// <summary>The QuartileMethodType enumeration is used to specify the quartile calculation method in the group series.</summary>
    public enum QuartileMethodType
    {
        /// <summary>For determining the median value with exclusive method, the set is divided into the upper half and lower half at the middle. Out of these two sets, the first quartile Q1 is the middle number of the lower half and the third quartile Q3 is the middle number of the upper half. This method strategy will never return the maximum or minimum value.</summary>
        Exclusive = 0,
        /// <summary>For inclusive method, all the numbers in the entire set are taken and the first quartile Q1 is the lowest of the upper quarter and the third quartile Q3 is the highest of the lower quarter. This method strategy allows to include the maximum and minimum values.</summary>
        Inclusive = 1
    }
}
