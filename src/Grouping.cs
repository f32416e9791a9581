using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace FENTARO.StudentApp
{
    /// <summary>
    /// One group of a grouped ListView: its key, its items and whether it is open.
    /// </summary>
    public class Grouping<K, T> : ObservableCollection<T>
    {
        readonly string collapsedChar;
        readonly string expandedChar;
        bool expanded;

        public K Key { get; }

        public bool Expanded
        {
            get { return expanded; }
            set
            {
                if (expanded == value)
                    return;
                expanded = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Expanded)));
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(ToggleChar)));
            }
        }

        public string ToggleChar => Expanded ? expandedChar : collapsedChar;

        public Grouping(K key, IEnumerable<T> items, bool expanded = true, string collapsedChar = "+", string expandedChar = "-") : base(items)
        {
            Key = key;
            this.expanded = expanded;
            this.collapsedChar = collapsedChar;
            this.expandedChar = expandedChar;
        }
    }
}
