/*
 * Declares an empty Windows Runtime interface reserved for MKLog, hidden from web hosts, with a
 * fixed interface Guid.
 */
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.Foundation.Metadata;

namespace WelneVio
{
    #region MKLog

    [ExclusiveTo(typeof(MKLog))]
    [WebHostHidden]
    [Windows.Foundation.Metadata.Guid(3884818347, 9178, 20084, 143, 119, 13, 89, 13, 7, 9, 161)]
    public interface IMKLogClass
    {
    }

    #endregion
}
