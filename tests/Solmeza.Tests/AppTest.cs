using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using FendaRex.Solmeza.Constants;
using FendaRex.Solmeza.DataLayer;
using FendaRex.Solmeza.Models;
using Microsoft.AspNetCore.Builder;
using Solmeza.Host;
using Solmeza.Server;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Solmeza.Tests
{
    // Starts a fresh server stand-in and the real App in the host, with its data in a temp folder.
    public abstract class AppTest : IDisposable
    {
        protected readonly WebApplication Server;
        protected readonly List<string> ServerLines = new List<string>();
        protected HostSession Host;
        protected readonly string DataDirectory = Path.Combine(Path.GetTempPath(), "solmeza-test-" + Guid.NewGuid().ToString("N"));

        protected AppTest()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // This must be set before the server and the app start, because both take the root
            // from here.
            AppConstants.Urls.TestServicesRoot = "http://localhost:" + port;
            // Subscribing before Start means lines printed during startup are captured too.
            ServerHost.Printed += OnPrinted;
            Server = ServerHost.Start(AppConstants.Urls.TestServicesRoot);
            // Session state is cleared before the host starts the app, so the app never sees the
            // previous test's login.
            ClearSession();
            Host = HostSession.Start(DataDirectory);
        }

        // The app's static session state lives as long as its process: a new start begins without it.
        static void ClearSession()
        {
            Data.userBearerToken = null;
            Data.bearerToken = null;
            Data.isUserLoggedIn = false;
            Data.EarnHistoryFilterPrefs = null;
            Global.userdata = new UserData();
            AppConstants.Settings.isOTPLogin = false;
            AppConstants.Settings.isOTPActivate = false;
            AppConstants.Settings.loginMode = "login";
            AppConstants.Settings.LoginType = "username";
        }

        void OnPrinted(string line)
        {
            // Tests read ServerLines under this same lock.
            lock (ServerLines)
            {
                ServerLines.Add(line);
            }
        }

        // Starts the app again on the same data, as a phone does after the app was closed.
        protected void Restart()
        {
            // The app is told to quit before the session is disposed, so it ends the way a closed
            // app would.
            Host.Run("quit");
            Host.Dispose();
            ClearSession();
            Host = HostSession.Start(DataDirectory);
        }

        protected string Run(params string[] commands)
        {
            return string.Join("\n", commands.Select(command => Host.Run(command)));
        }

        // The number the host gives the first element whose line contains the text.
        protected int Find(string text)
        {
            // Only numbered lines ("12. ...") count. First throws if no such line contains the
            // text.
            var line = Host.Show().Split('\n').First(l => l.Contains(text) && Regex.IsMatch(l, @"^\s*\d+\."));
            return int.Parse(Regex.Match(line, @"^\s*(\d+)\.").Groups[1].Value);
        }

        protected string LastServerCode(string prefix)
        {
            lock (ServerLines)
            {
                var line = ServerLines.Last(l => l.StartsWith(prefix));
                // Takes the first alphanumeric run after the prefix, so any punctuation that
                // follows is dropped.
                return Regex.Match(line.Substring(prefix.Length), @"[A-Za-z0-9]+").Value;
            }
        }

        public void Dispose()
        {
            Host.Dispose();
            ServerHost.Printed -= OnPrinted;
            Server.StopAsync().Wait();
            // The folder is deleted last, after the host that used it is disposed.
            Directory.Delete(DataDirectory, true);
        }
    }
}
