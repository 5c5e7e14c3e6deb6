/*
 * Joins the async logging, session and commerce contracts into a single client interface. It adds
 * a switch for opting out and calls for saving and reporting last-chance exception records.
 */
using WelneVio.Internals.DataProviders;
using WelneVio.Internals.InternalErrorLogging;
using WelneVio.Internals.Networking;
using WelneVio.Internals.OptOut;
using WelneVio.Internals.Queuing.Durability;
using WelneVio.Internals.Storage;
using WelneVio.Models;
using WelneVio.Models.Common;
using WelneVio.Models.Exceptions;
using System.Threading.Tasks;



namespace WelneVio.Clients
{
    internal interface IAsyncClient : 
        IAsyncLoggingApi, IAsyncSessionApi, IAsyncCommerceApi
    {
        Task ChangeOptOutPreferencesAsync(bool optOut);
        Task SaveLastChanceExceptionAsync(LastChanceExceptionRecord lastChanceException);
        Task ReportLastChanceExceptionsAsync();
    }
}
