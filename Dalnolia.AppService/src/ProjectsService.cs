/*
 * Stores projects as one list under the "projects" key through the base repository, and finds a
 * project by id or creates and saves a new one by name.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Dalnolia.Model;
using Dalnolia.Common.Storage;

namespace Dalnolia.AppService
{
    public class ProjectsService : RepositoryService<Project>
    {
        public ProjectsService(IStorageService storageService)
            : base(storageService, "projects")
        {
        }

        public async Task<Project> GetProjectAsync(Guid id)
        {
            var items = await GetAllAsync();
            // Yields null when no id matches, and throws if the list holds duplicate ids.
            return items.SingleOrDefault(p => p.Id == id);
        }

        public async Task<Project> CreateAsync(string name)
        {
            var project = new Project(name);
            await CreateAsync(project);
            return project;
        }
    }
}
