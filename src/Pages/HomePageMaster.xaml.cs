using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FENTARO.StudentApp.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePageMaster : ContentPage
    {
        /// <summary>
        /// The menu rows come from MenuItems.Items; HomePage opens the selected one.
        /// </summary>
        public HomePageMaster()
        {
            InitializeComponent();
        }
    }
}
