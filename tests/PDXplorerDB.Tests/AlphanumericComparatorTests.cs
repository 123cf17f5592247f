/*
 * Checks that the comparator orders embedded digit runs by numeric value in both sort directions,
 * and that null and DBNull compare as equal to anything.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Xunit;

namespace PDXplorerDB.Tests
{
    public class AlphanumericComparatorTests
    {
        [Fact]
        public void NumericRunsCompareByValue_InBothDirections()
        {
            string[] values = { "A10", "A2", "B1", "A2b", "A1" };
            // Keys are cast to object so OrderBy uses the comparator as an object comparer. "A2"
            // and "A2b" match up to the end of the shorter one, and the shorter comes first; "A10"
            // follows both because 10 > 2.
            Assert.Equal(new[] { "A1", "A2", "A2b", "A10", "B1" }, values.OrderBy(v => (object)v, new AlphanumericComparator()).ToArray());
            // Descending gives exactly the ascending order reversed, including the "A2b" and "A2"
            // pair.
            Assert.Equal(new[] { "B1", "A10", "A2b", "A2", "A1" }, values.OrderBy(v => (object)v, new AlphanumericComparator(ListSortDirection.Descending)).ToArray());
            // As plain text "9" sorts after "10" because '9' > '1'; compared by value it comes
            // first.
            Assert.True(new AlphanumericComparator().Compare("9", "10") < 0);
            // The 21-digit run does not fit a 64-bit integer, so this passes only if long digit
            // runs still compare as larger than "99".
            Assert.True(new AlphanumericComparator().Compare("REV 123456789012345678901", "REV 99") > 0);
        }

        [Fact]
        public void NullsAndDBNull_CompareAsEqual()
        {
            var comparer = new AlphanumericComparator();
            Assert.Equal(0, comparer.Compare(null, "A1"));
            Assert.Equal(0, comparer.Compare("A1", DBNull.Value));
            Assert.Equal(0, comparer.Compare(DBNull.Value, null));
        }
    }
}
