// Stand-in for Windows.Foundation's asynchronous operation shapes: each wraps a .NET Task.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Windows.Foundation
{
    /// <summary>
    /// Empty in this stub, unlike WinRT, where it has Completed and GetResults and, through
    /// IAsyncInfo, Status and Cancel.
    /// </summary>
    public interface IAsyncAction
    {
    }

    public interface IAsyncOperation<TResult>
    {
    }

    /// <summary>
    /// Empty here too, though WinRT's version also carries a Progress handler.
    /// </summary>
    public interface IAsyncOperationWithProgress<TResult, TProgress>
    {
    }

    /// <summary>
    /// An operation over a task. With progress it starts when first awaited or turned into a
    /// task, so that the caller's cancellation and progress reach it.
    /// </summary>
    public class AsyncOperation<TResult, TProgress> : IAsyncOperation<TResult>, IAsyncAction,
        IAsyncOperationWithProgress<TResult, TProgress>
    {
        readonly Func<CancellationToken, IProgress<TProgress>, Task<TResult>> _start;
        Task<TResult> _task;

        public AsyncOperation(Func<CancellationToken, IProgress<TProgress>, Task<TResult>> start)
        {
            _start = start;
        }

        public AsyncOperation(Task<TResult> task)
        {
            _task = task;
        }

        public Task<TResult> Start(CancellationToken cancellationToken, IProgress<TProgress> progress)
        {
            lock (this)
            {
                if (_task == null)
                    _task = _start(cancellationToken, progress);
                return _task;
            }
        }
    }

    public static class AsyncOperation
    {
        public static AsyncOperation<T, double> From<T>(Task<T> task)
        {
            return new AsyncOperation<T, double>(task);
        }

        public static AsyncOperation<T, double> Run<T>(Func<Task<T>> start)
        {
            return new AsyncOperation<T, double>(Task.Run(start));
        }

        public static AsyncOperation<bool, double> Run(Func<Task> start)
        {
            return new AsyncOperation<bool, double>(Task.Run(async () => { await start(); return true; }));
        }

        public static AsyncOperation<T, TProgress> WithProgress<T, TProgress>(Func<CancellationToken, IProgress<TProgress>, Task<T>> start)
        {
            return new AsyncOperation<T, TProgress>(start);
        }
    }
}
