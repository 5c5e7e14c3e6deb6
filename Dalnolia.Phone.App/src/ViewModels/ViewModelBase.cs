/*
 * Base for page view models that keeps a shared service and a navigation helper built on that
 * service's navigation service. On initialization, it may remove the newest back-stack entry when
 * that entry's string parameter contains the skip marker, so going back passes over that page.
 * Loading puts the view in a loading visual state until the returned handle is disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Caliburn.Micro;
using Windows.UI.Xaml.Navigation;
using Windows.UI.Xaml.Controls;
using Dalnolia.Common;
using Dalnolia.Common.Extensions;
using Dalnolia.Phone.App.Views;
using Screen = Caliburn.Micro.Screen;

namespace Dalnolia.Phone.App.ViewModels
{
    public abstract class ViewModelBase : Screen
    {
        private readonly ViewModelService _viewModelService;
        private readonly NavigationHelper _navigationHelper;

        protected ViewModelBase(ViewModelService viewModelService)
        {
            _viewModelService = viewModelService;
            // Reads the property just assigned, so a null service throws here.
            _navigationHelper = new NavigationHelper(ViewModelService.NavigationService);
        }

        protected ViewModelService ViewModelService { get { return _viewModelService; } }

        #region Overrides of Screen

        protected override void OnInitialize()
        {
            base.OnInitialize();

            IList<PageStackEntry> backStack = this.ViewModelService.NavigationService.BackStack;
            // Needs at least two entries, so a single back entry is never removed.
            if (!backStack.None() && backStack.Count > 1)
            {
                // The last back-stack entry is the page navigated away from.
                PageStackEntry frame = backStack[backStack.Count - 1];

                string navParams = frame.Parameter as string;
                // Plain substring match: any string parameter containing the marker triggers
                // removal.
                if (navParams != null && navParams.Contains("BackNavSkipOne=True"))
                {
                    backStack.Remove(frame);
                }
            }
        }

        #endregion

        #region Navigate

        protected NavigationHelper Navigate
        {
            get { return _navigationHelper; }
        }

        #endregion

        #region Public Properties

        private bool _backNavSkipOne;
        public bool BackNavSkipOne
        {
            get { return _backNavSkipOne; }
            set
            {
                if(_backNavSkipOne == value) { return; }
                _backNavSkipOne = value;
                NotifyOfPropertyChange("BackNavSkipOne");
            }
        }

        #endregion

        #region Loading

        /// <summary>
        /// Meant for a using block; disposing switches the view to the loaded state.
        /// </summary>
        protected IDisposable Loading()
        {
            View.GoToState("PageLoading", true);
            return new DisposableAction(() => View.GoToState("PageLoaded", true));
        }

        #endregion


        /// <summary>
        /// The cast throws if the attached view does not implement IView.
        /// </summary>
        protected IView View { get { return (IView)base.GetView(); } }

    }
}
