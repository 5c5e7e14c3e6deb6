/*
 * Holds a fixed catalogue of four transitions, built once with localized names, and serves the
 * whole list or a single entry by id.
 */
using System.Collections.Generic;
using System.Linq;
using Dalnolia.Model;

namespace Dalnolia.Phone.AppService
{
    public class TransitionsService
    {
        private readonly IList<Transition> _transitions;
        
        public TransitionsService(Dalnolia.AppService.IResourceService resourceService)
        {
            // Ids are the TransitionType values cast to int. None gets no ThumbnailUri. Names are
            // looked up only here, so they keep the language that was active at construction.
            _transitions = new List<Transition>
            {
                new Transition { Id = (int)TransitionType.None, Name = resourceService.GetResource("TransitionNone")},
                new Transition { Id = (int)TransitionType.CrossFade, Name = resourceService.GetResource("TransitionCrossFade"), ThumbnailUri = "ms-appx:///resources/images/effects/01.jpg"},
                new Transition { Id = (int)TransitionType.WipeLeft, Name = resourceService.GetResource("TransitionWipeLeft"), ThumbnailUri = "ms-appx:///resources/images/effects/02.jpg"},
                new Transition { Id = (int)TransitionType.WipeTop, Name = resourceService.GetResource("TransitionWipeTop"), ThumbnailUri = "ms-appx:///resources/images/effects/03.jpg"}
            };
        }

        public IList<Transition> GetTransitions()
        {
            // Callers get the stored list itself, so any change they make shows up in every later
            // call.
            return _transitions;
        }

        public Transition GetTransition(int id)
        {
            // Returns null for an unknown id, and throws InvalidOperationException if more than
            // one entry has the id.
            return _transitions.SingleOrDefault(t => t.Id == id);
        }
    }
}
