/*
 * Registers the view model types in MVVM Light's SimpleIoc and exposes one instance of each
 * through a property for XAML binding. The constructor points ServiceLocator at SimpleIoc, so the
 * locator must be constructed before any property is read. Each view model's constructor
 * dependencies, such as ICustomNavigationService, must also be registered in SimpleIoc.Default by
 * then, or resolution fails.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using CommonServiceLocator;

namespace Welnonor.ViewModels
{
    public class ViewModelLocator
    {
        public SideMenuViewModel VmSideMenu
        {
            get
            {
                // GetInstance without a key returns SimpleIoc's cached default instance, so every
                // read gets the same object. The side menu's constructor and its subscriptions
                // therefore run only once.
                return ServiceLocator.Current.GetInstance<SideMenuViewModel>();
            }
        }

        public HomeViewModel VmHome
        {
            get
            {
                return ServiceLocator.Current.GetInstance<HomeViewModel>();
            }
        }

        public AboutViewModel VmAbout
        {
            get
            {
                return ServiceLocator.Current.GetInstance<AboutViewModel>();
            }
        }

        public NotificationsViewModel VmNotifications
        {
            get
            {
                return ServiceLocator.Current.GetInstance<NotificationsViewModel>();
            }
        }

        public AuthenticationViewModel VmAuthentication
        {
            get
            {
                return ServiceLocator.Current.GetInstance<AuthenticationViewModel>();
            }
        }

        public SettingsViewModel VmSettings
        {
            get
            {
                return ServiceLocator.Current.GetInstance<SettingsViewModel>();
            }
        }

        public PlaceViewModel VmPlace
        {
            get
            {
                return ServiceLocator.Current.GetInstance<PlaceViewModel>();
            }
        }

        public CategoryViewModel VmCategory
        {
            get
            {
                return ServiceLocator.Current.GetInstance<CategoryViewModel>();
            }
        }

        public PeopleViewModel VmPeople
        {
            get
            {
                return ServiceLocator.Current.GetInstance<PeopleViewModel>();
            }
        }

        public ProfileViewModel VmProfile
        {
            get
            {
                return ServiceLocator.Current.GetInstance<ProfileViewModel>();
            }
        }

        public MapViewModel VmMap
        {
            get
            {
                return ServiceLocator.Current.GetInstance<MapViewModel>();
            }
        }

        public ImagesViewModel VmImages
        {
            get
            {
                return ServiceLocator.Current.GetInstance<ImagesViewModel>();
            }
        }

        public ViewModelLocator()
        {
            // Every later ServiceLocator.Current call resolves through a new adapter over
            // SimpleIoc.Default.
            ServiceLocator.SetLocatorProvider(() => new SimpleIocServiceLocator());

            // Register only records each type. Instances are created on first GetInstance, with
            // constructor parameters filled from SimpleIoc.
            SimpleIoc.Default.Register<SideMenuViewModel>();
            SimpleIoc.Default.Register<HomeViewModel>();
            SimpleIoc.Default.Register<AboutViewModel>();
            SimpleIoc.Default.Register<NotificationsViewModel>();

            SimpleIoc.Default.Register<AuthenticationViewModel>();
            SimpleIoc.Default.Register<SettingsViewModel>();
            SimpleIoc.Default.Register<PlaceViewModel>();
            SimpleIoc.Default.Register<PeopleViewModel>();
            SimpleIoc.Default.Register<ProfileViewModel>();
            SimpleIoc.Default.Register<MapViewModel>();
            SimpleIoc.Default.Register<ImagesViewModel>();
            SimpleIoc.Default.Register<CategoryViewModel>();
        }

        public static void Cleanup()
        {
        }
    }
}
