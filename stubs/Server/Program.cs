// Stand-in for the loyalty platform's REST API (the real server can't be had): the console entry point.
using Microsoft.Extensions.Hosting;

namespace Solmeza.Server
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var app = ServerHost.Start(args.Length > 0 ? args[0] : "http://localhost:5080");
            app.WaitForShutdown();
        }
    }
}
