namespace FarPoint.Win.Spread.Model
{
    ///<summary>Specifies a default policy for row and column spans.</summary>
	public enum MergePolicy
    {
        ///<summary>Do not allow this element to be merged.</summary>
        None = 0,
        ///<summary>Always merge elements between rows and columns, regardless of the contents.</summary>
        Always = 1,
        ///<summary>Merge elements between cells only that contain identical values.</summary>
        Restricted = 2,
    }
}
