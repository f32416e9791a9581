using FENTARO.StudentApp.Common;
using Xamarin.Forms;

using FENTARO.StudentApp.Models;
using FENTARO.StudentApp.QuestionFunctions;

namespace FENTARO.StudentApp
{
	/// <summary>
	/// XAML roots cannot be generic, so CompetitionHomePage derives from this closed type over
	/// CompetitionListViewModel.
	/// </summary>
	public class CompetitionHomePageXaml : BaseContentPage<CompetitionListViewModel>
	{
		#region constructor

		public CompetitionHomePageXaml ()
		{
		}

		#endregion

	}
}
