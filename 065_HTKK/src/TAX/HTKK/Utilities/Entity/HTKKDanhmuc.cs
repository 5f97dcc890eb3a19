namespace TAX.HTKK.Utilities.Entity
{
    /// <summary>
    /// A catalogue list returned by a form's GetItemDm_ handler.
    /// </summary>
    public class HTKKDanhmuc
    {
        public class item
        {
        }
    }
}
