/*
 * Signs the user in and out and keeps the outcome in Settings. Authenticate runs a SignInManager
 * whose events feed AuthenticationStatus and, on success, set the social or student flag. LogOut
 * signs out of the mobile service client, clears local tables and the current student, then resets
 * every credential and flag that sign-in sets.
 */
using System;
using System.Threading.Tasks;

using Microsoft.WindowsAzure.MobileServices;
using Microsoft.WindowsAzure.MobileServices.SQLiteStore;
using Microsoft.WindowsAzure.MobileServices.Sync;

namespace FENTARO.StudentApp
{
    public class AuthenticationViewModel : BaseViewModel
    {
        /// <summary>
        /// Resolved once, when the view model is built, and used only by LogOut to clear cookies.
        /// </summary>
        private IAuthenticator _authenticator = Xamarin.Forms.DependencyService.Get<IAuthenticator>();
        private string _authenticationStatus;
        public string AuthenticationStatus
        {
            get => _authenticationStatus; set => this.SetPropertyChanged(ref _authenticationStatus, value); 
        }

        internal IUserProfile AuthUserProfile { get; set; } = null;

        /// <summary>
        /// Passing clearCookies also resets RegistrationComplete, so a plain logout keeps
        /// registration while a full one forgets it along with the authenticator's cookies.
        /// </summary>
        public async Task LogOut(bool clearCookies)
        {
            await AzureService.Instance.Client.LogoutAsync();
            AzureService.Instance.LogoutAllTables();
            App.Instance.CurrentStudent = null;

            this.AuthUserProfile = null;
            Settings.AccessToken = null;
            Settings.RefreshToken = null;
            Settings.ProviderUserId = null;
            Settings.AzureUserId = null;
            Settings.AzureAuthToken = null;
            Settings.AuthAsCustom = false;
            Settings.AuthAsSocial = false;
            Settings.AuthAsStudent = false;
            if (clearCookies)
            {
                Settings.RegistrationComplete = false;
                this._authenticator.ClearCookies();
            }
        }
        public async Task Authenticate()
        {
            using (new Busy(this))
            {
                // A new manager is made for each call, and the handlers are attached before
                // Authenticate is awaited so that status and outcome events raised during sign-in
                // reach this view model.
                SignInManager sim = new SignInManager();
                sim.OnComplete += Sim_OnComplete;
                sim.OnFail += Sim_OnFail;
                sim.OnStatusChange += Sim_OnStatusChange;
                await sim.Authenticate();
            }
        }

        private void Sim_OnStatusChange(object sender, EventArgs e)
        {
            this.AuthenticationStatus = (e as SigninEventArgs).PublicMessage;
        }

        private void Sim_OnFail(object sender, EventArgs e)
        {
            this.AuthenticationStatus = (e as SigninEventArgs).PublicMessage;
        }

        /// <summary>
        /// Only one flag is set here, and LogOut is what resets both to false.
        /// </summary>
        private void Sim_OnComplete(object sender, EventArgs e)
        {
            // A MyFacebook preference marks the sign-in as social. Every other preference marks it as
            // student.
            switch (Settings.AuthPreference)
            {
                case (int)AuthPreference.MyFacebook:
                    Settings.AuthAsSocial = true;
                    break;
                default:
                    Settings.AuthAsStudent = true;
                    break;
            }
        }
    }
}
