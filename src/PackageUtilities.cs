/*
 * Finds entries in a zip package by case-insensitive suffix matching of normalized file tokens,
 * derives file names for extracted content, builds a short escaped tag from a generator name, and
 * handles file-system chores. PDXEntryFilename relies on PDXEntryEndsWith. Both it and
 * GetCleanFilename pass text through NormalizeFileToken first, so all name handling shares one
 * normalization. Deleting a file and creating a directory swallow their exceptions, logging them
 * or returning null. UserHasAvailableSpace builds on GetUserAvailableSpace.
 */
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.Win32;
using NLog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Windows;
using SaveFileDialog = Microsoft.Win32.SaveFileDialog;

namespace PDXplorerDB;

#nullable disable
internal class PackageUtilities
{
    #region Fields

    private static readonly Logger Log = LogManager.GetCurrentClassLogger();

    #endregion Fields

    #region Methods

    /// <summary>
    /// Tests each entry, in archive order, against up to four suffixes: identifier.referenceName,
    /// identifier.URI, the URI alone, then referenceName alone. The first entry that passes any
    /// test wins, so an early entry matching a weak test beats a later one matching a strong test.
    /// With no match the result is an empty string.
    /// </summary>
    internal static string PDXEntryFilename(ZipFile pdxPackage, string universalResourceIdentifier, string fileIdentifier, string referenceName)
    {
        foreach (ZipEntry entry in pdxPackage)
        {
            if (!string.IsNullOrWhiteSpace(fileIdentifier))
            {
                if (!string.IsNullOrWhiteSpace(referenceName)
                        && PDXEntryEndsWith(entry, $"{fileIdentifier}.{referenceName}"))
                    return entry.Name;

                if (PDXEntryEndsWith(entry, $"{fileIdentifier}.{NormalizeFileToken(universalResourceIdentifier)}"))
                    return entry.Name;
            }

            if (PDXEntryEndsWith(entry, NormalizeFileToken(universalResourceIdentifier)))
                return entry.Name;

            if (!string.IsNullOrWhiteSpace(referenceName)
                    && PDXEntryEndsWith(entry, NormalizeFileToken(referenceName)))
                return entry.Name;
        }
        return string.Empty;
    }

    /// <summary>
    /// Both sides are normalized, so "file:" prefixes and backslashes never block a match, and the
    /// test ignores case. An archiveFilename that normalizes to empty matches no entry.
    /// </summary>
    internal static bool PDXEntryEndsWith(ZipEntry entry, string archiveFilename)
    {
        var normalizedEntryName = NormalizeFileToken(entry.Name);
        var normalizedArchiveFilename = NormalizeFileToken(archiveFilename);
        // The length guard matters because EndsWith with an empty suffix is true for every entry.
        return normalizedArchiveFilename.Length > 0
            && normalizedEntryName.EndsWith(normalizedArchiveFilename, StringComparison.OrdinalIgnoreCase);
    }

    internal static string NormalizeFileToken(string s)
    {
        if (string.IsNullOrWhiteSpace(s))
            return string.Empty;

        s = s.Trim();

        if (s.StartsWith("file:///", StringComparison.OrdinalIgnoreCase))
            s = s.Substring(8);
        else if (s.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            s = s.Substring(7);

        // Backslash and single-slash forms are tested here, again longest first, so
        // "file:\\server" loses both backslashes.
        if (s.StartsWith("file:\\\\", StringComparison.OrdinalIgnoreCase))
            s = s.Substring(7);
        else if (s.StartsWith("file:\\", StringComparison.OrdinalIgnoreCase))
            s = s.Substring(6);
        else if (s.StartsWith("file:/", StringComparison.OrdinalIgnoreCase))
            s = s.Substring(6);

        s = s.Replace('\\', '/');
        return s;
    }

    /// <summary>
    /// Builds a tag shaped vendor.product_major-minor from a slash-separated generator name,
    /// shortening known vendor and product words to single letters; NotSpecified gives "nogen".
    /// Example: "Foo/Bar/10.2/1" becomes "foo.bar_10i2-1".
    /// </summary>
    internal static string GetSourceGeneratorUriSafe(GeneratorClass genClass, string genName)
    {
        if (genClass == GeneratorClass.NotSpecified)
            return "nogen";

        // "version" is removed before "ver" so that its leftover "sion" never remains.
        var prepName = genName
            .ToLower()
            .Replace("version", string.Empty)
            .Replace("ver.", string.Empty)
            .Replace("ver", string.Empty);
        // A name containing both of these vendor words but no slash is replaced by a fixed
        // four-part name, which the switch below turns into "l.r_0-0".
        if (prepName.Contains("conceptlogix") && prepName.Contains("aras") && !prepName.Contains("/"))
            prepName = "conceptlogix/aras/0/0";
        prepName = System.Text.RegularExpressions.Regex.Replace(prepName, "[^a-z0-9./]", string.Empty);

        var parts = new List<string>(4);
        parts = [.. prepName.ToString().Split('/')];

        // Names with fewer than four segments are padded at the front with the letter 'd' minus
        // the current count, so "tool" becomes a, b, c, tool and then "a.b_c-tool". Segments
        // beyond the fourth are ignored by the format.
        while (parts.Count < 4)
            parts.Insert(0, Convert.ToChar(Convert.ToByte('d') - parts.Count).ToString());
        // A version segment with any digit keeps only digits and dots, and the dots become 'i', so
        // "v10.2" gives "10i2"; a segment without digits stays as is.
        if (parts[2].Any(char.IsDigit))
            parts[2] = System.Text.RegularExpressions.Regex.Replace(parts[2], @"[^0-9.]", string.Empty).Replace(".", "i");
        if (parts[3].Any(char.IsDigit))
            parts[3] = System.Text.RegularExpressions.Regex.Replace(parts[3], @"[^0-9.]", string.Empty).Replace(".", "i");

        // Known vendor words map to one letter, sometimes along with the product word; unknown
        // vendors pass through unchanged.
        switch (parts[0])
        {
            case "sap":
            case "sapag":
                parts[0] = "p";
                break;

            case "dscsoftwareag":
                parts[0] = "d";
                break;

            case "activesensing":
            case "activesensinginc":
                parts[0] = "a";
                parts[1] = parts[1].Equals("pdxpert", StringComparison.OrdinalIgnoreCase) ? "t" : "r";
                break;

            case "agilesoftware":
            case "agile":
                parts[0] = "g";
                parts[1] = parts[1].Replace("agile", string.Empty);
                switch (parts[1])
                {
                    case "express":
                        parts[1] = "x";
                        break;

                    case "extract":
                        parts[1] = "e";
                        break;

                    case "onramp":
                        parts[1] = "o";
                        break;
                }
                break;

            case "aras":
                parts[0] = "r";
                parts[1] = parts[1] switch
                {
                    "aras" => "r",
                    "conceptlogix" => "l",
                    "minerva" => "m",
                    "minervagroup" => "g",
                    "minervagroupas" => "a",
                    _ => parts[1],
                };
                break;

            case "mastercontrol":
                parts[0] = "m";
                parts[1] = "q";
                break;

            case "arena":
            case "arenasolutions":
                parts[0] = "s";
                parts[1] = "s";
                break;

            case "conceptlogix":
                parts[0] = "l";
                parts[1] = "r";
                break;

            case "minerva":
            case "minervagroup":
            case "minervagroupas":
                parts[0] = "m";
                parts[1] = parts[1] switch
                {
                    "aras" => "r",
                    "minerva" => "m",
                    "minervagroup" => "g",
                    "minervagroupas" => "a",
                    _ => parts[1],
                };
                break;

            case "openvisionsoftware":
                parts[0] = "v";
                if (parts[1] == "pdxpro")
                    parts[1] = "p";
                break;

            case "oracle":
                parts[0] = "o";
                if (parts[1] == "extract")
                    parts[1] = "e";
                break;

            case "philipsmedizinsysteme":
            case "philipselectronicsnetherlands":
                parts[0] = "y";
                if (parts[1] == "hermes")
                    parts[1] = "h";
                else if (parts[1].Contains("inspector"))
                    parts[1] = "i";
                break;
        }

        // "software" is replaced after joining, so it shortens to "W" in any part, and then the
        // tag is URI-escaped.
        return Uri.EscapeDataString(string.Format("{0}.{1}_{2}-{3}", parts[0], parts[1], parts[2], parts[3])
            .Replace("software", "W"));
    }

    internal static string ResolveFilename(bool isPDXpertPackage, string universalResourceIdentifier, string fileIdentifier, string referenceName)
    {
        var universalCandidateFilename = GetCleanFilename(universalResourceIdentifier);
        if (!isPDXpertPackage || string.IsNullOrEmpty(referenceName))
        {
            if (string.IsNullOrWhiteSpace(fileIdentifier) || !universalCandidateFilename.StartsWith(fileIdentifier + "."))
                return universalCandidateFilename;

            return universalCandidateFilename.Substring(fileIdentifier.Length + 1);
        }
        else
            return GetCleanFilename(referenceName);
    }

    /// <summary>
    /// Every character that is invalid in a file name becomes '-'. On Windows that includes ':' and
    /// '/', so "C:\Docs\a.txt" ends up as "C--Docs-a.txt".
    /// </summary>
    internal static string GetCleanFilename(string candidateFilename)
    {
        var cleanFilename = NormalizeFileToken(candidateFilename);

        foreach (var invalidChar in Path.GetInvalidFileNameChars())
            cleanFilename = cleanFilename.Replace(invalidChar, '-');

        return cleanFilename;
    }

    /// <summary>
    /// Errors are logged by message only and not rethrown, so the caller cannot tell whether the
    /// file was removed.
    /// </summary>
    internal static void DeleteFullPathFile(string fullPathFilename)
    {
        try
        {
            if (!string.IsNullOrEmpty(fullPathFilename) && File.Exists(fullPathFilename))
                File.Delete(fullPathFilename);
        }
        catch (Exception ex)
        {
            Log.Error(ex.Message);
        }
    }

    /// <summary>
    /// An existing folder is returned without changing its permissions. A new folder gets an allow
    /// rule for the world SID (Everyone), covering read, write, append, delete and attribute
    /// rights, inherited by files and subfolders. Any exception yields null, even if the folder was
    /// already created.
    /// </summary>
    internal static DirectoryInfo CreateFullAccessDirectory(string fileFolder)
    {
        try
        {
            if (Directory.Exists(fileFolder))
                return new DirectoryInfo(fileFolder);
            else
            {
                DirectoryInfo dInfo = Directory.CreateDirectory(fileFolder);
                var dSecurity = dInfo.GetAccessControl();
                var sid = new System.Security.Principal.SecurityIdentifier(System.Security.Principal.WellKnownSidType.WorldSid, null);
                dSecurity.AddAccessRule(new FileSystemAccessRule(sid,
                    FileSystemRights.ReadData | FileSystemRights.WriteData | FileSystemRights.AppendData | FileSystemRights.ReadExtendedAttributes |
                    FileSystemRights.WriteExtendedAttributes | FileSystemRights.ExecuteFile | FileSystemRights.ReadAttributes |
                    FileSystemRights.WriteAttributes | FileSystemRights.Delete | FileSystemRights.ReadPermissions |
                    FileSystemRights.Synchronize, InheritanceFlags.ObjectInherit | InheritanceFlags.ContainerInherit,
                    PropagationFlags.None, AccessControlType.Allow));
                // The rule takes effect only once the modified security is written back here.
                dInfo.SetAccessControl(dSecurity);
                return dInfo;
            }
        }
        catch
        {
        }

        return null;
    }

    internal static bool UserHasAvailableSpace(string targetPath, long bytesNeeded, int minimumFreeDiskMB = 1)
    {
        // The reserve is in MiB. With the default of 1, a 10-byte request needs more than
        // 1,048,586 free bytes.
        return GetUserAvailableSpace(targetPath) > (bytesNeeded + minimumFreeDiskMB * 1024L * 1024);
    }

    /// <summary>
    /// Matches the drive by root string, such as "C:\", ignoring case. A relative path or a UNC
    /// path returns 0, so the space check fails.
    /// </summary>
    internal static long GetUserAvailableSpace(string targetPath)
    {
        foreach (DriveInfo drive in DriveInfo.GetDrives())
        {
            // Drives that are not ready are skipped, so a path on such a drive also yields 0.
            if (drive.IsReady && drive.Name.Equals(Path.GetPathRoot(targetPath), StringComparison.OrdinalIgnoreCase))
                return drive.AvailableFreeSpace;
        }

        return 0;
    }

    #endregion Methods
}
