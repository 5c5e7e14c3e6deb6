/*
 * Describes an effect with an id, name, thumbnail URI, an optional activatable class id and a
 * replaceable property dictionary. The first four can only be set by the constructors, and IsNone
 * is true only when the id is 0.
 */
using System.Collections.Generic;

namespace Dalnolia.Model
{
    public class Effect
    {
        /// <summary>
        /// Chains to the full constructor with a null ActivatableClassId.
        /// </summary>
        public Effect(int id, string name, string thumbnailUri)
            : this(id, name, thumbnailUri, null)
        {
        }

        public Effect(int id, string name, string thumbnailUri, string activatableClassId)
        {
            Id = id;
            Name = name;
            ThumbnailUri = thumbnailUri;
            ActivatableClassId = activatableClassId;
            Properties = new Dictionary<string, object>();
        }

        public int Id { get; private set; }

        public string Name { get; private set; }

        public string ThumbnailUri { get; private set; }

        public string ActivatableClassId { get; private set; }

        public virtual IDictionary<string, object> Properties { get; set; }

        public bool IsNone { get { return Id == 0; } }
    }
}
