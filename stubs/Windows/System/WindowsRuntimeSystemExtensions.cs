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
            // The operation needs a public Start method that returns the task, as this stub's
            // operations have; otherwise the call fails, whereas .NET's AsTask accepts any Windows
            // Runtime operation.
            var start = operation.GetType().GetMethod("Start");
            return (Task<TResult>)start.Invoke(operation, new[] { cancellationToken, progress });
        }

        public static Task<TResult> AsTask<TResult>(this IAsyncOperation<TResult> operation)
        {
            return Start<TResult>(operation, CancellationToken.None, null);
        }

        public static Task AsTask(this IAsyncAction action)
        {
            return Start<bool>(action, CancellationToken.None, null);
        }

        public static Task<TResult> AsTask<TResult, TProgress>(this IAsyncOperationWithProgress<TResult, TProgress> operation,
            CancellationToken cancellationToken, IProgress<TProgress> progress)
        {
            return Start<TResult>(operation, cancellationToken, progress);
        }

        public static TaskAwaiter<TResult> GetAwaiter<TResult>(this IAsyncOperation<TResult> operation)
        {
            return operation.AsTask().GetAwaiter();
        }

        public static TaskAwaiter GetAwaiter(this IAsyncAction action)
        {
            return action.AsTask().GetAwaiter();
        }

        public static IAsyncAction AsAsyncAction(this Task task)
        {
            return new AsyncOperation<bool, double>(task.ContinueWith(t => { t.GetAwaiter().GetResult(); return true; }));
        }
    }
}
