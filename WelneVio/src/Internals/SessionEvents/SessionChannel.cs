using WelneVio.Internals.DataProviders;
using WelneVio.Internals.InternalErrorLogging;
using WelneVio.Internals.Networking;
using WelneVio.Internals.Storage;
using WelneVio.Models;
using WelneVio.Models.Common;
using WelneVio.Models.Enums;
using WelneVio.Internals.OptOut;
using CommerceType = WelneVio.Models.Enums.CommerceType;
using Windows.Foundation.Collections;

namespace WelneVio.Internals.SessionEvents
{
}
