/*
 * Reads src/App.xaml as plain XML and checks the resources that code looks up by key. Resources
 * locates the file by walking up from the test output folder and returns the entries of the root's
 * single child element. One test checks the element type of brush, style and canvas keys, and that
 * the canvases are unshared. The other formats each string resource with numbered markers to prove
 * it accepts the argument count its callers pass, then checks the prefix and bracket layout that
 * string-trimming code relies on.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace PDXplorerDB.Tests
{
    /// <summary>
    /// App.xaml read as XML: WPF does not load here, so the keys that the code finds with
    /// FindResource and formats are checked in the markup itself.
    /// </summary>
    public class ApplicationResourcesTests
    {
        /// <summary>
        /// The XAML language namespace, which holds the x:Key and x:Shared attributes.
        /// </summary>
        private static readonly XNamespace Xaml = "http://schemas.microsoft.com/winfx/2006/xaml";

        private static XElement[] Resources()
        {
            string folder = AppContext.BaseDirectory;
            // If no ancestor folder holds src/App.xaml, GetDirectoryName eventually returns null
            // and Path.Combine throws ArgumentNullException, so the test fails rather than looping
            // forever.
            while (!File.Exists(Path.Combine(folder, "src", "App.xaml")))
            {
                folder = Path.GetDirectoryName(folder);
            }
            // Single requires the root to have exactly one child element, whose children are the
            // keyed resources.
            return XDocument.Load(Path.Combine(folder, "src", "App.xaml")).Root.Elements().Single().Elements().ToArray();
        }

        [Fact]
        public void EveryLookedUpResource_HasTheTypeItsReaderCastsTo()
        {
            XElement[] resources = Resources();
            // Single also fails when a key is missing or appears twice, so each looked-up key must
            // be unique.
            string TypeOf(string key) => resources.Single(r => (string)r.Attribute(Xaml + "Key") == key).Name.LocalName;

            foreach (string brush in new[] { "BrushIconActive", "BrushIconDisabled", "BrushFadedText", "BrushGroupLabelText", "BrushHyperlinkText", "BrushHeaderText", "BrushGridBackgroundAlt" })
            {
                Assert.Equal("SolidColorBrush", TypeOf(brush));
            }
            // The style is checked by TargetType because the checks here are made on the markup,
            // not on a loaded style.
            Assert.Equal("DataGridCell", (string)resources.Single(r => (string)r.Attribute(Xaml + "Key") == "StyleGridSelectionUnitFullRow").Attribute("TargetType"));
            foreach (string canvas in new[] { "CanvasQueryRun", "CanvasResultSave", "CanvasDetailFileSaveAll", "CanvasSummaryFileSaveAll" })
            {
                Assert.Equal("Canvas", TypeOf(canvas));
                // x:Shared="False" makes WPF build a new Canvas on each lookup; a visual can have
                // only one parent, so one shared canvas could not appear in several places.
                Assert.Equal("False", (string)resources.Single(r => (string)r.Attribute(Xaml + "Key") == canvas).Attribute(Xaml + "Shared"));
            }
        }

        [Fact]
        public void FormattedStrings_TakeTheArgumentsTheirCallersPass()
        {
            XElement[] resources = Resources();
            // Each key is paired with the number of format arguments its caller passes. Some keys
            // contain braces themselves, but only the element's text is formatted.
            var arguments = new (string Key, int Count)[]
            {
                ("AppReleaseText", 1), ("LocalDateTime", 1), ("EncryptTooltipSave", 0), ("EncryptTooltipExport", 0), ("AttachmentNotFound", 1),
                ("EncryptPackageFailed", 1), ("FileError", 1), ("CopyrightValue", 1), ("AttributeValueWithNote", 2), ("FolderDeleteFail", 1),
                ("FolderCreateFail", 1), ("CommandlineErrorSqlExtractFailed", 2), ("CommandlineErrorFileMissing", 2), ("CommandlineErrorPDXFolderConflict", 2),
                ("CommandlineErrorPDXFileConflict", 2), ("CommandlineErrorTwoFolders", 1), ("CommandlineErrorSourceMissing", 2),
                ("CommandlineErrorTargetFailed", 2), ("CommandlineErrorTargetRootMissing", 2), ("CommandlineErrorSourceEmpty", 2),
                ("EncryptedFilename", 1), ("DecryptedFilename", 1), ("FilesSaved:{0}", 1), ("FilesSaved:{0}Conflicts:{1}", 2),
                ("OpenAttachment{1}{0}{1}NoDefaultApp", 2),
            };
            foreach (var (key, count) in arguments)
            {
                XElement text = resources.Single(r => (string)r.Attribute(Xaml + "Key") == key);
                Assert.Equal("String", text.Name.LocalName);
                // Formatting with markers "<0>", "<1>" throws FormatException if the text refers
                // to an index at or above the count. With count 0, any placeholder throws.
                string formatted = string.Format(text.Value, Enumerable.Range(0, count).Select(i => (object)$"<{i}>").ToArray());
                // Formatting alone cannot detect an unused argument, so each marker must also
                // appear in the result.
                Assert.All(Enumerable.Range(0, count), i => Assert.Contains($"<{i}>", formatted));
            }

            // RemoveEncryptDecryptPrefix strips the text before the first '{' of these two.
            foreach (string key in new[] { "EncryptedFilename", "DecryptedFilename" })
            {
                // A result above 0 means the text has a '{' and at least one character before it,
                // so there is a prefix to strip.
                Assert.True(resources.Single(r => (string)r.Attribute(Xaml + "Key") == key).Value.IndexOf('{') > 0);
            }

            // DatabaseManager.FinalizeImport logs each signature status from its '[', so each has
            // words, then a code of its own.
            string[] codes = new[] { "SigningNotSigned", "SigningFileException", "SigningNotValid", "SigningNotAuthenticated", "SigningAppNotAuthenticated",
                "SigningChainAuthenticated", "SigningChainNotAuthenticated" }
                .Select(key => resources.Single(r => (string)r.Attribute(Xaml + "Key") == key).Value)
                .Select(text => text.IndexOf('[') > 0 ? text.Substring(text.IndexOf('[')) : null)
                .ToArray();
            // A null entry marks a status whose '[' is missing or at position 0, leaving no words
            // before the code.
            Assert.DoesNotContain(null, codes);
            // The bracketed tails must all differ, so a logged status can be told apart by its
            // code alone.
            Assert.Equal(codes.Length, codes.Distinct().Count());
        }
    }
}
