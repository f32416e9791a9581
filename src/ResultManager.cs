/*
 * Manages Result records under the pull query id "allResult" and adds a call to a server API that
 * marks one result as read.
 */
using System;
using System.Net.Http;

namespace FENTARO.StudentApp
{
    public class ResultManager : BaseManager<Result>
    {
        public override string Identifier
        {
            get
            {
                return "Result";
            }
        }

        /// <summary>
        /// Sends an authenticated GET with the current user's token. Being async void, it cannot be
        /// awaited, the response is ignored, and every exception, including one from a missing
        /// signed-in user, is silently dropped.
        /// </summary>
        public async void MarkResultRead(string resultId)
        {
            try
            {
                using (HttpClient httpClient = new HttpClient())
                {
                    httpClient.DefaultRequestHeaders.Add("ZUMO-API-VERSION", "2.0.0");
                    httpClient.DefaultRequestHeaders.Add("X-ZUMO-AUTH", AzureService.Instance.Client.CurrentUser.MobileServiceAuthenticationToken);

                    string result = await httpClient.GetStringAsync(Keys.AzureDomain + "/api/interact/ReadResult?resultId=" + resultId);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
