/*
 * Pairs a token string with the reference count Project keeps for it.
 */
namespace Dalnolia.Model
{
    public class PermissionToken
    {
        public string Token { get; set; }

        public int Count { get; set; }
    }
}
