/*
 * Checks page navigation. Home tiles open their page as the new root, the Apply Now page's web
 * buttons behave with no browser history, and the info pages toggle expandable sections and open
 * external addresses. Send takes several commands and returns the screen after the last one.
 */
namespace StudentApp.Tests
{
    public class NavigationTests
    {
        [Theory]
        [InlineData("splashlocator", "== Campus Locator ==")]
        [InlineData("splashapply", "== Apply Now ==")]
        [InlineData("splashradio", "== Prirorix Radio ==")]
        public async Task A_home_tile_opens_its_page_as_the_new_root(string tile, string title)
        {
            await using var session = await AppSession.StartAsync();

            // The tile names come from the theory data, one run per tile.
            var page = session.Send("tap " + tile);
            Assert.Contains(title, page);
            Assert.DoesNotContain("ERROR", page);
            // Back closes the app, which shows that the tile's page replaced Home as the root.
            Assert.Contains("APP CLOSED", session.Send("back"));   // Home is no longer beneath it
        }

        [Fact]
        public async Task Apply_now_shows_the_application_site_and_its_buttons_stay_without_browser_history()
        {
            await using var session = await AppSession.StartAsync();

            var page = session.OpenMenuItem("Apply Now!");
            Assert.Contains("WEB: http://apply.example/", page);
            // Each button is tried in turn. The page and its address stay unchanged, and nothing
            // external is opened.
            foreach (var button in new[] { "Forward >>", "<< Back" })
            {
                // no history: Forward does nothing, Back pops, but the page is the stack's root
                var after = session.Send("tap " + button);
                Assert.Contains("== Apply Now! ==\nWEB: http://apply.example/", after);
                Assert.DoesNotContain("OPEN:", after);
                Assert.DoesNotContain("ERROR", after);
            }
        }

        [Fact]
        public async Task Info_pages_toggle_their_sections_and_open_their_addresses()
        {
            await using var session = await AppSession.StartAsync();

            // The menu, the page and its link are tapped in one Send; only the last screen is
            // checked, for the opened address.
            Assert.Contains("OPEN: http://www.northfield-online.example/", session.Send("menu", "tap Digital Courses", "tap Browse digital courses"));

            session.OpenMenuItem("Free Software!");
            var who = session.Send("tap Who qualifies?");
            // Opening one section shows its text, while the other section stays collapsed with its
            // download button.
            Assert.Contains("[-]\n[Who qualifies?]\nEvery registered student", who);
            Assert.Contains("[+]\n[How do I get it?]\n[Download now]", who);
            // While the first section is open, the only "+" button on screen belongs to the
            // collapsed second section.
            var how = session.Send("tap +");   // the other section's +/- button
            Assert.Contains("[-]\n[How do I get it?]\nSign in to the portal", how);
            var shut = session.Send("tap Who qualifies?");
            // Tapping the first section's title again collapses it, and the second stays open.
            Assert.Contains("[+]\n[Who qualifies?]\n[-]", shut);
            Assert.Contains("OPEN: https://portal.office.com", session.Send("tap Download now"));

            Assert.Contains("OPEN: http://campusradio.example/", session.Send("menu", "tap Prirorix Radio", "tap image"));
        }
    }
}
