/*
 * Shows a student's results on a tabbed page, filling StackLayouts with one QualificationContainer
 * per qualification collection from the view model. Setup wires the filter pickers to the view
 * model's lists and starts a first load without a remote fetch. A refresh tap re-checks
 * authentication and then forces a remote fetch. LoadResults fills the home, unread and search
 * containers, while picker changes rebuild only the search container from the view model's
 * filtered results. The view model's IsBusy flag is shared state that keeps loads from
 * overlapping.
 */
namespace FENTARO.StudentApp
{
    using Plugin.Connectivity;
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using Xamarin.Forms;
    using System.Collections.ObjectModel;

    public partial class MyResults : MyResultsXaml
    {
        public MyResults()
        {
            Initialize();
        }

        #region Constructors

        protected async override void Initialize()
        {
            InitializeComponent();

            /// Set the tab icons on iOS
            if (Device.RuntimePlatform == Device.iOS)
            {
                // Icons are set only on iOS; on other platforms this code gives the tabs no icon.
                TabHome.Icon = "Results-Home.png";
                TabUnread.Icon = "Results-Unread.png";
                TabAll.Icon = "Results-All.png";
                TabSearch.Icon = "Results-Search.png";
            }

            /// Setup Filters search page
            btnFilter.Clicked += BtnFilter_Clicked;
            btnClearFilter.Clicked += BtnClearFilter_Clicked;
            pkQualification.ItemsSource = ViewModel.Qualifications;
            pkYear.ItemsSource = ViewModel.Years;
            pkModule.ItemsSource = ViewModel.Modules;
            pkAssCode.ItemsSource = ViewModel.AssessmentTypes;
            // All four pickers share one handler, which reads every picker's current selection, so
            // any change reapplies the full combined filter.
            pkQualification.SelectedIndexChanged += Picker_SelectedIndexChanged;
            pkYear.SelectedIndexChanged += Picker_SelectedIndexChanged;
            pkModule.SelectedIndexChanged += Picker_SelectedIndexChanged;
            pkAssCode.SelectedIndexChanged += Picker_SelectedIndexChanged;

            /// First load of the results
            LoadResults(false);
        }

        #endregion

        #region Events

        private void BtnClearFilter_Clicked(object sender, EventArgs e)
        {
            // Nulling a selection raises SelectedIndexChanged on a picker that had one, so filters
            // are reapplied once for each cleared picker.
            pkQualification.SelectedItem = null;
            pkYear.SelectedItem = null;
            pkModule.SelectedItem = null;
            pkAssCode.SelectedItem = null;
        }

        private void BtnFilter_Clicked(object sender, EventArgs e)
        {
            this.aFilters.IsVisible = !this.aFilters.IsVisible;
        }

        private async void Refresh_Tapped(object sender, EventArgs e)
        {
            /// Ensure user is still authenticated
            await EnsureUserAuthenticated();

            LoadResults(true);
        }

        private void Picker_SelectedIndexChanged(object sender, EventArgs e)
        {
            /// Apply filters
            ViewModel.ApplyMultipleFilters(pkQualification.SelectedItem as String, pkModule.SelectedItem as String, pkYear.SelectedItem as String, pkAssCode.SelectedItem as String);
            /// Build results elements
            buildResults(slSearchResults, slSearchResultsEmpty, ViewModel.FilteredResults);

            var picker = sender as Picker;
            // Choosing the ClearFilter entry resets that picker to no selection, which raises the
            // event again; on that pass SelectedItem is null, so the reset does not repeat.
            if ((string)picker.SelectedItem == ViewModel.ClearFilter)
            {
                picker.SelectedIndex = -1;
            }
        }
        #endregion

        #region Methods

        private async Task buildResults(StackLayout resultsContainer, StackLayout noResultsContainer, ObservableCollection<QualificationResultCollection> results)
        {
            // Exactly one of the two containers is shown; with an empty collection the old
            // children are left in place but hidden, and they are replaced on the next non-empty
            // build.
            resultsContainer.IsVisible = results.Count > 0;
            noResultsContainer.IsVisible = !resultsContainer.IsVisible;

            if (results.Count > 0)
            {
                resultsContainer.Children.Clear();
                foreach (var qualification in results)
                {
                    resultsContainer.Children.Add(new QualificationContainer() { Qualification = qualification });
                }
            }
        }

        /// <summary>
        /// Loads the results from the relevant database tables into memory 
        /// </summary>
        /// <param name="forceRefresh">Whether the method should fetch remote data first or not</param>
        public async Task LoadResults(bool forceRefresh = false)
        {
            // A call made while a load is running returns at once without loading anything.
            if (!ViewModel.IsBusy)
            {
                try
                {
                    ViewModel.IsBusy = true;

                    /// Fetch results in ViewModel
                    await ViewModel.GetResults(forceRefresh);
                    /// Populate in UI
                    await buildResults(slResults, slResultsEmpty, ViewModel.QualificationResults);
                    await buildResults(slUnreadResults, slUnreadResultsEmpty, ViewModel.UnreadResults);
                    await buildResults(slSearchResults, slSearchResultsEmpty, ViewModel.FilteredResults);

                }
                finally
                {
                    // Cleared in finally so a failed fetch does not leave IsBusy set and block
                    // every later load.
                    ViewModel.IsBusy = false;
                }
            }
        }
        #endregion
    }
}
