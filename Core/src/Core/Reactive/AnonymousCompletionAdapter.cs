/*
 * Implements ICompletionAdapter by forwarding each of its three questions to a function given at
 * construction. Callers can therefore describe how to read the result, the error and the
 * cancellation flag from event args with lambdas instead of writing a dedicated class. The lambda
 * overload in ObservableExtensions builds one of these.
 */
using System;

namespace Core.Reactive
{
    public class AnonymousCompletionAdapter<TEventArgs, TResult> : ICompletionAdapter<TEventArgs, TResult>
    {
        private readonly Func<TEventArgs, TResult> _getResult;
        private readonly Func<TEventArgs, Exception> _getException;
        private readonly Func<TEventArgs, bool> _getIsCancelled;

        public AnonymousCompletionAdapter(Func<TEventArgs, TResult> getResult, Func<TEventArgs, Exception> getException, Func<TEventArgs, bool> getIsCancelled)
        {
            _getResult = getResult;
            _getException = getException;
            _getIsCancelled = getIsCancelled;
        }

        public TResult GetResult(TEventArgs args)
        {
            return _getResult(args);
        }

        public Exception GetException(TEventArgs args)
        {
            return _getException(args);
        }

        public bool GetIsCancelled(TEventArgs args)
        {
            return _getIsCancelled(args);
        }
    }
}
