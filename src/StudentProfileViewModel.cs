using System.Threading.Tasks;
using Xamarin.Forms;

namespace FENTARO.StudentApp
{
    public class StudentProfileViewModel : BaseViewModel
    {
        /// <summary>
        /// The platform registers the device, whose token lands in Settings.DeviceToken; the
        /// current student takes it and the hub registration runs with a test push.
        /// </summary>
        public async Task RegisterForPushNotifications()
        {
            DependencyService.Get<IPushNotifications>().RegisterForPushNotifications();

            if (App.Instance.CurrentStudent == null)
            {
                App.Instance.CurrentStudent = new Student();
            }
            App.Instance.CurrentStudent.DeviceToken = Settings.DeviceToken;

            var registration = Settings.AuthAsCustom
                ? APIService.Instance.UpdateStudentNotificationHubRegistration(App.Instance.CurrentStudent, true, true)
                : AzureService.Instance.UpdateStudentNotificationHubRegistration(App.Instance.CurrentStudent, true, true);
            registration.Start();
            await registration;
        }
    }
}
