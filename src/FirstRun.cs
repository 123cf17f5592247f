/*
 * Sends an anonymous install record to a web service in the background and logs how the upload
 * ended. SummaryAsync copies its arguments into static properties and starts Run on a task without
 * waiting. Run reads those properties to build the form and the user agent, and the WebClient
 * completion event passes the response to PostUploadValuesCompleted. Because the values live in
 * shared static properties, a second SummaryAsync call made before Run reads them replaces the
 * first call's values.
 */
using System;
using System.Collections.Specialized;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

using NLog;

namespace PDXplorerDB
{
    class FirstRun
    {
        static private readonly Logger Log = LogManager.GetCurrentClassLogger();

        private static string OSVersion { get; set; }
        private static string DotNetVersion { get; set; } = string.Empty;
        private static string SQLiteVersion { get; set; }
        private static string PDXplorerRelease { get; set; }
        private static string PackageGeneratedBy { get; set; }

        /// <summary>
        /// Provide summary information for the issue log and upload an anonymous install tracking record
        /// </summary>
        /// <param name="osVersion"></param>
        /// <param name="dotNetVersion"></param>
        /// <param name="appRelease"></param>
        /// <param name="generatedBy"></param>
        /// <param name="sqliteVersion"></param>
        public static void SummaryAsync(string osVersion, string dotNetVersion, string appRelease, string generatedBy, string sqliteVersion)
        {
            OSVersion = osVersion;
            DotNetVersion = dotNetVersion;
            PDXplorerRelease = appRelease;
            PackageGeneratedBy = generatedBy;
            SQLiteVersion = sqliteVersion;
            // The task is neither awaited nor stored, so this method returns before Run has built
            // or sent anything.
            Task.Factory.StartNew(Run);
        }

        /// <summary>
        /// Anonymous post to web service confirms install and allows inventory of uses
        /// </summary>
        private static void Run()
        {
            // dbgStr gains a short marker before each step; when an exception is caught, it is
            // logged so the log shows the last step reached.
            string dbgStr = $"FRR(): TZ";
            System.TimeZone localZone = System.TimeZone.CurrentTimeZone;

            dbgStr += $"; NVC";
            // The field names do not match their contents: MachineName carries the hashed
            // InstallID, UserName carries the UTC offset and time zone name, and Filename carries
            // the package generator text.
            NameValueCollection reg = new()
            {
                ["ProductVersion"] = PDXplorerRelease,
                ["OSVersion"] = OSVersion + "; " + DotNetVersion,
                ["64BitOS"] = Environment.Is64BitOperatingSystem ? "True" : "False",
                ["MachineName"] = InstallID,
                ["DomainName"] = "PDXplorerDB",
                ["Culture"] = System.Threading.Thread.CurrentThread.CurrentCulture.EnglishName,
                ["UICulture"] = System.Threading.Thread.CurrentThread.CurrentUICulture.EnglishName,
                ["UserName"] = $"UTC{localZone.GetUtcOffset(DateTime.Now).ToString()}/{localZone.StandardName.Replace("Standard Time", "ST")}",
                ["Filename"] = PackageGeneratedBy,
                ["SQLVersion"] = SQLiteVersion,
                ["SQLEdition"] = "SQLite"
            };

            dbgStr += $"; UA";
            string dotNetVer = DotNetVersion;
            // For example, OS "Windows 10" on a 64-bit OS, .NET "6.0" and release "2.1" give
            // "Mozilla/5.0 (Windows 10; x64; .NET6.0) PDXplorer/2.1".
            string userAgent = string.Format("Mozilla/5.0 ({0}; {1}; .NET{2}) PDXplorer/{3}", OSVersion, Environment.Is64BitOperatingSystem ? "x64" : "32b", dotNetVer, PDXplorerRelease);

            Uri InstallTrackURI = new("https://install.vendor.example/InstallTrack.aspx");

            try
            {
                using (WebClient webClient = new())
                {
                    dbgStr += $"; SCVC";

                    webClient.UploadValuesCompleted += new UploadValuesCompletedEventHandler(PostUploadValuesCompleted);
                    webClient.Headers[HttpRequestHeader.UserAgent] = userAgent;
                    dbgStr += $"; UVA";
                    // This call only starts the upload; the response arrives through the handler
                    // attached above, which must be registered before the call.
                    webClient.UploadValuesAsync(InstallTrackURI, "POST", reg);
                }
            }
            catch (Exception ex)
            {
                Log.Error(dbgStr);
                Log.Error(ex);
            }
        }

        /// <summary>
        /// Record whether the web service reported success or basic info message
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void PostUploadValuesCompleted(object? sender, UploadValuesCompletedEventArgs e)
        {

            // The upload counts as healthy only when the response body parses as an integer; an
            // error, a cancellation or any other body logs the plain working message.
            if (e.Error == null && !e.Cancelled && int.TryParse(Encoding.UTF8.GetString(e.Result), out int wcResult))
            {
                Console.WriteLine($"WCResult {wcResult}");
                Log.Info($"AppRelease-{GlobalVar.ApplicationRelease} healthy [{wcResult}]");
            }
            else
            {
                Log.Info("AppRelease-" + GlobalVar.ApplicationRelease + " working");
            }
        }

        /// <summary>
        /// Hash of string identifying machine, domain, username but no personal information is provided
        /// </summary>
        private static string InstallID
        {
            get
            {
                using var md5 = MD5.Create();
                // MD5 gives 16 bytes, Base64 encodes them as 24 characters ending in "==", and
                // trimming leaves 22. The same domain, machine and user always give the same ID.
                return Convert.ToBase64String(md5.ComputeHash(Encoding.UTF8.GetBytes(Environment.UserDomainName + Environment.MachineName + Environment.UserName))).TrimEnd('=').Trim();
            }
        }
    }
}
