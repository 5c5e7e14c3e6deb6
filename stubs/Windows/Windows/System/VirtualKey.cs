// Stand-in for Windows.System.VirtualKey: the keys the app reacts to.
namespace Windows.System
{
    public enum VirtualKey { Enter = 13 }
}
