// Stand-in for Windows.Foundation's asynchronous operation shapes: each wraps a .NET Task.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Windows.Foundation
{
    public enum AsyncStatus { Started, Completed, Canceled, Error }

    public interface IAsyncInfo
    {
        AsyncStatus Status { get; }
    }

    public interface IAsyncAction : IAsyncInfo
    {
    }

    public interface IAsyncOperation<TResult> : IAsyncInfo
    {
        TResult GetResults();
    }

    public interface IAsyncActionWithProgress<TProgress> : IAsyncInfo
    {
    }

    public interface IAsyncOperationWithProgress<TResult, TProgress> : IAsyncInfo
    {
        TResult GetResults();
    }

    /// <summary>
    /// An operation over a task. With progress it starts when first awaited or turned into a
    /// task, so that the caller's cancellation and progress reach it.
    /// </summary>
    public class AsyncOperation<TResult, TProgress> : IAsyncOperation<TResult>, IAsyncAction,
        IAsyncOperationWithProgress<TResult, TProgress>, IAsyncActionWithProgress<TProgress>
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

        public AsyncStatus Status
        {
            get
            {
                var task = Start(CancellationToken.None, null);
                if (task.IsCanceled) return AsyncStatus.Canceled;
                if (task.IsFaulted) return AsyncStatus.Error;
                return task.IsCompleted ? AsyncStatus.Completed : AsyncStatus.Started;
            }
        }

        public TResult GetResults()
        {
            return Start(CancellationToken.None, null).GetAwaiter().GetResult();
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
