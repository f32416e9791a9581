using System.Reflection;
using Backend;
using FENTARO.StudentApp;
using Microsoft.AspNetCore.Builder;
using Phone;
using Plugin.Connectivity;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace StudentApp.Tests
{
    /// <summary>
    /// One run of the app as a user has it: the backend stand-in on a loopback port with the sample
    /// data (or a changed copy), a fresh data folder, and the phone stand-in started on it.
    /// </summary>
    public sealed class AppSession : IAsyncDisposable
    {
        public WebApplication Backend { get; private set; }
        public string BackendUrl { get; private set; }
        public PhoneDriver Phone { get; private set; }
        public string DataFolder { get; } = Directory.CreateTempSubdirectory("studentapp-").FullName;

        public const string Student = "alex.sample@student.example.edu";
        public const string Guest = "casey.guest@example.com";
        public const string GuestPassword = "Guest#2026";

        // The backend runs in this process beside the app, whose calls block pool threads (.Result):
        // without spare threads the pool starves and the app's answers come seconds late.
        static AppSession() => ThreadPool.SetMinThreads(16, 16);

        public static string SampleData => File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "sample-data.json"));

        /// <summary>
        /// data: the backend's data file content (default: the sample). startPhone false leaves the
        /// app unstarted, for tests that call its classes directly.
        /// </summary>
        public static async Task<AppSession> StartAsync(string data = null, bool startPhone = true)
        {
            var session = new AppSession();
            Environment.SetEnvironmentVariable("STUDENTAPP_DATA", session.DataFolder);
            CrossConnectivity.Current.IsConnected = true;
            ResetServices();

            var dataFile = Path.Combine(session.DataFolder, "backend-data.json");
            File.WriteAllText(dataFile, data ?? SampleData);
            await session.StartBackendAsync(dataFile, "http://127.0.0.1:0");
            Keys.AzureDomain = Keys.AzureDomainAlternate = session.BackendUrl;
            Keys.ImgDomain = session.BackendUrl + "images/";
            if (startPhone)
                session.Phone = PhoneDriver.Start(session.BackendUrl);
            return session;
        }

        static void ResetServices()
        {
            foreach (var singleton in new[] { typeof(AzureService), typeof(APIService) })
                singleton.GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        /// <summary>
        /// Starts the app on the session's data folder, as a user does, or again after closing it.
        /// </summary>
        public void Launch()
        {
            ResetServices();
            Phone = PhoneDriver.Start(BackendUrl);
        }

        async Task StartBackendAsync(string dataFile, string url)
        {
            Backend = BackendServer.Create(new[] { "--urls", url, "--data", dataFile });
            await Backend.StartAsync();
            BackendUrl = Backend.Urls.First() + "/";
        }

        /// <summary>
        /// Stops the backend and starts it again on the same port with its data file as shipped,
        /// so everything it learnt while running (tokens, changes) is forgotten.
        /// </summary>
        public async Task RestartBackendAsync()
        {
            var dataFile = Backend.Configuration["data"];
            await Backend.StopAsync();
            await StartBackendAsync(dataFile, BackendUrl.TrimEnd('/'));
        }

        /// <summary>
        /// Runs the commands in order and returns the screen after the last one.
        /// </summary>
        public string Send(params string[] commands)
        {
            string screen = null;
            foreach (var command in commands)
                screen = Phone.Send(command);
            return screen;
        }

        public string OpenMenuItem(string title) => Send("menu", "tap " + title);

        public string SignInAsCollegeStudent(string user = Student) =>
            Send("menu", "tap My Account", "tap college account", "tap Sign in", "answer " + user, "tap Not now");

        public string SignInAsGuest() =>
            Send("menu", "tap My Account", "tap Prirorix account", "type tbUsername " + Guest, "type tbPassword " + GuestPassword, "tap Sign in", "tap Not now");

        public async ValueTask DisposeAsync()
        {
            await Backend.StopAsync();
            await Backend.DisposeAsync();
            CrossConnectivity.Current.IsConnected = true;
        }
    }
}
