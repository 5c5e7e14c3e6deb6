// Stand-in for Caliburn.Micro's WinRT navigation: a navigation service over a Frame that binds each
// page to a new view model from the container, injects the navigation's parameters and activates it.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;

namespace Caliburn.Micro
{
    public interface INavigationService
    {
        IList<PageStackEntry> BackStack { get; }
        bool CanGoBack { get; }
        void GoBack();
        bool Navigate(Type sourcePageType, object parameter = null);
    }

    public class FrameAdapter : INavigationService
    {
        readonly Frame _frame;
        readonly bool _treatViewAsLoaded;

        public FrameAdapter(Frame frame, bool treatViewAsLoaded = false)
        {
            _frame = frame;
            _treatViewAsLoaded = treatViewAsLoaded;
            _frame.Navigating += OnNavigating;
            _frame.Navigated += OnNavigated;
        }

        public IList<PageStackEntry> BackStack => _frame.BackStack;
        public bool CanGoBack => _frame.CanGoBack;

        public void GoBack() => _frame.GoBack();

        public bool Navigate(Type sourcePageType, object parameter = null) => _frame.Navigate(sourcePageType, parameter);

        /// <summary>The page left behind is deactivated; closed when going back from it.</summary>
        void OnNavigating(object sender, NavigatingCancelEventArgs e)
        {
            // This stub does not ask an IGuardClose view model and never cancels the navigation,
            // whereas Caliburn.Micro's FrameAdapter consults IGuardClose first and may set
            // e.Cancel.
            var deactivate = (_frame.Content as FrameworkElement)?.DataContext as IDeactivate;
            deactivate?.Deactivate(e.NavigationMode == NavigationMode.Back);
        }

        void OnNavigated(object sender, NavigationEventArgs e)
        {
            var view = e.Content as FrameworkElement;
            var viewModelType = view == null ? null : ViewModelLocator.LocateTypeForViewType(view.GetType());
            var viewModel = viewModelType == null ? null : IoC.GetInstance(viewModelType, null);
            if (viewModel == null)
                return;
            TryInjectParameters(viewModel, e.Parameter);
            ViewModelBinder.Bind(viewModel, view, null);
            if (_treatViewAsLoaded)
                (viewModel as ViewAware)?.ViewLoaded(view);
            (viewModel as IActivate)?.Activate();
        }

        /// <summary>Sets the view model's properties named in a "Name=value&amp;..." parameter.</summary>
        static void TryInjectParameters(object viewModel, object parameter)
        {
            // This stub only reads a "Name=value&..." string. Caliburn.Micro instead copies an
            // IDictionary parameter's entries into matching properties, or else sets a property
            // named Parameter to the whole value.
            var query = parameter as string;
            if (string.IsNullOrEmpty(query))
                return;
            foreach (var pair in query.Split('&').Select(p => p.Split(new[] { '=' }, 2)).Where(p => p.Length == 2))
            {
                var property = viewModel.GetType().GetProperty(Uri.UnescapeDataString(pair[0]));
                if (property == null || !property.CanWrite)
                    continue;
                var value = TypeDescriptor.GetConverter(property.PropertyType).ConvertFromInvariantString(Uri.UnescapeDataString(pair[1]));
                property.SetValue(viewModel, value);
            }
        }
    }

    public class UriBuilder<TViewModel>
    {
        readonly INavigationService _navigationService;
        readonly List<string> _parameters = new List<string>();

        internal UriBuilder(INavigationService navigationService)
        {
            _navigationService = navigationService;
        }

        public UriBuilder<TViewModel> WithParam<TValue>(Expression<Func<TViewModel, TValue>> property, TValue value)
        {
            var name = ((MemberExpression)property.Body).Member.Name;
            var text = TypeDescriptor.GetConverter(typeof(TValue)).ConvertToInvariantString(value);
            _parameters.Add(Uri.EscapeDataString(name) + "=" + Uri.EscapeDataString(text ?? ""));
            return this;
        }

        /// <summary>Navigates to the view of the view model, with the parameters as "Name=value&amp;...".</summary>
        public void Navigate()
        {
            var viewType = ViewLocator.LocateTypeForModelType(typeof(TViewModel));
            if (viewType == null)
                throw new InvalidOperationException("No view found for " + typeof(TViewModel).FullName + ".");
            _navigationService.Navigate(viewType, _parameters.Count == 0 ? null : string.Join("&", _parameters));
        }
    }

    public static class NavigationExtensions
    {
        public static UriBuilder<TViewModel> UriFor<TViewModel>(this INavigationService navigationService)
        {
            return new UriBuilder<TViewModel>(navigationService);
        }
    }
}
