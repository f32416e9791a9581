/*
 * Binds a new CompetitionListViewModel through BaseContentPage and adds nothing of its own.
 */
using Xamarin.Forms;

using FENTARO.StudentApp.Models;

namespace FENTARO.StudentApp
{
	public class CompetitionHomePageXaml : BaseContentPage<CompetitionListViewModel>
	{
		#region constructor

		public CompetitionHomePageXaml ()
		{
		}

		#endregion

	}
}
