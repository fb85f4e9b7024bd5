/*
 * Wraps a result that already exists in an IAsyncResult that reports itself complete, so callers
 * using the Begin/End pattern get it without waiting.
 */
using System;
using System.Threading;

namespace Talrotro.FunctionBuilder.Common.Async
{
    /// <summary>
    /// An IAsyncResult that is complete from the start and carries its result.
    /// </summary>
    public class GenericAsyncResult<T> : IAsyncResult
    {
        public static GenericAsyncResult<T> CreateImmediateResult(object asyncState, T result)
        {
            return new GenericAsyncResult<T> { AsyncState = asyncState, Result = result };
        }

        private ManualResetEvent _waitHandle;

        public T Result { get; private set; }

        public object AsyncState { get; private set; }

        /// <summary>
        /// The event is created only on first request and starts signalled, so any wait on it
        /// returns at once.
        /// </summary>
        public WaitHandle AsyncWaitHandle => _waitHandle ??= new ManualResetEvent(true);

        public bool CompletedSynchronously => true;

        public bool IsCompleted => true;
    }
}
