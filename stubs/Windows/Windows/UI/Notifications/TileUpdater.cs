// Stand-in for Windows.UI.Notifications' tile updates: each update prints one line to stdout.
using System;
using System.Xml;

namespace Windows.UI.Notifications
{
    public sealed class TileNotification
    {
        public TileNotification(XmlDocument content)
        {
            Content = content;
        }

        public XmlDocument Content { get; private set; }

        public string Tag { get; set; }
    }

    public sealed class TileUpdater
    {
        bool _queue;

        internal TileUpdater()
        {
        }

        /// <summary>
        /// This only labels later printed updates as queued; the platform keeps up to five tiles
        /// cycling.
        /// </summary>
        public void EnableNotificationQueue(bool enable)
        {
            _queue = enable;
        }

        public void Update(TileNotification notification)
        {
            Console.WriteLine("Tile update{0} [{1}]: {2}", _queue ? " (queued)" : "", notification.Tag, notification.Content.OuterXml);
        }
    }

    public static class TileUpdateManager
    {
        static readonly TileUpdater Updater = new TileUpdater();

        public static TileUpdater CreateTileUpdaterForApplication()
        {
            return Updater;
        }
    }
}
