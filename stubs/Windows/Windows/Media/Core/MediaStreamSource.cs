// Stand-in for Windows.Media.Core's media sources: a preview source that knows the length of what it plays.
using System;

namespace Windows.Media.Core
{
    public interface IMediaSource
    {
    }

    public sealed class MediaStreamSource : IMediaSource
    {
        internal MediaStreamSource(TimeSpan duration)
        {
            Duration = duration;
        }

        internal TimeSpan Duration { get; private set; }
    }
}
