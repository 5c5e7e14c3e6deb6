/*
 * Tracks a project's identity, timestamps and a reference-counted list of permission tokens.
 * AddToken raises a token's count and RemoveToken lowers it, dropping the entry at zero, so
 * UsesToken stays true while any add is unmatched.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dalnolia.Model
{
    public class Project
    {
        /// <summary>
        /// Id stays empty here, and LastTileUpdate starts at MinValue so ShouldUpdateTile is true
        /// before any tile update.
        /// </summary>
        public Project()
        {
            Tokens = new List<PermissionToken>();
            LastTileUpdate = DateTimeOffset.MinValue;
        }

        public Project(string name)
            : this()
        {
            Id = Guid.NewGuid();
            Name = name;
            Created = DateTimeOffset.Now;
            LastUpdated = DateTimeOffset.Now;
        }

        public Guid Id { get; set; }

        public string Name { get; set; }

        public DateTimeOffset Created { get; set; }

        public DateTimeOffset LastUpdated { get; set; }

        public DateTimeOffset LastTileUpdate { get; set; }

        public string CompositionFilename
        {
            // The N format gives 32 hex digits without hyphens, followed by .composition.
            get { return string.Format("{0:N}.composition", Id); }
        }

        public void UpdateName(string name)
        {
            Name = name;
            LastUpdated = DateTimeOffset.Now;
        }

        public void AddToken(string token)
        {
            // SingleOrDefault throws if two entries share a token; AddToken never creates one,
            // since it increments instead.
            var existingToken = Tokens.SingleOrDefault(t => t.Token == token);
            if (existingToken != null)
            {
                existingToken.Count += 1;
            }
            else
            {
                Tokens.Add(new PermissionToken
                {
                    Token = token,
                    Count = 1
                });
            }
        }

        public void RemoveToken(string token)
        {
            var existingToken = Tokens.SingleOrDefault(t => t.Token == token);
            if (existingToken == null)
            {
                return;
            }

            existingToken.Count -= 1;
            if (existingToken.Count == 0)
            {
                Tokens.Remove(existingToken);
            }
        }

        public bool UsesToken(string token)
        {
            return Tokens.Any(t => t.Token == token);
        }

        public IList<PermissionToken> Tokens { get; set; }

        public void ClearTokens()
        {
            Tokens.Clear();
        }

        public bool ShouldUpdateTile()
        {
            // True once more than two minutes have passed since LastTileUpdate, which this class
            // never sets itself.
            return DateTimeOffset.Now - LastTileUpdate > TimeSpan.FromMinutes(2);
        }
    }
}
