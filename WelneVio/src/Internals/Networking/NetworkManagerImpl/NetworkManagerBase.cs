/*
 * Drives background delivery of outbound messages. Start checks connectivity through
 * NetworkConnectivityHelper, marks the manager running with a fresh cancellation source and hands
 * control to the subclass's StartInternal, while Stop cancels that source and Suspend clears the
 * running flag. FetchBatch takes up to BatchSize messages from the circular buffer and sends each
 * through the INetworkSender, and also sends at most one message from the retry priority queue on
 * each call. Each send's task goes to HandleCompletedTask, which puts canceled messages back,
 * retries faulted ones and passes real responses to HandleApiResponse. Failed messages go back
 * into the retry queue until they are poisoned, and then they are dropped.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WelneVio.Internals.InternalErrorLogging;
using WelneVio.Internals.Queuing;

namespace WelneVio.Internals.Networking.NetworkManagerImpl
{
    /// <summary>
    /// Subclasses supply only StartInternal and SuspendInternal; queue routing, retry and the
    /// running and connection flags are all handled here.
    /// </summary>
    abstract class NetworkManagerBase : INetworkManager
    {
        /// <summary>
        /// Uses the defaults from NetworkConstants: a 1.5-second polling interval and batches of 5
        /// messages.
        /// </summary>
        protected NetworkManagerBase(IPriorityQueue<OutboundMessage,int> priorityQueue, ICircularBuffer<OutboundMessage> outboundMessages, INetworkSender sender)
            : this(NetworkConstants.PollingInterval, NetworkConstants.OutboundMessageBatchSize, priorityQueue, outboundMessages, sender)
        { }

        /// <summary>
        /// The priority queue holds messages waiting for a retry and the circular buffer holds
        /// first-time sends; the cancellation source made here is replaced each time Start actually
        /// starts the manager.
        /// </summary>
        protected NetworkManagerBase(TimeSpan queuePollingInterval, int batchSize,
            IPriorityQueue<OutboundMessage, int> priorityQueue, ICircularBuffer<OutboundMessage> outboundMessages, INetworkSender sender)
        {
            QueuePollingInterval = queuePollingInterval;
            MessageQueue = outboundMessages;
            BatchSize = batchSize;
            MessagesNeedingResend = priorityQueue;
            CancellationTokenSource = new CancellationTokenSource();
            NetworkSender = sender;
        }

        public IPriorityQueue<OutboundMessage, int> MessagesNeedingResend { get; private set; }
        public INetworkSender NetworkSender { get; private set; }
        public TimeSpan TimeoutInterval { get; private set; }
        public TimeSpan QueuePollingInterval { get; private set; }
        public int BatchSize { get; private set; }
        /// <summary>
        /// Replaced on each successful Start and canceled by Stop; FetchBatch reads its token once
        /// per call.
        /// </summary>
        protected CancellationTokenSource CancellationTokenSource;

        /// <summary>
        /// Holds messages not yet tried, including ones put back untried after a cancellation.
        /// </summary>
        protected ICircularBuffer<OutboundMessage> MessageQueue;


        /// <summary>
        /// Reads of the flag can share this lock while writes are exclusive, so the getter and
        /// setter can be used from different threads.
        /// </summary>
        protected ReaderWriterLockSlim IsRunningLock = new ReaderWriterLockSlim();
        bool _isRunning;
        public bool IsRunning
        {
            get
            {
                try
                {
                    IsRunningLock.EnterReadLock();
                    return _isRunning;
                }
                finally
                {
                    IsRunningLock.ExitReadLock();
                }
            }
            set
            {
                try
                {
                    IsRunningLock.EnterWriteLock();
                    _isRunning = value;
                }
                finally
                {
                    IsRunningLock.ExitWriteLock();
                }
            }
        }

        protected ReaderWriterLockSlim IsConnectedLock = new ReaderWriterLockSlim();
        /// <summary>
        /// Starts false, so FetchBatch sends nothing until CheckConnectivity has run, which both
        /// Start and OnNetworkConnectionChanged do first.
        /// </summary>
        bool _isConnectionAvailable = false;
        public bool IsConnectionAvailable
        {
            get
            {
                try
                {
                    IsConnectedLock.EnterReadLock();
                    return _isConnectionAvailable;
                }
                finally
                {
                    IsConnectedLock.ExitReadLock();
                }
            }
            set
            {
                try
                {
                    IsConnectedLock.EnterWriteLock();
                    _isConnectionAvailable = value;
                }
                finally
                {
                    IsConnectedLock.ExitWriteLock();
                }
            }
        }
        protected ReaderWriterLockSlim IsProcessingLock = new ReaderWriterLockSlim();
     
        /// <summary>
        /// Ethernet, WiFi and Cellular count as available; any other result, including the
        /// Disconnected reported when the lookup throws, makes this false.
        /// </summary>
        public void CheckConnectivity()
        {
            IsConnectionAvailable = NetworkConnectivityHelper.IsInternetAvailable();
        }

        /// <summary>
        /// Disconnect is only an alias for Stop.
        /// </summary>
        public void Disconnect()
        {
            Stop();
        }

        /// <summary>
        /// Returns early when not running, so a second Stop, or a Stop before Start, doesn't call
        /// Suspend or SuspendInternal again.
        /// </summary>
        public void Stop()
        {
            if (!IsRunning)
                return;

            try
            {
                // Canceling makes FetchBatch stop sending and reaches in-flight sends through the
                // token they were given; an AggregateException from callbacks registered on the
                // token is swallowed so Suspend still runs.
                CancellationTokenSource.Cancel();
            }
            catch (AggregateException ex)
            {
                ex.Handle(e => true);
            }
                Suspend();
            }
        
        /// <summary>
        /// Exceptions from the connectivity check or StartInternal are logged rather than thrown to
        /// the caller.
        /// </summary>
        public void Start()
        {
            LoggingManager.Instance.Log(InternalLogLevel.Debug, "Starting Network Manager");

            try
            {
                CheckConnectivity();

                // The manager starts only when a connection exists and it isn't already running; a
                // running manager is not restarted.
                if (IsConnectionAvailable && !IsRunning)
                {
                    // A new source is needed because a canceled one can't be reset; without it,
                    // every token after the first Stop would already be canceled and FetchBatch
                    // would return at once.
                    CancellationTokenSource = new CancellationTokenSource();
                    IsRunning = true;
                    StartInternal();
                    LoggingManager.Instance.Log(InternalLogLevel.Debug, "Connection available. Starting network manager.");
                }
                else
                {
                    if (!IsConnectionAvailable)
                        LoggingManager.Instance.Log(InternalLogLevel.Debug, "No network connection available - unable to start network manager");
                    if (IsRunning)
                        LoggingManager.Instance.Log(InternalLogLevel.Debug, "Network Manager is already running.");
                }
            }
            catch (Exception ex)
            {
                LoggingManager.Instance.LogError("Unable to start network manager", ex);
            }
        }

        internal abstract void StartInternal();

        /// <summary>
        /// Unlike Stop, this doesn't cancel the token, so sends already underway continue and their
        /// results are still handled.
        /// </summary>
        public void Suspend()
        {
            LoggingManager.Instance.Log(InternalLogLevel.Debug, "Suspending network manager.");
            IsRunning = false;
            SuspendInternal();
        }

        internal abstract void SuspendInternal();

        /// <summary>
        /// Losing the connection while running stops the manager and cancels in-flight sends, and
        /// regaining it while stopped starts it again; in the other two combinations nothing
        /// happens.
        /// </summary>
        public void OnNetworkConnectionChanged(object sender)
        {
            CheckConnectivity();

            if (!IsConnectionAvailable && IsRunning)
            {
                LoggingManager.Instance.Log(InternalLogLevel.Debug, "Lost Internet connection. Stopping Network Manager.");
                Disconnect();
            }
            else if (IsConnectionAvailable && !IsRunning)
            {
                LoggingManager.Instance.Log(InternalLogLevel.Debug, "Recovered Internet connection. Resuming Network Manager.");
                Start();
            }
        }

        /// <summary>
        /// Dequeue messages from the <see cref="MessageQueue"/> and process them
        /// </summary>
        internal void FetchBatch()
        {
            // While offline nothing is dequeued, so messages wait in the buffer instead of being
            // sent into failure.
            if (!IsConnectionAvailable) return;

            // The token is read once so every send in this batch shares it; a Stop during the loop
            // still shows up through IsCancellationRequested.
            var cancellationToken = CancellationTokenSource.Token;
            if (cancellationToken.IsCancellationRequested) return;

            // ToArray pulls the whole batch out before the loop, so the buffer isn't enumerated
            // again while canceled messages are being put back into it.
            var messages = MessageQueue.Dequeue(BatchSize).ToArray();
#pragma warning disable 4014
            if (messages.Any())
            {
                foreach (var message in messages)
                {
                     
                    // Once cancellation is requested, the rest of the batch goes back into the
                    // buffer untried, so a Stop partway through a batch loses no message and uses
                    // up none of their attempts.
                    if (cancellationToken.IsCancellationRequested)
                        MessageQueue.Enqueue(message);
                    else
                        try
                        {
                            LoggingManager.Instance.Log(InternalLogLevel.Trace,
                                                       string.Format("Network Manager: Sending message {0} to {1}",
                                                                     message.Payload, message.DestinationUri));

                            // The send is not awaited, which is why the 4014 warning is disabled;
                            // the continuation hands the finished task to HandleCompletedTask, so
                            // results arrive after FetchBatch has returned.
                            NetworkSender.SendMessage(message, cancellationToken)
                                .ContinueWith(x => HandleCompletedTask(x, message));
                        }
                        //occasionally throws an AggregateException, not sure why
                        catch (AggregateException e)
                        {
                            // The exception is logged flattened and marked handled, and
                            // RetryMessage then counts a failed attempt against the message.
                            LoggingManager.Instance.LogError("Error during network request processing", e.Flatten());
                            e.Handle(ex => true);
                            RetryMessage(message);
                        }
                }
            }
#pragma warning restore 4014
#pragma warning disable 4014
            //need to resend some queued things, too
            if (MessagesNeedingResend.Count > 0)
            {
                // Only the head is checked: if it isn't sendable yet, no retry goes out on this
                // call even when other queued messages could be sent.
                var retryMessage = MessagesNeedingResend.Peek();
                if (retryMessage != null && retryMessage.CanSend && !cancellationToken.IsCancellationRequested)
                {
                    try
                    {
                        //okay, send it off!
                        retryMessage = MessagesNeedingResend.Dequeue();
                        // A retry enqueued since the Peek may have taken the head; it waits out
                        // its backoff.
                        if (retryMessage != null && !retryMessage.CanSend)
                            MessagesNeedingResend.Enqueue(retryMessage, x => x.SecondsUntilSendable);
                        else if (retryMessage != null)
                        {
                            // As with first-time sends, the outcome of the retry goes through
                            // HandleCompletedTask.
                            NetworkSender
                                .SendMessage(retryMessage, cancellationToken)
                                .ContinueWith(x => HandleCompletedTask(x, retryMessage));
                        }
                    }
                    catch (AggregateException e)
                    {
                        LoggingManager.Instance.LogError("Error during network request processing (retried message)", e.Flatten());
                        e.Handle(ex => true);
                        // Handled the same way as a failed first-time send: logged, marked
                        // handled, and counted as a failed attempt.
                        RetryMessage(retryMessage);
                    }
                }
            }
#pragma warning restore 4014
        }

        /// <summary>
        /// Canceled tasks put the message back without counting an attempt, faulted tasks count one
        /// through RetryMessage, and completed tasks go to HandleApiResponse, which judges the HTTP
        /// result.
        /// </summary>
        internal void HandleCompletedTask(Task<ApiResponse> task, OutboundMessage message)
        {
            if (task.IsCanceled)
            {
                LoggingManager.Instance.Log(InternalLogLevel.Trace,
                                           string.Format(
                                               "Network Manager: Delivery of message {0} to {1} was canceled. Putting message back onto queue...",
                                               message.Payload, message.DestinationUri));

                // A message that has failed before goes back to the retry queue, prioritized by
                // SecondsUntilSendable; a message never tried goes back to the main buffer as if
                // it were new.
                if (message.Attempts > 0)
                    MessagesNeedingResend.Enqueue(message, x => x.SecondsUntilSendable);
                else MessageQueue.Enqueue(message);
            }

            else if (task.IsFaulted) RetryMessage(message);

            else HandleApiResponse(task.Result);
        }

        /// <summary>
        /// Retry a failed message
        /// </summary>
        bool RetryMessage(OutboundMessage message)
        {
            // A null message, possible when the retry queue's Dequeue returned none, is ignored.
            if (message == null) return true;

            // The log is written before AttemptFailed, so the wait and attempt count it shows are
            // the values from before this failure.
            LoggingManager.Instance.Log(InternalLogLevel.Trace,
                                        string.Format(
                                            "Network Manager: Delivery of message {0} to {1} FAILED. Retrying again in {2} seconds (attempt {3})",
                                            message.Payload, message.DestinationUri, message.SecondsUntilSendable,
                                            message.Attempts));
            // AttemptFailed runs before the poison check so this failure counts when deciding
            // whether the message has used up its retries.
            message.AttemptFailed();
            // A poisoned message, which has exhausted its retries, is dropped as in
            // HandleApiResponse.
            if (!message.IsPoisoned)
                MessagesNeedingResend.Enqueue(message, x => x.SecondsUntilSendable);
            return false;
        }

        /// <summary>
        /// A success is only logged and the message is queued nowhere again, so it is sent once; a
        /// non-success status counts as a failed attempt just like a faulted task.
        /// </summary>
        internal void HandleApiResponse(ApiResponse apiResponse)
        {
            if (apiResponse.IsSuccess)
            {
                LoggingManager.Instance.Log(InternalLogLevel.Trace,
                                           string.Format(
                                               "Network Manager: Delivery of message {0} to {1} received API SUCCESS code {2}",
                                               apiResponse.Message.Payload, apiResponse.Message.DestinationUri,
                                               apiResponse.HttpStatus));
            }
            else
            {
                // The response carries the original message object, so the retry reuses it with
                // its raised attempt count.
                var message = apiResponse.Message;
                message.AttemptFailed();

                if (!message.IsPoisoned)
                {
                    // Unlike RetryMessage, this log follows AttemptFailed, so it shows the updated
                    // attempt count and wait.
                    LoggingManager.Instance.Log(InternalLogLevel.Trace,
                                               string.Format(
                                                   "Network Manager: Delivery of message {0} to {1} received API FAILURE code {2}. Retrying in {3} seconds (attempt {4})",
                                                   message.Payload, message.DestinationUri, apiResponse.HttpStatus,
                                                   message.SecondsUntilSendable, message.Attempts));

                    MessagesNeedingResend.Enqueue(message, x => x.SecondsUntilSendable);
                }

                //if the message is poisoned, just eat it here.
            }
        }
    }
}
