/*
 * Downloader (004), the program's update check, against the stand-in update server (stubs/UpdateServer)
 * served by python3's http.server on a free loopback port. Each check runs as a program run would: in
 * an application domain of its own whose MyVScan.exe.config-like file points UpdateServer at the server.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using MyVScan.Util;
using Xunit;

namespace MyVScan.Tests
{
    public class DownloaderTests
    {
        static readonly string standIn = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs/UpdateServer"));

        [Fact]
        public void Update_check_reports_a_newer_installer_and_none_for_the_same_version()
        {
            // The stand-in offers installer 1.1.0.0; a copy of its list offers the program's own version.
            string own = FileVersionInfo.GetVersionInfo(typeof(Downloader).Assembly.Location).FileVersion;
            string same = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(same);
            File.WriteAllText(Path.Combine(same, "documents.xml"), File.ReadAllText(Path.Combine(standIn, "documents.xml")).Replace(">1.1.0.0<", ">" + own + "<"));
            try
            {
                Assert.Equal(Downloader.WebCheckingAndUpdatingStatus.UpdateAvaliable, CheckAppUpdate(standIn));
                Assert.Equal(Downloader.WebCheckingAndUpdatingStatus.NoUpdate, CheckAppUpdate(same));
            }
            finally
            {
                Directory.Delete(same, true);
            }
        }

        static Downloader.WebCheckingAndUpdatingStatus CheckAppUpdate(string folder)
        {
            var start = new ProcessStartInfo("python3", "-u -m http.server 0 --bind 127.0.0.1 --directory \"" + folder + "\"") { UseShellExecute = false, RedirectStandardOutput = true };
            string config = Path.GetTempFileName();
            using (Process server = Process.Start(start))
            {
                AppDomain run = null;
                try
                {
                    // Once it listens it prints "Serving HTTP on 127.0.0.1 port <port> (...) ...".
                    string port = server.StandardOutput.ReadLine().Split(' ')[5];
                    File.WriteAllText(config, "<configuration><appSettings><add key=\"UpdateServer\" value=\"http://127.0.0.1:" + port + "/\" /></appSettings></configuration>");
                    run = AppDomain.CreateDomain("run", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = config });
                    return ((UpdateCheck)run.CreateInstanceAndUnwrap(typeof(UpdateCheck).Assembly.FullName, typeof(UpdateCheck).FullName)).Run();
                }
                finally
                {
                    if (run != null)
                        AppDomain.Unload(run);
                    server.Kill();
                    File.Delete(config);
                }
            }
        }

        /// <summary>The check the main window starts, and the status it notifies.</summary>
        public class UpdateCheck : MarshalByRefObject
        {
            public Downloader.WebCheckingAndUpdatingStatus Run()
            {
                // Downloader sends a message of the program's with each status.
                ProgramStrings.Install();
                // WebClient then reports on a pool thread, not on the test's own context that waits here.
                SynchronizationContext.SetSynchronizationContext(null);
                var status = new TaskCompletionSource<Downloader.WebCheckingAndUpdatingStatus>();
                Downloader.GetInstance().OnCheckAppUpdatedFinnished += (s, msg) => status.TrySetResult(s);
                Downloader.GetInstance().CreateWebClient();
                Downloader.GetInstance().WebUpdateStartChecking();
                Assert.True(status.Task.Wait(30000), "no status from the update check");
                return status.Task.Result;
            }
        }
    }
}
