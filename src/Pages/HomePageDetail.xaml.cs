/*
 * Home detail content with three splash images that act as buttons. The constructor attaches a tap
 * recognizer to each image. Each handler pushes its own page with a fixed title, then removes
 * pages from the bottom of the navigation stack until the count reaches zero.
 */
using System;
using Xamarin.Forms;
using FENTARO.StudentApp.Pages.Info;
using Xamarin.Forms.Xaml;

namespace FENTARO.StudentApp.Pages
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class HomePageDetail 
	{
        public HomePageDetail()
		{
			InitializeComponent();

			// Images have no click event, so each one gets its own TapGestureRecognizer bound to a
			// separate handler.
			var apply = new TapGestureRecognizer();
			apply.Tapped += apply_OnTapGestureRecognizerTapped;
			imgsplashapply.GestureRecognizers.Add(apply);
			var locator = new TapGestureRecognizer();
			locator.Tapped += locator_OnTapGestureRecognizerTapped;
			imgsplashlocator.GestureRecognizers.Add(locator);
			var radio = new TapGestureRecognizer();
			radio.Tapped += radio_OnTapGestureRecognizerTapped;
			imgsplashradio.GestureRecognizers.Add(radio);
		}

		
		private void apply_OnTapGestureRecognizerTapped(object sender, EventArgs args)
		{
			var applyPage = new ApplyNow{Title = "Apply Now"};
			// PushAsync is not awaited, so the removal loop below starts as soon as the push has
			// begun.
			Navigation.PushAsync(applyPage);

			while (Navigation.NavigationStack.Count > 0)
			{
				Navigation.RemovePage(Navigation.NavigationStack[0]);
			}
		}
		private void locator_OnTapGestureRecognizerTapped(object sender, EventArgs args)
		{
					var locatorPage = new CollapsibleCampusList{Title = "Campus Locator"};
					Navigation.PushAsync(locatorPage);

					while (Navigation.NavigationStack.Count > 0)
					{
						Navigation.RemovePage(Navigation.NavigationStack[0]);
							}
		}
		private void radio_OnTapGestureRecognizerTapped(object sender, EventArgs args)
		{
			var radioPage = new PrirorixRadio { Title = "Prirorix Radio" };
			Navigation.PushAsync(radioPage);

			while (Navigation.NavigationStack.Count > 0)
			{
				Navigation.RemovePage(Navigation.NavigationStack[0]);
			}
		}


	}
}
