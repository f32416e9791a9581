namespace FENTARO.StudentApp
{
    /// <summary>
    /// Backend addresses. The defaults point at the backend stand-in on this machine; a start may
    /// point them elsewhere before the app is created.
    /// </summary>
    public static class Keys
    {
        public static string AzureDomain = "http://localhost:5080/";
        public static string AzureDomainAlternate = "http://localhost:5080/";
        public static string ImgDomain = "http://localhost:5080/images/";
    }
}
