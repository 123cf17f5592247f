/*
 * Parses the command-line arguments into option flags, folders and a file list, then
 * batch-processes each .pdx package. For each package it extracts pdx.xml and/or attachment
 * entries from the zip archive into a per-package folder, and/or exports the package's SQLite
 * database to a .sqlite file. ValidateCommandLine must run first: it fills CommandLineFiles,
 * SourcePackageFolder, TargetResultsFolder, MinimumFreeDiskMB, MinimumProcessingTime and the
 * GlobalVar.CommandLineOptions flags that ProcessPDXFolder and ExtractPDXContent later read.
 * ExtractPDXContent tallies the archive's entries, checks free disk space, then hands a filter to
 * ExtractZipEntries, which writes the matching entries. Every failure shows a message box, logs an
 * error and returns false, which stops the whole batch.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

using NLog;

namespace PDXplorerDB
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        internal LicenseInformation LicenseInfo;

        /// <summary>
        /// Supplies the working SQLite and XML file paths that ProcessPDXFolder moves, copies or
        /// deletes after each OpenPDXPackage call during SQL export.
        /// </summary>
        private readonly PackageManager pkgMgr;

        /// <summary>Processes PDX files contained in the command line argument folder when the app 
        /// is invoked with /xml and/or /attachments command line function(s).</summary>
        /// <param name="licInfo">License information whose key is written to the log.</param>
        /// <returns>False if a failure occurred during the batch process, otherwise True.</returns>
        private bool ProcessPDXFolder(LicenseInformation licInfo)
        {
            // When none of /attachments, /sql or /xml was given, SaveXml is forced on, so a bare
            // /export still writes pdx.xml for every package.
            if (!(GlobalVar.CommandLineOptions.HasFlag(CommandLineOption.SaveAttachments)
               || GlobalVar.CommandLineOptions.HasFlag(CommandLineOption.SaveSql)
               || GlobalVar.CommandLineOptions.HasFlag(CommandLineOption.SaveXml)))
            {
                GlobalVar.CommandLineOptions |= CommandLineOption.SaveXml; // save /xml if no sub-option parameter is specified
            }

            // Builds a zero-padded index format from the package count. For example, 120 files
            // give fileNamePad "120" and format "000", so packages are logged as 001 through 120.
            int folderCount = CommandLineFiles.Count;
            string fileNamePad = folderCount.ToString();
            string fileNameFormat = new String('0', fileNamePad.Length);

            // Log.Info is called directly, so the invocation line is written even under /quiet,
            // while the following UserLog lines are suppressed by it.
            Log.Info("INVOKE: " + Environment.CommandLine);
            UserLog(string.Format("LicKey: {0}", licInfo.Key));
            UserLog("Source: " + SourcePackageFolder);
            UserLog("Count:  " + fileNamePad + " packages");
            UserLog("Target: " + TargetResultsFolder);
            // Lists the active switches in a fixed order from the flags, not in the order they
            // were typed. SaveSqlToPackage is only reported alongside SaveSql, which /sqlpackage
            // always sets with it, and /asx shows up as its three separate flags.
            UserLog(string.Format("Option:{0}{1}{2}{3}{4}{5}{6}{7}{8}{9}{10}",
                                 GlobalVar.CommandLineOptions.HasFlag(CommandLineOption.SaveAttachments) ? " /attachments" : String.Empty,
                                 GlobalVar.CommandLineOptions.HasFlag(CommandLineOption.ProcessSourceFolder) ? " /export" : String.Empty,
                                 GlobalVar.CommandLineOptions.HasFlag(CommandLineOption.SetFreeDiskSpace) ? " /freedisk" : String.Empty,
                                 GlobalVar.CommandLineOptions.HasFlag(CommandLineOption.OpenTargetAtEnd) ? " /open" : String.Empty,
                                 GlobalVar.CommandLineOptions.HasFlag(CommandLineOption.SetPassword) ? " /password" : String.Empty,
                                 GlobalVar.CommandLineOptions.HasFlag(CommandLineOption.QuietModeLog) ? " /quiet" : String.Empty,
                                 GlobalVar.CommandLineOptions.HasFlag(CommandLineOption.ReplaceExisting) ? " /replace" : String.Empty,
                                 GlobalVar.CommandLineOptions.HasFlag(CommandLineOption.SaveSql) ? GlobalVar.CommandLineOptions.HasFlag(CommandLineOption.SaveSqlToPackage) ? " /sql /sqlpackage" : " /sql" : String.Empty,
                                 GlobalVar.CommandLineOptions.HasFlag(CommandLineOption.SetProcessTime) ? " /time" : String.Empty,
                                 GlobalVar.CommandLineOptions.HasFlag(CommandLineOption.VerboseLog) ? " /verboselog" : String.Empty,
                                 GlobalVar.CommandLineOptions.HasFlag(CommandLineOption.SaveXml) ? " /xml" : String.Empty));

            // One-based counter used for the padded log index and for the disk-space error
            // caption.
            int folderIndex = 0;
            foreach (string pdxFullFile in CommandLineFiles)
            {
                // Start time of this package, used by the minimum-processing-time wait at the end
                // of the loop body.
                DateTime start = DateTime.Now;
                long startTicks = start.Ticks;

                folderIndex++;
                Log.Info("-PDX " + folderIndex.ToString(fileNameFormat) + ": " + Path.GetFileName(pdxFullFile));
                string packageName = Path.GetFileNameWithoutExtension(pdxFullFile);

                // Extract and save a single PDX package
                if (GlobalVar.CommandLineOptions.HasFlag(CommandLineOption.SaveAttachments) ||
                    GlobalVar.CommandLineOptions.HasFlag(CommandLineOption.SaveXml))
                {
                    // A failed extraction returns false at once, so the remaining packages in the
                    // list are not processed.
                    if (!ExtractPDXContent(pdxFullFile, TargetResultsFolder, packageName))
                        return false;
                }

                // SQL export runs after extraction of the same package, so /asx produces the
                // extracted folder and the .sqlite file for each package.
                if (GlobalVar.CommandLineOptions.HasFlag(CommandLineOption.SaveSql))
                {
                    // Validate free disk space on target folder
                    if (!PackageUtilities.UserHasAvailableSpace(TargetResultsFolder, 10485760, MinimumFreeDiskMB))
                    {
                        // The caption carries the padded package index, so the user can see which
                        // package in the batch ran out of space.
                        MessageBox.Show(TextUtilities.GetStringResource("CommandlineErrorDiskSpace", CaseStyle.SentenceCase),
                                        TextUtilities.GetStringResource("CommandlineErrorTC", CaseStyle.SentenceCase) + ":" + folderIndex.ToString(fileNameFormat));
                        Log.Error(TextUtilities.GetStringResource("CommandlineErrorDiskSpace", CaseStyle.SentenceCase));
                        return false;
                    }

                    // Export SQL data in package, optionally store .sqlite file in package.
                    try
                    {
                        // Opens the package so that pkgMgr's SQLiteDirectoryFile and
                        // XMLDirectoryFile paths can be used below.
                        OpenPDXPackage(pdxFullFile);
                        string sqlFile;
                        // With /sqlpackage the file goes inside the package's own folder. That
                        // folder is created here because with /sql alone no extraction has created
                        // it.
                        if (GlobalVar.CommandLineOptions.HasFlag(CommandLineOption.SaveSqlToPackage))
                        {
                            // Save .sqlite file in package
                            sqlFile = Path.Combine(TargetResultsFolder, packageName, packageName + ".sqlite");
                            Directory.CreateDirectory(Path.Combine(TargetResultsFolder, packageName));
                        }
                        else
                        {
                            // Save .sqlite at target root
                            sqlFile = Path.Combine(TargetResultsFolder, packageName + ".sqlite");
                        }
                        // If the target already exists, only /replace copies over it. In both
                        // cases the working database is then deleted, so without /replace the
                        // earlier file is kept. Otherwise the working file is moved into place.
                        if (FileExists(sqlFile))
                        {
                            if (GlobalVar.CommandLineOptions.HasFlag(CommandLineOption.ReplaceExisting))
                            {
                                File.Copy(pkgMgr.SQLiteDirectoryFile, sqlFile, overwrite: true);
                            }
                            File.Delete(pkgMgr.SQLiteDirectoryFile);
                        }
                        else
                        {
                            File.Move(pkgMgr.SQLiteDirectoryFile, sqlFile);
                        }
                        UserLog("--Sql: " + sqlFile);
                        // Removes the working XML file left by opening the package, once the
                        // database has been saved.
                        File.Delete(pkgMgr.XMLDirectoryFile);
                    }
                    catch (Exception ex)
                    {
                        // Any exception from opening, copying, moving or deleting shows the
                        // failing package path and aborts the batch.
                        MessageBox.Show(string.Format(TextUtilities.GetStringResource("CommandlineErrorSqlExtractFailed", CaseStyle.SentenceCase),
                                                      Environment.NewLine,
                                                      pdxFullFile),
                                        TextUtilities.GetStringResource("CommandlineErrorTC", CaseStyle.SentenceCase));
                        Log.Error("--Sql: FAIL " + pdxFullFile + "  " + ex.Message);
                        return false;
                    }
                }
                // Pause between processing 2 packages, etc.
                while (DateTime.Now.Ticks - startTicks < TimeSpan.FromMilliseconds(MinimumProcessingTime).Ticks)
                {
                    Thread.Sleep(5);    // catch exceptional case where next PDX begins processing before watcher time out
                }
            }
            // Reached only when every package in CommandLineFiles was processed without an early
            // return.
            return true;
        }

        /// <summary>Extracts all files from a zip archive .pdx to a target output folder with full control permission.</summary>
        /// <param name="sourcePdxFullFile">Full file name of the .pdx to extract.</param>
        /// <param name="targetFolder">Root folder into which the zip archive will be extracted and saved.</param>
        /// <param name="packageName">Name of the folder into which the files will be extracted.</param>
        /// <returns>False if an error occurred, otherwise True.</returns>
        private bool ExtractPDXContent(string sourcePdxFullFile, string targetFolder, string packageName)
        {
            // Any exception while opening, reading or writing the archive is caught below and
            // turned into a message box and a false result.
            try
            {
                // XmlSize is assigned rather than summed, so if several entries match pdx.xml it
                // holds the size of the last one, while XmlCount counts them all.
                long AttSize = 0;       // Bytes of PDX Attachments
                int AttCount = 0;       // Files of PDX Attachements
                long XmlSize = 0;       // Bytes of PDX pdx.xml
                int XmlCount = 0;       // Files of PDX pdx.xml

                // Every package is extracted into its own folder under the target, named after the
                // .pdx file without its extension.
                string packageFolder = Path.Combine(targetFolder, packageName);

                var saveAttachments = GlobalVar.CommandLineOptions.HasFlag(CommandLineOption.SaveAttachments);
                var saveXml = GlobalVar.CommandLineOptions.HasFlag(CommandLineOption.SaveXml);
                var overwrite = GlobalVar.CommandLineOptions.HasFlag(CommandLineOption.ReplaceExisting);

                using (var fs = File.OpenRead(sourcePdxFullFile))
                using (ICSharpCode.SharpZipLib.Zip.ZipFile zip = new ICSharpCode.SharpZipLib.Zip.ZipFile(fs))
                {
                    // Validate package
                    foreach (ICSharpCode.SharpZipLib.Zip.ZipEntry entry in zip)
                    {
                        // Directory entries are skipped, so only file entries count toward sizes
                        // and counts.
                        if (entry == null || !entry.IsFile)
                            continue;

                        // ZipEntry.Name includes the entry's path, so only a root-level pdx.xml
                        // matches. An entry such as "docs/pdx.xml" is counted as an attachment.
                        if (entry.Name.Equals("pdx.xml", StringComparison.OrdinalIgnoreCase))
                        {
                            XmlCount++;
                            XmlSize = entry.Size;
                        }
                        else
                        {
                            AttCount++;
                            AttSize += entry.Size;
                        }
                    }

                    // Exactly one of the three branches chooses which entries are size-checked and
                    // written. If neither flag is set, nothing is extracted and true is returned.
                    if (saveAttachments && saveXml)
                    {
                        // The space check uses the uncompressed entry sizes, because that is what
                        // will be written to disk.
                        if (!PackageUtilities.UserHasAvailableSpace(targetFolder, AttSize + XmlSize, MinimumFreeDiskMB))
                        {
                            MessageBox.Show(TextUtilities.GetStringResource("CommandlineErrorDiskSpace", CaseStyle.SentenceCase),
                                            TextUtilities.GetStringResource("CommandlineErrorTC", CaseStyle.SentenceCase));
                            Log.Error(TextUtilities.GetStringResource("CommandlineErrorDiskSpace", CaseStyle.SentenceCase));
                            return false;
                        }
                        // Accepts every file entry, writing pdx.xml and attachments together.
                        ExtractZipEntries(zip,
                                          packageFolder,
                                          includePredicate: e => e.IsFile,
                                          overwrite: overwrite);
                        UserLog(AttCount > 0
                                ? string.Format("--Att: {0} ({1} items; {2} bytes)", packageName, AttCount, AttSize)
                                : string.Format("--Att: {0} (no file attachments)", packageName));
                        UserLog(XmlCount > 0
                                ? string.Format("--Xml: pdx.xml ({0} bytes)", XmlSize)
                                : "--Xml: pdx.xml NOT IN PACKAGE");
                    }
                    else if (saveAttachments)
                    {
                        if (!PackageUtilities.UserHasAvailableSpace(targetFolder, AttSize, MinimumFreeDiskMB))
                        {
                            MessageBox.Show(TextUtilities.GetStringResource("CommandlineErrorDiskSpace", CaseStyle.SentenceCase),
                                            TextUtilities.GetStringResource("CommandlineErrorTC", CaseStyle.SentenceCase));
                            Log.Error(TextUtilities.GetStringResource("CommandlineErrorDiskSpace", CaseStyle.SentenceCase));
                            return false;
                        }
                        // Excludes only the root-level pdx.xml, which matches how the counting
                        // loop split attachments from XML.
                        ExtractZipEntries(zip,
                                          packageFolder,
                                          includePredicate: e => e.IsFile && !e.Name.Equals("pdx.xml", StringComparison.OrdinalIgnoreCase),
                                          overwrite: overwrite);
                        UserLog(AttCount > 0
                                ? string.Format("--Att: {0} ({1} items; {2} bytes)", packageName, AttCount, AttSize)
                                : string.Format("--Att: {0} (no file attachments)", packageName));
                    }
                    else if (saveXml)
                    {
                        if (!PackageUtilities.UserHasAvailableSpace(targetFolder, XmlSize, MinimumFreeDiskMB))
                        {
                            MessageBox.Show(TextUtilities.GetStringResource("CommandlineErrorDiskSpace", CaseStyle.SentenceCase),
                                            TextUtilities.GetStringResource("CommandlineErrorTC", CaseStyle.SentenceCase));
                            Log.Error(TextUtilities.GetStringResource("CommandlineErrorDiskSpace", CaseStyle.SentenceCase));
                            return false;
                        }
                        // Accepts only the root-level pdx.xml. When the archive has none, nothing
                        // is written and the log line reports it missing.
                        ExtractZipEntries(zip,
                                          packageFolder,
                                          includePredicate: e => e.IsFile && e.Name.Equals("pdx.xml", StringComparison.OrdinalIgnoreCase),
                                          overwrite: overwrite);
                        UserLog(XmlCount > 0
                                ? string.Format("--Xml: pdx.xml ({0} bytes)", XmlSize)
                                : "--Xml: FILE pdx.xml NOT IN PACKAGE");
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(TextUtilities.GetStringResource("CommandlineErrorExtractPDXContent", CaseStyle.SentenceCase),
                                TextUtilities.GetStringResource("CommandlineErrorTC", CaseStyle.SentenceCase));
                Log.Error(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Writes each file entry accepted by includePredicate under destinationFolder, keeping the
        /// archive's folder structure. It skips entries whose resolved path lands outside that
        /// folder, and entries whose file already exists when overwrite is false.
        /// </summary>
        private static void ExtractZipEntries(
            ICSharpCode.SharpZipLib.Zip.ZipFile zip,
            string destinationFolder,
            Func<ICSharpCode.SharpZipLib.Zip.ZipEntry, bool> includePredicate,
            bool overwrite)
        {
            // Ensure target root exists
            PackageUtilities.CreateFullAccessDirectory(destinationFolder);

            // A trailing separator is added to the root so the prefix test below cannot accept a
            // sibling folder. For example, the root "C:\out\pkg\" rejects "C:\out\pkgX\a.txt",
            // which "C:\out\pkg" alone would accept.
            var destinationRoot = Path.GetFullPath(destinationFolder);
            if (!destinationRoot.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
            {
                destinationRoot += Path.DirectorySeparatorChar;
            }

            foreach (ICSharpCode.SharpZipLib.Zip.ZipEntry e in zip)
            {
                // includePredicate is consulted only for non-null file entries.
                if (e == null || !e.IsFile || !includePredicate(e))
                    continue;

                // Zip paths use '/', normalize them and create nested folders
                var entryName = e.Name.Replace('/', Path.DirectorySeparatorChar);
                // GetFullPath collapses ".." segments, so an entry named "../a.txt" resolves to
                // the parent of the destination and then fails the prefix check.
                var targetPath = Path.GetFullPath(Path.Combine(destinationFolder, entryName));

                // Only write entries that resolve inside the destination folder
                if (!targetPath.StartsWith(destinationRoot, StringComparison.OrdinalIgnoreCase))
                    continue;

                // Entries may sit in nested archive folders, so each entry's parent directory is
                // created before writing.
                var targetDir = Path.GetDirectoryName(targetPath);

                if (!string.IsNullOrEmpty(targetDir))
                {
                    PackageUtilities.CreateFullAccessDirectory(targetDir);
                }

                // Existing files are left untouched unless overwrite is set. When it is,
                // FileMode.Create truncates the old file.
                if (File.Exists(targetPath) && !overwrite)
                    continue;


                // GetInputStream returns the decompressed data, which is copied directly into the
                // target file.
                using (var inStream = zip.GetInputStream(e))
                using (var outStream = new FileStream(targetPath, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    inStream.CopyTo(outStream);
                }
            }
        }

        /// <summary>
        /// Routes informational messages to the log unless /quiet is set. Error logging elsewhere
        /// calls Log directly and is not suppressed.
        /// </summary>
        private void UserLog(string info)
        {
            if (!GlobalVar.CommandLineOptions.HasFlag(CommandLineOption.QuietModeLog))
            {
                Log.Info(info);
            }
        }

        /// <summary>Processes the /command line arguments if any exist.</summary>
        /// <param name="allowBatchExport">False if the command line application should be disallowed. 
        /// Only allows the app to open with a single PDX.</param>
        /// <returns>True if the application should launch normally, or batch processing 
        /// should be allowed and no fatal errors were encountered detected, otherwise False.</returns>
        public bool ValidateCommandLine(bool allowBatchExport)
        {
            // Without a batch license, every error routed through this helper shows the no-license
            // message instead of the specific one. The missing-file error below calls MessageBox
            // directly and so always shows its own text.
            MessageBoxResult CmdLineMessageBox(string errorMsg)
            {
                return MessageBox.Show(allowBatchExport ? errorMsg : TextUtilities.GetStringResource("CommandlineErrorNoLicense", CaseStyle.SentenceCase),
                                       TextUtilities.GetStringResource("CommandlineErrorTC", CaseStyle.SentenceCase));
            }

            // args[0] is the program path, so parsing starts at index 1 and nothing is done when
            // it is the only argument.
            string[] args = Environment.GetCommandLineArgs();
            if (args.Length > 1)
            {
                var ic = StringComparison.OrdinalIgnoreCase; // for analysis of cmdline args
                for (int i = 1; i < args.Length; i++)
                {
                    string arg = args[i];
                    // string.EndsWith(string) is case-sensitive, so a name ending in ".PDX" is not
                    // treated as a package. It falls through to the switch checks, where it
                    // matches none.
                    if (arg.EndsWith(".pdx"))    // Single .pdx package - It must exist.
                    {
                        if (!FileExists(arg))
                        {
                            MessageBox.Show(String.Format(TextUtilities.GetStringResource("CommandlineErrorFileMissing", CaseStyle.SentenceCase), Environment.NewLine, arg), TextUtilities.GetStringResource("CommandlineErrorTC", CaseStyle.SentenceCase));
                            return false;
                        }
                        else if (GlobalVar.CommandLineOptions.HasFlag(CommandLineOption.ProcessSourceFolder))
                        {
                            // A .pdx argument after /export conflicts with folder processing.
                            // CommandLineFiles[0] is then the first file found in the source
                            // folder.
                            CmdLineMessageBox(string.Format(TextUtilities.GetStringResource("CommandlineErrorPDXFolderConflict", CaseStyle.SentenceCase),
                                                            Environment.NewLine,
                                                            Path.GetDirectoryName(CommandLineFiles[0])));
                            return false;
                        }
                        else
                        {
                            // Each existing .pdx argument is appended, and OpenSingleFile marks
                            // that individual files were given, which later makes /export fail.
                            CommandLineFiles.Add(arg);
                            GlobalVar.CommandLineOptions |= CommandLineOption.OpenSingleFile;
                        }
                    }
                    else if (arg.Equals("/close", ic) || arg.Equals("/c", ic)) // close PDXplorer when operation complete
                    {
                        GlobalVar.CommandLineOptions |= CommandLineOption.CloseAppWhenDone;
                    }
                    else if ((arg.Equals("/password", ic) || arg.Equals("/p", ic)) && i < args.Length - 1) // password for the package
                    {
                        i++;
                        GlobalVar.Password = args[i];
                        GlobalVar.CommandLineOptions |= CommandLineOption.SetPassword;
                    }
                    else if (arg.Equals("/verboselog", ic)) // write comprehensive information to log file - debug only
                    {
                        // Replaces the entire NLog configuration with one file target, so any
                        // earlier targets stop receiving messages. The log rolls over at 131072
                        // bytes (128 KiB) and keeps at most 4 archive files.
                        GlobalVar.CommandLineOptions |= CommandLineOption.VerboseLog;

                        var configuration = new NLog.Config.LoggingConfiguration();
                        var logfile = new NLog.Targets.FileTarget("df")
                        {
                            ArchiveAboveSize = 131072,
                            FileName = Path.Combine(LocalAppDataPath, "Logs", "PDXplorerDB-Diagnostic.log"),
                            Layout = "${longdate} ${uppercase:${level}} ${message}${exception:format=ToString}",
                            MaxArchiveFiles = 4
                        };

                        configuration.AddRule(NLog.LogLevel.Debug, // send debug through fatal messages to file
                            NLog.LogLevel.Fatal,
                            logfile);
                        NLog.LogManager.Configuration = configuration;

                        Log.Debug("*** REMOVE /VerboseLog SWITCH WHEN DONE ***");
                        Log.Debug(" ");
                    }
                    else if (allowBatchExport)
                    {
                        // Shortcut that turns on all three outputs at once.
                        if (arg.Equals("/asx", ic)) // all for /attachments, /sql and /xml
                        {
                            GlobalVar.CommandLineOptions |= CommandLineOption.SaveXml;
                            GlobalVar.CommandLineOptions |= CommandLineOption.SaveSql;
                            GlobalVar.CommandLineOptions |= CommandLineOption.SaveAttachments;
                        }
                        else if (arg.Equals("/attachment", ic) || arg.Equals("/attachments", ic) || arg.Equals("/a", ic)) // save /pdf, /doc, etc in pdx
                        {
                            GlobalVar.CommandLineOptions |= CommandLineOption.SaveAttachments;
                        }
                        else if (arg.Equals("/export", ic) || arg.Equals("/e", ic)) // save these files into this folder and process arg
                        {
                            // /export cannot follow a single .pdx argument, because the two modes
                            // fill CommandLineFiles differently.
                            if (GlobalVar.CommandLineOptions.HasFlag(CommandLineOption.OpenSingleFile))
                            {
                                CmdLineMessageBox(string.Format(TextUtilities.GetStringResource("CommandlineErrorPDXFileConflict", CaseStyle.SentenceCase),
                                                                Environment.NewLine,
                                                                CommandLineFiles[0]));
                                return false;
                            }
                            else if (i + 2 >= args.Length) // invalid use of /export without second arg path
                            {
                                CmdLineMessageBox(string.Format(TextUtilities.GetStringResource("CommandlineErrorTwoFolders", CaseStyle.SentenceCase), Environment.NewLine));
                                return false;
                            }
                            else if (!DirectoryExists(args[i + 1], false))
                            {
                                CmdLineMessageBox(string.Format(TextUtilities.GetStringResource("CommandlineErrorSourceMissing", CaseStyle.SentenceCase), Environment.NewLine, args[i + 1]));
                                return false;
                            }
                            else if (!DirectoryExists(args[i + 2], false))
                            {
                                // A missing target folder is created. Failure to create it aborts
                                // with the target-failed message.
                                try
                                {
                                    Directory.CreateDirectory(args[i + 2]);
                                }
                                catch
                                {
                                    CmdLineMessageBox(string.Format(TextUtilities.GetStringResource("CommandlineErrorTargetFailed", CaseStyle.SentenceCase), Environment.NewLine, args[i + 2]));
                                    return false;
                                }
                            }
                            // The index is advanced past both folder arguments so they are not
                            // parsed again as switches.
                            i++;
                            SourcePackageFolder = args[i];
                            if (!DirectoryExists(SourcePackageFolder, false))
                            {
                                CmdLineMessageBox(string.Format(TextUtilities.GetStringResource("CommandlineErrorSourceMissing", CaseStyle.SentenceCase), Environment.NewLine, SourcePackageFolder));
                                return false;
                            }
                            i++;
                            TargetResultsFolder = args[i];
                            // The target must be a rooted path: "C:\out" is accepted, while
                            // "out\results" is rejected.
                            if (!Path.IsPathRooted(TargetResultsFolder))
                            {
                                CmdLineMessageBox(string.Format(TextUtilities.GetStringResource("CommandlineErrorTargetRootMissing", CaseStyle.SentenceCase), Environment.NewLine, TargetResultsFolder));
                                return false;
                            }
                            // Only the top level of the source folder is searched for *.pdx files.
                            // This list replaces anything CommandLineFiles held before.
                            CommandLineFiles = Directory.GetFiles(SourcePackageFolder, "*.pdx").ToList<string>();
                            if (CommandLineFiles == null || CommandLineFiles.Count == 0)
                            {
                                CmdLineMessageBox(string.Format(TextUtilities.GetStringResource("CommandlineErrorSourceEmpty", CaseStyle.SentenceCase), Environment.NewLine, SourcePackageFolder));
                                return false;
                            }
                            // Set last, so the flag is only on once the source, target and file
                            // list have all passed their checks.
                            GlobalVar.CommandLineOptions |= CommandLineOption.ProcessSourceFolder;
                        }
                        else if ((arg.Equals("/freedisk", ic) || arg.Equals("/f", ic)) && i + 1 < args.Length) // minimum free disk space in MB, at least 5
                        {
                            i++;
                            if (int.TryParse(args[i], out int freeIntMB) && freeIntMB >= 5)
                            {
                                MinimumFreeDiskMB = freeIntMB;
                                GlobalVar.CommandLineOptions |= CommandLineOption.SetFreeDiskSpace;
                            }
                            else
                            {
                                CmdLineMessageBox(TextUtilities.GetStringResource("CommandlineErrorMinFreeDisk", CaseStyle.SentenceCase));
                                return false;
                            }
                        }
                        else if (arg.Equals("/open", ic) || arg.Equals("/o", ic)) // open the target folder when processing is complete - batch only
                        {
                            GlobalVar.CommandLineOptions |= CommandLineOption.OpenTargetAtEnd;
                        }
                        else if (arg.Equals("/quiet", ic) || arg.Equals("/q", ic)) // pdxplorer.log is inhibited
                        {
                            GlobalVar.CommandLineOptions |= CommandLineOption.QuietModeLog;
                        }
                        else if (arg.Equals("/replace", ic) || arg.Equals("/r", ic)) // allow overwrite of files on target - last batch file wins
                        {
                            GlobalVar.CommandLineOptions |= CommandLineOption.ReplaceExisting;
                        }
                        else if (arg.Equals("/sql", ic) || arg.Equals("/s", ic)) // covert PDX to .sqlite in target folder
                        {
                            GlobalVar.CommandLineOptions |= CommandLineOption.SaveSql;
                        }
                        else if (arg.Equals("/sqlpackage", ic)) // covert PDX to .sqlite in package folder
                        {
                            GlobalVar.CommandLineOptions |= CommandLineOption.SaveSql;
                            GlobalVar.CommandLineOptions |= CommandLineOption.SaveSqlToPackage;
                        }
                        else if ((arg.Equals("/time", ic) || arg.Equals("/t", ic)) && i + 1 < args.Length) // wait between package processing and watcher checking target folder returning to previous size - debug explorer
                        {
                            i++;
                            // Accepts 0 through 10000 milliseconds inclusive. Any other value or
                            // non-number aborts parsing.
                            if (int.TryParse(args[i], out int msInt) && msInt >= 0 && msInt <= 10000)
                            {
                                MinimumProcessingTime = msInt;
                                GlobalVar.CommandLineOptions |= CommandLineOption.SetProcessTime;
                            }
                            else
                            {
                                CmdLineMessageBox(TextUtilities.GetStringResource("CommandlineErrorMinTime", CaseStyle.SentenceCase));
                                return false;
                            }
                        }
                        else if (arg.Equals("/xml", ic) || arg.Equals("/x", ic)) // save XML information
                        {
                            GlobalVar.CommandLineOptions |= CommandLineOption.SaveXml;
                        }
                    }
                }
            }
            // Also returns true when no arguments were given, so the application starts normally.
            return true;
        }
    }
}
