/*
 * Account-creation screen where the create button asks the view model to create the account. On
 * success it confirms and returns to the previous page; otherwise it shows the returned message.
 * After loading, it waits App.DelaySpeed and then scales the button stack to full size.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FENTARO.StudentApp
{
    public partial class CustomAccountCreation : CustomAccountCreationXaml
    {
        public CustomAccountCreation()  
        {
            NavigationPage.SetHasNavigationBar(this, true);

            Initialize();
        }

        protected override void Initialize()
        {
            try
            {
                InitializeComponent();

                this.Title = ("Create your account");

                btnCreateAccount.Clicked += async (sender, e) => { CreateAccount(); };

			}
            catch (Exception)
            {
                throw;
            }
        }

        async Task CreateAccount()
        {
            var val = await ViewModel.CreateAccount();

            // A null or empty string from CreateAccount means success; any other value is the
            // message shown to the user.
            if (string.IsNullOrEmpty(val))
            {
                await DisplayAlert("Your account is created, you may now sign in!", null, "Ok");
                await Navigation.PopAsync();
            }
            else
            {
                await DisplayAlert(val, null, "Ok");
            }

        }

        protected override async void OnLoaded()
        {

            base.OnLoaded();

            await Task.Delay(App.DelaySpeed);

            await buttonStack.ScaleTo(1, App.AnimationSpeed, Easing.SinIn);
        }
    }

    /// <summary>
    /// Closes BaseContentPage over PrirorixUserViewModel, which supplies ViewModel for this page.
    /// </summary>
    public class CustomAccountCreationXaml : BaseContentPage<PrirorixUserViewModel> { }
}
