/*
 * Lists competitions and opens CompetitionDetailPage2 for a competition when its row is tapped or
 * it raises EnterCompRequest. The constructor runs Initialize, which links a toolbar button and
 * pull-to-refresh to RefreshCompetitions, subscribes to the view model's refresh-complete event
 * and loads the list. Each completed refresh re-attaches the per-item EnterCompRequest handler.
 */
using System;
using System.Windows.Input;

using Xamarin.Forms;

using FENTARO.StudentApp.Models;

namespace FENTARO.StudentApp
{
	public partial class CompetitionHomePage
	{
		public CompetitionHomePage()
		{
			Initialize();

			lvComps.ItemTapped += List_ItemTapped;
		}

		void List_ItemTapped (object sender, ItemTappedEventArgs e)
		{
			Navigation.PushAsync (new CompetitionDetailPage2 ((Models.Competition)e.Item));
		}

		void List_ItemSelected (object sender, SelectedItemChangedEventArgs e)
		{
			Navigation.PushAsync (new CompetitionDetailPage2 ((Competition)e.SelectedItem));
		}

		public ICommand RefreshCompetitions
		{
			get
			{
				return new Command (async () => {
            // With a stored token, a failed authentication check only shows a toast, and without a
            // token a login hint is shown; in both cases the list is then reloaded with true.
            if (!String.IsNullOrEmpty(Settings.AzureAuthToken))
            {
                if (!await EnsureUserAuthenticated())
                {
                    "Please check you are authenticated to view all competitions you are eligible for.".ToToast(ToastNotificationType.Info);
                }
            }
            else
            {
                "Login to see all competitions".ToToast(ToastNotificationType.Info);
            }            

			await ViewModel.GetCompetitions (true);
		});
			}
		}

		protected async override void Initialize ()
		{
			InitializeComponent ();

			ToolbarItems.Add(new ToolbarItem ("Refresh", "refreshw.png", () => { RefreshCompetitions.Execute(null); },ToolbarItemOrder.Default,0));

			lvComps.RefreshCommand = RefreshCompetitions;
			
			ViewModel.OnCompetitionRefreshComplete += ViewModel_OnCompetitionRefreshComplete;

			await ViewModel.GetCompetitions();
		}

		void ViewModel_OnCompetitionRefreshComplete (object sender, EventArgs e)
		{
			foreach (var item in ViewModel.Competitions) 
			{
				// Removing before adding leaves one subscription per item even when the same
				// object comes back in later refreshes, so one request pushes one page.
				item.EnterCompRequest -= Item_EnterCompRequest;
				item.EnterCompRequest += Item_EnterCompRequest;
			}
		}

		void Item_EnterCompRequest (object sender, EventArgs e)
		{
			Navigation.PushAsync (new CompetitionDetailPage2 ((Competition)sender));
		}

	}
}
