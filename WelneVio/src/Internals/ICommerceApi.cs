using Windows.Foundation.Collections;
using WelneVio.Internals.Storage.Serialization;
using WelneVio.Models.Enums;



namespace WelneVio.Internals
{
}
