using System;
using FarPoint.Win.Spread;

/// <summary>
/// A validation result of a cell that may draw over it: the action's renderer and the context
/// it validated.
/// </summary>
internal interface IValidateActionHost
{
    /// <summary>
    /// Gets the renderer of the action, or null when it draws nothing.
    /// </summary>
    IValidateActionRenderer Renderer { get; }

    /// <summary>
    /// Gets the context of the validation.
    /// </summary>
    ValidateActionContext ActionContext { get; }
}
