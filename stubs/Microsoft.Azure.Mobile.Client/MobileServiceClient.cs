// Stand-in for the Azure Mobile Apps client (Microsoft.Azure.Mobile.Client): the client, its user, HTTP, custom APIs and login.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Microsoft.WindowsAzure.MobileServices.Sync;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace Microsoft.WindowsAzure.MobileServices
{
	public class MobileServiceUser
	{
		public MobileServiceUser(string userId)
		{
			UserId = userId;
		}

		public string UserId { get; set; }
		public string MobileServiceAuthenticationToken { get; set; }
	}

	public class MobileServiceInvalidOperationException : InvalidOperationException
	{
		public MobileServiceInvalidOperationException(string message, HttpResponseMessage response, JToken value) : base(message)
		{
			Response = response;
			Value = value;
		}

		public HttpResponseMessage Response { get; }
		public JToken Value { get; }
	}

	public class MobileServiceClient
	{
		readonly HttpClient http;
		internal readonly MobileServiceSyncContext Sync;

		public MobileServiceClient(string mobileAppUri, params HttpMessageHandler[] handlers)
		{
			MobileAppUri = Slash(new Uri(mobileAppUri));
			// Only the first handler is used and any further ones are ignored, while the real
			// client chains all the given handlers into one pipeline in front of its HTTP handler.
			http = new HttpClient(handlers != null && handlers.Length > 0 ? handlers[0] : new HttpClientHandler());
			Sync = new MobileServiceSyncContext(this);
		}

		public Uri MobileAppUri { get; }
		public Uri AlternateLoginHost { get; set; }
		public MobileServiceUser CurrentUser { get; set; }
		public IMobileServiceSyncContext SyncContext => Sync;
		Uri LoginHost => Slash(AlternateLoginHost ?? MobileAppUri);

		public IMobileServiceSyncTable<T> GetSyncTable<T>() => new MobileServiceSyncTable<T>(Sync);

		public IMobileServiceTable<T> GetTable<T>() => new MobileServiceTableQuery<T>(this);

		public Task<JToken> InvokeApiAsync(string apiName, JToken body, HttpMethod method, IDictionary<string, string> parameters)
		{
			var path = apiName.StartsWith("/") ? apiName.Substring(1) : "api/" + apiName;
			return SendAsync(method, Url(MobileAppUri, path, parameters), body);
		}

		public async Task<T> InvokeApiAsync<T>(string apiName, HttpMethod method, IDictionary<string, string> parameters)
		{
			var result = await InvokeApiAsync(apiName, null, method, parameters).ConfigureAwait(false);
			return result == null ? default(T) : result.ToObject<T>();
		}

		public async Task<MobileServiceUser> LoginAsync(string provider, JObject token)
		{
			JToken answer;
			try
			{
				answer = await SendAsync(HttpMethod.Post, Url(LoginHost, ".auth/login/" + provider, null), token).ConfigureAwait(false);
			}
			catch (Exception e) when (!(e is InvalidOperationException))
			{
				throw new InvalidOperationException("Login failed: " + e.Message, e);
			}
			if (!(answer is JObject o) || o["authenticationToken"] == null)
				throw new InvalidOperationException("Login failed: the answer holds no token.");
			CurrentUser = new MobileServiceUser((string)o["user"]?["userId"]) { MobileServiceAuthenticationToken = (string)o["authenticationToken"] };
			return CurrentUser;
		}

		public async Task LogoutAsync()
		{
			try
			{
				if (CurrentUser != null)
					await SendAsync(HttpMethod.Get, Url(LoginHost, ".auth/logout", null), null).ConfigureAwait(false);
			}
			catch (Exception)
			{
			}
			CurrentUser = null;
		}

		// Sends one request with the Mobile Apps headers; a non-success status throws MobileServiceInvalidOperationException.
		internal async Task<JToken> SendAsync(HttpMethod method, Uri uri, JToken body, string ifMatch = null)
		{
			var request = new HttpRequestMessage(method, uri);
			request.Headers.Add("ZUMO-API-VERSION", "2.0.0");
			var token = CurrentUser?.MobileServiceAuthenticationToken;
			if (token != null)
				request.Headers.Add("X-ZUMO-AUTH", token);
			if (ifMatch != null)
				request.Headers.TryAddWithoutValidation("If-Match", "\"" + ifMatch + "\"");
			if (body != null)
				request.Content = new StringContent(body.ToString(Formatting.None), Encoding.UTF8, "application/json");
			var response = await http.SendAsync(request).ConfigureAwait(false);
			var text = response.Content == null ? "" : await response.Content.ReadAsStringAsync().ConfigureAwait(false);
			JToken value = null;
			if (text.Trim().Length > 0)
			{
				try { value = JsonConvert.DeserializeObject<JToken>(text, Json.Settings); }
				catch (JsonException) { value = new JValue(text); }
			}
			if (!response.IsSuccessStatusCode)
				throw new MobileServiceInvalidOperationException($"{method} {uri} failed: {(int)response.StatusCode} {response.ReasonPhrase} {text}", response, value);
			return value;
		}

		// Parameter values are escaped; names are sent as given.
		internal static Uri Url(Uri root, string path, IDictionary<string, string> query)
		{
			var q = query == null || query.Count == 0 ? "" : "?" + string.Join("&", query.Select(p => p.Key + "=" + Uri.EscapeDataString(p.Value ?? "")));
			return new Uri(root, path + q);
		}

		static Uri Slash(Uri u) => u.AbsoluteUri.EndsWith("/") ? u : new Uri(u.AbsoluteUri + "/");
	}

	internal static class Json
	{
		// Dates stay strings in stored and received rows, so they go back to the server unchanged.
		public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };

		public static JObject Parse(string text) => JsonConvert.DeserializeObject<JObject>(text, Settings);

		public static JsonObjectContract Contract(Type type) => (JsonObjectContract)JsonSerializer.CreateDefault().ContractResolver.ResolveContract(type);
	}
}
