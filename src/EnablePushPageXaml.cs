/*
 * Page base type that binds EnablePushPage to StudentProfileViewModel through BaseContentPage.
 */
using ModernHttpClient;
using System.Net.Http;
using Xamarin.Forms;

namespace FENTARO.StudentApp
{
	public class EnablePushPageXaml : BaseContentPage<StudentProfileViewModel>
    {
        public EnablePushPageXaml()
        {

        }
    }
}
