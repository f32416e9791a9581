/*
 * Lists competition kinds and entry-eligibility groups; both start at 1, so a default zero matches
 * no named member.
 */
namespace FENTARO.StudentApp.Models
{
    public enum CompetitionType
    {
		QandA = 1,
		Survey = 2,
		Code = 3,
		LongForm = 4
    }

	public enum CompetitionEntryCriteria
    {
		Anyone = 1,
		AllStudents = 2,
		SelectedBranches = 3,
		NonStudents = 4,
		Staff = 5
    }
}
