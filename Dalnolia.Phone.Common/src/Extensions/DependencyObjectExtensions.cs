namespace Dalnolia.Phone.Common.Extensions
{
    using Windows.UI.Xaml;
    using Windows.UI.Xaml.Media;

    public static class DependencyObjectExtensions
    {
        /// <summary>
        /// This is a depth-first search of the visual tree that returns the first match. A null or
        /// empty childName matches the first element of type T. A named search also needs a
        /// FrameworkElement with exactly that Name, and goes on below a T whose name does not match.
        /// </summary>
        public static T FindChild<T>(this DependencyObject parent, string childName) where T : DependencyObject
        {
            if (parent == null)
                return null;

            T foundChild = null;

            int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childrenCount; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);

                T childType = child as T;
                if (childType == null)
                {
                    foundChild = FindChild<T>(child, childName);

                    if (foundChild != null)
                        break;
                }
                else if (!string.IsNullOrEmpty(childName))
                {
                    var frameworkElement = child as FrameworkElement;

                    if (frameworkElement == null || frameworkElement.Name != childName)
                    {
                        foundChild = FindChild<T>(child, childName);

                        if (foundChild != null)
                            break;

                        continue;
                    }

                    foundChild = (T)child;
                    break;
                }
                else
                {
                    foundChild = (T)child;
                    break;
                }
            }

            return foundChild;
        }
    }
}
