// Stand-in for Windows.Media.Effects' video effect definitions: the effect's class id and its properties.
using Windows.Foundation.Collections;

namespace Windows.Media.Effects
{
    public interface IVideoEffectDefinition
    {
        string ActivatableClassId { get; }
        IPropertySet Properties { get; }
    }

    public sealed class VideoEffectDefinition : IVideoEffectDefinition
    {
        public VideoEffectDefinition(string activatableClassId, IPropertySet props)
        {
            ActivatableClassId = activatableClassId;
            Properties = props;
        }

        public string ActivatableClassId { get; private set; }

        public IPropertySet Properties { get; private set; }
    }
}
