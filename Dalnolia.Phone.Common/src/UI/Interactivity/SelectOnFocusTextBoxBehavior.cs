/*
 * Selects all of the attached TextBox's text whenever it gains focus, unless the text is null,
 * empty or whitespace only.
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace Dalnolia.Phone.Common.UI.Interactivity
{
    public class SelectOnFocusTextBoxBehavior : BehaviorBase<TextBox>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.GotFocus += OnGotFocus;
        }

        protected override void OnDetached()
        {
            base.OnDetached();
            AssociatedObject.GotFocus -= OnGotFocus;
        }

        private void OnGotFocus(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(AssociatedObject.Text))
                return;

            // The selection runs after a 50 ms delay through Execute.OnUIThread, not directly
            // inside the GotFocus handler.
            Execute.OnUIThread(async () =>
            {
                await Task.Delay(50);
                AssociatedObject.SelectAll();
            });
        }
    }
}
