/*
 * Keeps a flat list of items (Details), groups derived from it and sorted by key (Groups), and a
 * view of those groups in which only expanded groups carry items (Display). Changes flow one way:
 * a change to Details, KeyPropertyName or Ordering rebuilds Groups through UpdateGroups, and
 * assigning Groups rebuilds Display through UpdateDisplay. Each rebuild replaces the whole
 * collection and then raises PropertyChanged for it, because the private setters only run the
 * rebuild chain. ToggleDisplay changes the expansion flags on Groups, collapsing every group other
 * than the toggled one, and rebuilds Display from them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;

namespace FENTARO.StudentApp
{
    public abstract class CollapsibleViewModel<T> : BaseViewModel, INotifyPropertyChanged
    {
        #region Backing Fields
        private ObservableCollection<T> _details = new ObservableCollection<T>();
        private ObservableCollection<Grouping<String, T>> _groups = new ObservableCollection<Grouping<string, T>>();
        private ObservableCollection<Grouping<string, T>> _display = new ObservableCollection<Grouping<string, T>>();
        private string _keyPropertyName;
        private IComparer<T> _ordering;
        private bool _expandByDefault;
        #endregion

        #region INPC
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Copies the event to a local before the null check, so a handler removed on another
        /// thread between the check and the call cannot cause a null invocation.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Returns true only when the value actually changed, so callers can skip a rebuild when
        /// the same value is assigned again.
        /// </summary>
        protected bool SetField<Tx>(ref Tx field, Tx value, string propertyName)
        {
            if (EqualityComparer<Tx>.Default.Equals(field, value)) return false;
            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }
        #endregion

        #region Getter/Setter
        /// <summary>
        /// Assigning a new list rebuilds Groups immediately but raises no PropertyChanged for
        /// Details itself.
        /// </summary>
        public ObservableCollection<T> Details
        {
            get
            {
                return _details;
            }
            set
            {
                _details = value;
                OnDetailUpdate(_details, null);
            }
        }
        public ObservableCollection<Grouping<string, T>> Groups
        {
            get
            {
                return _groups;
            }
            // Only UpdateGroups replaces Groups, and the assignment cascades into a rebuild of
            // Display.
            private set
            {
                _groups = value;
                OnGroupUpdate(_groups, null);
            }
        }
        public ObservableCollection<Grouping<string, T>> Display
        {
            get
            {
                return _display;
            }
            // Display ends the chain: OnDisplayUpdate does nothing, so assigning it triggers no
            // further work.
            private set
            {
                _display = value;
                OnDisplayUpdate(_display, null);
            }
        }

        public string KeyPropertyName
        {
            get { return _keyPropertyName; }
            set
            {
                // Rebuilds the groups only when the name actually changes.
                if (SetField(ref _keyPropertyName, value, "KeyPropertyName"))
                    OnKeyUpdate(this, null);
            }
        }


        public IComparer<T> Ordering
        {
            get { return _ordering; }
            set
            {
                // Assigning null while Ordering is already null changes nothing and triggers no
                // rebuild.
                if (SetField(ref _ordering, value, "Ordering"))
                    OnOrderUpdate(this, null);
            }
        }

        public bool ExpandByDefault
        {
            get { return _expandByDefault; }
            set
            {
                // Only stored here; the new value reaches the groups at the next rebuild of
                // Groups, not immediately.
                SetField(ref _expandByDefault, value, "ExpandByDefault");
            }
        }
        #endregion

        /// <summary>
        /// keyPropName names the member of T to group by; a null, empty or whitespace-only name
        /// throws ArgumentException before any state is set.
        /// </summary>
        public CollapsibleViewModel(string keyPropName, IComparer<T> ordering, bool expandByDefault = true)
        {
            if (string.IsNullOrWhiteSpace(keyPropName))
                throw new ArgumentException("The name of the property on which to group this collection on (the 'key') cannot be null or empty.", "keyPropName");

            // Setting the key first already runs a rebuild over the empty Details, with Ordering
            // still null at that point.
            KeyPropertyName = keyPropName;
            Ordering = ordering;
            ExpandByDefault = expandByDefault;

            // Replacing the three collections runs the rebuild chain again; the handlers below
            // attach to the Details and Groups collections created here.
            Details = new ObservableCollection<T>();
            Groups = new ObservableCollection<Grouping<string, T>>();
            Display = new ObservableCollection<Grouping<string, T>>();

            Details.CollectionChanged += OnDetailUpdate;
            Groups.CollectionChanged += OnGroupUpdate;
        }

        private void OnKeyUpdate(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateGroups(Details, KeyPropertyName, Ordering, ExpandByDefault);
        }

        private void OnOrderUpdate(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateGroups(Details, KeyPropertyName, Ordering, ExpandByDefault);
        }

        private void OnDetailUpdate(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateGroups(Details, KeyPropertyName, Ordering, ExpandByDefault);
        }

        private void OnGroupUpdate(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateDisplay(Groups);
        }

        private void OnDisplayUpdate(object sender, NotifyCollectionChangedEventArgs e)
        {            
        }

        private void UpdateGroups(ObservableCollection<T> details, string keyProp, IComparer<T> ordering, bool expandByDefault)
        {
            // Clearing first raises CollectionChanged on the current Groups where a handler is
            // attached, which rebuilds Display from an empty set before the assignment below
            // rebuilds it again.
            Groups.Clear();
            var result = BuildGroups(details, keyProp, ordering, expandByDefault);
            // Going through the private setter cascades into UpdateDisplay; the notification that
            // follows tells bindings that Groups itself was replaced.
            Groups = result;
            OnPropertyChanged("Groups");
        }

        private void UpdateDisplay(ObservableCollection<Grouping<string, T>> groupsCollection)
        {
            Display.Clear();
            var result = BuildDisplay(groupsCollection);
            Display = result;
            OnPropertyChanged("Display");
        }

        /// <summary>
        /// Sorts the items with ordering when one is given, groups them by the key built from
        /// keyProp, and orders the groups by the key's string form. GroupBy keeps items in source
        /// order, so ordering decides the order inside each group, while the group order is a
        /// string comparison: keys 9 and 10 come out as "10" then "9". Every group gets the same
        /// expanded flag.
        /// </summary>
        private static ObservableCollection<Grouping<string, T>> BuildGroups(ObservableCollection<T> detailsCollection, string keyProp, IComparer<T> ordering, bool expanded = true)
        {
            if (ordering != null)
            {
                try
                {
                    detailsCollection.Sort(ordering);
                }
                catch (Exception ex)
                {
                    // A sort failure is passed to ToToast as its message, and grouping still runs.
                    ex.Message.ToToast();
                }
            }

            return new ObservableCollection<Grouping<string, T>>(
                   detailsCollection
                        .AsQueryable()
                        .GroupBy(LinqHelper.GetColumnName<T>(keyProp))
                        .Select
                        (x => new Grouping<string, T>(x.Key.ToString(), x, expanded, "+", "-")).OrderBy(x => x.Key)
                    );
        }

        /// <summary>
        /// Builds a fresh group for each source group, with the same key and flag, and copies items
        /// only into the expanded ones. For example, A (3 items, expanded) and B (2 items,
        /// collapsed) yield A with 3 items and B present but empty. The source groups are not
        /// modified.
        /// </summary>
        private static ObservableCollection<Grouping<string, T>> BuildDisplay(ObservableCollection<Grouping<string, T>> groupsCollection)
        {
            var retVal = new ObservableCollection<Grouping<string, T>>();

            foreach (Grouping<string, T> item in groupsCollection)
            {
                var group = new Grouping<string, T>(item.Key, new List<T>(), item.Expanded, "+", "-");

                if (item.Expanded)
                    foreach (T t in item)
                        group.Add(t);

                retVal.Add(group);
            }

            return retVal;
        }

        /// <summary>
        /// The group whose key equals keyToToggle (an ordinal string comparison) flips, and every
        /// other expanded group collapses. For example, with A expanded, toggling B leaves B
        /// expanded and A collapsed, and toggling B again collapses all groups. A key with no match
        /// collapses everything.
        /// </summary>
        public ObservableCollection<Grouping<string, T>> ToggleDisplay(string keyToToggle)
        {
            foreach (var group in Groups)
            {
                if (group.Key == keyToToggle)
                    group.Expanded = !group.Expanded;
                else if (group.Expanded)
                    group.Expanded = false;
            }

            //Refresh
            UpdateDisplay(BuildDisplay(Groups));

            // Returns the collection that UpdateDisplay just assigned. UpdateDisplay runs
            // BuildDisplay again on the copy passed in, and because collapsed copies are already
            // empty, the result matches a build from Groups.
            return Display;
        }

    }
}
