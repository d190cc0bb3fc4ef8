// Stand-in for the loyalty platform's REST API (the real server can't be had): home/hub, points, content, claims, awards, goals, catalogue and statement endpoints.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Solmeza.Server
{
    internal static class EndpointsPoints
    {
        static int Int(string v, int fallback) => int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i) ? i : fallback;

        static bool Has(string value, string part) => string.IsNullOrWhiteSpace(part) || (value ?? "").IndexOf(part.Trim(), StringComparison.OrdinalIgnoreCase) >= 0;

        public static void Map(WebApplication app, ServerState s)
        {
            // E26 home page id
            app.MapGet("/v1.0/home", (HttpContext ctx) =>
            {
                lock (s.Gate)
                {
                    if (Http.Caller(ctx, s) == null)
                    {
                        return Http.Unauthorized();
                    }
                    var hub = s.Seed.Hubs.First(h => (string)h["id"] == s.Seed.HomeHubId);
                    return Http.Json(new { id = s.Seed.HomeHubId, pageName = (string)hub["title"] });
                }
            });

            // E27 hub data, computed for the caller (403 when the caller's role is not in the hub's audience)
            app.MapGet("/v1.0/hubs/{id}", (HttpContext ctx, string id) =>
            {
                lock (s.Gate)
                {
                    var u = Http.Caller(ctx, s);
                    if (u == null)
                    {
                        return Http.Unauthorized();
                    }
                    var hub = s.Seed.Hubs.FirstOrDefault(h => ServerState.Same((string)h["id"], id));
                    if (hub == null)
                    {
                        return Http.Json(new { message = "Hub not found" }, 404);
                    }
                    var audience = hub["audienceRoles"]?.AsArray().Select(x => (string)x).ToList();
                    if (audience != null && !audience.Contains(s.RoleOf(u)))
                    {
                        return Http.Json(new { message = "No data for this participant" }, 403);
                    }
                    return Http.Json(s.Hub(hub, u));
                }
            });

            // E28 current points summary
            app.MapGet("/v1.0/points/summary", (HttpContext ctx) =>
            {
                lock (s.Gate)
                {
                    var u = Http.Caller(ctx, s);
                    if (u == null)
                    {
                        return Http.Unauthorized();
                    }
                    var monthStart = new DateTime(DateTime.UtcNow.Year, DateTime.UtcNow.Month, 1);
                    return Http.Json(new
                    {
                        accountId = u.Id, beginningBalance = s.Earned(u, null, monthStart) - s.Redeemed(u, monthStart), endingBalance = s.Balance(u), pendingBalance = 0,
                        totalAdjusted = 0, totalEarned = s.Earned(u), totalRedeemed = s.Redeemed(u)
                    });
                }
            });

            // E29 points-summary page settings
            app.MapGet("/v1.0/points/summary-pages/{id}", (string id) =>
            {
                var page = s.Seed.PointsSummaryPages.FirstOrDefault(p => ServerState.Same((string)p["id"], id));
                return page == null ? Http.Json(new { message = "Page not found" }, 404) : Http.Json(page);
            });

            // E30 current points
            app.MapGet("/v1.0/points/current", (HttpContext ctx) =>
            {
                lock (s.Gate)
                {
                    var u = Http.Caller(ctx, s);
                    return u == null ? Http.Unauthorized() : Http.Json(new { points = s.Balance(u) });
                }
            });

            // E31 account summary
            app.MapGet("/v1.0/reports/account-summary", (HttpContext ctx) =>
            {
                lock (s.Gate)
                {
                    var u = Http.Caller(ctx, s);
                    if (u == null)
                    {
                        return Http.Unauthorized();
                    }
                    var today = DateTime.UtcNow.Date;
                    return Http.Json(new
                    {
                        earnBalance = new
                        {
                            pointsEarned = s.Earned(u), pointsRedeemed = s.Redeemed(u), balancePoints = s.Balance(u), pointsEarnedToday = s.Earned(u, today),
                            pointsEarnedLastWeek = s.Earned(u, today.AddDays(-7)), pointsEarnedLastMonth = s.Earned(u, today.AddDays(-30))
                        }
                    });
                }
            });

            // E32 articles of a message page
            app.MapGet("/v1.0/messagepages/{id}/articles", (string id) =>
            {
                var mp = s.Seed.MessagePages.FirstOrDefault(p => ServerState.Same((string)p["id"], id));
                if (mp == null)
                {
                    return Http.Json(new { message = "Message page not found" }, 404);
                }
                return Http.Json(mp["articles"].AsArray().Cast<JsonObject>().Select(a => new
                {
                    id = (string)a["id"], messagePageId = id, articleDate = ServerState.ArticleDate(a).ToString("o"), title = (string)a["title"],
                    teaserText = (string)a["teaserText"], teaserImage = (string)a["teaserImage"], categoryIds = new string[0]
                }).ToList());
            });

            // E34 one article
            app.MapGet("/v1.0/messagepages/{id}/articles/{articleId}", (string id, string articleId) =>
            {
                var a = s.Seed.MessagePages.FirstOrDefault(p => ServerState.Same((string)p["id"], id))?["articles"].AsArray().Cast<JsonObject>()
                    .FirstOrDefault(x => ServerState.Same((string)x["id"], articleId));
                if (a == null)
                {
                    return Http.Json(new { message = "Article not found" }, 404);
                }
                return Http.Json(new { id = (string)a["id"], articleDate = ServerState.ArticleDate(a).ToString("o"), title = (string)a["title"], fullText = (string)a["fullText"] });
            });

            // E33 content page (raw HTML)
            app.MapGet("/v1.0/contentpages/{id}", (string id) =>
            {
                var page = s.Seed.ContentPages.FirstOrDefault(p => ServerState.Same((string)p["id"], id));
                return page == null ? Results.NotFound() : Results.Content((string)page["html"], "text/html");
            });

            // E35, E64 files
            app.MapGet("/v1.0/files/{id}", (string id) =>
            {
                lock (s.Gate)
                {
                    return s.Files.TryGetValue(id.Trim('"'), out var f) ? Results.Bytes(f.Bytes, f.ContentType) : Results.NotFound();
                }
            });

            // E36 earn history, scoped by the caller's role key and filtered
            app.MapGet("/v1.0/reports/earn-history", (HttpContext ctx) =>
            {
                lock (s.Gate)
                {
                    var caller = Http.Caller(ctx, s);
                    if (caller == null)
                    {
                        return Http.Unauthorized();
                    }
                    List<UserRec> scope;
                    if (ctx.Q("MemberId") != null)
                    {
                        scope = s.Users.Where(x => ServerState.Same(x.Username, ctx.Q("MemberId"))).ToList();
                    }
                    else if (ctx.Q("UserId") != null)
                    {
                        scope = s.Users.ToList();
                    }
                    else
                    {
                        var managerId = ctx.Q("tsoId") ?? ctx.Q("asmId") ?? ctx.Q("rsmId");
                        var manager = s.Users.FirstOrDefault(x => x.Id == managerId) ?? caller;
                        scope = s.Below(manager);
                    }
                    var from = ServerState.ParseDate(ctx.Q("fromDate"));
                    var to = ServerState.ParseDate(ctx.Q("toDate"));
                    var rows = new List<(LedgerEntry e, UserRec u)>();
                    foreach (var u in scope)
                    {
                        var state = s.State(u.P("StateId") ?? "");
                        if (!string.IsNullOrWhiteSpace(ctx.Q("region")) && state?.RegionId != ctx.Q("region")
                            || !string.IsNullOrWhiteSpace(ctx.Q("state")) && u.P("StateId") != ctx.Q("state")
                            || !string.IsNullOrWhiteSpace(ctx.Q("memberRole")) && u.JobRoleId != ctx.Q("memberRole")
                            || !string.IsNullOrWhiteSpace(ctx.Q("shopName")) && !ServerState.Same(s.OrgOf(u)?.Name, ctx.Q("shopName").Trim())
                            || !Has(u.FullName, ctx.Q("memberName")) || !Has(u.Mobile, ctx.Q("mobileNo")))
                        {
                            continue;
                        }
                        rows.AddRange(s.EntriesOf(u).Where(e => e.Kind == "earn" && (from == null || e.Date >= from) && (to == null || e.Date < to)).Select(e => (e, u)));
                    }
                    rows = rows.OrderBy(r => r.u.Username).ThenByDescending(r => r.e.Date).ToList(); // the app groups consecutive rows by member
                    var per = Int(ctx.Q("itemsPerPage"), 0);
                    var pageNo = Math.Max(0, Int(ctx.Q("pageNumber"), 0));
                    var page = per > 0 ? rows.Skip(pageNo * per).Take(per) : rows;
                    return Http.Json(new
                    {
                        totalNumberOfItems = rows.Count,
                        items = page.Select(r =>
                        {
                            var st = s.State(r.u.P("StateId") ?? "");
                            return new
                            {
                                transactionNo = r.e.Id, transactionDate = r.e.Date.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture), memberCode = r.u.Username,
                                memberName = r.u.FullName, firmName = s.OrgOf(r.u)?.Name, role = s.RoleOf(r.u), country = s.Country(r.u.P("ResidentialCountry") ?? "IND")?.FullName,
                                region = st != null ? s.Region(st.RegionId)?.Name : null, state = r.u.P("ResidentialState"), district = r.u.P("ResidentialDistrict"),
                                city = r.u.P("ResidentialCity"), pinccode = r.u.P("ResidentialPostalCode"), couponCode = r.e.CouponCode, partNo = r.e.Product,
                                partDescription = r.e.Description, pointsEarned = (double)r.e.Points, remarks = r.e.Description,
                                dataUploadDate = r.e.Date.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture), source = r.e.Source, transactionDateOrder = r.e.Date
                            };
                        }).ToList()
                    });
                }
            });

            // E37 promotions
            app.MapGet("/v1.0/promotions", () => Http.Json(s.Seed.Promotions.Select(p => new { id = p.Id, name = p.Name })));

            // E38 coupon claims: validate, credit the ledger and book a sale
            app.MapPost("/v1.0/claims/coupons", (HttpContext ctx) =>
            {
                lock (s.Gate)
                {
                    var u = s.FindAny(ctx.Q("username"));
                    if (u == null || !u.Activated)
                    {
                        return Http.Errors(400, "The participant could not be found.");
                    }
                    if (!s.IsClaimant(u))
                    {
                        return Http.Errors(403, "Only retailers and mechanics can claim coupons.");
                    }
                    var codes = (ctx.Q("coupons") ?? "").Split(new[] { ' ', ',', '+', ';' }, StringSplitOptions.RemoveEmptyEntries);
                    if (codes.Length == 0)
                    {
                        return Http.Errors(400, "Enter at least one coupon code.");
                    }
                    if (codes.Length > 8)
                    {
                        return Http.Errors(400, "At most 8 coupons can be claimed at once.");
                    }
                    var (status, body) = s.Claim(u, codes);
                    return Http.Json(body, status);
                }
            });

            // E39 my awards (sales booked by claims), filtered by claim and sale dates and value; the first itemsPerPage (10 when not given) of them
            app.MapGet("/v1.0/myawards/{id}", (HttpContext ctx, string id) =>
            {
                lock (s.Gate)
                {
                    var u = Http.Caller(ctx, s);
                    if (u == null)
                    {
                        return Http.Unauthorized();
                    }
                    var claimFrom = ServerState.ParseDate(ctx.Q("claimStartDate"))?.Date;
                    var claimTo = ServerState.ParseDate(ctx.Q("claimEndDate"))?.Date.AddDays(1);
                    var saleFrom = ServerState.ParseDate(ctx.Q("saleStartDate"))?.Date;
                    var saleTo = ServerState.ParseDate(ctx.Q("saleEndDate"))?.Date.AddDays(1);
                    var value = ctx.Q("value");
                    var items = s.Sales(u).Where(x =>
                    {
                        var claim = DateTime.Parse((string)x["dateOfClaim"], CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
                        var sale = DateTime.Parse((string)x["dateOfSale"], CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
                        var text = string.Join(" ", x["attributes"].AsArray().Select(a => (string)a["valueAsString"]));
                        return (claimFrom == null || claim >= claimFrom) && (claimTo == null || claim < claimTo) && (saleFrom == null || sale >= saleFrom)
                            && (saleTo == null || sale < saleTo) && Has(text, value);
                    }).ToList();
                    return Http.Json(new { totalNumberOfItems = items.Count, items = items.Take(Int(ctx.Q("itemsPerPage"), 10)).ToList() });
                }
            });

            // E40 goal-quest selection (goalQuestPageId is the reward id)
            app.MapPost("/v1.0/goalquest/selected-reward", async (HttpContext ctx) =>
            {
                var f = await Http.Form(ctx);
                lock (s.Gate)
                {
                    var u = Http.Caller(ctx, s);
                    if (u == null)
                    {
                        return Http.Unauthorized();
                    }
                    var component = s.FindRewardComponent(f.Get("goalQuestPageId"), out var reward);
                    if (component == null || f.Get("targetLevel") != null && f.Get("targetLevel") != reward["TargetLevel"].ToString())
                    {
                        return Http.Errors(500, "The selected goal does not exist.");
                    }
                    var data = (JsonObject)component["data"];
                    var now = DateTime.UtcNow;
                    if (now < ServerState.Offset(data, "selectionStartOffsetDays", -10) || now > ServerState.Offset(data, "selectionEndOffsetDays", 20).AddDays(1))
                    {
                        return Http.Errors(500, "Goal selection is closed.");
                    }
                    if (!s.IsClaimant(u))
                    {
                        return Http.Errors(500, "Only retailers and mechanics take part in this goal quest.");
                    }
                    u.SelectedRewards[(string)component["id"]] = (string)reward["Id"];
                    return Http.Json(new { goalQuestId = (string)component["id"], selectedRewardId = (string)reward["Id"], targetLevel = (int)reward["TargetLevel"] });
                }
            });

            // E41 catalogue single sign-on
            app.MapGet("/v1.0/catalogue/sso/{id}", (HttpContext ctx, string id) =>
            {
                lock (s.Gate)
                {
                    var u = Http.Caller(ctx, s);
                    if (u == null)
                    {
                        return Http.Unauthorized();
                    }
                    if (id != u.Id)
                    {
                        return Http.Json(new { message = "A participant can only open their own catalogue." }, 403);
                    }
                    var session = new SsoSession { Id = Guid.NewGuid().ToString(), UserId = u.Id, Expires = DateTime.UtcNow.AddMinutes(30) };
                    s.SsoSessions[session.Id] = session;
                    return Http.Json(new { redirectUrl = "http://localhost:" + ctx.Connection.LocalPort + "/catalogue/sso", sessionID = session.Id });
                }
            });

            // The catalogue page the WebView posts token=<sessionID> to
            app.MapPost("/catalogue/sso", async (HttpContext ctx) =>
            {
                var f = await Http.Form(ctx);
                lock (s.Gate)
                {
                    if (!s.SsoSessions.TryGetValue(f.Get("token") ?? "", out var session) || session.Expires < DateTime.UtcNow)
                    {
                        return Results.Content("<html><body><h1>Session expired</h1></body></html>", "text/html", null, 401);
                    }
                    var u = s.Users.First(x => x.Id == session.UserId);
                    return Results.Content("<html><body><h1>Rewards catalogue</h1><p>" + System.Net.WebUtility.HtmlEncode(u.FullName) + ", you have " + s.Balance(u)
                        + " points to spend.</p></body></html>", "text/html");
                }
            });

            // E55, E56 points statements (earned / redeemed)
            app.MapGet("/v1.0/PointsStatement", (HttpContext ctx) => Statement(ctx, s, "earn"));
            app.MapGet("/v1.0/PointsStatement/Redeemed/Points", (HttpContext ctx) => Statement(ctx, s, "redeem"));
        }

        record StatementRow(string userId, DateTime date, string batchId, int points, string promotionName, string promotionId, string description);

        static IResult Statement(HttpContext ctx, ServerState s, string kind)
        {
            lock (s.Gate)
            {
                var u = Http.Caller(ctx, s);
                if (u == null)
                {
                    return Http.Unauthorized();
                }
                var from = ServerState.ParseDate(ctx.Q("fromDate"));
                var to = ServerState.ParseDate(ctx.Q("toDate"));
                if (to != null && to.Value.TimeOfDay == TimeSpan.Zero)
                {
                    to = to.Value.AddDays(1);
                }
                var promotion = ctx.Q("promotion");
                int? pointsFrom = string.IsNullOrWhiteSpace(ctx.Q("pointsFrom")) ? null : Int(ctx.Q("pointsFrom"), 0);
                int? pointsTo = string.IsNullOrWhiteSpace(ctx.Q("pointsTo")) ? null : Int(ctx.Q("pointsTo"), int.MaxValue);
                var remarks = ctx.Q("transactionRemarks");
                var rows = s.EntriesOf(u).Where(e => e.Kind == kind && (from == null || e.Date >= from) && (to == null || e.Date < to)
                    && (string.IsNullOrWhiteSpace(promotion) || e.PromotionId == promotion || ServerState.Same(s.PromotionName(e.PromotionId), promotion))
                    && (pointsFrom == null || e.Points >= pointsFrom) && (pointsTo == null || e.Points <= pointsTo) && Has(e.Description, remarks))
                    .Select(e => new StatementRow(u.Id, e.Date, e.BatchId, e.Points, s.PromotionName(e.PromotionId), e.PromotionId, e.Description ?? ""))
                    .ToList();
                var ascending = string.Equals(ctx.Q("sortAscending"), "true", StringComparison.OrdinalIgnoreCase);
                Func<StatementRow, object> key = (ctx.Q("sortField") ?? "date").ToLowerInvariant() switch
                {
                    "points" => r => r.points,
                    "promotionname" => r => r.promotionName,
                    "description" => r => r.description,
                    _ => r => r.date
                };
                var sorted = (ascending ? rows.OrderBy(r => key(r)) : rows.OrderByDescending(r => key(r))).ToList();
                var per = Int(ctx.Q("itemsPerPage"), 0);
                var pageNo = Math.Max(0, Int(ctx.Q("pageNumber"), 0));
                return Http.Json(new { totalNumberOfItems = sorted.Count, items = per > 0 ? sorted.Skip(pageNo * per).Take(per).ToList() : sorted });
            }
        }
    }
}
