// Stands in for the Windows Phone SDK's UI thread dispatcher (System.Windows.Threading.Dispatcher)
// and for ObserveOnDispatcher of Rx's XAML library: one thread with its own
// SynchronizationContext, running posted work in order.
using System.Collections.Concurrent;
using System.Threading;
using System.Windows.Threading;

namespace System.Windows.Threading
{
    public class Dispatcher
    {
        private readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        private readonly Thread _thread;

        /// <summary>
        /// Host member: the UI thread's context, under which its work runs.
        /// </summary>
        public SynchronizationContext SynchronizationContext { get; private set; }

        internal Dispatcher()
        {
            SynchronizationContext = new DispatcherSynchronizationContext(this);
            _thread = new Thread(Run) { IsBackground = true, Name = "UI thread" };
            _thread.Start();
        }

        public bool CheckAccess()
        {
            return Thread.CurrentThread == _thread;
        }

        public void BeginInvoke(Action action)
        {
            // The SDK's BeginInvoke also takes a delegate with arguments and returns a
            // DispatcherOperation; this one takes only an Action and returns nothing.
            _queue.Add(action);
        }

        private void Run()
        {
            SynchronizationContext.SetSynchronizationContext(SynchronizationContext);
            foreach (var action in _queue.GetConsumingEnumerable())
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Application.RaiseUnhandledException(e);
                }
            }
        }

        private class DispatcherSynchronizationContext : SynchronizationContext
        {
            private readonly Dispatcher _dispatcher;

            public DispatcherSynchronizationContext(Dispatcher dispatcher)
            {
                _dispatcher = dispatcher;
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                _dispatcher.BeginInvoke(() => d(state));
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                if (_dispatcher.CheckAccess())
                {
                    d(state);
                    return;
                }

                using (var done = new ManualResetEventSlim())
                {
                    _dispatcher.BeginInvoke(() =>
                    {
                        try { d(state); }
                        finally { done.Set(); }
                    });
                    done.Wait();
                }
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }
        }
    }
}

namespace System.Reactive.Linq
{
    public static class DispatcherObservable
    {
        public static IObservable<TSource> ObserveOnDispatcher<TSource>(this IObservable<TSource> source)
        {
            return source.ObserveOn(Windows.Deployment.Current.Dispatcher.SynchronizationContext);
        }
    }
}
