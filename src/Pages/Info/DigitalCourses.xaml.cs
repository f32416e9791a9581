/*
 * Code-behind for a page whose single button handler opens a fixed web address outside the app.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FENTARO.StudentApp.Pages.Info
{
    public partial class DigitalCourses : ContentPage
    {
        public DigitalCourses()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Ignores sender and arguments; the platform decides which app opens the address.
        /// </summary>
        void Button_Clicked(object sender, System.EventArgs e)
        {
            Device.OpenUri(new System.Uri("http://www.northfield-online.example/"));
        }
    }
}
