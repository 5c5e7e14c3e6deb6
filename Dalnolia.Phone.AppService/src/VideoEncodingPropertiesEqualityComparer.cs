/*
 * Compares video encoding properties by resolution alone, ignoring every other property, e.g. for
 * removing duplicate resolutions.
 */
using System.Collections.Generic;
using Windows.Foundation;
using Windows.Media.MediaProperties;

namespace Dalnolia.Phone.AppService
{
    public class VideoEncodingPropertiesEqualityComparer : IEqualityComparer<VideoEncodingProperties>
    {
        public bool Equals(VideoEncodingProperties x, VideoEncodingProperties y)
        {
            // Two nulls are equal, and a single null is unequal to anything.
            if (x == null && y == null)
            {
                return (true);
            }

            if (x == null || y == null)
            {
                return (false);
            }

            if (!(x.Width == y.Width && x.Height == y.Height))
            {
                return (false);
            }

            return (true);
        }

        public int GetHashCode(VideoEncodingProperties obj)
        {
            // The hash uses only width and height, matching Equals, so equal resolutions hash
            // alike; a null obj throws.
            var size = new Size(obj.Width, obj.Height);

            return (size.GetHashCode());
        }
    }
}
