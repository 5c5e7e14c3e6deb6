// Stand-in for Windows.UI.Popups.MessageDialog: showing it prints one line; the user closes it.
using System;
using System.Threading.Tasks;
using Windows.Foundation;

namespace Windows.UI.Popups
{
    public interface IUICommand
    {
        string Label { get; }
    }

    public sealed class UICommand : IUICommand
    {
        public UICommand(string label) { Label = label; }

        public string Label { get; }
    }

    public sealed class MessageDialog
    {
        public MessageDialog(string content) : this(content, "") { }

        public MessageDialog(string content, string title)
        {
            Content = content;
            Title = title;
        }

        public string Content { get; set; }
        public string Title { get; set; }

        /// <summary>
        /// This completes at once with a Close command, while the platform waits for the user's
        /// tap.
        /// </summary>
        public IAsyncOperation<IUICommand> ShowAsync()
        {
            Console.WriteLine("MessageDialog: " + Title + ": " + Content);
            return AsyncOperation.From(Task.FromResult<IUICommand>(new UICommand("Close")));
        }
    }
}
