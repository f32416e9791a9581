// Stand-in for the Azure Mobile Apps SQLiteStore: every table's rows kept as JSON text in sqlite-net.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.WindowsAzure.MobileServices.Sync;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SQLite;

namespace Microsoft.WindowsAzure.MobileServices.SQLiteStore
{
	public class MobileServiceSQLiteStore : IMobileServiceLocalStore
	{
		readonly HashSet<string> tables = new HashSet<string> { "__operations", "__config" };
		readonly object sync = new object();
		SQLiteConnection db;

		// A relative file name goes into the data folder: STUDENTAPP_DATA, else LocalApplicationData/StudentApp.
		public MobileServiceSQLiteStore(string fileName)
		{
			if (!Path.IsPathRooted(fileName))
			{
				var folder = Environment.GetEnvironmentVariable("STUDENTAPP_DATA");
				if (string.IsNullOrEmpty(folder))
					folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "StudentApp");
				fileName = Path.Combine(folder, fileName);
			}
			FilePath = fileName;
		}

		public string FilePath { get; }

		/// <summary>
		/// Only the type name is recorded, so rows of any shape go into the single JSON text
		/// column, while the real store builds a typed column for each property of T.
		/// </summary>
		public void DefineTable<T>() => tables.Add(typeof(T).Name);

		public void Initialize()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			lock (sync)
			{
				db = new SQLiteConnection(FilePath);
				foreach (var table in tables)
					db.Execute($"CREATE TABLE IF NOT EXISTS \"{table}\" (id TEXT PRIMARY KEY NOT NULL, json TEXT NOT NULL)");
			}
		}

		public JObject Lookup(string table, string id) => Rows(table, " WHERE id = ?", id).FirstOrDefault();

		public IList<JObject> Read(string table) => Rows(table, "");

		public void Upsert(string table, JObject item)
		{
			lock (sync)
				Db.Execute($"INSERT OR REPLACE INTO \"{table}\" (id, json) VALUES (?, ?)", (string)item["id"], item.ToString(Formatting.None));
		}

		public void Delete(string table, string id)
		{
			lock (sync)
				Db.Execute($"DELETE FROM \"{table}\" WHERE id = ?", id);
		}

		List<JObject> Rows(string table, string where, params object[] args)
		{
			lock (sync)
				return Db.Query<Row>($"SELECT id, json FROM \"{table}\"" + where, args).Select(r => Json.Parse(r.json)).ToList();
		}

		SQLiteConnection Db => db ?? throw new InvalidOperationException("The store is not initialized.");

		class Row
		{
			public string id { get; set; }
			public string json { get; set; }
		}
	}
}
