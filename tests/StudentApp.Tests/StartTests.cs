namespace StudentApp.Tests
{
    public class StartTests
    {
        [Fact]
        public async Task App_opens_on_home_with_its_menu_and_back_at_the_root_closes_it()
        {
            await using var session = await AppSession.StartAsync();

            var home = session.Phone.Screen();
            Assert.Contains("(image: splashlocator.png) <tap>", home);

            var menu = session.Send("menu");
            foreach (var title in new[] { "Home", "My Account", "Campus Locator", "My Results", "Module Contacts", "Competitions", "Apply Now!", "Digital Courses", "Free Software!", "Prirorix Radio" })
                Assert.Contains(title, menu);

            session.Send("tap My Account", "tap Prirorix account");
            Assert.Contains("== Welcome! ==", session.Phone.Screen());
            Assert.Contains("== My Account ==", session.Send("back"));
            Assert.Contains("APP CLOSED", session.Send("back"));
            Assert.True(session.Phone.Closed);
        }
    }
}
