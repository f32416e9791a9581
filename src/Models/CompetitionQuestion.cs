/*
 * Describes one competition question, linked by CompetitionId and placed by Order. Its response
 * type picks text, true/false or option answers. Its options list is [SQLite.Ignore], so it is not
 * stored as a column and must be loaded separately.
 */
using System.Collections.ObjectModel;

namespace FENTARO.StudentApp.Models
{
    public class CompetitionQuestion : LocalDBBaseModel
    {
        public int CompetitionId { get; set; }
        public string Question { get; set; }

        public int Order { get; set; }

        public CompetitionQuestionResponseType ResponseType { get; set; }

        [SQLite.Ignore]
        public virtual ObservableCollection<CompetitionQuestionResponseOption> CompetitionQuestionResponseOptions { get; set; }
    }

    public enum CompetitionQuestionResponseType
    {
		Text = 1,
		TrueFalse = 2,
		MultipleChoice = 3
    }
}
