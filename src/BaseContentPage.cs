using System.Threading.Tasks;
using Microsoft.WindowsAzure.MobileServices;
using Xamarin.Forms;

namespace FENTARO.StudentApp
{
    public class BaseContentPage<T> : ContentPage where T : BaseViewModel, new()
    {
        bool loaded;

        public T ViewModel { get; } = new T();

        public BaseContentPage()
        {
            BindingContext = ViewModel;
        }

        protected virtual void Initialize()
        {
        }

        /// <summary>
        /// Runs once, the first time the page appears.
        /// </summary>
        protected virtual void OnLoaded()
        {
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (!loaded)
            {
                loaded = true;
                OnLoaded();
            }
        }

        public Task<bool> EnsureUserAuthenticated() => PageAuthentication.EnsureUserAuthenticated(this);

        public async Task LogoutUser()
        {
            await new AuthenticationViewModel().LogOut(true);
            MenuItems.UpdateMenuItems();
        }
    }

    public class BaseTabbedContentPage<T> : TabbedPage where T : BaseViewModel, new()
    {
        public T ViewModel { get; } = new T();

        public BaseTabbedContentPage()
        {
            BindingContext = ViewModel;
        }

        protected virtual void Initialize()
        {
        }

        public Task<bool> EnsureUserAuthenticated() => PageAuthentication.EnsureUserAuthenticated(this);
    }

    /// <summary>
    /// The sign-in checks both base pages share.
    /// </summary>
    static class PageAuthentication
    {
        /// <summary>
        /// Custom accounts confirm their token, asking for the password when the server no longer
        /// accepts it. College and social sign-ins restore the stored token, or sign in again when
        /// none is stored. Nobody signed in gives false.
        /// </summary>
        public static async Task<bool> EnsureUserAuthenticated(Page page)
        {
            if (Settings.AuthAsCustom)
            {
                var authPage = new CustomAuthenticationPage();
                await page.Navigation.PushModalAsync(authPage);
                var authenticated = await authPage.AttemptToAuthenticateStudent();
                await page.Navigation.PopModalAsync();
                return authenticated;
            }

            if (!Settings.AuthAsStudent && !Settings.AuthAsSocial)
                return false;

            var client = AzureService.Instance.Client;
            if (!string.IsNullOrEmpty(Settings.AzureAuthToken))
            {
                if (client.CurrentUser == null)
                {
                    RestoreStoredUser();
                }
                return true;
            }

            await new AuthenticationViewModel().Authenticate();
            return client.CurrentUser != null;
        }

        /// <summary>
        /// Puts the stored college or social sign-in back on the client.
        /// </summary>
        public static void RestoreStoredUser()
        {
            AzureService.Instance.Client.CurrentUser = new MobileServiceUser(Settings.AzureUserId)
            {
                MobileServiceAuthenticationToken = Settings.AzureAuthToken
            };
        }
    }
}
