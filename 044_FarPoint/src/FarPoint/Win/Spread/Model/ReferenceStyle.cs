namespace FarPoint.Win.Spread.Model
{
    ///<summary>Specifies a reference style of a formula.</summary>
	public enum ReferenceStyle
    {
        ///<summary>Uses an A1 style reference.</summary>
        A1 = 0,
        ///<summary>Uses an R1C1 style reference.</summary>
        R1C1 = 1,
    }
}
