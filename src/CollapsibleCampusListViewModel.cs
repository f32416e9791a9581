/*
 * Exposes the campus list as a collapsible view model of PrirorixCampus items, loading it from the
 * campus manager when constructed, so Details is filled only after that fetch finishes.
 */
using System;

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace FENTARO.StudentApp
{
    public class CollapsibleCampusListViewModel : CollapsibleViewModel<PrirorixCampus>
    {
        public CollapsibleCampusListViewModel( string keyPropName,
                                             IComparer<PrirorixCampus> ordering,
                                             bool expandByDefault = true) : base(keyPropName, ordering, expandByDefault)
        {
            // Not awaited, because a constructor cannot await, so the object is returned before
            // Details is set, and any exception from the fetch stays on the ignored task.
            Populate();
        }

        public async Task Populate()
        {
            var campusList = await AzureService.Instance.CampusManager.GetAllCampuses();
            Details = new ObservableCollection<PrirorixCampus>(campusList);
        }

    }
}
