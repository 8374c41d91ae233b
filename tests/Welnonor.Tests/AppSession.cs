using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using Welnonor.Configuration;
using Welnonor.Host;
using Xunit;

namespace Welnonor.Tests
{
    /// <summary>
    /// The app on the phone stand-in against a freshly seeded web service stand-in. The app reads the
    /// server's address once per process, so the server keeps one port and is restarted on it.
    /// </summary>
    public sealed class AppSession
    {
        static readonly int Port = FreePort();
        public static readonly string ServerUrl = "http://127.0.0.1:" + Port + "/";
        static Process _server;
        static readonly HttpClient Http = new HttpClient();

        public Phone Phone { get; private set; }

        /// <summary>The screen after the sign-in of Start.</summary>
        public string Home { get; private set; }

        /// <summary>Restarts the server, starts the app signed out and, with an e-mail, signs in.</summary>
        public static AppSession Start(string email = "mario.rossi@example.com", string password = "password1", string tokenLifetime = null)
        {
            StartServer(tokenLifetime);
            AppSettings.AccountGuid = string.Empty;
            var session = new AppSession { Phone = Phone.Start() };
            if (email != null)
                Assert.StartsWith("=== HomePage", session.Home = session.SignIn(email, password));
            return session;
        }

        public string Run(string command) => Phone.Run(command);

        /// <summary>Runs the commands in order and gives the last screen.</summary>
        public string Run(params string[] commands)
        {
            string screen = null;
            foreach (var command in commands)
                screen = Phone.Run(command);
            return screen;
        }

        public string SignIn(string email, string password) =>
            Run("tap Sign In", "type Email or Phone Number = " + email, "type Password = " + password, "tap Sign In");

        /// <summary>Asks the server for a token with a refresh token, as the app does; null when refused.</summary>
        public static string RefreshToken(string refreshToken)
        {
            var form = new FormUrlEncodedContent(new Dictionary<string, string> { { "grant_type", "refresh_token" }, { "refresh_token", refreshToken } });
            var response = Http.PostAsync(ServerUrl + "api/token", form).Result;
            return response.IsSuccessStatusCode ? response.Content.ReadAsStringAsync().Result : null;
        }

        /// <summary>Calls the server's API as another user would, signed in with the password grant.</summary>
        public static string CallAs(string email, string password, HttpMethod method, string path, string json = null) =>
            Call(method, path, (string)SignInAs(email, password)["access_token"], json);

        /// <summary>The server's token answer to a password sign-in, as another device would get it.</summary>
        public static JObject SignInAs(string email, string password)
        {
            var form = new FormUrlEncodedContent(new Dictionary<string, string> { { "grant_type", "password" }, { "username", email }, { "password", password } });
            return JObject.Parse(Http.PostAsync(ServerUrl + "api/token", form).Result.Content.ReadAsStringAsync().Result);
        }

        public static string Call(HttpMethod method, string path, string accessToken, string json = null)
        {
            var request = new HttpRequestMessage(method, ServerUrl + "api/" + path);
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            if (json != null)
                request.Content = new StringContent(json, Encoding.UTF8, "application/json");
            return Http.SendAsync(request).Result.Content.ReadAsStringAsync().Result;
        }

        public static void StartServer(string tokenLifetime = null)
        {
            StopServer();
            Environment.SetEnvironmentVariable("WELNONOR_API_URL", ServerUrl + "api/");
            var dll = Path.Combine(RepoFolder("stubs", "Server", "bin"), new DirectoryInfo(AppContext.BaseDirectory).Parent.Name, "net10.0", "Welnonor.Server.dll");
            var start = new ProcessStartInfo("dotnet", $"\"{dll}\" --urls {ServerUrl}") { UseShellExecute = false, RedirectStandardOutput = true };
            start.Environment["WELNONOR_TOKEN_LIFETIME"] = tokenLifetime ?? "";
            _server = Process.Start(start);
            AppDomain.CurrentDomain.ProcessExit += (s, e) => StopServer();
            for (var tries = 0; ; tries++)
                try
                {
                    Http.GetStringAsync(ServerUrl + "api/isserviceavailable").Wait();
                    return;
                }
                catch (AggregateException) when (tries < 100)
                {
                    Thread.Sleep(100);
                }
        }

        public static void StopServer()
        {
            if (_server == null)
                return;
            _server.Kill();
            _server.WaitForExit();
            _server = null;
        }

        static string RepoFolder(params string[] parts)
        {
            var folder = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(folder.FullName, "Welnonor.sln")))
                folder = folder.Parent;
            return Path.Combine(folder.FullName, Path.Combine(parts));
        }

        static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
