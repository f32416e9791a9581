/*
 * Drives the student app end to end through a scripted phone session. Each test starts its own
 * session, sends taps, typed text and alert answers, and checks the returned screen text along
 * with the static Settings flags that sign-in sets. The tests cover custom, college and Facebook
 * sign-in, log-out, the upgrade prompt, and a stored token the backend stops accepting. The last
 * test calls the custom sign-in view model directly to check how it words each kind of failure.
 * Settings, Keys and CrossConnectivity are static, so each assertion reads shared state left by
 * the earlier steps of its test.
 */
using FENTARO.StudentApp;
using Plugin.Connectivity;

namespace StudentApp.Tests
{
    public class SignInTests
    {
        [Fact]
        public async Task Custom_sign_in_refuses_a_wrong_password_then_signs_in_and_My_Account_shows_the_signed_in_state()
        {
            await using var session = await AppSession.StartAsync();

            // OpenMenuItem returns the page text; signed out, My Account lists all three sign-in
            // choices and no log-out button.
            var choices = session.OpenMenuItem("My Account");
            foreach (var choice in new[] { "[Sign in with my college account]", "[Sign in with Facebook]", "[Sign in with a Prirorix account]" })
                Assert.Contains(choice, choices);
            Assert.DoesNotContain("[Log out]", choices);

            // Send runs its steps in order and returns the screen after the last one, so the
            // refusal alert is in this text.
            var refused = session.Send("tap Prirorix account", "type tbUsername " + AppSession.Guest, "type tbPassword wrong", "tap Sign in");
            Assert.Contains("ALERT: Login failed, please check your username or password and try again.", refused);
            // Dismissing the alert leaves the Welcome page, and no custom sign-in is recorded.
            Assert.Contains("== Welcome! ==", session.Send("answer Ok"));
            Assert.False(Settings.AuthAsCustom);

            // Only the password is retyped, so the username from the refused attempt must still be
            // in its field.
            Assert.Contains("== Notifications ==", session.Send("type tbPassword " + AppSession.GuestPassword, "tap Sign in"));
            Assert.Contains("== Prirorix City Campus ==", session.Send("tap Not now"));
            // Declining notifications still completes registration.
            Assert.True(Settings.AuthAsCustom && Settings.RegistrationComplete);

            var account = session.OpenMenuItem("My Account");
            foreach (var part in new[] { "You are signed in.", "btnEnablePush: off", "[Log out]", "[Upgrade to my college account]" })
                Assert.Contains(part, account);
            Assert.DoesNotContain("[Sign in with", account);
        }

        [Theory]
        [InlineData("college account", AppSession.Student, true)]
        [InlineData("Facebook", AppSession.Guest, false)]
        public async Task College_and_Facebook_sign_in_through_the_sign_in_service_and_only_a_college_student_opens_My_Results(string choice, string user, bool student)
        {
            await using var session = await AppSession.StartAsync();

            // The answer step picks the user at the sign-in service's prompt, so one script serves
            // both rows: the student row expects AuthAsStudent and the Facebook row AuthAsSocial.
            Assert.Contains("== Notifications ==", session.Send("menu", "tap My Account", "tap " + choice, "tap Sign in", "answer " + user));
            Assert.Equal((student, !student), (Settings.AuthAsStudent, Settings.AuthAsSocial));
            Assert.Contains("== Prirorix City Campus ==", session.Send("tap Not now"));

            var results = session.OpenMenuItem("My Results");
            // 20240001 appears only in a college student's results; anyone else gets the roadblock
            // text.
            Assert.Equal(student, results.Contains("20240001"));
            Assert.Equal(!student, results.Contains("only available to authenticated"));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public async Task Log_out_from_My_Account_or_Settings_clears_the_sign_in_and_returns_home(bool fromSettings)
        {
            await using var session = await AppSession.StartAsync();
            session.SignInAsCollegeStudent();

            // A college student is offered no Upgrade button.
            Assert.DoesNotContain("[Upgrade", session.OpenMenuItem("My Account"));
            // Log out is on both My Account and Settings, and either way leads home.
            if (fromSettings)
                Assert.Contains("== Settings ==", session.Send("tap Settings"));
            Assert.Contains("== Prirorix City Campus ==", session.Send("tap Log out"));

            // Logging out must clear the token as well as the flags.
            Assert.Null(Settings.AzureAuthToken);
            Assert.False(Settings.AuthAsStudent || Settings.RegistrationComplete);
            Assert.Contains("[Sign in with my college account]", session.OpenMenuItem("My Account"));
        }

        [Fact]
        public async Task Upgrade_asks_first_then_logs_out_and_opens_the_college_sign_in()
        {
            await using var session = await AppSession.StartAsync();
            session.SignInAsGuest();
            session.OpenMenuItem("My Account");

            // Upgrade warns first, and answering No keeps the custom sign-in.
            Assert.Contains("ALERT: You will be logged out", session.Send("tap Upgrade"));
            Assert.Contains("You are signed in.", session.Send("answer No"));
            Assert.True(Settings.AuthAsCustom);

            // Yes logs out before the college sign-in page opens.
            session.Send("tap Upgrade", "answer Yes");
            Assert.False(Settings.AuthAsCustom);
            Assert.Contains("SIGN IN (myprirorix)", session.Send("tap Sign in"));
        }

        [Fact]
        public async Task A_stored_custom_sign_in_the_server_no_longer_accepts_asks_for_the_password_again()
        {
            await using var session = await AppSession.StartAsync();
            session.SignInAsGuest();
            session.OpenMenuItem("Competitions");

            // Kept so the test can prove that signing in again issued a new token.
            var oldToken = Settings.AzureAuthToken;
            // After the restart the backend rejects the stored token, so the next refresh lands on
            // Authenticating instead of loading.
            await session.RestartBackendAsync();
            var asked = session.Send("tap Refresh");
            Assert.Contains("== Authenticating ==", asked);
            Assert.Contains("Please sign in again.", asked);

            // Re-entering the credentials returns to Competitions without the not-authenticated
            // message.
            var back = session.Send("type tbUsername " + AppSession.Guest, "type tbPassword " + AppSession.GuestPassword, "tap Sign in");
            Assert.Contains("== Competitions ==", back);
            Assert.DoesNotContain("Please check you are authenticated", back);
            Assert.NotEqual(oldToken, Settings.AzureAuthToken);
        }

        /// <summary>
        /// What the sign-in pages show when a custom sign-in fails other than by a refusal (401, the
        /// first test): any other answer, and no connection.
        /// </summary>
        [Fact]
        public async Task Custom_sign_in_tells_a_refusal_from_other_failures_and_from_being_offline()
        {
            // No phone is started; the view model is called directly.
            await using var session = await AppSession.StartAsync(startPhone: false);
            var vm = new CustomAuthenticationViewModel();

            // A path the backend does not serve gives an answer other than 401, which yields the
            // generic error.
            Keys.AzureDomain = session.BackendUrl + "missing/";
            Assert.False(await vm.Authenticate(AppSession.Guest, AppSession.GuestPassword));
            Assert.Equal("An unexpected error occured", vm.Error);

            // Going offline must produce a different message than a server failure.
            CrossConnectivity.Current.IsConnected = false;
            Assert.False(await vm.Authenticate(AppSession.Guest, AppSession.GuestPassword));
            Assert.Equal("No Internet Connection", vm.Error);
        }
    }
}
