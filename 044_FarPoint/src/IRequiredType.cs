/*
 * Contract exposing a settable Type value through the RequiredType property.
 */
using System;

internal interface IRequiredType
{
    Type RequiredType { get; set; }
}
