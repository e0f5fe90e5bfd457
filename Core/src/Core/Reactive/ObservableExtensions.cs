/*
 * Turns a sequence of inputs into an observable of per-item results by running one event-based
 * asynchronous operation at a time. A single handler is attached to the completion event. Each
 * time it fires, the outcome is wrapped as cancelled, failed or successful and pushed to a
 * Subject, and then the next item is started. When the items run out, the subject completes and
 * the handler is detached. Work begins inside the call, before anyone subscribes, and a Subject
 * does not replay results pushed before subscription.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Reactive.Subjects;

namespace Core.Reactive
{
    public static class ObservableExtensions
    {
        public static IObservable<IOperationResult<TResult>> SelectFromAsyncEventPattern<TSource, TResult, TDelegate, TEventArgs>(
            this IEnumerable<TSource> source,
            Action<TSource> run,
            Func<EventHandler<TEventArgs>, TDelegate> conversion,
            Action<TDelegate> subscribe,
            Action<TDelegate> unsubscribe,
            ICompletionAdapter<TEventArgs, TResult> adapter)
            where TEventArgs : EventArgs
        {
            // The enumerator lives on in the handler's closure and is advanced from there, which
            // chains the items strictly one after another.
            var enumerator = source.GetEnumerator();
            if(!enumerator.MoveNext())
            {
                // An empty source starts no work and yields a sequence that completes immediately.
                return Observable.Empty<IOperationResult<TResult>>();
            }

            var subject = new Subject<IOperationResult<TResult>>();
            // Declared before the handler so that the lambda can capture it and later unsubscribe
            // exactly the delegate that was subscribed.
            TDelegate convertedHandler = default(TDelegate);
            EventHandler<TEventArgs> handler =
                (s, e) =>
                    {
                        // Cancellation is tested before the error, so cancelled args produce the
                        // shared Cancelled result even if they also carry an exception.
                        var isCancelled = adapter.GetIsCancelled(e);
                        if (isCancelled)
                        {
                            subject.OnNext(OperationResult<TResult>.Cancelled);
                        }
                        else
                        {
                            var error = adapter.GetException(e);
                            if(error != null)
                            {
                                subject.OnNext(new OperationResult<TResult>(error));
                            }
                            else
                            {
                                var result = adapter.GetResult(e);
                                subject.OnNext(new OperationResult<TResult>(result));
                            }
                        }

                        // Each result is published before the next item starts, so subscribers see
                        // results in source order.
                        if (enumerator.MoveNext())
                        {
                            run(enumerator.Current);
                        }
                        else
                        {
                            subject.OnCompleted();
                            unsubscribe(convertedHandler);
                        }
                    };

            convertedHandler = conversion(handler);
            subscribe(convertedHandler);
            // Only the first item is started here; every later item is started from the handler.
            run(enumerator.Current);

            return subject;
        }

        /// <summary>
        /// Convenience overload that wraps the three lambdas in an AnonymousCompletionAdapter and
        /// delegates to the adapter version.
        /// </summary>
        public static IObservable<IOperationResult<TResult>> SelectFromAsyncEventPattern<TSource, TResult, TDelegate, TEventArgs>(
            this IEnumerable<TSource> source,
            Action<TSource> run,
            Func<EventHandler<TEventArgs>, TDelegate> conversion,
            Action<TDelegate> subscribe,
            Action<TDelegate> unsubscribe,
            Func<TEventArgs, TResult> getResult,
            Func<TEventArgs, Exception> getException,
            Func<TEventArgs, bool> getIsCancelled)
            where TEventArgs : EventArgs
        {
            return source.SelectFromAsyncEventPattern(run, conversion, subscribe, unsubscribe, new AnonymousCompletionAdapter<TEventArgs, TResult>(getResult, getException, getIsCancelled));
        }
    }
}
