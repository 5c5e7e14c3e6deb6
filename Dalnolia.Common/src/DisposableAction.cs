using System;

namespace Dalnolia.Common
{
    /// <summary>
    /// Runs an action when disposed.
    /// </summary>
    public class DisposableAction : IDisposable
    {
        readonly Action _action;

        public DisposableAction(Action action)
        {
            _action = action;
        }

        public void Dispose()
        {
            _action();
        }
    }
}
