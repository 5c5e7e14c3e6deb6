// Stand-in for Microsoft.Xaml.Interactivity (Behaviors SDK): the behavior contract.
using Windows.UI.Xaml;

namespace Microsoft.Xaml.Interactivity
{
    public interface IBehavior
    {
        DependencyObject AssociatedObject { get; }
        void Attach(DependencyObject associatedObject);
        void Detach();
    }
}
