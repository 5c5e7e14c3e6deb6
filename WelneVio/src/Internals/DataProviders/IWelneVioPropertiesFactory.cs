/*
 * Supplies the SDK's identity: a WelneVioProperties model holding SdkVersion, plus the version and
 * product as separate strings.
 */
using WelneVio.Models;
using WelneVio.Models.Common;

namespace WelneVio.Internals.DataProviders
{
    internal interface IWelneVioPropertiesFactory
    {
        WelneVioProperties GetWelneVioProperties();
        string GetSdkVersion();
        string GetSdkProduct();
    }
}
