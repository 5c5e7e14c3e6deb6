// Stand-in for Windows.System.Launcher: the phone would open the file or address in another app; here
// each launch prints one line to stdout.
using System;
using System.IO;
using Windows.Foundation;
using Windows.Storage;

namespace Windows.System
{
    public static class Launcher
    {
        /// <summary>Launches an existing file; a missing one is not launched and answers false.</summary>
        public static IAsyncOperation<bool> LaunchFileAsync(IStorageFile file)
        {
            return Op.Do(() =>
            {
                if (file == null || !File.Exists(file.Path))
                    return false;
                Console.WriteLine("Launcher: open file " + file.Path);
                return true;
            });
        }

        public static IAsyncOperation<bool> LaunchUriAsync(Uri uri)
        {
            return Op.Do(() =>
            {
                Console.WriteLine("Launcher: open " + uri.AbsoluteUri);
                return true;
            });
        }
    }
}
