// Stand-in for Caliburn.Micro's event aggregator, Execute and LogManager.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Windows.UI.Xaml;

namespace Caliburn.Micro
{
    public interface IHandle
    {
    }

    public interface IHandle<TMessage> : IHandle
    {
        void Handle(TMessage message);
    }

    public interface IEventAggregator
    {
        void Subscribe(object subscriber);
        void Unsubscribe(object subscriber);
        void Publish(object message, Action<System.Action> marshal);
    }

    public static class EventAggregatorExtensions
    {
        public static void PublishOnUIThread(this IEventAggregator eventAggregator, object message)
        {
            eventAggregator.Publish(message, Execute.OnUIThread);
        }
    }

    /// <summary>Hands each message to the subscribers' IHandle&lt;T&gt; for its type; subscribers are held weakly.</summary>
    public class EventAggregator : IEventAggregator
    {
        readonly List<WeakReference> _subscribers = new List<WeakReference>();

        public void Subscribe(object subscriber)
        {
            lock (_subscribers)
            {
                if (!_subscribers.Any(s => s.Target == subscriber))
                    _subscribers.Add(new WeakReference(subscriber));
            }
        }

        public void Unsubscribe(object subscriber)
        {
            lock (_subscribers)
                _subscribers.RemoveAll(s => s.Target == subscriber);
        }

        public void Publish(object message, Action<System.Action> marshal)
        {
            object[] targets;
            lock (_subscribers)
            {
                _subscribers.RemoveAll(s => !s.IsAlive);
                targets = _subscribers.Select(s => s.Target).Where(t => t != null).ToArray();
            }
            marshal(() =>
            {
                foreach (var target in targets)
                    foreach (var handle in target.GetType().GetInterfaces()
                        .Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IHandle<>)
                            && i.GetGenericArguments()[0].IsInstanceOfType(message)))
                        try
                        {
                            handle.GetMethod("Handle").Invoke(target, new[] { message });
                        }
                        catch (TargetInvocationException e)
                        {
                            ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                        }
            });
        }
    }

    public static class Execute
    {
        /// <summary>Runs the action now on the UI thread, else queues it there.</summary>
        public static void OnUIThread(this System.Action action)
        {
            // Called from a thread without UI access, this stub queues the action and returns at
            // once, whereas Caliburn.Micro's OnUIThread waits until the queued action has run.
            var dispatcher = Window.Current.Dispatcher;
            if (dispatcher.HasThreadAccess)
                action();
            else
                _ = dispatcher.RunAsync(Windows.UI.Core.CoreDispatcherPriority.Normal, () => action());
        }
    }

    public interface ILog
    {
        void Error(Exception exception);
    }

    public static class LogManager
    {
        /// <summary>
        /// By default this stub writes errors to the debug output, while Caliburn.Micro's default
        /// GetLog gives a logger that discards them.
        /// </summary>
        public static Func<Type, ILog> GetLog = type => new DebugLog(type);

        class DebugLog : ILog
        {
            readonly string _name;

            public DebugLog(Type type) { _name = type.Name; }

            public void Error(Exception exception) => Debug.WriteLine("[" + _name + "] ERROR " + exception);
        }
    }
}
