/*
 * Command-line switches as bit flags; each member is a distinct power of two, so options combine
 * with bitwise OR into one value.
 */
using System;

namespace PDXplorerDB
{
  [Flags]
  public enum CommandLineOption
  {
    /// <summary>
    /// Zero means no switch is set; HasFlag(Empty) is always true, so test emptiness by equality.
    /// </summary>
    Empty = 0,
    CloseAppWhenDone = 1,
    MergeDb = 2,
    OpenSingleFile = 4,
    OpenTargetAtEnd = 8,
    ProcessSourceFolder = 16,
    QuietModeLog = 32,
    ReplaceExisting = 64,
    SaveAttachments = 128,
    SaveSql = 256,
    SaveSqlToPackage = 512,
    SaveXml = 1024,
    SetFreeDiskSpace = 2048,
    SetPassword = 4096,
    SetProcessTime = 8192,
    VerboseLog = 16384,
    Interactive = 32768,
    ShowWindow = 65536
  }
}
