/*
 * Returns where the first non-title clip starts in the composition, or else the first clip's
 * start; with no clips, Clips[0] throws.
 */
using System;
using System.Linq;
using Windows.Media.Editing;

namespace Dalnolia.Phone.AppService
{
    public static class MediaCompositionExtensions
    {
        public static TimeSpan GetThumbnailPoint(this MediaComposition composition)
        {
            var clip = composition.Clips.FirstOrDefault(c => !CompositionService.IsTitleClip(c)) ?? composition.Clips[0];
            return clip.StartTimeInComposition;
        }
    }
}
