/*
 * Page with no members of its own, typed to CompetitionEntryViewModel through BaseContentPage.
 */
using Xamarin.Forms;

namespace FENTARO.StudentApp
{
    public class CompetitionEntryPageXaml : BaseContentPage<CompetitionEntryViewModel>
    {
        public CompetitionEntryPageXaml()
        {
        }
    }
}
