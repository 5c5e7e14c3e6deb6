// Stand-in for Windows.ApplicationModel.DataTransfer's share contract: showing the share UI asks the
// app for its data package and prints one line with what would be shared.
using System;
using System.Collections.Generic;
using System.Linq;
using Windows.Foundation;
using Windows.Storage;

namespace Windows.ApplicationModel.DataTransfer
{
    public sealed class DataPackagePropertySet
    {
        public string Title { get; set; }
        public string Description { get; set; }
    }

    public sealed class DataPackage
    {
        public DataPackagePropertySet Properties { get; } = new DataPackagePropertySet();
        internal IReadOnlyList<IStorageItem> StorageItems { get; private set; } = new IStorageItem[0];

        public void SetStorageItems(IEnumerable<IStorageItem> value) => SetStorageItems(value, true);

        /// <summary>
        /// In this stub readOnly is ignored, whereas the platform records whether the shared items
        /// are read-only.
        /// </summary>
        public void SetStorageItems(IEnumerable<IStorageItem> value, bool readOnly)
        {
            StorageItems = value.ToList();
        }
    }

    public sealed class DataRequest
    {
        public DataPackage Data { get; set; } = new DataPackage();
        internal string FailureText { get; private set; }

        public void FailWithDisplayText(string value) => FailureText = value;
    }

    public sealed class DataRequestedEventArgs
    {
        internal DataRequestedEventArgs() { }

        public DataRequest Request { get; } = new DataRequest();
    }

    public sealed class DataTransferManager
    {
        static DataTransferManager _current;
        static Windows.UI.Xaml.Window _view;

        DataTransferManager() { }

        public event TypedEventHandler<DataTransferManager, DataRequestedEventArgs> DataRequested;

        public static DataTransferManager GetForCurrentView()
        {
            if (_view != Windows.UI.Xaml.Window.Current)
            {
                _view = Windows.UI.Xaml.Window.Current;
                _current = new DataTransferManager();
            }
            return _current;
        }

        /// <summary>Asks the app for its data and prints what the share UI would offer.</summary>
        public static void ShowShareUI()
        {
            var args = new DataRequestedEventArgs();
            GetForCurrentView().DataRequested?.Invoke(_current, args);
            var request = args.Request;
            if (request.FailureText != null)
                Console.WriteLine("Share failed: " + request.FailureText);
            else
                Console.WriteLine("Share: " + request.Data.Properties.Title + " - " + request.Data.Properties.Description + " [" +
                    string.Join(", ", request.Data.StorageItems.Select(i => i.Path)) + "]");
        }
    }
}
