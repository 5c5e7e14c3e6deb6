using System.Threading.Tasks;

namespace WelneVio.Internals.OptOut
{
    /// <summary>
    /// IsOptedOut and IsUnsubscribed are async, but SetOptOut is not, so a write may not yet be
    /// visible to a read that starts right after it.
    /// </summary>
    internal interface IOptOutService
    {
        Task<bool> IsOptedOut();
        Task<bool> IsUnsubscribed();
        void SetOptOut(bool isOptOut);
    }
}
