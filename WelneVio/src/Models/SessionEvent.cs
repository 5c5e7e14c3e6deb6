using WelneVio.Internals;
using WelneVio.Models.Enums;
using Windows.Foundation.Collections;

namespace WelneVio.Models
{
}
