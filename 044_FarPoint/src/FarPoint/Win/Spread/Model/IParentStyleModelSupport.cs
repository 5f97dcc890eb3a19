namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Defines an object that has a parent style model; for example, all sheet style models.
    /// </summary>
    public interface IParentStyleModelSupport
    {
        ///<summary>
        /// Specifies a <see cref="T:FarPoint.Win.Spread.Model.ISheetStyleModel"/> object.
        ///</summary>
        ISheetStyleModel Parent { get; set; }
    }
}
