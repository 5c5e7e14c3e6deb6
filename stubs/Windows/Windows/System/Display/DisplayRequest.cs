// Stand-in for Windows.System.Display.DisplayRequest: counts the requests that keep the phone's screen on.
using System;

namespace Windows.System.Display
{
    public sealed class DisplayRequest
    {
        int _active;

        public void RequestActive()
        {
            _active++;
        }

        /// <summary>Releases one earlier request; releasing more than were made fails.</summary>
        public void RequestRelease()
        {
            if (_active == 0)
                throw new InvalidOperationException("No display request is active.");
            _active--;
        }
    }
}
