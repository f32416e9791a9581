
/*
 * Page with no members of its own, typed to CompetitionViewModel through BaseContentPage.
 */
namespace FENTARO.StudentApp
{
    public class CompetitionDetailPageXaml : BaseContentPage<CompetitionViewModel>
    {
        public CompetitionDetailPageXaml()
        {
        }
    }
}
