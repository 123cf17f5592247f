/*
 * Test fixtures. Xml builds the text of a package, with the generator placed in its generated_by
 * processing instruction. Write zips that text as pdx.xml, together with the one attached file,
 * into a folder. TempFolderTest gives each test instance its own temporary folder and deletes it
 * on Dispose after SQLite's pools are cleared, so database files written by the tests can be
 * removed.
 */
using System;
using System.Data.SQLite;
using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;

namespace PDXplorerDB.Tests
{
    /// <summary>
    /// A small PDX package written to the IPC-2570 DTD in Const.cs: two items (a top-level one
    /// with a BOM line to the other), an approved manufacturer part, a supplier part, a change with an affected
    /// item, a BOM markup and an approver, a contact and an attachment whose file is in the zip.
    /// </summary>
    internal static class TestPackage
    {
        /// <summary>
        /// Each generator string has four slash-separated fields; tests pass these to Xml and to
        /// GetSourceGeneratorUriSafe.
        /// </summary>
        internal const string GenericGenerator = "Sample Labs Co/Bench Exporter/2.1/7";
        internal const string PDXpertGenerator = "Active Sensing Inc/PDXpert/16.0/1234";

        internal static string Xml(string generatedBy) => $@"<?xml version=""1.0"" encoding=""utf-8""?>
{Const.IPC2570DTD}
<?pdx_version 1.0?>
<?generated_by {generatedBy}?>
<ProductDataeXchangePackage thisDocumentIdentifier=""PKG-42"" thisDocumentGenerationDateTime=""2026-01-02T03:04:05Z""
  thisDocumentModificationDateTime=""2026-01-02T03:04:05Z"" originatedByContactName=""Ann Lee""
  originatedByContactUniqueIdentifier=""C1"" packageType=""Design"" dataSource=""Bench"" thisDocumentCopyright=""Acme &amp; Co"">
 <AdditionalAttributes groupLabel=""Package"">
  <AdditionalAttribute name=""Purpose"" value=""Release""/>
 </AdditionalAttributes>
 <Items>
  <Item itemIdentifier=""100-001"" itemUniqueIdentifier=""I1"" itemClassification=""Part"" globalProductTypeCode=""Assembly""
    revisionIdentifier=""B"" globalLifeCyclePhaseCode=""Production"" description=""Top Bracket Assembly"" ownerName=""Ann Lee""
    ownerContactUniqueIdentifier=""C1"" globalProductUnitOfMeasureCode=""EA"" isTopLevel=""Yes"">
   <AdditionalAttributes groupLabel=""PDXpert.Attributes"">
    <AdditionalAttribute name=""Weight"" value=""12"" dimension=""g""/>
   </AdditionalAttributes>
   <AdditionalAttributes groupLabel=""PDXpert.References"">
    <AdditionalAttribute name=""Reference"" value=""100-002"" dimension=""I2"" description=""Drawing note""/>
   </AdditionalAttributes>
   <BillOfMaterial>
    <BillOfMaterialItem proprietarySequenceIdentifier=""10"" billOfMaterialItemIdentifier=""100-002"" billOfMaterialItemUniqueIdentifier=""I2""
      itemQuantity=""2"" description=""Screw"" notes=""Torque 2 Nm"">
     <AdditionalAttributes groupLabel=""Line"">
      <AdditionalAttribute name=""Torque"" value=""2"" dimension=""Nm""/>
     </AdditionalAttributes>
     <ReferenceDesignators>
      <ReferenceDesignator referenceDesignatorName=""R1""/>
      <ReferenceDesignator referenceDesignatorName=""R2""/>
     </ReferenceDesignators>
    </BillOfMaterialItem>
   </BillOfMaterial>
   <ApprovedManufacturerList>
    <ApprovedManufacturerListItem manufacturerPartIdentifier=""MX-9"" manufacturerPartUniqueIdentifier=""M1"" manufacturedBy=""Maker Inc""
      globalPreferredStatusCode=""Preferred"" description=""Machined bracket""/>
   </ApprovedManufacturerList>
   <Attachments>
    <Attachment isFileIn=""Yes"" universalResourceIdentifier=""file://F1.spec.pdf"" fileIdentifier=""F1"" referenceName=""spec.pdf""
      fileSize=""5"" description=""Specification""/>
   </Attachments>
  </Item>
  <Item itemIdentifier=""100-002"" itemUniqueIdentifier=""I2"" itemClassification=""Part"" globalProductTypeCode=""Screw""
    revisionIdentifier=""A"" description=""Screw M3"" ownerName=""Ann Lee"" ownerContactUniqueIdentifier=""C1""/>
 </Items>
 <Changes>
  <Change changeNumber=""ECO-7"" changeType=""ECO"" changeSubType=""Minor"" globalEngineeringChangeStatusCode=""Released""
    changeStatusDate=""2026-01-01"" changeOwnerName=""Ann Lee"" changeOwnerContactUniqueIdentifier=""C1"" description=""Release bracket"">
   <Approvers>
    <Approver approverName=""Bob Ray"" globalApproverTypeCode=""Required"" globalEngineeringChangeResponseCode=""Approve""/>
   </Approvers>
   <AffectedItems>
    <AffectedItem itemIdentifier=""100-001"" itemUniqueIdentifier=""I1"" newRevision=""B"" oldRevision=""A""
      effectiveDate=""2026-01-01"" obsoleteDate="""">
     <BillOfMaterialMarkups>
      <BillOfMaterialMarkup globalMarkupTypeCode=""Add"">
       <BillOfMaterialMarkupRowNew>
        <BillOfMaterialItem proprietarySequenceIdentifier=""10"" billOfMaterialItemIdentifier=""100-002""
          billOfMaterialItemUniqueIdentifier=""I2"" itemQuantity=""2"" description=""Screw""/>
       </BillOfMaterialMarkupRowNew>
      </BillOfMaterialMarkup>
     </BillOfMaterialMarkups>
    </AffectedItem>
   </AffectedItems>
  </Change>
 </Changes>
 <ManufacturerParts>
  <ManufacturerPart manufacturerPartIdentifier=""MX-9"" manufacturerPartUniqueIdentifier=""M1"" manufacturerName=""Maker Inc""
    globalManufacturerPartStatusCode=""Approved"" description=""Machined bracket""/>
 </ManufacturerParts>
 <SupplierParts>
  <SupplierPart supplierPartIdentifier=""SP-1"" supplierName=""Parts Depot"" description=""Screw pack""/>
 </SupplierParts>
 <Contacts>
  <Contact contactName=""Ann Lee"" contactUniqueIdentifier=""C1"" contactIdentifier=""AL"" businessName=""Acme Corp""/>
 </Contacts>
</ProductDataeXchangePackage>
";

        /// <summary>
        /// Writes a .pdx zip holding pdx.xml and the attached file, and returns its path.
        /// </summary>
        internal static string Write(string folder, string generatedBy, string xml = null)
        {
            // The name is fixed, so a second Write into the same folder overwrites the package.
            string path = Path.Combine(folder, "package.pdx");
            // Disposing the zip writer also closes the file stream, so the file is complete and
            // unlocked before the path is returned.
            using (var zip = new ZipOutputStream(File.Create(path)))
            {
                // When xml is given it is used as is and generatedBy is ignored. UTF-8 bytes match
                // the encoding in the XML declaration.
                Add(zip, Const.FilePdxXml, Encoding.UTF8.GetBytes(xml ?? Xml(generatedBy)));
                // The entry name must equal the attachment URI's file name, and its five bytes
                // must match the declared fileSize.
                Add(zip, "F1.spec.pdf", Encoding.ASCII.GetBytes("%PDF-"));
            }
            return path;
        }

        /// <summary>
        /// Writes one complete entry: header, all bytes, then close.
        /// </summary>
        private static void Add(ZipOutputStream zip, string name, byte[] data)
        {
            zip.PutNextEntry(new ZipEntry(name));
            zip.Write(data, 0, data.Length);
            zip.CloseEntry();
        }
    }

    /// <summary>
    /// A new folder for each test, removed with the pooled SQLite files in it.
    /// </summary>
    public abstract class TempFolderTest : IDisposable
    {
        /// <summary>
        /// Made unique with a GUID in N format. xUnit creates a new instance for every test, so no
        /// two tests share a folder.
        /// </summary>
        protected readonly string folder = Path.Combine(Path.GetTempPath(), "pdxdb-" + Guid.NewGuid().ToString("N"));

        protected TempFolderTest() => Directory.CreateDirectory(folder);

        public void Dispose()
        {
            // Pooled connections can keep the database files open, which would make the folder
            // deletion fail.
            SQLiteConnection.ClearAllPools();
            // Recursive, so the package, the database and any other files in the folder go with
            // it.
            Directory.Delete(folder, true);
        }
    }
}
