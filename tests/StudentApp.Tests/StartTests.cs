/*
 * Checks what the app shows at start. It covers the home page and back-button behaviour, and each
 * menu item opening its own page. Results and contacts stay held back until a college student
 * signs in. Backend app settings must reach Settings even when the thread pool is busy at launch.
 */
using System.Text.Json.Nodes;
using FENTARO.StudentApp;

namespace StudentApp.Tests
{
    public class StartTests
    {
        /// <summary>
        /// Each title is opened from the menu and must appear as that page's heading.
        /// </summary>
        static readonly string[] MenuTitles = { "Home", "My Account", "Campus Locator", "My Results", "Module Contacts", "Competitions", "Apply Now!", "Digital Courses", "Free Software!", "Prirorix Radio" };
        /// <summary>
        /// Text on pages that need a signed-in college student.
        /// </summary>
        const string Roadblock = "only available to authenticated";

        [Fact]
        public async Task App_opens_on_home_with_its_menu_and_back_at_the_root_closes_it()
        {
            await using var session = await AppSession.StartAsync();

            var home = session.Phone.Screen();
            Assert.Contains("(image: splashlocator.png) <tap>", home);

            // Back from Welcome returns to My Account; a second back at the root closes the app.
            session.Send("menu", "tap My Account", "tap Prirorix account");
            Assert.Contains("== Welcome! ==", session.Phone.Screen());
            Assert.Contains("== My Account ==", session.Send("back"));
            Assert.Contains("APP CLOSED", session.Send("back"));
        }

        [Fact]
        public async Task Each_menu_item_opens_its_page_and_results_and_contacts_wait_for_a_registered_college_student()
        {
            await using var session = await AppSession.StartAsync();

            foreach (var title in MenuTitles)
            {
                var page = session.OpenMenuItem(title);
                Assert.Contains("== " + title + " ==", page);
                // Exactly these two pages show the roadblock before sign-in.
                Assert.Equal(title == "My Results" || title == "Module Contacts", page.Contains(Roadblock));
                Assert.DoesNotContain("ERROR", page);
            }

            session.SignInAsCollegeStudent();
            Assert.Contains("20240001", session.OpenMenuItem("My Results"));
            var contacts = session.OpenMenuItem("Module Contacts");
            Assert.Contains("== Module Contacts ==", contacts);
            Assert.DoesNotContain(Roadblock, contacts);
        }

        [Fact]
        public async Task The_backends_featured_menu_item_is_the_first_screen_on_a_busy_phone_and_the_app_settings_are_stored()
        {
            var data = JsonNode.Parse(AppSession.SampleData);
            // The sample data gets appSettings replaced, so the backend reports item 5 as
            // featured; the test expects it to open Campus Locator.
            data["appSettings"] = new JsonObject { ["MEEnabled"] = true, ["FeaturedItem"] = 5 };
            await using var session = await AppSession.StartAsync(data.ToJsonString(), startPhone: false);

            // A busy phone: the pool's threads are taken for a while, so the start's settings request begins late.
            var busy = Enumerable.Range(0, 32).Select(_ => Task.Run(() => Thread.Sleep(1500))).ToArray();
            // Launch follows the pool saturation, so the first screen only shows the featured page
            // if start waits for the late settings request.
            session.Launch();
            var screen = session.Phone.Screen();
            Assert.Contains("== Campus Locator ==", screen);
            Assert.Contains("# [+] | [Gauteng]", screen);
            Assert.True(Settings.MEEnabled);
            Assert.Equal(5, Settings.FeaturedMenuItem);
            // Waits for the busy tasks so they do not outlive the test.
            await Task.WhenAll(busy);
        }
    }
}
