namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// A model that keeps what it decides once for a whole serialization pass (for instance whether
    /// it writes itself as XML) between BeginSerialization and EndSerialization.
    /// </summary>
    internal interface IDeferredSerialization
    {
        void BeginSerialization();

        void EndSerialization();
    }
}
