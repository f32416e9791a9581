/*
 * Shows the radio page and makes its image tappable. InitializeComponent has to run before the tap
 * is wired, because it builds imgRadio from the XAML. A tap then opens the station's address
 * outside the app through Device.OpenUri.
 */
using System;

using Xamarin.Forms;

namespace FENTARO.StudentApp.Pages.Info
{
    public partial class PrirorixRadio : ContentPage
    {
        public PrirorixRadio()
        {
            InitializeComponent();
            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += ListenButton_Clicked;
            imgRadio.GestureRecognizers.Add(tapGestureRecognizer);
        }

        void ListenButton_Clicked(System.Object sender, System.EventArgs e)
        {
            Device.OpenUri(new Uri("http://campusradio.example/"));
        }
    }
}
