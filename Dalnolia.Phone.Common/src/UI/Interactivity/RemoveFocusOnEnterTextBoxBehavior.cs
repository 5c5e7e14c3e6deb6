/*
 * Moves keyboard focus off the attached TextBox to FocusTarget when the Enter key is released.
 * Attaching subscribes to KeyUp and detaching unsubscribes.
 */
using Windows.System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;

namespace Dalnolia.Phone.Common.UI.Interactivity
{
    public class RemoveFocusOnEnterTextBoxBehavior : BehaviorBase<TextBox>
    {
        /// <summary>
        /// Defaults to null, and while it stays null, Enter does nothing.
        /// </summary>
        public static readonly DependencyProperty FocusTargetProperty =
            DependencyProperty.Register(
                nameof(FocusTarget),
                typeof (Control),
                typeof (RemoveFocusOnEnterTextBoxBehavior),
                new PropertyMetadata(null));

        public Control FocusTarget
        {
            get { return (Control) GetValue(FocusTargetProperty); }
            set { SetValue(FocusTargetProperty, value); }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.KeyUp += OnKeyUp;
        }

        protected override void OnDetached()
        {
            base.OnDetached();
            AssociatedObject.KeyUp -= OnKeyUp;
        }

        private void OnKeyUp(object sender, KeyRoutedEventArgs e)
        {
            // Key releases other than Enter are ignored.
            if (e.Key != VirtualKey.Enter || FocusTarget == null)
                return;
            FocusTarget.Focus(FocusState.Programmatic);
        }
    }
}
