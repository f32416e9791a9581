/*
 * Helpers for showing toasts through the platform notifier, sorting an observable collection in
 * place, and running ForEach over any sequence.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace FENTARO.StudentApp
{
    public static class Extensions
    {
        public static void ToToast(this string message, ToastNotificationType type = ToastNotificationType.Info, string title = null)
        {
            // DependencyService.Get gives null when no notifier is registered, and the ?. then
            // drops the toast without an error.
            DependencyService.Get<IToastNotifier>()?.Notify(type, title, message, TimeSpan.FromSeconds(3));
        }

        /// <summary>
        /// Sorts in place by moving items, so the collection instance stays the same.
        /// </summary>
        public static void Sort<T>(this ObservableCollection<T> collection, IComparer<T> comparer)
        {
            var sorted = collection.OrderBy(x => x, comparer).ToList();
            for (int i = 0; i < sorted.Count; i++)
            {
                // The index is looked up again on every pass because each Move shifts items. For
                // example, [c,a,b] moves a from 1 to 0, giving [a,c,b], then b from 2 to 1, giving
                // [a,b,c].
                var index = collection.IndexOf(sorted[i]);
                if (index != i)
                    collection.Move(index, i);
            }
        }

        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
                action(item);
        }
    }
}
