namespace PDXplorerDB {
internal class DataSetManager {
 public System.Data.DataSet PackageDataSet {get;} = new();
 public string PackageGeneratedBy, PackageDocumentIdentifier, PDXpertPackageOwner, PackageContactName, PackageContactId, PackageType, PackageDataSource, PackageCopyright, PackageFileMD5Digest, SourceDirectoryFile, InnerDirectoryFile;
 public int PackageSequenceId; public long PackageFileBytes; public GeneratorClass PDXGeneratorClass;
 public bool LoadDataset(System.DateTime d, ICSharpCode.SharpZipLib.Zip.ZipFile z, ICSharpCode.SharpZipLib.Zip.ZipEntry e) => false;
 public int GetElementRowId(string t, int o) => -1;
}}
