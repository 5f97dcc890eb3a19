using System;

/// <summary>
/// Exposes a settable System.Type through RequiredType.
/// </summary>
internal interface IRequiredTypeHolder
{
    Type RequiredType { get; set; }
}
