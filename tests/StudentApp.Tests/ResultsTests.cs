/*
 * Tests the results feature. It covers the My Results page, the two results navigation pages
 * pushed onto the detail stack, ResultHelper's score display and colour bands, and the grouping
 * and filtering in the results view models. Lines joins strings with "\n" so a run of consecutive
 * screen lines can be matched at once. The filter pickers combine: "(clear)" resets one picker and
 * Clear resets all of them. One test also reads the backend's Result table to confirm that viewing
 * marks results as read.
 */
using FENTARO.StudentApp;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

namespace StudentApp.Tests
{
    public class ResultsTests
    {
        /// <summary>
        /// Appears under a module whose scores are hidden.
        /// </summary>
        const string Notice = "* Please contact your support centre regarding your results.";

        static string Lines(params string[] lines) => string.Join("\n", lines);

        /// <summary>Opens a results page that has no menu item, as a caller would: pushed onto the detail stack.</summary>
        static string Open(AppSession session, Func<Page> page)
        {
            // The page is built and pushed on the main thread onto the MasterDetailPage's detail
            // navigation; "show" then returns the rendered screen.
            Device.BeginInvokeOnMainThread(() => ((MasterDetailPage)session.Phone.App.MainPage).Detail.Navigation.PushAsync(page()));
            return session.Send("show");
        }

        [Fact]
        public async Task My_results_refresh_shows_the_students_results_unread_and_combined_search_filters()
        {
            await using var session = await AppSession.StartAsync();
            session.SignInAsCollegeStudent();
            // Before a refresh, the page shows only the profile strip and a refresh hint.
            Assert.Contains("Alex\nSample\n20240001\nTap Refresh", session.OpenMenuItem("My Results"));
            session.Send("tap Refresh");

            var all = session.Send("tap All");
            // Hidden scores show as "?", and each module with a hidden score is followed by the
            // support notice.
            Assert.Contains(Lines("Higher Certificate in Advertising <tap>", "HADV11615 <tap>", "ASS1", "68", "EXAM", "74", "Module Result", "72",
                "HADV11625 <tap>", "ASS1", "45", "EXAM", "?", "Module Result", "?", Notice,
                "Diploma in Brand Communication <tap>", "DBCM21610 <tap>", "ASS1", "81", "ASS2", "77", "EXAM", "?", "PROJ", "88", "Module Result", "?", Notice), all);
            Assert.DoesNotContain("58", all);

            var unread = session.Send("tap Unread");
            // Unread lists only some results; DBCM21610's ASS2 is absent, so it was already read.
            Assert.Contains(Lines("HADV11615 <tap>", "EXAM", "74", "Module Result", "72", "HADV11625 <tap>", "EXAM", "?"), unread);
            Assert.Contains(Lines("DBCM21610 <tap>", "ASS1", "81", "EXAM", "?", "PROJ", "88"), unread);
            Assert.DoesNotContain("ASS2", unread);

            session.Send("tap Search", "tap Filters");
            // The qualification and assessment pickers combine, leaving only the diploma's exam.
            var exams = session.Send("pick pkQualification Diploma", "pick pkAssCode EXAM");
            Assert.Contains(Lines("Diploma in Brand Communication <tap>", "DBCM21610 <tap>", "EXAM", "?", "Module Result"), exams);
            Assert.DoesNotContain("Higher Certificate in Advertising <tap>", exams);
            // Clearing the qualification keeps the EXAM filter, so exams from both qualifications
            // show and no ASS1 line does.
            var allExams = session.Send("pick pkQualification (clear)");
            Assert.Contains("pkQualification:  (items: (clear) |", allExams);
            Assert.Contains(Lines("HADV11625 <tap>", "EXAM", "?"), allExams);
            Assert.Contains(Lines("DBCM21610 <tap>", "EXAM", "?"), allExams);
            Assert.DoesNotContain("\nASS1\n", allExams);
            // This module and year match nothing, so the no-match message replaces the list.
            var none = session.Send("pick pkModule HADV11615", "pick pkYear 2026");
            Assert.Contains("No results match your search.", none);
            Assert.DoesNotContain("HADV11615 <tap>", none);
            // Clear resets every picker, including year, and brings back all results.
            var cleared = session.Send("tap Clear");
            Assert.Contains(Lines("DBCM21610 <tap>", "ASS1", "81", "ASS2", "77"), cleared);
            Assert.Contains("pkYear:  (items:", cleared);
            Assert.DoesNotContain("No results match your search.", cleared);
        }

        [Fact]
        public async Task Results_navigation_pages_filter_group_collapse_and_mark_unread_results_read_on_the_backend()
        {
            await using var session = await AppSession.StartAsync();
            session.SignInAsCollegeStudent();

            // Opening the page reports five unread results under the profile strip.
            Assert.Contains("Alex\nSample\n20240001\nYou have 5 unread results.", Open(session, () => new CollapsibleResultsNavigation()));
            // Unread results are grouped by qualification with both groups expanded; each line
            // shows the module, the assessment code and the score.
            Assert.Contains(Lines("# [-] | [Diploma in Brand Communication]", "  - DBCM21610 | DBCM21610_ASS1 | 81", "  - DBCM21610 | DBCM21610_EXAM | ?",
                "  - DBCM21610 | DBCM21610_PROJ | 88", "# [-] | [Higher Certificate in Advertising]", "  - HADV11615 | HADV11615_EXAM | 74",
                "  - HADV11625 | HADV11625_EXAM | ?"), session.Send("tap Unread"));
            session.Send("tap All");
            // Opening one group collapses the other, so only one group is expanded at a time.
            Assert.Contains(Lines("# [+] | [Diploma in Brand Communication]", "# [+] | [Higher Certificate in Advertising]"), session.Send("tap Diploma"));
            Assert.Contains(Lines("# [+] | [Diploma in Brand Communication]", "# [-] | [Higher Certificate in Advertising]", "  - HADV11615 | HADV11615_ASS1 | 68"), session.Send("tap Higher"));
            Assert.Contains(Lines("# [-] | [Diploma in Brand Communication]", "  - DBCM21610 | DBCM21610_ASS1 | 81"), session.Send("tap Diploma"));
            Assert.EndsWith("# [+] | [Higher Certificate in Advertising]\n", session.Phone.Screen());

            session.Send("tap Search", "tap Filters");
            var exams = session.Send("pick pkAssCode EXAM", "pick pkYear 2025");
            // The assessment picker lists its codes in first-seen order after "(clear)".
            Assert.Contains("pkAssCode: EXAM (items: (clear) | ASS1 | EXAM | ASS2 | PROJ)", exams);
            Assert.Contains(Lines("# [-] | [Higher Certificate in Advertising]", "  - HADV11615 | HADV11615_EXAM | 74", "  - HADV11625 | HADV11625_EXAM | ?"), exams);
            // Only the text after [Clear] is checked, because the qualification picker's items
            // also contain "Diploma".
            Assert.DoesNotContain("Diploma", exams.Substring(exams.IndexOf("[Clear]")));
            Assert.Contains("No results match your search.", session.Send("pick pkQualification Diploma"));
            Assert.Contains("  - HADV11625 | HADV11625_EXAM | ?", session.Send("pick pkQualification (clear)"));
            Assert.Contains("  - DBCM21610 | DBCM21610_ASS2 | 77", session.Send("tap Clear"));

            var request = new HttpRequestMessage(HttpMethod.Get, session.BackendUrl + "tables/Result");
            request.Headers.Add("X-ZUMO-AUTH", Settings.AzureAuthToken);
            // The backend's Result table, read with the student's token, has eight rows, and every
            // one now has a ReadDate.
            var rows = JArray.Parse(await (await new HttpClient().SendAsync(request)).Content.ReadAsStringAsync());
            Assert.Equal(8, rows.Count);
            Assert.All(rows, r => Assert.NotEqual(JTokenType.Null, r["ReadDate"].Type));

            session.Send("back");
            // On reopening, nothing is unread, so the Unread tab ends directly with the tab bar.
            Assert.Contains("You have 0 unread results.", Open(session, () => new CollapsibleResultsNavigation()));
            Assert.EndsWith("TABS: Home | *Unread* | All | Search\n", session.Send("tap Unread"));
            Assert.Contains(Lines("# [-] | [Diploma in Brand Communication]", "  - DBCM21610 | DBCM21610_ASS1 | 81", "  - DBCM21610 | DBCM21610_ASS2 | 77",
                "  - DBCM21610 | DBCM21610_EXAM | ?", "  - DBCM21610 | DBCM21610_PROJ | 88", "# [-] | [Higher Certificate in Advertising]",
                "  - HADV11615 | HADV11615_ASS1 | 68", "  - HADV11615 | HADV11615_EXAM | 74", "  - HADV11625 | HADV11625_ASS1 | 45"), session.Send("tap All"));

            session.Send("back");
            // ResultsNavigation lists each qualification in its picker.
            Assert.Contains(Lines("[Filters]", "pkQualification:  (items: (clear) | Higher Certificate in Advertising | Diploma in Brand Communication)"),
                Open(session, () => new ResultsNavigation()));
            var diplomaExam = session.Send("pick pkQualification Diploma", "pick pkAssCode EXAM");
            // With Diploma and EXAM picked, the screen ends with the one matching exam, its hidden
            // score and the notice.
            Assert.EndsWith(Lines("[Clear]", "Diploma in Brand Communication <tap>", "DBCM21610 <tap>", "EXAM", "?", "Module Result", "?", Notice) + "\n", diplomaExam);
            Assert.Contains(Lines("Higher Certificate in Advertising <tap>", "HADV11615 <tap>", "ASS1", "68"), session.Send("tap Clear"));
        }

        [Theory]
        [InlineData(1, 75, "75", "#FFEEB14C", "#FF000000")]
        [InlineData(1, 74.5, "74.5", "#FF007251", "#FFFCE220")]
        [InlineData(1, 50, "50", "#FF007251", "#FFFCE220")]
        [InlineData(1, 49, "49", "#FFFDEC00", "#FF64AB23")]
        [InlineData(1, 30, "30", "#FFFDEC00", "#FF64AB23")]
        [InlineData(1, 29, "29", "#FFD1424D", "#FFF4CE93")]
        [InlineData(0, 90, "?", "#FFFF0000", "#FF000000")]
        [InlineData(2, 90, "?", "#FFFF0000", "#FF000000")]
        public void ResultHelper_shows_the_score_only_with_access_and_colours_it_by_band(int access, double score, string shown, string box, string text)
        {
            // The assessment shown is the part of the code after the underscore. An access other
            // than 1 hides the score as "?" in red on black. Otherwise the score selects a band:
            // 75 lands in the top band, while 74.5 and 50 share the next one, 49 and 30 the third,
            // and 29 the last.
            var helper = new ResultHelper(new Result { AssessmentCode = "M1_EXAM", Score = (decimal)score, Access = access });

            Assert.Equal(new[] { "EXAM", shown, box, text },
                new[] { helper.AssessmentCode(), helper.Score(), helper.ScoreBackgroundColor().ToHex(), helper.ScoreTextColor().ToHex() });
        }

        [Fact]
        public void ResultViewModel_groups_by_qualification_then_module_in_first_seen_order_and_combines_filters()
        {
            Result R(string q, string code, int year) => new Result { Qualification = q, ModuleCode = code.Split('_')[0], AssessmentCode = code, Year = year };
            var model = new ResultViewModel
            {
                AllResults = new List<Result> { R("Q2", "M1_EXAM", 2025), R("Q1", "M2_ASS1", 2025), R("Q2", "M3_ASS1", 2026), R("Q1", "M1_ASS1", 2026), R("Q2", "M1_ASS1", 2026) }
            };
            string Shown(IEnumerable<QualificationResultCollection> q) =>
                string.Join(" ", q.Select(x => x.QualificationName + ":" + string.Join(",", x.Modules.Select(m => m.ModuleName + "(" + string.Join("+", m.Results.Select(r => r.AssessmentCode)) + ")"))));

            // Qualifications and modules keep the order in which they first appear: Q2 comes first
            // because the first result is Q2's, and M1 gathers both of its Q2 results.
            Assert.Equal("Q2:M1(M1_EXAM+M1_ASS1),M3(M3_ASS1) Q1:M2(M2_ASS1),M1(M1_ASS1)", Shown(model.QualificationResults));
            // Assessment types are "(clear)" followed by each code's part after the underscore, in
            // first-seen order, without duplicates.
            Assert.Equal(new[] { "(clear)", "EXAM", "ASS1" }, model.AssessmentTypes);

            // The arguments are qualification, module, year and assessment; null leaves a filter
            // unset. Here M1 in 2026 matches one result in each qualification.
            model.ApplyMultipleFilters(null, "M1", "2026", null);
            Assert.Equal("Q1:M1(M1_ASS1) Q2:M1(M1_ASS1)", Shown(model.FilteredResults));
            // A year of "(clear)" acts like null, so only Q2, M1 and ASS1 restrict the results.
            model.ApplyMultipleFilters("Q2", "M1", "(clear)", "ASS1");
            Assert.Equal("Q2:M1(M1_ASS1)", Shown(model.FilteredResults));
            model.ApplyMultipleFilters("(clear)", null, null, "EXAM");
            Assert.Equal("Q2:M1(M1_EXAM)", Shown(model.FilteredResults));
        }

        [Fact]
        public void Both_results_view_models_filter_a_result_without_a_year_or_an_underscore_in_its_code()
        {
            var results = new List<Result>
            {
                new Result { Qualification = "Q1", ModuleCode = "M1", AssessmentCode = "M1_EXAM", Year = 2026, ReadDate = DateTime.Now },
                new Result { Qualification = "Q1", ModuleCode = "M2", AssessmentCode = "ORAL", ReadDate = DateTime.Now }
            };
            var model = new ResultViewModel { AllResults = results };
            // A result without a year contributes "" to the year list.
            Assert.Equal(new[] { "(clear)", "2026", "" }, model.Years);
            Assert.Equal(new[] { "(clear)", "EXAM", "ORAL" }, model.AssessmentTypes);

            // Filtering by "" selects only the result that has no year.
            model.ApplyMultipleFilters(null, null, "", null);
            Assert.Equal("ORAL", model.FilteredResults.Single().Modules.Single().Results.Single().AssessmentCode);
            model.ApplyMultipleFilters(null, null, "2026", null);
            Assert.Equal("M1_EXAM", model.FilteredResults.Single().Modules.Single().Results.Single().AssessmentCode);
            // A code without an underscore is used whole as its assessment type, so "ORAL"
            // matches.
            model.ApplyMultipleFilters(null, null, null, "ORAL");
            Assert.Equal("ORAL", model.FilteredResults.Single().Modules.Single().Results.Single().AssessmentCode);

            // The collapsible view model groups by the "Qualification" key and also accepts the
            // code without an underscore when searching.
            var collapsible = new CollapsibleResultsViewModel(results, "Qualification", new ResultDefaultComparer());
            collapsible.UpdateSearchResults(null, null, null, "ORAL");
            Assert.Equal("ORAL", collapsible.SearchResults.Details.Single().AssessmentCode);
        }
    }
}
