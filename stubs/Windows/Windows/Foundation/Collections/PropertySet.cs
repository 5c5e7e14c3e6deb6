// Stand-in for Windows.Foundation.Collections' property sets: string-keyed maps of values.
using System.Collections.Generic;

namespace Windows.Foundation.Collections
{
    public interface IPropertySet : IDictionary<string, object>
    {
    }

    /// <summary>
    /// There is no MapChanged event here, unlike the observable Windows PropertySet.
    /// </summary>
    public sealed class PropertySet : Dictionary<string, object>, IPropertySet
    {
        public void Add(KeyValuePair<string, object> item)
        {
            Add(item.Key, item.Value);
        }
    }

    public sealed class ValueSet : Dictionary<string, object>, IPropertySet
    {
    }
}
