/*
 * Stores published videos as one list under the "published-videos" key and finds a video by its
 * id.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Dalnolia.Model;
using Dalnolia.Common.Storage;

namespace Dalnolia.AppService
{
    public class PublishedVideosService : RepositoryService<PublishedVideo>
    {
        public PublishedVideosService(IStorageService storageService)
            : base(storageService, "published-videos")
        {
        }

        public async Task<PublishedVideo> GetPublishedVideoAsync(Guid id)
        {
            var items = await GetAllAsync();
            // Null when nothing matches; a duplicate id makes SingleOrDefault throw.
            return items.SingleOrDefault(p => p.Id == id);
        }
    }
}
