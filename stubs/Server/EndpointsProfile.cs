// Stand-in for the loyalty platform's REST API (the real server can't be had): profile, picture, documents and menu endpoints, and the user views they return.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Solmeza.Server
{
    internal static class Views
    {
        static object Org(ServerState s, OrgRec o) => o == null ? null : new
        {
            id = o.Id, name = o.Name, organisationCode = o.Code, phone = o.Phone, email = o.Email, online = o.Online, address1 = o.Address1, address2 = o.Address2,
            address3 = o.Address3, town = o.Town, county = "", postCode = o.PostCode, gstNo = o.GstNo,
            country = new { isoCode = o.CountryCode, fullName = s.Country(o.CountryCode)?.FullName, isoCode2 = o.CountryCode?.Substring(0, 2) }
        };

        public static object Organisation(ServerState s, OrgRec o) => Org(s, o);

        // UserData (E12, E42)
        public static object UserData(ServerState s, UserRec u) => new
        {
            id = u.Id, username = u.Username, firstName = u.FirstName, lastName = u.LastName, email = u.Email, mobileNumber = u.Mobile, culture = u.Culture,
            isAdmin = u.IsAdmin, hasBeenActivated = u.Activated, primaryJobRoleId = u.JobRoleId, primaryJobRoleDescription = s.RoleOf(u),
            primaryOrganisation = Org(s, s.OrgOf(u)), userBank = new { userId = u.Id, balance = s.Balance(u) }
        };

        // User (E4, E5)
        public static object User(ServerState s, UserRec u) => new
        {
            userid = u.Id, email = u.Email, firstName = u.FirstName, lastName = u.LastName, userName = u.Username, mobileNumber = u.Mobile, hasBeenActivated = u.Activated,
            organisation = Org(s, s.OrgOf(u)) ?? new { id = "", name = "" }, jobRole = new { id = u.JobRoleId, description = s.RoleOf(u) }
        };

        // Participant (E13)
        public static Dictionary<string, string> Participant(ServerState s, UserRec u)
        {
            var org = s.OrgOf(u);
            var p = new Dictionary<string, string>();
            foreach (var key in new[] { "Gender", "MaritalStatus", "DateofBirth", "DateofAnniversary", "PanNo", "AadharNo", "DrivingNo", "PanProof", "PreferredLanguage2", "PreferredLanguage3",
                "ResidentialAddress1", "ResidentialAddress2", "ResidentialAddress3", "ResidentialCity", "ResidentialCountry", "ResidentialDistrict", "ResidentialPostalCode",
                "ResidentialState", "StateId", "DistrictId", "CityId", "SpouseName", "SpouseDob", "SpouseMobileNo", "SpouseEmailId", "Latitude", "Logitude" })
            {
                p[key] = u.P(key) ?? "";
            }
            p["UserId"] = u.Id;
            p["FirstName"] = u.FirstName;
            p["LastName"] = u.LastName;
            p["Email"] = u.Email;
            p["UserMobileNo"] = u.Mobile;
            p["UserRole"] = s.RoleOf(u);
            p["Culture"] = u.Culture;
            p["OrgName"] = org?.Name ?? "";
            p["OrgGST"] = org?.GstNo ?? "";
            p["OrgEmail"] = org?.Email ?? "";
            p["OrgMobile"] = org?.Phone ?? "";
            p["OrgAddress1"] = org?.Address1 ?? "";
            p["OrgAddress2"] = org?.Address2 ?? "";
            p["OrgAddress3"] = org?.Address3 ?? "";
            p["OrgCountry"] = org?.CountryCode ?? "";
            p["OrgPincode"] = org?.PostCode ?? "";
            p["PrimaryOrganisationId"] = org?.Id ?? "";
            p["PrimaryOrganisationName"] = org?.Name ?? "";
            return p;
        }
    }

    internal static class EndpointsProfile
    {
        static object Language(ServerState s, string nameOrCulture)
        {
            var langs = s.Seed.Platform["platformLanguages"].AsArray();
            var l = langs.FirstOrDefault(x => ServerState.Same((string)x["languageCulture"], nameOrCulture) || ServerState.Same((string)x["languageName"], nameOrCulture));
            return l == null ? null : new[] { new { languageCulture = (string)l["languageCulture"], languageName = (string)l["languageName"] } };
        }

        public static void Map(WebApplication app, ServerState s)
        {
            // E7 profile extension by mobile number (called before sign-in, so anonymous is fine)
            app.MapGet("/v1.0/participants/extension", (HttpContext ctx) =>
            {
                lock (s.Gate)
                {
                    var u = s.FindUser(ctx.Q("mobile"), "mobile") ?? s.FindAny(ctx.Q("mobile"));
                    if (u == null)
                    {
                        return Http.Json(new object[0]);
                    }
                    return Http.Json(new[]
                    {
                        new
                        {
                            userId = u.Id, PanNo = u.P("PanNo"), aadharNo = u.P("AadharNo"), drivingNo = u.P("DrivingNo"), DefaultLanguage = u.Culture,
                            Preferredlanguage2 = Language(s, u.P("PreferredLanguage2")), Preferredlanguage3 = Language(s, u.P("PreferredLanguage3"))
                        }
                    });
                }
            });

            // E12 me
            app.MapGet("/v1.0/me", (HttpContext ctx) =>
            {
                lock (s.Gate)
                {
                    var u = Http.Caller(ctx, s);
                    return u == null ? Http.Unauthorized() : Http.Json(Views.UserData(s, u));
                }
            });

            // E13 participant details
            app.MapGet("/v1.0/participants/{id}", (HttpContext ctx, string id) =>
            {
                lock (s.Gate)
                {
                    var caller = Http.Caller(ctx, s);
                    var u = s.Users.FirstOrDefault(x => x.Id == id) ?? caller;
                    if (u == null)
                    {
                        return Http.Json(new { message = "Participant not found" }, 404);
                    }
                    return Http.Json(new { participantDetail = Views.Participant(s, u) });
                }
            });

            // E14 profile update; names are resolved from the state/district/city ids
            app.MapPut("/v1.0/participants/profile", async (HttpContext ctx) =>
            {
                var f = await Http.Form(ctx);
                lock (s.Gate)
                {
                    var u = Http.Caller(ctx, s);
                    if (u == null)
                    {
                        return Http.Unauthorized();
                    }
                    if (!string.IsNullOrEmpty(f.Get("UserId")) && f.Get("UserId") != u.Id && !u.IsAdmin)
                    {
                        return Http.Json(new { message = "A participant can only update their own profile." }, 403);
                    }
                    var email = f.Get("email");
                    if (!string.IsNullOrWhiteSpace(email) && s.Users.Any(x => x != u && ServerState.Same(x.Email, email)))
                    {
                        return Http.ModelState(("participantRegistrationFormErrorEmailExist", "This e-mail address is already registered."));
                    }
                    var pan = f.Get("panNo");
                    if (!string.IsNullOrWhiteSpace(pan) && s.Users.Any(x => x != u && ServerState.Same(x.P("PanNo"), pan)))
                    {
                        return Http.ModelState(("participantRegistrationFormErrorPanExist", "This PAN number is already registered."));
                    }
                    u.FirstName = f.Get("firstName") ?? u.FirstName;
                    u.LastName = f.Get("lastName") ?? u.LastName;
                    u.Email = string.IsNullOrWhiteSpace(email) ? u.Email : email;
                    var map = new Dictionary<string, string>
                    {
                        ["Preferredlanguage2"] = "PreferredLanguage2", ["Preferredlanguage3"] = "PreferredLanguage3", ["Dateofbirth"] = "DateofBirth", ["Gender"] = "Gender",
                        ["MaritalStatus"] = "MaritalStatus", ["ResidentialAddress1"] = "ResidentialAddress1", ["ResidentialAddress2"] = "ResidentialAddress2",
                        ["ResidentialAddress3"] = "ResidentialAddress3", ["ResidentialPostalCode"] = "ResidentialPostalCode", ["ResidentialCountry"] = "ResidentialCountry",
                        ["DateofAnniversary"] = "DateofAnniversary", ["SpouseName"] = "SpouseName", ["SpouseDob"] = "SpouseDob", ["SpouseMobileNo"] = "SpouseMobileNo",
                        ["SpouseEmailId"] = "SpouseEmailId", ["panNo"] = "PanNo"
                    };
                    foreach (var kv in map)
                    {
                        if (f.ContainsKey(kv.Key))
                        {
                            u.Profile[kv.Value] = f.Get(kv.Key) ?? "";
                        }
                    }
                    if (!string.Equals(f.Get("IsMarried"), "true", StringComparison.OrdinalIgnoreCase) && f.ContainsKey("IsMarried"))
                    {
                        u.Profile["DateofAnniversary"] = "";
                    }
                    s.SetResidence(u, f.Get("StateId"), f.Get("DistrictId"), f.Get("CityId"));
                    var org = s.OrgOf(u);
                    if (org != null && f.ContainsKey("orgGST"))
                    {
                        org.GstNo = f.Get("orgGST");
                    }
                    return Http.Json(Views.Participant(s, u));
                }
            });

            // E15 profile picture
            app.MapGet("/v1.0/participants/{id}/picture", (HttpContext ctx, string id) =>
            {
                lock (s.Gate)
                {
                    var u = s.Users.FirstOrDefault(x => x.Id == id) ?? Http.Caller(ctx, s);
                    if (u == null)
                    {
                        return Http.Json(new { message = "Participant not found" }, 404);
                    }
                    return Http.Json(new { profilePicturePath = u.Picture ?? "" });
                }
            });

            // E16 profile picture upload (0 bytes removes it)
            app.MapPost("/v1.0/participants/picture", async (HttpContext ctx) =>
            {
                var f = await Http.Form(ctx);
                var bytes = await Http.FormFile(ctx, "file[0]");
                lock (s.Gate)
                {
                    var u = Http.Caller(ctx, s);
                    if (u == null)
                    {
                        return Http.Unauthorized();
                    }
                    if (!string.IsNullOrEmpty(f.Get("userId")) && f.Get("userId") != u.Id && !u.IsAdmin)
                    {
                        return Http.Json(new { message = "A participant can only change their own picture." }, 403);
                    }
                    if (bytes == null || bytes.Length == 0)
                    {
                        u.Picture = "";
                    }
                    else
                    {
                        var png = bytes.Length > 4 && bytes[0] == 0x89 && bytes[1] == (byte)'P';
                        u.Picture = "data:image/" + (png ? "png" : "jpeg") + ";base64," + Convert.ToBase64String(bytes);
                    }
                    return Http.Json(new { profilePicturePath = u.Picture });
                }
            });

            // E17, E18 document uploads; the file is then served at /v1.0/files/<fileName>
            foreach (var kind in new[] { "pan", "gst" })
            {
                app.MapPost("/v1.0/documents/" + kind, async (HttpContext ctx) =>
                {
                    var f = await Http.Form(ctx);
                    var bytes = await Http.FormFile(ctx, "file[0]");
                    lock (s.Gate)
                    {
                        var u = Http.Caller(ctx, s) ?? s.FindAny(f.Get("id"));
                        if (u == null)
                        {
                            return Http.ModelState(("UserInvalid", "The participant could not be found."));
                        }
                        if (bytes == null || bytes.Length == 0)
                        {
                            return Http.ModelState(("File", "The file is empty."));
                        }
                        var png = bytes.Length > 4 && bytes[0] == 0x89 && bytes[1] == (byte)'P';
                        var name = kind + "_" + Guid.NewGuid().ToString("N") + (png ? ".png" : ".jpg");
                        s.Files[name] = new FileRec { Id = name, Bytes = bytes, ContentType = png ? "image/png" : "image/jpeg" };
                        u.Documents.Add(name);
                        return Http.Json(new { fileName = name });
                    }
                });
            }

            // E19 attach an uploaded PAN proof to the participant
            app.MapPut("/v1.0/participants/pan-file", async (HttpContext ctx) =>
            {
                var f = await Http.Form(ctx);
                lock (s.Gate)
                {
                    var u = s.FindAny(f.Get("UserId")) ?? Http.Caller(ctx, s);
                    var file = f.Get("FileName");
                    if (u == null)
                    {
                        return Http.ModelState(("UserInvalid", "The participant could not be found."));
                    }
                    if (string.IsNullOrEmpty(file) || !u.Documents.Contains(file))
                    {
                        return Http.ModelState(("FileName", "The file was not uploaded by this participant."));
                    }
                    u.Profile["PanProof"] = file;
                    return Http.Json(new { userId = u.Id, panProof = file });
                }
            });

            // E20 organisation GST number and proof
            app.MapPut("/v1.0/organisations/gst", async (HttpContext ctx) =>
            {
                var f = await Http.Form(ctx);
                lock (s.Gate)
                {
                    var org = s.Seed.Organisations.FirstOrDefault(o => o.Id == f.Get("organisationID"));
                    if (org == null)
                    {
                        return Http.ModelState(("OrganisationInvalid", "The organisation could not be found."));
                    }
                    var file = f.Get("fileName");
                    if (!string.IsNullOrEmpty(file) && !s.Files.ContainsKey(file))
                    {
                        return Http.ModelState(("FileName", "The file was not uploaded."));
                    }
                    org.GstNo = f.Get("gstNo") ?? org.GstNo;
                    org.GstFile = string.IsNullOrEmpty(file) ? org.GstFile : file;
                    return Http.Json(new { organisationID = org.Id, gstNo = org.GstNo, fileName = org.GstFile });
                }
            });

            // E21 menus
            app.MapGet("/v1.0/menus", () => Http.Json(s.Seed.Menus));

            // Web pages that Quizpage / PowerBIReportPage menu items open in a WebView (root + "/" + url)
            app.MapGet("/pages/{*path}", (string path) =>
            {
                var page = s.Seed.WebPages.FirstOrDefault(p => ServerState.Same((string)p["path"], "pages/" + path));
                return page == null ? Results.NotFound() : Results.Content((string)page["html"], "text/html");
            });
        }
    }
}
