/*
 * Declares platform login returning the signed-in mobile service user, plus clearing stored
 * cookies.
 */
using System.Threading.Tasks;

using Microsoft.WindowsAzure.MobileServices;

namespace FENTARO.StudentApp
{
    public interface IAuthenticator
    {
        Task<MobileServiceUser> Authenticate();

        void ClearCookies();
    }
}
