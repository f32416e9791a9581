/*
 * Carries one competition entry as the competition id plus a list of responses, each naming a
 * question and either a chosen option id or a free-text answer.
 */
using System.Collections.Generic;
namespace FENTARO.StudentApp.Models
{
    public class CompetitionEntryRequest
    {
        public string CompetitionId { get; set; }
        public List<CompetitionEntryRequestResponses> Responses { get; set; }

        public CompetitionEntryRequest()
        {
        }
    }

    public class CompetitionEntryRequestResponses
    {
        public string CompetitionQuestionId { get; set; }

        public string CompetitionQuestionResponseOptionId { get; set; }
        public string TextResponse;

    }
}
