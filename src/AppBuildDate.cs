using System;

namespace PDXplorerDB
{
    /// <summary>
    /// Retrieve the build timestamp of the executing assembly.
    /// </summary>
    public class AppBuildDate
    {
        /// <summary>
        /// Gets the build timestamp.
        /// </summary>
        /// <returns>
        /// A <see cref="DateTime"/> object representing the build timestamp in UTC.
        /// </returns>
        private static DateTime GetBuildDateTimestamp()
        {
            // The timestamp is a fixed literal parsed as UTC, so it changes only when this line
            // changes.
            return DateTime.Parse("2026-07-27T16:49:49Z", null, System.Globalization.DateTimeStyles.AssumeUniversal);
        }

        /// <summary>
        /// The year of the current release build.
        /// </summary>
        public static string BuildYear
        {
            // Year of the UTC timestamp, so a build shortly before midnight on new year's eve
            // local time can show a different year than the local clock.
            get { return BuildDateUTC.Year.ToString(); }
        }
        
        /// <summary>
        /// The build timestamp for the current release.
        /// </summary>
        public static DateTime BuildDateUTC = GetBuildDateTimestamp();
    }
}
