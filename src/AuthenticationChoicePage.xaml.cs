/*
 * Lets the user pick how to sign in, upgrade an existing sign-in, open settings or log out, based
 * on the registration and auth flags kept in Settings. Initialize chooses which sections are
 * visible and wires every button. Each sign-in choice stores an AuthPreference value in Settings
 * before it pushes the next page, and that page can read the value back. Logging out tries
 * LogoutUser first; if that throws, it clears the stored credentials locally. Either way it then
 * replaces this page with HomePageDetail.
 */
using System;
using Xamarin.Forms;
using FENTARO.StudentApp.Pages;

namespace FENTARO.StudentApp
{
	public partial class AuthenticationChoicePage : AuthenticationChoicePageXaml
    {
        public AuthenticationChoicePage()
        {
            // The constructor only delegates to the Initialize override.
            Initialize();
        }

		protected override void Initialize ()
		{
            InitializeComponent();

            // A registered user never sees the choice section, and sees the upgrade section only
            // when not signed in as a student. An unregistered user sees only the choice section.
            if (Settings.RegistrationComplete)
            {
                this.authChoiceRoot.IsVisible = false;

                if (Settings.AuthAsStudent)
                {
                    this.authUpgrade.IsVisible = false;
                }
            }
            else
            {
                this.authUpgrade.IsVisible = false;
                this.authComplete.IsVisible = false;
            }

            this.btnAuthenticateWithMyPrirorix.Clicked += BtnAuthenticateWithMyPrirorix_Clicked;
            this.btnAuthenticateWithMyFacebook.Clicked += BtnAuthenticateWithMyFacebook_Clicked;
            this.btnAuthenticateWithCustom.Clicked += BtnAuthenticateWithCustom_Clicked;

            this.btnUpgradeWithMyPrirorix.Clicked += BtnUpgradeWithMyPrirorix_Clicked;
            this.btnSettings.Clicked += async (sender, e) => await this.Navigation.PushAsync(new SettingsPage());
            this.btnLogOut.Clicked +=  async (sender, e) => {
                // Disabling the button stops repeated taps while the logout is running. The button
                // is never re-enabled because this page is removed afterwards.
                this.btnLogOut.IsEnabled = false;
                try
                {
                    await LogoutUser();
                }
                catch (Exception)
                {
                    // try logout without recording on server
                    App.Instance.CurrentStudent = null;
                    // Every credential and auth flag is reset to its default (null or false), so
                    // the app behaves as signed out even though the server call failed.
                    Settings.AccessToken = default(string);
                    Settings.RefreshToken = default(string);
                    Settings.ProviderUserId = default(string);
                    Settings.AzureUserId = default(string);
                    Settings.AzureAuthToken = default(string);
                    Settings.AuthAsCustom = default(bool);
                    Settings.AuthAsSocial = default(bool);
                    Settings.AuthAsStudent = default(bool);
                    Settings.RegistrationComplete = default(bool);
                }

                // After the push, the page just below the top of the stack is this page. Removing
                // it means Back cannot return here.
                await this.Navigation.PushAsync(new HomePageDetail());
                this.Navigation.RemovePage(this.Navigation.NavigationStack[this.Navigation.NavigationStack.Count - 2]);
            };
        }

        private async void BtnEnablePush_Clicked(object sender, EventArgs e)
        {
            ViewModel.IsBusy = true;

            try
            {
                var viewModel = new StudentProfileViewModel();

                if (App.Instance.CurrentStudent == null)
                {
                    App.Instance.CurrentStudent = new Student();
                }

                // A custom sign-in unregisters through the API service and any other sign-in
                // through the Azure service. The flag changes only after the call completes; a
                // swallowed exception leaves it as it was.
                if (Settings.EnablePushNotifications)
                {
                    if (Settings.AuthAsCustom)
                    {
                        var unregister = APIService.Instance.UnregisterStudentForPush(App.Instance.CurrentStudent);
                        unregister.Start();
                        await unregister;
                    }
                    else
                    {
                        var unregister = AzureService.Instance.UnregisterStudentForPush(App.Instance.CurrentStudent);
                        unregister.Start();
                        await unregister;
                    }

                    Settings.EnablePushNotifications = false;
                }
                else
                {
                    await viewModel.RegisterForPushNotifications();

                    Settings.EnablePushNotifications = true;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                ViewModel.IsBusy = false;
            }
        }

        private async void BtnUpgradeWithMyPrirorix_Clicked(object sender, EventArgs e)
        {
            // Answering No returns before anything is changed.
            bool isConfirmed = await this.DisplayAlert("You will be logged out of your current account and you will then be able to log in with your mycampus.example account?", null, "Yes", "No");
            if (!isConfirmed)
            {
                return;
            }

            var viewModel = new AuthenticationViewModel();
            // The user is logged out and the menu refreshed before the new preference is stored
            // and the welcome page is pushed.
            await viewModel.LogOut(true);
            MenuItems.UpdateMenuItems();

            Settings.AuthPreference = (int)AuthPreference.MyPrirorix;
            await this.Navigation.PushAsync(new WelcomeStartPage());
        }

        private async void BtnAuthenticateWithCustom_Clicked(object sender, EventArgs e)
        {
            // Only the custom choice goes to CustomStartPage; both other choices push
            // WelcomeStartPage.
            Settings.AuthPreference = (int)AuthPreference.Custom;
            await this.Navigation.PushAsync(new CustomStartPage());
        }

        private async void BtnAuthenticateWithMyFacebook_Clicked(object sender, EventArgs e)
        {
            Settings.AuthPreference = (int)AuthPreference.MyFacebook;
            await this.Navigation.PushAsync(new WelcomeStartPage());
        }

        private async void BtnAuthenticateWithMyPrirorix_Clicked(object sender, EventArgs e)
        {
            Settings.AuthPreference = (int)AuthPreference.MyPrirorix;
            await this.Navigation.PushAsync(new WelcomeStartPage());
        }
    }
}
