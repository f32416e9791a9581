/*
 * Runs a not-yet-started task on the thread pool and reports failures through a callback instead
 * of throwing. Cancellation is swallowed, and other errors are unwrapped to their innermost
 * exception before onError receives them; with no onError, errors are dropped.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace FENTARO.StudentApp
{
    public static class TaskRunner
    {
        /// <summary>
        /// The task must be unstarted, since Start throws on one already started, and that error
        /// reaches onError like any other. The token is checked once, before starting, and is not
        /// passed on.
        /// </summary>
        public static async Task RunSafe(Task task, Action<Exception> onError = null, CancellationToken token = default(CancellationToken))
        {
            Exception exception = null;
            try {
                if (!token.IsCancellationRequested) {
                    await Task.Run(() =>
                        {
                            task.Start();
                            task.Wait();
                        });
                }
            } catch (TaskCanceledException) {
            } catch (AggregateException e) when (e.InnerException is TaskCanceledException) {
            } catch (AggregateException e) {
                // when disconnected from a debugger
                // AggregateExceptions are eat the actual value,
                // therefore, inspect and throw the actual InnerException
                var e2 = e.InnerException;
                // Example: an AggregateException wrapping an HttpRequestException that wraps a
                // WebException reports the WebException.
                while (e2.InnerException != null) {
                    e2 = e2.InnerException;
                }
                exception = e2;
            } catch (Exception e) {
                exception = e;
            }
            if (exception != null && onError != null) {
                onError.Invoke(exception);
            }
        }
    }
}
