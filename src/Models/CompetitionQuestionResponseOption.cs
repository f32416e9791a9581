/*
 * Stores one answer option for a question, linked by CompetitionQuestionId and placed by Order.
 */
namespace FENTARO.StudentApp.Models
{
    public class CompetitionQuestionResponseOption : LocalDBBaseModel
    {
        public int CompetitionQuestionId { get; set; }

        public int Order { get; set; }

        public string OptionText { get; set; }
    }
}
