// Stand-in for the loyalty platform's REST API (the real server can't be had): the in-memory state (seeded from seed.json), the points ledger and what is computed from it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json.Nodes;

namespace Solmeza.Server
{
    public class UserRec
    {
        public string Id { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string Mobile { get; set; }
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string JobRoleId { get; set; }
        public string OrganisationId { get; set; }
        public string ManagerId { get; set; }
        public string Culture { get; set; } = "en-US";
        public bool Activated { get; set; }
        public string ActivationCode { get; set; }
        public DateTime ActivationCodeExpires { get; set; } = DateTime.UtcNow.AddDays(30);
        public bool Locked { get; set; }
        public bool Disabled { get; set; }
        public bool IsAdmin { get; set; }
        public bool PasswordExpired { get; set; }
        public int FailedLogins { get; set; }
        public string SecurityQuestion { get; set; }
        public string SecurityAnswer { get; set; }
        public string Picture { get; set; } = "";
        public Dictionary<string, string> Profile { get; set; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public List<string> DeviceIds { get; set; } = new List<string>();
        public List<string> Documents { get; set; } = new List<string>();
        public List<Dictionary<string, string>> Activities { get; set; } = new List<Dictionary<string, string>>();
        public Dictionary<string, string> SelectedRewards { get; set; } = new Dictionary<string, string>();
        public string FullName => (FirstName + " " + LastName).Trim();
        public string P(string key) => Profile.TryGetValue(key, out var v) ? v : null;
    }

    public class CouponRec
    {
        public string Code { get; set; }
        public int Points { get; set; }
        public string PromotionId { get; set; }
        public string Product { get; set; }
        public string Description { get; set; }
        public string UsedBy { get; set; }
    }

    public class LedgerEntry
    {
        public string Id { get; set; } = Guid.NewGuid().ToString();
        public string Username { get; set; }
        public string Kind { get; set; } = "earn";
        public int Points { get; set; }
        public int DaysAgo { get; set; }
        public DateTime Date { get; set; }
        public string CouponCode { get; set; }
        public string PromotionId { get; set; }
        public string Product { get; set; }
        public string Description { get; set; }
        public string BatchId { get; set; }
        public string Source { get; set; } = "Upload";
    }

    public class LookupRec
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string IsoCode { get; set; }
        public string FullName { get; set; }
        public string CountryCode { get; set; }
        public string RegionId { get; set; }
        public string StateId { get; set; }
        public string DistrictId { get; set; }
    }

    public class OrgRec
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Code { get; set; }
        public string CountryCode { get; set; } = "IND";
        public string Phone { get; set; }
        public string Email { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Address3 { get; set; }
        public string Town { get; set; }
        public string PostCode { get; set; }
        public bool Online { get; set; } = true;
        public string GstNo { get; set; }
        public string GstFile { get; set; }
    }

    public class FileRec
    {
        public string Id { get; set; }
        public string Color { get; set; }
        public string ContentType { get; set; } = "image/png";
        public byte[] Bytes { get; set; }
    }

    public class Seed
    {
        public JsonObject Platform { get; set; }
        public List<LookupRec> JobRoles { get; set; }
        public List<LookupRec> Countries { get; set; }
        public List<LookupRec> Regions { get; set; }
        public List<LookupRec> States { get; set; }
        public List<LookupRec> Districts { get; set; }
        public List<LookupRec> Cities { get; set; }
        public List<OrgRec> Organisations { get; set; }
        public List<LookupRec> Promotions { get; set; }
        public List<UserRec> Users { get; set; }
        public List<CouponRec> Coupons { get; set; }
        public List<LedgerEntry> Ledger { get; set; }
        public JsonArray Menus { get; set; }
        public List<JsonObject> WebPages { get; set; }
        public string HomeHubId { get; set; }
        public List<JsonObject> Hubs { get; set; }
        public List<JsonObject> ContentPages { get; set; }
        public List<JsonObject> MessagePages { get; set; }
        public List<JsonObject> PointsSummaryPages { get; set; }
        public List<FileRec> Files { get; set; }
    }

    public class TokenRec
    {
        public string Access;
        public string Refresh;
        public string UserId;
        public DateTime Expires;
    }

    public class OtpRec
    {
        public string Ref;
        public string Code;
        public string UserId;
        public string Purpose;
        public DateTime Expires;
        public bool Used;
    }

    public class SsoSession
    {
        public string Id;
        public string UserId;
        public DateTime Expires;
    }

    // All state of one started server; every request handler locks it.
    public class ServerState
    {
        public readonly object Gate = new object();
        public readonly Seed Seed;
        public readonly List<UserRec> Users;
        public readonly Dictionary<string, CouponRec> Coupons;
        public readonly List<LedgerEntry> Ledger;
        public readonly Dictionary<string, FileRec> Files;
        public readonly Dictionary<string, TokenRec> Tokens = new Dictionary<string, TokenRec>();
        public readonly Dictionary<string, TokenRec> RefreshTokens = new Dictionary<string, TokenRec>();
        public readonly Dictionary<string, OtpRec> Otps = new Dictionary<string, OtpRec>();
        public readonly Dictionary<string, SsoSession> SsoSessions = new Dictionary<string, SsoSession>();
        public readonly Action<string> Print;

        public ServerState(Seed seed, Action<string> print)
        {
            Seed = seed;
            Print = print;
            Users = seed.Users ?? new List<UserRec>();
            foreach (var u in Users)
            {
                u.Password = u.Password != null ? HashPassword(u.Password) : null;
                u.Profile = new Dictionary<string, string>(u.Profile ?? new Dictionary<string, string>(), StringComparer.OrdinalIgnoreCase);
            }
            foreach (var u in Users)
            {
                SetResidence(u, u.P("StateId"), u.P("DistrictId"), u.P("CityId"));
            }
            Coupons = (seed.Coupons ?? new List<CouponRec>()).ToDictionary(c => c.Code, StringComparer.OrdinalIgnoreCase);
            Ledger = seed.Ledger ?? new List<LedgerEntry>();
            foreach (var e in Ledger)
            {
                e.Date = DateTime.UtcNow.Date.AddDays(-e.DaysAgo).AddHours(10);
                e.BatchId ??= Guid.NewGuid().ToString();
                if (e.CouponCode != null && Coupons.TryGetValue(e.CouponCode, out var c))
                {
                    c.UsedBy = FindUser(e.Username, "username")?.Id;
                    e.PromotionId ??= c.PromotionId;
                    e.Product ??= c.Product;
                    e.Description ??= "Coupon " + c.Code + " claimed";
                }
            }
            Files = new Dictionary<string, FileRec>(StringComparer.OrdinalIgnoreCase);
            foreach (var f in seed.Files ?? new List<FileRec>())
            {
                f.Bytes = Png.Solid(8, 8, f.Color ?? "#3366CC");
                Files[f.Id] = f;
            }
        }

        // ---------- users ----------
        public UserRec FindUser(string login, string type)
        {
            if (string.IsNullOrWhiteSpace(login))
            {
                return null;
            }
            login = login.Trim();
            switch ((type ?? "username").ToLowerInvariant())
            {
                case "mobile":
                    return Users.FirstOrDefault(u => Same(u.Mobile, login));
                case "email":
                    return Users.FirstOrDefault(u => Same(u.Email, login));
                default:
                    return Users.FirstOrDefault(u => Same(u.Username, login));
            }
        }

        // Any of id, username, mobile or e-mail (for calls that carry an id the client may not have filled correctly).
        public UserRec FindAny(string key)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                return null;
            }
            key = key.Trim();
            return Users.FirstOrDefault(u => Same(u.Id, key)) ?? Users.FirstOrDefault(u => Same(u.Username, key))
                ?? Users.FirstOrDefault(u => Same(u.Mobile, key)) ?? Users.FirstOrDefault(u => Same(u.Email, key));
        }

        public static bool Same(string a, string b) => !string.IsNullOrEmpty(a) && string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

        public static string HashPassword(string password) => Convert.ToHexString(SHA256.HashData(System.Text.Encoding.UTF8.GetBytes("solmeza:" + password)));

        public static bool CheckPassword(UserRec u, string password) => u.Password != null && password != null && u.Password == HashPassword(password);

        public string RoleOf(UserRec u) => Seed.JobRoles.FirstOrDefault(r => r.Id == u.JobRoleId)?.Description ?? "";

        public OrgRec OrgOf(UserRec u) => Seed.Organisations.FirstOrDefault(o => o.Id == u.OrganisationId);

        public static string RandomDigits(int n) => string.Concat(Enumerable.Range(0, n).Select(_ => (char)('0' + RandomNumberGenerator.GetInt32(10))));

        public static string RandomCode(int n)
        {
            const string chars = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
            return string.Concat(Enumerable.Range(0, n).Select(_ => chars[RandomNumberGenerator.GetInt32(chars.Length)]));
        }

        public static string RandomToken() => Convert.ToHexString(RandomNumberGenerator.GetBytes(24)).ToLowerInvariant();

        public string NewActivationCode(UserRec u)
        {
            u.ActivationCode = RandomCode(6);
            u.ActivationCodeExpires = DateTime.UtcNow.AddDays(30);
            Print("Activation code for " + u.Username + ": " + u.ActivationCode);
            return u.ActivationCode;
        }

        public TokenRec IssueToken(UserRec u)
        {
            var t = new TokenRec { Access = RandomToken(), Refresh = RandomToken(), UserId = u.Id, Expires = DateTime.UtcNow.AddHours(12) };
            Tokens[t.Access] = t;
            RefreshTokens[t.Refresh] = t;
            return t;
        }

        public UserRec UserByToken(string access)
        {
            if (string.IsNullOrEmpty(access) || !Tokens.TryGetValue(access, out var t) || t.Expires < DateTime.UtcNow)
            {
                return null;
            }
            return Users.FirstOrDefault(u => u.Id == t.UserId);
        }

        public OtpRec NewOtp(UserRec u, string purpose)
        {
            var o = new OtpRec { Ref = Guid.NewGuid().ToString(), Code = RandomDigits(6), UserId = u.Id, Purpose = purpose, Expires = DateTime.UtcNow.AddMinutes(10) };
            Otps[o.Ref] = o;
            Print("OTP for " + u.Username + ": " + o.Code + " (ref " + o.Ref + ")");
            return o;
        }

        // null = ok, else "invalid" or "expired"
        public string CheckOtp(UserRec u, string referenceId, string code, string purpose)
        {
            if (u == null || referenceId == null || !Otps.TryGetValue(referenceId, out var o) || o.UserId != u.Id || o.Purpose != purpose || o.Used || o.Code != (code ?? "").Trim())
            {
                return "invalid";
            }
            if (o.Expires < DateTime.UtcNow)
            {
                return "expired";
            }
            o.Used = true;
            return null;
        }

        // ---------- geography ----------
        public LookupRec State(string id) => Seed.States.FirstOrDefault(s => s.Id == id);
        public LookupRec District(string id) => Seed.Districts.FirstOrDefault(s => s.Id == id);
        public LookupRec City(string id) => Seed.Cities.FirstOrDefault(s => s.Id == id);
        public LookupRec Region(string id) => Seed.Regions.FirstOrDefault(s => s.Id == id);
        public LookupRec Country(string iso) => Seed.Countries.FirstOrDefault(s => Same(s.IsoCode, iso));

        // Sets StateId/DistrictId/CityId and the matching names on the profile.
        public void SetResidence(UserRec u, string stateId, string districtId, string cityId)
        {
            if (stateId != null)
            {
                u.Profile["StateId"] = stateId;
                u.Profile["ResidentialState"] = State(stateId)?.Name ?? "";
            }
            if (districtId != null)
            {
                u.Profile["DistrictId"] = districtId;
                u.Profile["ResidentialDistrict"] = District(districtId)?.Name ?? "";
            }
            if (cityId != null)
            {
                u.Profile["CityId"] = cityId;
                u.Profile["ResidentialCity"] = City(cityId)?.Name ?? "";
            }
        }

        // ---------- ledger ----------
        public IEnumerable<LedgerEntry> EntriesOf(UserRec u) => Ledger.Where(e => Same(e.Username, u.Username));

        public int Earned(UserRec u, DateTime? from = null, DateTime? to = null) =>
            EntriesOf(u).Where(e => e.Kind == "earn" && (from == null || e.Date >= from) && (to == null || e.Date < to)).Sum(e => e.Points);

        public int Redeemed(UserRec u, DateTime? before = null) => EntriesOf(u).Where(e => e.Kind == "redeem" && (before == null || e.Date < before)).Sum(e => e.Points);

        public int Balance(UserRec u) => Earned(u) - Redeemed(u);

        public string PromotionName(string id) => Seed.Promotions.FirstOrDefault(p => p.Id == id)?.Name ?? "";

        // Users that report (directly or not) to the manager.
        public List<UserRec> Below(UserRec manager)
        {
            var result = new List<UserRec>();
            var frontier = new List<string> { manager.Id };
            while (frontier.Count > 0)
            {
                var next = Users.Where(u => frontier.Contains(u.ManagerId) && !result.Contains(u)).ToList();
                result.AddRange(next);
                frontier = next.Select(u => u.Id).ToList();
            }
            return result;
        }

        public bool IsClaimant(UserRec u) => RoleOf(u) == "Retailer" || RoleOf(u) == "Mechanic";

        // Claims the coupons for the user (E38): returns the response object.
        public (int status, object body) Claim(UserRec u, string[] codes)
        {
            var results = new List<object>();
            var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            int ok = 0, total = 0;
            var batch = Guid.NewGuid().ToString();
            foreach (var raw in codes)
            {
                var code = raw.Trim().ToUpperInvariant();
                string status = "Failed", message;
                int points = 0;
                if (!seen.Add(code))
                {
                    message = "Coupon code repeated in this claim";
                }
                else if (!Coupons.TryGetValue(code, out var c))
                {
                    message = "Invalid coupon code";
                }
                else if (c.UsedBy != null)
                {
                    message = c.UsedBy == u.Id ? "Coupon already claimed by you" : "Coupon already claimed";
                }
                else
                {
                    c.UsedBy = u.Id;
                    points = c.Points;
                    status = "Success";
                    message = "Coupon claimed successfully";
                    ok++;
                    total += points;
                    Ledger.Add(new LedgerEntry
                    {
                        Username = u.Username, Kind = "earn", Points = c.Points, Date = DateTime.UtcNow, CouponCode = c.Code, PromotionId = c.PromotionId,
                        Product = c.Product, Description = "Coupon " + c.Code + " claimed", BatchId = batch, Source = "MobileApp"
                    });
                }
                results.Add(new { status, couponcode = code, message, points = points.ToString(CultureInfo.InvariantCulture) });
            }
            var overall = ok > 0 ? "Success" : "Failed";
            var statusMessage = ok > 0 ? ok + " of " + codes.Length + " coupon(s) claimed, " + total + " points credited" : "No coupon could be claimed";
            return (200, new { status = overall, statusMessage, couponcode = results });
        }

        // ---------- hub ----------
        public static DateTime Offset(JsonObject data, string key, int fallbackDays) =>
            DateTime.UtcNow.Date.AddDays(data?[key] != null ? (int)data[key] : fallbackDays);

        public static string Iso(DateTime d) => d.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);

        public JsonObject FindGoalQuest(string componentId, out JsonObject hub)
        {
            foreach (var h in Seed.Hubs)
            {
                foreach (JsonObject c in h["components"].AsArray())
                {
                    if ((string)c["id"] == componentId)
                    {
                        hub = h;
                        return c;
                    }
                }
            }
            hub = null;
            return null;
        }

        public JsonObject FindRewardComponent(string rewardId, out JsonObject reward)
        {
            foreach (var h in Seed.Hubs)
            {
                foreach (JsonObject c in h["components"].AsArray())
                {
                    if (string.Equals((string)c["type"], "goalQuest", StringComparison.OrdinalIgnoreCase))
                    {
                        foreach (JsonObject r in c["data"]["Rewards"].AsArray())
                        {
                            if (Same((string)r["Id"], rewardId))
                            {
                                reward = r;
                                return c;
                            }
                        }
                    }
                }
            }
            reward = null;
            return null;
        }

        public JsonObject SelectedReward(UserRec u, JsonObject goalComponent)
        {
            if (!u.SelectedRewards.TryGetValue((string)goalComponent["id"], out var rid))
            {
                return null;
            }
            return goalComponent["data"]["Rewards"].AsArray().Cast<JsonObject>().FirstOrDefault(r => (string)r["Id"] == rid);
        }

        public JsonObject Hub(JsonObject hub, UserRec u)
        {
            var comps = new JsonArray();
            foreach (JsonObject c in hub["components"].AsArray())
            {
                var type = (string)c["type"];
                var cfg = (JsonObject)(c["data"]?.DeepClone() ?? new JsonObject());
                var data = new JsonObject();
                switch (type.ToLowerInvariant())
                {
                    case "pointssummary":
                        data = cfg;
                        break;
                    case "cmspage":
                        var page = Seed.ContentPages.FirstOrDefault(p => (string)p["id"] == (string)cfg["contentPageId"]);
                        data["Id"] = (string)cfg["contentPageId"];
                        data["LiveContent"] = page != null ? (string)page["html"] : "";
                        break;
                    case "messagepage":
                        var mp = Seed.MessagePages.FirstOrDefault(p => (string)p["id"] == (string)cfg["messagePageId"]);
                        data["Id"] = (string)cfg["messagePageId"];
                        data["DisplayType"] = new JsonArray((string)(mp?["displayType"] ?? "TeaserImageAndTitleAndTeaserCopy"));
                        var arts = new JsonArray();
                        foreach (JsonObject a in mp?["articles"]?.AsArray() ?? new JsonArray())
                        {
                            arts.Add(new JsonObject
                            {
                                ["Id"] = (string)a["id"], ["ArticleDate"] = ArticleDate(a).ToString("dd/MM/yyyy", CultureInfo.InvariantCulture),
                                ["Title"] = (string)a["title"], ["TeaserText"] = (string)a["teaserText"], ["TeaserImage"] = (string)a["teaserImage"]
                            });
                        }
                        data["Articles"] = arts;
                        data["Categories"] = mp?["categories"]?.DeepClone() ?? new JsonArray();
                        break;
                    case "league":
                        data = cfg;
                        data["Items"] = League(cfg);
                        break;
                    case "myperformance":
                        data = cfg;
                        var ps = Offset(cfg, "startOffsetDays", -30);
                        var pe = Offset(cfg, "endOffsetDays", 60);
                        data["StartDate"] = ps.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
                        data["EndDate"] = pe.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
                        data["LastUpdated"] = DateTime.UtcNow.ToString("dd/MM/yyyy HH:mm", CultureInfo.InvariantCulture);
                        data["Achieved"] = Earned(u, ps, pe.AddDays(1));
                        break;
                    case "goalquest":
                        data = cfg;
                        FillGoalQuest(data, u, SelectedReward(u, c), (string)c["id"]);
                        break;
                    case "managergoalquest":
                        data = cfg;
                        FillManagerGoalQuest(data, u);
                        break;
                    case "myawards":
                        data = cfg;
                        data["Items"] = new JsonArray(Sales(u).Select(s => (JsonNode)s).ToArray());
                        break;
                    case "claimform":
                        data = cfg;
                        data["Items"] = new JsonArray(Sales(u).Select(s =>
                        {
                            s["ClaimStatus"] = new JsonObject { ["Name"] = "Claimed", ["DisplayName"] = "Claimed", ["Index"] = "1" };
                            s["CanBeClaimed"] = false;
                            s["dateOfStatusChange"] = s["dateOfClaim"]?.DeepClone();
                            return (JsonNode)s;
                        }).ToArray());
                        break;
                    default:
                        data = cfg;
                        break;
                }
                comps.Add(new JsonObject
                {
                    ["Id"] = (string)c["id"], ["DisplayOrder"] = (int)c["displayOrder"], ["Width"] = 12, ["Height"] = 1,
                    ["Type"] = type, ["GroupId"] = c["groupId"]?.DeepClone(), ["Data"] = data
                });
            }
            return new JsonObject { ["Id"] = (string)hub["id"], ["Title"] = (string)hub["title"], ["Components"] = comps };
        }

        public static DateTime ArticleDate(JsonObject a) => DateTime.UtcNow.Date.AddDays(-(int)(a["daysAgo"] ?? 0));

        void FillGoalQuest(JsonObject data, UserRec u, JsonObject selected, string componentId)
        {
            var ps = Offset(data, "promotionStartOffsetDays", -30);
            var pe = Offset(data, "promotionEndOffsetDays", 60);
            data["Id"] = componentId;
            data["GoalSelectionStartDate"] = Iso(Offset(data, "selectionStartOffsetDays", -10));
            data["GoalSelectionEndDate"] = Iso(Offset(data, "selectionEndOffsetDays", 20).AddDays(1).AddSeconds(-1));
            data["PromotionEndDate"] = Iso(pe);
            var achieved = Earned(u, ps, pe.AddDays(1));
            data["Achievement"] = achieved;
            data["MinimumQualifierAchieved"] = achieved;
            data["SelectedRewards"] = selected?.DeepClone();
            foreach (JsonObject r in data["Rewards"].AsArray())
            {
                r["selected"] = selected != null && (string)selected["Id"] == (string)r["Id"];
            }
        }

        void FillManagerGoalQuest(JsonObject data, UserRec manager)
        {
            var goal = FindGoalQuest((string)data["goalQuestComponentId"], out _);
            var members = Below(manager).Where(x => x.Activated && !x.Disabled && IsClaimant(x)).ToList();
            if (members.Count == 0)
            {
                members = Users.Where(x => x.Activated && !x.Disabled && IsClaimant(x)).ToList();
            }
            var gd = goal?["data"] as JsonObject;
            var ps = Offset(gd, "promotionStartOffsetDays", -30);
            var pe = Offset(gd, "promotionEndOffsetDays", 60);
            var selEnd = Offset(gd, "selectionEndOffsetDays", 20).AddDays(1).AddSeconds(-1);
            var selections = new JsonArray();
            var achievements = new JsonArray();
            int selectedCount = 0, achievedCount = 0;
            foreach (var m in members)
            {
                var r = goal != null ? SelectedReward(m, goal) : null;
                long? target = r != null ? (long)r["Target"] : null;
                var achieved = Earned(m, ps, pe.AddDays(1));
                if (r != null)
                {
                    selectedCount++;
                    if (achieved >= target)
                    {
                        achievedCount++;
                    }
                }
                selections.Add(new JsonObject { ["UserID"] = m.Id, ["UserName"] = m.FullName, ["Level"] = r != null ? (int?)(int)r["TargetLevel"] : null, ["Target"] = target, ["MQTarget"] = null });
                achievements.Add(new JsonObject { ["UserID"] = m.Id, ["UserName"] = m.FullName, ["Target"] = target, ["Achieved"] = achieved, ["MQTarget"] = null, ["MQAchieved"] = null });
            }
            data["GoalSelectedParticipantCount"] = selectedCount;
            data["GoalNotSelectedParticipantCount"] = members.Count - selectedCount;
            data["ParticipantsAchievedTargetCount"] = achievedCount;
            data["ParticipantsNotAchievedTargetCount"] = members.Count - achievedCount;
            data["ParticipantsGoalSelection"] = selections;
            data["ParticipantGoalAchieved"] = achievements;
            data["GoalSelectionEndDate"] = Iso(selEnd);
            data["GoalSelectionLastDate"] = Iso(selEnd);
            data["PromotionLastDate"] = Iso(pe);
            data["CanSelectTarget"] = DateTime.UtcNow <= selEnd;
            data["IsMinimumQualifierEnabled"] = false;
            data["ManagerEarnedPoints"] = Earned(manager);
        }

        // League items: claimants ranked by points earned (ties share a rank).
        JsonArray League(JsonObject cfg)
        {
            var from = cfg["startOffsetDays"] != null ? Offset(cfg, "startOffsetDays", 0) : (DateTime?)null;
            var rows = Users.Where(x => x.Activated && !x.Disabled && IsClaimant(x))
                .Select(x => new { U = x, R = Earned(x, from) }).OrderByDescending(x => x.R).ThenBy(x => x.U.Username).ToList();
            var items = new JsonArray();
            int rank = 0, prev = int.MinValue;
            for (int i = 0; i < rows.Count; i++)
            {
                if (rows[i].R != prev)
                {
                    rank = i + 1;
                    prev = rows[i].R;
                }
                var org = OrgOf(rows[i].U);
                items.Add(new JsonObject
                {
                    ["Email"] = rows[i].U.Email, ["Username"] = rows[i].U.Username, ["FirstName"] = rows[i].U.FirstName, ["LastName"] = rows[i].U.LastName,
                    ["OrganisationCode"] = org?.Code, ["OrganisationName"] = org?.Name, ["JobRole"] = RoleOf(rows[i].U), ["Rank"] = rank, ["Result"] = rows[i].R
                });
            }
            return items;
        }

        // Sales booked by the user's coupon claims (My Awards).
        public List<JsonObject> Sales(UserRec u)
        {
            return EntriesOf(u).Where(e => e.Kind == "earn" && e.CouponCode != null).OrderByDescending(e => e.Date).Select(e =>
            {
                var sale = e.Date.AddDays(-3);
                return new JsonObject
                {
                    ["SaleId"] = e.Id, ["points"] = e.Points, ["dateOfSale"] = Iso(sale) + "Z", ["dateOfClaim"] = Iso(e.Date) + "Z",
                    ["attributes"] = new JsonArray(
                        Attr("Description", e.Description), Attr("Product", e.Product ?? ""), Attr("Quantity", "1"),
                        Attr("Value", e.Points.ToString(CultureInfo.InvariantCulture)), Attr("SellingUser", u.Username),
                        new JsonObject { ["name"] = "DateOfSale", ["valueAsString"] = Iso(sale) + "Z", ["valueAsDate"] = Iso(sale) + "Z" })
                };
            }).ToList();
        }

        static JsonObject Attr(string name, string value) => new JsonObject { ["name"] = name, ["valueAsString"] = value, ["valueAsDate"] = null };

        // ---------- lenient date parsing ----------
        public static DateTime? ParseDate(string s)
        {
            if (string.IsNullOrWhiteSpace(s))
            {
                return null;
            }
            s = s.Trim();
            string[] formats = { "dd/MM/yyyy", "d/M/yyyy", "dd-MM-yyyy", "dd.MM.yyyy", "dd/MM/yyyy HH:mm:ss", "dd/MM/yyyy HH:mm" };
            if (DateTime.TryParseExact(s, formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d))
            {
                return d;
            }
            var iso = s.EndsWith("Z") ? s.Substring(0, s.Length - 1) : s;
            if (DateTime.TryParse(iso.Replace('.', ':').Replace("::", "."), CultureInfo.InvariantCulture, DateTimeStyles.None, out d)
                || DateTime.TryParse(iso, CultureInfo.InvariantCulture, DateTimeStyles.None, out d)
                || DateTime.TryParse(s, new CultureInfo("en-GB"), DateTimeStyles.None, out d))
            {
                return d;
            }
            return null;
        }
    }

    // A tiny valid PNG of one colour (stands in for the platform's file library images).
    public static class Png
    {
        public static byte[] Solid(int w, int h, string hex)
        {
            hex = hex.TrimStart('#');
            byte r = Convert.ToByte(hex.Substring(0, 2), 16), g = Convert.ToByte(hex.Substring(2, 2), 16), b = Convert.ToByte(hex.Substring(4, 2), 16);
            var raw = new System.IO.MemoryStream();
            for (int y = 0; y < h; y++)
            {
                raw.WriteByte(0);
                for (int x = 0; x < w; x++)
                {
                    raw.WriteByte(r);
                    raw.WriteByte(g);
                    raw.WriteByte(b);
                }
            }
            var z = new System.IO.MemoryStream();
            using (var zs = new System.IO.Compression.ZLibStream(z, System.IO.Compression.CompressionLevel.Optimal, true))
            {
                raw.Position = 0;
                raw.CopyTo(zs);
            }
            var png = new System.IO.MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var ihdr = new byte[13];
            BE(ihdr, 0, w);
            BE(ihdr, 4, h);
            ihdr[8] = 8;
            ihdr[9] = 2;
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void BE(byte[] a, int o, int v)
        {
            a[o] = (byte)(v >> 24);
            a[o + 1] = (byte)(v >> 16);
            a[o + 2] = (byte)(v >> 8);
            a[o + 3] = (byte)v;
        }

        static void Chunk(System.IO.Stream s, string type, byte[] data)
        {
            var len = new byte[4];
            BE(len, 0, data.Length);
            s.Write(len);
            var td = new byte[4 + data.Length];
            System.Text.Encoding.ASCII.GetBytes(type).CopyTo(td, 0);
            data.CopyTo(td, 4);
            s.Write(td);
            uint crc = 0xFFFFFFFF;
            foreach (var bt in td)
            {
                crc ^= bt;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
                }
            }
            var c = new byte[4];
            BE(c, 0, (int)(crc ^ 0xFFFFFFFF));
            s.Write(c);
        }
    }
}
