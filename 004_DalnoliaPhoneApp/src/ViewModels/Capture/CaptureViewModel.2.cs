using Caliburn.Micro;
using Dalnolia.AppService;
using Dalnolia.Model;
using Dalnolia.Phone.App.Views;
using Dalnolia.Phone.App.Views.Capture;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Media.Core;
using Windows.Storage;
using Windows.Storage.Streams;

namespace Dalnolia.Phone.App.ViewModels.Capture
{
    /// <summary>
    /// The capture screen is in exactly one of these at a time, and the view receives it through
    /// ICaptureView.SetCaptureState.
    /// </summary>
    public enum CaptureState
    {
        Setup,
        Capturing,
        Preview
    }

    /// <summary>
    /// Which panel is drawn over the capture screen; None means no overlay is open.
    /// </summary>
    public enum OverlayState
    {
        None,
        SelectEffect,
        ChangeSettings
    }
}
