// Stand-in for Windows.UI.Popups.MessageDialog: showing it prints one line; the user takes the first
// command (or closes it).
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.Foundation;

namespace Windows.UI.Popups
{
    public delegate void UICommandInvokedHandler(IUICommand command);

    public interface IUICommand
    {
        string Label { get; }
    }

    public sealed class UICommand : IUICommand
    {
        public UICommand(string label) { Label = label; }

        public UICommand(string label, UICommandInvokedHandler action) : this(label) { Invoked = action; }

        public string Label { get; }
        public UICommandInvokedHandler Invoked { get; }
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
        public IList<IUICommand> Commands { get; } = new List<IUICommand>();

        public IAsyncOperation<IUICommand> ShowAsync()
        {
            Console.WriteLine("MessageDialog: " + Title + ": " + Content);
            var command = Commands.Count > 0 ? Commands[0] : new UICommand("close");
            (command as UICommand)?.Invoked?.Invoke(command);
            return Task.FromResult(command).AsAsyncOperation();
        }
    }
}
