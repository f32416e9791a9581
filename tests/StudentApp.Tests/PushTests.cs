/*
 * Tests push-notification registration from the account page, for the guest and for a college
 * student. BackendOutput captures console output during a run so the backend's printed pushes can
 * be asserted. SendTestPush calls the backend's test endpoint, which replies with the number of
 * pushes sent. Other tests cover disabling push, a failing disable that keeps the setting,
 * registration after a relaunch, and direct hub-registration calls on both services.
 */
using FENTARO.StudentApp;

namespace StudentApp.Tests
{
    public class PushTests
    {
        /// <summary>The backend prints the pushes it would send ("PUSH to ...") on its standard output.</summary>
        static string BackendOutput(Action run)
        {
            var output = new StringWriter();
            var console = Console.Out;
            // The capture goes through a synchronized wrapper so that writes from several threads
            // share one lock.
            Console.SetOut(TextWriter.Synchronized(output));
            try { run(); }
            finally { Console.SetOut(console); }
            return output.ToString();
        }

        static Task<string> SendTestPush(AppSession session, string studentId) =>
            new HttpClient().GetStringAsync(session.BackendUrl + "notification/sendTestPushNotification?studentId=" + studentId);

        [Theory]
        [InlineData(false, "[s3, All]")]
        [InlineData(true, "[s1, All, studentno:20240001]")]
        public async Task Enabling_push_registers_the_device_with_the_students_tags_and_the_backend_sends_the_test_push(bool college, string tags)
        {
            await using var session = await AppSession.StartAsync();
            string screen = null;
            var output = BackendOutput(() =>
            {
                if (college)
                {
                    session.SignInAsCollegeStudent();
                    screen = session.Send("menu", "tap My Account", "toggle btnEnablePush");
                }
                else
                    screen = session.Send("menu", "tap My Account", "tap Prirorix account", "type tbUsername " + AppSession.Guest,
                        "type tbPassword " + AppSession.GuestPassword, "tap Sign in", "tap Enable push");
            });

            Assert.Contains($"PUSH to Android {Settings.DeviceToken} {tags}: Test notification", output);
            Assert.True(Settings.EnablePushNotifications && Settings.RegistrationComplete);
            // The college student's toggle shows on; the guest's flow ends on the campus page.
            Assert.Contains(college ? "btnEnablePush: on" : "== Prirorix City Campus ==", screen);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public async Task Disabling_push_after_enabling_it_unregisters_the_device_and_a_failing_call_keeps_the_setting(bool college)
        {
            var student = college ? "s1" : "s3";
            await using var session = await AppSession.StartAsync();
            if (college) session.SignInAsCollegeStudent(); else session.SignInAsGuest();
            session.Send("menu", "tap My Account", "toggle btnEnablePush");
            // After enabling, the test push reaches one registration.
            Assert.Equal("\"1 sent\"", await SendTestPush(session, student));

            session.Send("toggle btnEnablePush");
            Assert.False(Settings.EnablePushNotifications);
            // Disabling removes the registration, so no push is sent.
            Assert.Equal("\"0 sent\"", await SendTestPush(session, student));

            // With the backend down the switch moves although the setting does not.
            session.Send("toggle btnEnablePush");
            await session.Backend.StopAsync();
            session.Send("toggle btnEnablePush");
            Assert.True(Settings.EnablePushNotifications);
        }

        [Fact]
        public async Task After_a_relaunch_the_stored_college_sign_in_gives_the_profile_strip_and_the_push_registration()
        {
            await using var session = await AppSession.StartAsync();
            session.SignInAsCollegeStudent();
            // The relaunch keeps the stored college sign-in, so My Results shows the profile strip
            // and push can be registered again.
            session.Launch();
            Assert.Contains("Alex\nSample\n20240001", session.OpenMenuItem("My Results"));

            session.Send("menu", "tap My Account", "toggle btnEnablePush");
            Assert.Equal("\"1 sent\"", await SendTestPush(session, "s1"));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public async Task Hub_registration_sends_nothing_without_an_id_or_a_device_token_and_faults_without_a_student(bool azure)
        {
            await using var session = await AppSession.StartAsync(startPhone: false);
            Task Register(Student s)
            {
                // The services' registration methods are started here with Start, which throws on
                // a task that is already running; they must therefore return unstarted tasks.
                var task = azure ? AzureService.Instance.UpdateStudentNotificationHubRegistration(s, true, true)
                                 : APIService.Instance.UpdateStudentNotificationHubRegistration(s, true, true);
                task.Start();
                return task;
            }

            // A student without a device token, and one without an id, each register nothing, so
            // the test push to s1 reports 0 sent.
            await Register(new Student { Id = "s1" });
            await Register(new Student { DeviceToken = "phone-test" });
            Assert.Equal("\"0 sent\"", await SendTestPush(session, "s1"));
            // A null student makes the task fault with ArgumentNullException when awaited.
            await Assert.ThrowsAsync<ArgumentNullException>(() => Register(null));
        }
    }
}
