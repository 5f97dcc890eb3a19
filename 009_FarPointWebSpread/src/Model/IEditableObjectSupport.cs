/*
 * Extends data-source binding by fetching a row's item as an IEditableObject.
 */
using System.ComponentModel;


namespace FarPoint.Web.Spread.Model
{
    public interface IEditableObjectSupport : IDataSourceSupport
    {
        IEditableObject GetItem(int row);
    }
}
