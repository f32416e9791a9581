/*
 * Sign-in screen where the authenticate button passes the typed username and password to the view
 * model. If the student, social or custom sign-in setting is then set, the buttons fade out and
 * the enable-push step takes this page's place. Any error text the view model holds is shown
 * afterwards, whether or not that move happened. The create-account button pushes the
 * account-creation page on top.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FENTARO.StudentApp
{
    public partial class CustomStartPage : CustomStartPageXaml
    {
        public CustomStartPage()  
        {
            NavigationPage.SetHasNavigationBar(this, true);

            Initialize();
        }

        protected override void Initialize()
        {
            try
            {
                InitializeComponent();

                this.Title = ("Welcome!");

				btnAuthenticate.Clicked += async (sender, e) =>
                {
					await ViewModel.Authenticate(tbUsername.Text, tbPassword.Text);

					if (Settings.AuthAsStudent || Settings.AuthAsSocial || Settings.AuthAsCustom)
					{
						await buttonStack.FadeTo(0, App.AnimationSpeed, Easing.SinIn);
						await MoveToNextPage();
					}

					if (!string.IsNullOrEmpty(ViewModel.Error))
					{
                        await DisplayAlert(ViewModel.Error, null, "Ok");
					}
                };

                btnCreateAccount.Clicked += async (sender, e) =>
                {
                    await MoveToCreateAccountPage();
                };

			}
            catch (Exception)
            {
                throw;
            }
        }

        async Task MoveToCreateAccountPage()
        {
            await Navigation.PushAsync(new CustomAccountCreation());
        }

        async Task MoveToNextPage()
		{
			var page = new EnablePushPage { };

			await Task.Delay(200);
			await Navigation.PushAsync(page);
			// After the push the new page is last, so Count - 2 is this start page; for example,
			// the stack [start, enable-push] gives index 0, which leaves only the enable-push
			// page.
			Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 2]);
		}

        protected override async void OnLoaded()
        {

            base.OnLoaded();

            await Task.Delay(App.DelaySpeed);

            await buttonStack.ScaleTo(1, App.AnimationSpeed, Easing.SinIn);
        }
    }

    public class CustomStartPageXaml : BaseContentPage<CustomAuthenticationViewModel> { }
}
