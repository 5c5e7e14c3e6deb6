/*
 * Declares asynchronous operations for showing a popup or a confirmation dialog, each taking a
 * root model plus optional context and settings, all defaulting to null.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Dalnolia.Phone.Common.UI
{
    public interface IWindowManager
    {
        Task ShowPopupAsync(object rootModel, object context = null, IDictionary<string, object> settings = null);
        Task<bool> ShowConfirmationDialogAsync(IConfirmationDialogViewModel rootModel, object context = null, IDictionary<string, object> settings = null, bool confirmationAppBar = false);
    }
}
