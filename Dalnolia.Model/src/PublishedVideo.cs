/*
 * Records a video published from a project, with a new Guid id, a path and the one permission
 * token it uses. Its thumbnail file is named after the id.
 */
using System;

namespace Dalnolia.Model
{
    public class PublishedVideo
    {
        public PublishedVideo()
        {
            Id = Guid.NewGuid();
        }

        public Guid Id { get; set; }

        public string Name { get; set; }

        public Guid ProjectId { get; set; }

        public DateTimeOffset Created { get; set; }

        public string Path { get; set; }

        public string Token { get; set; }

        public void UpdateName(string name)
        {
            Name = name;
        }

        public string ThumbnailUri
        {
            get { return string.Format("ms-appdata:///local/thumbnails/{0}", ThumbnailFilename); }
        }

        public string ThumbnailFilename
        {
            // Uses the default hyphenated Guid format, unlike Project's N format.
            get { return string.Format("{0}.png", Id); }
        }

        public bool UsesToken(string token)
        {
            return Token == token;
        }
    }
}
