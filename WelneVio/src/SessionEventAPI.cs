using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.Foundation.Metadata;
using WelneVio.Internals.SessionEvents;
using WelneVio.Models;

namespace WelneVio
{
}
