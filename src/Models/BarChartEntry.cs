using System;

namespace FendaRex.Solmeza.Models
{
    /// <summary>
    /// One bar of the sales chart
    /// </summary>
    public class BarChartEntry
    {
        public string ProductType { get; set; }
        /// <summary>
        /// Bar height; DateOfSale stays default(DateTime) when it is not supplied.
        /// </summary>
        public int Points { get; set; }
        public DateTime DateOfSale { get; set; }
    }
}
