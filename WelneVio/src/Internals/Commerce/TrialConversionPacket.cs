using WelneVio.Internals.SessionEvents;
using WelneVio.Models;
using WelneVio.Models.Enums;
using Newtonsoft.Json;
using Windows.Foundation.Collections;

namespace WelneVio.Internals.Commerce
{
}
