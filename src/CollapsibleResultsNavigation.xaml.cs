/*
 * A tabbed results page: it loads its XAML layout, sets PNG tab icons on iOS, awaits
 * EnsureUserAuthenticated and ViewModel.GetResults(true), then wires the filter buttons and fills
 * four pickers from the view model's filter lists. Any picker change reruns the view model's
 * search filter and shows either the empty label or the results list. Header taps toggle a group
 * by key in one of three grouped collections.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FENTARO.StudentApp.Models;
using System.Net.Http;
using Plugin.Settings;
using Microsoft.WindowsAzure.MobileServices;
using Microsoft.WindowsAzure.MobileServices.Sync;

namespace FENTARO.StudentApp
{
	public partial class CollapsibleResultsNavigation : CollapsibleResultsNavigationXaml
	{
		public CollapsibleResultsNavigation()
		{
			Initialize();
		}
		
		/// <summary>
		/// Being async void, this returns to the constructor at the first await, so pickers and
		/// buttons get handlers only after both awaits finish.
		/// </summary>
		protected override async void Initialize()
		{
		    InitializeComponent();

		    if (Device.RuntimePlatform == Device.iOS)
			{ // Use PNG for Toolbar icons for iOS
				TabHome.Icon = "Results-Home.png";
				TabUnread.Icon = "Results-Unread.png";
				TabAll.Icon = "Results-All.png";
				TabSearch.Icon = "Results-Search.png";
			}

			await EnsureUserAuthenticated();
			await ViewModel.GetResults(true);

			btnFilter.Clicked += BtnFilter_Clicked;
			btnClearFilter.Clicked += BtnClearFilter_Clicked;

			pkQualification.ItemsSource = ViewModel.QualificationsFilter;
			pkYear.ItemsSource = ViewModel.YearsFilter;
			pkModule.ItemsSource = ViewModel.ModulesFilter;
			pkAssCode.ItemsSource = ViewModel.AssessmentTypesFilter;

			pkQualification.SelectedIndexChanged += ApplyResultsFilters;
			pkYear.SelectedIndexChanged += ApplyResultsFilters;
			pkModule.SelectedIndexChanged += ApplyResultsFilters;
			pkAssCode.SelectedIndexChanged += ApplyResultsFilters;
		}
		
		void AllResultsHeader_Tapped(object sender, EventArgs e)
		{
		    // The header button's CommandParameter carries its group, whose Key selects what
		    // ToggleDisplay flips.
		    var group = (sender as Button).CommandParameter as Grouping<string, Result>;

		    ViewModel.AllResults.ToggleDisplay(group.Key);
		}

	    void UnreadResultsHeader_Tapped(object sender, EventArgs e)
		{
			var group = (sender as Button).CommandParameter as Grouping<string, Result>;

			ViewModel.UnreadResults.ToggleDisplay(group.Key);
		}

	    void SearchResultsHeader_Tapped(object sender, EventArgs e)
		{
			var group = (sender as Button).CommandParameter as Grouping<string, Result>;

		    ViewModel.SearchResults.ToggleDisplay(group.Key);
		}

		void BtnClearFilter_Clicked(object sender, EventArgs e)
		{
			pkQualification.SelectedItem = null;
			pkYear.SelectedItem = null;
			pkModule.SelectedItem = null;
			pkAssCode.SelectedItem = null;

			// This explicit call refreshes results even when no picker had a selection to clear.
			ApplyResultsFilters(sender, e);
		}

	    void ApplyResultsFilters(object sender, EventArgs e)
		{
			ViewModel.UpdateSearchResults((string)pkQualification.SelectedItem, (string)pkYear.SelectedItem, (string)pkModule.SelectedItem, (string)pkAssCode.SelectedItem);
			// A Display count of 0 shows only the empty label and hides the list.
			labelSearchResultsEmpty.IsVisible = ViewModel.SearchResults.Display.Count < 1;
			listSearchResults.IsVisible = !labelSearchResultsEmpty.IsVisible;
		}		

		void BtnFilter_Clicked(object sender, EventArgs e)
		{
		    aFilters.IsVisible = !aFilters.IsVisible;
		}
		
		void Picker_SelectedIndexChanged(object sender, EventArgs e)
		{
		    var picker = sender as Picker;
		    // Choosing the NullFilter entry resets the picker to index -1, so its SelectedItem
		    // becomes null.
		    if ((string)picker.SelectedItem == ViewModel.NullFilter)
		        picker.SelectedIndex = -1;
		}
	}

	public class CollapsibleResultsNavigationXaml : BaseTabbedContentPage<CollapsibleResultsViewModel> { }
}
