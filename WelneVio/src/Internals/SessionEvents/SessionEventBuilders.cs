using WelneVio.Internals.DataProviders;
using WelneVio.Models;
using WelneVio.Models.Common;
using WelneVio.Models.Enums;
using CommerceType = WelneVio.Models.Enums.CommerceType;

namespace WelneVio.Internals.SessionEvents
{
}
