/*
 * Checks the text helpers: splitting camel case into words in each case style, wrapping a text
 * block by width with a line cap and a cut marker, and keeping only letters and digits.
 */
using System;
using System.Globalization;
using Xunit;

namespace PDXplorerDB.Tests
{
    public class TextUtilitiesTests
    {
        [Fact]
        public void SplitCamelCase_AppliesEachCaseStyle()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            // Case conversion depends on the current culture, so en-US is set here and the
            // original culture is restored in finally for the other tests.
            CultureInfo.CurrentCulture = new CultureInfo("en-US");
            try
            {
                Assert.Equal("bill Of Material Item", TextUtilities.SplitCamelCase("billOfMaterialItem", CaseStyle.NoChange));
                Assert.Equal("bill of material item", TextUtilities.SplitCamelCase("billOfMaterialItem", CaseStyle.LowerCase));
                Assert.Equal("BILL OF MATERIAL ITEM", TextUtilities.SplitCamelCase("billOfMaterialItem", CaseStyle.UpperCase));
                Assert.Equal("Bill of material item", TextUtilities.SplitCamelCase("billOfMaterialItem", CaseStyle.SentenceCase));
                Assert.Equal("Bill of Material Item", TextUtilities.SplitCamelCase("billOfMaterialItem", CaseStyle.TitleCase));
                Assert.Equal("billOfMaterialItem", TextUtilities.SplitCamelCase("billOfMaterialItem", CaseStyle.CamelCase));
                // A capital run stays as an acronym, the split falls before the capital that
                // starts the next word, digits become their own word, and sentence case lowercases
                // only the ordinary words.
                Assert.Equal("BOM items 2", TextUtilities.SplitCamelCase("BOMItems2", CaseStyle.SentenceCase));
                Assert.Equal("File URI", TextUtilities.SplitCamelCase("FileURI", CaseStyle.NoChange));
                // Text with a colon and braces is returned unchanged.
                Assert.Equal("FilesSaved:{0}", TextUtilities.SplitCamelCase("FilesSaved:{0}", CaseStyle.SentenceCase));
                Assert.Equal("URI", TextUtilities.SplitCamelCase("URI", CaseStyle.SentenceCase));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void FormatTextBlock_WrapsAtTheWidth_CapsTheLines_AndMarksTheCut()
        {
            string nl = Environment.NewLine;
            // Width 8 breaks after "aaa bbb ", and the trailing space stays on the first line.
            Assert.Equal("aaa bbb " + nl + "ccc ddd", TextUtilities.FormatTextBlock("aaa bbb ccc ddd", "…", 20, 8));
            // A cap of one line cuts the text after the first line and appends the marker.
            Assert.Equal("aaa bbb…", TextUtilities.FormatTextBlock("aaa bbb ccc ddd", "…", 1, 8));
            // The separator overload breaks after a comma, and "R1,R2," exactly fills the width of
            // 6.
            Assert.Equal("R1,R2," + nl + "R3", TextUtilities.FormatTextBlock("R1,R2,R3", ',', "…", 20, 6));
            // A word longer than the width is split hard at 6 characters.
            Assert.Equal("abcdef" + nl + "gh", TextUtilities.FormatTextBlock("abcdefgh", "…", 20, 6));
            Assert.Equal(string.Empty, TextUtilities.FormatTextBlock(string.Empty));
        }

        [Fact]
        public void FormatAlphanumeric_KeepsLettersAndDigitsInTheCaseAsked()
        {
            // By default, non-alphanumeric characters are dropped and letters are lowercased.
            Assert.Equal("a1b2c", TextUtilities.FormatAlphanumeric("A1-b2 c"));
            Assert.Equal("A1B2C", TextUtilities.FormatAlphanumeric("A1-b2 c", CaseStyle.UpperCase));
        }
    }
}
