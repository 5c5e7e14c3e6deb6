namespace Dalnolia.Phone.Common.Extensions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    /// <summary>
    ///     Provides extension methods for enumerables containing async methods.
    /// </summary>
    public static class AsyncEnumerableExtensions
    {
        /// <summary>
        ///     Works like IEnumerable.Select, except with an async selector function. Waits for all tasks to finish.
        /// </summary>
        /// <typeparam name="TSource">Type of source elements.</typeparam>
        /// <typeparam name="TResult">Type of result elements.</typeparam>
        /// <param name="values">Source elements.</param>
        /// <param name="asyncSelector">Async selector function.</param>
        public static async Task<IEnumerable<TResult>> SelectAsync<TSource, TResult>(this IEnumerable<TSource> values, Func<TSource, Task<TResult>> asyncSelector)
        {
            // Task.WhenAll keeps the source order in its result array, so result i belongs to
            // element i even when tasks finish out of order. The source is enumerated once, and
            // every selector call starts before any is awaited, so the calls run concurrently.
            return await Task.WhenAll(values.Select(asyncSelector));
        }

        /// <summary>
        ///     Works like IEnumerable.Select, except with an async selector function. Waits for all tasks to finish.
        /// </summary>
        /// <typeparam name="TSource">Type of source elements.</typeparam>
        /// <typeparam name="TResult">Type of result elements.</typeparam>
        /// <param name="values">Source elements.</param>
        /// <param name="asyncSelector">Async selector function.</param>
        public static async Task<IEnumerable<TResult>> SelectAsync<TSource, TResult>(this IEnumerable<TSource> values, Func<TSource, int, Task<TResult>> asyncSelector)
        {
            // The selector gets each element's zero-based position, as with the indexed Select
            // overload. For example, with three elements it is called with 0, 1 and 2, and the
            // results come back in that order.
            return await Task.WhenAll(values.Select(asyncSelector));
        }

        /// <summary>
        ///     Works like Task.WhenAll, but for enumerable. Chains task and source, so we can combine both orders.
        /// </summary>
        /// <example>
        ///         var submitTasks = results.WhenAllAsync(SubmitQuestionsAsync);
        ///         var unlockTasks = (await submitTasks).Where(t => t.ExercisesResult != null).WhenAllAsync(UnlockAchievmentsAsync);
        ///         await Task.WhenAll(
        ///             updateTasks,
        ///             unlockTasks);
        /// </example>
        /// <typeparam name="T">Source type.</typeparam>
        /// <param name="values">Source elements.</param>
        /// <param name="asyncMethod">Async method.</param>
        /// <returns>Wrapper task.</returns>
        public static Task WhenAllAsync<T>(this IEnumerable<T> values, Func<T, Task> asyncMethod)
        {
            // The tasks are built and all started right away, and none are awaited one at a time.
            // If several fail, awaiting the returned task rethrows only the first exception, and
            // the rest stay on the task's AggregateException.
            return Task.WhenAll(values.Select(asyncMethod));
        }

        /// <summary>
        ///     Works like Task.WhenAll, but for enumerable. Chains task and source, so we can combine both orders.
        /// </summary>
        /// <example>
        ///         var submitTasks = results.WhenAllAsync(SubmitQuestionsAsync);
        ///         var unlockTasks = (await submitTasks).Where(t => t.ExercisesResult != null).WhenAllAsync(UnlockAchievmentsAsync);
        ///         await Task.WhenAll(
        ///             updateTasks,
        ///             unlockTasks);
        /// </example>
        /// <typeparam name="T">Source type.</typeparam>
        /// <param name="values">Source elements.</param>
        /// <param name="asyncMethod">Async method.</param>
        /// <returns>Wrapper task.</returns>
        public static Task WhenAllAsync<T>(this IEnumerable<T> values, Func<T, int, Task> asyncMethod)
        {
            // The method gets each element's zero-based position. If the source is empty, the
            // returned task is already complete.
            return Task.WhenAll(values.Select(asyncMethod));
        }
    }
}
