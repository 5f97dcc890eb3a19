/*
 * Declares a callback that receives a Type and an attribute of type T.
 */
using System;

namespace FarPoint.Web.Spread.Design4
{
    internal delegate void AttributeAction<T>(Type type, T attribute) where T : Attribute;
}
