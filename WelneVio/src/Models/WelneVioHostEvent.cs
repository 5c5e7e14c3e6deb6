using WelneVio.Internals;
using WelneVio.Internals.SessionEvents;
using WelneVio.Models.Enums;
using Windows.Foundation.Collections;

namespace WelneVio.Models
{
}
