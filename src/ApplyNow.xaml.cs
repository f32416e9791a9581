/*
 * Page hosting the browserApply view, with back and forward buttons that walk its history.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FENTARO.StudentApp
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class ApplyNow : ContentPage
  {
    public ApplyNow()
    {
      InitializeComponent();
    }

    void BackButton_Clicked(object sender, EventArgs e)
    {
      if (browserApply.CanGoBack)
      {
        browserApply.GoBack();
      }
      else
      {
        // With no earlier page in that history, Back leaves this page by popping it from the
        // navigation stack.
        this.Navigation.PopAsync();
      }

    }
    void ForwardButton_Clicked(object sender, EventArgs e)
    {
      if (browserApply.CanGoForward)
      {
        browserApply.GoForward();
      }
    }
  }
}
