// Stand-in for Windows.ApplicationModel.Package: the installed app's identity. The name is the
// manifest's; the version is the running program's assembly version.
using System.Reflection;

namespace Windows.ApplicationModel
{
    public struct PackageVersion
    {
        public ushort Major;
        public ushort Minor;
        public ushort Build;
        public ushort Revision;
    }

    public sealed class PackageId
    {
        internal PackageId()
        {
        }

        public string Name { get { return "Dalnolia"; } }

        public PackageVersion Version
        {
            get
            {
                var version = (Assembly.GetEntryAssembly() ?? typeof(PackageId).Assembly).GetName().Version;
                // An unset System.Version build or revision is -1, so it becomes 0 here rather
                // than 65535.
                return new PackageVersion
                {
                    Major = (ushort)version.Major,
                    Minor = (ushort)version.Minor,
                    Build = (ushort)global::System.Math.Max(version.Build, 0),
                    Revision = (ushort)global::System.Math.Max(version.Revision, 0)
                };
            }
        }
    }

    public sealed class Package
    {
        static readonly Package _current = new Package();

        Package()
        {
            Id = new PackageId();
        }

        public static Package Current { get { return _current; } }

        public PackageId Id { get; private set; }
    }
}
