
/*
 * Page with no members of its own, typed to CompetitionViewModel through BaseContentPage.
 */
namespace FENTARO.StudentApp
{
    public class CompetitionDetailPage2Xaml : BaseContentPage<CompetitionViewModel>
    {
        public CompetitionDetailPage2Xaml()
        {
        }
    }
}
