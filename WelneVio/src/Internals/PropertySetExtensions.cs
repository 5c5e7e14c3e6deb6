/*
 * Turns a PropertySet into a dictionary of each value's ToString text. A null set yields null, not
 * an empty dictionary.
 */
using System.Collections.Generic;
using System.Linq;
using Windows.Foundation.Collections;

namespace WelneVio.Internals
{
    internal static class PropertySetExtensions
    {
        public static IDictionary<string, string> ToStringDictionary(this PropertySet ps)
        {
            return ps?.ToDictionary(x => x.Key, x => x.Value.ToString());
        }

    }
}
