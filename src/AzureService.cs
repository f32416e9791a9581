/*
 * Wraps an Azure Mobile Apps client that has an offline SQLite sync store, and holds the table
 * managers for campuses, results, students and module contacts. The shared instance creates the
 * managers and then opens the store only when Settings holds an Azure user id. SyncAllAsync runs
 * the result and module-contact syncs together and reports whether both succeeded. The
 * notification methods send registration as a raw HTTP PUT, as APIService does, but reach the
 * test-push and unregister endpoints through the client's InvokeApiAsync.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.WindowsAzure.MobileServices;
using Microsoft.WindowsAzure.MobileServices.SQLiteStore;
using Microsoft.WindowsAzure.MobileServices.Sync;
using Newtonsoft.Json.Linq;
using ModernHttpClient;
using FENTARO.StudentApp.Models;
using Newtonsoft.Json;
using Xamarin.Forms;
using System.Net.Http;
using System.Text;

namespace FENTARO.StudentApp
{
	public class AzureService
	{
		private static AzureService _instance;
		private MobileServiceClient _client;

		public AzureService()
		{
			CampusManager = new CampusManager();
			ResultManager = new ResultManager();
			StudentManager = new StudentManager();
			ModuleContactManager = new ModuleContactManager();

			// Without a stored user id no local store is opened here; InitStore can be called
			// later with the id.
			if (!string.IsNullOrEmpty(Settings.AzureUserId))
			{
				InitStore(Settings.AzureUserId	);
			}
		}

		public void InitStore(string azureuserid)
		{
			var alternateLoginHost = new Uri(Keys.AzureDomain);
			// The store file is named after the user id, so "abc" gives abc.db and each user keeps
			// a separate offline cache.
			var store = new Microsoft.WindowsAzure.MobileServices.SQLiteStore.MobileServiceSQLiteStore(string.Format("{0}.db", azureuserid));
			store.DefineTable<PrirorixCampus>();
			store.DefineTable<Result>();
			store.DefineTable<Student>();
			store.DefineTable<ModuleContact>();

			// InitializeAsync is started but not awaited, so initialization may still be running
			// when InitStore returns.
			Client.SyncContext.InitializeAsync(store);
		}

		public ModuleContactManager ModuleContactManager { get; private set; }
		public StudentManager StudentManager { get; private set; }
		public CampusManager CampusManager { get; private set; }
		public ResultManager ResultManager { get; private set; }

		public static AzureService Instance
		{
			get { return _instance ?? (_instance = new AzureService()); }
		}

		/// <summary>
		/// The client is created on first read with a NativeMessageHandler; AlternateLoginHost is
		/// set again on every read.
		/// </summary>
		public MobileServiceClient Client
		{
			get
			{
				if (_client == null)
				{
					NativeMessageHandler handler = new NativeMessageHandler();


					_client = new MobileServiceClient(
						Keys.AzureDomain,
						handler

					);
				}
				_client.AlternateLoginHost = new Uri(Keys.AzureDomainAlternate);
				return _client;
			}
		}

		public async Task<bool> SyncAllAsync()
		{
			// Both syncs are started before either is awaited, so they run concurrently.
			var syncTasks = new List<Task<Boolean>> { 
				ResultManager.SyncAsync(),
				ModuleContactManager.SyncAsync() 
			};

			// ConfigureAwait(false) lets the rest of the method resume off the UI context.
			var results = await Task.WhenAll(syncTasks).ConfigureAwait(false);
			// True only when both syncs reported true.
			return results.All(x => x);
		}

		/// <summary>
		/// Only the result table is dropped; campus, student and module-contact data are left as
		/// they are.
		/// </summary>
		public void LogoutAllTables()
		{
			ResultManager.DropTable();
		}


		public Task UpdateStudentNotificationHubRegistration(Student student, bool forceSave = false, bool sendTestPush = false)
		{
			// Returns an unstarted Task; nothing runs until the caller starts it, and a null
			// student throws inside the task rather than at this call.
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
					
				// Refreshes the app's current student from local data, which is
				// App.Instance.CurrentStudent and not necessarily the student passed in.
				App.Instance.CurrentStudent.LocalRefresh();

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
					// The hub's registration id is kept on the student so UnregisterStudentForPush
					// can send it later.
					student.NotificationRegistrationId = (string)JObject.Parse(responseContent)["id"];
				}

				if (sendTestPush)
				{
					var param = new Dictionary<string, string>()
					{
						{"studentId", student.Id}
					};

					// The test push is waited on inside the task, so the task finishes only after
					// this request returns.
					Client.InvokeApiAsync("notification/sendTestPushNotification", null, HttpMethod.Get, param).Wait();
				}
			});
		}

		public void SendTestNotification(string id)
		{
			var param = new Dictionary<string, string>()
			{
				{"studentId", id}
			};

			// Blocks the calling thread until the API call completes.
			Client.InvokeApiAsync("notification/sendTestPushNotification", null, HttpMethod.Get, param).Wait();
		}

		public Task UnregisterStudentForPush(Student student)
		{
			return new Task(() => {
				if (student == null || student.NotificationRegistrationId == null)
				{
					return;
				}

				var dic = new Dictionary<string, string>()
				{
					{ "id", student.NotificationRegistrationId }
				};

				// Sends a DELETE to the unregister API with the registration id as a parameter and
				// blocks on the string result, which is not used.
				var result = Client.InvokeApiAsync<string>("unregister", HttpMethod.Delete, dic).Result;
			});
		}
	}
}
