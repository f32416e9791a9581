/*
 * Signs in through the platform authenticator and reports through three events: OnStatusChange
 * before the prompt, OnComplete once the student is loaded, and OnFail with a public message and a
 * technical one. On success the id and token go to Settings and the shared client, the local store
 * opens for that user, and the student lookup fills App.Instance.CurrentStudent.
 */
using System;
using System.Threading.Tasks;
using Plugin.Connectivity;
using Xamarin.Forms;

namespace FENTARO.StudentApp
{
    /// <summary>
    /// College and social sign-in through the platform's IAuthenticator, the counterpart of
    /// CustomSignInManager.
    /// </summary>
    public class SignInManager
    {
        public event EventHandler OnStatusChange;
        public event EventHandler OnFail;
        public event EventHandler OnComplete;

        public async Task Authenticate()
        {
            // Without a connection the prompt is never shown and only OnFail fires.
            if (!CrossConnectivity.Current.IsConnected)
            {
                OnFail?.Invoke(this, new SigninEventArgs { PublicMessage = "No Internet Connection", ExceptionMessage = "Connectivity Check Failed" });
                return;
            }

            try
            {
                OnStatusChange?.Invoke(this, new SigninEventArgs { PublicMessage = "Logging In..." });
                // If no IAuthenticator is registered, Get gives null and this call throws; the
                // general catch turns that into the unexpected-error message.
                var user = await DependencyService.Get<IAuthenticator>().Authenticate();

                // The id and token are stored before the student lookup, so a lookup that throws
                // still leaves the sign-in saved when OnFail fires.
                Settings.AzureUserId = user.UserId;
                Settings.AzureAuthToken = user.MobileServiceAuthenticationToken;
                AzureService.Instance.Client.CurrentUser = user;
                AzureService.Instance.InitStore(user.UserId);

                var findStudent = AzureService.Instance.StudentManager.GetStudentsByAuthenticationId(user.UserId);
                findStudent.Start();
                App.Instance.CurrentStudent = await findStudent;

                OnComplete?.Invoke(this, new EventArgs());
            }
            catch (InvalidOperationException exc)
            {
                // InvalidOperationException is reported as a failed or cancelled login. Any other
                // exception gets the generic message.
                OnFail?.Invoke(this, new SigninEventArgs { PublicMessage = "Login failed or cancelled, please try again.", ExceptionMessage = exc.Message });
            }
            catch (Exception exc)
            {
                OnFail?.Invoke(this, new SigninEventArgs { PublicMessage = "An unexpected error occured, please try again.", ExceptionMessage = exc.Message });
            }
        }
    }
}
