namespace Core.Reactive
{
  using System;

  /// <summary>An interface defining an event argument type adapter.
  /// <para/>Originally an <c>EventArgsAdapter</c> designed for implicit conversion
  /// using a delegated conversion factory, but designed as a helper
  /// to support <see cref="FromAsyncCompletion.ObservableAsync{TOperation,TEventArgs}"/>.
  /// </summary>
  public interface ICompletionAdapter<TEventArgs, TResult>
  {
    /// <summary>Gets the result value.</summary>
    /// <param name="args">The event argument.</param>
    /// <returns>The operation result value.</returns>
    TResult GetResult(TEventArgs args);

    /// <summary>Gets the error exception.</summary>
    /// <param name="args">The event argument.</param>
    /// <returns>The operation error exception; or <c>null</c>.</returns>
    Exception GetException(TEventArgs args);

    /// <summary>Gets a value indicating whether the operation was cancelled.</summary>
    /// <param name="args">The event argument.</param>
    /// <returns>
    /// <c>true</c> if the operation was cancelled; otherwise, returns <c>false</c> 
    /// to indicate normal operational completion.
    /// </returns>
    bool GetIsCancelled(TEventArgs args);
  }
}
