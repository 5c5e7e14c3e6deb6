/*
 * Thin wrappers over the task library for starting work, waiting and delaying. Run overloads go
 * through Task.Factory.StartNew, which uses the current scheduler rather than always the thread
 * pool. None returns an already completed task.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace WelneVio.Internals
{
    /// <summary>
    /// Wrapper to make cross-platform task usage possible without compiler directives.
    /// </summary>
    internal static class TaskHelper
    {
        public static Task Run(Action invoker)
        {
            return Task.Factory.StartNew(invoker);
        }
        public static Task Run(Action invoker, CancellationToken cancellationToken)
        {
            return Task.Factory.StartNew(invoker, cancellationToken);
        }

        public static Task<T> Run<T>(Func<T> invoker)
        {
            return Task.Factory.StartNew(invoker);
        }

        public static Task None()
        {
            // The no-op is run before it is returned, so the task is already complete.
            var task = new NoTask();
            task.RunSynchronously();
            return task;
        }

        public static Task<T> Run<T>(Func<T> invoker, CancellationToken cancellationToken)
        {
            return Task.Factory.StartNew(invoker, cancellationToken);
        }

        public static TaskScheduler IndependentScheduler
        {
            get { return TaskScheduler.Default; }
        }

        public static void WaitAll(Task[] tasks)
        {
            Task.WaitAll(tasks);
        }

        public static Task WhenAll(Task[] tasks)
        {
            // Blocks a pool thread until all tasks finish; if any fails, the returned task faults
            // with the AggregateException thrown by WaitAll.
            return Task.Factory.StartNew(() => Task.WaitAll(tasks));
        }

        public static Task Delay(TimeSpan delay)
        {
            return Delay(delay.TotalMilliseconds);
        }

        public static Task Delay(Double milliseconds)
        {
            // The cast truncates fractional milliseconds, e.g. 1500.7 waits 1500 ms.
            return Task.Delay((int) milliseconds);
        }
    }

    internal class NoTask : Task
    {
        /// <summary>
        /// Wraps an empty action.
        /// </summary>
        public NoTask() : base(() => {}) { }
    }
}
