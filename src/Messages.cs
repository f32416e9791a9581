/*
 * Keys for MessagingCenter. App shows ExceptionOccurred payloads as error toasts.
 */
namespace FENTARO.StudentApp
{
    public static class Messages
    {
        public const string ExceptionOccurred = "ExceptionOccurred";
    }
}
