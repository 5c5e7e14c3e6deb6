/*
 * Base for dialog view models that record whether the user confirmed and then close the dialog
 * through the view's IDialogView.
 */
using Dalnolia.Phone.App.Views;
using Dalnolia.Phone.Common.UI;

namespace Dalnolia.Phone.App.ViewModels
{
    public class ConfirmationDialogViewModelBase : ViewModelBase, IConfirmationDialogViewModel
    {
        private bool _confirmed;

        public ConfirmationDialogViewModelBase(ViewModelService viewModelService)
            : base(viewModelService)
        {
        }

        public bool Confirmed
        {
            get { return _confirmed; }
            // Only Confirm sets this, and only to true; nothing shown ever resets it to false.
            private set
            {
                if (_confirmed == value)
                {
                    return;
                }
                _confirmed = value;
                NotifyOfPropertyChange(() => Confirmed);
            }
        }

        public virtual void Confirm()
        {
            // Set before dismissing, so code that reacts to the dismissal already sees the result;
            // Cancel leaves the flag untouched.
            Confirmed = true;
            DialogView.Dismiss();
        }

        public virtual void Cancel()
        {
            DialogView.Dismiss();
        }

        private IDialogView DialogView
        {
            get { return (IDialogView) GetView(); }
        }
    }
}
