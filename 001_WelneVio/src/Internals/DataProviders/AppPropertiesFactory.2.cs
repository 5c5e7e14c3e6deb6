using WelneVio.Models;
using WelneVio.Models.Common;
using Windows.ApplicationModel;
using Windows.UI.Xaml;

namespace WelneVio.Internals.DataProviders
{
}
