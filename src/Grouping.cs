using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace FENTARO.StudentApp
{
    /// <summary>
    /// One group of a grouped ListView: its key, its items and whether it is open.
    /// </summary>
    public class Grouping<K, T> : ObservableCollection<T>
    {
        readonly string collapsedChar;
        readonly string expandedChar;

        public K Key { get; }

        public bool Expanded { get; set; }

        public string ToggleChar => Expanded ? expandedChar : collapsedChar;

        public Grouping(K key, IEnumerable<T> items, bool expanded = true, string collapsedChar = "+", string expandedChar = "-") : base(items)
        {
            Key = key;
            Expanded = expanded;
            this.collapsedChar = collapsedChar;
            this.expandedChar = expandedChar;
        }
    }
}
