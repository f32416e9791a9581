// Stand-in for the Azure Mobile Apps client's offline sync: sync context, sync tables, the operation queue, push and pull.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Microsoft.WindowsAzure.MobileServices.Sync
{
	// Rows are JSON objects with an "id", kept per table name.
	public interface IMobileServiceLocalStore
	{
		void Initialize();
		JObject Lookup(string table, string id);
		IList<JObject> Read(string table);
		void Upsert(string table, JObject item);
		void Delete(string table, string id);
	}

	public interface IMobileServiceSyncContext
	{
		Task InitializeAsync(IMobileServiceLocalStore store);
		Task PushAsync();
	}

	public interface IMobileServiceSyncTable<T>
	{
		Task<IEnumerable<T>> ToEnumerableAsync();
		Task<T> LookupAsync(string id);
		Task InsertAsync(T item);
		Task UpdateAsync(T item);
		Task DeleteAsync(T item);
		Task PullAsync(string queryId, IMobileServiceTableQuery<T> query);
		IMobileServiceTableQuery<T> CreateQuery();
	}

	public enum MobileServiceTableOperationKind { Insert, Update, Delete }

	public class MobileServiceTableOperationError
	{
		readonly MobileServiceSyncContext context;
		readonly string operationId;

		internal MobileServiceTableOperationError(MobileServiceSyncContext context, string operationId, MobileServiceTableOperationKind kind,
			string tableName, JObject item, JObject result)
		{
			this.context = context;
			this.operationId = operationId;
			OperationKind = kind;
			TableName = tableName;
			Item = item;
			Result = result;
		}

		public MobileServiceTableOperationKind OperationKind { get; }
		public string TableName { get; }
		public JObject Item { get; }
		public JObject Result { get; }

		public Task CancelAndUpdateItemAsync(JObject item) => context.Locked(s =>
		{
			s.Delete(MobileServiceSyncContext.Operations, operationId);
			s.Upsert(TableName, item);
		});

		public Task CancelAndDiscardItemAsync() => context.Locked(s =>
		{
			s.Delete(MobileServiceSyncContext.Operations, operationId);
			s.Delete(TableName, (string)Item["id"]);
		});
	}

	public class PushCompletionResult
	{
		internal PushCompletionResult(List<MobileServiceTableOperationError> errors)
		{
			Errors = errors;
		}

		/// <summary>
		/// The real PushCompletionResult also reports a Status, such as a push cancelled by a
		/// network error; this one carries only the list of errors.
		/// </summary>
		public IReadOnlyList<MobileServiceTableOperationError> Errors { get; }
	}

	public class MobileServicePushFailedException : Exception
	{
		public MobileServicePushFailedException(PushCompletionResult pushResult) : base("Push operation has failed. See the PushResult for details.")
		{
			PushResult = pushResult;
		}

		public PushCompletionResult PushResult { get; }
	}

	internal class MobileServiceSyncContext : IMobileServiceSyncContext
	{
		internal const string Operations = "__operations", Config = "__config";
		const int PageSize = 50;
		readonly MobileServiceClient client;
		readonly SemaphoreSlim gate = new SemaphoreSlim(1, 1);
		volatile Task<IMobileServiceLocalStore> init;

		internal MobileServiceSyncContext(MobileServiceClient client)
		{
			this.client = client;
		}

		public Task InitializeAsync(IMobileServiceLocalStore store)
		{
			var task = Task.Run(() => { store.Initialize(); return store; });
			init = task;
			return task;
		}

		// Waits for the latest initialization, also one started while waiting.
		internal async Task<IMobileServiceLocalStore> StoreAsync()
		{
			var task = init ?? throw new InvalidOperationException("sync context not initialized");
			var store = await task.ConfigureAwait(false);
			return task == init ? store : await StoreAsync().ConfigureAwait(false);
		}

		// Changes to the store and the queue run one at a time.
		internal async Task LockedAsync(Func<IMobileServiceLocalStore, Task> work)
		{
			var store = await StoreAsync().ConfigureAwait(false);
			await gate.WaitAsync().ConfigureAwait(false);
			try { await work(store).ConfigureAwait(false); }
			finally { gate.Release(); }
		}

		internal Task Locked(Action<IMobileServiceLocalStore> work) => LockedAsync(s => { work(s); return Task.CompletedTask; });

		// One queued operation per item: a later change replaces the earlier one in its place.
		internal void Enqueue(IMobileServiceLocalStore store, string table, string id, MobileServiceTableOperationKind kind, JObject item)
		{
			var key = table + "|" + id;
			var old = store.Lookup(Operations, key);
			var seq = old != null ? (long)old["seq"] : store.Read(Operations).Select(o => (long)o["seq"]).DefaultIfEmpty().Max() + 1;
			// The new operation simply takes the old one's kind. The real client collapses them
			// instead: an insert followed by an update stays an insert, and an insert followed by
			// a delete drops both from the queue.
			store.Upsert(Operations, new JObject { ["id"] = key, ["seq"] = seq, ["table"] = table, ["kind"] = (int)kind, ["item"] = item });
		}

		public Task PushAsync() => LockedAsync(s => Push(s, null));

		async Task Push(IMobileServiceLocalStore store, string table)
		{
			var errors = new List<MobileServiceTableOperationError>();
			var queue = store.Read(Operations).Where(o => table == null || (string)o["table"] == table).OrderBy(o => (long)o["seq"]).ToList();
			foreach (var op in queue)
			{
				var name = (string)op["table"];
				var item = (JObject)op["item"];
				var kind = (MobileServiceTableOperationKind)(int)op["kind"];
				var version = kind == MobileServiceTableOperationKind.Insert ? null : (string)item["version"];
				var path = "tables/" + name + (kind == MobileServiceTableOperationKind.Insert ? "" : "/" + Uri.EscapeDataString((string)item["id"]));
				var method = kind == MobileServiceTableOperationKind.Insert ? HttpMethod.Post : kind == MobileServiceTableOperationKind.Update ? new HttpMethod("PATCH") : HttpMethod.Delete;
				try
				{
					var answer = await client.SendAsync(method, new Uri(client.MobileAppUri, path), kind == MobileServiceTableOperationKind.Delete ? null : item,
						string.IsNullOrEmpty(version) ? null : version).ConfigureAwait(false);
					if (kind != MobileServiceTableOperationKind.Delete && answer is JObject row)
						store.Upsert(name, row);
					store.Delete(Operations, (string)op["id"]);
				}
				catch (Exception e) when (e is HttpRequestException || e is MobileServiceInvalidOperationException || e is TaskCanceledException)
				{
					// A network failure or timeout is recorded as this operation's error and the
					// loop goes on. The real client stops the whole push on a network error.
					var failure = e as MobileServiceInvalidOperationException;
					var status = failure?.Response.StatusCode;
					var result = status == HttpStatusCode.Conflict || status == HttpStatusCode.PreconditionFailed ? failure.Value as JObject : null;
					errors.Add(new MobileServiceTableOperationError(this, (string)op["id"], kind, name, item, result));
				}
			}
			if (errors.Count > 0)
				throw new MobileServicePushFailedException(new PushCompletionResult(errors));
		}

		// Pushes the table's queue, then fetches rows changed since the query's last pull, page by page.
		internal Task PullAsync(string table, string queryId) => LockedAsync(async store =>
		{
			await Push(store, table).ConfigureAwait(false);
			var key = "deltaToken|" + table + "|" + queryId;
			var since = (queryId == null ? null : (string)store.Lookup(Config, key)?["value"]) ?? "1970-01-01T00:00:00.0000000+00:00";
			var latest = DateTimeOffset.Parse(since, CultureInfo.InvariantCulture);
			for (var skip = 0; ; )
			{
				var query = new Dictionary<string, string>
				{
					["$filter"] = "(updatedAt ge datetimeoffset'" + since + "')", ["$orderby"] = "updatedAt", ["$skip"] = skip.ToString(CultureInfo.InvariantCulture),
					["$top"] = PageSize.ToString(CultureInfo.InvariantCulture), ["__includeDeleted"] = "true"
				};
				var page = await client.SendAsync(HttpMethod.Get, MobileServiceClient.Url(client.MobileAppUri, "tables/" + table, query), null).ConfigureAwait(false) as JArray
					?? throw new InvalidOperationException("Pull of " + table + ": the server did not answer with an array.");
				foreach (JObject row in page)
				{
					if ((bool?)row["deleted"] == true)
						store.Delete(table, (string)row["id"]);
					else
						store.Upsert(table, row);
					var updatedAt = (string)row["updatedAt"];
					if (updatedAt != null)
					{
						var at = DateTimeOffset.Parse(updatedAt, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal);
						if (at > latest)
							latest = at;
					}
				}
				if (queryId != null)
					store.Upsert(Config, new JObject { ["id"] = key, ["value"] = latest.ToUniversalTime().ToString("o", CultureInfo.InvariantCulture) });
				if (page.Count < PageSize)
					break;
				skip += page.Count;
			}
		});
	}

	internal class MobileServiceSyncTable<T> : IMobileServiceSyncTable<T>
	{
		readonly MobileServiceSyncContext context;
		readonly string table = typeof(T).Name;

		public MobileServiceSyncTable(MobileServiceSyncContext context)
		{
			this.context = context;
		}

		public async Task<IEnumerable<T>> ToEnumerableAsync() =>
			(await context.StoreAsync().ConfigureAwait(false)).Read(table).Select(r => r.ToObject<T>()).ToList();

		public async Task<T> LookupAsync(string id)
		{
			var row = (await context.StoreAsync().ConfigureAwait(false)).Lookup(table, id);
			return row == null ? default(T) : row.ToObject<T>();
		}

		public Task InsertAsync(T item) => Change(item, MobileServiceTableOperationKind.Insert);

		public Task UpdateAsync(T item) => Change(item, MobileServiceTableOperationKind.Update);

		public Task DeleteAsync(T item) => Change(item, MobileServiceTableOperationKind.Delete);

		/// <summary>
		/// The query argument is ignored and the whole table is pulled. In the real client, only
		/// the rows matching the query are pulled.
		/// </summary>
		public Task PullAsync(string queryId, IMobileServiceTableQuery<T> query) =>
			context.PullAsync(table, queryId);

		/// <summary>
		/// The query made here has no client and does not read the local store. The real sync
		/// table's CreateQuery gives a query over the local table.
		/// </summary>
		public IMobileServiceTableQuery<T> CreateQuery() => new MobileServiceTableQuery<T>(null);

		Task Change(T item, MobileServiceTableOperationKind kind) => context.Locked(store =>
		{
			var row = JObject.FromObject(item);
			if (kind == MobileServiceTableOperationKind.Insert && string.IsNullOrEmpty((string)row["id"]))
			{
				row["id"] = Guid.NewGuid().ToString();
				Json.Contract(typeof(T)).Properties.GetClosestMatchProperty("id")?.ValueProvider.SetValue(item, (string)row["id"]);
			}
			var id = (string)row["id"] ?? throw new InvalidOperationException("The item has no id.");
			if (kind == MobileServiceTableOperationKind.Delete)
			{
				row = store.Lookup(table, id) ?? row;
				store.Delete(table, id);
			}
			else
				store.Upsert(table, row);
			context.Enqueue(store, table, id, kind, row);
		});
	}
}
