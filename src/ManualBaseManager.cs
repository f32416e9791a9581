/*
 * Fetches a list of T from the App Service REST route api/v1/{Identifier} and reads single items
 * from a local SQLite table. Subclasses choose the route by overriding Identifier. One HttpClient
 * per instance carries the API version header, and each pull swaps in the currently stored auth
 * token. SyncAsync wraps PullLatestAsync and turns offline, null and failed pulls into false.
 */
using FENTARO.StudentApp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace FENTARO.StudentApp
{
	public class ManualBaseManager<T> where T : LocalDBBaseModel, new()
	{

		/// <summary>
		/// Route segment appended to api/v1/; for example, the default "Items" gives
		/// {domain}/api/v1/Items.
		/// </summary>
		public virtual string Identifier
		{
			get
			{
				return "Items";
			}
		}

		Newtonsoft.Json.JsonSerializer _serializer = new Newtonsoft.Json.JsonSerializer();

		readonly System.Net.Http.HttpClient _httpClient = new System.Net.Http.HttpClient();

		public ManualBaseManager()
		{
			_httpClient.DefaultRequestHeaders.Add("ZUMO-API-VERSION", "2.0.0");
		}

		SQLite.SQLiteConnection dbConnection;
		public SQLite.SQLiteConnection DBConnection
		{
			get
			{
				// Resolved lazily on first use and cached for the lifetime of this instance.
				return dbConnection ?? (dbConnection = APIService.Instance.Database);
			}
		}

		public virtual async Task<T> GetItemAsync(int id, bool forceRefresh = false)
		{
			// A forced refresh pulls from the server before the lookup; the lookup reads only the
			// local table and returns null when no row has that LocalId.
			if (forceRefresh)
				await PullLatestAsync().ConfigureAwait(false);
			
			var dbitem = DBConnection.Table<T>().Where(x=>x.LocalId == id).FirstOrDefault();
			return dbitem;
		}


		public async Task<List<T>> PullLatestAsync()
		{
			// Being offline yields null rather than an exception.
			if (!Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
				return null;
			try
			{
				// Removing the old header first keeps a single X-ZUMO-AUTH value across calls and
				// drops it entirely once the stored token is empty.
				if (_httpClient.DefaultRequestHeaders.Contains("X-ZUMO-AUTH"))
					_httpClient.DefaultRequestHeaders.Remove("X-ZUMO-AUTH");
				
				if (!string.IsNullOrEmpty(Settings.AzureAuthToken))
					_httpClient.DefaultRequestHeaders.Add("X-ZUMO-AUTH", Settings.AzureAuthToken);
				
				var result = await _httpClient.GetAsync(string.Format("{0}/api/v1/{1}", 
				                                                      Keys.AzureDomain,
				                                                      Identifier));
				result.EnsureSuccessStatusCode();


				using (var stream = await result.Content.ReadAsStreamAsync())
				using (var reader = new StreamReader(stream))
				using (var jreader = new Newtonsoft.Json.JsonTextReader(reader))
				{
					return _serializer.Deserialize<List<T>>(jreader);
				}
			}
			catch (Exception error)
			{
				// Errors are broadcast and then rethrown, so callers still see the exception.
				MessagingCenter.Send(new object(), Messages.ExceptionOccurred, error);
				throw;
			}
		}

		public async Task<bool> SyncAsync()
		{

			// Check Internet
			if (!Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
				return false;

			try
			{
                var latestItems = await PullLatestAsync();
				// Null here covers going offline between the two checks or a response body of
				// null.
				if (latestItems == null)
					return false;

			}
			catch (Exception)
			{
				return false;
			}

			return true;
		}




	}

}
