namespace Dalnolia.Phone.App.Views
{
    /// <summary>
    /// A message with confirm and cancel buttons, shown in a popup.
    /// </summary>
    public sealed partial class MessageDialogView
    {
        public MessageDialogView()
        {
            InitializeComponent();
        }
    }
}
