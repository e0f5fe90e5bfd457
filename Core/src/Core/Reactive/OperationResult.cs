/*
 * Holds one of three outcomes of an operation: a value, an exception, or cancellation. Value
 * throws InvalidOperationException for anything other than success, and attaches the error as the
 * inner exception. Cancelled is one shared instance per T, built by the static constructor through
 * the private constructor.
 */
using System;

namespace Core.Reactive
{
    public class OperationResult<T> : IOperationResult<T>
    {
        public static readonly OperationResult<T> Cancelled;

        private readonly T _value;

        public bool IsCancelled { get; private set; }
        /// <summary>
        /// Gets the value if occurred.
        /// </summary>
        /// <exception cref="InvalidOperationException">Operation was cancelled or error occurred.</exception>
        public T Value
        {
            get
            {
                if (IsCancelled) throw new InvalidOperationException("Operation was cancelled.");
                if(Error != null) throw new InvalidOperationException("Unable to get result when error occurred.", Error);

                return _value;
            }
        }

        public Exception Error { get; private set; }

        public OperationResult(T value)
        {
            _value = value;
        }

        /// <summary>
        /// Passing a null error produces a result that looks like a success holding default(T).
        /// </summary>
        public OperationResult(Exception error)
        {
            Error = error;
        }

        private OperationResult()
        {
            IsCancelled = true;
        }

        static OperationResult()
        {
            Cancelled = new OperationResult<T>();
        }
    }
}
