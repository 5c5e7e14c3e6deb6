/*
 * Keeps one list of items in memory, loaded lazily from storage under a key that the subclass
 * chooses. Each operation first gets the list through GetAllAsync, changes that same list in
 * place, then writes the whole list back under the key.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Dalnolia.Common.Storage;

namespace Dalnolia.AppService
{
    public abstract class RepositoryService<T>
    {
        readonly IStorageService _storageService;
        IList<T> _items;
        string _key;

        public RepositoryService(IStorageService storageService, string key)
        {
            _storageService = storageService;
            _key = key;
        }

        public virtual async Task<IList<T>> GetAllAsync()
        {
            // The list loads only once; later calls return the same instance, so callers' changes
            // show up in every later call.
            if (_items == null)
                _items = await _storageService.GetOrCreateAsync(_key, CreateDefaultItemsAsync);

            return _items;
        }

        public virtual async Task CreateAsync(T item)
        {
            var items = await GetAllAsync();
            items.Add(item);
            await SaveAsync();
        }

        public virtual async Task SaveAsync()
        {
            var items = await GetAllAsync();
            await _storageService.SaveAsync(_key, items);
        }

        public virtual async Task DeleteAsync(T item)
        {
            var items = await GetAllAsync();
            // If the item is absent, nothing is removed, but the list is still saved.
            items.Remove(item);
            await SaveAsync();
        }

        protected virtual Task<IList<T>> CreateDefaultItemsAsync()
        {
            return Task.FromResult<IList<T>>(new List<T>());
        }
    }
}
