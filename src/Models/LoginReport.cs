using System;

namespace FendaRex.Solmeza.Models
{
    /// <summary>
    /// Login / logout activity sent to the platform
    /// </summary>
    public class LoginReport
    {
        /// <summary>
        /// DateOfOffset keeps the local offset in the serialised value, not only the UTC instant.
        /// </summary>
        public DateTimeOffset LoginDateTime { get; set; }
        public string Source { get; set; }
        public string browserName { get; set; }
        public string browserVersion { get; set; }
        public string userAgent { get; set; }
    }
}
