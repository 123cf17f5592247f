using ICSharpCode.SharpZipLib.Zip;
using NLog;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SQLite;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using WF = System.Windows.Forms;

namespace PDXplorerDB
{
    /// <summary>
    /// PDXplorerDB.xaml shows the summary contents of a PDX change package and its linkages.
    /// 
    /// The window code-behind file has functions to support the main window and buttons to 
    /// clear the process log, store a process log file in CSV format, restore column widths
    /// of the DataGrids to their defaults ("Reset Columns"), open a new PDX package, search,
    /// export query to MS Excel, navigate within the record sets, save embedded attachments
    /// stored in the PDX package, encrypt and decrypt the PDX file (if the right digital 
    /// certificate is present), and access the license information and extended visualization
    /// if licensed based on the presence of a valid digital certificate.
    /// 
    /// The main window also hosts a dockable license window that contains information about
    /// capabilities enabled by the license (embedded in a digital certificate).
    /// 
    /// The window code-behind file also supports binding data to the WPF/XAML visual elements
    /// such as grid rows and columns, application text, etc.
    /// 
    /// The main window creates an in-memory database, be it Microsoft SQL Server or SQLite,
    /// and loads the database from files extracted from the package or directly from a PDX 
    /// XML file rendered as a StringReader.
    /// 
    /// Developed for PDXpert 6.0. Updated to include support for package decryption, restoring 
    /// data in encrypted comments, 10/2022 X6.0.0.6
    /// 
    /// Updated for PDXpert Client for PC 7.0, the in-memory database now supports a relational 
    /// model of data that uses foreign keys to joint the source information element table with 
    /// the table, which contains the node special. The xml parsing code has been rewritten to 
    /// reflect the new PDXpert Client for the PC processing model.
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Ponder MainWindow private methods and functions for Log analysis and file viewer buttons 

       /// <summary>
        /// 11/19/2020 Saves all embedded attachment files of the package to the folder selected using the FolderBrowserDialog
        /// </summary>
        /// <param name="physicalFiles">The attachment rows of the package</param>
        private void SaveAllAttachments(DataView physicalFiles)
        {
            try
            {
                string seekAttachment;

                WF.FolderBrowserDialog folderDialog = new WF.FolderBrowserDialog
                {
                    Description = TextUtilities.GetStringResource("FolderForSavedFiles", CaseStyle.SentenceCase),
                    SelectedPath = GetFolderMostRecentSave(this.FolderMostRecentSaveAttachment, this.FolderMostRecentSaveCSV),
                    ShowNewFolderButton = true,
                };
                using (folderDialog)
                {
                    if (folderDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK) return; // folder selection canceled

                    FolderMostRecentSaveAttachment = folderDialog.SelectedPath;   // new default save attachment location
                    int copyCount = 0;
                    int dupCount = 0;
                    string msg;

                    // --- Extract and save all attached file entries
                    var sourcePackagePath = pkgMgr.GetZipFilePackage();
                    using (var imageFile = File.OpenRead(sourcePackagePath))
                    using (var pdxFile = new ZipFile(imageFile))
                    {
                        foreach (DataRowView rowView in physicalFiles)
                        {
                            DataRow drowMasterRecord = rowView.Row;
                            // Only rows whose file is actually stored in the package ("Yes") are
                            // extracted. Markup rows, which carry a New or Old id, are skipped so
                            // that the same file is not saved twice.
                            if (!DataRowCellValue(drowMasterRecord, rowView.DataView.Table.Columns, "isFileIn").Equals("Yes")) continue;

                            // Only extract a file if it is NOT a markup row
                            if (!DataRowCellValue(drowMasterRecord, rowView.DataView.Table.Columns, "AttachmentMarkupRowNew_Id").Equals(string.Empty)) continue;
                            if (!DataRowCellValue(drowMasterRecord, rowView.DataView.Table.Columns, "AttachmentMarkupRowOld_Id").Equals(string.Empty)) continue;

                            // Retrieve the path to the Zip entry
                            string refName = DataRowCellValue(drowMasterRecord, rowView.DataView.Table.Columns, "referenceName");
                            string uri = DataRowCellValue(drowMasterRecord, rowView.DataView.Table.Columns, "universalResourceIdentifier");
                            string fileId = DataRowCellValue(drowMasterRecord, rowView.DataView.Table.Columns, "fileIdentifier");
                            seekAttachment = PackageUtilities.PDXEntryFilename(pdxFile, uri, fileId, refName);
                            // A missing entry stops the whole batch: the outer catch shows the
                            // error, and any files already copied stay on disk.
                            if (string.IsNullOrWhiteSpace(seekAttachment)) throw new Exception(string.Format(TextUtilities.GetStringResource("AttachmentNotFound", CaseStyle.SentenceCase), uri));

                            // Locate the entry in the ZipFile
                            var entry = pdxFile.GetEntry(seekAttachment);
                            if (entry == null) throw new Exception(string.Format(TextUtilities.GetStringResource("AttachmentNotFound", CaseStyle.SentenceCase), uri));

                            // Resolve the friendly filename
                            int aIdx = 0;
                            // Path.GetFileName removes any folder parts from the resolved name,
                            // and the check below rejects a result that still falls outside the
                            // chosen folder.
                            string candidateName = Path.GetFileName(PackageUtilities.ResolveFilename(this.IsGeneratedByPDXpert, uri, fileId, refName));  // Friendly base filename
                            string destPath = Path.Combine(FolderMostRecentSaveAttachment, candidateName);
                            if (!IsPathInsideFolder(destPath, FolderMostRecentSaveAttachment))
                                throw new Exception(string.Format(TextUtilities.GetStringResource("AttachmentNotFound", CaseStyle.SentenceCase), uri));
                            bool nameConflict = false;

                            // Existing files are never overwritten. For example, a second Spec.pdf
                            // becomes Spec-Conflict(1).pdf, then Spec-Conflict(2).pdf, and so on.
                            // dupCount counts each attachment that hit a conflict once, however
                            // many suffixes were tried.
                            while (File.Exists(destPath))
                            {
                                if (!nameConflict) { dupCount += 1; nameConflict = true; }
                                ++aIdx;
                                destPath = Path.Combine(FolderMostRecentSaveAttachment, string.Format("{0}-Conflict({1}){2}",
                                    Path.GetFileNameWithoutExtension(candidateName), aIdx, Path.GetExtension(candidateName)));
                            }

                            // FileMode.Create is used here because the loop above has already
                            // found a free name.
                            using (var output = new FileStream(destPath, FileMode.Create, FileAccess.Write, FileShare.None))
                            using (var instream = pdxFile.GetInputStream(entry))
                                instream.CopyTo(output);


                            Log.Info("Package entry '{0}' saved as '{1}'", entry.Name, destPath);
                            copyCount += 1;
                        }
                    }
                    // The summary names conflicts only when at least one occurred.
                    msg = (dupCount > 0)
                        ? string.Format(TextUtilities.GetStringResource("FilesSaved:{0}Conflicts:{1}", CaseStyle.NoChange), copyCount, dupCount)
                        : string.Format(TextUtilities.GetStringResource("FilesSaved:{0}", CaseStyle.NoChange), copyCount);
                    Log.Info(msg);
                    MessageBox.Show(msg, TextUtilities.GetStringResource("FilesSavedTC", CaseStyle.TitleCase));
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                MessageBox.Show(ex.Message, TextUtilities.GetStringResource("SaveAllFilesErrorTC", CaseStyle.TitleCase));
            }
        }

        private static bool IsPathInsideFolder(string path, string folder)
        {
            // A trailing separator is added so that a prefix such as C:\Out cannot match
            // C:\Output\x. The comparison ignores case, as Windows paths do.
            string root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        #region Ponder Buttons that view PDX Package Attachment XML and attachments...

        /// <summary>
        /// 7/4/2024 Saves a selected PDX Package Attachment file using the SaveFileDialog
        /// </summary>
        /// <param name="sender">Actually a Button type defined in XAML</param>
        /// <param name="e">Identifies the clicking device as Mouse or Keyboard</param>
        private void AttachmentSaveSelected_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Resolve DataRow safely: Button.DataContext may be DataRowView depending on XAML
                var drv = (sender as Button)?.DataContext as System.Data.DataRowView;
                if (drv == null) return;
                var drowMasterRecord = drv.Row;

                // No row is bound to the button
                if (drowMasterRecord == null) return;

                // --- Extract and save selected file entries -----------------------------
                var sourcePackagePath = pkgMgr.GetZipFilePackage();
                using (var packageStream = System.IO.File.OpenRead(sourcePackagePath))
                using (var pdxFile = new ICSharpCode.SharpZipLib.Zip.ZipFile(packageStream))
                {
                    // ---------- Resolve the entry path in the ZIP ----------
                    var refName = DataRowCellValue(drowMasterRecord, drv.DataView.Table.Columns, "referenceName");
                    var uri = DataRowCellValue(drowMasterRecord, drv.DataView.Table.Columns, "universalResourceIdentifier");
                    var fileId = DataRowCellValue(drowMasterRecord, drv.DataView.Table.Columns, "fileIdentifier");
                    var entryPath = PackageUtilities.PDXEntryFilename(pdxFile, uri, fileId, refName);
                    if (string.IsNullOrWhiteSpace(entryPath))
                        throw new Exception(string.Format(TextUtilities.GetStringResource("AttachmentNotFound", CaseStyle.SentenceCase), uri));

                    // The password prompt applies only to the encrypted.pdx entry of an encrypted
                    // package that has not yet been decrypted. Every other entry is copied as
                    // stored.
                    bool encryptedPackageNeedsDecryption = 
                        pkgMgr.HasEncryptedPdx && !pkgMgr.IsDecrypted && entryPath.Equals("encrypted.pdx", StringComparison.OrdinalIgnoreCase);

                    var entry = pdxFile.GetEntry(entryPath);
                    if (entry == null) return;

                    // ---------- Choose destination ----------
                    using (var dialog = new System.Windows.Forms.SaveFileDialog()
                    {
                        DefaultExt = System.IO.Path.GetExtension(entryPath),
                        FileName = encryptedPackageNeedsDecryption 
                            ? string.Format(TextUtilities.GetStringResource("DecryptedFilename", CaseStyle.SentenceCase),
                                RemoveEncryptDecryptPrefix(Path.GetFileName(pkgMgr.OuterFullPathFile)))
                            : PackageUtilities.ResolveFilename(this.IsGeneratedByPDXpert, uri, fileId, refName),
                        Filter = "All Files (*.*)|*.*",
                            InitialDirectory = GetFolderMostRecentSave(this.FolderMostRecentSaveAttachment, this.FolderMostRecentSaveCSV),
                        RestoreDirectory = false,
                        Title = TextUtilities.GetStringResource("SaveAttachmentDialogTC", CaseStyle.TitleCase)
                    })
                    {
                        if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK) return;

                        // The free-space check uses the uncompressed size of the entry, which is
                        // the number of bytes that will be written.
                        if (!PackageUtilities.UserHasAvailableSpace(dialog.FileName, entry.Size))// can we save it?
                        {
                            MessageBox.Show(TextUtilities.GetStringResource("CommandlineErrorDiskSpace", CaseStyle.NoChange),
                                TextUtilities.GetStringResource("FileSaveErrorTC", CaseStyle.NoChange));
                            return;
                        }
                        // The chosen folder becomes the default for the next save, but only after
                        // the space check passes.
                        FolderMostRecentSaveAttachment = System.IO.Path.GetDirectoryName(dialog.FileName);
                        if (encryptedPackageNeedsDecryption)
                        {
                            // The password prompt replaces GlobalVar.Password, so the previous
                            // value is kept here and put back after the decrypted save.
                            var originalGlobalPassword = GlobalVar.Password;
                            Log.Debug("{0}: thisDocumentIdentifier= {1}", "AttachmentSaveSelected-OldPwdCached",
                                pkgMgr.OuterDocumentIdentifier);
                            bool decryptedSave;
                            string encryptedPdxPassword = TextUtilities.GetStringResource("PasswordExtractPDX", CaseStyle.SentenceCase);
                            // The loop asks for a password again after each wrong one. It ends
                            // after a successful save, or when the prompt returns false.
                            do
                            {
                                decryptedSave = pkgMgr.SetNewGlobalPassword(UsePassword.ToExtractDecryptedPDX, encryptedPdxPassword);
                                if (decryptedSave)
                                {
                                    // Save decrypted encrypted.pdx entry as requested
                                    try
                                    {
                                        // An AES-GCM package, as EncryptFile_Click writes it, is
                                        // decrypted by the package manager; false is a wrong password.
                                        bool? aesGcmSaved = pkgMgr.DecryptAesGcmEntry(pdxFile, entry, dialog.FileName);
                                        if (aesGcmSaved == false)
                                        {
                                            encryptedPdxPassword = TextUtilities.GetStringResource("PasswordRetry", CaseStyle.NoChange);
                                            continue;
                                        }
                                        // The ZIP entry password is the entered password followed
                                        // by the package's outer document identifier. The same
                                        // combination must be used when the entry is created.
                                        if (aesGcmSaved == null)
                                        {
                                            pdxFile.Password = GlobalVar.Password + pkgMgr.OuterDocumentIdentifier;
                                            Log.Debug("{0}: thisDocumentIdentifier= {1}", "AttachmentSaveSelected-NewPwdUsed",
                                                pkgMgr.OuterDocumentIdentifier);
                                            using (FileStream output = new FileStream(dialog.FileName, FileMode.Create, FileAccess.Write, FileShare.None))
                                            using (System.IO.Stream instream = pdxFile.GetInputStream(entry))
                                                instream.CopyTo(output);
                                        }
                                        // Setting decryptedSave to false before continue ends the
                                        // loop. Because continue jumps to the while test, the
                                        // password is restored here as well as below.
                                        GlobalVar.Password = originalGlobalPassword;
                                        decryptedSave = false;  // Okay exit do..while
                                        continue;
                                    }
                                    catch (ZipException zex) when (zex.Message != null && zex.Message.IndexOf("password", StringComparison.OrdinalIgnoreCase) >= 0)
                                    {
                                        encryptedPdxPassword = TextUtilities.GetStringResource("PasswordRetry", CaseStyle.NoChange);
                                        Log.Debug("{0}: thisDocumentIdentifier= {1}", "AttachmentSaveSelected-PwdRetry",
                                            pkgMgr.OuterDocumentIdentifier);
                                        // decryptedSave is still true here, so the loop prompts
                                        // again with the retry text. The restore below is skipped
                                        // on this path too.
                                        continue;
                                    }
                                    catch (Exception ex)
                                    {
                                        throw ex;
                                    }
                                }
                                // Reached only when the prompt returns false, which is the cancel
                                // path.
                                GlobalVar.Password = originalGlobalPassword; // restore password
                                Log.Debug("{0}: thisDocumentIdentifier= {1}", "AttachmentSaveSelected-OldPwdRestored",
                                    pkgMgr.OuterDocumentIdentifier);
                            } while (decryptedSave);
                        }
                        else
                        {
                            // Save the attachment as stored in the package
                            using (var output = new FileStream(dialog.FileName, FileMode.Create, FileAccess.Write, FileShare.None))
                            using (System.IO.Stream instream = pdxFile.GetInputStream(entry))
                                instream.CopyTo(output);
                        }
                        Log.Info("Package entry '{0}' saved as '{1}'", entry.Name, dialog.FileName);
                    }
                }
                return;
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                MessageBox.Show(ex.Message, TextUtilities.GetStringResource("SaveAttachmentErrorTC", CaseStyle.TitleCase));
                return;
            }
            finally
            {
                // The event is marked handled on every path, including errors and early returns.
                e.Handled = true;
            }
        }

        #endregion

        #region Ponder Encrypt/Decrypt PDX

        /// <summary>
        /// 7/5/2024 Called by the EncryptFile button
        /// </summary>
        /// <param name="sender">Identify button type defined in XAML</param>
        /// <param name="e">Identifies the clicking device as Mouse or Keyboard</param>
        private void EncryptFile_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Encryption is refused only when the package is unsigned and the license lacks
                // EncryptPackage; either condition alone is enough to proceed.
                if (!pkgMgr.IsSigned && !LicenseInfo.EncryptPackage)
                {
                    MessageBox.Show(TextUtilities.GetStringResource("EncryptUnsignedPackageNotSupported", CaseStyle.NoChange),
                        TextUtilities.GetStringResource("EncryptPackageErrorTC", CaseStyle.NoChange));
                    return;
                }
                // A package that already holds an encrypted.pdx entry is never wrapped a second
                // time.
                if (pkgMgr.HasEncryptedPdx)
                {
                    MessageBox.Show(TextUtilities.GetStringResource("EncryptDecryptedPackageNotSupported", CaseStyle.NoChange),
                        TextUtilities.GetStringResource("EncryptPackageErrorTC", CaseStyle.NoChange));
                    return;
                }
                using (var dialog = new System.Windows.Forms.SaveFileDialog()
                {
                    DefaultExt = Path.GetExtension(".pdx"),
                    FileName = string.Format(TextUtilities.GetStringResource("EncryptedFilename", CaseStyle.NoChange),
                        RemoveEncryptDecryptPrefix(pkgMgr.SourceFileName)),
                    Filter = "All Files (*.*)|*.*",
                    InitialDirectory = GetFolderMostRecentSave(this.FolderMostRecentOpenPDX, this.FolderMostRecentSaveCSV),
                    OverwritePrompt = false,
                    RestoreDirectory = false,
                    Title = TextUtilities.GetStringResource("EncryptPackageDialogTC", CaseStyle.NoChange),
                })
                {
                    if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        // The dialog does not prompt about overwriting, so an existing target is
                        // rejected here, before a password is asked for.
                        if (File.Exists(dialog.FileName))
                        {
                            MessageBox.Show(TextUtilities.GetStringResource("EncryptPackageDuplicate", CaseStyle.NoChange),
                                TextUtilities.GetStringResource("EncryptPackageErrorTC", CaseStyle.NoChange));
                            return;
                        }
                        if (!PackageUtilities.UserHasAvailableSpace(dialog.FileName, pkgMgr.PkgFileBytes))// can we save it?
                        {
                            MessageBox.Show(TextUtilities.GetStringResource("CommandlineErrorDiskSpace", CaseStyle.NoChange),
                                TextUtilities.GetStringResource("FileSaveErrorTC", CaseStyle.NoChange));
                            return;
                        }
                        FolderMostRecentOpenPDX = System.IO.Path.GetDirectoryName(dialog.FileName);

                        // Returns false when no password is set, for example when the prompt is
                        // cancelled. In that case nothing is written.
                        if (pkgMgr.SetNewGlobalPassword(UsePassword.ToSaveAsEncrypted, TextUtilities.GetStringResource("PasswordToEncryptFile", CaseStyle.NoChange)))
                        {
                            // Sortable UTC timestamp with an explicit Z, for example
                            // 2024-07-05T12:00:00Z. The "s" format carries no offset of its own.
                            string encryptedDate = DateTime.UtcNow.ToString("s") + "Z";
                            // The "N" format gives 32 hex digits without dashes. This identifier
                            // is appended to the password before key derivation, so the same
                            // identifier must be written into pdx.xml for decryption to derive the
                            // same key.
                            string encryptedId = Guid.NewGuid().ToString("N");

                            // A 16-byte random salt feeds PBKDF2, and a 12-byte nonce is the
                            // standard GCM nonce size. Both come from the cryptographic RNG and
                            // are stored as Base64 in the outer XML.
                            byte[] salt = new byte[16];
                            byte[] nonce = new byte[12];

                            using (var rng = System.Security.Cryptography.RandomNumberGenerator.Create())
                            {
                                rng.GetBytes(salt);
                                rng.GetBytes(nonce);
                            }

                            string saltB64 = Convert.ToBase64String(salt);
                            string nonceB64 = Convert.ToBase64String(nonce);

                            // Build outer pdx.xml
                            string pdxXml = BuildOuterPdxXml(encryptedId, encryptedDate, saltB64, nonceB64);

                            // FileMode.CreateNew fails if the file appeared after the File.Exists
                            // check above. This backs up OverwritePrompt = false, so an existing
                            // package is never overwritten.
                            using (var output = new FileStream(dialog.FileName, FileMode.CreateNew, FileAccess.Write, FileShare.None))
                            using (var zipOutput = new ZipOutputStream(output))
                            {
                                // Level 0 stores entries without compressing them. The encrypted
                                // payload is effectively incompressible, so compression would only
                                // cost time.
                                zipOutput.SetLevel(0); // STORED (no compression)

                                // Entry 1: pdx.xml
                                var pdxEntry = new ZipEntry("pdx.xml") { DateTime = DateTime.Now, IsUnicodeText = true, };
                                zipOutput.PutNextEntry(pdxEntry);

                                byte[] pdxBytes = Encoding.UTF8.GetBytes(pdxXml);
                                zipOutput.Write(pdxBytes, 0, pdxBytes.Length);
                                zipOutput.CloseEntry();

                                // Entry 2: encrypted.pdx
                                var encEntry = new ZipEntry("encrypted.pdx") { DateTime = DateTime.Now, IsUnicodeText = true, };
                                // The ciphertext is written straight into this ZIP entry, so no
                                // temporary plaintext or ciphertext file is ever made.
                                zipOutput.PutNextEntry(encEntry);

                                // Stream-encrypt the opened .pdx into the ZIP entry (no temp file)
                                EncryptFileToStreamAesGcm(
                                    inputFile: pkgMgr.OuterFullPathFile,
                                    outStream: zipOutput,
                                    passwordPlusPackageId: GlobalVar.Password + encryptedId,
                                    salt: salt,
                                    nonce: nonce,
                                    pbkdf2Iterations: 300_000,
                                    tagLenBytes: 16,
                                    keyLenBytes: 32  // 16=AES128, 24=AES192, 32=AES256
                                );

                                zipOutput.CloseEntry();
                                // Finish writes the ZIP central directory. Without it the archive
                                // cannot be read, even though every entry was written.
                                zipOutput.Finish();
                                zipOutput.Close();
                            }
                        }
                    }
                }
                return;
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                MessageBox.Show(string.Format(TextUtilities.GetStringResource("EncryptPackageFailed", CaseStyle.NoChange), ex.Message),
                    TextUtilities.GetStringResource("EncryptPackageErrorTC", CaseStyle.NoChange));
                return;
            }
            finally
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Streams the input file through AES-GCM in 1 MiB chunks, so the whole package is never
        /// held in memory. The key comes from PBKDF2-SHA256 over the UTF-8 bytes of the password
        /// plus the package identifier, with the given salt and iteration count. To read the result
        /// back, a reader needs the same salt, nonce, iteration count, tag length and key length.
        /// The caller records the salt and nonce in the outer pdx.xml.
        /// </summary>
        private static void EncryptFileToStreamAesGcm(
            string inputFile,
            Stream outStream,
            string passwordPlusPackageId,
            byte[] salt,
            byte[] nonce,
            int pbkdf2Iterations,
            int tagLenBytes,
            int keyLenBytes)
        {
            // Derive key using PBKDF2-SHA256
            byte[] key;
            using (var pbkdf2 = new Rfc2898DeriveBytes(
                Encoding.UTF8.GetBytes(passwordPlusPackageId),
                salt,
                pbkdf2Iterations,
                HashAlgorithmName.SHA256))
            {
                // keyLenBytes picks the AES variant: 16 gives AES-128, 24 gives AES-192 and 32
                // gives AES-256. Any other length makes the AES key setup reject the key.
                key = pbkdf2.GetBytes(keyLenBytes);
            }

            var cipher = new GcmBlockCipher(new AesEngine());
            // The tag length is passed in bits, so tagLenBytes 16 becomes a 128-bit tag. No
            // associated data is authenticated, so only the ciphertext is covered by the tag, not
            // the pdx.xml beside it.
            var aead = new AeadParameters(
                new KeyParameter(key),
                tagLenBytes * 8,
                nonce,
                associatedText: null);

            // Init(true, …) selects encryption. This key and nonce pair must never be reused for a
            // second package; the caller draws a fresh random salt and nonce each time.
            cipher.Init(true, aead);

            byte[] inBuf = new byte[1024 * 1024];
            // GetOutputSize for a full input buffer is large enough for both ProcessBytes on any
            // chunk and DoFinal. For example, 1,048,576 input bytes plus the 16-byte tag needs at
            // most 1,048,592 bytes, so one output buffer serves every call.
            byte[] outBuf = new byte[cipher.GetOutputSize(inBuf.Length)];

            using (var input = new FileStream(inputFile, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                int read;
                while ((read = input.Read(inBuf, 0, inBuf.Length)) > 0)
                {
                    int outLen = cipher.ProcessBytes(inBuf, 0, read, outBuf, 0);
                    // GCM can hold back bytes between calls, so ProcessBytes may write fewer bytes
                    // than it read, or none.
                    if (outLen > 0) outStream.Write(outBuf, 0, outLen);
                }

                // DoFinal flushes any held-back bytes and appends the authentication tag. It must
                // run after the last chunk, or the output cannot be authenticated. For an empty
                // input file, DoFinal writes only the tag.
                int finalOut = cipher.DoFinal(outBuf, 0);
                if (finalOut > 0) outStream.Write(outBuf, 0, finalOut); // includes tag
            }
        }

        private string RemoveEncryptDecryptPrefix(string proposedFilename) 
        {
            string findChar = TextUtilities.GetStringResource("EncryptedFilename", CaseStyle.SentenceCase);
            // The prefix is the part of the format resource before its first '{'. If the resource
            // has no '{', IndexOf returns -1 and Substring throws.
            findChar = findChar.Substring(0, findChar.IndexOf('{'));
            // At most one prefix is removed: either the encrypted prefix or the decrypted prefix,
            // checked in that order. An empty prefix never matches.
            if (findChar.Length > 0 && proposedFilename.StartsWith(findChar, StringComparison.CurrentCultureIgnoreCase))
                return proposedFilename.Substring(findChar.Length);
            findChar = TextUtilities.GetStringResource("DecryptedFilename", CaseStyle.SentenceCase);
            findChar = findChar.Substring(0, findChar.IndexOf('{'));
            if (findChar.Length > 0 && proposedFilename.StartsWith(findChar, StringComparison.CurrentCultureIgnoreCase))
                proposedFilename = proposedFilename.Substring(findChar.Length);
            return proposedFilename;
        }

        #endregion

        #region Ponder PDX File Open Event Handler Methods

        /// <summary>
        /// 8/5/2022 Called from the Open File option in the File menu by a left-click
        /// </summary>
        /// <param name="sender">Identify button type defined in XAML</param>
        /// <param name="e">Identifies the clicking device as Mouse, Keyboard or Speech</param>
        private void PdxFileOpen_Click(object sender, RoutedEventArgs e)   // Opens an OpenFileDialog to open a PDX package
        {
            try
            {   // Throws exceptions from within this block are caught by Catch block below.
                using (System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog())
                {
                    openFileDialog.InitialDirectory = FolderMostRecentOpenPDX;
                    openFileDialog.Filter = "PDX Package (*.pdx)|*.pdx|All files (*.*)|*.*";
                    openFileDialog.FilterIndex = 1;
                    openFileDialog.Multiselect = false;
                    openFileDialog.RestoreDirectory = true;
                    if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        OpenPDXPackage(openFileDialog.FileName);
                    }
                }
                return;
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                MessageBox.Show(string.Format( TextUtilities.GetStringResource("FileError", CaseStyle.NoChange), ex.Message));
                return;
            }
            finally
            {
                e.Handled = true;   // mark event OpenFile_Click as handled
            }
        }

        #endregion

        #region Ponder DataGrid Events and Event Handler Methods

        /// <summary>
        /// Select all the rows and the cells of a datagrid.
        /// </summary>
        /// <param name="sender">Identify DataGrid type used in XAML</param>
        /// <param name="e">Type ExecutedRoutedEventArgs</param>
        private void SelectAll_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            DataGrid dataGrid = (DataGrid)sender;
            if (dataGrid.HasItems == true)
            {
                // A current item is selected first so that SelectAll acts on this grid. Empty
                // grids are left alone.
                dataGrid.SelectedItem = dataGrid.Items[0]; // Make sure dataGrid is in context for SelectAll()
                dataGrid.SelectAll();
                dataGrid.Focus();
            }
        }

        /// <summary>
        /// 8/4/2022 Applies the RowStyle to the DataGrid loading row
        /// </summary>
        /// <param name="sender">Event is called from a DataGrid.LoadingRow event element</param>
        /// <param name="e">Data binds the source object and the XAML numeric conversion template to the target properties</param>
        /// <remarks>
        /// Do NOT use e.Row.DataContext.… to get the underlying data type value of a 
        /// specific column in a DataGrid section. Doing so will result in the same set of 
        /// BindingExpressions that you were observing before. This behavior is expected 
        /// because of the virtualized nature of the grid. Instead, cast the Items member 
        /// of the dataGrid since that is where the DataRecord rows reside. Use the 
        /// GetIndex() method to retrieve the correct row item.
        /// <paramref name="dataGrid.Items[e.Row.GetIndex()]"/>
        /// </remarks>
        public void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            try
            {
                if (e.Row.IsSelected == false)    // Do not modify the appearance of a selected row since the user is clicking the row.
                {
                    // Get the data table row array.
                    DataGrid dataGrid = (DataGrid)sender;
                    // The grid's default style is reapplied first because rows are virtualized and
                    // recycled, and a reused row could otherwise keep a bold or colored style from
                    // its previous data.
                    e.Row.Style = dataGrid.RowStyle;

                    // The row data is read from Items by index rather than from e.Row.DataContext,
                    // as the remarks above explain.
                    DataRowView rowView = (DataRowView)dataGrid.Items[e.Row.GetIndex()];
                    DataTable dataTable = rowView.DataView.Table;
                    // The first part of this method modifies the appearance of specified row, given this criteria.
                    int colIdx;
                    colIdx = dataTable.Columns.IndexOf("isTopLevel");
                    if (colIdx >= 0)
                    {
                        // Checking for values of the "isTopLevel" column & for rows the the UI.Change element (Change level).
                        string isTopLevel = rowView.Row.ItemArray[colIdx].ToString();
                        colIdx = dataTable.Columns.IndexOf("ElementName");
                        string elementName = colIdx >= 0 ? rowView.Row.ItemArray[colIdx].ToString() : string.Empty;
                        // Rows are bold when isTopLevel is "Yes", or when the package comes from
                        // PDXpert and the element is a Change.
                        if (isTopLevel.Equals("Yes", StringComparison.OrdinalIgnoreCase) || (IsGeneratedByPDXpert && elementName.Equals("Change", StringComparison.OrdinalIgnoreCase)))
                        {
                            Style boldStyle = new Style(typeof(DataGridRow));
                            boldStyle.Setters.Add(new Setter { Property = Control.FontWeightProperty, Value = FontWeights.Bold });
                            e.Row.Style = boldStyle;
                        }
                    }
                    // The second part of this method modifies the appearance of specified "New_Id" row.
                    List<string> colList = new List<string>() { "ApprovedManufacturerListMarkupRowNew_Id", "AttachmentMarkupRowNew_Id", "BillOfMaterialMarkupRowNew_Id" };
                    // The first markup New_Id column present in the table is used. If none is
                    // present, colIdx stays -1 and no style is applied.
                    foreach (string col in colList)
                    {
                        colIdx = dataTable.Columns.IndexOf(col);
                        if (colIdx >= 0) break;
                    }

                    if (colIdx >= 0 && !rowView.Row.ItemArray[colIdx].ToString().Equals(string.Empty))
                    {
                        // Checking for values representing the 'New_Id' foreign key for only the MarkupBOM rows
                        Style boldStyle = new Style(typeof(DataGridRow));   // Styling the MarkupBOMRow's with New_Id's = it should get a dark green color with a bold text.
                        boldStyle.Setters.Add(new Setter { Property = Control.BorderBrushProperty, Value = Brushes.DarkGreen });
                        boldStyle.Setters.Add(new Setter { Property = Control.BorderThicknessProperty, Value = new Thickness(0, 2, 0, 2) });
                        boldStyle.Setters.Add(new Setter { Property = Control.ForegroundProperty, Value = Brushes.DarkGreen });
                        boldStyle.Setters.Add(new Setter { Property = Control.FontWeightProperty, Value = FontWeights.Bold });
                        e.Row.Style = boldStyle;
                    }
                    // The third part of this method modifies the appearance of specified "Old_Id" row.
                    foreach (string col in colList)
                    {
                        // The Old_Id check runs after the New_Id check, so a row with both ids
                        // ends up with the dark red style.
                        colIdx = dataTable.Columns.IndexOf(col.Replace("New_Id", "Old_Id"));
                        if (colIdx >= 0) break;
                    }
                    if (colIdx >= 0 && !rowView.Row.ItemArray[colIdx].ToString().Equals(string.Empty))
                    {
                        // Check if current row is for deleted MarkupBOM
                        Style boldStyle = new Style(typeof(DataGridRow));   // Styling the MarkupBOMRow's with Old_Id's = it should get a dark red color.
                        boldStyle.Setters.Add(new Setter { Property = Control.BorderBrushProperty, Value = Brushes.DarkRed });
                        boldStyle.Setters.Add(new Setter { Property = Control.BorderThicknessProperty, Value = new Thickness(0,2,0,2) });
                        boldStyle.Setters.Add(new Setter { Property = Control.ForegroundProperty, Value = Brushes.DarkRed });
                        e.Row.Style = boldStyle;
                    }
                    e.Row.ToolTip = GetRowTooltip(dataGrid, rowView, true);   // Show column values when the mouse hovers over the row
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }

        /// <summary>
        /// DataGrid LoadingRow event handler.
        /// </summary>
        /// <param name="sender">Identify DataGrid type used in XAML</param>
        /// <param name="e">Type DataGridRowEventArgs</param>
        /// <remarks>
        /// Do NOT use e.Row.DataContext.… to get the underlying data type value of a
        /// specific column in a DataGrid section. Doing so will result in the same set of
        /// BindingExpressions that you were observing before. This behavior is expected
        /// because of the virtualized nature of the grid. Instead, cast the Items member
        /// of the dataGrid since that is where the DataRecord rows reside. Use the
        /// GetIndex() method to retrieve the correct row item.
        /// <paramref name="dataGrid.Items[e.Row.GetIndex()]"/>
        /// </remarks>
        public void DataGrid_ResultLoadingRow(object sender, DataGridRowEventArgs e)
        {
            if (e.Row.IsSelected == false)    // Do not modify the appearance of a selected row since the user is clicking the row.
            {
                DataGrid dataGrid = (DataGrid)sender;
                DataRowView rowView = (DataRowView)dataGrid.Items[e.Row.GetIndex()];
                e.Row.ToolTip = GetRowTooltip(dataGrid, rowView, false);  // Retrieve values of columns with Visibility == true
            }
        }

        /// <summary>
        /// Retrieves the Tooltip text 
        /// </summary>
        /// <param name="dg">Pass a dataGrid</param>
        /// <param name="rwVw">The rowView containing the value for the tooltip</param>
        /// <param name="isSystemDataGrid">true = System DataGrid (dense), false = Session Data Grid (sparse)</param>
        /// <returns></returns>
        private string GetRowTooltip(DataGrid dg, DataRowView rwVw, bool isSystemDataGrid)
        {
            // Display DataGrid column entries that include any property displayed in the DataGrid regardless of viewing style
            try
            {
                // The Tooltip of the DataGrid contains the values of the columns that are visible (true)
                int column = 0;
                SortedDictionary<int, string> sortedColumnList = new SortedDictionary<int, string>();
                foreach (DataGridColumn gridCol in dg.Columns)
                {
                    if (gridCol is DataGridTextColumn)
                    {
                        if (gridCol.Visibility ==Visibility.Visible && gridCol.Header != null)
                        {
                            // column counts only the text columns in grid order, and this assumes
                            // it lines up with the table's ItemArray. The tooltip lines are then
                            // ordered by DisplayIndex, so columns the user has rearranged show in
                            // their on-screen order.
                            var colVal = rwVw.Row.ItemArray[column];
                            var gridCell = colVal == null ? String.Empty : colVal.ToString();

                            // In the dense system grid, RefDes values are wrapped at commas. Other
                            // columns are wrapped by length, with 20 and 110 passed as the limits.
                            string colHead = (isSystemDataGrid && gridCol.Header.ToString().Equals(TextUtilities.SplitCamelCase("RefDes", CaseStyle.SentenceCase), StringComparison.OrdinalIgnoreCase))
                                ? TextUtilities.FormatTextBlock(gridCol.Header?.ToString() + ": " + gridCell, ',', "…", 20, 110)
                                : TextUtilities.FormatTextBlock(gridCol.Header?.ToString() + ": " + gridCell, "…", 20, 110);
                            sortedColumnList.Add(gridCol.DisplayIndex, colHead);
                        }
                        ++column;
                    }
                }
                return TextUtilities.FormatTextBlock(sortedColumnList.Values.ToArray(), "…", 20, 110);
            }
            catch
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// DataGrid MouseDoubleClick event handler.
        /// </summary>
        /// <param name="sender">Identify DataGrid type used in XAML</param>
        /// <param name="e">Event is called from a DataGrid event element Type MouseButtonEventArgs</param>
        /// <remarks>
        /// NOTE: Do NOT use e.Row.DataContext... to get the underlying data type value of a
        /// specific column in a DataGrid section. Doing so will result in the same set of
        /// BindingExpressions that you were observing before. This behavior is expected
        /// because of the virtualized nature of the grid. Instead, cast the Items member
        /// of the dataGrid since that is where the DataRecord rows reside. Use the
        /// GetIndex() method to retrieve the correct row item.
        /// <paramref name="dataGrid.Items[e.Row.GetIndex()]"/>
        /// </remarks>
        private void DataGrid_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            DataGridRowSelection(sender, e);
        }

        /// <summary>
        /// DataGrid SelectionChanged event handler.
        /// </summary>
        /// <param name="sender">Identify DataGrid type used in XAML</param>
        /// <param name="e">Event is called from a DataGrid event element Type SelectionChangedEventArgs</param>
        private void DataGrid_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            DataGridRowSelection(sender, e);
        }

        /// <summary>
        /// DataGrid SelectionChanged event handler.
        /// </summary>
        /// <param name="sender">Identify DataGrid type used in XAML</param>
        /// <param name="e">Event is called from a DataGrid event element Type SelectionChangedEventArgs</param>
        private void DataGrid_ResultSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                DataGrid dataGrid = (DataGrid)sender;
                if (dataGrid.HasItems)
                {
                    dataGrid.Focus();
                }
                return;
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                return;
            }
            finally
            {
                e.Handled = true;
            }
        }

        public ListSortDirection LastDirection { get; set; }

        /// <summary>
        /// DataGrid Sorting event handler.
        /// </summary>
        /// <param name="sender">Identify DataGrid type used in XAML</param>
        /// <param name="e">Event is called from a DataGrid event element Type DataGridSortingEventArgs</param>
        public void DataGrid_Sorting(object sender, DataGridSortingEventArgs e)
        {
            try
            {
                DataGrid dataGrid = (DataGrid)sender;
                DataGridColumn column = e.Column;

                // Only sort data columns using as an underlying data type string, ignore the rest
                switch (dataGrid.Name.Replace("_DataGrid", string.Empty))
                {
                    case "AffectedItem":
                        // The break inside the braces leaves the switch after the first column
                        // that matches. Contains is a substring test, so a column path containing
                        // "Number" also matches in the ContactFor and ItemMaster case.
                        if (column.SortMemberPath.Contains("itemIdentifier")) { e.Handled = SortAsAlphanumeric(dataGrid, column, "itemIdentifier"); break; }
                        if (column.SortMemberPath.Contains("newRevision")) { e.Handled = SortAsAlphanumeric(dataGrid, column, "newRevision"); break; }
                        if (column.SortMemberPath.Contains("oldRevision")) { e.Handled = SortAsAlphanumeric(dataGrid, column, "oldRevision"); break; }
                        break;
                    case "ApprovedManufacturerListItem":
                        if (column.SortMemberPath.Contains("manufacturerPartIdentifier")) { e.Handled = SortAsAlphanumeric(dataGrid, column, "manufacturerPartIdentifier"); break; }
                        if (column.SortMemberPath.Contains("globalPreferredStatusCode")) { e.Handled = SortAsAlphanumeric(dataGrid, column, "globalPreferredStatusCode"); break; }
                        break;
                    case "AttachedTo":
                        if (column.SortMemberPath.Contains("ParentNumber")) { e.Handled = SortAsAlphanumeric(dataGrid, column, "ParentNumber"); break; }
                        break;
                    case "BillOfMaterialItem":
                        if (column.SortMemberPath.Contains("proprietarySequenceIdentifier")) { e.Handled = SortAsAlphanumeric(dataGrid, column, "proprietarySequenceIdentifier"); break; }
                        if (column.SortMemberPath.Contains("billOfMaterialItemIdentifier")) { e.Handled = SortAsAlphanumeric(dataGrid, column, "billOfMaterialItemIdentifier"); break; }
                        if (column.SortMemberPath.Contains("revisionIdentifier")) { e.Handled = SortAsAlphanumeric(dataGrid, column, "revisionIdentifier"); break; }
                        if (column.SortMemberPath.Contains("itemQuantity")) { e.Handled = SortAsAlphanumeric(dataGrid, column, "itemQuantity"); break; }
                        break;
                    case "Change":
                        if (column.SortMemberPath.Contains("changeNumber")) { e.Handled = SortAsAlphanumeric(dataGrid, column, "changeNumber"); break; }
                        break;
                    case "Item":
                        if (column.SortMemberPath.Contains("itemIdentifier")) { e.Handled = SortAsAlphanumeric(dataGrid, column, "itemIdentifier"); break; }
                        break;
                    case "ManufacturerPart":
                        if (column.SortMemberPath.Contains("manufacturerPartIdentifier")) { e.Handled = SortAsAlphanumeric(dataGrid, column, "manufacturerPartIdentifier"); break; }
                        break;
                    case "MarkupSource":
                    case "MarkupFile":
                    case "AppearsOn":
                    case "MarkupBOM":
                        if (column.SortMemberPath.Contains("ParentNumber")) { e.Handled = SortAsAlphanumeric(dataGrid, column, "ParentNumber"); break; }
                        if (column.SortMemberPath.Contains("ChildNumber")) { e.Handled = SortAsAlphanumeric(dataGrid, column, "ChildNumber"); break; }
                        if (column.SortMemberPath.Contains("Quantity")) { e.Handled = SortAsAlphanumeric(dataGrid, column, "Quantity"); break; }
                        break;
                    case "ContactFor":
                    case "ItemMaster":
                        if (column.SortMemberPath.Contains("Number")) { e.Handled = SortAsAlphanumeric(dataGrid, column, "Number"); break; }
                        break;
                    case "SupplierPart":
                        if (column.SortMemberPath.Contains("supplierPartIdentifier")) { e.Handled = SortAsAlphanumeric(dataGrid, column, "supplierPartIdentifier"); break; }
                        break;
                }
                return;
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                return;
            }
        }
        #endregion

        #endregion
    }
}
