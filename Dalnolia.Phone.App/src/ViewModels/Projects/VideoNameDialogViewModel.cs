/*
 * Backs a dialog that asks for a video name. Save stays disabled while the entered name is null or
 * empty. Saving sets Completed and then dismisses the view, so after the dialog closes, Completed
 * shows whether it was closed through Save.
 */
using Dalnolia.Phone.App.Views;

namespace Dalnolia.Phone.App.ViewModels.Projects
{
    public class VideoNameDialogViewModel : ViewModelBase
    {
        string _enteredName;
        bool _completed;

        public VideoNameDialogViewModel(ViewModelService viewModelService)
            : base(viewModelService)
        {
        }

        public string EnteredName
        {
            get { return _enteredName;  }
            set
            {
                if(string.Equals(_enteredName, value))
                {
                    return;
                }

                _enteredName = value;
                // CanSave depends on EnteredName, so Caliburn.Micro's Can guard for Save is
                // refreshed on every edit. For example, clearing the text to empty disables Save.
                NotifyOfPropertyChange(() => CanSave);
                NotifyOfPropertyChange(() => EnteredName);
            }
        }

        public void Save()
        {
            Completed = true;
            DialogView.Dismiss();
        }

        public bool CanSave
        {
            get { return !string.IsNullOrEmpty(EnteredName); }
        }

        public bool Completed
        {
            get { return _completed; }
            // The setter is private, so Completed becomes true only through Save, and nothing here
            // resets it.
            private set
            {
                if (_completed == value)
                {
                    return;
                }

                _completed = value;
                NotifyOfPropertyChange(() => Completed);
            }
        }

        IDialogView DialogView
        {
            get { return (IDialogView)GetView(); }
        }
    }
}
