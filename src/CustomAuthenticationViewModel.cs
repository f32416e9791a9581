/*
 * Runs sign-in through a new CustomSignInManager on each call, either with a username and password
 * or by checking an existing login, and copies the manager's event messages into two properties.
 * Status messages go to AuthenticationStatus, which raises change notification, and failure
 * messages go to Error, which does not. Both methods clear Error first and return the manager's
 * result.
 */
using System;
using System.Threading.Tasks;

namespace FENTARO.StudentApp
{
    public class CustomAuthenticationViewModel : BaseViewModel
    {
        private string _authenticationStatus;
        public string AuthenticationStatus
        {
            get { return _authenticationStatus; }
            set { SetPropertyChanged(ref _authenticationStatus, value); }
        }
        public string Error { get; set; }


        /// <summary>
        /// The manager is built with the credentials and its handlers are attached before awaiting,
        /// so status and failure messages raised during the call are captured.
        /// </summary>
        public async Task<bool> Authenticate(string username, string password)
        {
            Error = "";

            using (new Busy(this))
            {
                var sim = new CustomSignInManager
                {
                    LoginDetails = new LoginModel
                    {
                        Username = username,
                        Password = password
                    }
                };
                sim.OnComplete += Sim_OnComplete;
                sim.OnFail += Sim_OnFail;
                sim.OnStatusChange += Sim_OnStatusChange;

                var success = await sim.Authenticate();

                return success;
            }
        }

        /// <summary>
        /// Follows the same flow without credentials and asks the manager whether a user is already
        /// logged in.
        /// </summary>
        public async Task<bool> VerifyAuthToken()
        {
            Error = "";

            using (new Busy(this))
            {
                var sim = new CustomSignInManager();
                sim.OnComplete += Sim_OnComplete;
                sim.OnFail += Sim_OnFail;
                sim.OnStatusChange += Sim_OnStatusChange;

                var success = await sim.UserLoggedIn();

                return success;
            }
        }      


        /// <summary>
        /// Assumes e is a SigninEventArgs; any other argument type makes the cast null, and reading
        /// PublicMessage then throws.
        /// </summary>
        private void Sim_OnStatusChange(object sender, EventArgs e)
        {
            AuthenticationStatus = (e as SigninEventArgs).PublicMessage;
        }

        /// <summary>
        /// Keeps only the latest failure message, overwriting any earlier one.
        /// </summary>
        private void Sim_OnFail(object sender, EventArgs e)
        {
            Error = (e as SigninEventArgs).PublicMessage;
        }

        private void Sim_OnComplete(object sender, EventArgs e)
        {
            
        }
    }
}
