// Stands in for the app's backend server (its Azure Mobile Apps backend) on this machine.
//
//   dotnet run --project stubs/Backend [-- --urls http://127.0.0.1:5080] [--data FILE]
//
// Defaults: http://127.0.0.1:5080, data from sample-data.json beside this file. State lives in memory
// while it runs; nothing is written back. Tests run it in-process with Backend.BackendServer.Create(args).
//
// Data file (JSON; property names are matched case-insensitively):
// {
//   "appSettings":   {"MEEnabled": true, "FeaturedItem": 0},          answered by GET api/v1/appsettings
//   "users":         [{"UserId": "sid:..", "Username": "..", "Password": "..", "Staff": false}],
//                    the sign-in store shared by .auth/login/custom, .auth/login/{provider}, .auth/account
//   "tables": {      offline-sync rows; id, version, updatedAt, deleted are added at load when missing
//     "Student":       [{"id", "AuthenticationId" (a UserId), "StudentNo" (null: not a college student),
//                        "FirstName", "LastName", "Email", "Branch", "DeviceToken", "NotificationRegistrationId", ..}],
//     "Result":        [{"id", "StudentId" (a Student id), "Qualification", "ModuleCode", "AssessmentCode",
//                        "Year", "Score", "ModuleFinalMark", "Access", "ReadDate"}],
//     "ModuleContact": [{"id", "ModuleCode", "ModuleName", "NQFLevel", "Educator", "EmailAddress"}] },
//   "competitions":  [{"Id", "CompetitionName", "Description", "StartDate", "EndDate", "CompetitionType" (1 QandA,
//                      2 Survey, 3 Code, 4 LongForm), "EntryCriteria" (1 Anyone, 2 AllStudents, 3 SelectedBranches,
//                      4 NonStudents, 5 Staff), "Branches": [..], "DisplayForIneligible", "PublishedWinnerName", ..,
//                      "CompetitionQuestions": [{"Id", "Question", "Order", "ResponseType" (1 Text, 2 TrueFalse,
//                      3 MultipleChoice), "CompetitionQuestionResponseOptions": [{"Id", "Order", "OptionText"}]}]}],
//                    (questions and options carry no parent ids: the app keys them locally)
//   "entries":       [{"UserId", "CompetitionId"}],                  competitions already entered
//   "registrations": [{"id", "StuId", "Platform", "Handle", "Tags": [..]}]   push hub registrations
// }

var app = Backend.BackendServer.Create(args);
await app.StartAsync();
Console.WriteLine($"Backend stand-in listening on {string.Join(", ", app.Urls)}, data from {app.Configuration["data"]}");
await app.WaitForShutdownAsync();
