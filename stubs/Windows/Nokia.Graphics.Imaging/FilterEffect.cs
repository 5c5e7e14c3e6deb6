// Stand-in for the Nokia Imaging SDK's filter effect: an image provider holding a chain of filters.
using System.Collections.Generic;

namespace Nokia.Graphics.Imaging
{
    public interface IFilter
    {
    }

    public interface IImageProvider
    {
    }

    public sealed class FilterEffect : IImageProvider
    {
        public IEnumerable<IFilter> Filters { get; set; }
    }
}
