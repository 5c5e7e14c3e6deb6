// Stand-in for Windows.UI.Core's window activation arguments (CoreWindow.Activated).
namespace Windows.UI.Core
{
    public enum CoreWindowActivationState { CodeActivated = 0, Deactivated = 1, PointerActivated = 2 }

    /// <summary>
    /// This stub lacks the platform's Handled property.
    /// </summary>
    public sealed class WindowActivatedEventArgs
    {
        internal WindowActivatedEventArgs(CoreWindowActivationState state) { WindowActivationState = state; }

        public CoreWindowActivationState WindowActivationState { get; }
    }
}
