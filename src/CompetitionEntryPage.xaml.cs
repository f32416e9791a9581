/*
 * Lets the user answer a competition's questions and submit an entry. Initialize chooses the enter
 * button or a status message by the same rules as the detail page. It then adds a label and an
 * input control for each item in ViewModel.CompetitionResponses, binding each control to that
 * response's TextResponse so answers land in the view model. The submit handler validates the
 * responses, ensures the user is authenticated, sends them through APIService, and on success
 * moves to a confirmation page.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using FENTARO.StudentApp.Models;
using FENTARO.StudentApp.Pages;

namespace FENTARO.StudentApp
{
    public partial class CompetitionEntryPage : CompetitionEntryPageXaml
    {
        #region Constructors

        public CompetitionEntryPage()
        {
            Initialize();
        }

		public CompetitionEntryPage(Competition comp)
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
                if (!ViewModel.Competition.Entered && ViewModel.Competition.CompetitionType != CompetitionType.LongForm
                    && (ViewModel.Competition.StartDate < DateTime.Now && ViewModel.Competition.EndDate > DateTime.Now))
                {
                    btnEnterComp.IsVisible = true;
                }
                else
                {
                    if (ViewModel.Competition.CompetitionType == CompetitionType.LongForm)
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

                // Each response finds its question by matching its CompetitionQuestionId against
                // the question's LocalId. Controls appear in response order, each label directly
                // above its input.
                foreach (var item in ViewModel.CompetitionResponses)
                {
                    var question = ViewModel.Competition.CompetitionQuestions.Where(x => x.LocalId == item.CompetitionQuestionId).FirstOrDefault();

                    stackQuestionArea.Children.Add(new Label
                    {
                        Text = question.Question,
                        TextColor = Color.FromHex("#951A2E")
                     });

                    switch (question.ResponseType)
                    {
                        case CompetitionQuestionResponseType.Text:
                            var entry = new Entry
                            {                                
                                TextColor = Color.FromHex("#B20837"),
                                PlaceholderColor  = Color.FromHex("#99999A")
                            };
                            // The response itself is the binding context, so the default two-way
                            // Entry.Text binding writes typed text straight into TextResponse.
                            entry.BindingContext = item;
                            entry.SetBinding(Entry.TextProperty, "TextResponse");
                            stackQuestionArea.Children.Add(entry);
                            break;
                        // True/false and multiple-choice questions share the picker path, and both
                        // take their choices from the question's options. Any other response type
                        // gets only its label.
                        case CompetitionQuestionResponseType.TrueFalse:
                        case CompetitionQuestionResponseType.MultipleChoice:
                            var picker = new Picker
                            {
                                Title = question.Question,
                                VerticalOptions = LayoutOptions.CenterAndExpand,

                                TextColor = Color.FromHex("#B20837")
                            };
                            picker.BindingContext = item;
                            // Options are listed by their Order value, not by their position in
                            // the collection.
                            var orderedOptions = question.CompetitionQuestionResponseOptions.OrderBy(x => x.Order);
                            foreach (var option in orderedOptions)
                            {
                                picker.Items.Add(option.OptionText);
                            }
                            // Binding SelectedItem stores the chosen option's text in
                            // TextResponse, so choice answers are stored the same way as typed
                            // ones.
                            picker.SetBinding(Picker.SelectedItemProperty, "TextResponse");

                            stackQuestionArea.Children.Add(picker);

                            break;
                    }


                }

                
            }
        }

        #endregion

        #region Event Handlers

        private async void Competition_EnterCompRequest(object sender, EventArgs e)
        {
            // The button is disabled first so a second tap cannot start another submission while
            // the awaits below run. Each failure path restores it to ENTER.
            btnEnterComp.IsEnabled = false;
            btnEnterComp.Text = "SUBMITTING ENTRY.. PLEASE WAIT";

            if (ViewModel.ValidateEntry())
            {
                // Authentication runs only after local validation passes, so an incomplete form is
                // rejected before EnsureUserAuthenticated is called.
                var isAuth = await EnsureUserAuthenticated();
                if (!isAuth)
                {
                    Extensions.ToToast("Log in failed, please try again or contact your support centre.", ToastNotificationType.Info, null);
                    btnEnterComp.IsEnabled = true;
                    btnEnterComp.Text = "ENTER";
                }
                else
                {
                    // ToList hands the manager its own list of the responses, and the boolean
                    // result decides between moving on and re-enabling the button.
                    var success = await APIService.Instance.CompetitionManager.EnterCompetition(ViewModel.Competition, ViewModel.CompetitionResponses.ToList());
                    if (success)
                    {
                        await Navigation.PushAsync(new CompetitionEntryConfirmationPage());

                        while (Navigation.NavigationStack.Count > 0)
                        {
                            Navigation.RemovePage(Navigation.NavigationStack[0]);
                        }

                    }
                    else
                    {
                        // A false result shows no toast here; only the button is restored so the
                        // user can retry.
                        btnEnterComp.IsEnabled = true;
                        btnEnterComp.Text = "ENTER";
                    }
                    
                  
                }
            }
            else
            {
                Extensions.ToToast("Please ensure you have filled in all answers before submitting your entry.", ToastNotificationType.Info, null);
                btnEnterComp.IsEnabled = true;
                btnEnterComp.Text = "ENTER";
            }
        }

        #endregion

    }
}
