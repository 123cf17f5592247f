/*
 * Holds the string and numeric constants the application shares: grid row limits, file names and
 * extensions, file dialog filters, composite-format patterns, folder and registry names, SQLite
 * table and column names, and the element and attribute names of the PDX XML package. Nothing here
 * executes; other code reads these values, so each string must match exactly the schema, XML name
 * or file layout it stands for. XML names are case-sensitive while SQLite identifiers are not, so
 * the capitalized column names and the camelCase XML names cannot stand in for each other. The
 * class ends with two long strings: a template for an encrypted package with numbered slots {0} to
 * {13}, and the bare DTD.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PDXplorerDB
{
    /// <summary>
    /// This static class defines the constants that are common to the PDXplorerDB software.
    /// </summary>
    public static class Const
    {
        #region Constants Definition

        // Application Option Constants
        public const int MaxGridRowsSmall = 8;
        /// <summary>
        /// The three grid limits double at each step, 8, 16 and 32, so Medium is twice Small and
        /// Large is four times Small.
        /// </summary>
        public const int MaxGridRowsMedium = 16;
        /// <summary>
        /// Large, at 32 rows, is the highest of the three row limits; no other row limit in this
        /// class exceeds it.
        /// </summary>
        public const int MaxGridRowsLarge = 32;

        // Database Constants

        /// <summary>
        /// The BillOfMaterialItem table is used for both Items and BillOfMaterialItems. Because the 
        /// primary key is a SQLite ROWID, which is a signed 64-bit integer, the BillOfMaterialItem_Id 
        /// column in the AddAttrIndex table is made a 53-bit non-signed integer by checking for 
        /// a non-negative value and masking off the upper 12 bits, providing a maximum value of 
        /// 1,048,575.  Therefore, make the MaXTableObjects constant a value of 1 million to provide 
        /// the total maximum number of objects in the database.
        /// </summary>
        public const int MaxTableObjects = 1000000;

        // Application Constants
        public const string AppInstallName = @"PDXplorerDB";
        /// <summary>
        /// Composite format with four slots: {0} is followed by a period, {2} sits inside the
        /// bracketed QTY label, and {3} comes after the colon. With 3, "PN-100", 2 and "Resistor"
        /// as arguments, string.Format yields "3. PN-100 [QTY 2]: Resistor".
        /// </summary>
        public const string BomTreeItem = "{0}. {1} [QTY {2}]: {3}";
        /// <summary>
        /// Same layout as BomTreeItem except that {0} is wrapped in angle brackets instead of being
        /// followed by a period; with the same arguments it yields "&lt;3&gt; PN-100 [QTY 2]:
        /// Resistor". The two patterns share slots {1} to {3}, so a change to the QTY part has to
        /// be made in both.
        /// </summary>
        public const string BomTreeItemArena = "<{0}> {1} [QTY {2}]: {3}";

        // Enumeration Constants
        public const string EnumClassChange = @"Change";
        /// <summary>
        /// Change here is the same text as TXChange, and File on the next line is the same text as
        /// RelationFile, so comparing a string with these values cannot tell which constant
        /// produced it.
        /// </summary>
        public const string EnumClassDocument = @"Document";
        public const string EnumClassFile = @"File";
        public const string EnumClassPart = @"Part";

        /// <summary>
        /// These three values are capitalized single words; under an ordinal comparison "filename"
        /// or "WEBLINK" would not match them.
        /// </summary>
        public const string EnumFileFilename = @"Filename";
        public const string EnumFileIncluded = @"Included";
        public const string EnumFileWeblink = @"Weblink";

        /// <summary>
        /// EnumYes and EnumNo spell exactly the two values the DTD allows for its Yes or No
        /// attributes, such as isFileIn, isTopLevel, isAlternate, isSerializationRequired and
        /// isCertificationRequired, so they can be written into XML as they are.
        /// </summary>
        public const string EnumNo = @"No";
        /// <summary>
        /// Other matches the last choice of many DTD enumerations; each enumeration that offers it
        /// also declares a companion attribute ending in Other on the same element, such as
        /// makeBuyOther or dataTypeOther, to hold the free-text value.
        /// </summary>
        public const string EnumOther = @"Other";
        public const string EnumYes = @"Yes";

        // File Constants
        public const string FileEncryptedPdx = "encrypted.pdx";
        /// <summary>
        /// The encrypted-package template writes this MIME type and the name encrypted.pdx as
        /// literal text, not through these constants, so editing FileEncryptedPdx or
        /// FileEncryptedPdxMime does not change that template; both places must be edited together.
        /// </summary>
        public const string FileEncryptedPdxMime = "application/octet-stream";
        /// <summary>
        /// Extensions carry their leading dot, the same form Path.GetExtension returns; for "a.pdx"
        /// it returns ".pdx", which matches here under an ordinal comparison only when the case
        /// also matches.
        /// </summary>
        public const string FileExtPDX = @".pdx";
        /// <summary>
        /// FileSQLiteQueryDb and FileSQLiteWorkingDb both end in this text but spell it out, so
        /// changing this constant does not change them.
        /// </summary>
        public const string FileExtSQLite = @".sqlite";
        /// <summary>
        /// FilePdxXml ends in the same text but spells it out, so the two do not change together.
        /// </summary>
        public const string FileExtXML = @".xml";
        /// <summary>
        /// Dialog filters are description and pattern pairs joined by the pipe character, the
        /// format the Windows Forms and WPF file dialogs expect in their Filter property; this
        /// string is one pair that matches every file.
        /// </summary>
        public const string FileFilterAllFiles = "All Files (*.*)|*.*";
        /// <summary>
        /// One pair: the text before the pipe is what the user sees, *.csv after it is the pattern,
        /// which is the same text as FileWildcardCSV but written out here.
        /// </summary>
        public const string FileFilterCSVFiles = "CSV UTF-8 (Comma delimited) (*.csv)|*.csv";
        /// <summary>
        /// Two pairs in one string, so the dialog lists PDX packages first and all files second;
        /// FilterIndex is one-based, so index 1 selects the PDX pair.
        /// </summary>
        public const string FileFilterPDXFiles = "PDX Package (*.pdx)|*.pdx|All files (*.*)|*.*";
        /// <summary>
        /// Three slots with no separator before {2}: with "report", 1 and ".pdf" the result is
        /// "report-Conflict(1).pdf", so {2} must bring its own dot, as the extension constants
        /// above do.
        /// </summary>
        public const string FilenameHasConflict = "{0}-Conflict({1}){2}";
        /// <summary>
        /// Ends in the same text as FileExtXML but spells it out, so changing one does not change
        /// the other.
        /// </summary>
        public const string FilePdxXml = @"pdx.xml";
        /// <summary>
        /// Starts with the same PDXplorer prefix as FileSQLiteWorkingDb and ends in .sqlite, so a
        /// wildcard such as PDXplorer*.sqlite matches this name and every working database name
        /// alike.
        /// </summary>
        public const string FileSQLiteQueryDb = @"PDXplorerQueries.sqlite";
        public const string FileSQLiteQueryDbCopied = "Copied {0}, user_version={1}";
        /// <summary>
        /// Same two slots and layout as the Copied message, so the two texts differ only in their
        /// first word.
        /// </summary>
        public const string FileSQLiteQueryDbArchived = "Archived {0}, user_version={1}";
        /// <summary>
        /// Begins with a hyphen and puts a literal v between {0} and {1}, with {2} appended
        /// directly; given "x", 3 and FileExtSQLite it yields "-xv3.sqlite".
        /// </summary>
        public const string FileSQLiteQueryDbNameOld = "-{0}v{1}{2}";
        /// <summary>
        /// Three slots joined by hyphens inside a fixed prefix and suffix, with no hyphen between
        /// PDXplorer and {0}; with "A", "B" and "C" the name is "PDXplorerA-B-C.sqlite".
        /// </summary>
        public const string FileSQLiteWorkingDb = "PDXplorer{0}-{1}-{2}.sqlite";
        /// <summary>
        /// The same *.csv text appears after the pipe in FileFilterCSVFiles, written out there, so
        /// the two must be changed together.
        /// </summary>
        public const string FileWildcardCSV = @"*.csv";
        /// <summary>
        /// Equals "*" followed by FileExtPDX; FileFilterPDXFiles repeats the same text in its first
        /// pair.
        /// </summary>
        public const string FileWildcardPDX = @"*.pdx";
        public const string FileURIPrefix = @"file://";

        // Font Constants
        public const string FilterTextboxTag = "{0}_FilterTextBox:{1}:{2}";
        /// <summary>
        /// Folder names hold no path separators, so each needs a base path, such as Path.Combine
        /// would join, before it names a real location.
        /// </summary>
        public const string FolderLogs = @"Logs";
        public const string FolderQuery = @"QueryDB";
        public const string FolderWorking = @"Working";
        public const string FolderTempView = @"PdxPkgTmp";
        /// <summary>
        /// A font family name with its spaces; in WPF and Windows Forms an unknown family name
        /// falls back to another font instead of raising an error, so a typo here shows up only as
        /// changed glyphs.
        /// </summary>
        public const string FontFamilySymbol = @"Segoe UI Symbol";

        // DateTime Constants
        public const string ISODateTimeLong = @"yyyy-MM-ddTHH:mm:ss";
        /// <summary>
        /// Both patterns use .NET custom date and time letters: yyyy year, MM month, dd day, HH
        /// 24-hour, mm minutes, ss seconds, with T copied as a literal. The long form is 19
        /// characters and its colons follow the culture's time separator, so it needs
        /// CultureInfo.InvariantCulture to always give colons. The short form is 15 digits and T
        /// with no separators, so it is legal in Windows file names and sorts in time order as
        /// plain text. Neither form carries fractional seconds or a time-zone offset.
        /// </summary>
        public const string ISODateTimeShort = @"yyyyMMddTHHmmss";

        // Name Constants
        public const string NameSuffixDataGrid = @"_DataGrid";
        /// <summary>
        /// Appending this to a table name gives its key column: "ItemMaster" plus "_Id" is
        /// CItemMasterId, "Metrics" plus "_Id" is CMetricId, and every CD constant below is a TX
        /// element name plus this suffix.
        /// </summary>
        public const string NameSuffixId = @"_Id";
        /// <summary>
        /// Joined after a base name the same way as NameSuffixDataGrid: "ItemMaster" plus "_Panel"
        /// gives "ItemMaster_Panel".
        /// </summary>
        public const string NameSuffixPanel = @"_Panel";
        /// <summary>
        /// Has no underscore and starts with a capital, so it joins directly onto a camelCase
        /// prefix: "item" plus this text is CXItemUniqueIdentifier, and the same holds for contact,
        /// manufacturerPart, supplierPart, packaging and billOfMaterialItem.
        /// </summary>
        public const string NameSuffixUniqueId = "UniqueIdentifier";
        /// <summary>
        /// This path and the Windows version path lie under HKEY_LOCAL_MACHINE; the
        /// HKEY_CURRENT_USER note further down covers only the constants after it. In the .NET
        /// Framework 4 Full key the Release value is a DWORD whose number identifies the installed
        /// 4.x release.
        /// </summary>
        public const string RegistryHKLMSoftwareDotNetVersion = @"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full";
        /// <summary>
        /// Release is a value name inside the key above, not a subkey, so it fits
        /// RegistryKey.GetValue rather than OpenSubKey.
        /// </summary>
        public const string RegistryHKLMSoftwareDotNetVersionSubkey = @"Release";
        /// <summary>
        /// The verbatim @ string keeps each backslash as a single character, which is the separator
        /// form the registry API expects in key paths.
        /// </summary>
        public const string RegistryHKLMSoftwareWindowsVersion = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion";
        /// <summary>
        /// ProductName is a string value in the CurrentVersion key holding the Windows edition's
        /// display name; like the Release constant, it names a value rather than a key.
        /// </summary>
        public const string RegistryHKLMSoftwareWindowsVersionSubkey = @"ProductName";

        // Windows Registry Constants - NOTE: These are all under HKEY_CURRENT_USER
        public const string RegistryHKCUSoftwarePDXplorer = @"Software\PDXplorerDB";
        /// <summary>
        /// AppRelease is the same text as CAppRelease and CAboutAppRelease; as with the HKLM pairs,
        /// it names a value inside the key above.
        /// </summary>
        public const string RegistryHKCUSoftwarePDXplorerSubkey = @"AppRelease";

        public const string TopLevelItemsTree = "TopLevelItemsTree";
        /// <summary>
        /// Started as a process with a folder or file path as its argument, explorer.exe opens that
        /// location in File Explorer; the bare name relies on the Windows directory being on the
        /// search path.
        /// </summary>
        public const string WindowsFileExplorerExe = @"explorer.exe";

        // Table, Column, and Constraint Constants

        // Generic Columns
        public const string TAddAttrIndex = @"AddAttrIndex";
        /// <summary>
        /// Jump_Id and Parent_Id end in NameSuffixId like the table key columns, so any code that
        /// picks out key columns by that suffix picks these up as well.
        /// </summary>
        public const string CJumpId = @"Jump_Id";
        /// <summary>
        /// CParentId and CChildId form a pair spelled Parent_Id and Child_Id.
        /// </summary>
        public const string CParentId = @"Parent_Id";
        /// <summary>
        /// Value is capitalized while the XML attribute constant CXValue is lowercase; SQLite
        /// matches the two as one column name, but XML treats them as different attributes.
        /// </summary>
        public const string CValue = @"Value";

        /// <summary>
        /// BillOfMaterialItem table, a.k.a. "BOM" view.
        /// </summary>
        public const string TBomRefDes = @"BomRefDes";
        /// <summary>
        /// Same string as CDBillOfMaterialItemId, so a column read from either constant names the
        /// same SQLite column.
        /// </summary>
        public const string CBomRefDesItemId = @"BillOfMaterialItem_Id";
        /// <summary>
        /// Same RefDes text as CRowRefDes in the ItemRelation group.
        /// </summary>
        public const string CBomRefDesRowSet = @"RefDes";

        /// <summary>
        /// ItemMaster table, a.k.a. "PIM" view. It combines attributes 
        /// from the Item and ManufacturerPart tables.
        /// </summary>
        public const string TItemMaster = @"ItemMaster";
        /// <summary>
        /// Package_Id follows the _Id suffix rule but matches no table constant in this class; the
        /// only package table constant is PackageInfo, whose key is PackageInfo_Id.
        /// </summary>
        public const string CElementName = @"ElementName";
        /// <summary>
        /// Equals TItemMaster plus NameSuffixId.
        /// </summary>
        public const string CItemMasterId = @"ItemMaster_Id";
        public const string CPackageId = @"Package_Id";

        // Combination attributes from Item and ManufacturerPart List 
        public const string COwnerId = "Owner_Id";
        /// <summary>
        /// Most of these base names come back in ItemRelation with a prefix joined directly: Change
        /// plus Type is CChangeType, Parent plus Class is CParentClass, Child plus Owner is
        /// CChildOwner.
        /// </summary>
        public const string CClass = @"Class";
        public const string COwner = @"Owner";
        public const string CType = @"Type";
        public const string CNumber = @"Number";
        /// <summary>
        /// Revision has no Parent or Child form: those groups use ParentIteration and
        /// ChildIteration in its place, so renaming Revision does not carry over to them.
        /// </summary>
        public const string CRevision = @"Revision";
        public const string CLifecycle = @"Lifecycle";
        /// <summary>
        /// Status and StatusDate with the Change prefix are CChangeStatus and CChangeStatusDate.
        /// </summary>
        public const string CStatus = @"Status";
        public const string CStatusDate = @"StatusDate";
        /// <summary>
        /// Capitalized column name, distinct from the lowercase XML attribute CXDescription; only
        /// SQLite treats the two as the same name.
        /// </summary>
        public const string CDescription = @"Description";
        public const string CSummary = @"Summary";
        public const string CUnit = @"Unit";

        // ItemMaster Reference Attributes
        public const string CIsTopLevel = @"IsTopLevel";
        public const string CTokens = @"Tokens";

        /// <summary>
        /// ItemRelation table, a.k.a. "PIER" view. It combines attributes from 
        /// the Change, ManufactuerPart, SupplierPart, BillOfMaterial, BillOfMaterialItem, 
        /// and AffectedItem tables.
        /// </summary>
        public const string TItemRelation = @"ItemRelation";

        // Attributes-groups from Change List 
        public const string CChangeId = @"Change_Id";
        /// <summary>
        /// Change_Id keeps the underscore of the key columns, while the descriptive Change columns
        /// join the prefix directly, as in ChangeType.
        /// </summary>
        public const string CChangeType = @"ChangeType";
        public const string CChangeSubType = @"ChangeSubType";
        public const string CChangeNumber = @"ChangeNumber";
        public const string CChangeStatus = @"ChangeStatus";
        /// <summary>
        /// Capitalized form of the XML attribute name in CXChangeStatusDate; the two differ only in
        /// their first letter.
        /// </summary>
        public const string CChangeStatusDate = @"ChangeStatusDate";
        /// <summary>
        /// ChangeDescription is "Change" joined to CDescription.
        /// </summary>
        public const string CChangeDescription = @"ChangeDescription";

        // Attributes-groups from Parent Item or ManufacturerPart 
        public const string CParentPackageId = @"ParentPackage_Id";
        /// <summary>
        /// ParentPackage_Id and ChildPackage_Id are CPackageId with a Parent or Child prefix joined
        /// before it.
        /// </summary>
        public const string CParentClass = @"ParentClass";
        public const string CParentOwner = @"ParentOwner";
        public const string CParentType = @"ParentType";
        public const string CParentNumber = @"ParentNumber";
        public const string CParentIteration = @"ParentIteration";
        public const string CParentDescription = @"ParentDescription";

        // Relationship Attributes 
        public const string CRelationId = @"Relation_Id";
        /// <summary>
        /// RelationRowSort and MarkupRowSort share the RowSort ending but belong to different
        /// groups, relation and markup.
        /// </summary>
        public const string CRelationRowSort = @"RelationRowSort";
        public const string CRelationLabel = @"RelationLabel";
        public const string RelationFile = @"File";
        /// <summary>
        /// BOM is written in capitals, unlike the other relation values, so an ordinal comparison
        /// with "Bom" fails.
        /// </summary>
        public const string RelationBOM = @"BOM";
        public const string RelationReference = @"Reference";
        public const string RelationSource = @"Source";
        /// <summary>
        /// MarkupFile, MarkupBOM and MarkupSource are "Markup" joined to RelationFile, RelationBOM
        /// and RelationSource; RelationReference has no Markup form.
        /// </summary>
        public const string RelationMarkupFile = @"MarkupFile";
        public const string RelationMarkupBOM = @"MarkupBOM";
        public const string RelationMarkupSource = @"MarkupSource";

        // Attribute-groups from Child Item or ManufacturerPart 
        public const string CChildId = @"Child_Id";
        /// <summary>
        /// The Child group mirrors the Parent group name for name, including Iteration in place of
        /// Revision, and Child_Id pairs with Parent_Id in CParentId.
        /// </summary>
        public const string CChildPackageId = @"ChildPackage_Id";
        public const string CChildClass = @"ChildClass";
        public const string CChildOwner = @"ChildOwner";
        public const string CChildType = @"ChildType";
        public const string CChildNumber = @"ChildNumber";
        public const string CChildIteration = @"ChildIteration";
        public const string CChildDescription = @"ChildDescription";

        // ItemRelation Attributes 
        public const string CRowSequence = @"RowSequence";
        /// <summary>
        /// The value is Quantity without the Row prefix the constant name suggests, while RowNote
        /// and RowSequence keep it; SQL built from the constant is unaffected, but SQL typed by
        /// hand must use Quantity.
        /// </summary>
        public const string CRowQuantity = @"Quantity";
        public const string CRowNote = @"RowNote";
        /// <summary>
        /// Same RefDes text as CBomRefDesRowSet, so a query that joins BomRefDes and ItemRelation
        /// has to qualify this column with its table name, or SQLite reports an ambiguous column.
        /// </summary>
        public const string CRowRefDes = @"RefDes";
        /// <summary>
        /// Column form of the XML attribute named in CXIsFileIn; the DTD limits that attribute to
        /// Yes or No, the words EnumYes and EnumNo spell.
        /// </summary>
        public const string CIsFileIn = @"IsFileIn";
        /// <summary>
        /// Markup_Id, MarkupRowSort and MarkupCode are the markup columns; the XML attribute
        /// globalMarkupTypeCode, named in CXGlobalMarkupTypeCode, allows only Add, Modify, Delete
        /// and NoChange.
        /// </summary>
        public const string CMarkupId = @"Markup_Id";
        public const string CMarkupRowSort = @"MarkupRowSort";
        public const string CMarkupCode = @"MarkupCode";

        // User controlled options table
        public const string TPackageInfo = @"PackageInfo";

        // Package Main and About table columns
        public const string CAppRelease = @"AppRelease";

        /// <summary>
        /// PackageInfo table - used to gather all the key information about the package.
        /// </summary>

        // Package table columns
        public const string CDatasetBeginDateTime = @"DatasetBeginDateTime";

        /// <summary>
        /// Total elapsed time in microseconds for performing dataset OutputImportedData.
        /// </summary>
        public const string CDatasetEndElapsed = @"DatasetEndElapsed";

        /// <summary>
        /// Elapsed time in microseconds to insert element.
        /// </summary>
        public const string CDatabaseEndElapsed = @"DatabaseEndElapsed";
        /// <summary>
        /// Like the rest of the PackageInfo names here, this is a capitalized column name; the root
        /// element's thisDocumentIdentifier attribute uses the same words with a different prefix
        /// and case.
        /// </summary>
        public const string CDocumentIdentifier = @"DocumentIdentifier";
        public const string CGeneratedBy = @"GeneratedBy";
        /// <summary>
        /// The value spells Filename with a lowercase n although the constant says FileName; SQLite
        /// ignores the difference, but an ordinal string comparison must use ImportFilename.
        /// </summary>
        public const string CImportFileName = @"ImportFilename";
        public const string CImportFileBytes = @"ImportFileBytes";
        /// <summary>
        /// An MD5 digest is 128 bits, which is 16 bytes, or 32 characters when written in
        /// hexadecimal.
        /// </summary>
        public const string CImportFileMD5 = @"ImportFileMD5";
        public const string CImportStatus = @"ImportStatus";
        /// <summary>
        /// PackageInfo_Id equals TPackageInfo plus NameSuffixId.
        /// </summary>
        public const string CPackageInfoId = @"PackageInfo_Id";
        public const string CPackageOwner = @"PackageOwner";
        public const string CSchemaVersion = @"SchemaVersion";
        public const string CSignatureStatus = @"SignatureStatus";

        /// <summary>
        /// Metrics table, only a single record, accumulated as the package's tables are created from the PDX file.
        /// </summary>
        public const string TMetrics = @"Metrics";
        /// <summary>
        /// Metrics_Id equals TMetrics plus NameSuffixId, though this constant is named CMetricId in
        /// the singular.
        /// </summary>
        public const string CMetricId = @"Metrics_Id";
        /// <summary>
        /// Yes and No in these names are the two values the DTD allows for isFileIn, the same words
        /// as EnumYes and EnumNo; each group has a Count and a Bytes column.
        /// </summary>
        public const string CMetricsFileInYesCount = @"MetricsFileInYesCount";
        public const string CMetricsFileInYesBytes = @"MetricsFileInYesBytes";
        public const string CMetricsFileInNoCount = @"MetricsFileInNoCount";
        public const string CMetricsFileInNoBytes = @"MetricsFileInNoBytes";
        /// <summary>
        /// The Total pair makes the set six columns: Count and Bytes for each of the Yes, No and
        /// Total groups.
        /// </summary>
        public const string CMetricsTotalCount = @"MetricsTotalCount";
        public const string CMetricsTotalBytes = @"MetricsTotalBytes";

        // Record (table row) counters

        /// <summary>
        /// Total number of additional attributes records created.
        /// </summary>
        public const string CMetricsAdditionalAttributeCount = @"MetricsAdditionalAttributeCount";

        /// <summary>
        /// Total number of affected item records created.
        /// </summary>
        public const string CMetricsAffectedItemCount = @"MetricsAffectedItemCount";

        /// <summary>
        /// Total number of bill of material item records created.
        /// </summary>
        public const string CMetricsBillOfMaterialItemCount = @"MetricsBillOfMaterialItemCount";

        /// <summary>
        /// Total number of change records created.
        /// </summary>
        public const string CMetricsChangeCount = @"MetricsChangeCount";

        /// <summary>
        /// Total number of contact records created.
        /// </summary>
        public const string CMetricsContactCount = @"MetricsContactCount";

        /// <summary>
        /// Total number of item records created.
        /// </summary>
        public const string CMetricsItemCount = @"MetricsItemCount";

        /// <summary>
        /// Total number of manufacturer part records created.
        /// </summary>
        public const string CMetricsManufacturerPartCount = @"MetricsManufacturerPartCount";

        /// <summary>
        /// About table columns
        /// </summary>
        public const string TAboutApplication = @"About";
        /// <summary>
        /// About_Id equals TAboutApplication plus NameSuffixId; the table constant is named
        /// AboutApplication but holds only About, so the key name follows the value, not the
        /// constant's name.
        /// </summary>
        public const string CAboutId = @"About_Id";
        public const string CAboutAppName = @"Application";
        /// <summary>
        /// The same AppRelease text as CAppRelease and the HKCU subkey constant, so one string
        /// serves all three.
        /// </summary>
        public const string CAboutAppRelease = @"AppRelease";
        public const string CAboutBuildDate = @"BuildDate";
        public const string CAboutCopyright = @"Copyright";
        public const string CAboutLicenseFolder = @"SoftwareLicenses";
        public const string CAboutSQLiteVersion = @"SQLiteVersion";

        /// <summary>
        /// Temporary tables, used for SELECT * and SELECT COUNT queries for quick display
        /// of the PdxPkgTmp file's tables for quick view or query.
        /// </summary>
        public const string TmpAppearsOn = @"AppearsOn";
        /// <summary>
        /// Tmp names are bare table names with no prefix marking them as temporary; none of them
        /// equals a T table constant, so they do not clash with AddAttrIndex, BomRefDes,
        /// ItemMaster, ItemRelation, PackageInfo, Metrics or About.
        /// </summary>
        public const string TmpAttachedTo = @"AttachedTo";
        public const string TmpContactFor = @"ContactFor";
        public const string TmpFileSave = @"FileSave";
        public const string TmpFileView = @"FileView";
        public const string TmpQuery = @"Query";
        /// <summary>
        /// Query_Id equals TmpQuery plus NameSuffixId.
        /// </summary>
        public const string TmpQueryId = @"Query_Id";
        public const string TmpResult = @"Result";
        /// <summary>
        /// REFERENCES is an SQL keyword, so writing this table name in double quotes keeps SQL that
        /// names it unambiguous; the text is also the tail of CAGroupReferences, but the two are
        /// separate strings.
        /// </summary>
        public const string TmpReferences = @"References";

        /// <summary>
        /// XML Standards Constants
        /// 
        /// XML Attributes 
        /// </summary>

        /// <summary>
        /// For ApproverInfo, in Change table. 
        /// </summary>
        public const string CAApprovalGroup = @"approvalGroup";
        /// <summary>
        /// Like all the CA names these are camelCase, and none of them is declared as an attribute
        /// in the DTD strings at the end of this class; a document that validates against that DTD
        /// can hold them only as text, such as the free CDATA name of an AdditionalAttribute.
        /// </summary>
        public const string CAApprovalSequence = @"approvalSequence";
        /// <summary>
        /// beginLabel pairs with endLabel in CAEndLabel.
        /// </summary>
        public const string CABeginLabel = @"beginLabel";

        /// <summary>
        /// For ContactInfo, in Item or ManufacturerPart table. 
        /// </summary>
        public const string CABomTypeCode = @"bomTypeCode";

        /// <summary>
        /// For ContactInfo, in Contact table. 
        /// </summary>
        public const string CAContactClassificationCode = @"contactClassificationCode";
        public const string CAEndLabel = @"endLabel";
        public const string CAGlobalTradeIdentificationNumber = @"globalTradeIdentificationNumber";

        /// <summary>
        /// For Attachment records, in Item or ManufactuerPart 
        /// </summary>
        public const string CAFileHash = @"fileHash";
        /// <summary>
        /// organization and organizationContactUniqueIdentifier pair a name with an identifier the
        /// way the DTD pairs ownerName with ownerContactUniqueIdentifier.
        /// </summary>
        public const string CAOrganization = @"organization";
        public const string CAOrganizationContactUniqueIdentifier = @"organizationContactUniqueIdentifier";
        public const string CAPartHandlingStorageCategory = @"partHandlingStorageCategory";
        public const string CAPartRecoveryMethod = @"partRecoveryMethod";
        public const string CAReleasingChangeNotice = @"releasingChangeNotice";

        /// <summary>
        /// PDX XML Namespace and AdditionalAttributes Group Names 
        /// </summary>
        public const string CAGroupDigests = @"Digests";
        /// <summary>
        /// Group names have to match the required groupLabel of an AdditionalAttributes element
        /// character for character; three carry the dotted PDXpert. prefix while Digests has none,
        /// and the encrypted-package template writes its own label, Encryption, which has no
        /// constant here.
        /// </summary>
        public const string CAGroupAttributes = @"PDXpert.Attributes";
        public const string CAGroupCustom = @"PDXpert.Custom";
        public const string CAGroupMaterials = @"PDXpert.Materials";
        public const string CAGroupReferences = @"PDXpert.References";

        /// <summary>
        /// XML Data Column Constants 
        /// </summary>
        public const string CDAdditionalAttributeId = @"AdditionalAttribute_Id";
        /// <summary>
        /// Every CD value is a TX element name plus NameSuffixId, for example AdditionalAttribute
        /// plus _Id; the singular and plural elements therefore give distinct columns,
        /// AdditionalAttribute_Id and AdditionalAttributes_Id.
        /// </summary>
        public const string CDAdditionalAttributesId = @"AdditionalAttributes_Id";
        public const string CDAffectedItemId = @"AffectedItem_Id";
        public const string CDApprovedManufacturerListItemId = @"ApprovedManufacturerListItem_Id";
        public const string CDApprovedManufacturerListMarkupId = @"ApprovedManufacturerListMarkup_Id";
        public const string CDApprovedManufacturerListMarkupRowNewId = @"ApprovedManufacturerListMarkupRowNew_Id";
        public const string CDAttachmentId = @"Attachment_Id";
        public const string CDAttachmentMarkupId = @"AttachmentMarkup_Id";
        public const string CDAttachmentMarkupRowNewId = @"AttachmentMarkupRowNew_Id";
        public const string CDAttachmentMarkupRowOldId = @"AttachmentMarkupRowOld_Id";
        public const string CDAttachmentsId = @"Attachments_Id";
        /// <summary>
        /// BillOfMaterialItem_Id is the same text as CBomRefDesItemId.
        /// </summary>
        public const string CDBillOfMaterialItemId = @"BillOfMaterialItem_Id";
        public const string CDBillOfMaterialMarkupId = @"BillOfMaterialMarkup_Id";
        public const string CDBillOfMaterialMarkupRowNewId = @"BillOfMaterialMarkupRowNew_Id";
        public const string CDContactId = @"Contact_Id";
        public const string CDItemId = @"Item_Id";
        public const string CDManufacturerPartId = @"ManufacturerPart_Id";
        /// <summary>
        /// Keeps the lowercase e and capital X of the root element name, and must match
        /// TXProductDataeXchangePackage exactly for the _Id rule to hold.
        /// </summary>
        public const string CDProductDataeXchangePackageId = @"ProductDataeXchangePackage_Id";
        /// <summary>
        /// Built from the plural container element, not from ReferenceDesignator.
        /// </summary>
        public const string CDReferenceDesignatorsId = @"ReferenceDesignators_Id";

        /// <summary>
        /// PDX XML Elements 
        /// </summary>
        public const string TXAdditionalAttribute = @"AdditionalAttribute";
        /// <summary>
        /// AdditionalAttributes is the container and requires groupLabel; the DTD allows it zero or
        /// more times as the first child of many elements, including the root, Item, Change,
        /// Contact and Attachment, and each holds one or more AdditionalAttribute.
        /// </summary>
        public const string TXAdditionalAttributes = @"AdditionalAttributes";
        /// <summary>
        /// AffectedItem requires itemIdentifier, newRevision, effectiveDate and obsoleteDate, and
        /// its optional markups must come in the order BOM, AML, attachment.
        /// </summary>
        public const string TXAffectedItem = @"AffectedItem";
        /// <summary>
        /// AffectedItems holds one or more AffectedItem and appears only inside Change, as its last
        /// optional child.
        /// </summary>
        public const string TXAffectedItems = @"AffectedItems";
        /// <summary>
        /// AlternateIdentifier is EMPTY, so all its data sits in its alternateIdentifierNumber and
        /// description attributes.
        /// </summary>
        public const string TXAlternateIdentifier = @"AlternateIdentifier";
        /// <summary>
        /// AlternateIdentifiers appears as the last child of Item, ManufacturerPart,
        /// ApprovedManufacturerListItem and ApprovedSupplierListItem.
        /// </summary>
        public const string TXAlternateIdentifiers = @"AlternateIdentifiers";
        /// <summary>
        /// AlternateItem requires itemUniqueIdentifier as an IDREF, so a valid document must
        /// contain an element whose ID has that value, such as an Item.
        /// </summary>
        public const string TXAlternateItem = @"AlternateItem";
        /// <summary>
        /// AlternateItems appears in both BillOfMaterialItem and Item.
        /// </summary>
        public const string TXAlternateItems = @"AlternateItems";
        /// <summary>
        /// ApprovedManufacturerList is an optional child of Item, right after BillOfMaterial, and
        /// holds one or more ApprovedManufacturerListItem.
        /// </summary>
        public const string TXApprovedManufacturerList = @"ApprovedManufacturerList";
        /// <summary>
        /// ApprovedManufacturerListItem also appears, exactly one at a time, inside the RowOld and
        /// RowNew markup elements.
        /// </summary>
        public const string TXApprovedManufacturerListItem = @"ApprovedManufacturerListItem";
        /// <summary>
        /// Each ApprovedManufacturerListMarkup holds an optional RowOld followed by an optional
        /// RowNew and requires a globalMarkupTypeCode; the BOM and attachment markups follow the
        /// same pattern.
        /// </summary>
        public const string TXApprovedManufacturerListMarkup = @"ApprovedManufacturerListMarkup";
        public const string TXApprovedManufacturerListMarkupRowNew = @"ApprovedManufacturerListMarkupRowNew";
        public const string TXApprovedManufacturerListMarkupRowOld = @"ApprovedManufacturerListMarkupRowOld";
        /// <summary>
        /// ApprovedManufacturerListMarkups sits inside AffectedItem, after BillOfMaterialMarkups
        /// and before AttachmentMarkups.
        /// </summary>
        public const string TXApprovedManufacturerListMarkups = @"ApprovedManufacturerListMarkups";
        /// <summary>
        /// ApprovedSupplierList belongs to ManufacturerPart, not Item, and holds one or more
        /// ApprovedSupplierListItem.
        /// </summary>
        public const string TXApprovedSupplierList = @"ApprovedSupplierList";
        public const string TXApprovedSupplierListItem = @"ApprovedSupplierListItem";
        /// <summary>
        /// Each Approver requires approverName and globalApproverTypeCode, and Approvers, inside
        /// Change, holds one or more of them.
        /// </summary>
        public const string TXApprover = @"Approver";
        public const string TXApprovers = @"Approvers";
        /// <summary>
        /// AsBuiltProduct is the root's last child and may repeat; it requires
        /// globalProductIdentifier and asBuiltProductQuantity, and lists ProductInstance elements
        /// before its AdditionalAttributes, the reverse of the order other elements use.
        /// </summary>
        public const string TXAsBuiltProduct = @"AsBuiltProduct";
        /// <summary>
        /// Attachment requires universalResourceIdentifier and limits isFileIn to Yes or No;
        /// fileSize and checkSum are plain CDATA, so the DTD checks neither the number format nor
        /// the hash.
        /// </summary>
        public const string TXAttachment = @"Attachment";
        public const string TXAttachmentMarkup = @"AttachmentMarkup";
        public const string TXAttachmentMarkupRowNew = @"AttachmentMarkupRowNew";
        public const string TXAttachmentMarkupRowOld = @"AttachmentMarkupRowOld";
        public const string TXAttachmentMarkups = @"AttachmentMarkups";
        /// <summary>
        /// Attachments appears in the root, Change, Contact, Item, ManufacturerPart and
        /// SupplierPart; the encrypted-package template places it at the root for its one file.
        /// </summary>
        public const string TXAttachments = @"Attachments";
        /// <summary>
        /// BillOfMaterial is an optional child of Item holding one or more BillOfMaterialItem; a
        /// BillOfMaterialItem contains no BillOfMaterial, so each list has a single level in the
        /// XML.
        /// </summary>
        public const string TXBillOfMaterial = @"BillOfMaterial";
        /// <summary>
        /// BillOfMaterialItem refers to its component through the IDREF
        /// billOfMaterialItemUniqueIdentifier and may hold ReferenceDesignators, AlternateItems and
        /// SerialNumbers in that order.
        /// </summary>
        public const string TXBillOfMaterialItem = @"BillOfMaterialItem";
        public const string TXBillOfMaterialMarkup = @"BillOfMaterialMarkup";
        public const string TXBillOfMaterialMarkupRowNew = @"BillOfMaterialMarkupRowNew";
        public const string TXBillOfMaterialMarkupRowOld = @"BillOfMaterialMarkupRowOld";
        public const string TXBillOfMaterialMarkups = @"BillOfMaterialMarkups";
        /// <summary>
        /// Change requires only changeNumber, and its children come in the fixed order
        /// AdditionalAttributes, History, Attachments, Approvers, AffectedItems.
        /// </summary>
        public const string TXChange = @"Change";
        /// <summary>
        /// ChangeHistory belongs to Item and lists ChangeHistoryItem entries, each requiring
        /// changeNumber.
        /// </summary>
        public const string TXChangeHistory = @"ChangeHistory";
        public const string TXChangeHistoryItem = @"ChangeHistoryItem";
        /// <summary>
        /// Changes follows Items among the root's optional children.
        /// </summary>
        public const string TXChanges = @"Changes";
        /// <summary>
        /// Characteristics requires category and orders its children Measured, Ranged, Enumerated,
        /// then Textual; a Textual entry placed before a Measured one fails validation.
        /// </summary>
        public const string TXCharacteristics = @"Characteristics";
        /// <summary>
        /// Configuration, Lot, WorkOrder, Packaging and Process are EMPTY children of
        /// ProductInstance and must appear in that order.
        /// </summary>
        public const string TXConfiguration = @"Configuration";
        /// <summary>
        /// Contact requires contactName, contactIdentifier and the ID contactUniqueIdentifier,
        /// which IDREF attributes such as ownerContactUniqueIdentifier can point to.
        /// </summary>
        public const string TXContact = @"Contact";
        /// <summary>
        /// ContactRoles requires groupLabel and holds ContactRole elements, each of which holds
        /// GroupRole elements.
        /// </summary>
        public const string TXContactRole = @"ContactRole";
        public const string TXContactRoles = @"ContactRoles";
        /// <summary>
        /// Contacts comes after Attachments and before AsBuiltProduct among the root's children.
        /// </summary>
        public const string TXContacts = @"Contacts";
        public const string TXEnumeratedCharacteristic = @"EnumeratedCharacteristic";
        /// <summary>
        /// GroupRole requires role and isAlternate, the latter Yes or No.
        /// </summary>
        public const string TXGroupRole = @"GroupRole";
        /// <summary>
        /// History holds HistoryItem entries, each requiring modificationDate, action and userName;
        /// it appears in the root, Change, Contact, Item, ManufacturerPart and SupplierPart.
        /// </summary>
        public const string TXHistory = @"History";
        public const string TXHistoryItem = @"HistoryItem";
        /// <summary>
        /// Item requires itemIdentifier and the ID itemUniqueIdentifier, which is the target of the
        /// itemUniqueIdentifier IDREFs on AffectedItem, AlternateItem and ProductInstance.
        /// </summary>
        public const string TXItem = @"Item";
        /// <summary>
        /// Items is the first optional child of the root after AdditionalAttributes.
        /// </summary>
        public const string TXItems = @"Items";
        /// <summary>
        /// Lot requires lotType and lotNumber; its other attributes are optional.
        /// </summary>
        public const string TXLot = @"Lot";
        /// <summary>
        /// ManufacturerPart requires manufacturerPartIdentifier and manufacturerName; its
        /// manufacturerPartUniqueIdentifier is an ID but optional.
        /// </summary>
        public const string TXManufacturerPart = @"ManufacturerPart";
        public const string TXManufacturerParts = @"ManufacturerParts";
        public const string TXMeasuredCharacteristic = @"MeasuredCharacteristic";
        public const string TXPackaging = @"Packaging";
        public const string TXProcess = @"Process";
        /// <summary>
        /// The root element, and the name both DTD strings put in their DOCTYPE; its
        /// thisDocumentIdentifier, thisDocumentGenerationDateTime and
        /// thisDocumentModificationDateTime attributes are required.
        /// </summary>
        public const string TXProductDataeXchangePackage = @"ProductDataeXchangePackage";
        /// <summary>
        /// ProductInstance requires itemIdentifier, materialIdentifier and buildDate.
        /// </summary>
        public const string TXProductInstance = @"ProductInstance";
        /// <summary>
        /// The element name and its required attribute publicDigitalCertificate differ only in the
        /// first letter, so TX and CX constants keep them apart.
        /// </summary>
        public const string TXPublicDigitalCertificate = @"PublicDigitalCertificate";
        public const string TXRangedCharacteristic = @"RangedCharacteristic";
        /// <summary>
        /// ReferenceDesignator is EMPTY with a required referenceDesignatorName;
        /// ReferenceDesignators holds one or more and sits inside BillOfMaterialItem.
        /// </summary>
        public const string TXReferenceDesignator = @"ReferenceDesignator";
        public const string TXReferenceDesignators = @"ReferenceDesignators";
        public const string TXSerialNumberIdentification = @"SerialNumberIdentification";
        public const string TXSerialNumberRange = @"SerialNumberRange";
        /// <summary>
        /// SerialNumbers lists SerialNumberRange elements first, then SerialNumberIdentification,
        /// and appears in Item and BillOfMaterialItem.
        /// </summary>
        public const string TXSerialNumbers = @"SerialNumbers";
        /// <summary>
        /// SupplierPart requires supplierPartIdentifier and supplierName.
        /// </summary>
        public const string TXSupplierPart = @"SupplierPart";
        public const string TXSupplierParts = @"SupplierParts";
        public const string TXTextualCharacteristic = @"TextualCharacteristic";
        /// <summary>
        /// WorkOrder requires both manufacturingWorkOrderType and manufacturingWorkOrderNumber.
        /// </summary>
        public const string TXWorkOrder = @"WorkOrder";

        /// <summary>
        /// PDX XML Attributes 
        /// </summary>
        public const string CXAddressLine1 = @"addressLine1";
        /// <summary>
        /// The CX values are the camelCase attribute names declared in the DTD strings; XML names
        /// are case-sensitive, so each must match its ATTLIST entry exactly. The three address
        /// lines are optional attributes of Contact.
        /// </summary>
        public const string CXAddressLine2 = @"addressLine2";
        public const string CXAddressLine3 = @"addressLine3";
        /// <summary>
        /// An IDREF on Approver, optional; it must equal some ID in the same document, such as a
        /// Contact's contactUniqueIdentifier.
        /// </summary>
        public const string CXAlternateApproverContactUniqueIdentifier = @"alternateApproverContactUniqueIdentifier";
        public const string CXAlternateApproverName = @"alternateApproverName";
        /// <summary>
        /// Optional attribute of the EMPTY AlternateIdentifier element.
        /// </summary>
        public const string CXAlternateIdentifierNumber = @"alternateIdentifierNumber";
        public const string CXApprovedDate = @"approvedDate";
        public const string CXApproverContactUniqueIdentifier = @"approverContactUniqueIdentifier";
        /// <summary>
        /// Required on Approver; the contact reference beside it is optional.
        /// </summary>
        public const string CXApproverName = @"approverName";
        public const string CXApproverWorkflowStatus = @"approverWorkflowStatus";
        /// <summary>
        /// Required on AsBuiltProduct but declared CDATA, so the DTD does not check that it is
        /// numeric.
        /// </summary>
        public const string CXAsBuiltProductQuantity = @"asBuiltProductQuantity";
        public const string CXAttachmentModificationDate = @"attachmentModificationDate";
        public const string CXAuthorizationLineItem = @"authorizationLineItem";
        /// <summary>
        /// Optional on BillOfMaterialItem, unlike the IDREF form on the next line, which the DTD
        /// checks against an ID.
        /// </summary>
        public const string CXBillOfMaterialItemIdentifier = @"billOfMaterialItemIdentifier";
        /// <summary>
        /// IDREF on BillOfMaterialItem, so when present it must equal an ID in the same document,
        /// such as an Item's itemUniqueIdentifier.
        /// </summary>
        public const string CXBillOfMaterialItemUniqueIdentifier = @"billOfMaterialItemUniqueIdentifier";
        /// <summary>
        /// Required on ProductInstance.
        /// </summary>
        public const string CXBuildDate = @"buildDate";
        public const string CXBusinessName = @"businessName";
        public const string CXCartonIdentifier = @"cartonIdentifier";
        /// <summary>
        /// Required on Characteristics but optional on Item, so the same name plays two roles.
        /// </summary>
        public const string CXCategory = @"category";
        /// <summary>
        /// Required on both Change and ChangeHistoryItem.
        /// </summary>
        public const string CXChangeNumber = @"changeNumber";
        /// <summary>
        /// IDREF on Change; like every IDREF it has to match an ID elsewhere in the document.
        /// </summary>
        public const string CXChangeOriginatedByContactUniqueIdentifier = @"changeOriginatedByContactUniqueIdentifier";
        public const string CXChangeOriginatedByName = @"changeOriginatedByName";
        public const string CXChangeOriginationDate = @"changeOriginationDate";
        /// <summary>
        /// Another IDREF on Change, separate from the originator reference above.
        /// </summary>
        public const string CXChangeOwnerContactUniqueIdentifier = @"changeOwnerContactUniqueIdentifier";
        public const string CXChangeOwnerName = @"changeOwnerName";
        /// <summary>
        /// changeReason and requestReason in CXRequestReason are two separate optional attributes
        /// of Change.
        /// </summary>
        public const string CXChangeReason = @"changeReason";
        public const string CXChangeRequestDescription = @"changeRequestDescription";
        /// <summary>
        /// Optional on Change; its column form is CChangeStatusDate.
        /// </summary>
        public const string CXChangeStatusDate = @"changeStatusDate";
        public const string CXChangeSubType = @"changeSubType";
        /// <summary>
        /// changeType is optional on both Change and ChangeHistoryItem; changeSubType exists only
        /// on Change.
        /// </summary>
        public const string CXChangeType = @"changeType";
        /// <summary>
        /// Optional CDATA on Attachment; the encrypted-package template fills it from slot {10}.
        /// </summary>
        public const string CXCheckSum = @"checkSum";
        public const string CXCityName = @"cityName";
        /// <summary>
        /// Optional on ApprovedSupplierListItem, HistoryItem and Approver.
        /// </summary>
        public const string CXComments = @"comments";
        /// <summary>
        /// configurationData and configurationType are both required on Configuration.
        /// </summary>
        public const string CXConfigurationData = @"configurationData";
        public const string CXConfigurationType = @"configurationType";
        /// <summary>
        /// Required on Contact; the encrypted-package template fills it with slot {5}, the same
        /// value it uses for contactUniqueIdentifier.
        /// </summary>
        public const string CXContactIdentifier = @"contactIdentifier";
        /// <summary>
        /// Required on Contact; the template fills it with slot {4}, the same value as the root's
        /// originatedByContactName.
        /// </summary>
        public const string CXContactName = @"contactName";
        public const string CXContactStatus = @"contactStatus";
        /// <summary>
        /// The required ID of Contact. In the template it is slot {5}, which also fills the root's
        /// IDREF originatedByContactUniqueIdentifier, so that slot must be a valid XML name, for
        /// example not starting with a digit, and the Contact must be present for the reference to
        /// resolve.
        /// </summary>
        public const string CXContactUniqueIdentifier = @"contactUniqueIdentifier";
        /// <summary>
        /// The customer attributes belong to AsBuiltProduct and ProductInstance and are all
        /// optional.
        /// </summary>
        public const string CXCustomerIdentifier = @"customerIdentifier";
        public const string CXCustomerPart = @"customerPart";
        public const string CXCustomerProductNumber = @"customerProductNumber";
        public const string CXCustomerRevision = @"customerRevision";
        public const string CXCustomerSerial = @"customerSerial";
        public const string CXCustomerVersion = @"customerVersion";
        /// <summary>
        /// Optional on the root; the template fills it from slot {7}.
        /// </summary>
        public const string CXDataSource = @"dataSource";
        /// <summary>
        /// Optional on AdditionalAttribute and limited to String, Boolean, Float, Double, Decimal,
        /// DateTime, Binary, UriReference or Other; the template marks its three encryption values
        /// Binary.
        /// </summary>
        public const string CXDataType = @"dataType";
        /// <summary>
        /// Carries the free-text type when dataType is Other.
        /// </summary>
        public const string CXDataTypeOther = @"dataTypeOther";
        /// <summary>
        /// Optional on all four characteristic elements.
        /// </summary>
        public const string CXDefinitionSource = @"definitionSource";
        public const string CXDepartment = @"department";
        /// <summary>
        /// Optional on many elements; the template fills both the root's and the attachment's
        /// description from the same slot {11}.
        /// </summary>
        public const string CXDescription = @"description";
        /// <summary>
        /// Optional on HistoryItem.
        /// </summary>
        public const string CXDetails = @"details";
        /// <summary>
        /// Optional on AdditionalAttribute; the template sets it to 256 on its Cipher entry.
        /// </summary>
        public const string CXDimension = @"dimension";
        public const string CXDisposition = @"disposition";
        /// <summary>
        /// Required on AffectedItem but optional on ChangeHistoryItem.
        /// </summary>
        public const string CXEffectiveDate = @"effectiveDate";
        public const string CXEmailAddress = @"emailAddress";
        /// <summary>
        /// The engineering unit and tolerance attributes appear on MeasuredCharacteristic and
        /// RangedCharacteristic.
        /// </summary>
        public const string CXEngineeringNegativeTolerance = @"engineeringNegativeTolerance";
        public const string CXEngineeringPositiveTolerance = @"engineeringPositiveTolerance";
        public const string CXEngineeringUnitOfMeasure = @"engineeringUnitOfMeasure";
        /// <summary>
        /// Name and value of EnumeratedCharacteristic, both optional.
        /// </summary>
        public const string CXEnumeratedCharacteristicName = @"enumeratedCharacteristicName";
        public const string CXEnumeratedCharacteristicValue = @"enumeratedCharacteristicValue";
        public const string CXFacsimileNumber = @"facsimileNumber";
        /// <summary>
        /// Optional on Attachment; the template writes encrypted.pdx here as literal text.
        /// </summary>
        public const string CXFileIdentifier = @"fileIdentifier";
        /// <summary>
        /// Optional CDATA on Attachment; the template fills it from slot {9}.
        /// </summary>
        public const string CXFileSize = @"fileSize";
        /// <summary>
        /// Required on SerialNumberRange, while lastSerialNumber and increment are optional.
        /// </summary>
        public const string CXFirstSerialNumber = @"firstSerialNumber";
        /// <summary>
        /// Spelled as the DTD declares it, without the second i of Identifier, so the text must
        /// stay as it is to match.
        /// </summary>
        public const string CXForecastProductIdentifer = @"forecastProductIdentifer";
        /// <summary>
        /// Required on Approver and limited to Required, Optional, Informational or Other.
        /// </summary>
        public const string CXGlobalApproverTypeCode = @"globalApproverTypeCode";
        public const string CXGlobalApproverTypeCodeOther = @"globalApproverTypeCodeOther";
        /// <summary>
        /// Optional on BillOfMaterialItem, with eleven choices from DirectMaterial to Other;
        /// AsNeeded is a choice both here and in globalProductQuantityTypeCode.
        /// </summary>
        public const string CXGlobalBillOfMaterialTypeCode = @"globalBillOfMaterialTypeCode";
        public const string CXGlobalBillOfMaterialTypeCodeOther = @"globalBillOfMaterialTypeCodeOther";
        /// <summary>
        /// Optional on Contact, ProductInstance and Lot.
        /// </summary>
        public const string CXGlobalBusinessIdentifier = @"globalBusinessIdentifier";
        /// <summary>
        /// Optional on Contact, ProductInstance and Lot.
        /// </summary>
        public const string CXGlobalCountryCode = @"globalCountryCode";
        /// <summary>
        /// Optional on Approver and limited to Approve, Reject, Waive, ApproveWithConditions,
        /// ForwardToAnotherParty or Other.
        /// </summary>
        public const string CXGlobalEngineeringChangeResponseCode = @"globalEngineeringChangeResponseCode";
        public const string CXGlobalEngineeringChangeResponseCodeOther = @"globalEngineeringChangeResponseCodeOther";
        /// <summary>
        /// On Change the choices include Cancelled, but the ChangeHistoryItem list omits it, so a
        /// history entry with Cancelled fails validation.
        /// </summary>
        public const string CXGlobalEngineeringChangeStatusCode = @"globalEngineeringChangeStatusCode";
        public const string CXGlobalEngineeringChangeStatusCodeOther = @"globalEngineeringChangeStatusCodeOther";
        /// <summary>
        /// Used on AffectedItem, ChangeHistoryItem and Item with the same twelve choices, Design
        /// through Obsolete plus Other.
        /// </summary>
        public const string CXGlobalLifeCyclePhaseCode = @"globalLifeCyclePhaseCode";
        public const string CXGlobalLifeCyclePhaseCodeOther = @"globalLifeCyclePhaseCodeOther";
        public const string CXGlobalLocationIdentifier = @"globalLocationIdentifier";
        /// <summary>
        /// Used on ApprovedManufacturerListItem and ManufacturerPart with ten choices, Approved
        /// through Reference plus Other.
        /// </summary>
        public const string CXGlobalManufacturerPartStatusCode = @"globalManufacturerPartStatusCode";
        public const string CXGlobalManufacturerPartStatusCodeOther = @"globalManufacturerPartStatusCodeOther";
        /// <summary>
        /// Required on all three markup elements and limited to Add, Modify, Delete or NoChange.
        /// </summary>
        public const string CXGlobalMarkupTypeCode = @"globalMarkupTypeCode";
        /// <summary>
        /// Optional on Attachment; the template writes application/octet-stream, the same text as
        /// FileEncryptedPdxMime.
        /// </summary>
        public const string CXGlobalMimeTypeQualifierCode = @"globalMimeTypeQualifierCode";
        /// <summary>
        /// Optional on Contact, with seventeen choices ending in Other.
        /// </summary>
        public const string CXGlobalPartnerClassificationCode = @"globalPartnerClassificationCode";
        public const string CXGlobalPartnerClassificationCodeOther = @"globalPartnerClassificationCodeOther";
        public const string CXGlobalPartnerSubClassificationCode = @"globalPartnerSubClassificationCode";
        /// <summary>
        /// Optional CDATA on AlternateItem and ApprovedManufacturerListItem.
        /// </summary>
        public const string CXGlobalPreferredStatusCode = @"globalPreferredStatusCode";
        /// <summary>
        /// Required on AsBuiltProduct but optional on ProductInstance and Lot.
        /// </summary>
        public const string CXGlobalProductIdentifier = @"globalProductIdentifier";
        /// <summary>
        /// Optional on BillOfMaterialItem and limited to PerAssembly, PerSetup, AsNeeded, Shrinkage
        /// or Other.
        /// </summary>
        public const string CXGlobalProductQuantityTypeCode = @"globalProductQuantityTypeCode";
        public const string CXGlobalProductQuantityTypeCodeOther = @"globalProductQuantityTypeCodeOther";
        public const string CXGlobalProductTypeCode = @"globalProductTypeCode";
        public const string CXGlobalProductUnitOfMeasureCode = @"globalProductUnitOfMeasureCode";
        public const string CXGlobalReturnProductInstructionCode = @"globalReturnProductInstructionCode";
        /// <summary>
        /// Optional CDATA on both ApprovedSupplierListItem and SupplierPart.
        /// </summary>
        public const string CXGlobalSupplierPartStatusCode = @"globalSupplierPartStatusCode";
        /// <summary>
        /// Required on AdditionalAttributes and on ContactRoles; the CAGroup values and the
        /// template's Encryption label go here.
        /// </summary>
        public const string CXGroupLabel = @"groupLabel";
        public const string CXGroupRoleDescription = @"groupRoleDescription";
        public const string CXHistoryItemStatus = @"historyItemStatus";
        public const string CXIncorporatedDate = @"incorporatedDate";
        public const string CXIncrement = @"increment";
        /// <summary>
        /// Required on GroupRole and limited to Yes or No.
        /// </summary>
        public const string CXIsAlternate = @"isAlternate";
        public const string CXIsCertificationRequired = @"isCertificationRequired";
        /// <summary>
        /// Optional on Attachment and limited to Yes or No; the template always writes Yes for its
        /// one file, and the metrics columns count the two values apart.
        /// </summary>
        public const string CXIsFileIn = @"isFileIn";
        /// <summary>
        /// Optional on Item and BillOfMaterialItem, Yes or No.
        /// </summary>
        public const string CXIsSerializationRequired = @"isSerializationRequired";
        /// <summary>
        /// Optional Yes or No on Contact, Item, ManufacturerPart, SupplierPart and AsBuiltProduct;
        /// its column form is CIsTopLevel.
        /// </summary>
        public const string CXIsTopLevel = @"isTopLevel";
        public const string CXItemClassification = @"itemClassification";
        /// <summary>
        /// Required on Item, AffectedItem and ProductInstance but optional on AlternateItem.
        /// </summary>
        public const string CXItemIdentifier = @"itemIdentifier";
        /// <summary>
        /// Optional CDATA on BillOfMaterialItem, so the DTD does not check that the text is a
        /// number.
        /// </summary>
        public const string CXItemQuantity = @"itemQuantity";
        /// <summary>
        /// An ID on Item, where it is required, but an IDREF on AffectedItem, AlternateItem and
        /// ProductInstance, where it points back at an Item.
        /// </summary>
        public const string CXItemUniqueIdentifier = @"itemUniqueIdentifier";
        public const string CXLastSerialNumber = @"lastSerialNumber";
        public const string CXLotNumber = @"lotNumber";
        public const string CXLotQuantity = @"lotQuantity";
        public const string CXLotType = @"lotType";
        /// <summary>
        /// Optional on Item with choices Make, Buy, Consigned, VendorManaged, Subcontracted,
        /// Unspecified or Other.
        /// </summary>
        public const string CXMakeBuy = @"makeBuy";
        public const string CXMakeBuyOther = @"makeBuyOther";
        public const string CXManufacturedBy = @"manufacturedBy";
        public const string CXManufacturerContactUniqueIdentifier = @"manufacturerContactUniqueIdentifier";
        /// <summary>
        /// Required on ManufacturerPart but optional on ProductInstance.
        /// </summary>
        public const string CXManufacturerName = @"manufacturerName";
        /// <summary>
        /// Required on both ManufacturerPart and ApprovedManufacturerListItem.
        /// </summary>
        public const string CXManufacturerPartIdentifier = @"manufacturerPartIdentifier";
        public const string CXManufacturerPartType = @"manufacturerPartType";
        /// <summary>
        /// An optional ID on ManufacturerPart and an optional IDREF on
        /// ApprovedManufacturerListItem, so a list entry can point at its part.
        /// </summary>
        public const string CXManufacturerPartUniqueIdentifier = @"manufacturerPartUniqueIdentifier";
        /// <summary>
        /// Optional on AsBuiltProduct and Lot.
        /// </summary>
        public const string CXManufacturerUnitOfMeasure = @"manufacturerUnitOfMeasure";
        public const string CXManufacturingPartStatus = @"manufacturingPartStatus";
        public const string CXManufacturingSite = @"manufacturingSite";
        /// <summary>
        /// Both work-order attributes are required on WorkOrder.
        /// </summary>
        public const string CXManufacturingWorkOrderNumber = @"manufacturingWorkOrderNumber";
        public const string CXManufacturingWorkOrderType = @"manufacturingWorkOrderType";
        /// <summary>
        /// Required on ProductInstance.
        /// </summary>
        public const string CXMaterialIdentifier = @"materialIdentifier";
        public const string CXMeasuredCharacteristicName = @"measuredCharacteristicName";
        public const string CXMeasuredCharacteristicValue = @"measuredCharacteristicValue";
        public const string CXMinimumShippableRevision = @"minimumShippableRevision";
        /// <summary>
        /// Required on HistoryItem.
        /// </summary>
        public const string CXModificationDate = @"modificationDate";
        /// <summary>
        /// Required on AdditionalAttribute; the template uses the names Cipher, KdfSalt and Nonce.
        /// </summary>
        public const string CXName = @"name";
        public const string CXNationalPostalCode = @"nationalPostalCode";
        /// <summary>
        /// Required on AffectedItem, while oldRevision is optional.
        /// </summary>
        public const string CXNewRevision = @"newRevision";
        public const string CXNotes = @"notes";
        /// <summary>
        /// Required on AffectedItem but optional on ChangeHistoryItem.
        /// </summary>
        public const string CXObsoleteDate = @"obsoleteDate";
        public const string CXOldRevision = @"oldRevision";
        public const string CXOperation = @"operation";
        /// <summary>
        /// Both originator attributes sit on the root; the template fills them from slots {4} and
        /// {5}.
        /// </summary>
        public const string CXOriginatedByContactName = @"originatedByContactName";
        public const string CXOriginatedByContactUniqueIdentifier = @"originatedByContactUniqueIdentifier";
        /// <summary>
        /// ManufacturerPart uses owner, while Item and SupplierPart use ownerName, so reading an
        /// owner means checking the element type.
        /// </summary>
        public const string CXOwner = @"owner";
        /// <summary>
        /// An optional IDREF on Item, ManufacturerPart and SupplierPart.
        /// </summary>
        public const string CXOwnerContactUniqueIdentifier = @"ownerContactUniqueIdentifier";
        public const string CXOwnerName = @"ownerName";
        /// <summary>
        /// Optional on the root; the template fills it from slot {6}.
        /// </summary>
        public const string CXPackageType = @"packageType";
        /// <summary>
        /// Required on Packaging but declared CDATA, not ID, so the DTD does not enforce that the
        /// value is unique.
        /// </summary>
        public const string CXPackagingUniqueIdentifier = @"packagingUniqueIdentifier";
        public const string CXPalletIdentifier = @"palletIdentifier";
        public const string CXPostOfficeBoxIdentifier = @"postOfficeBoxIdentifier";
        public const string CXPrimaryIdentifier = @"primaryIdentifier";
        public const string CXProcessDateTime = @"processDateTime";
        public const string CXProductRevision = @"productRevision";
        public const string CXProductVersion = @"productVersion";
        /// <summary>
        /// Optional on ChangeHistoryItem.
        /// </summary>
        public const string CXProposedRevision = @"proposedRevision";
        /// <summary>
        /// Optional on Item and ProductInstance.
        /// </summary>
        public const string CXProprietaryProductFamily = @"proprietaryProductFamily";
        public const string CXProprietarySequenceIdentifier = @"proprietarySequenceIdentifier";
        /// <summary>
        /// Optional on ProductInstance and SerialNumberIdentification.
        /// </summary>
        public const string CXProprietarySerialIdentifier = @"proprietarySerialIdentifier";
        /// <summary>
        /// Required on PublicDigitalCertificate; see TXPublicDigitalCertificate for the case
        /// difference.
        /// </summary>
        public const string CXPublicDigitalCertificate = @"publicDigitalCertificate";
        public const string CXPurchaseOrder = @"purchaseOrder";
        public const string CXPurchaseOrderLineItem = @"purchaseOrderLineItem";
        public const string CXRangedCharacteristicLowerValue = @"rangedCharacteristicLowerValue";
        public const string CXRangedCharacteristicName = @"rangedCharacteristicName";
        public const string CXRangedCharacteristicUpperValue = @"rangedCharacteristicUpperValue";
        /// <summary>
        /// An optional attribute of Lot, separate from referenceDesignatorName on the
        /// ReferenceDesignator element.
        /// </summary>
        public const string CXReferenceDesignator = @"referenceDesignator";
        public const string CXReferenceDesignatorName = @"referenceDesignatorName";
        /// <summary>
        /// Optional on Attachment; the template writes encrypted.pdx here as literal text.
        /// </summary>
        public const string CXReferenceName = @"referenceName";
        /// <summary>
        /// Optional on ManufacturerPart and SupplierPart.
        /// </summary>
        public const string CXReferenceNotes = @"referenceNotes";
        public const string CXRegionName = @"regionName";
        public const string CXReleasedDate = @"releasedDate";
        public const string CXRequestReason = @"requestReason";
        public const string CXResource = @"resource";
        /// <summary>
        /// Optional on BillOfMaterialItem, Change, ChangeHistoryItem, HistoryItem and Item.
        /// </summary>
        public const string CXRevisionIdentifier = @"revisionIdentifier";
        /// <summary>
        /// Both revision dates are optional attributes of Item.
        /// </summary>
        public const string CXRevisionIncorporatedDate = @"revisionIncorporatedDate";
        public const string CXRevisionReleasedDate = @"revisionReleasedDate";
        /// <summary>
        /// Required on GroupRole.
        /// </summary>
        public const string CXRole = @"role";
        public const string CXRouter = @"router";
        public const string CXSecondaryIdentifier = @"secondaryIdentifier";
        /// <summary>
        /// Optional on SerialNumberRange, ProductInstance and SerialNumberIdentification.
        /// </summary>
        public const string CXSequenceNumber = @"sequenceNumber";
        /// <summary>
        /// Required on Process.
        /// </summary>
        public const string CXStepIdentifier = @"stepIdentifier";
        public const string CXSuppliedBy = @"suppliedBy";
        /// <summary>
        /// Used on SupplierPart, while ApprovedSupplierListItem uses
        /// supplierPartContactUniqueIdentifier; both are IDREFs.
        /// </summary>
        public const string CXSupplierContactUniqueIdentifier = @"supplierContactUniqueIdentifier";
        public const string CXSupplierName = @"supplierName";
        public const string CXSupplierPartContactUniqueIdentifier = @"supplierPartContactUniqueIdentifier";
        /// <summary>
        /// Required on both SupplierPart and ApprovedSupplierListItem.
        /// </summary>
        public const string CXSupplierPartIdentifier = @"supplierPartIdentifier";
        public const string CXSupplierPartType = @"supplierPartType";
        /// <summary>
        /// Declared as an ID on both SupplierPart and ApprovedSupplierListItem, so XML ID
        /// uniqueness forbids the same value on both in one valid document.
        /// </summary>
        public const string CXSupplierPartUniqueIdentifier = @"supplierPartUniqueIdentifier";
        public const string CXTelephoneNumber = @"telephoneNumber";
        public const string CXTextualCharacteristicName = @"textualCharacteristicName";
        public const string CXTextualCharacteristicValue = @"textualCharacteristicValue";
        /// <summary>
        /// Optional on the root; the template fills it from slot {8}.
        /// </summary>
        public const string CXThisDocumentCopyright = @"thisDocumentCopyright";
        /// <summary>
        /// Required on the root; the template fills it from slot {2}.
        /// </summary>
        public const string CXThisDocumentGenerationDateTime = @"thisDocumentGenerationDateTime";
        /// <summary>
        /// Required on the root; the template fills it from slot {1}.
        /// </summary>
        public const string CXThisDocumentIdentifier = @"thisDocumentIdentifier";
        /// <summary>
        /// Required on the root; the template fills it from slot {3}.
        /// </summary>
        public const string CXThisDocumentModificationDateTime = @"thisDocumentModificationDateTime";
        public const string CXTraceabilityType = @"traceabilityType";
        /// <summary>
        /// trustedRoot and trustedRootURI are optional attributes of PublicDigitalCertificate.
        /// </summary>
        public const string CXTrustedRoot = @"trustedRoot";
        public const string CXTrustedRootURI = @"trustedRootURI";
        public const string CXUniversalResourceIdentifier = @"universalResourceIdentifier";
        /// <summary>
        /// An optional IDREF on HistoryItem.
        /// </summary>
        public const string CXUserContactUniqueIdentifier = @"userContactUniqueIdentifier";
        /// <summary>
        /// Required on HistoryItem.
        /// </summary>
        public const string CXUserName = @"userName";
        /// <summary>
        /// Required on AdditionalAttribute; the template fills the salt and nonce values from slots
        /// {12} and {13} and writes AES-GCM for the cipher.
        /// </summary>
        public const string CXValue = @"value";
        /// <summary>
        /// Spelled as the DTD declares it, without the second i of Identifier, on Item and
        /// Attachment, so the text must stay as it is to match.
        /// </summary>
        public const string CXVersionIdentifer = @"versionIdentifer";
        /// <summary>
        /// Optional on Change and Approver.
        /// </summary>
        public const string CXWorkflow = @"workflow";

        /// <summary>
        /// XML Document Templates 
        /// </summary>
        public const string PdxXmlTempate = @"<?xml version=""1.0"" encoding=""utf-8""?>
<!DOCTYPE ProductDataeXchangePackage [

<!ELEMENT AdditionalAttribute EMPTY>
<!ATTLIST AdditionalAttribute 
name CDATA #REQUIRED
value CDATA #REQUIRED
dimension CDATA #IMPLIED
dataType (String | Boolean | Float | Double | Decimal | DateTime | Binary | UriReference | Other ) #IMPLIED
dataTypeOther CDATA #IMPLIED
description CDATA #IMPLIED 
>

<!ELEMENT AdditionalAttributes (AdditionalAttribute+)>
<!ATTLIST AdditionalAttributes  groupLabel CDATA  #REQUIRED >

<!ELEMENT AffectedItems (AffectedItem+)>

<!ELEMENT AffectedItem (AdditionalAttributes* , BillOfMaterialMarkups? , ApprovedManufacturerListMarkups? , AttachmentMarkups?)>
<!ATTLIST AffectedItem 
itemIdentifier CDATA #REQUIRED
itemUniqueIdentifier IDREF #IMPLIED
description CDATA #IMPLIED
newRevision CDATA #REQUIRED
globalLifeCyclePhaseCode (Design | Preliminary | Prototype | Pilot | Conditional | Production | Pending | Inactive | Unqualified | Disqualified | Obsolete |Other) #IMPLIED
globalLifeCyclePhaseCodeOther CDATA #IMPLIED
effectiveDate CDATA #REQUIRED
oldRevision CDATA #IMPLIED
obsoleteDate CDATA #REQUIRED
disposition CDATA #IMPLIED
manufacturingSite CDATA #IMPLIED
>

<!ELEMENT AlternateItems (AlternateItem+)>

<!ELEMENT AlternateItem (AdditionalAttributes*)>
<!ATTLIST AlternateItem  
itemIdentifier CDATA #IMPLIED
itemUniqueIdentifier IDREF #REQUIRED
globalPreferredStatusCode CDATA #IMPLIED 
>

<!ELEMENT ApprovedManufacturerListItem (AdditionalAttributes* , AlternateIdentifiers?)>
<!ATTLIST ApprovedManufacturerListItem 
manufacturerPartIdentifier CDATA #REQUIRED
manufacturerPartUniqueIdentifier IDREF #IMPLIED
manufacturedBy CDATA #IMPLIED
manufacturerContactUniqueIdentifier IDREF #IMPLIED
globalPreferredStatusCode CDATA #IMPLIED
globalManufacturerPartStatusCode (Approved | QualityHold | UnderQualification | Unqualified | Disqualified | Obsolete | Nonpreferred | Conditional | Reference | Other) #IMPLIED
globalManufacturerPartStatusCodeOther CDATA #IMPLIED
description CDATA #IMPLIED
>

<!ELEMENT ApprovedManufacturerListMarkups (ApprovedManufacturerListMarkup+)>

<!ELEMENT ApprovedManufacturerListMarkup (ApprovedManufacturerListMarkupRowOld? , ApprovedManufacturerListMarkupRowNew?)>
<!ATTLIST ApprovedManufacturerListMarkup  globalMarkupTypeCode  (Add | Modify | Delete | NoChange )  #REQUIRED >

<!ELEMENT ApprovedManufacturerList (ApprovedManufacturerListItem+)>

<!ELEMENT ApprovedManufacturerListMarkupRowNew (ApprovedManufacturerListItem)>

<!ELEMENT ApprovedManufacturerListMarkupRowOld (ApprovedManufacturerListItem)>

<!ELEMENT Attachments (Attachment+)>

<!ELEMENT Attachment (AdditionalAttributes*)> 
<!ATTLIST Attachment 
isFileIn (Yes | No) #IMPLIED
universalResourceIdentifier CDATA #REQUIRED
fileIdentifier CDATA #IMPLIED
referenceName CDATA #IMPLIED
globalMimeTypeQualifierCode CDATA #IMPLIED
fileSize CDATA #IMPLIED
attachmentModificationDate CDATA #IMPLIED
versionIdentifer CDATA #IMPLIED
checkSum CDATA #IMPLIED
description CDATA #IMPLIED
>

<!ELEMENT AttachmentMarkups (AttachmentMarkup+)>

<!ELEMENT AttachmentMarkup (AttachmentMarkupRowOld? , AttachmentMarkupRowNew?)>
<!ATTLIST AttachmentMarkup  globalMarkupTypeCode  (Add | Modify | Delete | NoChange )  #REQUIRED >

<!ELEMENT AttachmentMarkupRowNew (Attachment)>

<!ELEMENT AttachmentMarkupRowOld (Attachment)>

<!ELEMENT ApprovedSupplierList (ApprovedSupplierListItem+)>

<!ELEMENT ApprovedSupplierListItem (AdditionalAttributes* , AlternateIdentifiers?)> 
<!ATTLIST ApprovedSupplierListItem 
supplierPartIdentifier CDATA #REQUIRED
supplierPartUniqueIdentifier ID #IMPLIED
suppliedBy CDATA #IMPLIED
supplierPartContactUniqueIdentifier IDREF #IMPLIED
globalSupplierPartStatusCode CDATA #IMPLIED
comments CDATA #IMPLIED
>

<!ELEMENT BillOfMaterial (BillOfMaterialItem+)>

<!ELEMENT BillOfMaterialItem (AdditionalAttributes* , ReferenceDesignators? , AlternateItems? , SerialNumbers?)> 
<!ATTLIST BillOfMaterialItem 
proprietarySequenceIdentifier CDATA #IMPLIED
billOfMaterialItemIdentifier CDATA #IMPLIED
billOfMaterialItemUniqueIdentifier IDREF #IMPLIED
revisionIdentifier CDATA #IMPLIED
description CDATA #IMPLIED
itemQuantity CDATA #IMPLIED
globalProductQuantityTypeCode (PerAssembly | PerSetup | AsNeeded | Shrinkage | Other) #IMPLIED
globalProductQuantityTypeCodeOther CDATA #IMPLIED
globalBillOfMaterialTypeCode (DirectMaterial | IndirectMaterial | Subassembly | PhantomSubassembly | EndProduct | Kit | Setup | AsNeeded | Reference | Nontangible | Other ) #IMPLIED
globalBillOfMaterialTypeCodeOther CDATA #IMPLIED
notes CDATA #IMPLIED
isSerializationRequired (Yes | No) #IMPLIED
>

<!ELEMENT BillOfMaterialMarkups (BillOfMaterialMarkup+)>

<!ELEMENT BillOfMaterialMarkup (BillOfMaterialMarkupRowOld? , BillOfMaterialMarkupRowNew?)>
<!ATTLIST BillOfMaterialMarkup  globalMarkupTypeCode  (Add | Modify | Delete | NoChange ) #REQUIRED >

<!ELEMENT BillOfMaterialMarkupRowNew (BillOfMaterialItem)>

<!ELEMENT BillOfMaterialMarkupRowOld (BillOfMaterialItem)>

<!ELEMENT Changes (Change+)>

<!ELEMENT Change (AdditionalAttributes* , History? , Attachments? , Approvers? , AffectedItems?)>
<!ATTLIST Change  
changeNumber CDATA #REQUIRED
changeType CDATA #IMPLIED
changeSubType CDATA #IMPLIED
revisionIdentifier CDATA #IMPLIED
changeOwnerName CDATA #IMPLIED
changeOwnerContactUniqueIdentifier IDREF #IMPLIED
globalEngineeringChangeStatusCode (IssueIdentified | 
ChangeRequested | UnderInvestigation | ChangeOrderProposed | 
ApprovalPending | OnHold | Approved | Cancelled | Rejected | 
Completed | Released | Implemented | Other) #IMPLIED
globalEngineeringChangeStatusCodeOther CDATA #IMPLIED
changeStatusDate CDATA #IMPLIED
changeOriginatedByName CDATA #IMPLIED
changeOriginatedByContactUniqueIdentifier IDREF #IMPLIED
changeOriginationDate CDATA #IMPLIED
requestReason CDATA #IMPLIED
changeReason CDATA #IMPLIED
description CDATA #IMPLIED
changeRequestDescription CDATA #IMPLIED
workflow CDATA #IMPLIED
>

<!ELEMENT ChangeHistory (ChangeHistoryItem+)>

<!ELEMENT ChangeHistoryItem (AdditionalAttributes*)> 
<!ATTLIST ChangeHistoryItem 
changeNumber CDATA #REQUIRED
changeType CDATA #IMPLIED
globalEngineeringChangeStatusCode (IssueIdentified | ChangeRequested | UnderInvestigation | ChangeOrderProposed | ApprovalPending | OnHold | Approved | Rejected | Completed | Released | Implemented | Other) #IMPLIED
globalEngineeringChangeStatusCodeOther CDATA #IMPLIED
description CDATA #IMPLIED
proposedRevision CDATA #IMPLIED
revisionIdentifier CDATA #IMPLIED
globalLifeCyclePhaseCode (Design | Preliminary | Prototype | Pilot | Conditional | Production | Pending | Inactive | Unqualified | Disqualified | Obsolete | Other) #IMPLIED
globalLifeCyclePhaseCodeOther CDATA #IMPLIED
releasedDate CDATA #IMPLIED
incorporatedDate CDATA #IMPLIED
effectiveDate CDATA #IMPLIED
obsoleteDate CDATA #IMPLIED
>

<!ELEMENT Characteristics (MeasuredCharacteristic* , RangedCharacteristic* , EnumeratedCharacteristic* , TextualCharacteristic*)>
<!ATTLIST Characteristics  category CDATA  #REQUIRED >

<!ELEMENT MeasuredCharacteristic EMPTY>
<!ATTLIST MeasuredCharacteristic
measuredCharacteristicName CDATA #IMPLIED
measuredCharacteristicValue CDATA #IMPLIED
engineeringUnitOfMeasure CDATA #IMPLIED
engineeringNegativeTolerance CDATA #IMPLIED
engineeringPositiveTolerance CDATA #IMPLIED
definitionSource CDATA #IMPLIED
>

<!ELEMENT RangedCharacteristic EMPTY>
<!ATTLIST RangedCharacteristic 
rangedCharacteristicName CDATA #IMPLIED
rangedCharacteristicLowerValue CDATA #IMPLIED
rangedCharacteristicUpperValue CDATA #IMPLIED
engineeringUnitOfMeasure CDATA #IMPLIED
engineeringNegativeTolerance CDATA #IMPLIED
engineeringPositiveTolerance CDATA #IMPLIED
definitionSource CDATA #IMPLIED
>

<!ELEMENT EnumeratedCharacteristic EMPTY>
<!ATTLIST EnumeratedCharacteristic 
enumeratedCharacteristicName CDATA #IMPLIED
enumeratedCharacteristicValue CDATA #IMPLIED
definitionSource CDATA #IMPLIED
>
  
<!ELEMENT TextualCharacteristic EMPTY>
<!ATTLIST TextualCharacteristic 
textualCharacteristicName CDATA #IMPLIED
textualCharacteristicValue CDATA #IMPLIED
definitionSource CDATA #IMPLIED
>
  
<!ELEMENT Contacts (Contact+)>

<!ELEMENT Contact (AdditionalAttributes* , History? , Attachments? , ContactRoles* , PublicDigitalCertificate*)> 
<!ATTLIST Contact 
contactName CDATA #REQUIRED
contactUniqueIdentifier ID #REQUIRED
contactIdentifier CDATA #REQUIRED
contactStatus CDATA #IMPLIED
emailAddress CDATA #IMPLIED
telephoneNumber CDATA #IMPLIED
facsimileNumber CDATA #IMPLIED
businessName CDATA #IMPLIED
universalResourceIdentifier CDATA #IMPLIED
department CDATA #IMPLIED
globalBusinessIdentifier CDATA #IMPLIED
globalLocationIdentifier CDATA #IMPLIED
postOfficeBoxIdentifier CDATA #IMPLIED
addressLine1 CDATA #IMPLIED
addressLine2 CDATA #IMPLIED
addressLine3 CDATA #IMPLIED
cityName CDATA #IMPLIED
regionName CDATA #IMPLIED
nationalPostalCode CDATA #IMPLIED
globalCountryCode CDATA #IMPLIED
isTopLevel (Yes | No ) #IMPLIED
globalPartnerClassificationCode (Carrier | Distributor | EndUser | EndUserGovernment | Financier | Manufacturer | Retailer | Shopper | FreightForwarder | Broker | CustomsBroker | Warehouser | DistributionCenter | ContractManufacturer | Reseller | OriginalEquipmentManufacturer | Other) #IMPLIED
globalPartnerClassificationCodeOther CDATA #IMPLIED
globalPartnerSubClassificationCode CDATA #IMPLIED
>

<!ELEMENT History (HistoryItem+)>

<!ELEMENT HistoryItem (AdditionalAttributes*)>
<!ATTLIST HistoryItem 
modificationDate CDATA #REQUIRED
action CDATA #REQUIRED
userName CDATA #REQUIRED
userContactUniqueIdentifier IDREF #IMPLIED
revisionIdentifier CDATA #IMPLIED
historyItemStatus CDATA #IMPLIED
details CDATA #IMPLIED
comments CDATA #IMPLIED
>

<!ELEMENT Items (Item+)>

<!ELEMENT Item (AdditionalAttributes* , BillOfMaterial? , ApprovedManufacturerList? , History? , Attachments? , ChangeHistory? , Characteristics? , AlternateItems? , SerialNumbers? , AlternateIdentifiers?)>
<!ATTLIST Item 
itemIdentifier CDATA #REQUIRED
itemUniqueIdentifier ID #REQUIRED
itemClassification CDATA #IMPLIED
globalProductTypeCode CDATA #IMPLIED
revisionIdentifier CDATA #IMPLIED
globalLifeCyclePhaseCode (Design | Preliminary | Prototype | Pilot | Conditional | Production | Pending | Inactive | Unqualified | Disqualified | Obsolete | Other) #IMPLIED
globalLifeCyclePhaseCodeOther CDATA #IMPLIED
versionIdentifer CDATA #IMPLIED
revisionReleasedDate CDATA #IMPLIED
revisionIncorporatedDate CDATA #IMPLIED
description CDATA #IMPLIED
ownerName CDATA #IMPLIED
ownerContactUniqueIdentifier IDREF #IMPLIED
proprietaryProductFamily CDATA #IMPLIED
category CDATA #IMPLIED
globalProductUnitOfMeasureCode CDATA #IMPLIED
makeBuy (Make | Buy | Consigned | VendorManaged | Subcontracted | Unspecified | Other ) #IMPLIED
makeBuyOther CDATA #IMPLIED
isSerializationRequired (Yes | No) #IMPLIED
isCertificationRequired (Yes | No) #IMPLIED
isTopLevel (Yes | No ) #IMPLIED
minimumShippableRevision CDATA #IMPLIED
>

<!ELEMENT ManufacturerParts (ManufacturerPart+)>

<!ELEMENT ManufacturerPart (AdditionalAttributes* , ApprovedSupplierList? , History? , Attachments? , AlternateIdentifiers?)>
<!ATTLIST ManufacturerPart 
 manufacturerPartIdentifier CDATA #REQUIRED
 manufacturerPartUniqueIdentifier ID #IMPLIED
 manufacturerName CDATA #REQUIRED
 manufacturerContactUniqueIdentifier IDREF #IMPLIED
 manufacturerPartType CDATA #IMPLIED
 globalManufacturerPartStatusCode (Approved | 
 QualityHold | 
 UnderQualification | 
 Unqualified | 
 Disqualified | 
 Obsolete | 
 Nonpreferred | 
 Conditional | 
 Reference |
 Other ) #IMPLIED
 globalManufacturerPartStatusCodeOther CDATA #IMPLIED
 description CDATA #IMPLIED
 owner CDATA #IMPLIED
 ownerContactUniqueIdentifier IDREF #IMPLIED
 referenceNotes CDATA #IMPLIED
 isTopLevel (Yes | No ) #IMPLIED >

<!ELEMENT ProductDataeXchangePackage (AdditionalAttributes* , Items? , Changes? , ManufacturerParts? , SupplierParts? , History? , Attachments? , Contacts? , AsBuiltProduct*)>

<!ATTLIST ProductDataeXchangePackage 
thisDocumentIdentifier CDATA #REQUIRED
thisDocumentGenerationDateTime CDATA #REQUIRED
thisDocumentModificationDateTime CDATA #REQUIRED
originatedByContactName CDATA #IMPLIED
originatedByContactUniqueIdentifier IDREF #IMPLIED
packageType CDATA #IMPLIED
dataSource CDATA #IMPLIED
thisDocumentCopyright CDATA #IMPLIED
description CDATA #IMPLIED
>

<!ELEMENT ReferenceDesignators (ReferenceDesignator+)>

<!ELEMENT ReferenceDesignator EMPTY>
<!ATTLIST ReferenceDesignator  referenceDesignatorName CDATA  #REQUIRED > 

<!ELEMENT SerialNumbers (SerialNumberRange* , SerialNumberIdentification*)>

<!ELEMENT SerialNumberRange EMPTY>
<!ATTLIST SerialNumberRange 
sequenceNumber    CDATA     #IMPLIED
firstSerialNumber CDATA     #REQUIRED
lastSerialNumber  CDATA     #IMPLIED
increment         CDATA     #IMPLIED
>

<!ELEMENT Approvers (Approver+)>

<!ELEMENT Approver (AdditionalAttributes*)>
<!ATTLIST Approver 
approverName CDATA #REQUIRED
approverContactUniqueIdentifier IDREF #IMPLIED
globalApproverTypeCode (Required | Optional | Informational | Other ) #REQUIRED
globalApproverTypeCodeOther CDATA #IMPLIED
globalEngineeringChangeResponseCode (Approve | Reject | Waive | ApproveWithConditions | ForwardToAnotherParty | Other) #IMPLIED
globalEngineeringChangeResponseCodeOther CDATA #IMPLIED
approvedDate CDATA #IMPLIED
comments CDATA #IMPLIED
alternateApproverName CDATA #IMPLIED
alternateApproverContactUniqueIdentifier IDREF #IMPLIED
workflow CDATA #IMPLIED
approverWorkflowStatus CDATA #IMPLIED
>

<!ELEMENT SupplierParts (SupplierPart+)>

<!ELEMENT SupplierPart (AdditionalAttributes* , History? , Attachments?)>
<!ATTLIST SupplierPart 
supplierPartIdentifier CDATA #REQUIRED
supplierPartUniqueIdentifier ID #IMPLIED
supplierName CDATA #REQUIRED
supplierContactUniqueIdentifier IDREF #IMPLIED
supplierPartType CDATA #IMPLIED
globalSupplierPartStatusCode CDATA #IMPLIED
description CDATA #IMPLIED
ownerName CDATA #IMPLIED
ownerContactUniqueIdentifier IDREF #IMPLIED
globalReturnProductInstructionCode CDATA #IMPLIED
isTopLevel (Yes | No ) #IMPLIED
referenceNotes CDATA #IMPLIED
>

<!ELEMENT AsBuiltProduct (ProductInstance* , AdditionalAttributes*)>
<!ATTLIST AsBuiltProduct 
globalProductIdentifier CDATA #REQUIRED
asBuiltProductQuantity CDATA #REQUIRED
manufacturerUnitOfMeasure CDATA #IMPLIED
customerIdentifier CDATA #IMPLIED
customerProductNumber CDATA #IMPLIED
primaryIdentifier CDATA #IMPLIED
secondaryIdentifier CDATA #IMPLIED
isTopLevel (Yes | No ) #IMPLIED
>

<!ELEMENT ProductInstance (AdditionalAttributes* , Configuration* , Lot* , WorkOrder* , Packaging* , Process*)>
<!ATTLIST ProductInstance 
itemIdentifier CDATA #REQUIRED
itemUniqueIdentifier IDREF #IMPLIED
manufacturerName CDATA #IMPLIED
proprietaryProductFamily CDATA #IMPLIED
globalProductIdentifier CDATA #IMPLIED
forecastProductIdentifer CDATA #IMPLIED
productRevision CDATA #IMPLIED
productVersion CDATA #IMPLIED
description CDATA #IMPLIED
globalBusinessIdentifier CDATA #IMPLIED
globalLocationIdentifier CDATA #IMPLIED
globalCountryCode CDATA #IMPLIED
purchaseOrder CDATA #IMPLIED
purchaseOrderLineItem CDATA #IMPLIED
authorizationLineItem CDATA #IMPLIED
customerPart CDATA #IMPLIED
customerRevision CDATA #IMPLIED
customerVersion CDATA #IMPLIED
customerSerial CDATA #IMPLIED
materialIdentifier CDATA #REQUIRED
sequenceNumber CDATA #IMPLIED
manufacturingPartStatus CDATA #IMPLIED
buildDate CDATA #REQUIRED
traceabilityType CDATA #IMPLIED
proprietarySerialIdentifier CDATA #IMPLIED
>

<!ELEMENT Configuration EMPTY>
<!ATTLIST Configuration 
configurationType CDATA #REQUIRED
configurationData CDATA #REQUIRED 
>

<!ELEMENT Lot EMPTY>
<!ATTLIST Lot 
globalProductIdentifier CDATA #IMPLIED
globalBusinessIdentifier CDATA #IMPLIED
lotType CDATA #REQUIRED
lotNumber CDATA #REQUIRED
lotQuantity CDATA #IMPLIED
manufacturerUnitOfMeasure CDATA #IMPLIED
globalCountryCode CDATA #IMPLIED
referenceDesignator CDATA #IMPLIED
>

<!ELEMENT WorkOrder EMPTY>
<!ATTLIST WorkOrder 
manufacturingWorkOrderType CDATA #REQUIRED
manufacturingWorkOrderNumber CDATA #REQUIRED 
> 

<!ELEMENT Packaging EMPTY>
<!ATTLIST Packaging 
packagingUniqueIdentifier CDATA #REQUIRED
cartonIdentifier CDATA #IMPLIED
palletIdentifier CDATA #IMPLIED 
>
 
<!ELEMENT Process EMPTY>
<!ATTLIST Process 
stepIdentifier CDATA #REQUIRED
processDateTime CDATA #IMPLIED
operation CDATA #IMPLIED
resource CDATA #IMPLIED
router CDATA #IMPLIED
>
 
<!ELEMENT AlternateIdentifier EMPTY>
<!ATTLIST AlternateIdentifier 
alternateIdentifierNumber CDATA #IMPLIED
description CDATA #IMPLIED 
>
 
<!ELEMENT AlternateIdentifiers (AlternateIdentifier+)>

<!ELEMENT ContactRoles (ContactRole*)>
<!ATTLIST ContactRoles groupLabel CDATA #REQUIRED >
 
<!ELEMENT ContactRole (GroupRole*)>
<!ATTLIST ContactRole groupRoleDescription CDATA #IMPLIED >
 
<!ELEMENT Role (#PCDATA)>

<!ELEMENT GroupRole EMPTY>
<!ATTLIST GroupRole 
role CDATA #REQUIRED
isAlternate (Yes | No) #REQUIRED
description CDATA #IMPLIED 
>

<!ELEMENT PublicDigitalCertificate EMPTY>
<!ATTLIST PublicDigitalCertificate publicDigitalCertificate CDATA #REQUIRED
trustedRoot CDATA #IMPLIED
trustedRootURI CDATA #IMPLIED
>
 
<!ELEMENT SerialNumberIdentification EMPTY>
<!ATTLIST SerialNumberIdentification 
sequenceNumber CDATA #IMPLIED
proprietarySerialIdentifier CDATA #IMPLIED 
>]>
<?pdx_version 1.0?>
<?generated_by Sample Labs Co/PDXplorerDB/{0}?>
<ProductDataeXchangePackage
  thisDocumentIdentifier=""{1}""
  thisDocumentGenerationDateTime=""{2}""
  thisDocumentModificationDateTime=""{3}""
  originatedByContactName=""{4}""
  originatedByContactUniqueIdentifier=""{5}""
  packageType=""{6}""
  dataSource=""{7}""
  thisDocumentCopyright=""{8}""
  description=""{11}""
  >
 <AdditionalAttributes groupLabel=""Encryption"">
  <AdditionalAttribute name=""Cipher"" value=""AES-GCM"" dimension=""256"" dataType=""Binary""/>
  <AdditionalAttribute name=""KdfSalt"" value=""{12}"" dataType=""Binary""/>
  <AdditionalAttribute name=""Nonce"" value=""{13}"" dataType=""Binary""/>
 </AdditionalAttributes>
 <Attachments>
  <Attachment
    isFileIn=""Yes""
    universalResourceIdentifier=""file://encrypted.pdx""
    fileIdentifier=""encrypted.pdx""
    referenceName=""encrypted.pdx""
    globalMimeTypeQualifierCode=""application/octet-stream""
    fileSize=""{9}""
    checkSum=""{10}""
    description=""{11}""
    />
 </Attachments>
 <Contacts>
  <Contact contactName=""{4}"" contactUniqueIdentifier=""{5}"" contactIdentifier=""{5}""/>
 </Contacts>
</ProductDataeXchangePackage>";

        /// <summary>
        /// Sourced from <see href="https://members.hightechalliance.org/kws/htx/ipc_2570/2.1.0">IPC-2570 v2.10</see>.
        /// </summary>
        public const string IPC2570DTD = @"<!DOCTYPE ProductDataeXchangePackage [

<!ELEMENT AdditionalAttribute EMPTY>
<!ATTLIST AdditionalAttribute 
name CDATA #REQUIRED
value CDATA #REQUIRED
dimension CDATA #IMPLIED
dataType (String | Boolean | Float | Double | Decimal | DateTime | Binary | UriReference | Other ) #IMPLIED
dataTypeOther CDATA #IMPLIED
description CDATA #IMPLIED 
>

<!ELEMENT AdditionalAttributes (AdditionalAttribute+)>
<!ATTLIST AdditionalAttributes  groupLabel CDATA  #REQUIRED >

<!ELEMENT AffectedItems (AffectedItem+)>

<!ELEMENT AffectedItem (AdditionalAttributes* , BillOfMaterialMarkups? , ApprovedManufacturerListMarkups? , AttachmentMarkups?)>
<!ATTLIST AffectedItem 
itemIdentifier CDATA #REQUIRED
itemUniqueIdentifier IDREF #IMPLIED
description CDATA #IMPLIED
newRevision CDATA #REQUIRED
globalLifeCyclePhaseCode (Design | Preliminary | Prototype | Pilot | Conditional | Production | Pending | Inactive | Unqualified | Disqualified | Obsolete |Other) #IMPLIED
globalLifeCyclePhaseCodeOther CDATA #IMPLIED
effectiveDate CDATA #REQUIRED
oldRevision CDATA #IMPLIED
obsoleteDate CDATA #REQUIRED
disposition CDATA #IMPLIED
manufacturingSite CDATA #IMPLIED
>

<!ELEMENT AlternateItems (AlternateItem+)>

<!ELEMENT AlternateItem (AdditionalAttributes*)>
<!ATTLIST AlternateItem  
itemIdentifier CDATA #IMPLIED
itemUniqueIdentifier IDREF #REQUIRED
globalPreferredStatusCode CDATA #IMPLIED 
>

<!ELEMENT ApprovedManufacturerListItem (AdditionalAttributes* , AlternateIdentifiers?)>
<!ATTLIST ApprovedManufacturerListItem 
manufacturerPartIdentifier CDATA #REQUIRED
manufacturerPartUniqueIdentifier IDREF #IMPLIED
manufacturedBy CDATA #IMPLIED
manufacturerContactUniqueIdentifier IDREF #IMPLIED
globalPreferredStatusCode CDATA #IMPLIED
globalManufacturerPartStatusCode (Approved | QualityHold | UnderQualification | Unqualified | Disqualified | Obsolete | Nonpreferred | Conditional | Reference | Other) #IMPLIED
globalManufacturerPartStatusCodeOther CDATA #IMPLIED
description CDATA #IMPLIED
>

<!ELEMENT ApprovedManufacturerListMarkups (ApprovedManufacturerListMarkup+)>

<!ELEMENT ApprovedManufacturerListMarkup (ApprovedManufacturerListMarkupRowOld? , ApprovedManufacturerListMarkupRowNew?)>
<!ATTLIST ApprovedManufacturerListMarkup  globalMarkupTypeCode  (Add | Modify | Delete | NoChange )  #REQUIRED >

<!ELEMENT ApprovedManufacturerList (ApprovedManufacturerListItem+)>

<!ELEMENT ApprovedManufacturerListMarkupRowNew (ApprovedManufacturerListItem)>

<!ELEMENT ApprovedManufacturerListMarkupRowOld (ApprovedManufacturerListItem)>

<!ELEMENT Attachments (Attachment+)>

<!ELEMENT Attachment (AdditionalAttributes*)> 
<!ATTLIST Attachment 
isFileIn (Yes | No) #IMPLIED
universalResourceIdentifier CDATA #REQUIRED
fileIdentifier CDATA #IMPLIED
referenceName CDATA #IMPLIED
globalMimeTypeQualifierCode CDATA #IMPLIED
fileSize CDATA #IMPLIED
attachmentModificationDate CDATA #IMPLIED
versionIdentifer CDATA #IMPLIED
checkSum CDATA #IMPLIED
description CDATA #IMPLIED
>

<!ELEMENT AttachmentMarkups (AttachmentMarkup+)>

<!ELEMENT AttachmentMarkup (AttachmentMarkupRowOld? , AttachmentMarkupRowNew?)>
<!ATTLIST AttachmentMarkup  globalMarkupTypeCode  (Add | Modify | Delete | NoChange )  #REQUIRED >

<!ELEMENT AttachmentMarkupRowNew (Attachment)>

<!ELEMENT AttachmentMarkupRowOld (Attachment)>

<!ELEMENT ApprovedSupplierList (ApprovedSupplierListItem+)>

<!ELEMENT ApprovedSupplierListItem (AdditionalAttributes* , AlternateIdentifiers?)> 
<!ATTLIST ApprovedSupplierListItem 
supplierPartIdentifier CDATA #REQUIRED
supplierPartUniqueIdentifier ID #IMPLIED
suppliedBy CDATA #IMPLIED
supplierPartContactUniqueIdentifier IDREF #IMPLIED
globalSupplierPartStatusCode CDATA #IMPLIED
comments CDATA #IMPLIED
>

<!ELEMENT BillOfMaterial (BillOfMaterialItem+)>

<!ELEMENT BillOfMaterialItem (AdditionalAttributes* , ReferenceDesignators? , AlternateItems? , SerialNumbers?)> 
<!ATTLIST BillOfMaterialItem 
proprietarySequenceIdentifier CDATA #IMPLIED
billOfMaterialItemIdentifier CDATA #IMPLIED
billOfMaterialItemUniqueIdentifier IDREF #IMPLIED
revisionIdentifier CDATA #IMPLIED
description CDATA #IMPLIED
itemQuantity CDATA #IMPLIED
globalProductQuantityTypeCode (PerAssembly | PerSetup | AsNeeded | Shrinkage | Other) #IMPLIED
globalProductQuantityTypeCodeOther CDATA #IMPLIED
globalBillOfMaterialTypeCode (DirectMaterial | IndirectMaterial | Subassembly | PhantomSubassembly | EndProduct | Kit | Setup | AsNeeded | Reference | Nontangible | Other ) #IMPLIED
globalBillOfMaterialTypeCodeOther CDATA #IMPLIED
notes CDATA #IMPLIED
isSerializationRequired (Yes | No) #IMPLIED
>

<!ELEMENT BillOfMaterialMarkups (BillOfMaterialMarkup+)>

<!ELEMENT BillOfMaterialMarkup (BillOfMaterialMarkupRowOld? , BillOfMaterialMarkupRowNew?)>
<!ATTLIST BillOfMaterialMarkup  globalMarkupTypeCode  (Add | Modify | Delete | NoChange ) #REQUIRED >

<!ELEMENT BillOfMaterialMarkupRowNew (BillOfMaterialItem)>

<!ELEMENT BillOfMaterialMarkupRowOld (BillOfMaterialItem)>

<!ELEMENT Changes (Change+)>

<!ELEMENT Change (AdditionalAttributes* , History? , Attachments? , Approvers? , AffectedItems?)>
<!ATTLIST Change  
changeNumber CDATA #REQUIRED
changeType CDATA #IMPLIED
changeSubType CDATA #IMPLIED
revisionIdentifier CDATA #IMPLIED
changeOwnerName CDATA #IMPLIED
changeOwnerContactUniqueIdentifier IDREF #IMPLIED
globalEngineeringChangeStatusCode (IssueIdentified | 
ChangeRequested | UnderInvestigation | ChangeOrderProposed | 
ApprovalPending | OnHold | Approved | Cancelled | Rejected | 
Completed | Released | Implemented | Other) #IMPLIED
globalEngineeringChangeStatusCodeOther CDATA #IMPLIED
changeStatusDate CDATA #IMPLIED
changeOriginatedByName CDATA #IMPLIED
changeOriginatedByContactUniqueIdentifier IDREF #IMPLIED
changeOriginationDate CDATA #IMPLIED
requestReason CDATA #IMPLIED
changeReason CDATA #IMPLIED
description CDATA #IMPLIED
changeRequestDescription CDATA #IMPLIED
workflow CDATA #IMPLIED
>

<!ELEMENT ChangeHistory (ChangeHistoryItem+)>

<!ELEMENT ChangeHistoryItem (AdditionalAttributes*)> 
<!ATTLIST ChangeHistoryItem 
changeNumber CDATA #REQUIRED
changeType CDATA #IMPLIED
globalEngineeringChangeStatusCode (IssueIdentified | ChangeRequested | UnderInvestigation | ChangeOrderProposed | ApprovalPending | OnHold | Approved | Rejected | Completed | Released | Implemented | Other) #IMPLIED
globalEngineeringChangeStatusCodeOther CDATA #IMPLIED
description CDATA #IMPLIED
proposedRevision CDATA #IMPLIED
revisionIdentifier CDATA #IMPLIED
globalLifeCyclePhaseCode (Design | Preliminary | Prototype | Pilot | Conditional | Production | Pending | Inactive | Unqualified | Disqualified | Obsolete | Other) #IMPLIED
globalLifeCyclePhaseCodeOther CDATA #IMPLIED
releasedDate CDATA #IMPLIED
incorporatedDate CDATA #IMPLIED
effectiveDate CDATA #IMPLIED
obsoleteDate CDATA #IMPLIED
>

<!ELEMENT Characteristics (MeasuredCharacteristic* , RangedCharacteristic* , EnumeratedCharacteristic* , TextualCharacteristic*)>
<!ATTLIST Characteristics  category CDATA  #REQUIRED >

<!ELEMENT MeasuredCharacteristic EMPTY>
<!ATTLIST MeasuredCharacteristic
measuredCharacteristicName CDATA #IMPLIED
measuredCharacteristicValue CDATA #IMPLIED
engineeringUnitOfMeasure CDATA #IMPLIED
engineeringNegativeTolerance CDATA #IMPLIED
engineeringPositiveTolerance CDATA #IMPLIED
definitionSource CDATA #IMPLIED
>

<!ELEMENT RangedCharacteristic EMPTY>
<!ATTLIST RangedCharacteristic 
rangedCharacteristicName CDATA #IMPLIED
rangedCharacteristicLowerValue CDATA #IMPLIED
rangedCharacteristicUpperValue CDATA #IMPLIED
engineeringUnitOfMeasure CDATA #IMPLIED
engineeringNegativeTolerance CDATA #IMPLIED
engineeringPositiveTolerance CDATA #IMPLIED
definitionSource CDATA #IMPLIED
>

<!ELEMENT EnumeratedCharacteristic EMPTY>
<!ATTLIST EnumeratedCharacteristic 
enumeratedCharacteristicName CDATA #IMPLIED
enumeratedCharacteristicValue CDATA #IMPLIED
definitionSource CDATA #IMPLIED
>
  
<!ELEMENT TextualCharacteristic EMPTY>
<!ATTLIST TextualCharacteristic 
textualCharacteristicName CDATA #IMPLIED
textualCharacteristicValue CDATA #IMPLIED
definitionSource CDATA #IMPLIED
>
  
<!ELEMENT Contacts (Contact+)>

<!ELEMENT Contact (AdditionalAttributes* , History? , Attachments? , ContactRoles* , PublicDigitalCertificate*)> 
<!ATTLIST Contact 
contactName CDATA #REQUIRED
contactUniqueIdentifier ID #REQUIRED
contactIdentifier CDATA #REQUIRED
contactStatus CDATA #IMPLIED
emailAddress CDATA #IMPLIED
telephoneNumber CDATA #IMPLIED
facsimileNumber CDATA #IMPLIED
businessName CDATA #IMPLIED
universalResourceIdentifier CDATA #IMPLIED
department CDATA #IMPLIED
globalBusinessIdentifier CDATA #IMPLIED
globalLocationIdentifier CDATA #IMPLIED
postOfficeBoxIdentifier CDATA #IMPLIED
addressLine1 CDATA #IMPLIED
addressLine2 CDATA #IMPLIED
addressLine3 CDATA #IMPLIED
cityName CDATA #IMPLIED
regionName CDATA #IMPLIED
nationalPostalCode CDATA #IMPLIED
globalCountryCode CDATA #IMPLIED
isTopLevel (Yes | No ) #IMPLIED
globalPartnerClassificationCode (Carrier | Distributor | EndUser | EndUserGovernment | Financier | Manufacturer | Retailer | Shopper | FreightForwarder | Broker | CustomsBroker | Warehouser | DistributionCenter | ContractManufacturer | Reseller | OriginalEquipmentManufacturer | Other) #IMPLIED
globalPartnerClassificationCodeOther CDATA #IMPLIED
globalPartnerSubClassificationCode CDATA #IMPLIED
>

<!ELEMENT History (HistoryItem+)>

<!ELEMENT HistoryItem (AdditionalAttributes*)>
<!ATTLIST HistoryItem 
modificationDate CDATA #REQUIRED
action CDATA #REQUIRED
userName CDATA #REQUIRED
userContactUniqueIdentifier IDREF #IMPLIED
revisionIdentifier CDATA #IMPLIED
historyItemStatus CDATA #IMPLIED
details CDATA #IMPLIED
comments CDATA #IMPLIED
>

<!ELEMENT Items (Item+)>

<!ELEMENT Item (AdditionalAttributes* , BillOfMaterial? , ApprovedManufacturerList? , History? , Attachments? , ChangeHistory? , Characteristics? , AlternateItems? , SerialNumbers? , AlternateIdentifiers?)>
<!ATTLIST Item 
itemIdentifier CDATA #REQUIRED
itemUniqueIdentifier ID #REQUIRED
itemClassification CDATA #IMPLIED
globalProductTypeCode CDATA #IMPLIED
revisionIdentifier CDATA #IMPLIED
globalLifeCyclePhaseCode (Design | Preliminary | Prototype | Pilot | Conditional | Production | Pending | Inactive | Unqualified | Disqualified | Obsolete | Other) #IMPLIED
globalLifeCyclePhaseCodeOther CDATA #IMPLIED
versionIdentifer CDATA #IMPLIED
revisionReleasedDate CDATA #IMPLIED
revisionIncorporatedDate CDATA #IMPLIED
description CDATA #IMPLIED
ownerName CDATA #IMPLIED
ownerContactUniqueIdentifier IDREF #IMPLIED
proprietaryProductFamily CDATA #IMPLIED
category CDATA #IMPLIED
globalProductUnitOfMeasureCode CDATA #IMPLIED
makeBuy (Make | Buy | Consigned | VendorManaged | Subcontracted | Unspecified | Other ) #IMPLIED
makeBuyOther CDATA #IMPLIED
isSerializationRequired (Yes | No) #IMPLIED
isCertificationRequired (Yes | No) #IMPLIED
isTopLevel (Yes | No ) #IMPLIED
minimumShippableRevision CDATA #IMPLIED
>

<!ELEMENT ManufacturerParts (ManufacturerPart+)>

<!ELEMENT ManufacturerPart (AdditionalAttributes* , ApprovedSupplierList? , History? , Attachments? , AlternateIdentifiers?)>
<!ATTLIST ManufacturerPart 
 manufacturerPartIdentifier CDATA #REQUIRED
 manufacturerPartUniqueIdentifier ID #IMPLIED
 manufacturerName CDATA #REQUIRED
 manufacturerContactUniqueIdentifier IDREF #IMPLIED
 manufacturerPartType CDATA #IMPLIED
 globalManufacturerPartStatusCode (Approved | 
 QualityHold | 
 UnderQualification | 
 Unqualified | 
 Disqualified | 
 Obsolete | 
 Nonpreferred | 
 Conditional | 
 Reference |
 Other ) #IMPLIED
 globalManufacturerPartStatusCodeOther CDATA #IMPLIED
 description CDATA #IMPLIED
 owner CDATA #IMPLIED
 ownerContactUniqueIdentifier IDREF #IMPLIED
 referenceNotes CDATA #IMPLIED
 isTopLevel (Yes | No ) #IMPLIED >

<!ELEMENT ProductDataeXchangePackage (AdditionalAttributes* , Items? , Changes? , ManufacturerParts? , SupplierParts? , History? , Attachments? , Contacts? , AsBuiltProduct*)>

<!ATTLIST ProductDataeXchangePackage 
thisDocumentIdentifier CDATA #REQUIRED
thisDocumentGenerationDateTime CDATA #REQUIRED
thisDocumentModificationDateTime CDATA #REQUIRED
originatedByContactName CDATA #IMPLIED
originatedByContactUniqueIdentifier IDREF #IMPLIED
packageType CDATA #IMPLIED
dataSource CDATA #IMPLIED
thisDocumentCopyright CDATA #IMPLIED
description CDATA #IMPLIED
>

<!ELEMENT ReferenceDesignators (ReferenceDesignator+)>

<!ELEMENT ReferenceDesignator EMPTY>
<!ATTLIST ReferenceDesignator  referenceDesignatorName CDATA  #REQUIRED > 

<!ELEMENT SerialNumbers (SerialNumberRange* , SerialNumberIdentification*)>

<!ELEMENT SerialNumberRange EMPTY>
<!ATTLIST SerialNumberRange 
sequenceNumber    CDATA     #IMPLIED
firstSerialNumber CDATA     #REQUIRED
lastSerialNumber  CDATA     #IMPLIED
increment         CDATA     #IMPLIED
>

<!ELEMENT Approvers (Approver+)>

<!ELEMENT Approver (AdditionalAttributes*)>
<!ATTLIST Approver 
approverName CDATA #REQUIRED
approverContactUniqueIdentifier IDREF #IMPLIED
globalApproverTypeCode (Required | Optional | Informational | Other ) #REQUIRED
globalApproverTypeCodeOther CDATA #IMPLIED
globalEngineeringChangeResponseCode (Approve | Reject | Waive | ApproveWithConditions | ForwardToAnotherParty | Other) #IMPLIED
globalEngineeringChangeResponseCodeOther CDATA #IMPLIED
approvedDate CDATA #IMPLIED
comments CDATA #IMPLIED
alternateApproverName CDATA #IMPLIED
alternateApproverContactUniqueIdentifier IDREF #IMPLIED
workflow CDATA #IMPLIED
approverWorkflowStatus CDATA #IMPLIED
>

<!ELEMENT SupplierParts (SupplierPart+)>

<!ELEMENT SupplierPart (AdditionalAttributes* , History? , Attachments?)>
<!ATTLIST SupplierPart 
supplierPartIdentifier CDATA #REQUIRED
supplierPartUniqueIdentifier ID #IMPLIED
supplierName CDATA #REQUIRED
supplierContactUniqueIdentifier IDREF #IMPLIED
supplierPartType CDATA #IMPLIED
globalSupplierPartStatusCode CDATA #IMPLIED
description CDATA #IMPLIED
ownerName CDATA #IMPLIED
ownerContactUniqueIdentifier IDREF #IMPLIED
globalReturnProductInstructionCode CDATA #IMPLIED
isTopLevel (Yes | No ) #IMPLIED
referenceNotes CDATA #IMPLIED
>

<!ELEMENT AsBuiltProduct (ProductInstance* , AdditionalAttributes*)>
<!ATTLIST AsBuiltProduct 
globalProductIdentifier CDATA #REQUIRED
asBuiltProductQuantity CDATA #REQUIRED
manufacturerUnitOfMeasure CDATA #IMPLIED
customerIdentifier CDATA #IMPLIED
customerProductNumber CDATA #IMPLIED
primaryIdentifier CDATA #IMPLIED
secondaryIdentifier CDATA #IMPLIED
isTopLevel (Yes | No ) #IMPLIED
>

<!ELEMENT ProductInstance (AdditionalAttributes* , Configuration* , Lot* , WorkOrder* , Packaging* , Process*)>
<!ATTLIST ProductInstance 
itemIdentifier CDATA #REQUIRED
itemUniqueIdentifier IDREF #IMPLIED
manufacturerName CDATA #IMPLIED
proprietaryProductFamily CDATA #IMPLIED
globalProductIdentifier CDATA #IMPLIED
forecastProductIdentifer CDATA #IMPLIED
productRevision CDATA #IMPLIED
productVersion CDATA #IMPLIED
description CDATA #IMPLIED
globalBusinessIdentifier CDATA #IMPLIED
globalLocationIdentifier CDATA #IMPLIED
globalCountryCode CDATA #IMPLIED
purchaseOrder CDATA #IMPLIED
purchaseOrderLineItem CDATA #IMPLIED
authorizationLineItem CDATA #IMPLIED
customerPart CDATA #IMPLIED
customerRevision CDATA #IMPLIED
customerVersion CDATA #IMPLIED
customerSerial CDATA #IMPLIED
materialIdentifier CDATA #REQUIRED
sequenceNumber CDATA #IMPLIED
manufacturingPartStatus CDATA #IMPLIED
buildDate CDATA #REQUIRED
traceabilityType CDATA #IMPLIED
proprietarySerialIdentifier CDATA #IMPLIED
>

<!ELEMENT Configuration EMPTY>
<!ATTLIST Configuration 
configurationType CDATA #REQUIRED
configurationData CDATA #REQUIRED 
>

<!ELEMENT Lot EMPTY>
<!ATTLIST Lot 
globalProductIdentifier CDATA #IMPLIED
globalBusinessIdentifier CDATA #IMPLIED
lotType CDATA #REQUIRED
lotNumber CDATA #REQUIRED
lotQuantity CDATA #IMPLIED
manufacturerUnitOfMeasure CDATA #IMPLIED
globalCountryCode CDATA #IMPLIED
referenceDesignator CDATA #IMPLIED
>

<!ELEMENT WorkOrder EMPTY>
<!ATTLIST WorkOrder 
manufacturingWorkOrderType CDATA #REQUIRED
manufacturingWorkOrderNumber CDATA #REQUIRED 
> 

<!ELEMENT Packaging EMPTY>
<!ATTLIST Packaging 
packagingUniqueIdentifier CDATA #REQUIRED
cartonIdentifier CDATA #IMPLIED
palletIdentifier CDATA #IMPLIED 
>
 
<!ELEMENT Process EMPTY>
<!ATTLIST Process 
stepIdentifier CDATA #REQUIRED
processDateTime CDATA #IMPLIED
operation CDATA #IMPLIED
resource CDATA #IMPLIED
router CDATA #IMPLIED
>
 
<!ELEMENT AlternateIdentifier EMPTY>
<!ATTLIST AlternateIdentifier 
alternateIdentifierNumber CDATA #IMPLIED
description CDATA #IMPLIED 
>
 
<!ELEMENT AlternateIdentifiers (AlternateIdentifier+)>

<!ELEMENT ContactRoles (ContactRole*)>
<!ATTLIST ContactRoles groupLabel CDATA #REQUIRED >
 
<!ELEMENT ContactRole (GroupRole*)>
<!ATTLIST ContactRole groupRoleDescription CDATA #IMPLIED >
 
<!ELEMENT Role (#PCDATA)>

<!ELEMENT GroupRole EMPTY>
<!ATTLIST GroupRole 
role CDATA #REQUIRED
isAlternate (Yes | No) #REQUIRED
description CDATA #IMPLIED 
>

<!ELEMENT PublicDigitalCertificate EMPTY>
<!ATTLIST PublicDigitalCertificate publicDigitalCertificate CDATA #REQUIRED
trustedRoot CDATA #IMPLIED
trustedRootURI CDATA #IMPLIED
>
 
<!ELEMENT SerialNumberIdentification EMPTY>
<!ATTLIST SerialNumberIdentification 
sequenceNumber CDATA #IMPLIED
proprietarySerialIdentifier CDATA #IMPLIED 
>]>";

        #endregion
    }
}
