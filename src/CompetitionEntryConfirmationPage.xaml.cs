using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FENTARO.StudentApp
{
    /// <summary>
    /// Shown once an entry is received; content is defined in XAML.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CompetitionEntryConfirmationPage : ContentPage
    {
        public CompetitionEntryConfirmationPage()
        {
            InitializeComponent();
        }
    }
}
