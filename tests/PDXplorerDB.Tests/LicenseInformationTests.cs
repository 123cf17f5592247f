/*
 * Writes a licence file whose key does not match its fields into a fresh folder, and checks that
 * LicenseInformation reports no licence, no granted features and an empty key. The folder is
 * deleted afterwards.
 */
using System;
using System.IO;
using Xunit;

namespace PDXplorerDB.Tests
{
    public class LicenseInformationTests
    {
        [Fact]
        public void ALicenceWhoseKeyDoesNotMatchItsFields_GrantsNothing()
        {
            // A new folder name on each run, so no earlier licence file can be read.
            string folder = Path.Combine(Path.GetTempPath(), "pdxlic-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                // Builds one settings element; the values are written into the XML unescaped.
                string Setting(string name, string value) => $"<setting name=\"{name}\"><value>{value}</value></setting>";
                File.WriteAllText(Path.Combine(folder, "site.lic"), "<settings>"
                    + Setting("Country", "US") + Setting("Organization", "Acme Corp") + Setting("PostalCode", "12345")
                    + Setting("Counter", "A00") + Setting("NumberOfUsers", "5") + Setting("ROUsers", "0") + Setting("Type", "P")
                    + Setting("StartDate", "2026-01-01") + Setting("EndDate", "2099-12-31") + Setting("Key", "ACDEFGHJKLMNPQRTUVWXY3467")
                    + "</settings>");

                var licence = new LicenseInformation(folder);

                // A key that does not match the fields leaves every licence flag false.
                Assert.False(licence.LicenseExists);
                Assert.False(licence.BatchExport);
                Assert.False(licence.EncryptPackage);
                Assert.Equal(string.Empty, licence.Key);
            }
            finally
            {
                // Deletes the folder recursively, so the test leaves nothing behind even when an
                // assertion fails.
                Directory.Delete(folder, true);
            }
        }
    }
}
