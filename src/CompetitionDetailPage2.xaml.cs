/*
 * Shows one competition with top and bottom banners, an optional winner panel, and either an enter
 * button or a status message. Both constructors run Initialize, which builds the XAML controls and
 * then reads ViewModel.Competition, so the competition must be set before the call. Banners load
 * from a remote image address when the competition flags them and fall back to a bundled image
 * otherwise. LongForm competitions never offer the button. Tapping the button pushes a
 * CompetitionEntryPage for the same competition.
 */
using System;
using Xamarin.Forms;
using FENTARO.StudentApp.Models;

namespace FENTARO.StudentApp
{
    public partial class CompetitionDetailPage2 : CompetitionDetailPage2Xaml
    {
        #region Constructors

        public CompetitionDetailPage2()
        {
            Initialize();
        }

		public CompetitionDetailPage2(Competition comp)
		{
            try
            {
                ViewModel.Competition = comp;
                Initialize();
            }
            catch (Exception)
            {
                
                throw;
            }
            
        }

        #endregion

        #region Override Methods


        protected override async void Initialize()
        {
            InitializeComponent();

            if (ViewModel.Competition != null)
            {

                // The banner address joins Keys.ImgDomain, the competition Id and a fixed suffix,
                // so Id 42 gives ImgDomain followed by 42_topB.png. The TimeSpan of 5 days lets
                // the cached image be reused for five days.
                if (ViewModel.Competition.hasBanner_Top)
                {
                    imgTopBanner.Source = new UriImageSource
                    {
                        Uri = new Uri(string.Format("{0}{1}_topB.png", Keys.ImgDomain, ViewModel.Competition.Id)),
                        CachingEnabled = true,
                        CacheValidity = new TimeSpan(5, 0, 0, 0)
                    };

                }else
                {
                    // With no flagged banner, the bundled image is used and no network address is
                    // built.
                    imgTopBanner.Source = "crowd.png";
                }

                if (ViewModel.Competition.hasBanner_Bottom)
                {
                    imgBottomBanner.Source = new UriImageSource
                    {
                        Uri = new Uri(string.Format("{0}{1}_botB.png", Keys.ImgDomain, ViewModel.Competition.Id)),
                        CachingEnabled = true,
                        CacheValidity = new TimeSpan(5, 0, 0, 0)
                    };
                }
                else
                {
                    imgBottomBanner.Source = "crowd.png";
                }

                imgIcon.Source = "comps.png";

                // The winner panel is only ever made visible here; a null or empty name leaves it
                // as the XAML declares it.
                if (!string.IsNullOrEmpty(ViewModel.Competition.PublishedWinnerName))
                {
                    viewWinner.IsVisible = true;
                }

                // The button needs three things: not yet entered, not LongForm, and inside the
                // open window. Otherwise the LongForm message takes priority over the entered and
                // closed messages, so an entered LongForm competition still shows the description
                // hint.
                if (!ViewModel.Competition.Entered && ViewModel.Competition.CompetitionType != CompetitionType.LongForm
                    && (ViewModel.Competition.StartDate < DateTime.Now && ViewModel.Competition.EndDate > DateTime.Now))
                {
                    btnEnterComp.IsVisible = true;
                }
                else
                {
                    if(ViewModel.Competition.CompetitionType == CompetitionType.LongForm)
                    {
                        lblentryStatus.Text = "Please read the description on how to enter this competition";
                    }
                    else if (ViewModel.Competition.Entered)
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
