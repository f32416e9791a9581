/*
 * The sign-in page. Its button runs the view model's Authenticate, and when Settings then show a
 * college or social sign-in, this page is replaced by EnablePushPage.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace FENTARO.StudentApp
{
    /// <summary>
    /// College and Facebook sign-in, CustomStartPage's twin on AuthenticationViewModel.
    /// </summary>
    public partial class WelcomeStartPage : WelcomeStartPageXaml
    {
        public WelcomeStartPage()
        {
            NavigationPage.SetHasNavigationBar(this, true);

            // Initialize loads the XAML and wires the button. The base constructor does not call
            // it, so this call is needed.
            Initialize();
        }

        protected override void Initialize()
        {
            InitializeComponent();

            Title = "Welcome!";

            btnAuthenticate.Clicked += async (sender, e) =>
            {
                await ViewModel.Authenticate();

                if (Settings.AuthAsStudent || Settings.AuthAsSocial)
                {
                    await MoveToNextPage();
                }
            };
        }

        async Task MoveToNextPage()
        {
            await Navigation.PushAsync(new EnablePushPage());
            // After the push, the second page from the top is this one. Removing it turns [...,
            // Welcome, EnablePush] into [..., EnablePush], so Back does not return to sign-in.
            Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 2]);
        }
    }

    public class WelcomeStartPageXaml : BaseContentPage<AuthenticationViewModel> { }
}
