/*
 * Looks up localized strings by key through a single ResourceLoader created with the service.
 */
using Windows.ApplicationModel.Resources;

namespace Dalnolia.Phone.AppService
{
    public class ResourceService : Dalnolia.AppService.IResourceService
    {
        private readonly ResourceLoader _resources = new ResourceLoader();


        public string GetResource(string resource)
        {
            return _resources.GetString(resource);
        }

    }

}
