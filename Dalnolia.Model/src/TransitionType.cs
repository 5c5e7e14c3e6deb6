/*
 * The kinds of transition between clips, with None for no transition.
 */
namespace Dalnolia.Model
{
    public enum TransitionType
    {
        None,
        CrossFade,
        WipeLeft,
        WipeTop
    }
}
