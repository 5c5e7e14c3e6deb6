/*
 * Holds the text and button settings of a message or confirmation dialog, each as a property that
 * raises change notification only when its value really changes. Confirm is enabled and the cancel
 * button shown by default, so a one-button notice must set ShowCancel to false, as the audio
 * timeline does for an invalid file.
 */
using Dalnolia.Phone.Common.UI;
using System;

namespace Dalnolia.Phone.App.ViewModels
{
    public class MessageDialogViewModel : ConfirmationDialogViewModelBase
    {
        private string _title;
        private string _message;
        private string _confirmLabel;
        private string _cancelLabel;
        private bool _canConfirm;
        private bool _showCancel;

        public MessageDialogViewModel(ViewModelService viewModelService)
            : base(viewModelService)
        {
            // The defaults go through the properties; because the fields start false, each raises
            // one notification.
            CanConfirm = true;
            ShowCancel = true;
        }

        public string Title
        {
            get { return _title; }
            set
            {
                // string.Equals compares ordinally and treats two nulls as equal, so setting null
                // on an unset title sends no notification.
                if (string.Equals(_title, value))
                {
                    return;
                }

                _title = value;

                NotifyOfPropertyChange("Title");
            }
        }

        public string Message
        {
            get { return _message; }
            set
            {
                if (string.Equals(_message, value))
                {
                    return;
                }

                _message = value;

                NotifyOfPropertyChange("Message");
            }
        }

        public string ConfirmLabel
        {
            get { return _confirmLabel; }
            set
            {
                if (string.Equals(_confirmLabel, value))
                {
                    return;
                }

                _confirmLabel = value;

                NotifyOfPropertyChange("ConfirmLabel");
            }
        }

        public string CancelLabel
        {
            get { return _cancelLabel; }
            set
            {
                if (string.Equals(_cancelLabel, value))
                {
                    return;
                }

                _cancelLabel = value;

                NotifyOfPropertyChange("CancelLabel");
            }
        }

        public bool CanConfirm
        {
            get { return _canConfirm; }
            set
            {
                if (_canConfirm == value)
                {
                    return;
                }

                _canConfirm = value;

                NotifyOfPropertyChange("CanConfirm");
            }
        }

        public bool ShowCancel
        {
            get { return _showCancel; }
            set
            {
                if (_showCancel == value)
                {
                    return;
                }

                _showCancel = value;

                NotifyOfPropertyChange("ShowCancel");
            }
        }
    }
}
