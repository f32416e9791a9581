/*
 * Binds the page to a campus view model and handles three events: a tapped campus toggles its
 * selection and clears the others, a group header swaps the list's source for that group's toggled
 * display, and a visibility change resizes the enclosing cell.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FENTARO.StudentApp {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CollapsibleCampusList : ContentPage {
        CollapsibleCampusListViewModel LocalViewModel =
            new CollapsibleCampusListViewModel("Province", new CampusDefaultComparer(), false);
        public CollapsibleCampusList() {
            InitializeComponent();
            BindingContext = LocalViewModel;
            list.ItemSelected += List_ItemSelected;
        }
        
        void List_ItemSelected(object sender, SelectedItemChangedEventArgs e) {
            if (e.SelectedItem is PrirorixCampus) {
                ((PrirorixCampus)e.SelectedItem).isSelected = !((PrirorixCampus)e.SelectedItem).isSelected;
                // Every other campus in Details is cleared, so at most one of them stays selected;
                // tapping the selected one again turns it off.
                var notSelected = LocalViewModel.Details.Where(x => x != (PrirorixCampus)e.SelectedItem);
                foreach (var campus in notSelected) {
                    campus.isSelected = false;
                }
            }
        }

        void Header_Tapped(object sender, EventArgs e) {
            // The header button's CommandParameter must hold a Grouping<string, PrirorixCampus>,
            // or this cast throws.
            var grouping = (Grouping<string, PrirorixCampus>)((Button)sender).CommandParameter;
            list.ItemsSource = LocalViewModel.ToggleDisplay(grouping.Key);
        }

        /// <summary>
        /// Climbs the Parent chain until it reaches a ViewCell, returning null if none is found.
        /// </summary>
        async Task<ViewCell> getParentViewCell(Element clickedItem) {
            if (clickedItem == null) {
                return null;
            } else if (clickedItem is ViewCell) {
                return (ViewCell)clickedItem;
            } else {
                return await getParentViewCell(clickedItem?.Parent);
            }
        }

        async void Actions_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            if (e.PropertyName == "IsVisible") {
                var vcell = await getParentViewCell((Element)sender);
                // The row height is recomputed so showing or hiding the element resizes its row;
                // this is skipped when no ViewCell ancestor exists.
                vcell?.ForceUpdateSize();
            }
        }
    }
}
