using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Newtonsoft.Json.Linq;
using SharedClass.PeldevioSetting;

namespace PeldevioTests
{
    /// <summary>
    /// Runs the queue web service stand-in (PeldevioService.exe, beside the tests) under mono on a free port and
    /// points the client's peldevio_service.json at it.
    /// </summary>
    public static class StandIn
    {
        /// <summary>
        /// The single child process, null until the first Start.
        /// </summary>
        private static Process process;
        public static readonly string Folder = new SharedPeldevioSetting().GetPathAssembly();
        /// <summary>
        /// Static field initializers run before the static constructor body, so Port is set before
        /// WriteLink uses it.
        /// </summary>
        public static readonly int Port = FreePort();

        static StandIn()
        {
            WriteLink("http://127.0.0.1:" + Port);
            // Kills the child when the test host exits, so it does not outlive the run.
            AppDomain.CurrentDomain.ProcessExit += (s, e) => Stop();
        }

        public static void WriteLink(string link)
        {
            File.WriteAllText(Path.Combine(Folder, "peldevio_service.json"),
                new JObject { ["LinkServiceClient"] = new ShareEncryptionHelper().Encrypt(link) }.ToString());
        }

        public static void Start()
        {
            // A running process is reused rather than starting a second one on the same port.
            if (process != null && !process.HasExited)
            {
                return;
            }
            ProcessStartInfo info = new ProcessStartInfo("mono", "PeldevioService.exe " + Port) { WorkingDirectory = Folder, UseShellExecute = false, RedirectStandardOutput = true };
            // Asks mono to map Windows-style paths inside the service.
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            process = Process.Start(info);
            // Polls up to 100 times, 100 ms apart, so it waits about ten seconds for the port to
            // accept connections.
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", Port)) { return; }
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            throw new Exception("the stand-in did not start");
        }

        public static void Stop()
        {
            if (process != null && !process.HasExited)
            {
                process.Kill();
                // Waiting lets a following Start see HasExited as true.
                process.WaitForExit();
            }
        }

        private static int FreePort()
        {
            // Port 0 makes the system choose an unused port, and the listener is stopped so the
            // service can bind it.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
