using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.Foundation.Metadata;

namespace WelneVio
{
    #region InAppPurchase

    

    #endregion

}
