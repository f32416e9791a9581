/*
 * Tests the module-contact list both through the phone UI and through AzureService's manager and
 * local table. Patch and Delete change rows directly on the backend's ModuleContact table over
 * HTTP, so a later pull or sync has server-side changes to meet. The tests cover the first pull
 * and the grouped, expandable list with mailing; pulls that fail offline or against a stopped
 * backend; and how sync resolves local edits that conflict with those server changes.
 */
using System.Text;
using FENTARO.StudentApp;
using Plugin.Connectivity;

namespace StudentApp.Tests
{
    public class ModuleContactsTests
    {
        /// <summary>
        /// One HttpClient is shared by every backend call in this class.
        /// </summary>
        static readonly HttpClient Http = new HttpClient();

        /// <summary>
        /// Sends a PATCH with a JSON body of changed fields to the row with the given id.
        /// </summary>
        static Task<HttpResponseMessage> Patch(AppSession session, string id, string json) =>
            Http.PatchAsync(session.BackendUrl + "tables/ModuleContact/" + id, new StringContent(json, Encoding.UTF8, "application/json"));

        static Task<HttpResponseMessage> Delete(AppSession session, string id) =>
            Http.DeleteAsync(session.BackendUrl + "tables/ModuleContact/" + id);

        [Fact]
        public async Task Module_contacts_start_from_the_local_store_pull_grouped_mail_one_contact_and_show_backend_changes()
        {
            await using var session = await AppSession.StartAsync();
            session.SignInAsCollegeStudent();

            // The local store is empty before any pull, so the page opens with a hint to pull.
            Assert.Contains("TOAST: There are no contacts to show you, please pull down on a list to refresh.", session.OpenMenuItem("Module Contacts"));

            var pulled = session.Send("pull");
            // After a pull, each module appears as a collapsed group with its contacts hidden.
            Assert.Contains("# [+] | [Advertising Principles]\n# [+] | [Brand Strategy]\n# [+] | [Media Planning]\n", pulled);
            Assert.DoesNotContain("Jamie Mock", pulled);

            var open = session.Send("tap Brand Strategy");
            // Tapping a module expands it and lists each contact's name and address.
            Assert.Contains("# [-] | [Brand Strategy]\n  - Jamie Mock | jamie.mock@college.example.edu\n  - Robin Fixture | robin.fixture@college.example.edu\n# [+] | [Media Planning]", open);

            // Tapping a contact reveals its email icon. Tapping another contact moves the icon
            // there and leaves the first as a plain line.
            Assert.Contains("- Jamie Mock | jamie.mock@college.example.edu | (image: email.png) <tap>", session.Send("tap Jamie Mock"));
            var other = session.Send("tap Robin Fixture");
            Assert.Contains("- Jamie Mock | jamie.mock@college.example.edu\n", other);
            Assert.Contains("- Robin Fixture | robin.fixture@college.example.edu | (image: email.png) <tap>", other);
            Assert.Contains("OPEN: mailto:robin.fixture@college.example.edu", session.Send("tap email.png"));

            (await Patch(session, "m5", "{\"Educator\":\"Jamie Changed\"}")).EnsureSuccessStatusCode();
            (await Delete(session, "m6")).EnsureSuccessStatusCode();
            // After the backend edits m5 and deletes m6, a pull redraws the groups collapsed.
            // Reopening the module shows the new name and drops the deleted contact.
            Assert.Contains("# [+] | [Brand Strategy]", session.Send("pull"));
            var changed = session.Send("tap Brand Strategy");
            Assert.Contains("# [-] | [Brand Strategy]\n  - Jamie Changed | jamie.mock@college.example.edu\n# [+] | [Media Planning]", changed);
            Assert.DoesNotContain("Robin Fixture", changed);
        }

        [Fact]
        public async Task A_pull_offline_or_against_a_failing_backend_reports_false_and_keeps_the_local_contacts()
        {
            await using var session = await AppSession.StartAsync();
            session.SignInAsCollegeStudent();
            session.OpenMenuItem("Module Contacts");
            session.Send("pull");
            var manager = AzureService.Instance.ModuleContactManager;
            // While online, a full sync succeeds.
            Assert.True(await AzureService.Instance.SyncAllAsync());

            // While offline, the pull and the full sync both report false, no toast appears, and
            // the local contacts stay.
            CrossConnectivity.Current.IsConnected = false;
            Assert.False(await manager.PullLatestAsync());
            Assert.False(await AzureService.Instance.SyncAllAsync());
            Assert.DoesNotContain("TOAST:", session.Send("pull"));
            Assert.Contains("- Jamie Mock", session.Send("tap Brand Strategy"));

            CrossConnectivity.Current.IsConnected = true;
            // With connectivity back but the backend stopped, a pull shows an error toast rather
            // than the empty-list hint, and the contacts remain.
            await session.Backend.StopAsync();
            Assert.False(await manager.PullLatestAsync());
            var failed = session.Send("pull");
            Assert.Contains("TOAST: ", failed);
            Assert.DoesNotContain("There are no contacts", failed);
            Assert.Contains("- Jamie Mock", session.Send("tap Brand Strategy"));
        }

        [Fact]
        public async Task Sync_takes_the_server_copy_on_a_412_and_discards_a_change_failing_otherwise()
        {
            // No phone is started; the store is initialised directly under its own name so that
            // only the manager and table are used.
            await using var session = await AppSession.StartAsync(startPhone: false);
            AzureService.Instance.InitStore("sync-rules");
            var manager = AzureService.Instance.ModuleContactManager;
            var contacts = await manager.GetItemsAsync(true);

            (await Patch(session, "m5", "{\"Educator\":\"Server Edit\"}")).EnsureSuccessStatusCode();
            (await Delete(session, "m6")).EnsureSuccessStatusCode();
            // Both rows were changed on the server after the local copy was pulled, so these
            // queued local updates conflict with the server.
            foreach (var contact in contacts.Where(c => c.Id == "m5" || c.Id == "m6"))
            {
                contact.Educator = "Local Edit";
                await manager.Table.UpdateAsync(contact);
            }

            // The sync reports false because operations failed. m5 takes the server's copy, the
            // deleted m6 disappears locally, and the server, deleted rows included, never receives
            // "Local Edit".
            Assert.False(await manager.SyncAsync());
            Assert.Equal("Server Edit", (await manager.Table.LookupAsync("m5")).Educator);
            Assert.Null(await manager.Table.LookupAsync("m6"));
            Assert.DoesNotContain("Local Edit", await Http.GetStringAsync(session.BackendUrl + "tables/ModuleContact?__includeDeleted=true"));
            // both failed operations left the queue
            Assert.True(await manager.SyncAsync());
        }
    }
}
