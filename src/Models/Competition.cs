/*
 * Holds one competition's details and, through a command, lets a bound view ask to enter it. The
 * questions list is marked [Ignore], so SQLite does not store it as a column and it has to be
 * filled separately. Binding OnEnterCompRequest gives a command that raises EnterCompRequest with
 * this competition as sender, so the entry work is left to whoever subscribed.
 */
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Newtonsoft.Json;
using System.Windows.Input;
using System.ComponentModel;
using SQLite;

namespace FENTARO.StudentApp.Models
{
    public class Competition : LocalDBBaseModel
    {
        public string CompetitionName { get; set; }
        public string Description { get; set; }

        public DateTime? StartDate { get; set; }

        public DateTime? EndDate { get; set; }

        public string PrizeDetails { get; set; }
        public string TermsandConditions { get; set; }
        public string Rules { get; set; }

        public bool DisplayForIneligible { get; set; }

        public bool Sponsored { get; set; }

        public CompetitionType CompetitionType { get; set; }
        public CompetitionEntryCriteria EntryCriteria { get; set; }

        public bool Entered { get; set; }

        public string PublishedWinnerName { get; set; }

        public bool hasIcon { get; set; }
        public bool hasBanner_Top { get; set; }
        public bool hasBanner_Bottom { get; set; }

        [Ignore]
		public virtual ObservableCollection<CompetitionQuestion> CompetitionQuestions { get; set; }

        [Ignore]
        public ICommand OnEnterCompRequest
        {
            // Each read builds a new Command, and the event is read when the command runs, so
            // handlers added after binding still fire; with no subscriber the ?. makes the tap do
            // nothing.
            get
            {
                return new Command(() => 
                {
                    EnterCompRequest?.Invoke(this, new EventArgs());
                });
            }
        }

        public event EventHandler EnterCompRequest;

    }
}
