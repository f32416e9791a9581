/*
 * Loads competitions through the shared API service into a bindable list, newest start date first,
 * and raises OnCompetitionRefreshComplete when done. Populate performs a normal load, and
 * GetCompetitionsCommand reloads with forceRefresh set.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Linq;

namespace FENTARO.StudentApp
{
    public class CompetitionListViewModel : BaseViewModel
    {
        public ObservableCollection<Models.Competition> Competitions { get; set; }
       
        public event EventHandler OnNavigateToCompRequest;

        public CompetitionListViewModel()
        {
            Competitions = new ObservableCollection<Models.Competition>();            
        }

        public async Task Populate()
        {
            await GetCompetitions();
        }                

        public ICommand GetCompetitionsCommand
        {
            // A new command is created on each read, and it always passes forceRefresh as true.
            get { return new Xamarin.Forms.Command(async () => await GetCompetitions(true)); }
        }

        /// <summary>
        /// The list is cleared and refilled in place, so bindings to Competitions keep the same
        /// collection. If the fetch throws, the clear, the toast and the completion event are all
        /// skipped.
        /// </summary>
        public async Task GetCompetitions(bool forceRefresh = false)
        {
            using (new Busy(this))
            {
                IsBusy = true;

                var comps = await APIService.Instance.CompetitionManager.GetAllCompetitions(forceRefresh);
                Competitions.Clear();
                foreach (var item in comps.OrderByDescending(x => x.StartDate))
                {
                    Competitions.Add(item);
                }

                // The empty-list message is only a toast; the event below is raised either way.
                if (Competitions.Count == 0)
                    "There are no competitions to show you, please pull down on a list to refresh.".ToToast();

                IsBusy = false;
                OnCompetitionRefreshComplete?.Invoke(this, new EventArgs());
            }
        }
        public event EventHandler OnCompetitionRefreshComplete;
    }
}
