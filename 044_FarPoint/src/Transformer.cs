/// <summary>
/// Generic one-argument delegate mapping a TInput to a TResult.
/// </summary>
internal delegate TResult Transformer<TInput, TResult>(TInput input);
