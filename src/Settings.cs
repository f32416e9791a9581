/*
 * Exposes persisted app settings (auth flags and preference, registration state, tokens, user ids,
 * push and menu options) as static properties over the settings store from CrossSettings.Current.
 * Each getter reads the store on every access and falls back to a default when nothing is stored:
 * false for bools, null for strings, 0 for the featured menu item. Each setter writes straight
 * through, so there is no cached copy to keep in sync.
 */
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace FENTARO.StudentApp
{

  public static class Settings
  {
    #pragma warning disable 414
    /// <summary>
    /// These strings are the storage keys; changing one leaves whatever was stored under the old
    /// name unread. Key and property names don't always match: ProviderUserId is stored under
    /// googleUserId, and the two token properties under google-prefixed keys.
    /// </summary>
    const string _googleUserId = "googleUserId";
    const string _studentId = "studentId";    
    const string _deviceToken = "deviceToken";
    const string _googleRefreshToken = "googleRefreshToken";
    const string _googleAccessToken = "googleAccessToken";        
    const string _registrationComplete = "registrationComplete";
    const string _azureUserId = "azureUserId";
    const string _azureAuthToken = "azureAuthToken";
    const string _enablePushNotifications = "enablePushNotifications";
    const string _authAsStudent = "authAsStudent";
    const string _authAsSocial = "authAsSocial";
    const string _authAsCustom = "authAsCustom";
    const string _meenabled = "meEnabled";
    const string _featuredmenuitem = "featuredMenuItem";
    const string _authPreference = "authPreference";
    #pragma warning restore 414

    /// <summary>
    /// Fetched on each use rather than held in a field, so every property goes through the current
    /// implementation.
    /// </summary>
    static ISettings AppSettings
    {
      get
      {
        return CrossSettings.Current;
      }
    }

    public static bool MEEnabled {
        get {
            return AppSettings.GetValueOrDefault<bool>(_meenabled, false);
        }
        set {
            AppSettings.AddOrUpdateValue<bool>(_meenabled, value);
        }
    }

    public static int FeaturedMenuItem {
        get {
            return AppSettings.GetValueOrDefault<int>(_featuredmenuitem, 0); //defaults to Home
        }
        set {
            AppSettings.AddOrUpdateValue<int>(_featuredmenuitem, value);
        }
    }

    /// <summary>
    /// Reads as MyPrirorix until a value has been stored, while the bool flags read as false.
    /// </summary>
    public static int AuthPreference {
        get {
            return AppSettings.GetValueOrDefault<int>(_authPreference, (int)FENTARO.StudentApp.AuthPreference.MyPrirorix);
        }
        set {
            AppSettings.AddOrUpdateValue<int>(_authPreference, value);
        }
    }

    /// <summary>
    /// The three AuthAs flags are stored independently; nothing here keeps them mutually exclusive
    /// or in step with AuthPreference.
    /// </summary>
    public static bool AuthAsStudent {
        get {
            return AppSettings.GetValueOrDefault<bool>(_authAsStudent, false);
        }
        set {
            AppSettings.AddOrUpdateValue<bool>(_authAsStudent, value);
        }
    }
    public static bool AuthAsSocial {
        get {
            return AppSettings.GetValueOrDefault<bool>(_authAsSocial, false);
        }
        set {
            AppSettings.AddOrUpdateValue<bool>(_authAsSocial, value);
        }
    }
    public static bool AuthAsCustom {
        get {
            return AppSettings.GetValueOrDefault<bool>(_authAsCustom, false);
        }
        set {
            AppSettings.AddOrUpdateValue<bool>(_authAsCustom, value);
        }
    }


    /// <summary>
    /// Defaults to false, so a fresh install reads as not registered.
    /// </summary>
    public static bool RegistrationComplete {
      get {
        return AppSettings.GetValueOrDefault<bool>(_registrationComplete, false);
      }
      set {
        AppSettings.AddOrUpdateValue<bool>(_registrationComplete, value);
      }
    }

    public static string DeviceToken {
      get {
        return AppSettings.GetValueOrDefault<string>(_deviceToken, null);
      }
      set {
        AppSettings.AddOrUpdateValue<string>(_deviceToken, value);
      }
    }

    public static string RefreshToken {
      get {
        return AppSettings.GetValueOrDefault<string>(_googleRefreshToken, null);
      }
      set {
        AppSettings.AddOrUpdateValue<string>(_googleRefreshToken, value);
      }
    }

    public static string AccessToken {
      get {
        return AppSettings.GetValueOrDefault<string>(_googleAccessToken, null);
      }
      set {
        AppSettings.AddOrUpdateValue<string>(_googleAccessToken, value);
      }
    }

    /// <summary>
    /// Derived and read-only: with a stored token "abc" it returns "Bearer abc", and with none it
    /// returns null rather than a bare "Bearer ". It reads the store twice.
    /// </summary>
    public static string AccessTokenAndType {
      get {
        if (AccessToken != null) {
          return string.Format("{0} {1}", "Bearer", AccessToken);
        }
        return null;
      }
    }

    public static string StudentId {
      get {
        return AppSettings.GetValueOrDefault<string>(_studentId, null);
      }
      set {
        AppSettings.AddOrUpdateValue<string>(_studentId, value);
      }
    }

    public static string ProviderUserId {
      get {
        return AppSettings.GetValueOrDefault<string>(_googleUserId, null);
      }
      set {
        AppSettings.AddOrUpdateValue<string>(_googleUserId, value);
      }
    }

    public static string AzureUserId {
      get {
        return AppSettings.GetValueOrDefault<string>(_azureUserId, null);
      }
      set {
        AppSettings.AddOrUpdateValue<string>(_azureUserId, value);
      }
    }

    public static string AzureAuthToken {
      get {
        return AppSettings.GetValueOrDefault<string>(_azureAuthToken, null);
      }
      set {
        AppSettings.AddOrUpdateValue<string>(_azureAuthToken, value);
      }
    }

    /// <summary>
    /// Off until explicitly enabled.
    /// </summary>
    public static bool EnablePushNotifications {
      get {
        return AppSettings.GetValueOrDefault<bool>(_enablePushNotifications, false);
      }
      set {
        AppSettings.AddOrUpdateValue<bool>(_enablePushNotifications, value);
      }
    }

  }
}
