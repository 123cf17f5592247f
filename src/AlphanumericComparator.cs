using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Numerics;

namespace PDXplorerDB
{
    /// <summary>
    /// Compares two strings consecutively by alpha or numeric characters and sorts accordingly. Also provides sort direction. 
    /// </summary>
    public class AlphanumericComparator : IComparer<object>
    {
        /// <summary>
        /// Defaults to Ascending, the first ListSortDirection value, when the parameterless
        /// constructor is used.
        /// </summary>
        private ListSortDirection direction;

        public AlphanumericComparator()
        {
        }

        public AlphanumericComparator(ListSortDirection sortDirection)
        {
            direction = sortDirection;
        }

        public int Compare(object x, object y)
        {
            // determine if objects are strings
            string s1 = x as string;
            // Non-string operands compare as equal, so mixed or null values keep no defined order
            // among themselves.
            if ( s1 == null )
                return 0;

            string s2 = y as string;
            if ( s2 == null )
                return 0;

            // get strings lengths
            int len1 = s1.Length;
            int len2 = s2.Length;

            // initialize positioning
            int marker1 = 0;
            int marker2 = 0;

            // walk through both strings
            while ( marker1 < len1 && marker2 < len2 )
            {
                // Each pass takes one run of digits or one run of non-digits from each string,
                // e.g. "file12b" splits into "file", "12", "b".
                char ch1 = s1[marker1];
                char ch2 = s2[marker2];

                // create a vector for each string
                char[] vec1 = new char[len1];
                int loc1 = 0;

                char[] vec2 = new char[len2];
                int loc2 = 0;

                // compile like character groups for string 1
                do
                {
                    vec1[loc1++] = ch1;
                    marker1 += 1;
                    if ( marker1 >= len1 )
                        break;

                    ch1 = s1[marker1];
                } while ( Char.IsDigit(ch1) == Char.IsDigit(vec1[0]) );

                // compile like character groups for string 2
                do
                {
                    vec2[loc2++] = ch2;
                    marker2 += 1;
                    if ( marker2 >= len2 )
                        break;

                    ch2 = s2[marker2];
                } while ( Char.IsDigit(ch2) == Char.IsDigit(vec2[0]) );

                // convert vectors into strings
                string str1 = new string(vec1);
                string str2 = new string(vec2);

                // compare string groups
                int result;
                // Numeric comparison applies only when both runs are digits, so "9" sorts before
                // "10" rather than after it.
                if ( Char.IsDigit(vec1[0]) && Char.IsDigit(vec2[0]) )
                {

                    // digits may be longer than int or long, use BigInteger if needed
                    if ( vec1.Length <= 18 && vec2.Length <= 18 )
                    {
                        // The buffer length, not the run length, decides the branch, so long
                        // strings take the BigInteger path even for short numbers.
                        long thisNumericChunk = long.Parse(str1);
                        long thatNumericChunk = long.Parse(str2);
                        result = thisNumericChunk.CompareTo(thatNumericChunk);
                    }
                    else
                    {
                        var thisNumericChunk = BigInteger.Parse(str1);
                        var thatNumericChunk = BigInteger.Parse(str2);
                        result = thisNumericChunk.CompareTo(thatNumericChunk);
                    }
                }
                else
                {
                    // Culture-sensitive string comparison of a text run against a text run, or of
                    // a digit run against a text run.
                    result = str1.CompareTo(str2);
                }

                // if there is a difference, return
                if ( result != 0 )
                {
                    // Descending order just negates each result, keeping the grouping logic the
                    // same in both directions.
                    if ( direction == ListSortDirection.Ascending )
                        return result;
                    else
                        return -1 * result;
                }
            }

            // When every compared run matched, the shorter string sorts first in ascending order,
            // e.g. "a1" before "a1b".
            if ( direction == ListSortDirection.Ascending )
                return len1 - len2;
            else
                return len2 - len1;
        }
    }
}
