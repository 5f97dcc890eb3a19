namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Adds a settable position for the unbound new row to the IUnboundRowSupport operations.
    /// </summary>
    public interface IUnboundRowAddNewRowSupport : IUnboundRowSupport
    {
        ///<summary>
        /// Specifies the index of the unbound new row.
        ///</summary>
        int UnBoundNewRowIndex { get; set; }
    }
}
