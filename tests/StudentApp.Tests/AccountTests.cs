using FENTARO.StudentApp;
using Plugin.Connectivity;

namespace StudentApp.Tests
{
    public class AccountTests
    {
        const string Strong = "Strong#Pass1";

        [Fact]
        public async Task Create_account_shows_field_errors_as_typed_and_creates_the_account_once_the_form_is_valid()
        {
            await using var session = await AppSession.StartAsync();
            // Reaching the form takes four screens, and the button is already disabled while every
            // field is empty.
            Assert.Contains("[Create account] (disabled)", session.Send("menu", "tap My Account", "tap Prirorix account", "tap Create an account"));

            Assert.Contains("Please enter a valid email address.", session.Send("type tbUsername pat.new"));
            Assert.DoesNotContain("valid email", session.Send("type tbUsername pat.new@example.com", "type tbFirstName Pat", "type tbLastName New"));
            Assert.Contains("Password must be stronger", session.Send("type tbPassword weak"));
            // The new password is strong, but a confirmation that differs still gets its own error
            // and keeps the button disabled.
            var differ = session.Send("type tbPassword " + Strong, "type tbConfirmPassword Other#Pass1");
            Assert.Contains("Passwords do not match.", differ);
            Assert.Contains("[Create account] (disabled)", differ);

            var valid = session.Send("type tbConfirmPassword " + Strong);
            Assert.DoesNotContain("Passwords do not match.", valid);
            Assert.DoesNotContain("(disabled)", valid);
            Assert.Contains("ALERT: Your account is created, you may now sign in!", session.Send("tap Create account"));

            // Answering Ok closes the alert and returns to the Welcome screen. Signing in there
            // with the new credentials lands on Notifications, which proves the backend stored the
            // account.
            Assert.Contains("== Welcome! ==", session.Send("answer Ok"));
            Assert.Contains("== Notifications ==", session.Send("type tbUsername pat.new@example.com", "type tbPassword " + Strong, "tap Sign in"));
        }

        /// <summary>
        /// In both rows the form is invalid, yet none of the four checked fields lists an error. An
        /// empty required value here makes Validate false without adding a message.
        /// </summary>
        [Theory]
        [InlineData("pat@example.com", "", Strong, Strong, false, null)]
        [InlineData("pat@example.com", "Pat", Strong, "", false, null)]
        public void Account_form_is_valid_only_with_every_required_field_a_strong_password_and_its_confirmation(string username, string firstName, string password, string confirm, bool valid, string error)
        {
            var vm = new PrirorixUserViewModel();
            vm.User.Username.Value = username;
            vm.User.FirstName.Value = firstName;
            vm.User.LastName.Value = "New";
            vm.User.Password.Value = password;
            vm.User.ConfirmPassword.Value = confirm;

            Assert.Equal(valid, vm.Validate());
            Assert.Equal(valid, vm.IsValid);
            var errors = new[] { vm.User.Username, vm.User.FirstName, vm.User.Password, vm.User.ConfirmPassword }.SelectMany(f => f.Errors);
            Assert.Equal(error == null ? new string[0] : new[] { error }, errors);
        }

        [Fact]
        public async Task Create_account_reports_the_backends_message_other_failures_and_being_offline()
        {
            // No phone is started because the view model is called directly. The backend is still
            // up, and Keys already points at it.
            await using var session = await AppSession.StartAsync(startPhone: false);
            var vm = new PrirorixUserViewModel();
            vm.User.Username.Value = AppSession.Guest;
            vm.User.Password.Value = Strong;

            // The guest is in the sample data, so the backend refuses and its own message is
            // passed through unchanged.
            Assert.Equal("An account for casey.guest@example.com already exists.", await vm.CreateAccount());

            // The backend serves nothing under this path, so any failure other than a refusal
            // gives the generic message.
            Keys.AzureDomain = session.BackendUrl + "missing/";
            Assert.Equal("Something went wrong, please try again.", await vm.CreateAccount());

            // The stub setter forces offline until DisposeAsync resets it. The offline message
            // comes back even while the domain is still wrong.
            CrossConnectivity.Current.IsConnected = false;
            Assert.Equal("Please connect to the internet before creating your account.", await vm.CreateAccount());
        }
    }
}
