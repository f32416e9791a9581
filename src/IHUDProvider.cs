/*
 * Declares a progress overlay with progress, success and error messages, and dismissal.
 */
namespace FENTARO.StudentApp
{
    public interface IHUDProvider
    {
        void DisplayProgress(string message);

        void DisplaySuccess(string message);

        void DisplayError(string message);

        void Dismiss();
    }
}
