// Stand-in for the loyalty platform's REST API (the real server can't be had): starts a server with its own seeded state, plus the HTTP helpers the endpoints share.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace Solmeza.Server
{
    public static class ServerHost
    {
        // Every line the server prints (OTP codes, activation codes, SMS stand-ins).
        public static event Action<string> Printed;

        public static WebApplication Start(string url, string seedPath = null)
        {
            seedPath ??= Path.Combine(Path.GetDirectoryName(typeof(ServerHost).Assembly.Location), "seed.json");
            var seed = JsonSerializer.Deserialize<Seed>(File.ReadAllText(seedPath), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
            var state = new ServerState(seed, Print);

            var builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions { ApplicationName = typeof(ServerHost).Assembly.GetName().Name });
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls(url);
            var app = builder.Build();
            EndpointsAccount.Map(app, state);
            EndpointsProfile.Map(app, state);
            EndpointsPoints.Map(app, state);
            EndpointsLookups.Map(app, state);
            app.StartAsync().GetAwaiter().GetResult();
            Print("Solmeza server stand-in listening on " + url);
            return app;
        }

        static void Print(string line)
        {
            Console.WriteLine(line);
            Printed?.Invoke(line);
        }
    }

    internal static class Http
    {
        public static readonly JsonSerializerOptions Options = new JsonSerializerOptions { PropertyNamingPolicy = JsonNamingPolicy.CamelCase, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public static IResult Json(object body, int status = 200) => Results.Json(body, Options, statusCode: status);

        // 400 ValidateErrorResponse {"ModelState":{"Key":["msg"]}}
        public static IResult ModelState(params (string key, string message)[] errors) =>
            Json(new { ModelState = errors.ToDictionary(e => e.key, e => new[] { e.message }) }, 400);

        // ErrorList {errors:[{errorMessage}]}
        public static IResult Errors(int status, string message) => Json(new { errors = new[] { new { errorMessage = message } } }, status);

        public static IResult Unauthorized() => Json(new { message = "Authorization has been denied for this request." }, 401);

        // Form fields (url-encoded or multipart) with case-insensitive names; empty when the body is not a form.
        public static async Task<Dictionary<string, string>> Form(HttpContext ctx)
        {
            var d = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (ctx.Request.HasFormContentType)
            {
                var form = await ctx.Request.ReadFormAsync();
                foreach (var kv in form)
                {
                    d[kv.Key] = kv.Value.ToString();
                }
            }
            return d;
        }

        public static async Task<byte[]> FormFile(HttpContext ctx, string name)
        {
            if (!ctx.Request.HasFormContentType)
            {
                return null;
            }
            var form = await ctx.Request.ReadFormAsync();
            var file = form.Files.GetFile(name) ?? form.Files.FirstOrDefault();
            if (file == null)
            {
                return null;
            }
            var ms = new MemoryStream();
            await file.CopyToAsync(ms);
            return ms.ToArray();
        }

        public static string Get(this Dictionary<string, string> d, string key) => d.TryGetValue(key, out var v) ? v : null;

        public static string Q(this HttpContext ctx, string key) => ctx.Request.Query.TryGetValue(key, out var v) ? v.ToString() : null;

        // The user named by "Authorization: Bearer <token>"; null for none, a bare "Bearer" or an unknown token.
        public static UserRec Caller(HttpContext ctx, ServerState s)
        {
            var h = ctx.Request.Headers.Authorization.ToString();
            if (!h.StartsWith("Bearer", StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }
            return s.UserByToken(h.Substring(6).Trim());
        }
    }
}
