using System;
using System.Data;
using System.IO;
using Xunit;

namespace PDXplorerDB.Tests
{
    public class SmokeTests
    {
        [Fact]
        public void Db()
        {
            var ds = new DataSet();
            var t = ds.Tables.Add("PackageInfo");
            t.Columns.Add("PackageInfo_Id", typeof(int));
            foreach (var c in new[]{"SchemaVersion","DatabaseEndElapsed","ImportStatus","SignatureStatus","AppRelease","GeneratedBy"}) t.Columns.Add(c, typeof(string));
            t.Rows.Add(0, null, null, null, null, "1.0", "a/b/c");
            var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")); Directory.CreateDirectory(dir);
            var dm = new DatabaseManager(dir);
            Assert.True(dm.DatasetToDatabase(ds, "x.pdx", DateTime.Now, false, "ok [1]", "a"));
            Assert.Equal("ok [1]", t.Rows[0]["SignatureStatus"]);
        }
    }
}
