/*
 * Profile extension fields read before activation. Unlike Participant, the two preferred languages
 * arrive as lists of platform language entries rather than single strings.
 */
using System.Collections.Generic;

namespace FendaRex.Solmeza.Models
{
    /// <summary>
    /// Participant profile extension read before activation
    /// </summary>
    public class UserDetail
    {
        public string PanNo { get; set; }
        public string aadharNo { get; set; }
        public string drivingNo { get; set; }
        public string DefaultLanguage { get; set; }
        public List<Platformlanguage> Preferredlanguage2 { get; set; }
        public List<Platformlanguage> Preferredlanguage3 { get; set; }
    }
}
