/*
 * Holds a student's results and derives three grouped views from them: all results, results with
 * no read date, and a filtered search set. Assigning Results runs UpdateResults, whether the
 * assignment happens in a constructor or after GetResults loads from the Azure service.
 * UpdateResults rebuilds each view and then the distinct option lists for qualification,
 * assessment type, module and year. Each filter list is the matching option list with "(clear)" in
 * front. In UpdateSearchResults, choosing "(clear)", null or empty for a filter leaves that filter
 * off.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace FENTARO.StudentApp
{
    public class CollapsibleResultsViewModel : BaseViewModel
    {
        /// <summary>
        /// Sentinel placed first in each filter list; UpdateSearchResults treats it like an unset
        /// filter.
        /// </summary>
        public readonly string NullFilter = "(clear)";

        private string _keyPropertyName = "Qualification";
        private ObservableCollection<Result> _results = new ObservableCollection<Result>();
        /// <summary>
        /// The three groupers get the key "Qualification" and ResultDefaultComparer at field
        /// initialisation, so their key and order do not come from the KeyPropertyName or Ordering
        /// set in a constructor.
        /// </summary>
        private ListViewGrouper<Result> _allResults = new ListViewGrouper<Result>("Qualification", new ResultDefaultComparer());
        private ListViewGrouper<Result> _unreadResults = new ListViewGrouper<Result>("Qualification", new ResultDefaultComparer());
        private ListViewGrouper<Result> _searchResults = new ListViewGrouper<Result>("Qualification", new ResultDefaultComparer());
        private IComparer<Result> _ordering;
        private bool _expandByDefault;
        ObservableCollection<string> _qualifications = new ObservableCollection<string>();
        ObservableCollection<string> _assessmentTypes = new ObservableCollection<string>();
        ObservableCollection<string> _modules = new ObservableCollection<string>();
        ObservableCollection<string> _years = new ObservableCollection<string>();
        ObservableCollection<string> _qualificationsFilter = new ObservableCollection<string>();
        ObservableCollection<string> _assessmentTypesFilter = new ObservableCollection<string>();
        ObservableCollection<string> _modulesFilter = new ObservableCollection<string>();
        ObservableCollection<string> _yearsFilter = new ObservableCollection<string>();
        

        public string KeyPropertyName
        {
            get { return _keyPropertyName; }
            set { _keyPropertyName = value; }
        }
        public IComparer<Result> Ordering
        {
            get { return _ordering; }
            set { _ordering = value; }
        }
        public bool ExpandByDefault
        {
            get { return _expandByDefault;}
            set { _expandByDefault = value;}
        }
        public string Title { get; set; }

        /// <summary>
        /// Only reassigning Results runs UpdateResults; nothing here reacts to items added to the
        /// current collection.
        /// </summary>
        public ObservableCollection<Result> Results
        {
            get { return _results; }
            set {
                _results = value;
                UpdateResults();
            }
        }


        public ListViewGrouper<Result> AllResults
        {
            get
            {
                return _allResults;
            }

            set
            {
                _allResults = value;
            }
        }

        public ListViewGrouper<Result> UnreadResults
        {
            get
            {
                return _unreadResults;
            }

            set
            {
                _unreadResults = value;
            }
        }

        public ListViewGrouper<Result> SearchResults
        {
            get
            {
                return _searchResults;
            }

            set
            {
                _searchResults = value;
            }
        }

        public ObservableCollection<string> Qualifications
        {
            get
            {
                return _qualifications;
            }

            // Refills the existing collection instead of replacing it, so anything bound to that
            // instance sees the new items. A null backing field is recreated first, and a null
            // value throws when the loop enumerates it. The other option-list setters follow the
            // same pattern.
            set
            {
                if(_qualifications != null)
                {
                    _qualifications.Clear();
                }
                else
                {
                    _qualifications = new ObservableCollection<string>();
                }
                foreach (var q in value)
                {
                    _qualifications.Add(q);
                }
            }
        }

        public ObservableCollection<string> AssessmentTypes
        {
            get
            {
                return _assessmentTypes;
            }

            set
            {
                if (_assessmentTypes != null)
                {
                    _assessmentTypes.Clear();
                }
                else
                {
                    _assessmentTypes = new ObservableCollection<string>();
                }
                foreach (var q in value)
                {
                    _assessmentTypes.Add(q);
                }
            }
        }

        public ObservableCollection<string> Modules
        {
            get
            {
                return _modules;
            }

            set
            {
                if (_modules != null)
                {
                    _modules.Clear();
                }
                else
                {
                    _modules = new ObservableCollection<string>();
                }
                foreach (var q in value)
                {
                    _modules.Add(q);
                }
            }
        }

        public ObservableCollection<string> Years
        {
            get
            {
                return _years;
            }

            set
            {
                if (_years != null)
                {
                    _years.Clear();
                }
                else
                {
                    _years = new ObservableCollection<string>();
                }
                foreach (var q in value)
                {
                    _years.Add(q);
                }
            }
        }

        public ObservableCollection<string> QualificationsFilter
        {
            get
            {
                return _qualificationsFilter;
            }

            // Same clear-and-refill pattern, but "(clear)" is added first, so qualifications "A"
            // and "B" become "(clear)", "A", "B".
            set
            {
                if (_qualificationsFilter != null)
                {
                    _qualificationsFilter.Clear();
                }
                else
                {
                    _qualificationsFilter = new ObservableCollection<string>();
                }
                _qualificationsFilter.Add(NullFilter);
                foreach (var q in value)
                {
                    _qualificationsFilter.Add(q);
                }
            }
        }

        public ObservableCollection<string> AssessmentTypesFilter
        {
            get
            {
                return _assessmentTypesFilter;
            }

            set
            {
                if (_assessmentTypesFilter != null)
                {
                    _assessmentTypesFilter.Clear();
                }
                else
                {
                    _assessmentTypesFilter = new ObservableCollection<string>();
                }
                _assessmentTypesFilter.Add(NullFilter);
                foreach (var q in value)
                {
                    _assessmentTypesFilter.Add(q);
                }
            }
        }

        public ObservableCollection<string> ModulesFilter
        {
            get
            {
                return _modulesFilter;
            }

            set
            {
                if (_modulesFilter != null)
                {
                    _modulesFilter.Clear();
                }
                else
                {
                    _modulesFilter = new ObservableCollection<string>();
                }
                _modulesFilter.Add(NullFilter);
                foreach (var q in value)
                {
                    _modulesFilter.Add(q);
                }
            }
        }

        public ObservableCollection<string> YearsFilter
        {
            get
            {
                return _yearsFilter;
            }

            set
            {
                if (_yearsFilter != null)
                {
                    _yearsFilter.Clear();
                }
                else
                {
                    _yearsFilter = new ObservableCollection<string>();
                }
                _yearsFilter.Add(NullFilter);
                foreach (var q in value)
                {
                    _yearsFilter.Add(q);
                }
            }
        }

        /// <summary>
        /// Computed from the unread grouper's count, so 3 unread gives "You have 3 unread
        /// results.". The private setter stores nothing, and UpdateUnreadResults raises the change
        /// notification for this text.
        /// </summary>
        public string UnreadResultsText
        {
            get
            {
                return $"You have {UnreadResults.Details.Count} unread results.";
            }
            private set { }
        }

        public CollapsibleResultsViewModel()
        {
            Initialise();
        }
        /// <summary>
        /// Sets key, ordering and expansion without loading data, so Results stays the empty
        /// collection from its initialiser.
        /// </summary>
        public CollapsibleResultsViewModel(string keyPropName, IComparer<Result> ordering, bool expandByDefault = false)
        {
            KeyPropertyName = keyPropName;
            Ordering = ordering;
            ExpandByDefault = expandByDefault;
            Initialise();
        }
        /// <summary>
        /// Results is assigned before Initialise, so every view and filter list is built during
        /// construction, including the MarkResultRead calls for unread results.
        /// </summary>
        public CollapsibleResultsViewModel(List<Result> results, string keyPropName, IComparer<Result> ordering, bool expandByDefault = false)
        {
            KeyPropertyName = keyPropName;
            Ordering = ordering;
            ExpandByDefault = expandByDefault;
            Results = new ObservableCollection<Result>(results);
            Initialise();
        }

        void Initialise()
        {
        }

        /// <summary>
        /// The search view is reset with every filter null, so it holds every result until
        /// UpdateSearchResults is called with choices. RefreshFilters then rebuilds the option and
        /// filter lists from the same Results.
        /// </summary>
        public void UpdateResults()
        {
            UpdateAllResults();
            UpdateUnreadResults();
            UpdateSearchResults(null, null, null, null);
            RefreshFilters();
        }

        public void UpdateAllResults()
        {
            AllResults.Details = Results;
        }


        /// <summary>
        /// Unread means ReadDate is null. The list is captured before any MarkResultRead call, so
        /// those calls, made by Id for each unread result, do not remove anything from this view.
        /// </summary>
        public void UpdateUnreadResults()
        {
            UnreadResults.Details = new ObservableCollection<Result>(Results.Where(r => r.ReadDate == null));
            SetPropertyChanged(nameof(UnreadResultsText));
            
            foreach(var r in UnreadResults.Details)
            {
                AzureService.Instance.ResultManager.MarkResultRead(r.Id);
            }
        }

        public void UpdateSearchResults( string Qualification, 
                                         string Year,
                                         string moduleCode,
                                         string AssType)
        {
            // Works on a copy of Results so RemoveAll never alters the source collection.
            var searchResults = new List<Result>(Results);

            if (!String.IsNullOrEmpty(Qualification) && Qualification != NullFilter)
            {
                // Qualification and module comparisons use string inequality, so they must match
                // exactly, case included.
                searchResults.RemoveAll(x => x.Qualification != Qualification);
            }

            if (!String.IsNullOrEmpty(Year) && Year != NullFilter)
            {
                // Year is parsed once for each remaining result, so a non-numeric Year other than
                // "(clear)" throws FormatException.
                searchResults.RemoveAll(x => x.Year != int.Parse(Year));
            }

            if (!String.IsNullOrEmpty(moduleCode) && moduleCode != NullFilter)
            {
                searchResults.RemoveAll(x => x.ModuleCode != moduleCode);
            }

            if (!String.IsNullOrEmpty(AssType) && AssType != NullFilter)
            {
                // An assessment type matches when the code contains an underscore followed by it.
                // For example, "EX" keeps a code such as "M1_EX2". A code with no underscore is its
                // own type, so it must match whole.
                searchResults.RemoveAll(x => !x.AssessmentCode.Contains("_" + AssType) && x.AssessmentCode != AssType);
            }

            // Details gets a new collection, so the search grouper does not hold the Results
            // collection itself.
            SearchResults.Details = new ObservableCollection<Result>(searchResults);

        }

        public void RefreshFilters()
        {
            // Distinct drops repeats, so qualifications "A", "B", "A" give "A" and "B". For
            // assessment types, a code with no underscore gets -1 from IndexOf, so Substring
            // starts at 0 and the whole code becomes the type.
            Qualifications = new ObservableCollection<string>(Results.Select(r => r.Qualification).Distinct());
            // The type is the text after the first underscore, as UpdateSearchResults matches it.
            AssessmentTypes = new ObservableCollection<string>(Results.Select(r => r.AssessmentCode.Substring(r.AssessmentCode.IndexOf('_') + 1)).Distinct());
            Modules = new ObservableCollection<string>(Results.Select(r => r.ModuleCode).Distinct());
            Years = new ObservableCollection<string>(Results.Select(r => r.Year.ToString()).Distinct());
            
            // The filter lists are filled after the option lists, copying them item by item with
            // "(clear)" in front; each option list stays a separate collection.
            QualificationsFilter = Qualifications;
            AssessmentTypesFilter = AssessmentTypes;
            ModulesFilter = Modules;
            YearsFilter = Years;
        }


        /// <summary>
        /// A new command is built on each read, and it always forces a refresh.
        /// </summary>
        public ICommand GetResultsCommand
        {
            get
            {
                return new Command(async () => await GetResults(true));
            }
        }

        /// <summary>
        /// Assigning Results runs UpdateResults, so every view, the unread text and the filters
        /// follow the fetched data before the empty check runs.
        /// </summary>
        public async Task GetResults(bool forceRefresh = false)
        {
            using (new Busy(this))
            {
                var results = await AzureService.Instance.ResultManager.GetItemsAsync(forceRefresh);

                this.Results = new ObservableCollection<Result>(results);

                if (Results.Count == 0)
                {
                    ("There are no results to show you, please pull down on a list to refresh.").ToToast(ToastNotificationType.Info);
                }
            }
        }
    }
}
