/*
 * Keeps a catalogue of five video effects with ids 0 to 4. Each has a localised name from the
 * resource service and a preview image URI, and ids 1 to 4 also pass an activatable class id.
 * CreateClipEffect turns a catalogue effect into a VideoEffectDefinition and tags its properties
 * with Type = "Clip". IsClipEffect reads that tag back, so it recognises definitions built by
 * CreateClipEffect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dalnolia.Common.Extensions;
using Dalnolia.Model;
using Dalnolia.AppService;
using Nokia.Graphics.Imaging;
using Windows.Foundation.Collections;
using Windows.Media.Effects;
using Windows.Storage;

namespace Dalnolia.Phone.AppService
{
    public class EffectsService
    {
        public static class EffectTypes
        {
            /// <summary>
            /// These values are stored under PropertyKeys.Type in an effect definition's property
            /// set.
            /// </summary>
            public const string Clip = "Clip";
            public const string TransitionBegin = "TransitionBegin";
            public const string TransitionEnd = "TransitionEnd";
        }

        public static class PropertyKeys
        {
            public const string Type = "Type";
        }

        private readonly IList<Effect> _effects;

        public EffectsService(IResourceService resourceService)
        {
            // The ids must stay unique, because GetEffect uses SingleOrDefault, which throws when
            // two entries share an id. Id 0 is built without the class id argument.
            _effects = new List<Effect>
            {
                new Effect(0, resourceService.GetResource("EffectNone"), "ms-appx:///resources/images/effects/none.jpg"),
                new Effect(1, resourceService.GetResource("EffectGrayscale"), "ms-appx:///resources/images/effects/greyscale.jpg", "GrayscaleTransform.GrayscaleEffect"),
                new Effect(2, resourceService.GetResource("EffectVintage"), "ms-appx:///resources/images/effects/vintage.jpg", "VintageFilter.VintageEffect"),
                new Effect(3, resourceService.GetResource("EffectSepia"), "ms-appx:///resources/images/effects/sepia.jpg", "SepiaTransform.SepiaEffect"),
                new Effect(4, resourceService.GetResource("EffectVignette"), "ms-appx:///resources/images/effects/vignette.jpg", "ImagingEffects.VignetteFilterEffect"),
            };
        }

        /// <summary>
        /// Build a FilterEffect that can have more than one filter whilst have an IImageProvider.
        /// </summary>
        /// <param name="filterFactories">The filter or filters you'd like manipulate the image.</param>
        private static IDictionary<string, object> BuildFilterEffect(params Func<IFilter>[] filterFactories)
        {
            // Each factory is invoked once, in order, so every call gets new filter instances. All
            // of them go into one FilterEffect.
            var filters = (from ff in filterFactories select ff.Invoke()).ToArray();
            return new Dictionary<string, object> { { "IImageProviders", new List<IImageProvider> { new FilterEffect { Filters = filters } } } };
        }

        public IList<Effect> GetEffects()
        {
            return _effects;
        }

        public Effect GetEffect(int id)
        {
            // Returns null when no effect has the id.
            return _effects.SingleOrDefault(e => e.Id == id);
        }

        public IVideoEffectDefinition CreateClipEffect(Effect effect)
        {
            var ps = new PropertySet();
            // Effects without a Properties dictionary still get a property set, which then holds
            // only the Type tag.
            if (effect.Properties != null)
            {
                foreach (var key in effect.Properties.Keys)
                    ps.Add(key, effect.Properties[key]);
            }
            // Written after the copy, so it overwrites any Type value that came from
            // effect.Properties.
            ps[PropertyKeys.Type] = EffectTypes.Clip;
            return new VideoEffectDefinition(effect.ActivatableClassId, ps);
        }

        public bool IsClipEffect(IVideoEffectDefinition effect)
        {
            // Checking for the key first avoids a lookup failure on definitions built elsewhere
            // without a Type entry.
            if (effect.Properties == null || !effect.Properties.ContainsKey(PropertyKeys.Type))
                return false;
            // The stored value is compared through ToString against "Clip"; any other Type value
            // returns false.
            return effect.Properties[PropertyKeys.Type].ToString() == EffectTypes.Clip;
        }
    }
}
