namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Populates print wizard with information on recently accessed files, emails, addresses.
    /// </summary>
    public delegate void RecentItemsEventHandler<T>(object sender, RecentItemsEventArgs<T> e);
}
