/*
 * Declares the network layer. The manager owns a priority queue of OutboundMessage items awaiting
 * resend, a sender, a polling interval and a batch size, along with start, suspend and stop
 * controls and connectivity checks. The sender delivers one OutboundMessage and returns an
 * ApiResponse.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using WelneVio.Internals.InternalErrorLogging;
using WelneVio.Internals.OptOut;
using WelneVio.Internals.Queuing;
using WelneVio.Internals.Queuing.Durability;
using WelneVio.Internals.Storage;
using WelneVio.Internals.Storage.Serialization;
using WelneVio.Models;
using WelneVio.Models.Common;
using WelneVio.Models.Exceptions;

namespace WelneVio.Internals.Networking
{
    internal interface INetworkManager
    {
        /// <summary>
        /// Priorities in this queue are ints.
        /// </summary>
        IPriorityQueue<OutboundMessage, int> MessagesNeedingResend { get; }
        INetworkSender NetworkSender { get; }
        TimeSpan QueuePollingInterval { get; }
        int BatchSize { get; }
        bool IsRunning { get; }
        bool IsConnectionAvailable { get; }

        void CheckConnectivity();
        void Disconnect();

        void Start();
        void Suspend();
        void Stop();

        void OnNetworkConnectionChanged(object sender);
    }

    internal interface INetworkSender
    {
        /// <summary>
        /// The overload with a CancellationToken lets a caller abandon a send that is in flight,
        /// and the other overload takes no token.
        /// </summary>
        Task<ApiResponse> SendMessage(OutboundMessage message, CancellationToken cancellationToken);
        Task<ApiResponse> SendMessage(OutboundMessage message);
    }
}
