/*
 * Holds a student's results and shows them grouped by qualification, then module, in three views:
 * all results, unread results (no ReadDate) and results narrowed by up to four filters. Assigning
 * AllResults drives everything: it refills the backing list, regroups all and unread results,
 * rebuilds the filter option lists and reapplies the current filters. Filters are set one at a
 * time through their properties or together through ApplyMultipleFilters. Each option list begins
 * with ClearFilter, and choosing it stores null, which turns that filter off. GetResults loads the
 * list from the result manager.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace FENTARO.StudentApp
{
    using System.Collections.ObjectModel;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;
    using System.Windows.Input;

    using Newtonsoft.Json.Linq;

    using Xamarin.Forms;

    public class ResultViewModel : BaseViewModel
    {
        /// <summary>
        /// Sentinel placed first in every option list; the filter setters map it to null rather
        /// than storing it.
        /// </summary>
        public readonly string ClearFilter = "(clear)";
        private string _qualificationFilter;
        private string _moduleFilter;
        private string _yearFilter;
        private string _assessmentTypeFilter;

        /// <summary>
        /// The setter copies into the existing list instead of replacing it, then rebuilds the
        /// derived views in order, with UpdateFilters last because it also reruns the filtering. A
        /// null value leaves everything empty.
        /// </summary>
        public List<Result> AllResults
        {
            get { return _allResults; }
            set
            {
                _allResults.Clear();
                value?.ForEach(i => _allResults.Add(i));
                UpdateQualificationResults();
                UpdateUnreadResults();
                UpdateFilters();
            }
        }

        /// <summary>
        /// This and the following collection properties refill the same instance rather than
        /// swapping it and raise no property change, so bound views see updates only through the
        /// collection's own change events.
        /// </summary>
        public ObservableCollection<QualificationResultCollection> QualificationResults
        {
            get { return _qualificationResults; }
            set
            {
                _qualificationResults.Clear();
                value?.ForEach(i => _qualificationResults.Add(i));
            }
        }

        public ObservableCollection<QualificationResultCollection> FilteredResults
        {
            get { return _filteredResults; }
            set
            {
                _filteredResults.Clear();
                value?.ForEach(i => _filteredResults.Add(i));
            }
        }

        public ObservableCollection<QualificationResultCollection> UnreadResults
        {
            get { return _unreadResults; }
            set
            {
                _unreadResults.Clear();
                value?.ForEach(i => _unreadResults.Add(i));
            }
        }

        public ObservableCollection<string> Qualifications
        {
            get { return _qualifications; }
            set
            {
                _qualifications.Clear();
                value?.ForEach(i => _qualifications.Add(i));
            }
        }

        public ObservableCollection<string> AssessmentTypes
        {
            get { return _assessmentTypes; }
            set
            {
                _assessmentTypes.Clear();
                value?.ForEach(i => _assessmentTypes.Add(i));
            }
        }

        public ObservableCollection<string> Modules
        {
            get { return _modules; }
            set
            {
                _modules.Clear();
                value?.ForEach(i => _modules.Add(i));
            }
        }

        public ObservableCollection<string> Years
        {
            get { return _years; }
            set
            {
                _years.Clear();
                value?.ForEach(i => _years.Add(i));
            }
        }

        public string Title { get; set; }

        /// <summary>
        /// Each filter setter refilters right away, so setting several in a row filters once per
        /// setter; ApplyMultipleFilters avoids that.
        /// </summary>
        public string QualificationFilter
        {
            get { return _qualificationFilter; }
            set
            {
                _qualificationFilter = value == ClearFilter ? null : value;
                UpdateFilteredResults();
            }
        }

        public string ModuleFilter
        {
            get { return _moduleFilter; }
            set
            {
                _moduleFilter = value == ClearFilter ? null : value;
                UpdateFilteredResults();
            }
        }

        public string YearFilter
        {
            get { return _yearFilter; }
            set
            {
                _yearFilter = value == ClearFilter ? null : value;
                UpdateFilteredResults();
            }
        }

        public string AssessmentTypeFilter
        {
            get { return _assessmentTypeFilter; }
            set
            {
                _assessmentTypeFilter = value == ClearFilter ? null : value;
                UpdateFilteredResults();
            }
        }

        /// <summary>
        /// Backing stores are created once here and never replaced; the public setters only clear
        /// and refill them.
        /// </summary>
        private List<Result> _allResults = new List<Result>();        
        private ObservableCollection<QualificationResultCollection> _qualificationResults = new ObservableCollection<QualificationResultCollection>();
        private ObservableCollection<QualificationResultCollection> _filteredResults = new ObservableCollection<QualificationResultCollection>();
        private ObservableCollection<QualificationResultCollection> _unreadResults = new ObservableCollection<QualificationResultCollection>();
        private ObservableCollection<string> _qualifications = new ObservableCollection<string>();
        private ObservableCollection<string> _assessmentTypes = new ObservableCollection<string>();
        private ObservableCollection<string> _modules = new ObservableCollection<string>();
        private ObservableCollection<string> _years = new ObservableCollection<string>();
        
        /// <summary>
        /// Goes through the AllResults setter so the option lists start with ClearFilter and every
        /// view is built, though empty.
        /// </summary>
        public ResultViewModel()
        {
            AllResults = new List<Result>();
        }
        public void UpdateQualificationResults()
        {
            QualificationResults = updateQualificationCollection(AllResults);
        }
        public void UpdateUnreadResults()
        {
            // Grouped with the same helper as all results, so unread ones appear under their
            // qualification and module.
            var unread = AllResults.Where(r => !r.ReadDate.HasValue);
            UnreadResults = updateQualificationCollection(unread);
        }

        /// <summary>
        /// Writes the backing fields directly so the setters don't each refilter, then refilters at
        /// most once. A value equal to the current one is skipped, but ClearFilter never equals a
        /// stored filter because it is stored as null, so passing it always counts as a change,
        /// even when that filter is already off.
        /// </summary>
        public void ApplyMultipleFilters(string qualification, string moduleCode ,  string year, string assessemntType)
        {
            bool changeMade = false;
            if (QualificationFilter != qualification)
            {
                _qualificationFilter = qualification == ClearFilter ? null : qualification;
                changeMade = true;
            }
            if(ModuleFilter != moduleCode)
            {
                _moduleFilter = moduleCode == ClearFilter ? null : moduleCode;
                changeMade = true;
            }
            if(YearFilter != year)
            {
                _yearFilter = year == ClearFilter ? null : year;
                changeMade = true;
            }
            if(AssessmentTypeFilter != assessemntType)
            {
                _assessmentTypeFilter = assessemntType == ClearFilter ? null : assessemntType;
                changeMade = true;
            }
            if(changeMade)
            {
                UpdateFilteredResults();
            }
        }

        public void UpdateFilteredResults()
        {
            // Works on a copy, so RemoveAll never touches AllResults; each active filter removes
            // what it rejects, so the filters combine with AND.
            var filteredResults = AllResults.ToList();
            if (!string.IsNullOrEmpty(QualificationFilter))
            {
                // An empty qualification filter is treated as off, the same as null.
                filteredResults.RemoveAll(x => x.Qualification != QualificationFilter);
            }
            if (YearFilter != null)
            {
                // Compared as the text UpdateFilters wrote, Year.ToString(), so the empty option
                // keeps the results that have no Year.
                filteredResults.RemoveAll(x => x.Year.ToString() != YearFilter);
            }
            if (!string.IsNullOrEmpty(ModuleFilter))
            {
                filteredResults.RemoveAll(x => x.ModuleCode != ModuleFilter);
            }
            if(!string.IsNullOrEmpty(AssessmentTypeFilter))
            {
                // This is a substring test. Filter "CD_EF" keeps "AB_CD_EF", and filter "X" also
                // keeps "A_XY". A code with no underscore is its own type, so it must match whole.
                filteredResults.RemoveAll(x => !x.AssessmentCode.Contains("_"+AssessmentTypeFilter) && x.AssessmentCode != AssessmentTypeFilter);
            }
            
            FilteredResults = updateQualificationCollection(filteredResults);
        }

        /// <summary>
        /// Returns a list of nodes, containing an Expandable Results Collection for each Qualification,
        ///     with Qualification results as separate Module results collections.
        /// </summary>
        private ObservableCollection<QualificationResultCollection> updateQualificationCollection(IEnumerable<Result> results)
        {
            var qualificationResults = new ObservableCollection<QualificationResultCollection>();
            foreach (var result in results)
            {
                // A linear search is made for each result, so groups come out in the order their
                // qualification, and within it their module, first appears. For example, A/M1,
                // B/M2, A/M3 gives A with M1 and M3, then B with M2.
                var qualificationResult = qualificationResults.Where(x => x.QualificationName == result.Qualification).FirstOrDefault();
                if (qualificationResult == null)
                {
                    //this is a qualification that hasn't been seen before
                    qualificationResult = new QualificationResultCollection
                    {
                        QualificationName = result.Qualification,
                        Modules = new ObservableCollection<ModuleResults>()
                    };
                    qualificationResults.Add(qualificationResult);
                }

                var moduleResults = qualificationResult.Modules.Where(x => x.ModuleName == result.ModuleCode).FirstOrDefault();
                if (moduleResults == null)
                {
                    //this is a module not seen before
                    moduleResults = new ModuleResults
                    {
                        ModuleName = result.ModuleCode,
                        Results = new ObservableCollection<Result>()
                    };
                    qualificationResult.Modules.Add(moduleResults);
                }

                // Results keep their input order within each module.
                moduleResults.Results.Add(result);
            }

            return qualificationResults;
        }
        
        /// <summary>
        /// Rebuilds the four option lists from AllResults with ClearFilter first, then refilters.
        /// Stored filters are not reset, so a filter chosen earlier stays in force against new
        /// results.
        /// </summary>
        public void UpdateFilters()
        {
            Qualifications.Clear();
            Qualifications.Add(ClearFilter);
            Modules.Clear();
            Modules.Add(ClearFilter);
            Years.Clear();
            Years.Add(ClearFilter);
            AssessmentTypes.Clear();
            AssessmentTypes.Add(ClearFilter);
            if (AllResults != null)
            {
                AllResults.Select(r => r.Qualification).Distinct().ForEach(q => Qualifications.Add(q));
                AllResults.Select(r => r.ModuleCode).Distinct().ForEach(q => Modules.Add(q));
                AllResults.Select(r => r.Year).Distinct().ForEach(q => Years.Add(q.ToString()));
                // An assessment type is the text after the first underscore, or the whole code
                // when there is none: AB_CD_EF gives CD_EF and EXAM gives EXAM.
                AllResults.Select(r => r.AssessmentCode.IndexOf('_') >= 0 ? r.AssessmentCode.Substring(r.AssessmentCode.IndexOf('_') + 1) : r.AssessmentCode).Distinct().ForEach(q => AssessmentTypes.Add(q));
            }

            UpdateFilteredResults();
        }

        /// <summary>
        /// Each read builds a new Command. Executing it forces a refresh, while calling GetResults
        /// directly defaults to not forcing one.
        /// </summary>
        public ICommand GetResultsCommand => new Command(async () => await GetResults(true));

        public async Task GetResults(bool forceRefresh = false)
        {
            using (new Busy(this))
            {
                var results = await AzureService.Instance.ResultManager.GetItemsAsync(forceRefresh);
                // Assigning through AllResults regroups and refilters the fetched items inside the
                // Busy scope.
                AllResults = results.ToList();
            }
        }
    }

    /// <summary>
    /// One qualification node of the grouped views, holding its modules, each with that module's
    /// results.
    /// </summary>
    public class QualificationResultCollection
    {
        public string QualificationName { get; set; }
        public ObservableCollection<ModuleResults> Modules { get; set; }
    }
    public class ModuleResults
    {
        public string ModuleName { get; set; }
        public ObservableCollection<Result> Results { get; set; }
    }
}
