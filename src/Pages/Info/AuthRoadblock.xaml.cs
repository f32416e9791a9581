/*
 * Code-behind for a compiled-XAML page that only builds its markup-declared layout, with no logic
 * of its own.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XFGloss;

namespace FENTARO.StudentApp.Pages.Info
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AuthRoadblock : ContentPage
    {
        public AuthRoadblock()
        {
            InitializeComponent();
        }
    }
}
