using System;
using System.IO;

namespace Dalnolia.Tests
{
    /// <summary>
    /// A fresh, empty phone: a new temporary DALNOLIA_PHONE_ROOT (the storage stand-in reads it
    /// on each use), no host picks and no waiting picker continuation. Dispose removes it.
    /// WelneVio sends to port 9 of this machine, where nothing listens, so a send fails at once.
    /// </summary>
    public sealed class PhoneRoot : IDisposable
    {
        public PhoneRoot()
        {
            Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "dalnolia-phone-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path);
            Environment.SetEnvironmentVariable("DALNOLIA_PHONE_ROOT", Path);
            Environment.SetEnvironmentVariable("DALNOLIA_PHONE_PICK", null);
            Environment.SetEnvironmentVariable("WELNEVIO_API_DOMAIN", "http://127.0.0.1:9");
            Windows.Storage.Pickers.PickerHost.TakePending();
        }

        public string Path { get; private set; }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("DALNOLIA_PHONE_PICK", null);
            try { Directory.Delete(Path, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
        }
    }

    /// <summary>Base class for tests that each get their own PhoneRoot.</summary>
    public abstract class PhoneTest : IDisposable
    {
        readonly PhoneRoot _phone = new PhoneRoot();

        protected string Root { get { return _phone.Path; } }

        public virtual void Dispose()
        {
            _phone.Dispose();
        }
    }
}
