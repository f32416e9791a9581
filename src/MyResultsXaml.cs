/*
 * A results page on the tabbed base over ResultViewModel, adding nothing.
 */
using Microsoft.WindowsAzure.MobileServices;
using Xamarin.Forms;

namespace FENTARO.StudentApp {
	public class MyResultsXaml : BaseTabbedContentPage<ResultViewModel> {

		public MyResultsXaml()
		{
		}
	}
}
