/*
 * Declares the Windows Runtime interface that ExclusiveTo reserves for InAppPurchase.
 * WebHostHidden hides it from JavaScript, and the Guid attribute fixes its interface id.
 */
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.Foundation.Metadata;

namespace WelneVio
{
    #region InAppPurchase

    [ExclusiveTo(typeof(InAppPurchase))]
    [WebHostHidden]
    [Windows.Foundation.Metadata.Guid(4177020534, 58504, 20080, 153, 10, 49, 30, 23, 146, 106, 185)]
    public interface IInAppPurchaseClass
    {
        string ProductId { get; set; }
        string ProductName { get; set; }
    }

    #endregion

}
