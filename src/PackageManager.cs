/*
 * Opens a package file, which is a zip archive holding pdx.xml plus attachments. It loads the XML
 * into a dataset and then into a SQLite database, and reports encryption and signature state to
 * bound UI through property-change notifications. PdxPackageToDataset drives the flow: it records
 * the file's size and MD5 digest and reads the outer document identifier. If an encrypted.pdx
 * entry has valid encryption attributes, it prompts for a password in a retry loop and decrypts
 * with AES-GCM (BouncyCastle, PBKDF2 key) or with the zip library's own password. The chosen zip
 * then goes to ConvertPackageData, which loads the dataset, checks an optional signature entry,
 * writes the database and copies the XML next to it.
 */
namespace PDXplorerDB
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Security.Cryptography;
    using System.Security.Cryptography.X509Certificates;
    using System.Text;
    using System.Windows;
    using System.Linq;
    using System.Xml;
    using System.Xml.Linq;
    using System.Xml.XPath;
    using ICSharpCode.SharpZipLib.Core;
    using ICSharpCode.SharpZipLib.Zip;
    using NLog;
    using Org.BouncyCastle.Crypto;
    using Org.BouncyCastle.Crypto.Engines;
    using Org.BouncyCastle.Crypto.Modes;
    using Org.BouncyCastle.Crypto.Parameters;


    /// <summary>
    /// Holds the state of the one currently open package. Most package facts live in the
    /// DataSetManager and DatabaseManager instances and are only forwarded here, so a new
    /// PdxPackageToDataset call replaces what every forwarding property returns.
    /// </summary>
    internal class PackageManager : System.ComponentModel.INotifyPropertyChanged
    {
        private static readonly NLog.Logger Log = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Thrown only by the AES-GCM decryption when the tag check fails. PdxPackageToDataset can
        /// then treat a wrong password as retryable while other errors stay fatal.
        /// </summary>
        private sealed class PdxAuthenticationFailedException : System.Exception
        {
            public PdxAuthenticationFailedException(string message, System.Exception inner = null)
            : base(message, inner)
            {
            }
        }

        /// <summary>
        /// Values read from the Encryption group of pdx.xml. KdfSaltB64 and NonceB64 are filled
        /// only when Cipher is exactly "AES-GCM" and stay null for any other cipher.
        /// </summary>
        private sealed class EncryptionInfo
        {
            public string Cipher;
            public string KdfSaltB64; // base64
            public string NonceB64;   // base64
        }

        private readonly MainWindow AppWindow;
        private readonly DataSetManager datasetMgr;
        private readonly DatabaseManager dbaseMgr;
        private readonly PromotionMessage promoText;
        private readonly LicenseInformation licenseInfo;
        /// <summary>
        /// True only while the package shown comes from the decrypted inner file rather than the
        /// outer zip; GetZipFilePackage picks its path from this flag.
        /// </summary>
        private bool hasEncryptedPdx;
        private bool isDecryptedPdx;
        private bool isSigned;
        private GeneratorClass pdxPackageGenerator;
        private string signatureStatus = string.Empty;

        /// <summary>
        /// The trimmed thisDocumentIdentifier attribute of the outer pdx.xml. It is appended to the
        /// user's password to form the decryption password, and an empty value hides the encrypt
        /// button.
        /// </summary>
        public string OuterDocumentIdentifier { get; set; } = string.Empty;

        /// <summary>
        /// Any exception in construction is logged and swallowed, so fields assigned after the
        /// failing step keep their default null values.
        /// </summary>
        public PackageManager(MainWindow mainWindow, string userAppDataPath, LicenseInformation licInfo)
        {
            try
            {
                AppWindow = mainWindow;
                datasetMgr = new DataSetManager();
                dbaseMgr = new DatabaseManager(userAppDataPath);
                promoText = new PromotionMessage();
                licenseInfo = licInfo;
                // Loads the first promotion message so the status bar has text as soon as the
                // window binds to it.
                GetStatusbarText();
            }
            catch (System.Exception ex)
            {
                Log.Error(ex);
            }
        }

        public string AppReleaseText
        {
            // The resource is cast with a null-forgiving operator, so the "AppReleaseText"
            // resource has to exist and be a format string with one placeholder.
            get { return string.Format((string)Application.Current.FindResource("AppReleaseText")!, GlobalVar.ApplicationRelease); }
        }

        public bool HasEncryptedPdx
        {
            get { return hasEncryptedPdx; }
            // Like the other state setters below, this only logs the change and raises no
            // PropertyChanged; bound views update when PdxPackageGenerator is set and notifies.
            private set
            {
                hasEncryptedPdx = value;
                Log.Debug("{0}: {1}", "HasEncryptedPdx.Set", hasEncryptedPdx);
            }
        }

        public bool IsDecrypted
        {
            get { return isDecryptedPdx; }
            private set
            {
                isDecryptedPdx = value;
                Log.Debug("{0}: {1}", "IsDecrypted.Set", isDecryptedPdx);
            }
        }

        public string SignatureStatus
        {
            get { return signatureStatus; }
            private set
            {
                signatureStatus = value;
                Log.Debug("{0}: {1}", "SignatureStatus.Set", signatureStatus);
            }
        }

        public bool IsSigned
        {
            get { return isSigned; }
            private set
            {
                isSigned = value;
                Log.Debug("{0}: {1}", "IsSigned.Set", isSigned);
            }
        }

        public Visibility PdxEncryptVisible
        {
            get
            {
                // Shown when (the main window flags the generator and its release is at least
                // 15.0, or the license allows encryption), the package is not already encrypted,
                // and an identifier exists. Example: generator "X/Y/15.2" parses to 15.2 and
                // passes, while "X/Y/14" fails unless the license flag is set.
                return (((AppWindow.IsGeneratedByPDXpert && ParseGeneratorRelease() >= 15.0) || licenseInfo.EncryptPackage)
                    && !HasEncryptedPdx && OuterDocumentIdentifier.Length > 0)
                    ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        private float ParseGeneratorRelease()
        {
            // Takes the third slash-separated field of the generator string as the release number.
            string[] partsGenerator = datasetMgr.PackageGeneratedBy.Split('/');
            // The parse result is ignored, so a non-numeric field gives 0, which fails the 15.0
            // test above.
            float.TryParse(partsGenerator[2], out float value);
            return value;
        }

        public string PdxEncryptTooltip
        {
            get
            {
                // The button does different things depending on what the next save action will be.
                return (!HasEncryptedPdx)
                    ? (string)Application.Current.FindResource("EncryptTooltipSave")!
                    : (string)Application.Current.FindResource("EncryptTooltipExport")!;
            }
        }

        /// <summary>
        /// Live dataset owned by the DataSetManager, reloaded on each package open.
        /// </summary>
        public System.Data.DataSet PdxPackageDataset { get => datasetMgr.PackageDataSet; }

        /// <summary>
        ///  The single SQLite Connection that all usages will share.
        /// </summary>
        public System.Data.SQLite.SQLiteConnection PackageDBConnection { get => dbaseMgr.DBConnection; }

        /// <summary>
        /// Setting this is the point where a load becomes visible. It also notifies the encrypt
        /// button's visibility and tooltip, because both depend on state that changes during a
        /// load.
        /// </summary>
        public GeneratorClass PdxPackageGenerator
        {
            get { return pdxPackageGenerator; }
            set
            {
                pdxPackageGenerator = value;
                NotifyPropertyChanged("PdxPackageGenerator");
                NotifyPropertyChanged("PdxEncryptVisible");
                NotifyPropertyChanged("PdxEncryptTooltip");
            }
        }

        public string PackageGeneratorName { get => datasetMgr.PackageGeneratedBy; }

        public int PackageSequenceId { get => datasetMgr.PackageSequenceId; }

        public string PkgContactName { get => datasetMgr.PackageContactName; }

        public string PkgContactId { get => datasetMgr.PackageContactId; }

        public string PkgPackageType { get => datasetMgr.PackageType; }

        public string PkgDataSource { get => datasetMgr.PackageDataSource; }

        public string PkgCopyright { get => datasetMgr.PackageCopyright; }
        
        /// <summary>
        /// Written first for the outer file and then overwritten with the decrypted inner file's
        /// values when decryption succeeds.
        /// </summary>
        public long PkgFileBytes { get => datasetMgr.PackageFileBytes; private set => datasetMgr.PackageFileBytes = value; }

        public string PkgFileMD5Digest { get => datasetMgr.PackageFileMD5Digest; private set => datasetMgr.PackageFileMD5Digest = value; }

        public string SQLiteServerVersion { get => dbaseMgr.SQLiteServerVersion; }

        /// <summary>
        /// Also notifies SourceFileName, because that property derives its value from this path.
        /// </summary>
        public string OuterFullPathFile 
        {
            get => datasetMgr.SourceDirectoryFile; 
            set
            {
                datasetMgr.SourceDirectoryFile = value;
                NotifyPropertyChanged("OuterFullPathFile");
                NotifyPropertyChanged("SourceFileName");
            }
        }

        /// <summary>
        /// Path of the temporary decrypted package, or empty when none. PdxPackageToDataset deletes
        /// the previous file before each new open.
        /// </summary>
        public string InnerFullPathFile { get => datasetMgr.InnerDirectoryFile; set => datasetMgr.InnerDirectoryFile = value; }

        public string SourceFileName { get => Path.GetFileNameWithoutExtension(datasetMgr.SourceDirectoryFile); }

        /// <summary>
        ///  Full path and file name of the SQLite database file.
        /// </summary>
        public string SQLiteDirectoryFile { get => Path.Combine(dbaseMgr.WorkingDirectory, dbaseMgr.SQLiteFilename); }

        public string WorkingDirectory { get => dbaseMgr.WorkingDirectory; }

        /// <summary>
        ///  Full path and file name of extracted XML file.
        /// </summary>
        public string XMLDirectoryFile { get; private set; }

        /// <summary>
        /// Forwards to the dataset manager, which owns the row lookup.
        /// </summary>
        public int GetElementRowId(string tableName, int offset = 0) => datasetMgr.GetElementRowId(tableName, offset);

        /// <summary>
        /// Returns true only when the dataset and database were loaded from either the decrypted
        /// inner package or the outer package. Most exceptions, including the wrapped fatal
        /// decryption error, reach the final catch, where they are logged and give false.
        /// </summary>
        public bool PdxPackageToDataset(string pdxFullPathFile)
        {
            DateTime pkgBeginTime = DateTime.Now;

            bool returnValue = false;
            // Reset the decryption state and remove the previous temporary inner file so nothing
            // from the last package survives into this one.
            HasEncryptedPdx = false;
            IsDecrypted = false;
            PackageUtilities.DeleteFullPathFile(InnerFullPathFile);
            InnerFullPathFile = string.Empty;
            try
            {
                // Set source values.
                OuterFullPathFile = pdxFullPathFile;
                // Size and MD5 of the outer file, replaced later if an inner package is decrypted.
                PkgFileBytes = GetFileBytes(OuterFullPathFile);
                PkgFileMD5Digest = GetMD5Digest(OuterFullPathFile);

                using (FileStream fs = File.OpenRead(OuterFullPathFile))
                using (ZipFile pdxZip = new ZipFile(fs))
                {
                    // Command line may have set the password, but don't require it to be there.
                    bool commandLinePassword = (((GlobalVar.CommandLineOptions & CommandLineOption.SetPassword) == CommandLineOption.SetPassword) && GlobalVar.CommandLineFileCount > 0);
                    // Without a pdx.xml entry nothing is loaded and the method returns false.
                    ZipEntry? zeXml = pdxZip.GetEntry("pdx.xml");
                    if (zeXml is not null)
                    {
                        // The identifier must be non-empty before encrypted.pdx is considered,
                        // because it forms part of the decryption password.
                        bool hasDocumentIdentifier;
                        using (var xmlStream = pdxZip.GetInputStream(zeXml))
                        {
                            hasDocumentIdentifier = SetOuterDocumentIdentifier(xmlStream);
                        }

                        // The encrypted inner package is held as a separate zip entry in the outer
                        // archive.
                        ZipEntry? zeInner = pdxZip.GetEntry("encrypted.pdx");
                        if (hasDocumentIdentifier && (zeInner is not null))
                        {
                            HasEncryptedPdx = false;
                            // Opens a fresh pdx.xml stream, because the one read for the
                            // identifier was consumed and zip entry streams are read from the
                            // start each time.
                            using (var innerStream = pdxZip.GetInputStream(zeXml))
                            {
                                // Determine if inner (encrypted) package exists.
                                HasEncryptedPdx = ConfirmEncryptedAttributes(innerStream);
                            }

                            // If zip entry 'encrypted.pdx' exists with valid encryption attributes,
                            // then read the zip entry for the encrypted XML package and save the absolute path and file name.
                            if (HasEncryptedPdx)
                            {
                                // The temporary inner file goes to a PdxPkgTmp folder under the
                                // user's temp directory. Its name is the first 16 of the 32 hex
                                // digits of a new GUID in "N" format, plus ".pdx".
                                string workingDirectory = Path.GetTempPath();
                                string subfolder = "PdxPkgTmp";
                                Guid tempIdentifier = Guid.NewGuid();
                                string tempFullPathFile = Path.Combine(workingDirectory, subfolder,
                                    tempIdentifier.ToString("N").Substring(0, 16) + ".pdx");
                                PackageUtilities.CreateFullAccessDirectory(Path.GetDirectoryName(tempFullPathFile));

                                // Get user password.
                                string thisPassword = GlobalVar.Password;
                                // Kept so the global password can be restored if every attempt
                                // fails or is cancelled.
                                Log.Debug("{0}: thisDocumentIdentifier= {1}", "AttachmentSaveSelected-OldPwdSaved", OuterDocumentIdentifier);

                                // With a command-line password the first pass skips the dialog and
                                // uses GlobalVar.Password as already set. Because retrySetPwd
                                // starts false in that case, the loop ends after one try.
                                bool getNewPassword = commandLinePassword;
                                bool retrySetPwd = !getNewPassword;
                                string messageForRetry = string.Empty;
                                do
                                {
                                    // Prompt user to supply password or reject the dialog.
                                    // Allow user to retry with clear message about last attempt failing.
                                    if (retrySetPwd)
                                        getNewPassword = SetNewGlobalPassword(UsePassword.ToViewAsDecrypted, messageForRetry);
                                    // False here means the user cancelled the dialog, and the loop
                                    // condition then ends the loop.
                                    if (getNewPassword)
                                    {
                                        try
                                        {

                                            // Before decompressing the zip file, check disk space.
                                            if (!PackageUtilities.UserHasAvailableSpace(tempFullPathFile, zeInner.Size, 10))
                                            {
                                                // Returns false straight away when the space check
                                                // fails, without trying to show the outer package.
                                                MessageBox.Show(TextUtilities.GetStringResource("CommandlineErrorDiskSpace", CaseStyle.NoChange));
                                                return false;
                                            }
                                            // The cipher description is re-read from pdx.xml on
                                            // each attempt through a new entry stream.
                                            EncryptionInfo? info;
                                            using (Stream innerStream = pdxZip.GetInputStream(zeXml))
                                            {
                                                info = GetEncryptionInfo(innerStream);
                                            }

                                            // Only the exact text "AES-GCM" uses the application's
                                            // own decryption; any other valid cipher is left to
                                            // the zip library's entry password.
                                            if (string.Equals(info?.Cipher, "AES-GCM", StringComparison.Ordinal))
                                            {
                                                // The key material is the password followed by the
                                                // identifier. For example, password "abc" and
                                                // identifier "D1" give "abcD1".
                                                DecryptAesGcmEntryToFile(pdxZip, zeInner, tempFullPathFile, GlobalVar.Password + OuterDocumentIdentifier, info.KdfSaltB64!, info.NonceB64!);
                                            }
                                            else
                                            {
                                                // The same combined password is used for zip-level
                                                // entry encryption. A wrong password makes the read
                                                // fail with a ZipException whose message mentions
                                                // the password, which the filtered catch below
                                                // handles.
                                                pdxZip.Password = GlobalVar.Password + OuterDocumentIdentifier;
                                                Log.Debug("{0}: thisDocumentIdentifier= {1}", "DecryptInnerPackage-NewPwdUsed", OuterDocumentIdentifier);
                                                // This will throw the error if Password is wrong.
                                                using (Stream input = pdxZip.GetInputStream(zeInner))
                                                using (FileStream output = new FileStream(tempFullPathFile, System.IO.FileMode.Create, FileAccess.Write, FileShare.None))
                                                {
                                                    input.CopyTo(output);
                                                }
                                            }

                                            // Set source values using temporary file name.
                                            InnerFullPathFile = tempFullPathFile;
                                            // From here on, size and digest describe the decrypted
                                            // inner file.
                                            PkgFileBytes = GetFileBytes(tempFullPathFile);
                                            PkgFileMD5Digest = GetMD5Digest(tempFullPathFile);

                                            using (FileStream fsInner = File.OpenRead(InnerFullPathFile))
                                            using (ZipFile pdxInner = new ZipFile(fsInner))
                                            {
                                                // The inner package must contain its own pdx.xml. If
                                                // conversion returns false without throwing, an
                                                // interactive session loops and prompts again, while
                                                // a command-line session stops.
                                                ZipEntry? zeInnerXml = pdxInner.GetEntry("pdx.xml");
                                                IsDecrypted = returnValue = ConvertPackageData(pkgBeginTime, zeInnerXml!, pdxInner);
                                                Log.Debug("PdxPackageToDataset() ConvertPackageData({0}): {1}", InnerFullPathFile, (returnValue) ? "Success" : "Fail");
                                            }
                                        }
                                        catch (PdxAuthenticationFailedException authEx)
                                        {
                                            // Deterministic result from our code (AES‑GCM): user error or tampering.
                                            if (commandLinePassword)
                                            {
                                                // A command-line password gets exactly one attempt
                                                // and is never re-prompted.
                                                retrySetPwd = false;
                                                Log.Debug("{0}: thisDocumentIdentifier= {1}", "DecryptInnerPackage-CmdLinePwdFail", OuterDocumentIdentifier);
                                            }
                                            else
                                            {
                                                retrySetPwd = true;
                                                Log.Debug("{0}: thisDocumentIdentifier= {1}", "DecryptInnerPackage-PwdRetry", OuterDocumentIdentifier);
                                                // The exception text is shown in the next password
                                                // dialog.
                                                messageForRetry = authEx.Message;
                                            }
                                        }
                                        catch (ICSharpCode.SharpZipLib.Zip.ZipException zex) when (zex.Message?.IndexOf("password", StringComparison.OrdinalIgnoreCase) >= 0)
                                        {
                                            // Legacy ZipCrypto package: wrong password.
                                            if (commandLinePassword)
                                            {
                                                retrySetPwd = false;
                                                Log.Debug("{0}: thisDocumentIdentifier= {1}", "DecryptInnerPackage-CmdLinePwdFail", OuterDocumentIdentifier);
                                            }
                                            else
                                            {
                                                retrySetPwd = true;
                                                Log.Debug("{0}: thisDocumentIdentifier= {1}", "DecryptInnerPackage-PwdRetry", OuterDocumentIdentifier);
                                                messageForRetry = TextUtilities.GetStringResource("PasswordRetry", CaseStyle.SentenceCase);
                                            }
                                        }
                                        catch (System.Exception ex)
                                        {
                                            // Everything else is fatal: missing entries, bad base64, stream errors, etc.
                                            retrySetPwd = false;
                                            // The rethrown exception is caught by the method's
                                            // outer catch, so the caller still receives false.
                                            Log.Error(ex);
                                            Log.Debug("{0}: thisDocumentIdentifier= {1}", "DecryptInnerPackage-ReadException", OuterDocumentIdentifier);
                                            throw new System.Exception(TextUtilities.GetStringResource("EncryptInnerPackageReadFail", CaseStyle.SentenceCase), ex);
                                        }
                                    }
                                } while (retrySetPwd && getNewPassword && !IsDecrypted); // If we don't have something, reject the save and go back without opening any file; a command-line password is tried once.
                                // After a cancel or failure, restores the password that was in
                                // effect before the prompt, so rejected entries do not replace it.
                                if (!IsDecrypted) // If we reject, there is nothing to extract.
                                {
                                    IsDecrypted = returnValue = false;
                                    GlobalVar.Password = thisPassword;
                                    Log.Debug("{0}: thisDocumentIdentifier= {1}", "DecryptInnerPackage-NoDecryptOldPwdRestored", OuterDocumentIdentifier);
                                }
                            }
                        }

                        // Falls back to the outer package whenever nothing was decrypted,
                        // including plain packages and a cancelled dialog. The one exception is a
                        // command-line run on an encrypted package, which returns false instead.
                        if (!IsDecrypted && !(commandLinePassword && HasEncryptedPdx))
                        {
                            // Set source values.
                            returnValue = ConvertPackageData(pkgBeginTime, zeXml, pdxZip);
                            // Logs which branch loaded the package and whether it succeeded.
                            Log.Debug("{0}: {1}", "PdxPackageToDataset() ConvertPackageData(outerPDX)", (returnValue) ? "Success" : "Fail");
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                Log.Error(ex);
            }

            return returnValue;
        }

        /// <summary>
        /// Any failure, such as a missing file, gives a size of 0.
        /// </summary>
        private long GetFileBytes(string fileName)
        {
            try
            {
                System.IO.FileInfo info = new FileInfo(fileName);
                return info.Length;
            }
            catch { return 0; }
        }

        private string GetMD5Digest(string filePath)
        {
            try
            {
                // Opening with FileShare.ReadWrite lets the digest be taken while another handle
                // has the file open; any failure gives an empty string.
                using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    return GetMD5Digest(fs);
            }
            catch { return string.Empty; }
        }

        private string GetMD5Digest(Stream stream)
        {
            try
            {
                // Any failure while hashing, including a non-seekable stream, gives an empty
                // string.
                return GetStreamHash(stream);
            }
            catch { return string.Empty; }
        }

        /// <summary>
        /// Seeks to the start first, so the stream must be seekable. The 16-byte MD5 hash becomes
        /// 32 lower-case hex characters, two per byte from the "x2" format.
        /// </summary>
        private string GetStreamHash(Stream s)
        {
            using (System.Security.Cryptography.MD5CryptoServiceProvider markPt = new System.Security.Cryptography.MD5CryptoServiceProvider())
            {
                s.Seek(0, System.IO.SeekOrigin.Begin);
                byte[] hash = markPt.ComputeHash(s);

                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < hash.Length; i++)
                {
                    sb.Append(hash[i].ToString("x2"));
                }

                return sb.ToString();
            }
        }

        /// <summary>
        /// Reads the root element's thisDocumentIdentifier attribute and returns whether it is
        /// non-empty. A parse error returns false and leaves the identifier empty.
        /// </summary>
        private bool SetOuterDocumentIdentifier(Stream pdxXmlStream)
        {
            try
            {
                OuterDocumentIdentifier = string.Empty;

                // The final true argument leaves the zip entry stream open for the caller's using
                // block to dispose.
                using (var sr = new StreamReader(pdxXmlStream, Encoding.UTF8, true, 4096, true))
                {
                    var doc = XDocument.Load(sr);
                    OuterDocumentIdentifier = doc.Element("ProductDataeXchangePackage")?
                                                 .Attribute("thisDocumentIdentifier")?.Value?.Trim() ?? string.Empty;

                }
                return !string.IsNullOrEmpty(OuterDocumentIdentifier);
            }
            catch { return false; }
        }

        /// <summary>
        /// Returns true only when pdx.xml has an Encryption attribute group whose first Cipher
        /// value is either "AES" with a valid key description or "AES-GCM" with both salt and nonce
        /// present. Any other cipher value, missing group or parse error gives false.
        /// </summary>
        private bool ConfirmEncryptedAttributes(Stream pdxXmlStream)
        {
            try
            {
                using (var sr = new StreamReader(pdxXmlStream, Encoding.UTF8, true, 4096, true))
                {
                    var doc = XDocument.Load(sr);

                    // Only the first AdditionalAttributes element labelled Encryption is examined;
                    // later ones are ignored.
                    var aa = doc.XPathSelectElements("/ProductDataeXchangePackage/AdditionalAttributes")
                                .FirstOrDefault(e => string.Equals((string)e.Attribute("groupLabel")!,
                                                                   "Encryption", StringComparison.Ordinal));
                    if (aa is null) return false;

                    // Takes the value of the first AdditionalAttribute named Cipher; missing
                    // attributes cast to null.
                    var cipher = aa.Elements("AdditionalAttribute")
                                   .Where(e => string.Equals((string)e.Attribute("name")!,
                                                             "Cipher", StringComparison.Ordinal))
                                   .Select(e => (string)e.Attribute("value")!)!
                                   .FirstOrDefault();
                    // Must have a Cipher

                    if (string.IsNullOrWhiteSpace(cipher)) return false;

                    // Legacy scheme (ZipCrypto).
                    if (string.Equals(cipher, "AES", StringComparison.Ordinal))
                    {
                        // Verify the AES key size.
                        var aes256 = aa.Elements("AdditionalAttribute")
                                       .Where(e => string.Equals((string)e.Attribute("name")!, "Cipher", StringComparison.Ordinal))
                                       .FirstOrDefault();
                        // Looks at the same Cipher element again and reads its dataType and
                        // dimension attributes.
                        if (aes256 is null) return false;

                        // Only accept AES if the dimension is 128, 192 or 256.
                        if (!string.Equals((string)aes256.Attribute("dataType")!, "Binary", StringComparison.Ordinal))
                            return false;
                        // A missing dimension is null and fails the comparison, so only the three
                        // listed sizes pass.
                        string? dim = (string)aes256.Attribute("dimension");
                        return dim == "128" || dim == "192" || dim == "256";
                    }

                    // Current scheme (AES-GCM). Be sure salt and nonce exist.
                    if (string.Equals(cipher, "AES-GCM", StringComparison.Ordinal))
                    {
                        // For AES-GCM, salt and nonce are read the same way as the cipher: the
                        // value of the first attribute with that name.
                        var salt = aa.Elements("AdditionalAttribute")
                                     .Where(e => string.Equals((string)e.Attribute("name")!, "KdfSalt", StringComparison.Ordinal))
                                     .Select(e => (string)e.Attribute("value")!)
                                     .FirstOrDefault();

                        var nonce = aa.Elements("AdditionalAttribute")
                                      .Where(e => string.Equals((string)e.Attribute("name")!, "Nonce", StringComparison.Ordinal))
                                      .Select(e => (string)e.Attribute("value")!)
                                      .FirstOrDefault();

                        // Must have both salt and nonce for GCM
                        return !string.IsNullOrWhiteSpace(salt) && !string.IsNullOrWhiteSpace(nonce);
                    }
                }
            }
            catch { /* swallow */ }
            return false;
        }

        /// <summary>
        /// Loads the dataset from the given zip, grades any signature, writes the SQLite database,
        /// then copies pdx.xml next to it. Returns true only when both the dataset load and the
        /// database write succeed.
        /// </summary>
        private bool ConvertPackageData(DateTime dtBegin, ZipEntry pdxXmlEntry, ZipFile pdxFile)
        {
            try
            {
                // The attachment count subtracts pdx.xml and, below, the signature entry. For
                // example, 5 entries including a signature give "PAt3/PFi5".
                int numberOfAttachments = (int)pdxFile.Count;
                int outerAttachments = numberOfAttachments - 1;
                if (datasetMgr.LoadDataset(dtBegin, pdxFile, pdxXmlEntry))
                {
                    // The signature entry name is built from the dataset's document identifier,
                    // for example "PDXXML-" + "D1" + ".sig".
                    string entryName = "PDXXML-" + datasetMgr.PackageDocumentIdentifier + ".sig";
                    ZipEntry? pdxSigEntry = pdxFile.GetEntry(entryName);
                    if (pdxSigEntry is null)
                    {
                        IsSigned = false;
                        SignatureStatus = TextUtilities.GetStringResource("SigningNotSigned", CaseStyle.SentenceCase);
                    }
                    else
                    {
                        IsSigned = GetSignatureStatus(pdxFile, pdxXmlEntry, pdxSigEntry);
                        outerAttachments--;
                    }

                    // Setting the generator raises the change notifications that refresh the
                    // encrypt button.
                    PdxPackageGenerator = datasetMgr.PDXGeneratorClass;
                    string statusbarFileAttach = $"PAt{outerAttachments}/PFi{numberOfAttachments}";

                    // Whether another instance of the application is running is checked here and
                    // passed into the database step.
                    if (dbaseMgr.DatasetToDatabase(datasetMgr.PackageDataSet, OuterFullPathFile, dtBegin,
                        IsAnotherInstanceOpen(), SignatureStatus!, statusbarFileAttach))
                    {
                        // Create a copy of the package XML content.
                        XMLDirectoryFile = Path.Combine(dbaseMgr.WorkingDirectory, Path.GetFileNameWithoutExtension(dbaseMgr.SQLiteFilename) + ".xml");
                        using (FileStream fs = new FileStream(XMLDirectoryFile, FileMode.Create, FileAccess.Write, FileShare.None))
                        {
                            using (Stream input = pdxFile.GetInputStream(pdxXmlEntry))
                            {
                                input.CopyTo(fs);
                            }
                        }

                        return true;
                    }
                }
            }
            catch (System.Exception ex)
            {
                Log.Error(ex);
            }
            return false;
        }

        /// <summary>
        /// Returns true once the package XML verifies against the per-package certificate's key,
        /// even if later chain checks fail. SignatureStatus shows how far the checks got, because
        /// each stage first sets the failure text for that stage and the next passed stage
        /// overwrites it.
        /// </summary>
        private bool GetSignatureStatus(ZipFile pdxZip, ZipEntry pdxXmlEntry, ZipEntry pdxSigEntry)
        {
            // Starting value, which stays in place if reading or parsing throws.
            SignatureStatus = TextUtilities.GetStringResource("SigningFileException", CaseStyle.SentenceCase);
            try
            {
                // Read the pdx-xml.sig file contents, which include the xml file signature and metadata.
                byte[]? fileContents;
                XmlNode settingsNode;
                using (var msXml = new System.IO.MemoryStream())
                using (var msSig = new System.IO.MemoryStream())
                {
                    using (Stream input = pdxZip.GetInputStream(pdxXmlEntry))
                    {
                        input.CopyTo(msXml);
                    }

                    // The signature covers the exact bytes of the pdx.xml entry, so they are kept
                    // unparsed.
                    fileContents = msXml.ToArray();

                    using (Stream input = pdxZip.GetInputStream(pdxSigEntry))
                    {
                        input.CopyTo(msSig);
                    }

                    msSig.Position = 0;
                    System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                    doc.Load(msSig);
                    // The signature file's root element must be named settings.
                    settingsNode = doc.SelectSingleNode("settings")!;
                }

                // Sample: <setting name="PDXXMLSignature" dataType="base64Binary"><value>[64+ bytes are here]</value></setting>
                byte[] sigContents = System.Convert.FromBase64String(GetValue(settingsNode, "PDXXMLSignature"));
                // The per-package certificate comes from the signature file itself, so only the
                // root check below ties it to a known signer.
                System.Security.Cryptography.X509Certificates.X509Certificate2 perPackageCertificate = X509FromPEMData(GetValue(settingsNode, "AppPublicKey"));

                // Validate the PDX XML file contents against the PDX XML signature.
                System.Security.Cryptography.RSA? perPackagePublicKey = perPackageCertificate.GetRSAPublicKey();
                SignatureStatus = TextUtilities.GetStringResource("SigningNotValid", CaseStyle.SentenceCase);
                // The XML bytes are verified with RSA, SHA-256 and PKCS#1 v1.5 padding.
                if (perPackagePublicKey.VerifyData(fileContents!, sigContents!, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1))
                {
                    // Validate that the PDXplorer application signed the PDX XML signature package.
                    SignatureStatus = TextUtilities.GetStringResource("SigningNotAuthenticated", CaseStyle.SentenceCase);
                    // The root key must have signed the DER encoding of the per-package
                    // certificate.
                    byte[] perPackageCertificateData = perPackageCertificate.Export(System.Security.Cryptography.X509Certificates.X509ContentType.Cert);
                    byte[] applicationCertSignature = System.Convert.FromBase64String(GetValue(settingsNode, "AppKeySignature"));
                    System.Security.Cryptography.X509Certificates.X509Certificate2 rootCertificate = X509FromPEMData(GetValue(settingsNode, "RootPublicKey"));
                    System.Security.Cryptography.RSA? rootPublicKey = rootCertificate.GetRSAPublicKey();
                    if (rootPublicKey.VerifyData(perPackageCertificateData, applicationCertSignature, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1))
                    {
                        // Validate that the manufacturer signed the PDX XML signature package.
                        if (perPackageCertificate.Subject.Contains($"O=\"{datasetMgr.PDXpertPackageOwner}\"")
                            || perPackageCertificate.Subject.Contains($"O={datasetMgr.PDXpertPackageOwner}"))
                        {
                            SignatureStatus = TextUtilities.GetStringResource("SigningAppNotAuthenticated", CaseStyle.SentenceCase);
                            // Subjects and generator fields are reduced to upper-case letters,
                            // digits and spaces before comparing. For example, "CN=Ab Cd" becomes
                            // "CNAB CD".
                            string t1 = ConvertToLetterOrDigit(rootCertificate.Subject.ToUpperInvariant(), keepSpace: true);
                            // Both the first and second slash-separated fields of the generator
                            // name are accepted as a match.
                            string t2 = ConvertToLetterOrDigit(PackageGeneratorName.Split('/')[0].ToUpperInvariant(), keepSpace: true);
                            string t3 = ConvertToLetterOrDigit(PackageGeneratorName.Split('/')[1].ToUpperInvariant(), keepSpace: true);
                            // A fixed literal that is also accepted inside the root subject.
                            string t4 = "DALLARIA";
                            if (t1.Contains(t2) || t1.Contains(t3) || t1.Contains(t4))
                            {
                                // Also validate the root certificate.
                                if (rootCertificate.Verify())
                                {
                                    SignatureStatus = TextUtilities.GetStringResource("SigningChainAuthenticated", CaseStyle.SentenceCase);
                                }
                                else
                                {
                                    SignatureStatus = TextUtilities.GetStringResource("SigningChainNotAuthenticated", CaseStyle.SentenceCase);
                                }
                            }
                        }
                    }
                    return true;
                }
            }
            catch (System.Exception ex)
            {
                // Exceptions go only to the console, not the NLog logger; the method returns false
                // with the last stage's status.
                Console.WriteLine(ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Scans only direct children for the first one whose name attribute equals propertyName
        /// and returns the inner text of its value child. Returns empty when no child matches.
        /// </summary>
        private string GetValue(XmlNode root, string propertyName)
        {
            for (int i = 0; i < root.ChildNodes.Count; i++)
            {
                XmlNode node = root.ChildNodes[i]!;
                if (node.Attributes?.GetNamedItem("name") != null
                    && node.Attributes.GetNamedItem("name")!.Value == propertyName)
                {
                    return node.SelectSingleNode("value")!.InnerText;
                }
            }

            return string.Empty;
        }

        private static System.Security.Cryptography.X509Certificates.X509Certificate2 X509FromPEMData(string certString)
        {
            // Decodes the string as plain base64 DER bytes, so the value must not carry PEM header
            // or footer lines.
            return new System.Security.Cryptography.X509Certificates.X509Certificate2(System.Convert.FromBase64String(certString));
        }

        /// <summary>
        /// Example: "O=Ab, Inc." with keepSpace true becomes "OAB INC".
        /// </summary>
        private static string ConvertToLetterOrDigit(string value, bool keepSpace = false)
        {
            var sb = new System.Text.StringBuilder();
            foreach (char ch in value)
            {
                if (char.IsLetterOrDigit(ch) || (keepSpace && ch.Equals(' ')))
                    sb.Append(char.ToUpperInvariant(ch));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Reads the same attributes as ConfirmEncryptedAttributes but returns them, giving null
        /// when the group or cipher is missing. It has no catch, so XML errors reach the caller.
        /// </summary>
        private EncryptionInfo? GetEncryptionInfo(Stream pdxXmlStream)
        {
            using (var sr = new StreamReader(pdxXmlStream, Encoding.UTF8, true, 4096, true))
            {
                var doc = XDocument.Load(sr);
                var aa = doc.XPathSelectElements("/ProductDataeXchangePackage/AdditionalAttributes")
                            .FirstOrDefault(e => string.Equals((string)e.Attribute("groupLabel")!,
                                                               "Encryption", StringComparison.Ordinal));
                if (aa is null)
                {
                    return null;
                }

                var cipher = aa.Elements("AdditionalAttribute")
                               .Where(e => string.Equals((string)e.Attribute("name")!, "Cipher", StringComparison.Ordinal))
                               .Select(e => (string)e.Attribute("value")!)!
                               .FirstOrDefault();
                if (string.IsNullOrWhiteSpace(cipher))
                    return null;

                var info = new EncryptionInfo { Cipher = cipher! };

                if (string.Equals(cipher, "AES-GCM", StringComparison.Ordinal))
                {
                    // Salt and nonce are read only for AES-GCM and are null when absent.
                    info.KdfSaltB64 = aa.Elements("AdditionalAttribute")
                                        .Where(e => string.Equals((string)e.Attribute("name")!, "KdfSalt", StringComparison.Ordinal))
                                        .Select(e => (string)e.Attribute("value")!)!
                                        .FirstOrDefault();
                    info.NonceB64 = aa.Elements("AdditionalAttribute")
                                       .Where(e => string.Equals((string)e.Attribute("name")!, "Nonce", StringComparison.Ordinal))
                                       .Select(e => (string)e.Attribute("value")!)!
                                       .FirstOrDefault();
                }

                return info;
            }
        }
        
        /// <summary>
        /// Decrypts an AES-GCM entry with a PBKDF2-derived 32-byte (AES-256) key. Decrypted bytes
        /// are written as they stream, and the tag is only checked at DoFinal. Base64 or stream
        /// errors propagate unchanged; only a tag failure becomes PdxAuthenticationFailedException.
        /// </summary>
        private static void DecryptAesGcmEntryToFile(
            ZipFile outerZip, ZipEntry encryptedEntry,
            string outputFile, string passwordPlusId,
            string kdfSaltB64, string nonceB64)
        {
            // XML values are base64, so decode to raw bytes.
            // The password plus identifier is UTF-8 encoded; PBKDF2 with SHA-256 and 300000 iterations derives a 32 byte key.
            byte[] kdfSalt = Convert.FromBase64String(kdfSaltB64);
            // The nonce is used as decoded; its length is not checked here.
            byte[] nonce = Convert.FromBase64String(nonceB64);
            byte[] key;

            using (var pbkdf2 = new Rfc2898DeriveBytes(Encoding.UTF8.GetBytes(passwordPlusId), kdfSalt, 300000, HashAlgorithmName.SHA256))
            {
                key = pbkdf2.GetBytes(32);
            }

            var cipher = new GcmBlockCipher(new AesEngine());

            // 128-bit authentication tag, no associated data.
            var iva = new AeadParameters(new KeyParameter(key), 128, nonce, null);

            // Initialize the GCM block cipher for decryption.
            cipher.Init(false, iva); // false = decrypt

            // Streaming GCM decryption: the ciphertext is read block by block (outBuf pattern),
            // then DoFinal(...) verifies the auth tag. This avoids loading large packages into memory.
            using (Stream input = outerZip.GetInputStream(encryptedEntry))
            using (FileStream output = new FileStream(outputFile, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                // 1 MiB is read per pass, so memory use stays flat regardless of the package's
                // size.
                byte[] inBuf = new byte[1024 * 1024];
                // Decryption holds back the last 16 bytes read as a possible tag, so a later read can
                // give out up to a block more than it took in.
                byte[] outBuf = new byte[inBuf.Length + 16];

                int n;
                while ((n = input.Read(inBuf, 0, inBuf.Length)) > 0)
                {
                    // ProcessBytes returns how many plaintext bytes it released, which can be
                    // fewer than were read because of the held-back tag bytes.
                    int p = cipher.ProcessBytes(inBuf, 0, n, outBuf, 0);
                    if (p > 0) output.Write(outBuf, 0, p);
                }


                try
                {
                    // DoFinal finalizes decryption and verifies the GCM tag; throws on wrong key/tamper.
                    int f = cipher.DoFinal(outBuf, 0);
                    if (f > 0) output.Write(outBuf, 0, f);
                }
                catch (InvalidCipherTextException icte)
                {
                    // The message of this exception becomes the retry text shown in the next
                    // password dialog.
                    throw new PdxAuthenticationFailedException(
                        "Incorrect password, or the package is corrupted/tampered.", icte);
                }
            }
        }

        /// <summary>
        /// Writes the encrypted.pdx entry of an AES-GCM package decrypted with the global password.
        /// </summary>
        /// <returns>Null when the package's pdx.xml names another cipher, false for a wrong password.</returns>
        internal bool? DecryptAesGcmEntry(ZipFile pdxZip, ZipEntry encryptedEntry, string outputFile)
        {
            EncryptionInfo? info;
            // Needs a pdx.xml entry in the same zip and uses the current OuterDocumentIdentifier,
            // so the package identifier must already be set. Errors other than a tag failure
            // propagate to the caller.
            using (Stream xmlStream = pdxZip.GetInputStream(pdxZip.GetEntry("pdx.xml")))
            {
                info = GetEncryptionInfo(xmlStream);
            }
            if (!string.Equals(info?.Cipher, "AES-GCM", StringComparison.Ordinal))
            {
                return null;
            }
            try
            {
                DecryptAesGcmEntryToFile(pdxZip, encryptedEntry, outputFile, GlobalVar.Password + OuterDocumentIdentifier, info.KdfSaltB64!, info.NonceB64!);
                return true;
            }
            catch (PdxAuthenticationFailedException)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the decrypted inner file while the inner package is the one shown, otherwise the
        /// outer file.
        /// </summary>
        public string GetZipFilePackage()
        {
            // Get the active data directory file.
            if (!IsDecrypted)
                return OuterFullPathFile;
            return InnerFullPathFile;
        }

        /// <summary>
        /// Shows the password dialog prefilled with the current global password. Only OK stores the
        /// entered password globally and returns true; cancel returns false. ToSaveAsDecrypted
        /// returns true without showing any dialog.
        /// </summary>
        public bool SetNewGlobalPassword(UsePassword pwdType, string startMessage)
        {
            Log.Debug("{0}: thisDocumentIdentifier= {1}", "GetPackagePassword-PwdStart", OuterDocumentIdentifier);
            PasswordDialog passwordDialog = new PasswordDialog(startMessage, GlobalVar.Password);
            // The dialog is owned by and centred on the main window only once that window is
            // loaded, for example not during command-line processing at startup.
            if (AppWindow.IsLoaded)
            {
                passwordDialog.Owner = AppWindow;
                passwordDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            else
                passwordDialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;

            // Show the password generator and copy buttons only when saving as encrypted.
            if (pwdType == UsePassword.ToSaveAsEncrypted)
            {
                passwordDialog.MakePassword.Visibility = passwordDialog.Copy.Visibility = Visibility.Visible;
            }
            else if (pwdType == UsePassword.ToExtractDecryptedPDX || pwdType == UsePassword.ToViewAsDecrypted)
            {
                passwordDialog.MakePassword.Visibility = passwordDialog.Copy.Visibility = Visibility.Collapsed;
            }
            else if (pwdType == UsePassword.ToSaveAsDecrypted)
            {
                // Bypass opening the password dialog.
                return true;
            }

            // If the user provides the correct password and chooses OK, the dialog closes with result true.
            passwordDialog.ShowDialog();
            // DialogResult is nullable, and anything other than true counts as a cancel.
            if (passwordDialog.DialogResult == true)
            {
                GlobalVar.Password = passwordDialog.PasswordBox.Password;
                Log.Debug("{0}: thisDocumentIdentifier= {1}", "GetPackagePassword-PwdOK", OuterDocumentIdentifier);
                return true;
            }
            Log.Debug("{0}: thisDocumentIdentifier= {1}", "GetPackagePassword-PwdCancel", OuterDocumentIdentifier);
            return false;
        }

        // References:
        //  https://stackoverflow.com/questions/14552989
        //  https://stackoverflow.com/questions/39523546
        public bool IsAnotherInstanceOpen()
        {
            // Matches other processes by the exact name "PDXplorerDB" and skips this process's own
            // Id; the result is passed to the database step.
            foreach (Process process in Process.GetProcesses())
            {
                if (process.ProcessName.Equals("PDXplorerDB") && process.Id != Process.GetCurrentProcess().Id)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Forwards the identifier of the promotion message last returned.
        /// </summary>
        public int MessageID { get { return promoText.MessageID; } }

        public string StatusbarText
        {
            get
            {
                return statusbarText;
            }
            set
            {
                // Each change raises PropertyChanged so the bound status bar refreshes.
                statusbarText = value;
                NotifyPropertyChanged("StatusbarText");
            }
        }

        private string statusbarText = string.Empty;

        public void GetStatusbarText()
        {
            // Each call moves on to the next promotion message.
            StatusbarText = promoText.GetNextMessage();
        }

        public event PropertyChangedEventHandler? PropertyChanged;

        //https://stackoverflow.com/a/2817910/913298
        public void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // The property name is passed explicitly by the setters above; CallerMemberName fills
            // it only when the method is called with no argument.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
