/*
 * Checks two Project rules directly, without starting the app: removing a token the project does
 * not hold leaves its other tokens in use, and a tile update is due when none was recorded and
 * again once the last one is old enough.
 */
using System;
using Dalnolia.Model;
using Xunit;

namespace Dalnolia.Tests
{
    public class ProjectTests
    {
        /// <summary>No job removes a token its project does not hold; the split test counts the others.</summary>
        [Fact]
        public void RemovingAnUnknownTokenIsIgnored()
        {
            var project = new Project("p");
            project.AddToken("a");
            project.RemoveToken("unknown");
            Assert.True(project.UsesToken("a"));
        }

        [Fact]
        public void TileUpdatesAfterTwoMinutes()
        {
            var project = new Project("p");
            Assert.True(project.ShouldUpdateTile());
            project.LastTileUpdate = DateTimeOffset.Now;
            Assert.False(project.ShouldUpdateTile());
            project.LastTileUpdate = DateTimeOffset.Now - TimeSpan.FromMinutes(3);
            Assert.True(project.ShouldUpdateTile());
        }
    }
}
