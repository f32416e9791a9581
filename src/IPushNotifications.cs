/*
 * Declares a platform hook that starts registration for push notifications with one call.
 */
namespace FENTARO.StudentApp
{
    public interface IPushNotifications
    {
        void RegisterForPushNotifications();
    }
}
