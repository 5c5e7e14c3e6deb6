/*
 * Copies every entry of a string-keyed dictionary into a new Windows Runtime property set.
 */
using System.Collections.Generic;
using Dalnolia.Common.Extensions;
using Windows.Foundation.Collections;

namespace Dalnolia.Phone.Common.Extensions
{
    public static class DictionaryExtensions
    {
        public static IPropertySet ToPropertySet(this IDictionary<string, object> dictionary)
        {
            var set = new PropertySet();
            // Keys are already unique in the source, so no duplicate key reaches Add.
            dictionary.ForEach(set.Add);
            return set;
        }
    }
}
