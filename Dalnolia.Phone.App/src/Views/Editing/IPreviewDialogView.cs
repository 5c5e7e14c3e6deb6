/*
 * Preview dialog contract: the caller swaps in a media source or clears it. The extended form adds
 * a way to move the player to a given TimeSpan position.
 */
using Dalnolia.Model;
using System;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Foundation;
using Windows.Media.Core;
using Windows.Storage;
using Windows.Storage.Streams;
using Windows.UI.Xaml.Media.Imaging;

namespace Dalnolia.Phone.App.Views.Editing
{
    public interface IPreviewDialogView
    {
        void UpdateSource(IMediaSource stream);
        void Clear();
    }

    public interface IPreviewDialogViewExtended : IPreviewDialogView
    {
        void PlayerPosition(TimeSpan position);
    }
}
