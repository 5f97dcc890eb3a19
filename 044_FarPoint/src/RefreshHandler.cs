/// <summary>
/// Parameterless callback, registered through IFormulaContext.AddRefreshHandler.
/// </summary>
internal delegate void RefreshHandler();
