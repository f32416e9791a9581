/*
 * Provides a generic data manager over an offline sync table of the Azure Mobile Apps client,
 * shared by subclasses that set the table's pull query name through Identifier. Reads go to the
 * local store, optionally after a pull. Each write first pulls, changes the local table, then
 * calls SyncAsync, which pushes pending changes and pulls this table again. Pull errors and push
 * conflicts are reported through Xamarin.Forms MessagingCenter and a false result rather than
 * thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Microsoft.WindowsAzure.MobileServices;
using Microsoft.WindowsAzure.MobileServices.Sync;

namespace FENTARO.StudentApp
{
    public class BaseManager<T> where T : BaseModel
    {
        /// <summary>
        /// Cached sync table, created on first use of Table and cleared by DropTable.
        /// </summary>
        IMobileServiceSyncTable<T> table;

        /// <summary>
        /// Appended to "all" to form the pull query id, so each subclass that overrides it keeps
        /// its own incremental pull state, e.g. "Result" gives "allResult".
        /// </summary>
        public virtual string Identifier
        {
            get
            {
                return "Items";
            }
        }

        public IMobileServiceSyncTable<T> Table => table ?? (table = AzureService.Instance.Client.GetSyncTable<T>());

        /// <summary>
        /// Clearing the cache makes the next Table access fetch the sync table from the client
        /// again.
        /// </summary>
        public void DropTable()
        {
            table = null;
        }

        /// <summary>
        /// With forceRefresh a pull runs first, but its result is ignored, so an offline or failed
        /// pull still returns whatever the local store holds.
        /// </summary>
        public virtual async Task<System.Collections.Generic.IList<T>> GetItemsAsync(bool forceRefresh = false)
        {
            if (forceRefresh)
            {
                try
                {
                    var pull = await PullLatestAsync().ConfigureAwait(false);
                }
                catch (Exception)
                {
                    throw;
                }
            }
            return (await Table.ToEnumerableAsync().ConfigureAwait(false)).ToList();
        }

        /// <summary>
        /// The lookup is always local; forceRefresh only tries a pull first, and the pull's outcome
        /// does not affect the lookup.
        /// </summary>
        public virtual async Task<T> GetItemAsync(string id, bool forceRefresh = false)
        {
            if (forceRefresh)
                await PullLatestAsync().ConfigureAwait(false);
            var item = await Table.LookupAsync(id).ConfigureAwait(false);
            return item;
        }

        public virtual async Task<bool> UpsertAsync(T item)
        {
            // A null Id marks a new record; any other value, including an empty string, is treated
            // as an existing one.
            if (item.Id == null) //insert
            {
                var push = await InsertAsync(item);
                return push;
            }
            else //update
            {
                var push = await UpdateAsync(item);
                return push;
            }
        }

        /// <summary>
        /// The item is written locally before syncing, so it stays queued in the local store even
        /// when the result is false; true needs both the first pull and the sync to succeed.
        /// </summary>
        public virtual async Task<bool> InsertAsync(T item)
        {
            var pull = (await PullLatestAsync().ConfigureAwait(false));
            await Table.InsertAsync(item).ConfigureAwait(false);
            var push = (await SyncAsync().ConfigureAwait(false));
            if (push)
            {
                // After the sync's pull, the local copy holds the server's Version and UpdatedAt,
                // which are copied into the caller's item; this uses item.Id as set by the local
                // insert.
                var newitem = (await GetItemAsync(item.Id, false).ConfigureAwait(false));
                item.Version = newitem.Version;
                item.UpdatedAt = newitem.UpdatedAt;
            }
            return pull && push;
        }

        public virtual async Task<bool> UpdateAsync(T item)
        {
            // Unlike insert, any exception here, including one from the local update or the
            // read-back, yields false instead of propagating.
            try
            {
                var pull = (await PullLatestAsync().ConfigureAwait(false));
                await Table.UpdateAsync(item).ConfigureAwait(false);
                var push = (await SyncAsync().ConfigureAwait(false));
                // The read-back runs even when the push failed, so the item then takes the local
                // record's values, which SyncAsync may have replaced with the server copy.
                var newitem = (await GetItemAsync(item.Id, false).ConfigureAwait(false));
                item.Version = newitem.Version;
                item.UpdatedAt = newitem.UpdatedAt;
                return pull && push;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public virtual async Task<bool> RemoveAsync(T item)
        {
            // There is no catch here: an exception from the local delete reaches the caller, while
            // pull and sync failures only make the result false.
            var pull = (await PullLatestAsync().ConfigureAwait(false));
            await Table.DeleteAsync(item).ConfigureAwait(false);
            var push = (await SyncAsync().ConfigureAwait(false));
            return pull && push;
        }

        /// <summary>
        ///     Sync all items
        /// </summary>
        public async Task<bool> PullLatestAsync()
        {
            // When offline, nothing is pulled and false is returned without any message.
            if (!Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
                return false;
            try
            {
                await Table.PullAsync("all" + Identifier, Table.CreateQuery()).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // Failures are broadcast to MessagingCenter subscribers under
                // Messages.ExceptionOccurred with the exception as argument, then reported as
                // false.
                Xamarin.Forms.MessagingCenter.Send(new object(), Messages.ExceptionOccurred, ex);
                return false;
            }
            return true;
        }

        public async Task<bool> SyncAsync()
        {
            if (!Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
                return false;
            try
            {
                // Pushes the pending operations of the whole sync context, not only this table,
                // then pulls this table; a failed pull makes the sync false.
                await AzureService.Instance.Client.SyncContext.PushAsync();
                if (!await PullLatestAsync())
                    return false;
            }
            catch (MobileServicePushFailedException exc)
            {
                if (exc.PushResult?.Errors != null)
                {
                    foreach (var error in exc.PushResult.Errors)
                    {
                        // Each failed operation is resolved so it no longer blocks later pushes: a
                        // rejected update that came with a server copy takes that copy locally,
                        // and any other failure drops the local change.
                        if (error.OperationKind == MobileServiceTableOperationKind.Update && error.Result != null)
                        {
                            //Update failed, reverting to server's copy.
                            await error.CancelAndUpdateItemAsync(error.Result);
                        }
                        else
                        {
                            // Discard local change.
                            await error.CancelAndDiscardItemAsync();
                        }
                        // Collects the values of the server's copy, one per line, into a message
                        // sent for each error; with no server copy the message is empty.
                        var sb = new StringBuilder();
                        if (error.Result != null)
                        {
                            foreach (var thing in error.Result)
                            {
                                sb.AppendLine(thing.Value.ToString());
                            }
                        }
                        Xamarin.Forms.MessagingCenter.Send(new object(), Messages.ExceptionOccurred, new Exception(sb.ToString()));
                    }
                }
                // The sync is reported as failed even after every error has been resolved.
                return false;
            }
            return true;
        }
    }
}
