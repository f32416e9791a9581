// Stand-in for the phone's platform head: the DependencyService services an Android/iOS head registers for the
// app (local files, toasts, push registration, the sign-in service's login screen).
using System;
using System.IO;
using System.Threading.Tasks;
using FENTARO.StudentApp;
using Microsoft.WindowsAzure.MobileServices;
using Newtonsoft.Json.Linq;
using Plugin.Settings;

namespace Phone
{
    /// <summary>Local files live in the data folder, the one the settings are kept in.</summary>
    public class FileHelper : IFileHelper
    {
        public string GetLocalFilePath(string filename) => Path.Combine(DataFolder.Path, filename);
    }

    /// <summary>Toasts appear on the next screen as "TOAST: text".</summary>
    public class ToastNotifier : IToastNotifier
    {
        readonly Action<string> _show;
        public ToastNotifier(Action<string> show) { _show = show; }
        public Task<bool> Notify(ToastNotificationType type, string title, string description, TimeSpan duration, object context = null)
        {
            _show("TOAST: " + (string.IsNullOrEmpty(title) ? "" : title + ": ") + description);
            return Task.FromResult(false); // dismissed, not tapped
        }
        public void HideAll() { }
    }

    /// <summary>The push service hands this device one token, made once and kept in the data folder.</summary>
    public class PushNotifications : IPushNotifications
    {
        public void RegisterForPushNotifications()
        {
            var file = Path.Combine(DataFolder.Path, "device-token.txt");
            if (!File.Exists(file)) File.WriteAllText(file, "phone-" + Guid.NewGuid().ToString("N"));
            Settings.DeviceToken = File.ReadAllText(file).Trim();
        }
    }

    /// <summary>
    /// The sign-in service's login screen: asks for a user name (answered with "answer NAME", cancelled with a bare
    /// "answer"), then signs that user in through the Mobile Apps client, which asks the backend.
    /// </summary>
    public class Authenticator : IAuthenticator
    {
        readonly Func<string, Task<string>> _ask;
        public Authenticator(Func<string, Task<string>> ask) { _ask = ask; }

        public async Task<MobileServiceUser> Authenticate()
        {
            var provider = Settings.AuthPreference == 2 ? "facebook" : "myprirorix";
            var name = await _ask($"SIGN IN ({provider}): user name?");
            if (string.IsNullOrWhiteSpace(name))
                throw new InvalidOperationException("Authentication was cancelled by the user.");
            return await AzureService.Instance.Client.LoginAsync(provider, new JObject { ["username"] = name.Trim() });
        }

        public void ClearCookies() { }
    }
}
