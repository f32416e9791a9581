/*
 * A settings page on the content base over StudentProfileViewModel, adding nothing.
 */
using Xamarin.Forms;


namespace FENTARO.StudentApp
{
	public class SettingsPageXaml : BaseContentPage<StudentProfileViewModel>
	{
		public SettingsPageXaml() { }
	}
}
