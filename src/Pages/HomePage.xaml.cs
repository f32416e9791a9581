/*
 * Shows a master-detail screen whose menu list picks the detail page. Selecting an item builds its
 * target page by reflection and wraps it in a new NavigationPage. Items needing authentication go
 * to AuthRoadblock, keeping their title, unless the settings say the student is logged in and
 * registered. Back presses are handled through App.Instance.DoBack.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FENTARO.StudentApp.Pages.Info;

namespace FENTARO.StudentApp.Pages
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class HomePage : MasterDetailPage
	{
		public HomePage()
		{   
			InitializeComponent();
			
			MasterPage.ListView.ItemSelected += ListView_ItemSelected;
		    Master.Icon = (FileImageSource)"hamburger_icon_22.png";
        }



	    async void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			try
			{
				var item = e.SelectedItem as HomePageMenuItem;
				if (item != null)
				{
                    if (item.RequireAuth)
                    {
                        // Both flags must be true to reach the real page; if either is false, the
                        // user is sent to the roadblock instead.
                        if (!Settings.AuthAsStudent || !Settings.RegistrationComplete)
                        {
                            var ar = new HomePageMenuItem
                            {
                                Title = item.Title,
                                TargetType = typeof(AuthRoadblock)
                            };
                            NavtoPage(ar);
                            return;
                        }
                    }
				    
					NavtoPage(item);
				}    
			}
			catch (Exception)
			{
				throw;
			}
		}

		

		private void NavtoPage(HomePageMenuItem item)
		{
			var page = (Page)Activator.CreateInstance(item.TargetType);
			page.Title = item.Title;

			this.Detail = new NavigationPage(page);
			IsPresented = false;

			// Clearing the selection lets the same item be chosen again. The null selection this
			// raises is skipped by the null check above.
			MasterPage.ListView.SelectedItem = null;
        }

		protected override bool OnBackButtonPressed()
		{
			var retval = App.Instance.DoBack;

			if (retval.Item1)
			{
				base.OnBackButtonPressed();
			}

			// Item1 decides whether the base back handling runs; Item2 is the value returned to
			// the platform.
			return retval.Item2;
		}

	}
}
