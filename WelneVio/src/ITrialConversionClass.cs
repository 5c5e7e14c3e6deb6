/*
 * Declares the Windows Runtime interface that ExclusiveTo reserves for TrialConversion.
 * WebHostHidden hides it from JavaScript, and the Guid attribute fixes its interface id.
 */
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.Foundation.Metadata;

namespace WelneVio
{
    #region TrialConversion

    [ExclusiveTo(typeof(TrialConversion))]
    [WebHostHidden]
    [Windows.Foundation.Metadata.Guid(3001838424, 58039, 19733, 153, 106, 118, 189, 108, 167, 51, 178)]
    public interface ITrialConversionClass
    {
        string ProductId { get; set; }
        string ProductName { get; set; }
    }

    #endregion
}
