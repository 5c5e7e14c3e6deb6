/*
 * Public Windows Runtime model for a completed trial conversion, holding the product id and name
 * that IAsyncCommerceApi accepts.
 */
using WelneVio.Internals;
using WelneVio.Internals.SessionEvents;
using Windows.Foundation.Collections;

namespace WelneVio
{
    public sealed class TrialConversion : ITrialConversionClass
    {
        public string ProductId { get; set; }
        public string ProductName { get; set; }
    }
}
