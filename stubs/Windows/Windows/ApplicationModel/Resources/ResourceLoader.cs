// Stand-in for Windows.ApplicationModel.Resources.ResourceLoader: the app's strings, read from
// Strings/en-US/Resources.resw beside the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Windows.ApplicationModel.Resources
{
    public sealed class ResourceLoader
    {
        static Dictionary<string, string> _strings;
        readonly Dictionary<string, string> _map;

        public ResourceLoader()
        {
            if (_strings == null)
            {
                var file = Path.Combine(AppContext.BaseDirectory, "Strings", "en-US", "Resources.resw");
                _strings = XDocument.Load(file).Root.Elements("data")
                    .ToDictionary(d => (string)d.Attribute("name"), d => (string)d.Element("value") ?? string.Empty);
            }
            _map = _strings;
        }

        /// <summary>
        /// "Name/Property" reads the entry "Name.Property" that an x:Uid of Name sets; an unknown
        /// key gives an empty string.
        /// </summary>
        public string GetString(string resource)
        {
            string value;
            return _map.TryGetValue(resource.Replace('/', '.'), out value) ? value : string.Empty;
        }
    }
}
