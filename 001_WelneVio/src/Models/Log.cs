using WelneVio.Models.Common;
using WelneVio.Models.Enums;

namespace WelneVio.Models
{
}
