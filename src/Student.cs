using Newtonsoft.Json;

namespace FENTARO.StudentApp
{
    public class Student : BaseModel
    {
        public string StudentNo { get; set; }
        public string AuthenticationId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string DeviceToken { get; set; }
        public string DevicePlatform { get; set; }
        public string NotificationRegistrationId { get; set; }

        /// <summary>
        /// Takes the values of this student's row in the local Student table, when one is stored.
        /// </summary>
        public void LocalRefresh()
        {
            var stored = AzureService.Instance.StudentManager.Table.LookupAsync(Id).Result;
            if (stored != null)
            {
                JsonConvert.PopulateObject(JsonConvert.SerializeObject(stored, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }), this);
            }
        }
    }
}
