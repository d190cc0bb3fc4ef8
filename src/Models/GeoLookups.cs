namespace FendaRex.Solmeza.Models
{
    /// <summary>
    /// State, district and city items of the profile page's lookups
    /// </summary>
    public class States
    {
        public int ID { get; set; }
        public string Name { get; set; }
    }

    public class Districts
    {
        public int ID { get; set; }
        public string Name { get; set; }
    }

    public class Cities
    {
        public int ID { get; set; }
        /// <summary>
        /// Named CityName rather than Name, so the city JSON must carry a CityName key.
        /// </summary>
        public string CityName { get; set; }
    }
}
