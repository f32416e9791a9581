/*
 * Declares toast display with a type, title, description, duration and optional context object
 * that returns an awaited bool, and hiding all toasts at once.
 */
using System;
using System.Threading.Tasks;

namespace FENTARO.StudentApp
{
    public interface IToastNotifier
    {
        Task<bool> Notify(ToastNotificationType type, string title, string description, TimeSpan duration, object context = null);
        void HideAll();
    }

    public enum ToastNotificationType
    {
        Info = 0,
        Success = 1,
        Error = 2,
        Warning = 3
    }
}
