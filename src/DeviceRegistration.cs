/*
 * Plain data holder for a device registration: StuId, Platform, Handle and a Tags array.
 */
namespace FENTARO.StudentApp
{
    public class DeviceRegistration
    {
        public string StuId { get; set; }
        public string Platform { get; set; }
        public string Handle { get; set; }

        public string[] Tags { get; set; }

        public DeviceRegistration ()
        {
        }
    }
}
