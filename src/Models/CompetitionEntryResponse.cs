/*
 * Stores one answer to a competition question, linked to its entry, question and chosen option by
 * integer ids.
 */
namespace FENTARO.StudentApp.Models
{
    public class CompetitionEntryResponse : LocalDBBaseModel
    {
        public int CompetitionEntryId { get; set; }
        public int CompetitionQuestionId { get; set; }

        string textResponse;
        public string TextResponse
        { 
            get { return textResponse; }
            set 
            { 
                textResponse = value;
                // TextResponse is the only property here that stores its value and then passes its
                // own name to the base class's SetPropertyChanged.
                SetPropertyChanged("TextResponse");
            }
        }

        public int CompetitionQuestionResponseOptionId { get; set; }
    }
}
