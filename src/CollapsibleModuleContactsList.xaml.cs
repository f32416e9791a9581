using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Microsoft.WindowsAzure.MobileServices;

namespace FENTARO.StudentApp
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class CollapsibleModuleContactsList : ContentPage
	{
        private CollapsibleModuleContactsViewModel LocalViewModel = new CollapsibleModuleContactsViewModel("ModuleName", new ModuleContactDefaultComparer(), false);

		public CollapsibleModuleContactsList ()
		{
			Initialize();
		}

		//This is the same idea as the constructor, but it is async, because we need to go talk to Azure.
		protected async void Initialize()
		{
			InitializeComponent ();

			//Need to set this in order to be able to bind the viewmodel to the view.
			BindingContext = LocalViewModel;

			//set up the listeners.
			list.ItemSelected += List_ItemSelected;

			//when the view model says IsBusy has changed, then we need to update the view accordingly.
			LocalViewModel.IsBusyChanged += LocalViewModel_IsBusyChanged;

			//start the whole process going.
			LocalViewModel.GetContacts(false);
		}

		/// <summary>
		/// if the view model says that IsBusy has Changed, we need to redraw the view.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void LocalViewModel_IsBusyChanged(object sender, EventArgs e)
		{
            list.IsRefreshing = LocalViewModel.IsBusy;
		}

		/// <summary>
		/// this method mans the fact that 1 and only 1 result can be selected.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void List_ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			// Group headers and other objects are ignored; only a contact can become the one
			// selected item.
			if (e.SelectedItem is ModuleContact) {
				//set the selected one to selected.
				((ModuleContact)e.SelectedItem).isSelected = true;
				//go through and make sure all the others are seelcted = false;
				foreach (ModuleContact r in LocalViewModel.Details.Where(x => x != e.SelectedItem)) {
					r.isSelected = false;
				}
			}
		}


		/// <summary>
		/// if a header gets tapped, we need to make sure we swap the view of the contacts under that.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Header_Tapped(object sender, EventArgs e)
		{
			// CommandParameter is bound to the header's own group, so both header buttons pass the
			// same group and either one toggles it. The cast assumes only header buttons raise
			// this handler.
			Grouping<string, ModuleContact> g = (Grouping<string, ModuleContact>)((Button)sender).CommandParameter;
			// ToggleDisplay rebuilds Display, and the list's binding to Display redraws it with that
			// group's contacts shown or hidden. Setting ItemsSource here would drop that binding, so
			// a later pull would no longer reach the list.
			LocalViewModel.ToggleDisplay(g.Key);
		}

		#region Size Fixing Methods

		/// <summary>
		/// recursvely search all the parents to find the parent viewcell. We need this to easily fix the size issue when we hide the actions and content.
		/// </summary>
		/// <param name="clickedItem"></param>
		/// <returns></returns>
		private async Task<ViewCell> getParentViewCell(Element clickedItem)
		{
			// Reaching the top of the tree without finding a ViewCell returns null, and the caller
			// then skips the resize.
			if (clickedItem == null)
				return null;

			if (clickedItem is ViewCell)
				return (ViewCell)clickedItem;

			return await getParentViewCell(clickedItem?.Parent);

		}

		/// <summary>
		/// when the actions object chnages and it sees it is visible, it has to find the parent viewcell and tell it to repaint itself, or we have a size issue.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private async void Actions_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "IsVisible")
			{
				// The sender is the actions StackLayout inside the item template, so walking its
				// parents reaches the item's ViewCell.
				var parentViewCell= await this.getParentViewCell((Element)sender);
				// With HasUnevenRows on, the row keeps its old height until ForceUpdateSize is
				// called, so showing or hiding the email action would otherwise be clipped or
				// leave a gap.
				if (parentViewCell != null)
					parentViewCell.ForceUpdateSize();
			}
		}

		#endregion
	}
}
