/*
 * Deserialization target for an error body that lists one message per entry.
 */
using System.Collections.Generic;

namespace FendaRex.Solmeza.Models
{
    /// <summary>
    /// Error response: {"errors":[{"errorMessage":"..."}]}
    /// </summary>
    public class ErrorList
    {
        /// <summary>
        /// Null when the body has no errors array.
        /// </summary>
        public List<ErrorItem> errors { get; set; }
    }

    public class ErrorItem
    {
        public string errorMessage { get; set; }
    }
}
