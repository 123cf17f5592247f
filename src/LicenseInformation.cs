/*
 * Checks license files in a folder and exposes the options of the accepted license. The
 * constructor reads each .lic XML file through PopulateLicenseDataFromXml, which fills the private
 * properties. LicenseInfoHash then normalizes those values with Format, joins them and hashes them
 * with HashSha512, and a file is accepted only when that hash equals the normalized Key from the
 * same file. Acceptance copies the data into the public properties, so the private ones hold the
 * last file read and the public ones hold the last file accepted.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace PDXplorerDB
{
    public class LicenseInformation
    {
        /// <summary>
        /// The flags combine by OR; for example, Options text "600" parses to 0x600, which sets
        /// BatchExport and EditAttachments.
        /// </summary>
        [Flags]
        public enum LicenseOptions
        {
            None = 0x0000000000,
            AutoErrorNoticeFlag = 0x0000000100,
            BatchExport = 0x0000000200,
            EditAttachments = 0x0000000400,
            EncryptPackage = 0x0000000800
        }

        public LicenseInformation(string pathTolicenses)
        {
            DirectoryInfo di = new(pathTolicenses);
            // Files are visited oldest first by creation time, with ties broken by name. A valid
            // file replaces the current license only if its EndDate is not earlier than the
            // accepted EndUtc, so the valid file with the latest end is kept, and a file visited
            // later wins a tie. EndUtc starts at MinValue, so the first valid file always
            // qualifies. A file that fails to parse throws out of the constructor.
            foreach (FileInfo file in di.GetFiles("*.lic").OrderBy(fi => fi.CreationTimeUtc).ThenBy(fi => fi.Name).ToArray())
            {
                PopulateLicenseDataFromXml(file.FullName);
                if (LicenseInfoHash().Equals(Format(LicenseKey)) && EndDate >= EndUtc)
                {
                    // The hex text is parsed into a long and then narrowed to int before the flag
                    // cast.
                    LicenseOptions options = (LicenseOptions)(int)long.Parse(Options, NumberStyles.HexNumber);

                    Key = LicenseKey;
                    LicensedEntity = Organization;
                    LicensedPerson = string.Empty;
                    StartUtc = StartDate;
                    EndUtc = EndDate;
                    Generator = string.Empty;
                    BatchExport = options.HasFlag(LicenseOptions.BatchExport);
                    EditAttachments = options.HasFlag(LicenseOptions.EditAttachments);
                    EncryptPackage = options.HasFlag(LicenseOptions.EncryptPackage);
                }
            }
        }

        private string Country { get; set; } = string.Empty;

        private int FFUsers { get; set; }

        private string LicenseKey { get; set; } = string.Empty;

        /// <summary>
        /// This is true only after some file was accepted, because EndUtc keeps MinValue until
        /// then.
        /// </summary>
        public bool LicenseExists => EndUtc > DateTime.MinValue;

        private string Options { get; set; } = string.Empty;

        private string Organization { get; set; } = string.Empty;

        private string PostalCode { get; set; } = string.Empty;

        private int ROUsers { get; set; }

        private DateTime StartDate { get; set; } = DateTime.MinValue;

        private DateTime EndDate { get; set; } = DateTime.MinValue;

        private LicenseType Type { get; set; }

        public enum LicenseType
        {
            S,
            P,
            T,
            Unknown,
        }

        public bool BatchExport { get; set; }

        public bool EditAttachments { get; set; }

        public bool EncryptPackage { get; set; }

        public DateTime StartUtc { get; set; } = DateTime.MinValue;

        public DateTime EndUtc { get; set; } = DateTime.MinValue;

        public string Generator { get; set; } = string.Empty;

        public string Key { get; set; } = string.Empty;

        public string LicensedEntity { get; set; } = string.Empty;

        public string LicensedPerson { get; set; } = string.Empty;

        private static string Format(int property) => Format(property.ToString());

        private static string Format(DateTime property) => Format(property.ToString("yyyyMMdd"));

        /// <summary>
        /// Keeps only letters and digits, uppercased with the invariant culture; for example,
        /// "ab-12 c" becomes "AB12C". The other overloads reuse it, so a date becomes eight
        /// yyyyMMdd digits and a negative int loses its minus sign.
        /// </summary>
        private static string Format(string property)
        {
            StringBuilder output = new();
            foreach (char c in property)
            {
                if (char.IsLetterOrDigit(c))
                {
                    _ = output.Append(char.ToUpperInvariant(c));
                }
            }
            return output.ToString();
        }

        private static int LicenseKeyLength => 24;

        /// <summary>
        /// Return a 24 character version of the sha512 hash of the input
        /// </summary>
        /// <param name="plainText"></param>
        /// <returns></returns>
        private static string HashSha512(string plainText) =>
            ToBase32String(((HashAlgorithm)CryptoConfig.CreateFromName("SHA512"))
                .ComputeHash(Encoding.ASCII.GetBytes(plainText)))
            .Remove(LicenseKeyLength);


        private static string ToBase32String(byte[] bytes)
        {
            char[] chars = new[] { 'A', 'C', 'D', 'E', 'F', 'G', 'H', 'J', 'K', 'L', 'M', 'N', 'P', 'Q', 'R', 'T',
                'U', 'V', 'W', 'X', 'Y', '3', '4', '6', '7', '9' };

            char[] output = new char[bytes.Length];

            for (int i = 0; i < bytes.Length; i++)
            {
                byte index = bytes[i];
                // Each byte is reduced modulo 25 to index chars; for example, byte 200 leaves 0
                // and gives 'A', and byte 27 leaves 2 and gives 'D'.
                _ = Math.DivRem(index, chars.Length - 1, out int remainder);
                output[i] = chars[remainder];
            }

            return new string(output);
        } // ToBase32String

        private void PopulateLicenseDataFromXml(string path)
        {
            // Expects a root "settings" element with "setting" children, each having a name
            // attribute and a value child element.
            XElement? container = XDocument.Load(XmlReader.Create(path)).Element("settings");

            Country = GetValue(container, "Country");
            // The hex options text is read from the setting named "Counter".
            Options = GetValue(container, "Counter");
            Organization = GetValue(container, "Organization");
            PostalCode = GetValue(container, "PostalCode");
            FFUsers = int.Parse(GetValue(container, "NumberOfUsers"), NumberStyles.Integer, CultureInfo.InvariantCulture);
            ROUsers = int.Parse(GetValue(container, "ROUsers"), NumberStyles.Integer, CultureInfo.InvariantCulture);

            switch (GetValue(container, "Type"))
            {
                case "P":
                    Type = LicenseType.P;
                    break;

                case "S":
                    Type = LicenseType.S;
                    break;

                case "T":
                    Type = LicenseType.T;
                    break;

                default:
                    Type = LicenseType.Unknown;
                    break;
            }
            StartDate = DateTime.Parse(GetValue(container, "StartDate"), CultureInfo.InvariantCulture);
            EndDate = DateTime.Parse(GetValue(container, "EndDate"), CultureInfo.InvariantCulture);
            LicenseKey = GetValue(container, "Key");
        }

        private string GetValue(XElement? container, string propertyName)
        {
            // Names match case-insensitively, the first match wins and the value text is trimmed.
            // A missing setting makes First throw, and a setting that lacks a name attribute or a
            // value element also throws.
            return container!.Elements("setting")
                .Where(e => e.Attribute("name")!.Value.Equals(propertyName, StringComparison.OrdinalIgnoreCase))
                .First().Element("value")!.Value.Trim();
        }

        /// <summary>
        /// Replicate via HashSha512 the form submits concatenation with the exception that
        /// ROUsers is only included if it is above zero
        /// </summary>
        /// <returns></returns>
        private string LicenseInfoHash()
        {
            try
            {
                // The order of the joined parts determines the hash. ROUsers is left out unless it
                // is above zero, and Type contributes its enum member name, which is "Unknown" for
                // unrecognized text. Any exception returns an empty string instead of a hash.
                return HashSha512(
                        Format(Organization)
                        + Format(Country)
                        + Format(PostalCode)
                        + Format(FFUsers)
                        + (ROUsers > 0 ? Format(ROUsers) : string.Empty)
                        + Type.ToString()
                        + Format(StartDate)
                        + Format(EndDate)
                        + Format(Options)
                        );
            }
            catch
            {
                return "";
            }
        }
    }
}
