/*
 * Holds a font's id, name and family in read-only fields that the constructor sets once and
 * getter-only properties expose.
 */
namespace Dalnolia.Model
{
    public class Font
    {
        private readonly int _id;
        private readonly string _name;
        private readonly string _family;

        public Font(int id, string name, string family)
        {
            _id = id;
            _name = name;
            _family = family;
        }

        public int Id { get { return _id; } }

        public string Name { get { return _name; } }

        public string Family { get { return _family; } }
    }
}
