// Stand-in for Xam.Plugins.Settings: values are kept in a JSON file in the data folder so they last across launches.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
	public interface ISettings
	{
		T GetValueOrDefault<T>(string key, T defaultValue);
		bool AddOrUpdateValue<T>(string key, T value);
	}
}

namespace Plugin.Settings
{
	public static class CrossSettings
	{
		static FileSettings current;

		/// <summary>
		/// Reopened when the data folder (env STUDENTAPP_DATA) changes, so each run or test keeps its own file.
		/// </summary>
		public static ISettings Current
		{
			get
			{
				var path = Path.Combine(DataFolder.Path, "settings.json");
				if (current == null || current.FilePath != path)
					current = new FileSettings(path);
				return current;
			}
		}
	}

	class FileSettings : ISettings
	{
		readonly Dictionary<string, string> values;
		public string FilePath { get; }

		public FileSettings(string filePath)
		{
			FilePath = filePath;
			values = File.Exists(filePath)
				? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(filePath))
				: new Dictionary<string, string>();
		}

		public T GetValueOrDefault<T>(string key, T defaultValue)
		{
			lock (values)
				return values.TryGetValue(key, out var json) ? JsonConvert.DeserializeObject<T>(json) : defaultValue;
		}

		public bool AddOrUpdateValue<T>(string key, T value)
		{
			lock (values)
			{
				values[key] = JsonConvert.SerializeObject(value);
				File.WriteAllText(FilePath, JsonConvert.SerializeObject(values));
			}
			return true;
		}
	}

	/// <summary>
	/// The folder the stand-ins keep their files in: env STUDENTAPP_DATA, else LocalApplicationData/StudentApp.
	/// </summary>
	public static class DataFolder
	{
		public static string Path
		{
			get
			{
				var path = Environment.GetEnvironmentVariable("STUDENTAPP_DATA");
				if (string.IsNullOrEmpty(path))
					path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "StudentApp");
				Directory.CreateDirectory(path);
				return path;
			}
		}
	}
}
