using Dalnolia.Phone.AppService;
using Windows.Foundation.Collections;
using Xunit;

namespace Dalnolia.Tests
{
    public class StorageTests : PhoneTest
    {
        /// <summary>The app's own pickers always name their source, so no job reaches this.</summary>
        [Fact]
        public void APickThatNamesNoSourceIsIgnored()
        {
            Assert.False(new PickerService().ShouldAcceptMessage(new ValueSet(), "NewProject"));
        }
    }
}
