/*
 * Adds a flag to ISerializeSupport that tells whether XML serialization applies.
 */
namespace FarPoint.Web.Spread.Model
{
    public interface ICanSerializeXml : ISerializeSupport
    {
        bool CanSerializeXml { get; }
    }
}
