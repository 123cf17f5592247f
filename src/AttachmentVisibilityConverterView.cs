/*
 * Shows the target when the first bound value is "Yes", or when the second value parses as an
 * http-scheme address whose text starts with "http" or whose host ends in a listed top-level
 * domain. Every other input, including parse failures, collapses it.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using NLog;

namespace PDXplorerDB
{
    [ValueConversion(typeof(string), typeof(Visibility))]
    class AttachmentVisibilityConverterView : IMultiValueConverter
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if ( values == null || values.Length == 0 ) {
                return Binding.DoNothing;
            }

            // get the first value
            string Qualifier = values[0] as string;
            // get the second value
            string Value = values[1] as string;

            // get visibility value if needed
            if ( !string.IsNullOrEmpty(Qualifier) && !string.IsNullOrEmpty(Value) ) { 
                try {
                    if ( Qualifier.Equals("Yes", StringComparison.OrdinalIgnoreCase) ) {
                        return Visibility.Visible;
                    } else {
                        // UriBuilder gives text without a scheme the default http scheme, so
                        // "docs.example.org/a" reaches the host check with host
                        // "docs.example.org", which ends with ".org" and is shown, while
                        // "notes.txt" matches no entry and collapses.
                        UriBuilder Script = new UriBuilder(Value);
                        if ( Script.Scheme.StartsWith("http") ) {
                            if ( Value.StartsWith("http") ) {
                                return Visibility.Visible;
                            } else {
                                var host = Script.Host.ToLower();
                                string tld = PDXplorerDB.Properties.Settings.Default.CommonTLD;
                                // An empty CommonTLD setting is replaced by the built-in list, and
                                // the assignment makes later calls read that list from the
                                // setting.
                                if (string.IsNullOrWhiteSpace(tld)) {
                                    tld = ".aero,.ai,.app,.arpa,.at,.au,.be,.br,.ca,.ch,.cn,.co,.com,.cz,.de,.design,.dev,.dk,.edu,.es,.eu,.fi,.fr,.gov,.gr,.hu,.icu,.ie,.il,.info,.int,.io,.it,.jp,.kr,.me,.mil,.mx,.net,.nl,.no,.nz,.online,.org,.pl,.pt,.se,.site,.space,.tech,.tr,.tw,.uk,.us,.ws,.xyz,.za";
                                    PDXplorerDB.Properties.Settings.Default.CommonTLD = tld; //stores the default val in the user settings
                                }
                                var AppTLDs = tld.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                                foreach (var tldMatch in AppTLDs) {
                                    // The host is lower-cased and the match is a suffix test, so
                                    // entries need their leading dot and lower-case letters.
                                    if (host.EndsWith(tldMatch)) 
                                        return Visibility.Visible;
                                }
                            }
                        }
                    }
                } catch ( UriFormatException ) { }
                catch (Exception ex) {
                    // A malformed value is collapsed without logging, while any other exception is
                    // logged before falling through to Collapsed.
                    Log.Error(ex); 
                }
            }
            return Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
