// Stand-in for the loyalty platform's REST API (the real server can't be had): token, OTP, activation, password, activity and registration endpoints.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Solmeza.Server
{
    internal static class EndpointsAccount
    {
        const string InvalidGrant = "invalid_grant", Locked = "account_locked", Disabled = "account_disabled", Expired = "password_expired", InvalidOtp = "invalid_otp";

        static IResult AuthError(string error, string description) => Http.Json(new { error, error_description = description }, 400);

        static string InvalidKey(string type) =>
            string.Equals(type, "mobile", StringComparison.OrdinalIgnoreCase) ? "MobileInvalid" : string.Equals(type, "email", StringComparison.OrdinalIgnoreCase) ? "EmailInvalid" : "UserInvalid";

        public static void Map(WebApplication app, ServerState s)
        {
            // E1 token: password, otp and refresh_token grants
            app.MapPost("/token", async (HttpContext ctx) =>
            {
                var f = await Http.Form(ctx);
                lock (s.Gate)
                {
                    var grant = (f.Get("grant_type") ?? "").ToLowerInvariant();
                    UserRec u;
                    if (grant == "refresh_token")
                    {
                        if (!s.RefreshTokens.TryGetValue(f.Get("refresh_token") ?? "", out var old))
                        {
                            return AuthError(InvalidGrant, "The refresh token is invalid.");
                        }
                        u = s.Users.First(x => x.Id == old.UserId);
                        if (u.Disabled || u.Locked)
                        {
                            return AuthError(u.Disabled ? Disabled : Locked, "The account can no longer sign in.");
                        }
                        return Token(s, u);
                    }
                    if (grant == "otp")
                    {
                        u = s.FindUser(f.Get("loginid"), f.Get("type"));
                        if (u == null)
                        {
                            return AuthError(InvalidGrant, "The user name or password is incorrect.");
                        }
                        var check = s.CheckOtp(u, f.Get("referenceID"), f.Get("otp"), "CS_Login");
                        if (check != null)
                        {
                            return AuthError(InvalidOtp, check == "expired" ? "The OTP has expired." : "The OTP is invalid.");
                        }
                    }
                    else if (grant == "password")
                    {
                        u = string.IsNullOrEmpty(f.Get("type")) ? s.FindAny(f.Get("username")) : s.FindUser(f.Get("username"), f.Get("type"));
                        if (u == null)
                        {
                            return AuthError(InvalidGrant, "The user name or password is incorrect.");
                        }
                        if (u.Disabled)
                        {
                            return AuthError(Disabled, "Your account has been disabled. Please contact the programme administrator.");
                        }
                        if (u.Locked)
                        {
                            return AuthError(Locked, "Your account is locked.");
                        }
                        if (!ServerState.CheckPassword(u, f.Get("password")))
                        {
                            if (u.Activated && ++u.FailedLogins >= 5)
                            {
                                u.Locked = true;
                                s.Print("Account locked after 5 failed sign-ins: " + u.Username);
                            }
                            return AuthError(InvalidGrant, "The user name or password is incorrect.");
                        }
                    }
                    else
                    {
                        return AuthError("unsupported_grant_type", "The grant type is not supported.");
                    }
                    if (u.Disabled)
                    {
                        return AuthError(Disabled, "Your account has been disabled. Please contact the programme administrator.");
                    }
                    if (u.Locked)
                    {
                        return AuthError(Locked, "Your account is locked.");
                    }
                    if (!u.Activated)
                    {
                        return AuthError(InvalidGrant, "The account has not been activated.");
                    }
                    if (u.PasswordExpired && grant == "password")
                    {
                        return AuthError(Expired, "Your password has expired. Please change it.");
                    }
                    u.FailedLogins = 0;
                    return Token(s, u);
                }
            });

            // E2 account details by login id
            app.MapGet("/v1.0/account/details", (HttpContext ctx) =>
            {
                lock (s.Gate)
                {
                    var type = ctx.Q("loginType");
                    var u = s.FindUser(ctx.Q("loginId"), type);
                    if (u == null)
                    {
                        return Http.ModelState((InvalidKey(type), "No participant is registered with this " + (type ?? "username") + "."));
                    }
                    if (string.Equals(ctx.Q("mode"), "login", StringComparison.OrdinalIgnoreCase) && !u.Activated)
                    {
                        return Http.ModelState(("ParticipantNotActivated", "The account has not been activated yet."));
                    }
                    return Http.Json(new { id = u.Id, username = u.Username, emailAddress = u.Email, mobilePhoneNumber = u.Mobile });
                }
            });

            // E3 send an OTP (login or activation)
            app.MapPost("/v1.0/otp/send", async (HttpContext ctx) =>
            {
                var f = await Http.Form(ctx);
                lock (s.Gate)
                {
                    var u = s.FindAny(f.Get("userId"));
                    if (u == null)
                    {
                        return Http.ModelState(("UserInvalid", "The participant could not be found."));
                    }
                    var purpose = string.Equals(f.Get("requestType"), "CS_Activation", StringComparison.OrdinalIgnoreCase) ? "CS_Activation" : "CS_Login";
                    if (purpose == "CS_Activation" && u.Activated)
                    {
                        return Http.ModelState(("ParticipantActivationActivationActive", "Validation_UserAlreadyActive"));
                    }
                    if (purpose == "CS_Login" && !u.Activated)
                    {
                        return Http.ModelState(("ParticipantActivationActivationInvalid", "Validation_InvalidCredentials"));
                    }
                    var o = s.NewOtp(u, purpose);
                    return Http.Json(new { otp = o.Code, referenceID = o.Ref, message = 1, expiryTime = o.Expires.ToString("o") });
                }
            });

            // E4 validate the activation OTP
            app.MapPost("/v1.0/activation/validate-otp", async (HttpContext ctx) =>
            {
                var f = await Http.Form(ctx);
                lock (s.Gate)
                {
                    var u = s.FindAny(f.Get("username"));
                    if (u == null)
                    {
                        return Http.ModelState(("ParticipantActivationActivationInvalid", "Validation_InvalidCredentials"));
                    }
                    if (u.Activated)
                    {
                        return Http.ModelState(("ParticipantActivationActivationActive", "Validation_UserAlreadyActive"));
                    }
                    var check = s.CheckOtp(u, f.Get("referenceID"), f.Get("otp"), "CS_Activation");
                    if (check == "expired")
                    {
                        return Http.ModelState(("otpExpired", "The OTP has expired."));
                    }
                    if (check != null)
                    {
                        return Http.ModelState(("AccountInvalidOTP", "The OTP is invalid."));
                    }
                    var code = u.ActivationCode ?? s.NewActivationCode(u);
                    return Http.Json(new { user = Views.User(s, u), activationCode = code });
                }
            });

            // E5 validate an activation code
            app.MapPost("/v1.0/activation/validate", async (HttpContext ctx) =>
            {
                var f = await Http.Form(ctx);
                lock (s.Gate)
                {
                    var u = s.FindUser(f.Get("username"), f.Get("type")) ?? s.FindAny(f.Get("username"));
                    var error = CheckActivation(u, f.Get("activationCode"));
                    return error ?? Http.Json(Views.User(s, u));
                }
            });

            // E6 activate: set password, security Q/A and details
            app.MapPost("/v1.0/activation/activate", async (HttpContext ctx) =>
            {
                var f = await Http.Form(ctx);
                lock (s.Gate)
                {
                    var u = s.FindUser(f.Get("username"), f.Get("type")) ?? s.FindAny(f.Get("username"));
                    var error = CheckActivation(u, f.Get("activationCode"));
                    if (error != null)
                    {
                        return error;
                    }
                    var password = f.Get("password");
                    if (string.IsNullOrEmpty(password) || password != f.Get("confirmPassword"))
                    {
                        return Http.ModelState(("ConfirmPassword", "The password and confirmation password do not match."));
                    }
                    if (!string.Equals(f.Get("termsAccepted"), "true", StringComparison.OrdinalIgnoreCase))
                    {
                        return Http.ModelState(("TermsAccepted", "The terms and conditions must be accepted."));
                    }
                    var email = f.Get("email");
                    if (!string.IsNullOrEmpty(email) && s.Users.Any(x => x != u && ServerState.Same(x.Email, email)))
                    {
                        return Http.ModelState(("participantRegistrationFormErrorEmailExist", "This e-mail address is already registered."));
                    }
                    u.Email = string.IsNullOrEmpty(email) ? u.Email : email;
                    u.FirstName = f.Get("firstName") ?? u.FirstName;
                    u.LastName = f.Get("lastName") ?? u.LastName;
                    u.SecurityQuestion = f.Get("securityQuestion");
                    u.SecurityAnswer = f.Get("securityAnswer");
                    u.Password = ServerState.HashPassword(password);
                    u.Activated = true;
                    u.PasswordExpired = false;
                    u.ActivationCode = null;
                    s.Print("Account activated: " + u.Username);
                    return Http.Json(new { userId = u.Id, hasBeenActivated = true });
                }
            });

            // E8 password reset: a temporary password is sent (printed), to be changed at the next sign-in
            app.MapPost("/v1.0/account/password/reset", async (HttpContext ctx) =>
            {
                var f = await Http.Form(ctx);
                lock (s.Gate)
                {
                    var u = s.FindAny(f.Get("username"));
                    if (u == null || !u.Activated)
                    {
                        return Http.ModelState(("UserInvalid", "No active participant has this user name."));
                    }
                    var temp = "Tmp" + ServerState.RandomDigits(5) + "!";
                    u.Password = ServerState.HashPassword(temp);
                    u.PasswordExpired = true;
                    u.Locked = false;
                    u.FailedLogins = 0;
                    s.Print("Temporary password for " + u.Username + ": " + temp);
                    return Results.StatusCode(202);
                }
            });

            // E9 change password (by user name and old password)
            app.MapPost("/v1.0/account/password/change", async (HttpContext ctx) =>
            {
                var f = await Http.Form(ctx);
                lock (s.Gate)
                {
                    var u = s.FindAny(f.Get("username")) ?? Http.Caller(ctx, s);
                    var oldPassword = f.Get("oldpassword");
                    var newPassword = f.Get("newpassword");
                    if (u == null || !ServerState.CheckPassword(u, oldPassword))
                    {
                        return Http.ModelState(("AccountsTheOldPasswordIsIncorrect", "The old password is incorrect."));
                    }
                    if (newPassword == oldPassword)
                    {
                        return Http.ModelState(("AccountsTheNewPasswordcannotBeSameAsOld", "The new password cannot be the same as the old password."));
                    }
                    if (string.IsNullOrEmpty(newPassword) || newPassword != f.Get("confirmpassword"))
                    {
                        return Http.ModelState(("ConfirmPassword", "The new password and confirmation password do not match."));
                    }
                    u.Password = ServerState.HashPassword(newPassword);
                    u.PasswordExpired = false;
                    return Http.Json(new { message = "Password changed" });
                }
            });

            // E10, E23, E24 activity reports (stored on the user)
            foreach (var (path, kind) in new[] { ("/v1.0/activity/password-changed", "PasswordChanged"), ("/v1.0/activity/login", "Login"), ("/v1.0/activity/logout", "Logout") })
            {
                app.MapPost(path, async (HttpContext ctx) =>
                {
                    var f = await Http.Form(ctx);
                    lock (s.Gate)
                    {
                        var u = Http.Caller(ctx, s) ?? s.FindAny(f.Get("UserId"));
                        if (u == null)
                        {
                            return Http.Json(new { recorded = (string)null });
                        }
                        var entry = new Dictionary<string, string>(f) { ["Activity"] = kind, ["ReceivedUtc"] = DateTime.UtcNow.ToString("o") };
                        u.Activities.Add(entry);
                        return Http.Json(new { recorded = kind });
                    }
                });
            }

            // E11 security question
            app.MapPost("/v1.0/account/security-question", async (HttpContext ctx) =>
            {
                var f = await Http.Form(ctx);
                lock (s.Gate)
                {
                    var u = Http.Caller(ctx, s);
                    if (u == null)
                    {
                        return Http.Unauthorized();
                    }
                    if (string.IsNullOrWhiteSpace(f.Get("securityQuestion")) || string.IsNullOrWhiteSpace(f.Get("securityAnswer")))
                    {
                        return Http.ModelState(("SecurityAnswer", "A security question and answer are required."));
                    }
                    u.SecurityQuestion = f.Get("securityQuestion");
                    u.SecurityAnswer = f.Get("securityAnswer");
                    return Http.Json(new { securityQuestion = u.SecurityQuestion });
                }
            });

            // E22 platform settings
            app.MapGet("/v1.0/platform/settings", () => Http.Json(s.Seed.Platform));

            // E25 device ids
            app.MapPost("/v1.0/devices", async (HttpContext ctx) =>
            {
                var f = await Http.Form(ctx);
                lock (s.Gate)
                {
                    var u = s.FindAny(f.Get("userId")) ?? Http.Caller(ctx, s);
                    var device = f.Get("deviceId");
                    if (u == null || string.IsNullOrWhiteSpace(device))
                    {
                        return Http.ModelState(("UserInvalid", "A known user id and a device id are required."));
                    }
                    if (!u.DeviceIds.Contains(device))
                    {
                        u.DeviceIds.Add(device);
                        s.Print("Device id for " + u.Username + ": " + device);
                    }
                    return Http.Json(new { userId = u.Id, deviceIds = u.DeviceIds });
                }
            });

            // E42 registration: an unactivated participant with an activation code
            app.MapPost("/v1.0/register", async (HttpContext ctx) =>
            {
                var f = await Http.Form(ctx);
                lock (s.Gate)
                {
                    var mobile = f.Get("MobileNumber");
                    var username = string.IsNullOrWhiteSpace(f.Get("Username")) ? mobile : f.Get("Username");
                    if (string.IsNullOrWhiteSpace(username) || string.IsNullOrWhiteSpace(mobile) || string.IsNullOrWhiteSpace(f.Get("FirstName")))
                    {
                        return Http.ModelState(("participantRegistrationFormErrorUserExist", "First name and mobile number are required."));
                    }
                    var clash = Clashes(s, f.Get("Email"), username, f.Get("PanNo"), mobile);
                    if (clash.Length > 0)
                    {
                        return Http.ModelState(clash);
                    }
                    var primary = f.Get("PrimaryOrganisationName");
                    OrgRec org = null;
                    if (!string.IsNullOrWhiteSpace(primary))
                    {
                        org = s.Seed.Organisations.FirstOrDefault(o => ServerState.Same(o.Name, primary) || ServerState.Same(o.Id, primary));
                        if (org == null && !ServerState.Same(primary, f.Get("OrgName")))
                        {
                            return Http.ModelState(("participantRegistrationFormErrorSubDistrubutorNotExist", "The sub-distributor does not exist."));
                        }
                    }
                    if (org == null && !string.IsNullOrWhiteSpace(f.Get("OrgName")))
                    {
                        org = new OrgRec
                        {
                            Id = Guid.NewGuid().ToString(), Name = f.Get("OrgName"), Code = "ORG" + ServerState.RandomDigits(4), Email = f.Get("orgEmail"), Phone = f.Get("orgMobile"),
                            Address1 = f.Get("orgAddress1"), Address2 = f.Get("orgAddress2"), Address3 = f.Get("orgAddress3"),
                            Town = s.City(f.Get("orgCityId") ?? "")?.Name, PostCode = f.Get("orgPincode"), CountryCode = string.IsNullOrEmpty(f.Get("orgCountry")) ? "IND" : f.Get("orgCountry")
                        };
                        s.Seed.Organisations.Add(org);
                    }
                    var role = s.Seed.JobRoles.FirstOrDefault(r => r.Id == f.Get("JobRoleId") || ServerState.Same(r.Description, f.Get("JobRoleId")));
                    var u = new UserRec
                    {
                        Id = Guid.NewGuid().ToString(), Username = username, Mobile = mobile, Email = f.Get("Email"), FirstName = f.Get("FirstName"), LastName = f.Get("LastName"),
                        JobRoleId = role?.Id ?? s.Seed.JobRoles.First(r => r.Description == "Retailer").Id, OrganisationId = org?.Id ?? s.Seed.Organisations.First().Id,
                        Culture = string.IsNullOrWhiteSpace(f.Get("Culture")) ? "en-US" : f.Get("Culture")
                    };
                    foreach (var key in new[] { "Gender", "ResidentialAddress1", "ResidentialAddress2", "ResidentialAddress3", "ResidentialPostalCode", "ResidentialCountry", "DateofAnniversary", "PanNo", "AadharNo", "DrivingNo" })
                    {
                        u.Profile[key] = f.Get(key) ?? "";
                    }
                    u.Profile["DateofBirth"] = f.Get("Dateofbirth") ?? "";
                    u.Profile["MaritalStatus"] = string.Equals(f.Get("IsMarried"), "true", StringComparison.OrdinalIgnoreCase) ? "Married" : "Single";
                    s.SetResidence(u, f.Get("StateId") ?? "", f.Get("DistrictId") ?? "", f.Get("CityId") ?? "");
                    s.Users.Add(u);
                    s.NewActivationCode(u);
                    return Http.Json(Views.UserData(s, u));
                }
            });

            // E43 uniqueness of e-mail, user name and PAN
            app.MapGet("/v1.0/register/check", (HttpContext ctx) =>
            {
                lock (s.Gate)
                {
                    var clash = Clashes(s, ctx.Q("email"), ctx.Q("username"), ctx.Q("pan"), null);
                    return clash.Length > 0 ? Http.ModelState(clash) : Http.Json(new { unique = true });
                }
            });

            // E44 uniqueness of a mobile number
            app.MapGet("/v1.0/register/check-mobile", (HttpContext ctx) =>
            {
                lock (s.Gate)
                {
                    var clash = Clashes(s, null, null, null, ctx.Q("mobile"));
                    return clash.Length > 0 ? Http.ModelState(clash) : Http.Json(new { unique = true });
                }
            });
        }

        static IResult Token(ServerState s, UserRec u)
        {
            var t = s.IssueToken(u);
            return Http.Json(new
            {
                access_token = t.Access, token_type = "bearer", expires_in = (long)(t.Expires - DateTime.UtcNow).TotalSeconds, refresh_token = t.Refresh,
                expiresUtc = t.Expires.ToString("o"), username = u.Username, isAdmin = u.IsAdmin
            });
        }

        static IResult CheckActivation(UserRec u, string code)
        {
            if (u == null || string.IsNullOrEmpty(code) || !string.Equals(u.ActivationCode, code.Trim(), StringComparison.OrdinalIgnoreCase) && !u.Activated)
            {
                return Http.ModelState(("ParticipantActivationActivationInvalid", "Validation_InvalidCredentials"));
            }
            if (u.Activated)
            {
                return Http.ModelState(("ParticipantActivationActivationActive", "Validation_UserAlreadyActive"));
            }
            if (u.ActivationCodeExpires < DateTime.UtcNow)
            {
                return Http.ModelState(("ParticipantActivationActivationInvalid", "Validation_InvalidCredentials"));
            }
            return null;
        }

        static (string, string)[] Clashes(ServerState s, string email, string username, string pan, string mobile)
        {
            var list = new List<(string, string)>();
            if (!string.IsNullOrWhiteSpace(username) && s.Users.Any(u => ServerState.Same(u.Username, username.Trim())))
            {
                list.Add(("participantRegistrationFormErrorUserExist", "This user name is already registered."));
            }
            if (!string.IsNullOrWhiteSpace(mobile) && s.Users.Any(u => ServerState.Same(u.Mobile, mobile.Trim())))
            {
                list.Add(("participantRegistrationFormErrorMobileExist", "This mobile number is already registered."));
            }
            if (!string.IsNullOrWhiteSpace(pan) && s.Users.Any(u => ServerState.Same(u.P("PanNo"), pan.Trim())))
            {
                list.Add(("participantRegistrationFormErrorPanExist", "This PAN number is already registered."));
            }
            if (!string.IsNullOrWhiteSpace(email) && s.Users.Any(u => ServerState.Same(u.Email, email.Trim())))
            {
                list.Add(("participantRegistrationFormErrorEmailExist", "This e-mail address is already registered."));
            }
            return list.ToArray();
        }
    }
}
