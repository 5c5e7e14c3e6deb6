/*
 * Keyed asynchronous storage: read a value or create it, and save one.
 */
using System;
using System.Threading.Tasks;

namespace Dalnolia.Common.Storage
{
    public interface IStorageService
    {
        Task<T> GetOrCreateAsync<T>(string key, Func<Task<T>> create);

        Task SaveAsync<T>(string key, T value);
    }
}
