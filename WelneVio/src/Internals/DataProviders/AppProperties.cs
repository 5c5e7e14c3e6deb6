using Windows.Storage.Streams;
using Windows.ApplicationModel;
using Windows.Foundation;
using Windows.Storage;

namespace WelneVio.Internals.DataProviders
{
}
