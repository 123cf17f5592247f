/*
 * Builds an encrypted package the way the app does and checks that PackageManager decrypts it, and
 * checks the encrypted-package XML template against its DTD. Encrypt derives a 256-bit key with
 * PBKDF2 and seals the data with AES-GCM. The outer zip holds a plain XML entry naming the cipher,
 * salt and nonce, plus the sealed entry. The decrypt test sets the static password before each
 * call.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using ICSharpCode.SharpZipLib.Zip;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Parameters;
using Xunit;

namespace PDXplorerDB.Tests
{
    public class PackageManagerTests : TempFolderTest
    {
        /// <summary>
        /// Encrypts the inner package as EncryptFile_Click does: PBKDF2-SHA256 over the password
        /// and the outer document identifier, AES-256-GCM with a 128-bit tag.
        /// </summary>
        private static byte[] Encrypt(byte[] plain, string passwordPlusId, byte[] salt, byte[] nonce)
        {
            // 300,000 iterations of PBKDF2-SHA256 give 32 bytes, an AES-256 key; the password and
            // document identifier are joined before hashing.
            byte[] key = Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(passwordPlusId), salt, 300000, HashAlgorithmName.SHA256, 32);
            var cipher = new GcmBlockCipher(new AesEngine());
            // The first argument true selects encryption; the tag is 128 bits and no associated
            // data is used.
            cipher.Init(true, new AeadParameters(new KeyParameter(key), 128, nonce, null));
            // GetOutputSize allows for the plaintext plus the 16-byte tag.
            byte[] output = new byte[cipher.GetOutputSize(plain.Length)];
            int length = cipher.ProcessBytes(plain, 0, plain.Length, output, 0);
            // DoFinal writes the remaining bytes and the tag after what ProcessBytes wrote.
            cipher.DoFinal(output, length);
            return output;
        }

        [Fact]
        public void DecryptAesGcmEntry_WritesAPackageOfSeveralMegabytes_AndRefusesAWrongPassword()
        {
            // Three MiB plus 5 bytes, so the length is not a multiple of the 16-byte AES block.
            byte[] plain = Enumerable.Range(0, 3 * 1024 * 1024 + 5).Select(i => (byte)(i * 7)).ToArray();
            byte[] salt = Enumerable.Range(1, 16).Select(i => (byte)i).ToArray();
            byte[] nonce = Enumerable.Range(1, 12).Select(i => (byte)(i * 3)).ToArray();
            // Salt and nonce are stored as Base64 attribute values in the Encryption group of the
            // outer XML.
            string xml = $@"<ProductDataeXchangePackage thisDocumentIdentifier=""OUT-1"">
 <AdditionalAttributes groupLabel=""Encryption"">
  <AdditionalAttribute name=""Cipher"" value=""AES-GCM""/>
  <AdditionalAttribute name=""KdfSalt"" value=""{Convert.ToBase64String(salt)}""/>
  <AdditionalAttribute name=""Nonce"" value=""{Convert.ToBase64String(nonce)}""/>
 </AdditionalAttributes>
</ProductDataeXchangePackage>";
            string outer = Path.Combine(folder, "outer.pdx");
            using (var zip = new ZipOutputStream(File.Create(outer)))
            {
                // The plain XML entry is written first, then the sealed inner package.
                foreach (var (name, data) in new[] { (Const.FilePdxXml, Encoding.UTF8.GetBytes(xml)), (Const.FileEncryptedPdx, Encrypt(plain, "secret" + "OUT-1", salt, nonce)) })
                {
                    zip.PutNextEntry(new ZipEntry(name));
                    zip.Write(data, 0, data.Length);
                    zip.CloseEntry();
                }
            }

            // The constructor takes the window, whose WPF type does not load here.
            var manager = (PackageManager)RuntimeHelpers.GetUninitializedObject(typeof(PackageManager));
            // The key is derived from the password plus this identifier, so it must match the one
            // used by Encrypt.
            manager.OuterDocumentIdentifier = "OUT-1";
            string saved = Path.Combine(folder, "inner.pdx");
            using var outerZip = new ZipFile(outer);
            // The password is read from static state, so it must be set before each decryption
            // call.
            GlobalVar.Password = "secret";
            Assert.True(manager.DecryptAesGcmEntry(outerZip, outerZip.GetEntry(Const.FileEncryptedPdx), saved));
            Assert.Equal(plain, File.ReadAllBytes(saved));
            GlobalVar.Password = "wrong";
            // A wrong password gives a different key, GCM tag verification fails, and the method
            // returns false.
            Assert.False(manager.DecryptAesGcmEntry(outerZip, outerZip.GetEntry(Const.FileEncryptedPdx), saved));
        }

        [Fact]
        public void EncryptedPackageTemplate_IsValidAgainstItsDtd()
        {
            // Fourteen values fill the template's placeholders in order.
            string xml = string.Format(Const.PdxXmlTempate, "1.0/0.3", "OUT-1", "2026-01-02T03:04:05", "2026-01-02T03:04:05", "Ann Lee", "C1",
                "Design", "Bench", "Acme", 1234, "0123abcd", "Encrypted package", "c2FsdA==", "bm9uY2U=");
            // With DTD validation and no validation handler, XmlReader throws on the first
            // validation error.
            var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Parse, ValidationType = ValidationType.DTD };
            using var reader = XmlReader.Create(new StringReader(xml), settings);
            // Reading to the end is the whole check; the test passes if no exception is thrown.
            while (reader.Read())
            {
            }
        }
    }
}
