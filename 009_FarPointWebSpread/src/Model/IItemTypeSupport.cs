/*
 * Gets or sets the Type of the items the model holds.
 */
using System;

namespace FarPoint.Web.Spread.Model
{
    public interface IItemTypeSupport
    {
        Type ItemType { get; set; }
    }
}
