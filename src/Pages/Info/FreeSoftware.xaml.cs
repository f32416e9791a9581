/*
 * Code-behind for a page with an external link button and collapsible sections, where each header
 * button toggles one named frame and updates its plus/minus indicator.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FENTARO.StudentApp.Pages.Info
{
    public partial class FreeSoftware : ContentPage
    {
        public FreeSoftware()
        {
            InitializeComponent();
        }

        void DownloadButton_Clicked(object sender, System.EventArgs e)
        {
            Device.OpenUri(new System.Uri("https://portal.office.com"));
        }

        void Header_Clicked(object sender, System.EventArgs e)
        {
            var cp = (Button)sender;

            var elementId = (string)cp.CommandParameter;
            // Names are derived by convention: parameter "Intro" looks up Frame "IntroBorder" and
            // Button "IntroButtonToggle" within pageContent.
            var borderName = elementId + "Border";
            var buttonName = elementId + "ButtonToggle";

            Frame border = pageContent.FindByName<Frame>(borderName);
            Button buttonToggle = pageContent.FindByName<Button>(buttonName);

            // Toggling first lets the text below reflect the new state.
            border.IsVisible = !border.IsVisible;

            if (border.IsVisible)
                buttonToggle.Text = "-";
            else
                buttonToggle.Text = "+";
        }
    }
}
