using System;
using System.Text.RegularExpressions;

namespace FendaRex.Solmeza.Util
{
    /// <summary>
    /// Helpers for the menu urls
    /// </summary>
    public static class StringExtensions
    {
        // The last GUID in a url, or an empty string
        public static string ExtractGuid(this string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }
            MatchCollection matches = Regex.Matches(text, @"[0-9A-Fa-f]{8}-[0-9A-Fa-f]{4}-[0-9A-Fa-f]{4}-[0-9A-Fa-f]{4}-[0-9A-Fa-f]{12}");
            // Takes the last match, so ".../{guid1}/items/{guid2}" gives guid2.
            return matches.Count > 0 ? matches[matches.Count - 1].Value : string.Empty;
        }

        public static bool IsValidURL(this string text)
        {
            Uri uri;
            // Only absolute http and https URLs pass. Null, relative URLs and other schemes give
            // false.
            return Uri.TryCreate(text, UriKind.Absolute, out uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }
    }
}
