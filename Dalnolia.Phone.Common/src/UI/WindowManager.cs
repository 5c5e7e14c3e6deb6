using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using Caliburn.Micro;
using Dalnolia.AppService;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;

using Rect = Windows.Foundation.Rect;

namespace Dalnolia.Phone.Common.UI
{
    /// <summary>
    /// A simple window manager for phone, supporting confirmation dialogs and popups.
    /// </summary>
    public class WindowManager : IWindowManager
    {
        private readonly IResourceService _resourceService;
        // Popups and dialogs open on the page; its app bar stays hidden until the last one closes.
        private int _openPopups;

        public WindowManager(IResourceService resourceService)
        {
            _resourceService = resourceService;
        }

        /// <summary>
        /// Shows a dialog.
        /// </summary>
        /// <param name="rootModel">The root model.</param>
        /// <param name="context">The view context.</param>
        /// <param name="settings">The optional dialog settings.</param>
        /// <param name="confirmationAppBar">Whether to show an app bar with cancel and accept buttons.</param>
        /// <returns>A task that on completion indicates whether or not user confirmed dialog.</returns>
        public virtual Task<bool> ShowConfirmationDialogAsync(IConfirmationDialogViewModel rootModel, object context = null, IDictionary<string, object> settings = null, bool confirmationAppBar = false)
        {
            // Completed only by the popup's Closed handler, so the task stays pending until the
            // overlay closes.
            var taskSource = new TaskCompletionSource<bool>();

            var view = LocateAndBindView(rootModel, context);

            var popup = CreatePopup(view);

            var page = GetCurrentPage();
            AppBar appBar = null;

            if (page != null)
            {
                _openPopups++;
                // The original app bar is captured before either branch below changes it.
                appBar = page.BottomAppBar;

                // The page's app bar is replaced by a cancel/accept bar; the buttons only notify
                // the model, and the result is read from Confirmed on close.
                if (confirmationAppBar)
                {
                    var cmdBar = new CommandBar();
                    var cancel = new AppBarButton
                    {
                        Icon = new SymbolIcon(Symbol.Cancel),
                        Label = _resourceService.GetResource("WindowManagerCancel")
                    };
                    var accept = new AppBarButton
                    {
                        Icon = new SymbolIcon(Symbol.Accept), Label = _resourceService.GetResource("WindowManagerAccept")
                    };
                    cancel.Click += (s, e) =>
                    {
                        rootModel.Cancel();
                    };
                    accept.Click += (s, e) =>
                    {
                        rootModel.Confirm();
                    };

                    cmdBar.PrimaryCommands.Add(cancel);
                    cmdBar.PrimaryCommands.Add(accept);

                    page.BottomAppBar = cmdBar;
                }
                else if (appBar != null && page.BottomAppBar != null)
                {
                    // Without a confirmation bar, the existing app bar is hidden so it does not
                    // sit over the overlay.
                    page.BottomAppBar.Visibility = Visibility.Collapsed;
                }

                // The popup is placed in the page's root panel only when the page content is a
                // Panel; otherwise it stays open without a parent.
                var panel = (page.Content as Panel);
                if (panel != null)
                    panel.Children.Add(popup);
            }

            EventHandler<object> closed = null;
            closed = (s, o) =>
            {
                if (page != null)
                {
                    _openPopups--;
                    // The original app bar (possibly null) is put back first, discarding any
                    // temporary confirmation bar.
                    page.BottomAppBar = appBar;

                    if (confirmationAppBar)
                    {
                        if (appBar != null)
                        {
                            page.BottomAppBar = appBar;
                            page.BottomAppBar.Visibility = AppBarVisibility();
                        }
                    }
                    else if (appBar != null && page.BottomAppBar != null)
                    {
                        page.BottomAppBar.Visibility = AppBarVisibility();
                    }

                    var panel = (page.Content as Panel);
                    if (panel != null)
                        panel.Children.Remove(popup);
                }

                DeactivateViewModel(rootModel);
                // The result is read after deactivation, so the model's Confirmed value at close
                // is what callers receive.
                taskSource.SetResult(rootModel.Confirmed);
                // Unsubscribing keeps the handler, and with it the page and model, from being held
                // by the popup.
                popup.Closed -= closed;
            };

            popup.Closed += closed;

            // Settings are applied after the Closed handler is attached, so a setting that closes
            // the popup still completes the task.
            ApplySettings(popup, settings);

            ActivateViewModel(rootModel);

            return taskSource.Task;
        }

        private Visibility AppBarVisibility()
        {
            return _openPopups == 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        private static void DeactivateViewModel(object viewModel)
        {
            var deactivator = viewModel as IDeactivate;
            if (deactivator != null)
            {
                deactivator.Deactivate(true);
            }
        }

        private static void ActivateViewModel(object viewModel)
        {
            var activator = viewModel as IActivate;
            if (activator != null)
            {
                activator.Activate();
            }
        }

        /// <summary>
        /// Light dismiss lets a tap outside close the popup, which raises Closed and completes the
        /// pending task.
        /// </summary>
        private static Popup CreatePopup(UIElement child)
        {
            var popup = new Popup();
            popup.Child = child;
            popup.IsLightDismissEnabled = true;
            popup.IsOpen = true;
            popup.HorizontalOffset = 0;
            popup.VerticalOffset = 0;
            return popup;
        }

        private static UIElement LocateAndBindView(object viewModel, object context)
        {
            var view = ViewLocator.LocateForModel(viewModel, null, context);
            ViewModelBinder.Bind(viewModel, view, context);

            var element = view as FrameworkElement;

            if (element != null)
            {
                // Fullscreen
                element.Width = Window.Current.Bounds.Width;
                element.Height = Window.Current.Bounds.Height;
            }

            return view;
        }

        /// <summary>
        /// Shows a popup.
        /// </summary>
        /// <param name="rootModel">The root model.</param>
        /// <param name="context">The view context.</param>
        /// <param name="settings">The optional popup settings.</param>
        /// <returns>A task that on completion indicates the popup was closed.</returns>
        public virtual Task ShowPopupAsync(object rootModel, object context = null, IDictionary<string, object> settings = null)
        {
            // The bool result is unused; it only lets a TaskCompletionSource drive a plain Task.
            var taskSource = new TaskCompletionSource<bool>();

            var view = LocateAndBindView(rootModel, context);
            var popup = CreatePopup(view);

            var page = GetCurrentPage();
            if (page != null)
            {
                _openPopups++;
                if (page.BottomAppBar != null)
                {
                    page.BottomAppBar.Visibility = Visibility.Collapsed;
                }

                var panel = (page.Content as Panel);
                if (panel != null)
                    panel.Children.Add(popup);
            }

            EventHandler<object> closed = null;
            closed = (s, o) =>
            {
                if (page != null)
                {
                    _openPopups--;
                    // The app bar is made Visible once the last popup or dialog has closed, even
                    // if it was hidden before the first one opened.
                    if (page.BottomAppBar != null)
                    {
                        page.BottomAppBar.Visibility = AppBarVisibility();
                    }

                    var panel = page.Content as Panel;
                    if (panel != null)
                        panel.Children.Remove(popup);
                }

                DeactivateViewModel(rootModel);
                taskSource.SetResult(true);
                popup.Closed -= closed;
            };

            popup.Closed += closed;

            ApplySettings(popup, settings);

            ActivateViewModel(rootModel);

            return taskSource.Task;
        }

        /// <summary>
        /// Applies the settings to the popup.
        /// </summary>
        /// <param name="target">The target popup.</param>
        /// <param name="settings">The settings to apply.</param>
        /// <returns>True if settings were supplied; False otherwise.</returns>
        /// <remarks>Each setting is written to the target's property of the same name, if it has one.</remarks>
        protected virtual bool ApplySettings(object target, IEnumerable<KeyValuePair<string, object>> settings)
        {
            // Keys that match no public property of the target are skipped silently; a value of
            // the wrong type makes SetValue throw.
            if (settings != null)
            {
                var type = target.GetType();

                foreach (var pair in settings)
                {
                    var propertyInfo = type.GetRuntimeProperty(pair.Key);

                    if (propertyInfo != null)
                    {
                        propertyInfo.SetValue(target, pair.Value, null);
                    }
                }
                // Returns true whenever a settings collection is given, even if it is empty or
                // nothing matched.
                return true;
            }

            return false;
        }

        protected virtual Page GetCurrentPage()
        {
            // Returns null unless the window content is a Frame showing a Page; callers then show
            // the popup without touching any app bar.
            var phoneApplicationFrame = Window.Current.Content as Frame;

            if (phoneApplicationFrame == null)
                return null;

            return phoneApplicationFrame.Content as Page;
        }
    }
}
