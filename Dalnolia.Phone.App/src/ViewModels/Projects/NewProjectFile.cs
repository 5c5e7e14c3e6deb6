/*
 * Pairs a picked storage file with an optional Effect for a new project. The one-argument
 * constructor leaves the effect null, so readers of Effect must allow for null.
 */
using Dalnolia.Model;
using Windows.Storage;

namespace Dalnolia.Phone.App.ViewModels.Projects
{
    public class NewProjectFile
    {
        private readonly Effect _effect;
        private readonly StorageFile _file;

        public NewProjectFile(StorageFile file) : this(file, null)
        {

        }

        public NewProjectFile(StorageFile file, Effect effect)
        {
            _file = file;
            _effect = effect;
        }

        public StorageFile File { get { return _file; } }
        public Effect Effect { get { return _effect; } }
    }
}
