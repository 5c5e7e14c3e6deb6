// Stand-in for Windows.Phone.UI.Input.HardwareButtons: the phone's back and camera keys. PressBack and
// PressCamera are the stand-in's hooks for the host and tests to press them.
using System;

namespace Windows.Phone.UI.Input
{
    public sealed class BackPressedEventArgs
    {
        internal BackPressedEventArgs() { }

        public bool Handled { get; set; }
    }

    public sealed class CameraEventArgs
    {
        internal CameraEventArgs() { }
    }

    public static class HardwareButtons
    {
        public static event EventHandler<BackPressedEventArgs> BackPressed;
        public static event EventHandler<CameraEventArgs> CameraPressed;

        /// <summary>Presses back; false when nothing handled it (the phone would leave the app).</summary>
        public static bool PressBack()
        {
            var args = new BackPressedEventArgs();
            BackPressed?.Invoke(null, args);
            return args.Handled;
        }

        public static void PressCamera()
        {
            CameraPressed?.Invoke(null, new CameraEventArgs());
        }

        /// <summary>A new start of the app: the handlers of the one before are gone.</summary>
        internal static void Reset()
        {
            BackPressed = null;
            CameraPressed = null;
        }
    }
}
