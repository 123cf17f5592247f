/*
 * Tests for the package helpers. One test builds an in-memory zip and checks how an attachment's
 * URI, identifier and name are matched to an entry in it. Other tests check how file tokens are
 * normalized and flattened, how a generator is coded, and how free disk space is checked.
 */
using System;
using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

namespace PDXplorerDB.Tests
{
    public class PackageUtilitiesTests
    {
        [Fact]
        public void PDXEntryFilename_MatchesIdentifierAndName_ThenIdentifierAndUri_ThenUri_ThenName()
        {
            // IsStreamOwner = false keeps this stream open after the zip writer is disposed, so
            // the finished archive can be rewound and read back.
            var ms = new MemoryStream();
            using (var output = new ZipOutputStream(ms) { IsStreamOwner = false })
            {
                // The entry order matters because the first entry that passes any test is
                // returned; F1.spec.pdf must come before anything a later case might also match.
                foreach (string name in new[] { "F1.spec.pdf", "files/F2.draw.dwg", "notes/readme.txt", "photo.png" })
                {
                    output.PutNextEntry(new ZipEntry(name));
                    output.Write(Encoding.ASCII.GetBytes(name));
                    output.CloseEntry();
                }
            }
            ms.Position = 0;
            using var zip = new ZipFile(ms);

            // The identifier F1 and name spec.pdf select F1.spec.pdf even though the URI points to
            // another file.
            Assert.Equal("F1.spec.pdf", PackageUtilities.PDXEntryFilename(zip, "file://elsewhere.pdf", "F1", "spec.pdf"));
            // With a null name, identifier F2 plus the URI's file name draw.dwg still find the
            // entry inside the files folder.
            Assert.Equal("files/F2.draw.dwg", PackageUtilities.PDXEntryFilename(zip, "file://draw.dwg", "F2", null));
            // With no identifier, the backslashed file URI is normalized to notes/readme.txt and
            // matched as a full entry path.
            Assert.Equal("notes/readme.txt", PackageUtilities.PDXEntryFilename(zip, @"file:\\notes\readme.txt", string.Empty, null));
            // A non-file URI gives no match, so the lookup falls back to the reference name.
            Assert.Equal("photo.png", PackageUtilities.PDXEntryFilename(zip, "https://www.vendor.example/photo", string.Empty, "photo.png"));
            Assert.Equal("photo.png", PackageUtilities.PDXEntryFilename(zip, " ", string.Empty, "photo.png"));
            // The first entry that passes any test wins over a more specific later entry.
            Assert.Equal("F1.spec.pdf", PackageUtilities.PDXEntryFilename(zip, "file://spec.pdf", string.Empty, null));
            // When nothing matches, the result is an empty string, not null.
            Assert.Equal(string.Empty, PackageUtilities.PDXEntryFilename(zip, "file://absent.bin", "F9", "absent.bin"));
        }

        [Fact]
        public void NormalizeFileToken_DropsFilePrefixesAndTurnsBackslashes()
        {
            // Each case expects surrounding spaces trimmed, a file: prefix with one to three
            // slashes or backslashes removed, and the remaining backslashes turned into forward
            // slashes.
            Assert.Equal("dir/a.txt", PackageUtilities.NormalizeFileToken("file:///dir/a.txt"));
            Assert.Equal("dir/a.txt", PackageUtilities.NormalizeFileToken(" file://dir/a.txt "));
            Assert.Equal("dir/a.txt", PackageUtilities.NormalizeFileToken(@"file:\\dir\a.txt"));
            Assert.Equal("dir/a.txt", PackageUtilities.NormalizeFileToken(@"file:\dir\a.txt"));
            Assert.Equal("dir/a.txt", PackageUtilities.NormalizeFileToken("file:/dir/a.txt"));
            // Input that is only whitespace normalizes to an empty string.
            Assert.Equal(string.Empty, PackageUtilities.NormalizeFileToken("  "));
        }

        [Fact]
        public void GetCleanFilename_ReplacesFolderSeparators()
        {
            // The file: prefix is dropped first, then each folder separator becomes a hyphen.
            Assert.Equal("dir-a.txt", PackageUtilities.GetCleanFilename("file://dir/a.txt"));
            Assert.Equal("dir-sub-a.txt", PackageUtilities.GetCleanFilename(@"dir\sub\a.txt"));
        }

        [Fact]
        public void GetSourceGeneratorUriSafe_CodesTheGenerator()
        {
            // NotSpecified gives "nogen", whatever generator string is passed.
            Assert.Equal("nogen", PackageUtilities.GetSourceGeneratorUriSafe(GeneratorClass.NotSpecified, TestPackage.PDXpertGenerator));
            Assert.Equal("p.pdm_1i2-3", PackageUtilities.GetSourceGeneratorUriSafe(GeneratorClass.SAP, "SAP/PDM/1.2/3"));
            Assert.Equal("a.t_16i0-1234", PackageUtilities.GetSourceGeneratorUriSafe(GeneratorClass.PDXpert, TestPackage.PDXpertGenerator));
        }

        [Fact]
        public void UserHasAvailableSpace_RefusesARequestLargerThanTheFreeSpace()
        {
            string target = Path.Combine(Path.GetTempPath(), "space-check.bin");
            long free = PackageUtilities.GetUserAvailableSpace(target);
            // This precondition needs more than 2,097,152 bytes free, so the 1-byte request below
            // is expected to pass.
            Assert.True(free > 2 * 1024 * 1024);
            Assert.True(PackageUtilities.UserHasAvailableSpace(target, 1));
            // A request equal to the whole reported free space is refused.
            Assert.False(PackageUtilities.UserHasAvailableSpace(target, free));
            Assert.False(PackageUtilities.UserHasAvailableSpace(target, 1, 4000000));
        }
    }
}
