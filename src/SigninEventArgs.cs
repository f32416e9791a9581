using System;

namespace FENTARO.StudentApp
{
    public class SigninEventArgs : EventArgs
    {
        public string PublicMessage { get; set; }
        public string ExceptionMessage { get; set; }
    }

    public class AppServiceIdentity
    {
    }

    /// <summary>
    /// Stored in Settings.AuthPreference, whose default 1 is the college sign-in.
    /// </summary>
    public enum AuthPreference
    {
        MyPrirorix = 1,
        MyFacebook,
        Custom
    }
}
