/*
 * Declares an internal class ViewModelHelpers that has no members.
 */
using Xamarin.Forms;

namespace FENTARO.StudentApp
{
	internal class ViewModelHelpers
	{
		
	}
}
