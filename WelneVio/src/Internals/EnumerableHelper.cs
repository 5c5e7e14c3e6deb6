using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace WelneVio.Internals
{
    static class EnumerableHelper
    {
        public static async Task AsAwaitable<T>(this IEnumerable<T> collection, Action<T> invoker)
        {
            // An existing List is reused without copying. Any other sequence is materialised once,
            // on the calling thread.
            var collectionItems = collection as List<T> ?? collection.ToList(); //if it's already a list, don't cast it into one

            // Items are processed one after another on a single thread-pool task, not
            // concurrently.
            await Task.Run(() =>
            {
                foreach (var item in collectionItems)
                {
                    invoker(item);
                }
            });
        }

        /// <summary>
        /// Despite the name, this is also one sequential task. Exceptions surface through the
        /// returned Task.
        /// </summary>
        public static Task AsParallelTasks<T>(this IEnumerable<T> collection, Action<T> invoker)
        {
            var collectionItems = collection as List<T> ?? collection.ToList(); //if it's already a list, don't cast it into one
            return Task.Run(() =>
            {
                foreach (var item in collectionItems)
                {
                    invoker(item);
                }
            });
        }
    }
}
