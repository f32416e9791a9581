using System;
using System.Threading.Tasks;
using FENTARO.StudentApp.Pages;
using Xamarin.Forms;

namespace FENTARO.StudentApp
{
    /// <summary>
    /// The last step of signing up: enabling or skipping push notifications completes the
    /// registration, then the app goes home.
    /// </summary>
    public partial class EnablePushPage : EnablePushPageXaml
    {
        public EnablePushPage()
        {
            InitializeComponent();

            btnEnablePush.Clicked += async (sender, e) =>
            {
                try
                {
                    await ViewModel.RegisterForPushNotifications();
                    Settings.EnablePushNotifications = true;
                }
                catch (Exception)
                {
                    // Sign-up completes without push; My Account can enable it later.
                }
                await CompleteRegistration();
            };
            btnSkip.Clicked += async (sender, e) => await CompleteRegistration();
        }

        async Task CompleteRegistration()
        {
            Settings.RegistrationComplete = true;
            MenuItems.UpdateMenuItems();

            await Navigation.PushAsync(new HomePageDetail());
            // Home becomes the only page, so Back does not return to the sign-up steps.
            while (Navigation.NavigationStack.Count > 1)
            {
                Navigation.RemovePage(Navigation.NavigationStack[0]);
            }
        }
    }
}
