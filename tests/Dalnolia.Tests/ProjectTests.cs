using System;
using Dalnolia.Model;
using Xunit;

namespace Dalnolia.Tests
{
    public class ProjectTests
    {
        [Fact]
        public void TokensAreCountedPerUseAndFreedAtZero()
        {
            var project = new Project("p");
            project.AddToken("a");
            project.AddToken("a");
            project.RemoveToken("a");
            Assert.True(project.UsesToken("a"));
            project.RemoveToken("a");
            Assert.False(project.UsesToken("a"));
            Assert.Empty(project.Tokens);
            project.RemoveToken("unknown");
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
