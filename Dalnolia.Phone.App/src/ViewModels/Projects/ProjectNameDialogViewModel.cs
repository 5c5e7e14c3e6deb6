/*
 * Backs a dialog that asks for a project name, titled for creating or for editing according to the
 * state it was built with. The name's setter re-raises CanSave, and by Caliburn's convention that
 * property enables Save only while the name is non-empty. Save marks the dialog completed and
 * dismisses its view, so Completed stays false if the view is dismissed any other way.
 */
using System;

using Caliburn.Micro;

using Dalnolia.Phone.App.Views;

using Dalnolia.Phone.App.Resources;

namespace Dalnolia.Phone.App.ViewModels.Projects {
    public class ProjectNameDialogViewModel : ViewModelBase {

        ProjectDialogState _state;

        public 
        ProjectNameDialogViewModel(ViewModelService viewModelService, ProjectDialogState state)
            : base(viewModelService) {

            _state = state;
        }

        public string Title {
            get {
                return _state == ProjectDialogState.New ? AppResources.ProjectNameDialogNewTitle : AppResources.ProjectNameDialogEditTitle;
            }
        }

        string _enteredName = default(string);
        public string EnteredName {
            get { return _enteredName; }
            set {
                if (string.Equals(_enteredName, value)) return;
                _enteredName = value;
                // CanSave is derived from the name, so it is notified too. For example, clearing
                // the text disables Save.
                NotifyOfPropertyChange(() => CanSave);
                NotifyOfPropertyChange(() => EnteredName);
            }
        }

        IDialogView DialogView {
            // The view attached to this view model must implement IDialogView, or this cast
            // throws.
            get { return (IDialogView)GetView(); }
        }

        public void Save() {
            // Set before Dismiss, so Completed is already true when anything reacts to the
            // dismissal.
            Completed = true;
            DialogView.Dismiss();
        }

        public bool CanSave {
            get {
                return !string.IsNullOrEmpty(EnteredName);
            }
        }

        bool _completed = default(bool);
        public bool Completed {
            get { return _completed; }
            private set {
                if (_completed == value) return;
                _completed = value;
                NotifyOfPropertyChange(() => Completed);
            }
        }
    }
}
