namespace Core.Reactive
{
  using System;
  using System.Collections.ObjectModel;
  using System.Collections.Specialized;
  using System.Reactive.Disposables;

  /// <summary>
  /// Provides extensions to simplify observing
  /// <see cref="INotifyCollectionChanged.CollectionChanged"/>
  /// events.
  /// </summary>
  public static class NotifyCollectionChangedExtensions
  {
    /// <summary>
    /// Invokes the specified action whenever the provided
    /// <see cref="ObservableCollection{T}"/>
    /// source observable's
    /// <see cref="INotifyCollectionChanged.CollectionChanged"/>
    /// event is raised. Returns a
    /// <see cref="IDisposable"/> object used to unsubscribe
    /// from the source observable.
    /// </summary>
    /// <remarks>
    /// This extension exists to simplify subscribing/observing
    /// <see cref="ObservableCollection{T}"/>
    /// objects, and other
    /// <see cref="INotifyCollectionChanged.CollectionChanged"/>
    /// implementations, and ensuring subscribers unsubscribe.
    /// Example:
    /// <code lang="cs">
    ///
    /// &#47;// Also class DebugHelper { &#47;* ... *&#47; } - not shown
    /// class SomeViewModel
    /// {{
    ///   ObservableCollection&lt;string&gt; _metrics;
    ///   IDisposable _metricsSubscription;
    ///
    ///   public SomeViewModel() {{
    ///     _metrics = new ObservableCollection&lt;string&gt;();
    ///     _metricsSubscription =
    ///       _metrics.OnCollectionChanged(
    ///         metrics => DebugHelper.DisplayMetrics(metrics));
    ///   }}
    ///
    ///   public void Dispose() {{
    ///     _metricsSubscription.Dispose();
    ///   }}
    /// }}
    /// </code>
    /// </remarks>
    /// <typeparam name="T">The type of items in the collection. </typeparam>
    /// <param name="source">The collection to observe.</param>
    /// <param name="action">
    /// The operation to execute whenever the collection is modified.
    /// </param>
    /// <returns>
    /// An <see cref="IDisposable"/> used to cancel the observation.
    /// </returns>
    public static IDisposable OnCollectionChanged<T>(
      this ObservableCollection<T> source,
      Action<ObservableCollection<T>> action)
    {
      // The handler is held in a local so that the dispose action removes this same delegate
      // instance; a new lambda there would not match and the subscription would stay attached.
      var handler = new NotifyCollectionChangedEventHandler((s, e) =>
      {
        // The action receives the collection itself, not the event arguments, so it sees the state
        // after the change but not which items were added or removed.
        action(source);
      });
      // Until the returned handle is disposed, the collection's event keeps a reference to the
      // handler and through it to the action and its captured state.
      source.CollectionChanged += handler;
      // Disposable.Create runs the removal on the first Dispose only, so disposing the handle
      // twice does not detach anything further.
      return Disposable.Create(() =>
      {
        // NOTE: Disposable only gets disposed once
        source.CollectionChanged -= handler;
      });
    }
  }
}
