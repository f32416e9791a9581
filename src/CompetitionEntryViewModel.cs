/*
 * Holds one competition and a parallel list of blank responses, one per question, which the entry
 * form fills in. ValidateEntry then checks the responses against the response types of their
 * questions. Assigning Competition discards any earlier responses.
 */
using System;
using FENTARO.StudentApp.Models;
using System.Linq;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;

namespace FENTARO.StudentApp
{
    public class CompetitionEntryViewModel : BaseViewModel
    {
        Competition competition;
        public Competition Competition {
            get { return competition; }
            // Expects a non-null competition with a non-null question list, because both are read
            // before the notification. Responses follow the question Order and link back through
            // the question's LocalId, which is how ValidateEntry finds each response's question.
            set {
                competition = value;
                CompetitionResponses = new ObservableCollection<CompetitionEntryResponse>();
                foreach (var question in competition.CompetitionQuestions.OrderBy(x => x.Order))
                {
                    CompetitionResponses.Add(new CompetitionEntryResponse
                    {
                        CompetitionQuestionId = question.LocalId
                    });
                }
                SetPropertyChanged();
            }
        }
        ObservableCollection<CompetitionEntryResponse> competitionResponses;
        public ObservableCollection<CompetitionEntryResponse> CompetitionResponses {
            get { return competitionResponses; }
            set {
                competitionResponses = value;
                SetPropertyChanged();
            }
        }

        public CompetitionEntryViewModel() : base()
        {
        }

        /// <summary>
        /// Checks every response rather than stopping at the first failure, so option ids are still
        /// filled in on later valid answers. A response whose question is not found, or whose type
        /// is not handled below, does not affect the result, and an empty list is valid.
        /// </summary>
        public bool ValidateEntry()
        {
            bool isValid = true;
            foreach(var item in CompetitionResponses)
            {
                CompetitionQuestion cq = competition.CompetitionQuestions.Where(x => x.LocalId == item.CompetitionQuestionId).FirstOrDefault();
                if(cq != null)
                {
                    switch(cq.ResponseType)
                    {
                        case CompetitionQuestionResponseType.Text:
                            isValid = isValid && !string.IsNullOrEmpty(item.TextResponse);
                            break;
                        case CompetitionQuestionResponseType.TrueFalse:
                        case CompetitionQuestionResponseType.MultipleChoice:
                            isValid = isValid && !string.IsNullOrEmpty(item.TextResponse);
                            // The answer must equal an option's OptionText exactly, including
                            // case: with options "True" and "False", an answer of "true" fails. On
                            // a match, the option's LocalId is written onto the response, so
                            // validation also changes the responses.
                            int? optionId = cq.CompetitionQuestionResponseOptions.Where(x => x.OptionText == item.TextResponse).FirstOrDefault()?.LocalId;
                            if (optionId.HasValue)
                                item.CompetitionQuestionResponseOptionId = optionId.Value;
                            else
                                isValid = false;
                            break;
                        default:
                            break;
                    }                    
                }
            }

            return isValid;
        }

        private void Item_EnterCompRequest(object sender, EventArgs e)
        {
            
        }

        #region INotifyPropertyChanged
        /// <summary>
        /// Raises Competition before the base class notification for the caller.
        /// </summary>
        public override void NotifyPropertiesChanged([CallerMemberName] string caller = "")
        {
            SetPropertyChanged(nameof(Competition));

            base.NotifyPropertiesChanged(caller);
        }
        #endregion

    }
}
