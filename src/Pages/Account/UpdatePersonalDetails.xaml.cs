/*
 * Code-behind for a page with compiled XAML; its constructor only builds the layout declared in
 * markup, adding no logic.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Microsoft.WindowsAzure.MobileServices;
using FENTARO.StudentApp.Helpers;

namespace FENTARO.StudentApp.Pages.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UpdatePersonalDetails : ContentPage
    {
        public UpdatePersonalDetails()
        {
            InitializeComponent();
        }
    }
}
