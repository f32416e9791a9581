/*
 * Exercises the competitions feature through an AppSession, where Send runs scripted phone
 * commands ("tap", "type", "pick", "back") against a local backend and returns the rendered screen
 * as text. It also makes direct checks on CompetitionEntryViewModel and the competition manager.
 * The scenario tests assert on toasts, banners and buttons in that screen text, and AssertInOrder
 * checks that fragments appear in sequence. QuizQuestionsReversed rewrites the sample data given
 * to StartAsync so that the stored question order differs from Order. Quiz builds an in-memory
 * competition for the view-model test, and each test disposes its session with await using.
 */
using System.Text.Json.Nodes;
using FENTARO.StudentApp;
using FENTARO.StudentApp.Models;
using Phone;
using Plugin.Connectivity;

namespace StudentApp.Tests
{
    public class CompetitionTests
    {
        // In the sample, Jordan (a college student) has entered Campus Quiz 2026 (c1); the guest has entered nothing.
        const string Jordan = "jordan.tester@student.example.edu";
        /// <summary>
        /// Commands that answer Campus Quiz's three questions in Order: type the text answer, pick
        /// the true/false option, then pick the colour option.
        /// </summary>
        static readonly string[] QuizAnswers = { "type entry Main campus", "pick library True", "pick colour Dark red" };

        [Fact]
        public async Task List_shows_the_cache_refreshes_newest_first_and_keeps_it_when_the_backend_is_down()
        {
            await using var session = await AppSession.StartAsync();

            // The cache is still empty, so the first open shows the empty-list toast before
            // anything has been pulled.
            Assert.Contains("TOAST: There are no competitions to show you", session.OpenMenuItem("Competitions"));
            // A signed-out refresh lists three competitions with the newest first and shows a
            // login hint; "Students Only" appears only after a college sign-in.
            var pulled = session.Send("tap Refresh");
            Assert.Contains("TOAST: Login to see all competitions", pulled);
            AssertInOrder(pulled, "Campus Quiz 2026", "Essay: Why I Want to Study", "Summer Photo Competition 2025");
            Assert.DoesNotContain("Students Only", pulled);

            // With the backend stopped, a refresh shows an error toast but still lists the cached
            // competitions in the same order.
            await session.Backend.StopAsync();
            var down = session.Send("tap Refresh");
            Assert.Contains("TOAST: Something went wrong while retrieving competitions", down);
            AssertInOrder(down, "Campus Quiz 2026", "Essay: Why I Want to Study", "Summer Photo Competition 2025");

            await session.RestartBackendAsync();
            session.SignInAsGuest();
            // After the restart and a guest sign-in, opening the page reads the cache with no
            // toast, and a pull also stays silent.
            var cached = session.OpenMenuItem("Competitions");
            AssertInOrder(cached, "Campus Quiz 2026", "Essay: Why I Want to Study", "Summer Photo Competition 2025");
            Assert.DoesNotContain("TOAST", cached);
            Assert.DoesNotContain("TOAST", session.Send("pull"));
        }

        [Fact]
        public async Task Detail_shows_banners_the_winner_and_the_entry_status()
        {
            await using var session = await AppSession.StartAsync();
            session.SignInAsCollegeStudent(Jordan);
            session.OpenMenuItem("Competitions");
            // This refresh runs signed in as Jordan, so the cache knows Jordan's entry in c1 and
            // also gets "Students Only".
            session.Send("tap Refresh");

            var entered = session.Send("tap Enter");
            Assert.Contains("== Campus Quiz 2026 ==", entered);
            // The entered quiz shows the backend's top banner, then the entry status, then the
            // local crowd.png image, and it has no ENTER button.
            AssertInOrder(entered, $"(image: {session.BackendUrl}images/c1_topB.png)", "You have already entered this competition", "(image: crowd.png)");
            Assert.DoesNotContain("[ENTER]", entered);
            Assert.DoesNotContain("Winner:", entered);

            session.Send("back");
            var open = session.Send("tap Students Only");
            Assert.Contains("[ENTER]", open);
            // A competition that is still open offers ENTER and shows its bottom banner from the
            // backend's images path.
            Assert.Contains($"(image: {session.BackendUrl}images/c2_botB.png)", open);
            session.Send("back");
            var closed = session.Send("tap Summer Photo");
            Assert.Contains("Winner: Drew Winner", closed);
            Assert.Contains("Entries for this competition are currently closed", closed);
            session.Send("back");
            var longForm = session.Send("tap Essay");
            // The essay has no top banner, so crowd.png follows the title directly; it also shows
            // no ENTER button, only a notice to read the description.
            Assert.StartsWith("== Essay: Why I Want to Study ==\n(image: crowd.png)", longForm);
            Assert.Contains("Please read the description on how to enter this competition", longForm);
            Assert.DoesNotContain("[ENTER]", longForm);
        }

        [Fact]
        public async Task Entry_checks_answers_and_sign_in_shows_refusals_and_confirms_a_complete_entry()
        {
            await using var session = await AppSession.StartAsync(QuizQuestionsReversed());

            // Signed out: the form lists the questions by Order though the data stores them the other way round.
            session.OpenMenuItem("Competitions");
            session.Send("tap Refresh", "tap Enter");
            var form = session.Send("tap ENTER");
            // The questions are stored in reverse but shown by Order; the text question gets an
            // "entry:" field and each choice question lists its items.
            AssertInOrder(form, "Which campus do you study at?\nentry: \n", "The library is open on Saturdays.: ", "(items: True | False)",
                "Which colour is the college logo?: ", "(items: Dark red | Dark gray | Blue)", "[ENTER]");
            // Submitting with blank answers only raises the fill-in toast.
            Assert.Contains("TOAST: Please ensure you have filled in all answers before submitting your entry.", session.Send("tap ENTER"));
            session.Send(QuizAnswers);
            var signedOut = session.Send("tap ENTER");
            // Signed out, the submission fails with a login toast and the form stays open with its
            // ENTER button.
            Assert.Contains("TOAST: Log in failed, please try again or contact your support centre.", signedOut);
            Assert.Contains("[ENTER]\n", signedOut);

            // The cache was pulled signed out, so it does not know Jordan's entry; the backend refuses it.
            session.SignInAsCollegeStudent(Jordan);
            session.OpenMenuItem("Competitions");
            // The cache is not refreshed after sign-in, so the form still opens for c1; the
            // backend then rejects the duplicate entry.
            session.Send(new[] { "tap Enter", "tap ENTER" }.Concat(QuizAnswers).ToArray());
            var refused = session.Send("tap ENTER");
            Assert.Contains("TOAST: You have already entered this competition.", refused);
            Assert.Contains("[ENTER]\n", refused);

            // Two backs return to the list, a refresh as Jordan fetches Students Only, and its
            // single text question is answered.
            session.Send("back", "back", "tap Refresh", "tap Students Only", "tap ENTER", "type entry Open day, every day");
            Assert.Contains("Thank you for your entry! Good luck.", session.Send("tap ENTER"));
            Assert.Contains("APP CLOSED", session.Send("back"));   // the confirmation is the only page left

            // Stored by the backend, and the cache shows it entered on the next launch without a refresh.

            using (var http = new HttpClient())
            {
                // The entered-competitions endpoint needs the signed-in token in the X-ZUMO-AUTH
                // header; its reply must include c2.
                http.DefaultRequestHeaders.Add("X-ZUMO-AUTH", Settings.AzureAuthToken);
                Assert.Contains("\"c2\"", await http.GetStringAsync(session.BackendUrl + "api/v1/competitions/enter"));
            }
            // A new PhoneDriver on the same backend shows c2 as entered without a refresh, so the
            // local cache persisted across the launch.
            var relaunched = PhoneDriver.Start(session.BackendUrl);
            relaunched.Send("menu");
            relaunched.Send("tap Competitions");
            Assert.Contains("You have already entered this competition", relaunched.Send("tap Students Only"));
        }

        [Fact]
        public void ValidateEntry_needs_every_answer_and_choices_that_match_an_option_exactly()
        {
            // Setting Competition creates one blank response per question, sorted by Order, even
            // though Quiz lists the questions as 3, 1, 2.
            var vm = new CompetitionEntryViewModel { Competition = Quiz() };
            CompetitionEntryResponse text = vm.CompetitionResponses[0], truth = vm.CompetitionResponses[1], colour = vm.CompetitionResponses[2];
            // One blank answer per question, in Order; checking does not stop at the first missing answer.
            Assert.Equal(new[] { 1, 2, 3 }, vm.CompetitionResponses.Select(r => r.CompetitionQuestionId));

            // Every answer is blank here, so validation fails.
            Assert.False(vm.ValidateEntry());
            truth.TextResponse = "False";
            // The lowercase "blue" matches no option because the comparison is exact, so
            // validation still fails.
            colour.TextResponse = "blue";   // options match exactly, case included
            Assert.False(vm.ValidateEntry());
            // Validation records the chosen option's id even though it failed overall: question
            // 2's second option "False" has the id 2*10+1 = 21.
            Assert.Equal(21, truth.CompetitionQuestionResponseOptionId);
            text.TextResponse = "Main campus";
            Assert.False(vm.ValidateEntry());
            colour.TextResponse = "Blue";
            Assert.True(vm.ValidateEntry());
            // "Blue" is question 3's third option, so its id is 3*10+2 = 32.
            Assert.Equal(32, colour.CompetitionQuestionResponseOptionId);
        }

        [Fact]
        public async Task CompetitionManager_maps_local_ids_both_ways_and_knows_no_entries_offline_or_signed_out()
        {
            await using var session = await AppSession.StartAsync(QuizQuestionsReversed());
            var manager = APIService.Instance.CompetitionManager;
            // With nothing signed in, the manager reports no entered competitions.
            Assert.Empty(await manager.GetEnteredComps());

            var comps = await manager.GetAllCompetitions(true);
            var quiz = comps.Single(c => c.Id == "c1");
            // The pulled questions keep the stored, reversed order (q3, q2, q1), and each question
            // keeps its own options.
            Assert.Equal(new[] { "q3", "q2", "q1" }, quiz.CompetitionQuestions.Select(q => q.Id));
            Assert.Equal(new[] { "q5" }, comps.Single(c => c.Id == "c3").CompetitionQuestions.Select(q => q.Id));
            Assert.Equal(new[] { "o3", "o4", "o5" }, quiz.CompetitionQuestions[0].CompetitionQuestionResponseOptions.Select(o => o.Id));
            Assert.Equal(new[] { "o1", "o2" }, quiz.CompetitionQuestions[1].CompetitionQuestionResponseOptions.Select(o => o.Id));

            // Choices go out as option ids only: the backend takes them only when they are the questions' server ids.
            session.SignInAsGuest();
            // Each response uses the question's LocalId. The text question gets a text answer, and
            // each choice question takes its last option's LocalId, or 0 when it has no options.
            var responses = quiz.CompetitionQuestions.Select(q => new CompetitionEntryResponse
            {
                CompetitionQuestionId = q.LocalId,
                TextResponse = q.CompetitionQuestionResponseOptions.Count == 0 ? "Main campus" : null,
                CompetitionQuestionResponseOptionId = q.CompetitionQuestionResponseOptions.LastOrDefault()?.LocalId ?? 0,
            }).ToList();
            // As the guest, the entry is accepted, and afterwards c1 appears among the entered
            // competitions.
            Assert.True(await manager.EnterCompetition(quiz, responses));
            Assert.Equal(new[] { "c1" }, await manager.GetEnteredComps());

            // Once connectivity is reported as off, the manager returns no entered competitions.
            CrossConnectivity.Current.IsConnected = false;
            Assert.Empty(await manager.GetEnteredComps());
        }

        /// <summary>The sample with Campus Quiz's questions stored against their Order (local ids then differ from the sample's order).</summary>
        static string QuizQuestionsReversed()
        {
            var data = JsonNode.Parse(AppSession.SampleData);
            // The first competition in the sample is Campus Quiz, and its questions are reversed
            // in place.
            var questions = data["competitions"][0]["CompetitionQuestions"].AsArray();
            var reversed = questions.Reverse().ToList();
            // The array is cleared before re-adding because a JsonNode that still has a parent
            // cannot be added to an array again; Clear detaches the nodes.
            questions.Clear();
            reversed.ForEach(questions.Add);
            return data.ToJsonString();
        }

        static Competition Quiz()
        {
            // Option ids are built as question id*10 + index, so question 2's options are 20 and
            // 21.
            CompetitionQuestion Question(int id, int order, CompetitionQuestionResponseType type, params string[] options) => new CompetitionQuestion
            {
                LocalId = id, Order = order, ResponseType = type,
                CompetitionQuestionResponseOptions = new(options.Select((o, i) => new CompetitionQuestionResponseOption { LocalId = id * 10 + i, OptionText = o })),
            };
            // The questions are listed out of Order (3, 1, 2) so that the view model has to sort
            // them.
            return new Competition
            {
                CompetitionQuestions = new()
                {
                    Question(3, 3, CompetitionQuestionResponseType.MultipleChoice, "Dark red", "Dark gray", "Blue"),
                    Question(1, 1, CompetitionQuestionResponseType.Text),
                    Question(2, 2, CompetitionQuestionResponseType.TrueFalse, "True", "False"),
                },
            };
        }

        /// <summary>
        /// Checks that each part appears in the screen after the end of the previous match. Ordinal
        /// search from "at" means parts cannot overlap or appear out of sequence, and a failure
        /// shows the search position and the whole screen.
        /// </summary>
        static void AssertInOrder(string screen, params string[] parts)
        {
            var at = 0;
            foreach (var part in parts)
            {
                var i = screen.IndexOf(part, at, StringComparison.Ordinal);
                Assert.True(i >= 0, $"'{part}' missing after position {at} in:\n{screen}");
                at = i + part.Length;
            }
        }
    }
}
