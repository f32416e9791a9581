// Stands in for the app's backend server: the endpoints the app and the Mobile Apps client stand-in call
// (see Program.cs for the data file). Every answer is computed from the loaded data and the request.
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;

namespace Backend;

public static class BackendServer
{
    /// <summary>
    /// Builds the server from command-line style arguments: --urls (default http://127.0.0.1:5080; "http://127.0.0.1:0"
    /// picks a free port, read it from app.Urls after StartAsync) and --data FILE (default sample-data.json beside
    /// the assembly). The data file's full path is in app.Configuration["data"].
    /// </summary>
    public static WebApplication Create(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.Configuration["Logging:LogLevel:Default"] = "Warning";
        if (string.IsNullOrEmpty(builder.Configuration["urls"])) builder.WebHost.UseUrls("http://127.0.0.1:5080");
        var dataFile = Path.GetFullPath(builder.Configuration["data"] ?? Path.Combine(AppContext.BaseDirectory, "sample-data.json"));
        builder.Configuration["data"] = dataFile;
        var store = Store.Load(dataFile);

        var app = builder.Build();
        // Some callers join "{domain}/api/..." with a domain ending in '/': collapse repeated slashes before routing.
        app.Use((ctx, next) =>
        {
            if (ctx.Request.Path.Value is { } p && p.Contains("//")) ctx.Request.Path = Regex.Replace(p, "/{2,}", "/");
            return next(ctx);
        });
        app.UseRouting();
        MapTables(app, store);
        MapSignIn(app, store);
        MapApis(app, store);
        return app;
    }

    static IResult J(JsonNode? n, int status = 200) =>
        Results.Text(Store.Json(n), "application/json", Encoding.UTF8, status);

    static IResult Message(string key, string text, int status = 400) => J(new JsonObject { [key] = text }, status);

    static async Task<JsonObject?> Body(HttpContext ctx)
    {
        try { return JsonNode.Parse(await new StreamReader(ctx.Request.Body).ReadToEndAsync(), Store.Opt) as JsonObject; }
        catch (Exception) { return null; }
    }

    // ---- Offline sync tables: Result, ModuleContact, Student
    static void MapTables(WebApplication app, Store s)
    {
        app.MapGet("/tables/{table}", (string table, HttpContext ctx) =>
        {
            lock (s)
            {
                if (!s.Tables.TryGetValue(table, out var rows)) return Results.NotFound();
                var c = s.CallerOf(ctx);
                if (c == null && Store.Private(table)) return Results.Unauthorized();
                var q = ctx.Request.Query;
                Func<JsonObject, bool> filter;
                try { filter = Store.Filter(q["$filter"]); }
                catch (FormatException e) { return Message("message", e.Message); }
                bool withDeleted = q["__includeDeleted"] == "true";
                var found = rows.Where(r => Store.Visible(table, r, c) && (withDeleted || !Store.Bool(r["deleted"])) && filter(r));
                // Only an $orderby that mentions updatedAt has an effect, and it always sorts
                // ascending, even for "updatedAt desc". Other orderings are ignored, unlike Mobile
                // Apps tables, which sort by any column the query names.
                if (q["$orderby"].ToString().Contains("updatedAt", StringComparison.OrdinalIgnoreCase))
                    found = found.OrderBy(r => Store.Time(r["updatedAt"]));
                if (int.TryParse(q["$skip"], out var skip)) found = found.Skip(skip);
                if (int.TryParse(q["$top"], out var top)) found = found.Take(top);
                return Results.Text("[" + string.Join(",", found.Select(Store.Json)) + "]", "application/json", Encoding.UTF8);
            }
        });

        app.MapPost("/tables/{table}", async (string table, HttpContext ctx) =>
        {
            var body = await Body(ctx);
            lock (s)
            {
                if (!s.Tables.TryGetValue(table, out var rows)) return Results.NotFound();
                var c = s.CallerOf(ctx);
                if (c == null && Store.Private(table)) return Results.Unauthorized();
                if (body == null) return Message("message", "A JSON object is required.");
                var id = Store.Str(body["id"]) ?? Store.NewId();
                if (Store.Find(rows, id) is { } existing) return J(existing, 409);
                var row = Store.Row(body, id);
                row["deleted"] = false;
                s.Stamp(row);
                rows.Add(row);
                return J(row, 201);
            }
        });

        app.MapPatch("/tables/{table}/{id}", async (string table, string id, HttpContext ctx) =>
        {
            var body = await Body(ctx);
            lock (s)
            {
                var (row, error) = Existing(s, table, id, ctx);
                if (error != null) return error;
                if (body == null) return Message("message", "A JSON object is required.");
                Store.Merge(row!, body);
                s.Stamp(row!);
                return J(row);
            }
        });

        app.MapDelete("/tables/{table}/{id}", (string table, string id, HttpContext ctx) =>
        {
            lock (s)
            {
                var (row, error) = Existing(s, table, id, ctx);
                if (error != null) return error;
                row!["deleted"] = true;
                s.Stamp(row);
                return Results.NoContent();
            }
        });
    }

    /// <summary>The live, visible row a PATCH or DELETE names, or the answer refusing it (401, 404, 412 + server copy).</summary>
    static (JsonObject?, IResult?) Existing(Store s, string table, string id, HttpContext ctx)
    {
        if (!s.Tables.TryGetValue(table, out var rows)) return (null, Results.NotFound());
        var c = s.CallerOf(ctx);
        if (c == null && Store.Private(table)) return (null, Results.Unauthorized());
        var row = Store.Find(rows, id);
        if (row == null || !Store.Visible(table, row, c) || Store.Bool(row["deleted"])) return (null, Results.NotFound());
        var ifMatch = ctx.Request.Headers.IfMatch.ToString().Trim();
        if (ifMatch.StartsWith("W/")) ifMatch = ifMatch[2..];
        ifMatch = ifMatch.Trim('"');
        if (ifMatch != "" && ifMatch != "*" && ifMatch != Store.Str(row["version"])) return (null, J(row, 412));
        return (row, null);
    }

    // ---- Sign-in: one user store for the custom login, the sign-in service stand-in and account creation
    static void MapSignIn(WebApplication app, Store s)
    {
        app.MapPost("/.auth/login/custom", async (HttpContext ctx) =>
        {
            var body = await Body(ctx);
            lock (s)
            {
                var user = s.UserByName(Store.Str(body?["Username"]));
                if (user == null || Store.Str(user["Password"]) != Store.Str(body?["Password"])) return Results.Unauthorized();
                return LoggedIn(s, Store.Str(user["UserId"])!, true);
            }
        });

        app.MapPost("/.auth/login/{provider}", async (string provider, HttpContext ctx) =>
        {
            var body = await Body(ctx);
            lock (s)
            {
                // Signs in any stored user by username alone, with no password or provider token.
                // App Service's provider login instead takes the provider's access token.
                if (provider != "myprirorix" && provider != "facebook") return Results.NotFound();
                var user = s.UserByName(Store.Str(body?["username"]));
                return user == null ? Results.Unauthorized() : LoggedIn(s, Store.Str(user["UserId"])!, false);
            }
        });

        app.MapGet("/.auth/custom/me", (HttpContext ctx) =>
        {
            lock (s) return s.CallerOf(ctx) is { } c ? J(new JsonObject { ["userId"] = c.UserId }) : Results.Unauthorized();
        });

        app.MapGet("/.auth/logout", (HttpContext ctx) =>
        {
            lock (s) s.Tokens.Remove(ctx.Request.Headers["X-ZUMO-AUTH"].ToString());
            return Results.Ok();
        });

        app.MapPost("/.auth/account", async (HttpContext ctx) =>
        {
            var body = await Body(ctx);
            lock (s)
            {
                string? Field(string name) => Store.Str(body?[name]);
                var username = Field("Username")?.Trim();
                if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(Field("Password")))
                    return Message("Message", "A username and a password are required.");
                if (s.UserByName(username) != null)
                    return Message("Message", $"An account for {username} already exists.");
                var userId = "sid:" + Guid.NewGuid().ToString("N");
                s.Users.Add(new JsonObject(Store.Opt)
                {
                    ["UserId"] = userId, ["Username"] = username, ["Password"] = Field("Password"), ["Staff"] = false,
                    ["FirstName"] = Field("FirstName"), ["LastName"] = Field("LastName"),
                    ["CellNumber"] = Field("CellNumber"), ["School"] = Field("School"),
                });
                var student = Store.Row(new JsonObject
                {
                    ["AuthenticationId"] = userId, ["StudentNo"] = null, ["FirstName"] = Field("FirstName"),
                    ["LastName"] = Field("LastName"), ["Email"] = username,
                }, Store.NewId());
                s.Stamp(student);
                s.Tables["Student"].Add(student);
                return J(new JsonObject { ["userId"] = userId });
            }
        });
    }

    static IResult LoggedIn(Store s, string userId, bool withStudent)
    {
        var answer = new JsonObject
        {
            ["authenticationToken"] = s.NewToken(userId),
            ["user"] = new JsonObject { ["userId"] = userId },
        };
        if (withStudent) answer["student"] = s.StudentOf(userId)?.DeepClone();
        return J(answer);
    }

    // ---- App APIs: settings, competitions, results read, push registrations
    static void MapApis(WebApplication app, Store s)
    {
        app.MapGet("/api/v1/appsettings", () => { lock (s) return J(s.AppSettings); });

        app.MapGet("/api/v1/Competitions", (HttpContext ctx) =>
        {
            lock (s)
            {
                var c = s.CallerOf(ctx);
                var shown = s.Competitions.Where(comp => Store.Bool(comp["DisplayForIneligible"]) || Store.Eligible(comp, c));
                return Results.Text("[" + string.Join(",", shown.Select(Store.Json)) + "]", "application/json", Encoding.UTF8);
            }
        });

        app.MapGet("/api/v1/competitions/enter", (HttpContext ctx) =>
        {
            lock (s)
            {
                if (s.CallerOf(ctx) is not { } c) return Results.Unauthorized();
                var ids = s.Entries.Where(e => Store.Str(e["UserId"]) == c.UserId).Select(e => (JsonNode?)Store.Str(e["CompetitionId"]));
                return J(new JsonArray(ids.Distinct().ToArray()));
            }
        });

        app.MapPost("/api/v1/competitions/enter", async (HttpContext ctx) =>
        {
            var body = await Body(ctx);
            lock (s)
            {
                if (s.CallerOf(ctx) is not { } c) return Results.Unauthorized();
                var compId = Store.Str(body?["CompetitionId"]);
                var comp = s.Competitions.FirstOrDefault(x => compId != null && Store.Str(x["Id"]) == compId);
                if (comp == null) return Message("message", "That competition does not exist.");
                if (!Store.Open(comp)) return Message("message", "This competition is closed.");
                if (!Store.Eligible(comp, c)) return Message("message", "This competition is not open to you.");
                if (s.Entries.Any(e => Store.Str(e["UserId"]) == c.UserId && Store.Str(e["CompetitionId"]) == compId))
                    return Message("message", "You have already entered this competition.");
                var responses = (body!["Responses"] as JsonArray)?.OfType<JsonObject>().ToList() ?? new();
                foreach (var q in (comp["CompetitionQuestions"] as JsonArray)?.OfType<JsonObject>() ?? [])
                {
                    var options = (q["CompetitionQuestionResponseOptions"] as JsonArray)?.Select(o => Store.Str(o?["Id"])).ToList() ?? new();
                    bool answered = responses.Any(r => Store.Str(r["CompetitionQuestionId"]) == Store.Str(q["Id"])
                        && (!string.IsNullOrWhiteSpace(Store.Str(r["TextResponse"]))
                            || (Store.Str(r["CompetitionQuestionResponseOptionId"]) is { } o && options.Contains(o))));
                    if (!answered) return Message("message", $"Please answer: {Store.Str(q["Question"])}");
                }
                s.Entries.Add(new JsonObject
                {
                    ["UserId"] = c.UserId, ["CompetitionId"] = compId,
                    ["Responses"] = new JsonArray(responses.Select(r => (JsonNode?)r.DeepClone()).ToArray()),
                    ["EnteredAt"] = s.NextTime(),
                });
                return Message("message", "Entry received", 200);
            }
        });

        app.MapGet("/api/interact/ReadResult", (HttpContext ctx) =>
        {
            lock (s)
            {
                if (s.CallerOf(ctx) is not { } c) return Results.Unauthorized();
                var row = Store.Find(s.Tables["Result"], ctx.Request.Query["resultId"]);
                if (row == null || !Store.Visible("Result", row, c) || Store.Bool(row["deleted"])) return Results.NotFound();
                s.Stamp(row);
                row["ReadDate"] = Store.Str(row["updatedAt"]);
                return J("ok");
            }
        });

        app.MapPut("/notification/registerWithHub", async (HttpContext ctx) =>
        {
            var body = await Body(ctx);
            lock (s)
            {
                var stuId = Store.Str(body?["StuId"]);
                var student = Store.Find(s.Tables["Student"], stuId);
                if (student == null || Store.Bool(student["deleted"])) return Message("message", "Unknown student.", 404);
                var handle = Store.Str(body!["Handle"]);
                s.Registrations.RemoveAll(r => Store.Str(r["StuId"]) == stuId && Store.Str(r["Handle"]) == handle);
                var id = Guid.NewGuid().ToString("N");
                s.Registrations.Add(new JsonObject
                {
                    ["id"] = id, ["StuId"] = stuId, ["Platform"] = Store.Str(body["Platform"]), ["Handle"] = handle,
                    ["Tags"] = body["Tags"]?.DeepClone() ?? new JsonArray(),
                });
                student["NotificationRegistrationId"] = id;
                s.Stamp(student);
                return J(new JsonObject { ["id"] = id });
            }
        });

        foreach (var path in new[] { "/notification/sendTestPushNotification", "/api/notification/sendTestPushNotification" })
            app.MapGet(path, (HttpContext ctx) =>
            {
                lock (s)
                {
                    var regs = s.Registrations.Where(r => Store.Str(r["StuId"]) == ctx.Request.Query["studentId"]).ToList();
                    foreach (var r in regs)
                    {
                        var tags = (r["Tags"] as JsonArray)?.Select(Store.Str) ?? [];
                        Console.WriteLine($"PUSH to {Store.Str(r["Platform"])} {Store.Str(r["Handle"])} [{string.Join(", ", tags)}]: Test notification");
                    }
                    return J($"{regs.Count} sent");
                }
            });

        app.MapMethods("/api/unregister", new[] { "GET", "DELETE" }, (HttpContext ctx) =>
        {
            lock (s)
            {
                var id = ctx.Request.Query["id"].ToString();
                var reg = s.Registrations.FirstOrDefault(r => Store.Str(r["id"]) == id);
                if (reg == null) return Message("message", "Unknown registration.", 404);
                s.Registrations.Remove(reg);
                if (Store.Find(s.Tables["Student"], Store.Str(reg["StuId"])) is { } student
                    && Store.Str(student["NotificationRegistrationId"]) == id)
                {
                    student["NotificationRegistrationId"] = null;
                    s.Stamp(student);
                }
                return J("unregistered");
            }
        });
    }
}
