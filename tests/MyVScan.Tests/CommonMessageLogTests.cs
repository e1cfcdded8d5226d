/*
 * Message logging (001): entries appended to the file named by the ErrorLog setting (App.config
 * here), web request details logged from the caller's context, and -1 when the file can't be written.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Web;
using System.Web.Hosting;
using Zennotia.CalApp.Common;
using Xunit;

namespace MyVScan.Tests
{
    public class CommonMessageLogTests
    {
        // Read first: once a request context exists, Mono's System.Web swaps in its own configuration.
        static readonly string logName = AppSettings.ErrorLog;
        static string LogFile { get { return Path.GetFullPath(string.Format(logName, DateTime.Now)); } }

        static CommonMessageLogTests()
        {
            RuntimeHelpers.RunClassConstructor(typeof(MessageLog).TypeHandle);
        }

        [Fact]
        public void MessagesAndExceptionsAreAppendedToTheLogFile()
        {
            string id = Guid.NewGuid().ToString();
            Assert.Equal(0, MessageLog.LogMessage("note " + id));
            Assert.Equal(0, MessageLog.LogException(new InvalidOperationException("boom " + id)));

            string text = File.ReadAllText(LogFile);
            Assert.Contains("Log Type: AdministratorInterest\r\nLog Priority: High\r\nError Message:\r\nnote " + id, text);
            Assert.Contains("Log Priority: Urgent\r\nError Message:\r\nException:\r\nSystem.InvalidOperationException: boom " + id, text);
        }

        [Fact]
        public void WebServerExceptionLogsTheGivenRequest()
        {
            string id = Guid.NewGuid().ToString("N");
            HttpContext context = new HttpContext(new SimpleWorkerRequest("/", Path.GetTempPath(), "page.aspx", "unit=" + id, TextWriter.Null));
            MessageLog.LogWebServerExecption(context, new Exception("web"));

            Assert.Contains("Request URL:\t/page.aspx?unit=" + id, File.ReadAllText(LogFile));
        }

        [Fact]
        public void UnwritableLogPathReturnsMinusOne()
        {
            string path = LogFile;
            File.Delete(path);
            Directory.CreateDirectory(path);
            try
            {
                Assert.Equal(-1, MessageLog.LogMessage("lost"));
            }
            finally
            {
                Directory.Delete(path);
            }
        }
    }
}
