/*
 * Builds the results screen: once the XAML loads, four pickers take their items from the view
 * model's lists, and any selection change re-runs all four filters together. The page then awaits
 * user authentication before asking the view model for results. Each change to FilteredResults
 * rebuilds the visible list. One button shows or hides the filter panel; another resets the
 * pickers.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FENTARO.StudentApp
{
    public partial class ResultsNavigation : ResultsNavXaml
    {
		public ResultsNavigation()
		{
			try {
				Initialize();
			}catch(Exception){
			}
		}

		protected async override void Initialize()
		{
			InitializeComponent();
			btnFilter.Clicked += BtnFilter_Clicked;
			btnClearFilter.Clicked += BtnClearFilter_Clicked;
			pkQualification.ItemsSource = ViewModel.Qualifications;
			pkYear.ItemsSource = ViewModel.Years;
			pkModule.ItemsSource = ViewModel.Modules;
			pkAssCode.ItemsSource = ViewModel.AssessmentTypes;
			pkQualification.SelectedIndexChanged += updateFilters;
			pkYear.SelectedIndexChanged += updateFilters;
			pkModule.SelectedIndexChanged += updateFilters;
			pkAssCode.SelectedIndexChanged += updateFilters;
			// This is subscribed before loading so the first results to arrive are already drawn.
			ViewModel.FilteredResults.CollectionChanged += FilteredResults_CollectionChanged;

			// Results are requested only after authentication completes.
			await EnsureUserAuthenticated();
			LoadResults();
		}

		void BtnClearFilter_Clicked(object sender, EventArgs e)
		{
			// A picker whose selection changes raises SelectedIndexChanged, so clearing them
			// re-runs updateFilters.
			pkQualification.SelectedItem = null;
			pkYear.SelectedItem=null;
			pkModule.SelectedItem=null;
			pkAssCode.SelectedItem=null;
		}

		void updateFilters(object sender, EventArgs e)
		{
			// An unselected picker gives null. Arguments go as qualification, module, year,
			// assessment, which is not the picker order.
			ViewModel.ApplyMultipleFilters((string)pkQualification.SelectedItem, (string)pkModule.SelectedItem, (string)pkYear.SelectedItem,(string)pkAssCode.SelectedItem);
		}

		/// <summary>
		/// Shows the filtered results below the filters whenever a load or a filter changes them.
		/// </summary>
		void FilteredResults_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			// Clearing first makes each change replace the list rather than append to it.
			slResults.Children.Clear();
			foreach (var qualification in ViewModel.FilteredResults)
				slResults.Children.Add(new QualificationContainer() { Qualification = qualification });
		}

		void BtnFilter_Clicked(object sender, EventArgs e)
		{
			aFilters.IsVisible = !aFilters.IsVisible;
		}

		public async Task LoadResults()
		{
			await ViewModel.GetResults(false); 
		}

    }

	public class ResultsNavXaml : BaseTabbedContentPage<ResultViewModel>
	{
		public ResultsNavXaml() { }
	}
}
