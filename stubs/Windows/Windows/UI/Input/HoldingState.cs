// Stand-in for Windows.UI.Input.HoldingState: the phases of a press-and-hold.
namespace Windows.UI.Input
{
    public enum HoldingState { Started, Completed, Canceled }
}
