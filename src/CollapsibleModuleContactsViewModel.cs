/*
 * Loads module contacts from the shared Azure service into the collapsible list's Details.
 * Populate does the first load, and the pull-to-refresh command forces a refresh. An empty load
 * shows an info toast.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace FENTARO.StudentApp
{
    public class CollapsibleModuleContactsViewModel : CollapsibleViewModel<ModuleContact>
    {
        public CollapsibleModuleContactsViewModel(string keyPropName, IComparer<ModuleContact> ordering, bool expandByDefault = true)
            : base(keyPropName, ordering, expandByDefault)
        {
        }

        public async Task Populate()
        {
            await GetContacts();
        }

        public ICommand GetContactsCommand
        {
            get
            {
                // Each read of this property builds a new command. It passes forceRefresh true,
                // whereas Populate calls GetContacts with its default of false.
                return new Command(async () => await GetContacts(forceRefresh: true));
            }
        }

        public async Task GetContacts(bool forceRefresh = false)
        {
            using (new Busy(this))
            {
                IsBusy = true;

                var contacts = await AzureService.Instance.ModuleContactManager.GetItemsAsync(forceRefresh);

                // Details gets a new collection on each load rather than being refilled.
                this.Details = new ObservableCollection<ModuleContact>(contacts);

                if(this.Details.Count == 0)
                {
                    ("There are no contacts to show you, please pull down on a list to refresh.").ToToast(ToastNotificationType.Info);
                }

                IsBusy = false;
            }
        }
    }
}
