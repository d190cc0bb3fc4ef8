using System;
using FendaRex.Solmeza.Constants;
using FendaRex.Solmeza.DataLayer;
using FendaRex.Solmeza.Models;
using Newtonsoft.Json;
using System.Net;
using FileWebResponse = FendaRex.Solmeza.Models.FileWebResponse;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Essentials;


namespace FendaRex.Solmeza.Networking
{
    public class ServicesClient : IServicesClient
    {
        /// <summary>
        /// Shared request client. Many methods assign a new HttpClient here before sending. Methods
        /// that send through it without doing so inherit its current default headers, including any
        /// Authorization left by the last method that replaced it, or set on it directly by
        /// GetInstanceInfoAsync, SetSelectedReward or SSOCatalogueRedirect.
        /// </summary>
        HttpClient client = null;

        string servicesRoot = null;
        /// <summary>
        /// Copied from AppConstants.Urls.menuId when the instance is built and sent as the
        /// Nexus-Environment-Key header; several methods read that constant directly instead of
        /// this field.
        /// </summary>
        private readonly string nexusEnvironmentKey = FendaRex.Solmeza.Constants.AppConstants.Urls.menuId;
        /// <summary>
        /// Written at the start of each GetFilteredClaimFormDataAsync call from
        /// Global.userdata.userBank.userId, then used as the user slot of the claim-form query.
        /// </summary>
        string claimFormUserId = null;

        /// <summary>
        /// Builds the first shared client with the environment key header and resolves the services
        /// root from the app's persisted Properties.
        /// </summary>
        public ServicesClient()
        {
            client = new HttpClient();
            // Caps buffered response bodies at 1048576 bytes (1024 × 1024) for this first instance
            // only. The clients that methods create later don't set this limit, so it no longer
            // applies once the field is first replaced.
            client.MaxResponseContentBufferSize = 1048576;
            client.DefaultRequestHeaders.Add("Nexus-Environment-Key", this.nexusEnvironmentKey);
            if (App.Current.Properties.ContainsKey(AppConstants.Settings.ServicesRoot))
            {
                // Properties holds object values, so the as-cast yields null if something other
                // than a string was saved under the key.
                servicesRoot = App.Current.Properties[AppConstants.Settings.ServicesRoot] as string;
            }
            else
            {
                // Used when no services root has been saved in Properties.
                servicesRoot = FendaRex.Solmeza.Constants.AppConstants.Urls.TestServicesRoot;
            }
        }

        /// <summary>
        /// Sends a GET with the environment key and an optional bearer token, renewing the token
        /// first when it has expired. It replaces the shared client on every call, so later methods
        /// that use the field without replacing it inherit these headers.
        /// </summary>
        async Task<HttpResponseMessage> CreateGetRequest(System.Uri uri, string bearerToken)
        {
            var utcNow = System.DateTime.UtcNow;
            // Refresh runs only when a token is being sent, a refresh token is stored, and
            // Data.bearerToken.ExpiresUtc is at or before now. The expiry checked is the stored
            // token's, not the one passed in, and an anonymous call with an empty bearerToken
            // never triggers it.
            if (!string.IsNullOrEmpty(bearerToken) && !string.IsNullOrEmpty(Data.bearerToken.RefreshToken) && Data.bearerToken.ExpiresUtc <= utcNow)
            {
                // refresh needed
                await RefreshUserBearerToken();
                // Picks up the renewed access token. If the refresh failed, Data.bearerToken is
                // unchanged, so the expired token is sent and the server's answer comes back as
                // the response status.
                bearerToken = Data.bearerToken.AccessToken;
            }
            client = new System.Net.Http.HttpClient();
            client.DefaultRequestHeaders.Clear();
            client.DefaultRequestHeaders.Add("Nexus-Environment-Key", FendaRex.Solmeza.Constants.AppConstants.Urls.menuId);
            // An empty token leaves the Authorization header out entirely instead of sending an
            // empty bearer value.
            if (!string.IsNullOrEmpty(bearerToken))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(AppConstants.ApiConstants.AuthenticationSchemeBearer, bearerToken);
            }
            return await client.GetAsync(uri);
        }

        /// <summary>
        /// Exchanges the stored refresh token for a new token pair using the refresh_token grant.
        /// Every exception is swallowed, so the only way to see whether it worked is to look at
        /// Data.bearerToken afterwards.
        /// </summary>
        async Task RefreshUserBearerToken()
        {
            try
            {
                // Token renewal goes to TestServicesRoot plus the auth path, the same endpoint as
                // the login and token calls below.
                var path = FendaRex.Solmeza.Constants.AppConstants.Urls.TestServicesRoot + FendaRex.Solmeza.Constants.AppConstants.Urls.AuthServicePath;

                var uri = new System.Uri(path);

                var dict = new Dictionary<string, string>();
                dict.Add("grant_type", "refresh_token");
                dict.Add("client_id", "nexusweb");
                dict.Add("refresh_token", Data.bearerToken.RefreshToken);

                // FormUrlEncodedContent sends the pairs as an application/x-www-form-urlencoded
                // body.
                HttpContent content = new FormUrlEncodedContent(dict);
                var formDataStr = await content.ReadAsStringAsync();

                // A fresh client replaces the shared one, so the token request carries only the
                // environment key and no stale Authorization header.
                client = new System.Net.Http.HttpClient();
                client.DefaultRequestHeaders.Clear();
                client.DefaultRequestHeaders.Add("Nexus-Environment-Key", FendaRex.Solmeza.Constants.AppConstants.Urls.menuId);
                var response = await client.PostAsync(path, content);
                string appUserBearerToken = await response.Content.ReadAsStringAsync();

                var bearerTokenResponse = JsonConvert.DeserializeObject<BearerTokenResponse>(appUserBearerToken);
                // The stores change only when the body parses to a token with a non-empty access
                // token. An error body, or one that deserialises to null, leaves the previous
                // tokens in place.
                if (bearerTokenResponse != null && !string.IsNullOrEmpty(bearerTokenResponse.AccessToken))
                {
                    // Data.bearerToken keeps the refresh token and expiry for the next check in
                    // CreateGetRequest. Data.userBearerToken is the plain access token that many
                    // other methods put in their Authorization header.
                    Data.bearerToken = bearerTokenResponse;
                    Data.userBearerToken = bearerTokenResponse.AccessToken;
                }
            }
            catch (Exception)
            {

            }

        }

        /// <summary>
        /// Logs in against the auth endpoint. A rejected login still returns a ServiceResponse with
        /// the server's status and body; null means an exception, such as a network failure or an
        /// unparsable URI.
        /// </summary>
        public async Task<ServiceResponse> AuthenticateAsync(string username, string password)
        {
            if (Data.InstanceInfo != null)
            {
                var sanApiInstanceUrl = Data.InstanceInfo.ApiInstanceUrl;
            }
            try
            {
                var path = FendaRex.Solmeza.Constants.AppConstants.Urls.TestServicesRoot + FendaRex.Solmeza.Constants.AppConstants.Urls.AuthServicePath;

                var uri = new System.Uri(path);

                var dict = new Dictionary<string, string>();
                // AppConstants.Settings.isOTPLogin selects the grant. The OTP grant sends the
                // password argument as the otp value along with the stored referenceID; the
                // password grant sends it as password. Both carry the configured LoginType.
                if (AppConstants.Settings.isOTPLogin)
                {
                    dict.Add("client_id", "nexusweb");
                    dict.Add("grant_type", "otp");
                    dict.Add("loginid", username);
                    dict.Add("otp", password);
                    dict.Add("referenceID", AppConstants.Settings.referenceID);
                    dict.Add("type", AppConstants.Settings.LoginType);
                }
                else
                {
                    dict.Add("grant_type", "password");
                    dict.Add("client_id", "nexusweb");
                    dict.Add("username", username);
                    dict.Add("type", AppConstants.Settings.LoginType);
                    dict.Add("password", password);
                }

                HttpContent content = new FormUrlEncodedContent(dict);
                var formDataStr = await content.ReadAsStringAsync();

                // Replacing the shared client drops any Authorization header left by earlier
                // calls, so the login request carries only the environment key.
                client = new System.Net.Http.HttpClient();
                client.DefaultRequestHeaders.Clear();
                client.DefaultRequestHeaders.Add("Nexus-Environment-Key", FendaRex.Solmeza.Constants.AppConstants.Urls.menuId);
                var response = await client.PostAsync(path, content);
                string serviceResponseBoby = await response.Content.ReadAsStringAsync();
                // Status and body are returned without checking for success; the caller parses the
                // token from the body.
                return new ServiceResponse(response.StatusCode, serviceResponseBoby);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Requests a token again using the username saved in App.Current.Properties and the
        /// password kept in SecureStorage. A missing Username key throws KeyNotFoundException,
        /// which the catch turns into a null result.
        /// </summary>
        public async Task<ServiceResponse> GetUserBearerTokenAsync()
        {
            try
            {
                var path = FendaRex.Solmeza.Constants.AppConstants.Urls.TestServicesRoot + FendaRex.Solmeza.Constants.AppConstants.Urls.AuthServicePath;

                var uri = new System.Uri(path);

                var dict = new Dictionary<string, string>();
                dict.Add("grant_type", "password");
                dict.Add("client_id", "nexusWeb");
                dict.Add("username", App.Current.Properties["Username"].ToString());
                // SecureStorage.GetAsync yields null when nothing is stored under the key.
                dict.Add("password", await SecureStorage.GetAsync("Password"));

                HttpContent content = new FormUrlEncodedContent(dict);
                var formDataStr = await content.ReadAsStringAsync();

                // Reuses the shared client instead of creating one. Clearing its default headers
                // removes any Authorization set by an earlier call before the environment key is
                // added back.
                client.DefaultRequestHeaders.Clear();
                client.DefaultRequestHeaders.Add("Nexus-Environment-Key", FendaRex.Solmeza.Constants.AppConstants.Urls.menuId);
                var response = await client.PostAsync(path, content);
                string serviceResponseBoby = await response.Content.ReadAsStringAsync();
                return new ServiceResponse(response.StatusCode, serviceResponseBoby);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// GETs the promotions list through CreateGetRequest, so an expired stored token is
        /// refreshed before the request goes out.
        /// </summary>
        public async Task<ServiceResponse> GetPromotionsList()
        {
            try
            {
                var uri = new System.Uri(FendaRex.Solmeza.Constants.AppConstants.Urls.TestServicesRoot + AppConstants.Urls.PromotionsList);
                var response = await CreateGetRequest(uri, Data.userBearerToken);
                string stringResponse = await response.Content.ReadAsStringAsync();
                return new ServiceResponse(response.StatusCode, stringResponse);
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Re-fetches the points statement ordered by sortField. fetchType "Earned" selects the
        /// earned endpoint with itemsPerPage=100; any other value, including null, selects the
        /// redeemed-points endpoint. There is no try block, so URI and network errors reach the
        /// caller.
        /// </summary>
        public async Task<ServiceResponse> SortPointsStatement(bool sortAscending,string sortField, string fetchType)
        {

            string strFormattedPointsStatementList = string.Empty;
            if (fetchType == "Earned")
            {
                // string.Format renders the bool as True or False. For example, sortAscending true
                // with sortField "date" ends the query with sortAscending=True&sortField=date.
                strFormattedPointsStatementList = string.Format(FendaRex.Solmeza.Constants.AppConstants.Urls.TestServicesRoot + "/v1.0/PointsStatement?itemsPerPage=100&" + "promotion=&" + "sortAscending={0}&" + "sortField={1}", sortAscending, sortField);
            }
            else
            {
                strFormattedPointsStatementList = string.Format(FendaRex.Solmeza.Constants.AppConstants.Urls.TestServicesRoot + "/v1.0/PointsStatement/Redeemed/Points?" + "promotion=&" + "sortAscending={0}&" + "sortField={1}", sortAscending, sortField);

            }
            var uri = new System.Uri(strFormattedPointsStatementList);

            // This local client shadows the shared field and leaves it untouched. It carries only
            // the Authorization header, with no environment key.
            var client = new HttpClient
            {
                DefaultRequestHeaders =
                {
                    Authorization = new AuthenticationHeaderValue (AppConstants.ApiConstants.AuthenticationSchemeBearer, Data.userBearerToken)
                }
            };

            var response = await client.GetAsync(uri);
            string stringResponse = await response.Content.ReadAsStringAsync();

            return new ServiceResponse(response.StatusCode, stringResponse);
        }
        /// <summary>
        /// Builds a filtered points statement query and GETs it with a local client that carries
        /// only the bearer token. Errors from date parsing, URI building or the request propagate
        /// to the caller.
        /// </summary>
        public async Task<ServiceResponse> GetPointsStatementList(string dtFrom, string dtTo, string promotion,string pointsFrom,string pointsTo,string remarks, string fetchType, int itemsPerPage = 10)
        {
            // Only an exactly empty string skips conversion. A null value still reaches
            // DateTime.Parse and throws ArgumentNullException. Parsing follows the current
            // culture.
            if (dtFrom != string.Empty)
            {
                DateTime date1 = DateTime.Parse(dtFrom);
                // The quoted T and Z are literal text. The parsed value is not converted to UTC,
                // so a local time goes out with a Z suffix unchanged. The seven f's write
                // ten-millionths of a second.
                dtFrom = date1.ToString("yyyy-MM-dd'T'HH:mm:ss.fffffff'Z'");
            }

            if (dtTo != string.Empty)
            {
                DateTime date2 = DateTime.Parse(dtTo);
                dtTo = date2.ToString("yyyy-MM-dd'T'HH:mm:ss.fffffff'Z'");
            }


            var strFormattedPointsStatementList = string.Empty;
            // Same choice as SortPointsStatement: only "Earned" selects the earned list, and
            // anything else selects the redeemed list.
            if (fetchType == "Earned")
            {
                strFormattedPointsStatementList = FendaRex.Solmeza.Constants.AppConstants.Urls.TestServicesRoot + AppConstants.Urls.PointsStatementList;
            }
            else
            {
                strFormattedPointsStatementList = FendaRex.Solmeza.Constants.AppConstants.Urls.TestServicesRoot + AppConstants.Urls.redeemedStatementList;
            }

            // fromDate, toDate, promotion and transactionRemarks are always appended, even when
            // empty, while pointsFrom and pointsTo appear only when non-empty. Values are inserted
            // as given with no URL encoding, so an & inside one would start a new parameter.
            strFormattedPointsStatementList += "&fromDate=" + dtFrom;
            strFormattedPointsStatementList += "&toDate=" + dtTo;
            strFormattedPointsStatementList += "&promotion=" + promotion;
            if (pointsFrom != "")
            {
                strFormattedPointsStatementList += "&pointsFrom=" + pointsFrom;
            }
            if (pointsTo != "")
            {
                strFormattedPointsStatementList += "&pointsTo=" + pointsTo;
            }
            strFormattedPointsStatementList += "&transactionRemarks=" + remarks;
            // The query always ends with sortField=date&itemsPerPage=10000.
            strFormattedPointsStatementList += "&sortField=date"+"&itemsPerPage=10000";

            // string.Format with no arguments still parses braces, so a { or } in any appended
            // value throws FormatException here.
            var uri = new System.Uri(string.Format(strFormattedPointsStatementList));

            var client = new HttpClient
            {
                DefaultRequestHeaders =
            {
                Authorization = new AuthenticationHeaderValue (AppConstants.ApiConstants.AuthenticationSchemeBearer, Data.userBearerToken)
            }
            };

            var response = await client.GetAsync(uri);
            string stringResponse = await response.Content.ReadAsStringAsync();

            return new ServiceResponse(response.StatusCode, stringResponse);
        }

        /// <summary>
        /// Formats guid, userCulture and platformCulture into template positions 0, 1 and 2, then
        /// sends the request through CreateGetRequest with Data.userBearerToken. There is no try
        /// block.
        /// </summary>
        public async Task<ServiceResponse> GetUserPointsSummary(string bearerToken, string guid, string userCulture, string platformCulture)
        {
            var uri = new System.Uri(string.Format(FendaRex.Solmeza.Constants.AppConstants.Urls.TestServicesRoot + AppConstants.Urls.UserPointSummary, guid, userCulture, platformCulture));
            var response = await CreateGetRequest(uri, Data.userBearerToken);
            string stringResponse = await response.Content.ReadAsStringAsync();
            return new ServiceResponse(response.StatusCode, stringResponse);
        }

        /// <summary>
        /// Uses the caller's token, but CreateGetRequest decides whether to refresh by the expiry
        /// stored in Data.bearerToken, and sends the renewed stored token if it does.
        /// </summary>
        public async Task<ServiceResponse> GetUserCurrentPointsSummary(string bearerToken)
        {
            try
            {
                var uri = new System.Uri(FendaRex.Solmeza.Constants.AppConstants.Urls.TestServicesRoot + AppConstants.Urls.UserCurrentPointSummary);
                var response = await CreateGetRequest(uri, bearerToken);
                string stringResponse = await response.Content.ReadAsStringAsync();
                return new ServiceResponse(response.StatusCode, stringResponse);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The instance template is used without TestServicesRoot, so it must format to an absolute
        /// URL. A relative one makes System.Uri throw and the method return null.
        /// </summary>
        public async Task<ServiceResponse> GetInstanceInfoAsync(string bearerToken, string orgCode)
        {
            try
            {
                var uri = new System.Uri(string.Format(AppConstants.Urls.InstanceInfoServiceTemplate, orgCode));
                // Sets Authorization on the shared client itself, so the header stays in place for
                // later methods that use the field without replacing it.
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(AppConstants.ApiConstants.AuthenticationSchemeBearer, bearerToken);
                var response = await client.GetAsync(uri);
                string instanceInfoServiceResponse = await response.Content.ReadAsStringAsync();
                return new ServiceResponse(response.StatusCode, instanceInfoServiceResponse);
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Posts the username and activation code with the configured activation type through the
        /// shared client, so the request carries whatever default headers that client holds.
        /// </summary>
        public async Task<ServiceResponse> ValidateAsync(string username, string actcode)
        {
            try
            {
                var path = FendaRex.Solmeza.Constants.AppConstants.Urls.TestServicesRoot + FendaRex.Solmeza.Constants.AppConstants.Urls.ValidateServicePath;
                var uri = new System.Uri(path);

                var dict = new Dictionary<string, string>();
                dict.Add("type", AppConstants.Settings.ActivateType);
                dict.Add("username", username);
                dict.Add("activationCode", actcode);

                HttpContent content = new FormUrlEncodedContent(dict);
                var formDataStr = await content.ReadAsStringAsync();

                var response = await client.PostAsync(path, content);
                string validateServiceResponseContent = await response.Content.ReadAsStringAsync();
                return new ServiceResponse(response.StatusCode, validateServiceResponseContent);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Fresh client with only the bearer token; the profile request carries no environment key
        /// header.
        /// </summary>
        public async Task<ServiceResponse> FetchProfileInfoAsync(string bearerToken)
        {
            try
            {
                client = new HttpClient();
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(AppConstants.ApiConstants.AuthenticationSchemeBearer, bearerToken);
                var uri = new System.Uri(FendaRex.Solmeza.Constants.AppConstants.Urls.TestServicesRoot + AppConstants.Urls.ProfileInfoServicePath);
                var response = await client.GetAsync(uri);
                string profileServiceResponseContent = await response.Content.ReadAsStringAsync();
                return new ServiceResponse(response.StatusCode, profileServiceResponseContent);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Posts the full activation form through the shared client. termsAccepted is written with
        /// bool.ToString, so the server receives True or False.
        /// </summary>
        public async Task<ServiceResponse> ActivateAsync(string username, string actcode, string email, string firstName, string lastName, string mobileNumnber, string securityQuestion, string securityAnswer, string password, string confirmPassword, bool termsAccepted, string commandIssuedByUserId, string impersonatedUserId)
        {
            try
            {
                var path = FendaRex.Solmeza.Constants.AppConstants.Urls.TestServicesRoot + FendaRex.Solmeza.Constants.AppConstants.Urls.ActivateServicePath;

                var uri = new System.Uri(path);

                var dict = new Dictionary<string, string>();
                dict.Add("grant_type", "password");
                dict.Add("client_id", "nexusweb");
                dict.Add("username", username);
                dict.Add("activationCode", actcode);
                dict.Add("email", email);
                dict.Add("firstName", firstName);
                dict.Add("lastName", lastName);
                dict.Add("mobileNumber", mobileNumnber);
                dict.Add("securityQuestion", securityQuestion);
                dict.Add("securityAnswer", securityAnswer);
                dict.Add("password", password);
                dict.Add("confirmPassword", confirmPassword);
                dict.Add("termsAccepted", termsAccepted.ToString());
                dict.Add("type", FendaRex.Solmeza.Constants.AppConstants.Settings.ActivateType);
                
                HttpContent content = new FormUrlEncodedContent(dict);
                var formDataStr = await content.ReadAsStringAsync();

                var response = await client.PostAsync(path, content);
                string serviceResponseContent = await response.Content.ReadAsStringAsync();
                return new ServiceResponse(response.StatusCode, serviceResponseContent);
            }
            catch (Exception )
            {
                return null;
            }
        }

        /// <summary>
        /// Starts a password reset by posting only the username through the shared client.
        /// </summary>
        public async Task<ServiceResponse> InitiatePasswordResetAsync(string username)
        {
            try
            {
                var path = FendaRex.Solmeza.Constants.AppConstants.Urls.TestServicesRoot + FendaRex.Solmeza.Constants.AppConstants.Urls.ResetPasswordServicePath;
                var uri = new System.Uri(path);

                var dict = new Dictionary<string, string>();
                dict.Add("username", username);

                HttpContent content = new FormUrlEncodedContent(dict);
                var formDataStr = await content.ReadAsStringAsync();

                var response = await client.PostAsync(path, content);
                string serviceResponseContent = await response.Content.ReadAsStringAsync();
                return new ServiceResponse(response.StatusCode, serviceResponseContent);
            }
            catch (Exception )
            {
                return null;
            }
        }
        /// <summary>
        /// Posts the change-password form through the shared client. On an exact 200 OK it logs the
        /// change before reading this response's body.
        /// </summary>
        public async Task<ServiceResponse> ChangePasswordAsync(string username, string oldpassword, string newpassword, string confirmpassword)
        {
            try
            {
                var path = FendaRex.Solmeza.Constants.AppConstants.Urls.TestServicesRoot + FendaRex.Solmeza.Constants.AppConstants.Urls.ChangePasswordServicePath;
                var uri = new System.Uri(path);

                var dict = new Dictionary<string, string>();
                dict.Add("username", username);
                dict.Add("oldpassword", oldpassword);
                dict.Add("newpassword", newpassword);
                dict.Add("confirmpassword", confirmpassword);

                HttpContent content = new FormUrlEncodedContent(dict);
                var formDataStr = await content.ReadAsStringAsync();

                var response = await client.PostAsync(path, content);
                // Other success codes, such as 204, skip the activity log.
                // LogChangePasswordActivity replaces the shared client, but this response is
                // already held, so its body can still be read. If the logging call throws, the
                // catch returns null even though the server accepted the change.
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    await LogChangePasswordActivity();
                }
                string serviceResponseContent = await response.Content.ReadAsStringAsync();
                return new ServiceResponse(response.StatusCode, serviceResponseContent);
            }
            catch (Exception )
            {
                return null;
            }
        }
        /// <summary>
        /// Fresh client with the caller's token; posts the new question and answer as a form.
        /// </summary>
        public async Task<ServiceResponse> ChangeSecurityQuestionAsync(string SecurityQuestion, string SecurityAnswer, string bearerToken)
        {
            try
            {
                client = new HttpClient();
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(AppConstants.ApiConstants.AuthenticationSchemeBearer, bearerToken);
                var path = FendaRex.Solmeza.Constants.AppConstants.Urls.TestServicesRoot + AppConstants.Urls.ChangeSecurityQuestionServicePath;
                var uri = new System.Uri(path);

                var dict = new Dictionary<string, string>();
                dict.Add("securityQuestion", SecurityQuestion);
                dict.Add("securityAnswer", SecurityAnswer);

                HttpContent content = new FormUrlEncodedContent(dict);
                var formDataStr = await content.ReadAsStringAsync();

                var response = await client.PostAsync(path, content);
                string serviceResponseContent = await response.Content.ReadAsStringAsync();
                return new ServiceResponse(response.StatusCode, serviceResponseContent);
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Fetches the language list with no Authorization header, only the environment key, so it
        /// can run before login.
        /// </summary>
        public async Task<ServiceResponse> GetLanguagesAsync()
        {
            // Declared outside the try so the catch can tell whether a response had arrived.
            HttpResponseMessage response = null;
            try
            {
                var uri = new System.Uri(FendaRex.Solmeza.Constants.AppConstants.Urls.TestServicesRoot + AppConstants.Urls.LanguageServicePath);
                client = new HttpClient();
                client.DefaultRequestHeaders.Add("Nexus-Environment-Key", FendaRex.Solmeza.Constants.AppConstants.Urls.menuId);
                response = await client.GetAsync(uri);
                string content = await response.Content.ReadAsStringAsync();
                return new ServiceResponse(response.StatusCode, content);
            }
            catch (Exception ex)
            {
                // If the request itself failed, response is still null and so is the result. If
                // the failure came later, for example while reading the body, the result carries
                // the received status with the exception's stack trace as its content.
                return response == null ? null : new ServiceResponse(response.StatusCode, ex.StackTrace);
            }
        }

        /// <summary>
        /// Sends the edited profile as a form with a fresh client and the caller's token.
        /// </summary>
        public async Task<ServiceResponse> UpdateProfile(Participant participant, string bearerToken)
        {
            try
            {
                client = new HttpClient();
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(AppConstants.ApiConstants.AuthenticationSchemeBearer, bearerToken);
                var path = FendaRex.Solmeza.Constants.AppConstants.Urls.TestServicesRoot + AppConstants.Urls.UpdateProfileServicePath;
                var uri = new System.Uri(path);
                string IsMarried = "false";
                // The match is exact and case-sensitive: "Married" gives IsMarried "true", while
                // "married", null or any other text gives "false". MaritalStatus is also sent
                // unchanged alongside it.
                if (participant.MaritalStatus == "Married")
                {
                    IsMarried = "true";
                }
                var dict = new Dictionary<string, string>();
                dict.Add("firstName", participant.FirstName);
                dict.Add("lastName", participant.LastName);
                dict.Add("email", participant.Email);
                dict.Add("UserId", participant.UserId);
                dict.Add("Preferredlanguage2", participant.PreferredLanguage2);
                dict.Add("Preferredlanguage3", participant.PreferredLanguage3);
                dict.Add("Dateofbirth", participant.DateofBirth);
                // Besides the participant fields, the form carries fixed values: LeadSource
                // Mobile, and IsPreMigratedUser True and isHold False, both written by
                // bool.ToString.
                dict.Add("LeadSource", "Mobile");
                dict.Add("Gender", participant.Gender);
                dict.Add("IsPreMigratedUser", true.ToString());
                dict.Add("MaritalStatus", participant.MaritalStatus);
                dict.Add("ResidentialAddress1", participant.ResidentialAddress1);
                dict.Add("ResidentialAddress2", participant.ResidentialAddress2);
                dict.Add("ResidentialAddress3", participant.ResidentialAddress3);
                dict.Add("CityId", participant.CityId);
                dict.Add("DistrictId", participant.DistrictId);
                dict.Add("StateId", participant.StateId);
                dict.Add("ResidentialPostalCode", participant.ResidentialPostalCode);
                dict.Add("ResidentialCountry", participant.ResidentialCountry);
                dict.Add("IsMarried", IsMarried);
                dict.Add("DateofAnniversary", participant.DateofAnniversary);
                dict.Add("SpouseName", participant.SpouseName);
                dict.Add("SpouseDob", participant.SpouseDob);
                dict.Add("SpouseMobileNo", participant.SpouseMobileNo);
                dict.Add("SpouseEmailId", participant.SpouseEmailId);
                dict.Add("panNo", participant.PanNo);
                dict.Add("orgGST", participant.OrgGST);
                dict.Add("isHold", false.ToString());
                HttpContent content = new FormUrlEncodedContent(dict);
                var formDataStr = await content.ReadAsStringAsync();

                // The profile update uses PUT, not POST.
                var response = await client.PutAsync(path, content);
                string serviceResponseContent = await response.Content.ReadAsStringAsync();
                return new ServiceResponse(response.StatusCode, serviceResponseContent);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Downloads a file library entry and returns its body as a stream inside FileWebResponse,
        /// which the caller then owns. There is no try block, so a null Token
        /// (NullReferenceException) or a network error propagates.
        /// </summary>
        public async Task<FileWebResponse> GetFileLibrary(string Token)
        {
            client = new HttpClient();
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(AppConstants.ApiConstants.AuthenticationSchemeBearer, Data.userBearerToken);
            // Every double quote is removed from Token before formatting, so a JSON-quoted value
            // such as "abc", quotes included, becomes abc.
            var urlDocslibrary = string.Format(FendaRex.Solmeza.Constants.AppConstants.Urls.TestServicesRoot + AppConstants.Urls.GetFileLibrary, Token.Replace("\"", ""));
            client.DefaultRequestHeaders.Add("Nexus-Environment-Key", nexusEnvironmentKey);
            var uri = new Uri(urlDocslibrary);
            // ConfigureAwait(false) lets the rest of this method run on a thread-pool thread
            // rather than the UI thread.
            var response = await client.GetAsync(uri).ConfigureAwait(false);
            var contentStream = await response.Content.ReadAsStreamAsync();
            return new FileWebResponse(response.StatusCode, contentStream);
        }
        /// <summary>
        /// Local client with both the caller's token and the environment key; the shared field is
        /// left as it was.
        /// </summary>
        public async Task<ServiceResponse> GetMenus(string bearerToken)
        {
            try
            {
                var client = new HttpClient
                {
                    DefaultRequestHeaders =
                    {
                        Authorization = new AuthenticationHeaderValue (AppConstants.ApiConstants.AuthenticationSchemeBearer, bearerToken)
                    }
                };
                var uri = new System.Uri(FendaRex.Solmeza.Constants.AppConstants.Urls.TestServicesRoot + AppConstants.Urls.MenuPlatformServicePath);
                client.DefaultRequestHeaders.Add("Nexus-Environment-Key", FendaRex.Solmeza.Constants.AppConstants.Urls.menuId);
                var response = await client.GetAsync(uri);
                string serviceResponseContent = await response.Content.ReadAsStringAsync();
                return new ServiceResponse(response.StatusCode, serviceResponseContent);
            }
            catch (Exception)
            {
                return null;
            }
        }

        

        /// <summary>
        /// Queries claim-form rows filtered by status, date range and value. The user id is read
        /// from Global.userdata before the try block, so a missing userdata or userBank throws
        /// NullReferenceException to the caller instead of producing null.
        /// </summary>
        public async Task<ServiceResponse> GetFilteredClaimFormDataAsync(string claimId, string userId, ClaimFormFilterSettings claimFormPrefs, string itemsPerPage)
        {
            claimFormUserId = Global.userdata.userBank.userId;
            try
            {
                client = new HttpClient();
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(AppConstants.ApiConstants.AuthenticationSchemeBearer, Data.userBearerToken);
                // Template positions: 0 claimId, 1 itemsPerPage, 2 the stored user id, 3 status, 4
                // end date, 5 start date, 6 ValueFilter. The display string for any status becomes
                // an empty status. The T and Z in the custom format are copied as literals, and
                // times are written as stored, with no UTC conversion.
                var uri = new System.Uri(FendaRex.Solmeza.Constants.AppConstants.Urls.TestServicesRoot + string.Format(AppConstants.Urls.ClaimFormFilterServiceTemplate, claimId, itemsPerPage, claimFormUserId,
                    claimFormPrefs.ClaimStatus.Equals(AppStrings.ClaimForm.ClaimStatusAny_ForDisplay) ? string.Empty : claimFormPrefs.ClaimStatus,
                    claimFormPrefs.EndDate.ToString("yyyy-MM-ddTHH:mm:ss.fffZ"), claimFormPrefs.StartDate.ToString("yyyy-MM-ddTHH:mm:ss.fffZ"),claimFormPrefs.ValueFilter));
                var response = await client.GetAsync(uri);
                string claimFormServiceResponseContent = await response.Content.ReadAsStringAsync();
                return new ServiceResponse(response.StatusCode, claimFormServiceResponseContent);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Queries award rows with optional claim-date and sale-date ranges. The template's first
        /// slot receives the fixed identifier held in the local variable.
        /// </summary>
        public async Task<ServiceResponse> GetFilteredMyAwardsDataAsync(string myAwardsId, string userId, MyAwardsFilterSettings prefs, string itemsPerPage)
        {
            string hardcodedMyAwardsIdForMyAwardsData = "2918e671-66a5-4d0d-85b1-a84800d1e44c";

            try
            {
                client = new HttpClient();
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(AppConstants.ApiConstants.AuthenticationSchemeBearer, Data.userBearerToken);
                // Each no-filter flag blanks both dates of its own pair. With noClaimFilter set,
                // slots 1 and 2 are empty, while the sale dates in slots 3 and 4 still apply
                // unless noSaleFilter is also set. In each pair the end date comes before the
                // start date; slot 5 is ValueFilter and slot 6 itemsPerPage.
                var uri = new System.Uri(FendaRex.Solmeza.Constants.AppConstants.Urls.TestServicesRoot + string.Format(AppConstants.Urls.MyAwardsFilterServiceTemplate, hardcodedMyAwardsIdForMyAwardsData, prefs.noClaimFilter ? string.Empty : prefs.ClaimEndDate.ToString("yyyy-MM-ddTHH:mm:ss.fffZ"),
                    prefs.noClaimFilter ? string.Empty : prefs.ClaimStartDate.ToString("yyyy-MM-ddTHH:mm:ss.fffZ"),
                    prefs.noSaleFilter ? string.Empty : prefs.SaleEndDate.ToString("yyyy-MM-ddTHH:mm:ss.fffZ"), prefs.noSaleFilter ? string.Empty : prefs.SaleStartDate.ToString("yyyy-MM-ddTHH:mm:ss.fffZ"), prefs.ValueFilter, itemsPerPage));
                var response = await client.GetAsync(uri);
                string myAwardsFormServiceResponseContent = await response.Content.ReadAsStringAsync();
                return new ServiceResponse(response.StatusCode, myAwardsFormServiceResponseContent);
            }
            catch (Exception)
            {
                return null;
            }
        }
        
        /// <summary>
        /// GETs one claim configuration by id with Data.userBearerToken.
        /// </summary>
        public async Task<ServiceResponse> GetClaimConfigAsync(string claimConfigId)
        {
            try
            {
                client = new HttpClient();
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(AppConstants.ApiConstants.AuthenticationSchemeBearer, Data.userBearerToken);
                var uri = new System.Uri(FendaRex.Solmeza.Constants.AppConstants.Urls.TestServicesRoot + string.Format(AppConstants.Urls.ClaimConfigServiceTemplate, claimConfigId));
                var response = await client.GetAsync(uri);
                string claimConfigServiceResponseContent = await response.Content.ReadAsStringAsync();
                return new ServiceResponse(response.StatusCode, claimConfigServiceResponseContent);
            }
            catch (Exception)
            {
                return null;
            }
        }
        
        /// <summary>
        /// Submits a sale claim. claimId and saleId go into both the URL template and the form
        /// body, along with the signed-in user's id as commandIssuedByUserId and empty detail and
        /// impersonation fields.
        /// </summary>
        public async Task<ServiceResponse> MakeSaleClaimAsync(string claimId, string saleId)
        {
            try
            {

                client = new HttpClient();
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(AppConstants.ApiConstants.AuthenticationSchemeBearer, Data.userBearerToken);
                string path = string.Format(AppConstants.Urls.SaleClaimServiceTemplate, claimId, saleId);
                var servicePath = FendaRex.Solmeza.Constants.AppConstants.Urls.TestServicesRoot + path;
                var uri = new System.Uri(servicePath);
                var dict = new Dictionary<string, string>();
                dict.Add("claimConfigurationId", claimId);
                dict.Add("saleId", saleId);
                dict.Add("detail", string.Empty);
                dict.Add("commandIssuedByUserId", Global.userdata.userBank.userId);
                dict.Add("impersonatedUserId", string.Empty);


                HttpContent content = new FormUrlEncodedContent(dict);
                var formDataStr = await content.ReadAsStringAsync();

                var response = await client.PostAsync(uri, content);
                string claimServiceResponseContent = await response.Content.ReadAsStringAsync();
                return new ServiceResponse(response.StatusCode, claimServiceResponseContent);
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Reads one article. The culture comes from Global.userdata instead of an argument, so it
        /// follows the signed-in user's setting.
        /// </summary>
        public async Task<ServiceResponse> GetArticleContentAsync(string messagePageId, string articleId)
        {
            try
            {
                client = new HttpClient();
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(AppConstants.ApiConstants.AuthenticationSchemeBearer, Data.userBearerToken);
                var culture = Global.userdata.culture;
                var uri = new System.Uri(FendaRex.Solmeza.Constants.AppConstants.Urls.TestServicesRoot + string.Format(AppConstants.Urls.MessageArticleDetailServiceTemplate, messagePageId, articleId, culture));
                var response = await client.GetAsync(uri);
                string serviceResponseContent = await response.Content.ReadAsStringAsync();
                return new ServiceResponse(response.StatusCode, serviceResponseContent);
            }
            catch (Exception)
            {
                return null;
            }
        }


        /// <summary>
        /// Same pattern as the article call, but fetches the whole message page for the user's
        /// culture.
        /// </summary>
        public async Task<ServiceResponse> GetMenuArticlePageAsync(string messagePageId)
        {
            try
            {
                client = new HttpClient();
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(AppConstants.ApiConstants.AuthenticationSchemeBearer, Data.userBearerToken);
                var culture= Global.userdata.culture;
                var uri = new System.Uri(FendaRex.Solmeza.Constants.AppConstants.Urls.TestServicesRoot + string.Format(AppConstants.Urls.MenuMessageArticleDetailServiceTemplate, messagePageId,culture));
                var response = await client.GetAsync(uri);
                string serviceResponseContent = await response.Content.ReadAsStringAsync();
                return new ServiceResponse(response.StatusCode, serviceResponseContent);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Fetches a content page by id in the user's culture with Data.userBearerToken.
        /// </summary>
        public async Task<ServiceResponse> GetPageContentAsync(string pageGuid)
        {
            try
            {
                client = new HttpClient();
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(AppConstants.ApiConstants.AuthenticationSchemeBearer, Data.userBearerToken);
                var culture= Global.userdata.culture;
                var uri = new System.Uri(FendaRex.Solmeza.Constants.AppConstants.Urls.TestServicesRoot + string.Format(AppConstants.Urls.ContentPageServiceTemplate, pageGuid, culture));
                var response = await client.GetAsync(uri);
                string serviceResponseContent = await response.Content.ReadAsStringAsync();
                return new ServiceResponse(response.StatusCode, serviceResponseContent);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Posts a goal selection through a fresh client. The form's forceSelection field is the
        /// literal "true", and both user ids are passed through as given.
        /// </summary>
        public async Task<ServiceResponse> SelectedGoalAsync(string goalQuestPageId, string targetLevel, bool forceSelection, string commandIssuedByUserId, string impersonatedUserId)
        {
            try
            {
                client = new HttpClient();
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(AppConstants.ApiConstants.AuthenticationSchemeBearer, Data.userBearerToken);
                var path = FendaRex.Solmeza.Constants.AppConstants.Urls.TestServicesRoot + AppConstants.Urls.SelectedRewardServiceTemplate;
                var uri = new System.Uri(path);

                var dict = new Dictionary<string, string>();
                dict.Add("goalQuestPageId", goalQuestPageId);
                dict.Add("targetLevel", targetLevel);
                dict.Add("forceSelection", "true");
                dict.Add("commandIssuedByUserId", commandIssuedByUserId);
                dict.Add("impersonatedUserId", impersonatedUserId);

                HttpContent content = new FormUrlEncodedContent(dict);
                var formDataStr = await content.ReadAsStringAsync();

                var response = await client.PostAsync(path, content);
                string selectedGoalServiceResponseContent = await response.Content.ReadAsStringAsync();
                return new ServiceResponse(response.StatusCode, selectedGoalServiceResponseContent);
            }
            catch (Exception)
            {
                return null;
            }
        }


        /// <summary>
        /// Requests performance data for Global.userdata.id, placed in the template's first slot.
        /// </summary>
        public async Task<ServiceResponse> PerformanceAsync()
        {
            try
            {
                client = new HttpClient();
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(AppConstants.ApiConstants.AuthenticationSchemeBearer, Data.userBearerToken);
                var uri = new System.Uri(FendaRex.Solmeza.Constants.AppConstants.Urls.TestServicesRoot + string.Format(AppConstants.Urls.PerformanceServicePath, Global.userdata.id));
                var response = await client.GetAsync(uri);
                string performanceServiceResponseContent = await response.Content.ReadAsStringAsync();
                return new ServiceResponse(response.StatusCode, performanceServiceResponseContent);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Fetches the profile extension for Username, placed in the template without encoding.
        /// </summary>
        public async Task<ServiceResponse> MyProfileExtentionAsync(string Username)
        {
            try
            {
                client = new HttpClient();
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(AppConstants.ApiConstants.AuthenticationSchemeBearer, Data.userBearerToken);
                var uri = new System.Uri(FendaRex.Solmeza.Constants.AppConstants.Urls.TestServicesRoot + string.Format(AppConstants.Urls.MyProfileExtention, Username));
                var response = await client.GetAsync(uri);
                string profileExtensionResponse = await response.Content.ReadAsStringAsync();
                return new ServiceResponse(response.StatusCode, profileExtensionResponse);
            }
            catch (Exception)
            {
                return null;
            }
        }


        /// <summary>
        /// Registers a device id for a user through the shared client, with whatever headers it
        /// currently holds.
        /// </summary>
        public async Task<ServiceResponse> SendDeviceID(string userID, string DeviceID)
        {
            try
            {
                var path = FendaRex.Solmeza.Constants.AppConstants.Urls.TestServicesRoot + FendaRex.Solmeza.Constants.AppConstants.Urls.SendDeviceIdServicePath;

                var uri = new System.Uri(path);

                var dict = new Dictionary<string, string>();
                dict.Add("userId", userID);
                dict.Add("deviceId", DeviceID);

                HttpContent content = new FormUrlEncodedContent(dict);
                var formDataStr = await content.ReadAsStringAsync();

                var response = await client.PostAsync(path, content);
                string serviceResponseContent = await response.Content.ReadAsStringAsync();
                return new ServiceResponse(response.StatusCode, serviceResponseContent);
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// This lookup and the country, dial code, region, state, district, city and organisation
        /// lookups below all send through the shared client as it stands and add no headers of
        /// their own.
        /// </summary>
        public async Task<ServiceResponse> GetAllJobRolesAsync()
        {
            try
            {
                var uri = new System.Uri(FendaRex.Solmeza.Constants.AppConstants.Urls.TestServicesRoot + AppConstants.Urls.JobRoleServicePath);
                var response = await client.GetAsync(uri);
                string serviceResponseContent = await response.Content.ReadAsStringAsync();
                return new ServiceResponse(response.StatusCode, serviceResponseContent);
            }
            catch (Exception)
            {
                return null;
            }
        }
        public async Task<ServiceResponse> GetAllCountryDialCodes()
        {
            try
            {
                var uri = new System.Uri(FendaRex.Solmeza.Constants.AppConstants.Urls.TestServicesRoot + AppConstants.Urls.CountryDialCode);
                var response = await client.GetAsync(uri);
                string serviceResponseContent = await response.Content.ReadAsStringAsync();
                return new ServiceResponse(response.StatusCode, serviceResponseContent);
            }
            catch (Exception)
            {
                return null;
            }
        }
        public async Task<ServiceResponse> GetCountriesAsync()
        {
            try
            {
                var uri = new System.Uri(FendaRex.Solmeza.Constants.AppConstants.Urls.TestServicesRoot + AppConstants.Urls.CountriesServicePath);
                var response = await client.GetAsync(uri);
                string serviceResponseContent = await response.Content.ReadAsStringAsync();
                return new ServiceResponse(response.StatusCode, serviceResponseContent);
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// StateGroupType selects the country or region path, with CountryID appended directly. Any
        /// other value leaves path empty, so System.Uri throws UriFormatException and the method
        /// returns null.
        /// </summary>
        public async Task<ServiceResponse> GetAllStatesByCountryOrRegion( string CountryID,string StateGroupType)
        {
            
            try
            {
                string path = string.Empty;
                if (StateGroupType == "Country")
                {
                    path = FendaRex.Solmeza.Constants.AppConstants.Urls.TestServicesRoot + AppConstants.Urls.StatesByCountryServicePath + CountryID;
                }
                else if(StateGroupType=="Region")
                {
                    path = FendaRex.Solmeza.Constants.AppConstants.Urls.TestServicesRoot + AppConstants.Urls.StatesByRegionServicePath + CountryID;
                }
                var uri = new System.Uri(path);
                var response = await client.GetAsync(uri);
                string serviceResponseContent = await response.Content.ReadAsStringAsync();
                return new ServiceResponse(response.StatusCode, serviceResponseContent);
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// StateID fills the template's first slot.
        /// </summary>
        public async Task<ServiceResponse> GetAllDistrictByState(string StateID)
        {
            try
            {
                var uri = new System.Uri(FendaRex.Solmeza.Constants.AppConstants.Urls.TestServicesRoot + string.Format(AppConstants.Urls.DistrictByStateServicePath, StateID));
                var response = await client.GetAsync(uri);
                string serviceResponseContent = await response.Content.ReadAsStringAsync();
                return new ServiceResponse(response.StatusCode, serviceResponseContent);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// DistrictID fills the template's first slot.
        /// </summary>
        public async Task<ServiceResponse> GetAllCitiesByDistrict(string DistrictID)
        {
            try
            {
                var uri = new System.Uri(FendaRex.Solmeza.Constants.AppConstants.Urls.TestServicesRoot + string.Format(AppConstants.Urls.CitiesByDistrictServicePath, DistrictID));
                var response = await client.GetAsync(uri);
                string serviceResponseContent = await response.Content.ReadAsStringAsync();
                return new ServiceResponse(response.StatusCode, serviceResponseContent);
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// CountryID is appended to the path rather than formatted into it.
        /// </summary>
        public async Task<ServiceResponse> GetRegionsByCountry(string CountryID)
        {
            try
            {
                var uri = new System.Uri(FendaRex.Solmeza.Constants.AppConstants.Urls.TestServicesRoot + AppConstants.Urls.RegionsByCountryservicePath + CountryID);
                var response = await client.GetAsync(uri);
                string serviceResponseContent = await response.Content.ReadAsStringAsync();
                return new ServiceResponse(response.StatusCode, serviceResponseContent);
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Checks whether the email, username and PAN are already taken; they fill template slots
        /// 0, 1 and 2 in that order, with Data.userBearerToken on a fresh client.
        /// </summary>
        public async Task<ServiceResponse> CheckUniqueDataAsync(string EmailID, string Username, string OrgID, string PANNo)
        {
            try
            {
                client = new HttpClient();
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(AppConstants.ApiConstants.AuthenticationSchemeBearer, Data.userBearerToken);
                var uri = new System.Uri(FendaRex.Solmeza.Constants.AppConstants.Urls.TestServicesRoot + string.Format(AppConstants.Urls.CheckUniqueDataServicePath, EmailID, Username, PANNo));
                var response = await client.GetAsync(uri);
                string serviceResponseContent = await response.Content.ReadAsStringAsync();
                return new ServiceResponse(response.StatusCode, serviceResponseContent);
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Checks a mobile number for uniqueness; the number fills slot 0 without encoding.
        /// </summary>
        public async Task<ServiceResponse> CheckUniqueMobileNumberAsync(string MobileNumber)
        {
            try
            {
                client = new HttpClient();
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(AppConstants.ApiConstants.AuthenticationSchemeBearer, Data.userBearerToken);
                var uri = new System.Uri(FendaRex.Solmeza.Constants.AppConstants.Urls.TestServicesRoot + string.Format(AppConstants.Urls.CheckUniqueMobileNumberServicePath, MobileNumber));
                var response = await client.GetAsync(uri);
                string serviceResponseContent = await response.Content.ReadAsStringAsync();
                return new ServiceResponse(response.StatusCode, serviceResponseContent);
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Posts a new registration through the shared client. The mobile number is sent both as
        /// MobileNumber and as Username, and the four spouse fields are always empty.
        /// </summary>
        public async Task<ServiceResponse> RegisterAsync(Participant participant)
        {
            try
            {
                var path = FendaRex.Solmeza.Constants.AppConstants.Urls.TestServicesRoot + FendaRex.Solmeza.Constants.AppConstants.Urls.RegistrationServicePath;

                var uri = new System.Uri(path);

                var dict = new Dictionary<string, string>();
                string IsMarried = "false";
                // Only an exact "Married" keeps the anniversary date. Otherwise DateofAnniversary
                // is set to empty on the caller's participant object, and that change remains
                // after this call returns.
                if (participant.MaritalStatus == "Married")
                {
                    IsMarried = "true";
                }
                else
                {
                    IsMarried = "false";
                    participant.DateofAnniversary = "";
                }
                dict.Add("FirstName", participant.FirstName);
                dict.Add("LastName", participant.LastName);
                dict.Add("MobileNumber", participant.UserMobileNo);
                dict.Add("JobRoleId", participant.UserRole);
                dict.Add("Email", participant.Email);
                dict.Add("Culture", participant.Culture);
                dict.Add("Username", participant.UserMobileNo);
                dict.Add("Dateofbirth", participant.DateofBirth);
                // LeadSource here is MobileApp, unlike the Mobile value that UpdateProfile sends.
                dict.Add("LeadSource", "MobileApp");
                dict.Add("Gender", participant.Gender);
                dict.Add("ResidentialAddress1", participant.ResidentialAddress1);
                dict.Add("ResidentialAddress2", participant.ResidentialAddress2);
                dict.Add("ResidentialAddress3", participant.ResidentialAddress3);
                dict.Add("CityId", participant.CityId);
                dict.Add("DistrictId", participant.DistrictId);
                dict.Add("StateId", participant.StateId);
                dict.Add("ResidentialPostalCode", participant.ResidentialPostalCode);
                dict.Add("ResidentialCountry", participant.ResidentialCountry);
                dict.Add("IsMarried", IsMarried);
                dict.Add("DateofAnniversary", participant.DateofAnniversary);
                dict.Add("SpouseName", "");
                dict.Add("SpouseDob", "");
                dict.Add("SpouseMobileNo", "");
                dict.Add("SpouseEmailId", "");
                dict.Add("PanNo", participant.PanNo);
                dict.Add("AadharNo", participant.AadharNo);
                dict.Add("DrivingNo", participant.DrivingNo);
                dict.Add("PrimaryOrganisationName", participant.PrimaryOrganisationName);
                dict.Add("OrgName", participant.OrgName);
                dict.Add("orgAddress1", participant.OrgAddress1);
                dict.Add("orgAddress2", participant.OrgAddress2);
                dict.Add("orgAddress3", participant.OrgAddress3);
                dict.Add("orgCityId", participant.OrgCityId);
                dict.Add("orgCountry", participant.OrgCountry);
                dict.Add("orgDistrictId", participant.OrgDistrictId);
                dict.Add("orgEmail", participant.OrgEmail);
                dict.Add("orgMobile", participant.OrgMobile);
                dict.Add("orgPincode", participant.OrgPincode);
                dict.Add("orgStateId", participant.OrgStateId);

                HttpContent content = new FormUrlEncodedContent(dict);
                var formDataStr = await content.ReadAsStringAsync();

                var response = await client.PostAsync(path, content);
                string RegistrationServiceResponseContent = await response.Content.ReadAsStringAsync();
                return new ServiceResponse(response.StatusCode, RegistrationServiceResponseContent);
            }
            catch (Exception)
            {
                return null;
            }
        }
        
        /// <summary>
        /// Reports a login and stores its time for the later logout report. There is no try block,
        /// so failures reach the caller.
        /// </summary>
        public async Task<ServiceResponse> LoginActivityReport(LoginReport reportDetails)
        {
            client = new HttpClient();
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(AppConstants.ApiConstants.AuthenticationSchemeBearer, Data.userBearerToken);
            var path = FendaRex.Solmeza.Constants.AppConstants.Urls.TestServicesRoot + AppConstants.Urls.LoginActivityReport;
            var uri = new System.Uri(path);

            var dict = new Dictionary<string, string>();
            dict.Add("LoginDateTime", reportDetails.LoginDateTime.ToString());
            dict.Add("Source", reportDetails.Source);
            dict.Add("browserName", reportDetails.browserName);
            dict.Add("browserVersion", reportDetails.browserVersion);
            dict.Add("userAgent", reportDetails.userAgent);
            // The time is saved to SecureStorage before the post, so it is kept even if the
            // request then fails. Remove followed by SetAsync overwrites any earlier value.
            // LoginDateTime.ToString uses the current culture, and LogoutReportActivity later
            // sends the same text.
            SecureStorage.Remove("lastLogintime");
            await SecureStorage.SetAsync("lastLogintime", reportDetails.LoginDateTime.ToString());
            HttpContent content = new FormUrlEncodedContent(dict);
            var formDataStr = await content.ReadAsStringAsync();

            var response = await client.PostAsync(path, content);
            string serviceResponseContent = await response.Content.ReadAsStringAsync();
            return new ServiceResponse(response.StatusCode, serviceResponseContent);
        }
        /// <summary>
        /// Records a password change with fixed fields: Source MobileApp, TNC false and
        /// isPasswordChanged true. ChangePasswordAsync calls it after a 200 response. It replaces
        /// the shared client and has no try block of its own.
        /// </summary>
        public async Task<ServiceResponse> LogChangePasswordActivity()
        {
            var dict = new Dictionary<string, string>();
            client = new HttpClient();
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(AppConstants.ApiConstants.AuthenticationSchemeBearer, Data.userBearerToken);
            var path = FendaRex.Solmeza.Constants.AppConstants.Urls.TestServicesRoot + AppConstants.Urls.UpdateChangePasswordActivity;
            var uri = new System.Uri(path);
            dict.Add("Source", "MobileApp");
            dict.Add("TNC", "false");
            dict.Add("isPasswordChanged", "true");
            HttpContent content = new FormUrlEncodedContent(dict);
            var formDataStr = await content.ReadAsStringAsync();

            var response = await client.PostAsync(path, content);
            string serviceResponseContent = await response.Content.ReadAsStringAsync();
            return new ServiceResponse(response.StatusCode, serviceResponseContent);
        }

        /// <summary>
        /// Reports a logout using the login time saved by LoginActivityReport, so that call must
        /// have run first.
        /// </summary>
        public async Task<ServiceResponse> LogoutReportActivity(LoginReport reportDetails)
        {
            client = new HttpClient();
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(AppConstants.ApiConstants.AuthenticationSchemeBearer, Data.userBearerToken);
            var path = FendaRex.Solmeza.Constants.AppConstants.Urls.TestServicesRoot + AppConstants.Urls.LogOutActivityReport;
            var uri = new System.Uri(path);

            var dict = new Dictionary<string, string>();


            var lastLoginTime = await SecureStorage.GetAsync("lastLogintime");
            // GetAsync returns null when no login time was stored, and calling ToString on null
            // throws NullReferenceException, which reaches the caller because there is no try
            // block.
            dict.Add("LastLoginDateTime", lastLoginTime.ToString());
            dict.Add("Source", "MobileApp");
            dict.Add("UserId", Global.userdata.id);

            HttpContent content = new FormUrlEncodedContent(dict);
            var formDataStr = await content.ReadAsStringAsync();

            var response = await client.PostAsync(path, content);
            string serviceResponseContent = await response.Content.ReadAsStringAsync();
            return new ServiceResponse(response.StatusCode, serviceResponseContent);
        }
        /// <summary>
        /// Fetches the account summary from a fixed path with a fresh client and the caller's
        /// token; the URL carries no query values.
        /// </summary>
        public async Task<ServiceResponse> GetAccountSummaryAsync(string bearerToken, AccountSummaryFilterSettings filterSettings)
        {
            try
            {
                client = new HttpClient();
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(AppConstants.ApiConstants.AuthenticationSchemeBearer, bearerToken);
                var uri = new System.Uri(FendaRex.Solmeza.Constants.AppConstants.Urls.TestServicesRoot + AppConstants.Urls.AccountSummaryReportServiceNewPath);
                var response = await client.GetAsync(uri);
                string serviceResponseContent = await response.Content.ReadAsStringAsync();
                return new ServiceResponse(response.StatusCode, serviceResponseContent);
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Fetches earn history for the signed-in user, choosing the user parameter name by job
        /// role.
        /// </summary>
        public async Task<ServiceResponse> GetEarnHistoryAsync(string bearerToken, EarnHistoryFilterSettings filterSettings)
        {
            try
            {
                client = new HttpClient();
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(AppConstants.ApiConstants.AuthenticationSchemeBearer, bearerToken);
                String userIdParameterName;
                // Role descriptions map as follows: program controller to UserId, TSO to tsoId,
                // ASM to asmId and RSM to rsmId. Anything else, including null, falls through to
                // MemberId.
                if (Global.userdata.primaryJobRoleDescription == AppConstants.UserRole.ProgramControllerIndia)
                {
                    userIdParameterName = "UserId";
                }
                else if (Global.userdata.primaryJobRoleDescription == AppConstants.UserRole.TSO)
                {
                    userIdParameterName = "tsoId";
                }
                else if (Global.userdata.primaryJobRoleDescription == AppConstants.UserRole.ASM)
                {
                    userIdParameterName = "asmId";
                }
                else if (Global.userdata.primaryJobRoleDescription == AppConstants.UserRole.RSM)
                {
                    userIdParameterName = "rsmId";
                }
                else
                {
                    userIdParameterName = "MemberId";
                }


                // MemberId sends the username; every other parameter name sends the user id.
                // Slots: 0 user value, 1 start date, 2 end date plus one day, 3 to 8 Region,
                // State, MemberName, MemberRole, ShopName and MobileNo, 9 PageNumber, 10
                // ItemsPerPage, 11 the parameter name. In a custom format, / becomes the current
                // culture's date separator, so the dates are not always slash-separated.
                var uri = new System.Uri(FendaRex.Solmeza.Constants.AppConstants.Urls.TestServicesRoot + string.Format(AppConstants.Urls.EarnHistoryReportServicePath, userIdParameterName == "MemberId"? Global.userdata.username: Global.userdata.id,
                    filterSettings.TransactionStartDate.ToString("dd/MM/yyyy"),
                    filterSettings.TransactionEndDate.AddDays(1).ToString("dd/MM/yyyy"),
                     filterSettings.Region, filterSettings.State, filterSettings.MemberName, filterSettings.MemberRole, filterSettings.ShopName, filterSettings.MobileNo, filterSettings.PageNumber, filterSettings.ItemsPerPage, userIdParameterName));
                
               
                var response = await client.GetAsync(uri);
                string serviceResponseContent = await response.Content.ReadAsStringAsync();
                return new ServiceResponse(response.StatusCode, serviceResponseContent);
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Fetches participant details for Global.userdata.id.
        /// </summary>
        public async Task<ServiceResponse> GetUserDetailsByIDAsync()
        {
            try
            {
                client = new HttpClient();
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(AppConstants.ApiConstants.AuthenticationSchemeBearer, Data.userBearerToken);
                var uri = new System.Uri(FendaRex.Solmeza.Constants.AppConstants.Urls.TestServicesRoot + string.Format(AppConstants.Urls.GetParticipantDetailsServicePath, Global.userdata.id));
                var response = await client.GetAsync(uri);
                string serviceResponseContent = await response.Content.ReadAsStringAsync();
                return new ServiceResponse(response.StatusCode, serviceResponseContent);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Fetches the profile picture for Global.userdata.id; the body is read back as text.
        /// </summary>
        public async Task<ServiceResponse> GetProfilePictureAsync()
        {
            try
            {
                client = new HttpClient();
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(AppConstants.ApiConstants.AuthenticationSchemeBearer, Data.userBearerToken);
                var uri = new System.Uri(FendaRex.Solmeza.Constants.AppConstants.Urls.TestServicesRoot + string.Format(AppConstants.Urls.GetProfilePictureServicePath, Global.userdata.id));
                var response = await client.GetAsync(uri);
                string serviceResponseContent = await response.Content.ReadAsStringAsync();
                return new ServiceResponse(response.StatusCode, serviceResponseContent);
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Uploads a profile picture as multipart form data with a fresh client and the caller's
        /// token.
        /// </summary>
        public async Task<ServiceResponse> UpdateProfilePictureAsync(string userId, byte[] fileData, string bearerToken)
        {
            try
            {
                client = new HttpClient();
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(AppConstants.ApiConstants.AuthenticationSchemeBearer, bearerToken);
                
                var uri = new System.Uri(FendaRex.Solmeza.Constants.AppConstants.Urls.TestServicesRoot + string.Format(AppConstants.Urls.UpdateProfilePictureServicePath));
                // A null array is replaced by an empty one, so the upload still goes out with a
                // zero-length file part.
                if (fileData == null)
                {
                    fileData = new byte[0];
                }
                var multiForm = new MultipartFormDataContent();
                var byteArrayContent = new ByteArrayContent(fileData);

                // The file part uses file[0] as both its field name and its filename; userId
                // travels as a separate text part.
                multiForm.Add(byteArrayContent, "file[0]", "file[0]");
                multiForm.Add(new StringContent(userId), "userId");

                var response = await client.PostAsync(uri, multiForm);
                string resultContent = await response.Content.ReadAsStringAsync();
                return new ServiceResponse(response.StatusCode, resultContent);
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Lists all organisations through the shared client.
        /// </summary>
        public async Task<ServiceResponse> GetOnlineOrganizations()
        {
            try
            {
                var uri = new System.Uri(FendaRex.Solmeza.Constants.AppConstants.Urls.TestServicesRoot + AppConstants.Urls.AllOrganisationsServicePath);
                var response = await client.GetAsync(uri);
                string resultContent = await response.Content.ReadAsStringAsync();
                return new ServiceResponse(response.StatusCode, resultContent);
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Makes two chained GETs through CreateGetRequest. The home page record supplies an Id,
        /// which then fills the hub-data template together with culture.
        /// </summary>
        public async Task<ServiceResponse> GetHomePageAsync(string bearerToken, string culture)
        {
            try
            {
                var uri = new System.Uri(FendaRex.Solmeza.Constants.AppConstants.Urls.TestServicesRoot + AppConstants.Urls.HomeServicePath);
                var response = await CreateGetRequest(uri, bearerToken);
                string resultContent = await response.Content.ReadAsStringAsync();
                if (response.IsSuccessStatusCode)
                {
                    var homeResults = JsonConvert.DeserializeObject<HomePageData>(resultContent);
                    uri = new System.Uri(FendaRex.Solmeza.Constants.AppConstants.Urls.TestServicesRoot + string.Format(AppConstants.Urls.HubDataServicePath, homeResults.Id, culture));
                    response = await CreateGetRequest(uri, bearerToken);
                    resultContent = await response.Content.ReadAsStringAsync();
                    return new ServiceResponse(response.StatusCode, resultContent);
                }
                // A non-success first response returns null, so the caller never sees that status.
                // A body that deserialises to null makes homeResults.Id throw, which also ends in
                // null.
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Fetches hub data for menuId and culture through CreateGetRequest, including its token
        /// refresh check.
        /// </summary>
        public async Task<ServiceResponse> GetHubDataAsync(string bearerToken, string menuId, string culture)
        {
            try
            {
                
                var uri = new System.Uri(FendaRex.Solmeza.Constants.AppConstants.Urls.TestServicesRoot + string.Format(AppConstants.Urls.HubDataServicePath, menuId, culture));
                var response = await CreateGetRequest(uri, bearerToken);
                string resultContent = await response.Content.ReadAsStringAsync();
                return new ServiceResponse(response.StatusCode, resultContent);
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Looks up account details before login using a bare local client with no headers. There
        /// is no try block.
        /// </summary>
        public async Task<ServiceResponse> GetUserAccountDetails(string LoginID, string LoginType)
        {
            var httpClient = new System.Net.Http.HttpClient();
            string path = AppConstants.Urls.TestServicesRoot + AppConstants.Urls.GetAccountDetails;

            if (LoginType == "email")
            {
                // Only email IDs are encoded. HttpUtility.UrlEncode turns a space into + and
                // reserved characters into percent escapes, so "first last" becomes first+last.
                // Other login types are inserted raw.
                LoginID = System.Web.HttpUtility.UrlEncode(LoginID);
            }
            // Slots: 0 login id, 1 login type, 2 the configured login mode.
            path = string.Format(path, LoginID, LoginType, AppConstants.Settings.loginMode);
            var response = await httpClient.GetAsync(path);
            string serviceResponseBoby = await response.Content.ReadAsStringAsync();
            return new ServiceResponse(response.StatusCode, serviceResponseBoby);
        }

        /// <summary>
        /// Confirms an activation OTP through the shared client, sending the stored activateRefID
        /// as the reference.
        /// </summary>
        public async Task<ServiceResponse> validateActivateOTP(string username, string otp)
        {
            if (Data.InstanceInfo != null)
            {
                var sanApiInstanceUrl = Data.InstanceInfo.ApiInstanceUrl;
            }
            try
            {
                var path = AppConstants.Urls.TestServicesRoot + AppConstants.Urls.validateActivateOTP;

                var uri = new System.Uri(path);

                var dict = new Dictionary<string, string>();
                // When AppConstants.Settings.isOTPActivate is set, the username comes from
                // Global.userdata and the argument is not sent.
                if (AppConstants.Settings.isOTPActivate)
                {
                    dict.Add("username", Global.userdata.username);
                }
                else
                {
                    dict.Add("username", username);
                }
                dict.Add("otp", otp);
                dict.Add("referenceID", AppConstants.Settings.activateRefID);

                HttpContent content = new FormUrlEncodedContent(dict);
                var formDataStr = await content.ReadAsStringAsync();

                var response = await client.PostAsync(path, content);
                string serviceResponseBoby = await response.Content.ReadAsStringAsync();
                return new ServiceResponse(response.StatusCode, serviceResponseBoby);
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Gets the web activation URL with a local client that carries only the environment key.
        /// </summary>
        public async Task<ServiceResponse> GetWebActivationUrl()
        {
            var path = AppConstants.Urls.TestServicesRoot + AppConstants.Urls.getActivationWeburl;
            var uri = new System.Uri(path);
            var client = new HttpClient
            {
                DefaultRequestHeaders = {
                    {
                        "Nexus-Environment-Key", this.nexusEnvironmentKey
                    }
                }
            };
            var response = await client.GetAsync(path);
            string resultContent = await response.Content.ReadAsStringAsync();
            return new ServiceResponse(response.StatusCode, resultContent);
        }
        /// <summary>
        /// Gets the activation form HTML from an absolute URL in AppConstants.loadUrls rather than
        /// TestServicesRoot. The company, form, registration and person identifiers travel as
        /// request headers, not as query values.
        /// </summary>
        public async Task<ServiceResponse> GetWebActivationHtml()
        {
            var path = AppConstants.loadUrls.loaderContent.url;
            var uri = new System.Uri(path);
            // The environment key header name is lowercase here. HTTP header names are
            // case-insensitive, so it is the same header the other calls send.
            var client = new HttpClient
            {
                DefaultRequestHeaders = {
                    {
                        "nexus-environment-key", this.nexusEnvironmentKey
                    },
                    {
                        "companyId", AppConstants.loadUrls.loaderContent.companyId
                    },
                    {
                        "editForm", "true"
                    },
                    {
                        "formId", AppConstants.loadUrls.loaderContent.activationFormId
                    },
                     {
                        "regId", AppConstants.loadUrls.loaderContent.regId
                    },
                     {
                        "personId", Global.userdata.id
                    }
                }
            };
            var response = await client.GetAsync(path);
            string resultContent = await response.Content.ReadAsStringAsync();
            return new ServiceResponse(response.StatusCode, resultContent);
        }

       
        /// <summary>
        /// Asks the server to send an OTP for Global.userdata.id through the shared client. There
        /// is no try block.
        /// </summary>
        public async Task<ServiceResponse> SendOTPAsync()
        {


            var sendOtpUrl = string.Empty;
            sendOtpUrl = FendaRex.Solmeza.Constants.AppConstants.Urls.TestServicesRoot + AppConstants.Urls.SendOTP;

            
            sendOtpUrl = string.Format(sendOtpUrl);
            var uri = new System.Uri(sendOtpUrl);

            var dict = new Dictionary<string, string>();
            
            // A loginMode of exactly "login" requests CS_Login; any other mode, including null,
            // requests CS_Activation.
            if (AppConstants.Settings.loginMode == "login")
            {
                    dict.Add("requestType", "CS_Login");
            }
            else
            {
                    dict.Add("requestType", "CS_Activation");                   
            }

               dict.Add("userId", Global.userdata.id);

            HttpContent content = new FormUrlEncodedContent(dict);
            var formDataStr = await content.ReadAsStringAsync();

            var response = await client.PostAsync(uri, content);
            string stringResponse = await response.Content.ReadAsStringAsync();

            return new ServiceResponse(response.StatusCode, stringResponse);
        }
        /// <summary>
        /// Sets Authorization on the shared client itself, so later methods that use the field keep
        /// this token. Then posts the reward's Id and its TargetLevel as text.
        /// </summary>
        public async Task<ServiceResponse> SetSelectedReward(GoalQuestItem selectedReward, string bearerToken)
        {
            try
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(AppConstants.ApiConstants.AuthenticationSchemeBearer, bearerToken);

                var path = FendaRex.Solmeza.Constants.AppConstants.Urls.TestServicesRoot + AppConstants.Urls.UpdateSelectedRewardServicePath;
                var uri = new System.Uri(path);

                var dict = new Dictionary<string, string>();
                dict.Add("goalQuestPageId", selectedReward.Id);
                dict.Add("targetLevel", selectedReward.TargetLevel.ToString());

                HttpContent content = new FormUrlEncodedContent(dict);
                var formDataStr = await content.ReadAsStringAsync();

                var response = await client.PostAsync(path, content);
                string setSelectedRewardContent = await response.Content.ReadAsStringAsync();
                return new ServiceResponse(response.StatusCode, setSelectedRewardContent);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Uploads a PAN or GST proof document as multipart form data with a fresh client and
        /// Data.userBearerToken.
        /// </summary>
        public async Task<ServiceResponse> UpdateUserDocProofAsync(string userId, byte[] fileData, string fileName, string Doctype)
        {
            try
            {
                client = new HttpClient();
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(AppConstants.ApiConstants.AuthenticationSchemeBearer, Data.userBearerToken);
                string path = string.Empty;
                // Doctype must be exactly PAN or GST. Anything else leaves path empty and
                // System.Uri throws, giving null. A null fileData makes ByteArrayContent throw
                // ArgumentNullException, which also gives null.
                if (Doctype == "PAN")
                {
                    path = FendaRex.Solmeza.Constants.AppConstants.Urls.TestServicesRoot + string.Format(AppConstants.Urls.UpdatePANProofServicePath);
                }
                else if (Doctype == "GST")
                {
                    path = FendaRex.Solmeza.Constants.AppConstants.Urls.TestServicesRoot + string.Format(AppConstants.Urls.UpdateGSTProofServicePath);
                }
                var uri = new System.Uri(path);

                var multiForm = new MultipartFormDataContent();
                var byteArrayContent = new ByteArrayContent(fileData);

                multiForm.Add(byteArrayContent, "file[0]", "file[0]");
                // Unlike the profile picture upload, the user id goes in a part named id.
                multiForm.Add(new StringContent(userId), "id");

                var response = await client.PostAsync(uri, multiForm);
                string resultContent = await response.Content.ReadAsStringAsync();
                return new ServiceResponse(response.StatusCode, resultContent);
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Sends the PAN file name for a user with PUT through the shared client.
        /// </summary>
        public async Task<ServiceResponse> UpdatePanName(string userId,string fileName)
        {
            try
            {
                var path = FendaRex.Solmeza.Constants.AppConstants.Urls.TestServicesRoot + FendaRex.Solmeza.Constants.AppConstants.Urls.UpdatePANNameServicePath;

                var uri = new System.Uri(path);

                var dict = new Dictionary<string, string>();
                dict.Add("UserId", userId);

                dict.Add("FileName", fileName);

                HttpContent content = new FormUrlEncodedContent(dict);
                var formDataStr = await content.ReadAsStringAsync();

                var response = await client.PutAsync(path, content);
                string serviceResponseContent = await response.Content.ReadAsStringAsync();
                return new ServiceResponse(response.StatusCode, serviceResponseContent);
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Sends the organisation's GST number and file name with PUT through the shared client.
        /// </summary>
        public async Task<ServiceResponse> UpdateOrgGSTName(string orgId,string GSTNumber,string fileName)
        {
            try
            {
                var path = FendaRex.Solmeza.Constants.AppConstants.Urls.TestServicesRoot + FendaRex.Solmeza.Constants.AppConstants.Urls.UpdateOrgGSTServicePath;

                var uri = new System.Uri(path);

                var dict = new Dictionary<string, string>();
                dict.Add("organisationID", orgId);

                dict.Add("gstNo", GSTNumber);
                dict.Add("fileName", fileName);

                HttpContent content = new FormUrlEncodedContent(dict);
                var formDataStr = await content.ReadAsStringAsync();

                var response = await client.PutAsync(path, content);
                string serviceResponseContent = await response.Content.ReadAsStringAsync();
                return new ServiceResponse(response.StatusCode, serviceResponseContent);
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Submits coupons. The username and coupon list go into the URL template without encoding,
        /// and the body is an empty form.
        /// </summary>
        public async Task<ServiceResponse> SubmitClaim(string couponslist)
        {
            try
            {
                var path = AppConstants.Urls.TestServicesRoot + string.Format(AppConstants.Urls.SubmitClaimCounpons, Global.userdata.username,couponslist);
                var uri = new System.Uri(path);

                var dict = new Dictionary<string, string>();

                HttpContent content = new FormUrlEncodedContent(dict);
                var formDataStr = await content.ReadAsStringAsync();

                var response = await client.PostAsync(path, content);
                string serviceResponseContent = await response.Content.ReadAsStringAsync();
                return new ServiceResponse(response.StatusCode, serviceResponseContent);
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Fetches current points through CreateGetRequest, so an expired stored token is refreshed
        /// first.
        /// </summary>
        public async Task<ServiceResponse> GetUserCurrentPoints(string bearerToken)
        {
            try
            {
                var uri = new System.Uri(FendaRex.Solmeza.Constants.AppConstants.Urls.TestServicesRoot + AppConstants.Urls.UserCurrentPointsServicePath);
                var response = await CreateGetRequest(uri, bearerToken);
                string serviceResponseContent = await response.Content.ReadAsStringAsync();
                return new ServiceResponse(response.StatusCode, serviceResponseContent);
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Fetches the catalogue redirect for the signed-in user, whose id is appended to the
        /// template path. Authorization is set on the shared client, so the token stays for later
        /// methods that use the field.
        /// </summary>
        public async Task<ServiceResponse> SSOCatalogueRedirect(string bearerToken)
        {
            try
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(AppConstants.ApiConstants.AuthenticationSchemeBearer, bearerToken);
                var uri = new System.Uri(FendaRex.Solmeza.Constants.AppConstants.Urls.TestServicesRoot + AppConstants.Urls.RedeemPointsTemplate + Global.userdata.id);
                var response = await client.GetAsync(uri);
                string stringResponse = await response.Content.ReadAsStringAsync();
                return new ServiceResponse(response.StatusCode, stringResponse);
            }
            catch (Exception)
            {
                return null;
            }
        }


    }
}
