/*
 * Provides a settings page whose log-out button signs the user out and replaces this page with the
 * home detail page.
 */
namespace FENTARO.StudentApp
{
    using FENTARO.StudentApp.Pages;
    using System;
    using Xamarin.Forms;

    public partial class SettingsPage : SettingsPageXaml
    {
        public SettingsPage()
        {
            Initialize();
        }

        #region Constructor

        protected override void Initialize()
        {
            InitializeComponent();

            btnLogOut.IsEnabled = !string.IsNullOrWhiteSpace(Settings.AzureUserId);
            btnLogOut.Clicked += async (sender, e) =>
            {
                await LogoutUser();
                btnLogOut.IsEnabled = false;
                await Navigation.PushAsync(new HomePageDetail());
                // After the push, index Count - 2 is the page just below the new top, normally
                // this settings page, so Back skips it.
                Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 2]);
            };
        }

        #endregion
    }
}
