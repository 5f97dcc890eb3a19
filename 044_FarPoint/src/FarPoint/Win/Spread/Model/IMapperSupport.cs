namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Define the methods that able to support IMapper when IMapperSupport is specified.
    /// </summary>
    public interface IMapperSupport
    {
        /// <summary>
        /// Specify the Mapper object
        /// </summary>
        IMapper Mapper { get; }

        /// <summary>
        /// Specify the object that mapper is work for.
        /// </summary>
        object Target { get; }
    }
}
