/*
 * Page base type that binds StudentProfileViewModel through BaseContentPage; it adds no members of
 * its own.
 */
using Xamarin.Forms;
using Microsoft.WindowsAzure.MobileServices;
using ModernHttpClient;
using System.Net.Http;

using Xamarin.Forms.Xaml;

namespace FENTARO.StudentApp
{
    public class AuthenticationChoicePageXaml : BaseContentPage<StudentProfileViewModel>
    {
		public AuthenticationChoicePageXaml()
        {

        }
    }
}
