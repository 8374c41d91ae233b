/*
 * Page navigation built on a Xamarin.Forms NavigationPage, where pages are registered by string
 * key and created by reflection when navigated to. Configure fills the key-to-type map and
 * Initialize supplies the NavigationPage; both must happen before NavigateTo, and Initialize
 * before GoBack or CurrentPageKey, since those read the map and the page. Every access to the map
 * is under a lock on the dictionary. Navigation to root goes through the application's
 * master-detail Detail page rather than the stored NavigationPage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Views;
using CommonServiceLocator;
using Welnonor.Views;
using Xamarin.Forms;

namespace Welnonor.Services
{
    public class NavigationService : ICustomNavigationService, INavigationService
    {
        #region Routing
        private readonly Dictionary<string, Type> _pagesByKey = new Dictionary<string, Type>();

        private NavigationPage _navigation;

        public void Initialize(NavigationPage navigationPage)
        {
            _navigation = navigationPage;
        }

        public void GoBack()
        {
            // The PopAsync task is not awaited, so GoBack returns before the pop completes.
            _navigation.PopAsync();
        }

        public async void NavigateToRootAsync()
        {
            await App.Current.RootMasterDetailPage.Detail.Navigation.PopToRootAsync();
        }

        public void NavigateTo(string pageKey)
        {
            NavigateTo(pageKey, null);
        }

        public void NavigateTo(Page page)
        {
            _navigation.PushAsync(page);
        }

        public void NavigateTo(string pageKey, object parameter)
        {
            lock (_pagesByKey)
            {
                if (_pagesByKey.ContainsKey(pageKey))
                {
                    var type = _pagesByKey[pageKey];

                    ConstructorInfo constructor = null;
                    object[] parameters = null;

                    // Without a parameter, the page type must declare a parameterless constructor.
                    if (parameter == null)
                    {
                        constructor = type
                            .GetTypeInfo()
                            .DeclaredConstructors
                            .FirstOrDefault(c => !c.GetParameters().Any());

                        parameters = new object[] { };
                    }
                    else
                    {
                        // With a parameter, the constructor must take exactly one argument whose
                        // declared type equals the argument's runtime type; a constructor taking a
                        // base type or interface is not matched.
                        constructor = type
                            .GetTypeInfo()
                            .DeclaredConstructors
                            .FirstOrDefault(
                                c =>
                                {
                                    var p = c.GetParameters();
                                    return p.Count() == 1
                                           && p[0].ParameterType == parameter.GetType();
                                });

                        parameters = new[] { parameter };
                    }

                    if (constructor == null)
                    {
                        // Raised when no constructor fits, for example when passing a string to a
                        // page whose only one-argument constructor takes object.
                        throw new InvalidOperationException(
                            string.Format("No suitable constructor found for page {0}", pageKey));
                    }

                    // The as cast leaves page null when the registered type is not a Page.
                    var page = constructor.Invoke(parameters) as Page;

                    _navigation.PushAsync(page);
                }
                else
                {
                    // Unregistered keys throw rather than being ignored.
                    throw new ArgumentException(
                        string.Format(
                            "No such page: {0}. Did you forget to call NavigationService.Configure?",
                            pageKey),
                        "pageKey");
                }
            }
        }

        public async void NavigateBackAsync()
        {
            await _navigation.PopAsync(true);
        }

        public string CurrentPageKey
        {
            get
            {
                lock (_pagesByKey)
                {
                    if (_navigation.CurrentPage == null)
                    {
                        return null;
                    }

                    var pageType = _navigation.CurrentPage.GetType();

                    // Reverse lookup: the key of the first entry mapped to the current page's
                    // type, or null when that type is not registered.
                    return _pagesByKey.ContainsValue(pageType) ? _pagesByKey.First(p => p.Value == pageType).Key : null;
                }
            }
        }

        public Page CurrentPage()
        {
            return _navigation.CurrentPage;
        }

        public void Configure(string pageKey, Type pageType)
        {
            lock (_pagesByKey)
            {
                if (_pagesByKey.ContainsKey(pageKey))
                {
                    // Re-registering a key replaces its type.
                    _pagesByKey[pageKey] = pageType;
                }
                else
                {
                    _pagesByKey.Add(pageKey, pageType);
                }
            }
        }
        public void Configure(Type pageType)
        {
            // Registers the type under its simple class name, so a page type named LoginPage is
            // reached with the key "LoginPage".
            Configure(pageType.Name, pageType);
        }
        #endregion
    }
}
