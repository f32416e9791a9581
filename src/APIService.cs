/*
 * Keeps a per-user local SQLite database for competition data and calls backend HTTP endpoints for
 * app settings and push-notification registration. A shared instance is built lazily; its
 * constructor opens the database under a fixed name and ensures the four competition tables exist.
 * Each network method returns an unstarted Task whose body blocks on .Result calls, so no request
 * is sent until the caller starts the task. The notification methods pass the Student through:
 * registration writes its platform and hub registration id back onto it, and unregistration later
 * reads that id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.WindowsAzure.MobileServices;
using Microsoft.WindowsAzure.MobileServices.SQLiteStore;
using Microsoft.WindowsAzure.MobileServices.Sync;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using System.Net.Http;
using System.Text;
using FENTARO.StudentApp.Models;
using Plugin.Connectivity;
using SQLite;

namespace FENTARO.StudentApp
{
	public class APIService
	{
		/// <summary>
		/// Opened by InitStore and exposed through Database; if InitStore throws before the
		/// connection is created, this keeps its previous value, which is null on first use.
		/// </summary>
		SQLiteConnection database;
		public CompetitionManager CompetitionManager { get; set; }
		static APIService _instance;

		public SQLiteConnection Database
		{
			get { return database; }
			set { database = value;}
		}
			
		public APIService()
		{
			CompetitionManager = new CompetitionManager();

			InitStore("testing2");
		}

		/// <summary>
		/// Asks the IFileHelper dependency service for a local path to userid plus "_local.db", so
		/// "testing2" gives testing2_local.db. It then calls CreateTable for each competition type,
		/// which leaves existing tables and their rows in place.
		/// </summary>
		public void InitStore(string userid)
		{
			try
			{
				var alternateLoginHost = new Uri(Keys.AzureDomain);
				var dependencyService = DependencyService.Get<IFileHelper>();
				var path = dependencyService.GetLocalFilePath(string.Format("{0}_local.db", userid));
				database = new SQLiteConnection(path);

				database.CreateTable<Competition>();
				database.CreateTable<CompetitionEntryResponse>();
				database.CreateTable<CompetitionQuestion>();
				database.CreateTable<CompetitionQuestionResponseOption>();
			}
			catch (Exception ex)
			{
			
			}


		}

		/// <summary>
		/// The first read runs the constructor, which opens the database file, so it does file I/O
		/// on the calling thread.
		/// </summary>
		public static APIService Instance
		{
			get { return _instance ?? (_instance = new APIService()); }
		}

		public Task UpdateAppSettings()
		{
			return new Task(() =>
			{
				try
				{
					// When offline the task ends without touching Settings, so the values from an
					// earlier run stay in effect.
					if (!CrossConnectivity.Current.IsConnected)
					{
						return;
					}

					using (HttpClient httpClient = new HttpClient())
					{
						httpClient.DefaultRequestHeaders.Add("ZUMO-API-VERSION", "2.0.0");

						var settingsResponse = httpClient.GetAsync(new Uri(Keys.AzureDomain + "api/v1/appsettings")).Result;

						// A non-success status throws here and lands in the catch below, so
						// Settings also keep their old values when the request fails.
						settingsResponse.EnsureSuccessStatusCode();
						var settingsDTO = JsonConvert.DeserializeObject<AppSettings>(settingsResponse.Content.ReadAsStringAsync().Result);

						if (settingsDTO != null)
						{
							Settings.MEEnabled = settingsDTO.MEEnabled;
							Settings.FeaturedMenuItem = settingsDTO.FeaturedItem;
						}
					}

				}
				catch (Exception ex)
				{
				}
			});
		}

		/// <summary>
		/// Tags are the student id, "All", and "studentno:" plus StudentNo when it is non-empty; Id
		/// "s1" with StudentNo "42" gives [s1, All, studentno:42]. Nothing is sent when Id or
		/// DeviceToken is null. A null student throws inside the task body, so the error surfaces
		/// on the started task rather than at this call.
		/// </summary>
		public Task UpdateStudentNotificationHubRegistration(Student student, bool forceSave = false, bool sendTestPush = false)
		{
			return new Task(() => {
				if (student == null)
				{
					throw new ArgumentNullException("Student");
				}

				if (student.Id == null || student.DeviceToken == null)
				{
					return;
				}

				var tags = new List<string> { student.Id, "All" };

				if (!string.IsNullOrEmpty(student.StudentNo))
				{
					tags.Add("studentno:" + student.StudentNo);
				}

				student.DevicePlatform = Device.RuntimePlatform.ToString();

				var regInfo = new DeviceRegistration()
				{
					StuId = student.Id,
					Handle = student.DeviceToken,
					Platform = student.DevicePlatform,
					Tags = tags.ToArray()
				};
				using (HttpClient httpClient = new HttpClient())
				{
					httpClient.DefaultRequestHeaders.Add("ZUMO-API-VERSION", "2.0.0");

					HttpContent content = new StringContent(JsonConvert.SerializeObject(regInfo), Encoding.UTF8, "application/json");
					var reg = httpClient.PutAsync(new Uri(Keys.AzureDomain + "notification/registerWithHub"), content).Result;

					reg.EnsureSuccessStatusCode();
					var responseContent = reg.Content.ReadAsStringAsync().Result;
					// Stores the "id" field of the JSON reply on the student;
					// UnregisterStudentForPush skips any student without it.
					student.NotificationRegistrationId = (string)JObject.Parse(responseContent)["id"];
				}

				if (sendTestPush)
				{
					SendTestNotification(student.Id);
				}
			});
		}

		/// <summary>
		/// Blocks the caller until the GET completes; the response is not read.
		/// </summary>
		public void SendTestNotification(string id)
		{
			using (HttpClient httpClient = new HttpClient())
			{
				httpClient.DefaultRequestHeaders.Add("ZUMO-API-VERSION", "2.0.0");

				var result = httpClient.GetAsync(new Uri(Keys.AzureDomain + "notification/sendTestPushNotification?studentId=" + id)).Result;
			}
		}

		public Task UnregisterStudentForPush(Student student)
		{
			return new Task(() => {
				if (student == null || student.NotificationRegistrationId == null)
				{
					return;
				}

				using (HttpClient httpClient = new HttpClient())
				{
					httpClient.DefaultRequestHeaders.Add("ZUMO-API-VERSION", "2.0.0");

					// The registration id is escaped because it is placed in the query string.
					var result = httpClient.GetAsync(new Uri(Keys.AzureDomain + "api/unregister?id=" + Uri.EscapeDataString(student.NotificationRegistrationId))).Result;
				}
			});
		}
	}

}
