// Stand-in for the loyalty platform's REST API (the real server can't be had): job role, geography and organisation lookups.
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Solmeza.Server
{
    internal static class EndpointsLookups
    {
        public static void Map(WebApplication app, ServerState s)
        {
            // E45
            app.MapGet("/v1.0/jobroles", () => Http.Json(s.Seed.JobRoles.Select(r => new { id = r.Id, description = r.Description })));

            // E46
            app.MapGet("/v1.0/countries", () => Http.Json(s.Seed.Countries.Select(c => new { isoCode = c.IsoCode, fullName = c.FullName, isoCode2 = c.IsoCode.Substring(0, 2) })));

            // E47, E48 states by country or by region
            app.MapGet("/v1.0/states", (HttpContext ctx) =>
            {
                var country = ctx.Q("countryId");
                var region = ctx.Q("regionId");
                var states = s.Seed.States.Where(x => (country == null || ServerState.Same(x.CountryCode, country)) && (region == null || x.RegionId == region));
                return Http.Json(new { stateList = states.Select(x => new { stateID = x.Id, stateName = x.Name }) });
            });

            // E49
            app.MapGet("/v1.0/districts", (HttpContext ctx) =>
                Http.Json(new { districtList = s.Seed.Districts.Where(x => x.StateId == ctx.Q("stateId")).Select(x => new { districtID = x.Id, districtName = x.Name }) }));

            // E50
            app.MapGet("/v1.0/cities", (HttpContext ctx) =>
                Http.Json(new { cityList = s.Seed.Cities.Where(x => x.DistrictId == ctx.Q("districtId")).Select(x => new { cityID = x.Id, cityName = x.Name }) }));

            // E51
            app.MapGet("/v1.0/regions", (HttpContext ctx) =>
                Http.Json(new { regionList = s.Seed.Regions.Where(x => ServerState.Same(x.CountryCode, ctx.Q("countryId"))).Select(x => new { id = x.Id, countryCode = x.CountryCode, regionName = x.Name }) }));

            // E52
            app.MapGet("/v1.0/organisations/online", () =>
            {
                lock (s.Gate)
                {
                    return Http.Json(s.Seed.Organisations.Where(o => o.Online).Select(o => Views.Organisation(s, o)).ToList());
                }
            });
        }
    }
}
