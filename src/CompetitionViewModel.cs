/*
 * Wraps a single competition for binding and raises a change notification whenever it is assigned.
 */
using System;
using FENTARO.StudentApp.Models;
using System.Runtime.CompilerServices;

namespace FENTARO.StudentApp
{
    public class CompetitionViewModel : BaseViewModel
    {
        Competition competition;
        public Competition Competition {
            get { return competition; }
            set {
                competition = value;
                SetPropertyChanged();
            }
        }
                              

        public CompetitionViewModel() : base()
        {
        }

        /// <summary>
        /// Assigns through the property, so the notification is also raised during construction.
        /// </summary>
        public CompetitionViewModel(Competition comp)
        {
            Competition = comp;
        }
        private void Item_EnterCompRequest(object sender, EventArgs e)
        {
            
        }

        #region INotifyPropertyChanged
        /// <summary>
        /// Adds Competition to the notifications the base class raises for the caller.
        /// </summary>
        public override void NotifyPropertiesChanged([CallerMemberName] string caller = "")
        {
            SetPropertyChanged(nameof(Competition));

            base.NotifyPropertiesChanged(caller);
        }
        #endregion

    }
}
