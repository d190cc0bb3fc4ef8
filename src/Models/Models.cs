/*
 * Converts API response items into the view models used for awards lists, claim forms and
 * goal-quest rewards. It also declares the Newtonsoft.Json bound response classes and the
 * filter-settings objects passed around the app. Each ModelConverter method walks its input list
 * once and copies the fixed fields. It then scans the item's name/value attribute list, filling
 * matching properties and parsing numbers with a fall-back to zero. GetClaimFormSales also reads
 * the shared DataLayer.Data.Username to decide whether a claimed sale belongs to the current user.
 * The JsonProperty strings on the response classes define the wire names, and the settings classes
 * seed default date windows in their constructors.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Net;
using FendaRex.Solmeza.Constants;
using Newtonsoft.Json;

namespace FendaRex.Solmeza.Models
{
    /// <summary>
    /// Holds no state; every method is static and builds fresh collections from the list it is
    /// given, so results can be rebuilt at any time from the same input.
    /// </summary>
    public class ModelConverter
    {
        #region Get My Awards List Data
        /// <summary>
        /// Builds one MyAwardsSale per ItemElement, in input order. An empty list gives an empty
        /// Items list, never null. A null Points becomes 0. Attributes are matched by name, and
        /// because each match overwrites the field, the last of several same-named attributes wins.
        /// A DateOfSale attribute is matched but ignored here; the sale date always comes from
        /// item.DateOfSale. Names that match no branch are skipped.
        /// </summary>
        public static MyAwardsListData GetMyAwardsListData(IList<ItemElement> items)
        {
            var myAwardsListData = new MyAwardsListData()
            {
                Items = new List<MyAwardsSale>()
            };

            foreach (var item in items)
            {
                var myAward = new MyAwardsSale()
                {
                    SaleId = item.SaleId,
                    Points = item.Points ?? 0,
                    DateOfSale_DateTimeOffset = item.DateOfSale.Value,
                    DateOfClaim_DateTimeOffset = item.DateOfClaim.Value
                };

                // The "d" format is the current culture's short date pattern, so the same offset
                // renders differently per device culture and the time of day is dropped.
                myAward.DateOfSale_OnlyDateAsString = myAward.DateOfSale_DateTimeOffset.ToString("d");
                myAward.DateOfClaim_OnlyDateAsString = myAward.DateOfClaim_DateTimeOffset.ToString("d");
                // A null attribute list takes the else branch below. A present but partial list
                // leaves any attribute it lacks unassigned on the new object.
                if (item.Attributes != null)
                {
                    foreach (var attribute in item.Attributes)
                    {
                        // string.Equals here is an ordinal, case-sensitive comparison, so an
                        // attribute named in a different case falls through every branch and is
                        // ignored.
                        if (attribute.Name.Equals(AppConstants.SaleAttribute.Description))
                        {
                            myAward.Description = attribute.ValueAsString;
                        }
                        else if (attribute.Name.Equals(AppConstants.SaleAttribute.Product))
                        {
                            myAward.Product = attribute.ValueAsString;
                        }
                        else if (attribute.Name.Equals(AppConstants.SaleAttribute.Quantity))
                        {
                            try
                            {
                                // Convert.ToInt64 parses with the current culture and returns 0
                                // for a null string. For example, "42" gives 42, while "4.2",
                                // "abc" or a number beyond the Int64 range throws and is caught
                                // just below.
                                myAward.Quantity = Convert.ToInt64(attribute.ValueAsString);
                            }
                            catch (Exception)
                            {
                                myAward.Quantity = 0;
                            }
                        }
                        else if (attribute.Name.Equals(AppConstants.SaleAttribute.Value))
                        {
                            try
                            {
                                // Invariant culture makes "12.5" parse as 12.5 on every device,
                                // whatever its decimal separator. Malformed text is caught below
                                // and stored as 0.
                                myAward.Value = Convert.ToDouble(attribute.ValueAsString, CultureInfo.InvariantCulture);
                            }
                            catch (Exception)
                            {
                                myAward.Value = 0;
                            }
                        }
                        else if (attribute.Name.Equals(AppConstants.SaleAttribute.DateOfSale))
                        {
                            // do Nothing
                        }
                        else if (attribute.Name.Equals(AppConstants.SaleAttribute.SellingUser))
                        {
                            myAward.SellingUser = attribute.ValueAsString;
                        }
                    }
                }
                else
                {
                    // Only when the whole attribute list is missing are the text fields set to
                    // empty strings rather than left unassigned.
                    myAward.Description = string.Empty;
                    myAward.Product = string.Empty;
                    myAward.Quantity = 0;
                    myAward.Value = 0;
                    myAward.SellingUser = string.Empty;
                }
                myAwardsListData.Items.Add(myAward);
            }
            return myAwardsListData;
        }

        /// <summary>
        /// Performs the same mapping as the ItemElement overload but over Item. The two bodies
        /// match line for line, so a change to attribute handling in one does not reach the other.
        /// </summary>
        public static MyAwardsListData GetMyAwardsListData(IList<Item> items)
        {
            var myAwardsListData = new MyAwardsListData()
            {
                Items = new List<MyAwardsSale>()
            };

            foreach (var item in items)
            {
                var myAward = new MyAwardsSale()
                {
                    SaleId = item.SaleId,
                    Points = item.Points ?? 0,
                    DateOfSale_DateTimeOffset = item.DateOfSale.Value,
                    DateOfClaim_DateTimeOffset = item.DateOfClaim.Value
                };
                // Both date strings use the current culture's short date pattern, as in the
                // ItemElement overload.
                myAward.DateOfSale_OnlyDateAsString = myAward.DateOfSale_DateTimeOffset.ToString("d");
                myAward.DateOfClaim_OnlyDateAsString = myAward.DateOfClaim_DateTimeOffset.ToString("d");
                // Same rule as the other overload: without an attribute list every descriptive
                // field is reset below, and with one, only the attributes present are copied.
                if (item.Attributes != null)
                {
                    foreach (var attribute in item.Attributes)
                    {
                        if (attribute.Name.Equals(AppConstants.SaleAttribute.Description))
                        {
                            myAward.Description = attribute.ValueAsString;
                        }
                        else if (attribute.Name.Equals(AppConstants.SaleAttribute.Product))
                        {
                            myAward.Product = attribute.ValueAsString;
                        }
                        else if (attribute.Name.Equals(AppConstants.SaleAttribute.Quantity))
                        {
                            try
                            {
                                // A null value gives 0, and text that fails to parse or overflows
                                // Int64 lands in the catch and also yields 0.
                                myAward.Quantity = Convert.ToInt64(attribute.ValueAsString);
                            }
                            catch (Exception)
                            {
                                myAward.Quantity = 0;
                            }
                        }
                        else if (attribute.Name.Equals(AppConstants.SaleAttribute.Value))
                        {
                            try
                            {
                                // Parsed with the invariant culture, so "7.25" becomes 7.25 on
                                // every device; failures become 0.
                                myAward.Value = Convert.ToDouble(attribute.ValueAsString, CultureInfo.InvariantCulture);
                            }
                            catch (Exception)
                            {
                                myAward.Value = 0;
                            }
                        }
                        else if (attribute.Name.Equals(AppConstants.SaleAttribute.DateOfSale))
                        {
                            // do Nothing
                        }
                        else if (attribute.Name.Equals(AppConstants.SaleAttribute.SellingUser))
                        {
                            myAward.SellingUser = attribute.ValueAsString;
                        }
                    }
                }
                else
                {
                    myAward.Description = string.Empty;
                    myAward.Product = string.Empty;
                    myAward.Quantity = 0;
                    myAward.Value = 0;
                    myAward.SellingUser = string.Empty;
                }
                myAwardsListData.Items.Add(myAward);
            }
            return myAwardsListData;
        }
        #endregion Get My Awards List Data

        #region How to get Sales for Claim
        /// <summary>
        /// Builds one Sale per Item with claim status and three derived flags telling the form
        /// whether the sale can be claimed or who holds it. item.ClaimStatus is dereferenced
        /// directly, so every item must carry one. DateTimeOffset.MinValue serves as the "no date"
        /// marker throughout and is turned into an empty display string after the attribute scan.
        /// </summary>
        public static ObservableCollection<Sale> GetClaimFormSales(IList<Item> items)
        {
            var claimFormSales = new ObservableCollection<Sale>();

            foreach (var item in items)
            {
                var claimFormSale = new Sale()
                {
                    SaleId = item.SaleId,
                    CanBeClaimed = item.CanBeClaimed,
                    ClaimStatusName = item.ClaimStatus.Name,
                    ClaimStatusDisplayName = item.ClaimStatus.DisplayName
                };
                if (item.Attributes != null)
                {
                    foreach (var attribute in item.Attributes)
                    {
                        if (attribute.Name.Equals(AppConstants.SaleAttribute.Description))
                        {
                            claimFormSale.Description = attribute.ValueAsString;
                        }
                        else if (attribute.Name.Equals(AppConstants.SaleAttribute.Product))
                        {
                            claimFormSale.Product = attribute.ValueAsString;
                        }
                        else if (attribute.Name.Equals(AppConstants.SaleAttribute.Quantity))
                        {
                            try
                            {
                                claimFormSale.Quantity = Convert.ToInt64(attribute.ValueAsString);
                            }
                            catch (Exception)
                            {
                                claimFormSale.Quantity = 0;
                            }
                        }
                        else if (attribute.Name.Equals(AppConstants.SaleAttribute.Value))
                        {
                            try
                            {
                                claimFormSale.Value = Convert.ToDouble(attribute.ValueAsString, CultureInfo.InvariantCulture);
                            }
                            catch (Exception)
                            {
                                claimFormSale.Value = 0;
                            }
                        }
                        else if (attribute.Name.Equals(AppConstants.SaleAttribute.DateOfSale))
                        {
                            // A null ValueAsDate becomes MinValue. The display string set next is
                            // recomputed after the loop, which blanks it when the date is
                            // MinValue.
                            claimFormSale.SaleDateTimeOffset = attribute.ValueAsDate ?? DateTimeOffset.MinValue;
                            claimFormSale.OnlySaleDateAsString = claimFormSale.SaleDateTimeOffset.ToString("d");
                        }
                        else if (attribute.Name.Equals(AppConstants.SaleAttribute.SellingUser))
                        {
                            claimFormSale.SellingUser = attribute.ValueAsString;
                        }
                    }
                }
                else
                {
                    claimFormSale.Description = string.Empty;
                    claimFormSale.Product = string.Empty;
                    claimFormSale.Quantity = 0;
                    claimFormSale.Value = 0;
                    claimFormSale.SaleDateTimeOffset = DateTimeOffset.MinValue;
                    claimFormSale.SellingUser = string.Empty;
                }

                // A null status-change date becomes MinValue, which the next lines turn into an
                // empty claim-date string.
                claimFormSale.ClaimDateTimeOffset = item.dateOfStatusChange ?? DateTimeOffset.MinValue;

                // For example, a sale with no DateOfSale value holds MinValue and shows "", while
                // a real date shows in the current culture's short date pattern.
                claimFormSale.OnlySaleDateAsString = claimFormSale.SaleDateTimeOffset == DateTimeOffset.MinValue ? string.Empty : claimFormSale.SaleDateTimeOffset.ToString("d");
                claimFormSale.OnlyClaimDateAsString = claimFormSale.ClaimDateTimeOffset == DateTimeOffset.MinValue ? string.Empty : claimFormSale.ClaimDateTimeOffset.ToString("d");

                // Both comparisons are ordinal and case-sensitive. A status equal to neither
                // constant leaves all three flags unassigned by this method.
                if (claimFormSale.ClaimStatusName.Equals(AppConstants.SaleClaim.UnclaimedStatus))
                {
                    claimFormSale.IsAvailableForClaiming = true;
                    claimFormSale.IsClaimedByAnother = false;
                    claimFormSale.IsClaimedBySelf = false;
                }
                else if (claimFormSale.ClaimStatusName.Equals(AppConstants.SaleClaim.ClaimedStatus))
                {
                    claimFormSale.IsAvailableForClaiming = false;
                    // The current user is the shared DataLayer.Data.Username, compared
                    // case-sensitively, so "user1" against "User1" counts as claimed by another. A
                    // null SellingUser also counts as another user.
                    if (claimFormSale.SellingUser != null && claimFormSale.SellingUser.Equals(DataLayer.Data.Username))
                    {
                        claimFormSale.IsClaimedByAnother = false;
                        claimFormSale.IsClaimedBySelf = true;
                    }
                    else
                    {
                        claimFormSale.IsClaimedByAnother = true;
                        claimFormSale.IsClaimedBySelf = false;
                    }
                }

                claimFormSales.Add(claimFormSale);
            }
            return claimFormSales;
        }
        #endregion

        #region How to get Goal Quest Rewards Items
        /// <summary>
        /// Returns one GoalQuestItem per reward, in input order. MQTarget is turned to text with
        /// ToString for every item, so it must not be null unless the list is empty; each item gets
        /// the same text.
        /// </summary>
        public static ObservableCollection<GoalQuestItem> GetGoalQuestRewards(IList<Reward> items, Reward selectedReward, object MQTarget)
        {
            var goalQuestItemList = new ObservableCollection<GoalQuestItem>();

            foreach (var item in items)
            {
                // IsSelected compares Target, TargetLevel and Points rather than Id. If the
                // selected reward has Target 100, TargetLevel 2 and Points 50, every item with
                // those three values is marked, even with a different Id. A null selectedReward
                // marks none.
                var result = new GoalQuestItem()
                {
                    Points = item.Points,
                    Target = item.Target,
                    TargetLevel = item.TargetLevel,
                    Id = item.Id,
                    MQTarget = MQTarget.ToString(),
                    IsSelected = selectedReward != null && (selectedReward.Target == item.Target && selectedReward.TargetLevel == item.TargetLevel && selectedReward.Points == item.Points)
                };

                goalQuestItemList.Add(result);
            }
            return goalQuestItemList;
        }
        #endregion Goal Quest
    }

    /// <summary>
    /// A page of award results. TotalNumberOfItems is the server's total, which can exceed the
    /// length of either array. Items and ItemElements hold the element types accepted by the two
    /// GetMyAwardsListData overloads.
    /// </summary>
    public class MyAwardsApiResponse
    {
        [JsonProperty("totalNumberOfItems")]
        public long TotalNumberOfItems { get; set; }

        [JsonProperty("items")]
        public Item[] Items { get; set; }

        [JsonProperty("itemElements")]
        public ItemElement[] ItemElements { get; set; }
    }

    /// <summary>
    /// Account summary as sent by the server. The JsonProperty strings, not the C# names, are the
    /// keys read from JSON, so properties can be renamed freely but the strings must keep matching
    /// the payload. All dates stay as raw strings and are not parsed here.
    /// </summary>
    public class AccountSummaryReportResponse
    {
        [JsonProperty("currentUserId")]
        public string CurrentUserId { get; set; }

        [JsonProperty("memberCode")]
        public string MemberCode { get; set; }

        [JsonProperty("memberName")]
        public string MemberName { get; set; }

        [JsonProperty("firmName")]
        public string FirmName { get; set; }

        [JsonProperty("role")]
        public string Role { get; set; }

        [JsonProperty("region")]
        public string Region { get; set; }

        [JsonProperty("tsoName")]
        public string TSOName { get; set; }

        [JsonProperty("tsoMobileNumber")]
        public string TSOMobileNumber { get; set; }

        [JsonProperty("asmName")]
        public string ASMName { get; set; }

        /// <summary>
        /// The key text is kept exactly as written. If it is changed, Newtonsoft only falls back to
        /// a case-insensitive match on the C# property name.
        /// </summary>
        [JsonProperty("asMmobileNumber")]
        public string ASMMobileNumber { get; set; }

        [JsonProperty("mobileNumber")]
        public string MobileNumber { get; set; }

        [JsonProperty("pointsAwarded")]
        public long PointsAwarded { get; set; }

        [JsonProperty("pointsRedeemed")]
        public long PointsRedeemed { get; set; }

        [JsonProperty("pointsBalance")]
        public long PointsBalance { get; set; }

        [JsonProperty("resistrationDate")]
        public string ResistrationDate { get; set; }

        [JsonProperty("lastPointEarnedDate")]
        public string LastPointEarnedDate { get; set; }

        [JsonProperty("lastPointRedeemedDate")]
        public string LastPointRedeemedDate { get; set; }

        /// <summary>
        /// Bound from "participantTotalEarnPoint", so the property name and the JSON key differ on
        /// purpose.
        /// </summary>
        [JsonProperty("participantTotalEarnPoint")]
        public string CumulativeEarnedPoint { get; set; }

    }

    /// <summary>
    /// The default window runs from one year before today to today, for both sale and claim dates.
    /// DateTime.Today is local midnight, and AddYears(-1) from a leap day lands on the last day of
    /// that month a year earlier.
    /// </summary>
    public class MyAwardsFilterSettings
    {
        public MyAwardsFilterSettings()
        {
            var defaultDateRange = DateTime.Today;
            var defaultStartDateRange = defaultDateRange.AddYears(-1);

            SaleStartDate = defaultStartDateRange;
            SaleEndDate = defaultDateRange;
            ClaimStartDate = defaultStartDateRange;
            ClaimEndDate = defaultDateRange;
            ValueFilter = string.Empty;
        }
        public DateTime SaleStartDate;
        public DateTime SaleEndDate;
        public DateTime ClaimStartDate;
        public DateTime ClaimEndDate;
        public string ValueFilter;
        /// <summary>
        /// Both flags start false because the constructor leaves them at the bool default.
        /// </summary>
        public bool noClaimFilter;
        public bool noSaleFilter;
    }

    /// <summary>
    /// Both date bounds start null and the user id starts empty; nothing here sets a default range.
    /// </summary>
    public class AccountSummaryFilterSettings
    {
        public AccountSummaryFilterSettings()
        {
            startDate = null;
            endDate = null;
            userId = string.Empty;
        }
        public DateTime? startDate;
        public DateTime? endDate;
        public string userId;
    }

    /// <summary>
    /// Earn-history query defaults: a one-year window ending today, empty text filters, ascending
    /// sort and page 0.
    /// </summary>
    public class EarnHistoryFilterSettings
    {
        public EarnHistoryFilterSettings()
        {
            var defaultEndDate = DateTime.Today;
            var defaultStartDate = defaultEndDate.AddYears(-1);
            TransactionStartDate = defaultStartDate;
            TransactionEndDate = defaultEndDate;
            UserID = string.Empty;
            Region = string.Empty;
            State = string.Empty;
            MemberName = string.Empty;
            MemberID = string.Empty;
            MemberRole = string.Empty;
            MobileNo = string.Empty;
            ShopName = string.Empty;
            DealerRetailerName = string.Empty;
            CountryDistributorName = string.Empty;
            SortField = string.Empty;
            SortAscending = true;
            PageNumber = 0;
            // The page size is copied from DataLayer.Data.RecordsCount when the object is
            // constructed, so later changes to RecordsCount do not affect existing instances.
            ItemsPerPage = DataLayer.Data.RecordsCount;
        }

        public string UserID;
        public DateTime TransactionStartDate;
        public DateTime TransactionEndDate;
        public string Region;
        public string State;
        public string MemberName;
        public string MemberID;
        public string MemberRole;
        public string MobileNo;
        public string ShopName;
        public string DealerRetailerName;
        public string CountryDistributorName;
        public int PageNumber;
        public int ItemsPerPage;
        public string SortField;
        public bool SortAscending;
    }

    /// <summary>
    /// No JsonProperty attributes, so JSON keys bind by member name. The object-typed members keep
    /// whatever Newtonsoft produces for their token, such as a string or a JToken.
    /// </summary>
    public class MyProfileExtension
    {
        public string userId { get; set; }
        public object salesManagerId { get; set; }
        public object userName { get; set; }
        public string dialCode { get; set; }
        public object mobilePhoneNumber { get; set; }
        public string gender { get; set; }
        public string birthMonth { get; set; }
        public string salesManagerEmailId { get; set; }
        public string branchId { get; set; }
        public string culture { get; set; }
        public bool isPreMigratedUser { get; set; }
        public object profilePicture { get; set; }
        public object identityType { get; set; }
        public string identityNumber { get; set; }
    }

    public class Performance
    {
        public string quarter { get; set; }
        public string partnerType { get; set; }
        public string partnerID { get; set; }
        public string rebateType { get; set; }
        public string targetCategory { get; set; }
        public string target { get; set; }
        public string qtD_Performance { get; set; }
        public string rebateAmount { get; set; }
        public string quarterStartDate { get; set; }
        public string createdOn { get; set; }
        /// <summary>
        /// Returns performance as a percentage of target, rounded to two decimals. Both strings are
        /// parsed with invariant culture, and thousands separators are allowed. For example,
        /// "1,250" and "2,000" give 1250 / 2000 * 100 = 62.5. Text that fails to parse leaves 0,
        /// and a zero target returns 0 instead of dividing.
        /// </summary>
        public float GraphValue
        {
            get
            {
                float result;
                float.TryParse(qtD_Performance, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result);
                float targetResult;
                float.TryParse(target, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out targetResult);
                if(targetResult != 0.0f)
                {
                    // The quotient is computed in float and rounded as a double with the default
                    // to-even midpoint rule, so 1/3 of target gives 33.33.
                    return (float)Math.Round((result / targetResult * 100), 2);

                }
                else
                {
                    return 0.0f;
                }
            }
        }
    }

    /// <summary>
    /// Balances and totals are stored as received; nothing here checks that they add up.
    /// </summary>
    public class PointsSummary
    {
        public string accountId { get; set; }
        public int beginningBalance { get; set; }
        public int endingBalance { get; set; }
        public int pendingBalance { get; set; }
        public int totalAdjusted { get; set; }
        public int totalEarned { get; set; }
        public int totalRedeemed { get; set; }
    }

    public class PromotionsList
    {
        public string id { get; set; }
        public string name { get; set; }
    }

    public class PointsStatementItem
    {
        public string userId { get; set; }
        public DateTime date { get; set; }
        /// <summary>
        /// The "/" in the custom format is replaced by the current culture's date separator, so
        /// only the day-month-year order is fixed.
        /// </summary>
        public string Date
        {
            get
            {
                return date.ToString("dd/MM/yyyy");
            }
        }
        public string batchId { get; set; }
        public int points { get; set; }

        /// <summary>
        /// Formats the int with the current culture and no grouping, so 1500 shows as "1500".
        /// </summary>
        public string Points
        {
            get
            {
                return points.ToString();
            }
        }
        public string promotionName { get; set; }
        public string promotionId { get; set; }
        /// <summary>
        /// Starts as an empty string, so it stays "" when the key is absent from the JSON.
        /// </summary>
        public string description { get; set; } = "";
    }

    public class PointsStatementList
    {
        public int totalNumberOfItems { get; set; }
        public ObservableCollection<PointsStatementItem> items { get; set; }
    }


    /// <summary>
    /// TotalSalesCount is a separately stored value, not computed from the other counts here.
    /// </summary>
    public class SalesReportModel
    {
        public int veryActiveUserSalesCount { get; set; }
        public int activeUserSalesCount { get; set; }
        public int moderateActiveUserSalesCount { get; set; }
        public int notActiveUserSalesCount { get; set; }
        public int othersSalesCount { get; set; }
        public int TotalSalesCount { get; set; }
        public string xAxisDisplayText { get; set; }
        public string xAxisHeaderText { get; set; }
    }

    /// <summary>
    /// Each instance carries either text in Content or bytes in StreamData, depending on which
    /// constructor built it; the other member stays null.
    /// </summary>
    public class ServiceResponse
    {

        public HttpStatusCode StatusCode { get; private set; }
        public string Content { get; private set; }
        public byte[] StreamData { get; private set; }

        /// <summary>
        /// Passing a string picks this constructor and a byte[] picks the next. A call with only a
        /// status code, or with a bare null second argument, fits both constructors equally, so the
        /// compiler rejects it unless the null is cast to string or byte[].
        /// </summary>
        public ServiceResponse(HttpStatusCode statusCode = HttpStatusCode.Unused, string content = null)
        {
            StatusCode = statusCode;
            Content = content;
        }

        public ServiceResponse(HttpStatusCode statusCode = HttpStatusCode.Unused, byte[] content = null)
        {
            StatusCode = statusCode;
            StreamData = content;
        }
    }
    /// <summary>
    /// Holds a status code and a Stream as given. Nothing here reads, rewinds or disposes the
    /// stream, so that is left to whoever receives it.
    /// </summary>
    public class FileWebResponse
    {

        public HttpStatusCode StatusCode { get; private set; }
        public System.IO.Stream fileArray { get; set; }

        public FileWebResponse(HttpStatusCode statusCode = HttpStatusCode.Unused, System.IO.Stream _fileArray = null)
        {
            StatusCode = statusCode;
            fileArray = _fileArray;
        }
    }

    public class TotalPointsAwardedReport
    {
        public int totalIssuedPoints { get; set; }
        public string xAxisDisplayText { get; set; }
        public string xAxisHeaderText { get; set; }
    }

    public class PointsAwarded
    {
        public int pointsAwarded { get; set; }
        public string pointsDetails { get; set; }
        public string pointsDate { get; set; }
    }
    /// <summary>
    /// The id is bound as a Guid, so a JSON value that isn't a valid GUID makes deserialization
    /// fail.
    /// </summary>
    public class AcctDetails
    {
        [JsonProperty("id")]
        public Guid id { get; set; }

        [JsonProperty("username")]
        public string username { get; set; }

        [JsonProperty("emailAddress")]
        public string emailAddress { get; set; }

        [JsonProperty("mobilePhoneNumber")]
        public string mobilePhoneNumber { get; set; }
    }

    /// <summary>
    /// Wraps a full User with the activation code returned alongside it.
    /// </summary>
    public class actOtpResponse
    {
        [JsonProperty("user")]
        public User user { get; set; }

        [JsonProperty("activationCode")]
        public string ActivationCode { get; set; }
    }

    public class OTPResponse
    {
        [JsonProperty("otp")]
        public string otp { get; set; }

        [JsonProperty("referenceID")]
        public string referenceID { get; set; }

        /// <summary>
        /// Bound as an int, so the payload must hold a number or numeric string under "message".
        /// </summary>
        [JsonProperty("message")]
        public int message { get; set; }

        [JsonProperty("expiryTime")]
        public string expiryTime { get; set; }
    }

    /// <summary>
    /// id is a public field rather than a property, and Newtonsoft still binds it from "userid".
    /// userName has no attribute, binds by its own name and starts as an empty string.
    /// </summary>
    public class User
    {
        [JsonProperty("userid")]
        public string id;

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("firstName")]
        public string FirstName { get; set; }

        [JsonProperty("lastName")]
        public string LastName { get; set; }

        public string userName { get; set; } = string.Empty;

        [JsonProperty("mobileNumber")]
        public string MobileNumber { get; set; }

        [JsonProperty("hasBeenActivated")]
        public bool HasBeenActivated { get; set; }

        [JsonProperty("organisation")]
        public Organisation Organisation { get; set; }

        /// <summary>
        /// JobRole and Organisation are nested objects, deserialized with their own attribute
        /// mappings.
        /// </summary>
        [JsonProperty("jobRole")]
        public JobRole JobRole { get; set; }      
    }

    public class AllCountryDialCode
    {
        [JsonProperty("isoCode")]
        public string IsoCode { get; set; }

        [JsonProperty("dialCode")]
        public string DialCode { get; set; }
    }

    public class JobRole
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("accessLevelId")]
        public object AccessLevelId { get; set; }

        [JsonProperty("accessLevelDescription")]
        public object AccessLevelDescription { get; set; }

        [JsonProperty("brand")]
        public object Brand { get; set; }

        [JsonProperty("comments")]
        public object Comments { get; set; }

        [JsonProperty("isAttachedToUserOrAudience")]
        public bool IsAttachedToUserOrAudience { get; set; }
    }

    public class Organisation
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("organisationCode")]
        public object OrganisationCode { get; set; }

        [JsonProperty("phone")]
        public string Phone { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("online")]
        public bool Online { get; set; }

        [JsonProperty("address1")]
        public string Address1 { get; set; }

        [JsonProperty("address2")]
        public string Address2 { get; set; }

        [JsonProperty("address3")]
        public string Address3 { get; set; }

        [JsonProperty("town")]
        public string Town { get; set; }

        [JsonProperty("county")]
        public string County { get; set; }

        [JsonProperty("postCode")]
        public string PostCode { get; set; }

        [JsonProperty("country")]
        public Country Country { get; set; }
    }

    /// <summary>
    /// Name_EN and ID carry no attribute and bind by member name, so they are filled only when the
    /// payload uses those names.
    /// </summary>
    public class Country
    {
        [JsonProperty("isoCode")]
        public string IsoCode { get; set; }

        [JsonProperty("fullName")]
        public string FullName { get; set; }

        [JsonProperty("isoCode2")]
        public string IsoCode2 { get; set; }

        public string Name_EN { get; set; }

        public int ID { get; set; }
    }
    public class State
    {
        [JsonProperty("stateID")]
        public string StateID { get; set; }

        [JsonProperty("stateName")]
        public string StateName { get; set; }
    }

    public class District
    {
        [JsonProperty("districtID")]
        public string DistrictID { get; set; }

        [JsonProperty("districtName")]
        public string DistrictName { get; set; }
    }

    public class City
    {
        [JsonProperty("cityID")]
        public string CityID { get; set; }

        [JsonProperty("cityName")]
        public string CityName { get; set; }
    }

    /// <summary>
    /// The JSON key "id" fills RegionID.
    /// </summary>
    public class Region
    {
        [JsonProperty("id")]
        public string RegionID { get; set; }

        [JsonProperty("countryCode")]
        public string CountryCode { get; set; }

        [JsonProperty("regionName")]
        public string RegionName { get; set; }
    }
    /// <summary>
    /// Wraps the participant object found under "participantDetail".
    /// </summary>
    public class ParticipantApiResponse
    {
        [JsonProperty("participantDetail")]
        public Participant ParticipantDetail { get; set; }
    }

    /// <summary>
    /// Holds the path string exactly as sent; nothing here checks or resolves it.
    /// </summary>
    public class ProfilePictureApiResponse
    {
        [JsonProperty("profilePicturePath")]
        public string ProfilePicturePath { get; set; }
    }

}
