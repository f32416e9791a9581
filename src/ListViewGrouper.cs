/*
 * Keeps a flat list of items, a grouping of it keyed by one property, and a display copy of that
 * grouping in which only expanded groups carry their items, all as observable collections for a
 * grouped list view. Changes flow one way: a change to Details, KeyPropertyName or Ordering
 * rebuilds Groups through BuildGroups, and a change to Groups rebuilds Display through
 * BuildDisplay. The three collection instances are created once and refilled in place, so bindings
 * to them stay valid. ToggleDisplay flips one group's Expanded flag, collapses the rest and
 * rebuilds Display.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Linq;
using System.Linq.Expressions;

namespace FENTARO.StudentApp
{
    public class ListViewGrouper<T> : INotifyPropertyChanged
    {
        // ObservableCollections to power grouped ListView
        ObservableCollection<T> _details = new ObservableCollection<T> ();
        /// <summary>
        /// One Grouping per distinct key value, each holding all matching items; Display is derived
        /// from it.
        /// </summary>
        ObservableCollection<Grouping<string, T>> _groups = new ObservableCollection<Grouping<string, T>> ();
        /// <summary>
        /// Mirrors _groups group by group, but collapsed groups hold no items, so only their header
        /// shows.
        /// </summary>
        ObservableCollection<Grouping<string, T>> _display = new ObservableCollection<Grouping<string, T>> ();

        public event PropertyChangedEventHandler PropertyChanged;

        public ObservableCollection<T> Details {
            get { return _details; }
            // Refills the existing instance instead of replacing it, so the CollectionChanged
            // subscription made in the constructor and any binding survive.
            set {
                if (_details != null) {
                    _details.Clear ();
                } else {
                    _details = new ObservableCollection<T>();
                }
                foreach (var item in value) {
                    // An item whose Add throws is skipped with a toast, and the remaining items
                    // still load.
                    try {
                        _details.Add(item);
                    } catch (Exception e) {
                        "There was an error loading a record.".ToToast(ToastNotificationType.Info);
                    }
                }
                // Once the constructor has subscribed, the Clear and each Add already regrouped;
                // this call adds one more regroup, so assigning three items regroups five times,
                // and an empty value still regroups once.
                OnDetailUpdate (_details, null);
            }
        }

        public ObservableCollection<Grouping<string, T>> Groups {
            get { return _groups; }
            // Same refill pattern as Details; each Clear and Add reaches OnGroupUpdate, which
            // rebuilds Display.
            private set {
                if (_groups != null) {
                    _groups.Clear ();
                } else {
                    _groups = new ObservableCollection<Grouping<string, T>> ();
                }
                foreach (var item in value) {
                    _groups.Add (item);
                }
                OnGroupUpdate (_groups, null);
            }
        }
        public ObservableCollection<Grouping<string, T>> Display {
            get { return _display; }
            // OnDisplayUpdate has no body, so refilling Display triggers nothing further.
            private set {
                if (_display != null) {
                    _display.Clear ();
                } else {
                    _display = new ObservableCollection<Grouping<string, T>> ();
                }
                foreach (var item in value) {
                    _display.Add (item);
                }
                OnDisplayUpdate (_display, null);
            }
        }

        // Property on which to group this dataset
        string _keyPropertyName;
        /// <summary>
        /// Changing KeyPropertyName or Ordering regroups at once. Changing ExpandByDefault only
        /// raises PropertyChanged; it applies on the next Details change.
        /// </summary>
        public string KeyPropertyName {
            get { return _keyPropertyName; }
            // SetField returns false for an equal value, so assigning the current key does not
            // regroup.
            set { if (SetField (ref _keyPropertyName, value)) OnKeyUpdate (this, null); }
        }

        // Should we sort the Details list by another column (eg. sorting a Team list by points)
        IComparer<T> _ordering;
        public IComparer<T> Ordering {
            get { return _ordering; }
            // Regroups only when the new comparer differs by default equality; null turns sorting
            // off.
            set { if (SetField (ref _ordering, value)) OnOrderUpdate (this, null); }
        }

        bool _expandByDefault;
        public bool ExpandByDefault {
            get { return _expandByDefault; }
            // Groups already built keep their own Expanded flag.
            set { SetField (ref _expandByDefault, value); }
        }

        public ListViewGrouper (string keyPropName, IComparer<T> ordering, bool expandByDefault = true)
        {
            // Key property cannot be null
            if (string.IsNullOrWhiteSpace(keyPropName)) {
                // Checked before any assignment because every regroup builds its key expression
                // from this name.
                throw new ArgumentException("The name of the property on which to group this collection on (the 'key') cannot be null or empty.", "keyPropName");
            }
			
			// Setting the key regroups Details, which holds nothing yet, so ExpandByDefault being
			// assigned afterwards has no effect on these empty groups.
			KeyPropertyName = keyPropName;
			Ordering = ordering;
            ExpandByDefault = expandByDefault;
            // Refills the field-initialised instances with nothing rather than replacing them; the
            // subscriptions below attach to those same instances.
            Details = new ObservableCollection<T> ();
            Groups = new ObservableCollection<Grouping<string, T>>();
            Display = new ObservableCollection<Grouping<string, T>>();
            // From here on every Add, Remove or Clear on Details regroups everything.
            Details.CollectionChanged += OnDetailUpdate;
            // Each change to Groups rebuilds Display, including each Add inside UpdateGroups, so a
            // regroup into N groups rebuilds Display N + 1 times.
            Groups.CollectionChanged += OnGroupUpdate;
        }

        void OnKeyUpdate (object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            UpdateGroups (Details, KeyPropertyName, Ordering, ExpandByDefault);
        }

        void OnOrderUpdate (object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            UpdateGroups (Details, KeyPropertyName, Ordering, ExpandByDefault);
        }

        void OnDetailUpdate (object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            UpdateGroups (Details, KeyPropertyName, Ordering, ExpandByDefault);
        }

        void OnGroupUpdate (object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            UpdateDisplay (Groups);
        }

        void OnDisplayUpdate (object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Copies the delegate to a local first, so a handler removed between the null check and
        /// the call cannot cause a NullReferenceException.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null) {
            var handler = PropertyChanged;
            if (handler != null) {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Declares its own T, which hides the class's T. Returns whether the value changed, and
        /// the setters regroup only on true; CallerMemberName supplies the calling property's name.
        /// </summary>
        protected bool SetField<T> (ref T field, T value, [CallerMemberName] string propertyName = null) {
            if (EqualityComparer<T>.Default.Equals (field, value)) return false;
            field = value;
            OnPropertyChanged (propertyName);
            return true;
        }
        /// <summary>
        /// Clearing Details already regroups to an empty Groups and so empties Display; the next
        /// two calls then act on empty collections.
        /// </summary>
        public void Clear ()
        {
            Details.Clear ();
            Groups.Clear ();
            Display.Clear ();
        }

        // Build a new Object Collection to power the grouped ListView
        void UpdateGroups(ObservableCollection<T> details, string keyProp, IComparer<T> ordering, bool expandByDefault)
        {
            // Refills in place rather than assigning Groups, so each Clear and Add also reaches
            // OnGroupUpdate.
            Groups.Clear ();
            ListViewGrouper<T>.BuildGroups(details, keyProp, ordering, expandByDefault).ForEach (x => {

                Groups.Add(x);
            });
            OnPropertyChanged("Groups");
        }

        void UpdateDisplay(ObservableCollection<Grouping<string, T>> groupsCollection)
        {
            Display.Clear ();
            ListViewGrouper<T>.BuildDisplay(groupsCollection).ForEach (x => {
                Display.Add(x);
            });
            OnPropertyChanged("Display");
        }

        /// <summary>
        /// Static: it reads only its arguments. A failing sort is shown as a toast and grouping
        /// continues.
        /// </summary>
        static ObservableCollection<Grouping<string, T>> BuildGroups (ObservableCollection<T> detailsCollection, string keyProp, IComparer<T> ordering, bool expanded = true)
        {
            //use linq to perform queries in new Collection
            if (ordering != null) {
                try {
                    detailsCollection.Sort(ordering);
                } catch (Exception e) {
                    e.Message.ToToast(ToastNotificationType.Info);
                }
            }

            // The key is turned into a string with ToString, which needs a non-null key value, and
            // groups are ordered by that string, not by the original value: integer keys 9 and 10
            // come out as "10" then "9". Each group starts with Expanded set to expanded and the
            // labels "+" and "-".
            var groupsCollection = detailsCollection
                .AsQueryable()
                .GroupBy(LinqHelper.GetColumnName<T>(keyProp))
                .Select(x => new Grouping<string, T>(x.Key.ToString(), x, expanded, "+", "-"))
                .OrderBy(x => x.Key);

            return new ObservableCollection<Grouping<string, T>>(groupsCollection);
        }

        /// <summary>
        /// Builds fresh Grouping objects each call, so the result shares no group instances with
        /// Groups; a collapsed group is kept with an empty item list so its header still shows.
        /// </summary>
        static ObservableCollection<Grouping<string, T>> BuildDisplay(ObservableCollection<Grouping<string, T>> groupsCollection)
        {
            var displayCollection = new ObservableCollection<Grouping<string, T>>();
            foreach (var item in groupsCollection) {
                var group = new Grouping<string, T>(item.Key, new List<T>(), item.Expanded, "+", "-");
                if (item.Expanded) {
                    foreach (var x in item) {
                        group.Add(x);
                    }        
                } 
                displayCollection.Add(group);
            }
            return displayCollection;
        }

        /// <summary>
        /// Works like an accordion: the matching group flips and every other group collapses, so at
        /// most one is open afterwards. With A open and B closed, ToggleDisplay("B") leaves B open
        /// and A closed; a second call closes B. An unknown key collapses everything. The returned
        /// collection is the same Display instance, already refilled.
        /// </summary>
        public ObservableCollection<Grouping<string, T>> ToggleDisplay(string keyToToggle)
        {
            foreach (var item in Groups) {
                if (item.Key == keyToToggle) {
                    item.Expanded = !item.Expanded;
                } else {
                    item.Expanded = false;
                }
            }
            // Changing Expanded does not change the Groups collection itself, so no
            // CollectionChanged fires and Display has to be rebuilt here explicitly.
            UpdateDisplay (ListViewGrouper<T>.BuildDisplay (Groups));
            return Display;
        }

        public override string ToString ()
        {
            return "ListViewGrouper";
        }
    }
}
