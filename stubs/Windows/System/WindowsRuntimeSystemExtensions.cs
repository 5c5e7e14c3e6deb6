// Stand-in for System.WindowsRuntimeSystemExtensions: await and AsTask over Windows.Foundation operations.
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Windows.Foundation;

namespace System
{
    public static class WindowsRuntimeSystemExtensions
    {
        static Task<TResult> Start<TResult>(object operation, CancellationToken cancellationToken, object progress)
        {
            var start = operation.GetType().GetMethod("Start");
            return (Task<TResult>)start.Invoke(operation, new[] { cancellationToken, progress });
        }

        public static Task<TResult> AsTask<TResult>(this IAsyncOperation<TResult> operation)
        {
            return Start<TResult>(operation, CancellationToken.None, null);
        }

        public static Task<TResult> AsTask<TResult>(this IAsyncOperation<TResult> operation, CancellationToken cancellationToken)
        {
            return Start<TResult>(operation, cancellationToken, null);
        }

        public static Task AsTask(this IAsyncAction action)
        {
            return Start<bool>(action, CancellationToken.None, null);
        }

        public static Task AsTask(this IAsyncAction action, CancellationToken cancellationToken)
        {
            return Start<bool>(action, cancellationToken, null);
        }

        public static Task<TResult> AsTask<TResult, TProgress>(this IAsyncOperationWithProgress<TResult, TProgress> operation)
        {
            return Start<TResult>(operation, CancellationToken.None, null);
        }

        public static Task<TResult> AsTask<TResult, TProgress>(this IAsyncOperationWithProgress<TResult, TProgress> operation,
            CancellationToken cancellationToken, IProgress<TProgress> progress)
        {
            return Start<TResult>(operation, cancellationToken, progress);
        }

        public static Task AsTask<TProgress>(this IAsyncActionWithProgress<TProgress> action,
            CancellationToken cancellationToken, IProgress<TProgress> progress)
        {
            return Start<bool>(action, cancellationToken, progress);
        }

        public static TaskAwaiter<TResult> GetAwaiter<TResult>(this IAsyncOperation<TResult> operation)
        {
            return operation.AsTask().GetAwaiter();
        }

        public static TaskAwaiter GetAwaiter(this IAsyncAction action)
        {
            return action.AsTask().GetAwaiter();
        }

        public static TaskAwaiter<TResult> GetAwaiter<TResult, TProgress>(this IAsyncOperationWithProgress<TResult, TProgress> operation)
        {
            return operation.AsTask().GetAwaiter();
        }

        public static TaskAwaiter GetAwaiter<TProgress>(this IAsyncActionWithProgress<TProgress> action)
        {
            return ((Task)Start<bool>(action, CancellationToken.None, null)).GetAwaiter();
        }

        public static IAsyncAction AsAsyncAction(this Task task)
        {
            return new AsyncOperation<bool, double>(task.ContinueWith(t => { t.GetAwaiter().GetResult(); return true; }));
        }

        public static IAsyncOperation<TResult> AsAsyncOperation<TResult>(this Task<TResult> task)
        {
            return new AsyncOperation<TResult, double>(task);
        }
    }
}
