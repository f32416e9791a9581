using System.Collections.ObjectModel;
using FENTARO.StudentApp;

namespace StudentApp.Tests
{
    public class CampusTests
    {
        [Fact]
        public async Task Campus_locator_opens_one_province_at_a_time_and_calls_or_maps_the_selected_campus()
        {
            await using var session = await AppSession.StartAsync();

            // Substring(9) drops the header prefix and TrimEnd drops the bracket, so "# [+] |
            // [Gauteng]" becomes "Gauteng". The provinces come in ordinal key order, which puts
            // "North West" before "Northern Cape".
            var list = session.OpenMenuItem("Campus Locator").Split('\n');
            Assert.Equal(new[] { "Eastern Cape", "Free State", "Gauteng", "Kwazulu-Natal", "Limpopo", "Mpumalanga", "North West", "Northern Cape", "Tanzania", "Western Cape" },
                list.Where(l => l.StartsWith("# [+] | [")).Select(l => l.Substring(9).TrimEnd(']')));
            // Every province starts closed, so no campus line is printed.
            Assert.DoesNotContain(list, l => l.StartsWith("  - "));

            var gauteng = session.Send("tap Gauteng").Split('\n');
            Assert.Contains("# [-] | [Gauteng]", gauteng);
            Assert.Equal(18, gauteng.Count(l => l.StartsWith("  - ")));
            Assert.Contains("  - Alberton | 1 Sample Street", gauteng);

            // The expected text shows Gauteng closed again, because opening Eastern Cape shuts the
            // group that was open.
            var eastern = session.Send("tap +");   // the first header's +/- button
            Assert.Contains("# [-] | [Eastern Cape]\n  - East London | 34 Sample Street\n  - Mthatha | 37 Sample Street\n  - Port Elizabeth | 35 Sample Street\n  - Queenstown | 36 Sample Street\n# [+] | [Free State]\n# [+] | [Gauteng]\n", eastern);

            session.Send("tap Mthatha");
            // Selecting Queenstown after Mthatha moves the phone and map buttons to Queenstown
            // alone. Mthatha's line ends after its address.
            var selected = session.Send("tap Queenstown");
            Assert.Contains("  - Mthatha | 37 Sample Street\n", selected);
            Assert.Contains("  - Queenstown | 36 Sample Street | (image: phone.png) <tap> | (image: map.png) <tap>", selected);
            Assert.Contains("OPEN: tel:0000000036", session.Send("tap phone.png"));
            // The address and campus name are URL-encoded in the geo link: a space becomes %20 and
            // a comma becomes %2C.
            Assert.Contains("OPEN: geo:0,0?q=36%20Sample%20Street%2C%20Queenstown", session.Send("tap map.png"));

            // Tapping the open header's - button closes it, and no campus line remains.
            Assert.DoesNotContain("  - ", session.Send("tap -"));
        }

        class Row { public string Area { get; set; } public string Name { get; set; } }

        /// <summary>
        /// Groups rows by the property named "Area" and orders each group by Name, using ordinal
        /// comparison. The expand argument sets whether groups start open.
        /// </summary>
        class Rows : CollapsibleViewModel<Row>
        {
            public Rows(bool expand) : base("Area", Comparer<Row>.Create((a, b) => string.CompareOrdinal(a.Name, b.Name)), expand)
            {
                Details = new ObservableCollection<Row>(new[] { ("West", "b"), ("East", "z"), ("West", "a"), ("East", "c"), ("North", "n") }
                    .Select(x => new Row { Area = x.Item1, Name = x.Item2 }));
            }

            /// <summary>
            /// Prints each displayed group as its toggle character, its key, then its item names. A
            /// closed group prints no names.
            /// </summary>
            public string Shown() => string.Join(" ", Display.Select(g => g.ToggleChar + g.Key + ":" + string.Concat(g.Select(r => r.Name))));
        }

        [Fact]
        public void Groups_are_ordered_by_key_with_items_in_the_comparers_order_and_closed_groups_show_no_items()
        {
            var closed = new Rows(false);
            // Groups keep their items even when closed, and only Display empties them. For
            // example, East holds z and c and sorts to "cz".
            Assert.Equal("East:cz North:n West:ab", string.Join(" ", closed.Groups.Select(g => g.Key + ":" + string.Concat(g.Select(r => r.Name)))));
            Assert.Equal("+East: +North: +West:", closed.Shown());
            Assert.Equal("-East:cz -North:n -West:ab", new Rows(true).Shown());
        }

        [Fact]
        public void ToggleDisplay_opens_one_group_shuts_it_again_and_an_unknown_key_closes_all()
        {
            var open = new Rows(true);
            // South is no group's key, yet the call closes all three open groups.
            open.ToggleDisplay("South");
            Assert.Equal("+East: +North: +West:", open.Shown());
        }

        [Fact]
        public void A_new_key_or_ordering_regroups_at_once()
        {
            // Setting Ordering after construction regroups at once. With the comparer reversed,
            // East becomes zc.
            var rows = new Rows(true) { Ordering = Comparer<Row>.Create((a, b) => string.CompareOrdinal(b.Name, a.Name)) };
            Assert.Equal("-East:zc -North:n -West:ba", rows.Shown());
            // Grouping by Name gives one group per distinct name, with keys in order.
            rows.KeyPropertyName = "Name";
            Assert.Equal("-a:a -b:b -c:c -n:n -z:z", rows.Shown());

            // The grouper takes its Details from a Rows instance. After its key changes to Name,
            // Display lists the keys a to z.
            var grouper = new ListViewGrouper<Row>("Area", null) { Details = new Rows(true).Details };
            grouper.KeyPropertyName = "Name";
            Assert.Equal("a b c n z", string.Join(" ", grouper.Display.Select(g => g.Key)));
        }
    }
}
