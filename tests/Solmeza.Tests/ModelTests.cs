/*
 * Checks that a sale's Value attribute, given as text with a dot, is read the same whatever the
 * current culture is.
 */
using System.Globalization;
using FendaRex.Solmeza.Models;
using Newtonsoft.Json;
using Xunit;

namespace Solmeza.Tests
{
    public class ModelTests
    {
        [Fact]
        public void SaleValueReadsTheSameInACommaDecimalCulture()
        {
            var culture = CultureInfo.CurrentCulture;
            // In de-DE the dot is a group separator, so a culture-dependent parse would read
            // 1250.5 as 12505.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var item = JsonConvert.DeserializeObject<ItemElement>("{\"SaleId\":\"1\",\"points\":10,\"dateOfSale\":\"2026-12-01T00:00:00Z\",\"dateOfClaim\":\"2026-12-04T00:00:00Z\",\"attributes\":[{\"name\":\"Value\",\"valueAsString\":\"1250.5\"}]}");
                Assert.Equal(1250.5, ModelConverter.GetMyAwardsListData(new[] { item }).Items[0].Value);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
