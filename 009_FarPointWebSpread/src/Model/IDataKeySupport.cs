/*
 * Supplies a key object per index, with a flag for using the row index.
 */
namespace FarPoint.Web.Spread.Model
{
    public interface IDataKeySupport
    {
        bool UseRowIndex { get; }

        object GetKey(int index);
    }
}
