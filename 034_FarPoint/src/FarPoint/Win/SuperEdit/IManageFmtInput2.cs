namespace FarPoint.Win.SuperEdit
{
    /// <summary>
    /// Adds OriginalValue on top of IManageFmtInput. A caller holding only the base interface must
    /// cast to reach it.
    /// </summary>
    public interface IManageFmtInput2 : IManageFmtInput
    {
        /// <summary>
        /// Gets and Sets the originalvalue, which need to be used as default or fall back value while 
        /// doing pattern matching.
        /// </summary>
        object OriginalValue { get; set; }
    }
}
