/*
 * Mutable id, name and thumbnail URI that describe a transition.
 */
namespace Dalnolia.Model
{
    public class Transition
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string ThumbnailUri { get; set; }
    }
}
