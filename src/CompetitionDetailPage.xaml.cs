/*
 * Shows one competition and decides from its Entered flag and the current time whether to show the
 * enter button or a status message. Both constructors call Initialize. The overload that takes a
 * competition sets ViewModel.Competition first so the checks can see it. The enter handler pushes
 * a CompetitionEntryPage for the same competition.
 */
using System;
using Xamarin.Forms;
using FENTARO.StudentApp.Models;

namespace FENTARO.StudentApp
{
    public partial class CompetitionDetailPage : CompetitionDetailPageXaml
    {
        #region Constructors

        public CompetitionDetailPage()
        {
            Initialize();
        }

		public CompetitionDetailPage(Competition comp)
		{
            ViewModel.Competition = comp;
			Initialize ();
		}

        #endregion

        #region Override Methods


        protected override async void Initialize()
        {
            InitializeComponent();

            if (ViewModel.Competition != null)
            {
                // Both date bounds are strict, so the button shows only while now lies strictly
                // between StartDate and EndDate. A competition ending at noon hides it from noon
                // onward.
                if (!ViewModel.Competition.Entered && ViewModel.Competition.StartDate < DateTime.Now && ViewModel.Competition.EndDate > DateTime.Now)
                {
                    btnEnterComp.IsVisible = true;
                }
                else
                {
                    if (ViewModel.Competition.Entered)
                    {
                        lblentryStatus.Text = "You have already entered this competition";
                    }
                    else
                    {
                        lblentryStatus.Text = "Entries for this competition are currently closed";
                    }
                }

            }
        }

        #endregion

        #region Event Handlers

        private void Competition_EnterCompRequest(object sender, EventArgs e)
        {
            Navigation.PushAsync(new CompetitionEntryPage(ViewModel.Competition));
        }

        #endregion

    }
}
