/*
 * Signs a user in against an App Service custom login endpoint and keeps the resulting token in
 * app settings. Authenticate restores any stored token, checks connectivity, posts LoginDetails as
 * JSON and, on success, stores the token and raises OnComplete; its failure paths report through
 * OnFail with a SigninEventArgs. UserLoggedIn separately checks the stored token against the
 * server, and LogOut clears in-memory state and the stored auth settings. LoginModel and
 * LoginResult are the request and response JSON shapes.
 */
using Plugin.Connectivity;
using Plugin.Settings;
using System;
using System.Net;
using System.Net.Http.Headers;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Text;
using Student = FENTARO.StudentApp.Student;
using Microsoft.WindowsAzure.MobileServices;
using System.Linq;
using Xamarin.Forms;

namespace FENTARO.StudentApp
{
	public class CustomSignInManager
	{
		string AzureUserId
		{
			get;
			set;
		}
		IUserProfile Profile
		{
			get;
			set;
		}

		string AzureAuthToken
		{
			get;
			set;
		}
		AppServiceIdentity Identity
		{
			get;
			set;
		}
		/// <summary>
		/// When set, the next LogOut also resets RegistrationComplete and then clears this flag, so
		/// the reset happens once per request.
		/// </summary>
		bool ClearCookiesRequired
		{
			get;
			set;
		}

		/// <summary>
		/// Must be set before Authenticate; it is serialized as the request body, so a null value
		/// posts the JSON literal null.
		/// </summary>
		public LoginModel LoginDetails
		{
			get; set;
		}

        /// <summary>
        /// OnStatusChange and OnFail carry SigninEventArgs, whose PublicMessage is user-facing
        /// text; OnComplete carries plain EventArgs.
        /// </summary>
        public event EventHandler OnStatusChange;
		public event EventHandler OnFail;
		public event EventHandler OnComplete;

		public async Task<bool> Authenticate()
		{
			bool authloginSuccess = false;
			// Loads the stored token and user id first, so the in-memory state matches settings
			// even when the offline check below returns early.
			Prepare();

			// Check Internet
			if (!CrossConnectivity.Current.IsConnected)
			{
				OnFail?.Invoke(this, new SigninEventArgs { PublicMessage = "No Internet Connection", ExceptionMessage = "Connectivity Check Failed" });
				return authloginSuccess;
			}

			try
			{
				OnStatusChange?.Invoke(this, new SigninEventArgs { PublicMessage = "Logging In..." });
				// LoginOrReAuth catches its own exceptions and raises OnFail itself, so a false
				// result here needs no further reporting; the catch below covers errors thrown by
				// Finalise or by event handlers.
				authloginSuccess = await LoginOrReAuth();
				if (authloginSuccess)
				{
					Finalise();
					OnComplete?.Invoke(this, new EventArgs());
				}
			}
			catch (Exception exc)
			{
				OnFail?.Invoke(this, new SigninEventArgs { PublicMessage = "An unexpected error occured, please try again.", ExceptionMessage = exc.Message });
			}
			return authloginSuccess;
		}


		void Prepare()
		{
			// Restore previously stored Auth data from settings
			AzureUserId = Settings.AzureUserId;
			AzureAuthToken = Settings.AzureAuthToken;
		}


		public async Task<bool> UserLoggedIn()
		{
			Prepare();
			// No stored token means no session, so the network call is skipped.
			if (string.IsNullOrEmpty(AzureAuthToken))
				return false;
			try
			{
				using (var client = new HttpClient())
				{
					client.DefaultRequestHeaders.Add("ZUMO-API-VERSION", "2.0.0");
					client.DefaultRequestHeaders.Add("X-ZUMO-AUTH", AzureAuthToken);
					var result = await client.GetAsync(string.Format("{0}/.auth/custom/me", Keys.AzureDomain));
					// A non-success status, such as 401 for an expired token, throws here and
					// becomes false in the catch, as do network errors.
					result.EnsureSuccessStatusCode();
					return true;
				}
			}
			catch (Exception)
			{
				return false;
			}
		}

		async Task<bool> LoginOrReAuth()
		{
			try
			{
				using (var client = new HttpClient())
				{
					HttpContent loginContent =
						 new StringContent(JsonConvert.SerializeObject(LoginDetails), 
						     Encoding.UTF8, 
						     "application/json");
					var result = await client.PostAsync(new Uri(Keys.AzureDomain + ".auth/login/custom"), loginContent);
					var json = await result.Content.ReadAsStringAsync();
					if (result.IsSuccessStatusCode)
					{
						var data = JsonConvert.DeserializeObject<LoginResult>(json);
						AzureAuthToken = data.AuthenticationToken;
						AzureUserId = data.User.UserId;
						// Student is optional in the response; when it is absent, the app's
						// current student is left unchanged.
						if (data.Student != null)
						{
							App.Instance.CurrentStudent = data.Student;
						}
						return true;
					}
					else
					{
						// 401 means the credentials were rejected; any other error status gets a
						// generic message, and either way the method falls through to return
						// false.
						if (result.StatusCode == HttpStatusCode.Unauthorized)
						{
							OnFail?.Invoke(this, new SigninEventArgs { PublicMessage = "Login failed, please check your username or password and try again." });
						}
						else
						{
							OnFail?.Invoke(this, new SigninEventArgs { PublicMessage = "An unexpected error occured" });
						}
					}

				}

			}
			catch (InvalidOperationException)
			{
				// An InvalidOperationException is reported as a user cancellation.
				OnFail?.Invoke(this, new SigninEventArgs { PublicMessage = "Login Cancelled", ExceptionMessage = "User cancelled login" });
			}
			catch (Exception exc)
			{
				// Other errors are also broadcast app-wide through MessagingCenter before OnFail
				// is raised.
				MessagingCenter.Send(new object(), Messages.ExceptionOccurred, exc);
				OnFail?.Invoke(this, new SigninEventArgs { PublicMessage = "An unexpected error occured", ExceptionMessage = exc.Message });
			}
			return false;
		}


		void Finalise()
		{
			// Only the token and the custom-auth flag are written to settings; the user id stays
			// in memory.
			Settings.AuthAsCustom = true;
			Settings.AzureAuthToken = AzureAuthToken;
		}

		async Task LogOut()
		{
			// Ends the server session, then resets local table state, the current student,
			// in-memory identity and the stored auth settings, so the next Prepare finds no token.
			await AzureService.Instance.Client.LogoutAsync();

			AzureService.Instance.LogoutAllTables();

			App.Instance.CurrentStudent = null;

			AzureAuthToken = null;
			AzureUserId = null;
			Identity = null;
			Profile = null;

			Settings.AccessToken = null;
			Settings.RefreshToken = null;
			Settings.ProviderUserId = null;
			Settings.AzureUserId = null;
			Settings.AzureAuthToken = null;
			Settings.AuthAsCustom = false;
			Settings.AuthAsSocial = false;
			Settings.AuthAsStudent = false;

			if (ClearCookiesRequired)
			{
				Settings.RegistrationComplete = false;
				ClearCookiesRequired = false;
			}

		}
	}

	public class LoginModel
	{
		public string Username { get; set; }
		public string Password { get; set; }
	}

	/// <summary>
	/// Mirrors the JSON returned by a successful custom login; Student may be absent.
	/// </summary>
	public class LoginResult
	{
		public string AuthenticationToken { get; set; }
		public LoginResultUser User { get; set; }
		public Student Student { get; set; }
	}

	public class LoginResultUser
	{
		public string UserId { get; set; }
	}
}
