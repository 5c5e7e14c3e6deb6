// Stand-in for Windows.System.UserProfile.AdvertisingManager: the phone's advertising id, made once
// and kept in the phone's root folder (DALNOLIA_PHONE_ROOT, default ./phone).
using System;
using System.IO;

namespace Windows.System.UserProfile
{
    /// <summary>
    /// Windows answers an empty string when the user turns the advertising id off; this stub has no
    /// such setting.
    /// </summary>
    public static class AdvertisingManager
    {
        static readonly object Lock = new object();

        public static string AdvertisingId
        {
            get
            {
                var root = Environment.GetEnvironmentVariable("DALNOLIA_PHONE_ROOT");
                var file = Path.Combine(string.IsNullOrEmpty(root) ? "phone" : root, "AdvertisingId");
                lock (Lock)
                {
                    if (!File.Exists(file))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
                        File.WriteAllText(file, Guid.NewGuid().ToString("N").ToUpperInvariant());
                    }
                    return File.ReadAllText(file);
                }
            }
        }
    }
}
