namespace Core.Reactive
{
  using System;

  /// <summary>
  /// Provides asynchronous operation result information.
  /// </summary>
  /// <typeparam name="T">The type of the result value.</typeparam>
  public interface IOperationResult<T>
  {
    /// <summary>
    /// Gets a value indicating whether the operation was user-cancelled.
    /// </summary>
    /// <value><c>true</c> if the operation was cancelled; otherwise, <c>false</c>.</value>
    /// <remarks>
    /// If the operation is cancelled, <see cref="Value"/> should return 
    /// <c>default(T)</c>; otherwise, the <see cref="Value"/> should return 
    /// the result.
    /// </remarks>
    bool IsCancelled { get; }
    /// <summary>
    /// Gets the result value.
    /// </summary>
    /// <value>The result value. If <see cref="IsCancelled"/> is true, the <see cref="Value"/> should
    /// ideally return <c>default(T)</c>, to indicate a nill result.</value>
    T Value { get; }
    /// <summary>
    /// Gets the error information.
    /// </summary>
    /// <value>Error information; null if there were no errors.</value>
    Exception Error { get; }
  }
}
