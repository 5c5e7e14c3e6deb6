/*
 * Message holding the MediaComposition passed to its constructor, exposed read-only; the reference
 * is stored as given.
 */
using Windows.Media.Editing;

namespace Dalnolia.Phone.App.Messages
{
    public class CompositionChangedMessage
    {
        private readonly MediaComposition _composition;

        public CompositionChangedMessage(MediaComposition composition)
        {
            _composition = composition;
        }

        public MediaComposition Composition
        {
            get { return _composition; }
        }
    }
}
