using System.Net;
using System.Text.RegularExpressions;

namespace FendaRex.Solmeza.Util
{
    /// <summary>
    /// Input checks used by the forms
    /// </summary>
    public static class StringUtil
    {
        public static bool IsValidEmailID(string email)
        {
            return IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        }

        // 10-digit Indian mobile number
        public static bool IsValidMobileNumber(string mobileNumber)
        {
            // The number must start with 6 to 9, so "5876543210" fails.
            return IsMatch(mobileNumber, @"^[6-9][0-9]{9}$");
        }

        // AAAAA9999A
        public static bool IsValidPANCardNumber(string panNumber)
        {
            return IsMatch(panNumber, @"^[A-Za-z]{5}[0-9]{4}[A-Za-z]$");
        }

        // 12 digits
        public static bool IsValidAdharNumber(string aadharNumber)
        {
            // Leading zeros are allowed because the value is matched as text.
            return IsMatch(aadharNumber, @"^[0-9]{12}$");
        }

        // State code, RTO code, then year of issue and a 7-digit number, e.g. MH14 20110062821
        public static bool IsValidDrivingLicenseNumber(string licenseNumber)
        {
            // The separator is optional and may be one space or one hyphen, so "MH14-20110062821"
            // and "MH1420110062821" both pass.
            return IsMatch(licenseNumber, @"^[A-Za-z]{2}[0-9]{2}[ -]?[0-9]{11}$");
        }

        // Shop name should be alphanumeric
        public static bool IsValidFirmName(string firmName)
        {
            return IsMatch(firmName, @"^[A-Za-z0-9 ]+$");
        }

        public static bool IsAllNumber(string text)
        {
            return IsMatch(text, @"^[0-9]+$");
        }

        // At least 8 characters with an upper case letter, a lower case letter, a number and a special character
        public static bool IsValidPassword(string password)
        {
            // The password is not trimmed, unlike the other checks. Leading or trailing spaces
            // count towards the length and as special characters.
            return password != null && Regex.IsMatch(password, @"^(?=.*[A-Z])(?=.*[a-z])(?=.*[0-9])(?=.*[^A-Za-z0-9]).{8,}$");
        }

        // 10-character coupon code
        public static bool IsValidCouponCode(string couponCode)
        {
            // Any length from 1 to 10 letters or digits passes.
            return IsMatch(couponCode, @"^[A-Za-z0-9]{1,10}$");
        }

        public static string StripHTML(string html)
        {
            if (string.IsNullOrEmpty(html))
            {
                return string.Empty;
            }
            // Tags are removed before decoding, so an encoded "&lt;b&gt;" ends up as a literal
            // "<b>" in the result.
            return WebUtility.HtmlDecode(Regex.Replace(html, "<.*?>", string.Empty)).Trim();
        }

        static bool IsMatch(string text, string pattern)
        {
            // The input is trimmed before matching, so " 9876543210 " passes. Null always gives
            // false.
            return text != null && Regex.IsMatch(text.Trim(), pattern);
        }
    }
}
