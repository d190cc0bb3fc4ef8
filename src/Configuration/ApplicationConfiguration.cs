namespace FendaRex.Solmeza.Configuration
{
    /// <summary>
    /// Which login types the login page offers, and which one is selected first
    /// </summary>
    public class ApplicationConfiguration
    {
        /// <summary>
        /// The only instance, since the constructor is private; the get-only flags below are fixed
        /// at build time.
        /// </summary>
        public static ApplicationConfiguration Instance { get; } = new ApplicationConfiguration();

        public bool usernameSelectionEnabled { get; } = true;
        public bool mobileSelectionEnabled { get; } = true;
        public bool emailSelectionEnabled { get; } = true;
        public bool usernameSelectionDefault { get; } = true;
        public bool mobileSelectionDefault { get; } = true;

        ApplicationConfiguration()
        {
        }
    }
}
